/*
 * Row shape for the item CSV, plus static helpers that turn ID text into integer item IDs. Other
 * loaders reuse these helpers to resolve their own ID columns.
 */
using System;
using System.Collections.Generic;

using tangent.callerel.item;

using UnityEngine;

namespace tangent.callerel.data
{
    public class ItemDataCSV : CSV2ClassBase
    {
        private static char[] ITEM_ID_DELIMITER_CHAR_LIST = new char[] { ';' };

        /// <summary>
        /// Splits on ';', drops empty pieces and resolves each piece. For example, "12;;12" gives
        /// the set {12}, since duplicates collapse. Null or empty input returns null, not an empty
        /// set.
        /// </summary>
        public static HashSet<int> ConvertItemIdListToHashSet(string _strIdItemList)
        {
            HashSet<int> hashSet = null;
            if (_strIdItemList != null && _strIdItemList.Length > 0)
            {
                hashSet = new HashSet<int>();
                string[] toSplit = _strIdItemList.Split(ITEM_ID_DELIMITER_CHAR_LIST, System.StringSplitOptions.RemoveEmptyEntries);

                foreach (string strId in toSplit)
                {
                    hashSet.Add(ConvertItemId(strId));
                }
            }
            return hashSet;
        }

        /// <summary>
        /// Tries an ITEM_PREDEFINED_ID member name first, then a plain number; empty input counts
        /// as "0".
        /// </summary>
        public static int ConvertItemId(string _idItem)
        {
            if (string.IsNullOrEmpty(_idItem))
            {
                _idItem = "0";
            }

            int nResult = 0;
            ITEM_PREDEFINED_ID ePredefinedID = ITEM_PREDEFINED_ID.NULL;
            try
            {
                // Enum.Parse also accepts digit strings, so a numeric ID usually resolves here
                // already; the parsed value is kept unless it equals NULL.
                ePredefinedID = (ITEM_PREDEFINED_ID)Enum.Parse(typeof(ITEM_PREDEFINED_ID), _idItem);
            }
            catch
            {
                // pass..
            }

            if (ePredefinedID == ITEM_PREDEFINED_ID.NULL)
            {
                try
                {
                    // Reached when the name did not parse or parsed to NULL. If the text is not a
                    // number either, the error is logged, the editor is paused and 0 is returned.
                    nResult = Convert.ToInt32(_idItem);
                }
                catch (Exception)
                {
                    Debug.LogError("Parsing Error : " + _idItem);
                    Debug.Break();
                }
            }
            else
            {
                nResult = (int)ePredefinedID;
            }

            return nResult;
        }
        
        public string ID { get; private set; }
        public string StartingPointConsumeLimit { get; private set; }
        public string StartingPointDisplayOrder { get; private set; }
        public string Category { get; private set; }
        public string ConsumePlace { get; private set; }
    }
}
