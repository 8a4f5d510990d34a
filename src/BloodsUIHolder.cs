/*
 * Mirrors BloodsStore's alpha onto the UIPanel of the "Bloods" object under UIRoot each time that
 * store emits a change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BloodsUIHolder : UFUIHolder<BloodsUIHolder>
{
    private GameObject root;

    [Binding]
    private float alpha;

    public override void Init()
    {
        var root = GameObject.Find("UIRoot");
        // The local root shadows the field and is used only to look up the child.
        this.root = root.FindChild("Bloods");

        UFStore<BloodsStore>.Instance.AddChangeListener(OnUpdate);
    }

    public IEnumerator OnUpdate(Dictionary<string, object> state)
    {
        BindingUtils.Bind(state, this);
        // Unity's null test skips the update when "Bloods" was not found or has been destroyed.
        if (root)
        {
            root.UIPanel().alpha = alpha;
        }
        yield return 0;
    }

    public override GameObject GetRoot()
    {
        return root;
    }
}
