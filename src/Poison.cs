/*
 * Applies a skill's Impact once to every agent found by an AOE shape, then removes itself inside
 * the same Start call. Init must run first to set the position at the caster, a fixed rotation,
 * the target layers and the caster. Start picks the AOE component from the skill's AOE string and
 * queries it centred on this object's transform. It then destroys the object immediately.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// 毒气特效控制程序
/// </summary>
public class Poison : MonoBehaviour
{
    public SkillEffectLayer EffectLayers;
    public BattleAgent CastorBattleAgent;
    public float MaxDistance;

    private BaseSkillAOE skillAOE;
    private Transform initTransform;


    public Skill skill;

    public void Init(Skill skill, BattleAgent castorBattleAgent)
    {
       
        this.skill = skill;

        initTransform = transform;

        transform.position = castorBattleAgent.transform.position;
        // The orientation is fixed and does not follow the caster's facing; the AOE query uses
        // this transform.
        transform.rotation = Quaternion.Euler(270, 270, 0);
        MaxDistance = skill.skillModel.max_distance;

        CastorBattleAgent = castorBattleAgent;



        EffectLayers = (SkillEffectLayer)Enum.Parse(typeof(SkillEffectLayer), skill.skillModel.target_layer);        
    }



    void Start()
    {
        // If AOE matches none of the four names, skillAOE stays null and the EffectLayers
        // assignment below throws.
        if (skill.skillModel.AOE == SkillAOE.Point.ToString())
        {
            skillAOE = gameObject.AddComponent<PointSkillAOE>();
        }
        else if (skill.skillModel.AOE == SkillAOE.Line.ToString())
        {
            skillAOE = gameObject.AddComponent<LineSkillAOE>();
        }
        else if (skill.skillModel.AOE == SkillAOE.Sector.ToString())
        {
            skillAOE = gameObject.AddComponent<SectorSkillAOE>();

        }
        else if (skill.skillModel.AOE == SkillAOE.Sphere.ToString())
        {
            skillAOE = gameObject.AddComponent<SphereSkillAOE>();
        }
        // A sphere AOE gets a fixed 1-unit radius here; MaxDistance is not applied to it.
        if (skillAOE is SphereSkillAOE)
            ((SphereSkillAOE)skillAOE).Radius = 1f;
        skillAOE.EffectLayers = EffectLayers;

        findBattleAgents();

      

        // The object exists for a single query, because it is destroyed within Start.
        UnityEngine.Object.DestroyImmediate(gameObject);
    }
    



    void findBattleAgents()
    {
        
        skillAOE.GetBattleAgents(initTransform).ForEach(e =>
        {
            Impact impact = new Impact(StaticDataManager.Instance.Impact.Data.Where(x => x.ID == skill.skillModel.Impact_ID).First(), skill);
            impact.Install(e, CastorBattleAgent.BaseData.Clone());
        });

       
    }
}
