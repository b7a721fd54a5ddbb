/*
 * Values are letter char codes, so (EnumPayFrequency)'W' is Weekly.
 */
namespace Enterprise.PayrollApp.Common.Enums;

public enum EnumPayFrequency
{
    Month = 'T',
    SemiMonth = 'F',
    Daily = 'D',
    Weekly = 'W',
    AdHoc = 'A',
    Unknown = 'U'
}
