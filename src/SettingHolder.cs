/*
 * Shows the settings window. Init finds UI_setting01 and its buttons, then wires close back to the
 * main window and credit to an animated UI_credit dialog. Each option button is wired to a toggle
 * action handled by SettingStore. OnUpdate repaints the three option buttons whenever that store
 * emits.
 */
using UnityEngine;
using System.Collections.Generic;

public class SettingHolder : UFUIHolder<SettingHolder>
{
  private GameObject root;
  private GameObject back;
  private GameObject musicoption;
  private GameObject notificationoption;
  private GameObject soundoption;
  private GameObject credit;

  public SettingHolder ()
	{
	}

  public override void Init() {
    root = GameObject.Find("UIRoot").FindChild("UI_setting01");
    back = GetRoot().FindChild("close_button");
    musicoption = GetRoot().FindChild("musicoption");
    notificationoption = GetRoot().FindChild("notificationoption");
    soundoption   = GetRoot().FindChild("soundoption");
    credit         = GetRoot().FindChild("credit");

    UIEventListener.Get(back).onClick = delegate {
      new UFAction("Action_ShowWindow").AddProp("currentShow", "UI_main01").Dispatch();
    };

    // These handlers only dispatch; the flag flip happens in SettingStore, whose emit reaches
    // OnUpdate through the listener added below.
    UIEventListener.Get(musicoption).onClick = delegate {
      new UFAction("Action_ChangeMusicOption").Dispatch();
    };

    UIEventListener.Get(notificationoption).onClick = delegate {
      new UFAction("Action_ChangeNotificationOption").Dispatch();
    };

    UIEventListener.Get(soundoption).onClick = delegate {
      new UFAction("Action_ChangeSoundOption").Dispatch();
    };

    UIEventListener.Get(credit).onClick = delegate {
      new UFAction("Action_ShowDialogWithAnim").AddProp("currentShow", "UI_credit").Dispatch();
    };

    UFStore<SettingStore>.Instance.AddChangeListener (OnUpdate);

  }

  System.Collections.IEnumerator OnUpdate(Dictionary<string,object> state)
  {
    // Ignores the state argument and reads each option flag straight from GameContextModel. A
    // button shows "onjmp" when its flag is true and "offjmp" otherwise.
    if (GameContextModel.Instance.music_option)
      musicoption.UISprite().spriteName = "onjmp";
    else
      musicoption.UISprite().spriteName = "offjmp";

    if (GameContextModel.Instance.sound_option)
      soundoption.UISprite().spriteName = "onjmp";
    else
      soundoption.UISprite().spriteName = "offjmp";


    if (GameContextModel.Instance.notification_option)
      notificationoption.UISprite().spriteName = "onjmp";
    else
      notificationoption.UISprite().spriteName = "offjmp";

    yield return 0;
  }

  public override GameObject GetRoot ()
  {
    return root;
  }
}
