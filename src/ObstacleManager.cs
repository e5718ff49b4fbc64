/*
 * Pools obstacles: Start makes numberOfObstacle inactive copies of each prefab, and SpawnAt moves
 * the first inactive copy to a position and activates it, returning false when all are in use.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Manager/ObstacleManager")]
public class ObstacleManager : MonoBehaviour 
{
	public int numberOfObstacle = 2;
	public Obstacle[] obstacles;
	private ArrayList availableObject;
	private int c;
	
	public void Start () 
	{
		Obstacle newObj = null;
		availableObject = new ArrayList();

		c= 0;
		while( c < numberOfObstacle )
		{
			for( int i = 0; i < obstacles.Length; i++ )
			{
				newObj = (Obstacle)Instantiate( obstacles[ i ] );
				newObj.gameObject.SetActive( false );
				availableObject.Add( newObj );
			}
			c++;
		}
	}
	
	public bool SpawnAt ( Vector3 post )
	{

			c= 0;
			while( c < availableObject.Count )
			{
				// The position is set before activation, so the obstacle is already in place when
				// it becomes active.
				if( !(availableObject[ c ] as Obstacle).gameObject.activeInHierarchy )
				{
					(availableObject[ c ] as Obstacle).transform.position = post;
					(availableObject[ c ] as Obstacle).gameObject.SetActive( true );
					print( "Spawning Obstacle" );
					return true;
				}
				c++;
			}
			return false;
	}
}
