/*
 * Each frame casts a ray 10 units upward along world up from 5 units below this object, against
 * the SCENE layer only, and keeps the MapPart on the root of whatever it hits; a miss leaves
 * Current unchanged.
 */
using UnityEngine;

public class CheckMapPart : MonoBehaviour
{
    public MapPart Current;

    GameObject cube;
    Ray ray;
    void Start()
    {
        cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
    }

    void OnDestroy()
    {
        Destroy(cube);
    }

    void Update()
    {
        cube.transform.position = transform.position - transform.up * 5;
        ray = new Ray(cube.transform.position, cube.transform.up);

        RaycastHit hit;
        Physics.Raycast(ray, out hit, 10, 1 << LayerMask.NameToLayer("SCENE"));
        if (hit.transform)
        {
            var mp = hit.transform.root.gameObject.GetCachedComponent<MapPart>();
            if (mp != null)
            {
                Current = mp;
            }
        }
    }
}
