/*
 * Flies a UI flare from StartScreenPos to the screen centre (0.5, 0.5) by advancing t, then
 * returns it to the spawner and dispatches Action_UpdateOgXp.
 */
using UnityEngine;


public class EnemyFlare : MonoBehaviour
{

	public Vector2 StartScreenPos;
	public float t; //t系数: 飞向屏幕中心的进度
	public float r;

	public static EnemyFlare Attach(GameObject go)
	{
		if(!go.GetComponent<EnemyFlare>())
		{
			go.AddComponent<EnemyFlare>();
		}
		EnemyFlare ef = go.GetComponent<EnemyFlare>();
		ef.t = 0;
		return ef;
	}
	void Start()
	{
		r = UnityEngine.Random.Range(0.5f, 1.5f);
	}
	void Update()
	{
		// The step per frame is 0.015 × r, with r between 0.5 and 1.5, so a flight lasts about 44
		// to 133 frames rather than a fixed time.
		t += 0.015f*r;
		gameObject.GetCachedComponent<UIAnchor>().relativeOffset = Vector2.Lerp(StartScreenPos, Vector2.one * 0.5f, t);
		if(t >= 1)
		{
			_Spawner.Recovery(gameObject);
			UFAction action = new UFAction( "Action_UpdateOgXp" );
			action.Dispatch();
		}
	}
}
