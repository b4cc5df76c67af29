/*
 * Declares what a COM client sees of the update checker: callback delegates and COM-visible
 * interfaces that mirror the web-service result types. The fixed Guids are the interface IDs that
 * clients bind to. For COM, the declaration order of members gives their slot order, so changing
 * either the Guids or the order breaks clients built against them.
 */
using System;
using System.Runtime.InteropServices;

namespace AutoUpdateClient
{
    /// <summary>
    /// Completion callback: cancelled tells whether the download was cancelled, and errInfo carries
    /// the failure record.
    /// </summary>
    [ComVisible(true)]
    public delegate void AsyncCompletedEventHandlerCOM(bool cancelled, IUpdCliErrorInfo errInfo);

    [ComVisible(true)]
    public delegate void DownloadProgressChangedEventHandlerCOM(long bytesReceived, long totalBytesToReceive, int progressPercentage);

    [ComVisible(true)]
    [Guid("068E587A-5D0A-49CD-9298-18C4965F844D")]
    public interface IUpdCliErrorInfo
    {
        /// <summary>
        /// Text of the failure. For a download answered with HTTP 404 it contains 404.
        /// </summary>
        string errorMsg { get; set; }
        string callStack { get; set; }
        string innerErrorMsg { get; set; }
    }

    [ComVisible(true)]
    [Guid("C7F97DAA-4B56-474C-83B8-5A96DF61F61C")]
    public interface IAppBaseCOM
    {
        string Name { get; set; }
        string Link { get; set; }
        string Monit { get; set; }
        string Description { get; set; }
    }

    [ComVisible(true)]
    [Guid("7BCED678-DCB2-4BCF-AA78-6F765187DB40")]
    public interface IProgramInfoCOM
    {
        int UpdPeriod { get; set; }
        int Id { get; set; }
        string Name { get; set; }
        string FullName { get; set; }
    }

    [ComVisible(true)]
    [Guid("289DD89B-5CB9-4560-843E-8ECEC324DE20")]
    public interface IAppInfoCOM
    {
        /// <summary>
        /// Repeats the four IAppBaseCOM members ahead of the three AppInfo ones instead of deriving
        /// from IAppBaseCOM.
        /// </summary>
        string Name { get; set; }
        string Link { get; set; }
        string Monit { get; set; }
        string Description { get; set; }
        string[] Versions { get; set; }
        bool IsCritical { get; set; }
        string Updateurl { get; set; }
    }

    [ComVisible(true)]
    [Guid("823438BC-F2AB-48B0-A5F2-7A265F2FBB83")]
    public interface ICheckerCOM
    {
        event AsyncCompletedEventHandlerCOM DownloadFileCompleted;
        event DownloadProgressChangedEventHandlerCOM DownloadProgressChanged;
        event Checker.DownloadReRunHandler DownloadReRun;
        string Adres { get; set; }
        IProgramInfoCOM GetProgramInfo(string name);
        IAppBaseCOM GetNewestVersion(string name, string version);
        bool IsCriticalPatchAvailable(string name, string version);
        bool IsRecomendedPatchAvailable(string name, string version);
        IAppInfoCOM GetUpdateInfo(string name, string version);
        /// <summary>
        /// Unlike the other results, this one is an array of a class rather than of an interface.
        /// </summary>
        MarketingInfoCOM[] GetMarketingInfo(int[] progid, int last);
        bool Download(string url, string destin);
        void CancelDownload();
        void Dispose();
        /// <summary>
        /// These take a raw function pointer as an IntPtr, alongside the events above, for clients
        /// that register callbacks that way.
        /// </summary>
        void AddDownloadProgressDelegate(IntPtr ptr);
        void AddCompletedDownloadDelegate(IntPtr ptr);
        void AddReRunDelegate(IntPtr ptr);
        void RemoveDownloadProgressDelegate(IntPtr ptr);
        void RemoveCompletedDownloadDelegate(IntPtr ptr);
        void RemoveReRunDelegate(IntPtr ptr);
    }
}
