/*
 * Walks its object over the triangles of a NavMeshData: SetDestination finds a way across the
 * triangles with the A* queue (from edge to shared edge), and Update moves along it at speed,
 * turning toward where it goes (slowly when IsSlowRotation), until it is within the stopping
 * distance. IsOut tells that it is not on its way: it arrived, was stopped, or found no way.
 */
using System.Collections.Generic;
using System.Linq;
using Game.NavMesh;
using UnityEngine;

public class DynamicNavMeshAgent : MonoBehaviour
{
	public float speed = 3.5f;
	public float stoppingDistance;
	public float angularSpeed = 5f;
	public NavMeshData navMeshData;
	public bool IsSlowRotation;

	private readonly List<Vector3> path = new List<Vector3> ();

	public bool IsOut {
		get { return path.Count == 0; }
	}

	public bool PointIsOut (Vector3 point)
	{
		return FindTriangle (Triangles (), point) < 0;
	}

	public void Stop ()
	{
		path.Clear ();
	}

	public void SetDestination (Vector3 destination)
	{
		path.Clear ();
		var tris = Triangles ();
		int from = FindTriangle (tris, transform.position), to = FindTriangle (tris, destination);
		if (from >= 0 && to >= 0 && from != to) {
			var portals = FindWay (tris, from, to);
			if (portals == null) {
				return;
			}
			// A portal the agent already stands on is passed.
			path.AddRange (portals.SkipWhile (p => (new Vector2 (p.x, p.z) - new Vector2 (transform.position.x, transform.position.z)).magnitude < 0.01f));
		}
		if (from >= 0 && to < 0) {
			return;
		}
		path.Add (destination);
	}

	void Update ()
	{
		if (path.Count == 0) {
			return;
		}
		var pos = transform.position;
		var target = new Vector3 (path [0].x, pos.y, path [0].z);
		var last = path.Count == 1;
		var left = Vector3.Distance (pos, target);
		if (last && left <= Mathf.Max (stoppingDistance, 0.01f)) {
			path.Clear ();
			return;
		}
		var step = speed * Time.deltaTime;
		var dir = target - pos;
		if (dir.sqrMagnitude > 0) {
			var look = Quaternion.LookRotation (dir);
			transform.rotation = IsSlowRotation ? Quaternion.Slerp (transform.rotation, look, Mathf.Clamp01 (angularSpeed * Time.deltaTime)) : look;
		}
		if (step >= left) {
			transform.position = target;
			if (!last) {
				path.RemoveAt (0);
			}
		} else {
			transform.position = pos + dir.normalized * step;
		}
	}

	List<Triangle> Triangles ()
	{
		return navMeshData != null ? navMeshData.GetData () : new List<Triangle> ();
	}

	static int FindTriangle (List<Triangle> tris, Vector3 point)
	{
		var p = new Vector2 (point.x, point.z);
		return tris.FindIndex (t => t.IsPointIn (p));
	}

	static Vector2 Center (Triangle t)
	{
		return new Vector2 ((t.m_vecPoints [0].x + t.m_vecPoints [1].x + t.m_vecPoints [2].x) / 3f, (t.m_vecPoints [0].y + t.m_vecPoints [1].y + t.m_vecPoints [2].y) / 3f);
	}

	/// The midpoint of the edge two triangles share, or null when they share none.
	static Vector2? SharedEdge (Triangle a, Triangle b)
	{
		var shared = a.m_vecPoints.Where (p => b.m_vecPoints.Any (q => (p - q).magnitude < 0.01f)).ToList ();
		if (shared.Count < 2) {
			return null;
		}
		return new Vector2 ((shared [0].x + shared [1].x) / 2f, (shared [0].y + shared [1].y) / 2f);
	}

	/// The points to pass on the way from one triangle to another, or null when there is no way.
	static List<Vector3> FindWay (List<Triangle> tris, int from, int to)
	{
		var open = new AStarPriorityQueue ();
		var best = new Dictionary<int, Node> ();
		var goal = Center (tris [to]);
		var start = new Node { triangle = from, point = Center (tris [from]) };
		start.cost = (goal - start.point).magnitude;
		open.Push (start);
		best [from] = start;
		while (open.Length > 0) {
			var node = open.First ();
			open.Remove (node);
			if (node.triangle == to) {
				var way = new List<Vector3> ();
				for (var n = node; n.parent != null; n = n.parent) {
					way.Insert (0, new Vector3 (n.point.x, 0, n.point.y));
				}
				return way;
			}
			for (int i = 0; i < tris.Count; i++) {
				var edge = SharedEdge (tris [node.triangle], tris [i]);
				if (i == node.triangle || edge == null) {
					continue;
				}
				var pathCost = node.pathCost + (edge.Value - node.point).magnitude;
				Node known;
				if (best.TryGetValue (i, out known) && known.pathCost <= pathCost) {
					continue;
				}
				var next = new Node { triangle = i, point = edge.Value, parent = node, pathCost = pathCost };
				next.cost = pathCost + (goal - next.point).magnitude;
				best [i] = next;
				open.Push (next);
			}
		}
		return null;
	}
}
