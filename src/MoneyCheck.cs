/*
 * Checks purchase and upgrade actions against the player's currency before they reach the rest of
 * the middleware chain. For each handled action type it reads the item and price from the action's
 * props and compares the price with GameContextModel's golds or bucks balance. On success it logs
 * analytics, plays a sound, deducts the price and only then runs Next. On a shortfall it
 * dispatches a cash-shop dialog and the action goes no further. Actions of other types pass
 * straight to Next, while a handled type with a null item or an unhandled price type ends
 * silently.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class MoneyCheck : UFMiddleware
{
  /// <summary>
  /// Every case ends in yield break, so the call to Next after the switch runs only for types with
  /// no case here.
  /// </summary>
  public override IEnumerator Execute (UFAction action)
  {
    switch (action.Type) {
    //商城购买物品到背包
    case UFActionName.Action_BuyWeapon:
      {
        // The price comes from a separate prop rather than from the item, and the unboxing cast
        // below needs it to be a boxed int.
        ItemInfoModel item = action.Props ["BuyWeapon"] as ItemInfoModel;
        if (item != null) {
          int BuyWeapon_price = (int)action.Props ["BuyWeapon_price"];
          // Only bucks-priced weapons are handled here; any other price type, or a null item, ends
          // the action without running Next or showing a dialog.
          if (item.buy_price_type == "bucks_01") { //铜币购买
            if (GameContextModel.Instance.bucks >= BuyWeapon_price) {
              // BucksPurchaseType is a static on the class, not a member of Instance, and is set
              // to the item ID before the balance changes.
              GameContextModel.BucksPurchaseType = item.ID;
              FlurryLogger.Instance.Weapon_Purchase (item.ID, GameContextModel.Instance.GetSetupDayCount (), GameContextModel.Instance.GetCurrentCompleteMissionCount ());
              FlurryLogger.Instance.Bucks_Consume (FlurryType.Buy_Weapon.ToString (), GameContextModel.Instance.GetSetupDayCount (), GameContextModel.Instance.GetCurrentCompleteMissionCount (), BuyWeapon_price);
              FlurryLogger.Instance.First_Bucks_Consume (FlurryType.Buy_Weapon.ToString (), GameContextModel.Instance.GetSetupDayCount (), GameContextModel.Instance.GetCurrentCompleteMissionCount (), BuyWeapon_price);
              SoundManager.Instance.PlayOneShot (SoundManager.Instance.fx_moneyout);
              // The balance is cut before Next runs, so downstream middleware already sees the
              // reduced amount.
              GameContextModel.Instance.bucks -= BuyWeapon_price;
              yield return UFDispatcher.RunCoroutine (Next (action));
            } else {
              FlurryLogger.Instance.Bucks_Open (FlurryType.Buy_Weapon.ToString ());
              // On a shortfall the purchase is dropped and a high-priority cash-shop dialog for
              // the missing currency is dispatched; this one omits the NotFilter call that the
              // other shortfall dialogs make.
              UFAction actionCashShop = new UFAction (UFActionName.Action_ShowDialogWithAnim);
              actionCashShop.AddProp ("currentShow", StaticRouterUrl.UI_cash01).AddProp ("Currency", "bucks_01").PriorityHigh ().NotTimeScaleZore ().Dispatch ();
            }
          }
        }
      }
      yield break;
    //商城购买物品到背包
    case UFActionName.Action_BuySupport:
      {
        ItemInfoModel item = action.Props ["BuySupport_Item"] as ItemInfoModel;
        // The count is read before the null check on item, so the prop must hold a boxed int even
        // when item is null.
        int BuySupport_Num = (int)action.Props ["BuySupport_Num"];
        if (item != null) {
          int price = 0;
          int num = 0;
          // Any count other than 1 is sold as a pack of ten at 80% of ten unit prices. For
          // example, a buy_price of 25 gives (int)(25 * 10 * 0.8f) = 200 and num = 10.
          if (BuySupport_Num == 1) { //单个购买
            price = item.buy_price;
            num = 1;
          } else { //10个购买
            price = (int)(item.buy_price * 10 * 0.8f);
            num = 10;
          }
          // Support items may be priced in either currency. The two branches differ only in which
          // balance they check and cut, which analytics calls they make and which currency the
          // dialog shows.
          if (item.buy_price_type == "golds_01") { //金币购买
            if (GameContextModel.Instance.golds >= price) {
              GameContextModel.GoldsPurchaseType = item.ID;
              FlurryLogger.Instance.Golds_Consume (FlurryType.Buy_Support.ToString (), GameContextModel.Instance.GetSetupDayCount (), GameContextModel.Instance.GetCurrentCompleteMissionCount (), price);
              FlurryLogger.Instance.First_Golds_Consume (FlurryType.Buy_Support.ToString (), GameContextModel.Instance.GetSetupDayCount (), GameContextModel.Instance.GetCurrentCompleteMissionCount (), price);
              // The item ID and count are joined with an underscore, so a single item and a pack
              // of ten are logged separately.
              FlurryLogger.Instance.Item_Purchase (item.ID + "_" + num);
              MoneyIconBoxManager.PlayLabel (item.icon, item.name + " +" + num);
              SoundManager.Instance.PlayOneShot (SoundManager.Instance.fx_moneyout);
              GameContextModel.Instance.golds -= price;
              yield return UFDispatcher.RunCoroutine (Next (action));
            } else {
              FlurryLogger.Instance.Golds_Open (FlurryType.Buy_Support.ToString ());
              UFAction actionCashShop = new UFAction (UFActionName.Action_ShowDialogWithAnim);
              actionCashShop.AddProp ("currentShow", StaticRouterUrl.UI_cash01).AddProp ("Currency", "golds_01").PriorityHigh ().NotTimeScaleZore ().NotFilter ().Dispatch ();
            }
          } else if (item.buy_price_type == "bucks_01") { //铜币购买
            if (GameContextModel.Instance.bucks >= price) {
              GameContextModel.BucksPurchaseType = item.ID;
              FlurryLogger.Instance.Bucks_Consume (FlurryType.Buy_Support.ToString (), GameContextModel.Instance.GetSetupDayCount (), GameContextModel.Instance.GetCurrentCompleteMissionCount (), price);
              FlurryLogger.Instance.First_Bucks_Consume (FlurryType.Buy_Support.ToString (), GameContextModel.Instance.GetSetupDayCount (), GameContextModel.Instance.GetCurrentCompleteMissionCount (), price);
              FlurryLogger.Instance.Item_Purchase (item.ID + "_" + num);
              MoneyIconBoxManager.PlayLabel (item.icon, item.name + " +" + num);
              SoundManager.Instance.PlayOneShot (SoundManager.Instance.fx_moneyout);
              GameContextModel.Instance.bucks -= price;
              yield return UFDispatcher.RunCoroutine (Next (action));
            } else {
              FlurryLogger.Instance.Bucks_Open (FlurryType.Buy_Support.ToString ());
              UFAction actionCashShop = new UFAction (UFActionName.Action_ShowDialogWithAnim);
              actionCashShop.AddProp ("currentShow", StaticRouterUrl.UI_cash01).AddProp ("Currency", "bucks_01").PriorityHigh ().NotTimeScaleZore ().NotFilter ().Dispatch ();
            }
          }
        }
      }
      yield break;

    //购买限时折扣物品
    case UFActionName.Action_BuyLimitedOffer:
      {
        ItemInfoModel item = action.Props ["ShopItem"] as ItemInfoModel;
        if (item != null) {
          // Limited offers use the item's own buy_price and are handled only when it is priced in
          // golds; any other price type ends silently.
          int price = item.buy_price;
          if (item.buy_price_type == "golds_01") { //金币购买
            if (GameContextModel.Instance.golds >= price) {
              GameContextModel.GoldsPurchaseType = item.ID;
              FlurryLogger.Instance.Golds_Consume (FlurryType.Limited_Open_Box.ToString (), GameContextModel.Instance.GetSetupDayCount (), GameContextModel.Instance.GetCurrentCompleteMissionCount (), price);
              FlurryLogger.Instance.First_Golds_Consume (FlurryType.Limited_Open_Box.ToString (), GameContextModel.Instance.GetSetupDayCount (), GameContextModel.Instance.GetCurrentCompleteMissionCount (), price);
	            // This call receives the golds balance before the deduction below.
	            FlurryLogger.Instance.LimitedOffer_Purchase(GameContextModel.Instance.golds,LimitedTimeOfferStore.GetLeftTimeHour());
              SoundManager.Instance.PlayOneShot (SoundManager.Instance.fx_moneyout);
              GameContextModel.Instance.golds -= price;
              yield return UFDispatcher.RunCoroutine (Next (action));
              // The box window is dispatched only after the downstream coroutine has returned, so
              // the rest of the chain processes the purchase before the window opens.
              UFAction actionItem = new UFAction (UFActionName.Action_ShowWindow);
              actionItem.AddProp ("currentShow", StaticRouterUrl.UI_box01).AddProp ("ShopItem", item).PriorityHigh ().NotFilter ().Dispatch ();
            } else {
              FlurryLogger.Instance.Golds_Open (FlurryType.Limited.ToString ());
              UFAction actionCashShop = new UFAction (UFActionName.Action_ShowDialogWithAnim);
              actionCashShop.AddProp ("currentShow", StaticRouterUrl.UI_cash01).AddProp ("Currency", "golds_01").PriorityHigh ().NotFilter ().NotTimeScaleZore ().Dispatch ();
            }
          }
        }
      }
      yield break;

    //武器升级Action
    case UFActionName.Action_UpgradeWeapon:
      {
        ItemInfoModel item = action.Props ["UpgradeWeapon_item"] as ItemInfoModel;
        WeaponInfoModel weapon = action.Props ["UpgradeWeapon_weapon"] as WeaponInfoModel;
        if (item != null) {
          // The price comes from the item's current upgrade level, but the currency type is read
          // from the weapon model. That model is dereferenced without a null check, so both props
          // must be set together.
          int price = InfoModelHelper.GetWeaponCurrentLevelUpPrice (item); //获取该武器升级该次的价格
          if (weapon.up_price_type == "bucks_01") { //铜币购买
            if (GameContextModel.Instance.bucks >= price) {
              // The _Upgrade suffix keeps spending on upgrades apart from buying the same weapon,
              // which uses the bare ID.
              GameContextModel.BucksPurchaseType = item.ID + "_Upgrade";
              FlurryLogger.Instance.Bucks_Consume (FlurryType.Weapon_Upgrade.ToString (), GameContextModel.Instance.GetSetupDayCount (), GameContextModel.Instance.GetCurrentCompleteMissionCount (), price);
              FlurryLogger.Instance.First_Bucks_Consume (FlurryType.Weapon_Upgrade.ToString (), GameContextModel.Instance.GetSetupDayCount (), GameContextModel.Instance.GetCurrentCompleteMissionCount (), price);
              FlurryLogger.Instance.Weapon_Upgrade (item.ID, GameContextModel.Instance.GetCurrentCompleteMissionCount ());
              SoundManager.Instance.PlayOneShot (SoundManager.Instance.fx_moneyout);
              GameContextModel.Instance.bucks -= price;
              yield return UFDispatcher.RunCoroutine (Next (action));
            } else {
              FlurryLogger.Instance.Bucks_Open (FlurryType.Weapon_Upgrade.ToString ());
              UFAction actionCashShop = new UFAction (UFActionName.Action_ShowDialogWithAnim);
              actionCashShop.AddProp ("currentShow", StaticRouterUrl.UI_cash01).AddProp ("Currency", "bucks_01").PriorityHigh ().NotTimeScaleZore ().NotFilter ().Dispatch ();
            }
          }
        }
      }
      yield break;

    //重设技能点
    case UFActionName.Action_ResetSkillPoint:
      {
        // The reset item is looked up in static data by a fixed ID rather than read from the
        // action; First throws if no entry has that ID.
        ItemInfoModel item = StaticDataManager.Instance.ItemInfo.Data.Where (e => e.ID == "reset_01").First ();
        if (item.buy_price_type == "bucks_01") { //铜币购买
          if (GameContextModel.Instance.bucks >= item.buy_price) {
            GameContextModel.BucksPurchaseType = item.ID;
            FlurryLogger.Instance.Bucks_Consume (FlurryType.Skill_Reset.ToString (), GameContextModel.Instance.GetSetupDayCount (), GameContextModel.Instance.GetCurrentCompleteMissionCount (), item.buy_price);
            FlurryLogger.Instance.First_Bucks_Consume (FlurryType.Skill_Reset.ToString (), GameContextModel.Instance.GetSetupDayCount (), GameContextModel.Instance.GetCurrentCompleteMissionCount (), item.buy_price);
            SoundManager.Instance.PlayOneShot (SoundManager.Instance.fx_moneyout);
            GameContextModel.Instance.bucks -= item.buy_price;
            yield return UFDispatcher.RunCoroutine (Next (action));
          } else {
            FlurryLogger.Instance.Bucks_Open (FlurryType.Skill_Reset.ToString ());
            UFAction actionCashShop = new UFAction (UFActionName.Action_ShowDialogWithAnim);
            actionCashShop.AddProp ("currentShow", StaticRouterUrl.UI_cash01).AddProp ("Currency", "bucks_01").PriorityHigh ().NotFilter ().NotTimeScaleZore ().Dispatch ();
          }
        }
      }
      yield break;

    //商城购买宝箱开启
    case UFActionName.Action_ShopBuyToOpen:
      {
        // This case has no null check on item, so the ShopItem prop must hold an ItemInfoModel.
        ItemInfoModel item = action.Props ["ShopItem"] as ItemInfoModel;
        if (item.buy_price_type == "golds_01") { //金币购买
          if (GameContextModel.Instance.golds >= item.buy_price) {
            GameContextModel.GoldsPurchaseType = item.ID;
            FlurryLogger.Instance.Golds_Consume (FlurryType.Open_Box.ToString (), GameContextModel.Instance.GetSetupDayCount (), GameContextModel.Instance.GetCurrentCompleteMissionCount (), item.buy_price);
            FlurryLogger.Instance.First_Golds_Consume (FlurryType.Open_Box.ToString (), GameContextModel.Instance.GetSetupDayCount (), GameContextModel.Instance.GetCurrentCompleteMissionCount (), item.buy_price);
            SoundManager.Instance.PlayOneShot (SoundManager.Instance.fx_moneyout);
            GameContextModel.Instance.golds -= item.buy_price;
            yield return UFDispatcher.RunCoroutine (Next (action));
            UFAction actionItem = new UFAction (UFActionName.Action_ShowWindow);
            actionItem.AddProp ("currentShow", StaticRouterUrl.UI_box01).AddProp ("ShopItem", item).PriorityHigh ().NotFilter ().Dispatch ();
          } else {
            FlurryLogger.Instance.Golds_Open (FlurryType.Open_Box.ToString ());
            UFAction actionCashShop = new UFAction (UFActionName.Action_ShowDialogWithAnim);
            actionCashShop.AddProp ("currentShow", StaticRouterUrl.UI_cash01).AddProp ("Currency", "golds_01").PriorityHigh ().NotFilter ().NotTimeScaleZore ().Dispatch ();
          }
        }
      }
      yield break;
    //点击加速打开宝箱
    case UFActionName.Action_ShopTapToOpen:
      {
        ItemInfoModel item = action.Props ["ShopItem"] as ItemInfoModel;
        {
          // The price comes from the action and may be zero. A zero price passes the balance
          // check, skips both analytics calls and still plays the sound, runs Next and opens the
          // box window.
          int price = (int)action.Props ["price"];
          if (item.buy_price_type == "golds_01") { //金币购买
            if (GameContextModel.Instance.golds >= price) {
              if (price > 0) {
                // The _ACC suffix keeps accelerated openings apart from buying the box itself.
                GameContextModel.GoldsPurchaseType = item.ID + "_ACC";
                FlurryLogger.Instance.Golds_Consume (FlurryType.Open_Box_Acc.ToString (), GameContextModel.Instance.GetSetupDayCount (), GameContextModel.Instance.GetCurrentCompleteMissionCount (), price);
                FlurryLogger.Instance.First_Golds_Consume (FlurryType.Open_Box_Acc.ToString (), GameContextModel.Instance.GetSetupDayCount (), GameContextModel.Instance.GetCurrentCompleteMissionCount (), price);
              }
              SoundManager.Instance.PlayOneShot (SoundManager.Instance.fx_moneyout);
              GameContextModel.Instance.golds -= price;
              yield return UFDispatcher.RunCoroutine (Next (action));
              UFAction actionItem = new UFAction (UFActionName.Action_ShowWindow);
              actionItem.AddProp ("currentShow", StaticRouterUrl.UI_box01).AddProp ("ShopItem", item).PriorityHigh ().NotFilter ().Dispatch ();
            } else {
              FlurryLogger.Instance.Golds_Open (FlurryType.Open_Box_Acc.ToString ());
              UFAction actionCashShop = new UFAction (UFActionName.Action_ShowDialogWithAnim);
              actionCashShop.AddProp ("currentShow", StaticRouterUrl.UI_cash01).AddProp ("Currency", "golds_01").PriorityHigh ().NotTimeScaleZore ().NotFilter ().Dispatch ();
            }
          }
        }
      }
      yield break;
    }
    // Reached only by action types that match no case above.
    yield return UFDispatcher.RunCoroutine (Next (action));
  }
}
