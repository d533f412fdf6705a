/*
 * A spear held at startPoint that a button press throws and a second press, or any hit, brings
 * back. _isThrown tracks the state; throwing enables physics and the collider and detaches the
 * spear, while ReturnSpear reverses all of that.
 */
using UnityEngine;

public class SpearAttack : MonoBehaviour
{
    [SerializeField]
    private float _damage = 10;

    public GameObject startPoint;
    private AudioSource _audioSource;
    private bool _isThrown;

    public float Damage
    {
        get { return _damage; }
    }

    // Use this for initialization
    void Start()
    {
        _isThrown = false;
        transform.rotation = startPoint.transform.rotation; 
        transform.position = startPoint.transform.position;
        _audioSource = GetComponent<AudioSource>();
    }

    private void Update()
    {
        if (CnControls.CnInputManager.GetButtonDown("MyButton"))
        {
            Throw();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Any trigger contact ends the flight and returns the spear, whatever it touched.
        _isThrown = false;
        ReturnSpear();
    }

    private void OnCollisionEnter(Collision collision)
    {
        _isThrown = false;
        ReturnSpear();
    }
    public void Throw()
    {
        if (!_isThrown)
        {
            GetComponent<Rigidbody>().isKinematic = false;
            // Launches along the spear's local right axis at 10 units per second.
            GetComponent<Rigidbody>().velocity = transform.right * 10f;
            GetComponent<Collider>().enabled = true;
            transform.parent = null;
            _audioSource.Play();

        }
        else
        {
            ReturnSpear();
        }
        // The toggle runs after either branch: false to true on a throw, true to false on a
        // recall.
        _isThrown = !_isThrown;
    }

    private void ReturnSpear()
    {
        GetComponent<Rigidbody>().isKinematic = true;
        transform.parent = startPoint.transform;
        transform.position = startPoint.transform.position;
        transform.rotation = startPoint.transform.rotation;
        // Resets the scale after reparenting to startPoint.
        transform.localScale = Vector3.one;
        GetComponent<Collider>().enabled = false;
    }
}
