/*
 * Builds fixed paths in the user's temp folder for the downloaded setup program and the log file.
 */
using System.IO;

namespace PrinoNix.Service
{
    class FileHelper
    {
        public static string SetupPath()
        {
            return Path.Combine(Path.GetTempPath(), "SupportSetup.exe");
        }

        public static string LogsFilePath()
        {
            return Path.Combine(Path.GetTempPath(), "SupportLog.txt");
        }
    }
}
