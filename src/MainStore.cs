/*
 * The main hub's state: the currencies, the limited offer countdown and whether the daily bonus
 * dialog should open (once, when a reward can be claimed and the player may be shown it). It also
 * credits what the player gets without a screen of its own: a bought currency pack, a claimed
 * achievement's reward and a daily reward that is not a crate.
 */
using System.Collections;
using System.Collections.Generic;

public class MainStore : UFStore<MainStore>
{
	[Binding]
	int golds;
	[Binding]
	int bucks;
	[Binding]
	string timeStr;
	[Binding]
	bool isShowDaily;

	bool dailyShown;

	public override IEnumerator Execute (UFAction action)
	{
		switch (action.Type) {
		case "Action_HandleViewInside_UI_main01":
			isShowDaily = !dailyShown && GameContextModel.DailyCanShow && DailyBonusStore.CanGet () && !GameContextModel.IsShowingDailyBonus;
			if (isShowDaily) {
				dailyShown = true;
				GameContextModel.IsShowingDailyBonus = true;
			}
			timeStr = LimitedTimeOfferStore.GetLeftTime ();
			yield return Emit ();
			isShowDaily = false;
			break;
		case "Action_HandleLimitedTime":
			if (UIRouter.Instance.currentShow == "UI_main01") {
				timeStr = LimitedTimeOfferStore.GetLeftTime ();
				yield return Emit ();
			}
			break;
		case "Action_AddCurrency":
			var currency = action.Props ["Prop_AddCurrency"] as CurrencyModel;
			Credit (currency.type, currency.count);
			break;
		case "Action_UpdateCurrencyNum":
			if (UIRouter.Instance.GetPrevShow () == "UI_main01") {
				yield return Emit ();
			}
			break;
		case "Action_ClaimAchievement":
			var ach = action.Props ["Achievement"] as AchievementModel;
			Credit (ach.reward_id, ach.reward_count);
			break;
		case "Action_ReceiveDaily":
			var daily = action.Props ["ReceiveDaily"] as DailyRewardInfoModel;
			Credit (daily.reward_id, daily.reward_count);
			break;
		}
	}

	/// Adds golds or bucks; crates are opened on the box screen instead.
	void Credit (string id, int count)
	{
		if (id == "golds_01") {
			GameContextModel.Instance.AddGolds (count);
		} else if (id == "bucks_01") {
			GameContextModel.Instance.AddBucksWithoutSkillEffect (count);
		}
	}

	public override Dictionary<string, object> GetInitState ()
	{
		return BindingUtils.CreateBindingDict (this);
	}

	SimpleCoroutine Emit ()
	{
		golds = GameContextModel.Instance.golds;
		bucks = GameContextModel.Instance.bucks;
		return EmitChange ();
	}
}
