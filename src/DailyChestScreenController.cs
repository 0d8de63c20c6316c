/*
 * Daily chest popup. Showing it stores the open time and resets the chest timer. One tap plays the
 * chest animation, then swaps in the open sprite and credits rewardAmount coins while a reward
 * label plays its animation and hides again.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyChestScreenController : AbstractPopupScreenController {

    public Image chestImage;
    public Button chestButton;
    public Sprite chestSpriteClosed;
    public Sprite chestSpriteOpen;
    public Animator chestAnimator;
    public int chestAnimationSpeed;
    public GameObject hint;
    public Text hintText;
    public GameObject reward;
    public Text rewardAmountText;
    public Animator rewardAnimator;
    private bool available;
    public int rewardAmount;
    public CoinsCounterController coinsCounter;
    public GameController gameController;
    public AudioSource openAudio;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void init()
    {
        available = true;
        hint.SetActive(true);
        chestImage.sprite = chestSpriteClosed;
        chestImage.SetNativeSize();
        // The open time is stored as soon as the screen is shown, before the chest is tapped.
        StateHolder.setChestOpenTime();
        gameController.chestTimer.reset();
    }

    public void onChestClick()
    {
        if (!available)
        {
            return;
        }
        // Clearing available makes later taps do nothing until the next display.
        available = false;
        hint.SetActive(false);
        chestAnimator.speed = chestAnimationSpeed;
        // Waits for one pass of the sped-up clip: a 2 second clip at speed 4 opens the chest after
        // 0.5 seconds.
        float t = chestAnimator.GetCurrentAnimatorStateInfo(0).length / chestAnimationSpeed;
        chestAnimator.enabled = true;
        Invoke("openChest", t);
    }

    private void openChest()
    {
        openAudio.Play();
        chestAnimator.enabled = false;
        chestImage.sprite = chestSpriteOpen;
        chestImage.SetNativeSize();
        // Scale is set back to 1 after the animator stops, in case the animation changed it.
        chestImage.transform.localScale = new Vector3(1, 1);
        rewardAmountText.text = string.Empty + rewardAmount;
        reward.SetActive(true);
        float t = rewardAnimator.GetCurrentAnimatorStateInfo(0).length;
        Invoke("deactivateReward", t);
        coinsCounter.onChangeCouns(rewardAmount);
    }

    private void deactivateReward()
    {
        reward.SetActive(false);
    }

    public override string getCaptionText()
    {
        return LanguageManager.getLocalizedStringByKey("screen.caption.daily.chest");
    }

    public override void onDisplay()
    {
        init();
    }
}
