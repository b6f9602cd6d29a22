/*
 * Moves its object up and to the right by a random 0.08 to 0.3 units per axis each frame, and
 * destroys it after half a second.
 */
using UnityEngine;

public class SelfDestract : MonoBehaviour
{
    float x;
    float y;
    float lifeTime = 0.5f;

    void Update()
    {
        lifeTime -= Time.deltaTime;

        x = Random.Range(0.08f, 0.3f);
        y = Random.Range(0.08f, 0.3f);


        transform.position = new Vector2(transform.position.x + x, transform.position.y + y);


        if (lifeTime <= 0f)
        {
            Destroy(gameObject);
        }

    }
}
