/*
 * Holds a single alpha value for the blood overlay. An action sets it to full, and a separate
 * coroutine started by StartAnim lowers it by 0.01 per frame and emits a change each step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BloodsStore : UFStore<BloodsStore>
{
    [Binding]
    private float alpha;

    /// <summary>
    /// Runs forever: from 1.0 it takes about 100 frames to reach 0, after which alpha is clamped to
    /// 0 and no further changes are emitted.
    /// </summary>
    private IEnumerator anim()
    {
        while (true)
        {
            if (alpha > 0)
            {
                alpha -= 0.01f;
                yield return EmitChange();
            }
            else
            {
                alpha = 0.0f;
            }
            yield return null;
        }
    }


    public void StartAnim()
    {
        // Must be called once for the fade to run at all.
        AIContext.Instance.Run(anim());
    }

    public override Dictionary<string, object> GetInitState()
    {
        return new Dictionary<string, object>();
    }

    public override IEnumerator Execute(UFAction action)
    {
        switch (action.Type)
        {
            // Only raises alpha; the running anim loop publishes it on its next step.
            case "Action_ChangeBloods":
                {
                    alpha = 1.0f;
                    break;
                }
        }
        yield return 0;
    }
}
