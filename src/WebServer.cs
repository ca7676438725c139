/*
 * Serves HTTP requests on a system-chosen port, asking a delegate for each response body and
 * reporting the bound endpoint to it. Each answered request records its remote address and port
 * with a timestamp, and NumberOfClients counts those seen in the last five seconds, dropping older
 * entries. Start must run before requests arrive; Stop and the finalizer stop the listener.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using HttpServer;
using HttpListener = HttpServer.HttpListener;

namespace BelraFen
{
    public class WebServer
    {

        /// <summary>
        /// Must be assigned before Start, since both Start and every request call it directly.
        /// </summary>
        public IWebServerDelegate askFor;

        private Dictionary<string, DateTime> clients = new Dictionary<string, DateTime>();
        
        private bool isRunning = false;

        public int NumberOfClients()
        {
            // eliminate clients that are too old
            lock(this)
            {
                Dictionary<string, DateTime> clients_fresh = new Dictionary<string, DateTime>();
                foreach(KeyValuePair<string, DateTime> client in this.clients)
                {
                    // For example, a client last seen 4.9 seconds ago is kept, while one seen 5.0
                    // seconds ago is dropped.
                    if ((DateTime.Now - client.Value).TotalSeconds < 5)
                    {
                        clients_fresh.Add(client.Key, client.Value);
                    }
                }

                this.clients = clients_fresh;
            }

            return clients.Count;
        }

        private void OnRequest(object source, RequestEventArgs args)
        {
            var context = (IHttpClientContext)source;
            var request = args.Request;
            var response = request.CreateResponse(context);

            response.AddHeader("Pragma", "no-cache");
            response.AddHeader("Cache-Control", "no-cache, must-revalidate");
            response.AddHeader("Expires", "Mon, 12 Jul 2010 03:00:00 GMT");

            string path = request.UriPath;
            String toSend = this.askFor.webServerResponse(this, path);

            var responseBytes = Encoding.UTF8.GetBytes(toSend);
            response.Body.Write(responseBytes, 0, responseBytes.Length);
            response.Send();

            lock (this)
            {
                // The key combines address and port, so one host on two ports counts as two
                // clients, and repeat requests just refresh the timestamp.
                String id = string.Format("{0}:{1}", request.RemoteEndPoint.Address, request.RemoteEndPoint.Port);
                this.clients[id] = DateTime.Now;
            }
        }

        private HttpListener _listener;

        public bool Start()
        {
            if (isRunning == false)
            {
                try
                {
                    // Port 0 lets the operating system pick a free port, which is then passed to
                    // the delegate.
                    _listener = HttpListener.Create(IPAddress.Any, 0);
                    _listener.RequestReceived += OnRequest;
                    _listener.Start(20);

                    this.askFor.webServerIPEndpoint(this, new IPEndPoint(IPAddress.Any, _listener.Port));

                    // Reached only if every step above succeeded; an exception leaves the flag
                    // false, so Start returns false and can be called again.
                    isRunning = true;
                }
                catch (Exception e)
                {
                    SimpleLogger.LogMessage(e.ToString());
                }
            }

            return isRunning;
        }

        public void Stop()
        {
            if (isRunning && null != _listener)
            {
                // Cleared before stopping, so the server counts as stopped even if Stop throws.
                isRunning = false;
                try
                {
                    _listener.Stop();
                }
                catch (Exception e)
                {
                    SimpleLogger.LogMessage(e.ToString());
                }
            }
        }
        
        ~WebServer()
        {
            Stop();
        }
    }
}
