/*
 * Keeps one shared sector attack alive at the caster's bind point for a short window. Create arms
 * a scan and resets a static one-second timer on every call, but builds the object only when none
 * exists. Repeated calls therefore extend its life and request fresh sweeps, still using the first
 * call's skill and caster. Start adds the sector area after Init has set range and layers. Each
 * armed Update sweeps that area once, spawns a hit effect on suitable enemies at the high run
 * level and installs the skill's impact; when the timer runs out, Stop is called.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FireGun : MonoBehaviour
{
    private static FireGun instance;
    public static FireGun Instance { get { return instance; } }

    public SkillEffectLayer EffectLayers;//作用层级
    public BattleAgent CastorBattleAgent;//释放著
    public float MaxDistance;
    public GameObject Effect;//发射物
    /// <summary>
    /// This timer is static and counted down with scaled deltaTime, so it halts while timeScale is
    /// 0. Example: a Create at 0 s and another at 0.6 s reset it to 1, so Stop runs about 1.6 s
    /// after the first call.
    /// </summary>
    private static float continueTime = 1f;
    private static bool scan = false;

    private SectorSkillAOE skillAOE;
    private Transform initTransform;

    public Skill skill;

    public static void Create(Skill skill, BattleAgent castorBattleAgent)
    {
        scan = true;
        continueTime = 1f;
        if (instance)
        {
            return;
        }
        GameObject go = new GameObject();
        go.name = "Skill_FireGun";
        var fireGun = go.AddComponent<FireGun>();
        fireGun.Init(skill, castorBattleAgent);

        instance = fireGun;
    }

    public static void Stop()
    {
        if (instance)
        {
            DestroyImmediate(instance.gameObject);
            instance = null;
        }
    }


    public void Init(Skill skill, BattleAgent castorBattleAgent)
    {
        this.skill = skill;

        var castorBindPoint = typeof(BattleAgent).GetField(skill.skillModel.castor_bind_point).GetValue(castorBattleAgent) as Transform;
        initTransform = castorBindPoint;
        transform.position = castorBindPoint.position;
        transform.rotation = castorBindPoint.rotation;

        GameObject effect = _Spawner.Spawn(skill.skillModel.Castor_Effect_ID, Vector3.zero, Quaternion.identity);
        effect.transform.parent = transform;
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localRotation = Quaternion.identity;
        
        MaxDistance = InfoModelHelper.GetWeaponCurrentLevelDistance(skill.weaponModel);
        CastorBattleAgent = castorBattleAgent;
        // Enum.Parse throws ArgumentException when target_layer is not a SkillEffectLayer name.
        EffectLayers = (SkillEffectLayer)System.Enum.Parse(typeof(SkillEffectLayer),  skill.skillModel.target_layer);
        Effect = effect;
        // Parenting to the bind point keeps the sector on the caster as it moves.
        transform.parent = initTransform;
    }

    /// <summary>
    /// Create calls Init straight after AddComponent, and Unity calls Start later, so Radius and
    /// EffectLayers read the values Init set.
    /// </summary>
    private void Start()
    {
        skillAOE = gameObject.AddComponent<SectorSkillAOE>();

        skillAOE.Radius = MaxDistance;
        skillAOE.EffectLayers = EffectLayers;
    }

    void Update()
    {
        if (scan)
        {
            findBattleAgents();
            scan = false;
        }

        continueTime -= Time.deltaTime;
        if (continueTime < 0)
        {
            Stop();
        }
    }

    private void findBattleAgents()
    {
        List<BattleAgent> battleAgents = skillAOE.GetBattleAgents(initTransform);
        for (int i = 0; i < battleAgents.Count; i++)
        {
            BattleAgent battleAgent = battleAgents[i];
            if (battleAgent)
            {
                //激光击中特效 先判断原来的对象上是有已经有了
                if (AIContext.Instance.runLevel == RunLevel.High)
                {
                    var targetAgent = battleAgent.GetComponent<BattleAgent>();
                    var bindPoint = typeof(BattleAgent).GetField(skill.skillModel.target_bind_point).GetValue(targetAgent) as Transform;

                    // A new effect is spawned only when the agent has an EnemyEffectManager whose
                    // effect count is zero. Agents without a manager still take the impact below.
                    if (battleAgent.gameObject.GetCachedComponent<EnemyEffectManager>() && battleAgent.gameObject.GetCachedComponent<EnemyEffectManager>().GetEffectCount() == 0)
                    {
                        GameObject effect = _Spawner.Spawn(skill.skillModel.Target_Effect_ID, Vector3.zero, Quaternion.identity);
                        // The effect gets a 2.5-second lifetime here and is registered with the
                        // same 2.5 seconds in the manager. CheckDeadManager links it to the bind
                        // point object.
                        Autodestruction.Attach(effect, 2.5f);
                        CheckDeadManager.Attach(effect, bindPoint.gameObject);

                        //调用扩展方法
                        battleAgent.gameObject.GetCachedComponent<EnemyEffectManager>().Add(effect, 2.5f);
                    }
                }

                // The impact model is looked up again for each agent; First throws when no row
                // matches Impact_ID.
                var impactModel = StaticDataManager.Instance.Impact.Data.Where(x => x.ID == skill.skillModel.Impact_ID).First();
                Impact impact = new Impact(impactModel, skill);
                impact.Install(battleAgent, CastorBattleAgent.BaseData.Clone());
            }
        }
    }
}
