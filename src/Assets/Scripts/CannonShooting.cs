/*
 * Runs the right side's cannon in two modes, chosen by layer. On layer 15, Update fires by itself
 * when the static MyTurn and redy are both set, nothing is flying and it is not the left's turn.
 * It counts dely down, picks a random angle between minAngle and maxAngle and shoots; with no
 * shells left it passes the turn to ProjectileDragging2. On any other layer, a press, aim and
 * release fire it as on the left, but only when it is not the left's turn. Shoot clears MyTurn,
 * redy and aimingMode, restarts dely and marks the left as next to shoot.
 */
using UnityEngine;

//The right side's cannon: the computer fires it by itself (layer 15), the second player by press, aim and release
public class CannonShooting : MonoBehaviour
{
    public static bool aimingMode;
    public static bool MyTurn;
    public bool redy;
    public GameObject barrel;
    public Transform muzzle;
    public GameObject shellPrefab;
    public GameObject blowShellPrefab;
    public Canno2Ammo ammoManager;
    public float shellSpeed = 70f;
    public float minAngle = 120f;
    public float maxAngle = 160f;

    private CataReeseter cataReset;
    private Resetter reset;
    /// <summary>
    /// Seconds of delay before the computer fires. It only counts down while every condition in
    /// Update holds, and it is restored to 2 only in Shoot, so any part already spent carries over
    /// to the next try.
    /// </summary>
    private float dely = 2f;

    void Start()
    {
        cataReset = CataReeseter.Instance;
        reset = Resetter.Instance;
        aimingMode = false;
        MyTurn = false;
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
            return touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
        }
        return false;
    }

    void Update()
    {
        // The aiming code below still runs after this block, but aimingMode can only be set on a
        // layer other than 15.
        if (MyTurn && gameObject.layer == 15 && redy && !Singleton.instance.flyNotFly && !Singleton.instance.leftToShot)
        {
            if (AnyShells())
            {
                dely -= Time.deltaTime;
                if (dely <= 0 && !Singleton.instance.StopGame)
                {
                    // Angles from 120 to 160 degrees point up and to the left, toward the left
                    // castle.
                    barrel.transform.rotation = Quaternion.Euler(0, 0, Random.Range(minAngle, maxAngle));
                    Shoot();
                }
            }
            else
            {
                // With no shells left, the turn passes to ProjectileDragging2 and this cannon
                // stops trying.
                ProjectileDragging2.MyTurn = true;
                MyTurn = false;
            }
        }

        if (!aimingMode)
            return;

        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Singleton.TouchZeroPosition());
        Vector2 direction = mousePos - (Vector2)barrel.transform.position;
        barrel.transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);

        if ((OnTouchUp() || Input.GetMouseButtonUp(0)) && !Singleton.instance.flyNotFly)
        {
            Shoot();
        }
    }

    void Shoot()
    {
        aimingMode = false;
        // Clearing MyTurn and redy stops the automatic branch until they are set again.
        MyTurn = false;
        redy = false;
        dely = 2f;
        Canno2Ammo.Bullet bullet = ammoManager.IsThereAnyBullets(Canno2Ammo.Bullet.Normal) ? Canno2Ammo.Bullet.Normal : Canno2Ammo.Bullet.Blow;
        ammoManager.UseBullet(bullet);
        GameObject shell = Instantiate(bullet == Canno2Ammo.Bullet.Normal ? shellPrefab : blowShellPrefab, muzzle.position, barrel.transform.rotation);
        Rigidbody2D shellRigidbody = shell.GetComponent<Rigidbody2D>();
        shellRigidbody.isKinematic = false;
        shellRigidbody.velocity = barrel.transform.right * shellSpeed;

        Singleton.instance.flyNotFly = true;
        FollowCam.S.WhatchingFire = true;
        // This is the mirror of the left cannon: leftToShot becomes true and PhythicManager gets
        // true.
        reset.leftToShot = true;
        Singleton.instance.PhythicManager(true);
        cataReset.shel = shellRigidbody;
        FollowCam.S.setPoi("cannon", shell);
    }

    void OnPointerDown()
    {
        OnMouseDown();
    }

    void OnMouseDown()
    {
        // The computer's cannon ignores presses.
        if (Singleton.instance.Pause || gameObject.layer == 15)
            return;

        if (!Singleton.instance.leftToShot && !Singleton.instance.flyNotFly && AnyShells())
        {
            aimingMode = true;
        }
    }
}
