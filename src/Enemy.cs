using UnityEngine;

/// <summary>
/// Pooled by EnemyManager. Rides the road at its own speed, so it closes in on the player by the
/// difference. Killed, it pays its bounty to the player and goes back to the pool; left behind, it
/// goes back unpaid.
/// </summary>
[RequireComponent(typeof(Health))]
[AddComponentMenu("Core/Enemy")]
public class Enemy : MonoBehaviour
{
	public int bounty = 100;
	public float speed = 20;
	public float behind = -10;

	private Health health;
	private Player player;
	private LevelManager levelManager;
	private Transform me;

	public void Awake()
	{
		me = transform;
		health = GetComponent<Health>();
	}

	public void Start()
	{
		player = GameObject.FindGameObjectWithTag( "Player" ).GetComponent<Player>();
		levelManager = Camera.main.GetComponent<LevelManager>();
	}

	public void ReSpawn( Vector3 post )
	{
		me.position = post;
		health.ResetHealth();
	}

	public void Update()
	{
		if( !( health.health > 0 ) )
		{
			print( "Enemy Killed, Bounty " + bounty );
			player.AddCash( bounty );
			gameObject.SetActive( false );
			return;
		}
		me.position += Vector3.back * ( levelManager.speed - speed ) * Time.deltaTime;
		if( me.position.z < behind )
			gameObject.SetActive( false );
	}
}
