/*
 * Exposes the update client to COM callers. It declares COM-visible copies of the service's data
 * types and a CheckerCOM class that wraps one Checker. Each query calls Checker and copies the
 * result field by field into the matching COM type. Any exception becomes null or false, so
 * nothing propagates across the COM boundary. Checker's download events are re-raised with plain
 * arguments: bytes, a cancelled flag and an error object. Native callers can subscribe to these
 * events by passing function pointers, which are turned into delegates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ComponentModel;
using System.Runtime.InteropServices;

using AutoUpdateClient.CysatorNews;

namespace AutoUpdateClient
{
    /// <summary>
    /// Value-type copy of a marketing entry; sequential layout keeps its fields in declaration
    /// order for marshaling, and the XML attributes fix element order and names when serialized.
    /// </summary>
    [ComVisible(true)]
    [StructLayout(LayoutKind.Sequential)]
    public struct MarketingInfoCOM
    {
        /// <summary>
        /// Filled in GetMarketingInfo by assigning the service object's array reference, so it
        /// shares that array instead of holding a copy.
        /// </summary>
        private int[] programsField;

        private int idField;

        private string nameField;

        private string descriptionField;

        private string linkField;

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order = 0, IsNullable = true)]
        [System.Xml.Serialization.XmlArrayItemAttribute("param", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int[] Programs
        {
            get
            {
                return programsField;
            }
            set
            {
                programsField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public int Id
        {
            get
            {
                return idField;
            }
            set
            {
                idField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 2, DataType = "normalizedString")]
        public string Name
        {
            get
            {
                return nameField;
            }
            set
            {
                nameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 3, DataType = "normalizedString")]
        public string Description
        {
            get
            {
                return descriptionField;
            }
            set
            {
                descriptionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 4, DataType = "normalizedString")]
        public string Link
        {
            get
            {
                return linkField;
            }
            set
            {
                linkField = value;
            }
        }
    }

    /// <summary>
    /// With ClassInterfaceType.None, COM clients reach the members only through IAppBaseCOM; the
    /// fixed Guid and ProgId let clients create it by identifier or by name, so changing either
    /// breaks existing registrations.
    /// </summary>
    [ComVisible(true)]
    [Guid("73040EB4-AB55-48C4-ACC8-2F720EE89B12")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("Dalnerix.AutoUpdateClient.AppBase")]
    public class AppBaseCOM : IAppBaseCOM
    {
        private string nameField;

        private string linkField;

        private string monitField;

        private string descriptionField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public string Name
        {
            get
            {
                return nameField;
            }
            set
            {
                nameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public string Link
        {
            get
            {
                return linkField;
            }
            set
            {
                linkField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public string Monit
        {
            get
            {
                return monitField;
            }
            set
            {
                monitField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 3)]
        public string Description
        {
            get
            {
                return descriptionField;
            }
            set
            {
                descriptionField = value;
            }
        }
    }

    /// <summary>
    /// Filled from the service's program record by GetProgramInfo; all four fields are copied one
    /// to one.
    /// </summary>
    [ComVisible(true)]
    [Guid("4044FF38-E8DF-4934-9EEC-A0385E1C86D3")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("Dalnerix.AutoUpdateClient.ProgramInfo")]
    public class ProgramInfoCOM : IProgramInfoCOM
    {
        private int updPeriodField;

        private int idField;

        private string nameField;

        private string fullNameField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public int UpdPeriod
        {
            get
            {
                return updPeriodField;
            }
            set
            {
                updPeriodField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public int Id
        {
            get
            {
                return idField;
            }
            set
            {
                idField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 2, DataType = "normalizedString")]
        public string Name
        {
            get
            {
                return nameField;
            }
            set
            {
                nameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 3, DataType = "normalizedString")]
        public string FullName
        {
            get
            {
                return fullNameField;
            }
            set
            {
                fullNameField = value;
            }
        }
    }

    /// <summary>
    /// Filled by GetUpdateInfo; unlike the other fields, Versions receives a freshly built array,
    /// so changing it does not touch the service object.
    /// </summary>
    [ComVisible(true)]
    [Guid("34E639FA-6C55-4187-9A97-3B353AAE89BE")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("Dalnerix.AutoUpdateClient.AppInfo")]
    public class AppInfoCOM : IAppInfoCOM
    {
        private string nameField;

        private string linkField;

        private string monitField;

        private string descriptionField;

        private string[] versionsField;

        private bool isCriticalField;

        private string updateurlField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public string Name
        {
            get
            {
                return nameField;
            }
            set
            {
                nameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public string Link
        {
            get
            {
                return linkField;
            }
            set
            {
                linkField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public string Monit
        {
            get
            {
                return monitField;
            }
            set
            {
                monitField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 3)]
        public string Description
        {
            get
            {
                return descriptionField;
            }
            set
            {
                descriptionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order = 4, IsNullable = true)]
        public string[] Versions
        {
            get
            {
                return versionsField;
            }
            set
            {
                versionsField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 5)]
        public bool IsCritical
        {
            get
            {
                return isCriticalField;
            }
            set
            {
                isCriticalField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order = 6)]
        public string Updateurl
        {
            get
            {
                return updateurlField;
            }
            set
            {
                updateurlField = value;
            }
        }
    }

    ///<summary>
    ///Klasa obslugujaca aktualizacje dla srodowisk COM
    ///</summary>
    [Guid("E691F4CA-A6DE-4CDF-93E2-E382F6A94F4A"), ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("Dalnerix.AutoUpdateClient.Checker")]
    public class CheckerCOM : ICheckerCOM
    {
        /// <summary>
        /// Invoked as (cancelled flag, error info or null) rather than with .NET event args.
        /// </summary>
        public event AsyncCompletedEventHandlerCOM DownloadFileCompleted;
        /// <summary>
        /// Invoked as (bytes received, total bytes, percentage).
        /// </summary>
        public event DownloadProgressChangedEventHandlerCOM DownloadProgressChanged;
        public event Checker.DownloadReRunHandler DownloadReRun;

        /// <summary>
        /// The only link to the update logic; it is null only if constructing the Checker threw.
        /// Adres, Download, CancelDownload and Dispose check for that case, while the query methods
        /// rely on their catch blocks.
        /// </summary>
        private Checker _checker;

        ///<summary>
        ///Bezposredni dostep do adresu serwisu udostepniajacego WEB API
        ///</summary>
        public string Adres
        {
            // With no Checker, reading gives null and writing is silently ignored.
            get { return (_checker != null ? _checker.Adres : null); }
            set { if (_checker != null) { _checker.Adres = value; } }
        }

        /// <summary>
        /// Subscribes to all three Checker events exactly once, so each Checker event reaches this
        /// object's subscribers through one handler.
        /// </summary>
        public CheckerCOM()
        {
            try
            {
                _checker = new Checker();
                _checker.DownloadFileCompleted += new AsyncCompletedEventHandler(_checker_DownloadFileCompleted);
                _checker.DownloadProgressChanged += new DownloadProgressChangedEventHandler(_checker_DownloadProgressChanged);
                _checker.DownloadReRun += new Checker.DownloadReRunHandler(_checker_DownloadReRun);
            }
            catch
            {
                _checker = null;
            }
        }

        void _checker_DownloadReRun()
        {
            if (this.DownloadReRun != null)
                this.DownloadReRun();
        }

        /// <summary>
        /// WebClient reports the total as -1 when the server sends no length, and then the
        /// percentage is not meaningful either.
        /// </summary>
        void _checker_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if (this.DownloadProgressChanged != null)
            {
                this.DownloadProgressChanged(e.BytesReceived, e.TotalBytesToReceive, e.ProgressPercentage);
            }
        }

        /// <summary>
        /// The error object is built only when someone is subscribed. It keeps the message, the
        /// stack trace and the first inner exception's message; the exception type and any deeper
        /// inner exceptions are dropped.
        /// </summary>
        void _checker_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (this.DownloadFileCompleted != null)
            {
                UpdCliErrorInfo errInfo = null;
                if (e.Error != null)
                {
                    errInfo = new UpdCliErrorInfo();
                    errInfo.errorMsg = e.Error.Message;
                    errInfo.callStack = e.Error.StackTrace;
                    if (e.Error.InnerException != null)
                        errInfo.innerErrorMsg = e.Error.InnerException.Message;
                }

                // A successful download arrives as (false, null). A failure whose error says "X"
                // arrives as (false, object with errorMsg "X"). Callers therefore check the error
                // object, not just the flag.
                this.DownloadFileCompleted(e.Cancelled, errInfo);
            }
        }

        ///<summary>
        ///Zwraca informacje o programie
        ///name - unikalna nazwa programu
        ///</summary>
        public IProgramInfoCOM GetProgramInfo(string name)
        {
            // Null has three causes: the service returned nothing, there is no Checker, or the
            // service call threw, for example on a network failure that Checker itself lets
            // through.
            try
            {
                ProgramInfo pi = _checker.GetProgramInfo(name);
                ProgramInfoCOM retVal = null;
                if (pi != null)
                {
                    retVal = new ProgramInfoCOM();
                    retVal.FullName = pi.FullName;
                    retVal.Id = pi.Id;
                    retVal.Name = pi.Name;
                    retVal.UpdPeriod = pi.UpdPeriod;
                }
                return retVal;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        ///<summary>
        ///Zwraca informacje o najwyzszej dostepnej wersji procesu, generalnie używane
        ///do sprawdzania czy jest jakaś nowa wersja procesu
        ///name - nazwa procesu
        ///version - aktualna wersja procesu
        ///</summary>
        public IAppBaseCOM GetNewestVersion(string name, string version)
        {
            // Copies four fields from the service's newest-version record; any failure, including
            // one inside the service call, yields null.
            try
            {
                AppBase ab = _checker.GetNewestVersion(name, version);
                AppBaseCOM retVal = null;
                if (ab != null)
                {
                    retVal = new AppBaseCOM();
                    retVal.Description = ab.Description;
                    retVal.Link = ab.Link;
                    retVal.Monit = ab.Monit;
                    retVal.Name = ab.Name;
                }
                return retVal;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Sluzy do sprawdzenia czy jest wymagany patch krytyczny
        /// </summary>
        /// <param name="name">nazwa programu</param>
        /// <param name="version">aktualna wersja</param>
        public bool IsCriticalPatchAvailable(string name, string version)
        {
            // A failed service call also yields false, the same answer as no critical patch, so a
            // false here does not prove the program is current.
            try
            {
                return _checker.IsCriticalPatchAvailable(name, version);
            }
            catch
            {
                return false;
            }
        }

        ///<summary>
        /// Sluzy do sprawdzenia czy jest wymagany patch zalecany (ew. starsze wersje mogly
        /// zawierac bledy, ewentualnie w inny sposob wplywac na jakosc pracy programu)
        /// </summary>
        /// <param name="name">nazwa programu</param>
        /// <param name="version">aktualna wersja</param>
        public bool IsRecomendedPatchAvailable(string name, string version)
        {
            // Same contract as IsCriticalPatchAvailable: failures collapse into false.
            try
            {
                return _checker.IsRecomendedPatchAvailable(name, version);
            }
            catch
            {
                return false;
            }
        }

        ///<summary>
        ///Zwraca informacjeo uaktualnieniu dla podanego programu
        ///name - nazwa procesu
        ///version - aktualna wersja procesu
        ///</summary>
        public IAppInfoCOM GetUpdateInfo(string name, string version)
        {
            // Versions is rebuilt element by element into a new list and then an array, so the COM
            // object owns its own copy of the version strings.
            try
            {
                AppInfo appInfo = _checker.GetUpdateInfo(name, version);
                AppInfoCOM retVal = null;
                if (appInfo != null)
                {
                    retVal = new AppInfoCOM();
                    retVal.Description = appInfo.Description;
                    retVal.IsCritical = appInfo.IsCritical;
                    retVal.Link = appInfo.Link;
                    retVal.Monit = appInfo.Monit;
                    retVal.Name = appInfo.Name;
                    retVal.Updateurl = appInfo.Updateurl;
                    List<String> vers = new List<string>();
                    foreach (String item in appInfo.Versions)
                    {
                        vers.Add(item);
                    }
                    retVal.Versions = vers.ToArray();
                }
                return retVal;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Results differ by case: an empty array when the service returns null, and null when
        /// anything throws. Each entry is copied into a MarketingInfoCOM struct in service order.
        /// </summary>
        public MarketingInfoCOM[] GetMarketingInfo(int[] progid, int last)
        {
            try
            {
                MarketingInfo[] mi = _checker.GetMarketingInfo(progid, last);
                List<MarketingInfoCOM> mic = new List<MarketingInfoCOM>();
                if (mi != null)
                {
                    foreach (var item in mi)
                    {
                        MarketingInfoCOM m = new MarketingInfoCOM();
                        m.Description = item.Description;
                        m.Id = item.Id;
                        m.Link = item.Link;
                        m.Name = item.Name;
                        m.Programs = item.Programs;
                        mic.Add(m);
                    }
                }
                return mic.ToArray();
            }
            catch
            {
                return null;
            }
        }

        ///<summary>
        ///Sluzy do sciagniecia pliku patcha do wskazanego miejsca
        ///url - link
        ///destin - plik i lokalizacja docelowa
        ///</summary>
        public bool Download(string url, string destin)
        {
            // False covers three cases: another download is running (DownloadReRun is raised
            // first), there is no Checker, or any exception such as an unparseable url. True only
            // means the download started.
            try
            {
                if (_checker != null)
                    return _checker.Download(url, destin);

                return false;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Anulowanie pobierania plikow
        /// </summary>
        public void CancelDownload()
        {
            // Does nothing without a Checker; otherwise the end of the download is still reported
            // through DownloadFileCompleted.
            if (_checker != null)
                _checker.CancelDownload();
        }

        /// <summary>
        /// Releases the Checker's proxy and WebClient but keeps the reference. Later queries then
        /// hit Checker's own null checks and return null or false.
        /// </summary>
        public void Dispose()
        {
            if (_checker != null)
                _checker.Dispose();
        }

        #region Wewnetrzne metody COM
        /// <summary>
        /// Marshal.GetDelegateForFunctionPointer wraps a native function pointer in a delegate of
        /// the given type. The pointer's signature must match that type, and the native function
        /// must stay valid while subscribed.
        /// </summary>
        public void AddDownloadProgressDelegate(IntPtr ptr)
        {
            Delegate del_ptr = Marshal.GetDelegateForFunctionPointer(ptr, typeof(DownloadProgressChangedEventHandlerCOM));
            this.DownloadProgressChanged += (DownloadProgressChangedEventHandlerCOM)del_ptr;
        }

        public void AddCompletedDownloadDelegate(IntPtr ptr)
        {
            Delegate del_ptr = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AsyncCompletedEventHandlerCOM));
            this.DownloadFileCompleted += (AsyncCompletedEventHandlerCOM)del_ptr;
        }

        public void AddReRunDelegate(IntPtr ptr)
        {
            Delegate del_ptr = Marshal.GetDelegateForFunctionPointer(ptr, typeof(Checker.DownloadReRunHandler));
            this.DownloadReRun += (Checker.DownloadReRunHandler)del_ptr;
        }

        /// <summary>
        /// The pointer is converted the same way and unsubscribed with -=, which removes an equal
        /// delegate if one is present and otherwise leaves the event unchanged.
        /// </summary>
        public void RemoveDownloadProgressDelegate(IntPtr ptr)
        {
            Delegate del_ptr = Marshal.GetDelegateForFunctionPointer(ptr, typeof(DownloadProgressChangedEventHandlerCOM));
            this.DownloadProgressChanged -= (DownloadProgressChangedEventHandlerCOM)del_ptr;
        }

        public void RemoveCompletedDownloadDelegate(IntPtr ptr)
        {
            Delegate del_ptr = Marshal.GetDelegateForFunctionPointer(ptr, typeof(AsyncCompletedEventHandlerCOM));
            this.DownloadFileCompleted -= (AsyncCompletedEventHandlerCOM)del_ptr;
        }

        public void RemoveReRunDelegate(IntPtr ptr)
        {
            Delegate del_ptr = Marshal.GetDelegateForFunctionPointer(ptr, typeof(Checker.DownloadReRunHandler));
            this.DownloadReRun -= (Checker.DownloadReRunHandler)del_ptr;
        }
        #endregion
    }
}
