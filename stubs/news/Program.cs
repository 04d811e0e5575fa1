// A small replacement for the news host that the game names (CAFetchNews), which cannot be had:
// it serves a folder over HTTP on 127.0.0.1. The game reaches it through the standard http_proxy
// setting, so a request comes either as a path or as the whole URL of the named host; either way
// the path picks the file.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace News
{
    public static class Program
    {
        /// <summary>news [PORT] [FOLDER]: serves FOLDER (default www beside the program) on 127.0.0.1:PORT (default 8080).</summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            string root = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "www"));
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("serving " + root + " on " + listener.LocalEndpoint);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client, root)) { IsBackground = true }.Start();
            }
        }

        private static void Serve(TcpClient client, string root)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                string request = reader.ReadLine();
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                string[] parts = (request ?? string.Empty).Split(' ');
                if (parts.Length < 2 || parts[0] != "GET")
                {
                    Reply(stream, "400 Bad Request", new byte[0]);
                    return;
                }
                string path = parts[1].StartsWith("http://") ? new Uri(parts[1]).AbsolutePath : parts[1];
                string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(path).TrimStart('/')));
                if (!file.StartsWith(root + Path.DirectorySeparatorChar) || !File.Exists(file))
                {
                    Console.WriteLine("404 " + path);
                    Reply(stream, "404 Not Found", new byte[0]);
                    return;
                }
                Console.WriteLine("200 " + path);
                Reply(stream, "200 OK", File.ReadAllBytes(file));
            }
        }

        private static void Reply(Stream stream, string status, byte[] body)
        {
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(body, 0, body.Length);
        }
    }
}
