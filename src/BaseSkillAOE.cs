using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.AI;

public abstract class BaseSkillAOE:MonoBehaviour
{
    public SkillEffectLayer EffectLayers;

    public float RaycastDistance=10;

    public abstract List<BattleAgent> GetBattleAgents(Transform initTransform);
}

public class LineSkillAOE : BaseSkillAOE
{
    public override List<BattleAgent> GetBattleAgents(Transform initTransform)
    {
        List<BattleAgent> raycastHits = 
            Physics.CapsuleCastAll(
            transform.position-transform.forward*2 - Vector3.up, transform.position - transform.forward * 2 + Vector3.up,5,transform.forward, RaycastDistance,(int)EffectLayers).Select(e=>e.transform.gameObject.GetCachedComponent<BattleAgent>()).ToList();
        
        return raycastHits;
    }
}


public class PointSkillAOE:BaseSkillAOE
{
    public override List<BattleAgent> GetBattleAgents(Transform initTransform)
    {
        List < BattleAgent > raycastHits =
            Physics.RaycastAll(transform.position - transform.forward*2, transform.forward, RaycastDistance, (int)EffectLayers).Select(e=>e.transform.gameObject.GetCachedComponent<BattleAgent>()).ToList();

        float min = float.MaxValue;
        BattleAgent  transform1 = null;
        for (int i = 0; i < raycastHits.Count; i++)
        {
            if(!raycastHits[i])
                continue;
            if(raycastHits[i] && raycastHits[i].transform)
            if ((raycastHits[i].transform.position - initTransform.position).magnitude < min)
            {
                min = (raycastHits[i].transform.position - initTransform.position).magnitude;
                transform1 = raycastHits[i];
            }
        }

        if (transform1)
        {
            return new List<BattleAgent>
            {
                transform1
            };
        }

        return new List<BattleAgent>();
    }
}


/// <summary>
/// 扇形
/// </summary>
public class SectorSkillAOE : BaseSkillAOE
{

    public float Semiangle=30;


    public float Radius=5;



    public override List<BattleAgent> GetBattleAgents(Transform initTransform)
    {

        var ha = Physics.OverlapSphere(initTransform.position, Radius,(int)EffectLayers);
        return ha.Where(e =>
        {
            Vector3 e1 = e.transform.position - initTransform.position;
            e1.y = 0;
            Vector3 fo = initTransform.forward;
            fo.y = 0;
            return angle360(e1,fo) < Semiangle;

        }).Select(e => e.transform.gameObject.GetCachedComponent<BattleAgent>()).ToList();
    }

    float angle360(Vector3 from, Vector3 to)
    {
        float angle = Vector3.Angle(from, to);
        return angle;
    }
}

public class SphereSkillAOE : BaseSkillAOE
{
    public float Radius = 10;
    public override List<BattleAgent> GetBattleAgents(Transform initTransform)
    {
        var ha = Physics.OverlapSphere(transform.position, Radius,(int)EffectLayers);
        return ha.Select(e => e.gameObject.GetCachedComponent<BattleAgent>()).ToList();
    }
}
