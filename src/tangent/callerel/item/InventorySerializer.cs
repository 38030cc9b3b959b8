/*
 * Declares an internal serializer type whose nested ItemSerializeObject pairs a string item id
 * field, did, with an integer count, cnt, both set by its constructor.
 */
namespace tangent.callerel.item
{
    internal class InventorySerializer
    {
        internal InventorySerializer()
        {
        }

        public static string CreateJsonStr()
        {
            return null;
        }

        public void Load(string _jsonStr)
        {
        }

        public class ItemSerializeObject
        {
            public string did;
            public int cnt;

            public ItemSerializeObject(string _did, int _cnt)
            {
                did = _did;
                cnt = _cnt;
            }
        }
    }
}
