/*
 * Lazily created singleton that builds VehicleData entries from vehicle CSV text and attaches
 * localized names from a separate string table. Either table may arrive first: ApplyDisplayString
 * stores the strings while no vehicles are loaded, and SetData applies the stored list right after
 * loading vehicles. DataClear empties both collections but keeps the instance.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using tangent.callerel.constant;
using tangent.gamelib.localization;

namespace tangent.callerel.data
{
	public class VehicleDataManager : DataLoader
	{
		private static VehicleDataManager s_objSingleton;

		private Dictionary<int, VehicleData>	m_dicVehicleData;
		/// <summary>
		/// Display strings waiting for vehicle data; set to null once they have been applied.
		/// </summary>
		private List<DisplayStringCSV>			m_displayStringCSVList;

		//------------------------------------------------------------------------------------------------
		private VehicleDataManager() {
			m_dicVehicleData = new Dictionary<int, VehicleData>();
		}

		//------------------------------------------------------------------------------------------------
		
		public static VehicleDataManager Instance
		{
			get
			{
				if( s_objSingleton == null ) {
					s_objSingleton = new VehicleDataManager();
				}
				return	s_objSingleton;
			}
		}


		//------------------------------------------------------------------------------------------------

		public static string VehicleIDString( int nVehicleID )
		{
			// Plain decimal text of the ID, e.g. 3 becomes "3".
			return nVehicleID.ToString();
		}

		//------------------------------------------------------------------------------------------------
		/*!
		\brief	서버에서 데이터를 새로 받았을 때 슬롯 데이터를 제거한다.
		*/
		public override void DataClear() {
			if( m_dicVehicleData != null ) {
				m_dicVehicleData.Clear();
			}
			if( m_displayStringCSVList != null ) {
				m_displayStringCSVList.Clear();
			}
		}



		public override void SetData( string strCSV ) {
			Debug.Log("Vehicle Data Loaded : " + strCSV);

			CSV2Class<VehicleDataFromCSV> csv = new CSV2Class<VehicleDataFromCSV>();
			csv.Load( strCSV );

			foreach( var item in csv.All ) {
				VehicleOptionData optionData = new VehicleOptionData( item );

				// Rows sharing a VehicleID reuse one VehicleData, and each AddOption overwrites
				// the previous option.
				VehicleData	 vehicleData = GetVehicleData( optionData.VehicleID );
				if( vehicleData == null ) {
					vehicleData					= new VehicleData( optionData.VehicleID );
					m_dicVehicleData[ vehicleData.ID ] = vehicleData;
				}

				vehicleData.AddOption( optionData );
			}

			// Applies strings that arrived before the vehicle rows.
			if( m_displayStringCSVList != null ) {
				ApplyDisplayString( m_displayStringCSVList );
			}
		}

		public void ApplyDisplayString( List<DisplayStringCSV> _displayStringCSVList ) {
			if( _displayStringCSVList == null ) {
				return;
			}

			if( m_dicVehicleData != null && m_dicVehicleData.Count > 0 ) {
				// The current language name must match a SUPPORTED_LANGUAGE_TYPE name exactly, or
				// Enum.Parse throws before any string is applied.
				SUPPORTED_LANGUAGE_TYPE eLanguage = (SUPPORTED_LANGUAGE_TYPE)Enum.Parse( typeof( SUPPORTED_LANGUAGE_TYPE ), LocalizationManager.Instance.Language, false );

				foreach( var item in _displayStringCSVList ) {

					try {
						// A row whose ID is not an integer throws here and is skipped by the
						// catch; IDs with no loaded vehicle are ignored.
						int nVehicleID = System.Convert.ToInt32(item.ID);
						VehicleData vehicleData = null;
						if( m_dicVehicleData.TryGetValue( nVehicleID, out vehicleData ) ) {
							vehicleData.DisplayString = item.GetStringByLanguage( eLanguage );
						}
					}
					catch {
						continue;
					}

				}

				// Cleared after use so SetData does not apply the same list again.
				m_displayStringCSVList = null;
			}
			else {
				// Kept until SetData has loaded vehicles.
				m_displayStringCSVList = _displayStringCSVList;
			}
		}
		

		public VehicleData GetVehicleData( int _ID ) {
			VehicleData result = null;
			m_dicVehicleData.TryGetValue( _ID, out result );
			return result;
		}



		public VehicleData[] GetVehicleDataList() {
			// Sized from the key count, which equals the value count, so CopyTo fills the array
			// exactly.
			VehicleData[] result = new VehicleData[ m_dicVehicleData.Keys.Count ];
			m_dicVehicleData.Values.CopyTo( result, 0 );
			return result;
		}		
	}
}
