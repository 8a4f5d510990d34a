// The host does the engine's part: it starts the engine stand-in, loads a scene by instantiating that
// scene's root prefabs, runs frames and takes the player's input as typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class Host
{
    /// The menu's roots, in the order their Awakes need: the data and the services first, then the UI
    /// (whose mission map reads the data), the 3D menu, and FluxMenu, whose Awake runs every screen's Init.
    static readonly string[] MenuRoots =
    {
        "Scenes/Menu/StaticDataManager", "Scenes/Menu/SoundManager", "Scenes/Menu/ColorHelper",
        "Scenes/Menu/UIRouterFilterTiming", "Scenes/Menu/_Spawner", "Scenes/Menu/Back",
        "Scenes/Menu/UIRoot", "Scenes/Menu/Menu3D", "Scenes/Menu/FluxMenu", "Scenes/Menu/UnityHandler",
        "Scenes/Menu/ShopCrateTimeClock", "Scenes/Menu/ShopWeaponClock", "Scenes/Menu/LimitedTimeClock",
        "Scenes/Menu/RedPointManager", "Scenes/Menu/AchManager",
    };

    /// The mission scene's roots, in the order their Awakes need: the data and the services, the map
    /// generator, the sky light and the mission clock; then the mission itself, whose AIContext, UI
    /// (every in-game screen and the two sticks), camera and hero refer to each other. The menu's
    /// wiring has registered the in-game screens, and the loading action re-inits them, so no
    /// FluxShooting is in the scene. Main_Low differs only in the AIContext's run level.
    static string[] MainRoots(string mission)
    {
        return new[]
        {
            "Scenes/Menu/StaticDataManager", "Scenes/Menu/SoundManager", "Scenes/Main/ColorHelper",
            "Scenes/Menu/UIRouterFilterTiming", "Scenes/Main/_Spawner", "Scenes/Menu/Back", "Scenes/Menu/AchManager",
            "Scenes/Main/SkyColorManager", "Scenes/Main/MapGenerater", "Scenes/Main/__GameInit", mission,
        };
    }

    /// Scene name -> the root prefabs (paths under src/Resources) that make up the scene.
    public static readonly Dictionary<string, string[]> SceneTable = new Dictionary<string, string[]>
    {
        // The first scene: the device level, and what lives on through every scene.
        { "Loading", new[] { "Scenes/Loading/GameLevel", "Scenes/Loading/UIRootLoading", "Scenes/Loading/GameContextSaver", "Scenes/Loading/AchTimer" } },
        { "Menu", MenuRoots },
        { "Menu_Low", MenuRoots },
        { "Main", MainRoots("Scenes/Main/Mission") },
        { "Main_Low", MainRoots("Scenes/Main_Low/Mission") },
        // Passed through while loading: nothing of its own.
        { "Over", new string[0] },
    };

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

    /// The player's finger goes down on an object: NGUI delivers it if the object can be touched.
    public void Press(string path) { Deliver(path, UICamera.Press); Engine.Frame(); }

    public void Release(string path) { Deliver(path, UICamera.Release); Engine.Frame(); }

    /// A short touch: NGUI's press and click, and for a 3D object the mouse down on its collider.
    public void Tap(string path)
    {
        if (!Deliver(path, UICamera.Press)) return;
        var go = Find(path);
        var cam = Camera.main;
        if (cam != null) Input.BeginTouch(cam.WorldToScreenPoint(go.transform.position));
        Engine.Frame();
        if (go.collider != null && go.collider.enabled) go.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
        UICamera.Release(go);
        Input.EndTouch();
        Engine.Frame();
    }

    /// Drags the finger from an object by (dx, dy) screen pixels over a third of a second; what is
    /// behind the UI (the 3D menu) feels the finger even where no UI object takes it.
    public void Drag(string path, float dx, float dy)
    {
        var go = Find(path);
        if (go == null) { Output.WriteLine("no object " + path); return; }
        var touched = UICamera.Press(go);
        var start = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Input.BeginTouch(start);
        Engine.Frame();
        for (int i = 1; i <= 10; i++)
        {
            if (touched) UICamera.Drag(go, new Vector2(dx / 10f, dy / 10f));
            Input.MoveTouch(start + new Vector2(dx * i / 10f, dy * i / 10f));
            Engine.Frame();
        }
        if (touched) UICamera.Release(go);
        Input.EndTouch();
        Engine.Frame();
    }

    bool Deliver(string path, Func<GameObject, bool> touch)
    {
        var go = Find(path);
        if (go == null) { Output.WriteLine("no object " + path); return false; }
        if (!touch(go)) { Output.WriteLine(path + " can't be touched"); return false; }
        return true;
    }

    /// A key of the device, e.g. Escape for the Android back key.
    public void Key(string name)
    {
        Input.TapKey((KeyCode)Enum.Parse(typeof(KeyCode), name, true));
        Engine.RunFrames(2);
    }

    /// Prints the screens shown and each active label under the UI roots with its text, or only under path.
    public void Show(string path = null)
    {
        var roots = path != null ? new[] { Find(path) }.Where(g => g != null).ToList()
            : UnityEngine.Object.FindObjectsOfType<UIRoot>().Select(r => r.gameObject).ToList();
        foreach (var root in roots)
        {
            var screens = root.GetComponentsInChildren<UIPanel>().Where(p => p.transform.parent == root.transform).Select(p => p.name);
            Output.WriteLine("screens " + string.Join(" ", screens));
            foreach (var label in root.GetComponentsInChildren<UILabel>()) Output.WriteLine(PathOf(label.transform) + " \"" + label.text + "\"");
        }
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
