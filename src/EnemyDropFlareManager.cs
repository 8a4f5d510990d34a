/*
 * On OnSignal, spawns one to four flares under the MonsterUI node (the integer Range excludes 5).
 * Each flare starts at the enemy's screen position as a 0–1 fraction of the screen size, e.g.
 * (480, 270) on 960×540 gives (0.5, 0.5), and shows one of two sprites at random.
 */
using UnityEngine;


public class EnemyDropFlareManager : MonoBehaviour
{

	public GameObject FlarePrefab;

	private Vector2 relativeOffset;
	private void OnSignal()
	{
	    int flareCount = UnityEngine.Random.Range(1, 5);
	    for (int i = 0; i < flareCount; i++)
	    {

		    GameObject flare = _Spawner.Spawn(FlarePrefab, Vector3.zero, Quaternion.identity);
		    flare.transform.parent = GameObject.Find("UIRoot/MonsterUI").transform;

		    Vector3 screenPoint = Camera.main.WorldToScreenPoint (gameObject.transform.position);
		    relativeOffset = new Vector2(screenPoint.x / Screen.width, screenPoint.y / Screen.height);

		    EnemyFlare ef = EnemyFlare.Attach(flare);
		    ef.StartScreenPos = relativeOffset;

		    flare.UISprite().spriteName = UnityEngine.Random.value > 0.5f ? "flyflare01" : "flyflare02";
	    }
	}
}
