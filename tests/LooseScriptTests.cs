using System;
using System.Collections.Generic;
using System.Linq;
using Game.NavMesh;
using UnityEngine;
using Xunit;

public class LooseScriptTests
{
    static GameObject Make(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        return go;
    }

    static Triangle Tri(float ax, float ay, float bx, float by, float cx, float cy)
    {
        return new Triangle { m_vecPoints = new[] { new Vector2(ax, ay), new Vector2(bx, by), new Vector2(cx, cy) } };
    }

    [Fact]
    public void AgentWalksOverTheNavMeshToItsTarget()
    {
        var play = new Play();
        var part = Make("_NavMeshData_A1");
        part.transform.position = new Vector3(10, 0, 5);
        var mesh = part.AddComponent<NavMeshData>();
        mesh.Triangles = new List<Triangle> { Tri(0, 0, 4, 0, 0, 4), Tri(4, 0, 4, 4, 0, 4), Tri(4, 0, 8, 0, 4, 4) };
        var world = mesh.GetData();
        Assert.Equal(new Vector2(14, 5), world[0].GetPoint(1));
        Assert.Same(world, mesh.GetData());

        var enemy = Make("enemy");
        enemy.transform.position = new Vector3(10.5f, 0, 5.5f);
        var agent = enemy.AddComponent<DynamicNavMeshAgent>();
        agent.navMeshData = mesh;
        agent.speed = 4;
        Assert.True(agent.PointIsOut(new Vector3(30, 0, 30)));
        Assert.False(agent.PointIsOut(new Vector3(17, 0, 5.5f)));
        var target = Make("target");
        target.transform.position = new Vector3(17, 0, 5.5f);
        enemy.AddComponent<TestDynamicNavMeshAgent>().target = target;
        play.Host.Wait(0.5f);
        Assert.False(agent.IsOut);
        play.Host.Wait(3f);
        Assert.True(Vector3.Distance(enemy.transform.position, target.transform.position) < 0.1f, enemy.transform.position.ToString());

        agent.SetDestination(new Vector3(30, 0, 30));
        Assert.True(agent.IsOut);
    }

    [Fact]
    public void UIDispatcherOpensWindowsAndDialogsWithTheirCallbacks()
    {
        var play = new Play();
        var root = Make("UIRoot");
        foreach (var url in new[] { "UI_mission01", "UI_main01", "UI_skill01", "UI_weapon01" })
        {
            var screen = Make(url, root);
            screen.AddComponent<UIPanel>();
            Make("back01", screen).AddComponent<BoxCollider>();
        }
        Make("start01", root.FindChild("UI_mission01")).AddComponent<BoxCollider>();
        Make("txtday01", root.FindChild("UI_mission01")).AddComponent<UILabel>().text = "MissionInfo_02";
        Make("data").AddComponent<TestDataManager>();
        var dispatcher = Make("dispatcher").AddComponent<UIDispatcher>();
        var calls = new List<string>();
        foreach (UICallbackType type in Enum.GetValues(typeof(UICallbackType)))
            foreach (var url in new[] { "UI_main01", "UI_skill01" })
                dispatcher.RegisterUICallback(new UICallback(url, u => calls.Add(type + " " + u), type));
        play.Host.Wait(0.1f);
        Assert.Equal(new[] { "OnPostAwake UI_main01", "OnPostAwake UI_skill01" }, calls);
        Assert.False(root.FindChild("UI_main01").activeSelf);

        UIIntent.Create("UI_main01").Go();
        play.Host.Wait(0.5f);
        Assert.True(root.FindChild("UI_main01").activeSelf);
        Assert.True(root.FindChild("UI_main01").UIPanel().alpha < 1f);
        play.Host.Wait(2f);
        Assert.Equal(1f, root.FindChild("UI_main01").UIPanel().alpha);
        Assert.Equal("OnPostOpen UI_main01", calls.Last());

        UIIntent.Create("UI_skill01", UIViewType.Dialog).Go();
        play.Host.Wait(2.5f);
        Assert.True(root.FindChild("UI_main01").activeSelf);
        Assert.True(root.FindChild("UI_skill01").activeSelf);
        play.Host.Tap("UI_skill01/back01");
        play.Host.Wait(2.5f);
        Assert.False(root.FindChild("UI_skill01").activeSelf);
        Assert.Equal(new[] { "OnIntent UI_main01", "OnPostClose UI_skill01", "OnPostClose UI_main01", "OnPostOpen UI_main01" }, calls.Skip(calls.Count - 4));

        UIIntent.Create("UI_mission01").Go();
        play.Host.Wait(2.5f);
        play.Host.Tap("UI_mission01/start01");
        Assert.Equal("MissionInfo_02", TestDataManager.Instance.MissionID);
        Assert.False(root.FindChild("UI_mission01").activeSelf);
    }

    class Controlled : MonoBehaviour
    {
        [Control(Name = "ok")] public GameObject byName;
        [Control(FullPath = "panel/ok")] public UILabel byPath;
        [Control(Name = "none")] public GameObject missing;
    }

    [Fact]
    public void ControlAttributeFillsFieldsFromChildren()
    {
        new Play();
        var owner = Make("dialog");
        var ok = Make("ok", Make("panel", owner));
        var label = ok.AddComponent<UILabel>();
        var view = owner.AddComponent<Controlled>();
        ControlAttribute.Process(view);
        Assert.Same(ok, view.byName);
        Assert.Same(label, view.byPath);
        Assert.Null(view.missing);
    }

    class Listener : MonoBehaviour
    {
        public List<string> heard = new List<string>();
        void OnAttacked() { heard.Add("attacked@" + Time.time.ToString("0.0")); }
    }

    [Fact]
    public void SignalSenderDeliversEachMessageAfterItsDelay()
    {
        var play = new Play();
        var listener = Make("listener").AddComponent<Listener>();
        var sender = Make("sender").AddComponent<CoBehaviorTree>();
        var signal = new SignalSender { onlyOnce = true, receivers = new[] { new ReceiverItem { receiver = listener.gameObject, action = "OnAttacked", delay = 0.5f } } };
        signal.SendSignals(sender);
        signal.SendSignals(sender);
        play.Host.Wait(0.3f);
        Assert.Empty(listener.heard);
        play.Host.Wait(0.5f);
        Assert.Equal(new[] { "attacked@0.5" }, listener.heard);
    }

    [Fact]
    public void ColorHelperGivesRankAndLightColours()
    {
        new Play();
        var helper = Make("colors").AddComponent<ColorHelper>();
        helper.color2 = Color.red;
        helper.cratecolor0 = Color.blue;
        helper.shotgun_night_light_color = Color.green;
        helper.shotgun_night_light_intensity = 0.7f;
        Assert.Equal(Color.red, ColorHelper.GetWeaponColorByRank(2));
        Assert.Equal(Color.blue, ColorHelper.GetCrateColorByRank(9));
        Assert.Equal(Color.green, ColorHelper.GetColorByGunTypeAndSky("shotgun", "night"));
        Assert.Equal(0.7f, ColorHelper.GetIntensityByGunTypeAndSky("shotgun", "night"));
        var sky = Make("sky");
        sky.AddComponent<Light>();
        sky.AddComponent<SkyColorManager>();
        ColorHelper.ChangeSkyColor(Color.yellow);
        ColorHelper.ChangeSkyIntensit(1.5f);
        Assert.Equal(Color.yellow, sky.light.color);
        Assert.Equal(1.5f, sky.light.intensity);
    }
}
