/*
 * Loads every static data table at Awake and publishes itself as Instance. Each table is a prefab
 * in a Resources folder whose component holds a serialized list of model rows. The string fields
 * name those prefabs, and the component fields keep what was found, so other code reads rows
 * through Instance and the Data list of a table field.
 */
using UnityEngine;

public class StaticDataManager : MonoBehaviour {
	/// <summary>
	/// Stays null until the end of Awake, so any code that reads Instance before then gets null.
	/// </summary>
	private static StaticDataManager instance;

    public static StaticDataManager Instance
    {
        get { return instance; }
    }


	/// <summary>
	/// Paths are relative to a Resources folder and have no extension; because they are public, a
	/// scene can override them in the inspector before Awake reads them.
	/// </summary>
	public string CharInfoPath = "Data/CharInfoData";
	public string EnemyInfoPath = "Data/EnemyInfoData";
	public string ItemInfoPath = "Data/ItemInfoData";
	public string MissionInfoPath = "Data/MissionInfoData";
	public string RewardInfoPath = "Data/RewardInfoData";
	public string SpawnInfoPath = "Data/SpawnInfoData";
	public string TaskInfoPath = "Data/TaskInfoData";
	public string SkillPath = "Data/SkillData";
	public string ImpactPath = "Data/ImpactData";
	public string ActionPath = "Data/ActionData";
	public string EffectPath = "Data/EffectData";
	public string WeaponPath = "Data/WeaponInfoData";
	public string CurrencyPath = "Data/CurrencyData";
	public string DailyRewardInfoPath = "Data/DailyRewardInfoData";
	public string AchievementPath = "Data/AchievementData";
	public string LevelupPath = "Data/LevelupData";
	
	/// <summary>
	/// Assigned in Awake, which replaces anything set in the inspector.
	/// </summary>
	public _CharInfoData CharInfo;
	public _EnemyInfoData EnemyInfo;
	public _ItemInfoData ItemInfo;
	public _MissionInfoData MissionInfo;
	public _RewardInfoData RewardInfo;
	public _SpawnInfoData SpawnInfo;
	public _TaskInfoData TaskInfo;
	public _SkillData Skill;
	public _ImpactData Impact;
	public _ActionData Action;
	public _EffectData Effect;
	public _WeaponInfoData Weapon;
	public _CurrencyData Currency;
	public _DailyRewardInfoData DailyRewardInfo;
	public _AchievementData Achievement;
	public _LevelupData Levelup;

	

	void Awake()
	{
		// The component is taken from the loaded prefab asset itself, not from an instantiated
		// copy. If nothing at the path loads as a GameObject, the cast yields null, and
		// GetCachedComponent receives that null.
		CharInfo = (Resources.Load(CharInfoPath, typeof(GameObject)) as GameObject).GetCachedComponent<_CharInfoData>();
		EnemyInfo = (Resources.Load(EnemyInfoPath, typeof(GameObject)) as GameObject).GetCachedComponent<_EnemyInfoData>();
		ItemInfo = (Resources.Load(ItemInfoPath, typeof(GameObject)) as GameObject).GetCachedComponent<_ItemInfoData>();
		MissionInfo = (Resources.Load(MissionInfoPath, typeof(GameObject)) as GameObject).GetCachedComponent<_MissionInfoData>();
		RewardInfo = (Resources.Load(RewardInfoPath, typeof(GameObject)) as GameObject).GetCachedComponent<_RewardInfoData>();
		SpawnInfo = (Resources.Load(SpawnInfoPath, typeof(GameObject)) as GameObject).GetCachedComponent<_SpawnInfoData>();
		TaskInfo = (Resources.Load(TaskInfoPath, typeof(GameObject)) as GameObject).GetCachedComponent<_TaskInfoData>();
		Skill = (Resources.Load(SkillPath, typeof(GameObject)) as GameObject).GetCachedComponent<_SkillData>();
		Impact = (Resources.Load(ImpactPath, typeof(GameObject)) as GameObject).GetCachedComponent<_ImpactData>();
		Action = (Resources.Load(ActionPath, typeof(GameObject)) as GameObject).GetCachedComponent<_ActionData>();
		Effect = (Resources.Load(EffectPath, typeof(GameObject)) as GameObject).GetCachedComponent<_EffectData>();
		Weapon = (Resources.Load(WeaponPath, typeof(GameObject)) as GameObject).GetCachedComponent<_WeaponInfoData>();
		Currency = (Resources.Load(CurrencyPath, typeof(GameObject)) as GameObject).GetCachedComponent<_CurrencyData>();
		DailyRewardInfo = (Resources.Load(DailyRewardInfoPath, typeof(GameObject)) as GameObject).GetCachedComponent<_DailyRewardInfoData>();
		Achievement = (Resources.Load(AchievementPath, typeof(GameObject)) as GameObject).GetCachedComponent<_AchievementData>();
		Levelup = (Resources.Load(LevelupPath, typeof(GameObject)) as GameObject).GetCachedComponent<_LevelupData>();
		// Set last, after all sixteen loads have been attempted.
		instance = this;
	}
}
