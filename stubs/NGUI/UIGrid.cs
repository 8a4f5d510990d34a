// Stand-in for NGUI's UIGrid: lays its children out in rows and columns of cellWidth x cellHeight, starting at its
// origin and going right and down; maxPerLine (0: no limit) children to a line. Reposition also runs on Start.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool sorted = false;

    void Start() { Reposition(); }

    /// Places the active children, in name order when sorted is set.
    public void Reposition()
    {
        var children = new List<Transform>();
        foreach (Transform t in transform)
            if (t.gameObject.activeSelf) children.Add(t);
        if (sorted) children = children.OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
        for (int i = 0; i < children.Count; i++)
        {
            int along = maxPerLine > 0 ? i % maxPerLine : i;
            int line = maxPerLine > 0 ? i / maxPerLine : 0;
            var t = children[i];
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * along, -cellHeight * line, z)
                : new Vector3(cellWidth * line, -cellHeight * along, z);
        }
    }
}
