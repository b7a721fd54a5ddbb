/*
 * Pay run cycles with explicit values 0 to 11, which fix each member's stored number.
 */
namespace Enterprise.PayrollApp.Common.Enums
{
    public enum EnumPayCycle
    {
        Mid = 0,
        End = 1,
        Special = 2,
        Bonus = 3,
        Claim1 = 4,
        Claim2 = 5,
        Week1 = 6,
        Week2 = 7,
        Week3 = 8,
        Week4 = 9,
        Week5 = 10,
        Full = 11,
    }
}
