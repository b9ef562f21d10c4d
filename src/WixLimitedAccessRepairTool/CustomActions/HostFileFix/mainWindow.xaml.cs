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
			String s1 = "' Info ::'";
			String s2 = "Adobe Host File Fix Tool : Starting Logging";
			l_Logger.LogMessage(s1, s2);

            String dataStr1 = @File.ReadAllText(@"Resources\\en_US.txt", Encoding.UTF8);
            textEulaBlock.Text = dataStr1;

            //Getting current culture
            CultureInfo CurrentCulture = CultureInfo.CurrentUICulture;
            if (CurrentCulture.ToString().Contains("ja-"))
            {
                String dataStr2 = @File.ReadAllText(@"Resources\\ja_JP.txt", Encoding.UTF8); 
                textEulaBlock.Text = dataStr2;
            }
            else if (CurrentCulture.ToString().Contains("fr-"))
            {
                String dataStr2 = @File.ReadAllText(@"Resources\\fr_FR.txt", Encoding.UTF8); 
                textEulaBlock.Text = dataStr2;
            }
            else if (CurrentCulture.ToString().Contains("de-"))
            {
                String frDE = @File.ReadAllText(@"Resources\\de_DE.txt", Encoding.UTF8); 
                textEulaBlock.Text = frDE;
            }
        }

        private void AcceptButton_Click(object sender, RoutedEventArgs e)
        {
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
