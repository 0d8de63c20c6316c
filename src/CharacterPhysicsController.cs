/*
 * Drives the character's Rigidbody2D through a dig-and-bounce cycle. diggDown makes the base
 * collider a trigger and pushes the body. Touching an object named BottomTrigger stops the body,
 * applies the jump force and reports the block. The following exit of CharacterBase makes the base
 * solid again, hides that bottom and starts the next queued dig. Dig requests made during a dig
 * are counted in jumpQueued rather than dropped. init must run before diggDown or setTriggerState,
 * since it finds the colliders and the body.
 */
using System;
using UnityEngine;

public class CharacterPhysicsController : MonoBehaviour {

	/// <summary>
	/// Static, so every instance shares this one lock for jumpQueued.
	/// </summary>
	public static readonly object queueLocker  = new object ();

    private BoxCollider2D characterCollider;
	private BoxCollider2D characterTrigger;

	public BoxCollider2D characterBase;

    private Rigidbody2D physics;

    public float jumpForce;

    public float blowbackForce;

    public float diggForce;
	
	public CharacterController character;

    private bool resetTrigger;


	private GameObject prevBottom;

    public GameObject destructionFXPrefab;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void init()
    {
        // Trigger colliders go to characterTrigger and solid ones to characterCollider; if there
        // are several of one kind, the last one found wins.
        BoxCollider2D[] components = GetComponents<BoxCollider2D>();
        foreach (var c in components)
        {
            if (c.isTrigger) {
                characterTrigger = c;
            }else {
                characterCollider = c;
            }
        }

        physics = GetComponent<Rigidbody2D>();
    }

    public int jumpQueued;
	private bool digging;

    public void diggDown()
    {
        // Example: three taps during one dig leave jumpQueued at 3, and each later bottom exit
        // replays one of them.
        if (digging) {
			lock(queueLocker){
				jumpQueued++;
			}
            return;
        }

        digging = true;
        characterBase.isTrigger = true;
		physics.AddForce(new Vector2(0, diggForce));
    }
    public void blowback()
    {
        // Fetches the body itself, so blowback works even before init has run.
        physics = GetComponent<Rigidbody2D>();
        physics.AddForce(new Vector2(0, blowbackForce));
    }

    void OnTriggerExit2D(Collider2D other)
    {
        // Acts only after a bottom hit has set resetTrigger, so other exits of the base are
        // ignored.
        if (other.gameObject.name.Equals("CharacterBase") && resetTrigger) {
            characterBase.isTrigger = false;
            resetTrigger = false;
            if (prevBottom != null)
            {
                prevBottom.SetActive(false);
            }
			digging = false;

			bool hasMore = false;
			lock(queueLocker){
				if (jumpQueued > 0) {
					jumpQueued--;
					hasMore = true;
				}
			}

			if (hasMore) {
                diggDown();
            }
        }
    }
	
	private bool triggerActive;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (triggerActive && other.gameObject.CompareTag("Block")) {
            DiggedBlockController block = other.GetComponent<DiggedBlockController>();
            // The digged flag keeps a block from being handled, and getting a destruction effect,
            // a second time.
            if (!block.digged) {
                block.onDigged();
                Instantiate(destructionFXPrefab, other.transform.position, Quaternion.identity, other.transform);
            }
        }

        // This check runs whether or not the block trigger is active.
        if ("GameEndTrigger".Equals(other.gameObject.name))
        {
            gameController.dectivateOnGameEnd();
        }
    }

    public GameController gameController;

    void OnCollisionEnter2D(Collision2D other)
    {
		if(other.gameObject.name.Equals("BottomTrigger"))
        {
            // Velocity is zeroed first so each bounce starts from rest instead of adding to the
            // fall speed.
            physics.velocity = new Vector2(0f, 0f);
            physics.AddForce(new Vector2(0, jumpForce));
			character.onBlockBottomHit (other.transform.parent.gameObject.GetComponent<DiggedBlockController>(), true);
			prevBottom = other.gameObject;
			resetTrigger = true;
		}
    }

    public void setTriggerState(bool state)
    {
		triggerActive = state;
		characterTrigger.enabled = state;
	}
}
