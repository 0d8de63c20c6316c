// The example host's input and output: runs the frame loop, takes the typed commands (tap,
// click NAME [N], drag DY, wait SECONDS) and prints the screen as text after each.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
    /// <summary>
    /// The scene built in the constructor. Drag and Screen read the captions scroller, the slider
    /// controller and the game's indicator through it, so Scene.Build must set all three.
    /// </summary>
    public Scene scene;

    public Host()
    {
        // When the variable is set and not empty, it replaces Utils.connectionCheckUrl before the
        // scene is built and before the first EngineLoop.Frame call, so code run by either already
        // sees it. Otherwise the existing value stays.
        string url = Environment.GetEnvironmentVariable("CONNECTION_CHECK_URL");
        if (!string.IsNullOrEmpty(url))
        {
            Utils.connectionCheckUrl = url;
        }
        scene = Scene.Build();
        EngineLoop.Frame();
    }

    public static string Name(GameObject go)
    {
        // Replace removes every "(Clone)" in the name, so an instantiated copy such as
        // "ShovelItem(Clone)" is matched by click and printed by Screen as "ShovelItem".
        return go.name.Replace("(Clone)", string.Empty);
    }

    public string Do(string line)
    {
        // Runs of spaces give no empty words, so "click  Buy" still yields two words. The click,
        // drag and wait commands read their argument at w[1], so it must be present.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
        {
            return Screen();
        }
        switch (w[0])
        {
            case "tap":
                // The button is held for one frame and released on the next, so code polling the
                // mouse sees a press frame and then a release frame.
                Input.SetMouseButton(true);
                EngineLoop.Frame();
                Input.SetMouseButton(false);
                EngineLoop.Frame();
                break;
            case "click":
                // N defaults to 1. The log message drops the six characters of "click " to echo
                // the name and count.
                if (!Click(w[1], w.Length > 2 ? int.Parse(w[2]) : 1))
                {
                    Debug.Log("no active button " + line.Substring(6));
                }
                EngineLoop.Frame();
                break;
            case "drag":
                // Parsed with the invariant culture, so "drag 120.5" takes a dot as the decimal
                // separator whatever the locale. The same holds for wait.
                Drag(float.Parse(w[1], CultureInfo.InvariantCulture));
                break;
            case "wait":
                EngineLoop.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
                break;
            default:
                // An unknown command returns only this message, with no screen dump.
                return "unknown command: " + line + "\n";
        }
        return Screen();
    }

    // Presses the button of the n-th active object with that name; one that is not
    // interactable does nothing.
    public bool Click(string name, int n)
    {
        foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            // Because of &&, n is decremented only on matching names. With "click Buy 2" the first
            // Buy takes n to 1, and the second takes it to 0 and is pressed. With n of 0 or less,
            // n never reaches 0 and the result is false.
            if (Name(b.gameObject) == name && --n == 0)
            {
                if (b.interactable)
                {
                    // As the event system does, an exception in a handler is logged.
                    try
                    {
                        b.onClick.Invoke();
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.ToString());
                    }
                }
                // Returns true even for a button that is not interactable, so Do does not log it
                // as missing.
                return true;
            }
        }
        return false;
    }

    // A drag on the credits, as their event trigger hands it on: begin, move, end.
    void Drag(float dy)
    {
        CaptionsScroller c = scene.captions;
        if (!c.gameObject.activeInHierarchy)
        {
            return;
        }
        // The pointer starts at the origin and moves to (0, dy), so the drag's whole movement is
        // dy along y. A frame runs after each of the three calls.
        Input.mousePosition = Vector3.zero;
        c.onBeginDrag();
        EngineLoop.Frame();
        Input.mousePosition = new Vector3(0, dy);
        c.onDrag();
        EngineLoop.Frame();
        c.onEndDrag();
        EngineLoop.Frame();
    }

    public string Screen()
    {
        StringBuilder sb = new StringBuilder();
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            // Prints one line per active Text, as "name: text". A text that holds newlines spreads
            // over several lines.
            sb.Append(Name(t.gameObject)).Append(": ").Append(t.text).Append('\n');
        }
        SliderController s = scene.slider;
        if (s.slider.gameObject.activeInHierarchy)
        {
            // Positions are printed with one decimal, e.g. "slider: 12.5 target: -40.0". "
            // target2: ..." is added before the newline only while the second zone is active.
            sb.Append(string.Format(CultureInfo.InvariantCulture, "slider: {0:0.0} target: {1:0.0}", s.slider.anchoredPosition.x, s.targetArea.anchoredPosition.x));
            if (s.targetArea2.gameObject.activeInHierarchy)
            {
                sb.Append(string.Format(CultureInfo.InvariantCulture, " target2: {0:0.0}", s.targetArea2.anchoredPosition.x));
            }
            sb.Append('\n');
        }
        IndicatorController indicator = scene.game.indicator;
        if (indicator.gameObject.activeInHierarchy)
        {
            sb.Append(string.Format(CultureInfo.InvariantCulture, "indicator: {0:0.00}\n", indicator.progresImage.fillAmount));
        }
        return sb.ToString();
    }
}
