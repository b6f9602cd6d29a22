/*
 * Explosive object that loses health on hard impacts and explodes once its health reaches zero.
 * Each collision subtracts the impact speed above 15 from health, so a hit at relative speed 18
 * takes 3 and the default health of 3 reaches 0. The explosion plays an animation and sound and
 * pushes and damages TargetDamage objects within radius 15. It then makes the body kinematic,
 * disables its collider and destroys it after two seconds.
 */
using UnityEngine;

public class Blow : MonoBehaviour
{
    public bool boom;
    public float health = 3f;
    public AudioClip clip;

    private AudioSource myAudio;
    private Animator Anim;
    private bool didBoom;
    private float limitVelocity = 15f;


    void Start()
    {
        Anim = transform.GetChild(0).GetComponent<Animator>();
        myAudio = GetComponent<AudioSource>();
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.relativeVelocity.magnitude > limitVelocity)
        {
            health -= (collision.relativeVelocity.magnitude - limitVelocity);
        }

        // didBoom ensures later collisions after the explosion do not trigger it again.
        if (health <= 0f && !didBoom)
        {
            Anim.SetTrigger("damajed");
            PlaySound();
            ExplousionIsArt();
            didBoom = true;
        }
    }

    void ExplousionIsArt()
    {
        // The base layer depends on whose turn it is (9 when leftToShot, otherwise 8) and is
        // combined with layers 16, 17, 19 and 20.
        int layer = Singleton.instance.leftToShot ? 9 : 8;
        int layerMask = 1 << layer;
        layerMask = layerMask | 1 << 16 | 1 << 17 | 1 << 19 | 1 << 20;

        RaycastHit2D[] hits = Physics2D.CircleCastAll(transform.position, 15, Vector2.zero, 9, layerMask);

        for(int i = 0; i < hits.Length; i++) {
            Vector2 pos = hits[i].transform.position - transform.position;
            float range = Vector2.Distance(hits[i].transform.position, transform.position);
            // Distance is clamped to at least 1, so the push peaks at 250 and the damage at 42 or
            // 24. A target 5 units away is pushed at speed 50.
            if(range < 1)
            {
                range = 1;
            }
            Vector2 vel = pos.normalized * 250 / range;
            var target = hits[i].transform.GetComponent<TargetDamage>();
            if(target == null)
                continue;
            // Targets with isTagEqualsToBot that have not been blown yet take 42/range and get
            // their own Blow call once; all other targets, including ones already blown, take
            // 24/range.
            if (target.isTagEqualsToBot && !target.blowed)
            {
                target.myRigidbody.velocity = vel;
                target.DecreseHP(42 / range);
                target.Blow();
                target.blowed = true;
            }
            else
            {                
                target.myRigidbody.velocity = vel;
                target.DecreseHP(24 / range);
            }

        }
        boom = true;
        gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
        gameObject.GetComponent<CircleCollider2D>().enabled = false;
        Destroy(gameObject, 2f);
    }

    void PlaySound()
    {
        // A mute preference of 1 suppresses the sound.
        if (PlayerPrefs.GetInt("mute") == 1)
            return;
        myAudio.clip = clip;
        myAudio.Play();
    }
}
