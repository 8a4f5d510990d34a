/*
 * Collects the BattleAgents inside a skill's area of effect, and each subclass picks the shape: a
 * capsule sweep, a single ray that keeps only the hit nearest the caster, a flat cone, or a
 * sphere. Every query filters colliders by EffectLayers used as a layer mask and returns a new
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.AI;

public abstract class BaseSkillAOE:MonoBehaviour
{
    /// <summary>
    /// Cast to int and passed as the physics layer mask, so its flag values must match Unity layer
    /// bits.
    /// </summary>
    public SkillEffectLayer EffectLayers;

    public float RaycastDistance=10;

    public abstract List<BattleAgent> GetBattleAgents(Transform initTransform);
}

public class LineSkillAOE : BaseSkillAOE
{
    public override List<BattleAgent> GetBattleAgents(Transform initTransform)
    {
        // Sweeps a capsule of radius 5 forward for RaycastDistance. Its end points sit 2 units
        // behind this object, one unit below and one above. initTransform is not used.
        return
            Physics.CapsuleCastAll(
            transform.position-transform.forward*2 - Vector3.up, transform.position - transform.forward * 2 + Vector3.up,5,transform.forward, RaycastDistance,(int)EffectLayers).Select(e=>e.transform.gameObject.GetCachedComponent<BattleAgent>()).ToList();
    }
}


public class PointSkillAOE:BaseSkillAOE
{
    public override List<BattleAgent> GetBattleAgents(Transform initTransform)
    {
        // The ray starts 2 units behind this object. The loop then keeps the hit closest to
        // initTransform, not to the ray origin, and skips null entries.
        List < BattleAgent > raycastHits =
            Physics.RaycastAll(transform.position - transform.forward*2, transform.forward, RaycastDistance, (int)EffectLayers).Select(e=>e.transform.gameObject.GetCachedComponent<BattleAgent>()).ToList();

        float min = float.MaxValue;
        BattleAgent  closest = null;
        for (int i = 0; i < raycastHits.Count; i++)
        {
            if(!raycastHits[i])
                continue;
            if(raycastHits[i] && raycastHits[i].transform)
            if ((raycastHits[i].transform.position - initTransform.position).magnitude < min)
            {
                min = (raycastHits[i].transform.position - initTransform.position).magnitude;
                closest = raycastHits[i];
            }
        }

        if (closest)
        {
            return new List<BattleAgent>
            {
                closest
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

        var colliders = Physics.OverlapSphere(initTransform.position, Radius,(int)EffectLayers);
        // Vector3.Angle is unsigned (0 to 180), so Semiangle is half the cone width. With 30, a
        // target 20 degrees to either side passes and one at 45 does not. Heights are zeroed, so
        // only the horizontal bearing counts.
        return colliders.Where(e =>
        {
            Vector3 toTarget = e.transform.position - initTransform.position;
            toTarget.y = 0;
            Vector3 forward = initTransform.forward;
            forward.y = 0;
            return angleBetween(toTarget,forward) < Semiangle;

        }).Select(e => e.transform.gameObject.GetCachedComponent<BattleAgent>()).ToList();
    }

    float angleBetween(Vector3 from, Vector3 to)
    {
        return Vector3.Angle(from, to);
    }
}

public class SphereSkillAOE : BaseSkillAOE
{
    public float Radius = 10;
    public override List<BattleAgent> GetBattleAgents(Transform initTransform)
    {
        // Centred on this object, not on initTransform.
        var colliders = Physics.OverlapSphere(transform.position, Radius,(int)EffectLayers);
        return colliders.Select(e => e.gameObject.GetCachedComponent<BattleAgent>()).ToList();
    }
}
