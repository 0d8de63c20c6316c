/*
 * Base for popup screens run by PopupScreensController, which sets controller, shows the screen
 * and then calls onDisplay. Hiding calls onClose, which notifies a registered listener once.
 */
using UnityEngine;

public abstract class AbstractPopupScreenController : MonoBehaviour {

    private IScreenCloseListener closeListener;
    public PopupScreensController controller;

    public void registerCloseListener(IScreenCloseListener listener)
    {
        closeListener = listener;
    }

    public virtual void onClose()
    {
        if(closeListener != null)
        {
            closeListener.onClose();
            closeListener = null;
        }
    }

    public abstract string getCaptionText();

    public abstract void onDisplay();
}
