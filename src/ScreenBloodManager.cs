/*
 * When attacked, dispatches two high-priority actions, the second carrying this object's
 * BattleAgent as heroBattleAgent.
 */
using UnityEngine;

public class ScreenBloodManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	void OnAttacked(){
		UFAction changeBloods = new UFAction ("Action_ChangeBloods");
		changeBloods.PriorityHigh().Dispatch ();

		UFAction heroAttacked = new UFAction ("Action_HeroAttacked");
		heroAttacked.AddProp ("heroBattleAgent", gameObject.GetCachedComponent<BattleAgent>()).PriorityHigh().Dispatch ();
	}
}
