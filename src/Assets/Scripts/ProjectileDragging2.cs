/*
 * Runs the projectile on the catapult whose front is tagged cataFront2. The projectile hangs on a
 * SpringJoint2D, the player drags it by pointer within maxStretch and launches it on release; when
 * the object stored in AI is on layer 15, it instead moves and fires by itself after a countdown.
 * Update runs every unpaused frame and handles the spell timers, the AI countdown, trail painting,
 * the split spell that spawns two astClone copies, dragging, and dropping the spring once the body
 * slows. Launching sets shared flags on Singleton.instance, Resetter and FollowCam, and hands the
 * Rigidbody2D to Resetter.projectile, which starts the reset watch. Start relies on the renderers
 * and catapult that Awake found.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;
public class ProjectileDragging2 : MonoBehaviour {
	
	/// <summary>
	/// Furthest distance in world units the projectile may sit from the catapult, both while
	/// dragged and for an AI target. Start squares it into maxStretchSqr so distance checks skip a
	/// square root.
	/// </summary>
	public float maxStretch = 3.0f;
	public LineRenderer catapultLineFront;
	public LineRenderer catapultLineBack;
	private GameObject AI;
	public GameObject MagicPuff;
	public bool asteroidLoaded = true;
	/// <summary>
	/// Static, so other scripts read it too. It is true while dragging or while the AI is aiming,
	/// and false after launch; Resetter.MoveCamera checks it.
	/// </summary>
	public static bool aimingMode;
	private SpringJoint2D spring;
	private Transform catapult;
	private Ray rayToMouse;
	private Ray leftCatapultToProjectile;
	private float maxStretchSqr;
	private float circleRadius;
	private bool clickedOn;
	private Vector2 prevVelocity;
	public static bool sight;
	public GameObject astClone;
	public static bool spell;
	/// <summary>
	/// Static and shared by every instance. Start copies it from Mana2, and it gates both the
	/// player and AI split spells.
	/// </summary>
	private static int mana = 0;
	private Mana2 manaDecres;
	private bool pooff;
	private Gui buttons;
	private SoundManager sound;
	private Resetter reseter;
	private AudioSource myAudio;
	private DrawRenderer draw;
	public AudioClip[] clips;
	private RandomFire rand;
	/// <summary>
	/// Countdown to the next trail marker in Painting. The end of every unpaused Update lowers it.
	/// </summary>
	private float dely = 0.1f;
	private bool AIthinking = false;
	private CircleCollider2D circle;
	public Sprite Onsp;
	public Sprite Offsp;
	public Sprite OffSimpleSp;
	private Image tool;
	private Animator anim;
	private Vector2 launchPos;
	/// <summary>
	/// AI countdown in seconds. It only runs on layer 15 while MyTurn is set. At zero it arms
	/// readyForMagick and allows AIshooting and Fire, and Fire sets it back to 7.2.
	/// </summary>
	private float fireDely = 3.6f;
	/// <summary>
	/// Starts counting down only once readyForMagick is set. Magic acts only when it is at or below
	/// zero.
	/// </summary>
	private float spellDely = 1.8f;
	private GameObject crystal;
	private ColorScript color;
	private GameObject cataFront;
	public bool asteroidLounch2;
	public static bool MyTurn;
	private Rigidbody2D storedRigidbody;

	public static bool button;
	private bool done = false;

	public GameObject[] point;

	/// <summary>
	/// Returns null once the spring has been destroyed at launch.
	/// </summary>
	public SpringJoint2D getSpring(){
		return this.spring;
	}
	/// <summary>
	/// Joins the spring to the cataFront2 rigidbody. That object's LineRenderer becomes the back
	/// band and its first child's becomes the front band. Both stay hidden until EnebleString, and
	/// catapult becomes the transform of the connected body.
	/// </summary>
	void Awake() {
		spring = GetComponent<SpringJoint2D>();

		cataFront = GameObject.FindGameObjectWithTag("cataFront2");
		spring.connectedBody = cataFront.GetComponent<Rigidbody2D>();
		this.catapultLineBack = cataFront.GetComponent<LineRenderer>();
		this.catapultLineFront = cataFront.transform.GetChild(0).GetComponent<LineRenderer>();
		catapultLineFront.enabled = false;
		catapultLineBack.enabled = false;
		this.catapult = spring.connectedBody.transform;
		this.storedRigidbody = GetComponent<Rigidbody2D>();
	}
	/// <summary>
	/// Yielding 0 waits one frame, so the bands appear after LineRendererSetup has set their anchor
	/// points.
	/// </summary>
	private IEnumerator EnebleString(){
		yield return 0;
		catapultLineFront.enabled = true;
		catapultLineBack.enabled = true;
	}
	void Start () {

		LineRendererSetup();
		StartCoroutine(EnebleString());
		// Only the direction of these rays changes later, so GetPoint(maxStretch) gives a point
		// exactly maxStretch from the fixed origin.
		rayToMouse = new Ray(catapult.position, Vector3.zero);
		leftCatapultToProjectile = new Ray(catapultLineFront.transform.position, Vector3.zero);
		maxStretchSqr = maxStretch * maxStretch;
		// The original radius is kept so OnMouseUp can restore it after the player branch enlarges
		// the collider.
		circle = GetComponent<Collider2D>() as CircleCollider2D;
		circleRadius = circle.radius;
		GameObject randomGO = GameObject.Find("CatapultFrontSprite2");
		rand = randomGO.GetComponent<RandomFire> ();
		// AI aim bounds, copied once from RandomFire and used by AIshooting.
		this.minX = rand.minX;
		this.maxX = rand.maxX;
		this.minY = rand.minY;
		this.maxY = rand.maxY;
		sound = SoundManager.Instance; 
		anim = GameObject.Find("Magician2").GetComponent<Animator>();
		anim.SetTrigger("Magician");
		this.AI = GameObject.Find ("CatapultFrontSprite2");
		 
		 // Player-controlled case: the collider becomes a trigger of radius 8.8 so pointer presses
		 // register over a wider area, until OnMouseUp restores it.
		 if(AI.layer != 15){
			this.circle.isTrigger = true;
			this.circle.radius = 8.8f;
			this.tool = GameObject.Find ("Button (1)").GetComponent<Image>();
				// mana has not yet been refreshed from Mana2 at this point, so this sees the
				// static value left by an earlier instance, which is 0 on the first.
				if(mana>0){
					tool.sprite = OffSimpleSp;
				}
			 }
		spell = false;
		// Launch velocity for both player and AI points from the projectile toward this position.
		launchPos = 
		 Singleton.instance.CatapultTransform2.transform.position;
		buttons = Gui.Instance;
		reseter = Resetter.Instance;
		this.myAudio = GetComponent<AudioSource>();
		draw = Camera.main.GetComponent<DrawRenderer>();
		manaDecres = GameObject.Find ("CatapultFrontSprite2").GetComponent<Mana2>();
		mana = manaDecres.mana;
		crystal = GameObject.Find ("Crystal2");
		color = crystal.GetComponent<ColorScript>();
		anim.SetBool ("SuperPower2", false);



	}
	/// <summary>
	/// Does nothing when the PlayerPrefs key mute is 1. Index 0 is used for stretching, 1 for
	/// launching and 2 for the split.
	/// </summary>
	void PlaySound(int num){
		if (PlayerPrefs.GetInt ("mute") == 1) {
			return;
		}
		myAudio.clip = clips[num];
		myAudio.Play ();
	}
	/// <summary>
	/// Makes the stretch clip play once per grab; OnMouseDown clears it.
	/// </summary>
	bool stretchSoundPlayed;
	/// <summary>
	/// Index into point; Painting wraps it back to 0.
	/// </summary>
	int marckCounter = 0; 
	// Update is called once per frame
	void Update () {
		// Pause freezes everything, including all countdowns.
		if(Singleton.instance.Pause){
			return;
		}
		// Once armed, Magic is called every frame after spellDely runs out, and Magic does its own
		// checks before acting.
		if(readyForMagick){
			spellDely -= Time.deltaTime;
			if(spellDely <= 0) {
				Magic();
			}
		}
		 

		// The AI countdown starts at 3.6 s.
		if(AI.layer == 15 && MyTurn){
			fireDely -= Time.deltaTime;

		if(fireDely<=0) {

			this.readyForMagick = true;
		}



				// A flight is under way on the turn where leftToShot is false. This resets the
				// player's button sprite and stops the spell animation once.
				if(Singleton.instance.flyNotFly && !Singleton.instance.leftToShot) {				//На последних кадрах полета астероида, если спелл еще не переключен, переключаем
					if(AI.layer != 15){
						if(mana>0){
							tool.sprite = Offsp;
			
						}else{
							tool.sprite = OffSimpleSp;
			
						}
					}
					if(this.triggerOn){
						anim.SetTrigger("stopSpell");
						triggerOn = false;
					}
				}

		 	// About 1.1 s into the 3.6 s countdown (when it falls to 2.5), the AI starts its spell
		 	// animation. Random.Range(1, 3) on ints returns 1 or 2, so with mana left, superPower
		 	// is set half the time, which later lets Magic split the shot.
		 	if(!triggerOn && !Singleton.instance.leftToShot && !Singleton.instance.flyNotFly && fireDely<=2.5f ){		//Перед выстрелом активируем спелл, улетает астероид - отключаем
					

			int spellOrNo = UnityEngine.Random.Range(1, 3);

			if(spellOrNo <=1 && mana > 0){
				anim.SetBool ("SuperPower2", true);
				sound.PlaySound(SoundType.SuperSpell);
				superPower = true;
				anim.SetTrigger("Spell");
			}else if(spellOrNo>1 || mana <= 0){
				anim.SetTrigger("Spell");

			}
		
						triggerOn = true;
						color.Light ();

		}

	}

	// Draws trail markers only while a flight is under way.
	if(Singleton.instance.flyNotFly){					//Рисуем след полета астероида
			Painting();
		}

		if(!Singleton.instance.flyNotFly){
			this.inFire = false;
		}

	// AIshooting is started once per turn; AIthinking blocks repeats until Fire clears it.
	if(MyTurn && !Singleton.instance.leftToShot && !Singleton.instance.flyNotFly && !AIthinking && fireDely <= 0){
		AIshooting ();							//Алгоритм стрельбы ИИ
		AIthinking = true;
	}

		// Player split spell. On the first frame with mana, superSpell latches and the button
		// shows Onsp.
		if(spell){																		//После того, как спелл активирован, применяем скил и отключаем кнопку
		if(AI.layer != 15 && mana>0 && !superSpell){
				tool.sprite = Onsp;
			anim.SetBool ("SuperPower2", true);
			sound.PlaySound(SoundType.SuperSpell);
			superSpell = true;
		}
			// pooff allows one split per launch; Dragging clears it for the next shot.
			if(AI.layer != 15 && !pooff){
				if(OnTouchUp() || Input.GetMouseButtonUp(0)){
				// A null spring means the projectile has already left the catapult.
				if(spring == null && mana > 0)
					{
						Vector2 force = storedRigidbody.velocity;
						Vector3 pos = this.transform.position;
						// A split happens only at speed 10 or more. The upper clone, 3.5 above,
						// gets the current velocity plus 5 upward. The lower clone, 3.5 below,
						// gets velocity minus 5 only when y is at least -6.
						if(force.magnitude >= 10){
						
							var ast = Instantiate(astClone, new Vector3(pos.x, pos.y+3.5f, pos.z), Quaternion.identity);
							var ast2 = Instantiate(astClone, new Vector3(pos.x, pos.y-3.5f, pos.z), Quaternion.identity);
							Instantiate (MagicPuff, pos, transform.rotation);
							PlaySound(2);

							Vector2 addForce = new Vector2(0,5);
							ast.layer = 12;
							ast2.layer = 12;
							ast.GetComponent<Rigidbody2D>().velocity = force + addForce;
						if(this.gameObject.transform.position.y>= -6){
							Vector2 addForce2 = new Vector2(0, -5);
							ast2.GetComponent<Rigidbody2D>().velocity = force + addForce2;
							}
						pooff = true;
						manaDecres.ManaDecreser();
						FollowCam.S.setPoi("23", this.gameObject);
						}
				}
			}
		}
		}else if (AI.layer != 15) {
				if(mana>0){
					tool.sprite = Offsp;
					
				}else{
					tool.sprite = OffSimpleSp;
					
				}
			this.superSpell = false;
			anim.SetBool ("SuperPower2", false);
		}
		if (clickedOn) {
			Dragging ();									//Система перетаскивания и запуска аберрации
		}
		// After release the body speeds up toward the catapult. The first frame its squared speed
		// is lower than the previous frame's, the spring is destroyed and the previous velocity is
		// restored so the spring cannot pull it back. prevVelocity is only sampled while the
		// projectile is not held.
		if (spring != null) {
			if (!storedRigidbody.isKinematic && prevVelocity.sqrMagnitude > storedRigidbody.velocity.sqrMagnitude) {
				Destroy (spring);
				storedRigidbody.velocity = prevVelocity;
			}
			if (!clickedOn)
				prevVelocity = storedRigidbody.velocity;
			LineRendererUpdate ();
		} else {

			if (!done) {
				done = true;
			}
		}

		// If a flight begins while this projectile is still loaded, discharge is flagged and this
		// loaded object and its bands are removed.
		if ( spring != null && this.gameObject != null && Singleton.instance.flyNotFly && asteroidLoaded)		//Если астероид вылетел, отключаем и удаляем линии и сам объект
		{
						Singleton.instance.discharge = true;
						Destroy (spring);
						catapultLineFront.enabled = false;
						catapultLineBack.enabled = false;
						Destroy (this.gameObject);
				}

		// Lowered every unpaused frame; Painting resets it.
		dely -= Time.deltaTime;
	}
	
	/// <summary>
	/// Point 0 of each band sits at its own renderer's position. In the Midground layer the front
	/// band (order 1) draws above the back band (order -1).
	/// </summary>
	void LineRendererSetup() {
		catapultLineFront.SetPosition(0, catapultLineFront.transform.position);
		catapultLineBack.SetPosition(0, catapultLineBack.transform.position);
		
		catapultLineFront.sortingLayerName = "Midground";
		catapultLineBack.sortingLayerName = "Midground";
		catapultLineFront.sortingOrder = 1;
		catapultLineBack.sortingOrder = -1;
	}
	/// <summary>
	/// Pointer events are routed to the same logic as mouse events.
	/// </summary>
	void OnPointerDown(){
		OnMouseDown ();
	}
	void OnPointerUp(){
		OnMouseUp ();
	}
	/// <summary>
	/// Ignored while paused, for layer 15, on a left-side turn, or after launch. Disabling the
	/// spring and the collider lets the projectile follow the pointer freely.
	/// </summary>
	void OnMouseDown () {
		if(Singleton.instance.Pause) {
			return;
		}

		if(AI.layer == 15){
			
			return;
		}

		if (!Singleton.instance.leftToShot && spring != null) {
			spring.enabled = false;
			this.clickedOn = true;
			sight = true;
			stretchSoundPlayed = false;
			circle.enabled = false;
		}

	}
	/// <summary>
	/// Launch uses the same guards as OnMouseDown.
	/// </summary>
	void OnMouseUp () {
		if(Singleton.instance.Pause) {
			return;
		}

		if(AI.layer == 15){
			
			return;
		}

		if (!Singleton.instance.leftToShot && spring != null) {
			this.myAudio.loop = false;
			PlaySound (1);
			Rigidbody2D rb = GetComponent<Rigidbody2D>();
			rb.isKinematic = false;
			// Velocity is the offset to launchPos times 21. For example, a projectile held 2 units
			// left of launchPos leaves at 42 units/s to the right.
			rb.velocity = (launchPos - (Vector2)gameObject.transform.position) *21;
			// Assigning this starts Resetter.ResetChecker for this flight.
			Resetter.Instance.projectile = rb;
			rb.angularVelocity = 3000;

			circle.enabled = true;
			circle.isTrigger = false;
			circle.radius = circleRadius;
			clickedOn = false;
			sight = false;
			inFire = true;
			aimingMode = false;
			buttons.ButtonBack();
			this.asteroidLoaded = false;
			
			// This is a toggle, so the block below runs only when it has just turned flyNotFly on.
			Singleton.instance.flyNotFly = !Singleton.instance.flyNotFly;
			FollowCam.S.WhatchingFire = true;
			Singleton.instance.PhythicManager(true);
			reseter.leftToShot = true;
			asteroidLounch2 =true;
			FollowCam.S.setPoi("29", this.gameObject);
			catapultLineFront.enabled = false;
			catapultLineBack.enabled = false;

			if(Singleton.instance.flyNotFly){
					
					anim.SetBool ("SuperPower2", false);
					anim.SetTrigger("stopSpell");
					color.Light ();
					triggerOn = false;
				}
			}

	}
	/// <summary>
	/// True on the frame the first touch ends or is cancelled.
	/// </summary>
	bool OnTouchUp(){
		if (Input.touchCount > 0)
		{
			var touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled){
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Moves the held projectile to the first touch point in world space and clamps it to
	/// maxStretch. For example, with maxStretch 3 and the pointer 5 units right of the catapult,
	/// the squared length 25 exceeds 9 and the projectile is placed 3 units right. It also starts
	/// the spell animation once per grab.
	/// </summary>
	void Dragging(){
		Vector3 newPosition = Camera.main.ScreenToWorldPoint(Singleton.TouchZeroPosition());
		Vector2 stretch = newPosition - catapult.position;
		aimingMode = true;
		pooff = false;
		if(!stretchSoundPlayed){
			PlaySound (0);
		}

		stretchSoundPlayed = true;

		if(!triggerOn){
			anim.SetTrigger("Spell");
			color.Light ();
			triggerOn = true;
		}

		if(stretch.sqrMagnitude > maxStretchSqr) {
			rayToMouse.direction = stretch;
			newPosition = rayToMouse.GetPoint(maxStretch);
		}
		
		newPosition.z = 0;
		transform.position = newPosition;
	}
	
	/// <summary>
	/// The band end extends past the projectile centre by circleRadius along the
	/// front-anchor-to-projectile direction, so both bands wrap behind it. For example, a distance
	/// of 2 and a radius of 0.5 put the end 2.5 from the front anchor.
	/// </summary>
	void LineRendererUpdate() {
		Vector2 catapultToProjectile = transform.position - catapultLineFront.transform.position;
		leftCatapultToProjectile.direction = catapultToProjectile;
		Vector3 holdPoint = leftCatapultToProjectile.GetPoint(catapultToProjectile.magnitude + circleRadius);
		catapultLineFront.SetPosition(1, holdPoint);
		catapultLineBack.SetPosition(1, holdPoint);
	}
	/// <summary>
	/// Spawns the next point prefab in turn each time dely runs out, and only while inFire. The
	/// next gap is 0.1 s above speed 30 and 0.21 s otherwise.
	/// </summary>
	void Painting(){	//Система отрисовки следа полета астероида
		draw.ast = this.gameObject;
		
		if (inFire && dely<=0){
			Instantiate(point[marckCounter], this.gameObject.transform.position, this.gameObject.transform.rotation);
			marckCounter++;
			if(marckCounter >= point.Length){
				marckCounter = 0;
			}

			Rigidbody2D rb= GetComponent <Rigidbody2D> ();
			
			if(rb.velocity.magnitude > 30){
				dely = 0.1f;
				
			} else {
				dely = 0.21f;
			}
		}
	}

	/// <summary>
	/// Bounds of the random AI target, copied in Start.
	/// </summary>
	private float minX;					//Костыль рандомной стрельбы
	private float minY;
	private float maxX;					//Костыль рандомной стрельбы
	private float maxY;
	private Vector3 asteroidNewPos;
	/// <summary>
	/// The clamped target whose offset sets the AI launch velocity in Fire.
	/// </summary>
	private Vector3 hypothFirePosition;
	/// <summary>
	/// Armed when fireDely reaches zero, and it starts the spellDely countdown.
	/// </summary>
	bool readyForMagick = false;
	/// <summary>
	/// Keeps the player spell setup from repeating each frame while spell stays on.
	/// </summary>
	bool superSpell= false;
	/// <summary>
	/// The AI has chosen to split its shot; Magic consumes it, and Fire keeps MyTurn set while it
	/// is true.
	/// </summary>
	bool superPower = false;

	/// <summary>
	/// Picks a random point in the bounds and clamps it to maxStretch from the catapult; that
	/// clamped point sets the launch velocity. The visible rest point is then pushed further by
	/// half the unclamped offset. For example, with the catapult at the origin, a pick of (4,0) and
	/// maxStretch 3, the clamped point is (3,0) and the projectile moves to (5,0).
	/// </summary>
	void AIshooting(){								//Алгоритм стрельбы ИИ
	
		if (AI.layer != 15) {
			return;
		}
			if ((AI.layer == 15 && !Singleton.instance.flyNotFly && !Singleton.instance.leftToShot) && spring != null) {
				anim.SetBool ("SuperPower2", false);
				aimingMode = true;
				  
				this.asteroidNewPos.x = UnityEngine.Random.Range (this.minX, this.maxX);
				this.asteroidNewPos.y = UnityEngine.Random.Range (this.minY, this.maxY);
				Vector3 distNew = this.asteroidNewPos - catapult.position;

				if (distNew.sqrMagnitude > maxStretchSqr) {
					rayToMouse.direction = distNew;
					this.asteroidNewPos = rayToMouse.GetPoint (maxStretch);
				}
			
				this.asteroidNewPos.z = 0;
				this.hypothFirePosition = asteroidNewPos;
				asteroidNewPos = asteroidNewPos + distNew* 0.5f;

				StartCoroutine (GetToFirePosition (this.asteroidNewPos));
				
			}
		
	}


	/// <summary>
	/// True while the spell animation has been triggered and not yet stopped.
	/// </summary>
	bool triggerOn = false;
	/// <summary>
	/// Resetter sets this at the start of this side's turn; Fire clears it.
	/// </summary>
	public bool redy;
	/// <summary>
	/// Acts only while still on the spring with the countdown done, and restarts the countdown at
	/// 7.2. Under StopGame the projectile is destroyed instead of launched. Velocity is (launchPos
	/// − hypothFirePosition) × 40, so it comes from the chosen target, not from where the
	/// projectile visibly rests.
	/// </summary>
	private void Fire(){
		if (spring != null && fireDely<= 0) {

			this.pooff = false;
			fireDely = 7.2f;
			this.myAudio.loop = false;
			PlaySound (1);
			Rigidbody2D rb = GetComponent<Rigidbody2D>();
			rb.isKinematic = false;
		if(!Singleton.instance.StopGame)
			{
				Destroy (spring);
				Resetter.Instance.projectile = rb;
				rb.velocity = (launchPos - (Vector2)this.hypothFirePosition) *40;
				rb.angularVelocity = 3000;

			

				catapultLineFront.enabled = false;
				catapultLineBack.enabled = false;
			} else {
				Destroy (this.gameObject);
			}
		
			redy=false;
			aimingMode = false;
			sight = false;
			
			this.asteroidLoaded = false;
			Singleton.instance.flyNotFly = !Singleton.instance.flyNotFly;
			FollowCam.S.WhatchingFire = true;
			Singleton.instance.PhythicManager(true);
			reseter.leftToShot = true;
			asteroidLounch2 =true;
			AIthinking = false;
			// With a split pending, the turn stays open so Magic can run during the flight.
			if(!superPower){
				MyTurn = false;
			}
			FollowCam.S.setPoi("30", this.gameObject);

			if(!asteroidLoaded && asteroidLounch2 ){
					
					anim.SetTrigger("stopSpell");

					triggerOn = false;
					color.Light ();
				}

		}
		

	}

	/// <summary>
	/// Each step moves speed × Time.deltaTime, one frame's time, but steps are 0.075 s apart, so
	/// the actual pace is slower than 14 units/s. The loop stops when the next step would take the
	/// projectile further from the target; it then waits 0.75 s and calls Fire.
	/// </summary>
	IEnumerator GetToFirePosition(Vector3 firePos){
			PlaySound (0);
			Vector3 line = firePos - this.transform.position;
			float distance = line.sqrMagnitude;
			Vector3 direction = line.normalized;
			float speed = 14;
			while (true) {
				Vector3 newPos = this.transform.position + (direction * speed * Time.deltaTime);
				float newDistance = (firePos - newPos).sqrMagnitude;
				if (newDistance > distance)
					break;
				this.transform.position = newPos;
				distance = newDistance;
				yield return new WaitForSeconds (0.075f);
			}
			yield return new WaitForSeconds (0.75f);
			Fire ();


	}
	//Система магии
	void Magic(){
		// AI split spell, for layer 15 only. It needs a flight launched by this projectile, mana,
		// a chosen superPower and no split yet. It spawns the same pair of clones as the player
		// spell, spins them, uses up mana and ends the AI turn.
		if (AI.layer != 15) {
			return;
		}
		if(!pooff && spellDely<=0 && Singleton.instance.flyNotFly && mana>0 && superPower && asteroidLounch2){

			var ast = Instantiate(astClone, new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y+3.5f, this.gameObject.transform.position.z), Quaternion.identity);
			var ast2 = Instantiate(astClone, new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y-3.5f, this.gameObject.transform.position.z), Quaternion.identity);


			Instantiate (MagicPuff, transform.position, transform.rotation);
			PlaySound (2);

			Vector2 addForce = new Vector2(0,5);
			ast.layer = 12;
			ast2.layer = 12;
			Rigidbody2D rb1 = ast.GetComponent<Rigidbody2D>();
			rb1.velocity =  this.gameObject.GetComponent<Rigidbody2D>().velocity + addForce;
			rb1.angularVelocity = 3000;

			if(this.gameObject.transform.position.y >= -6){
				
				Vector2 addForce2 = new Vector2(0,-5);
				Rigidbody2D rb2 = ast2.GetComponent<Rigidbody2D>();
				rb2.velocity =  this.gameObject.GetComponent<Rigidbody2D>().velocity + addForce2;
				rb2.angularVelocity = 3000;
			}
			this.pooff = true;
			this.superPower = false;

			manaDecres.ManaDecreser();
			FollowCam.S.setPoi("23", this.gameObject);

			MyTurn = false;

		}
	}
	/// <summary>
	/// True from launch until the first collision or the end of the flight; it gates trail markers.
	/// </summary>
	public bool inFire = false;
	void OnCollisionEnter2D(Collision2D collision){
			inFire = false;
	}
}
