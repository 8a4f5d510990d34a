// Test helper: starts the program as a new process would, with the host, the game and the engine
// loaded anew in their own load context so that every static starts over, on a data folder that
// is kept across restarts. The game's objects are reached with dynamic.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

public sealed class Launch
{
    sealed class Context : AssemblyLoadContext
    {
        protected override Assembly Load(AssemblyName name)
        {
            var own = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            return name.Name == "Host" || name.Name == "Game" || name.Name == "Stubs" ? LoadFromAssemblyPath(own) : null;
        }
    }

    readonly Context context = new Context();

    public readonly dynamic Host;

    public readonly StringWriter Output = new StringWriter();

    public string Folder { get; private set; }

    public Launch(string folder = null)
    {
        Folder = folder ?? DataFolders.New();
        Type("UnityEngine.Engine").GetField("Echo").SetValue(null, false);
        Host = Activator.CreateInstance(Type("Host"), Folder);
        Host.Output = Output;
        Host.Start();
    }

    public Type Type(string name)
    {
        foreach (var file in new[] { "Host", "Game", "Stubs" })
        {
            var asm = context.Assemblies.FirstOrDefault(a => a.GetName().Name == file) ?? context.LoadFromAssemblyName(new AssemblyName(file));
            var found = asm.GetType(name);
            if (found != null) return found;
        }
        throw new ArgumentException("no type " + name);
    }

    /// A static property or field of a game type, e.g. Static("GameContextModel", "Instance").
    public dynamic Static(string type, string member)
    {
        var t = Type(type);
        var p = t.GetProperty(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy);
        return p != null ? p.GetValue(null) : t.GetField(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(null);
    }

    /// Every active object of the named type in the scene.
    public dynamic[] All(string type)
    {
        var found = (System.Collections.IEnumerable)Type("UnityEngine.Object").GetMethod("FindObjectsOfType", new[] { typeof(Type) }).Invoke(null, new object[] { Type(type) });
        return found.Cast<object>().Select(o => (dynamic)o).ToArray();
    }

    public dynamic New(string type, params object[] args) { return Activator.CreateInstance(Type(type), args); }

    /// A new object in the scene carrying the named component.
    public dynamic Add(string objectName, string component)
    {
        dynamic go = New("UnityEngine.GameObject", objectName);
        return go.AddComponent(Type(component));
    }

    /// Runs typed commands as the player would, one a line, and returns what the program printed.
    public string Do(params string[] lines)
    {
        Output.GetStringBuilder().Clear();
        foreach (var line in lines) Host.Command(line);
        return Output.ToString();
    }

    public bool Logged(string text) { return ((System.Collections.Generic.List<string>)Static("UnityEngine.Engine", "Log")).Exists(l => l.Contains(text)); }

    /// Quits as the player would and starts the program again on the same data folder.
    public Launch Restart()
    {
        Host.Quit();
        return new Launch(Folder);
    }
}
