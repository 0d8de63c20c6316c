/*
 * Host for every popup screen. display wires the screen's controller back-reference, sets the
 * caption, activates the host and the screen, then calls onDisplay, and hide reverses this. It
 * keeps one level of back navigation: a screen shown with a previous one returns to it on hide, as
 * the no-internet screen does with its source.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupScreensController : MonoBehaviour {

    public Text caption;
    public AbstractPopupScreenController shovelStore;
    public AbstractPopupScreenController improvementsStore;
    public AbstractPopupScreenController dailyTasks;
    public AbstractPopupScreenController dailyChest;
    public AbstractPopupScreenController continueForAds;
    public AbstractPopupScreenController noInternet;
    public AbstractPopupScreenController boxReward;
    public AbstractPopupScreenController languageScreen;
    public AbstractPopupScreenController captionsScreen;
    private AbstractPopupScreenController currentScreen;
    private AbstractPopupScreenController previous;
    public AudioSource menuEnterAudio;
    public AudioSource menuExitAudio;

    public void hide()
    {
        menuExitAudio.Play();
        // The closing screen is deactivated before its onClose runs. Without a previous screen the
        // whole host is hidden; otherwise the host stays open and the caption goes back to the
        // previous screen's text.
        currentScreen.gameObject.SetActive(false);
        if (previous == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            caption.text = previous.getCaptionText();
        }
        currentScreen.onClose();
        if (previous != null)
        {
            // The previous screen becomes current and the slot is cleared, so the next hide closes
            // the host.
            currentScreen = previous;
            previous = null;
        }
    }

    public void display(AbstractPopupScreenController screen, AbstractPopupScreenController previous)
    {
        menuEnterAudio.Play();
        this.previous = previous;
        // Setting controller before onDisplay lets the screen call controller.hide() from then on.
        screen.controller = this;
        currentScreen = screen;
        caption.text = currentScreen.getCaptionText();
        gameObject.SetActive(true);
        screen.gameObject.SetActive(true);
        currentScreen.onDisplay();
    }

    public void displayShovelStore()
    {
        display(shovelStore, null);
    }

    public void displayImprovementsStore()
    {
        display(improvementsStore, null);
    }

    public void displayDailyTasks()
    {
        display(dailyTasks, null);
    }

    public void displayDailyChest()
    {
        display(dailyChest, null);
    }

    public void displayContinueForAds()
    {
        display(continueForAds, null);
    }

    public void displayNoInternet(AbstractPopupScreenController source)
    {
        display(noInternet, source);
    }

    public void displayBoxReward()
    {
        display(boxReward, null);
    }

    public void displayLanguageScreen()
    {
        display(languageScreen, null);
    }

    public void displayCaptionsScreen()
    {
        display(captionsScreen, null);
    }
}
