// Stand-in for the radar image server radar-images.example: a static file server for proxied requests.
// "GET http://host/path" is answered from <folder>/host/path, 404 when missing. The app reaches it through
// HTTP_PROXY=<Url>, its own URLs unchanged.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace DeviceStandIn
{
    public sealed class RadarServer : IDisposable
    {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly string _folder;

        public RadarServer(string folder)
        {
            _folder = Path.GetFullPath(folder);
            _listener.Start();
            _ = acceptAsync();
        }

        public string Url => "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port;

        public void Dispose() => _listener.Stop();

        private async Task acceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                {
                    return;
                }
                _ = Task.Run(() => serve(client));
            }
        }

        private void serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                var request = (reader.ReadLine() ?? "").Split(' ');
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                string path = null;
                if (request.Length == 3 && request[0] == "GET" && Uri.TryCreate(request[1], UriKind.Absolute, out var uri))
                {
                    path = Path.GetFullPath(Path.Combine(_folder, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/')));
                }
                var found = path != null && path.StartsWith(_folder + Path.DirectorySeparatorChar) && File.Exists(path);
                var body = found ? File.ReadAllBytes(path) : Encoding.ASCII.GetBytes("Not Found");
                var head = Encoding.ASCII.GetBytes($"HTTP/1.1 {(found ? "200 OK" : "404 Not Found")}\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(body, 0, body.Length);
            }
        }
    }
}
