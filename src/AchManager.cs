/*
 * Queues achievement pop-ups. Add appends to a list, and MainLoop, started in Awake, shows the
 * first entry's name and icon in a spawned box. The box tweens in, waits 2 seconds, tweens out and
 * waits 2 more before it is recycled and the entry removed. Pop-ups therefore appear one at a
 * time, about 4 seconds apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchManager : MonoBehaviour {
	private List<AchievementModel> achs = new List<AchievementModel> ();

	static AchManager instance;
	void Awake () {
		instance = this;
		this.StartSimpleCoroutine (MainLoop (), true);
	}

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Calls made before any AchManager has woken are dropped.
	/// </summary>
	public static void Add(AchievementModel achievement) {
		if (instance != null) {
			instance.achs.Add (achievement);
		}
	}

	IEnumerator MainLoop() {
		while (true) {
			if (achs.Count > 0) {
				var go = _Spawner.Spawn("UIPart/achbox");
				go.transform.parent = GameObject.Find("UIRoot/Other").transform;
				go.transform.localScale = Vector3.one;
				go.FindChild("txtname").UILabel().text = achs[0].name;
				go.FindChild("icon").UISprite().spriteName = achs[0].group_id;
				var anchorTween = go.GetCachedComponent<TweenUIAnchor>();
				anchorTween.ResetToBeginning();
				anchorTween.PlayForward();
				yield return new SimpleWaitForSeconds(2);
				anchorTween.ResetToEnding();
				anchorTween.PlayReverse();
				yield return new SimpleWaitForSeconds(2);
				_Spawner.Recovery(go);
				achs.RemoveAt(0);
			}
			yield return null;
		}
	}
}
