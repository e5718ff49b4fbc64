/*
 * Drives a hazard that sits on the ground and reacts when hit. On enable it resets its health,
 * velocity and rotation, then casts a ray down from 10 units above itself for up to 99 units. It
 * snaps one unit above the hit point, or switches itself off when the ray misses or lands on a
 * collider not named "Cube". Each frame Update runs the current action delegate: InGame calls
 * DoHit once health is gone, and the spin reaction swaps in RollAndBurn. That swap also makes
 * later DoHit calls return early until the next OnEnable.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Mover))]
[AddComponentMenu("Core/Obstacle")]
[Serializable]
public class Obstacle : MonoBehaviour
{
	#region Init
	public float baseDamage;
	public float speedMultiplier;
	public float fixedDamage;
	public ParticleSystem hitFx;
	/// <summary>
	/// Chooses which branch DoHit takes.
	/// </summary>
	public hitAction whenHit;
	/// <summary>
	/// Start overwrites this with the world y of the collider's centre, so the half-height set from
	/// the renderer does not last.
	/// </summary>
	[HideInInspector]
	public float height;

	/// <summary>
	/// Holds InGame or RollAndBurn; DoHit compares against InGame to react only once.
	/// </summary>
	Action action;
	Transform me;
	Mover mover;
	Health health;
	Rigidbody rb;
	RaycastHit rayHit;
	
	public Obstacle()
	{	
		baseDamage = 5;
		fixedDamage = 5;
	}

	public virtual void Awake()
	{
		me = transform;
		action = InGame;
		mover = (Mover)GetComponent(typeof(Mover));
		health = (Health)GetComponent(typeof(Health));
		rb = rigidbody;
		
		if(renderer)
			height = renderer.bounds.size.y/2;
	}

	public virtual void Start()
	{
		if(renderer)
			height = renderer.bounds.size.y/2;
		
		height = collider.bounds.center.y;
		if(hitFx != null)
		{	
			// Replaces the prefab reference with a private copy, reused on every hit.
			hitFx = (ParticleSystem)Instantiate(hitFx);
			hitFx.Clear();
		}
	}

	public virtual void OnEnable()
	{
		if(health != null)
			health.ResetHealth();	
		if(rb)
			rb.velocity = Vector3.zero;
		me.eulerAngles = Vector3.zero;
		action = InGame;
		print("Obstacle Spawn");
		if(Physics.Raycast(me.position + Vector3.up*10, Vector3.down, out rayHit, 99))
		{
			me.position = rayHit.point + Vector3.up;
			if(rayHit.collider.name != "Cube")
			{
				Debug.DrawRay(me.position + Vector3.up*10, Vector3.down*99, Color.black, 1);
				print("Obstacle Spawn Failed No Ground");
				gameObject.SetActive(false);
			}
		}
		else
		{
			Debug.DrawRay(me.position + Vector3.up*10, Vector3.down*99, Color.black, 1);
			print("Obstacle Spawn Failed No Ground");
			gameObject.SetActive(false);
		}
	}
	#endregion
	
	public virtual void OnTriggerEnter(Collider collider)
	{
		// Player damage example: baseDamage 5, speedMultiplier 2, fixedDamage 5 gives 5*2+5 = 15,
		// and the player's speed is halved.
		if(collider.CompareTag("Player"))
		{
			((Health)collider.GetComponent(typeof(Health))).Hurt(baseDamage*speedMultiplier + fixedDamage);
			((Player)collider.GetComponent(typeof(Player))).speed *= 0.5f;
			DoHit();
		}
		if(collider.CompareTag("Enemy"))
			DoHit();
	}
	
	public virtual void DoHit()
	{
		if(action != InGame)
			return;
		switch(whenHit)
		{
			case hitAction.deactivate:
				gameObject.SetActive(false);
				break;
			case hitAction.spawnParticles:
				if(hitFx != null)
				{
					hitFx.transform.position = transform.position;
					// Toggling the object off and on restarts the effect at the new position.
					hitFx.gameObject.SetActive(false);
					hitFx.gameObject.SetActive(true);
					hitFx.Clear();
					// Random.Range with int arguments returns 4 to 7, so a mover speed of 20 gives
					// a start speed of 14 to 17.
					hitFx.startSpeed = mover.speed*0.5f + UnityEngine.Random.Range(4,8);
					hitFx.Play();
				}
				gameObject.SetActive(false);
			break;
			case hitAction.spin:
				if(hitFx != null)
				{
					hitFx.transform.position = transform.position;
					hitFx.gameObject.SetActive(false);
					hitFx.gameObject.SetActive(true);
					hitFx.Clear();
					hitFx.startSpeed = mover.speed*0.5f + UnityEngine.Random.Range(4,8);
					hitFx.Play();
					if(rb)
						rb.velocity = Vector3.up*3;
				}
				action = RollAndBurn;
				// Picks either side with even odds, so the roll direction varies.
				if(UnityEngine.Random.value <= 0.5f)
					me.eulerAngles = new Vector3(me.eulerAngles.x, -90, me.eulerAngles.z);
				else
					me.eulerAngles = new Vector3(me.eulerAngles.x, 90, me.eulerAngles.z);
				break;
			// Leaves the obstacle active and in InGame.
			case hitAction.thrown:				
				break;
		}
	}
	
	private void InGame()
	{
		if(!(health.health > 0))
			DoHit();
	
	}
	
	private void RollAndBurn()
	{
		// Spins 1000 degrees per second about world x, scaled by frame time.
		me.RotateAround(me.position, Vector3.right, 1000*Time.deltaTime);
	}
	
	public virtual void Update()
	{
		action();
	}
}
