// The engine's part, to play the scripts in src/ at a console on the stand-in engine
// (stubs/UnityEngine): builds the scene in code, runs the commands read from standard input, one a
// line (README.md lists them), and prints after each what shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Example
{
    public static GameObject Rider, Head, Level, StartButton, RestartButton, Camera;
    public static Collider2D FinishLine;
    public static Image[] ControlButtons;
    public static Text Score;
    private static bool ControlButtonsShown => ControlButtons.All(image => image.enabled);

    public static void Main()
    {
        Open();
        for (string line; (line = Console.ReadLine()) != null;) Console.WriteLine(Run(line));
    }

    /// <summary>Loads the build's only scene, build index 0, and runs its first frame.</summary>
    public static void Open()
    {
        SceneManager.scenesInBuild = new() { BuildScene };
        SceneManager.LoadScene(0);
        Frames(1);
    }

    // The scene as its file would hold it.
    private static void BuildScene()
    {
        Level = new GameObject("Level") { tag = "Ground" };
        Level.AddComponent<Collider2D>();
        Level.AddComponent<SurfaceEffector2D>();
        FinishLine = new GameObject("Finish Line") { tag = "Finish" }.AddComponent<Collider2D>();
        Rider = new GameObject("PLAYER_SnowFlier");
        // At the top of the slope, tilted with it.
        Rider.transform.position = new Vector3(0f, 10f, 0f);
        Rider.transform.rotation = Quaternion.Euler(0f, 0f, -20f);
        Rider.AddComponent<Rigidbody2D>();
        Load(Rider.AddComponent<PlayerMovement>(), ("mLevelSpriteShape", Level), ("mTorque", 180f));
        Head = new GameObject("Head");
        Load(Head.AddComponent<CrashDetection>());
        StartButton = new GameObject("Start Button");
        StartButton.AddComponent<Button>();
        ControlButtons = new[] { "Rotate Left Button", "Rotate Right Button" }
            .Select(name => new GameObject(name) { tag = "ControlButtons" }.AddComponent<Image>()).ToArray();
        foreach (var image in ControlButtons) image.enabled = false;
        RestartButton = new GameObject("Restart Button");
        Score = new GameObject("Score").AddComponent<Text>();
        Camera = new GameObject("Main Camera");
        Load(Camera.AddComponent<FollowScript>(), ("mThingToFollow", Rider), ("mPlayersHead", Head),
            ("mResultCalc", Score), ("mRestartButton", RestartButton.AddComponent<Button>()));
    }

    // Sets the script's serialized fields as the engine's loader does: the values given by name, and
    // each other component (an effect or a sound) as a new one on the script's object.
    private static void Load(Component script, params (string name, object value)[] values)
    {
        foreach (var field in SerializedFields(script))
        {
            var given = values.FirstOrDefault(v => v.name == field.Name);
            if (given.name != null) field.SetValue(script, given.value);
            else field.SetValue(script, script.gameObject.AddComponent(field.FieldType));
        }
    }

    private static FieldInfo[] SerializedFields(Component script) => script.GetType()
        .GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
        .Where(field => field.IsDefined(typeof(SerializeField))).ToArray();

    private static readonly Dictionary<string, KeyCode> sKeys =
        new() { ["jump"] = KeyCode.Space, ["left"] = KeyCode.LeftArrow, ["right"] = KeyCode.RightArrow };

    /// <summary>Runs one command and returns the line that tells what shows after it.</summary>
    public static string Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string verb = words.Length is 1 or 2 ? words[0] : "", arg = words.Length == 2 ? words[1] : null;
        var player = Rider.GetComponent<PlayerMovement>();
        string touch = arg == "on" ? "Enter2D" : "Exit2D";
        var ground = new Collision2D(Level.GetComponent<Collider2D>());
        // A click, or what the physics step reports, is handled before one frame runs.
        Action handled = (verb, arg) switch
        {
            ("press", "left") when ControlButtonsShown => player.RotateLeftButtonDown,
            ("press", "right") when ControlButtonsShown => player.RotateRightButtonDown,
            ("release", "left") when ControlButtonsShown => player.RotateLeftButtonUp,
            ("release", "right") when ControlButtonsShown => player.RotateRightButtonUp,
            ("click", "start") when StartButton.activeSelf => player.Play,
            ("click", "restart") when RestartButton.activeSelf => player.ReloadScene,
            ("press" or "release", "left" or "right") or ("click", "start" or "restart") => () => { },
            ("board", "on" or "off") => () => Rider.SendMessage("OnCollision" + touch, ground),
            ("head", "on" or "off") => () => Head.SendMessage("OnCollision" + touch, ground),
            ("finish", "on" or "off") => () => Rider.SendMessage("OnTrigger" + touch, FinishLine),
            _ => null,
        };
        int count = 1;
        bool counted = arg == null || int.TryParse(arg, out count) && count >= 0;
        if (handled != null)
        {
            handled();
            Frames(1);
        }
        else if (counted && verb == "wait") Frames(count);
        else if (counted && sKeys.TryGetValue(verb, out var key))
        {
            // Holds the key for that many frames, then lets it go for one.
            Input.SetKey(key, true);
            Frames(count);
            Input.SetKey(key, false);
            Frames(1);
        }
        else return $"can't read \"{line}\": README.md lists the commands";
        return Shows();
    }

    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++) GameObject.RunFrame();
    }

    private static string Shows()
    {
        static string Shown(bool shown) => shown ? "shown" : "hidden";
        var scripts = new Component[] { Rider.GetComponent<PlayerMovement>(), Head.GetComponent<CrashDetection>() };
        var playing = scripts.SelectMany(script => SerializedFields(script)
            .Where(field => field.GetValue(script) is ParticleSystem { isPlaying: true } or AudioSource { isPlaying: true })
            .Select(field => field.Name));
        Vector3 rider = Rider.transform.position, camera = Camera.transform.position;
        return string.Format(CultureInfo.InvariantCulture,
            "{0} | start button {1} | control buttons {2} | restart button {3} | rider ({4:0.##}, {5:0.##}) at {6:0.##}° "
            + "| camera ({7:0.##}, {8:0.##}, {9:0.##}) | level speed {10} | playing: {11}",
            Score.text, Shown(StartButton.activeSelf), Shown(ControlButtonsShown), Shown(RestartButton.activeSelf),
            rider.x, rider.y, Rider.transform.rotation.eulerAngles.z, camera.x, camera.y, camera.z,
            Level.GetComponent<SurfaceEffector2D>().speed, string.Join(", ", playing));
    }
}
