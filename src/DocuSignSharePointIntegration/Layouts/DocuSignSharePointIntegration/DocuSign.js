// DocuSign client script (ScriptLink on every page): ribbon commands and their enable checks,
// the dialogs DocuSignSend.aspx opens, listdata.svc helpers, and the return to the calling page.

function docusign_Web() {
    return _spPageContextInfo.webServerRelativeUrl.replace(/\/$/, '');
}

function docusign_Selected() {
    return SP.ListOperation.Selection.getSelectedItems();
}

// Opens DocuSignSend.aspx with a user request for the current list (and, to send, the selected items).
function docusign_OpenRequest(userRequest, withItems) {
    var url = docusign_Web() + '/_layouts/DocuSignSharePointIntegration/DocuSignSend.aspx?userRequest=' + userRequest +
        '&ListId=' + encodeURIComponent(SP.ListOperation.Selection.getSelectedList() || '') +
        '&ItemURL=' + encodeURIComponent(decodeURIComponent(window.location.pathname));
    if (withItems) {
        var ids = [], items = docusign_Selected();
        for (var i = 0; i < items.length; i++) ids.push(items[i].id);
        url += '&ItemId=' + ids.join(',');
    }
    window.location.href = url + '&onFinishURL=' + encodeURIComponent(window.location.href);
}

function docusign_SendWithDocuSign() { docusign_OpenRequest('SendWithDocuSign', true); }
function docusign_SignWithDocuSign() { docusign_OpenRequest('SignWithDocuSign', true); }
function docusign_ViewEnvelopeStatus() { docusign_OpenRequest('UpdateEnvelopeStatus', false); }
function docusign_resetDocuSignConfiguration() { docusign_OpenRequest('ResetDocusignConfiguration', false); }
function docusign_SetCredentials() { docusign_OpenRequest('SetCredentials', false); }

// Sending and signing need one or more documents selected (no folders).
function docusign_EnableSendWithDocuSign() {
    var items = docusign_Selected();
    for (var i = 0; i < items.length; i++) if (items[i].fsObjType == 1) return false;
    return items.length > 0;
}
function docusign_EnableSignWithDocuSign() { return docusign_EnableSendWithDocuSign(); }
function docusign_EnableViewStatus() { return true; }
function docusign_EnableResetConfiguration() { return true; }
function docusign_EnableCredentials() { return true; }

// The page (or, after the service's page in the frame, its parent) goes on to url; none = the site.
function docusign_SetParentWindowLocation(url) {
    window.top.location.href = url || docusign_Web() + '/';
}

// Sends a request to listdata.svc; done(json) is called on success.
function docusign_ListData(method, path, body, done) {
    var xhr = new XMLHttpRequest();
    xhr.open(method == 'MERGE' ? 'POST' : method, docusign_Web() + '/_vti_bin/listdata.svc/' + path, true);
    xhr.setRequestHeader('Accept', 'application/json');
    xhr.setRequestHeader('Content-Type', 'application/json');
    if (method == 'MERGE') xhr.setRequestHeader('X-HTTP-Method', 'MERGE');
    xhr.onreadystatechange = function () {
        if (xhr.readyState != 4) return;
        if (xhr.status >= 200 && xhr.status < 300) done(xhr.responseText ? JSON.parse(xhr.responseText) : null);
        else alert('DocuSign: the SharePoint list could not be updated (' + xhr.status + ').');
    };
    xhr.send(body ? JSON.stringify(body) : null);
}

// Writes the current user's "DocuSign User" row as the pages read it, then calls done().
function docusign_SaveUser(v, done) {
    var userId = _spPageContextInfo.userId;
    var row = {
        Email: v.login, FirstName: v.firstName, LastName: v.lastName,
        Attributes: 'Password:' + encodeURIComponent(btoa(unescape(encodeURIComponent(v.password)))) +
            ';firstName:' + encodeURIComponent(v.firstName) + ';lastName:' + encodeURIComponent(v.lastName) +
            ';companyName:' + encodeURIComponent(v.companyName || '') + ';'
    };
    docusign_ListData('GET', 'DocuSignUser?$filter=SharePointUserID eq ' + userId, null, function (json) {
        var rows = json.d.results;
        if (rows.length > 0) {
            docusign_ListData('MERGE', 'DocuSignUser(' + rows[0].Id + ')', row, done);
        } else {
            row.Title = _spPageContextInfo.userLoginName;
            row.SharePointUserID = userId;
            docusign_ListData('POST', 'DocuSignUser', row, done);
        }
    });
}

// A plain dialog: fields is a list of [id, label, type, value]; ok(values) gets the entries.
function docusign_Dialog(title, html, fields, ok, cancel) {
    var box = document.createElement('form');
    box.id = 'docusign-dialog';
    box.style.cssText = 'position:fixed;top:10%;left:25%;width:50%;padding:1em 1.5em;background:#fff;border:1px solid #555;' +
        'box-shadow:0 4px 16px rgba(0,0,0,.3);font:14px sans-serif;z-index:1000';
    var content = '<h3>' + title + '</h3>' + (html || '');
    for (var i = 0; i < fields.length; i++) {
        content += '<p><label>' + (fields[i][2] == 'checkbox' ? '' : fields[i][1] + '<br/>') + '<input id="docusign-' + fields[i][0] +
            '" type="' + fields[i][2] + '" style="' + (fields[i][2] == 'checkbox' ? '' : 'width:95%') + '"/>' +
            (fields[i][2] == 'checkbox' ? ' ' + fields[i][1] : '') + '</label></p>';
    }
    box.innerHTML = content + '<p><button id="docusign-ok" type="submit">OK</button> <button id="docusign-cancel" type="button">Cancel</button></p>';
    document.body.appendChild(box);
    for (var j = 0; j < fields.length; j++) {
        var input = document.getElementById('docusign-' + fields[j][0]);
        if (fields[j][2] == 'checkbox') input.checked = !!fields[j][3]; else input.value = fields[j][3] || '';
    }
    box.onsubmit = function () {
        var values = {};
        for (var k = 0; k < fields.length; k++) {
            var field = document.getElementById('docusign-' + fields[k][0]);
            values[fields[k][0]] = fields[k][2] == 'checkbox' ? field.checked : field.value;
        }
        document.getElementById('docusign-ok').disabled = true;
        ok(values);
        return false;
    };
    document.getElementById('docusign-cancel').onclick = cancel;
}

// Cancel of a dialog: back to the page that started the request (onFinishURL, same site only).
function docusign_Cancel() {
    var back = new URLSearchParams(window.location.search).get('onFinishURL');
    var url = back ? new URL(back, window.location.href) : null;
    window.location.href = url && url.origin == window.location.origin ? url.href : docusign_Web() + '/';
}

// Asks for the account login; the choice of a new account turns the request into ProvisionAccount.
function docusign_ShowLoginDialog(action, url) {
    docusign_Dialog('DocuSign Account', '<p>Enter the DocuSign account login for this site, or create a new account.</p>',
        [['login', 'Login (email)', 'text'], ['password', 'Password', 'password'], ['firstName', 'First name', 'text'],
         ['lastName', 'Last name', 'text'], ['newAccount', 'Create a new DocuSign account', 'checkbox'],
         ['companyName', 'Company name (new account)', 'text']],
        function (v) {
            var next = v.newAccount ? url.replace('action=' + action, 'action=ProvisionAccount') : url;
            docusign_SaveUser(v, function () { window.location.href = next; });
        }, docusign_Cancel);
}

// Asks for the DocuSign login of the current user, an existing or a new member of the account.
function docusign_ShowProvisionDialog(action, url, firstName, lastName, email) {
    docusign_Dialog('DocuSign User', '<p>Enter your DocuSign login, or a new one to be added to the account.</p>',
        [['login', 'Login (email)', 'text', email], ['password', 'Password', 'password'],
         ['firstName', 'First name', 'text', firstName], ['lastName', 'Last name', 'text', lastName]],
        function (v) {
            docusign_SaveUser(v, function () { window.location.href = url; });
        }, docusign_Cancel);
}

function docusign_PromptDialog(title, message, url) {
    docusign_Dialog(title, '<p>' + message + '</p>', [],
        function () { window.location.href = url + '&userResponse=OK'; },
        function () { window.location.href = url + '&userResponse=Cancel'; });
}
