// Stand-in for SharePoint's object model (Microsoft.SharePoint): site, webs, lists, items, folders, files, users, features, in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Xml.Linq;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;

namespace Microsoft.SharePoint;

public class SPException : Exception { public SPException(string message) : base(message) { } }
public enum SPFileSystemObjectType { Invalid = -1, File = 0, Folder = 1, Web = 2 }

[Flags]
public enum SPBasePermissions : ulong
{
    EmptyMask = 0, ViewListItems = 1, AddListItems = 2, EditListItems = 4, DeleteListItems = 8, ApproveItems = 0x10,
    OpenItems = 0x20, Open = 0x10000, ViewPages = 0x20000, ManageWeb = 0x40000000, FullMask = 0x7FFFFFFFFFFFFFFF
}

public class SPRoleDefinition
{
    public string Name { get; internal set; }
    public SPBasePermissions BasePermissions { get; internal set; }
    const SPBasePermissions Read = SPBasePermissions.ViewListItems | SPBasePermissions.OpenItems | SPBasePermissions.Open | SPBasePermissions.ViewPages;
    internal static SPBasePermissions For(string level)
    {
        switch ((level ?? "").ToLowerInvariant())
        {
            case "full control": return SPBasePermissions.FullMask;
            case "contribute": return Read | SPBasePermissions.AddListItems | SPBasePermissions.EditListItems | SPBasePermissions.DeleteListItems;
            case "read": return Read;
            default: throw new SPException("Unknown permission level '" + level + "' (Full Control, Contribute or Read).");
        }
    }
}
public class SPRoleDefinitionBindingCollection : List<SPRoleDefinition> { }

// Base of the collections: a snapshot is enumerated, so items may be added or removed meanwhile.
public abstract class SPBaseCollection<T> : IEnumerable<T>
{
    internal readonly List<T> All = new List<T>();
    public int Count { get { lock (SPFarm.Sync) return All.Count; } }
    public IEnumerator<T> GetEnumerator() { lock (SPFarm.Sync) return All.ToList().GetEnumerator(); }
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    internal static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
}

public class SPUser
{
    public int ID { get; internal set; }
    public string Name { get; internal set; }
    public string LoginName { get; internal set; }
    public string Email { get; internal set; }
    public bool IsSiteAdmin { get; internal set; }
    // Full Control, Contribute or Read, on every web (not SharePoint API).
    public string PermissionLevel { get; internal set; }
    /// <summary>
    /// SharePoint gives the binary security identifier; this stub gives the UTF-8 bytes of a text
    /// built from ID.
    /// </summary>
    public byte[] RawSid => System.Text.Encoding.UTF8.GetBytes("S-1-5-21-1000-" + ID);
    internal Dictionary<string, string> Profile;
}

public class SPContext
{
    public SPSite Site { get; private set; }
    public SPWeb Web { get; private set; }
    /// <summary>
    /// SharePoint gives null outside an HTTP request; this stub then gives a fresh context on the
    /// root web, and within a request it keeps one context per request, with the web found from the
    /// request path.
    /// </summary>
    public static SPContext Current
    {
        get
        {
            SPSite site = SPFarm.Local.Site;
            HttpContext h = HttpContext.Current;
            if (h == null) return new SPContext { Site = site, Web = site.RootWeb };
            var c = h.Items["SPContext"] as SPContext;
            if (c == null) h.Items["SPContext"] = c = new SPContext { Site = site, Web = site.FindWeb(h.Request.Path) };
            return c;
        }
    }
    // In a request SPRequestModule sets the user; outside one it is the farm's first user.
    internal static SPUser CurrentUser => HttpContext.Current?.Items["SPUser"] as SPUser ?? SPFarm.Local.Users[0];
}

public static class SPSecurity
{
    public delegate void CodeToRunElevated();
    /// <summary>
    /// SharePoint runs the delegate as the application pool account; this stub just calls it, so
    /// the code runs as the current user and SPContext.CurrentUser stays the same.
    /// </summary>
    public static void RunWithElevatedPrivileges(CodeToRunElevated secureCode) { secureCode(); }
}

public class SPServiceContext
{
    /// <summary>
    /// Ignores site and returns an empty context, unlike SharePoint, whose context links to the
    /// service applications of the site's web application.
    /// </summary>
    public static SPServiceContext GetContext(SPSite site) => new SPServiceContext();
}

public class SPSite : IDisposable
{
    internal readonly List<SPWeb> Webs = new List<SPWeb>();
    internal readonly List<SPFeature> ActiveFeatures = new List<SPFeature>();
    internal string DefaultUrl;
    public Guid ID { get; } = Guid.NewGuid();
    // The request's own scheme://host:port; outside a request the farm description's Url.
    public string Url
    {
        get
        {
            try { if (HttpContext.Current != null) return HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority); } catch (HttpException) { }
            return DefaultUrl;
        }
    }
    public string ServerRelativeUrl => "/";
    public SPWeb RootWeb => Webs[0];
    public SPWebCollection AllWebs { get { var c = new SPWebCollection(); c.All.AddRange(Webs); return c; } }
    /// <summary>
    /// SharePoint builds a new SPWeb on each OpenWeb call, which the caller must dispose; here
    /// every call returns the same in-memory SPWeb, so changes made through one reference show
    /// through all, and Dispose does nothing.
    /// </summary>
    public SPWeb OpenWeb(Guid gWebId) => Webs.FirstOrDefault(w => w.ID == gWebId) ?? throw new FileNotFoundException("There is no Web with the ID " + gWebId + ".");
    public SPWeb OpenWeb(string strUrl) => OpenWeb(strUrl, true);
    public SPWeb OpenWeb(string strUrl, bool requireExactUrl)
    {
        string path = Path(strUrl);
        return (requireExactUrl ? Webs.FirstOrDefault(w => SPWebCollection.Same(w.ServerRelativeUrl, path)) : FindWeb(path))
            ?? throw new FileNotFoundException("There is no Web named \"" + strUrl + "\".");
    }
    internal static string Path(string url)
    {
        if (Uri.TryCreate(url ?? "", UriKind.Absolute, out Uri u) && u.Scheme.StartsWith("http")) url = Uri.UnescapeDataString(u.AbsolutePath);
        return "/" + (url ?? "").Trim('/');
    }
    // The web whose URL is the longest prefix of the path.
    internal SPWeb FindWeb(string path) => Webs.Where(w => (Path(path) + "/").StartsWith(w.Combine(""), StringComparison.OrdinalIgnoreCase))
        .OrderByDescending(w => w.ServerRelativeUrl.Length).FirstOrDefault() ?? RootWeb;
    public void Dispose() { }
}

public class SPWebCollection : SPBaseCollection<SPWeb> { }

public class SPWeb : IDisposable
{
    internal SPWeb(SPSite site, string url) { Site = site; ServerRelativeUrl = SPSite.Path(url); Lists = new SPListCollection { Web = this }; }
    public Guid ID { get; } = Guid.NewGuid();
    public string Title { get; set; }
    public SPSite Site { get; }
    public string ServerRelativeUrl { get; }
    public string Url => Site.Url + (ServerRelativeUrl == "/" ? "" : ServerRelativeUrl);
    public SPListCollection Lists { get; }
    /// <summary>
    /// Has no effect in this stub: SharePoint refuses updates made during GET requests unless this
    /// is true, while here every update goes through.
    /// </summary>
    public bool AllowUnsafeUpdates { get; set; }
    public SPUser CurrentUser => SPContext.CurrentUser;
    public bool UserIsSiteAdmin => CurrentUser.IsSiteAdmin;
    public bool UserIsWebAdmin => UserIsSiteAdmin || DoesUserHavePermissions(SPBasePermissions.ManageWeb);
    /// <summary>
    /// Checks the user's one farm-wide permission level, which is the same on every web and list,
    /// not role assignments as SharePoint does.
    /// </summary>
    public bool DoesUserHavePermissions(SPBasePermissions permissionMask) => (SPRoleDefinition.For(CurrentUser.PermissionLevel) & permissionMask) == permissionMask;
    public SPRoleDefinitionBindingCollection AllRolesForCurrentUser =>
        new SPRoleDefinitionBindingCollection { new SPRoleDefinition { Name = CurrentUser.PermissionLevel, BasePermissions = SPRoleDefinition.For(CurrentUser.PermissionLevel) } };
    // Server-relative URL of a web-relative one.
    internal string Combine(string rel) => ServerRelativeUrl.TrimEnd('/') + "/" + rel.TrimStart('/');
    public void Dispose() { }
    public override string ToString() => Url;
}

public class SPListCollection : SPBaseCollection<SPList>
{
    internal SPWeb Web;
    public SPList this[Guid uniqueID] => All.FirstOrDefault(l => l.ID == uniqueID) ?? throw new SPException("List does not exist.");
    public SPList this[string strListName] => TryGetList(strListName) ?? throw new ArgumentException("List '" + strListName + "' does not exist.");
    public SPList TryGetList(string listTitle) => All.FirstOrDefault(l => Same(l.Title, listTitle));
    public void Delete(Guid uniqueID) { SPList l = this[uniqueID]; lock (SPFarm.Sync) All.Remove(l); }
    // baseType 1 = document library; url is web-relative ("Lists/Tasks").
    internal SPList Create(string title, string url, int baseType, int template, IEnumerable<SPField> fields)
    {
        if (TryGetList(title) != null) throw new SPException("A list with the title '" + title + "' already exists in this Web site.");
        SPList l = baseType == 1 ? new SPDocumentLibrary() : new SPList();
        l.ParentWeb = Web; l.Title = title; l.BaseType = baseType; l.BaseTemplate = template;
        l.RootFolder = new SPFolder(l, null, url.Trim('/'));
        l.Fields.All.AddRange(new[] { new SPField("ID", "ID", "Counter"), new SPField("Title", "Title", "Text"), new SPField("Created", "Created", "DateTime"), new SPField("Modified", "Modified", "DateTime") });
        if (baseType == 1) l.Fields.All.Add(new SPField("FileLeafRef", "Name", "File"));
        l.Fields.All.AddRange((fields ?? new SPField[0]).Where(f => !l.Fields.All.Any(x => x.InternalName == f.InternalName)));
        lock (SPFarm.Sync) All.Add(l);
        return l;
    }
}

public class SPField
{
    public SPField(string internalName, string title, string type) { InternalName = internalName; Title = title ?? internalName; TypeAsString = type ?? "Text"; }
    public string InternalName { get; }
    public string Title { get; }
    public string TypeAsString { get; }
    public bool ReadOnlyField => InternalName == "ID" || InternalName == "Created" || InternalName == "Modified" || InternalName == "FileLeafRef";
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    // The value SharePoint stores for this field type (Text <- true = "True", URL <- SPFieldUrlValue = "url, description").
    internal object Coerce(object v)
    {
        string s = v as string;
        if (v == null || v is DBNull || s == "") return null;
        try
        {
            switch (TypeAsString)
            {
                case "Integer": case "Counter": return s != null ? int.Parse(s.Trim(), Inv) : Convert.ToInt32(v, Inv);
                case "Number": case "Currency": return Convert.ToDouble(v, Inv);
                case "Boolean": return s != null ? s == "1" || SPListCollection.Same(s, "true") : Convert.ToBoolean(v, Inv);
                case "DateTime":
                    if (s == null) return Convert.ToDateTime(v, Inv);
                    Match m = Regex.Match(s, @"^/Date\((-?\d+)[^)]*\)/$");
                    return m.Success ? new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(long.Parse(m.Groups[1].Value)).ToLocalTime()
                        : DateTime.Parse(s, Inv, DateTimeStyles.RoundtripKind);
                default: return Convert.ToString(v, Inv);
            }
        }
        catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
        {
            throw new ArgumentException("Invalid " + TypeAsString + " value for field '" + Title + "': " + v, e);
        }
    }
    // CAML Eq / $filter eq: a stored value against a text value of this field's type.
    internal bool Same(object stored, string text)
    {
        object t;
        try { t = Coerce(text); } catch (ArgumentException) { return false; }
        return stored == null || t == null ? stored == t : stored is string a ? SPListCollection.Same(a, (string)t) : stored.Equals(t);
    }
}

public class SPFieldCollection : SPBaseCollection<SPField>
{
    internal SPField Find(string name) => All.FirstOrDefault(f => f.Title == name) ?? All.FirstOrDefault(f => f.InternalName == name)
        ?? All.FirstOrDefault(f => Same(f.Title, name) || Same(f.InternalName, name));
    /// <summary>
    /// SharePoint's indexer matches the display name only; this stub also accepts the internal
    /// name.
    /// </summary>
    public SPField this[string strDisplayName] => Find(strDisplayName) ?? throw new ArgumentException("No field '" + strDisplayName + "'.");
}

public class SPList
{
    internal readonly List<SPListItem> Rows = new List<SPListItem>();
    internal int NextId = 1;
    public Guid ID { get; } = Guid.NewGuid();
    public string Title { get; set; }
    public SPWeb ParentWeb { get; internal set; }
    public int BaseType { get; internal set; }
    public int BaseTemplate { get; internal set; }
    public bool OnQuickLaunch { get; set; }
    public bool Hidden { get; set; }
    public SPFolder RootFolder { get; internal set; }
    public SPFieldCollection Fields { get; } = new SPFieldCollection();
    public SPUserCustomActionCollection UserCustomActions { get; } = new SPUserCustomActionCollection();
    public string DefaultViewUrl => ParentWeb.Combine(RootFolder.Url + (BaseType == 1 ? "/Forms/AllItems.aspx" : "/AllItems.aspx"));
    public int ItemCount { get { lock (SPFarm.Sync) return Rows.Count; } }
    public SPRoleDefinitionBindingCollection AllRolesForCurrentUser => ParentWeb.AllRolesForCurrentUser;
    // Items and files (not folders), each a fresh copy: changes count on Update().
    public SPListItemCollection GetItems(params string[] fields) => Pick(r => r.Folder == null);
    /// <summary>
    /// The fields argument of the other overload is ignored. SharePoint's query returns by default
    /// the items and folders of the root folder and honours the whole CAML; this stub returns items
    /// from every folder but never folders, supports only Where, And and Eq, throws SPException on
    /// anything else, and ignores ordering, row limits and view fields.
    /// </summary>
    public SPListItemCollection GetItems(SPQuery query)
    {
        XElement where = string.IsNullOrWhiteSpace(query.Query) ? null : XElement.Parse("<Q>" + query.Query + "</Q>").Element("Where");
        return Pick(r => r.Folder == null && (where == null || Matches(where, r)));
    }
    internal SPListItemCollection Pick(Func<SPListItem, bool> p)
    {
        var c = new SPListItemCollection();
        lock (SPFarm.Sync) c.All.AddRange(Rows.Where(p).Select(r => r.Copy()));
        return c;
    }
    // CAML: <Where>, <And>, <Eq><FieldRef Name=".."/><Value Type="..">..</Value></Eq>
    bool Matches(XElement e, SPListItem r)
    {
        string op = e.Name.LocalName;
        if (op == "Where" || op == "And") return e.Elements().All(c => Matches(c, r));
        if (op != "Eq") throw new SPException("Unsupported CAML element <" + op + ">.");
        SPField f = Fields[(string)e.Element("FieldRef")?.Attribute("Name")];
        return f.Same(r.Get(f), (string)e.Element("Value"));
    }
    public SPListItem GetItemById(int id) => Pick(r => r.ID == id).FirstOrDefault() ?? throw new ArgumentException("Item does not exist.");
    public SPListItem AddItem() => new SPListItem(this);
    /// <summary>
    /// Ignores folderUrl and underlyingObjectType, so the item lands at the list root as a plain
    /// item, whereas SharePoint creates it under folderUrl, and as a folder for the Folder type.
    /// </summary>
    public SPListItem AddItem(string folderUrl, SPFileSystemObjectType underlyingObjectType, string leafName) => new SPListItem(this) { leaf = leafName };
    /// <summary>
    /// Does nothing: changes to Title, OnQuickLaunch or Hidden count at once here, while SharePoint
    /// saves them only on Update.
    /// </summary>
    public void Update() { }
}

public class SPDocumentLibrary : SPList { }

public class SPQuery
{
    public string Query { get; set; }
}

public class SPListItemCollection : SPBaseCollection<SPListItem>
{
    public SPListItem this[int index] => All[index];
    public SPListItem GetItemById(int id) => All.FirstOrDefault(i => i.ID == id) ?? throw new ArgumentException("Item does not exist.");
}

public class SPListItem
{
    internal Dictionary<string, object> Values = new Dictionary<string, object>();
    internal SPListItem origin; // the stored row this copy was read from; null until the first Update()
    internal string leaf;
    SPAttachmentCollection attachments;
    internal SPListItem(SPList list) { ParentList = list; }
    public SPList ParentList { get; }
    public int ID => Values.TryGetValue("ID", out object id) ? (int)id : 0;
    public SPFile File { get; internal set; }
    public SPFolder Folder { get; internal set; }
    public SPFileSystemObjectType FileSystemObjectType => Folder != null ? SPFileSystemObjectType.Folder : SPFileSystemObjectType.File;
    public string Name => File?.Name ?? Folder?.Name ?? leaf ?? ID + "_.000";
    // Web-relative URL.
    public string Url => File?.Url ?? Folder?.Url ?? ParentList.RootFolder.Url + "/" + ID + "_.000";
    public SPAttachmentCollection Attachments => attachments ?? (attachments = new SPAttachmentCollection { Item = this });
    internal object Get(SPField f) => f.InternalName == "FileLeafRef" ? Name : Values.TryGetValue(f.InternalName, out object v) ? v : null;
    public object this[string fieldName]
    {
        get => Get(ParentList.Fields[fieldName]);
        set { SPField f = ParentList.Fields[fieldName]; if (!f.ReadOnlyField) Values[f.InternalName] = f.Coerce(value); }
    }
    internal SPListItem Copy() => new SPListItem(ParentList) { origin = this, Values = new Dictionary<string, object>(Values), leaf = leaf, File = File, Folder = Folder, attachments = Attachments };
    public void Update()
    {
        lock (SPFarm.Sync)
        {
            if (origin == null)
            {
                Values["ID"] = ParentList.NextId++;
                Values["Created"] = DateTime.Now;
                origin = new SPListItem(ParentList) { leaf = leaf, File = File, Folder = Folder, attachments = Attachments };
                ParentList.Rows.Add(origin);
            }
            Values["Modified"] = DateTime.Now;
            origin.Values = new Dictionary<string, object>(Values);
        }
    }
    public void Delete()
    {
        lock (SPFarm.Sync)
        {
            File?.ParentFolder.Files.All.Remove(File);
            Folder?.ParentFolder.SubFolders.All.Remove(Folder);
            ParentList.Rows.Remove(origin ?? this);
        }
    }
}

public class SPAttachmentCollection : SPBaseCollection<string>
{
    internal readonly Dictionary<string, byte[]> Bytes = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
    internal SPListItem Item;
    // Web-relative folder of the item's attachments.
    public string UrlPrefix => Item.ParentList.RootFolder.Url + "/Attachments/" + Item.ID + "/";
    public void Add(string leafName, byte[] data)
    {
        lock (SPFarm.Sync)
        {
            if (Bytes.ContainsKey(leafName)) throw new SPException("Attachment " + leafName + " already exists.");
            All.Add(leafName); Bytes[leafName] = (byte[])data.Clone();
        }
    }
    public void Delete(string leafName)
    {
        lock (SPFarm.Sync)
        {
            if (!Bytes.Remove(leafName)) throw new ArgumentException("Attachment " + leafName + " does not exist.");
            All.RemoveAll(n => Same(n, leafName));
        }
    }
}

public class SPFieldUrlValue
{
    public SPFieldUrlValue() { }
    public SPFieldUrlValue(string fieldValue)
    {
        Match m = Regex.Match(fieldValue ?? "", @"^((?:[^,]|,,)*)(?:, (.*))?$", RegexOptions.Singleline);
        Url = m.Groups[1].Value.Replace(",,", ","); Description = m.Groups[2].Success ? m.Groups[2].Value : null;
    }
    public string Url { get; set; }
    public string Description { get; set; }
    public override string ToString() => (Url ?? "").Replace(",", ",,") + ", " + Description;
}

public class SPFolder
{
    readonly string url;
    internal SPFolder(SPList list, SPFolder parent, string url)
    {
        List = list; ParentFolder = parent; this.url = url; Name = url.Split('/').Last();
        SubFolders = new SPFolderCollection { Parent = this }; Files = new SPFileCollection { Folder = this };
    }
    internal SPList List { get; }
    public string Name { get; }
    public SPFolder ParentFolder { get; }
    // Web-relative URL, as "Shared Documents/Contracts".
    public string Url => ParentFolder == null ? url : ParentFolder.Url + "/" + Name;
    public string ServerRelativeUrl => List.ParentWeb.Combine(Url);
    public bool Exists => ParentFolder == null || ParentFolder.SubFolders.All.Contains(this);
    public Hashtable Properties { get; } = new Hashtable();
    public SPFolderCollection SubFolders { get; }
    public SPFileCollection Files { get; }
    /// <summary>
    /// Does nothing: changes to Properties count at once here, while SharePoint saves the property
    /// bag only on Update.
    /// </summary>
    public void Update() { }
}

public class SPFolderCollection : SPBaseCollection<SPFolder>
{
    internal SPFolder Parent;
    public SPFolder this[string urlOfFolder] => All.FirstOrDefault(f => Same(f.Name, urlOfFolder.Trim('/')))
        ?? throw new ArgumentException("Folder '" + urlOfFolder + "' does not exist in " + Parent.Url + ".");
    // Adds a subfolder (and its folder item); an existing one is returned.
    public SPFolder Add(string strUrl)
    {
        string name = strUrl.TrimEnd('/').Split('/').Last();
        lock (SPFarm.Sync)
        {
            SPFolder f = All.FirstOrDefault(x => Same(x.Name, name));
            if (f != null) return f;
            All.Add(f = new SPFolder(Parent.List, Parent, name));
            new SPListItem(Parent.List) { Folder = f }.Update();
            return f;
        }
    }
}

public class SPFileCollection : SPBaseCollection<SPFile>
{
    internal SPFolder Folder;
    public SPFile Add(string urlOfFile, byte[] file) => Add(urlOfFile, file, false);
    // Adds a file (and its list item); an existing one is replaced only with overwrite.
    public SPFile Add(string urlOfFile, byte[] file, bool overwrite)
    {
        string name = urlOfFile.Split('/').Last();
        lock (SPFarm.Sync)
        {
            SPFile f = All.FirstOrDefault(x => Same(x.Name, name));
            if (f != null && !overwrite) throw new SPException("A file with the name " + f.Url + " already exists.");
            if (f == null)
            {
                All.Add(f = new SPFile { ParentFolder = Folder, Name = name });
                new SPListItem(Folder.List) { File = f }.Update();
            }
            f.Bytes = (byte[])file.Clone();
            return f;
        }
    }
}

public class SPFile
{
    public enum SPCheckOutType { Online, Offline, None }
    internal byte[] Bytes;
    public string Name { get; internal set; }
    public SPFolder ParentFolder { get; internal set; }
    public string Url => ParentFolder.Url + "/" + Name;
    public string ServerRelativeUrl => ParentFolder.ServerRelativeUrl + "/" + Name;
    public long Length => Bytes.Length;
    /// <summary>
    /// Always None, and CheckIn does nothing, whereas SharePoint reports and changes the file's
    /// real checkout state.
    /// </summary>
    public SPCheckOutType CheckOutType => SPCheckOutType.None;
    public void CheckIn(string comment) { }
    public byte[] OpenBinary() => (byte[])Bytes.Clone();
    public SPListItem Item => ParentFolder.List.Pick(r => r.File == this).FirstOrDefault();
}

public class SPUserCustomAction
{
    internal SPUserCustomActionCollection Owner;
    public Guid Id { get; } = Guid.NewGuid();
    public string Title { get; set; }
    public string Description { get; set; }
    public string Location { get; set; }
    public int Sequence { get; set; }
    public string Url { get; set; }
    public string ImageUrl { get; set; }
    public string ScriptSrc { get; set; }
    public string CommandUIExtension { get; set; }
    public void Update() { lock (SPFarm.Sync) if (Owner != null && !Owner.All.Contains(this)) Owner.All.Add(this); }
    public void Delete() { lock (SPFarm.Sync) Owner?.All.Remove(this); }
}

public class SPUserCustomActionCollection : SPBaseCollection<SPUserCustomAction>
{
    public SPUserCustomAction this[Guid id] => All.FirstOrDefault(a => a.Id == id);
    // A new action; it joins the collection on its Update().
    public SPUserCustomAction Add() => new SPUserCustomAction { Owner = this };
}

// A feature folder: Feature.xml (Id, Title, Scope, ReceiverAssembly, ReceiverClass, ElementManifests).
public class SPFeatureDefinition
{
    readonly XElement x;
    internal SPFeatureDefinition(string dir) { RootDirectory = dir; x = XDocument.Load(Path.Combine(dir, "Feature.xml")).Root; }
    public string RootDirectory { get; }
    public string Name => Path.GetFileName(RootDirectory);
    public Guid Id => Guid.Parse((string)x.Attribute("Id"));
    public string DisplayName => (string)x.Attribute("Title");
    public string Scope => (string)x.Attribute("Scope") ?? "Site";
    public string ReceiverAssembly => (string)x.Attribute("ReceiverAssembly");
    public string ReceiverClass => (string)x.Attribute("ReceiverClass");
    internal IEnumerable<XElement> Manifests => x.Descendants().Where(e => e.Name.LocalName == "ElementManifest")
        .Select(e => XDocument.Load(Path.Combine(RootDirectory, ((string)e.Attribute("Location")).Replace('\\', '/'))).Root);
    internal SPFeatureReceiver CreateReceiver()
    {
        if (string.IsNullOrEmpty(ReceiverClass) || string.IsNullOrEmpty(ReceiverAssembly)) return null;
        string name = new AssemblyName(ReceiverAssembly).Name; // by simple name: the version in Feature.xml is not checked
        Assembly asm = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name) ?? Assembly.Load(name);
        return (SPFeatureReceiver)Activator.CreateInstance(asm.GetType(ReceiverClass, true));
    }
}

public class SPFeature
{
    internal readonly List<SPUserCustomAction> CustomActions = new List<SPUserCustomAction>();
    public SPFeatureDefinition Definition { get; internal set; }
    public Guid DefinitionId => Definition.Id;
    // The SPSite (Scope="Site") or SPWeb (Scope="Web").
    public object Parent { get; internal set; }
}

public class SPFeatureReceiverProperties
{
    public SPFeature Feature { get; internal set; }
}

public abstract class SPFeatureReceiver
{
    public virtual void FeatureActivated(SPFeatureReceiverProperties properties) { }
    public virtual void FeatureDeactivating(SPFeatureReceiverProperties properties) { }
}

// "Working on it" page: Begin writes LeadingHTML and flushes; End sends the browser to a URL and ends the request.
public class SPLongOperation : IDisposable
{
    public SPLongOperation(Page page) { }
    public string LeadingHTML { get; set; }
    public string TrailingHTML { get; set; }
    public void Begin()
    {
        HttpResponse r = HttpContext.Current.Response;
        r.ContentType = "text/html";
        r.Write("<!DOCTYPE html><html><head><title>Working on it...</title></head><body><div id=\"LongOperationLeadingHTML\">" + LeadingHTML
            + "</div><div id=\"LongOperationTrailingHTML\">" + TrailingHTML + "</div>");
        r.Flush();
    }
    public void End(string strProgressPage, SPRedirectFlags rgfRedirect, HttpContext context, string queryString)
    {
        if (!SPUtility.FirstEnd(context)) return;
        string url = strProgressPage ?? "";
        if (!string.IsNullOrEmpty(queryString)) url += (url.Contains("?") ? "&" : "?") + queryString;
        context.Response.Write("<script type=\"text/javascript\">window.location.replace(" + HttpUtility.JavaScriptStringEncode(url, true) + ");</script></body></html>");
        if ((rgfRedirect & SPRedirectFlags.DoNotEndResponse) == 0) context.Response.End();
    }
    public void Dispose() { }
}
