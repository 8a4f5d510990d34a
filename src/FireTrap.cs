/*
 * Places a stationary area effect at the caster's position that keeps applying the skill's Impact
 * to agents inside a sphere. Init must run before Start. It fixes the position, radius, target
 * layers and caster effect, and attaches Autodestruction for the weapon's duration. Start adds a
 * SphereSkillAOE and then loops forever, querying it once per interval derived from the weapon
 * frequency. Every agent found gets a fresh Impact, and on the RunLevel.战斗关卡 level it may also get
 * a target effect.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// 火焰地雷，对目标造成放燃烧效果
/// </summary>
public class FireTrap : MonoBehaviour
{
    public SkillEffectLayer EffectLayers;
    public BattleAgent CastorBattleAgent;
    public float MaxDistance;

    private SphereSkillAOE skillAOE;
    private Transform initTransform;

    public GameObject Effect;

    public Skill skill;



    public void Init(Skill skill, BattleAgent castorBattleAgent)
    {
        this.skill = skill;

        // initTransform is the trap's own transform, so every AOE query is centred where the trap
        // was placed, not on the caster.
        initTransform = transform;

        transform.position = castorBattleAgent.transform.position;

        MaxDistance = StringHelper.Cast<float>(skill.weaponModel.distance_list);

        CastorBattleAgent = castorBattleAgent;

        EffectLayers = (SkillEffectLayer)Enum.Parse(typeof(SkillEffectLayer), skill.skillModel.target_layer);

        GameObject effect = _Spawner.Spawn(skill.skillModel.Castor_Effect_ID, Vector3.zero, Quaternion.identity);
        effect.transform.parent = transform;
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localEulerAngles = Vector3.zero;
        Effect = effect;      

        // The Start loop has no exit of its own, so the trap's lifetime rests on this attachment
        // with the weapon duration.
        Autodestruction.Attach(gameObject, skill.weaponModel.duration);
    }

    IEnumerator Start()
    {
        skillAOE = gameObject.AddComponent<SphereSkillAOE>();
        skillAOE.Radius = MaxDistance;
        skillAOE.EffectLayers = EffectLayers;


        
        while (true)
        {
            findBattleAgents();
            // The wait between queries is the reciprocal of the weapon's current-level frequency.
            yield return new WaitForSeconds(1/InfoModelHelper.GetWeaponCurrentLevelFrequency(skill.weaponModel));
        }
    }    

    void findBattleAgents()
    {
        // Skips the tick once the transform has been destroyed.
        if (!initTransform) return;

        skillAOE.GetBattleAgents(initTransform).ForEach(e =>
        {
            if (e)
            {
                if (AIContext.Instance.runLevel == RunLevel.战斗关卡)
                {
                    Transform bind_point = typeof(BattleAgent).GetField(skill.skillModel.target_bind_point).GetValue(e) as Transform;
                    if (e.gameObject.GetCachedComponent<EnemyEffectManager>())
                    {
                        // Spawns the target effect only when GetEffectCount returns 0, then
                        // registers it with the manager for 2.5 s, matching its Autodestruction
                        // time.
                        if(e.gameObject.GetCachedComponent<EnemyEffectManager>().GetEffectCount() == 0)    
                        {
                            GameObject eff = _Spawner.Spawn(skill.skillModel.Target_Effect_ID, Vector3.zero, Quaternion.identity);
                            Autodestruction.Attach(eff, 2.5f);
                            CheckDeadManager.Attach(eff.gameObject, bind_point.gameObject);
                            e.gameObject.GetCachedComponent<EnemyEffectManager>().Add(eff, 2.5f);
                        }
                    }
                }
                Debug.Log("@@@@e:" + e);
                // First() throws if no Impact row has the skill's Impact_ID.
                Impact impact = new Impact(StaticDataManager.Instance.Impact.Data.Where(x => x.ID == skill.skillModel.Impact_ID).First(), skill);
                // Impact is applied on every tick the agent stays in range, each time with a new
                // BaseData.Clone() result.
                impact.Install(e, CastorBattleAgent.BaseData.Clone());
            }
        });
    }
}
