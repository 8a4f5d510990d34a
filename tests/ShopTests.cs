/*
 * Tests the menu's shop screens by starting from a veteran save, editing GameContextModel fields
 * directly and then tapping or dragging through game.Do. Veteran fills in the money and the owned
 * guns, whose ids, levels and part counts are comma-separated lists with one entry per gun at the
 * same position. Screens reads the open screens from the first line of a UIRoot dump, Alpha reads
 * a widget's fade, and DragOnto turns two objects' world positions into a drag measured in screen
 * pixels. Some tests build and dispatch UF.UFAction objects by hand instead of tapping the button
 * that would send them.
 */
using System;
using System.Globalization;
using System.Linq;
using Xunit;

/// The weapon, supply, shop, crate and limited offer screens of the menu, played from the program's start.
public class ShopTests
{
    /// A first start past its tutorial, today's bonus claimed, with this money and these guns (level 1, so many parts each).
    static Launch Veteran(int golds, int bucks, string guns = "handgun_01", string parts = "0")
    {
        var game = MenuTests.Veteran();
        var context = game.Static("GameContextModel", "Instance");
        context.golds = golds;
        context.bucks = bucks;
        context.list_own_guns = guns;
        // Each gun gets level 1, one "1" per comma-separated id, so "handgun_01,machinegun_01"
        // gives "1,1"; parts comes from the caller and needs one count per gun, for example "0,3".
        context.list_own_guns_level = string.Join(",", guns.Split(',').Select(g => "1"));
        context.list_own_guns_count = parts;
        return game;
    }

    /// <summary>
    /// The first line of a "show UIRoot" dump is the screens line, such as "screens UI_weapon01
    /// UI_shopupgrade", and Trim drops the carriage return left by splitting on '\n'.
    /// </summary>
    static string Screens(Launch game) { return game.Do("show UIRoot").Split('\n')[0].Trim(); }

    /// <summary>
    /// Reads UIWidget.alpha at the path; the crate tests accept a value strictly between 0.1 and
    /// 0.9 to catch a panel partway through its fade.
    /// </summary>
    static float Alpha(Launch game, string path) { return (float)game.Host.Find(path).GetComponent(game.Type("UIWidget")).alpha; }

    /// Drags a list item with the finger until it lies over the slot.
    internal static void DragOnto(Launch game, string item, string slot)
    {
        // The drag command takes pixels, so both ends are projected through the UI camera and
        // their difference, truncated to int, is the offset: an item at x 120 and a slot at x 400
        // give a drag of 280 to the right.
        var camera = game.Host.Find("UIRoot/Camera").camera;
        var from = camera.WorldToScreenPoint(game.Host.Find(item).transform.position);
        var to = camera.WorldToScreenPoint(game.Host.Find(slot).transform.position);
        game.Do("drag " + item + " " + (int)(to.x - from.x) + " " + (int)(to.y - from.y), "wait 2");
    }

    [Fact]
    public void LoadoutHasTabsPagesAndASelectionAndWhatIsDraggedOntoASlotIsEquipped()
    {
        // Five guns take two pages, so the label reads 1/2 and Machine Gun heads page two; the
        // list is not in the order of list_own_guns.
        var game = Veteran(0, 0, "handgun_01,machinegun_01,shotgun_01,sniper_01,gatling_01", "0,0,0,0,0");
        var context = game.Static("GameContextModel", "Instance");
        var shown = game.Do("tap CombinedMenu/Touch_Gun", "wait 3", "show UIRoot/UI_weapon01");
        Assert.Contains("txtpage \"1/2\"", shown);
        Assert.Contains("weaponListView/1/txtname \"Gatling\"", shown);
        shown = game.Do("tap UI_weapon01/rightmove", "wait 2", "show UIRoot/UI_weapon01");
        Assert.Contains("txtpage \"2/2\"", shown);
        Assert.Contains("weaponListView/0/txtname \"Machine Gun\"", shown);
        shown = game.Do("tap UI_weapon01/leftmove", "wait 2", "tap weaponListView/1", "wait 2", "show UIRoot/UI_weapon01");
        Assert.Contains("showgun/txttype \"TYPE: GATLING\"", shown);
        // Dropping the list's second row, the Gatling, on the second gun box saves hero_gun2_ID at
        // once.
        DragOnto(game, "weaponListView/1", "showman/gunbox02");
        Assert.Equal("gatling_01", (string)context.hero_gun2_ID);
        Assert.Contains("gunbox02/txtgunname02 \"Gatling\"", game.Do("show UIRoot/UI_weapon01"));

        // The support tab fills a second list view, where row 2 is the Sentry Gun, saved as
        // support_03.
        shown = game.Do("tap gunlist/supportlisttitlebg", "wait 2", "show UIRoot/UI_weapon01");
        Assert.Contains("txttip \"Select An Support To Begin\"", shown);
        Assert.Contains("supportListView/2/txtname \"Sentry Gun\"", shown);
        DragOnto(game, "supportListView/2", "showman/supportbox02");
        Assert.Equal("support_03", (string)context.hero_support2_ID);
        Assert.Contains("supportbox02/txtsupportname02 \"Sentry Gun\"", game.Do("show UIRoot/UI_weapon01"));
    }

    [Fact]
    public void SuppliesAreBoughtOneOrTenAtATimeWithGoldsOrBucks()
    {
        // The first support costs 10 golds for one and 80 for ten, so buying both spends 90 of the
        // 100 golds, leaving 10, and its count of 14 means it held 3 before.
        var game = Veteran(100, 150);
        var context = game.Static("GameContextModel", "Instance");
        var shown = game.Do("tap CombinedMenu/Touch_Gun", "wait 3", "tap gunlist/supportlisttitlebg", "wait 2", "tap supportListView/0", "wait 2", "show UIRoot/UI_weapon01");
        Assert.Contains("buysupport/txtmoney \"10\"", shown);
        Assert.Contains("buysupport2/txtmoney2 \"80\"", shown);
        shown = game.Do("tap showsupport/buysupport", "wait 2", "tap showsupport/buysupport2", "wait 2", "show UIRoot/UI_weapon01");
        Assert.Contains("supportbox01/txtsupportcount01 \"x14\"", shown);
        Assert.Contains("UI_weapon01/txtgolds \"10\"", shown);
        // The third support is priced in bucks: a single buy takes 100 of the 150, leaving 50, and
        // its count becomes 2.
        shown = game.Do("tap supportListView/2", "wait 2", "tap showsupport/buysupport", "wait 2", "show UIRoot/UI_weapon01");
        Assert.Contains("supportListView/2/txtcount \"x2\"", shown);
        Assert.Contains("UI_weapon01/txtbucks \"50\"", shown);
        Assert.Equal("14,3,2,1,3", (string)context.list_own_supports_num);
    }

    [Fact]
    public void UpgradeSpendsBucksAndPartsAndWithTooFewPartsOffersTheShop()
    {
        // The machine gun at level 1 with 3 parts needs 2 parts and 100 bucks; upgrading spends
        // both, leaving 1 of the 4 parts that level 3 needs and 50 bucks.
        var game = Veteran(0, 150, "handgun_01,machinegun_01", "0,3");
        var context = game.Static("GameContextModel", "Instance");
        var shown = game.Do("tap CombinedMenu/Touch_Gun", "wait 3", "tap weaponListView/1", "wait 2", "show UIRoot/UI_weapon01");
        Assert.Contains("txtupgrademoney \"100\"", shown);
        Assert.Contains("txtupgradeprogresscount \"3/2\"", shown);
        shown = game.Do("tap showgun/upgrade", "wait 2", "show UIRoot/UI_weapon01");
        Assert.Contains("txtgunlv \"LV.2\"", shown);
        Assert.Contains("txtupgradeprogresscount \"1/4\"", shown);
        Assert.Contains("UI_weapon01/txtbucks \"50\"", shown);
        Assert.Equal("1,2", (string)context.list_own_guns_level);
        Assert.Equal("0,1", (string)context.list_own_guns_count);

        // A second upgrade with 1 of 4 parts charges nothing and opens UI_shopupgrade over the
        // weapon screen, and its go_shop button leaves only the shop open.
        game.Do("tap showgun/upgrade", "wait 2");
        Assert.Equal("screens UI_weapon01 UI_shopupgrade", Screens(game));
        Assert.Equal(50, (int)context.bucks);
        game.Do("tap UI_shopupgrade/go_shop", "wait 2");
        Assert.Equal("screens UI_shop01", Screens(game));

        // An upgrade that reaches a gun already at the top level leaves it there.
        game = Veteran(0, 0, "handgun_01,machinegun_01", "0,3");
        game.Static("GameContextModel", "Instance").list_own_guns_level = "1,5";
        game.Do("tap CombinedMenu/Touch_Gun", "wait 3", "tap weaponListView/1", "wait 2");
        var data = game.Static("StaticDataManager", "Instance");
        // The Weapon row is found through the item's Weapon_ID, so the dispatched action receives
        // an item and weapon that belong together.
        var item = ((System.Collections.Generic.IEnumerable<dynamic>)data.ItemInfo.Data).First(i => (string)i.ID == "machinegun_01");
        var weapon = ((System.Collections.Generic.IEnumerable<dynamic>)data.Weapon.Data).First(w => (string)w.ID == (string)item.Weapon_ID);
        game.New("UF.UFAction", "Action_UpgradeWeapon").AddProp("UpgradeWeapon_item", item).AddProp("UpgradeWeapon_weapon", weapon).Dispatch();
        shown = game.Do("wait 2", "show UIRoot/UI_weapon01");
        // The level stays at 5 and the upgrade price reads MAX.
        Assert.Contains("txtgunlv \"LV.5\"", shown);
        Assert.Contains("txtupgrademoney \"MAX\"", shown);
    }

    [Fact]
    public void CrateRewardsRolledFromRewardInfoAreCreditedAndShownOneByOne()
    {
        // Until the tutorial's crate is opened the first slot holds it: 100 bucks, 10 golds and two machine gun parts.
        var game = Veteran(10, 0);
        var context = game.Static("GameContextModel", "Instance");
        // All of the crate's rewards are credited before the first one is revealed: bucks, golds,
        // the new gun and its two parts already hold their final values while UI_box01 still shows
        // the bucks.
        var shown = game.Do("tap UI_main01/shopbtn", "wait 2", "tap crate1/moneybutton", "wait 5", "show UIRoot/UI_box01");
        Assert.Equal((100, 10), ((int)context.bucks, (int)context.golds));
        Assert.Equal("handgun_01,machinegun_01", (string)context.list_own_guns);
        Assert.Equal("0,2", (string)context.list_own_guns_count);
        Assert.Equal(1, (int)context.st_box_opened);
        Assert.Contains("moneypart/txtmoneyname \"Bucks\"", shown);
        Assert.Contains("moneypart/txtmoneycount \"x100\"", shown);
        Assert.Contains("redpoint/txtpointcount \"2\"", shown);
        Assert.InRange(Alpha(game, "UI_box01/moneypart"), 0.1f, 0.9f);             // each reward's panel fades in
        // Each tap on the background moves on to the next reward, and after the last one the box
        // screen closes back to the shop.
        shown = game.Do("tap UI_box01/_bg", "wait 4", "show UIRoot/UI_box01");
        Assert.Contains("moneypart/txtmoneycount \"x10\"", shown);
        Assert.Contains("moneypart/txtmoneyname \"Golds\"", shown);
        shown = game.Do("tap UI_box01/_bg", "wait 4", "show UIRoot/UI_box01");
        Assert.Contains("gunpart/txtname \"Machine Gun\"", shown);
        Assert.Contains("gunpart/txtcount \"x2\"", shown);
        Assert.Contains("gunpart/txtpartinfo \"2/2\"", shown);
        Assert.InRange(Alpha(game, "UI_box01/gunpart"), 0.1f, 0.9f);
        game.Do("tap UI_box01/_bg", "wait 3");
        Assert.Equal("screens UI_shop01", Screens(game));
    }

    [Fact]
    public void ShopCrateIsUnlockedAndItsCountdownSpedUpWithGolds()
    {
        var game = Veteran(100, 0);
        var context = game.Static("GameContextModel", "Instance");
        context.tut_box = false;
        context.crates_storage_count = "0,1,0";
        var shown = game.Do("tap UI_main01/shopbtn", "wait 2", "tap crate2/statebutton", "wait 2", "show UIRoot/UI_shop01");
        Assert.Contains("crate2/txtstate \"OPEN-NOW\"", shown);
        // Starting the single stored crate of slot two empties its count, sets crate_is_unlocking
        // and begins an 8 hour countdown, which reads 07:59 with any seconds.
        Assert.Matches("crate2/timebox/txttime \"07:59:[0-5][0-9]\"", shown);
        Assert.Contains("crate2/moneybutton/txtmoney \"50\"", shown);
        Assert.Equal("0,0,0", (string)context.crates_storage_count);
        Assert.True((bool)context.crate_is_unlocking);
        // Speeding up at 8 hours costs 50 golds, which leaves 50 of the 100, and opens the crate
        // at once.
        game.Do("tap crate2/moneybutton", "wait 5");
        Assert.Equal("screens UI_box01", Screens(game));
        Assert.Equal(50, (int)context.golds);
        Assert.False((bool)context.crate_is_unlocking);
    }

    [Fact]
    public void ShopCrateOpensFreeOnceItsCountdownEndsAndTellsWhatItHolds()
    {
        var game = Veteran(0, 0);
        var context = game.Static("GameContextModel", "Instance");
        context.tut_box = false;
        context.crates_storage_count = "0,0,1";
        game.Do("tap UI_main01/shopbtn", "wait 2", "tap crate3/statebutton", "wait 2", "key Escape", "wait 2");
        // The finish time is moved one second into the past, written with DateTime's
        // current-culture ToString, and two seconds later the reopened shop shows the crate
        // unlocked.
        context.crate_finish_time = DateTime.Now.AddSeconds(-1).ToString();
        var shown = game.Do("wait 2", "tap UI_main01/shopbtn", "wait 2", "show UIRoot/UI_shop01");
        Assert.Contains("crate3/txtlockstate \"UNLOCKED\"", shown);
        Assert.Contains("crate3/statebutton/txtbuttonstate \"OPEN\"", shown);
        game.Do("tap crate3/statebutton", "wait 5");
        Assert.Equal("screens UI_box01", Screens(game));
        // Opening it is free, so golds stay at 0, and the bucks land in the 150 to 300 range that
        // the crate's info panel then shows.
        Assert.Equal(0, (int)context.golds);
        Assert.InRange((int)context.bucks, 150, 300);
        game.Do("tap UI_box01/_bg", "wait 4", "tap UI_box01/_bg", "wait 4", "tap UI_box01/_bg", "wait 3");
        shown = game.Do("tap crate3/infoicon", "wait 2", "show UIRoot/UI_shopinfo01");
        Assert.Contains("txtbuckscount \"150~300\"", shown);
        Assert.Contains("part2/txtpart2name \"EPIC\"", shown);
        Assert.Contains("part2/txtpart2count \"X2\"", shown);
    }

    [Fact]
    public void EachCrateSlotShowsItsState()
    {
        var game = Veteran(0, 0);
        var context = game.Static("GameContextModel", "Instance");
        context.tut_box = false;
        context.crates_storage_count = "0,2,1";
        context.crates_is_unlocking = "false,true,false";
        context.crate_is_unlocking = true;
        // With 4 hours and 30 seconds left, the timer reads 04:00 plus the seconds remaining, and
        // the speed-up price is 25, half of the 50 charged at 8 hours.
        context.crate_finish_time = DateTime.Now.AddHours(4).AddSeconds(30).ToString();
        var shown = game.Do("tap UI_main01/shopbtn", "wait 2", "show UIRoot/UI_shop01");
        Assert.Contains("crate1/txtlockstate \"LOCKED\"", shown);                   // none stored: bought with golds
        Assert.Contains("crate1/moneybutton/txtmoney \"20\"", shown);
        Assert.DoesNotContain("crate1/statebutton", shown);
        Assert.Matches("crate2/timebox/txttime \"04:00:[0-3][0-9]\"", shown);       // unlocking: speeding up costs the part of the time left
        Assert.Contains("crate2/moneybutton/txtmoney \"25\"", shown);
        Assert.Contains("crate3/txtcratecount \"x1\"", shown);                      // stored, while another one unlocks
        Assert.Contains("crate3/statebutton/txtbuttonstate \"Wait to unlock\"", shown);
        // The waiting crate's button is disabled by turning off its collider.
        Assert.False((bool)game.Host.Find("crate3/statebutton").collider.enabled);

        // Marking slot one open and reopening the shop replaces its gold price with a free OPEN
        // button.
        context.crates_is_open = "true,false,false";
        shown = game.Do("key Escape", "wait 2", "tap UI_main01/shopbtn", "wait 2", "show UIRoot/UI_shop01");
        Assert.Contains("crate1/txtlockstate \"UNLOCKED\"", shown);                 // unlocked: opened free
        Assert.Contains("crate1/statebutton/txtbuttonstate \"OPEN\"", shown);
        Assert.DoesNotContain("crate1/moneybutton", shown);
    }

    [Fact]
    public void WeaponPartsAreBoughtWithBucksAtAPriceThatRisesWithEachBuy()
    {
        var game = Veteran(0, 1000);
        var context = game.Static("GameContextModel", "Instance");
        context.shop_daily_weapon1 = "machinegun_01";
        context.shop_daily_weapon2 = "sniper_01";
        context.shop_daily_weapon3 = "ray_01";
        var shown = game.Do("tap UI_main01/shopbtn", "wait 2", "tap UI_shop01/weaponbtn", "wait 2", "show UIRoot/UI_shop01");
        Assert.Contains("weapon2/txtname \"Sniper Rifle\"", shown);
        // The rare slot, weapon2, starts at 500 bucks; one buy spends 500 of the 1000, raises the
        // next price to 661, counts a buy in the middle entry of weapons_day_buy_count and adds
        // sniper_01 with 1 of 2 parts.
        Assert.Contains("weapon2/moneybutton/txtmoney \"500\"", shown);
        shown = game.Do("tap weapon2/moneybutton", "wait 2", "show UIRoot/UI_shop01");
        Assert.Contains("weapon2/moneybutton/txtmoney \"661\"", shown);
        Assert.Contains("weapon2/prograssbg/txtweaponcount \"1/2\"", shown);
        Assert.Contains("UI_shop01/txtbucks \"500\"", shown);
        Assert.Equal("handgun_01,sniper_01", (string)context.list_own_guns);
        Assert.Equal("0,1,0", (string)context.weapons_day_buy_count);

        shown = game.Do("tap weapon2/infoicon", "wait 2", "show UIRoot/UI_weaponinfo");
        Assert.Contains("txtname \"Sniper Rifle\"", shown);
        Assert.Contains("txtcount \"1/2\"", shown);
        Assert.Contains("txt_damage \"80\"", shown);
        Assert.Contains("txt_cart \"5\"", shown);
        shown = game.Do("tap UI_weaponinfo/close_button", "wait 2", "tap weapons/weaponinfoicon", "wait 2", "show UIRoot/UI_info");
        Assert.Contains("txtcontent \"A new set of weapons comes every 12 hours.", shown);

        // The clock keeps going through a change of the device's language and region.
        game.Do("tap UI_info/close_button");
        var culture = CultureInfo.CurrentCulture;
        // The shop's timer runs for two seconds under ar-SA, whose default calendar is Um Al-Qura,
        // and the finally block puts the culture back even if Do throws, so later tests run under
        // the old culture.
        CultureInfo.CurrentCulture = new CultureInfo("ar-SA");
        try { game.Do("wait 2"); } finally { CultureInfo.CurrentCulture = culture; }
        Assert.False(game.Logged("Exception: "));
        // The change time is written in the sortable "s" pattern under the invariant culture, as
        // yyyy-MM-ddTHH:mm:ss; set one second in the past, the next update resets every slot's buy
        // count to 0.
        context.shop_weapon_change_time = DateTime.Now.AddSeconds(-1).ToString("s", CultureInfo.InvariantCulture);
        game.Do("wait 2");
        Assert.Equal("0,0,0", (string)context.weapons_day_buy_count);
    }

    [Theory]
    [InlineData("3,2,1", "304", "848", "4110")]
    public void WeaponPriceFollowsTheDaysBuysOfItsRank(string buys, string common, string rare, string epic)
    {
        var game = Veteran(0, 0);
        // The counts give one day's buys for the common, rare and epic slots, and each slot is
        // priced from its own count: common after 3 buys costs 304, rare after 2 costs 848 and
        // epic after 1 costs 4110.
        game.Static("GameContextModel", "Instance").weapons_day_buy_count = buys;
        var shown = game.Do("tap UI_main01/shopbtn", "wait 2", "tap UI_shop01/weaponbtn", "wait 2", "show UIRoot/UI_shop01");
        Assert.Contains("weapon1/moneybutton/txtmoney \"" + common + "\"", shown);
        Assert.Contains("weapon2/moneybutton/txtmoney \"" + rare + "\"", shown);
        Assert.Contains("weapon3/moneybutton/txtmoney \"" + epic + "\"", shown);
    }

    [Fact]
    public void LimitedOfferIsBoughtWithGoldsItsCrateOpensAndTheOfferEnds()
    {
        var game = Veteran(150, 0);
        var context = game.Static("GameContextModel", "Instance");
        var shown = game.Do("tap UI_main01/limited", "wait 3", "show UIRoot/UI_limitedtimeoffer01");
        // The offer's countdown starts at about 48 hours, so the label shows 47 or 48 hours, and
        // buying costs 100 golds.
        Assert.Matches("txttime \"Time Limited: \\s*4[78]:[0-5][0-9]:[0-5][0-9]\"", shown);
        Assert.Contains("buy/txtmoney \"100\"", shown);
        game.Do("tap UI_limitedtimeoffer01/buy", "wait 5");
        Assert.Equal("screens UI_box01", Screens(game));
        Assert.Equal(50, (int)context.golds);
        // Buying leaves 50 of the 150 golds, opens a crate worth 300 to 500 bucks and marks the
        // offer finished.
        Assert.InRange((int)context.bucks, 300, 500);
        Assert.True((bool)context.limited_offer_is_finish);
        shown = game.Do("tap UI_box01/_bg", "wait 4", "tap UI_box01/_bg", "wait 4", "tap UI_box01/_bg", "wait 3", "show UIRoot");
        // After the three reward taps UI_main01 is the only screen listed, and its txtlimited
        // entry is gone.
        Assert.Contains("screens UI_main01\n", shown.Replace("\r", ""));
        Assert.DoesNotContain("txtlimited", shown);
    }

    [Fact]
    public void LimitedOfferEndsWhenItsTimeRunsOut()
    {
        var game = Veteran(0, 0);
        var context = game.Static("GameContextModel", "Instance");
        Assert.Contains("txtlimited", game.Do("show UIRoot/UI_main01"));
        // Setting the finish time one second back ends the running offer on an update within the
        // two second wait.
        context.limited_offer_finish_time = DateTime.Now.AddSeconds(-1).ToString();
        var shown = game.Do("wait 2", "show UIRoot/UI_main01");
        Assert.True((bool)context.limited_offer_is_finish);
        Assert.DoesNotContain("txtlimited", shown);
    }

    [Theory]
    [InlineData(9, 500, "cratebtn", "crate1/moneybutton", "Golds")]
    [InlineData(500, 199, "weaponbtn", "weapon1/moneybutton", "Bucks")]
    public void ShortOfMoneyTheCashDialogOfThatCurrencyOpensAndNothingIsCharged(int golds, int bucks, string tab, string button, string currency)
    {
        var game = Veteran(golds, bucks);
        var context = game.Static("GameContextModel", "Instance");
        // Each case holds too little of the currency the tapped item costs, 9 golds against a
        // crate priced at 20 golds or 199 bucks against a weapon priced in bucks, and plenty of
        // the other currency.
        var shown = game.Do("tap UI_main01/shopbtn", "wait 2", "tap UI_shop01/" + tab, "wait 2", "tap " + button, "wait 2", "show UIRoot");
        Assert.Contains("screens UI_cash01 UI_shop01\n", shown.Replace("\r", ""));
        Assert.Contains("UI_cash01/txttitle \"" + currency + "\"", shown);
        Assert.Equal(1f, (float)game.Static("UnityEngine.Time", "timeScale"));             // this cash dialog keeps time running
        // Neither balance changes when the cash dialog opens.
        Assert.Equal((golds, bucks), ((int)context.golds, (int)context.bucks));
    }

    /// Each action MoneyCheck guards, dispatched on the weapon screen as a button does (each reads its own props of these), with
    /// as many golds as bucks: what it charged in the currency of its price (never the other one) and the cash dialog it opened instead.
    [Theory]
    [InlineData("Action_ShopBuyToOpen", "Crate_03", 0, "golds", 120, "120")]         // a crate bought to open: its price in golds
    public void MoneyCheckChargesThePriceInItsCurrencyOrOpensThatCashDialog(string type, string id, int amount, string currency, int have, string charged)
    {
        // With equal amounts of both currencies, whichever balance drops shows the price's
        // currency, and the other balance must not fall below have.
        var game = Veteran(have, have);
        var context = game.Static("GameContextModel", "Instance");
        dynamic item = null;
        // The ItemInfo rows are scanned in full, so if no ID matches, item stays null.
        foreach (var row in game.Static("StaticDataManager", "Instance").ItemInfo.Data) if (row.ID == id) item = row;
        game.Do("tap CombinedMenu/Touch_Gun", "wait 3");
        game.New("UF.UFAction", type).AddProp("BuySupport_Item", item).AddProp("BuySupport_Num", amount)
            .AddProp("BuyWeapon", item).AddProp("BuyWeapon_price", amount).AddProp("ShopItem", item).AddProp("price", amount).Dispatch();
        game.Do("wait 2");
        int golds = context.golds, bucks = context.bucks;
        Assert.True((currency == "golds" ? bucks : golds) >= have);
        var title = game.Host.Find("UIRoot/UI_cash01/txttitle");
        // The checked string joins the amount charged with the cash dialog's title when one
        // opened: charging 120 with no dialog gives "120", and a dialog adds a space and its
        // title.
        Assert.Equal(charged, have - (currency == "golds" ? golds : bucks) + (title == null ? "" : " " + title.GetComponent(game.Type("UILabel")).text));
    }
}
