/*
 * The role of a spawned thing; spawn rows name it.
 */
public enum SpawnTag
{
	Patrol,
	ProtectedItem,
	Test_Gun_Box,
	Trash,
	Trash_Real
}
