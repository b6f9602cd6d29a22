using UnityEngine;
using System.Collections.Generic;

//This class launches the selected level in the world map
public class LodeLevelNum : MonoBehaviour {
    public static List<GameObject> NotMyCastles = new List<GameObject>(); //This list bring back information to Command class while distributing castles from computer
    //In the biggining of the level

    private SpriteRenderer sp;
    /// <summary>
    /// Static, so a press on any castle blocks every other castle until the scene changes. Start
    /// resets it for each new map scene.
    /// </summary>
    private static bool loading = false;
    public GameObject[] Stars;
    public Sprite[] StarSprites;
    public Sprite Conquered;
    private bool opened = true;
    public int level;
    public GameObject Roud; //See Commandos and LineCNTRL classes
    public GameObject Roud2;

    public bool Multy; //Mark specifity of palyer multy scene without difficulties in gameplay representation.

    public static bool NotLoad; // Variable that can to stop (freeze) load of scene after touch


    void Awake()
    {
        NotMyCastles.Clear(); //Always clear the list on beginning
    }

    void Start () {
        

            loading = false; //Level preload is not going yet. Variable awras use to prevent loading several levels at one time
        NotLoad = false; //No freeze now. NotLoad is using static in all another classes so they can grasp level loading in gameviev.
        sp = GetComponent<SpriteRenderer>();
        // Stars show only when the previous castle is owned, or on level 1. A multiplayer castle
        // shows them only on level 1.
        if ((!Multy&&SaveRecords.GetCastelOwner(level - 1) != 0)||level == 1) //Show number of stars if castle owning the player
        {
            for (int i = 0; i < Stars.Length; i++)
            {
                Stars[i].SetActive(true);
            }

            // Counts of 1, 2 and 3 light StarSprites 0 to 2. Any count above 3 looks the same as
            // 3, and Stars and StarSprites need three entries.
            if (SaveRecords.GetStars(level) > 0)
            {
                Stars[0].GetComponent<SpriteRenderer>().sprite = StarSprites[0];

                if (SaveRecords.GetStars(level) > 1)
                {
                    Stars[1].GetComponent<SpriteRenderer>().sprite = StarSprites[1];
                    if (SaveRecords.GetStars(level) > 2)
                    {
                        Stars[2].GetComponent<SpriteRenderer>().sprite = StarSprites[2];
                    }
                }
            }
        }

        if (!Multy)
        {
            // A castle stays grey and locked while the previous level's score is 0.
            if (SaveRecords.GetScore(level - 1) == 0)
            {
                sp.color = new Color(0.7f, 0.7f, 0.7f);
                opened = false;
            }

            if (SaveRecords.GetCastelOwner(level) != 0)
            {
                sp.sprite = Conquered;
                for (int i = 0; i < Roud.transform.childCount; i++)
                {
                    Roud.transform.GetChild(i).gameObject.SetActive(true);
                }
            }
            else
            {
                // Level 1 is never added, even when it is not owned.
                if (level != 1)
                    NotMyCastles.Add(gameObject);
            }
        }
        // Level 1 is always open, which overrides the lock set above.
        if(level==1)
        {
            opened = true;
            sp.color = new Color(1f, 1f, 1f);
        }
       }


    void OnMouseDown()
    {

        if (opened && !loading)
            sp.color = new Color(0.7f, 0.7f, 0.7f); //Darker color of castle means the button is pressing
        
    }

    void OnMouseUp()
    {
        // Only opened castles get their colour back, so a locked castle keeps its grey.
        if (!loading && opened)
            sp.color = new Color(1, 1, 1);

    }



    void OnMouseOver()
    {
        // Loading fires on release over this collider, not on press. NotLoad blocks every castle
        // at once.
        if (!NotLoad && Input.GetMouseButtonUp(0))
        {

            // The multiplayer path ignores opened. loading turns true inside MultyWalking before
            // StartCoroutine returns, because a coroutine runs up to its first yield at once.
            if (!loading&&Multy) //Special situation for multyplaer becouse the object is diffrent than at the first arena
            {
                // The scene load starts at once and runs alongside the road animation.
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(level);
                for (int i = 0; i < Roud.transform.childCount; i++)
                {
                    Roud.transform.GetChild(i).gameObject.SetActive(false);
                }
                for (int i = 0; i < Roud2.transform.childCount; i++)
                {
                    Roud2.transform.GetChild(i).gameObject.SetActive(false);
                }
                StopAllCoroutines();
                StartCoroutine(MultyWalking());
                var img = GameObject.Find("GUIobg").GetComponent<MainManue>().LoadingImg;
                // Places the loading image 10% in from the right and bottom edges, e.g. 1920x1080
                // gives (1728, 108). Screen.width / 10 is integer division.
                Vector3 screenPosition = new Vector3(Screen.width - Screen.width / 10, Screen.height / 10);
                Vector3 worldPosition = Camera.main.ScreenToWorldPoint(screenPosition);
                img.transform.position = new Vector3(worldPosition.x, worldPosition.y, 10);
                img.SetActive(true);

            }
            if (!loading&&!Multy)
            {
                

                if (level != 1)
                {
                    if (opened) //The strategy for the course of history permitted player to pass only open levels
                    {
                        for (int i = 0; i < Roud.transform.childCount; i++)
                        {
                            Roud.transform.GetChild(i).gameObject.SetActive(false);
                        }
                        StopAllCoroutines();
                        // loading is set inside Walking before its first yield, so a second
                        // release is already blocked.
                        StartCoroutine(Walking()); //Launches coroutine in class which switches light on. castle by castle, and the launches the scene
                        var img = GameObject.Find("GUIobg").GetComponent<MainManue>().LoadingImg;
                        Vector3 screenPosition = new Vector3(Screen.width - Screen.width / 10, Screen.height / 10);
                        Vector3 worldPosition = Camera.main.ScreenToWorldPoint(screenPosition);
                        img.transform.position = new Vector3(worldPosition.x, worldPosition.y, 10);
                        img.SetActive(true);
                    }
                }
                else
                {
                    // Level 1 has no road to light, so it loads directly.
                    FollowCam.S.FreeseCamera = true;
                    loading = true;
                    var img = GameObject.Find("GUIobg").GetComponent<MainManue>().LoadingImg;
                    Vector3 screenPosition = new Vector3(Screen.width - Screen.width / 10, Screen.height / 10);
                    Vector3 worldPosition = Camera.main.ScreenToWorldPoint(screenPosition);
                    img.transform.position = new Vector3(worldPosition.x, worldPosition.y, 10);
                    img.SetActive(true);
                    UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(level);
                }

            }
        }
    }

    /// <summary>
    /// Lights the Roud children in order, one per frame, and starts the load right after the last
    /// one. Roud must have at least one child.
    /// </summary>
    System.Collections.IEnumerator Walking() //Launches animation of light changing castellis by castellis
    {
        FollowCam.S.FreeseCamera = true;
        int i = 0;
        loading = true;
        while (true)
        {
            Roud.transform.GetChild(i).gameObject.SetActive(true);
            i++;
            if (i == Roud.transform.childCount)
            {
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(level);
                break;
            }
            yield return new WaitForSeconds(0f);

        }
    }
    /// <summary>
    /// Lights both roads from their last child back to the first, one child of each per frame. It
    /// stops once the longer road is done and does not load the scene itself.
    /// </summary>
    System.Collections.IEnumerator MultyWalking()
    {
        FollowCam.S.FreeseCamera = true;
        int i = Roud.transform.childCount;
        int ii = Roud2.transform.childCount;

        // A positive value means Roud is longer; on zero or a negative value, the loop ends when
        // Roud2 runs out.
        int whoLarger = i - ii;
        loading = true;
        while (true)
        {

                if (i > 0)
                {
                    Roud.transform.GetChild(i - 1).gameObject.SetActive(true);
                    i--;
                }
                if (ii > 0)
                {
                    Roud2.transform.GetChild(ii - 1).gameObject.SetActive(true);
                    ii--;
                }
            if (whoLarger > 0)
            {
                if (i <= 0)
                {
                    break;
                }
            }
            else {
                if (ii <= 0)
                {
                    break;
                }
            }
            yield return new WaitForSeconds(0f);

        }
    }
}
