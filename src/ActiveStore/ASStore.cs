/*
 * Stores model records as JSON strings in PlayerPrefs, one key per record plus a per-type count
 * key. PrefASStore does the reading and writing. Store creates one shared instance per type pair
 * on first request and passes every call to the IASStore it wraps. Loading walks indices below the
 * saved count, so records are found only after the caller has saved a count that covers them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Text;

namespace ActiveStore
{
	public class PrefASStore<T> : IASStore<T>  where T:IASSerialize{

		public PrefASStore ()
		{
		}

		#region IASStore implementation

		public void Put (List<T> items)
		{
			items.ToList().ForEach(e=>Put(e));
		}

		/// <summary>
		/// Each index below the count gets a fresh instance with UID i, which needs a public
		/// parameterless constructor, and indices whose key is absent are skipped. With a count of
		/// 3 and record 1 removed, only records 0 and 2 come back.
		/// </summary>
		public void Get (ref List<T> items)
		{
			items.Clear ();
			int count = GetCount ();
			for (int i = 0; i < count; i++) {
				T t = Activator.CreateInstance<T> ();
				t.UID = i;
				string key = t.GetStoreKey ();
				if (!PlayerPrefs.HasKey (key))
					continue;
				Get (ref t);
				items.Add (t);
			}
		}

		/// <summary>
		/// Serialization and write errors are logged and swallowed, so a failed put leaves any
		/// earlier value under the key.
		/// </summary>
		public void Put (T t)
		{
			try{
				string json = t.Serialize ();
				Debug.Log("######Put1");
				PlayerPrefs.SetString (t.GetStoreKey (),json);
				Debug.Log("######Put2");
			}catch(Exception e) {
				Debug.Log(e);
			}
		}

		public void Get (ref T t)
		{
			try{
			string key = t.GetStoreKey ();
			string json = PlayerPrefs.GetString (key);
				Debug.Log("######Get1");
				t=t.Deserialize<T> (json);
				Debug.Log("######Get2");
			}catch(Exception e) {
				Debug.Log(e);
			}
		}

		public void SaveCount (int count)
		{
			PlayerPrefs.SetInt (ASStoreUtils.GetStoreCountKey<T>(),count);
		}

		/// <summary>
		/// Returns 0 when no count has been saved.
		/// </summary>
		public int GetCount ()
		{
			return PlayerPrefs.GetInt (ASStoreUtils.GetStoreCountKey<T>());
		}


		public void DeleteCount ()
		{
			PlayerPrefs.DeleteKey (ASStoreUtils.GetStoreCountKey<T>() );
		}

		public void Remove (T t)
		{
			PlayerPrefs.DeleteKey (t.GetStoreKey());
		}

		public void Remove (List<T> items)
		{
			items.ToList().ForEach(e=>Remove(e));
		}

		#endregion


	}

	public class Store<T,U>:IASStore<T> where T:IASSerialize where U:IASStore<T>,new()
	{
		private static Store<T,U> sInstance;

		private U store; 
		public Store ()
		{
			store = new U ();
		}

		public static Store<T,U> Get()
		{
			if(sInstance == null)
				return sInstance = new Store<T,U>();
			else
				return sInstance;
		}

		#region IASStore implementation

		public void Put (List<T> items)
		{
			store.Put (items);
		}

		public void Get (ref List<T> items)
		{
			store.Get (ref items);
		}

		public void Put (T t)
		{
			store.Put (t);
		}

		public void Get (ref T t)
		{
			store.Get (ref t);
		}

		public void Remove (T t)
		{
			store.Remove (t);
		}

		public void Remove (List<T> items)
		{
			store.Remove (items);
		}

		public int GetCount ()
		{
			return store.GetCount ();
		}

		public void SaveCount (int count)
		{
			store.SaveCount (count);
		}

		public void DeleteCount ()
		{
			store.DeleteCount ();
		}

		#endregion

	}
}
