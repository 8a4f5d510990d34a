// The host does the engine's part: it starts the engine stand-in, loads a scene by instantiating that
// scene's root prefabs, runs frames and takes the player's input as typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class Host
{
    /// Scene name -> the root prefabs (paths under src/Resources) that make up the scene.
    public static readonly Dictionary<string, string[]> SceneTable = new Dictionary<string, string[]>();

    public const string FirstScene = "Loading";

    public string DataFolder { get; private set; }

    public TextWriter Output { get; set; } = Console.Out;

    public Host(string dataFolder) { DataFolder = dataFolder; }

    public static string DefaultDataFolder
    {
        get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".shooting-game"); }
    }

    public void Start()
    {
        Engine.Start(DataFolder);
        Engine.Scenes.Clear();
        foreach (var scene in SceneTable) Engine.Scenes[scene.Key] = scene.Value;
        if (Engine.Scenes.ContainsKey(FirstScene)) Engine.LoadScene(FirstScene);
        Engine.Frame();
    }

    public bool Quitting { get { return Engine.QuitRequested; } }

    public void Wait(float seconds) { Engine.RunSeconds(seconds); }

    public GameObject Find(string path)
    {
        var found = GameObject.Find(path);
        if (found != null) return found;
        var name = path.Split('/').Last();
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
            .FirstOrDefault(g => g.name == name && Matches(g, path));
    }

    static bool Matches(GameObject go, string path)
    {
        var parts = path.Split('/');
        var t = go.transform;
        for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
            if (t == null || t.name != parts[i]) return false;
        return true;
    }

    public void Press(string path) { Send(path, "OnPress", true); }

    public void Release(string path) { Send(path, "OnPress", false); }

    public void Tap(string path)
    {
        var go = Target(path);
        if (go == null) return;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        Engine.Frame();
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        Engine.Frame();
    }

    public void Drag(string path, float dx, float dy)
    {
        var go = Target(path);
        if (go == null) return;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        for (int i = 0; i < 10; i++)
        {
            go.SendMessage("OnDrag", new Vector2(dx / 10f, dy / 10f), SendMessageOptions.DontRequireReceiver);
            Engine.Frame();
        }
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        Engine.Frame();
    }

    void Send(string path, string message, object arg)
    {
        var go = Target(path);
        if (go == null) return;
        go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        Engine.Frame();
    }

    GameObject Target(string path)
    {
        var go = Find(path);
        if (go == null) Output.WriteLine("no object " + path);
        return go;
    }

    public void Key(string name)
    {
        Output.WriteLine("key " + name + " has no receiver yet");
        Engine.Frame();
    }

    /// Prints every active object under the roots with its path, or the one named by path.
    public void Show(string path = null)
    {
        var roots = path == null ? UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject)
            : new[] { Find(path) }.Where(g => g != null);
        foreach (var root in roots)
            foreach (var t in root.GetComponentsInChildren<Transform>()) Output.WriteLine(PathOf(t));
    }

    public void Describe(string name)
    {
        var go = Find(name);
        if (go == null) { Output.WriteLine("no object " + name); return; }
        Output.WriteLine(PathOf(go.transform) + " active=" + go.activeInHierarchy + " position=" + go.transform.position
            + " components=" + string.Join(",", go.GetComponents<Component>().Select(c => c.GetType().Name)));
    }

    static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

    public void Quit() { Engine.Quit(); }

    /// Runs one typed command line; returns false once the program has quit.
    public bool Command(string line)
    {
        var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return !Quitting;
        var arg = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "wait": Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
            case "tap": Tap(arg); break;
            case "press": Press(arg); break;
            case "release": Release(arg); break;
            case "drag": Drag(arg, float.Parse(words[2]), float.Parse(words[3])); break;
            case "key": Key(arg); break;
            case "show": Show(arg); break;
            case "find": Describe(arg); break;
            case "quit": Quit(); break;
            default: Output.WriteLine("unknown command " + words[0]); break;
        }
        return !Quitting;
    }

    public static void Main(string[] args)
    {
        var host = new Host(args.Length > 0 ? args[0] : DefaultDataFolder);
        host.Start();
        string line;
        while (!host.Quitting && (line = Console.ReadLine()) != null) host.Command(line);
        host.Quit();
    }
}
