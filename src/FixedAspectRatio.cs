/*
 * Shrinks one axis of the object's scale at start to keep the editing resolution's aspect ratio.
 */
using UnityEngine;
[System.Serializable]
[AddComponentMenu("Misc/Fix Aspect Ratio")]
public class FixedAspectRatio : MonoBehaviour {
	public float edittingScreenWidth = 480;
	public float edittingScreenHeight = 320;
	public virtual void Start() {
		// Below 1 the screen is relatively wider, so x shrinks; otherwise y shrinks to 1/r.
		float r = (Screen.height/edittingScreenHeight) / (Screen.width/edittingScreenWidth);
		if(r < 1)
		{
			var vector = this.transform.localScale;
			vector.x = r;
			this.transform.localScale = vector;
		}
		else
		{
			var vector = this.transform.localScale;
			vector.y = 1.0f/r;
			this.transform.localScale = vector;
		}
	}
}
