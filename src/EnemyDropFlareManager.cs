using UnityEngine;


public class EnemyDropFlareManager : MonoBehaviour
{

	public GameObject FlarePrefab;

	private Vector2 screenPos2;
	private void OnSignal()
	{
	    int flareCount = UnityEngine.Random.Range(1, 5);
	    for (int i = 0; i < flareCount; i++)
	    {

		    GameObject flare = _Spawner.Spawn(FlarePrefab, Vector3.zero, Quaternion.identity);
		    flare.transform.parent = GameObject.Find("UIRoot/MonsterUI").transform;

		    Vector3 screenPos3 = Camera.main.WorldToScreenPoint (gameObject.transform.position);
		    screenPos2 = new Vector2(screenPos3.x / Screen.width, screenPos3.y / Screen.height);

		    EnemyFlare ef = EnemyFlare.Attach(flare);
		    ef.StartScreenPos = screenPos2;

		    flare.UISprite().spriteName = UnityEngine.Random.value > 0.5f ? "flyflare01" : "flyflare02";
	    }
	}
}
