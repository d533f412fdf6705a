/*
 * Runs the main menu. At start it logs the launch, picks a level index, takes the main camera's
 * audio source and initialises Appodeal for interstitial, banner and rewarded video. Buttons show
 * the info panels, switch the readme language, open the store or social page and show ads.
 * ButtonPush hides the menu, starts loading scene 1 asynchronously through StartGame, and runs
 * ShowLoading, which only animates the progress text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using AppodealAds.Unity.Api;
using System;

public class GameManager : MonoBehaviour
{
    public GameObject panelMenu;
    public GameObject panelLoad;
    public GameObject panelReadme;
    public Text loadingText;
    public Text textEnglish;
    public Text textRus;
    public int loadingMaxValue;
    public int valuePerSecond;
    [SerializeField]
    private float appodealTimer;
    private float value;
    static public string appKey = "YOUR_APPODEAL_APP_KEY";
    private int loadingValue;
    private int levelChosen;
    private AudioSource aSource;

     void Start()
    {
        GoogleAnalytics.instance.LogEvent("StarApp", "App is started");
        value = 0; 
        loadingValue = 0;
        // The integer overload of Range excludes the maximum, so this gives 0 to 3.
        levelChosen = UnityEngine.Random.Range(0, 4);
        aSource = Camera.main.GetComponent<AudioSource>();
        Appodeal.initialize(appKey, Appodeal.INTERSTITIAL | Appodeal.BANNER | Appodeal.REWARDED_VIDEO);
    }

    public void ButtonQuit()
    {
        Application.Quit();
    }

    public void ButtonReadme()
    {
        panelReadme.SetActive(true);
    }

     public void ButtonBack()
    {
        panelReadme.SetActive(false);
    }

     public void ButtonEnglish()
    {
        // The two texts are mutually exclusive, so only one language is visible at a time.
        textEnglish.gameObject.SetActive(true);
        textRus.gameObject.SetActive(false);
    }

    public void ButtonRus()
    {
        textEnglish.gameObject.SetActive(false);
        textRus.gameObject.SetActive(true);
    }

     public void ButtonPush()
    {
        
        Appodeal.show(Appodeal.BANNER_TOP);
        panelMenu.SetActive(false);
        panelLoad.SetActive(true);
        // StartGame runs before the coroutine starts, so scene 1 is already loading while the text
        // counts up.
        StartGame();
        StartCoroutine(ShowLoading());
    }

     public void ButtonHelp()
    {
        GoogleAnalytics.instance.LogEvent("ShowAds", "HelpUs");
        AppodealAds.Unity.Api.Appodeal.show(Appodeal.REWARDED_VIDEO);
    }

     public void ButtonRate()
    {
        Application.OpenURL("market://details?id="+Application.bundleIdentifier);
        GoogleAnalytics.instance.LogEvent("Rate", "FromMenu");
    }

     private IEnumerator ShowLoading()
    {
        // Progress text only. It adds 7 to 11 per tick while under 90, so it stops at 100 at most
        // before switching to the final message.
        if(loadingValue < 90)
        {
            loadingValue += UnityEngine.Random.Range(7, 12);
            loadingText.text = "Loading... " + loadingValue.ToString() + "%";    
        }
        else
        {
           loadingText.text = "Starting...!";  
        }
        // Waits 1 or 2 seconds, since the integer Range excludes 3. It then starts a fresh copy of
        // itself instead of looping, and the text keeps updating until this object is destroyed
        // when scene 1 replaces the menu.
        yield return new WaitForSeconds(UnityEngine.Random.Range(1,3));
        StartCoroutine(ShowLoading());
    }

    private IEnumerator Loading()
    {
        GoogleAnalytics.instance.LogEvent("LoadingStart", "Start of process of loading");
        while(value<=loadingMaxValue)
        {
            value+=valuePerSecond;
            loadingText.gameObject.PunchScale(new Vector3(0.3f, 0.3f, 0), 1, 0);

            if (value >= loadingMaxValue)
            {
                Appodeal.hide(Appodeal.BANNER_TOP);
                GoogleAnalytics.instance.LogEvent("ShowAds", "Showing ads to user");
                AppodealAds.Unity.Api.Appodeal.show(Appodeal.INTERSTITIAL);
                SceneManager.LoadScene(1);
            }

            yield return new WaitForSeconds(1);
        }
    }

    public void ButtonVK()
    {
        GoogleAnalytics.instance.LogEvent("Social", "VK");
        Application.OpenURL("https://social.example/community");
    }

     private void StartGame()
    {
       Appodeal.hide(Appodeal.BANNER_TOP);
        GoogleAnalytics.instance.LogEvent("ShowAds", "Showing ads to user");
        AppodealAds.Unity.Api.Appodeal.show(Appodeal.INTERSTITIAL);
        // Loads scene 1 in the background in single mode, so the menu scene is unloaded once it
        // activates.
        SceneManager.LoadSceneAsync(1);
    }
}
