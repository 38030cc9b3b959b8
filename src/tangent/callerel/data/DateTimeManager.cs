using System;

namespace tangent.callerel.data {
	public class DateTimeManager {
		/// <summary>
		/// Daily reset hour, in UTC.
		/// </summary>
		const double TIMEOFDAY_BASE_HOUR = 4;//매일 체크시설을 나타낸는 시간
		const DayOfWeek DAYOFWEEK_BASE_DAY = DayOfWeek.Monday;// 매주 체크 시점을 나타내는 요일

		public static TimeSpan TimeOfDay_Base {
			// Always the 4:00 offset itself; the date part is dropped.
			get { return DateTime.UtcNow.Date.AddHours(TIMEOFDAY_BASE_HOUR).TimeOfDay; }//오늘 시작을 기준으로 고정한 시간
		}

		public static DateTime ThisWeek_Base {
			get {
				int beforeBaseDays;

				DateTime utcTime = DateTime.UtcNow;
				DayOfWeek thisDayOfWeek = utcTime.DayOfWeek;

				// Days back to Monday, e.g. Thursday (4) gives (4+7-1)%7 = 3.
				beforeBaseDays = (((int)thisDayOfWeek + 7 - (int)DAYOFWEEK_BASE_DAY) % 7);

				// On Monday before 4:00 UTC the week still belongs to the Monday before.
				if (thisDayOfWeek == DAYOFWEEK_BASE_DAY) {
					utcTime = DateTime.UtcNow;

					if (utcTime.TimeOfDay < TimeOfDay_Base) {
						beforeBaseDays = 7;
					}
				}

				utcTime = DateTime.UtcNow;
				// Monday 4:00 UTC, given in local time, as the weekly event counts from DateTime.Now.
				return utcTime.Date.AddDays(-1 * beforeBaseDays).Add(TimeOfDay_Base).ToLocalTime();
			}
		}
	}
}
