/*
 * Runs a settings panel that unfolds and folds by scaling its height between 0 and 1. It also
 * holds the sound and music toggles. Start loads both settings from StateHolder and shows the
 * matching button sprites. It then pushes the volumes to the audio mixers' FXVolume and
 * MusicVolume parameters. Each toggle flips its flag, swaps the sprite, saves the setting and
 * updates the mixer. The info and language buttons hand off to the popup controller.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class SettingsController : MonoBehaviour {

    public Button soundButton;
    public Button musicButton;
    public Sprite[] soundSprites;
    public Sprite[] musicSprites;
    public AudioMixerGroup musicAMG;
    public AudioMixerGroup soundAMG;
    public float soundOffValue;

    bool opened = false;
    // Use this for initialization
    void Start () {
        opened = false;
        scale = 0f;
        // The panel starts fully folded (Y scale 0) and closed, so the first openClose unfolds it.
        transform.localScale = new Vector3(1f, 0f, 1f);
        soundOn = StateHolder.isSoundOn();
        musicOn = StateHolder.isMusicOn();
        // Sprite index 1 stands for on and index 0 for off, for both buttons.
        soundButton.image.sprite = soundSprites[soundOn ? 1 : 0];
        musicButton.image.sprite = musicSprites[musicOn ? 1 : 0];
        // The parameter is set to 0 when on and to soundOffValue when off. The toggle handlers
        // below use the same mapping.
        soundAMG.audioMixer.SetFloat("FXVolume", soundOn ? 0f : soundOffValue);
        musicAMG.audioMixer.SetFloat("MusicVolume", musicOn ? 0f : soundOffValue);
    }

    public float foldingSpeed;
    float scale;
    bool soundOn;
    bool musicOn;
    public PopupScreensController popupController;
    public GameObject restorePurchasesButton;
    public AudioSource clickAudio;

    // Update is called once per frame
    void Update () {
	// Animates only while the scale is short of the end matching opened. The clamps stop it
	// exactly at 0 or 1, for example when a frame would push 0.98 to 1.03.
	if ((opened && scale < 1) || (!opened && scale > 0))
        {
            scale += foldingSpeed * (opened ? 1 : -1) * Time.deltaTime;
            if (opened && scale > 1)
            {
                scale = 1;
            }
            else if (!opened && scale < 0)
            {
                scale = 0;
            }
            transform.localScale = new Vector3(1f, scale, 1f);
        }
	}

    public void openClose()
    {
        opened = !opened;
    }

    public void onSettingsButtonClick()
    {
        clickAudio.Play();
        openClose();
        // This button's visibility is toggled, not set, so it only matches the panel state if it
        // starts inactive while the panel is closed.
        restorePurchasesButton.SetActive(!restorePurchasesButton.activeSelf);
    }

    public void onSoundButtonClick()
    {
        soundOn = !soundOn;
        soundButton.image.sprite = soundSprites[soundOn ? 1 : 0];
        StateHolder.setSoundOn(soundOn);
        soundAMG.audioMixer.SetFloat("FXVolume", soundOn ? 0f : soundOffValue );
    }

    public void onMusicButtonClick()
    {
        musicOn = !musicOn;
        musicButton.image.sprite = musicSprites[musicOn ? 1 : 0];
        StateHolder.setMusicOn(musicOn);
        musicAMG.audioMixer.SetFloat("MusicVolume", musicOn ? 0f : soundOffValue);
    }

    public void onInfoButtonClick()
    {
        popupController.displayCaptionsScreen();
    }

    public void onLanguageButtonClick()
    {
        popupController.displayLanguageScreen();
    }
}
