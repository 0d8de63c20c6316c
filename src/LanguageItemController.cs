/*
 * One language button. It shows a per-locale sprite, is enabled or disabled by availability, and
 * reports its locale back to the language screen when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageItemController : MonoBehaviour {

    public Button button;
    public GameObject checkMark;
    public string spritesPath;

    private LanguageScreenController controller;
    private string locale;

    public void init(LanguageScreenController controller, string locale, bool active, bool selected)
    {
        this.controller = controller;
        this.locale = locale;
        // Loads "spritesPath/locale" from Resources; if it is missing, the prefab's sprite stays.
        Sprite langSprite = Resources.Load<Sprite>(string.Format("{0}/{1}", spritesPath, locale));
        if (langSprite != null)
        {
            button.image.sprite = langSprite;
        }
        button.interactable = active;
        // init only turns the check mark on; an unselected item keeps the prefab's default.
        if (selected) {
            checkMark.SetActive(true);
        }
    }

    public void onClick()
    {
        controller.onLanguageClick(locale);
    }

    public void setSelected(bool value)
    {
        checkMark.SetActive(value);
    }
}
