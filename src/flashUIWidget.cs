/*
 * Fades the widget's alpha back and forth between 0 and 1. Each one-way fade takes about 1/1.1 ≈
 * 0.91 seconds.
 */
using UnityEngine;

public class flashUIWidget : MonoBehaviour{
	UIWidget widget;
	// Use this for initialization
	void Start () {
		widget = gameObject.GetCachedComponent<UIWidget>();
	}
	
	
	float t = 0,direction = 1f;
	
	void Update () {
		if(t >= 1){
			direction = -1f;
		}else if(t <= 0){
			direction = 1;
		}
		t += direction * Time.deltaTime*1.1f;
		widget.alpha = Mathf.Lerp(0f, 1f, t);
	}
}
