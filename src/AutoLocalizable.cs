/*
 * Sets a sibling Text component to the localized string for localizationKey, if that component
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoLocalizable : MonoBehaviour
{
    public string localizationKey;

    public void localize()
    {
        Text text = GetComponent<Text>();

        if (text != null)
        {
            text.text = LanguageManager.getLocalizedStringByKey(localizationKey);
        }
    }
}
