/*
 * Checks the vehicle's health every frame; once it falls below zero, it explodes, counts the blast
 * toward an achievement, then after two seconds spawns a wreck and hides itself.
 */
using UnityEngine;
using System.Collections;

public class CarManager : MonoBehaviour
{
	private BattleAgent BA;
	IEnumerator Start ()
	{
		BA = gameObject.GetCachedComponent<BattleAgent>();
		while(BA)
		{
			// Strictly below zero, so a health of exactly 0 does not set off the blast.
			if(BA.BaseData.Hp < 0)
			{
				var skill = new Skill("skill_bang", SkillCastorType.Item);
				skill.Emit(BA);
				GameContextModel.Instance.st_oildrum_explode += 1;
				GameContextModel.Instance.CheckAchievement();
				yield return new WaitForSeconds(2f);
				_Spawner.Spawn("Item/DamagedCar", transform.position, transform.rotation);
				gameObject.Hide();
			}
			yield return null;
		}
	}
}
