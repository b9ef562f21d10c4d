/*
 * Final dialog of the run: its button logs a success line and closes every window of the running
 * WPF application, and its hyperlink opens the URL held in the resources.
 */
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using HostFileFixTool.Resources;
using System.Windows.Navigation;

namespace HostFileFix
{
    /// <summary>
    /// Interaction logic for completionWindow.xaml
    /// </summary>
    public partial class CompletionWindow : Window
    {
        
        public CompletionWindow()
        {
            InitializeComponent();
        }

        private void closeButtonClick(object sender, RoutedEventArgs e)
        {
			// The success line is written whenever this button is pressed, whatever result the
			// native cleanup returned.
			Logger l_Logger = new Logger();
			l_Logger.LogMessage("' Info ::'", "Adobe Host File Fix Tool:  Completed Successfully");
            Application thisApp = new Application();
            thisApp.closeApplication();
        }

        /// <summary>
        /// The link opens the resource URL through the shell's default handler, not inside the
        /// window; e.Uri is not read.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(Resource1.GoURL);
        }


    }
}
