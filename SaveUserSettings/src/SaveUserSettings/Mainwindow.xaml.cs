using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.IO;
using System.Xml.Serialization;
using PreserveSettings;
using System.Diagnostics;

namespace SaveUserSettings
{
    /// <summary>
    /// Interaction logic for Mainwindow.xaml
    /// </summary>
    
    public partial class MainWindow : System.Windows.Window
    {
        private List<PageConfiguration> list;  // global list, to hold page configuration
        private List<System.Windows.Controls.Button> listOfButtons; // to hold buttons used for navigation
        private List<Border> listStatusBoxes; // to hold the status boxes
        private int currentWindowIndex;
        private int lastWindowIndex;  // will be used to find settings for previous page
        private BackgroundWorker _backgroundWorker = new BackgroundWorker();
        private TextWriterTraceListener textListener = null; // .NET will close any stream on close.
        private TraceLogger logger;
        private string[] applicationList;
        private Properties.Settings appSettings;

        public MainWindow()
        {
            InitializeComponent();
            // need to initial our buttons so that they can be 
            // used for navigation
            initializeControls();
            _backgroundWorker.DoWork += new DoWorkEventHandler(runImport);
            _backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(importComplete);
            _backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(updateProgress);
            _backgroundWorker.WorkerReportsProgress = true;

            // Get application list;
            appSettings = Properties.Settings.Default;
            applicationList = getApplicationsList(appSettings);
        }

        /// <summary>
        /// Method used to initialize all navigation buttons.
        /// Larger list will later be used to track button statuses
        /// for each page in wizard.
        /// </summary>
        public void initializeControls()
        {
            listOfButtons = new List<Button>();
            listOfButtons.Add(this.BtnBack);
            listOfButtons.Add(this.BtnNext);
            listOfButtons.Add(this.BtnFinished);
            listOfButtons.Add(this.BtnCancel);

            listStatusBoxes = new List<Border>();
            listStatusBoxes.Add(introductionRect);
            listStatusBoxes.Add(confirmationRect);
            listStatusBoxes.Add(progressRect);
            listStatusBoxes.Add(resultsRect);

            // create page configuration list
            list = PageConfiguration.createList();

            // initialize currentWindowIndex
            // This variable will be used to track where the user is
            // in the progression.
            currentWindowIndex = PageConfiguration.Information;

            //  setup initial screen
            UpdatePageDisplay(currentWindowIndex, 0);
        }

        /// <summary>
        /// Method used to update new page displays.
        /// This will get the new page from the list of pages, (pageIndex),
        /// it will get the old page and buttons from (oldPage),
        /// it will also set the main title and change the progression indicator.
        /// Page updates are in response to pressing the next or back buttons.
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="oldPage"></param>
        public void UpdatePageDisplay(int pageIndex, int oldPage)
        {
            PageConfiguration newPageConfiguration = list[pageIndex];
            PageConfiguration oldPageConfiguration = list[oldPage];
            
            // Remove old UserControl, Insert New UserControl
            this.textPanel.Children.Remove(oldPageConfiguration.DisplayPage);
            this.textPanel.Children.Add(newPageConfiguration.DisplayPage);

            //Change the title
            this.mainTitle.Text = newPageConfiguration.MainTitle;
            
            // Update buttons
            for (int x = 0; x < listOfButtons.Count; x++)
            {
                listOfButtons[x].IsEnabled = newPageConfiguration.ButtonStatus[x];
                listStatusBoxes[x].Background = new SolidColorBrush(newPageConfiguration.BoxStatus[x]);
            }
        }

        /// <summary>
        /// Read applications from list.
        /// </summary>
        private String[] getApplicationsList(Properties.Settings appSettings)
        {
            // Get application list from file.
            String fileName = appSettings.xmlDirectory + "AppList.xml";
            if (!File.Exists(fileName))
            {
                String msgText = String.Format("ERROR: The component listing xml file {0} was not found", fileName);

                throw new FileNotFoundException(msgText, fileName);
            }

            XmlSerializer xmlSerializer = new XmlSerializer(typeof(SupportedApplications));
            SupportedApplications apps;
            using (FileStream appList = new FileStream(fileName, FileMode.Open))
            {
                apps = (SupportedApplications)xmlSerializer.Deserialize(appList);
            }
            
            // Array of all installed components.
            return apps.ApplicationList;
        }

        /// <summary>
        /// Method used to respond to navigation buttons.
        /// Will display next page, and make the current page
        /// the last (lastWindowIndex), current value of tracking variable.
        /// Next click will process the settings.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            // Before progressing, do we have the screen ready to process?
            if (currentWindowIndex == PageConfiguration.Progress)
            {
                // Disable buttons at this stage.
                for (int x = 0; x < listOfButtons.Count; x++)
                {
                    this.listOfButtons[x].IsEnabled = false;
                }
                this.UpdateLayout();

                // Get pertinent Objects
                Progress progressControl = this.list[PageConfiguration.Progress].DisplayPage as Progress;
                progressControl.ProgBar.Visibility = Visibility.Visible;

                // Initialize the progress bar
                progressControl.ProgBar.Maximum = applicationList.Length;
                progressControl.ProgBar.Value = 0;
                progressControl.ProgressText = "Preparing to process components...";

                // Request the import process.
                _backgroundWorker.RunWorkerAsync(1);

                // Let the import complete the pertinent items.
            }
            else
            {
                // Update the window index.
                currentWindowIndex++;

                // update display now.
                this.UpdatePageDisplay(currentWindowIndex, lastWindowIndex);
                
                // set last window index to current window index (for use in returning to page).
                this.lastWindowIndex = currentWindowIndex;
            }
        }

        /// <summary>
        /// Method used to respond to navigation buttons.
        /// Will display previous page, and make the current page
        /// the last (lastWindowIndex), current value of tracking variable.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            // Update the window index.
            currentWindowIndex--;

            // Update page.
            this.UpdatePageDisplay(currentWindowIndex, lastWindowIndex);

            // set last window index to current window index (for use in returning to page).
            this.lastWindowIndex = currentWindowIndex;
        }

        /// <summary>
        /// Method used to respond to navigation buttons.
        /// Asks the user if they really want to exit.
        /// Then exits wizard (closes application).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // ask the user
            System.Windows.MessageBoxResult result = System.Windows.MessageBox.Show(
                "Are you sure you want to cancel the Setting Import Process?\n\n" +
                "If you cancel the import process, all of your current settings will\n" +
                "not be available when running the new version of GxPicture.\n" +
                "Select Yes if you want to exit the settings import process.\n\n",
               "Exit Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Warning
                );

            if (result == System.Windows.MessageBoxResult.Yes)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Method used to respond to navigation buttons.
        /// Exit wizard.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnFinished_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
      
        /// <summary>
        /// Method used to import all settings.
        /// Run the PreservationController with all saved settings for
        /// Preserved components.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void runImport(object sender, DoWorkEventArgs e) 
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            int count = 0;

            try {
                // Import Settings for each supported application.
                foreach (String appName in applicationList) 
                {
                    string fileName = appName + "SettingProcess.log";

                    try {
                        StreamWriter streamWriter = new StreamWriter(fileName, false);
                        logger = new PreserveSettings.TraceLogger("TraceSettingSwitch");

                        // Send the log to the file
                        textListener = new TextWriterTraceListener(streamWriter);
                        System.Diagnostics.Trace.Listeners.Add(textListener);

                        logger.Info("Processing Application: " + appName);
                        // process settings
                        run(appName, appSettings);

                        logger.Info("Application Process Completed: " + appName);

                        // Close the log file after we are complete.
                        System.Diagnostics.Trace.Listeners.Remove(textListener);

                        // Update after every component completes.
                        count++;
                        worker.ReportProgress(count);
                    }
                    catch(Exception err) {
                        if (logger != null) {
                            logger.Error("Application Process Failed: " + appName, this, err);
                        }
                        e.Result = 0; // failure.
                    }
                    finally {
                        if(textListener != null) {
                            textListener.Flush();
                            Trace.Listeners.Remove(textListener);
                            textListener.Close();
                        }
                        e.Result = e.Result ?? 1; // success, unless an application failed.
                    }
                }
            }
            catch (Exception err) {
                if (logger != null) {
                    logger.Fatal("Application Terminated", this, err);
                }

                e.Result = 0; // failure.
            }
        }

        /// <summary>
        /// Method used to run the import for a component.
        /// </summary>
        /// <param name="appName"></param>
        /// <param name="appSettings"></param>
        void run(String appName, Properties.Settings appSettings)
        {
            PreservationController appController = new PreservationController(logger);

            appController.ApplicationName = appName;
            appController.ApplicationDirName = appSettings.xmlDirectory;
            appController.IniDirName = appSettings.destDirectory;

            appController.execute();
        }

        /// <summary>
        /// Method used when import process is complete.
        /// moves user to results page.
        /// </summary>
        void importComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            // Done...move to results.
            currentWindowIndex++;
            this.UpdatePageDisplay(currentWindowIndex, lastWindowIndex);
        }

        /// <summary>
        /// Method used to display the current
        /// application being imported.
        /// </summary>
        void updateProgress(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage < applicationList.Length)
            {
                Progress progressControl = this.list[PageConfiguration.Progress].DisplayPage as Progress;
                
                progressControl.ProgBar.Value = e.ProgressPercentage;
                progressControl.ProgressText = "Processing component: " 
                    + applicationList[e.ProgressPercentage - 1];
            }
        }
    }
}
