/*
 * Holds one row of in-game tuning values parsed from CSV text into a static config that gameplay
 * code reads, such as the camera's shoesJumpHeight cutoff. config stays null until SetData runs,
 * and each later call replaces it.
 */
using UnityEngine;
using tangent.callerel.data;

public class TomInGameConfig : DataLoader
{
	public class Config : CSV2ClassBase
	{
		public float initSpeed { get; private set; }

		public float finalSpeed { get; private set; }

		public float speedIncreasePerDistance { get; private set; }

		public float patternUnitCountPerBus { get; private set; }

		/// <summary>
		/// Derived, not loaded: Bus.carLength divided by the unit count, so a length of 12 and a
		/// count of 4 give 3. A count of 0 gives a float infinity or NaN rather than an exception.
		/// </summary>
		public float patternUnitSize => Bus.carLength / patternUnitCountPerBus;

		public float rollingDuration { get; private set; }

		public float jumpHeight { get; private set; }

		public float shoesJumpHeight { get; private set; }

		public float pogoJumpHeight { get; private set; }

		public float jetpackJumpHeight { get; private set; }

		public float gravityScale { get; private set; }

		public float busShiftSpeed { get; private set; }

		public float busShiftTailSpeed { get; private set; }

		public float shiftingTime { get; private set; }

		public float easyPatternTime { get; private set; }

		public float normalPatternTime { get; private set; }

		public float hardPatternTime { get; private set; }

		public float specialJumpStartCoolTime { get; private set; }

		public float specialJumpCoolTime { get; private set; }

		public int specialJumpPercent { get; private set; }

		public float goldPocketTime { get; private set; }

		public int goldPocketCoin { get; private set; }

		public float goldPocketPercent { get; private set; }

		public float continueTime { get; private set; }
	}

	public static Config config;

	public override void SetData(string strCSV)
	{
		Debug.Log("In-Game Config Data Loaded : " + strCSV);
		CSV2Class<Config> csv = new CSV2Class<Config>();
		csv.Load(strCSV);
		// Only the first parsed row is kept, and any further rows are ignored.
		config = csv.All[0];
	}

	public override void DataClear()
	{
	}
}
