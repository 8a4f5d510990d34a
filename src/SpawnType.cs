/*
 * The kind of a spawned thing; spawn rows name it.
 */
public enum SpawnType
{
	Enemy,
	Item,
	Char
}
