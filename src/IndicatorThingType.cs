/*
 * What an off-screen indicator points at.
 */
public enum IndicatorThingType
{
	None,
	Trash,
	Door
}
