/*
 * Parses the assigned CSV asset in Start and passes the grid to CSVReader's debug output.
 */
using UnityEngine;

public class ReadDemo : MonoBehaviour
{
    public TextAsset csv;

    void Start()
    {
        CSVReader.DebugOutputGrid(CSVReader.SplitCsvGrid(csv.text));
    }
}
