/*
 * Each click on the bear swaps its shared material's main texture between bear1 and bear2. Every
 * renderer sharing that material changes too.
 */
using UnityEngine;

public class MenuBearManager : MonoBehaviour {
	public GameObject BearGo;
	public Texture2D bear1;
	public Texture2D bear2;

	MeshRenderer renderer;

	void Start() {
		if (BearGo) {
			renderer = BearGo.GetComponentInChildren<MeshRenderer> ();
			UIEventListener.Get (BearGo).onClick = (go) => {
				if (renderer.sharedMaterial.mainTexture == bear1) {
					renderer.sharedMaterial.mainTexture = bear2;
				} else {
					renderer.sharedMaterial.mainTexture = bear1;
				}
			};
		}
	}

	void Update() {
	
	}
}
