/*
 * Places a temporary turret on the ground under the caster's bind point. Init gives the turret its
 * own BattleAgent, and Update turns the weapon_01_A child toward the closest enemy and, on a
 * cooldown, hands that agent a child skill to fire. The tower removes itself once each_duration
 * seconds have passed.
 */
using System.Linq;
using UnityEngine;

public class AutoMachineGunTower : MonoBehaviour
{
    public BattleAgent CastorBattleAgent;
    public Skill skill;
    public GameObject Effect;
    BattleAgent agent;
    float elapsed;
    float fireCooldown;
    float distance;
    float fireInterval = 1;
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

        // The tower fires through its own BattleAgent, with attack points on this object and its
        // AtkPoint2 child and a Clone of the caster's BaseData.
        agent = this.gameObject.AddComponent<BattleAgent>();
        agent.AtkPoint1 = this.transform;
        agent.AtkPoint2 = this.gameObject.FindChild("AtkPoint2").transform;
        agent.AtkPoint3 = this.transform;
        agent.BaseData = castorBattleAgent.BaseData.Clone();
        // One shot every 1/value seconds, so a value of 4 gives a 0.25 s interval.
        fireInterval = 1f / skill.weaponModel.dmg_list.Cast<float>();
        distance = skill.weaponModel.distance_list.Cast<float>();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed > skill.skillModel.each_duration)
        {
            _Spawner.Recovery(Effect);
            DestroyImmediate(this.gameObject);
            return;
        }

        GameObject closestEnemy = AIContext.Instance.GetClosedEnemy(this.gameObject);
        if (closestEnemy)
        {
            Transform weapon_01_A = this.gameObject.FindChild("weapon_01_A").transform;
            // LookAt followed by zeroing x and z keeps only the yaw, so the gun turns flat on the
            // ground.
            weapon_01_A.LookAt(closestEnemy.transform);
            Vector3 v = weapon_01_A.eulerAngles;
            v.x = 0;
            v.z = 0;
            weapon_01_A.eulerAngles = v;
        }

        // fireCooldown starts at 0 and keeps falling while no enemy is in range, so the first shot
        // comes on the first frame an enemy is closer than distance.
        fireCooldown -= Time.deltaTime;

        if (fireCooldown < 0 && AIContext.Instance.GetClosedEnemyDistnace(this.gameObject) < distance)
        {
            fireCooldown = fireInterval;
            agent.AddSkill(new Skill(skill.skillModel.Child_Skill_ID, skill.weaponModel.ID, SkillCastorType.Support));
        }
    }
}
