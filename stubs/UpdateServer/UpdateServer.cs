// Stand-in for the update web service (patch.asmx): an HttpListener on 127.0.0.1 that answers the
// SOAP 1.1 requests GetProgramInfo, GetNewestVersion, IsCriticalPatchAvailable,
// IsRecomendedPatchAvailable, GetUpdateInfo and GetMarketingInfo from catalogue.xml, and serves
// the update files named there at /files/NAME.
// Start: UpdateServer.exe PORT [catalogue.xml]; the service is then http://127.0.0.1:PORT/patch.asmx
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

public class UpdateServer : LoopbackServer
{
    private static readonly XNamespace Ns = "http://tempuri.org/";
    private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
    private readonly XElement catalogue;
    private readonly string filesDir;

    public UpdateServer(int port, string cataloguePath) : base(port)
    {
        catalogue = XElement.Load(cataloguePath);
        filesDir = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(cataloguePath)), "files");
        Address = "http://127.0.0.1:" + port + "/patch.asmx";
    }

    public string Address { get; private set; }

    protected override void Handle(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath;
        string baseUrl = "http://" + context.Request.Url.Authority + "/files/";
        if (context.Request.HttpMethod == "GET" && path.StartsWith("/files/"))
        {
            string file = Path.Combine(filesDir, Path.GetFileName(path));
            if (!File.Exists(file)) { context.Response.StatusCode = 404; return; }
            byte[] bytes = File.ReadAllBytes(file);
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            return;
        }
        // Only a POST to /patch.asmx is answered. A GET of the service address gets 404 here,
        // where an ASP.NET .asmx service returns its help page, or its WSDL for ?wsdl.
        if (context.Request.HttpMethod != "POST" || path != "/patch.asmx") { context.Response.StatusCode = 404; return; }
        XElement request = XDocument.Load(context.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
        // The operation is taken from the first element of the body, and the SOAPAction header is
        // ignored. An .asmx service routes by SOAPAction by default.
        string operation = request.Name.LocalName;
        Console.WriteLine(operation + " " + string.Join(" ", request.Elements().Select(e => e.Value)));
        var response = new XElement(Ns + operation + "Response");
        object result = Answer(operation, request, baseUrl);
        if (result != null) response.Add(new XElement(Ns + operation + "Result", result));
        var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", response));
        byte[] answer = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + envelope);
        context.Response.ContentType = "text/xml; charset=utf-8";
        context.Response.OutputStream.Write(answer, 0, answer.Length);
    }

    // The answer to one operation: the content of its Result element, or null for none.
    private object Answer(string operation, XElement request, string baseUrl)
    {
        string name = (string)request.Element(Ns + "name"), version = (string)request.Element(Ns + "version");
        XElement program = catalogue.Elements("program").FirstOrDefault(p => (string)p.Attribute("name") == name);
        var newer = program == null || version == null ? new XElement[0]
            : program.Elements("version").Where(v => VersionOf(v) > new Version(version)).OrderBy(VersionOf).ToArray();
        XElement newest = newer.LastOrDefault();
        Func<string, string> anyNewer = kind => newer.Any(v => (string)v.Attribute("kind") == kind) ? "true" : "false";
        switch (operation)
        {
            case "GetProgramInfo":
                return program == null ? null : new object[] {
                    new XElement(Ns + "UpdPeriod", (int)program.Attribute("updPeriod")),
                    new XElement(Ns + "Id", (int)program.Attribute("id")),
                    new XElement(Ns + "Name", name),
                    new XElement(Ns + "FullName", (string)program.Attribute("fullName")) };
            case "GetNewestVersion":
                return newest == null ? null : AppBase(newest, baseUrl);
            case "IsCriticalPatchAvailable":
                return anyNewer("critical");
            case "IsRecomendedPatchAvailable":
                return anyNewer("recommended");
            case "GetUpdateInfo":
                return newest == null ? null : AppBase(newest, baseUrl).Concat(new object[] {
                    new XElement(Ns + "Versions", newer.Select(v => new XElement(Ns + "string", (string)v.Attribute("name")))),
                    new XElement(Ns + "IsCritical", anyNewer("critical")),
                    new XElement(Ns + "Updateurl", baseUrl + (string)newest.Attribute("file")) }).ToArray();
            case "GetMarketingInfo":
                var ids = request.Element(Ns + "progid").Elements().Select(e => (int)e).ToList();
                int last = (int)request.Element(Ns + "last");
                // News newer than the last one the caller has seen, for any of its programs.
                return catalogue.Elements("marketing")
                    .Where(m => (int)m.Attribute("id") > last && m.Elements("program").Any(p => ids.Contains((int)p)))
                    .Select(m => new XElement(Ns + "MarketingInfo",
                        new XElement(Ns + "Programs", m.Elements("program").Select(p => new XElement("param", (int)p))),
                        new XElement(Ns + "Id", (int)m.Attribute("id")),
                        new XElement(Ns + "Name", (string)m.Attribute("name")),
                        new XElement(Ns + "Description", (string)m.Attribute("description")),
                        new XElement(Ns + "Link", (string)m.Attribute("link")))).ToArray();
            default:
                // An unknown operation throws here instead of coming back as a SOAP fault, which
                // is how an .asmx service answers one.
                throw new InvalidOperationException("Nieznana operacja " + operation);
        }
    }

    private static Version VersionOf(XElement version)
    {
        return new Version((string)version.Attribute("name"));
    }

    private static object[] AppBase(XElement version, string baseUrl)
    {
        return new object[] {
            new XElement(Ns + "Name", (string)version.Attribute("name")),
            new XElement(Ns + "Link", baseUrl + (string)version.Attribute("file")),
            new XElement(Ns + "Monit", (string)version.Attribute("monit")),
            new XElement(Ns + "Description", (string)version.Attribute("description")) };
    }

    public static void Main(string[] args)
    {
        string cataloguePath = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalogue.xml");
        var server = new UpdateServer(int.Parse(args[0]), cataloguePath);
        server.Start();
        Console.WriteLine("Listening on " + server.Address);
        Thread.Sleep(Timeout.Infinite);
    }
}
