// Stand-in for the maker's update server, which cannot be reached from here. An HTTP and HTTPS server (TcpListener)
// that answers, from a small versions file, the requests WebUpdateCheck makes:
//   /version/version.php?api=1&productname=NAME&productversion=N.N.N  -> <productversion> with latest and, when the
//                                                                          version asked for is older, update
//   /versions.xml  -> one element per product with <group> (its latest version) and <updatetexturl>
//   /updates/NAME.txt  -> the product's update text
// Every other path gets 404. Requests reach it through .NET's default web proxy pointed at it, so the code's URLs stay:
// a plain request comes with its whole URL, and an https one opens a tunnel (CONNECT) in which the stand-in answers
// with update-server.pfx, a made-up certificate for the update host made for this stand-in (update-server.crt holds
// its public part). A client must trust that certificate to get an answer.
// Start: mono UpdateServer.exe [versions.xml] [port]   (port 8080 by default)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Linq;

namespace UpdateServer
{
    public class UpdateServer : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly XElement[] _products;

        public int Port { get; }

        /// <summary>The certificate the stand-in shows to https requests.</summary>
        public X509Certificate2 Certificate { get; }

        public UpdateServer(string versionsFile, int port)
        {
            _products = XDocument.Load(versionsFile).Root.Elements("product").ToArray();
            Certificate = new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "update-server.pfx"), "");
            Port = port;
            _listener = new TcpListener(IPAddress.Any, port);
            _listener.Start();
            _listener.BeginAcceptTcpClient(OnConnect, null);
        }

        /// <summary>The proxy setting that sends this process's web requests to the stand-in.</summary>
        public IWebProxy Proxy => new WebProxy($"http://127.0.0.1:{Port}/");

        private XElement Find(string name) =>
            _products.FirstOrDefault(p => string.Equals((string)p.Attribute("name"), name, StringComparison.OrdinalIgnoreCase));

        private static int CompareVersions(string a, string b)
        {
            var va = a.Split('.').Select(int.Parse).ToArray();
            var vb = b.Split('.').Select(int.Parse).ToArray();
            for (int i = 0; i < Math.Min(va.Length, vb.Length); i++)
                if (va[i] != vb[i])
                    return va[i].CompareTo(vb[i]);
            return 0;
        }

        private string Answer(Uri url)
        {
            var path = url.AbsolutePath;
            var query = url.Query.TrimStart('?').Split('&').Select(p => p.Split(new[] { '=' }, 2)).Where(p => p.Length == 2)
                .ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1]), StringComparer.OrdinalIgnoreCase);
            if (path.EndsWith("/version.php"))
            {
                query.TryGetValue("productname", out var name);
                query.TryGetValue("productversion", out var asked);
                var product = Find(name);
                if (product == null || asked == null)
                    return null;
                XElement Version(string tag) => new XElement(tag,
                    new XElement("version", (string)product.Attribute("latest")),
                    new XElement("description", (string)product.Attribute("description")));
                return new XElement("productversion",
                    new XElement("apiversion", 1),
                    new XElement("name", (string)product.Attribute("name")),
                    new XElement("history", (string)product.Attribute("history")),
                    new XElement("download", (string)product.Attribute("download")),
                    Version("latest"),
                    CompareVersions(asked, (string)product.Attribute("latest")) < 0 ? Version("update") : null).ToString();
            }
            if (path == "/versions.xml")
            {
                var host = url.GetLeftPart(UriPartial.Authority);
                return new XElement("versions", _products.Select(p => new XElement((string)p.Attribute("name"),
                    new XElement("group", (string)p.Attribute("latest")),
                    new XElement("updatetexturl", $"{host}/updates/{(string)p.Attribute("name")}.txt")))).ToString();
            }
            if (path.StartsWith("/updates/") && path.EndsWith(".txt"))
                return (string)Find(Path.GetFileNameWithoutExtension(path))?.Attribute("updatetext");
            return null;
        }

        /// <summary>Reads one line of ASCII text byte by byte, so nothing after it is taken from the stream.</summary>
        private static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) != -1 && b != '\n')
                if (b != '\r')
                    line.Append((char)b);
            return line.ToString();
        }

        /// <summary>Reads a request line and its headers: the method, the target and the Host header.</summary>
        private static string[] ReadRequest(Stream stream)
        {
            var request = ReadLine(stream).Split(' ');
            string host = null, header;
            while ((header = ReadLine(stream)).Length > 0)
                if (header.StartsWith("Host:", StringComparison.OrdinalIgnoreCase))
                    host = header.Substring(5).Trim();
            return new[] { request[0], request.Length > 1 ? request[1] : "/", host };
        }

        private static void Write(Stream stream, string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        private void OnConnect(IAsyncResult result)
        {
            TcpClient client;
            try
            {
                client = _listener.EndAcceptTcpClient(result);
                _listener.BeginAcceptTcpClient(OnConnect, null);
            }
            catch (Exception)
            {
                return; // stopped
            }
            using (client)
            {
                try
                {
                    Stream stream = client.GetStream();
                    var request = ReadRequest(stream);
                    var scheme = "http";
                    if (request[0] == "CONNECT")
                    {
                        Write(stream, "HTTP/1.1 200 Connection established\r\n\r\n");
                        var tls = new SslStream(stream);
                        tls.AuthenticateAsServer(Certificate);
                        stream = tls;
                        request = ReadRequest(stream);
                        scheme = "https";
                    }
                    string body;
                    try { body = Answer(request[1].StartsWith("/") ? new Uri($"{scheme}://{request[2]}{request[1]}") : new Uri(request[1])); }
                    catch (Exception) { body = null; } // a request it cannot read, such as a version that is no number: 404
                    var bytes = Encoding.UTF8.GetBytes(body ?? "Not found");
                    Write(stream, $"HTTP/1.1 {(body == null ? "404 Not Found" : "200 OK")}\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: {bytes.Length}\r\nConnection: close\r\n\r\n");
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Flush();
                    stream.Close();
                }
                catch (Exception)
                {
                    // the client went away, or refused the certificate
                }
            }
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        public static void Main(string[] args)
        {
            var file = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "versions.xml");
            var port = args.Length > 1 ? int.Parse(args[1]) : 8080;
            using (new UpdateServer(file, port))
            {
                Console.WriteLine($"Update server stand-in on port {port}, reading {file}. Press Enter to stop.");
                Console.ReadLine();
            }
        }
    }
}
