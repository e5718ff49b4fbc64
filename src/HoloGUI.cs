/*
 * Drives the in-game HUD: bar materials are filled by sliding their texture offset, gun bars turn
 * red while overheated, and the distance text is rewritten only when its whole number changes.
 */
using UnityEngine;

[AddComponentMenu("IngameGUI/HoloGUI")]
public class HoloGUI : MonoBehaviour
{
	[System.NonSerialized]
	public static Color32 red = new Color32(255, 60, 60,255);

	[System.NonSerialized]
	public static Color32 green = new Color32(0, 255, 0,255);

	public Material healthMat;
	public Material fuelMat;
	public Material lgunMat;
	public Material rgunMat;
	public TextMesh speedo;
	public TextMesh distance;
	public TextMesh credits;


	private Player player;
	private Health playerHealth;
	
	private int prevDist;

	private bool prevOH1;
	private bool prevOH2;
	
	public void Start()
	{
		player = GameObject.FindGameObjectWithTag ("Player").GetComponent<Player>();
		playerHealth = GameObject.FindGameObjectWithTag ("Player").GetComponent<Health>();
		UpdateHealth( 1 );
		lgunMat.color = rgunMat.color = green;
	}

	public void UpdateHealth( float val )
	{
		// Maps a 0..1 fill to an offset of -1..0; for example 0.25 gives -0.75, shifting the
		// texture three quarters to the left.
		float fraction = val - 1;
		Vector2 offset = healthMat.mainTextureOffset;
		offset.x = fraction;
		healthMat.mainTextureOffset = offset;
	}

	public void UpdateLGun( float val, bool isOH )
	{
		float fraction = val - 1;
		Vector2 offset = lgunMat.mainTextureOffset;
		offset.x = fraction;
		lgunMat.mainTextureOffset = offset;
		
		// The colour is reassigned only when the overheat state flips; prevOH1 starts false,
		// matching the green that Start assigns.
		if( prevOH1 != isOH ){
			lgunMat.color =  ( isOH )? red : green;
			prevOH1 = isOH;
			}
	}

	public void UpdateScore( float val )
	{
		// Comparing whole numbers keeps the TextMesh from being rebuilt for every fractional
		// change in distance.
		if( prevDist != Mathf.FloorToInt( val ) )
		{
			prevDist = Mathf.FloorToInt( val );
			distance.text = prevDist.ToString( );
			
		}
	}

	public void UpdateRGun( float val, bool isOH )
	{
		float fraction = val - 1;
		Vector2 offset = rgunMat.mainTextureOffset;
		offset.x = fraction;
		rgunMat.mainTextureOffset = offset;
		
		if( prevOH2 != isOH ){
			rgunMat.color =  ( isOH )? red : green;
			prevOH2 = isOH;
			}
	}

	public void UpdateFuel( float val )
	{
		float fraction = val - 1;
		Vector2 offset = fuelMat.mainTextureOffset;
		offset.x = fraction;
		fuelMat.mainTextureOffset = offset;
	}
}
