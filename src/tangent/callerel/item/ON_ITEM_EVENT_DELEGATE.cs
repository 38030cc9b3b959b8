namespace tangent.callerel.item
{
    /// <summary>
    /// Inventory listener; deltaCount is the count added or consumed.
    /// </summary>
    public delegate void ON_ITEM_EVENT_DELEGATE(Item item, long deltaCount);
}
