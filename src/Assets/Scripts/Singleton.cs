/*
 * Holds scene-wide game state behind one static instance: the pause, stop and flight flags, whose
 * turn it is, and the two catapult objects. It also keeps the rigidbodies of every object tagged
 * castle1 or castle2, found once in Awake. Awake gathers those references, publishes the instance
 * and starts on the left side's turn, applying the matching physics split through PhythicManager.
 * ShowScore spawns a floating score label on the Canvas. Other scripts read the shared flags and
 * call these helpers through Singleton.instance.
 */
using UnityEngine;
using UnityEngine.UI;
public class Singleton : MonoBehaviour
{
    static Singleton _instance;
    GameObject can;
    public GameObject scoreViev;
    GameObject clone;
    Rigidbody2D[] castel1;
    Rigidbody2D[] castel2;
    GameObject _catapultTransform1;
    GameObject _catapultTransform2;

    public bool _Pause;
    public bool _StopGame;
    public bool _flyNotFly;
    public bool _leftToShot;
    public bool catapultOnFire;

    //sound
    public bool discharge;
    /// <summary>
    /// Null until this component's Awake has run. A later Awake on another instance replaces the
    /// value.
    /// </summary>
    public static Singleton instance
    {
        get
        {
            return _instance;
        }

        private set
        {
            _instance = value;
        }
    }

    /// <summary>
    /// True returns the castle1 bodies and false the castle2 bodies, using the arrays captured in
    /// Awake.
    /// </summary>
    public Rigidbody2D[] GetCastelRigidbodies(bool leftFlag)
    {
        return leftFlag ? castel1 : castel2;
    }
    /// <summary>
    /// Returns the first touch in screen pixels, or (0,0) when there is no touch, so a touch
    /// exactly at the origin looks the same as no touch.
    /// </summary>
    public static Vector2 TouchZeroPosition()
    {
        if (Input.touchCount > 0)
        {
            return Input.GetTouch(0).position;
        }
        return Vector2.zero;
    }
    //управление физикой башен (есть разница при стрельбе)
    public void PhythicManager(bool left)
    {
        // With left true, castle2 bodies become kinematic and stop reacting to forces, while
        // castle1 bodies are simulated; false swaps the two. Entries for objects destroyed since
        // Awake compare equal to null and are skipped.
        Rigidbody2D[] rigidbodies1 = left ? castel2 : castel1;
        Rigidbody2D[] rigidbodies2 = left ? castel1 : castel2;

        for (int i = 0; i < rigidbodies1.Length; i++)
        {
            if (rigidbodies1[i] != null)
            {

                rigidbodies1[i].isKinematic = true;
            }
        }

        for (int i = 0; i < rigidbodies2.Length; i++)
        {
            if (rigidbodies2[i] != null)
            {
                rigidbodies2[i].isKinematic = false;
            }
        }
    }
    public void ShowScore(Vector3 worldPos, int score)
    {
        // Negative scores show nothing; zero still produces a "0" label.
        if (score >= 0)
        {
          
            // Spawns the label prefab at the screen-pixel position of worldPos; the prefab must
            // carry both Text and SceneScore.
            clone = Instantiate(scoreViev, Camera.main.WorldToScreenPoint(worldPos), Quaternion.identity);

            Text text = clone.GetComponent<Text>();

            // Font size is one-fiftieth of the screen width, capped at 40: 1920 pixels gives 38,
            // and 2560 gives 51, which is cut to 40.
            text.fontSize = Screen.width / 50;

            if (text.fontSize >= 40)
            {
                text.fontSize = 40;
            }

            text.text = score.ToString();

            SceneScore cScore = clone.GetComponent<SceneScore>();

            cScore.Score = score;

            // Needs the Canvas found in Awake; the label has to sit under it to be drawn as UI.
            clone.transform.SetParent(can.transform);

            cScore.worldPos = worldPos;
        }
    }
    public GameObject CatapultTransform1
    {
        get { return _catapultTransform1; }
    }

    public GameObject CatapultTransform2
    {
        get { return _catapultTransform2; }
    }
    void Awake()
    {
        _catapultTransform1 = GameObject.Find("CatapultTransform1");
        _catapultTransform2 = GameObject.Find("CatapultTransform2");

        GameObject[] a = GameObject.FindGameObjectsWithTag("castle1");

        castel1 = new Rigidbody2D[a.Length];

        for (int i = 0; i < a.Length; ++i)
        {
            castel1[i] = a[i].GetComponent<Rigidbody2D>();
        }

        GameObject[] b = GameObject.FindGameObjectsWithTag("castle2");

        castel2 = new Rigidbody2D[b.Length];

        for (int i = 0; i < b.Length; ++i)
        {
            castel2[i] = b[i].GetComponent<Rigidbody2D>();
        }

        can = GameObject.Find("Canvas");

        // Scripts that read instance before this line has run get null.
        _instance = this;

        // The left side always shoots first. The leftToShot setter never touches physics, so
        // PhythicManager is called explicitly here.
        leftToShot = true;
        PhythicManager(leftToShot);

    }
    public bool Pause
    {
        get { return _Pause; }
        set { _Pause = value; }
    }
    public bool StopGame
    {
        get { return _StopGame; }
        set { _StopGame = value; } }
    public bool flyNotFly
    {
        get { return _flyNotFly; }
        set { _flyNotFly = value; }
    }

    public bool leftToShot
    {
        get { return _leftToShot; }
        set
        {
            // Only stores the new turn. It does not call PhythicManager, so whoever switches turns
            // must also update the castle physics.
            if (_leftToShot != value)
            {
                _leftToShot = value;
            }
        }
    }

}
