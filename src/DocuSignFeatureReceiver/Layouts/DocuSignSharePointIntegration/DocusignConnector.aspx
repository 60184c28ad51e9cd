<%@ Page Language="C#" AutoEventWireup="true" Inherits="DocuSignFeatureReceiver.Layouts.DocuSignSharePointIntegration.DocusignConnector" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<html>
<head><title>DocuSign Connector</title></head>
<body>
<form id="DocusignConnectorForm" runat="server">
<h2>DocuSign for this library</h2>
<p><SharePoint:InputFormCheckBox ID="DoDocusign" runat="server" Text="Enable DocuSign signing for this library" /></p>
<p><asp:Button ID="btnSubmit" runat="server" Text="Save" OnClick="btnSave_Click" /></p>
</form>
</body>
</html>
