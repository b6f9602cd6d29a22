    /*
     * Runs the second catapult, aimed either by a player's drag or, on layer 15, by a timed AI
     * turn. While the static aimingMode is set, Update keeps the projectile and basket on a circle
     * around the pivot, and a release starts Recharge. Recharge picks and spends a bullet, swings
     * the basket down and then up, and spawns and launches the projectile. It then hands the
     * projectile to the camera and the resetter. Turn and flight state are shared through
     * Singleton.instance flags and the static MyTurn.
     */
    using System.Runtime;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;


    public class SlingShot2 : MonoBehaviour
    {
        /// <summary>
        /// PlaySound indexes this array with 0 to 3, so it needs at least four clips: 1 loops while
        /// aiming, 0 plays as the basket swings, 2 plays on the flame toggle and 3 plays at launch.
        /// </summary>
        public AudioClip[] clips;
        [Header("Set in Unity")]
        public GameObject prefabProgectaile;
        public GameObject launchPoint2;
        public Vector2 launchPos2;
        public GameObject projectile;
        public static bool aimingMode;


        private CataReeseter cataReset;
        private Resetter reset;

        public int ammo = 6;
        public SlingShotAmmo ammoManager;

        /// <summary>
        /// Static, so every instance shares it; the AI only shoots while it is true, and it is
        /// cleared when the AI fires or runs out of ammo.
        /// </summary>
        public static bool MyTurn;


        public Sprite Onsp;
        public Sprite Offsp;

        public Sprite OffSimpleSp;

        Image tool;


        AudioSource myAudio;

        private Animator anim;
        Gui buttons;

        /// <summary>
        /// The AI fires only while this is true; AIshooting clears it after each shot.
        /// </summary>
        public bool redy;
        private CircleCollider2D col;
        private Vector2 mouseDelta;
        public static bool button;
        private bool chekButton;
        public float min;
        public float max;
        public bool shelLouched2;
        private float maxVelocity;
        public GameObject model;
        /// <summary>
        /// Null while the aim angle is under 90 degrees. Once the angle passes 90, it records which
        /// side was crossed and keeps that until the angle drops back under 90.
        /// </summary>
        private bool? leftSide;
        public GameObject baket;
        public GameObject Fire;
        public GameObject fireAmmo;
        public bool flamethrower;
        /// <summary>
        /// Seconds left before the AI shoots; it is reset to 2 after each AI shot.
        /// </summary>
        private float dely = 2f;
        /// <summary>
        /// Base launch speed; Recharge lowers maxVelocity from it by the basket angle and restores
        /// it after each launch.
        /// </summary>
        public float VelocityMulty = 105f;
        
        void Awake()
        {
            Transform launchPointTrans2 = transform.Find("LaunchPoint2");
            launchPoint2 = launchPointTrans2.gameObject;
            launchPos2 = launchPointTrans2.position;
        }

        void Start()
        {
            model.SetActive(false);
            anim = GameObject.Find("EnGunner").GetComponent<Animator>();
            anim.SetTrigger("ganner");
            cataReset = CataReeseter.Instance;
            reset = Resetter.Instance;
            tool = GameObject.Find("Cata2Fire").GetComponent<Image>();
            if (!ammoManager.IsThereAnyBullets(SlingShotAmmo.Bullet.Birn))
            {
                tool.sprite = OffSimpleSp;
            }
            buttons = Gui.Instance;
            maxVelocity = VelocityMulty;
            myAudio = GetComponent<AudioSource>();
            MyTurn = false;
            col = GetComponent<CircleCollider2D>();
        }

        /// <summary>
        /// Volume is 0.25 for clip 0, 0.5 for clip 2 and 1 otherwise; nothing plays when the mute
        /// preference is 1.
        /// </summary>
        void PlaySound(int num)
        {
            if (PlayerPrefs.GetInt("mute") == 1)
                return;
            if (num == 0)
            {
                myAudio.volume = 0.25f;
            }
            else {
                myAudio.volume = 1;
            }
            if (num == 2)
            {
                myAudio.volume = 0.5f;
            }
            myAudio.clip = clips[num];
            myAudio.Play();
        }



        /// <summary>
        /// True only in the frame the first touch ends or is cancelled, which covers touch screens
        /// alongside GetMouseButtonUp.
        /// </summary>
        bool OnTouchUp()
        {
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);

                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }


        void Update()
        {
            // The else below belongs to the inner if: when every turn condition holds but neither
            // Normal nor Birn ammo is left, the turn passes to ProjectileDragging2.
            if (MyTurn && gameObject.layer == 15 && !Singleton.instance.flyNotFly && !Singleton.instance.leftToShot&&redy)
                if (ammoManager.IsThereAnyBullets(SlingShotAmmo.Bullet.Birn) || ammoManager.IsThereAnyBullets(SlingShotAmmo.Bullet.Normal))
                {
                    dely -= Time.deltaTime;
                    if (dely <= 0)
                        AIshooting();
                }
                else {
                    ProjectileDragging2.MyTurn = true;
                    MyTurn = false;
                }
            // Once both ammo types are empty during a flight, the button is hidden and these
            // checks stop for good.
            if (!chekButton)
            {
                if (Singleton.instance.flyNotFly)
                {
                    Fire.SetActive(false);
                    if (!ammoManager.IsThereAnyBullets(SlingShotAmmo.Bullet.Birn))
                    {
                        tool.sprite = OffSimpleSp;
                    }
                    if (!ammoManager.IsThereAnyBullets(SlingShotAmmo.Bullet.Normal) && !ammoManager.IsThereAnyBullets(SlingShotAmmo.Bullet.Birn))
                    {
                        tool.enabled = false;
                        chekButton = true;
                    }
                }
            }
            if (aimingMode)
            {
                // находим позицию текущего мыш курсора
                Vector2 mousePos = Camera.main.ScreenToWorldPoint(Singleton.TouchZeroPosition());

                // определяем его расстояние от launchpoint
                mouseDelta = mousePos - (Vector2)transform.position;

                // выстраиваем радиус коллайдера, он будет служить для отдаления мыши от второго игрока, когда он кликает по нему.
                float maxMagnitude = col.radius * 1.5f;

                // нормализуем вектор, чтоб его длина равнялась 1.5 радиуса коллайдера
                mouseDelta.Normalize();
                // The drag distance is dropped because the offset is always 1.5 collider radii
                // long; with radius 2, the projectile rides a circle of radius 3 around the pivot.
                mouseDelta *= maxMagnitude;

                float angle = Mathf.Atan2(this.mouseDelta.y, -this.mouseDelta.x) * Mathf.Rad2Deg;
                // currentAngle runs from 0 up to but not including 360, counterclockwise from the
                // right: dragging right gives 0, up gives 90, left gives 180 and down gives 270.
                float currentAngle = -angle + 180;

                // Past 90, the side is latched on the first frame: up to 180 pins the basket at
                // 90, and beyond that pins it at 0. The pin holds even if the drag later crosses
                // 180, so a drag at 120 then 200 still gives 90, and the rotation stays between 0
                // and 90.
                if (currentAngle >= 90)
                {
                    if (leftSide == null)
                    {

                        if (currentAngle <= 180)
                            leftSide = true;
                        else
                            leftSide = false;
                    }
                }
                else
                    leftSide = null;

                if (leftSide != null)
                    if (leftSide == true)
                        currentAngle = 90;
                    else
                        currentAngle = 0;

                baket.transform.rotation = Quaternion.Euler(new Vector3(transform.eulerAngles.x, 0, currentAngle));

                Vector2 projectilePos = (Vector2)transform.position + mouseDelta;
                if (projectilePos.y <= -12.7f)
                {
                    projectilePos.y = -12.7f;
                }
                // If the drag puts the projectile at or left of 0.1 past the pivot, it is parked
                // straight above the pivot at the circle's radius.
                if (projectilePos.x <= gameObject.transform.position.x + 0.1f)
                {
                    projectilePos.x = gameObject.transform.position.x;
                    projectilePos.y = transform.position.y + maxMagnitude;
                }

                if (projectile != null)
                {
                    projectile.transform.position = projectilePos;
                }



                if (OnTouchUp() || Input.GetMouseButtonUp(0))
                {
                    if (!Singleton.instance.flyNotFly)
                    {
                        // Layer 15 catapults are AI-driven and never launch from a release.
                        if (gameObject.layer == 15)
                            return;

                        aimingMode = false;

                        buttons.ButtonBack();
                        Vector3 rot = baket.transform.eulerAngles;
                        // flyNotFly is set before Recharge starts, so Recharge's AI angle branch
                        // is skipped for player shots.
                        Singleton.instance.flyNotFly = true;
                        FollowCam.S.WhatchingFire = true;
                        reset.leftToShot = true;
                        col.enabled = true;
                        StartCoroutine(Recharge(rot));

                    }
                }
            }
        }

        IEnumerator Recharge(Vector3 rot)
        {
            float anglePerFrame = 1f;
            float anglePerFrame2 = 3f;
            // Direction from the pivot to the launch point; the projectile is fired opposite to
            // it.
            Vector3 rot2 = launchPos2 - (Vector2)transform.position;

            // One step per degree: a release at 60 degrees gives 60 lowering steps, though the
            // loop stops once the angle falls below 5.
            int interation = (int)(rot.z / anglePerFrame);


            if (gameObject.layer == 15 && !Singleton.instance.flyNotFly)
            {
                if (ammoManager.IsThereAnyBullets(SlingShotAmmo.Bullet.Birn))
                {
                    // Range with ints excludes the upper bound, so this is 1 or 2, a one-in-two
                    // chance of flame ammo.
                    int flamethrowerFate = UnityEngine.Random.Range(1, 3);
                    if (flamethrowerFate == 1)
                    {
                        flamethrower = true;
                        model.SetActive(true);
                        Fire.SetActive(true);
                    }
                }
                rot.z = UnityEngine.Random.Range(min, max);
                baket.transform.rotation = Quaternion.Euler(rot);

            }

            // With flamethrower set, a Birn bullet is spent if any is left, otherwise a Normal
            // one. Without it, a Normal bullet is spent if any is left. When neither applies, a
            // Birn bullet is spent and flamethrower is switched on.
            if (flamethrower)
                if (ammoManager.IsThereAnyBullets(SlingShotAmmo.Bullet.Birn))
                    ammoManager.UseBullet(SlingShotAmmo.Bullet.Birn);
                else if (ammoManager.IsThereAnyBullets(SlingShotAmmo.Bullet.Normal))
                    ammoManager.UseBullet(SlingShotAmmo.Bullet.Normal);
                else
                {
                    ammoManager.UseBullet(SlingShotAmmo.Bullet.Birn);
                    flamethrower = true;
                }
            else if (ammoManager.IsThereAnyBullets(SlingShotAmmo.Bullet.Normal))
                ammoManager.UseBullet(SlingShotAmmo.Bullet.Normal);
            else
            {
                ammoManager.UseBullet(SlingShotAmmo.Bullet.Birn);
                flamethrower = true;
            }


            // A steeper release angle means a slower shot: with VelocityMulty 105, a release at 60
            // degrees gives 45.
            maxVelocity = maxVelocity - rot.z;

            for (int i = 0; i < interation; i++)
            {
                yield return new WaitForSeconds(0f);
                rot.z -= anglePerFrame;
                baket.transform.rotation = Quaternion.Euler(rot);
                if (rot.z < 5)
                {
                    rot.z = 5;
                    break;
                }
            }



            anim.SetTrigger("hiding");

            myAudio.loop = false;
            PlaySound(0);

            model.SetActive(true);
            // At most 30 frames of 4.5 degrees each; starting from 5 degrees, the basket passes 90
            // on the 19th frame and is clamped there.
            for (int i = 0; i < 30; i++)
            {
                yield return new WaitForSeconds(0f);
                rot.z += anglePerFrame2 * 1.5f;
                baket.transform.rotation = Quaternion.Euler(rot);
                if (rot.z > 90)
                {
                    rot.z = 90;
                    break;
                }
            }
            model.SetActive(false);
            Fire.SetActive(false);

            if (!flamethrower)
            {
                // The model is already hidden here; only its transform is read for the spawn pose.
                projectile = Instantiate(prefabProgectaile, model.transform.position, model.transform.rotation);
                PlaySound(3);
            }
            else
            {
                projectile = Instantiate(fireAmmo, model.transform.position, model.transform.rotation);
                PlaySound(3);
            }

            projectile.layer = 12;

            shelLouched2 = true;
            flamethrower = false;

            Rigidbody2D proj2Rigidbody = projectile.GetComponent<Rigidbody2D>();
            proj2Rigidbody.isKinematic = false;
            // With rot2 two units long and maxVelocity 45, the speed is 2 × 45 / 9.5, about 9.5,
            // pointed away from the launch point.
            proj2Rigidbody.velocity = rot2 * -maxVelocity / 9.5f;
            proj2Rigidbody.angularVelocity = 3000f;

            maxVelocity = VelocityMulty;

            Singleton.instance.PhythicManager(true);
            cataReset.shel = proj2Rigidbody;
            // When the game has stopped, the projectile is destroyed at once instead of being
            // followed by the camera.
            if (!Singleton.instance.StopGame)
            {
                FollowCam.S.setPoi("21", projectile);
            }
            else
            {
                Destroy(projectile);
            }
            projectile = null;
        }

        //When the mouse is pressed down it begins aiming
        void OnMouseDown()
        {
            if (Singleton.instance.Pause || gameObject.layer == 15)
                return;
            if (!Singleton.instance.leftToShot && !Singleton.instance.flyNotFly)
                if (ammoManager.IsThereAnyBullets(SlingShotAmmo.Bullet.Normal) || ammoManager.IsThereAnyBullets(SlingShotAmmo.Bullet.Birn))
                {
                    aimingMode = true;

                    anim.SetTrigger("loading");

                    // The loading clip loops for the whole drag; Recharge turns looping off before
                    // its next sound.
                    myAudio.loop = true;
                    PlaySound(1);
                    col.enabled = false;
                }
        }
        private void OnPointerDown()
        {
            OnMouseDown();
        }

        void AIshooting()
        {
            // The Birn check sits outside the parentheses, so any Birn ammo passes this test
            // without the layer and redy checks.
            if ((gameObject.layer == 15 && redy && ammoManager.IsThereAnyBullets(SlingShotAmmo.Bullet.Normal)) || ammoManager.IsThereAnyBullets(SlingShotAmmo.Bullet.Birn))
            {
                anim.SetTrigger("loading");
                if (!Singleton.instance.leftToShot && !Singleton.instance.flyNotFly)
                {
                    Vector3 rot = baket.transform.eulerAngles;
                    if (!Singleton.instance.StopGame)
                    {
                        // StartCoroutine runs Recharge up to its first yield at once, so Recharge
                        // still sees flyNotFly as false and picks a random AI angle; the flags are
                        // set only afterwards.
                        StartCoroutine(Recharge(rot));
                        reset.leftToShot = true;
                        Singleton.instance.flyNotFly = true;
                        FollowCam.S.WhatchingFire = true;
                        redy = false;
                        MyTurn = false;
                        dely = 2;
                    }
                }
            }
        }

        /// <summary>
        /// Checks only the horizontal screen range; the height is not tested.
        /// </summary>
        bool OnScreen(Vector3 pos)
        {
            Vector3 extPoint = Camera.main.WorldToScreenPoint(pos);
            if (extPoint.x > Camera.main.pixelWidth || extPoint.x < 0)
            {
                return false;
            }
            return true;
        }

        
        /// <summary>
        /// First pans the camera back to this catapult if it is off screen. Then, if Birn ammo is
        /// left and the game is not paused, it toggles flame ammo and updates the button sprite,
        /// the model and the fire effect.
        /// </summary>
        public void FireAmmo()
        {
            if (!OnScreen(transform.position))
            {
                FollowCam.S.setPoi("-7", gameObject);
            }
            if (!ammoManager.IsThereAnyBullets(SlingShotAmmo.Bullet.Birn))
                return;
            if (Singleton.instance.Pause)
                return;
            flamethrower = !flamethrower;

            if (flamethrower)
            {
                myAudio.loop = false;
                PlaySound(2);
                tool.sprite = Onsp;
                model.SetActive(true);
                Fire.SetActive(true);
            }
            else
            {
                if (!ammoManager.IsThereAnyBullets(SlingShotAmmo.Bullet.Birn))
                {
                    tool.sprite = OffSimpleSp;
                }
                else
                {
                    tool.sprite = Offsp;
                }
                model.SetActive(false);
                Fire.SetActive(false);
            }
        }
    }
