/*
 * Serializable description of a widget tree for a UIGenerate component: each Widget holds NGUI
 * pivot, stretch and anchor settings plus its child widgets, and Sprite and Label add an atlas
 * sprite name or text.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGenerate : MonoBehaviour {
	
	[SerializeField]
	public Widget Root;
	
}

[System.Serializable]
public class Sprite : Widget{
	[SerializeField]
	public UIAtlas atlas;
	[SerializeField]
	public string spriteName;
}

[System.Serializable]
public class Label : Widget{
	[SerializeField]
	public string text;
}

[System.Serializable]
public class Widget  {
	[SerializeField]
	public string name;
	[SerializeField]
	public float alpha;
	[SerializeField]
	public UIWidget.Pivot pivot;
	[SerializeField]
	public UIStretch.Style stretchStyle;
	[SerializeField]
	public Vector2 stretchRelativeSize;
	[SerializeField]
	public UIAnchor.Side anchorSide;
	[SerializeField]
	public Vector2 anchorRelativeOffset;
	[SerializeField]
	public List<Widget> children;
}
