/*
 * Numbered from 1, so an unset default value of 0 matches no member.
 */
namespace IEpayroll.Models.Enum
{
    public enum SystemName
    {
        TP8 = 1,
        EPayroll = 2,
        NewPayroll = 3
    }
}
