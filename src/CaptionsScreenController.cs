/*
 * Popup screen with a localized title that asks its CaptionsScroller to display its content
 * whenever the screen is shown.
 */
using UnityEngine;

public class CaptionsScreenController : AbstractPopupScreenController {

    public CaptionsScroller content;

    public override string getCaptionText()
    {
        return LanguageManager.getLocalizedStringByKey("captions.title");
    }

    public override void onDisplay()
    {
        content.display();
    }

    public override void onClose()
    {
        base.onClose();
    }
}
