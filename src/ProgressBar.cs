/*
 * Draws a 0..100 progress bar by sliding its image horizontally. setProgressImmediate jumps
 * straight to a value, while setProgtessAnimated lets Update raise the current value by fillSpeed
 * per second until it reaches the target.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    public RectTransform progressImage;
    public float fillSpeed;
    float targetProgress;
    float currentProgress;
    bool reached;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!reached)
        {
            currentProgress += Time.deltaTime * fillSpeed;
            // The animation only counts upward. A target below the current value is snapped to on
            // the next frame.
            if (currentProgress >= targetProgress)
            {
                currentProgress = targetProgress;
                reached = true;
            }
            setValue(currentProgress);
        }
    }

    public void setProgressImmediate(float progress)
    {
        currentProgress = progress;
        targetProgress = progress;
        setValue(progress);
    }

    public void setProgtessAnimated(float progress)
    {
        targetProgress = progress;
        reached = false;
    }

    //value [0..100]
    public void setValue(float value)
    {
        float progressImageWidth = progressImage.rect.width;
        float valueSize = progressImageWidth / 100;
        // The image is shifted left by the unfilled share of its width. For example, width 200 at
        // 25 gives -200 + 2 × 25 = -150, 0 gives -200 and 100 gives 0.
        float solidOffset = -progressImageWidth + valueSize * value;
        Vector2 progressImagePos = progressImage.anchoredPosition;
        progressImagePos.x = solidOffset;
        progressImage.anchoredPosition = progressImagePos;
    }
}
