using System.ComponentModel;
using System.Net;

namespace Valneza.AutoUpdateN5
{
    /// <summary>
    /// Raised when Checker signals that the program should be run again after downloading.
    /// </summary>
    public delegate void DownloadReRunHandler();
    public interface IUpdater
    {
        event AsyncCompletedEventHandler DownloadFileCompleted;

        event DownloadProgressChangedEventHandler DownloadProgressChanged;

        event DownloadReRunHandler DownloadReRun;
        /// <summary>
        /// przerwij pobieranie
        /// </summary>
        void CancelDownload();
        /// <summary>
        /// rozpocznij pobieranie
        /// </summary>
        bool BeginDownload(string url, string local);
        /// <summary>
        /// adres serwera
        /// </summary>
        string Adres { get; set; }
        /// <summary>
        /// System.Windows.Forms.Application.StartupPath
        /// </summary>
        string LocalDir { get; set; }
        /// <summary>
        /// ustaw nazwę i wersję programu do sprawdzania aktualizacji
        /// </summary>
        void RegisterApp(string name, string version);
        /// <summary>
        /// Runs every server query once and discards the answers.
        /// </summary>
        void Test();

        /// <summary>
        /// Null when no newer version is offered.
        /// </summary>
        UpdateInfo GetNewVersionInfo();

        /// <summary>
        /// Null when no update applies; Versions may be null.
        /// </summary>
        UpdateInfo GetUpdateInfo();
    }
}
