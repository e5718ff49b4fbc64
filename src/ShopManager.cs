/*
 * Drives the shop menu scene as a small state machine: the action delegate holds the handler for
 * the current screen, and Update calls it every frame, then eases each panel's y scale toward open
 * or collapsed depending on which handler is current. Start first loads and shows the high-score
 * table, then loads saved progress; only a successful load reaches GameStart, which fills the
 * cached references and enters Main. Handlers move between screens by reassigning action and
 * telling the camera manager which view to show. One shared message panel is used for all errors
 * and for purchase progress, and prevState records where tapping it returns to.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

[AddComponentMenu("Shop/Shop Manager")]
[System.Serializable]
[HideInInspector]
public class ShopManager : MonoBehaviour {
	public Transform mainBtns;
	public Transform credits;
	public Transform highScore;
	public Transform weaponBtn;
	public Transform paintBtn;
	public Transform weaponGroup;
	public Transform paintGroup;
	public Transform moreCashGroup;
	public Transform buyYesNo;

	public AudioClip clickSound;
	
	public GameObject loadingScreen;

	/// <summary>
	/// Written on entering the weapon, paint or customize screens.
	/// </summary>
	public State shopState;
	
	/// <summary>
	/// Public value eased toward 1.1 every frame and toward 0.25 by Confirmation.
	/// </summary>
	public float multiplier;
	
	TextMesh cashText;
	
	/// <summary>
	/// While true, Update does nothing at all, so input and animation pause until SaveDone clears
	/// it.
	/// </summary>
	bool busy;

	/// <summary>
	/// Handler for the current screen. Null means no handler runs, which is how purchases in
	/// progress block input.
	/// </summary>
	System.Action action;
	RaycastHit rayHit;
	Camera cam;
	GameObject go;
	CameraManager camManager;
	TextMesh confirmationText;
	Transform notEnoughBP;
	TextMesh nameT,damageT,rofT,heatT;
	AudioSource audioSource;
	TextMesh highScoreList, highScoreScore;
	/// <summary>
	/// Handler that NotEnoughBP returns to when the message panel is tapped.
	/// </summary>
	System.Action prevState;
	/// <summary>
	/// Lerp factor for the panel animations. It is computed at the end of Update, so each frame
	/// uses the previous frame's delta, and the first frame uses 0.
	/// </summary>
	float dtx50;
	
	public void Start () {
		notEnoughBP = weaponGroup.FindChild("NotEnoughBP");
		// The message panel is moved to the weapon group's parent so it can stay visible after
		// Update deactivates the weapon group.
		notEnoughBP.parent = weaponGroup.parent;
		// LoadProgress is started only from inside this callback, so saved progress is requested
		// after the score response has been handled.
		StartCoroutine(Connection.LoadScore((string score) => {
				highScoreList = highScore.FindChild("Text").GetComponent(typeof(TextMesh)) as TextMesh;
				highScoreScore = highScore.FindChild("Score").GetComponent(typeof(TextMesh)) as TextMesh;
				highScoreList.text = string.Empty;
				highScoreScore.text = string.Empty;
				// The outer catch covers a response that fails to deserialize or isn't a list. The
				// inner catch stops the loop on the first bad or missing entry, so a list of only
				// 4 entries shows rows 1 to 4 and prints the exception.
				try{
					List<object> list = (List<object>)Json.Deserialize(score);
					Dictionary<string, object> obj = null;
					if(Connection.isGuest) highScoreList.text = "HighScore is not\navailable offline";
					else
					{
						try{
							for(int i=0;i<10;i++)
							{
								obj = (Dictionary<string, object>)list[i];
								// Shows full_name unless it equals the empty string, in which case
								// username is shown instead.
								if(!object.Equals(obj["full_name"], string.Empty)) highScoreList.text += (i+1).ToString()+".\t"+obj["full_name"]+"\n";
								else highScoreList.text += (i+1).ToString()+".\t"+obj["username"]+"\n";
								highScoreScore.text += obj["highscore"]+"\n";
							}
						}catch(System.Exception e){print(e);}
					}
				}
				catch(System.Exception){highScoreList.text = "Server Offline";}
				StartCoroutine(Connection.LoadProgress(OnGameLoad));
			}));
		busy = false;
		// Restores normal game speed and the matching physics step, whatever values the scene
		// starts with.
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02F * Time.timeScale;
		
		audioSource = GetComponent(typeof(AudioSource)) as AudioSource;
	}
	
	/// <summary>
	/// Hides or shows a panel by collapsing or restoring only its height, keeping x and z.
	/// </summary>
	static void SetScaleY(Transform t, float y)
	{
		Vector3 scale = t.localScale;
		scale.y = y;
		t.localScale = scale;
	}
	
	void OnGameLoad(string str)
	{
		// "404" means the load failed. The retry path is the message panel, then NoConnection,
		// then LoadProgress again.
		if(str == "404") 
		{
			ShowMessage("Connection Failed","(Tap Anywhere To Retry)");
			prevState = NoConnection;
			action = NotEnoughBP;
		}
		else GameStart();
	}
	
	void NoConnection()
	{
		// Escape is checked with GetKey, so holding it quits. A tap retries on mouse-up, after the
		// press that closed the message.
		if (Input.GetKey (KeyCode.Escape))
			Application.Quit();
		else if(Input.GetMouseButtonUp(0))
			StartCoroutine(Connection.LoadProgress(OnGameLoad));
	}
	
	void GameStart () {
		(GetComponent(typeof(ShopItemManager)) as ShopItemManager).GameStart();
		cam = Camera.main;
		camManager = cam.GetComponent(typeof(CameraManager)) as CameraManager;
		confirmationText = buyYesNo.FindChild("ConfirmationText").GetComponent(typeof(TextMesh)) as TextMesh;
		nameT = buyYesNo.FindChild("Name").GetComponent(typeof(TextMesh)) as TextMesh;
		damageT = buyYesNo.FindChild("Damage").GetComponent(typeof(TextMesh)) as TextMesh;
		rofT = buyYesNo.FindChild("RoF").GetComponent(typeof(TextMesh)) as TextMesh;
		heatT = buyYesNo.FindChild("Heat Build Up").GetComponent(typeof(TextMesh)) as TextMesh;

		cashText = GameObject.Find("Cash").GetComponent(typeof(TextMesh)) as TextMesh;

		action = Main;
		// Panels start collapsed, so Update's easing opens only the one that matches Main.
		SetScaleY(buyYesNo, 0);
		SetScaleY(weaponBtn, 0);
		SetScaleY(moreCashGroup, 0);
		SetScaleY(paintBtn, 0);
		SetScaleY(buyYesNo, 0);
		SetScaleY(notEnoughBP, 0);
		multiplier = 1;
		loadingScreen.SetActive(false);
	}
	
	public void DisableGroups()
	{
		SetScaleY(weaponGroup, 0);
		SetScaleY(paintGroup, 0);
	}

	public void Update () {
		if(busy) return;
		// cashText is null until GameStart, hence the check.
		if(cashText != null) cashText.text = PlayerData.cash.ToString();
		
		if(Input.GetMouseButtonDown(0))
		{
			go = GetBtn(Input.mousePosition);
			// Checked before the handler runs, so the MoreCash button works from any screen. The
			// current handler is saved as prevState, and an already open MoreCash screen is not
			// saved over itself.
			if(go != null && go.name == "MoreCash" && action != (System.Action)MoreCashUpdate)
			{
				prevState = action;
				action = MoreCashUpdate;
			}
		}
		
		if(action != null) action();
		
		// Each panel eases toward its open height only while its handler is current. At 60 fps
		// dtx50 is about 0.83, so a panel covers 83% of the remaining gap each frame. Below 50 fps
		// Lerp clamps the factor to 1 and panels snap.
		SetScaleY(mainBtns, Mathf.Lerp(mainBtns.localScale.y,action == (System.Action)Main? 1:0,dtx50));
		SetScaleY(weaponBtn, Mathf.Lerp(weaponBtn.localScale.y,action == (System.Action)Customize? 0.2F:0,dtx50));
		SetScaleY(paintBtn, Mathf.Lerp(paintBtn.localScale.y,action == (System.Action)Customize? 0.2F:0,dtx50));
		SetScaleY(weaponGroup, Mathf.Lerp(weaponGroup.localScale.y,action == (System.Action)Weaponry? 1:0,dtx50));
		SetScaleY(paintGroup, Mathf.Lerp(paintGroup.localScale.y,action == (System.Action)Paint? 1:0,dtx50));
		SetScaleY(moreCashGroup, Mathf.Lerp(moreCashGroup.localScale.y,action == (System.Action)MoreCashUpdate? 1:0,dtx50));
		SetScaleY(buyYesNo, Mathf.Lerp(buyYesNo.localScale.y,action == (System.Action)Confirmation? 1:0,dtx50));
		if(notEnoughBP != null)
		{
			// A null action also counts here, so the message panel stays up while a purchase is
			// processing, and also before GameStart assigns Main.
			SetScaleY(notEnoughBP, Mathf.Lerp(notEnoughBP.localScale.y,action == (System.Action)NotEnoughBP || action == null? 1:0,dtx50));
			notEnoughBP.gameObject.SetActive(notEnoughBP.localScale.y > 0.1F);
		}
		multiplier = Mathf.Lerp(multiplier,1.1F,dtx50);
		
		mainBtns.gameObject.SetActive(mainBtns.localScale.y > 0.1F);
		weaponBtn.gameObject.SetActive(weaponBtn.localScale.y > 0.1F);
		weaponGroup.gameObject.SetActive(weaponGroup.localScale.y > 0.1F);
		paintGroup.gameObject.SetActive(paintGroup.localScale.y > 0.1F);
		buyYesNo.gameObject.SetActive(buyYesNo.localScale.y > 0.1F);

		if(moreCashGroup.localScale.y > 1) SetScaleY(moreCashGroup, 1);
		if(weaponGroup.localScale.y > 1) SetScaleY(weaponGroup, 1);
		
		// Overrides the scale-based activation above: the weapon group is active only while
		// Weaponry is current, so it vanishes instead of shrinking.
		weaponGroup.gameObject.SetActive(action == (System.Action)Weaponry);
		
		dtx50 = Time.deltaTime*50;
	}
	
	public void SaveProgress(string str)
	{
		// Blocks Update until the SaveProgress coroutine calls SaveDone.
		busy = true;
		StartCoroutine(Connection.SaveProgress(str,SaveDone));
	}
	
	public void SaveDone()
	{
		busy = false;
	}
	
	GameObject GetBtn (Vector2 post) {
		// Casts up to 100 units from the main camera through the screen point and returns the
		// first object hit.
		if (cam != null && Physics.Raycast (cam.ScreenPointToRay (post), out rayHit, 100)) {
			print(rayHit.transform.name);
			return rayHit.transform.gameObject;
		} else {
			return null;
		}
	}
	
	void Main () {
		if (Input.GetKeyDown (KeyCode.Escape))
			Application.Quit();
		if(Input.GetMouseButtonDown(0))
		{
			go = GetBtn(Input.mousePosition);
			if(go != null)
			{
				if(go.name == "CustomizeBtn") 
				{
					audioSource.Play();
					camManager.SetState(State.customize);
					action = Customize;
				}
				if(go.name == "CreditsBtn") 
				{
					audioSource.Play();
					camManager.SetState(State.credits);
					action = Credits;
				}
				if(go.name == "HighScoreBtn") 
				{
					audioSource.Play();
					camManager.SetState(State.highScore);
					action = HighScore;
				}
				if(go.name == "StartBtn") 
				{
					audioSource.Play();
					loadingScreen.SetActive(true);
					// The loading screen is turned on before the synchronous scene load so it is
					// what stays on screen.
					Application.LoadLevel("Game");
				}
			}
		}
	}
	
	void Credits () {
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			audioSource.Play();
			camManager.SetState(State.main);
			action = Main;
		}
		if(Input.GetMouseButtonDown(0))
		{
			go = GetBtn(Input.mousePosition);
			if(go != null)
			{
				print(go.name);
				if(go.name == "BackBtn") 
				{
					audioSource.Play();
					camManager.SetState(State.main);
					action = Main;
				}
			}
		}
	}
	
	void HighScore () {
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			audioSource.Play();
			camManager.SetState(State.main);
			action = Main;
		}
		if(Input.GetMouseButtonDown(0))
		{
			go = GetBtn(Input.mousePosition);
			if(go != null)
			{
				print(go.name);
				if(go.name == "BackBtn") 
				{
					audioSource.Play();
					camManager.SetState(State.main);
					action = Main;
				}
			}
		}
	}
	
	void Customize () {
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			audioSource.Play();
			camManager.SetState(State.main);
			action = Main;
		}
		if(Input.GetMouseButtonDown(0))
		{
			go = GetBtn(Input.mousePosition);
			if(go != null)
			{
				print(go.name);
				if(go.name == "BackBtn") 
				{
					audioSource.Play();
					camManager.SetState(State.main);
					action = Main;
				}
				if(go.name == "WeaponBtn") 
					if(weaponBtn.localScale.y >= 0.199F)
					{
						audioSource.Play();
						camManager.SetState(State.weapon);
						SetScaleY(weaponGroup, 0);
						action = Weaponry;
						shopState = State.weapon;
					}
				if(go.name == "PaintBtn")	
					if(paintBtn.localScale.y >= 0.199F)
					{
						audioSource.Play();
						camManager.SetState(State.paint);
						SetScaleY(paintGroup, 0);
						action = Paint;
						shopState = State.paint;
					}
			}
		}
	}

	void MoreCashUpdate () {
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			audioSource.Play();
			camManager.SetState(State.customize);
			shopState = State.customize;
			action = Customize;
		}
		
		if(Input.GetMouseButtonDown(0))
		{
			go = GetBtn(Input.mousePosition);
			if(go != null)
			{
				print(go.name);
				if(go.name == "BackBtn") 
				{
					audioSource.Play();
					camManager.SetState(State.customize);
					shopState = State.customize;
					action = Customize;
				}
				if(go.name == "Buy5000Btn") 
				{
					ShowMessage("NOW PROCESSING","(Please wait)");
					// A null action stops all input until the purchase callback assigns a new
					// handler.
					action = null;
					StartCoroutine(Connection.Purchase("1","Buy 5000 BP",2,OnBuy5000));
				}
				if(go.name == "Buy12500Btn") 
				{
					ShowMessage("NOW PROCESSING","(Please wait)");
					action = null;
					StartCoroutine(Connection.Purchase("1","Buy 12500 BP",4,OnBuy12500));
				}
				if(go.name == "Buy50000Btn") 
				{
					ShowMessage("NOW PROCESSING","(Please wait)");
					action = null;
					StartCoroutine(Connection.Purchase("1","Buy 50000 BP",10,OnBuy50000));
				}
			}
		}
	}
	
	void OnBuy5000(string res)
	{
		print(res);
		// "-1" and "404" are checked before JSON parsing. Every failure leaves action on
		// NotEnoughBP, so tapping returns to prevState, the screen that was open before MoreCash.
		if(res == "-1") 
		{
			ShowMessage("PURCHASE FAILED","Not logged in");
			action = NotEnoughBP;
		}
		else if(res == "404") 
		{
			ShowMessage("CONNECTION FAILED","Check Internet Connection");
			action = NotEnoughBP;
		}
		else
		{
			try
			{
				// If the response isn't a JSON object, resp is null and the catch reports the
				// exception message. A missing "message" key is reported the same way.
				var resp = Json.Deserialize(res) as Dictionary<string, object>;
				if(resp.ContainsKey("is_transaction_created") && object.Equals(resp["is_transaction_created"], "y"))
				{
					PlayerData.cash += 5000;
					// SaveProgress is passed as the callback, so the save sets busy and pauses
					// Update until it is done.
					PlayerData.Save(SaveProgress);
					action = MoreCashUpdate;
				}
				else 
				{
					// Commas in the server message become line breaks so the text fits the panel.
					ShowMessage("PURCHASE FAILED",(resp["message"] as string).Replace(",","\n"));
					action = NotEnoughBP;
				}
			}catch(System.Exception e)
			{ 
				ShowMessage("PURCHASE FAILED",e.Message);
				action = NotEnoughBP;
			}
		}
	}
	
	void OnBuy12500(string res)
	{
		print(res);
		if(res == "-1") 
		{
			ShowMessage("PURCHASE FAILED","Not logged in");
			action = NotEnoughBP;
		}
		else if(res == "404") 
		{
			ShowMessage("CONNECTION FAILED","Check Internet Connection");
			action = NotEnoughBP;
		}
		else
		{
			try
			{
				var resp = Json.Deserialize(res) as Dictionary<string, object>;
				if(resp.ContainsKey("is_transaction_created") && object.Equals(resp["is_transaction_created"], "y"))
				{
					PlayerData.cash += 12500;
					PlayerData.Save(SaveProgress);
					action = MoreCashUpdate;
				}
				else 
				{
					ShowMessage("PURCHASE FAILED",(resp["message"] as string).Replace(",","\n"));
					action = NotEnoughBP;
				}
			}catch(System.Exception e)
			{ 
				ShowMessage("PURCHASE FAILED",e.Message);
				action = NotEnoughBP;
			}
		}
	}
	
	void OnBuy50000(string res)
	{
		print(res);
		if(res == "-1") 
		{
			ShowMessage("PURCHASE FAILED","Not logged in");
			action = NotEnoughBP;
		}
		else if(res == "404") 
		{
			ShowMessage("CONNECTION FAILED","Check Internet Connection");
			action = NotEnoughBP;
		}
		else
		{
			try
			{
				var resp = Json.Deserialize(res) as Dictionary<string, object>;
				if(resp.ContainsKey("is_transaction_created") && object.Equals(resp["is_transaction_created"], "y"))
				{
					PlayerData.cash += 50000;
					PlayerData.Save(SaveProgress);
					action = MoreCashUpdate;
				}
				else 
				{
					ShowMessage("PURCHASE FAILED",(resp["message"] as string).Replace(",","\n"));
					action = NotEnoughBP;
				}
			}catch(System.Exception e)
			{ 
				ShowMessage("PURCHASE FAILED",e.Message);
				action = NotEnoughBP;
			}
		}
	}
	
	void Paint () {
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			audioSource.Play();
			camManager.SetState(State.customize);
			shopState = State.customize;
			action = Customize;
		}
		if(Input.GetMouseButtonDown(0))
		{
			go = GetBtn(Input.mousePosition);
			if(go != null)
			{
				print(go.name);
				if(go.name == "BackBtn") 
				{
					audioSource.Play();
					camManager.SetState(State.customize);
					shopState = State.customize;
					action = Customize;
				}
				// Clicks are handed to any ClothSlot that is hit. Unlike gun slots, no click sound
				// is played here.
				if(go.GetComponent(typeof(ClothSlot)) != null) (go.GetComponent(typeof(ClothSlot)) as ClothSlot).Clicked();
			}
		}
		if(paintGroup.localScale.y > 1) SetScaleY(paintGroup, 1);
	}
	
	void Weaponry () {
		if(Input.GetMouseButtonDown(0))
		{
			go = GetBtn(Input.mousePosition);
			if(go != null)
			{
				print(go.name);
				// GunSlot clicks are handled in a separate raycast from the back button, so a hit
				// on a slot never counts as a back press.
				if(go.GetComponent(typeof(GunSlot)) != null)
				{
					audioSource.Play();
					(go.GetComponent(typeof(GunSlot)) as GunSlot).Clicked();
				}
			}
		}
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			audioSource.Play();
			camManager.SetState(State.customize);
			shopState = State.customize;
			action = Customize;
		}
		if(Input.GetMouseButtonDown(0))
		{
			go = GetBtn(Input.mousePosition);
			if(go != null)
			{
				print(go.name);
				if(go.name == "BackBtn" || Input.GetKeyDown(KeyCode.Escape)) 
				{
					audioSource.Play();
					camManager.SetState(State.customize);
					shopState = State.customize;
					action = Customize;
				}
			}
		}
		if(weaponGroup.localScale.y > 1) SetScaleY(weaponGroup, 1);
	}

	public void ShowConfirmation(string text, Gun gun, System.Action _onYes, System.Action _onNo)
	{
		// The Yes and No paths in Confirmation both return to Weaponry.
		action = Confirmation;
		confirmationText.text = text;
		nameT.text = gun._name;
		damageT.text = "DAMAGE        :" +gun.damage;
		rofT.text = "RATE OF FIRE  :" +gun.RoF;
		heatT.text = "HEAT BUILD UP :" +gun.heat;
		onYes = _onYes;
		onNo = _onNo;
	}

	void NotEnoughBP()
	{
		// Needs the panel more than half open before a tap counts, so the click that opened the
		// message can't also close it.
		if(notEnoughBP.localScale.y > 0.5F && Input.GetMouseButtonDown(0)) action = prevState;
	}
	
	public void ShowNotEnoughBP()
	{
		ShowMessage("Not Enough Bounty","(Tap Anywhere To Close)");
		// Closing this message returns to the weapon screen.
		prevState = Weaponry;
		action = NotEnoughBP;
		print("NOT ENOUGH BP");
	}
	
	/// <summary>
	/// Rewrites the two text lines of the shared message panel. Showing the panel is left to the
	/// caller, which sets action to NotEnoughBP or null.
	/// </summary>
	void ShowMessage(string upperMsg, string lowerMsg)
	{
		print(upperMsg);
		(notEnoughBP.FindChild("UpperText").GetComponent(typeof(TextMesh)) as TextMesh).text = upperMsg;
		(notEnoughBP.FindChild("LowerText").GetComponent(typeof(TextMesh)) as TextMesh).text = lowerMsg;
	}
	
	System.Action onYes,onNo;

	public void Confirmation()
	{
			// Update later eases the same value toward 1.1 within the frame. At 60 fps it settles
			// near 0.98 while the confirmation is open.
			multiplier = Mathf.Lerp(multiplier,0.25F,dtx50);
		// Uses mouse-up, so the press that opened the dialog isn't read as an answer.
		if(Input.GetMouseButtonUp(0))
		{
			go = GetBtn(Input.mousePosition);
			if(go != null)
			{
				print(go.name);
				if(go.name == "Yes")
				{
					audioSource.Play();
					// action is set before onYes runs, so any handler the callback assigns
					// replaces Weaponry.
					action = Weaponry;
					onYes();
					camManager.SetState(State.weapon);
				}
				if(go.name == "No" || go.name == "BackBtn")
				{
					audioSource.Play();
					camManager.SetState(State.weapon);
					action = Weaponry;
				}
			}
		}
	}
}
