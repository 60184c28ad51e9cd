<%-- Replacement of the e-signature service: its account management web service (class in bin/SignatureService.dll). --%>
<%@ WebService Language="C#" Class="SignatureService.AccountManagement, SignatureService" %>
