<%-- Replacement of the e-signature service: its API web service (class in bin/SignatureService.dll). --%>
<%@ WebService Language="C#" Class="SignatureService.DsApi, SignatureService" %>
