// Replacement for the e-signature service's REST client library (DocuSignClient): the members
// the SharePoint code calls, doing real HTTP calls to the service's REST API (v2 style).
//
// Base: {RestSettings.Instance.WebServiceUrl} (e.g. http://127.0.0.1:8401/restapi/v2). Every request sends
//   X-DocuSign-Authentication: <DocuSignCredentials><Username>{Email}</Username><Password>{ApiPassword}</Password>
//                              <IntegratorKey>{IntegratorKey}</IntegratorKey></DocuSignCredentials>
//   Accept: application/json; a body goes as Content-Type: application/json (UTF-8).
// 1. GET  {base}/login_information
//    200 {"loginAccounts":[{"accountId":"..","userId":"..","userName":"..","email":"..","baseUrl":"..","isDefault":"true"}]}
//    The account with isDefault "true" (else the first) is used.
// 2. GET  {base}/billing_plans
//    200 {"billingPlans":[{"planId":"..","planName":".."}]}
// 3. POST {base}/accounts/{accountId}/users
//    body {"newUsers":[{"userName":"..","email":"..","password":"..","firstName":"..","lastName":"..",
//          "sendActivationOnInvalidLogin":"False","enableConnectForUser":"True",
//          "userSettings":[{"name":"canSendAPIRequests","value":"true"},..]}]}   (unset members are null)
//    201 (or 400 with the same shape) {"newUsers":[{"userId":"..","userName":"..","email":"..",
//          "errorDetails":{"errorCode":"USER_ALREADY_EXISTS_IN_ACCOUNT","message":".."}}]}  (errorDetails absent or null on success)
// Any other failure: 4xx/5xx {"errorCode":"..","message":".."} -> exception with "errorCode: message".
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Web.Script.Serialization;

namespace DocuSignClient
{
    public class Account
    {
        public string Email { get; set; }
        public string ApiPassword { get; set; }
        public IWebProxy Proxy { get; set; }
        public string AccountId { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string BaseUrl { get; set; }

        public bool Login()
        {
            var accounts = List(Call("GET", "/login_information", null, false), "loginAccounts").ToList();
            var acct = accounts.FirstOrDefault(a => string.Equals(Str(a, "isDefault"), "true", StringComparison.OrdinalIgnoreCase)) ?? accounts.FirstOrDefault();
            if (acct == null) return false;
            AccountId = Str(acct, "accountId");
            UserId = Str(acct, "userId");
            UserName = Str(acct, "userName");
            BaseUrl = Str(acct, "baseUrl");
            return !string.IsNullOrEmpty(AccountId);
        }

        public Plans BillingPlans()
        {
            return new Plans
            {
                BillingPlans = List(Call("GET", "/billing_plans", null, false), "billingPlans")
                    .Select(p => new BillingPlan { PlanId = Str(p, "planId"), PlanName = Str(p, "planName") }).ToArray()
            };
        }

        public CreatedUsers AddUser(AddUsers users)
        {
            if (string.IsNullOrEmpty(AccountId)) throw new InvalidOperationException("Login first.");
            var result = Call("POST", "/accounts/" + Uri.EscapeDataString(AccountId) + "/users", Json.Serialize(users), true);
            return new CreatedUsers
            {
                NewUsers = List(result, "newUsers").Select(u =>
                {
                    var err = u.ContainsKey("errorDetails") ? u["errorDetails"] as IDictionary<string, object> : null;
                    return new CreatedUser
                    {
                        UserId = Str(u, "userId"), UserName = Str(u, "userName"), Email = Str(u, "email"),
                        ErrorDetails = err == null ? null : new ErrorDetails { ErrorCode = Str(err, "errorCode"), Message = Str(err, "message") }
                    };
                }).ToArray()
            };
        }

        private static readonly JavaScriptSerializer Json = new JavaScriptSerializer();

        // Sends one request; returns the parsed JSON object. A failure status throws, unless
        // acceptNewUsers and the body still lists newUsers (per-user errors).
        private IDictionary<string, object> Call(string method, string path, string body, bool acceptNewUsers)
        {
            RestSettings s = RestSettings.Instance;
            var req = (HttpWebRequest)WebRequest.Create(s.WebServiceUrl.TrimEnd('/') + path);
            req.Method = method;
            req.Accept = "application/json";
            req.Timeout = 60000;
            if (Proxy != null) req.Proxy = Proxy;
            req.Headers["X-DocuSign-Authentication"] = "<DocuSignCredentials><Username>" + SecurityElement.Escape(Email) +
                "</Username><Password>" + SecurityElement.Escape(ApiPassword) + "</Password><IntegratorKey>" +
                SecurityElement.Escape(s.IntegratorKey) + "</IntegratorKey></DocuSignCredentials>";
            if (body != null)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                req.ContentType = "application/json";
                req.ContentLength = bytes.Length;
                using (Stream rs = req.GetRequestStream()) rs.Write(bytes, 0, bytes.Length);
            }
            try
            {
                using (var resp = (HttpWebResponse)req.GetResponse())
                    return Parse(resp);
            }
            catch (WebException e) when (e.Response is HttpWebResponse)
            {
                IDictionary<string, object> err;
                using (var resp = (HttpWebResponse)e.Response)
                {
                    try { err = Parse(resp); } catch { err = new Dictionary<string, object>(); }
                    if (acceptNewUsers && err.ContainsKey("newUsers")) return err;
                    string code = Str(err, "errorCode"), msg = Str(err, "message");
                    throw new WebException(code != null || msg != null ? code + ": " + msg : e.Message, e, e.Status, null);
                }
            }
        }

        private static IDictionary<string, object> Parse(HttpWebResponse resp)
        {
            using (var reader = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
            {
                string text = reader.ReadToEnd();
                return string.IsNullOrWhiteSpace(text) ? new Dictionary<string, object>()
                    : (Json.DeserializeObject(text) as IDictionary<string, object>) ?? new Dictionary<string, object>();
            }
        }

        private static string Str(IDictionary<string, object> d, string key)
        {
            object v;
            return d != null && d.TryGetValue(key, out v) && v != null ? Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture) : null;
        }

        private static IEnumerable<IDictionary<string, object>> List(IDictionary<string, object> d, string key)
        {
            object v;
            var list = d != null && d.TryGetValue(key, out v) ? v as IEnumerable : null;
            return list == null ? Enumerable.Empty<IDictionary<string, object>>() : list.OfType<IDictionary<string, object>>();
        }
    }
}
