/*
 * A pooled projectile that starts inactive and moves only after Spawn places and re-enables it.
 * Awake makes private copies of its spark, blood and muzzle effects. Each Update counts down a
 * frame-based life, applies optional spin and gravity, then linecasts from the previous position
 * to the current one. A hit on anything but the parent object bounces, or damages a Health
 * component and plays blood or spark; either way the bullet deactivates until it is spawned again.
 */
using System;
using UnityEngine;
	
[Serializable]
[AddComponentMenu("Core/Bullet")]
public class Bullets : MonoBehaviour
{
	public int life = 30;
	/// <summary>
	/// Frames left before the bullet hides itself. Spawn resets it to life and each Update
	/// subtracts one, so life counts frames, not seconds.
	/// </summary>
	int ctr;
	public ParticleSystem muzzle;
	/// <summary>
	/// Vector3.zero means no preset impact point; Spawn clears it back to zero on every shot.
	/// </summary>
	Vector3 impactPoint;
	/// <summary>
	/// Position at the start of the last step; the linecast from here to the current position
	/// catches hits crossed between frames.
	/// </summary>
	Vector3 lastPost;
	
	public int damage = 1;
	ParticleSystem spark;
	public Vector3 rotate;
	public ParticleSystem sparkS;
	public Transform blood;
	RaycastHit hitInfo;
	Transform myParent;
	/// <summary>
	/// Vertical speed taken off y each frame, so a positive value moves the bullet down.
	/// </summary>
	float vY;
	public float speed= 3;
	public float gravityEffect;
	public bool bounce;
	TrailRenderer trail;
	/// <summary>
	/// Trail length saved while the trail is zeroed, so a pooled bullet draws no trail until Spawn
	/// restores it.
	/// </summary>
	float trailTime;
	bool hitBlood;

	public void Awake()
	{
		this.ctr = this.life;
		this.lastPost = transform.position;
		gameObject.SetActive(false);
		
		// sparkS is used without a null check, so it must be assigned; each bullet gets its own
		// spark instance.
		this.spark = Instantiate(this.sparkS, Vector3.zero, transform.rotation) as ParticleSystem;
		this.spark.gameObject.SetActive(false);
		this.spark.Stop();
		
		if (blood)
		{
			// The prefab reference is replaced by its clone, so later code moves and plays the
			// copy.
			blood = Instantiate(blood, Vector3.zero, transform.rotation) as Transform;
			blood.gameObject.SetActive(false);
		}
		
		if (muzzle)
		{
			muzzle = Instantiate(muzzle, Vector3.zero, transform.rotation) as ParticleSystem;
			muzzle.gameObject.SetActive(false);
		}
		
		trail = GetComponent(typeof(TrailRenderer)) as TrailRenderer;
		
		if (trail)
		{
			trailTime = trail.time;
			trail.time = 0;
		}
	}
	
	public void SetImpactPoint(Vector3 _impactPoint)
	{
		impactPoint = _impactPoint;
	}
	
	public void SetParent(Transform _myParent)
	{
		this.myParent = _myParent;
	}
	
	public void Spawn( Vector3 post, Vector3 dir, float _distance)
	{   if(trail)trail.time = trailTime;
		if (this.muzzle != null)
		{
			this.muzzle.transform.position = post+transform.forward;
			this.muzzle.transform.eulerAngles = dir;
			this.muzzle.gameObject.SetActive( true );
			this.muzzle.Play();
		}
		transform.position = post;
		transform.eulerAngles = dir;
		this.lastPost = transform.position;
		this.ctr = this.life;
		gameObject.SetActive(true);
		
		// Example: distance 500 becomes 5; with gravityEffect 10 and speed 3, vY = -(0.1 +
		// 0.4*5/3) ≈ -0.767. The negative start lifts the bullet before gravity turns it down.
		_distance *= 0.01f;
		this.impactPoint = Vector3.zero;
		if(gravityEffect != 0) this.vY = -(0.1f+gravityEffect/25 * _distance/speed);
		else this.vY = 0;
	}
	
	public void Update()
	{
		this.ctr--;

		// Deactivating does not return, so the rest of this Update still runs.
		if (this.ctr < 0)
			gameObject.SetActive(false);
		
		transform.eulerAngles += rotate;
		if(gravityEffect != 0){
			this.vY += Time.deltaTime * gravityEffect;
			Vector3 fallPosition = transform.position;
			fallPosition.y -= vY;
			transform.position = fallPosition;
		}
		if (this.impactPoint != Vector3.zero)
		{
			// Fires within two frames of travel of the preset point; the normal comes from the
			// previous linecast.
			if (Vector3.Distance(transform.position, this.impactPoint) < this.speed * Time.deltaTime * 2)
			{
				
				if (spark)
				{
					spark.gameObject.SetActive(true);
					spark.Play();
					spark.transform.position = impactPoint;
					spark.transform.rotation = Quaternion.LookRotation(hitInfo.normal);
				}
				gameObject.SetActive(false);
			}
		}
		if(Physics.Linecast(lastPost, transform.position, out hitInfo)){
			// Hits on the shooter are ignored and the bullet keeps flying.
			if(hitInfo.transform != myParent)
			{
				// Only objects without Health bounce: vY flips and keeps 90%, and y snaps to the
				// surface.
				if(bounce && hitInfo.transform.GetComponent(typeof(Health)) as Health == null){
					this.vY *= -.9f;
					Vector3 bouncePosition = transform.position;
					bouncePosition.y = hitInfo.point.y;
					transform.position = bouncePosition;
				}
				else{
					// Blood plays only when a Health was hurt and a blood effect exists; otherwise
					// the spark plays.
					hitBlood = false;
					if (hitInfo.transform.GetComponent(typeof(Health)))
					{
						(hitInfo.transform.GetComponent(typeof(Health)) as Health).Hurt(damage);
						hitBlood = true;
					}
					
					if (hitBlood && blood)
					{
						blood.position = hitInfo.point;
						blood.rotation = Quaternion.LookRotation(hitInfo.normal);
						blood.gameObject.SetActive(true);
						(blood.gameObject.GetComponent(typeof(ParticleSystem)) as ParticleSystem).Play();
					}
					else
						if (spark)
						{
							spark.transform.position = hitInfo.point;
							spark.transform.rotation = Quaternion.LookRotation(hitInfo.normal);
							spark.gameObject.SetActive(true);
							(spark.gameObject.GetComponent(typeof(ParticleSystem)) as ParticleSystem).Play();
						}
					if(trail){
						trailTime = trail.time;
						trail.time = 0;
					}
					gameObject.SetActive(false);
				}
			}else{
				lastPost = transform.position;
				transform.Translate(Vector3.forward * this.speed * Time.deltaTime);
			}
		}else{
			lastPost = transform.position;
			// Moves along the bullet's own forward axis at speed units per second.
			transform.Translate(Vector3.forward * this.speed * Time.deltaTime);
		}
	}
}
