/*
 * Tests of GameManager's states, panels, time scale, money, stars, restarts, level choice, timed
 * ads and camera limits, each on a freshly started Game scene reached through the Manager
 * property. Ads show up only as logged "Ad placement: ..." lines, which Game.Logged counts. Saved
 * values are read back through PlayerPrefs or after reloading the scene with Engine.Load and one
 * frame.
 */
using LANRIDOR;
using UnityEngine;
using Xunit;

public class GameManagerTests
{
    static GameManager Manager => GameManager.Instance;

    /// <summary>
    /// Each state has a panel object named after it, so Pause looks up PausePanel.
    /// </summary>
    static bool Panel(GameManager.GameState state) => Game.Obj(state + "Panel").activeSelf;

    [Fact]
    public void TheGameStartsWithoutTheLoadingAndDebugPanels()
    {
        Game.Start();
        Assert.Equal(GameManager.GameState.Game, Manager.state);
        Assert.False(Game.Obj("Loading").activeSelf);
        Assert.Null(GameObject.Find("Debug"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheTutorialShowsOnTheFirstRunOnly()
    {
        Game.Start(tutorialShown: false);
        Assert.Equal(GameManager.GameState.Tutorial, Manager.state);
        Assert.True(Panel(GameManager.GameState.Tutorial));
        Assert.Equal(0f, Time.timeScale);
        Manager.ExitTutorial();
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Panel(GameManager.GameState.Game));
        // Reloading shows that leaving the tutorial is remembered: the scene now opens straight in
        // the Game state.
        Engine.Load("Game");
        Engine.Frames(1);
        Assert.Equal(GameManager.GameState.Game, Manager.state);
    }

    [Fact]
    public void PauseShopAndMapSwitchPanelsTimeAndCameras()
    {
        Game.Start();
        Manager.ButtonPause(true);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Panel(GameManager.GameState.Pause));
        Assert.False(Panel(GameManager.GameState.Game));
        Assert.Equal(1, Game.Logged("Ad placement: pause"));
        Manager.ButtonPause(false);
        Assert.Equal(1f, Time.timeScale);

        Manager.ButtonShop(true);
        Assert.True(Panel(GameManager.GameState.Shop));
        Assert.False(Manager.cameraMain.gameObject.activeSelf);
        Assert.True(Manager.otherCamera.gameObject.activeSelf);
        // In the shop the main camera is off and the backdrop image shows the main screen's render
        // texture instead.
        Assert.Equal(Manager.mainScreenRenderTexture, Manager.backgroundCamImage.texture);
        Assert.True(Manager.backgroundCamImage.gameObject.activeSelf);
        Manager.ButtonShop(false);
        Assert.True(Manager.cameraMain.gameObject.activeSelf);
        Assert.False(Manager.backgroundCamImage.gameObject.activeSelf);

        Manager.ButtonMap(true);
        Assert.Equal(GameManager.GameState.Map, Manager.state);
        Assert.Equal(0f, Time.timeScale);
        Manager.ButtonMap(false);
        Assert.Equal(GameManager.GameState.Game, Manager.state);
    }

    [Fact]
    public void MoneyIsBoughtWithAddedAndRewardedAndKept()
    {
        Game.Start();
        // With too little money the purchase fails and the no-money panel opens. After adding 100
        // and spending 60, the two Reward calls must bring the balance to 140, which survives a
        // reload.
        Assert.False(Manager.Buy(50));
        Assert.True(Manager.noMoneyPanel.activeSelf);
        Manager.AddMoney(100);
        Assert.True(Manager.Buy(60));
        Manager.Reward();
        Manager.Reward(0);
        Assert.Equal(140, Manager.scores);
        Assert.Equal("140", UIController.Instance.moneyText.text);
        Engine.Load("Game");
        Engine.Frames(1);
        Assert.Equal(140, Manager.scores);
        Assert.Equal("140", UIController.Instance.moneyText.text);
    }

    [Fact]
    public void AWinSavesTheBestStarsOfTheCurrentLevel()
    {
        Game.Start();
        PlayerPrefs.SetInt("currentLevel", 2);
        // 250 points on level 2 earn two stars, and 300 later raises the record to three. A
        // 0-point win does not lower it.
        Manager.ScoresOnCurrentLevel = 250;
        Manager.Win();
        Assert.Equal(GameManager.GameState.Win, Manager.state);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(new[] { true, true, false }, System.Array.ConvertAll(Manager.starsEnabled, s => s.activeSelf));
        Assert.True(Manager.starsDisabled[2].activeSelf);
        Assert.Equal(2, PlayerPrefs.GetInt("levelStars2"));
        Manager.Reward(0);
        Assert.Equal(250, PlayerPrefs.GetInt("scores"));
        Manager.ScoresOnCurrentLevel = 300;
        Manager.Win();
        Manager.ScoresOnCurrentLevel = 0;
        Manager.Win();
        Assert.Equal(3, PlayerPrefs.GetInt("levelStars2"));
        Assert.Equal(0, PlayerPrefs.GetInt("levelStars0"));
    }

    [Fact]
    public void RestartClearsProgressAndReloadsWithTheWinAd()
    {
        Game.Start();
        PlayerPrefs.SetInt("childsCount", 2);
        Mission.Progress(TaskType.KillBoss, 1);
        Engine.Load("Game");
        Engine.Frames(1);
        Assert.Equal(1, MissionManager.Instance.missions[2].progress);
        GameManager old = Manager;
        Time.timeScale = 0;
        // The restart still runs with timeScale at 0. One frame later the old manager is
        // destroyed, time runs again, and the saved child count and KillBoss progress are cleared.
        // The win ad follows a frame after that.
        Manager.StartDelayedRestart();
        Engine.Frames(1);
        Assert.True(old == null);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, PlayerPrefs.GetInt("childsCount"));
        Assert.Equal(0, MissionManager.Instance.missions[2].progress);
        Engine.Frames(1);
        Assert.Equal(1, Game.Logged("Ad placement: win"));
        Assert.Equal(0, PlayerPrefs.GetInt("needToShowAds"));
    }

    [Fact]
    public void NextLevelStopsAtTheLastAndMainMenuLoadsTheMenu()
    {
        Game.Start();
        PlayerPrefs.SetInt("levelMax", 2);
        PlayerPrefs.SetInt("currentLevel", 1);
        // Two Next Level clicks from level 1 stop at levelMax, which is 2.
        Manager.ButtonNextLevel();
        Manager.ButtonNextLevel();
        Assert.Equal(2, PlayerPrefs.GetInt("currentLevel"));
        Manager.ButtonMainMenu();
        Engine.Frames(1);
        Assert.Equal(0, Application.loadedLevel);
        Assert.True(Game.Get<JumpAbility>("Player").inMenu);
        // In the menu scene no timed mission ad appears, even after 200 s.
        Game.Seconds(200);
        Assert.Equal(0, Game.Logged("Ad placement: missiontrigger1"));
    }

    [Fact]
    public void AnAdComesEvery150SecondsAfter10SecondsWithoutDamage()
    {
        Game.Start();
        // Traced: a hit at 145 s holds the ad back at 154 s. Two paused seconds reach 156 s, 11 s
        // after the hit, and the ad shows, so the test expects these clocks to run at timeScale 0.
        // At 296 s there is still one ad, and at 316 s a second, about 150 s after the first.
        Game.Seconds(145);
        Game.Get<Health>("Player").ApplyDamage(1, false);
        Game.Seconds(9);
        Assert.Equal(0, Game.Logged("Ad placement: missiontrigger1"));
        Time.timeScale = 0;
        Game.Seconds(2);
        Assert.Equal(1, Game.Logged("Ad placement: missiontrigger1"));
        Game.Seconds(140);
        Assert.Equal(1, Game.Logged("Ad placement: missiontrigger1"));
        Game.Seconds(20);
        Assert.Equal(2, Game.Logged("Ad placement: missiontrigger1"));
    }

    [Fact]
    public void TheCameraStaysWithinItsLimits()
    {
        Game.Start();
        Transform cam = Manager.cameraMain.transform;
        // Only x and z are limited: (100, 20, -100) is pulled back to (45, 20, -45), a position
        // inside the limits is kept, and the height stays 20 either way.
        cam.position = new Vector3(100, 20, -100);
        Engine.Frames(1);
        Assert.Equal(new Vector3(45, 20, -45), cam.position);
        cam.position = new Vector3(3, 20, 4);
        Engine.Frames(1);
        Assert.Equal(new Vector3(3, 20, 4), cam.position);
    }
}
