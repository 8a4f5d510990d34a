/*
 * Drives the box-opening screen. Init looks up the widgets under UI_box01, wires the background
 * tap and subscribes OnUpdate to BoxStore changes. Each change binds the state into the fields and
 * spawns the 3D box model once. When showBox is set, it plays the drop, unlock, lid and slide
 * animation. When showFly is set, it flies the reward at boxState[index] into a money panel or a
 * weapon-part panel. A tap either asks for the next reward or, on the last one, leaves the screen
 * and destroys the spawned model and light.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UF;


public class BoxHolder : UFUIHolder<BoxHolder>
{
	/// <summary>
	/// Widget references filled in Init, except box_lock2 and box_top, which OnUpdate looks up
	/// after attaching the spawned model, and box3D and light, which OnUpdate spawns and the close
	/// path destroys.
	/// </summary>
	private GameObject root, boxpart, box, txttap, _bg, redpoint, txtpointcount, flygun, flymoney, bgpart, gunpart, gun, gunlight, txtname, txtcount, star01, star02, star03, progress, txtpartinfo, moneypart, txtmoneycount, txtmoneyname, moneyicon, box_lock2, box_top,box3D,
		light, flashlight;

	// 声明绑定的变量
	[Binding]
	private bool showBox;

	[Binding]
	private int thingNum;

	/// <summary>
	/// One entry per reward: Item1 picks the panel (1 or 2 money, 3 weapon part), Item2 is the
	/// item, Item3 the amount shown after "x", and Item4 the part count the progress animation
	/// starts from.
	/// </summary>
	[Binding]
	private List<System.Tuple<int, ItemInfoModel, int, int>> boxState = new List<System.Tuple<int, ItemInfoModel, int, int>>();

	[Binding]
	private ItemInfoModel item;

	[Binding]
	private int index;

	[Binding]
	private bool showFly;

	/// <summary>
	/// Set by the first closing tap so later taps return early instead of dispatching navigation
	/// again; OnUpdate clears it on every store change.
	/// </summary>
	bool closing = false;
	public override void Init()
	{
		// 绑定相应gameObject
		root = GameObject.Find("UIRoot").FindChild("UI_box01");
		boxpart = GetRoot().FindChild("boxpart");
		box = GetRoot().FindChild("box");
		txttap = GetRoot().FindChild("txttap");
		_bg = GetRoot().FindChild("_bg");
		redpoint = GetRoot().FindChild("redpoint");
		txtpointcount = GetRoot().FindChild("txtpointcount");

		flygun = GetRoot().FindChild("flygun");
		flymoney = GetRoot().FindChild("flymoney");

		gunpart = GetRoot().FindChild("gunpart");
		gun = GetRoot().FindChild("gun");
		gunlight = GetRoot().FindChild("gunlight");
		txtname = GetRoot().FindChild("txtname");
		txtcount = GetRoot().FindChild("txtcount");
		progress = GetRoot().FindChild("progress");
		txtpartinfo = GetRoot().FindChild("txtpartinfo");
		star01 = GetRoot().FindChild("star01");
		star02 = GetRoot().FindChild("star02");
		star03 = GetRoot().FindChild("star03");

		moneypart = GetRoot().FindChild("moneypart");
		txtmoneycount = GetRoot().FindChild("txtmoneycount");
		txtmoneyname = GetRoot().FindChild("txtmoneyname");
		moneyicon = GetRoot().FindChild("moneyicon");

		flashlight = GetRoot().FindChild("flashlight");
		bgpart = GetRoot().FindChild("bgpart");

		// 绑定相应的控件事件
		UIEventListener.Get(_bg).onClick = (o) =>
		{
			// Only a tap on the last reward closes the screen; any other index dispatches
			// Action_BoxNextThing instead.
			if (boxState != null && index == boxState.Count - 1)
			{
				UnityEngine.Debug.Log("###UIRouter.Instance.GetPrevShow():" + UIRouter.Instance.GetPrevShow());
				// From the limited-time offer or the daily window the screen goes to UI_main01,
				// from anywhere else it goes back through history; every branch destroys box3D and
				// light so the next OnUpdate spawns fresh ones.
				if (UIRouter.Instance.GetPrevShow() == "UI_limitedtimeoffer01")
				{
					if (closing)
					{
						return;
					}
					closing = true;
					new UFAction("Action_ShowWindow").AddProp("currentShow", "UI_main01").PriorityHigh().Dispatch();
					if (box3D)
					{
						DestroyImmediate(box3D);
						box3D = null;
					}
					if (light)
					{
						DestroyImmediate(light);
						light = null;
					}
				}
				else if (UIRouter.Instance.GetPrevShow() == "UI_daliy01")
				{
					if (closing)
					{
						return;
					}
					closing = true;
					new UFAction("Action_ShowWindow").AddProp("currentShow", "UI_main01").PriorityHigh().Dispatch();
					if (box3D)
					{
						DestroyImmediate(box3D);
						box3D = null;
					}
					if (light)
					{
						DestroyImmediate(light);
						light = null;
					}
				}
				else
				{
					if (closing)
					{
						return;
					}
					closing = true;
					new UF.UFAction("Action_HistroyBack").PriorityHigh().Dispatch();
					if (box3D)
					{
						DestroyImmediate(box3D);
						box3D = null;
					}
					if (light)
					{
						DestroyImmediate(light);
						light = null;
					}
				}
			}
			else
			{
				new UF.UFAction("Action_BoxNextThing").PriorityHigh().Dispatch();
			}
		};
		// 绑定store
		UF.UFStore<BoxStore>.Instance.AddChangeListener(OnUpdate);
	}
	IEnumerator OnUpdate(Dictionary<string, object> state)
	{
		// 自动绑定数据
		this.Bind(state);
		closing = false;
		// Unity's overloaded null check spawns the model only while none exists; scale follows
		// screen width, e.g. 1080 px gives 1080 / 200 = 5.4.
		if (!box3D)
		{
			// 设置box
			box3D = _Spawner.Spawn(item.model, Vector3.zero, Quaternion.identity);

			box3D.transform.parent = box.transform;
			box3D.transform.localPosition = new Vector3(0f, -40f, 0f);
			box3D.transform.localEulerAngles = new Vector3(0.8f, -162f, 0f);
			box3D.transform.localScale = Vector3.one * Screen.width / 200f;

			box_lock2 = GetRoot().FindChild("box_lock2");
			box_top = GetRoot().FindChild("box_top");
		}
		// Fly sprites and both reward panels start hidden on every update, so only the branch for
		// the current reward shows one.
		flygun.Hide();
		flymoney.Hide();

		gunpart.Hide();
		moneypart.Hide();
		if (showBox)
		{
			// 上箱子
			boxpart.transform.localPosition = Vector3.zero;
			boxpart.Show();
			// Lock and lid are reset to their closed angles first; 270 on the lid equals the -90
			// its animation starts from.
			box_lock2.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
			box_top.transform.localEulerAngles = new Vector3(270f, 0f, 0f);
			bgpart.Hide();
			redpoint.Hide();
			var tap = txttap.UILabel();
			tap.alpha = 0;
			// Each loop runs about 1 / step frames, yielding once per frame: 0.04 gives about 25
			// frames, 0.1 about 10, 0.05 about 20, 0.01 about 100. Here the curve eases the box
			// from y = 500 down to 0.
			for (float i = 0f; i < 1f;)
			{
				i += 0.04f;
				box.transform.SetLocalPositionY(Mathf.Lerp(500, 0f, box.GetCachedComponent<UIProperty>().animationCurve.Evaluate(i)));
				yield return null;
			}
			tap.alpha = 0;

			for (float i = 0f; i < 1f;)
			{
				i += 0.1f;
				box_lock2.transform.localEulerAngles = new Vector3(Mathf.Lerp(90f, 270, i), 0f, 0f);
				yield return null;
			}

			for (float i = 0f; i < 1f;)
			{
				i += 0.1f;
				box_top.transform.localEulerAngles = new Vector3(Mathf.Lerp(-90f, -165f, box.GetCachedComponent<UIProperty>().animationCurve.Evaluate(i)), 0f, 0f);
				yield return null;
			}
			yield return new SimpleWaitForSeconds(.3f);
			// Slides the box part left by up to -0.25 of relative anchor offset as the curve goes
			// from 0 to 1.
			for (float i = 0f; i < 1f;)
			{
				i += 0.05f;
				boxpart.GetCachedComponent<UIAnchor>().enabled = true;
				boxpart.GetCachedComponent<UIAnchor>().relativeOffset = new Vector2(box.GetCachedComponent<UIProperty>().animationCurve.Evaluate(i) * -0.25f, 0);
				yield return null;
			}
			bgpart.Show();
			for (float i = 0f; i < 1f;)
			{
				i += 0.1f;
				bgpart.GetCachedComponent<UIWidget>().alpha = i;
				yield return null;
			}

			// Spawned once and parented to the box model, so destroying the model also removes it.
			if (!light)
			{
				light = _Spawner.Spawn("_SkillEffect/boxlight");
				light.transform.parent = box3D.transform;
				light.transform.localScale = Vector3.one;
				light.transform.localPosition = Vector3.zero;
			}
		}

		if (showFly)
		{
			// 飞配件和钱
			if (thingNum - 1 != 0)
			{
				redpoint.Show();
				txtpointcount.UILabel().text = (thingNum - 1).ToString();
			}
			else
			{
				redpoint.Hide();
			}

			if (boxState[index].Item1 == 1 || boxState[index].Item1 == 2)
			{
				// 钱
				flymoney.Show();
				flymoney.UISprite().spriteName = boxState[index].Item2.icon;
				float i = 0f;
				var startPosition = flymoney.transform.position;
				// The sprite grows from 0.01 to full scale while moving to the money icon over
				// about 20 frames, then the money panel fades in over about 100.
				while (i < 1f) {
					i += 0.05f;
					flymoney.transform.localScale = Vector3.Lerp(Vector3.one * 0.01f, Vector3.one, i);
					flymoney.transform.position = Vector3.Lerp(startPosition, moneyicon.transform.position, i);
					yield return null;
				}
				flymoney.Hide();

				txtmoneyname.UILabel().text = boxState[index].Item2.name;
				txtmoneycount.UILabel().text = "x" + boxState[index].Item3;
				moneyicon.UISprite().spriteName = boxState[index].Item2.icon;
				moneypart.Show();
				i = 0f;
				while (i < 1f) {
					i += 0.01f;
					moneypart.GetCachedComponent<UIWidget>().alpha = Mathf.Lerp(0f, 1f, i);
					yield return null;
				}

			}
			else if (boxState[index].Item1 == 3)
			{
				// 配件
				flygun.Show();
				flygun.transform.localScale = Vector3.one * 0.01f;
				gunlight.UISprite().color = ColorHelper.GetWeaponColorByRank(boxState[index].Item2.rank);
				flygun.UISprite().spriteName = boxState[index].Item2.icon;
				gun.UISprite().spriteName = boxState[index].Item2.icon;
				float i = 0f;
				var startPosition = flygun.transform.position;
				while (i < 1f) {
					i += 0.05f;
					flygun.transform.localScale = Vector3.Lerp(Vector3.one * 0.01f, Vector3.one, i);
					flygun.transform.position = Vector3.Lerp(startPosition, gun.transform.position, i);
					yield return null;
				}
				flygun.Hide();
				gunpart.Show();
				txtcount.UILabel().text = "x" + boxState[index].Item3;
				// count is the parts needed for the next level, and 0 shows MAX; reaching a
				// nonzero requirement switches the bar to progress_02 and shows flashlight.
				var count = InfoModelHelper.GetWeaponCurrentLevelUpPartCount(boxState[index].Item2);
				txtpartinfo.UILabel().text = InfoModelHelper.GetWeaponCount(boxState[index].Item2) + "/" + (count != 0 ? count.ToString() : "MAX");

				if (count != 0 && InfoModelHelper.GetWeaponCount(boxState[index].Item2) >= count)
				{
					flashlight.Show();
					progress.UISprite().spriteName = "progress_02";
				}
				else
				{
					flashlight.Hide();
					progress.UISprite().spriteName = "progress_03";
				}

				txtname.UILabel().text = boxState[index].Item2.name;
				// Rank 1 hides two stars and rank 2 hides one; other ranks leave the stars as they
				// are.
				if (boxState[index].Item2.rank == 1)
				{
					star01.Hide();
					star02.Hide();
				}
				else if (boxState[index].Item2.rank == 2)
				{
					star01.Hide();
				}
				i = 0f;
				while (i < 1f) {
					i += 0.01f;
					gunpart.GetCachedComponent<UIWidget>().alpha = Mathf.Lerp(0f, 1f, i);
					yield return null;
				}

				// Run on the dispatcher rather than yielded, so this update ends while the counter
				// animates.
				UFDispatcher.RunCoroutine(handleProgress());
			}

		}
	}

	/// <summary>
	/// Animates the label and bar from Item4 to the owned count: with Item4 3, owned 7 and parts
	/// 10, the fill goes 0.3 to 0.7 and at i = 0.5 the label reads 3 + (int)(4 * 0.5) = 5/10. With
	/// parts 0 the label shows MAX and the fill is set to 1 after the loop.
	/// </summary>
	IEnumerator handleProgress()
	{
		var parts = InfoModelHelper.GetWeaponCurrentLevelUpPartCount(boxState[index].Item2);
		var startFill = boxState[index].Item4 * 1f / parts;
		var endFill = InfoModelHelper.GetWeaponCount(boxState[index].Item2) * 1f / parts;
		float i = 0f;
		while (i < 1f)
		{
			i += 0.05f;
			txtpartinfo.UILabel().text = (boxState[index].Item4 + (int)((InfoModelHelper.GetWeaponCount(boxState[index].Item2) - boxState[index].Item4) * i)) + "/" + (parts != 0 ? parts.ToString() : "MAX");
			progress.UISprite().fillAmount = Mathf.Lerp(startFill, endFill, i);
			yield return null;
		}
		if (parts == 0)
		{
			txtpartinfo.UILabel().text = (boxState[index].Item4 + (int)((InfoModelHelper.GetWeaponCount(boxState[index].Item2) - boxState[index].Item4) * i)) + "/" + (parts != 0 ? parts.ToString() : "MAX");
			progress.UISprite().fillAmount = 1f;
		}
	}
	public override GameObject GetRoot()
	{
		return root;
	}
}
