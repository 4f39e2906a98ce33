using System.Globalization;
using System.Windows.Controls;

namespace GladiusII_Origin
{
    public partial class MainPage : Page
    {
        /// <summary>
        /// The program's language: the Windows display language, such as zh-TW or en-US.
        /// </summary>
        public static string LANGUAGE_CODE = CultureInfo.CurrentUICulture.Name;

        public MainPage()
        {
            InitializeComponent();
            // The preset list is filled before the page is first shown, so LoadSettings can select
            // the mouse's surface row.
            Calibration.getInstance().LoadMultiLanguages();
        }
    }
}
