// Stand-in for SharePoint's object model: the farm (loaded from the farm description, format: example/farm.xml), feature activation, diagnostics.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml.Linq;

namespace Microsoft.SharePoint.Administration;

/// <summary>
/// Unlike SharePoint, where SPFarm.Local is null on a server outside a farm and farm objects live
/// in the configuration database, this stub keeps one farm in memory, built from an XML description
/// on first use, so Local never gives null but throws when the description can't be loaded.
/// </summary>
public class SPFarm
{
    internal static readonly object Sync = new object();
    static SPFarm local;
    internal readonly List<SPDiagnosticsServiceBase> Services = new List<SPDiagnosticsServiceBase>();
    string root;

    // The farm, loaded on first use from the appSetting FarmDescription (default ~/App_Data/farm.xml).
    public static SPFarm Local { get { lock (Sync) return local ?? Load(ConfigurationManager.AppSettings["FarmDescription"] ?? "~/App_Data/farm.xml", null); } }

    // Loads a farm description and makes it SPFarm.Local (not SharePoint API). "~/" is siteRoot
    // (default: the ASP.NET application folder, else the parent of the description's folder).
    public static SPFarm Load(string farmDescription, string siteRoot)
    {
        lock (Sync)
        {
            siteRoot = siteRoot ?? HttpRuntime.AppDomainAppPath;
            string file = farmDescription.StartsWith("~/") && siteRoot != null ? Path.Combine(siteRoot, farmDescription.Substring(2)) : Path.GetFullPath(farmDescription);
            var farm = new SPFarm { root = siteRoot ?? Path.GetDirectoryName(Path.GetDirectoryName(file)) };
            XElement x = XDocument.Load(file).Root, s = x.Element("Site") ?? new XElement("Site");
            farm.LogPath = farm.MapPath((string)x.Attribute("LogPath") ?? "~/App_Data/trace.log");
            farm.FeaturesPath = farm.MapPath((string)x.Attribute("FeaturesPath") ?? "~/FEATURES");
            foreach (XElement u in x.Elements("User"))
                farm.Users.Add(new SPUser
                {
                    ID = (int?)u.Attribute("Id") ?? farm.Users.Count + 1, LoginName = (string)u.Attribute("LoginName"),
                    Name = (string)u.Attribute("Name") ?? (string)u.Attribute("LoginName"), Email = (string)u.Attribute("Email") ?? "",
                    IsSiteAdmin = (bool?)u.Attribute("SiteAdmin") ?? false, PermissionLevel = (string)u.Attribute("Permission") ?? "Read",
                    Profile = u.Element("Profile")?.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value)
                });
            if (farm.Users.Count == 0) throw new SPException("The farm description names no User.");
            farm.Users.ForEach(u => SPRoleDefinition.For(u.PermissionLevel));
            farm.Site = new SPSite { DefaultUrl = ((string)s.Attribute("Url") ?? "http://localhost").TrimEnd('/') };
            foreach (XElement w in s.Elements("Web").DefaultIfEmpty(new XElement("Web")))
            {
                var web = new SPWeb(farm.Site, (string)w.Attribute("Url") ?? "/") { Title = (string)w.Attribute("Title") ?? "Home" };
                farm.Site.Webs.Add(web);
                foreach (XElement l in w.Elements("List"))
                {
                    string title = (string)l.Attribute("Title");
                    SPList list = web.Lists.Create(title, (string)l.Attribute("Url") ?? title, (int?)l.Attribute("BaseType") ?? 0, (int?)l.Attribute("TemplateType") ?? 100, l.Elements("Field").Select(ParseField));
                    list.OnQuickLaunch = (bool?)l.Attribute("OnQuickLaunch") ?? true;
                    list.Hidden = (bool?)l.Attribute("Hidden") ?? false;
                    LoadFolder(list.RootFolder, l);
                    foreach (XElement i in l.Elements("Item"))
                    {
                        SPListItem item = list.AddItem();
                        foreach (XElement v in i.Elements("Value")) item[(string)v.Attribute("Field")] = v.Value;
                        item.Update();
                    }
                }
            }
            local = farm;
            foreach (XElement f in s.Elements("Feature"))
            {
                string name = (string)f.Attribute("Name") ?? (string)f.Attribute("Id");
                try { farm.ActivateFeature(name); }
                catch (Exception e) { SPDiagnosticsService.Local.WriteTrace(0, SPDiagnosticsService.Unknown, TraceSeverity.High, "Activating feature " + name + " at farm load failed: " + e); }
            }
            return farm;
        }
    }

    static SPField ParseField(XElement f) => new SPField((string)f.Attribute("Name"), (string)f.Attribute("DisplayName"), (string)f.Attribute("Type"));

    static void LoadFolder(SPFolder folder, XElement e)
    {
        foreach (XElement p in e.Elements("Property")) folder.Properties[(string)p.Attribute("Name")] = (string)p.Attribute("Value");
        foreach (XElement f in e.Elements("File"))
        {
            SPFile file = folder.Files.Add((string)f.Attribute("Name"), System.Text.Encoding.UTF8.GetBytes(f.Value.Trim()));
            if (f.Attribute("Title") != null) { SPListItem i = file.Item; i["Title"] = (string)f.Attribute("Title"); i.Update(); }
        }
        foreach (XElement f in e.Elements("Folder")) LoadFolder(folder.SubFolders.Add((string)f.Attribute("Name")), f);
    }

    string MapPath(string p) => p.StartsWith("~/") ? Path.Combine(root, p.Substring(2)) : Path.GetFullPath(p);

    // The farm's users; the first one is the user of code run outside a request.
    public List<SPUser> Users { get; } = new List<SPUser>();
    // The one site collection (not SharePoint API, like the members below).
    public SPSite Site { get; private set; }
    // The trace log file WriteTrace appends to.
    public string LogPath { get; private set; }
    // Folder holding one folder (with Feature.xml) per feature.
    public string FeaturesPath { get; private set; }

    // A user by login name, with or without its domain part (case-insensitive).
    public SPUser FindUser(string login) => Users.FirstOrDefault(u => SPListCollection.Same(u.LoginName, login))
        ?? Users.FirstOrDefault(u => SPListCollection.Same(u.LoginName.Split('\\').Last(), login));

    /// <summary>
    /// SharePoint lists the feature definitions installed in its configuration database; this stub
    /// scans FeaturesPath anew on every read and takes each subfolder that holds a Feature.xml.
    /// </summary>
    public IEnumerable<SPFeatureDefinition> FeatureDefinitions => !Directory.Exists(FeaturesPath) ? new SPFeatureDefinition[0]
        : Directory.GetDirectories(FeaturesPath).Where(d => File.Exists(Path.Combine(d, "Feature.xml"))).OrderBy(d => d).Select(d => new SPFeatureDefinition(d)).ToList();

    public IEnumerable<SPFeature> ActiveFeatures { get { lock (Sync) return Site.ActiveFeatures.ToList(); } }

    SPFeatureDefinition Definition(string nameOrId) =>
        FeatureDefinitions.FirstOrDefault(d => SPListCollection.Same(d.Name, nameOrId) || (Guid.TryParse(nameOrId, out Guid g) && d.Id == g))
        ?? throw new SPException("Feature '" + nameOrId + "' is not installed in this farm (" + FeaturesPath + ").");

    // Creates the feature's ListInstances in every web, adds its CustomActions, then calls FeatureActivated.
    public SPFeature ActivateFeature(string nameOrId)
    {
        lock (Sync)
        {
            SPFeatureDefinition def = Definition(nameOrId);
            if (Site.ActiveFeatures.Any(f => f.DefinitionId == def.Id)) throw new SPException("Feature '" + def.DisplayName + "' (ID: " + def.Id + ") is already activated.");
            var feature = new SPFeature { Definition = def, Parent = def.Scope == "Web" ? (object)Site.RootWeb : Site };
            List<XElement> elements = def.Manifests.SelectMany(m => m.Elements()).ToList();
            // SharePoint creates a ListInstance only in the web the feature is activated on, or in
            // the root web for a site-scoped feature; this stub creates it in every web of the
            // site that has no list of that title yet.
            foreach (XElement li in elements.Where(e => e.Name.LocalName == "ListInstance"))
            {
                XElement t = elements.FirstOrDefault(e => e.Name.LocalName == "ListTemplate" && (string)e.Attribute("Type") == (string)li.Attribute("TemplateType"));
                string schema = Path.Combine(def.RootDirectory, (string)t?.Attribute("Name") ?? "-", "Schema.xml");
                List<SPField> fields = File.Exists(schema) ? XDocument.Load(schema).Descendants().Where(e => e.Name.LocalName == "Field").Select(ParseField).ToList() : null;
                foreach (SPWeb web in Site.Webs.Where(w => w.Lists.TryGetList((string)li.Attribute("Title")) == null))
                    web.Lists.Create((string)li.Attribute("Title"), (string)li.Attribute("Url"), (int?)t?.Attribute("BaseType") ?? 0, (int?)li.Attribute("TemplateType") ?? 100, fields)
                        .OnQuickLaunch = SPListCollection.Same((string)li.Attribute("OnQuickLaunch"), "TRUE");
            }
            feature.CustomActions.AddRange(elements.Where(e => e.Name.LocalName == "CustomAction").Select(ca => new SPUserCustomAction
            {
                Title = (string)ca.Attribute("Title"), Location = (string)ca.Attribute("Location"), ScriptSrc = (string)ca.Attribute("ScriptSrc"),
                Sequence = (int?)ca.Attribute("Sequence") ?? 0, Url = (string)ca.Elements().FirstOrDefault(e => e.Name.LocalName == "UrlAction")?.Attribute("Url"),
                CommandUIExtension = ca.Elements().FirstOrDefault(e => e.Name.LocalName == "CommandUIExtension")?.ToString()
            }));
            Site.ActiveFeatures.Add(feature);
            try { def.CreateReceiver()?.FeatureActivated(new SPFeatureReceiverProperties { Feature = feature }); }
            catch { Site.ActiveFeatures.Remove(feature); throw; }
            return feature;
        }
    }

    // Calls FeatureDeactivating, then drops the feature and its custom actions.
    public void DeactivateFeature(string nameOrId)
    {
        lock (Sync)
        {
            SPFeatureDefinition def = Definition(nameOrId);
            SPFeature feature = Site.ActiveFeatures.FirstOrDefault(f => f.DefinitionId == def.Id) ?? throw new SPException("Feature '" + def.DisplayName + "' is not activated.");
            def.CreateReceiver()?.FeatureDeactivating(new SPFeatureReceiverProperties { Feature = feature });
            Site.ActiveFeatures.Remove(feature);
        }
    }

    internal void Register(SPDiagnosticsServiceBase service, bool add)
    {
        lock (Sync)
        {
            Services.RemoveAll(s => s.GetType() == service.GetType() && s.Name == service.Name);
            if (add) Services.Add(service);
        }
    }

    // The whole farm as XML (served at /_vti_bin/farm.xml).
    public XDocument ToXml()
    {
        lock (Sync)
            return new XDocument(new XElement("Farm", A("LogPath", LogPath), A("FeaturesPath", FeaturesPath),
                Services.Select(s => new XElement("Service", A("Name", s.Name), A("Type", s.GetType().FullName))),
                Users.Select(u => new XElement("User", A("Id", u.ID), A("LoginName", u.LoginName), A("Name", u.Name), A("Email", u.Email), A("SiteAdmin", u.IsSiteAdmin), A("Permission", u.PermissionLevel))),
                new XElement("Site", A("Id", Site.ID), A("Url", Site.Url),
                    Site.ActiveFeatures.Select(f => new XElement("Feature", A("Id", f.DefinitionId), A("Name", f.Definition.Name), A("Title", f.Definition.DisplayName), f.CustomActions.Select(ActionXml))),
                    Site.Webs.Select(w => new XElement("Web", A("Id", w.ID), A("Url", w.ServerRelativeUrl), A("Title", w.Title), w.Lists.All.Select(ListXml))))));
    }

    static XAttribute A(string name, object value) => value == null ? null : new XAttribute(name, S(value));
    static string S(object v) => v is DateTime d ? d.ToString("o") : Convert.ToString(v, CultureInfo.InvariantCulture);

    static XElement ActionXml(SPUserCustomAction a) => new XElement("CustomAction", A("Id", a.Id), A("Title", a.Title), A("Location", a.Location), A("Sequence", a.Sequence),
        A("Url", a.Url), A("ImageUrl", a.ImageUrl), A("ScriptSrc", a.ScriptSrc), a.CommandUIExtension == null ? null : new XElement("CommandUIExtension", a.CommandUIExtension));

    static XElement ListXml(SPList l) => new XElement("List", A("Id", l.ID), A("Title", l.Title), A("BaseType", l.BaseType), A("TemplateType", l.BaseTemplate),
        A("DefaultViewUrl", l.DefaultViewUrl), A("OnQuickLaunch", l.OnQuickLaunch), A("Hidden", l.Hidden),
        l.Fields.All.Select(f => new XElement("Field", A("Name", f.InternalName), A("DisplayName", f.Title), A("Type", f.TypeAsString))),
        l.UserCustomActions.All.Select(ActionXml), FolderXml(l.RootFolder, "RootFolder"),
        l.Rows.Select(r => new XElement("Item", A("Id", r.ID), A("Name", r.Name), A("Url", r.Url),
            l.Fields.All.Select(f => r.Get(f) == null ? null : new XElement("Value", A("Field", f.Title), A("Name", f.InternalName), S(r.Get(f)))),
            r.Attachments.Bytes.Select(a => new XElement("Attachment", A("Name", a.Key), A("Length", a.Value.Length))))));

    static XElement FolderXml(SPFolder f, string tag) => new XElement(tag, A("Name", f.Name), A("ServerRelativeUrl", f.ServerRelativeUrl),
        f.Properties.Keys.Cast<object>().Select(k => new XElement("Property", A("Name", k), A("Value", f.Properties[k]))),
        f.Files.All.Select(x => new XElement("File", A("Name", x.Name), A("ServerRelativeUrl", x.ServerRelativeUrl), A("Length", x.Length))),
        f.SubFolders.All.Select(s => FolderXml(s, "Folder")));
}

public enum TraceSeverity { None = 0, Unexpected = 10, Monitorable = 15, High = 20, Medium = 50, Verbose = 100, VerboseEx = 200 }
public enum EventSeverity { None = 0, ErrorCritical = 1, Error = 10, Warning = 50, Information = 80, Verbose = 100 }

public class SPDiagnosticsCategory
{
    public SPDiagnosticsCategory(string name, TraceSeverity traceDefault, EventSeverity eventDefault) { Name = name; TraceSeverity = traceDefault; EventSeverity = eventDefault; }
    public string Name { get; }
    public TraceSeverity TraceSeverity { get; set; }
    public EventSeverity EventSeverity { get; set; }
    public SPDiagnosticsArea Area { get; internal set; }
}

public class SPDiagnosticsArea
{
    public SPDiagnosticsArea(string name, IEnumerable<SPDiagnosticsCategory> categories)
    {
        Name = name;
        foreach (SPDiagnosticsCategory c in categories) { c.Area = this; Categories.Add(c); }
    }
    public string Name { get; }
    public SPDiagnosticsCategoryCollection Categories { get; } = new SPDiagnosticsCategoryCollection();
}

public class SPDiagnosticsCategoryCollection : KeyedCollection<string, SPDiagnosticsCategory>
{
    protected override string GetKeyForItem(SPDiagnosticsCategory item) => item.Name;
    public new SPDiagnosticsCategory this[string name] => Contains(name) ? base[name] : null;
}

public class SPDiagnosticsAreaCollection : KeyedCollection<string, SPDiagnosticsArea>
{
    protected override string GetKeyForItem(SPDiagnosticsArea item) => item.Name;
    public new SPDiagnosticsArea this[string name] => Contains(name) ? base[name] : null;
}

public abstract class SPDiagnosticsServiceBase
{
    static readonly object fileLock = new object();
    SPDiagnosticsAreaCollection areas;
    protected SPDiagnosticsServiceBase() { }
    protected SPDiagnosticsServiceBase(string name, SPFarm farm) { Name = name; Farm = farm; }
    public string Name { get; set; }
    public SPFarm Farm { get; }
    public SPDiagnosticsAreaCollection Areas
    {
        get
        {
            if (areas == null) { var a = new SPDiagnosticsAreaCollection(); foreach (SPDiagnosticsArea x in ProvideAreas() ?? new SPDiagnosticsArea[0]) a.Add(x); areas = a; }
            return areas;
        }
    }
    protected virtual IEnumerable<SPDiagnosticsArea> ProvideAreas() => Enumerable.Empty<SPDiagnosticsArea>();

    // Appends "time, area, category, severity, message" (tab-separated) to the farm's trace log.
    public void WriteTrace(uint id, SPDiagnosticsCategory category, TraceSeverity severity, string output, params object[] data)
    {
        // SharePoint sends traces to its ULS log; this stub writes them to a plain text file and
        // skips them when the severity is None or more verbose than the category's setting.
        if (category == null || severity == TraceSeverity.None || severity > category.TraceSeverity) return;
        string message = data != null && data.Length > 0 ? string.Format(output, data) : output;
        string path = (Farm ?? SPFarm.Local).LogPath;
        lock (fileLock)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.AppendAllText(path, string.Join("\t", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), category.Area?.Name, category.Name, severity,
                (message ?? "").Replace("\r", "").Replace("\n", " | ")) + Environment.NewLine);
        }
    }

    // Update registers the service in the farm (GetLocal finds it); Delete, Unprovision and Uncache unregister it.
    public virtual void Update(bool ensure) => (Farm ?? SPFarm.Local).Register(this, true);
    /// <summary>
    /// In SharePoint these save to or remove from the configuration database, and Uncache only
    /// drops a locally cached copy; here each one just edits the farm's in-memory list, and Uncache
    /// unregisters the service just as Delete does.
    /// </summary>
    public virtual void Delete() => (Farm ?? SPFarm.Local).Register(this, false);
    public virtual void Unprovision() => Delete();
    public virtual void Uncache() => Delete();
    public static T GetLocal<T>() where T : SPDiagnosticsServiceBase { lock (SPFarm.Sync) return SPFarm.Local.Services.OfType<T>().FirstOrDefault(); }
}

public sealed class SPDiagnosticsService : SPDiagnosticsServiceBase
{
    static SPDiagnosticsService local;
    SPDiagnosticsService() : base("SPDiagnosticsService", null) { }
    public static SPDiagnosticsService Local => local ?? (local = new SPDiagnosticsService());
    internal static SPDiagnosticsCategory Unknown => Local.Areas["SharePoint Foundation"].Categories["Unknown"];
    /// <summary>
    /// SharePoint's diagnostics service offers many areas and categories; this stub offers one
    /// category, Unknown in the SharePoint Foundation area, traced up to Verbose.
    /// </summary>
    protected override IEnumerable<SPDiagnosticsArea> ProvideAreas() =>
        new[] { new SPDiagnosticsArea("SharePoint Foundation", new[] { new SPDiagnosticsCategory("Unknown", TraceSeverity.Verbose, EventSeverity.Information) }) };
}
