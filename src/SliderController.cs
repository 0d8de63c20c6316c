/*
 * Runs a timing bar: a slider bounces across a background, and a tap scores by how close the
 * slider is to a target zone, with an optional second zone. spawnTarget places the target at
 * random, resets the slider and activates the bar. FixedUpdate moves the slider, sends both tap
 * scores to gameController.onClick, and calls onLoose once passesToFail is exceeded. setWidth,
 * setSpeed and setTargetWidth scale from the values captured in init.
 */
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class SliderController : MonoBehaviour {
    public GameController gameController;
    public RectTransform background;
    public RectTransform targetArea;
    public RectTransform slider;

    public RectTransform hitTextPrefab;

    private float fullWidth;
    private float targetWidth;
    private float sliderWidth;
    private Vector2 sliderStartPos;

    private int pass;
    private Vector2 sliderPos;
    private float maxSliderPos;

    private float speed;
    
    private float targetLeft;
    private float targetRight;

    private bool active;

    public int maxSeriesGreat;
    private int curSeriesGreat;

    public int totalGreat;

    private Vector2 touchPos;

    public Canvas mainCanvas;

    public Sprite[] hitTextImages;
    private float normalSpeed;
    private float normalWidth;

    public RectTransform targetArea2;
    private float target2Left;
    private float target2Right;

    public Sprite secondZoneLightBackground;
    public Sprite secondZoneLightIcon;
    public Sprite secondZoneTempBackground;
    public Sprite secondZoneTempIcon;

    public Image secondZoneBackground;
    public Image secondZoneIcon;
    private Vector2 initialSize;
    private bool initialSizeSet;

    // Use this for initialization
    void Start() {
        init();
    }

    void FixedUpdate() {
        if (!active) {
            return;
        }
        if (MouseInputWrapper.isClick()) {
            touchPos = MouseInputWrapper.getTouchPosition();
            gameController.onClick(checkTarget(), checkTarget2());
        }

        // resetSlider sets pass to 1, so the first pass moves with direction -startPosition, away
        // from the start edge at startPosition * maxSliderPos. Each edge hit flips the direction.
        int direction = pass % 2 == 0 ? 1 : -1;
        direction *= gameController.startPosition;
        float factor = direction * Time.deltaTime;
        float distance = factor * speed;

        sliderPos += new Vector2(distance, 0);
        slider.anchoredPosition = sliderPos;
        // An edge is reached when the position along the current direction meets maxSliderPos. The
        // slider is then clamped to the edge; for example, with maxSliderPos 200, an overshoot to
        // 203 is set back to 200.
        if (sliderPos.x * direction >= maxSliderPos) {
            pass++;
            sliderPos = new Vector2(maxSliderPos * direction, 0);
            slider.anchoredPosition = sliderPos;
            // With pass starting at 1 and passesToFail 3, the loss fires on the third edge hit,
            // when pass becomes 4.
            if (pass > gameController.passesToFail) {
                active = false;
                gameController.onLoose();
            }
        }
        
    }

    public void init() {
        // The background's first size is saved once and restored on later inits. This undoes any
        // setWidth before the widths are measured again.
        if (initialSizeSet) {
            background.sizeDelta = initialSize;
        } else {
            initialSize = background.sizeDelta;
            initialSizeSet = true;
        }
        maxSeriesGreat = 0;
        totalGreat = 0;
        curSeriesGreat = 0;

        calculate();

        // Speed is a fraction of the full width per second. For example, width 800 and
        // speedRelative 0.5 give 400 units per second. normalSpeed and normalWidth keep these
        // values as the 100% base.
        speed = fullWidth * gameController.speedRelative;
        normalSpeed = speed;
        normalWidth = fullWidth;
    }

    public void calculate() {
        // Forces layout so the rect sizes are current before measuring. maxSliderPos is the half
        // travel that keeps the slider inside the background; for example, width 800 and slider 40
        // give 380.
        Canvas.ForceUpdateCanvases();
        float left = background.rect.xMin;
        float right = background.rect.xMax;

        fullWidth = right - left;
        sliderWidth = slider.rect.width;

        maxSliderPos = (fullWidth - sliderWidth) / 2;

        float startPosX = maxSliderPos * gameController.startPosition;

        sliderStartPos = slider.anchoredPosition;
        sliderStartPos.x = startPosX;
    }

    public void spawnTarget() {
        targetArea2.gameObject.SetActive(false);
        // The target centre stays within the spawn zone minus two target widths. For example,
        // width 800, spawnZoneSizeRelative 0.5 and targetWidth 50 give centres in [-150, 150].
        float allowedWidth = fullWidth * gameController.spawnZoneSizeRelative;
        allowedWidth -= targetWidth * 2;
        float allowedBoundary = allowedWidth / 2;
        float newPos = Random.Range(-allowedBoundary, allowedBoundary);
        Vector2 targetPos = targetArea.anchoredPosition;
        targetPos.x = newPos;
        targetArea.anchoredPosition = targetPos;
        targetLeft = targetArea.anchoredPosition.x + targetArea.rect.xMin;
        targetRight = targetArea.anchoredPosition.x + targetArea.rect.xMax;
        
        resetSlider();
        activate();
    }



    public void resetSlider() {
        slider.anchoredPosition = sliderStartPos;
        sliderPos = sliderStartPos;
        pass = 1;
    }

    /// <summary>
    /// A tap counts as inside when the slider lies within the target widened by one slider width on
    /// each side. The grade comes from the centre distance divided by half the target width: under
    /// 0.5 is grade 0 and extends the great streak, up to 0.75 is grade 1, up to 1 is grade 2, and
    /// farther inside hits only end the streak. Misses leave the streak unchanged. For example,
    /// targetWidth 60 and distance 12 give 0.4, grade 0.
    /// </summary>
    public float checkTarget() {
        float sliderLeft = slider.anchoredPosition.x + slider.rect.xMin;
        float sliderRight = slider.anchoredPosition.x + slider.rect.xMax;
        bool isInside = sliderLeft >= targetLeft - sliderWidth && sliderRight <= targetRight + sliderWidth;
        float distance = Mathf.Abs(slider.anchoredPosition.x - targetArea.anchoredPosition.x);

        float distancePercent = distance / (targetWidth / 2);
        int hitGrade = -1;
        if(isInside) {
            if (distancePercent < 0.5f) {
                hitGrade = 0;
                totalGreat++;
                curSeriesGreat++;
            } else if(distancePercent <= 0.75) {
                hitGrade = 1;
                resetSeriesGreat();
            } else if (distancePercent <= 1) {
                hitGrade = 2;
                resetSeriesGreat();
            } else {
                resetSeriesGreat();
            }
        }

        displayHitText(hitGrade);

        // The caller gets the centre distance for inside hits, or -1 for a miss.
        return isInside ? distance : -1;
    }

    private void resetSeriesGreat() {
        // Ending a streak folds it into maxSeriesGreat before zeroing the counter.
        if (curSeriesGreat > maxSeriesGreat) {
            maxSeriesGreat = curSeriesGreat;
        }
        curSeriesGreat = 0;
    }

    void activate() {
        if (active) {
            return;
        }
        active = true;
        targetArea.gameObject.SetActive(true);
        slider.gameObject.SetActive(true);
    }

    void displayHitText(int hitGrade) {
        if (hitGrade > -1) {
            RectTransform text = Instantiate(hitTextPrefab, mainCanvas.transform);
            text.position = new Vector3(targetArea.position.x, targetArea.position.y + 2, 0);
            Animator animator = text.GetComponent<Animator>();
            Image image = text.GetComponentInChildren<Image>();
            image.sprite = hitTextImages[hitGrade];
            image.SetNativeSize();
            // The hit image is placed 2 world units above the target and destroyed after the
            // length of its animator's current state on layer 0.
            Destroy(text.gameObject, animator.GetCurrentAnimatorStateInfo(0).length);
        }
        
    }

    public void deactivate() {
        active = false;
        targetArea.gameObject.SetActive(false);
        slider.gameObject.SetActive(false);
        targetArea2.gameObject.SetActive(false);
        resetSeriesGreat();
    }

    public void setSpeed(float percent) {
        // Percent values are relative to the init values; for example, setSpeed(150) on a normal
        // speed of 400 gives 600.
        speed = normalSpeed * percent / 100;
    }

    public void setWidth(float percent) {
        background.sizeDelta = new Vector2(normalWidth * percent / 100, background.sizeDelta.y);
    }

    public void setTargetWidth(float percent) {
        targetWidth = slider.rect.width * percent / 100;
        targetArea.sizeDelta = new Vector2(targetWidth, targetArea.sizeDelta.y);
        targetArea2.sizeDelta = new Vector2(targetWidth, targetArea2.sizeDelta.y);
    }

    public void spawnSecondTarget(int mode) {
        float allowedWidth = fullWidth * gameController.spawnZoneSizeRelative;
        // Only one target width is subtracted here, so the second zone can spawn closer to the
        // spawn zone's edges than the first.
        allowedWidth -= targetWidth;
        float allowedBoundary = allowedWidth / 2;
        float newPos = Random.Range(-allowedBoundary, allowedBoundary);
        Vector2 targetPos = targetArea2.anchoredPosition;
        targetPos.x = newPos;
        targetArea2.anchoredPosition = targetPos;
        target2Left = targetArea2.anchoredPosition.x + targetArea2.rect.xMin;
        target2Right = targetArea2.anchoredPosition.x + targetArea2.rect.xMax;

        targetArea2.gameObject.SetActive(true);
        if (mode == Gameplay.TIMER_MODE_LIGHT) {
            secondZoneBackground.sprite = secondZoneLightBackground;
            secondZoneIcon.sprite = secondZoneLightIcon;
        } else {
            secondZoneBackground.sprite = secondZoneTempBackground;
            secondZoneIcon.sprite = secondZoneTempIcon;
        }
        secondZoneIcon.SetNativeSize();

    }

    /// <summary>
    /// Returns -1 while the second zone is hidden. Otherwise it scores like checkTarget, but with
    /// tighter bands of 0.1, 0.25 and 0.5, and it shares the same streak counters.
    /// </summary>
    public float checkTarget2() {
        if (!targetArea2.gameObject.activeSelf) {
            return -1;
        }
        float sliderLeft = slider.anchoredPosition.x + slider.rect.xMin;
        float sliderRight = slider.anchoredPosition.x + slider.rect.xMax;
        bool isInside = sliderLeft >= target2Left - sliderWidth && sliderRight <= target2Right + sliderWidth;
        float distance = Mathf.Abs(slider.anchoredPosition.x - targetArea2.anchoredPosition.x);

        float distancePercent = distance / (targetWidth / 2);
        int hitGrade = -1;
        if (isInside) {
            if (distancePercent < 0.1f) {
                hitGrade = 0;
                totalGreat++;
                curSeriesGreat++;
            } else if (distancePercent <= 0.25) {
                hitGrade = 1;
                resetSeriesGreat();
            } else if (distancePercent <= 0.5) {
                hitGrade = 2;
                resetSeriesGreat();
            } else {
                resetSeriesGreat();
            }
        }

        displayHitText(hitGrade);

        return isInside ? distance : -1;
    }
}
