/*
 * Plain per-agent combat stats, plus the ImpactContext inputs that impact expressions read.
 */
using UnityEngine;

/// <summary>
/// 战斗实体基本数据
/// </summary>
[System.Serializable]
public class BattleAgentBaseData
{
    public int Hp;

    public int HpLimit;

    public int dmg;

    public float dmg_range;

    public bool isCri = false;
    public bool isGun = false;//是否为左轮类型伤害

    /// <summary>
    /// Shallow copy. Every field is a value type, so the clone is independent.
    /// </summary>
    public BattleAgentBaseData Clone()
    {
        return this.MemberwiseClone() as BattleAgentBaseData;
    }
}

public class ImpactContext
{
    public BattleAgentBaseData Target;
    public BattleAgentBaseData Castor;
    public int dmg;
    public float dmg_range;
    public GameContextModel GameContext=GameContextModel.Instance;

    public bool isCri;
   
}
