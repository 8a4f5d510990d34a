/*
 * Reads the game's data words: a skill row's target layers ("EnemyLayer, ObstacleLayer") as a
 * layer mask.
 */
using System;

public static class GameInfo
{
	public static SkillEffectLayer GetSkillEffectLayer (string targetLayer)
	{
		return (SkillEffectLayer)Enum.Parse (typeof(SkillEffectLayer), targetLayer);
	}
}
