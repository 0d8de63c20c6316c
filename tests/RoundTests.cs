/*
 * Plays whole rounds through a Host from Fresh.Start by sending text commands such as "wait",
 * "click" and "tap" to Do, then asserts on the screen text it returns and on live scene objects.
 * Playing, UntilSliding, Hit and Miss are shared helpers, and RulesTests also uses Playing.
 * Playing brings a round to the point where the slider moves. Hit polls until the handle is near
 * the first target and then taps, while Miss taps at once after a reset. Many tests set
 * game.alwaysHit or call jumpTo to reach deep or late states without aiming each tap.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class RoundTests
{
    // Launch, welcome, Play, and the frames until the counter has run out and the slider moves.
    public static Host Playing(bool online = false, Action prepare = null, Action<GameController> setup = null)
    {
        // The online flag and prepare are handed on to Fresh.Start. setup gets the GameController
        // before the welcome screen is passed, so fields such as boxRandomInterval are in place
        // before the round starts.
        Host host = Fresh.Start(isOnline: online, prepare: prepare);
        if (setup != null)
        {
            setup(host.scene.game);
        }
        host.Do("wait 3");
        host.Do("click Welcome");
        host.Do("click Play");
        // Returns once the counter is hidden and the slider is shown, or when UntilSliding gives
        // up.
        UntilSliding(host);
        return host;
    }

    static void UntilSliding(Host host)
    {
        GameController game = host.scene.game;
        // Polls in 0.02-second steps for at most 500 steps, about 10 simulated seconds. Reaching
        // the cap is silent, so a round that never starts only shows up in the caller's later
        // asserts.
        for (int i = 0; i < 500 && (game.counterText.gameObject.activeSelf || !game.slider.slider.gameObject.activeSelf); i++)
        {
            host.Do("wait 0.02");
        }
    }

    static float Gap(Host host)
    {
        // Horizontal distance between the handle and the first target, in anchored units. The sign
        // is dropped, so the handle may be on either side.
        return Mathf.Abs(host.scene.slider.slider.anchoredPosition.x - host.scene.slider.targetArea.anchoredPosition.x);
    }

    // A tap timed while the slider is over the target's centre.
    public static string Hit(Host host)
    {
        // The tap comes at the first check where the gap is at most 15. For example, with gaps of
        // 40, 22 and then 12, the tap follows the third check.
        for (int i = 0; i < 500 && Gap(host) > 15; i++)
        {
            host.Do("wait 0.02");
        }
        host.Do("tap");
        // The 1.5-second wait lets the dig play out, so the returned screen already shows its
        // result.
        return host.Do("wait 1.5");
    }

    // A tap in the first frame of a pass, with the slider at the far end from the target.
    static string Miss(Host host)
    {
        // No wait separates the reset from the tap, so no frame moves the handle toward the target
        // in between.
        host.scene.slider.resetSlider();
        return host.Do("tap");
    }

    [Fact]
    public void PlayCountsDownThenTheSliderMovesAndTheGnomeTakesItsPlace()
    {
        Host host = Fresh.Start();
        host.Do("wait 3");
        host.Do("click Welcome");
        // Keeps each distinct Counter line in the order it first appears, so the assert checks the
        // order of the countdown rather than its timing.
        List<string> seen = new List<string>();
        string screen = host.Do("click Play");
        // Sixty steps of 0.1 seconds give six seconds, which is enough for the whole countdown.
        for (int i = 0; i < 60; i++)
        {
            foreach (string line in screen.Split('\n'))
            {
                if (line.StartsWith("Counter: ") && !seen.Contains(line))
                {
                    seen.Add(line);
                }
            }
            screen = host.Do("wait 0.1");
        }
        // The last two entries come from localization keys, so the expected text follows the
        // current language.
        Assert.Equal(new[] { "Counter: 3", "Counter: 2", "Counter: 1", "Counter: " + LanguageManager.getLocalizedStringByKey("counter.ready"), "Counter: " + LanguageManager.getLocalizedStringByKey("counter.go") }, seen);
        // The handle position is read, then read again after 0.1 seconds; the two must differ to
        // show the handle is moving.
        float x = host.scene.slider.slider.anchoredPosition.x;
        Assert.Contains("slider: ", host.Do("wait 0.1"));
        Assert.NotEqual(x, host.scene.slider.slider.anchoredPosition.x);
        CharacterController character = host.scene.game.character;
        // Once play begins, only the main character is shown, and the static character and
        // animated shovel are hidden.
        Assert.True(character.mainCharacter.activeSelf);
        Assert.False(character.staticCharacter.activeSelf);
        Assert.False(character.animatedShovel.gameObject.activeSelf);
    }

    [Fact]
    public void AHitDigsOneBlockAndTheGnomeComesBackToRest()
    {
        Host host = Playing();
        GameController game = host.scene.game;
        Transform gnome = host.scene.gnome.transform;
        float rest = gnome.position.y;
        // The first background child's height before the dig; one block should raise it by exactly
        // stepSize.
        float ground = game.backgroundContainer.GetChild(0).position.y;
        string screen = Hit(host);
        Assert.Equal(1, game.blockNumber);
        Assert.True(screen.Contains("Scope: 1"), screen);
        // Compared to two decimal places, while the gnome's rest height below is compared to one.
        Assert.Equal(ground + game.stepSize, game.backgroundContainer.GetChild(0).position.y, 2);
        Assert.Equal(rest, gnome.position.y, 1);
        Assert.False(game.character.characterBase.GetComponent<BoxCollider2D>().isTrigger);

        // A second hit while the first is digging is queued and digs the next block.
        game.alwaysHit = true;
        host.Do("tap");
        host.Do("wait 0.1");
        host.Do("tap");
        host.Do("wait 3");
        // One block from the earlier hit plus one from each of the two taps gives 3.
        Assert.Equal(3, game.blockNumber);
        Assert.Equal(rest, gnome.position.y, 1);
    }

    [Fact]
    public void DeeperPointsChangeTheRoundUntilTheGameEnds()
    {
        Host host = Playing();
        GameController game = host.scene.game;
        SliderController slider = host.scene.slider;
        game.alwaysHit = true;
        string screen = host.Do("wait 0.02");
        // At the start of a round the screen has neither a second-target line nor an indicator
        // line.
        Assert.False(screen.Contains("target2: ") || screen.Contains("indicator: "), screen);
        // From block 45, a single hit is enough for indicatorMode to read 1.
        game.jumpTo(45);
        screen = Hit(host);
        Assert.Equal(1, game.indicatorMode);
        Assert.True(game.indicator.gameObject.activeSelf);
        // The fill is printed with two decimals in the invariant culture; a fill of 0.5 appears as
        // "indicator: 0.50".
        Assert.Contains(string.Format(CultureInfo.InvariantCulture, "indicator: {0:0.00}\n", game.indicator.progresImage.fillAmount), screen);
        // The screen shows the second target while it is there.
        for (int i = 0; i < 20 && !slider.targetArea2.gameObject.activeSelf; i++)
        {
            screen = Hit(host);
        }
        // The second target's x is printed with one decimal; 87.26 appears as " target2: 87.3".
        Assert.Contains(string.Format(CultureInfo.InvariantCulture, " target2: {0:0.0}\n", slider.targetArea2.anchoredPosition.x), screen);
        // The flashlight is already on at this depth, and the Light button turns it off and hides
        // its image.
        Assert.True(game.flashlightOn);
        host.Do("click Light");
        Assert.False(game.flashlightOn);
        Assert.False(game.flashlightImage.gameObject.activeSelf);

        // Lost within sight of the end, the gnome then falling through to the other side: the
        // next round starts with the one room at the top, and its slider.
        game.jumpTo(296);
        Hit(host);
        // With alwaysHit cleared, Miss really misses and brings up the continue popup, which Close
        // then dismisses.
        game.alwaysHit = false;
        Miss(host);
        host.Do("click Close");
        game.dectivateOnGameEnd();
        // After the restart, one RoomController remains and the win text is gone.
        screen = host.Do("click Restart");
        Assert.Single(game.backgroundContainer.GetComponentsInChildren<RoomController>());
        Assert.DoesNotContain("WinGnome", screen);
        UntilSliding(host);
        Assert.True(slider.gameObject.activeSelf);
        game.alwaysHit = true;

        game.jumpTo(295);
        screen = "";
        // Up to 12 hits from block 295 are allowed for the win text to appear.
        for (int i = 0; i < 12 && !screen.Contains("WinGnome"); i++)
        {
            screen = Hit(host);
        }
        Assert.True(screen.Contains("WinGnome: "), screen);
        // Hits continue until the slider is hidden, which ends the round.
        for (int i = 0; i < 12 && host.scene.slider.gameObject.activeSelf; i++)
        {
            Hit(host);
        }
        Assert.False(host.scene.slider.gameObject.activeSelf);
    }

    // The rocket is bought with coins, the laser through its ad.
    [Theory]
    [InlineData("rocket", 5)]
    [InlineData("laser", 6)]
    public void SpecialShovelsDigThroughTheirEmittedObjects(string shovelId, int item)
    {
        Host host = MenuTests.Room(online: true, coins: 300);
        host.Do("click Stove");
        // The InlineData item number is the list index of the shovel, 5 for the rocket and 6 for
        // the laser.
        host.Do("click ShovelItem " + item);
        Assert.Equal(shovelId, StateHolder.getSelectedShovel().shovelId);
        host.Do("click Close");
        host.Do("click Play");
        UntilSliding(host);
        GameController game = host.scene.game;
        Assert.Equal(shovelId, game.shovelController.shovel.shovelId);
        Assert.NotNull(game.shovelController.emitter);
        game.alwaysHit = true;
        // Turned over, the rocket still flies to its target.
        game.shovelController.emitter.emitters[0].prefab.transform.Rotate(0, 0, 180);
        host.Do("tap");
        host.Do("wait 0.05");
        host.Do("tap");
        host.Do("wait 3");
        // Two taps 0.05 seconds apart dig two blocks, and by the end of the wait the emitter has
        // stopped shooting.
        Assert.Equal(2, game.blockNumber);
        Assert.False(game.shovelController.emitter.shooting);
        Assert.False(game.character.characterBase.GetComponent<BoxCollider2D>().isTrigger);
    }

    [Fact]
    public void CoinsAreCountedAndACollectedBoxOpensTheRewardBeforeTheResults()
    {
        // boxRandomInterval is set to 1 before the round begins.
        Host host = Playing(setup: g => g.boxRandomInterval = 1);
        GameController game = host.scene.game;
        game.alwaysHit = true;
        List<DiggedBlockController> coinBlocks = new List<DiggedBlockController>();
        // Before each of the 11 hits, the block the hit will dig, at index blockNumber + 1, is
        // recorded if it holds a coin.
        for (int i = 0; i < 11; i++)
        {
            foreach (DiggedBlockController b in game.backgroundContainer.GetComponentsInChildren<DiggedBlockController>())
            {
                if (b.index == game.blockNumber + 1 && b.hasCoin)
                {
                    coinBlocks.Add(b);
                }
            }
            Hit(host);
        }
        string screen = host.Do("wait 1");
        Assert.NotEmpty(coinBlocks);
        // The saved total, the round counter and the screen must all agree with the number of coin
        // blocks dug.
        Assert.Equal(coinBlocks.Count, StateHolder.getCoinsCount());
        Assert.Equal(coinBlocks.Count, host.scene.coinsCounter.roundCoins);
        Assert.True(screen.Contains("Coins: " + coinBlocks.Count), screen);
        Assert.True(host.scene.boxCollector.hasBox);

        game.alwaysHit = false;
        // Without alwaysHit, the slider passes go untapped and the round ends; the box reward
        // caption comes before the results.
        screen = host.Do("wait 6");
        Assert.True(screen.Contains("Caption: " + LanguageManager.getLocalizedStringByKey("screen.caption.box.reward")), screen);
        host.Do("click Box");
        host.Do("click Box");
        host.Do("click Box");
        // After three clicks, either the Box button can no longer be clicked or it is no longer
        // interactable.
        Assert.False(host.Click("Box", 1) && host.scene.popups.boxReward.GetComponent<BoxRewardScreenController>().boxButton.interactable);
        host.Do("wait 2");
        // The box adds at least 10 coins on top of the coins dug.
        Assert.True(StateHolder.getCoinsCount() >= coinBlocks.Count + 10);
        screen = host.Do("click Close");
        // Closing the reward leads on to the results for the 11 blocks dug.
        Assert.True(screen.Contains("Depth: 11"), screen);
    }

    [Fact]
    public void AMissOffersToContinueForAnAdOnceARound()
    {
        Host host = Playing(online: true);
        GameController game = host.scene.game;
        Hit(host);
        string screen = Miss(host);
        Assert.True(screen.Contains("Caption: " + LanguageManager.getLocalizedStringByKey("screen.caption.continue")), screen);
        // Two seconds into the popup the heart sprite is named heart.2, and clicking Heart changes
        // it to heart.1.
        host.Do("wait 2.1");
        Assert.Equal("heart.2", host.scene.popups.continueForAds.GetComponent<ContinueForAdsScreenController>().heartImage.sprite.name);
        host.Do("click Heart");
        Assert.Equal("heart.1", host.scene.popups.continueForAds.GetComponent<ContinueForAdsScreenController>().heartImage.sprite.name);
        host.Do("click Watch");
        // A watched ad closes every popup and the round carries on from where it stopped.
        Assert.False(host.scene.popups.gameObject.activeSelf);
        UntilSliding(host);
        screen = Hit(host);
        // One block before the miss plus one after the ad gives 2.
        Assert.True(2 == game.blockNumber, screen);

        // The second miss of the round loses it at once.
        screen = Miss(host);
        // The second miss goes straight to the results, with no continue offer.
        Assert.True(screen.Contains("Depth: 2"), screen);
    }

    [Fact]
    public void OfflineTheAdShowsTheNoInternetScreenAndATimeOutLoses()
    {
        Host host = Playing();
        Miss(host);
        // Offline, Watch leads to the no-internet screen, OK returns to the continue offer, and
        // Close gives the results.
        string screen = host.Do("click Watch");
        Assert.True(screen.Contains("Caption: " + LanguageManager.getLocalizedStringByKey("screen.caption.no.internet")), screen);
        screen = host.Do("click OK");
        Assert.True(screen.Contains("Caption: " + LanguageManager.getLocalizedStringByKey("screen.caption.continue")), screen);
        screen = host.Do("click Close");
        Assert.True(screen.Contains("Depth: 0"), screen);

        host.Do("click Restart");
        UntilSliding(host);
        Miss(host);
        // This time nothing is clicked; after 7 seconds the offer has run out, and the results
        // show with no popups left.
        screen = host.Do("wait 7");
        Assert.True(screen.Contains("Depth: 0"), screen);
        Assert.False(host.scene.popups.gameObject.activeSelf);
    }

    // Skipped, failed, not ready, or asked for once the hearts have run out: the round is lost once.
    [Theory]
    [InlineData(ShowResult.Skipped, true, false)]
    [InlineData(ShowResult.Failed, true, false)]
    [InlineData(ShowResult.Finished, false, false)]
    [InlineData(ShowResult.Skipped, true, true)]
    public void AnAdNotWatchedToTheEndLosesTheRound(ShowResult result, bool ready, bool heartsRunOut)
    {
        Host host = Playing(online: true);
        // The games task is registered so that the lost round can be checked to count exactly
        // once.
        StateHolder.registerDailyTask(2, DailyTaskList.loadDefault().getById("games.daily"));
        Miss(host);
        ContinueForAdsScreenController popup = host.scene.popups.continueForAds.GetComponent<ContinueForAdsScreenController>();
        // When heartsRunOut is set, the test waits up to about 10 seconds for the sprite to reach
        // heart.5.
        for (int i = 0; heartsRunOut && i < 500 && popup.heartImage.sprite.name != "heart.5"; i++)
        {
            host.Do("wait 0.02");
        }
        // Sets what the next ad reports and whether it is ready. The third row shows that a
        // finished ad which was not ready still loses.
        Advertisement.nextResult = result;
        Advertisement.ready = ready;
        string screen = host.Do("click Watch");
        Assert.True(screen.Contains("Depth: 0"), screen);
        host.Do("wait 1");
        // However the ad fails, the games stat goes up by exactly 1.
        Assert.Equal(1, StateHolder.getDailyTaskStat("games.daily"));
    }

    [Fact]
    public void LettingTheSliderPassTooOftenLosesAtOnce()
    {
        Host host = Playing();
        // With no taps at all, repeated passes end the round at depth 0 without offering the
        // continue popup.
        string screen = host.Do("wait 6");
        Assert.True(screen.Contains("Depth: 0"), screen);
        Assert.False(host.scene.popups.gameObject.activeSelf);
    }

    [Fact]
    public void ResultsSaveTheHighScoreUpdateTheTasksAndReportTheScore()
    {
        Host host = Playing();
        GameController game = host.scene.game;
        DailyTaskList tasks = DailyTaskList.loadDefault();
        StateHolder.registerDailyTask(0, tasks.getById("great.daily"));
        StateHolder.registerDailyTask(1, tasks.getById("series.great.round"));
        StateHolder.registerDailyTask(2, tasks.getById("games.daily"));
        // Every one of the four aimed hits counts as great, which is why both great-hit stats
        // reach 4.
        for (int i = 0; i < 4; i++)
        {
            Hit(host);
        }
        string screen = host.Do("wait 6");
        Assert.True(screen.Contains("Depth: 4"), screen);
        Assert.True(screen.Contains("NewBest: "), screen);
        Assert.Equal(4, StateHolder.getHighScore());
        // The leaderboard score recorded under the best-diggers id equals the new high score.
        Assert.Equal(4, GooglePlayGames.PlayGamesPlatform.scores[GPGSIds.leaderboard_best_diggers]);
        // The round's great hits, its series of them and the game reach their tasks.
        Assert.Equal(4, StateHolder.getDailyTaskStat("great.daily"));
        Assert.Equal(4, StateHolder.getDailyTaskStat("series.great.round"));
        Assert.Equal(1, StateHolder.getDailyTaskStat("games.daily"));

        screen = host.Do("click Restart");
        Assert.True(screen.Contains("Counter: 3"), screen);
        // A restart shows the counter again and resets the best series of great hits to 0.
        Assert.Equal(0, host.scene.slider.maxSeriesGreat);
        UntilSliding(host);
        screen = host.Do("wait 6");
        // A second round lost at depth 0 does not beat 4, so no new-best line appears.
        Assert.False(screen.Contains("NewBest: "), screen);
        host.Do("click Home");
        // Home brings back the play button, hides the slider and makes the Stove clickable again.
        Assert.True(game.playButton.activeSelf);
        Assert.False(host.scene.slider.gameObject.activeSelf);
        Assert.True(host.Click("Stove", 1));
    }
}
