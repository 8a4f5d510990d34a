/*
 * Prepares the level-up window's data, plays its sound, and credits the reward at once when it is
 * gold.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LevelUpStore : UFStore<LevelUpStore>
{
    [Binding]
    private LevelupModel levelup;

    [Binding]
    private LevelupModel prevLevelup;

    [Binding]
    private ItemInfoModel item;

    public override Dictionary<string, object> GetInitState()
    {
        return new Dictionary<string, object>();
    }

    public override IEnumerator Execute(UFAction action)
    {
        switch (action.Type)
        {
            case "Action_HandleViewInside_UI_levelup01":
                AndroidJavaManager.CloseFeatureView();
                SoundManager.Instance.PlayOneShot(SoundManager.Instance.fx_levelup);

                // Each First throws if no row matches, so a table row must exist for both the
                // player's level and the level before it (level 0 for a level-1 player).
                levelup =
                    StaticDataManager.Instance.Levelup.Data.Where(
                        e => e.level == GameContextModel.Instance.player_level).First();
                prevLevelup = StaticDataManager.Instance.Levelup.Data.Where(e => e.level == GameContextModel.Instance.player_level - 1).First();

                item =
                    StaticDataManager.Instance.ItemInfo.Data.Where(e => e.ID == levelup.ItemInfo_ID).First();
                // Only the golds_01 item is credited here, and it is logged as gold spent on the
                // hero's level-up.
                if (item.ID == "golds_01")
                {
                    GameContextModel.Instance.AddGolds(levelup.count);
                    FlurryLogger.Instance.Golds_Out(FlurryType.Hero_Level_Up.ToString(), levelup.count);
                }

                // Publishes levelup, prevLevelup and item to LevelUpUIHolder.
                yield return EmitChange();
                break;
            default:
                break;
        }
    }
}
