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
    public void VoidBranchesOfTheJiaZiDecadeAreXuHai()
    {
        Assert.Equal("戌亥", yaojs.XunKongOperation("甲", "子"));
        Assert.Equal("子丑", yaojs.XunKongOperation("甲", "寅"));
    }
}
