/*
 * Shows the welcome popup in one of two modes. In normal mode the first tap simply hides it. In
 * tutorial mode, the first tap switches to the second localized text and plays the gnome and popup
 * animations. The second tap hides the screen and starts the tutorial with the room canvas that
 * displayTutorial stored.
 */
using UnityEngine;
using UnityEngine.UI;

public class WelcomeScreenController : MonoBehaviour {

    public Text popupText;
    public Animator popup;
    public Animator gnome;

    bool tutorialMode;
    int tutorialPhase;
    public TutorialController tutorial;
    Canvas roomCanvas;

    public AudioSource tapAudio;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void displayNormal()
    {
        gameObject.SetActive(true);
        tutorialMode = false;
    }

    public void displayTutorial(Canvas roomCanvas)
    {
        gameObject.SetActive(true);
        this.roomCanvas = roomCanvas;
        tutorialMode = true;
        tutorialPhase = 0;
        popupText.text = LanguageManager.getLocalizedStringByKey("tutorial.welcome.text1");
    }

    public void onClick()
    {
        tapAudio.Play();
        // Normal mode ignores tutorialPhase and closes on any tap.
        if (!tutorialMode)
        {
            gameObject.SetActive(false);
            return;
        }
        // displayTutorial sets tutorialPhase to 0, so the first tutorial tap lands here and every
        // later tap goes to the else branch.
        if (tutorialPhase == 0)
        {
            popupText.text = LanguageManager.getLocalizedStringByKey("tutorial.welcome.text2");
            tutorialPhase = 1;
            gnome.SetTrigger("Deform");
            popup.SetTrigger("FadeIn");
            tutorialPhase = 1;
        }
        else
        {
            gameObject.SetActive(false);
            // roomCanvas was saved by displayTutorial, and the tutorial later restores it in its
            // close step.
            tutorial.play(roomCanvas);
        }
    }
}
