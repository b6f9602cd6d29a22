using UnityEngine;
using UnityEngine.SceneManagement;

//Class warms the player about interactive items in gameplay
public class Instruct : MonoBehaviour {
    private Animator anim;
    private Animator boomAnim;
    private LineRendererViev lines;
    public int type;
    //Mark type of representing instruction in inspector

    void Awake()
    {
        // A seen instruction removes itself at once, and none of the pause state below is set.
        if (SaveRecords.SeenInstruct(type)) //See SaveRecords class to check if this instruction was sended as already seen
        {
            // "Button (2)" must still be active, because GameObject.Find returns only active
            // objects.
            GameObject.Find("Button (2)").SetActive(false);
            Destroy(gameObject);
        }
        else
        {
            GameObject mCam = GameObject.Find("Main Camera");
            FollowCam fl = mCam.GetComponent<FollowCam>();
            fl.InstractOn = true;
            // Set in Awake so both flags already hold before any Update runs.
            Singleton.instance.Pause = true; //All game mechanics like movements of catas are frosen
            Singleton.instance.flyNotFly = true; //Catas can't be fired
        }
    }

    void Start()
    {
        FollowCam.S.EndGame = true; //Using end game mode for iniciate start game option sading. It keeping the whole enviroment the same, allowing to play the strategy and choose the level
        Gui.Instance.endGame = true;
        lines = GetComponentInChildren<LineRendererViev>();
        anim = GetComponent<Animator>(); //Animator - is the major animation tool in this game.
                                         //Most of the complicated work in this class was made with help of animator to map awesome events like holo creations
                                         //or cannon shooting in Unity.

        if (type == 2) //Class plays on both arenas. The same source and two types of instruction. Type 2 is represented to awers the player about dangeros artillary shots
        //on the first arena. The animation of castle explosion was already implemented into the level. So we just need to call it.
            boomAnim = GameObject.Find("CannonInstructAnim").GetComponent<Animator>();

        anim.SetInteger("selectInstruct", type); //Type here is an animator integer property. It mark the instruction which should appear.
                                                //The animator was built before so that when the type is equal to instruction at the scene is equal to this type
                                                //all of the animation runs.
        SaveRecords.OffInstruct(type); //This record will be automaticly saved to the data, the next time when you try the same
                                        // type of the instruction it will be skipped.
    }

    /// <summary>
    /// Undoes what Awake and Start set: flyNotFly, Pause, EndGame and endGame.
    /// </summary>
    public void Destroy() //Function delete the instruction game object
    {
        Singleton.instance.flyNotFly = false;

        GameObject.Find("Button (2)").SetActive(false);
        FollowCam.S.EndGame = false;
        // Build index 1 gets FirstViev(true) and every other scene gets false.
        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            FollowCam.S.FirstViev(true);
        }
        else
        {
            FollowCam.S.FirstViev(false);
        }
        Singleton.instance.Pause = false;

        // Needs an object named "Asteroid" with ProjectileDragging in the scene.
        ProjectileDragging pD = GameObject.Find("Asteroid").GetComponent<ProjectileDragging>();
        pD.catapultLineBack.enabled = true;
        pD.catapultLineFront.enabled = true;

        Gui.Instance.endGame = false;
        // With one argument this resolves to Object.Destroy, not to this method, so there is no
        // recursion.
        Destroy(gameObject);
    }

    public void DestroyLines() //Function talls LineRenderer clsss, so it knew when to destroy presicly the direction line.
        //It's bit out of architecture, but by the time line renderer only accepted destroyng aimed line. Other methods brought only issues to plaing
    {
        // lines comes from GetComponentInChildren in Start and needs a LineRendererViev on this
        // object or a child.
        lines.DestroyLines();
    }
    public void RendererSetup() //The same as previous
    {
        lines.ActiveLInes();
    }

    public void CannonAnimation() //Function calls the animation of castle explosion only for the instructin mood, not for original gameplay
    {
        boomAnim.SetBool("boom", true);
    }
    public void AnimOff() //The same
    {
        boomAnim.SetBool("boom", false);
    }
}
