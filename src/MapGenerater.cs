/*
 * Builds a level at runtime from the MapStart, MapPartRefs and MapDoors strings. Start waits for
 * BeginUpdate, then parses those strings into a linked chain of MapPart objects that alternates
 * normal parts and bridge doors. generate then walks the chain, snapping each part onto the
 * previous part's exit and capping every unused point with a wall. Each piece is loaded from
 * Resources under Path/group/name and spawned through _Spawner. The MapParts list keeps the chain
 * order used by GetNextMapPart, and the MapDoor components are handed to AIContext.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapGenerater : MonoBehaviour {
	private static MapGenerater instance;
	public static MapGenerater Instance {
		get {
			return instance;
		}
	}
	void Awake() {
		instance = this;
	}
	public string Path = "_MapParts";
	public string MapStart = "Cube_A#A1";
	/// <summary>
	/// Each comma-separated entry is "Part_Point#Part_Point": the left part's exit point, then the
	/// right part and the point it enters by. Entry i pairs with door i in MapDoors, so doors needs
	/// at least as many entries as refs.
	/// </summary>
	public string MapPartRefs = "A_P1#B_P1,B_P2#C_P1";
	public string MapDoors = "Cube_Bridge_01,Cube_Bridge_02";
	List<MapDoor> mapDoors = new List<MapDoor> ();
	private List<string> refs;
	private List<string> doors;
	private string groupName;
	private string startPartName;
	private string startCoordinate;
	public List<GameObject> MapParts = new List<GameObject>();
	public List<GameObject> OnlyMapParts = new List<GameObject>();
	public List<GameObject> MapPartsIncludeWall = new List<GameObject>();
	public MapPart StartPart;
	public float InitAngle;
	public bool UseCurrent;
	public bool BeginUpdate;

	/// <summary>
	/// Polls once per frame, so parsing and spawning only begin after another component sets
	/// BeginUpdate.
	/// </summary>
	IEnumerator Start() {
		while (!BeginUpdate) {
			yield return null;
		}

		if (string.IsNullOrEmpty(MapPartRefs)) {
			refs = new List<string>();
		} else {
			refs = MapPartRefs.Split(new char[]{','}).ToList();
		}

		if (string.IsNullOrEmpty(MapDoors)) {
			doors = new List<string>();
		} else {
			doors = MapDoors.Split(new char[]{','}).ToList();
		}

		// For example, "_MapParts" becomes "_MapParts_Low", so low run levels load their pieces
		// from a separate resource folder.
		if (AIContext.Instance.runLevel == RunLevel.Low) {
			Path += "_Low";
		}

		// For "Cube_A#A1" this gives group "Cube", start part "A" and coordinate "A1", and the
		// start prefab is loaded as "Cube_A".
		groupName = MapStart.Split(new char[]{'_'})[0];
		startPartName = MapStart.Split(new char[]{'_'})[1].Split(new char[]{'#'})[0];
		startCoordinate = MapStart.Split(new char[]{'_'})[1].Split(new char[]{'#'})[1];
		string startFullName = groupName + "_" + startPartName;
		StartPart = getGameObject(groupName, startFullName).AddComponent<MapPart>();
		StartPart.Index = 1;

		MapPart current = StartPart;
		current.ConnectedPoint = null;
		// For "A_P1#B_P1", the current part exits by P1, a bridge enters by its P1 and leaves by
		// P2, and B enters by its P1. B then becomes current, so the next entry's left point is
		// applied to B.
		for (int i = 0; i < refs.Count; i++) {
			var r = refs [i];
			string leftFullPartName = groupName + "_" + r.Split (new char[]{ '#' }) [0].Split (new char[]{ '_' }) [0];
			string leftPoint = r.Split (new char[]{ '#' }) [0].Split (new char[]{ '_' }) [1];
			string rightFullPartName = groupName + "_" + r.Split (new char[]{ '#' }) [1].Split (new char[]{ '_' }) [0];
			string rightPoint = r.Split (new char[]{ '#' }) [1].Split (new char[]{ '_' }) [1];
			string door = doors [i];

			current.ConnectPoint = leftPoint;
			current.Index = i + 1;
			current.next = getGameObject (groupName, door).AddComponent<MapPart>();
			current = current.next;

			var mapDoor = current.gameObject.AddComponent<MapDoor> ();
			mapDoors.Add (mapDoor);
			mapDoor.DoorIndex = mapDoors.IndexOf (mapDoor);
			current.Type = MapPartType.Door;
			current.ConnectedPoint = "P1";
			current.ConnectPoint = "P2";
			current.Index = 0;
			current.DoorIndex = mapDoor.DoorIndex;

			current.next = getGameObject (groupName, rightFullPartName).AddComponent<MapPart>();
			current = current.next;
			current.ConnectedPoint = rightPoint;
			current.Index = i + 2;
		}

		// Each end of the chain has only one real joint. Giving both point names the same value
		// keeps just that point out of GetUselessPoints, so every other point there gets a wall.
		StartPart.ConnectedPoint = StartPart.ConnectPoint;
		current.ConnectPoint = current.ConnectedPoint;

		generate(StartPart);

		if (AIContext.Instance) {
			AIContext.Instance.MapDoors = mapDoors;
		}

		started = true;
	}

	private bool started;

	void generate(MapPart start) {
		MapPart left = null;
		MapPart right = start;
		right.gameObject.transform.position = Vector3.zero;
		right.gameObject.transform.rotation = Quaternion.identity;
		right.gameObject.transform.rotation *= Quaternion.Euler (0, InitAngle, 0);
		while (right != null) {
			MapParts.Add (right.gameObject);
			MapPartsIncludeWall.Add (right.gameObject);
			if (right.Type == MapPartType.Normal) {
				OnlyMapParts.Add (right.gameObject);
			}
			// Aligning a part by its child point needs the hierarchy inverted for a moment. The
			// point becomes the part's parent and is snapped onto the previous exit, turned 180
			// degrees about Y. Then the part is made the root again, having moved with the point.
			if (left != null) {
				GameObject jointPoint = right.GetConnectedPoint ();
				GameObject rightGo = right.gameObject;
				jointPoint.transform.parent = null;
				rightGo.transform.parent = jointPoint.transform;
				jointPoint.transform.parent = left.GetConnectPoint ().transform;
				jointPoint.transform.localPosition = Vector3.zero;
				jointPoint.transform.localRotation = Quaternion.identity;
				jointPoint.transform.localRotation *= Quaternion.Euler (0, 180, 0);
				rightGo.transform.parent = null;
				jointPoint.transform.parent = rightGo.transform;
			}

			// Every unused point gets a wall, aligned the same way through the wall's own P1.
			// Walls are added only to MapPartsIncludeWall.
			right.GetUselessPoints ().ForEach (e => {
				GameObject wall = getGameObject(groupName, groupName + "_" + "Wall");

				GameObject wallPoint = wall.FindChild ("P1");
				wallPoint.transform.parent = null;
				wall.transform.parent = wallPoint.transform;

				wallPoint.transform.parent = e.transform;
				wallPoint.transform.localPosition = Vector3.zero;
				wallPoint.transform.localRotation = Quaternion.identity;
				wallPoint.transform.localRotation *= Quaternion.Euler (0, 180, 0);
				wall.transform.parent = null;
				wallPoint.transform.parent = wall.transform;
		
				MapPartsIncludeWall.Add(wall);
			});
			left = right;
			right = right.next;
		}
	}

	GameObject getGameObject(string groupName, string name) {
		string path = string.Join ("/", new string[]{ Path, groupName, name });
		var prefab = Resources.Load (path) as GameObject;
		var go = _Spawner.Spawn(prefab, Vector3.zero, Quaternion.identity);
		go.name = prefab.name;
		return go;
	}

	/// <summary>
	/// Returns the entry after mapPart in chain order, bridges included, or null if mapPart is last
	/// or absent.
	/// </summary>
	public GameObject GetNextMapPart (GameObject mapPart) {
		for (var i = 0; i < MapParts.Count; i++) {
			if (MapParts [i] == mapPart) {
				if (i + 1 < MapParts.Count) {
					return MapParts [i + 1];
				}
			}
		}

		return null;
	}
}
