using Com.Github.Gzuliyujiang.Oaid;
using Common;
using Common.TrueSolarTime;
using Xunit;

public class OaidTests
{
    class Getter : Java.Lang.Object, IGetter
    {
        public string? Oaid, Error;
        public void OnOAIDGetComplete(string? p0) => Oaid = p0;
        public void OnOAIDGetError(Java.Lang.Exception? p0) => Error = p0?.Message;
    }

    [Fact]
    public void HashesAndDeviceAnswersGoThroughTheBinding()
    {
        // Published test vectors for "abc".
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", DeviceID.CalculateHash("abc", "MD5"));
        Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", DeviceID.CalculateHash("abc", "SHA-1"));

        var phone = new Android.Content.Context();
        phone.Settings["oaid"] = "oaid-1";
        var withOaid = new Getter();
        DeviceID.GetOAID(phone, withOaid);
        Assert.Equal("oaid-1", withOaid.Oaid);

        var noOaid = new Getter();
        DeviceID.GetOAID(new Android.Content.Context(), noOaid);
        Assert.Null(noOaid.Oaid);
        Assert.NotNull(noOaid.Error);
    }
}

public class CommonTests
{
    [Fact]
    public void JulianDayOfJ2000IsTheStandardEpoch()
    {
        Assert.Equal(2451545.0, JD.CalculateJulianDate(new DateTime(2000, 1, 1, 12, 0, 0)), 6);
        Assert.Equal(2451544.5, JD.CalculateJulianDate(new DateTime(2000, 1, 1)), 6);
    }

    [Fact]
    public void DeltaTFollowsItsSegmentTableAndJoinsTheExtension()
    {
        // 1950 lies halfway through the 1940 row: 18 - 0.1248*5 - 0.00532*25 + 0.00014*125.
        Assert.Equal(17.2605, DeltaT.dt_calc(1950), 4);
        // The extension starts from the last row's value at its start year.
        Assert.Equal(22.0, DeltaT.dt_calc(2020), 6);
        // Past the table, the quadratic runs in centuries from 2000: 9.6875 + 14.56 × 0.95.
        Assert.Equal(23.52, DeltaT.dt_calc(2025), 2);
        Assert.Equal(21.0 / 86400, DeltaT.dt_T(0), 9);
    }

    static double AngleGap(double a, double b) => Math.Abs((a - b + 540) % 360 - 180);

    [Fact]
    public void SunLongitudeAndEquationOfTimeMatchPublishedValues()
    {
        // Equinox 2000-03-20 07:35 UT and solstice 2000-06-21 01:48 UT.
        Assert.True(AngleGap(0, SolarTimeFormula.CalculateSolarLongitude(SolarTimeFormula.CalculateJulianDate(new DateTime(2000, 3, 20, 7, 35, 0)))) < 0.05);
        Assert.True(AngleGap(90, SolarTimeFormula.CalculateSolarLongitude(SolarTimeFormula.CalculateJulianDate(new DateTime(2000, 6, 21, 1, 48, 0)))) < 0.05);
        // Sundials run about 16.4 minutes fast on 3 November and 14.2 minutes slow on 11 February.
        Assert.Equal(16.4, SolarTimeFormula.CalculateEquationOfTime(SolarTimeFormula.CalculateJulianDate(new DateTime(2000, 11, 3, 12, 0, 0))), 0);
        Assert.Equal(-14.2, SolarTimeFormula.CalculateEquationOfTime(SolarTimeFormula.CalculateJulianDate(new DateTime(2000, 2, 11, 12, 0, 0))), 0);
        var sundial = SolarTimeFormula.CalculateTrueSolarTime(new DateTime(2000, 11, 3, 12, 0, 0), 120, 8);
        Assert.True(Math.Abs((sundial - new DateTime(2000, 11, 3, 12, 16, 24)).TotalMinutes) < 1);
        // Ten past midnight at 116.4° east on 11 February is still the evening before by the sun.
        Assert.Equal(new DateTime(2000, 2, 10), SolarTimeFormula.CalculateTrueSolarTime(new DateTime(2000, 2, 11, 0, 10, 0), 116.4, 8).Date);
    }

    [Theory]
    [InlineData(2000, 1, 1, "己卯 丙子 戊午 戊午")] // before 立春: still the 己卯 year
    [InlineData(1949, 10, 1, "己丑 癸酉 甲子 庚午")] // before the J2000 epoch
    [InlineData(2024, 2, 10, "甲辰 丙寅 甲辰 庚午")] // after 立春 on 2024-02-04
    public void FourPillarsOfNoonInBeijingMatchTheAlmanac(int year, int month, int day, string pillars)
    {
        double fromJ2000 = JD.CalculateJulianDate(new DateTime(year, month, day, 12, 0, 0)) - 2451545 - 8 / 24.0;
        MingLiBaZi.MingLiBaZiCalc(fromJ2000, 120 * Math.PI / 180, out var y, out var m, out var d, out var h, out var solar, out _);
        Assert.Equal(pillars, $"{y} {m} {d} {h}");
        if (year == 2000) // the sundial is about 3.2 minutes slow on 1 January
            Assert.True(Math.Abs((TimeSpan.Parse(solar) - new TimeSpan(11, 56, 48)).TotalMinutes) < 1);
    }

    [Fact]
    public void LocalMeanTimeComesFromTheLongitude()
    {
        // 12:00 Beijing is 04:00 UT; 116.46° east adds 7 h 45 min 50 s.
        var local = TrueSolarTimeTable.CalculateTrueSolarTime(new DateTime(2000, 1, 1, 12, 0, 0), 116.46);
        Assert.Equal(new TimeSpan(11, 45, 50), TimeSpan.FromSeconds(Math.Floor(local.TimeOfDay.TotalSeconds)));
    }

    [Fact]
    public void VoidBranchesOfTheJiaZiDecadeAreXuHai()
    {
        Assert.Equal("戌亥", yaojs.XunKongOperation("甲", "子"));
        Assert.Equal("子丑", yaojs.XunKongOperation("甲", "寅"));
    }
}

[Collection("app")] // the settings test reads the console too
public class TrueSolarTimeTableTests
{
    /// <summary>The true solar time that CalTime prints for noon in the Beijing city area.</summary>
    static TimeSpan SundialAtNoon(DateTime day)
    {
        var console = new StringWriter();
        var output = Console.Out;
        Console.SetOut(console);
        try { new TrueSolarTimeTable().CalTime(day.AddHours(12), "北京市区"); }
        finally { Console.SetOut(output); }
        var shown = console.ToString().Split('\n').Last(line => line.Contains("秒"));
        var parts = System.Text.RegularExpressions.Regex.Matches(shown, @"\d+").Select(m => int.Parse(m.Value)).ToArray();
        return new TimeSpan(parts[3], parts[4], parts[5]);
    }

    [Fact]
    public void TheDailyCorrectionMovesLessThanAMinuteFromDayToDay()
    {
        // The sundial's lead changes by at most about half a minute a day; a slipped table row jumps by minutes.
        var last = SundialAtNoon(new DateTime(2000, 1, 1));
        for (var day = new DateTime(2000, 1, 2); day.Year == 2000; day = day.AddDays(1))
        {
            var now = SundialAtNoon(day);
            Assert.True(Math.Abs((now - last).TotalSeconds) < 45, $"{day:M}: {last} → {now}");
            last = now;
        }
    }
}
