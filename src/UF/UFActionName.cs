/*
 * Names of the actions that middleware picks out by name.
 */
namespace UF
{
	/// <summary>
	/// Each constant holds its own identifier as its string value, so an action and the name a
	/// middleware checks match only when both use one of these constants or the exact same text.
	/// </summary>
	public static class UFActionName
	{
		public const string Action_BuyLimitedOffer = "Action_BuyLimitedOffer";
		public const string Action_BuySupport = "Action_BuySupport";
		public const string Action_BuyWeapon = "Action_BuyWeapon";
		/// <summary>
		/// Matching is by this exact spelling, so senders must use Action_HistroyBack as written.
		/// </summary>
		public const string Action_HistroyBack = "Action_HistroyBack";
		public const string Action_Loading = "Action_Loading";
		public const string Action_ResetSkillPoint = "Action_ResetSkillPoint";
		public const string Action_ShopBuyToOpen = "Action_ShopBuyToOpen";
		public const string Action_ShopTapToOpen = "Action_ShopTapToOpen";
		public const string Action_ShowDialog = "Action_ShowDialog";
		public const string Action_ShowDialogWithAnim = "Action_ShowDialogWithAnim";
		public const string Action_ShowWindow = "Action_ShowWindow";
		public const string Action_ShowWindowWithAnim = "Action_ShowWindowWithAnim";
		public const string Action_UpgradeWeapon = "Action_UpgradeWeapon";
	}
}
