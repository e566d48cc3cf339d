/*
 * Tests of bot walking, map marks and the ghost ally, run on the Game scene's Wolf, Kid, Bear,
 * Deer and Ghost. Distance compares positions after XZ against Vector3.zero. MarkColor reads a
 * mark through material, which in the stub gives each renderer its own copy.
 */
using System.Linq;
using LANRIDOR;
using UnityEngine;
using Xunit;

public class BotTests
{
    static float Distance(Component a, Component b) => (a.transform.position - b.transform.position).XZ(Vector3.zero).magnitude;

    static Color MarkColor(Animal animal) => animal.mapMark.GetComponentInChildren<Renderer>().material.color;

    [Fact]
    public void ABotWalksToItsTargetAndStops()
    {
        Game.Start();
        var wolf = Game.Get<Bot>("Wolf");
        var path = wolf.GetAbility<PathFindAbility>();
        float start = Distance(wolf, Player.Instance);
        Game.Seconds(2);
        // After 2 s the wolf must be more than 2 units nearer. After 10 more seconds it has
        // arrived, has a zero move direction and stays put for another second.
        Assert.True(Distance(wolf, Player.Instance) < start - 2);
        Game.Seconds(10);
        Assert.True(path.TargetReached);
        Assert.Equal(Vector3.zero, path.moveDirection);
        Vector3 stopped = wolf.transform.position;
        Game.Seconds(1);
        Assert.Equal(stopped, wolf.transform.position);
        // mustLookOnTarget: the wolf faces the player.
        Assert.True(Vector3.Angle(wolf.transform.forward, (Player.Instance.transform.position - wolf.transform.position).XZ(Vector3.zero)) < 1);
    }

    [Fact]
    public void AlliesAndBossesGetColouredMapMarksAndDestroyedBotsLeaveBotManager()
    {
        Game.Start();
        Bot kid = Game.Get<Bot>("Kid"), bear = Game.Get<Bot>("Bear"), deer = Game.Get<Bot>("Deer");
        Assert.Equal(Color.green, MarkColor(kid));
        Assert.Equal(kid.transform.position + 10 * Vector3.up, kid.mapMark.transform.position);
        Assert.Equal(Color.red, MarkColor(bear));
        Assert.Equal(GameManager.Instance.mapMarksContainer, bear.mapMark.transform.parent);
        Assert.True(deer.mapMark == null);
        Assert.True(Game.Get<Bot>("Ghost").mapMark == null);
        // The prefab's shared material stays white, so colouring one bot's mark must not reach the
        // prefab.
        Assert.Equal(Color.white, Game.Get<GamePrefabs>("GamePrefabs").mapMark.GetComponentInChildren<Renderer>(true).sharedMaterial.color);

        // An ally that is no child is marked yellow.
        Object.Destroy(kid.GetAbility<ChildAbility>().gameObject);
        // A frame passes before the copy is made, so the copy lacks ChildAbility and gets the
        // yellow ally mark.
        Engine.Frames(1);
        Bot ally = Object.Instantiate(kid);
        Engine.Frames(1);
        Assert.Equal(Color.yellow, MarkColor(ally));

        GameObject bearMark = bear.mapMark;
        Assert.Contains(bear, BotManager.Instance.bots);
        Object.Destroy(bear.gameObject);
        Engine.Frames(1);
        Assert.DoesNotContain(bear, BotManager.Instance.bots);
        // The bear's mark goes with it. == null is used because a destroyed Unity object compares
        // equal to null without being a null reference.
        Assert.True(bearMark == null);
    }

    [Fact]
    public void TheGhostAllyFollowsThePlayerAndStopsWithinOneUnit()
    {
        Game.Start();
        var ghost = Game.Get<GhostAlly>("Ghost");
        var wallMove = ghost.GetAbility<WallMoveAbility>();
        Assert.Contains(ghost.GetAbility<AllyAbility>(), Player.Instance.GetAbility<GetAllysAbility>().allies);
        Assert.Equal(1f, wallMove.speedMultiplyer);
        Assert.True(ghost.kostil.activeSelf);
        float start = Distance(ghost, Player.Instance);
        Game.Seconds(1);
        Assert.True(Distance(ghost, Player.Instance) < start - 1);

        // Half a unit from the player, with age 2 selected, the ghost stops: after one frame its
        // wall movement speed is 0 and kostil is hidden.
        ghost.transform.position = Player.Instance.transform.position + new Vector3(0.5f, 0, 0);
        Player.Instance.GetAbility<AgeAbility>().selected = 2;
        Engine.Frames(1);
        Assert.Equal(0f, wallMove.speedMultiplyer);
        Assert.False(ghost.kostil.activeSelf);
    }
}
