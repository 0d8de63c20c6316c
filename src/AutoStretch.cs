/*
 * Stretches a sprite vertically so it spans from start to end, and finds end by tag when it is not
 * assigned.
 */
using UnityEngine;

public class AutoStretch : MonoBehaviour
{
    public Transform start;
    public Transform end;
    public float startOffsetX;
    public float startOffsetY;
    public float endOffsetX;
    public float endOffsetY;

    private Vector2 baseSize;

    public SpriteRenderer sprite;

    public string targetTag;

    void Start ()
    {
        // The unscaled sprite size is the reference for the y scale ratio.
        this.baseSize = sprite.size;
    }
    	
	void Update ()
    {
        if (end == null)
        {
            GameObject l = GameObject.FindGameObjectWithTag(targetTag);
            if (l != null)
            {
                end = l.transform;
                // The sprite is only shown once a target is found.
                sprite.enabled = true;
            }
        }

        if (start != null && end != null)
        {
            EmittedObjectController elController = end.gameObject.GetComponent<EmittedObjectController>();
            if (elController != null)
            {
                // A dead emitted object hides the stretch, and scaling is skipped for that frame.
                if (!elController.alive)
                {
                    sprite.enabled = false;
                    return;
                }
            }

            float l = Mathf.Abs(end.position.y - start.position.y);
            // Example: a base height of 2 and a vertical gap of 5 give a y scale of 2.5.
            float yRatio = l / baseSize.y;

            Vector3 s = transform.localScale;
            s.y = yRatio;
            transform.localScale = s;
        }
    }
}
