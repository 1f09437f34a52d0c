/*
 * Converts a DateTime to a Julian date and renders the fraction of a Julian date as an hh:mm:ss
 * clock time; the two static helpers share no state.
 */
using System;

namespace Common.TrueSolarTime
{
    public class JD
    {
        public static string TimeStr(double jd)
        {
            // Julian days begin at noon, so adding half a day makes the fraction count from
            // midnight before it is rounded to whole seconds.
            jd += 0.5;
            int ss = (int)Math.Round(((jd- Math.Floor(jd)) * 24*60*60));
            int h = ss / 3600;
            int m = ss % 3600 / 60;
            int s = ss % 60;
            string shi = h.ToString().PadLeft(2, '0');
            string fen = m.ToString().PadLeft(2, '0');
            string miao = s.ToString().PadLeft(2, '0');
            return shi + ":" + fen + ":" + miao;
        }
    
        public static double CalculateJulianDate(DateTime date)
        {
            int year = date.Year;
            int month = date.Month;
            int day = date.Day;
            int hour = date.Hour;
            int minute = date.Minute;
            int second = date.Second;

            // Treating January and February as months 13 and 14 of the prior year puts the leap
            // day at the end of the year.
            if (month <= 2)
            {
                month += 12;
                year--;
            }

            int a = year / 100;
            int b = 2 - a + a / 4;

            // Example: 2000-01-01 12:00 gives year 1999, month 13 and b = -13, so 2452653 + 428 +
            // 1 - 13 - 1524.5 = 2451544.5, and adding 0.5 for noon gives 2451545.0.
            double julianDay = Math.Floor(365.25 * (year + 4716)) + Math.Floor(30.6001 * (month + 1)) + day + b - 1524.5;
            double timeFraction = (hour / 24.0) + (minute / 1440.0) + (second / 86400.0);

            return julianDay + timeFraction;
        }
    }
}
