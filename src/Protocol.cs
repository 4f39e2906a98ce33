namespace GladiusII_Origin
{
    /// <summary>
    /// Reads and writes the mouse's settings.
    /// </summary>
    public class Protocol
    {
        public static Protocol getInstance()
        {
            if (m_instance == null)
            {
                m_instance = new Protocol();
            }
            return m_instance;
        }

        public CalibrationInfo GetCalibrationInfo()
        {
            int[] iCalibration = m_device.GetCalibration();
            CalibrationInfo calInfo = new CalibrationInfo();
            calInfo.iType = iCalibration[0];
            calInfo.iSurface = iCalibration[1];
            calInfo.iDistance = iCalibration[2];
            // Type 255 is what SaveChanged sends for calibration off.
            calInfo.bEnable = calInfo.iType != 255;
            return calInfo;
        }

        public void SetCalibration(int iType, int iSurface, int iDistance)
        {
            m_device.SetCalibration(iType, iSurface, iDistance);
        }

        /// <summary>
        /// Has the mouse keep its current settings in its profile.
        /// </summary>
        public void SaveProfile()
        {
            m_device.SaveProfile();
        }

        private MouseDevice m_device = new MouseDevice();

        private static Protocol m_instance;
    }
}
