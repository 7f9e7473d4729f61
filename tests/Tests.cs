/*
 * Tests logging, the form POST and GET helper, the internet check, the updater and the worker
 * event against a local HTTP listener. The static constructor finds a free loopback port and sets
 * the three URL environment variables to paths on it. Each test starts its own listener through
 * Serve and runs the calls inside it. It then checks the returned values and the request lines
 * that Serve recorded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using PrinoNix.Service;
using Xunit;

public class Tests
{
    private static readonly string Server;

    static Tests()
    {
        // Binding port 0 makes the OS pick a free loopback port; the port is read and the listener
        // stopped so that the HttpListener in Serve can take it.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        Server = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
        free.Stop();
        // The update URL ends in a query key that the updater test expects to see followed by the
        // version, as in current=2.0.0.
        Environment.SetEnvironmentVariable("UPDATE_CHECK_URL", Server + "v1/support-app.txt?current=");
        Environment.SetEnvironmentVariable("SETUP_URL", Server + "SupportSetup.exe");
        Environment.SetEnvironmentVariable("INTERNET_CHECK_URL", Server + "check-internet");
    }

    // Runs call against a listener on 127.0.0.1 that answers each request with status and answer(url); returns "url body" of each request
    private static async Task<List<string>> Serve(int status, Func<string, string> answer, Func<Task> call)
    {
        var asked = new List<string>();
        var listener = new HttpListener();
        listener.Prefixes.Add(Server);
        listener.Start();
        // The accept loop runs unawaited; closing the listener in finally makes the pending
        // GetContextAsync fail, which ends the loop.
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                // A form body such as name=a+b is recorded after the path, so a request without a
                // body records the path and a trailing space.
                asked.Add(context.Request.RawUrl + " " + new StreamReader(context.Request.InputStream).ReadToEnd());
                byte[] body = Encoding.UTF8.GetBytes(answer(context.Request.RawUrl));
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        });
        try
        {
            await call();
        }
        finally
        {
            listener.Close();
        }
        return asked;
    }

    [Fact]
    public void LogAppendsErrorsAndSkipsDebugWithoutFlag()
    {
        // Guid suffixes keep the text unique, since the log file in temp keeps lines from earlier
        // runs.
        string error = "error " + Guid.NewGuid(), debug = "debug " + Guid.NewGuid();
        Log.Write(Log.LogLevel.ERROR, error);
        Log.Write(Log.LogLevel.DEBUG, debug);
        string logged = File.ReadAllText(FileHelper.LogsFilePath());
        Assert.Contains("] " + error, logged);
        Assert.DoesNotContain(debug, logged);
    }

    [Fact]
    public async Task PostSendsFormAndIsTrueOnlyOnOk()
    {
        bool ok = false, other = true;
        // Both requests get status 200, so only the body decides the result: OK for /ok and FAIL
        // for /other.
        var asked = await Serve(200, url => url == "/ok" ? "OK" : "FAIL", async () =>
        {
            ok = await new Webservice().Post(Server + "ok", new Dictionary<string, string> { { "name", "a b" } });
            other = await new Webservice().Post(Server + "other", new Dictionary<string, string>());
        });
        Assert.True(ok);
        Assert.False(other);
        Assert.Equal(new[] { "/ok name=a+b", "/other " }, asked);
    }

    [Fact]
    public async Task GetThrowsOnErrorStatus()
    {
        await Serve(500, url => "OK", () => Assert.ThrowsAsync<HttpRequestException>(() => new Webservice().Get(Server)));
    }

    [Fact]
    public async Task InternetCheckIsTrueOnlyWhenServerAnswersOk()
    {
        bool ok = false, other = true, error = true;
        var asked = await Serve(200, url => "OK", async () => ok = await CheckInternetConnectionTool.Run());
        await Serve(200, url => "FAIL", async () => other = await CheckInternetConnectionTool.Run());
        await Serve(500, url => "OK", async () => error = await CheckInternetConnectionTool.Run());
        Assert.Equal(new[] { "/check-internet " }, asked);
        Assert.True(ok);
        Assert.False(other);
        Assert.False(error);
    }

    [Fact]
    public async Task UpdateDownloadsSetupOnlyWhenServerAnswersAnotherVersion()
    {
        // Each flag starts opposite to its expected value, so a result that is never assigned
        // cannot pass.
        bool current = true, error = true, failed = true, update = false;
        File.Delete(FileHelper.SetupPath());
        var asked = await Serve(200, url => "OK", async () => current = await AppUpdate.Run());
        await Serve(500, url => "2.1.0", async () => error = await AppUpdate.Run());
        Assert.Equal(new[] { "/v1/support-app.txt?current=2.0.0 " }, asked);
        Assert.False(current);
        Assert.False(error);
        Assert.False(File.Exists(FileHelper.SetupPath()));

        // A directory at the setup path blocks writing the file, so this checks that a failed save
        // returns false.
        Directory.CreateDirectory(FileHelper.SetupPath());
        await Serve(200, url => "2.1.0", async () => failed = await AppUpdate.Run());
        Directory.Delete(FileHelper.SetupPath());
        Assert.False(failed);

        // The download path gets the body setup while the version check gets 2.1.0.
        await Serve(200, url => url == "/SupportSetup.exe" ? "setup" : "2.1.0", async () => update = await AppUpdate.Run());
        Assert.True(update);
        Assert.Equal("setup", File.ReadAllText(FileHelper.SetupPath()));
    }

    [Fact]
    public void DoneRaisesThreadDoneWithItsArguments()
    {
        var worker = new ThreadWorker();
        var args = new EventArgs();
        object raised = null;
        worker.ThreadDone += (sender, e) => raised = e;
        worker.Done(args);
        Assert.Same(args, raised);
    }
}
