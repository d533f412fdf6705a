/*
 * Tracks player health, hunger and thirst and mirrors them on three UI bars. A repeating coroutine
 * drains hunger and thirst and restores some health each tick, while other code calls
 * ReceiveDamage and Heal. Any stat reaching zero opens the death panel and stops first-person
 * movement until Revive refills everything.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using AppodealAds.Unity.Api;

public class PlayerStats : MonoBehaviour
{
    public Image barHealth;
    public Image barHunger;
    public Image barThirst;
    public GameObject panelDie;

    public float maxHealth = 100;
    public float maxHunger = 100;
    public float maxThirst = 100;

    public float autoHeal = 1;
    public float autoHunger = .5f;
    public float autoThirst = 1;
    /// <summary>
    /// Seconds between ticks; with the defaults, thirst falls by 1 every 2 s, so from 100 it
    /// reaches 0 after 100 ticks, about 200 s.
    /// </summary>
    public float autoDelay = 2;

    private float _currentHealth;
    private float _currentHunger;
    private float _currentThirst;

    void Start()
    {
        _currentHealth = maxHealth;
        _currentHunger = maxHunger;
        _currentThirst = maxThirst;
        StartCoroutine(AutomaticBars());
    }

    public void ReceiveDamage(float damage, float hunger, float thirst)
    {
        _currentHealth -= damage;
        _currentHunger -= hunger;
        _currentThirst -= thirst;
        StatusBarsUpdate();
        Debug.Log("Cur.health: " + _currentHealth + " Cur.hunger: " + _currentHunger + " Cur.thirst: " + _currentThirst);

        // Any single stat at or below zero is fatal, not only health.
        if (_currentHealth <= 0 || _currentHunger <= 0 || _currentThirst <= 0)
        {
            Die();
        }
    }

    public void Heal(float health, float hunger, float thirst)
    {
        _currentHealth += health;
        _currentHunger += hunger;
        _currentThirst += thirst;

        // Each stat is capped at its own max, so 99.5 health plus 1 leaves 100.
        if (_currentHealth > maxHealth)
            _currentHealth = maxHealth;
        if (_currentHunger > maxHunger)
            _currentHunger = maxHunger;
        if (_currentThirst > maxThirst)
            _currentThirst = maxThirst;

        StatusBarsUpdate();
    }

    private void StatusBarsUpdate()
    {
        // Fill is the current-to-max ratio, so 25 of 100 hunger shows a quarter-full bar.
        barHealth.fillAmount = _currentHealth / maxHealth;
        barHunger.fillAmount = _currentHunger / maxHunger;
        barThirst.fillAmount = _currentThirst / maxThirst;
    }

    private void Die()
    {
        panelDie.SetActive(true);
        gameObject.GetComponent<FirstPersonController>().enabled = false;
    }

    public void Revive()
    {
        ShowAds();

        panelDie.SetActive(false);
        gameObject.GetComponent<FirstPersonController>().enabled = true;
        // The respawn point is the fixed world position (1,1,1).
        gameObject.transform.position = Vector3.one;

        _currentHealth = maxHealth;
        _currentHunger = maxHunger;
        _currentThirst = maxThirst;
        StatusBarsUpdate();
    }

    IEnumerator AutomaticBars()
    {
        // Each tick drains first, which can trigger Die, and only then heals health by autoHeal.
        ReceiveDamage(0, autoHunger, autoThirst);
        Heal(autoHeal, 0, 0);
        yield return new WaitForSeconds(autoDelay);
        // Each run starts a new coroutine after its wait, so the tick repeats every autoDelay
        // seconds.
        StartCoroutine(AutomaticBars());
    }

    private void ShowAds()
    {
        AppodealAds.Unity.Api.Appodeal.show(Appodeal.REWARDED_VIDEO);
        GoogleAnalytics.instance.LogEvent("ShowAds", "Revive");
    }
}
