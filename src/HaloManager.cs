/*
 * Spawns a halo effect at the object's position, shifted -1 on z and matching its world scale. It
 * plays the effect once with a sound effect and hands it to Autodestruction with 2.
 */
using UnityEngine;

public static class HaloManager
{
    public static void Play(GameObject go)
    {
        GameObject haloGo = _Spawner.Spawn("_UIEffect/Halo_01");
        haloGo.transform.position = go.transform.position;
        haloGo.transform.position += new Vector3(0, 0, -1.0f);

        haloGo.transform.localScale =
            go.transform.lossyScale;

        haloGo.transform.eulerAngles = new Vector3(270, 90.0f, 0.0f);
        haloGo.GetCachedComponent<UnscaledTimeParticle>().PlayOnce();
        SoundManager.Instance.PlayOneShot(SoundManager.Instance.fx_effect);
        Autodestruction.Attach(haloGo, 2);
    }
}
