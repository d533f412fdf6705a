using UnityEngine;

public class UI_Item : MonoBehaviour
{
    public GameObject inv;
    public bool isMovable;

    private void Awake()
    {
        // A prefab cannot hold a reference into the scene, so the inventory is found on spawn.
        inv = FindObjectOfType<UI_Inventory>().gameObject;
    }
}
