/*
 * Extension methods that turn an item or weapon record into weapon stats for a given level or for
 * the player's current level. Ownership data lives in GameContextModel as parallel comma-separated
 * strings. The item's ID is found in the owned-guns list, and that position also indexes the level
 * and count lists. Each stat is a comma-separated string on WeaponInfoModel, split once and
 * cached. Current-level getters on a weapon find its first matching ItemInfoModel to read the
 * owned level, while ItemInfoModel overloads resolve the weapon by Weapon_ID and delegate to the
 * weapon versions.
 */
using System.Collections.Generic;
using System.Linq;

public static class InfoModelHelper {
    public static int GetWeaponIndex(this ItemInfoModel item) {
        // The split list is rebuilt only when the saved string differs by value from the last copy
        // seen. The null test forces the first split, because the remembered string starts empty
        // and an empty saved string would otherwise never be split.
        if (list_own_guns_list == null || list_own_guns != GameContextModel.Instance.list_own_guns) {
            list_own_guns_list = StringHelper.GetSplitList(GameContextModel.Instance.list_own_guns, ",");

            list_own_guns = GameContextModel.Instance.list_own_guns;
        }

        // List.IndexOf gives -1 for a weapon the player does not own. Otherwise the position is
        // the slot used in the level and count lists: with owned "a,b" and levels "3,1", item "b"
        // is at index 1 and has level 1.
        return list_own_guns_list.IndexOf(item.ID);
    }

    public static int GetWeaponLevel(this ItemInfoModel item) {
        var index = item.GetWeaponIndex();
        // An unowned weapon reports level 1, so level-based stat lookups read the first entry of
        // each list.
        if (index < 0) return 1;

        // Re-split only when the saved level string changes. The string must have at least as many
        // entries as the owned-guns list, or indexing by the owned position throws.
        if (list_own_guns_level != GameContextModel.Instance.list_own_guns_level) {
            list_own_guns_level_list = StringHelper.GetSplitList(GameContextModel.Instance.list_own_guns_level, ",");
            list_own_guns_level = GameContextModel.Instance.list_own_guns_level;
        }
        return StringHelper.Cast<int>(list_own_guns_level_list[index]);
    }

    public static int GetWeaponCount(this ItemInfoModel item) {
        var index = item.GetWeaponIndex();
        // An unowned weapon has a count of 0, and the count list is not touched.
        if (index < 0) return 0;

        // The count list is refreshed the same way as the level list and is read at the same owned
        // position.
        if (list_own_guns_count != GameContextModel.Instance.list_own_guns_count) {
            list_own_guns_count_list = StringHelper.GetSplitList(GameContextModel.Instance.list_own_guns_count, ",");
            list_own_guns_count = GameContextModel.Instance.list_own_guns_count;
        }
        return StringHelper.Cast<int>(list_own_guns_count_list[index]);
    }

    public static int GetWeaponCurrentLevelDmg(this WeaponInfoModel weapon) {
        // First() throws InvalidOperationException when no item refers to this weapon. When
        // several items share the Weapon_ID, the level comes from the first one.
        var item = StaticDataManager.Instance.ItemInfo.Data.Where(e => e.Weapon_ID == weapon.ID).First();
        return weapon.GetWeaponDmgByLevel(item.GetWeaponLevel());
    }

    public static int GetWeaponCurrentLevelDmg(this ItemInfoModel item) {
        // The item overload does not use this item's own level directly: it goes through the
        // weapon overload, which looks up the first item with the same Weapon_ID again.
        var weapon = StaticDataManager.Instance.Weapon.Data.Where(e => e.ID == item.Weapon_ID).First();
        return weapon.GetWeaponCurrentLevelDmg();
    }

    /// <summary>
    /// A single cache is shared by every stat kind and every weapon, keyed by the raw list string.
    /// Weapons or stats with identical strings share one split list, and entries are never removed.
    /// </summary>
    private static Dictionary<string, List<string>> staticStringCache = new Dictionary<string, List<string>>();
    public static int GetWeaponDmgByLevel(this WeaponInfoModel weapon, int level) {
        if (!staticStringCache.ContainsKey(weapon.dmg_list)) {
            staticStringCache[weapon.dmg_list] = StringHelper.GetSplitList(weapon.dmg_list, ",");
        }

        // Levels are 1-based, so level N reads element N-1. For example, "10,15,20" at level 2
        // gives 15. Level 0, or a level past the end of the list, throws
        // ArgumentOutOfRangeException.
        return StringHelper.Cast<int>(staticStringCache[weapon.dmg_list][level - 1]);
    }

    public static int GetWeaponDmgByLevel(this ItemInfoModel item, int level) {
        var weapon = StaticDataManager.Instance.Weapon.Data.Where(e => e.ID == item.Weapon_ID).First();
        return weapon.GetWeaponDmgByLevel(level);
    }

    public static float GetWeaponCurrentLevelCri(this WeaponInfoModel weapon) {
        var item = StaticDataManager.Instance.ItemInfo.Data.Where(e => e.Weapon_ID == weapon.ID).First();
        return weapon.GetWeaponCriByLevel(item.GetWeaponLevel());
    }

    public static float GetWeaponCurrentLevelCri(this ItemInfoModel item) {
        var weapon = StaticDataManager.Instance.Weapon.Data.Where(e => e.ID == item.Weapon_ID).First();
        return weapon.GetWeaponCurrentLevelCri();
    }

    public static float GetWeaponCriByLevel(this WeaponInfoModel weapon, int level) {
        if (!staticStringCache.ContainsKey(weapon.cri_list)) {
            staticStringCache[weapon.cri_list] = StringHelper.GetSplitList(weapon.cri_list, ",");
        }

        // Critical values use the same 1-based scheme but are parsed as float.
        return StringHelper.Cast<float>(staticStringCache[weapon.cri_list][level - 1]);
    }

    public static float GetWeaponCriByLevel(this ItemInfoModel item, int level) {
        var weapon = StaticDataManager.Instance.Weapon.Data.Where(e => e.ID == item.Weapon_ID).First();
        return weapon.GetWeaponCriByLevel(level);
    }

    public static float GetWeaponCurrentLevelDistance(this WeaponInfoModel weapon) {
        var item = StaticDataManager.Instance.ItemInfo.Data.Where(e => e.Weapon_ID == weapon.ID).First();
        return weapon.GetWeaponDistanceByLevel(item.GetWeaponLevel());
    }

    public static float GetWeaponCurrentLevelDistance(this ItemInfoModel item) {
        var weapon = StaticDataManager.Instance.Weapon.Data.Where(e => e.ID == item.Weapon_ID).First();
        return weapon.GetWeaponCurrentLevelDistance();
    }

    public static float GetWeaponDistanceByLevel(this WeaponInfoModel weapon, int level) {
        if (!staticStringCache.ContainsKey(weapon.distance_list)) {
            staticStringCache[weapon.distance_list] = StringHelper.GetSplitList(weapon.distance_list, ",");
        }

        // Distance values are parsed as float, with the same out-of-range behaviour as damage.
        return StringHelper.Cast<float>(staticStringCache[weapon.distance_list][level - 1]);
    }

    public static float GetWeaponDistanceByLevel(this ItemInfoModel item, int level) {
        var weapon = StaticDataManager.Instance.Weapon.Data.Where(e => e.ID == item.Weapon_ID).First();
        return weapon.GetWeaponDistanceByLevel(level);
    }

    public static float GetWeaponCurrentLevelFrequency(this WeaponInfoModel weapon) {
        var item = StaticDataManager.Instance.ItemInfo.Data.Where(e => e.Weapon_ID == weapon.ID).First();
        return weapon.GetWeaponFrequencyByLevel(item.GetWeaponLevel());
    }

    public static float GetWeaponCurrentLevelFrequency(this ItemInfoModel item) {
        var weapon = StaticDataManager.Instance.Weapon.Data.Where(e => e.ID == item.Weapon_ID).First();
        return weapon.GetWeaponCurrentLevelFrequency();
    }

    public static float GetWeaponFrequencyByLevel(this WeaponInfoModel weapon, int level) {
        if (!staticStringCache.ContainsKey(weapon.frequency_list)) {
            staticStringCache[weapon.frequency_list] = StringHelper.GetSplitList(weapon.frequency_list, ",");
        }

        return StringHelper.Cast<float>(staticStringCache[weapon.frequency_list][level - 1]);
    }

    public static float GetWeaponFrequencyByLevel(this ItemInfoModel item, int level) {
        var weapon = StaticDataManager.Instance.Weapon.Data.Where(e => e.ID == item.Weapon_ID).First();
        return weapon.GetWeaponFrequencyByLevel(level);
    }

    public static float GetWeaponCurrentLevelColdTime(this WeaponInfoModel weapon) {
        var item = StaticDataManager.Instance.ItemInfo.Data.Where(e => e.Weapon_ID == weapon.ID).First();
        return weapon.GetWeaponColdTimeByLevel(item.GetWeaponLevel());
    }

    public static float GetWeaponCurrentLevelColdTime(this ItemInfoModel item) {
        var weapon = StaticDataManager.Instance.Weapon.Data.Where(e => e.ID == item.Weapon_ID).First();
        return weapon.GetWeaponCurrentLevelColdTime();
    }

    public static float GetWeaponColdTimeByLevel(this WeaponInfoModel weapon, int level) {
        if (!staticStringCache.ContainsKey(weapon.cold_time_list)) {
            staticStringCache[weapon.cold_time_list] = StringHelper.GetSplitList(weapon.cold_time_list, ",");
        }

        // Cooldown values are parsed as float and indexed as level-1.
        return StringHelper.Cast<float>(staticStringCache[weapon.cold_time_list][level - 1]);
    }

    public static float GetWeaponColdTimeByLevel(this ItemInfoModel item, int level) {
        var weapon = StaticDataManager.Instance.Weapon.Data.Where(e => e.ID == item.Weapon_ID).First();
        return weapon.GetWeaponColdTimeByLevel(level);
    }

    public static int GetWeaponCurrentLevelCart(this WeaponInfoModel weapon) {
        var item = StaticDataManager.Instance.ItemInfo.Data.Where(e => e.Weapon_ID == weapon.ID).First();
        return weapon.GetWeaponCartByLevel(item.GetWeaponLevel());
    }

    public static int GetWeaponCurrentLevelCart(this ItemInfoModel item) {
        var weapon = StaticDataManager.Instance.Weapon.Data.Where(e => e.ID == item.Weapon_ID).First();
        return weapon.GetWeaponCurrentLevelCart();
    }

    public static int GetWeaponCartByLevel(this WeaponInfoModel weapon, int level) {
        if (!staticStringCache.ContainsKey(weapon.cart_list)) {
            staticStringCache[weapon.cart_list] = StringHelper.GetSplitList(weapon.cart_list, ",");
        }

        // Cart values are parsed as int, and a level past the list length throws.
        return StringHelper.Cast<int>(staticStringCache[weapon.cart_list][level - 1]);
    }

    public static int GetWeaponCartByLevel(this ItemInfoModel item, int level) {
        var weapon = StaticDataManager.Instance.Weapon.Data.Where(e => e.ID == item.Weapon_ID).First();
        return weapon.GetWeaponCartByLevel(level);
    }

    public static int GetWeaponCurrentLevelUpPrice(this WeaponInfoModel weapon) {
        var item = StaticDataManager.Instance.ItemInfo.Data.Where(e => e.Weapon_ID == weapon.ID).First();
        return weapon.GetWeaponUpPriceByLevel(item.GetWeaponLevel());
    }

    public static int GetWeaponCurrentLevelUpPrice(this ItemInfoModel item) {
        var weapon = StaticDataManager.Instance.Weapon.Data.Where(e => e.ID == item.Weapon_ID).First();
        return weapon.GetWeaponCurrentLevelUpPrice();
    }

    public static int GetWeaponUpPriceByLevel(this WeaponInfoModel weapon, int level) {
        if (!staticStringCache.ContainsKey(weapon.up_price_list)) {
            staticStringCache[weapon.up_price_list] = StringHelper.GetSplitList(weapon.up_price_list, ",");
        }

        // A level past the last listed price returns 0 instead of throwing. For example, "100,200"
        // at level 3 gives Count 2 <= 2, so the result is 0. Only the price and part-count lookups
        // guard this way.
        if (staticStringCache[weapon.up_price_list].Count() <= level - 1) return 0;
        return StringHelper.Cast<int>(staticStringCache[weapon.up_price_list][level - 1]);
    }

    public static int GetWeaponUpPriceByLevel(this ItemInfoModel item, int level) {
        var weapon = StaticDataManager.Instance.Weapon.Data.Where(e => e.ID == item.Weapon_ID).First();
        return weapon.GetWeaponUpPriceByLevel(level);
    }

    public static int GetWeaponCurrentLevelUpPartCount(this WeaponInfoModel weapon) {
        var item = StaticDataManager.Instance.ItemInfo.Data.Where(e => e.Weapon_ID == weapon.ID).First();
        return weapon.GetWeaponUpPartCountByLevel(item.GetWeaponLevel());
    }

    public static int GetWeaponCurrentLevelUpPartCount(this ItemInfoModel item) {
        var weapon = StaticDataManager.Instance.Weapon.Data.Where(e => e.ID == item.Weapon_ID).First();
        return weapon.GetWeaponCurrentLevelUpPartCount();
    }

    public static int GetWeaponUpPartCountByLevel(this WeaponInfoModel weapon, int level) {
        if (!staticStringCache.ContainsKey(weapon.up_part_count)) {
            staticStringCache[weapon.up_part_count] = StringHelper.GetSplitList(weapon.up_part_count, ",");
        }

        // Part counts use the same guard and give 0 once the level runs past the list.
        if (staticStringCache[weapon.up_part_count].Count() <= level - 1) return 0;
        return StringHelper.Cast<int>(staticStringCache[weapon.up_part_count][level - 1]);
    }

    public static int GetWeaponUpPartCountByLevel(this ItemInfoModel item, int level) {
        var weapon = StaticDataManager.Instance.Weapon.Data.Where(e => e.ID == item.Weapon_ID).First();
        return weapon.GetWeaponUpPartCountByLevel(level);
    }

    /// <summary>
    /// Each pair holds the last raw string seen in GameContextModel and its split form. The
    /// owned-position lookups compare against the raw string to decide when to re-split.
    /// </summary>
    static List<string> list_own_guns_list = null;
    static string list_own_guns = string.Empty;

    static List<string> list_own_guns_level_list = null;
    static string list_own_guns_level = string.Empty;

    static List<string> list_own_guns_count_list = null;
    static string list_own_guns_count = string.Empty;
}
