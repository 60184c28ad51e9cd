/*
 * Drives the sending page end to end through User sessions, each test on a fresh Hosts. Results
 * are checked in three places: the page the user ends on, the site's lists (account configuration,
 * users, envelope status) and the service's state.xml. The static helpers set up the common
 * starting points, attaching Contoso through the owner's admin login or Fabrikam through Dave's.
 * They also look up single list rows, service accounts and members. SendingTests follows each user
 * request from dialog to final page; SendingRuleTests covers thresholds, bad item ids, return URLs
 * and the service's fault messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;
using static Tests.SendingTests;

namespace Tests
{
    /// <summary>The requests of DocuSignSend.aspx, each as a user runs it.</summary>
    public class SendingTests
    {
        /// <summary>
        /// Service IDs as the assertions use them: the Contoso account ID and the user IDs behind
        /// Olivia's and Mark's logins.
        /// </summary>
        internal const string Contoso = "10000000-0000-0000-0000-000000000000", Olivia = "10000000-0000-0000-0000-000000000001", Mark = "10000000-0000-0000-0000-000000000002";

        // The site owner's first request: the login dialog with an account's admin login.
        internal static User AttachContoso(Hosts hosts, string answer = "OK")
        {
            // Opens a send as the site owner, answers the login dialog with Olivia's admin login,
            // then answers the missing-settings prompt with answer; Cancel leaves the account
            // unattached.
            return new User(hosts, "CONTOSO\\owner").Open("SendWithDocuSign").Login("olivia.owner@contoso.example", "Olivia-pass1", "Olivia", "Owner").Answer(answer);
        }

        internal static User AttachFabrikam(Hosts hosts, string request = "SendWithDocuSign", string items = "1")
        {
            // Dave's login brings no settings prompt, so this ends where the request leads. items
            // defaults to 1, which is Proposal.txt; 3 picks Contracts/Contract.txt.
            return new User(hosts, "CONTOSO\\owner").Open(request, items).Login("dave@fabrikam.example", "Dave-pass1", "Dave", "Admin");
        }

        /// <summary>
        /// Rows are read through User.Rows; an index past the last row throws.
        /// </summary>
        internal static Dictionary<string, string> Row(Hosts hosts, string list, int index = 0) { return User.Rows(hosts, list)[index]; }
        /// <summary>
        /// Mark's row is the one whose SharePoint User ID is 2; Single throws if there is no such
        /// row or more than one.
        /// </summary>
        internal static Dictionary<string, string> MarksRow(Hosts hosts) { return User.Rows(hosts, "DocuSign User").Single(r => r["SharePoint User ID"] == "2"); }
        /// <summary>
        /// Both take exactly one element by name or by email from state.xml, so a missing or
        /// duplicated entry fails the test.
        /// </summary>
        internal static XElement Account(Hosts hosts, string name) { return hosts.ServiceState().Elements("account").Single(a => (string)a.Attribute("name") == name); }
        internal static XElement Member(XElement account, string email) { return account.Elements("member").Single(m => (string)m.Attribute("email") == email); }

        [Fact]
        public void AttachingAnAccountEnablesTheMissingSettingsOnOk()
        {
            using (var hosts = new Hosts())
            {
                // Before any account is attached, the send page carries the login dialog call and
                // an AttachAccount URL that returns to this request; %7b is the encoded opening
                // brace of the list id.
                var owner = new User(hosts, "CONTOSO\\owner").Open("SendWithDocuSign");
                Assert.Contains("docusign_ShowLoginDialog(action, url)", owner.Page.Body);
                Assert.Contains("/DocuSignSend.aspx?action=AttachAccount&userRequest=SendWithDocuSign&ListId=%7b", owner.Page.Body);
                owner.Login("olivia.owner@contoso.example", "Olivia-pass1", "Olivia", "Owner");
                // The progress text appears on one of the pages the login passed through, while
                // the current page holds the prompt that names the setting to enable.
                Assert.Contains(owner.Pages, p => p.Body.Contains("Attaching DocuSign account..."));
                Assert.Contains("docusign_PromptDialog('Account Settings Missing'", owner.Page.Body);
                Assert.Contains("settings modified.\\x3Cp>Settings to be enabled are: AllowSendOnBehalfOf';", owner.Page.Body);

                // OK turns the setting on in the service and carries on with the send.
                owner.Answer("OK");
                Assert.StartsWith(hosts.Service + "/sender.aspx?t=", owner.At); // back at the send
                // The flag is read from Olivia's member entry under the service's Contoso account.
                XElement olivia = Member(Account(hosts, "Contoso"), "olivia.owner@contoso.example");
                Assert.Equal("true", (string)olivia.Attribute("AllowSendOnBehalfOf"));
                var config = Row(hosts, "DocuSign Account Configuration");
                // The configuration row keeps the service's encrypted form of the password, not
                // the text typed into the dialog.
                Assert.Equal(new[] { Contoso, Olivia, (string)olivia.Attribute("encryptedPassword"), "olivia.owner@contoso.example" },
                    new[] { config["Account ID"], config["User ID"], config["Password"], config["DocuSign Login"] });
                var user = Row(hosts, "DocuSign User");
                // The user row now links the site owner to Olivia's service user.
                Assert.Equal(Olivia, user["DocuSign User ID"]);
                Assert.False(user.ContainsKey("Attributes")); // the password does not stay in the list
            }
        }

        [Fact]
        public void CancelAtTheSettingsPromptClearsTheAccount()
        {
            using (var hosts = new Hosts())
            {
                // Cancel at the prompt ends at the library with the account detached: no IDs or
                // password in the row, the setting still off, and the next send asks for a login
                // again.
                var owner = AttachContoso(hosts, "Cancel");
                Assert.Equal(User.Library(hosts), owner.At);
                var config = Row(hosts, "DocuSign Account Configuration");
                Assert.DoesNotContain(config.Keys, k => k == "Account ID" || k == "User ID" || k == "Password");
                Assert.Equal("false", (string)Member(Account(hosts, "Contoso"), "olivia.owner@contoso.example").Attribute("AllowSendOnBehalfOf"));
                Assert.Contains("docusign_ShowLoginDialog(", owner.Open("SendWithDocuSign").Page.Body);
            }
        }

        [Fact]
        public void CreatingANewAccountFromTheLoginDialog()
        {
            using (var hosts = new Hosts())
            {
                // With newAccount the dialog creates an account named NewCo with Nina as its
                // member instead of signing in.
                var owner = new User(hosts, "CONTOSO\\owner").Open("SendWithDocuSign")
                    .Login("nina@newco.example", "Nina-pass1", "Nina", "New", "NewCo", newAccount: true);
                Assert.Contains(owner.Pages, p => p.Body.Contains("Creating DocuSign account..."));
                Assert.StartsWith(hosts.Service + "/sender.aspx?t=", owner.At);
                XElement account = Account(hosts, "NewCo"), nina = Member(account, "nina@newco.example");
                // A new account starts with an allowance of 10 envelopes, and send-on-behalf is
                // already on.
                Assert.Equal("10", (string)account.Attribute("envelopesAllowed"));
                Assert.Equal("true", (string)nina.Attribute("AllowSendOnBehalfOf"));
                var config = Row(hosts, "DocuSign Account Configuration");
                Assert.Equal(new[] { (string)account.Attribute("id"), (string)nina.Attribute("userId"), "nina@newco.example" },
                    new[] { config["Account ID"], config["User ID"], config["DocuSign Login"] });
                // The owner's user row points at the new member's service user.
                Assert.Equal((string)nina.Attribute("userId"), Row(hosts, "DocuSign User")["DocuSign User ID"]);
            }
        }

        [Fact]
        public void CredentialsAddANewMemberOrLinkALoginAlreadyInTheAccount()
        {
            using (var hosts = new Hosts())
            {
                AttachContoso(hosts);
                // A member sets their own credentials with no items selected, and the page offers
                // the provision dialog instead of the login one.
                var member = new User(hosts, "CONTOSO\\member").Open("SetCredentials", null);
                Assert.Contains("docusign_ShowProvisionDialog(action, url)", member.Page.Body);
                // The names come from the dialog's entries, not from the row's columns.
                member.Login("newbie@contoso.example", "Newbie<&pass1", "Mark", "Member", namesInRow: false);
                // A login the account does not have yet is added to it.
                Assert.Contains(member.Pages, p => p.Body.Contains("Adding DocuSign user to account..."));
                Assert.Equal(User.Library(hosts), member.At);
                XElement added = Member(Account(hosts, "Contoso"), "newbie@contoso.example");
                // The new member may send and send on behalf, carries the dialog's names, and
                // keeps the password with < and & intact.
                Assert.Equal(new[] { "true", "true", "Mark Member", "Newbie<&pass1" }, new[] { "CanSendEnvelope", "AllowSendOnBehalfOf", "userName", "password" }.Select(a => (string)added.Attribute(a)));
                Assert.Equal(new[] { (string)added.Attribute("userId"), "Mark", "Member" }, new[] { "DocuSign User ID", "FirstName", "LastName" }.Select(f => MarksRow(hosts)[f]));

                // A password with XML's special characters signs in as it is.
                Assert.Equal(User.Library(hosts), member.Open("SetCredentials", null).Login("newbie@contoso.example", "Newbie<&pass1", "Mark", "Member").At);

                // Linking a login the account already has swaps the row's service user for Mark's.
                member.Open("SetCredentials", null).Login("mark.member@contoso.example", "Mark-pass1", "Mark", "Member");
                Assert.Equal(User.Library(hosts), member.At);
                Assert.Equal(Mark, MarksRow(hosts)["DocuSign User ID"]);
                Assert.Equal(4, Account(hosts, "Contoso").Elements("member").Count()); // nobody added twice
            }
        }

        [Fact]
        public void AMemberWithoutAServiceUserGetsOneAutomatically()
        {
            using (var hosts = new Hosts())
            {
                AttachFabrikam(hosts);
                // Fabrikam is attached, yet the member still goes straight to the sender page.
                var member = new User(hosts, "CONTOSO\\member").Open("SendWithDocuSign");
                Assert.StartsWith(hosts.Service + "/sender.aspx?t=", member.At); // no dialog
                XElement mark = Member(Account(hosts, "Fabrikam"), "mark.member@contoso.example");
                // The new Fabrikam user is built from the member's SharePoint names and may send
                // envelopes.
                Assert.Equal(new[] { "Mark Member", "Mark", "Member", "true" }, new[] { "userName", "firstName", "lastName", "CanSendEnvelope" }.Select(a => (string)mark.Attribute(a)));
                Assert.Equal((string)mark.Attribute("userId"), MarksRow(hosts)["DocuSign User ID"]);
                // The envelope just created names that new user as its sender.
                Assert.Equal((string)mark.Attribute("userId"), (string)hosts.ServiceState().Elements("envelope").Last().Attribute("sender"));
            }
        }

        [Fact]
        public void SendWithDocuSignGoesThroughTheSenderPageAndBack()
        {
            using (var hosts = new Hosts())
            {
                var owner = AttachFabrikam(hosts);
                Assert.StartsWith(hosts.Service + "/sender.aspx?t=", owner.At);
                // The status row is written when the draft is created, before anything is sent.
                var status = Row(hosts, "DocuSign Envelope Status");
                Assert.Equal(new[] { "Created", "Proposal.txt" }, new[] { status["Status"], status["FileName"] });
                Assert.False(status.ContainsKey("Envelope Token")); // read once

                // Pressing Send on the service page with a recipient returns to the library, and
                // the service marks the same envelope Sent.
                owner.Press("Send", new Dictionary<string, string> { { "recipientName", "Sam Signer" }, { "recipientEmail", "sam@example.com" } });
                Assert.Equal(User.Library(hosts), owner.At);
                // Element takes the first envelope, the one this test created.
                XElement envelope = hosts.ServiceState().Element("envelope");
                Assert.Equal(new[] { status["Envelope ID"], "Sent", "Proposal.txt", "Sam Signer" }, new[] { (string)envelope.Attribute("id"),
                    (string)envelope.Attribute("status"), (string)envelope.Element("document").Attribute("name"), (string)envelope.Element("recipient").Attribute("userName") });
            }
        }

        [Fact]
        public void SignWithDocuSignThroughTheSigningPage()
        {
            using (var hosts = new Hosts())
            {
                var owner = AttachFabrikam(hosts, "SignWithDocuSign");
                Assert.StartsWith(hosts.Service + "/signing.aspx?t=", owner.At);
                // The signer's name and login appear HTML-encoded on the page.
                Assert.Contains("Signing as Dave Admin &lt;dave@fabrikam.example&gt;", owner.Page.Body);
                owner.Press("Sign");
                Assert.Equal(User.Library(hosts), owner.At);
                XElement envelope = hosts.ServiceState().Element("envelope");
                // Signing completes both the envelope and its one recipient.
                Assert.Equal(new[] { "Completed", "Completed" }, new[] { (string)envelope.Attribute("status"), (string)envelope.Element("recipient").Attribute("status") });
            }
        }

        [Fact]
        public void TheEnvelopeAllowanceWarnsAtTheThresholdThenRefuses()
        {
            using (var hosts = new Hosts())
            {
                var owner = AttachContoso(hosts); // a draft: nothing counted
                // Each SignWithDocuSign sends one envelope. On the fourth open, 3 of 5 are used
                // and 2 are left, which is 40 %, above 25 %, so none of these four opens warns.
                for (int sent = 0; sent < 4; sent++)
                    Assert.DoesNotContain(owner.Open("SignWithDocuSign").Pages, p => p.Body.Contains("running low"));
                owner.Open("SignWithDocuSign"); // 1 of 5 left: 20 %, at or below the default 25 %
                // The warning is read from the second page this request passed through, and the
                // user still ends on the signing page.
                Assert.Contains("You have used <b>4</b> of your allotment of <b>5</b> envelopes.<br/> You have <b>1</b> envelopes available through <b>", owner.Pages[1].Body);
                Assert.StartsWith(hosts.Service + "/signing.aspx?t=", owner.At);

                // The sixth request is refused with all 5 used, and the sent counter stays at 5.
                Assert.Equal("You have used all of your envelopes for your account.  Please contact sales@esign.example to allocate more envelopes to your account.",
                    owner.Open("SignWithDocuSign").Error);
                Assert.Equal("5", (string)Account(hosts, "Contoso").Attribute("envelopesSent"));
            }
        }

        [Fact]
        public void ViewStatusSavesTheSignedCopyBesideTheOriginal()
        {
            using (var hosts = new Hosts())
            {
                // Signs the contract in the Contracts folder, then turns the certificate of
                // completion off in configuration row 1 before the status is read back.
                var owner = AttachFabrikam(hosts, "SignWithDocuSign", "3").Press("Sign"); // Contracts/Contract.txt
                owner.Write("DocuSignAccountConfiguration", 1, "CertificateofCompletion", "False");
                // With no items selected, the status update marks the envelope Completed and
                // stores a signed copy.
                owner.Open("UpdateEnvelopeStatus", null);
                Assert.Contains("Updating DocuSign envelope status...", owner.Pages[0].Body);
                Assert.Equal(User.Library(hosts), owner.At);
                var status = Row(hosts, "DocuSign Envelope Status");
                Assert.Equal("Completed", status["Status"]);
                // The link column holds "url, View". The copy sits in a signed-documents folder
                // beside the original, named after it with _signed_, a run of digits, dots and
                // underscores, and .pdf.
                Match link = Regex.Match(status["Signed Document"], @"^(/Shared Documents/Contracts/Signed DocuSign Documents/Contract\.txt_signed_ [\d._]+\.pdf), View$");
                Assert.True(link.Success, status["Signed Document"]);
                // Without the certificate, the copy holds only the signed document's text.
                Assert.Equal("Service contract between Contoso and Fabrikam. Signature: ______", owner.Browser.Get(link.Groups[1].Value).Body);

                // With the certificate of completion configured (the settings page's option), the copy carries it.
                owner.Write("DocuSignAccountConfiguration", 1, "CertificateofCompletion", "True");
                // A second signing, of Proposal.txt at the library root, which is read back as the
                // second status row.
                owner.Open("SignWithDocuSign").Press("Sign").Open("UpdateEnvelopeStatus", null);
                link = Regex.Match(Row(hosts, "DocuSign Envelope Status", 1)["Signed Document"], @"^(/Shared Documents/Signed DocuSign Documents/Proposal\.txt_signed_ [^,]+), View$");
                string copy = owner.Browser.Get(link.Groups[1].Value).Body;
                Assert.StartsWith("Project proposal for Contoso.", copy);
                Assert.Contains("Certificate of Completion", copy);
                // After the document, the certificate lists the signer with name, login and
                // completion time.
                Assert.Contains("\nSigner: Dave Admin <dave@fabrikam.example> Completed at ", copy);
            }
        }

        [Fact]
        public void AWrongPasswordIsReportedWithTheServiceMessage()
        {
            using (var hosts = new Hosts())
            {
                // A wrong password stops at the login, and the service's own message is shown.
                var owner = new User(hosts, "CONTOSO\\owner").Open("SendWithDocuSign").Login("olivia.owner@contoso.example", "not-her-password", "Olivia", "Owner");
                Assert.Equal("There was an error when authenticating the DocuSign account: One or both of Username and Password are invalid.", owner.Error);
                // No configuration row is written, and the user row gains no Attributes.
                Assert.Empty(User.Rows(hosts, "DocuSign Account Configuration"));
                Assert.False(Row(hosts, "DocuSign User").ContainsKey("Attributes"));
            }
        }
    }

    /// <summary>The rules those requests rest on.</summary>
    public class SendingRuleTests
    {
        [Fact]
        public void TheWarningComesWhenThePercentLeftIsAtOrBelowTheThreshold()
        {
            using (var hosts = new Hosts())
            {
                var owner = AttachContoso(hosts);
                // Writes the threshold and the check flag into configuration row 1, then opens a
                // send. A send only makes a draft, so the count used stays the same and only the
                // settings differ between calls.
                Func<string, string, bool> warns = (threshold, checkEnabled) =>
                {
                    owner.Write("DocuSignAccountConfiguration", 1, "EnvelopeWarningThreshold", threshold, "EnvelopeCheckEnabled", checkEnabled);
                    return owner.Open("SendWithDocuSign").Pages.Any(p => p.Body.Contains("You are running low")); // drafts count nothing
                };
                // 0 of 5 sent: 100 % left.
                Assert.True(warns("100", "True"));
                // 100 % left is above a threshold of 99, so there is no warning; the warning needs
                // the percent left to be at or below the threshold.
                Assert.False(warns("99", "True"));
                // With the check set to false, even a threshold of 100 gives no warning.
                Assert.False(warns("100", "false"));
                Assert.False(warns("not a number", "True")); // 25 %
                // One signing sends an envelope, leaving 4 of 5, or 80 %.
                owner.Open("SignWithDocuSign");
                // 1 of 5 sent: 80 % left.
                Assert.True(warns("80", "True"));
                // 80 % left is above a threshold of 79, so there is no warning.
                Assert.False(warns("79", "True"));
                Assert.False(warns("", "True")); // 0: only when none are left
            }
        }

        [Fact]
        public void BadItemIdsInTheSelection()
        {
            using (var hosts = new Hosts())
            {
                var owner = AttachFabrikam(hosts);
                // A non-number or an empty entry in the id list is skipped, and items 1 and 3
                // still make up the envelope.
                foreach (string ids in new[] { "1,abc,3", "1,,3" })
                {
                    owner.Open("SendWithDocuSign", ids);
                    Assert.StartsWith(hosts.Service + "/sender.aspx?t=", owner.At);
                    Assert.Matches("<li>Proposal.txt [^<]*</li><li>Contract.txt [^<]*</li></ul>", owner.Page.Body);
                }
                // Once nothing valid remains, or when the only item is a folder, the envelope has
                // no documents and the service refuses it.
                Assert.EndsWith("Error: The envelope must contain at least one document.", owner.Open("SendWithDocuSign", "abc").Error);
                Assert.EndsWith("Error: The envelope must contain at least one document.", owner.Open("SendWithDocuSign", "2").Error); // a folder
                // An id with no item behind it gives the item error instead.
                Assert.EndsWith("Error: Item does not exist.", owner.Open("SendWithDocuSign", "99").Error);
            }
        }

        [Fact]
        public void AnOnFinishUrlOfAnotherHostIsNotFollowed()
        {
            using (var hosts = new Hosts())
            {
                const string Elsewhere = "http://elsewhere.example/Shared Documents/Forms/AllItems.aspx";
                var owner = AttachFabrikam(hosts);
                // A settings update answered OK ends by leaving for onFinishURL, which here points
                // at another host.
                string settings = "/_layouts/DocuSignSharePointIntegration/DocuSignSend.aspx?action=UpdateSettings&userRequest=UpdateSettings&userResponse=OK&onFinishURL=";
                // At the end of a long operation the page goes to the site instead.
                Assert.Equal(hosts.Site + "/", owner.Go(settings + Uri.EscapeDataString(Elsewhere)).At);
                // So does the return from the service's page, for another host or a script.
                string complete = "/_layouts/DocuSignSharePointIntegration/DocuSignSend.aspx?action=ActionComplete&onFinishURL=";
                // Both a URL on another host and a javascript: URL are replaced by the site's own
                // address in the script that moves the parent window.
                foreach (string target in new[] { Uri.EscapeDataString(Elsewhere), "javascript:alert(1)" })
                    Assert.Equal("docusign_SetParentWindowLocation('" + hosts.Site + "')",
                        Regex.Match(owner.Browser.Get(complete + target).Body, @"docusign_SetParentWindowLocation\('[^']*'\)").Value);
                Assert.Equal(User.Library(hosts), owner.Open("UpdateEnvelopeStatus", null).At); // this site's own is followed
            }
        }

        [Fact]
        public void ServiceFaultsAreShownAsTheirMessages()
        {
            using (var hosts = new Hosts())
            {
                // newAccount with a login the service already has fails instead of creating an
                // account.
                var owner = new User(hosts, "CONTOSO\\owner").Open("SendWithDocuSign")
                    .Login("olivia.owner@contoso.example", "Olivia-pass1", "Olivia", "Owner", "Contoso", newAccount: true);
                Assert.StartsWith("An existing DocuSign login was found for the email and password combination specified.", owner.Error);

                // A login that may not send, its settings prompt left unanswered: the site owner is asked again.
                owner.Open("SendWithDocuSign").Login("carol@contoso.example", "Carol-pass1", "Carol", "Viewer");
                // Opening again brings the prompt back, with the service's permission error
                // standing where the list of settings would be.
                Assert.Contains("Settings to be enabled are: Error: This user lacks sufficient permissions to send envelopes.';", owner.Open("SendWithDocuSign").Page.Body);

                // Reset (as the settings page does), attach Olivia; Mark's service user then stands for others.
                owner.Write("DocuSignAccountConfiguration", 1, "AccountID", null, "UserID", null, "Password", null, "DocuSignLogin", null);
                AttachContoso(hosts);
                var member = new User(hosts, "CONTOSO\\member").Open("SendWithDocuSign");
                // Each ID is written into Mark's row and a send is tried; each ID draws its own
                // fault message, which the page shows.
                var cases = new Dictionary<string, string> {
                    { "10000000-0000-0000-0000-000000000003", "The DocuSign user does not have sufficient permission to complete the operation." },
                    { Guid.NewGuid().ToString(), "DocuSign was unable to find the user in the system." },
                    { "20000000-0000-0000-0000-000000000001", "DocuSign could not find a valid membership for the user in the account." } };
                foreach (var c in cases)
                {
                    // The row's ID column is the list item id that Write needs.
                    member.Write("DocuSignUser", int.Parse(MarksRow(hosts)["ID"]), "DocuSignUserID", c.Key);
                    Assert.Contains(c.Value, member.Open("SendWithDocuSign").Error);
                }
                // A wrong account password in the configuration row also fails the member's send.
                owner.Write("DocuSignAccountConfiguration", 1, "Password", "not the password");
                Assert.StartsWith("Invalid account email or password.", member.Open("SendWithDocuSign").Error);
            }
        }
    }
}
