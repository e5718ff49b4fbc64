using UnityEngine;
using Boo.Lang;
[System.Serializable]
[AddComponentMenu("Misc/Fix Aspect Ratio")]
public partial class FixedAspectRatio : MonoBehaviour {
	public float edittingScreenWidth = 480;
	public float edittingScreenHeight = 320;
	public new virtual void Start() {
		// Ratio of vertical to horizontal stretch against the 480x320 design; at 960x480, r is
		// 1.5/2 = 0.75, so x shrinks to 0.75.
		float r = ((float)Screen.height/edittingScreenHeight) / ((float)Screen.width/edittingScreenWidth);
		if(r < 1)
		{
			float x = r;
			var vector = this.transform.localScale;
			vector.x = x;
			this.transform.localScale = vector;
		}
		else
		{
			float y = 1.0f/r;
			var vector = this.transform.localScale;
			vector.y = y;
			this.transform.localScale = vector;
		}
	}

	public new virtual void Main() {
	}
}
