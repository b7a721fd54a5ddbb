// The member of ReportWriterAdapter that only the ePayroll web application's copy (019 src/Adapter/
// reportwriteradapter.2.cs) held, joined here so that one ReportWriterAdapter serves the report writer pages.
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class ReportWriterAdapter
    {
        /// <summary>
        /// Period must start with a four-digit year, e.g. "202403" gives 2024; a shorter or
        /// non-numeric value throws. Wage codes come from the latest P_HTRX period at or before the
        /// given one.
        /// </summary>
        public bool GetTranstype(ref DbConnect DbConn, ReportWriterProfileItem itemReportWriter)
        {
            string periodNew = itemReportWriter.Period;
            int calendarYear = int.Parse(periodNew.Substring(0, 4));
            string sql = "SELECT DISTINCT(ALLOW_CODE) PAYCODE, 'ALLOW' TRANSTYPE FROM ALLOWNCE WHERE YEAR = " + calendarYear + " UNION SELECT DISTINCT(PAYCODE), TRANSTYPE FROM P_HTRX WHERE TRANSTYPE = 'WAGES' AND PERIOD = (SELECT TOP 1 PERIOD FROM P_HTRX WHERE PERIOD <= '" + EscapeSqlLiteral(periodNew.Trim()) + "' ORDER BY PERIOD DESC) ORDER BY TRANSTYPE";
            // A failure here does not set ErrMsg, unlike the other methods.
            bool isResultPassed = DbConn.OpenTable(sql, false, "TempGetTranstype");
            return isResultPassed;
        }

    }
}
