/*
 * Applies a skill at once in a sphere around the caster. Init places the object at the caster's
 * bind point and sizes a sphere area by the skill's max_distance. It installs the skill's impact
 * on every agent that area returns around the bind point, then passes the object to
 * Skill.Recovery, all within the one call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//根据碰撞来攻击
public class CommonAttack : MonoBehaviour
{
    public SkillEffectLayer EffectLayers;//作用层级
    public BattleAgent CastorBattleAgent;//释放著
    public float MaxDistance;
    public Skill skill;

    private SphereSkillAOE skillAOE;
    private Transform initTransform;//初始点
    private Animation anim;
    private ImpactModel impactModel;
    public float Speed = 1;

    private bool started = false;

    public void Init(Skill skill, BattleAgent castorBattleAgent)
    {
        this.skill = skill;
        // First throws InvalidOperationException when no impact row matches Impact_ID.
        impactModel = StaticDataManager.Instance.Impact.Data.Where(x => x.ID == skill.skillModel.Impact_ID).First();

        var castorBindPoint = typeof(BattleAgent).GetField(skill.skillModel.castor_bind_point).GetValue(castorBattleAgent) as Transform;
        initTransform = castorBindPoint;
        transform.position = castorBindPoint.position;
        transform.rotation = castorBindPoint.rotation;

        this.skill.skillModel = skill.skillModel;

        Speed = skill.skillModel.speed;
        CastorBattleAgent = castorBattleAgent;
        EffectLayers = GameInfo.GetSkillEffectLayer(skill.skillModel.target_layer);
        MaxDistance = skill.skillModel.max_distance;
        // An existing SphereSkillAOE is reused, so an object put through Init again does not gain
        // a second one.
        skillAOE = gameObject.GetComponent<SphereSkillAOE>();
        if (!skillAOE)
        {
            skillAOE = gameObject.AddComponent<SphereSkillAOE>();
        }
        skillAOE.Radius = MaxDistance;
        skillAOE.EffectLayers = EffectLayers;

        findBattleAgents();
        Skill.Recovery("CommonAttack", gameObject);
    }

    private void findBattleAgents()
    {
        List<BattleAgent> battleAgents = skillAOE.GetBattleAgents(initTransform);
        for (int i = 0; i < battleAgents.Count; i++)
        {
            BattleAgent battleAgent = battleAgents[i];

            Impact impact = new Impact(impactModel, skill);
            // Each agent gets its own Impact built from the same model.
            impact.Install(battleAgent, CastorBattleAgent.BaseData.Clone());
        }
    }
}
