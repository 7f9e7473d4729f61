/*
 * Runs an internet check and then an update check on a background thread while the main thread
 * runs a message loop. When the worker signals completion, that loop exits.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace PrinoNix.Service
{
    class Program
    {
        [STAThread]
        static void Main()
        {
            ThreadWorker worker = new ThreadWorker();
            worker.ThreadDone += (sender, e) => Application.Exit();

            new Thread(() =>
            {
                if (!CheckInternetConnectionTool.Run().Result)
                {
                    Log.Write(Log.LogLevel.ERROR, "No internet connection");
                }
                else if (AppUpdate.Run().Result)
                {
                    Log.Write(Log.LogLevel.DEBUG, "Update downloaded to " + FileHelper.SetupPath());
                }
                worker.Done(EventArgs.Empty);
            }) { IsBackground = true }.Start();

            // Running the message loop without a form keeps the process alive, since the worker
            // thread is a background thread, until ThreadDone calls Application.Exit.
            Application.Run();
        }
    }
}
