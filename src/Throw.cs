/*
 * Moves a projectile in a straight line along the caster's facing, starting at its bind point and
 * raycasting 1 unit ahead each frame. Init sets position, rotation, speed, range, layers and the
 * caster effect. Start picks the AOE component, nudges the projectile forward and plays the poison
 * sound. Update advances it by Speed × 0.01 per frame. The flight ends when the ray hits anything
 * on EffectLayers, which applies Impact to the AOE targets, or once MaxDistance is spent. Removal
 * happens on the next Update, and nothing runs while Time.timeScale is 0.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// 抛物线特效控制程序
/// </summary>
public class Throw : MonoBehaviour
{
    public SkillEffectLayer EffectLayers;
    public BattleAgent CastorBattleAgent;
    public float MaxDistance;

    private float distance;
    private BaseSkillAOE skillAOE;
    public GameObject Effect;
    private Transform castor_bind_point;


    public Skill skill;

    public float Speed = 1f;

    private Transform initTransform;
    private bool destroyedNextFrame;

    public void Init(Skill skill, BattleAgent castorBattleAgent)
    {
        this.skill = skill;

        Transform bind_point = typeof(BattleAgent).GetField(skill.skillModel.castor_bind_point).GetValue(castorBattleAgent) as Transform;

        initTransform = bind_point;
        castor_bind_point = bind_point;
        transform.position = bind_point.position;
        // The direction comes from the caster's root rotation, while the position comes from its
        // bind point.
        transform.rotation = castorBattleAgent.gameObject.transform.rotation;

        GameObject effect = _Spawner.Spawn(skill.skillModel.Castor_Effect_ID, Vector3.zero, Quaternion.identity);
        effect.transform.parent = transform;
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localEulerAngles = Vector3.zero;

        Speed = skill.skillModel.speed;
        MaxDistance = skill.skillModel.max_distance;

        CastorBattleAgent = castorBattleAgent;


        EffectLayers = (SkillEffectLayer)Enum.Parse(typeof(SkillEffectLayer), skill.skillModel.target_layer);


        Effect = effect;
    }

    private float t;

    void Start()
    {
        distance = MaxDistance;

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

        // The first push uses 0.017 rather than 0.01 and is not subtracted from distance. Example:
        // Speed 20 moves 0.34 here, then 0.2 per frame.
        transform.position += transform.forward * Speed * 0.017f;


        SoundManager.Instance.PlayOneShot(SoundManager.Instance.fx_poison);
    }

    void Update()
    {
        // Pausing with timeScale 0 freezes the projectile, including its deferred destruction.
        if (Time.timeScale == 0)
            return;

        if (destroyedNextFrame)
        {
            _Spawner.Recovery(Effect);
            UnityEngine.Object.DestroyImmediate(gameObject);
            return;
        }

        RaycastHit hit;

        // Any collider on EffectLayers within 1 unit ends the flight, with no per-layer
        // distinction.
        Physics.Raycast(transform.position, transform.forward, out hit, 1f, (int)EffectLayers);
       
        if (hit.transform)
        {
            // The AOE query is centred on initTransform, the caster's bind point, not on the
            // projectile's position.
            findBattleAgents();
            destroyedNextFrame = true;
        }

        transform.position += transform.forward * Speed * 0.01f;

        // Example: MaxDistance 10 with Speed 20 removes 0.2 per frame, so the range runs out after
        // about 50 frames.
        distance = distance - Speed * 0.01f;
        if (distance <= 0)
        {
            destroyedNextFrame = true;
        }
    }

   
  


    void findBattleAgents()
    {
        // If the caster's bind point has been destroyed, no agents are affected.
        if (initTransform)
        {
            skillAOE.GetBattleAgents(initTransform).ForEach(e =>
            {
                if (e)
                {
                    Impact impact = new Impact(StaticDataManager.Instance.Impact.Data.Where(x => x.ID == skill.skillModel.Impact_ID).First(), skill);
                    impact.Install(e, CastorBattleAgent.BaseData.Clone());
                }
            });
        }
    }
}
