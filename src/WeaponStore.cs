/*
 * Keeps the state behind a weapon and support equipment screen: the owned weapons and all support
 * items, the two gun slots and two support slots, the current selection, the item being dragged
 * and the page numbers. Execute dispatches on action type strings; most cases change fields and
 * then yield EmitChange. UpdateWeapons and UpdateSupports rebuild per-cell state lists from
 * comma-separated strings on GameContextModel.Instance and compare against the equipped items and
 * indices, so those must be set before either is called. Selection, upgrade, purchase and drop
 * actions share selectedItem and selectedItemIndex, and several write results back to
 * GameContextModel strings such as list_new_guns, hero gun and support IDs, and the level and
 * count lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Store built on UFStore with itself as the type argument; state is held in the [Binding]-marked
/// fields below, and GetInitState supplies no initial entries.
/// </summary>
public class WeaponStore : UFStore<WeaponStore>
{
    

    /// <summary>
    /// True while the support list is active; set by the support tab, support selection and support
    /// drag, and it decides which page counter the page actions move.
    /// </summary>
    [Binding]
    public bool isSupport = false;
    /// <summary>
    /// Owned weapons, resolved from list_own_guns by ID; position i here is the index used by
    /// weaponState cells, the equipped indices and the per-weapon level, count and new-flag
    /// strings.
    /// </summary>
    [Binding]
    List<ItemInfoModel> weapons;
    /// <summary>
    /// Every ItemInfo entry whose type is "support", in data order; position i matches entry i of
    /// list_own_supports_num.
    /// </summary>
    [Binding]
    List<ItemInfoModel> supports;
    /// <summary>
    /// The weapon or support currently selected; set by select and start-drag actions and cleared
    /// by the reset and tab actions.
    /// </summary>
    [Binding]
    ItemInfoModel selectedItem;
    /// <summary>
    /// Position of selectedItem in weapons or supports; it indexes list_new_guns, the weapon level
    /// and count lists, and the support count list.
    /// </summary>
    [Binding]
    int selectedItemIndex = 0;
    [Binding]
    int selectedWeaponLevel;
    [Binding]
    int selectedWeaponCount;
    [Binding]
    int selectedWeaponUpgradeCount;
    /// <summary>
    /// Next level minus current level for damage, crit, distance, frequency, cooldown and cart;
    /// cooldown is the absolute difference rounded to one decimal, so 1.25 to 1.0 gives 0.25, which
    /// Math.Round's default to-even rule turns into 0.2. Only rebuilt when the parts suffice and
    /// the level is not max; otherwise it keeps its last value.
    /// </summary>
    [Binding]
    Tuple<int, float, float, float, float, int> selectedWeaponUpgradeData;
    [Binding]
    int selectedWeaponUpgradePrice;
    /// <summary>
    /// True when the level equals the number of entries in the weapon's dmg_list, e.g. level 5 with
    /// five damage entries.
    /// </summary>
    [Binding]
    bool selectedWeaponLevelIsMax;
    /// <summary>
    /// Row of the Weapon table matched through selectedItem.Weapon_ID; also looked up for support
    /// items.
    /// </summary>
    [Binding]
    WeaponInfoModel selectedWeapon;
    /// <summary>
    /// False only when the selected item sits in one of the equipped slots for its kind; start-drag
    /// actions set it true and a successful drop sets it false.
    /// </summary>
    [Binding]
    bool selectedItemIsUnequiped = false;

    /// <summary>
    /// Weapon page, kept between 0 and pageLimited by the page actions.
    /// </summary>
    [Binding]
    int weaponPage = 0;
    /// <summary>
    /// Support page, kept between 0 and 1 by the page actions.
    /// </summary>
    [Binding]
    int supportPage = 0;
    /// <summary>
    /// Item picked up by a start-drag action; a cancel-drag action copies it into a slot if it was
    /// dropped near one, then clears it.
    /// </summary>
    [Binding]
    ItemInfoModel dragedItem;
    /// <summary>
    /// Index of dragedItem in its list; reset to 0 after each cancel-drag action.
    /// </summary>
    [Binding]
    int dragedItemIndex;
    /// <summary>
    /// True while the support detail box is shown; support select and drag set it, weapon select
    /// and drag clear it.
    /// </summary>
    [Binding]
    bool isShowSupportBox = false;

    /// <summary>
    /// The four equipped items: one handgun slot, one other gun slot and two support slots, loaded
    /// from the hero IDs on entering the view and replaced by drops.
    /// </summary>
    [Binding]
    ItemInfoModel equipedHandgunItem;
    [Binding]
    ItemInfoModel equipedOtherGunItem01;
    [Binding]
    ItemInfoModel equipedSupportItem01;
    [Binding]
    ItemInfoModel equipedSupportItem02;

    /// <summary>
    /// Slot indices start at -1 and are set to 0 when the matching gun ID is empty; UpdateWeapons
    /// and UpdateSupports only trust an index when its item is non-null, so these placeholders mark
    /// nothing.
    /// </summary>
    [Binding]
    int equipedHandgunItemIndex = -1;
    [Binding]
    int equipedOtherGunItemIndex01 = -1;
    [Binding]
    int equipedSupportItemIndex01 = -1;
    [Binding]
    int equipedSupportItemIndex02 = -1;

    /// <summary>
    /// ItemInfo entry whose ID equals the selected support's buy_price_type.
    /// </summary>
    [Binding]
    ItemInfoModel supportPriceType;

    /// <summary>
    /// One tuple per weapon grid cell: equipped, 2 for a filled cell or 1 for an empty one, cell
    /// index, new flag, level, and whether the owned parts reach a non-zero level-up part count.
    /// </summary>
    [Binding]
    List<Tuple<bool, int, int, bool, int, bool>> weaponState = new List<Tuple<bool, int, int, bool, int, bool>>();

    /// <summary>
    /// One tuple per support: equipped, index into supports, owned count.
    /// </summary>
    [Binding]
    List<Tuple<bool, int, int>> supportState = new List<Tuple<bool, int, int>>();

    /// <summary>
    /// Display order of weapon cell indices: new weapons, then equipped, then the rest, each group
    /// by descending rank, then the empty cells.
    /// </summary>
    [Binding]
    List<int> weaponOrder = new List<int>();

    /// <summary>
    /// Starts at 31 but UpdateWeapons overwrites it with the grid cell count before use.
    /// </summary>
    int limit = 3 * 12 - 5;

    /// <summary>
    /// Highest weapon page, weapons.Count / 4 with integer division; e.g. 6 weapons give 1, so
    /// pages 0 and 1.
    /// </summary>
    [Binding]
    int pageLimited = 1;

    /// <summary>
    /// Scratch buckets refilled by every UpdateWeapons call; they feed weaponOrder only when
    /// isOrder is true.
    /// </summary>
    List<int> news = new List<int>();
    List<int> equipeds = new List<int>();
    List<int> unequipeds = new List<int>();
    List<int> emptys = new List<int>();

    /// <summary>
    /// Rebuilds weapons and weaponState; with isOrder false it leaves weaponOrder as it was, so
    /// cells keep their displayed place while their flags refresh.
    /// </summary>
    void UpdateWeapons(bool isOrder = true)
    {
        if (isOrder)
        {
            weaponOrder.Clear();
        }
        List<string> weaponIds = StringHelper.GetSplitList(GameContextModel.Instance.list_own_guns);
        // Each owned ID is resolved with First, which throws InvalidOperationException when no
        // ItemInfo entry has that ID; a repeated ID yields a repeated weapon.
        weapons = weaponIds.Select(e => StaticDataManager.Instance.ItemInfo.Data.Where(x => x.ID == e).First()).ToList();

        weaponState.Clear();
        // New guns are stored as weapon indices, matched against i.ToString().
        List<string> newList = StringHelper.GetSplitList(GameContextModel.Instance.list_new_guns);
        news.Clear();
        equipeds.Clear();
        unequipeds.Clear();
        emptys.Clear();
        // Rounds the count down to a multiple of four and adds a row: 6 weapons give 8 cells (two
        // empty), 8 weapons give 12 cells, so a full extra empty row.
        limit = weapons.Count / 4 * 4 + 4;
        pageLimited = weapons.Count / 4;
        for (int i = 0; i < limit; i ++)
        {
            if (i < weapons.Count)
            {
                bool isEquiped = false;
                // A slot counts only when its item is set and its index matches this cell; an
                // index of -1 from IndexOf matches no cell.
                if (equipedHandgunItem != null && i == equipedHandgunItemIndex)
                {
                    isEquiped = true;
                }
                if (equipedOtherGunItem01 != null && i == equipedOtherGunItemIndex01)
                {
                    isEquiped = true;
                }
                bool isNew = newList.Contains(i.ToString());
                // Each weapon lands in one bucket, and the new flag outranks equipped.
                if (isNew)
                {
                    news.Add(i);
                }
                else if (isEquiped)
                {
                    equipeds.Add(i);
                }
                else
                {
                    unequipeds.Add(i);
                }
                // The last flag is true only when the weapon's part count reaches its level-up
                // part count and that count is not 0, so a weapon needing 0 parts is never
                // flagged.
                weaponState.Add(new Tuple<bool, int, int, bool, int, bool>(isEquiped, 2, i, isNew, InfoModelHelper.GetWeaponLevel(weapons[i]), InfoModelHelper.GetWeaponCount(weapons[i]) >= InfoModelHelper.GetWeaponCurrentLevelUpPartCount(weapons[i]) && InfoModelHelper.GetWeaponCurrentLevelUpPartCount(weapons[i]) != 0));
            }
            else
            {
                emptys.Add(i);
                // Padding cell with no weapon: type 1, level 0, no flags.
                weaponState.Add(new Tuple<bool, int, int, bool, int, bool>(false, 1, i, false, 0, false));
            }
        }
        // OrderByDescending is stable, so weapons of equal rank keep their index order inside each
        // group.
        if (isOrder)
        {
            news = news.OrderByDescending(e => weapons[e].rank).ToList();
            equipeds = equipeds.OrderByDescending(e => weapons[e].rank).ToList();
            unequipeds = unequipeds.OrderByDescending(e => weapons[e].rank).ToList();
            weaponOrder.AddRange(news);
            weaponOrder.AddRange(equipeds);
            weaponOrder.AddRange(unequipeds);
            weaponOrder.AddRange(emptys);
        }
    }

    /// <summary>
    /// Rebuilds supports from static data and supportState from list_own_supports_num; int.Parse
    /// throws FormatException on a non-numeric entry, and supportCounts[i] throws when the string
    /// holds fewer counts than there are supports.
    /// </summary>
    void UpdateSupports()
    {
        supportState.Clear();

        supports = StaticDataManager.Instance.ItemInfo.Data.Where(e => e.type == "support").ToList();

        List<int> supportCounts = GameContextModel.Instance.list_own_supports_num.Split(new char[]{ ','}, StringSplitOptions.RemoveEmptyEntries).Select(e => int.Parse(e)).ToList<int>();
        for (int i = 0; i < supports.Count; i ++)
        {
            bool isEquiped = false;
            if (equipedSupportItem01 != null && i == equipedSupportItemIndex01)
            {
                isEquiped = true;
            }
            if (equipedSupportItem02 != null && i == equipedSupportItemIndex02)
            {
                isEquiped = true;
            }
            supportState.Add(new Tuple<bool, int, int>(isEquiped, i, supportCounts[i]));
        }
    }

    /// <summary>
    /// Coroutine handling one action; cases that change visible state yield EmitChange, and every
    /// path ends by yielding 0, so an unknown type only yields 0.
    /// </summary>
    public override IEnumerator Execute(UFAction action)
    {
        switch (action.Type)
        {
            // Resets selection, both pages, tab, support box and drag without emitting a change.
            case "Action_WeaponStateClear":
                {
                    selectedItem = null;
                    weaponPage = 0;
                    supportPage = 0;
                    isSupport = false;
                    isShowSupportBox = false;
                    dragedItem = null;
                }
                break;
            // Clears the selection and weapon page only, without emitting a change.
            case "Action_KeepWeapon":
                {
                    selectedItem = null;
                    weaponPage = 0;
                }
                break;
            // Entry into the weapon view: reloads both lists, resolves the equipped items from the
            // hero IDs, refreshes the selected weapon's figures, and only then rebuilds the cell
            // states, because UpdateWeapons and UpdateSupports read the equipped fields set here.
            case "Action_HandleViewInside_UI_weapon01":
                {
                    AndroidJavaManager.CloseFeatureView();
                    dragedItem = null;
                    List<string> weaponIds = GameContextModel.Instance.list_own_guns.Split(new char[]{ ','}, StringSplitOptions.RemoveEmptyEntries).ToList();

                    weapons = weaponIds.Select(e => StaticDataManager.Instance.ItemInfo.Data.Where(x => x.ID == e).First()).ToList();

                    supports = StaticDataManager.Instance.ItemInfo.Data.Where(e => e.type == "support").ToList();

                    // An empty gun ID leaves the slot empty with index 0; a set ID whose item is
                    // not owned gets index -1 from IndexOf.
                    if (string.IsNullOrEmpty(GameContextModel.Instance.hero_gun1_ID))
                    {
                        equipedHandgunItem = null;
                        equipedHandgunItemIndex = 0;
                    }
                    else 
                    {
                        equipedHandgunItem = StaticDataManager.Instance.ItemInfo.Data.Where(e => e.ID == GameContextModel.Instance.hero_gun1_ID).First();
                        equipedHandgunItemIndex = weapons.IndexOf(equipedHandgunItem);
                    }
                    if (string.IsNullOrEmpty(GameContextModel.Instance.hero_gun2_ID))
                    {
                        equipedOtherGunItem01 = null;
                        equipedOtherGunItemIndex01 = 0;
                    }
                    else
                    {
                        equipedOtherGunItem01 = StaticDataManager.Instance.ItemInfo.Data.Where(e => e.ID == GameContextModel.Instance.hero_gun2_ID).First();
                        equipedOtherGunItemIndex01 = weapons.IndexOf(equipedOtherGunItem01);
                    }
                    // Support IDs are not checked for empty; First throws
                    // InvalidOperationException if no ItemInfo entry matches.
                    equipedSupportItem01 = StaticDataManager.Instance.ItemInfo.Data.Where(e => e.ID == GameContextModel.Instance.hero_support1_ID).First();
                    equipedSupportItemIndex01 = supports.IndexOf(equipedSupportItem01);
                    equipedSupportItem02 = StaticDataManager.Instance.ItemInfo.Data.Where(e => e.ID == GameContextModel.Instance.hero_support2_ID).First();
                    equipedSupportItemIndex02 = supports.IndexOf(equipedSupportItem02);
                    // Re-derives the figures of a selected weapon, relying on selectedWeapon from
                    // the earlier select or drag action.
                    if (selectedItem != null && selectedItem.type == "weapon" && selectedWeapon != null)
                    {
                        selectedWeaponLevel = InfoModelHelper.GetWeaponLevel(selectedItem);
                        selectedWeaponLevelIsMax = selectedWeaponLevel == StringHelper.GetSplitList(selectedWeapon.dmg_list).Count;
                        selectedWeaponUpgradePrice = InfoModelHelper.GetWeaponCurrentLevelUpPrice(selectedItem);
                        selectedWeaponCount = InfoModelHelper.GetWeaponCount(selectedItem);
                        selectedWeaponUpgradeCount = InfoModelHelper.GetWeaponCurrentLevelUpPartCount(selectedItem);
                        // Upgrade deltas are rebuilt only when an upgrade is possible, since level
                        // + 1 lies past the last level at max.
                        if (selectedWeaponCount >= selectedWeaponUpgradeCount && !selectedWeaponLevelIsMax)
                        {
                            selectedWeaponUpgradeData = new Tuple<int, float, float, float, float, int>(
                                InfoModelHelper.GetWeaponDmgByLevel(selectedItem, selectedWeaponLevel + 1) - InfoModelHelper.GetWeaponDmgByLevel(selectedItem, selectedWeaponLevel),
                                InfoModelHelper.GetWeaponCriByLevel(selectedItem, selectedWeaponLevel + 1) - InfoModelHelper.GetWeaponCriByLevel(selectedItem, selectedWeaponLevel),
                                InfoModelHelper.GetWeaponDistanceByLevel(selectedItem, selectedWeaponLevel + 1) - InfoModelHelper.GetWeaponDistanceByLevel(selectedItem, selectedWeaponLevel),
                                InfoModelHelper.GetWeaponFrequencyByLevel(selectedItem, selectedWeaponLevel + 1) - InfoModelHelper.GetWeaponFrequencyByLevel(selectedItem, selectedWeaponLevel), 
                                (float)Math.Round(Mathf.Abs(InfoModelHelper.GetWeaponColdTimeByLevel(selectedItem, selectedWeaponLevel + 1) - InfoModelHelper.GetWeaponColdTimeByLevel(selectedItem, selectedWeaponLevel)), 1),
                                InfoModelHelper.GetWeaponCartByLevel(selectedItem, selectedWeaponLevel + 1) - InfoModelHelper.GetWeaponCartByLevel(selectedItem, selectedWeaponLevel)
                            );
                        }
                    }

                    UpdateWeapons();
                    UpdateSupports();

                    // total_power is the sum of both guns' current damage and is left unchanged
                    // unless both gun slots are filled.
                    if (equipedHandgunItem != null && equipedOtherGunItem01 != null)
                    {
                        GameContextModel.Instance.total_power = InfoModelHelper.GetWeaponCurrentLevelDmg(equipedHandgunItem) + InfoModelHelper.GetWeaponCurrentLevelDmg(equipedOtherGunItem01);
                    }

                    
                    yield return EmitChange();
                }
                break;
            // Only re-emits the current state.
            case "Action_WeaponShowOther":
                {
                    yield return EmitChange();
                }
                break;
            // Switches to the weapon tab and clears selection, drag, support box and both pages.
            case "Action_WeaponShowBottomWeapon":
                {
                    isSupport = false;
                    selectedItem = null;
                    
                    dragedItem = null;
                    isShowSupportBox = false;
                    supportPage = 0;
                    weaponPage = 0;
                    yield return EmitChange();
                }
                break;
            // Same reset as the weapon tab but with isSupport set.
            case "Action_WeaponShowBottomSupport":
                {
                    isSupport = true;
                    selectedItem = null;
                    
                    dragedItem = null;
                    isShowSupportBox = false;
                    supportPage = 0;
                    weaponPage = 0;
                    yield return EmitChange();
                }
                break;
            // Needs both the item and its index in Props; if either is missing nothing changes and
            // nothing is emitted.
            case "Action_SelectWeapon":
                if (action.Props.ContainsKey("SelectWeapon"))
                {
                    if (action.Props.ContainsKey("SelectWeaponIndex"))
                    {
                        selectedItem = action.Props["SelectWeapon"] as ItemInfoModel;
                        // Unboxing cast; throws InvalidCastException unless the value is a boxed
                        // int.
                        selectedItemIndex = (int)action.Props["SelectWeaponIndex"];
                        selectedWeapon = StaticDataManager.Instance.Weapon.Data.Where(e=>e.ID == selectedItem.Weapon_ID).First();
                        selectedWeaponLevel = InfoModelHelper.GetWeaponLevel(selectedItem);
                        selectedWeaponLevelIsMax = selectedWeaponLevel == StringHelper.GetSplitList(selectedWeapon.dmg_list).Count;
                        selectedWeaponUpgradePrice = InfoModelHelper.GetWeaponCurrentLevelUpPrice(selectedItem);
                        selectedWeaponCount = InfoModelHelper.GetWeaponCount(selectedItem);
                        selectedWeaponUpgradeCount = InfoModelHelper.GetWeaponCurrentLevelUpPartCount(selectedItem);
                        // Same condition as on view entry: deltas only when the parts suffice and
                        // the level is below max.
                        if (selectedWeaponCount >= selectedWeaponUpgradeCount && !selectedWeaponLevelIsMax)
                        {
                            selectedWeaponUpgradeData = new Tuple<int, float, float, float, float, int>(
                                InfoModelHelper.GetWeaponDmgByLevel(selectedItem, selectedWeaponLevel + 1) - InfoModelHelper.GetWeaponDmgByLevel(selectedItem, selectedWeaponLevel),
                                InfoModelHelper.GetWeaponCriByLevel(selectedItem, selectedWeaponLevel + 1) - InfoModelHelper.GetWeaponCriByLevel(selectedItem, selectedWeaponLevel),
                                InfoModelHelper.GetWeaponDistanceByLevel(selectedItem, selectedWeaponLevel + 1) - InfoModelHelper.GetWeaponDistanceByLevel(selectedItem, selectedWeaponLevel),
                                InfoModelHelper.GetWeaponFrequencyByLevel(selectedItem, selectedWeaponLevel + 1) - InfoModelHelper.GetWeaponFrequencyByLevel(selectedItem, selectedWeaponLevel), 
                                (float)Math.Round(Mathf.Abs(InfoModelHelper.GetWeaponColdTimeByLevel(selectedItem, selectedWeaponLevel + 1) - InfoModelHelper.GetWeaponColdTimeByLevel(selectedItem, selectedWeaponLevel)), 1),
                                InfoModelHelper.GetWeaponCartByLevel(selectedItem, selectedWeaponLevel + 1) - InfoModelHelper.GetWeaponCartByLevel(selectedItem, selectedWeaponLevel)
                            );
                        }

                        // Selecting a new weapon drops its index from list_new_guns and rebuilds
                        // states without reordering, so the cell loses its new flag but keeps its
                        // place.
                        List<string> newGuns = GameContextModel.Instance.list_new_guns.Split(new char[]{ ','}, StringSplitOptions.RemoveEmptyEntries).ToList();
                        if (newGuns.Contains(selectedItemIndex.ToString()))
                        {
                            newGuns.Remove(selectedItemIndex.ToString());
                            GameContextModel.Instance.list_new_guns = string.Join(",", newGuns.ToArray());
                            UpdateWeapons(false);
                        }

                        isShowSupportBox = false;
                        isSupport = false;
                        // Equipped only when both the item reference and its index match one gun
                        // slot, so the same item at another index counts as unequipped.
                        if ((selectedItem == equipedHandgunItem && selectedItemIndex == equipedHandgunItemIndex) || (selectedItem == equipedOtherGunItem01 && selectedItemIndex == equipedOtherGunItemIndex01))
                        {
                            selectedItemIsUnequiped = false;
                        }
                        else
                        {
                            selectedItemIsUnequiped = true;
                        }

                        yield return EmitChange();
                    }
                }
                break;
            // Support counterpart of weapon selection; it opens the support box instead of
            // computing upgrade figures.
            case "Action_SelectSuppport":
                if (action.Props.ContainsKey("SelectSuppport"))
                {
                    if (action.Props.ContainsKey("SelectSuppportIndex"))
                    {
                        selectedItem = action.Props["SelectSuppport"] as ItemInfoModel;

                        selectedItemIndex = (int)action.Props["SelectSuppportIndex"];

                        // First throws InvalidOperationException if the support's Weapon_ID has no
                        // Weapon row.
                        selectedWeapon = StaticDataManager.Instance.Weapon.Data.Where(e => e.ID == selectedItem.Weapon_ID).First();
                        supportPriceType = StaticDataManager.Instance.ItemInfo.Data.Where(e => e.ID == selectedItem.buy_price_type).First();
                        
                        isShowSupportBox = true;
                        isSupport = true;

                        // Same reference-and-index test as for weapons, against the two support
                        // slots.
                        if ((selectedItem == equipedSupportItem01 && selectedItemIndex == equipedSupportItemIndex01) || (selectedItem == equipedSupportItem02 && selectedItemIndex == equipedSupportItemIndex02))
                        {
                            selectedItemIsUnequiped = false;
                        }
                        else
                        {
                            selectedItemIsUnequiped = true;
                        }

                        yield return EmitChange();
                    }
                }
                break;
            // Moves the active list's page back one, stopping at 0.
            case "Action_WeaponChangePageLeft":
                {
                    if (isSupport)
                    {
                        supportPage --;
                        if (supportPage < 0)
                        {
                            supportPage = 0;
                        }
                    }
                    else
                    {
                        weaponPage --;
                        if (weaponPage < 0)
                        {
                            weaponPage = 0;
                        }
                    }
                    
                    
                    yield return EmitChange();
                }
                break;
            // Moves the active list's page forward, stopping at 1 for supports and at pageLimited
            // for weapons.
            case "Action_WeaponChangePageRight":
                {
                    if (isSupport)
                    {
                        supportPage ++;
                        if (supportPage > 1)
                        {
                            supportPage = 1;
                        }
                    }
                    else
                    {
                        weaponPage ++;
                        if (weaponPage > pageLimited)
                        {
                            weaponPage = pageLimited;
                        }
                    }
                    
                    yield return EmitChange();
                }
                break;
            // Starting a weapon drag also selects the weapon and computes its figures, as
            // Action_SelectWeapon does.
            case "Action_StartDragWeaponItem":
                if (action.Props.ContainsKey("DragedItem"))
                {
                    if (action.Props.ContainsKey("DragedItemIndex"))
                    {
                        
                        dragedItem = action.Props["DragedItem"] as ItemInfoModel;
                        dragedItemIndex = (int)action.Props["DragedItemIndex"];
                        selectedItem = dragedItem;
                        selectedItemIndex = dragedItemIndex;

                        selectedWeapon = StaticDataManager.Instance.Weapon.Data.Where(e=>e.ID == selectedItem.Weapon_ID).First();
                        selectedWeaponLevel = InfoModelHelper.GetWeaponLevel(selectedItem);
                        selectedWeaponLevelIsMax = selectedWeaponLevel == StringHelper.GetSplitList(selectedWeapon.dmg_list).Count;
                        selectedWeaponUpgradePrice = InfoModelHelper.GetWeaponCurrentLevelUpPrice(selectedItem);
                        selectedWeaponCount = InfoModelHelper.GetWeaponCount(selectedItem);
                        selectedWeaponUpgradeCount = InfoModelHelper.GetWeaponCurrentLevelUpPartCount(selectedItem);
                        if (selectedWeaponCount >= selectedWeaponUpgradeCount && !selectedWeaponLevelIsMax)
                        {
                            selectedWeaponUpgradeData = new Tuple<int, float, float, float, float, int>(
                                InfoModelHelper.GetWeaponDmgByLevel(selectedItem, selectedWeaponLevel + 1) - InfoModelHelper.GetWeaponDmgByLevel(selectedItem, selectedWeaponLevel),
                                InfoModelHelper.GetWeaponCriByLevel(selectedItem, selectedWeaponLevel + 1) - InfoModelHelper.GetWeaponCriByLevel(selectedItem, selectedWeaponLevel),
                                InfoModelHelper.GetWeaponDistanceByLevel(selectedItem, selectedWeaponLevel + 1) - InfoModelHelper.GetWeaponDistanceByLevel(selectedItem, selectedWeaponLevel),
                                InfoModelHelper.GetWeaponFrequencyByLevel(selectedItem, selectedWeaponLevel + 1) - InfoModelHelper.GetWeaponFrequencyByLevel(selectedItem, selectedWeaponLevel), 
                                (float)Math.Round(Mathf.Abs(InfoModelHelper.GetWeaponColdTimeByLevel(selectedItem, selectedWeaponLevel + 1) - InfoModelHelper.GetWeaponColdTimeByLevel(selectedItem, selectedWeaponLevel)), 1),
                                InfoModelHelper.GetWeaponCartByLevel(selectedItem, selectedWeaponLevel + 1) - InfoModelHelper.GetWeaponCartByLevel(selectedItem, selectedWeaponLevel)
                            );
                        }

                        isShowSupportBox = false;
                        // Marked unequipped at pick-up even if it came from a slot; a successful
                        // drop sets it back to false.
                        selectedItemIsUnequiped = true;

                        // Dragging a new weapon clears its new flag the same way selecting it
                        // does.
                        List<string> newGuns = GameContextModel.Instance.list_new_guns.Split(new char[]{ ','}, StringSplitOptions.RemoveEmptyEntries).ToList();
                        if (newGuns.Contains(selectedItemIndex.ToString()))
                        {
                            newGuns.Remove(selectedItemIndex.ToString());
                            GameContextModel.Instance.list_new_guns = string.Join(",", newGuns.ToArray());
                            UpdateWeapons(false);
                        }

                        yield return EmitChange();
                    }
                }
                break;
            // A drop lands in a gun slot when the dragged object is within 0.5 of that slot's
            // tagged box in world position; when both are that close the nearer one wins and a tie
            // goes to the handgun, e.g. other 0.3 and handgun 0.2 equips the handgun. The slot's
            // previous item is replaced.
            case "Action_CancelDragWeaponItem":
                if (UIDragDropRoot.DragingItem)
                {
                    GameObject otherGunBox01 = GameObject.FindGameObjectWithTag("OtherGunBox1");
                    GameObject handGunBox = GameObject.FindGameObjectWithTag("HandgunBox");
                    float otherGunBoxDistance = (otherGunBox01.transform.position - UIDragDropRoot.DragingItem.transform.position).magnitude;
                    float handGunBoxDistance = (handGunBox.transform.position - UIDragDropRoot.DragingItem.transform.position).magnitude;
                    if (otherGunBoxDistance < 0.5f && handGunBoxDistance < 0.5f)
                    {
                        if (otherGunBoxDistance < handGunBoxDistance)
                        {
                            equipedOtherGunItem01 = dragedItem;
                            equipedOtherGunItemIndex01 = dragedItemIndex;
                            GameContextModel.Instance.hero_gun2_ID = equipedOtherGunItem01.ID;
                            selectedItemIsUnequiped = false;
                            // A successful drop also clears current_gun.
                            GameContextModel.Instance.current_gun = string.Empty;
                        }
                        else
                        {
                            equipedHandgunItem = dragedItem;
                            equipedHandgunItemIndex = dragedItemIndex;
                            GameContextModel.Instance.hero_gun1_ID = equipedHandgunItem.ID;
                            selectedItemIsUnequiped = false;
                            GameContextModel.Instance.current_gun = string.Empty;
                        }
                    }
                    else if (otherGunBoxDistance < 0.5f)
                    {
                        equipedOtherGunItem01 = dragedItem;
                        equipedOtherGunItemIndex01 = dragedItemIndex;
                        GameContextModel.Instance.hero_gun2_ID = equipedOtherGunItem01.ID;
                        selectedItemIsUnequiped = false;
                        GameContextModel.Instance.current_gun = string.Empty;
                    }
                    else if (handGunBoxDistance < 0.5f)
                    {
                        equipedHandgunItem = dragedItem;
                        equipedHandgunItemIndex = dragedItemIndex;
                        GameContextModel.Instance.hero_gun1_ID = equipedHandgunItem.ID;
                        selectedItemIsUnequiped = false;
                        GameContextModel.Instance.current_gun = string.Empty;
                    }
                }
                
                // Drag state is cleared and equipped flags rebuilt whether or not the drop hit a
                // slot.
                dragedItem = null;
                dragedItemIndex = 0;
                
                isShowSupportBox = false;
                UpdateWeapons(false);
                yield return EmitChange();
                break;
            // Starting a support drag selects the support and opens the support box.
            case "Action_StartDragSupportItem":
                if (action.Props.ContainsKey("DragedItem"))
                {
                    if (action.Props.ContainsKey("DragedItemIndex"))
                    {
                        dragedItem = action.Props["DragedItem"] as ItemInfoModel;
                        dragedItemIndex = (int)action.Props["DragedItemIndex"];
                        selectedItem = dragedItem;
                        selectedItemIndex = dragedItemIndex;
                        supportPriceType = StaticDataManager.Instance.ItemInfo.Data.Where(e => e.ID == selectedItem.buy_price_type).First();
                        isShowSupportBox = true;
                        selectedItemIsUnequiped = true;
                        selectedWeapon = StaticDataManager.Instance.Weapon.Data.Where(e=>e.ID == selectedItem.Weapon_ID).First();

                        yield return EmitChange();
                    }
                }
                break;
            // Only acts while the support box is open; box 1 wins when nearer, and a tie goes to
            // box 2.
            case "Action_CancelDragSupportItem":
                if (isShowSupportBox)
                {
                    if (UIDragDropRoot.DragingItem)
                    {
                        
                        GameObject supportBox1 = GameObject.FindGameObjectWithTag("SupportBox1");
                        GameObject supportBox2 = GameObject.FindGameObjectWithTag("SupportBox2");
                        float supportBox1Distance = (supportBox1.transform.position - UIDragDropRoot.DragingItem.transform.position).magnitude;
                        float supportBox2Distance = (supportBox2.transform.position - UIDragDropRoot.DragingItem.transform.position).magnitude;
                        if (supportBox1Distance < 0.5f && supportBox2Distance < 0.5f)
                        {
                            if (supportBox1Distance < supportBox2Distance)
                            {
                                equipedSupportItem01 = dragedItem;
                                equipedSupportItemIndex01 = dragedItemIndex;
                                GameContextModel.Instance.hero_support1_ID = equipedSupportItem01.ID;
                                selectedItemIsUnequiped = false;
                            }
                            else
                            {
                                equipedSupportItem02 = dragedItem;
                                equipedSupportItemIndex02 = dragedItemIndex;
                                GameContextModel.Instance.hero_support2_ID = equipedSupportItem02.ID;
                                selectedItemIsUnequiped = false;
                            }
                        }
                        else if (supportBox1Distance < 0.5f)
                        {
                            equipedSupportItem01 = dragedItem;
                            equipedSupportItemIndex01 = dragedItemIndex;
                            GameContextModel.Instance.hero_support1_ID = equipedSupportItem01.ID;
                            selectedItemIsUnequiped = false;
                        }
                        else if (supportBox2Distance < 0.5f)
                        {
                            equipedSupportItem02 = dragedItem;
                            equipedSupportItemIndex02 = dragedItemIndex;
                            GameContextModel.Instance.hero_support2_ID = equipedSupportItem02.ID;
                            selectedItemIsUnequiped = false;
                        }
                    }
                }
                
                dragedItem = null;
                dragedItemIndex = 0;
                
                // Unlike the weapon drop, the support box stays open after the drop.
                isShowSupportBox = true;
                UpdateSupports();
                yield return EmitChange();
                break;
            // Adds the bought amount to the count of the support at selectedItemIndex, e.g. "3"
            // plus 2 gives "5"; it relies on that index being set by a support select or drag.
            case "Action_BuySupport":
                if (action.Props.ContainsKey("BuySupport_Num"))
                {
                    int boughtCount = (int)action.Props["BuySupport_Num"];
                    List<string> supportCounts = StringHelper.GetSplitList(GameContextModel.Instance.list_own_supports_num);
                    supportCounts[selectedItemIndex] = (int.Parse(supportCounts[selectedItemIndex]) + boughtCount).ToString();
                    GameContextModel.Instance.list_own_supports_num = StringHelper.JoinList<string>(supportCounts);
                    UpdateSupports();
                    yield return EmitChange();
                }
                break;
            // Requires the owned parts to reach the level-up part count; the tentative level + 1
            // is committed only if it does not exceed the dmg_list length, otherwise the level is
            // pinned at that length and nothing is written.
            case "Action_UpgradeWeapon":
                {
                    if (selectedWeaponCount >= selectedWeaponUpgradeCount)
                    {
                        selectedWeaponLevel ++;

                        if (selectedWeaponLevel <= StringHelper.GetSplitList(selectedWeapon.dmg_list).Count)
                        {
                            // Example: level 2, 7 parts, 5 needed, five damage entries: level
                            // becomes 3, parts 2, both written at selectedItemIndex.
                            selectedWeaponCount -= selectedWeaponUpgradeCount;
                            List<int> levels = StringHelper.GetSplitList(GameContextModel.Instance.list_own_guns_level).Select(e => int.Parse(e)).ToList();
                            List<int> counts = StringHelper.GetSplitList(GameContextModel.Instance.list_own_guns_count).Select(e => int.Parse(e)).ToList();
                            counts[selectedItemIndex] = selectedWeaponCount;
                            levels[selectedItemIndex] = selectedWeaponLevel;
                            GameContextModel.Instance.list_own_guns_level = StringHelper.JoinList<int>(levels);
                            GameContextModel.Instance.list_own_guns_count = StringHelper.JoinList<int>(counts);

                            // Price and part count are fetched again after the lists are written
                            // back, for the level just reached.
                            selectedWeaponUpgradePrice = InfoModelHelper.GetWeaponCurrentLevelUpPrice(selectedItem);
                            selectedWeaponUpgradeCount = InfoModelHelper.GetWeaponCurrentLevelUpPartCount(selectedItem);
                            // Counts only successful upgrades before the achievement check.
                            GameContextModel.Instance.st_weapon_upgrade += 1;
                            GameContextModel.Instance.CheckAchievement();
                        }
                        else
                        {
                            selectedWeaponLevel = StringHelper.GetSplitList(selectedWeapon.dmg_list).Count;
                        }
                        // Recomputed so the deltas below are skipped once the last level is
                        // reached.
                        selectedWeaponLevelIsMax = selectedWeaponLevel == StringHelper.GetSplitList(selectedWeapon.dmg_list).Count;
                        if (selectedWeaponCount >= selectedWeaponUpgradeCount && !selectedWeaponLevelIsMax)
                        {
                            selectedWeaponUpgradeData = new Tuple<int, float, float, float, float, int>(
                                InfoModelHelper.GetWeaponDmgByLevel(selectedItem, selectedWeaponLevel + 1) - InfoModelHelper.GetWeaponDmgByLevel(selectedItem, selectedWeaponLevel),
                                InfoModelHelper.GetWeaponCriByLevel(selectedItem, selectedWeaponLevel + 1) - InfoModelHelper.GetWeaponCriByLevel(selectedItem, selectedWeaponLevel),
                                InfoModelHelper.GetWeaponDistanceByLevel(selectedItem, selectedWeaponLevel + 1) - InfoModelHelper.GetWeaponDistanceByLevel(selectedItem, selectedWeaponLevel),
                                InfoModelHelper.GetWeaponFrequencyByLevel(selectedItem, selectedWeaponLevel + 1) - InfoModelHelper.GetWeaponFrequencyByLevel(selectedItem, selectedWeaponLevel), 
                                (float)Math.Round(Mathf.Abs(InfoModelHelper.GetWeaponColdTimeByLevel(selectedItem, selectedWeaponLevel + 1) - InfoModelHelper.GetWeaponColdTimeByLevel(selectedItem, selectedWeaponLevel)), 1),
                                InfoModelHelper.GetWeaponCartByLevel(selectedItem, selectedWeaponLevel + 1) - InfoModelHelper.GetWeaponCartByLevel(selectedItem, selectedWeaponLevel)
                            );
                        }
                        // Refreshes cell level and upgrade-ready flags without reordering.
                        UpdateWeapons(false);
                        yield return EmitChange();
                    }
                }
                break;
            case "Action_UpdateCurrencyNum":
                {
                    // Emits only when UIRouter's GetPrevShow returns "UI_weapon01".
                    if (UIRouter.Instance.GetPrevShow() == "UI_weapon01")
                    {
                        yield return EmitChange();
                    }
                }
                break;
        }
        yield return 0;
    }

    /// <summary>
    /// Returns an empty dictionary; starting values come from the field initializers.
    /// </summary>
    public override Dictionary<string, object> GetInitState()
    {
        return new Dictionary<string, object>();
    }
}
