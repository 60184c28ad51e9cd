/*
 * Lets a user turn DocuSign on or off for one document library, picked by the listid query-string
 * value. Page_Load shows the current state by reading the DocSign_Enabled entry in the property
 * bag of the library's root folder. btnSave_Click writes that entry. It then either adds three
 * user custom actions (a ribbon extension and two item menu entries) or deletes every custom
 * action that has one of those three titles. Both handlers find the library the same way, so a
 * missing or malformed listid makes the Guid constructor throw before any state is read or
 * changed.
 */
namespace DocuSignFeatureReceiver.Layouts.DocuSignSharePointIntegration
{
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.WebControls;
    using Microsoft.SharePoint.Utilities;
    using System;
    using System.Web;
    using System.Web.UI;
    using Statics;

    public partial class DocusignConnector : LayoutsPageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            SPList docLibrary = SPContext.Current.Web.Lists[new Guid(Request.QueryString["listid"])];
            SPFolder rootFolder = docLibrary.RootFolder;
            // The checkbox is set from stored state only on the first request. On postback the
            // user's own choice has to survive so that btnSave_Click can read it.
            if (!Page.IsPostBack)
            {
                // The flag counts as enabled only when the stored value's string form is exactly
                // "1". A missing key, "0" or any other value leaves the box unchecked.
                if ((rootFolder.Properties["DocSign_Enabled"] != null) && (rootFolder.Properties["DocSign_Enabled"].ToString() == "1"))
                {
                    DoDocusign.Checked = true;
                }
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            SPList docLibrary = SPContext.Current.Web.Lists[new Guid(Request.QueryString["listid"])];
            SPFolder rootFolder = docLibrary.RootFolder;
            if (DoDocusign.Checked)
            {
                // If the library is already enabled, leaving here keeps a second save from adding
                // another set of ribbon and menu entries, since each Add call appends a new
                // action.
                if ((rootFolder.Properties["DocSign_Enabled"] != null) && (rootFolder.Properties["DocSign_Enabled"].ToString() == "1"))
                {
                    // Redirect with endResponse false, followed by CompleteRequest, finishes the
                    // request without Response.End and the thread abort it raises.
                    Response.Redirect(docLibrary.DefaultViewUrl, false);
                    Context.ApplicationInstance.CompleteRequest();
                    return;
                }

                // The flag is saved before any action is created. The early exit above looks only
                // at this flag, not at which actions exist.
                rootFolder.Properties["DocSign_Enabled"] = "1";
                rootFolder.Update();

                // only docuSign available on Ribbon
                SPUserCustomAction customAction = docLibrary.UserCustomActions.Add();
                customAction.Title = "DocuSign";
                customAction.Description = "DocuSign";
                customAction.Location = "CommandUI.Ribbon.ListView";
                customAction.Sequence = 0;
                customAction.CommandUIExtension = ButtonDefinition.DS_RIBBON_BUTTON_CREATION_COMMAND;
                customAction.Update();

                // 'Send With DocuSign' is available in the 'Edit Control' block
                SPUserCustomAction customDSAction = docLibrary.UserCustomActions.Add();
                customDSAction.Title = "Send With DocuSign";
                customDSAction.Description = "Send With DocuSign";
                customDSAction.ImageUrl = "/_layouts/images/DocuSignFeatureReceiver/DSIcon16x16.gif";
                customDSAction.Location = "EditControlBlock";
                customDSAction.Sequence = 300;
                // SharePoint fills in the {ItemId}, {ListId}, {ItemUrl} and {Source} tokens for
                // each item. DocuSignSend.aspx reads userRequest, ListId and onFinishURL from this
                // query string.
                customDSAction.Url = "/_layouts/DocuSignSharePointIntegration/DocuSignSend.aspx?userRequest=SendWithDocuSign&ItemId={ItemId}&ListId={ListId}&ItemURL={ItemUrl}&onFinishURL={Source}";
                customDSAction.Update();

                // 'Sign With DocuSign' is available in the 'Edit Control' block
                SPUserCustomAction signDSAction = docLibrary.UserCustomActions.Add();
                signDSAction.Title = "Sign With DocuSign";
                signDSAction.Description = "Sign With DocuSign";
                signDSAction.ImageUrl = "/_layouts/images/DocuSignFeatureReceiver/DSIcon16x16.gif";
                signDSAction.Location = "EditControlBlock";
                // A sequence of 310 places Sign right after Send (300) in the item menu.
                signDSAction.Sequence = 310;
                signDSAction.Url = "/_layouts/DocuSignSharePointIntegration/DocuSignSend.aspx?userRequest=SignWithDocuSign&ItemId={ItemId}&ListId={ListId}&ItemURL={ItemUrl}&onFinishURL={Source}";
                signDSAction.Update();
            }
            else
            {
                rootFolder.Properties["DocSign_Enabled"] = "0";
                rootFolder.Update();
                
                // Ids are gathered in one pass and deleted in a second, so the collection is not
                // changed while the foreach walks it.
                System.Collections.Generic.List<Guid> guidList = new System.Collections.Generic.List<Guid>();
                foreach (SPUserCustomAction act in docLibrary.UserCustomActions)
                {
                    // Matching is by exact title, so every action with one of these titles is
                    // removed, duplicates included, whatever created it.
                    if (act.Title == "DocuSign")
                    {
                        guidList.Add(act.Id);
                    }
                    if (act.Title == "Send With DocuSign")
                    {
                        guidList.Add(act.Id);
                    }
                    if (act.Title == "Sign With DocuSign")
                    {
                        guidList.Add(act.Id);
                    }
                }


                foreach (Guid guid in guidList)
                {
                    docLibrary.UserCustomActions[guid].Delete();
                }
            }

            // Both branches, enable and disable, finish on the library's default view.
            Response.Redirect(docLibrary.DefaultViewUrl, false);
            Context.ApplicationInstance.CompleteRequest();
        }
    }
}
