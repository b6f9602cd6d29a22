/*
 * Drives a player catapult. Pressing its collider starts aiming. While aiming, Update turns the
 * bucket and places any held projectile from the pointer position. Releasing starts Recharge,
 * which spends a bullet, lowers and raises the arm, spawns a normal or fire projectile and
 * launches it. Launch speed is VelocityMulty minus the bucket's z angle, applied against the
 * LaunchPoint2 offset. The launched body is handed to CataReeseter and to FollowCam, and Singleton
 * flags decide when aiming and firing are allowed.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class SlingShot : MonoBehaviour {
	public GameObject prefabProgectaile;
	public GameObject projectile;
	/// <summary>
	/// Static, so FollowCam reads it to block zooming while aiming.
	/// </summary>
	public static bool aimingMode;
	public GameObject gunner1;
	CataReeseter caraReset;
	Resetter reset;
	public static bool button;
	/// <summary>
	/// World position captured once in Awake; Recharge measures the launch direction from it.
	/// </summary>
	Vector2 launchPos2;
	public bool shelLouched;
	public float VelocityMulty = 105;
	public AudioClip[] clips;
	AudioSource myAudio;
	Animator Anim;
	Image tool;
	public SlingShotAmmo ammoManager;
	public Sprite Onsp;
	public Sprite Offsp;
	public Sprite OffSimpleSp;
	CircleCollider2D col;
	Vector2 mouseDelta;
	float maxVelocity;
	bool chekButton;
	/// <summary>
	/// Null while the bucket angle is under 90; otherwise it latches the side first reached.
	/// </summary>
	bool? rightSide;


	public GameObject baket;
	public GameObject model;



	void Awake () {
		Transform launchPointTrans = transform.Find ("LaunchPoint2");
		launchPos2 = launchPointTrans.position;


	}

	void Start () {
		model.SetActive (false);

		Anim = GameObject.Find ("Gunner").GetComponent<Animator> ();
		Anim.SetTrigger ("ganner");
		tool = GameObject.Find ("Cata1Fire").GetComponent<Image> ();
		if (!ammoManager.IsThereAnyBullets (SlingShotAmmo.Bullet.Birn)) {
			tool.sprite = OffSimpleSp;


		}


		caraReset = CataReeseter.Instance;
		reset = Resetter.Instance;


		maxVelocity = VelocityMulty;
		myAudio = GetComponent<AudioSource> ();
		col = GetComponent<CircleCollider2D> ();
	}

	bool OnTouchUp () {
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch (0);   

			return (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled);
		}
		return false;
	}

	public GameObject fireAmmo;
	public GameObject Fire;
	public bool flamethrower;
	void Update () {
		// While a shot is in flight, updates the fire button's sprite and hides the button once
		// both bullet types are gone; chekButton stops further checks.
		if (!chekButton&&Singleton.instance.flyNotFly) {
			if (!ammoManager.IsThereAnyBullets (SlingShotAmmo.Bullet.Birn)) {
				tool.sprite = OffSimpleSp;


			}

			if (!ammoManager.IsThereAnyBullets (SlingShotAmmo.Bullet.Normal) && !ammoManager.IsThereAnyBullets (SlingShotAmmo.Bullet.Birn)) {
				tool.enabled = false;
				chekButton = true;

			}
		}


		if (!aimingMode)
			return;


		Vector2 mousePos2D = Camera.main.ScreenToWorldPoint (Singleton.TouchZeroPosition());

		mouseDelta = mousePos2D - (Vector2)transform.position;
		float max = col.radius*1.5f;
		// Places the projectile on a circle of 1.5 times the collider radius around the catapult,
		// however far the pointer is; a radius of 2 gives 3 units.
		mouseDelta.Normalize ();
		mouseDelta *= max;

		rot = Mathf.Atan2 (mouseDelta.y, mouseDelta.x) * Mathf.Rad2Deg;

		// Pointer straight left gives 0, above gives 90, right gives 180 and below gives 270. At
		// 225 or more the bucket latches to 0, and from 90 to 225 it latches to 90, so it stays
		// within 0 to 90.
		float gunnerRotationZ = -rot + 180;
		if (gunnerRotationZ >= 90) {
			if (!rightSide.HasValue) {
				if (gunnerRotationZ >= 225) {
					rightSide = false;
				} else {
					rightSide = true;
				}
			}  
		} else {
			rightSide = null;
		}
		if (rightSide != null) {
			if (rightSide.Value){
				gunnerRotationZ = 90;
			} else {
				gunnerRotationZ = 0;
			}
		} 


		baket.transform.rotation = Quaternion.Euler(new Vector3(transform.eulerAngles.x,-180,gunnerRotationZ));


		Vector3 projectilePos = (Vector2)transform.position + mouseDelta;
		if (projectilePos.y <= -9.7f) {
			projectilePos.y = -9.7f;
		}

		// When the pointer is more than 0.1 to the right, the projectile is moved straight above
		// the catapult at the circle radius.
		if (projectilePos.x >= gameObject.transform.position.x + 0.1f) {

			projectilePos.x = gameObject.transform.position.x;
			projectilePos.y = transform.position.y+max;
		
		}

		if (projectile != null) {
			projectile.transform.position = projectilePos;


		}


		if (OnTouchUp() || Input.GetMouseButtonUp (0)) {

		


			if (!Singleton.instance.flyNotFly) {
				// Layer 15 blocks firing here as well as in OnMouseDown.
				if(gameObject.layer==15) {
					return;
				}
				FollowCam.S.WhatchingFire = true;
				Singleton.instance.flyNotFly = true;
				aimingMode = false;
				reset.leftToShot = false;

				var rotation = baket.transform.eulerAngles;

				StartCoroutine (Recharge (rotation));
			
                if (!ammoManager.IsThereAnyBullets(SlingShotAmmo.Bullet.Birn))
                {
                   tool.sprite = OffSimpleSp;
            }
                else
                {
                   tool.sprite = Offsp;
            }

		}






		}






	}

	Vector3 rot2;
	IEnumerator Recharge (Vector3 rot) {

		float anglePerFrame = 1;
		float anglePerFrame2 = 3;

		// The arm drops 1 degree per frame and stops once it would fall below 5; a start of 40
		// stops after 36 frames.
		int interation = (int)(rot.z / anglePerFrame);

		rot2 = launchPos2 - (Vector2)transform.position;

		// Fire ammo is used when toggled and available; otherwise normal ammo; otherwise fire
		// ammo, which then forces the fire projectile.
		if (flamethrower && ammoManager.IsThereAnyBullets (SlingShotAmmo.Bullet.Birn)) {


			ammoManager.UseBullet (SlingShotAmmo.Bullet.Birn);


		} else if (ammoManager.IsThereAnyBullets (SlingShotAmmo.Bullet.Normal)) {
			ammoManager.UseBullet (SlingShotAmmo.Bullet.Normal);


		} else {

			ammoManager.UseBullet (SlingShotAmmo.Bullet.Birn);

			flamethrower = true;
		}

		// A steeper pull gives a slower shot: with VelocityMulty 105, an angle of 30 leaves 75 and
		// an angle of 90 leaves 15.
		maxVelocity = maxVelocity - rot.z;


		for (int i = 0; i < interation; i++) {


			yield return 0;
			rot.z = rot.z - anglePerFrame;
			baket.transform.rotation = Quaternion.Euler(rot); 
			if (rot.z < 5) {
				rot.z = 5;
				break;}
		}
		Anim.SetTrigger ("hiding");
		model.SetActive (true);
		myAudio.loop = false;
		PlaySound (0);

		// The arm then swings up 4.5 degrees per frame for at most 30 frames, capped at 90.
		for (int i = 0; i < 30; i++) {
			yield return 0;
			rot.z = rot.z + anglePerFrame2*1.5f;
			baket.transform.rotation = Quaternion.Euler(rot); 
			if (rot.z > 90) {
				rot.z = 90;
				break;}

		}
		model.SetActive (false);
		Fire.SetActive (false);
		if (!flamethrower) {
			projectile = Instantiate (prefabProgectaile, model.transform.position, model.transform.rotation);
			PlaySound (3);

		} else {
			projectile = Instantiate (fireAmmo, model.transform.position, model.transform.rotation); 
			flamethrower = false;

			PlaySound (3);

		}
			
		col.enabled = true;
		shelLouched = true;

		Rigidbody2D rig = projectile.GetComponent<Rigidbody2D> ();
		rig.isKinematic = false;
		// Launches opposite the LaunchPoint2 offset; a maxVelocity of 75 scales that offset by
		// about -7.9.
		rig.velocity = (Vector2)rot2 * -maxVelocity / 9.5f;

		rig.angularVelocity = -3000;

		// Restored so the next shot starts from full speed.
		maxVelocity = VelocityMulty;
		caraReset.shel = rig;
		FollowCam.S.setPoi ("18", projectile);
		// Cleared so Update stops repositioning the launched body.
		projectile = null;

			Singleton.instance.PhythicManager(false);



	}


	void OnPointerDown () {
		OnMouseDown ();
	}

	void OnMouseDown () {

		if (gameObject.layer==15||Singleton.instance.Pause) {
			return;
		}

		// Aiming starts only when Singleton reports a shot left, nothing is in flight and at least
		// one bullet type remains. The collider stays disabled until the launch.
		if (Singleton.instance.leftToShot && !Singleton.instance.flyNotFly) {

                if (this.ammoManager.IsThereAnyBullets(SlingShotAmmo.Bullet.Normal) || this.ammoManager.IsThereAnyBullets(SlingShotAmmo.Bullet.Birn))
                {
                    aimingMode = true;

			Anim.SetTrigger ("loading");
			myAudio.loop = true;
			PlaySound (1);
			col.enabled = false;
				}
		}
	}

	/// <summary>
	/// Checks only the horizontal screen bounds.
	/// </summary>
	bool OnScreen (Vector3 pos) {
		Vector3 pos2 = Camera.main.WorldToScreenPoint (pos);
		if (pos2.x > Camera.main.pixelWidth || pos2.x < 0) {
			return false;
		} else {
			return true;
		}
	}

	float rot;




	/// <summary>
	/// Brings the camera back to the catapult if it is off-screen, then toggles fire ammo while
	/// fire bullets remain, showing or hiding the fire model and updating the button sprite.
	/// </summary>
	public void BurnAmmo () {

		if (!OnScreen (transform.position)) {
			FollowCam.S.setPoi ("-6", gameObject);

		}
		if (ammoManager.IsThereAnyBullets (SlingShotAmmo.Bullet.Birn) && !Singleton.instance.Pause) {
			flamethrower = !flamethrower;

			if (flamethrower) {
				myAudio.loop = false;
				PlaySound (2);
				tool.sprite = Onsp;
				model.SetActive (true);
				Fire.SetActive (true);


			} else {
				if (!ammoManager.IsThereAnyBullets (SlingShotAmmo.Bullet.Birn)) {
					tool.sprite = OffSimpleSp;


				} else {

					tool.sprite = Offsp;
				}
				model.SetActive (false);
				Fire.SetActive (false);

			}
		}
	}

	void PlaySound (int num) {

		// A stored mute value of 1 silences every clip. Clip 0 plays at 0.25 volume, clip 2 at
		// 0.5, and the rest at full volume.
		if (PlayerPrefs.GetInt ("mute") == 1) {
			return;
		}
		if (num == 0) {
			myAudio.volume = 0.25f;
		} else {
			myAudio.volume = 1;
		}
		if (num == 2) {
			myAudio.volume = 0.5f;
		}



		myAudio.clip = clips [num];
		myAudio.Play ();
	}







}
