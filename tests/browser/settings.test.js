// Changes the settings (DocuSignSettings.aspx -> docusign_UpdateSettings) and sees them saved.
const { test, before, after } = require('node:test');
const assert = require('node:assert');
const { start, enableLibrary, atLibrary } = require('./hosts');

let hosts;
before(async () => { hosts = await start(); });
after(async () => { if (hosts) await hosts.close(); });

async function openSettings(page) {
    await page.click('button[id="Ribbon.Documents.DocuSign.ResetDocuSignConfigurationButton"]');
    await page.waitForSelector('#dsSetDSEnv');
}

test('change the settings and see them saved', async () => {
    const { page, site } = hosts;
    await enableLibrary(page, site);
    // an attached account and a status record, written as the pages would
    await page.evaluate(() => new Promise(done => docusign_ListData('POST', 'DocuSignAccountConfiguration',
        { AccountID: 'acct-1', UserID: 'user-1', Password: 'secret', DocuSignLogin: 'olivia.owner@contoso.example' },
        () => docusign_ListData('POST', 'DocuSignEnvelopeStatus', { EnvelopeID: 'env-1', FileName: 'Proposal.txt' }, done))));

    await openSettings(page);
    await page.selectOption('#dsSetDSEnv', 'Demo');
    await page.fill('#dsProxy', 'http://proxy.contoso.example:8080/');
    await page.fill('#dsProxyUserId', 'proxyuser');
    await page.fill('#dsProxyPassword', 'proxy-pass');
    await page.uncheck('#dsIncludeCoC');
    await page.check('#dsRemoveDSStatusRecords');
    await page.check('#dsResetDSAccount');
    await page.click('#OKButton');
    await page.waitForURL(atLibrary);

    const [config] = await hosts.rows('DocuSignAccountConfiguration');
    assert.strictEqual(config.Environment, 'Demo');
    assert.strictEqual(config.ProxyUrl, 'http://proxy.contoso.example:8080/');
    assert.strictEqual(config.ProxyUser, 'proxyuser');
    assert.ok(config.ProxyPassword && config.ProxyPassword != 'proxy-pass', 'proxy password stored encrypted');
    assert.strictEqual(config.CertificateofCompletion, 'False');
    assert.deepStrictEqual([config.AccountID, config.UserID, config.Password, config.DocuSignLogin], [null, null, null, null]);
    assert.deepStrictEqual(await hosts.rows('DocuSignEnvelopeStatus'), []);

    // the page shows what was saved
    await openSettings(page);
    assert.strictEqual(await page.inputValue('#dsSetDSEnv'), 'Demo');
    assert.strictEqual(await page.inputValue('#dsProxy'), 'http://proxy.contoso.example:8080/');
    assert.strictEqual(await page.isChecked('#dsIncludeCoC'), false);
    await page.click('#CancelButton');
    await page.waitForURL(atLibrary);
    assert.deepStrictEqual(hosts.alerts, []);
});
