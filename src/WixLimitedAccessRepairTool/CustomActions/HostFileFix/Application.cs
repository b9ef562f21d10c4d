using System.Windows;


namespace HostFileFix
{
    // The Application object
    public class Application
    {
        // Close all windows and end application
        public void closeApplication()
        {
            // All windows in an application are available as a collection
            // through the Windows property of the singleton Application object. 
            // To close them all, we iterate over the collection and call close on each. 
            foreach (Window window in System.Windows.Application.Current.Windows) 
            {
                // The full name System.Windows.Application is needed because this class, also
                // called Application, hides it within this namespace.
                if (window != null)
                {
                    window.Close();
                }
            }
        }
    }
}
