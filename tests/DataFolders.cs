// Test helper: the data folders the program's starts use, each new one in the temp folder, all deleted
// when the test that made them ends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Xunit.Sdk;

[assembly: DataFolders]

[AttributeUsage(AttributeTargets.Assembly)]
public sealed class DataFolders : BeforeAfterTestAttribute
{
    static readonly List<string> made = new List<string>();

    public static string New()
    {
        var folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        made.Add(folder);
        return folder;
    }

    public override void After(MethodInfo test)
    {
        foreach (var folder in made)
            try { Directory.Delete(folder, true); } catch (Exception) { }
        made.Clear();
    }
}
