using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UI_Inventory : MonoBehaviour
{
    [SerializeField]
    private GameObject _inventoryPanel;
    [SerializeField]
    private Text _inventoryText;

    private Dictionary<string, int> _items = new Dictionary<string, int>();

    /// <summary>
    /// Counts one of the item's kind and removes the picked-up object; a loot prefab is an asset and
    /// stays.
    /// </summary>
    public void PickupItem(GameObject item)
    {
        string kind = item.name.Replace("(Clone)", "");
        _items.TryGetValue(kind, out int count);
        _items[kind] = count + 1;
        _inventoryText.text = string.Join("\n", _items.Select(i => i.Key + ": " + i.Value));
        Destroy(item);
    }

    public void ToggleInventoryPanel()
    {
        _inventoryPanel.SetActive(!_inventoryPanel.activeSelf);
    }

    public void ToggleIn(bool isOn)
    {
        _inventoryPanel.SetActive(isOn);
    }
}
