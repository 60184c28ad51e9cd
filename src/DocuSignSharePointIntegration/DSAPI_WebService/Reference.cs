namespace DocuSignSharePointIntegration.DSAPI_WebService {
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
}
