// J7: power-ups, coins and the bomb in a run from the host's PLAY scene; the rules they rest on.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.InGame.Game;
using Assets.Scripts.Game;
using Assets.Scripts.UI.InGame;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame;
using GarnoLin.Infinity.InGame.Coins;
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.Utilities;
using GarnoLin.Infinity.Utilities.SaveMechanics;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the game's PLAY scene on a simulated phone to check power-ups, coin drops, the bomb,
/// hero-specific weapons and resets. Run and RunAs set character state on the main menu before
/// loading PLAY, so the run starts with those values. SpawnAtPlayer drops a power-up without
/// gameplay by calling PowerupManager's non-public Spawn through reflection. KillBugAt produces a
/// coin drop by publishing an NPC death on the bus. ShotAngles samples the heading of each new
/// player bullet frame by frame and keeps the hero shielded while it does.
/// </summary>
public class PowerupTests
{
    /// <summary>
    /// Bomb count and damage level are set before PLAY loads. The 6-second wait passes before the
    /// test acts.
    /// </summary>
    private static Phone Run(int bombs, int bombLevel = 1)
    {
        var phone = Support.NewPhone("MainMenu");
        CharacterState.Instance.BombCount = bombs;
        CharacterState.Instance.BombDamageLevel = bombLevel;
        phone.Load("PLAY");
        phone.Wait(6f);
        return phone;
    }

    private static void SpawnAtPlayer(Powerup.Type type)
    {
        var manager = Object.FindObjectOfType<PowerupManager>();
        // Maps the type to the manager's matching power-up. Any type other than weapon or magnet
        // gets the shield.
        var kind = type == Powerup.Type.WeaponPowerup ? manager.WeaponPowerup : type == Powerup.Type.MagnetPowerup ? manager.MagnetPowerup : manager.ShieldPowerup;
        // Spawn is non-public, so it is called through reflection with the power-up's Id and the
        // hero's position. The power-up is collected within the following short wait.
        typeof(PowerupManager).GetMethod("Spawn", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(manager, new object[] { kind.Id, PlayerController.Instance.transform.position });
    }

    private static void KillBugAt(Vector3 position)
    {
        // Builds an inactive bug at the position and announces its death on the bus. Death
        // handlers such as the coin drop then react to it.
        var bug = Make.Object("Bug", null, false);
        bug.transform.position = position;
        MessageBus.Instance.PublishMessage(new NpcDeathMessage(bug, Make.Add<AntEntity>(bug), true));
    }

    [Fact]
    public void PowerUpsTakeEffectCoinsCountAndABombExplodes()
    {
        var phone = Run(bombs: 2);
        var player = PlayerController.Instance;
        int level = player.CurrentUpgradeLevel;

        // Each pickup lands on the hero. The weapon one raises the upgrade level by one and shows
        // Lightning, the shield one turns shielding on, and neither power-up object remains.
        SpawnAtPlayer(Powerup.Type.WeaponPowerup);
        phone.Wait(0.1f);
        Assert.Equal(level + 1, player.CurrentUpgradeLevel);
        Assert.True(GameObject.Find("Lightning") != null);
        SpawnAtPlayer(Powerup.Type.ShieldPowerup);
        phone.Wait(0.1f);
        Assert.True(player.IsShieldOn);
        Assert.Empty(Object.FindObjectsOfType<Powerup>());

        // A kill 0.2 above the hero drops a coin that is collected within half a second.
        KillBugAt(player.transform.position + Vector3.up * 0.2f);
        phone.Wait(0.5f);
        Assert.Equal(1, GameManager.Instance.CoinsCollected);
        Assert.Empty(Object.FindObjectsOfType<Coin>());

        phone.Wait(2f);
        var bug = Object.FindObjectOfType<EnemyBase>();
        // Moves the enemy 2 to the left of the hero and 8 above, and the bomb must still reach it
        // there.
        bug.transform.position = player.transform.position + new Vector3(-2f, 8f, 0f);
        int score = GameManager.Instance.CurrentScore;
        // Within 0.05 seconds the bomb has killed the enemy, counted it as the second kill, added
        // at least its worth to the score, spent one of the two bombs and set the label to 1.
        phone.Tap("BombButton");
        phone.Wait(0.05f);
        Assert.False(bug.IsAlive);
        Assert.Equal(2, GameManager.Instance.BugsKilled);
        Assert.True(GameManager.Instance.CurrentScore >= score + bug.CurrWorth);
        Assert.Equal(1, CharacterState.Instance.BombCount);
        Assert.Equal("1", GameObject.Find("BombCount").GetComponent<tk2dTextMesh>().text);
        Assert.NotNull(Object.FindObjectOfType<Explosion>());
        // One second later the explosion is gone and the button can be pressed again.
        phone.Wait(1f);
        Assert.Null(Object.FindObjectOfType<Explosion>());
        Assert.True(Object.FindObjectOfType<BombButton>().IsPressable);
        Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
    }

    [Fact]
    public void NoBombIsSpentWithoutBombsAndTheDamageFollowsTheBombLevelUpToTheLast()
    {
        // With no bombs, a tap makes no explosion.
        Run(bombs: 0).Tap("BombButton");
        Assert.Null(Object.FindObjectOfType<Explosion>());

        // Level 99 is past the end of the damage table, so the explosion uses the table's last
        // entry.
        var phone = Run(bombs: 1, bombLevel: 99);
        phone.Tap("BombButton");
        var levels = PlayerController.Instance.bombDamageLevels;
        Assert.Equal(levels[levels.Length - 1], Object.FindObjectOfType<Explosion>().Damage);
        // A second tap with the count already at 0 leaves it at 0.
        phone.Tap("BombButton");
        Assert.Equal(0, CharacterState.Instance.BombCount);
    }

    [Fact]
    public void TheMagnetDrawsCoinsToTheHeroUntilItWearsOff()
    {
        var phone = Run(bombs: 0);
        var drops = Object.FindObjectOfType<PowerupManager>();
        // Zero drop chances keep kills from dropping power-ups, so only the spawned magnet acts on
        // the coins.
        drops.WeaponUpgradeSpawnProbablility = drops.MagnetSpawnProbablility = drops.ShieldSpawnProbablility = 0f;
        SpawnAtPlayer(Powerup.Type.MagnetPowerup);
        phone.Wait(0.1f);
        // A coin dropped 3 to the right of the hero and 2 above moves left, toward the hero,
        // within 0.2 seconds while the magnet is on.
        var aside = PlayerController.Instance.transform.position + new Vector3(3f, 2f, 0f);
        KillBugAt(aside);
        var drawn = Object.FindObjectsOfType<Coin>().Last();
        phone.Wait(0.2f);
        Assert.True(drawn.transform.position.x < aside.x);

        // After ten more seconds the magnet has worn off, so a new coin stays at the x where it
        // dropped.
        phone.Wait(10f);
        aside = PlayerController.Instance.transform.position + new Vector3(3f, 2f, 0f);
        KillBugAt(aside);
        var left = Object.FindObjectsOfType<Coin>().Last();
        phone.Wait(0.2f);
        Assert.Equal(aside.x, left.transform.position.x);
    }

    [Fact]
    public void QueenAmysHelperBeeJoinsTheRun()
    {
        var phone = Support.NewPhone("MainMenu");
        CharacterState.Instance.SelectedCharacterKey = GarnoLin.Infinity.Utilities.SaveMechanics.CharacterKeys.QueenAmy;
        phone.Load("PLAY");
        phone.Wait(6f);
        // The helper bee must exist once the run has started and must have moved two seconds
        // later.
        var bee = Object.FindObjectOfType<QueenAmySmallBeeAi>();
        Assert.NotNull(bee);
        var start = bee.transform.position;
        phone.Wait(2f);
        Assert.NotEqual(start, bee.transform.position);
        Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
    }

    /// <summary>
    /// Waits only one second after loading, unlike Run, before the weapon checks begin.
    /// </summary>
    private static Phone RunAs(string hero)
    {
        var phone = Support.NewPhone("MainMenu");
        CharacterState.Instance.SelectedCharacterKey = hero;
        phone.Load("PLAY");
        phone.Wait(1f);
        return phone;
    }

    /// <summary>The angles (degrees, left positive) the hero's bullets fly at, as fired over the seconds given.</summary>
    private static List<float> ShotAngles(Phone phone, float seconds)
    {
        var angles = new List<float>();
        var seen = new HashSet<Bullet>();
        // Samples seconds times 60 frames, so 4 seconds gives 240 frames.
        for (int i = 0; i < seconds * 60; i++)
        {
            // Turns the shield on again every frame so the hero survives while the sampling runs.
            PlayerController.Instance.ActivateShield();
            phone.Frame();
            // HashSet.Add is true only the first time a bullet is seen, so each shot is recorded
            // once. The angle is atan2 of minus x and y of the up vector: an up vector of (-0.5,
            // 0.866) gives +30, a lean to the left.
            foreach (var b in Object.FindObjectsOfType<Bullet>().Where(b => b.bulletOwner == Bullet.BulletOwner.Player && seen.Add(b)))
                angles.Add(Mathf.Atan2(-b.transform.up.x, b.transform.up.y) * Mathf.Rad2Deg);
            // Drops bullets that have gone inactive, so a pooled bullet fired again counts as a
            // new shot.
            seen.RemoveWhere(b => !b.gameObject.activeSelf);
        }
        return angles;
    }

    [Fact]
    public void AntonisRotatingGunTurnsAtRandomAndShootsAcrossItsRange()
    {
        var phone = RunAs(CharacterKeys.Antoni);
        var gun = Object.FindObjectOfType<AntoniRotatingGun>();
        // The weapon hangs under the rotating part, so it turns with that part.
        Assert.Same(gun.RotatingObject.transform, PlayerController.Instance.Weapon.transform.parent);
        var turns = new HashSet<float>();
        // Ten frames must give more than five distinct turns, each between 30 degrees and
        // FreeAngleRange, with 0.1 of slack.
        for (int i = 0; i < 10; i++) { phone.Frame(); turns.Add(gun.RotatingObject.transform.localEulerAngles.z); }
        Assert.True(turns.Count > 5 && turns.All(a => a >= 29.9f && a <= gun.FreeAngleRange + 0.1f), string.Join(", ", turns));

        var angles = ShotAngles(phone, 4f);
        // Shots must lean more than 5 degrees both ways and stay within 60 degrees plus
        // spreadAngle times bulletCount.
        float spread = PlayerController.Instance.Weapon.spreadAngle * PlayerController.Instance.Weapon.bulletCount;
        Assert.Contains(angles, a => a > 5f);
        Assert.Contains(angles, a => a < -5f);
        Assert.All(angles, a => Assert.InRange(a, -60f - spread, 60f + spread));

        // A hit leaves a spark in the hero's spark colour, which ends with its animation.
        var bullet = BulletPoolManager.instance.GetUsableBullet(WeaponSystem.BulletOption.Normal1);
        bullet.SetActive(true);
        bullet.GetComponent<Bullet>().Fire(Vector3.up, 0f, Bullet.BulletOwner.Player);
        bullet.GetComponent<Bullet>().OnHit();
        phone.Frame();
        var spark = Object.FindObjectOfType<SparkDestruct>();
        Assert.Equal(PlayerController.Instance.SparkColor, spark.GetComponent<tk2dSprite>().color);
        phone.Wait(0.5f);
        Assert.False(spark.gameObject.activeSelf);
        Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
    }

    [Fact]
    public void DorvodorsGunAimsAtItsTargetSweepingToAndFro()
    {
        var phone = RunAs(CharacterKeys.Dorvodor);
        var target = Object.FindObjectOfType<DorvodorGunTarget>();
        // The weapon's target hangs under the gun target object, so that object steers the aim.
        Assert.Same(target.transform, PlayerController.Instance.Weapon.target.parent);

        // From 30 degrees left it turns right through its range, then back.
        var angles = ShotAngles(phone, 4f);
        Assert.Contains(angles, a => a > 20f);
        Assert.Contains(angles, a => a < -20f);
        // The bounds widen the 31-degree sweep by 32 degrees on each side.
        Assert.All(angles, a => Assert.InRange(a, -31f - 8f * 4, 31f + 8f * 4));
        Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
    }

    [Fact]
    public void ABombAtBombLevelZeroExplodesWithTheFirstLevelsDamage()
    {
        // At level 0 the explosion uses the first table entry, and the only bomb is spent.
        var phone = Run(bombs: 1, bombLevel: 0);
        phone.Tap("BombButton");
        Assert.Equal(0, CharacterState.Instance.BombCount);
        Assert.Equal(PlayerController.Instance.bombDamageLevels[0], Object.FindObjectOfType<Explosion>().Damage);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AResetClearsThePowerUpsOnlyWhenItNamesThem()
    {
        var phone = Run(bombs: 0);
        var manager = Object.FindObjectOfType<PowerupManager>();
        typeof(PowerupManager).GetMethod("Spawn", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(manager, new object[] { manager.ShieldPowerup.Id, PlayerController.Instance.transform.position + new Vector3(4f, 6f, 0f) });
        phone.Wait(0.1f);
        // A reset that names only Enemy and Coin leaves the power-up alone. A reset that names
        // PowerUp clears it.
        MessageBus.Instance.PublishMessage(new GameResetMessage(GameResetMessage.Systems.Enemy | GameResetMessage.Systems.Coin));
        Assert.Single(Object.FindObjectsOfType<Powerup>());
        MessageBus.Instance.PublishMessage(new GameResetMessage(GameResetMessage.Systems.Path | GameResetMessage.Systems.PowerUp));
        Assert.Empty(Object.FindObjectsOfType<Powerup>());
    }

    [Fact]
    public void ASecondRunInOneSessionHasItsOwnPoolsAndPowerUps()
    {
        var phone = Run(bombs: 0);
        // Returns to the menu and starts PLAY again in the same session.
        phone.Load("MainMenu");
        phone.Load("PLAY");
        phone.Wait(6f);
        // Every PowerupController from the kills must belong to the second run's manager. Twenty
        // more seconds then give errors time to surface.
        for (int i = 0; i < 5; i++) KillBugAt(PlayerController.Instance.transform.position + Vector3.up * 3f);
        var manager = Object.FindObjectOfType<PowerupManager>();
        Assert.All(Object.FindObjectsOfType<PowerupController>(), p => Assert.Same(manager, p.Owner));
        phone.Wait(20f);
        Assert.Empty(Engine.Errors);
    }
}
