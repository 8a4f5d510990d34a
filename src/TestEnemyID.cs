/*
 * Enemies that a test scene can spawn on its own; each name is an enemy row's ID.
 */
public enum TestEnemyID
{
	Normal_Slow_Fast_01
}
