/*
 * Base node whose Behave reports a result that subclasses also keep in ReturnCode.
 */
using UnityEngine;

namespace BehaviorLibrary.Components
{
    public abstract class BehaviorComponent
    {
        protected BehaviorReturnCode ReturnCode;

        public abstract BehaviorReturnCode Behave();

    }
}
