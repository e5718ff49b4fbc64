/*
 * Pools decoration objects: Start instantiates numberOfDeco inactive copies of each prefab in
 * deco, and SpawnAt moves the first inactive copy to a position and activates it, so decorations
 * are reused rather than created during play.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Manager/DecorationManager")]
public class DecorManager : MonoBehaviour 
{
	public int numberOfDeco = 2;
	public GameObject[] deco;
	private ArrayList availableDeco;
	private int c;
	
	public void Start () 
	{
		GameObject newObj = null;
		availableDeco = new ArrayList();

		c= 0;
		while( c < numberOfDeco )
		{
			for( int i = 0; i < deco.Length; i++ )
			{
				newObj = (GameObject)Instantiate( deco[ i ] );
				newObj.SetActive( false );
				availableDeco.Add( newObj );
			}
			c++;
		}
	}
	
	/// <summary>
	/// Returns false when every pooled copy is active; a decoration becomes available again only
	/// once it is deactivated.
	/// </summary>
	public bool SpawnAt ( Vector3 post )
	{
		
			c= 0;
			while( c < availableDeco.Count )
			{
					if( !(availableDeco[ c ] as GameObject).activeInHierarchy )
					{
						(availableDeco[ c ] as GameObject).SetActive( true );
						(availableDeco[ c ] as GameObject).transform.position = post;
						return true;
					}
				c++;
			}
			return false;
	}
}
