/*
 * Two request carriers. ApiPayload adds user, period, query, database and tenant strings to the
 * UIModel parameter bag. ApiData holds period, cycle, user, database, email account and client IP
 * strings, each defaulting to empty rather than null.
 */
using System.ComponentModel.DataAnnotations;

namespace Enterprise.PayrollApp.Common.Dto;

public class ApiPayload :UIModel
{
    public string Userid { get; set; }
    public string Period { get; set; }
    public string UserQuery { get; set; }
    public string DbName { get; set; }
    public string Tenant { get; set; }
}

public class ApiData
{
    public string Period { get; set; } = string.Empty;
    public string Cycle { get; set; } = string.Empty;
    public string Userid { get; set; } = string.Empty;
    public string DbName { get; set; } = string.Empty;
    public string EMAIL_AC_NO { get; set; } = string.Empty;
    public string ClientIpAddress { get; set; } = string.Empty;

}
