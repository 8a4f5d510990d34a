/*
 * Steps a label's number toward a target set by Run, one unit per frame. A scale tween is enabled
 * while counting and disabled when the target is shown.
 */
using UnityEngine;

public class UIRandomNumber : MonoBehaviour {
	int target;
	bool isUpdate = false;
	int current = 0;
	TweenScale tweenScale;
	float time = 1;
	// Use this for initialization
	void Start () {
		tweenScale = gameObject.GetCachedComponent<TweenScale>();
		tweenScale.enabled = false;
	}
	
	public void Run(int target){
		this.target = target;
		time = 0.5f;
		tweenScale.enabled = true;
		tweenScale.duration = Random.Range(0, 0.3f);
		isUpdate = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(isUpdate){
			if(current == target){
				isUpdate = false;
				tweenScale.enabled = false;
				gameObject.GetCachedComponent<UILabel>().text = target.ToString();
			}else{
				// current is kept between runs, so counting from 0 to 120 takes 120 frames, and a
				// later run starts from the last value.
				current += target > current ? 1 : -1;
				gameObject.GetCachedComponent<UILabel>().text = current.ToString();
			}
		}
	}
}
