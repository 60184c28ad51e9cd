using System;

using System.Security.Principal;
using System.Web;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using System.Net;

namespace DocuSignSharePointIntegration
{
    /// <summary>
    /// DocuSign Api object holds all intelligence around DocuSignAPIService and related services.
    /// </summary>
    public class DSApiAccess : IDisposable
    {
        /// <summary>
        /// DocuSignEnv defines all of the URL environments supported by the DocuSign Electronic Signature service.
        /// </summary>
        public enum DocuSignEnv
        {
            /// <summary>
            // Client applications can use this environment for testing under a real-world production environment
            // (provided that client applications and DocuSign use the production DocuSign API endpoints)
            /// </summary>
            Production = 0,
            /// <summary>
            // If client applications always use the sandbox API endpoints, the each environment can be used to separate client application testing from production usage.
            // In practical terms this means there are distinct user-ids and passwords between environments.
            // The username and password used for one environment, will not working in another environment.
            /// </summary>
            Test,
            /// <summary>
            /// No URL is documented for Stage here; GetDSEnvironmentUrl maps it to the wwwstage
            /// host.
            /// </summary>
            Stage,
            /// <summary>
            /// If client applications always use the DEMO API endpoints, then client developer, testing and demo activities can all
            /// be kept on the DEMO platform.
            /// </summary>
            Demo,
            /// <summary>
            /// NOT USED FOR DEMO - Allows testing of new features under a "trial" command. In almost all aspects is exactly the same as the Demo environment.
            /// </summary>
            Preview,
            /// <summary>
            /// Indicates that the URL environment has not been set.
            /// </summary>
            NotSet
        }

        private Boolean disposed = false;

        private DocuSignAcctMgmtService myDocuSignAcctMgmtService;

        private DocuSignAPIService myDocuSignAPIService;


        /// <summary>
        /// DSApiAccess constructors initializes all properties with empty strings and sets the default environment.
        /// </summary>
        public DSApiAccess()
        {
            // The default is Production, while DSConfig starts at NotSet; both resolve to the
            // production URL in GetDSEnvironmentUrl.
            DSEnvironment = DefaultEnvironment;
            IntegratorKey = "YOUR_INTEGRATOR_KEY";
            SystemSendAccountId = String.Empty;
            SystemSendPassword = String.Empty;
            SendingUserId = String.Empty;
        }

        /// <summary>
        /// DefaultEnvironment is statically set to DocuSignEnv.Production
        /// </summary>
        public static DocuSignEnv DefaultEnvironment { get { return DocuSignEnv.Production; } }

        /// <summary>
        /// Gets or sets the DocuSign Environment property.
        /// </summary>
        public DocuSignEnv DSEnvironment { set; get; }

        /// <summary>
        /// Gets or sets the DocuSign Integrator Key property.
        /// </summary>
        public String IntegratorKey { set; get; }

        /// <summary>
        /// Gets or sets the DocuSign Account Id property.
        /// </summary>
        public String SystemSendAccountId { set; get; }

        /// <summary>
        /// Gets or sets the DocuSign Account Password property.
        /// </summary>
        public String SystemSendPassword { set; get; }

        /// <summary>
        /// Gets or sets the DocuSign Sending User property.
        /// </summary>
        public String SendingUserId { set; get; }

        /// <summary>
        /// Gets or sets the DocuSign Proxy property.
        /// </summary>
        public WebProxy Proxy { set; get; }

        /// <summary>
        /// Gets the AcctMgmt WebService
        /// </summary>
        public DocuSignAcctMgmtService DSAcctMgmtAPIService
        {
            get
            {
                // The service object is created once and keeps its first proxy. Credentials, URL
                // and timeout are reapplied on every get, so later property changes take effect.
                if (myDocuSignAcctMgmtService == null)
                {
                    myDocuSignAcctMgmtService = new DocuSignAcctMgmtService();
                    if (Proxy != null)
                    {
                        myDocuSignAcctMgmtService.Proxy = Proxy;
                    }
                }
                // Account management authenticates as the sending user with the system password,
                // unlike DSAPIService, which uses the system account id.
                myDocuSignAcctMgmtService.UserName = SendingUserId;
                myDocuSignAcctMgmtService.Password = SystemSendPassword;
                myDocuSignAcctMgmtService.IntegratorKey = IntegratorKey;
                myDocuSignAcctMgmtService.Url = GetDSEnvironmentUrl() + "/api/3.0/accountmanagement.asmx";
                // The timeout is in milliseconds, so 60000 is one minute.
                myDocuSignAcctMgmtService.Timeout = 60000;
                DocuSignLoggingService.LogInfo("DSAcctMgmtAPIService::get():  AcctMgmtService URL " + myDocuSignAcctMgmtService.Url + "\n                              " +
                                              "UserName: " + myDocuSignAcctMgmtService.UserName);

                return myDocuSignAcctMgmtService;
            }
        }

        /// <summary>
        /// Gets the DocuSign API WebService
        /// </summary>
        public DocuSignAPIService DSAPIService
        {
            get
            {
                if (myDocuSignAPIService == null)
                {
                    myDocuSignAPIService = new DocuSignAPIService();
                    if (Proxy != null)
                    {
                        myDocuSignAPIService.Proxy = Proxy;
                    }
                }
                myDocuSignAPIService.Url = GetDSEnvironmentUrl() + "/api/3.0/dsapi.asmx";
                // Logs in as the system account and sends on behalf of SendingUserId.
                myDocuSignAPIService.UserName = SystemSendAccountId;
                myDocuSignAPIService.Password = SystemSendPassword;
                myDocuSignAPIService.IntegratorKey = IntegratorKey;
                myDocuSignAPIService.SendOnBehalfOf = SendingUserId;
                myDocuSignAPIService.Timeout = 60000;

                return myDocuSignAPIService;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Gets the current DocuSign Environment's URL based on the class's Environment property.
        /// </summary>
        /// <returns>DocuSign URL</returns>
        public String GetDSEnvironmentUrl()
        {
            String strEnvURL = "https://www.docusign.net";

            //Switch through possible URL environments
            switch (DSEnvironment)
            {
                case DocuSignEnv.Demo: strEnvURL = "https://demo.docusign.net"; break;

                case DocuSignEnv.Preview: strEnvURL = "https://preview.docusign.net"; break;

                case DocuSignEnv.Stage: strEnvURL = "https://wwwstage.docusign.net"; break;

                case DocuSignEnv.Test: strEnvURL = "https://test.docusign.net"; break;

                // NotSet and any out-of-range value also fall through to production.
                case DocuSignEnv.Production: default: strEnvURL = "https://www.docusign.net"; break;
            }

            return System.Configuration.ConfigurationManager.AppSettings["DocuSignUrl"] ?? strEnvURL; // site web.config override
        }

        //Implement IDisposable.
        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag makes repeated Dispose calls do nothing; a getter called after
            // disposal builds a fresh service object.
            if (!disposed)
            {
                // If disposing equals true, dispose all managed 
                // and unmanaged resources.
                if (disposing)
                {
                    if (myDocuSignAcctMgmtService != null)
                    {
                        myDocuSignAcctMgmtService.Dispose();
                        myDocuSignAcctMgmtService = null;
                    }
                    if (myDocuSignAPIService != null)
                    {
                        myDocuSignAPIService.Dispose();
                        myDocuSignAPIService = null;
                    }
                }
                disposed = true;
            }
        }
    }
}
