/*
 * Finds the level-up window's labels once in Init, fills them from LevelUpStore state on each
 * change, and on receive plays a reward-icon animation and asks for the result window.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelUpUIHolder : UFUIHolder<LevelUpUIHolder>
{
    private GameObject root;

    private GameObject receive;
    private GameObject txtlvvalue;
    private GameObject txtbloodvalue1;
    private GameObject txtbloodvalue;
    private GameObject txtskillvalue;
    private GameObject txtmoneyvalue;
    private GameObject moneyicon;

    [Binding]
    private LevelupModel levelup;

    [Binding]
    private ItemInfoModel item;

    [Binding]
    private LevelupModel prevLevelup;

    public override void Init()
    {
        var root = GameObject.Find("UIRoot");
        this.root = root.FindChild("UI_levelup01");

        receive = GetRoot().FindChild("receive_button");
        txtlvvalue = GetRoot().FindChild("txtlvvalue");
        txtbloodvalue = GetRoot().FindChild("txtbloodvalue");
        txtbloodvalue1 = GetRoot().FindChild("txtbloodvalue1");
        txtskillvalue = GetRoot().FindChild("txtskillvalue");
        txtmoneyvalue = GetRoot().FindChild("txtmoneyvalue");
        moneyicon = GetRoot().FindChild("moneyicon");

        // Reads the bound levelup, so it depends on OnUpdate having already run; the follow-up
        // ShowWindow passes isFlash false, which in BalanceStore keeps the win/lose sound and the
        // full-screen call from running again.
        UIEventListener.Get(receive).onClick = (go) =>
        {
            // Looked up again from ItemInfo, the same row as the bound item.
            var currentitem = StaticDataManager.Instance.ItemInfo.Data.Where(e => e.ID == levelup.ItemInfo_ID).First();
            MoneyIconBoxManager.Play(this.root, currentitem.icon, levelup.count);

            new UFAction("Action_ShowWindow").AddProp("currentShow", "UI_failandsuccess01").AddProp("isFlash", false).PriorityHigh().Dispatch();
        };

        UFStore<LevelUpStore>.Instance.AddChangeListener(OnUpdate);
    }

    public IEnumerator OnUpdate(Dictionary<string, object> state)
    {
        BindingUtils.Bind(state, this);

        // Shows the change from the previous level's hp to the new level's hp; the skill label is
        // always "+1" whatever the level.
        txtlvvalue.UILabel().text = levelup.level.ToString();
        txtbloodvalue.UILabel().text = prevLevelup.hp.ToString();
        txtbloodvalue1.UILabel().text = levelup.hp.ToString();
        txtskillvalue.UILabel().text = "+1";
        txtmoneyvalue.UILabel().text = "+" + levelup.count;

        moneyicon.UISprite().spriteName = item.icon;
        yield return 0;
    }

    public override GameObject GetRoot()
    {
        return root;
    }
}
