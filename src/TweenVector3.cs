/*
 * Tweens a bare Vector3 from `from` to `to` and exposes it as `current`; it moves nothing itself.
 * The tutorial adds `current` to the arrow's anchor offset to make the arrow bob.
 */
using UnityEngine;

public class TweenVector3 : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public Vector3 current;

	protected override void OnUpdate (float factor, bool isFinished)
	{
		current = from * (1f - factor) + to * factor;
	}
}
