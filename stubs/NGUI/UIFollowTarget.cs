// Stand-in for NGUI's UIFollowTarget: keeps a UI object over the screen point where the game camera sees its target.
using UnityEngine;

public class UIFollowTarget : MonoBehaviour
{
    public Transform target;
    public Camera gameCamera;
    public Camera uiCamera;

    void Update()
    {
        if (target == null) return;
        var game = gameCamera != null ? gameCamera : NGUIScreen.CameraFor(target.gameObject);
        if (game == null) return;
        var screen = NGUIView.Of(game).WorldToScreen(target.position);
        if (!game.orthographic && screen.z <= 0f) return;
        var ui = uiCamera != null ? NGUIView.Of(uiCamera) : NGUIScreen.For(gameObject);
        transform.position = ui.ScreenToWorld(new Vector3(screen.x, screen.y, ui.WorldToScreen(transform.position).z));
        var p = transform.localPosition;
        transform.localPosition = new Vector3(p.x, p.y, 0f);
    }
}
