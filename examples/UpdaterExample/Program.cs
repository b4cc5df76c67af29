// Example: a program that checks for its own updates with CysatorUpdater.
// UpdaterExample.exe ADDRESS NAME VERSION [FOLDER]: asks the update server at ADDRESS about NAME
// in VERSION, prints the new-version and update info, and downloads the update file to FOLDER.
using System;
using System.IO;
using System.Threading;
using Valneza.AutoUpdateN5;

static class Program
{
    static void Main(string[] args)
    {
        IUpdater updater = new CysatorUpdater(args[0]);
        updater.RegisterApp(args[1], args[2]);
        UpdateInfo newVersion = updater.GetNewVersionInfo();
        if (newVersion == null)
            Console.WriteLine("Brak nowej wersji");
        else
            Console.WriteLine("Nowa wersja {0}: {1} ({2})", newVersion.Version, newVersion.Monit, newVersion.Description);

        UpdateInfo update = updater.GetUpdateInfo();
        if (update == null)
        {
            Console.WriteLine("Brak aktualizacji");
            return;
        }
        Console.WriteLine("Aktualizacja do {0}, krytyczna: {1}, wersje: {2}", update.Version, update.IsCritical, string.Join(", ", update.Versions));
        string local = Path.Combine(args.Length > 3 ? args[3] : ".", Path.GetFileName(new Uri(update.UpdateUrl).LocalPath));
        var done = new ManualResetEvent(false);
        updater.DownloadProgressChanged += (s, e) => Console.WriteLine("{0}% ({1} z {2} B)", e.ProgressPercentage, e.BytesReceived, e.TotalBytesToReceive);
        updater.DownloadFileCompleted += (s, e) =>
        {
            Console.WriteLine(e.Error == null ? "Pobrano " + Path.GetFullPath(local) : "Błąd pobierania: " + e.Error.Message);
            done.Set();
        };
        updater.BeginDownload(update.UpdateUrl, local);
        done.WaitOne();
    }
}
