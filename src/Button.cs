/*
 * Sizes a GUI texture at start against an 800x480 reference screen and centres it on its position.
 * Each frame it tests the first touch or a mouse press against it; a hit sets clicked and either
 * opens a share link or toggles two linked objects.
 */
using UnityEngine;
using Boo.Lang;
[System.Serializable]
public class Button : MonoBehaviour {
	private Player player;
	public float height = 64;
	public float width = 128;
	public GameObject somethingToShow;
	public GameObject somethingToHide;
	public bool clicked = false;
	public ICallable callBack = null;
	public virtual void Start() {
		var go = GameObject.FindGameObjectWithTag("Player");
		if(go)
			player = (Player)go.GetComponent(typeof(Player));
		
		// With the defaults on a 1600x960 screen the inset becomes 256x128; a non-positive size
		// uses localScale.x for both dimensions.
		if( height > 0 && width > 0)
		{
			var pixel_inset = this.guiTexture.pixelInset;
			pixel_inset.width = width * Screen.width /800;
			pixel_inset.height = height * Screen.height/480;
			guiTexture.pixelInset = pixel_inset;
		}
		else
		{
			var pixel_inset = this.guiTexture.pixelInset;
			pixel_inset.width = this.transform.localScale.x * Screen.width / 800;
			pixel_inset.height = this.transform.localScale.x * Screen.height / 480;
			guiTexture.pixelInset = pixel_inset;
		}
	
		// Negative half-size offsets centre the texture on its position.
		var pixel_inset2 = guiTexture.pixelInset;
		pixel_inset2.x = -(pixel_inset2.width / 2.0f);
		pixel_inset2.y = -(pixel_inset2.height / 2.0f);
		guiTexture.pixelInset = pixel_inset2;
	}

	public virtual void Update() {
		// Reset each frame, so clicked stays true for one frame only.
		clicked =false;
		if( (Input.touchCount > 0 && guiTexture.HitTest(new Vector3(Input.GetTouch(0).position.x , Input.GetTouch(0).position.y ))) ||
		 	(Input.GetMouseButtonDown(0) && guiTexture.HitTest(new Vector3(Input.mousePosition.x , Input.mousePosition.y ))))  {
				// A touch hit counts only on its ending frame.
				if(Input.touchCount > 0 && Input.touches[0].phase != TouchPhase.Ended) return;
				
				clicked = true;
				
				if(this.gameObject.name == "FBShare")
				{
					Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=https://play.google.com/store/apps/details?id=com.example.quizgame");
				}
				else
				{
					if(somethingToShow)
						somethingToShow.SetActive(true);
					if(somethingToHide)
						somethingToHide.SetActive(false);
				}
		}
	}
}
