/*
 * Describes one failure with code, message and solution strings, each defaulting to empty.
 * UserService fills Code, Error_Code and Error_Message.
 */
namespace Lorrerex.Enterprise.AppData.Data
{
    public partial class ErrorMessage
    {
        public string Code { get; set; } = string.Empty;
        public string Error_Code { get; set; } = string.Empty;
        public string Error_Message { get; set; } = string.Empty;
        public string Solution { get; set; } = string.Empty;
    }
}
