using UnityEngine;

public class ProtectedItemManager : MonoBehaviour {

	public BattleAgent BA;

	// Use this for initialization
	void Start () {
		BA = gameObject.GetCachedComponent<BattleAgent> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (BA) {
			GameContextModel.Instance.og_protectItem_hp = BA.BaseData.Hp;
		}
	}
}
