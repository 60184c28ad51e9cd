// Replacement of the e-signature service: its whole state in memory (accounts, members, provisioning
// information, billing plans, envelopes, page tokens), seeded on first use from App_Data/service-data.xml.
// /state.xml shows the state in the same XML form as the seed (documents by size instead of bytes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using System.Web.Hosting;
using System.Xml.Linq;
using DocuSignSharePointIntegration.DSAPI_WebService;

namespace SignatureService
{
    public class Account { public string Id, Name; public int Allowed, Sent; public DateTime PeriodEnd; }

    public class Person
    {
        public string UserId, AccountId, UserName, Email, FirstName, LastName, Password, EncryptedPassword;
        public bool CanManageAccount, CanSendEnvelope, APIAccountWideAccess, AllowSendOnBehalfOf;
        public bool Is(string idOrEmail) { return Store.Same(UserId, idOrEmail) || Store.Same(Email, idOrEmail); }
    }

    public class Doc { public string Id, Name, Extension; public byte[] Bytes; }
    public class Recip { public string Id, UserName, Email, Type, Status; public int RoutingOrder; public DateTime? Time; }
    public class Field { public string Name, Value, Show, Required; }
    public class Provisioning { public string Name, Code, Password, Pgp; public int Allowed; }

    public class Env
    {
        public string Id, AccountId, SenderUserId, Subject, Blurb, Status;
        public DateTime Changed;
        public Dictionary<string, DateTime> Times = new Dictionary<string, DateTime>();
        public List<Doc> Docs = new List<Doc>();
        public List<Recip> Recips = new List<Recip>();
        public List<Field> Fields = new List<Field>();
        public void SetStatus(string status) { Status = status; Changed = Times[status] = DateTime.Now; }
    }

    // A sender page (Urls null) or signing page link.
    public class Token { public string EnvelopeId, RecipientId, ReturnUrl; public RequestRecipientTokenClientURLs Urls; }

    // The credentials of the X-DocuSign-Authentication header.
    public class Creds
    {
        public string User, Password, OnBehalfOf;
        public static Creds Read(HttpRequest request)
        {
            string h = request.Headers["X-DocuSign-Authentication"] ?? "";
            try
            {
                var x = XElement.Parse(h);
                return new Creds { User = (string)x.Element("Username"), Password = (string)x.Element("Password"), OnBehalfOf = (string)x.Element("SendOnBehalfOf") };
            }
            catch (Exception) // not well-formed: no credentials
            {
                return new Creds();
            }
        }
    }

    /// <summary>
    /// All state lives in these static lists for the life of the application domain and is only
    /// read from service-data.xml, never written back. Every change is lost on restart, unlike the
    /// real service, which keeps its accounts and envelopes.
    /// </summary>
    public static class Store
    {
        public static readonly object Lock = new object();
        public static readonly List<Account> Accounts = new List<Account>();
        public static readonly List<Person> Members = new List<Person>();
        public static readonly List<Provisioning> Provisionings = new List<Provisioning>();
        public static readonly List<KeyValuePair<string, string>> Plans = new List<KeyValuePair<string, string>>(); // id, name
        public static readonly List<Env> Envelopes = new List<Env>();
        public static readonly Dictionary<string, Token> Tokens = new Dictionary<string, Token>();

        static Store()
        {
            string path = HostingEnvironment.MapPath("~/App_Data/service-data.xml");
            if (path != null && File.Exists(path)) Load(XElement.Load(path));
        }

        public static bool Same(string a, string b) { return !string.IsNullOrEmpty(a) && string.Equals(a.Trim(), (b ?? "").Trim(), StringComparison.OrdinalIgnoreCase); }

        public static string Secret() { var b = new byte[24]; using (var r = RandomNumberGenerator.Create()) r.GetBytes(b); return Convert.ToBase64String(b); }

        // The request's own scheme://host:port.
        public static string Base(HttpRequest r) { return r.Url.Scheme + "://" + (r.Headers["Host"] ?? r.Url.Authority); }

        // Memberships whose user id or email and password (or encrypted password) match; the one in accountHint first.
        public static List<Person> Logins(string user, string password, string accountHint)
        {
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password)) return new List<Person>();
            return Members.Where(m => m.Is(user) && (m.Password == password || m.EncryptedPassword == password))
                .OrderBy(m => Same(m.AccountId, accountHint) ? 0 : 1).ToList();
        }

        public static Person Authenticate(Creds c, string accountHint) { return Logins(c.User, c.Password, accountHint).FirstOrDefault(); }

        public static Account AccountOf(string id) { return Accounts.FirstOrDefault(a => Same(a.Id, id)); }

        // The account's member with this email, if any.
        public static Person MemberOf(string accountId, string email) { return Members.FirstOrDefault(x => x.AccountId == accountId && Same(x.Email, email)); }

        // Counts one envelope against the allowance and marks it Sent; returns the refusal text when none remain.
        public static string Send(Env e)
        {
            var a = AccountOf(e.AccountId);
            if (a.Allowed > 0 && a.Sent >= a.Allowed)
                return "The account has no envelopes left: all " + a.Allowed + " envelopes of the billing period ending " + a.PeriodEnd.ToString("yyyy-MM-dd") + " have been sent.";
            a.Sent++;
            foreach (var r in e.Recips) r.Status = "Sent";
            e.SetStatus("Sent");
            return null;
        }

        public static string NewToken(Token t) { string id = Guid.NewGuid().ToString("N"); Tokens[id] = t; return id; }

        static void Load(XElement x)
        {
            Func<XElement, string, bool> flag = (e, n) => (bool?)e.Attribute(n) ?? false;
            foreach (var a in x.Elements("account"))
            {
                var acc = new Account { Id = (string)a.Attribute("id"), Name = (string)a.Attribute("name"), Allowed = (int?)a.Attribute("envelopesAllowed") ?? 0,
                    Sent = (int?)a.Attribute("envelopesSent") ?? 0, PeriodEnd = (DateTime?)a.Attribute("billingPeriodEnd") ?? DateTime.Today.AddMonths(1) };
                Accounts.Add(acc);
                foreach (var m in a.Elements("member"))
                    Members.Add(new Person { AccountId = acc.Id, UserId = (string)m.Attribute("userId"), UserName = (string)m.Attribute("userName"),
                        Email = (string)m.Attribute("email"), FirstName = (string)m.Attribute("firstName"), LastName = (string)m.Attribute("lastName"),
                        Password = (string)m.Attribute("password"), EncryptedPassword = (string)m.Attribute("encryptedPassword") ?? Secret(),
                        CanManageAccount = flag(m, "CanManageAccount"), CanSendEnvelope = flag(m, "CanSendEnvelope"),
                        APIAccountWideAccess = flag(m, "APIAccountWideAccess"), AllowSendOnBehalfOf = flag(m, "AllowSendOnBehalfOf") });
            }
            foreach (var p in x.Elements("provisioning"))
                Provisionings.Add(new Provisioning { Name = (string)p.Attribute("name"), Code = (string)p.Attribute("distributorCode"),
                    Password = (string)p.Attribute("distributorPassword"), Pgp = (string)p.Attribute("pgp"), Allowed = (int?)p.Attribute("envelopesAllowed") ?? 0 });
            foreach (var p in x.Elements("billingPlan"))
                Plans.Add(new KeyValuePair<string, string>((string)p.Attribute("id"), (string)p.Attribute("name")));
        }

        // An attribute, or nothing for a null value.
        static XAttribute A(string name, object value) { return value == null ? null : new XAttribute(name, value); }

        public static XElement ToXml()
        {
            return new XElement("state",
                Accounts.Select(a => new XElement("account", A("id", a.Id), A("name", a.Name), A("envelopesAllowed", a.Allowed), A("envelopesSent", a.Sent),
                    A("billingPeriodEnd", a.PeriodEnd),
                    Members.Where(m => m.AccountId == a.Id).Select(m => new XElement("member", A("userId", m.UserId), A("userName", m.UserName),
                        A("email", m.Email), A("firstName", m.FirstName), A("lastName", m.LastName), A("password", m.Password),
                        A("encryptedPassword", m.EncryptedPassword), A("CanManageAccount", m.CanManageAccount), A("CanSendEnvelope", m.CanSendEnvelope),
                        A("APIAccountWideAccess", m.APIAccountWideAccess), A("AllowSendOnBehalfOf", m.AllowSendOnBehalfOf))))),
                Provisionings.Select(p => new XElement("provisioning", A("name", p.Name), A("distributorCode", p.Code),
                    A("distributorPassword", p.Password), A("pgp", p.Pgp), A("envelopesAllowed", p.Allowed))),
                Plans.Select(p => new XElement("billingPlan", A("id", p.Key), A("name", p.Value))),
                Envelopes.Select(e => new XElement("envelope", A("id", e.Id), A("accountId", e.AccountId), A("sender", e.SenderUserId),
                    A("status", e.Status), A("subject", e.Subject), A("emailBlurb", e.Blurb), A("changed", e.Changed),
                    e.Times.Select(t => A(t.Key.ToLower(), t.Value)),
                    e.Docs.Select(d => new XElement("document", A("id", d.Id), A("name", d.Name), A("extension", d.Extension), A("size", d.Bytes.Length))),
                    e.Recips.Select(r => new XElement("recipient", A("id", r.Id), A("userName", r.UserName), A("email", r.Email), A("type", r.Type),
                        A("routingOrder", r.RoutingOrder), A("status", r.Status), A("time", r.Time))),
                    e.Fields.Select(f => new XElement("customField", A("name", f.Name), A("value", f.Value), A("show", f.Show), A("required", f.Required))))));
        }
    }
}
