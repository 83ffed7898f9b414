// Stand-in for Facebook's profile picture hosts (the Graph API's "<id>/picture" and the CDN of the
// default photo): a plain HTTP server on the loopback address (a free port) that answers every request
// with the same blank image, a 1x1 white PNG.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public sealed class FacebookPictures : IDisposable
{
    private static readonly byte[] blank = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");
    private readonly HttpListener listener = new HttpListener();

    /// <summary>"address:port" of the server, as Host.HostMap and GAME_HOST_MAP take it.</summary>
    public string Address { get; private set; }

    private FacebookPictures()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Address = IPAddress.Loopback + ":" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener.Prefixes.Add("http://" + Address + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public static FacebookPictures Start()
    {
        return new FacebookPictures();
    }

    public void Dispose()
    {
        listener.Close();
    }

    private void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            using (HttpListenerResponse response = context.Response)
            {
                response.ContentType = "image/png";
                response.KeepAlive = false;
                response.OutputStream.Write(blank, 0, blank.Length);
            }
        }
    }
}
