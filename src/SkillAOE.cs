/*
 * The shape a skill covers; skill rows name it.
 */
public enum SkillAOE
{
	Point,
	Line,
	Sector,
	Sphere
}
