/*
 * Wires the skill reset dialog. Close returns to the skill screen, and reset dispatches
 * Action_ResetSkillPoint and then the same return. OnUpdate runs on ResetSkillStore changes and
 * shows the reset price and currency icon.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResetSkillHolder:UFUIHolder<ResetSkillHolder>{
	private GameObject root;
	private GameObject back;
	private GameObject info;
	private GameObject reset;
	private GameObject txtmoney;
	private GameObject currency;

	public ResetSkillHolder(){

	}

	public override void Init(){
		GameObject ui_root = GameObject.Find("UIRoot");
		this.root = ui_root.FindChild("UI_resetskill01");
		this.back = GetRoot().FindChild("close_button");
		this.reset = GetRoot().FindChild("reset");
		this.txtmoney = GetRoot().FindChild("txtmoney");
		this.currency = GetRoot().FindChild("currency");

		UIEventListener.Get(back).onClick = delegate(GameObject go) {
			new UFAction("Action_ShowWindow").AddProp("currentShow","UI_skill01").PriorityHigh().Dispatch();
		};

		UIEventListener.Get(reset).onClick = delegate(GameObject go) {

			new UFAction("Action_ResetSkillPoint").PriorityHigh().Dispatch();

			new UFAction("Action_ShowWindow").AddProp("currentShow","UI_skill01").PriorityHigh().Dispatch();


		};

		UFStore<ResetSkillStore>.Instance.AddChangeListener(OnUpdate);

	}

	IEnumerator OnUpdate(Dictionary<string,object> state){


		// The price comes from the reset_01 item, and its buy_price_type is the ID of the item
		// whose icon shows the currency; First() throws if either item is absent.
		ItemInfoModel resetItem =  StaticDataManager.Instance.ItemInfo.Data.Where(e=>e.ID=="reset_01").First();
		ItemInfoModel currencyItem =  StaticDataManager.Instance.ItemInfo.Data.Where(e=>e.ID==resetItem.buy_price_type).First();
		currency.UISprite().spriteName=currencyItem.icon;
		txtmoney.UILabel().text=resetItem.buy_price.ToString();
		yield return 0;
		
	}

	public override GameObject GetRoot(){
		return root;
	}

}
