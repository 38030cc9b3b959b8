/*
 * Turns one parsed CSV duration row into typed fields, resolving the text ID to an integer item
 * ID.
 */
namespace tangent.callerel.data
{
	public class InstantItemDurationData
	{
		public int ID;
		public long Upgrade;
		public float Duration;

		public InstantItemDurationData(InstantItemDurationDataFromCSV objDataFromCSV)
		{
			ID = ItemDataCSV.ConvertItemId(objDataFromCSV.ID);
			Upgrade = objDataFromCSV.Upgrade;
			Duration = objDataFromCSV.Duration;
		}
	}
}
