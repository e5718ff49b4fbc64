/*
 * Freezes the object's world rotation at its Start value by reapplying it every frame.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Misc/LookStay")]
public class Lookdown : MonoBehaviour {
	
	private Transform me;
	private Vector3 vec;

	void  Start (){
		me = transform;
		vec = me.eulerAngles;
	}

	void  Update (){
		me.eulerAngles = vec;
	}
}
