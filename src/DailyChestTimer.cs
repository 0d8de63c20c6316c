/*
 * Counts down to the moment a daily chest may be opened: a start time stored in StateHolder under
 * the prefixed timeParamKey, plus timeoutSeconds. While it counts, the chest button is disabled
 * and activateObjects are hidden. Once the target passes, the timer hides itself and enables them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DailyChestTimer : MonoBehaviour {

    public int timeoutSeconds;
 
	public Text timeText;

	public Button chestButton;

	public string timeParamKey;

	public GameObject[] activateObjects;

	// Use this for initialization
	void Start () {
		reset();
	}

	private DateTime startTime;

	private DateTime targetTime;

	public void reset(){
		startTime = StateHolder.getTime(StateHolder.GNOMEZ_PROP_PREFIX + this.timeParamKey);
		targetTime = startTime.AddSeconds(this.timeoutSeconds);

		chestButton.interactable = false;
		this.gameObject.SetActive (true);
		foreach (var go in activateObjects) {
			go.SetActive (false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		// Deactivating this object stops further Update calls until reset activates it again.
		if (DateTime.Now > targetTime) {
			this.gameObject.SetActive (false);
			chestButton.interactable = true;
			foreach (var go in activateObjects) {
				go.SetActive (true);
			}
		}

        TimeSpan span = (targetTime - DateTime.Now);
        int mins = (int)span.TotalMinutes;
        // Example: 90 minutes left shows hours 1 and minutes 30; 45 minutes 10 seconds left shows
        // minutes and seconds.
        bool showHours = mins > 59;
        mins = span.Minutes;
        int sec = span.Seconds;
        int hours = span.Hours;

        timeText.text = showHours ?
            String.Format(LanguageManager.getLocalizedStringByKey("timer.text.hm.format"), hours, mins) :
            String.Format(LanguageManager.getLocalizedStringByKey("timer.text.ms.format"), mins, sec);

	}
}
