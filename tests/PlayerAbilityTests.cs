/*
 * Checks the player's jump, grab, super attack and wall move abilities through scripted play. Each
 * test calls Game.Start first and finds abilities and components by object name. It then drives
 * the scene with Act calls, simulated frames or seconds, trigger entries and collisions, and
 * asserts on ability flags, buttons, physics and saved state. Timed limits are bracketed by two
 * waits, one just short of the limit and one just past it.
 */
using LANRIDOR;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerAbilityTests
{
    /// <summary>
    /// Looked up by name on each use; tests pass it to Engine.Trigger to put an enemy or food
    /// within the player's reach.
    /// </summary>
    static GameObject Trigger => Game.Obj("Trigger");

    [Fact]
    public void AJumpLaunchesBlocksWalkingAndEndsOnContact()
    {
        Game.Start();
        var jump = Game.Get<JumpAbility>("Player");
        var wallMove = Game.Get<WallMoveAbility>("Player");
        GameObject button = Game.Obj("JumpButton");
        Assert.False(jump.active);
        Assert.True(button.activeSelf);

        // The jump starts inside Act itself: the button hides and wall move switches off before
        // any frame runs.
        jump.Act();
        Assert.True(jump.active);
        Assert.False(button.activeSelf);
        Assert.False(wallMove.active);
        // currentVector 30 degrees up from forward, currentSpeed 8.
        Vector3 launch = new Vector3(0, Mathf.Sin(30 * Mathf.Deg2Rad), Mathf.Cos(30 * Mathf.Deg2Rad)) * 8;
        // Unity's Vector3 == allows a small tolerance, so the world-space launch vector only has
        // to match the velocity approximately.
        Assert.True(Player.Instance.transform.TransformDirection(launch) == Player.Instance.rb.velocity);
        Engine.Frames(5);
        Assert.True(Player.Instance.transform.position.z > 0.5f);

        // The contact normal points back along -z, as from a wall ahead; the hit ends the jump,
        // hands over to wall move and shows the button again.
        Engine.Collide(Player.Instance.gameObject, Game.Obj("Wall"), new Vector3(0, 0, -1));
        Assert.False(jump.active);
        Assert.True(wallMove.active);
        Assert.True(button.activeSelf);
        Assert.DoesNotContain(jump, Player.Instance.collisionCheckers);
    }

    [Fact]
    public void AJumpEndsAfterItsTimeOrWhenEnduranceRunsOut()
    {
        Game.Start();
        var jump = Game.Get<JumpAbility>("Player");
        jump.Act();
        // Still jumping at 2.9 s and over by 3.1 s, so the jump's time limit lies between the two.
        Game.Seconds(2.9f);
        Assert.True(jump.active);
        Game.Seconds(0.2f);
        Assert.False(jump.active);

        var endurance = Game.Get<Endurance>("Player");
        // Half a point of endurance is gone within three frames, and running dry ends the jump
        // early.
        endurance.Value = 0.5f;
        jump.Act();
        Engine.Frames(3);
        Assert.False(jump.active);
        Assert.Equal(0f, endurance.Value);
        // The wall climb is dropped: the animal falls.
        Assert.True(Player.Instance.rb.useGravity);
    }

    /// <summary>
    /// Each row gives the enemy, the score for killing it and the expected progress of the first
    /// three missions; the bear counts toward both predators and bosses.
    /// </summary>
    [Theory]
    [InlineData("Deer", 25, 1, 0, 0)]
    [InlineData("Wolf", 50, 0, 1, 0)]
    [InlineData("Bear", 100, 0, 1, 1)]
    public void AJumpHitsTheEnemyInReachAndRewardsTheKill(string enemy, int reward, int peaceful, int predators, int bosses)
    {
        Game.Start();
        var health = Game.Get<Health>(enemy);
        Engine.Trigger(Trigger, Game.Obj(enemy), true);
        Game.Get<JumpAbility>("Player").Act();
        Engine.Frames(1);
        // Level 0: 0.02 * 250 = 5, times damageMultiplier 10.
        Assert.Equal(System.Math.Max(0, health.maxValue - 50), health.Value);
        Assert.True(Game.Obj("EnemyHealth").activeSelf);
        // Ten more frames finish the kill, which pays the reward and advances the missions.
        Engine.Frames(10);
        Assert.Equal(0f, health.Value);
        Assert.Equal(reward, GameManager.Instance.scores);
        var missions = MissionManager.Instance.missions;
        Assert.Equal(new[] { peaceful, predators, bosses }, new[] { missions[0].progress, missions[1].progress, missions[2].progress });
    }

    [Fact]
    public void GrabCarriesFoodThatFitsAndReleasesIt()
    {
        Game.Start();
        var grab = Game.Get<GrabAbility>("Player");
        var attack = Game.Get<AttackAbility>("Player");
        GameObject berry = Game.Obj("Berry"), melon = Game.Obj("Melon"), button = Game.Obj("GrabButton");
        // The melon does not fit: the grab button stays hidden and Act leaves it unparented.
        Engine.Trigger(Trigger, melon, true);
        Engine.Frames(1);
        Assert.False(button.activeSelf);
        grab.Act();
        Assert.Null(melon.transform.parent);

        Engine.Trigger(Trigger, berry, true);
        Engine.Frames(1);
        Assert.True(button.activeSelf);
        // While carried, the berry hangs from the mouth with a trigger collider, and attack is
        // disabled.
        grab.Act();
        Assert.Equal(grab.mouth, berry.transform.parent);
        Assert.True(berry.GetComponent<Collider>().isTrigger);
        Assert.False(attack.active);
        Assert.Equal("release", grab.buttonImage.sprite.name);

        // Releasing takes a frame to restore the parent, collider, attack and button sprite.
        grab.Act();
        Engine.Frames(1);
        Assert.Null(berry.transform.parent);
        Assert.False(berry.GetComponent<Collider>().isTrigger);
        Assert.True(attack.active);
        Assert.Equal("grab", grab.buttonImage.sprite.name);

        // An animal without a MakeChildAbility carries food too.
        Object.Destroy(Game.Get<MakeChildAbility>("Player").gameObject);
        Engine.Frames(1);
        var other = Object.Instantiate(Player.Instance.gameObject).GetComponentInChildren<GrabAbility>();
        Engine.Trigger(other.triggerCollider.gameObject, berry, false);
        Engine.Trigger(other.triggerCollider.gameObject, berry, true);
        other.Act();
        Engine.Frames(1);
        Assert.Equal(other.mouth, berry.transform.parent);
    }

    [Fact]
    public void FoodCarriedToAChildFeedsItAndBringsAnotherChildThatStays()
    {
        Game.Start();
        var grab = Game.Get<GrabAbility>("Player");
        GameObject berry = Game.Obj("Berry");
        Engine.Trigger(Trigger, Game.Obj("Kid"), true);
        Engine.Trigger(Trigger, berry, true);
        grab.Act();
        Engine.Frames(1);
        Assert.Equal("feed", grab.buttonImage.sprite.name);
        // Feeding sends the berry far below the level, saves one child and spawns a cub linked to
        // the player as child, ally, same side and follow target.
        grab.Act();
        Assert.True(berry.transform.position.y < -9000);
        Assert.Equal(1, PlayerPrefs.GetInt("childsCount"));
        var child = Game.Get<Bot>("Cub(Clone)");
        Assert.Equal(Player.Instance.GetAbility<MakeChildAbility>(), child.GetAbility<ChildAbility>().parent);
        Assert.Contains(child.GetAbility<AllyAbility>(), Player.Instance.GetAbility<GetAllysAbility>().allies);
        Assert.Equal(Player.Instance.side, child.side);
        Assert.Equal(Player.Instance.transform, child.GetAbility<PathFindAbility>().target);

        // The cub is present again after the scene reloads.
        Engine.Load("Game");
        Engine.Frames(1);
        Assert.NotNull(Game.Get<Bot>("Cub(Clone)"));
    }

    [Fact]
    public void TheSuperAttackCostsEnduranceHitsByLevelAndCoolsDown()
    {
        Game.Start();
        var superAttack = Game.Get<SuperAttackAbility>("Player");
        var endurance = Game.Get<Endurance>("Player");
        var wolf = Game.Get<Health>("Wolf");
        Button button = Game.Get<Button>("SuperAttackButton");
        Engine.Frames(1);
        Assert.True(button.gameObject.activeSelf);
        Engine.Trigger(Trigger, Game.Obj("Wolf"), true);

        // At level 2 with 30 endurance the strike costs 25, leaving 5, and takes the wolf to 55,
        // which its health bar shows as 0.55.
        superAttack.level = 2;
        endurance.Value = 30;
        superAttack.Act();
        Assert.Equal(5f, endurance.Value);
        Assert.Equal(55f, wolf.Value);
        Assert.Equal(0.55f, Game.Get<StatBar>("EnemyHealth").fillAmount, 3);
        Assert.False(button.interactable);
        // A second use during cooldown does nothing; the button returns between 9.9 and 10.1
        // seconds.
        superAttack.Act();
        Assert.Equal(55f, wolf.Value);
        Game.Seconds(9.9f);
        Assert.False(button.interactable);
        Game.Seconds(0.2f);
        Assert.True(button.interactable);

        // Registering the button as a deactivator of the plain attack hides it within two frames.
        Game.Get<AttackAbility>("Player").AddDeactivator(button);
        Engine.Frames(2);
        Assert.False(button.gameObject.activeSelf);
    }

    [Fact]
    public void WallMoveTurnsOntoAWallAndFallsOffUntilTheNextContact()
    {
        Game.Start();
        var wallMove = Game.Get<WallMoveAbility>("Player");
        Transform player = Player.Instance.transform;
        // Starting at z 8.8 and walking forward, the player turns onto the wall within half a
        // second, so its up vector points toward -z.
        player.position = new Vector3(0, 1, 8.8f);
        wallMove.moveDirection = Vector3.forward;
        Game.Seconds(0.5f);
        Assert.True(player.up.z < -0.5f);
        Assert.True(Game.Obj("FallButton").activeSelf);

        // Falling off restores gravity and world up and hides the fall button until the next wall
        // contact turns gravity off again.
        wallMove.FallOff();
        Engine.Frames(2);
        Assert.True(Player.Instance.rb.useGravity);
        Assert.Equal(Vector3.up, player.up);
        Assert.False(Game.Obj("FallButton").activeSelf);
        Engine.Collide(player.gameObject, Game.Obj("Wall"), new Vector3(0, 0, -1));
        Assert.False(Player.Instance.rb.useGravity);
    }
}
