/*
 * Heals the caster once, entirely within Init: it plays the heal sound, attaches the caster effect
 * to the caster's bind point, destroys its own GameObject at once and then installs the skill's
 * Impact on the caster itself.
 */
using System.Linq;
using UnityEngine;

public class AddHp : MonoBehaviour
{
    public BattleAgent CastorBattleAgent;
    public Skill skill;

    public void Init(Skill skill, BattleAgent castorBattleAgent)
    {
        this.skill = skill;
        SoundManager.Instance.PlayOneShot(SoundManager.Instance.fx_heal);
        CastorBattleAgent = castorBattleAgent;
        // The bind point is the BattleAgent field whose name is stored in castor_bind_point, read
        // by reflection.
        Transform castor_bind_point = typeof(BattleAgent).GetField(skill.skillModel.castor_bind_point).GetValue(castorBattleAgent) as Transform;
        GameObject Castor_Effect = _Spawner.Spawn(skill.skillModel.Castor_Effect_ID, Vector3.zero, Quaternion.identity);
        Castor_Effect.transform.parent = castor_bind_point;
        Castor_Effect.transform.localPosition = Vector3.zero;
        Castor_Effect.transform.localRotation = Quaternion.identity;
        Castor_Effect.transform.SetLocalPositionY(0);

        DestroyImmediate(this.gameObject);

        Impact impact = new Impact(StaticDataManager.Instance.Impact.Data.Where(x => x.ID == skill.skillModel.Impact_ID).First(), skill);
        impact.Install(CastorBattleAgent, CastorBattleAgent.BaseData.Clone());
    }
}
