/*
 * Emits five child-skill bullets from the caster's bind point with a wide random spread, then
 * passes its own object to Skill.Recovery under "Shotgun". Everything happens in Init. The spread
 * is scaled by 20, and each bullet's position gets up to 0.1 units of random offset.
 */
using System;
using System.Linq;
using UnityEngine;

// <summary>
/// 弹丸程序
/// </summary>
public class Shotgun : MonoBehaviour
{
    public BattleAgent CastorBattleAgent;

    private int bullets = 5;

    public Skill skill;

    public void Init(Skill skill, BattleAgent castorBattleAgent)
    {
        Transform bind_point = typeof(BattleAgent).GetField(skill.skillModel.castor_bind_point).GetValue(castorBattleAgent) as Transform;

        CastorBattleAgent = castorBattleAgent;

        // First() throws when no Skill row has Child_Skill_ID, so a missing child skill stops Init
        // before any bullet is emitted.
        SkillModel model = StaticDataManager.Instance.Skill.Data.Where(e => e.ID == skill.skillModel.Child_Skill_ID).First();

        Skill childSkill = new Skill(skill.skillModel.Child_Skill_ID, skill.weaponModel.ID, SkillCastorType.Weapon);

       

        for (int i = -bullets / 2; i < bullets / 2 + 1; i++)
        {
            // insideUnitSphere × 20 shifts each Euler axis by less than 20 degrees, added to the
            // bind point's world rotation.
            Vector3 spreadAngles = UnityEngine.Random.insideUnitSphere * 20 + bind_point.eulerAngles;
            GameObject bullet = Skill._Emit(childSkill, castorBattleAgent);  
            bullet.transform.eulerAngles = spreadAngles;
            bullet.transform.position += UnityEngine.Random.insideUnitSphere * 0.1f;
        }

        Skill.Recovery("Shotgun", gameObject);
    }
}
