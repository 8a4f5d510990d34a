/*
 * Where a dropped thing flies to on the screen; the names are the tags of the target objects.
 */
public enum DropPointType
{
	None,
	BoxPoint,
	CollectionPoint
}
