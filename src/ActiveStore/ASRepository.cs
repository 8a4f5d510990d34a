/*
 * Holds one in-memory list of models per model type and reloads it from the preference store on
 * request. The non-generic Update builds ASRepository<type> by reflection and calls its static
 * UpdateRepository, so a caller holding only a Type can refresh that type's singleton. The list
 * starts empty and changes only through Add, Insert, Remove, Clear, the indexer or Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ActiveStore
{
public class ASRepository
{
	public static void Update (Type type)
	{
		Type openRepositoryType = typeof(ASRepository<>);
		Type[] typeArguments = new Type[] { type };
		Type repositoryType = openRepositoryType.MakeGenericType (typeArguments);
		MethodInfo updateRepository = repositoryType.GetMethod ("UpdateRepository", BindingFlags.Static | BindingFlags.Public);
		updateRepository.Invoke (null, null);
	}
}

public class ASRepository<T> : IASRepository<T>, IEnumerable<T>, IEnumerable where T : IASModel {
	private static ASRepository<T> sInstance;

	private List<T> items;

	public ASRepository ()
	{
		items = new List<T> ();
	}

	#region IEnumerable implementation

	IEnumerator IEnumerable.GetEnumerator ()
	{
		return GetEnumerator ();
	}

	#endregion

	public static ASRepository<T> Get ()
	{
		// Created on first call; each closed generic type has its own static field, so there is
		// one instance per model type.
		if (sInstance == null) {
			sInstance = new ASRepository<T> ();
		}
		return sInstance;
	}

	public T this [int index] {
		get {
			return items [index];
		} 
		set {
			items [index] = value;
		}
	}

	public IEnumerator<T> GetEnumerator ()
	{
		return items.GetEnumerator ();
	}

	public void Add (T item)
	{
		items.Add (item);
	}

	public void Clear ()
	{
		items.Clear ();
	}

	public bool Contains (T item)
	{
		return items.Contains (item);
	}

	public void CopyTo (T[] array, int arrayIndex)
	{
		items.CopyTo (array, arrayIndex);
	}

	public void Insert (int index, T item)
	{
		items.Insert (index, item);
	}

	public int Count {
		get {
			return items.Count;
		}
	}

	public bool Remove (T item)
	{
		return items.Remove (item);
	}

	#region IASRepository implementation

	private IASStore<T> store {
		get {
			return Store<T, PrefASStore<T>>.Get ();
		}
	}

	public void Update ()
	{
		// Passed by reference so the store may replace the whole list.
		store.Get (ref items);
	}

	#endregion

	public static void UpdateRepository ()
	{
		ASRepository<T>.Get ().Update ();
	}
}
}
