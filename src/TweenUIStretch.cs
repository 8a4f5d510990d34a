/*
 * Tweens the relativeSize of the UIStretch on the same object from `from` to `to`, so a
 * stretched sprite grows and shrinks with the screen (the pulsing skill point button).
 */
using UnityEngine;

public class TweenUIStretch : UITweener
{
	public Vector2 from = Vector2.one;
	public Vector2 to = Vector2.one;

	protected override void OnUpdate (float factor, bool isFinished)
	{
		UIStretch stretch = GetComponent<UIStretch> ();
		if (stretch != null) {
			stretch.relativeSize = Vector2.Lerp (from, to, factor);
		}
	}
}
