/*
 * Extends the APIService client so that the requests it builds carry DocuSign credentials in an
 * X-DocuSign-Authentication header. Set the four properties before calling the service, because
 * they are read each time a request is built.
 */
using System;
using DocuSignSharePointIntegration.DSAPI_WebService;
using System.Net;
using System.Security;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Security;

namespace DocuSignSharePointIntegration
{
    public class DocuSignAPIService : APIService
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string IntegratorKey { get; set; }
        public string SendOnBehalfOf { get; set; }

        protected override WebRequest GetWebRequest(System.Uri uri)
        {
            HttpWebRequest webRequest = base.GetWebRequest(uri) as HttpWebRequest;
            // The client's proxy is copied onto the request only when one is set; otherwise the
            // request keeps its default.
            if (this.Proxy != null)
            {
                webRequest.Proxy = this.Proxy;
            }

            // Values are XML-escaped, so characters such as < or & stay part of the value.
            string authHeader = string.Format(
                "<DocuSignCredentials><Username>{0}</Username>" +
                "<Password>{1}</Password><IntegratorKey>{2}</IntegratorKey>" +
                "<SendOnBehalfOf>{3}</SendOnBehalfOf></DocuSignCredentials>",
                SecurityElement.Escape(UserName), SecurityElement.Escape(Password), SecurityElement.Escape(IntegratorKey), SecurityElement.Escape(SendOnBehalfOf));

            // The header is rebuilt from the current property values for each request, so changing
            // a property affects the next call.
            webRequest.Headers.Add("X-DocuSign-Authentication", authHeader);
            return webRequest;
        }
    }
}
