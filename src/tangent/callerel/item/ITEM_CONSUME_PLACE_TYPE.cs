namespace tangent.callerel.item
{
    /// <summary>
    /// Where an item is consumed; the names are the ConsumePlace column of the item table, and an
    /// empty cell is NULL.
    /// </summary>
    public enum ITEM_CONSUME_PLACE_TYPE
    {
        NULL = 0,
        GAME_START_UP,
    }
}
