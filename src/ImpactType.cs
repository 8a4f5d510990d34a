/*
 * Whether an impact acts once or keeps acting.
 */
public enum ImpactType
{
	OneOff,
	Continuity
}
