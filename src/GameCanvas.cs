/*
 * Drives the in-game interface: panel toggles, look sensitivity, sea sound muting, leaving to the
 * menu, revive, rating, and the crafting flow. ButtonCraft spawns a prefab as a child of
 * craftPoint and hides the menus through StartCrafting. ButtonPlace, from its button or the Q key,
 * then drops that child into the world at a height chosen by its tag and restores the menus
 * through EndCrafting. Placing some kinds of furniture also logs an event and shows an ad a second
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CnControls;
using UnityEngine.SceneManagement;
using AppodealAds.Unity.Api;

public class GameCanvas : MonoBehaviour {

    public GameObject player;
    public GameObject panelBackToMenu;
    public GameObject panelAll;
    public GameObject panelOptions;
    public GameObject panelLeft;
    public GameObject buttonPlace;
    public GameObject panelDie;
    public GameObject panelCraft;
    public UI_Inventory uiInventory;
    public Touchpad touchPad;
    public Text textSensivity;
    public Slider sliderLookSensivity;
    public GameObject [] craftItems;
    public GameObject craftPoint;
    public Camera fpsCam;
    public AudioSource seaSounds;
    public Toggle toggleSeaSounds;

    private float craftRange = 5f;
    private void Start()
    {
        // The slider starts from the touchpad's current sensitivity, so opening options does not
        // change it.
        sliderLookSensivity.value = touchPad.Sensivity;
        textSensivity.text = sliderLookSensivity.value.ToString();

        // Mute follows the toggle: when the toggle is on, the sea sound plays.
        seaSounds.mute = !(toggleSeaSounds.isOn);
    }

    private void Update()
    {
        // buttonPlace is active only between StartCrafting and EndCrafting, so Q does nothing
        // unless a crafted item is waiting under craftPoint.
        if(Input.GetKeyDown(KeyCode.Q) && buttonPlace.activeSelf)
            ButtonPlace();
    }

    #region BUTTONS

    public void ButtonInventory()
    {
        panelAll.SetActive(!panelAll.activeSelf);
        uiInventory.ToggleInventoryPanel();
    }

    public void ButtonPanelCraft()
    {
        panelCraft.SetActive(!panelCraft.activeSelf);
        // Order matters here. panelLeft reads the already flipped state, so it shows exactly when
        // the craft panel is hidden, and the inventory is told the new state.
        panelLeft.SetActive(!panelCraft.activeSelf);
        uiInventory.ToggleIn(panelCraft.activeSelf);
    }
    public void ButtonOptionsOpenClose()
    {
        panelOptions.SetActive(!panelOptions.activeSelf);
    }

    public void SliderSensitivityChange()
    {
        textSensivity.text = sliderLookSensivity.value.ToString();
        // Keeps the label and the touchpad sensitivity in step with the slider.
        touchPad.Sensivity = sliderLookSensivity.value;
    }

    public void ButtonBackToMenu()
    {
        panelBackToMenu.SetActive(true);
    }

    public void ButtonConfirmBack()
    {
        GoogleAnalytics.instance.LogEvent("ShowAds", "BackMenu");
        // Logs the event, requests a rewarded video, then loads scene 0, which this panel treats
        // as the menu.
        AppodealAds.Unity.Api.Appodeal.show(Appodeal.REWARDED_VIDEO);
        SceneManager.LoadScene(0);
    }

    public void ButtonCancelBack()
    {
        panelBackToMenu.SetActive(false);
    }

    public void ButtonCraft(int itemId)
    {
        // Created under the craft point so it spawns at that spot and follows the player until
        // ButtonPlace sets it down.
        GameObject newItem = Instantiate(craftItems[itemId], craftPoint.transform);

        // itemId must be a valid index into craftItems, and the new item sits exactly on
        // craftPoint.
        newItem.transform.localPosition = Vector3.zero;
        StartCrafting();
    }

    public void ButtonPlace()
    {
        // This is the height for items that match none of the rules below; such items also get
        // their rotation reset to zero.
        float height = 0.06f;

        // Each branch reads the first child of craftPoint, the item made by ButtonCraft, so a
        // child must exist. Movable items keep their current height and get physics back by
        // turning off isKinematic.
        if (craftPoint.transform.GetChild(0).GetComponent<UI_Item>().isMovable)
        {
            height = craftPoint.transform.GetChild(0).transform.position.y;
            craftPoint.transform.GetChild(0).GetComponent<Rigidbody>().isKinematic = false;
        }
        else if (craftPoint.transform.GetChild(0).tag == "Chair")
        {
            // Tagged items get a fixed world height and a partial rotation reset. For example, a
            // Chair ends at y 0.575 with its z rotation forced to 180, keeping its x and y angles.
            height = 0.575f;
            craftPoint.transform.GetChild(0).rotation = Quaternion.Euler(new Vector3(craftPoint.transform.GetChild(0).rotation.eulerAngles.x, craftPoint.transform.GetChild(0).rotation.eulerAngles.y, 180));
        }
        else if (craftPoint.transform.GetChild(0).tag == "Table")
        {
            height = 0.284f;
            // Table and Water Cleaner are set to -90 on x. Drawer, Wardrobe, Bed, Cooking Station
            // and Second Floor are set to 0 on x. All of them keep their y and z angles.
            craftPoint.transform.GetChild(0).rotation = Quaternion.Euler(new Vector3(-90, craftPoint.transform.GetChild(0).rotation.eulerAngles.y, craftPoint.transform.GetChild(0).rotation.eulerAngles.z));
        }
        else if (craftPoint.transform.GetChild(0).tag == "Drawer")
        {
            height = 1.023f;
            craftPoint.transform.GetChild(0).rotation = Quaternion.Euler(new Vector3(0, craftPoint.transform.GetChild(0).rotation.eulerAngles.y, craftPoint.transform.GetChild(0).rotation.eulerAngles.z));
        }
        else if (craftPoint.transform.GetChild(0).tag == "Wardrobe")
        {

            height = 1.288f;
            craftPoint.transform.GetChild(0).rotation = Quaternion.Euler(new Vector3(0, craftPoint.transform.GetChild(0).rotation.eulerAngles.y, craftPoint.transform.GetChild(0).rotation.eulerAngles.z));
        }
        else if (craftPoint.transform.GetChild(0).tag == "Bed")
        {
            height = 0.825f;
            craftPoint.transform.GetChild(0).rotation = Quaternion.Euler(new Vector3(0, craftPoint.transform.GetChild(0).rotation.eulerAngles.y, craftPoint.transform.GetChild(0).rotation.eulerAngles.z));
            // Bed, Cooking Station, Water Cleaner and Second Floor also start ShowAds, which logs
            // the same event label for each of them.
            StartCoroutine(ShowAds());
        }
        else if (craftPoint.transform.GetChild(0).tag == "Cooking Station")
        {
            height = 0.77f;
            craftPoint.transform.GetChild(0).rotation = Quaternion.Euler(new Vector3(0, craftPoint.transform.GetChild(0).rotation.eulerAngles.y, craftPoint.transform.GetChild(0).rotation.eulerAngles.z));
            StartCoroutine(ShowAds());
        }
        else if (craftPoint.transform.GetChild(0).tag == "Water Cleaner")
        {
            height = 0.44f;
            craftPoint.transform.GetChild(0).rotation = Quaternion.Euler(new Vector3(-90, craftPoint.transform.GetChild(0).rotation.eulerAngles.y, craftPoint.transform.GetChild(0).rotation.eulerAngles.z));
            StartCoroutine(ShowAds());
        }
        else if (craftPoint.transform.GetChild(0).tag == "Second Floor")
        {
            height = 4.6f;
            craftPoint.transform.GetChild(0).rotation = Quaternion.Euler(new Vector3(0, craftPoint.transform.GetChild(0).rotation.eulerAngles.y, craftPoint.transform.GetChild(0).rotation.eulerAngles.z));
            StartCoroutine(ShowAds());
        }
        else
        {
            craftPoint.transform.GetChild(0).rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }

        // Only y is replaced; x and z stay where craftPoint carried the item.
        craftPoint.transform.GetChild(0).transform.position = new Vector3(craftPoint.transform.GetChild(0).transform.position.x, height, craftPoint.transform.GetChild(0).transform.position.z);

        // Detaching last leaves the item in the world and empties craftPoint, so the next
        // ButtonCraft again finds its item at child 0.
        craftPoint.transform.GetChild(0).parent = null;

        EndCrafting();
    }

    public void ButtonEndGameRevive()
    {
        GoogleAnalytics.instance.LogEvent("ShowAds", "Revive");
        // Requests interstitial and rewarded video in one call, then hides the death panel.
        // Nothing else about the player is reset here.
        AppodealAds.Unity.Api.Appodeal.show(Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO);
        panelDie.SetActive(false);
    }

    public void ButtonEndGameBack()
    {
        SceneManager.LoadScene(0);
    }

    public void ButtonRate()
    {
        // Opens the store page for this app's own bundle identifier.
        Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
        GoogleAnalytics.instance.LogEvent("Rate", "DeathScreen");
    }

    public void ToggleSeaSounds()
    {
        seaSounds.mute = !(toggleSeaSounds.isOn);
    }
    #endregion BUTTONS

    public void StartCrafting()
    {
        // Hides every menu panel and shows only the place button while an item is held.
        panelAll.SetActive(false);
        panelLeft.SetActive(false);
        panelOptions.SetActive(false);
        buttonPlace.SetActive(true);
        panelCraft.SetActive(false);
    }

    public void EndCrafting()
    {
        // Does not reopen panelOptions or panelCraft, so they stay closed after placing.
        panelAll.SetActive(true);
        panelLeft.SetActive(true);
        buttonPlace.SetActive(false);
    }

    IEnumerator ShowAds()
    {
        GoogleAnalytics.instance.LogEvent("ShowAds", "Bed Builded");
        // Waits one second after logging before the ad is requested.
        yield return new WaitForSeconds(1f);
        AppodealAds.Unity.Api.Appodeal.show(Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO);
    }
}
