/*
 * Wraps a web service proxy and a WebClient behind one object. The query methods pass their
 * arguments straight to the proxy. Download starts an asynchronous file download, and its progress
 * and completion come back through events re-raised from the WebClient. Both objects are created
 * once in the constructor and shared by every call; if creating them throws, both stay null and
 * the query methods answer null or false without calling out. Only one download runs at a time,
 * and Dispose releases and nulls both objects.
 */
using System;
using System.Net;
using System.ComponentModel;

using AutoUpdateClient.CysatorNews;

namespace AutoUpdateClient
{
    ///<summary>
    ///Klasa sluzaca do w pelni programistycznego aktualizowania autorskiego oprogramowania
    ///na podstawie API (patch.asmx).
    ///Jedyne co musi zrobic programista to zaktualizowac o nowa obsluge interfejsy dostarczanego
    ///przez moduł aktualizujący oraz wywolac własciwe metody klasy Checker. Wygląd aplikacji
    ///klienckiej oraz czy jest uruchomiona na formularzu (przy UI) czy jako program niewidoczny
    ///programista decyduje sam. API konsumpcyjne zwrouce klase AppInfo ktora daje pelny obraz,
    ///o dostepnej do pobrania aktualizacji.
    ///Programista moze albo sam pobrac plik z podanego URL, a później uruchomic zbiegle procedury
    ///lub tez wykorzystac przygotowany Downloader.
    ///Downloader zapewnia szereg zdarzen, zwracanych przy postepie pobierania, zakonczeniu lub
    ///przerwaniu pobierania.
    ///Programista musi zapewnic metodę obslugującą dane informacje i procedury aktualizujące
    ///Checker.cs wymaga referencji do:
    /// System
    /// System.Xml
    ///</summary>
    public class Checker : IDisposable
    {
        ///<summary>
        ///Obiekt do komunikacji z serwisem
        ///</summary>
        private CysatorNews.CysatorNews _ws;
        ///<summary>
        ///Obiekt do pobierania plikow updatu
        ///</summary>
        private WebClient _wc;

        /// <summary>
        /// Re-raised from the WebClient with its original sender and arguments; a cancelled
        /// download reports Cancelled, a failed one reports Error.
        /// </summary>
        public event AsyncCompletedEventHandler DownloadFileCompleted;
        public event DownloadProgressChangedEventHandler DownloadProgressChanged;
        /// <summary>
        /// Raised with no arguments when Download is called while an earlier download is still
        /// running; that call then returns false.
        /// </summary>
        public event DownloadReRunHandler DownloadReRun;

        ///<summary>
        ///Bezposredni dostep do adresu serwisu udostepniajacego WEB API
        ///</summary>
        public string Adres {
            get { return _ws.Url; }
            set { _ws.Url = value; }
         }

        public Checker()
        {
            // Any exception while creating the proxy or the WebClient is swallowed, so
            // construction itself never fails here.
            try
            {
                _ws = new CysatorNews.CysatorNews();
                _wc = new WebClient();
                _wc.DownloadFileCompleted += new AsyncCompletedEventHandler(wc_DownloadFileCompleted);
                _wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler(wc_DownloadProgressChanged);
            }
            catch
            {
                _ws = null;
                _wc = null;
            }
        }

        public Checker(string adres) : this()
        {
            this.Adres = adres;
        }

        ///<summary>
        ///Zwraca informacje o programie
        ///name - unikalna nazwa programu
        ///</summary>
        public ProgramInfo GetProgramInfo(string name)
        {
            // A null result means either the proxy could not be created or the service returned
            // null; exceptions from the service call are not caught and reach the caller.
            if (_ws != null)
                return _ws.GetProgramInfo(name);
            else
                return null;
        }
        
        ///<summary>
        ///Zwraca informacje o najwyzszej dostepnej wersji procesu, generalnie używane
        ///do sprawdzania czy jest jakaś nowa wersja procesu
        ///name - nazwa procesu
        ///version - aktualna wersja procesu
        ///</summary>
        
        public AppBase GetNewestVersion(string name, string version)
        {
            if (_ws != null)
                return _ws.GetNewestVersion(name, version);
            else
                return null;
        }
        
        /// <summary>
        /// Sluzy do sprawdzenia czy jest wymagany patch krytyczny
        /// </summary>
        /// <param name="name">nazwa programu</param>
        /// <param name="version">aktualna wersja</param>
        public bool IsCriticalPatchAvailable(string name, string version)
        {
            // False comes both from a missing proxy and from a service answer of no patch, so
            // callers cannot tell the two apart.
            if (_ws == null)
                return false;

            return _ws.IsCriticalPatchAvailable(name, version);
        }

        /// <summary>
        /// Sluzy do sprawdzenia czy jest wymagany patch zalecany (ew. starsze wersje mogly
        /// zawierac bledy, ewentualnie w inny sposob wplywac na jakosc pracy programu)
        /// </summary>
        /// <param name="name">nazwa programu</param>
        /// <param name="version">aktualna wersja</param>
        public bool IsRecomendedPatchAvailable(string name, string version)
        {
            if (_ws == null)
                return false;

            return _ws.IsRecomendedPatchAvailable(name, version);
        }


        ///<summary>
        ///Zwraca informacjeo uaktualnieniu dla podanego programu
        ///name - nazwa procesu
        ///version - aktualna wersja procesu
        ///</summary>
        public AppInfo GetUpdateInfo(string name, string version)
        {
            if (_ws != null)
                return _ws.GetUpdateInfo(name, version);
            else
                return null;
        }

        public MarketingInfo[] GetMarketingInfo(int[] progid, int last)
        {
            if (_ws != null)
                return _ws.GetMarketingInfo(progid, last);
            else
                return null;
        }

        ///<summary>
        ///Sluzy do sciagniecia pliku patcha do wskazanego miejsca
        ///url - link
        ///destin - plik i lokalizacja docelowa
        ///</summary>
        public bool Download(string url, string destin)
        {
            // The Uri is built before the busy check, so a malformed or relative url throws
            // UriFormatException even when nothing is started.
            Uri uri_path = new Uri(url);
            // WebClient allows one asynchronous operation at a time, so a second request is
            // refused rather than queued.
            if (_wc.IsBusy)
            {
                if (DownloadReRun != null)
                    DownloadReRun();
                return false;
            }
            else
                _wc.DownloadFileAsync(uri_path, destin);
            // True means only that the download started; the file is complete only when
            // DownloadFileCompleted reports neither an error nor a cancellation.
            return true;
        }

        /// <summary>
        /// Anulowanie pobierania plikow
        /// </summary>
        public void CancelDownload()
        {
            // Cancellation is asynchronous: the pending download ends by raising
            // DownloadFileCompleted with Cancelled set.
            this._wc.CancelAsync();
        }

        /// <summary>
        /// WebClient raises progress and completion on the synchronization context captured when
        /// the download began, so in a UI application these handlers run on that thread.
        /// </summary>
        private void wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if (this.DownloadProgressChanged != null)
                this.DownloadProgressChanged(sender, e);
        }

        private void wc_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (this.DownloadFileCompleted != null)
                this.DownloadFileCompleted(sender, e);
        }

        public void Dispose()
        {
            DeInit();
        }

        private void DeInit()
        {
            // The null-conditional calls keep disposal harmless when the constructor left the
            // fields null or when Dispose runs twice.
            _ws?.Dispose();
            _ws = null;

            _wc?.Dispose();
            _wc = null;
        }

        public delegate void DownloadReRunHandler();
    }
}
