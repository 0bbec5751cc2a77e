// The start: a short host that does the Unity engine's part for the scripts in src/. It builds the
// scene in code, sends Awake and Start, and turns each line typed on standard input into the tap or
// call that the scene would make, then prints what a player would see or hear, or what is stored.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class Scene
{
    public readonly GGGame game;
    public readonly GGSelect select;
    public readonly GGAudioPlayer audio;
    /// <summary>
    /// Every component the scene drives, in creation order. Send walks the list in this order, and
    /// Run calls the first entry whose type name matches, so a second component of one type could
    /// never be called.
    /// </summary>
    readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
    /// <summary>
    /// Loaded once per scene, in file-name order, and empty when the Sounds folder is missing. The
    /// same array becomes game.levelSound, and Argument searches it for clip names.
    /// </summary>
    readonly AudioClip[] clips = Resources.LoadAll("Sounds").Cast<AudioClip>().ToArray();
    /// <summary>
    /// The last snapshot taken by Look. Capture reports only the keys that differ from it, then
    /// replaces it.
    /// </summary>
    Dictionary<string, string> seen;

    public static void Main()
    {
        Scene scene = new Scene();
        // Start's output comes first, then one Run per input line until standard input ends; each
        // result already includes the state changes that line caused.
        Console.Write(scene.Start());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Console.Write(scene.Run(line));
        }
    }

    static GameObject Make(string name, bool shown)
    {
        GameObject go = new GameObject { name = name };
        go.SetActive(shown);
        return go;
    }
    T Make<T>(string name, bool shown = true) where T : MonoBehaviour, new()
    {
        // Registering the component here lets it receive Awake, Start and Update and be named in a
        // typed call.
        T script = Make(name, shown).AddComponent<T>();
        scripts.Add(script);
        return script;
    }
    AudioSource MakeSource(string name)
    {
        AudioSource source = Make(name, true).AddComponent<AudioSource>();
        // Setting the parent adds the source to audio's children, which Look walks to report each
        // source, so audio must exist before any source is made.
        source.transform.parent = audio.transform;
        return source;
    }

    /// <summary>Builds the scene as the Unity scene holds it; GGGame comes before the Lasers.</summary>
    public Scene()
    {
        game = Make<GGGame>("game");
        // One sprite per LaserColors name, such as "Red ray", in enum order so that a colour's
        // value indexes it.
        game.raySprites = Enum.GetNames(typeof(LaserColors)).Select(c => new Sprite { name = c + " ray" }).ToArray();
        game.levels = new GameObject[7];
        for (int i = 0; i < 7; i++)
        {
            game.levels[i] = Make("level " + i, false);
            // The Laser goes on the level object itself rather than through Make<T>, so Look's
            // GetComponent<Laser> on each level finds it; it is added to scripts by hand so it
            // still gets the messages.
            Laser laser = game.levels[i].AddComponent<Laser>();
            scripts.Add(laser);
            laser.laserSprite = Make("beam " + i, false).AddComponent<UI2DSprite>();
            laser.laserSprite.sprite2D = game.raySprites[(int)game.defaultColor];
            laser.effect = Make("effect " + i, true);
        }
        game.valueLabel = Make("value label", false).AddComponent<UILabel>();
        game.levelSound = clips;
        game.colorButtons = Enumerable.Range(1, 5).Select(i => Make("colour button " + i, true).AddComponent<UI2DSprite>()).ToArray();
        game.powerButtonSprite = Make("power button", true).AddComponent<UI2DSprite>();
        game.onSprite = new Sprite { name = "on" };
        // The power button starts on the off sprite, so Look first reports "power button: off".
        game.offSprite = game.powerButtonSprite.sprite2D = new Sprite { name = "off" };
        game.webCam = Make<WebCamHandler>("web cam");

        select = Make<GGSelect>("select");
        select.selectContainer = Make("select screen", false);
        select.gameContainer = Make("game screen", false);
        select.items = Enumerable.Range(0, 7).Select(i => Make("preview " + i, false)).ToArray();

        audio = Make<GGAudioPlayer>("audio");
        audio.oneShotSoundsSource = MakeSource("oneShotSoundsSource");
        audio.loopSoundSource = MakeSource("loopSoundSource");
        audio.sources = new[] { audio.oneShotSoundsSource, audio.loopSoundSource };
        Make<BestScore>("best score");
        Make<RewardedVideoController>("rewarded video");
        // Taken after the whole scene is built, so the first Capture reports only what Awake and
        // Start change.
        seen = Look();
    }

    public string Start() => Capture(() => { Send("Awake"); Send("Start"); });

    /// <summary>
    /// "Type.Method args" calls that public method of the scene's component of that type, a clip
    /// given by its name; "wait SECONDS" runs Update frames for that long.
    /// </summary>
    public string Run(string line) => Capture(() =>
    {
        // For example, "GGAudioPlayer.PlayLoopSound hum 0 x" splits into the call and three
        // arguments. A blank line calls nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        if (words[0] == "wait")
        {
            // A missing number throws here, and Capture prints the exception in its place.
            Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
            return;
        }
        string[] call = words[0].Split('.');
        // A word without exactly one dot matches no script and ends as "no such call".
        MonoBehaviour script = scripts.FirstOrDefault(s => call.Length == 2 && s.GetType().Name == call[0]);
        MethodInfo method = script?.GetType().GetMethods()
            .FirstOrDefault(m => m.Name == call[1] && m.GetParameters().Length >= words.Length - 1);
        if (method == null)
        {
            Console.WriteLine("no such call: " + line);
            return;
        }
        // Parameters with a word are converted; the rest take their default or null.
        // "GGAudioPlayer.PlayLoopSound hum" fills the first parameter with the clip "hum" and
        // leaves the others at their defaults.
        object[] args = method.GetParameters().Select((p, i) => i + 1 < words.Length ? Argument(words[i + 1], p.ParameterType)
            : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
        method.Invoke(script, args);
    });

    /// <summary>
    /// An unknown clip name becomes a new clip that is not in the loaded list. Other types go
    /// through Convert.ChangeType with the invariant culture, so "0.5" becomes 0.5f and "true"
    /// becomes true.
    /// </summary>
    object Argument(string word, Type type) => type == typeof(AudioClip)
        ? clips.FirstOrDefault(c => c.name == word) ?? new AudioClip { name = word }
        : Convert.ChangeType(word, type, CultureInfo.InvariantCulture);

    void Wait(float seconds)
    {
        // Ten frames a second, rounded up, with the time split evenly. "wait 0.25" runs three
        // frames of about 0.083 s each, scaled by Time.timeScale, and "wait 0" runs none.
        int frames = (int)Math.Ceiling(seconds * 10);
        for (int i = 0; i < frames; i++)
        {
            Time.deltaTime = seconds / frames * Time.timeScale;
            Send("Update");
        }
    }

    void Send(string message)
    {
        foreach (MonoBehaviour script in scripts)
        {
            // Finds public and private instance methods with that name and skips any script that
            // has none. It invokes them with no arguments, so only parameterless messages fit.
            script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, null);
        }
    }

    /// <summary>Runs the action, then adds to what it wrote each change since the last look.</summary>
    string Capture(Action action)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        // Redirecting Console captures both what the scripts print and the "no such call" line.
        Console.SetOut(output);
        try
        {
            action();
        }
        catch (Exception e)
        {
            // Invoke wraps an exception thrown by the called method, so the inner exception names
            // the real one.
            e = e.InnerException ?? e;
            Console.WriteLine(e.GetType().Name + ": " + e.Message);
        }
        finally
        {
            // Restoring the writer in finally means a failing action never leaves the console
            // redirected.
            Console.SetOut(console);
        }
        Dictionary<string, string> now = Look();
        // Reports new keys and keys whose text changed, in the order Look added them, after
        // whatever the action printed.
        foreach (KeyValuePair<string, string> item in now.Where(item => !seen.TryGetValue(item.Key, out string was) || was != item.Value))
        {
            output.WriteLine(item.Key + ": " + item.Value);
        }
        // A key that is missing now, such as a destroyed audio child, is reported once as gone.
        foreach (string key in seen.Keys.Except(now.Keys))
        {
            output.WriteLine(key + ": gone");
        }
        seen = now;
        return output.ToString();
    }

    Dictionary<string, string> Look()
    {
        Dictionary<string, string> state = new Dictionary<string, string>();
        // Keyed by object name, so objects that share a name would overwrite one another.
        void Show(GameObject go) => state[go.name] = go.activeSelf ? "shown" : "hidden";
        Show(select.selectContainer);
        Show(select.gameContainer);
        Array.ForEach(select.items, Show);
        foreach (GameObject level in game.levels)
        {
            Laser laser = level.GetComponent<Laser>();
            Show(level);
            Show(laser.effect);
            Show(laser.laserSprite.gameObject);
            state[laser.laserSprite.gameObject.name + " sprite"] = laser.laserSprite.sprite2D.name;
        }
        Show(game.valueLabel.gameObject);
        state["value label text"] = game.valueLabel.text;
        state["power button"] = game.powerButtonSprite.sprite2D.name;
        foreach (UI2DSprite button in game.colorButtons)
        {
            // Only exact white counts as lit; any other colour reads "gray".
            state[button.gameObject.name] = button.color == Color.white ? "white" : "gray";
        }
        foreach (Transform child in audio.transform)
        {
            AudioSource source = child.gameObject.GetComponent<AudioSource>();
            // A destroyed object tests false, so it drops out of the snapshot and Capture reports
            // it gone.
            if (child.gameObject)
            {
                // For example, "playing hum, loop True, mute False, volume 1, pitch 1".
                state[child.gameObject.name] = (source.isPlaying ? "playing " + source.clip.name : "stopped")
                    + $", loop {source.loop}, mute {source.mute}, volume {source.volume}, pitch {source.pitch}";
            }
        }
        // A key never set reads 0.
        state["currency"] = PlayerPrefs.GetInt("Currency").ToString();
        state["record"] = PlayerPrefs.GetInt("BestScore").ToString();
        return state;
    }
}
