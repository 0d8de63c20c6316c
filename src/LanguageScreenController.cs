/*
 * Language picker popup that creates one item per entry of the comma-separated languages string
 * and marks the current locale. A click moves the check mark, stores the choice and applies it
 * through the language manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageScreenController : AbstractPopupScreenController {

    public string languages;
    public string availableLanguages;
    public LanguageItemController itemPrefab;
    public Transform listContainer;
    public LanguageManager languageManager;

    private string selectedLocale;
    private Dictionary<string, LanguageItemController> controllers;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void init()
    {
        Utils.clearTransform(listContainer);
        controllers = new Dictionary<string, LanguageItemController>();
        selectedLocale = languageManager.getLocale();
        // Split does not trim, so "en, ru" gives " ru"; a repeated entry makes Dictionary.Add
        // throw.
        string[] langs = languages.Split(',');
        foreach (string lang in langs)
        {
            LanguageItemController inst = Instantiate<LanguageItemController>(itemPrefab, listContainer);
            // Availability is a substring test on availableLanguages, not a match against a split
            // list.
            inst.init(this, lang, availableLanguages.Contains(lang), (selectedLocale.Equals(lang)));
            controllers.Add(lang, inst);
        }
    }

    public void onLanguageClick(string locale)
    {
        // The current locale may have no item, so only an existing one is unchecked.
        if (controllers.ContainsKey(selectedLocale))
        {
            controllers[selectedLocale].setSelected(false);
        }
        controllers[locale].setSelected(true);
        selectedLocale = locale;
        StateHolder.setSelectedLocale(locale);
        languageManager.setLocale(locale);
    }

    public override string getCaptionText()
    {
        return LanguageManager.getLocalizedStringByKey("screen.caption.language");
    }

    public override void onDisplay()
    {
        init();
    }
}
