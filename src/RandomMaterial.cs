/*
 * Assigns a randomly chosen material from the list whenever the object is enabled.
 */
using UnityEngine;

[System.Serializable]
public class RandomMaterial : MonoBehaviour {
	public Material[] materials;

	void  Start (){
		
	}

	void  OnEnable (){
		renderer.material = materials[(int)Mathf.Floor(Random.value * materials.Length)];
	}
}
