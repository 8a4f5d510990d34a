/*
 * Flies a UI drop icon from its current anchor offset to the anchor of end, then recycles it and
 * dispatches Action_GetBag for box drops or Action_GetCollection otherwise.
 */
using System.Collections;
using UnityEngine;

public class DropItem : MonoBehaviour
{
    public GameObject end;
    public DropPointType dropPointType;

    private void Start()
    {
        this.StartSimpleCoroutine(handleAnim(gameObject), true);
    }

    private IEnumerator handleAnim(GameObject go)
    {
        float t = 0f;
        Vector2 start = go.GetCachedComponent<UIAnchor>().relativeOffset;
        Vector2 end = this.end.GetCachedComponent<UIAnchor>().relativeOffset;
        while (t < 1.0f)
        {
            // The skill_quick_find bonus speeds up the flight: with 0.5 it takes about 0.67 s
            // instead of 1 s.
            t += Time.deltaTime * (1.0f + GameContextModel.Instance.skill_quick_find);
            go.GetCachedComponent<UIAnchor>().relativeOffset = Vector2.Lerp(start, end, t);
            yield return null;
        }
        _Spawner.Recovery(this.gameObject);
        if (dropPointType == DropPointType.BoxPoint)
        {
            UFAction action = new UFAction("Action_GetBag");
            action.PriorityHigh().Dispatch();
        }
        else
        {
            UFAction action = new UFAction("Action_GetCollection");
            action.PriorityHigh().Dispatch();
        }
    }
}
