// Replacement of the e-signature service: the API web service (api/3.0/dsapi.asmx), answering the
// generated client DSAPI_WebService.APIService with its own data types (document/literal, wrapped, <Name>Result:
// the ASMX defaults, as in the client).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using DocuSignSharePointIntegration.DSAPI_WebService;

namespace SignatureService
{
    // SOAP faults with a <detail><ErrorCode/><ErrorReason/></detail>, and the texts the site looks for.
    public static class Fault
    {
        public const string BadLogin = "One or both of Username and Password are invalid.";
        public const string NoSobo = "This user lacks sufficient permissions to send on behalf of other users.";
        public const string NoSend = "This user lacks sufficient permissions to send envelopes.";
        public const string NoManage = "This user lacks sufficient permissions to manage the account.";
        public const string NotRecipient = "The recipient you have identified is not a valid recipient of the specified envelope.";
        public const string UnknownUser = "The UserID did not identify a user in the system.";
        public const string NoMembership = "The UserID does not have a valid membership in the account.";

        public static SoapException Of(string code, string message)
        {
            var doc = new XmlDocument();
            XmlElement detail = doc.CreateElement(SoapException.DetailElementName.Name, SoapException.DetailElementName.Namespace);
            detail.AppendChild(doc.CreateElement("ErrorCode")).InnerText = code;
            detail.AppendChild(doc.CreateElement("ErrorReason")).InnerText = message;
            return new SoapException(message, SoapException.ClientFaultCode, "", detail);
        }
    }

    [WebService(Namespace = Ns), WebServiceBinding(Name = "APIServiceSoap", Namespace = Ns)]
    public class DsApi : WebService
    {
        const string Ns = "http://www.docusign.net/API/3.0";

        [WebMethod, SoapDocumentMethod(Ns + "/CreateEnvelope")]
        public EnvelopeStatus CreateEnvelope(Envelope Envelope) { lock (Store.Lock) return Create(Envelope, false); }

        [WebMethod, SoapDocumentMethod(Ns + "/CreateAndSendEnvelope")]
        public EnvelopeStatus CreateAndSendEnvelope(Envelope Envelope) { lock (Store.Lock) return Create(Envelope, true); }

        [WebMethod, SoapDocumentMethod(Ns + "/RequestSenderToken")]
        public string RequestSenderToken(string EnvelopeID, string AccountID, string ReturnURL)
        {
            lock (Store.Lock)
            {
                Env e = Find(EnvelopeID, Acting(AccountID));
                if (e.Status != "Created") throw Fault.Of("ENVELOPE_INVALID_STATUS", "Only a draft envelope can be opened for sending; this one is " + e.Status + ".");
                // The link points at this application's own sender.aspx on the request's host, not
                // at the real service's sending page.
                return Store.Base(Context.Request) + "/sender.aspx?t=" + Store.NewToken(new Token { EnvelopeId = e.Id, ReturnUrl = ReturnURL });
            }
        }

        [WebMethod, SoapDocumentMethod(Ns + "/RequestRecipientToken")]
        public string RequestRecipientToken(string EnvelopeID, string ClientUserID, string Username, string Email,
            RequestRecipientTokenAuthenticationAssertion AuthenticationAssertion, RequestRecipientTokenClientURLs ClientURLs)
        {
            lock (Store.Lock)
            {
                Env e = Find(EnvelopeID, Acting(null));
                // Only user name and email pick the recipient here. ClientUserID and
                // AuthenticationAssertion are ignored, while the real service also requires the
                // ClientUserID to match the one the recipient was created with.
                Recip r = e.Recips.FirstOrDefault(x => Store.Same(x.UserName, Username) && Store.Same(x.Email, Email));
                if (r == null) throw Fault.Of("INVALID_RECIPIENT_ID", Fault.NotRecipient);
                if (e.Status == "Created") throw Fault.Of("ENVELOPE_INVALID_STATUS", "The envelope has not been sent yet.");
                return Store.Base(Context.Request) + "/signing.aspx?t=" + Store.NewToken(new Token { EnvelopeId = e.Id, RecipientId = r.Id, Urls = ClientURLs });
            }
        }

        [WebMethod, SoapDocumentMethod(Ns + "/RequestStatusCodes")]
        public FilteredEnvelopeStatusChanges RequestStatusCodes(EnvelopeStatusFilter EnvelopeStatusFilter)
        {
            lock (Store.Lock)
            {
                var f = EnvelopeStatusFilter ?? new EnvelopeStatusFilter();
                Person m = Acting(f.AccountId);
                if (!string.IsNullOrEmpty(f.AccountId) && !Store.Same(f.AccountId, m.AccountId)) throw Fault.Of("USER_NOT_ACCOUNT_MEMBER", Fault.NoMembership);
                DateTime begin = f.BeginDateTime == null ? DateTime.MinValue : f.BeginDateTime.Value;
                if (begin.Kind == DateTimeKind.Utc) begin = begin.ToLocalTime();
                if (begin.Year >= 9999) begin = DateTime.MinValue; // MaxValue: no earlier check, so all
                var ids = f.EnvelopeIds == null ? null : new HashSet<string>(f.EnvelopeIds.Where(i => i != null), StringComparer.OrdinalIgnoreCase);
                int start;
                int.TryParse(f.StartAtIndex, out start);
                var page = Store.Envelopes.Where(e => e.AccountId == m.AccountId && (ids == null || ids.Contains(e.Id)) && e.Changed >= begin)
                    .Skip(start).Take(100).Select(e => new EnvelopeStatusChange { EnvelopeID = e.Id, Status = Code(e.Status) }).ToArray();
                return new FilteredEnvelopeStatusChanges { ResultSetSize = page.Length, EnvelopeStatusChanges = page };
            }
        }

        [WebMethod, SoapDocumentMethod(Ns + "/RequestDocumentPDFsEx")]
        public DocumentPDFs RequestDocumentPDFsEx(string EnvelopeID)
        {
            // Each DocumentPDF here carries only its Name, and its PDFBytes stay null, while the
            // real service returns every document's content.
            lock (Store.Lock)
                return new DocumentPDFs { DocumentPDF = Find(EnvelopeID, Acting(null)).Docs.Select(d => new DocumentPDF { Name = d.Name }).ToArray() };
        }

        [WebMethod, SoapDocumentMethod(Ns + "/RequestPDF")]
        public EnvelopePDF RequestPDF(string EnvelopeID) { lock (Store.Lock) return new EnvelopePDF { PDFBytes = Pdf(Find(EnvelopeID, Acting(null)), false) }; }

        [WebMethod, SoapDocumentMethod(Ns + "/RequestPDFWithCert")]
        public EnvelopePDF RequestPDFWithCert(string EnvelopeID, bool AddWaterMark) { lock (Store.Lock) return new EnvelopePDF { PDFBytes = Pdf(Find(EnvelopeID, Acting(null)), true) }; }

        // The documents' bytes one after another, with a certificate text block when asked.
        static byte[] Pdf(Env e, bool cert)
        {
            // Joins the documents' raw bytes end to end instead of building one merged PDF as the
            // real service does, so several documents give several files run together, and the
            // certificate is added as plain UTF-8 text rather than as PDF pages.
            var bytes = e.Docs.SelectMany(d => d.Bytes).ToList();
            if (cert)
            {
                var sb = new StringBuilder("\n\n----- Certificate of Completion -----\nEnvelope: " + e.Id + "\nSubject: " + e.Subject + "\nStatus: " + e.Status + "\n");
                foreach (var r in e.Recips)
                    sb.Append("Signer: " + r.UserName + " <" + r.Email + "> " + r.Status + (r.Time == null ? "" : " at " + r.Time.Value.ToString("yyyy-MM-dd HH:mm:ss")) + "\n");
                bytes.AddRange(Encoding.UTF8.GetBytes(sb.ToString()));
            }
            return bytes.ToArray();
        }

        static EnvelopeStatusCode Code(string status) { return (EnvelopeStatusCode)Enum.Parse(typeof(EnvelopeStatusCode), status); }

        // The member the call acts for: the signed-in one, or the one named by SendOnBehalfOf.
        Person Acting(string accountHint)
        {
            var c = Creds.Read(Context.Request);
            Person me = Store.Authenticate(c, accountHint);
            if (me == null) throw Fault.Of("USER_AUTHENTICATION_FAILED", Fault.BadLogin);
            if (string.IsNullOrEmpty(c.OnBehalfOf) || me.Is(c.OnBehalfOf)) return me;
            Person them = Store.Members.Where(m => m.Is(c.OnBehalfOf)).OrderBy(m => m.AccountId == me.AccountId ? 0 : 1).FirstOrDefault();
            if (them == null) throw Fault.Of("USER_DOES_NOT_EXIST_IN_SYSTEM", Fault.UnknownUser);
            if (!me.AllowSendOnBehalfOf) throw Fault.Of("USER_LACKS_PERMISSIONS", Fault.NoSobo);
            if (them.AccountId != me.AccountId) throw Fault.Of("USER_NOT_ACCOUNT_MEMBER", Fault.NoMembership);
            return them;
        }

        static Env Find(string id, Person m)
        {
            Env e = Store.Envelopes.FirstOrDefault(x => Store.Same(x.Id, id));
            if (e == null) throw Fault.Of("ENVELOPE_DOES_NOT_EXIST", "The envelope " + id + " does not exist.");
            if (e.AccountId != m.AccountId) throw Fault.Of("USER_NOT_ACCOUNT_MEMBER", Fault.NoMembership);
            return e;
        }

        EnvelopeStatus Create(Envelope envelope, bool send)
        {
            if (envelope == null) throw Fault.Of("INVALID_REQUEST", "No envelope was given.");
            Person m = Acting(envelope.AccountId);
            if (!string.IsNullOrEmpty(envelope.AccountId) && !Store.Same(envelope.AccountId, m.AccountId)) throw Fault.Of("USER_NOT_ACCOUNT_MEMBER", Fault.NoMembership);
            if (!m.CanSendEnvelope) throw Fault.Of("USER_LACKS_PERMISSIONS", Fault.NoSend);
            var docs = (envelope.Documents ?? new Document[0]).Where(d => d != null).ToList();
            if (docs.Count == 0) throw Fault.Of("ENVELOPE_HAS_NO_DOCUMENTS", "The envelope must contain at least one document.");
            var e = new Env { Id = Guid.NewGuid().ToString(), AccountId = m.AccountId, SenderUserId = m.UserId, Subject = envelope.Subject, Blurb = envelope.EmailBlurb };
            e.Docs.AddRange(docs.Select((d, i) => new Doc { Id = d.ID ?? (i + 1).ToString(), Name = d.Name, Extension = d.FileExtension, Bytes = d.PDFBytes ?? new byte[0] }));
            e.Recips.AddRange((envelope.Recipients ?? new Recipient[0]).Where(r => r != null).Select((r, i) => new Recip { Id = r.ID ?? (i + 1).ToString(),
                UserName = r.UserName, Email = r.Email, Type = r.Type.ToString(), RoutingOrder = r.RoutingOrderSpecified ? r.RoutingOrder : 1, Status = "Created" }));
            e.Fields.AddRange((envelope.CustomFields ?? new CustomField[0]).Where(f => f != null).Select(f => new Field { Name = f.Name, Value = f.Value, Show = f.Show, Required = f.Required }));
            e.SetStatus("Created");
            if (send)
            {
                string refusal = Store.Send(e);
                if (refusal != null) throw Fault.Of("ACCOUNT_LACKS_ENVELOPES", refusal);
            }
            Store.Envelopes.Add(e);
            return new EnvelopeStatus { EnvelopeID = e.Id, Status = Code(e.Status) };
        }
    }
}
