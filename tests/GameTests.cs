/*
 * Drives the example through Host.Do as a player would, with one xUnit test per behaviour. Each
 * test checks scene objects, Constants, PlayerPrefs and the lines printed by the ad, analytics and
 * scene-load code. xUnit makes a new instance per test, whose constructor captures console output
 * and clears the saved prefs; Host.Start then rebuilds MainMenu. Waits are in scaled seconds
 * counted from the end of the previous command. Every command advances frames, so assertions see
 * the state after the scripts have reacted.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scripts share static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example afresh and drives the scenes with the typed commands.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// Collects everything printed during one test, which Count searches.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public GameTests()
    {
        Console.SetOut(output);
        // PlayerPrefs is static and would otherwise carry one test's progress into the next.
        PlayerPrefs.DeleteAll();
    }

    public void Dispose()
    {
        // Restores the real console so later output isn't lost in this test's writer.
        Console.SetOut(console);
    }

    static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Host.Do(command);
        }
    }

    /// <summary>
    /// Saves the unlocked level first so that level selection allows the chosen level; 10 unlocks
    /// all of them. The three calls go through MainMenu and LevelSelection to Scene1, and each load
    /// takes effect in the frame its call runs.
    /// </summary>
    static void PlayLevel(int level, int unlocked = 10)
    {
        PlayerPrefs.SetInt(Constants.LastLevelUnLock, unlocked);
        Host.Start();
        Run("call MainMenu Play", "call LevelSelection LevelSelected " + level, "call LevelSelection Play");
    }

    /// <summary>
    /// False both for a missing object and for one hidden directly or through a parent.
    /// </summary>
    static bool Active(string name)
    {
        return GameObject.Find(name) != null;
    }

    static GameController Controller()
    {
        return GameObject.Find("GameController").GetComponent<GameController>();
    }

    static FPSPlayer Player()
    {
        // includeInactive finds the player even while its camera object is hidden in car levels.
        return Controller().FPS.transform.GetComponentInChildren<FPSPlayer>(true);
    }

    static T Get<T>(string name)
    {
        // Needs the object active, since Find skips hidden ones.
        return GameObject.Find(name).GetComponent<T>();
    }

    int Count(string line)
    {
        // Regex.Escape makes the brackets in lines like "[ad] banner" literal; the count covers
        // all output since the test began.
        return Regex.Matches(output.ToString(), Regex.Escape(line)).Count;
    }

    [Fact]
    public void MainMenuSeedsTheFirstLevelOnlyWhenNoProgressIsSaved()
    {
        // With no saved key, MainMenu seeds level 1 and shows one banner.
        Host.Start();
        Assert.Equal(1, PlayerPrefs.GetInt(Constants.LastLevelUnLock));
        Assert.Equal(1, Count("[ad] banner"));

        PlayerPrefs.SetInt(Constants.LastLevelUnLock, 4);
        Host.Start();
        Assert.Equal(4, PlayerPrefs.GetInt(Constants.LastLevelUnLock));
    }

    [Fact]
    public void MainMenuPlayShowsAnAdLogsAndLoadsLevelSelection()
    {
        Host.Start();
        Run("call MainMenu Play");
        Assert.Equal(1, Count("[ad] interstitial"));
        Assert.Equal(1, Count("[analytics] Play Clicked"));
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void EscapeOpensTheExitPromptNoClosesItYesQuits()
    {
        Host.Start();
        Run("key Escape");
        Assert.True(Active("ExitPopUp"));
        Run("call MainMenu No");
        Assert.False(Active("ExitPopUp"));
        Run("key Escape", "call MainMenu Yes");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void MoreAppsAndRateUsOpenTheStore()
    {
        Host.Start();
        Run("call MainMenu MoreApps", "call MainMenu RateUs");
        Assert.Equal(1, Count("OpenURL https://play.google.com/store/apps/developer?id="));
        Assert.Equal(1, Count("OpenURL market://details?id="));
    }

    [Fact]
    public void LevelSelectionUnlocksSavedLevelsAndPreselectsTheHighest()
    {
        PlayerPrefs.SetInt(Constants.LastLevelUnLock, 3);
        Host.Start();
        Run("call MainMenu Play");
        // Child 1 of each Level is its Lock, which is hidden for the unlocked levels 1 to 3 and
        // shown from level 4.
        Assert.False(GameObject.Find("Level3").transform.GetChild(1).gameObject.activeSelf);
        Assert.True(GameObject.Find("Level4").transform.GetChild(1).gameObject.activeSelf);
        Assert.Equal(3, Constants.level);
        Assert.True(Active("Hover3"));
        Assert.False(Active("Hover1"));
        Assert.False(Active("LoadingScreen"));
    }

    [Fact]
    public void PickingALevelAndPlayingLoadsIt()
    {
        PlayerPrefs.SetInt(Constants.LastLevelUnLock, 3);
        Host.Start();
        Run("call MainMenu Play", "call LevelSelection LevelSelected 2");
        Assert.True(Active("Hover2"));
        Assert.False(Active("Hover3"));
        Assert.Equal(2, Constants.level);
        // Reached as Canvas's first child because the loading screen is still hidden and Find
        // skips hidden objects.
        GameObject loading = GameObject.Find("Canvas").transform.GetChild(0).gameObject;
        Run("call LevelSelection Play");
        Assert.True(loading.activeSelf);
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void LevelSelectionBackLoadsTheMainMenu()
    {
        Host.Start();
        Run("call MainMenu Play", "call LevelSelection Back");
        Assert.Equal(0, Application.loadedLevel);
    }

    /// <summary>
    /// The columns are: level, player hit points, enemy target, objective prefix, player x, sniper
    /// clip and reserve bullets. The x values are Host's spawn points (100 to 400), or 0 where the
    /// player object stays at its start.
    /// </summary>
    [Theory]
    [InlineData(1, 500, 5, "Go and Chasing Down the Enemy Car in Time..", 0, 0, 0)]
    [InlineData(2, 600, 2, "Go and Chasing Down the Enemy Car and Kill Two Enemies..", 0, 0, 0)]
    [InlineData(3, 10, 2, "Stop the Drug Dealing", 100, 0, 0)]
    [InlineData(4, 10, 3, "Oh ! Kill these Enemies Car", 200, 0, 0)]
    [InlineData(5, 10, 1, "Using Sniper", 200, 3, 0)]
    [InlineData(6, 200, 6, "Choose your Gun", 300, 15, 10)]
    [InlineData(7, 300, 6, "Kil all Border Terrorist and Terrorist Vans ", 400, 15, 10)]
    [InlineData(8, 350, 5, "Destroy all Terrorist Vans", 400, 13, 6)]
    [InlineData(9, 350, 9, "Kil all Border Terrorist and Terrorist Vans ", 300, 20, 0)]
    [InlineData(10, 350, 13, "Kil all Border Terrorist and Terrorist Vans in time", 300, 15, 10)]
    public void EachLevelIsSetUp(int level, float hitPoints, int target, string objective, float x, int clip, int reserve)
    {
        PlayLevel(level);
        // Host and the engine print lines starting with Error when a script throws, so this
        // catches failures the other asserts might not.
        Assert.DoesNotContain("Error", output.ToString());
        Assert.StartsWith(objective, Controller().objectiveText.GetComponent<Text>().text);
        Assert.Equal(hitPoints, Player().hitPoints);
        Assert.Equal(target, Constants.numberOfEnemies);
        Assert.True(Active("PoliceCar" + level) && Active("Enemy" + level) && Active("Camera" + level));
        // Exactly one police car stays active, the one for this level.
        Assert.Single(Array.FindAll(Controller().policeCars, car => car.activeSelf));
        Assert.Equal(x, Controller().FPS.transform.position.x);
        WeaponBehavior sniper = Controller().Sniper.GetComponent<WeaponBehavior>();
        Assert.Equal(clip, sniper.bulletsPerClip);
        Assert.Equal(reserve, sniper.bulletsToReload);
        Assert.True(sniper.haveWeapon);
    }

    [Fact]
    public void IntroShowsTheObjectiveThenPutsTheCarLevelsInTheCar()
    {
        PlayLevel(1);
        // Times add up from the end of PlayLevel. The objective shows at 6 s and is gone by 9 s.
        // The timer is up by 10 s and the player is in the car by 12 s.
        Run("wait 6");
        Assert.True(Active("ObjectiveDialogue"));
        Run("wait 3");
        Assert.False(Active("ObjectiveDialogue"));
        Run("wait 1");
        Assert.True(Active("Timer"));
        Run("wait 2");
        Assert.True(Active("CarControls") && Active("Main Camera1") && Active("MinimapCamera"));
        Assert.False(Controller().FPS.activeSelf);
        Transform car = GameObject.FindWithTag("car").transform;
        // CarPart3 and CarPart4, children 2 and 3 of the car.
        Assert.Same(car.GetChild(2), Get<EVP.VehicleCameraController>("Main Camera1").target);
        Assert.Same(car.GetChild(3), Get<EVP.VehicleCameraController>("Main Camera1").targetFixedPosition);
        Slider health = Get<Slider>("HealthSlider");
        // 500 is level 1's hit points in the theory rows, so the slider's range follows the
        // player's health.
        Assert.Equal(500, health.maxValue);
        Assert.Equal(500, health.value);
    }

    [Fact]
    public void IntroPutsTheOtherLevelsOnFootTurnedRound()
    {
        PlayLevel(4);
        Run("wait 12");
        Assert.True(Active("FPS Main 1 Camera") && Active("PlayerControls") && Active("Crosshair(Clone)") && Active("MinimapCamera"));
        Assert.False(Active("CarControls") || Active("Main Camera1"));
        // A half turn about y gives y = sin(90°) = 1 and w = cos(90°) ≈ 0. Three decimals absorb
        // float rounding, and the absolute value accepts either sign.
        Assert.Equal(1, Math.Abs(Controller().FPS.transform.rotation.y), 3);
        Assert.Equal(10, Get<Slider>("HealthSlider").maxValue);
    }

    [Fact]
    public void WinningTheHighestLevelUnlocksTheNextAndFreezesTime()
    {
        PlayLevel(1, 1);
        // Level 1's target is 5 kills, and the dialog shows only two seconds later.
        Run("wait 12", "kill 5");
        Assert.Equal(1, Count("[ad] video"));
        Assert.Equal(1, Count("[analytics] Level Completed"));
        Assert.False(Active("GameCompleteDialogue"));
        Run("wait 2");
        Assert.True(Active("GameCompleteDialogue"));
        // The unlocked level goes from 1 to 2 because the won level was the highest unlocked.
        Assert.Equal(2, PlayerPrefs.GetInt(Constants.LastLevelUnLock));
        Assert.Equal(0, Time.timeScale);
        Run("wait 2");
        // Further frames don't log the win again.
        Assert.Equal(1, Count("[analytics] Level Completed"));
    }

    [Fact]
    public void WinningAnOlderLevelKeepsProgress()
    {
        PlayLevel(1, 3);
        Run("wait 12", "kill 5", "wait 2");
        Assert.True(Active("GameCompleteDialogue"));
        // Winning level 1 with 3 unlocked leaves the saved value at 3.
        Assert.Equal(3, PlayerPrefs.GetInt(Constants.LastLevelUnLock));
    }

    [Fact]
    public void KillsPastTheTargetStillWin()
    {
        PlayLevel(1, 1);
        Run("wait 12", "kill 6", "wait 2");
        Assert.True(Active("GameCompleteDialogue"));
    }

    [Fact]
    public void WinningTheLastLevelLeavesLevelSelectionWorking()
    {
        PlayLevel(10, 10);
        // Level 10's target is 13. There is no level 11, so the saved value stays 10, and next
        // returns to level selection with level 10 highlighted.
        Run("wait 12", "kill 13", "wait 2", "call GameController ButtonPressed next");
        Assert.Equal(10, PlayerPrefs.GetInt(Constants.LastLevelUnLock));
        Assert.True(Active("Hover10"));
    }

    [Fact]
    public void HealthFollowsHitsAndZeroEndsTheGameOnce()
    {
        PlayLevel(3);
        Run("wait 12", "hit 4");
        // Level 3 starts with 10 points, so one hit of 4 leaves 10 − 4 = 6.
        Assert.Equal(6, Get<Slider>("HealthSlider").value);
        Run("hit 6");
        // The first interstitial came from MainMenu's Play; reaching zero shows the second.
        Assert.Equal(2, Count("[ad] interstitial"));
        Assert.Equal(1, Count("[analytics] Level Failed"));
        Run("wait 2", "hit 5", "wait 1");
        Assert.True(Active("GameOverDialogue"));
        Assert.Equal(0, Time.timeScale);
        // More hits after game over don't log a second failure.
        Assert.Equal(1, Count("[analytics] Level Failed"));
    }

    [Fact]
    public void TimeUpShowsItsDialogAndFreezesTime()
    {
        PlayLevel(3);
        Run("call GameController TimeUp");
        Assert.Equal(1, Count("[ad] chartboost"));
        Assert.Equal(1, Count("[analytics] Level Failed"));
        Run("wait 2");
        Assert.True(Active("TimeUPDialogue"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void CarInOutGetsOutAtPlayerPositionAndBackIn()
    {
        PlayLevel(1);
        Run("wait 12", "call GameController CarInOut");
        Assert.DoesNotContain("Error", output.ToString());
        Assert.True(Active("FPS Main 1 Camera") && Active("PlayerControls"));
        Assert.False(Active("CarControls") || Constants.carDrive);
        // PlayerPosition is built at z = 34.
        Assert.Equal(34, Player().transform.position.z);
        Assert.True(Get<EVP.RigidbodyPause>("Car").pause);
        Run("call GameController CarInOut");
        Assert.True(Active("CarControls") && Constants.carDrive);
        Assert.False(Active("FPS Main 1 Camera") || Get<EVP.RigidbodyPause>("Car").pause);
    }

    [Fact]
    public void HudButtonsPauseResumeRestartGoHomeAndNext()
    {
        PlayLevel(3);
        Run("call GameController ButtonPressed Pause");
        Assert.Equal(1, Count("[ad] video"));
        Assert.True(Active("PauseDialogue") && Constants.gamePause);
        Assert.Equal(0, Time.timeScale);
        Run("call GameController ButtonPressed Resume");
        Assert.False(Active("PauseDialogue") || Constants.gamePause);
        Assert.Equal(1, Time.timeScale);
        Run("call GameController ButtonPressed Pause", "call GameController ButtonPressed Restart");
        // The first Scene1 load came from PlayLevel, so a count of 2 means Restart reloaded it
        // once.
        Assert.Equal(2, Count("[scene Scene1]"));
        Assert.Equal(1, Time.timeScale);
        Run("call GameController ButtonPressed Pause", "call GameController ButtonPressed Home");
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal(1, Time.timeScale);
        PlayLevel(3);
        // Level 3's target is 2 kills, and next leads to level selection, index 1.
        Run("kill 2", "wait 2", "call GameController ButtonPressed next");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void KillCounterShowsKillsAgainstTheTarget()
    {
        PlayLevel(6);
        Run("kill 2");
        // Shows kills over level 6's target of 6.
        Assert.Equal("2/6", Get<Text>("KillCounter").text);
    }

    [Fact]
    public void DrivingButtonsWriteTheVehicleInput()
    {
        PlayLevel(1);
        // As asserted below, successive gear presses give drive, then neutral, then reverse, then
        // neutral again.
        Run("wait 12", "call GameControl GearPress", "call GameControl RaceButtonPressed");
        EVP.VehicleStandardInput input = Get<EVP.VehicleStandardInput>("Car");
        Assert.Equal(1, input.forwardInput);
        Run("call GameControl RaceButtonReleased", "call GameControl GearPress", "call GameControl RaceButtonPressed");
        Assert.True(Active("GearNeutral"));
        Assert.Equal(0, input.forwardInput + input.reverseInput);
        Run("call GameControl GearPress", "call GameControl RaceButtonPressed");
        Assert.Equal(1, input.reverseInput);
        Run("call GameControl GearPress");
        Assert.True(Active("GearNeutral") && !Active("GearReverse") && !Active("GearDrive"));
        Run("call GameControl BreakButtonPressed");
        Assert.Equal(1, input.handbrakeInput);
        Run("call GameControl BreakButtonReleased", "call GameControl LeftButtonPressed Left");
        Assert.Equal(0, input.handbrakeInput);
        Assert.Equal(-1, input.steerInput);
        // A held steering button shrinks to 0.8 and returns to 1 on release.
        Assert.Equal(0.8f, GameObject.Find("Left").transform.localScale.x);
        Run("call GameControl LeftButtonReleased Left", "call GameControl RightButtonPressed Right");
        Assert.Equal(1, GameObject.Find("Left").transform.localScale.x);
        Assert.Equal(1, input.steerInput);
        Run("call GameControl RightButtonReleased Right");
        Assert.Equal(0, input.steerInput);
    }

    [Fact]
    public void VehicleDialogsPauseResumeRestartMenuAndNext()
    {
        PlayLevel(1);
        Run("call GameControl PauseButtonClicked Pause");
        Assert.True(Active("PauseDialogue"));
        Assert.Equal(0, Time.timeScale);
        Run("call GameControl ResumeButtonClicked Resume");
        Assert.False(Active("PauseDialogue"));
        Assert.Equal(1, Time.timeScale);
        Run("call GameControl PauseButtonClicked Pause", "call GameControl RestartButtonClicked Restart");
        Assert.Equal(2, Count("[scene Scene1]"));
        Assert.Equal(1, Time.timeScale);
        // The argument names a Button. Next from the pause dialog also reloads Scene1, which makes
        // the third load.
        Run("call GameControl PauseButtonClicked Pause", "call GameControl NextLevelButtonClicked Restart");
        Assert.Equal(3, Count("[scene Scene1]"));
        Assert.Equal(1, Time.timeScale);
        Run("call GameControl PauseButtonClicked Pause", "call GameControl MainMenuClicked Home");
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ObjectivePlayAnimatesAndHidesTheDialog()
    {
        PlayLevel(1);
        // Pressing play starts the last star's animation, and the dialog is hidden about a second
        // later; wait 1.1 runs 71 frames, which is 1.109375 s.
        Run("wait 6", "call GameControl ObjectiveDialogePlayPressed ObjectivePlay");
        Assert.True(Get<Animation>("Star3").isPlaying);
        Assert.True(Active("ObjectiveDialogue"));
        Run("wait 1.1");
        Assert.False(Active("ObjectiveDialogue"));
        Assert.True(Active("Stars"));
    }
}
