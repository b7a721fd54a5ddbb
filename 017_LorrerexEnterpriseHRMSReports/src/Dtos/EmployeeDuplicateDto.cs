/*
 * Holds one row of employee identifier strings and two nullable dates, with no logic of its own.
 * The strings have no defaults, so any left unset stay null.
 */
namespace Lorrerex.Enterprise.HRMS.Reports.Dtos;

public class EmployeeDuplicateDto
{
    public int Id { get; set; }
    public string IDNUMBER { get; set; }
    public string EMP_NO { get; set; }
    public string NEW_IC{ get; set; }
    public string EMP_PASS_AC_NO { get; set; }
    public string INCOME_TAX_AC_NO { get; set; }
    public string PASSPORT_NO { get; set; }
    public DateTime? HIRED_DATE { get; set; }
    public DateTime? LAST_PAYMENT_DATE { get; set; }
}
