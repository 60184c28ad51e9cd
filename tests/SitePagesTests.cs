/*
 * Tests the site's own pages over plain HTTP with Browser, each test on a fresh Hosts. It covers
 * the connector page that turns signing on for a library, feature activation, refusals with their
 * trace log entries, and the settings page. Results are read back from farm.xml for lists, actions
 * and properties, from the trace log, and from the redirects and script calls in the replies.
 * OpenSettings reaches the settings page through the reset request and the redirect it answers
 * with.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
    /// <summary>The site's own pages: turning signing on and off, the feature, the log, settings, refusals.</summary>
    public class SitePagesTests
    {
        /// <summary>
        /// Folder of the layout pages; page names are appended to it.
        /// </summary>
        const string Layouts = "/_layouts/DocuSignSharePointIntegration/";
        const string Library = "/Shared Documents/Forms/AllItems.aspx";

        /// <summary>
        /// Sorted, so the comparison does not depend on the order in which the actions were added.
        /// </summary>
        static string[] ActionTitles(Hosts hosts)
        {
            return hosts.List("Shared Documents").Descendants("CustomAction").Select(a => (string)a.Attribute("Title")).OrderBy(t => t).ToArray();
        }

        static string EnabledProperty(Hosts hosts)
        {
            // The library root folder's DocSign_Enabled property, or null when it is absent.
            return hosts.List("Shared Documents").Element("RootFolder").Elements("Property").Where(p => (string)p.Attribute("Name") == "DocSign_Enabled")
                .Select(p => (string)p.Attribute("Value")).FirstOrDefault();
        }

        static Reply SaveConnector(Browser browser, string listId, bool enabled)
        {
            Reply page = browser.Get(Layouts + "DocusignConnector.aspx?listid=" + listId);
            // A null for DoDocusign removes the checkbox from the posted form, as unticking it
            // would; btnSubmit names the pressed button.
            return browser.PostBack(page, new Dictionary<string, string> { { "DoDocusign", enabled ? "on" : null }, { "btnSubmit", "Save" } });
        }

        [Fact]
        public void EnablingAndDisablingSigningOnALibrary()
        {
            using (var hosts = new Hosts())
            {
                var browser = new Browser(hosts);
                string listId = hosts.ListId("Shared Documents");

                Reply saved = SaveConnector(browser, listId, true);
                // Saving answers with a 302 back to the library view; the Location is URL-decoded
                // because the path contains a space.
                Assert.Equal(HttpStatusCode.Found, saved.Status);
                Assert.EndsWith(Library, WebUtility.UrlDecode(saved.Location));
                Assert.Equal("1", EnabledProperty(hosts));
                // Enabling sets the property to 1 and adds three custom actions.
                Assert.Equal(new[] { "DocuSign", "Send With DocuSign", "Sign With DocuSign" }, ActionTitles(hosts));

                // Saving again adds nothing twice, and the page shows the box ticked.
                SaveConnector(browser, listId, true);
                Assert.Equal(3, ActionTitles(hosts).Length);
                // A second save still leaves three actions, and the page reads the stored state
                // back into the checkbox.
                Assert.Matches("<input[^>]*id=\"DoDocusign\"[^>]*checked", browser.Get(Layouts + "DocusignConnector.aspx?listid=" + listId).Body);

                // The library view carries the ribbon buttons and the item actions.
                string view = browser.Get(Library).Body;
                Assert.Contains("docusign_SendWithDocuSign()", view);
                // The item action link is HTML-encoded in the view, hence &amp;.
                Assert.Contains("userRequest=SignWithDocuSign&amp;ItemId=1", view);

                saved = SaveConnector(browser, listId, false);
                Assert.Equal(HttpStatusCode.Found, saved.Status);
                // Disabling keeps the property but sets it to 0, and removes every action.
                Assert.Equal("0", EnabledProperty(hosts));
                Assert.Empty(ActionTitles(hosts));
            }
        }

        [Fact]
        public void FeatureActivationMakesTheListsAndTheLoggingService()
        {
            using (var hosts = new Hosts())
            {
                string[] lists = { "DocuSign Account Configuration", "DocuSign User", "DocuSign Envelope Status" };
                XElement farm = hosts.Farm();
                foreach (string title in lists)
                    Assert.Equal("False", (string)farm.Descendants("List").Single(l => (string)l.Attribute("Title") == title).Attribute("OnQuickLaunch"));
                Assert.Contains(farm.Elements("Service"), s => (string)s.Attribute("Name") == "DocuSign Logging Service");

                var form = new Dictionary<string, string> { { "feature", "ScriptsFeature" }, { "action", "deactivate" } };
                // Only the owner may deactivate; a member's post is answered with 403.
                Assert.Equal(HttpStatusCode.Forbidden, new Browser(hosts, "CONTOSO\\member").Post("/_layouts/ManageFeatures.aspx", form).Status);
                new Browser(hosts).Post("/_layouts/ManageFeatures.aspx", form);
                farm = hosts.Farm();
                // Deactivation removes the three lists and every farm service, the logging service
                // included.
                Assert.DoesNotContain(farm.Descendants("List"), l => lists.Contains((string)l.Attribute("Title")));
                Assert.Empty(farm.Elements("Service"));

                form["action"] = "activate";
                new Browser(hosts).Post("/_layouts/ManageFeatures.aspx", form);
                // Reactivation brings back exactly three lists with those titles.
                Assert.Equal(3, hosts.Farm().Descendants("List").Count(l => lists.Contains((string)l.Attribute("Title"))));
            }
        }

        [Fact]
        public void RefusalsAreShownAndLogged()
        {
            using (var hosts = new Hosts())
            {
                string listId = hosts.ListId("Shared Documents");
                // A reader, who is refused for lacking add/edit rights, cannot start a send.
                Reply reader = new Browser(hosts, "CONTOSO\\reader").Get(Layouts + "DocuSignSend.aspx?userRequest=SendWithDocuSign&ListId=" + listId + "&ItemId=1");
                Assert.Contains("The SharePoint user must be able to add/edit items", reader.Body);

                // A member is refused the configuration reset, which needs a site administrator.
                Reply member = new Browser(hosts, "CONTOSO\\member").Get(Layouts + "DocuSignSend.aspx?userRequest=ResetDocusignConfiguration&ListId=" + listId);
                Assert.Contains("You must be a SharePoint site administrator", member.Body);

                // Both land in the trace log as errors, beside the pages' info messages.
                string log = hosts.TraceLog;
                // Trace lines are tab-separated; the third field is matched loosely, and the
                // message begins with the method name, Page_Load here.
                Assert.Matches("DocuSign\tDocuSign Error\t[^\t]*\tPage_Load:  The SharePoint user must be able", log);
                Assert.Matches("DocuSign\tDocuSign Info\t[^\t]*\tPage_Load:  Enter", log);
            }
        }

        static Reply OpenSettings(Hosts hosts, Browser browser)
        {
            string listId = hosts.ListId("Shared Documents");
            // For the owner, the reset request answers with a redirect to the settings page, and
            // the return URL goes along in it.
            Reply reset = browser.Get(Layouts + "DocuSignSend.aspx?userRequest=ResetDocusignConfiguration&ListId=" + listId +
                "&onFinishURL=" + WebUtility.UrlEncode(hosts.Site + Library));
            Assert.Equal(HttpStatusCode.Found, reset.Status);
            // The settings page is on this very site, port included.
            Assert.StartsWith(hosts.Site + Layouts + "DocuSignSettings.aspx?onFinishURL=", reset.Location);
            return browser.Get(reset.Location);
        }

        [Fact]
        public void SettingsPageHandsTheValuesToTheScriptOrReturns()
        {
            using (var hosts = new Hosts())
            {
                var browser = new Browser(hosts);
                Reply page = OpenSettings(hosts, browser);
                // A fresh settings page shows the Production environment selected.
                Assert.Matches("<option selected=\"selected\" value=\"Production\">", page.Body);
                Assert.Contains("Version: 1.0.0.0", page.Body);
                Assert.Contains("DocuSignConfigure.js", page.Body);

                var fields = new Dictionary<string, string> {
                    { "dsSetDSEnv", "Demo" }, { "dsProxy", "http://proxy.example:8080" }, { "dsProxyUserId", "proxyuser" },
                    { "dsProxyPassword", "prôxy sécret" }, { "dsIncludeCoC", "on" }, { "OKButton", "OK" } };
                Reply ok = browser.PostBack(page, fields);
                // The arguments in order: two False flags, the environment, proxy URL, proxy user,
                // encrypted password, return URL, and the certificate flag from dsIncludeCoC.
                const string updateCall = @"docusign_UpdateSettings\('False', 'False', 'Demo', 'http://proxy.example:8080', 'proxyuser', '([^']+)', '([^']+)', 'True'\);";
                Match call = Regex.Match(ok.Body, updateCall);
                Assert.True(call.Success, ok.Body);
                string encrypted = call.Groups[1].Value.Replace("\\u002f", "/").Replace("\\u002b", "+");
                // The accented characters survive the round trip.
                Assert.Equal("prôxy sécret", DocuSignSharePointIntegration.StaticUtils.Decrypt(encrypted));
                Assert.NotEqual("prôxy sécret", encrypted);
                Assert.Equal(hosts.Site + "/Shared%20Documents/Forms/AllItems.aspx", call.Groups[2].Value);
                // The same password saved again is encrypted anew; one saved by an older version still reads.
                Match again = Regex.Match(browser.PostBack(page, fields).Body, updateCall);
                Assert.True(again.Success);
                // Two saves of the same password give different encrypted text.
                Assert.NotEqual(call.Groups[1].Value, again.Groups[1].Value);
                Assert.Equal("proxy secret", DocuSignSharePointIntegration.StaticUtils.Decrypt("U95+8XE/X3OLj0aj+cgS2W=="));

                // Cancel answers with a 302 to the return URL, with the space encoded as %20.
                Reply cancel = browser.PostBack(page, new Dictionary<string, string> { { "CancelButton", "Cancel" } });
                Assert.Equal(HttpStatusCode.Found, cancel.Status);
                Assert.Equal(hosts.Site + "/Shared%20Documents/Forms/AllItems.aspx", cancel.Location);
                // Opened without a return URL, Cancel returns to the site.
                cancel = browser.PostBack(browser.Get(Layouts + "DocuSignSettings.aspx"), new Dictionary<string, string> { { "CancelButton", "Cancel" } });
                Assert.Equal(hosts.Site + "/", cancel.Location);
            }
        }

        [Fact]
        public void SettingsPageChecksTheProxyFields()
        {
            using (var hosts = new Hosts())
            {
                var browser = new Browser(hosts);
                Reply page = OpenSettings(hosts, browser);
                // Each key holds the proxy URL, user and password; each mismatch shows its
                // message, and the settings are not handed to the script.
                var cases = new Dictionary<string[], string> {
                    { new[] { "not a url", "", "" }, "The proxy URL entered is invalid." },
                    { new[] { "http://proxy.example", "proxyuser", "" }, "The proxy user is missing a password." },
                    { new[] { "http://proxy.example", "", "secret" }, "The proxy has a password but is missing a user name." },
                    { new[] { "", "proxyuser", "" }, "The proxy has credentials but is missing a URL." },
                };
                foreach (var c in cases)
                {
                    // Every case posts back the page loaded once above, so no case's values carry
                    // into the next.
                    Reply reply = browser.PostBack(page, new Dictionary<string, string> {
                        { "dsProxy", c.Key[0] }, { "dsProxyUserId", c.Key[1] }, { "dsProxyPassword", c.Key[2] }, { "OKButton", "OK" } });
                    Assert.Contains(c.Value, reply.Body);
                    Assert.DoesNotContain("docusign_UpdateSettings(", reply.Body);
                }
            }
        }
    }
}
