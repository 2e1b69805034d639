// Stands in for the app's backend: an HTTP server on 127.0.0.1 that answers from JSON state in a data folder the
// app's `?method=` calls (version check, licence, modules, statistics, cloud resources, library and grades, friends,
// messages; the licence and module keys are refused), the data sync at api/sync (the catalogue when the client's
// hash differs) and GETs of files under images/ and files/. `Server <port> <dataDir>` (port 0 = a free one), or
// in-process through Backend.BackendServer.Start/Stop.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace Backend
{
    static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: Server <port> <dataDir>");
                return 2;
            }
            string url = BackendServer.Start(args[1], int.Parse(args[0]));
            Console.WriteLine("listening on " + url);
            var done = new ManualResetEventSlim();
            Action<PosixSignalContext> stop = ctx => { ctx.Cancel = true; done.Set(); };
            using (PosixSignalRegistration.Create(PosixSignal.SIGINT, stop))
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, stop))
            {
                done.Wait();
            }
            BackendServer.Stop();
            return 0;
        }
    }

    /// <summary>The server, one request at a time on its own thread.</summary>
    public static class BackendServer
    {
        static HttpListener listener;
        static Thread loop;
        static Store store;

        /// <summary>Starts serving dataDir (seeded on first use) and returns the base URL "http://127.0.0.1:port/".</summary>
        public static string Start(string dataDir, int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            store = new Store(dataDir);
            string url = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            var l = listener;
            loop = new Thread(() => Serve(l)) { IsBackground = true, Name = "Backend" };
            loop.Start();
            return url;
        }

        public static void Stop()
        {
            if (listener == null) return;
            listener.Stop();
            loop.Join(5000);
            listener.Close();
            listener = null;
        }

        static void Serve(HttpListener l)
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); }
                catch (Exception) { return; }
                try { Handle(ctx); }
                catch (Exception e)
                {
                    try { Send(ctx, 500, Handlers.Reply(500, e.Message, null)); } catch (Exception) { }
                }
            }
        }

        static void Handle(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            string method = req.QueryString["method"];
            string path = req.Url.AbsolutePath;
            if (method != null)
            {
                Func<Store, Form, string> h;
                if (!Handlers.Methods.TryGetValue(method, out h))
                {
                    Send(ctx, 404, Handlers.Reply(404, "Nieznana metoda: " + method, null));
                    return;
                }
                string answer;
                try { answer = h(store, Form.Read(req)); }
                catch (NotFound e)
                {
                    Send(ctx, 404, Handlers.Reply(404, e.Message, null));
                    return;
                }
                store.Save();
                Send(ctx, 200, answer);
            }
            else if (path.EndsWith(Store.SyncPath))
                Send(ctx, 200, Handlers.Sync(store, Form.Read(req)));
            else
            {
                string file = store.FindFile(path);
                if (file == null)
                {
                    Send(ctx, 404, Handlers.Reply(404, "Brak pliku: " + path, null));
                    return;
                }
                byte[] bytes = File.ReadAllBytes(file);
                ctx.Response.ContentType = file.EndsWith(".png") ? "image/png" : file.EndsWith(".jpg") ? "image/jpeg" : "application/octet-stream";
                Write(ctx, 200, bytes);
            }
        }

        static void Send(HttpListenerContext ctx, int status, string json)
        {
            ctx.Response.ContentType = "application/json; charset=utf-8";
            Write(ctx, status, Encoding.UTF8.GetBytes(json));
        }

        static void Write(HttpListenerContext ctx, int status, byte[] bytes)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.OutputStream.Close();
        }
    }

    /// <summary>A missing user, resource or message: answered with HTTP 404 and the reason.</summary>
    public class NotFound : Exception
    {
        public NotFound(string message) : base(message) { }
    }
}
