/*
 * Holds one parsed row of the product CSV for ProductData to read. Count and BonusCount are
 * strings, and ParseItemData turns empty ones into 0, while ItemID may hold a semicolon-separated
 * list that selects the multi-item product type.
 */
using tangent.callerel.item;

namespace tangent.callerel.data
{
    public class ProductDataCSVRow : CSV2ClassBase
    {
        public int ID { get; private set; }
        public string PrerequisiteItemID { get; private set; }
        public int PrerequisiteItemCount { get; private set; }
        public string ItemID { get; private set; }
        public string Count { get; private set; }
        public string BonusCount { get; private set; }
        public int Price { get; private set; }
        public string PaymentType { get; private set; }
        public string IconID { get; private set; }
        public string SKU { get; private set; }
        public string CurrencyCode { get; private set; }
        public string CashPrice { get; private set; }
        public int Consumable { get; private set; }
        public int ExpireTime { get; private set; }
    }
}
