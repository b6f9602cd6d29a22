/*
 * Runs the in-level HUD and the end-of-level flow. OnGUI draws the score labels each frame. Update
 * reacts to the Escape key and to the Singleton flight flag, sliding the weapon buttons in or out,
 * and calls WinEnd once the level-end check passes. WinEnd and LostEnd show the result panels, set
 * the shared Singleton pause flag and start PauseActivation. PauseActivation waits until the
 * camera sees the winning fortress, then has endGamePreparation add survivor bonuses and save
 * score and stars, and counts the shown score up while growing the stars. The same coroutine
 * slides the pause menu when Puase toggles it, and the mute and graphics choices are kept in
 * static fields and PlayerPrefs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Gui : MonoBehaviour
{
    /// <summary>
    /// Shown on the sound button while mute is set (see Start and Mute); SoundOff is shown
    /// otherwise.
    /// </summary>
    public Sprite SoundOn;
    public Sprite SoundOff;
    /// <summary>
    /// Shown on the graphics button while the low-graphics setting is stored as 1; GraffOn is shown
    /// otherwise.
    /// </summary>
    public Sprite GraffOn;
    public Sprite GraffOff;
    public GameObject LoadImg;
    /// <summary>
    /// Only the star animation in PauseActivation uses this threshold; endGamePreparation saves one
    /// star whatever the score.
    /// </summary>
    public int FirstStarCost = 10000;
    /// <summary>
    /// Used twice: endGamePreparation saves two stars at score &gt;= this value, and
    /// PauseActivation animates the centre star once the counted score is &gt; this value.
    /// </summary>
    public int SecondStarCost;
    public int ThirdStarCost;
    public GameObject endGameImg;
    public GameObject lostImg;
    public GameObject MultyEnd;
    public GameObject pauseMenu;
    public GameObject bonusButton;
    public GameObject bonusButton2;
    public GameObject cata1Button;
    public GameObject cata2Button;
    public GameObject slingShot1Button;
    public GameObject slingShot2Button;
    public GameObject cannon1Button;
    public GameObject cannon2Button;
    public GameObject shadow;
    public Sprite Castel;
    public Sprite Swords;
    /// <summary>
    /// Start copies this into the static TargetDamage.SecondPlayer, which picks the single- or
    /// two-player branches of the end screens. It also enables the second score label in OnGUI.
    /// </summary>
    public bool secondPlayer;
    Units unit;
    public Sprite PauseOn;
    public Sprite PauseOff;
    Image tool;
    Image Sound;
    Image Graphic;
    /// <summary>
    /// Hidden resting offsets of the pause menu, set in Start. PauseActivation slides the menu back
    /// to these values.
    /// </summary>
    Vector2 offsetMax;
    Vector2 offsetMin;
    RectTransform rect;
    public GameObject leftStar;
    public Sprite LeftBigStar;
    public GameObject ShineLeft;
    public GameObject centerStar;
    public Sprite CenterBigStar;
    public GameObject CenterShine;
    public GameObject RightStar;
    public Sprite RightBigStar;
    public GameObject RightShine;
    public Text MissionScore;
    public Text OldRecord;
    public GameObject LostAnimation;
    public GUIStyle style;
    AudioSource myAudio;
    public int width;
    public int width2;
    public int height;
    public int height2 = 150;
    SoundManager sound;
    FontIncreaser fontInc_0;
    FontIncreaser fontInc_1;

    /// <summary>
    /// Recomputed from the screen size on every OnGUI call, so they follow resolution changes.
    /// </summary>
    static float x;
    static float x2;
    static float y;
    static float y2;
    /// <summary>
    /// PlayerPrefs keys for the sound and graphics settings.
    /// </summary>
    static string muteName = "mute";
    static string Graph = "Graph";
    int normalFontSize;
    /// <summary>
    /// Holds the last shown/hidden state of the buttons, so Update starts a slide coroutine only
    /// when the Singleton flight flag changes, not on every frame.
    /// </summary>
    bool showButtons;
    public bool endLevel;
    /// <summary>
    /// Real-time stamp (Time.realtimeSinceStartup) that PauseActivation uses to measure frame
    /// deltas while Time.timeScale is 0.
    /// </summary>
    double savedTime;

    /// <summary>
    /// Assigned in Awake, so the most recently awakened Gui replaces any earlier one.
    /// </summary>
    public static Gui Instance;

    /// <summary>
    /// Picks which fortress the camera must reach, which score is counted up and which survivor
    /// layer gets score popups.
    /// </summary>
    bool leftWin;
    Resetter reset;
    public bool endGame;
    bool play;
    /// <summary>
    /// Makes sure LostAnimation is instantiated only once, even if LostEnd runs again.
    /// </summary>
    bool onScrene;
    /// <summary>
    /// Set once the counted score reaches the final score, so the counter text stops changing for
    /// the rest of this instance's life.
    /// </summary>
    bool done;
    /// <summary>
    /// Bonus totals added by endGamePreparation for layer 8 and layer 9 objects. Both start at 0
    /// and are only added to, never reset.
    /// </summary>
    int totalScore;
    int totalScore2;

    /// <summary>
    /// Static, so the values outlive scene loads. Mute and GraphicSettings toggle them, and SetMute
    /// and SetGraph write them to PlayerPrefs.
    /// </summary>
    public static bool mute;
    public static bool lowGraphic;

    /// <summary>
    /// Draws a black copy one pixel right and down first, then the white text on top, so the text
    /// stays readable on any background. GUI.color is left white afterwards.
    /// </summary>
    void DrawTextWithShadow(Rect rect, string text, GUIStyle style)
    {
        GUI.color = Color.black;
        GUI.Label(new Rect(rect.x + 1, rect.y + 1, rect.width, rect.height), text, style);
        GUI.color = Color.white;
        GUI.Label(rect, text, style);
    }

    void OnGUI()
    {
        #region score increase
        // While paused, including after the end screens set Pause, no score labels are drawn.
        if (Singleton.instance.Pause) return;

        // Layout is fractions of the screen. Some divisions are on ints before conversion: at
        // 1000x600, middleWidth = 1000/20 = 50, x = 1000/30 = 33 (truncated), x2 = 1000 - 125 =
        // 875, y = 120 and middleHeight = 120.
        float middleHeight = Screen.height / 5f;
        float middleWidth = Screen.width / 20;
        x = Screen.width / 30;
        x2 = Screen.width - (Screen.width / 8);
        y = Screen.height / 5;
        y2 = y;
        // Negative offsets: subtracting offsetX moves the number right of its "Score" caption, and
        // adding offsetY moves it up. At 1000x600 that is 20 px right and 12 px up.
        float offsetX = -Screen.width / 50f;
        float offsetY = -Screen.height / 50f;
        float timeFromPointsChanged;

        float deltaTime = Time.deltaTime;

        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = normalFontSize;
        DrawTextWithShadow(new Rect(x, y, middleWidth, middleHeight), "Score", style);
        if (secondPlayer)
        {
            DrawTextWithShadow(new Rect(x2, y2, middleWidth, middleHeight), "Score", style);
        }
        style.alignment = TextAnchor.MiddleCenter;
        // fontInc_0 sets the size from how long ago TargetDamage last changed the first score and
        // from this frame's delta. Each score has its own FontIncreaser, so the two labels keep
        // separate states.
        timeFromPointsChanged = TargetDamage.TimeFromLastChange();
        style.fontSize = fontInc_0.GetFontSize(timeFromPointsChanged, deltaTime);

        DrawTextWithShadow(new Rect(x - offsetX, y + offsetY, middleWidth, middleHeight), TargetDamage.score.ToString(), style);
        if (secondPlayer)
        {
            style.fontSize = fontInc_1.GetFontSize(TargetDamage.TimeFromLastChange2(), deltaTime);
            DrawTextWithShadow(new Rect(x2 - offsetX, y2 + offsetY, middleWidth, middleHeight), TargetDamage.score2.ToString(), style);
        }

        #endregion
    }

    void Start()
    {
        // Update uses this to check whether a castle is still crushing before the win screen is
        // shown.
        reset = Resetter.Instance;
        rect = pauseMenu.GetComponent<RectTransform>();
        // Mirrors the inspector flag into the static TargetDamage.SecondPlayer, so the end-screen
        // branches match this level's mode.
        if (secondPlayer)
        {
            TargetDamage.SecondPlayer = true;
        }
        else
        {
            TargetDamage.SecondPlayer = false;
        }
        // These objects must exist and be active when Start runs. GameObject.Find returns null
        // otherwise, and GetComponent on null throws.
        tool = GameObject.Find("Pause").GetComponent<Image>();
        Graphic = GameObject.Find("Mute (1)").GetComponent<Image>();
        Sound = GameObject.Find("Mute").GetComponent<Image>();
        // Base HUD font size is one thirtieth of the screen width, for example 64 at 1920 px.
        normalFontSize = (Screen.width / 30);
        fontInc_0 = new FontIncreaser(normalFontSize);
        fontInc_1 = new FontIncreaser(normalFontSize);

        // Pushes the pause menu a quarter of the screen width to the left (-480 at 1920 px) and
        // stores that as its hidden position.
        offsetMax = rect.offsetMax = new Vector2(-(Screen.width * 0.25f), 0);
        offsetMin = rect.offsetMin = new Vector2(-(Screen.width * 0.25f), 0);

        sound = SoundManager.Instance;

        // GetInt returns 0 for a missing key, so a fresh install shows GraffOn. A stored 1 means
        // low graphics, matching GraphicSettings.
        if (PlayerPrefs.GetInt(Graph) == 1)
        {
            Graphic.sprite = GraffOff;
        }
        else
        {
            Graphic.sprite = GraffOn;
        }

        // Without a BackSoundManager, myAudio stays null; Mute and Puase check for that.
        if (BackSoundManager.Instance)
        {
            myAudio = BackSoundManager.Instance.myAudio;

            if (PlayerPrefs.GetInt(muteName) == 1)
            {
                Sound.sprite = SoundOn;
                myAudio.volume = 0;
            }
            else
            {
                Sound.sprite = SoundOff;
                // Unmuted volume set here is 0.08. Mute sets 0.03 when it later unmutes.
                myAudio.volume = 0.08f;
            }
        }
    }

    void Update()
    {
        // After the game has ended, Escape returns to the main menu; before that, it toggles the
        // pause menu.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (endGame)
            {
                MainManue();
            }
            else
                Puase();
        }
        // Buttons slide out only when nothing is in flight. The showButtons check starts each
        // coroutine once per change of flyNotFly.
        if (!Singleton.instance.flyNotFly && !showButtons)
        {
            ButtonsAppear();
            showButtons = true;
        }
        if (Singleton.instance.flyNotFly && showButtons)
        {
            ButtonBack();
            showButtons = false;
        }
        // Checks the side opposite to leftToShot. While its castle is still crushing, WinEnd waits
        // and is retried each frame; endLevel is cleared so it runs only once.
        if (endLevel && !reset.IsCheckCastelCrushing(!Singleton.instance.leftToShot))
        {
            WinEnd();
            endLevel = false;
        }
    }

    public void ButtonBack()
    {
        StartCoroutine(SmooveButtonsHide());
    }
    public void ButtonsAppear()
    {
        StartCoroutine(SmooveButtonsAppear());
    }


    void Awake()
    {
        // Stacks all weapon buttons on their bonus buttons before the first frame, so both slide
        // coroutines start from their resting points.
        setupButtonPositions();

        Instance = this;
    }

    //This is a private method to move an rect transform linearly by x axis in a specified time period
    IEnumerator XMoveUiObject(RectTransform rect, float moving, float seconds)
    {
        // speed is offset units per second. Each tick moves by speed times the Time.time elapsed
        // since the last tick, so a frozen Time.timeScale also freezes the slide.
        float speed = moving / seconds;
        //get required offset
        float neededMinOffset = rect.offsetMin.x + moving;
        float neededMaxOffset = rect.offsetMax.x + moving;
        float savedTime = Time.time;
        while (true)
        {
            yield return new WaitForSeconds(0.075f);
            float oldTime = savedTime;
            savedTime = Time.time;
            float offset = speed * (savedTime - oldTime);
            float nextPos = rect.offsetMin.x + offset;
            // Checks whether the next step would pass the target in the direction of travel. For
            // example, moving 300 in 0.25 s gives 1200/s, about 90 per 0.075 s tick; after 270,
            // the next 360 would pass 300, so both offsets snap to the target and the loop ends.
            if (offset < 0 ? nextPos < neededMinOffset : nextPos > neededMinOffset)
            {
                rect.offsetMin = new Vector2(neededMinOffset, rect.offsetMin.y);
                rect.offsetMax = new Vector2(neededMaxOffset, rect.offsetMax.y);
                break;
            }
            rect.offsetMin = new Vector2(rect.offsetMin.x + offset, rect.offsetMin.y);
            rect.offsetMax = new Vector2(rect.offsetMax.x + offset, rect.offsetMax.y);
        }
    }

    void setupButtonPositions()
    {
        // Left group (catapult 1, cannon 2, slingshot 1) rests on bonusButton; right group (cannon
        // 1, catapult 2, slingshot 2) rests on bonusButton2.
        cata1Button.transform.position = bonusButton.transform.position;
        cannon2Button.transform.position = bonusButton.transform.position;
        slingShot1Button.transform.position = bonusButton.transform.position;
        cannon1Button.transform.position = bonusButton2.transform.position;
        cata2Button.transform.position = bonusButton2.transform.position;
        slingShot2Button.transform.position = bonusButton2.transform.position;
    }

    IEnumerator SmooveButtonsAppear()
    {
        // After a 0.2 s delay, NewSmooveButtonsAppear checks flyNotFly again, since a shot may
        // have started in the meantime.
        yield return new WaitForSeconds(0.2f);
        NewSmooveButtonsAppear();
    }

    void NewSmooveButtonsAppear()
    {
        bool leftToShot = Singleton.instance.leftToShot;
        if (Singleton.instance.flyNotFly) return;
        RectTransform leftButton1 = ((RectTransform)cata1Button.transform);
        RectTransform leftButton2 = ((RectTransform)cannon2Button.transform);
        RectTransform leftButton3 = ((RectTransform)slingShot1Button.transform);
        // Order sets slide distance: index 0 (slingshot) stops nearest, index 2 (catapult)
        // farthest.
        RectTransform[] leftButtons = new RectTransform[] { leftButton3, leftButton2, leftButton1 };
        RectTransform rightButton1 = ((RectTransform)cata2Button.transform);
        RectTransform rightButton2 = ((RectTransform)cannon1Button.transform);
        RectTransform rightButton3 = ((RectTransform)slingShot2Button.transform);
        RectTransform[] rightButtons = new RectTransform[] { rightButton3, rightButton2, rightButton1 };

        float durationInSec = 0.25f;
        // Button width in pixels comes from the horizontal anchor span of cata1Button; the gap
        // between buttons is a third of that width.
        float buttonWidth = (((RectTransform)cata1Button.transform).anchorMax.x * Screen.width - ((RectTransform)cata1Button.transform).anchorMin.x * Screen.width);
        float distanceBetweenButtons = buttonWidth / 3;
        //startPosition of right button1 = (rb1.index + 1) * (width padding) + (width button) * (rb1.index);
        System.Func<int, float> coordByIndex = index => (Screen.width * 0.1f) + (distanceBetweenButtons * (index + 1)) + buttonWidth * index;
        int maxButtonIndex = leftButtons.Length - 1;
        float endSlidingCoord = coordByIndex(maxButtonIndex);
        // Speed is set so the farthest button takes durationInSec, and all buttons share it. In
        // the example, 480/0.25 = 1920 px/s, so index 0 takes about 0.117 s.
        float speed = endSlidingCoord / durationInSec;
        RectTransform[] currentSideButtons = leftToShot ? leftButtons : rightButtons;
        // Left-side buttons slide right (positive x) and right-side buttons slide left.
        int directionMultiplier = leftToShot ? 1 : -1;

        for (int i = 0; i < currentSideButtons.Length; i++)
        {
            float toX = directionMultiplier * coordByIndex(i);
            StartCoroutine(XMoveUiObject(currentSideButtons[i], toX, Math.Abs(toX) / speed));
        }
    }

    /// <summary>
    /// Every 0.075 s, moves each button 30 world units toward its resting point. It stops when the
    /// group of the side now shooting has reached rest, or when flyNotFly turns false. Unlike the
    /// appear slide, it works on transform.position and forces z to -10.
    /// </summary>
    IEnumerator SmooveButtonsHide()
    {
        float speed = 30f;

        while (Singleton.instance.flyNotFly)
        {
            yield return new WaitForSeconds(0.075f);
            // Once cata1Button has reached or passed bonusButton, the whole left group snaps
            // there. The loop ends if the left side is the one shooting.
            if (cata1Button.transform.position.x > bonusButton.transform.position.x)
            {
                cata1Button.transform.position = new Vector3(cata1Button.transform.position.x - speed, cata1Button.transform.position.y, -10);
            }
            else
            {
                cata1Button.transform.position = bonusButton.transform.position;
                cannon2Button.transform.position = bonusButton.transform.position;
                slingShot1Button.transform.position = bonusButton.transform.position;
                if (Singleton.instance.leftToShot)
                {
                    break;
                }
            }
            if (cannon2Button.transform.position.x > bonusButton.transform.position.x)
            {
                cannon2Button.transform.position = new Vector3(cannon2Button.transform.position.x - speed, cannon2Button.transform.position.y, -10);
            }
            else
            {
                cannon2Button.transform.position = bonusButton.transform.position;
            }
            if (slingShot1Button.transform.position.x > bonusButton.transform.position.x)
            {
                slingShot1Button.transform.position = new Vector3(slingShot1Button.transform.position.x - speed, slingShot1Button.transform.position.y, -10);
            }
            else
            {
                slingShot1Button.transform.position = bonusButton.transform.position;
            }
            if (cannon1Button.transform.position.x < bonusButton2.transform.position.x)
            {
                cannon1Button.transform.position = new Vector3(cannon1Button.transform.position.x + speed, cannon1Button.transform.position.y, -10);
            }
            else
            {
                cannon1Button.transform.position = bonusButton2.transform.position;
            }
            // Once cata2Button reaches bonusButton2, the whole right group snaps there. The loop
            // ends if the right side is shooting.
            if (cata2Button.transform.position.x < bonusButton2.transform.position.x)
            {
                cata2Button.transform.position = new Vector3(cata2Button.transform.position.x + speed, cata2Button.transform.position.y, -10);
            }
            else
            {
                cata2Button.transform.position = bonusButton2.transform.position;
                cannon1Button.transform.position = bonusButton2.transform.position;
                slingShot2Button.transform.position = bonusButton2.transform.position;
                if (!Singleton.instance.leftToShot)
                {
                    break;
                }
            }
            if (slingShot2Button.transform.position.x < bonusButton2.transform.position.x)
            {
                slingShot2Button.transform.position = new Vector3(slingShot2Button.transform.position.x + speed, slingShot2Button.transform.position.y, -10);
            }
            else
            {
                slingShot2Button.transform.position = bonusButton2.transform.position;
            }
        }
    }

    /// <summary>
    /// Tests only the horizontal screen coordinate against the main camera's pixel width; y is
    /// ignored. x exactly 0 or exactly pixelWidth counts as on screen.
    /// </summary>
    bool OnScreen(Vector3 pos)
    {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(pos);
        if (screenPos.x > Camera.main.pixelWidth || screenPos.x < 0)
        {
            return false;
        }
        return true;
    }

    public void shitfuckingstuipidshit()
    {
        // Only while nothing is in flight and the game is not paused. It flips the static
        // ProjectileDragging.spell flag and, if catapult 1 is off screen, hands it to FollowCam
        // with "-5".
        if (!Singleton.instance.flyNotFly && !Singleton.instance.Pause)
        {
            ProjectileDragging.spell = !ProjectileDragging.spell;
            GameObject catapult = Singleton.instance.CatapultTransform1;
            if (!OnScreen(catapult.transform.position))
            {
                FollowCam.S.setPoi("-5", catapult);
            }
        }
    }

    public void Restart()
    {
        // Static turn flags survive a scene reload, so they are cleared before the current scene
        // is loaded again.
        ProjectileDragging2.MyTurn = false;
        SlingShot2.MyTurn = false;
        CannonShooting.MyTurn = false;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void Magician2()
    {
        // Same as the handler above, but for ProjectileDragging2 and catapult 2.
        if (!Singleton.instance.flyNotFly && !Singleton.instance.Pause)
        {
            ProjectileDragging2.spell = !ProjectileDragging2.spell;
            GameObject catapult = Singleton.instance.CatapultTransform2;
            if (!OnScreen(catapult.transform.position))
            {
                FollowCam.S.setPoi("-5", catapult);
            }
        }
    }
    /// <summary>
    /// Both branches set Pause, which also stops OnGUI and the spell toggles, and mark a left win
    /// before starting PauseActivation.
    /// </summary>
    public void WinEnd()
    {
        if (!TargetDamage.SecondPlayer)
        {
            endGameImg.SetActive(true);
            Singleton.instance.Pause = true;
            endGame = true;
            leftWin = true;
            StartCoroutine(PauseActivation());
        }
        else
        {
            MultyEnd.SetActive(true);

            Singleton.instance.Pause = true;

            endGame = true;
            leftWin = true;
            StartCoroutine(PauseActivation());
            GameObject.Find("Winner").GetComponent<Image>().sprite = Castel;
            GameObject.Find("Loser").GetComponent<Image>().sprite = Swords;
            // Runs before PauseActivation reaches endGamePreparation, so totalScore2 holds
            // whatever it had when WinEnd ran.
            OldRecord.text = ((TargetDamage.score2 - totalScore2).ToString());
        }
    }

    public void LostEnd()
    {
        // In the single-player branch, PauseActivation is not started here, so endGamePreparation
        // does not run from this path.
        if (!TargetDamage.SecondPlayer)
        {
            lostImg.SetActive(true);
            // An owner value of 0 hides the next-level button; NextLevel makes the same check.
            // Find only sees the button while it is active.
            if (SaveRecords.GetCastelOwner(SceneManager.GetActiveScene().buildIndex) == 0)
            {
                GameObject.Find("nextLevel").SetActive(false);
            }
            Singleton.instance.Pause = true;
            endGame = true;
            leftWin = false;
            // Screen point at the horizontal centre and two thirds up, converted to world space.
            // The animation is placed 6.5 units to the right at z -8.
            Vector3 v3 = new Vector3(Screen.width / 2, Screen.height / 1.5f, -2.5f);
            Vector3 v3w = Camera.main.ScreenToWorldPoint(v3);
            if (!onScrene)
            {
                Instantiate(LostAnimation, new Vector3(v3w.x + 6.5f, v3w.y, -8), Quaternion.identity);
                onScrene = true;
            }
        }
        else
        {
            MultyEnd.SetActive(true);

            Singleton.instance.Pause = true;

            endGame = true;
            leftWin = false;
            StartCoroutine(PauseActivation());
            GameObject.Find("Winner").GetComponent<Image>().sprite = Swords;
            GameObject.Find("Loser").GetComponent<Image>().sprite = Castel;
            OldRecord.text = ((TargetDamage.score - totalScore).ToString());
        }
    }

    public void NextMultyLevel()
    {

        // Loads the next build index while it is below 26; otherwise loads scene 21. For example,
        // index 24 loads 25, and index 25 loads 21.
        if (SceneManager.GetActiveScene().buildIndex + 1 < 26)
        {
            // Places the loading image near the lower-right corner (90% of width, 10% of height)
            // at z 10 before the synchronous scene load.
            Vector3 screenPosition = new Vector3(Screen.width - Screen.width / 10, Screen.height / 10);
            Vector3 v3w = Camera.main.ScreenToWorldPoint(screenPosition);
            LoadImg.transform.position = new Vector3(v3w.x, v3w.y, 10);
            LoadImg.SetActive(true);

            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
        else
        {
            Vector3 screenPosition = new Vector3(Screen.width - Screen.width / 10, Screen.height / 10);
            Vector3 v3w = Camera.main.ScreenToWorldPoint(screenPosition);
            LoadImg.transform.position = new Vector3(v3w.x, v3w.y, 10);
            LoadImg.SetActive(true);
            SceneManager.LoadScene(21);
        }
    }

    public void NextLevel()
    {

        // Does nothing while the owner value for this scene is 0. Otherwise it shows a copy of
        // LoadImg and the moved original, then loads the next index.
        if (SaveRecords.GetCastelOwner(SceneManager.GetActiveScene().buildIndex) != 0)
        {
            Vector3 screenPosition = new Vector3(Screen.width - Screen.width / 10, Screen.height / 10);
            Vector3 v3w = Camera.main.ScreenToWorldPoint(screenPosition);
            Instantiate(LoadImg, new Vector3(v3w.x, v3w.y, 10), Quaternion.identity);
            LoadImg.transform.position = new Vector3(v3w.x, v3w.y, 10);
            LoadImg.SetActive(true);
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
    }

    public void MainManue()
    {
        // For build indexes 1 to 20, Settings.BackFromGame records the scene being left before
        // scene 0 loads; other indexes just load scene 0.
        if (SceneManager.GetActiveScene().buildIndex > 0 && SceneManager.GetActiveScene().buildIndex <= 20)
        {
            Vector3 screenPosition = new Vector3(Screen.width - Screen.width / 10, Screen.height / 10);
            Vector3 v3w = Camera.main.ScreenToWorldPoint(screenPosition);
            Instantiate(LoadImg, new Vector3(v3w.x, v3w.y, 10), Quaternion.identity);
            LoadImg.transform.position = new Vector3(v3w.x, v3w.y, 10);
            LoadImg.SetActive(true);
            Settings.BackFromGame = SceneManager.GetActiveScene().buildIndex;
            SceneManager.LoadScene(0);
        }
        else
        {
            Vector3 screenPosition = new Vector3(Screen.width - Screen.width / 10, Screen.height / 10);
            Vector3 v3w = Camera.main.ScreenToWorldPoint(screenPosition);
            Instantiate(LoadImg, new Vector3(v3w.x, v3w.y, 10), Quaternion.identity);
            LoadImg.transform.position = new Vector3(v3w.x, v3w.y, 10);
            LoadImg.SetActive(true);
            SceneManager.LoadScene(0);
        }
    }

    IEnumerator ShowResScore(GameObject[] survivers)
    {
        // Every 0.04 s, shows a 5000 popup on each object in layer 8 after a left win, or in layer
        // 9 otherwise. WaitForSeconds uses scaled time.
        for (int i = 0; i < survivers.Length; i++)
        {
            yield return new WaitForSeconds(0.04f);
            if (leftWin)
            {
                if (survivers[i].layer == 8)
                {
                    Singleton.instance.ShowScore(survivers[i].transform.position, 5000);
                }
            }
            else if (survivers[i].layer == 9)
            {
                Singleton.instance.ShowScore(survivers[i].transform.position, 5000);
            }
        }
    }

    IEnumerator ShowResScore1(GameObject[] survivers)
    {
        // Same as ShowResScore, but with a 0.1 s step; it is used for the "crushed" objects.
        for (int i = 0; i < survivers.Length; i++)
        {
            yield return new WaitForSeconds(0.1f);
            if (leftWin)
            {
                if (survivers[i].layer == 8)
                {
                    Singleton.instance.ShowScore(survivers[i].transform.position, 5000);
                }
            }
            else if (survivers[i].layer == 9)
            {
                Singleton.instance.ShowScore(survivers[i].transform.position, 5000);
            }
        }
    }

    IEnumerator ShowResScore2(GameObject[] survivers)
    {
        // Same again with a 0.1 s step, for the "crushedForGood" objects.
        for (int i = 0; i < survivers.Length; i++)
        {
            yield return new WaitForSeconds(0.1f);
            if (leftWin)
            {
                if (survivers[i].layer == 8)
                {
                    Singleton.instance.ShowScore(survivers[i].transform.position, 5000);
                }
            }
            else if (survivers[i].layer == 9)
            {
                Singleton.instance.ShowScore(survivers[i].transform.position, 5000);
            }
        }
    }

    void endGamePreparation()
    {
        // Each object tagged Bot, crushed or crushedForGood is worth 5000: layer 8 adds to
        // totalScore and layer 9 to totalScore2. For example, two layer-8 bots and one crushed
        // layer-8 object give 15000.
        GameObject[] bots = GameObject.FindGameObjectsWithTag("Bot");
        GameObject[] crBs = GameObject.FindGameObjectsWithTag("crushed");
        GameObject[] crFGs = GameObject.FindGameObjectsWithTag("crushedForGood");
        for (int i = 0; i < bots.Length; i++)
        {
            if (bots[i].layer == 8)
            {
                totalScore += 5000;
            }
            if (bots[i].layer == 9)
            {
                totalScore2 += 5000;
            }
            // The popup coroutine starts on the last index, once per array, so an empty array
            // starts none.
            if (i == bots.Length - 1)
            {
                StartCoroutine(ShowResScore(bots));
            }
        }
        for (int i = 0; i < crBs.Length; i++)
        {
            if (crBs[i].layer == 8)
            {
                totalScore += 5000;
            }
            if (crBs[i].layer == 9)
            {
                totalScore2 += 5000;
            }
            if (i == crBs.Length - 1)
            {
                StartCoroutine(ShowResScore1(crBs));
            }
        }
        for (int i = 0; i < crFGs.Length; i++)
        {
            if (crFGs[i].layer == 8)
            {
                totalScore += 5000;
            }
            if (crFGs[i].layer == 9)
            {
                totalScore2 += 5000;
            }
            if (i == crFGs.Length - 1)
            {
                StartCoroutine(ShowResScore2(crFGs));
            }
        }
        // Adds the bonuses to the static scores before saving, so the saved score and the counting
        // animation include them.
        TargetDamage.score += totalScore;
        TargetDamage.score2 += totalScore2;
        SaveRecords.SetScore(TargetDamage.score, SceneManager.GetActiveScene().buildIndex);
        // One star is always saved, a second at score >= SecondStarCost and a third at score >=
        // ThirdStarCost.
        SaveRecords.SetStars(1, SceneManager.GetActiveScene().buildIndex);
        if (TargetDamage.score >= SecondStarCost)
        {
            SaveRecords.SetStars(2, SceneManager.GetActiveScene().buildIndex);
        }
        if (TargetDamage.score >= ThirdStarCost)
        {
            SaveRecords.SetStars(3, SceneManager.GetActiveScene().buildIndex);
        }
        if (!TargetDamage.SecondPlayer)
        {
            // Compares with the value GetScore returns after SetScore above has already run.
            if (TargetDamage.score < SaveRecords.GetScore(SceneManager.GetActiveScene().buildIndex))
            {
                OldRecord.text = ("Record " + SaveRecords.GetScore(SceneManager.GetActiveScene().buildIndex).ToString());
            }
            else
            {
                OldRecord.text = ("New Record! " + TargetDamage.score);
            }
        }
    }

    IEnumerator PauseActivation()
    {
        // The pause menu travels a quarter of the screen in 0.7 s, for example 480 px at about 686
        // px/s at 1920 px. Timing uses real time because Puase sets Time.timeScale to 0.
        float distance = 0.25f * Screen.width;
        float time = 0.7f;
        float speed = distance / time;

        savedTime = Time.realtimeSinceStartup;

        int counted = 0;

        if (endGame)
        {
            // Waits frame by frame until FollowCam reports the winner's fortress in view, then
            // runs the score tally.
            GameObject gObj = leftWin ? GameObject.FindGameObjectWithTag("fortress1") : GameObject.FindGameObjectWithTag("fortress2");

            while (!FollowCam.S.SeeEnd(gObj))
                yield return 0;

            endGamePreparation();
        }

        bool one = false;
        bool two = false;
        bool tree = false;
        bool counting = false;

        while (true)
        {
            yield return 0;
            // Real seconds since the previous frame; both the menu slide and the score counting
            // scale by it.
            double deltaTime = Time.realtimeSinceStartup - savedTime;
            float distOffset = (float)deltaTime * speed;
            savedTime = Time.realtimeSinceStartup;
            if (endGame)
            {
                if (leftWin)
                {
                    // The step per frame is score/2.6 times the frame time, so the count takes
                    // about 2.6 s. For example, 26000 with a 0.02 s frame gives 200 per frame; the
                    // int cast truncates.
                    int incScoreValue = (int)(TargetDamage.score / 2.6f * deltaTime);
                    if (TargetDamage.score > counted && !done)
                    {
                        counted += incScoreValue;
                        MissionScore.text = counted.ToString();
                        if (!counting)
                        {
                            sound.PlaySound(SoundType.ScoreCounting);
                            counting = true;
                        }
                        // Once the count reaches or passes the score, the exact score is shown and
                        // done stops further changes.
                        if (TargetDamage.score <= counted)
                        {
                            done = true;
                            MissionScore.text = (TargetDamage.score).ToString();
                        }
                    }
                }
                else
                {
                    int incScoreValue = (int)(TargetDamage.score2 / 2.6f * deltaTime);
                    if (TargetDamage.score2 > counted && !done)
                    {
                        counted += incScoreValue;
                        MissionScore.text = counted.ToString();
                        if (!counting)
                        {
                            sound.PlaySound(SoundType.ScoreCounting);
                            counting = true;
                        }
                        if (TargetDamage.score2 <= counted)
                        {
                            done = true;
                            MissionScore.text = (TargetDamage.score2).ToString();
                        }
                    }
                }
                // Only single-player shows stars. In the end-game branch this loop has no break,
                // so it keeps running every frame until this object goes away.
                if (!TargetDamage.SecondPlayer)
                {
                    if (counted > FirstStarCost)
                    {
                        // Child 1 is switched on and grows by 0.15 per frame until its x scale
                        // reaches 1 (seven frames from 0). Then it is hidden, the big sprite and
                        // shine are shown, and the sound plays once.
                        leftStar.transform.GetChild(1).gameObject.SetActive(true);
                        RectTransform starRect = leftStar.transform.GetChild(1).GetComponent<RectTransform>();
                        if (starRect.localScale.x < 1f)
                        {
                            starRect.localScale = new Vector3(starRect.localScale.x + 0.15f, starRect.localScale.y + 0.15f);
                        }
                        else
                        {
                            leftStar.transform.GetChild(1).GetComponent<Image>().enabled = false;
                            // The left star is mirrored horizontally by its -1 x scale.
                            leftStar.GetComponent<RectTransform>().localScale = new Vector3(-1, 1);
                            leftStar.GetComponent<Image>().sprite = LeftBigStar;
                            ShineLeft.SetActive(true);
                            if (!one)
                            {
                                sound.PlaySound(SoundType.StarAppear);
                                one = true;
                            }
                        }
                    }
                    if (counted > SecondStarCost)
                    {
                        centerStar.transform.GetChild(1).gameObject.SetActive(true);
                        RectTransform starRect = centerStar.transform.GetChild(1).GetComponent<RectTransform>();
                        if (starRect.localScale.x < 1f)
                        {
                            starRect.localScale = new Vector3(starRect.localScale.x + 0.15f, starRect.localScale.y + 0.15f);
                        }

                        else
                        {
                            centerStar.transform.GetChild(1).GetComponent<Image>().enabled = false;
                            centerStar.GetComponent<Image>().sprite = CenterBigStar;
                            CenterShine.SetActive(true);
                            if (!two)
                            {
                                sound.PlaySound(SoundType.StarAppear);
                                two = true;
                            }
                        }
                    }
                    if (counted > ThirdStarCost)
                    {
                        RightStar.transform.GetChild(1).gameObject.SetActive(true);
                        RectTransform starRect = RightStar.transform.GetChild(1).GetComponent<RectTransform>();
                        if (starRect.localScale.x < 1f)
                        {
                            starRect.localScale = new Vector3(starRect.localScale.x + 0.15f, starRect.localScale.y + 0.15f);
                        }
                        else
                        {
                            RightStar.transform.GetChild(1).GetComponent<Image>().enabled = false;
                            RightStar.GetComponent<Image>().sprite = RightBigStar;
                            RightShine.SetActive(true);
                            if (!tree)
                            {
                                sound.PlaySound(SoundType.StarAppear);
                                tree = true;
                            }
                        }
                    }
                }
            }
            else
            {
                // play true slides the menu right by distOffset each frame until offsetMax.x
                // reaches 0, then snaps to 0 and stops. Otherwise it slides left back to the
                // stored hidden offsets.
                if (play)
                {
                    if ((rect.offsetMax.x + distOffset) < 0)
                    {
                        rect.offsetMax = new Vector2(rect.offsetMax.x + (distOffset), 0);
                        rect.offsetMin = new Vector2(rect.offsetMin.x + (distOffset), 0);
                    }
                    else
                    {
                        rect.offsetMax = new Vector2(0, 0);
                        rect.offsetMin = new Vector2(0, 0);
                        break;
                    }
                }
                else
                {
                    if ((rect.offsetMax.x - distOffset) > offsetMax.x)
                    {
                        rect.offsetMax = new Vector2(rect.offsetMax.x - (distOffset), 0);
                        rect.offsetMin = new Vector2(rect.offsetMin.x - (distOffset), 0);
                    }
                    else
                    {
                        rect.offsetMax = offsetMax;
                        rect.offsetMin = offsetMin;
                        break;
                    }
                }
            }
        }
    }

    public static void SetMute()
    {
        // Writes 1 for muted and 0 for unmuted, the values Start reads back.
        if (mute)
        {
            PlayerPrefs.SetInt(muteName, 1);
        }
        else
        {
            PlayerPrefs.SetInt(muteName, 0);
        }
    }

    public void Mute()
    {
        // Toggles the static flag, persists it, then updates the icon and volume if there is
        // background music.
        mute = !mute;
        SetMute();

        if (mute)
        {
            Sound.sprite = SoundOn;
            if (myAudio != null)
            {
                myAudio.volume = 0;
            }
        }
        else
        {
            Sound.sprite = SoundOff;
            if (myAudio != null)
            {
                myAudio.volume = 0.03f;
            }
        }
    }

    static void SetGraph()
    {
        if (lowGraphic)
        {
            PlayerPrefs.SetInt(Graph, 1);
        }
        else
        {
            PlayerPrefs.SetInt(Graph, 0);
        }
    }

    public void GraphicSettings()
    {
        // Toggles low graphics, persists it as 1 or 0 and swaps the icon; Start reads the same
        // key.
        lowGraphic = !lowGraphic;

        SetGraph();

        if (lowGraphic)
        {
            Graphic.sprite = GraffOff;
        }
        else
        {
            Graphic.sprite = GraffOn;
        }
    }

    public void Puase()
    {
        // Ignored once the game has ended. PauseActivation starts before the flag is applied, and
        // slides the menu in or out depending on play.
        if (!endGame)
        {
            play = !play;
            StartCoroutine(PauseActivation());
            if (play)
            {
                // timeScale 0 freezes the scaled-time coroutines in this class, while
                // PauseActivation keeps running on real time. Pause also hides the OnGUI score and
                // blocks the spell toggles.
                Time.timeScale = 0;
                savedTime = Time.realtimeSinceStartup;
                shadow.SetActive(true);
                tool.sprite = PauseOn;
                Singleton.instance.Pause = true;
                if (myAudio != null)
                {
                    myAudio.Pause();
                }
            }
            else
            {
                Time.timeScale = 1;
                shadow.SetActive(false);
                tool.sprite = PauseOff;
                Singleton.instance.Pause = false;
                if (myAudio != null)
                {
                    myAudio.Play();
                }
            }
        }
    }
}
