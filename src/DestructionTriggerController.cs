/*
 * Destroys this object once it overlaps a collider on an object named BackgroundDestroyer.
 */
using UnityEngine;

public class DestructionTriggerController : MonoBehaviour {
	public BackgroundController background;

	private void OnTriggerEnter2D(Collider2D other) {
		if("BackgroundDestroyer".Equals(other.name)) {
			Destroy(gameObject);
		}
	}
}
