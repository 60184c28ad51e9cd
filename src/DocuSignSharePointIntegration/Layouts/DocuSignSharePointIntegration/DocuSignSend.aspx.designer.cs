namespace DocuSignSharePointIntegration.Layouts.DocuSignSharePointIntegration
{
    public partial class DocuSignSend
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DocuSignIFrame;
    }
}
