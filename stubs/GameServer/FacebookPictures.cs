// Stand-in for Facebook's profile picture hosts (the Graph API's "<id>/picture" and the CDN of the
// default photo): a plain HTTP server on the loopback address (a free port) that answers every request
// with the same blank image, a 1x1 white PNG.
using System;
using System.Net;

public sealed class FacebookPictures : LoopbackServer
{
    private static readonly byte[] blank = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

    public static FacebookPictures Start()
    {
        return new FacebookPictures();
    }

    protected override void Respond(HttpListenerRequest p_request, HttpListenerResponse p_response)
    {
        p_response.ContentType = "image/png";
        p_response.OutputStream.Write(blank, 0, blank.Length);
    }
}
