using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Microsoft.SharePoint;
using System.Collections.Generic;
using Microsoft.SharePoint.Utilities;
using DSAPI_AcctMgmt = DocuSignSharePointIntegration.DSAPI_AcctMgmt;
using DSAPI_WebService = DocuSignSharePointIntegration.DSAPI_WebService;
using Microsoft.SharePoint.Security;
using Microsoft.Office.Server.UserProfiles;
using System.Reflection;
using DocuSignClient;

namespace DocuSignSharePointIntegration
{
	/// <summary>
	/// Keeps the SPWeb and SPSite it was built with and never disposes them, so the caller still
	/// owns both. Nearly every method reads the web's lists and its CurrentUser, so the web must
	/// stay open for the controller's whole lifetime.
	/// </summary>
	class SharePointController
	{
        //Constructor
        public SharePointController(SPWeb web, SPSite site)
        {
            // Both argument checks run before the try block, so a null web or site does reach the
            // caller as an exception, unlike configuration failures.
            if (web == null)
            {
                throw new ArgumentNullException("spWeb");
            }

            if (site == null)
            {
                throw new ArgumentNullException("site");
            }

            //If something fails we're just going to go and continue as if we
            //don't have a configuration file
            try
            {
                // Any exception from GetDSConfig or SetProxy is swallowed here. Config is then
                // left null or only partly filled, and Proxy may be unset; later methods must cope
                // with that rather than assume a complete configuration.
                Web = web;
                Site = site;
                GetDSConfig();
                SetProxy();                
            }
            catch
            {}
        }

        //Properties
        public DisplayErrorMessageDelegate DisplayErrorMessage { get; set; }
        public DisplayExceptionMessageDelegate DisplayExceptionMessage { get; set; }
        public HideProgressDialogDelegate HideProgressDialog { get; set; }
        /// <summary>
        /// Request-level switch read only by the private CreateEnvelope. When false, the account
        /// query is skipped entirely. Config.PerformEnvelopeCheck, by contrast, only suppresses the
        /// low-count warning redirect after the query has run.
        /// </summary>
        public bool PerformEnvelopeCheck { get; set; }
        /// <summary>
        /// WebID and ListID are GUID strings that only CanUserAddItems reads, for its list-level
        /// permission fallback; an empty value makes that fallback return false.
        /// </summary>
        public string WebID { get; set; }
        public string ListID { get; set; }
        /// <summary>
        /// Base URL for redirects after envelope creation. Text beginning with '&amp;' (envelopeID
        /// or envelopeSettings) is appended to it directly, so it must already carry a query
        /// string.
        /// </summary>
        public string RawUrl { get; set; }
	    /// <summary>
	    /// Only AddMember reads this property to decide whether to skip CompleteOperation; the
	    /// other flows read userRequest from QueryString instead.
	    /// </summary>
	    public string UserRequest { get; set; }
        public NameValueCollection QueryString { get; set; }
        public string RequestPath { get; set; }
        /// <summary>
        /// CurrentUrl and RequestPath are concatenated, with nothing between them, to form the page
        /// address used by GetURLForNewAction and GetURLForActionComplete.
        /// </summary>
        public string CurrentUrl { get; set; }
        /// <summary>
        /// GetDSConfig creates Config before it looks at any list, so this is true whenever the
        /// constructor got that far. It does not show that a configuration item was actually found.
        /// </summary>
        public bool DoesConfigExist
        {
            get { return (this.Config != null); }
        }
        public DSConfig Config { get; set; }

        /// <summary>
        /// Returns the environment name as text. It falls back to DSApiAccess.DefaultEnvironment
        /// when Config is missing or its environment was left at NotSet, for example when the
        /// "Environment" column could not be mapped.
        /// </summary>
        public string GetEnvironment()
        {
            string env = DSApiAccess.DefaultEnvironment.ToString();
            if ((Config != null) && (Config.DSEnvironment != DSApiAccess.DocuSignEnv.NotSet))
            {
                env = Config.DSEnvironment.ToString();
            }

            return env;
        }

		/// <summary>
		/// Web and Site come from the constructor. Proxy is built by SetProxy and handed to every
		/// DSApiAccess and REST Account this class creates, so all outbound calls share the same
		/// proxy settings.
		/// </summary>
		private SPWeb Web {get; set;}
		private SPSite Site { get; set; }
		private System.Net.WebProxy Proxy { get; set; }

        //Delegates
        public delegate void DisplayErrorMessageDelegate(SPWeb spWeb, string functionName, string titleStr, string msgStr);
		public delegate void DisplayExceptionMessageDelegate(SPWeb spWeb, string functionName, string titleStr, string defaultMessage, Exception e, bool fUserIsAdministrator);
		/// <summary>
		/// Receives the URL to move to when the progress dialog closes; CompleteOperation may pass
		/// null when there is nowhere to go.
		/// </summary>
		public delegate void HideProgressDialogDelegate(string endUrl);

        //Methods
		private void GetDSConfig()
		{
		    StaticUtils.LogMessage("info", "GetDSConfig:  Enter");
			Config = new DSConfig();

			if(Web != null)
			{
				// Only item zero of the configuration list is read; any further items are ignored
				// by this method and by CreateAccountConfig, which also writes item zero.
				SPList dsConfigList = Web.Lists.TryGetList("DocuSign Account Configuration");
				if(dsConfigList != null)
				{
					SPListItemCollection dsConfigItemCol = dsConfigList.GetItems();

					if((dsConfigItemCol != null) && (dsConfigItemCol.Count > 0))
					{
						SPListItem dsConfigItem = dsConfigItemCol[0];

						if(dsConfigItem != null)
						{
							Config.AccountId = (string) dsConfigItem["Account ID"];
							Config.SystemSendUserId = (string) dsConfigItem["User ID"];
							Config.SystemSendPassword = (string) dsConfigItem["Password"];

							Config.Email = (string) dsConfigItem["DocuSign Login"];
							Config.EmailSubject = (string)dsConfigItem["EMail Subject"];
							Config.EmailBody = (string)dsConfigItem["EMail Body"];
						    Config.DSEnvironment = StaticUtils.GetDSEnvironment((string) dsConfigItem["Environment"]);

						    // Only the text "false", compared case-insensitively, turns the check
						    // off. A null, empty or any other value enables it: "FALSE" gives
						    // false, while "no" gives true.
						    Config.PerformEnvelopeCheck = !(string.Compare((string) dsConfigItem["Envelope Check Enabled"], "false", true) == 0 );
                            Config.ProxyUrl = (string)dsConfigItem["Proxy Url"];
                            Config.ProxyUser = (string)dsConfigItem["Proxy User"];
                            // The proxy password is stored encrypted in the list and decrypted
                            // here through StaticUtils.Decrypt; the plain value lives only in
                            // Config.ProxyPassword.
                            Config.ProxyPassword = StaticUtils.Decrypt((string)dsConfigItem["Proxy Password"]);
                            Config.IncludeCoC = !(string.Compare((string) dsConfigItem["Certificate of Completion"], "false", true) == 0);
                            try
                            {
                                // Convert.ToInt32 returns 0 for a null string, so an empty column
                                // gives a threshold of 0 rather than the default. Only unparsable
                                // text, such as "ten", reaches the catch block and the default
                                // value.
                                Config.EnvelopeWarningThreshold = Convert.ToInt32( (string)dsConfigItem["Envelope Warning Threshold"]);
                            }
                            catch ( Exception e )
                            {
                                const int defaultEnvelopeWarningThreshold = DSConfig.DEFAULT_ENVELOPE_THRESHOLD;
                                StaticUtils.LogMessage("error", "GetDSConfig:  Error getting warning threshold: " + e.Message + 
                                                                "  Value specified: " +  ((string)dsConfigItem["Envelope Warning Threshold"]) +
                                                                ".  Using default value: " + defaultEnvelopeWarningThreshold);
                                Config.EnvelopeWarningThreshold = defaultEnvelopeWarningThreshold;
                            }
                            StaticUtils.LogMessage("info", "GetDSConfig:  Exit, return: true");
						}
					}
				}
			}

            StaticUtils.LogMessage("info", "GetDSConfig:  Exit, return: false");

			return;
		}

		/// <summary>
		/// Derives a list's folder URL from its default view URL. Returns null for a null list.
		/// Libraries and ordinary lists are trimmed differently because their view pages sit at
		/// different depths.
		/// </summary>
		public string GetServerRelativeURL(SPList list)
		{
            StaticUtils.LogMessage("info", "GetServerRelativeURL: Enter" );

		    if (list == null)
            {
                return null;
            }
            
            String listURL = list.DefaultViewUrl;
            if (list is SPDocumentLibrary)
            {
                // For a library the URL is cut just after "Forms/". For example,
                // "/Docs/Forms/AllItems.aspx" finds "Forms" at 6 and keeps 12 characters,
                // "/Docs/Forms/", and the trailing slash is then removed, leaving "/Docs/Forms".
                int indexOfForms = listURL.IndexOf("Forms") + 6;
                listURL = listURL.Remove(indexOfForms);
                if (listURL.EndsWith("/"))
                {
                    listURL = listURL.Remove(listURL.LastIndexOf("/"));
                }
            }
            else
            {
                // For other lists the view page name is dropped, so "/Lists/Tasks/AllItems.aspx"
                // becomes "/Lists/Tasks".
                int indexOfEndOfPage = listURL.LastIndexOf("/");
                listURL = listURL.Remove(indexOfEndOfPage);               
            }
            StaticUtils.LogMessage("info", "GetServerRelativeURL: Exit, listURL = " + listURL);  
			
            return listURL;
		}

		/// <summary>
		/// Returns true only when the first configuration item has a non-empty password and an
		/// account ID and user ID that both parse as GUIDs. A missing list or item gives false
		/// without any message.
		/// </summary>
		public bool CheckForAccountCredentials()
		{
			SPList dsConfigList = Web.Lists.TryGetList("DocuSign Account Configuration");
			if(dsConfigList != null)
			{
				if(dsConfigList.ItemCount > 0)
				{
					SPListItemCollection dsConfigItemCol = dsConfigList.GetItems();

					if((dsConfigItemCol != null) && (dsConfigItemCol.Count > 0))
					{
						SPListItem dsConfigItem = dsConfigItemCol[0];

						if(dsConfigItem != null)
						{
							try
							{
								string password = (string) dsConfigItem["Password"];
								string userId = (string) dsConfigItem["User ID"];
								string accountId = (string) dsConfigItem["Account ID"];

								if(!string.IsNullOrEmpty(accountId) && !string.IsNullOrEmpty(userId) && !string.IsNullOrEmpty(password))
								{
									// The Guid constructors serve only as format checks. A
									// malformed ID throws FormatException, which the catch shows
									// through DisplayErrorMessage before the method returns false.
									new Guid(accountId);
									new Guid(userId);

								    return true;
							    }
							}
							catch(Exception e)
							{
								DisplayErrorMessage(Web, "CheckForAccountCredentials", "Error Getting Account Information", "There was an error getting the DocuSign account information.  Error: " + e.Message);
							}
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Scans every item of the user list, not a query, for one whose SharePoint user ID equals
		/// the current user's. It returns true at the first match that has an email and a
		/// GUID-shaped DocuSign user ID.
		/// </summary>
		public bool CheckForUserCredentials()
		{
			SPList dsUserList = Web.Lists.TryGetList("DocuSign User");
			if(dsUserList != null)
			{
				if(dsUserList.ItemCount > 0)
				{
					SPListItemCollection dsUserItemCollection = dsUserList.GetItems();

					if((dsUserItemCollection != null) && (dsUserItemCollection.Count > 0))
					{
						foreach(SPListItem dsUserItem in dsUserItemCollection)
						{
							try
							{
								// The int cast throws on an item whose ID column is empty. That
								// item is logged and skipped, and the scan continues with the next
								// one.
								int userId = (int) dsUserItem["SharePoint User ID"];

								if(Web.CurrentUser.ID == userId)
								{
									string email    = (string) dsUserItem["Email"];
									string dsUserId = (string) dsUserItem["DocuSign User ID"];

									if(!string.IsNullOrEmpty(dsUserId) && !string.IsNullOrEmpty(email))
									{
										new Guid(dsUserId);

									    return true;
								    }
								}    
							}
							catch(Exception e)
							{
							    StaticUtils.LogMessage("info", "CheckForUserCredentials:  Error converting DocuSign user id to GUID.  Error: " + e.Message);
							}
						}
					}
				}
			}

			return false;
		}

        /// <summary>
        /// Creates a DocuSign user for the current SharePoint user over the REST API and records
        /// the new ID on the user's list entry. newUser is filled in place from the profile, so the
        /// caller sees the names and email that were used.
        /// </summary>
        public bool CreateUserAutomatically(ref DocuSignClient.NewUser newUser)
        {
            // RestLogin also stores the matching billing plan's ID on the RestSettings singleton.
            // If no plan matches, the whole creation stops here before any profile lookup.
            Account account = RestLogin();
            if (account == null)
            {
                return false;
            }

            DocuSignClient.AddUsers addUsers = new DocuSignClient.AddUsers();
            List<DocuSignClient.NewUser> newUsers = new List<DocuSignClient.NewUser>();

            if (!SetNewUserProperties(newUser))
            {
                return false;
            }
            if (string.IsNullOrEmpty(newUser.userName) || string.IsNullOrEmpty(newUser.email))
            {
                return false;
            }
            // The password is a random GUID string. Connect is enabled and activation mail on
            // invalid login is off, and the three settings grant API sending, envelope sending and
            // send-on-behalf rights.
            newUser.sendActivationOnInvalidLogin = false.ToString();
            newUser.enableConnectForUser = true.ToString();
            Guid guid = Guid.NewGuid();
            newUser.password = guid.ToString();
            List<DocuSignClient.UserSetting> userSettings = new List<DocuSignClient.UserSetting>();
            userSettings.Add(new DocuSignClient.UserSetting("canSendAPIRequests", "true"));
            userSettings.Add(new DocuSignClient.UserSetting("canSendEnvelope", "true"));
            userSettings.Add(new DocuSignClient.UserSetting("AllowSendOnBehalfOf", "true"));
            newUser.userSettings = userSettings.ToArray();

            newUsers.Add(newUser);

            addUsers.newUsers = newUsers.ToArray();

            CreatedUsers results = null;
            try
            {
                results = account.AddUser(addUsers);
                if (results.NewUsers.Length == 1)
                {
                    // An existing user with the same identity counts as success. The returned
                    // UserId is still written to the SharePoint user record, so repeated calls are
                    // harmless.
                    if ((results.NewUsers[0].ErrorDetails == null) || results.NewUsers[0].ErrorDetails.ErrorCode.Equals("USER_ALREADY_EXISTS_IN_ACCOUNT"))
                    {
                        SetUserIdOnUserRecord(results.NewUsers[0].UserId, newUser.firstName, newUser.lastName, newUser.email);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                StaticUtils.LogMessage("info", "OrganicUserCreate:  Error creating DocuSign user.  Error: " + e.Message);
                return false;
            }
            return true;
        }

		/// <summary>
		/// Builds Proxy only when a proxy URL is configured. Explicit credentials replace the
		/// default ones only when both user and password are present; otherwise the WebProxy keeps
		/// its default credential behaviour.
		/// </summary>
		private void SetProxy()
		{
			if ( !string.IsNullOrEmpty( this.Config.ProxyUrl ) )
			{
				// The second argument makes the proxy bypass local addresses.
				this.Proxy = new System.Net.WebProxy(this.Config.ProxyUrl, true);
				if ( !string.IsNullOrEmpty( this.Config.ProxyUser ) && !string.IsNullOrEmpty( this.Config.ProxyPassword ) )
				{
					System.Net.NetworkCredential proxyCredentials = 
						new System.Net.NetworkCredential(Config.ProxyUser, Config.ProxyPassword);
					this.Proxy.UseDefaultCredentials = false;
					this.Proxy.Credentials = proxyCredentials;
				}
			}
		}

        /// <summary>
        /// Fills first name, last name, email and display name for a new user, first from the User
        /// Profile service and then from SharePoint's own user data. It returns true only when
        /// display, first and last names all end up non-empty.
        /// </summary>
        private bool SetNewUserProperties( DocuSignClient.NewUser newUser )
        {
            try
            {
                // Runs with elevated privileges so the profile store can be read. The delegate
                // uses the Site and Web.CurrentUser captured from the caller, so it still looks up
                // the requesting user's profile by that user's raw SID.
                SPSecurity.CodeToRunElevated getUserInfo = delegate
                         {
                             SPServiceContext context = SPServiceContext.GetContext(Site);
                             UserProfileManager profileManager = new UserProfileManager(context);

                             UserProfile profile = null;
                             try
                             {
                                 // A user with no profile is not an error. The profile stays null,
                                 // and the fallbacks after the elevated block fill in whatever
                                 // fields are still empty.
                                 profile = profileManager.GetUserProfile(Web.CurrentUser.RawSid);
                             }
                             catch (UserNotFoundException)
                             {
                             }
                             if (profile != null)
                             {
                                 if (profile["FirstName"] != null)
                                 {
                                     newUser.firstName = profile["FirstName"].Value.ToString();
                                 }
                                 if (profile["LastName"] != null)
                                 {
                                     newUser.lastName = profile["LastName"].Value.ToString();
                                 }
                                 if (profile["WorkEmail"] != null)
                                 {
                                     newUser.email = profile["WorkEmail"].Value.ToString();
                                 }
                             }
                             // The display name becomes "First Last" only when the caller gave
                             // none and the profile supplied both parts.
                             if ((string.IsNullOrEmpty(newUser.userName)) && (!string.IsNullOrEmpty(newUser.firstName)) && (!string.IsNullOrEmpty(newUser.lastName)))
                             {
                                 newUser.userName = String.Format("{0} {1}", newUser.firstName, newUser.lastName);
                             }
                         };

                SPSecurity.RunWithElevatedPrivileges(getUserInfo);

                // Without a display name, the names are parsed from the SharePoint login name
                // instead. Likewise, a missing email falls back to the SharePoint user's email.
                if (string.IsNullOrEmpty(newUser.userName))
                {
                    ParseUserForNames(newUser);
                }

                if (string.IsNullOrEmpty(newUser.email))
                {
                    newUser.email = Web.CurrentUser.Email;
                }
            }
            catch (Exception e)
            {
                StaticUtils.LogMessage("Info", "SetNewUserProperties: " + e.Message);
                return false;
            }

            // Email is not required here; CreateUserAutomatically checks it separately after this
            // returns.
            if (!string.IsNullOrEmpty(newUser.userName) && !string.IsNullOrEmpty(newUser.firstName) && !string.IsNullOrEmpty(newUser.lastName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Splits the SharePoint user name on backslashes and spaces. For "First Middle Last": the
        /// display name is the whole name, first name "First", last name "Middle Last". With a
        /// backslash and exactly two parts, the display name is the two parts joined by a space.
        /// </summary>
        private void ParseUserForNames(DocuSignClient.NewUser newUser)
        {
            bool fDomainIsPresent = false;
            if (Web.CurrentUser.Name.Contains('\\'))
            {
                fDomainIsPresent = true;
            }
            var sep = new[] { '\\', ' ' };
            var values = Web.CurrentUser.Name.Split(sep);
            if (values.Length == 2 && fDomainIsPresent != false)
            {
                newUser.userName = string.Format("{0} {1}", values[0], values[1]);
            }
            else
            {
                newUser.userName = Web.CurrentUser.Name;
            }

            // A name with no separator gives one part, so first and last names stay as they were
            // and SetNewUserProperties may then report failure.
            if (values.Length > 1) //This means there is atleast one space in username. we can assume that the first one is a first name, all the rest to be last name
            {
                newUser.firstName = values[0];
                StringBuilder sb = new StringBuilder();
                for (int i = 1; i < values.Length; i++)
                {
                    sb.AppendFormat("{0} ", values[i]);
                }
                newUser.lastName = sb.ToString().Trim();
            }
        }

        /// <summary>
        /// Returns an Account only after both login and billing-plan lookup succeed; either failure
        /// gives null, which CreateUserAutomatically treats as "cannot create".
        /// </summary>
        private Account RestLogin()
        {
           Account account = CreateAccountObject();
            
            if(!Login(account))
            {
                return null;
            }

            if(!GetBillingPlan(account))
            {
                return null;
            }

            return account;
        }

        /// <summary>
        /// Also writes the distributor and integrator values and the service URL onto
        /// RestSettings.Instance. That singleton is shared across the process, so these assignments
        /// affect every REST call made afterwards, not just this account.
        /// </summary>
        private Account CreateAccountObject()
        {
            Account account = new Account();
            account.Email = Config.Email;
            account.ApiPassword = Config.SystemSendPassword;
            account.Proxy = Proxy;

            DocuSignClient.RestSettings.Instance.DistributorPassword = "<distributor-password>";
            DocuSignClient.RestSettings.Instance.IntegratorKey = "<integrator-key>";
            DocuSignClient.RestSettings.Instance.DistributorCode = "<distributor-code>";

            SetRestUrl();

            return account;
        }

        /// <summary>
        /// Points the REST client at the configured environment, or the default one when NotSet, by
        /// appending "/restapi/v2" to the environment's base URL. DSApiAccess is used only to look
        /// up that URL and is disposed straight away.
        /// </summary>
        private void SetRestUrl()
        {
            using (DSApiAccess Api = new DSApiAccess())
            {
                Api.Proxy = Proxy;

                if (Config.DSEnvironment != DSApiAccess.DocuSignEnv.NotSet)
                {
                    Api.DSEnvironment = Config.DSEnvironment;
                }
                else
                {
                    Api.DSEnvironment = DSApiAccess.DefaultEnvironment;
                }

                string envUrl = Api.GetDSEnvironmentUrl();
                DocuSignClient.RestSettings.Instance.WebServiceUrl = string.Format("{0}/restapi/v2",envUrl);
            }
        }

        /// <summary>
        /// Any exception from the login call is treated the same as a refused login, so callers see
        /// only false.
        /// </summary>
        private bool Login(Account acct)
        {
            bool ret = false;

            try
            {
                ret = acct.Login();
            }
            catch (Exception)
            {
            }

            return ret;
        }

        /// <summary>
        /// Fetches the account's billing plans and looks for the one whose name exactly equals the
        /// literal below. A failed request or no matching plan gives false.
        /// </summary>
        private bool GetBillingPlan(Account acct)
        {
            Plans plans = null;
            try
            {
                plans = acct.BillingPlans();
            }
            catch (Exception)
            {
                return false;
            }

            if(plans.BillingPlans.Length > 0)
            {
                String name = "DocSign for CRM";
                foreach(BillingPlan plan in plans.BillingPlans)
                {
                    if ( plan.PlanName.Equals(name) )
                    {
                        // PlanId is stored on the process-wide RestSettings singleton, where the
                        // later AddUser request picks it up.
                        DocuSignClient.RestSettings.Instance.PlanId = plan.PlanId;
                        return true;                        
                    }
                }
            }
            return false;
        }

		/// <summary>
		/// Links the current SharePoint user to a DocuSign member of the configured account. If the
		/// user's own login authenticates, that member's ID is used; otherwise the system sender
		/// creates a new member with the supplied login and password. Either way the ID is saved on
		/// the user record and the flow continues.
		/// </summary>
		public bool AddMember()
		{
		    StaticUtils.LogMessage("info", "AddMember():  Enter");
			bool ret = false;

			DSSendingUserInfo dsSendingUser = this.GetDSSendingUserInfo();
			if(dsSendingUser == null)
			{
				DisplayErrorMessage(Web, "AddMember", "Missing Data", "The first and last names must be specified when adding a member to the account.");
				return ret;
			}

			string attributes = dsSendingUser.Attributes;
			if(string.IsNullOrEmpty(attributes))
			{
				DisplayErrorMessage(Web, "AddMember", "Missing Data", "The login and password information must be specified when adding a member to the account.");
				return ret;
			}

			// The names come from the Attributes text that GetDSSendingUserInfo rebuilt with
			// URL-encoded values, so each value is decoded again here.
			NameValueCollection qscoll = StaticUtils.SplitString(attributes);
			string firstName = HttpUtility.UrlDecode(qscoll["firstName"]);
			if(string.IsNullOrEmpty(firstName))
			{
				DisplayErrorMessage(Web, "AddMember", "Missing Data", "The first name must be specified when adding a member to the account.");
				return ret;
			}

			string lastName = HttpUtility.UrlDecode(qscoll["lastName"]);
			if(string.IsNullOrEmpty(lastName))
			{
				DisplayErrorMessage(Web, "AddMember", "Missing Data", "The last name must be specified when adding a member to the account.");
				return ret;
			}

			if(string.IsNullOrEmpty(dsSendingUser.Email) || string.IsNullOrEmpty(dsSendingUser.Password))
			{
				DisplayErrorMessage(Web, "AddMember", "Invalid Login Credentials", "Invalid login or password.\n\nLogin: " + dsSendingUser.Email);
				return ret;
			}

			DSApiAccess dsApiAccess = null;
			try
			{
			    dsApiAccess = new DSApiAccess() {Proxy = Proxy};

			    if (Config.DSEnvironment != DSApiAccess.DocuSignEnv.NotSet)
                {
                    dsApiAccess.DSEnvironment = Config.DSEnvironment;
                }
                else
                {
                    dsApiAccess.DSEnvironment = DSApiAccess.DefaultEnvironment;
                }
				// The user's own email acts as both the sending user and the account identifier
				// for this first authentication against Config.AccountId. That makes SendingUserId
				// equal SystemSendAccountId for the admin flag passed to DisplayExceptionMessage.
				dsApiAccess.SendingUserId       = dsSendingUser.Email;
				dsApiAccess.SystemSendPassword  = dsSendingUser.Password;
				dsApiAccess.SystemSendAccountId = dsSendingUser.Email;
				StaticUtils.LogMessage("info", "AddMember():  userId: " + dsApiAccess.SendingUserId +
													"sendaccountId: " +  dsApiAccess.SystemSendAccountId 
												        + " env: " + dsApiAccess.DSEnvironment.ToString());

				StaticUtils.LogMessage("info", "AddMember():  accountId: " + Config.AccountId);
				StaticUtils.LogMessage("info", "AddMember():  dsApiAccess.SendingUserId: " + dsApiAccess.SendingUserId);
				DSAPI_AcctMgmt.AuthenticateMemberExResponseAuthenticateMemberExResult result = null;
                try
                {
                    result = dsApiAccess.DSAcctMgmtAPIService.AuthenticateMemberEx(Config.AccountId);
                }
                catch ( System.Exception ex )
                {
                    dsApiAccess.Dispose();
                    throw new DocuSignException("Error Authenticating Member", "Docusign reported an error when authenticating the member credentials", ex);
                }

				if(result.Success)
				{
					string settingsMissing = "";
					// Only CanSendEnvelope is checked for an existing member. The trailing comma
					// is trimmed, so "CanSendEnvelope," becomes "CanSendEnvelope" in the message.
					if(!result.MemberSettings.CanSendEnvelope)
                    {
					    settingsMissing += "CanSendEnvelope,";
				    }

				    if (settingsMissing.Length > 0)
                    {
                        if (settingsMissing.EndsWith(","))
                        {
                            settingsMissing = settingsMissing.Substring(0, settingsMissing.Length - 1);
                        }
						dsApiAccess.Dispose();
						throw new DocuSignException("Missing Settings", "The member/user being added to the account does not have the proper settings to allow " +
                            "DocuSign envelopes to be sent from SharePoint.\n\n" +
                            "You can create a new DocuSign user or contact your DocuSign administrator to have your settings modified.\n\n" + 
                            "Settings to be enabled are: " + settingsMissing, null);
					}
				}
				else
				{
					StaticUtils.LogMessage("info", "AddMember():  AuthenticateMemberEX error code: " + result.Error.ErrorCode +
												   ", description: " + result.Error.Description);

					// Authentication failed, so the credentials switch to the configured system
					// sender, which has the right to add members to the account.
					dsApiAccess.SendingUserId = Config.SystemSendUserId;
					dsApiAccess.SystemSendPassword = Config.SystemSendPassword;
					dsApiAccess.SystemSendAccountId = Config.AccountId;

					DSAPI_AcctMgmt.Member newMember = new DSAPI_AcctMgmt.Member();
					newMember.MemberLastName  = lastName;
					newMember.MemberFirstName = firstName;
					newMember.MemberEmailAddress = dsSendingUser.Email;
					newMember.MemberPassword = dsSendingUser.Password;
					newMember.MemberUserName = firstName + " " + lastName;
					// Each value-type setting is paired with its Specified flag; with the XML
					// serializer the value is only sent when that flag is true.
					newMember.ReturnEncryptedPassword = true;
					newMember.ReturnEncryptedPasswordSpecified = true;

					StaticUtils.LogMessage("info", "AddMember(): member last name: " + newMember.MemberLastName + ", first name: " + newMember.MemberFirstName + ", email: " + newMember.MemberEmailAddress);

					newMember.MemberSettings = new DSAPI_AcctMgmt.MemberSettings();
					newMember.MemberSettings.AllowSendOnBehalfOf = true;
					newMember.MemberSettings.AllowSendOnBehalfOfSpecified = true;
					newMember.MemberSettings.CanSendEnvelope = true;
					newMember.MemberSettings.CanSendEnvelopeSpecified = true;

					DSAPI_AcctMgmt.Member[] members = new DSAPI_AcctMgmt.Member[1] { newMember };

					DSAPI_AcctMgmt.AddMembersToAccountResponseAddMembersToAccountResult addMemberRes = null;
					try
					{
						addMemberRes = dsApiAccess.DSAcctMgmtAPIService.AddMembersToAccount(Config.AccountId, members);
					}
					catch ( System.Exception ex )
					{
						dsApiAccess.Dispose();
						throw new DocuSignException("Error Adding Member", "Docusign reported an error when adding the member to the account", ex);
					}

					if ( !addMemberRes.Success )
					{
						dsApiAccess.Dispose();
						throw new DocuSignException("Error Adding Member", "Error adding member to DocuSign account.\n\nError: " + addMemberRes.Error.Description, null, true, addMemberRes.Error );
					}

					if ( addMemberRes.Members.Length != 1 )
					{
						dsApiAccess.Dispose();
						throw new DocuSignException("Error Adding Member", "Error adding member to DocuSign account.\n\nExpected 1 member to be added to the account, actual number added " + addMemberRes.Members.Length, null);
					}

					if ( !addMemberRes.Members[0].Success )
					{
						DSAPI_AcctMgmt.RequestError error = addMemberRes.Members[0].Error;
						dsApiAccess.Dispose();
						throw new DocuSignException("Error Adding Member", "Error adding member to DocuSign account.\n\nError: " + error.Description, null, true, addMemberRes.Members[0].Error);
					}

					// The new member's ID is copied into result, so the shared
					// SetUserIdOnUserRecord call below works for both the existing-member path and
					// the new-member path.
					result.UserId = addMemberRes.Members[0].UserId;
				}

				SetUserIdOnUserRecord(result.UserId, firstName, lastName, dsSendingUser.Email);
                // A "SetCredentials" request only stores credentials, so the progress dialog is
                // not closed or redirected here.
                if (this.UserRequest != "SetCredentials")
                {
                    CompleteOperation();
                }
                ret = true;
			}
			catch(DocuSignException dse)
			{
			    if (dse.InnerException != null)
                {
                    // The final argument tells the message display whether the call was still
                    // using the user's own credentials, that is, whether SendingUserId equals
                    // SystemSendAccountId at the moment of failure.
                    DisplayExceptionMessage(Web, "AddMember", dse.title, dse.Message, dse.InnerException, (dsApiAccess != null && dsApiAccess.SendingUserId == dsApiAccess.SystemSendAccountId));
                }
                else
			    {
			        DisplayErrorMessage(Web, "AddMember", dse.title, dse.Message);
			    }
				
			}
			catch(Exception e)
			{
				DisplayErrorMessage(Web, "AddMember", "Error Adding Member", "Error adding member to DocuSign account.\n\nError: " + e.Message);
			}
			finally
			{
				if(dsApiAccess != null)
				{
					dsApiAccess.Dispose();
				}
			}

			return ret;
		}

		/// <summary>
		/// Entry point for the send and sign actions. It reads the selected list and items from the
		/// query string, opens the web that holds them, and builds the envelope through the private
		/// overload. On success the progress dialog is redirected back to RawUrl with the new
		/// envelope ID.
		/// </summary>
		public bool CreateEnvelope(NameValueCollection queryString, string action)
		{
			string selectedListID = null;
			int   [] selectedDocIds = null;
			int      selectedDocCount = 0;
			bool     fSendForDisplay = false;

			// With no ListId, GetSelections fails and nothing is shown; false simply means no
			// envelope page should be displayed.
			if(!this.GetSelections(queryString, ref selectedListID, ref selectedDocIds, ref selectedDocCount))
			{
				return fSendForDisplay;
			}

			SPWeb spDocWeb = null;
			try
			{
				// The web is found by its GUID when WebID is given, otherwise by the item URL. Any
				// failure to open it is shown through DisplayExceptionMessage, and spDocWeb stays
				// null.
				string strWebID = HttpUtility.UrlDecode(queryString["WebID"]);
				string itemURL = HttpUtility.UrlDecode(queryString["ItemURL"]);

				if(!string.IsNullOrEmpty(strWebID))
				{
					Guid spWebGuid = new Guid(strWebID);
					spDocWeb = this.Site.OpenWeb(spWebGuid);
				}
				else if(!string.IsNullOrEmpty(itemURL))
				{
					spDocWeb = this.Site.OpenWeb(itemURL, false);
				}
				else
				{
					throw new DocuSignException(null, "Neither the Web GUID nor the selected document URL was specified.  Unable to find the selected document.", null);
				} 
			}
			catch(Exception e)
			{
				this.DisplayExceptionMessage(this.Web, "CreateEnvelope", "Error Getting Document Information", "There was an error getting information about the document(s).  Error:  " + e.Message, e, false);
			}

			if(spDocWeb != null)
			{
				// The web is disposed once the envelope is made from its list.
				SPList spDocList = spDocWeb.Lists[new Guid(selectedListID)];

				string envelopeId = "";
				fSendForDisplay = this.CreateEnvelope(spDocList, selectedDocIds, action, out envelopeId);
				spDocWeb.Dispose();
				spDocWeb = null;
				if(fSendForDisplay)
				{
					if(!string.IsNullOrEmpty(envelopeId))
					{
						// The redirect happens only when an envelope ID came back. When the
						// private overload stopped early for the envelope-count warning, it
						// returned false, so the settings redirect it issued is not overridden.
						this.HideProgressDialog(this.RawUrl + "&envelopeID=" + envelopeId);
					}
				}
			}
			
			return fSendForDisplay;
		}

		/// <summary>
		/// Adds two hidden text custom fields, application name and platform name, to the envelope,
		/// replacing any custom fields already there. The action argument does not change the
		/// fields.
		/// </summary>
		public void AddCustomFields(DSAPI_WebService.Envelope envelope, string action)
		{
			if(envelope == null)
			{
				throw new DocuSignException("Error Getting Signing Token", "Envelope object was not specified when specifying custom fields.", null);
			}

			envelope.CustomFields = new DSAPI_WebService.CustomField[2];
			// AppName
			DSAPI_WebService.CustomField cfAppName = new DSAPI_WebService.CustomField();
			cfAppName.Name = "AppName";
			cfAppName.Show = "false";
			cfAppName.Required = "false";
			cfAppName.CustomFieldType = DSAPI_WebService.CustomFieldType.Text;
			cfAppName.Value = "DocuSignForSharePoint";
			envelope.CustomFields.SetValue(cfAppName, 0);

			// PlatformName
			DSAPI_WebService.CustomField cfPlatformName = new DSAPI_WebService.CustomField();
			cfPlatformName.Name = "PlatformName";
			cfPlatformName.Show = "false";
			cfPlatformName.Required = "false";
			cfPlatformName.Value = "SharePoint";
			cfPlatformName.CustomFieldType = DSAPI_WebService.CustomFieldType.Text;
			envelope.CustomFields.SetValue(cfPlatformName, 1);
		}

		/// <summary>
		/// Returns true for web or site administrators, or when any role on the web, or else on the
		/// list named by WebID and ListID, carries full, add, edit or approve rights. Any exception
		/// is logged and gives false.
		/// </summary>
		public bool CanUserAddItems()
		{
			try
			{
				if(Web.UserIsWebAdmin || Web.UserIsSiteAdmin)
				{
					return true;
				}

				SPRoleDefinitionBindingCollection rdbc = Web.AllRolesForCurrentUser;
				foreach(SPRoleDefinition rd in rdbc)
				{
					// BasePermissions.ToString() lists the flag names separated by commas, so a
					// substring test finds a right inside it. For example, "ViewListItems,
					// AddListItems" contains "AddListItems".
					string roleBase = rd.BasePermissions.ToString();
					if(roleBase.Contains(SPBasePermissions.FullMask.ToString()) ||
						roleBase.Contains(SPBasePermissions.AddListItems.ToString()) ||
						roleBase.Contains(SPBasePermissions.EditListItems.ToString()) ||
						roleBase.Contains(SPBasePermissions.ApproveItems.ToString()))
					{
						return true;
					}
				}

				if(string.IsNullOrEmpty(this.ListID))
				{
					return false;
				}

				if(string.IsNullOrEmpty(this.WebID))
				{
					return false;
				}

				Guid webGuid = new Guid(this.WebID);

				// The list web is opened from SPContext.Current.Site rather than the stored Site,
				// so this step needs a live SharePoint request context; the using block disposes
				// the web.
				using(SPWeb spWeb = SPContext.Current.Site.OpenWeb(webGuid))
				{
					SPList curList = spWeb.Lists[new Guid(this.ListID)];
					SPRoleDefinitionBindingCollection listRdbc = curList.AllRolesForCurrentUser;
					foreach(SPRoleDefinition rd in listRdbc)
					{
						string roleBase = rd.BasePermissions.ToString();
						if(roleBase.Contains(SPBasePermissions.FullMask.ToString()) ||
							roleBase.Contains(SPBasePermissions.AddListItems.ToString()) ||
							roleBase.Contains(SPBasePermissions.EditListItems.ToString()) ||
							roleBase.Contains(SPBasePermissions.ApproveItems.ToString()))
						{
							return true;
						}
					}
					
					return false;
				}
			}
			catch(Exception e)
			{
			    StaticUtils.LogMessage("error", "CanUserUploadFile(), exception: " + e.Message);
			    return false;
			}
		}

		/// <summary>
		/// Refreshes stored envelope statuses from DocuSign. It picks the selected status items, or
		/// every item when none are named, skips those already in a final state, and requests all
		/// changes since the oldest last check. Each page of results goes to
		/// ProcessEnvelopeStatusChanges.
		/// </summary>
		public void UpdateEnvelopeStatus(NameValueCollection queryString)
		{
		    StaticUtils.LogMessage("info", "UpdateEnvelopeStatus:  Enter.");
			DSApiAccess dsApiAccess = null;

			try
			{
				if(this.Web == null)
				{
					throw new DocuSignException("Unable to Update Status", "Unable to get the Envelope Status list information.", null);
				}

				SPList dsEnvelopeStatusList = this.Web.Lists.TryGetList("DocuSign Envelope Status");
				if(dsEnvelopeStatusList == null)
				{
					throw new DocuSignException("Unable to Update Status", "Unable to get the Envelope Status list information.  Please ensure the DocuSign Envelope Status list is properly defined.", null);
				}

				string selectedListID = null;
				int[] selectedDocIds = null;
				int used = 0;

				if(!GetSelections(queryString, ref selectedListID, ref selectedDocIds, ref used))
				{
					throw new DocuSignException("Unable to Update Status", "Unable to get the Envelope Status list information.  Please ensure the DocuSign Envelope Status list is properly defined.", null);
				}

				// With no ItemId in the query string, every item of the status list is selected
				// and used counts them.
				if(selectedDocIds == null)
				{
					if(dsEnvelopeStatusList != null)
					{
						if(dsEnvelopeStatusList.ItemCount > 0)
						{
							selectedDocIds = new int[dsEnvelopeStatusList.ItemCount];
							SPListItemCollection dsEnvelopeStatusItemCol = dsEnvelopeStatusList.GetItems();
							foreach(SPListItem dsEnvelopeItem in dsEnvelopeStatusItemCol)
							{
								selectedDocIds.SetValue(dsEnvelopeItem.ID, used++);
							}
						}
					}
				}

				if(selectedDocIds == null || used == 0)
				{
					throw new DocuSignException("No Status Objects To Update", "There are no status objects to update.", null);
				}

				if(this.Config == null)
				{
					throw new DocuSignException("Unable to Update Status", "Unable to get DocuSign account configuration or user information.  Please ensure your DocuSign account and user information are configured correctly.", null);
				}

				// Update the envelopes statuses that have changed since the earliest previous update
				DSAPI_WebService.EnvelopeStatusFilter envelopeFilter = new DSAPI_WebService.EnvelopeStatusFilter();
				envelopeFilter.AccountId = this.Config.AccountId;
				envelopeFilter.EnvelopeIds = new string[used];
				// MaxValue is a sentinel: any real last-check time is earlier and replaces it, so
				// the filter starts from the oldest check among the items still open.
				System.DateTime earliestLastStatusCheck = DateTime.MaxValue;

				int validEnvelopeIdCount = 0;
				SPListItemCollection dsEnvelopeStatusItems = dsEnvelopeStatusList.GetItems();
				if(dsEnvelopeStatusItems != null)
				{
					for(int i = 0; i < used; i++)
					{
						int id = selectedDocIds[i];							// look up with selected doc id
						SPListItem curEnvelopeItem = dsEnvelopeStatusItems.GetItemById(id);
						if(curEnvelopeItem != null)
						{
							string status = (string) curEnvelopeItem["Status"];
							// Completed, Deleted, TimedOut and Voided items, compared
							// case-insensitively, are final and are neither queried nor counted.
							if(string.Compare(status, "Completed", true) != 0 &&
							   string.Compare(status, "Deleted", true) != 0 &&
							   string.Compare(status, "TimedOut", true) != 0 &&
							   string.Compare(status, "Voided", true) != 0)
							{
								if(curEnvelopeItem["Last Status Check"] != null)
								{
									System.DateTime curCheckTime = (System.DateTime) curEnvelopeItem["Last Status Check"];
									if(curCheckTime < earliestLastStatusCheck)
									{
										earliestLastStatusCheck = curCheckTime;
									}
								}

								string curEnvelopeId = (string)curEnvelopeItem["Envelope ID"];
								if(!string.IsNullOrEmpty(curEnvelopeId))
								{
									try
									{
										new Guid(curEnvelopeId);
										// validEnvelopeIdCount counts only the valid IDs. The array was
										// sized to "used", so any slots left over stay null.
										envelopeFilter.EnvelopeIds[validEnvelopeIdCount++] = curEnvelopeId;
									}
									catch(Exception)
									{
										StaticUtils.LogMessage("error", "UpdateEnvelopeStatus:  Invalid envelope id: " + curEnvelopeId + ".  The envelope will not be updated");
									}
								}
							}
						}
					}
				}

				if(validEnvelopeIdCount == 0)
				{
					StaticUtils.LogMessage("info", "UpdateEnvelopeStatus:  There are no envelope records to update.");
					return;
				}

				// If no open item had a last-check time, the begin value stays at
				// DateTime.MaxValue.
				DSAPI_WebService.EnvelopeStatusFilterBeginDateTime begin = new DSAPI_WebService.EnvelopeStatusFilterBeginDateTime();
				begin.Value = earliestLastStatusCheck;
				envelopeFilter.BeginDateTime = begin;
				dsApiAccess = new DSApiAccess();
				dsApiAccess.Proxy = this.Proxy;
				dsApiAccess.SendingUserId = this.Config.SystemSendUserId;
				dsApiAccess.SystemSendPassword = this.Config.SystemSendPassword;
				// Status queries run as the configured system sender; UpdateEnvelopeItemStatus
				// later switches SendingUserId per envelope before downloading a signed PDF.
				dsApiAccess.SystemSendAccountId = this.Config.SystemSendUserId;
				dsApiAccess.DSEnvironment = this.Config.DSEnvironment;

				DSAPI_WebService.FilteredEnvelopeStatusChanges changes = null;

				// Get the status of each envelope; the results are paginated so we need to loop through for our final results set
				int startScanIndex = 0;
				// Paging: if the service returns 100, 100 and then 50 results, StartAtIndex goes
				// 0, 100, 200, and the loop stops after the 50-result page because it is smaller
				// than 100.
				do 
				{
					envelopeFilter.StartAtIndex = startScanIndex.ToString();

					changes = dsApiAccess.DSAPIService.RequestStatusCodes(envelopeFilter);

					if(changes.ResultSetSize > 0)
					{
						this.ProcessEnvelopeStatusChanges(dsApiAccess, changes, used, selectedDocIds, dsEnvelopeStatusList);

						startScanIndex += changes.ResultSetSize;
					}
				} while(changes != null && changes.ResultSetSize >= 100);
			}
			catch(DocuSignException dse)
			{
			    if (dse.InnerException != null)
				{
					DisplayExceptionMessage(Web, "UpdateEnvelopeStatus", dse.title, dse.Message, dse.InnerException, (dsApiAccess != null && dsApiAccess.SendingUserId == dsApiAccess.SystemSendAccountId));
				}
				else
				{
					DisplayErrorMessage(Web, "UpdateEnvelopeStatus", dse.title, dse.Message);
				}
			}
			catch(Exception e)
			{
				DisplayErrorMessage(Web, "UpdateEnvelopeStatus", "Unable to Update Status", "An error occurred while getting envelope status.\n\nError: " + e.Message);
			}
			finally
			{
				if(dsApiAccess != null)
				{
					dsApiAccess.Dispose();
				}
			}
		    StaticUtils.LogMessage("info", "UpdateEnvelopeStatus:  Exit.");
		}

		/// <summary>
		/// Attaches an existing DocuSign account using the login, password and names held for the
		/// current user. When the account lacks required settings, the dialog goes to the
		/// AskToUpdateSettings step instead of completing.
		/// </summary>
		public bool AttachAccount()
		{
			bool ret = false;

			DSSendingUserInfo dsSendingUser = this.GetDSSendingUserInfo();
			if(dsSendingUser == null || this.Config == null)
			{
				DisplayErrorMessage(Web, "AttachAccount", "Error Attaching Account", "Unable to get DocuSign account configuration or user information.  Please ensure your DocuSign account and user information are configured correctly.");
				return ret;
			}

			string missingSettings = "";
			string url = null;

			// The private overload writes the account configuration and user record before it
			// checks member settings. That is why the cancel path in UpdateAccountSettings has to
			// wipe the configuration again.
			if(!this.AttachAccount(dsSendingUser.Email, dsSendingUser.Password,
				dsSendingUser.FirstName, dsSendingUser.LastName, this.Config.DSEnvironment, ref missingSettings))
			{
				if(missingSettings.Length > 0)
				{
					url = GetURLForNewAction("AskToUpdateSettings");
					// failingAction=AttachAccount tells UpdateAccountSettings which configuration
					// to clear if the user declines the change.
					url = url + "&missingSettings=" + missingSettings + "&failingAction=AttachAccount";
					this.HideProgressDialog(url);
					return false;
				}
				else
				{
					StaticUtils.LogMessage("error", "AttachAccount:  Error attaching account.");
					return ret;
				}
			}

			string userRequest = HttpUtility.UrlDecode(this.QueryString["userRequest"]);
			if(userRequest != "SetCredentials")
			{
				this.CompleteOperation();
			}

			return true;
		}

		/// <summary>
		/// Handles the user's answer to the missing-settings prompt. A decline after attaching or
		/// provisioning clears the stored credentials; "OK" enables the send-on-behalf,
		/// account-wide API and envelope-sending settings for the configured system user.
		/// </summary>
		public void UpdateAccountSettings()
		{
		    StaticUtils.LogMessage("info", "UpdateAccountSettings:  Enter");
			// See what the user said to do
			string userResponse    = HttpUtility.UrlDecode(this.QueryString["userResponse"]);
			string userRequest     = HttpUtility.UrlDecode(QueryString["userRequest"]);
			string failingAction   = HttpUtility.UrlDecode(QueryString["failingAction"]);

			// Any answer other than exactly "OK", including a missing one, is treated as a
			// decline.
			if(userResponse == null || userResponse != "OK")
			{
				if(failingAction == "AttachAccount" || failingAction == "ProvisionAccount")
				{
					// If the user says cancel then remove the account config 
					SPList dsConfigList = this.Web.Lists.TryGetList("DocuSign Account Configuration");
					if(dsConfigList != null)
					{
						SPListItemCollection dsConfigItemCol = dsConfigList.GetItems();

						if((dsConfigItemCol != null) && (dsConfigItemCol.Count > 0))
						{
							SPListItem dsConfigItem = dsConfigItemCol[0];

							if(dsConfigItem != null)
							{
								// Only the credentials, login and email templates are cleared, and
								// the envelope check is reset to "true"; environment, proxy and
								// threshold columns stay as they were.
								dsConfigItem["Account ID"] = null;
								dsConfigItem["User ID"] = null;
								dsConfigItem["Password"] = null;
								dsConfigItem["DocuSign Login"] = null;
								dsConfigItem["EMail Subject"] = null;
								dsConfigItem["EMail Body"] = null;
								dsConfigItem["Envelope Check Enabled"] = "true";
								dsConfigItem.Update();
							}
						}
					}
				}
				
				return;
			}

			DSApiAccess dsApiAccess = null;
			try
			{
				dsApiAccess = new DSApiAccess();
				dsApiAccess.Proxy = this.Proxy;
				if(this.Config.DSEnvironment != DSApiAccess.DocuSignEnv.NotSet)
                {
                    dsApiAccess.DSEnvironment = this.Config.DSEnvironment;
                }
                else
                {
                    dsApiAccess.DSEnvironment = DSApiAccess.DefaultEnvironment;
                }
                dsApiAccess.SendingUserId = this.Config.SystemSendUserId;
				dsApiAccess.SystemSendPassword = this.Config.SystemSendPassword;
				dsApiAccess.SystemSendAccountId = this.Config.AccountId;

				DSAPI_AcctMgmt.AuthenticateMemberExResponseAuthenticateMemberExResult result = null;
                try
                {
                    // Authenticating with an empty account ID as the system sender returns that
                    // member's AccountId and UserId, which the settings update below needs.
                    result = dsApiAccess.DSAcctMgmtAPIService.AuthenticateMemberEx("");
                }
                catch(Exception ex)
                {
                    throw new DocuSignException("Error Authenticating Member", "Docusign reported an error when authenticating the member credentials", ex);
                }
				if(result != null && !result.Success)
				{
					throw new DocuSignException("Error Updating Account Settings", "An error occurred when updating the account settings: " + result.Error.Description, null, true, result.Error);
				}

				DSAPI_AcctMgmt.MemberSettings memberSettings = new DSAPI_AcctMgmt.MemberSettings();
				memberSettings.AllowSendOnBehalfOf = true;
				memberSettings.AllowSendOnBehalfOfSpecified = true;
				memberSettings.APIAccountWideAccess = true;
				memberSettings.APIAccountWideAccessSpecified = true;
				memberSettings.CanSendEnvelope = true;
				memberSettings.CanSendEnvelopeSpecified = true;

				DSAPI_AcctMgmt.UpdateMemberSettingsResponseUpdateMemberSettingsResult memberSettingsRes = null;
                try
                {
                    memberSettingsRes = dsApiAccess.DSAcctMgmtAPIService.UpdateMemberSettings(result.AccountId, result.UserId, memberSettings);
                }
                catch( Exception ex )
                {
                    throw new DocuSignException("Error Updating Member Settings", "Docusign reported an error when updating the member settings.", ex);
                }

				if(memberSettingsRes != null && !memberSettingsRes.Success)
				{
					throw new DocuSignException("Error Updating Account Settings", "An error occurred when updating the account settings: " + memberSettingsRes.Error.Description, null, true, memberSettingsRes.Error);
				}

				if(userRequest != "SetCredentials")
                {
                    this.CompleteOperation();
                }
            }
			catch(DocuSignException dse)
			{
			    if (dse.InnerException != null)
                {
                    DisplayExceptionMessage(Web, "UpdateAccountSettings", dse.title, dse.Message, dse.InnerException, (dsApiAccess != null && dsApiAccess.SendingUserId == dsApiAccess.SystemSendAccountId));
                }
				else
				{
					DisplayErrorMessage(Web, "UpdateAccountSettings", dse.title, dse.Message );
				}
			}
			catch(Exception e)
			{
				DisplayErrorMessage(Web, "UpdateAccountSettings", "Error Updating Account Settings", "Error updating DocuSign account settings.\n\nError: " + e.Message);
			}

			finally
			{
				if(dsApiAccess != null)
				{
					dsApiAccess.Dispose();
				}
			}
		    StaticUtils.LogMessage("info", "UpdateAccountSettings:  Exit");
		}

		/// <summary>
		/// Checks the form values, then creates a new service account using the given login.
		/// </summary>
		public bool ProvisionAccount()
		{
			// Same validation pattern as AddMember, but every failure is reported with the
			// provisioning title, and the names again come from the URL-encoded Attributes text.
			bool ret = false;

			DSSendingUserInfo dsSendingUser = this.GetDSSendingUserInfo();
			if(dsSendingUser == null)
			{
				DisplayErrorMessage(Web, "ProvisionAccount", "Error Provisioning Account", "The first and last names, login and password must be specified when creating a new account.");
				return ret;
			}

			string attributes = dsSendingUser.Attributes;
			if(string.IsNullOrEmpty(attributes))
			{
				DisplayErrorMessage(Web, "ProvisionAccount", "Error Provisioning Account", "The first and last names, login and password must be specified when creating a new account.");
				return ret;
			}

			NameValueCollection qscoll = StaticUtils.SplitString(attributes);
			string firstName = HttpUtility.UrlDecode(qscoll["firstName"]);
			if(string.IsNullOrEmpty(firstName))
			{
				DisplayErrorMessage(Web, "ProvisionAccount", "Error Provisioning Account", "The first name must be specified when creating a new account.");
				return ret;
			}

			string lastName = HttpUtility.UrlDecode(qscoll["lastName"]);
			if(string.IsNullOrEmpty(lastName))
			{
				DisplayErrorMessage(Web, "ProvisionAccount", "Error Provisioning Account", "The last name must be specified when creating a new account.");
				return ret;
			}

			// The company name is optional; the private overload uses the member's "First Last"
			// name when it is empty.
			string companyName = HttpUtility.UrlDecode(qscoll["companyName"]);
			if(!this.ProvisionAccount(dsSendingUser.Email, dsSendingUser.Password,
				firstName, lastName, companyName, this.Config.DSEnvironment))
			{
				StaticUtils.LogMessage("error", "ProvisionAccount:  Error creating/attaching DocuSign account.");
				return ret;
			}

			// Stop progress indicator
			string userRequest = HttpUtility.UrlDecode(this.QueryString["userRequest"]);
			if(userRequest != "SetCredentials")
			{
				this.CompleteOperation();
			}

			return true;
		}

        /// <summary>
        /// Returns the signing or sending URL stored for an envelope and then clears it, so each
        /// stored URL can be used once. A missing list, no match or more than one match gives an
        /// empty string.
        /// </summary>
        public string GetEnvelopeViewUrl(string envelopeId)
        {
            SPList dsEnvelopeStatusList = this.Web.Lists.TryGetList("DocuSign Envelope Status");
            if (dsEnvelopeStatusList == null)
            {
                this.DisplayErrorMessage(this.Web, "DisplayEnvelopeTokenPage", "Unable to Process Envelope", "Unable to get the Envelope Status list information.  Please ensure the DocuSign Envelope Status list is properly defined.");
                return string.Empty;
            }

            SPQuery query = new SPQuery();
            // The envelope ID is XML-escaped before it goes into the CAML query, so characters
            // such as '<' or '&' cannot break the query text.
            query.Query = "<Where><Eq><FieldRef Name='EnvelopeId' /><Value Type='Text'>" + System.Security.SecurityElement.Escape(envelopeId) + "</Value></Eq></Where>";
            SPListItemCollection queryItems = dsEnvelopeStatusList.GetItems(query);

            string url = "";
            if(queryItems.Count == 1)
            {
                SPListItem item = queryItems[0];
                url = (string) item["Envelope Token"];

                // Clearing and saving the token makes a second request for the same envelope
                // return an empty string.
                item["Envelope Token"] = "";
                item.Update();
            }

            return url;
        }

		/// <summary>
		/// Builds a URL for the same page with a new action, carrying over the current query
		/// parameters.
		/// </summary>
		public string GetURLForNewAction(string action)
		{
			NameValueCollection newQscoll = new NameValueCollection(this.QueryString);

			// Each key and value is URL-encoded; the separators stay as they are.
			string retUrl = HttpUtility.UrlPathEncode(this.CurrentUrl + this.RequestPath) + "?action=" + HttpUtility.UrlEncode(action);

			foreach(string key in newQscoll)
			{
				if(!string.IsNullOrEmpty(key))
				{
					// Three keys, matched exactly as spelled, are left out: the new action already
					// comes first, and missingSettings and UserResponse belong only to the step
					// being left. For example, "?action=A&ListId=L" with action "B" becomes
					// "?action=B&ListId=L".
					if(key != "missingSettings" && key != "UserResponse" && key != "action")
					{
						retUrl = retUrl + "&" + HttpUtility.UrlEncode(key) + "=" + HttpUtility.UrlEncode(newQscoll[key]);
					}
				}
			}

			return retUrl;
		}

		/// <summary>
		/// Builds the ActionComplete URL that DocuSign returns to, keeping onFinishURL,
		/// userRequest, ItemId and ListId when present.
		/// </summary>
		public string GetURLForActionComplete()
		{
			string curUrl = this.CurrentUrl + this.RequestPath + "?action=ActionComplete";

			string onFinishUrl = HttpUtility.UrlDecode(this.QueryString["onFinishURL"]);
			if(!string.IsNullOrEmpty(onFinishUrl))
			{
				// onFinishUrl is itself a URL, so it is re-encoded to stay a single parameter; the
				// other three values are appended as decoded text.
				curUrl = curUrl + "&onFinishUrl=" + HttpUtility.UrlEncode(onFinishUrl);
			}

			string userRequest = HttpUtility.UrlDecode(this.QueryString["userRequest"]);
			if(!string.IsNullOrEmpty(userRequest))
			{
				curUrl = curUrl + "&userRequest=" + userRequest;
			}

			string itemId = HttpUtility.UrlDecode(this.QueryString["ItemId"]);
			if(!string.IsNullOrEmpty(itemId))
			{
				curUrl = curUrl + "&ItemId=" + itemId;
			}

			string listId = HttpUtility.UrlDecode(this.QueryString["ListId"]);
			if(!string.IsNullOrEmpty(listId))
			{
				curUrl = curUrl + "&ListId=" + listId;
			}

			return curUrl;
		}

		/// <summary>
		/// Adds a blank user record for the current SharePoint user: empty DocuSign ID and names,
		/// with the SharePoint email. It returns true even when the web or list is missing.
		/// </summary>
		private bool CreateDocuSignUser()
		{
		    StaticUtils.LogMessage("info", "CreateDocuSignUser: Enter");
			if(Web != null)
			{
				SPList dsUserList = Web.Lists.TryGetList("DocuSign User");

				if(dsUserList != null)
				{
					SPListItem curUserItem = dsUserList.AddItem();

					curUserItem["Title"] = Web.CurrentUser.Name;
					curUserItem["SharePoint User ID"] = Web.CurrentUser.ID;
					curUserItem["DocuSign User ID"] = string.Empty;

					curUserItem["FirstName"] = string.Empty;
					curUserItem["LastName"]  = string.Empty;
					curUserItem["Email"]     = Web.CurrentUser.Email;

					curUserItem.Update();
				}
			}

		    StaticUtils.LogMessage("info", "CreateDocuSignUser: Exit");
			return true;
		}

		/// <summary>
		/// Adds a user record linking the current SharePoint user to the given DocuSign ID, names
		/// and email. SetUserIdOnUserRecord calls it when no record exists yet.
		/// </summary>
		private bool CreateDocuSignUser(string dsUserId, string dsUserFirstName, string dsUserLastName, string email)
		{
		    StaticUtils.LogMessage("info", "CreateDocuSignUser: Enter");
			if(Web != null)
			{
				SPList dsUserList = Web.Lists.TryGetList("DocuSign User");

				if(dsUserList != null)
				{
					SPListItem curUserItem = dsUserList.AddItem();

					curUserItem["Title"] = Web.CurrentUser.Name;
					curUserItem["SharePoint User ID"] = Web.CurrentUser.ID;
					curUserItem["DocuSign User ID"] = dsUserId;

					curUserItem["FirstName"] = dsUserFirstName;
					curUserItem["LastName"]  = dsUserLastName;
					curUserItem["Email"]     = email;

					curUserItem.Update();
					
					StaticUtils.LogMessage("info", "CreateDocuSignUser:  Added user:  first name: " + dsUserFirstName + 
													                  ", last name: " + dsUserLastName +
																      ", email: " + email +
																      ", dsUserId: " + dsUserId);
				}
			}

		    StaticUtils.LogMessage("info", "CreateDocuSignUser: Exit");
			return true;
		}

		/// <summary>
		/// Updates or creates the current user's link record. An existing record gets the new
		/// DocuSign ID and names but keeps its email; only a newly created record receives the
		/// email.
		/// </summary>
		private void SetUserIdOnUserRecord(string dsUserId, string dsUserFirstName, string dsUserLastName, string email)
		{
		    StaticUtils.LogMessage("info", "SetUserIdOnUserRecord: Enter");
			if(Web != null)
			{
				SPList dsUserList = Web.Lists.TryGetList("DocuSign User");

				if(dsUserList != null)
				{
					SPQuery query = new SPQuery();
					// The query filters on the internal field name SPUserId with the current
					// user's numeric ID.
					query.Query = "<Where><Eq><FieldRef Name='SPUserId' /><Value Type='Integer'>" + Web.CurrentUser.ID + "</Value></Eq></Where>";
					SPListItemCollection curUserItemCol = dsUserList.GetItems(query);
					SPListItem curUserItem = null;
					foreach(SPListItem userItem in curUserItemCol)
					{
						int userId = (int) userItem["SharePoint User ID"];
						
						StaticUtils.LogMessage("info", "SetUserIdOnUserRecord: setting DocuSign user id to: " + dsUserId);
                        userItem["DocuSign User ID"] = dsUserId;
						userItem["FirstName"] = dsUserFirstName;
						userItem["LastName"] = dsUserLastName;

						curUserItem = userItem;
						// Only the first matching record is updated.
						break;
					}

					if(curUserItem != null)
					{
						curUserItem.Update();
					}
					else
					{
						this.CreateDocuSignUser(dsUserId, dsUserFirstName, dsUserLastName, email);
					}
				}
			}
		}

		/// <summary>
		/// Writes the account credentials into the single configuration item, creating it when the
		/// list is empty. Credentials and login are always overwritten.
		/// </summary>
		private void CreateAccountConfig(string accountId, string encryptedPassword, string userId, string EMail, string dsEnvironment)
		{
		    StaticUtils.LogMessage("info", "CreateAccountConfig: Enter");
			if(Web != null)
			{
				SPList dsConfigList = Web.Lists.TryGetList("DocuSign Account Configuration");

				if(dsConfigList != null)
				{
					SPListItem curConfigItem = null;
					SPListItemCollection curDSConfigItemCol = dsConfigList.GetItems();
					if(curDSConfigItemCol != null && (curDSConfigItemCol.Count > 0))
					{
						curConfigItem = curDSConfigItemCol[0];
					}
					else
					{
						curConfigItem = dsConfigList.AddItem();
					}

					if(curConfigItem != null)
					{
						curConfigItem["Title"] = "DocuSign Account";
						curConfigItem["Account ID"] = accountId;
						curConfigItem["User ID"] = userId;
						curConfigItem["Password"] = encryptedPassword;
						curConfigItem["DocuSign Login"] = EMail;
						// Subject, body, environment, envelope check and threshold are set only
						// when empty, so values an administrator already edited survive a
						// re-attach. The [FileName], [UserName] and [Email] tokens are later
						// filled in by ReplaceEmailMacros.
						if(curConfigItem["EMail Subject"] == null)
						{
							curConfigItem["EMail Subject"] = "Please DocuSign [FileName]";
						}
						if(curConfigItem["EMail Body"] == null)
						{
							curConfigItem["EMail Body"] = "SENT TO YOU BY: [UserName] [Email] with the DocuSign Electronic Signature Service\nI am sending you this request for your electronic signature, please review and electronically sign by following the link below.\n\nThank You,\n[UserName] [Email]";
						}
						if(curConfigItem["Environment"] == null)
						{
			                curConfigItem["Environment"] = dsEnvironment;
						}
						if(curConfigItem["Envelope Check Enabled"] == null)
						{
			                curConfigItem["Envelope Check Enabled"] = true;
						}
						if(curConfigItem["Envelope Warning Threshold"] == null)
						{
			                curConfigItem["Envelope Warning Threshold"] = DSConfig.DEFAULT_ENVELOPE_THRESHOLD;
						}

						curConfigItem.Update();
					}
				}
			}

		    StaticUtils.LogMessage("info", "CreateAccountConfig:  Exit");
		}

		/// <summary>
		/// Applies one page of status changes. For each change it scans the selected status items
		/// and updates every item whose envelope ID equals the change's ID exactly. The cost is
		/// changes times items, each with a GetItemById lookup.
		/// </summary>
		private void ProcessEnvelopeStatusChanges(DSApiAccess dsApiAccess, DSAPI_WebService.FilteredEnvelopeStatusChanges changes, int numStatusesToUpdate, int[] documentIds, SPList dsEnvelopeStatusList)
		{
			System.DateTime curCheckTime = DateTime.Now;
			// Upload permission is checked once per page, and all items in the page share the same
			// check time.
			bool canUploadFiles = this.CanUserAddItems();

			if(dsApiAccess == null || changes == null || numStatusesToUpdate < 0 || documentIds == null || dsEnvelopeStatusList == null)
			{
				StaticUtils.LogMessage("error", "ProcessEnvelopeStatusChanges:  Invalid argument.");
			}

			// Get the items in the list
			SPListItemCollection dsEnvelopeStatusItemCol = dsEnvelopeStatusList.GetItems();

			if(dsEnvelopeStatusItemCol != null)
			{
				foreach(DSAPI_WebService.EnvelopeStatusChange change in changes.EnvelopeStatusChanges)
				{
					// Note: This loop is ok simply because we will normally have a relatively small number of items here.

					// Loop through all the status changes, find the one that contains the envelope that we want to update, and then update it
					for(int i = 0; i < numStatusesToUpdate; i++)
					{
						int id = documentIds[i];

						// Find the item that we want to update using the ID that was selected
						SPListItem curEnvelopeItem = dsEnvelopeStatusItemCol.GetItemById(id);
						if(curEnvelopeItem != null)
						{
							// Get the envelope id of the selected envelope
							string curEnvelopeId = (string)curEnvelopeItem["Envelope ID"];

							if(curEnvelopeId == change.EnvelopeID)
							{
								this.UpdateEnvelopeItemStatus(curEnvelopeItem, curEnvelopeId, canUploadFiles, curCheckTime, change, dsApiAccess);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Saves the new status and check time first. Then, for a newly completed envelope with no
		/// attachments, when the user can add items, it downloads the signed PDF and links it in
		/// the "Signed Document" column.
		/// </summary>
		private void UpdateEnvelopeItemStatus(SPListItem item, string envelopeId, bool fCanUploadFiles, System.DateTime checkTime, DSAPI_WebService.EnvelopeStatusChange change, DSApiAccess dsApiAccess)
		{
		    StaticUtils.LogMessage("info", "UpdateEnvelopeItemStatus:  Enter");
		    StaticUtils.LogMessage("info", "UpdateEnvelopeItemStatus:  Envelope with ID " + change.EnvelopeID + " has status " + change.Status.ToString());
			item["Status"] = change.Status.ToString();
			item["Last Status Check"] = checkTime;
			item.Update();

			// Already-completed items are filtered out by UpdateEnvelopeStatus on later runs, so
			// the download is attempted when the status first changes to Completed.
			if(fCanUploadFiles && item.Attachments.Count == 0)
			{
				if(string.Compare(change.Status.ToString(), "Completed", true) == 0)
				{
					string dsUserId = null;
					try
					{
						envelopeId = (string) item["Envelope ID"];
						new Guid(envelopeId);
						dsUserId = (string) item["DocuSign User ID"];
						new Guid(dsUserId);
					}
					catch(Exception e)
					{
						StaticUtils.LogMessage("error", "UpdateEnvelopeItemStatus:  Error converting envelope and/or DocuSign user ID to a GUID.  Error: " + e.Message);
						return;
					}

					// The download runs as the envelope's original sender. The change stays on the
					// shared dsApiAccess for the rest of the page.
					dsApiAccess.SendingUserId = dsUserId;

					try
					{
						SPFieldUrlValue spFieldUrlValue = null;
						SaveSignedFile(item, envelopeId, fCanUploadFiles, dsApiAccess, ref spFieldUrlValue);
						if(spFieldUrlValue != null)
						{
							item["Signed Document"] = spFieldUrlValue;
							item.Update();
						}
					}
					catch(Exception e)
					{
						DisplayExceptionMessage(Web, "UpdateEnvelopeItemStatus", "Error Getting Envelope Status", "DocuSign reported an error when getting envelope status", e, dsApiAccess.SendingUserId == dsApiAccess.SystemSendAccountId);
					}
				}
			}
		}

		/// <summary>
		/// Fetches the signed PDF and stores it in a "Signed DocuSign Documents" subfolder next to
		/// the source document. If that fails, it attaches the PDF to the status item instead.
		/// spFieldUrlValue is set only when the folder save succeeds.
		/// </summary>
		private void SaveSignedFile(SPListItem item, string envelopeId, bool fCanUploadFiles, DSApiAccess dsApiAccess, ref SPFieldUrlValue spFieldUrlValue)
		{
		    StaticUtils.LogMessage("info", "SaveSignedFile:  Enter");
			if(item == null || dsApiAccess == null)
			{
				StaticUtils.LogMessage("error", "AttachSignedFile: invalid args.  item and/or dsApiAccess are null.");
				return;
			}

			if(fCanUploadFiles)
			{
				SPWeb spDocWeb = null;
				try
				{
					string fileName		 = (string) item["FileName"];
					string localWebUrl   = (string) item["Web URL"];
					string localDocLibId = (string) item["Document Library"];
					int uploadingUserId  = (int) item["SharePoint User ID"];
					System.DateTime uploadDate = (System.DateTime) item["Created"];

					DSAPI_WebService.DocumentPDFs pdfsEx;

					// With no stored file name, the first document name in the envelope is used;
					// an envelope with no documents ends the method early.
					if(string.IsNullOrEmpty(fileName))
					{
						pdfsEx = dsApiAccess.DSAPIService.RequestDocumentPDFsEx(envelopeId);
						if(pdfsEx.DocumentPDF.Length < 1)
						{
							StaticUtils.LogMessage("error", "UpdateEnvelopeStatus:  Could not get files for envelope: " + envelopeId);
							return;
						}

						fileName = pdfsEx.DocumentPDF[0].Name;
					}

					DSAPI_WebService.EnvelopePDF pdfs = null;
					// Config.IncludeCoC chooses between the combined PDF with the certificate of
					// completion and the plain signed PDF.
					if(this.Config.IncludeCoC)
					{
						pdfs = dsApiAccess.DSAPIService.RequestPDFWithCert(envelopeId, true);
					}
					else
					{
						pdfs = dsApiAccess.DSAPIService.RequestPDF(envelopeId);
					}

					string newName = GetSignedFileName(fileName);

					// Add the file to the document library
					spDocWeb = this.Site.OpenWeb(localWebUrl, false);
					// Unsafe updates are switched on for the file write and switched back off in
					// the finally block before the web is disposed.
					if(spDocWeb != null)
					{
						spDocWeb.AllowUnsafeUpdates = true;
					}

					bool fAttached = false;
					try
					{
						// Create or get the DocuSign subfolder for the signed documents
						SPFolder curFolder = GetDocuSignFolder(spDocWeb, item);
						if(curFolder != null && curFolder.Exists)
						{
							// The name from GetSignedFileName carries a timestamp with
							// microseconds, so repeated saves of the same document get different
							// file names.
							SPFile curAddedFile = curFolder.Files.Add(newName, pdfs.PDFBytes);

							if(curAddedFile.CheckOutType != SPFile.SPCheckOutType.None)
							{
								// A library that requires check-out leaves the new file checked
								// out, so it is checked in with the envelope ID as the comment.
								curAddedFile.CheckIn("DocuSign Document for Envelope ID: " + envelopeId);
							}

							fAttached = true;

							if(spFieldUrlValue == null)
							{
								spFieldUrlValue = new SPFieldUrlValue();
							}
							spFieldUrlValue.Url = curAddedFile.ServerRelativeUrl;
							spFieldUrlValue.Description = "View";
						}
					}
					catch(Exception e)
					{
						StaticUtils.LogMessage("error", "SaveSignedFile:  Error saving the signed file.  Error: " + e.Message);
					}

					// Fallback: any attachment of the same name is removed first (a missing one is
					// ignored), and the PDF is then attached to the status item.
					if(!fAttached)
					{
						SPAttachmentCollection itemAttachCol = item.Attachments;
						try
						{
							itemAttachCol.Delete(newName);
						}
						catch(Exception)
						{
						}
						itemAttachCol.Add(newName, pdfs.PDFBytes);
					}


				}
				catch(Exception e)
				{
					DisplayExceptionMessage(Web, "UdateEnvelopeStatus", "Error Getting Signed Document", "DocuSign reported an error when getting the signed document.", e, dsApiAccess.SendingUserId == dsApiAccess.SystemSendAccountId);
				}
				finally
				{
					if(spDocWeb != null)
					{
						spDocWeb.AllowUnsafeUpdates = false;
						spDocWeb.Dispose();
						spDocWeb = null;
					}
				}
			}

			// Saves the status item, which persists any attachment added above.
			item.Update();
		}

		/// <summary>
		/// Finds or creates the "Signed DocuSign Documents" folder under the folder that held the
		/// original document. It returns null when the inputs are null, the parent cannot be found,
		/// or the folder still does not exist after creation.
		/// </summary>
		private SPFolder GetDocuSignFolder(SPWeb spDocWeb, SPListItem envelopeItem)
		{
			SPList curList = null;
			SPFolder curFolder = null;
			string curFolderName = "Signed DocuSign Documents";

			if(spDocWeb == null || envelopeItem == null)
			{
				return curFolder;
			}

			// Open the original document's list
			string spDocActualDocLibId = (string) envelopeItem["Document Library"];
			string spActualFolder      = (string) envelopeItem["Web URL"];

			try
			{
				SPFolder parentFolder = null;
				curList = spDocWeb.Lists[new Guid(spDocActualDocLibId)];
				if(string.Compare(spActualFolder, curList.RootFolder.ServerRelativeUrl, true) == 0)
				{
					parentFolder = curList.RootFolder;
				}
				else
				{
					// Strip the parent url off of the folder parameter
					if(spActualFolder.StartsWith(curList.RootFolder.ServerRelativeUrl))
					{
						// The root folder prefix and its slash are removed to get a path relative
						// to the list. For example, root "/Docs" and stored folder "/Docs/A/B"
						// leave "A/B" for GetFolder.
						spActualFolder = spActualFolder.Substring(curList.RootFolder.ServerRelativeUrl.Length + 1);
					}

					parentFolder = GetFolder(curList, spActualFolder);
				}
				if(parentFolder != null)
				{
					try
					{
						// The SubFolders indexer throws when the folder is missing; the exception
						// only leads to the creation step below.
						curFolder = parentFolder.SubFolders[curFolderName];
					}
					catch(Exception)
					{
					    StaticUtils.LogMessage("info", "GetDocuSignFolder:  The DocuSign folder did not exist.  Next step is to try creating the folder.");
					}

					if(curFolder == null || !curFolder.Exists)
					{
						SPFolder newSubFolder = parentFolder.SubFolders.Add(curFolderName);
						if(newSubFolder != null)
						{
							newSubFolder.Update();
							curFolder = newSubFolder;
						}
					}

					if(curFolder != null)
					{
						if(!curFolder.Exists)
						{
							curFolder = null;
						}
					}
				}
			}
			catch(Exception e)
			{
				StaticUtils.LogMessage("error", "GetDocuSignFolder:  Error creating the DocuSign folder.  Error: " + e.Message);
			}

			return curFolder;
		}

		/// <summary>
		/// Walks from the list's root folder through each '/'-separated segment. A missing segment
		/// throws inside the loop, and the method returns null.
		/// </summary>
		private SPFolder GetFolder(SPList spList, string folderUrl )
		{
			SPFolder curFolder = null;

			try
			{
				curFolder = spList.RootFolder;

				string[] subs = folderUrl.Split('/');

				if( subs != null )
				{
					foreach(string curSub in subs)
					{
						curFolder = curFolder.SubFolders[curSub];
					}
				}
			}
			catch(Exception e)
			{
				StaticUtils.LogMessage("error", "GetFolder:  Error getting the parent folder for the DocuSign signed folder.  Error: " + e.Message);
				curFolder = null;
			}

			return curFolder;
		}

		/// <summary>
		/// Appends a signed marker and a timestamp to the base name. "Contract.pdf" becomes
		/// "Contract_signed_ " followed by a yyyy.MM.dd_HH.mm.ss.ffffff stamp and ".pdf". The
		/// ".pdf" check is case-sensitive, so "X.PDF" keeps ".PDF" inside the new name.
		/// </summary>
		private string GetSignedFileName(string fileName)
		{
			string name = fileName;
			if(name.EndsWith(".pdf"))
			{
				name = name.Substring(0, name.Length - 4);
			}

			name = name + "_signed_ " + DateTime.Now.ToString("yyyy.MM.dd_HH.mm.ss.ffffff") + ".pdf";

			return name;
		}

		/// <summary>
		/// Requests a recipient signing URL for the current user and writes it to redirectUrl.
		/// Every DocuSign outcome returns to this page's ActionComplete URL, with the envelope ID
		/// and the outcome name in the query string.
		/// </summary>
		private void GetSigningToken(DSApiAccess dsApiAccess, DSSendingUserInfo dsSendingUser, DSAPI_WebService.EnvelopeStatus envelopeStatus, ref string redirectUrl)
		{
			if(dsApiAccess == null || dsSendingUser == null || envelopeStatus == null)
			{
				throw new DocuSignException("Error Getting Signing Token", "Invalid argument when getting DocuSign signing token.", null);
			}

			DSAPI_WebService.RequestRecipientTokenAuthenticationAssertion rtas = new DSAPI_WebService.RequestRecipientTokenAuthenticationAssertion();
			rtas.AssertionID = "1";
			rtas.AuthenticationInstant = System.DateTime.Now;
			rtas.AuthenticationMethod = DSAPI_WebService.RequestRecipientTokenAuthenticationAssertionAuthenticationMethod.Password;
			rtas.SecurityDomain = "SharePoint";

			string retUrl = this.GetURLForActionComplete();
			if(!string.IsNullOrEmpty(retUrl))
			{
                // Each callback ends with "&event=" plus the outcome, for example
                // "...&envelopeId=E&event=OnCancel".
                retUrl = retUrl + "&envelopeId=" + envelopeStatus.EnvelopeID + "&event=";
				DSAPI_WebService.RequestRecipientTokenClientURLs rtcu = new DSAPI_WebService.RequestRecipientTokenClientURLs();
				rtcu.OnAccessCodeFailed	= retUrl + "OnAccessCodeFailed";
				rtcu.OnCancel = retUrl + "OnCancel";
				rtcu.OnDecline = retUrl + "OnDecline";
				rtcu.OnException = retUrl + "OnException";
				rtcu.OnFaxPending = retUrl + "OnFaxPending";
				rtcu.OnIdCheckFailed = retUrl + "OnIdCheckFailed";
				rtcu.OnSessionTimeout = retUrl + "OnSessionTimeout";
				rtcu.OnSigningComplete = retUrl + "OnSigningComplete";
				rtcu.OnTTLExpired = retUrl + "OnTTLExpired";
				rtcu.OnViewingComplete = retUrl + "OnViewingComplete";

				try
				{
				    redirectUrl = dsApiAccess.DSAPIService.RequestRecipientToken(envelopeStatus.EnvelopeID, "", dsSendingUser.GetFullName(), dsSendingUser.Email, rtas, rtcu);
				}
				catch(Exception e)
				{
				    throw new DocuSignException("Error Signing Document", "There was an error loading the document for signing.", e);
				}
			}
		}

		/// <summary>
		/// Closes the progress dialog and chooses where it goes next. A pending userRequest
		/// different from the current action continues with that action; otherwise it goes to
		/// onFinishURL only when that URL is local; otherwise null is passed.
		/// </summary>
		private void CompleteOperation()
		{
			string retUrl = null;

			string action      = HttpUtility.UrlDecode(QueryString["action"]);
		    string userRequest = HttpUtility.UrlDecode(QueryString["userRequest"]);
			string onFinishUrl = HttpUtility.UrlDecode(QueryString["onFinishURL"]);
			
			if(!string.IsNullOrEmpty(userRequest) && action != userRequest)
			{
				retUrl = GetURLForNewAction( userRequest );
			}
			else
			{
				if(!string.IsNullOrEmpty(onFinishUrl) && IsLocalRedirectUrl(onFinishUrl))
				{
					retUrl = onFinishUrl;
				}
			}

			HideProgressDialog(retUrl);
		}

		/// <summary>
		/// Accepts only URLs that stay on this site: relative paths that are not protocol-relative,
		/// or absolute http and https URLs whose host matches the site host ignoring case. Empty
		/// URLs and URLs starting with whitespace or control characters are rejected.
		/// </summary>
		private bool IsLocalRedirectUrl(string url)
		{
			if(string.IsNullOrEmpty(url) || url[0] <= ' ')
			{
				return false;
			}

			Uri uri;
			if(!Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out uri))
			{
				return false;
			}

			if(!uri.IsAbsoluteUri)
			{
				if(url.StartsWith("//") || url.StartsWith("/\\") || url.StartsWith("\\"))
				{
					return false;
				}
				// A relative URL is accepted only if it has no colon or has a slash before the
				// first colon. "sub/page.aspx?t=1:2" passes, while "page.aspx?x=a:b" fails because
				// it has a colon and no slash.
				int colon = url.IndexOf(':');
				int slash = url.IndexOf('/');
				return colon < 0 || (slash >= 0 && slash < colon);
			}

			if(uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
			{
				return false;
			}

			return string.Compare(uri.Host, new Uri(this.Site.Url).Host, true) == 0;
		}

		/// <summary>
		/// Adds the status item that UpdateEnvelopeStatus and GetEnvelopeViewUrl later read. The
		/// item is named after the envelope ID, and the library ID and folder URL are stored so the
		/// signed copy can be filed next to the source.
		/// </summary>
		private bool CreateEnvelopeStatus(DSAPI_WebService.EnvelopeStatus es, SPList documentLibrary, string fileName, string webUrl, string sendingUserId, string envelopeToken)
		{
		    StaticUtils.LogMessage("info", "CreateEnvelopeStatus: Enter");
			if(Web == null)
			{
				return false;
			}

			SPList dsEnvelopeStatusList = Web.Lists.TryGetList("DocuSign Envelope Status");

			if(dsEnvelopeStatusList != null)
			{
				SPListItem dsItem = dsEnvelopeStatusList.AddItem(dsEnvelopeStatusList.RootFolder.Url, SPFileSystemObjectType.File, es.EnvelopeID);

				dsItem["Title"]				     = fileName;
				dsItem["SharePoint User ID"]	 = Web.CurrentUser.ID;
				dsItem["Envelope ID"]			 = es.EnvelopeID;
				dsItem["DocuSign User ID"] 	     = sendingUserId;
				dsItem["Status"]				 = es.Status;
				dsItem["FileName"]               = fileName;
				dsItem["Last Status Check"]      = DateTime.Now;
				dsItem["Document Library"]       = documentLibrary.ID;
				dsItem["Web URL"]				 = webUrl;
				// The redirect URL is stored here, and GetEnvelopeViewUrl hands it out once.
				dsItem["Envelope Token"]         = envelopeToken;

				dsItem.Update();
				
				StaticUtils.LogMessage("info", "CreateEnvelopeStatus:  Added envelope status:  status: " + es.Status +
													               ", envelopeId: " + es.EnvelopeID);
			}
		    StaticUtils.LogMessage("info", "CreateEnvelopeStatus: Exit");
			return true;
		}

		/// <summary>
		/// Builds and submits the envelope. The quota check runs as the system sender; the envelope
		/// is then created as the user's DocuSign ID. "SendWithDocuSign" creates a draft and gets a
		/// sender URL for tagging, while "SignWithDocuSign" adds the user as signer, sends it, and
		/// gets a signing URL.
		/// </summary>
		private bool CreateEnvelope(SPList documentLibrary, int[] documentIds, string action, out string envelopeId)
		{
		    StaticUtils.LogMessage("info", "CreateEnvelope:  Enter");
			bool fSendForDisplay = false;

		    string recipientRedirect = null;
		    envelopeId = "";

            // We need to have a valid option defined first
			if(string.IsNullOrEmpty(action) || (action != "SendWithDocuSign" && action != "SignWithDocuSign"))
			{
				// Any other action value is ignored without a message.
				return fSendForDisplay;
			}

			DSSendingUserInfo dsSendingUser = GetDSSendingUserInfo();
			if(this.Config == null || dsSendingUser == null)
			{
				DisplayErrorMessage(this.Web, "CreateEnvelope", "Error Creating Envelope", "Unable to get DocuSign account configuration or sending user information.  Please ensure your DocuSign account and user information are configured correctly.");
				return fSendForDisplay;
			}

			DSApiAccess dsApiAccess = new DSApiAccess();
			dsApiAccess.Proxy = this.Proxy;
			try
			{
				dsApiAccess.SendingUserId = this.Config.SystemSendUserId;
				dsApiAccess.SystemSendPassword = this.Config.SystemSendPassword;
				dsApiAccess.SystemSendAccountId = this.Config.SystemSendUserId;
				dsApiAccess.DSEnvironment = this.Config.DSEnvironment;

				string envSettings = null;
				bool envelopesAvailable = true;

				// When the check finds no envelopes left, it throws whatever
				// Config.PerformEnvelopeCheck says; that setting only controls whether the
				// low-count warning is shown.
				if(this.PerformEnvelopeCheck)
				{
					envelopesAvailable = true;
					this.CheckRemainingEnvelopeCount(dsApiAccess, Config, out envSettings, out envelopesAvailable);
					if(!envelopesAvailable)
					{
						throw new DocuSignException("Error Creating Envelope", "You have used all of your envelopes for your account.  Please contact sales@esign.example to allocate more envelopes to your account.", null);
					}
				
					if(!this.Config.PerformEnvelopeCheck)
					{
						envSettings = null;
					}

					if(!string.IsNullOrEmpty(envSettings))
					{
						// With a warning pending, the dialog returns to RawUrl with the envelope
						// counts and no envelope is created, so the method returns false.
						this.HideProgressDialog(this.RawUrl + "&envelopeSettings=" + envSettings);
						return fSendForDisplay;
		    		}
				}

				// From here the envelope is created on behalf of the current user's DocuSign ID
				// rather than the system sender.
				dsApiAccess.SendingUserId = dsSendingUser.DSUserId;

				StaticUtils.LogMessage("info", "CreateEnvelope:  Creating Envelope object");
				DSAPI_WebService.Envelope envelope = new DSAPI_WebService.Envelope();

				if(action == "SendWithDocuSign")
				{
					// Neither adding nor removing the current user from the recipient list when sending from SharePoint
				}
				else if(action == "SignWithDocuSign")
				{
					// Always add the current user as a recipient from SharePoint; we will also need to get the recipient token
					this.AddCurrentUserToRecipients(dsSendingUser, envelope);
				}

				// Add the documents to the envelope
				string firstFileName = null;
				string firstWebUrl = null;

				this.AttachDocuments(documentLibrary, documentIds, envelope, ref firstFileName, ref firstWebUrl);

				// The replaced text is written back into Config, so the template tokens are gone
				// for any later envelope built by this same instance.
				this.Config.EmailSubject = this.ReplaceEmailMacros(this.Config.EmailSubject, dsSendingUser, firstFileName);
				this.Config.EmailBody    = this.ReplaceEmailMacros(this.Config.EmailBody, dsSendingUser, firstFileName);


				envelope.Subject = this.Config.EmailSubject;
				envelope.EmailBlurb = this.Config.EmailBody;
				envelope.AccountId = this.Config.AccountId;

				// Specify the custom fields
				this.AddCustomFields(envelope, action);

				DSAPI_WebService.APIService service = dsApiAccess.DSAPIService;

				String retUrl = GetURLForActionComplete();
				StaticUtils.LogMessage("info", "CreateEnvelope:  retURL is: " + retUrl);

				DSAPI_WebService.EnvelopeStatus es = null;
                try
                {
                    if (action == "SendWithDocuSign")
                    {
                        // A send creates the envelope without sending it, so the sender can place
                        // tags on the DocuSign page before sending.
                        es = dsApiAccess.DSAPIService.CreateEnvelope(envelope);
                    }
                    else if (action == "SignWithDocuSign")
                    {
                        es = dsApiAccess.DSAPIService.CreateAndSendEnvelope(envelope);
                    }
                }
                catch ( System.Exception ex )
                {
                    throw new DocuSignException("Error Creating DocuSign Envelope", "DocuSign reported an error when creating the envelope.", ex);
                }
                if (es == null)
                {
                    return false;
                }
                envelopeId = es.EnvelopeID;

                if (action == "SendWithDocuSign")
                {
                    try
                    {
                        // The sender URL returns to the ActionComplete page; an empty token is
                        // only logged, and the status item is still created.
                        recipientRedirect = service.RequestSenderToken(es.EnvelopeID, Config.AccountId, retUrl);
                        if (string.IsNullOrEmpty(recipientRedirect))
                        {
                            StaticUtils.LogMessage("info", "CreateEnvelope:  No sender token");
                        }
                    }
                    catch (System.Exception ex)
                    {
                        throw new DocuSignException("Error Sending Document", "DocuSign reported an error when loading the document for tagging.", ex);
                    }
                }
                else if (action == "SignWithDocuSign")
                {
                    GetSigningToken(dsApiAccess, dsSendingUser, es, ref recipientRedirect);
                }

				// The status item is written only after a URL was obtained. Its SharePoint user ID
				// is the current user, and its DocuSign user ID is the one the envelope was
				// created as.
				this.CreateEnvelopeStatus(es, documentLibrary, firstFileName, firstWebUrl, dsApiAccess.SendingUserId, recipientRedirect);

				fSendForDisplay = true;

				StaticUtils.LogMessage("info", "CreateEnvelope:  Success.  EnvelopeId:" + es.EnvelopeID + ";redirectUrl:" + recipientRedirect + envSettings);
			}
			catch(DocuSignException dse)
			{
				if(dse.InnerException != null)
				{
					DisplayExceptionMessage(Web, "CreateEnvelope", dse.title, dse.Message, dse.InnerException, (dsApiAccess != null && dsApiAccess.SendingUserId == dsApiAccess.SystemSendAccountId));
				}
				else
				{
					DisplayErrorMessage(Web, "CreateEnvelope", dse.title, dse.Message);
				}
			}
			catch(Exception e)
			{
				DisplayErrorMessage(Web, "CreateEnvelope", "Error Creating Envelope", "Error creating envelope.\n\nError: " + e.Message);
			}
			finally
			{
				if(dsApiAccess != null)
				{
					dsApiAccess.Dispose();
				}
			}

			return fSendForDisplay;
		}

		/// <summary>
		/// Authenticates with the given login, stores the returned account and user IDs with the
		/// encrypted password as the site configuration, and then lists required member settings
		/// that are off. It returns true only when none are missing.
		/// </summary>
		private bool AttachAccount(string login, string password, string firstName, 
			string lastName, DSApiAccess.DocuSignEnv dsEnvironment, ref string missingSettings)
		{
		    StaticUtils.LogMessage("info", "AttachAccount: Enter");
			bool ret = false;
			if(string.IsNullOrEmpty(login) || string.IsNullOrEmpty(password) || string.IsNullOrEmpty(firstName) || string.IsNullOrEmpty(lastName))
			{
				DisplayErrorMessage(this.Web, "AttachAccount", "Invalid Credentials", "Login, password and user name must be specified when configuring the DocuSign account.");
				return ret;
			}

			// missingSettings must arrive non-null; the public AttachAccount passes an empty
			// string.
			if(missingSettings == null)
			{
				DisplayErrorMessage(this.Web, "AttachAccount", "Error Configuring Account", "There was an internal error when attaching the DocuSign account.");
				return ret;
			}

			DSApiAccess dsApiAccess = null;
			try
			{
				dsApiAccess = new DSApiAccess();
				dsApiAccess.Proxy = this.Proxy;
				dsApiAccess.SendingUserId = login;
				dsApiAccess.SystemSendPassword = password;
				// The login acts as both user and account identifier; AuthenticateMemberEx with an
				// empty account ID then reveals which account it belongs to.
				dsApiAccess.SystemSendAccountId = login;
				dsApiAccess.DSEnvironment = dsEnvironment;

				StaticUtils.LogMessage("info", "AttachAccount:  accountId: " + dsApiAccess.SystemSendAccountId + 
													                  " env: " + dsApiAccess.DSEnvironment.ToString() );
				DSAPI_AcctMgmt.AuthenticateMemberExResponseAuthenticateMemberExResult result = null;

                try
                {
                    result = dsApiAccess.DSAcctMgmtAPIService.AuthenticateMemberEx("");
                }
                catch ( System.Exception ex )
                {
                    throw new DocuSignException("Error Authenticating Account", "There was an error when authenticating the DocuSign account.", ex);
                }

				if(result == null)
				{
					throw new DocuSignException("Error Authenticating Account", "There was an error when authenticating the DocuSign account.", null);
				}
				if(!result.Success)
				{
					throw new DocuSignException("Error Authenticating Account", "There was an error when authenticating the DocuSign account: " + result.Error.Description, null, true, result.Error);
				}

				DSAPI_AcctMgmt.GetEncryptedPasswordResponseGetEncryptedPasswordResult passwordResult = null;
				try
				{
					passwordResult = dsApiAccess.DSAcctMgmtAPIService.GetEncryptedPassword();
				}
                catch ( System.Exception ex )
                {
                    throw new DocuSignException("Error Comfiguring Account", "Failed to configure the DocuSign account because there was an error getting account information from the DocuSign server.", ex);
                }
				if(!passwordResult.Success)
				{
					throw new DocuSignException("Error Comfiguring Account", "Failed to configure the DocuSign account because there was an error getting account information from the DocuSign server.", null, true, passwordResult.Error);
				}

				// Configuration and user record are saved before the settings check, so a false
				// return can still leave a stored configuration behind.
				this.CreateAccountConfig(result.AccountId, passwordResult.EncryptedPassword, result.UserId, login, dsApiAccess.DSEnvironment.ToString());
			    SetUserIdOnUserRecord(result.UserId, firstName, lastName, login);

                // Ensure any missing settings are either turned on or we let the user know which ones need to be turned on
                missingSettings = "";

                // Names are joined with ", ". If CanManageAccount and AllowSendOnBehalfOf are off,
                // the result is "CanManageAccount, AllowSendOnBehalfOf".
                if (!result.MemberSettings.CanManageAccount)
			    {
			        missingSettings += "CanManageAccount";
			    }

			    if (!result.MemberSettings.CanSendEnvelope)
			    {
                    if (missingSettings.Length > 0)
                    {
                        missingSettings += ", ";
                    }

			        missingSettings += "CanSendEnvelope";
			    }
                if (!result.MemberSettings.APIAccountWideAccess)
                {
                    if (missingSettings.Length > 0)
                    {
                        missingSettings += ", ";
                    }

                    missingSettings += "ApiAccountWideAccess";
                }
                if (!result.MemberSettings.AllowSendOnBehalfOf)
                {
                    if (missingSettings.Length > 0)
                    {
                        missingSettings += ", ";
                    }

                    missingSettings += "AllowSendOnBehalfOf";
                }

			    if (missingSettings.Length > 0)
			    {
			        StaticUtils.LogMessage("error", "AttachAccount:  Account requires additonal Settings.  SettingsMissing: " + missingSettings);
			    }
				
				// Missing settings send the caller to the AskToUpdateSettings prompt.
				ret = (missingSettings.Length == 0);
			}
			catch(DocuSignException dse)
			{
			    if (dse.InnerException != null)
				{
					DisplayExceptionMessage(Web, "AttachAccount", dse.title, dse.Message, dse.InnerException, (dsApiAccess != null && dsApiAccess.SendingUserId == dsApiAccess.SystemSendAccountId));
				}
				else
				{
					DisplayErrorMessage(Web, "AttachAccount", dse.title, dse.Message);
				}
			}
			catch(Exception e)
			{
				DisplayErrorMessage(Web, "AttachAccount", "Error Attaching Account", "Error adding member to DocuSign account.\n\nError: " + e.Message);
			}
			finally
			{
				if(dsApiAccess != null)
				{
					dsApiAccess.Dispose();
				}
			}

		    StaticUtils.LogMessage("info", "AttachAccount:  Exit");

			return ret;
		
		}

		/// <summary>
		/// Creates a new DocuSign account whose first member is the given user, then stores its
		/// credentials as the site configuration and links the user record.
		/// </summary>
		private bool ProvisionAccount(string login, string password, string firstName, string lastName, string companyName, DSApiAccess.DocuSignEnv dsEnvironment)
		{
		    StaticUtils.LogMessage("info", "ProvisionAccount:  Enter");
			bool ret = false;

			if(string.IsNullOrEmpty(login) || string.IsNullOrEmpty(password) || string.IsNullOrEmpty(firstName) || string.IsNullOrEmpty(lastName))
			{
				DisplayErrorMessage(this.Web, "ProvisionAccount", "Error Provisioning Account", "Invalid DocuSign credentails.  Login: " + login + ", firstName: " + firstName + ", lastName: " + lastName);
				return ret;
			}

			DSApiAccess dsApiAccess = null;

			try
			{
				dsApiAccess = new DSApiAccess();
				dsApiAccess.Proxy = this.Proxy;
				// No credentials are set here; the provisioning and new-account calls below run
				// without a signed-in account.
				dsApiAccess.SendingUserId = "";
				dsApiAccess.SystemSendPassword = "";
				dsApiAccess.SystemSendAccountId = "";
			    StaticUtils.LogMessage("info", "ProvisionAccount:  accountId: " + dsApiAccess.SystemSendAccountId + 
													          " env: " + dsApiAccess.DSEnvironment.ToString() );

                // A configured environment takes precedence; the argument is used only when Config
                // is missing or its environment is NotSet.
                if(this.Config != null && this.Config.DSEnvironment != DSApiAccess.DocuSignEnv.NotSet)
                {
                    dsApiAccess.DSEnvironment = this.Config.DSEnvironment;
                }
				else
				{
					dsApiAccess.DSEnvironment = dsEnvironment;
				}
			    StaticUtils.LogMessage("info", "ProvisionAccount: userId: " + dsApiAccess.SystemSendAccountId + 
												            " env: " + dsApiAccess.DSEnvironment.ToString());

				// First try to get the provisioning info for shareCRM
				DSAPI_AcctMgmt.GetProvisioningInformationResponseGetProvisioningInformationResult provInfo = null;
			    try
			    {
					// If the first provisioning key is rejected, the second is tried; only the
					// second result's failure stops provisioning.
					provInfo = dsApiAccess.DSAcctMgmtAPIService.GetProvisioningInformation("SHAREPOINT_CRM_SOBO");
					if(!provInfo.Success)
					{
						provInfo = dsApiAccess.DSAcctMgmtAPIService.GetProvisioningInformation("CRM_SOBO");
					}
			    }
                catch ( System.Exception ex )
				{
					throw new DocuSignException("Error Provisioning Account", "Docusign reported an error when getting the provision information for the account.", ex);
				}

				// Stop if the provisioning failed
			    if (!provInfo.Success)
			    {
			        throw new DocuSignException("Error Provisioning Account", "Error when provisioning DocuSign account. " + provInfo.Error.Description, null, true, provInfo.Error);
			    }

				DSAPI_AcctMgmt.CreditCardInformation  cci            = new DSAPI_AcctMgmt.CreditCardInformation();

				DSAPI_AcctMgmt.ReferralInformation  ri            = new DSAPI_AcctMgmt.ReferralInformation();
				ri.ReferrerName = "MSSharePoint";
				ri.ReferralCode = "MSSharePoint";

				DSAPI_AcctMgmt.AccountSettings      acctSettings  = new DSAPI_AcctMgmt.AccountSettings();

				DSAPI_AcctMgmt.Member               newMember     = new DSAPI_AcctMgmt.Member();
				newMember.MemberLastName  = lastName;
				newMember.MemberFirstName = firstName;
				newMember.MemberEmailAddress = login;
				// Every '&' in the password is sent as "&amp;"; the other characters are passed
				// through unchanged.
				newMember.MemberPassword = password.Replace("&", "&amp;");
				newMember.MemberUserName = firstName + " " + lastName;
				newMember.ReturnEncryptedPassword = true;
				newMember.ReturnEncryptedPasswordSpecified = true;

				newMember.MemberSettings = new DSAPI_AcctMgmt.MemberSettings();
				newMember.MemberSettings.AllowSendOnBehalfOf = true;
				newMember.MemberSettings.AllowSendOnBehalfOfSpecified = true;
				newMember.MemberSettings.APIAccountWideAccess = true;
				newMember.MemberSettings.APIAccountWideAccessSpecified = true;

				DSAPI_AcctMgmt.AddressInformation   ai            = new DSAPI_AcctMgmt.AddressInformation();

				// The company name defaults to the member's "First Last" name when none was given.
				if(string.IsNullOrEmpty(companyName))
				{
					// If no company name is specified use the user's name
					companyName = newMember.MemberUserName;
				}

				StaticUtils.LogMessage("info", "ProvisionAccount:  Company Name: " + companyName + " Pgp " + provInfo.Pgp + " Distr code " + provInfo.DistributorCode);
				DSAPI_AcctMgmt.NewAccountResponseNewAccountResult newAcctResult;
			    try
			    {
					newAcctResult = dsApiAccess.DSAcctMgmtAPIService.NewAccount(
					companyName, 
					provInfo.DistributorCode, 
					provInfo.DistributorPassword, 
					provInfo.Pgp, cci, ri, acctSettings, newMember, ai);
			    }
                catch ( System.Exception ex )
				{
					throw new DocuSignException("Error Creating New Account", "Docusign reported an error when creating a new account.", ex);
				}

			    if (newAcctResult != null && !newAcctResult.Success)
			    {
                    throw new DocuSignException("Error Provisioning Account", "Error when provisioning DocuSign account. " + newAcctResult.Error.Description, null, true, newAcctResult.Error);
			    }

			    // The encrypted password returned with the new account is what gets stored, not
			    // the plain password.
			    this.CreateAccountConfig(newAcctResult.AccountId, newAcctResult.EncryptedPassword, newAcctResult.UserId, login, dsApiAccess.DSEnvironment.ToString());
			    this.SetUserIdOnUserRecord(newAcctResult.UserId, firstName, lastName, login);
				ret = true;
			}
			catch(DocuSignException dse)
			{
			    if (dse.InnerException != null)
				{
					DisplayExceptionMessage(Web, "ProvisionAccount", dse.title, dse.Message, dse.InnerException, (dsApiAccess != null && dsApiAccess.SendingUserId == dsApiAccess.SystemSendAccountId));
				}
				else
				{
					DisplayErrorMessage(Web, "ProvisionAccount", dse.title, dse.Message);
				}
			}
			catch(Exception e)
			{
				DisplayErrorMessage(Web, "ProvisionAccount", "Error Provisioning Account", "Error provisioning account.\n\nError: " + e.Message);
			}
			finally
			{
				if(dsApiAccess != null)
				{
					dsApiAccess.Dispose();
				}
			}

		    StaticUtils.LogMessage("info", "ProvisionAccount: Exit");

			return ret;
		}

		/// <summary>
		/// Reads the current user's link record and, if present, its one-time Attributes text,
		/// which holds the password and form fields. It returns null unless exactly one record
		/// matches.
		/// </summary>
		private DSSendingUserInfo GetDSSendingUserInfo()
		{
		    StaticUtils.LogMessage("info", "GetDSSendingUserInfo:  Enter");
			DSSendingUserInfo ret = null;

			if(Web == null)
			{
				StaticUtils.LogMessage("error", "GetDSSendingUserInfo(): SPWeb object is not defined.");
				return ret;
			}

			SPList dsUserList = Web.Lists.TryGetList("DocuSign User");
			if(dsUserList == null)
			{
				StaticUtils.LogMessage("error", "GetDSSendingUserInfo(): DocuSign User list was not found.");
				return ret;
			}

			SPQuery query = new SPQuery();
			// The query matches the SPUserId field against the current SharePoint user's numeric
			// ID.
			query.Query = "<Where><Eq><FieldRef Name='SPUserId' /><Value Type='Integer'>" + Web.CurrentUser.ID + "</Value></Eq></Where>";
			SPListItemCollection dsUserItemCollection = dsUserList.GetItems(query);
			if(dsUserItemCollection == null && dsUserItemCollection.Count == 0)
			{
				StaticUtils.LogMessage("error", "GetDSSendingUserInfo(): DocuSign User list was null or empty.");
				return ret;
			}

			if (dsUserItemCollection.Count == 1)
			{
				SPListItem dsUserItem = dsUserItemCollection[0];

				ret = new DSSendingUserInfo();
				ret.FirstName  = (string)dsUserItem["FirstName"];	
				ret.LastName   = (string)dsUserItem["LastName"];	
				ret.Email      = (string)dsUserItem["Email"];		
				ret.DSUserId   = (string)dsUserItem["DocuSign User ID"];
	
				string attributes = (string) dsUserItem["Attributes"];
				if(!string.IsNullOrEmpty(attributes))
				{
					// Security - Remove the attributes from the entry after they are used to prevent a malicious site
					// or cross-site scripting attack from having ability to generate an envelope without the user's
					// knowledge.
					dsUserItem["Attributes"] = null;
					dsUserItem.Update();

					NameValueCollection qscoll = StaticUtils.SplitString(attributes);
					// The password is Base64-decoded into ret.Password and removed, so it never
					// appears in ret.Attributes.
					ret.Password   = StaticUtils.Base64Decode(qscoll["Password"]);

					qscoll.Remove("Password");
					attributes = null;

					foreach(string key in qscoll)
					{			
						// The remaining pairs are rebuilt as key:value; with URL-encoded values.
						// For example, firstName A and lastName B give "firstName:A;lastName:B;",
						// which callers split again with StaticUtils.SplitString.
						attributes += key + ":" + System.Web.HttpUtility.UrlEncode(qscoll[key]) + ";";
					}
					ret.Attributes = attributes;

				}
			}

			if(ret != null)
			{
			    StaticUtils.LogMessage("info", "GetDSSendingUserInfo(): Exit: User Name: " + ret.GetFullName());
			    StaticUtils.LogMessage("info", "GetDSSendingUserInfo(): Exit: Email: " + ret.Email + " DSUserId " + ret.DSUserId);
            }
			else
			{
			    StaticUtils.LogMessage("info", "GetDSSendingUserInfo(): Exit: Did not find any DocuSign user information for the SharePoint user.");
			}

			return ret;
		}

		/// <summary>
		/// Fills the email template tokens from the sender record and the first file name. Null or
		/// empty text is returned unchanged. A null replacement value removes its token.
		/// </summary>
		private string ReplaceEmailMacros(string emailPart, DSSendingUserInfo dsSendingUser, string fileName)
		{
			string retEmailPart = emailPart;

			if(string.IsNullOrEmpty(retEmailPart))
			{
				StaticUtils.LogMessage("info", "ReplaceEmailMacros():  email string is null or zero length");
				return retEmailPart;
			}

			retEmailPart = retEmailPart.Replace("[UserName]", dsSendingUser.GetFullName());
			retEmailPart = retEmailPart.Replace("[Email]", dsSendingUser.Email);
			retEmailPart = retEmailPart.Replace("[FileName]", fileName);

			// [UserNameOrEmail] becomes the full name only when both first and last names exist,
			// otherwise the email.
			if(!string.IsNullOrEmpty(dsSendingUser.FirstName) && !string.IsNullOrEmpty(dsSendingUser.LastName))
			{
				retEmailPart = retEmailPart.Replace("[UserNameOrEmail]", dsSendingUser.GetFullName()  );
			}
			else
			{
				retEmailPart = retEmailPart.Replace("[UserNameOrEmail]", dsSendingUser.Email);
			}

			StaticUtils.LogMessage("info", "ReplaceEmailMacros():  email = " + retEmailPart);
			return retEmailPart;
		}

		/// <summary>
		/// Compares the account's envelopes sent against those allowed for the billing period. It
		/// sets envelopesAvailable to false when none are left, and fills envelopeSettings with a
		/// warning string when the remaining share is at or below the configured percentage.
		/// </summary>
		private void CheckRemainingEnvelopeCount(DSApiAccess dsApiAccess, DSConfig dsConfig,
			out string envelopeSettings, out bool envelopesAvailable)
		{
		    StaticUtils.LogMessage("info", "CheckRemainingEnvelopeCount(): Enter");
			envelopeSettings = null;
			envelopesAvailable = true;
			if(dsApiAccess == null || dsConfig == null)
			{
				StaticUtils.LogMessage("error", "CheckRemainingEnvelopeCount():  invalid argument.  dsApiAccess and/or dsConfig are null.");
				return;
			}

			DSAPI_AcctMgmt.GetAccountInformationResponseGetAccountInformationResult curAcctInfo = null;
			try
			{
				// Any failure fetching or converting account data returns early with
				// envelopesAvailable still true and no warning, so sending goes ahead.
				curAcctInfo = dsApiAccess.DSAcctMgmtAPIService.GetAccountInformation(dsConfig.AccountId);
				if(curAcctInfo == null || !curAcctInfo.Success)
				{
				    StaticUtils.LogMessage("error", "CheckRemainingEnvelopeCount(): error in GetAccountInformation().  Error: " + (curAcctInfo != null ? curAcctInfo.Error.Description : ""));
					return;
				}

				StaticUtils.LogMessage("info", "CheckRemainingEnvelopeCount(): envelopes sent: " + curAcctInfo.CurrentBillingPeriodEnvelopesSent +
												", envelopes allowed: " + curAcctInfo.CurrentBillingPeriodEnvelopesAllowed );

				if(curAcctInfo.CurrentBillingPeriodEndDateSpecified)
				{
				    StaticUtils.LogMessage("info", "CheckRemainingEnvelopeCount(): billing end date: " + curAcctInfo.CurrentBillingPeriodEndDate);
				}

			}
			catch(Exception e)
			{
				this.DisplayExceptionMessage(this.Web, "CheckRemainingEnvelopeCount", "Error Getting Account Information", "Docusign reported an error when getting the account information.", e, (dsApiAccess != null && dsApiAccess.SendingUserId == dsApiAccess.SystemSendAccountId));
				return;
			}

			int envelopesSent = 0;
			int envelopesAllowed = 0;
			int warningThreshold = 0;
			try
			{
				envelopesSent = Convert.ToInt32(curAcctInfo.CurrentBillingPeriodEnvelopesSent);
				envelopesAllowed = Convert.ToInt32(curAcctInfo.CurrentBillingPeriodEnvelopesAllowed);
			}
			catch(Exception e)
			{
				StaticUtils.LogMessage("error", "CheckRemainingEnvelopeCount(): error converting envelope numbers to ints: " + e.Message +
								" Strings are " +
								" envelopesSent: " + curAcctInfo.CurrentBillingPeriodEnvelopesSent +
								", envelopesAllowed: " + curAcctInfo.CurrentBillingPeriodEnvelopesAllowed );
				return;
			}

			// We don't know the billing plan; we'll just assume things are ok.
			if(envelopesAllowed == 0)
			{
				// An allowance of zero is read as an unlimited or unknown plan, so no warning is
				// produced.
				return;
			}

			try
			{
				warningThreshold = Convert.ToInt32(dsConfig.EnvelopeWarningThreshold);
			}
			catch(Exception e)
			{
				StaticUtils.LogMessage("error", "CheckRemainingEnvelopeCount(): error converting warning threshold to integer: " + e.Message +
								" string is" +
								" warningThreshod: " + dsConfig.EnvelopeWarningThreshold );
				return;
			}

			int percentRemaining = 0;
			// Integer arithmetic: 200 allowed and 185 sent gives (15 × 100) / 200 = 7 percent,
			// with the fraction dropped.
			if ( envelopesAllowed > 0 && envelopesSent < envelopesAllowed )
			{
				percentRemaining = ((envelopesAllowed - envelopesSent)  * 100) / envelopesAllowed;
			}

			if ( envelopesSent >= envelopesAllowed )
			{
				envelopesAvailable = false;
			}

		    StaticUtils.LogMessage("info", "CheckRemainingEnvelopeCount(): percent remaining: " + percentRemaining +
												", threshold: " + warningThreshold );

			// Continuing that example with a threshold of 10, 7 ≤ 10 gives
			// "envelopesAllowed:200;envelopesSent:185;envelopesRemaining:15", plus the billing end
			// date when the service supplies one.
			if((percentRemaining <= warningThreshold) || (!envelopesAvailable))
			{
				envelopeSettings = "envelopesAllowed:" + curAcctInfo.CurrentBillingPeriodEnvelopesAllowed + 
					";envelopesSent:" + curAcctInfo.CurrentBillingPeriodEnvelopesSent + 
					";envelopesRemaining:" + (envelopesAllowed - envelopesSent);

				if(curAcctInfo.CurrentBillingPeriodEndDateSpecified)
				{
					envelopeSettings += ";endBillingPeriod:" + curAcctInfo.CurrentBillingPeriodEndDate.ToShortDateString();
				}

			    StaticUtils.LogMessage("info", "CheckRemainingEnvelopeCount(): envelope warning values: " + envelopeSettings);
				return;
			}

		    StaticUtils.LogMessage("info", "CheckRemainingEnvelopeCount(): Remaining envelope count has not yet reached the threshold.");
		}

		/// <summary>
		/// Loads each selected item's file into the envelope as a document and reports the first
		/// file's name and folder URL for the status record. Folders and missing items are skipped.
		/// </summary>
		private void AttachDocuments(SPList documentLibrary, int[] documentIds, DSAPI_WebService.Envelope envelope, ref string firstFileName, ref string firstWebUrl)
		{
		    StaticUtils.LogMessage("info", "AttachDocuments: Enter.");
			if(documentLibrary == null)
			{
				StaticUtils.LogMessage("info", "AttachDocuments: Error: document library is null.");
				return;
			}

			if(documentIds == null)
			{
				StaticUtils.LogMessage("info", "AttachDocuments: document ID list is null.");
				return;
			}

			if(envelope == null)
			{
				StaticUtils.LogMessage("info", "AttachDocuments: Error: envelope is null.");
				return;
			}

			DSAPI_WebService.Document[] curDocList = new DSAPI_WebService.Document[documentIds.Length];

			int docCnt = 0;
			foreach(int docId in documentIds)
			{
				byte[] fileContent = new byte[0];
				SPListItem curItem = documentLibrary.GetItemById(docId);
				if(curItem != null)
				{
					// skip any folders
					if(curItem.Name != null && curItem.File != null)
					{
						// OpenBinary reads the whole file into memory, and those bytes are sent as
						// the document content.
						fileContent = curItem.File.OpenBinary();

						DSAPI_WebService.Document docToAdd = new DSAPI_WebService.Document();
						docToAdd.ID = curItem.ID.ToString();
						docToAdd.PDFBytes = fileContent;
						docToAdd.Name = curItem.Name;

						// The extension keeps its dot: "report.docx" gives ".docx". A leading dot,
						// as in ".hidden", or a trailing one, as in "name.", gives no extension.
						int dotIndex = docToAdd.Name.LastIndexOf('.');
						if(dotIndex > 0 && dotIndex < (docToAdd.Name.Length - 1))
						{
							docToAdd.FileExtension = docToAdd.Name.Substring(dotIndex);
						}

						// Remember the url to the first documents for setting the link of
						// the signed document.
						if(docCnt == 0)
						{
							// The first real file's parent folder is what GetDocuSignFolder later
							// uses to place the signed copy.
							firstWebUrl = curItem.File.ParentFolder.ServerRelativeUrl;
							firstFileName = docToAdd.Name;
						}

						// Documents are packed from the start of the array, so when items were
						// skipped the trailing slots stay null.
						curDocList[docCnt++] = docToAdd;
					}
				}
			}

			StaticUtils.LogMessage("info", "AttachDocuments:  Attaching " + documentIds.Length + " document(s).");

			envelope.Documents = curDocList;
		}

		/// <summary>
		/// Reads ListId and the comma-separated ItemId list from the query string. It returns false
		/// only when ListId is missing or an unexpected exception occurs; a missing ItemId gives
		/// true with itemIds null.
		/// </summary>
		private bool GetSelections(NameValueCollection queryString, ref string listID, ref int[] itemIds, ref int numItems)
		{
			try
			{
				listID  = HttpUtility.UrlDecode(queryString["ListId"]);
				itemIds = null;
				numItems = 0;

				if(listID == null  ||  listID.Length == 0)
				{
				    StaticUtils.LogMessage("error", "GetSelections:  SharePoint list was not specified.");
					return false;
				}

				string itmIds = HttpUtility.UrlDecode(queryString["ItemId"]);
				if(!string.IsNullOrEmpty(itmIds))
				{
					string[] curIds = itmIds.Split(',');
					if(curIds != null)
					{
						itemIds = new int[curIds.Length];
						foreach(string curDocStr in curIds)
						{
							try
							{
								// Bad entries are logged and skipped, and the array is then shrunk
								// to the good count. For example, "3,x,7" yields [3, 7] with
								// numItems 2.
								int curItemId = Convert.ToInt32(curDocStr);

								itemIds.SetValue(curItemId, numItems++);
							}
							catch(Exception e)
							{
							    StaticUtils.LogMessage("error", "GetSelections:  Error converting " + curDocStr + "to an integer: " + e.Message);
							}
						}
						Array.Resize(ref itemIds, numItems);
					}
				}

				return true;
			}
			catch(Exception e)
			{
				StaticUtils.LogMessage("error", "GetSelections:  list exception: " + e.Message);
			}

			return false;
		}

		/// <summary>
		/// Makes the current user the envelope's only recipient, replacing any existing recipients;
		/// DocuSign needs a recipient name, so missing first or last names stop the envelope.
		/// </summary>
		private void AddCurrentUserToRecipients(DSSendingUserInfo dsSendingUser, DSAPI_WebService.Envelope envelope)
		{
			if(envelope == null)
			{
				throw new DocuSignException("Error Getting Signing Token", "Envelope object was not specified when adding user as an envelope recipient.", null);
			}

			// Make sure that we have a user name.  Since DocuSign won't let us specify a user
			// without a user name.
			if(string.IsNullOrEmpty(dsSendingUser.FirstName) || string.IsNullOrEmpty(dsSendingUser.LastName))
			{
				throw new DocuSignException("Error Creating Envelope", 
					"The DocuSign user record for your account does not have a user name.\n\n" + 
					"Please go to the DocuSign Users list, find the entry for your account and add a name to the Name field.",
					null);
			}

			// Add the recipient/user as a signer
			DSAPI_WebService.Recipient recipient = new DSAPI_WebService.Recipient();
			// Recipient ID "1" and routing order 1 make the user the first and only signer;
			// GetSigningToken then requests the signing URL for this name and email.
			recipient.ID = "1";
			recipient.Email = dsSendingUser.Email;
			recipient.UserName = dsSendingUser.GetFullName();
			recipient.Type = DSAPI_WebService.RecipientTypeCode.Signer;
			recipient.RoutingOrder = 1;
			recipient.RoutingOrderSpecified = true;

			envelope.Recipients = new DSAPI_WebService.Recipient[1];
			envelope.Recipients.SetValue(recipient, 0);
		}
    }
}
