using UnityEngine;

public class InitialForce : MonoBehaviour
{

    public Vector3 forceVector = new Vector3(0, -4, 0);
        
    // Use this for initialization
    void Start () {
        // Applied only once; z is dropped when converted to Vector2.
        rigidbody2D.AddForce(forceVector);
    }
    
    // Update is called once per frame
    void Update () {
    }
}
