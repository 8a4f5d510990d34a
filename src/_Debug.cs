/*
 * An editor context-menu Send command dispatches Action_ShowWindowWithAnim naming the UI object.
 */
using UnityEngine;

public class _Debug : MonoBehaviour {
	public GameObject UI;
	
	[ContextMenu("Send")]
	void Send(){
		new UFAction("Action_ShowWindowWithAnim")
			.AddProp("currentShow", UI.name)
			.Dispatch();
	}
	
}
