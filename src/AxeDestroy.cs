/*
 * When the action button is pressed, casts a ray from the parent camera up to weaponRange and
 * destroys the hit object if it has UI_Item but no ItemMove, playing this object's sound first.
 */
using UnityEngine;

public class AxeDestroy : MonoBehaviour {
    private Camera _fpsCam;
    public float weaponRange = 5f;
    private AudioSource _audioSource;

    void Start()
    {
        _fpsCam = GetComponentInParent<Camera>();
        _audioSource = GetComponent<AudioSource>();
    }

    private void Update()
    {
        if (CnControls.CnInputManager.GetButtonDown("MyButton"))
        {
            DestroyItem();
        }
    }

    void DestroyItem()
    {
        // Viewport point (0.5, 0.5) is the screen centre, and depth 0 puts the ray's origin at the
        // camera itself.
        Vector3 rayOrigin = _fpsCam.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0f));
        RaycastHit hit;

        if (Physics.Raycast(rayOrigin, _fpsCam.transform.forward, out hit, weaponRange))
        {
            // Drifting items carry ItemMove, so only items without it can be chopped.
            if (hit.collider.gameObject.GetComponent<UI_Item>() == true && hit.collider.gameObject.GetComponent<ItemMove>() == false)
            {
                _audioSource.Play();
                Destroy(hit.collider.gameObject);
            }
        }
    }
}
