/*
 * Side-scrolling camera controller. Update handles mouse or touch drags that pan the camera,
 * converts the last few frames of movement into a fling handled by CameraMove, and, while
 * something is flying, grows the orthographic size and raises the view to keep the point of
 * interest in frame. FixedUpdate eases the x position toward the point of interest with a ramping
 * interpolation factor and drops the target once it sleeps or is reached. Panning and following
 * are kept between camXLimit2 and camXLimit, and every move also updates the background
 * controller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TestFollowCam : MonoBehaviour {
	public static FollowCam S;
	
	public Vector2 minXY;
	public bool EndGame = false;
	public bool Lock = false;
	private GameObject savedCombatManager;
	private BackgroundCameraController back;
	
	private GameObject _poi;
	
	public float camZ;
	private float _easing = 0.05f;
	private float realEasing = 0.1f;
	private Vector2 mouseWPos;
	private Vector3 mouseMoov;
	private float minSize = 45;
	private float maxSize = 55;
	public float camXLimit = 180f;
	public float camXLimit2 = -115f;
	public float camYLimit = 35f;
	public bool Manu = false;
	public bool FreeseCamera;
	/// <summary>
	/// Camera x positions from the last frames of a drag, capped at savedPosCount, used to estimate
	/// the release speed.
	/// </summary>
	private Queue<float> savedPosX;
    private int savedPosCount = 5;
    public bool WhatchingFire;
    public Transform Bottom;

	
	/// <summary>
	/// Any change to the target easing resets realEasing to 0.0005, and FixedUpdate then raises it
	/// by deltaTime/5 each step. Switching from 0.1 to 0.2 therefore restarts the follow slowly and
	/// ramps up by about 0.004 per 0.02 s step.
	/// </summary>
	public float easing {
		get{ return _easing; }
		set{ 
			if(realEasing > value)
			{
				realEasing = value;
			}
			if(value != _easing)
			{
				realEasing = 0.0005f;
			}
			_easing = value;
		}
	}
	public GameObject poi()
	{
		return _poi;
	}
	
    /// <summary>
    /// Only the target is stored; the string argument has no effect here.
    /// </summary>
    public void setPoi(string st, GameObject target)
	{
        _poi = target;
	}
	
	void Awake(){
		camZ = this.transform.position.z;
	}
	
	void Start()
	{
        savedPosX = new Queue<float>(savedPosCount);
		if (!EndGame) {
			setPoi("2404", Singleton.instance.CatapultTransform1);
		}
		
		savedCombatManager = CombatManager.Instance.gameObject;
		if(savedCombatManager != null){
			Camera.main.orthographicSize = minSize; 
			back = savedCombatManager.GetComponent<BackgroundCameraController>();
		}
	}


	public void SetCamera(){
		StartCoroutine(SetCameraToNormal());
	}

	IEnumerator SetCameraToNormal()
	{
		// Zooms back in by 0.5 every 0.01 s until the size is no larger than minSize (45).
		while(Camera.main.orthographicSize > minSize)
		{
			Camera.main.orthographicSize -= 0.5f;
			yield return new WaitForSeconds(0.01f);
		}
	}

	public void SeeCastel1()
	{
		if (!EndGame) {
			setPoi("-2", GameObject.FindGameObjectWithTag("fortress1"));
		}
	}
	public void SeeCastel2()
	{
		if (!EndGame) {
			setPoi("-3", GameObject.FindGameObjectWithTag("fortress2"));
		}
	}
	
	/// <summary>
	/// Clamps the main camera one unit inside either x limit and clears the current mouse movement.
	/// Below the right limit it clears the point of interest of the static FollowCam.
	/// </summary>
	public void CameraSetup()
	{
		if(Camera.main.transform.position.x >= camXLimit)
		{
			mouseMoov = Vector3.zero;
			Camera.main.transform.position = new Vector3(camXLimit - 1, this.transform.position.y, this.transform.position.z);
		}
		else{
			S.setPoi("12", null);
		}

		if(Camera.main.transform.position.x <= camXLimit2)
		{
			mouseMoov = Vector3.zero;
			Camera.main.transform.position = new Vector3(camXLimit2 + 1, this.transform.position.y, this.transform.position.z);
		}
	}
	
	bool OnTouchUp(){
		if(Input.touchCount > 0){
			Touch t = Input.GetTouch(0);
			return t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
		}
		return false;
	}
	bool OnTouch(){
		if(Input.touchCount > 0){
			Touch t = Input.GetTouch(0);
			return t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary;
		}
		return false;
	}
	
	bool OnTouchDown(){
		if(Input.touchCount > 0){
			Touch t = Input.GetTouch(0);
			return t.phase == TouchPhase.Began;
		}
		return false;
	}
	
	IEnumerator CameraMove(float speed){
		float speedLimit;
		
		speedLimit = 190f;
		// The fling speed is clamped to ±190 units per second.
		speed = Mathf.Abs(speed) > speedLimit ? speed > 0 ? speedLimit : -speedLimit : speed;
		// Each frame, speed moves toward zero by 1.2·deltaTime and is then divided by 1.05.
		// Starting from 190, the division alone brings it under 1.1 after about 105 frames.
		while(Mathf.Abs(speed) > 1.1f){
			Vector3 newPos = this.transform.position + new Vector3(speed, 0, 0) * Time.deltaTime;
			// Reaching either limit moves the main camera one unit inside that limit and ends the
			// fling.
			if(newPos.x >= camXLimit)
			{
				mouseMoov = Vector3.zero;
				Camera.main.transform.position = new Vector3(camXLimit - 1, this.transform.position.y, this.transform.position.z);
				break;
			}

			if(newPos.x <= camXLimit2)
			{
				mouseMoov = Vector3.zero;
				Camera.main.transform.position = new Vector3(camXLimit2 + 1, this.transform.position.y, this.transform.position.z);
				break;
			}
			
			this.transform.position = newPos;
			
			
			speed -= (speed > 0 ? Time.deltaTime : - Time.deltaTime) * 1.2f;
			speed /= 1.05f;
			if(savedCombatManager != null){
				back.SetPosition(this.transform.position);
			}
			yield return 0;
		}
		
	}
	
    void Update()
    {
		if(EndGame)
		{
			return;
		}
        // A new press stops any fling in progress and records the world point under the pointer as
        // the drag anchor.
        if(!FreeseCamera && (OnTouchDown() || Input.GetMouseButtonDown(0)))
		{
			StopAllCoroutines();
			
			Vector3 mousePos = Singleton.TouchZeroPosition();
			mouseWPos = Camera.main.ScreenToWorldPoint(mousePos);
		}
		else if(OnTouchUp() || Input.GetMouseButtonUp(0)){
			mouseWPos = Vector2.zero;
			LodeLevelNum.NotLoad = false;
			if(savedPosX.Count > 0)
			{
				float oldX = savedPosX.Peek();
				// Average x speed over the buffered frames. For example, 5 samples covering 10
				// units with deltaTime 0.02 give 10 / 0.1 = 100 units per second.
				float speedX = (transform.position.x - oldX) / (Time.deltaTime * savedPosX.Count);
				
				if(!Manu && !Units.sight){
		 			StartCoroutine(CameraMove(speedX));
				}
			}
			savedPosX.Clear();
		}
		else if(OnTouch() || Input.GetMouseButton(0)){
			// A zero anchor means no drag began, for example while the camera is frozen, so
			// movement is ignored.
			if(mouseWPos != Vector2.zero){
				Vector2 mousePos = Singleton.TouchZeroPosition();
				Vector2 newpos = Camera.main.ScreenToWorldPoint(mousePos);
				
				if(!Manu && back != null){
					back.SetPosition(this.transform.position);
				}
				// Moving the camera by anchor minus current world point keeps the grabbed world
				// point under the pointer.
				mouseMoov = mouseWPos - newpos;
				
				Camera.main.transform.position += mouseMoov;
				// A squared movement of 15 or more (about 3.9 units) sets LodeLevelNum.NotLoad,
				// which the next release clears.
				if(mouseMoov.sqrMagnitude >= 15){
					LodeLevelNum.NotLoad = true;
				}
				
				
				savedPosX.Enqueue(transform.position.x);
				if(savedPosX.Count > savedPosCount)
				{
					savedPosX.Dequeue();
				}
			}
		}

		if(Camera.main.orthographicSize >= maxSize && !Singleton.instance.flyNotFly)
		{
			float yStep = 0;
			float cameraSize = Camera.main.orthographicSize;
			for(float i = cameraSize; i < cameraSize - 50; i--)
			{
				yStep -= 0.07f;
			}
			Camera.main.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + yStep, -10);
			Camera.main.orthographicSize = maxSize;
		}
		if(poi() != null && Singleton.instance.flyNotFly)
		{
			
			float yStep = 0;
			float cameraSize = Camera.main.orthographicSize;
			// The target size is the point of interest's distance from y = 0 plus 4.
			float odzSize = Mathf.Abs(poi().transform.position.y) + 4;
			float camY = Camera.main.transform.position.y;
			// Grows the size by 0.1 per whole unit below the target and raises the view 0.07 per
			// step while the camera y is at most camYLimit. For example, a size of 45 and a target
			// y of 50 (target 54) give 9 steps: size 45.9 and yStep 0.63.
			for(float i = cameraSize; i < odzSize; i++)
			{
				cameraSize += 0.1f;
				if(camY <= camYLimit)
				{
					yStep += 0.07f;
				}
			}

			if(!Singleton.instance.Pause){
				// Outside pause, the size shrinks by 0.1 per whole unit above the target.
				for(float i = cameraSize; i > odzSize; i--)
				{
					cameraSize -= 0.1f;
				}
			}
			


			Camera.main.orthographicSize = cameraSize;
			Camera.main.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + yStep, -10);
			if(Camera.main.orthographicSize >= maxSize)
			{
				Camera.main.orthographicSize = maxSize;
			}
		}
		if(back != null){
			back.SetPosition(this.transform.position);
		}
	}

    /// <summary>
    /// Sets the camera height so the bottom edge of the view sits on Bottom; the orthographic size
    /// is half the view height.
    /// </summary>
    void ScreenSetup()
    {
        float bY = Bottom.position.y;
        float cameraSize = Camera.main.orthographicSize;
        this.transform.position = new Vector3(this.transform.position.x, bY + cameraSize, this.transform.position.z);
    }

    /// <summary>
    /// Each call moves 10% of the remaining x distance toward the castle and keeps the saved z.
    /// </summary>
    public void SeeEnd(GameObject castle)
	{
		Vector3 destination = new Vector3(castle.transform.position.x, this.transform.position.y);
		destination = Vector2.Lerp(this.transform.position, destination, 0.1f);
		
		destination.z = camZ;
		this.transform.position = destination;
		if(back != null){
			back.SetPosition(this.transform.position);
		}
	}
	
	void FixedUpdate(){
		if(poi() == null)
		{
			return;
		}
		if(FreeseCamera)
		{
			// Freezing drops the target, and the early return at the top of this method then makes
			// later steps do nothing.
			setPoi("-1", null);
			return;
		}
		if(Singleton.instance.flyNotFly)
		{
			easing = 0.2f;
		}
		else
		{
			easing = 0.1f;
		}
		
		Vector3 destination;
		if(poi() == null){
			destination = Vector3.zero;
		} 
		else {
			if(back != null && !Manu){
				back.SetPosition(this.transform.position);
			}
			destination = new Vector3(poi().transform.position.x, this.transform.position.y, - 10);
			// A sleeping Damager rigidbody has come to rest, so the camera stops following it.
			if(poi().tag == "Damager" && poi().GetComponent<Rigidbody2D>().IsSleeping())
			{
				setPoi("13", null);
				return;
			}
		}
		if(!Singleton.instance.flyNotFly)
		{
			// When nothing is flying, the target is released once the camera is within one unit of
			// it.
			if(Mathf.Abs(destination.x - this.transform.position.x) < 1)
			{
				setPoi("53", null);
			}
		}
		
		if(easing > realEasing)
		{
			realEasing += Time.deltaTime / 5f;
		}
		// Vector2.Lerp drops z, so camZ is restored before assigning. Destinations outside the x
		// limits are discarded, so the camera stays put.
		destination = Vector2.Lerp(this.transform.position, destination, realEasing);
		
		if(destination.x < camXLimit && destination.x > camXLimit2){
			destination.z = camZ;
			this.transform.position = destination;
		}
	}
}
