/*
 * Unit tests for small effect components, each run inside a new Play whose Host.Wait advances game
 * time. Every test builds bare GameObjects carrying the components under test. It then waits fixed
 * spans and checks transforms, colours, alphas, scales or enabled flags against expected values.
 * The checks cover fading, rotation, timed self-destruction, unscaled-time playback and camera
 * shake. Make and Near are shared helpers.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectScriptTests
{
    static GameObject Make(string name) { return new GameObject(name); }

    /// <summary>
    /// The four absolute channel differences are summed, so the 0.01 tolerance covers all channels
    /// together. For example, red at 0.995 against 1 and alpha at 0.996 against 1 add up to 0.009,
    /// which counts as near.
    /// </summary>
    static bool Near(Color a, Color b) { return Mathf.Abs(a.r - b.r) + Mathf.Abs(a.g - b.g) + Mathf.Abs(a.b - b.b) + Mathf.Abs(a.a - b.a) < 0.01f; }

    [Fact]
    public void FadingAndFlashingScriptsChangeAlphaAndColour()
    {
        var play = new Play();
        var glass = Make("glass");
        glass.AddComponent<MeshRenderer>().sharedMaterial.color = Color.white;
        glass.AddComponent<AutoChangeAlpha>().TimeLimit = 1f;
        var badge = Make("badge");
        badge.AddComponent<UISprite>();
        var pulse = badge.AddComponent<AutoChangeUIAlpha>();
        pulse.alpha_from = 0.2f;
        var blink = Make("blink");
        blink.AddComponent<UIWidget>();
        blink.AddComponent<flashUIWidget>();
        var body = Make("enemy");
        var skin = Make("skin");
        skin.transform.parent = body.transform;
        skin.AddComponent<SkinnedMeshRenderer>();
        var flash = body.AddComponent<ChangeColor>();
        flash.TargetColor = Color.red;
        flash.TimeLimit = 0.5f;
        play.Host.Wait(0.5f);

        // The expected alpha is fifteen drops of 0.02 from 1, which gives 0.7, checked to three
        // decimals after half a second.
        Assert.Equal(1f - 15 * 0.02f, glass.renderer.sharedMaterial.color.a, 3);
        // The badge keeps an alpha of 1 until StartChangeAlpha is set. After that, half a second
        // brings it below 1.
        Assert.Equal(1f, badge.GetComponent<UISprite>().alpha);
        // Halfway through its flash, the widget's alpha is near 0.55, checked to one decimal.
        Assert.Equal(0.55f, blink.GetComponent<UIWidget>().alpha, 1);
        pulse.StartChangeAlpha = true;
        play.Host.Wait(0.5f);
        Assert.True(badge.GetComponent<UISprite>().alpha < 1f);

        // The cover colour starts black. OnAttacked moves the child skin towards TargetColor
        // within the 0.5 second TimeLimit, and 0.6 seconds later the colour is black again.
        Assert.Equal(Color.black, skin.renderer.material.GetColor("_CoverColor"));
        body.SendMessage("OnAttacked");
        play.Host.Wait(0.5f);
        Assert.True(Near(Color.red, skin.renderer.material.GetColor("_CoverColor")));
        play.Host.Wait(0.6f);
        Assert.True(Near(Color.black, skin.renderer.material.GetColor("_CoverColor")));
    }

    [Fact]
    public void MovingAndTimedScriptsTurnFireAndExpire()
    {
        var play = new Play();
        var fan = Make("fan");
        // At 90 degrees a second about the up axis, one second turns the fan to y = 90.
        fan.AddComponent<Rotate>().axis = Vector3.up;
        fan.GetComponent<Rotate>().rate = 90;
        var wheel = Make("wheel");
        // AutoRotate does nothing until StartRotate is set. After that, one second with an Angle
        // of (0, 1, 0) is expected to give 30 degrees.
        var spin = wheel.AddComponent<AutoRotate>();
        spin.Angle = new Vector3(0, 1, 0);
        var gun = Make("gun");
        var muzzle = Make("muzzle");
        muzzle.transform.parent = gun.transform;
        gun.AddComponent<AutoFire>().muzzleFlashFront = muzzle;
        var shell = Make("shell");
        // The shell is due to go after 0.5 seconds. By the later check, Unity's overloaded ==
        // reports the destroyed object as null.
        Autodestruction.Attach(shell, 0.5f);
        var lamp = Make("lamp");
        lamp.AddComponent<Light>();
        lamp.AddComponent<LightFlicker>();
        var enemy = Make("enemy");
        enemy.transform.position = new Vector3(3, 0, 4);
        var mark = Make("mark");
        // The mark follows the enemy to (3, 0, 4). Once the enemy is destroyed, the mark is gone
        // too by the final check.
        CheckDeadManager.Attach(mark, enemy);
        play.Host.Wait(1f);
        Assert.Equal(new Vector3(3, 0, 4), mark.transform.position);
        Object.Destroy(enemy);

        Assert.Equal(90f, fan.transform.eulerAngles.y, 0);
        Assert.Equal(0f, wheel.transform.eulerAngles.y);
        spin.StartRotate = true;
        play.Host.Wait(1f);
        Assert.Equal(30f, wheel.transform.eulerAngles.y, 0);
        // AutoFire is firing with its muzzle flash child active, and OnStopFire hides the flash at
        // once.
        Assert.True(gun.GetComponent<AutoFire>().firing);
        Assert.True(muzzle.activeSelf);
        gun.SendMessage("OnStopFire");
        Assert.False(muzzle.activeSelf);
        Assert.True(shell == null);
        // The flickering light's intensity is expected within 1.5 to 1.85.
        Assert.InRange(lamp.light.intensity, 1.5f, 1.85f);
        Assert.True(mark == null);
    }

    [Fact]
    public void UnscaledScriptsPlayWhileTimeStands()
    {
        var play = new Play();
        var clip = new AnimationClip { name = "pop", wrapMode = WrapMode.ClampForever };
        // The clip length is set to 0.5 seconds through reflection, so "pop" ends within the waits
        // below.
        clip.GetType().GetProperty("length").SetValue(clip, 0.5f);
        var star = Make("star");
        star.AddComponent<Animation>().AddClip(clip, "pop");
        var unscaled = star.AddComponent<UnscaledTimeAnimation>();
        var halo = (GameObject)Object.Instantiate(Resources.Load("_UIEffect/Halo_01"));
        halo.particleSystem.startLifetime = 0.27f;
        halo.particleSystem.GetType().GetProperty("duration").SetValue(halo.particleSystem, 0f); // a burst: every particle leaves at once
        var haloScript = halo.GetComponent<UnscaledTimeParticle>();
        var old = Make("sparks");
        old.AddComponent<ParticleEmitter>().emit = false;
        old.AddComponent<UnscaledTimeOldParticle>();
        var counter = Make("count");
        counter.AddComponent<UILabel>();
        counter.AddComponent<TweenScale>();
        var number = counter.AddComponent<UIRandomNumber>();
        play.Host.Wait(0.1f);

        // With time stopped, each unscaled script must still advance. After 0.2 seconds the
        // animation is past 0.1 seconds and the old emitter is emitting. After another 0.5 seconds
        // the 0.5 second clip has ended and the 0.27 second burst has died. A second PlayOnce then
        // restarts the clip.
        Time.timeScale = 0;
        unscaled.PlayOnce();
        haloScript.PlayOnce();
        old.GetComponent<UnscaledTimeOldParticle>().PlayOnce();
        play.Host.Wait(0.2f);
        Assert.True(unscaled.isPlaying);
        Assert.True(star.animation["pop"].time > 0.1f);
        Assert.True(old.particleEmitter.emit);
        play.Host.Wait(0.5f);
        Assert.False(unscaled.isPlaying);
        Assert.False(halo.particleSystem.IsAlive());
        unscaled.PlayOnce();
        play.Host.Wait(0.2f);
        Assert.True(unscaled.isPlaying);
        // timeScale is set back to 1 so that the counter below runs on normal time.
        Time.timeScale = 1;

        // Run(12) shows 6 after 0.2 seconds and 12 by 0.7 seconds, when its TweenScale is turned
        // off. A later Run(5) ends on 5.
        number.Run(12);
        play.Host.Wait(0.2f);
        Assert.Equal("6", counter.GetComponent<UILabel>().text);
        play.Host.Wait(0.5f);
        Assert.Equal("12", counter.GetComponent<UILabel>().text);
        Assert.False(counter.GetComponent<TweenScale>().enabled);
        number.Run(5);
        play.Host.Wait(0.5f);
        Assert.Equal("5", counter.GetComponent<UILabel>().text);
    }

    [Fact]
    public void GunFlashesFireEffectsAndCameraShakes()
    {
        var play = new Play();
        var flash = Make("flash");
        flash.AddComponent<MeshRenderer>();
        flash.AddComponent<MuzzleFlashEffect>();
        var spark = Make("spark");
        spark.AddComponent<GunFireFlashEffect>();
        var fireGo = Make("fire");
        var trail = fireGo.AddComponent<ParticleRenderer>();
        var fire = fireGo.AddComponent<FireEffect>();
        var blastGo = Make("blast");
        var blast = blastGo.AddComponent<ParticleSystem>();
        var fire2 = blastGo.AddComponent<FireEffect2>();
        var camera = Make("camera");
        var manager = camera.AddComponent<MainCameraManager>();
        var shake = camera.AddComponent<CameraShakeEffect>();
        // A curve flat at 1 keeps the shake strength constant over its whole time.
        shake.acsa = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
        var sway = camera.AddComponent<CameraShakeEffetct2>();
        sway.acsa = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
        // MainCameraManager moves the camera only through the handlers in this list, so both
        // shakes must be added here.
        manager.Handlers = new System.Collections.Generic.List<MainCameraHandler> { shake, sway };
        play.Host.Wait(0.1f);

        // The flash renderer stays hidden until OnStartFiring. After that, both the flash and the
        // spark stay within a scale of 0.5 to 1.5.
        Assert.False(flash.renderer.enabled);
        flash.SendMessage("OnStartFiring");
        Assert.True(flash.renderer.enabled);
        play.Host.Wait(0.1f);
        Assert.InRange(flash.transform.localScale.x, 0.5f, 1.5f);
        Assert.InRange(spark.transform.localScale.x, 0.5f, 1.5f);
        // FireEffect stretches the trail above minLength. After 2.5 seconds it is disabled with
        // the length back at minLength, and FireEffect2 does the same with the blast's startSpeed.
        Assert.True(trail.lengthScale > fire.minLength);
        play.Host.Wait(2.5f);
        Assert.False(fire.enabled);
        Assert.Equal(fire.minLength, trail.lengthScale, 2);
        Assert.False(fire2.enabled);
        Assert.Equal(fire2.minLength, blast.startSpeed);

        Assert.True(camera.transform.position == Vector3.zero);
        // A shake of 0.5 moves the camera off the origin. About 0.6 seconds later both shakes are
        // over and the camera is back at zero.
        shake.shake = 0.5f;
        sway.shake = 0.5f;
        play.Host.Wait(0.1f);
        Assert.NotEqual(0f, camera.transform.position.magnitude);
        play.Host.Wait(0.6f);
        Assert.True(camera.transform.position == Vector3.zero);
    }
}
