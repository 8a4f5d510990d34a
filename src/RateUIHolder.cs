/*
 * Wires the rate window's two buttons; both return to the result window with isFlash false, and
 * rate also calls AndroidJavaManager.Rate first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RateUIHolder : UFUIHolder<RateUIHolder>
{
    private GameObject root;

    private GameObject rate;
    private GameObject close;

    public override void Init()
    {
        var root = GameObject.Find("UIRoot");
        // The local root is UIRoot, and the field gets its UI_enjoy01 child.
        this.root = root.FindChild("UI_enjoy01");

        rate = GetRoot().FindChild("rate");
        close = GetRoot().FindChild("close");


        // Rate runs before the window change, so the result screen is requested after the rate
        // call returns.
        UIEventListener.Get(rate).onClick = (go) =>
        {
            AndroidJavaManager.Rate();
            new UFAction("Action_ShowWindow").AddProp("currentShow", "UI_failandsuccess01").AddProp("isFlash", false).PriorityHigh().Dispatch();
        };

        UIEventListener.Get(close).onClick = (go) =>
        {
            new UFAction("Action_ShowWindow").AddProp("currentShow", "UI_failandsuccess01").AddProp("isFlash", false).PriorityHigh().Dispatch();
        };


        // OnUpdate runs on BloodsStore changes; this holder declares no bound fields, so binding
        // sets nothing here.
        UFStore<BloodsStore>.Instance.AddChangeListener(OnUpdate);
    }

    public IEnumerator OnUpdate(Dictionary<string, object> state)
    {
        BindingUtils.Bind(state, this);
        yield return 0;
    }

    public override GameObject GetRoot()
    {
        return root;
    }
}
