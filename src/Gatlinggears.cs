/*
 * Fires a burst of child-skill bullets from the caster's bind point with a small random spread. It
 * then hands its own object to Skill.Recovery under "Gatlinggears". All the work happens in Init,
 * and one child Skill built from Child_Skill_ID is shared by every bullet.
 */
using System;
using UnityEngine;

public class Gatlinggears : MonoBehaviour
{
    private GameObject prev;

    public BattleAgent CastorBattleAgent;

    private int bullets = 5;

    public Skill skill;

    public void Init(Skill skill, BattleAgent castorBattleAgent)
    {
        this.skill = skill;

        Transform bind_point = typeof(BattleAgent).GetField(skill.skillModel.castor_bind_point).GetValue(castorBattleAgent) as Transform;

        CastorBattleAgent = castorBattleAgent;

        Skill childSkill = new Skill(skill.skillModel.Child_Skill_ID, skill.weaponModel.ID, SkillCastorType.Weapon);

        // With bullets = 5, i runs from -2 to 2, so five bullets are emitted; i itself does not
        // affect the spread.
        for (int i = -bullets / 2; i < bullets / 2 + 1; i++)
        {
            Vector3 spreadAngles = UnityEngine.Random.insideUnitSphere * 3 + bind_point.eulerAngles;       
            GameObject bullet = Skill._Emit(childSkill, castorBattleAgent);
            bullet.transform.eulerAngles = spreadAngles;
            bullet.transform.position += bullet.transform.forward * UnityEngine.Random.value;
        }

        Skill.Recovery("Gatlinggears", gameObject);
    }
}
