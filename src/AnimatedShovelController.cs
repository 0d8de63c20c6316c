/*
 * Shows the selected shovel's sprite, plays its animation at double speed and returns the play
 * time so callers can wait. Halfway through, it moves the sprite to targetLayer. At the end it
 * re-initialises the character and restores the starting sorting order.
 */
using UnityEngine;

public class AnimatedShovelController : MonoBehaviour
{
    private SpriteRenderer sprite;
    private Animator anim;

    private int startLayer;
    public int targetLayer;

    public CharacterController character;

    void Start ()
    {
        sprite = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();

        // The original sorting order is saved so deactivate can undo the switch to targetLayer.
        startLayer = sprite.sortingOrder;
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public float play()
    {
        Shovel shovel = StateHolder.getSelectedShovel();
        sprite.sprite = Resources.Load<Sprite>(ShovelStoreProductController.SHOVEL_SPRITES_PATH + shovel.imageName);
        gameObject.SetActive(true);
        anim.speed = 2;
        // The state length is halved to match the speed of 2; for example, a 1 second state gives
        // 0.5 s, with the layer switch at 0.25 s.
        float animLength = anim.GetCurrentAnimatorStateInfo(0).length / 2;

        anim.enabled = true;

        Invoke("deactivate", animLength);
        Invoke("changeLayer", animLength / 2);

        return animLength;
    }

    private void changeLayer()
    {
        sprite.sortingOrder = targetLayer;
    }

    private void deactivate()
    {
        // Resets the character when the shovel animation ends.
        character.init();
        anim.enabled = false;
        gameObject.SetActive(false);
        sprite.sortingOrder = startLayer;
    }
}
