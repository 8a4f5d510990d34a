/*
 * How UIDispatcher opens a screen: a window closes the others, a dialog goes over them.
 */
public enum UIViewType
{
	Window,
	Dialog
}
