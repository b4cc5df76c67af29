/*
 * Calls the update web service over SOAP 1.1 document/literal and maps its answers onto plain
 * classes. Each CysatorNews method passes its arguments to SoapHttpClientProtocol.Invoke. Invoke
 * serializes them into a request element named after the method, posts it to Url and returns the
 * deserialized result values, of which each method takes the first. ProgramInfo, AppBase, AppInfo
 * and MarketingInfo are the XmlSerializer shapes of those results. Their element names, order and
 * namespace must match what the service writes.
 */
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace AutoUpdateClient.CysatorNews
{
    ///<summary>
    ///Klient uslugi aktualizacji (patch.asmx, SOAP document/literal). Adres uslugi ustawia Checker
    ///(Url), klasa nie zna zadnego adresu domyslnego.
    ///</summary>
    [WebServiceBinding(Name = "CysatorNewsSoap", Namespace = CysatorNews.Ns)]
    public class CysatorNews : SoapHttpClientProtocol
    {
        /// <summary>
        /// Namespace of every request, response and result type. The SOAPAction of each operation
        /// is this string followed by the method name, as the attributes below build it.
        /// </summary>
        public const string Ns = "http://tempuri.org/";

        /// <summary>
        /// The request element takes its child names from the C# parameter names. Renaming name or
        /// version therefore changes the message the service reads.
        /// </summary>
        [SoapDocumentMethod(Ns + "GetProgramInfo", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public ProgramInfo GetProgramInfo(string name)
        {
            // Invoke returns the return value first in its array. An answer with no result element
            // gives null here.
            return (ProgramInfo)Invoke("GetProgramInfo", new object[] { name })[0];
        }

        [SoapDocumentMethod(Ns + "GetNewestVersion", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public AppBase GetNewestVersion(string name, string version)
        {
            return (AppBase)Invoke("GetNewestVersion", new object[] { name, version })[0];
        }

        [SoapDocumentMethod(Ns + "IsCriticalPatchAvailable", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public bool IsCriticalPatchAvailable(string name, string version)
        {
            return (bool)Invoke("IsCriticalPatchAvailable", new object[] { name, version })[0];
        }

        [SoapDocumentMethod(Ns + "IsRecomendedPatchAvailable", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public bool IsRecomendedPatchAvailable(string name, string version)
        {
            return (bool)Invoke("IsRecomendedPatchAvailable", new object[] { name, version })[0];
        }

        [SoapDocumentMethod(Ns + "GetUpdateInfo", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public AppInfo GetUpdateInfo(string name, string version)
        {
            return (AppInfo)Invoke("GetUpdateInfo", new object[] { name, version })[0];
        }

        [SoapDocumentMethod(Ns + "GetMarketingInfo", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public MarketingInfo[] GetMarketingInfo(int[] progid, int last)
        {
            // progid goes out as one child element per number inside a progid element.
            return (MarketingInfo[])Invoke("GetMarketingInfo", new object[] { progid, last })[0];
        }
    }

    [XmlType(Namespace = CysatorNews.Ns)]
    public class ProgramInfo
    {
        /// <summary>
        /// The Order numbers fix the element sequence XmlSerializer writes and expects. Once one
        /// member of a type has an Order, every serialized member of that type must have one.
        /// </summary>
        [XmlElement(Order = 0)]
        public int UpdPeriod { get; set; }
        [XmlElement(Order = 1)]
        public int Id { get; set; }
        [XmlElement(Order = 2, DataType = "normalizedString")]
        public string Name { get; set; }
        [XmlElement(Order = 3, DataType = "normalizedString")]
        public string FullName { get; set; }
    }

    [XmlType(Namespace = CysatorNews.Ns)]
    public class AppBase
    {
        [XmlElement(Order = 0)]
        public string Name { get; set; }
        [XmlElement(Order = 1)]
        public string Link { get; set; }
        [XmlElement(Order = 2)]
        public string Monit { get; set; }
        [XmlElement(Order = 3)]
        public string Description { get; set; }
    }

    [XmlType(Namespace = CysatorNews.Ns)]
    public class AppInfo : AppBase
    {
        /// <summary>
        /// Order starts again at 0 here because XmlSerializer handles the inherited AppBase members
        /// before these.
        /// </summary>
        [XmlArray(Order = 0, IsNullable = true)]
        public string[] Versions { get; set; }
        [XmlElement(Order = 1)]
        public bool IsCritical { get; set; }
        [XmlElement(Order = 2)]
        public string Updateurl { get; set; }
    }

    [XmlType(Namespace = CysatorNews.Ns)]
    public class MarketingInfo
    {
        /// <summary>
        /// Each program id is read from an unqualified param element inside Programs, not from an
        /// element in the service namespace.
        /// </summary>
        [XmlArray(Order = 0, IsNullable = true)]
        [XmlArrayItem("param", Form = XmlSchemaForm.Unqualified)]
        public int[] Programs { get; set; }
        [XmlElement(Order = 1)]
        public int Id { get; set; }
        [XmlElement(Order = 2, DataType = "normalizedString")]
        public string Name { get; set; }
        [XmlElement(Order = 3, DataType = "normalizedString")]
        public string Description { get; set; }
        [XmlElement(Order = 4, DataType = "normalizedString")]
        public string Link { get; set; }
    }
}
