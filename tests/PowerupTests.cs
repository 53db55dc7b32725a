// J7: power-ups, coins and the bomb in a run from the host's PLAY scene; the rules they rest on.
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
using UnityEngine;
using Xunit;

public class PowerupTests
{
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
        var kind = type == Powerup.Type.WeaponPowerup ? manager.WeaponPowerup : type == Powerup.Type.MagnetPowerup ? manager.MagnetPowerup : manager.ShieldPowerup;
        typeof(PowerupManager).GetMethod("Spawn", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(manager, new object[] { kind.Id, PlayerController.Instance.transform.position });
    }

    private static void KillBugAt(Vector3 position)
    {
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

        SpawnAtPlayer(Powerup.Type.WeaponPowerup);
        phone.Wait(0.1f);
        Assert.Equal(level + 1, player.CurrentUpgradeLevel);
        Assert.True(GameObject.Find("Lightning") != null);
        SpawnAtPlayer(Powerup.Type.ShieldPowerup);
        phone.Wait(0.1f);
        Assert.True(player.IsShieldOn);
        Assert.Empty(Object.FindObjectsOfType<Powerup>());

        KillBugAt(player.transform.position + Vector3.up * 0.2f);
        phone.Wait(0.5f);
        Assert.Equal(1, GameManager.Instance.CoinsCollected);
        Assert.Empty(Object.FindObjectsOfType<Coin>());

        phone.Tap("BombButton");
        Assert.Equal(1, CharacterState.Instance.BombCount);
        Assert.Equal("1", GameObject.Find("BombCount").GetComponent<tk2dTextMesh>().text);
        Assert.NotNull(Object.FindObjectOfType<Explosion>());
        phone.Wait(1f);
        Assert.Null(Object.FindObjectOfType<Explosion>());
        Assert.True(Object.FindObjectOfType<BombButton>().IsPressable);
        Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
    }

    [Fact]
    public void NoBombIsSpentWithoutBombsAndTheDamageFollowsTheBombLevelUpToTheLast()
    {
        Run(bombs: 0).Tap("BombButton");
        Assert.Null(Object.FindObjectOfType<Explosion>());

        var phone = Run(bombs: 1, bombLevel: 99);
        phone.Tap("BombButton");
        var levels = PlayerController.Instance.bombDamageLevels;
        Assert.Equal(levels[levels.Length - 1], Object.FindObjectOfType<Explosion>().Damage);
        phone.Tap("BombButton");
        Assert.Equal(0, CharacterState.Instance.BombCount);
    }

    [Fact]
    public void TheMagnetDrawsCoinsToTheHeroUntilItWearsOff()
    {
        var phone = Run(bombs: 0);
        var drops = Object.FindObjectOfType<PowerupManager>();
        drops.WeaponUpgradeSpawnProbablility = drops.MagnetSpawnProbablility = drops.ShieldSpawnProbablility = 0f;
        SpawnAtPlayer(Powerup.Type.MagnetPowerup);
        phone.Wait(0.1f);
        var aside = PlayerController.Instance.transform.position + new Vector3(3f, 2f, 0f);
        KillBugAt(aside);
        var drawn = Object.FindObjectsOfType<Coin>().Last();
        phone.Wait(0.2f);
        Assert.True(drawn.transform.position.x < aside.x);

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
        var bee = Object.FindObjectOfType<QueenAmySmallBeeAi>();
        Assert.NotNull(bee);
        var start = bee.transform.position;
        phone.Wait(2f);
        Assert.NotEqual(start, bee.transform.position);
        Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
    }
}
