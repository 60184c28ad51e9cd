<%@ Page Language="C#" AutoEventWireup="true" Inherits="DocuSignSharePointIntegration.Layouts.DocuSignSharePointIntegration.DocuSignSettings" %>
<html>
<head><title>DocuSign Settings</title></head>
<body>
<form id="DocuSignSettingsForm" runat="server">
<h2>DocuSign Settings</h2>
<p>Environment:
<asp:DropDownList ID="dsSetDSEnv" runat="server">
  <asp:ListItem>Production</asp:ListItem><asp:ListItem>Test</asp:ListItem><asp:ListItem>Stage</asp:ListItem>
  <asp:ListItem>Demo</asp:ListItem><asp:ListItem>Preview</asp:ListItem>
</asp:DropDownList></p>
<p><asp:CheckBox ID="dsRemoveDSStatusRecords" runat="server" Text="Remove DocuSign envelope status records" /></p>
<p><input type="checkbox" id="dsResetDSAccount" runat="server" /><label for="dsResetDSAccount">Reset the DocuSign account</label></p>
<p>Proxy URL: <asp:TextBox ID="dsProxy" runat="server" /><asp:Label ID="dsUrlError" runat="server" Text=" *" Visible="false" /></p>
<p>Proxy user: <asp:TextBox ID="dsProxyUserId" runat="server" /><asp:Label ID="dsUserError" runat="server" Text=" *" Visible="false" /></p>
<p>Proxy password: <asp:TextBox ID="dsProxyPassword" runat="server" TextMode="Password" /><asp:Label ID="dsPasswordError" runat="server" Text=" *" Visible="false" /></p>
<p><asp:CheckBox ID="dsIncludeCoC" runat="server" Text="Include the certificate of completion with signed documents" /></p>
<p><asp:Label ID="dsMessage" runat="server" /></p>
<p><asp:Button ID="OKButton" runat="server" Text="OK" OnClick="ConfigureDialogOK" />
<asp:Button ID="CancelButton" runat="server" Text="Cancel" OnClick="ConfigureDialogCancel" /></p>
<p><asp:Label ID="dsVersion" runat="server" /></p>
</form>
</body>
</html>
