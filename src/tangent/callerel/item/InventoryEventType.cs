/*
 * Kinds of inventory change: items added, or items consumed.
 */
namespace tangent.callerel.item
{
    public enum InventoryEventType
    {
        ADD,
        CONSUME,
    }
}
