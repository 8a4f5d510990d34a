/*
 * The mission clock. It starts when the scene starts (ShootingStore enables it) and counts the
 * seconds of play into og_time_used, telling the screens each time; it stops when the game ends.
 */
using UnityEngine;

public class GameInit : MonoBehaviour
{
	private float seconds;

	void OnEnable ()
	{
		seconds = 0;
	}

	void Update ()
	{
		if (!AIContext.Instance || AIContext.Instance.FinishGame) {
			return;
		}
		seconds += Time.deltaTime;
		if (seconds >= 1f) {
			seconds -= 1f;
			GameContextModel.Instance.og_time_used++;
			new UFAction ("Action_ChangeTime").NotFilter ().Dispatch ();
		}
	}
}
