using UnityEngine;

[System.Serializable]
[AddComponentMenu("Camera-Control/Smooth Follow")]
public class SmoothFollow : MonoBehaviour {
 
 	public Transform target;
 	public float distance = 10.0f;
 	public float height = 5.0f;
 	public float heightDamping = 2.0f;
 	public float rotationDamping = 3.0f;
 	public bool cinematicSlowMo = false;
 
 	private Quaternion currentRotation; 
 	private float wantedRotationAngle; 
 	private float wantedHeight; 
 	private float currentRotationAngle; 
 	private float currentHeight;
 	
 	private Transform me;
 	private Transform player;
 	private Vector3 lastPosition; 
 	private AudioSource musicSource;
 
 	void Start() {
 		me = transform;
 		player = GameObject.FindGameObjectWithTag("Player").transform;
 		musicSource = Camera.main.GetComponent(typeof(AudioSource)) as AudioSource;
 	}
 
 	void LateUpdate () {
	
		if (!target)
			return;
		
		lastPosition = me.position;
		
		// While paused, time is frozen outright; on resume a step of 0.2 gets scaling moving
		// again, since lerping from zero in scaled deltaTime would stay stuck near zero.
		if(Player.isPause) {
		    Time.timeScale = 0;
	    	if(Time.timeScale < 0.1f)
	        	Time.timeScale = 0;
		} else {
	    	if(Time.timeScale < 0.2f)
	        	Time.timeScale += 0.2f;
    	
		    // Set slow motion effect
		    if (cinematicSlowMo) {
		        // Eases toward 0.2 in slow motion and 1 otherwise, and drops the camera height to
		        // hug the target.
		        Time.timeScale = Mathf.Lerp(Time.timeScale, 0.2f, Time.deltaTime*10);
		        height = 0.08f;
		    } else {
		        Time.timeScale = Mathf.Lerp(Time.timeScale, 1f, Time.deltaTime*10);
		        height = 1.5f;
		    }
		}
				
		// Music volume follows time scale, so it is silent while paused and quieter in slow
		// motion.
		musicSource.volume = Time.timeScale;
		// Keeps physics steps at the same number per game second; at 0.2 time scale a step is
		// 0.004 real seconds.
		Time.fixedDeltaTime = 0.02f*Time.timeScale;
					
		// Calculate the current rotation angles
		wantedRotationAngle = target.eulerAngles.y;
		wantedHeight = target.position.y + height;
		currentRotationAngle = me.eulerAngles.y;
		currentHeight = me.position.y;
		
		// Damp the rotation around the y-axis
		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping*Time.deltaTime);
		
		// Damp the height
		currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping*Time.deltaTime);
					
		// Convert the angle into a rotation
		currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
		
		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target.
		me.position = target.position;
		// Behind the target along its damped yaw only, ignoring pitch and roll.
		me.position -= currentRotation * Vector3.forward * distance;
		
		// Set the height of the camera.
		Vector3 heightPos = me.position;
		heightPos.y = currentHeight;
		me.position = heightPos;
		
		// Always stay infront of the target
		if (me.position.y<target.position.y) {
			Vector3 abovePos = me.position;
			abovePos.y = target.position.y;
			me.position = abovePos;
		}
		
		// Hard clamping to player track
		Vector3 clampPos = me.position;
		// The camera may stray at most 2 units sideways from the player whatever the target does.
		clampPos.x = Mathf.Clamp(me.position.x, player.position.x-2, player.position.x+2);
		me.position = clampPos;
			
		// Always look at the target
		me.LookAt(target);
	}
}
