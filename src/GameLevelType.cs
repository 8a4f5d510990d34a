/*
 * How much the device can show: Low uses the _Low scenes and fewer screens.
 */
public enum GameLevelType
{
	High,
	Medium,
	Low,
	Main
}
