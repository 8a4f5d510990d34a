/*
 * A behaviour together with the utility direction it serves; UtilitySelector runs the behaviour
 * whose vector points closest to the world's.
 */
namespace BehaviorLibrary.Components.Utility
{
    public class UtilityPair
    {
        public UtilityVector vector;
        public BehaviorComponent behavior;

        public UtilityPair(UtilityVector vector, BehaviorComponent behavior)
        {
            this.vector = vector;
            this.behavior = behavior;
        }
    }
}
