/*
 * Drops a timed area blast at the caster's position. Init puts the object on the ground and hangs
 * a warning projector above it, sized to max_distance. Start adds a SphereSkillAOE with the same
 * radius and target layers, and Update blinks the projector for two seconds. On detonation it
 * plays the explosion sound, spawns the point effect, shakes the main camera and installs the
 * skill's Impact on each live agent the AOE returns; teardown waits for the next Update.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Bang : MonoBehaviour
{
    public SkillEffectLayer EffectLayers;
    public BattleAgent CastorBattleAgent;
    public float MaxDistance;
    public GameObject Effect;
    SphereSkillAOE skillAOE;
    Transform castor_bind_point;
    GameObject ExplosiveTipsPrefab;
    GameObject ExplosiveTips;
    Transform initTransform;
    bool isStartDetonate;
    bool detonate;
    Material tips;
    public Skill skill;
    bool destroyedNextFrame;

    public void Init(Skill skill, BattleAgent castorBattleAgent)
    {
        this.skill = skill;
        initTransform = castorBattleAgent.transform;
        castor_bind_point = initTransform;
        this.transform.position = initTransform.position;
        MaxDistance = skill.skillModel.max_distance;
        CastorBattleAgent = castorBattleAgent;
        // target_layer must name a SkillEffectLayer member exactly, or Enum.Parse throws.
        EffectLayers = (SkillEffectLayer)System.Enum.Parse(typeof(SkillEffectLayer), skill.skillModel.target_layer);
        ExplosiveTips = _Spawner.Spawn("Item/WarnProjector", Vector3.zero, Quaternion.identity);
        ExplosiveTips.transform.parent = this.gameObject.transform;
        ExplosiveTips.transform.eulerAngles = new Vector3(90, 0, 0);
        ExplosiveTips.transform.localPosition = Vector3.zero;
        // The projector sits 20 units above the blast point and faces down, so its orthographic
        // size covers the AOE radius on the ground.
        ExplosiveTips.transform.SetLocalPositionY(20.0f);
        tips = ExplosiveTips.GetCachedComponent<Projector>().material;
        ExplosiveTips.GetCachedComponent<Projector>().orthoGraphicSize = MaxDistance;
        this.gameObject.transform.SetPositionY(0);
    }
    // Use this for initialization
    void Start()
    {
        // Start runs after Init, because _Emit calls Init right after AddComponent, so
        // EffectLayers and MaxDistance are already set here.
        skillAOE = this.gameObject.AddComponent<SphereSkillAOE>();
        skillAOE.EffectLayers = this.EffectLayers;
        skillAOE.Radius = this.MaxDistance;
    }
    public const float detonatedTimeLimit = 2f;
    float detonatedTime = detonatedTimeLimit;
    Color initColor = new Color(169f / 255.0f, 169f / 255.0f, 169f / 255.0f);
    Color warnColor = new Color(234f / 255.0f, 5f / 255.0f, 5f / 255.0f);
    // Update is called once per frame
    float t;
    float warnBlend;
    int blendDirection = 1;
    void Update()
    {
        // The explosion frame only sets this flag. The projector is returned and the object
        // destroyed on the following Update, which returns before the timer runs.
        if (destroyedNextFrame)
        {
            _Spawner.Recovery(ExplosiveTips);
            DestroyImmediate(this.gameObject);
            return;
        }
        detonatedTime -= Time.deltaTime;
        if (detonatedTime < 0.0f)
        {
            detonate = true;
        }

        // warnBlend climbs 0.1 per frame from 0 to about 1.1, then falls back below 0; Color.Lerp
        // clamps it, so the tint swings between grey and red.
        if (warnBlend > 1)
        {
            blendDirection = -1;
        }
        else if (warnBlend < 0)
        {
            blendDirection = 1;
        }
        warnBlend += blendDirection * 0.1f;
        tips.color = Color.Lerp(initColor, warnColor, warnBlend);
        if (detonate)
        {
            SoundManager.Instance.PlayOneShot(SoundManager.Instance.fx_explode2);
            GameObject Castor_Effect = _Spawner.Spawn(skill.skillModel.Point_Effect_ID, Vector3.zero, Quaternion.identity);
            Castor_Effect.transform.position = this.transform.position;
            Castor_Effect.transform.rotation = this.transform.rotation;
            Camera.main.gameObject.GetCachedComponent<CameraShakeEffect>().shake = 1.0f;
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
            if (enemy)
            {
                // The hit direction points from the blast centre to the enemy, while the hit
                // rotation is copied from the hero.
                enemy.AttackedForward = enemy.transform.position - this.gameObject.transform.position;
                enemy.AttackedEulerAngles = AIContext.Instance.Hero.transform.eulerAngles;
                Impact impact = new Impact(StaticDataManager.Instance.Impact.Data.Where(x => x.ID == skill.skillModel.Impact_ID).First(), skill);
                impact.Install(enemy, CastorBattleAgent.BaseData.Clone());
            }
        }
    }
}
