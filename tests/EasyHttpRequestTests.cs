/*
 * Tests run EasyHttpRequest against the echo server, which the static constructor starts once on a
 * port picked when the class loads. Each test builds its own request and compares the echoed
 * method, URL, headers and body with what it set.
 */
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace EasyHTTP.Tests
{
    public class EasyHttpRequestTests
    {
        private static readonly int Port = FreePort();
        private static readonly string Address = "http://127.0.0.1:" + Port + "/path";

        static EasyHttpRequestTests()
        {
            EchoServer.Server.Start(Port);
        }

        /// <summary>
        /// Binding to port 0 lets the system pick an unused port; the probe is stopped so the echo
        /// server can bind it.
        /// </summary>
        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void BuildUriJoinsPartsOrGivesEmptyWhenOneIsRejected()
        {
            EasyHttpRequest request = new EasyHttpRequest();
            // The port 8080.9 is expected to appear as 8080, and the space in the path as %20.
            Assert.Equal("http://u:p@example.com:8080/a%20b", request.BuildUri("example.com", "/a b", 8080.9, "u", "p"));
            // 70000 is above the highest TCP port, 65535, so an empty string is expected.
            Assert.Equal("", request.BuildUri("example.com", "/x", 70000, "", ""));
            Assert.Equal("", request.BuildUri("", "/x", 80, "", ""));
        }

        [Fact]
        public void SendPostsQueryAndFormAndReturnsReply()
        {
            EasyHttpRequest request = new EasyHttpRequest();
            request.AddGetParametr("a", "1");
            request.AddGetParametr("b", "2");
            request.AddPostParametr("x", "1");
            request.AddPostParametr("y", "2");
            // Query pairs are expected after ? joined by &, form pairs as the body, with the
            // default agent and form content type.
            Assert.Equal("POST /path?a=1&b=2\nUser-Agent: EasyHttpRequest DLL Agent\n"
                + "Content-Type: application/x-www-form-urlencoded\n\nx=1&y=2", request.SendRequestAndGetResponse(Address));
        }

        [Fact]
        public void ClearedParametersAreNotSentAndSchemeIsAdded()
        {
            EasyHttpRequest request = new EasyHttpRequest();
            request.AddGetParametr("a", "1");
            request.AddPostParametr("x", "1");
            request.ClearGetParametrs();
            request.ClearPostParametrs();
            request.AddPostParametr("city", "Zürich");
            // The address has no scheme, yet the reply must still come from the echo server.
            string reply = request.SendRequestAndGetResponse("127.0.0.1:" + Port + "/path");
            Assert.StartsWith("POST /path\n", reply);
            // The test expects ü to come back as ?.
            Assert.EndsWith("\n\ncity=Z?rich", reply);
        }

        [Fact]
        public void SetHeadersAreSent()
        {
            EasyHttpRequest request = new EasyHttpRequest();
            request.SetUserAgent("Tester/1.0");
            request.SetContentType("text/plain");
            Assert.Contains("\nUser-Agent: Tester/1.0\nContent-Type: text/plain\n", request.SendRequestAndGetResponse(Address));
        }

        [Fact]
        public void FailuresGiveEmptyText()
        {
            EasyHttpRequest request = new EasyHttpRequest();
            Assert.Equal("", request.SendRequestAndGetResponse(""));
            // Nothing listens on a newly probed port, so the connection fails and empty text is
            // expected.
            Assert.Equal("", request.SendRequestAndGetResponse("http://127.0.0.1:" + FreePort() + "/path"));
        }
    }
}
