// Sends one request through EasyHttpRequest and prints the reply.
// Arguments: host port path [name=value ...]; a pair written ?name=value goes into the query.
using System;
using EasyHTTP;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            EasyHttpRequest request = new EasyHttpRequest();
            for (int i = 3; i < args.Length; i++)
            {
                string[] pair = args[i].TrimStart('?').Split('=', 2);
                string value = pair.Length > 1 ? pair[1] : "";
                if (args[i].StartsWith("?")) request.AddGetParametr(pair[0], value);
                else request.AddPostParametr(pair[0], value);
            }

            string uri = request.BuildUri(args[0], args[2], double.Parse(args[1]), "", "");
            string reply = request.SendRequestAndGetResponse(uri);
            if (reply == "")
            {
                Console.Error.WriteLine("No reply came from " + uri);
                return 1;
            }
            Console.WriteLine(reply);
            return 0;
        }
    }
}
