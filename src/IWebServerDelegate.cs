/*
 * Gives a WebServer its IP endpoint, with an overload that takes a new one, and the response
 * string for each request string.
 */
using System.Net;

namespace BelraFen
{
    public interface IWebServerDelegate
    {
        IPEndPoint webServerIPEndpoint(WebServer webServer);
        
        IPEndPoint webServerIPEndpoint(WebServer webServer, IPEndPoint newIPEndPoint);

        string webServerResponse(WebServer webServer, string request);
    }
}
