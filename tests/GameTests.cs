/*
 * Plays the game through GameScene's commands and checks the screen, the physics, saved settings
 * and printed output. The constructor captures Console output and relaunches, which clears
 * PlayerPrefs, input and time. Static values that Launch doesn't touch, such as
 * Application.platform and Monetization.initialised, keep whatever an earlier test set. The
 * helpers read the player's body, check whether a platform is kinematic, play command lists and
 * count printed text.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static GameScene;

/// <summary>
/// The game played on the example's scene. The stand-ins are global: one class, so one test at a time.
/// </summary>
public class GameTests
{
    readonly StringWriter output = new();

    public GameTests()
    {
        // Output is redirected before Launch so that messages printed at initialisation are
        // counted too.
        Console.SetOut(output);
        Host.Launch(Build);
    }

    /// <summary>
    /// This is read anew on each use, since a scene load replaces GameScene.player.
    /// </summary>
    static Rigidbody Body => player.GetComponent<Rigidbody>();

    /// <summary>
    /// Find matches only active objects in Host.scene; for a missing name it returns null and this
    /// throws.
    /// </summary>
    static bool Kinematic(string name) => GameObject.Find(name).GetComponent<Rigidbody>().isKinematic;

    static void Run(params string[] commands) => Array.ForEach(commands, command => Play(command));

    // The stand-in has no colliders to hold the player up, so its gravity is taken off instead.
    static void Float() => Body.useGravity = false;

    /// <summary>
    /// Split yields one piece more than there are matches: "x a x" split on "x" gives three pieces,
    /// so the count is 2.
    /// </summary>
    int Count(string text) => output.ToString().Split(text).Length - 1;

    [Fact]
    public void Launch_PausesUnderTheMenuWithDefaultsOrTheSavedHighscore()
    {
        // The game already sits paused under the menu before any command is played.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal($"menu: Highscore: 0, \"{NonGyroText}\", tilt off, volume 1 | player at (0.0, 1.0)", Show());
        // A saved highscore is loaded, and a lower score leaves it as it was.
        PlayerPrefs.SetFloat("highscore", 42.7f);
        PlayerPrefs.SetInt("gyro", 0);
        // PlayerPrefs outlives LoadScene, so the rebuilt scripts read these values when Frame(0)
        // runs their Start; 42.7 then shows as 42.
        SceneManager.LoadScene(0);
        Host.Frame(0);
        Assert.StartsWith("menu: Highscore: 42,", Show());
        Run("start", "run 3");
        Assert.StartsWith("menu: Highscore: 42,", Show());
    }

    [Fact]
    public void Round_StartsScoresFreesThePlatformsAndEndsInADeath()
    {
        Run("start");
        Assert.Equal(1, Time.timeScale);
        Assert.True(PlayerPrefs.HasKey("gyro"));
        Assert.Equal("score 0 | pause button | player at (0.0, 1.0)", Show());
        // After 0.9 s of play the platforms still hold; by 1.1 s both are free and the score reads
        // 10.
        Run("run 0.9");
        Assert.True(Kinematic("platform1") && Kinematic("platform2"));
        Run("run 0.2");
        Assert.False(Kinematic("platform1") || Kinematic("platform2"));
        Assert.Equal("10", scoreText.text);
        // Within 0.5 s more the player is destroyed, but the menu returns only a second later,
        // with highscore 15 and the ad countdown down from 3 to 2.
        Run("run 0.5");
        Assert.True(player == null);
        Assert.False(menu.activeSelf);
        Run("run 1");
        Assert.StartsWith("menu: Highscore: 15,", Show());
        Assert.Equal(2, manager.deathsUntilAd);
        Assert.Equal(0, Count("Ad shown"));
    }

    [Fact]
    public void Ads_ShowOnTheLastDeathOfTheCountdownWithThePlatformsGameId()
    {
        Assert.Equal(1, Count("game YOUR_GAME_ID,"));
        manager.deathsUntilAd = 1;
        Application.platform = RuntimePlatform.IPhonePlayer;
        // Not ready at the death: the wait outlives the reload and ends in the next round.
        Monetization.initialised = false;
        // The first run 3 ends in a death and a reload; the ad appears within 0.3 s of the next
        // start.
        Run("start", "run 3", "start", "run 0.3");
        Assert.Equal(1, Count("Ad shown: AfterDeaths"));
        // After the ad the countdown is back at 3, the setDeathsBeforeAd value that Build gives.
        Assert.Equal(3, manager.deathsUntilAd);
        Assert.Equal(1, Count("game YOUR_IPHONE_GAME_ID,"));
    }

    [Fact]
    public void Hazard_HangsUnderABlinkingWarningOverItsColumnThenFallsAndGoes()
    {
        Run("start");
        Float();
        // Only the player's gravity is off; the hazard's body keeps its own.
        Run("run 2.9");
        GameObject hazard = null;
        // Steps up to 300 frames (5 s), one at a time, until a spawned hazard is active in the
        // scene.
        for (int frame = 0; frame < 300 && hazard == null; frame++)
        {
            Host.Frame(1 / 60f);
            hazard = GameObject.Find("Hazard");
        }
        Assert.InRange(Time.time, 3, 5.1f);
        Host.Frame(1 / 60f);
        GameObject warning = GameObject.Find("Warning");
        Image image = warning.GetComponent<Image>();
        Assert.InRange(hazard.transform.position.x, -5.3f, 5.3f);
        // The camera shows 10 units to half the screen's 1920 pixels, so a unit is 96 pixels.
        Assert.Equal(hazard.transform.position.x * 96, warning.transform.localPosition.x, 0.01f);
        // 384 pixels above the canvas centre is world height 4, with the camera at the origin.
        Assert.Equal(4 * 96, warning.transform.localPosition.y, 0.01f);
        // Counted from the hazard's appearance, the warning is lit at about 0.42 s and dark at
        // 0.62 s. At 1.92 s the hazard still hangs at y 10, and by 2.12 s it is falling. The
        // warning is gone by 2.52 s and the hazard by 4.22 s.
        Run("run 0.4");
        Assert.True(image.enabled);
        Run("run 0.2");
        Assert.False(image.enabled);
        Run("run 1.3");
        Assert.Equal(10, hazard.transform.position.y);
        Run("run 0.2");
        Assert.True(hazard.transform.position.y < 10 && warning != null);
        Run("run 0.4");
        Assert.True(warning == null);
        Run("run 1.7");
        Assert.True(hazard == null);
    }

    [Fact]
    public void TouchMode_SteersTowardTheHeldHalfAndJumpsOnANearQuickDoubleTap()
    {
        Run("start");
        Float();
        // x 800 lies right of the 540-pixel midline, so the player speeds right and holds at 15.
        Run("touch 800 900", "run 1.5");
        Assert.Equal(15, Body.velocity.x);
        // A short left touch slows the player to between 0 and 8; with no touch no force acts, so
        // that speed then holds.
        Run("touch 200 900", "run 0.1", "release", "run 0.1");
        float speed = Body.velocity.x;
        Assert.InRange(speed, 0, 8);
        Run("run 0.5");
        Assert.Equal(speed, Body.velocity.x);
        Run("touch 200 900", "run 2");
        Assert.Equal(-15, Body.velocity.x);

        // These taps are 0.1 s apart but 150 pixels apart, and they don't jump; the 0.5 s wait
        // after them exceeds doubleTapTime 0.3.
        Run("release", "touch 500 900", "run 0.1", "release", "touch 650 900", "run 0.1", "release", "run 0.5");
        // With gravity off, y speed stays at 0 until a tap 50 pixels away 0.2 s later jumps and
        // sets it to jumpForce 8.
        Run("touch 650 900", "run 0.1", "release", "run 0.1");
        Assert.Equal(0, Body.velocity.y);
        Run("touch 600 900", "run 0.1");
        Assert.Equal(8, Body.velocity.y);
        Assert.Equal(1, Count("Sound: jump at volume 0.25"));
        Run("land");
        Assert.Equal(1, Count("Sound: land at volume 0.75"));
    }

    [Fact]
    public void TiltMode_SteersPastTheDeadZoneAndJumpsOnAnyTouchAtIntervals()
    {
        Run("gyro on", "start");
        Float();
        Run("tilt 0.5", "run 0.5");
        float speed = Body.velocity.x;
        Assert.True(speed > 0);
        Run("tilt 0.05", "run 0.2");
        Assert.True(Body.velocity.x > speed);
        Run("tilt -0.5", "run 0.2");
        Assert.True(Body.velocity.x < speed);
        // A held touch anywhere jumps once within 0.4 s and again by 0.6 s, after jumpInterval
        // 0.5.
        Run("touch 300 300", "run 0.4");
        Assert.Equal(1, Count("Sound: jump"));
        Run("run 0.2");
        Assert.Equal(2, Count("Sound: jump"));
    }

    [Fact]
    public void Menu_InfoPanelPrivacyLinkVolumeAndTiltKeptAcrossARestartThenPause()
    {
        // A second info hides the panel again.
        Run("info", "privacy");
        Assert.True(legalPanel.activeSelf);
        Assert.Equal(1, Count("Opened https://unity3d.com/legal/privacy-policy"));
        Run("info", "volume 0.6", "gyro on");
        Assert.False(legalPanel.activeSelf);
        Assert.True(player.GetComponent<PlayerMovement>().gyroMovementActive);
        // After the death and reload, volume 0.6, tilt on and highscore 15 survive, although Build
        // sets the manager's fields afresh with volume 1.
        Run("start", "run 3");
        Assert.Equal(0.3f, GameObject.Find("Music").GetComponent<AudioSource>().volume, 0.0001f);
        Assert.Equal($"menu: Highscore: 15, \"{GyroText}\", tilt on, volume 0.6 | player at (0.0, 1.0)", Show());
        Run("gyro off");
        Assert.False(player.GetComponent<PlayerMovement>().gyroMovementActive);
        Assert.Equal(NonGyroText, hintText.text);
        // pause is accepted only while the pause button shows, so a round is started first.
        Run("start", "pause");
        Assert.Equal(0, Time.timeScale);
        Run("resume");
        Assert.Equal(1, Time.timeScale);
    }
}
