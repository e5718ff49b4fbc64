/*
 * Draws a tracer segment two units long along the object's forward axis, starting at a random
 * distance ahead each frame.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Misc/RandomBulletLine")]
public class RandomBulletLine : MonoBehaviour {

	LineRenderer line;
	Transform me;
	Vector3 start;
	Vector3 end;

	void  Start (){
		line = (LineRenderer) gameObject.GetComponent(typeof(LineRenderer));
		me = transform;
	}
	
	void  LateUpdate (){
		start = me.position;
		// Random.value in 0..1 scales this offset to between 0 and 10 units.
		start += me.rotation * Vector3.forward * Random.value * 10;
		end = start + me.rotation * Vector3.forward * 2;
		line.SetPosition(0,start);
		line.SetPosition(1,end);
	}
}
