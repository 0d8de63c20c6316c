using UnityEngine;

/// <summary>
/// Plays a full-screen transition with the main canvas hidden while this object is active. The
/// callback fires halfway through the animation, and disabling the object brings the canvas back.
/// </summary>
public class BackstageController : MonoBehaviour
{
    public Canvas mainCanvas;

    /// <summary>
    /// BackstageController.OnBAckstageClosed signature
    /// </summary>
    public delegate void OnBAckstageClosed();

    private OnBAckstageClosed callback;

    public float animationSpeed;

    // Use this for initialization
    void Start ()
    {		
	}

    void OnEnable()
    {
        mainCanvas.enabled = false;
    }

    void OnDisable()
    {
        mainCanvas.enabled = true;
        // Forces the restored canvas to rebuild its layout at once rather than on the next frame.
        Canvas.ForceUpdateCanvases();
        gameObject.SetActive(false);
    }

    public void play(OnBAckstageClosed callback)
    {
        this.callback = callback;

        gameObject.SetActive(true);
        Animator anim = gameObject.GetComponent<Animator>();
        anim.speed = animationSpeed;

        // Dividing by the speed turns the state length into real time; for example, 2 s at speed 2
        // gives 1 s, with the callback at 0.5 s.
        float animLength = anim.GetCurrentAnimatorStateInfo(0).length / animationSpeed;

        Invoke("executeCallback", animLength / 2);
    }

    void executeCallback()
    {
        this.callback.Invoke();
    }
}
