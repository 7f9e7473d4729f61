/*
 * Small HTTP helper: Get returns a response body, Post sends form-encoded data and reports whether
 * the body was exactly OK, and DownloadFile saves a URL to disk. Each call creates and disposes
 * its own client, and non-success statuses throw rather than return.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace PrinoNix.Service
{
    class Webservice
    {
        public async Task<string> Get(string uri)
        {
            Log.Write(Log.LogLevel.DEBUG, "GET " + uri);
            using (var httpClient = new HttpClient())
            {
                HttpResponseMessage response = await httpClient.GetAsync(uri);
                // Throws HttpRequestException on a non-2xx status, so callers only receive bodies
                // of successful responses.
                response.EnsureSuccessStatusCode();
                string responseBody = await response.Content.ReadAsStringAsync();

                return responseBody;
            }
        }

        public async Task<Boolean> Post(string uri, Dictionary<string, string> data)
        {
            Log.Write(Log.LogLevel.DEBUG, "POST " + uri);
            using (var httpClient = new HttpClient())
            {
                var Content = new FormUrlEncodedContent(data);
                HttpResponseMessage response = await httpClient.PostAsync(uri, Content);
                response.EnsureSuccessStatusCode();
                string result = await response.Content.ReadAsStringAsync();
                Log.Write(Log.LogLevel.DEBUG, "POST RESULT: " + result);

                if (result == "OK")
                {
                    return true;
                }

                return false;
            }
        }

        public void DownloadFile(string url, string path)
        {
            using (var webclient = new System.Net.WebClient())
            {
                // Blocks until the download finishes; an existing file at path is overwritten.
                webclient.DownloadFile(url, path);
            }
        }
    }
}
