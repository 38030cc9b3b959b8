/*
 * Holds one vehicle's ID, display name and a single option record; AddOption replaces any earlier
 * option, so the last CSV row for an ID wins.
 */
using UnityEngine;


namespace tangent.callerel.data
{
	public class VehicleData
	{
		int					m_ID;
		string				m_displayString;
		VehicleOptionData	m_option;

		public VehicleData( int _ID ) {
			m_ID			= _ID;
		}


		public int ID {
			get{ return m_ID; }
		}


		public string DisplayString {
			get{ return m_displayString; }
			internal set{ m_displayString = value; }
		}


		public void AddOption( VehicleOptionData _optionData ) {
			m_option = _optionData;
		}

		public VehicleOptionData GetOption() {
			return m_option;
		}
	}
}
