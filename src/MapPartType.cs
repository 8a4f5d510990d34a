/*
 * A piece of the generated map: a part to fight in, or a door between parts.
 */
public enum MapPartType
{
	Normal,
	Door
}
