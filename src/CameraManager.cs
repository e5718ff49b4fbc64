/*
 * Moves the main camera between fixed shop viewpoints. SetState maps a State to an index shared by
 * camPost and camTargetT and starts a short delay. Once the delay runs out, Update eases both the
 * camera position and its look-at point toward that index's transforms each frame.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Shop/Camera Manager")]
public class CameraManager : MonoBehaviour {	
	public Transform[] camPost;
	public Transform[] camTargetT; //Main, Customize, Weapon, Paint, Credit
	
	private Camera cam;
	private Vector3 camTarget;
	private Vector3 camTargetSet;
	private Transform camT;

	private int currentCamPost;
	private float wait; 

	// Use this for initialization
	void Start () {
	    cam = Camera.main;
	    camT = cam.transform;	    
		// Starting look-at point, so the first LookAt eases in from here instead of from the
		// origin.
		camTarget = new Vector3(0, 0.25f, -0.25f);
		camTargetSet = camTarget;
		
		SetState( State.main );
	}
	
	public void SetState(State newState) {
	    print (newState);
        
		if (newState == State.main)
			currentCamPost = 0;
		else if (newState == State.customize) {
	        print ("Customize");
			currentCamPost = 1;
	    } else if (newState == State.weapon)
			currentCamPost = 2;
		else if (newState == State.paint)
			currentCamPost = 3;
		else if (newState == State.credits)
			currentCamPost = 4;
		else if (newState == State.wheels)
			currentCamPost = 4;
			
		if (newState == State.highScore)
			currentCamPost = 5;
	
		// Update drains wait at 5 per second, so 2 gives about 0.4 seconds before the camera
		// starts moving.
		wait = 2;
	}
	
	// Update is called once per frame
	void Update () {
		if(wait > 0)
		    wait -= Time.deltaTime * 5;
		else {
		    camTarget = Vector3.Lerp(camTarget, camTargetT[currentCamPost].position, Time.deltaTime * 5);
		
		    camT.position = Vector3.Slerp(camT.position, camPost[currentCamPost].position, Time.deltaTime * 5);
		    camT.LookAt(camTarget);
		}
	}
}
