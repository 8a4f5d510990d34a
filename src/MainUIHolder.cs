/*
 * Drives the main menu screen. Init looks up the widgets under UI_main01 and wires each button's
 * click either to dispatch a UFAction that opens a dialog or window, or to call a manager
 * directly. Init then registers Update as a change listener on MainStore. On each store change,
 * Update copies the store state into the [Binding] fields. It then refreshes the currency labels,
 * level and experience bar, the limited-offer widgets and the button layout for the current game
 * level type. GetRoot returns Main, so Main has to be set before any other lookup in Init.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class MainUIHolder : UFUIHolder<MainUIHolder>
{
    public GameObject Main;
    public GameObject Setting;
	public GameObject Achievement;
	public GameObject DailyBonus;
	public GameObject limited;
	public GameObject AddGold;
	public GameObject AddBuck;
	
	public GameObject Shop;
	public GameObject txtbucks;
	public GameObject txtgolds;

	GameObject exp;
	GameObject txtlv;

	GameObject txtlimited;
	GameObject lowpart;
	GameObject missionbtn;
	GameObject moregamebtn;
	GameObject achredpoint;
	GameObject shopredpoint;

	//动态加载bind
    [Binding]
	int golds;
    [Binding]
	int bucks;
    [Binding]
	string timeStr;
    [Binding]
	bool isShowDaily;
	
    public override void Init()
    {
        // Main must be assigned first because every GetRoot().FindChild call below searches under
        // it.
        Main = GameObject.Find("UIRoot").FindChild("UI_main01");
        Setting = GetRoot().FindChild("setting_button");
		Achievement = GetRoot().FindChild("achievement");
		DailyBonus = GetRoot().FindChild("daily");
		AddGold = GetRoot().FindChild("addgolds");
		AddBuck = GetRoot().FindChild("addbucks");
		Shop = GetRoot().FindChild("shopbtn");
		txtbucks = GetRoot().FindChild("txtbucks");
		txtgolds = GetRoot().FindChild("txtgolds");
		exp = GetRoot().FindChild("exp");
		txtlv = GetRoot().FindChild("txtplayerlv");
		limited = GetRoot().FindChild("limited");
		txtlimited = GetRoot().FindChild("txtlimited");
		lowpart = GetRoot().FindChild("lowpart");
		missionbtn = GetRoot().FindChild("missionbtn");
		moregamebtn = GetRoot().FindChild("moregamebtn");
		achredpoint = GetRoot().FindChild("achredpoint");
		shopredpoint = GetRoot().FindChild("shopredpoint");

		UIEventListener.Get(Setting).onClick = go =>
		{

			new UFAction("Action_ShowDialogWithAnim")
					.AddProp("currentShow", "UI_setting01")
					.Dispatch();

		};
		UIEventListener.Get(Achievement).onClick = go =>
		{

			// Two high-priority actions are dispatched in order: the daily list reset, then the
			// achievement dialog.
			new UFAction("Action_ResetDailyList")
					.PriorityHigh()
					.Dispatch();
			new UFAction("Action_ShowDialogWithAnim")
					.AddProp("currentShow", "UI_achiev01")
					.PriorityHigh()
					.Dispatch();

		};

		UIEventListener.Get(DailyBonus).onClick = go =>
		{

			new UFAction("Action_ShowDialogWithAnim")
					.AddProp("currentShow", "UI_daliy01")
					.Dispatch();

		};

		UIEventListener.Get(limited).onClick = go =>
		{

			Menu3DManager.Go ("UI_limitedtimeoffer01");

		};

		UIEventListener.Get(AddGold).onClick = go =>
		{

			new UFAction("Action_ShowDialogWithAnim")
					.AddProp("currentShow", "UI_cash01")
					.AddProp("Currency", "golds_01")
					.Dispatch();

		};
		UIEventListener.Get(AddBuck).onClick = go =>
		{

			new UFAction("Action_ShowDialogWithAnim")
					.AddProp("currentShow", "UI_cash01")
					.AddProp("Currency", "bucks_01")
					.Dispatch();

		};

		UIEventListener.Get(missionbtn).onClick = go =>
		{

			new UFAction ("Action_FlashMissionMaps")
				.PriorityHigh()
				.PriorityHigh()
				.Dispatch();

			new UFAction("Action_ShowWindow")
					.AddProp("currentShow", "UI_mission01")
					.PriorityHigh()
					.Dispatch();
			
		};

		UIEventListener.Get(moregamebtn).onClick = go =>
		{
			AndroidJavaManager.MoreGames();

		};

		UIEventListener.Get(Shop).onClick = go =>
		{
			// The static DailyCanShow flag is set before the shop window action is dispatched.
			GameContextModel.DailyCanShow = true;
			
			new UFAction("Action_ShowWindow")
					.AddProp("currentShow", "UI_shop01")
					.PriorityHigh()
					.Dispatch();

		};

        // The listener is registered only after every widget field has been looked up, so Update
        // never sees an unassigned field from this method.
        UFStore<MainStore>.Instance.AddChangeListener(Update);
    }

    IEnumerator Update(Dictionary<string, object> state)
    {
        // Bind overwrites golds, bucks, timeStr and isShowDaily from this state dictionary before
        // any label below reads them.
        BindingUtils.Bind(state, this);

		txtbucks.UILabel ().text = bucks.ToString();
		txtgolds.UILabel ().text = golds.ToString();
		txtlv.UILabel ().text = "Lv." + GameContextModel.Instance.player_level;
		exp.UISprite ().fillAmount = GameContextModel.Instance.GetExpRate ();
		// When the offer is finished, two extra objects under CombinedMenu are hidden as well.
		// GameObject.Find returns null when nothing active matches that path, so each result is
		// checked before use.
		if (GameContextModel.Instance.limited_offer_is_finish) {
			limited.Hide ();
			//UI_sell也要隐藏
			GameObject sell = GameObject.Find ("CombinedMenu/sell_01");
			if (sell) {
				sell.Hide ();
			}
			GameObject txt = GameObject.Find ("CombinedMenu/Dummy_saletxt");
			if (txt) {
				txt.Hide ();
			}
		} else {
			limited.Show ();
			txtlimited.UILabel ().text = timeStr;
		}


		// In Low mode, lowpart is shown and five buttons are hidden, limited included. The else
		// branch never re-shows limited, so there its visibility stays whatever the offer check
		// above decided.
		if (GameLevel.Instance.gameLevelType == GameLevelType.Low) {

			lowpart.Show ();
			Achievement.Hide ();
			DailyBonus.Hide ();
			limited.Hide ();
			Setting.Hide ();
			Shop.Hide ();
		}
		else
		{
			
			lowpart.Hide ();
			Achievement.Show ();
			DailyBonus.Show ();

			Setting.Show ();
			Shop.Show ();

			// The achievement red point shows whenever GetCanGet returns any non-zero count.
			if (UFStore<AchievementStore>.Instance.GetCanGet () != 0) {
				achredpoint.Show ();
			} else {
				achredpoint.Hide ();
			}

			if (UFStore <ShopStore>.Instance.IsShowRedPoint ()) {
				shopredpoint.Show ();
			} else {
				shopredpoint.Hide ();
			}
		}
		//Daily
		if (isShowDaily)
		{
			Debug.Log ("############# fuck!!!!");
			new UFAction("Action_ShowDialog")
				.AddProp("currentShow", "UI_daliy01")
				.PriorityHigh()
				.NotFilter()
				.Dispatch();
		}



        // The single yield lets Update match the IEnumerator signature that the store listener
        // expects.
        yield return 0;
    }


    public override GameObject GetRoot()
    {
        return Main;
    }

}
