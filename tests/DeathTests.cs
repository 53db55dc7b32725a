// J8, J9, J10: death, continue and results; pause; the back attack; and the rules they rest on.
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game;
using Assets.Scripts.UI.Widgets;
using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.Utilities;
using Assets.Utilities.MessageBus;
using UnityEngine;
using Xunit;

public class CounterRules
{
    /// <summary>
    /// Creates a LinearTimedCounter on a fresh object in the MainMenu scene, with a text mesh as
    /// its display and the given publishWhenFinished flag. The returned list collects only
    /// CounterFinishedMessage instances.
    /// </summary>
    private static (Phone, LinearTimedCounter, tk2dTextMesh, List<Message>) NewCounter(bool publish)
    {
        var phone = Support.NewPhone("MainMenu");
        var finished = new List<Message>();
        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, m => { if (m is CounterFinishedMessage) finished.Add(m); });
        var go = Make.Object("Counter");
        var text = Make.Add<tk2dTextMesh>(go);
        return (phone, Make.Add<LinearTimedCounter>(go, new { display = text, publishWhenFinished = publish }), text, finished);
    }

    [Fact]
    public void CountsOnRealTimeHoldsWhenPausedAndSaysOnceWhenDone()
    {
        var (phone, counter, text, finished) = NewCounter(true);
        // Counts from 10 down to 0 over 10 seconds, i.e. one unit per second.
        counter.StartCounting(10, 0, 10f);
        // With time scale at 0 the display still changes, so the counter must run on unscaled
        // time.
        Time.timeScale = 0f;
        phone.Wait(4f);
        // Four seconds in: 10 − 4 = 6.
        Assert.Equal("6", text.text);
        counter.PauseCount();
        phone.Wait(3f);
        Assert.Equal("6", text.text);
        counter.ResumeCount();
        // 4 + 5.9 seconds of counting leaves 0.1 seconds, so no finished message yet.
        phone.Wait(5.9f);
        Assert.Empty(finished);
        phone.Wait(1f);
        Assert.Equal("0", text.text);
        Assert.Single(finished);
        // Resuming a counter that has already finished must not publish a second message.
        counter.ResumeCount();
        phone.Wait(1f);
        Assert.Single(finished);
        counter.Reset();
        // Reset puts the start value back on the display.
        Assert.Equal("10", text.text);
        // The time scale is restored so that later tests run at normal speed.
        Time.timeScale = 1f;
    }

    [Fact]
    public void ScoreboardCountersFinishWithoutAWord()
    {
        var (phone, counter, text, finished) = NewCounter(false);
        // Counts up from 0 to 250 in one second; 1.5 seconds is enough to reach the end.
        counter.StartCounting(0, 250, 1f);
        phone.Wait(1.5f);
        Assert.Equal("250", text.text);
        // With publishWhenFinished off, the counter reaches its end value without any
        // CounterFinishedMessage.
        Assert.Empty(finished);
    }
}

public class DeathTests
{
    /// <summary>A run of a player with these lives and coins who has rated the game, three seconds in.</summary>
    public static Phone InRun(int lives, double coins, bool ads = false)
    {
        // Lives, coins and the rated flag are set in the menu, before PLAY loads, so the run
        // starts with them.
        var phone = Support.NewPhone("MainMenu");
        if (ads) Assets.Scripts.Online.AdvertisementServices.Instance.Initialize();
        PlayerState.Instance.ExtraLives = lives;
        PlayerState.Instance.CoinsInBank = coins;
        // With this flag set, the results test below expects no RateUsOverlay.
        SystemState.Instance.UserHasRated = true;
        phone.Load("PLAY");
        phone.Wait(3f);
        return phone;
    }

    private static Phone Dying(int lives, double coins, bool pastFirstZone = false)
    {
        // The ad services are initialised only for the past-the-first-zone case, which is the case
        // where the ad panels are expected.
        var phone = InRun(lives, coins, pastFirstZone);
        // Sets ZonesPastCount to 1 through reflection so that the death counts as happening after
        // the first zone.
        if (pastFirstZone) typeof(GameManager).GetProperty("ZonesPastCount").SetValue(GameManager.Instance, 1);
        GameManager.Instance.PlayerDeath(CauseOfDeath.Projectile);
        // One second for the death overlay to come up before the caller inspects the screen.
        phone.Wait(1f);
        return phone;
    }

    [Fact]
    public void J8_ALifeContinuesTheRunAndWithoutOneTheResultsShow()
    {
        var phone = Dying(1, 0);
        // One life and no ad case: only the life panel is offered.
        Assert.Contains("LifeOnlyPanel", phone.Show());
        Assert.DoesNotContain("AdAndLifePanel", phone.Show());
        phone.Tap("UseLifeOrBuyOnly");
        phone.Wait(1f);
        phone.Tap("UseLifeOverlayYes");
        phone.Wait(1.5f);
        Assert.True(GameManager.Instance.GameIsRunning);
        // Using the life takes the count from 1 to 0.
        Assert.Equal(0, PlayerState.Instance.ExtraLives);
        Assert.DoesNotContain("ContinueOverlay", phone.Show());

        // A second death with no lives and no coins goes straight to the results, with no continue
        // offer.
        GameManager.Instance.PlayerDeath(CauseOfDeath.Projectile);
        phone.Wait(3f);
        var screen = phone.Show();
        Assert.Contains("ResultsOverlay", screen);
        Assert.DoesNotContain("ContinueOverlay", screen);
        Assert.DoesNotContain("RateUsOverlay", screen);
        Assert.Contains("ScoreValue: \"" + GameManager.Instance.CurrentScore + "\"", screen);
        // The run's score becomes the stored highest score. The message shows both values if they
        // differ.
        Assert.True(GameManager.Instance.CurrentScore == PlayerState.Instance.HighestScore, GameManager.Instance.CurrentScore + " vs " + PlayerState.Instance.HighestScore);
        Assert.True(PlayerState.Instance.FarthestDistance > 0);
        phone.Wait(1f);
        // The "New High Score!" text is checked one second later than the rest of the results
        // screen.
        Assert.Contains("New High Score!", phone.Show());
    }

    [Fact]
    public void J8_ABoughtLifeSpendsCoinsAndAWatchedAdAlsoContinues()
    {
        var phone = Dying(0, 3500);
        phone.Tap("UseLifeOrBuyOnly");
        phone.Wait(1f);
        Assert.Contains("BuyLifeOverlay", phone.Show());
        phone.Tap("BuyLifeOverlayYes");
        phone.Wait(1.5f);
        Assert.True(GameManager.Instance.GameIsRunning);
        // Buying a life with 3500 coins leaves 500, so a life costs 3000 coins.
        Assert.Equal(500, PlayerState.Instance.CoinsInBank);
        Assert.Equal(0, PlayerState.Instance.ExtraLives);

        phone = Dying(0, 0, true);
        Assert.Contains("AdOnlyPanel", phone.Show());
        phone.Tap("WatchAdOnly");
        // The ad button is tapped twice. After ten seconds the run must be going, at normal time
        // scale, with no results showing.
        phone.Tap("WatchAdOnly");
        phone.Wait(10f);
        Assert.True(GameManager.Instance.GameIsRunning);
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("ResultsOverlay", phone.Show());
    }

    [Fact]
    public void AnAdBetweenRunsDoesNotReviveTheNextRun()
    {
        var phone = InRun(0, 3500, true);
        // Puts the ad count one below its threshold before the first death.
        SystemState.Instance.AdCount = SystemState.Instance.AdCountThreshold - 1;
        var continued = new List<Message>();
        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, m => { if (m is ContinueAfterDeathMessage) continued.Add(m); });
        GameManager.Instance.PlayerDeath(CauseOfDeath.Projectile);
        Support.Run(phone, "wait 1", "tap Skip", "wait 5");
        // After the first death is skipped, the count is back at 0.
        Assert.Equal(0, SystemState.Instance.AdCount);
        Support.Run(phone, "tap Retry", "wait 3");
        GameManager.Instance.PlayerDeath(CauseOfDeath.Projectile);
        Support.Run(phone, "wait 1", "tap Skip", "wait 3");
        // Neither death published a ContinueAfterDeathMessage, so the ad between runs revived
        // nothing.
        Assert.Empty(continued);
        Assert.False(GameManager.Instance.GameIsRunning);
        Assert.Contains("ResultsOverlay", phone.Show());
    }

    [Fact]
    public void TheOfferShowsOnlyWhatThePlayerCanUseAndCancellingLetsTheCountdownRunOut()
    {
        // 2999 coins is one short of the 3000 that a life costs, and there are no lives, so the
        // results show at once.
        var phone = Dying(0, 2999);
        Assert.Contains("ResultsOverlay", phone.Show());
        Assert.DoesNotContain("ContinueOverlay", phone.Show());

        phone = Dying(2, 0, true);
        // Lives plus ads past the first zone gives the combined panel instead of the life-only
        // one.
        Assert.Contains("AdAndLifePanel", phone.Show());
        Assert.DoesNotContain("LifeOnlyPanel", phone.Show());
        phone.Wait(4f);
        phone.Tap("UseLifeOrBuy");
        phone.Wait(1f);
        // Declining the use-life prompt keeps both lives, and the continue countdown is still
        // running.
        phone.Tap("UseLifeOverlayNo");
        phone.Wait(4f);
        Assert.Equal(2, PlayerState.Instance.ExtraLives);
        Assert.Contains("ContinueOverlay", phone.Show());
        Assert.DoesNotContain("ResultsOverlay", phone.Show());
        // Three more seconds let the countdown run out: the continue overlay gives way to the
        // results, and the lives stay untouched.
        phone.Wait(3f);
        Assert.DoesNotContain("ContinueOverlay", phone.Show());
        Assert.Contains("ResultsOverlay", phone.Show());
        Assert.False(GameManager.Instance.GameIsRunning);
        Assert.Equal(2, PlayerState.Instance.ExtraLives);
    }

    [Fact]
    public void J9_PauseStopsTheRunResumeGoesOnAndTheBackKeyQuits()
    {
        var phone = InRun(0, 0);
        var quit = new List<Message>();
        // Collects only QuitGameMessage from the system events.
        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, m => { if (m is QuitGameMessage) quit.Add(m); });
        phone.Tap("PauseButton");
        phone.Wait(1f);
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("PauseOverlay", phone.Show());
        float distance = GameManager.Instance.DistanceTravelled;
        phone.Wait(2f);
        // While paused, the distance travelled stays the same over two seconds.
        Assert.Equal(distance, GameManager.Instance.DistanceTravelled);
        Assert.Contains("ScoreValue: \"" + GameManager.Instance.CurrentScore + "\"", phone.Show());

        phone.Tap("Resume");
        phone.Wait(1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("PauseOverlay", phone.Show());
        Assert.True(GameManager.Instance.DistanceTravelled > distance);

        // The first Escape pauses the game, like the pause button.
        phone.Key("Escape");
        phone.Wait(1f);
        Assert.Equal(0f, Time.timeScale);
        phone.Key("Escape");
        // The second Escape publishes the quit message at once, before any wait. Half a second
        // later the scene is MainMenu.
        Assert.Single(quit);
        phone.Wait(0.5f);
        Assert.Equal("MainMenu", phone.Scene);
        Assert.Empty(Engine.Errors);
    }
}

public class BackAttackTests
{
    [Fact]
    public void J10_TheWarningThenAttackersFromBehindWhoseDeathsScore()
    {
        var phone = DeathTests.InRun(0, 0);
        var player = PlayerController.Instance.transform;
        // Publishes the starting warning for an attack from the left.
        MessageBus.Instance.PublishMessage(new BackAttackWarningMessage(true, WarningSign.AttackDirection.Left));
        phone.Wait(0.1f);
        Assert.Contains("LeftWarningSprite", phone.Show());
        phone.Wait(2.5f);
        // The warning sprite is shown within 0.1 seconds and gone 2.5 seconds later.
        Assert.DoesNotContain("LeftWarningSprite", phone.Show());
        // Exactly one mosquito has no parent, i.e. it is outside its formation; Single throws if
        // there are none or several.
        var attacker = Object.FindObjectsOfType<BackAttackMosquitoEntity>().Single(e => e.transform.parent == null);
        Assert.True(attacker.transform.position.y < player.position.y);
        phone.Wait(1.5f);
        // It starts below the player and is above the player 1.5 seconds later.
        Assert.True(attacker.transform.position.y > player.position.y);

        int score = GameManager.Instance.CurrentScore;
        // A trigger collider on the Projectile layer, placed on the attacker, so the physics step
        // itself has to report the overlap.
        var shot = new GameObject("Shot") { layer = LayerMask.NameToLayer("Projectile") };
        shot.AddComponent<CircleCollider2D>().isTrigger = true;
        Make.Add<Bullet>(shot, new { damage = 10f, bulletOwner = Bullet.BulletOwner.Player });
        shot.transform.position = attacker.transform.position;
        phone.Wait(0.1f);
        // Killing the attacker adds at least 100 points.
        Assert.True(GameManager.Instance.CurrentScore >= score + 100);
    }

    [Fact]
    public void AttacksComeOnlyPastTheFirstZoneOnceTheDistanceReachesTheThreshold()
    {
        var phone = DeathTests.InRun(0, 0);
        var warnings = new List<BackAttackWarningMessage>();
        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, m => { if (m is BackAttackWarningMessage) warnings.Add((BackAttackWarningMessage)m); });
        // Adds 1000 units of distance while ZonesPastCount is still 0; no warning may follow.
        GameManager.Instance.DistanceTravelled += 1000f;
        phone.Wait(0.5f);
        Assert.Empty(warnings);

        // Once ZonesPastCount is 1, exactly one starting warning comes within 0.1 seconds, and no
        // second one follows in the next second.
        typeof(GameManager).GetProperty("ZonesPastCount").SetValue(GameManager.Instance, 1);
        phone.Wait(0.1f);
        Assert.Single(warnings);
        Assert.True(warnings[0].IsStarting);
        phone.Wait(1f);
        Assert.Single(warnings);
    }

    [Fact]
    public void AWaspMidAttackWhenTheRunContinuesStaysHomeWithItsGunOff()
    {
        var phone = DeathTests.InRun(1, 0);
        var wasp = Object.FindObjectsOfType<BackAttackWaspEntity>().First();
        // The wasp's parent at spawn is the home that it must be back under after the continue.
        var home = wasp.transform.parent;
        // Starts the attack and lets it run half a second before the hero dies with one life left.
        wasp.BeginBackAttack();
        phone.Wait(0.5f);
        GameManager.Instance.PlayerDeath(CauseOfDeath.Projectile);
        phone.Wait(1f);
        phone.Tap("UseLifeOrBuyOnly");
        phone.Wait(1f);
        phone.Tap("UseLifeOverlayYes");
        phone.Wait(1.5f);
        Assert.True(GameManager.Instance.GameIsRunning);
        var gun = Make.Get<WeaponSystem>(wasp, "gun");
        for (int i = 0; i < 250; i++)
        {
            phone.Frame();
            // All 250 frames after the continue must show the wasp at its home's origin with
            // auto-fire off. The failure message names the frame.
            Assert.True(wasp.transform.parent == home && wasp.transform.localPosition == Vector3.zero && !gun.autoFire, "frame " + i);
        }
    }
}
