namespace DocuSignSharePointIntegration.DSAPI_WebService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.225")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="APIServiceSoap", Namespace="http://www.docusign.net/API/3.0")]
    public partial class APIService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public APIService() {
            this.Url = "https://www.docusign.net/api/3.0/dsapi.asmx";
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.docusign.net/API/3.0/CreateEnvelope", RequestNamespace="http://www.docusign.net/API/3.0", ResponseNamespace="http://www.docusign.net/API/3.0", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("CreateEnvelopeResult")]
        public EnvelopeStatus CreateEnvelope(Envelope Envelope) {
            object[] results = this.Invoke("CreateEnvelope", new object[] {
                        Envelope});
            return ((EnvelopeStatus)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.docusign.net/API/3.0/CreateAndSendEnvelope", RequestNamespace="http://www.docusign.net/API/3.0", ResponseNamespace="http://www.docusign.net/API/3.0", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("CreateAndSendEnvelopeResult")]
        public EnvelopeStatus CreateAndSendEnvelope(Envelope Envelope) {
            object[] results = this.Invoke("CreateAndSendEnvelope", new object[] {
                        Envelope});
            return ((EnvelopeStatus)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.docusign.net/API/3.0/RequestSenderToken", RequestNamespace="http://www.docusign.net/API/3.0", ResponseNamespace="http://www.docusign.net/API/3.0", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("RequestSenderTokenResult")]
        public string RequestSenderToken(string EnvelopeID, string AccountID, string ReturnURL) {
            object[] results = this.Invoke("RequestSenderToken", new object[] {
                        EnvelopeID,
                        AccountID,
                        ReturnURL});
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.docusign.net/API/3.0/RequestRecipientToken", RequestNamespace="http://www.docusign.net/API/3.0", ResponseNamespace="http://www.docusign.net/API/3.0", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("RequestRecipientTokenResult")]
        public string RequestRecipientToken(string EnvelopeID, string ClientUserID, string Username, string Email, RequestRecipientTokenAuthenticationAssertion AuthenticationAssertion, RequestRecipientTokenClientURLs ClientURLs) {
            object[] results = this.Invoke("RequestRecipientToken", new object[] {
                        EnvelopeID,
                        ClientUserID,
                        Username,
                        Email,
                        AuthenticationAssertion,
                        ClientURLs});
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.docusign.net/API/3.0/RequestStatusCodes", RequestNamespace="http://www.docusign.net/API/3.0", ResponseNamespace="http://www.docusign.net/API/3.0", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("RequestStatusCodesResult")]
        public FilteredEnvelopeStatusChanges RequestStatusCodes(EnvelopeStatusFilter EnvelopeStatusFilter) {
            object[] results = this.Invoke("RequestStatusCodes", new object[] {
                        EnvelopeStatusFilter});
            return ((FilteredEnvelopeStatusChanges)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.docusign.net/API/3.0/RequestDocumentPDFsEx", RequestNamespace="http://www.docusign.net/API/3.0", ResponseNamespace="http://www.docusign.net/API/3.0", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("RequestDocumentPDFsExResult")]
        public DocumentPDFs RequestDocumentPDFsEx(string EnvelopeID) {
            object[] results = this.Invoke("RequestDocumentPDFsEx", new object[] {
                        EnvelopeID});
            return ((DocumentPDFs)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.docusign.net/API/3.0/RequestPDF", RequestNamespace="http://www.docusign.net/API/3.0", ResponseNamespace="http://www.docusign.net/API/3.0", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("RequestPDFResult")]
        public EnvelopePDF RequestPDF(string EnvelopeID) {
            object[] results = this.Invoke("RequestPDF", new object[] {
                        EnvelopeID});
            return ((EnvelopePDF)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.docusign.net/API/3.0/RequestPDFWithCert", RequestNamespace="http://www.docusign.net/API/3.0", ResponseNamespace="http://www.docusign.net/API/3.0", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("RequestPDFWithCertResult")]
        public EnvelopePDF RequestPDFWithCert(string EnvelopeID, bool AddWaterMark) {
            object[] results = this.Invoke("RequestPDFWithCert", new object[] {
                        EnvelopeID,
                        AddWaterMark});
            return ((EnvelopePDF)(results[0]));
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class Tab {
        
        private string documentIDField;
        
        private string recipientIDField;
        
        private string pageNumberField;
        
        private string xPositionField;
        
        private string yPositionField;
        
        private decimal scaleValueField;
        
        private bool scaleValueFieldSpecified;
        
        private AnchorTab anchorTabItemField;
        
        private TabTypeCode typeField;
        
        private string nameField;
        
        private string tabLabelField;
        
        private string valueField;
        
        private CustomTabType customTabTypeField;
        
        private bool customTabTypeFieldSpecified;
        
        private int customTabWidthField;
        
        private bool customTabWidthFieldSpecified;
        
        private int customTabHeightField;
        
        private bool customTabHeightFieldSpecified;
        
        private bool customTabRequiredField;
        
        private bool customTabRequiredFieldSpecified;
        
        private bool customTabLockedField;
        
        private bool customTabLockedFieldSpecified;
        
        private bool customTabDisableAutoSizeField;
        
        private bool customTabDisableAutoSizeFieldSpecified;
        
        private string customTabListItemsField;
        
        private string customTabListValuesField;
        
        private string customTabListSelectedValueField;
        
        private string customTabRadioGroupNameField;
        
        private string customTabValidationPatternField;
        
        private string customTabValidationMessageField;
        
        private bool templateLockedField;
        
        private bool templateLockedFieldSpecified;
        
        private bool templateRequiredField;
        
        private bool templateRequiredFieldSpecified;
        
        private string conditionalParentLabelField;
        
        private string conditionalParentValueField;
        
        private bool sharedTabField;
        
        private bool sharedTabFieldSpecified;
        
        private bool requireInitialOnSharedTabChangeField;
        
        private bool requireInitialOnSharedTabChangeFieldSpecified;
        
        private bool concealValueOnDocumentField;
        
        private bool concealValueOnDocumentFieldSpecified;
        
        private Font fontField;
        
        private bool fontFieldSpecified;
        
        private bool boldField;
        
        private bool boldFieldSpecified;
        
        private bool italicField;
        
        private bool italicFieldSpecified;
        
        private bool underlineField;
        
        private bool underlineFieldSpecified;
        
        private FontColor fontColorField;
        
        private bool fontColorFieldSpecified;
        
        private FontSize fontSizeField;
        
        private bool fontSizeFieldSpecified;
        
        private string mergeFieldXmlField;
        
        private bool includeNoteInEmailField;
        
        private bool includeNoteInEmailFieldSpecified;
        
        private bool isPaymentAmountField;
        
        private bool isPaymentAmountFieldSpecified;
        
        private string formulaField;
        
        private int roundDecimalPlacesField;
        
        private bool roundDecimalPlacesFieldSpecified;
        
        private int maxLengthField;
        
        private bool maxLengthFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="positiveInteger")]
        public string DocumentID {
            get {
                return this.documentIDField;
            }
            set {
                this.documentIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="positiveInteger")]
        public string RecipientID {
            get {
                return this.recipientIDField;
            }
            set {
                this.recipientIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string PageNumber {
            get {
                return this.pageNumberField;
            }
            set {
                this.pageNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string XPosition {
            get {
                return this.xPositionField;
            }
            set {
                this.xPositionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string YPosition {
            get {
                return this.yPositionField;
            }
            set {
                this.yPositionField = value;
            }
        }
        
        public decimal ScaleValue {
            get {
                return this.scaleValueField;
            }
            set {
                this.scaleValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ScaleValueSpecified {
            get {
                return this.scaleValueFieldSpecified;
            }
            set {
                this.scaleValueFieldSpecified = value;
            }
        }
        
        public AnchorTab AnchorTabItem {
            get {
                return this.anchorTabItemField;
            }
            set {
                this.anchorTabItemField = value;
            }
        }
        
        public TabTypeCode Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string TabLabel {
            get {
                return this.tabLabelField;
            }
            set {
                this.tabLabelField = value;
            }
        }
        
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
        
        public CustomTabType CustomTabType {
            get {
                return this.customTabTypeField;
            }
            set {
                this.customTabTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CustomTabTypeSpecified {
            get {
                return this.customTabTypeFieldSpecified;
            }
            set {
                this.customTabTypeFieldSpecified = value;
            }
        }
        
        public int CustomTabWidth {
            get {
                return this.customTabWidthField;
            }
            set {
                this.customTabWidthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CustomTabWidthSpecified {
            get {
                return this.customTabWidthFieldSpecified;
            }
            set {
                this.customTabWidthFieldSpecified = value;
            }
        }
        
        public int CustomTabHeight {
            get {
                return this.customTabHeightField;
            }
            set {
                this.customTabHeightField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CustomTabHeightSpecified {
            get {
                return this.customTabHeightFieldSpecified;
            }
            set {
                this.customTabHeightFieldSpecified = value;
            }
        }
        
        public bool CustomTabRequired {
            get {
                return this.customTabRequiredField;
            }
            set {
                this.customTabRequiredField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CustomTabRequiredSpecified {
            get {
                return this.customTabRequiredFieldSpecified;
            }
            set {
                this.customTabRequiredFieldSpecified = value;
            }
        }
        
        public bool CustomTabLocked {
            get {
                return this.customTabLockedField;
            }
            set {
                this.customTabLockedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CustomTabLockedSpecified {
            get {
                return this.customTabLockedFieldSpecified;
            }
            set {
                this.customTabLockedFieldSpecified = value;
            }
        }
        
        public bool CustomTabDisableAutoSize {
            get {
                return this.customTabDisableAutoSizeField;
            }
            set {
                this.customTabDisableAutoSizeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CustomTabDisableAutoSizeSpecified {
            get {
                return this.customTabDisableAutoSizeFieldSpecified;
            }
            set {
                this.customTabDisableAutoSizeFieldSpecified = value;
            }
        }
        
        public string CustomTabListItems {
            get {
                return this.customTabListItemsField;
            }
            set {
                this.customTabListItemsField = value;
            }
        }
        
        public string CustomTabListValues {
            get {
                return this.customTabListValuesField;
            }
            set {
                this.customTabListValuesField = value;
            }
        }
        
        public string CustomTabListSelectedValue {
            get {
                return this.customTabListSelectedValueField;
            }
            set {
                this.customTabListSelectedValueField = value;
            }
        }
        
        public string CustomTabRadioGroupName {
            get {
                return this.customTabRadioGroupNameField;
            }
            set {
                this.customTabRadioGroupNameField = value;
            }
        }
        
        public string CustomTabValidationPattern {
            get {
                return this.customTabValidationPatternField;
            }
            set {
                this.customTabValidationPatternField = value;
            }
        }
        
        public string CustomTabValidationMessage {
            get {
                return this.customTabValidationMessageField;
            }
            set {
                this.customTabValidationMessageField = value;
            }
        }
        
        public bool TemplateLocked {
            get {
                return this.templateLockedField;
            }
            set {
                this.templateLockedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TemplateLockedSpecified {
            get {
                return this.templateLockedFieldSpecified;
            }
            set {
                this.templateLockedFieldSpecified = value;
            }
        }
        
        public bool TemplateRequired {
            get {
                return this.templateRequiredField;
            }
            set {
                this.templateRequiredField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TemplateRequiredSpecified {
            get {
                return this.templateRequiredFieldSpecified;
            }
            set {
                this.templateRequiredFieldSpecified = value;
            }
        }
        
        public string ConditionalParentLabel {
            get {
                return this.conditionalParentLabelField;
            }
            set {
                this.conditionalParentLabelField = value;
            }
        }
        
        public string ConditionalParentValue {
            get {
                return this.conditionalParentValueField;
            }
            set {
                this.conditionalParentValueField = value;
            }
        }
        
        public bool SharedTab {
            get {
                return this.sharedTabField;
            }
            set {
                this.sharedTabField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SharedTabSpecified {
            get {
                return this.sharedTabFieldSpecified;
            }
            set {
                this.sharedTabFieldSpecified = value;
            }
        }
        
        public bool RequireInitialOnSharedTabChange {
            get {
                return this.requireInitialOnSharedTabChangeField;
            }
            set {
                this.requireInitialOnSharedTabChangeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RequireInitialOnSharedTabChangeSpecified {
            get {
                return this.requireInitialOnSharedTabChangeFieldSpecified;
            }
            set {
                this.requireInitialOnSharedTabChangeFieldSpecified = value;
            }
        }
        
        public bool ConcealValueOnDocument {
            get {
                return this.concealValueOnDocumentField;
            }
            set {
                this.concealValueOnDocumentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ConcealValueOnDocumentSpecified {
            get {
                return this.concealValueOnDocumentFieldSpecified;
            }
            set {
                this.concealValueOnDocumentFieldSpecified = value;
            }
        }
        
        public Font Font {
            get {
                return this.fontField;
            }
            set {
                this.fontField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FontSpecified {
            get {
                return this.fontFieldSpecified;
            }
            set {
                this.fontFieldSpecified = value;
            }
        }
        
        public bool Bold {
            get {
                return this.boldField;
            }
            set {
                this.boldField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BoldSpecified {
            get {
                return this.boldFieldSpecified;
            }
            set {
                this.boldFieldSpecified = value;
            }
        }
        
        public bool Italic {
            get {
                return this.italicField;
            }
            set {
                this.italicField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ItalicSpecified {
            get {
                return this.italicFieldSpecified;
            }
            set {
                this.italicFieldSpecified = value;
            }
        }
        
        public bool Underline {
            get {
                return this.underlineField;
            }
            set {
                this.underlineField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UnderlineSpecified {
            get {
                return this.underlineFieldSpecified;
            }
            set {
                this.underlineFieldSpecified = value;
            }
        }
        
        public FontColor FontColor {
            get {
                return this.fontColorField;
            }
            set {
                this.fontColorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FontColorSpecified {
            get {
                return this.fontColorFieldSpecified;
            }
            set {
                this.fontColorFieldSpecified = value;
            }
        }
        
        public FontSize FontSize {
            get {
                return this.fontSizeField;
            }
            set {
                this.fontSizeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FontSizeSpecified {
            get {
                return this.fontSizeFieldSpecified;
            }
            set {
                this.fontSizeFieldSpecified = value;
            }
        }
        
        public string MergeFieldXml {
            get {
                return this.mergeFieldXmlField;
            }
            set {
                this.mergeFieldXmlField = value;
            }
        }
        
        public bool IncludeNoteInEmail {
            get {
                return this.includeNoteInEmailField;
            }
            set {
                this.includeNoteInEmailField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IncludeNoteInEmailSpecified {
            get {
                return this.includeNoteInEmailFieldSpecified;
            }
            set {
                this.includeNoteInEmailFieldSpecified = value;
            }
        }
        
        public bool IsPaymentAmount {
            get {
                return this.isPaymentAmountField;
            }
            set {
                this.isPaymentAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsPaymentAmountSpecified {
            get {
                return this.isPaymentAmountFieldSpecified;
            }
            set {
                this.isPaymentAmountFieldSpecified = value;
            }
        }
        
        public string Formula {
            get {
                return this.formulaField;
            }
            set {
                this.formulaField = value;
            }
        }
        
        public int RoundDecimalPlaces {
            get {
                return this.roundDecimalPlacesField;
            }
            set {
                this.roundDecimalPlacesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RoundDecimalPlacesSpecified {
            get {
                return this.roundDecimalPlacesFieldSpecified;
            }
            set {
                this.roundDecimalPlacesFieldSpecified = value;
            }
        }
        
        public int MaxLength {
            get {
                return this.maxLengthField;
            }
            set {
                this.maxLengthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxLengthSpecified {
            get {
                return this.maxLengthFieldSpecified;
            }
            set {
                this.maxLengthFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AnchorTab {
        
        private string anchorTabStringField;
        
        private double xOffsetField;
        
        private double yOffsetField;
        
        private UnitTypeCode unitField;
        
        private bool unitFieldSpecified;
        
        private bool ignoreIfNotPresentField;
        
        private bool ignoreIfNotPresentFieldSpecified;
        
        public AnchorTab() {
            this.xOffsetField = 0D;
            this.yOffsetField = 0D;
        }
        
        public string AnchorTabString {
            get {
                return this.anchorTabStringField;
            }
            set {
                this.anchorTabStringField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(0D)]
        public double XOffset {
            get {
                return this.xOffsetField;
            }
            set {
                this.xOffsetField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(0D)]
        public double YOffset {
            get {
                return this.yOffsetField;
            }
            set {
                this.yOffsetField = value;
            }
        }
        
        public UnitTypeCode Unit {
            get {
                return this.unitField;
            }
            set {
                this.unitField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UnitSpecified {
            get {
                return this.unitFieldSpecified;
            }
            set {
                this.unitFieldSpecified = value;
            }
        }
        
        public bool IgnoreIfNotPresent {
            get {
                return this.ignoreIfNotPresentField;
            }
            set {
                this.ignoreIfNotPresentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IgnoreIfNotPresentSpecified {
            get {
                return this.ignoreIfNotPresentFieldSpecified;
            }
            set {
                this.ignoreIfNotPresentFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AuthoritativeCopyExportDocuments {
        
        private string envelopeIdField;
        
        private string transactionIdField;
        
        private int countField;
        
        private DocumentPDF[] documentPDFField;
        
        public string EnvelopeId {
            get {
                return this.envelopeIdField;
            }
            set {
                this.envelopeIdField = value;
            }
        }
        
        public string TransactionId {
            get {
                return this.transactionIdField;
            }
            set {
                this.transactionIdField = value;
            }
        }
        
        public int Count {
            get {
                return this.countField;
            }
            set {
                this.countField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("DocumentPDF")]
        public DocumentPDF[] DocumentPDF {
            get {
                return this.documentPDFField;
            }
            set {
                this.documentPDFField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AuthoritativeCopyExportStatus {
        
        private bool authoritativeCopyExportSuccessField;
        
        private bool authoritativeCopyExportSuccessFieldSpecified;
        
        private string envelopeIdField;
        
        private string exportKeyField;
        
        public bool AuthoritativeCopyExportSuccess {
            get {
                return this.authoritativeCopyExportSuccessField;
            }
            set {
                this.authoritativeCopyExportSuccessField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AuthoritativeCopyExportSuccessSpecified {
            get {
                return this.authoritativeCopyExportSuccessFieldSpecified;
            }
            set {
                this.authoritativeCopyExportSuccessFieldSpecified = value;
            }
        }
        
        public string EnvelopeId {
            get {
                return this.envelopeIdField;
            }
            set {
                this.envelopeIdField = value;
            }
        }
        
        public string ExportKey {
            get {
                return this.exportKeyField;
            }
            set {
                this.exportKeyField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AccountSetting {
        
        private string nameField;
        
        private string valueField;
        
        private string typeField;
        
        private string testSettingField;
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
        
        public string Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public string TestSetting {
            get {
                return this.testSettingField;
            }
            set {
                this.testSettingField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AccountMembershipFeaturesList {
        
        private string emailField;
        
        private string userNameField;
        
        private string[] enabledFeaturesSetField;
        
        public string Email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }
        
        public string UserName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("EnabledFeatures", IsNullable=false)]
        public string[] EnabledFeaturesSet {
            get {
                return this.enabledFeaturesSetField;
            }
            set {
                this.enabledFeaturesSetField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class TransferEnvelopeStatus {
        
        private bool transferEnvelopeSuccessField;
        
        public bool TransferEnvelopeSuccess {
            get {
                return this.transferEnvelopeSuccessField;
            }
            set {
                this.transferEnvelopeSuccessField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RequestRecipientTokenClientURLs {
        
        private string onSigningCompleteField;
        
        private string onViewingCompleteField;
        
        private string onCancelField;
        
        private string onDeclineField;
        
        private string onSessionTimeoutField;
        
        private string onTTLExpiredField;
        
        private string onExceptionField;
        
        private string onAccessCodeFailedField;
        
        private string onIdCheckFailedField;
        
        private string onFaxPendingField;
        
        private bool generateSignedDocumentAsynchField;
        
        private bool generateSignedDocumentAsynchFieldSpecified;
        
        public string OnSigningComplete {
            get {
                return this.onSigningCompleteField;
            }
            set {
                this.onSigningCompleteField = value;
            }
        }
        
        public string OnViewingComplete {
            get {
                return this.onViewingCompleteField;
            }
            set {
                this.onViewingCompleteField = value;
            }
        }
        
        public string OnCancel {
            get {
                return this.onCancelField;
            }
            set {
                this.onCancelField = value;
            }
        }
        
        public string OnDecline {
            get {
                return this.onDeclineField;
            }
            set {
                this.onDeclineField = value;
            }
        }
        
        public string OnSessionTimeout {
            get {
                return this.onSessionTimeoutField;
            }
            set {
                this.onSessionTimeoutField = value;
            }
        }
        
        public string OnTTLExpired {
            get {
                return this.onTTLExpiredField;
            }
            set {
                this.onTTLExpiredField = value;
            }
        }
        
        public string OnException {
            get {
                return this.onExceptionField;
            }
            set {
                this.onExceptionField = value;
            }
        }
        
        public string OnAccessCodeFailed {
            get {
                return this.onAccessCodeFailedField;
            }
            set {
                this.onAccessCodeFailedField = value;
            }
        }
        
        public string OnIdCheckFailed {
            get {
                return this.onIdCheckFailedField;
            }
            set {
                this.onIdCheckFailedField = value;
            }
        }
        
        public string OnFaxPending {
            get {
                return this.onFaxPendingField;
            }
            set {
                this.onFaxPendingField = value;
            }
        }
        
        public bool GenerateSignedDocumentAsynch {
            get {
                return this.generateSignedDocumentAsynchField;
            }
            set {
                this.generateSignedDocumentAsynchField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GenerateSignedDocumentAsynchSpecified {
            get {
                return this.generateSignedDocumentAsynchFieldSpecified;
            }
            set {
                this.generateSignedDocumentAsynchFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RequestRecipientTokenAuthenticationAssertion {
        
        private string assertionIDField;
        
        private System.DateTime authenticationInstantField;
        
        private RequestRecipientTokenAuthenticationAssertionAuthenticationMethod authenticationMethodField;
        
        private string securityDomainField;
        
        public string AssertionID {
            get {
                return this.assertionIDField;
            }
            set {
                this.assertionIDField = value;
            }
        }
        
        public System.DateTime AuthenticationInstant {
            get {
                return this.authenticationInstantField;
            }
            set {
                this.authenticationInstantField = value;
            }
        }
        
        public RequestRecipientTokenAuthenticationAssertionAuthenticationMethod AuthenticationMethod {
            get {
                return this.authenticationMethodField;
            }
            set {
                this.authenticationMethodField = value;
            }
        }
        
        public string SecurityDomain {
            get {
                return this.securityDomainField;
            }
            set {
                this.securityDomainField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class VoidEnvelopeStatus {
        
        private bool voidSuccessField;
        
        public bool VoidSuccess {
            get {
                return this.voidSuccessField;
            }
            set {
                this.voidSuccessField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class BrandRequestItem {
        
        private string brandIdField;
        
        public string BrandId {
            get {
                return this.brandIdField;
            }
            set {
                this.brandIdField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class BrandDeleteRequest {
        
        private BrandRequestItem[] brandRequestItemsField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public BrandRequestItem[] BrandRequestItems {
            get {
                return this.brandRequestItemsField;
            }
            set {
                this.brandRequestItemsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ErrorDetails {
        
        private string errorCodeField;
        
        private string messageField;
        
        public string ErrorCode {
            get {
                return this.errorCodeField;
            }
            set {
                this.errorCodeField = value;
            }
        }
        
        public string Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class BrandResultItem {
        
        private string brandIdField;
        
        private string brandNameField;
        
        private string brandCompanyField;
        
        private ErrorDetails errorDetailsField;
        
        public string BrandId {
            get {
                return this.brandIdField;
            }
            set {
                this.brandIdField = value;
            }
        }
        
        public string BrandName {
            get {
                return this.brandNameField;
            }
            set {
                this.brandNameField = value;
            }
        }
        
        public string BrandCompany {
            get {
                return this.brandCompanyField;
            }
            set {
                this.brandCompanyField = value;
            }
        }
        
        public ErrorDetails ErrorDetails {
            get {
                return this.errorDetailsField;
            }
            set {
                this.errorDetailsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class BrandResults {
        
        private string recipientBrandIdDefaultField;
        
        private string senderBrandIdDefaultField;
        
        private BrandResultItem[] brandResultItemsField;
        
        public string RecipientBrandIdDefault {
            get {
                return this.recipientBrandIdDefaultField;
            }
            set {
                this.recipientBrandIdDefaultField = value;
            }
        }
        
        public string SenderBrandIdDefault {
            get {
                return this.senderBrandIdDefaultField;
            }
            set {
                this.senderBrandIdDefaultField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public BrandResultItem[] BrandResultItems {
            get {
                return this.brandResultItemsField;
            }
            set {
                this.brandResultItemsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class BrandDefinitions {
        
        private byte[] brandDefinitionsFileBytesField;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] BrandDefinitionsFileBytes {
            get {
                return this.brandDefinitionsFileBytesField;
            }
            set {
                this.brandDefinitionsFileBytesField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class RecipientList {
        
        private bool reservedRecipientEmailField;
        
        private bool reservedRecipientEmailFieldSpecified;
        
        private bool multipleUsersField;
        
        private bool multipleUsersFieldSpecified;
        
        private string[] recipientNameField;
        
        public bool ReservedRecipientEmail {
            get {
                return this.reservedRecipientEmailField;
            }
            set {
                this.reservedRecipientEmailField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReservedRecipientEmailSpecified {
            get {
                return this.reservedRecipientEmailFieldSpecified;
            }
            set {
                this.reservedRecipientEmailFieldSpecified = value;
            }
        }
        
        public bool MultipleUsers {
            get {
                return this.multipleUsersField;
            }
            set {
                this.multipleUsersField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MultipleUsersSpecified {
            get {
                return this.multipleUsersFieldSpecified;
            }
            set {
                this.multipleUsersFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("RecipientName", IsNullable=false)]
        public string[] RecipientName {
            get {
                return this.recipientNameField;
            }
            set {
                this.recipientNameField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class Envelope {
        
        private string accountIdField;
        
        private Document[] documentsField;
        
        private Recipient[] recipientsField;
        
        private string subjectField;
        
        private string emailBlurbField;
        
        private CustomField[] customFieldsField;
        
        public string AccountId {
            get {
                return this.accountIdField;
            }
            set {
                this.accountIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public Document[] Documents {
            get {
                return this.documentsField;
            }
            set {
                this.documentsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public Recipient[] Recipients {
            get {
                return this.recipientsField;
            }
            set {
                this.recipientsField = value;
            }
        }
        
        public string Subject {
            get {
                return this.subjectField;
            }
            set {
                this.subjectField = value;
            }
        }
        
        public string EmailBlurb {
            get {
                return this.emailBlurbField;
            }
            set {
                this.emailBlurbField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public CustomField[] CustomFields {
            get {
                return this.customFieldsField;
            }
            set {
                this.customFieldsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class Document {
        
        private string idField;
        
        private string nameField;
        
        private byte[] pDFBytesField;
        
        private string fileExtensionField;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="positiveInteger")]
        public string ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] PDFBytes {
            get {
                return this.pDFBytesField;
            }
            set {
                this.pDFBytesField = value;
            }
        }
        
        public string FileExtension {
            get {
                return this.fileExtensionField;
            }
            set {
                this.fileExtensionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class Recipient {
        
        private string idField;
        
        private string userNameField;
        
        private string emailField;
        
        private RecipientTypeCode typeField;
        
        private ushort routingOrderField;
        
        private bool routingOrderFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="positiveInteger")]
        public string ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public string UserName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
            }
        }
        
        public string Email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }
        
        public RecipientTypeCode Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public ushort RoutingOrder {
            get {
                return this.routingOrderField;
            }
            set {
                this.routingOrderField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RoutingOrderSpecified {
            get {
                return this.routingOrderFieldSpecified;
            }
            set {
                this.routingOrderFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class CustomField {
        
        private string nameField;
        
        private string showField;
        
        private string requiredField;
        
        private string valueField;
        
        private CustomFieldType customFieldTypeField;
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string Show {
            get {
                return this.showField;
            }
            set {
                this.showField = value;
            }
        }
        
        public string Required {
            get {
                return this.requiredField;
            }
            set {
                this.requiredField = value;
            }
        }
        
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
        
        public CustomFieldType CustomFieldType {
            get {
                return this.customFieldTypeField;
            }
            set {
                this.customFieldTypeField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class EnvelopeStatus {
        
        private string envelopeIDField;
        
        private EnvelopeStatusCode statusField;
        
        public string EnvelopeID {
            get {
                return this.envelopeIDField;
            }
            set {
                this.envelopeIDField = value;
            }
        }
        
        public EnvelopeStatusCode Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class EnvelopeStatusFilter {
        
        private string accountIdField;
        
        private EnvelopeStatusFilterBeginDateTime beginDateTimeField;
        
        private string[] envelopeIdsField;
        
        private string startAtIndexField;
        
        public string AccountId {
            get {
                return this.accountIdField;
            }
            set {
                this.accountIdField = value;
            }
        }
        
        public EnvelopeStatusFilterBeginDateTime BeginDateTime {
            get {
                return this.beginDateTimeField;
            }
            set {
                this.beginDateTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("EnvelopeId", IsNullable=false)]
        public string[] EnvelopeIds {
            get {
                return this.envelopeIdsField;
            }
            set {
                this.envelopeIdsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string StartAtIndex {
            get {
                return this.startAtIndexField;
            }
            set {
                this.startAtIndexField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class EnvelopeStatusFilterBeginDateTime {
        
        private System.DateTime valueField;
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public System.DateTime Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class FilteredEnvelopeStatusChanges {
        
        private int resultSetSizeField;
        
        private EnvelopeStatusChange[] envelopeStatusChangesField;
        
        public int ResultSetSize {
            get {
                return this.resultSetSizeField;
            }
            set {
                this.resultSetSizeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public EnvelopeStatusChange[] EnvelopeStatusChanges {
            get {
                return this.envelopeStatusChangesField;
            }
            set {
                this.envelopeStatusChangesField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class EnvelopeStatusChange {
        
        private string envelopeIDField;
        
        private EnvelopeStatusCode statusField;
        
        public string EnvelopeID {
            get {
                return this.envelopeIDField;
            }
            set {
                this.envelopeIDField = value;
            }
        }
        
        public EnvelopeStatusCode Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DocumentPDFs {
        
        private DocumentPDF[] documentPDFField;
        
        [System.Xml.Serialization.XmlElementAttribute("DocumentPDF")]
        public DocumentPDF[] DocumentPDF {
            get {
                return this.documentPDFField;
            }
            set {
                this.documentPDFField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DocumentPDF {
        
        private string nameField;
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class EnvelopePDF {
        
        private byte[] pDFBytesField;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] PDFBytes {
            get {
                return this.pDFBytesField;
            }
            set {
                this.pDFBytesField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    public enum RecipientTypeCode {
        
        Signer,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    public enum CustomFieldType {
        
        Text,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    public enum EnvelopeStatusCode {
        
        Any,
        
        Voided,
        
        Created,
        
        Deleted,
        
        Sent,
        
        Delivered,
        
        Signed,
        
        Completed,
        
        Declined,
        
        TimedOut,
        
        Template,
        
        Processing,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    public enum RequestRecipientTokenAuthenticationAssertionAuthenticationMethod {
        
        Password,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    public enum TabTypeCode {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    public enum UnitTypeCode {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    public enum CustomTabType {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    public enum Font {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    public enum FontColor {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.225")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.docusign.net/API/3.0")]
    [System.SerializableAttribute()]
    public enum FontSize {
    }
}
