// J13, J14, J15: daily quests, rewards and pick-a-bug through the host's scenes; the rules they
// rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.QuestSystem;
using Assets.Scripts.Rewards;
using Assets.Scripts.UI.Quests;
using Assets.Scripts.Utilities;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.Utilities;
using UnityEngine;
using Xunit;

public class QuestsTests
{
    /// <summary>
    /// Reads QuestManager.Instance anew on every use rather than caching it, so a test never keeps
    /// hold of an instance from before a Support.Restart.
    /// </summary>
    private static QuestManager Manager { get { return QuestManager.Instance; } }

    /// <summary>
    /// Tests assert straight after a Publish with no Wait in between, so they count on the bus
    /// having delivered the message to its receivers before PublishMessage returns.
    /// </summary>
    private static void Publish(Message m) { MessageBus.Instance.PublishMessage(m); }

    /// <summary>
    /// GameObject.Find matches only active objects, so this is true only while an active object has
    /// exactly that name; instantiated overlays are looked up by the "(Clone)" suffix Unity gives
    /// copies.
    /// </summary>
    private static bool Showing(string name) { return GameObject.Find(name) != null; }

    /// <summary>What the player holds of each kind of reward.</summary>
    private static double Held(RewardType type)
    {
        // Maps each reward type to the counter a claim should raise, so a test can read it before
        // and after and expect a difference of exactly the reward's quantity. Bombs are read from
        // CharacterState, the rest from PlayerState, and any type other than Coins, Bomb or Life
        // is read as portals.
        switch (type)
        {
            case RewardType.Coins: return PlayerState.Instance.CoinsInBank;
            case RewardType.Bomb: return CharacterState.Instance.BombCount;
            case RewardType.Life: return PlayerState.Instance.ExtraLives;
            default: return PlayerState.Instance.Portals;
        }
    }

    [Fact]
    public void J13_TheQuestButtonShowsTheQuestAndAFinishedQuestIsClaimedForItsReward()
    {
        var phone = Support.NewPhone("MainMenu");
        phone.Wait(11f);
        phone.Tap("No");
        phone.Wait(2f);
        phone.Tap("TutorialPage");
        phone.Wait(1f);
        phone.Tap("Quest");
        phone.Wait(1f);
        // Show returns the screen as text in which each label appears as Name: "text"; the
        // assertions below match that form. A fresh quest's count starts with "0 " and its time is
        // two digits each for hours, minutes and seconds.
        var screen = phone.Show();
        Assert.Contains("Goal: \"" + Manager.QuestDescription + "\"", screen);
        Assert.Contains("Count: \"0 ", screen);
        Assert.Matches("Time: \"\\d\\d:\\d\\d:\\d\\d\"", screen);
        phone.Tap("CloseQuest");
        phone.Wait(1f);

        // The run's kills, as its enemies announce them.
        Publish(new QuestTokenMessage(QuestState.Instance.TypeOfQuest, Manager.RequiredAmount));
        var type = Manager.TypeOfReward;
        double before = Held(type);
        phone.Tap("Quest");
        phone.Wait(1f);
        Assert.Contains("RewardCount: \"" + Manager.RewardQuantity, phone.Show());
        phone.Tap("Claim");
        phone.Wait(1f);
        Assert.Equal(before + Manager.RewardQuantity, Held(type));
        // Once claimed, nothing named QuestClaim remains in the screen text.
        Assert.DoesNotContain("QuestClaim", phone.Show());

        phone.Tap("Quest");
        phone.Wait(1f);
        screen = phone.Show();
        // Reopened after the claim, the panel shows the completed goal and counts towards the next
        // quest instead of the quest's own expiry.
        Assert.Contains("Goal: \"Quest Completed!\"", screen);
        Assert.Contains("Time: \"Next Quest In: ", screen);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J13_ARunThatKillsBugsRaisesTheProgressOfAKillQuest()
    {
        Support.NewPhone("MainMenu");
        QuestState.Instance.TypeOfQuest = QuestType.EnemyQuest;
        // A goal of 1000 stays far above what a minute of play should kill, so the count can equal
        // the tokens heard rather than stopping at the goal.
        QuestState.Instance.QuestThreshold = 1000;
        var phone = Support.Restart("PLAY");
        int kills = 0;
        // Added after the restart, this receiver sums only the enemy-quest tokens of the new run.
        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, m => { var t = m as QuestTokenMessage; if (t != null && t.TypeOfQuest == QuestType.EnemyQuest) kills += t.Tokens; });
        // Waits at most 12 × 5 = 60 seconds, stopping after the first five-second step in which
        // any kill was heard.
        for (int i = 0; i < 12 && kills == 0; i++) phone.Wait(5f);
        Assert.True(kills > 0);
        Assert.Equal(kills, QuestManager.Instance.CurrentCount);
        Assert.Equal(kills, QuestState.Instance.CurrentCount);

        // Each pause shows the count of the moment.
        for (int pause = 0; pause < 2; pause++)
        {
            // On the second pass five more tokens have been published since the first pause, so
            // the overlay must show the count of that moment, not one kept from the first pause.
            Support.Run(phone, "tap PauseButton", "wait 1");
            Assert.Contains("QuestCount: \"" + Manager.CurrentCountDisplay + "\"", phone.Show());
            Support.Run(phone, "tap Resume", "wait 1");
            Publish(new QuestTokenMessage(QuestType.EnemyQuest, 5));
        }
    }

    [Fact]
    public void J13_ARunsPointsCountTowardsAPointsQuestAndAQuestFinishedInARetriedRunShowsItsClaim()
    {
        Support.NewPhone("MainMenu");
        PlayerState.Instance.ExtraLives = 0;
        SystemState.Instance.UserHasRated = true;
        QuestState.Instance.TypeOfQuest = QuestType.PointsQuest;
        QuestState.Instance.QuestThreshold = 1000000;
        var phone = Support.Restart("PLAY");
        phone.Wait(3f);
        GameManager.Instance.PlayerDeath(CauseOfDeath.Projectile);
        phone.Wait(2f);
        // A points quest's count becomes the run's score; with a goal of 1,000,000 the short run
        // stays below it, so no claim overlay appears.
        Assert.Equal(GameManager.Instance.CurrentScore, Manager.CurrentCount);
        Assert.False(Showing("QuestClaimOverlay(Clone)"));

        phone.Tap("Retry");
        phone.Wait(3f);
        // In the retried run the tokens fill the goal, and the claim overlay is checked for only
        // after the death that follows.
        Publish(new QuestTokenMessage(QuestType.PointsQuest, Manager.RequiredAmount));
        SystemState.Instance.UserHasRated = false;
        GameManager.Instance.PlayerDeath(CauseOfDeath.Projectile);
        phone.Wait(2f);
        Assert.True(Showing("QuestClaimOverlay(Clone)"));
        var type = Manager.TypeOfReward;
        double before = Held(type);
        phone.Tap("QuestClaimOk");
        phone.Wait(2f);
        Assert.Equal(before + Manager.RewardQuantity, Held(type));
        // With UserHasRated now false, the rate-us overlay follows the claim.
        Assert.True(Showing("RateUsOverlay(Clone)"));

        Support.Run(phone, "tap RateLater", "wait 2", "tap Retry", "wait 3");
        GameManager.Instance.PlayerDeath(CauseOfDeath.Projectile);
        phone.Wait(2f);
        // After the reward has been claimed, a further death in a later retry shows no claim
        // overlay.
        Assert.False(Showing("QuestClaimOverlay(Clone)"));
    }

    [Fact]
    public void J15_WhenTheCountdownEndsTheBugBonusOpensPickABugAndASquishSetsTheNextUnlock()
    {
        Support.NewPhone("MainMenu");
        PlayerState.Instance.BugBonusTimes = 1;
        // The unlock time is a wall-clock DateTime two seconds ahead, so the restarted menu first
        // shows the locked button.
        PlayerState.Instance.NextMiniGameUnlock = DateTime.Now.AddSeconds(2);
        var phone = Support.Restart("MainMenu");
        Assert.True(Showing("BugBonusLocked"));
        Assert.False(Showing("BugBonus"));
        // Real time must pass for a DateTime.Now check, so the thread sleeps 2.1 s; the 0.6 s Wait
        // then gives the menu frames to swap in the unlocked button.
        System.Threading.Thread.Sleep(2100);
        phone.Wait(0.6f);
        Assert.True(Showing("BugBonus"));

        phone.Tap("BugBonus");
        phone.Wait(1.5f);
        Assert.Equal("PickABug", phone.Scene);
        phone.Wait(4f);
        var bugs = UnityEngine.Object.FindObjectsOfType<Assets.Scripts.Common.SquishableBug>();
        Assert.Equal(3, bugs.Length);
        // Each of the three bugs must have reached local y 1, to three decimal places, after the
        // four seconds.
        Assert.All(bugs, b => Assert.Equal(0f, b.transform.localPosition.y - 1f, 3));
        phone.Tap(bugs[0].name);
        Assert.Single(bugs, b => b.IsSquished);
        // The squish raises BugBonusTimes from 1 to 2 and pushes the next unlock about three
        // minutes out; the lower bound 2.9 allows for time passing between the squish and this
        // read.
        Assert.Equal(2, PlayerState.Instance.BugBonusTimes);
        Assert.InRange((PlayerState.Instance.NextMiniGameUnlock - DateTime.Now).TotalMinutes, 2.9, 3);

        phone.Wait(2f);
        phone.Tap("Collect");
        phone.Wait(2f);
        Assert.Equal("MainMenu", phone.Scene);
        // Collect returns to the main menu, where the bonus is locked again until the new unlock
        // time.
        Assert.True(Showing("BugBonusLocked"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J14_TheSquishedBugsRewardIsDrawnFromItsDistributionShownAndApplied()
    {
        var phone = Support.NewPhone("PickABug");
        var gifts = new List<Reward>();
        // Collects the reward carried by every squish message sent in the scene.
        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, m => { if (m is BugSquishedMessage) gifts.Add(((BugSquishedMessage)m).Gift); });
        phone.Wait(4f);
        var bug = UnityEngine.Object.FindObjectOfType<Assets.Scripts.Common.SquishableBug>();
        // The bug's offered reward must equal, in type and quantity, one of the entries in
        // PickABugScene.BugRewards.
        Assert.Contains(PickABugScene.BugRewards, d => d.Items.Type == bug.Items.Type && d.Items.Quantity == bug.Items.Quantity);
        double before = Held(bug.Items.Type);
        phone.Tap(bug.name);
        // Exactly one squish message is sent, and its gift is the bug's reward.
        Assert.Equal(bug.Items, Assert.Single(gifts));
        Assert.Equal(before + bug.Items.Quantity, Held(bug.Items.Type));
        phone.Wait(2f);
        Assert.StartsWith("You got ", GameObject.Find("Message").GetComponent<tk2dTextMesh>().text);
    }

    [Fact]
    public void AQuestIsDrawnFromTheDistributionAndExpiresAtTheEndOfTheDay()
    {
        Support.NewPhone("MainMenu");
        // Single fails unless exactly one distribution entry has the drawn quest's type.
        var drawn = MainMenuQuests.Quests.Single(q => q.Type == QuestState.Instance.TypeOfQuest);
        // InRange is inclusive, so the goal may equal RangeMin or RangeMax.
        Assert.InRange(Manager.RequiredAmount, drawn.RangeMin, drawn.RangeMax);
        Assert.Contains(MainMenuQuests.Rewards, r => r.Items.Type == Manager.TypeOfReward && r.Items.Quantity == Manager.RewardQuantity);
        // A new quest expires at the next local midnight.
        Assert.Equal(DateTime.Today.AddDays(1), Manager.Expiry);
        Assert.Equal(0, Manager.CurrentCount);
    }

    [Fact]
    public void GenerationNeverDrawsAZeroWeightAndRejectsARepeatedType()
    {
        var data = new[]
        {
            new QuestDistribution { Type = QuestType.AntQuest, Weight = 1, RangeMin = 5, RangeMax = 5 },
            new QuestDistribution { Type = QuestType.BossQuest, Weight = 0, RangeMin = 1, RangeMax = 1 },
            new QuestDistribution { Type = QuestType.BombQuest, Weight = 1, RangeMin = 2, RangeMax = 4 },
        };
        // The 300 draws from a list weighted 1, 0, 1 should split about 150 to 150 between ant and
        // bomb quests; 100 to 250 leaves room for chance while still failing if the zero-weight
        // boss entry were ever drawn or weights were ignored.
        var types = Enumerable.Range(0, 300).Select(_ => QuestGenerator.GenerateQuest(data)).ToList();
        Assert.DoesNotContain(types, q => q.TypeOfQuest == QuestType.BossQuest);
        Assert.InRange(types.Count(q => q.TypeOfQuest == QuestType.AntQuest), 100, 250);
        Assert.All(types.Where(q => q.TypeOfQuest == QuestType.BombQuest), q => Assert.InRange(q.ThresholdValue, 2, 4));

        // Two entries now share AntQuest, and such a list, like an empty one, must yield null
        // rather than a quest.
        data[2].Type = QuestType.AntQuest;
        Assert.Null(QuestGenerator.GenerateQuest(data));
        Assert.Null(QuestGenerator.GenerateQuest(new QuestDistribution[0]));
    }

    [Fact]
    public void OnlyTokensOfTheQuestsTypeCountAndTheCountIsSaved()
    {
        Support.NewPhone("MainMenu");
        var type = QuestState.Instance.TypeOfQuest;
        // Picks a type that differs from the current quest's: ant if the current quest is a bomb
        // quest, otherwise bomb.
        var other = type == QuestType.BombQuest ? QuestType.AntQuest : QuestType.BombQuest;
        Publish(new QuestTokenMessage(other, 1));
        Publish(new QuestTokenMessage(type, 2));
        Publish(new QuestTokenMessage(type, -5));
        // Only the matching +2 counts: the other type's token adds nothing, and the -5 does not
        // lower the count below 2.
        Assert.Equal(2, Manager.CurrentCount);

        Support.Restart("MainMenu");
        Assert.Equal(type, QuestState.Instance.TypeOfQuest);
        Assert.Equal(2, Manager.CurrentCount);
        // The type and the count of 2 survive a restart, and the displayed count starts with the
        // number.
        Assert.StartsWith("2 ", Manager.CurrentCountDisplay);
    }

    [Fact]
    public void AnExpiredQuestIsReplacedAtStartAndWhenTheCountdownSaysSo()
    {
        Support.NewPhone("MainMenu");
        Publish(new QuestTokenMessage(QuestState.Instance.TypeOfQuest, 1));
        // Moving the expiry a minute into the past makes the restart replace the quest with a
        // fresh one: count 0, expiry at the next midnight.
        QuestState.Instance.Expiry = DateTime.Now.AddMinutes(-1);
        Support.Restart("MainMenu");
        Assert.Equal(0, Manager.CurrentCount);
        Assert.Equal(DateTime.Today.AddDays(1), QuestState.Instance.Expiry);

        var updates = new List<Message>();
        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, m => { if (m is UpdateQuestInfoMessage) updates.Add(m); });
        Publish(new QuestTokenMessage(QuestState.Instance.TypeOfQuest, 1));
        Publish(new QuestExpiredMessage());
        Assert.Equal(0, Manager.CurrentCount);
        // Only the expiry message sends a quest-info update, and it resets the count, so the token
        // published just before is lost.
        Assert.Single(updates);
    }

    [Fact]
    public void ARewardIsClaimedOnlyForAFinishedQuestAndOnlyOnce()
    {
        Support.NewPhone("MainMenu");
        QuestState.Instance.TypeOfReward = RewardType.Coins;
        QuestState.Instance.RewardQuantity = 500;
        // A claim before the quest is finished pays nothing and does not mark the day as claimed.
        Manager.ClaimReward();
        Assert.Equal(0, PlayerState.Instance.CoinsInBank);
        Assert.False(Manager.HasClaimedToday);

        Publish(new QuestTokenMessage(QuestState.Instance.TypeOfQuest, Manager.RequiredAmount + 3));
        Assert.True(Manager.IsQuestComplete);
        // Tokens beyond the goal are not counted: RequiredAmount + 3 leaves the count at
        // RequiredAmount.
        Assert.Equal(Manager.RequiredAmount, Manager.CurrentCount);
        Manager.ClaimReward();
        Manager.ClaimReward();
        // Claiming twice pays the 500 coins only once.
        Assert.Equal(500, PlayerState.Instance.CoinsInBank);
        Assert.True(Manager.HasClaimedToday);
        Assert.Equal("Quest Completed!", Manager.QuestDescription);
    }

    [Fact]
    public void RewardsFollowTheirWeightsAndCoinsDoubleWithDoubleCoins()
    {
        Support.NewPhone("MainMenu");
        var data = new[] { MainMenuQuests.Prize(RewardType.Coins, 10, 1), MainMenuQuests.Prize(RewardType.Bomb, 3, 0), MainMenuQuests.Prize(RewardType.Life, 1, 9) };
        var drawn = Enumerable.Range(0, 400).Select(_ => RewardGenerator.Generate(data)).ToList();
        Assert.DoesNotContain(drawn, r => r.Type == RewardType.Bomb);
        Assert.True(drawn.Count(r => r.Type == RewardType.Life) > 2 * drawn.Count(r => r.Type == RewardType.Coins));

        PlayerState.Instance.DoubleCoins = true;
        var coins = RewardGenerator.Generate(new[] { MainMenuQuests.Prize(RewardType.Coins, 10, 1) });
        Assert.Equal(20, coins.Quantity);
    }

    [Fact]
    public void AHeldPortalIsOfferedAfterTheZoneBannerAndUsingItSpendsOne()
    {
        Support.NewPhone("MainMenu");
        PlayerState.Instance.Portals = 2;
        var phone = Support.Restart("PLAY");
        var used = new List<Message>();
        // Records both the portal-used message and any portal-quest token, so one use is expected
        // to give two messages between them.
        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, m => { if (m is PortalUsedMessage || m is QuestTokenMessage && ((QuestTokenMessage)m).TypeOfQuest == QuestType.PortalQuest) used.Add(m); });
        phone.Wait(6f);
        // The six-second wait lets the run get past its start before the held portal count is
        // read.
        Assert.Equal("2", GameObject.Find("PortalCount").GetComponent<tk2dTextMesh>().text);
        phone.Tap("UsePortal");
        phone.Wait(1f);
        Assert.Equal(1, PlayerState.Instance.Portals);
        Assert.Equal(2, used.Count);
    }

    [Fact]
    public void EachSquishSetsTheNextUnlockByTheRefreshIntervalsTable()
    {
        var phone = Support.NewPhone("MainMenu");
        // The squish handling under test lives in RewardProcessor, which the test adds itself and
        // lets start during one short frame.
        new GameObject("RewardProcessor").AddComponent<RewardProcessor>();
        phone.Wait(0.02f);
        int[] table =
        {
            MiniGameRefreshIntervals.FirstWait, MiniGameRefreshIntervals.SecondWait, MiniGameRefreshIntervals.ThirdWait,
            MiniGameRefreshIntervals.FourthWait, MiniGameRefreshIntervals.FifthWait, MiniGameRefreshIntervals.SixthWait,
            MiniGameRefreshIntervals.SeventhWait, MiniGameRefreshIntervals.EighthWait, MiniGameRefreshIntervals.NinthWait,
            MiniGameRefreshIntervals.TenthWait, MiniGameRefreshIntervals.EleventhWait, MiniGameRefreshIntervals.DefaultWait,
            MiniGameRefreshIntervals.DefaultWait,
        };
        // The first eleven squishes take the table's own waits; the last two entries show that
        // every squish past the eleventh falls back to DefaultWait.
        for (int played = 0; played < table.Length; played++)
        {
            // No bug object is passed, only the reward, one life per squish, so thirteen squishes
            // leave thirteen extra lives.
            Publish(new BugSquishedMessage(null, new Reward { Type = RewardType.Life, Quantity = 1 }));
            var wait = PlayerState.Instance.NextMiniGameUnlock - DateTime.Now;
            // The 0.1-minute margin allows for the time between the squish and this read.
            Assert.InRange(wait.TotalMinutes, table[played] - 0.1, table[played]);
            Assert.Equal(played + 1, PlayerState.Instance.BugBonusTimes);
        }
        Assert.Equal(table.Length, PlayerState.Instance.ExtraLives);
    }

    [Fact]
    public void PickABugsBugsFlyToTheirPointsInTheirFlyTime()
    {
        var phone = Support.NewPhone("PickABug");
        // Polls in 0.02 s steps, at most 300 times, that is six seconds, until the first bug
        // exists, then gives the bugs 0.6 s to land.
        for (int i = 0; i < 300 && UnityEngine.Object.FindObjectOfType<Assets.Scripts.Common.SquishableBug>() == null; i++) phone.Wait(0.02f);
        phone.Wait(0.6f);
        var bugs = UnityEngine.Object.FindObjectsOfType<Assets.Scripts.Common.SquishableBug>();
        Assert.Equal(3, bugs.Length);
        Assert.All(bugs, b => Assert.Equal(0f, b.transform.localPosition.y - 1f, 3));
    }

    [Fact]
    public void AnExpiryCountdownExpiresTheQuestOnlyOnceItsExpiryIsSet()
    {
        var phone = Support.NewPhone("MainMenu");
        var expired = new List<Message>();
        MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, m => { if (m is QuestExpiredMessage) expired.Add(m); });
        var widget = Make.Object("Expiry");
        // The widget is given only its text display; no expiry is set yet, so no expiry message
        // may be sent.
        var countdown = Make.Add<Assets.Scripts.UI.Widgets.ExpiryCountdown>(widget, new { textDisplay = Make.Text("Time", widget) });
        phone.Wait(0.1f);
        Assert.Empty(expired);
        countdown.Expiry = DateTime.Now.AddSeconds(-1);
        phone.Wait(0.1f);
        // Once the expiry is a second past, exactly one expiry message is sent, not one per frame
        // of the wait.
        Assert.Single(expired);
    }

    [Fact]
    public void APortalQuestIsDrawnFromAListOfSeveral()
    {
        var data = new[]
        {
            new QuestDistribution { Type = QuestType.PortalQuest, Weight = 1, RangeMin = 1, RangeMax = 2 },
            new QuestDistribution { Type = QuestType.AntQuest, Weight = 0, RangeMin = 5, RangeMax = 5 },
        };
        // With the ant entry weighted 0, the portal quest is the only one that can be drawn.
        Assert.Equal(QuestType.PortalQuest, QuestGenerator.GenerateQuest(data).TypeOfQuest);
    }
}
