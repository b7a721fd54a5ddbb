/*
 * The values are display text with spaces and mixed case, not the constant names.
 */
namespace Lorrerex.eSolution.ePayroll.BO
{
    public static class PAYMENT_STATUS
    {
        public const string PAID = "Paid";
        public const string YET_TO_BE_PAID = "Yet to be Paid";
    }
}
