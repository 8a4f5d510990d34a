/*
 * Drives a horizontally paged mission map built from three map panels that are reused as the
 * player drags. Awake attaches a MapManager to each panel and builds per-mission state. The drag
 * handler and Update move the `maps` container. `handle` turns the container's x offset into a
 * page index. When that index changes, it moves the panel that fell off one side to the other side
 * and refills it with that page's missions. `connect` then links the icons of neighbouring panels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class LoopMap : MonoBehaviour
{
    public string maps_path = "maps";
    public string map1_path = "map01";
    public string map2_path = "map02";
    public string map3_path = "map03";
    public string mission_name_path = "txtmissionname";

    private static LoopMap instance;
    public static LoopMap Instance {
		get {
			return instance;
		}
	}

    public GameObject MapTouch;
    public GameObject IconPrefab;
    public GameObject LinePrefab;
    private GameObject map1;
    private GameObject map2;
    private GameObject map3;
    private GameObject maps;

    private GameObject missionName;
    private GameObject photo01;

    private float width = 800f;
    public int index = 0;
    private float diff;

    private List<GameObject> mapList = new List<GameObject>();

    public int parts = 5;

    private float t;
    private Vector3 target;
    private float threshold = 0.001f;
    private bool lerp = false;
    /// <summary>
    /// One entry per mission, in Missions order: (map_index, selected, locked, star count, isNew).
    /// </summary>
    public List<Tuple<int, bool, bool, int, bool>> MissionsState = new List<Tuple<int, bool, bool, int, bool>>();
    public List<MissionInfoModel> Missions;
    private GameObject selectedGo;

    /// <summary>
    /// Set this to false to skip the hide-detail dispatch for one drag event only; the drag handler
    /// sets it back to true afterwards.
    /// </summary>
    public bool isDispatchHideMissionDetailInfo = true;

    void Awake()
    {
        instance = this;
        Missions = StaticDataManager.Instance.MissionInfo.Data;
        // Page count is the highest map_index, so map_index is one-based: page p shows missions
        // with map_index p+1. Max throws if Missions is empty.
        parts = Missions.Select(e => e.map_index).Max();
        map1 = MapTouch.FindChild(map1_path);
        map2 = MapTouch.FindChild(map2_path);
        map3 = MapTouch.FindChild(map3_path);
        maps = MapTouch.FindChild(maps_path);

        photo01 = gameObject.FindChild("photo01");
        missionName = gameObject.FindChild(mission_name_path);
        mapList.Add(map1);
        mapList.Add(map2);
        mapList.Add(map3);
        mapList.ForEach(e => {
            var map = e.AddComponent<MapManager>();
            map.prefab = IconPrefab;
            map.linePrefab = LinePrefab;
            map.loopMap = this;
            // Start is called here directly, so each MapManager has its prefabs and owner before
            // any MapUpdate call.
            map.Start();
        });
        genState(true);

		UIEventListener.Get(MapTouch).onDrag = (go,v) => {
            diff = v.x;
            lerp = false;
            // Clamp at the left edge: at x >= 0, dragging right snaps back to 0 and stops.
            if(maps.transform.localPosition.x >= 0f && diff > 0f){
                maps.transform.localPosition = Vector3.zero;
                return;
            }
            // Clamp at the right edge: with width 800 and parts 5, x = -3200 gives floor(4)+1 = 5
            // >= 5, so dragging left pins x at -3200.
            if(Mathf.FloorToInt(-maps.transform.localPosition.x / width) + 1 >= parts && diff < 0f){
                maps.transform.SetLocalPositionX(-width * (parts - 1));
                return;
            }
            maps.transform.localPosition += Vector3.right * diff;
            lerp = true;
            // The target runs one extra diff past the finger, so Update keeps springing in the
            // drag direction after the drag stops.
            target = maps.transform.localPosition + (Vector3.right * diff);
            handle();

            if (isDispatchHideMissionDetailInfo)
            {
				UFAction action = new UFAction("Action_HideMissionDetailInfo");
				action.Dispatch();
            }

            isDispatchHideMissionDetailInfo = true;
        };

        selectedGo = gameObject.FindChild("UI_mission01").FindChild("selected01"); 
    }

    /// <summary>
    /// A mission is unlocked if it has a star entry or is the new mission, and locked otherwise.
    /// IndexOf returns -1 for an unknown ID, so that ID matches no mission.
    /// </summary>
    void genState(bool forceUnselected = false)
    {
        List<int> missionStars = null;
        if(String.IsNullOrEmpty(GameContextModel.Instance.mission_stars)){
            missionStars = new List<int>();
            // With no star data, the single 0 entry leaves only the first mission unlocked, with 0
            // stars.
            missionStars.Add(0);
        }
        else
        {
            missionStars = StringHelper.GetSplitList(GameContextModel.Instance.mission_stars, ",").Select(e => int.Parse(e)).ToList();
        }

        var missionIDList = Missions.Select(e => e.ID).ToList();
        var newMissionIndex = missionIDList.IndexOf(GameContextModel.Instance.mission_new_mission);
        var currentMissionIndex = missionIDList.IndexOf(GameContextModel.Instance.current_mission_ID);
        MissionsState.Clear();
        for (int i = 0; i < Missions.Count; i++)
        {
            int star = 0;
            bool locked = false;
            bool selected = false;
            bool isNew = false;
            if (i == newMissionIndex)
            {
                isNew = true;
            }
            if (i < missionStars.Count)
            {
                locked = false;
                star = missionStars[i];
            }
            else if(newMissionIndex == i)
            {
                locked = false;
                star = 0;
            }
            else
            {
                locked = true;
                star = 0;
            }

            // forceUnselected clears every selection, for example when the map is rebuilt.
            if(i == currentMissionIndex && !forceUnselected)
            {
                selected = true;
            }
            else
            {
                selected = false;
            }

            MissionsState.Add(new Tuple<int, bool, bool, int, bool>(Missions[i].map_index, selected, locked, star, isNew));
        }
    }

    void Start()
    {
        // Replaces the 800 default with the touch area's real width, which all page maths after
        // this point uses.
        width = MapTouch.GetCachedComponent<UIWidget>().width;
    }

    void MoveByMissionID(string missionID)
    {
        // First throws if no mission has this ID. map_index is one-based, so subtracting 1 gives
        // the zero-based page.
        MoveByIndex(StaticDataManager.Instance.MissionInfo.Data.Where(e => e.ID == missionID).First().map_index - 1);
    }

    void MoveByIndex(int newIndex)
    {
        maps.GetCachedComponent<UIAnchor>().enabled = false;
        if (newIndex >= index)
        {
            // Steps one page at a time from page 0, because handle only moves one panel per index
            // change. A single jump would leave the panels in between unfilled. If newIndex <
            // index, nothing moves.
            for (int i = 0; i <= newIndex; i++)
            {
                maps.transform.SetLocalPositionX(-width * i);
                handle();
            }
        }
    }

    public void OnUpdate(bool isFlashMissionMaps)
    {
        if(isFlashMissionMaps)
        {
            // Resets to page 0. Anchors are disabled so the manual positions are not overridden.
            // The panels are laid out at pages -1, 0 and 1, then the view moves to the new
            // mission's page.
            genState(true);
            index = 0;
            maps.GetCachedComponent<UIAnchor>().enabled = false;
            maps.transform.SetLocalPositionX(0);
            map1.GetCachedComponent<UIAnchor>().enabled = false;
            map2.GetCachedComponent<UIAnchor>().enabled = false;
            map3.GetCachedComponent<UIAnchor>().enabled = false;
            map1.transform.localPosition = -Vector3.right * width;
            map2.transform.localPosition = Vector3.zero;
            map3.transform.localPosition = Vector3.right * width;
            map1.GetCachedComponent<MapManager>().MapUpdate(Missions.Where(e => e.map_index == index).ToList(), MissionsState.Where(e => e.Item1 == index).ToList());
            map2.GetCachedComponent<MapManager>().MapUpdate(Missions.Where(e => e.map_index == index + 1).ToList(), MissionsState.Where(e => e.Item1 == (index + 1)).ToList());
            map3.GetCachedComponent<MapManager>().MapUpdate(Missions.Where(e => e.map_index == index + 2).ToList(), MissionsState.Where(e => e.Item1 == (index + 2)).ToList());
            MoveByMissionID(GameContextModel.Instance.mission_new_mission);
            connect();
            selectedGo.Hide();
        }
    }

    public void SetTarget(Vector3 v)
    {
        // Stores the direction toward the target, so the edge clamps in Update test the right
        // sign.
        diff = (v - maps.transform.localPosition).x;
        target = v;
    }

	// Update is called once per frame
	void Update () {
        if(lerp){
            if(maps.transform.localPosition.x >= 0f && diff > 0f){
                maps.transform.localPosition = Vector3.zero;
                return;
            }
            if(Mathf.FloorToInt(-maps.transform.localPosition.x / width) + 1 >= parts && diff < 0f){
                maps.transform.SetLocalPositionX(-width * (parts - 1));
                return;
            }
            handle();
            // Springs toward the target with strength 8. Once the squared distance drops to 0.001
            // or less, it snaps to the target and stops.
            maps.transform.localPosition = NGUIMath.SpringLerp(maps.transform.localPosition, target, 8f, Time.deltaTime);
            if (threshold >= (target - maps.transform.localPosition).sqrMagnitude)
            {
                maps.transform.localPosition = target;
                lerp = false;
            }
        }
	}

    void handle()
    {
        // Rounds to the nearest page. For example, x = -1300 with width 800 gives 1.625, which
        // rounds to page 2.
        var newIndex = Mathf.RoundToInt(-maps.transform.localPosition.x / width);
        if (newIndex != index)
        {
            #region if
            if (newIndex > index)
            {
                index = newIndex;
                // Moving forward: the leftmost panel is moved to page index+1 and filled with
                // map_index index+2.
                var lastMap = mapList.OrderBy(e => e.transform.localPosition.x).First();
                lastMap.GetCachedComponent<UIAnchor>().enabled = false;
                lastMap.transform.SetLocalPositionX(width * (index + 1));
                lastMap.GetCachedComponent<MapManager>().MapUpdate(Missions.Where(e => e.map_index == index + 2).ToList(), MissionsState.Where(e => e.Item1 == (index + 2)).ToList());
            }
            #endregion
            #region else
            else
            {
                index = newIndex;
                // Moving back: the rightmost panel is moved to page index-1 and filled with
                // map_index index, which is that page's one-based number.
                var lastMap = mapList.OrderBy(e => e.transform.localPosition.x).Last();
                lastMap.GetCachedComponent<UIAnchor>().enabled = false;
                lastMap.transform.SetLocalPositionX(width * (index - 1));
                lastMap.GetCachedComponent<MapManager>().MapUpdate(Missions.Where(e => e.map_index == index).ToList(), MissionsState.Where(e => e.Item1 == index).ToList());
            }
            #endregion
            connect();
        }
    }

    public void SetMissionName(MissionInfoModel mission, GameObject selected)
    {
        // The day number is the mission's zero-based position in the full mission list plus one.
        missionName.UILabel().text = "DAY "+(StaticDataManager.Instance.MissionInfo.Data.IndexOf(mission)+1);
        GameContextModel.Instance.current_mission_ID = mission.ID;
        // The sprite name is the part of map_start before the first underscore.
        photo01.UISprite().spriteName = mission.map_start.Split('_')[0];
        // Rebuilds state without forcing, so the mission just set as current is marked selected.
        genState();
        selectedGo.transform.parent = selected.transform;
        selectedGo.transform.localPosition = Vector3.zero;
        selectedGo.Show();
    }

    private void connect()
    {
        mapList.ForEach(e => e.GetCachedComponent<MapManager>().nextIcon = null);
        // Only panels within pages 0 to parts-1 are linked, ordered left to right. Each one points
        // its nextIcon at the nearest icon on the panel to its right, and the last one keeps null.
        var shownMaps = mapList.Where(e => e.transform.localPosition.x >= 0f && e.transform.localPosition.x <= (parts-1) * width).OrderBy(e => e.transform.localPosition.x).ToList();
        for (int i = 0; i < shownMaps.Count - 1; i++)
        {
            shownMaps[i].GetCachedComponent<MapManager>().nextIcon = shownMaps[i + 1].GetCachedComponent<MapManager>().GetNearestIcon();
        }
    }

    public int GetMapDepth()
    {
        return map1.UISprite().depth;
    }

}
