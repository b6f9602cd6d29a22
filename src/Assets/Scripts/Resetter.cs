/*
 * Watches each launched projectile and, once it and the castle have settled, prepares the next
 * shot. Setting projectile starts ResetChecker, which polls every 0.1 s; after enough stillness it
 * calls UnivReset, which picks Reset or Reset2 by the leftToShot field, and then MoveCamera. Reset
 * spawns asteroidPerfab and sets Singleton.instance.leftToShot to true. Reset2 spawns
 * asteroidPerfab2, clears the MyTurn flags and may call AI.Fate. Start also counts scene loads in
 * PlayerPrefs and shows an ad after more than ten.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
public class Resetter : MonoBehaviour {
	public AudioClip[] arr;
	/// <summary>
	/// Every non-null assignment starts a new ResetChecker. The side passed is the opposite of
	/// Singleton.instance.leftToShot at that moment. Assigning null starts nothing.
	/// </summary>
	public Rigidbody2D projectile{
		get{return _projectile;}
		set{
			_projectile=value;
			
			if(value!=null){
				
				StartCoroutine(ResetChecker(value,!Singleton.instance.leftToShot));
			}
		}
	}
	private Rigidbody2D _projectile;
	
	/// <summary>
	/// Squared in Start; a projectile slower than this counts as still.
	/// </summary>
	public float resetSpeed = 0.05f;
	private float resetSpeedSqr;

	public bool leftToShot = true;
	
	private bool startColdown;
	
	private GameObject cataTransform;
	private GameObject cataTransform2;
	
	/// <summary>
	/// Holds the most recently awakened instance.
	/// </summary>
	public static Resetter Instance;
	
	public bool boom = false;
	public bool Discharge;
	private CannonShooting cSh;
	private SlingShot2 slSh2;
	public GameObject asteroidPerfab;
	public GameObject asteroidPerfab2;
	public GameObject astPos;
	public GameObject astPos2;
	private GameObject shell;
	private GameObject cannon;
	private GameObject cata2;
	private DrawRenderer dr;
	private AIShootingManager AI;
	void Awake () {
		Instance = this;
	}
	static string ads = "ads";

	void Start(){
		resetSpeedSqr = resetSpeed * resetSpeed;
		cataTransform = Singleton.instance.CatapultTransform1;
		cataTransform2 = Singleton.instance.CatapultTransform2;
		dr = Camera.main.GetComponent<DrawRenderer> ();
		AI = this.GetComponent<AIShootingManager>();
		cannon = GameObject.Find ("Cannon");
		if(cannon != null){
			cSh = cannon.GetComponent<CannonShooting>();
		}

		cata2 = GameObject.Find ("Catapult_SU2_2");

		if(cata2 != null){
			slSh2 = cata2.GetComponent<SlingShot2>();
			}
		// The count rises on each Start. On the 11th or later load, if an ad is ready, one is
		// shown and the count returns to 0.
		PlayerPrefs.SetInt(ads, loadsNum() + 1);
		if(loadsNum() > 10 && Advertisement.IsReady()){
			Advertisement.Show();
			PlayerPrefs.SetInt(ads, 0);
		}
	}
	static int loadsNum(){
		return PlayerPrefs.GetInt(ads);
	}
	/// <summary>
	/// Anything leaving this trigger is destroyed after 1 s. For objects that are neither
	/// castle-tagged nor named MagikAsteroid, projectile is also cleared, which ResetChecker treats
	/// as the projectile being gone.
	/// </summary>
	void OnTriggerExit2D(Collider2D other) {
		if(other.tag == "castle1" ||other.tag == "castle2") {
			Destroy(other.gameObject, 1f);
		} else {
			if(other.name.Contains("MagikAsteroid")){
			Destroy(other.gameObject, 1f);
			}else{
				Destroy(other.gameObject, 1f);
				projectile = null;
			}
		}
	}
	float whaitingForCrush = 3;
	/// <summary>
	/// The squared-speed threshold rises as whaitingForCrush falls from 3: 0.81 while it is at
	/// least 2, then 2.25, then 2 plus its magnitude once it goes below zero (for example, 3 at
	/// -1). The result is true if any castle body on that side moves at least that fast. UnivReset
	/// sets it back to 3.
	/// </summary>
	public bool IsCheckCastelCrushing(bool left) {
		whaitingForCrush -= Time.deltaTime;
		float stopVelocity;
		if(whaitingForCrush >= 2) {
			stopVelocity = 0.80999994f;
		} else if(whaitingForCrush < 2 && whaitingForCrush > 0) {
			stopVelocity = 2.25f;
		} else {
			stopVelocity = 2 + Mathf.Abs(whaitingForCrush);
		}
		var rigidbodies = Singleton.instance.GetCastelRigidbodies(left);
		for(int i = 0; i < rigidbodies.Length; ++i) {
			var rb = rigidbodies[i];
			if(rb!=null){
				if(rb.velocity.sqrMagnitude >= stopVelocity) {
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// On a right-side turn with nothing flying or aiming, the camera moves to cataTransform2 and
	/// the cannon, the shell spawned by Reset2 and the second slingshot are marked ready. On a
	/// left-side turn it moves to cataTransform.
	/// </summary>
	void MoveCamera(){
		FollowCam.S.SetCamera();
		if(!Singleton.instance.leftToShot && !Singleton.instance.flyNotFly && !ProjectileDragging2.aimingMode && !SlingShot2.aimingMode && !CannonShooting.aimingMode)
			{
		FollowCam.S.setPoi("33", cataTransform2);
				
				if(cannon != null){
				cSh.redy = true;
				}
				this.shell.GetComponent<ProjectileDragging2>().redy = true;
				if(cata2 != null){
				slSh2.redy  = true;
				}
				
				
			}
				if(Singleton.instance.leftToShot && !Singleton.instance.flyNotFly && !ProjectileDragging.aimingMode &&  !SlingShot.aimingMode && !Cannon2Shooting.aimingMode)
				{
				FollowCam.S.setPoi("34", cataTransform);
				
				
				}
	}
	void UnivReset(){
		whaitingForCrush = 3;
		if(leftToShot)
			Reset();
		else
			Reset2();
	}
	/// <summary>
	/// After a 1 s grace period, the timer restarts whenever the projectile moves or the castle is
	/// still shaking, and a reset happens after 1.8 s of calm. It reads the projectile property,
	/// not the passed body. When that first becomes null, savedTime is backdated by 1.5 s, so only
	/// 0.3 s of calm is needed: null at t=10 gives a reset after t=10.3.
	/// </summary>
	IEnumerator ResetChecker(Rigidbody2D projective,bool isLeftSide){
		yield return new WaitForSeconds(1f);
		float savedTime = Time.time;
		float stillTimeNeeded = 1.8f;
		float ifNullCheckTime = 0.3f;
		bool projectBecomeNull = false;
		while (true) {
			var projectNull=projectile == null;
			if(projectNull && !projectBecomeNull){
				projectBecomeNull = true;
				savedTime = Time.time - (stillTimeNeeded - ifNullCheckTime);
			}
			if(projectNull || projectile.velocity.sqrMagnitude < resetSpeedSqr) {
				float currentTime = Time.time;
				if(IsCheckCastelCrushing(isLeftSide)) {
					savedTime = currentTime;
				} else if(currentTime - savedTime > stillTimeNeeded) {
					UnivReset();
					MoveCamera();
					break;
				}
			} else {
				savedTime = Time.time;
			}
			yield return new WaitForSeconds(0.1f);
		}
	}
	/// <summary>
	/// Skipped under StopGame. It disables ProjectileDragging2 and enables NoOneLiveForever on
	/// every Damager-tagged object, spawns the next left projectile and clears the trail and flight
	/// flags. Clearing projectile through the setter starts no checker.
	/// </summary>
	public void Reset(){
		if(Singleton.instance.StopGame){
			return;
		}
		Singleton.instance.leftToShot = true;
		
		if(projectile!=null){
			projectile.name="old";
		}
		var projectiles = GameObject.FindGameObjectsWithTag("Damager");
		for(int i = 0; i < projectiles.Length; i++) {
			if(projectiles[i].GetComponent<ProjectileDragging2>())
				projectiles[i].GetComponent<ProjectileDragging2>().enabled = false;
			if(projectiles[i].GetComponent<NoOneLiveForever>() != null){
				projectiles[i].GetComponent<NoOneLiveForever>().enabled = true;
			}
		}
		Instantiate(asteroidPerfab,astPos.transform.position, Quaternion.identity);
		dr.ast = null;
		dr.Out = false;
		Singleton.instance.flyNotFly = false;
		if(Singleton.instance.discharge){
			Singleton.instance.discharge = !Singleton.instance.discharge;
			Singleton.instance.flyNotFly = false;
		}
		projectile = null;
		
	}
	/// <summary>
	/// Mirror of Reset for the other side. It also clears the MyTurn flags and ready marks, and
	/// asks AI.Fate to act unless TargetDamage.SecondPlayer is set.
	/// </summary>
	public void Reset2(){
		if(Singleton.instance.StopGame){
			return;
		}
		Singleton.instance.leftToShot = false;
		
		
		
		if(projectile!=null){
			projectile.name="old";
		}
		var projectiles = GameObject.FindGameObjectsWithTag("Damager");
		for(int i = 0; i < projectiles.Length; i++) {
			if(projectiles[i].GetComponent<ProjectileDragging>())
				projectiles[i].GetComponent<ProjectileDragging>().enabled = false;
			if(projectiles[i].GetComponent<NoOneLiveForever>() != null){
				projectiles[i].GetComponent<NoOneLiveForever>().enabled = true;
			}
		}
		this.shell = Instantiate(asteroidPerfab2,astPos2.transform.position, Quaternion.identity);
		
		ProjectileDragging2.MyTurn = false;
		SlingShot2.MyTurn = false;
		CannonShooting.MyTurn = false;
		
		
		dr.ast = null;
		dr.Out = false;
		if(cannon != null){
			cSh.redy = false;
		}
		if(cata2 != null){
			slSh2.redy = false;
		}
		Singleton.instance.flyNotFly = false;
		if(Singleton.instance.discharge){
			Singleton.instance.discharge = !Singleton.instance.discharge;
			Singleton.instance.flyNotFly = false;
		}
		if(!TargetDamage.SecondPlayer){
			this.AI.Fate();
		}
		
		projectile = null;
		
	}

}
