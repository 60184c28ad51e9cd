/*
 * Runs the site and the service as two Mono WebHost processes for each Hosts instance. The
 * constructor copies their built output into a fresh temp folder, points the site's web.config at
 * the service's port, and waits for each process to report it is listening. Browser sends requests
 * to them with Basic authentication and no automatic redirects, wrapping each response in a Reply.
 * Reply.Form reads a page's inputs so that PostBack can send the form back with changes. Dispose
 * kills the processes and deletes the temp copy, so each Hosts has to be disposed when its test
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Tests
{
    /// <summary>
    /// Starts a fresh copy of out/site and out/service (laid out by example/layout.sh) on free
    /// loopback ports, the site pointed at the service; one per test class.
    /// </summary>
    public class Hosts : IDisposable
    {
        public string Site, Service;
        readonly List<Process> processes = new List<Process>();
        /// <summary>
        /// A GUID makes the folder unique to each instance, so separate runs do not share or
        /// overwrite each other's copies.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "docusign-tests-" + Guid.NewGuid().ToString("N"));

        public Hosts()
        {
            // Four levels above the test binary's folder, where the out directory holding the site
            // and service builds is expected.
            string outDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../out"));
            int sitePort = FreePort(), servicePort = FreePort();
            Site = "http://127.0.0.1:" + sitePort;
            Service = "http://127.0.0.1:" + servicePort;
            Copy(Path.Combine(outDir, "site"), Path.Combine(root, "site"));
            Copy(Path.Combine(outDir, "service"), Path.Combine(root, "service"));
            string config = Path.Combine(root, "site", "web.config");
            // The copied site's config names the service at the fixed port 8401; each occurrence
            // is replaced with this run's service URL, so the site calls the service started
            // below.
            File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), @"http://127\.0\.0\.1:8401", Service));
            // The service starts first, and Start blocks until it reports listening, so it is up
            // before the site that calls it starts.
            Start(Path.Combine(root, "service"), servicePort);
            Start(Path.Combine(root, "site"), sitePort);
        }

        void Start(string dir, int port)
        {
            // Runs WebHost.exe under mono with the app folder and port as arguments; the exe path
            // and folder are quoted in case the temp path contains spaces.
            var info = new ProcessStartInfo("mono", "\"" + dir + "/bin/WebHost.exe\" \"" + dir + "\" " + port)
            { UseShellExecute = false, RedirectStandardOutput = true };
            // MONO_IOMAP=all makes Mono resolve file paths case-insensitively and accept backslash
            // separators.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            var process = Process.Start(info);
            processes.Add(process);
            string line;
            // Reads output until a line that starts with Listening, or until the stream ends if
            // the process exits first; either way Start then returns.
            while ((line = process.StandardOutput.ReadLine()) != null && !line.StartsWith("Listening")) { }
            // Drains the rest of the output on a background thread, so the child does not block on
            // a full pipe and the thread does not keep the test process alive.
            new System.Threading.Thread(() => process.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
        }

        static int FreePort()
        {
            // Port 0 asks the OS for any free port; the listener is stopped at once so a host
            // process can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static void Copy(string from, string to)
        {
            // Creates each subdirectory by swapping the source prefix for the target prefix in its
            // path; for example, out/site/bin becomes root/site/bin.
            foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(dir.Replace(from, to));
            // Needed when the source has no subdirectories at all, so that the target exists
            // before files are copied into it.
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
                File.Copy(file, file.Replace(from, to));
        }

        public void Dispose()
        {
            // Kill can throw for a process that has already exited; that is ignored so the
            // remaining processes are still killed and the folder is still deleted.
            foreach (var process in processes) { try { process.Kill(); } catch { } }
            // Any deletion error is ignored so that Dispose itself does not throw.
            try { Directory.Delete(root, true); } catch { }
        }

        /// <summary>
        /// Read fresh on each access from the copied site's App_Data folder.
        /// </summary>
        public string TraceLog { get { return File.ReadAllText(Path.Combine(root, "site", "App_Data", "trace.log")); } }

        /// <summary>The farm as /_vti_bin/farm.xml shows it.</summary>
        public XElement Farm() { return XElement.Parse(new Browser(this).Get(Site + "/_vti_bin/farm.xml").Body); }

        /// <summary>A list as farm.xml shows it.</summary>
        public XElement List(string title) { return Farm().Descendants("List").Single(l => (string)l.Attribute("Title") == title); }

        /// <summary>
        /// Throws when the farm has no list with that title or has more than one, through Single in
        /// List.
        /// </summary>
        public string ListId(string title) { return List(title).Attribute("Id").Value; }

        /// <summary>
        /// The service's own state page; tests read its accounts, members and envelopes from it.
        /// </summary>
        public XElement ServiceState() { return XElement.Parse(new Browser(this).Get(Service + "/state.xml").Body); }
    }

    /// <summary>
    /// One response as the tests see it; Url is the request URL, which PostBack uses to resolve a
    /// relative form action.
    /// </summary>
    public class Reply
    {
        public HttpStatusCode Status;
        public string Body, Location;
        public Uri Url;

        /// <summary>Values of the form's inputs (hidden fields, text boxes, ticked boxes, selected options).</summary>
        public Dictionary<string, string> Form()
        {
            // Gathers what a browser would submit: named inputs except buttons and unticked boxes,
            // plus one chosen option for each select.
            var fields = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(Body, @"<input[^>]*>", RegexOptions.IgnoreCase))
            {
                // An input without a type attribute counts as a text box.
                string name = Attr(input.Value, "name"), type = (Attr(input.Value, "type") ?? "text").ToLower();
                // A checkbox or radio button is skipped unless the word checked appears anywhere
                // in its tag.
                if (name == null || type == "submit" || type == "button" || ((type == "checkbox" || type == "radio") && !input.Value.Contains("checked")))
                    continue;
                // A ticked checkbox with no value sends on, as a browser does; any other input
                // without a value sends an empty string. A later input with the same name
                // overwrites an earlier one.
                fields[name] = WebUtility.HtmlDecode(Attr(input.Value, "value") ?? (type == "checkbox" ? "on" : ""));
            }
            // Only selects whose name attribute is double-quoted match here, and a select with no
            // selected option adds no field.
            foreach (Match select in Regex.Matches(Body, @"<select[^>]*name=""([^""]+)""[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                // The two alternatives catch selected written before or after value. Only one
                // group matches and the other stays empty, so joining them gives the value; for
                // example, <option value="Demo" selected> fills group 2 with Demo.
                Match option = Regex.Match(select.Groups[2].Value, @"<option[^>]*selected[^>]*value=""([^""]*)""|<option[^>]*value=""([^""]*)""[^>]*selected");
                if (option.Success) fields[select.Groups[1].Value] = option.Groups[1].Value + option.Groups[2].Value;
            }
            return fields;
        }

        static string Attr(string tag, string name)
        {
            // The leading whitespace stops name from matching inside a longer attribute such as
            // data-name. Only double-quoted values are read; otherwise the result is null.
            Match m = Regex.Match(tag, @"\s" + name + @"=""([^""]*)""", RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value : null;
        }
    }

    /// <summary>A user's browser without scripts: Basic authentication, no automatic redirects.</summary>
    public class Browser
    {
        readonly HttpClient client;
        readonly Hosts hosts;

        /// <summary>
        /// Each login is sent with the password "password"; the header is Basic with the UTF-8
        /// Base64 of login:password.
        /// </summary>
        public Browser(Hosts hosts, string login = "CONTOSO\\owner")
        {
            this.hosts = hosts;
            // Redirects are not followed, so tests can assert on a 302 status and its Location.
            // Cookies are off, so each request stands on its header alone.
            client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false });
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(
                "Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(login + ":password")));
        }

        public Reply Get(string url) { return Send(new HttpRequestMessage(HttpMethod.Get, Absolute(url))); }

        /// <summary>Posts the page's form back with the given fields changed (null removes one).</summary>
        public Reply PostBack(Reply page, Dictionary<string, string> changes)
        {
            // Starts from the values the page itself would submit, then applies the changes; a
            // null value removes a field, as unticking a box would.
            var fields = page.Form();
            foreach (var change in changes)
            {
                if (change.Value == null) fields.Remove(change.Key); else fields[change.Key] = change.Value;
            }
            // Takes the first form's action, HTML-decoded because &amp; can appear in it, and
            // resolves it against the page URL so that relative actions work.
            string action = WebUtility.HtmlDecode(Regex.Match(page.Body, @"<form[^>]*action=""([^""]*)""").Groups[1].Value);
            return Post(new Uri(page.Url, action).ToString(), fields);
        }

        public Reply Post(string url, Dictionary<string, string> fields)
        {
            return Send(new HttpRequestMessage(HttpMethod.Post, Absolute(url)) { Content = new FormUrlEncodedContent(fields) });
        }

        public Reply Send(HttpRequestMessage request)
        {
            // Blocks on the async calls, so each test's requests run strictly one after another.
            HttpResponseMessage response = client.SendAsync(request).Result;
            return new Reply {
                Status = response.StatusCode, Url = request.RequestUri,
                Body = response.Content.ReadAsStringAsync().Result,
                Location = response.Headers.Location == null ? null : new Uri(request.RequestUri, response.Headers.Location).AbsoluteUri
            };
        }

        /// <summary>
        /// Anything starting with http is taken as absolute; any other string is treated as a path
        /// on the site.
        /// </summary>
        string Absolute(string url) { return url.StartsWith("http") ? url : hosts.Site + url; }
    }
}
