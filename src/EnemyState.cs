/*
 * What an enemy is doing; its animation follows it. A dead enemy plays the die clip, so Die is
 * the same state as Dead.
 */
public enum EnemyState
{
	Walk,
	Run,
	Stand,
	Attack,
	Attacked,
	Dead,
	Die = Dead,
	Other
}
