/*
 * Each frame turns this object toward the enemy that AIContext reports as closest, if there is
 * one.
 */
using UnityEngine;


public class EnemyPointer : MonoBehaviour
{
	void Update ()
	{
		if (AIContext.Instance)
		{
			GameObject enemy = AIContext.Instance.GetClosedEnemy(gameObject);
			if (enemy)
			{
				transform.LookAt(enemy.transform);
			}
		}
	}
	
}
