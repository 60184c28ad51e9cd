// Replacement for the e-signature service's REST client library (DocuSignClient): settings and
// request/result types, called members only. Request types keep the REST API's JSON member names.
namespace DocuSignClient
{
    public sealed class RestSettings
    {
        public static readonly RestSettings Instance = new RestSettings();
        public string WebServiceUrl { get; set; }
        public string IntegratorKey { get; set; }
        public string DistributorCode { get; set; }
        public string DistributorPassword { get; set; }
        public string PlanId { get; set; }
    }

    public class UserSetting
    {
        public UserSetting() { }
        public UserSetting(string name, string value) { this.name = name; this.value = value; }
        public string name { get; set; }
        public string value { get; set; }
    }

    public class NewUser
    {
        public string userName { get; set; }
        public string email { get; set; }
        public string password { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string sendActivationOnInvalidLogin { get; set; }
        public string enableConnectForUser { get; set; }
        public UserSetting[] userSettings { get; set; }
    }

    public class AddUsers
    {
        public NewUser[] newUsers { get; set; }
    }

    public class ErrorDetails
    {
        public string ErrorCode { get; set; }
        public string Message { get; set; }
    }

    public class CreatedUser
    {
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public ErrorDetails ErrorDetails { get; set; }
    }

    public class CreatedUsers
    {
        public CreatedUser[] NewUsers { get; set; }
    }

    public class BillingPlan
    {
        public string PlanId { get; set; }
        public string PlanName { get; set; }
    }

    public class Plans
    {
        public BillingPlan[] BillingPlans { get; set; }
    }
}
