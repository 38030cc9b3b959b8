/*
 * Parses a delimited list of integers, comma-separated by default, and skips empty entries. For
 * example, "1,,2" gives [1, 2].
 */
using System;

namespace tangent.gamelib.util
{
	public class StringUtil
	{
		private static char[] DEFAULT_DELIMITER_CHAR_LIST = new char[] { ',' };

		public static int[] ConvertStrListToIntArray(string _strList, char[] _delimeterCharList = null)
		{
			string[] arrStr = _strList.Split((_delimeterCharList == null ? DEFAULT_DELIMITER_CHAR_LIST : _delimeterCharList), StringSplitOptions.RemoveEmptyEntries);

			int[] arrNum = new int[arrStr.Length];
			for (int i = 0; i < arrStr.Length; i++)
			{
				// A non-numeric entry makes Convert.ToInt32 throw, and a null list throws at
				// Split.
				arrNum[i] = Convert.ToInt32(arrStr[i]);
			}
			return arrNum;
		}
	}
}
