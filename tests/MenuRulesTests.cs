// The rules the menus rest on: prices and ads of the shovels, purchases, daily tasks, improvement effects.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

public class MenuRulesTests
{
    /// <summary>
    /// Opens the shovel store by clicking the stove and returns its product cards in list order, so
    /// index i is the shovel the command "click ShovelItem i+1" hits.
    /// </summary>
    static ShovelStoreProductController[] Store(Host host)
    {
        host.Do("click Stove");
        return ((ShovelStoreController)host.scene.popups.shovelStore).listContainer.GetComponentsInChildren<ShovelStoreProductController>();
    }

    [Fact]
    public void AShovelIsNotBoughtWithoutEnoughCoins()
    {
        Host host = MenuTests.Room(coins: 599);
        ShovelStoreProductController[] items = Store(host);
        Assert.True(items[2].button.interactable);
        // Item 2 is the 100-coin shovel (the price list is checked in MenuTests), so 599 - 100 =
        // 499 remain. That is below the 500 the third shovel costs, so its button turns off, and
        // clicking it (item 3) takes no coins and opens nothing.
        host.Do("click ShovelItem 2");
        Assert.False(items[2].button.interactable);
        host.Do("click ShovelItem 3");
        Assert.Equal(499, StateHolder.getCoinsCount());
        Assert.False(StateHolder.isShovelOpen(items[2].shovel));
    }

    [Fact]
    public void ASkippedAdOpensNoShovel()
    {
        Host host = MenuTests.Room(online: true);
        Advertisement.nextResult = ShowResult.Skipped;
        Store(host);
        // Item 6 is the shovel paid for by watching an ad. With the ad reported as skipped, the
        // laser stays locked and the selection stays on the basic shovel.
        host.Do("click ShovelItem 6");
        Assert.False(StateHolder.isShovelOpen(ShovelList.loadDefault().getById("laser")));
        Assert.Equal("basic", StateHolder.getSelectedShovel().shovelId);
    }

    [Fact]
    public void ARefusedReceiptUnlocksNothing()
    {
        Host host = MenuTests.Room(online: true);
        host.Do("click Shop");
        host.Do("click Buy 2");
        host.Do("wait 0.1");
        // The receipt's Product and ProductDefinition are built through their non-public
        // constructors, and the purchasedProduct auto-property is set through its backing field.
        // ProcessPurchase is then called directly with an "ads.disable" receipt after the online
        // buy of item 2 has run.
        const BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        object definition = typeof(ProductDefinition).GetConstructors(hidden)[0].Invoke(new object[] { "ads.disable" });
        PurchaseEventArgs e = new PurchaseEventArgs();
        typeof(PurchaseEventArgs).GetField("<purchasedProduct>k__BackingField", hidden).SetValue(e, typeof(Product).GetConstructors(hidden)[0].Invoke(new[] { definition }));
        host.scene.iapManager.ProcessPurchase(e);
        Assert.False(StateHolder.isProductPurchased("ads.disable") || StateHolder.isAdsDisabled());
    }

    // The paid path, taken by the test's own call after the store declined: what a purchase unlocks.
    [Fact]
    public void APaidShovelIsOpenedAndSelected()
    {
        Host host = MenuTests.Room(online: true);
        // The fourth card, whose price is the $0.99 one in the store list.
        ShovelStoreProductController wood = Store(host)[3];
        host.Do("click ShovelItem 4");
        host.Do("wait 0.1");
        Assert.False(StateHolder.isShovelOpen(wood.shovel));
        // onPurchase is called by hand after the store declined. It must open and record the
        // shovel, hand it to the game's shovel controller and turn its card's button off.
        host.scene.iapManager.onPurchase("shovel.wood");
        Assert.True(StateHolder.isShovelOpen(wood.shovel) && StateHolder.isProductPurchased("shovel.wood"));
        Assert.Equal("wood", host.scene.game.shovelController.shovel.shovelId);
        Assert.False(wood.button.interactable);
    }

    [Fact]
    public void ImprovementEffectsSetAddAndCountTheirParameter()
    {
        Host host = Fresh.Start();
        DailyTask ads = DailyTaskList.loadDefault().getById("ads.daily");
        StateHolder.registerDailyTask(2, ads);
        // Worked through: "30" sets the coins to 30, "+500" adds to reach 530 and "-20" adds to
        // reach 510. "ads" counts toward the ads.daily task registered in slot 2, while "share"
        // has no registered task here, so its stat stays 0.
        Apply("bool", "ads.disabled", "true");
        Apply("int", "coins", "30");
        Apply("int", "coins", "+500");
        Apply("int", "coins", "-20");
        Apply("taskStat.daily", "ads", "2");
        Apply("taskStat.daily", "share", "1");
        Apply("taskStat.lifetime", "rate", "1");
        Assert.True(StateHolder.isAdsDisabled());
        Assert.Equal(510, StateHolder.getCoinsCount());
        Assert.Equal(2, StateHolder.getDailyTaskStat(ads));
        Assert.Equal(0, StateHolder.getDailyTaskStat("share.daily"));
        Assert.Equal(1, StateHolder.getDailyTaskStatLifetime("rate"));
        // Once ads.daily's creation time is long past, applying 2 again leaves the stat at 2, not
        // 4: an expired task's count starts over.
        MenuTests.SetOld("daily.task.create.date.ads.daily");
        Apply("taskStat.daily", "ads", "2");
        Assert.Equal(2, StateHolder.getDailyTaskStat(ads));
    }

    /// <summary>
    /// Builds an improvement effect of that parameter type, name and value text and applies it at
    /// once.
    /// </summary>
    static void Apply(string type, string parameter, string value)
    {
        new ImprovementEffect { parameterType = type, parameter = parameter, value = value }.apply();
    }

    [Fact]
    public void TaskProgressIsCappedAndTasksExpireAfterTheirLifetime()
    {
        Host host = Fresh.Start();
        DailyTask task = DailyTaskList.loadDefault().getById("blocks.round");
        StateHolder.registerDailyTask(0, task);
        int target = StateHolder.getDailyTaskParam(task);
        // Half the target reads as 50 percent; three times the target is capped at 100.
        StateHolder.setDailyTaskStat(task, target / 2);
        Assert.Equal(50, host.scene.tasksManager.getTaskProgress(task));
        StateHolder.setDailyTaskStat(task, target * 3);
        Assert.Equal(100, host.scene.tasksManager.getTaskProgress(task));

        Assert.False(DailyTasksManager.isTaskExpired(task));
        string key = StateHolder.GNOMEZ_PROP_PREFIX + "daily.task.create.date." + task.taskId;
        // The saved creation time uses the same "dd.MM.yyyy HH:mm" text as MenuTests.Old. At 23
        // hours old the task is still live and at 25 it has expired, so its lifetime falls between
        // them.
        StateHolder.setStringPersistentS(key, DateTime.Now.AddHours(-23).ToString("dd.MM.yyyy HH:mm"));
        Assert.False(DailyTasksManager.isTaskExpired(task));
        StateHolder.setStringPersistentS(key, DateTime.Now.AddHours(-25).ToString("dd.MM.yyyy HH:mm"));
        Assert.True(DailyTasksManager.isTaskExpired(task));
        Assert.True(host.scene.tasksManager.hasExpiredTasks());

        // A time saved under another calendar reads back as now.
        CultureInfo culture = CultureInfo.CurrentCulture;
        // th-TH formats dates with the Thai Buddhist calendar by default, whose year runs 543
        // ahead of the Gregorian one.
        CultureInfo.CurrentCulture = new CultureInfo("th-TH");
        try
        {
            StateHolder.setDailyTaskCreationTime(task);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        Assert.InRange((DateTime.Now - StateHolder.getDailyTaskCreationTime(task)).TotalMinutes, 0, 2);
    }

    [Fact]
    public void NewTasksAreNeitherActiveNorCompletedOneTimeTasks()
    {
        Host host = Fresh.Start();
        DailyTasksManager manager = host.scene.tasksManager;
        // depth100 is completed in slot 0. The loop then asks for 50 new tasks for that slot,
        // closing each unfinished, and none may be depth100 or the task already held in slot 1.
        DailyTask once = manager.taskList.getById("depth100");
        StateHolder.registerDailyTask(0, once);
        manager.closeTask(once, true);
        string other = StateHolder.getDailyTaskId(1);
        for (int i = 0; i < 50; i++)
        {
            DailyTask task = manager.generateNewTask(0);
            Assert.NotEqual("depth100", task.taskId);
            Assert.NotEqual(other, task.taskId);
            manager.closeTask(task, false);
        }
    }

    [Fact]
    public void TaskTargetsStayWithinTheirRangeAndSteps()
    {
        Fresh.Start();
        foreach (DailyTask task in DailyTaskList.loadDefault().items)
        {
            for (int i = 0; i < 20; i++)
            {
                StateHolder.registerDailyTask(0, task);
                int target = StateHolder.getDailyTaskParam(task);
                // The target must equal statTargetFrom when statTargetExactFrom is set. Otherwise
                // it must lie within from..to on the step grid: with from 10, to 50 and step 10,
                // only 10, 20, 30, 40 or 50 pass. Twenty draws per task cover the random choice.
                Assert.True(task.statTargetExactFrom ? target == task.statTargetFrom : target >= task.statTargetFrom && target <= task.statTargetTo && (target - task.statTargetFrom) % task.statTargetStep == 0, task.taskId + ": " + target);
            }
        }
    }
}
