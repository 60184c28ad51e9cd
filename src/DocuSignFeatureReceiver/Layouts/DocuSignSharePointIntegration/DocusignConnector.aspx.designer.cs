namespace DocuSignFeatureReceiver.Layouts.DocuSignSharePointIntegration
{
    public partial class DocusignConnector
    {
        protected global::System.Web.UI.WebControls.Label txtErr;

        protected global::System.Web.UI.UserControl ifsNew;

        protected global::Microsoft.SharePoint.WebControls.InputFormCheckBox DoDocusign;

        protected global::System.Web.UI.WebControls.Button btnSubmit;
    }
}
