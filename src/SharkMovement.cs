/*
 * Moves a shark toward a target point held in a helper object. It wanders to random points; when
 * FollowPlayer or AttackPlayer aim it at the player, it chases and bites. Spear hits lower its
 * health, and at zero the loot goes straight into the inventory while SharkStateMachine runs death
 * and respawn. Respawn re-enables this component, and OnEnable restores full health. Bumping into
 * anything other than the player or a spear while wandering picks a new point.
 */
using UnityEngine;

public class SharkMovement : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so with several sharks the last one to wake is the one stored.
    /// </summary>
    public static SharkMovement Instance;

    [SerializeField]
    private float _damage = 1;
    [SerializeField]
    private float _speed = 5;
    [SerializeField]
    private float _health = 100;

    private GameObject _player;
    private Transform _endPoint;
    private float _step;
    private Vector3 _targetDir;
    private Vector3 _newDir;
    private SharkAnimationController _animationShark;
    private SharkStateMachine _sharkStateMachine;
    private SharkAudioController _sharkAudioController;
    private UI_Inventory _uiInventory;
    private bool _isAttack;
    private float _sharkLength;
    private float _maxHealth;

    [System.Serializable]
    public struct Loot
    {
        public GameObject item;
        public int quantity;
    }
    [SerializeField]
    private Loot[] _loot;

    public const float UsableError = 0.5f;
    public const float AttackRangeError = 0.1f;

    private void Awake()
    {
        Instance = this;
        // Awake runs before the first OnEnable, so the inspector value is saved before OnEnable
        // copies it back.
        _maxHealth = _health;

        // Holds the target; moving its position redirects the shark.
        _endPoint = new GameObject("ep").transform;
        // Stop distance is half the capsule height plus 0.5; for example, a height of 4 gives 2.5.
        _sharkLength = UsableError + GetComponent<CapsuleCollider>().height / 2;
        _animationShark = GetComponent<SharkAnimationController>();
        _sharkStateMachine = GetComponent<SharkStateMachine>();
        _sharkAudioController = GetComponent<SharkAudioController>();
        _uiInventory = FindObjectOfType<UI_Inventory>();
    }

    private void OnEnable()
    {
        // Reset on every enable, so a shark re-enabled after death always comes back at full
        // health, as set in the inspector.
        _health = _maxHealth;
        Debug.Log("respawn");
    }

    private void Start()
    {
        RandomPointGenerator();
    }

    private void Update()
    {
        MoveToTarget();
    }

    public Vector3 RandomPointGenerator()
    {
        // Choosing a new point always ends an attack.
        _isAttack = false;

        // Picks x and z between -20 and 20 at the shark's own height, so it never changes depth.
        _endPoint.position = new Vector3(Random.Range(-20f, 20f), transform.position.y, Random.Range(-20f, 20f));
        return _endPoint.position;
    }

    private void MoveToTarget()
    {
        // step is both the turn in radians and the distance in units for this frame, so turning
        // and moving scale with speed alike.
        _step = _speed * Time.deltaTime;

        _targetDir = _endPoint.position - transform.position;
        _newDir = Vector3.RotateTowards(transform.forward, _targetDir, _step, 0);
        transform.rotation = Quaternion.LookRotation(_newDir);

        // While attacking, the shark keeps turning but stops moving once within _sharkLength of
        // the target, for example 2.5 units with a height-4 capsule.
        if (_isAttack)
        {
            if (Vector3.Distance(transform.position, _endPoint.position) <= _sharkLength)
                return;
        }

        transform.position = Vector3.MoveTowards(transform.position, _endPoint.position, _step);

        if (!_isAttack)
        {
            // _targetDir was taken before this frame's move, so a new point is chosen on the frame
            // after arrival, when it is exactly zero.
            if (_targetDir == Vector3.zero)
            {
                RandomPointGenerator();
            }
        }
    }

    public void FollowPlayer(GameObject player)
    {
        //передача координат игрока для погони
        _endPoint.position = new Vector3(player.transform.position.x, transform.position.y, player.transform.position.z);
    }

    public void AttackPlayer(GameObject player)
    {
        _isAttack = true;
        // The bite range is _sharkLength plus 0.1, for example 2.6 units with a height-4 capsule.
        // Each call within range plays the attack animation and deals _damage; otherwise the swim
        // animation plays.
        float distanceToPlayer = Vector3.Distance(transform.position, new Vector3(player.transform.position.x, transform.position.y, player.transform.position.z));

        // Bites only a little beyond the stop distance, measured flat as that is, so damage lands
        // only when the shark has actually closed in.
        if (distanceToPlayer <= _sharkLength + AttackRangeError)
        {
            _animationShark.Attack();
            player.GetComponent<PlayerStats>().ReceiveDamage(_damage, 0f, 0f);
        }
        else
            _animationShark.Swim();
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == "Spear")
        {
            // Damage comes from the spear's SpearAttack component, which any Spear-tagged collider
            // must have.
            _health -= collision.collider.GetComponent<SpearAttack>().Damage;           
            _sharkAudioController.ReceiveDamage();

            Debug.Log(_health);

            // Death fires once per life, since DieRespawn turns this collider off until respawn.
            if (_health <= 0)
            {
                CollectLoot();
                _sharkStateMachine.DieRespawn();
            }
        }

        // Any other collision while wandering picks a new point; during an attack the shark keeps
        // its target.
        if (collision.collider.tag != "Player" && collision.collider.tag != "Spear")
        {
            if (!_isAttack)
                RandomPointGenerator();
        }
    }

    private void CollectLoot()
    {
        // Adds each loot item quantity times; for example, a quantity of 3 makes three PickupItem
        // calls with the same prefab.
        for (int i = 0; i < _loot.Length; i++)
        {
            for (int j = 0; j < _loot[i].quantity; j++)
            {
                _uiInventory.PickupItem(_loot[i].item);
            }
        }
    }
}
