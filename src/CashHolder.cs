/*
 * Shows the currency purchase window. Init finds UI_cash01, its six fixed item slots and the title
 * label, and wires the close button to a history-back action. It also subscribes OnUpdate to
 * CashStore. On each change the title is set from the bound item's name, and each currency entry
 * is rendered into the slot of the same index along with that index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class CashHolder : UFUIHolder<CashHolder>
{
  private GameObject root;
  private GameObject back;
  private GameObject txttitle;

  List<CashItem> cashItems = new List<CashItem>();

  [Binding]
  List<CurrencyModel> items;
  [Binding]
  ItemInfoModel item;

  public CashHolder ()
  {
  }

  public override void Init(){
    root = GameObject.Find ("UIRoot").FindChild ("UI_cash01");
    back = GetRoot().FindChild("close_button");
    txttitle = GetRoot ().FindChild ("txttitle");

    cashItems.Clear ();
    // Only these six slots exist, so the store's items list must hold no more than six entries.
    cashItems.Add (new CashItem (GetRoot().FindChild ("item01")));
    cashItems.Add (new CashItem (GetRoot().FindChild ("item02")));
    cashItems.Add (new CashItem (GetRoot().FindChild ("item03")));
    cashItems.Add (new CashItem (GetRoot().FindChild ("item04")));
    cashItems.Add (new CashItem (GetRoot().FindChild ("item05")));
    cashItems.Add (new CashItem (GetRoot().FindChild ("item06")));

    UIEventListener.Get (back).onClick = delegate {
      new UFAction ("Action_HistroyBack").Dispatch ();
    };

    UFStore<CashStore>.Instance.AddChangeListener (OnUpdate);
  }

  IEnumerator OnUpdate(Dictionary<string,object> state)
  {
    BindingUtils.Bind (state, this);
    txttitle.UILabel ().text = item.name;
    for (int i = 0; i < items.Count; i++) {
      yield return UFDispatcher.RunCoroutine (cashItems [i].Render (items [i], i));
    }
    yield return 0;
  }

  public override GameObject GetRoot ()
  {
    return root;
  }
}
