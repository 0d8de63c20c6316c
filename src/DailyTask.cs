/*
 * Describes one daily task read from XML: its text keys, the stat it tracks, how a target value is
 * picked and how the reward is worked out.
 */
using System;
using UnityEngine;

public class DailyTask
{
	public string taskId;

	public string titleKey;

	public string descriptionKey;

	public int rewardAmount;

	public float rewardMultiplier;

	public string statKey;

	public string statType;

	public int statTargetFrom;

	public int statTargetTo;

	public int statTargetStep;

	public bool statTargetExactFrom;

	public bool oneTime;

	public int getNewTargetValue()
	{
		if (statTargetExactFrom)
		{
			return statTargetFrom;
		}

		// Example: from 10 to 50 with step 10 gives maxRandom 4. Range's exclusive upper bound
		// makes rnd 0 to 4, so the target is 10, 20, 30, 40 or 50.
		int maxRandom = (statTargetTo - statTargetFrom) / statTargetStep;
		int rnd = UnityEngine.Random.Range(0, maxRandom + 1);
		return statTargetFrom + (rnd * statTargetStep);
	}

	public int getRewardAmount()
	{
		if (rewardAmount > 0)
		{
			return rewardAmount;
		}
		else
		{
			// A zero reward scales the task's stored parameter instead: 30 times 1.5 gives 45, and
			// the cast truncates any fraction.
			int param = StateHolder.getDailyTaskParam(this);
			return (int)(param * rewardMultiplier);
		}
	}
}
