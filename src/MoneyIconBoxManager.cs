using UnityEngine;

public static class MoneyIconBoxManager {
    public static void Play(GameObject go, string type, int count) {
        var o = _Spawner.Spawn("UIPart/moneybox", Vector3.zero, Quaternion.identity);
        o.FindChild("moneyicon").UISprite().spriteName = type;
        o.FindChild("txtmoneycount").UILabel().text = "+" + count;
        o.transform.parent = GameObject.Find("UIRoot/Other").transform;

        var rPos = (Vector2)UICamera.currentCamera.WorldToScreenPoint(go.transform.position);
        o.GetCachedComponent<UIAnchor>().relativeOffset = new Vector2(rPos.x / Screen.width, rPos.y / Screen.height);
        o.GetCachedComponent<UIAnchor>().side = UIAnchor.Side.BottomLeft;

        o.GetCachedComponent<TweenUIAnchor>().from = o.GetCachedComponent<UIAnchor>().relativeOffset;
        o.GetCachedComponent<TweenUIAnchor>().to = o.GetCachedComponent<UIAnchor>().relativeOffset + new Vector2(0, 0.1f);

        Autodestruction.Attach(o, 2f);

        HaloManager.Play(go);
    }

    public static void PlayLabel(string id, string text) {
        var o = _Spawner.Spawn("UIPart/supportbox", Vector3.zero, Quaternion.identity);
        o.FindChild("supporticon").UISprite().spriteName = id;
        o.FindChild("txtsupport").UILabel().text = text;
        o.transform.parent = GameObject.Find("UIRoot/Other").transform;

        var rPos = new Vector3(0.5f, 0.5f);
        o.GetCachedComponent<UIAnchor>().relativeOffset = rPos;
        o.GetCachedComponent<UIAnchor>().side = UIAnchor.Side.BottomLeft;

        o.GetCachedComponent<TweenUIAnchor>().from = o.GetCachedComponent<UIAnchor>().relativeOffset;
        o.GetCachedComponent<TweenUIAnchor>().to = o.GetCachedComponent<UIAnchor>().relativeOffset + new Vector2(0, 0.1f);

        Autodestruction.Attach(o, 2f);
    }
}
