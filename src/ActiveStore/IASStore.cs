/*
 * Where records of one type are kept: put, get and remove single records or lists, and keep the
 * count of record slots.
 */
using System.Collections.Generic;

namespace ActiveStore
{
	public interface IASStore<T> where T : IASSerialize
	{
		void Put (List<T> items);

		void Get (ref List<T> items);

		void Put (T t);

		void Get (ref T t);

		void Remove (T t);

		void Remove (List<T> items);

		int GetCount ();

		void SaveCount (int count);

		void DeleteCount ();
	}
}
