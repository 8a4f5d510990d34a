/*
 * Who casts a skill. A support item works as a battle tool: its damage comes from its weapon row.
 */
public enum SkillCastorType
{
	Weapon,
	BattleTool,
	Support = BattleTool,
	Item,
	Enemy
}
