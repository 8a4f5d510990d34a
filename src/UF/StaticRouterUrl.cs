/*
 * Screen names that code opens by constant.
 */
namespace UF
{
	public static class StaticRouterUrl
	{
		public const string UI_box01 = "UI_box01";
		public const string UI_cash01 = "UI_cash01";
	}
}
