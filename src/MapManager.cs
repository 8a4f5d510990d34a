/*
 * Shows a mission map made of pooled icons, each carrying a child line that links it to the next
 * icon. Start fills the pools once, and MapUpdate must come after it. MapUpdate returns every
 * object to the pools, then takes one icon and one line per mission, keyed by the mission's map_co
 * string, and styles them from its state tuple. It sets LoopNum to 100, so the next 100 Update
 * calls place every icon on a 7-row, 12-column grid and stretch and turn each line toward the
 * following icon. The last line is aimed at nextIcon when that is set, or shrunk to zero length.
 * Clicking an icon scrolls the map through loopMap and dispatches an action carrying the mission.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class MapManager : MonoBehaviour
{
    public GameObject prefab;

    public GameObject linePrefab;

    public GameObject nextIcon;

    private int rows = 7;

    private int columns = 12;

    /// <summary>
    /// Only this many icon-and-line pairs exist; if MapUpdate gets more missions, the stacks run
    /// empty and Pop throws InvalidOperationException.
    /// </summary>
    private int maxIcons = 8;

    /// <summary>
    /// Grid origin at the lower left of a screen-sized area scaled by 0.72, read once when the
    /// component is constructed. For 1280x720, initX is -460.8 and initY is -272.16, since initY
    /// also carries a 1.05 factor.
    /// </summary>
    private float initX = -Screen.width * scale / 2;

    private float initY = -Screen.height * scale * 1.05f / 2;

    /// <summary>
    /// Icons and their lines in use, both keyed by the mission's map_co.
    /// </summary>
    private Dictionary<string, GameObject> showIcons = new Dictionary<string, GameObject>();

    private Dictionary<string, GameObject> showLines = new Dictionary<string, GameObject>();

    private Stack<GameObject> iconCache = new Stack<GameObject>();

    private Stack<GameObject> lineCache = new Stack<GameObject>();

    /// <summary>
    /// The same keys in mission order; this order decides which icon each line points to.
    /// </summary>
    private List<string> iconCoords = new List<string>();

    public List<MissionInfoModel> Missions = new List<MissionInfoModel>();

    private bool started;

    /// <summary>
    /// Static because instance field initializers such as initX and initY may not read instance
    /// fields.
    /// </summary>
    private static float scale = 0.72f;

    public LoopMap loopMap;

    /// <summary>
    /// Frames left in which Update lays out all icons and lines again; MapUpdate sets it to 100.
    /// </summary>
    public int LoopNum;

    public void Start()
    {
        // Repeated Start calls do nothing, so the pools are filled only once.
        if (started)
        {
            return;
        }

        // 初始化
        for (int i = 0; i < maxIcons; i++)
        {
            var go = _Spawner.Spawn(prefab, Vector3.zero, Quaternion.identity);
            go.transform.parent = this.gameObject.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            iconCache.Push(go);

            go.Hide();

            // go is declared inside the loop body, so each handler captures its own icon.
            UIEventListener.Get(go.FindChild("icon")).onClick = (g) => 
            {
                // The clicked sprite's parent is the icon root, which MapUpdate renames to the
                // mission's map_co; First throws if no mission matches.
                var m = Missions.Where(e => e.map_co == g.transform.parent.name).First();

                loopMap.SetMissionName(m, go);

                // Takes the map container three levels up and shifts it left by the icon's world x
                // in local units, moving the clicked icon toward x 0. The clamp below stops the
                // map from moving right past 0.
                var mapsPos = g.transform.parent.parent.parent.transform.localPosition;
                mapsPos.x -= g.transform.position.x / g.transform.lossyScale.x;

                // This flag is cleared before the zero-length drag call below is fired on the
                // container's parent.
                loopMap.isDispatchHideMissionDetailInfo = false;

                g.transform.parent.parent.parent.parent.gameObject.GetCachedComponent<UIEventListener>().onDrag(g.transform.parent.parent.parent.gameObject, Vector2.zero);

                if (mapsPos.x > 0)
                {
                    mapsPos.x = 0;
                }
                
                loopMap.SetTarget(mapsPos);

                var action = new UFAction("Action_ShowMissionDetailInfo");

                // The mission travels in the icon's UIProperty.obj, which MapUpdate sets.
                action.AddProp("currentMission", g.GetCachedComponent<UIProperty>().obj).Dispatch();
            };

            var goLine = _Spawner.Spawn(linePrefab, Vector3.zero, Quaternion.identity);
           
            // The line is parented to its icon, so a zero local position starts it at the icon's
            // origin.
            goLine.transform.parent = go.transform;
            goLine.transform.localPosition = Vector3.zero;
            goLine.transform.localRotation = Quaternion.identity;
            lineCache.Push(goLine);
            
            goLine.Hide();
        }

        started = true;
    }

    private void Update()
    {
        // There is nothing to place until MapUpdate has run with at least one mission.
        if (iconCoords.Count <= 0 || showIcons.Count <= 0)
        {
            return;
        }
        
        // Once the layout frames run out, only a set nextIcon keeps the last line updating every
        // frame.
        if (LoopNum <= 0 && !nextIcon)
        {
            return;
        }
        if (LoopNum > 0)
        {
            LoopNum--;
            for (int i = 0; i < iconCoords.Count; i++)
            {
                // For example, "C_5" gives row 5, column 5. On 1280x720 that places x at -460.8 +
                // 5*76.8 = -76.8 and y at -272.16 + 5*74.06, about 98.1.
                var cell = getPos(iconCoords[i]);
                // The column (cell.y) sets x across 12 equal widths, and the row (cell.x) sets y
                // across 7 equal heights.
                showIcons[iconCoords[i]].transform.localPosition
                    = new Vector3(initX + Screen.width * scale * 1.0f / columns * cell.y,
                                  initY + Screen.height * scale * 1.0f / rows * cell.x, 0);
            }
            for (int i = 0; i < iconCoords.Count - 1; i++)
            {
                var lineSize = showLines[iconCoords[i]].GetCachedComponent<UIStretch>().relativeSize;
                // The line's length is the distance to the next icon as a fraction of screen
                // width: 153.6 units on a 1280-wide screen gives 0.12.
                lineSize.x = Vector3.Magnitude(showIcons[iconCoords[i + 1]].transform.localPosition 
                            - showIcons[iconCoords[i]].transform.localPosition) / Screen.width;
                showLines[iconCoords[i]].GetCachedComponent<UIStretch>().relativeSize = lineSize;
                showLines[iconCoords[i]].GetCachedComponent<UIStretch>().enabled = true;

                var lineVector = showIcons[iconCoords[i + 1]].transform.localPosition -
                    showIcons[iconCoords[i]].transform.localPosition;

                // A tiny x keeps the slope finite, so a vertical segment turns to about ±90
                // degrees.
                if(lineVector.x == 0)
                {
                    lineVector.x = 0.0001f;
                }
                // Atan of the slope gives degrees between -90 and 90, which become the line's z
                // rotation.
                var angle = Mathf.Atan(lineVector.y / lineVector.x) / Mathf.PI * 180;
                var euler = showLines[iconCoords[i]].transform.localEulerAngles;
                euler.z = angle;
                showLines[iconCoords[i]].transform.localEulerAngles = euler;

                // Reset so the line stays anchored at its icon.
                showLines[iconCoords[i]].transform.localPosition = Vector3.zero;
            }
        }

        if (nextIcon)
        {
            // The last icon has no next map icon, so its line is aimed at nextIcon using world
            // positions.
            int i = iconCoords.Count - 1;

            var lineSize = showLines[iconCoords[i]].GetCachedComponent<UIStretch>().relativeSize;
            lineSize.x = Vector3.Magnitude(nextIcon.transform.position
                        - showIcons[iconCoords[i]].transform.position) / Screen.width;
            // Dividing by nextIcon's world scale turns the world-space length into local units,
            // matching the lines measured in local space above.
            lineSize.x *= 1 / nextIcon.transform.lossyScale.x;

            showLines[iconCoords[i]].GetCachedComponent<UIStretch>().relativeSize = lineSize;
            showLines[iconCoords[i]].GetCachedComponent<UIStretch>().enabled = true;

            var lineVector = nextIcon.transform.position - showIcons[iconCoords[i]].transform.position;

            if (lineVector.x == 0)
            {
                lineVector.x = 0.0001f;
            }
            var angle = Mathf.Atan(lineVector.y / lineVector.x) / Mathf.PI * 180;
            var euler = showLines[iconCoords[i]].transform.localEulerAngles;
            euler.z = angle;
            showLines[iconCoords[i]].transform.localEulerAngles = euler;

            showLines[iconCoords[i]].transform.localPosition = Vector3.zero;
           
        }
        else
        {
            // Without nextIcon, the last line is shrunk to zero length.
            int i = iconCoords.Count - 1;

            var lineSize = showLines[iconCoords[i]].GetCachedComponent<UIStretch>().relativeSize;
            lineSize.x = 0.0f;
            showLines[iconCoords[i]].GetCachedComponent<UIStretch>().relativeSize = lineSize;
            showLines[iconCoords[i]].GetCachedComponent<UIStretch>().enabled = true;

        }
    }

    private Vector2 getPos(string coord)
    {
        var parts = coord.Split('_');

        // For "C_5", 'C' is 67, so the row is 8 - 3 = 5, giving (5, 5); 'A' maps to row 7 and 'G'
        // to row 1. The first part must be a single character or char.Parse throws.
        return new Vector2(8 - (char.Parse(parts[0]) - 65 + 1), float.Parse(parts[1]));
    }

    /// <summary>
    /// Returns the icon of the first mission given to MapUpdate, or null before any.
    /// </summary>
    public GameObject GetNearestIcon()
    {
        if (showIcons != null && iconCoords != null && iconCoords.Count > 0)
        {
            return showIcons[iconCoords[0]];
        }
        else
        {
            return null;
        }
    }

    public void Recovery()
    {
        // Hides each shown object and pushes it back on its stack. The dictionaries keep their
        // entries until MapUpdate clears them, so calling this twice in a row pushes the same
        // objects twice.
        showIcons.Values.ToList().ForEach(e =>
            {
                e.Hide();
                iconCache.Push(e);
            });
        showLines.Values.ToList().ForEach(e =>
            {
                e.Hide();
                lineCache.Push(e);
            });
    }

    public void OnOpen()
    {
        // Sets draw depth only on pooled objects: lines one above the map and icons two above, so
        // icons cover lines. MapUpdate calls Recovery first, so every object is in a stack by now.
        lineCache.ToList().ForEach(e =>
            {
                e.Hide();
                e.UIWidget().depth=loopMap.GetMapDepth()+1;
            });
        iconCache.ToList().ForEach(e =>
            {
                e.Hide();
                e.UIWidget().depth=loopMap.GetMapDepth()+2;
			});

    }

    public void MapUpdate(List<MissionInfoModel> ms, List<Tuple<int,bool,bool,int,bool>> states)
    {
        Missions = ms;

        // Order matters: Recovery puts every object back in the stacks, OnOpen sets their depths,
        // and only then are the dictionaries cleared and refilled.
        Recovery();
        OnOpen();

        showIcons.Clear();
        showLines.Clear();

        // Keys must be unique; a repeated map_co overwrites the dictionary entry, and the earlier
        // popped icon stays shown but is never recovered.
        iconCoords = Missions.Select(e => e.map_co).ToList();

        for (int i = 0; i < ms.Count; i++)
        {
            var m = Missions[i];

            // states is read by index, so it needs at least as many entries as ms.
            var state = states[i];

            showIcons[m.map_co] = iconCache.Pop();
            showIcons[m.map_co].Show();
            showIcons[m.map_co].name = m.map_co;

			// When Item2 is set, the mission name is sent to loopMap for this icon.
			if (state.Item2)
			{
				loopMap.SetMissionName(m, showIcons [m.map_co]);
			}
			 
            showIcons[m.map_co].FindChild("icon").UISprite().spriteName = "mission_" + m.type.ToLower();

            // Boss icons use 0.45 of the stretch size, all others 0.4.
            var scaleSize = 0.4f;
            if (m.type == "Boss")
            {
                scaleSize = 0.45f;
            }

            // Item3 locks the icon: it turns grey, its collider is switched off so it can't be
            // clicked, the number and stars are hidden and the lock is shown.
            if (state.Item3)
            {
                var go = showIcons[m.map_co].FindChild("icon");

                go.UISprite().color = Color.gray;
                go.collider.enabled = false;
                go.GetCachedComponent<UIStretch>().relativeSize = scaleSize * Vector2.one;
                go.GetCachedComponent<UIStretch>().enabled = true;

                showIcons[m.map_co].FindChild("txtno").Hide();
                showIcons[m.map_co].FindChild("stars").Hide();
                showIcons[m.map_co].FindChild("lock").Show();

                showIcons[m.map_co].FindChild("icon").GetCachedComponent<UIProperty>().obj = m;
            }
            else
            {
                var go = showIcons[m.map_co].FindChild("icon");

                go.UISprite().color = Color.white;
                go.collider.enabled = true;
                go.GetCachedComponent<UIStretch>().relativeSize = scaleSize * Vector2.one;
                go.GetCachedComponent<UIStretch>().enabled = true;

                // The day number is the mission's position in the static mission list plus one; a
                // mission missing from that list shows DAY 0, since IndexOf returns -1.
                showIcons[m.map_co].FindChild("txtno").UILabel().text = "DAY " + (StaticDataManager.Instance.MissionInfo.Data.IndexOf(m) + 1);
                showIcons[m.map_co].FindChild("stars").Show();
                showIcons[m.map_co].FindChild("lock").Hide();

                showIcons[m.map_co].FindChild("icon").GetCachedComponent<UIProperty>().obj = m;

                // Item4 sets how many of the three star slots, counting from the first, use
                // star03, and the rest use star05. Values outside 0 to 3 leave the sprites from
                // the icon's earlier use.
                if (state.Item4 == 1)
                {
                    showIcons[m.map_co].FindChild("blackstar01").UISprite().spriteName = "star03";
                    showIcons[m.map_co].FindChild("blackstar02").UISprite().spriteName = "star05";
                    showIcons[m.map_co].FindChild("blackstar03").UISprite().spriteName = "star05";
                }
                else if (state.Item4 == 2)
                {
                    showIcons[m.map_co].FindChild("blackstar01").UISprite().spriteName = "star03";
                    showIcons[m.map_co].FindChild("blackstar02").UISprite().spriteName = "star03";
                    showIcons[m.map_co].FindChild("blackstar03").UISprite().spriteName = "star05";
                }
                else if (state.Item4 == 3)
                {
                    showIcons[m.map_co].FindChild("blackstar01").UISprite().spriteName = "star03";
                    showIcons[m.map_co].FindChild("blackstar02").UISprite().spriteName = "star03";
                    showIcons[m.map_co].FindChild("blackstar03").UISprite().spriteName = "star03";
                }
                else if (state.Item4 == 0)
                {
                    showIcons[m.map_co].FindChild("blackstar01").UISprite().spriteName = "star05";
                    showIcons[m.map_co].FindChild("blackstar02").UISprite().spriteName = "star05";
                    showIcons[m.map_co].FindChild("blackstar03").UISprite().spriteName = "star05";
                }

            }


            showLines[m.map_co] = lineCache.Pop();
            showLines[m.map_co].Show();
            // The name uses m's string form, not its map_co.
            showLines[m.map_co].name = m + "_line";

            // Lines of locked missions, or of missions with Item5 set, use the second line color.
            if (state.Item3 || state.Item5)
            {
                showLines[m.map_co].UISprite().color = ColorHelper.Instance.mission_line_color_2;
            }
            else
            {
                showLines[m.map_co].UISprite().color = ColorHelper.Instance.mission_line_color_1;
            }
        }

        // Gives Update 100 frames to lay out the new icons and lines.
        LoopNum = 100;
    }
}
