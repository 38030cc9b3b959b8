/*
 * Represents a product made of several items. It overrides the single-item members of ProductData
 * with null or -1 and keeps parallel arrays of item data, counts and bonus counts instead, so
 * position i in each array describes the same item. ParseItemData fills those arrays from the CSV
 * row's ItemID, Count and BonusCount fields, split with the base class's delimiter list. The
 * DisplayString setter splits a combined string into a main text and a sub text.
 */
using System;
using UnityEngine;


namespace tangent.callerel.data
{
	public class SetProductData : ProductData {
		/// <summary>
		/// Parallel to m_countList and m_bonusCountList; all three are sized from the number of
		/// item IDs in ParseItemData.
		/// </summary>
		private ItemData[] m_itemDataList;
		private int[] m_countList;
		/// <summary>
		/// Stays all zeros when the row has no BonusCount text.
		/// </summary>
		private int[] m_bonusCountList;

		private string m_displayStringSub = string.Empty;    //!< 상품을 구성하는 아이템들에 대한 부가 정보.


		public SetProductData(ProductDataCSVRow _csvRow) : base(_csvRow) {

		}



		/// <summary>
		/// Returns null because a set is described by ItemDataList rather than by one item.
		/// </summary>
		public override ItemData ItemData {
			get { return null; }
		}



		//------------------------------------------------------------------------------------------------
		public override int Count {
			// -1 here, because per-item counts live in CountList and BonusCountList.
			get { return -1; }
		}

		public override int BonusCount {
			get { return -1; }
		}

		public override int ItemCount {
			// Reads the array filled by ParseItemData, so it throws if that array was never
			// created.
			get { return m_itemDataList.Length; }
		}

		//------------------------------------------------------------------------------------------------



		public ItemData[] ItemDataList {
			get { return m_itemDataList; }
		}

		public int[] CountList {
			get { return m_countList; }
		}

		public int[] BonusCountList {
			get { return m_bonusCountList; }
		}


		//------------------------------------------------------------------------------------------------
		/*!
		\brief	상품 표시 문자열을 얻어온다.
		\return	상품 표시 문자열.
		*/
		public override string DisplayString {
			get { return m_displayString; }
			internal set {
				// Text before the first delimiter becomes the main string and text after it the
				// sub string; further pieces are ignored. Empty pieces are removed first, so a
				// leading delimiter moves the sub text into the main slot, and a value made only
				// of delimiters leaves both strings unchanged.
				if (value.Contains(multipleItemDelimiterChar)) {
					string[] splitResult;
					splitResult = value.Split(multipleItemDelimiterCharList, StringSplitOptions.RemoveEmptyEntries);
					if (splitResult.Length > 0) {
						m_displayString = splitResult[0];
					}
					if (splitResult.Length > 1) {
						m_displayStringSub = splitResult[1];
					}
				} else {
					m_displayString = value;
				}
			}
		}

		//------------------------------------------------------------------------------------------------
		/*!
		\brief	상품을 구성하는 아이템들에 대한 부가 정보 표시 문자열을 얻어온다.
		\return 상품을 구성하는 아이템들에 대한 부가 정보 표시 문자열.
		*/
		public string DisplayStringSub {
			get { return m_displayStringSub; }
		}

		//------------------------------------------------------------------------------------------------
		// 상품 아이템 정보 파싱거리.
		//------------------------------------------------------------------------------------------------
		protected override void ParseItemData(ProductDataCSVRow _csvRow) {
			// Each ID at position i is paired with the count at the same position; a count list
			// shorter than the ID list makes countList[i] throw IndexOutOfRangeException.
			string[] itemIDList = _csvRow.ItemID.Split(multipleItemDelimiterCharList, StringSplitOptions.RemoveEmptyEntries);
			string[] countList = _csvRow.Count.Split(multipleItemDelimiterCharList, StringSplitOptions.RemoveEmptyEntries);

			m_itemDataList = new ItemData[itemIDList.Length];
			m_countList = new int[itemIDList.Length];
			m_bonusCountList = new int[itemIDList.Length];

			for (int i = 0; i < itemIDList.Length; i++)
			{
				m_itemDataList[i] = ItemDataManager.Instance.GetById(ItemDataCSV.ConvertItemId(itemIDList[i]));
				m_countList[i] = System.Convert.ToInt32(countList[i]);
			}

			// BonusCount is optional; when present it must have at least as many entries as there
			// are item IDs.
			if(_csvRow.BonusCount != null && _csvRow.BonusCount.Length > 0)
			{
				string[] bonusCountList = _csvRow.BonusCount.Split(multipleItemDelimiterCharList, StringSplitOptions.RemoveEmptyEntries);

				for(int i = 0; i < itemIDList.Length; i++)
				{
					m_bonusCountList[i] = System.Convert.ToInt32(bonusCountList[i]);
				}
			}

		}
	}
}
