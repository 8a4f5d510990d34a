/*
 * Records one piece's place in the generated chain and finds its child points P1 to P4.
 * MapGenerater uses these to locate the joint points and the unused points that need walls.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class MapPart : MonoBehaviour {
	public int Index;
	public int DoorIndex;
	public MapPartType Type;
	public MapPart next;
	public string ConnectedPoint;
	public string ConnectPoint;
	private Dictionary<string, GameObject> points = new Dictionary<string, GameObject> ();
	public NavMeshData navMeshData;
	/// <summary>
	/// AddComponent runs Awake at once, so the points are known before the generator reads them.
	/// </summary>
	void Awake() {
		FindPoints ();
	}

	void Start() {
		if (Type == MapPartType.Normal) {
			navMeshData = gameObject.FindChildFirstLevel("_NavMeshData_" + gameObject.name).GetCachedComponent<NavMeshData>();
		}
	}

	public void FindPoints() {
		for (int i = 1; i <= 4; i++) {
			var name = "P" + i;
			var point = gameObject.FindChildFirstLevel (name);
			if (point) {
				points.Add (name, point);
			}
		}
	}

	/// <summary>
	/// The named point must be one of those found, or the dictionary lookup throws.
	/// </summary>
	public GameObject GetConnectedPoint() {
		return points [ConnectedPoint];
	}

	public GameObject GetConnectPoint() {
		return points [ConnectPoint];
	}

	public List<GameObject> GetUselessPoints() {
		return points.Where (e => e.Key != ConnectedPoint && e.Key != ConnectPoint).Select (e => e.Value).ToList ();
	}
}
