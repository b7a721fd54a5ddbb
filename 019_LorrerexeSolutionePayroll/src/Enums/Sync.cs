/*
 * Defines four Sync values, 1 to 4, so the default value 0 names no member.
 */
namespace Lorrerex.eSolution.ePayroll.Enums
{
    public enum Sync
    {
        User = 1,
        GroupUser = 2,
        GroupProfileDetails = 3,
        ReportWriterTemplate = 4
    }
}
