namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// The value check the leave accrual report (LeaveAccrual.Report) calls, written from its call.
    /// </summary>
    public static class Misc
    {
        /// <summary>True when the text reads as a number.</summary>
        public static bool IsDouble(string value)
        {
            double d;
            return double.TryParse(value, out d);
        }
    }
}
