/*
 * Fire projectile that burns for four seconds after it first collides. On contact while the timer
 * is positive, it swaps the flying fire for ground fire and damages TargetDamage objects it
 * touches at 2.8 HP per second. When the timer runs out, the ground fire is switched off.
 */
using UnityEngine;

public class Birning : MonoBehaviour
{
    public GameObject FlyFire;
    public GameObject GroundFire;

    bool off;
    bool blow;
    bool birn;
    float time = 4;

    void Update()
    {
        // The timer only counts down after a collision sets birn; once it drops below zero, the
        // ground fire is hidden and off stops any further countdown.
        if (time >= 0 && !off)
        {
            if (birn)
            {
                time -= Time.deltaTime;
            }
        }
        else
        {
            GroundFire.SetActive(false);
            off = true;
        }
    }

    void OnCollisionEnter2D ()
    {
        birn = true;
    }

    void OnCollisionStay2D(Collision2D other)
    {
        if (time > 0)
        {
            var target = other.gameObject.GetComponent<TargetDamage>();
            if (target != null)
            {
                target.DecreseHP(Time.deltaTime * 2.8f);
            }
            if (!blow)
            {
                FlyFire.SetActive(false);
                GroundFire.SetActive(true);
                blow = true;
            }
        }
    }
}
