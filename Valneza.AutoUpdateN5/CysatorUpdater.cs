/*
 * Adapts a Checker to the IUpdater interface. Each constructor creates a Checker and subscribes to
 * its three events, and the private handlers re-raise them on this object with the original sender
 * and arguments, so callers subscribe only here. RegisterApp stores the name and version that the
 * query methods later pass to the Checker, so it should be called before GetNewVersionInfo,
 * GetUpdateInfo or Test. Query results are copied into UpdateInfo objects, and null is returned
 * when the Checker returns null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using AutoUpdateClient;

namespace Valneza.AutoUpdateN5
{
    public class CysatorUpdater : IUpdater
    {
        /// <summary>
        /// Created by the constructor; every download, cancel, address and query call goes through
        /// it.
        /// </summary>
        private Checker _checker;
        /// <summary>
        /// Set only by RegisterApp and null until then; passed to the Checker as is.
        /// </summary>
        private string _appName;
        private string _appVer;
        /// <summary>
        /// Backs LocalDir; no other member of this class reads it.
        /// </summary>
        private string _localPath;

        public event AsyncCompletedEventHandler DownloadFileCompleted;


        public event DownloadProgressChangedEventHandler DownloadProgressChanged;


        public event DownloadReRunHandler DownloadReRun;


        public CysatorUpdater()
        {
            _checker = new Checker();
            _checker.DownloadFileCompleted += new AsyncCompletedEventHandler(_checker_DownloadFileCompleted);
            _checker.DownloadProgressChanged += new DownloadProgressChangedEventHandler(_checker_DownloadProgressChanged);
            _checker.DownloadReRun += new Checker.DownloadReRunHandler(_checker_DownloadReRun);
        }

        /// <summary>
        /// The null check skips raising when nobody has subscribed, which would otherwise throw a
        /// NullReferenceException.
        /// </summary>
        private void _checker_DownloadReRun()
        {
            if (DownloadReRun != null)
                DownloadReRun();
        }


        /// <summary>
        /// Same event wiring as the parameterless constructor, but gives the server address to the
        /// Checker, so a change to the wiring belongs in both.
        /// </summary>
        public CysatorUpdater(string adres)
        {
            _checker = new Checker(adres);
            _checker.DownloadFileCompleted += new AsyncCompletedEventHandler(_checker_DownloadFileCompleted);
            _checker.DownloadProgressChanged += new DownloadProgressChangedEventHandler(_checker_DownloadProgressChanged);
            _checker.DownloadReRun += new Checker.DownloadReRunHandler(_checker_DownloadReRun);
        }

        private void _checker_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if (DownloadProgressChanged != null)
                DownloadProgressChanged(sender, e);
        }

        private void _checker_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (DownloadFileCompleted != null)
                DownloadFileCompleted(sender, e);
        }

        public void CancelDownload()
        {
             _checker.CancelDownload();
        }

        /// <summary>
        /// Returns the Checker's result directly; progress and completion arrive later through the
        /// forwarded events.
        /// </summary>
        public bool BeginDownload(string url, string local)
        {
            return _checker.Download(url, local);
        }

        /// <summary>
        /// Reads and writes straight through to the Checker; no copy of the address is kept here.
        /// </summary>
        public string Adres
        {
            get
            {
                return _checker.Adres;
            }
            set
            {
                _checker.Adres = value;
            }
        }

        public string LocalDir
        {
            get { return _localPath; }
            set { _localPath = value; }
        }

        public void Check(string name, string version)
        {
        }




        public void RegisterApp(string name, string version)
        {
            _appName = name;
            _appVer = version;
        }



        /// <summary>
        /// Calls each Checker query once with the registered app and discards all the results.
        /// </summary>
        public void Test()
        {

            _checker.IsRecomendedPatchAvailable(_appName, _appVer);
            _checker.IsCriticalPatchAvailable(_appName, _appVer);
            _checker.GetUpdateInfo(_appName, _appVer);
            _checker.GetNewestVersion(_appName, _appVer);
            _checker.GetProgramInfo(_appName);
        }


        /// <summary>
        /// The newest version's Name becomes Version, and the result is typed NowaWersja.
        /// </summary>
        public UpdateInfo GetNewVersionInfo()
        {
            var newest = _checker.GetNewestVersion(_appName, _appVer);
            UpdateInfo info = null;
            if (newest != null)
            {
                info = new UpdateInfo(UpdateInfo.Typ.NowaWersja);
                info.Description = newest.Description;
                info.Monit = newest.Monit;
                info.Version = newest.Name;
                info.Link = newest.Link;
            }
            return info;
        }

        public UpdateInfo GetUpdateInfo()
        {
            var appInfo = _checker.GetUpdateInfo(_appName, _appVer);
            UpdateInfo info = null;
            if (appInfo != null)
            {
                info = new UpdateInfo(UpdateInfo.Typ.Aktualizacja);
                info.Description = appInfo.Description;
                info.IsCritical = appInfo.IsCritical;
                info.Link = appInfo.Link;
                info.Monit = appInfo.Monit;
                info.UpdateUrl = appInfo.Updateurl;
                info.Version = appInfo.Name;

                // The list is created on the first item, so an empty appInfo.Versions adds nothing
                // and leaves Versions as the UpdateInfo constructor set it.
                foreach (var item in appInfo.Versions)
                {
                    if (info.Versions == null) info.Versions = new List<string>();
                    info.Versions.Add(item);
                }

            }
            return info;
        }
    }
}
