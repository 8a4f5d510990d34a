/*
 * Points an edge-of-screen arrow, plus an optional icon, at this object while it is off screen.
 * Start spawns both under the IndicatorUI node, hidden. LateUpdate decides visibility from
 * ThingType and the game state. It clamps the viewport position to the screen edge, rotates the
 * arrow toward that edge and places the icon just inside it. DestroyIndicator removes both.
 */
using System;

using UnityEngine;


public class ThingIndicator : MonoBehaviour
{
	public GameObject IndicatorPrefab;
	GameObject indicator;

	public GameObject IconPrefab;
	GameObject icon;

	public IndicatorThingType ThingType;
	public void Start()
	{
		// Returning early when an indicator exists stops a repeated Start from spawning a second
		// set.
		if (indicator)
		{
			return;
		}
		indicator = _Spawner.Spawn(IndicatorPrefab, Vector3.zero, Quaternion.identity);
		indicator.transform.parent = GameObject.Find("UIRoot/IndicatorUI").transform;
		indicator.transform.eulerAngles = new Vector3(0, 0, 45);
		if (indicator)
		{
			indicator.Hide();
		}

		if (IconPrefab)
		{
			icon = _Spawner.Spawn(IconPrefab, Vector3.zero, Quaternion.identity);
			icon.transform.parent = GameObject.Find("UIRoot/IndicatorUI").transform;
			icon.transform.eulerAngles = Vector3.zero;
		}
		if (icon)
		{
			icon.Hide();
		}
	}
	void LateUpdate()
	{

		// Each early exit hides both widgets, so nothing stays visible from an earlier frame.
		if (!gameObject || !indicator)
		{
			if (indicator)
			{
				indicator.Hide();
			}
			if (icon)
			{
				icon.Hide();
			}
			return;
		}

		if (AIContext.Instance == null)
		{
			if (indicator)
			{
				indicator.Hide();
			}
			if (icon)
			{
				icon.Hide();
			}
			return;
		}
		if (AIContext.Instance == null || !AIContext.Instance.BeginGame)
		{
			if (indicator)
			{
				indicator.Hide();
			}
			if (icon)
			{
				icon.Hide();
			}
			return;
		}

		if (AIContext.Instance == null || AIContext.Instance.FinishGame)
		{
			if (indicator)
			{
				indicator.Hide();
			}
			if (icon)
			{
				icon.Hide();
			}
			return;
		}

		bool show = false; //是否显示指针

		if (ThingType == IndicatorThingType.None)
		{
			show = true;
		}
		else if (ThingType == IndicatorThingType.Trash)
		{

			TrashManager trash = gameObject.GetCachedComponent<TrashManager>();
			// Trash shows only while it belongs to the current part, is not yet opened and its
			// TrashManager is enabled.
			if (trash.SpwanInfo.part_index == AIContext.Instance.currentPartIndex)
			{
				show = true;

				if (AIContext.Instance.CurrentTrashOpened[trash.Index] || !trash.enabled)
				{
					show = false; //已经开启，则不显示
				}
				else
				{
					show = true;
				}
			}
			else
			{
				show = false;
			}
		}
		else if (ThingType == IndicatorThingType.Door)
		{
			// Parts here are indexed from one, hence the minus one. Once the current part's
			// enemies are recorded dead, the arrow follows that door's IsOpen flag.
			if (AIContext.Instance.CurrentEnemyDead.Count > 0 && AIContext.Instance.CurrentEnemyDead[AIContext.Instance.currentPartIndex - 1])
			{
				MapDoor doorComponent = gameObject.GetCachedComponent<MapDoor>();
				int doorIndex = doorComponent.DoorIndex; 
				show = true;
				show = AIContext.Instance.MapDoors[doorIndex].IsOpen;
			}
			else
			{
				show = false;
			}


		}


		Vector3 screenPos = Camera.main.WorldToViewportPoint(transform.position);


		// Viewport values run 0–1 across the screen. Beyond 2 on either axis, the widgets keep the
		// state they had last frame.
		if (screenPos.x > 2 || screenPos.y > 2)
		{
			return;
		}
		
		int eulerZ = 0;

		bool yOut = false; //是否超出屏幕边缘
		bool xOut = false; //是否超出屏幕边缘
		if (show)
		{
			if (screenPos.y >= 1)
			{
				screenPos.y = 1;
				yOut = true;
				eulerZ = 0;
			}
			else if (screenPos.y <= 0)
			{
				screenPos.y = 0;
				yOut = true;
				eulerZ = 180;
			}
			else
			{
				yOut = false;
			}

			// The x check runs after y, so at a corner the side rotation wins. For example, (1.4,
			// 1.2) becomes (1, 1) with eulerZ 270.
			if (screenPos.x >= 1)
			{
				screenPos.x = 1;
				xOut = true;
				eulerZ = 270;
			}
			else if (screenPos.x <= 0)
			{
				screenPos.x = 0;
				xOut = true;
				eulerZ = 90;
			}
			else
			{
				xOut = false;
			}

			// A target that is on screen needs no arrow, so show stays true only when an axis was
			// clamped.
			if ((xOut || yOut) )
			{
				show = true;
			}
			else
			{
				show = false;
			}
		}

		if (Time.timeScale == 0 || AIContext.Instance.FinishGame)
		{
			show = false;
		}

		if (show)
		{
			if (indicator)
			{
				indicator.Show();
			}
			if (icon)
			{
				icon.Show();
			}
		}
		else
		{
			if (indicator)
			{
				indicator.Hide();
			}
			if (icon)
			{
				icon.Hide();
			}
		}

		if (indicator)
		{
			indicator.transform.eulerAngles = new Vector3(0, 0, eulerZ);
		}

		if (indicator)
		{
			indicator.GetCachedComponent<UIAnchor>().relativeOffset = screenPos;
		}
		if (icon)
		{
			// Places the icon just inside the arrow: 0.05 below a top arrow, 0.05 above a bottom
			// one, and at x 0.03 or 0.97 for the left and right edges.
			if (eulerZ == 0)
			{
				icon.GetCachedComponent<UIAnchor>().relativeOffset = screenPos + new Vector3(0, -0.05f, 0);
			}
			else if (eulerZ == 90)
			{
				icon.GetCachedComponent<UIAnchor>().relativeOffset = new Vector2(0.03f, screenPos.y);
			}
			else if (eulerZ == 180)
			{
				icon.GetCachedComponent<UIAnchor>().relativeOffset = screenPos + new Vector3(0, 0.05f, 0);
			}
			else if (eulerZ == 270)
			{
				icon.GetCachedComponent<UIAnchor>().relativeOffset = new Vector2(0.97f, screenPos.y);
			}
		}
	}


	public void DestroyIndicator()
	{
		UnityEngine.Object.DestroyImmediate(indicator);
		indicator = null;
		UnityEngine.Object.DestroyImmediate(icon);
		icon = null;
	}
}
