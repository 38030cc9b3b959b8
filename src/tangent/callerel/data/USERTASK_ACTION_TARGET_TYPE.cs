namespace tangent.callerel.data
{
    /// <summary>
    /// Obstacle the runner jumped over, rolled under or bumped into; sent as the target of
    /// JUMP_OVER, ROLL_UNDER and BUMP_INTO. The names must not be item names, since item names are
    /// tried first when a target list is parsed.
    /// </summary>
    public enum USERTASK_ACTION_TARGET_TYPE
    {
        OBSTACLE_BUS = 0,
        OBSTACLE_BENCH,
        OBSTACLE_JUMP_BARRIER,
        OBSTACLE_SLIDE_BARRIER,
        OBSTACLE_FENCE,
    }
}
