/*
 * Runs Unity game scripts in a simulated play host. Each test creates a new Play, builds
 * GameObjects by hand with Make and attaches the component under test. It then advances simulated
 * time with play.Host.Wait or taps colliders with play.Host.Tap, and checks transforms, component
 * state or recorded callbacks. Tri, Clip and With build the plain data the components read. The
 * only state shared between tests is statics such as TestDataManager.Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.NavMesh;
using UnityEngine;
using Xunit;

public class LooseScriptTests
{
    /// <summary>
    /// Reparenting under the given object lets Tap and FindChild reach the new object by a path
    /// such as "UI_skill01/back01".
    /// </summary>
    static GameObject Make(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// The three points are in mesh-local 2D space, where the second coordinate later lines up with
    /// world z.
    /// </summary>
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
        // The three triangles cover the local strip x 0..8, y 0..4, so with the part at (10,0,5)
        // the walkable area is world x 10..18, z 5..9.
        mesh.Triangles = new List<Triangle> { Tri(0, 0, 4, 0, 0, 4), Tri(4, 0, 4, 4, 0, 4), Tri(4, 0, 8, 0, 4, 4) };
        var world = mesh.GetData();
        // Point 1 of the first triangle is local (4,0); adding the part's x and z gives (4+10,
        // 0+5) = (14,5).
        Assert.Equal(new Vector2(14, 5), world[0].GetPoint(1));
        // A second call with an unchanged transform is expected to hand back the same cached list,
        // not a rebuilt one.
        Assert.Same(world, mesh.GetData());

        var enemy = Make("enemy");
        enemy.transform.position = new Vector3(10.5f, 0, 5.5f);
        var agent = enemy.AddComponent<DynamicNavMeshAgent>();
        agent.navMeshData = mesh;
        agent.speed = 4;
        // (30,30) lies outside every triangle, while (17,5.5) is local (7,0.5), inside the third
        // triangle because 7+0.5 ≤ 8.
        Assert.True(agent.PointIsOut(new Vector3(30, 0, 30)));
        Assert.False(agent.PointIsOut(new Vector3(17, 0, 5.5f)));
        var target = Make("target");
        target.transform.position = new Vector3(17, 0, 5.5f);
        enemy.AddComponent<TestDynamicNavMeshAgent>().target = target;
        // TestDynamicNavMeshAgent steers the agent toward target, and half a second in the agent
        // must still be on the mesh.
        play.Host.Wait(0.5f);
        Assert.False(agent.IsOut);
        // The start is 6.5 units from the target, so at speed 4 the walk takes about 1.6 s; 3.5 s
        // in total leaves time to settle within 0.1.
        play.Host.Wait(3f);
        Assert.True(Vector3.Distance(enemy.transform.position, target.transform.position) < 0.1f, enemy.transform.position.ToString());

        // An off-mesh destination sets IsOut at once, with no frame needed.
        agent.SetDestination(new Vector3(30, 0, 30));
        Assert.True(agent.IsOut);

        // Scaling must invalidate the cached data: local (4,0) scaled by 2 is (8,0), and adding
        // (10,5) gives (18,5).
        part.transform.localScale = new Vector3(2, 1, 2);
        Assert.Equal(new Vector2(18, 5), mesh.GetData()[0].GetPoint(1));
    }

    [Fact]
    public void UIDispatcherOpensWindowsAndDialogsWithTheirCallbacks()
    {
        var play = new Play();
        var root = Make("UIRoot");
        // Each screen gets a UIPanel for fading and a tappable back01 child.
        foreach (var url in new[] { "UI_mission01", "UI_main01", "UI_skill01", "UI_weapon01" })
        {
            var screen = Make(url, root);
            screen.AddComponent<UIPanel>();
            Make("back01", screen).AddComponent<BoxCollider>();
        }
        // Only the mission screen has a start button, and its txtday01 text is the mission id
        // later expected in TestDataManager.
        Make("start01", root.FindChild("UI_mission01")).AddComponent<BoxCollider>();
        Make("txtday01", root.FindChild("UI_mission01")).AddComponent<UILabel>().text = "MissionInfo_02";
        Make("data").AddComponent<TestDataManager>();
        var dispatcher = Make("dispatcher").AddComponent<UIDispatcher>();
        var calls = new List<string>();
        // Registering every callback type for two screens and logging "type url" makes the order
        // of dispatch visible in calls.
        foreach (UICallbackType type in Enum.GetValues(typeof(UICallbackType)))
            foreach (var url in new[] { "UI_main01", "UI_skill01" })
                dispatcher.RegisterUICallback(new UICallback(url, u => calls.Add(type + " " + u), type));
        // At startup only OnPostAwake fires, once per registered screen in registration order, and
        // the screens begin inactive.
        play.Host.Wait(0.1f);
        Assert.Equal(new[] { "OnPostAwake UI_main01", "OnPostAwake UI_skill01" }, calls);
        Assert.False(root.FindChild("UI_main01").activeSelf);

        // A plain intent activates the screen and fades its alpha from below 1 up to 1; OnPostOpen
        // comes after the fade ends.
        UIIntent.Create("UI_main01").Go();
        play.Host.Wait(0.5f);
        Assert.True(root.FindChild("UI_main01").activeSelf);
        Assert.True(root.FindChild("UI_main01").UIPanel().alpha < 1f);
        play.Host.Wait(2f);
        Assert.Equal(1f, root.FindChild("UI_main01").UIPanel().alpha);
        Assert.Equal("OnPostOpen UI_main01", calls.Last());

        // A Dialog view opens over the current screen and leaves UI_main01 active.
        UIIntent.Create("UI_skill01", UIViewType.Dialog).Go();
        play.Host.Wait(2.5f);
        Assert.True(root.FindChild("UI_main01").activeSelf);
        Assert.True(root.FindChild("UI_skill01").activeSelf);
        play.Host.Tap("UI_skill01/back01");
        play.Host.Wait(2.5f);
        Assert.False(root.FindChild("UI_skill01").activeSelf);
        // Closing the dialog is expected to log, in order, the main screen's intent, the dialog's
        // close, and the main screen closing and reopening.
        Assert.Equal(new[] { "OnIntent UI_main01", "OnPostClose UI_skill01", "OnPostClose UI_main01", "OnPostOpen UI_main01" }, calls.Skip(calls.Count - 4));

        UIIntent.Create("UI_mission01").Go();
        play.Host.Wait(2.5f);
        // Tapping start01 stores the label text as MissionID and hides the screen without any
        // further wait.
        play.Host.Tap("UI_mission01/start01");
        Assert.Equal("MissionInfo_02", TestDataManager.Instance.MissionID);
        Assert.False(root.FindChild("UI_mission01").activeSelf);
    }

    /// <summary>
    /// For ControlAttribute.Process, Name finds a descendant by name and FullPath finds one by path
    /// from the owner. The field type decides whether a GameObject or a component goes in, and a
    /// name with no match leaves the field null.
    /// </summary>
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
        // "ok" sits two levels below the owner, so a match by Name must search deeper than direct
        // children.
        ControlAttribute.Process(view);
        Assert.Same(ok, view.byName);
        Assert.Same(label, view.byPath);
        Assert.Null(view.missing);
    }

    class Listener : MonoBehaviour
    {
        public List<string> heard = new List<string>();
        /// <summary>
        /// Logging Time.time to one decimal lets the test check when the message arrived, not just
        /// that it did.
        /// </summary>
        void OnAttacked() { heard.Add("attacked@" + Time.time.ToString("0.0")); }
    }

    [Fact]
    public void SignalSenderDeliversEachMessageAfterItsDelay()
    {
        var play = new Play();
        var listener = Make("listener").AddComponent<Listener>();
        var sender = Make("sender").AddComponent<CoBehaviorTree>();
        // onlyOnce is set and SendSignals is called twice, so exactly one delivery is expected.
        var signal = new SignalSender { onlyOnce = true, receivers = new[] { new ReceiverItem { receiver = listener.gameObject, action = "OnAttacked", delay = 0.5f } } };
        signal.SendSignals(sender);
        signal.SendSignals(sender);
        // At 0.3 s the 0.5 s delay has not passed; after 0.8 s in total there is one entry stamped
        // 0.5.
        play.Host.Wait(0.3f);
        Assert.Empty(listener.heard);
        play.Host.Wait(0.5f);
        Assert.Equal(new[] { "attacked@0.5" }, listener.heard);
    }

    [Fact]
    public void ColorHelperGivesRankAndLightColours()
    {
        new Play();
        var sky = Make("sky");
        sky.AddComponent<Light>();
        sky.AddComponent<SkyColorManager>();
        // The static helpers are expected to reach the Light on the object that carries
        // SkyColorManager.
        ColorHelper.ChangeSkyColor(Color.yellow);
        ColorHelper.ChangeSkyIntensit(1.5f);
        Assert.Equal(Color.yellow, sky.light.color);
        Assert.Equal(1.5f, sky.light.intensity);
    }

    /// <summary>
    /// Sets a property through reflection, here for AnimationClip.length and
    /// ParticleSystem.duration, which the test cannot assign directly.
    /// </summary>
    static T With<T>(T target, string property, object value)
    {
        target.GetType().GetProperty(property).SetValue(target, value);
        return target;
    }

    static AnimationClip Clip(string name, float length)
    {
        return With(new AnimationClip { name = name }, "length", length);
    }

    [Fact]
    public void TestScriptsDoWhatTheySay()
    {
        var play = new Play();
        var anim = Make("soldier");
        anim.AddComponent<Animation>();
        var testAnim = anim.AddComponent<TestAnim>();
        testAnim.attack = Clip("attack", 1f);
        testAnim.idle = Clip("idle", 2f);
        var camera = Make("camera");
        var testCamera = camera.AddComponent<TestCamera>();
        // The camera is expected to sit at the second entry after startup, and one tap on "next"
        // moves it to the third position and angle.
        testCamera.Positions = new List<Vector3> { new Vector3(0, 1, 0), new Vector3(0, 2, 0), new Vector3(0, 3, 0) };
        testCamera.EulerAngles = new List<Vector3> { Vector3.zero, new Vector3(0, 90, 0), new Vector3(0, 180, 0) };
        testCamera.UI = Make("next");
        testCamera.UI.AddComponent<BoxCollider>();
        testCamera.UI.AddComponent<UIEventListener>();
        var label = Make("fps").AddComponent<UILabel>();
        Make("counter").AddComponent<TestFPS>().Label = label.gameObject;
        var water = Make("water");
        water.AddComponent<MeshRenderer>();
        water.AddComponent<TestWater>().t = 0.1f;
        var flash = Make("flash");
        flash.AddComponent<MeshRenderer>().enabled = false;
        flash.AddComponent<TestFlash>();
        var back = Make("back").AddComponent<UIEventListener>();
        back.gameObject.AddComponent<TestBack>().UEL = back;
        var hero = Make("hero");
        var heroRoll = Make("roll").AddComponent<TestHeroRoll>();
        heroRoll.UI = heroRoll.gameObject;
        heroRoll.UI.AddComponent<BoxCollider>();
        heroRoll.UI.AddComponent<UIEventListener>();
        heroRoll.HeroGo = hero;
        heroRoll.IsForward = true;
        play.Host.Wait(0.1f);
        // The short wait lets the start hooks run; TestBack must have hooked onClick by then.
        Assert.NotNull(back.onClick);

        Assert.True(anim.animation.IsPlaying("idle"));
        // TestAnim sets the time scale to 0.1. It is put back to 1 below so the later waits run at
        // normal speed.
        Assert.Equal(0.1f, Time.timeScale, 3);
        // Attack switches to the 1 s attack clip, and after the long wait idle is playing again.
        anim.SendMessage("Attack");
        play.Host.Wait(1f);
        Assert.True(anim.animation.IsPlaying("attack"));
        play.Host.Wait(10f);
        Assert.True(anim.animation.IsPlaying("idle"));
        Time.timeScale = 1f;

        Assert.Equal(new Vector3(0, 2, 0), camera.transform.position);
        play.Host.Tap("next");
        Assert.Equal(new Vector3(0, 3, 0), camera.transform.position);
        Assert.Equal(180f, camera.transform.eulerAngles.y, 2);
        play.Host.Tap("roll");
        play.Host.Wait(0.2f);
        // The roll moves the hero forward along z, past 1 after 0.2 s, and stops between 4 and 6
        // after 1.2 s. It then holds still.
        Assert.True(hero.transform.position.z > 1f);
        play.Host.Wait(1f);
        var rolled = hero.transform.position;
        Assert.InRange(rolled.z, 4f, 6f);
        play.Host.Wait(0.5f);
        Assert.Equal(rolled, hero.transform.position);

        play.Host.Wait(1f);
        // After this wait the counter label is expected to read 30.00 FPS in green.
        Assert.Equal("30.00 FPS", label.text);
        Assert.Equal(Color.green, label.color);
        // TestWater with t = 0.1 scrolls the texture offset, which has passed 1 by now.
        Assert.True(water.renderer.material.mainTextureOffset.y > 1f);
        flash.SendMessage("OnStartFiring");
        Assert.True(flash.renderer.enabled);
        flash.SendMessage("OnStopFiring");
        Assert.False(flash.renderer.enabled);

        // The caster at the origin is expected to hit the wall at z 5, turning its material blue
        // with the Transparent/Diffuse shader.
        var caster = Make("caster");
        caster.AddComponent<TestCast>();
        var wall = Make("wall");
        wall.transform.position = new Vector3(0, 0, 5);
        wall.AddComponent<BoxCollider>();
        wall.AddComponent<MeshRenderer>();
        play.Host.Wait(0.1f);
        Assert.Equal(Color.blue, wall.renderer.material.color);
        Assert.Equal("Transparent/Diffuse", wall.renderer.material.shader.name);

        var ball = Make("ball");
        ball.transform.position = new Vector3(0, 4.9f, 0);
        var from = Make("from");
        var to = Make("to");
        to.transform.position = new Vector3(10, 0, 0);
        var parabola = ball.AddComponent<TestParabola>();
        parabola.effectInitPosition = from.transform;
        parabola.effectTargetPosition = to.transform;
        // At t = 0.5, x is halfway from 0 to 10, so 5. The expected y is 4.9 less 1.225, which is
        // 0.5 × 9.8 × 0.5².
        parabola.t = 0.5f;
        play.Host.Wait(0.1f);
        Assert.Equal(new Vector3(5, 4.9f - 1.225f, 0), ball.transform.position);
    }

    [Fact]
    public void TestMenuStartsTheChosenMission()
    {
        var play = new Play();
        // Registering an empty "Main" scene lets the menu's level load complete.
        Engine.Scenes["Main"] = new string[0];
        Make("data").AddComponent<TestDataManager>();
        var panel = Make("panel");
        var menu = panel.AddComponent<TestMenu>();
        menu.panel = panel;
        var label5 = Make("label5", panel);
        label5.AddComponent<BoxCollider>();
        menu.label5 = label5.AddComponent<UIEventListener>();
        play.Host.Wait(0.1f);
        // The tap must store the mission id, clear IsAuto and hide the panel at once. Main loads
        // within 0.3 s, and the data manager survives the load.
        play.Host.Tap("panel/label5");
        Assert.Equal("MissionInfo_02", TestDataManager.Instance.MissionID);
        Assert.False(TestDataManager.Instance.IsAuto);
        Assert.False(panel.activeSelf);
        play.Host.Wait(0.3f);
        Assert.Equal("Main", Application.loadedLevelName);
        Assert.True(TestDataManager.Instance != null);
    }

    [Fact]
    public void WarFxScriptsRunTheirEffects()
    {
        var play = new Play();
        var shuriken = Make("shuriken");
        var system = shuriken.AddComponent<ParticleSystem>();
        system.loop = false;
        system.startLifetime = 0.2f;
        // With no loop, a 0.5 s duration and a 0.2 s lifetime, the system ends after about 0.7 s.
        // OnlyDeactivate then makes it deactivate rather than destroy.
        With(system, "duration", 0.5f);
        shuriken.AddComponent<WFX_AutoDestructShuriken>().OnlyDeactivate = true;
        system.Play();
        var smoke = Make("smoke");
        smoke.AddComponent<WFX_Demo_DeleteAfterDelay>().delay = 0.5f;
        var spin = Make("spin");
        spin.AddComponent<WFX_Demo_RandomDir>().max = new Vector3(0, 0, 0);
        var lamp = Make("lamp");
        lamp.AddComponent<WFX_LightFlicker>().time = 0.1f;
        var flicker = new List<bool>();
        play.Host.Wait(0.2f);
        // Sampling the light over twelve 1/30 s steps with a 0.1 s flicker time should catch it
        // both on and off.
        for (int i = 0; i < 12; i++) { flicker.Add(lamp.light.enabled); play.Host.Wait(1f / 30f); }
        Assert.Contains(true, flicker);
        Assert.Contains(false, flicker);
        play.Host.Wait(1.2f);
        Assert.False(shuriken.activeSelf);
        // Unity's overloaded == reports a destroyed object as null.
        Assert.True(smoke == null);

        var cam = Make("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 0, -10);
        var board = Make("board");
        var quad = new Mesh { vertices = new[] { new Vector3(0, 1, 0) } };
        board.AddComponent<ParticleSystemRenderer>().mesh = quad;
        board.AddComponent<WFX_ParticleMeshBillboard>();
        // Pitching the camera 90° about x means a billboard turns the vertex (0,1,0) into (0,0,1).
        cam.transform.eulerAngles = new Vector3(90, 0, 0);
        play.Host.Wait(0.1f);
        var turned = board.GetComponent<ParticleSystemRenderer>().mesh.vertices[0];
        Assert.True(new Vector3(0, 0, 1) == turned, turned.ToString());

        var wall = Make("wall");
        wall.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);
        cam.transform.eulerAngles = Vector3.zero;
        var demo = Make("demo").AddComponent<WFX_Demo>();
        var spark = Make("spark");
        spark.SetActive(false);
        demo.ParticleExamples = new[] { spark };
        wall.AddComponent<WFX_Demo_Wall>().demo = demo;
        // The camera at z -10 looks along +z, so the tap hits the 1-deep box's front face at z
        // -0.5, where the demo spawns a clone of its first example.
        play.Host.Tap("wall");
        // Single fails if the spawn made no clone or more than one.
        var spawned = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Single(g => g.name == "spark(Clone)");
        Assert.True(new Vector3(0, 0, -0.5f) == spawned.transform.position, spawned.transform.position.ToString());
    }

    [Fact]
    public void ChatParticipantGetsABubbleThatFollowsIt()
    {
        var play = new Play();
        Make("chat").AddComponent<ChatManager>();
        var hud = Make("HUD");
        hud.AddComponent<HUDRoot>();
        var bubble = Make("bubble");
        Make("text", bubble).AddComponent<HUDText>();
        var soldier = Make("soldier");
        var participant = soldier.AddComponent<ChatParticipant>();
        participant.prefab = bubble;
        play.Host.Wait(0.1f);
        Assert.NotNull(participant.hudText);
        // The bubble is instanced under the HUD root, so the HUDText's parent is the bubble copy,
        // which follows the soldier.
        Assert.Same(hud.transform, participant.hudText.transform.parent.parent);
        Assert.Same(soldier.transform, participant.hudText.transform.parent.GetComponent<UIFollowTarget>().target);

        var orphan = Make("alone");
        UnityEngine.Object.Destroy(hud);
        play.Host.Wait(0.1f);
        var lonely = orphan.AddComponent<ChatParticipant>();
        // With the HUD destroyed and HUDRoot.go cleared, the new participant has no HUD to join
        // and is expected to destroy itself.
        HUDRoot.go = null;
        play.Host.Wait(0.1f);
        Assert.True(lonely == null);
    }
}
