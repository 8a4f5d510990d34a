/*
 * Tests of bundled libraries, called directly rather than through Launch. They cover the
 * ActiveStore repository, JsonDoodle conversion, X helpers, behaviour-tree nodes and the coroutine
 * tree. They also cover the A* priority queue, the virtual DOM, the expression cache and extension
 * helpers. Tests that need the engine create a Play and advance it with Host.Wait. Fixed and Say
 * are scripted nodes whose results and timing the tests set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ActiveStore;
using BehaviorLibrary;
using BehaviorLibrary.Components;
using BehaviorLibrary.Components.Conditionals;
using BehaviorLibrary.Components.Decorators;
using BehaviorLibrary.Components.Utility;
using JsonDoodle;
using UnityEngine;
using X;
using Xunit;

public class LibraryTests
{
    [Fact]
    public void TestConnetSavesQueriesDeletesAndReloadsAfterRestart()
    {
        var play = new Play();
        new GameObject("store demo").AddComponent<TestConnet>();
        play.Host.Wait(0.1f);
        // The demo saves entries, queries them and deletes some. The entries with IDs 0 and 1 are
        // logged, one name is never logged, and no PlayerPrefs key is left for entry 2.
        Assert.True(play.Logged("Name have fucker:[Fuckee: ID=0, Name=Fucker1]"));
        Assert.True(play.Logged("Name have fucker:[Fuckee: ID=1, Name=Fucker2]"));
        Assert.False(play.Logged("shit1"));
        Assert.False(PlayerPrefs.HasKey("AS#Fuckee@2"));

        // After a restart, Register followed by Update reloads the entries from PlayerPrefs, with
        // entry 0 holding the name the demo wrote last.
        play = play.Restart();
        ActiveStorer.Register<Fuckee>();
        ActiveStorer.Update();
        Assert.Equal(new[] { "0:Fucker3", "1:Fucker2" }, Fuckee.Repository.Select(f => f.UID + ":" + f.Name).ToArray());

        // A model kept across a reload saves its own changes.
        var kept = Fuckee.Repository.First();
        // Every change is followed by Update before the repository is read.
        ActiveStorer.Update();
        kept.Name = "Fucker4";
        kept.Save();
        ActiveStorer.Update();
        Assert.Equal(new[] { "0:Fucker4", "1:Fucker2" }, Fuckee.Repository.Select(f => f.UID + ":" + f.Name).ToArray());
        // ... and comes back when its entry was deleted meanwhile.
        Fuckee.Repository.First().Delete();
        kept.Save();
        ActiveStorer.Update();
        Assert.Equal(new[] { "0:Fucker4", "1:Fucker2" }, Fuckee.Repository.Select(f => f.UID + ":" + f.Name).ToArray());
        // ... and deleting it takes its entry out of the repository.
        ActiveStorer.Update();
        kept.Delete();
        Assert.Equal(new[] { "1:Fucker2" }, Fuckee.Repository.Select(f => f.UID + ":" + f.Name).ToArray());
    }

    /// <summary>
    /// Row checks long values, a string left null and a list of long through a round trip.
    /// </summary>
    public class Row { public long Count { get; set; } public string Name { get; set; } public List<long> Scores { get; set; } }

    [Fact]
    public void JsonDoodleTurnsObjectsIntoJsonAndBack()
    {
        var json = JsonConverter.Serialize(new Fuckee { UID = 3, Name = "a" });
        var back = JsonConverter.Deserialize<Fuckee>(json);
        Assert.Equal(3, back.UID);
        Assert.Equal("a", back.Name);

        // Both long and int targets are read from the same JSON numbers, in lists and in
        // dictionaries.
        Assert.Equal(new List<long> { 1, 2 }, JsonConverter.Deserialize<List<long>>("[1,2]"));
        Assert.Equal(1L, JsonConverter.Deserialize<Dictionary<string, long>>("{\"a\":1}")["a"]);
        Assert.Equal(new List<int> { 1, 2 }, JsonConverter.Deserialize<List<int>>("[1,2]"));
        Assert.Equal(2, JsonConverter.Deserialize<Dictionary<string, int>>("{\"a\":2}")["a"]);
        var row = JsonConverter.Deserialize<Row>(JsonConverter.Serialize(new Row { Count = 7, Scores = new List<long> { 5 } }));
        Assert.Equal(7, row.Count);
        Assert.Null(row.Name);
        Assert.Equal(new List<long> { 5 }, row.Scores);
    }

    [Serializable]
    public class Loot { public string Name; public List<int> Ids = new List<int>(); }
    public class Label { public string Name; public string Count { get; set; } }
    public class Source { public string Name = "crate"; public int Count { get; set; } = 4; }
    public class Shot : EventArgs { public int Damage; }

    [Fact]
    public void XHelpersCreateCloneMirrorAndRaise()
    {
        // Create takes a full type name, a constructor signature and its arguments. An unknown
        // name gives null rather than an exception.
        Assert.IsType<Loot>(DynamicObject.Create<Loot>(typeof(Loot).FullName, Type.EmptyTypes, new object[0]));
        Assert.Null(DynamicObject.Create<Loot>("NoSuchType", Type.EmptyTypes, new object[0]));

        var loot = new Loot { Name = "gun", Ids = { 1, 2 } };
        // Clone copies deeply: the copy's Ids list is a new list holding the same items.
        var copy = DynamicObject.Clone(loot);
        Assert.NotSame(loot, copy);
        Assert.NotSame(loot.Ids, copy.Ids);
        Assert.Equal(new[] { 1, 2 }, copy.Ids);

        var label = new Label();
        // MirrorTo copies by member name across fields and properties of different types,
        // converting the int 4 to "4". A null is copied too, and a list member ends up shared, not
        // copied.
        DynamicObject.MirrorTo(new Source(), label);
        Assert.Equal("crate", label.Name);
        Assert.Equal("4", label.Count);
        var twin = new Source();
        DynamicObject.MirrorTo(new Source { Name = null, Count = 9 }, twin);
        Assert.Null(twin.Name);
        Assert.Equal(9, twin.Count);
        var lootTwin = new Loot();
        DynamicObject.MirrorTo(loot, lootTwin);
        Assert.Same(loot.Ids, lootTwin.Ids);

        int got = 0;
        EventHandler<Shot> handler = (s, e) => got = e.Damage;
        // Raise calls the handler with the sender and the arguments, and a null handler does
        // nothing.
        EventHelper.Raise(handler, this, new Shot { Damage = 5 });
        EventHelper.Raise<Shot>(null, this, new Shot());
        Assert.Equal(5, got);
    }

    class Fixed : BehaviorComponent
    {
        readonly Queue<BehaviorReturnCode> codes;
        public int Calls;
        public Fixed(params BehaviorReturnCode[] codes) { this.codes = new Queue<BehaviorReturnCode>(codes); }
        /// <summary>
        /// Fixed hands out its codes in order and repeats the last one forever, so (Success,
        /// Failure) gives Success, Failure, Failure and so on. Calls counts every Behave.
        /// </summary>
        public override BehaviorReturnCode Behave() { Calls++; return codes.Count > 1 ? codes.Dequeue() : codes.Peek(); }
    }

    [Fact]
    public void BehaviorNodesDecideByTheirRules()
    {
        // A true test gives Success, a false one gives Failure, and a test that throws also gives
        // Failure.
        Assert.Equal(BehaviorReturnCode.Success, new Conditional(() => true).Behave());
        Assert.Equal(BehaviorReturnCode.Failure, new Conditional(() => false).Behave());
        Assert.Equal(BehaviorReturnCode.Failure, new Conditional(() => throw new Exception()).Behave());

        var child = new Fixed(BehaviorReturnCode.Success);
        // Counter(2) returns Running on the first two calls. On the third it runs the child once
        // and returns the child's Success, and on the fourth it starts over with Running. In four
        // calls the child runs only once.
        var counter = new Counter(2, child);
        var codes = Enumerable.Range(0, 4).Select(i => counter.Behave()).ToArray();
        Assert.Equal(new[] { BehaviorReturnCode.Running, BehaviorReturnCode.Running, BehaviorReturnCode.Success, BehaviorReturnCode.Running }, codes);
        Assert.Equal(1, child.Calls);

        var flaky = new Fixed(BehaviorReturnCode.Success, BehaviorReturnCode.Failure);
        // RepeatUntilFail turns the child's Success into Running and passes its Failure on.
        // Repeater returns Running even for a failing child. Succeeder turns Failure into Success
        // but passes Running through.
        var untilFail = new RepeatUntilFail(flaky);
        Assert.Equal(BehaviorReturnCode.Running, untilFail.Behave());
        Assert.Equal(BehaviorReturnCode.Failure, untilFail.Behave());
        Assert.Equal(BehaviorReturnCode.Running, new Repeater(new Fixed(BehaviorReturnCode.Failure)).Behave());
        Assert.Equal(BehaviorReturnCode.Success, new Succeeder(new Fixed(BehaviorReturnCode.Failure)).Behave());
        Assert.Equal(BehaviorReturnCode.Running, new Succeeder(new Fixed(BehaviorReturnCode.Running)).Behave());
    }

    [Fact]
    public void UtilitySelectorRunsThePairClosestToTheWorld()
    {
        var near = new Fixed(BehaviorReturnCode.Success);
        var far = new Fixed(BehaviorReturnCode.Failure);
        // With the world at (1, 0), the pair at (1, 1) is picked over the one at (0, 2), and far
        // is never called. A selector whose only pair sits at (0, 0) returns Failure even though
        // that pair's node would succeed.
        var selector = new UtilitySelector(() => new UtilityVector(1, 0),
            new UtilityPair(new UtilityVector(1, 1), near), new UtilityPair(new UtilityVector(0, 2), far));
        Assert.Equal(BehaviorReturnCode.Success, selector.Behave());
        Assert.Equal(0, far.Calls);
        Assert.Equal(BehaviorReturnCode.Failure, new UtilitySelector(() => new UtilityVector(1, 0),
            new UtilityPair(new UtilityVector(0, 0), near)).Behave());
    }

    class Say : ActionNode<List<string>>
    {
        readonly string word; readonly float pause; readonly bool enter;
        public Say(string word, float pause, bool enter = true) { this.word = word; this.pause = pause; this.enter = enter; }
        /// <summary>
        /// A Say built with enter set to false is never run, because IsInto returns that flag.
        /// </summary>
        public override bool IsInto(List<string> said) { return enter; }
        public override IEnumerator Behave(List<string> said, CoBehaviorTree tree)
        {
            // Each Say logs its word with the frame number, waits its pause, and then logs "done".
            said.Add(word + "@" + Time.frameCount);
            yield return new WaitForSeconds(pause);
            said.Add(word + " done");
        }
    }

    [Fact]
    public void CoroutineTreeRunsGroupsInTurnAndParallelTogether()
    {
        var play = new Play();
        var tree = new GameObject("tree").AddComponent<CoBehaviorTree>();
        var said = new List<string>();
        // The group runs its children in turn. After 0.5 seconds only A has started. By 1.5
        // seconds A has finished and B has run, while the skipped node never logs.
        tree.StartBehaviorTree(new GroupNode<List<string>>(new Say("A", 1f), new Say("skip", 0f, false), new Say("B", 0f)), said);
        play.Host.Wait(0.5f);
        Assert.Equal(1, said.Count);
        play.Host.Wait(1f);
        Assert.Equal(new[] { "A", "A done", "B", "B done" }, said.Select(s => s.Split('@')[0]));
        Assert.DoesNotContain("skip", string.Join(",", said));

        var together = new List<string>();
        tree.StartBehaviorTree(new ParallelGroupNode<List<string>>(new Say("C", 1f), new Say("D", 1f)), together);
        // Both C and D log on the frame the tree starts, before either of them waits.
        Assert.Equal(together[0].Split('@')[1], together[1].Split('@')[1]);

        var looped = new List<string>();
        // The loop restarts E each time it finishes, so a 0.2 second pause gives at least three
        // starts in one second.
        tree.StartBehaviorTree(new LoopNode<List<string>>(new Say("E", 0.2f)), looped);
        play.Host.Wait(1f);
        Assert.True(looped.Count(s => s.StartsWith("E@")) >= 3);
    }

    [Fact]
    public void PriorityQueueKeepsTheCheapestNodeFirst()
    {
        var queue = new AStarPriorityQueue();
        // First on an empty queue gives null. After the pushes it gives the lowest cost, and after
        // Remove the next lowest comes first.
        Assert.Null(queue.First());
        Node five = new Node { cost = 5 }, one = new Node { cost = 1 }, three = new Node { cost = 3 };
        queue.Push(five); queue.Push(one); queue.Push(three);
        Assert.Same(one, queue.First());
        queue.Remove(one);
        Assert.Same(three, queue.First());
        Assert.Equal(2, queue.Length);
        Assert.False(queue.Contains(one));
    }

    [Fact]
    public void VirtualDomMirrorsAGameObjectTree()
    {
        new Play();
        var root = new GameObject("A");
        var b = new GameObject("B");
        b.transform.parent = root.transform;
        new GameObject("C").transform.parent = b.transform;
        var manager = new ReactManager(root);
        // The virtual DOM is read from ReactManager's private root field. It mirrors A/B/C with
        // path, a Show state and an ID of its own for each node.
        var dom = (VirualDom)typeof(ReactManager).GetField("root", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(manager);
        var c = dom.GetChild("B").GetChild("C");
        Assert.Equal("A/B/C", c.Path);
        Assert.Equal(VirualDomState.Show, c.State);
        Assert.NotEqual(dom.ID, c.ID);
    }

    public class Scores { public int time; public int kill; }

    [Fact]
    public void ExpressionsCompileOnceAndRunOnTheirContext()
    {
        var play = new Play();
        new GameObject("expr").AddComponent<TestExpressionManager>();
        play.Host.Wait(0.1f);
        // TestExpressionManager is expected to log "b:True".
        Assert.True(play.Logged("b:True"));

        // Compile turns the string into a delegate over the fields of Scores. The same string and
        // delegate type give back the same cached delegate.
        var rule = ExpressionCacheManager.Compile<Func<Scores, bool>>("time == 200 || kill == 100");
        Assert.True(rule(new Scores { kill = 100 }));
        Assert.False(rule(new Scores { time = 1 }));
        Assert.Same(rule, ExpressionCacheManager.Compile<Func<Scores, bool>>("time == 200 || kill == 100"));
    }

    [Fact]
    public void SmallHelpersSplitJoinCastTimeAndMove()
    {
        // GetSplitList drops empty entries. AddItem appends with a comma, or with the separator
        // given. ToUnixTime counts seconds, so one day after 1970-01-01 gives 86400.
        Assert.Equal(new List<string> { "a", "b" }, "a,,b".GetSplitList());
        Assert.Equal("1,2,3", "1,2".AddItem(3));
        Assert.Equal("x|y", new List<string> { "x", "y" }.JoinList("|"));
        Assert.Equal(5, "5".Cast<int>());
        Assert.Equal(86400L, new DateTime(1970, 1, 2).ToUnixTime());
        Assert.Equal("a,b|c|d", "a,b|c".AddItem("d", "|"));
        // IsSameDay ignores the time of day. IsNextDay is false for dates two months apart, and
        // IsNextManyDay is true for dates four days apart.
        Assert.True(TimeHelper.IsSameDay(new DateTime(2020, 3, 1, 1, 0, 0), new DateTime(2020, 3, 1, 23, 0, 0)));
        Assert.False(TimeHelper.IsNextDay(new DateTime(2020, 1, 1), new DateTime(2020, 3, 2)));
        Assert.True(TimeHelper.IsNextManyDay(new DateTime(2020, 3, 1), new DateTime(2020, 3, 5)));
        var v = new Vector3(1, 2, 3);
        // SetX changes the local v itself, as the next check shows.
        v.SetX(7);
        Assert.Equal(new Vector3(7, 2, 3), v);

        var play = new Play();
        var parent = new GameObject("P");
        parent.transform.position = new Vector3(10, 0, 0);
        var child = new GameObject("Kid");
        child.transform.parent = parent.transform;
        // With the parent at (10, 0, 0), SetPositionY sets world y to 2 and SetLocalPositionX sets
        // local x to 1, which gives the world position (11, 2, 0).
        child.transform.SetPositionY(2);
        child.transform.SetLocalPositionX(1);
        Assert.Equal(new Vector3(11, 2, 0), child.transform.position);
        Assert.Same(child, parent.FindChild("Kid"));
        Assert.Equal("P/Kid", child.GetPath());

        var first = child.AddComponent<UILabel>();
        // UILabel() returns the cached label. Once the first label is destroyed and a wait passes,
        // it returns the second, and GetCachedComponents lists both remaining labels. A parent
        // with no label gives null. The destroyed object gone is dropped from the static
        // cacheComponents.
        Assert.Same(first, child.UILabel());
        var gone = new GameObject("gone");
        gone.UILabel();
        UnityEngine.Object.Destroy(first);
        UnityEngine.Object.Destroy(gone);
        play.Host.Wait(0.1f);
        UILabel second = child.AddComponent<UILabel>(), third = child.AddComponent<UILabel>();
        Assert.Same(second, child.UILabel());
        Assert.Equal(new Component[] { second, third }, child.GetCachedComponents("UILabel"));
        Assert.Null(parent.UILabel());
        var cache = (IDictionary)typeof(GameObjectExtensions).GetField("cacheComponents", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        Assert.False(cache.Contains(gone));

        var steps = new List<string>();
        parent.AddComponent<CoBehaviorTree>().StartCoroutine(CoroutineUtils.Chain(
            CoroutineUtils.Do(() => steps.Add("one")),
            CoroutineUtils.DelaySeconds(() => steps.Add("two"), 0.5f)));
        // Chain runs Do as soon as the coroutine starts, so "one" is present before any wait.
        // DelaySeconds adds "two" after 0.5 seconds.
        Assert.Equal(new[] { "one" }, steps);
        play.Host.Wait(0.7f);
        Assert.Equal(new[] { "one", "two" }, steps);
    }
}
