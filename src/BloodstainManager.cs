/*
 * Spawns ground effects when an OnSignal message arrives, unless the AI run level is Low: either a
 * poison puddle flagged as poison or a blood stain, both at height 0.01, and always an explosion
 * effect at height 1.5.
 */
using UnityEngine;


public class BloodstainManager : MonoBehaviour
{
	public bool IsPoison;
	public GameObject Blood;
	public GameObject Poison;
	public GameObject Explosion;

	private void OnSignal()
	{
		if (AIContext.Instance.runLevel == RunLevel.Low)
		{
			return;
		}
		if (IsPoison) //是否沼泽（药水砸碎是喷射液体是跟普通不一样的表现，用这个做区分）
		{
			GameObject poison = _Spawner.Spawn(Poison, gameObject.transform.position, Quaternion.identity);
			poison.GetCachedComponent<BloodstainEffect>().IsPoison = true;
			poison.transform.SetPositionY(0.01f);
		}
		else
		{
			GameObject blood = _Spawner.Spawn (Blood, gameObject.transform.position, Quaternion.identity);
			blood.transform.SetPositionY (0.01f);
		}
		GameObject explosion = _Spawner.Spawn (Explosion, gameObject.transform.position, Quaternion.identity);
		explosion.transform.SetPositionY (1.5f);
	}
}
