/*
 * Places a proximity mine at the caster's bind point. Init attaches the caster effect and a
 * warning projector sized to max_distance, and registers the mine as AIContext.Instance.Bear.
 * Start adds a SphereSkillAOE with the same radius and layers. Update shows a steady green ring
 * until the closest enemy comes within MaxDistance, then counts down two seconds while the ring
 * blinks from grey to red. Detonation installs the Impact on each live agent the AOE returns, and
 * the next Update clears the Bear slot, returns both spawned objects and destroys the mine.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Bear : MonoBehaviour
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
        // GetField returns null when BattleAgent has no public field with the stored name, and "as
        // Transform" yields null when the field is not a Transform; either case makes the next
        // line throw.
        initTransform = typeof(BattleAgent).GetField(skill.skillModel.castor_bind_point).GetValue(castorBattleAgent) as Transform;
        castor_bind_point = initTransform;
        this.transform.position = castor_bind_point.position;
        GameObject Castor_Effect = _Spawner.Spawn(skill.skillModel.Castor_Effect_ID, Vector3.zero, Quaternion.identity);
        Castor_Effect.transform.parent = this.transform;
        Castor_Effect.transform.localPosition = Vector3.zero;
        Castor_Effect.transform.localEulerAngles = Vector3.zero;
        this.MaxDistance = skill.skillModel.max_distance;
        this.CastorBattleAgent = castorBattleAgent;
        this.EffectLayers = (SkillEffectLayer)System.Enum.Parse(typeof(SkillEffectLayer), skill.skillModel.target_layer);
        this.Effect = Castor_Effect;
        this.ExplosiveTips = _Spawner.Spawn("Item/WarnProjector", Vector3.zero, Quaternion.identity);
        this.ExplosiveTips.transform.parent = this.gameObject.transform;
        this.ExplosiveTips.transform.eulerAngles = new Vector3(90, 0, 0);
        this.ExplosiveTips.transform.localPosition = Vector3.zero;
        this.ExplosiveTips.transform.SetLocalPositionY(20.0f);
        this.tips = this.ExplosiveTips.GetCachedComponent<Projector>().material;
        this.ExplosiveTips.GetCachedComponent<Projector>().orthoGraphicSize = this.MaxDistance;
        this.gameObject.transform.SetPositionY(0);
        // Publishes this mine in AIContext.Instance.Bear; the teardown in Update sets the slot
        // back to null.
        AIContext.Instance.Bear = this.gameObject;
    }
    // Use this for initialization
    void Start()
    {
        this.skillAOE = this.gameObject.AddComponent<SphereSkillAOE>();
        this.skillAOE.EffectLayers = this.EffectLayers;
        this.skillAOE.Radius = this.MaxDistance;
    }
    static float detonatedTimeLimit = 2f;
    /// <summary>
    /// The value is copied from the static limit when the component is created, so a later change
    /// to detonatedTimeLimit only affects mines made afterwards.
    /// </summary>
    float detonatedTime = detonatedTimeLimit;
    Color initColor = new Color(169f / 255.0f, 169f / 255.0f, 169f / 255.0f);
    Color idleColor = new Color(51f / 255.0f, 211f / 255.0f, 43f / 255.0f);
    Color warnColor = new Color(234f / 255.0f, 5f / 255.0f, 5f / 255.0f);
    // Update is called once per frame
    float idleBlend;
    float warnBlend;
    int blendDirection = 1;
    void Update()
    {
        if (destroyedNextFrame)
        {
            AIContext.Instance.Bear = null;
            _Spawner.Recovery(Effect);
            _Spawner.Recovery(ExplosiveTips);
            DestroyImmediate(this.gameObject);
            return;
        }
        // Once armed, the mine never goes back to idle, even if the enemy leaves range.
        if (this.isStartDetonate)
        {
            this.detonatedTime -= Time.deltaTime;
            if (this.detonatedTime < 0.0f)
            {
                this.detonate = true;
            }

            if (warnBlend > 1)
            {
                blendDirection = -1;
            }
            else if (warnBlend < 0)
            {
                blendDirection = 1;
            }
            warnBlend += blendDirection * 0.1f;
            this.tips.color = Color.Lerp(this.initColor, this.warnColor, warnBlend);
        }
        else
        {
            // Arming resets blendDirection to 1 because the idle and warn blends share it.
            if (AIContext.Instance.GetClosedEnemyDistnace(this.gameObject) < this.MaxDistance)
            {
                this.isStartDetonate = true;
                blendDirection = 1;
            }
            if (idleBlend > 1)
            {
                blendDirection = -1;
            }
            else if (idleBlend < 0)
            {
                blendDirection = 1;
            }
            idleBlend += blendDirection * 0.05f;
            this.tips.color = this.idleColor;
        }
        
        // detonate is set only inside the armed branch, so an idle mine never explodes.
        if (this.detonate)
        {

            SoundManager.Instance.PlayOneShot(SoundManager.Instance.fx_explode2);
            GameObject Castor_Effect = _Spawner.Spawn(skill.skillModel.Point_Effect_ID, Vector3.zero, Quaternion.identity);
            Castor_Effect.transform.position = this.transform.position;
            Castor_Effect.transform.rotation = this.transform.rotation;
            Camera.main.gameObject.GetCachedComponent<CameraShakeEffect>().shake = 1.0f;
            this.findBattleAgents();
            this.destroyedNextFrame = true;
        }
    }

    void findBattleAgents()
    {
        List<BattleAgent> enemys = this.skillAOE.GetBattleAgents(initTransform);
        for (int i = 0; i < enemys.Count; i++)
        {
            BattleAgent enemy = enemys[i];
            if (enemy)
            {
                // Each Impact gets its own record lookup and a fresh Clone of the caster's
                // BaseData; if no Impact record matches Impact_ID, First throws.
                enemy.AttackedForward = enemy.transform.position - this.gameObject.transform.position;
                enemy.AttackedEulerAngles = AIContext.Instance.Hero.transform.eulerAngles;
                Impact impact = new Impact(StaticDataManager.Instance.Impact.Data.Where(x => x.ID == skill.skillModel.Impact_ID).First(), skill);
                impact.Install(enemy, this.CastorBattleAgent.BaseData.Clone());
            }
        }
    }
}
