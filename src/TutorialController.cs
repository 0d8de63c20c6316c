/*
 * Runs a step-by-step tutorial overlay that shows, for each configured point, a localized popup
 * and an animated hand that repeatedly demonstrates a tap. play hides the room canvas, disables
 * the main canvas's raycaster and shows the first point. Every click advances through nextPoint.
 * Update drives the hand's motion, and after each motion a waiting phase calls displayClick to
 * start it again. After the last point, onCompleted saves the tutorial as passed, fades the
 * character out and then calls close, which restores both canvases.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour
{
    [Serializable]
    public class TutorialPoint
    {
        public string mainText;
        public Vector3 handPos;
        public Vector3 popupPos;
    }

    public Transform popup;
    public Text mainText;
    public Text auxText;
    public Transform hand;
    public GameObject handEffect;
    public TutorialPoint[] points;
    public float clickDelay;
    public float clickRepeatDelay;

    /// <summary>
    /// curPointIdx is the index of the next point to show. curPoint is the one on screen now.
    /// </summary>
    int curPointIdx = 0;
    TutorialPoint curPoint;
    Canvas roomCanvas;

    public GraphicRaycaster mainCanvas;
    public WelcomeScreenController welcomeScreen;
    public Animator character;

    float clickMoveSpeed;
    public float clickMoveDistance;
    bool clickMove = false;
    float clickMoveCurrent;
    bool skipReset = false;
    float waitClickTime;
    bool waitClick = false;

    public AudioSource tapAudio;
    public float firstClickMoveSpeed;
    public float repeatedClickMoveSpeed;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Any click, anywhere, advances the tutorial. This component's Update only runs while its
        // GameObject is active, which play turns on.
        if (MouseInputWrapper.isClick())
        {
            onClick();
        }

        if (clickMove)
        {
            float delta = Time.deltaTime * clickMoveSpeed;
            clickMoveCurrent -= delta;
            // Moves the hand left and up by equal amounts each frame until clickMoveDistance has
            // been covered on each axis.
            hand.Translate(new Vector3(-delta, delta));
            if (clickMoveCurrent <= 0)
            {
                handEffect.SetActive(true);
                // Undoes the overshoot of the last frame. For example, with 2 units left and a
                // delta of 3, clickMoveCurrent becomes -1, and this line moves the hand back by 1
                // to the exact end point.
                hand.Translate(new Vector3(-clickMoveCurrent, clickMoveCurrent));
                clickMove = false;
                waitClick = true;
                waitClickTime = clickRepeatDelay;
            }
        }

        // The effect stays visible for clickRepeatDelay seconds. When the timer reaches zero with
        // waitClick set, the demonstration restarts from handPos.
        if (waitClickTime > 0)
        {
            waitClickTime -= Time.deltaTime;
        } else if (waitClick)
        {
            waitClick = false;
            displayClick();
        }
    }

    void displayClick()
    {
        handEffect.SetActive(false);
        // Just after nextPoint the hand is already at handPos, so the reset is skipped once. Every
        // repeat snaps it back to the start first.
        if (!skipReset)
        {
            hand.position = curPoint.handPos;
        }
        clickMoveCurrent = clickMoveDistance;
        clickMove = true;
        if (skipReset)
        {
            skipReset = false;
        }
        clickMoveSpeed = repeatedClickMoveSpeed;
    }

    public void play(Canvas roomCanvas)
    {
        auxText.text = LanguageManager.getLocalizedStringByKey("tutorial.hint.text");
        gameObject.SetActive(true);
        this.roomCanvas = roomCanvas;
        // Disabling the GraphicRaycaster stops the main canvas's UI from reacting to the taps
        // meant for the tutorial.
        mainCanvas.enabled = false;
        roomCanvas.gameObject.SetActive(false);
        nextPoint();
    }

    public void nextPoint()
    {
        // Stops any motion or wait left over from the previous point before the new one is laid
        // out.
        clickMove = false;
        waitClick = false;
        CancelInvoke("displayClick");
        clickMoveSpeed = firstClickMoveSpeed;
        // All points have been shown, for example after the third click when there are 3 points,
        // so the tutorial finishes instead of indexing past the array.
        if (curPointIdx == points.Length)
        {
            onCompleted();
            return;
        }
        // Turning the popup off and on makes its components start again as newly enabled for each
        // point.
        popup.gameObject.SetActive(false);
        popup.gameObject.SetActive(true);
        curPoint = points[curPointIdx++];
        handEffect.SetActive(false);
        mainText.text = LanguageManager.getLocalizedStringByKey(curPoint.mainText);
        popup.position = curPoint.popupPos;
        hand.position = curPoint.handPos;
        skipReset = true;
        // The first tap demonstration starts clickDelay seconds after the point appears.
        Invoke("displayClick", clickDelay);
    }

    public void onClick()
    {
        tapAudio.Play();
        nextPoint();
    }

    void onCompleted()
    {
        // A click during the fade-out finds close already waiting.
        if (IsInvoking("close"))
        {
            return;
        }
        StateHolder.setTutorialPassed(true);
        character.SetTrigger("FadeOut");
        // Uses the length of the state playing on layer 0 at the moment of the trigger as the
        // delay before the canvases are restored.
        float animLen = character.GetCurrentAnimatorStateInfo(0).length;
        Invoke("close", animLen);
    }

    void close()
    {
        gameObject.SetActive(false);
        roomCanvas.gameObject.SetActive(true);
        mainCanvas.enabled = true;
    }
}
