/*
 * Loads the vehicle display-string CSV and hands every row to VehicleDataManager; it keeps no
 * data, so DataClear does nothing.
 */
using UnityEngine;


namespace tangent.callerel.data
{
	public class VehicleDataStringLoader : DataLoader
	{
		public override void DataClear() { }

		public override void SetData( string strCSV ) {
			CSV2Class<DisplayStringCSV>			csv = new CSV2Class<DisplayStringCSV>();
			csv.Load( strCSV );
			VehicleDataManager.Instance.ApplyDisplayString( csv.All );
		}


	}
}
