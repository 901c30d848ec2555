using UnityEngine;

// Needed so staggerComponents can know when to start
// the scripts with an update loop
public class SceneHasStarted : MonoBehaviour {

}
