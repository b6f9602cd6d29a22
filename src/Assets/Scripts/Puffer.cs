/*
 * On a collision, spawns PuffHit at the first contact point if this body's squared speed is at
 * least 1000, about 31.6 units per second.
 */
using UnityEngine;

//Create pafe for collision
public class Puffer : MonoBehaviour {

    public GameObject PuffHit;

    void OnCollisionEnter2D(Collision2D collision)
    {
        Vector3 pos = collision.contacts[0].point;
        if (gameObject.GetComponent<Rigidbody2D>().velocity.sqrMagnitude >= 1000)
                Instantiate(PuffHit, pos, transform.rotation);
    }
}
