using System;


namespace DocuSignSharePointIntegration
{
    /// <summary>
    /// Simple Class that is a Container for SendingUser Information
    /// </summary>
    public class DSSendingUserInfo
    {
        /// <summary>
        /// Gets or sets the First Name for the current DocuSign Sending User
        /// </summary>
        public String FirstName { get; set; }

        /// <summary>
        /// Gets or sets the Last Name for the current DocuSign Sending User
        /// </summary>
        public String LastName { get; set; }

        /// <summary>
        /// Gets or sets the Email Address for the current DocuSign Sending User
        /// </summary>
        public String Email { get; set; }

        /// <summary>
        /// Gets or sets the Password for the current DocuSign Sending User
        /// </summary>
        public String Password { get; set; }

        /// <summary>
        /// Gets or sets the DocuSign ID for the current DocuSign Sending User
        /// </summary>
        public String DSUserId { get; set; }

        /// <summary>
        /// Gets or sets the Attributes for the current DocuSign Sending User
        /// </summary>
        public String Attributes { get; set; }

        /// <summary>
        /// DSSendingUserInfo constructor initializes all properties to empty strings.
        /// </summary>
        public DSSendingUserInfo()
        {
            // Starting from empty strings keeps GetFullName and callers free of null checks.
            FirstName = "";
            LastName = "";
            Email = "";
            Password = "";
            DSUserId = "";
            Attributes = "";
        }

        /// <summary>
        /// Gets the full name.
        /// </summary>
        /// <returns>FirstName + " " + LastName</returns>
        public String GetFullName()
        {
            // When one name part is empty the result keeps its space, for example "Ann " or "
            // Lee".
            return FirstName + " " + LastName;
        }
    }
}
