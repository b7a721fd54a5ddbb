/*
 * Builds and runs a one-row CPF return summary for one CPF reference number and payroll period,
 * for use as report data. The period comes from the session's "period_selection" value and an
 * extra employee filter comes from the session's EPayrollToken. Each count and total is computed
 * by its own correlated subquery over P_HTRX joined to employee. The numeric inputs pass through
 * SqlNumber before being written into the SQL text, and the result is loaded through DbConnect
 * into a table named by the caller.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Web.SessionState;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using System.Data.SqlClient;
using Lorrerex.PayrollCore;
using Lorrerex.eSolution.ePayroll;


namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class csWebCPFReturn
    {
        /// <summary>
        /// Returns null when the connection cannot be opened; otherwise returns the table that
        /// OpenTable filled under TblName in the connection's data set.
        /// </summary>
        public static DataTable OpenTableRptWebCPFReturn1(DbToken rptToken, string accno, string TblName, string WebNumAddFWLValue, string WebNumCommFactorValue, string WebNumInterestFWLValue, string WebNumInterestCPFContValue)
        {
            string strLogPeriod = "20091212";
            // Appending "01" turns the session value into the date text cast to DateTime in the
            // query, and Substring(0, 6) later takes its first six characters back for the Period
            // comparisons. If the session entry is absent, the result is just "01" and those
            // Substring calls throw.
            strLogPeriod = (string)System.Web.HttpContext.Current.Session["period_selection"] + "01";
            // Quotes are doubled because the period is placed inside single-quoted SQL literals.
            strLogPeriod = strLogPeriod.Replace("'", "''");

            string strQuery = "";
            // XQuery is inserted as-is right after "EMP_NO=EMPCODE" and before " and
            // CPFREFERENCE", so it must be blank or a complete condition fragment such as one
            // starting with "and". A missing session token makes this line throw.
            strQuery = ((Lorrerex.eSolution.ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (strQuery == null)
            {
                // Null becomes a single space, so both the concatenation and the Replace at the
                // end get a non-null fragment.
                strQuery = " ";
            }

            // A null reference number becomes an empty string, and quotes are doubled for the
            // literal.
            accno = (accno ?? "").Replace("'", "''");
            // Each numeric input becomes invariant decimal text, or "0" if it does not parse, so
            // it can be written into the query without quotes.
            WebNumAddFWLValue = SqlNumber(WebNumAddFWLValue);
            WebNumCommFactorValue = SqlNumber(WebNumCommFactorValue);
            WebNumInterestFWLValue = SqlNumber(WebNumInterestFWLValue);
            WebNumInterestCPFContValue = SqlNumber(WebNumInterestCPFContValue);

            // The counts (no*) include only employees whose AMT_EE plus AMT_ER is nonzero for that
            // pay code, but the sums (tot*) have no such filter. Example: TOTAL_CPF employee sum
            // 1000 and VOLCPF 200 give totCPF 800. COMC 50 with factor 1.5 gives totCC -75. The
            // FWL employer sum plus AddFWL gives totFWL. "top 1 from STATUTORY" yields one row
            // only if STATUTORY has rows; if it is empty, the result has none.
            string sSQL = " Select top 1 " +
            " '" + "DISKETTE" + "' as cType, " +
                " cast('" + strLogPeriod + "' as DateTime) as Period, " +
                " '" + accno + "' as REFNO, " +
                " isnull((Select count(Distinct EMPCODE) from P_HTRX, employee  where EMP_NO=EMPCODE " + strQuery + " and CPFREFERENCE='" + accno + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and PAYCODE in ('TOTAL_CPF') and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noCPF, " +
                " isnull((Select count(Distinct EMPCODE) from P_HTRX, employee  where EMP_NO=EMPCODE " + strQuery + " and CPFREFERENCE='" + accno + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and PAYCODE='CDAC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noCDAC, " +
                " isnull((Select count(Distinct EMPCODE) from P_HTRX , employee  where EMP_NO=EMPCODE " + strQuery + " and CPFREFERENCE='" + accno + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and PAYCODE='MOSQ' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noMBMF, " +
                " isnull((Select count(Distinct EMPCODE) from P_HTRX , employee  where EMP_NO=EMPCODE " + strQuery + " and CPFREFERENCE='" + accno + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and PAYCODE='SINDA' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noSINDA, " +
                " isnull((Select count(Distinct EMPCODE) from P_HTRX , employee  where EMP_NO=EMPCODE " + strQuery + " and CPFREFERENCE='" + accno + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and PAYCODE='EUCF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noECF, " +
                " isnull((Select count(Distinct EMPCODE) from P_HTRX , employee  where EMP_NO=EMPCODE " + strQuery + " and CPFREFERENCE='" + accno + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and PAYCODE='COMC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noCC, " +
                " isnull((Select count(Distinct EMPCODE) from P_HTRX , employee  where EMP_NO=EMPCODE " + strQuery + " and CPFREFERENCE='" + accno + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and PAYCODE='SDF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noSDF, " +
                " isnull((Select count(Distinct EMPCODE) from P_HTRX , employee  where EMP_NO=EMPCODE " + strQuery + " and CPFREFERENCE='" + accno + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and PAYCODE='FWL' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noFWL,  " +
                "  Abs( " +
                " Isnull((Select sum(isnull(AMT_EE,0) ) from P_HTRX, employee  where EMP_NO=EMPCODE " + strQuery + " and CPFREFERENCE='" + accno + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and PAYCODE='TOTAL_CPF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0)  " +
                "  -  " +
                " isnull((Select sum(isnull(AMT_EE,0) ) from P_HTRX, employee  where EMP_NO=EMPCODE " + strQuery + " and CPFREFERENCE='" + accno + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and PAYCODE='VOLCPF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0)  " +
                "   ) as totCPF, " +

                " isnull((Select Abs(sum(isnull(AMT_EE,0)))   from P_HTRX , employee  where EMP_NO=EMPCODE " + strQuery + " and Period='" + strLogPeriod.Substring(0, 6) + "' and CPFREFERENCE='" + accno + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and PAYCODE='CDAC' ),0) as totCDAC, " +
                " isnull((Select Abs(sum(isnull(AMT_EE,0)))  from P_HTRX , employee  where EMP_NO=EMPCODE " + strQuery + " and Period='" + strLogPeriod.Substring(0, 6) + "' and CPFREFERENCE='" + accno + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and PAYCODE='MOSQ' ),0) as totMBMF, " +
                " isnull((Select Abs(sum(isnull(AMT_EE,0)))  from P_HTRX , employee  where EMP_NO=EMPCODE " + strQuery + " and Period='" + strLogPeriod.Substring(0, 6) + "' and CPFREFERENCE='" + accno + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and PAYCODE='SINDA' ),0) as totSINDA, " +
                " isnull((Select Abs(sum(isnull(AMT_EE,0)))  from P_HTRX , employee  where EMP_NO=EMPCODE " + strQuery + " and Period='" + strLogPeriod.Substring(0, 6) + "' and CPFREFERENCE='" + accno + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and PAYCODE='EUCF' ),0) as totECF, " +
                " isnull((Select Abs(sum(isnull(AMT_EE,0)))  from P_HTRX , employee  where EMP_NO=EMPCODE " + strQuery + " and Period='" + strLogPeriod.Substring(0, 6) + "' and CPFREFERENCE='" + accno + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and PAYCODE='COMC' ),0) * " + WebNumCommFactorValue + " * (-1) as totCC, " +
                " isnull((Select Abs(sum(isnull(AMT_ER,0)) ) from P_HTRX , employee  where EMP_NO=EMPCODE " + strQuery + " and CPFREFERENCE='" + accno + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and PAYCODE='SDF' ),0) as totSDF, " +
                " isnull((Select Abs(sum(isnull(AMT_ER,0)) ) from P_HTRX , employee  where EMP_NO=EMPCODE " + strQuery + " and CPFREFERENCE='" + accno + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and Period='" + strLogPeriod.Substring(0, 6) + "' and PAYCODE='FWL' ),0) + " +
                " " + WebNumAddFWLValue + " as totFWL, " +
                " " + WebNumAddFWLValue + " as AddFWL, " +
                " " + WebNumCommFactorValue + " as totCommFactor, " +
                " " + WebNumInterestFWLValue + " as totFWLp, " +
                " " + WebNumInterestCPFContValue + " as totCPFp, " +
                " " + WebNumCommFactorValue + " as nFactor " +
                " from STATUTORY " +
                "";


            // These placeholders can only come from the inserted XQuery text, which lets a stored
            // filter refer to the quoted six-character period.
            sSQL = sSQL.Replace("$LOGON_PERIOD$", "'" + strLogPeriod.Substring(0, 6) + "'");
            sSQL = sSQL.Replace("$QueryString$", strQuery);

            bool flag = false;
            Lorrerex.DbUtil.DbConnect dbConnect = new Lorrerex.DbUtil.DbConnect();
            DataTable _Eform = new DataTable();
            _Eform = null;
            // Callers must handle a null result, because it is the only sign that the connection
            // failed.
            if (!dbConnect.OpenConnection(rptToken)) { _Eform = null; return _Eform; }
            // OpenTable loads the rows into dbConnect.dbDataSet under TblName, and the next line
            // fetches the table back by that same name.
            flag = dbConnect.OpenTable(sSQL, TblName);
            _Eform = dbConnect.dbDataSet.Tables[TblName];
            return _Eform;
        }

        /// <summary>
        /// Accepts sign, decimal point and thousands separators under the invariant culture, and
        /// returns "0" for null, empty or unparsable text. Example: "1,234.50" becomes "1234.50",
        /// since decimal keeps its scale, and "abc" becomes "0".
        /// </summary>
        private static string SqlNumber(string value)
        {
            decimal number;
            if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            return "0";
        }
    }
  }
