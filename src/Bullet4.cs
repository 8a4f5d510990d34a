/*
 * Runs forward hit checks from one shared instance that stays attached to the caster's bind point.
 * Create arms a static scan flag on every call but builds the object only when no instance exists.
 * Later calls therefore just request another check, still using the first call's skill and caster.
 * Update does one capsule cast on the next unpaused frame, acts on the first collider found
 * according to its layer, and clears the flag. Stop hands back the effect, destroys the object at
 * once and clears the instance, so the next Create builds a new one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

//持续性的范围攻击，射线检测，每次射线检测到一个对象，则打击它
public class Bullet4 : MonoBehaviour
{
    /// <summary>
    /// The single live instance, or null after Stop or before the first Create.
    /// </summary>
    private static Bullet4 instance;
    public static Bullet4 Instance { get { return instance; } }

    public SkillEffectLayer EffectLayers;//作用层级
    public BattleAgent CastorBattleAgent;//释放著
    public GameObject Effect;//发射物

    private float castDistance;//测试距离
    private BaseSkillAOE skillAOE;
    private Transform initTransform;
    private ImpactModel impactModel;
    private RaycastHit hitInfo;
    public Skill skill;
    
    /// <summary>
    /// This flag is static and set before the instance check. It outlives Stop and is read by
    /// whichever instance exists.
    /// </summary>
    private static bool scan = false;
    public static void Create(Skill skill, BattleAgent castorBattleAgent)
    {
        // It is armed first so that a call finding an existing instance still triggers a new scan.
        scan = true;
        if (instance)
        {
            return;
        }
        GameObject go = new GameObject();
        go.name = "Skill_Bullet4";
        var bullet = go.AddComponent<Bullet4>();
        // Init runs straight after AddComponent, before Unity's first Update on this object, so
        // the first scan sees fully set fields.
        bullet.Init(skill, castorBattleAgent);

        instance = bullet;
    }

    public static void Stop()
    {
        if (instance)
        {
            // The effect is unparented first, so destroying this object does not also destroy it
            // before it goes back to _Spawner.
            instance.Effect.transform.parent = null;
            _Spawner.Recovery(instance.Effect);
            DestroyImmediate(instance.gameObject);
            instance = null;
        }
    }


    public void Init(Skill skill, BattleAgent castorBattleAgent)
    {
        this.skill = skill;
        // First throws InvalidOperationException when no impact row matches Impact_ID.
        impactModel = StaticDataManager.Instance.Impact.Data.Where(x => x.ID == skill.skillModel.Impact_ID).First();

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

        // Reach is weapon range plus 2.5. Nothing here moves the object, so the cast is the whole
        // area covered.
        castDistance = InfoModelHelper.GetWeaponCurrentLevelDistance(skill.weaponModel) + 2.5f;
        CastorBattleAgent = castorBattleAgent;
        EffectLayers = GameInfo.GetSkillEffectLayer(skill.skillModel.target_layer);
        Effect = effect;

        effect.transform.parent = transform;
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localRotation = Quaternion.identity;
        // Parenting to the bind point keeps the check following the caster's position and facing
        // between scans.
        transform.parent = initTransform;
    }

    private void CastForHit()
    {
        // Both ends sit one unit behind, so this is a 1.1-radius sphere swept forward, and only
        // the nearest hit lands in hitInfo.
        Physics.CapsuleCast(transform.position - transform.forward, transform.position - transform.forward, 1.1f,
                transform.forward,
                out hitInfo,
                castDistance, (int)EffectLayers);
    }

    void Update()
    {
        // While paused, an armed scan waits instead of being consumed.
        if (Time.timeScale == 0) return;

        if (scan)
        {
            CastForHit();
            // On a miss hitInfo has no transform, so nothing is applied, but the scan is still
            // used up.
            if (hitInfo.transform)
            {
                // Each SkillEffectLayer member compared must be a one-bit mask equal to exactly
                // one Unity layer.
                if ((1 << hitInfo.transform.gameObject.layer) == (int)SkillEffectLayer.EnemyLayer)
                {
                    findBattleAgents(hitInfo.transform);
                }
                else if ((1 << hitInfo.transform.gameObject.layer) == (int)SkillEffectLayer.BarrierLayer)
                {
                    if (AIContext.Instance.runLevel == RunLevel.High)
                    {
                        // The point effect is dropped a random 0.1–0.5 units below the contact
                        // point and faces back along the cast.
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

                    // The obstacle object must carry a BattleAgent to receive the impact.
                    findBattleAgents(hitInfo.transform);
                }


            }
            // Clearing the flag here means each Create yields at most one hit.
            scan = false;
        }
    }
    
    /// <summary>
    /// Installs a new Impact with the cached model on the hit agent and sets its attacked direction
    /// from the hero's facing. Unless the run level is low, it may then spawn hit effects.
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
        // Random.value below 0.6 returns, so effects appear about 40% of the time.
        if (UnityEngine.Random.value < 0.6)return;
        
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
