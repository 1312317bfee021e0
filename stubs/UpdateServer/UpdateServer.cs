// Stand-in for the maker's update server, which cannot be reached from here. An HTTP server (HttpListener) that
// answers, from a small versions file, the two requests WebUpdateCheck makes:
//   /version/version.php?api=1&productname=NAME&productversion=N.N.N  -> <productversion> with latest and, when the
//                                                                          version asked for is older, update
//   /versions.xml  -> one element per product with <group> (its latest version) and <updatetexturl>
//   /updates/NAME.txt  -> the product's update text
// Every other path gets 404. Requests reach it through .NET's default web proxy pointed at it, so the code's URLs stay.
// Start: mono UpdateServer.exe [versions.xml] [port]   (port 8080 by default)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace UpdateServer
{
    public class UpdateServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly XElement[] _products;

        public int Port { get; }

        public UpdateServer(string versionsFile, int port)
        {
            _products = XDocument.Load(versionsFile).Root.Elements("product").ToArray();
            Port = port;
            _listener.Prefixes.Add($"http://*:{port}/");
            _listener.Start();
            _listener.BeginGetContext(OnRequest, null);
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

        private string Answer(HttpListenerRequest request)
        {
            var path = request.Url.AbsolutePath;
            if (path.EndsWith("/version.php"))
            {
                var product = Find(request.QueryString["productname"]);
                var asked = request.QueryString["productversion"];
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
                var host = request.Url.GetLeftPart(UriPartial.Authority);
                return new XElement("versions", _products.Select(p => new XElement((string)p.Attribute("name"),
                    new XElement("group", (string)p.Attribute("latest")),
                    new XElement("updatetexturl", $"{host}/updates/{(string)p.Attribute("name")}.txt")))).ToString();
            }
            if (path.StartsWith("/updates/") && path.EndsWith(".txt"))
                return (string)Find(Path.GetFileNameWithoutExtension(path))?.Attribute("updatetext");
            return null;
        }

        private void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(result);
                _listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception)
            {
                return; // stopped
            }
            string body;
            try { body = Answer(context.Request); }
            catch (Exception) { body = null; } // a request it cannot read, such as a version that is no number: 404
            context.Response.StatusCode = body == null ? 404 : 200;
            var bytes = Encoding.UTF8.GetBytes(body ?? "Not found");
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            _listener.Close();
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
