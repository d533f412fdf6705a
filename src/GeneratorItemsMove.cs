/*
 * At start, spawns each entry's quantity of copies of its prefab, unrotated, at random points with
 * x from -45 to 45, z from 35 to 45 and y of -0.04.
 */
using UnityEngine;

public class GeneratorItemsMove : MonoBehaviour
{
    [System.Serializable]
    struct MovingItems
    {
        public GameObject item;
        public int quantity;
    }

    [SerializeField]
    MovingItems[] movingItems;

    private float x = 45.0f;
    private float y = -0.04f;
    private float z = 45.0f;

    private void Start()
    {
        GenerateItems();
    }

    private void GenerateItems()
    {
        for (int i = 0; i < movingItems.Length; i++)
        {
            for (int j = 0; j < movingItems[i].quantity; j++)
            {
                // This is the same area ItemMove uses when an item hits a Border.
                Instantiate(movingItems[i].item, new Vector3(Random.Range(-x, x), y, Random.Range(z - 10, z)), Quaternion.identity);
            }
        }
    }
}
