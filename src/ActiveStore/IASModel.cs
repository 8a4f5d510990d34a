/*
 * A saveable model: a record that can also save, delete and reload itself.
 */
namespace ActiveStore
{
	public interface IASModel : IASSerialize
	{
		void Save ();

		void Delete ();

		void Update ();
	}
}
