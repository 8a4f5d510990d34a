/*
 * The physics layers a skill can hit, as layer masks: each value is 1 shifted by its layer's
 * index in ProjectSettings.json, so skill rows can name several ("EnemyLayer, ObstacleLayer").
 */
using System;

[Flags]
public enum SkillEffectLayer
{
	HeroLayer = 1 << 8,
	EnemyLayer = 1 << 9,
	ObstacleLayer = 1 << 10,
	BarrierLayer = 1 << 15
}
