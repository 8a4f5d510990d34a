/*
 * When a UIDispatcher callback runs: after the screens awake, when a screen is asked for, after
 * one closes, after one opens.
 */
public enum UICallbackType
{
	OnPostAwake,
	OnIntent,
	OnPostClose,
	OnPostOpen
}
