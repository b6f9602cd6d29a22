/*
 * Scene-wide instance whose write-only shel property passes each non-null launched body on to
 * Resetter.Instance.projectile.
 */
using System;
using UnityEngine;

public class CataReeseter : MonoBehaviour {
	public static CataReeseter Instance;

	public Rigidbody2D shel {
		set {
			if (value != null) {
				try {
					Resetter.Instance.projectile = value;
				} catch (Exception) {
					Debug.Log ("asd");
				}
			}
		}
	}

	void Awake () {
		Instance = this;
	}
}
