using UnityEngine;

/// <summary>
/// A stretch of road that scrolls toward the player at the level's speed and goes back to its pool
/// once its end (NSP) is behind. The parts on the road keep segmentLength pooled parts laid end to
/// end ahead, each starting at the NSP of the one before, and put obstacles, decorations and now
/// and then an enemy on every new part.
/// </summary>
[AddComponentMenu("Core/LevelPart")]
public class LevelPart : MonoBehaviour
{
	public LevelPartTipe tipe;
	public Transform NSP;
	public float behind = -10;
	public float enemyChance = 0.3f;

	private LevelManager levelManager;

	public void Start()
	{
		levelManager = Camera.main.GetComponent<LevelManager>();
		if( NSP == null )
			NSP = transform.FindChild( "NSP" );
	}

	public void Update()
	{
		transform.position += Vector3.back * levelManager.speed * Time.deltaTime;
		KeepRoadAhead();
		if( NSP.position.z > behind )
			return;
		// The head part belongs to no pool.
		if( this == levelManager.headPart )
			gameObject.SetActive( false );
		else
			levelManager.StorePartToPool( this );
	}

	private void KeepRoadAhead()
	{
		while( levelManager.GetActivePartCount() < levelManager.segmentLength )
		{
			// Until the first part is handed out, the road goes on from this one.
			Vector3 post = levelManager.GetActivePartCount() == 0 ? NSP.position : levelManager.GetNSP();
			LevelPart part = levelManager.GetLevelPart();
			if( part == null )
				return;
			part.transform.position = post;
			part.gameObject.SetActive( true );
			Vector3 end = levelManager.GetLastPart().NSP.position;
			levelManager.SpawnObstacles( Vector3.Lerp( post, end, Random.value ) + Vector3.right * Random.Range( -2f, 2f ) );
			levelManager.SpawnDecor( post + Vector3.right * ( Random.value < 0.5f ? -5 : 5 ) );
			if( Random.value < enemyChance )
				levelManager.SpawnEnemy( end );
		}
	}
}
