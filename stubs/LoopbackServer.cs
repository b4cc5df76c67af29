// Shared by the stand-ins: an HttpListener on 127.0.0.1 that hands each request to Handle on a
// background thread, then closes the response.
using System;
using System.Net;
using System.Threading;

public abstract class LoopbackServer
{
    private readonly HttpListener listener = new HttpListener();

    protected LoopbackServer(int port)
    {
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    public void Start()
    {
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Close();
    }

    private void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (HttpListenerException) { return; }
            catch (ObjectDisposedException) { return; }
            try { Handle(context); }
            catch (Exception e) { Console.Error.WriteLine(e); try { context.Response.StatusCode = 500; } catch (InvalidOperationException) { } }
            context.Response.Close();
        }
    }

    protected abstract void Handle(HttpListenerContext context);
}
