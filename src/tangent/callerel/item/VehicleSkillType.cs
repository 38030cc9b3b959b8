namespace tangent.callerel.item
{
    /// <summary>
    /// Vehicle skill; the names are the Skills column of the vehicle table, and an empty cell
    /// leaves None.
    /// </summary>
    public enum VehicleSkillType
    {
        None = 0,
        SuperJump,
    }
}
