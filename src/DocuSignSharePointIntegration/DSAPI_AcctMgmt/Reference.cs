namespace DocuSignSharePointIntegration.DSAPI_AcctMgmt {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.225")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="AccountManagementServiceSoap", Namespace="http://www.docusign.net/API/AccountManagement")]
    public partial class AccountManagementService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public AccountManagementService() {
            this.Url = "https://www.docusign.net/api/3.0/accountmanagement.asmx";
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.docusign.net/API/AccountManagement/AuthenticateMemberEx", RequestNamespace="http://www.docusign.net/API/AccountManagement", ResponseNamespace="http://www.docusign.net/API/AccountManagement", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("AuthenticateMemberExResult")]
        public AuthenticateMemberExResponseAuthenticateMemberExResult AuthenticateMemberEx(string AccountId) {
            object[] results = this.Invoke("AuthenticateMemberEx", new object[] {
                        AccountId});
            return ((AuthenticateMemberExResponseAuthenticateMemberExResult)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.docusign.net/API/AccountManagement/GetEncryptedPassword", RequestNamespace="http://www.docusign.net/API/AccountManagement", ResponseNamespace="http://www.docusign.net/API/AccountManagement", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetEncryptedPasswordResult")]
        public GetEncryptedPasswordResponseGetEncryptedPasswordResult GetEncryptedPassword() {
            object[] results = this.Invoke("GetEncryptedPassword", new object[0]);
            return ((GetEncryptedPasswordResponseGetEncryptedPasswordResult)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.docusign.net/API/AccountManagement/AddMembersToAccount", RequestNamespace="http://www.docusign.net/API/AccountManagement", ResponseNamespace="http://www.docusign.net/API/AccountManagement", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("AddMembersToAccountResult")]
        public AddMembersToAccountResponseAddMembersToAccountResult AddMembersToAccount(string AccountId, [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)] Member[] Members) {
            object[] results = this.Invoke("AddMembersToAccount", new object[] {
                        AccountId,
                        Members});
            return ((AddMembersToAccountResponseAddMembersToAccountResult)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.docusign.net/API/AccountManagement/UpdateMemberSettings", RequestNamespace="http://www.docusign.net/API/AccountManagement", ResponseNamespace="http://www.docusign.net/API/AccountManagement", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("UpdateMemberSettingsResult")]
        public UpdateMemberSettingsResponseUpdateMemberSettingsResult UpdateMemberSettings(string AccountId, string UserId, MemberSettings MemberSettings) {
            object[] results = this.Invoke("UpdateMemberSettings", new object[] {
                        AccountId,
                        UserId,
                        MemberSettings});
            return ((UpdateMemberSettingsResponseUpdateMemberSettingsResult)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.docusign.net/API/AccountManagement/GetAccountInformation", RequestNamespace="http://www.docusign.net/API/AccountManagement", ResponseNamespace="http://www.docusign.net/API/AccountManagement", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetAccountInformationResult")]
        public GetAccountInformationResponseGetAccountInformationResult GetAccountInformation(string AccountId) {
            object[] results = this.Invoke("GetAccountInformation", new object[] {
                        AccountId});
            return ((GetAccountInformationResponseGetAccountInformationResult)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.docusign.net/API/AccountManagement/GetProvisioningInformation", RequestNamespace="http://www.docusign.net/API/AccountManagement", ResponseNamespace="http://www.docusign.net/API/AccountManagement", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("GetProvisioningInformationResult")]
        public GetProvisioningInformationResponseGetProvisioningInformationResult GetProvisioningInformation(string AppToken) {
            object[] results = this.Invoke("GetProvisioningInformation", new object[] {
                        AppToken});
            return ((GetProvisioningInformationResponseGetProvisioningInformationResult)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.docusign.net/API/AccountManagement/NewAccount", RequestNamespace="http://www.docusign.net/API/AccountManagement", ResponseNamespace="http://www.docusign.net/API/AccountManagement", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("NewAccountResult")]
        public NewAccountResponseNewAccountResult NewAccount(string AccountName, string DistributorCode, string DistributorPassword, string Pgp, CreditCardInformation CreditCardInformation, ReferralInformation ReferralInformation, AccountSettings AccountSettings, Member Member, AddressInformation AddressInformation) {
            object[] results = this.Invoke("NewAccount", new object[] {
                        AccountName,
                        DistributorCode,
                        DistributorPassword,
                        Pgp,
                        CreditCardInformation,
                        ReferralInformation,
                        AccountSettings,
                        Member,
                        AddressInformation});
            return ((NewAccountResponseNewAccountResult)(results[0]));
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/AccountManagement")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AuthenticateMemberExResponseAuthenticateMemberExResult {
        
        private bool successField;
        
        private RequestError errorField;
        
        private string accountIdField;
        
        private string userIdField;
        
        private MemberSettings memberSettingsField;
        
        public bool Success {
            get {
                return this.successField;
            }
            set {
                this.successField = value;
            }
        }
        
        public RequestError Error {
            get {
                return this.errorField;
            }
            set {
                this.errorField = value;
            }
        }
        
        public string AccountId {
            get {
                return this.accountIdField;
            }
            set {
                this.accountIdField = value;
            }
        }
        
        public string UserId {
            get {
                return this.userIdField;
            }
            set {
                this.userIdField = value;
            }
        }
        
        public MemberSettings MemberSettings {
            get {
                return this.memberSettingsField;
            }
            set {
                this.memberSettingsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/AccountManagement")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetEncryptedPasswordResponseGetEncryptedPasswordResult {
        
        private bool successField;
        
        private RequestError errorField;
        
        private string encryptedPasswordField;
        
        public bool Success {
            get {
                return this.successField;
            }
            set {
                this.successField = value;
            }
        }
        
        public RequestError Error {
            get {
                return this.errorField;
            }
            set {
                this.errorField = value;
            }
        }
        
        public string EncryptedPassword {
            get {
                return this.encryptedPasswordField;
            }
            set {
                this.encryptedPasswordField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/AccountManagement")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AddMembersToAccountResponseAddMembersToAccountResult {
        
        private bool successField;
        
        private RequestError errorField;
        
        private MemberResult[] membersField;
        
        public bool Success {
            get {
                return this.successField;
            }
            set {
                this.successField = value;
            }
        }
        
        public RequestError Error {
            get {
                return this.errorField;
            }
            set {
                this.errorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public MemberResult[] Members {
            get {
                return this.membersField;
            }
            set {
                this.membersField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/AccountManagement")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class UpdateMemberSettingsResponseUpdateMemberSettingsResult {
        
        private bool successField;
        
        private RequestError errorField;
        
        public bool Success {
            get {
                return this.successField;
            }
            set {
                this.successField = value;
            }
        }
        
        public RequestError Error {
            get {
                return this.errorField;
            }
            set {
                this.errorField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/AccountManagement")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetAccountInformationResponseGetAccountInformationResult {
        
        private bool successField;
        
        private RequestError errorField;
        
        private string currentBillingPeriodEnvelopesSentField;
        
        private string currentBillingPeriodEnvelopesAllowedField;
        
        private System.DateTime currentBillingPeriodEndDateField;
        
        private bool currentBillingPeriodEndDateFieldSpecified;
        
        public bool Success {
            get {
                return this.successField;
            }
            set {
                this.successField = value;
            }
        }
        
        public RequestError Error {
            get {
                return this.errorField;
            }
            set {
                this.errorField = value;
            }
        }
        
        public string CurrentBillingPeriodEnvelopesSent {
            get {
                return this.currentBillingPeriodEnvelopesSentField;
            }
            set {
                this.currentBillingPeriodEnvelopesSentField = value;
            }
        }
        
        public string CurrentBillingPeriodEnvelopesAllowed {
            get {
                return this.currentBillingPeriodEnvelopesAllowedField;
            }
            set {
                this.currentBillingPeriodEnvelopesAllowedField = value;
            }
        }
        
        public System.DateTime CurrentBillingPeriodEndDate {
            get {
                return this.currentBillingPeriodEndDateField;
            }
            set {
                this.currentBillingPeriodEndDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CurrentBillingPeriodEndDateSpecified {
            get {
                return this.currentBillingPeriodEndDateFieldSpecified;
            }
            set {
                this.currentBillingPeriodEndDateFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/AccountManagement")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class GetProvisioningInformationResponseGetProvisioningInformationResult {
        
        private bool successField;
        
        private RequestError errorField;
        
        private string distributorCodeField;
        
        private string distributorPasswordField;
        
        private string pgpField;
        
        public bool Success {
            get {
                return this.successField;
            }
            set {
                this.successField = value;
            }
        }
        
        public RequestError Error {
            get {
                return this.errorField;
            }
            set {
                this.errorField = value;
            }
        }
        
        public string DistributorCode {
            get {
                return this.distributorCodeField;
            }
            set {
                this.distributorCodeField = value;
            }
        }
        
        public string DistributorPassword {
            get {
                return this.distributorPasswordField;
            }
            set {
                this.distributorPasswordField = value;
            }
        }
        
        public string Pgp {
            get {
                return this.pgpField;
            }
            set {
                this.pgpField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/AccountManagement")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class NewAccountResponseNewAccountResult {
        
        private bool successField;
        
        private RequestError errorField;
        
        private string accountIdField;
        
        private string userIdField;
        
        private string encryptedPasswordField;
        
        public bool Success {
            get {
                return this.successField;
            }
            set {
                this.successField = value;
            }
        }
        
        public RequestError Error {
            get {
                return this.errorField;
            }
            set {
                this.errorField = value;
            }
        }
        
        public string AccountId {
            get {
                return this.accountIdField;
            }
            set {
                this.accountIdField = value;
            }
        }
        
        public string UserId {
            get {
                return this.userIdField;
            }
            set {
                this.userIdField = value;
            }
        }
        
        public string EncryptedPassword {
            get {
                return this.encryptedPasswordField;
            }
            set {
                this.encryptedPasswordField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/AccountManagement")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RequestError {
        
        private string errorCodeField;
        
        private string descriptionField;
        
        public string ErrorCode {
            get {
                return this.errorCodeField;
            }
            set {
                this.errorCodeField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/AccountManagement")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class MemberResult {
        
        private bool successField;
        
        private RequestError errorField;
        
        private string userIdField;
        
        public bool Success {
            get {
                return this.successField;
            }
            set {
                this.successField = value;
            }
        }
        
        public RequestError Error {
            get {
                return this.errorField;
            }
            set {
                this.errorField = value;
            }
        }
        
        public string UserId {
            get {
                return this.userIdField;
            }
            set {
                this.userIdField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/AccountManagement")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class Member {
        
        private string memberEmailAddressField;
        
        private string memberUserNameField;
        
        private string memberPasswordField;
        
        private string memberFirstNameField;
        
        private string memberLastNameField;
        
        private MemberSettings memberSettingsField;
        
        private bool returnEncryptedPasswordField;
        
        private bool returnEncryptedPasswordFieldSpecified;
        
        public string MemberEmailAddress {
            get {
                return this.memberEmailAddressField;
            }
            set {
                this.memberEmailAddressField = value;
            }
        }
        
        public string MemberUserName {
            get {
                return this.memberUserNameField;
            }
            set {
                this.memberUserNameField = value;
            }
        }
        
        public string MemberPassword {
            get {
                return this.memberPasswordField;
            }
            set {
                this.memberPasswordField = value;
            }
        }
        
        public string MemberFirstName {
            get {
                return this.memberFirstNameField;
            }
            set {
                this.memberFirstNameField = value;
            }
        }
        
        public string MemberLastName {
            get {
                return this.memberLastNameField;
            }
            set {
                this.memberLastNameField = value;
            }
        }
        
        public MemberSettings MemberSettings {
            get {
                return this.memberSettingsField;
            }
            set {
                this.memberSettingsField = value;
            }
        }
        
        public bool ReturnEncryptedPassword {
            get {
                return this.returnEncryptedPasswordField;
            }
            set {
                this.returnEncryptedPasswordField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReturnEncryptedPasswordSpecified {
            get {
                return this.returnEncryptedPasswordFieldSpecified;
            }
            set {
                this.returnEncryptedPasswordFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/AccountManagement")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class MemberSettings {
        
        private bool canManageAccountField;
        
        private bool canManageAccountFieldSpecified;
        
        private bool canSendEnvelopeField;
        
        private bool canSendEnvelopeFieldSpecified;
        
        private bool aPIAccountWideAccessField;
        
        private bool aPIAccountWideAccessFieldSpecified;
        
        private bool allowSendOnBehalfOfField;
        
        private bool allowSendOnBehalfOfFieldSpecified;
        
        public bool CanManageAccount {
            get {
                return this.canManageAccountField;
            }
            set {
                this.canManageAccountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CanManageAccountSpecified {
            get {
                return this.canManageAccountFieldSpecified;
            }
            set {
                this.canManageAccountFieldSpecified = value;
            }
        }
        
        public bool CanSendEnvelope {
            get {
                return this.canSendEnvelopeField;
            }
            set {
                this.canSendEnvelopeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CanSendEnvelopeSpecified {
            get {
                return this.canSendEnvelopeFieldSpecified;
            }
            set {
                this.canSendEnvelopeFieldSpecified = value;
            }
        }
        
        public bool APIAccountWideAccess {
            get {
                return this.aPIAccountWideAccessField;
            }
            set {
                this.aPIAccountWideAccessField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool APIAccountWideAccessSpecified {
            get {
                return this.aPIAccountWideAccessFieldSpecified;
            }
            set {
                this.aPIAccountWideAccessFieldSpecified = value;
            }
        }
        
        public bool AllowSendOnBehalfOf {
            get {
                return this.allowSendOnBehalfOfField;
            }
            set {
                this.allowSendOnBehalfOfField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AllowSendOnBehalfOfSpecified {
            get {
                return this.allowSendOnBehalfOfFieldSpecified;
            }
            set {
                this.allowSendOnBehalfOfFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/AccountManagement")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ReferralInformation {
        
        private string referrerNameField;
        
        private string referralCodeField;
        
        public string ReferrerName {
            get {
                return this.referrerNameField;
            }
            set {
                this.referrerNameField = value;
            }
        }
        
        public string ReferralCode {
            get {
                return this.referralCodeField;
            }
            set {
                this.referralCodeField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/AccountManagement")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class CreditCardInformation {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/AccountManagement")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AccountSettings {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/AccountManagement")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AddressInformation {
    }
}
