/*
 * A colour as hue, saturation and brightness (each 0..1) plus alpha. The screens grey out a
 * button by taking its colour, setting the brightness with B and turning it back into a Color.
 */
using UnityEngine;

public struct HSBColor
{
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor (float h, float s, float b, float a)
	{
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = a;
	}

	public static HSBColor FromColor (Color color)
	{
		float max = Mathf.Max (color.r, Mathf.Max (color.g, color.b));
		float min = Mathf.Min (color.r, Mathf.Min (color.g, color.b));
		float d = max - min;
		float h = 0f;
		if (d > 0f) {
			if (max == color.r) {
				h = (color.g - color.b) / d;
			} else if (max == color.g) {
				h = 2f + (color.b - color.r) / d;
			} else {
				h = 4f + (color.r - color.g) / d;
			}
			h /= 6f;
			if (h < 0f) {
				h += 1f;
			}
		}
		return new HSBColor (h, max > 0f ? d / max : 0f, max, color.a);
	}

	// A copy with the brightness set to the given value.
	public HSBColor B (float brightness)
	{
		return new HSBColor (h, s, Mathf.Clamp01 (brightness), a);
	}

	public Color ToColor ()
	{
		if (s <= 0f) {
			return new Color (b, b, b, a);
		}
		float sector = Mathf.Repeat (h, 1f) * 6f;
		int i = Mathf.FloorToInt (sector) % 6;
		float f = sector - Mathf.FloorToInt (sector);
		float p = b * (1f - s);
		float q = b * (1f - s * f);
		float t = b * (1f - s * (1f - f));
		switch (i) {
		case 0: return new Color (b, t, p, a);
		case 1: return new Color (q, b, p, a);
		case 2: return new Color (p, b, t, a);
		case 3: return new Color (p, q, b, a);
		case 4: return new Color (t, p, b, a);
		default: return new Color (b, p, q, a);
		}
	}
}
