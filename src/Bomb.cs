/*
 * Makes the caster itself swell and flash before a short-fuse blast around the spot where it stood
 * at cast time. Init fixes the position, radius and target layers, and Start adds a SphereSkillAOE
 * built from them. Update counts down half a second while tinting and stretching the caster. When
 * the fuse ends, it plays the explosion sound, spawns the point effect and installs the Impact on
 * each agent the AOE returns, then destroys itself on the next Update.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Bomb : MonoBehaviour
{
    public SkillEffectLayer EffectLayers;
    public BattleAgent CastorBattleAgent;
    public float MaxDistance;
    public GameObject Effect;
    SphereSkillAOE skillAOE;
    Transform castor_bind_point;
    Transform initTransform;
    bool isStartDetonate;
    bool detonate;
    public Skill skill;
    bool destroyedNextFrame;
    float t;
    float warnBlend;
    Color initColor = new Color(169f / 255.0f, 169f / 255.0f, 169f / 255.0f);
    Color warnColor = new Color(234f / 255.0f, 5f / 255.0f, 5f / 255.0f);

    public void Init(Skill skill, BattleAgent castorBattleAgent)
    {
        this.skill = skill;
        initTransform = typeof(BattleAgent).GetField(skill.skillModel.castor_bind_point).GetValue(castorBattleAgent) as Transform;
        castor_bind_point = initTransform;
        // The blast point is the caster's position at this moment, not the bind point, and it does
        // not follow the caster afterwards.
        this.transform.position = castorBattleAgent.transform.position;
        this.MaxDistance = skill.skillModel.max_distance;
        this.CastorBattleAgent = castorBattleAgent;
        this.EffectLayers = (SkillEffectLayer)System.Enum.Parse(typeof(SkillEffectLayer), skill.skillModel.target_layer);
    }
    void Start()
    {
        this.skillAOE = this.gameObject.AddComponent<SphereSkillAOE>();
        this.skillAOE.Radius = this.MaxDistance;
        this.skillAOE.EffectLayers = this.EffectLayers;
    }
    public const float detonatedTimeLimit = 0.5f;
    float detonatedTime = detonatedTimeLimit;
    int blendDirection = 1;
    void Update()
    {
        if (destroyedNextFrame)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
        detonatedTime -= Time.deltaTime;
        if (detonatedTime < 0.0f)
        {
            detonate = true;
        }

        if (warnBlend > 1)
        {
            blendDirection = -1;
        }
        else if (warnBlend < 0)
        {
            blendDirection = 1;
        }
        // With steps of 0.25, warnBlend runs 0, 0.25, and so on up to 1.25, then back down to
        // -0.25. The x and z scale below therefore swings between about 0.92 and 1.42, while
        // Color.Lerp clamps the tint to the range from grey to red.
        warnBlend += blendDirection * 0.25f;
        // The pulse is skipped once the caster has been destroyed.
        if(this.CastorBattleAgent)
        {
            this.CastorBattleAgent.gameObject.GetCachedComponent<ChangeColor>().SetMainColor(Color.Lerp(initColor, warnColor, warnBlend));
            this.CastorBattleAgent.gameObject.transform.localScale = new Vector3(warnBlend / 3.0f + 1, 1, warnBlend / 3.0f + 1);
        }
        if (detonate)
        {
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.fx_explode2);
            GameObject Castor_Effect = _Spawner.Spawn(skill.skillModel.Point_Effect_ID, Vector3.zero, Quaternion.identity);
            Castor_Effect.transform.position = this.transform.position;
            Castor_Effect.transform.rotation = this.transform.rotation;
            findBattleAgents();
            destroyedNextFrame = true;
        }
    }

    void findBattleAgents()
    {
        List<BattleAgent> enemys = skillAOE.GetBattleAgents(initTransform);
        for (int i = 0; i < enemys.Count; i++)
        {
            BattleAgent enemy = enemys[i];
            // The hit direction runs from the blast point to the enemy; the rotation comes from
            // the hero.
            enemy.AttackedForward = enemy.transform.position - this.gameObject.transform.position;
            enemy.AttackedEulerAngles = AIContext.Instance.Hero.transform.eulerAngles;
            Impact impact = new Impact(StaticDataManager.Instance.Impact.Data.Where(x => x.ID == skill.skillModel.Impact_ID).First(), skill);
            impact.Install(enemy, CastorBattleAgent.BaseData.Clone());
        }
    }
}
