/*
 * Caches the object's AudioSource in Awake and plays it on ReceiveDamage.
 */
using UnityEngine;

public class SharkAudioController : MonoBehaviour
{
    private AudioSource _audioSource;

    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    public void ReceiveDamage()
    {
        _audioSource.Play();
    }
}
