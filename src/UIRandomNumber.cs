using UnityEngine;

public class UIRandomNumber : MonoBehaviour {
	int target;
	bool isUpdate = false;
	int current = 0;
	TweenScale ts;
	float time = 1;
	// Use this for initialization
	void Start () {
		ts = gameObject.GetCachedComponent<TweenScale>();
		ts.enabled = false;
	}
	
	public void Run(int target){
		this.target = target;
		time = 0.5f;
		ts.enabled = true;
		ts.duration = Random.Range(0, 0.3f);
		isUpdate = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(isUpdate){
			if(current == target){
				isUpdate = false;
				ts.enabled = false;
				gameObject.GetCachedComponent<UILabel>().text = target.ToString();
			}else{
				current += target > current ? 1 : -1;
				gameObject.GetCachedComponent<UILabel>().text = current.ToString();
			}
		}
	}
}
