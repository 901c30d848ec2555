// Stand-in for the SceneSettings component of the Harmony viewer sample code: what the viewer scene is to show.
using UnityEngine;

public class SceneSettings : MonoBehaviour
{
    public string backTo;
    public string projectFolder;
    public string[] clipNames;
    public int clipIdx;
}
