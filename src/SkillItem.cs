/*
 * Wraps one skill entry in a UI list: the constructor caches four named child objects and binds a
 * click that dispatches Action_SelectSkill with the item Render last stored on the root's
 * UIProperty, so Render must run before a click carries data.
 */
using UnityEngine;
using System;
using System.Collections;

public class SkillItem
	{
		private GameObject root;
		public SkillItem (GameObject root)
		{
			this.root = root;
			lock01 = GetRoot ().FindChild ("lock01");
			selected01 = GetRoot ().FindChild ("selected01");
			txtpoint01 = GetRoot ().FindChild ("txtpoint01");
			icon01 = GetRoot ().FindChild ("icon01");

			// bind event to control
			UIEventListener.Get (root).onClick = delegate(GameObject go) {
				new UFAction("Action_SelectSkill")
					.AddProp("SelectedSkill", go.GetCachedComponent<UIProperty>().obj)
					.PriorityHigh()
					.Dispatch();
			};
		}

		public GameObject GetRoot ()
		{
			return root;
		}

		public IEnumerator Render (ItemInfoModel item,Tuple<bool,int,int> state , bool selected) {
			if (selected) {
				this.selected01.UISprite ().color = Color.yellow;
				this.selected01.UISprite ().alpha = 1;
			} else {
				this.selected01.UISprite ().color = Color.white;
				this.selected01.UISprite ().alpha = 0;
			}

			// Item1 of state marks the skill as available: when it is false the lock shows and the
			// icon is drawn at brightness 0.3.
			this.lock01.SetActiveRecursively (!state.Item1);

			// sync icon01
			this.icon01.UISprite ().spriteName = item.icon;
			if (state.Item1)
				this.icon01.UISprite ().color = Color.white;
			else
				this.icon01.UISprite ().color = HSBColor.FromColor (Color.white).B(0.3f).ToColor();

			// sync skill point
			this.txtpoint01.UILabel ().text = "" + state.Item2 + "/" + state.Item3;

			// attach data
			if (!root.GetComponent<UIProperty> ()) {
				root.AddComponent<UIProperty> ();
			}
			root.GetCachedComponent<UIProperty> ().obj = item;


			yield return 0;
		}

		GameObject lock01;
		GameObject selected01;
		GameObject icon01;
		GameObject txtpoint01;
	}
