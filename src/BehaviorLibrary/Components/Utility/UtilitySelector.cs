/*
 * Chooses one child by comparing a world vector, fetched fresh on each call, with each pair's
 * vector, then runs the best match. The score is cosine similarity, from -1 to 1.
 */
using System;

namespace BehaviorLibrary.Components.Utility
{
    public class UtilitySelector : BehaviorComponent
    {
        private UtilityPair[] _utility_pairs;

        private Func<UtilityVector> _utility_function;

        public UtilitySelector(Func<UtilityVector> utility_function, params UtilityPair[] pairs)
        {
            this._utility_pairs = pairs;
            this._utility_function = utility_function;
        }

        public override BehaviorReturnCode Behave()
        {
            try
            {
                var world_feedback = this._utility_function();

                // Starting at -2 with a strict comparison means pairs scoring -2, which have a
                // zero-length vector, are never chosen, and ties keep the earlier pair. For world
                // (1,0), pairs (1,1) and (0,2) score about 0.71 and 0, so the first pair runs.
                var max_feed_back = -2f;

                UtilityPair max_util_pair = null;

                foreach (var pair in this._utility_pairs)
                {
                    var local_feedback = world_feedback.dot(pair.vector);

                    if (local_feedback > max_feed_back)
                    {
                        max_feed_back = local_feedback;
                        max_util_pair = pair;
                    }
                }

                // Reached when there are no pairs or every score is -2.
                if (max_util_pair == null)
                {
                    this.ReturnCode = BehaviorReturnCode.Failure;
                    return this.ReturnCode;
                }

                this.ReturnCode = max_util_pair.behavior.Behave();

                return this.ReturnCode;
            }
            catch (Exception)
            {
                this.ReturnCode = BehaviorReturnCode.Failure;

                return BehaviorReturnCode.Failure;
            }
        }
    }
}
