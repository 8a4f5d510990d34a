/*
 * Every half second after enabling, checks whether the particle system and its children are still
 * alive, then deactivates or destroys the object once all have finished.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class WFX_AutoDestructShuriken : MonoBehaviour
{
	public bool OnlyDeactivate;
	
	void OnEnable()
	{
		StartCoroutine("CheckIfAlive");
	}
	
	IEnumerator CheckIfAlive ()
	{
		while(true) {
			yield return new WaitForSeconds(0.5f);
			if(!particleSystem.IsAlive(true))
			{
				if(OnlyDeactivate)
				{  
					gameObject.SetActive(false);
				}
				else
					GameObject.Destroy(gameObject);
				// Ends the coroutine; if the object is only deactivated, OnEnable starts a new
				// check when it is enabled again.
				break;
			}
		}
	}
}
