/*
 * Handles the settings actions by flipping option flags on GameContextModel and emitting a change
 * so SettingHolder repaints its buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class SettingStore :UFStore<SettingStore>
{

  public override IEnumerator Execute(UFAction action)
  {
    switch (action.Type) {
    case "Action_HandleViewInside_UI_setting01":
      // Emits on open so the buttons match the current flags.
      AndroidJavaManager.ShowFeatureView();
      yield return EmitChange ();
      break;
    case "Action_ChangeMusicOption":
      GameContextModel.Instance.music_option = !GameContextModel.Instance.music_option;
      // Turning music on starts the start-menu music; turning it off stops that loop.
      if (GameContextModel.Instance.music_option)
        SoundManager.Instance.PlayStartMenu ();
      else
        SoundManager.Instance.StopLoop (SoundManager.Instance.m_startmenu);

      yield return EmitChange ();
      break;
    case "Action_ChangeSoundOption":
      GameContextModel.Instance.sound_option = !GameContextModel.Instance.sound_option;
      yield return EmitChange ();
      break;
    case "Action_ChangeNotificationOption":
      GameContextModel.Instance.notification_option = !GameContextModel.Instance.notification_option;
      // The notification choice is written to PlayerPrefs as 1 or 0 and saved at once.
      PlayerPrefs.SetInt ("notification_option", GameContextModel.Instance.notification_option == false ? 0 : 1);
      PlayerPrefs.Save ();
      yield return EmitChange ();
      break;
    }
  }

  public override Dictionary<string, object> GetInitState ()
  {
    return new Dictionary<string, object> ();
  }
}
