// DocuSign settings page script (registered by DocuSignSettings): saves the settings the page hands
// over through listdata.svc (helpers in DocuSign.js, on every page), then returns to the calling page.

// Runs the listdata.svc calls [method, path, body] one after another, then done().
function docusign_Sequence(calls, done) {
    if (calls.length == 0) { done(); return; }
    var call = calls.shift();
    docusign_ListData(call[0], call[1], call[2], function () { docusign_Sequence(calls, done); });
}

// The flags come as 'True' / 'False'; the proxy password is already encrypted by the page.
function docusign_UpdateSettings(removeStatusRecords, resetAccount, environment, proxyUrl, proxyUser, encryptedProxyPassword, redirectUrl, includeCoC) {
    var settings = { Environment: environment, ProxyUrl: proxyUrl, ProxyUser: proxyUser,
        ProxyPassword: encryptedProxyPassword, CertificateofCompletion: includeCoC };
    if (resetAccount == 'True') {
        settings.AccountID = null; settings.UserID = null; settings.Password = null; settings.DocuSignLogin = null;
    }
    docusign_ListData('GET', 'DocuSignAccountConfiguration', null, function (config) {
        var rows = config.d.results;
        var calls = [rows.length > 0 ? ['MERGE', 'DocuSignAccountConfiguration(' + rows[0].Id + ')', settings]
                                     : ['POST', 'DocuSignAccountConfiguration', settings]];
        docusign_ListData('GET', 'DocuSignEnvelopeStatus', null, function (status) {
            var records = removeStatusRecords == 'True' ? status.d.results : [];
            for (var i = 0; i < records.length; i++) calls.push(['DELETE', 'DocuSignEnvelopeStatus(' + records[i].Id + ')', null]);
            docusign_Sequence(calls, function () { window.location.href = redirectUrl || docusign_Web() + '/'; });
        });
    });
}
