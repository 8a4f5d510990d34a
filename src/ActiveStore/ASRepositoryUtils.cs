/*
 * Returns the largest stored UID plus one, or 0 when empty; UIDs 0, 2 and 5 give 6.
 */
using System.Linq;

namespace ActiveStore
{
	public static class ASRepositoryUtils
	{
		public static int GenId<T>() where T:IASModel
		{
			if (ASRepository<T>.Get ().Count == 0)
				return 0;
			else
				return ASRepository<T>.Get ().Select (e => e.UID).Max ()+1;
		}
	}
}
