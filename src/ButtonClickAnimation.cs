using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gives a button a press effect: each click shrinks it to targetScale, then grows it back to 1.
/// </summary>
public class ButtonClickAnimation : MonoBehaviour
{
    /// <summary>
    /// -1 means shrinking, 1 means growing and 0 means idle.
    /// </summary>
    private int phase;

    private float phaseTarget;

    public float targetScale = 0.8f;
    public float scaleSpeed = 5f;

    // Use this for initialization
    void Start ()
    {
        base.gameObject.GetComponent<Button>().onClick.AddListener(() => 
        {
            this.play();
        });
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (phase != 0)
        {
            // Example: scaleSpeed 5 at 0.02 s per frame changes the scale by 0.1 per frame, so
            // shrinking from 1 to 0.8 takes two frames.
            float r = Time.deltaTime * scaleSpeed * phase;

            Vector3 s = transform.localScale;
            s += new Vector3(r, r);

            if (phase == -1 && s.x <= phaseTarget || phase == 1 && s.x >= phaseTarget)
            {
                // Overshoot is clamped to the target; a finished shrink then becomes a grow toward
                // 1, and a finished grow stops.
                s = new Vector3(phaseTarget, phaseTarget);

                phaseTarget = 1;
                phase = phase == -1 ? 1 : 0;
            }

            transform.localScale = s;
        }
    }

    public void play()
    {
        // A click during the animation restarts the shrink from the current scale.
        phase = -1;
        phaseTarget = targetScale;
    }
}
