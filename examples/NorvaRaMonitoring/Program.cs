// Example: a calling program's part with NorvaRa. It starts monitoring with its identity and a
// log file, reports two imported price lists and one message, then sends the data. Telemetry is
// on when an instrumentation key is given (NorvaRaMonitoring.exe [KEY]); ApplicationInsights.config
// beside the program says where it goes.
using System;
using System.IO;
using NorvaRa;

static class Program
{
    static void Main(string[] args)
    {
        string log = Path.Combine(Path.GetTempPath(), "NorvaRaMonitoring.log");
        var app = new NorvaRaIdentyfikacjaApp
        {
            NumerSeryjny = "SN-1001", IdentyfikatorKlucza = "KL-7", NazwaProgramu = "Kosztorysant",
            WersjaProgramu = "5.2.1", LoginIntercenbud = "jan.kowalski"
        };
        INorvaRa monitoring = new MonitoringCysator();
        monitoring.Init(app, args.Length > 0, args.Length > 0 ? args[0] : null, log);

        var imported = new MonitoringData.ZaimportowaneCenniki();
        foreach (var code in new[] { "SEK-2026", "ORGBUD-Q4" })
        {
            var cennik = new MonitoringData.Cennik { KodCennika = code, ZrodloImportu = "plik" };
            cennik.PoziomyCen.Add("średnie");
            imported.Cenniki.Add(cennik);
        }
        monitoring.Monitoruj_ZaimportowaneCenniki(imported);
        monitoring.Monitoruj_Information("Zakończono import cenników");
        monitoring.SendData();
        Console.WriteLine("Log: " + log);
    }
}
