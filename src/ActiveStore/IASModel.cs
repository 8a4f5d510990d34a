/*
 * A saveable model: what the store and its repositories hold.
 */
namespace ActiveStore
{
	public interface IASModel : IASSerialize
	{
	}
}
