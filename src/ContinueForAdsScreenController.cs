/*
 * Timed offer to continue by watching an ad. Update steps a heart through its sprites every
 * heartChangeInterval seconds, and reaching maxStateValue schedules a hide after delay. Taps step
 * the heart back, and reaching zero requests an ad. Closing by either path calls the game
 * controller: continue if the ad succeeded, otherwise lose.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueForAdsScreenController : AbstractPopupScreenController, IAdsResultListener {

    public Image heartImage;
    public Sprite[] heartSprites;
    public float heartChangeInterval;
    public int maxStateValue;
    public AdsManager adsManager;
    public GameController gameController;
    public Animator heartAnimator;
    public float delay;
    public AudioSource clickAudio;

    private int heartState;

    private float heartStateTime;

    private bool timerActive;

    private bool adsResult;

    void Start()
    {
        heartAnimator.speed = 5;   
    }

	void Update () {
        if (timerActive)
        {
            // Example: an interval of 1 and a maxStateValue of 5 reach the last sprite after about
            // 5 seconds, then onTimeEnd runs delay seconds later. heartSprites needs maxStateValue
            // + 1 entries.
            if (heartStateTime <= 0)
            {
                heartState++;
                updateState();
                if(heartState == maxStateValue)
                {
                    timerActive = false;
                    Invoke("onTimeEnd", delay);
                }
                heartStateTime = heartChangeInterval;
            }
            heartStateTime -= Time.deltaTime;
        }
    }

    private void updateState()
    {
        heartImage.sprite = heartSprites[heartState];
        heartImage.gameObject.SetActive(false);
        heartImage.gameObject.SetActive(true);
    }
    
    private void init()
    {
        adsResult = false;
        heartState = 0;
        updateState();
        heartStateTime = heartChangeInterval;
        timerActive = true;
    }

    public void onTimeEnd()
    {
        controller.hide();
    }

    public void onHeartClick()
    {
        clickAudio.Play();
        // After the countdown has finished or an ad has been requested, taps only play the sound.
        if (!timerActive)
        {
            return;
        }
        if (heartState > 0)
        {
            heartState--;
            updateState();
        }

        if (heartState == 0)
        {
            onWatchClick();
        }
    }

    public void onWatchClick()
    {
        timerActive = false;
        // Cancelling the pending hide keeps onTimeEnd from closing the screen, which would count
        // as a loss, while the ad runs.
        CancelInvoke("onTimeEnd");
        adsManager.onViewAdsRequested(this);
    }

    public override string getCaptionText()
    {
        return LanguageManager.getLocalizedStringByKey("screen.caption.continue");
    }

    public override void onDisplay()
    {
        init();
    }

    public override void onClose()
    {
        if (adsResult)
        {
            gameController.onContinue();
        }
        else
        {
            gameController.onLoose();
        }
        base.onClose();
    }

    public void onAdsResult(bool result)
    {
        adsResult = result;
        controller.hide();
    }
}
