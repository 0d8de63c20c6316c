/*
 * Main room that routes button taps to popup screens, the ad box and the game-end sequence. It
 * lights the new-task medal and note when the task manager reports expired tasks. On an ad result
 * it shows the box reward only on success.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomController : MonoBehaviour, IAdsResultListener {

    public GameObject floorHole;
    public PopupScreensController screensController;
    public Canvas buttonsContainer;
    public DailyChestTimer chestTimer;
    public DailyChestTimer adBoxTimer;
    public Animator newTaskMedal;
    public GameObject newTaskNote;
    public DailyTasksManager taskManager;
    public AdsManager adsManager;
    public GameObject adsBoxController;
    public GameObject gameEndTrigger;
    public BackgroundController background;
    public GameObject winGnome;
    public AudioSource tapAudio;

	// Use this for initialization
	void Start () {
        updateTasksStatus();
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void updateTasksStatus()
    {
        // The task manager may be unassigned, in which case the indicators are left as they are.
        if (taskManager != null)
        {
            bool val = taskManager.hasExpiredTasks();
            newTaskMedal.gameObject.SetActive(val);
            newTaskNote.SetActive(val);
        }
    }

    public void onStoveClick()
    {
        tapAudio.Play();
        screensController.displayShovelStore();
    }

    public void onShopClick()
    {
        tapAudio.Play();
        screensController.displayImprovementsStore();
    }

    public void onDailyTasksClick()
    {
        tapAudio.Play();
        screensController.displayDailyTasks();
    }

    public void onDailyChestClick()
    {
        tapAudio.Play();
        screensController.displayDailyChest();
    }

    public void onAdBoxClick()
    {
        tapAudio.Play();
        adsManager.onViewAdsRequested(this);
        // The ad box open time and its timer are reset as soon as the ad is requested, before
        // onAdsResult reports whether it was watched.
        StateHolder.setAdBoxOpenTime();
        adBoxTimer.reset();
    }

    public void deactivateButtons()
    {
        buttonsContainer.gameObject.SetActive(false);
        adsBoxController.SetActive(false);
    }

    public void onGameEnd()
    {
        gameEndTrigger.SetActive(true);
        buttonsContainer.gameObject.SetActive(false);
        // Each active DiggedBlockController under the background is switched off, so no block
        // reacts after the game ends.
        DiggedBlockController[] blocks = background.GetComponentsInChildren<DiggedBlockController>();
        foreach (DiggedBlockController block in blocks)
        {
            block.blockActive = false;
        }
        winGnome.SetActive(true);
    }

    public void onAdsResult(bool result)
    {
        if (result)
        {
            screensController.displayBoxReward();
        }
    }
}
