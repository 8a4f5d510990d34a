/*
 * An in-memory list of models that can be reloaded from its store.
 */
namespace ActiveStore
{
	public interface IASRepository<T>
	{
		void Update ();
	}
}
