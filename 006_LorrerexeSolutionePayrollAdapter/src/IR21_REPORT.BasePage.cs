namespace Lorrerex.eSolution.ePayroll.Adapters
{
    // What IR21_REPORT took from its base page (EPayrollBasePage, in the web application above this
    // part): the decrypting form of an amount column for the SUMs of the IR21 queries.
    public partial class IR21_REPORT
    {
        /// <summary>
        /// The column unchanged, or its decrypting expression when the session's data is encrypted ("T").
        /// </summary>
        protected string DoSumDecryptBasePage(string column)
        {
            return PayrollRunAdapter.DoSumDecrypt(column);
        }
    }
}
