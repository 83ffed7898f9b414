// Part of the server stand-ins: a plain HTTP server on the loopback address, on a free port, that
// hands each request to its subclass on a background thread.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public abstract class LoopbackServer : IDisposable
{
    private readonly HttpListener listener = new HttpListener();

    /// <summary>"address:port" of the server, as Host.HostMap and GAME_HOST_MAP take it.</summary>
    public string Address { get; private set; }

    protected LoopbackServer()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Address = IPAddress.Loopback + ":" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener.Prefixes.Add("http://" + Address + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Dispose()
    {
        listener.Close();
    }

    /// <summary>Writes the answer to one request.</summary>
    protected abstract void Respond(HttpListenerRequest p_request, HttpListenerResponse p_response);

    private void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            using (HttpListenerResponse response = context.Response)
            {
                response.KeepAlive = false;
                Respond(context.Request, response);
            }
        }
    }
}
