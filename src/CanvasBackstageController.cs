using UnityEngine;

/// <summary>
/// Plays a transition animation, runs the callback halfway through, and deactivates the object when
/// the animation ends.
/// </summary>
public class CanvasBackstageController : MonoBehaviour
{
    /// <summary>
    /// BackstageController.OnBAckstageClosed signature
    /// </summary>
    public delegate void OnBAckstageClosed();

    private OnBAckstageClosed callback;

    public float animationSpeed;

    public void play(OnBAckstageClosed callback)
    {
        this.callback = callback;

        gameObject.SetActive(true);
        Animator anim = gameObject.GetComponent<Animator>();
        anim.speed = animationSpeed;

        // Real playing time is the state length divided by the speed.
        float animLength = anim.GetCurrentAnimatorStateInfo(0).length / animationSpeed;

        Invoke("executeCallback", animLength / 2);
        // Deactivation is scheduled here, so callers do not need to hide the object themselves.
        Invoke("deactivate", animLength);
    }

    void executeCallback()
    {
        this.callback.Invoke();
    }

    void deactivate()
    {
        gameObject.SetActive(false);
    }
}
