namespace tangent.callerel.data
{
    /// <summary>
    /// Lane the runner was in; sent as the target of JUMP, ROLL and BUMP.
    /// </summary>
    public enum USERTASK_RUNNING_LANE_TYPE
    {
        AT_LANE_LEFT = 0,
        AT_LANE_CENTER,
        AT_LANE_RIGHT,
    }
}
