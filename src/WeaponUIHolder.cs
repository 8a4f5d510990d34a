/*
 * Drives a Unity NGUI screen for weapons and support items. Init looks up every widget under
 * UIRoot/UI_weapon01 by name, wires click handlers that only dispatch named UFAction messages, and
 * subscribes Update to WeaponStore changes. Update is a coroutine. It first binds the incoming
 * state onto the [Binding] fields, then repaints the screen from them: the currency and level
 * header, the two equipped gun slots, the two equipped support slots, the detail panel for the
 * selected item, and one page of four list slots. Clicks never edit fields here; the fields change
 * only when Update binds a new state. Init must run before Update, because Update uses the widgets
 * and list wrappers that Init creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Screen holder for the weapon and support lists. Every widget reference is filled by name in
/// Init, and every visible state is derived in Update from the fields marked [Binding].
/// </summary>
public class WeaponUIHolder : UFUIHolder<WeaponUIHolder> {

    /// <summary>
    /// Panel found under UIRoot in Init; GetRoot returns it, so every other lookup in Init depends
    /// on it being assigned first.
    /// </summary>
    GameObject root;
    GameObject back;
    GameObject supportListView;
    GameObject weaponListView;

    GameObject supportlisttitlebg;
    GameObject weaponlisttitlebg;

    GameObject showsupport;
    GameObject showgun;

    /// <summary>
    /// Widget references below are plain scene objects located by name in Init. The 01/02 pairs
    /// belong to the first and second equipped gun or support slot, and each pair is driven in
    /// parallel by Update.
    /// </summary>
    GameObject gunicon;
    GameObject gun01;
    GameObject gun02;
    GameObject gunbg01;
    GameObject gunbg02;
    GameObject gunbox01;
    GameObject gunbox02;
    GameObject txtgunname01;
    GameObject txtgunname02;
    GameObject gunflash01;
    GameObject gunflash02;
    GameObject gunflashbg01;
    GameObject gunflashbg02;
    /// <summary>
    /// The flash backgrounds ending in 011/021 only mark the equipped slot whose item is the
    /// current selection. The plain 01/02 flash backgrounds mark the slots of whichever row is
    /// currently highlighted.
    /// </summary>
    GameObject gunflashbg011;
    GameObject gunflashbg021;
    GameObject support01;
    GameObject support02;
    GameObject supportbg01;
    GameObject supportbg02;
    GameObject supportbox01;
    GameObject supportbox02;
    GameObject txtsupportname01;
    GameObject txtsupportname02;
    GameObject supportflashbg01;
    GameObject supportflashbg02;
    GameObject supportflash01;
    GameObject supportflash02;
    GameObject supportflashbg011;
    GameObject supportflashbg021;
    GameObject txtsupportcount01;
    GameObject txtsupportcount02;
    GameObject leftmove;
    GameObject rightmove;
    GameObject leftmoveicon;
    GameObject rightmoveicon;

    GameObject txtgunlv;
    GameObject supportstars;
    GameObject gunstars;
    GameObject gunstar01;
    GameObject gunstar02;
    GameObject gunstar03;
    GameObject supportstar01;
    GameObject supportstar02;
    GameObject supportstar03;

    GameObject txtammovalue;
    GameObject txtdamagevalue;
    GameObject showtip;
    GameObject txtpage;
    GameObject upgrade;

    GameObject supporticon;
    GameObject txtsupportname;
    GameObject moneytype;
    GameObject moneytype2;
    GameObject txtmoney;
    GameObject txtmoney2;
    GameObject txttip;
    GameObject buysupport;
    GameObject buysupport2;

    /// <summary>
    /// Panel for drag-and-drop; Update keeps its depth one above the root panel's depth.
    /// </summary>
    GameObject _dragDropRoot;


    GameObject shopbtn;
    GameObject AddGold;
    GameObject AddBuck;
    GameObject exp;
    GameObject txtlv;

    GameObject showgunflash;
    GameObject showsupportflash;

    GameObject txtupdate;
    GameObject txt_damage;
    GameObject txt_crit;
    GameObject txt_range;
    GameObject txt_freq;
    GameObject txt_reload;
    GameObject txt_cart;

    GameObject txt_damage_support;
    GameObject txt_range_support;
    GameObject txt_freq_support;
    GameObject txt_cold_support;

    GameObject sign;
    GameObject txttype;

    GameObject txtupgrademoney;
    GameObject txtupgradeprogresscount;
    GameObject upgradeprogress;

    GameObject flashlight;

    public GameObject txtbucks;
    public GameObject txtgolds;
    
    GameObject upgradebox;

    GameObject shopredpoint;

    #region Attr
    /// <summary>
    /// Per-weapon state tuples, indexed the same way as weapons and reached through weaponOrder.
    /// Update compares Item3 with selectedItemIndex to decide which list entry is marked selected.
    /// </summary>
    [Binding]
    List<System.Tuple<bool, int, int, bool, int, bool>> weaponState = new List<Tuple<bool, int, int, bool, int, bool>>();

    /// <summary>
    /// Per-support state tuples, indexed like supports. Item2 is compared with selectedItemIndex to
    /// mark the selected entry, and Item3 is printed as the "x" count on the equipped support
    /// slots.
    /// </summary>
    [Binding]
    List<System.Tuple<bool, int, int>> supportState = new List<Tuple<bool, int, int>>();

    /// <summary>
    /// Chooses which list is shown. True shows the support list, the support detail panel and the
    /// support tip; false shows the weapon side.
    /// </summary>
    [Binding]
    bool isSupport;
    /// <summary>
    /// Maps a display position in the weapon list to an index into weapons and weaponState. For
    /// example, weaponOrder[5] = 2 puts weapon 2 in slot 1 of page 1.
    /// </summary>
    [Binding]
    List<int> weaponOrder = new List<int>();
    /// <summary>
    /// One less than the number of weapon pages shown in the page label. The default of 1 yields
    /// "x/2".
    /// </summary>
    [Binding]
    int pageLimited = 1;
    [Binding]
    List<ItemInfoModel> weapons;
    [Binding]
    List<ItemInfoModel> supports;
    [Binding]
    ItemInfoModel selectedItem;
    [Binding]
    int selectedItemIndex;


    [Binding]
    int selectedWeaponLevel;
    [Binding]
    int selectedWeaponCount;
    /// <summary>
    /// Copies needed for the next upgrade. When this is 0 the progress bar is drawn full with a
    /// "/MAX" label, and the upgrade click always goes to the upgrade path because the count can
    /// never be below 0.
    /// </summary>
    [Binding]
    int selectedWeaponUpgradeCount;
    /// <summary>
    /// Stat increases the next upgrade would give, in the order damage, crit, range, frequency,
    /// reload and cart. Each zero entry is printed without a green delta.
    /// </summary>
    [Binding]
    Tuple<int, float, float, float, float, int> selectedWeaponUpgradeData;
    /// <summary>
    /// Gold-style price of the next upgrade. A price of 0 makes the panel show "MAX" and hides both
    /// the button label and the upgrade box.
    /// </summary>
    [Binding]
    int selectedWeaponUpgradePrice;
    [Binding]
    bool selectedWeaponLevelIsMax;


    [Binding]
    WeaponInfoModel selectedWeapon;
    /// <summary>
    /// When true, both slots of the highlighted row (guns or supports) light up together instead of
    /// only the slot matching the selection.
    /// </summary>
    [Binding]
    bool selectedItemIsUnequiped;
    [Binding]
    int weaponPage;
    [Binding]
    int supportPage;

    [Binding]
    ItemInfoModel dragedItem;
    [Binding]
    int dragedItemIndex;
    /// <summary>
    /// Selects which row of equipped slots can be highlighted. True lets the support slots light
    /// and dims both gun slots; false does the reverse.
    /// </summary>
    [Binding]
    bool isShowSupportBox;

    #endregion
    [Binding]
    ItemInfoModel equipedHandgunItem;
    [Binding]
    ItemInfoModel equipedOtherGunItem01;
    [Binding]
    ItemInfoModel equipedSupportItem01;
    [Binding]
    ItemInfoModel equipedSupportItem02;
    /// <summary>
    /// List indices of the equipped items. They are compared with selectedItemIndex to find which
    /// slot holds the selection, and the support ones index supportState directly, so they must be
    /// valid whenever the matching item is non-null.
    /// </summary>
    [Binding]
    int equipedHandgunItemIndex;
    [Binding]
    int equipedOtherGunItemIndex01;
    [Binding]
    int equipedSupportItemIndex01;
    [Binding]
    int equipedSupportItemIndex02;

    /// <summary>
    /// Only its icon is used, as the currency sprite beside both support prices.
    /// </summary>
    [Binding]
    ItemInfoModel supportPriceType;


    /// <summary>
    /// Four reusable slot wrappers per list, built in Init from the list views' children named "0"
    /// to "3". Update reuses them for whatever page is current.
    /// </summary>
    List<WeaponItem> weaponItems = new List<WeaponItem>();
    List<SupportItem> supportItems = new List<SupportItem>();


    public WeaponUIHolder()
    {

    }
    /// <summary>
    /// Grey tint applied to every equipped-slot box in every state. Only the alpha and flash
    /// backgrounds change, so this colour never varies.
    /// </summary>
    static Color color = new Color(103.0f / 255.0f, 103.0f / 255.0f, 103.0f / 255.0f, 1f);
    public override void Init()
    {

        // The screen root must exist under UIRoot before Init; FindChild on it is the first step
        // because GetRoot returns this.root for all later lookups.
        GameObject uiroot = GameObject.Find("UIRoot");
        this.root = uiroot.FindChild("UI_weapon01");

        this.back = this.GetRoot().FindChild("back_button"); //返回按鈕

        this.supportListView = this.GetRoot().FindChild("supportListView");
        this.weaponListView = this.GetRoot().FindChild("weaponListView");

        this.gunicon = this.GetRoot().FindChild("showgunicon");
        this.supportlisttitlebg = this.GetRoot().FindChild("supportlisttitlebg");
        this.weaponlisttitlebg = this.GetRoot().FindChild("weaponlisttitlebg");


        this.gun01 = this.GetRoot().FindChild("gun01");
        this.gun02 = this.GetRoot().FindChild("gun02");
        this.gunbg01 = this.GetRoot().FindChild("gunbg01");
        this.gunbg02 = this.GetRoot().FindChild("gunbg02");
        this.gunbox01 = this.GetRoot().FindChild("gunbox01");
        this.gunbox02 = this.GetRoot().FindChild("gunbox02");
        this.txtgunname01 = this.GetRoot().FindChild("txtgunname01");
        this.txtgunname02 = this.GetRoot().FindChild("txtgunname02");
        this.gunflashbg01 = this.GetRoot().FindChild("gunflashbg01");
        this.gunflashbg02 = this.GetRoot().FindChild("gunflashbg02");
        this.gunflashbg011 = this.GetRoot().FindChild("gunflashbg011");
        this.gunflashbg021 = this.GetRoot().FindChild("gunflashbg021");

        this.gunflash01 = this.GetRoot().FindChild("gunflash01");
        this.gunflash02 = this.GetRoot().FindChild("gunflash02");


        this.support01 = this.GetRoot().FindChild("support01");
        this.support02 = this.GetRoot().FindChild("support02");
        this.supportbg01 = this.GetRoot().FindChild("supportbg01");
        this.supportbg02 = this.GetRoot().FindChild("supportbg02");
        this.supportbox01 = this.GetRoot().FindChild("supportbox01");
        this.supportbox02 = this.GetRoot().FindChild("supportbox02");
        this.txtsupportname01 = this.GetRoot().FindChild("txtsupportname01");
        this.txtsupportname02 = this.GetRoot().FindChild("txtsupportname02");
        this.supportflashbg01 = this.GetRoot().FindChild("supportflashbg01");
        this.supportflashbg02 = this.GetRoot().FindChild("supportflashbg02");
        this.supportflashbg011 = this.GetRoot().FindChild("supportflashbg011");
        this.supportflashbg021 = this.GetRoot().FindChild("supportflashbg021");

        this.supportflash01 = this.GetRoot().FindChild("supportflash01");
        this.supportflash02 = this.GetRoot().FindChild("supportflash02");

        this.leftmove = this.GetRoot().FindChild("leftmove");
        this.rightmove = this.GetRoot().FindChild("rightmove");
        this.leftmoveicon = this.GetRoot().FindChild("leftmoveicon");
        this.rightmoveicon = this.GetRoot().FindChild("rightmoveicon");

        this.showgun = this.GetRoot().FindChild("showgun");
        this.showsupport = this.GetRoot().FindChild("showsupport");
        this.txtgunlv = this.GetRoot().FindChild("txtgunlv");

        // The star and support-panel widgets are looked up under showgun and showsupport, so those
        // two must be assigned above first; txttip likewise depends on showtip.
        this.gunstars = this.showgun.FindChild("gunstars");
        this.supportstars = this.showsupport.FindChild("supportstars");
        this.gunstar01 = this.gunstars.FindChild("gunstar01");
        this.gunstar02 = this.gunstars.FindChild("gunstar02");
        this.gunstar03 = this.gunstars.FindChild("gunstar03");
        this.supportstar01 = this.supportstars.FindChild("supportstar01");
        this.supportstar02 = this.supportstars.FindChild("supportstar02");
        this.supportstar03 = this.supportstars.FindChild("supportstar03");

        this.txtammovalue = this.GetRoot().FindChild("txtammovalue");
        this.txtdamagevalue = this.GetRoot().FindChild("txtdamagevalue");

        this.txtsupportcount01 = this.GetRoot().FindChild("txtsupportcount01");
        this.txtsupportcount02 = this.GetRoot().FindChild("txtsupportcount02");

        this.showtip = this.GetRoot().FindChild("showtip");
        this.txtpage = this.GetRoot().FindChild("txtpage");
        this.upgrade = this.GetRoot().FindChild("upgrade");

        this.supporticon = this.showsupport.FindChild("supporticon");
        this.txtsupportname = this.showsupport.FindChild("txtsupportname");
        this.moneytype = this.showsupport.FindChild("moneytype");
        this.moneytype2 = this.showsupport.FindChild("moneytype2");
        this.txtmoney = this.showsupport.FindChild("txtmoney");
        this.txtmoney2 = this.showsupport.FindChild("txtmoney2");
        this.txttip = this.showtip.FindChild("txttip");
        this.buysupport = this.showsupport.FindChild("buysupport");
        this.buysupport2 = this.showsupport.FindChild("buysupport2");



        this._dragDropRoot = this.GetRoot().FindChild("_dragDropRoot");

        this.shopbtn = this.GetRoot().FindChild("shopbtn");
        this.AddGold = this.GetRoot().FindChild("addgolds");
        this.AddBuck = this.GetRoot().FindChild("addbucks");
        this.exp = this.GetRoot().FindChild("exp");
        this.txtlv = this.GetRoot().FindChild("txtplayerlv");
        this.showgunflash = this.GetRoot().FindChild("showgunflash");
        this.showsupportflash = this.GetRoot().FindChild("showsupportflash");


        this.txtupdate = GetRoot().FindChild("txtupdate");
        this.txt_damage = GetRoot().FindChild("txt_damage");
        this.txt_crit = GetRoot().FindChild("txt_crit");
        this.txt_range = GetRoot().FindChild("txt_range");
        this.txt_freq = GetRoot().FindChild("txt_freq");
        this.txt_reload = GetRoot().FindChild("txt_reload");
        this.txt_cart = GetRoot().FindChild("txt_cart");

        this.sign = GetRoot().FindChild("sign");
        this.txttype = GetRoot().FindChild("txttype");

        this.txt_damage_support = GetRoot().FindChild("txt_damage_support");
        this.txt_range_support = GetRoot().FindChild("txt_range_support");
        this.txt_freq_support = GetRoot().FindChild("txt_freq_support");
        this.txt_cold_support = GetRoot().FindChild("txt_cold_support");

        this.txtupgrademoney = GetRoot().FindChild("txtupgrademoney");
        this.txtupgradeprogresscount = GetRoot().FindChild("txtupgradeprogresscount");
        this.upgradeprogress = GetRoot().FindChild("upgradeprogress");

        this.flashlight = GetRoot().FindChild("flashlight");

        this.txtbucks = GetRoot().FindChild("txtbucks");
        this.txtgolds = GetRoot().FindChild("txtgolds");

        this.upgradebox = GetRoot().FindChild("upgradebox");

        this.shopredpoint = GetRoot().FindChild("shopredpoint");
        // Handlers only dispatch actions; any resulting change reaches this screen through the
        // WeaponStore listener registered at the end of Init.
        UIEventListener.Get(back).onClick = (go) => { new UFAction("Action_HistroyBack").Dispatch(); };

        //消費
        UIEventListener.Get(upgrade).onClick = (go) =>
        {
            // Holding fewer copies than the upgrade needs opens the UI_shopupgrade dialog instead
            // of upgrading. For example, 3 of 5 copies opens the dialog, while 5 of 5 plays the
            // halo on the button and dispatches the upgrade with the selected item and weapon.
            if ((this.selectedWeaponCount < this.selectedWeaponUpgradeCount))
            {
                new UFAction("Action_ShowDialogWithAnim")
                    .AddProp("currentShow", "UI_shopupgrade")
                    .NotRecordHistroy()
                    .PriorityHigh()
                    .Dispatch();
            }
            else
            {
                HaloManager.Play(go);

                new UFAction("Action_UpgradeWeapon")
                .AddProp("UpgradeWeapon_item", this.selectedItem)
                .AddProp("UpgradeWeapon_weapon", this.selectedWeapon)
                .Dispatch();
            }
        };
        //消費
        //背景标题点击
        UIEventListener.Get(supportlisttitlebg).onClick = (go) => { new UFAction("Action_WeaponShowBottomSupport").Dispatch(); };
        // Both title bars switch the bottom list; Update recolours the active title yellow and the
        // other grey.
        UIEventListener.Get(weaponlisttitlebg).onClick = (go) => { new UFAction("Action_WeaponShowBottomWeapon").Dispatch(); };

        //有關滑動
        UIEventListener.Get(leftmove).onClick = (go) => { new UFAction("Action_WeaponChangePageLeft").Dispatch(); };
        // The arrow buttons and their icons dispatch the same page actions, so either part of the
        // control turns the page.
        UIEventListener.Get(rightmove).onClick = (go) => { new UFAction("Action_WeaponChangePageRight").Dispatch(); };
        UIEventListener.Get(leftmoveicon).onClick = (go) => { new UFAction("Action_WeaponChangePageLeft").Dispatch(); };
        UIEventListener.Get(rightmoveicon).onClick = (go) => { new UFAction("Action_WeaponChangePageRight").Dispatch(); };
        //有關滑動

        //已裝備武器點選
        UIEventListener.Get(gunbox01).onClick = (go) =>
        {
            // An empty slot ignores the click; a filled one re-selects its item together with the
            // list index stored for that slot.
            if (equipedHandgunItem != null)
            {
                new UFAction("Action_SelectWeapon")
                    .AddProp("SelectWeapon", equipedHandgunItem)
                    .AddProp("SelectWeaponIndex", equipedHandgunItemIndex)
                    .PriorityHigh()
                    .Dispatch();
            }
        };
        UIEventListener.Get(gunbox02).onClick = (go) =>
        {
            if (equipedOtherGunItem01 != null)
            {
                new UFAction("Action_SelectWeapon")
                    .AddProp("SelectWeapon", equipedOtherGunItem01)
                    .AddProp("SelectWeaponIndex", equipedOtherGunItemIndex01)
                    .PriorityHigh()
                    .Dispatch();
            }

        };
        // Support slots dispatch the support selection action, mirroring the gun slots above, and
        // likewise do nothing while empty.
        UIEventListener.Get(supportbox01).onClick = (go) =>
        {
            if (equipedSupportItem01 != null)
            {
                new UFAction("Action_SelectSuppport")
                    .AddProp("SelectSuppport", equipedSupportItem01)
                    .AddProp("SelectSuppportIndex", equipedSupportItemIndex01)
                    .PriorityHigh()
                    .Dispatch();
            }

        };
        UIEventListener.Get(supportbox02).onClick = (go) =>
        {
            if (equipedSupportItem02 != null)
            {
                new UFAction("Action_SelectSuppport")
                    .AddProp("SelectSuppport", equipedSupportItem02)
                    .AddProp("SelectSuppportIndex", equipedSupportItemIndex02)
                    .PriorityHigh()
                    .Dispatch();
            }

        };
        //已裝備武器點選



        UIEventListener.Get(buysupport).onClick = (go) =>
        {
            // Buys one unit of the selected support. Update prints buy_price beside this button.
            new UFAction("Action_BuySupport")
                .AddProp("BuySupport_Num", 1)
                .AddProp("BuySupport_Item", selectedItem)
                .NotTimeScaleZore()
                .PriorityHigh()
                .Dispatch();
        };

        UIEventListener.Get(buysupport2).onClick = (go) =>
        {
            // Buys ten units. Update prints eight times buy_price beside this button.
            new UFAction("Action_BuySupport")
                    .AddProp("BuySupport_Num", 10)
                    .AddProp("BuySupport_Item", selectedItem)
                    .NotTimeScaleZore()
                    .PriorityHigh()
                    .Dispatch();
        };
        UIEventListener.Get(shopbtn).onClick = (go) => { new UFAction("Action_ShowWindow").AddProp("currentShow", "UI_shop01").PriorityHigh().Dispatch(); };
        UIEventListener.Get(AddGold).onClick = (go) => 
        {
            new UFAction("Action_ShowDialogWithAnim")
                .AddProp("currentShow", "UI_cash01")
                .AddProp("Currency", "golds_01")
                .Dispatch(); 
        };
        UIEventListener.Get(AddBuck).onClick = (go) =>
        {
            new UFAction("Action_ShowDialogWithAnim")
                .AddProp("currentShow", "UI_cash01")
                .AddProp("Currency", "bucks_01")
                .Dispatch(); 
        };



        // Update is registered only after all widgets are looked up, since a store change calls it
        // and it reads every one of them.
        UFStore<WeaponStore>.Instance.AddChangeListener(Update);
       
        // Clearing first leaves exactly four wrappers in each list after Init; the loop pairs slot
        // i of both list views with index i.
        this.weaponItems.Clear();
        this.supportItems.Clear();
        for (int i = 0; i < 4; i++)
        {
            this.weaponItems.Add(new WeaponItem(this.weaponListView.FindChild(i.ToString())));
            this.supportItems.Add(new SupportItem(this.supportListView.FindChild(i.ToString())));
        }

    }
    /// <summary>
    /// Coroutine called with each store state; it repaints the whole screen from scratch, so every
    /// branch below sets each widget it touches to an explicit state.
    /// </summary>
    IEnumerator Update(Dictionary<string, object> state)
    {

        // Runs before any field is read; everything after renders from the [Binding] fields as
        // they stand after this call.
        BindingUtils.Bind(state, this);

        if (UFStore<ShopStore>.Instance.IsShowRedPoint())
        {
            this.shopredpoint.Show();
        }
        else
        {
            this.shopredpoint.Hide();
        }

        this.txtbucks.UILabel().text = GameContextModel.Instance.bucks.ToString();
        this.txtgolds.UILabel().text = GameContextModel.Instance.golds.ToString();
        // Keeps the drag-and-drop panel one depth above the screen panel; with NGUI, the higher
        // depth draws on top, so dragged icons are not hidden.
        this._dragDropRoot.UIPanel().depth = this.GetRoot().UIPanel().depth + 1;

        this.exp.UISprite().fillAmount = GameContextModel.Instance.GetExpRate();
        this.txtlv.UILabel().text = "Lv." + GameContextModel.Instance.player_level;

        _.Log("selectedItemIsUnequiped:", selectedItemIsUnequiped);
        // First pass over the gun slots. The flash backgrounds it sets are final, but for a slot
        // holding an item the alpha is set again further down, so this alpha only stands for empty
        // slots.
        if (this.isShowSupportBox == false)
        {
            // With an unequipped item selected, both gun slots light up so either can receive it.
            if (this.selectedItemIsUnequiped == true)
            {

                this.gunbox01.UISprite().color = color;
                this.gunflashbg01.Show();
                this.gunbox01.UISprite().alpha = 1.0f;


                this.gunbox02.UISprite().color = color;
                this.gunflashbg02.Show();
                this.gunbox02.UISprite().alpha = 1.0f;
            }
            else
            {
                // Otherwise only the slot whose equipped index equals the selection lights, and
                // only while the weapon list is active. For example, selectedItemIndex 4 with
                // equipedOtherGunItemIndex01 4 lights slot 2 and dims slot 1 to 0.5.
                if (this.selectedItem != null && this.selectedItemIndex == this.equipedOtherGunItemIndex01 && this.isSupport == false)
                {

                    this.gunbox02.UISprite().color = color;
                    this.gunflashbg02.Show();
                    this.gunbox02.UISprite().alpha = 1.0f;


                }
                else
                {
                    this.gunbox02.UISprite().color = color;
                    this.gunflashbg02.Hide();
                    this.gunbox02.UISprite().alpha = 0.5f;
                }
                if (this.selectedItem != null && this.selectedItemIndex == this.equipedHandgunItemIndex && this.isSupport == false)
                {

                    this.gunbox01.UISprite().color = color;
                    this.gunflashbg01.Show();
                    this.gunbox01.UISprite().alpha = 1.0f;
                }
                else
                {
                    this.gunbox01.UISprite().color = color;
                    this.gunflashbg01.Hide();
                    this.gunbox01.UISprite().alpha = 0.5f;
                }
            }
        }
        else
        {
            // While the support row is the highlighted one, both gun slots are dimmed and lose
            // their flash background.
            this.gunbox01.UISprite().color = color;
            this.gunflashbg01.Hide();
            this.gunbox01.UISprite().alpha = 0.5f;


            this.gunbox02.UISprite().color = color;
            this.gunflashbg02.Hide();
            this.gunbox02.UISprite().alpha = 0.5f;
        }

        // Same rules as the gun row, applied to the support slots and gated on isShowSupportBox
        // being true and isSupport being true.
        if (this.isShowSupportBox == true)
        {
            if (this.selectedItemIsUnequiped == true)
            {
                this.supportbox01.UISprite().color = color;
                this.supportflashbg01.Show();
                this.supportbox01.UISprite().alpha = 1.0f;

                this.supportbox02.UISprite().color = color;
                this.supportflashbg02.Show();
                this.supportbox02.UISprite().alpha = 1.0f;
            }
            else
            {
                if (this.selectedItem != null && this.selectedItemIndex == this.equipedSupportItemIndex01 && this.isSupport == true)
                {
                    this.supportbox01.UISprite().color = color;
                    this.supportflashbg01.Show();
                    this.supportbox01.UISprite().alpha = 1.0f;
                }
                else
                {
                    this.supportbox01.UISprite().color = color;
                    this.supportflashbg01.Hide();
                    this.supportbox01.UISprite().alpha = 0.5f;
                }

                if (this.selectedItem != null && this.selectedItemIndex == this.equipedSupportItemIndex02 && this.isSupport == true)
                {
                    this.supportbox02.UISprite().color = color;
                    this.supportflashbg02.Show();
                    this.supportbox02.UISprite().alpha = 1.0f;
                }
                else
                {
                    this.supportbox02.UISprite().color = color;
                    this.supportflashbg02.Hide();
                    this.supportbox02.UISprite().alpha = 0.5f;
                }

            }
        }
        else
        {
            this.supportbox01.UISprite().color = color;
            this.supportflashbg01.Hide();
            this.supportbox01.UISprite().alpha = 0.5f;

            this.supportbox02.UISprite().color = color;
            this.supportflashbg02.Hide();
            this.supportbox02.UISprite().alpha = 0.5f;

        }


        // Filled first gun slot: the placeholder background is swapped for the item's icon and
        // name, and the flash colour follows the item's rank.
        if (equipedHandgunItem != null)
        {

            this.gunbg01.Hide();
            this.gun01.Show();
            this.gun01.UISprite().spriteName = equipedHandgunItem.icon;
            this.txtgunname01.UILabel().text = equipedHandgunItem.name;
            this.gunflash01.UISprite().color = ColorHelper.GetWeaponColorByRank(equipedHandgunItem.rank);



            // The inner flash marks this slot only when it holds the currently selected weapon.
            if (this.selectedItem != null && this.selectedItemIndex == this.equipedHandgunItemIndex && this.isSupport == false)
            {
                this.gunflashbg011.Show();
            }
            else
            {
                this.gunflashbg011.Hide();
            }

            // Final alpha for a filled slot. It is dimmed while the support list is active, full
            // when an unequipped item is selected, and otherwise full only if nothing is selected
            // or the selection is this slot. This does not consult isShowSupportBox.
            if (this.isSupport == true)
            {
                this.gunbox01.UISprite().alpha = 0.5f;
            }
            else
            {
                if (this.selectedItemIsUnequiped == true)
                {
                    this.gunbox01.UISprite().alpha = 1f;
                }
                else
                {
                    if (this.selectedItem != null && this.selectedItemIndex != this.equipedHandgunItemIndex)
                    {
                        this.gunbox01.UISprite().alpha = 0.5f;
                    }
                    else
                    {
                        this.gunbox01.UISprite().alpha = 1f;
                    }

                }

            }

        }
        else
        {
            // Empty first slot: it shows the placeholder and the "1ST" label, and the flash uses
            // the colour returned for rank 0.
            this.gunbg01.Show();
            this.gun01.Hide();
            this.txtgunname01.UILabel().text = "1ST";

            this.gunflashbg011.Hide();
            this.gunflash01.UISprite().color = ColorHelper.GetWeaponColorByRank(0);

        }

        // Second gun slot follows the same rules as the first, keyed on
        // equipedOtherGunItemIndex01.
        if (equipedOtherGunItem01 != null)
        {
            this.gunbg02.Hide();
            this.gun02.Show();
            this.gun02.UISprite().spriteName = equipedOtherGunItem01.icon;
            this.txtgunname02.UILabel().text = equipedOtherGunItem01.name;
            this.gunflash02.UISprite().color = ColorHelper.GetWeaponColorByRank(equipedOtherGunItem01.rank);



            if (this.selectedItem != null && this.selectedItemIndex == this.equipedOtherGunItemIndex01 && this.isSupport == false)
            {

                this.gunflashbg021.Show();
            }
            else
            {
                this.gunflashbg021.Hide();
            }

            if (this.isSupport == true)
            {
                this.gunbox02.UISprite().alpha = 0.5f;
            }
            else
            {
                if (this.selectedItemIsUnequiped == true)
                {
                    this.gunbox02.UISprite().alpha = 1f;
                }
                else
                {
                    if (this.selectedItem != null && this.selectedItemIndex != this.equipedOtherGunItemIndex01)
                    {
                        this.gunbox02.UISprite().alpha = 0.5f;
                    }
                    else
                    {
                        this.gunbox02.UISprite().alpha = 1f;
                    }

                }

            }
        }
        else
        {
            // Empty second slot shows the "2ND" placeholder label.
            this.gunbg02.Show();
            this.gun02.Hide();
            this.txtgunname02.UILabel().text = "2ND";

            this.gunflashbg021.Hide();
            this.gunflash02.UISprite().color = ColorHelper.GetWeaponColorByRank(0);

        }

        // Filled support slot: same layout as the gun slots plus a count read from supportState at
        // the equipped index. For example, Item3 = 7 shows "x7".
        if (equipedSupportItem01 != null)
        {
            this.supportbg01.Hide();
            this.support01.Show();
            this.support01.UISprite().spriteName = equipedSupportItem01.icon;
            this.txtsupportname01.UILabel().text = equipedSupportItem01.name;
            this.txtsupportcount01.UILabel().text = "x" + this.supportState[this.equipedSupportItemIndex01].Item3;
            this.supportflash01.UISprite().color = ColorHelper.GetWeaponColorByRank(equipedSupportItem01.rank);



            if (this.selectedItem != null && this.selectedItemIndex == this.equipedSupportItemIndex01 && this.isSupport == true)
            {

                this.supportflashbg011.Show();
            }
            else
            {
                this.supportflashbg011.Hide();
            }

            if (this.isSupport == false)
            {

                this.supportbox01.UISprite().alpha = 0.5f;

            }
            else
            {
                // For filled support slots the unequipped-selection case lights the box only while
                // the support row is the highlighted one.
                if (this.selectedItemIsUnequiped == true && this.isShowSupportBox == true)
                {
                    this.supportbox01.UISprite().alpha = 1f;
                }
                else
                {
                    if (this.selectedItem != null && this.selectedItemIndex != this.equipedSupportItemIndex01)
                    {
                        this.supportbox01.UISprite().alpha = 0.5f;
                    }
                    else
                    {
                        this.supportbox01.UISprite().alpha = 1f;
                    }

                }

            }

        }
        else
        {
            // Empty support slot: placeholder label and a count of "x0".
            this.supportbg01.Show();
            this.support01.Hide();
            this.txtsupportname01.UILabel().text = "SUPPLY 01";
            this.txtsupportcount01.UILabel().text = "x0";

            this.supportflashbg011.Hide();
            this.supportflash01.UISprite().color = ColorHelper.GetWeaponColorByRank(0);


        }

        // Second support slot mirrors the first, keyed on equipedSupportItemIndex02.
        if (equipedSupportItem02 != null)
        {
            this.supportbg02.Hide();
            this.support02.Show();
            this.support02.UISprite().spriteName = equipedSupportItem02.icon;
            this.txtsupportname02.UILabel().text = equipedSupportItem02.name;
            this.txtsupportcount02.UILabel().text = "x" + this.supportState[this.equipedSupportItemIndex02].Item3;
            this.supportflash02.UISprite().color = ColorHelper.GetWeaponColorByRank(equipedSupportItem02.rank);

            if (this.selectedItem != null && this.selectedItemIndex == this.equipedSupportItemIndex02 && this.isSupport == true)
            {
                this.supportflashbg021.Show();
            }
            else
            {
                this.supportflashbg021.Hide();
            }

            if (this.isSupport == false)
            {

                this.supportbox02.UISprite().alpha = 0.5f;

            }
            else
            {
                if (this.selectedItemIsUnequiped == true && this.isShowSupportBox == true)
                {
                    this.supportbox02.UISprite().alpha = 1f;
                }
                else
                {
                    if (this.selectedItem != null && this.selectedItemIndex != this.equipedSupportItemIndex02)
                    {
                        this.supportbox02.UISprite().alpha = 0.5f;
                    }
                    else
                    {
                        this.supportbox02.UISprite().alpha = 1f;
                    }

                }
            }
        }
        else
        {
            this.supportbg02.Show();
            this.support02.Hide();
            this.txtsupportname02.UILabel().text = "SUPPLY 02";
            this.txtsupportcount02.UILabel().text = "x0";


            this.supportflashbg021.Hide();
            this.supportflash02.UISprite().color = ColorHelper.GetWeaponColorByRank(0);

        }

        // With a selection, the tip is hidden and either the support or the gun detail panel is
        // shown, depending on isSupport.
        if (this.selectedItem != null)
        {
            this.showtip.Hide();
            if (isSupport == true)
            {
                this.showsupport.Show();
                this.showgun.Hide();
                this.supporticon.UISprite().spriteName = selectedItem.icon;
                this.txtsupportname.UILabel().text = selectedItem.name;
                this.txtmoney.UILabel().text = selectedItem.buy_price.ToString();
                // Second price is eight times the unit price and sits beside the ten-unit buy
                // button. For example, buy_price 50 shows 50 and 400.
                this.txtmoney2.UILabel().text = (selectedItem.buy_price * 8).ToString();
                this.moneytype.UISprite().spriteName = this.supportPriceType.icon;
                this.moneytype2.UISprite().spriteName = this.supportPriceType.icon;
                this.showsupportflash.UISprite().color = ColorHelper.GetWeaponColorByRank(selectedItem.rank);


                // Rank 1 shows only the third star, rank 2 the last two, and rank 3 all three. Any
                // other rank leaves the stars as the previous repaint set them.
                if (selectedItem.rank == 1)
                {
                    this.supportstar01.Hide();
                    this.supportstar02.Hide();
                    this.supportstar03.Show();
                }
                else if (selectedItem.rank == 2)
                {
                    this.supportstar01.Hide();
                    this.supportstar02.Show();
                    this.supportstar03.Show();
                }
                else if (selectedItem.rank == 3)
                {
                    this.supportstar01.Show();
                    this.supportstar02.Show();
                    this.supportstar03.Show();
                }

                // Damage text depends on the weapon ID. Any ID not listed leaves it empty, and
                // every computed value is rounded to a whole number by the "0" format.
                string dmg = string.Empty;
                if (selectedWeapon.ID == "health_01")
                {
                    // health_01 shows dmg_list as it is, without any calculation.
                    dmg = this.selectedWeapon.dmg_list;
                }
                else if (selectedWeapon.ID == "sentry_01")
                {
                    // dmg_list must parse as an integer here, or int.Parse throws. For example,
                    // "100" with skill_weapon_dmg_increase 0.2 gives 120.
                    float damage = (1 + GameContextModel.Instance.skill_weapon_dmg_increase) * int.Parse(this.selectedWeapon.dmg_list);
                    dmg = damage.ToString("0");
                }
                else if (selectedWeapon.ID == "firetrap_01")
                {
                    // Scales total power by dmg_range, a factor of 3 and the item damage skill.
                    // For example, total_power 200, dmg_range 0.5 and skill_item_dmg_increase 0.1
                    // give 200 × 0.5 × 3 × 1.1 = 330.
                    float damage = (GameContextModel.Instance.total_power * this.selectedWeapon.dmg_range) * 3
                        * (1 + GameContextModel.Instance.skill_item_dmg_increase);
                    dmg = damage.ToString("0");
                }
                else if (selectedWeapon.ID == "bear_01")
                {
                    // Same formula as firetrap_01 with a factor of 5; the same inputs give 550.
                    float damage = (GameContextModel.Instance.total_power * this.selectedWeapon.dmg_range) * 5
                         * (1 + GameContextModel.Instance.skill_item_dmg_increase);
                    dmg = damage.ToString("0");
                }
                else if (selectedWeapon.ID == "mine_01")
                {
                    // Same formula with a factor of 2.2; the same inputs give 242.
                    float damage = (GameContextModel.Instance.total_power * this.selectedWeapon.dmg_range) * 2.2f
                         * (1 + GameContextModel.Instance.skill_item_dmg_increase);
                    dmg = damage.ToString("0");
                }
                this.txt_damage_support.UILabel().text = dmg;
                this.txt_range_support.UILabel().text = this.selectedWeapon.distance_list;
                this.txt_freq_support.UILabel().text = selectedWeapon.frequency_list;
                this.txt_cold_support.UILabel().text = this.selectedWeapon.cold_time_list + " sec";

            }
            else
            {
                this.showgun.Show();
                this.showsupport.Hide();
                this.gunicon.UISprite().spriteName = selectedItem.icon;
                this.txtgunlv.UILabel().text = "LV." + selectedWeaponLevel;

                // At max level the button is darkened by setting HSB brightness to 0.5, relabelled
                // MAX, and its collider is disabled so clicks no longer reach the upgrade handler.
                // Otherwise brightness is restored to 1 and the collider is re-enabled.
                if (selectedWeaponLevelIsMax == true)
                {
                    this.upgrade.UISprite().color = HSBColor.FromColor(this.upgrade.UISprite().color).B(0.5f).ToColor();
                    this.txtupdate.UILabel().text = "MAX";
                    this.upgrade.collider.enabled = false;
                }
                else
                {
                    this.upgrade.UISprite().color = HSBColor.FromColor(this.upgrade.UISprite().color).B(1).ToColor();
                    this.txtupdate.UILabel().text = "UPGRADE";
                    this.upgrade.collider.enabled = true;
                }

                if (selectedItem.rank == 1)
                {
                    this.gunstar01.Hide();
                    this.gunstar02.Hide();
                    this.gunstar03.Show();
                }
                else if (selectedItem.rank == 2)
                {
                    this.gunstar01.Hide();
                    this.gunstar02.Show();
                    this.gunstar03.Show();
                }
                else if (selectedItem.rank == 3)
                {
                    this.gunstar01.Show();
                    this.gunstar02.Show();
                    this.gunstar03.Show();
                }

                this.upgrade.Show();

                this.showgunflash.UISprite().color = ColorHelper.GetWeaponColorByRank(selectedItem.rank);

                this.sign.UISprite().spriteName = this.selectedItem.tag;
                this.txttype.UILabel().text = "TYPE: " + this.selectedItem.tag.ToUpper();

                // A zero price overrides the label to MAX and hides the button text. This runs
                // after the level check, so it also hides the "UPGRADE" text set there.
                if (selectedWeaponUpgradePrice == 0)
                {
                    this.txtupgrademoney.UILabel().text = "MAX";
                    this.txtupdate.Hide();
                }
                else
                {
                    this.txtupgrademoney.UILabel().text = this.selectedWeaponUpgradePrice.ToString();
                    this.txtupdate.Show();
                }
                // The float multiplications avoid integer division. For example, 3 copies of 5
                // needed gives a fill of 0.6, where plain int division would give 0.
                if (selectedWeaponUpgradeCount == 0)
                {
                    this.upgradeprogress.UISprite().fillAmount =1f;
                    this.txtupgradeprogresscount.UILabel().text = this.selectedWeaponCount + "/MAX";
                }
                else
                {
                    this.upgradeprogress.UISprite().fillAmount = ((this.selectedWeaponCount * 1f) /( this.selectedWeaponUpgradeCount*1f) );
                    this.txtupgradeprogresscount.UILabel().text = this.selectedWeaponCount + "/" + this.selectedWeaponUpgradeCount;
                }

                // Enough copies turns on the glow, switches the bar to the progress_02 sprite and
                // shows the upgrade box. A zero upgrade count always reaches this branch.
                if (this.selectedWeaponCount >= this.selectedWeaponUpgradeCount)
                {
                   

                    this.flashlight.Show();
                    this.upgradeprogress.UISprite().spriteName = "progress_02";

                    this.upgradebox.Show();

                }
                else
                {
         

                    this.flashlight.Hide();
                    this.upgradeprogress.UISprite().spriteName = "progress_03";

                    this.upgradebox.Hide();

                }
                // Runs after the branch above so a zero price hides the upgrade box even when the
                // copy count is sufficient.
                if (selectedWeaponUpgradePrice == 0)
                {
                    this.upgradebox.Hide();
                }

                _.Log("selectedWeaponCount:", selectedWeaponCount);
                _.Log("selectedWeaponUpgradeCount:", selectedWeaponUpgradeCount);
                _.Log("selectedWeaponLevelIsMax:", selectedWeaponLevelIsMax);


                // Upgrade deltas are shown only when an upgrade is available: enough copies and
                // not at max level. Each stat then shows its current value and, when the delta is
                // non-zero, a green NGUI colour-tagged increase. For example, damage 40 with Item1
                // 5 renders "40" followed by a green "+5".
                if (this.selectedWeaponCount >= this.selectedWeaponUpgradeCount && this.selectedWeaponLevelIsMax == false)
                {
                    if (this.selectedWeaponUpgradeData.Item1 == 0)
                    {
                        this.txt_damage.UILabel().text = InfoModelHelper.GetWeaponCurrentLevelDmg(this.selectedWeapon).ToString();
                    }
                    else
                    {
                        this.txt_damage.UILabel().text = InfoModelHelper.GetWeaponCurrentLevelDmg(this.selectedWeapon).ToString()
                            + "[00cc00]+" + this.selectedWeaponUpgradeData.Item1 + "[-]";
                    }

                    if (this.selectedWeaponUpgradeData.Item2 == 0)
                    {
                        this.txt_crit.UILabel().text = InfoModelHelper.GetWeaponCurrentLevelCri(this.selectedWeapon).ToString() + "%";
                    }
                    else
                    {
                        this.txt_crit.UILabel().text = InfoModelHelper.GetWeaponCurrentLevelCri(this.selectedWeapon).ToString() + "%"
                            + "[00cc00]+" + this.selectedWeaponUpgradeData.Item2 + "%" +"[-]";
                    }

                    if (this.selectedWeaponUpgradeData.Item3 == 0)
                    {
                        this.txt_range.UILabel().text = InfoModelHelper.GetWeaponCurrentLevelDistance(this.selectedWeapon).ToString();
                    }
                    else
                    {
                        this.txt_range.UILabel().text = InfoModelHelper.GetWeaponCurrentLevelDistance(this.selectedWeapon).ToString()
                             + "[00cc00]+" + this.selectedWeaponUpgradeData.Item3 + "[-]";
                    }

                    if (this.selectedWeaponUpgradeData.Item4 == 0)
                    {
                        this.txt_freq.UILabel().text = InfoModelHelper.GetWeaponCurrentLevelFrequency(this.selectedWeapon).ToString();
                    }
                    else
                    {
                        this.txt_freq.UILabel().text = InfoModelHelper.GetWeaponCurrentLevelFrequency(this.selectedWeapon).ToString()
                         + "[00cc00]+" + this.selectedWeaponUpgradeData.Item4 + "[-]";
                    }

                    if (this.selectedWeaponUpgradeData.Item5 == 0)
                    {
                        this.txt_reload.UILabel().text = InfoModelHelper.GetWeaponCurrentLevelColdTime(this.selectedWeapon) + " sec";
                    }
                    else
                    {
                        // Reload shows its delta with a minus sign, while every other stat shows a
                        // plus sign.
                        this.txt_reload.UILabel().text = InfoModelHelper.GetWeaponCurrentLevelColdTime(this.selectedWeapon) + " sec"
                            + "[00cc00]-" + this.selectedWeaponUpgradeData.Item5 + "[-]";
                    }

                    if (this.selectedWeaponUpgradeData.Item6 == 0)
                    {
                        this.txt_cart.UILabel().text = InfoModelHelper.GetWeaponCurrentLevelCart(this.selectedWeapon).ToString();
                    }
                    else
                    {
                        this.txt_cart.UILabel().text = InfoModelHelper.GetWeaponCurrentLevelCart(this.selectedWeapon).ToString()
                            +"[00cc00]+" + this.selectedWeaponUpgradeData.Item6+"[-]";
                    }
                }
                else
                {
                    // Without an available upgrade, every stat shows only its current-level value
                    // with no deltas.
                    this.txt_damage.UILabel().text = InfoModelHelper.GetWeaponCurrentLevelDmg(this.selectedWeapon).ToString();
                    this.txt_crit.UILabel().text = InfoModelHelper.GetWeaponCurrentLevelCri(this.selectedWeapon).ToString() + "%";
                    this.txt_range.UILabel().text = InfoModelHelper.GetWeaponCurrentLevelDistance(this.selectedWeapon).ToString();
                    this.txt_freq.UILabel().text = InfoModelHelper.GetWeaponCurrentLevelFrequency(this.selectedWeapon).ToString();
                    this.txt_reload.UILabel().text = InfoModelHelper.GetWeaponCurrentLevelColdTime(this.selectedWeapon) + " sec";
                    this.txt_cart.UILabel().text = InfoModelHelper.GetWeaponCurrentLevelCart(this.selectedWeapon).ToString();
                }

            }
        }
        else
        {
            // With no selection, both detail panels hide and the tip text names the list that is
            // currently active.
            this.showgun.Hide();
            this.showsupport.Hide();
            this.showtip.Show();
            if (this.isSupport == true)
            {
                this.txttip.UILabel().text = "Select An Support To Begin";
            }
            else
            {
                this.txttip.UILabel().text = "Select An Weapon To Begin";
            }
        }

        // Shows the active list and hides the other one, colouring the active title yellow and the
        // inactive title grey.
        if (isSupport == true)
        {
            // The support page label always uses 2 as the total page count.
            this.txtpage.UILabel().text = (supportPage + 1) + "/2";
            this.supportListView.Show();
            this.weaponListView.Hide();
            this.weaponlisttitlebg.UISprite().color = new Color(72.0f / 255.0f, 72.0f / 255.0f, 72.0f / 255.0f, 1.0f);
            this.supportlisttitlebg.UISprite().color = Color.yellow;

            // Renders the four slots of the current support page. i is the support index and j is
            // the slot. For example, supportPage 1 covers supports 4 to 7 in slots 0 to 3, and
            // indices past the end render an empty slot. Each render is yielded before the next
            // slot begins.
            for (int i = 0 + supportPage * 4, j = 0; i < 0 + supportPage * 4 + 4; i++, j++)
            {
                if (i < this.supports.Count)
                {
                    // A slot is marked selected when the selection's index equals Item2 of that
                    // support's state.
                    yield return UFDispatcher.RunCoroutine(this.supportItems[j].Render(this.supports[i], this.supportState[i], (
                                 selectedItem != null
                                 && selectedItemIndex == supportState[i].Item2)
                                 ));
                }
                else
                {
                    yield return UFDispatcher.RunCoroutine(this.supportItems[j].Render(null, null, false));
                }
            }
        }
        else
        {
            // For example, weaponPage 0 with pageLimited 2 shows "1/3".
            this.txtpage.UILabel().text = (weaponPage + 1) + "/" + (pageLimited + 1);
            this.supportListView.Hide();
            this.weaponListView.Show();
            this.supportlisttitlebg.UISprite().color = new Color(72.0f / 255.0f, 72.0f / 255.0f, 72.0f / 255.0f, 1.0f);
            this.weaponlisttitlebg.UISprite().color = Color.yellow;
            // Same four-slot paging for weapons, except that each position goes through
            // weaponOrder first. Positions within weapons.Count render the weapon itself.
            // Positions past weapons but within weaponOrder render state with no item. Positions
            // past both render an empty slot.
            for (int i = 0 + weaponPage * 4, j = 0; i < 0 + weaponPage * 4 + 4; i++, j++)
            {

                if (i < this.weapons.Count)
                {
                    // Selection is matched against Item3 of the weapon's state, not Item2 as in
                    // the support list.
                    yield return UFDispatcher.RunCoroutine(this.weaponItems[j].Render(this.weapons[this.weaponOrder[i]], this.weaponState[this.weaponOrder[i]],
                              (selectedItem != null
                              && selectedItemIndex == weaponState[this.weaponOrder[i]].Item3))
                                );
                }
                else if (i < this.weaponOrder.Count)
                {
                    yield return UFDispatcher.RunCoroutine(this.weaponItems[j].Render(null, this.weaponState[this.weaponOrder[i]], false));
                }
                else
                {
                    yield return UFDispatcher.RunCoroutine(this.weaponItems[j].Render(null, null, false));
                }
            }
        }
    }

    /// <summary>
    /// Returns the panel assigned in Init; it is null until Init has run.
    /// </summary>
    public override GameObject GetRoot()
    {
        return (root);
    }
}
