/*
 * Drives the achievement window. Init finds the UI_achiev01 panel and its 16 numbered list slots,
 * wires the close button and subscribes OnUpdate to AchievementStore. On each store change,
 * OnUpdate copies the state into the [Binding] fields and may reset the scroll view. It then
 * renders each showlist entry into the slot of the same index, passing the entry's group progress
 * and whether it is claimed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AchievementHolder : UFUIHolder<AchievementHolder>
{
  private GameObject root;
  private GameObject back;
  private GameObject ListView;
  private GameObject ScrollBar;
  private GameObject UIWrap;
  List<AchievementItem> achievementItems = new List<AchievementItem> ();

  [Binding]
  List<AchievementModel> showlist = new List<AchievementModel> ();
  [Binding]
  List<string> completes;
  [Binding]
  Dictionary<string, System.Tuple<int, int, int>> groupState = new Dictionary<string, System.Tuple<int, int, int>> ();
  [Binding]
  bool isResetListView;

  public AchievementHolder ()
  {
  }

  public override void Init(){
    root = GameObject.Find ("UIRoot").FindChild ("UI_achiev01");
    back = GetRoot().FindChild("close_button");
    ListView = GetRoot().FindChild("ListView");
    ScrollBar = GetRoot().FindChild("ScrollBar");
    UIWrap = GetRoot().FindChild("UIWrap");

    achievementItems.Clear ();
    // Slots are children named "1" to "16" under ListView, and OnUpdate indexes them by showlist
    // position, so showlist must hold no more than 16 entries.
    for (int i = 1; i <= 16; i++) {
      achievementItems.Add (new AchievementItem (ListView.FindChild (i.ToString ())));
    }

    UIEventListener.Get (back).onClick = delegate {
      new UFAction ("Action_ShowWindow").AddProp ("currentShow", "UI_main01").Dispatch ();
    };

    UFStore<AchievementStore>.Instance.AddChangeListener (OnUpdate);
  }

  System.Collections.IEnumerator OnUpdate(Dictionary<string,object> state)
  {
    BindingUtils.Bind (state, this);
    // Zeroes the scroll position and clip offset so the list reopens at the top. It also puts the
    // list and scrollbar panels one and two depths above the window's root panel so they draw over
    // it.
    if (isResetListView) {
      ListView.transform.localPosition = Vector3.zero;
      ListView.UIPanel().clipOffset = Vector2.zero;
      ListView.UIPanel().depth = GetRoot().UIPanel().depth + 1;
      ScrollBar.UIPanel().depth = GetRoot().UIPanel().depth + 2;
    }
    for (int i = 0; i < showlist.Count; i++) {
      // Items render one at a time, each coroutine finishing before the next starts. Every
      // showlist entry has a groupState key because the store fills both in the same pass.
      yield return UFDispatcher.RunCoroutine (achievementItems [i].Render (showlist [i], 
                                                                          groupState[showlist[i].group_id],
                                                                          completes.Contains(showlist[i].id)));
    }
    yield return 0;
  }

  public override GameObject GetRoot ()
  {
    return root;
  }
}
