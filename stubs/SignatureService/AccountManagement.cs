// Replacement of the e-signature service: the account management web service
// (api/3.0/accountmanagement.asmx), answering the generated client DSAPI_AcctMgmt.AccountManagementService.
using System;
using System.Linq;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using DocuSignSharePointIntegration.DSAPI_AcctMgmt;

namespace SignatureService
{
    [WebService(Namespace = Ns), WebServiceBinding(Name = "AccountManagementServiceSoap", Namespace = Ns)]
    public class AccountManagement : WebService
    {
        const string Ns = "http://www.docusign.net/API/AccountManagement";

        static RequestError Err(string code, string text) { return new RequestError { ErrorCode = code, Description = text }; }

        Person Me(string accountHint)
        {
            Person m = Store.Authenticate(Creds.Read(Context.Request), accountHint);
            if (m == null) throw Fault.Of("USER_AUTHENTICATION_FAILED", Fault.BadLogin);
            return m;
        }

        // Answers with a RequestError (not a fault) for a bad pair: the site then adds the member.
        [WebMethod, SoapDocumentMethod(Ns + "/AuthenticateMemberEx")]
        public AuthenticateMemberExResponseAuthenticateMemberExResult AuthenticateMemberEx(string AccountId)
        {
            lock (Store.Lock)
            {
                Person m = Store.Authenticate(Creds.Read(Context.Request), AccountId);
                if (m == null) return new AuthenticateMemberExResponseAuthenticateMemberExResult { Error = Err("USER_AUTHENTICATION_FAILED", Fault.BadLogin) };
                if (!string.IsNullOrEmpty(AccountId) && !Store.Same(m.AccountId, AccountId))
                    return new AuthenticateMemberExResponseAuthenticateMemberExResult { Error = Err("USER_NOT_ACCOUNT_MEMBER", Fault.NoMembership) };
                return new AuthenticateMemberExResponseAuthenticateMemberExResult { Success = true, AccountId = m.AccountId, UserId = m.UserId,
                    MemberSettings = new MemberSettings {
                        CanManageAccount = m.CanManageAccount, CanManageAccountSpecified = true, CanSendEnvelope = m.CanSendEnvelope, CanSendEnvelopeSpecified = true,
                        APIAccountWideAccess = m.APIAccountWideAccess, APIAccountWideAccessSpecified = true, AllowSendOnBehalfOf = m.AllowSendOnBehalfOf, AllowSendOnBehalfOfSpecified = true } };
            }
        }

        [WebMethod, SoapDocumentMethod(Ns + "/GetEncryptedPassword")]
        public GetEncryptedPasswordResponseGetEncryptedPasswordResult GetEncryptedPassword()
        {
            lock (Store.Lock) return new GetEncryptedPasswordResponseGetEncryptedPasswordResult { Success = true, EncryptedPassword = Me(null).EncryptedPassword };
        }

        [WebMethod, SoapDocumentMethod(Ns + "/AddMembersToAccount")]
        public AddMembersToAccountResponseAddMembersToAccountResult AddMembersToAccount(string AccountId, [XmlArrayItem(IsNullable = false)] Member[] Members)
        {
            lock (Store.Lock)
            {
                var me = Me(AccountId);
                if (!Store.Same(me.AccountId, AccountId) || !me.CanManageAccount)
                    return new AddMembersToAccountResponseAddMembersToAccountResult { Error = Err("USER_LACKS_PERMISSIONS", Fault.NoManage) };
                var results = (Members ?? new Member[0]).Select(n =>
                {
                    var old = Store.MemberOf(me.AccountId, n.MemberEmailAddress);
                    if (old != null)
                        return new MemberResult { UserId = old.UserId, Error = Err("USER_ALREADY_EXISTS_IN_ACCOUNT", "Member Email and User Name already exists in the account.") };
                    if (string.IsNullOrEmpty(n.MemberEmailAddress) || string.IsNullOrEmpty(n.MemberPassword))
                        return new MemberResult { Error = Err("INVALID_MEMBER", "A member needs an email address and a password.") };
                    var m = Add(me.AccountId, n, false);
                    return new MemberResult { Success = true, UserId = m.UserId };
                }).ToArray();
                return new AddMembersToAccountResponseAddMembersToAccountResult { Success = true, Members = results };
            }
        }

        [WebMethod, SoapDocumentMethod(Ns + "/UpdateMemberSettings")]
        public UpdateMemberSettingsResponseUpdateMemberSettingsResult UpdateMemberSettings(string AccountId, string UserId, MemberSettings MemberSettings)
        {
            lock (Store.Lock)
            {
                var me = Me(AccountId);
                var m = Store.Members.FirstOrDefault(x => Store.Same(x.AccountId, AccountId) && Store.Same(x.UserId, UserId));
                if (m == null) return new UpdateMemberSettingsResponseUpdateMemberSettingsResult { Error = Err("USER_DOES_NOT_EXIST_IN_SYSTEM", Fault.UnknownUser) };
                if (me.AccountId != m.AccountId || !me.CanManageAccount)
                    return new UpdateMemberSettingsResponseUpdateMemberSettingsResult { Error = Err("USER_LACKS_PERMISSIONS", Fault.NoManage) };
                Apply(m, MemberSettings);
                return new UpdateMemberSettingsResponseUpdateMemberSettingsResult { Success = true };
            }
        }

        [WebMethod, SoapDocumentMethod(Ns + "/GetAccountInformation")]
        public GetAccountInformationResponseGetAccountInformationResult GetAccountInformation(string AccountId)
        {
            lock (Store.Lock)
            {
                var me = Me(AccountId);
                var a = Store.AccountOf(string.IsNullOrEmpty(AccountId) ? me.AccountId : AccountId);
                if (a == null || a.Id != me.AccountId) return new GetAccountInformationResponseGetAccountInformationResult { Error = Err("USER_NOT_ACCOUNT_MEMBER", Fault.NoMembership) };
                return new GetAccountInformationResponseGetAccountInformationResult { Success = true, CurrentBillingPeriodEnvelopesSent = a.Sent.ToString(),
                    CurrentBillingPeriodEnvelopesAllowed = a.Allowed.ToString(), CurrentBillingPeriodEndDate = a.PeriodEnd, CurrentBillingPeriodEndDateSpecified = true };
            }
        }

        // Needs no credentials.
        [WebMethod, SoapDocumentMethod(Ns + "/GetProvisioningInformation")]
        public GetProvisioningInformationResponseGetProvisioningInformationResult GetProvisioningInformation(string AppToken)
        {
            lock (Store.Lock)
            {
                var p = Store.Provisionings.FirstOrDefault(x => Store.Same(x.Name, AppToken));
                if (p == null) return new GetProvisioningInformationResponseGetProvisioningInformationResult { Error = Err("INVALID_APP_TOKEN", "No provisioning information exists for " + AppToken + ".") };
                return new GetProvisioningInformationResponseGetProvisioningInformationResult { Success = true, DistributorCode = p.Code, DistributorPassword = p.Password, Pgp = p.Pgp };
            }
        }

        // Needs no credentials; the distributor values must match provisioning information.
        [WebMethod, SoapDocumentMethod(Ns + "/NewAccount")]
        public NewAccountResponseNewAccountResult NewAccount(string AccountName, string DistributorCode, string DistributorPassword, string Pgp,
            CreditCardInformation CreditCardInformation, ReferralInformation ReferralInformation, AccountSettings AccountSettings, Member Member, AddressInformation AddressInformation)
        {
            lock (Store.Lock)
            {
                // Only the account name, the distributor values and the member are used here.
                // CreditCardInformation, ReferralInformation, AccountSettings and
                // AddressInformation are ignored, while the real service applies them to the new
                // account.
                var p = Store.Provisionings.FirstOrDefault(x => x.Code == DistributorCode && x.Password == DistributorPassword && x.Pgp == Pgp);
                if (p == null) return new NewAccountResponseNewAccountResult { Error = Err("INVALID_DISTRIBUTOR", "The distributor code, password or PGP is not valid.") };
                if (Member == null || string.IsNullOrEmpty(Member.MemberEmailAddress) || string.IsNullOrEmpty(Member.MemberPassword) || string.IsNullOrEmpty(AccountName))
                    return new NewAccountResponseNewAccountResult { Error = Err("INVALID_MEMBER", "An account name and a member with an email address and a password are required.") };
                if (Store.Members.Any(x => Store.Same(x.Email, Member.MemberEmailAddress)))
                    throw Fault.Of("MEMBER_EMAIL_AND_USER_NAME_ALREADY_EXISTS", "Member Email and User Name already exists.");
                var a = new Account { Id = Guid.NewGuid().ToString(), Name = AccountName, Allowed = p.Allowed, PeriodEnd = DateTime.Today.AddMonths(1) };
                Store.Accounts.Add(a);
                var m = Add(a.Id, Member, true);
                return new NewAccountResponseNewAccountResult { Success = true, AccountId = a.Id, UserId = m.UserId, EncryptedPassword = m.EncryptedPassword };
            }
        }

        // A new member: may send by default; an admin has every setting; then the specified settings apply.
        internal static Person Add(string accountId, Member n, bool admin)
        {
            var m = new Person { AccountId = accountId, UserId = Guid.NewGuid().ToString(), Email = n.MemberEmailAddress, Password = n.MemberPassword,
                EncryptedPassword = Store.Secret(), FirstName = n.MemberFirstName, LastName = n.MemberLastName,
                UserName = string.IsNullOrEmpty(n.MemberUserName) ? (n.MemberFirstName + " " + n.MemberLastName).Trim() : n.MemberUserName,
                CanSendEnvelope = true, CanManageAccount = admin, APIAccountWideAccess = admin, AllowSendOnBehalfOf = admin };
            Apply(m, n.MemberSettings);
            Store.Members.Add(m);
            return m;
        }

        static void Apply(Person m, MemberSettings s)
        {
            if (s == null) return;
            if (s.CanManageAccountSpecified) m.CanManageAccount = s.CanManageAccount;
            if (s.CanSendEnvelopeSpecified) m.CanSendEnvelope = s.CanSendEnvelope;
            if (s.APIAccountWideAccessSpecified) m.APIAccountWideAccess = s.APIAccountWideAccess;
            if (s.AllowSendOnBehalfOfSpecified) m.AllowSendOnBehalfOf = s.AllowSendOnBehalfOf;
        }
    }
}
