/*
 * Plays a one-shot break effect: each stone gets a random impulse, and the explosion gets a random
 * spin and a playback speed. The effect object is destroyed after one second and the explosion
 * after its clip length scaled by that speed.
 */
using UnityEngine;

public class DestructionFX : MonoBehaviour {
	public Rigidbody2D[] stones;
	public Animator explosion;
	public float explosionSpeed;

	void Start() {
		foreach(var s in stones) {
			s.AddForce(UnityEngine.Random.insideUnitCircle * 1000f);
		}
		explosion.transform.Rotate(0, 0, UnityEngine.Random.Range(0f, 360f));
		Destroy(this.gameObject, 1f);
		Destroy(explosion.gameObject, explosion.GetCurrentAnimatorStateInfo(0).length / explosionSpeed);
		explosion.speed = explosionSpeed;
	}
}
