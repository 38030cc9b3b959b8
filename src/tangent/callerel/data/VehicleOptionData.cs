/*
 * Converts one vehicle CSV row into typed option values: the ID, prefab names and price are copied
 * as they are, PaymentType is parsed as an item ID and Skills as a VehicleSkillType.
 */
using System;
using UnityEngine;
using tangent.callerel.item;

namespace tangent.callerel.data
{
	public class VehicleOptionData
	{
		public static char[]	multipleSkillDelimiterCharList	 = { ';' };

		int									m_vehicleID;
		string								m_prefabUIModelFile;
		string								m_prefabGameModelFile;
        int									m_price;
        ITEM_PREDEFINED_ID m_paymentType;
        VehicleSkillType m_skillType;


		public VehicleOptionData( VehicleDataFromCSV _objCsv ) {
			m_vehicleID				= _objCsv.VehicleID;
			m_prefabUIModelFile		= _objCsv.PrefabUIModelFile;
			m_prefabGameModelFile	= _objCsv.PrefabGameModelFile;
            // Parsing is case-sensitive and throws on an unknown or empty name, which also aborts
            // VehicleDataManager.SetData.
            m_paymentType = (ITEM_PREDEFINED_ID) Enum.Parse( typeof(ITEM_PREDEFINED_ID),  _objCsv.PaymentType, false);
            m_price = _objCsv.Price;
            // With no Skills text the field keeps the enum's default value, zero.
            if(_objCsv.Skills != null && _objCsv.Skills.Length > 0)
            {
                m_skillType = (VehicleSkillType)Enum.Parse(typeof(VehicleSkillType), _objCsv.Skills);
            }                   
		}



		public int VehicleID {
			get{ return m_vehicleID; }
		}


		public string PrefabUIModelFile {
			get{ return m_prefabUIModelFile; }
		}


		public string PrefabGameModelFile {
			get{ return m_prefabGameModelFile; }
		}


		public int Price {
			get{ return m_price; }
		}

		public ITEM_PREDEFINED_ID PaymentType {
			get{ return m_paymentType; }
		}

		public VehicleSkillType SkillType {
			get{ return m_skillType; }
		}
	}
}
