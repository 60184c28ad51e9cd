/*
 * Registers a "DocuSign" diagnostics area with SharePoint, with an Info category and an Error
 * category, and writes trace messages into them. LogInfo and LogError go through a lazily created
 * shared instance. Each looks up its category and writes nothing if the area or category isn't
 * found.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Security;
using System.Collections.Generic;
using System.Security.Permissions;

namespace DocuSignSharePointIntegration
{
  public class DocuSignLoggingService : SPDiagnosticsServiceBase
  {
    public const string DocuSignInfo = "DocuSign Info";
    public const string DocuSignError = "DocuSign Error";
    public const string ProductName = "DocuSign";
    /// <summary>
    /// Created on first use of Current and kept for the rest of the process.
    /// </summary>
    private static DocuSignLoggingService current;

    public DocuSignLoggingService()
      : base("DocuSign Logging Service", SPFarm.Local)
    { }

    public static DocuSignLoggingService Current
    {
      get
      {
        if (current == null) {current = new DocuSignLoggingService();}
        return current;
      }
    }

    /// <summary>
    /// Fetched through GetLocal rather than the cached Current instance.
    /// </summary>
    internal static DocuSignLoggingService Local
    {
      get { return GetLocal<DocuSignLoggingService>(); }
    }

    /*      LOG INFORMATION        */

    public static void LogInfo(string message)
    {
      // A missing area or category makes the call a silent no-op instead of an error.
      SPDiagnosticsArea area = Current.Areas[ProductName];
      if (area == null)
        return;

      SPDiagnosticsCategory cat = area.Categories[DocuSignLoggingService.DocuSignInfo];
      if (cat == null)
        return;

      // Event id 0 is used, at the category's own trace severity, which ProvideAreas sets to
      // Medium.
      Current.WriteTrace(0, cat, cat.TraceSeverity, message);
    }

    /*       LOG ERROR       */

    public static void LogError(string message)
    {
      SPDiagnosticsArea area = Current.Areas[ProductName];
      if (area == null)
        return;

      SPDiagnosticsCategory cat = area.Categories[DocuSignLoggingService.DocuSignError];
      if (cat == null)
        return;

      Current.WriteTrace(0, cat, cat.TraceSeverity, message);
    }


    /*      BOILERPLATE CODE        */

    [SharePointPermission(SecurityAction.LinkDemand, ObjectModel = true)]
    protected override IEnumerable<SPDiagnosticsArea> ProvideAreas()
    {
      // Both categories trace at Medium and differ only in name, so callers tell info from errors
      // by category.
      List<SPDiagnosticsArea> areas = new List<SPDiagnosticsArea>
{
        new SPDiagnosticsArea(
          ProductName,
          new List<SPDiagnosticsCategory>
          {
new SPDiagnosticsCategory(DocuSignLoggingService.DocuSignInfo, TraceSeverity.Medium, EventSeverity.Information),
new SPDiagnosticsCategory(DocuSignLoggingService.DocuSignError, TraceSeverity.Medium, EventSeverity.Information)
}
        )
      };

      return areas;
    }
  }
}
