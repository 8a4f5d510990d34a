/*
 * Binds four kinds of list rows (shop crates, currency packs, daily rewards and achievements) to
 * their UI. Each constructor looks up named children under the row's root object and sets click
 * handlers that send named UFAction messages. Each Render coroutine fills labels and sprites from
 * model data and stores that model in a UIProperty on the row's buttons. The click handlers read
 * that property back, so Render must run before a button is tapped. Every Render does all of its
 * work synchronously and then yields once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// shopItem model
/// </summary>
public class ShopCrateItem
{
	private GameObject root;  //每项  父类
	private GameObject txtpacks; // packname Text
	private GameObject box;  // boxmodel parent
	private GameObject infoicon;  // infobutton
	private GameObject moneybutton; // need money to open currency
	private GameObject statebutton;  // unlock lock state 
	private GameObject moneyicon;    //money icon
	private GameObject shopbg;  // crate main color bg
	private GameObject txtcratecount; // crate count text
	private GameObject txtmoney;  // text money
	
	//box
	private GameObject box3D;//box instanciate container
	private GameObject txtbuttonstate; // unlock state text
	private GameObject timebox;
	private GameObject txtstate; // time max state
	private GameObject txtlockstate; // current show state
	private GameObject txttime; //show time count
	private GameObject timeprogress;
	private GameObject bluecircle; // rank color circle
	private GameObject flashbox;
	
	/// <summary>
	/// Item1 is the crate model, Item2 its current state and Item3 the crate count shown as "x3" in
	/// the Locked and Unlocking states. Render sets it, and the button handlers branch on Item2.
	/// </summary>
	private Tuple<ItemInfoModel,ShopCrateState,int> state;
	private int index;
	/// <summary>
	/// Price in the currency shown on moneybutton. It keeps its value between Render calls, so the
	/// Unlocking branch can reuse the last computed value.
	/// </summary>
	private int price;

	

	
	public ShopCrateItem (GameObject root)
	{
		this.root = root;
		this.txtpacks = root.FindChild ("txtpacks");
		this.box = root.FindChild ("box");
		this.infoicon = root.FindChild ("infoicon");
		this.moneybutton = root.FindChild ("moneybutton");
		moneyicon = root.FindChild ("moneyicon");
		shopbg = root.FindChild ("shopbg");
		txtcratecount = root.FindChild ("txtcratecount");
		txtmoney = root.FindChild ("txtmoney");
		txtbuttonstate = root.FindChild ("txtbuttonstate");
		statebutton = root.FindChild ("statebutton");
		timebox = root.FindChild ("timebox");
		txtstate = root.FindChild ("txtstate");
		txtlockstate = root.FindChild("txtlockstate");
		txttime = root.FindChild ("txttime");
		timeprogress = root.FindChild ("timeprogress");
		bluecircle = root.FindChild ("bluecircle");
		flashbox = root.FindChild ("flashbox");

		// Picks the info text by the row index that Render set. Any index other than 0, 1 or 2
		// keeps the crate1 text.
		UIEventListener.Get (infoicon).onClick = delegate(GameObject go) {
			string shopItem=GameContextModel.crate1_info;
			if(index==0)
			{
				shopItem=GameContextModel.crate1_info;
			}
			else if(index==1){
				shopItem=GameContextModel.crate2_info;
			}
			else if(index==2)
			{
				shopItem=GameContextModel.crate3_info;
			}

			// Hides the 3D crate before the dialog is shown, and does the same before the other
			// windows opened from this row.
			new UFAction ("Action_HideShop3DBox")
							.NotFilter()
							.PriorityHigh()
							.Dispatch ();

			new UFAction ("Action_ShowDialogWithAnim").AddProp("currentShow","UI_shopinfo01")
										.AddProp ("ShopItem",shopItem)
										.PriorityHigh().NotFilter()
										.Dispatch ();
				
		};
		// Only NotUnlock, which buys the crate, and Unlocking, which pays to finish early, do
		// anything here. Taps in Locked or Open are ignored.
		UIEventListener.Get (moneybutton).onClick = delegate(GameObject go) {
			
			if(this.state.Item2==ShopCrateState.NotUnlock)
			{
				new UFAction ("Action_HideShop3DBox")
							.NotFilter()
							.PriorityHigh()
							.Dispatch ();

				// The crate model comes from the UIProperty that Render attached, not from the
				// state tuple.
				new UFAction ("Action_ShopBuyToOpen")
					.AddProp ("ShopItem", go.GetCachedComponent<UIProperty> ().obj)
					.PriorityHigh ()
					.Dispatch ();
				
			}
			else if(this.state.Item2==ShopCrateState.Locked)
			{}
			else if(this.state.Item2==ShopCrateState.Unlocking)
			{
				new UFAction ("Action_HideShop3DBox")
							.NotFilter()
							.PriorityHigh()
							.Dispatch ();

				// Sends the early-open price computed in the latest Render call.
				new UFAction ("Action_ShopTapToOpen")
						.AddProp ("ShopTapToOpen_index",this.index)
						.AddProp ("ShopItem",go.GetCachedComponent<UIProperty>().obj)
						.AddProp ("price",this.price)
						.PriorityHigh ()
						.Dispatch ();
			}
			else if(this.state.Item2==ShopCrateState.Open)
			{
			}
		};

		// Locked requests an unlock for this index. Open opens the crate for free, sending price
		// 0. Unlocking does nothing.
		UIEventListener.Get (statebutton).onClick = delegate(GameObject go) {
			
			//lock
			if(this.state.Item2==ShopCrateState.Locked)
			{
				new UFAction ("Action_ShopTapToUnlock")
						.AddProp ("ShopTapToUnlock_index",this.index)
						.Dispatch ();
			}
			else if(this.state.Item2==ShopCrateState.Unlocking)
			{}
			else if(this.state.Item2==ShopCrateState.Open)
			{
				new UFAction ("Action_HideShop3DBox")
							.NotFilter()
							.PriorityHigh()
							.Dispatch ();
				new UFAction ("Action_ShopTapToOpen")
						.AddProp ("ShopTapToOpen_index",this.index)
						.AddProp ("ShopItem",go.GetCachedComponent<UIProperty>().obj)
						.AddProp ("price",0)
						.PriorityHigh ()
						.Dispatch ();
			}			
		};

	}

	public GameObject GetRoot()
	{
		return this.root; 
	}
	
	public static System.DateTime GetNow()
	{
		return System.DateTime.Now;
	}
	/// <summary>
	/// Formats the time until finishTime as zero-padded hh:mm:ss. For example, 3725 seconds
	/// remaining gives 1 h, 2 min and 5 s, shown as "01:02:05". Hours of 100 or more simply show
	/// more digits.
	/// </summary>
	public static string GetLeftTime(System.DateTime finishTime)
	{
		System.TimeSpan lastTime= finishTime-GetNow();
		int secons=(int)lastTime.TotalSeconds;
		int hours=secons/3600;
		int minutes =secons%3600 /60;
		int seconds=secons %3600%60;
		
		string hs=hours>=10?hours.ToString():"0"+hours;
		string ms=minutes>=10?minutes.ToString():"0"+minutes;
		string ss=seconds>=10?seconds.ToString():"0"+seconds;
		return hs+":"+ms+":"+ss;
	}

	/// <summary>
	/// Returns the remaining whole seconds. Render divides this by the crate's total time to get
	/// the progress fill, and tests it against multiples of 600 to refresh the price.
	/// </summary>
	public static int GetLeftTimeProgress(System.DateTime finishTime)
	{
		System.TimeSpan lastTime= finishTime-GetNow();
		int secons=(int)lastTime.TotalSeconds;
		return secons;
	}
	

	/// <summary>
	/// The i argument becomes the row index used by the click handlers. isShowBox sets the
	/// visibility of the 3D crate, and crateFinishTime is used only in the Unlocking state.
	/// </summary>
	public IEnumerator Render (ItemInfoModel itemInfo,bool isShowBox,Tuple<ItemInfoModel,ShopCrateState,int> state,bool globel_crate_is_unlocking,int i,System.DateTime crateFinishTime) {
		
		this.state = state;
		this.index = i;




		// First() throws if no item info has the price-type ID, so both price types must exist in
		// the static data.
		var priceItemInfo = StaticDataManager.Instance.ItemInfo.Data.Where (e => e.ID == itemInfo.buy_price_type).First ();
		var	finishItemInfo=StaticDataManager.Instance.ItemInfo.Data.Where (e => e.ID == itemInfo.finish_price_type).First ();

		txtpacks.UILabel ().text = itemInfo.name;
	
		txtmoney.UILabel ().text = itemInfo.buy_price.ToString ();
		moneyicon.UISprite().spriteName = priceItemInfo.icon;
		bluecircle.UISprite ().color = ColorHelper.GetCrateColorByRank (state.Item1.rank);
		
		
		// The 3D model is spawned once per row and reused on later Render calls. Its scale follows
		// the screen width: an 800 px wide screen gives a scale of 800/400 = 2.
		if (!box3D) {
			box3D=_Spawner.Spawn(itemInfo.model,Vector3.zero,Quaternion.identity);
			box3D.transform.parent=box.transform;
			
			box3D.transform.localPosition = new Vector3(0,0,-200);
			box3D.transform.localEulerAngles = new Vector3(17,213,10);
			box3D.transform.localScale=Vector3.one*Screen.width*1/400;
		}

		if (isShowBox) {
			box3D.Show ();
		}
		else
		{
			box3D.Hide ();
		}

		// Adds the UIProperty on first render so the click handlers can read the crate model back
		// from it.
		if (!moneybutton.GetComponent<UIProperty> ()) {
			moneybutton.AddComponent<UIProperty>();
		}
		moneybutton.GetCachedComponent<UIProperty>().obj = itemInfo;

		if (!statebutton.GetComponent<UIProperty> ()) {
			statebutton.AddComponent<UIProperty>();
		}
		statebutton.GetCachedComponent<UIProperty>().obj = itemInfo;

		if (state.Item2 == ShopCrateState.NotUnlock) {
			txtlockstate.Show();
			statebutton.Hide();
			moneybutton.Show();
			txtcratecount.Hide();
			timebox.Hide();
			txtlockstate.UILabel().text="LOCKED";
			// The tutorial crate shows its time in seconds. Other crates show the time divided by
			// 3600 as hours.
			if(state.Item1.ID == "Crate_Tutorial"){
				txtstate.UILabel ().text = GameContextModel.Instance.GetCrateTime(state.Item1) + " Seconds";
			}else{
				txtstate.UILabel ().text = (GameContextModel.Instance.GetCrateTime(state.Item1) / 3600) + " Hours";
			}
			flashbox.Hide();
		} else if (state.Item2 == ShopCrateState.Locked) {
			timebox.Hide();
			txtlockstate.Show();
			txtlockstate.UILabel().text="LOCKED";
			statebutton.Show();
			moneybutton.Hide();
			if(state.Item3!=0){
				txtcratecount.Show();
				txtcratecount.UILabel().text="x"+state.Item3;
			}else{
				txtcratecount.Hide();
			}
			if(state.Item1.ID == "Crate_Tutorial"){
				txtstate.UILabel ().text = GameContextModel.Instance.GetCrateTime(state.Item1) + " Seconds";
			}else{
				txtstate.UILabel ().text = (GameContextModel.Instance.GetCrateTime(state.Item1) / 3600) + " Hours";
			}
			// While another crate is unlocking, this crate's unlock button has its brightness
			// lowered to 0.3 and its collider turned off, so taps are ignored. Otherwise full
			// brightness and the collider are restored.
			if(globel_crate_is_unlocking){
				txtbuttonstate.UILabel().text="Wait to unlock";
				statebutton.collider.enabled = false;
				txtbuttonstate.UILabel().color = HSBColor.FromColor(txtbuttonstate.UILabel().color).B(0.3f).ToColor();
				statebutton.UISprite().color= HSBColor.FromColor(statebutton.UISprite().color).B(0.3f).ToColor();
			}else{
				txtbuttonstate.UILabel().text="Tap to unlock";
				statebutton.collider.enabled = true;
				txtbuttonstate.UILabel().color = HSBColor.FromColor(txtbuttonstate.UILabel().color).B(1).ToColor();
				statebutton.UISprite().color= HSBColor.FromColor(statebutton.UISprite().color).B(1).ToColor();
			}
			flashbox.Hide();
			// Sets the starting early-open price to the full finish price.
			price = state.Item1.finish_price;
		} 
		else if (state.Item2 == ShopCrateState.Unlocking) {

			timebox.Show();
			txtlockstate.Hide();
			statebutton.Hide();
			moneybutton.Show();
			txtstate.UILabel ().text = "OPEN-NOW";
			txttime.UILabel ().text = GetLeftTime(crateFinishTime);
			// The fill is the fraction of time still remaining. For example, 1800 s left of a 3600
			// s crate gives 0.5.
			timeprogress.UISprite().fillAmount =(float)GetLeftTimeProgress(crateFinishTime)*1.0f/GameContextModel.Instance.GetCrateTime(state.Item1);

			// The price is recalculated only when the remaining seconds is a multiple of 600 or no
			// price is set yet. It is the finish price scaled by the remaining fraction and never
			// less than 1. For example, a finish price of 30 at a fill of 0.5 gives 15, and at a
			// fill of 0.01 gives 0, which is raised to 1.
			if(GetLeftTimeProgress(crateFinishTime)%600==0||price==0)
			{
				price=(int) (state.Item1.finish_price*timeprogress.UISprite().fillAmount);
				if(price<=0)
				{
					price=1;
				}
			}
			txtmoney.UILabel().text=price.ToString();
			if(state.Item3!=0){
				txtcratecount.Show();
				txtcratecount.UILabel().text="x"+state.Item3;
			}else{
				txtcratecount.Hide();
			}
			// When no time remains, reports that this crate's timer has finished so it can become
			// openable.
			if(timeprogress.UISprite().fillAmount<=0){
				new UFAction ("Action_ShopTimeToOpen")
						.AddProp ("ShopTimeToOpen_index",this.index)
						.PriorityHigh ()
						.Dispatch ();
			}
			// While unlocking, the price icon switches from the buy-price currency to the
			// finish-price currency.
			moneyicon.UISprite().spriteName = finishItemInfo.icon;
			statebutton.collider.enabled = true;
			flashbox.Hide();
		}  else if (state.Item2 == ShopCrateState.Open) {

			// The Open state hides the money button and the timer and shows the state button as a
			// full-brightness "OPEN" button, which the statebutton handler answers with a free
			// open.
			txtcratecount.Hide();
			txtlockstate.Show();
			txtlockstate.UILabel().text="UNLOCKED";

			txtstate.Hide();

			timebox.Hide();
			statebutton.collider.enabled = true;
			txtbuttonstate.UILabel().text="OPEN";
			txtbuttonstate.UILabel().color = HSBColor.FromColor(txtbuttonstate.UILabel().color).B(1).ToColor();
			statebutton.UISprite().color= HSBColor.FromColor(statebutton.UISprite().color).B(1).ToColor();

			moneybutton.Hide();
			flashbox.Show();
		}

		yield return 0;
	}
}

/// <summary>
/// main currency item
/// </summary>
public class CashItem
{
	private GameObject root;
	private GameObject addfree;
	
	private GameObject icon;
	private GameObject txtmoney01;
	
	private GameObject money02;
	private GameObject txtmoney02;
	
	private GameObject moneybt;

	public CashItem (GameObject root)
	{
		this.root = root;
		this.addfree = root.FindChild ("addfree");
		this.icon = root.FindChild ("icon");
		this.txtmoney01 = root.FindChild ("txtmoney01");
		this.money02 = root.FindChild ("money02");
		this.txtmoney02 = root.FindChild ("txtmoney02");
		this.moneybt = root.FindChild ("moneybt");
		// Maps each known currency pack ID to its store SKU and starts a purchase. Any other ID
		// does nothing.
		UIEventListener.Get (moneybt).onClick = delegate(GameObject go) {
			CurrencyModel currency=go.GetCachedComponent<UIProperty>().obj as CurrencyModel;

			if(currency.ID=="Golds_01")
			{
				AndroidJavaManager.Purchase(SKU_ID.golds1_99);
			}
			else if(currency.ID=="Golds_02")
			{
				AndroidJavaManager.Purchase(SKU_ID.golds4_99);
			}
			else if(currency.ID=="Golds_03")
			{
				AndroidJavaManager.Purchase(SKU_ID.golds9_99);
			}
			else if(currency.ID=="Golds_04")
			{
				AndroidJavaManager.Purchase(SKU_ID.golds19_99);
			}
			else if(currency.ID=="Golds_05")
			{
				AndroidJavaManager.Purchase(SKU_ID.golds49_99);
			}
			else if(currency.ID=="Golds_06")
			{
				AndroidJavaManager.Purchase(SKU_ID.golds99_99);
			}

			else if(currency.ID=="Bucks_01")
			{
				AndroidJavaManager.Purchase(SKU_ID.bucks1_99);
			}
			else if(currency.ID=="Bucks_02")
			{
				AndroidJavaManager.Purchase(SKU_ID.bucks4_99);
			}
			else if(currency.ID=="Bucks_03")
			{
				AndroidJavaManager.Purchase(SKU_ID.bucks9_99);
			}
			else if(currency.ID=="Bucks_04")
			{
				AndroidJavaManager.Purchase(SKU_ID.bucks19_99);
			}
			else if(currency.ID=="Bucks_05")
			{
				AndroidJavaManager.Purchase(SKU_ID.bucks49_99);
			}
			else if(currency.ID=="Bucks_06")
			{
				AndroidJavaManager.Purchase(SKU_ID.bucks99_99);
			}
		};
	}
	
	
	public IEnumerator Render (CurrencyModel currency,int index) {
		txtmoney01.UILabel().text=currency.count.ToString();

		// The "addfree" badge shows only when the adFree preference is still 0 (its default) and
		// the row is not the first one.
		int af = PlayerPrefs.GetInt("adFree", 0);
		if (af == 0 && index != 0)
						addfree.Show ();
				else
						addfree.Hide ();

		if (!moneybt.GetComponent<UIProperty> ()) {
			moneybt.AddComponent<UIProperty>();
		}
		moneybt.GetCachedComponent<UIProperty>().obj = currency;
		icon.UISprite().spriteName=currency.icon;
		// The second icon is taken from the item info whose ID matches the pack's type. First()
		// throws if none matches.
		money02.UISprite().spriteName = StaticDataManager.Instance.ItemInfo.Data.Where (e => e.ID == currency.type).First ().icon;

		txtmoney02.UILabel().text="$ "+currency.price_dollars;
		
		yield return 0;
	}
	public GameObject GetRoot()
	{
		return this.root; 
	}
}

public class DailyItem
{
	private GameObject root;
	
	private GameObject claim;
	private GameObject claimtxt;
	
	private GameObject icon;
	private GameObject txtcount;
	private GameObject txtday;
	
	private GameObject box3D;
	
	private GameObject showbg;
	private GameObject flashbg;
	private GameObject completed;
	
	private GameObject txtboxname;
	
	public DailyItem (GameObject root)
	{
		this.root = root;
		this.claim = root.FindChild ("claim");
		this.claimtxt = root.FindChild ("claimtxt");
		this.txtcount = root.FindChild ("txtcount");
		this.txtday = root.FindChild ("txtday");
		
		this.icon = root.FindChild ("icon");
		this.showbg = root.FindChild ("showbg");
		this.flashbg = root.FindChild ("flashbg");
		this.completed = root.FindChild ("completed");

		this.txtboxname=root.FindChild("txtboxname");

		// Reads the reward and item that Render attached to the claim button. Crate rewards open
		// the crate window with the item before the reward is recorded. Other rewards are recorded
		// first, then the money icon animation plays from the button and the main window is shown.
		UIEventListener.Get (claim).onClick = delegate(GameObject go) {
			
			DailyRewardInfoModel daily=go.GetCachedComponent<UIProperty>().obj as DailyRewardInfoModel;
			ItemInfoModel item=go.GetCachedComponent<UIProperty>().obj2 as ItemInfoModel;

			if(item.type=="crate")
			{

				new UFAction ("Action_HideDaily3DBox")
						.PriorityHigh ()
						.Dispatch ();

				new UFAction ("Action_ShowWindow")
										.AddProp ("currentShow","UI_box01")
										.AddProp ("ShopItem",item)
										.PriorityHigh ()
										.Dispatch ();

				new UFAction ("Action_ReceiveDaily")
						.AddProp ("ReceiveDaily", daily)
						.PriorityHigh ()
						.Dispatch ();
			}
			else
			{
				new UFAction ("Action_ReceiveDaily")
						.AddProp ("ReceiveDaily", daily)
						.PriorityHigh ()
						.Dispatch ();

				MoneyIconBoxManager.Play(go,item.icon,daily.reward_count);

				new UFAction ("Action_ShowWindow")
						.AddProp ("currentShow","UI_main01")
						.PriorityHigh ()
						.NotFilter ()
						.Dispatch ();
			}			
		};
	}
	
	
	/// <summary>
	/// The state argument selects the row's look. 0 dims the whole row to half alpha and hides the
	/// claim button. 1 shows a blue, clickable claim button with the flash background. 2 shows the
	/// completed mark and hides the claim button.
	/// </summary>
	public IEnumerator Render (DailyRewardInfoModel daily,ItemInfoModel item,int state,bool showBox) {
		
		txtcount.UILabel ().text = "X "+daily.reward_count.ToString ();

		if (!claim.GetComponent<UIProperty> ()) {
			claim.AddComponent<UIProperty>();
		}
		claim.GetCachedComponent<UIProperty>().obj = daily;
		claim.GetCachedComponent<UIProperty>().obj2 = item;
		
		icon.UISprite().spriteName=item.icon;
		txtday.UILabel().text=daily.name;


		// A 3D model is spawned only for crate items and only once per row. It is placed under the
		// icon at a scale of screen width / 500.
		if (!box3D &&item.type=="crate") {
			box3D=_Spawner.Spawn(item.model,Vector3.zero,Quaternion.identity);
			box3D.transform.parent=icon.transform;
			box3D.transform.localPosition=new Vector3(0,0,-111);
			box3D.transform.localEulerAngles=new Vector3(17,213,10);
			
			box3D.transform.localScale=Vector3.one*Screen.width*1/500;
			
		}
		
		// Once a 3D model exists, it replaces the flat icon, its background and the count label.
		if (box3D) {
						if (showBox) {
								box3D.Show ();
						} else {
								box3D.Hide ();
						}

						icon.UISprite ().enabled = false;

						showbg.Hide ();
						
						txtcount.Hide ();
				}
		
		if (state == 0) {
			completed.Hide();
			flashbg.Hide();
			claim.UISprite().color=Color.gray;
			claim.collider.enabled=false;
			claim.Hide();

			root.UIWidget().alpha=0.5f;
			// txtboxname is toggled only when the lookup found it under this root.
			if(txtboxname)
			{
				txtboxname.Show();
			}
		} else if (state == 1) {
			root.UIWidget().alpha=1f;
			completed.Hide();
			flashbg.Show();
			claim.UISprite().color=Color.blue;
			claim.Show();
			claim.collider.enabled=true;

			if(txtboxname)
			{
				txtboxname.Hide();
			}
		} else if (state == 2) {
			root.UIWidget().alpha=1f;
			completed.Show();
			flashbg.Hide();
			claim.Hide();
			claim.collider.enabled=false;

			if(txtboxname)
			{
				txtboxname.Show();
			}

		}
		yield return 0;
	}
	public GameObject GetRoot()
	{
		return this.root; 
	}
	
}

public class AchievementItem
{
	private GameObject root;
	
	private GameObject claim;
	
	private GameObject icon;
	
	private GameObject txtrewardcount;
	private GameObject txtname;
	private GameObject txtdescription;
	private GameObject rewardicon;
	
	private GameObject star01;
	private GameObject star02;
	private GameObject star03;
	private GameObject star04;
	private GameObject star05;
	
	private GameObject statusbar;
	private GameObject txtstatuscount;
	private GameObject txtcomplete;
	private GameObject statusbarbg;

	private AchievementModel ach;

	private List<GameObject> currentStars=new List<GameObject>();
	public AchievementItem (GameObject root)
	{
		this.root = root;
		
		claim=root.FindChild("claim");
		
		this.txtrewardcount=root.FindChild("txtrewardcount");
		
		
		this.icon=root.FindChild("icon");
		
		this.txtname=root.FindChild("txtname");
		this.txtdescription=root.FindChild("txtdescription");
		
		this.rewardicon = root.FindChild ("rewardicon");
		this.star01=root.FindChild("star01");
		this.star02=root.FindChild("star02");
		this.star03=root.FindChild("star03");
		this.star04=root.FindChild("star04");
		this.star05=root.FindChild("star05");

		this.statusbar=root.FindChild("statusbar");
		this.txtstatuscount=root.FindChild("txtstatuscount");
		this.txtcomplete=root.FindChild("txtcomplete");
		this.statusbarbg=root.FindChild("statusbarbg");


		UIEventListener.Get (claim).onClick = delegate(GameObject go) {
			new UFAction ("Action_ClaimAchievement")
				.AddProp ("Achievement", go.GetCachedComponent<UIProperty> ().obj)
				.PriorityHigh ()
				.Dispatch ();
			// Uses the ach field set by the latest Render to find the reward icon and count for
			// the fly-out animation. First() throws if the reward ID has no item info.
			MoneyIconBoxManager.Play(go,StaticDataManager.Instance.ItemInfo.Data.Where(e=>e.ID==ach.reward_id).First().icon,ach.reward_count);
			
		};
		
		
	}

	public GameObject GetRoot()
	{
		return this.root; 
	}
		
	
	/// <summary>
	/// groupstate.Item1 is the number of filled stars, Item2 the number of star slots shown (1, 3
	/// or 5) and Item3 the current progress count compared against ach.gc_value.
	/// </summary>
	public IEnumerator Render (AchievementModel ach,System.Tuple<int,int,int> groupstate,bool completed) {

		this.ach = ach;

		// A completed achievement shows the complete label. Otherwise the claim button appears
		// once progress reaches gc_value, and the progress bar background shows until then.
		if (completed) {
						txtcomplete.Show ();
						statusbarbg.Hide ();
			claim.Hide();
				} else if (groupstate.Item3 >= ach.gc_value && !completed) {
						statusbarbg.Hide ();
						claim.Show ();
						txtcomplete.Hide ();
				} else {
						statusbarbg.Show ();
						claim.Hide ();
						txtcomplete.Hide ();
				}

		
		// The star list is rebuilt on every render. Slot counts of 1, 3 or 5 show the centered
		// stars. Any other value leaves star visibility unchanged and the list empty, so no star
		// sprites are updated.
		currentStars.Clear ();
		if (groupstate.Item2 == 1) {
			star01.Hide ();
			star02.Hide ();
			star03.Show ();
			star04.Hide ();
			star05.Hide ();
			currentStars.Add(star03);
		} else if (groupstate.Item2 == 3) {
			star01.Hide ();
			star02.Show ();
			star03.Show ();
			star04.Show ();
			star05.Hide ();
			currentStars.Add(star02);
			currentStars.Add(star03);
			currentStars.Add(star04);
		} else if (groupstate.Item2 == 5) {
			star01.Show ();
			star02.Show ();
			star03.Show ();
			star04.Show ();
			star05.Show ();
			currentStars.Add(star01);
			currentStars.Add(star02);
			currentStars.Add(star03);
			currentStars.Add(star04);
			currentStars.Add(star05);
		}
		// The first Item1 stars in the list get the "star03" sprite and the rest "star04". For
		// example, with 3 slots and Item1 = 2, star02 and star03 use "star03" and star04 uses
		// "star04".
		for (int i=1; i<=currentStars.Count; i++) {
			if (i <= groupstate.Item1) {
				currentStars [i - 1].UISprite ().spriteName = "star03";
			} else {
				currentStars [i - 1].UISprite ().spriteName = "star04";
			}
		}


		this.txtrewardcount.UILabel().text="+"+ach.reward_count;
		this.txtname.UILabel().text=ach.name;
		this.txtdescription.UILabel().text=ach.description;
		this.rewardicon.UISprite().spriteName = StaticDataManager.Instance.ItemInfo.Data.Where (e => e.ID == ach.reward_id).First ().icon;
		
		// The bar fill is progress over target. For example, 7 out of 10 gives 0.7, and the label
		// reads "7/10".
		statusbar.UISprite().fillAmount=groupstate.Item3*1f/ach.gc_value;
		this.txtstatuscount.UILabel().text=groupstate.Item3+"/"+ach.gc_value;

		if (!claim.GetComponent<UIProperty> ()) {
			claim.AddComponent<UIProperty>();
		}
		claim.GetCachedComponent<UIProperty>().obj = ach;

		// The achievement icon's sprite name is the achievement's group_id.
		icon.UISprite ().spriteName = ach.group_id;
		
		
		yield return 0;
	}
}
