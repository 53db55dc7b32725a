// J3: what the game's state classes write is read back by new instances after a restart, and the
// rules of the saved values.
using System;
using System.IO;
using Assets.Scripts.QuestSystem;
using Assets.Scripts.Rewards;
using GarnoLin.Infinity.Utilities;
using GarnoLin.Infinity.Utilities.Controls;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts from Support.NewPhone, which the tests treat as factory defaults.
/// Support.Restart is used where a value has to come back through new state instances that read
/// what the previous run stored.
/// </summary>
public class SavesTests
{
    /// <summary>
    /// Values are set on five state singletons, but only PlayerState is saved explicitly. After the
    /// data file is inspected and the game restarted, every value must read back, so the other
    /// states are expected to keep their values without a Save call of their own.
    /// </summary>
    [Fact]
    public void StateWrittenInOneRunIsReadByTheNext()
    {
        Support.NewPhone("MainMenu");
        // Two different times, so a state that read the other state's stored time would fail one
        // of the two checks after the restart.
        var expiry = new DateTime(2030, 1, 2, 3, 4, 5);
        var nextAd = new DateTime(2031, 6, 7, 8, 9, 10);
        PlayerState.Instance.CoinsInBank = 1234;
        PlayerState.Instance.HighestScore = 5000;
        // 9876543210 is above int.MaxValue (2147483647), so reading it back exactly shows the
        // distance survives as a 64-bit value and is not cut to 32 bits.
        PlayerState.Instance.TotalDistance = 9876543210L;
        PlayerState.Instance.ExtraLives = 2;
        SystemState.Instance.IsMusicEnabled = false;
        SystemState.Instance.SelectedControlType = InputType.GYROSCOPIC;
        SystemState.Instance.NextAd = nextAd;
        QuestState.Instance.TypeOfQuest = QuestType.BombQuest;
        QuestState.Instance.QuestThreshold = 7;
        QuestState.Instance.CurrentCount = 3;
        QuestState.Instance.Expiry = expiry;
        QuestState.Instance.TypeOfReward = RewardType.Portal;
        QuestState.Instance.RewardQuantity = 4;
        CharacterState.Instance.SelectedCharacterKey = "Adam";
        CharacterState.Instance.CharacterLocked = false;
        CharacterState.Instance.WeaponSpeedLevel = 3;
        CharacterState.Instance.BombCount = 5;
        // Incremented rather than set: the scene number starts at 0 on a new phone, so this single
        // increment is what makes it read 1 after the restart.
        WorldState.Instance.SceneNumber++;
        PlayerState.Instance.Save();

        // The encrypted saver leaves no key or value readable in the data folder; the default one does.
        var prefs = File.ReadAllText(Path.Combine(Application.persistentDataPath, "playerprefs.txt"));
        Assert.DoesNotContain("Highest Score", prefs);
        Assert.DoesNotContain("QuestThreshold", prefs);
        Assert.Contains("Music Enabled", prefs);

        // After the restart each Instance is a new object, so every assertion below reads what
        // storage returned, not what the setters above left in memory.
        Support.Restart("MainMenu");
        Assert.Equal(1234, PlayerState.Instance.CoinsInBank);
        Assert.Equal(5000, PlayerState.Instance.HighestScore);
        Assert.Equal(9876543210L, PlayerState.Instance.TotalDistance);
        Assert.Equal(2, PlayerState.Instance.ExtraLives);
        // A new phone has music on, as the inverted-flag test shows, so false here can only come
        // from the stored value.
        Assert.False(SystemState.Instance.IsMusicEnabled);
        Assert.Equal(InputType.GYROSCOPIC, SystemState.Instance.SelectedControlType);
        // Both keep "QuestExpiry", each in its own saver, and neither overwrites the other.
        Assert.Equal(nextAd, SystemState.Instance.NextAd);
        Assert.Equal(expiry, QuestState.Instance.Expiry);
        Assert.Equal(QuestType.BombQuest, QuestState.Instance.TypeOfQuest);
        Assert.Equal(7, QuestState.Instance.QuestThreshold);
        Assert.Equal(3, QuestState.Instance.CurrentCount);
        Assert.Equal(RewardType.Portal, QuestState.Instance.TypeOfReward);
        Assert.Equal(4, QuestState.Instance.RewardQuantity);
        Assert.Equal("Adam", CharacterState.Instance.SelectedCharacterKey);
        Assert.False(CharacterState.Instance.CharacterLocked);
        Assert.Equal(3, CharacterState.Instance.WeaponSpeedLevel);
        Assert.Equal(5, CharacterState.Instance.BombCount);
        Assert.Equal(1, WorldState.Instance.SceneNumber);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// HighestScore only accepts a larger value: 120 stays after 90 is set, and 150 replaces it.
    /// CurrentCharacterHighScore writes to the record of whichever hero is selected.
    /// </summary>
    [Fact]
    public void RecordsOnlyRiseAndTheHeroScoreFollowsTheSelection()
    {
        Support.NewPhone("MainMenu");
        PlayerState.Instance.HighestScore = 120;
        PlayerState.Instance.HighestScore = 90;
        Assert.Equal(120, PlayerState.Instance.HighestScore);
        PlayerState.Instance.HighestScore = 150;
        Assert.Equal(150, PlayerState.Instance.HighestScore);

        CharacterState.Instance.SelectedCharacterKey = "Alyssa";
        PlayerState.Instance.CurrentCharacterHighScore = 300;
        // 200 is below this hero's 300 and is dropped. After the selection changes, 50 is accepted
        // because the new hero has its own lower record, and the first hero's property still holds
        // 300.
        PlayerState.Instance.CurrentCharacterHighScore = 200;
        CharacterState.Instance.SelectedCharacterKey = "Adam";
        PlayerState.Instance.CurrentCharacterHighScore = 50;
        Assert.Equal(50, PlayerState.Instance.CurrentCharacterHighScore);
        Assert.Equal(300, PlayerState.Instance.AlyssaHighScore);
    }

    /// <summary>
    /// Writing false stores 1 and writing true stores 0 under the key, so the stored int is the
    /// inverse of the flag. PlayerPrefs.GetInt returns 0 for a missing key, which is why an
    /// untouched flag reads as on.
    /// </summary>
    [Fact]
    public void SoundAndCloudFlagsAreStoredInvertedAndOnByDefault()
    {
        Support.NewPhone("MainMenu");
        Assert.True(SystemState.Instance.IsMusicEnabled);
        Assert.True(SystemState.Instance.IsSfxEnabled);
        Assert.True(SystemState.Instance.IsCloudSaveEnabled);
        SystemState.Instance.IsSfxEnabled = false;
        SystemState.Instance.IsCloudSaveEnabled = false;
        Assert.Equal(1, PlayerPrefs.GetInt("SFX Enabled"));
        Assert.Equal(1, PlayerPrefs.GetInt("Cloud Saves Enabled"));
        SystemState.Instance.IsCloudSaveEnabled = true;
        Assert.Equal(0, PlayerPrefs.GetInt("Cloud Saves Enabled"));
    }

    /// <summary>
    /// GYROSCOPIC is kept after both InputType.MAX and -1 are assigned, so each of those is refused
    /// and the last accepted type stays stored.
    /// </summary>
    [Fact]
    public void AnOutOfRangeControlTypeIsNotWritten()
    {
        Support.NewPhone("MainMenu");
        SystemState.Instance.SelectedControlType = InputType.GYROSCOPIC;
        SystemState.Instance.SelectedControlType = InputType.MAX;
        SystemState.Instance.SelectedControlType = (InputType)(-1);
        Assert.Equal(InputType.GYROSCOPIC, SystemState.Instance.SelectedControlType);
    }

    /// <summary>
    /// Threshold, count and tokens ignore a negative assignment and keep 10, 4 and 2.
    /// RewardQuantity instead takes -3 as 0 rather than keeping its 6.
    /// </summary>
    [Fact]
    public void NegativeQuestCountsAreSkippedWhileTheRewardQuantityClampsToZero()
    {
        Support.NewPhone("MainMenu");
        QuestState.Instance.QuestThreshold = 10;
        QuestState.Instance.CurrentCount = 4;
        QuestState.Instance.QuestCompleteTokens = 2;
        QuestState.Instance.RewardQuantity = 6;
        QuestState.Instance.QuestThreshold = -1;
        QuestState.Instance.CurrentCount = -5;
        QuestState.Instance.QuestCompleteTokens = -2;
        QuestState.Instance.RewardQuantity = -3;
        Assert.Equal(10, QuestState.Instance.QuestThreshold);
        Assert.Equal(4, QuestState.Instance.CurrentCount);
        Assert.Equal(2, QuestState.Instance.QuestCompleteTokens);
        Assert.Equal(0, QuestState.Instance.RewardQuantity);
    }

    /// <summary>
    /// The first read on a new phone already gives a non-empty Guid, and the same value comes back
    /// on the next read and after a restart. The id is therefore created and stored on its first
    /// read.
    /// </summary>
    [Fact]
    public void AMissingDeviceIdIsMadeOnceAndKept()
    {
        Support.NewPhone("MainMenu");
        Guid id = SystemState.Instance.Id;
        Assert.NotEqual(Guid.Empty, id);
        Assert.Equal(id, SystemState.Instance.Id);
        Support.Restart("MainMenu");
        Assert.Equal(id, SystemState.Instance.Id);
    }

    /// <summary>
    /// The handler is attached to a static event, so the finally removes it and no later test
    /// counts into this lambda. Four wallet or bank calls are made, and three updates are expected
    /// from them.
    /// </summary>
    [Fact]
    public void CoinsNeverGoBelowZeroAndTheWalletRefusesWhatItCannotPay()
    {
        Support.NewPhone("MainMenu");
        int updates = 0;
        Action counted = () => updates++;
        SIS.DBManager.updatedDataEvent += counted;
        try
        {
            PlayerWallet.Instance.AddMoney(100);
            Assert.False(PlayerWallet.Instance.SpendMoney(150));
            Assert.Equal(100, PlayerWallet.Instance.PlayerMoney);
            Assert.True(PlayerWallet.Instance.SpendMoney(100));
            Assert.Equal(0, PlayerWallet.Instance.PlayerMoney);
            // A negative bank value is clamped to 0, unlike the quest counts, which keep their old
            // value.
            PlayerState.Instance.CoinsInBank = -30;
            Assert.Equal(0, PlayerState.Instance.CoinsInBank);
            Assert.Equal(3, updates);
        }
        finally
        {
            SIS.DBManager.updatedDataEvent -= counted;
        }
    }

    /// <summary>
    /// On a new phone the default hero is selected, unlocked and at bomb damage 1. The hero chosen
    /// next starts locked, and each hero's levels are kept apart.
    /// </summary>
    [Fact]
    public void EachHeroKeepsItsOwnRecordAndOnlyTheFirstStartsUnlocked()
    {
        Support.NewPhone("MainMenu");
        Assert.Equal("Alex", CharacterState.Instance.SelectedCharacterKey);
        Assert.False(CharacterState.Instance.CharacterLocked);
        Assert.Equal(1, CharacterState.Instance.BombDamageLevel);

        CharacterState.Instance.SelectedCharacterKey = "Dorvodor";
        Assert.True(CharacterState.Instance.CharacterLocked);
        // With a maximum of 4, asking for power 9 stores 4 and WeaponUpgradeLevel reads the same
        // 4. Asking for -2 stores 0, so the level stays between 0 and the maximum.
        CharacterState.Instance.MaxPowerLevel = 4;
        CharacterState.Instance.WeaponPowerLevel = 9;
        Assert.Equal(4, CharacterState.Instance.WeaponPowerLevel);
        Assert.Equal(4, CharacterState.Instance.WeaponUpgradeLevel);
        CharacterState.Instance.WeaponPowerLevel = -2;
        Assert.Equal(0, CharacterState.Instance.WeaponPowerLevel);

        // Meeting a hero again (the character select screen does so each time) keeps its record.
        CharacterState.Instance.WeaponPowerLevel = 3;
        CharacterState.Instance.InitializeCharacter("Dorvodor");
        Assert.Equal(3, CharacterState.Instance.WeaponPowerLevel);
        // Switching back shows the default hero's power of 1, so the 3 set above belongs only to
        // the other hero.
        CharacterState.Instance.SelectedCharacterKey = "Alex";
        Assert.Equal(1, CharacterState.Instance.WeaponPowerLevel);
    }

    /// <summary>
    /// PlayerState.Portals and CharacterState.PortalCount share one count. Adding 2 through one and
    /// taking 1 through the other leaves 1, and taking 5 from 1 gives 0 rather than -4.
    /// </summary>
    [Fact]
    public void PortalsAreOneStockWhicheverStateCountsThem()
    {
        Support.NewPhone("MainMenu");
        PlayerState.Instance.Portals += 2;
        CharacterState.Instance.PortalCount--;
        Assert.Equal(1, PlayerState.Instance.Portals);
        CharacterState.Instance.PortalCount -= 5;
        Assert.Equal(0, CharacterState.Instance.PortalCount);
    }

    /// <summary>
    /// The times are written under the de-DE culture and read after a restart under another
    /// culture. They read back equal only if their stored form does not depend on that culture's
    /// date format.
    /// </summary>
    [Fact]
    public void SavedTimesReadTheSameAfterThePhonesRegionChanges()
    {
        Support.NewPhone("MainMenu");
        var expiry = new DateTime(2030, 1, 2, 3, 4, 5);
        var claim = new DateTime(2029, 11, 12, 13, 14, 15);
        var unlock = new DateTime(2030, 3, 4, 5, 6, 7);
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        QuestState.Instance.Expiry = expiry;
        QuestState.Instance.LastClaim = claim;
        PlayerState.Instance.NextMiniGameUnlock = unlock;

        Support.Restart("MainMenu");  // a phone set to English now
        Assert.Equal(expiry, QuestState.Instance.Expiry);
        Assert.Equal(claim, QuestState.Instance.LastClaim);
        Assert.Equal(unlock, PlayerState.Instance.NextMiniGameUnlock);
    }
}
