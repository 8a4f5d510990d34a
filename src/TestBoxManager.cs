/*
 * Opens a box lid once the hero comes within one unit. It rotates the box_top child's x angle from
 * -90 to -180 over one second, then stores ItemInfo.tag as the hero's test gun and dispatches
 * Action_UseTestGun.
 */
using UnityEngine;

public class TestBoxManager : MonoBehaviour {
	public ItemInfoModel ItemInfo;
	public bool closing = true;
	public bool opening = false;
	float t = 0;
	Vector3 lidAngles;
	GameObject top;
	// Use this for initialization
	void Start () {
		top = gameObject.FindChild("box_top");
		lidAngles = top.transform.eulerAngles;
	}
	
	// Update is called once per frame
	void Update () {
		if(closing){
			if((AIContext.Instance.Hero.transform.position - transform.position).magnitude < 1){
				opening = true;
				closing = false;
			}
		}
		if(opening){
			t += Time.deltaTime;
			lidAngles.x = Mathf.LerpAngle(-90, -180, t);
			top.transform.eulerAngles = lidAngles;
			if(t >= 1){
				GameContextModel.Instance.hero_test_gun_ID = ItemInfo.tag;
				new UFAction("Action_UseTestGun").Dispatch();
				opening = false;
			}
		}
	}

}
