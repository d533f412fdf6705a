/*
 * Logs a marker when this object collides with one named wooden bucket.
 */
using UnityEngine;

public class CollectHook : MonoBehaviour {
    void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.name == "wooden bucket")
        {
            Debug.Log("1");
        }
    }
}
