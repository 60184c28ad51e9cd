using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A user on DocuSignSend.aspx: opens a request as the ribbon does, follows the pages as the browser and
    /// the page scripts would, and answers the dialogs as DocuSign.js does (the DocuSign User row via listdata.svc).
    /// </summary>
    public class User
    {
        public readonly Browser Browser;
        readonly Hosts hosts;
        readonly string login;
        /// <summary>The pages of the current request, in order.</summary>
        public readonly List<Reply> Pages = new List<Reply>();

        public User(Hosts hosts, string login) { this.hosts = hosts; this.login = login; Browser = new Browser(hosts, login); }

        public Reply Page { get { return Pages.Last(); } }
        public string At { get { return Uri.UnescapeDataString(Page.Url.AbsoluteUri); } }
        public string Error
        {
            get { Match m = Regex.Match(Page.Body, "<div id=\"ErrorMessage\">(.*?)</div>"); return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value.Replace("<br/>", "\n")) : null; }
        }

        public static string Library(Hosts hosts) { return hosts.Site + "/Shared Documents/Forms/AllItems.aspx"; }

        /// <summary>Opens a user request for the library and the selected items, as the ribbon and the item menu do.</summary>
        public User Open(string userRequest, string itemIds = "1", string onFinishUrl = null)
        {
            Pages.Clear();
            return Go("/_layouts/DocuSignSharePointIntegration/DocuSignSend.aspx?userRequest=" + userRequest +
                "&ListId=" + WebUtility.UrlEncode("{" + hosts.ListId("Shared Documents") + "}") + "&ItemURL=/Shared%20Documents/Forms/AllItems.aspx" +
                (itemIds == null ? "" : "&ItemId=" + itemIds) + "&onFinishURL=" + Uri.EscapeDataString(onFinishUrl ?? Library(hosts)));
        }

        /// <summary>Follows the pages until one waits for the user: a dialog, an error, the service's page or the library.</summary>
        public User Go(string url)
        {
            for (int i = 0; url != null && i < 10; i++)
            {
                Pages.Add(Browser.Get(url));
                if (Regex.IsMatch(Page.Body, @"docusign_(Show\w+|Prompt)Dialog\(|id=""ErrorMessage""")) break;
                url = Next(Page);
            }
            return this;
        }

        /// <summary>Where the page sends the browser: a redirect, SPLongOperation.End, the return script, the frame, a dialog's URL.</summary>
        public static string Next(Reply page)
        {
            if (page.Location != null) return page.Location;
            Match m;
            if ((m = Regex.Match(page.Body, @"window\.location\.replace\(""(.*?)""\)|docusign_SetParentWindowLocation\('(.*?)'\)")).Success)
                return Regex.Unescape(m.Groups[1].Value + m.Groups[2].Value);
            if ((m = Regex.Match(page.Body, @"<iframe[^>]*src=""(.*?)""")).Success) return WebUtility.HtmlDecode(m.Groups[1].Value);
            if ((m = Regex.Match(page.Body, @"var url='(.*?)'")).Success) return m.Groups[1].Value;
            return null;
        }

        /// <summary>OK in the login or provision dialog: writes the user's DocuSign User row (names in its columns unless
        /// namesInRow is false), then goes on.</summary>
        public User Login(string email, string password, string firstName, string lastName, string companyName = "", bool newAccount = false, bool namesInRow = true)
        {
            string next = Next(Page), userId = Regex.Match(Page.Body, "\"userId\":(\\d+)").Groups[1].Value;
            if (newAccount) next = next.Replace("action=AttachAccount", "action=ProvisionAccount");
            Func<string, string> e = Uri.EscapeDataString;
            var row = new List<object> { "Email", email, "FirstName", namesInRow ? firstName : "", "LastName", namesInRow ? lastName : "", "Attributes",
                "Password:" + e(Convert.ToBase64String(Encoding.UTF8.GetBytes(password))) + ";firstName:" + e(firstName) +
                ";lastName:" + e(lastName) + ";companyName:" + e(companyName) + ";" };
            Match id = Regex.Match(Browser.Get("/_vti_bin/listdata.svc/DocuSignUser?$filter=SharePointUserID eq " + userId).Body, "\"Id\":(\\d+)");
            if (!id.Success) row.AddRange(new object[] { "Title", login, "SharePointUserID", int.Parse(userId) });
            Write("DocuSignUser", id.Success ? int.Parse(id.Groups[1].Value) : 0, row.ToArray());
            return Go(next);
        }

        /// <summary>OK or Cancel in the prompt dialog.</summary>
        public User Answer(string response) { return Go(Next(Page) + "&userResponse=" + response); }

        /// <summary>A button of the service's sender or signing page, then back to the site.</summary>
        public User Press(string action, Dictionary<string, string> fields = null)
        {
            var changes = new Dictionary<string, string>(fields ?? new Dictionary<string, string>()) { { "action", action } };
            Pages.Add(Browser.PostBack(Page, changes));
            return Go(Page.Location);
        }

        /// <summary>Writes a list row through listdata.svc (MERGE of row id; POST of a new row for 0); pairs: property, value.</summary>
        public void Write(string set, int id, params object[] pairs)
        {
            var json = new StringBuilder();
            for (int i = 0; i < pairs.Length; i += 2)
                json.Append(i == 0 ? "{\"" : ",\"").Append(pairs[i]).Append("\":").Append(pairs[i + 1] == null ? "null" : pairs[i + 1] is int
                    ? pairs[i + 1].ToString() : "\"" + pairs[i + 1].ToString().Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
            var request = new HttpRequestMessage(HttpMethod.Post, hosts.Site + "/_vti_bin/listdata.svc/" + set + (id > 0 ? "(" + id + ")" : ""))
                { Content = new StringContent(json + "}", Encoding.UTF8, "application/json") };
            if (id > 0) request.Headers.Add("X-HTTP-Method", "MERGE");
            Reply reply = Browser.Send(request);
            Assert.True((int)reply.Status < 300, reply.Body);
        }

        /// <summary>A list's rows as farm.xml shows them: field display name to value.</summary>
        public static List<Dictionary<string, string>> Rows(Hosts hosts, string list)
        {
            return hosts.List(list).Elements("Item")
                .Select(i => i.Elements("Value").ToDictionary(v => (string)v.Attribute("Field"), v => v.Value)).ToList();
        }
    }
}
