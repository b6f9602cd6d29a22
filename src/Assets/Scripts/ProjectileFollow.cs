/*
 * Keeps this object's x on the projectile's x every frame, clamped between farLeft and farRight,
 * and leaves y and z unchanged.
 */
using UnityEngine;

public class ProjectileFollow : MonoBehaviour {
	public Transform slingshot;
	public Transform slingshot2;
	public Transform projectile;
	public Transform farLeft;
	public Transform farRight;

	void Update() {
		Vector3 tempPos = transform.position;
		tempPos.x = projectile.position.x;
		tempPos.x = Mathf.Clamp(tempPos.x, farLeft.position.x, farRight.position.x);
		transform.position = tempPos;
	}
}
