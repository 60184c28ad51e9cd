/*
 * Defines a serializable exception that carries three extra values beyond the message and inner
 * exception: a title, a flag saying whether the message should be shown to the user, and an
 * optional account-management RequestError from the web service. Constructors that do not take
 * these values default to an empty title, no RequestError and a shown message. Serialization
 * writes and reads the three extra values under matching keys, so they survive a round trip
 * through a formatter.
 */
using System;

using System.Linq;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace DocuSignSharePointIntegration
{
    /// <summary>
    /// This is a custom Exception for the DocuSignIntegration Control
    /// </summary>
    [Serializable]
    public class DocuSignException : Exception
    {
        /// <summary>
        /// Every constructor sets all three extra properties itself, so none is left at its type
        /// default. The parameterless form yields an empty title, a null RequestError and
        /// displayMessageToUser set to true.
        /// </summary>
        public DocuSignException()
        {
            title = String.Empty;
            requestError = null;
            displayMessageToUser = true;
        }

        public DocuSignException(string message)
            : base(message)
        {
            title = String.Empty;
            requestError = null;
            displayMessageToUser = true;
        }

        public DocuSignException(string message, Exception inner)
            : base(message, inner)
        {
            title = String.Empty;
            requestError = null;
            displayMessageToUser = true;
        }

        public DocuSignException(String inTitle, String message, Exception e)
            : base(message, e)
        {
            title = inTitle;
            requestError = null;
            displayMessageToUser = true;
        }

        public DocuSignException(String inTitle, String message, Exception e, Boolean inDisplayMessageToUser)
            : base(message, e)
        {
            title = inTitle;
            requestError = null;
            displayMessageToUser = inDisplayMessageToUser;
        }

        /// <summary>
        /// Only this overload stores a RequestError; every other constructor leaves it null, and
        /// that null is what gets serialized.
        /// </summary>
        public DocuSignException(String inTitle, String message, Exception e, Boolean inDisplayMessageToUser,
                                 DSAPI_AcctMgmt.RequestError inRequestError)
            : base(message, e)
        {
            title = inTitle;
            requestError = inRequestError;
            displayMessageToUser = inDisplayMessageToUser;
        }

        public string title { get; set; }

        public bool displayMessageToUser { get; set; }

        /// <summary>
        /// Holds the RequestError returned from the web service
        /// </summary>
        public DSAPI_AcctMgmt.RequestError requestError { get; set; }

        /// <summary>
        /// The serialization constructor reads the base class's values and this class's own.
        /// </summary>
        protected DocuSignException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The keys read here must match those written in GetObjectData exactly;
            // SerializationInfo throws on a key it cannot find when the exception is deserialized.
            title = info.GetString("title");
            displayMessageToUser = info.GetBoolean("displayMessageToUser");
            requestError = (DSAPI_AcctMgmt.RequestError)info.GetValue("requestError", typeof(DSAPI_AcctMgmt.RequestError));
        }

        /// <summary>
        /// Class Overrides the GetObjectData function in the base class and adds this class's values.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base call stores the message, inner exception and stack trace alongside the
            // three values added below; without it those would be lost on deserialization.
            base.GetObjectData(info, context);
            info.AddValue("title", title);
            info.AddValue("displayMessageToUser", displayMessageToUser);
            info.AddValue("requestError", requestError);
        }
    }
}
