/*
 * What a behaviour node reports after one call: it failed, it succeeded, or it is still running.
 */
namespace BehaviorLibrary
{
    public enum BehaviorReturnCode
    {
        Failure,
        Success,
        Running
    }
}
