/*
 * Raw fields of one vehicle CSV row, read by VehicleOptionData, which converts PaymentType and
 * Skills from text to enums.
 */
using UnityEngine;


namespace tangent.callerel.data
{
	public class VehicleDataFromCSV : CSV2ClassBase {
		public int VehicleID { get; private set;}
		public int Index { get; private set;}
		public string PrefabUIModelFile { get; private set; }
		public string PrefabGameModelFile { get; private set; }
		public string PaymentType {get; private set;}
		public int Price { get; private set; }
		public string Skills {get; private set;}
	}
}
