/*
 * What a store needs of a record: its id, its PlayerPrefs key, and turning it into text and back.
 */
namespace ActiveStore
{
	public interface IASSerialize
	{
		int UID { get; set; }

		string GetStoreKey ();

		string Serialize ();

		T0 Deserialize<T0> (string s);
	}
}
