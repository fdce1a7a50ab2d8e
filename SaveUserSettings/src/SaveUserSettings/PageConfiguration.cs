using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

namespace SaveUserSettings
{
    /// <summary>
    /// Class use to configure navigation page.
    /// Used to create list of page configurations,
    /// it will hold the main wizard title, 
    /// Contains a static reference to indicate User Control to display.
    /// </summary>
    public class PageConfiguration
    {
        /// <summary>
        /// Used to hold Main Title of Window
        /// </summary>
        private String mainTitle;

        /// <summary>
        /// This object will be the static 
        /// display of the user control.
        /// </summary>
        private System.Windows.Controls.UserControl control;

        /// <summary>
        /// tracks status of each button 
        /// </summary>
        private List<bool> buttonStat = new List<bool>();

        /// <summary>
        /// tracks status of each box, which indicates where
        /// the user is in the wizard.
        /// </summary>
        private List<Color> boxStat = new List<Color>();

        /// <summary>
        /// Create a new configuration.
        /// Main window will create a list of configurations
        /// and store in an easily accessible array.
        /// </summary>
        public PageConfiguration() { }

        /// <summary>
        /// static presentation of the descision to make in the
        /// welcome wizard screen.
        /// </summary>
        public static readonly int Information = 0;
        public static readonly int Confirmation = 1;
        public static readonly int Progress = 2;
        public static readonly int Results = 3;

        /// <summary>
        /// accessor method used to name each page.
        /// </summary>
        public String MainTitle { 
            set { mainTitle = value; } 
            get { return mainTitle; }
        }

        /// <summary>
        /// accessor method used to configure the state of the wizard buttons
        /// </summary>
        public List<bool> ButtonStatus {
            set { buttonStat = value;}
            get { return buttonStat; }
        }

        /// <summary>
        /// accessor method used to configure each status box
        /// </summary>
        public List<Color> BoxStatus {
            set { boxStat = value; }
            get { return boxStat; }
        }

        /// <summary>
        /// accessor method used to specify page to display
        /// </summary>
        public System.Windows.Controls.UserControl DisplayPage { 
            set { control = value; }
            get { return control; }
        }

        /// <summary>
        /// method used to create a wizard page configuration list
        /// </summary>
        public static List<PageConfiguration> createList()
        {
            List<PageConfiguration> returnList = new List<PageConfiguration>();
            PageConfiguration config = null;

            config = new PageConfiguration();
            config.MainTitle = "Welcome to the User Settings Import Wizard";
            config.ButtonStatus.AddRange(new bool[] { false, true, false, true });
            config.BoxStatus.AddRange(new Color[] { Colors.LightGreen, Colors.Red, Colors.Red, Colors.Red});
            config.DisplayPage = new SaveUserSettings.Introduction();
            returnList.Add(config);

            config = new PageConfiguration();
            config.MainTitle = "User Settings Import Wizard";
            config.ButtonStatus.AddRange(new bool[] { true, true, false, true });
            config.BoxStatus.AddRange(new Color[] { Colors.LightGreen, Colors.LightGreen, Colors.Red, Colors.Red });
            config.DisplayPage = new SaveUserSettings.Confirmation();
            returnList.Add(config);

            config = new PageConfiguration();
            config.MainTitle = "User Settings Import Wizard";
            config.ButtonStatus.AddRange(new bool[] { true, true, false, true });
            config.BoxStatus.AddRange(new Color[] { Colors.LightGreen, Colors.LightGreen, Colors.LightGreen, Colors.Red });
            config.DisplayPage = new SaveUserSettings.Progress();
            returnList.Add(config);
            
            config = new PageConfiguration();
            config.MainTitle = "User Settings Import Wizard";
            config.ButtonStatus.AddRange(new bool[] { false, false, true, false });
            config.BoxStatus.AddRange(new Color[] { Colors.LightGreen, Colors.LightGreen, Colors.LightGreen, Colors.LightGreen });
            config.DisplayPage = new SaveUserSettings.ResultsPage();

            returnList.Add(config);

            return returnList;
        }
    }
}
