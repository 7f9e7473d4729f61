/*
 * Checks whether a newer version exists and, if so, downloads the setup executable to a local
 * path. Run calls NeedsUpdate, which appends the current VERSION to the check URL, and downloads
 * only if that says yes. Both steps create their own Webservice and log failures at debug level
 * instead of throwing. Both URLs can be overridden through environment variables.
 */
using System;
using System.Threading.Tasks;

namespace PrinoNix.Service
{
    class AppUpdate
    {
        public const string VERSION = "2.0.0";
        private static readonly string CHECK_URL = Environment.GetEnvironmentVariable("UPDATE_CHECK_URL") ?? "https://updates.example/v1/support-app.txt?current=";
        private static readonly string SETUP_URL = Environment.GetEnvironmentVariable("SETUP_URL") ?? "https://downloads.example/SupportSetup.exe";

        public static async Task<bool> Run()
        {
            if(await NeedsUpdate())
            {
                return DownloadUpdate();
            }
            return false;
        }

        private static async Task<bool> NeedsUpdate()
        {
            var result = "OK";

            try
            {
                Webservice webservice = new Webservice();
                result = await webservice.Get(CHECK_URL + VERSION);
            } catch(Exception e)
            {
                Log.Write(Log.LogLevel.DEBUG, "Failed request: " + CHECK_URL + VERSION + ", " + e.Message);
            }

            // The result starts as OK, so a failed request counts as up to date; any other body,
            // even one with trailing whitespace, means an update is needed.
            if (result == "OK")
            {
                return false;
            }

            return true;
        }

        private static bool DownloadUpdate()
        {
            try
            {
                Webservice webservice = new Webservice();
                webservice.DownloadFile(SETUP_URL, FileHelper.SetupPath());
                return true;
            }
            catch (Exception e)
            {
                Log.Write(Log.LogLevel.DEBUG, "Failed request: " + SETUP_URL + ", " + e.Message);
                return false;
            }
        }
    }
}
