/*
 * Each press of the action button throws or retrieves a hook, alternating on isThrown. A throw
 * detaches the hook and launches it with physics, and touching a Water trigger freezes it in
 * place. A retrieve parents it back to startPoint and restores its pose.
 */
using UnityEngine;

public class HookFly : MonoBehaviour {

    public GameObject startPoint;
    private AudioSource _audioSource;

    private bool isThrown;
    // Use this for initialization
    void Start () {

        isThrown = false;

        transform.rotation = startPoint.transform.rotation;
        transform.position = startPoint.transform.position;
        _audioSource = GetComponent<AudioSource>();
    }

    private void Update()
    {
        if (CnControls.CnInputManager.GetButtonDown("MyButton"))
        {
            Throwhook();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Water")
        {
            GetComponent<Rigidbody>().isKinematic = true;
        }
    }

    public void Throwhook()
    {
        if (isThrown == false)
        {
            GetComponent<Rigidbody>().isKinematic = false;
            // Launches at 10 units per second along the hook's local right axis.
            GetComponent<Rigidbody>().velocity = transform.right * 10;
            GetComponent<Collider>().enabled = true;
            transform.parent = null;
            _audioSource.Play();
        }
        else
        {
            GetComponent<Rigidbody>().isKinematic = true;
            transform.parent = startPoint.transform;
            transform.position = startPoint.transform.position;
            transform.rotation = startPoint.transform.rotation;
            transform.localScale = Vector3.one;
            // The collider stays off while the hook is held, so it only triggers while thrown.
            GetComponent<Collider>().enabled = false;
        }

        isThrown = !isThrown;
    }
}
