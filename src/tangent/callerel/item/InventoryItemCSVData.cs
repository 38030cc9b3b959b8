/*
 * Row type filled from the ItemList CSV columns id and cnt.
 */
namespace tangent.callerel.item
{
    public class InventoryItemCSVData : CSV2ClassBase
    {
        public int id { get; private set; }
        public int cnt { get; private set; }
    }
}
