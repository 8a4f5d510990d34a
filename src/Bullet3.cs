/*
 * Fires a piercing projectile. On its first unpaused frame, one capsule cast collects every
 * collider in the skill's target layers out to 2.5 units past the weapon range. Because the travel
 * distance is never shortened, the bullet always flies the full range. When that runs out, it
 * applies the skill's impact and chance-based hit effects to every enemy and obstacle in the
 * stored list, adds point effects and sound on barriers and obstacles at the high run level, then
 * hands back its effect and itself. Init sets all state the cast and the hit pass read, so it must
 * come first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

public class Bullet3 : MonoBehaviour
{
    public SkillEffectLayer EffectLayers;//作用层级
    public BattleAgent CastorBattleAgent;//释放著
    public GameObject Effect;//发射物

    private float distance;//距离计时器
    private float castDistance;//测试距离
    private BaseSkillAOE skillAOE;
    private Transform initTransform;//初始点
    private ImpactModel impactModel;
    /// <summary>
    /// Every hit from the launch cast. The objects acted on at expiry are those found at launch,
    /// even if they have moved since.
    /// </summary>
    private RaycastHit[] hits;

    private bool isFirstFrame = false;
    public Skill skill;

    public float Speed = 1;
    private bool destroyedNextFrame = false;


    public void Init(Skill skill, BattleAgent castorBattleAgent)
    {
        this.skill = skill;
        // First throws InvalidOperationException when no impact row matches Impact_ID.
        impactModel = StaticDataManager.Instance.Impact.Data.Where(x => x.ID == skill.skillModel.Impact_ID).First();

        // Resetting the flags here gives an instance put through Init again a fresh launch cast.
        destroyedNextFrame = false;
        // castor_bind_point must name a public BattleAgent field holding a Transform; otherwise
        // this is null and the next line throws.
        var castorBindPoint = typeof(BattleAgent).GetField(skill.skillModel.castor_bind_point).GetValue(castorBattleAgent) as Transform;
        initTransform = castorBindPoint;
        transform.position = castorBindPoint.position;
        transform.rotation = castorBindPoint.rotation;

        GameObject effect = _Spawner.Spawn(skill.skillModel.Castor_Effect_ID, Vector3.zero, Quaternion.identity);
        effect.transform.parent = transform;
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localRotation = Quaternion.identity;

        Speed = 1;
        distance = InfoModelHelper.GetWeaponCurrentLevelDistance(skill.weaponModel);
        // For example, weapon range 20 gives 20 units of travel and a 22.5 reach, so at Speed 1
        // the bullet expires after 20 frames.
        castDistance = distance + 2.5f;
        CastorBattleAgent = castorBattleAgent;
        EffectLayers = GameInfo.GetSkillEffectLayer(skill.skillModel.target_layer);
        Effect = effect;
        isFirstFrame = true;
    }

    private void CastForHit()
    {
        // Both ends sit one unit behind the bullet, making this a 1.1-radius sphere swept forward.
        // CapsuleCastAll returns an empty array on a miss, so the loop in Update simply does
        // nothing.
        hits = Physics.CapsuleCastAll(transform.position - transform.forward, transform.position - transform.forward, 1.1f,
                transform.forward,
                castDistance, (int)EffectLayers);
    }

    void Update()
    {
        // With timeScale 0 the bullet freezes, and the launch cast waits.
        if (Time.timeScale == 0) return;
        if (isFirstFrame)
        {
            CastForHit();
            isFirstFrame = false;
        }

        if (destroyedNextFrame)
        {
            // Entries are handled one by one in array order, and each collider falls into at most
            // one layer branch.
            for (int i = 0; i < hits.Count(); i++)
            {
                RaycastHit hitInfo = hits[i];
                if (hitInfo.transform)
                {
                    // Each SkillEffectLayer member compared here must be a one-bit mask equal to
                    // exactly one Unity layer.
                    if ((1 << hitInfo.transform.gameObject.layer) == (int)SkillEffectLayer.EnemyLayer)
                    {
                        // Enemies get the impact plus the chance-based hit effects, both inside
                        // findBattleAgents.
                        findBattleAgents(hitInfo.transform);
                    }
                    else if ((1 << hitInfo.transform.gameObject.layer) == (int)SkillEffectLayer.BarrierLayer)
                    {
                        if (AIContext.Instance.runLevel == RunLevel.High)
                        {
                            // The point effect is dropped a random 0.1–0.5 units below the contact
                            // point and turned 180° about Y to face back along the path.
                            GameObject effect = _Spawner.Spawn(skill.skillModel.Point_Effect_ID, Vector3.zero, Quaternion.identity);
                            effect.transform.position = hitInfo.point + Vector3.down * UnityEngine.Random.Range(0.1f, 0.5f);
                            effect.transform.eulerAngles = transform.eulerAngles;
                            effect.transform.Rotate(new Vector3(0, 180, 0));

                            SoundManager.Instance.PlayOneShot(SoundManager.Instance.fx_hitmetal);
                        }
                    }
                    else if ((1 << hitInfo.transform.gameObject.layer) == (int)SkillEffectLayer.ObstacleLayer)
                    {
                        if (AIContext.Instance.runLevel == RunLevel.High)
                        {
                            GameObject effect = _Spawner.Spawn(skill.skillModel.Point_Effect_ID, Vector3.zero, Quaternion.identity);
                            effect.transform.position = hitInfo.point + Vector3.down * UnityEngine.Random.Range(0.1f, 0.5f);
                            effect.transform.eulerAngles = transform.eulerAngles;
                            effect.transform.Rotate(new Vector3(0, 180, 0));
                            SoundManager.Instance.PlayOneShot(SoundManager.Instance.fx_hitmetal);
                        }

                        // The obstacle object must carry a BattleAgent, because it receives the
                        // impact as well.
                        findBattleAgents(hitInfo.transform);
                    }
                }
            }

            if (Effect)
            {
                Effect.transform.parent = null;
                _Spawner.Recovery(Effect);
            }

            // Passes this object to Skill.Recovery under the key "Bullet3".
            Skill.Recovery("Bullet3", gameObject);
        }

        // Speed is units per frame, unscaled by deltaTime.
        transform.position += transform.forward * Speed;
        distance -= Speed;
        if (distance <= 0)
        {
            destroyedNextFrame = true;
        }
    }

    /// <summary>
    /// Installs a new Impact on the hit agent and points its attacked direction along the hero's
    /// facing. Then, unless the run level is low, it spawns the comma-separated target effects on
    /// some calls.
    /// </summary>
    private void findBattleAgents(Transform target)
    {
        BattleAgent battleAgent = target.GetComponent<BattleAgent>();
        Impact impact = new Impact(impactModel, skill);
        impact.Install(battleAgent, CastorBattleAgent.BaseData.Clone());

        battleAgent.AttackedForward = AIContext.Instance.Hero.transform.forward;
        battleAgent.AttackedEulerAngles = AIContext.Instance.Hero.transform.eulerAngles;

        //卡片打击特效
        if (AIContext.Instance.runLevel == RunLevel.Low) return;
        // Random.value below 0.6 returns, leaving about a 40% chance of effects.
        if (UnityEngine.Random.value < 0.6) return;
        
        var targetAgent = target.GetComponent<BattleAgent>();
        // target_bind_point must name a public BattleAgent field holding a Transform.
        var bindPoint = typeof(BattleAgent).GetField(skill.skillModel.target_bind_point).GetValue(targetAgent) as Transform;

        string effectIDs = skill.skillModel.Target_Effect_ID;
        List<string> ids = StringHelper.GetSplitList(effectIDs, ",");
        for (int i = 0; i < ids.Count; i++)
        {
            string effect_id = ids[i];
            GameObject effect = _Spawner.Spawn(effect_id, Vector3.zero, Quaternion.identity);
            effect.transform.position = bindPoint.position;
            effect.transform.rotation = gameObject.transform.rotation;
            // Each effect is pulled 0.1 units back along its forward. All three Euler angles then
            // get one random offset in [−24°, 24°].
            effect.transform.position -= effect.transform.forward * 0.1f;
            effect.transform.eulerAngles += Vector3.one * UnityEngine.Random.Range(-0.8f, 0.8f) * 30;
        }
    }
}
