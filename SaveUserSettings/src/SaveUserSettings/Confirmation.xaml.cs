using System.Windows;
using System.Windows.Controls;
namespace SaveUserSettings
{
    /// <summary>
    /// Interaction logic for Confirmation.xaml
    /// </summary>
    public partial class Confirmation : UserControl
    {
        public Confirmation()
        {
            InitializeComponent();
        }
    }
}
