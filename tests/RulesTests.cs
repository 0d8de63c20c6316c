/*
 * Checks gameplay point lookup, Properties parsing, slider scoring, the rule for saving the high
 * score, and how daily task stats add up; the slider check runs in a live round started by
 * RoundTests.Playing.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RulesTests
{
    static GameplayPoint Point(int idx, int depth)
    {
        // Only idx and depth vary; all other arguments are fixed.
        return new GameplayPoint(idx, depth, "stone", 100, 100, 100, 0, 0, 0, 100);
    }

    [Fact]
    public void GetPointTakesTheLastPointReachedAndNothingPastTheLast()
    {
        Gameplay gameplay = new Gameplay();
        gameplay.points = new List<GameplayPoint> { Point(0, 0), Point(1, 10), Point(2, 20) };
        // getPoint gives the last point whose depth is at most the one asked: 9 gives idx 0 and 10
        // gives idx 1. Asking for 20, the last point's depth, gives null.
        Assert.Equal(0, gameplay.getPoint(0).idx);
        Assert.Equal(0, gameplay.getPoint(9).idx);
        Assert.Equal(1, gameplay.getPoint(10).idx);
        Assert.Null(gameplay.getPoint(20));
    }

    [Fact]
    public void PropertiesSplitAtTheFirstEqualsAndSkipLinesWithout()
    {
        Properties p = new Properties();
        // "url=x=y" splits only at its first '=', the line without '=' is skipped, and the value "
        // 1" keeps its leading space. Null input returns false.
        Assert.True(p.loadFromString("a = 1\nurl=x=y\nno value here\n", "\n"));
        Assert.Equal(new[] { "a", "url" }, p.getKeys());
        Assert.Equal(" 1", p.getProperty("a"));
        Assert.Equal("x=y", p.getProperty("url"));
        Assert.False(p.loadFromString(null, "\n"));
    }

    [Fact]
    public void TheSliderHitsInsideTheTargetEvenDeadCentreAndMissesOutside()
    {
        Host host = RoundTests.Playing();
        SliderController slider = host.scene.slider;
        RectTransform handle = slider.slider;
        // A handle exactly on the target centre scores 0 and counts one great hit, while one 200
        // units to the right scores -1.
        handle.anchoredPosition = new Vector2(slider.targetArea.anchoredPosition.x, handle.anchoredPosition.y);
        Assert.Equal(0, slider.checkTarget());
        Assert.Equal(1, slider.totalGreat);
        handle.anchoredPosition = new Vector2(slider.targetArea.anchoredPosition.x + 200, handle.anchoredPosition.y);
        Assert.Equal(-1, slider.checkTarget());

        // A tap dead on the centre digs.
        host.scene.game.onClick(0, -1);
        host.Do("wait 1.5");
        Assert.Equal(1, host.scene.game.blockNumber);
    }

    [Fact]
    public void TheHighScoreIsSavedOnlyWhenBeaten()
    {
        Fresh.Start();
        Assert.True(StateHolder.updateHighScore(5));
        // An equal score is refused as well as a lower one.
        Assert.False(StateHolder.updateHighScore(5));
        Assert.False(StateHolder.updateHighScore(4));
        Assert.Equal(5, StateHolder.getHighScore());
    }

    [Fact]
    public void RoundStatsKeepTheBestRoundAndDailyStatsAddUp()
    {
        Host host = Fresh.Start();
        DailyTasksManager manager = host.scene.tasksManager;
        DailyTaskList list = manager.taskList;
        DailyTask round = list.standard.Find(t => t.statType == "round");
        // The daily task must use a different stat key from the round task so that their stats
        // stay apart.
        DailyTask daily = list.standard.Find(t => t.statType == "daily" && t.statKey != round.statKey);
        StateHolder.registerDailyTask(0, round);
        StateHolder.registerDailyTask(1, daily);
        // Over two rounds of 3 and 2, the round task keeps the best value, 3, and the daily task
        // adds them up to 5.
        foreach (int value in new[] { 3, 2 })
        {
            manager.setRoundStat(round.statKey, value);
            manager.setRoundStat(daily.statKey, value);
            manager.updateStats();
            manager.clearRoundStats();
        }
        Assert.Equal(3, StateHolder.getDailyTaskStat(round));
        Assert.Equal(5, StateHolder.getDailyTaskStat(daily));
    }
}
