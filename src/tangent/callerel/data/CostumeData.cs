/*
 * Gives a read-only view of one costume row. The payment type text becomes an item ID through
 * ItemDataCSV.ConvertItemId, and the numeric base-costume flag becomes a bool.
 */
using UnityEngine;

namespace tangent.callerel.data {
	// Costume별 세부 데이터 
	public class CostumeData {
		private int m_nCostumeID;
		private string m_strPrefabUIModelFile;
		private string m_strPrefabGameModelFile;
		private int m_nPaymentType;
		private int m_nPrice;
		private bool m_bNeedBaseCostume;

		public CostumeData(
			CostumeDataFromCSV objCSVData
		){
			m_nCostumeID = objCSVData.CostumeID;
			m_strPrefabUIModelFile = objCSVData.PrefabUIModelFile;
			m_strPrefabGameModelFile = objCSVData.PrefabGameModelFile;
			m_nPaymentType = tangent.callerel.data.ItemDataCSV.ConvertItemId(objCSVData.PaymentType);
			m_nPrice = objCSVData.Price;
			// Only a value of exactly 1 gives true; 0, 2 or any other number gives false.
			m_bNeedBaseCostume = objCSVData.NeedBaseCostume == 1;
		}

		// 의상 ID
		public int CostumeID{ get{ return m_nCostumeID; } }		

		public string PrefabUIModelFile {
			get {
				return m_strPrefabUIModelFile;
			}
		}

		public string PrefabGameModelFile {
			get {
				return m_strPrefabGameModelFile;
			}
		}

		public int PaymentType {
			get {
				return m_nPaymentType;
			}
		}
		
		// 구입 비용 
		public int Price {
			get {
				return m_nPrice;
			}
		}
		public bool NeedBaseCostume {
			get {
				return m_bNeedBaseCostume;
			}
		}
	}
}
