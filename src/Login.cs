/*
 * Runs a login screen and a register screen, drawn as IMGUI text fields over GUITexture buttons.
 * Start converts layout values given as screen fractions into pixel rects, restores the
 * remember-me state and chooses a font by screen height. Update calls the status delegate each
 * frame. Clicks switch that delegate between ShowingLogIn and ShowingRegister, and OnGUI draws
 * fields for whichever panel is active. Server calls run as Connection coroutines. OnLogin and
 * OnRegister read the JSON replies and show the outcome in the "Connecting" overlay.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using Json = MiniJSON.Json;
using System;
using System.Collections.Generic;

[System.Serializable]
public class Login : MonoBehaviour
{
	public Transform login;
	public Rect textRect;
	public Rect passRect;
	public Font[] fnts;
	public Transform userField;
	public Transform emailField;
	public Transform passField;
	public Transform passCField;
	public Transform reffField;
	public GUITexture reg_btn;
	public GUITexture back_btn;
	
	private Rect userNameRect;
	private Rect emailRect;
	private Rect passwordRect;
	private Rect passwordConfirmRect;
	private Rect referalRect;
	
	private string _username = string.Empty;
	private string _email = string.Empty;
	private string _password = string.Empty;
	private string _passwordConfirm = string.Empty;
	private string _referal = string.Empty;
	
	/// <summary>
	/// Decides which panel the overlay's back button returns to.
	/// </summary>
	private bool isRegistering = false;
	
	public Transform register;
	private Font fnt;
	GUIStyle guiStyle;
	string userName = string.Empty;
	string password = string.Empty;
	Rect textRect2;
	Rect passRect2;
	
	GUITexture rememberMeBox;
	GUITexture logInBtn;
	GUITexture createAccount;
	
	GameObject connecting;
	Transform connectingBox;
	GUITexture backBtn;
	GUIText topText;
	GUIText btmText;
	/// <summary>
	/// Input handler for the current screen; Start sets it, and Update calls it without a null
	/// check.
	/// </summary>
	System.Action status;
	GUITexture rememberMeTick;
	public WWW www;

	public void Start()
	{
		Vector3 loginScale = this.login.transform.localScale;
		// Fits a 480x320 reference layout to the screen's aspect. Example: at 800x480 the scale is
		// 1.5 / 1.667 = 0.9.
		loginScale.x = Screen.height / 320f / (Screen.width / 480f);
		this.login.transform.localScale = loginScale;
		
		// textRect and passRect hold screen fractions; their widths are also multiplied by the
		// login scale.
		this.textRect2.x = this.textRect.x * Screen.width;
		this.textRect2.y = this.textRect.y * Screen.height;
		this.textRect2.width = this.textRect.width * Screen.width * this.login.transform.localScale.x;
		this.textRect2.height = this.textRect.height * Screen.height;
		
		this.passRect2.width		= this.passRect.width * Screen.width * this.login.transform.localScale.x;
		this.passRect2.height		= this.passRect.height * Screen.height;
		this.passRect2.x			= this.passRect.x * Screen.width;
		this.passRect2.y			= this.passRect.y * Screen.height;
		
		this.register.gameObject.SetActive(false);
		
		// The field transforms hold a center position and a size in screen fractions. The y value
		// is flipped because GUI rects start at the top. Example: y 0.6 and scale.y 0.1 at 480 px
		// give top = (1 - 0.6 - 0.05) * 480 = 168.
		userNameRect = new Rect((userField.position.x - userField.localScale.x*0.5f)*Screen.width, (1-userField.position.y - userField.localScale.y*0.5f)*Screen.height , userField.localScale.x*Screen.width , userField.localScale.y*Screen.height );
		emailRect = new Rect((emailField.position.x - emailField.localScale.x*0.5f)*Screen.width, (1-emailField.position.y - emailField.localScale.y*0.5f)*Screen.height, emailField.localScale.x*Screen.width, emailField.localScale.y*Screen.height);
		passwordRect = new Rect((passField.position.x - passField.localScale.x*0.5f)*Screen.width, (1-passField.position.y - passField.localScale.y*0.5f)*Screen.height, passField.localScale.x*Screen.width, passField.localScale.y*Screen.height);
		passwordConfirmRect = new Rect((passCField.position.x - passCField.localScale.x*0.5f)*Screen.width, (1-passCField.position.y - passCField.localScale.y*0.5f)*Screen.height, passCField.localScale.x*Screen.width, passCField.localScale.y*Screen.height);
		referalRect = new Rect((reffField.position.x - reffField.localScale.x*0.5f)*Screen.width, (1-reffField.position.y - reffField.localScale.y*0.5f)*Screen.height, reffField.localScale.x*Screen.width, reffField.localScale.y*Screen.height);
		
		this.logInBtn = this.login.transform.FindChild( "Login_Sign_In" ).guiTexture;
		this.transformToPixelInset( this.logInBtn );
		this.rememberMeBox = this.login.transform.FindChild( "Login_Box_RememberMe" ).guiTexture;
		this.transformToPixelInset( this.rememberMeBox );
		this.rememberMeTick = this.login.transform.FindChild( "Login_Tick_RememberMe" ).guiTexture;
		this.transformToPixelInset( this.rememberMeTick );
		this.createAccount = this.login.transform.FindChild( "Login_Create_New" ).guiTexture;
		this.transformToPixelInset( this.createAccount );
		
		// Restores from keys text0 and text1. ShowingLogIn stores only text0 and deletes text1.
		if( PlayerPrefs.GetInt("rememberMe", 0) == 0 )
			this.rememberMeTick.gameObject.SetActive( false );
		else
		{
			this.rememberMeTick.gameObject.SetActive( true );
			this.userName = PlayerPrefs.GetString("text0", string.Empty);
			this.password = PlayerPrefs.GetString("text1", string.Empty);
		}
		
		this.connecting = GameObject.Find( "Connecting" );
		this.connectingBox = this.connecting.transform.FindChild( "ConnectingBox" );
		this.backBtn = this.connecting.transform.FindChild( "BackBtn" ).guiTexture;
		this.topText =  this.connectingBox.FindChild( "Top Text" ).guiText;
		this.btmText = this.connectingBox.FindChild( "Bottom Text" ).guiText;
		
		this.status = this.ShowingLogIn;
		
		this.connecting.SetActive( false );
		
		float scale = this.login.transform.localScale.x;
		
		Vector3 boxScale = this.connectingBox.localScale;
		boxScale.x = scale;
		this.connectingBox.localScale = boxScale;
		
		// Needs at least four fonts. Example: a 540 px tall screen takes fnts[1].
		if( Screen.height < 480 )
			this.fnt = this.fnts[0];
		else if( Screen.height < 600 )
			this.fnt = this.fnts[1];
		else if( Screen.height < 960 )
			this.fnt = this.fnts[2];
		else
			this.fnt = this.fnts[3];
	}
	
	/// <summary>
	/// Moves a GUITexture's size from its transform scale into a centered pixel inset. It then
	/// zeroes the scale so only the inset sets the size. Example: scale.x 0.2 at 800 px with login
	/// scale 0.9 gives 144 px wide, x = -72.
	/// </summary>
	private void transformToPixelInset(GUITexture image)
	{
		Rect inset = image.pixelInset;
		inset.width = image.transform.localScale.x * Screen.width * login.localScale.x;
		inset.height = image.transform.localScale.y * Screen.height;
		
		inset.x = -inset.width/2;
		inset.y = -inset.height/2;
		image.pixelInset = inset;
		
		image.transform.localScale = Vector3.zero;
	}
	
	public void OnGUI ()
	{	
		// No fields are drawn while the connecting box is visible, so input stops during requests.
		if( !this.connectingBox.gameObject.activeInHierarchy )
		{
			if( this.guiStyle == null )
			{
				// Assigning GUI.skin.textField shares that style object, so the font and colour
				// changes also apply to the skin's own text fields. GUI.skin can only be read
				// inside OnGUI.
				this.guiStyle = GUI.skin.textField;
				this.guiStyle.font = this.fnt;
				this.guiStyle.fontSize = Screen.height/20;
				this.guiStyle.active.textColor = this.guiStyle.focused.textColor = this.guiStyle.normal.textColor = new Color32(49, 220, 255, 255);
			}
			
			if( this.login.gameObject.activeInHierarchy )
			{
				this.userName = GUI.TextField( this.textRect2, this.userName, 25, this.guiStyle );
				this.password = GUI.PasswordField( this.passRect2, this.password, '*', 25, this.guiStyle );
			}
			else if( this.register.gameObject.activeInHierarchy )
			{				
				// The filter runs on the stored value before drawing, so a disallowed character
				// shows for one call and is removed on the next. Only letters, digits, space and
				// underscore remain, up to 20.
				this._username = GUI.TextField(userNameRect, Regex.Replace(this._username, "[^a-zA-Z0-9 _]", string.Empty), 20, this.guiStyle);
				this._email = GUI.TextField(emailRect, _email, 50, this.guiStyle);
				this._password = GUI.PasswordField(passwordRect, _password, '*', 160, this.guiStyle);
				this._passwordConfirm = GUI.PasswordField(passwordConfirmRect, _passwordConfirm, '*', 160, this.guiStyle);
				this._referal = GUI.TextField(referalRect, _referal, 20, this.guiStyle);
				
				// Removes line breaks typed into the fields.
				this._email = Regex.Replace(_email, @"\r?\n|\r", string.Empty);
				this._password = Regex.Replace(_password, @"\r?\n|\r", string.Empty);
				this._passwordConfirm = Regex.Replace(_passwordConfirm, @"\r?\n|\r", string.Empty);
			}
		}
	}
	
	/// <summary>
	/// Connection's reply handler for registration. The raw string "404" means no connection;
	/// anything else is parsed as JSON. A missing key or a non-object reply throws and falls to the
	/// catch.
	/// </summary>
	private void OnRegister(string res)
	{
		if (res == "404")
		{
			this.topText.text = "Connection Failure";
			this.btmText.text = "No Internet Connection";
			this.backBtn.gameObject.SetActive( true );
			this.connecting.SetActive( true );
		} else {
			try
			{
				var obj = (Json.Deserialize(res) as Dictionary<string, object>);
				// Matches only the string "100"; a numeric 100 would count as failure.
				if (object.Equals(obj["status"], "100"))
				{
					this.topText.text = "Registration Complete";
					this.btmText.text = string.Empty;
					this.connecting.SetActive( true );
					this.backBtn.gameObject.SetActive( true );
					this.register.gameObject.SetActive(false);
					this.login.gameObject.SetActive(false);
	
					// Cleared so the overlay's back button returns to the login panel.
					this.isRegistering = false;
				}
				else
				{
					this.topText.text = "Registration Failed";
					this.btmText.text = (string)obj["message"];
					this.backBtn.gameObject.SetActive( true );
					this.connecting.SetActive( true );
				}
			} catch( Exception e ) {
				print( e.Message );
				this.topText.text = "Something is wrong";
				this.btmText.text = "Please try again later";
				this.backBtn.gameObject.SetActive( true );
				this.connecting.SetActive( true );
			}
		}
	}
	
	private void ShowingLogIn()
	{
		if( Input.GetMouseButtonUp(0) )
		{
			print( "Click" );
			// A login needs the button visible and hit, and a username longer than three
			// characters.
			if( this.logInBtn.gameObject.activeInHierarchy && this.logInBtn.HitTest( Input.mousePosition ) && this.userName.Length > 3 )
			{
				if( this.userName == "guest" )
				{
					Connection.isGuest = true;
					this.topText.text = "Playing As Guest";
					this.btmText.text = "Starting game";
					Application.LoadLevel( "Shop" );
					return;
				}
				else if( this.userName == "guest100000" )
				{
					Connection.isGuest = true;
					this.topText.text = "Playing As Guest";
					this.btmText.text = "Starting game with 100K BP";
					PlayerData.Load( null, null );
					PlayerData.cash = 100000;
					PlayerData.Save( ( string str ) => PlayerPrefs.SetString( "dat", str ) );
					Application.LoadLevel( "Shop" );
					return;
				}
				
				this.topText.text = "Connecting To Server";
				this.btmText.text = "Please wait";
				this.connecting.SetActive( true );
				this.backBtn.gameObject.SetActive( false );
				
				// Only the username is stored; the saved password key is removed.
				if( this.rememberMeTick.gameObject.activeInHierarchy )
				{
					PlayerPrefs.SetString("text0", userName );
					PlayerPrefs.DeleteKey("text1");
				}
				
				StartCoroutine( Connection.LogIn(this.userName, this.password, this.OnLogin) );
			}
			
			// The remaining hit tests are separate ifs, so they are checked on the same click as
			// the login button.
			if( this.createAccount.HitTest( Input.mousePosition ) )
			{
				this.login.gameObject.SetActive( false );
				this.register.gameObject.SetActive( true );
				this.status = this.ShowingRegister;
				this.isRegistering = true;
			}
			
			if( this.rememberMeBox.HitTest( Input.mousePosition ) )
			{
				this.rememberMeTick.gameObject.SetActive( !this.rememberMeTick.gameObject.activeInHierarchy );
				// Reads the state after the toggle, storing 1 when the tick is now shown.
				PlayerPrefs.SetInt("rememberMe", !this.rememberMeTick.gameObject.activeInHierarchy?0:1 );
			}
			
			if( this.backBtn.gameObject.activeInHierarchy && this.backBtn.HitTest( Input.mousePosition ) )
			{
				this.connecting.gameObject.SetActive( false );
				if( this.isRegistering )
				{
					this.register.gameObject.SetActive( true );
					this.status = this.ShowingRegister;
				}
				else
				{
					this.login.gameObject.SetActive( true );
					this.status = this.ShowingLogIn;
				}
			}
		}
	}
	
	private void ShowingRegister()
	{
		if( Input.GetMouseButtonUp(0) )
		{
			if (this.reg_btn.gameObject.activeInHierarchy && this.reg_btn.HitTest(Input.mousePosition))
			{
				// Equality is the only client-side check, so two empty passwords pass.
				if (!(this._password == this._passwordConfirm))
				{
					this.topText.text = "Registration Failed";
					this.btmText.text = "Password Mismatch";
					this.backBtn.gameObject.SetActive( true );
					this.connecting.SetActive( true );
					// isRegistering stays true, so the overlay's back button reopens the register
					// panel.
					this.register.gameObject.SetActive( false );
				}
				else
				{
					this.topText.text = "Please wait";
					this.btmText.text = "Connecting To Server";
					this.backBtn.gameObject.SetActive( false );
					this.connecting.SetActive( true );
					this.register.gameObject.SetActive( false );
					StartCoroutine(Connection.Register( this._username, this._password, this._referal, this._email, this.OnRegister) );
				}
			}
			
			// back_btn sits on the register panel, while backBtn sits on the connecting overlay.
			if( this.back_btn.gameObject.activeInHierarchy && this.back_btn.HitTest( Input.mousePosition ) )
			{
				this.isRegistering = false;
				this.connecting.gameObject.SetActive( false );
				this.register.gameObject.SetActive( false );
				this.login.gameObject.SetActive( true );
				this.status = this.ShowingLogIn;
			}
			
			if( this.backBtn.gameObject.activeInHierarchy && this.backBtn.HitTest( Input.mousePosition ) )
			{
				this.connecting.gameObject.SetActive( false );
				if( this.isRegistering )
				{
					this.register.gameObject.SetActive( true );
					this.status = this.ShowingRegister;
				}
				else
				{
					this.login.gameObject.SetActive( true );
					this.status = this.ShowingLogIn;
				}
			}
		}
	}
	
	/// <summary>
	/// ShowingLogIn has already shown the overlay, so this handler changes only its texts and the
	/// back button.
	/// </summary>
	private void OnLogin(string res)
	{
	    if (res == "404") {
	        this.topText.text = "Connection Failure";
	        this.btmText.text = "No Internet Connection";
	        this.backBtn.gameObject.SetActive( true );
	    } else {
	        try {
	            var obj = (Json.Deserialize(res) as Dictionary<string, object>);
	            print(res);
	            print(obj);
	            if (object.Equals(obj["status"], "100"))
	            {
	                Connection.isGuest = false;
	                // user_id must be a string, or the cast throws into the catch.
	                Connection.userID = (string)obj["user_id"];
	                this.topText.text = "Log In Success";
	                this.btmText.text = "Starting game";
	                Application.LoadLevel("Shop");
	            }
	            else
	            {
	                this.topText.text = "Wrong Username";
	                this.btmText.text = "or Password";
	                this.backBtn.gameObject.SetActive( true );
	            }
	        } catch( Exception e) {
	            print( e.Message );
	            this.topText.text = "Something is wrong";
	            this.btmText.text = "Please try again later";
	            this.backBtn.gameObject.SetActive( true );
	        }
	    }
    }
    
	public void Update ()
	{	
		// Escape is checked before the current screen handler runs.
		if (Input.GetKeyDown(KeyCode.Escape))
			Application.Quit();
		
		this.status();
	}
}
