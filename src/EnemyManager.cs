/*
 * Pools enemies and limits spawning: Start creates numberOfEnemies inactive copies of each prefab,
 * and SpawnAt activates one beside the given point unless too many are already active, raising the
 * cap as spawns accumulate.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Manager/Enemy Manager")]
public class EnemyManager : MonoBehaviour 
{
	public Enemy[] enemies;
	public int numberOfEnemies = 5;
	public int maxEnemy = 2;
	private ArrayList availableEnemy;
	private int c;
	private int numOfEnemy;
	private int enemySpawned;
	
	public void Start () 
	{
		Enemy newObj = null;
		availableEnemy = new ArrayList();

		c = 0;
		while( c < numberOfEnemies )
		{
			for( int i = 0; i < enemies.Length; i++ )
			{
				newObj = (Enemy)Instantiate( enemies[ i ] );
				newObj.gameObject.SetActive( false );
				availableEnemy.Add( newObj );
			}
			c++;
		}
	}
	
	public bool SpawnAt ( Vector3 post )
	{
	
			numOfEnemy = 0;
			c= 0;

			// Only the first numberOfEnemies pool entries are examined here and in the search
			// below.
			for( ;c < numberOfEnemies; c++ )
				if( (availableEnemy[ c ] as Enemy).gameObject.activeInHierarchy )
					numOfEnemy++;

			// A count equal to maxEnemy still passes, so up to maxEnemy + 1 can be active.
			if( numOfEnemy > maxEnemy )
				return false;

			enemySpawned++;

			// Every 11th call that passes the cap check raises maxEnemy by one.
			if( enemySpawned > 10 ){
				maxEnemy++;
				enemySpawned = 0;
			}

			c= 0;
			while( c < numberOfEnemies )
			{
				if( !(availableEnemy[ c ] as Enemy).gameObject.activeInHierarchy )
				{
					// c % 3 spreads enemies sideways: index 0 spawns 2 units left of post, 1 at
					// post, 2 two units right, 3 left again.
					print( "SPAWNING ENEMY" );
					(availableEnemy[ c ] as Enemy).gameObject.SetActive( true );
					(availableEnemy[ c ] as Enemy).ReSpawn( new Vector3( (post.x + ( ( c % 3 ) - 1 ) * 2 ), post.y, post.z ) );
					return true;
				}
				c++;
			}
			return false;
	}
}
