/*
 * One link of the dispatcher's chain. Execute decides what to do with an action and calls Next to
 * pass it on; the last link's Next hands it to the stores.
 */
using System.Collections;

namespace UF
{
	public abstract class UFMiddleware
	{
		internal UFMiddleware next;

		public abstract IEnumerator Execute (UFAction action);

		protected IEnumerator Next (UFAction action)
		{
			return next != null ? next.Execute (action) : UFDispatcher.RunStores (action);
		}
	}
}
