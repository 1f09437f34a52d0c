/*
 * Estimates true solar time from a local clock time, a longitude in degrees east and a time-zone
 * offset in hours. CalculateTrueSolarTime turns the clock time into a Julian date and gets the
 * equation of time in minutes from CalculateEquationOfTime, which builds on
 * CalculateSolarLongitude. It then adds the longitude's offset from the zone meridian, wraps the
 * sum into one day and moves the date by the days crossed. test runs this for the current time and
 * prints both values.
 */
using System;

namespace Common.TrueSolarTime
{
    public class SolarTimeFormula
    {
      public static void test()
        {
            // 使用当前时间，经度为 116.4074，时区为 +8
            DateTime localTime = DateTime.Now;
            double longitude = 116.4074;
            double timezoneOffset = 8.0;

            DateTime trueSolarTime = CalculateTrueSolarTime(localTime, longitude, timezoneOffset);
            Console.WriteLine(string.Format("当地时间: {0}", localTime));
            Console.WriteLine(string.Format("真太阳时: {0}", trueSolarTime));
        }

        public static double CalculateJulianDate(DateTime date)
        {
            int year = date.Year;
            int month = date.Month;
            int day = date.Day;

            if (month <= 2)
            {
                month += 12;
                year--;
            }

            int a = year / 100;
            int b = 2 - a + a / 4;

            // The casts truncate toward zero, which matches flooring for every year after -4716.
            double julianDay = (int)(365.25 * (year + 4716)) + (int)(30.6001 * (month + 1)) + day + b - 1524.5;
            double timeFraction = date.Hour / 24.0 + date.Minute / 1440.0 + date.Second / 86400.0;

            return julianDay + timeFraction;
        }

        public static double CalculateSolarLongitude(double julianDate)
        {
            // 这里是一个简化的公式，实际使用中可能需要更精确的公式
            double n = julianDate - 2451545.0;
            // n counts days from the J2000.0 epoch; L is the Sun's mean longitude and g its mean
            // anomaly, both in degrees.
            double L = (280.46646 + 0.9856474 * n) % 360.0;
            double g = (357.52911 + 0.9856003 * n) % 360.0;
            // The equation of centre's coefficients change per Julian century.
            double T = n / 36525;
            // Adds the equation of centre, made of sine terms in g, 2g and 3g, to the mean
            // longitude.
            return (
                        L + (1.914602 - 0.004817 * T -
                        0.000014 * T * T) * Math.Sin(DegToRad(g)) +
                        (0.019993 - 0.000101 * T) *
                         Math.Sin(DegToRad(2 * g)) +
                         0.000290 * Math.Sin(DegToRad(3 * g)) + 360) % 360.0;
        }

        public static double CalculateEquationOfTime(double julianDate)
        {
            // 这里是一个简化的公式，实际使用中可能需要更精确的公式
            double n = julianDate - 2451545.0;
            double L = (280.46646 + 0.9856474 * n) % 360.0;
            double g = (357.52911 + 0.9856003 * n) % 360.0;
            // Obliquity of the ecliptic in degrees, decreasing slowly as n grows.
            double eps = 23.439292 - 0.0000004 * n;
            double lambda = CalculateSolarLongitude(julianDate);

            double y = Math.Tan(DegToRad(eps) / 2) * Math.Tan(DegToRad(eps) / 2);

            // The bracket is in degrees, so the y·sin 2λ term, which is in radians, is divided by
            // DegToRad(1). That term and the sin 4λ term move ecliptic longitude toward right
            // ascension. Multiplying by 4 gives minutes, since the Earth turns one degree in four
            // minutes.
            return (L - 0.0057183 - lambda + y * Math.Sin(DegToRad(2 * lambda)) / DegToRad(1) - 0.040 * Math.Sin(DegToRad(4 * lambda))) * 4;
        }

        public static double DegToRad(double degree)
        {
            return degree * Math.PI / 180.0;
        }

        public static DateTime CalculateTrueSolarTime(DateTime localTime, double longitude, double timezoneOffset)
        {
            double julianDate = CalculateJulianDate(localTime);
            double equationOfTime = CalculateEquationOfTime(julianDate);

            // 计算真太阳时

            double localTimeInMinutes = localTime.Hour * 60 + localTime.Minute + localTime.Second / 60.0;
            // Fifteen degrees of longitude make one hour, so at 116.4074° and +8 this is 465.63 -
            // 480 = -14.37 minutes.
            double solarTimeAdjustment = (longitude / 15.0) * 60 - timezoneOffset * 60; // 将小时转换为分钟
            double trueSolarTime = localTimeInMinutes + equationOfTime + solarTimeAdjustment;
            // This is taken before the wrap, so a total of -10 minutes gives dayShift -1 and,
            // after the wrap below, 23:50 on the previous day.
            double dayShift = Math.Floor(trueSolarTime / 1440.0);

            // 取模以确保时间在 24 小时范围内
            trueSolarTime %= 1440.0; // 1440分钟 = 24小时

            // C# % keeps the sign of the dividend, so a negative total needs one day added.
            if (trueSolarTime < 0)
            {
                trueSolarTime += 1440.0;
            }

            int hours = (int)(trueSolarTime / 60.0);
            int minutes = (int)(trueSolarTime % 60.0);
            // Subtracting the whole minutes leaves the fraction of a minute; all three parts are
            // truncated, not rounded.
            int seconds = (int)((trueSolarTime - (int)trueSolarTime) * 60.0);

            // The date moves by the days that the adjustment crossed midnight.
            return new DateTime(localTime.Year, localTime.Month, localTime.Day, hours, minutes, seconds).AddDays(dayShift);
        }
    }

}
