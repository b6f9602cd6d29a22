using UnityEngine;

//This class was made for the ground floored in the second arena. It's take hp value, then it firstlu minus some hp and only then destroy with animation
public class NoOneLiveForever : MonoBehaviour {

    public int helth;

    public GameObject particles;

    /// <summary>
    /// Stays infinite until Start, so a collision before Start cannot make it drop to zero.
    /// </summary>
    private float HitPoints = Mathf.Infinity;

    private SpriteRenderer sp;
    private Rigidbody2D rig;

    void Start ()
    {
        HitPoints = helth;
        sp = GetComponent<SpriteRenderer>();
        rig = GetComponent<Rigidbody2D>();
        if (sp == null)
        {
            sp = transform.GetChild(0).GetComponent<SpriteRenderer>();
        }
    }

	void Update ()
    {
        // Once hit points reach zero this repeats every frame during the 0.4 s destroy delay.
        if (HitPoints <= 0)
        {
            sp.sprite = null;
            particles.SetActive(true);
            rig.velocity = Vector2.zero;
            Destroy(gameObject, 0.4f);
        }
	}

    void OnCollisionEnter2D (Collision2D collision)
    {
            
            // Damage is the squared relative speed / 250. An impact at speed 10 costs 0.4 hit
            // points.
            HitPoints -= collision.relativeVelocity.sqrMagnitude / 250;
    }
}
