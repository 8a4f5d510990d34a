/*
 * Turns the muzzle flash on and sets firing when the object starts, unless time is paused;
 * stopping clears both.
 */
using UnityEngine;

public class AutoFire : MonoBehaviour
{
	public Transform spawnPoint;
	public bool firing;

	public GameObject muzzleFlashFront;

	void Awake ()
	{
		muzzleFlashFront.active = false;
		// Without a spawn point, the object's own transform is used.
		if (spawnPoint == null) {
			spawnPoint = transform;
		}
	}
	
	void Start()
    {
        this.OnStartFire();
	}

    private void OnStartFire()
    {
        if (Time.timeScale == 0)
        {
            return;
        }

        firing = true;
        muzzleFlashFront.active = true;
    }

	private void OnStopFire()
    {
		firing = false;
		muzzleFlashFront.active = false;
	}
}
