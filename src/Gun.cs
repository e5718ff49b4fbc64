using UnityEngine;

/// <summary>
/// Fires pooled bullets no faster than RoF shots a second. Each shot adds heat to coolDown; at 100
/// the gun overheats and stays silent until it has cooled back to 0 at coolRate a second.
/// </summary>
[AddComponentMenu("Core/Gun")]
public class Gun : MonoBehaviour
{
	public string _name;
	public int price;
	public Material image;
	public int damage = 1;
	public float RoF = 10;
	public float heat = 5;
	public float coolRate = 20;
	public Bullets bullet;
	public int poolSize = 10;
	[System.NonSerialized]
	public float coolDown;
	[System.NonSerialized]
	public bool overHeat;

	private Bullets[] pool;
	private float wait;
	private RaycastHit hitInfo;

	public void Start()
	{
		pool = new Bullets[ poolSize ];
		for( int i = 0; i < poolSize; i++ )
		{
			pool[ i ] = (Bullets)Instantiate( bullet );
			pool[ i ].damage = damage;
			pool[ i ].SetParent( transform.root );
		}
	}

	public void Fire( Vector3 angles, float distance )
	{
		if( overHeat || wait > 0 || pool == null )
			return;
		for( int i = 0; i < poolSize; i++ )
		{
			if( pool[ i ].gameObject.activeSelf )
				continue;
			wait = 1 / RoF;
			pool[ i ].Spawn( transform.position, angles, distance );
			// A surface without Health ends the shot where the gun sees it; targets are left to the
			// bullet's own hit test, which hurts them.
			if( Physics.Raycast( transform.position, Quaternion.Euler( angles ) * Vector3.forward, out hitInfo, distance ) && hitInfo.transform.GetComponent<Health>() == null )
				pool[ i ].SetImpactPoint( hitInfo.point );
			coolDown += heat;
			if( coolDown >= 100 )
			{
				coolDown = 100;
				overHeat = true;
			}
			return;
		}
	}

	public void Update()
	{
		wait -= Time.deltaTime;
		coolDown = Mathf.Max( 0, coolDown - coolRate * Time.deltaTime );
		if( coolDown <= 0 )
			overHeat = false;
	}
}
