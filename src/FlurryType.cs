// The game's analytics event kinds.
public enum FlurryType
{
    /// <summary>
    /// No member has an explicit value, so each equals its position: Buy_Bucks is 0 and
    /// Weapon_Upgrade is 24. Inserting a member renumbers every member after it.
    /// </summary>
    Buy_Bucks, Buy_Golds, Buy_Support, Buy_Weapon, Daily, Hero_Level_Up, Limited, Limited_Open_Box,
    Mission_Completed, Mission_Failed, Mission_Open_Box, Open_Box, Open_Box_Acc, Shop_Open_Box, Skill_Reset,
    Tut_Begin, Tut_Change_Gun, Tut_Complete, Tut_Go_Shop, Tut_Move, Tut_Open_Chest, Tut_Recovery, Tut_Shooting,
    Tut_Weapon_Change_Gun, Weapon_Upgrade
}
