/*
 * Swaps scene names for low-end devices, then throttles UI navigation actions. A filtered show,
 * dialog, history-back or loading action passes on only when the shared UIRouterFilterTiming
 * countdown has run out, and each one that passes restarts it. Actions that arrive while it is
 * still running are dropped, not queued.
 */
using UnityEngine;
using System.Collections;

public class UIRouterFilterMiddleware : UFMiddleware
{
	public override IEnumerator Execute (UFAction action)
	{
		//低配机检测处理
		if (action.Type == UFActionName.Action_Loading && action.Props.ContainsKey ("sceneName") && GameLevel.Instance.gameLevelType == GameLevelType.Low) {
			// This runs only for Loading actions that carry sceneName on a Low-level device. Only
			// Main and Menu are mapped to their _Low scenes; other names pass unchanged.
			if ((action.Props ["sceneName"] as string) == "Main") {
				action.Props ["sceneName"] = "Main_Low";
			} else if ((action.Props ["sceneName"] as string) == "Menu") {
				action.Props ["sceneName"] = "Menu_Low";
			}
		}

		if (action.isFilter) {
			switch (action.Type) {
			case UFActionName.Action_ShowWindow:
				// AddTime runs only after the downstream coroutine returns, so the 0.1 s window
				// starts when that handling is done.
				if (UIRouterFilterTiming.Instance.TimeLeft <= 0) {
					yield return UFDispatcher.RunCoroutine (Next (action));
					UIRouterFilterTiming.Instance.AddTime ();
				}
				break;
			case UFActionName.Action_ShowDialog:
				if (UIRouterFilterTiming.Instance.TimeLeft <= 0) {
					yield return UFDispatcher.RunCoroutine (Next (action));
					UIRouterFilterTiming.Instance.AddTime ();
				}
				break;
			case UFActionName.Action_ShowWindowWithAnim:
				if (UIRouterFilterTiming.Instance.TimeLeft <= 0) {
					yield return UFDispatcher.RunCoroutine (Next (action));
					UIRouterFilterTiming.Instance.AddTime ();
				}
				break;
			case UFActionName.Action_ShowDialogWithAnim:
				if (UIRouterFilterTiming.Instance.TimeLeft <= 0) {
					yield return UFDispatcher.RunCoroutine (Next (action));
					UIRouterFilterTiming.Instance.AddTime ();
				}
				break;
			case UFActionName.Action_HistroyBack:
				if (UIRouterFilterTiming.Instance.TimeLeft <= 0) {
					yield return UFDispatcher.RunCoroutine (Next (action));
					UIRouterFilterTiming.Instance.AddTime ();
				}
				break;
			case UFActionName.Action_Loading:
				if (UIRouterFilterTiming.Instance.TimeLeft <= 0) {
					yield return UFDispatcher.RunCoroutine (Next (action));
					UIRouterFilterTiming.Instance.AddTime ();
				}
				break;
			default:
				// Filtered actions of any other type are never throttled.
				yield return UFDispatcher.RunCoroutine (Next (action));
				break;
			}
		} else {
			yield return UFDispatcher.RunCoroutine (Next (action));
		}
	}
}
