/*
 * Runs the update client against an UpdateServer started on a free loopback port, using the
 * catalogue.xml and files folder from the test output directory. One fixture instance, and so one
 * server, is shared by every test in the class. Each test builds its own CysatorUpdater, Checker
 * or CheckerCOM on the server address. The expected versions, ids and texts all follow from that
 * catalogue.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using AutoUpdateClient;
using Valneza.AutoUpdateN5;
using Xunit;

public class UpdateServerFixture : IDisposable
{
    public readonly UpdateServer Server;

    public UpdateServerFixture()
    {
        // Binding to port 0 lets the OS choose a free port. The probe is stopped so that the
        // server can bind to that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Server = new UpdateServer(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalogue.xml"));
        Server.Start();
    }

    public string FileUrl(string name)
    {
        return Server.Address.Replace("patch.asmx", "files/" + name);
    }

    public void Dispose()
    {
        Server.Stop();
    }
}

public class AutoUpdateTests : IClassFixture<UpdateServerFixture>
{
    private readonly UpdateServerFixture update;

    public AutoUpdateTests(UpdateServerFixture update)
    {
        this.update = update;
        // WebClient raises its events through the caller's context; these tests wait for them.
        SynchronizationContext.SetSynchronizationContext(null);
    }

    static string TempFile()
    {
        return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".upd");
    }

    [Fact]
    public void NewVersionInfoIsTheNewestVersionOrNull()
    {
        IUpdater updater = new CysatorUpdater(update.Server.Address);
        updater.RegisterApp("Kosztorysant", "5.0.3");
        // From 5.0.3 the server counts 5.1.0 and 5.2.0 as newer and answers with the highest, so
        // Version, Monit and Link come from 5.2.0.
        UpdateInfo info = updater.GetNewVersionInfo();

        Assert.Equal(UpdateInfo.Typ.NowaWersja, info.Rodzaj);
        Assert.Equal("5.2.0", info.Version);
        Assert.Equal("Zainstaluj poprawkę 5.2.0", info.Monit);
        Assert.Equal(update.FileUrl("kosztorysant-5.2.0.upd"), info.Link);
        // Once 5.2.0 is registered nothing is newer, the server sends no result element, and both
        // queries give null.
        updater.RegisterApp("Kosztorysant", "5.2.0");
        Assert.Null(updater.GetNewVersionInfo());
        Assert.Null(updater.GetUpdateInfo());
    }

    [Fact]
    public void UpdateInfoListsTheNewerVersionsAndTheCriticalFlag()
    {
        IUpdater updater = new CysatorUpdater(update.Server.Address);
        updater.RegisterApp("Kosztorysant", "5.0.3");
        UpdateInfo info = updater.GetUpdateInfo();

        Assert.Equal(UpdateInfo.Typ.Aktualizacja, info.Rodzaj);
        Assert.Equal("5.2.0", info.Version);
        // Versions lists every newer version in ascending order. IsCritical is true if any of them
        // is critical; here that is 5.2.0.
        Assert.Equal(new[] { "5.1.0", "5.2.0" }, info.Versions);
        Assert.True(info.IsCritical);
        Assert.Equal(update.FileUrl("kosztorysant-5.2.0.upd"), info.UpdateUrl);
        // The updater now answers for the app registered last. From 1.4.0 only 2.0.0 is newer, and
        // it is not critical.
        updater.RegisterApp("Cenniki", "1.4.0");
        info = updater.GetUpdateInfo();
        Assert.False(info.IsCritical);
        Assert.Equal(new[] { "2.0.0" }, info.Versions);
    }

    [Fact]
    public void CheckerGivesProgramPatchAndMarketingInfo()
    {
        using (var checker = new Checker(update.Server.Address))
        {
            var program = checker.GetProgramInfo("Kosztorysant");
            Assert.Equal(1, program.Id);
            Assert.Equal(7, program.UpdPeriod);
            Assert.Equal("Kosztorysant - kosztorysowanie robót budowlanych", program.FullName);
            Assert.Null(checker.GetProgramInfo("Nieznany"));
            // From 5.1.0 only 5.2.0 is newer, and it is critical but not recommended. From 5.0.3,
            // 5.1.0 also counts, and it is recommended.
            Assert.True(checker.IsCriticalPatchAvailable("Kosztorysant", "5.1.0"));
            Assert.False(checker.IsRecomendedPatchAvailable("Kosztorysant", "5.1.0"));
            Assert.True(checker.IsRecomendedPatchAvailable("Kosztorysant", "5.0.3"));

            // Only news 2 names program 2 and has an Id above 0. For program 1 with last 1, news 1
            // is left out because its Id is not above 1.
            var news = checker.GetMarketingInfo(new[] { 2 }, 0);
            Assert.Equal(2, news.Single().Id);
            Assert.Equal(new[] { 1, 2 }, news[0].Programs);
            Assert.Equal("Cenniki kwartalne", news[0].Name);
            Assert.Equal(new[] { 2 }, checker.GetMarketingInfo(new[] { 1 }, 1).Select(m => m.Id));
        }
    }

    [Fact]
    public void TestRunsEveryQueryOnce()
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        // Console.SetOut is process-wide, so the in-process server writes its
        // operation-and-arguments log lines into output. The finally block restores the console
        // for other tests.
        Console.SetOut(output);
        try
        {
            IUpdater updater = new CysatorUpdater(update.Server.Address);
            updater.RegisterApp("Cenniki", "1.0.0");
            updater.Test();
        }
        finally
        {
            Console.SetOut(console);
        }
        // Each logged line is the operation name followed by the request's element values. That is
        // why GetProgramInfo shows only the program name.
        foreach (var query in new[] { "IsRecomendedPatchAvailable Cenniki 1.0.0", "IsCriticalPatchAvailable Cenniki 1.0.0",
            "GetUpdateInfo Cenniki 1.0.0", "GetNewestVersion Cenniki 1.0.0", "GetProgramInfo Cenniki" })
            Assert.Contains(query, output.ToString());
    }

    [Fact]
    public void DownloadCompletesWithTheFilesBytes()
    {
        IUpdater updater = new CysatorUpdater(update.Server.Address);
        // The server sends this same file from the files folder beside catalogue.xml.
        byte[] expected = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "files", "cenniki-2.0.0.upd"));
        var done = new ManualResetEvent(false);
        var allReceived = new ManualResetEvent(false);
        AsyncCompletedEventArgs completed = null;
        // Progress and completion come on separate pool threads, in no fixed order.
        updater.DownloadProgressChanged += (s, e) => { if (e.BytesReceived == expected.Length) allReceived.Set(); };
        updater.DownloadFileCompleted += (s, e) => { completed = e; done.Set(); };
        string local = TempFile();

        Assert.True(updater.BeginDownload(update.FileUrl("cenniki-2.0.0.upd"), local));
        // The file is compared once completion arrives. The full-size progress event can still
        // come later, so it gets its own wait at the end.
        Assert.True(done.WaitOne(20000));
        Assert.Null(completed.Error);
        Assert.Equal(expected, File.ReadAllBytes(local));
        Assert.True(allReceived.WaitOne(20000));
    }

    [Fact]
    public void SecondDownloadWhileOneRunsRaisesReRunAndFailsAndCancelEndsIt()
    {
        // A server that takes the connection and never answers keeps the first download running.
        var silent = new TcpListener(IPAddress.Loopback, 0);
        // Start without Accept: the OS still completes the TCP handshake, so the download connects
        // and then waits for an answer that never comes.
        silent.Start();
        IUpdater updater = new CysatorUpdater(update.Server.Address);
        var done = new ManualResetEvent(false);
        AsyncCompletedEventArgs completed = null;
        int reRuns = 0;
        updater.DownloadReRun += () => reRuns++;
        updater.DownloadFileCompleted += (s, e) => { completed = e; done.Set(); };
        try
        {
            Assert.True(updater.BeginDownload("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/files/wolny.upd", TempFile()));
            // The second start returns false at once and raises DownloadReRun before returning.
            // That is why reRuns is checked without waiting.
            Assert.False(updater.BeginDownload(update.FileUrl("kosztorysant-5.1.0.upd"), TempFile()));
            Assert.Equal(1, reRuns);
            // The stalled first download ends only through this cancel, and its completion reports
            // Cancelled.
            updater.CancelDownload();
            Assert.True(done.WaitOne(20000));
            Assert.True(completed.Cancelled);
        }
        finally
        {
            silent.Stop();
        }
    }

    [Fact]
    public void CheckerCOMGivesComShapedResultsAndAnErrorRecord()
    {
        var checker = new CheckerCOM { Adres = update.Server.Address };
        IProgramInfoCOM program = checker.GetProgramInfo("Cenniki");
        Assert.Equal("2 30 Cenniki materiałów i sprzętu", program.Id + " " + program.UpdPeriod + " " + program.FullName);
        IAppInfoCOM info = checker.GetUpdateInfo("Kosztorysant", "5.1.0");
        Assert.Equal(new[] { "5.2.0" }, info.Versions);
        Assert.True(info.IsCritical);
        Assert.Equal("Poprawione naliczanie narzutów", checker.GetNewestVersion("Kosztorysant", "5.1.0").Description);
        Assert.Equal(new[] { 1, 2 }, checker.GetMarketingInfo(new[] { 1 }, 0).Select(m => m.Id));

        var done = new ManualResetEvent(false);
        IUpdCliErrorInfo error = null;
        checker.DownloadFileCompleted += (cancelled, errInfo) => { error = errInfo; done.Set(); };
        // Download returns true because the transfer started. The server's 404 for the missing
        // brak.upd arrives later, through the completion callback, as an error record.
        Assert.True(checker.Download(update.FileUrl("brak.upd"), TempFile()));
        Assert.True(done.WaitOne(20000));
        Assert.Contains("404", error.errorMsg);
        Assert.NotNull(error.callStack);

        // Nothing is expected to listen on port 1, so these calls fail. CheckerCOM turns the
        // failure into null and false instead of throwing.
        checker.Adres = "http://127.0.0.1:1/patch.asmx";
        Assert.Null(checker.GetProgramInfo("Cenniki"));
        Assert.False(checker.IsCriticalPatchAvailable("Cenniki", "1.0.0"));
    }
}
