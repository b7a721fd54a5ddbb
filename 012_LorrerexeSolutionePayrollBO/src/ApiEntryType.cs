/*
 * Numbers the two kinds of API entry, with Job as 1 and Payout as 2.
 */
namespace Lorrerex.eSolution.ePayroll.BO
{
    public enum ApiEntryType
    {
        Job = 1,
        Payout = 2
    }
}
