/*
 * Plays a one-shot animation at a set speed and hides its object once the current animator state's
 * length has passed.
 */
using UnityEngine;

public class AnimatedEffectController : MonoBehaviour
{
    private Animator anim;

    public float animationSpeed = 1f;

    void Awake()
    {
        anim = GetComponent<Animator>();
        anim.speed = animationSpeed;
    }

    void Start ()
    {
		
	}

    // Update is called once per frame
    void Update ()
    {
		
	}

    void OnEnable()
    {
        // The timer restarts on each enable, so the effect can be reused by reactivating it.
        float animLength = anim.GetCurrentAnimatorStateInfo(0).length;
        Invoke("deactivate", animLength);
    }

    private void deactivate()
    {
        gameObject.SetActive(false);
    }
}
