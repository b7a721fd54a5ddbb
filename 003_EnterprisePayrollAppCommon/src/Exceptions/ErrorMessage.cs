/*
 * Error records for views and APIs. ErrorMessage holds message text, two codes and solution text,
 * all defaulting to empty. ResultModel collects them: Results stays null until Gets assigns the
 * caller's list itself, not a copy.
 */
namespace Enterprise.PayrollApp.Common.Exceptions;
/// <summary>
/// Generic Model for View / API storing error
/// </summary>
public class ErrorMessage : IErrorMessage
{
    #region  Properties
    public string Error_Message { get; set; } = string.Empty;
    public string Error_Code { get; set; } = string.Empty;
    public string Solution { get; set; } = string.Empty;
    public string Code { get; set; } = string.Empty;
    #endregion
}
public class ResultModel
{
    #region  Properties
    public List<ErrorMessage> Results { get; set; }
    public string ErrorMessage { get; set; }
    #endregion
    public ResultModel()
    {
        ErrorMessage = "";
    }
    public void Gets(List<ErrorMessage> models)
    {
        Results = models;
    }
}
