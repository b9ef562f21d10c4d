/*
 * First window of the run: it logs start-up and fills the agreement text block, loading the
 * English text and then replacing it when the current UI culture name contains "ja-", "fr-" or
 * "de-". Accepting hides this window and opens the confirmation dialog modally, so the rest of the
 * run happens inside that dialog; cancelling closes this window.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Globalization;


namespace HostFileFix
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{
		public MainWindow()
		{
			InitializeComponent();

			Logger l_Logger = new Logger();
			l_Logger.LogMessage("' Info ::'", "Adobe Host File Fix Tool : Starting Logging");

            // The English file is read in every case, so it must exist even for other cultures,
            // and a missing file makes the constructor throw.
            textEulaBlock.Text = File.ReadAllText(@"Resources\\en_US.txt", Encoding.UTF8);

            //Getting current culture
            CultureInfo currentUICulture = CultureInfo.CurrentUICulture;
            // For example, "fr-CA" takes the French branch, while "en-GB" or "es-ES" keep the
            // English text.
            if (currentUICulture.ToString().Contains("ja-"))
            {
                textEulaBlock.Text = File.ReadAllText(@"Resources\\ja_JP.txt", Encoding.UTF8);
            }
            else if (currentUICulture.ToString().Contains("fr-"))
            {
                textEulaBlock.Text = File.ReadAllText(@"Resources\\fr_FR.txt", Encoding.UTF8);
            }
            else if (currentUICulture.ToString().Contains("de-"))
            {
                textEulaBlock.Text = File.ReadAllText(@"Resources\\de_DE.txt", Encoding.UTF8);
            }
        }

        private void AcceptButton_Click(object sender, RoutedEventArgs e)
        {
            // Hide keeps this window alive, so the later close-all-windows calls still reach it.
            Hide();
            ConfirmationWindow confirmWindow = new ConfirmationWindow();
            confirmWindow.ShowDialog();
        }

        //Cancel Button: Exits
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
	} // MainWindow class
} // HostFileFix Namespace
