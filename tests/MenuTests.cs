// The room's menus and the options, each driven through the example's scene.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Facebook.Unity;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// A time far in the past, written in the text format the saved times use.
    /// </summary>
    internal const string Old = "01.01.2020 10:00";

    internal static string L(string key)
    {
        return LanguageManager.getLocalizedStringByKey(key);
    }

    // A fresh scene with that many coins, past the welcome screen.
    internal static Host Room(bool online = false, int coins = 0)
    {
        Host host = Fresh.Start(isOnline: online);
        StateHolder.setCoinsCount(coins);
        host.Do("wait 3");
        host.Do("click Welcome");
        return host;
    }

    // Sets a saved time (the daily chest's, the ad box's, a task's creation) to long ago.
    internal static void SetOld(string key)
    {
        StateHolder.setStringPersistentS(StateHolder.GNOMEZ_PROP_PREFIX + key, Old);
    }

    // The hours-and-minutes text of the time left until end.
    static string HM(DateTime end)
    {
        // Takes only the Hours and Minutes components of the span, so 23 h 59 min left gives 23
        // and 59. The tests only use it for ends within 24 hours of now.
        TimeSpan s = end - DateTime.Now;
        return string.Format(L("timer.text.hm.format"), s.Hours, s.Minutes);
    }

    // The values of the lines of the screen whose object is one of these names, in order.
    static string[] Lines(string screen, params string[] names)
    {
        // Keeps screen lines that begin with a name followed by ": " and returns the text after
        // the first ": ". For example, "Price: 100" and "Title: Axe" with names "Price" give just
        // "100". The order is the screen's, so several names come out interleaved per item.
        return screen.Split('\n').Where(l => names.Any(n => l.StartsWith(n + ": "))).Select(l => l.Substring(l.IndexOf(": ") + 2)).ToArray();
    }

    static string StdErr(Host host, string command)
    {
        // Captures what Debug.Log writes during one command, since the stub's Debug writes to
        // Console.Error. The old writer is put back in finally even if the command throws.
        TextWriter old = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(log);
        try
        {
            host.Do(command);
        }
        finally
        {
            Console.SetError(old);
        }
        return log.ToString();
    }

    [Fact]
    public void ShovelStoreBuysSelectsWatchesAndAsksBilling()
    {
        Host host = Room(online: true, coins: 150);
        string screen = host.Do("click Stove");
        ShovelStoreController store = (ShovelStoreController)host.scene.popups.shovelStore;
        ShovelStoreProductController[] items = store.listContainer.GetComponentsInChildren<ShovelStoreProductController>();
        Assert.Equal(ShovelList.loadDefault().items.Select(s => s.shovelId), items.Select(i => i.shovel.shovelId));
        // The first shovel is selected at the start. The others show coin prices, a store price,
        // the watch-an-ad action, a special one and a coming-soon one, read as ShovelState and
        // Price lines in list order.
        Assert.Equal(new[] { L("shovel.state.selected"), "100", "500", "$0.99", "300", L("shovel.action.watch"), L("shovel.state.special"), L("shovel.state.soon") }, Lines(screen, "ShovelState", "Price"));
        Assert.Same(store.shovelStoreImages[0], items[0].shovelImage.sprite);
        // Open shovels use the active store image and locked ones the inactive image of the same
        // index.
        Assert.Same(store.shovelStoreInactiveImages[1], items[1].shovelImage.sprite);

        host.Do("click ShovelItem 2");
        // The 100-coin shovel takes 150 down to 50 and becomes open and selected, deselecting the
        // first.
        Assert.Equal(50, StateHolder.getCoinsCount());
        Assert.True(StateHolder.isShovelOpen(items[1].shovel) && StateHolder.isShovelSelected(items[1].shovel));
        Assert.False(StateHolder.isShovelSelected(items[0].shovel));
        Assert.Same(store.shovelStoreImages[1], items[1].shovelImage.sprite);

        // The ad shovel opens and is selected at once online. The paid one, after the store
        // answers, stays locked and leaves the laser selected.
        host.Do("click ShovelItem 6");
        Assert.Equal("laser", StateHolder.getSelectedShovel().shovelId);
        Assert.True(StateHolder.isShovelOpen(items[5].shovel));
        host.Do("click ShovelItem 4");
        host.Do("wait 0.1");
        Assert.False(StateHolder.isShovelOpen(items[3].shovel));
        Assert.Equal("laser", StateHolder.getSelectedShovel().shovelId);

        // Clicking the already open second shovel selects it again at no cost: coins stay 50 and
        // its state line reads selected.
        screen = host.Do("click ShovelItem 2");
        Assert.Equal(50, StateHolder.getCoinsCount());
        Assert.Equal(L("shovel.state.selected"), Lines(screen, "ShovelState")[1]);
        Assert.DoesNotContain("Caption", host.Do("click Close"));
        host.Do("click Play");
        host.Do("wait 4");
        // Closing the store and starting a round puts the iron shovel, which is the second one,
        // into the game along with its sprite.
        Assert.Equal("iron", host.scene.game.shovelController.shovel.shovelId);
        Assert.Equal("iron", host.scene.game.shovelController.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void ImprovementsStoreShowsStoreZeroAndBuyingStaysUnpaid()
    {
        Host host = Room();
        string screen = host.Do("click Shop");
        // Only improvements of store 0 are listed. The screen holds each one's title, description
        // and price in turn, matched by Lines across the three names.
        Improvement[] shop = ImprovementList.loadDefault().items.Where(i => i.store == 0).ToArray();
        ImprovementsStoreProductController[] items = ((ImprovementsStoreController)host.scene.popups.improvementsStore).listContainer.GetComponentsInChildren<ImprovementsStoreProductController>();
        Assert.Equal(shop.Select(i => i.imageName), items.Select(i => i.productImage.sprite.name));
        Assert.Equal(shop.SelectMany(i => new[] { L(i.titleKey), L(i.descriptionKey), i.price }), Lines(screen, "Title", "Description", "Price"));

        // Offline, a buy shows the no-internet caption. OK returns to the store with its full
        // list.
        Assert.Contains("Caption: " + L("screen.caption.no.internet"), host.Do("click Buy 1"));
        screen = host.Do("click OK");
        Assert.Contains("Caption: " + L("screen.caption.store"), screen);
        Assert.Equal(shop.Length, Lines(screen, "Title").Length);

        // Online, the purchase fails in the store and logs OnPurchaseFailed; the second item
        // likewise leaves the coins at 0 and unlocks nothing. Its button stays on, so the buy can
        // be tried again.
        Utils.connectionCheckUrl = Fresh.Online();
        host.Do("click Buy 1");
        string log = StdErr(host, "wait 0.1");
        Assert.Contains("OnPurchaseFailed", log);
        host.Do("click Buy 2");
        host.Do("wait 0.1");
        Assert.Equal(0, StateHolder.getCoinsCount());
        Assert.False(StateHolder.isAdsDisabled() || StateHolder.isProductPurchased("ads.disable") || StateHolder.isProductPurchased("coins.pack"));
        Assert.True(items[1].buyButton.interactable);
    }

    [Fact]
    public void RestoreIsNoInternetOfflineAndAlertsAndSavesOnline()
    {
        Host host = Room();
        // The restore button only takes clicks once the settings fold is open.
        Assert.False(host.Click("Restore", 1));
        host.Do("click Settings");
        Assert.Contains("Caption: " + L("screen.caption.no.internet"), host.Do("click Restore"));
        host.Do("click OK");
        Assert.False(StateHolder.isPurchasesRestored());

        Utils.connectionCheckUrl = Fresh.Online();
        AndroidJavaObject.calls.Clear();
        host.Do("click Restore");
        host.Do("wait 0.1");
        // Online, a restore makes exactly one native alert call with the localized caption and
        // message, and it saves the purchases as restored.
        Assert.Equal(new[] { "net.prilenix.android.natlib.AlertDisplay.alert(" + L("purchases.restoration.alert.caption") + ", " + L("purchases.restoration.alert.requested") + ")" }, AndroidJavaObject.calls);
        Assert.True(StateHolder.isPurchasesRestored());
    }

    [Fact]
    public void DailyTasksShowCollectAndReplaceExpired()
    {
        Fresh.Start();
        DailyTaskList list = DailyTaskList.loadDefault();
        // One task per group slot, read from the fresh state. Task 0 is brought to its target and
        // task 1's creation time is pushed into the past. The scene then restarts with those prefs
        // kept.
        DailyTask[] tasks = list.groups.Select((g, i) => list.getById(StateHolder.getDailyTaskId(i))).ToArray();
        StateHolder.setDailyTaskStat(tasks[0], StateHolder.getDailyTaskParam(tasks[0]));
        SetOld("daily.task.create.date." + tasks[1].taskId);
        Host host = Fresh.Start(clearPrefs: false);
        Assert.Contains("NewTaskNote: ", host.Do("wait 3"));
        RoomController room = host.scene.game.dailyTasks.room;
        Assert.True(room.newTaskMedal.gameObject.activeSelf);
        host.Do("click Welcome");

        string screen = host.Do("click Tasks");
        host.Do("wait 0.5");
        Assert.Equal(tasks.Select(t => L(t.titleKey)), Lines(screen, "TaskTitle"));
        // A description shows the task's target in place of its {...} placeholder.
        Assert.Equal(tasks.Select(t => Regex.Replace(L(t.descriptionKey), "{[^}]+}", "" + StateHolder.getDailyTaskParam(t))), Lines(screen, "TaskDescription"));
        Assert.Equal(tasks.Select(t => "" + t.getRewardAmount()), Lines(screen, "Reward"));
        DateTime end = StateHolder.getDailyTaskCreationTime(tasks[2]).AddHours(24);
        // Tasks 0 and 2 show the hours and minutes left until 24 hours after creation. Both are
        // taken from task 2's time, as the first start created them together. The expired task
        // shows zero and the expired message.
        Assert.Equal(new[] { HM(end), L("timer.text.zero.ms"), HM(end) }, Lines(screen, "TimeLeft"));
        Assert.Equal(new[] { L("daily.task.expired.message") }, Lines(screen, "ExpiredText"));
        DailyTaskCardController[] cards = host.scene.game.dailyTasks.listContainer.GetComponentsInChildren<DailyTaskCardController>();
        // The progress bar sits at x 0 when full and at -200 when empty, and only the finished
        // task's collect button is on.
        Assert.Equal(new[] { 0f, -200, -200 }, cards.Select(c => c.progress.progressImage.anchoredPosition.x));
        Assert.Equal(new[] { true, false, false }, cards.Select(c => c.collectButton.interactable));

        // Collecting pays the task's reward onto 0 coins and marks the task completed. Within 3
        // seconds the finished and expired slots hold fresh active tasks at 0 progress.
        host.Do("click Collect 1");
        Assert.Equal(tasks[0].getRewardAmount(), StateHolder.getCoinsCount());
        Assert.True(StateHolder.isTaskCompleted(tasks[0]));
        screen = host.Do("wait 3");
        Assert.DoesNotContain("ExpiredText", screen);
        Assert.Equal(3, Lines(screen, "TaskTitle").Length);
        for (int i = 0; i < 2; i++)
        {
            DailyTask task = list.getById(StateHolder.getDailyTaskId(i));
            Assert.True(StateHolder.isTaskActive(task) && !DailyTasksManager.isTaskExpired(task));
            Assert.Equal(0, host.scene.tasksManager.getTaskProgress(task));
        }
        host.Do("click Close");
        // Closing the task screen clears both the new-task medal and the note.
        Assert.False(room.newTaskMedal.gameObject.activeSelf || room.newTaskNote.activeSelf);
    }

    [Fact]
    public void DailyChestOpensOnceItsTimerHasRunOut()
    {
        Host host = Room();
        DailyChestTimer timer = host.scene.game.chestTimer;
        // Right after a fresh start the chest timer shows the time until 24 hours after the last
        // open, the button is off and a click opens no popup.
        Assert.Contains("ChestTimer: " + HM(StateHolder.getChestOpenTime().AddHours(24)), host.Do("click Chest"));
        Assert.False(timer.chestButton.interactable);
        Assert.False(host.scene.popups.gameObject.activeSelf);

        // With the open time long past, reset drops the timer text and turns the button on.
        SetOld("daily.chest.open.time");
        timer.reset();
        Assert.DoesNotContain("ChestTimer", host.Do("wait 0.1"));
        Assert.True(timer.chestButton.interactable);
        Assert.Contains("Caption: " + L("screen.caption.daily.chest"), host.Do("click Chest"));
        // Opening the chest popup starts the timer again: its object stays shown with the button
        // off.
        Assert.True(timer.gameObject.activeSelf && !timer.chestButton.interactable);
        host.Do("click OpenChest");
        // The first OpenChest shows a reward of 50; the second collects it into the 0-coin room.
        Assert.Contains("ChestRewardAmount: 50", host.Do("wait 0.6"));
        host.Do("click OpenChest");
        host.Do("wait 2");
        Assert.Equal(50, StateHolder.getCoinsCount());
    }

    [Fact]
    public void AdBoxShowsAnAdThenTheBoxReward()
    {
        Host host = Room(online: true);
        DailyChestTimer timer = host.scene.game.adBoxTimer;
        // The ad box stays off until its saved open time is long past and the timer is reset.
        Assert.False(timer.chestButton.interactable);
        SetOld("ad.box.open.time");
        timer.reset();
        host.Do("wait 0.1");
        string log = StdErr(host, "click AdBox");
        Assert.Contains("The ad was successfully shown.", log);
        // After the ad has been shown, Box opens the reward popup and restarts the timer. Two more
        // clicks and 2 seconds pay between 10 and 50 coins.
        Assert.Contains("Caption: " + L("screen.caption.box.reward"), host.Do("click Box"));
        Assert.True(timer.gameObject.activeSelf && !timer.chestButton.interactable);
        host.Do("click Box");
        host.Do("click Box");
        host.Do("wait 2");
        Assert.InRange(StateHolder.getCoinsCount(), 10, 50);
    }

    [Fact]
    public void SettingsFoldAndSwitchSoundAndMusic()
    {
        Host host = Room();
        SettingsController settings = host.scene.settings;
        // The settings fold is scaled to 0 in y while closed and grows to 1 within a second.
        Assert.Equal(0, settings.transform.localScale.y);
        host.Do("click Settings");
        host.Do("wait 1");
        Assert.Equal(1, settings.transform.localScale.y);
        Assert.True(settings.restorePurchasesButton.activeSelf);

        // Sound is toggled once (off) and music twice (back on). Off sets the mixer volume to -80
        // and on sets it to 0; both are saved.
        host.Do("click Sound");
        host.Do("click Music");
        host.Do("click Music");
        Assert.Equal("sound.off", settings.soundButton.image.sprite.name);
        Assert.Equal("music.on", settings.musicButton.image.sprite.name);
        Assert.True(host.scene.fxMixer.GetFloat("FXVolume", out float fx) && fx == -80);
        Assert.True(host.scene.musicMixer.GetFloat("MusicVolume", out float music) && music == 0);
        Assert.False(StateHolder.isSoundOn());
        Assert.True(StateHolder.isMusicOn());

        host.Do("click Settings");
        host.Do("wait 1");
        Assert.Equal(0, settings.transform.localScale.y);
        Assert.False(settings.restorePurchasesButton.activeSelf);

        // A restart with prefs kept shows sound off again and puts the FX mixer back at -80.
        host = Fresh.Start(clearPrefs: false);
        Assert.Equal("sound.off", host.scene.settings.soundButton.image.sprite.name);
        Assert.True(host.scene.fxMixer.GetFloat("FXVolume", out fx) && fx == -80);
    }

    [Fact]
    public void LanguageSwitchesSavesAndRelocalizes()
    {
        Host host = Room();
        host.Do("click Settings");
        host.Do("click Language");
        LanguageScreenController screen = (LanguageScreenController)host.scene.popups.languageScreen;
        LanguageItemController[] items = screen.listContainer.GetComponentsInChildren<LanguageItemController>();
        string[] locales = screen.languages.Split(',');
        Assert.Equal(locales.Length, items.Length);
        int current = Array.IndexOf(locales, host.scene.languageManager.getLocale());
        // Only the current locale's item carries a check mark.
        Assert.Equal(locales.Select((l, i) => i == current), items.Select(i => i.checkMark.activeSelf));

        // Takes the other of the first two locales, so it assumes the current locale is one of
        // those two.
        int other = 1 - current;
        host.Do("click LanguageItem " + (other + 1));
        Assert.Equal(locales[other], StateHolder.getSelectedLocale());
        Assert.Equal(locales.Select((l, i) => i == other), items.Select(i => i.checkMark.activeSelf));
        Properties file = new Properties();
        file.loadFromResource("Config/Languages/" + locales[other]);
        Assert.Equal(file.getProperty("screen.caption.language"), L("screen.caption.language"));
        // After the switch every auto-localized text holds the new file's value, or its key where
        // the file lacks one.
        foreach (AutoLocalizable loc in host.scene.languageManager.autoLocalize)
        {
            Assert.Equal(file.hasProperty(loc.localizationKey) ? file.getProperty(loc.localizationKey) : loc.localizationKey, loc.GetComponent<UnityEngine.UI.Text>().text);
        }

        // A saved locale that the list does not hold does not stop a switch.
        host = Room();
        // Even with a saved locale of "de_DE", which the list does not hold, clicking item 2 still
        // saves the second locale.
        StateHolder.setSelectedLocale("de_DE");
        host.Do("click Settings");
        host.Do("click Language");
        host.Do("click LanguageItem 2");
        Assert.Equal(locales[1], StateHolder.getSelectedLocale());
    }

    [Fact]
    public void CreditsScrollUpToTheirEndAndDragWithinBounds()
    {
        Host host = Room();
        host.Do("click Settings");
        Assert.Contains("Caption: " + L("captions.title"), host.Do("click Info"));
        Transform t = host.scene.captions.transform;
        host.Do("wait 1");
        // A second after opening, the credits have scrolled to about 100 in local y.
        Assert.InRange(t.localPosition.y, 90, 110);
        host.Do("wait 10");
        // The end is half the credits' height minus bottomOffset. After 10 more seconds the scroll
        // stops there.
        float end = ((RectTransform)t).rect.height / 2 - host.scene.captions.bottomOffset;
        Assert.InRange(t.localPosition.y, end, end + 3);
        host.Do("drag -200");
        // A drag of -200 moves the credits back by that much. -2000 stops at 0 and 2000 stops at
        // the end, so drags stay within 0..end.
        Assert.InRange(t.localPosition.y, end - 200, end - 190);
        host.Do("drag -2000");
        Assert.InRange(t.localPosition.y, 0, 3);
        host.Do("drag 2000");
        Assert.InRange(t.localPosition.y, end, end + 3);
    }

    [Fact]
    public void LeaderboardShowsTheKeptScores()
    {
        Host host = Room();
        // Scores were cleared by Fresh.Start. The leaderboard click signs the user in and logs the
        // kept score, which must be at least the 42 reported.
        host.scene.game.socialManager.tryReportScore(42);
        string log = StdErr(host, "click Leaderboard");
        Assert.True(Social.localUser.authenticated);
        string id = GPGSIds.leaderboard_best_diggers;
        Assert.Contains("Leaderboard " + id + ": " + PlayGamesPlatform.scores[id], log);
        Assert.True(PlayGamesPlatform.scores[id] >= 42);
    }

    [Fact]
    public void ShareSendsTheScreenshotAndShareNativeHandsOverItsFile()
    {
        Host host = Room(online: true);
        DailyTask share = DailyTaskList.loadDefault().getById("share.daily");
        StateHolder.registerDailyTask(2, share);
        host.Do("click Share");
        host.Do("wait 0.1");
        // Sharing posts the screenshot to me/photos with the localized text and link joined by a
        // newline. The image field must start with a nonzero digit. Each share counts once toward
        // the share task, giving 1 and then 2.
        Assert.Contains("\"path\":\"me/photos\"", FB.lastRequest);
        Assert.Contains("\"message\":\"" + L("sharing.screenshoot.text") + "\\n" + L("sharing.url") + "\"", FB.lastRequest);
        Assert.Matches("\"image\":[1-9]", FB.lastRequest);
        Assert.Equal(1, StateHolder.getDailyTaskStat(share));
        host.Do("click ShareBanner");
        host.Do("wait 0.1");
        Assert.Contains("\"message\":\"" + L("sharing.banner.text") + "\\n" + L("sharing.url") + "\"", FB.lastRequest);
        Assert.Equal(2, StateHolder.getDailyTaskStat(share));

        string path = Application.persistentDataPath + "/screen.png";
        File.Delete(path);
        host.Do("click ShareNative");
        host.Do("wait 0.1");
        // Native sharing writes screen.png to the data folder, starting with the PNG signature
        // bytes, and passes the text and that path to the native sharing call.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(path).Take(4));
        Assert.Equal("net.prilenix.android.natlib.Sharing.share(" + L("sharing.screenshoot.text") + ", " + path + ")", AndroidJavaObject.calls.Last());
    }

    [Fact]
    public void RateAsksThePhoneOnlineOnly()
    {
        Host host = Room();
        AndroidJavaObject.calls.Clear();
        host.Do("click Rate");
        // Offline, Rate makes no native call and counts nothing. Online it asks the phone to rate
        // the app and adds 1 to the lifetime "rate" stat.
        Assert.Empty(AndroidJavaObject.calls);
        Assert.Equal(0, StateHolder.getDailyTaskStatLifetime("rate"));
        Utils.connectionCheckUrl = Fresh.Online();
        host.Do("click Rate");
        Assert.Contains("net.prilenix.android.natlib.RateApp.rateApp()", AndroidJavaObject.calls);
        Assert.Equal(1, StateHolder.getDailyTaskStatLifetime("rate"));
    }
}
