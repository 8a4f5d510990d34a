/*
 * Tracks the limited-time crate offer. The finish time is kept in GameContextModel as a saved
 * string and created on first use, and the static helpers work out the remaining time from it.
 * Execute fills the bound timeStr, item and isShowBox fields and emits changes for the offer
 * screen.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LimitedTimeOfferStore : UFStore<LimitedTimeOfferStore>
{
    [Binding] private int golds;
    [Binding] private int bucks;
    [Binding] public ItemInfoModel item;
    [Binding] private string timeStr;
    [Binding] private bool isShowBox;

    public LimitedTimeOfferStore ()
	{
		
	}

    public static DateTime GetNow()
    {
        DateTime now = DateTime.Now;
        return now;
    }

    /// <summary>
    /// On the first call, with no stored finish time, the offer is set to end two days from now and
    /// that time is saved. Later calls parse the stored value, so the deadline does not move.
    /// </summary>
    public static DateTime GetFinishTime()
    {
        if (String.IsNullOrEmpty(GameContextModel.Instance.limited_offer_finish_time))
        {
            DateTime now = GetNow().AddDays(2);
            GameContextModel.Instance.limited_offer_finish_time = now.ToSaved();
            return now;
        }
        else
        {
            return TimeHelper.ParseSaved(GameContextModel.Instance.limited_offer_finish_time);
        }
    }

    /// <summary>
    /// Hours are not wrapped at 24, so 90061 seconds left gives 25 h, 1 min and 1 s, shown as
    /// "25:01:01"; each part under 10 gets a leading zero.
    /// </summary>
    public static string GetLeftTime()
    {
        TimeSpan ts = GetFinishTime() - GetNow();
        int second = (int) ts.TotalSeconds;
        int hours = second/3600;
        int minute = second % 3600 / 60 ;
        int Second = (second % 3600) % 60;
        string hourStr = hours >= 10 ? hours.ToString() : "0" + hours;
        string minuteStr = minute >= 10 ? minute.ToString() : "0" + minute;
        string SecondStr = Second >= 10 ? Second.ToString() : "0" + Second;
        return hourStr + ":" + minuteStr + ":" + SecondStr;
    }

    /// <summary>
    /// Whole hours left, truncated; the value logged when the offer screen opens.
    /// </summary>
    public static int GetLeftTimeHour()
    {
        TimeSpan ts = GetFinishTime() - GetNow();
        int second = (int)ts.TotalSeconds;
        int hours = second / 3600;
        return hours;
    }

   public override IEnumerator Execute (UFAction action)
    {
		switch(action.Type) {
        case "Action_HandleViewInside_UI_limitedtimeoffer01":
            AndroidJavaManager.CloseFeatureView();
            timeStr = GetLeftTime();
                item = StaticDataManager.Instance.ItemInfo.Data.Where(e => e.ID == "Crate_Limit").First();
                isShowBox = true;
                FlurryLogger.Instance.LimitedOffer_Open(GetLeftTimeHour());
                yield return EmitChange();
            break;
        // Only marks the offer finished; no change is emitted here.
        case "Action_BuyLimitedOffer":
		    GameContextModel.Instance.limited_offer_is_finish = true;
			break;

        // Refreshes the countdown text only while the offer screen is the current one.
        case "Action_HandleLimitedTime":
            if (UIRouter.Instance.currentShow == "UI_limitedtimeoffer01")
            {
                timeStr = GetLeftTime();
                yield return EmitChange();
            }
            break;

        case "Action_HideLimitedTimeBox":
            isShowBox = false;
            yield return EmitChange();
            break;

        case "Action_UpdateCurrencyNum":
		// Balances are redrawn only when the offer screen was the one shown before.
		if (UIRouter.Instance.GetPrevShow () == "UI_limitedtimeoffer01") {
			yield return EmitChange ();
		}
            break;

        }
		yield return 0;
	}



	public override Dictionary<string, object> GetInitState ()
	{
		return new Dictionary<string, object> ();
	}

}
