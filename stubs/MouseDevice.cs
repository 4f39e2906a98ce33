// Stand-in for the mouse, a device these machines lack. It holds the calibration it was last sent
// (type, surface, distance) and starts from its saved profile, a small file in the program's
// folder; with no profile yet it holds calibration off.
using System;
using System.IO;

namespace GladiusII_Origin
{
    public class MouseDevice
    {
        public MouseDevice()
        {
            if (File.Exists(m_strProfilePath))
            {
                m_iCalibration = Array.ConvertAll(File.ReadAllText(m_strProfilePath).Split(' '), int.Parse);
            }
        }

        public int[] GetCalibration()
        {
            return m_iCalibration;
        }

        public void SetCalibration(int iType, int iSurface, int iDistance)
        {
            m_iCalibration = new int[] { iType, iSurface, iDistance };
        }

        public void SaveProfile()
        {
            File.WriteAllText(m_strProfilePath, string.Join(" ", m_iCalibration));
        }

        private int[] m_iCalibration = { 255, 255, 1 };
        private string m_strProfilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MouseProfile.txt");
    }
}
