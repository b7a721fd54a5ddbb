/*
 * An immutable outcome record that carries a result flag, an error code, a message and a
 * StatusCode. The Set factories of the value objects attach one to report success or failure
 * without throwing.
 */
using Enterprise.PayrollApp.Common.Enums;

namespace Enterprise.PayrollApp.Common.Value_Objects
{
   public class ValidationResult   
   {
      /// <summary>
      /// StatusCode defaults to MtNone when it is omitted, as every Set factory shown here does.
      /// </summary>
      public ValidationResult(ResultModel Result, string Error_code, string ErrorMessage, StatusCode StatusCode = StatusCode.MtNone)
      {
         this.Result = Result;
         this.Error_code = Error_code;
         this.ErrorMessage = ErrorMessage;
         this.StatusCode = StatusCode;
      }
      public ResultModel Result { get; }
      public string Error_code { get; }
      public string ErrorMessage { get; }
      public StatusCode StatusCode { get; }
   }
}
