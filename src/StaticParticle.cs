/*
 * Sets the particle emitter's world velocity z to minus LevelManager.speed every frame, keeping
 * the particles moving along negative z at the level speed.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Misc/StaticParticle")]
public class StaticParticle : MonoBehaviour {
    LevelManager levelManager;

    private ParticleEmitter fx;
    private float speed;
    private int i;

    // Use this for initialization	
    void Start () {
	    fx = particleEmitter;
	    levelManager = Camera.main.GetComponent(typeof(LevelManager)) as LevelManager;
	}
	
	// Update is called once per frame
	void Update () {
	    speed = levelManager.speed;

		Vector3 vec = fx.worldVelocity;
		vec.z = -speed;
    	fx.worldVelocity = vec;
	}
}
