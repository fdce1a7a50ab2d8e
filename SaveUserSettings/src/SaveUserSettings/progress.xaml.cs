/*
 * Wraps the wizard's progress page, keeping the bar hidden at first and exposing the bar and a
 * write-only status line for the main window to update during import.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SaveUserSettings
{
    /// <summary>
    /// Interaction logic for progress.xaml
    /// </summary>
    public partial class Progress : UserControl
    {
        public Progress()
        {
            InitializeComponent();
            // Stays hidden until Next is pressed on this page, when the main window shows it.
            importProgressCtrl.Visibility = System.Windows.Visibility.Hidden;
        }

        public string ProgressText 
        {
            set
            {
                statusText.Text = value;
            }
        }

        public System.Windows.Controls.ProgressBar ProgBar
        {
            get { return importProgressCtrl; }
        }
    }
}
