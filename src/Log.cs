using System;
using System.IO;

namespace PrinoNix.Service
{
    class Log
    {
        public enum LogLevel
        {
            DEBUG,
            ERROR,
        }

        /// <summary>
        /// Null until the first debug write, then holds the command-line result for the rest of the
        /// process.
        /// </summary>
        private static bool? debugEnabled = null;

        public static void Write(LogLevel level, string log)
        {
            // don't show debug logs if debug mode is turned off
            if (level == LogLevel.DEBUG && !IsDebugMode())
            {
                return;
            }
            
            // The file is opened and closed on every call, so each line is appended and flushed on
            // its own.
            using (StreamWriter logFile = File.AppendText(FileHelper.LogsFilePath()))
            {
                logFile.WriteLine("[" + DateTime.Now + "] " + log);
            }
        }

        private static bool IsDebugMode()
        {
            if (debugEnabled != null)
                return (bool) debugEnabled;

            debugEnabled = false;

            // the user must start the program with the '--debug' flag to enable debug messages
            string[] args = Environment.GetCommandLineArgs();
            foreach (string arg in args)
            {
                // The match is exact and case-sensitive, so "--DEBUG" leaves debug logging off.
                if(arg == "--debug")
                {
                    debugEnabled = true;
                    break;
                }
            }

            return (bool) debugEnabled;
        }
    }
}
