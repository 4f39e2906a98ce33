using System.Windows;

namespace GladiusII_Origin
{
    public partial class App : Application
    {
    }
}
