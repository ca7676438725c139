// Stand-in for the HttpServer library that src/WebServer.cs uses, which no registry serves: a small
// working HTTP/1.1 server on TcpListener with only the members WebServer.cs calls. Each request on a
// connection is answered with status 200, the headers added, Content-Length and the body; the
// connection stays open for the client's next request until either side closes it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace HttpServer
{
    public interface IHttpClientContext
    {
        Stream Stream { get; }
    }

    internal class HttpClientContext : IHttpClientContext
    {
        public Stream Stream { get; set; }
    }

    public class RequestEventArgs : EventArgs
    {
        public HttpRequest Request { get; set; }
    }

    public class HttpRequest
    {
        public string UriPath { get; set; }

        public IPEndPoint RemoteEndPoint { get; set; }

        public HttpResponse CreateResponse(IHttpClientContext context)
        {
            return new HttpResponse(context.Stream);
        }
    }

    public class HttpResponse
    {
        private readonly Stream stream;
        private readonly StringBuilder headers = new StringBuilder();
        private readonly MemoryStream body = new MemoryStream();

        public HttpResponse(Stream stream)
        {
            this.stream = stream;
        }

        public Stream Body
        {
            get { return body; }
        }

        public void AddHeader(string name, string value)
        {
            headers.Append(name).Append(": ").Append(value).Append("\r\n");
        }

        public void Send()
        {
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\n" + headers + "Content-Length: " + body.Length + "\r\n\r\n");
            stream.Write(head, 0, head.Length);
            body.WriteTo(stream);
            stream.Flush();
        }
    }

    public class HttpListener
    {
        private readonly TcpListener listener;
        private readonly List<TcpClient> connections = new List<TcpClient>();

        public event EventHandler<RequestEventArgs> RequestReceived;

        private HttpListener(IPAddress address, int port)
        {
            listener = new TcpListener(address, port);
        }

        /// <summary>
        /// Port 0 lets the system pick a free port; Port tells the one bound once started.
        /// </summary>
        public static HttpListener Create(IPAddress address, int port)
        {
            return new HttpListener(address, port);
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public void Start(int backlog)
        {
            listener.Start(backlog);
            new Thread(Accept) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops accepting and closes the open connections.
        /// </summary>
        public void Stop()
        {
            listener.Stop();
            lock (connections)
            {
                connections.ForEach(connection => connection.Close());
                connections.Clear();
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient connection = listener.AcceptTcpClient();
                    lock (connections) { connections.Add(connection); }
                    new Thread(() => Serve(connection)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { } // Stop() ends the wait for the next connection.
        }

        private void Serve(TcpClient connection)
        {
            try
            {
                var context = new HttpClientContext { Stream = connection.GetStream() };
                var reader = new StreamReader(context.Stream, Encoding.ASCII);
                string requestLine;
                while ((requestLine = reader.ReadLine()) != null)
                {
                    // The headers are read up to the empty line that ends them, and not used.
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    string target = requestLine.Split(' ')[1];
                    var request = new HttpRequest
                    {
                        UriPath = target.Split('?')[0],
                        RemoteEndPoint = (IPEndPoint)connection.Client.RemoteEndPoint
                    };
                    RequestReceived(context, new RequestEventArgs { Request = request });
                }
            }
            catch (Exception) { } // A broken request or connection ends only that connection.
            finally
            {
                lock (connections) { connections.Remove(connection); }
                connection.Close();
            }
        }
    }
}
