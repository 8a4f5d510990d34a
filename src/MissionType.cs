/*
 * The goal of a mission; mission rows name it.
 */
public enum MissionType
{
	Offense,
	Collect,
	Defense,
	Boss
}
