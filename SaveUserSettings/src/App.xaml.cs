using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace SaveUserSettings
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
    }
}
