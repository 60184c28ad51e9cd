// Stand-in for SharePoint's object model, host side: the request module (current user, listdata.svc, list views, files, farm.xml, features page).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;
using System.Xml.Linq;
using Microsoft.SharePoint.Administration;

namespace Microsoft.SharePoint.ApplicationRuntime;

// Register under system.web/httpModules. Sets the current user from HTTP Basic authentication (login name,
// password ignored; none or an unknown login = 401 challenge) and serves, under each web: /_vti_bin/listdata.svc/..., /_vti_bin/farm.xml,
// /_layouts/ManageFeatures.aspx, each list's DefaultViewUrl, and document and attachment URLs.
public class SPRequestModule : IHttpModule
{
    static int hooked;
    public void Init(HttpApplication app)
    {
        // Pages may name the real assembly ("Microsoft.SharePoint, Version=14.0.0.0, ..."): answer with this one.
        if (Interlocked.Exchange(ref hooked, 1) == 0)
            AppDomain.CurrentDomain.AssemblyResolve += (s, a) => new AssemblyName(a.Name).Name == "Microsoft.SharePoint" ? typeof(SPSite).Assembly : null;
        // SharePoint's module leaves the serving to later pipeline stages and handlers; this
        // handler answers most requests itself and ends them with CompleteRequest, letting one go
        // on only when Dispatch returns false.
        app.BeginRequest += (s, e) =>
        {
            HttpContext ctx = app.Context;
            // Pages name their charset in Content-Type, as IIS does (Mono leaves it out unless it is set).
            ctx.Response.Charset = ctx.Response.ContentEncoding.WebName;
            try
            {
                string auth = ctx.Request.Headers["Authorization"];
                SPUser user = auth != null && auth.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)
                    ? SPFarm.Local.FindUser(Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6).Trim())).Split(':')[0]) : null;
                if (user == null)
                {
                    ctx.Response.AddHeader("WWW-Authenticate", "Basic realm=\"SharePoint\"");
                    Send(ctx, 401, "text/plain", "401 UNAUTHORIZED: log in as a user of the farm");
                }
                else
                {
                    ctx.Items["SPUser"] = user;
                    if (!Dispatch(ctx, SPContext.Current.Web)) return;
                }
            }
            catch (Exception ex) when (!(ex is ThreadAbortException))
            {
                ctx.Response.Clear();
                Send(ctx, 500, "text/plain", ex.ToString());
            }
            app.CompleteRequest();
        };
    }
    public void Dispose() { }

    static bool Eq(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    static string H(object s) => HttpUtility.HtmlEncode(Convert.ToString(s));
    static string Braced(Guid g) => g.ToString("B").ToUpperInvariant();
    static string Json(object o) => new JavaScriptSerializer().Serialize(o);
    static bool Send(HttpContext ctx, int status, string type, string body)
    {
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = type;
        ctx.Response.Write(body);
        return true;
    }

    static bool Dispatch(HttpContext ctx, SPWeb web)
    {
        string path = ctx.Request.Path, rel = path.Substring(web.ServerRelativeUrl.TrimEnd('/').Length), lower = rel.ToLowerInvariant();
        // Only the service document, an entity set and one item by Id are served, and query
        // options other than $filter, such as $select, $orderby, $top or $expand, are ignored,
        // though SharePoint's WCF Data Services endpoint supports them.
        if (lower.StartsWith("/_vti_bin/listdata.svc")) return ListData(ctx, web, rel.Substring(22));
        if (lower == "/_vti_bin/farm.xml") return Send(ctx, 200, "text/xml", SPFarm.Local.ToXml().ToString());
        if (lower == "/_layouts/managefeatures.aspx") return ManageFeatures(ctx, web);
        if (lower.StartsWith("/_layouts/") && rel != path) { ctx.RewritePath(rel, "", ctx.Request.QueryString.ToString()); return false; } // subweb: same pages
        SPList view = web.Lists.FirstOrDefault(l => Eq(l.DefaultViewUrl, path));
        if (view != null) return View(ctx, web, view);
        foreach (SPListItem r in web.Lists.SelectMany(l => l.Pick(r => true)))
        {
            if (r.File != null && Eq(r.File.ServerRelativeUrl, path)) return SendBytes(ctx, r.File.Name, r.File.OpenBinary());
            foreach (KeyValuePair<string, byte[]> a in r.Attachments.Bytes)
                if (Eq(web.Combine(r.Attachments.UrlPrefix + a.Key), path)) return SendBytes(ctx, a.Key, a.Value);
        }
        return false;
    }

    static bool SendBytes(HttpContext ctx, string name, byte[] bytes)
    {
        ctx.Response.ContentType = MimeMapping.GetMimeMapping(name);
        ctx.Response.BinaryWrite(bytes);
        return true;
    }

    // ---- /_vti_bin/listdata.svc: OData v2 JSON; property names = field display names without spaces, plus Id

    static string SetName(SPList l) => Regex.Replace(l.Title, @"[^\w]", "");
    static string Prop(SPField f) => f.InternalName == "ID" ? "Id" : Regex.Replace(f.Title, @"[^\w]", "");
    static SPField FieldOf(SPList list, string prop) => list.Fields.FirstOrDefault(f => Eq(Prop(f), prop)) ?? throw new ArgumentException("No property '" + prop + "' exists in type '" + SetName(list) + "Item'.");
    static bool Error(HttpContext ctx, int status, string message) => Send(ctx, status, "application/json", Json(new { error = new { code = "-1", message = new { lang = "en-US", value = message } } }));

    static Dictionary<string, object> Entity(SPListItem item, string setUri)
    {
        var d = new Dictionary<string, object> { ["__metadata"] = new { uri = setUri + "(" + item.ID + ")", type = "Microsoft.SharePoint.DataService." + SetName(item.ParentList) + "Item" } };
        foreach (SPField f in item.ParentList.Fields) d[Prop(f)] = item.Get(f);
        return d;
    }

    // $filter: "Prop eq value [and ...]"; value: number, true/false, null or 'text'.
    static bool Filter(SPList list, SPListItem item, string filter) => Regex.Split(filter, @"\s+and\s+", RegexOptions.IgnoreCase).All(term =>
    {
        Match m = Regex.Match(term, @"^\s*(\w+)\s+eq\s+(?:(?:datetime|guid)?'(.*)'|(\S+))\s*$");
        if (!m.Success) throw new ArgumentException("Unsupported $filter (only 'Property eq value [and ...]'): " + filter);
        SPField f = FieldOf(list, m.Groups[1].Value);
        return f.Same(item.Get(f), m.Groups[2].Success ? m.Groups[2].Value.Replace("''", "'") : m.Groups[3].Value == "null" ? null : m.Groups[3].Value);
    });

    static bool ListData(HttpContext ctx, SPWeb web, string rest)
    {
        string verb = ctx.Request.HttpMethod.ToUpperInvariant(), tunnel = ctx.Request.Headers["X-HTTP-Method"];
        if (verb == "POST" && !string.IsNullOrEmpty(tunnel)) verb = tunnel.ToUpperInvariant();
        if (rest.Trim('/') == "") return Send(ctx, 200, "application/json", Json(new { d = new { EntitySets = web.Lists.Select(SetName) } }));
        Match m = Regex.Match(rest, @"^/([^/(]+)(?:\((\d+)\))?/?$");
        SPList list = m.Success ? web.Lists.FirstOrDefault(l => Eq(SetName(l), m.Groups[1].Value)) : null;
        SPListItem item = list != null && m.Groups[2].Success ? list.Pick(r => r.ID == int.Parse(m.Groups[2].Value)).FirstOrDefault() : null;
        if (list == null || m.Groups[2].Success && item == null) return Error(ctx, 404, "Resource not found for the segment '" + rest.Trim('/') + "'.");
        // Rights are checked on the web only, where SharePoint checks them on the list or item, so
        // item-level permissions change nothing here.
        if (!web.DoesUserHavePermissions(verb == "GET" ? SPBasePermissions.ViewListItems : verb == "POST" ? SPBasePermissions.AddListItems
                : verb == "DELETE" ? SPBasePermissions.DeleteListItems : SPBasePermissions.EditListItems))
            return Error(ctx, 403, "Access denied. You do not have permission to perform this action or access this resource.");
        string setUri = web.Url + "/_vti_bin/listdata.svc/" + SetName(list), filter = ctx.Request.QueryString["$filter"];
        try
        {
            if (verb == "GET")
                return Send(ctx, 200, "application/json", Json(new { d = item != null ? (object)Entity(item, setUri)
                    : new { results = list.Pick(r => r.Folder == null).Where(i => string.IsNullOrEmpty(filter) || Filter(list, i, filter)).Select(i => Entity(i, setUri)) } }));
            if (verb == "DELETE" && item != null) { item.Delete(); ctx.Response.StatusCode = 204; return true; }
            if (verb == "POST" ? item != null : item == null || verb != "MERGE" && verb != "PUT" && verb != "PATCH") return Error(ctx, 405, verb + " is not allowed on " + rest + ".");
            item = item ?? list.AddItem();
            string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
            var values = string.IsNullOrWhiteSpace(body) ? new Dictionary<string, object>() : new JavaScriptSerializer().DeserializeObject(body) as Dictionary<string, object>
                ?? throw new ArgumentException("The request body must be a JSON object.");
            // PUT is handled like MERGE, so fields missing from the body keep their values, where
            // OData's PUT replaces the whole entity.
            foreach (KeyValuePair<string, object> kv in values.Where(kv => kv.Key != "__metadata" && kv.Key != "Id"))
                item[FieldOf(list, kv.Key).Title] = kv.Value;
            item.Update();
            if (verb != "POST") { ctx.Response.StatusCode = 204; return true; }
            ctx.Response.AddHeader("Location", setUri + "(" + item.ID + ")");
            return Send(ctx, 201, "application/json", Json(new { d = Entity(list.GetItemById(item.ID), setUri) }));
        }
        catch (ArgumentException e) { return Error(ctx, 400, e.Message); }
    }

    // ---- browser support: _spPageContextInfo, ScriptLinks, list views

    internal static string PageContextScript(SPWeb web, SPList list) => "var _spPageContextInfo = " + Json(new Dictionary<string, object>
    {
        ["webServerRelativeUrl"] = web.ServerRelativeUrl, ["webAbsoluteUrl"] = web.Url, ["siteServerRelativeUrl"] = "/", ["siteAbsoluteUrl"] = web.Site.Url,
        ["webTitle"] = web.Title, ["webLanguage"] = 1033, ["currentLanguage"] = 1033, ["webUIVersion"] = 4, ["userId"] = web.CurrentUser.ID,
        ["userLoginName"] = web.CurrentUser.LoginName, ["pageListId"] = list == null ? null : Braced(list.ID)
    }) + ";\n";

    // Script URLs of the active features' ScriptLink custom actions (a relative ScriptSrc is under /_layouts/).
    internal static List<string> ScriptLinks(SPWeb web) => SPFarm.Local.ActiveFeatures.SelectMany(f => f.CustomActions)
        .Where(a => a.Location == "ScriptLink" && !string.IsNullOrEmpty(a.ScriptSrc)).OrderBy(a => a.Sequence).Select(a => a.ScriptSrc)
        .Select(s => s.StartsWith("~sitecollection/") ? s.Substring(15) : s.StartsWith("~site/") ? web.Combine(s.Substring(6)) : s.StartsWith("/") || s.Contains("://") ? s : "/_layouts/" + s).ToList();

    const string SelectionScript = @"var SP = window.SP || {}; SP.ListOperation = SP.ListOperation || {};
SP.ListOperation.Selection = {
  getSelectedItems: function () { var r = [], c = document.querySelectorAll('input.s4-itm-cbx');
for (var i = 0; i < c.length; i++) if (c[i].checked) r.push({ id: parseInt(c[i].value, 10), fsObjType: parseInt(c[i].getAttribute('data-fsobjtype'), 10) });
return r; },
  getSelectedList: function () { return _spPageContextInfo.pageListId; }
};
function RefreshCommandUI() { var b = document.querySelectorAll('button[data-enabled]');
  for (var i = 0; i < b.length; i++) { var ok = false; try { ok = eval(b[i].getAttribute('data-enabled')) === true; } catch (e) { } b[i].disabled = !ok; } }
window.addEventListener('load', RefreshCommandUI);
";

    static string Tokens(string s, SPWeb web, SPList list, SPListItem item, string source) => s?
        .Replace("{ItemId}", item?.ID.ToString()).Replace("{ListId}", Uri.EscapeDataString(Braced(list.ID))).Replace("{ItemUrl}", item == null ? "" : Uri.EscapeDataString(web.Combine(item.Url)))
        .Replace("{Source}", Uri.EscapeDataString(source)).Replace("{SiteUrl}", Uri.EscapeDataString(web.Url));

    static string Js(XElement handler, string attr) => handler?.Attribute(attr) == null ? null : Regex.Replace(handler.Attribute(attr).Value, "^javascript:", "", RegexOptions.IgnoreCase);

    /// <summary>
    /// Renders a plain HTML table of every field and item, with buttons taken from the list's
    /// CommandUIExtension Button elements and links from EditControlBlock actions, in place of
    /// SharePoint's list view web part and ribbon.
    /// </summary>
    static bool View(HttpContext ctx, SPWeb web, SPList list)
    {
        string source = ctx.Request.Url.AbsoluteUri;
        var sb = new StringBuilder("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"/><title>" + H(list.Title) + "</title>\n<script type=\"text/javascript\">"
            + PageContextScript(web, list) + SelectionScript + "</script>\n");
        foreach (string src in ScriptLinks(web)) sb.Append("<script type=\"text/javascript\" src=\"" + H(src) + "\"></script>\n");
        sb.Append("</head><body><h1>" + H(list.Title) + "</h1>\n<div id=\"Ribbon\">");
        foreach (XElement x in list.UserCustomActions.Where(a => !string.IsNullOrEmpty(a.CommandUIExtension)).OrderBy(a => a.Sequence).Select(a => XElement.Parse(a.CommandUIExtension)))
            foreach (XElement b in x.Descendants().Where(e => e.Name.LocalName == "Button"))
            {
                XElement h = x.Descendants().FirstOrDefault(e => e.Name.LocalName == "CommandUIHandler" && (string)e.Attribute("Command") == (string)b.Attribute("Command"));
                string enabled = Js(h, "EnabledScript");
                sb.Append("<button type=\"button\" id=\"" + H((string)b.Attribute("Id")) + "\" title=\"" + H((string)b.Attribute("ToolTipDescription")) + "\" onclick=\""
                    + H(Tokens(Js(h, "CommandAction"), web, list, null, source)) + "\"" + (enabled == null ? "" : " data-enabled=\"" + H(enabled) + "\" disabled=\"disabled\"")
                    + ">" + H((string)b.Attribute("LabelText")) + "</button>\n");
            }
        sb.Append("</div>\n<table id=\"ListItems\" border=\"1\"><tr><th></th>" + string.Concat(list.Fields.Select(f => "<th>" + H(f.Title) + "</th>")) + "<th>Actions</th></tr>\n");
        foreach (SPListItem item in list.Pick(r => true))
        {
            sb.Append("<tr><td><input type=\"checkbox\" class=\"s4-itm-cbx\" value=\"" + item.ID + "\" data-fsobjtype=\"" + (int)item.FileSystemObjectType
                + "\" title=\"" + H(item.Name) + "\" onclick=\"RefreshCommandUI()\"/></td>");
            foreach (SPField f in list.Fields)
            {
                object v = item.Get(f);
                string link = f.InternalName == "FileLeafRef" ? item.File?.ServerRelativeUrl : f.TypeAsString == "URL" && v != null ? new SPFieldUrlValue((string)v).Url : null;
                sb.Append("<td>" + (link == null ? H(v) : "<a href=\"" + H(link) + "\">" + H(v) + "</a>") + "</td>");
            }
            sb.Append("<td>" + string.Join(" ", list.UserCustomActions.Where(a => a.Location == "EditControlBlock").OrderBy(a => a.Sequence)
                .Select(a => "<a class=\"ecb\" href=\"" + H(Tokens(a.Url, web, list, item, source)) + "\">" + H(a.Title) + "</a>")) + "</td></tr>\n");
        }
        return Send(ctx, 200, "text/html", sb + "</table>\n<script type=\"text/javascript\">RefreshCommandUI();</script></body></html>");
    }

    // ---- /_layouts/ManageFeatures.aspx: site collection administrators; POST feature=<folder or Id>&action=activate|deactivate

    static bool ManageFeatures(HttpContext ctx, SPWeb web)
    {
        var sb = new StringBuilder("<!DOCTYPE html>\n<html><head><title>Site Collection Features</title></head><body><h1>Site Collection Features</h1>\n");
        if (!web.UserIsSiteAdmin) return Send(ctx, 403, "text/html", sb + "<p id=\"Error\">Access denied: only a site collection administrator can manage features.</p></body></html>");
        SPFarm farm = SPFarm.Local;
        if (ctx.Request.HttpMethod == "POST")
            try
            {
                string feature = ctx.Request.Form["feature"], action = ctx.Request.Form["action"];
                if (Eq(action, "activate")) farm.ActivateFeature(feature);
                else if (Eq(action, "deactivate")) farm.DeactivateFeature(feature);
                else throw new ArgumentException("action must be activate or deactivate.");
                ctx.Response.Redirect(ctx.Request.Path, false);
                return true;
            }
            catch (Exception e) { ctx.Response.StatusCode = 500; sb.Append("<p id=\"Error\">" + H(e.Message) + "</p>\n"); }
        sb.Append("<table border=\"1\"><tr><th>Folder</th><th>Title</th><th>Id</th><th>Scope</th><th>Status</th><th></th></tr>\n");
        // Every definition is listed whatever its Scope and toggled farm-wide, where SharePoint's
        // page shows only the features of the scope it is opened for and activates them there.
        foreach (SPFeatureDefinition d in farm.FeatureDefinitions)
        {
            bool on = farm.ActiveFeatures.Any(f => f.DefinitionId == d.Id);
            sb.Append("<tr><td>" + H(d.Name) + "</td><td>" + H(d.DisplayName) + "</td><td>" + d.Id + "</td><td>" + H(d.Scope) + "</td><td>" + (on ? "Active" : "Inactive")
                + "</td><td><form method=\"post\"><input type=\"hidden\" name=\"feature\" value=\"" + H(d.Name) + "\"/><input type=\"hidden\" name=\"action\" value=\""
                + (on ? "deactivate" : "activate") + "\"/><button type=\"submit\">" + (on ? "Deactivate" : "Activate") + "</button></form></td></tr>\n");
        }
        return Send(ctx, ctx.Response.StatusCode, "text/html", sb + "</table></body></html>");
    }
}
