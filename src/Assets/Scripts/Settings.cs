/*
 * Menu-button script whose behaviour depends on the GameObject's name: "Settings" slides the back
 * and sound buttons in and out, "Single" and "Multy" pan the camera to the single-player castles
 * or the multiplayer area and show their back arrows. On Start, a non-zero BackFromGame returns
 * the player to single-player mode and centres the camera on the castle with that level number.
 * Update also handles Escape: it quits when the camera is on the main screen and otherwise calls
 * MainManue.BackToManu.
 */
using UnityEngine;
using System.Collections;

public class Settings : MonoBehaviour {

	public GameObject BackButton;
	public GameObject SoundButton;
	public GameObject Single;
	public GameObject Multy;
	public GameObject MenuButton;
	public GameObject BackWay;
    public GameObject MultBackWay;

	private CircleCollider2D sound;
	private CircleCollider2D graphic;
	private bool buttonsOut;
	private MainManue menu;
	private float startBackPosY;
	private float startSoundPosY;
    /// <summary>
    /// Level number of the castle to centre on when the scene loads; zero means none. Start resets
    /// it, so it applies to one load only.
    /// </summary>
    public static int BackFromGame = 0;
    GameObject nextCastle;
	void Start()
	{
		// The colliders are cached only when a sound button is assigned. ShowButtons later uses
		// both of them.
		if(SoundButton != null){
			sound = SoundButton.GetComponent<CircleCollider2D>();
			graphic = BackButton.GetComponent<CircleCollider2D>();
		}
		menu = GameObject.Find("GUIobg").GetComponent<MainManue>();
        Time.timeScale = 1;
		if(this.name == "Settings"){
			startBackPosY = BackButton.transform.position.y;
			startSoundPosY = SoundButton.transform.position.y;
		}
        // On a return from a level, SinglePlayer runs first so that BackWay is active. Because
        // BackFromGame is still non-zero at that point, it does not start the camera coroutine,
        // and the camera is placed directly below.
        if (BackFromGame != 0)
        {
            SinglePlayer();

            GameObject[] castls = GameObject.FindGameObjectsWithTag("castle");
            for (int i = 0; i < castls.Length; i++)
            {
                if (castls[i].GetComponent<LodeLevelNum>().level == BackFromGame)
                {
                    // Keeps this object's y, takes the matching castle's x, and fixes z at -10 so
                    // the camera stays in front of the scene.
                    Camera.main.transform.position = new Vector3(castls[i].transform.position.x, transform.position.y, -10);
                }
            }

            BackFromGame = 0;
        }
	}
	void Update()
	{

        if(this.name == "Single")
        {
			// On the "Single" object, the back arrow shows only while the camera x is 200 or more.
			if(Camera.main.transform.position.x >= 200){
				BackWay.SetActive(true);
			}
			else{
				BackWay.SetActive(false);
			}
		}
        if(this.name == "Multy"){
			if(Camera.main.transform.position.x <= 0){
				MultBackWay.SetActive(true);
			}
			else{
				MultBackWay.SetActive(false);
			}
		}
        if (Input.GetKeyDown(KeyCode.Escape))
        {
			// Escape quits only while the camera x is between 0 and 200 inclusive. Anywhere else
			// it falls through to BackToManu.
			if(Camera.main.transform.position.x <= 200){
				if(Camera.main.transform.position.x >= 0){
					FollowCam.S.FreeseCamera = true;
					GameObject LoadingImg = menu.LoadingImg;
                   // A screen point at 90% of the width and 10% of the height, for example (1728,
                   // 108) on a 1920×1080 screen. The loading image is converted to world space
                   // from it.
                   Vector3 startpos = new Vector3(Screen.width - Screen.width/10, Screen.height/10);
					Vector3 pos = Camera.main.ScreenToWorldPoint(startpos);
					LoadingImg.transform.position = new Vector3(pos.x, pos.y, 10);
				    LoadingImg.SetActive(true);
					Application.Quit();
					return;
				}
			}

			menu.BackToManu();
		}
	}

	/// <summary>
	/// Sets the camera's point of interest three times, 0.05 s apart. The target is the
	/// lowest-level castle not yet owned when one was found, the Single object otherwise, and the
	/// Multy object for multiplayer.
	/// </summary>
	IEnumerator dirtyWay(bool single)
	{
		for (int i = 0; i < 3; i++)
		{
			yield return new WaitForSeconds(0.05f);
            if (single)
            {
                if (nextCastle == null)
                {
                    FollowCam.S.setPoi("-14", Single);
                }
                else
                {
                    FollowCam.S.setPoi("-15", nextCastle);
                }
            }
            else
            {
                FollowCam.S.setPoi("300", Multy);
            }
			
		}
	}
	
	public void SinglePlayer()
    {
        if (LodeLevelNum.NotMyCastles.Count != 0)
        {
            // Starting at infinity means the first castle always qualifies. Ties keep the earlier
            // entry; levels 3, 1, 2 pick the castle with level 1.
            float lest = float.PositiveInfinity;
            for (int i = 0; i < LodeLevelNum.NotMyCastles.Count; i++)
            {
                LodeLevelNum ch = LodeLevelNum.NotMyCastles[i].gameObject.GetComponent<LodeLevelNum>();
                if (ch.level < lest)
                {
                    lest = ch.level;
                    nextCastle = LodeLevelNum.NotMyCastles[i].gameObject;
                }
            }
        }

		BackWay.SetActive(true);
		BackWay.transform.rotation = Quaternion.Euler(0, 0, 0);
        if (BackFromGame == 0)
        {
            StartCoroutine(dirtyWay(true));
        }
	}

    public void MultyPlayer()
    {
        MultBackWay.SetActive(true);
        if (BackFromGame == 0)
        {
            StartCoroutine(dirtyWay(false));
        }
	}
	void OnMouseDown()
	{
		if(this.name == "Settings"){
			// Each click reverses the direction. Stopping the running slide first lets a
			// half-finished movement turn around instead of two coroutines fighting.
			buttonsOut = !buttonsOut;
			StopAllCoroutines();
			StartCoroutine(ShowButtons(buttonsOut));
		}
        if (this.name == "Single")
        {
			SinglePlayer();
		}
        if (this.name == "Multy")
        {
			MultyPlayer();
		}
	}
	
	IEnumerator ShowButtons(bool buttonsOut)
	{
		while(true)
		{
			int inc = buttonsOut ? 1 : -1;
	        Vector3 screnPos = Camera.main.WorldToScreenPoint(BackButton.transform.position);
	        Vector3 screnPos2 = Camera.main.WorldToScreenPoint(SoundButton.transform.position);
			// && binds tighter than ||. When sliding out, the back button rises until its screen y
			// reaches a quarter of the screen height; when sliding in, it falls until it is back
			// at its starting world y.
			if(buttonsOut && screnPos.y < Screen.height/4 || !buttonsOut && startBackPosY < BackButton.transform.position.y)
			{
				BackButton.transform.position = new Vector3(BackButton.transform.position.x, BackButton.transform.position.y + inc);
			}

			// The loop ends only when the sound button reaches its limit (40% of the screen height
			// out, or its start y in), and the colliders are switched on or off only then.
			if(buttonsOut && screnPos2.y < Screen.height/2.5f || !buttonsOut && startSoundPosY < SoundButton.transform.position.y)
			{ 
				SoundButton.transform.position = new Vector3(SoundButton.transform.position.x, SoundButton.transform.position.y + inc);
			}
			else
			{
				sound.enabled = buttonsOut;
				graphic.enabled = buttonsOut;
				break;
			}
			// Yielding 0 waits one frame, so the buttons move one world unit per frame.
			yield return 0;
		}
	}


	
}
