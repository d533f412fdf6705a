/*
 * Makes an item drift along its local back axis at one unit per second. A Hook or Stop trigger
 * hands it to the inventory. A Border trigger moves it to a random point with x from -45 to 45 and
 * z from 35 to 45.
 */
using UnityEngine;

public class ItemMove : MonoBehaviour {

    Vector3 movementDirection = Vector3.back;

    private float x = 45.0f;
    private float y = -0.04f;
    private float z = 45.0f;

    void Update()
    {
        transform.Translate(movementDirection * Time.deltaTime);
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Hook" || other.tag == "Stop")
        {
            NewItem();
        }
        else if(other.tag == "Border")
        {
            transform.position = new Vector3(Random.Range(-x, x), y, Random.Range(z - 10, z));
        }
    }

    private void NewItem()
    {
        GetComponent<UI_Item>().inv.GetComponent<UI_Inventory>().PickupItem(gameObject);
    }
}
