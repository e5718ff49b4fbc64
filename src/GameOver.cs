/*
 * Game-over menu: OnEnable writes the run's distance and cash into the child Text mesh, and Update
 * raycasts mouse clicks onto button colliders named Garage, Quit or Restart. Garage and Restart
 * show the loading screen, submit the score, save player data, upload it, and only then load the
 * Shop or Game scene. inputEnabled blocks further clicks while that chain runs, and isBusy stops
 * Update entirely once saving has begun.
 */
using UnityEngine;

[System.Serializable]
public class GameOver : MonoBehaviour
{
	private GameObject go;
	private Camera cam;
	private Player player;
	private RaycastHit rayHit;
	private TextMesh text;
	private bool inputEnabled;
	private bool isBusy;
	private AudioSource clickS;

	public void Start()
	{
		player = GameObject.FindGameObjectWithTag ("Player").GetComponent<Player>();
		clickS = GetComponent<AudioSource>();
		cam = Camera.main;
		isBusy = false;
		text = transform.FindChild( "Text" ).GetComponent<TextMesh>();
	}

	public void OnEnable()
	{
		inputEnabled = true;
		// Looked up again here because Unity calls OnEnable before Start, so the Start lookup is
		// not yet done.
		text = transform.FindChild( "Text" ).GetComponent<TextMesh>();
		text.text = "Score    : " + PlayerData.distance.ToString() + "\n";
		text.text += "Bounty   : " + PlayerData.cash.ToString() + "\n";
	}

	public void Update()
	{
		if( isBusy )
			return;
		
		if( Input.GetMouseButtonDown( 0 ) && inputEnabled )
		{	
			go = GetBtn( Input.mousePosition );			
			if( go != null )
			{
				clickS.Play();

				if( go.name == "Garage" )
				{
					inputEnabled = false;
					Camera.main.GetComponent<LevelManager>().ShowLoadingScreen();
					print( "Saving Score" );
					StartCoroutine( Connection.SubmitScore( PlayerData.distance.ToString(), () => {
							PlayerData.Save( ( string str ) => { 
								// Set inside the save callback so the menu stays frozen while the
								// upload coroutine, which runs on this component, finishes.
								isBusy = true;
								StartCoroutine( Connection.SaveProgress( str, () => { Application.LoadLevel( "Shop" ); } ) );
						} );
					} ) );
				}

				else if( go.name == "Quit" )
				{
					inputEnabled = false;
					Application.Quit();
				}

				else if( go.name == "Restart" )
				{
					inputEnabled = false;
					Camera.main.GetComponent<LevelManager>().ShowLoadingScreen();
					print( "Saving Score" );
					StartCoroutine( Connection.SubmitScore( PlayerData.distance.ToString(), () => {
							PlayerData.Save( ( string str ) => { 
								isBusy = true;
								StartCoroutine( Connection.SaveProgress( str, () => { Application.LoadLevel( "Game" ); } ) );
						} );
					} ) );
				}				
			}
		}
	}
	
	private GameObject GetBtn( Vector2 post )
	{
		if( !Physics.Raycast( cam.ScreenPointToRay( post ), out rayHit, 100 ) )
			return null;
		else
			return rayHit.transform.gameObject;
	}

}
