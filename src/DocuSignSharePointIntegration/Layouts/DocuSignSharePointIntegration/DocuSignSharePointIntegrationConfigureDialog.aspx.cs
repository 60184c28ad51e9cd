/*
 * Drives the DocuSign configuration page. On first load it reads the action and return URL from
 * the query string, builds a SharePointController for the site's top-level web and fills the
 * environment, proxy and CoC controls from its stored config. On OK it checks the proxy fields,
 * encrypts the proxy password and emits a startup call to the client-side docusign_UpdateSettings
 * function carrying every value; on Cancel it redirects back. Page properties are not kept between
 * requests, so CurrentSite and RedirectUrl are recomputed on every load, and SetCurrentSiteUrl
 * must run first because SetRedirectUrl reads CurrentSite.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.Utilities;
using System.Web;
using Microsoft.SharePoint.Administration;
using System.IO;
using System.Security.Cryptography;
using Microsoft.Office.Server.UserProfiles;
using System.Web.Services.Protocols;
using System.Security.Permissions;

namespace DocuSignSharePointIntegration.Layouts.DocuSignSharePointIntegration
{
    /// <summary>
    /// Summary description for DocuSignSettings.
    /// </summary>
    public class DocuSignSettings : LayoutsPageBase
    {
        //Registered Script for DocuSign javascript for ui
        public const string RESOURCE_PATH = "~/_layouts/DocuSignSharePointIntegration/";

        protected CheckBox dsIncludeCoC;
        protected CheckBox dsRemoveDSStatusRecords;
        protected System.Web.UI.HtmlControls.HtmlInputCheckBox dsResetDSAccount;
        protected DropDownList dsSetDSEnv;
        protected TextBox dsProxy;
        protected Label dsUrlError;
        protected TextBox dsProxyUserId;
        protected Label dsUserError;
        protected TextBox dsProxyPassword;
        protected Label dsPasswordError;
        protected Label dsMessage;
        protected Button OKButton;
        protected Button CancelButton;
        protected Label dsVersion;

        private String CurrentUrl { get; set; }
        private SharePointController Controller { get; set; }
        private SPSite CurrentSite { get; set; }
        private String RedirectUrl { get; set; }

        /// <summary>
        /// Registers the JS with the search string being passed in
        /// </summary>
        /// <param name="jsFileName"></param>
        protected void RegisterCommonJs(string jsFileName)
        {
            //Create resource URL and register with page:
            string jsPath = ResolveUrl(RESOURCE_PATH) + jsFileName;
            // The key is the lower-cased file name, so a script is included at most once per page
            // whatever the casing of its name; the path is resolved under the layouts folder.
            Page.ClientScript.RegisterClientScriptInclude(typeof(DocuSignSettings), jsFileName.ToLower(), jsPath);
        }

        protected override void OnPreRender(EventArgs e)
        {
            RegisterCommonJs("DocuSignConfigure.js");
        }

        /// <summary>
        /// Handles The Load Event For The DocuSignSettings Page
        /// </summary>
        /// <param name="sender">Object That Raised the Event</param>
        /// <param name="e">Event Args For The Page Load</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            //if this is NOT a PostBack, Initialize the Page and Set Nav Paths
            if (!IsPostBack)
            {
                // Marks every view state entry as changed so all of them are saved into the
                // rendered page, not only those altered after tracking began.
                ViewState.SetDirty(true);
                // Set Current Url
                String action = SetCurrentSiteUrl();
                // Must follow SetCurrentSiteUrl, which sets the CurrentSite this method checks and
                // reads.
                SetRedirectUrl();

                // A redirect script is emitted only when the action is ActionComplete and a return
                // URL survived the local-host check.
                RegisterScript(action);
                SetControllerValues();
                String dsEnv = Controller.GetEnvironment();

                // The environment name from the controller must equal an item's text exactly;
                // FindByText returns null when nothing matches.
                dsSetDSEnv.Items.FindByText(dsEnv).Selected = true;
                dsProxy.Text = Controller.Config.ProxyUrl;
                dsProxyUserId.Text = Controller.Config.ProxyUser;
                // Writing the value attribute directly puts the stored string into the rendered
                // input even when the box is in password mode, where Text is not rendered.
                dsProxyPassword.Attributes["value"] = Controller.Config.ProxyPassword;
                dsIncludeCoC.Checked = Controller.Config.IncludeCoC;

                System.Reflection.Assembly assem = System.Reflection.Assembly.GetExecutingAssembly();

                // Shows the version of the assembly that holds this page's code.
                dsVersion.Text = String.Format("Version: {0}", assem.GetName().Version);

            }
            //Otherwise if this is a PostBack, Re-Initialize the Current Url
            else
            {
                // On postback only the site and return URL are rebuilt; the OK handler creates the
                // controller again when it needs one.
                SetCurrentSiteUrl();
                SetRedirectUrl();
            }
        }

        private void RegisterScript(String action)
        {
            if (action == "ActionComplete" && !String.IsNullOrEmpty(RedirectUrl))
            {
                // The return URL is path-encoded and then escaped for a JavaScript string literal
                // before being placed between single quotes. The other startup scripts on this
                // page use the same type and key, so only the first one registered in a request is
                // emitted.
                Page.ClientScript.RegisterStartupScript(this.GetType(), "Javascript", "javascript: docusign_SetParentWindowLocation('" + HttpUtility.JavaScriptStringEncode(System.Web.HttpUtility.UrlPathEncode(RedirectUrl)) + "');", true);
            }
        }

        private void SetRedirectUrl()
        {
            // if the site isn't good we probably don't care
            if (CurrentSite != null)
            {
                CurrentUrl = CurrentSite.Url;
                // onFinishURL is decoded and then narrowed by GetLocalRedirectUrl, so the return
                // link can point only at the site's host or at the host serving this request.
                this.RedirectUrl = GetLocalRedirectUrl(HttpUtility.UrlDecode(this.Request.QueryString["onFinishURL"]));
            }
        }

        private String GetLocalRedirectUrl(String url)
        {
            // Null or empty input is returned unchanged; RegisterScript then emits nothing, and
            // Cancel falls back to CurrentUrl.
            if (String.IsNullOrEmpty(url))
            {
                return url;
            }

            Uri siteUri = new Uri(CurrentSite.Url);
            Uri target;
            // Relative paths resolve against the site URL, so a value like /sites/a/Lists/Tasks
            // takes the site's scheme and host. An absolute URL is kept only if it is http or
            // https and its authority (host plus any non-default port) equals the site's or the
            // current request's.
            if (Uri.TryCreate(siteUri, url, out target)
                && (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps)
                && (String.Equals(target.Authority, siteUri.Authority, StringComparison.OrdinalIgnoreCase)
                    || String.Equals(target.Authority, Request.Url.Authority, StringComparison.OrdinalIgnoreCase)))
            {
                return target.AbsoluteUri;
            }

            // Any other value, such as one for a different host or with a non-web scheme, is
            // replaced by the site URL.
            return CurrentSite.Url;
        }

        private String SetCurrentSiteUrl()
        {
            CurrentUrl = String.Empty;
            // The action comes from the action parameter, or from userRequest when action is
            // missing or empty.
            String action = HttpUtility.UrlDecode(Request.QueryString["action"]);
            if (String.IsNullOrEmpty(action))
            {
                action = HttpUtility.UrlDecode(Request.QueryString["userRequest"]);
            }
            CurrentSite = SPContext.Current.Site;
            return action;
        }

        /// <summary>
        /// Places all of the Configuration Page Values in the sharepoint Controller.
        /// </summary>
        protected void SetControllerValues()
        {
            try
            {
                // Opening the web at the site's server-relative URL gives its top-level web; the
                // using block disposes of it once the controller has been set up.
                using (SPWeb web = CurrentSite.OpenWeb(SPContext.Current.Site.ServerRelativeUrl))
                {
                    if (null != web)
                    {
                        Controller = new SharePointController(web, CurrentSite);
                        Controller.RawUrl = this.Request.RawUrl;
                        Controller.WebID = HttpUtility.UrlDecode(Request["WebID"]);
                        Controller.ListID = HttpUtility.UrlDecode(Request["ListId"]);
                        Controller.UserRequest = HttpUtility.UrlDecode(Request.QueryString["userRequest"]);
                        Controller.QueryString = this.Request.QueryString;
                        Controller.RequestPath = this.Request.Path;
                        Controller.CurrentUrl = CurrentUrl;

                        StaticUtils.LogMessage("info", "Page_Load:  Enter");
                        // Envelope checking is switched on for every controller built by this
                        // page, whatever the stored configuration says.
                        Controller.PerformEnvelopeCheck = true;
                    }
                }
            }
            catch (Exception excp)
            {
                // Any failure, including one while opening the web, is logged and sends the user
                // to SharePoint's error page with the exception message.
                StaticUtils.LogMessage("error", "SetControllerValues:  " + excp.Message);
                SPUtility.TransferToErrorPage(excp.Message);
            }
        }

        protected void ConfigureDialogOK(object sender, EventArgs e)
        {
            if (IsPageValid())
            {
                // The controller is rebuilt on the OK postback because the one from the first load
                // belonged to an earlier request.
                SetControllerValues();

                // Both check states reach the script as the text True or False, and an empty proxy
                // password stays empty rather than being encrypted.
                String removeDSStatusRecords = dsRemoveDSStatusRecords.Checked.ToString();
                bool resetDSAccount = dsResetDSAccount.Checked;
                String setDSEnv = dsSetDSEnv.SelectedValue;
                String dsProxyEncrypted = EncryptPassword(dsProxyPassword.Text);
                // Every string argument is JavaScript-encoded because it sits inside single
                // quotes. The eight placeholders fix the order in which the client function
                // receives the values, so adding a setting means changing both the format string
                // and the argument list.
                String configFinished = String.Format("docusign_UpdateSettings('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}');",
                    removeDSStatusRecords, resetDSAccount, HttpUtility.JavaScriptStringEncode(setDSEnv), HttpUtility.JavaScriptStringEncode(dsProxy.Text), HttpUtility.JavaScriptStringEncode(dsProxyUserId.Text), HttpUtility.JavaScriptStringEncode(dsProxyEncrypted), HttpUtility.JavaScriptStringEncode(RedirectUrl), dsIncludeCoC.Checked);

                Page.ClientScript.RegisterStartupScript(this.GetType(), "Javascript", configFinished, true);
            }

        }

        protected void ConfigureDialogCancel(object sender, EventArgs e)
        {
            // Passing false and calling CompleteRequest ends the request without the
            // ThreadAbortException that Response.Redirect(url) would raise.
            // Without a return URL, the page returns to the site.
            Response.Redirect(String.IsNullOrEmpty(RedirectUrl) ? CurrentUrl : RedirectUrl, false);
            this.Context.ApplicationInstance.CompleteRequest();
        }

        private void SetReturnUrlScript(String finalURL)
        {
            // Uses the same encoding and the same script key as RegisterScript.
            Page.ClientScript.RegisterStartupScript(this.GetType(), "Javascript", "javascript: docusign_SetParentWindowLocation('" + HttpUtility.JavaScriptStringEncode(System.Web.HttpUtility.UrlPathEncode(finalURL)) + "');", true);
        }

        protected String EncryptPassword(String password)
        {
            String result = String.Empty;

            // Null or empty input returns an empty string without calling the encryption routine.
            if (!String.IsNullOrEmpty(password))
            {
                result = StaticUtils.Encrypt(password);
            }

            return result;
        }

        protected String DecryptPassword(String encrypted)
        {
            String result = String.Empty;

            // Null or empty input returns an empty string without calling the decryption routine.
            if (!String.IsNullOrEmpty(encrypted))
            {
                result = StaticUtils.Decrypt(encrypted);
            }

            return result;
        }

        /// <summary>
        /// Verifies that the proxy URL is good to know if we should continue
        /// </summary>
        /// <returns></returns>
        private Boolean IsPageValid()
        {
            // A proxy URL, when given, must pass IsValidUrl; a user name needs a password, and a
            // password needs a user name; credentials without a URL are rejected. The first rule
            // that fails sets dsMessage, shows its error label and stops, and with all three
            // fields empty the page is valid.
            if (dsProxy.Text.Length > 0)
            {
                if (!IsValidUrl(dsProxy.Text))
                {
                    dsMessage.Text = "The proxy URL entered is invalid.";
                    dsUrlError.Visible = true;
                    return false;
                }
                else
                {
                    dsUrlError.Visible = false;
                }

                if (dsProxyUserId.Text.Length > 0)
                {
                    if (dsProxyPassword.Text.Length == 0)
                    {
                        dsMessage.Text = "The proxy user is missing a password.";
                        dsPasswordError.Visible = true;
                        return false;
                    }
                    else
                    {
                        dsPasswordError.Visible = false;
                    }
                }
                else
                {
                    if (dsProxyPassword.Text.Length > 0)
                    {
                        if (dsProxyUserId.Text.Length == 0)
                        {
                            dsMessage.Text = "The proxy has a password but is missing a user name.";
                            dsUserError.Visible = true;
                            return false;
                        }
                        else
                        {
                            dsUserError.Visible = false;
                        }
                    }
                }
            }
            else
            {
                if (dsProxyUserId.Text.Length > 0 || dsProxyPassword.Text.Length > 0)
                {
                    dsMessage.Text = "The proxy has credentials but is missing a URL.";
                    dsUrlError.Visible = true;
                    return false;
                }
                else
                {
                    dsUrlError.Visible = false;
                }
            }
            return true;
        }

        /// <summary>
        /// Verifies that url is a valid url
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private Boolean IsValidUrl(string url)
        {
            // Accepts text that begins with http, https, ftp or ftps followed by :// and a host
            // starting with a letter or digit; the optional path after it may contain only the
            // characters listed in the final bracket group.
            string strRegex = "^(ht|f)tp(s?)\\:\\/\\/[0-9a-zA-Z]([-.\\w]*[0-9a-zA-Z])*(:(0-9)*)*(\\/?)([a-zA-Z0-9\\-\u200C\u200B\\.\\?\\,\\'\\/\\\\\\+&amp;%\\$#_]*)?$";
            System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(strRegex);
            return re.IsMatch(url);
        }


    }
}
