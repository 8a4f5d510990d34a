/*
 * Drives one support item slot: the constructor caches named children and binds click and drag
 * handlers, and Render fills the slot and stores the item and its state tuple on the root's
 * UIProperty. The handlers read those stored values back, dispatching select and start-drag
 * actions with the item and Item2 of the state as its index, and a cancel action when a drag
 * finishes.
 */
using UnityEngine;
using System;
using System.Collections;

public class SupportItem
	{
		private GameObject root;
		public SupportItem (GameObject root)
		{
			this.root = root;
			flash = GetRoot ().FindChild ("flash");
			txtname = GetRoot ().FindChild ("txtname");;
			bg  = GetRoot ().FindChild ("bg");
			icon = GetRoot ().FindChild ("icon");
			equiped = GetRoot ().FindChild ("selected");
			triangle = GetRoot ().FindChild ("triangle");
			txtcount  = GetRoot ().FindChild ("txtcount");
			flashbg = GetRoot().FindChild ("flashbg");

			// bind event to control
			UIEventListener.Get (root).onClick = delegate(GameObject go) {
				var state = go.GetCachedComponent<UIProperty> ().obj2 as Tuple<bool,int,int>;
				new UFAction("Action_SelectSuppport")
					.AddProp("SelectSuppport", go.GetCachedComponent<UIProperty> ().obj)
					.AddProp("SelectSuppportIndex", state.Item2)
					.PriorityHigh()
					.Dispatch();
			};

				// bind event to draggable panel
			root.GetCachedComponent<UIDragDropItem> ().OnDragBegin= delegate(GameObject go) {
				// Drag begin fires for any item whose drag component is enabled; Render turns that
				// component off for equipped items.
				var state = go.GetCachedComponent<UIProperty> ().obj2 as Tuple<bool,int,int>;
					new UFAction("Action_StartDragSupportItem")
						.AddProp("DragedItem", go.GetCachedComponent<UIProperty> ().obj)
						.AddProp("DragedItemIndex", state.Item2)
						.PriorityHigh()
						.Dispatch();
						
			};

			root.GetCachedComponent<UIDragDropItem> ().OnDragFinish = delegate(GameObject go) {
				new UFAction("Action_CancelDragSupportItem")
					.PriorityHigh()
					.Dispatch();
			
			};
		}

		public GameObject GetRoot ()
		{
			return root;
		}

		public IEnumerator Render (ItemInfoModel item,Tuple<bool,int,int> state , bool selected) {
			// A missing item or state hides the whole slot; Render never shows the root itself.
			if (item == null || state == null) {
				GetRoot().Hide();
			} else      {
				if (!root.GetComponent<UIProperty> ()) {
					root.AddComponent<UIProperty> ();
				}
				root.GetCachedComponent<UIProperty> ().obj = item;
				root.GetCachedComponent<UIProperty> ().obj2 = state;
					
				// set state
				
				root.GetCachedComponent<UIDragDropItem> ().enabled = !state.Item1;// existed
				
				this.txtname.UILabel ().text = item.name;
				this.icon.UISprite ().spriteName = item.icon;
				equiped.SetActiveRecursively(state.Item1);
				// Item3 is shown as a count, e.g. 3 gives "x3".
				txtcount.UILabel().text = "x"+state.Item3;
				flash.UISprite ().color = ColorHelper.GetWeaponColorByRank (item.rank);
				// set new state
				if (selected){
					bg.UISprite ().color = Color.yellow;
					flashbg.Show();
					
				} else {
					bg.UISprite ().color = Color.white;
					flashbg.Hide();
				}
		
			}



			yield return 0;
		}

		GameObject flash;
		GameObject txtname;
		GameObject bg;
		GameObject icon;
		GameObject equiped;
		GameObject triangle;
		GameObject txtcount;
		GameObject flashbg;
	}
