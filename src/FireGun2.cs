/*
 * Sends a short stream forward from the caster's bind point that hurts whatever its area shape
 * catches while something is in front of it. Each frame it moves 0.05 units and sphere-casts one
 * unit ahead. On an enemy or obstacle, it runs the area check and installs the skill's impact. Its
 * 3-unit travel budget is spent only on frames with nothing in front. When the budget is gone, the
 * stream stops, reverses and ends its particles, and after 0.3 seconds it hands back the effect
 * and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

public class FireGun2 : MonoBehaviour
{
    public SkillEffectLayer EffectLayers;//作用层级
    public BattleAgent CastorBattleAgent;//释放著
    public float MaxDistance;
    public GameObject Effect;//发射物

    private float distance;//距离计时器
    private BaseSkillAOE skillAOE;
    private Transform initTransform;//初始点
    public Skill skill;
    private bool started = false;
    private bool destroyedNextFrame;
    private bool stop = false;

    public float Speed = 1;
    static private Vector3 ea = Vector3.zero;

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

        // These are fixed values, not read from the skill. A step of 5 × 0.01 moves 0.05 units per
        // frame, so with no hits the 3-unit budget lasts 60 frames.
        Speed = 5;
        MaxDistance = 3;
        CastorBattleAgent = castorBattleAgent;
        // Enum.Parse throws ArgumentException when target_layer is not a SkillEffectLayer name.
        EffectLayers = (SkillEffectLayer)System.Enum.Parse(typeof(SkillEffectLayer), skill.skillModel.target_layer);
        Effect = effect;
    }

    public void Start()
    {
        // This guard means a manual call to Start before Unity's own adds only one area component.
        if (started) return;
        started = true;
        distance = MaxDistance;
        // AOE must equal one of the four SkillAOE names. The component chosen here decides the
        // shape findBattleAgents queries.
        if (skill.skillModel.AOE == SkillAOE.Point.ToString())
        {
            skillAOE = gameObject.AddComponent<PointSkillAOE>();
        }
        else if (skill.skillModel.AOE == SkillAOE.Line.ToString())
        {
            skillAOE = gameObject.AddComponent<LineSkillAOE>();
        }
        else if (skill.skillModel.AOE == SkillAOE.Sector.ToString())
        {
            skillAOE = gameObject.AddComponent<SectorSkillAOE>();
        }
        else if (skill.skillModel.AOE == SkillAOE.Sphere.ToString())
        {
            skillAOE = gameObject.AddComponent<SphereSkillAOE>();
        }
        skillAOE.EffectLayers = EffectLayers;

        //因为这个效果会击飞对象,检测无法达到准确的障碍物,置为1
        skillAOE.RaycastDistance = 1;
    }

    void Update()
    {
        // A fixed step replaces deltaTime, so movement and budget count frames and do not follow
        // timeScale.
        float time = 0.01f;
        if (destroyedNextFrame)
        {
            // A negative start speed sends particles back toward the emitter, and turning off
            // looping lets the system run out while the coroutine waits 0.3 seconds.
            Effect.GetComponentInChildren<ParticleSystem>().startSpeed = -1;
            Effect.GetComponentInChildren<ParticleSystem>().loop = false;

            StartCoroutine(laterHandle(0.3f, () =>
            {
                _Spawner.Recovery(Effect);

                DestroyImmediate(gameObject);
            }));

            // Returning before the move and cast means an expiring stream applies no further
            // impacts.
            return;
        }
        RaycastHit hitInfo;
        // The sphere has radius 2 and reaches 1 unit ahead, masked by the target layers.
        Physics.SphereCast( transform.position,
                2, 
                transform.forward, 
                out hitInfo, 
                1, 
                (int)EffectLayers);
        if (!stop)
        {
            transform.position += transform.forward * Speed * time;
        }
        // While something is in front, findBattleAgents runs every frame, so each caught agent
        // gets a new impact every frame.
        if (hitInfo.transform)
        {
            if ((1 << hitInfo.transform.gameObject.layer) == (int)SkillEffectLayer.EnemyLayer)
            {
                var dist = hitInfo.distance;
                if (hitInfo.distance - Speed * time > 0)
                {
                    dist -= (Speed * time);
                }

                findBattleAgents();
            }
            else if ((1 << hitInfo.transform.gameObject.layer) == (int)SkillEffectLayer.ObstacleLayer)
            {
                var dist = hitInfo.distance;
                if (hitInfo.distance - Speed * time > 0)
                {
                    dist -= (Speed * time);
                }

                findBattleAgents();
            }
        }
        else
        {
            // The budget drops only on frames with no hit in front.
            distance -= (Speed * time);
            if (distance <= 0)
            {
                destroyedNextFrame = true;
                stop = true;
            }
        }
    }

    IEnumerator laterHandle(float time, Action callback)
    {
        // WaitForSeconds counts scaled time, so the delay stretches while the game is slowed or
        // paused.
        yield return new WaitForSeconds(time);
        if (callback != null)
        {
            callback();
        }
    }

    //-击飞对象会失败
    private void findBattleAgents()
    {
        List<BattleAgent> battleAgents = skillAOE.GetBattleAgents(initTransform);
        for (int i = 0; i < battleAgents.Count; i++)
        {
            BattleAgent battleAgent = battleAgents[i];
            if (battleAgent)
            {
                if (AIContext.Instance.runLevel == RunLevel.High)
                {
                    // target_bind_point must name a public BattleAgent field holding a Transform.
                    // An effect is added only when that bind point has no children, so the first
                    // one parented there blocks further spawns.
                    var bindPoint = typeof(BattleAgent).GetField(skill.skillModel.target_bind_point).GetValue(battleAgent) as Transform;
                    //判断场景中对象上是否存在当前激光特效
                    if (bindPoint.gameObject.transform.childCount < 1)
                    {
                        GameObject effect = _Spawner.Spawn(skill.skillModel.Target_Effect_ID, Vector3.zero, Quaternion.identity);
                        effect.transform.parent = bindPoint;
                        effect.transform.localPosition = Vector3.zero;
                        effect.transform.localRotation = Quaternion.identity;
                    }
                }

                // First throws InvalidOperationException when no impact row matches Impact_ID.
                var impactModel = StaticDataManager.Instance.Impact.Data.Where(x => x.ID == skill.skillModel.Impact_ID).First();

                Impact impact = new Impact(impactModel, skill);
                impact.Install(battleAgent, CastorBattleAgent.BaseData.Clone());
            }
        }
    }
}
