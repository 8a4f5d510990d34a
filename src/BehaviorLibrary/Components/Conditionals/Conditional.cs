/*
 * Wraps a boolean delegate as a leaf node so that plain checks can gate other nodes. It never
 * returns Running, so it always completes within one call.
 */
using System;

namespace BehaviorLibrary.Components.Conditionals
{
    public class Conditional : BehaviorComponent
    {
        private Func<bool> _Test;

        public Conditional(Func<bool> test)
        {
            this._Test = test;
        }

        /// <summary>
        /// A true result maps to Success and a false result to Failure; an exception thrown by the
        /// delegate also gives Failure instead of propagating.
        /// </summary>
        public override BehaviorReturnCode Behave()
        {
            bool target = true;
            try
            {
                var res = this._Test();

                if (!res)
                {
                    this.ReturnCode = BehaviorReturnCode.Failure;

                    return this.ReturnCode;
                }
                else if (res == target)
                {
                    this.ReturnCode = BehaviorReturnCode.Success;
                    return this.ReturnCode;
                }
                else
                {
                    this.ReturnCode = BehaviorReturnCode.Failure;
                    return this.ReturnCode;
                }
            }
            catch (Exception )
            {
                this.ReturnCode = BehaviorReturnCode.Failure;

                return this.ReturnCode;
            }
        }
    }
}
