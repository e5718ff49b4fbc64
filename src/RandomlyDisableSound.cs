/*
 * Plays the attached audio on enable with probability chance, so 0.3 gives 30%.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Misc/RandomlyDisableSound")]
public class RandomlyDisableSound : MonoBehaviour {
	public float chance = 0.3f;
	
	void  OnEnable (){
		if(Random.value < chance)
			audio.Play();
	}
}
