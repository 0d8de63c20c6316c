/*
 * Destroys this decal when it overlaps a collider tagged BackgroundDecal.
 */
using UnityEngine;

public class DecalController : MonoBehaviour {
	void OnTriggerEnter2D(Collider2D other) {
		if(other.gameObject.CompareTag("BackgroundDecal")) {
			Destroy(this.gameObject);
		}
	}
}
