/*
 * Drives a landmine. Init places it at the caster's bind point, spawns its model and a warning
 * projector sized to the trigger radius, and keeps the two materials it recolours. Start adds a
 * SphereSkillAOE with that radius. While idle, each Update pulses the mine toward idleColor and
 * checks whether the closest enemy is within MaxDistance. Once armed, it counts down
 * detonatedTimeLimit while pulsing toward warnColor. On detonation it plays a sound, spawns the
 * explosion, shakes the camera and applies Impact to the agents in range, then destroys itself on
 * the next frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 地雷特效控制程序
/// </summary>
public class Mine : MonoBehaviour
{
    public SkillEffectLayer EffectLayers;
    public BattleAgent CastorBattleAgent;
    public float MaxDistance;


    private SphereSkillAOE skillAOE;


    public GameObject Effect;
    private Transform castor_bind_point;
    private GameObject ExplosiveTipsPrefab;
    private GameObject ExplosiveTips;


    private Transform initTransform;
    private bool isStartDetonate;
    private bool detonate;

    private Material top;
    private Material tips;



    public Skill skill;
    private bool destroyedNextFrame;

    /// <summary>
    /// The delay in seconds from arming to explosion, shared by all mines as the starting value of
    /// each detonatedTime.
    /// </summary>
    private static float detonatedTimeLimit = 2f;
    public void Init(Skill skill, BattleAgent castorBattleAgent)
    {
        this.skill = skill;

        Transform bind_point = typeof(BattleAgent).GetField(skill.skillModel.castor_bind_point).GetValue(castorBattleAgent) as Transform;

        // initTransform is the caster's bind point, not the mine's transform, and findBattleAgents
        // passes it to the AOE query.
        initTransform = bind_point;
        castor_bind_point = bind_point;
        transform.position = bind_point.position;



        GameObject effect = _Spawner.Spawn(skill.skillModel.Castor_Effect_ID, Vector3.zero, Quaternion.identity);
        effect.transform.parent = transform;
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localEulerAngles = Vector3.zero;

        MaxDistance = skill.skillModel.max_distance;
        
        CastorBattleAgent = castorBattleAgent;

        EffectLayers = (SkillEffectLayer)Enum.Parse(typeof(SkillEffectLayer), skill.skillModel.target_layer);
     

        Effect = effect;


        ExplosiveTips = _Spawner.Spawn("Item/WarnProjector", Vector3.zero, Quaternion.identity);
        ExplosiveTips.transform.parent = gameObject.transform;
        ExplosiveTips.transform.eulerAngles = new Vector3(90, 0, 0);
        ExplosiveTips.transform.localPosition = Vector3.zero;
        // A rotation of (90,0,0) points the projector's forward down, and the local offset of 20
        // lifts it above the mine so it projects onto the ground.
        ExplosiveTips.transform.SetLocalPositionY(20);

        tips = ExplosiveTips.GetCachedComponent<Projector>().material;
        // Using the trigger radius as the orthographic size makes the warning circle match
        // MaxDistance.
        ExplosiveTips.GetCachedComponent<Projector>().orthoGraphicSize = MaxDistance;
        // The mine snaps to world Y = 0 after the projector has been placed. The projector is a
        // child, so it keeps its 20-unit offset.
        gameObject.transform.SetPositionY(0);

        // This is a sharedMaterial, so the colour changes made in Update reach every renderer that
        // uses this material.
        top = effect.FindChild("Landmine_01b").GetCachedComponent<MeshRenderer>().sharedMaterial;

        
    }


    void Start()
    {
        skillAOE= gameObject.AddComponent<SphereSkillAOE>();
        skillAOE.EffectLayers = EffectLayers;
        skillAOE.Radius = MaxDistance;

    }

    Color initColor = new Color(0.6627451F, 0.6627451F, 0.6627451F,1.0f);

    Color idleColor = new Color(0.2F,0.827451F,0.16862746F,1.0f);
    Color warnColor = new Color(0.91764706F, 0.019607844F, 0.019607844F, 1.0f);


    float detonatedTime = Mine.detonatedTimeLimit;

    /// <summary>
    /// Both pulses share blendDirection; arming resets it to 1 so the warning blend starts rising.
    /// </summary>
    int blendDirection = 1;
    float idleBlend;
    float warnBlend;

    void Update()
    {
        // Teardown runs one frame after detonation. It hands Effect and ExplosiveTips to
        // _Spawner.Recovery and then destroys the mine.
        if (destroyedNextFrame)
        {
            _Spawner.Recovery(Effect);
            _Spawner.Recovery(ExplosiveTips);
            UnityEngine.Object.DestroyImmediate(gameObject);
            return;
        }

        if (isStartDetonate)
        {
            detonatedTime -= Time.deltaTime;
            // With the 2 s limit, the mine detonates on the first frame after 2 s of accumulated
            // deltaTime since arming.
            if (detonatedTime < 0)
            {
                detonate = true;
            }
          
            // warnBlend ping-pongs by 0.1 per frame between about 0 and 1.1. From 1.0 it steps to
            // 1.1, and the next frame flips direction. Color.Lerp clamps t, so values above 1 show
            // as warnColor.
            if (warnBlend > 1)
                blendDirection = -1;
            else if (warnBlend < 0)
                blendDirection = 1;

            warnBlend += blendDirection * 0.1f;

            top.color = Color.Lerp(initColor, warnColor, warnBlend);
            tips.color = Color.Lerp(initColor, warnColor, warnBlend);
        }
        else
        {
            // Arming is one-way, because nothing ever sets isStartDetonate back to false.
            if (AIContext.Instance.GetClosedEnemyDistnace(gameObject) < MaxDistance)
            {
                isStartDetonate = true;
                blendDirection = 1;
            }

  
            if (idleBlend > 1)
                blendDirection = -1;
            else if (idleBlend < 0)
                blendDirection = 1;

            // The idle pulse steps 0.05 per frame, half the warning rate, while the projector
            // stays solid idleColor.
            idleBlend += blendDirection* 0.05f;

            top.color = Color.Lerp(initColor, idleColor, idleBlend);
            tips.color = idleColor;
        }

        // This is checked in the frame the countdown expires, so the explosion follows at once.
        // destroyedNextFrame then stops the next Update before it can detonate again.
        if (detonate)
        {
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.fx_explode2);
            
            GameObject explode = _Spawner.Spawn(skill.skillModel.Point_Effect_ID, Vector3.zero, Quaternion.identity);
            explode.transform.position = transform.position;

            explode.transform.rotation = transform.rotation;


            Camera.main.gameObject.GetCachedComponent<CameraShakeEffect>().shake = 1f;

            findBattleAgents();
            destroyedNextFrame = true;
        }
    }



    void findBattleAgents()
    {

        List<BattleAgent> list = skillAOE.GetBattleAgents(initTransform);
        for (int i = 0; i < list.Count; i++) 
        {
            BattleAgent e = list[i];
            if (e)
            {
                // The push direction runs from the mine to each agent, but the attack angles come
                // from the hero's rotation.
                e.AttackedForward = e.transform.position - gameObject.transform.position;
                e.AttackedEulerAngles = AIContext.Instance.Hero.transform.eulerAngles;
                Impact impact = new Impact(StaticDataManager.Instance.Impact.Data.Where(x => x.ID == skill.skillModel.Impact_ID).First(), skill);
                impact.Install(e, CastorBattleAgent.BaseData.Clone());
            }
        }
    }
}
