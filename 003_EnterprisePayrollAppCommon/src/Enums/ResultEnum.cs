/*
 * Outcome and message-type codes; in ResultModel, Failed and None take 1 and 2 implicitly.
 */
namespace Enterprise.PayrollApp.Common.Enums;
public enum ResultModel
{
    OK = 0,
    Failed,
    None
}
public enum StatusCode
{
    MtInformation = 0,
    MtError = 1,
    MtWarning = 2,
    MtNormal = 3,
    MtNone = 4
}
