namespace GladiusII_Origin
{
    /// <summary>
    /// The calibration the mouse holds. Type 0 = preset, 1 = manual, 255 = off.
    /// </summary>
    public class CalibrationInfo
    {
        public bool bEnable;
        public int iType;
        public int iSurface;
        public int iDistance;
    }
}
