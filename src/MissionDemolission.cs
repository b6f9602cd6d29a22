/*
 * Runs the level loop. Start builds the first castle prefab, and Update watches Goal.goalMet; when
 * it is set, NextLevel runs two seconds later and builds the next castle, wrapping to the first
 * after the last. Camera framing is chosen by name: Switchview points FollowCam at the Player,
 * Castle or ViewBoth object, and an on-screen button cycles through Slingshot, Castle and Both.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionDemolission : MonoBehaviour
{
    /// <summary>
    /// Static Switchview reads this instance, so it must not be called before Start has assigned
    /// it.
    /// </summary>
    public static MissionDemolission S;
    public GameObject[] castles;
    public Text gtlevel;
    public Text gtScore;

    public Vector3 castlePos;

    // This keeps track of the current level number.
    public int level;
    public int levelMax;

    public int shotsTaken;
    public GameObject castle;
    public GameMode mode;

    public string showing = "Slingshot";

    // Use this for initialization

    void Start()
    {
        S = this;
        level = 0;
        levelMax = castles.Length;
     
        StartLevel();
    }
    /// <summary>
    /// Clears goalMet before mode returns to playing, so a flag left from the previous level cannot
    /// end the new one at once.
    /// </summary>
    void StartLevel()
    {
        // Destroy the old castle if one exists
        if (castle != null)
        {
            Destroy(castle);
        }
        // Instantiate the castle
        castle = Instantiate(castles[level]);
        castle.transform.position = castlePos;

        shotsTaken = 0;

        Switchview("Both");

        Goal.goalMet = false;
        ShowGT();
        mode = GameMode.playing;
        
    }

    void ShowGT()
    {
        gtlevel.text = "Level  " + (level + 1);
        gtScore.text = "Shots Taken   " + shotsTaken;
    }

    // Update is called once per frame

    void Update()
    {
        ShowGT();

        // Check for level end
        if (mode == GameMode.playing && Goal.goalMet)
        {
            mode = GameMode.levelEnd;
            // Zoom Out
            Switchview("Both");
            // Start the next level in 2 seconds
            Invoke("NextLevel", 2.0f);
        }
    }

    void NextLevel()
    {
        level++;
        // For example, with three castles, level 2 becomes 3, which equals levelMax, so play
        // returns to level 0.
        if (level == levelMax)
        {
            level = 0;
        }
        StartLevel();
    }

    void OnGUI()
    {
        // A 100-by-24 px button centred horizontally, 10 px from the top.
        Rect buttonRect = new Rect((Screen.width / 2) - 50, 10, 100, 24);

        switch (showing)
        {
            case "Slingshot":
                if (GUI.Button(buttonRect, "Show Castle"))
                {
                    Switchview("Castle");
                }
                break;
            case "Castle":
                if (GUI.Button(buttonRect, "Show Both"))
                {
                    Switchview("Both");
                }
                break;
            case "Both":
                if (GUI.Button(buttonRect, "Show Slingshot"))
                {
                    Switchview("Slingshot");
                }
                break;
        }
    }

    /// <summary>
    /// An unrecognised name updates showing but leaves the camera target unchanged.
    /// </summary>
    public static void Switchview(string eView)
    {
        S.showing = eView;
        switch (S.showing)
        {
            case "Slingshot":
                FollowCam.S.setPoi("15", GameObject.Find("Player"));
                break;
            case "Castle":
                FollowCam.S.setPoi("16", GameObject.Find("Castle"));
                break;
            case "Both":
                FollowCam.S.setPoi("17", GameObject.Find("ViewBoth"));
                break;
        }
    }

    public static void ShotFired()
    {
    }
}
