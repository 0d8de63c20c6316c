/*
 * Runs a digging round from menu to results. Start shows the logo, then init rebuilds the scene
 * and creates the first background, which hosts the room. Play or restart runs a countdown
 * coroutine, after which startGame spawns slider targets. Each dug block reaches onBlockDigged,
 * which raises blockNumber, starts a scroll step animated in Update and pulls the next
 * GameplayPoint to tune the slider, light, decals and indicator. Update scrolls the background
 * queue, appending and dropping backgrounds. A miss offers one continue, then opens a collected
 * box, then shows results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The box reward screen reports its closing through onClose and the indicator reports running out
/// through onEmpty, via the two listener interfaces.
/// </summary>
public class GameController : MonoBehaviour, IScreenCloseListener, IIndicatorListener {
	//Data
	private Gameplay gameplay = new Gameplay();

    //Links
    public BackgroundController backgroundPrefab;
    public Transform backgroundContainer;
    /// <summary>
    /// Spacing between consecutive backgrounds: the first is shifted by half of it, a new one is
    /// placed this far from where the current one crossed y = 0, and the current one is destroyed
    /// once its y reaches the negated value.
    /// </summary>
    public float backgroundOffset;

    /// <summary>
    /// Blocks dug this round; it is the score for results, the high score and daily tasks, and it
    /// drives the gameplay point lookup.
    /// </summary>
    public int blockNumber;
    public SliderController slider;
    public RoomController roomPrefab;
    public Text counterText;
    /// <summary>
    /// Number of countdown ticks; displayCounterText reads counterValues[counterValue], so with the
    /// six labels built in init it must not exceed 5.
    /// </summary>
    public int counterValue;
    public GameObject scopeTrigger;
    public ShowelController shovelController;
    public RoundResultsController roundResults;
    public CharacterController character;
    public Text coinsText;

    /// <summary>
    /// Backgrounds created since init; index 0 is the one that receives the room.
    /// </summary>
    private int bgrIdx;
    // cfg
    public int stepCount;
    [HideInInspector]
    public float stepSize;
    public float tagetWidthRelative;
    public float sliderWidthRelative;
    public float spawnZoneSizeRelative;
    public float speedRelative;
    public int passesToFail;
    // /cfg

    public int startPosition;
    [HideInInspector]
    public float height;
    [HideInInspector]
    public float width;

    /// <summary>
    /// Live backgrounds in scroll order; only index 0 is flagged current, which deleteBackground
    /// relies on when it removes the first entry.
    /// </summary>
    private List<BackgroundController> backgroundQueue;
    public Transform coinsIcon;
    public CoinsCounterController coinsCounter;
    public int coinIntervalFrom;
    public int coinIntervalTo;
    private int coinInterval;

    public GameObject bestScoreMarkerPrefab;
    /// <summary>
    /// One-based count of blocks created since init, compared with highScore to place the best
    /// score marker.
    /// </summary>
    private int processedBlockIdx;
    private int highScore;
    private GameObject bestScoreMarker;

    public PopupScreensController popupController;
    public GameObject playButton;
    private RoomController room;
    public DailyTasksManager dailyTasksManager;

    /// <summary>
    /// Seconds since startGame, reported as whole seconds to daily tasks.
    /// </summary>
    private float roundDuration;

    private string[] counterValues;

    public Image counterBackground;
    private Color counterBackgroundColorDef;
    private float counterBackgroundAlphaStep;

    public float logoDisplayTime;
    public GameObject logoBackground;
    public CanvasBackstageController backstage;

    public DailyChestTimer chestTimer;
    public WelcomeScreenController welcomeScreen;
    public DailyTasksController dailyTasks;

    /// <summary>
    /// Allows one continue offer per round; init sets it and the first miss clears it.
    /// </summary>
    private bool continueForAdsAvailable;

    public int boxRandomInterval;
    public int boxBlockFrom;
    public int boxBlockTo;
    /// <summary>
    /// Blocks still to be created before the one that gets a box; -1 or 0 means no box.
    /// </summary>
    private int boxBlockIdx;

    public BoxCollectorController boxCollector;
    private bool hasBox;
    public BoxRewardScreenController boxRewardScreen;

    public DailyChestTimer adBoxTimer;
    public AdsManager adsManager;

    /// <summary>
    /// True when the equipped shovel does not use colliders, so backgrounds get their colliders
    /// switched off.
    /// </summary>
    private bool disableColliders;

    private void Awake()
    {
        Application.targetFrameRate = 60;
    }

    /// <summary>
    /// Null after resetGameplay, so the next updateGameplay applies every setting.
    /// </summary>
    private GameplayPoint curGameplayPoint;

    public List<Sprite> backgroundDecals;
    public Image lightImage;

    /// <summary>
    /// isCore is the current point's core flag, inCore tells whether backgrounds are being created
    /// inside a core stretch, and coreInDisplayed whether its entrance was already shown.
    /// </summary>
    public bool isCore;
    public bool inCore;
    public bool coreInDisplayed;

    private void Start()
    {
        logoBackground.SetActive(true);
        // startLogoBackstage runs after logoDisplayTime seconds; its callback onBackstageClosed
        // hides the logo and opens the welcome screen.
        Invoke("startLogoBackstage", logoDisplayTime);

        backgroundQueue = new List<BackgroundController>();
        counterBackgroundColorDef = counterBackground.color;
        // Splits the countdown background's alpha into counterValue equal steps so it fades out on
        // the last tick; e.g. alpha 0.8 and counterValue 5 give 0.16 per tick.
        counterBackgroundAlphaStep = counterBackgroundColorDef.a / counterValue;

        // The list, colour and gameplay must exist before init, which clears the queue and reads
        // gameplay points.
        gameplay = Gameplay.loadDefault();
        init();
    }

    public void onBackstageClosed()
    {
        logoBackground.SetActive(false);
        bool tutorialPassed = StateHolder.isTutorialPassed();
        if (tutorialPassed)
        {
            welcomeScreen.displayNormal();
        }
        else
        {
            // The tutorial needs room, which init created together with the first background.
            welcomeScreen.displayTutorial(room.buttonsContainer);
        }
    }

    public void startLogoBackstage()
    {
        backstage.play(new CanvasBackstageController.OnBAckstageClosed(onBackstageClosed));
    }

    private void init()
    {
        // The last label is empty, so the final tick shows nothing before the text is hidden.
        counterValues = new string[] { "3", "2", "1", LanguageManager.getLocalizedStringByKey("counter.ready"), LanguageManager.getLocalizedStringByKey("counter.go"), string.Empty };

        highScore = StateHolder.getHighScore();
        // Visible world height and width of the orthographic main camera; e.g. size 5 and aspect
        // 0.5 give 10 by 5.
        height = Camera.main.orthographicSize * 2;
        width = height * Camera.main.aspect;

        // E.g. height 10 and stepCount 20 make each dig scroll 0.5 units.
        stepSize = height / stepCount;
        processedBlockIdx = 1;
        bgrIdx = 0;

        blockNumber = 0;
        slider.init();
        // Runs before the first background is created, so isCore and backgroundDecals already
        // match the opening gameplay point.
        resetGameplay();

        backgroundQueue.Clear();
        // Integer Random.Range excludes its upper bound, so the interval is coinIntervalFrom to
        // coinIntervalTo - 1.
        coinInterval = UnityEngine.Random.Range(coinIntervalFrom, coinIntervalTo);

        Utils.clearTransform(backgroundContainer);
        shovelController.init();

        // Must be set before createBackground, which reads it.
        disableColliders = !shovelController.shovel.usesCollider;

        inCore = false;
        coreInDisplayed = false;
        gameCompleted = false;

        nextBlockNumber = 1;
        backgroundQueue.Add(createBackground());
        // The first background starts half an offset shifted and becomes the current one for
        // Update.
        backgroundQueue[0].transform.Translate(new Vector3(0, backgroundOffset / 2));
        backgroundQueue[0].current = true;

        if (bestScoreMarker != null)
        {
            bestScoreMarker.SetActive(false);
        }

        coinsCounter.resetRoundCoins();
        continueForAdsAvailable = true;
        hasBox = false;

        changeSoundTrack(SOUNDTRACK_MENU);

        optionsMenu.SetActive(true);
    }

    public void onPlayClick()
    {
        slider.gameObject.SetActive(true);
        room.deactivateButtons();
        // Hides the menu controls and starts a fresh countdown; startGame runs when it ends.
        startCounter(false);
        this.character.prepare();
        optionsMenu.SetActive(false);
    }

    public void startCounter(bool doContinue)
    {
        changeSoundTrack(SOUNDTRACK_GAME);

        // Restores the full alpha that the previous countdown faded out.
        counterBackground.color = counterBackgroundColorDef;
        counterBackground.gameObject.SetActive(true);

        StartCoroutine(displayCounterText(doContinue));
    }

    private IEnumerator displayCounterText(bool doContinue)
    {
        Animator anim = counterText.gameObject.GetComponent<Animator>();
        // The wait below divides the state length by the same 1.5, so each tick lasts one sped-up
        // play of the animation.
        anim.speed = 1.5f;

        counterText.gameObject.SetActive(true);
        int count = 0;
        counterText.text = counterValues[count];

        while (count < counterValue)
        {
            yield return new WaitForSeconds(anim.GetCurrentAnimatorStateInfo(0).length / 1.5f);
            Color c = counterBackground.color;
            c.a -= counterBackgroundAlphaStep;
            counterBackground.color = c;

            count++;
            counterText.text = counterValues[count];
            // Switching the object off and on restarts its animator, so every label replays the
            // animation.
            counterText.gameObject.SetActive(false);
            counterText.gameObject.SetActive(true);
        }

        counterText.gameObject.SetActive(false);
        counterBackground.gameObject.SetActive(false);

        // A continue only respawns targets; a new round also resets the duration, the box and the
        // character physics.
        if (doContinue)
        {
            continueGame();
        }
        else
        {
            startGame();
        }
    }

    public void startGame()
    {
        scopeTrigger.SetActive(true);
        spawnTargets();

        if (bestScoreMarker != null)
        {
            bestScoreMarker.SetActive(true);
        }

        roundDuration = 0;
        boxBlockIdx = -1;
        // The box appears with chance 1 in boxRandomInterval, since Random.Range(0, n) yields
        // 0..n-1 and n / 2 is one of them; it then lands on a block between boxBlockFrom and
        // boxBlockTo - 1, counted among blocks created from here on.
        if (UnityEngine.Random.Range(0, boxRandomInterval) == boxRandomInterval / 2)
        {
            boxBlockIdx = UnityEngine.Random.Range(boxBlockFrom, boxBlockTo);
        }
        character.characterPhysics.init();
        character.activateTrigger();

        // Read again for the current background; backgrounds created later take it from
        // createBackground.
        disableColliders = !shovelController.shovel.usesCollider;
        backgroundQueue[0].setCollidersActive(!disableColliders);
    }

    public void onClick(float result1, float result2)
    {
        // A negative result means that zone was missed; a second-zone hit adds secondZoneBonus to
        // the indicator and, in light mode, turns the flashlight back on.
        if (result2 >= 0)
        {
            indicator.addValue(secondZoneBonus);
            indicator.gameObject.SetActive(true);
            if (indicatorMode == Gameplay.TIMER_MODE_LIGHT)
            {
                flashlightOn = true;
                updateLight();
            }
        }

        // Either zone counts as a hit, and alwaysHit turns every miss into a hit.
        if (result1 >= 0 || result2 >= 0)
        {
            onHit();
        }
        else if (alwaysHit)
        {
            onHit();
        }
        else
        {
            onMiss();
        }
    }

    /// <summary>
    /// Targets respawn at once; score and scroll advance in onBlockDigged, not here.
    /// </summary>
    public void onHit()
    {
        spawnTargets();
        character.digg();
    }

    private void Update()
    {
        // Also grows in the menu, which is why startGame resets it.
        roundDuration += Time.deltaTime;
        if (stepInProgress)
        {
            stepTimeLeft -= Time.deltaTime;
            // t runs from 0 to 1 over stepTime and Lerp clamps it, so an overshooting last frame
            // still ends exactly at stepSize; e.g. stepSize 1, stepTime 0.2 and a 0.05 s frame
            // give t 0.25 and delta 0.25.
            float t = (stepTime - stepTimeLeft) / stepTime;
            float pos = Mathf.Lerp(0, stepSize, t);
            float delta = pos - prevPos;
            prevPos = pos;

            bool deleteNeeded = false;
            bool regenerateNeeded = false;
            Vector3 regeneratePos = Vector3.zero;
            float destroyThreshold = -backgroundOffset;
            foreach (BackgroundController b in backgroundQueue)
            {
                b.transform.Translate(new Vector3(0, delta));
                // Only the current background, queue index 0, is checked against the two
                // thresholds, each at most once thanks to its flags.
                if (b.current)
                {
                    Vector3 bPos = b.transform.position;
                    if (bPos.y >= 0 && !b.regenerated)
                    {
                        b.regenerated = true;
                        regeneratePos = b.transform.position;
                        regenerateNeeded = true;
                    }
                    if (bPos.y >= destroyThreshold && !b.destroyed)
                    {
                        b.destroyed = true;
                        // Destroy is deferred to the end of the frame, and the list itself is
                        // changed only after the loop, because changing it inside foreach would
                        // throw.
                        Destroy(b.gameObject);
                        deleteNeeded = true;
                    }
                }
            }

            // Appending comes before removal, so when both happen in one frame the queue still has
            // an entry to become current.
            if (regenerateNeeded)
            {
                generateNextBackground(regeneratePos);
            }

            if (deleteNeeded)
            {
                deleteBackground();
            }

            if (stepTimeLeft <= 0)
            {
                stepInProgress = false;
            }
        }
    }

    public void generateNextBackground(Vector3 pos)
    {
        Debug.Log("Generated next: " + blockNumber);
        BackgroundController bgr = createBackground();
        // Setting the absolute position replaces the offset that createBackground applied.
        bgr.transform.position = pos + new Vector3(0, backgroundOffset);
        backgroundQueue.Add(bgr);
    }

    public void deleteBackground()
    {
        // Drops the destroyed current background and promotes the next one.
        backgroundQueue.RemoveAt(0);
        backgroundQueue[0].current = true;
    }

    private void step()
    {
        // Restarts the scroll animation that Update plays over stepTime.
        stepTimeLeft = stepTime;
        prevPos = 0;
        stepInProgress = true;
    }

    public void onBlockDigged(DiggedBlockController block)
    {
        step();
        // blockNumber grows before updateGameplay, so the point lookup moves one block deeper per
        // dig.
        blockNumber++;
        updateGameplay();
        if (block.hasCoin)
        {
            block.takeCoin();
        }

        if (block.hasBox)
        {
            block.takeBox();
        }
    }

    /// <summary>
    /// Shared counters for block index, coin, box and best score are consumed per created block, so
    /// the order of calls decides which blocks receive them.
    /// </summary>
    public BackgroundController createBackground()
    {
        BackgroundController bgr = Instantiate(backgroundPrefab, this.backgroundContainer);
        bgr.setCollidersActive(!disableColliders);
        // The first background after init hosts the room and passes it the popup controller, task
        // manager and ads manager, and takes its two timers.
        if (bgrIdx == 0)
        {
            room = Instantiate(roomPrefab, bgr.transform);
            bgr.floorHole = room.floorHole;
            room.screensController = popupController;
            room.taskManager = dailyTasksManager;
            room.gameObject.SetActive(true);
            dailyTasks.room = room;
            chestTimer = room.chestTimer;
            adBoxTimer = room.adBoxTimer;
            room.adsManager = adsManager;
        }
        else if (bgrIdx > 0)
        {
            bgr.transform.Translate(new Vector3(0, backgroundOffset, 0));
        }

        bgr.gameController = this;
        
        // Past the last gameplay point, the new background carries an upside-down room shifted by
        // -backgroundOffset, which is told the game ended.
        if (gameCompleted)
        {
            room = Instantiate(roomPrefab, bgr.transform);
            room.gameObject.SetActive(true);
            room.transform.Translate(new Vector3(0, -backgroundOffset));
            room.transform.Rotate(new Vector3(0, 0, 180));
            room.background = bgr;
            room.onGameEnd();
        }
        
        // Entering a core stretch marks the still-current background with the core entrance once;
        // the first background created after the stretch gets the exit.
        if (isCore)
        {
            Debug.Log("CORE: " + blockNumber);
            inCore = true;
            if (!coreInDisplayed)
            {
                backgroundQueue[0].coreIn.SetActive(true);
                backgroundQueue[0].setPreCore();
                coreInDisplayed = true;
            }
        }
        else if (inCore)
        {
            inCore = false;
            coreInDisplayed = false;
            bgr.coreOut.SetActive(true);
            bgr.setPostCore();
        }

        DiggedBlockController[] blocks = bgr.GetComponentsInChildren<DiggedBlockController>();
        foreach (DiggedBlockController block in blocks)
        {
            block.index = nextBlockNumber++;
            block.gameController = this;
            // A coin goes on the block reached when the countdown is already 0, and a new interval
            // starts there; e.g. interval 2 puts the coin on the third block, and a new interval r
            // gives the next coin r + 1 blocks later.
            if (coinInterval == 0)
            {
                coinInterval = UnityEngine.Random.Range(coinIntervalFrom, coinIntervalTo);
                block.generateCoin(coinsIcon);
            }
            coinInterval--;
            // Only a positive countdown is decremented, so the box lands on exactly one block.
            if (boxBlockIdx > 0)
            {
                boxBlockIdx--;
                if (boxBlockIdx == 0)
                {
                    block.generateBox(boxCollector.transform);
                }
            }

            // processedBlockIdx starts at 1, so a stored high score of 0 never places a marker.
            if (processedBlockIdx == highScore)
            {
                bestScoreMarker = Instantiate(bestScoreMarkerPrefab, block.bestScoreMarkerContainer);
            }
            block.shovelController = this.shovelController;
            if (!block.backgroundOverriden)
            {
                block.setCore(this.isCore);
            }
            processedBlockIdx++;
        }

        if (!isCore)
        {
            bgr.generateDecals(backgroundDecals);
        }
        bgr.setCore(this.isCore);

        bgrIdx++;
        return bgr;
    }

    /// <summary>
    /// A collected box delays the results: openBox shows the reward screen and onClose shows the
    /// results when it closes.
    /// </summary>
    public void onLoose()
    {
        if (boxCollector.hasBox)
        {
            openBox();
        }
        else
        {
            displayResults();
            changeSoundTrack(SOUNDTRACK_NONE);
            failAudio.Play();
        }
    }

    private void displayResults()
    {
        // updateHighScore returns whether this is a new record, which results and the
        // highscore.set stat both use.
        bool newHighScore = StateHolder.updateHighScore(blockNumber);
        roundResults.display(blockNumber, coinsCounter.roundCoins, newHighScore);
        slider.deactivate();

        updateDailyTaskStats(newHighScore);
        socialManager.tryReportScore(blockNumber);
    }

    public void restart()
    {
        // Like onPlayClick, but it rebuilds the scene first and resets the character.
        init();
        slider.gameObject.SetActive(true);
        optionsMenu.SetActive(false);
        character.reset();
        character.prepare();
        room.deactivateButtons();
        startCounter(false);
    }

    public void home()
    {
        slider.gameObject.SetActive(false);
        character.reset();
        playButton.SetActive(true);
        init();
        scopeTrigger.SetActive(false);
    }

    private void updateDailyTaskStats(bool newHighScore)
    {
        dailyTasksManager.setRoundStat("blocks", blockNumber);
        dailyTasksManager.setRoundStat("duration", (int)roundDuration);
        dailyTasksManager.setRoundStat("games", 1);
        dailyTasksManager.setRoundStat("great", slider.totalGreat);
        // totalGreat is cleared after it is read so the next round counts from zero;
        // maxSeriesGreat is not cleared here.
        slider.totalGreat = 0;
        dailyTasksManager.setRoundStat("series.great", slider.maxSeriesGreat);
        if (newHighScore)
        {
            dailyTasksManager.setRoundStat("highscore.set", 1);
        }
        dailyTasksManager.updateStats();
        dailyTasksManager.clearRoundStats();
    }

    /// <summary>
    /// The first miss of a round pauses on a continue offer and the second ends the round; onEmpty
    /// also ends here outside light mode.
    /// </summary>
    public void onMiss() {
        missAudio.Play();
        slider.deactivate();
        if (continueForAdsAvailable)
        {
            popupController.displayContinueForAds();
            continueForAdsAvailable = false;
        }
        else
        {
            onLoose();
        }
    }

    public void onContinue()
    {
        // doContinue makes the countdown end in continueGame, which keeps the score, duration and
        // box.
        startCounter(true);
    }

    public void continueGame()
    {
        spawnTargets();
    }

    private void openBox()
    {
        boxRewardScreen.registerCloseListener(this);
        popupController.displayBoxReward();
        boxCollector.reset();
    }

    public void updateLight()
    {
        var color = lightImage.color;
        // light is a percentage; e.g. light 70 gives alpha 0.3, halved to 0.15 while the
        // flashlight is on.
        color.a = 1 - curGameplayPoint.light * 0.01f;
        if (flashlightOn)
        {
            color.a *= 0.5f;
        }
        lightImage.color = color;

        var flashlightColor = flashlightImage.color;
        flashlightColor.a = color.a;
        flashlightImage.color = flashlightColor;

        flashlightImage.gameObject.SetActive(flashlightOn);
        lightImage.sprite = flashlightOn ? lightMaskSprite : null;
    }

    public void toggleLight()
    {
        flashlightOn = !flashlightOn;
        updateLight();
    }

    /// <summary>
    /// Scroll step state: time left, total time, whether a step runs, and the offset reached on the
    /// last frame.
    /// </summary>
    private float stepTimeLeft;
    public float stepTime;
    private bool stepInProgress;
    private float prevPos;

    public Image flashlightImage;
    public bool flashlightOn;
    public Mask lightMask;
    public Sprite lightMaskSprite;

    /// <summary>
    /// Percentage chance that spawnTargets adds a second target.
    /// </summary>
    private int secondZoneProbability;
    public IndicatorController indicator;
    public int indicatorMode;
    private float secondZoneBonus;

    public AudioSource menuMusic;
    public AudioSource gameMusic;
    public AudioSource missAudio;
    public AudioSource failAudio;

    /// <summary>
    /// Modes for changeSoundTrack; NONE silences both music sources.
    /// </summary>
    public const int SOUNDTRACK_NONE = 0;
    public const int SOUNDTRACK_MENU = 1;
    public const int SOUNDTRACK_GAME = 2;

    /// <summary>
    /// Set once the gameplay table runs out; later backgrounds then carry the end room.
    /// </summary>
    private bool gameCompleted;
    public GameObject optionsMenu;
    public SocialManager socialManager;

    private void updateGameplay()
    {
        // Looks four blocks past the score; e.g. blockNumber 10 reads point 14. A null point ends
        // the game.
        GameplayPoint p = gameplay.getPoint(blockNumber + 4);
        if (p == null)
        {
            onGameEnd();
            return;
        }
        // Settings are applied again only when the point index changes, not on every dig.
        if (curGameplayPoint == null || p.idx != curGameplayPoint.idx)
        {
            curGameplayPoint = p;
            applyDecals(curGameplayPoint.decals);
            isCore = "core".Equals(curGameplayPoint.decals);
            slider.setSpeed(curGameplayPoint.sliderSpeed);
            slider.setWidth(curGameplayPoint.sliderWidth);
            slider.setTargetWidth(curGameplayPoint.targetWidth);
            slider.calculate();
            secondZoneProbability = curGameplayPoint.secondZoneProbability;
            // The indicator is set up again only when its mode changes, and entering light mode
            // starts with the flashlight on.
            if (indicatorMode != curGameplayPoint.secondZone)
            {
                indicatorMode = curGameplayPoint.secondZone;
                updateIndicator();
                if (indicatorMode == Gameplay.TIMER_MODE_LIGHT)
                {
                    flashlightOn = true;
                    updateLight();
                }
            }
            secondZoneBonus = curGameplayPoint.timerDelta;
            updateLight();
        }
    }

    private void onGameEnd()
    {
        gameCompleted = true;
    }

    private void resetGameplay()
    {
        blockNumber = 0;
        curGameplayPoint = null;
        // Cleared because applyDecals only adds or removes relative to the current list.
        backgroundDecals.Clear();
        updateGameplay();
    }

    private void applyDecals(string decals)
    {
        // Decals is a comma-separated list: a name loads Sprites/Decals/name and adds it, and a
        // dash-prefixed name removes one sprite of that name, e.g. "rock,-moss". Replace strips
        // every dash, not just the first, and sprites that fail to load are skipped.
        string[] cmds = decals.Split(',');
        foreach(string curCmd in cmds)
        {
            if (curCmd.StartsWith("-"))
            {
                removeSpriteByName(backgroundDecals, curCmd.Replace("-", string.Empty));
            }
            else
            {
                loadDecal(curCmd);
            }
        }
    }
    
    private void removeSpriteByName(List<Sprite> list, string spriteName)
    {
        // Scans from the end for a matching name and removes one entry with List.Remove, which
        // drops the first occurrence of that sprite; with no match the list is left as it is.
        int idx = list.Count - 1;
        while(idx >= 0 && idx < list.Count)
        {
            Sprite sprite = list[idx--];
            if (sprite.name.Equals(spriteName))
            {
                list.Remove(sprite);
                return;
            }
        }
    }
    
    private void loadDecal(string decalName)
    {
        Sprite sprite = Resources.Load<Sprite>("Sprites/Decals/" + decalName);
        if (sprite != null)
        {
            backgroundDecals.Add(sprite);
        }
    }

    private void spawnTargets()
    {
        slider.spawnTarget();
        // E.g. 25 spawns a second target when a roll in [0, 1] is below 0.25; 0 never does.
        if (secondZoneProbability > 0 && UnityEngine.Random.Range(0f, 1f) < (secondZoneProbability / 100f))
        {
            slider.spawnSecondTarget(indicatorMode);
        }
    }

    private void updateIndicator()
    {
        if (indicatorMode == Gameplay.TIMER_MODE_NONE)
        {
            indicator.gameObject.SetActive(false);
        }
        else
        {
            Debug.Log("Indicator init: " + indicatorMode + "@" + blockNumber);
            indicator.init(this, indicatorMode, 10, 20);
        }
    }

    private void changeSoundTrack(int mode)
    {
        // At most one music source is active; NONE leaves both off.
        menuMusic.gameObject.SetActive(mode == SOUNDTRACK_MENU);
        gameMusic.gameObject.SetActive(mode == SOUNDTRACK_GAME);
    }

    public void dectivateOnGameEnd()
    {
        slider.gameObject.SetActive(false);
    }

    public void jumpTo(int block)
    {
        // Only sets the score; the gameplay point follows on the next dig.
        blockNumber = block;
    }

    public void onClose()
    {
        // Called when the box reward screen closes, finishing the loss that openBox delayed.
        displayResults();
    }

    public void onEmpty()
    {
        // An empty indicator in light mode only switches the flashlight off; in any other mode it
        // counts as a miss.
        if (indicatorMode == Gameplay.TIMER_MODE_LIGHT)
        {
            flashlightOn = false;
            updateLight();
        }
        else
        {
            onMiss();
        }
    }

    /// <summary>
    /// Next block index handed out by createBackground, reset to 1 by init.
    /// </summary>
    private int nextBlockNumber;

    public TutorialController tutorial;
    public bool alwaysHit;
}

/// <summary>
/// One row of the gameplay table returned by Gameplay.getPoint: idx identifies the row for change
/// detection, light and secondZoneProbability are percentages, decals is the applyDecals command
/// list or "core", and timerDelta is added to the indicator on a second-zone hit.
/// </summary>
public class GameplayPoint
{
    public int idx;
    public int depth;
    public string decals;
    public int sliderSpeed;
    public int targetWidth;
    public int light;
    public int secondZone;
    public int secondZoneProbability;
    public int timerDelta;
    public int sliderWidth;

    public GameplayPoint()
    {
    }

    public GameplayPoint(int idx, int depth, string decals, int sliderSpeed, int targetWidth, int light, int secondZone, int secondZoneProbability, int timerDelta, int sliderWidth)
    {
        this.idx = idx;
        this.depth = depth;
        this.decals = decals;
        this.sliderSpeed = sliderSpeed;
        this.targetWidth = targetWidth;
        this.light = light;
        this.secondZone = secondZone;
        this.secondZoneProbability = secondZoneProbability;
        this.timerDelta = timerDelta;
        this.sliderWidth = sliderWidth;
    }
}
