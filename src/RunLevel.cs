/*
 * How a mission scene runs: the Main scene (Normal, also named Tutorial, High and 战斗关卡 by the
 * code that checks it) with every effect, or the Main_Low scene with fewer.
 */
public enum RunLevel
{
	Normal,
	Tutorial = Normal,
	High = Normal,
	战斗关卡 = Normal,
	Low
}
