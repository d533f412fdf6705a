/*
 * Runs the shark's death and respawn. DieRespawn plays the death animation and turns off movement,
 * the shark's collider, and the water collider and its controller. It then waits _delayToRespawn
 * seconds, 10 by default, reverses each step, and puts the shark at a random point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SharkStateMachine : MonoBehaviour
{
    private SharkAnimationController _sharkAnimationController;
    private SharkMovement _sharkMovement;
    private WaterColliderController _waterColliderController;
    private Collider _collider;

    [SerializeField]
    private float _delayToRespawn = 10;

    private void Start()
    {
        _sharkAnimationController = GetComponent<SharkAnimationController>();
        _sharkMovement = GetComponent<SharkMovement>();
        _waterColliderController = FindObjectOfType<WaterColliderController>();
        _collider = GetComponent<Collider>();
    }


    public void DieRespawn()
    {
        StartCoroutine(DieRespawnCoroutine());
    }

    IEnumerator DieRespawnCoroutine()
    {
        _sharkAnimationController.Die();
        _sharkMovement.enabled = false;
        _waterColliderController.gameObject.GetComponent<Collider>().enabled = false;
        _waterColliderController.enabled = false;
        _collider.enabled = false;

        yield return new WaitForSeconds(_delayToRespawn);

        Respawn();
    }

    private void Respawn()
    {
        _sharkAnimationController.Swim();
        // Re-enabling SharkMovement runs its OnEnable, restoring full health before the shark can
        // be hit again.
        _sharkMovement.enabled = true;
        // RandomPointGenerator moves the target and returns it. Placing the shark on that point
        // means it arrives at once and picks a fresh point on its next update.
        gameObject.transform.position = _sharkMovement.RandomPointGenerator();
        _collider.enabled = true;
        _waterColliderController.gameObject.GetComponent<Collider>().enabled = true;
        _waterColliderController.enabled = true;
    }
}
