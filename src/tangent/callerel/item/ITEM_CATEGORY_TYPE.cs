namespace tangent.callerel.item
{
    /// <summary>
    /// Item category; the names are the Category column of the item table. NULL means all
    /// categories.
    /// </summary>
    public enum ITEM_CATEGORY_TYPE
    {
        NULL = 0,
        GAME_CASH,
        TICKET,
        DOGTOY,
        UPGRADE,
    }
}
