/*
 * Reports internet reachability by fetching one URL, which INTERNET_CHECK_URL can override, and
 * returning true only when the body is exactly OK.
 */
using System;
using System.Threading.Tasks;

namespace PrinoNix.Service
{
    class CheckInternetConnectionTool
    {
        private static readonly string CHECK_URL = Environment.GetEnvironmentVariable("INTERNET_CHECK_URL") ?? "https://cdn.example/check-internet";

        public static async Task<bool> Run()
        {
            return await CallGoogle();
        }

        private static async Task<bool> CallGoogle()
        {
            var result = "FAIL";

            try
            {
                Webservice webservice = new Webservice();
                result = await webservice.Get(CHECK_URL);
            }
            catch (Exception e)
            {
                Log.Write(Log.LogLevel.DEBUG, "Failed request: " + CHECK_URL + ", " + e.Message);
            }

            // The result starts as FAIL, so an exception or a non-success status yields false.
            if (result == "OK")
            {
                return true;
            }

            return false;
        }
    }
}
