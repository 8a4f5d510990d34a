/*
 * Decorator nodes that change how often a child runs or what its result means. Each holds one
 * child and calls its Behave at most once per call. Counter delays the child by a number of calls,
 * the two repeaters report Running so a parent keeps ticking them, and Succeeder hides failure.
 */
using System;

namespace BehaviorLibrary.Components.Decorators
{
    public class Counter : BehaviorComponent
    {
        private int _Counter;
        private int _MaxCount;
        private BehaviorComponent _Behavior;

        public Counter(int maxCount, BehaviorComponent behavior)
        {
            this._MaxCount = maxCount;
            this._Behavior = behavior;
        }

        /// <summary>
        /// The count starts at 0. With maxCount 2, the first two calls return Running without
        /// touching the child, and the third resets the count and returns the child's result. A
        /// maxCount of 0 or less runs the child on every call.
        /// </summary>
        public override BehaviorReturnCode Behave()
        {
            try
            {
                if (this._Counter < this._MaxCount)
                {
                    this._Counter++;
                    this.ReturnCode = BehaviorReturnCode.Running;
                    return BehaviorReturnCode.Running;
                }
                else
                {
                    this._Counter = 0;
                    this.ReturnCode = this._Behavior.Behave();

                    return this.ReturnCode;
                }
            }
            catch (Exception)
            {
                this.ReturnCode = BehaviorReturnCode.Failure;

                return BehaviorReturnCode.Failure;
            }
        }
    }

	public class RepeatUntilFail :BehaviorComponent
	{
		private BehaviorComponent _Behavior;

		public RepeatUntilFail(BehaviorComponent behavior)
		{
			this._Behavior = behavior;
		}

		/// <summary>
		/// Only a Failure from the child ends this node; Success and Running are both reported as
		/// Running.
		/// </summary>
		public override BehaviorReturnCode Behave ()
		{
			ReturnCode = _Behavior.Behave ();
			if (ReturnCode == BehaviorReturnCode.Failure)
			{
				return BehaviorReturnCode.Failure;
			}

			ReturnCode=BehaviorReturnCode.Running;
			return BehaviorReturnCode.Running;
		}
	}

	public class Repeater : BehaviorComponent
	{
		private BehaviorComponent _Behavior;

		public Repeater(BehaviorComponent behavior)
		{
			this._Behavior = behavior;
		}

		/// <summary>
		/// The child's result is discarded, so this node never finishes on its own.
		/// </summary>
		public override BehaviorReturnCode Behave ()
		{
			ReturnCode = _Behavior.Behave ();
			ReturnCode=BehaviorReturnCode.Running;
			return BehaviorReturnCode.Running;
		}
	}

	public class Succeeder : BehaviorComponent
	{
		private BehaviorComponent _Behavior;

		public Succeeder(BehaviorComponent behavior)
		{
			this._Behavior = behavior;
		}

		public override BehaviorReturnCode Behave ()
		{
			ReturnCode = _Behavior.Behave ();
			if (ReturnCode == BehaviorReturnCode.Failure)
				ReturnCode = BehaviorReturnCode.Success;
			return ReturnCode;
		}
	}
}
