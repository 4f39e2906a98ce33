using System.Windows;
using System.Windows.Controls;

namespace GladiusII_Origin
{
    /// <summary>
    /// The busy overlay that covers the page while a device call runs.
    /// </summary>
    public partial class Animation : UserControl
    {
        public Animation()
        {
            InitializeComponent();
            // As in Calibration, the control created from XAML becomes the shared instance.
            m_instance = this;
        }

        public static Animation getInstance()
        {
            if (m_instance == null)
            {
                m_instance = new Animation();
            }
            return m_instance;
        }

        public void ShowAnimation(string strText)
        {
            TbAnimation.Text = strText;
            Visibility = Visibility.Visible;
        }

        public void HideAnimation()
        {
            Visibility = Visibility.Collapsed;
        }

        private static Animation m_instance;
    }
}
