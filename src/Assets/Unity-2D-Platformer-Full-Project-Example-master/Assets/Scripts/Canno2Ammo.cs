/*
 * Tracks cannon ammunition as child objects under one container per Bullet kind, indexed by the
 * enum value (Blow 0, Normal 1). UseBullet plays the loaded animation and sound on the first
 * remaining child and destroys it after 0.35 s. IsThereAnyBullets reports whether a container
 * still has children.
 */
using UnityEngine;

public class Canno2Ammo : MonoBehaviour
{
    public Transform[] Bullets;

	void Start ()
    {
	}

    public void UseBullet(Bullet b)
    {
        var bullets = Bullets[(int)b];
        if(bullets.childCount == 0)
            return;

        var lastBullet = bullets.GetChild(0);
        lastBullet.GetComponent<Animator>().SetTrigger("Loaded");
        SoundManager.Instance.PlaySound(SoundType.ShelPoof);
        // Until the delayed Destroy runs, the bullet is still a child, so childCount and
        // GetChild(0) still see it for 0.35 s.
        Destroy(lastBullet.gameObject, 0.35f);
    }

    public bool IsThereAnyBullets(Bullet b)
    {
        var bullets = Bullets[(int)b];
        return bullets.childCount != 0;
    }

    public enum Bullet
    {
        Blow,
        Normal
    }
}
