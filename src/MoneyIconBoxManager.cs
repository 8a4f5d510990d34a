/*
 * Spawns short-lived popups under UIRoot/Other. Play shows "+count" with an icon at the screen
 * position of a world object, tweens it upward, removes it after two seconds, and plays a halo on
 * that object. PlayLabel shows an icon and text starting from the screen centre.
 */
using UnityEngine;

public static class MoneyIconBoxManager {
    public static void Play(GameObject go, string icon, int count) {
        var moneyBox = _Spawner.Spawn("UIPart/moneybox", Vector3.zero, Quaternion.identity);
        moneyBox.FindChild("moneyicon").UISprite().spriteName = icon;
        moneyBox.FindChild("txtmoneycount").UILabel().text = "+" + count;
        moneyBox.transform.parent = GameObject.Find("UIRoot/Other").transform;

        var rPos = (Vector2)UICamera.currentCamera.WorldToScreenPoint(go.transform.position);
        // The screen point is converted to a fraction of the screen size, measured from the
        // bottom-left. For example, (480,320) on a 960x640 screen gives (0.5,0.5).
        moneyBox.GetCachedComponent<UIAnchor>().relativeOffset = new Vector2(rPos.x / Screen.width, rPos.y / Screen.height);
        moneyBox.GetCachedComponent<UIAnchor>().side = UIAnchor.Side.BottomLeft;

        // The tween's start is read from the offset just set, so the box starts where it is
        // anchored and rises by a tenth of the screen height.
        moneyBox.GetCachedComponent<TweenUIAnchor>().from = moneyBox.GetCachedComponent<UIAnchor>().relativeOffset;
        moneyBox.GetCachedComponent<TweenUIAnchor>().to = moneyBox.GetCachedComponent<UIAnchor>().relativeOffset + new Vector2(0, 0.1f);

        Autodestruction.Attach(moneyBox, 2f);

        HaloManager.Play(go);
    }

    public static void PlayLabel(string id, string text) {
        var supportBox = _Spawner.Spawn("UIPart/supportbox", Vector3.zero, Quaternion.identity);
        supportBox.FindChild("supporticon").UISprite().spriteName = id;
        supportBox.FindChild("txtsupport").UILabel().text = text;
        supportBox.transform.parent = GameObject.Find("UIRoot/Other").transform;

        // The point (0.5,0.5) places the label at the screen centre.
        var rPos = new Vector3(0.5f, 0.5f);
        supportBox.GetCachedComponent<UIAnchor>().relativeOffset = rPos;
        supportBox.GetCachedComponent<UIAnchor>().side = UIAnchor.Side.BottomLeft;

        supportBox.GetCachedComponent<TweenUIAnchor>().from = supportBox.GetCachedComponent<UIAnchor>().relativeOffset;
        supportBox.GetCachedComponent<TweenUIAnchor>().to = supportBox.GetCachedComponent<UIAnchor>().relativeOffset + new Vector2(0, 0.1f);

        Autodestruction.Attach(supportBox, 2f);
    }
}
