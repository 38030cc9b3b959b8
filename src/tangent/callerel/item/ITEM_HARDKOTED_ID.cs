namespace tangent.callerel.item
{
    /// <summary>
    /// IDs the in-game code uses directly; T_VEHICLE is the running ride state.
    /// </summary>
    public enum ITEM_HARDKOTED_ID
    {
        T_VEHICLE = (int)ITEM_PREDEFINED_ID.T_USER_RIDE,
    }
}
