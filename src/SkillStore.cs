/*
 * The skills: the skill rows of ItemInfo, the points the player has spent on each (saved in
 * GameContextModel.list_skill_points, in row order) and the points left, which are the player's
 * level less those spent. A skill is open from its row's level on and takes at most count_limit
 * points. Each point adds default_count percent to the GameContextModel member its row's tag
 * names (skill_crit_increase, skill_hp_limit, ...), which the game reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SkillStore : UFStore<SkillStore>
{
	[Binding]
	private List<ItemInfoModel> skills;
	[Binding]
	private ItemInfoModel SelectedSkill;
	[Binding]
	private int allPoints;
	[Binding]
	private Dictionary<string, Tuple<bool, int, int>> skillState = new Dictionary<string, Tuple<bool, int, int>> ();

	private List<int> points;

	public override IEnumerator Execute (UFAction action)
	{
		switch (action.Type) {
		case "Action_HandleViewInside_UI_skill01":
			Load ();
			yield return EmitChange ();
			break;
		case "Action_SelectSkill":
			Load ();
			SelectedSkill = action.Props ["SelectedSkill"] as ItemInfoModel;
			yield return EmitChange ();
			break;
		case "Action_AddSelectedSkillPoint":
			Load ();
			if (SelectedSkill != null) {
				var i = skills.FindIndex (e => e.ID == SelectedSkill.ID);
				var state = skillState [SelectedSkill.ID];
				if (allPoints > 0 && state.Item1 && state.Item2 < state.Item3) {
					points [i]++;
					Save ();
				}
			}
			yield return EmitChange ();
			break;
		case "Action_ResetSkillPoint":
			Load ();
			points = points.Select (e => 0).ToList ();
			Save ();
			yield return EmitChange ();
			break;
		case "Action_UpdateCurrencyNum":
			if (UIRouter.Instance.GetPrevShow () == "UI_skill01") {
				yield return EmitChange ();
			}
			break;
		}
	}

	/// Reads the skill rows and the spent points, and works out each skill's state and the points left.
	private void Load ()
	{
		skills = StaticDataManager.Instance.ItemInfo.Data.Where (e => e.type == "skill").ToList ();
		var saved = GameContextModel.Instance.list_skill_points.GetSplitList ().Select (e => int.Parse (e)).ToList ();
		points = skills.Select ((e, i) => i < saved.Count ? saved [i] : 0).ToList ();
		var level = GameContextModel.Instance.player_level;
		skillState.Clear ();
		for (int i = 0; i < skills.Count; i++) {
			skillState [skills [i].ID] = new Tuple<bool, int, int> (level >= skills [i].level, points [i], skills [i].count_limit);
		}
		allPoints = level - points.Sum ();
	}

	/// Keeps the spent points and sets the skill bonuses they give.
	private void Save ()
	{
		GameContextModel.Instance.list_skill_points = points.JoinList (",");
		for (int i = 0; i < skills.Count; i++) {
			var member = typeof(GameContextModel).GetProperty (skills [i].tag);
			if (member != null) {
				member.SetValue (GameContextModel.Instance, points [i] * skills [i].default_count / 100f, null);
			}
		}
		Load ();
	}

	public int GetLeftPoint ()
	{
		Load ();
		return allPoints;
	}

	public override Dictionary<string, object> GetInitState ()
	{
		return BindingUtils.CreateBindingDict (this);
	}
}
