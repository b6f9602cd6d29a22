/*
 * Shows the remaining shells of each ammo kind as child objects. UseBullet plays the first child's
 * "Loaded" animation and sound and destroys it, and IsThereAnyBullets reports whether any children
 * remain.
 */
using UnityEngine;

public class SlingShotAmmo : MonoBehaviour {

	public enum Bullet
	{
		Birn,
		Normal
	}

	public Transform[] Bullets;

	SoundManager sound;

	void Start()
	{
		sound = SoundManager.Instance;
	}

	public void UseBullet(Bullet b)
	{
		// The enum value indexes Bullets, so the array must be ordered like the enum: Birn at 0
		// and Normal at 1.
		Transform child = Bullets[(int)b];
		if(child.childCount == 0)
		{
			return;
		}
		
		Transform bullet = child.GetChild(0);
		
		bullet.GetComponent<Animator>().SetTrigger("Loaded");
		
		sound.PlaySound(SoundType.ShelPoof);
		// The 0.15 s delay lets the animation and sound start before the shell object is removed.
		Destroy(bullet.gameObject, 0.15f);
	}

	public bool IsThereAnyBullets(Bullet b)
	{
		Transform child = Bullets[(int)b];
		return child.childCount != 0;
	}
}
