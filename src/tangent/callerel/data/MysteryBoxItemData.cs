/*
 * Holds one mystery box reward row; the Weight_ suffixes must match the box type enum names.
 */
namespace tangent.callerel.data
{
    public class MysteryBoxItemData : CSV2ClassBase
    {
        public readonly string ItemID;
        public readonly int CountMax;
        public readonly int CountMin;
        public readonly int Weight_COMMON;
        public readonly int Weight_AD;
    }
}
