/*
 * Pause menu driven by raycast clicks on button colliders: Resume calls UnPause on the player,
 * Garage shows the loading screen, saves and uploads player data and then loads Shop, Quit exits,
 * and Restart loads Game straight away without saving.
 */
using UnityEngine;

[System.Serializable]
public class Pause : MonoBehaviour
{
	private GameObject go;
	private Camera cam;
	private Player player;
	private RaycastHit rayHit;
	private GameObject loadingScreen;
	private AudioSource clickS;
	private bool isBusy;

	public void Start()
	{
		isBusy = false;
		player = GameObject.FindGameObjectWithTag ("Player").GetComponent<Player>();
		clickS = GetComponent<AudioSource>();
		cam = Camera.main;
	}

	public void Update()
	{
		if( isBusy )
			return;
		
		if( Input.GetMouseButtonDown( 0 ) )
		{	
			go = GetBtn( Input.mousePosition );			
			if( go != null )
			{				
				clickS.Play();

				if( go.name == "Resume" )
					player.UnPause();

				else if( go.name == "Garage" )
				{
					Camera.main.GetComponent<LevelManager>().ShowLoadingScreen();

					PlayerData.Save( ( string str ) => { 
						// Set in the save callback so Update ignores clicks while the upload
						// coroutine runs before the scene change.
						isBusy = true;
						StartCoroutine( Connection.SaveProgress( str, () => { Application.LoadLevel( "Shop" ); } ) );
					} );
				}

				else if( go.name == "Quit" )
					Application.Quit();

				else if( go.name == "Restart" )
				{
					Camera.main.GetComponent<LevelManager>().ShowLoadingScreen();
					Application.LoadLevel( "Game" );
				}				
			}
		}
	}
	
	private GameObject GetBtn( Vector2 post )
	{
		// Rays reach 100 units; whatever collider is hit first counts as the button, and null
		// means nothing was hit.
		if( !Physics.Raycast( cam.ScreenPointToRay( post ), out rayHit, 100 ) )
			return null;
		else
			return rayHit.transform.gameObject;
	}

}
