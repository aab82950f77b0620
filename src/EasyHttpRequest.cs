/*
 * Sends one POST request built from the collected query and form parameters, and returns the
 * response body as a string. Callers add name=value pairs, may set the agent and content type,
 * then call SendRequestAndGetResponse, which reads both lists and both settings from the instance
 * fields. The lists keep their entries across sends until cleared. Methods report success as 1 and
 * failure as -1 or an empty string rather than throwing.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Collections.Generic;

namespace EasyHTTP
{
    public class EasyHttpRequest
    {
        private WebRequest Request;
        private WebResponse Response;

        /// <summary>
        /// Each entry is a ready-made name=value string, kept in insertion order and joined as is
        /// when the request is sent.
        /// </summary>
        private List<string> GetParametrs;
        private List<string> PostParametrs;

        private string Agent = "EasyHttpRequest DLL Agent";
        private string ContentType = "application/x-www-form-urlencoded";

        public EasyHttpRequest()
        {
            GetParametrs = new List<string>();
            PostParametrs = new List<string>();
        }

        /// <summary>
        /// Returns -1 only if the list is null, which the constructor prevents; name and value are
        /// concatenated as given.
        /// </summary>
        public double AddGetParametr(string name, string value)
        {
            if (GetParametrs != null)
            {
                GetParametrs.Add(name + '=' + value);
                return 1;
            }
            else return -1;
        }
        public double AddPostParametr(string name, string value)
        {
            if (PostParametrs != null)
            {
                PostParametrs.Add(name + '=' + value);
                return 1;
            }
            else return -1;
        }

        public double ClearGetParametrs()
        {
            if (GetParametrs != null)
            {
                GetParametrs.Clear();
                return 1;
            }
            else return -1;
        }
        public double ClearPostParametrs()
        {
            if (PostParametrs != null)
            {
                PostParametrs.Clear();
                return 1;
            }
            else return -1;
        }

        public double SetUserAgent(string userAgent)
        {
            Agent = userAgent;
            return 1;
        }
        public double SetContentType(string contentType)
        {
            ContentType = contentType;
            return 1;
        }

        /// <summary>
        /// Any value UriBuilder rejects, such as an out-of-range port after the cast truncates it
        /// (8080.9 becomes 8080), makes this return an empty string.
        /// </summary>
        public string BuildUri(string hostName, string path, double port, string userName, string password)
        {
            UriBuilder builder = new UriBuilder();
            try
            {
                builder.Host = hostName;
                builder.Path = path;
                builder.Port = (int)port;
                builder.UserName = userName;
                builder.Password = password;
                return builder.Uri.AbsoluteUri;
            }
            catch { return ""; }
        }

        public string SendRequestAndGetResponse(string uri)
        {
            if (GetParametrs == null) return "";
            if (PostParametrs == null) return "";

            // Starting with "?" lets one trim cover both cases: a=1 and b=2 build "?a=1&b=2&",
            // trimmed to "?a=1&b=2"; with no parameters the trim removes the "?" itself, leaving
            // no query.
            string getParams = "?";
            foreach (string parametr in GetParametrs)
                getParams += parametr + '&';
            if (getParams.Length > 0) getParams = getParams.Remove(getParams.Length - 1);

            string postParams = "";
            foreach (string parametr in PostParametrs)
                postParams += parametr + '&';
            // The same trailing-ampersand trim; an empty list gives a zero-length body.
            if (postParams.Length > 0) postParams = postParams.Remove(postParams.Length - 1);

            // ASCII encoding turns any non-ASCII character into "?".
            Byte[] byteArray = Encoding.ASCII.GetBytes(postParams);

            try
            {
                try
                {
                    Request = WebRequest.Create(uri + getParams);
                }
                catch
                {
                    if (uri.StartsWith("http://") == false && uri.StartsWith("https://") == false)
                        uri = uri.Insert(0, "http://");
                }
                
                try
                {
                    Request = WebRequest.Create(uri + getParams);
                }
                catch { return ""; }

                // The method is always POST, so the GET parameters travel only in the query
                // string; the HttpWebRequest cast throws for other schemes, and the outer catch
                // returns empty.
                Request.Credentials = CredentialCache.DefaultCredentials;
                Request.ContentType = ContentType;
                ((HttpWebRequest)Request).UserAgent = Agent;
                Request.Method = "POST";
                Request.ContentLength = byteArray.Length;

                using (Stream dataStream = Request.GetRequestStream())
                {
                    dataStream.Write(byteArray, 0, byteArray.Length);
                    dataStream.Close();
                }

                // GetResponse throws on error status codes, which also returns an empty string.
                Response = Request.GetResponse();
            }
            catch { return ""; }

            try
            {
                using (StreamReader reader = new StreamReader(Response.GetResponseStream()))
                {
                    string responseFromServer = reader.ReadToEnd();
                    reader.Close();

                    return responseFromServer;
                }
            }
            catch { return ""; }
        }
    }
}
