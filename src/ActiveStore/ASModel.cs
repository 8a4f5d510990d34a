/*
 * Base for a saveable model: each instance has an id, sits in its type's shared in-memory
 * repository, and is written to a preference-backed store. Save gives a new instance an id from
 * GenId and adds it to the repository, otherwise it takes the place of the repository entry with
 * the same id, or is added when there is none. Either way it stores the object and records the
 * count. Delete removes it from both places, and Update reloads it from the store.
 */
using System;
using JsonDoodle;
using System.Linq;

namespace ActiveStore
{
public abstract class ASModel<T> : IASModel, IASSerialize where T : IASModel
{
	/// <summary>
	/// -1 marks an instance never saved; Save checks for a negative id and Update returns early on
	/// -1.
	/// </summary>
	private int uid = -1;

	public int UID {
		get {
			return uid;
		}
		set {
			uid = value;
		}
	}

	private static IASStore<T> store {
		get {
			return Store<T, PrefASStore<T>>.Get ();
		}
	}

	public static ASRepository<T> Repository {
		get {
			if (typeof(T).IsAbstract)
				throw new Exception ();
			return ASRepository<T>.Get ();
		}
	}

	private T self ()
	{
		return (T)Convert.ChangeType (this, typeof(T));
	}

	public void Delete ()
	{
		T self = this.self ();
		Repository.Remove (Repository.Where (e => e.UID == UID).FirstOrDefault ());
		store.Remove (self);
		store.SaveCount (ASRepositoryUtils.GenId<T> ());
	}

	public void Save ()
	{
		T self = this.self ();
		if (UID < 0) {
			UID = ASRepositoryUtils.GenId<T> ();
			Repository.Add (self);
		} else {
			T saved = Repository.Where (e => e.UID == UID).FirstOrDefault ();
			int index = Repository.ToList ().IndexOf (saved);
			if (index < 0)
				Repository.Add (self);
			else
				Repository [index] = self;
		} 
		store.Put (self);
		store.SaveCount (ASRepositoryUtils.GenId<T> ());
	}

	public void Update ()
	{
		if (uid == -1)
			return;
		T self = this.self ();
		store.Get (ref self);
	}

	public override string ToString ()
	{
		return string.Format ("[ID={0}]", UID);
	}

	public string GetStoreKey ()
	{
		return ASStoreUtils.GetStoreIdKey<T> (UID);
	}

	#region IASSerialize implementation

	public string Serialize ()
	{
		return JsonConverter.Serialize (this);
	}

	public T0 Deserialize<T0> (string s)
	{
		return JsonConverter.Deserialize<T0> (s);
	}

	#endregion
}
}
