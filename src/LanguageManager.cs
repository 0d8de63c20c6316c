/*
 * Loads the active translation table and applies it to linked scene elements. The locale is the
 * saved selection if there is one, else the system language mapped to a locale, else en_US; a
 * locale whose file fails to load also falls back to en_US. The table is static, so lookups work
 * from any class, and a missing key comes back unchanged.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class LanguageManager : MonoBehaviour
{
    private static string FALLBACK_LOCALE = "en_US";

    //Maps system language to appropriate locale
    //See http://docs.unity3d.com/ScriptReference/SystemLanguage.html
    private Dictionary<string, string> localeMapping = new Dictionary<string, string>()
    {
        {"English", "en_US"},
        {"Russian", "ru_RU"},
    };

    public static string LOCALIZED_FIELD_PATTERN = "%(.+)%";
    private static Regex LOCALIZED_FIELD_REGEXP = new Regex(LOCALIZED_FIELD_PATTERN);

    //Field that loads from the language cfg
    private static Properties localization = new Properties();

    public AutoLocalizable[] autoLocalize;      //Link to the array of AutoLocalizable that are selected in the Inspector

    private void Start()
    {
        var locale = getLocale();
        setLocale(locale);
    }

    private string getMappedLocale(string systemLanguage)
    {
        return localeMapping.ContainsKey(systemLanguage) ? localeMapping[systemLanguage] : FALLBACK_LOCALE;
    }

    public string getLocale()
    {
        var locale = StateHolder.getSelectedLocale();
        if (!string.IsNullOrEmpty(locale))
        {
            return locale;
        }

        var systemLanguage = Application.systemLanguage.ToString();
        return getMappedLocale(systemLanguage);
    }

    public void setLocale(string locale)
    {
        // A fresh table replaces the old one so keys from the previous locale do not linger.
        localization = new Properties();
        if (!localization.loadFromResource("Config/Languages/" + locale))
        {
            //Fallback to the predefined locale
            localization.loadFromResource("Config/Languages/" + FALLBACK_LOCALE);
        }

        localizeScene();
    }

    public static string getLocalizedStringByKey(string key)
    {
        return localization.hasProperty(key) ? localization.getProperty(key) : key;
    }

    public static string getLocalizedStringByValue(string value)
    {
        // A value containing %key% has the match replaced by its inner text, and the whole result
        // is used as the key; e.g. "%menu.play%" looks up menu.play. The greedy .+ turns "%a% %b%"
        // into the key "a% %b".
        string localeKey = Regex.IsMatch(value, LOCALIZED_FIELD_PATTERN) ? LOCALIZED_FIELD_REGEXP.Replace(value, "$1") : null;
        return localeKey != null ? getLocalizedStringByKey(localeKey) : value;
    }

    /// <summary>
    /// setLocale calls this after loading, so a locale change relabels every linked element.
    /// </summary>
    public void localizeScene()
    {
        foreach(AutoLocalizable loc in autoLocalize)
        {
            loc.localize();
        }
    }
}
