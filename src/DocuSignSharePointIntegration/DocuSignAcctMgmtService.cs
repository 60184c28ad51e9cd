/*
 * Extends the account-management SOAP proxy so that each web request it builds uses the configured
 * proxy and carries an X-DocuSign-Authentication header. The header holds the user name, password
 * and integrator key as a small XML document.
 */
using System;
using System.Net;
using System.Security;

namespace DocuSignSharePointIntegration
{
    public class DocuSignAcctMgmtService : DSAPI_AcctMgmt.AccountManagementService
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string IntegratorKey { get; set; }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            HttpWebRequest webRequest = base.GetWebRequest(uri) as HttpWebRequest;
            if (Proxy != null)
            {
                webRequest.Proxy = Proxy;
            }
            // SecurityElement.Escape turns characters such as <, > and & into XML entities, so a
            // password like a<b&c cannot break the header's XML structure.
            string authHeader = string.Format("<DocuSignCredentials><Username>{0}</Username><Password>{1}</Password><IntegratorKey>{2}</IntegratorKey></DocuSignCredentials>", SecurityElement.Escape(UserName), SecurityElement.Escape(Password), SecurityElement.Escape(IntegratorKey));
            webRequest.Headers.Add("X-DocuSign-Authentication", authHeader);

            return webRequest;
        }
    }
}
