using UnityEngine;

/// <summary>
/// Scrolls a credits panel upward until it reaches maxPos, and lets the user drag it vertically.
/// Dragging pauses the auto-scroll, and auto-scroll resumes when the drag ends. The start position
/// is captured on the first Update, and display returns to it on later runs.
/// </summary>
public class CaptionsScroller : MonoBehaviour
{
    public float speed;
    public float maxPos;

    public float bottomOffset;

    private bool scroll;

    private Vector3 startPos;
    private bool posSet;

    // Use this for initialization
    void Start ()
    {		
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (!posSet)
        {
            // This is a world position, read once, and used by display and as the lower drag
            // limit.
            startPos = transform.position;
            posSet = true;
        }

        if (scroll)
        {
            transform.Translate(new Vector3(0, Time.deltaTime * speed));
            // The stop check uses the local position, while the movement above is in local space
            // from Translate.
            if (transform.localPosition.y >= maxPos)
            {
                scroll = false;
            }
        }
	}

    public void display()
    {
        if (posSet)
        {
            transform.position = startPos;
        }

        RectTransform rt = (RectTransform)transform;
        // The top limit is half the rect height minus bottomOffset; for example, a height of 1000
        // and an offset of 100 stop the scroll at a local y of 400.
        this.maxPos = rt.rect.height/2 - this.bottomOffset;
        this.scroll = true;
    }

    public void hide()
    {
        scroll = false;
        // This deactivates the parent, so the whole credits panel is hidden, not just this object.
        transform.parent.gameObject.SetActive(false);
    }



    private bool isDrag = false;

    private Vector2 dragPos;
    public float dragSpeed = 1.0f;

    public void onBeginDrag()
    {
        this.isDrag = true;
        this.scroll = false;
        this.dragPos = MouseInputWrapper.getTouchPosition();
    }

    public void onDrag()
    {
        Vector2 pos = MouseInputWrapper.getTouchPosition();
        Vector2 dist = pos - dragPos;
        // Only vertical finger movement is applied.
        dist.x = 0;
        dragPos = pos;

        this.transform.Translate(dist * dragSpeed * Time.deltaTime);

        if (transform.localPosition.y >= maxPos)
        {
            Vector3 p = transform.localPosition;
            p.y = maxPos;
            transform.localPosition = p;
        }

        // The lower limit is compared in world space against the captured start position, so the
        // panel cannot be dragged below where it began.
        if (transform.position.y < startPos.y)
        {
            Vector3 p = transform.position;
            p.y = startPos.y;
            transform.position = p;
        }
    }

    public void onEndDrag()
    {
        this.isDrag = false;
        // Auto-scroll resumes from wherever the drag left the panel.
        this.scroll = true;
    }

    public void onClick()
    {
        if (!isDrag)
        {

        }
    }
}
