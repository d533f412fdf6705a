/*
 * While a Player-tagged object stays in this water trigger, the shark cached at Start chases and
 * attacks it on each physics step; leaving the water sends the shark to a random point.
 */
using UnityEngine;

public class WaterColliderController : MonoBehaviour {

    private SharkMovement _shark;

	// Use this for initialization
	void Start () {
        _shark = SharkMovement.Instance;
	}

    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            _shark.FollowPlayer(other.gameObject);
            _shark.AttackPlayer(other.gameObject);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            _shark.RandomPointGenerator();
        }
    }
}
