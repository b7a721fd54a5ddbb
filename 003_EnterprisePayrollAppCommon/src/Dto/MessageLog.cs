/*
 * Holds one log row: employee number and name, a status text, a record count against a total
 * count, a completion flag and a user id.
 */
namespace Enterprise.PayrollApp.Common.Dto;

public class MessageLog
{

    public int ID { get; set; }
    public string EMP_NO { get; set; }
    public string EMP_NAME { get; set; }
    public string STATUS { get; set; }
    public int RECORDCOUNT { get; set; }
    public int TOTALCOUNT { get; set; }
    public bool ISCOMPLETE { get; set; }
    public string UserId { get;  set; }
}
