/*
 * This page handles the DocuSign item-menu commands and the dialogs that follow them. Page_Load
 * reads the action (or userRequest), limits the onFinishURL return address to this site's host,
 * and either moves the parent window back for ActionComplete or opens the site's root web and
 * hands off. SetControllerValues builds a SharePointController that holds the request data and
 * calls back into the page through three delegates: one hides the progress dialog, two show
 * errors. Before doing any work, the page checks for a settings prompt, list permission, a
 * configuration reset, and stored account and user credentials. Missing credentials lead to
 * client-side dialogs that request this page again with a new action. ProcessUserRequest then
 * either loads the DocuSign view for an envelopeId, or runs the chosen controller operation inside
 * an SPLongOperation progress dialog and registers script that moves the parent window to the
 * return URL.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.Services.Protocols;

using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebControls;

using DocuSignClient;


namespace DocuSignSharePointIntegration.Layouts.DocuSignSharePointIntegration
{
    public partial class DocuSignSend : LayoutsPageBase
    {
        // page constants 
        private const string SettingsPage = "DocuSignSettings.aspx";

        /// <summary>
        /// Holds the site collection URL. It is empty until Page_Load finds a current site, and it
        /// is the fallback return target when onFinishURL is rejected.
        /// </summary>
        private string CurrentUrl { get; set; }
        /// <summary>
        /// Non-null only from DisplayProgressDialog's Begin until HideProgressDialog runs.
        /// HideProgressDialog leaves the response alone while it is null.
        /// </summary>
        private SPLongOperation ProgressDlg { get; set; }
        /// <summary>
        /// Created per request in SetControllerValues. Every later check and operation goes through
        /// it, so those methods depend on SetControllerValues having run first.
        /// </summary>
        private SharePointController Controller { get; set; }
        private SPSite CurrentSite { get; set; }


        // *********************************************************** //
        //    Page Entry Point - Page_Load()                           //
        // *********************************************************** //
        protected void Page_Load(object sender, EventArgs eventArgs)
        {
            // Reset at the start so that a request with no current site leaves it empty.
            CurrentUrl = string.Empty;

            // The action parameter takes precedence. When it is absent or empty, userRequest, the
            // parameter the item menu entries send, supplies the command.
            string action = HttpUtility.UrlDecode(this.Request.QueryString["action"]);
            if (string.IsNullOrEmpty(action))
            {
                action = HttpUtility.UrlDecode(this.Request.QueryString["userRequest"]);
            }

            // get the web site url (since we have to run as the System Account,
            // pageContext will always be for the System Account and not the
            // actual calling user...
            this.CurrentSite = SPContext.Current.Site;
            if (this.CurrentSite != null)
            {
                // set and save the URL as the global CurrentUrl
                this.CurrentUrl = this.CurrentSite.Url;

                // get the url to return to when finished; only an http(s) url on this site's
                // host is followed, any other returns to the site...
                string onFinishUrl = HttpUtility.UrlDecode(this.Request.QueryString["onFinishURL"]);
                if (!String.IsNullOrEmpty(onFinishUrl))
                {
                    Uri siteUri = new Uri(CurrentUrl), finishUri;
                    onFinishUrl = (Uri.TryCreate(siteUri, onFinishUrl, out finishUri) &&
                        (finishUri.Scheme == Uri.UriSchemeHttp || finishUri.Scheme == Uri.UriSchemeHttps) &&
                        String.Compare(finishUri.Host, siteUri.Host, true) == 0) ? finishUri.AbsoluteUri : CurrentUrl;
                }


                // handle an envelope completion in the DocuSign token page
                if (action == "ActionComplete" && !String.IsNullOrEmpty(onFinishUrl))
                {
                    // The URL is path-encoded and then escaped for a single-quoted script literal,
                    // so a quote or < cannot end the string. Returning here means no controller is
                    // created.
                    Page.ClientScript.RegisterStartupScript(GetType(), "Javascript", "javascript: docusign_SetParentWindowLocation('" + EscapeForScript(HttpUtility.UrlPathEncode(onFinishUrl)) + "');", true);
                    return;
                }
                else
                {
                    // Also reached for ActionComplete when no onFinishURL was given, so that
                    // request is processed like any other action.
                    try
                    {

                        // OpenWeb with the site's server-relative URL opens the site collection's
                        // root web. The using block disposes it after processing.
                        using (SPWeb web = CurrentSite.OpenWeb(SPContext.Current.Site.ServerRelativeUrl))
                        {
                            if (web != null)
                            {
                                SetControllerValues(web);

                                // next, check for reset configuration and whether we are ready to
                                // retrieve the needed information to process the user request...
                                if ((NeedToUpdateDocuSignSettings(action) == false) &&
                                        (ReadyToProcessUserRequest(web, action) == true))
                                {
                                    // Runs only when no settings prompt was registered and every
                                    // prerequisite check passed. When a check fails, it has
                                    // already set up its own error, redirect or dialog.
                                    ProcessUserRequest(web, action, onFinishUrl);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // the request already ended (error page, redirect) when the thread is aborted
                        if (!(e is System.Threading.ThreadAbortException))
                        {
                            // Any other failure goes to the error page. The web is passed as null
                            // because it is out of scope here and the using block has disposed it.
                            DisplayErrorMessage(null, "Page_Load", "Error Completing Request", "Exception occurred  Error: " + e.Message);
                        }
                    }
                }
            }
            // Not reached for ActionComplete, which returns earlier.
            StaticUtils.LogMessage("info", "Page_Load:  Exit.");
        }

        // *********************************************************** //
        // set controller values...
        // *********************************************************** //
        protected void SetControllerValues(SPWeb web)
        {
            // The controller receives this web and the current site. It has to exist before
            // NeedToUpdateDocuSignSettings and ReadyToProcessUserRequest run, because both call
            // it.
            Controller = new SharePointController(web, CurrentSite);

            // Assign Delegates
            Controller.HideProgressDialog = HideProgressDialog;
            Controller.DisplayErrorMessage = DisplayErrorMessage;
            Controller.DisplayExceptionMessage = DisplayExceptionMessage;

            // set needed controler values
            Controller.RawUrl = Request.RawUrl;
            // Request[] searches the query string, form, cookies and server variables in turn,
            // whereas userRequest is read from the query string only.
            Controller.WebID = HttpUtility.UrlDecode(Request["WebID"]);
            Controller.ListID = HttpUtility.UrlDecode(Request["ListId"]);
            Controller.UserRequest = HttpUtility.UrlDecode(this.Request.QueryString["userRequest"]);
            Controller.QueryString = Request.QueryString;
            Controller.RequestPath = Request.Path;
            Controller.CurrentUrl = CurrentUrl;

            StaticUtils.LogMessage("info", "Page_Load:  Enter");
            // Envelope checking starts on for every request. DisplayLowEnvelopeCountProgress turns
            // it off when the envelope counts already arrived in the query string.
            Controller.PerformEnvelopeCheck = true;
        }
        
        // *********************************************************** //
        // hide the progress dialog...
        // *********************************************************** //
        protected void HideProgressDialog(string endUrl)
        {
            // Nothing is written unless a long operation was begun in this request, so a call with
            // no dialog showing only clears the field.
            if (this.ProgressDlg != null)
            {
                HttpContext context = HttpContext.Current;

                // Inside a SharePoint modal dialog (IsDlg present), the frame is committed and
                // closed and the response ends; endUrl is not used on this path.
                if (context.Request.QueryString["IsDlg"] != null)
                {
                    context.Response.Write("<script type='text/javascript'>window.frameElement.commitPopup();</script>");
                    context.Response.Flush();
                    // Response.End aborts the request thread, so code after this call does not run
                    // on this path.
                    context.Response.End();
                }
                else
                {
                    // the very first time around we don't have a url...
                    string url = SPContext.Current.Web.Url;
                    // A null or empty endUrl falls back to the current web's URL.
                    if (endUrl != null && endUrl.Length > 0)
                    {
                        url = endUrl;
                    }
                    // The URL is decoded before End redirects the browser away from the progress
                    // page.
                    this.ProgressDlg.End(HttpUtility.UrlDecode(url), SPRedirectFlags.Default, context, string.Empty);
                }
            }

            ProgressDlg = null;
        }

        protected void DisplayProgressDialog(string action)
        {
            if (this.ProgressDlg != null)
            {
                this.ProgressDlg = null;
            }

            // create message for progress dialog...
            this.ProgressDlg = new SPLongOperation(Page);

            // Each known action gets its own leading text. Sign and Send show a low-envelope
            // warning instead when envelopeSettings is present in the query string.
            if (action == "UpdateEnvelopeStatus")
            {
                this.ProgressDlg.LeadingHTML = "Updating DocuSign envelope status...";
            }
            else if (action == "AttachAccount")
            {
                this.ProgressDlg.LeadingHTML = "Attaching DocuSign account...";
            }
            else if (action == "ProvisionAccount")
            {
                this.ProgressDlg.LeadingHTML = "Creating DocuSign account...";
            }
            else if (action == "AddMember")
            {
                this.ProgressDlg.LeadingHTML = "Adding DocuSign user to account...";
            }
            else if (action == "UpdateSettings")
            {
                this.ProgressDlg.LeadingHTML = "Updating account settings...";
            }
            else if (action == "SignWithDocuSign")
            {
                string envelopeSettings = HttpUtility.UrlDecode(this.Request.QueryString["envelopeSettings"]);
                if (!String.IsNullOrEmpty(envelopeSettings))
                    DisplayLowEnvelopeCountProgress(envelopeSettings, "Contacting DocuSign server...");
                else
                    this.ProgressDlg.LeadingHTML = "Contacting DocuSign server...";
            }
            else if (action == "SendWithDocuSign")
            {
                string envelopeSettings = HttpUtility.UrlDecode(this.Request.QueryString["envelopeSettings"]);
                if (!String.IsNullOrEmpty(envelopeSettings))
                    DisplayLowEnvelopeCountProgress(envelopeSettings, "Creating DocuSign envelope...");
                else
                    this.ProgressDlg.LeadingHTML = "Creating DocuSign envelope...";
            }
            else
            {
                // Unknown actions, SetCredentials among them, get no dialog. Clearing the field
                // means HideProgressDialog later does nothing.
                this.ProgressDlg = null;
                return;
            }

            this.ProgressDlg.TrailingHTML = string.Empty;
            // Begin starts sending the progress page to the browser. HideProgressDialog's End call
            // later replaces it with a redirect.
            this.ProgressDlg.Begin();
        }

        /// <summary>
        /// Every error path ends here. The message is logged with the calling function's name,
        /// unsafe updates on the given web are switched off, and SharePoint's error page shows
        /// msgStr.
        /// </summary>
        protected void DisplayErrorMessage(
            SPWeb web,
            string functionName,
            string titleStr,
            string msgStr)
        {
            StaticUtils.LogMessage("error", functionName + ":  " + msgStr);

            if (web != null)
            {
                // Done before the transfer, because TransferToErrorPage ends the current request.
                web.AllowUnsafeUpdates = false;
            }

            SPUtility.TransferToErrorPage(msgStr);
        }

        /// <summary>
        /// Turns an exception into a message for the user by matching known phrases in its
        /// lower-cased text. The checks run in order, so the first phrase that matches decides the
        /// outcome. For an admin whose account lacks send-on-behalf rights, the request is
        /// redirected to the settings prompt instead of the error page.
        /// </summary>
        protected void DisplayExceptionMessage(
            SPWeb web,
            string functionName,
            string titleStr,
            string defaultMessage,
            Exception e,
            bool userIsAdmin)
        {
            // determine if this is a SOAP error detail with error code
            string errorCode = null;
            // The error code is taken from a SOAP fault's detail by plain string search. For
            // detail XML <ErrorCode>175</ErrorCode>, the search finds "<ErrorCode", moves past the
            // next ">", and takes the text up to "</ErrorCode>", which is "175".
            if (e != null)
            {
                Type eType = e.GetType();
                // The type check compares the exact full name, so only a SoapException itself has
                // its detail parsed, not a type derived from it.
                if (eType.FullName == "System.Web.Services.Protocols.SoapException")
                {
                    SoapException soapEx = (SoapException)e;
                    int firstIndex = soapEx.Detail.InnerXml.IndexOf("<ErrorCode");
                    if (firstIndex >= 0 && firstIndex < soapEx.Detail.InnerXml.Length)
                    {
                        firstIndex = soapEx.Detail.InnerXml.IndexOf(">", firstIndex) + 1;
                        int lastIndex = soapEx.Detail.InnerXml.IndexOf("</ErrorCode>", firstIndex);
                        errorCode = soapEx.Detail.InnerXml.Substring(firstIndex, lastIndex - firstIndex);
                    }
                }
            }

            // SSL certificate not trusted...
            string eMessageLower = e.Message.ToLower();
            if (eMessageLower.Contains("could not establish trust relationship"))
            {
                DisplayErrorMessage(
                    web,
                    functionName,
                    titleStr,
                    "There was an error setting up the secure channel to the DocuSign server.\n\n" +
                    "Error: " + e.Message + "\n\n" +
                    "Please have your SharePoint administrator verify the required VeriSign certificate has been added as trusted root authority on the SharePoint server.");
            }
            else if (eMessageLower.Contains("the operation has timed out"))
            {
                DisplayErrorMessage(
                    web,
                    functionName,
                    titleStr,
                    defaultMessage + "\n\n" +
                    "Error: The operation has timed out.");
            }

                // Insufficient permission to send on behalf...
            else if (eMessageLower.Contains("this user lacks sufficient"))
            {
                // if the user is admin, prompt to update settings...
                if (userIsAdmin == true)
                {
                    // The original action, when there is one, is carried as failingAction on the
                    // AskToUpdateSettings URL, and the exception text is carried as
                    // missingSettings.
                    string origAction = HttpUtility.UrlDecode(this.Request.QueryString["action"]);
                    string settingsUrl = Controller.GetURLForNewAction("AskToUpdateSettings");
                    settingsUrl += "&missingSettings=Error: " + e.Message;
                    if (!String.IsNullOrEmpty(origAction))
                    {
                        settingsUrl += "&failingAction=" + origAction;
                    }

                    // The admin is sent through the progress dialog's End to the prompt that
                    // NeedToUpdateDocuSignSettings builds. If no dialog is running, this call only
                    // clears the field.
                    HideProgressDialog(settingsUrl);
                }

                    // otherwise, notify the user...
                else
                {
                    DisplayErrorMessage(web, functionName, titleStr, defaultMessage +
                        "\n\nThe DocuSign user does not have sufficient permission to complete the operation. \n\n" +
                        "Current DocuSign settings do not allow documents to be sent or signed.  The most likely cause is either:\n" +
                        "  - the default account for your DocuSign login is not the DocuSign account configured in SharePoint\n" +
                        "  - the DocuSign account does not have the proper settings to allow send of behalf of other users.\n\n" +
                        "To change the default account, log into DocuSign directly and switch your default account to the current SharePoint account.\n\n" +
                        "If this does not resolve the issue then contact DocuSign service to verify the DocuSign account has permission to send on behalf of other users.\n\n" +
                        "Error: " + e.Message);
                }
            }

                // recipient signer/CC name not found in account...
            else if (eMessageLower.Contains("the recipient you have identified is not a valid recipient of the specified envelope"))
            {
                DisplayErrorMessage(web, functionName, titleStr,
                    "The name entered in SharePoint for your DocuSign credentials does not match the name on the DocuSign account.\n\n" +
                    "Please update your SharePoint DocuSign credentials with the name from your DocuSign account.\n\n" +
                    "   To view your DocuSign name:\n" +
                    "        - select a document\n" +
                    "        - select Send With DocuSign\n" +
                    "        - when the document is loaded in the DocuSign tagger select the 'To' button\n" + 
                    "        - select 'Add Me' above the Recipient Email text field\n" +
                    "        - your DocuSign name will be displayed in the recipient list at the bottom of the dialog\n" +
                    "        - select 'Discard Changes' at the bottom of the DocuSign tagger to avoid sending the envelope.");
            }

                // invalid email/password...
            else if (eMessageLower.Contains("one or both of username and password are invalid"))
            {
                if (userIsAdmin == true)
                {
                    DisplayErrorMessage(web, functionName, titleStr,
                        "Invalid account email or password.\n\n" +
                        "Please have the SharePoint administrator set up the DocuSign account credentails.");
                }
                else
                {
                    DisplayErrorMessage(web, functionName, titleStr,
                        "Invalid account email or password.\n\n" +
                        "Please have the SharePoint administrator set up the DocuSign account credentials.");
                }
            }

                // unable to convert file to PDF...
            else if (eMessageLower.Contains("unable to convert this document to a pdf"))
            {
                // For a message such as "Unable to convert Document(report.docx) to a PDF", the
                // text between the markers, report.docx, is used. When either marker is missing,
                // the generic "a file" stays.
                string fileName = "a file";
                int firstIndex = e.Message.IndexOf("Unable to convert Document(");
                if (firstIndex > 0)
                {
                    firstIndex += "Unable to convert Document(".Length;
                    int lastIndex = e.Message.IndexOf(") to a PDF", firstIndex);
                    if (lastIndex > firstIndex)
                    {
                        fileName = e.Message.Substring(firstIndex, lastIndex - firstIndex);
                    }
                }

                DisplayErrorMessage(web, functionName, titleStr,
                    "Unable to convert " + fileName + " to PDF.");
            }

                // unable to load the PDF file...
            else if (errorCode != null && errorCode.Equals("175"))
            {
                // This is the only branch that uses the parsed SOAP error code, and it is tested
                // after every message-text check above it.
                DisplayErrorMessage(web, functionName, titleStr,
                    "Unable to load file.\n\n" +
                    "The PDF file header, '%PDF', was not found in a PDF file.\n\n" +
                    "Please verify that selected files ending in '.pdf' or with no file extension are valid PDF files.");
            }

                // couldn't find user in DocuSign...
            else if ((eMessageLower.Contains("the userid did not identify a user in the system") == true) ||
                (eMessageLower.Contains("invalid login") == true))
            {
                    DisplayErrorMessage(web, functionName, titleStr,
                        "DocuSign was unable to find the user in the system.\n\n" +
                        "Please verify the login and password are correct.\n\n" +
                        "If the login and password are correct then please contact your DocuSign administrator to verify the user status.");
            }

                // no valid membership in the account...
            else if (eMessageLower.Contains("the userid does not have a valid membership"))
            {
                DisplayErrorMessage(web, functionName, titleStr,
                    "DocuSign could not find a valid membership for the user in the account.\n\n" +
                    "Please have your DocuSign administrator update your user status.");
            }

                // service sender default service not enabled...
            else if (eMessageLower.Contains("service sender does not have "))
            {
                DisplayErrorMessage(web, functionName, titleStr,
                    "The DocuSign account does not have the required settings to create or send the envelope. \n\n" +
                    "Please contact your SharePoint administrator to update the DocuSign account.\n\n" +
                    "Error: " + e.Message);
            }

            
                // invalid settings for new member...
            else if (eMessageLower.Contains("member requires additonal settings"))
            {
                DisplayErrorMessage(web, functionName, titleStr,
                        "The member/user being added to the account does not have the proper settings to allow DocuSign envelopes to be sent from SharePoint.\n\n" +
                        "You can create a new DocuSign user by entering new credentials or contact your DocuSign administrator to have your settings modified.");
            }

                // member/email/user name already exists, and we've already tried to Add Member...
            else if (eMessageLower.Contains("member email and user name already exists"))
            {
                DisplayErrorMessage(web, functionName, titleStr,
                        "An existing DocuSign login was found for the email and password combination specified.\n\n" +
                        "Either use a different email/password combination to create this account, or setup using this email and password.");
            }

                // catch the error where filename or folder name is greater than 128 characters...
            else if (eMessageLower.Contains("<nativehr>0x800700ce</nativehr>"))
            {
                DisplayErrorMessage(web, functionName, titleStr,
                        defaultMessage + "\n\n" +
                        "The specified file or folder name is too long.\n\n" +
                        "The URL path for all files and folders must be 260 characters or less (and no more than 128 characters " +
                        "for any single file or folder name in the URL).");
            }

                // all other exceptions...
            else
            {
                DisplayErrorMessage(web, functionName, titleStr,
                    defaultMessage + "\n\n" +
                    "Error: " + e.Message);

                StaticUtils.LogMessage("error", defaultMessage + "  Error: " + e.Message);
            }
        }
        

        protected bool CheckForAccountCredentials(SPWeb web)
        {
            // Returns true only when the controller already holds account credentials. Otherwise
            // an admin gets the login dialog with AttachAccount as the follow-up action, anyone
            // else gets an error, and false tells the caller to stop.
            if (Controller.CheckForAccountCredentials())
            {
                return true;
            }

            if ((web.UserIsWebAdmin == true) || (web.UserIsSiteAdmin == true))
            {
                // jump to JScript dialog to get account credentials from the user
                CallJScriptFunction("docusign_ShowLoginDialog", "AttachAccount");
            }
            else
            {
                DisplayErrorMessage(
                    web,
                    "GetAccountCredentials",
                    "DocuSign Account Missing",
                    "The DocuSign Account information has not been configured in SharePoint.\n\n" +
                    "Please contact your SharePoint administrator and have them " + 
                    "configure the DocuSign account.");
            }

            return false;
        }
        
        protected bool CheckForUserCredentials(SPWeb web)
        {
            bool gotCredentials = Controller.CheckForUserCredentials();

            // if the user doesn't exist then we need to prompt the user to 
            // verify settings for either filling "From" fields or creating
            // a new account...
            if (!gotCredentials)
            {
                try
                {
                    // all account settings are in place, now create a user if needed...
                    web.AllowUnsafeUpdates = true;

                    // Passed by ref so that the provision dialog below receives whatever first
                    // name, last name and email are left in it after the call.
                    NewUser user = new NewUser();
                    gotCredentials = Controller.CreateUserAutomatically(ref user);
                    // Switched off right after the call. If the call throws, the catch passes web
                    // to DisplayErrorMessage, which switches it off there.
                    web.AllowUnsafeUpdates = false;

                    if (!gotCredentials)
                    {
                        // once we're reset we can add the account service and settings...
                        CallJScriptFunction("docusign_ShowProvisionDialog", "AddMember", user);
                    }
                }

                catch (Exception e)
                {
                    DisplayErrorMessage(web, "CheckForUserCredentials", "Error Creating User", "Error creating the DocuSign user.\n\nError: " + e.Message);
                }
            }

            // False when creation failed and the dialog was registered, or after an error. Callers
            // then stop, and the dialog drives the next request.
            return gotCredentials;
        }

        protected void CallJScriptFunction(string jscriptFunction, string jscriptAction, NewUser user)
        {
            string url = Controller.GetURLForNewAction(jscriptAction);
            // Every script on this page uses the same type and the key "Javascript".
            // ClientScriptManager keeps only the first registration for a given type and key, so
            // within one request only the first script registered is emitted. The user's names and
            // email pass through EscapeForScript.
            Page.ClientScript.RegisterStartupScript(GetType(), "Javascript", 
                "javascript:var action='" + jscriptAction + "';" +
                "var url='" + url + "';" +
                "var firstName='" + EscapeForScript(user.firstName) + "';" +
                "var lastName='" + EscapeForScript(user.lastName) + "';" +
                "var email='" + EscapeForScript(user.email) + "';" +
                jscriptFunction + "(action, url, firstName, lastName, email); ", true);
        }

        protected void CallJScriptFunction(string jscriptFunction, string jscriptAction)
        {
            string url = Controller.GetURLForNewAction(jscriptAction);
            Page.ClientScript.RegisterStartupScript(GetType(), "Javascript",
                "javascript:var action='" + jscriptAction + "';" +
                "var url='" + url + "';" +
                jscriptFunction + "(action, url); ", true);
        }

        /// <summary>
        /// Escape a value for use inside a single-quoted script string...
        /// </summary>
        /// <param name="value"></param>
        private static string EscapeForScript(string value)
        {
            // A null value becomes an empty string, so the script literal still parses.
            if (value == null)
            {
                return string.Empty;
            }

            // Backslashes are doubled first so that the backslashes added before quotes are not
            // doubled again. < becomes \x3C so that a value containing </script> cannot close the
            // script block. For example, O'Brien becomes O\'Brien.
            return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("<", "\\x3C");
        }

        /// <summary>
        /// Check query string to determine if a request to reset DocuSign settings was
        /// initiated.  If so, then prompt for admin password...
        /// </summary>
        /// <param name="action"></param>
        private bool NeedToUpdateDocuSignSettings(string action)
        {
            bool pageRedirecting = false;
            if (action == "AskToUpdateSettings")
            {
                // The OK button targets the UpdateSettings action, which ProcessUserRequest passes
                // to Controller.UpdateAccountSettings.
                string updateSettingsUrl = Controller.GetURLForNewAction("UpdateSettings");
                // missingSettings is HTML-encoded because the message carries <p> markup, and the
                // whole message is script-escaped when it is registered.
                string message = "The account for this DocuSign login does not have the proper settings to allow DocuSign envelopes to be sent from SharePoint." +
                    "<p>Select OK to enable the settings on the existing account or " +
                    "<p>Select Cancel and then contact DocuSign to have your settings modified.<p>" +
                    "Settings to be enabled are: " + HttpUtility.HtmlEncode(Request.QueryString["missingSettings"]);

                Page.ClientScript.RegisterStartupScript(GetType(), "Javascript",
                    "javascript:var msgStr='" + EscapeForScript(message) + "';" +
                    "var url='" + updateSettingsUrl + "';" +
                    "docusign_PromptDialog('Account Settings Missing', msgStr, url);", true);

                // Returning true makes Page_Load skip the permission checks and processing; the
                // client prompt starts the next request.
                pageRedirecting = true;
            }

            return pageRedirecting;
        }

        /// <summary>
        /// Check to determine if user has permission to add items to the list and that we have
        /// the proper user and account credentials...
        /// </summary>
        /// <param name="web"></param>
        /// <param name="action"></param>
        private bool ReadyToProcessUserRequest(SPWeb web, string action)
        {
            // The permission check comes first, so a user who cannot add items gets that error
            // even for reset or setup actions. Only the last branch, reached when configuration
            // exists, sets true.
            bool readyToProcess = false;
            if (!Controller.CanUserAddItems())
            {
                DisplayErrorMessage(web, "Page_Load", "Insufficient Privilege",
                    "The SharePoint user must be able to add/edit items in the SharePoint list or document library to use the DocuSign commands.\n\n" +
                    "Please see your SharePoint administrator to add permissions to your account.");
            }
            else if (action == "ResetDocusignConfiguration")
            {
                // if the user requesting the account reset is the site administrator then
                // we allow them to re-enter the information...
                if ((web.UserIsWebAdmin == true) || (web.UserIsSiteAdmin == true))
                {
                    Controller.GetEnvironment();

                    try
                    {
                        // build an absolute URL to force IE to treat this link as a different
                        // site and avoids a security warning.  Use the root site (_layouts)
                        // and not the original site (/sites/Subscriptions/HR/Benefits/_layouts)
                        // because the folder might be compltely removed when changing the account...
                        string encodedOnFinishQueryString =
                                "onFinishURL=" + Server.UrlEncode(Request.QueryString["onFinishURL"]);

                        string sharePointSetupUrl = Request.RawUrl;
                        const string docuSignSend = "docusignsend.aspx";
                        // A case-insensitive search locates the page name in the raw URL. When the
                        // name is absent, a relative redirect to the settings page is used
                        // instead.
                        int ind = sharePointSetupUrl.IndexOf(docuSignSend, StringComparison.InvariantCultureIgnoreCase);
                        if (ind == -1)
                        {
                            Response.Redirect(SettingsPage, false);
                            Context.ApplicationInstance.CompleteRequest();
                            // readyToProcess is still false here, so Page_Load does no processing
                            // after the redirect.
                            return readyToProcess;
                        }

                        // Tracing an example, RawUrl
                        // /sites/a/_layouts/DocuSignSharePointIntegration/DocuSignSend.aspx?x=1
                        // keeps everything before the page name and yields
                        // /sites/a/_layouts/DocuSignSharePointIntegration/DocuSignSettings.aspx.
                        // That path is then joined with the request's scheme, host and port.
                        string strPage = sharePointSetupUrl.Substring(0, ind) + SettingsPage;        // get the portion up to DocuSign.aspx
                        UriBuilder builder = new UriBuilder(Request.Url.Scheme, Request.Url.Host, Request.Url.Port);
                        builder.Path = strPage;
                        builder.Query = encodedOnFinishQueryString;

                        Response.Redirect(builder.ToString(), false);
                        Context.ApplicationInstance.CompleteRequest();
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    DisplayErrorMessage(
                        web,
                        "Page_Load",
                        "Insufficient Privilege",
                        "You must be a SharePoint site administrator in order to change the DocuSign configuration settings.");
                }
            }
            else if (Controller.DoesConfigExist == false)
            {
                // next, see if we have account credentials...bail if we do not...
                if (CheckForAccountCredentials(web))
                {
                    // ok, we have account but do we have user credentials for the calling user...
                    CheckForUserCredentials(web);
                }
            }
            else
            {
                readyToProcess = true;
            }

            return readyToProcess;
        }

        private void DisplayLowEnvelopeCountProgress(String envelopeSettings, string actionMessage)
        {
            // The ProgressDlg this writes to must already exist; DisplayProgressDialog creates it
            // before calling here.
            NameValueCollection nvc = StaticUtils.SplitString(envelopeSettings);

            // bypass any future envelope checking on this particular action.
            // Since we have already loaded the envelope thresholds from the
            // current querystring we don't need to check again...
            Controller.PerformEnvelopeCheck = false;

            // Each value is HTML-encoded because it becomes dialog markup. With envelopesSent 95,
            // envelopesAllowed 100 and envelopesRemaining 5, the text reads "You have used 95 of
            // your allotment of 100 envelopes. You have 5 envelopes available". A " through ..."
            // phrase is added only when endBillingPeriod has a value.
            string message = "<b>You are running low on available DocuSign envelopes.</b>" +
                             "<p>You have used <b>" + HttpUtility.HtmlEncode(nvc["envelopesSent"]) + "</b> of your allotment of <b>" + HttpUtility.HtmlEncode(nvc["envelopesAllowed"]) +
                                "</b> envelopes.<br/> You have <b>" + HttpUtility.HtmlEncode(nvc["envelopesRemaining"]) + "</b> envelopes available";

            string endDate = nvc["endBillingPeriod"];

            if (!String.IsNullOrEmpty(endDate))
                message += " through <b>" + HttpUtility.HtmlEncode(endDate) + "</b>";

            message += ".<p>" + actionMessage;

            this.ProgressDlg.LeadingHTML = message;
        }

        private void ProcessUserRequest(SPWeb web, string action, string finalURL)
        {
            // first, see if we have an envelope id to display in the tagger page...
            string envelopeId = HttpUtility.UrlDecode(this.Request.QueryString["envelopeId"]);
            // With an envelopeId, the page only loads the DocuSign view into its iframe. That path
            // skips the credential checks, the progress dialog and the return script.
            if (!String.IsNullOrEmpty(envelopeId))
            {
                if (web != null)
                {
                    web.AllowUnsafeUpdates = true;
                    DisplayEnvelopeTokenPage(web, envelopeId);
                    web.AllowUnsafeUpdates = false;
                }
            }
            else
            {
                // Only the commands that act for the calling user run both credential checks.
                // Setup actions such as AttachAccount, ProvisionAccount, AddMember or
                // UpdateSettings go straight to the controller.
                if ((action == "SendWithDocuSign") ||
                    (action == "SignWithDocuSign") ||
                    (action == "SetCredentials"))
                {
                    // next, check DocuSign account credentials...
                    if (!CheckForAccountCredentials(web))
                    {
                        return;
                    }

                    // ok, we have account but do we have user credentials for the calling user...
                    if (!CheckForUserCredentials(web))
                    {
                        return;
                    }
                }

                try
                {
                    // Start the progress dialog
                    DisplayProgressDialog(action);

                    // if all prerequisites are met, continue...
                    web.AllowUnsafeUpdates = true;

                    // An action matching none of these branches does nothing here except reach the
                    // return script in finally.
                    if (action == "UpdateEnvelopeStatus")
                    {
                        Controller.UpdateEnvelopeStatus(Request.QueryString);
                    }
                    else if ((action == "SendWithDocuSign") ||
                             (action == "SignWithDocuSign"))
                    {
                        Controller.CreateEnvelope(Request.QueryString, action);
                    }
                    else if (action == "AttachAccount")
                    {
                        Controller.AttachAccount();
                    }
                    else if (action == "ProvisionAccount")
                    {
                        Controller.ProvisionAccount();
                    }
                    else if (action == "AddMember")
                    {
                        Controller.AddMember();
                    }
                    else if (action == "SetCredentials")
                    {
                        // Opens the provision dialog for AddMember with no prefilled user. Because
                        // it is registered first under the shared key, the return script from
                        // finally is not emitted.
                        CallJScriptFunction("docusign_ShowProvisionDialog", "AddMember");
                    }
                    else if (action == "UpdateSettings")
                    {
                        Controller.UpdateAccountSettings();
                    }
                }
                catch (Exception e)
                {
                    // Failures caught here show the raw exception text on the error page instead
                    // of going through DisplayExceptionMessage's phrase matching.
                    DisplayErrorMessage(
                        web,
                        "ProcessUserRequest",
                        "Error Completing Request",
                        "Exception occurred  Error: " + e.Message);
                }
                finally 
                {
                    if (web != null)
                        web.AllowUnsafeUpdates = false;

                    // Registered after every branch, but it has no effect when another script was
                    // already registered under the same key in this request.
                    SetReturnUrlScript(finalURL);
                }
            }
        }

        private void SetReturnUrlScript(string finalURL)
        {
            // Uses the shared type and "Javascript" key, so if an earlier script claimed that key
            // in this request, this call adds nothing.
            Page.ClientScript.RegisterStartupScript(GetType(), "Javascript", "javascript: docusign_SetParentWindowLocation('" + EscapeForScript(HttpUtility.UrlPathEncode(finalURL)) + "');", true);
        }

        /// <summary>
        /// Display the token page for embedded tagging...
        /// </summary>
        /// <param name="web"></param>
        /// <param name="envelopeId"></param>
        private void DisplayEnvelopeTokenPage(SPWeb web, string envelopeId)
        {
            // A null or empty result leaves the iframe's src as the page markup defines it.
            string viewUrlResult = Controller.GetEnvelopeViewUrl(envelopeId);
            if (!string.IsNullOrEmpty(viewUrlResult))
            {
                // call the javascript to run the envelope send...
                DocuSignIFrame.Attributes["src"] = viewUrlResult;
            }
        }
    }
}
