// Stands in for the app's content server (ApiConst.BaseURL): serves data.json's categories, products, details,
// news and exhibitions, image and PDF bytes, and records pushed tokens, on http://127.0.0.1:PORT/.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace Stubs.Server
{
    /// <summary>
    /// Paths: GET categories, products?categoryId=, product?id=, news?limit= (0: all), newsdetail?id=,
    /// exhibitions, images/*, files/*; POST token. An unknown id or path answers 404.
    /// </summary>
    public sealed class ContentServer : IDisposable
    {
        static readonly byte[] PngBytes = MakePng();

        readonly HttpListener listener = new HttpListener();
        readonly List<string> tokens = new List<string>();
        readonly Dictionary<string, int> fileSizes = new Dictionary<string, int>();
        readonly JsonNode data;

        public int Port { get; }
        public string BaseUrl => $"http://127.0.0.1:{Port}/";
        /// <summary>Every answer is a 500 while set.</summary>
        public bool Failing { get; set; }
        public IReadOnlyList<string> Tokens { get { lock (tokens) return tokens.ToArray(); } }

        ContentServer(int port, string dataFile)
        {
            Port = port;
            var text = File.ReadAllText(dataFile).Replace("{base}", BaseUrl);
            data = JsonNode.Parse(text, null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
            foreach (var file in data["products"].AsArray().SelectMany(p => p["detail"]["files"].AsArray()))
                fileSizes[new Uri((string)file["url"]).AbsolutePath] = int.Parse((string)file["size"]);
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            Task.Run(Listen);
        }

        /// <summary>Port 0 takes a free loopback port; dataFile defaults to the data.json beside this assembly.</summary>
        public static ContentServer Start(int port = 0, string dataFile = null)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            return new ContentServer(port, dataFile ?? Path.Combine(Path.GetDirectoryName(typeof(ContentServer).Assembly.Location), "data.json"));
        }

        public void Stop()
        {
            if (listener.IsListening)
                listener.Stop();
            listener.Close();
        }

        public void Dispose() => Stop();

        async Task Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            try
            {
                var (status, type, body) = Failing ? (500, "text/plain", Encoding.UTF8.GetBytes("failing")) : Route(context.Request);
                context.Response.StatusCode = status;
                context.Response.ContentType = type;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away (a cancelled download).
                try { context.Response.Abort(); } catch (Exception) { }
            }
        }

        (int, string, byte[]) Route(HttpListenerRequest request)
        {
            var path = request.Url.AbsolutePath;
            var query = request.QueryString;
            if (request.HttpMethod == "POST")
                return path == "/token" ? Token(request) : Json(null);
            if (path.StartsWith("/images/"))
                return (200, "image/png", PngBytes);
            if (path.StartsWith("/files/"))
                return (200, "application/pdf", MakePdf(Path.GetFileNameWithoutExtension(path), fileSizes.GetValueOrDefault(path)));

            switch (path)
            {
                case "/categories":
                    return Json(data["categories"]);
                case "/products":
                    var categoryId = Number(query["categoryId"]);
                    return Json(new JsonArray(Items("products").Where(p => (int)p["categoryId"] == categoryId).Select(p => Without(p, "detail")).ToArray()));
                case "/product":
                    var product = Find("products", Number(query["id"]));
                    if (product == null)
                        return Json(null);
                    var detail = product["detail"].DeepClone();
                    detail["id"] = (int)product["id"];
                    detail["title"] = (string)product["title"];
                    return Json(detail);
                case "/news":
                    var limit = Number(query["limit"]);
                    return Json(new JsonArray(Items("news").Take(limit > 0 ? limit : int.MaxValue).Select(n => Without(n, "text")).ToArray()));
                case "/newsdetail":
                    return Json(Find("news", Number(query["id"])));
                case "/exhibitions":
                    return Json(data["exhibitions"]);
            }
            return Json(null);
        }

        (int, string, byte[]) Token(HttpListenerRequest request)
        {
            string token;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                token = (string)JsonNode.Parse(reader.ReadToEnd())?["token"]?["token"];
            if (string.IsNullOrEmpty(token))
                return (400, "application/json", Encoding.UTF8.GetBytes("{\"status\":0,\"message\":\"No token\"}"));

            lock (tokens)
                tokens.Add(token);
            Console.WriteLine("token pushed: " + token);
            return (200, "application/json", Encoding.UTF8.GetBytes("{\"status\":1,\"message\":\"Token saved\"}"));
        }

        IEnumerable<JsonNode> Items(string list) => data[list].AsArray();

        JsonNode Find(string list, int id) => Items(list).FirstOrDefault(i => (int)i["id"] == id);

        static JsonNode Without(JsonNode item, string name)
        {
            var copy = item.DeepClone().AsObject();
            copy.Remove(name);
            return copy;
        }

        static int Number(string text) => int.TryParse(text, out var number) ? number : -1;

        /// <summary>A null node is an unknown id or path: 404.</summary>
        static (int, string, byte[]) Json(JsonNode node)
        {
            return node == null
                ? (404, "text/plain", Encoding.UTF8.GetBytes("not found"))
                : (200, "application/json", Encoding.UTF8.GetBytes(node.ToJsonString()));
        }

        /// <summary>A one-page PDF showing the title, padded in a header comment to the size given (when larger).</summary>
        static byte[] MakePdf(string title, int size)
        {
            var pdf = BuildPdf(title, 0);
            var padding = size - pdf.Length;
            for (int i = 0; i < 3 && padding > 0 && pdf.Length != size; i++)
            {
                pdf = BuildPdf(title, padding);
                padding -= pdf.Length - size;
            }
            return pdf;
        }

        static byte[] BuildPdf(string title, int padding)
        {
            var content = $"BT /F1 24 Tf 72 760 Td ({title.Replace("(", "").Replace(")", "")}) Tj ET";
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                $"<< /Length {content.Length} >>\nstream\n{content}\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            pdf.Append(Enumerable.Range(0, padding).Select(k => k % 64 == 0 ? '%' : k % 64 == 63 ? '\n' : ' ').ToArray()).Append('\n');
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            offsets.ForEach(o => pdf.Append($"{o:D10} 00000 n \n"));
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        /// <summary>A 1x1 grey PNG.</summary>
        static byte[] MakePng()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 2, 0, 0, 0 });
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
                zlib.Write(new byte[] { 0, 200, 200, 200 });
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] content)
        {
            var bytes = Encoding.ASCII.GetBytes(type).Concat(content).ToArray();
            png.Write(BigEndian(content.Length));
            png.Write(bytes);
            uint crc = 0xFFFFFFFF;
            foreach (var b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            png.Write(BigEndian((int)~crc));
        }

        static byte[] BigEndian(int value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
    }

    public static class Program
    {
        /// <summary>dotnet run --project stubs/server -- [port, default 5080]</summary>
        public static void Main(string[] args)
        {
            using (var server = ContentServer.Start(args.Length > 0 ? int.Parse(args[0]) : 5080))
            {
                Console.WriteLine($"Content server stand-in on {server.BaseUrl} (Ctrl+C stops it)");
                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.Wait();
            }
        }
    }
}
