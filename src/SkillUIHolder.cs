/*
 * Runs the skill screen. Init finds widgets under UI_skill01, wires buttons to UFActions, and
 * registers OnUpdate with SkillStore. Each store change rebinds the skill list, the selection,
 * allPoints and skillState. OnUpdate then refreshes the currency and points labels, the reset and
 * add-point buttons, and the selected skill's detail panel. Finally it renders every skill through
 * a cached SkillItem per ID, one after another in list order, and updates the shop red point last.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class SkillUIHolder : UFUIHolder<SkillUIHolder>
{
    private GameObject root;
    private GameObject back;
	private GameObject reset;
    private GameObject addskillpoint;
	private GameObject icon;
	private GameObject txtDescription;
	private GameObject txtDescription2;
	private GameObject txtskillname;
	private GameObject txttip;
	private GameObject txtpointsremaining;
	private GameObject shopbtn;
	private GameObject AddGold;
	private GameObject AddBuck;
	public GameObject txtbucks;
	public GameObject txtgolds;
	private GameObject shopredpoint;
	public GameObject infoicon;
	
	[Binding]
    private List<ItemInfoModel> skills;
	[Binding]
    private ItemInfoModel SelectedSkill;
	[Binding]
	private int allPoints;
	
	/// <summary>
	/// Keyed by skill ID. OnUpdate reads Item1 as a flag that must be true to add points, Item2 as
	/// the current level, and Item3 as the value at which Item2 stops taking points. Lookups index
	/// directly, so every listed skill ID and the selected ID must be present or a
	/// KeyNotFoundException is thrown.
	/// </summary>
	[Binding]
    private Dictionary<string, Tuple<bool, int,int>> skillState = new Dictionary<string, Tuple<bool, int, int>>();
	
	
	/// <summary>
	/// Caches one SkillItem per skill ID. Each is built lazily in OnUpdate from the child named by
	/// the skill's model and reused on later updates.
	/// </summary>
	private Dictionary<string, SkillItem> skillItems = new Dictionary<string, SkillItem>();
	
    public override void Init()
    {
        root = GameObject.Find("UIRoot").FindChild("UI_skill01");
        back = GetRoot().FindChild("back_button");
        reset = GetRoot().FindChild("reset");
        addskillpoint = GetRoot().FindChild("addskillpoint");
	    icon = GetRoot().FindChild("icon");
	    txtDescription = GetRoot().FindChild("txtDescription");
	    txtDescription2 = GetRoot().FindChild("txtDescription2");
	    txtskillname = GetRoot().FindChild("txtskillname");
	    txttip = GetRoot().FindChild("txttip");
	    txtpointsremaining = GetRoot().FindChild("txtpointsremaining");
	    shopbtn = GetRoot().FindChild("shopbtn");
		AddGold = GetRoot().FindChild("addgolds");
		AddBuck = GetRoot().FindChild("addbucks");
		txtbucks = GetRoot().FindChild("txtbucks");
		txtgolds = GetRoot().FindChild("txtgolds");
		infoicon = GetRoot().FindChild("infoicon");
		shopredpoint = GetRoot().FindChild("shopredpoint");
		
		UIEventListener.Get(back).onClick = go =>
        {
            new UFAction("Action_ShowWindow")
                .AddProp("currentShow", "UI_main01")
                .Dispatch();
        };

		UIEventListener.Get(reset).onClick = go =>
		{
			new UFAction("Action_ShowDialogWithAnim")
				.AddProp("currentShow", "UI_resetskill01")
				.PriorityHigh()
				.Dispatch();
		};
		
		UIEventListener.Get(addskillpoint).onClick = go =>
		{
			HaloManager.Play(go);
			new UFAction("Action_AddSelectedSkillPoint")
				.Dispatch();
		};

		UIEventListener.Get(shopbtn).onClick = go =>
		{
			new UFAction ("Action_ShowWindow")
			  .AddProp ("currentShow", "UI_shop01")
				.PriorityHigh ().Dispatch ();
		};

		UIEventListener.Get(AddGold).onClick = go =>
		{
			
			new UFAction("Action_ShowDialogWithAnim")
				.AddProp("currentShow", "UI_cash01")
				.AddProp("Currency", "golds_01")
				.Dispatch();
			
		};
		UIEventListener.Get(AddBuck).onClick = go =>
		{
			
			new UFAction("Action_ShowDialogWithAnim")
				.AddProp("currentShow", "UI_cash01")
				.AddProp("Currency", "bucks_01")
				.Dispatch();
			
		};
		UIEventListener.Get(infoicon).onClick = go =>
		{
			new UFAction("Action_ShowDialogWithAnim")
				.AddProp("currentShow", "UI_info")
				.AddProp ("txt", GameContextModel.txt_skill_info)
				.Dispatch();
			
		};
		
		// The cache is emptied before the listener is registered, so the first OnUpdate builds its
		// SkillItems from the current root.
		skillItems.Clear();
	    
	    UFStore<SkillStore>.Instance.AddChangeListener(OnUpdate);
    }
	
	


	
	private IEnumerator OnUpdate(Dictionary<string, object> state)
    {
        BindingUtils.Bind(state, this);

		txtbucks.UILabel ().text = GameContextModel.Instance.bucks.ToString ();
		txtgolds.UILabel ().text = GameContextModel.Instance.golds.ToString ();
	   
	    //可用点数
		txtpointsremaining.UILabel().text = allPoints.ToString();

		// Reset is disabled and grayed when allPoints equals the player level, and enabled in blue
		// otherwise. For example, level 10 with 10 points gives gray and 7 points gives blue. The
		// level-60 check below overrides both, so reset is always disabled at level 60.
		if (allPoints == GameContextModel.Instance.player_level) {
			reset.collider.enabled = false;
			reset.UISprite().color = Color.gray;
		} else {
			reset.collider.enabled = true;
			reset.UISprite().color = Color.blue;
		}

		if (GameContextModel.Instance.player_level == 60) {
			reset.collider.enabled = false;
			reset.UISprite().color = Color.gray;
		}
	    //选中
	    if (SelectedSkill != null)
	    {
		    // The add button hides when Item2 has reached Item3 or Item1 is false. A tuple of
		    // (true, 3, 5) therefore shows it.
		    if (skillState[SelectedSkill.ID].Item2 == skillState[SelectedSkill.ID].Item3 ||
		        !skillState[SelectedSkill.ID].Item1)
		    {
				addskillpoint.Hide ();
		    }
		    else
		    {
				addskillpoint.Show ();
				// With zero points the button stays visible, but its tween is rewound and stopped,
				// its brightness drops to 0.5 and its collider is off. With points left, the
				// tween, full brightness and collider are restored.
				if (allPoints == 0) {
					addskillpoint.GetCachedComponent<TweenUIStretch> ().ResetToBeginning ();
					addskillpoint.GetCachedComponent<TweenUIStretch> ().enabled = false;
					addskillpoint.UISprite ().color = HSBColor.FromColor (addskillpoint.UISprite ().color).B (0.5f).ToColor ();
					addskillpoint.collider.enabled = false;
				} else {
					addskillpoint.GetCachedComponent<TweenUIStretch> ().enabled = true;
					addskillpoint.UISprite ().color = HSBColor.FromColor (addskillpoint.UISprite ().color).B (1f).ToColor ();
					addskillpoint.collider.enabled = true;
				}

		    }

			icon.Show ();
			txtDescription.Show ();
			txtDescription2.Show ();
			txtskillname.Show ();
			txttip.Hide ();

			icon.UISprite ().spriteName = SelectedSkill.icon;
			txtskillname.UILabel ().text = SelectedSkill.name;

			// Item2 of 0 formats the tip with one default_count and hides the next-level line.
			// Item2 of 5 shows only the current value. Any other level shows both: default_count 2
			// at Item2 3 gives 6 now and 8 at the next level.
			if (skillState [SelectedSkill.ID].Item2 == 0) {
				txtDescription.UILabel ().text = string.Format (SelectedSkill.tips, 1 * SelectedSkill.default_count);
				txtDescription2.Hide ();
			} else if(skillState [SelectedSkill.ID].Item2 == 5){
				txtDescription.UILabel ().text = string.Format (SelectedSkill.tips, skillState [SelectedSkill.ID].Item2 * SelectedSkill.default_count);
				txtDescription2.Hide ();
			} else {
				txtDescription.UILabel ().text = string.Format (SelectedSkill.tips, skillState [SelectedSkill.ID].Item2 * SelectedSkill.default_count);
				txtDescription2.UILabel ().text = string.Format ("Next Level: " + SelectedSkill.tips, (skillState [SelectedSkill.ID].Item2 + 1) * SelectedSkill.default_count);
			}
	    }
		else
	    {
			addskillpoint.Hide ();
			icon.Hide ();
			txtDescription.Hide ();
			txtDescription2.Hide ();
			txtskillname.Hide ();
			txttip.Show ();

	    }

	   

		//列表
       	for (int i = 0; i < skills.Count; i++)
       	{
			// A SkillItem is created only the first time an ID appears, so the child lookup by
			// model name runs once per skill.
			if (!skillItems.ContainsKey(skills[i].ID))
			{
				skillItems[skills[i].ID] = new SkillItem(GetRoot().FindChild(skills[i].model));
			}

			// Each item's Render is started through UFDispatcher.RunCoroutine and yielded on in
			// list order. Its highlight flag is true only for the item whose ID matches the
			// selected skill.
			yield return UFDispatcher.RunCoroutine(skillItems[skills[i].ID].Render(skills[i], skillState[skills[i].ID], SelectedSkill!=null && SelectedSkill.ID == skills[i].ID));
		}


        // The shop red point is set after the list loop, so it updates only once every item has
        // been rendered.
        if (UFStore <ShopStore>.Instance.IsShowRedPoint ()) {
			shopredpoint.Show ();
		} else {
			shopredpoint.Hide ();
		}
        
    }

    public override GameObject GetRoot()
    {
        return root;
    }
}
