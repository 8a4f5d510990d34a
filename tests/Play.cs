// Test helper: an engine with no scene on a fresh temporary data folder, driven through a Host, for the
// parts that are tried on objects a test builds itself.
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Play
{
    public readonly Host Host;

    public Play(string folder = null)
    {
        Engine.Echo = false;
        Folder = folder ?? DataFolders.New();
        Host = new Host(Folder) { Output = new StringWriter() };
        Engine.Start(Folder);
        Engine.Frame();
    }

    public string Folder { get; private set; }

    /// Quits as the player would and starts the program again on the same data folder.
    public Play Restart()
    {
        Host.Quit();
        return new Play(Folder);
    }

    public bool Logged(string text) { return Engine.Log.Exists(l => l.Contains(text)); }
}
