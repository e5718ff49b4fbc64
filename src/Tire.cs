/*
 * Spins a wheel around one local axis chosen by dir. The spin rate comes from the level speed
 * minus the root rigidbody's z velocity, so the wheel turns with the level scroll.
 */
using UnityEngine;

[System.Serializable]
public class Tire : MonoBehaviour {
    private Rigidbody rootBody;
    private Transform me;
    private LevelManager levelManager;

    public TireDirection dir;

    // Use this for initialization
    void Start()
    {
        me = transform;
        rootBody = transform.root.GetComponent<Rigidbody>();
        levelManager = Camera.main.GetComponent(typeof(LevelManager)) as LevelManager;
    }

    // Update is called once per frame
    void Update()
    {
		if (dir == TireDirection.x) {
			// Adds degrees each frame: with speed 10, velocity.z 2 and a 0.02 s frame, it adds
			// 8*0.02*89.5 = 14.32 degrees.
			float f = me.localEulerAngles.x + (levelManager.speed - rootBody.velocity.z) * Time.deltaTime * 89.5f;
			Vector3 v = me.localEulerAngles;
			v.x = f;
			me.localEulerAngles = v;
		}
		
		if (dir == TireDirection.y) {
			float f = me.localEulerAngles.y + (levelManager.speed - rootBody.velocity.z) * Time.deltaTime * 89.5f;
			Vector3 v = me.localEulerAngles;
			v.y = f;
			me.localEulerAngles = v;
		}
	
		if (dir == TireDirection.z) {
			float f = me.localEulerAngles.z + (levelManager.speed - rootBody.velocity.z) * Time.deltaTime * 89.5f;
			Vector3 v = me.localEulerAngles;
			v.z = f;
			me.localEulerAngles = v;
		}
		
		if (me.localEulerAngles.x > 360) {
			float fx = me.localEulerAngles.x - 720;
			Vector3 vx = me.localEulerAngles;
			vx.x = fx;
			me.localEulerAngles = vx;
		}
    }
}
