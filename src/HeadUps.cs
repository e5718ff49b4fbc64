/*
 * Turns a Bullets component into a homing shot: each enable resets speed to 5 and fixes a target
 * near the player, Update accelerates it by 5 per second, and steering starts once speed passes
 * 25, about four seconds later.
 */
using UnityEngine;

public class HeadUps : MonoBehaviour 
{
	private Transform player;
	private Vector3 target;
	private Transform me;
	private Vector3 tRotation;
	private Bullets bullet;

	public void Awake () 
	{
		player = GameObject.FindGameObjectWithTag( "Player" ).transform;
		bullet = GetComponent<Bullets>();
		me = transform;
	}
	
	public void OnEnable () 
	{
		bullet.speed = 5;
		target = player.position + Vector3.forward + Random.insideUnitSphere;
	}

	public void Update () 
	{
		if( bullet.speed < 100 )
			bullet.speed += Time.deltaTime * 5;

		if( bullet.speed > 25 )
		{
			tRotation = Quaternion.LookRotation( target - me.position ).eulerAngles;
			me.eulerAngles = Vector3.Slerp( me.eulerAngles, tRotation, Time.deltaTime * 3 );
		}		
	}

}
