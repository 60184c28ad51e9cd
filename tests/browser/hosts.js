// Starts a copy of out/site and out/service (laid out by example/layout.sh) on free loopback ports,
// the site pointed at the service, and a headless Debian chromium with a new empty profile.
const { chromium } = require('playwright-core');
const { spawn } = require('child_process');
const fs = require('fs'), net = require('net'), os = require('os'), path = require('path');

const out = path.resolve(__dirname, '../../out');
const library = '/Shared%20Documents/Forms/AllItems.aspx';
const owner = { username: 'CONTOSO\\owner', password: 'any' };

function freePort() {
    return new Promise(resolve => {
        const server = net.createServer().listen(0, '127.0.0.1', () => { const port = server.address().port; server.close(() => resolve(port)); });
    });
}

// Runs WebHost.exe for dir on port; resolves once it listens.
function serve(dir, port, children) {
    return new Promise((resolve, reject) => {
        const child = spawn('mono', [dir + '/bin/WebHost.exe', dir, String(port)], { env: { ...process.env, MONO_IOMAP: 'all' } });
        children.push(child);
        child.stdout.on('data', data => { if (/Listening/.test(data)) resolve(); });
        child.stderr.on('data', data => process.stderr.write(data));
        child.on('exit', code => reject(new Error('WebHost for ' + dir + ' exited with ' + code)));
    });
}

async function start() {
    const root = fs.mkdtempSync(path.join(os.tmpdir(), 'docusign-browser-')), children = [];
    const sitePort = await freePort(), servicePort = await freePort();
    const site = 'http://127.0.0.1:' + sitePort, service = 'http://127.0.0.1:' + servicePort;
    fs.cpSync(out + '/site', root + '/site', { recursive: true });
    fs.cpSync(out + '/service', root + '/service', { recursive: true });
    const config = root + '/site/web.config';
    fs.writeFileSync(config, fs.readFileSync(config, 'utf8').replace(/http:\/\/127\.0\.0\.1:8401/g, service));
    await serve(root + '/service', servicePort, children);
    await serve(root + '/site', sitePort, children);
    const browser = await chromium.launchPersistentContext(root + '/profile', {
        executablePath: '/usr/bin/chromium', headless: true, httpCredentials: owner,
        args: ['--headless', '--no-sandbox', '--disable-gpu', '--disable-quic', '--no-first-run', '--disable-background-networking',
            '--disable-component-update', '--disable-sync']
    });
    browser.setDefaultTimeout(60000);
    const page = browser.pages()[0] || await browser.newPage();
    const alerts = [];
    page.on('dialog', dialog => { alerts.push(dialog.message()); dialog.dismiss(); });
    return {
        site, service, page, alerts,
        // listdata.svc rows of a list, as the site owner
        rows: async list => (await (await fetch(site + '/_vti_bin/listdata.svc/' + list, { headers: { Accept: 'application/json',
            Authorization: 'Basic ' + Buffer.from(owner.username + ':' + owner.password).toString('base64') } })).json()).d.results,
        close: async () => {
            await browser.close();
            for (const child of children) { child.removeAllListeners('exit'); child.kill(); }
            fs.rmSync(root, { recursive: true, force: true });
        }
    };
}

const atLibrary = url => url.pathname == library;

// Turns DocuSign on for "Shared Documents" (DocusignConnector.aspx) and comes back to the library.
async function enableLibrary(page, site) {
    await page.goto(site + library);
    const listId = await page.evaluate(() => _spPageContextInfo.pageListId);
    await page.goto(site + '/_layouts/DocuSignSharePointIntegration/DocusignConnector.aspx?listid=' + encodeURIComponent(listId));
    await page.check('#DoDocusign');
    await page.click('#btnSubmit');
    await page.waitForURL(atLibrary);
}

module.exports = { start, enableLibrary, atLibrary, library };
