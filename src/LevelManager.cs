/*
 * Supplies road segments for an endless track from three pools of LevelPart instances, switching
 * among highway, tunnel and sewer sections with matching music. Awake fills the pools with
 * inactive copies, GetLevelPart hands out a random part of the current kind and removes it from
 * its pool, and StorePartToPool deactivates a part and returns it to the pool matching its tipe.
 * The single tunnel entrance instance is handed out directly and never pooled. item remembers the
 * last part given out, which GetNSP and GetLastPart read, and spawn requests are forwarded to the
 * sibling enemy, obstacle and decoration managers.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Manager/LevelManager")]
public class LevelManager : MonoBehaviour 
{
	public LevelPart[] highWayParts;
	public LevelPart[] tunnelWayParts;
	public LevelPart[] sewerWayParts;

	public int poolPerPartCount = 2;
	public float speed = 5;
	public Material roadMat;
	public int segmentLength = 5;

	public LevelPart headPart;
	public LevelPart tunnelEntrance;

	public AudioClip highWayMusic;
	public AudioClip tunnelMusic;
	public AudioClip sewerMusic;
	private AudioSource musicSource;

	private int segmentCounter;

	private EnemyManager enemyManager;
	private ArrayList availableHighWayPart;
	private ArrayList availableTunnelPart;
	private ArrayList availableSewerPart;
	private ObstacleManager obstacleManager;
	private DecorManager decoManager;
	private LevelPartTipe currentType;


	private GameObject loadingScreen;
	private LevelPart item;
	private float r;
	private RaycastHit hitRay;
	
	/// <summary>
	/// Parts currently out of the pools: total created minus those available; for example 3 prefabs
	/// with poolPerPartCount 2 and 4 available gives 6 - 4 = 2.
	/// </summary>
	public int GetActivePartCount ()
	{
		int stage = ( highWayParts.Length + tunnelWayParts.Length + sewerWayParts.Length ) *  poolPerPartCount;
		int actived = availableHighWayPart.Count + availableTunnelPart.Count + availableSewerPart.Count;
		return stage - actived;
	}

	public void Awake () 
	{
		// This local shadows the field, so the field item stays unset until GetLevelPart assigns
		// it.
		LevelPart item = null;

		// Replaces the prefab reference with one scene instance, which StorePartToPool later
		// recognises by reference.
		tunnelEntrance = (LevelPart)Instantiate( tunnelEntrance );
		tunnelEntrance.gameObject.SetActive( false );

		availableHighWayPart = new ArrayList();
		for( int counter = 0; counter < poolPerPartCount; counter++ )
		{
			for( int i = 0; i < highWayParts.Length; i++ )
			{
				item = (LevelPart)Instantiate( highWayParts[ i ] );
				item.gameObject.SetActive( false );
				availableHighWayPart.Add( item );
			}
		}

		availableTunnelPart = new ArrayList();
		for( int counter = 0; counter < poolPerPartCount; counter++ )
		{
			for( int i = 0; i < tunnelWayParts.Length; i++ )
			{
				item = (LevelPart)Instantiate( tunnelWayParts[ i ] );
				item.gameObject.SetActive( false );
				availableTunnelPart.Add( item );
			}
		}

		availableSewerPart = new ArrayList();
		for( int counter = 0; counter < poolPerPartCount; counter++ )
		{
			for( int i = 0; i < sewerWayParts.Length; i++ )
			{
				item = (LevelPart)Instantiate( sewerWayParts[ i ] );
				item.gameObject.SetActive( false );
				availableSewerPart.Add( item );
			}
		}

		obstacleManager = this.gameObject.GetComponent<ObstacleManager>();
		decoManager = this.gameObject.GetComponent<DecorManager>();
		enemyManager = this.gameObject.GetComponent<EnemyManager>();


		// GameObject.Find only returns active objects, so LoadingScreen must be active in the
		// scene when Awake runs; it stays hidden until ShowLoadingScreen.
		loadingScreen = GameObject.Find( "LoadingScreen" );
		loadingScreen.SetActive( false );

		musicSource = Camera.main.gameObject.GetComponent<AudioSource>();
		musicSource.clip = highWayMusic;
		musicSource.Play();

	}

	public void ShowLoadingScreen()
	{
		loadingScreen.SetActive( true );
	}

	public void StorePartToPool( LevelPart part )
	{
		if( part == null )
			print( "Must NOT Restore NULL Object" );

		else if( part == tunnelEntrance )
		{
			part.gameObject.SetActive( false );
			print( "Must NOT Restore Entrance" );
		}
		else 
		{
			part.gameObject.SetActive( false );
			if( part.tipe == LevelPartTipe.highway )
				availableHighWayPart.Add( part );
			else if( part.tipe == LevelPartTipe.tunnel )
				availableTunnelPart.Add( part );
			else if( part.tipe == LevelPartTipe.sewer )
				availableSewerPart.Add( part );
		}
	}

	/// <summary>
	/// Position of the NSP child of the last part handed out, so GetLevelPart must have run first.
	/// </summary>
	public Vector3 GetNSP()
	{
		return item.NSP.position;
	}

	/// <summary>
	/// Skipping an unchanged clip keeps the current track playing instead of restarting it when the
	/// section stays the same.
	/// </summary>
	private void ChangeMusic( AudioClip newMusic )
	{
		if( musicSource.clip == newMusic )
			return;
		
		musicSource.clip = newMusic;
		musicSource.Play();
	}

	public LevelPart GetLevelPart ()
	{
		// Every 11th call considers a section change: from highway or sewer there is an even
		// chance of the tunnel entrance, otherwise the section stays; from a tunnel, r picks
		// highway below .33, sewer below .66, else another entrance.
		segmentCounter++;
		if( segmentCounter > 10 )
		{
			segmentCounter = 0;
			if( currentType == LevelPartTipe.highway )
			{
				if( UnityEngine.Random.value >= .5f )
				{
					item = tunnelEntrance;
					currentType = LevelPartTipe.tunnel;
					ChangeMusic( tunnelMusic );
					print( "Change To TUNNEL ENTRANCE" );
					return item;
				}
				else
				{		
					currentType = LevelPartTipe.highway;
					ChangeMusic( highWayMusic );
					print( "Change To HIGHWAY" );
				}
			}
			else if( currentType == LevelPartTipe.sewer )
			{
				if( UnityEngine.Random.value >= .5f )
				{
					item = tunnelEntrance;
					currentType = LevelPartTipe.tunnel;
					ChangeMusic( tunnelMusic );
					print( "Change To TUNNEL ENTRANCE" );
					return item;
				}
				else
				{	
					currentType = LevelPartTipe.sewer;
					ChangeMusic( sewerMusic );
					print( "Change To SEWER" );
				}			
			}

			else 
			{
				r = UnityEngine.Random.value;
				if( r < .33f )
				{
					currentType = LevelPartTipe.highway;
					ChangeMusic( highWayMusic );
					print( "Change To HIGHWAY" );
				}
				else if( r < .66f )
				{
					currentType = LevelPartTipe.sewer;
					print( "Change To SEWER" );
					ChangeMusic( sewerMusic );
				}
				else 
				{
					item = tunnelEntrance;
					currentType = LevelPartTipe.tunnel;
					ChangeMusic( tunnelMusic );
					print( "Change To TUNNEL ENTRANCE" );
					return item;
				}
			}			
			
		}

		// Null is returned when the pool for the current kind is empty, leaving item as the
		// previous part.
		if( currentType == LevelPartTipe.highway )
		{
			if( availableHighWayPart.Count > 0 )
			{
				item = (LevelPart)availableHighWayPart[ UnityEngine.Random.Range( 0, availableHighWayPart.Count ) ];
				availableHighWayPart.Remove( item );
			}
			else
				return null;
		}
		else if( currentType == LevelPartTipe.sewer )
		{
			if( availableSewerPart.Count > 0 )
			{
				item = (LevelPart)availableSewerPart[ UnityEngine.Random.Range( 0, availableSewerPart.Count ) ];
				availableSewerPart.Remove( item );
			}
			else
				return null;
		}
		else 
		{
			if( availableTunnelPart.Count > 0 )
			{
				item = (LevelPart)availableTunnelPart[ UnityEngine.Random.Range( 0, availableTunnelPart.Count ) ];
				availableTunnelPart.Remove( item );
			}
			else
				return null;
		}
		return item;
	}
	
	/// <summary>
	/// Finds and caches the NSP child the first time it is asked for on a part whose field is
	/// unset.
	/// </summary>
	public LevelPart GetLastPart ()
	{
		if( item.NSP == null )
			item.NSP = item.transform.FindChild( "NSP" );

		return item;
	}
	
	public void SpawnEnemy ( Vector3 where )
	{
		enemyManager.SpawnAt( where );
	}

	public void SpawnObstacles ( Vector3 where )
	{
		obstacleManager.SpawnAt( where );
	}

	public void SpawnDecor ( Vector3 where )
	{
		decoManager.SpawnAt( where );
	}
}
