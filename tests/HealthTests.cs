/*
 * Tests of Health on the player and on bots, each on a fresh Game scene. They cover damage
 * flashes, death and resurrection, and how long a dead bot stays. They also check what a bot's
 * death does to saved counts and that attacks on the player can kill an ally.
 */
using LANRIDOR;
using UnityEngine;
using Xunit;

public class HealthTests
{
    [Fact]
    public void HitsFlashTheScreenAndTheKillingHitLosesTheGameUntilResurrection()
    {
        Game.Start();
        var health = Game.Get<Health>("Player");
        var wallMove = Game.Get<WallMoveAbility>("Player");
        var fader = UIController.Instance.damageFader;
        Assert.False(health.ApplyDamage(10, false));
        Assert.Equal(90f, health.Value);
        Assert.Equal(1f, fader.color.a);
        // The flash starts fully opaque, is between 0.6 and 0.7 after 0.1 s and is gone after 0.4
        // s. With age 4 selected, a hit does not flash at all.
        Game.Seconds(0.1f);
        Assert.InRange(fader.color.a, 0.6f, 0.7f);
        Game.Seconds(0.3f);
        Assert.Equal(0f, fader.color.a);
        health.age.selected = 4;
        health.ApplyDamage(10, false);
        Assert.Equal(0f, fader.color.a);

        Assert.True(health.ApplyDamage(200, false));
        Assert.Equal(0f, health.Value);
        // ApplyDamage returns true only for the killing hit: health stops at 0, and a hit on the
        // dead player returns false.
        Assert.False(health.ApplyDamage(10, false));
        Assert.Equal(GameManager.GameState.Lose, GameManager.Instance.state);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(1, Game.Logged("Ad placement: lose"));
        Assert.False(wallMove.active);
        Assert.True(Player.Instance.animator.GetBool("dead"));

        GameManager.Instance.Resurrect();
        Assert.Equal(100f, health.Value);
        Assert.True(wallMove.active);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(GameManager.GameState.Game, GameManager.Instance.state);
        Assert.False(Player.Instance.animator.GetBool("dead"));
    }

    [Fact]
    public void ADeadBotStaysFiftySecondsAndItsChildAndAllyCountsAreSaved()
    {
        Game.Start();
        PlayerPrefs.SetInt("childsCount", 2);
        PlayerPrefs.SetInt("alliesCount", 3);
        Engine.Load("Game");
        Engine.Frames(1);
        // With two children saved, the reload spawns a Cub clone. Its death lowers both the child
        // count and the ally count by one.
        var kid = Game.Get<Bot>("Cub(Clone)");
        Assert.True(kid.GetAbility<Health>().ApplyDamage(999, true));
        Assert.Equal(1, PlayerPrefs.GetInt("childsCount"));
        Assert.Equal(2, PlayerPrefs.GetInt("alliesCount"));
        Assert.DoesNotContain(kid.GetAbility<AllyAbility>(), Player.Instance.GetAbility<GetAllysAbility>().allies);
        Game.Seconds(49);
        Assert.True(kid != null);
        Game.Seconds(2);
        Assert.True(kid == null);
        Assert.DoesNotContain(kid, BotManager.Instance.bots);
    }

    [Fact]
    public void AnAttackOnThePlayerMayKillARandomAlly()
    {
        Game.Start();
        // Seeding Random makes the run repeatable. Up to 100 zero-damage attacks on the player
        // must kill the ghost ally.
        Random.InitState(1);
        var ghost = Game.Get<Health>("Ghost");
        for (int i = 0; i < 100 && ghost.Value > 0; i++)
            Game.Get<Health>("Player").ApplyDamage(0, true);
        Assert.Equal(0f, ghost.Value);
    }
}
