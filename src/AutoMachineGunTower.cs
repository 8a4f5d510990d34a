using System.Linq;
using UnityEngine;

public class AutoMachineGunTower : MonoBehaviour
{
    public BattleAgent CastorBattleAgent;
    public Skill skill;
    public GameObject Effect;
    BattleAgent agent;
    float t;
    float t2;
    float distance;
    float freq = 1;
    public void Init(Skill skill, BattleAgent castorBattleAgent)
    {
        this.skill = skill;
        Transform castor_bind_point = typeof(BattleAgent).GetField(skill.skillModel.castor_bind_point).GetValue(castorBattleAgent) as Transform;
        this.transform.position = castor_bind_point.position;
        this.transform.rotation = Quaternion.identity;
        this.transform.SetPositionY(0);
        GameObject Castor_Effect = _Spawner.Spawn(skill.skillModel.Castor_Effect_ID, Vector3.zero, Quaternion.identity);
        Castor_Effect.transform.parent = this.transform;
        Castor_Effect.transform.localPosition = Vector3.zero;
        Castor_Effect.transform.localRotation = Quaternion.identity;
        CastorBattleAgent = castorBattleAgent;
        this.Effect = Castor_Effect;

        agent = this.gameObject.AddComponent<BattleAgent>();
        agent.AtkPoint1 = this.transform;
        agent.AtkPoint2 = this.gameObject.FindChild("AtkPoint2").transform;
        agent.AtkPoint3 = this.transform;
        agent.BaseData = castorBattleAgent.BaseData.Clone();
        freq = 1f / skill.weaponModel.dmg_list.Cast<float>();
        distance = skill.weaponModel.distance_list.Cast<float>();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        t += Time.deltaTime;
        if (t > skill.skillModel.each_duration)
        {
            _Spawner.Recovery(Effect);
            DestroyImmediate(this.gameObject);
            return;
        }

        GameObject ClosedEnemy = AIContext.Instance.GetClosedEnemy(this.gameObject);
        if (ClosedEnemy)
        {
            Transform weapon_01_A = this.gameObject.FindChild("weapon_01_A").transform;
            weapon_01_A.LookAt(ClosedEnemy.transform);
            Vector3 v = weapon_01_A.eulerAngles;
            v.x = 0;
            v.z = 0;
            weapon_01_A.eulerAngles = v;
        }

        t2 -= Time.deltaTime;

        if (t2 < 0 && AIContext.Instance.GetClosedEnemyDistnace(this.gameObject) < distance)
        {
            t2 = freq;
            agent.AddSkill(new Skill(skill.skillModel.Child_Skill_ID, skill.weaponModel.ID, SkillCastorType.Support));
        }
    }
}
