/*
 * Spawns the item's model at this object's position and rotation when signalled, then disables
 * itself. It also offers a weighted random pick of reward IDs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DropAgent : MonoBehaviour
{
    public ItemInfoModel ItemInfo = default(ItemInfoModel);

    private void OnSignal()
    {
        Spawn(ItemInfo);
        enabled = false;
    }

    private void Spawn(ItemInfoModel itemInfo)
    {
        if (itemInfo == null) return;
        // A missing or empty model, or the value "0", means nothing is dropped.
        if (string.IsNullOrEmpty(itemInfo.model) || itemInfo.model == "0") return;
        _Spawner.Spawn(itemInfo.model, gameObject.transform.position,gameObject.transform.rotation);
    }

    /// <summary>
    /// Picks an entry with probability proportional to its weight. With weights 3 and 1 the roll is
    /// 0 to 3: rolls 0–2 give the first entry and 3 gives the second. When all weights are zero the
    /// first entry is returned; an empty list throws.
    /// </summary>
    public string WeightedRandom(List<RewardInfoModel> RewardInfos)
    {
        int totalWeight = RewardInfos.Select(e=>e.weight).Sum();
        int random = UnityEngine.Random.Range(0, totalWeight);
        for(int i = 0; i < RewardInfos.Count; i++)
        { 
            if (random < RewardInfos[i].weight) 
                return RewardInfos[i].ItemInfo_ID;
            random -= RewardInfos[i].weight;
        }
        return RewardInfos[0].ItemInfo_ID;// default
    }
}
