/*
 * A gun's fire flash: OnStartFiring shows its renderers for a moment, with a random turn and
 * size, then hides them again.
 */
using UnityEngine;

public class testMuzzleFlash : MonoBehaviour
{
	public float showTime = 0.05f;
	private float hideAt = -1f;

	void Start ()
	{
		Show (false);
	}

	public void OnStartFiring ()
	{
		transform.localRotation = Quaternion.Euler (0, 0, Random.Range (0f, 360f));
		transform.localScale = Vector3.one * Random.Range (0.8f, 1.2f);
		Show (true);
		hideAt = Time.time + showTime;
	}

	void Update ()
	{
		if (hideAt >= 0 && Time.time >= hideAt) {
			hideAt = -1f;
			Show (false);
		}
	}

	void Show (bool show)
	{
		foreach (var r in GetComponentsInChildren<Renderer> (true)) {
			r.enabled = show;
		}
	}
}
