/*
 * Pools inactive copies of prefabs so that gameplay can reuse objects instead of creating and
 * destroying them. At Awake the _Spawner publishes itself as spawner and fills each ObjectCache
 * configured in the inspector. Spawn finds the cache that matches a prefab or path, takes a free
 * object, places and activates it, and records it in activeCachedObjects. Recovery deactivates
 * recorded objects and destroys all others. With no spawner or no matching cache, Spawn just
 * instantiates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ObjectCache {
	public GameObject prefab;
	public string path;
	public int cacheSize = 10;
	List<GameObject> objects;
	int cacheIndex = 0;
	
	public void Initialize() {
		if (string.IsNullOrEmpty(path) && !prefab) return;
		// A prefab set in the inspector takes priority; the path is loaded only when there is no
		// prefab.
		if (!prefab) prefab = Resources.Load(path) as GameObject;
		
		// create the list and populate it
		objects = new List<GameObject>(cacheSize);
		for (int i=0; i<cacheSize; i++) 
        {
			objects.Add(GameObject.Instantiate(prefab) as GameObject);
			objects[i].SetActiveRecursively(false);
			// name the object for easier debugging
			objects[i].name += i;
		}
	}
	
	public GameObject GetNextObjectInCache() 
    {
		GameObject cachedGameObject = null;
		// Scans at most one lap from cacheIndex, wrapping around, and stops at the first inactive
		// object, leaving cacheIndex there. Example: with size 3, index 0, and slots 0 and 1
		// active, it returns slot 2 and cacheIndex becomes 2.
		for (int i=0; i<cacheSize; i++) 
        {
			cachedGameObject = objects[cacheIndex];
			if ( ! cachedGameObject.active ) break;
			cacheIndex = (cacheIndex + 1) % cacheSize;
		}
		
		// if none of the object are free, just make one
		if ( cachedGameObject.active ) {
			// Every slot was busy, so one more inactive copy is appended, and cacheSize grows so
			// that later scans include it.
			cachedGameObject = GameObject.Instantiate(prefab) as GameObject;
			cachedGameObject.SetActiveRecursively(false);
			cacheIndex = objects.Count-1;
			cachedGameObject.name += cacheIndex;
			objects.Add(cachedGameObject);
			cacheSize++;
		}
		return cachedGameObject;
	}
}
// 简单的从缓冲队列里取对象, 空闲地优先弹出
// path需要的是保存在Resources目录下面的路径
// 同时也可以用prefab直接设置
public class _Spawner : MonoBehaviour 
{
	public static _Spawner spawner;
	public ObjectCache[] caches;
	public Hashtable activeCachedObjects;
	
	void Awake() 
    {
		spawner = this;
		int capacity = 0;
		for (int i=0; i < caches.Length; i++) 
        {
			caches[i].Initialize();
			capacity += caches[i].cacheSize;
		}
        activeCachedObjects = new Hashtable(capacity);
	}
	
	// spawn from existing obj.
	public static GameObject Spawn(GameObject prefab) 
    {
		return Spawn(prefab, Vector3.zero, Quaternion.identity);
	}
	
	// spawn from existing obj.
	public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation) 
    {
		// find the right list
		ObjectCache cache = null;
		if ( spawner ) 
        {
			for (int i=0; i < spawner.caches.Length;i++) 
            {
				// There is no break, so when two caches share a prefab, the later one is used.
				if ( spawner.caches[i].prefab == prefab ) cache = spawner.caches[i];
			}
		}
		// fallback
		if ( cache == null ) return GameObject.Instantiate(prefab, position, rotation) as GameObject;
		
		GameObject cachedGameObject = cache.GetNextObjectInCache();
		cachedGameObject.transform.position = position;
		cachedGameObject.transform.rotation = rotation;
		cachedGameObject.SetActiveRecursively(true);
		// Only pooled objects are recorded; fallback instances are not, so Recovery destroys them.
		spawner.activeCachedObjects[cachedGameObject] = true;
		return cachedGameObject;
	}
	
	// spawn from path
	public static GameObject Spawn(string path) 
    {
		return Spawn(path, Vector3.zero, Quaternion.identity);
	}
	
	// spawn from path
	public static GameObject Spawn(string path, Vector3 position, Quaternion rotation) 
    {	
		// find the right list
		ObjectCache cache = null;
		if ( spawner ) 
        {
			for (int i=0; i < spawner.caches.Length; i++) 
            {
				if ( spawner.caches[i].path == path ) cache = spawner.caches[i];
			}
		}
		// fallback
		if ( cache == null ) 
        {
			// Uncached paths load and instantiate a new copy on every call.
			GameObject prefab = Resources.Load(path) as GameObject;
			return GameObject.Instantiate(prefab, position, rotation) as GameObject;
		}
		
		GameObject cachedGameObject = cache.GetNextObjectInCache();
		cachedGameObject.transform.position = position;
		cachedGameObject.transform.rotation = rotation;
		cachedGameObject.SetActiveRecursively(true);
		spawner.activeCachedObjects[cachedGameObject] = true;
		return cachedGameObject;
	}
	
	// desctroy the gameObject and recovery to cache list.
	public static void Recovery(GameObject objectToDestroy) 
    {
		if ( spawner && spawner.activeCachedObjects.ContainsKey(objectToDestroy) ) 
        {
			// Detaching keeps the pooled object alive if its former parent is destroyed later.
			objectToDestroy.transform.parent = null;
			objectToDestroy.SetActiveRecursively(false);
			// The key stays in the table, marked false, so recovering the same object again only
			// deactivates it again.
			spawner.activeCachedObjects[objectToDestroy] = false;
		} 
        else 
        {
			GameObject.DestroyImmediate(objectToDestroy);
		}
	}
	
	public static bool Cached(string path) 
    {
		for (int i=0; i<spawner.caches.Length; i++) 
        {
			if (spawner.caches[i].path == path) 
            {
				return true;
			}
		}
		return false;
	}
}
