/*
 * Moves the view and the main camera, and keeps a background controller in step with them.
 * FixedUpdate eases the x position toward a point of interest. Update handles several things:
 * dragging with a finger or mouse, a fling that keeps gliding after release, vertical framing and
 * zoom while a shot is in flight, and pinch or scroll zoom clamped between minSize and maxSize.
 * Other scripts steer it through the static S, mainly by calling setPoi. Many steps clear the
 * point of interest, and that ends automatic following until something sets it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FollowCam : MonoBehaviour {
	/// <summary>
	/// Target that FixedUpdate follows on x; null means no automatic following.
	/// </summary>
	private GameObject _poi;

	[HideInInspector]
	public static FollowCam S;
	private GameObject savedCombatManager;
	private BackgroundCameraController back;
	[HideInInspector]
	public Vector2 minXY;
	public float camZ;
	/// <summary>
	/// _easing is the wanted lerp factor; realEasing is the factor actually applied, which
	/// FixedUpdate ramps up toward _easing.
	/// </summary>
	float _easing = 0.05f;
	float realEasing = 0.1f;
	Vector2 mouseWPos;
	Vector2 mouseMouv;


	/// <summary>
	/// Orthographic size bounds; ZoomCamera and FixedUpdate clamp to them.
	/// </summary>
	float minSize = 45;
	float maxSize = 55;
	float camSizeSpeed = 10;
	/// <summary>
	/// Horizontal travel bounds: the right limit and the left limit.
	/// </summary>
	public float camXLimit = 180f;
	public float camXLimit2 = -115f;
	public float camYLimit = 35f;
	/// <summary>
	/// Recomputed in ZoomCamera as the current size minus 14, and used as a floor for lowering the
	/// camera in Update.
	/// </summary>
	float camYLimit2;
	public bool Manu;
	[HideInInspector]
	public bool MainManu;
	public bool EndGame;
	public bool InstractOn;
	public bool Lock;
	public bool FreeseCamera;
	/// <summary>
	/// Camera x positions from the last five drag frames, used to estimate fling speed when the
	/// pointer is released.
	/// </summary>
	Queue<float> savedPosX;
	int savedPosCount = 5;
	public bool WhatchingFire;

	public Transform Bottom;



	public float easing {
		get {
			return _easing;
		}
		// A value below realEasing pulls realEasing down to it, and any change of value restarts
		// realEasing at 0.0005, so a switch from 0.1 to 0.2 begins slowly and ramps up again in
		// FixedUpdate. Setting the same value again leaves realEasing alone.
		set {
			if (realEasing > value) {
				realEasing = value;
			}
			if (value != _easing) {
				realEasing = 0.0005f;
			}
			_easing = value;
		}
	}

	public GameObject poi () {
		return _poi;
	}



	public void setPoi (string st, GameObject target) {
		_poi = target;
	}

	void Awake () {
		// Records the starting z so later placements keep the camera at this depth.
		S = this;
		camZ = this.transform.position.z;

	}

	void Start () {
		// Screen sleep timeout is 120 seconds.
		Screen.sleepTimeout = (120);
		savedPosX = new Queue<float>(savedPosCount);
		if (!EndGame) {
			setPoi ("2404", Singleton.instance.CatapultTransform1);
		}

		CombatManager combatManager = CombatManager.Instance;

		if (combatManager != null) {
			
			savedCombatManager = combatManager.gameObject;
		}
		

		if (savedCombatManager != null) {
			Camera.main.orthographicSize = minSize;
			back = savedCombatManager.GetComponent <BackgroundCameraController> (); 
		} 
			
		// This choice runs last and sets the final starting size: 40 in the main menu, otherwise
		// maxSize when InstractOn is set, otherwise minSize.
		if (!MainManu) {
			if (InstractOn) {
				Camera.main.orthographicSize = maxSize;

			} else {
				Camera.main.orthographicSize = minSize;
			}
		} else {
			Camera.main.orthographicSize = 40;
		}
			

	}

	/// <summary>
	/// Shrinks the size by 0.5 every 0.01 seconds until it reaches minSize; does nothing while the
	/// game is stopped.
	/// </summary>
	public void SetCamera () {
		if (!Singleton.instance.StopGame) {
			StartCoroutine (SetCameraToNormal ());
		}
	}

	public void FirstViev (bool firs) {
		Camera.main.orthographicSize = minSize;
		if (firs) {
			StartCoroutine (Excurse ());
		}
	
	}

	/// <summary>
	/// Looks at the fortress2-tagged object for two seconds, then returns to the object named
	/// CatapultTransform1.
	/// </summary>
	IEnumerator Excurse () {
		
		setPoi ("100500", GameObject.FindGameObjectWithTag ("fortress2"));
		yield return new WaitForSeconds (2);
		setPoi ("100500", GameObject.Find ("CatapultTransform1"));
	}


	IEnumerator SetCameraToNormal () {

		while (Camera.main.orthographicSize > minSize) {
			Camera.main.orthographicSize -= 0.5f;
			yield return new WaitForSeconds (0.01f);
		}
	}

	public void SeeCastel1 () {
		if (!EndGame) {
			setPoi ("-2", GameObject.FindGameObjectWithTag ("fortress1"));
		}
	}

	public void SeeCastel2 () {
		if (!EndGame) {
			setPoi ("-3", GameObject.FindGameObjectWithTag ("fortress2"));
		}
	}



	/// <summary>
	/// Pulls x back to one unit inside whichever limit it reached and zeroes the drag offset. Below
	/// the right limit it clears the point of interest, so dragging by hand overrides following.
	/// </summary>
	public void CameraSetup () {
		if (Camera.main.transform.position.x >= camXLimit) {
			mouseMouv = Vector2.zero;
			Camera.main.transform.position = new Vector3 (camXLimit - 1, transform.position.y, transform.position.z); }
		else {
			S.setPoi ("12", null);
		}
		if (Camera.main.transform.position.x <= camXLimit2) {
			mouseMouv = Vector2.zero;
			Camera.main.transform.position = new Vector3 (camXLimit2 + 1, transform.position.y, transform.position.z); }
	}

	/// <summary>
	/// The touch helpers below look at the first touch only.
	/// </summary>
	bool OnTouchUp () {
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch (0);   

			return (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled);
		}
		return false;
	}

	bool OnTouch () {
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch (0);  

			return (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved);
		}
		return false;
	}

	bool OnTouchDown () {
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch (0);  

			return (touch.phase == TouchPhase.Began);
		}
		return false;
	}


	/// <summary>
	/// Inertial glide after a fling. Each frame it moves by speed times deltaTime, subtracts 1.2
	/// times deltaTime toward zero, then divides by 1.05. It stops once |speed| is 1.1 or less, or
	/// when a limit is hit. Starting at 190, the division alone takes roughly 105 frames to end the
	/// glide.
	/// </summary>
	IEnumerator CameraMove (float speed) {
		float speedLimit = 190;
		// Clamps the speed to plus or minus 190 and keeps its sign.
		speed = Mathf.Abs (speed) > speedLimit ? speed > 0 ? speedLimit : -speedLimit : speed;
		while (Mathf.Abs (speed) > 1.1f) {
			Vector3 newPos = transform.position + (new Vector3 (speed, 0) * Time.deltaTime);

			if (newPos.x >= camXLimit) {
				mouseMouv = Vector2.zero;
				Camera.main.transform.position = new Vector3 (camXLimit - 1, transform.position.y, transform.position.z);
				break;
			} else if (newPos.x <= camXLimit2) {
				mouseMouv = Vector2.zero;
				Camera.main.transform.position = new Vector3 (camXLimit2 + 1, transform.position.y, transform.position.z);
				break;
			} else {
				transform.position = newPos;
			}
			speed -= ((speed > 0 ? Time.deltaTime : -Time.deltaTime) * 1.2f);
			speed /= 1.05f;
			if (savedCombatManager != null) {
				back.SetPosition (transform.position);
			}

			yield return 0;
		}
	}

	void Update () {
		if (EndGame)
			return;
		if (poi () != null) {
			// Lowers the camera by 0.5 per frame while the target sits below half the camera's
			// height and the camera is at or above camYLimit2.
			if (poi ().transform.position.y < Camera.main.transform.position.y / 2) {
				if (Camera.main.transform.position.y >= camYLimit2) {
					Camera.main.transform.position = new Vector3 (transform.position.x, transform.position.y - 0.5f, -10);
				}
			}
		}
		if (!WhatchingFire) {
			
			if (!Singleton.instance.Pause && !Units.sight && !ProjectileDragging.sight &&!ProjectileDragging2.sight) {

				if (!FreeseCamera && (OnTouchDown () || Input.GetMouseButtonDown (0))) {
					// A new press cancels any running glide or size coroutine before the grab
					// point is recorded.
					StopAllCoroutines ();

					var mousePos = (Vector3)Singleton.TouchZeroPosition ();

					mouseWPos = Camera.main.ScreenToWorldPoint (mousePos);

				} else if (OnTouchUp () || Input.GetMouseButtonUp (0)) {
					mouseWPos = Vector2.zero;
					LodeLevelNum.NotLoad = false;
					if (savedPosX.Count > 0) {
						// Average speed over the queued samples. For example, a first queued x of
						// 10, a current x of 15, 5 samples and a deltaTime of 0.02 give 5 / 0.1 =
						// 50 units per second.
						float speed = (transform.position.x - savedPosX.Peek ()) / (Time.deltaTime * savedPosX.Count);

						if (!Manu && !Units.sight) {
							StartCoroutine (CameraMove (speed));
						}
					}
					savedPosX.Clear ();
				} else if (OnTouch () || Input.GetMouseButton (0)) {
					if (mouseWPos != Vector2.zero) {
						var mousePos = Singleton.TouchZeroPosition ();

						var mouseW = Camera.main.ScreenToWorldPoint (mousePos);
						if (!Manu)
							if (back != null) {
								back.SetPosition (transform.position);
							}
						
						// mouseWPos stays fixed from the press, so moving by this offset puts the
						// originally grabbed world point back under the pointer.
						mouseMouv = mouseWPos - (Vector2)mouseW;
						Camera.main.transform.position += (Vector3)mouseMouv;
						// A per-frame move with squared length of 15 or more, about 3.9 units,
						// sets NotLoad.
						if (mouseMouv.sqrMagnitude >= 15) {
							LodeLevelNum.NotLoad = true;
						}
						CameraSetup ();

						savedPosX.Enqueue (transform.position.x);
						// Keeps only the newest savedPosCount samples.
						if (savedPosX.Count > savedPosCount) {
							savedPosX.Dequeue ();
						}
					}
				}
				if (Camera.main.orthographicSize >= maxSize && !Singleton.instance.flyNotFly) {

					float y1 = 0;
					float old = Camera.main.orthographicSize;
					for (float j = old; j < old - 50; j++) {
						y1 -= 0.07f;

					}
					Camera.main.transform.position = new Vector3 (transform.position.x, transform.position.y + y1, -10);
					Camera.main.orthographicSize = maxSize;
		
				}


			}

		}


		// Flight framing. For each whole unit that the target's |y| + 4 exceeds the current size,
		// the size grows by 0.1, and the camera rises 0.07 while it is at or below camYLimit. For
		// example, a size of 45 and a target y of 50 run 9 steps, giving a size of 45.9. When the
		// game is not paused, a larger size shrinks the same way, and the result is capped at
		// maxSize.
		if (poi () != null && Singleton.instance.flyNotFly && !Singleton.instance.StopGame) {
			float dynamicCameraY = 0;
			float cameraSize = Camera.main.orthographicSize;

			float maxPos_y = Mathf.Abs (poi ().transform.position.y) + 4;
			float cameraY = Camera.main.transform.position.y;
			for (float i = cameraSize; i < maxPos_y; i++) {
				cameraSize += 0.1f;
				if (cameraY <= camYLimit) {
					dynamicCameraY += 0.07f;

				}
			}
			if (!Singleton.instance.Pause) {
				for (float i = cameraSize; i > maxPos_y; i--) {
					cameraSize -= 0.1f;
				}
			}
			Camera.main.orthographicSize = cameraSize;
		 
			Camera.main.transform.position = new Vector3 (transform.position.x, transform.position.y + dynamicCameraY, -10);
			if (Camera.main.orthographicSize >= maxSize) {
				Camera.main.orthographicSize = maxSize;

			}
		}

		ZoomCamera ();
		if (back != null) {
			back.SetPosition (transform.position);
		}
	}

	/// <summary>
	/// Keeps the bottom edge of the view on Bottom: the centre y is Bottom's y plus the
	/// orthographic half-height. For example, Bottom at -20 with size 45 puts the centre at 25.
	/// </summary>
	void ScreenSetup () {

		float botScreen = Bottom.position.y;
		float camSize = Camera.main.orthographicSize;
		this.transform.position = new Vector3 (transform.position.x,botScreen + camSize, transform.position.z);
	}

	void ZoomCamera () {


// Zoom input is ignored while paused, while any launcher is aiming, or while Lock is set.
if (!Singleton.instance.Pause && !ProjectileDragging.aimingMode && !ProjectileDragging2.aimingMode && !Cannon2Shooting.aimingMode && !CannonShooting.aimingMode&& !SlingShot.aimingMode&&!SlingShot2.aimingMode&&!Lock) {
			if (!Singleton.instance.flyNotFly && Input.touchCount == 2) {
				Touch touchZero = Input.GetTouch (0);
				Touch touchOne = Input.GetTouch (1);

				Vector2 touchZeroPreviousPosition = touchZero.position - touchZero.deltaPosition;
				Vector2 touchOnePreviousPosition = touchOne.position - touchOne.deltaPosition;


				float previousTouchDeltaMag = (touchZeroPreviousPosition - touchOnePreviousPosition).magnitude;
				float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;


				// A positive value means the fingers moved closer, which raises the size and zooms
				// out. For example, a gap going from 300 px to 280 px adds 10.
				float deltaMagnitudeDiff = previousTouchDeltaMag - touchDeltaMag;

				Camera.main.orthographicSize += deltaMagnitudeDiff * 0.5f;

			}

			float scroll = Input.GetAxis ("Mouse ScrollWheel");
			camYLimit2 = 26 + ((Camera.main.orthographicSize - 40));

			if (!Singleton.instance.flyNotFly) {
				// The scroll changes the size by scroll times 10, and the y shift is applied only
				// while the size stays within bounds. Scrolling up also truncates y to a whole
				// number.
				Camera.main.orthographicSize += scroll * camSizeSpeed;
				if (scroll > 0 && Camera.main.orthographicSize <= maxSize && Camera.main.orthographicSize >= minSize)
					Camera.main.transform.position = new Vector3 (Camera.main.transform.position.x, (int)(Camera.main.transform.position.y - scroll * 10), -10);

				if (scroll < 0 && Camera.main.orthographicSize <= maxSize && Camera.main.orthographicSize >= minSize)
					Camera.main.transform.position = new Vector3 (Camera.main.transform.position.x, Camera.main.transform.position.y + scroll * 10, -10);
			}

			if (Camera.main.orthographicSize > maxSize) {
				Camera.main.orthographicSize = maxSize;
			} 
			if (Camera.main.orthographicSize < minSize) {
				Camera.main.orthographicSize = minSize;
			}


		}
		// Runs even when zoom input is gated, so the vertical position is re-derived from Bottom
		// on every call.
		ScreenSetup ();
	}



	/// <summary>
	/// Each call covers 10% of the remaining x distance to the castle, so a gap of 20 becomes 18,
	/// and the caller must keep calling until this returns true within 0.5. The z is restored
	/// because the Vector2 lerp drops it.
	/// </summary>
	public bool SeeEnd (GameObject castle) {

		float i = castle.transform.position.x;
		Vector3 dest = new Vector3 (i, transform.position.y);

		Vector3 point1 = Vector2.Lerp (transform.position, dest, 0.1f);
		point1.z = camZ;
		transform.position = point1;
		if (back != null) {
			back.SetPosition (transform.position);
		}
		return (Mathf.Abs (i - transform.position.x) < 0.5f);

	}





	void FixedUpdate () {

		if (Camera.main.orthographicSize < minSize && !MainManu) {
			Camera.main.orthographicSize = minSize;

		}


		if (poi () == null) {
			return;


		}
		// A frozen camera also drops its target, so following does not resume when the freeze
		// ends.
		if (FreeseCamera) {
			setPoi ("-1", null);
			return;
		}


		if (Singleton.instance.flyNotFly) {
			easing = 0.2f;
		} else {
			easing = 0.1f;

		}


		Vector3 goalPos;

		if (poi () == null) {
			goalPos = Vector3.zero;

		} else {



			if (back != null) {
				if (!Manu) {
					back.SetPosition (transform.position);
				}

			}
			goalPos = new Vector3 (poi ().transform.position.x, transform.position.y, -10);
			// A projectile tagged Damager that has come to rest ends following.
			if (poi ().tag == "Damager") {
				if (poi ().GetComponent<Rigidbody2D> ().IsSleeping ()) {
					setPoi ("13", null);
					return ;
				}
			}
		}
		if (!Singleton.instance.flyNotFly) {
			// Outside flight, following stops once the target is within one unit on x.
			if (Mathf.Abs (goalPos.x - transform.position.x) < 1) {
				setPoi ("53", null);
			}
		}

		// With a fixed step of 0.02, realEasing grows by 0.004 per step, so climbing from 0.0005
		// to 0.1 takes about 25 steps.
		if (easing > realEasing) {
			
			realEasing += Time.deltaTime / 5;
		}

		goalPos = Vector2.Lerp (transform.position, goalPos, realEasing);
		// A step that would land at or beyond either x limit is skipped entirely rather than
		// clamped.
		if (goalPos.x < camXLimit && goalPos.x > camXLimit2) {
			goalPos.z = camZ;
			transform.position = goalPos;
		}


	}

}
