/*
 * Spawns one projectile from prefab as a child of this transform, initializes it with the emitter,
 * character and index before activating it, then plays an optional sound.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class EmitterController : MonoBehaviour {
    public EmittedObjectController prefab;
    public CharacterController character;
    private AudioSource audioEffect;
    // Use this for initialization
    void Start () {
	    audioEffect = GetComponent<AudioSource>();
	}
	

    public void emit(AbstractEmitter emitter, int idx) {
        EmittedObjectController ball = Instantiate(prefab, transform);
        ball.init(emitter, character, idx);
        ball.gameObject.SetActive(true);
        if (audioEffect != null) {
            audioEffect.Play();
        }
    }

}
