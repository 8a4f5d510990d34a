/*
 * The run level of the first kind of mission scene, the Main scene.
 */
public static class GameRunLevel
{
	public const RunLevel Level1 = RunLevel.Normal;
}
