namespace tangent.callerel.data
{
    /// <summary>
    /// Events that reset a task's progress. Each is one bit, so a task's reset list is the OR of
    /// its names; MAX and INVALID_ERROR are never part of a list.
    /// </summary>
    public enum USERTASK_RESET_EVENT_TYPE
    {
        NONE = 0,
        USE_LUCKY_BAG = 1 << 0,
        USE_COIN_BUNDLE = 1 << 1,
        MAX = 1 << 2,
        INVALID_ERROR = 1 << 3,
    }
}
