using UnityEngine;

public class flashUIWidget : MonoBehaviour{
	UIWidget uw;
	// Use this for initialization
	void Start () {
		uw = gameObject.GetCachedComponent<UIWidget>();
	}
	
	
	float t = 0,d = 1f;
	
	void Update () {
		if(t >= 1){
			d = -1f;
		}else if(t <= 0){
			d = 1;
		}
		t += d * Time.deltaTime*1.1f;
		uw.alpha = Mathf.Lerp(0f, 1f, t);
	}
}
