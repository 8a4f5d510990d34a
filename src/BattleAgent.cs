/*
 * Holds a combat unit's stats and applies its queued skills and impacts once per frame, then
 * reports damage and death. AddSkill and AddImpact sort entries into one-off lists, drained on the
 * next frame, and continuous lists driven by per-wrapper timers and counters. Impacts run before
 * skills in each Update. Applying an impact evaluates a compiled expression and writes its int
 * result by reflection into a BaseData field, and then Hp is compared with the last low to raise
 * AttackedSender.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// 战斗实体
/// </summary>
public class BattleAgent : MonoBehaviour
{
    public BattleAgentBaseData BaseData;

    public Subject<BattleAgentBaseData> BattleAgentBaseDataSubject = new Subject<BattleAgentBaseData>();
    public Transform AtkPoint1;
    public Transform AtkPoint2;
    public Transform AtkPoint3;

    public List<ImpactWrapper> OneOffImpactWrappers = new List<ImpactWrapper>();
    public List<ImpactWrapper> ContinuityImpactWrappers = new List<ImpactWrapper>();

    public List<SkillWrapper> OneOffSkillWrappers = new List<SkillWrapper>();
    public List<SkillWrapper> ContinuitySkillWrappers = new List<SkillWrapper>();


    public SignalSender AttackedSender;
    public SignalSender DeadSender;

    /// <summary>
    /// Only moves downward. It is lowered when Hp drops and never raised on healing, so after a
    /// heal a hit is reported only once Hp falls below the earlier low.
    /// </summary>
    private float prevHp=0;

    public bool IsAttacked = false;

    public Vector3 AttackedForward=Vector3.zero;

    public Vector3 AttackedEulerAngles = Vector3.zero;
    private bool isDead;

    /// <summary>
    /// Spare buffers swapped with the continuous lists each frame, so the filtered list is rebuilt
    /// without allocating.
    /// </summary>
    List<SkillWrapper> tempSkill=new List<SkillWrapper>();
    List<ImpactWrapper> tempImpact=new List<ImpactWrapper>();


    public void Start()
    {
        // Without this seed prevHp stays 0, and Hp could never fall below it to register a hit.
        prevHp = BaseData.Hp;
        // A child found by name replaces the inspector-assigned point. A missing child leaves the
        // assigned Transform in place.
        var AtkPoint1 = gameObject.FindChildFirstLevel("AtkPoint1");
        var AtkPoint2 = gameObject.FindChildFirstLevel("AtkPoint2");
        var AtkPoint3 = gameObject.FindChildFirstLevel("AtkPoint3");
        if (AtkPoint1)
            this.AtkPoint1 = AtkPoint1.transform;
        if (AtkPoint2)
            this.AtkPoint2 = AtkPoint2.transform;
        if (AtkPoint3)
            this.AtkPoint3 = AtkPoint3.transform;


    }

    public void AddImpact(Impact impact)
    {
        // The model's type string is compared with the enum names, and an impact whose type
        // matches neither is dropped.
        if (impact.ImpModel.type == ImpactType.OneOff.ToString())
        {
            OneOffImpactWrappers.Add(new ImpactWrapper(impact));
        }
        else if (impact.ImpModel.type == ImpactType.Continuity.ToString())
        {
            ContinuityImpactWrappers.Add(new ImpactWrapper(impact));
        }
    }

    public void AddSkill(Skill skill)
    {
        // A skill with no model, or with a type string matching neither enum name, is not queued.
        if (skill.skillModel == null)
            return;
        if (skill.skillModel.type == SkillType.OneOff.ToString())
        {
            OneOffSkillWrappers.Add(new SkillWrapper(skill));
        }
        else if (skill.skillModel.type == SkillType.Continuity.ToString())
        {
            ContinuitySkillWrappers.Add(new SkillWrapper(skill));
        }
    }

    void Update()
    {
        // While paused nothing ticks, so one-off entries wait and timers hold.
        if (Time.timeScale == 0)
            return;
        UpdateImpacts();
        UpdateSkills();
        // Example: prevHp is 100 and this frame's impacts leave Hp at 80. IsAttacked becomes true,
        // prevHp becomes 80 and AttackedSender is raised.
        if (BaseData.Hp < prevHp)
        {
            IsAttacked = true;
            prevHp = BaseData.Hp;
            AttackedSender.SendSignals(this);
        }
        else
        {
            IsAttacked = false;
        }

        // isDead latches, so the death notification and DeadSender fire once, even if Hp stays at
        // or below zero or later rises.
        if (BaseData.Hp <= 0 && !isDead)
        {
            isDead = true;
            BattleAgentBaseDataSubject.OnNext(BaseData);
            if (DeadSender != null)
                DeadSender.SendSignals(this);

        }
    }

    void UpdateSkills()
    {
        for (int i = 0; i < OneOffSkillWrappers.Count; i++)
        {
            OneOffSkillWrappers[i].skill.Emit(this);
        }

        OneOffSkillWrappers.Clear();

        // Continuous skills run in three passes: every timer ticks down, expired ones emit if
        // their condition holds, then expired ones are rewound and counted. A timer is rewound and
        // counted even when its condition was false, so a failed check still uses up one allowed
        // emission.
        for (int i = 0; i < ContinuitySkillWrappers.Count; i++)
        {
            var sk = ContinuitySkillWrappers[i];
            sk.EachDuration -= Time.deltaTime;
        }

        for (int i = 0; i < ContinuitySkillWrappers.Count; i++)
        {
            var sk = ContinuitySkillWrappers[i];

            if (sk.EachDuration <= 0 && compileCondition(sk.skill.skillModel.condition))
            {
                sk.skill.Emit(this);
            }
        }

        for (int i = 0; i < ContinuitySkillWrappers.Count; i++)
        {
            var sk = ContinuitySkillWrappers[i];
            if (sk.EachDuration < 0)
            {
                sk.EachDuration = sk.skill.skillModel.each_duration;
                sk.CurrentCount++;
            }

            // A count of -1 keeps CurrentCount at 0, so the wrapper is never filtered out.
            if (sk.IsUnlimitedCount)
            {
                sk.CurrentCount = 0;
            }

            // With each_duration -1, the initial -1 timer expires on the first frame and emits
            // once. It is then parked at int.MaxValue, so it never expires again but stays in the
            // list.
            if (sk.IsUnlimitedEachDuration)
            {
                sk.EachDuration = int.MaxValue;
                sk.CurrentCount = 0;
            }
        }

        tempSkill.Clear();
        for (int i = 0; i < ContinuitySkillWrappers.Count; i++)
        {
            var sk = ContinuitySkillWrappers[i];
            // Example: count 3 and each_duration 2 give emissions at about 2, 4 and 6 seconds.
            // CurrentCount then reaches 3 and the wrapper is dropped here.
            if (sk.CurrentCount < sk.skill.skillModel.count || sk.IsUnlimitedCount||sk.IsUnlimitedEachDuration)
            {
                tempSkill.Add(sk);

            }
        }

        // After the swap the old list becomes next frame's scratch buffer, so any outside
        // reference to ContinuitySkillWrappers goes stale.
        var temp = ContinuitySkillWrappers;
        ContinuitySkillWrappers = tempSkill;
        tempSkill = temp;

    }

    void UpdateImpacts()
    {
        for (int i = 0; i < OneOffImpactWrappers.Count; i++)
        {
            var imp = OneOffImpactWrappers[i];
            compileExp(imp.impact);
        }

        OneOffImpactWrappers.Clear();

        // Same three-pass cycle as skills. An impact wrapper starts its timer at 0, so its first
        // application happens on the first frame after it is added.
        for (int i = 0; i < ContinuityImpactWrappers.Count; i++)
        {
            var imp = ContinuityImpactWrappers[i];
            imp.EachDuration -= Time.deltaTime;
        }

        for (int i = 0; i < ContinuityImpactWrappers.Count; i++)
        {
            var imp = ContinuityImpactWrappers[i];

            if (imp.EachDuration <= 0 && compileCondition(imp.impact.ImpModel.condition))
            {
                compileExp(imp.impact);
            }
        }

        for (int i = 0; i < ContinuityImpactWrappers.Count; i++)
        {
            var imp = ContinuityImpactWrappers[i];
            if (imp.EachDuration < 0)
            {
                imp.EachDuration = imp.impact.ImpModel.each_duration;
                imp.CurrentCount++;
            }

            if (imp.IsUnlimitedEachDuration)
            {
                imp.EachDuration = int.MaxValue;
                imp.CurrentCount = 0;
            }
        }

        tempImpact.Clear();
        for (int i = 0; i < ContinuityImpactWrappers.Count; i++)
        {
            var imp = ContinuityImpactWrappers[i];
            if (imp.CurrentCount < imp.impact.ImpModel.count || imp.IsUnlimitedCount||imp.IsUnlimitedEachDuration)
            {
                tempImpact.Add(imp);

            }
        }

        var temp = ContinuityImpactWrappers;
        ContinuityImpactWrappers = tempImpact;
        tempImpact = temp;
    }

    bool compileCondition(string code)
    {
        // Compiles the condition string into a predicate on this agent and evaluates it. It is
        // reached only after a timer has expired.
        var func = ExpressionCacheManager.Compile<System.Func<BattleAgent, bool>>(code);
        return func(this);
    }

    /// <summary>
    /// 获取敌人最近的距离
    /// </summary>
    /// <returns></returns>
    public float GetClosedEnemyBattleAgentDistance()
    {
        return AIContext.Instance.GetClosedEnemyDistnace(gameObject);
    }

    void compileExp(Impact imp)
    {
        // Dispatches on the caster type of the skill that produced the impact. Each branch builds
        // an ImpactContext, evaluates the impact's expression, writes the int into the field named
        // by target_prop, caps Hp at HpLimit and notifies subscribers. Any other caster type
        // leaves BaseData unchanged.
        if (imp.skill.skillCastorType == SkillCastorType.Weapon)
        {
            WeaponInfoModel wm = imp.skill.weaponModel;
            // Crit chance is the first comma-separated entry of cri_list read as a percentage,
            // plus the global bonus. For example, "25,40" with a 0.05 bonus gives 0.25 + 0.05 =
            // 0.30.
            BaseData.isCri = Random.value < StringHelper.Cast<int>(StringHelper.GetSplitList(wm.cri_list,",")[0]) / 100.0f +
                                        GameContextModel.Instance.skill_crit_increase;
            BaseData.isGun = true;
            ImpactContext impactContext = new ImpactContext
            {
                Target = BaseData,
                Castor = imp.CastorBaseDataCopy,
                GameContext = GameContextModel.Instance,
                dmg = InfoModelHelper.GetWeaponCurrentLevelDmg(wm),
                dmg_range = wm.dmg_range,
                isCri = BaseData.isCri
            };

            var func = ExpressionCacheManager.Compile<System.Func<ImpactContext, int>>(imp.ImpModel.exp);

            int result = func(impactContext);
            // target_prop must name a public field of BattleAgentBaseData that accepts an int. For
            // any other name GetField returns null and the SetValue call then throws.
            var field = typeof(BattleAgentBaseData).GetField(imp.ImpModel.target_prop);
            field.SetValue(BaseData, result);
            if (BaseData.Hp > BaseData.HpLimit)
                BaseData.Hp = BaseData.HpLimit;
            BattleAgentBaseDataSubject.OnNext(BaseData);
        }
        else if (imp.skill.skillCastorType == SkillCastorType.BattleTool)
        {
            WeaponInfoModel wm = imp.skill.weaponModel;
            BaseData.isGun = false;
            // Battle tools never crit, and dmg_list is parsed as one int rather than split like
            // cri_list.
            ImpactContext impactContext = new ImpactContext
            {
                Target = BaseData,
                Castor = imp.CastorBaseDataCopy,
                GameContext = GameContextModel.Instance,
                dmg = StringHelper.Cast<int>(wm.dmg_list),
                dmg_range = wm.dmg_range,
                isCri = false
            };

            BaseData.isCri = impactContext.isCri;

            var compileExpFunc = ExpressionCacheManager.Compile<System.Func<ImpactContext, int>>(imp.ImpModel.exp);

            int result = compileExpFunc(impactContext);
            var field = typeof(BattleAgentBaseData).GetField(imp.ImpModel.target_prop);
            field.SetValue(BaseData, result);
            if (BaseData.Hp > BaseData.HpLimit)
                BaseData.Hp = BaseData.HpLimit;
            BattleAgentBaseDataSubject.OnNext(BaseData);
        }
        else if (imp.skill.skillCastorType == SkillCastorType.Enemy)
        {
            BaseData.isGun = false;

            // Enemy and Item casters take damage and range from the caster data stored when the
            // impact was installed.
            ImpactContext impactContext = new ImpactContext
            {
                Target = BaseData,
                Castor = imp.CastorBaseDataCopy,
                GameContext = GameContextModel.Instance,
                dmg = imp.CastorBaseDataCopy.dmg,
                dmg_range = imp.CastorBaseDataCopy.dmg_range,
                isCri = false
            };

            var compileExpFunc = ExpressionCacheManager.Compile<System.Func<ImpactContext, int>>(imp.ImpModel.exp);

            int result = compileExpFunc(impactContext);
            var field = typeof(BattleAgentBaseData).GetField(imp.ImpModel.target_prop);
            field.SetValue(BaseData, result);
            if (BaseData.Hp > BaseData.HpLimit)
                BaseData.Hp = BaseData.HpLimit;
            BattleAgentBaseDataSubject.OnNext(BaseData);
        }
        else if (imp.skill.skillCastorType == SkillCastorType.Item)
        {
            BaseData.isGun = false;

            ImpactContext impactContext = new ImpactContext
            {
                Target = BaseData,
                Castor = imp.CastorBaseDataCopy,
                GameContext = GameContextModel.Instance,
                dmg = imp.CastorBaseDataCopy.dmg,
                dmg_range = imp.CastorBaseDataCopy.dmg_range,
                isCri = false
            };

            var compileExpFunc = ExpressionCacheManager.Compile<System.Func<ImpactContext, int>>(imp.ImpModel.exp);

            int result = compileExpFunc(impactContext);
            var field = typeof(BattleAgentBaseData).GetField(imp.ImpModel.target_prop);
            field.SetValue(BaseData, result);
            if (BaseData.Hp > BaseData.HpLimit)
                BaseData.Hp = BaseData.HpLimit;
            BattleAgentBaseDataSubject.OnNext(BaseData);
        }


    }
}


[System.Serializable]
public class ImpactWrapper
{
    /// <summary>
    /// Seconds left until the next application. It starts at 0, so the first application happens at
    /// once.
    /// </summary>
    public float EachDuration;

    public int CurrentCount;

    public Impact impact;

    public bool IsUnlimitedCount;
    public bool IsUnlimitedEachDuration;

    public ImpactWrapper(Impact impact)
    {
        this.impact = impact;
        EachDuration = 0;
        // A value of -1 in the model marks an unlimited interval or count.
        IsUnlimitedEachDuration = impact.ImpModel.each_duration == -1;
        IsUnlimitedCount = impact.ImpModel.count == -1;
        CurrentCount = 0;
    }
}


[System.Serializable]
public class SkillWrapper
{
    /// <summary>
    /// Starts at the full interval, so the first emission comes one interval after the skill is
    /// added.
    /// </summary>
    public float EachDuration;

    public float CurrentCount;


    public Skill skill;
    public bool IsUnlimitedCount;
    public bool IsUnlimitedEachDuration;

    public SkillWrapper(Skill skill)
    {
        this.skill = skill;
        EachDuration = skill.skillModel.each_duration;
        IsUnlimitedEachDuration = skill.skillModel.each_duration == -1;
        IsUnlimitedCount = skill.skillModel.count == -1;
        CurrentCount = 0;
    }
}
