/*
 * Builds the game's scene by hand and drives it from text commands. Build creates the objects,
 * takes the warning and hazard out of Host.scene so they serve as prefabs, and fills the scripts'
 * fields by name through Serialize. It also keeps the objects that Play and Show read in static
 * fields, so it must run, through Host.Launch or a scene load, before either of them. Play turns
 * one command into a button press, an input change or a run of frames, then returns Show's
 * one-line picture of what is visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: the scene built as the editor would, and commands played as buttons, touches, tilt, frames.
/// </summary>
public static class GameScene
{
    public const string GyroText = "Tilt to steer, tap to jump";
    public const string NonGyroText = "Hold left or right to steer, double-tap to jump";
    public static GameManager manager;
    public static GameObject player, menu, pauseButton, legalPanel;
    public static Text scoreText, highscoreText, hintText;
    public static Toggle gyroToggle;
    public static Slider volumeSlider;

    public static void Build()
    {
        // Size 10 on the 1920-pixel-high screen gives 1920 / 2 / 10 = 96 pixels per world unit.
        Make<Camera>("Main Camera").orthographicSize = 10;
        Make<RectTransform>("Canvas").gameObject.AddComponent<Canvas>();
        scoreText = Make<Text>("Score Text");
        GameObject warning = Make<Image>("Warning").gameObject, hazard = new GameObject("Hazard");
        warning.AddComponent<RectTransform>();
        // Once out of Host.scene, the warning and hazard get no frames and no Find hits, so only
        // copies made by Instantiate, which join the scene when created, ever appear.
        Host.scene.RemoveAll(prefab => prefab == warning || prefab == hazard);
        hazard.AddComponent<Rigidbody>();
        hazard.AddComponent<HazardScript>().warning = warning;
        player = new GameObject("Player");
        player.transform.position = new Vector3(0, 1, 0);
        player.AddComponent<Rigidbody>();
        player.AddComponent<AudioSource>();
        manager = Make<GameManager>("Game Manager");
        // Each property name must match a PlayerMovement field; jumpForce 8 and doubleTapTime 0.3
        // are among the values the tests rely on.
        Serialize(player.AddComponent<PlayerMovement>(), new
        {
            jumpForce = 8f,
            jumpInterval = 0.5f,
            movementForce = 20f,
            doubleTapTime = 0.3f,
            jumpSound = new AudioClip { name = "jump" },
            landSound = new AudioClip { name = "land" },
            gameManager = manager
        });
        // It starts hidden; privacy is accepted only while this panel shows.
        legalPanel = new GameObject("Legal Panel");
        legalPanel.SetActive(false);
        // Chained assignments such as pauseButton = pauseButton = ... store each object in this
        // class's static field and also hand it to the manager, so Play and Show see the objects
        // the manager controls.
        Serialize(manager, new
        {
            hazards = new List<GameObject> { hazard },
            platform1 = Platform("platform1", -3),
            platform2 = Platform("platform2", 3),
            player,
            pauseButton = pauseButton = new GameObject("Pause Button"),
            panelObject = menu = new GameObject("Menu Panel"),
            volume = 1f,
            gyroToggle = gyroToggle = Make<Toggle>("Tilt Toggle"),
            VolumeSlide = volumeSlider = Make<Slider>("Volume Slider"),
            audioSource = Make<AudioSource>("Music"),
            highscoreText = highscoreText = Make<Text>("Highscore Text"),
            LegalPanel = legalPanel,
            setDeathsBeforeAd = 3,
            deathsUntilAd = 3,
            ads = Make<Ads>("Ads"),
            movementDescriptionText = hintText = Make<Text>("Movement Text"),
            gyroText = GyroText,
            nonGyroText = NonGyroText
        });
    }

    static T Make<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    /// <summary>
    /// Rigidbody.Step skips a kinematic body, so the platform stays at (x, 0) until isKinematic is
    /// cleared.
    /// </summary>
    static GameObject Platform(string name, float x)
    {
        var platform = new GameObject(name);
        platform.transform.position = new Vector3(x, 0, 0);
        platform.AddComponent<Rigidbody>().isKinematic = true;
        return platform;
    }

    // Sets each named field, public or [SerializeField], as the editor's saved scene does.
    static void Serialize(object target, object values)
    {
        // Each property sets the instance field of the same name on target, public or not; a name
        // with no such field makes GetField return null and SetValue throws.
        foreach (PropertyInfo value in values.GetType().GetProperties())
        {
            target.GetType().GetField(value.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value.GetValue(values));
        }
    }

    // Plays one command, where a hidden button can't be pressed, and returns the screen or the commands.
    public static string Play(string command)
    {
        // Splitting drops repeated spaces. A guard that fails, such as pause while the pause
        // button is hidden or a number that doesn't parse, falls through to default, which returns
        // the command list instead of the screen.
        switch (command.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            case ["start"] when menu.activeSelf:
                manager.StartTheGame();
                break;
            case ["pause"] when pauseButton.activeSelf:
                manager.TimeScaleSet(0);
                break;
            case ["resume"] when pauseButton.activeSelf:
                manager.TimeScaleSet(1);
                break;
            case ["info"] when menu.activeSelf:
                manager.InfoStuff();
                break;
            case ["privacy"] when legalPanel.activeSelf:
                manager.LinkToPrivacy();
                break;
            case ["volume", var text] when menu.activeSelf && float.TryParse(text, out float volume):
                volumeSlider.value = volume;
                break;
            // Only exact on or off match; setting isOn to its current value calls no listener,
            // because Change skips equal values.
            case ["gyro", var state and ("on" or "off")] when menu.activeSelf:
                gyroToggle.isOn = state == "on";
                break;
            case ["tilt", var text] when float.TryParse(text, out float x):
                Input.acceleration = new Vector3(x, 0, 0);
                break;
            case ["touch", var textX, var textY] when float.TryParse(textX, out float x) && float.TryParse(textY, out float y):
                var position = new Vector2(x, y);
                // The touch begins as Began, and after its first frame Host.Frame marks it
                // Stationary; it stays held until release.
                Input.touches = new[] { new Touch { position = position, rawPosition = position, phase = TouchPhase.Began } };
                break;
            case ["release"]:
                Input.touches = new Touch[0];
                break;
            case ["land"] when player != null:
                player.SendMessage("OnCollisionEnter", new Collision());
                break;
            case ["run", var text] when float.TryParse(text, out float seconds):
                // Each frame is 1/60 s scaled by Time.timeScale, so "run 0.2" plays 12 frames, and
                // while paused the frames run but game time stands still.
                for (int frame = 0; frame < Math.Round(seconds * 60); frame++)
                {
                    Host.Frame(1 / 60f);
                }
                break;
            default:
                return "commands: start, pause, resume, info, privacy, volume V, gyro on|off, tilt X, touch X Y, release, land, run S";
        }
        return Show();
    }

    public static string Show()
    {
        // Hidden parts are null and are dropped at the join; the player part always appears, as
        // "no player" once it is destroyed, because Object's == counts a destroyed object as null.
        var shown = new List<string>
        {
            menu.activeSelf ? $"menu: {highscoreText.text}, \"{hintText.text}\", tilt {(gyroToggle.isOn ? "on" : "off")}, volume {volumeSlider.value}" : null,
            legalPanel.activeSelf ? "legal panel" : null,
            scoreText.gameObject.activeSelf ? "score " + scoreText.text : null,
            pauseButton.activeSelf ? (Time.timeScale == 0 ? "paused" : "pause button") : null,
            player != null ? "player at " + At(player) : "no player"
        };
        // The prefab is not in Host.scene, so only spawned copies are listed.
        shown.AddRange(Host.scene.Where(g => g.GetComponent<HazardScript>() != null).Select(g => "hazard at " + At(g)));
        return string.Join(" | ", shown.Where(part => part != null));
    }

    static string At(GameObject gameObject) => $"({gameObject.transform.position.x:0.0}, {gameObject.transform.position.y:0.0})";
}
