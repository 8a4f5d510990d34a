/*
 * Drives the shop screen found under UIRoot, which has a crate tab and a weapon tab. Init caches
 * the widgets, wraps three crate slots and three weapon slots, and wires click handlers that
 * dispatch UFActions. It then subscribes OnUpdate to ShopStore changes. On each change, OnUpdate
 * copies the store state into the [Binding] fields. It then refreshes the currency labels, the tab
 * colours and the count badges, and renders the slots of whichever tab is active.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ShopHolder:UFUIHolder<ShopHolder>
{

	//First Page
	private GameObject root;
	private GameObject back;
	private GameObject AddGold;
	private GameObject AddBuck;
	private GameObject cratebtn;
	private GameObject weaponbtn;

	//Crate
	private GameObject crates;
	private List<ShopCrateItem> shopCrateItems = new List<ShopCrateItem>();
	private GameObject crateIndicator;
	private GameObject crateRedpoint;
	private GameObject crateInfo;
	/// <summary>
	/// The [Binding] fields are filled by BindingUtils.Bind in OnUpdate, matched against the store
	/// state; showBoxes is passed through to every crate slot.
	/// </summary>
	[Binding]
	bool showBoxes=true;

	[Binding]
	List<ItemInfoModel> items;
	[Binding]
	List<Tuple<ItemInfoModel,ShopCrateState,int>> crateStates=new List<Tuple<ItemInfoModel,ShopCrateState,int>>();
	[Binding]
	bool isShowCrate=true;

	//Weapon
	private GameObject weapongos;
	private List<ShopWeaponItem> shopWeaponItems=new List<ShopWeaponItem>();
	private GameObject weaponIndicator;
	private GameObject weaponRedpoint;
	private GameObject weaponInfo;
	[Binding]
	List<ItemInfoModel> weaponItems;
	[Binding]
	List<WeaponInfoModel> weapons;
	[Binding]
	List<Tuple<int,int>> gunStates=new List<Tuple<int,int>>();
	[Binding]
	DateTime crateFinishTime;

	[Binding]
	List<int> current_day_buy_count;
	[Binding]
	List<int> prices;
	[Binding]
	int crateCount;
	[Binding]
	int weaponCount;
	public GameObject txtbucks;
	public GameObject txtgolds;
	public GameObject infoicon;

	[Binding]
	string weaponChangeTime;
	GameObject txtweaponslabel;
	/// <summary>
	/// root must be assigned first, because GetRoot returns that field and every lookup below goes
	/// through it.
	/// </summary>
	public override void Init ()
	{
		GameObject UIRoot=GameObject.Find ("UIRoot");
		root=UIRoot.FindChild("UI_shop01");
		back=GetRoot().FindChild("back_button");
		AddGold=GetRoot().FindChild("addgolds");
		AddBuck=GetRoot().FindChild("addbucks");
		cratebtn=GetRoot ().FindChild ("cratebtn");
		weaponbtn=GetRoot ().FindChild ("weaponbtn");

		//Crate
		crates=GetRoot().FindChild("crates");
		crateIndicator=cratebtn.FindChild("indicator");
		crateRedpoint=cratebtn.FindChild("crateredpoint");
		crateInfo=cratebtn.FindChild("txtcratecount");

		//Weapon
		weapongos=GetRoot().FindChild("weapons");
		weaponIndicator=weaponbtn	.FindChild("indicator");
		weaponRedpoint=weaponbtn	.FindChild("weaponredpoint");
		weaponInfo=weaponbtn	.FindChild("txtweaponcount");
		txtweaponslabel=GetRoot ().FindChild("txtweaponslabel");

		// Clearing before adding keeps exactly three slots per list if Init runs again.
		shopCrateItems.Clear();
		shopCrateItems.Add( new ShopCrateItem(GetRoot().FindChild("crate1")));
		shopCrateItems.Add( new ShopCrateItem(GetRoot().FindChild("crate2")));
		shopCrateItems.Add( new ShopCrateItem(GetRoot().FindChild("crate3")));
		shopWeaponItems.Clear();
		shopWeaponItems.Add(new ShopWeaponItem(GetRoot().FindChild("weapon1")));
		shopWeaponItems.Add(new ShopWeaponItem(GetRoot().FindChild("weapon2")));
		shopWeaponItems.Add(new ShopWeaponItem(GetRoot().FindChild("weapon3")));
		txtbucks=GetRoot().FindChild("txtbucks");
		txtgolds=GetRoot().FindChild("txtgolds");

		infoicon=GetRoot().FindChild("weaponinfoicon");


		// Two actions go out in order: the mission maps flash first, then the history goes back.
		UIEventListener.Get(back).onClick=(GameObject go)=>{
			new UFAction("Action_FlashMissionMaps").PriorityHigh().Dispatch();
			new UFAction ("Action_HistroyBack").PriorityHigh ().Dispatch ();
		};

		UIEventListener.Get(cratebtn).onClick=(GameObject go)=>{
			new UFAction("Action_ShowShopCrate").PriorityHigh().Dispatch();
		};

		UIEventListener.Get(weaponbtn).onClick=(GameObject go)=>{
			new UFAction("Action_ShowShopWeapon").PriorityHigh().Dispatch();
		};
		UIEventListener.Get(AddGold).onClick=(GameObject go)=>{
			// The 3D crate box is hidden before the cash dialog opens; only the Currency prop
			// differs between the gold and bucks buttons.
			new UFAction("Action_HideShop3DBox").NotFilter().PriorityHigh().Dispatch();
			new UFAction ("Action_ShowDialogWithAnim")
				.AddProp ("currentShow", "UI_cash01")
				.AddProp ("Currency", "golds_01")
					.PriorityHigh ().NotFilter ().Dispatch ();

		};
		UIEventListener.Get(AddBuck).onClick=(GameObject go)=>{
			new UFAction("Action_HideShop3DBox").NotFilter().PriorityHigh().Dispatch();
			new UFAction ("Action_ShowDialogWithAnim")
				.AddProp ("currentShow", "UI_cash01")
					.AddProp ("Currency", "bucks_01")
				.PriorityHigh ().NotFilter ().Dispatch ();

		};

		UIEventListener.Get(infoicon).onClick=(GameObject go)=>{
			new UFAction ("Action_ShowDialogWithAnim")
				.AddProp ("currentShow", "UI_info")
				.AddProp ("txt", GameContextModel.txt_gunshop_info)
				.PriorityHigh().NotFilter().Dispatch();
		};
		// The listener is registered last, so OnUpdate never sees an unassigned widget field.
		UFStore<ShopStore>.Instance.AddChangeListener (OnUpdate);
	}
	IEnumerator OnUpdate(Dictionary<string,object> state)
	{
		// Binding must come first, since every field read below comes from this state.
		BindingUtils.Bind (state, this);
		txtbucks.UILabel().text=GameContextModel.Instance.bucks.ToString();
		txtgolds.UILabel().text=GameContextModel.Instance.golds.ToString();

		if(isShowCrate){
			cratebtn.UISprite().color=ColorHelper.Instance.crate_btn_press_color;
			weaponbtn.UISprite().color=ColorHelper.Instance.crate_btn_normal_color;
		}else{
			weaponbtn.UISprite().color=ColorHelper.Instance.crate_btn_press_color;
			cratebtn.UISprite().color=ColorHelper.Instance.crate_btn_normal_color;
		}
		// A zero count hides the red point; otherwise the count is shown, so crateCount 2 shows
		// the badge with "2".
		if(crateCount==0){
			crateRedpoint.Hide();
		}else{
			crateRedpoint.Show();
			crateInfo.UILabel().text=crateCount.ToString();
		}
		if(weaponCount==0){
			weaponRedpoint.Hide();
		}else{
			weaponRedpoint.Show();
			weaponInfo.UILabel().text=weaponCount.ToString();
		}
		if (isShowCrate) {
			crates.Show();
			weapongos.Hide();
			crateIndicator.Show();
			weaponIndicator.Hide ();
			// items.Count drives the loop, but shopCrateItems holds three entries, so items may
			// have at most three elements and crateStates needs at least as many as items.
			for (int i=0; i<items.Count; i++) {
				// Yielding on each render coroutine draws the slots in sequence, so slot i starts
				// only after slot i-1 finishes.
				yield return UFDispatcher.RunCoroutine(shopCrateItems [i].Render (items [i], showBoxes, crateStates [i], GameContextModel.Instance.crate_is_unlocking, i,crateFinishTime));

			}


		} else {
			crates.Hide();
			weapongos.Show();
			crateIndicator.Hide();
			weaponIndicator.Show ();
			// NGUI colour markup wraps the change time, so "[FF0000]" turns it red and "[-]"
			// restores the previous colour.
			txtweaponslabel.UILabel().text="NEW WEAPONS WILL APPEAR IN [FF0000]"+weaponChangeTime+"[-]";
			// weapons, prices and gunStates each need at least weaponItems.Count entries, and
			// weaponItems may have at most three.
			for (int i=0; i<weaponItems.Count; i++) {
				yield return UFDispatcher.RunCoroutine(shopWeaponItems [i].Render (weaponItems [i], weapons [i],0, prices[i], i, gunStates [i]));
			}

		}
		yield return 0;
	}

	/// <summary>
	/// Returns the panel cached by Init, so it is null until Init has run.
	/// </summary>
	public override GameObject GetRoot ()
	{
		return root;
	}

}
