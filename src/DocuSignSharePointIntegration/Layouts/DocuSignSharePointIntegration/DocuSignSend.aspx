<%@ Page Language="C#" AutoEventWireup="true" Inherits="DocuSignSharePointIntegration.Layouts.DocuSignSharePointIntegration.DocuSignSend" %>
<html>
<head><title>DocuSign</title></head>
<body>
<form id="DocuSignForm" runat="server">
<iframe id="DocuSignIFrame" runat="server" width="100%" height="800" frameborder="0"></iframe>
</form>
</body>
</html>
