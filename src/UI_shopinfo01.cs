/*
 * Shows the details of a shop item. ShopInfoStore handles Action_HandleViewInside_UI_shopinfo01 by
 * splitting the ShopItem prop on commas into six bound fields and emitting a change.
 * ShopInfoHolder's OnUpdate then binds those fields and writes them into the labels and row
 * colours, and its close button dispatches a history-back action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UF;


public class ShopInfoHolder : UFUIHolder<ShopInfoHolder>
{
	private GameObject root, back, txtbuckscount, txtweaponcount, txtpart1name, part1bg, txtpart1count, txtpart2name, part2bg, txtpart2count, part1, part2;

	// 声明绑定的变量
	[Binding]
	private string bucks;

	[Binding]
	private int weapons;

	[Binding]
	private int part1rank;

	[Binding]
	private int part2rank;


	[Binding]
	private int part1count;

	[Binding]
	private int part2count;

	public override void Init()
	{
		// 绑定相应gameObject
		root = GameObject.Find("UIRoot").FindChild("UI_shopinfo01");
		back = GetRoot().FindChild("close_button");
		txtbuckscount = GetRoot().FindChild("txtbuckscount");
		txtweaponcount = GetRoot().FindChild("txtweaponcount");
		txtpart1name = GetRoot().FindChild("txtpart1name");
		part1bg = GetRoot().FindChild("part1bg");
		txtpart1count = GetRoot().FindChild("txtpart1count");
		txtpart2name = GetRoot().FindChild("txtpart2name");
		part2bg = GetRoot().FindChild("part2bg");
		txtpart2count = GetRoot().FindChild("txtpart2count");
		part1 = GetRoot().FindChild("part1");
		part2 = GetRoot().FindChild("part2");

		// 绑定相应的控件事件
		UIEventListener.Get(back).onClick = (o) =>
		{
			new UF.UFAction("Action_HistroyBack").Dispatch();
		};	

		// 绑定store
		UF.UFStore<ShopInfoStore>.Instance.AddChangeListener(OnUpdate);
	}
	
	/// <summary>
	/// Indexed by rank - 1, so ranks 1 to 3 map to these names and any other rank throws
	/// IndexOutOfRangeException.
	/// </summary>
	private static string[] rank2str = { "COMMON", "RARE", "EPIC" };
	IEnumerator OnUpdate(Dictionary<string, object> state)
	{
		// 自动绑定数据
		this.Bind(state);
		txtbuckscount.UILabel().text = bucks;
		txtweaponcount.UILabel().text = weapons.ToString();

		// A zero first-part count hides the first row and fills only the second; the second row is
		// written in both branches.
		if (part1count == 0)
		{
			part1.Hide();
			txtpart2name.UILabel().text = rank2str[part2rank - 1];
			txtpart2count.UILabel().text = "X" + part2count.ToString();
			part2bg.UISprite().color = ColorHelper.GetWeaponColorByRank(part2rank);
		}
		else
		{
			part1.Show();
			txtpart1name.UILabel().text = rank2str[part1rank - 1];
			txtpart1count.UILabel().text = "X" + part1count.ToString();
			part1bg.UISprite().color = ColorHelper.GetWeaponColorByRank(part1rank);

			txtpart2name.UILabel().text = rank2str[part2rank - 1];
			txtpart2count.UILabel().text = "X" + part2count.ToString();
			part2bg.UISprite().color = ColorHelper.GetWeaponColorByRank(part2rank);
		}

		yield return 0;
	}
	public override GameObject GetRoot()
	{
		return root;
	}
}

public class ShopInfoStore : UFStore<ShopInfoStore>
{


	// 声明绑定变量
	[Binding]
	private string bucks;

	[Binding]
	private int weapons;

	[Binding]
	private int part1rank;

	[Binding]
	private int part2rank;

	[Binding]
	private int part1count;

	[Binding]
	private int part2count;

	[Binding]
	private System.Collections.Generic.List<ItemInfoModel> childItemInfos;



	/// <summary>
	/// Action types other than the one below only yield 0 and leave the state unchanged.
	/// </summary>
	public override IEnumerator Execute(UF.UFAction action)
	{
		// 只执行ShopInfoStore对应的Action
		switch (action.Type)
		{
			case "Action_HandleViewInside_UI_shopinfo01":
				if (action.Props.ContainsKey("ShopItem"))
				{
					AndroidJavaManager.ShowFeatureView();
					// 组合出这个shopinfo相关的info（info类型为List<string>）
					string itemInfo = action.Props["ShopItem"] as string;
					// Fields come in a fixed order: bucks, weapons, part1 rank, part1 count, part2
					// rank, part2 count. For example, "500,2,1,3,2,1" gives bucks "500", 2
					// weapons, 3 parts of rank 1 and 1 part of rank 2. Fewer than six fields or a
					// non-number throws.
					List<string> info = itemInfo.GetSplitList(",");
					// bucks stays a string and is shown exactly as given.
					bucks = info[0];
					weapons = int.Parse(info[1]);
					part1rank = int.Parse(info[2]);
					part1count = int.Parse(info[3]);
					part2rank = int.Parse(info[4]);
					part2count = int.Parse(info[5]);

					yield return EmitChange();
				}
				break;
		}

		yield return 0;
	}

	public override Dictionary<string, object> GetInitState()
	{
		return new Dictionary<string, object>()
		{
			
		};
	}
}
