using UnityEngine;

public class ScreenBloodManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	void OnAttacked(){
		UFAction act = new UFAction ("Action_ChangeBloods");
		act.PriorityHigh().Dispatch ();

		UFAction act2 = new UFAction ("Action_HeroAttacked");
		act2.AddProp ("heroBattleAgent", gameObject.GetCachedComponent<BattleAgent>()).PriorityHigh().Dispatch ();
	}
}
