/*
 * Runs the example site's pages and the test pages through ASP.NET inside the test process.
 * Instance builds a temporary site once and creates an application domain for it; Process sends
 * one request into that domain through a SimpleWorkerRequest subclass that supplies a form body
 * and records the status and headers. Browser keeps the last response and posts its hidden fields
 * back, so view state makes a real round trip.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;

namespace SmartGrid.Tests
{
    /// <summary>
    /// Serves the example site and the test pages through ASP.NET's own host, in process.
    /// </summary>
    public class GridHost : MarshalByRefObject
    {
        static GridHost host;

        public static GridHost Instance
        {
            get
            {
                // Test classes run in parallel; one host, so view state posted back is validated by the host that wrote it.
                lock (typeof(GridHost))
                if (host == null)
                {
                    // Four levels up from the test output directory is taken as the repository
                    // root holding examples/web and tests/pages.
                    string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
                    string site = Path.Combine(Path.GetTempPath(), "smartgrid-site-" + Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(Path.Combine(site, "bin"));
                    foreach (string f in Directory.GetFiles(Path.Combine(root, "examples/web")))
                        File.Copy(f, Path.Combine(site, Path.GetFileName(f)));
                    foreach (string f in Directory.GetFiles(Path.Combine(root, "tests/pages")))
                        File.Copy(f, Path.Combine(site, Path.GetFileName(f)));
                    // The host type is loaded inside the new application domain, which resolves
                    // assemblies from the site's bin folder, so both must be there.
                    foreach (string f in new[] { "ObneLin.UI.WebControls.dll", "SmartGrid.Tests.dll" })
                        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, f), Path.Combine(site, "bin", f));
                    // Returns a proxy to a GridHost in the new domain; calls on it cross the
                    // domain boundary, which needs MarshalByRefObject.
                    host = (GridHost)ApplicationHost.CreateApplicationHost(typeof(GridHost), "/", site);
                }
                return host;
            }
        }

        public override object InitializeLifetimeService()
        {
            // A null lease never expires, so the proxy stays usable for the whole test run.
            return null;
        }

        /// <summary>
        /// Runs one request; returns the response headers, a blank line and the body.
        /// </summary>
        public string Process(string page, string query, string postBody)
        {
            StringWriter output = new StringWriter();
            Request request = new Request(page, query, postBody, output);
            HttpRuntime.ProcessRequest(request);
            // After 60 seconds without EndOfRequest, whatever output exists so far is returned.
            request.Done.WaitOne(60000);
            return request.Headers + "\n" + output.ToString();
        }

        class Request : SimpleWorkerRequest
        {
            readonly byte[] body;
            public readonly StringBuilder Headers = new StringBuilder();
            public readonly System.Threading.ManualResetEvent Done = new System.Threading.ManualResetEvent(false);

            public Request(string page, string query, string postBody, TextWriter output) : base(page, query, output)
            {
                body = postBody == null ? null : Encoding.UTF8.GetBytes(postBody);
            }

            public override string GetHttpVerbName() { return body == null ? "GET" : "POST"; }

            public override string GetKnownRequestHeader(int index)
            {
                if (body != null && index == HeaderContentType) return "application/x-www-form-urlencoded";
                // Length is the UTF-8 byte count that GetPreloadedEntityBody returns, not the
                // character count.
                if (body != null && index == HeaderContentLength) return body.Length.ToString();
                return base.GetKnownRequestHeader(index);
            }

            public override byte[] GetPreloadedEntityBody() { return body; }

            /// <summary>
            /// Each status and header becomes one line, which Process puts before the body.
            /// </summary>
            public override void SendStatus(int statusCode, string statusDescription) { Headers.Append("Status: " + statusCode + "\n"); }
            public override void SendKnownResponseHeader(int index, string value) { Headers.Append(GetKnownResponseHeaderName(index) + ": " + value + "\n"); }
            public override void SendUnknownResponseHeader(string name, string value) { Headers.Append(name + ": " + value + "\n"); }
            public override void EndOfRequest() { base.EndOfRequest(); Done.Set(); }
        }
    }

    /// <summary>
    /// A browser's part: gets a page and posts its form back with the fields a test sets.
    /// </summary>
    public class Browser
    {
        public string Page;
        public string Html;

        public string Query;

        public Browser(string page, string query = "")
        {
            Page = page;
            Query = query;
            Html = GridHost.Instance.Process(page, query, null);
        }

        /// <summary>
        /// Posts the page's hidden fields back, with the given name and value pairs set over them.
        /// </summary>
        public string Post(params string[] fields)
        {
            var form = new System.Collections.Specialized.NameValueCollection();
            // Matches only hidden inputs written with name, id and value in that order; values are
            // HTML-decoded back to raw text before posting.
            foreach (Match m in Regex.Matches(Html, "<input type=\"hidden\"\\s+name=\"([^\"]+)\"\\s+id=\"[^\"]*\"\\s+value=\"([^\"]*)\""))
                form[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
            // Fields come in name and value pairs, e.g. Post("box", "1") sets box to 1, replacing
            // any hidden field of that name.
            for (int i = 0; i < fields.Length; i += 2)
                form[fields[i]] = fields[i + 1];
            StringBuilder body = new StringBuilder();
            foreach (string name in form)
                body.Append(name + "=" + HttpUtility.UrlEncode(form[name]) + "&");
            // The new response replaces Html, so a following Post sends the updated view state.
            Html = GridHost.Instance.Process(Page, Query, body.ToString());
            return Html;
        }
    }
}
