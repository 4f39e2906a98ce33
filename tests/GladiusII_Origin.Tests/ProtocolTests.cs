/*
 * Sends calibrations through the shared Protocol instance and reads them back without calling
 * SaveProfile, so the profile file is not written.
 */
using GladiusII_Origin;
using Xunit;

public class ProtocolTests
{
    [Fact]
    public void SentCalibrationComesBackEnabledUnlessOff()
    {
        Protocol.getInstance().SetCalibration(0, 8, 2);
        CalibrationInfo calInfo = Protocol.getInstance().GetCalibrationInfo();
        Assert.True(calInfo.bEnable);
        Assert.Equal(new[] { 0, 8, 2 }, new[] { calInfo.iType, calInfo.iSurface, calInfo.iDistance });

        // Type 255 alone turns bEnable false, whatever the surface and distance.
        Protocol.getInstance().SetCalibration(255, 255, 1);
        calInfo = Protocol.getInstance().GetCalibrationInfo();
        Assert.False(calInfo.bEnable);
        Assert.Equal(new[] { 255, 255, 1 }, new[] { calInfo.iType, calInfo.iSurface, calInfo.iDistance });
    }
}
