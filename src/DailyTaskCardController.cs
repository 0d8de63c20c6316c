/*
 * Runs one daily task card. It fills in the title, the description with its parameters, the reward
 * and the progress, enables collecting at 100 percent and counts down to expiry. Each card keeps a
 * hidden successor in nextTaskCard. Collecting or expiring closes the task in DailyTasksManager
 * and plays this card's animation. After that the successor gets a newly generated task, slides to
 * this card's position and receives a new clone as its own successor, and this card is destroyed.
 * init must run first, because it supplies the manager and controller that the other methods use.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class DailyTaskCardController : MonoBehaviour {

    public Text titleText;
    
    public Text descriptionText;
    
    public Button collectButton;

    public Text collectButtonText;

    public Image rewardImage;

    public Text rewardAmountText;

    public ProgressBar progress;

    public DailyTask task;

    public DailyTaskController taskController;

    public DailyTaskCardController nextTaskCard;

    public int taskIdx;

    private int progressValue;

    public float fadeInSpeed;

    public bool fadeInActive;

    private Vector3 fadeInTarget;

    private DailyTasksManager taskManager;

    public GameObject expiredButton;

    public Text timerText;

    private DateTime startTime;

    private DateTime endTime;

    private bool timerActive;


    public float autoResetDelay;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Moves right by fadeInSpeed per second until x reaches the target, then snaps exactly
		// onto the target so no overshoot remains.
		if(fadeInActive)
        {
            this.transform.Translate(new Vector3(Time.deltaTime* fadeInSpeed, 0.0f));
            if(this.transform.position.x >= this.fadeInTarget.x){
                if (this.transform.position.x > this.fadeInTarget.x)
                {
                    Vector3 p = this.transform.position;
                    p.x = this.fadeInTarget.x;
                    this.transform.position = p;
                }
                fadeInActive = false;
            }
        }

        if(timerActive)
        {
            // Past the end time, the expired notice is shown and the timer stops, so later frames
            // no longer rewrite the text.
            if(DateTime.Now > endTime)
            {
                if(expiredButton != null)
                {
                    expiredButton.SetActive(true);
                    expiredButton.GetComponentInChildren<Text>().text = LanguageManager.getLocalizedStringByKey("daily.task.expired.message");
                }

                timerActive = false;
            }

            TimeSpan span = (endTime - DateTime.Now);
 
            int mins = span.Minutes;
            int hours = span.Hours;

            // Only hours and minutes are shown.
            timerText.text = String.Format(LanguageManager.getLocalizedStringByKey("timer.text.hm.format"), hours, mins); 
        }
    }

    public void init(DailyTaskController taskController, DailyTask task, int taskIdx)
    {
        this.taskIdx = taskIdx;
        this.task = task;
        this.taskController = taskController;
        // The manager comes from the controller, so the controller's taskManager must already be
        // set.
        this.taskManager = taskController.taskManager;

        // A null task, as the hidden successor receives, only stores the references and leaves the
        // card's display untouched.
        if (task != null)
        {
            this.titleText.text = LanguageManager.getLocalizedStringByKey(task.titleKey);
            this.descriptionText.text = enrichDescription(task);
            this.rewardImage.SetNativeSize();
            this.rewardAmountText.text = string.Empty + task.getRewardAmount();

            this.progressValue = this.taskManager.getTaskProgress(task);
            this.progress.setProgtessAnimated(this.progressValue);

            // Progress is on a 0 to 100 scale; anything below 100 keeps the collect button
            // disabled.
            this.collectButton.interactable = this.progressValue == 100;
            this.collectButton.GetComponentInChildren<Text>().text = LanguageManager.getLocalizedStringByKey("daily.task.button.collect");

            // An already expired task shows the notice and a zero timer, then closes itself
            // through onExpired after autoResetDelay seconds.
            if(DailyTasksManager.isTaskExpired(task) && this.expiredButton != null)
            {
                expiredButton.SetActive(true);
                expiredButton.GetComponentInChildren<Text>().text = LanguageManager.getLocalizedStringByKey("daily.task.expired.message");
                timerActive = false;
                this.timerText.text = LanguageManager.getLocalizedStringByKey("timer.text.zero.ms");
                this.Invoke("onExpired", this.autoResetDelay);
            }
            else
            {
                startTime = StateHolder.getDailyTaskCreationTime(task);
                // Expiry is the task's creation time plus the manager's lifetime in hours.
                endTime = startTime.AddHours(this.taskManager.taskLifeTimeHours);

                timerActive = true;
            }
        }
    }

    private string enrichDescription(DailyTask task)
    {
        // Each brace-delimited placeholder in the localized description is replaced by the task's
        // parameter.
        Regex rgx = new Regex(@"{[^}]+}");
        string result = LanguageManager.getLocalizedStringByKey(task.descriptionKey);
        foreach (Match match in rgx.Matches(result))
        {
            string key = match.Value;
            string parameterKey = key.Replace("{", string.Empty).Replace("}", string.Empty);
            // Example: {param1} becomes param1, and this pattern keeps only the final digit, 1,
            // which int.Parse must be able to read.
            string formatParam = new Regex(@".+([0-9]+)").Replace(parameterKey, "$1");
            int parameterNum = int.Parse(formatParam);
 
            // Every placeholder gets the same value from StateHolder, whatever its number.
            string parameter = string.Empty + StateHolder.getDailyTaskParam(task);
            result = result.Replace(key, parameter);
        }
        return result;
    }

    public void fadeOut()
    {
        Animator anim = this.GetComponent<Animator>();
        anim.enabled = true;
        // The length of the state playing right after enabling times both the successor's start
        // and this card's destruction, so the two happen together.
        float animDelay = anim.GetCurrentAnimatorStateInfo(0).length;
        this.Invoke("startFadeIn", animDelay);
        Destroy(this.gameObject, animDelay);
    }

    public void startFadeIn()
    {
        // The successor gets a copy of itself, in the same parent, as its own next card, so one
        // card is always waiting.
        nextTaskCard.nextTaskCard = Instantiate(nextTaskCard, nextTaskCard.transform.parent);
        nextTaskCard.fadeIn(this.transform.position) ;
    }

    public void fadeIn(Vector3 target)
    {
        // A new task for the same slot index is generated before the card is shown.
        generateNewTask();
        this.fadeInTarget = target;
        this.fadeInActive = true;
        this.gameObject.SetActive(true);
    }

    public void generateNewTask()
    {
        DailyTask newTask = this.taskManager.generateNewTask(taskIdx);
        this.init(taskController, newTask, taskIdx);

    }

    public void onCollect()
    {
        // The reward is paid before the task is closed as done, and the card then leaves through
        // fadeOut.
        this.taskController.controller.onRewardCollected(this.task.getRewardAmount());
        this.taskManager.closeTask(this.task, true);
        fadeOut();
    }

    public void onExpired()
    {
        // Closed as not done, with no reward paid.
        this.taskManager.closeTask(this.task, false);
        fadeOut();
    }
}
