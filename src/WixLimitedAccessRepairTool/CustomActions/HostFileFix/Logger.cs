/*
 * Appends one line per call to a text log: the default constructor puts the file in a Temp folder
 * under the user's local application data, and each LogMessage call opens it, writes category and
 * message with no separator between them, and closes it.
 */
using System;
using System.Linq;
using System.IO;

namespace HostFileFix
{
    public class Logger
    {
        private string logfileName;
        public Logger()
        {
            logfileName = System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Temp");
            logfileName = Path.Combine(logfileName, "Adobe Limited Access Repair Tool.txt");
        }

        public Logger(string fileName)
        {
            logfileName = fileName;
        }

        public void LogMessage(string strCategory, string strMessage)
        {
            // FileMode.Append creates the file when it is missing, so the first message also
            // starts the log.
            using (StreamWriter outputFile = new StreamWriter(new FileStream(logfileName, FileMode.Append)))
            {
                outputFile.WriteLine("{0}{1}", strCategory, strMessage);
            }
        }
    }
}
