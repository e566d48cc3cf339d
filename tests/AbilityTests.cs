/*
 * Tests of the passive ability loop and of deactivator keys, each on a freshly started Game scene.
 * Counter subclasses PassiveAbility only to count its Act and OnDeactivate calls. Loop hangs one
 * under the Player, fills in its schedule fields and runs the two setup calls in order, so that
 * engine frames can drive it.
 */
using UnityEngine;
using Xunit;

public class AbilityTests
{
    class Counter : PassiveAbility
    {
        public int acts, deactivations;
        public override void Act() => acts++;
        protected override void OnDeactivate() { base.OnDeactivate(); deactivations++; }
    }

    // Set up the way Animal.Awake sets up its abilities.
    static Counter Loop(PassiveAbility.RefreshType type, float refreshTime = 0)
    {
        var counter = new GameObject("Counter").AddComponent<Counter>();
        counter.transform.SetParent(Game.Obj("Player").transform);
        counter.type = type;
        counter.refreshTime = refreshTime;
        counter.animal = Player.Instance;
        counter.AbilityAwake();
        counter.AbilityStart();
        return counter;
    }

    [Fact]
    public void DeactivatorKeysSwitchTheAbilityAndItsObject()
    {
        Game.Start();
        var eat = Game.Get<EatAbility>("Player");
        GameObject a = Game.Obj("Berry"), b = Game.Obj("Melon");
        // Berry is added twice, yet one removal of it is enough and the second removal returns
        // false, so a key counts once however often it is added.
        eat.AddDeactivator(a);
        eat.AddDeactivator(a);
        eat.AddDeactivator(b);
        Assert.False(eat.active);
        Assert.False(eat.gameObject.activeSelf);
        Assert.True(eat.RemoveDeactivator(a));
        Assert.False(eat.RemoveDeactivator(a));
        Assert.False(eat.active);
        Assert.True(eat.RemoveDeactivator(b));
        Assert.True(eat.active);
        Assert.True(eat.gameObject.activeSelf);
    }

    /// <summary>
    /// With refreshTime 0.1 s and 0.02 s frames, ten frames give ten Update acts, ten FixedUpdate
    /// acts or two TimedDelay acts. The paused column expects only Update to keep acting while
    /// timeScale is 0.
    /// </summary>
    [Theory]
    [InlineData(PassiveAbility.RefreshType.Update, 10, 5)]
    [InlineData(PassiveAbility.RefreshType.FixedUpdate, 10, 0)]
    [InlineData(PassiveAbility.RefreshType.TimedDelay, 2, 0)]
    [InlineData(PassiveAbility.RefreshType.None, 0, 0)]
    public void TheLoopActsOnItsSchedule(PassiveAbility.RefreshType type, int acts, int pausedActs)
    {
        Game.Start();
        Counter counter = Loop(type, 0.1f);
        Assert.Equal(0, counter.acts);
        Engine.Frames(10);
        Assert.Equal(acts, counter.acts);
        Time.timeScale = 0;
        Engine.Frames(5);
        Assert.Equal(acts + pausedActs, counter.acts);
    }

    [Fact]
    public void DelayHoldsTheNextActAndDeactivationEndsTheLoop()
    {
        Game.Start();
        Counter counter = Loop(PassiveAbility.RefreshType.Update);
        counter.delay = 0.5f;
        Game.Seconds(0.2f);
        counter.delay += 0.3f;
        Game.Seconds(0.4f);
        // One act after the first wait; the part added during it is kept for another wait.
        Assert.Equal(1, counter.acts);
        Assert.Equal(0.3f, counter.delay, 3);
        Game.Seconds(0.4f);
        Assert.Equal(0f, counter.delay);
        Assert.InRange(counter.acts, 5, 10);
        Assert.Equal(Engine.FrameTime, counter.refreshTime, 4);

        // A negative delay is set back to zero and does not hold back the next act.
        counter.delay = -1;
        int before = counter.acts;
        Engine.Frames(1);
        Assert.Equal(0f, counter.delay);
        Assert.Equal(before + 1, counter.acts);

        // An ability passed as its own deactivator still counts: OnDeactivate runs once and the
        // loop acts no more.
        counter.AddDeactivator(counter);
        Assert.Equal(1, counter.deactivations);
        before = counter.acts;
        Engine.Frames(10);
        Assert.Equal(before, counter.acts);
    }
}
