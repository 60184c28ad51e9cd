/*
 * Runs when the feature is activated or deactivated on a site collection. Activation hides three
 * DocuSign lists from Quick Launch in every web and then registers DocuSignLoggingService with the
 * farm. Deactivation logs a message, deletes those lists in every web, then deletes, unprovisions
 * and uncaches the logging service. Either path traces any exception to SharePoint Foundation's
 * "Unknown" category and rethrows it. Registering the logging service only traces its own failure
 * and does not rethrow it.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Security;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.Administration;

namespace DocuSignSharePointIntegration.Features.ScriptsFeature
{
	/// <summary>
	/// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
	/// </summary>
	/// <remarks>
	/// The GUID attached to this class may be used during packaging and should not be modified.
	/// </remarks>

	[Guid("5fd33ef7-c739-444d-aca7-198cf1059b8a")]
    public class ScriptsFeatureEventReceiver : SPFeatureReceiver
	{
		/// <summary>
		/// If hiding lists throws, the logging service is never registered, because the two steps
		/// run in order inside one try.
		/// </summary>
		[SharePointPermission(SecurityAction.LinkDemand, ObjectModel = true)]
		public override void FeatureActivated(SPFeatureReceiverProperties properties)
		{
            try
            {
                this.ConfigureDocuSignLists(properties);
                this.RegisterLoggingService();
            }
            catch (Exception exception)
            {
              SPDiagnosticsService diagnosticsService = SPDiagnosticsService.Local;
              // The built-in Foundation category is used because the DocuSign category may not
              // exist at this point.
              SPDiagnosticsCategory category = diagnosticsService.Areas["SharePoint Foundation"].Categories["Unknown"];
              string message = "FeatureActiviated:  Error registering the log service, setting roles on DocuSign lists or removing lists from QuickLaunch.  Error:  {0}";
              diagnosticsService.WriteTrace(1, category, TraceSeverity.Medium, message, this.GetExceptionMessage(exception));
              throw;
            }
		}

		[SharePointPermission(SecurityAction.LinkDemand, ObjectModel = true)]
		public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
		{
            try
            {
                // This message is logged before the service is deleted below, while the DocuSign
                // category can still be found.
                this.LogMessage("info", "FeatureDeactivating: Unregistering DocuSignLoggingService");
                this.RemoveDocuSignLists(properties);

                // Delete, Unprovision and Uncache run in that order on the cached Current
                // instance.
                DocuSignLoggingService.Current.Delete();
                DocuSignLoggingService.Current.Unprovision();
                DocuSignLoggingService.Current.Uncache();
            }
            catch (Exception exception)
            {
              SPDiagnosticsService diagnosticsService = SPDiagnosticsService.Local;
              SPDiagnosticsCategory category = diagnosticsService.Areas["SharePoint Foundation"].Categories["Unknown"];
              string message = "FeatureDeactiviating:  Error deleting DocuSign list records.  Error: {0}";
              diagnosticsService.WriteTrace(1, category, TraceSeverity.Medium, message, this.GetExceptionMessage(exception));
              throw;
            }
		}

        protected void RegisterLoggingService()
        {
            try
            {
                // Passing true to Update forces a write of the service object, and a failure is
                // traced without stopping activation.
                DocuSignLoggingService.Current.Update(true);
            }
            catch (Exception exception)
            {
              SPDiagnosticsService diagnosticsService = SPDiagnosticsService.Local;
              SPDiagnosticsCategory category = diagnosticsService.Areas["SharePoint Foundation"].Categories["Unknown"];
              string message = "FeatureActiviated:  Error updating DocuSignLoggingService.  Error: {0}";
              diagnosticsService.WriteTrace(1, category, TraceSeverity.Medium, message, this.GetExceptionMessage(exception));
            }
        }

        protected void ConfigureDocuSignLists(SPFeatureReceiverProperties properties)
        {
            // Parent is an SPSite only for a site-scoped feature. Otherwise the cast yields null
            // and nothing happens.
            SPSite spSite = properties.Feature.Parent as SPSite;

            if (spSite != null)
            {
                SPWebCollection spWebCollection = spSite.AllWebs;

                foreach (SPWeb spWeb in spWebCollection)
                {
                    this.RemoveListFromQuickLaunch(spWeb, "DocuSign Account Configuration");
                    this.RemoveListFromQuickLaunch(spWeb, "DocuSign Envelope Status");
                    this.RemoveListFromQuickLaunch(spWeb, "DocuSign User");
                    // Each SPWeb from AllWebs is disposed inside the loop once its three lists are
                    // handled.
                    spWeb.Dispose();
                }
            }
        }

        protected void RemoveDocuSignLists(SPFeatureReceiverProperties properties)
        {
            SPSite spSite = properties.Feature.Parent as SPSite;

            if (spSite != null)
            {
                SPWebCollection spWebCollection = spSite.AllWebs;

                foreach (SPWeb spWeb in spWebCollection)
                {
                    this.DeleteAllListRecords(spWeb, "DocuSign Account Configuration");
                    this.DeleteAllListRecords(spWeb, "DocuSign Envelope Status");
                    this.DeleteAllListRecords(spWeb, "DocuSign User");
                    spWeb.Dispose();
                }
            }
        }

        protected string GetExceptionMessage(Exception exception)
        {
            string message = exception.Message;
            // The messages of each inner exception are appended to the outer message, so a chain A
            // → B → C reads "A; B; C".
            for (Exception innerException = exception.InnerException; innerException != null; innerException = innerException.InnerException)
            {
                message = message + "; " + innerException.Message;
            }

            return message;
        }

        protected void LogMessage(string messageType, string message)
        {
            // The comparison ignores case, so "Info" and "INFO" both log, and any type other than
            // info or error is dropped.
            if (string.Compare(messageType, "info", true) == 0)
            {
                DocuSignLoggingService.LogInfo(message);
            }
            else if (string.Compare(messageType, "error", true) == 0)
            {
                DocuSignLoggingService.LogError(message);
            }
        }

        private void DeleteAllListRecords(SPWeb web, string listName)
        {
            if (string.IsNullOrEmpty(listName) || web == null)
            {
                this.LogMessage("error", string.Concat(new object[] { "RemoveListFromQuickLaunch:  invalid argument.  spWeb = ", web, ", listName = ", listName, "." }));
            }
            else
            {
                try
                {
                    // TryGetList returns null for a list that isn't present, which makes this a
                    // no-op for that web.
                    SPList spList = web.Lists.TryGetList(listName);

                    if (spList != null)
                    {
                        // The whole list is deleted, not just its items. Failures are logged and
                        // the loop goes on to the next list.
                        web.Lists.Delete(spList.ID);
                    }
                }
                catch (Exception exception)
                {
                    this.LogMessage("error", "DeleteAllListRecords:  Error deleting DocuSign list: " + listName + ".  Error: " + GetExceptionMessage(exception));
                }
            }
        }

        private void RemoveListFromQuickLaunch(SPWeb web, string listName)
        {
            if (string.IsNullOrEmpty(listName) || web == null)
            {
                this.LogMessage("error", string.Concat(new object[] { "RemoveListFromQuickLaunch:  Invalid argument.  spWeb = ", web, ", listName = ", listName, "." }));
            }
            else
            {
                // There is no try here, so an exception from Update escapes the loop and ends in
                // FeatureActivated's rethrow.
                SPList spList = web.Lists.TryGetList(listName);

                if (spList != null)
                {
                    spList.OnQuickLaunch = false;
                    spList.Update();
                }
            }
        }
	}
}
