/*
 * Handles the rate window's action by closing the feature view and emitting its empty state.
 */
using System.Collections;
using System.Collections.Generic;

public class RateStore : UFStore<RateStore>
{
    public override Dictionary<string, object> GetInitState()
    {
        return new Dictionary<string, object>();
    }

    public override IEnumerator Execute(UFAction action)
    {
        switch (action.Type)
        {
            case "Action_HandleViewInside_UI_enjoy01":
                AndroidJavaManager.CloseFeatureView();
                // The coroutine yields the change and then yields 0 after the switch.
                yield return EmitChange();
                break;
        }
        yield return 0;
    }
}
