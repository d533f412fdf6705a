/*
 * Switches the held weapon: ButtonTakeWeapon deactivates every weapon in the list, activates the
 * one at weaponId and sets the action button's image to that weapon's sprite.
 */
using UnityEngine;

public class PanelWeapon : MonoBehaviour {
    [SerializeField]
    private UnityEngine.UI.Image _imageButtonAction;
    [System.Serializable]
    public struct WeaponButtons
    {
        public GameObject weaponGameObject;
        public Sprite spriteButton;
    }
    [SerializeField]
    private WeaponButtons[] _weaponButtons;

    public void ButtonTakeWeapon(int weaponId)
    {
        // Disabling all first leaves exactly one weapon active. weaponId must be a valid index.
        DisableAllWeapons();
        _weaponButtons[weaponId].weaponGameObject.SetActive(true);
        _imageButtonAction.sprite = _weaponButtons[weaponId].spriteButton;
    }

    private void DisableAllWeapons()
    {
        for (int i = 0; i < _weaponButtons.Length; i++)
        {
            _weaponButtons[i].weaponGameObject.SetActive(false);
        }
    }
}
