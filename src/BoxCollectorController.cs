using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a collected-box indicator when a trigger named "Box" is touched, and opens the box reward
/// popup when its button is clicked.
/// </summary>
public class BoxCollectorController : MonoBehaviour
{
    public SpriteRenderer sprite;
    public Text text;
    public Image image;

    public PopupScreensController popupController;

    public bool hasBox;

    // Use this for initialization
    void Start ()
    {
        
    }
    
    void Update ()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The match is on the exact object name, not on a tag.
        if("Box".Equals(other.gameObject.name))
        {
            // The box is destroyed on pickup, so it can only be collected once.
            Destroy(other.gameObject);
            this.text.gameObject.SetActive(true);
            this.image.gameObject.SetActive(true);
            sprite.enabled = true;
            this.hasBox = true;
        }
    }

    public void onButtonClick()
    {
        popupController.displayBoxReward();
    }

    /// <summary>
    /// Hides the indicator and clears hasBox so another box can be picked up.
    /// </summary>
    public void reset()
    {
        text.gameObject.SetActive(false);
        image.gameObject.SetActive(false);
        sprite.enabled = false;
        hasBox = false;
    }
}
