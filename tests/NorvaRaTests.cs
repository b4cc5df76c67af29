/*
 * Tests drive MonitoringCysator through INorvaRa. Each test calls Init with a shared identity,
 * records events, then calls SendData and inspects the output. The first test reads back the log
 * file. It checks that price lists and catalogs appear as JSON with plain property names, and that
 * information and error entries carry level tags. The second test points the telemetry channel at
 * a local receiver and checks that the identity fields arrive as tags.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NorvaRa;
using Xunit;

public class NorvaRaTests
{
    static readonly NorvaRaIdentyfikacjaApp Identity = new NorvaRaIdentyfikacjaApp
    {
        NumerSeryjny = "SN-1001", IdentyfikatorKlucza = "KL-7", NazwaProgramu = "Kosztorysant",
        WersjaProgramu = "5.2.1", LoginIntercenbud = "jan.kowalski"
    };

    static string LogFile()
    {
        // A fresh GUID name on each call keeps tests from reading each other's log output.
        return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");
    }

    /// <summary>
    /// Two codes with two levels each let the first test check both entries and the array order of
    /// the levels.
    /// </summary>
    static MonitoringData.ZaimportowaneCenniki TwoPriceLists()
    {
        var data = new MonitoringData.ZaimportowaneCenniki();
        foreach (var code in new[] { "SEK-2026", "ORGBUD-Q4" })
        {
            var cennik = new MonitoringData.Cennik { KodCennika = code, ZrodloImportu = "plik" };
            cennik.PoziomyCen.Add("średnie");
            cennik.PoziomyCen.Add("minimalne");
            data.Cenniki.Add(cennik);
        }
        return data;
    }

    [Fact]
    public void LogFileHoldsTheStructuredEventsAfterSendData()
    {
        string log = LogFile();
        var monitoring = new MonitoringCysator();
        INorvaRa norvaRa = monitoring;
        // Init runs before any event is recorded; this test only reads the log file given as the
        // last argument.
        norvaRa.Init(Identity, false, null, log);
        norvaRa.Monitoruj_ZaimportowaneCenniki(TwoPriceLists());
        norvaRa.Monitoruj_Information("Zakończono import");
        var katalogi = new MonitoringData.KatalogiWlasne();
        katalogi.Katalogi.Add(new MonitoringData.KatalogWlasny { Nazwa = "Moje KNR", IloscPozycji = 42 });
        // These two calls go through the concrete MonitoringCysator variable rather than the
        // INorvaRa one.
        monitoring.Monitoruj_KatalogiWlasne(katalogi);
        monitoring.LogException(new InvalidOperationException("brak pliku"), "Błąd importu");
        // SendData comes before the file is read, so the assertions see the log as it stands after
        // sending.
        norvaRa.SendData();

        string text = File.ReadAllText(log);
        Assert.Contains("\"KodCennika\":\"SEK-2026\"", text);
        Assert.Contains("\"KodCennika\":\"ORGBUD-Q4\"", text);
        Assert.Contains("\"PoziomyCen\":[\"średnie\",\"minimalne\"]", text);
        // Fails if a nested type name such as MonitoringData+Cennik reached the log instead of the
        // object's serialized properties.
        Assert.DoesNotContain("MonitoringData+", text);
        Assert.Contains("[INF] Zakończono import", text);
        Assert.Contains("\"Nazwa\":\"Moje KNR\",\"IloscPozycji\":42", text);
        Assert.Contains("[ERR] Błąd importu", text);
        Assert.Contains("System.InvalidOperationException: brak pliku", text);
    }

    [Fact]
    public void TelemetryCarriesTheProgramsIdentity()
    {
        // Binding to port 0 lets the OS pick a free port; the listener is stopped at once so the
        // receiver can bind it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // The config is written to the base directory before Init, aiming the in-memory channel at
        // the local port.
        File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ApplicationInsights.config"),
            "<ApplicationInsights xmlns=\"http://schemas.microsoft.com/ApplicationInsights/2013/Settings\">" +
            "<TelemetryChannel Type=\"Microsoft.ApplicationInsights.Channel.InMemoryChannel, Microsoft.ApplicationInsights\">" +
            "<EndpointAddress>http://127.0.0.1:" + port + "/v2/track</EndpointAddress></TelemetryChannel></ApplicationInsights>");
        var items = new BlockingCollection<string>();
        var receiver = new AppInsightsReceiver(port);
        // Received items are queued here, and TryTake waits up to 20000 ms for the first one.
        receiver.ItemReceived += items.Add;
        receiver.Start();
        try
        {
            INorvaRa norvaRa = new MonitoringCysator();
            norvaRa.Init(Identity, true, "00000000-0000-0000-0000-000000000001", LogFile());
            norvaRa.Monitoruj_Information("Start programu");
            norvaRa.SendData();

            string item;
            Assert.True(items.TryTake(out item, 20000), "no telemetry arrived");
            Assert.Contains("Start programu", item);
            // IdentyfikatorKlucza maps to user id, LoginIntercenbud to account id, NumerSeryjny to
            // auth user id, WersjaProgramu to version and NazwaProgramu to cloud role.
            foreach (var tag in new[] { "\"ai.user.id\":\"KL-7\"", "\"ai.user.accountId\":\"jan.kowalski\"",
                "\"ai.user.authUserId\":\"SN-1001\"", "\"ai.application.ver\":\"5.2.1\"", "\"ai.cloud.role\":\"Kosztorysant\"" })
                Assert.Contains(tag, item);
        }
        finally
        {
            // Stopping in finally frees the port even when an assertion fails.
            receiver.Stop();
        }
    }
}
