/*
 * How the router shows a screen: a window replaces the stack, a dialog goes on top of it.
 */
namespace UF
{
	public enum UIType
	{
		Win,
		Dialog
	}
}
