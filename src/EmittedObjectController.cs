/*
 * Drives one projectile spawned by EmitterController. init links it to its emitter and character,
 * picks a sprite by index, and makes index 0 the interacting projectile. Trigger contacts are
 * handled when physical is false, and solid collisions when it is true. On a Block, after timeout
 * seconds, the interacting projectile digs the block, and every projectile hides its sprite,
 * spawns destruction FX and may kick the character back. A BottomTrigger destroys the projectile;
 * for the interacting one it also reports the block's bottom hit to the character and tells the
 * emitter the shot is done.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class EmittedObjectController : MonoBehaviour {
    public bool alive = true;
    public Sprite[] sprites;
    public SpriteRenderer sprite;
    public CharacterController character;
    public GameObject destructionFXPrefab;
    public bool blowbackAfterCollision;

    public float timeout;
    private bool interact;
    public bool physical;
    
    private bool collisionRegistered;
    private AbstractEmitter emitter;
    private bool effectPlayed;
    private AudioSource audioEffect;

    // Use this for initialization
    void Start () {
	    
	}

    private void Update() {
        
    }

    /// <summary>
    /// RocketController overrides this and calls it first. If sprites has no entry at idx, the
    /// prefab's own sprite is kept.
    /// </summary>
    public virtual void init(AbstractEmitter emitter, CharacterController character, int idx) {
        audioEffect = GetComponent<AudioSource>();
        this.emitter = emitter;
        this.character = character;
        if (idx == 0) {
            name = "Shovel";
            interact = true;
        }

        if (sprites.Length > idx) {
            sprite.sprite = sprites[idx];
        }
    }

    private void OnTriggerEnter2D(Collider2D other) {
        if (physical) {
            return;
        }

        if (interact) {
            if (other.gameObject.CompareTag("Block")) {
                var block = other.GetComponent<DiggedBlockController>();
                StartCoroutine(digg(block));
                
            }

            if (other.gameObject.name.Equals("BottomTrigger")) {
                character.onBlockBottomHit(other.transform.parent.gameObject.GetComponent<DiggedBlockController>(), audioEffect == null);
                // The BottomTrigger object is switched off after being reported, so that block
                // bottom is reported only once.
                other.gameObject.SetActive(false);

            }
        }

        if (other.gameObject.CompareTag("Block")) {
            StartCoroutine(onCollision(other.gameObject));
        }
        if (other.gameObject.name.Equals("BottomTrigger")) {
            Destroy(gameObject);
            if (interact) {
                emitter.onShotCompleted();
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        if (!physical) {
            return;
        }

        if (interact) {
            if (collision.gameObject.gameObject.CompareTag("Block")) {
                var block = collision.gameObject.GetComponent<DiggedBlockController>();
                StartCoroutine(digg(block));

            }
            if (collision.gameObject.gameObject.name.Equals("BottomTrigger")) {
                character.onBlockBottomHit(collision.gameObject.gameObject.transform.parent.gameObject.GetComponent<DiggedBlockController>(), audioEffect == null);
                collision.gameObject.gameObject.SetActive(false);

            }

        }

        // collisionRegistered makes repeated solid contacts with blocks start onCollision only
        // once per projectile.
        if (collision.gameObject.gameObject.CompareTag("Block") && !collisionRegistered) {
            collisionRegistered = true;
            StartCoroutine(onCollision(collision.gameObject));
        }

        if (collision.gameObject.gameObject.name.Equals("BottomTrigger")) {
            // Destroy takes effect at the end of the frame, so the completion call below still
            // runs. Only the interacting projectile reports, so a shot completes once.
            Destroy(gameObject);
            if (interact) {
                emitter.onShotCompleted();
            }
        }
    }

    /// <summary>
    /// effectPlayed lets the dig sound play at most once per projectile, even if it digs several
    /// blocks.
    /// </summary>
    IEnumerator digg(DiggedBlockController block) {
        yield return new WaitForSeconds(timeout);
        block.onDigged();
        if (!effectPlayed && audioEffect != null) {
            effectPlayed = true;
            audioEffect.Play();
        }
    }
    /// <summary>
    /// After the delay the projectile is marked dead, the FX is parented to the hit object at its
    /// position, and the sprite is hidden. The GameObject stays until a BottomTrigger destroys it.
    /// </summary>
    IEnumerator onCollision(GameObject other) {
        yield return new WaitForSeconds(timeout);

        alive = false;

        collisionRegistered = true;
        Instantiate(destructionFXPrefab, other.transform.position, Quaternion.identity, other.transform);
        if (blowbackAfterCollision) {
            character.characterPhysics.blowback();
        }
        sprite.enabled = false;
        
    }
}
