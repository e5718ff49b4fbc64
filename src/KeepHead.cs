/*
 * Resets this object's local rotation to the configured Euler angles every frame.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Misc/Keep Head")]
public class KeepHead : MonoBehaviour {

	public Vector3 rot;
	private Transform me;

	void  Start (){
		me = transform;
	}
	void  Update (){
		me.localEulerAngles = rot;
	}
}
