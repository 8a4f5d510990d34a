/*
 * Tweens the relativeOffset of the UIAnchor on the same object from `from` to `to`, so an
 * anchored part slides across the screen in screen fractions (achievement boxes, money boxes,
 * the tutorial arrow).
 */
using UnityEngine;

public class TweenUIAnchor : UITweener
{
	public Vector2 from;
	public Vector2 to;

	protected override void OnUpdate (float factor, bool isFinished)
	{
		UIAnchor anchor = GetComponent<UIAnchor> ();
		if (anchor != null) {
			anchor.relativeOffset = Vector2.Lerp (from, to, factor);
		}
	}
}
