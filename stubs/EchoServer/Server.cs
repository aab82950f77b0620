// Stand-in web server for the example and the tests: it plays the far end of a request, listens on
// 127.0.0.1 only and answers every request with status 200 and a plain-text echo of what it received.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace EchoServer
{
    public static class Server
    {
        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]));
            Console.WriteLine("Listening on http://127.0.0.1:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(int port)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try { Answer(listener.GetContext()); }
                    catch { }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream))
                body = reader.ReadToEnd();

            byte[] reply = Encoding.UTF8.GetBytes(request.HttpMethod + " " + request.RawUrl
                + "\nUser-Agent: " + request.UserAgent + "\nContent-Type: " + request.ContentType + "\n\n" + body);
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.Close();
        }
    }
}
