/*
 * Whether a skill acts once or keeps acting.
 */
public enum SkillType
{
	OneOff,
	Continuity
}
