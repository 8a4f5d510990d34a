/*
 * Loads the purchase options for one currency when the cash window opens and emits them to
 * CashHolder.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class CashStore :UFStore<CashStore>
{
  [Binding]
  string currency;
  [Binding]
  List<CurrencyModel> items;
  [Binding]
  ItemInfoModel item;

  public override IEnumerator Execute(UFAction action)
  {
    switch (action.Type) {
    case "Action_HandleViewInside_UI_cash01":
      AndroidJavaManager.CloseFeatureView ();
      if (action.Props.ContainsKey ("Currency")) {
        currency = action.Props ["Currency"] as string;
      } else {
        // Falls back to "bucks_01" when the action carries no Currency prop.
        currency = "bucks_01";
      }

      items = StaticDataManager.Instance.Currency.Data.Where (e => e.type == currency).ToList ();
      // First throws if no ItemInfo row has the currency as its ID.
      item = StaticDataManager.Instance.ItemInfo.Data.Where (e => e.ID == currency).First ();
      yield return EmitChange ();
      break;
    }
  }

  public override Dictionary<string, object> GetInitState ()
  {
    // Starts from a dictionary built from this store's [Binding] fields.
    return BindingUtils.CreateBindingDict (this);
  }
}
