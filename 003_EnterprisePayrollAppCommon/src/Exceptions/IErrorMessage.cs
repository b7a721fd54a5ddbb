/*
 * Contract for error objects: code, error code and message, all read-write strings.
 */
namespace Enterprise.PayrollApp.Common.Exceptions
{
    public interface IErrorMessage
    {
        string Code { get; set; }
        string Error_Code { get; set; }
        string Error_Message { get; set; }
    }
}
