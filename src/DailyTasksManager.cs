/*
 * Tracks one daily task per group slot. The task ids, stats, creation times and active/completed
 * flags live in StateHolder, while this component keeps per-round counters in memory. Start loads
 * the task list and fills every slot if slot 0 has no id. updateStats then folds the round
 * counters into the stored stats, either keeping the best value or adding to a running total.
 * Static members let other components bump "daily" stats and check expiry without an instance,
 * using the lifetime copied in Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyTasksManager : MonoBehaviour {
	private Dictionary<string, int> roundStats;
	private Dictionary<string, int> additionalStats;

	public DailyTaskList taskList;

	public float taskLifeTimeHours;
	/// <summary>
	/// Static copy of taskLifeTimeHours, set in Start so the static isTaskExpired can read it; it
	/// stays 0 until an instance has started.
	/// </summary>
	public static float taskLifeTimeHoursStatic;

	private void Start() {
		taskLifeTimeHoursStatic = taskLifeTimeHours;
		roundStats = new Dictionary<string, int>();
		additionalStats = new Dictionary<string, int>();
		taskList = DailyTaskList.loadDefault();
		// No stored id in slot 0 is taken to mean no tasks were ever assigned, so a task is
		// generated for each group.
		if(StateHolder.getDailyTaskId(0) == null) {
			initTasks();
		}
	}

	private void initTasks() {
		for(int i = 0; i < taskList.groups.Count; i++) {
			generateNewTask(i);
		}
	}

	public void setRoundStat(string key, int value) {
		roundStats[key] = value;
	}

	public int getRoundStat(string key) {
		// Missing keys count as 0, so a stat never set this round adds nothing in updateStats.
		return roundStats.ContainsKey(key) ? roundStats[key] : 0;
	}

	public void clearRoundStats() {
		roundStats.Clear();
	}

	public void resetDailyTaskStat(DailyTask task) {
		StateHolder.resetDailyTaskStat(task);
	}

	public static void incStat(DailyTask task, int delta) {
		StateHolder.incDailyTaskStat(task, delta);
	}

	public void incStat(string taskId, int delta) {
		StateHolder.incDailyTaskStat(taskId, delta);
	}

	public void updateStats() {
		for(int i = 0; i < taskList.groups.Count; i++) {
			String taskId = StateHolder.getDailyTaskId(i);
			DailyTask task = taskList.getById(taskId);
			if(isTaskExpired(task))
				continue;
			int tmpValue = getRoundStat(task.statKey);
			// "round" keeps the best single-round value: stored 5 and round 8 gives 8, while round
			// 3 leaves 5. "daily" adds the round value to the stored total, and other types are
			// left alone.
			switch(task.statType) {
				case "round":
					int curValue = StateHolder.getDailyTaskStat(task);
					if(tmpValue > curValue) {
						StateHolder.setDailyTaskStat(task, tmpValue);
					}
					break;
				case "daily":
					incStat(task, tmpValue);
					break;
				default:
					break;
			}
		}
	}

	public bool isTaskAvailable(DailyTask task) {
		if(StateHolder.isTaskActive(task))
			return false;
		// A task is offered only if it is not already active and, when oneTime, has not been
		// completed before.
		return !(task.oneTime && StateHolder.isTaskCompleted(task));
	}

	public DailyTask generateNewTask(int taskIdx) {
		DailyTaskList list = DailyTaskList.loadDefault();
		int group = list.groups[taskIdx];
		// Group value 0 draws from the standard pool and any other value from the special pool.
		List<DailyTask> source = new List<DailyTask>(group == 0 ? list.standard : list.special);
		List<DailyTask> target = new List<DailyTask>();
		foreach(DailyTask d in source) {
			if(isTaskAvailable(d))
				target.Add(d);
		}
			
		// The integer Range excludes its upper bound, so idx falls in 0..Count-1.
		int idx = UnityEngine.Random.Range(0, target.Count);
		DailyTask task = target[idx];
		StateHolder.registerDailyTask(taskIdx, task);
		resetDailyTaskStat(task);
		return task;
	}

	public void closeTask(DailyTask task, bool completed) {
		StateHolder.setTaskActive(task, false);
		if(completed) {
			StateHolder.setTaskCompleted(task);
		}
		resetDailyTaskStat(task);
	}

	public static bool isTaskExpired(DailyTask task) {
		DateTime d = StateHolder.getDailyTaskCreationTime(task);
		// A task expires once its creation time plus the lifetime lies before local now, e.g.
		// created 08:00 with 24 hours expires after 08:00 the next day.
		d = d.AddHours(taskLifeTimeHoursStatic);
		return d < DateTime.Now;
	}

	public bool hasExpiredTasks() {
		for(int i = 0; i < taskList.groups.Count; i++) {
			String taskId = StateHolder.getDailyTaskId(i);
			DailyTask task = taskList.getById(taskId);
			if(isTaskExpired(task)) {
				return true;
			}
		}
		return false;
	}

	public int getTaskProgress(DailyTask task) {
		int cur = StateHolder.getDailyTaskStat(task);
		Debug.Log(task.taskId);
		Debug.Log("cur: " + cur);
		int target = StateHolder.getDailyTaskParam(task);
		Debug.Log("target: " + target);
		// The percentage is truncated and capped: cur 7 of target 20 gives 35, and cur 25 gives
		// 125, which is capped to 100.
		int val = (int)((float)cur / target * 100);
		if(val > 100)
			val = 100;
		return val;
	}

	/// <summary>
	/// Reloads the default list rather than using an instance, and adds the value only to unexpired
	/// "daily" tasks whose statKey equals key.
	/// </summary>
	public static void incStatIfTaskAvailable(String key, int value) {
		DailyTaskList list = DailyTaskList.loadDefault();
		for(int i = 0; i < list.groups.Count; i++) {
			String taskId = StateHolder.getDailyTaskId(i);
			DailyTask task = list.getById(taskId);
			if(isTaskExpired(task))
				continue;
			if("daily".Equals(task.statType))
				if(task.statKey.Equals(key)) {
					incStat(task, value);
				}
		}
	}
}
