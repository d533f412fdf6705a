/*
 * Destroys any colliding object that carries a UI_Item component.
 */
using UnityEngine;

public class ItemDestroyerSand : MonoBehaviour
{
    void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.GetComponent<UI_Item>())
        {
            Destroy(collision.collider.gameObject);
        }
    }
}
