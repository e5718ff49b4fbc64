/*
 * Runs the player's vehicle from setup to game over. Start calls EnterGame, which caches
 * components, builds the pause and game-over panels, the joystick and two guns, and starts a
 * once-a-second fuel readout; UnPause then needs those objects. Each frame Update pins y and z to
 * zero, runs the action delegate and refreshes the cash text when it changes. InGame reads input,
 * banks and steers the body, eases speed toward a target, drains fuel and scores distance. Die
 * swaps in SlowingDown, which brings speed to zero, freezes time and shows game over; LateUpdate
 * tilts the head and holds the height.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Health))]
[AddComponentMenu("Core/Player")]
[Serializable]
[HideInInspector]
public class Player : MonoBehaviour
{
	public Joystick joyStick;
	public GUITexture shootBtn;
	public bool isMobile;
	[NonSerialized]
	public static bool isPause;
	public float turnSpeed;
	public float fuel;
	public float maxFuel;
	/// <summary>
	/// Sums distance, speed times frame time, plus all cash added; stored as an int in
	/// PlayerData.distance at game over.
	/// </summary>
	float score;
	public ParticleEmitter deathFX;
	public Pause pause;
	public GameOver gameOver;
	TextMesh credits;
	/// <summary>
	/// Last cash value written to the text, so the text is only rewritten when the value changes.
	/// </summary>
	int prevCash;
	public Gun gun1;
	public Gun gun2;// guns
	public float speed;	
	Health health;
	Transform gunPodL;
	Transform gunPodR;
	Transform me;
	Rigidbody rb;
	LevelManager levelManager;
	Transform tire;
	HoloGUI holoGui;
	Material tireMat;
	Transform camGUI;
	public Transform head ;
	int ctr;
	float dT;
	bool isTurning;
	/// <summary>
	/// Loop counter shared by both collision handlers.
	/// </summary>
	int i;
	/// <summary>
	/// Speed that speed eases toward; SlowingDown lowers it by 10 per second.
	/// </summary>
	float targetSpeed;
	Action action;
	AudioSource engineS;	
	
	public Player()
	{	
		turnSpeed = 20;
		fuel = 100;
		maxFuel = 100;
		targetSpeed = 25;
	}

	#region Start
	public virtual void Start()
	{
		isMobile = (Application.platform == RuntimePlatform.Android);


		// Must come before UnPause, which uses the joystick, shoot button and pause panel built
		// here.
		EnterGame();
		// set the timescale back to 1
		Time.timeScale = 1;
		
		// reset the pause state
		
		UnPause();
	}
	
	void EnterGame()
	{
		me = transform;
		rb = rigidbody;
		levelManager = (LevelManager)Camera.main.GetComponent(typeof(LevelManager));
		engineS = (AudioSource)GetComponent(typeof(AudioSource));
		tire = transform.FindChild("RearTire");
		tireMat = tire.renderer.material;
		// get the health component and store a reference to it
		health = (Health)GetComponent(typeof(Health));
		if(head.FindChild("gui"))
			holoGui = (HoloGUI)head.FindChild("gui").GetComponent(typeof(HoloGUI));
		// Falls back to the camera's "gui" child when the head has none or it is inactive.
		if(holoGui == null || !holoGui.gameObject.activeInHierarchy)
			holoGui = (HoloGUI)Camera.main.transform.FindChild("gui").GetComponent(typeof(HoloGUI));
		camGUI = Camera.main.transform.FindChild("GUI");

		// Replaces the prefab field with a live copy attached to the camera GUI and tilted -23
		// degrees, hidden until Escape.
		pause = (Pause)Instantiate(pause);
		pause.transform.parent = camGUI;
		pause.transform.localPosition = Vector3.zero;
		pause.transform.localEulerAngles = new Vector3(-23, 0, 0);
		pause.gameObject.SetActive(false);
		
		
		gameOver = (GameOver)Instantiate(gameOver);
		gameOver.transform.parent = camGUI;
		gameOver.transform.localPosition = Vector3.zero;
		gameOver.transform.localEulerAngles = new Vector3(-23, 0, 0);
		gameOver.gameObject.SetActive(false);
		credits = holoGui.credits;
		gunPodL = transform.FindChild("GunPodL");
		gunPodR = transform.FindChild("GunPodR");
		print("Guns/"+ PlayerData.primary);
		// The same prefab, loaded from Guns/ plus the primary name, is instantiated twice, once
		// for each pod.
		GameObject gun = (GameObject)Resources.Load("Guns/"+ PlayerData.primary, typeof(GameObject));
		gun1 = (Gun)((GameObject)Instantiate(gun)).GetComponent(typeof(Gun));
		gun2 = (Gun)((GameObject)Instantiate(gun)).GetComponent(typeof(Gun));
		
		gun1.transform.parent = gunPodL;
		gun2.transform.parent = gunPodR;
		gun1.transform.localPosition = gun2.transform.localPosition = Vector3.zero;
		gun1.transform.localEulerAngles = gun2.transform.localEulerAngles = Vector3.zero;
		gun1.transform.localScale = Vector3.one*0.75f;
		gun2.transform.localScale = Vector3.one*0.75f;
		speed = 0;
		
		// instantiate a new Joystick for the player to use
		joyStick = (Joystick)Instantiate(joyStick);
		// Calls UpdateFuel at once and then every second.
		InvokeRepeating("UpdateFuel", 0,1);
		// Scales the default 20 down to 2; calling EnterGame again would shrink it further.
		turnSpeed *= 0.1f;
		if(deathFX)
		{
			deathFX = (ParticleEmitter)Instantiate(deathFX);
			deathFX.gameObject.SetActive(false);
			deathFX.transform.parent = me;
			deathFX.transform.localPosition = new Vector3(0, 0.5f, 0);
		}
		action = InGame;
		// Both buttons are squares a third of screen height: 1080 pixels gives 337.5.
		float size = Screen.height/3.2f;
		Rect inset = shootBtn.guiTexture.pixelInset;
		inset.width = size;
		inset.height = size;
		shootBtn.guiTexture.pixelInset = inset;
		inset = joyStick.guiTexture.pixelInset;
		inset.width = size;
		inset.height = size;
		joyStick.guiTexture.pixelInset = inset;
		joyStick.gameObject.SetActive(isMobile);
		shootBtn.gameObject.SetActive(isMobile);
	}
	#endregion
		
	#region Events
	void UpdateFuel()
	{
		holoGui.UpdateFuel(fuel/maxFuel);
	}

	public virtual void OnCollisionStay(Collision collision)
	{
		// Contacts are ignored once the player is dying.
		if(action == SlowingDown)
			return;
		for(i=0; i < collision.contacts.Length; i++)
		{
			// A side contact moves the player one frame of speed past the contact point: speed 30
			// at 0.02 s gives 0.6 units.
			if(collision.contacts[i].normal.x > 0.5f)
				me.position= new Vector3(collision.contacts[i].point.x + speed*Time.deltaTime, me.position.y, me.position.z);
			if(collision.contacts[i].normal.x < -0.5f)
				me.position= new Vector3(collision.contacts[i].point.x - speed*Time.deltaTime, me.position.y, me.position.z);
			// Lerp clamps t at 1, so this sets speed straight to 10.
			if(collision.contacts[i].normal.z < -0.5f)
				speed = Mathf.Lerp(speed, 10, 3);
		}
	}

	public virtual void OnCollisionEnter(Collision collision)
	{
		for(i=0; i < collision.contacts.Length; i++)
		{
			// Every frontal contact point deals speed/4, so speed 30 with two points deals 15.
			if(collision.contacts[i].normal.z < -0.5f)
				health.Hurt(speed*0.25f);
		}
	}
	#endregion
	
	#region Method: Add cash
	public virtual void AddCash(int cashAdd)
	{
		PlayerData.cash += cashAdd;
		score += cashAdd;
	}
	#endregion
	
	#region Update and LateUpdate
	
	public virtual void Update()
	{
		// Only x stays free; LateUpdate then corrects height against the level.
		me.position = new Vector3(me.position.x, 0, 0);

		// ensure the method has been assigned before calling
		if(action != null)
			action();
			
		if(prevCash != PlayerData.cash)
		{
			credits.text = PlayerData.cash.ToString();
			prevCash = PlayerData.cash;
		}
	}

	public virtual void LateUpdate()
	{
		float x;
		// Head pitch follows a quarter of the bank: bank 40 gives pitch 10, then yaw is a fifth of
		// that pitch, 2.
		x = Mathf.DeltaAngle(0, me.eulerAngles.z) * 0.25f;
		head.eulerAngles = new Vector3(x, head.eulerAngles.y,  head.eulerAngles.z);	
		x = Mathf.DeltaAngle(0, head.eulerAngles.x)*0.2f;
		head.localEulerAngles = new Vector3(head.localEulerAngles.x , x , head.localEulerAngles.z);
		// Upward motion above 0.1 is reversed.
		if(me.position.y > 0.1f)
		if(rb.velocity.y > 0)
			rb.velocity = rb.velocity*-1;
		// Below the level's head part, the player is stopped and snapped onto its x and y.
		if(levelManager.headPart)
		if(me.position.y < levelManager.headPart.transform.position.y - 0.1f)
		{
			rb.velocity = Vector3.zero;
			me.position = new Vector3(me.position.x, levelManager.headPart.transform.position.y, me.position.z);
			me.position = new Vector3(levelManager.headPart.transform.position.x, me.position.y, me.position.z);
		}
	}
	#endregion
	
	#region Pausing
	public virtual void UnPause()
	{
		isPause = false;
		joyStick.gameObject.SetActive(isMobile);
		shootBtn.gameObject.SetActive(isMobile);
		pause.gameObject.SetActive(false);
	}
	#endregion

	#region InGame
	private void InGame()
	{
		holoGui.UpdateHealth(health.health/health.maxHealth);
		// Cooldown is passed divided by 100.
		holoGui.UpdateLGun(gun1.coolDown/100, gun1.overHeat);
		holoGui.UpdateRGun(gun2.coolDown/100, gun2.overHeat);
		dT = Time.deltaTime;		
		// One unit of fuel per second of scaled time, so 100 fuel lasts 100 seconds.
		fuel -= dT;
		isTurning = false;
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			isPause = !isPause;
			joyStick.gameObject.SetActive(!isPause);
			shootBtn.gameObject.SetActive(!isPause);
			pause.gameObject.SetActive(isPause);
		}
		if(isMobile)
		{
			// set the player's rotation to match the input
			
			me.eulerAngles = new Vector3(me.eulerAngles.x, me.eulerAngles.y, Mathf.LerpAngle(me.eulerAngles.z, -45*joyStick.position.x, dT*turnSpeed));
			isTurning = (joyStick.position.x != 0);
			targetSpeed = 30;
			if(Input.touchCount > 0)
			{
				for(ctr =0; ctr < Input.touchCount; ctr++)
				{
					// The break stops both guns firing more than once per frame, even with several
					// touches on the button.
					if(shootBtn.HitTest(Input.touches[ctr].position))
					{
						gun1.Fire(gun1.transform.eulerAngles, 999);
						gun2.Fire(gun2.transform.eulerAngles, 999);
						break;
					}
				}
			}
			
			
		}
		else
		{
			
			targetSpeed = 30;
			if(Input.GetKey (KeyCode.LeftArrow))
			{
				isTurning = true;
				// Left aims for +45 and right for -45, at a fifth of the mobile rate; holding both
				// applies right last.
				me.eulerAngles = new Vector3(me.eulerAngles.x, me.eulerAngles.y, Mathf.LerpAngle(me.eulerAngles.z, 45, dT*turnSpeed*0.2f));
			}
			if(Input.GetKey (KeyCode.RightArrow))
			{
				isTurning = true;
				me.eulerAngles = new Vector3(me.eulerAngles.x, me.eulerAngles.y, Mathf.LerpAngle(me.eulerAngles.z, -45, dT*turnSpeed*0.2f));


				
			}
			if(Input.GetKey (KeyCode.Space))
			{
				gun1.Fire(gun1.transform.eulerAngles, 999);
				gun2.Fire(gun2.transform.eulerAngles, 999);
			}
		}
	
		// Without input the bank returns to level at a tenth of the turn rate.
		if(!isTurning)
			me.eulerAngles = new Vector3(me.eulerAngles.x, me.eulerAngles.y, Mathf.LerpAngle(me.eulerAngles.z, 0, dT*turnSpeed*0.1f));
		// Yaw comes from the bank: bank 40 gives yaw -10.
		me.eulerAngles = new Vector3(me.eulerAngles.x, Mathf.DeltaAngle(0, me.eulerAngles.z) * -0.25f, me.eulerAngles.z);
		// The pods pitch in opposite directions with the bank: bank 45 gives left -0.5 and right
		// 1.5.
		gunPodL.localEulerAngles = new Vector3(0.5f - 2*Mathf.DeltaAngle(0, me.eulerAngles.z)/90, gunPodL.localEulerAngles.y, gunPodL.localEulerAngles.z);
		gunPodR.localEulerAngles = new Vector3(0.5f + 2*Mathf.DeltaAngle(0, me.eulerAngles.z)/90, gunPodR.localEulerAngles.y, gunPodR.localEulerAngles.z);
		//swing the player's velocity
		rb.velocity = new Vector3(Mathf.DeltaAngle(0, me.eulerAngles.z) * speed * -0.01f, rb.velocity.y, rb.velocity.z);
		tire.localEulerAngles = new Vector3(tire.localEulerAngles.x, tire.localEulerAngles.y, tire.localEulerAngles.z + speed * Time.deltaTime * 90);
		// InGame always sets 30, so the slower first branch applies here.
		if(targetSpeed >= 20)
			speed = Mathf.Lerp(speed, targetSpeed, dT);
		else
			speed = Mathf.Lerp(speed, targetSpeed, dT*10);
		levelManager.speed = speed;
		// Pitch is clamped to within 60 degrees of level.
		if(Mathf.DeltaAngle(0, me.eulerAngles.x) > 60)
			me.eulerAngles = new Vector3(60, me.eulerAngles.y, me.eulerAngles.z);
		if(Mathf.DeltaAngle(0, me.eulerAngles.x) < -60)
			me.eulerAngles = new Vector3(-60, me.eulerAngles.y, me.eulerAngles.z);
		// When health and fuel run out in the same frame Die runs twice, to the same effect.
		if(!(health.health > 0))
		{
			Die();

		}
		if(!(fuel > 0))
		{
			Die();
			
		}
		score += speed*Time.deltaTime;
		holoGui.UpdateScore(score);
		// Speed 30 with x velocity 10 gives (30-5-2)/1.5, about 15.3, at time scale 1.
		engineS.pitch = Time.timeScale * (speed - 5 - Mathf.Abs(rb.velocity.x) * 0.2f)/1.5f;
	}
	#endregion	
	
	#region SlowingDown
	
	void SlowingDown()
	{
		// From 30 it reaches zero in about three seconds.
		targetSpeed -= Time.deltaTime*10;
		if(targetSpeed < 0.01f)
		{
			// With the time scale at 0, deltaTime is 0, so targetSpeed stops changing and this
			// block repeats each frame.
			Time.timeScale = levelManager.speed = speed = 0;
			PlayerData.distance = (int)score;
			if(!gameOver.gameObject.activeInHierarchy)
				gameOver.gameObject.SetActive(true);
		}
		me.eulerAngles = new Vector3(me.eulerAngles.x, me.eulerAngles.y, Mathf.LerpAngle(me.eulerAngles.z, 0, dT*turnSpeed*0.1f));
		// The death effect's z velocity follows the falling target speed, slowing with the player.
		if(deathFX) deathFX.worldVelocity = new Vector3(deathFX.worldVelocity.x, deathFX.worldVelocity.y, -targetSpeed);
		rb.velocity = new Vector3(Mathf.DeltaAngle(0, me.eulerAngles.z) * speed * -0.01f, rb.velocity.y, rb.velocity.z);
		speed = Mathf.Lerp(speed, targetSpeed, dT*10);

	}
	#endregion
	
	#region Die
	/// <summary>
	/// The death effect is shown only when health ran out, not fuel. The controls are hidden only
	/// when a death effect is assigned. Setting the action to SlowingDown ends input handling and
	/// makes OnCollisionStay return early.
	/// </summary>
	void Die()
	{
		if(deathFX)
		{
			if(!(health.health > 0))
				deathFX.gameObject.SetActive(true);
			joyStick.gameObject.SetActive(false);
			shootBtn.gameObject.SetActive(false);
		}
		tire.localEulerAngles = new Vector3(tire.localEulerAngles.x, tire.localEulerAngles.y, tire.localEulerAngles.z + speed * Time.deltaTime * 90);
		// Cuts the engine sound so the pitch formula is no longer heard.
		engineS.Stop();
		action = SlowingDown;
	
	}
	#endregion
}
