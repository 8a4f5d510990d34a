/*
 * Drives the limited-time offer screen. Init finds its widgets under UIRoot, wires each button to
 * dispatch actions and subscribes OnUpdate to LimitedTimeOfferStore changes. OnUpdate copies the
 * store state into the bound fields and redraws the countdown, title, balances, price, shop red
 * point and 3D crate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LimitedTimeOfferUIHolder:UFUIHolder<LimitedTimeOfferUIHolder>{
	private GameObject root;
	private GameObject back;
    private GameObject info;
    private GameObject buy;
    private GameObject txttime;
	public GameObject AddGold;
    public GameObject AddBuck;
    public GameObject infoicon;
    public GameObject txttitle;
    private GameObject box;
    private GameObject box3d;
    private GameObject txtmoney;
    public GameObject txtbucks;
    public GameObject txtgolds;
    public GameObject Shop;
    private GameObject shopredpoint;
    /// <summary>
    /// These are read only after BindingUtils.Bind in OnUpdate fills them from the store state;
    /// their names match the store's bound fields.
    /// </summary>
    [Binding] public ItemInfoModel item;
    [Binding] private string timeStr;
    [Binding] private bool isShowBox;

	public LimitedTimeOfferUIHolder(){
		
	}
	    
	public override void Init()
	{
		GameObject ui_root = GameObject.Find("UIRoot");
		this.root = ui_root.FindChild("UI_limitedtimeoffer01");
		this.back = GetRoot().FindChild("back_button");
		this.buy = GetRoot().FindChild("buy");
        this.txttime = GetRoot().FindChild("txttime");
		this.AddGold = GetRoot().FindChild("addgolds");
        this.AddBuck = GetRoot().FindChild("addbucks");
        this.infoicon = GetRoot().FindChild("infoicon"); 
        this.txttitle = GetRoot().FindChild("txttitle");
        this.txtmoney = GetRoot().FindChild("txtmoney");
        this.txtbucks = GetRoot().FindChild("txtbucks");
        this.txtgolds = GetRoot().FindChild("txtgolds");
        this.box = GetRoot().FindChild("box");
        this.Shop = GetRoot().FindChild("shopbtn");
	    this.shopredpoint = GetRoot().FindChild("shopredpoint");

	    // Buttons that open a dialog first dispatch Action_HideLimitedTimeBox at high priority.
	    // The store then clears isShowBox, so the crate is hidden before the dialog appears.
	    UIEventListener.Get(infoicon).onClick = delegate(GameObject go) {
	        new UFAction("Action_HideLimitedTimeBox").PriorityHigh().Dispatch();

	        new UFAction("Action_ShowDialogWithAnim").AddProp("currentShow", "UI_shopinfo01").AddProp("ShopItem", GameContextModel.crate_limit_info).PriorityHigh().NotFilter().Dispatch();
	    };


        UIEventListener.Get(back).onClick = delegate(GameObject go) {
            new UFAction("Action_ShowWindow").AddProp("currentShow", "UI_main01").Dispatch();
        };

        UIEventListener.Get(buy).onClick = delegate(GameObject go)
        {
            new UFAction("Action_HideLimitedTimeBox").PriorityHigh().Dispatch();

            // Buying passes the bound item; the store marks the offer finished on this action.
            new UFAction("Action_BuyLimitedOffer").AddProp("ShopItem", item).PriorityHigh().Dispatch();
        };

        UIEventListener.Get(AddGold).onClick = delegate (GameObject go)
		{
            new UFAction("Action_HideLimitedTimeBox").PriorityHigh().Dispatch();

            new UFAction("Action_ShowDialogWithAnim").AddProp("currentShow","UI_cash01").AddProp("Currency","golds_01").PriorityHigh().Dispatch();
		
		};

        UIEventListener.Get(AddBuck).onClick = delegate (GameObject go)
        {
            new UFAction("Action_HideLimitedTimeBox").PriorityHigh().Dispatch();

            new UFAction("Action_ShowDialogWithAnim").AddProp("currentShow", "UI_cash01").AddProp("Currency", "bucks_01").PriorityHigh().Dispatch();

        };

        UIEventListener.Get(Shop).onClick = delegate (GameObject go)
        {
            new UFAction("Action_ShowWindow").AddProp("currentShow", "UI_shop01").PriorityHigh().Dispatch();
        };

        // Without this subscription the screen would never receive store state.
        UFStore<LimitedTimeOfferStore>.Instance.AddChangeListener(OnUpdate);

    }

    IEnumerator OnUpdate(Dictionary<string, object> state)
    {

        BindingUtils.Bind(state, this);
        this.txttime.UILabel().text = "Time Limited: \n" + timeStr;
        this.txttitle.UILabel().text = item.name;
        this.txtbucks.UILabel().text = GameContextModel.Instance.bucks.ToString();
        this.txtgolds.UILabel().text = GameContextModel.Instance.golds.ToString();
        this.txtmoney.UILabel().text = item.buy_price.ToString();

        // The crate model is spawned once and reused. Its scale follows screen width: 1080 pixels
        // gives 5.4.
        if (!box3d)
        {
            box3d = _Spawner.Spawn(item.model);
            box3d.transform.parent = box.transform;
            box3d.transform.localPosition = Vector3.zero;
            box3d.transform.eulerAngles = new Vector3(12, 209, 6);
            box3d.transform.localScale = Vector3.one * Screen.width / 200;
        }

        // The shop button's red point follows ShopStore, so it is refreshed on every offer update.
        if (UFStore<ShopStore>.Instance.IsShowRedPoint())
        {
            this.shopredpoint.Show();
        }
        else
        {
            this.shopredpoint.Hide();
        }

        // Hiding box recursively also hides the spawned crate, which is parented under it.
        this.box.SetActiveRecursively(isShowBox);

		yield return 0;
		
	}

	public override GameObject GetRoot(){
		return root;
	}

    
}
