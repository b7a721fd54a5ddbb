/*
 * Login and session shapes. UserDto carries credentials, log-on period and cycle, query ids and
 * tenant, all nullable. UserResponse and UserToken pair a Guid id with a token, and UserToken adds
 * the tenant. UserSession holds per-user strings including database name, email account and an MFA
 * flag.
 */
namespace Enterprise.PayrollApp.Common.Dto;
public class UserDto
{
    public string? Username { get; set; }
    public string? Password { get; set; }
    public string? LogOnPeriod { get; set; }
    public string? LogOnCycle { get; set; }
    public string? UserQueryId { get; set; }
    public string? UserAccessQueryId { get; set; }
    public string? UserHideWageQueryId { get; set; }

    public string? TenantId { get; set; }

}
public class UserResponse
{
    public Guid Id { get; set; }
    public string Token { get; set; }

}
public class UserSession
{
    public string Id { get; set; }
    public string Userid { get; set; }
    public string Period { get; set; }
    public string UserQuery { get; set; }
    public string DbName { get; set; }
    public string EMAIL_AC_NO { get; set; }
    public string MFA_ENABLED { get; set; }

}
public class UserToken
{
    public string Token { get; set; }
    public string Tenant { get; set; }
    public Guid Id { get; set; }
}
