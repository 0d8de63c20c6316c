/*
 * Shows a countdown bar whose value loses one unit per second and whose image fill is value
 * divided by maxValue. For example, 2.5 of 10 fills a quarter. init sets the range, start value,
 * listener and icon set, then activates the bar. When the value runs out, Update tells the
 * listener once and hides itself, which also stops Update until init is called again. With no
 * listener, the bar just stays empty and visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class IndicatorController : MonoBehaviour
{
    public float maxValue;
    public Image progresImage;
    private float value;
    public IIndicatorListener listener;
    public Image[] lightIcon;
    public Image[] tempIcon;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (value > 0)
        {
            value -= Time.deltaTime;
            progresImage.fillAmount = value / maxValue;
        } else if (listener != null)
        {
            listener.onEmpty();
            gameObject.SetActive(false);
        }
    }

    public void setValue(float value)
    {
        this.value = value;
        progresImage.fillAmount = value / maxValue;
    }

    public void addValue(float delta)
    {
        value += delta;
        // Only the upper end is clamped. Adding 5 to 8 with a max of 10 gives 10.
        if (value > maxValue)
        {
            value = maxValue;
        }
        progresImage.fillAmount = value / maxValue;
    }

    public void init(IIndicatorListener listener, int mode, float startValue, float maxValue)
    {
        // maxValue must be set before setValue, because setValue divides by it when computing the
        // fill.
        this.maxValue = maxValue;
        setValue(startValue);
        this.listener = listener;
        // Mode 1 shows the light icons and mode 2 the temperature icons. Any other mode hides
        // both.
        setIconEnabled(lightIcon, mode == Gameplay.TIMER_MODE_LIGHT);
        setIconEnabled(tempIcon, mode == Gameplay.TIMER_MODE_TEMP);

        gameObject.SetActive(true);
    }

    void setIconEnabled(Image[] icon, bool val)
    {
        foreach(Image img in icon)
        {
            img.gameObject.SetActive(val);
        }
    }
}
