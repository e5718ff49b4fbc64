/*
 * Plays a timed intro sequence and then loads the Login level. Update runs a state machine on
 * status, starting at -2. Each stage animates a scale or alpha from timer. When a stage finishes,
 * it resets timer to 0 and moves to the next stage, so every stage measures its own time.
 */
using UnityEngine;

[System.Serializable]
public class SplashScreen : MonoBehaviour {

    public GUITexture splashScreen;
    public Transform garudaScreen;
    public GUITexture titleScreen;

    private float timer;
    private int status = -2;

    // Use this for initialization
    void Start()
    {
        Color c = splashScreen.color;
		c.a = 0;
        splashScreen.color = c;

        garudaScreen.localScale = Vector3.one * 0.1f;
        Vector3 scale = splashScreen.transform.localScale;
        // Scales width by the screen's aspect relative to 800x600; at 1280x720,
        // (720/600)/(1280/800) = 1.2/1.6 = 0.75.
        scale.x = (Screen.height / 600.0f) / (Screen.width / 800.0f);
        splashScreen.transform.localScale = scale;

        titleScreen.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;

        if (status == -2) {
            // Grows from 0 to full size over 4 seconds, since timer*0.25 reaches 1 at timer 4.
            garudaScreen.localScale = Vector3.one * Mathf.Clamp01(timer * 0.25f);
            if (timer > 4) {
                timer = 0;
                status = -1;
            }
        } else if (status == -1) {
            Color c = ((GUITexture) garudaScreen.GetComponentInChildren(typeof(GUITexture))).color;
			// Fades out over 0.5 seconds, with alpha going from 1 to 0 as timer goes from 0 to
			// 0.5.
			c.a = 1 - timer * 2;
            ((GUITexture) garudaScreen.GetComponentInChildren(typeof(GUITexture))).color = c;
            if (timer > 0.5f) {
                timer = 0;
                status = 0;
            }
        } else if (status == 0) {
            Color c = splashScreen.color;
			c.a = timer * 2;
            splashScreen.color = c;
            if (timer > 0.5f) {
                timer = 0;
                status = 1;
            }
        } else if (status == 1) {
            // Holds the splash at full alpha for 3 seconds.
            if (timer > 3) {
                timer = 0;
                status = 2;
            }
        } else if (status == 2) {
            Color c = splashScreen.color;
			c.a = Mathf.Clamp01(1 - timer * 2);
            splashScreen.color = c;
            if (timer > 0.5f) {
                timer = 0;
                status = 3;

                titleScreen.gameObject.SetActive(true);
                splashScreen.gameObject.SetActive(true);
            }
        } else if (status == 3) {
            Color c = titleScreen.color;
			c.a = Mathf.Clamp01(timer * 2);
            titleScreen.color = c;
            if (timer > 0.5f) {
                timer = 0;
                status = 4;
            }
        } else if (status == 4) {
            // Holds the title for 3 seconds before its fade-out.
            if (timer > 3) {
                timer = 0;
                status = 5;
            }
        } else if (status == 5) {
            Color c = titleScreen.color;
			c.a = Mathf.Clamp01(1 - timer * 2);
            titleScreen.color = c;
            if (timer > 0.5f) {
                Application.LoadLevel("Login");
            }
        } 
    }
}
