/*
 * Models a beam that grows along its local Z axis from the caster's bind point until a forward
 * raycast finds an enemy or a barrier. Init parents the bullet to the bind point and spawns its
 * visual. Start chooses the AOE component, applies a shared random spread and shrinks the object
 * to 0.01 scale. Update stretches Z by Speed × 0.01 per frame. An enemy hit clamps the length,
 * applies Impact and spawns a hit effect. A barrier hit only clamps and spawns the effect. With no
 * hit, the beam ends after a 10-unit budget, and removal happens on the next Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 弹丸程序
/// </summary>
public class ScaleBullet : MonoBehaviour
{
    public SkillEffectLayer EffectLayers;
    public BattleAgent CastorBattleAgent;
    public float MaxDistance;

    private float distance;
    private BaseSkillAOE skillAOE;


    public GameObject Effect;
    private Transform initTransform;


    public float Speed = 1f;

    public Skill skill;
    private bool destroyedNextFrame;

    public void Init(Skill skill, BattleAgent castorBattleAgent)
    {
        this.skill = skill;
       
        // castor_bind_point names a BattleAgent field read through reflection. An unknown name
        // makes GetField return null, and the GetValue call then throws.
        var  bind_point = typeof(BattleAgent).GetField(skill.skillModel.castor_bind_point).GetValue(castorBattleAgent) as Transform;

        initTransform = bind_point;

        transform.position = bind_point.position;
        transform.rotation = bind_point.rotation;

        GameObject effect = _Spawner.Spawn(skill.skillModel.Castor_Effect_ID, Vector3.zero, Quaternion.identity);
        effect.transform.parent = transform;
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localRotation = Quaternion.identity;

        // Speed is forced to 100 whatever the skill data says; with the fixed 0.01 step, that is 1
        // unit of length per frame.
        Speed = 100f;
        MaxDistance = skill.skillModel.max_distance;

        CastorBattleAgent = castorBattleAgent;

        EffectLayers = (SkillEffectLayer)Enum.Parse(typeof(SkillEffectLayer), skill.skillModel.target_layer);


        Effect = effect;

        // Parenting to the bind point makes the beam follow it as the caster moves.
        this.transform.parent = bind_point;
    }

    /// <summary>
    /// These are static, so every ScaleBullet shares the spread timer and angle. A new spread is
    /// drawn only when the random deductions push timeLeft below zero, and bullets started in
    /// between reuse the last angle.
    /// </summary>
    private static float timeLeft = 1f;
    private static Vector3 spreadAngles = Vector3.zero;

    void Start()
    {
        distance = 10f;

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

        // Example: timeLeft 1.0 minus a draw of 0.7 gives 0.3. The next bullet draws 0.5 and
        // reaches -0.2, so that bullet gets a new spread and timeLeft resets to 1.
        timeLeft -= UnityEngine.Random.value;
        if(timeLeft < 0f) 
        {
            timeLeft = 1f;
            // Random.Range with int arguments excludes the maximum, so each component is a whole
            // number of degrees from -3 to 2.
            spreadAngles = new Vector3(UnityEngine.Random.Range(-3, 3), UnityEngine.Random.Range(-3, 3), 0);
        }
        transform.eulerAngles += spreadAngles;
        // Only Z keeps growing from this 0.01, because the first Update sets the x and y scale to
        // 1.
        transform.localScale = Vector3.one * 0.01f;
         
    }

    void Update()
    {
        // The step is fixed per frame rather than Time.deltaTime, so the growth rate follows the
        // frame rate.
        float deltaTime = 0.010f; //每帧固定调整0.01
        if (destroyedNextFrame)
        {
            _Spawner.Recovery(Effect);
            UnityEngine.Object.DestroyImmediate(gameObject);
            return;
        }

        RaycastHit hit;

        // The bool result is not used; hit.transform stays null when nothing on EffectLayers lies
        // within 100 units.
        Physics.Raycast(transform.position, transform.forward, out hit, 100f, (int)EffectLayers);


        Vector3 v = transform.localScale;
        // With Speed 100, Z grows by 1 per frame from 0.01, giving 1.01, 2.01, 3.01, and so on.
        v += Vector3.one * Speed * deltaTime;
        v.x = 1;
        v.y = 1;
        transform.localScale = v;
         

        
        if(hit.transform)
        {
            // This compares the hit layer's single bit with the EnemyLayer value, so it matches
            // only when EnemyLayer equals exactly that one layer bit.
            if ((1 << hit.transform.gameObject.layer) == (int)SkillEffectLayer.EnemyLayer)
            {
                float scale = hit.distance;
                // The beam stops one step short of the hit when it can. A hit at 5.0 gives a
                // length of 4.0, while a hit at 0.6 keeps 0.6 because 0.6 − 1 is not positive.
                if (hit.distance - Speed * deltaTime > 0)
                {
                    scale = scale - Speed * deltaTime;
                }
                transform.localScale = new Vector3(1, 1, scale);

                // Impact is applied before destroyedNextFrame is set, so it happens once per
                // bullet. The hit effect is jittered by up to 0.1 on each axis.
                findBattleAgents();
                destroyedNextFrame = true;

                GameObject hitEffect = _Spawner.Spawn(skill.skillModel.Point_Effect_ID, Vector3.zero, Quaternion.identity);
                hitEffect.transform.position = hit.point + new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f));
                hitEffect.transform.rotation = Quaternion.identity; 
            }
            else if((1 << hit.transform.gameObject.layer) == (int)SkillEffectLayer.BarrierLayer)
            {
                float scale = hit.distance;
                if (hit.distance - Speed * deltaTime > 0)
                {
                    scale = scale - Speed * deltaTime;
                }
                transform.localScale = new Vector3(1, 1, scale);
                 // A barrier hit ends the beam without applying Impact.
                 destroyedNextFrame = true;

                 GameObject hitEffect = _Spawner.Spawn(skill.skillModel.Point_Effect_ID, Vector3.zero, Quaternion.identity);
                 hitEffect.transform.position = hit.point + new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f));
                 hitEffect.transform.rotation = Quaternion.identity;
            }
            
        }
        else
        {
            // Without a hit, distance drops by 1 per frame from 10, so the beam is marked for
            // removal after 10 hitless frames.
            distance = distance - Speed * deltaTime;
            if (distance <= 0)
            {
                destroyedNextFrame = true;
            }
        }
    }



    /// <summary>
    /// Each call sets the Z scale to the remaining distance and casts only 8 units. On an enemy hit
    /// it applies Impact without a hit effect; on a barrier hit it spawns the hit effect.
    /// </summary>
    void _Update()
    {

        if (destroyedNextFrame)
        {
            _Spawner.Recovery(Effect);
            UnityEngine.Object.DestroyImmediate(gameObject);
            return;
        }

        RaycastHit hit;

        Physics.Raycast(transform.position, transform.forward, out hit, 8f, (int)EffectLayers);



        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, distance);
        if (hit.transform)
        {
            if ((1 << hit.transform.gameObject.layer) == (int)SkillEffectLayer.EnemyLayer)
            {
                float scale = hit.distance;
                if (hit.distance - Speed * 0.01f > 0)
                {
                    scale = scale - Speed * 0.01f;
                }
                transform.localScale = new Vector3(1, 1, scale);

                findBattleAgents();
                destroyedNextFrame = true;
            }
            else if((1 << hit.transform.gameObject.layer) == (int)SkillEffectLayer.BarrierLayer)
            {
                float scale = hit.distance;
                if (hit.distance - Speed * 0.01f > 0)
                {
                    scale = scale - Speed * 0.01f;
                }
                transform.localScale = new Vector3(1, 1, scale);
                 destroyedNextFrame = true;
                 GameObject hitEffect = _Spawner.Spawn(skill.skillModel.Point_Effect_ID, Vector3.zero, Quaternion.identity);
                 hitEffect.transform.position = hit.point + new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f));
                 hitEffect.transform.rotation = Quaternion.identity;
            }
            
        }
        else
        {
            // With Speed 100 this is 5 per call, so the 10-unit budget runs out on the second
            // hitless call.
            distance = distance - Speed * 0.05f;
            if (distance <= 0)
            {
                destroyedNextFrame = true;
            }
        }
    }


    /// <summary>
    /// Waits the given seconds, then runs callback if it is not null; it has to be started with
    /// StartCoroutine.
    /// </summary>
    IEnumerator laterHandle(float time, Action callback)
    {
        yield return new WaitForSeconds(time);
        if (callback != null)
            callback();
    }

    void findBattleAgents()
    {
        skillAOE.GetBattleAgents(initTransform).ForEach(e =>
        {
            Transform bind_point = typeof(BattleAgent).GetField(skill.skillModel.target_bind_point).GetValue(e) as Transform;

            // Target visuals are capped: a new effect is parented only while the bind point has
            // fewer than 4 children, counting any children it already had.
            if (bind_point.gameObject.transform.childCount < 4)
            {
                GameObject eff = _Spawner.Spawn(skill.skillModel.Target_Effect_ID, Vector3.zero, Quaternion.identity);
                eff.transform.parent = bind_point;
                eff.transform.localPosition = Vector3.zero;
                eff.transform.localRotation = Quaternion.identity;
            }
            Impact impact = new Impact(StaticDataManager.Instance.Impact.Data.Where(x => x.ID == skill.skillModel.Impact_ID).First(), skill);

            impact.Install(e, CastorBattleAgent.BaseData.Clone());
        });
    }
}
