/*
 * Starts races through Play.Race, which opens the menu, runs any car-panel commands, then picks
 * the car and the level, and checks the countdown, clock, drift scoring, progress, finish line,
 * touch controls, pause and camera. The constructor clears PlayerPrefs before each test, as xUnit
 * builds a new instance per test. The wait command moves time on, slide takes a value for the
 * car's drift checks, and car and face place and turn the player car on x and z, all through
 * Example.Run.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class RaceTests
{
    public RaceTests()
    {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Camera presets map Kamera 0, 1 and 2 to distance 5, 6 and 7 with height 2, 2.5 and 2.75.
    /// </summary>
    private static CameraFollow Camera => GameObject.Find("Main Camera").GetComponent<CameraFollow>();

    /// <summary>
    /// Only x scale is read: untouched controls sit at 1.1 and touched ones at 1.
    /// </summary>
    private static float Scale(GameObject control) => control.GetComponent<RectTransform>().localScale.x;

    [Fact]
    public void RaceStartsFromSavedSettingsAndCountsDown()
    {
        // Oynama 1 selects the second control set, taking gas and elFreni from gasDon and
        // elFreniDon; Kamera is kept in plain PlayerPrefs, as the preset test reads it back, and
        // two Sag pick car 2.
        ObscuredPrefs.SetInt("Oynama", 1);
        ObscuredPrefs.SetInt("Ses", 1);
        ObscuredPrefs.SetInt("SesEfect", 1);
        PlayerPrefs.SetInt("Kamera", 2);
        GameController game = Play.Race("Sag", "Sag");
        Assert.True(game.oynamaGameObj[1].activeSelf);
        Assert.False(game.oynamaGameObj[0].activeSelf);
        Assert.Same(game.gasDon.GetComponent<RCCUIController>(), game.gas);
        Assert.Same(game.elFreniDon.GetComponent<RCCUIController>(), game.elFreni);
        Assert.False(game.check[0].enabled || game.check[1].enabled);
        Assert.Equal(0, Play.Music);
        Assert.Equal(0, game.GetComponent<AudioSource>().volume);
        Assert.Equal(7, Camera.distance);
        Assert.Equal(2.75f, Camera.height);
        Assert.Equal("Car2(Clone)", game.playerObj.name);
        Assert.Same(game.playerObj.transform, CameraFollow.target);
        Assert.False(game.uzaklikNokta[5].GetComponent<BoxCollider>().enabled);
        Assert.Equal("3", game.goText.text);
        // Expected readings: 3 at start, 2 after 0.9 seconds, 1 after 1.6, a green GO! after 2.3
        // with oyunBaslar now true, and no text after 3.1.
        Play.Run("wait 0.9");
        Assert.Equal("2", game.goText.text);
        Play.Run("wait 0.7");
        Assert.Equal("1", game.goText.text);
        Assert.False(GameController.oyunBaslar);
        Play.Run("wait 0.7");
        Assert.Equal("GO!", game.goText.text);
        Assert.Equal(Color.green, game.goText.color);
        Assert.True(GameController.oyunBaslar);
        Play.Run("wait 0.8");
        Assert.False(game.goText.gameObject.activeSelf);
    }

    [Fact]
    public void ClockRunsOnceTheRaceStarts()
    {
        GameController game = Play.Race();
        // Blank at 2.2 seconds during the countdown; at 3.0 it reads 0:00:070 and ten seconds
        // later 0:10:070, so it runs only once the race starts.
        Play.Run("wait 2.2");
        Assert.Equal(string.Empty, game.timerClock.text);
        Play.Run("wait 0.8");
        Assert.Equal("0:00:070", game.timerClock.text);
        Play.Run("wait 10");
        Assert.Equal("0:10:070", game.timerClock.text);
    }

    [Fact]
    public void DriftScoresAndIsBankedTimesTheMultiplier()
    {
        GameController game = Play.Race("Sag");
        // Sliding at 6 builds 44 points and a x2 multiplier; two idle seconds later they bank as
        // 44 × 2 = 88, shown green at scale 1.5, then white at 1 after two more.
        Play.Run("wait 2.5", "slide 6", "wait 3.5");
        Assert.Equal("44", game.anlikDrift.text);
        Assert.Equal("x2", game.carpiZamanText.text);
        Play.Run("slide 0", "wait 2.2");
        Assert.Equal("88", game.driftScoreText.text);
        Assert.Equal("+88", game.anlikDrift.text);
        Assert.Equal(Color.green, game.driftScoreText.color);
        Assert.Equal(1.5f, Scale(game.driftScoreText.gameObject));
        Assert.Equal(string.Empty, game.carpiZamanText.text);
        Play.Run("wait 2");
        Assert.Equal(Color.white, game.driftScoreText.color);
        Assert.Equal(1, Scale(game.driftScoreText.gameObject));
    }

    [Fact]
    public void NoDriftPointsAtOrUnderSidewaysSpeed4Point5()
    {
        GameController game = Play.Race();
        // 4.5 earns nothing over 3 seconds, while 4.6 earns points with no wait, so the limit is
        // strictly above 4.5.
        Play.Run("wait 2.5", "slide 4.5", "wait 3");
        Assert.Equal(string.Empty, game.anlikDrift.text);
        Play.Run("slide 4.6");
        Assert.Equal("2", game.anlikDrift.text);
    }

    [Fact]
    public void MultiplierStepsEveryThreeSecondsUpTo13()
    {
        GameController game = Play.Race();
        // No multiplier after 2.5 seconds of sliding, x2 by 3.1, then one step every 3 seconds,
        // held at x13.
        Play.Run("wait 2.5", "slide 6", "wait 2.5");
        string steps = "[" + game.carpiZamanText.text + "]";
        for (int i = 0; i < 13; i++)
        {
            Play.Run(i == 0 ? "wait 0.6" : "wait 3");
            steps += " " + game.carpiZamanText.text;
        }
        Assert.Equal("[] x2 x3 x4 x5 x6 x7 x8 x9 x10 x11 x12 x13 x13", steps);
    }

    [Fact]
    public void PointsAreBankedOnlyAfterTwoSecondsWithoutDrifting()
    {
        GameController game = Play.Race();
        // The short slide after 1.5 idle seconds restarts the wait, so 1.5 more seconds bank
        // nothing and 2 do.
        Play.Run("wait 2.5", "slide 6", "wait 1", "slide 0", "wait 1.5", "slide 6", "slide 0", "wait 1.5");
        Assert.Equal(string.Empty, game.driftScoreText.text);
        Play.Run("wait 0.5");
        Assert.NotEqual(string.Empty, game.driftScoreText.text);
    }

    [Fact]
    public void ProgressAlongTheCheckpointsOpensTheFinishLine()
    {
        GameController game = Play.Race();
        BoxCollider finish = game.uzaklikNokta[5].GetComponent<BoxCollider>();
        // The second number of car is z: 25% at 100, 50% at 150 and 75% at 200, where the finish
        // opens as a trigger tagged bitis.
        Play.Run("wait 2.5", "car 0 50", "car 0 100");
        Assert.Equal("% 25", game.completeScore.text);
        Play.Run("car 0 150");
        Assert.Equal("% 50", game.completeScore.text);
        Assert.False(finish.enabled);
        Play.Run("car 0 200");
        Assert.Equal("% 75", game.completeScore.text);
        Assert.True(finish.enabled && finish.isTrigger);
        Assert.Equal("bitis", finish.gameObject.tag);
    }

    [Fact]
    public void ProgressNeverShowsBelowZero()
    {
        GameController game = Play.Race();
        // A position behind the start shows % 0, not a negative figure.
        Play.Run("wait 2.5", "car 0 -100");
        Assert.Equal("% 0", game.completeScore.text);
    }

    [Fact]
    public void FinishLineStaysClosedUntilTheRaceRuns()
    {
        GameController game = Play.Race();
        BoxCollider finish = game.uzaklikNokta[5].GetComponent<BoxCollider>();
        // Progress made before the race runs leaves the finish off and untagged; once the
        // countdown ends it opens for the position already reached.
        Play.Run("car 0 50", "car 0 100", "car 0 150", "car 0 200");
        Assert.False(finish.enabled);
        Assert.Equal("Untagged", finish.gameObject.tag);
        Play.Run("wait 2.5");
        Assert.True(finish.enabled);
    }

    [Fact]
    public void WrongWaySignShowsBeyond120Degrees()
    {
        GameController game = Play.Race();
        // Measured from +z, where progress grows, facing -z (180°) or (-1, -1) (135°) shows the
        // sign and +x (90°) hides it.
        Play.Run("wait 2.5", "car 0 10", "face 0 -1");
        Assert.True(game.tersResim.enabled);
        Play.Run("face 1 0");
        Assert.False(game.tersResim.enabled);
        Play.Run("face -1 -1");
        Assert.True(game.tersResim.enabled);
    }

    [Fact]
    public void TouchedControlsShrinkAndTheHandbrakeTilts()
    {
        GameController game = Play.Race();
        Assert.Equal(1.1f, Scale(game.gasDokun));
        // Touched controls drop to scale 1 while others stay at 1.1; touching the handbrake again
        // moves its z rotation value from 32 to 11, and after OynamaSekliButton frenDon responds
        // while gasDon does not.
        Play.Run("touch gasDokun", "touch solDokun", "touch elFreniDokun");
        Assert.Equal(1, Scale(game.gasDokun));
        Assert.Equal(1, Scale(game.solDokun));
        Assert.Equal(1.1f, Scale(game.sagDokun));
        Assert.Equal(32, game.elFreniDokun.GetComponent<RectTransform>().localRotation.z);
        Play.Run("touch elFreniDokun", "OynamaSekliButton", "touch frenDon");
        Assert.Equal(11, game.elFreniDokun.GetComponent<RectTransform>().localRotation.z);
        Assert.Equal(1, Scale(game.frenDon));
        Assert.Equal(1.1f, Scale(game.gasDon));
    }

    [Fact]
    public void PauseMenuHoldsResumesAndLeaves()
    {
        Play.Menu();
        // CarSelect then Sag picks level index 1, so RestartGame reloads scene 2; pausing sets
        // time scale and listener volume to 0 and oyunBaslar to false, and resuming or leaving
        // puts both back to 1.
        Play.Run("CarSelect", "Sag", "LevelSelect", "wait 2.5", "PauseGame");
        GameController game = (GameController)Example.Controller;
        Assert.True(game.pauseMenu.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, AudioListener.volume);
        Assert.False(GameController.oyunBaslar);
        Play.Run("ResumeGame");
        Assert.False(game.pauseMenu.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, AudioListener.volume);
        Assert.True(GameController.oyunBaslar);
        Play.Run("PauseGame", "RestartGame");
        Assert.Equal(2, Application.loadedLevel);
        Assert.NotSame(game, Example.Controller);
        Assert.Equal(1, Time.timeScale);
        Play.Run("PauseGame", "MainMenu");
        Assert.Equal(0, Application.loadedLevel);
        Assert.IsType<MenuController>(Example.Controller);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void PauseHoldsTheCountdownAndTheClock()
    {
        GameController game = Play.Race();
        // Paused before GO the countdown holds at 3; in a running race the clock stands still
        // while paused and moves again on resume.
        Play.Run("PauseGame", "wait 3");
        Assert.Equal("3", game.goText.text);
        Play.Run("MainMenu", "CarSelect", "LevelSelect", "wait 3", "PauseGame");
        game = (GameController)Example.Controller;
        string clock = game.timerClock.text;
        Play.Run("wait 2");
        Assert.Equal(clock, game.timerClock.text);
        Play.Run("ResumeGame");
        Assert.NotEqual(clock, game.timerClock.text);
    }

    [Fact]
    public void InRaceSettingsAreSavedAndReadBackAtTheNextStart()
    {
        GameController game = Play.Race();
        // These buttons save their settings, so after RestartGame music stays at 0, the checks
        // stay hidden, the second control set stays on and camera preset 1 holds distance 6,
        // height 2.5.
        Play.Run("MusicButton", "EffectButton", "OynamaSekliButton", "CameraDegis");
        Assert.Equal(0, Play.Music);
        Assert.False(game.check[0].enabled || game.check[1].enabled);
        Assert.True(game.oynamaGameObj[1].activeSelf);
        Assert.Same(game.frenDon.GetComponent<RCCUIController>(), game.fren);
        Assert.Equal(6, Camera.distance);
        Play.Run("RestartGame");
        game = (GameController)Example.Controller;
        Assert.Equal(0, Play.Music);
        Assert.Equal(0, game.GetComponent<AudioSource>().volume);
        Assert.False(game.check[0].enabled || game.check[1].enabled);
        Assert.True(game.oynamaGameObj[1].activeSelf);
        Assert.Equal(6, Camera.distance);
        Assert.Equal(2.5f, Camera.height);
        // Music switched back on in the race comes to 0.3, not the menu's 0.4, and the control
        // button returns gas to gasDokun.
        Play.Run("MusicButton", "OynamaSekliButton");
        Assert.Equal(0.3f, Play.Music);
        Assert.Same(game.gasDokun.GetComponent<RCCUIController>(), game.gas);
    }

    [Fact]
    public void CameraPresetsCycleBackToTheFirst()
    {
        Play.Race();
        // From preset 0 at distance 5, two presses reach 7, and a third wraps to 5 and saves
        // Kamera as 0.
        Play.Run("CameraDegis", "CameraDegis");
        Assert.Equal(7, Camera.distance);
        Play.Run("CameraDegis");
        Assert.Equal(5, Camera.distance);
        Assert.Equal(2, Camera.height);
        Assert.Equal(0, PlayerPrefs.GetInt("Kamera"));
    }

    [Fact]
    public void CameraFollowsBehindAndAboveTheCar()
    {
        Play.Race();
        // Car at x 10, z 20 facing +x with preset 0: the camera sits 5 behind and 2 above at (5,
        // 2, 20), looking along (5, -2, 0) toward the car, with the angle checked to three
        // decimals.
        Play.Run("car 10 20", "face 1 0");
        Transform camera = Camera.transform;
        Assert.Equal(new Vector3(5, 2, 20), camera.position);
        Assert.Equal(0, Vector3.Angle(camera.forward, new Vector3(5, -2, 0)), 3);
    }
}
