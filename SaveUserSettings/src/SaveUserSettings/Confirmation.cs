using System.Windows;
using System.Windows.Controls;
namespace SaveUserSettings
{
    /// <summary>
    /// Interaction logic for ConfirmImport.xaml
    /// </summary>
    public partial class Confirmation : UserControl
    {
        public Confirmation()
        {
            InitializeComponent();
        }
    }
}
