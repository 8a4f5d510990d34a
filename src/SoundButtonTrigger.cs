using UnityEngine;

public class SoundButtonTrigger : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnClick(){
		SoundManager.Instance.PlayOneShot(SoundManager.Instance.fx_button);
	}
}
