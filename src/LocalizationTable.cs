/*
 * Singleton that parses a CSV asset in Awake into a grid, maps language names along the first
 * index and keys along the second, and answers GetLocalizedText lookups. Awake sets instance so
 * other components can use it from their Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalizationTable : MonoBehaviour
{
    public static LocalizationTable instance;

    public TextAsset csv;
    public string[,] table;
    public string[] Eng;
    public string[] Russ;

    Dictionary<string, int> keyMapping = new Dictionary<string, int>();
    Dictionary<string, int> languageMapping = new Dictionary<string, int>();

    public void Awake()
    {
        instance = this;
        if (csv)
        {
            table = CSVReader.SplitCsvGrid(csv.text);

            // Dictionary.Add throws on a repeated language name or key.
            for (int i = 1; i < table.GetUpperBound(0); i++)
            {
                languageMapping.Add(table[i, 0], i);
            }
            for (int i = 1; i < table.GetUpperBound(1); i++)
            {
                keyMapping.Add(table[0, i], i);
            }

            Eng = new string[table.GetUpperBound(1)] ;
            for (int i = 1; i < table.GetUpperBound(1); i++)
            {
                Eng[i] = table[1, i];
            }
        }
    }

    public void Start()
    {
    }

    public string GetLocalizedText(string lang, string key)
    {
        // An unknown language or key throws KeyNotFoundException from the dictionary lookup.
        return table[languageMapping[lang], keyMapping[key]];
    }
}
