/*
 * Keeps a game calendar of second, minute, hour, day, month and year in one static array and
 * advances it from frame time. UpdateMe turns real seconds scaled by timeRate into whole game
 * seconds and hands them to PassTime, which starts a cascade through the multicast delegates. Each
 * unit's handler, attached in the static constructor, bumps its field and invokes the next larger
 * unit's delegate when that field overflows. Subscribers added to these delegates later run after
 * the built-in handler.
 */
using UnityEngine;

namespace TalroDor
{
	public static class OGameClockV2
	{
		public delegate void SecondPass();
		public delegate void MinutePass();
		public delegate void HourPass();
		public delegate void DayPass();
		public delegate void MonthPass();
		public delegate void YearPass();
		public delegate void SeasonPass(bool yearPassed);
		
		public const int Second = 0;
		public const int Minute = 1;
		public const int Hour = 2;
		public const int Day = 3;
		public const int Month = 4;
		public const int Year = 5;

		/// <summary>
		/// Indexed by the Second to Year constants. Month and Day are 1-based, so
		/// monthDays[date[Month] - 1] gives the current month's length.
		/// </summary>
		static int[] date;
		static int timeSpeed;
		static int[] monthDays;
		
		public static int GetTimeValue(int whichOne)
		{
			return date[whichOne];
		}
		
		
		static float rt_secCounter = 0;
		
		public static SecondPass secondPassList;
		public static MinutePass minutePassList;
		public static HourPass hourPassList;
		public static DayPass dayPassList;
		public static MonthPass monthPassList;
		public static YearPass yearPassList;
		public static SeasonPass seasonPassList;

		
		
		static OGameClockV2()
		{
			date = new int[6];
			date[Month] = 1;
			date[Day] = 1;
			monthDays = new int[12];
			monthDays[0] = 31;
			monthDays[1] = 28;
			monthDays[2] = 31;
			monthDays[3] = 30;
			monthDays[4] = 31;
			monthDays[5] = 30;
			monthDays[6] = 31;
			monthDays[7] = 31;
			monthDays[8] = 30;
			monthDays[9] = 31;
			monthDays[10] = 30;
			monthDays[11] = 31;
			timeRate = 1;
			moving = true;
			// Attaching the handlers here gives these delegates a target from the start.
			// seasonPassList gets none, which is why PassSeason checks it for null.
			secondPassList += new SecondPass(SecondPassed);
			minutePassList += new MinutePass(MinutePassed);
			hourPassList += new HourPass(HourPassed);
			dayPassList += new DayPass(DayPassed);
			monthPassList += new MonthPass(MonthPassed);
			yearPassList += new YearPass(YearPassed);
			
		}
		static bool moving;
		static int timeRate;
		public static int TimeRate
		{
			set { timeRate = value; }
			get { return timeRate; }
		}
		public static void SetNowTime(int yy, int mm, int dd, int hh, int mi, int se)
		{
			date[Year] = yy;
			// Every year divisible by 4 gets a 29-day February, both here and in YearPassed.
			if (yy % 4 == 0)
			{
				monthDays[1] = 29;
			}
			else
			{
				monthDays[1] = 28;
			}
			
			date[Month] = mm;
			if (mm > 12)
			{
				date[Month] = 12;
			}
			if (mm < 1)
			{
				date[Month] = 1;
			}
			date[Day] = dd;
			if (dd < 1)
			{
				date[Day] = 1;
			}
			if (dd > monthDays[date[Month] - 1])
			{
				date[Day] = monthDays[date[Month] - 1];
			}
			date[Hour] = hh % 24;
			date[Minute] = mi % 60;
			date[Second] = se % 60;
			
		}
		
		#region others:
		
		static void SecondPassed()
		{
			// This is a loop rather than a single check, so a large jump carries over several
			// minutes. From second 10, PassTime(125) gives 135, then 75, then 15, with two minute
			// ticks.
			while (date[Second] > 59)
			{
				minutePassList();
				date[Second] -= 60;
			}
		}
		static void MinutePassed()
		{
			date[Minute]++;
			if (date[Minute] > 59)
			{
				hourPassList();
				date[Minute] -= 60;
			}
		}
		static void HourPassed()
		{
			date[Hour]++;
			if (date[Hour] > 23)
			{
				dayPassList();
				date[Hour] -= 24;
			}
		}
		static void DayPassed()
		{
			date[Day]++;
			if (date[Day] > monthDays[date[Month] - 1])
			{
				monthPassList();
				date[Day] = 1;
			}
		}
		static void MonthPassed()
		{
			date[Month]++;
			if (date[Month] > 12)
			{
				yearPassList();
				date[Month] -= 12;
			}
		}
		static void YearPassed()
		{
			date[Year]++;
			if (date[Year] % 4 == 0)
			{
				monthDays[1] = 29;
			}
			else
			{
				monthDays[1] = 28;
			}
		}
		
		
		#endregion
		
		
		#region Properties
		
		public static int[] NowTime
		{
			get
			{
				return date;
				
			}
		}
		
		
		#endregion
		
		#region Public Function
		
		
		/// <summary>
		/// Only halts UpdateMe; PassTime and the Pass methods still advance the clock.
		/// </summary>
		public static void StopMe()
		{
			moving = false;
		}
		public static void Continue()
		{
			moving = true;
		}
		/// <summary>
		/// Adds game seconds as given; UpdateMe has already scaled real seconds by timeRate.
		/// </summary>
		public static void PassTime(int secs)
		{
			if (secs > 0)
			{
				date[Second] += secs;
				secondPassList();
			}
		}
		public static void PassDay()
		{
			dayPassList();
		}
		public static void PassMonth()
		{
			monthPassList();
			// Clamps the day to the new month's length, so 31 January becomes 28 February in a
			// year not divisible by 4.
			if (date[Day] > monthDays[date[Month] - 1])
			{
				date[Day] = monthDays[date[Month] - 1];
			}
			
		}
		public static void PassSeason()
		{
			// Moves four months at once without calling monthPassList, so month subscribers are
			// not told. Only a year rollover is signalled before the season delegate.
			date[Month] += 4;
			bool yearPassed = false;
			if (date[Month] > 12)
			{
				date[Month] -= 12;
				yearPassed = true;
				yearPassList();
			}
			if (seasonPassList != null)
			{
				seasonPassList(yearPassed);
			}
		}
		
		#endregion
		
		public static void UpdateMe()
		{
			if (moving)
			{
				rt_secCounter += Time.deltaTime * timeRate;
				// Only whole seconds leave the counter. With timeRate 60 and deltaTime 0.05 the
				// counter gains 3.0, so three game seconds pass and 0.0 remains.
				if (rt_secCounter > 1)
				{
					int addSecs = Mathf.FloorToInt(rt_secCounter);
					rt_secCounter -= addSecs;
					PassTime(addSecs);
				}
			}
		}
	}
}
