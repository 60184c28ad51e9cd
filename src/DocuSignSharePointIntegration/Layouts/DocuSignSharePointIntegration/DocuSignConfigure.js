// DocuSign settings page script: saves the settings that DocuSignSettings hands over, then
// returns to the page that opened the settings.

// Runs the calls one after another, then done().
function docusign_Sequence(calls, done) {
    if (calls.length == 0) { done(); return; }
    var call = calls.shift();
    docusign_ListData(call[0], call[1], call[2], function () { docusign_Sequence(calls, done); });
}

function docusign_UpdateSettings(removeStatusRecords, resetAccount, environment, proxyUrl, proxyUser, encryptedProxyPassword, redirectUrl, includeCoC) {
    var settings = { Environment: environment, ProxyUrl: proxyUrl, ProxyUser: proxyUser,
        ProxyPassword: encryptedProxyPassword, CertificateofCompletion: includeCoC };
    if (resetAccount == 'True') {
        settings.AccountID = null; settings.UserID = null; settings.Password = null; settings.DocuSignLogin = null;
    }
    docusign_ListData('GET', 'DocuSignAccountConfiguration', null, function (config) {
        var configRows = config.d.results || config.d;
        var calls = [configRows.length > 0 ? ['MERGE', 'DocuSignAccountConfiguration(' + configRows[0].Id + ')', settings]
                                           : ['POST', 'DocuSignAccountConfiguration', settings]];
        docusign_ListData('GET', 'DocuSignEnvelopeStatus', null, function (status) {
            var statusRows = status.d.results || status.d;
            for (var i = 0; removeStatusRecords == 'True' && i < statusRows.length; i++) {
                calls.push(['DELETE', 'DocuSignEnvelopeStatus(' + statusRows[i].Id + ')', null]);
            }
            docusign_Sequence(calls, function () {
                window.location.href = redirectUrl || docusign_Web() + '/';
            });
        });
    });
}
