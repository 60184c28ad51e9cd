// Replacement of the e-signature service: its plain HTTP side, as a module ahead of the .asmx handlers:
// REST under /restapi/v2 (login_information, billing_plans, accounts/{id}/users), /state.xml, and the
// sender page (/sender.aspx?t=..) and signing page (/signing.aspx?t=..): plain forms posting back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;

namespace SignatureService
{
    public class WebModule : IHttpModule
    {
        static readonly JavaScriptSerializer Json = new JavaScriptSerializer();

        public void Init(HttpApplication app) { app.BeginRequest += (s, e) => { if (Handle(app.Context)) app.CompleteRequest(); }; }
        public void Dispose() { }

        static bool Handle(HttpContext ctx)
        {
            string path = ctx.Request.Path, p = path.ToLowerInvariant();
            lock (Store.Lock)
            {
                if (p == "/state.xml") Write(ctx, 200, "text/xml", Store.ToXml().ToString());
                else if (p.StartsWith("/restapi/v2/")) Rest(ctx, path.Substring(12).Trim('/'));
                else if (p == "/sender.aspx" || p == "/signing.aspx") Page(ctx, p == "/sender.aspx");
                else return false;
            }
            return true;
        }

        static void Write(HttpContext ctx, int status, string type, string body)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type + "; charset=utf-8";
            ctx.Response.Write(body);
        }

        static void Reply(HttpContext ctx, int status, object body) { Write(ctx, status, "application/json", Json.Serialize(body)); }

        static Dictionary<string, object> Error(string code, string message) { return new Dictionary<string, object> { { "errorCode", code }, { "message", message } }; }

        static string Str(IDictionary<string, object> d, string key) { object v; return d != null && d.TryGetValue(key, out v) && v != null ? Convert.ToString(v) : null; }

        static IEnumerable<IDictionary<string, object>> List(IDictionary<string, object> d, string key)
        {
            object v;
            return d != null && d.TryGetValue(key, out v) && v is IEnumerable ? ((IEnumerable)v).OfType<IDictionary<string, object>>() : Enumerable.Empty<IDictionary<string, object>>();
        }

        static void Rest(HttpContext ctx, string route)
        {
            var c = Creds.Read(ctx.Request);
            string[] parts = route.Split('/');
            string verb = ctx.Request.HttpMethod;
            var logins = Store.Logins(c.User, c.Password, parts.Length == 3 ? parts[1] : null);
            if (logins.Count == 0) { Reply(ctx, 401, Error("USER_AUTHENTICATION_FAILED", Fault.BadLogin)); return; }
            // Only these three REST calls are served here, with any other route or verb getting a
            // 404 INVALID_REQUEST_PARAMETER reply, whereas the real service's REST API offers many
            // more endpoints, such as those for envelopes.
            if (verb == "GET" && route == "login_information")
                Reply(ctx, 200, new { loginAccounts = logins.Select((m, i) => new { accountId = m.AccountId, userId = m.UserId, userName = m.UserName, email = m.Email,
                    baseUrl = Store.Base(ctx.Request) + "/restapi/v2/accounts/" + m.AccountId, isDefault = i == 0 ? "true" : "false" }) });
            else if (verb == "GET" && route == "billing_plans")
                Reply(ctx, 200, new { billingPlans = Store.Plans.Select(p => new { planId = p.Key, planName = p.Value }) });
            else if (verb == "POST" && parts.Length == 3 && parts[0] == "accounts" && parts[2] == "users")
                AddUsers(ctx, logins[0], parts[1]);
            else
                Reply(ctx, 404, Error("INVALID_REQUEST_PARAMETER", "The request " + verb + " " + ctx.Request.Path + " is not supported."));
        }

        static void AddUsers(HttpContext ctx, Person me, string accountId)
        {
            if (Store.AccountOf(accountId) == null) { Reply(ctx, 404, Error("ACCOUNT_NOT_FOUND", "The account " + accountId + " does not exist.")); return; }
            if (!Store.Same(me.AccountId, accountId) || !me.CanManageAccount) { Reply(ctx, 403, Error("USER_LACKS_PERMISSIONS", Fault.NoManage)); return; }
            IDictionary<string, object> body;
            try { body = Json.DeserializeObject(new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd()) as IDictionary<string, object>; }
            catch (Exception) { body = null; }
            if (body == null) { Reply(ctx, 400, Error("INVALID_REQUEST_BODY", "The request body is not a JSON object.")); return; }
            bool created = false;
            var results = List(body, "newUsers").Select(u =>
            {
                string email = Str(u, "email"), name = Str(u, "userName");
                var old = Store.MemberOf(me.AccountId, email);
                if (old != null)
                    return new { userId = old.UserId, userName = old.UserName, email = old.Email,
                        errorDetails = (object)Error("USER_ALREADY_EXISTS_IN_ACCOUNT", "Member Email and User Name already exists in the account.") };
                if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(name))
                    return new { userId = (string)null, userName = name, email, errorDetails = (object)Error("INVALID_USER", "A user needs a userName and an email.") };
                var m = AccountManagement.Add(me.AccountId, new DocuSignSharePointIntegration.DSAPI_AcctMgmt.Member { MemberEmailAddress = email, MemberUserName = name,
                    MemberFirstName = Str(u, "firstName"), MemberLastName = Str(u, "lastName"), MemberPassword = Str(u, "password") ?? Store.Secret() }, false);
                foreach (var s in List(u, "userSettings"))
                {
                    bool on = string.Equals(Str(s, "value"), "true", StringComparison.OrdinalIgnoreCase);
                    switch ((Str(s, "name") ?? "").ToLowerInvariant())
                    {
                        case "cansendenvelope": m.CanSendEnvelope = on; break;
                        case "canmanageaccount": m.CanManageAccount = on; break;
                        case "apiaccountwideaccess": m.APIAccountWideAccess = on; break;
                        case "allowsendonbehalfof": m.AllowSendOnBehalfOf = on; break;
                    }
                }
                created = true;
                return new { userId = m.UserId, userName = m.UserName, email = m.Email, errorDetails = (object)null };
            }).ToList();
            Reply(ctx, created ? 201 : 400, new { newUsers = results });
        }

        static string H(object s) { return HttpUtility.HtmlEncode(Convert.ToString(s)); }

        static string WithEvent(string url, string ev) { return string.IsNullOrEmpty(url) ? null : url + (url.Contains("?") ? "&" : "?") + "event=" + ev; }

        static void Go(HttpContext ctx, string url)
        {
            if (url == null) { Write(ctx, 200, "text/html", "<html><body><p id=\"done\">Done. You may close this page.</p></body></html>"); return; }
            ctx.Response.StatusCode = 302;
            ctx.Response.RedirectLocation = url;
            Write(ctx, 302, "text/html", "<html><body><a href=\"" + H(url) + "\">Continue</a></body></html>");
        }

        static void Page(HttpContext ctx, bool sender)
        {
            var r = ctx.Request;
            string t = r.QueryString["t"] ?? r.Form["t"];
            Token tok;
            Env e = null;
            if (t == null || !Store.Tokens.TryGetValue(t, out tok) || (tok.Urls == null) != sender || (e = Store.Envelopes.FirstOrDefault(x => x.Id == tok.EnvelopeId)) == null)
            {
                Write(ctx, 404, "text/html", "<html><body><p id=\"error\">This link is not valid or has already been used.</p></body></html>");
                return;
            }
            string error = null, action = r.HttpMethod == "POST" ? r.Form["action"] : null;
            Recip me = sender ? null : e.Recips.First(x => x.Id == tok.RecipientId);
            if (action == "Send" && sender)
            {
                if (e.Status != "Created") error = "The envelope is already " + e.Status + ".";
                else
                {
                    string name = r.Form["recipientName"], email = r.Form["recipientEmail"];
                    var added = new Recip { Id = (e.Recips.Count + 1).ToString(), UserName = name, Email = email, Type = "Signer", RoutingOrder = 1, Status = "Created" };
                    if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(email)) e.Recips.Add(added);
                    if ((error = Store.Send(e)) != null) e.Recips.Remove(added);
                }
                if (error == null) { Store.Tokens.Remove(t); Go(ctx, WithEvent(tok.ReturnUrl, "Send")); return; }
            }
            else if (action == "Discard" && sender) { Store.Tokens.Remove(t); Go(ctx, WithEvent(tok.ReturnUrl, "Cancel")); return; }
            else if ((action == "Sign" || action == "Decline") && !sender)
            {
                if (e.Status != "Sent" || me.Status != "Sent") error = "The envelope is " + e.Status + " and this recipient " + me.Status + "; it can no longer be signed or declined.";
                else
                {
                    me.Status = action == "Sign" ? "Completed" : "Declined";
                    me.Time = DateTime.Now;
                    if (action == "Decline") e.SetStatus("Declined");
                    else if (e.Recips.All(x => x.Status == "Completed")) e.SetStatus("Completed");
                    Store.Tokens.Remove(t);
                    Go(ctx, action == "Sign" ? tok.Urls.OnSigningComplete : tok.Urls.OnDecline);
                    return;
                }
            }
            else if (action == "Cancel" && !sender) { Store.Tokens.Remove(t); Go(ctx, tok.Urls.OnCancel); return; }
            else if (action != null) error = "Unknown action: " + action;

            var sb = new StringBuilder("<!DOCTYPE html><html><head><title>" + (sender ? "Send envelope" : "Sign document") + "</title></head><body>");
            sb.Append("<h1>" + (sender ? "Send envelope" : "Sign document") + "</h1>");
            sb.Append("<p>Subject: <span id=\"subject\">" + H(e.Subject) + "</span></p><p>Status: <span id=\"status\">" + H(e.Status) + "</span></p>");
            if (error != null) sb.Append("<p id=\"error\" style=\"color:red\">" + H(error) + "</p>");
            sb.Append("<h2>Documents</h2><ul>");
            foreach (var d in e.Docs)
            {
                sb.Append("<li>" + H(d.Name) + " (" + d.Bytes.Length + " bytes)");
                string text = Encoding.UTF8.GetString(d.Bytes);
                // Each document is shown only as its raw bytes read as UTF-8 text, cut at 20000
                // characters, or as "(binary)" when it holds a NUL character; the real service's
                // signing view shows the document's rendered pages instead.
                if (!sender) sb.Append(text.Contains('\0') ? " (binary)" : "<pre>" + H(text.Length > 20000 ? text.Substring(0, 20000) : text) + "</pre>");
                sb.Append("</li>");
            }
            sb.Append("</ul><h2>Recipients</h2><ul>");
            foreach (var x in e.Recips) sb.Append("<li>" + H(x.Id) + ". " + H(x.UserName) + " &lt;" + H(x.Email) + "&gt; " + H(x.Status) + "</li>");
            sb.Append("</ul><form method=\"post\" action=\"" + (sender ? "sender" : "signing") + ".aspx?t=" + t + "\"><input type=\"hidden\" name=\"t\" value=\"" + t + "\" />");
            if (sender)
                sb.Append("<p>Add a signer (optional): <input type=\"text\" name=\"recipientName\" value=\"\" /> <input type=\"text\" name=\"recipientEmail\" value=\"\" /></p>" +
                    "<input type=\"submit\" name=\"action\" value=\"Send\" /> <input type=\"submit\" name=\"action\" value=\"Discard\" />");
            else
                sb.Append("<p>Signing as " + H(me.UserName) + " &lt;" + H(me.Email) + "&gt;</p><input type=\"submit\" name=\"action\" value=\"Sign\" /> " +
                    "<input type=\"submit\" name=\"action\" value=\"Decline\" /> <input type=\"submit\" name=\"action\" value=\"Cancel\" />");
            sb.Append("</form></body></html>");
            Write(ctx, error == null ? 200 : 400, "text/html", sb.ToString());
        }
    }
}
