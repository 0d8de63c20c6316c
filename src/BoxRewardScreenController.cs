/*
 * Tap-to-open box screen. Each tap advances a state counter that picks the box sprite and replays
 * the box animation. The tap that reaches maxState disables the button, hides the hint and grants
 * a random coin reward in rewardStep increments between minReward and maxReward. onDisplay resets
 * everything to state zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BoxRewardScreenController : AbstractPopupScreenController {

    public Image boxImage;
    public Sprite[] sprites;
    public Button boxButton;
    public int maxState;
    public GameObject reward;
    public GameObject hint;
    public Animator boxAnimation;
    public float boxAnimationSpeed;
    public Animator rewardAnimator;
    public CoinsCounterController coinsCounter;
    public int minReward;
    public int maxReward;
    public int rewardStep;
    private int state;
    public AudioSource boxClickAudio;
    public AudioSource boxDestroyedAudio;

    void Start () {
        
    }
	
	void Update () {
	
	}

    private void init()
    {
        state = 0;
        setState();
        boxButton.interactable = true;
        hint.SetActive(true);
        boxAnimation.enabled = false;
    }

    public void onBoxClick()
    {
        boxClickAudio.Play();
        // sprites needs maxState + 1 entries, since state runs from 0 to maxState and indexes it
        // directly.
        state++;
        setState();
        boxAnimation.speed = boxAnimationSpeed;
        // Turning the animated object off and on restarts its Animator from its default state, so
        // every tap replays the animation.
        boxAnimation.gameObject.SetActive(false);
        boxAnimation.gameObject.SetActive(true);
        boxAnimation.enabled = true;
        if (state == maxState)
        {
            boxDestroyedAudio.Play();
            hint.SetActive(false);
            boxButton.interactable = false;
            getReward();
        }
    }

    private int calculateReward()
    {
        int rewardDelta = maxReward - minReward;
        // Example: min 10, max 50 and step 10 give a delta of 40 and 4 steps. Range with int
        // bounds excludes the upper one, so r is 0 to 4 and the reward is 10, 20, 30, 40 or 50.
        // rewardStep must not be zero.
        int steps = rewardDelta / rewardStep;
        int r = UnityEngine.Random.Range(0, steps + 1);
        return minReward + r * rewardStep;
    }

    private int initReward()
    {
        int rewardAmount = calculateReward();
        reward.GetComponentInChildren<Text>().text = string.Empty + rewardAmount;
        return rewardAmount;
    }

    private void getReward()
    {
        int rewardAmount = initReward();
        reward.SetActive(true);
        float t = rewardAnimator.GetCurrentAnimatorStateInfo(0).length;
        Invoke("deactivateReward", t);
        coinsCounter.onChangeCouns(rewardAmount);
    }

    private void setState()
    {
        boxImage.sprite = sprites[state];
        boxImage.SetNativeSize();
    }

    private void deactivateReward()
    {
        reward.SetActive(false);
    }

    public override void onDisplay()
    {
        init();
    }

    public override string getCaptionText()
    {
        return LanguageManager.getLocalizedStringByKey("screen.caption.box.reward");
    }
}
