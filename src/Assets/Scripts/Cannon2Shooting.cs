/*
 * Handles the left player's cannon. A press on the cannon, during the left's turn with no shot in
 * flight and shells left, turns on the static aimingMode. From then on, each Update points the
 * barrel at the first touch or the mouse, and a release calls Shoot. Shoot takes a Normal shell
 * before a Blow shell, launches it along the barrel, and updates the turn state in Singleton,
 * Resetter and CataReeseter and the camera in FollowCam. aimingMode is static, so it is shared by
 * every instance and cleared in Start.
 */
using UnityEngine;

//The left player's cannon: press it, point the barrel, let go to fire
public class Cannon2Shooting : MonoBehaviour
{
    public static bool aimingMode;
    public GameObject barrel;
    public Transform muzzle;
    public GameObject shellPrefab;
    public GameObject blowShellPrefab;
    public Canno2Ammo ammoManager;
    public float shellSpeed = 70f;

    private CataReeseter cataReset;
    private Resetter reset;

    void Start()
    {
        cataReset = CataReeseter.Instance;
        reset = Resetter.Instance;
        aimingMode = false;
    }

    bool AnyShells()
    {
        return ammoManager.IsThereAnyBullets(Canno2Ammo.Bullet.Normal) || ammoManager.IsThereAnyBullets(Canno2Ammo.Bullet.Blow);
    }

    bool OnTouchUp()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            // Only the first touch counts; a lift or a cancel both act as a release.
            return touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
        }
        return false;
    }

    void Update()
    {
        if (!aimingMode)
            return;

        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Singleton.TouchZeroPosition());
        Vector2 direction = mousePos - (Vector2)barrel.transform.position;
        barrel.transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);

        // Firing also needs no shot already in flight.
        if ((OnTouchUp() || Input.GetMouseButtonUp(0)) && !Singleton.instance.flyNotFly)
        {
            Shoot();
        }
    }

    void Shoot()
    {
        aimingMode = false;
        // Normal shells go first. With 3 Normal and 2 Blow, the first three shots are Normal and
        // the last two are Blow.
        Canno2Ammo.Bullet bullet = ammoManager.IsThereAnyBullets(Canno2Ammo.Bullet.Normal) ? Canno2Ammo.Bullet.Normal : Canno2Ammo.Bullet.Blow;
        ammoManager.UseBullet(bullet);
        GameObject shell = Instantiate(bullet == Canno2Ammo.Bullet.Normal ? shellPrefab : blowShellPrefab, muzzle.position, barrel.transform.rotation);
        Rigidbody2D shellRigidbody = shell.GetComponent<Rigidbody2D>();
        shellRigidbody.isKinematic = false;
        // The shell flies along the barrel's right vector at shellSpeed, so the aim angle alone
        // sets the direction.
        shellRigidbody.velocity = barrel.transform.right * shellSpeed;

        // While flyNotFly is true, this script will neither start a new aim nor fire.
        Singleton.instance.flyNotFly = true;
        FollowCam.S.WhatchingFire = true;
        reset.leftToShot = false;
        Singleton.instance.PhythicManager(false);
        cataReset.shel = shellRigidbody;
        FollowCam.S.setPoi("cannon2", shell);
    }

    void OnPointerDown()
    {
        // Presses from either input path take the same checks.
        OnMouseDown();
    }

    void OnMouseDown()
    {
        if (Singleton.instance.Pause)
            return;

        if (Singleton.instance.leftToShot && !Singleton.instance.flyNotFly && AnyShells())
        {
            aimingMode = true;
        }
    }
}
