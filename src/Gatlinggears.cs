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

        Skill _s = new Skill(skill.skillModel.Child_Skill_ID, skill.weaponModel.ID, SkillCastorType.Weapon);

        for (int i = -bullets / 2; i < bullets / 2 + 1; i++)
        {
            Vector3 ea = UnityEngine.Random.insideUnitSphere * 3 + bind_point.eulerAngles;       
            GameObject _skill_GO = Skill._Emit(_s, castorBattleAgent);
            _skill_GO.transform.eulerAngles = ea;
            _skill_GO.transform.position += _skill_GO.transform.forward * UnityEngine.Random.value;
        }

        Skill.Recovery("Gatlinggears", gameObject);
    }
}
