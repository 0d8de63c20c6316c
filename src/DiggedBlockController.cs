/*
 * Drives one diggable block. When the scope trigger passes over an active, undug block, it shows
 * the scope and the game's current block number. onDigged reveals the dug sprite, hides the scope,
 * turns off the collider and hands any shovel effect to the next block. Coin and box children are
 * activated with a target and later set moving. setCore swaps the scope and background sprites
 * between the normal and core variants.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiggedBlockController : MonoBehaviour {
	public bool blockActive = true;
	public Text scoreText;
	public SpriteRenderer scope;
	public GameObject bottomTrigger;
	public bool hasCoin;
	public TargetMotionController coin;
	public bool digged;
	public Transform bestScoreMarkerContainer;
	public TargetMotionController box;
	public bool hasBox;
	public Transform shovelFXContainer;
	public ShowelController shovelController;
	public Sprite diggedNormal;
	public Sprite diggedCore;
	public Sprite scopeNormal;
	public Sprite scopeCore;
	public SpriteRenderer diggedBackground;
	public bool backgroundOverriden;
	public GameController gameController;
	public int index;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void OnTriggerEnter2D (Collider2D other) {
		// Checking digged as well as blockActive keeps a block that is already dug from showing
		// its scope again.
		if(blockActive && "ScopeTrigger".Equals(other.name) && !digged) {
			onActivated();
		}
	}

	private void onActivated() {
		scope.gameObject.SetActive(true);
		scoreText.text = "" + gameController.blockNumber;
	}

	public void onDigged() {
		digged = true;
		GetComponent<SpriteRenderer>().enabled = true;
		scope.gameObject.SetActive(false);
		// With the collider off, this block gets no further trigger events.
		GetComponent<BoxCollider2D>().enabled = false;
		resetFX();
	}

	public void generateCoin(Transform target) {
		coin.gameObject.SetActive(true);
		coin.target = target;
		hasCoin = true;
	}

	public void generateBox(Transform target) {
		box.gameObject.SetActive(true);
		box.target = target;
		hasBox = true;
	}

	public void takeCoin() {
		// Only sets the move flag; the target comes from the earlier generateCoin call.
		coin.move = true;
	}

	public void takeBox() {
		box.move = true;
	}

	public void setShovelFX(Transform fx) {
		fx.SetParent(shovelFXContainer);
		// The effect is placed at a fixed local offset of 2.35 units up inside this block's
		// container.
		fx.localPosition = new Vector3(0, 2.35f);
	}

	private void resetFX() {
		if(shovelController.blockFX != null) {
			// The effect moves to the block referenced by the first object tagged
			// NextBlockTrigger, and stays put if no such object exists.
			GameObject nextBlockTrigger = GameObject.FindWithTag("NextBlockTrigger");
			if(nextBlockTrigger != null) {
				NextBlockTriggerController controller = nextBlockTrigger.GetComponent<NextBlockTriggerController>();
				controller.nextBlock.setShovelFX(shovelController.blockFX);
			}
		}
	}

	private void OnDestroy() {
		if(shovelController.blockFX != null) {
			GameObject blockDestroyer = GameObject.FindWithTag("ShovelBlockFXContainer");
			if(blockDestroyer != null) {
			}
		}
	}

	public void setCore(bool core) {
		scope.sprite = core ? scopeCore : scopeNormal;
		diggedBackground.sprite = core ? diggedCore : diggedNormal;
	}
}
