// Stand-in for the Application Insights ingestion service. It listens on 127.0.0.1, takes the
// SDK's POSTs to /v2/track, un-gzips them and hands on (and prints) each telemetry item, one JSON
// line per item. Start: AppInsightsReceiver.exe PORT
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading;

public class AppInsightsReceiver : LoopbackServer
{
    public event Action<string> ItemReceived;

    public AppInsightsReceiver(int port) : base(port)
    {
    }

    protected override void Handle(HttpListenerContext context)
    {
        int count = 0;
        if (context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath.TrimEnd('/') == "/v2/track")
        {
            Stream body = context.Request.InputStream;
            if (context.Request.Headers["Content-Encoding"] == "gzip")
                body = new GZipStream(body, CompressionMode.Decompress);
            using (var reader = new StreamReader(body, Encoding.UTF8))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0) continue;
                    count++;
                    if (ItemReceived != null) ItemReceived(line);
                }
            }
        }
        else
        {
            context.Response.StatusCode = 404;
        }
        // Every non-empty line is reported as accepted with no errors. The real ingestion endpoint
        // rejects items with a bad instrumentation key or invalid content, and this stub checks
        // neither.
        byte[] answer = Encoding.UTF8.GetBytes("{\"itemsReceived\":" + count + ",\"itemsAccepted\":" + count + ",\"errors\":[]}");
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(answer, 0, answer.Length);
    }

    public static void Main(string[] args)
    {
        var receiver = new AppInsightsReceiver(int.Parse(args[0]));
        receiver.ItemReceived += Console.WriteLine;
        receiver.Start();
        Console.WriteLine("Listening on http://127.0.0.1:{0}/v2/track", args[0]);
        Thread.Sleep(Timeout.Infinite);
    }
}
