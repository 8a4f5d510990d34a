/*
 * Drives one weapon slot that is either an empty purchase slot or an owned weapon, chosen by Item2
 * of a six-value state tuple. Render stores the item and state on the root's UIProperty and
 * toggles child objects to match; the click and drag handlers read them back, so Render must come
 * before any interaction. Clicking a purchase slot opens the shop window, clicking an owned weapon
 * dispatches a select action with Item3 as index, and finishing a drag always dispatches a cancel
 * action.
 */
using UnityEngine;
using System;
using System.Collections;

public class WeaponItem
	{
		private GameObject root;
		public WeaponItem (GameObject root)
		{
			this.root = root;
			flash = GetRoot ().FindChild ("flash");
			
			lock_ = GetRoot ().FindChild ("lock");
			txtname = GetRoot ().FindChild ("txtname");
			bg  = GetRoot ().FindChild ("bg");
			icon = GetRoot ().FindChild ("icon");
			equiped = GetRoot ().FindChild ("selected");
			plus = GetRoot ().FindChild ("plus");
			
			stars = GetRoot().FindChild ("stars");
			star1 = GetRoot ().FindChild ("star01");
			star2 = GetRoot ().FindChild ("star02");
			star3 = GetRoot ().FindChild ("star03");

			flashbg = GetRoot().FindChild ("flashbg");
			newicon = GetRoot ().FindChild ("newicon");
			txtlv = GetRoot ().FindChild ("txtlv");
			upgrade = GetRoot ().FindChild ("upgrade");

			// bind event to control
			UIEventListener.Get (root).onClick = delegate(GameObject go) {
				var state = go.GetCachedComponent<UIProperty> ().obj2 as Tuple<bool,int,int,bool,int,bool>;
				// Item2 of 1 is a purchase slot and 2 an owned weapon; other values make the click
				// do nothing.
				if (state.Item2==1){
					// 购买武器
					new UFAction("Action_ShowWindow")
						.AddProp("currentShow", "UI_shop01")
						.PriorityHigh()
						.Dispatch();
				} else if (state.Item2==2){
					new UFAction("Action_SelectWeapon")
						.AddProp("SelectWeapon", go.GetCachedComponent<UIProperty> ().obj)
						.AddProp("SelectWeaponIndex", state.Item3)
						.PriorityHigh()
						.Dispatch();
				}
			};

			// bind event to draggable panel
			root.GetCachedComponent<UIDragDropItem> ().OnDragBegin= delegate(GameObject go) {
				var state = go.GetCachedComponent<UIProperty> ().obj2 as Tuple<bool,int,int,bool,int,bool>;
				// Only owned weapons start a drag action; Render also disables the drag component
				// on purchase slots.
				if (state.Item2==2){
					new UFAction("Action_StartDragWeaponItem")
						.AddProp("DragedItem", go.GetCachedComponent<UIProperty> ().obj)
						.AddProp("DragedItemIndex", state.Item3)
						.PriorityHigh()
						.Dispatch();
				}
			};

			root.GetCachedComponent<UIDragDropItem> ().OnDragFinish = delegate(GameObject go) {
				new UFAction("Action_CancelDragWeaponItem")
					.PriorityHigh()
					.Dispatch();
			
			};
		}

		public GameObject GetRoot ()
		{
			return root;
		}

		public IEnumerator Render (ItemInfoModel item,Tuple<bool,int,int,bool,int,bool> state , bool selected) {
			// The slot is hidden only when both item and state are null.
			if (item == null && state == null) {
				GetRoot().Hide();
				yield break;
			}

			if (!root.GetComponent<UIProperty> ()) {
				root.AddComponent<UIProperty> ();
			}
			root.GetCachedComponent<UIProperty> ().obj = item;
			root.GetCachedComponent<UIProperty> ().obj2 = state;

			// Item1 marks the weapon as equipped and Item4 shows the new badge.
			equiped.SetActiveRecursively(state.Item1);
			newicon.SetActiveRecursively(state.Item4);

			// set new state
			if (selected){
				bg.UISprite ().color = Color.yellow;
				flashbg.Show();
			} else {
				bg.UISprite ().color = Color.white;
				flashbg.Hide ();
			}

			// set state
			if (state.Item2 == 1) {// new
				// set control
				root.GetCachedComponent<UIDragDropItem> ().enabled = false;
				// A purchase slot shows only the plus marker and the rank 0 flash color, hiding
				// the icon, name, stars, level and upgrade marker.
				lock_.Hide ();
				plus.Show ();
				icon.Hide ();
				txtname.Hide ();
				stars.Hide ();
				txtlv.Hide ();
				upgrade.Hide ();
				// set color
				this.flash.UISprite ().color = ColorHelper.GetWeaponColorByRank (0);
			} else if (state.Item2 == 2) {
				// set color
				flash.UISprite ().color = ColorHelper.GetWeaponColorByRank (item.rank);
				// set control
				root.GetCachedComponent<UIDragDropItem> ().enabled = !state.Item1;// existed
				lock_.Hide ();
				plus.Hide ();
				icon.Show ();
				txtname.Show ();
				// set text&stars
				this.icon.UISprite ().spriteName = item.icon;
				this.txtname.UILabel ().text = item.name;
				this.stars.Show ();
				// Stars fill from star03 down: rank 1 shows one, rank 2 two, rank 3 all three; any
				// other rank leaves the star objects as they were.
				if (item.rank == 1) {
					this.star1.Hide ();
					this.star2.Hide ();
					this.star3.Show ();
				} else if (item.rank == 2) {
					this.star1.Hide ();
					this.star2.Show ();
					this.star3.Show ();
				} else if (item.rank == 3) {
					this.star1.Show ();
					this.star2.Show ();
					this.star3.Show ();
				}

				// Level is Item5, e.g. 4 gives "Lv.4", and Item6 toggles the upgrade marker.
				this.txtlv.UILabel ().text = "Lv." + state.Item5;
				upgrade.SetActiveRecursively(state.Item6);
			}
			yield return 0;
		}

		GameObject flash;
		GameObject lock_;
		GameObject plus;
		GameObject txtname;
		GameObject bg;
		GameObject icon;
		GameObject equiped;

		GameObject stars;
		GameObject star1;
		GameObject star2;
		GameObject star3;
		
		GameObject flashbg;
		GameObject newicon;
		GameObject txtlv;
		GameObject upgrade;
	}
