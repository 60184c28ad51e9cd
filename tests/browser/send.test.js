// Enables signing on the library, then sends a document: ribbon -> login dialog (attach the account)
// -> settings prompt -> the service's sender page -> back to the library.
const { test, before, after } = require('node:test');
const assert = require('node:assert');
const { start, enableLibrary, atLibrary } = require('./hosts');

let hosts;
before(async () => { hosts = await start(); });
after(async () => { if (hosts) await hosts.close(); });

test('send a document with DocuSign through the login dialog', async () => {
    const { page, site, service } = hosts;
    await enableLibrary(page, site);
    await page.check('input.s4-itm-cbx[title="Proposal.txt"]');
    await page.click('button[id="Ribbon.Documents.DocuSign.SendWithDocuSignButton"]');

    // no account yet: the site owner attaches one
    await page.waitForSelector('#docusign-dialog >> text=DocuSign Account');
    await page.fill('#docusign-login', 'olivia.owner@contoso.example');
    await page.fill('#docusign-password', 'Olivia-pass1');
    await page.fill('#docusign-firstName', 'Olivia');
    await page.fill('#docusign-lastName', 'Owner');
    await page.click('#docusign-ok');

    // the member lacks AllowSendOnBehalfOf: OK enables it
    await page.waitForSelector('#docusign-dialog >> text=Account Settings Missing');
    await page.click('#docusign-ok');

    // the draft envelope in the service's sender page, inside DocuSignSend.aspx
    const sender = await (await page.waitForSelector('iframe#DocuSignIFrame[src*="sender.aspx"]')).contentFrame();
    await sender.waitForSelector('text=Proposal.txt');
    await sender.fill('input[name=recipientName]', 'Sam Signer');
    await sender.fill('input[name=recipientEmail]', 'sam@fabrikam.example');
    await sender.click('input[value=Send]');
    await page.waitForURL(atLibrary);

    const state = await (await fetch(service + '/state.xml')).text();
    assert.match(state, /<envelope [^>]*status="Sent" subject="Please DocuSign Proposal.txt"/);
    const [status] = await hosts.rows('DocuSignEnvelopeStatus');
    assert.strictEqual(status.FileName, 'Proposal.txt');
    const [user] = await hosts.rows('DocuSignUser');
    assert.strictEqual(user.Email, 'olivia.owner@contoso.example');
    assert.strictEqual(user.Attributes, null, 'the page clears the password once read');
    assert.deepStrictEqual(hosts.alerts, []);
});
