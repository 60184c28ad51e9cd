using System;



namespace DocuSignSharePointIntegration
{
    /// <summary>
    /// Simple Class used to store Application Settings
    /// </summary>
    public class DSConfig
    {
        /// <summary>
        /// Gets or sets the System Account Id for API Data Access
        /// </summary>
        public String AccountId { get; set; }

        /// <summary>
        /// Gets or sets the System User Id for API Data Access
        /// </summary>
        public String SystemSendUserId { get; set; }

        /// <summary>
        /// Gets or sets the System User password for API Data Access
        /// </summary>
        public String SystemSendPassword { get; set; }

        /// <summary>
        /// Gets or sets the External Email address of the System User for API Data Access
        /// </summary>
        public String Email { get; set; }

        /// <summary>
        /// [FileName] is a placeholder token inside the subject text.
        /// </summary>
        public const String DEFAULT_EMAIL_SUBJECT = "Please DocuSign [FileName]";

        /// <summary>
        /// Gets or sets the Email Subject Line that will be used
        /// </summary>
        public String EmailSubject { get; set; }

        /// <summary>
        /// Default Email Content for checkout summary email sent to user who checks a file out.
        /// </summary>
        public const String DEFAULT_EMAIL_BODY = "SENT TO YOU BY: [UserName] [Email] with the DocuSign Electronic Signature Service\n" +
            "I am sending you this request for your electronic signature, please review and electronically sign by following the link below.\n" +
            "\n" +
            "Thank You,\n" +
            "[UserName] [Email]";

        /// <summary>
        /// Gets or sets if the configuration page to perform the envelope count check.
        /// </summary>
        public bool PerformEnvelopeCheck { get; set; }

        /// <summary>
        /// Default Number of Envelopes remaining to trigger a Warning on the Configuration page
        /// </summary>
        public const int DEFAULT_ENVELOPE_THRESHOLD = 25;

        /// <summary>
        /// Default setting for whether or not to perform the Document Envelope Check
        /// </summary>
        public const bool DEFAULT_ENVELOPE_CHECK_ENABLED = true;

        /// <summary>
        /// Gets or sets the Email Body Content that will be used
        /// </summary>
        public String EmailBody { get; set; }

        /// <summary>
        /// Gets or sets the Envelope Warning Threshold
        /// </summary>
        public int EnvelopeWarningThreshold { get; set; }

        /// <summary>
        /// Gets or sets the Docusign URL Environment that will be used
        /// </summary>
        public DSApiAccess.DocuSignEnv DSEnvironment { get; set; }

        /// <summary>
        /// Gets or sets the Last Successful Status Update
        /// </summary>
        public DateTime LastStatusUpdate { get; set; }

        /// <summary>
        /// Hold the proxy URL
        /// </summary>
        public string ProxyUrl { get; set; }

        /// <summary>
        /// Holds the proxy user name
        /// </summary>
        public string ProxyUser { get; set; }

        /// <summary>
        /// Holds the encrypted proxy password
        /// </summary>
        public string ProxyPassword { get; set; }

        /// <summary>
        /// Holds whether to inlcude the CoC or not
        /// </summary>
        public bool IncludeCoC { get; set; }

        /// <summary>
        /// DSConfig constructor initializes all public feature settings to Empty strings or zero, except for email and envelope info, 
        /// which is set to a default value.
        /// </summary>
        public DSConfig()
        {
            AccountId = String.Empty;
            SystemSendUserId = String.Empty;
            SystemSendPassword = String.Empty;
            Email = String.Empty;
            EmailSubject = DEFAULT_EMAIL_SUBJECT;
            EmailBody = DEFAULT_EMAIL_BODY;
            PerformEnvelopeCheck = DEFAULT_ENVELOPE_CHECK_ENABLED;
            EnvelopeWarningThreshold = DEFAULT_ENVELOPE_THRESHOLD;
            // NotSet is kept apart from Production so unset configuration can be told apart, even
            // though both map to the production URL.
            DSEnvironment = DSApiAccess.DocuSignEnv.NotSet;
            LastStatusUpdate = DateTime.MinValue;
            ProxyUrl = String.Empty;
            ProxyUser = String.Empty;
            ProxyPassword = String.Empty;
            IncludeCoC = false;
        }

    }
}
