// Stand-in for SharePoint's object model: security attribute, user profiles, error page and application page classes.
using System;
using System.Linq;
using System.Security;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.ApplicationRuntime;

namespace Microsoft.SharePoint.Security
{
    [Serializable, AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
    public sealed class SharePointPermissionAttribute : CodeAccessSecurityAttribute
    {
        public SharePointPermissionAttribute(SecurityAction action) : base(action) { }
        public bool ObjectModel { get; set; }
        /// <summary>
        /// Gives a SecurityPermission with no rights, whatever ObjectModel holds, where
        /// SharePoint's attribute builds a SharePointPermission from its flags.
        /// </summary>
        public override IPermission CreatePermission() => new SecurityPermission(PermissionState.None);
    }
}

namespace Microsoft.Office.Server.UserProfiles
{
    public class UserNotFoundException : Exception { public UserNotFoundException(string message) : base(message) { } }

    public class UserProfileManager
    {
        /// <summary>
        /// The service context is ignored and users come from SPFarm.Local, unlike SharePoint,
        /// which reads the profiles of the User Profile service application reached through that
        /// context.
        /// </summary>
        public UserProfileManager(SPServiceContext serviceContext) { }
        public UserProfile GetUserProfile(byte[] sid) => Find(u => u.RawSid.SequenceEqual(sid ?? new byte[0]), "SID");
        static UserProfile Find(Func<SPUser, bool> match, string what)
        {
            SPUser u = SPFarm.Local.Users.FirstOrDefault(match);
            if (u?.Profile == null) throw new UserNotFoundException("A user with the account name " + what + " could not be found.");
            return new UserProfile(u);
        }
    }

    public class UserProfile
    {
        readonly SPUser user;
        internal UserProfile(SPUser user) { this.user = user; }
        public UserProfileValueCollection this[string strPropName] => new UserProfileValueCollection { Value = user.Profile.TryGetValue(strPropName, out string v) ? v : null };
    }

    public class UserProfileValueCollection
    {
        public object Value { get; set; }
        public override string ToString() => Value?.ToString();
    }
}

namespace Microsoft.SharePoint.Utilities
{
    [Flags]
    public enum SPRedirectFlags { Default = 0, Trusted = 2, UseSource = 8, DoNotEndResponse = 128 }

    public static class SPUtility
    {
        // Marks the request as ended; false if an earlier error page or SPLongOperation.End already ended it
        // (project code catching the ThreadAbortException of Response.End must not replace what the browser got first).
        internal static bool FirstEnd(HttpContext ctx)
        {
            if (ctx.Items["SP.ResponseEnded"] != null) { ctx.Response.End(); return false; }
            ctx.Items["SP.ResponseEnded"] = true;
            return true;
        }

        // Shows the message as an error page and ends the request.
        public static void TransferToErrorPage(string message)
        {
            // Writes a small HTML page of its own, where SharePoint transfers the request to its
            // /_layouts error.aspx application page.
            if (!FirstEnd(HttpContext.Current)) return;
            HttpResponse r = HttpContext.Current.Response;
            r.Clear();
            r.ContentType = "text/html";
            r.Write("<!DOCTYPE html><html><head><title>Error</title></head><body><h1>Error</h1><div id=\"ErrorMessage\">"
                + HttpUtility.HtmlEncode(message).Replace("\n", "<br/>") + "</div><a href=\"javascript:history.back()\">Go back</a></body></html>");
            r.End();
        }
    }
}

namespace Microsoft.SharePoint.WebControls
{
    // Base of application pages (/_layouts): adds _spPageContextInfo and the active features' ScriptLink scripts.
    public class LayoutsPageBase : Page
    {
        protected override void OnLoad(EventArgs e)
        {
            SPWeb web = SPContext.Current.Web;
            ClientScript.RegisterClientScriptBlock(typeof(LayoutsPageBase), "_spPageContextInfo", SPRequestModule.PageContextScript(web, null), true);
            foreach (string src in SPRequestModule.ScriptLinks(web)) ClientScript.RegisterClientScriptInclude(typeof(LayoutsPageBase), src.ToLowerInvariant(), src);
            base.OnLoad(e);
        }
    }

    public class InputFormCheckBox : CheckBox { }
}
