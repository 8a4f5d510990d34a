/*
 * One thing that happened, by name, with its props. Dispatch queues it on UFDispatcher; the
 * chainable calls mark it high priority, exempt from the screen filter, a dialog that keeps time
 * running, or a screen the router leaves out of its back history (by default it records it).
 */
using System.Collections.Generic;

namespace UF
{
	public class UFAction
	{
		public string Type { get; private set; }

		public Dictionary<string, object> Props { get; private set; }

		public bool isFilter = true;

		public bool isPriorityHigh;

		public UFAction (string type)
		{
			Type = type;
			Props = new Dictionary<string, object> ();
			Props ["isRecordHistroy"] = true;
		}

		public UFAction AddProp (string key, object value)
		{
			Props [key] = value;
			return this;
		}

		public UFAction AddProp (Dictionary<string, object> props)
		{
			foreach (var e in props) {
				Props [e.Key] = e.Value;
			}
			return this;
		}

		public UFAction PriorityHigh ()
		{
			isPriorityHigh = true;
			return this;
		}

		public UFAction NotFilter ()
		{
			isFilter = false;
			return this;
		}

		public UFAction NotTimeScaleZore ()
		{
			return AddProp ("isNotTimeScaleZore", true);
		}

		public UFAction NotRecordHistroy ()
		{
			return AddProp ("isRecordHistroy", false);
		}

		public void Dispatch ()
		{
			UFDispatcher.Dispatch (this);
		}
	}
}
