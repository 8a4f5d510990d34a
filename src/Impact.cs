/*
 * Binds an impact model to its skill. Install stores the caster's data, then queues the impact on
 * the target.
 */
using UnityEngine;

[System.Serializable]
public class Impact
{
    public BattleAgentBaseData CastorBaseDataCopy;

    public ImpactModel ImpModel;

    public Skill skill;

    public Impact(ImpactModel imp,Skill skill)
    {
        this.skill = skill;
        ImpModel = imp;
    }

    public void Install(BattleAgent target, BattleAgentBaseData castorBaseDataCopy)
    {
        this.CastorBaseDataCopy = castorBaseDataCopy;

        target.AddImpact(this);
    }
}
