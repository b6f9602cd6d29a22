/*
 * Drives a slingshot projectile: Start ties a SpringJoint2D to the catapult body held by Singleton
 * and anchors two LineRenderers as the band, OnMouseDown and Dragging hold the object within
 * maxStretch of the catapult, and OnMouseUp launches it and flips Singleton.flyNotFly. In flight,
 * Update frees it from the spring once it slows, Painting drops trail marks, and with spell on and
 * mana left a release at speed 10 or more splits it into clones. State is shared through statics
 * (aimingMode, spell, sight, mana, pooff) and Singleton flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProjectileDragging : MonoBehaviour
{
    public static bool aimingMode;

	public float maxStretch = 3f;
    public GameObject magikPuff;
    public LineRenderer catapultLineFront;
    public LineRenderer catapultLineBack;
    private SpringJoint2D spring;
    private Transform catapult;
    private Ray rayToMouse;
    public static bool spell;
    private Ray leftCatapultToProjectile;
    /// <summary>
    /// Squared limit so Dragging can compare against sqrMagnitude without a square root.
    /// </summary>
    private float maxStretchSqr;
    /// <summary>
    /// Collider's real radius saved in Start, which then widens the collider to an 8.8 trigger;
    /// OnMouseUp restores it.
    /// </summary>
    private float circleRadius;
    private bool clickedOn;
    /// <summary>
    /// Speed of the previous frame, compared after release to spot the first slowdown.
    /// </summary>
    private Vector2 prevVelocity;
    public AudioClip[] clips;
    /// <summary>
    /// Copied from the Mana component in Start and read to decide sprites and whether a split is
    /// allowed.
    /// </summary>
    public static int mana;
    public bool asteroidLounch;
    public bool asteroidLoaded = true; 
	public static bool sight;
    public GameObject astClone;
    /// <summary>
    /// Set after a split so later releases in the same flight don't split again; Dragging clears
    /// it.
    /// </summary>
    private static bool pooff;
    private Animator anim;
    private Vector2 launchPos;
    /// <summary>
    /// Seconds until the idle "boring" trigger; reset to 23 when it fires and to 3 while dragging.
    /// </summary>
    private float maghishenFannyMoments = 23f;
    /// <summary>
    /// Countdown in seconds to the next trail mark spawned by Painting.
    /// </summary>
    private float dely = 0.1f;
    private bool stretchSoundPlayed;
    private Gui buttons;
    private Resetter reset;
    private SoundManager sound;
    private AudioSource myAudio;
    public Sprite Onsp;
    public Sprite Offsp;
    public Sprite OffSimpleSp;
    private Image tool;
    private GameObject centerLounch;
    private DrawRenderer draw;
    private Mana manaDecres;
    private GameObject cataFront;
    private ColorScript crystal;
    private CircleCollider2D circle;
    private GameObject staff;
    private Rigidbody2D storedRigidbody;
    /// <summary>
    /// Makes the band lines get disabled just once after the spring is gone.
    /// </summary>
    private bool done;
    private bool superSpell = false;

    public GameObject[] point;
    public bool inFire = false;
    private bool triggerOn;

    /// <summary>
    /// Index into point, wrapping to 0 so the mark prefabs are used in turn.
    /// </summary>
    private int markCounter = 0;
    
    public SpringJoint2D getSpring()
    {
        return spring;
    }

	/// <summary>
	/// Order matters: connectedBody must be set before catapult is read from it and the rays are
	/// built from it, and the line renderers must be fetched before LineRendererSetup uses them.
	/// </summary>
	void Start()
	{

        storedRigidbody = GetComponent<Rigidbody2D>();
        spring = GetComponent<SpringJoint2D>();
		cataFront = GameObject.FindGameObjectWithTag("cataFront");
       centerLounch = Singleton.instance.CatapultTransform1;
        spring.connectedBody = centerLounch.GetComponent<Rigidbody2D>();
		
		catapultLineBack = cataFront.GetComponent<LineRenderer>();
		catapultLineFront = cataFront.transform.GetChild(0).GetComponent<LineRenderer>();
		
	
        LineRendererSetup();

        catapult = spring.connectedBody.transform;
		rayToMouse = new Ray(catapult.position, Vector3.zero);
		leftCatapultToProjectile = new Ray(catapultLineFront.transform.position, Vector3.zero);

		maxStretchSqr = maxStretch * maxStretch;

		circle = GetComponent<Collider2D>() as CircleCollider2D;
		circleRadius = circle.radius;
		circle.isTrigger = true;
		circle.radius = 8.8f;
        launchPos = Singleton.instance.CatapultTransform1.transform.position;
        anim = GameObject.Find("Magician").GetComponent<Animator>();
        anim.SetTrigger("Magician");
        sound = SoundManager.Instance;
        spell = false;
	buttons = Gui.Instance;
        reset = Resetter.Instance;
        myAudio = GetComponent<AudioSource>();
        draw = Camera.main.GetComponent<DrawRenderer>();
        manaDecres = GameObject.Find("CatapultFrontSprite").GetComponent<Mana>();
        mana = manaDecres.mana;
        anim.SetBool("superPower", false);
       staff = GameObject.Find("Crystal");
        crystal = staff.GetComponent<ColorScript>();
        tool = GameObject.Find("Button").GetComponent<Image>();
        if (mana > 0)
        {
            tool.sprite = Offsp;
        }
        else
        {
            tool.sprite = OffSimpleSp;
        }
    }
    /// <summary>
    /// Does nothing when the "mute" pref is 1; num indexes clips, used here as 0 for stretch, 1 for
    /// release and 2 for the split.
    /// </summary>
    void PlaySound(int num)
    {
        if (PlayerPrefs.GetInt("mute") == 1)
        {
            return;
        }

        myAudio.clip = clips[num];
        myAudio.Play();
    }

    /// <summary>
    /// Only the first touch is checked; true just on the frame it ends or is cancelled.
    /// </summary>
    bool OnTouchUp()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            return touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;

        }
        return false;
    }
    
    /// <summary>
    /// On pause it returns before any timer or physics check, so countdowns freeze too.
    /// </summary>
    void Update()
	{
        if (Singleton.instance.Pause)
            return;

        // A projectile still on the spring and never launched removes itself while flyNotFly is
        // true, raising the discharge flags on Singleton and Resetter.
        if (spring !=null && gameObject!= null && Singleton.instance.flyNotFly == true && asteroidLoaded == true)
        {
            Singleton.instance.discharge = true;
            reset.Discharge = true;
            Destroy(spring);
            catapultLineFront.enabled = false;
            catapultLineBack.enabled = false;
            Destroy(gameObject);
        }
        // Keeps counting down even when not flying, so the first mark after launch can spawn at
        // once.
        dely -= Time.deltaTime;

        if (Singleton.instance.flyNotFly == false)
        {
            inFire = false;
        }

        if (Singleton.instance.flyNotFly == true)
        {
        if (mana > 0)
        {
            tool.sprite = Offsp;
        }
        else
        {
            tool.sprite = OffSimpleSp;
        }
        }

        if (Singleton.instance.flyNotFly == true)
        {
            Painting();
        }

        maghishenFannyMoments -= Time.deltaTime;

        if (maghishenFannyMoments <= 0f)
        {
            anim.SetTrigger("boring");
            maghishenFannyMoments = 23f;
        }
        else
        {
            anim.SetBool("fanny", true);
        }

        // superSpell makes the sprite, animation and sound fire once per activation; the else
        // branch clears it when spell goes false.
        if(ProjectileDragging.spell == true)
        {
            if (mana > 0 && superSpell == false)
            {
                tool.sprite = Onsp;
                anim.SetBool("superPower", true);
                sound.PlaySound(SoundType.SuperSpell);
                superSpell = true;
            }
        if(pooff == false)
            {
            if (OnTouchUp() || Input.GetMouseButtonUp(0))
            {
                // A null spring means the body has been launched and freed. Two clones spawn 3.5
                // units above and below; the upper gets the current velocity plus 5 upward, the
                // lower minus 5, but only while y is at least -6, otherwise it keeps its prefab
                // velocity.
                if (spring == null && mana > 0)
                {
                    Vector2 fastMove = storedRigidbody.velocity;
                    if (fastMove.magnitude >= 10)
                    {
                        Vector3 copy = gameObject.transform.position;
                        GameObject clone1 = Instantiate(astClone, new Vector3(copy.x, copy.y + 3.5f, copy.z), Quaternion.identity);
                        GameObject clone2 = Instantiate(astClone, new Vector3(copy.x, copy.y - 3.5f, copy.z), Quaternion.identity);
                        Instantiate(magikPuff, copy, transform.rotation);
                        PlaySound(2);
                        Vector2 changeBy2 = new Vector2(0, 5);

                        Rigidbody2D CloneRig = clone1.GetComponent<Rigidbody2D>();
                        CloneRig.velocity = fastMove + changeBy2;
                        CloneRig.angularVelocity = -3000;
                        if (gameObject.transform.position.y >= -6f)
                        {
                            Vector2 changeBy3 = new Vector2(0, -5);
                            Rigidbody2D CloneRig2 = clone2.GetComponent<Rigidbody2D>();
                            CloneRig2.velocity = fastMove + changeBy3;
                            CloneRig2.angularVelocity = -3000;
                        }
                        pooff = true;
                        manaDecres.ManaDecreser();
                        FollowCam.S.setPoi("23", gameObject);

                    }

                  

                }
            }
            }
        }
        else
        {
            if (mana > 0)
            {
                tool.sprite = Offsp;
            }
            else
            {
                tool.sprite = OffSimpleSp;
            }
            anim.SetBool("superPower", false);
            superSpell = false;
            
        }

        if (clickedOn)
        {
            Dragging();
        }

        // Once the released, non-kinematic body moves slower than last frame, the spring is
        // destroyed so it no longer acts on the projectile.
        if (spring != null)
        {
            if (!storedRigidbody.isKinematic && prevVelocity.sqrMagnitude > storedRigidbody.velocity.sqrMagnitude)
            {
                Destroy(spring);
            }

        // Not sampled while dragging, so the drag itself can't trigger the slowdown check.
        if (!clickedOn)
            {
                prevVelocity = storedRigidbody.velocity;
            }

        LineRendererUpdate();
        }
        else
        {
            if (!done)
            {
                done = true;
                catapultLineFront.enabled = false;

                catapultLineBack.enabled = false;
            }
        }
    }

    /// <summary>
    /// Fixes each band's start point at its own anchor; front draws above back within the Midground
    /// layer.
    /// </summary>
    void LineRendererSetup()
	{
		catapultLineFront.SetPosition(0, catapultLineFront.transform.position);
		catapultLineBack.SetPosition(0, catapultLineBack.transform.position);
		
		catapultLineFront.sortingLayerName = "Midground";
        catapultLineBack.sortingLayerName = "Midground";
		
		catapultLineFront.sortingOrder = 1;
        catapultLineBack.sortingOrder = -1;
		
		catapultLineFront.enabled = true;
        catapultLineBack.enabled = true;

        if(Singleton.instance.Pause == true)
        {
            catapultLineFront.enabled = false;
            catapultLineBack.enabled = false;
        }
    }
	/// <summary>
	/// Pointer events are forwarded to the mouse handlers so both inputs share one path.
	/// </summary>
	void OnPointerDown()
	{
		OnMouseDown();
	}
	void OnPointerUp()
	{
		OnMouseUp();
	}
    /// <summary>
    /// Only acts while leftToShot is true and the spring remains; the spring is disabled so it
    /// doesn't pull against the drag, and the collider is switched off while held.
    /// </summary>
    void OnMouseDown()
	{
        if (Singleton.instance.Pause == true)
            return;

        if (Singleton.instance.leftToShot == true && spring != null)
        {
            spring.enabled = false;
            clickedOn = true;
            ProjectileDragging.sight = true;
            stretchSoundPlayed = false;
            FollowCam.S.WhatchingFire = true;
            circle.enabled = false;
        }
    }

    /// <summary>
    /// Launch speed is the offset to launchPos times 18: pulled 2 units left of it gives velocity
    /// (36, 0). flyNotFly is toggled before it is tested below, so the stopSpell branch runs when
    /// the toggle leaves it true.
    /// </summary>
    void OnMouseUp()
    {

        if (Singleton.instance.Pause == true)
            return;

        if (Singleton.instance.leftToShot == true && spring != null)
        {
            myAudio.loop = false;
            PlaySound(1);
            Rigidbody2D rigid = GetComponent<Rigidbody2D>();
            rigid.isKinematic = false;
            rigid.velocity = (launchPos - (Vector2)transform.position) * 18;
            Resetter.Instance.projectile = rigid;
            rigid.angularVelocity = -3000;
            circle.enabled = true;
            circle.isTrigger = false;
            circle.radius = circleRadius;
            clickedOn = false;
            ProjectileDragging.sight = false;
            inFire = true;

            ProjectileDragging.aimingMode = false;

            buttons.ButtonBack();
            asteroidLoaded = false;
            Singleton.instance.flyNotFly = !Singleton.instance.flyNotFly;
            reset.leftToShot = false;
            asteroidLounch = true;
            FollowCam.S.setPoi("25",gameObject);
            catapultLineFront.enabled = false;
            catapultLineBack.enabled = false;
            Singleton.instance.PhythicManager(false);
            if (Singleton.instance.flyNotFly)
            {
                anim.SetTrigger("stopSpell");
                crystal.Light();
                triggerOn = false;
            }
        }
    }

    /// <summary>
    /// Follows the first touch or pointer, clamping to maxStretch along the ray from the catapult:
    /// with maxStretch 3 and the pointer 5 units away, the object sits 3 units out in that
    /// direction. z is zeroed to keep it on the 2D plane.
    /// </summary>
    void Dragging()
    {

        if (Singleton.instance.Pause == true)
            return;


        Vector3 newPos = Camera.main.ScreenToWorldPoint(Singleton.TouchZeroPosition());

     
        Vector2 diff = newPos - catapult.transform.position;
        ProjectileDragging.aimingMode = true;
        ProjectileDragging.pooff = false;
        maghishenFannyMoments = 3f;
        
        if (stretchSoundPlayed == false)
        {
            PlaySound(0);
        }
        stretchSoundPlayed = true;
        if (triggerOn == false)
        {
            anim.SetTrigger("Spell");
            anim.SetBool("superPower", false);
            triggerOn = true;
            crystal.Light();

        }
        if (diff.sqrMagnitude > maxStretchSqr)
		{
			rayToMouse.direction = diff;
			newPos = rayToMouse.GetPoint(maxStretch);
		}
		newPos.z = 0f;
		transform.position = newPos;
	}

    /// <summary>
    /// Extends the band end past the projectile centre by circleRadius so it wraps its far side: 2
    /// units from the front anchor with radius 0.5 gives a hold point 2.5 units out.
    /// </summary>
    void LineRendererUpdate()
	{
		Vector2 catapultToProjectile = transform.position - catapultLineFront.transform.position;
		leftCatapultToProjectile.direction = catapultToProjectile;
		Vector3 holdPoint = leftCatapultToProjectile.GetPoint(catapultToProjectile.magnitude + circleRadius);
		catapultLineFront.SetPosition(1, holdPoint);
        catapultLineBack.SetPosition(1, holdPoint);
	}

    /// <summary>
    /// Assigning ast each frame keeps DrawRenderer from clearing marks while this projectile
    /// exists. Marks come every 0.1 s above speed 30, otherwise every 0.21 s, and only while inFire
    /// is set.
    /// </summary>
    void Painting()
    {
        draw.ast = this.gameObject;
        if (inFire && dely <= 0)
        {
            Instantiate(point[markCounter], transform.position, transform.rotation);

            markCounter++;

            if(markCounter >= point.Length)
            {
                markCounter = 0;
            }

            Rigidbody2D InFireRigid = GetComponent<Rigidbody2D>();

            if(InFireRigid.velocity.magnitude > 30)
            {
                dely = 0.1f;
            }
            else
            {
                dely = 0.21f;
            }
        }


    }




    /// <summary>
    /// Any collision ends the trail until the next launch sets inFire again.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision)
    {
        inFire = false;
    }

}
