/*
 * Row shape that the CSV loader fills: item ID text, upgrade level and duration.
 */
using UnityEngine;

namespace tangent.callerel.data
{
	public class InstantItemDurationDataFromCSV : CSV2ClassBase
	{
		public string ID { get; private set; }
		public long Upgrade { get; private set; }
		public float Duration { get; private set; }
	}
}
