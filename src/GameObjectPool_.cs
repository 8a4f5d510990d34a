/*
 * Keeps reusable instances of prefabs loaded from Resources, keyed by resource path. GetPrefab
 * loads and caches each prefab once and creates that key's queue, which is why Pull and Peek call
 * it before they enqueue. When a key's queue is empty, Pull and Peek instantiate a fresh copy and
 * tag it with its key. Push reads that tag to put the object back in its queue and parents it
 * under the pool object, so Init or a pool already in the scene must have run Awake first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameObjectPool_ : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; Push and Peek parent objects under it, so it must exist before they run.
    /// </summary>
    private static GameObjectPool_ instance;

    void Awake()
    {
        instance = this;
    }

    public static void Init()
    {
        if (!FindObjectOfType(typeof(GameObjectPool_)))
        {
            GameObject pool = new GameObject();
            pool.AddComponent<GameObjectPool_>();
        }
    }

    private static Dictionary<string, GameObject> prefabCache = new Dictionary<string, GameObject>();

    //Dequeue
    private static Dictionary<string, Queue<GameObject>> gameObjectCache = new Dictionary<string, Queue<GameObject>>();

    public static void Push(GameObject go)
    {
        GameObjectItem item = go.GetCachedComponent<GameObjectItem>();
        // Only objects tagged by Pull or Peek carry a key whose queue already exists.
        gameObjectCache[item.PerfabPath].Enqueue(go);
        go.transform.parent = instance.gameObject.transform;
    }

    public static GameObject Pull(string key)
    {
        if (!gameObjectCache.ContainsKey(key) || gameObjectCache[key].Count == 0)
        {
            GameObject go = Instantiate(GetPrefab(key)) as GameObject;
            go.AddComponent<GameObjectItem>().PerfabPath = key;
            gameObjectCache[key].Enqueue(go);
        }
        return gameObjectCache[key].Dequeue();
    }
	
    public static GameObject Peek(string key)
    {
        if (!gameObjectCache.ContainsKey(key) || gameObjectCache[key].Count == 0)
        {
            GameObject go = Instantiate(GetPrefab(key)) as GameObject;
            go.AddComponent<GameObjectItem>().PerfabPath = key;
            gameObjectCache[key].Enqueue(go);
            go.transform.parent = instance.transform;
        }
        // Peek leaves the object in the queue, so the next Pull returns that same object.
        return gameObjectCache[key].Peek();
    }

    public static GameObject GetPrefab(string key)
    {
        if (!prefabCache.ContainsKey(key))
        {
            GameObject go = (GameObject)Resources.Load(key, typeof(GameObject));
            prefabCache[key] = go;
            gameObjectCache[key] = new Queue<GameObject>();
        }
        return prefabCache[key];
    }
	
}
