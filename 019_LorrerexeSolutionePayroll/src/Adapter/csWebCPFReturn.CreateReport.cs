/*
 * Produces the CPF return for the session's selected payroll period in two forms: a spreadsheet
 * filled from a template, and a text file built line by line. LoadDataCPFReturn builds one SQL row
 * of employee counts and amount totals per paycode from P_HTRX joined to employee, then bundles it
 * with company, user and setup tables into a DataSet. The CreateReport methods open a template,
 * feed it a DataSet through FlexCelReport and return the workbook, or null on any failure.
 * ProcessFile resets shared instance fields, generates header and summary, adds one detail line
 * per qualifying employee, appends a footer and returns the text held in FileWriterProcess. Every
 * path reads HttpContext session values, so it needs a live request with "EPayrollToken" and
 * "period_selection" set.
 */
using System;
using System.Web;
using System.Data;
using System.Globalization;
using System.Security.Cryptography;
using System.Web.Security;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class csWebCPFReturn
    {
        /// <summary>
        /// Returns null when any of the four numeric inputs fails to parse or when OpenTable
        /// reports failure; otherwise returns a DataSet holding the one-row summary and three
        /// lookup tables. The result feeds CreateReportCPFReturn.
        /// </summary>
        public static DataSet LoadDataCPFReturn(string acctype, string accno, string TblName, string WebNumAddFWLValue, string WebNumCommFactorValue, string WebNumInterestFWLValue, string WebNumInterestCPFContValue, string CPFTYPE)
        {
            DbToken dbConn = new DbToken();
            String Xquery = "";
            // The session cast throws NullReferenceException if no token is stored. A null XQuery
            // becomes a blank. The text is spliced between "EMP_NO=EMPCODE" and "and
            // CPFREFERENCE=" in every subquery, so it must be blank or a whole clause that starts
            // with "and".
            Xquery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (Xquery == null)
            {
                Xquery = " ";
            }
            dbConn = csReportFlex.GetDataConnToken();
            // Null becomes empty, and single quotes are doubled because the value sits inside
            // '...' literals. For example, O'B becomes O''B.
            accno = (accno ?? "").Replace("'", "''");

            // The four values are pasted into the SQL as bare numeric literals, so each is first
            // reduced to invariant decimal text. Input that cannot be read as a number comes back
            // as null.
            WebNumAddFWLValue = ToCPFSqlNumber(WebNumAddFWLValue);
            WebNumCommFactorValue = ToCPFSqlNumber(WebNumCommFactorValue);
            WebNumInterestFWLValue = ToCPFSqlNumber(WebNumInterestFWLValue);
            WebNumInterestCPFContValue = ToCPFSqlNumber(WebNumInterestCPFContValue);
            // One unreadable value is enough to stop here. The caller then runs its template with
            // no data attached.
            if (WebNumAddFWLValue == null || WebNumCommFactorValue == null || WebNumInterestFWLValue == null || WebNumInterestCPFContValue == null)
            {
                return null;
            }

            String suserID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId.ToString().TrimEnd();
            String Period = "20091212";
            // The period "YYYYMM" from the session gets "01" appended so SQL can cast it to a
            // date. For example, "202403" becomes "20240301". Substring(0, 6) turns it back into
            // "202403" to match P_HTRX.Period. If period_selection is null or shorter than four
            // characters, Substring throws ArgumentOutOfRangeException.
            Period = (String)HttpContext.Current.Session["period_selection"] + "01";
            // One row comes from "top 1 ... from STATUTORY", and no STATUTORY column is read, so
            // an empty STATUTORY gives zero rows. Each no* column counts distinct EMPCODE for one
            // paycode. Each tot* column sums amounts, and isnull turns no match into 0. Rows whose
            // AMT_EE+AMT_ER is zero are left out of both. totCPF is |sum TOTAL_CPF − sum VOLCPF|,
            // so 1000 and 200 give 800. totCC is |sum AMT_EE| × factor × −1, so −50 with factor
            // 1.5 gives −75. totSDF and totFWL add both sides, and totFWL also adds AddFWL.
            String sSQLMain = " Select top 1 '" + Convert.ToString("DISKETTE") + "' as cType," +
                " cast('" + Period + "' as DateTime) as Period, '" + accno + "' as REFNO, " +
                " isnull((Select count(Distinct EMPCODE) from P_HTRX, employee " +
                " where EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE in ('TOTAL_CPF','VOLCPF') and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noCPF, " +
                " isnull((Select count(Distinct EMPCODE) from P_HTRX, employee " +
                " where EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='CDAC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noCDAC, " +
                " isnull((Select count(Distinct EMPCODE) from P_HTRX , employee " +
                " where EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='MOSQ' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noMBMF, " +
                " isnull((Select count(Distinct EMPCODE) from P_HTRX , employee " +
                " where EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='SINDA' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noSINDA, " +
                " isnull((Select count(Distinct EMPCODE) from P_HTRX , employee " +
                " where EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='EUCF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noECF, " +
                " isnull((Select count(Distinct EMPCODE) from P_HTRX , employee " +
                " where EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='COMC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noCC, " +
                " isnull((Select count(Distinct EMPCODE) from P_HTRX , employee " +
                " where EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='SDF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noSDF, " +
                " isnull((Select count(Distinct EMPCODE) from P_HTRX , employee " +
                " where EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='FWL' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noFWL,  " +
                "  Abs( Isnull((Select sum(isnull(AMT_EE,0) + isnull(AMT_ER,0)) from P_HTRX, employee " +
                " where EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='TOTAL_CPF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0)   " +
                " - isnull((Select sum(isnull(AMT_EE,0) + isnull(AMT_ER,0)) from P_HTRX, employee " +
                " where EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='VOLCPF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0)   " +
                " ) as totCPF, " +
                " isnull((Select Abs(sum(isnull(AMT_EE,0)))  " +
                " from P_HTRX , employee " +
                " where EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='CDAC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as totCDAC, " +
                " isnull((Select Abs(sum(isnull(AMT_EE,0))) " +
                " from P_HTRX , employee " +
                " where EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='MOSQ' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as totMBMF, " +
                " isnull((Select Abs(sum(isnull(AMT_EE,0))) " +
                " from P_HTRX , employee " +
                " where EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='SINDA' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as totSINDA, " +
                " isnull((Select Abs(sum(isnull(AMT_EE,0))) " +
                " from P_HTRX , employee " +
                " where EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='EUCF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as totECF, " +
                " isnull((Select Abs(sum(isnull(AMT_EE,0))) " +
                " from P_HTRX , employee " +
                " where EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='COMC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) * " + WebNumCommFactorValue + " * (-1) as totCC, " +
                " isnull((Select Abs(sum(isnull(AMT_ER,0)) + sum(isnull(AMT_EE,0))) " +
                " from P_HTRX , employee " +
                " where EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='SDF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as totSDF, " +
                " isnull((Select Abs(sum(isnull(AMT_ER,0)) + sum(isnull(AMT_EE,0))) " +
                " from P_HTRX , employee " +
                " where EMP_NO=EMPCODE " + Xquery + "  and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='FWL' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) + " + WebNumAddFWLValue + " as totFWL, " + WebNumAddFWLValue + " as AddFWL, " + WebNumCommFactorValue + " as totCommFactor, " + WebNumInterestFWLValue + " as totFWLp, " + WebNumInterestCPFContValue + " as totCPFp, " + WebNumCommFactorValue + " as nFactor" +
                           " from STATUTORY ";

                // The match is exact and case-sensitive. Any other CPFTYPE, including null, keeps
                // the query above.
                if (CPFTYPE == "VOL")
                {
                    // This query has the same columns. noCPF counts only VOLCPF. Every other
                    // subquery keeps only EMPCODEs that have any VOLCPF row in the same PERIOD,
                    // taken from the correlated KKH lookup whatever its reference or amount.
                    // totCPF therefore subtracts VOLCPF from TOTAL_CPF for those employees only.
                    sSQLMain = " Select top 1 '" + Convert.ToString("DISKETTE") + "' as cType," +
                    " cast('" + Period + "' as DateTime) as Period, '" + accno + "' as REFNO, " +
                    " isnull((Select count(Distinct EMPCODE) from P_HTRX, employee " +
                    " where EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE in ('VOLCPF') and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noCPF, " +
                    " isnull((Select count(Distinct EMPCODE) from P_HTRX, employee " +
                    " where  EMPCODE in (Select EMPCODE from P_HTRX KKH Where  KKH.PAYCODE='VOLCPF' and KKH.PERIOD=P_HTRX.PERIOD) " +
                    " and EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='CDAC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noCDAC, " +
                    " isnull((Select count(Distinct EMPCODE) from P_HTRX , employee " +
                    " where EMPCODE in (Select EMPCODE from P_HTRX KKH Where  KKH.PAYCODE='VOLCPF' and KKH.PERIOD=P_HTRX.PERIOD) " +
                    " and EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='MOSQ' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noMBMF, " +
                    " isnull((Select count(Distinct EMPCODE) from P_HTRX , employee " +
                    " where EMPCODE in (Select EMPCODE from P_HTRX KKH Where  KKH.PAYCODE='VOLCPF' and KKH.PERIOD=P_HTRX.PERIOD) " +
                    " and EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='SINDA' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noSINDA, " +
                    " isnull((Select count(Distinct EMPCODE) from P_HTRX , employee " +
                    " where EMPCODE in (Select EMPCODE from P_HTRX KKH Where  KKH.PAYCODE='VOLCPF' and KKH.PERIOD=P_HTRX.PERIOD) " +
                    " and EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='EUCF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noECF, " +
                    " isnull((Select count(Distinct EMPCODE) from P_HTRX , employee " +
                    " where EMPCODE in (Select EMPCODE from P_HTRX KKH Where  KKH.PAYCODE='VOLCPF' and KKH.PERIOD=P_HTRX.PERIOD) " +
                    " and EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='COMC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noCC, " +
                    " isnull((Select count(Distinct EMPCODE) from P_HTRX , employee " +
                    " where EMPCODE in (Select EMPCODE from P_HTRX KKH Where  KKH.PAYCODE='VOLCPF' and KKH.PERIOD=P_HTRX.PERIOD) " +
                    " and EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='SDF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noSDF, " +
                    " isnull((Select count(Distinct EMPCODE) from P_HTRX , employee " +
                    " where EMPCODE in (Select EMPCODE from P_HTRX KKH Where  KKH.PAYCODE='VOLCPF' and KKH.PERIOD=P_HTRX.PERIOD) " +
                    " and EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='FWL' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as noFWL,  " +
                    "  Abs( Isnull((Select sum(isnull(AMT_EE,0) + isnull(AMT_ER,0)) from P_HTRX, employee " +
                    " where EMPCODE in (Select EMPCODE from P_HTRX KKH Where  KKH.PAYCODE='VOLCPF' and KKH.PERIOD=P_HTRX.PERIOD) " +
                    " and EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='TOTAL_CPF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0)   " +
                    " - isnull((Select sum(isnull(AMT_EE,0) + isnull(AMT_ER,0)) from P_HTRX, employee " +
                    " where EMPCODE in (Select EMPCODE from P_HTRX KKH Where  KKH.PAYCODE='VOLCPF' and KKH.PERIOD=P_HTRX.PERIOD) " +
                    " and EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='VOLCPF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0)   " +
                    " ) as totCPF, " +
                    " isnull((Select Abs(sum(isnull(AMT_EE,0)))  " +
                    " from P_HTRX , employee " +
                    " where EMPCODE in (Select EMPCODE from P_HTRX KKH Where  KKH.PAYCODE='VOLCPF' and KKH.PERIOD=P_HTRX.PERIOD) " +
                    " and EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='CDAC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as totCDAC, " +
                    " isnull((Select Abs(sum(isnull(AMT_EE,0))) " +
                    " from P_HTRX , employee " +
                    " where EMPCODE in (Select EMPCODE from P_HTRX KKH Where  KKH.PAYCODE='VOLCPF' and KKH.PERIOD=P_HTRX.PERIOD) " +
                    " and EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='MOSQ' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as totMBMF, " +
                    " isnull((Select Abs(sum(isnull(AMT_EE,0))) " +
                    " from P_HTRX , employee " +
                    " where EMPCODE in (Select EMPCODE from P_HTRX KKH Where  KKH.PAYCODE='VOLCPF' and KKH.PERIOD=P_HTRX.PERIOD) " +
                    " and EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='SINDA' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as totSINDA, " +
                    " isnull((Select Abs(sum(isnull(AMT_EE,0))) " +
                    " from P_HTRX , employee " +
                    " where EMPCODE in (Select EMPCODE from P_HTRX KKH Where  KKH.PAYCODE='VOLCPF' and KKH.PERIOD=P_HTRX.PERIOD) " +
                    " and EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='EUCF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as totECF, " +
                    " isnull((Select Abs(sum(isnull(AMT_EE,0))) " +
                    " from P_HTRX , employee " +
                    " where EMPCODE in (Select EMPCODE from P_HTRX KKH Where  KKH.PAYCODE='VOLCPF' and KKH.PERIOD=P_HTRX.PERIOD) " +
                    " and EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='COMC' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) * " + WebNumCommFactorValue + " * (-1) as totCC, " +
                    " isnull((Select Abs(sum(isnull(AMT_ER,0)) + sum(isnull(AMT_EE,0))) " +
                    " from P_HTRX , employee " +
                    " where EMPCODE in (Select EMPCODE from P_HTRX KKH Where  KKH.PAYCODE='VOLCPF' and KKH.PERIOD=P_HTRX.PERIOD) " +
                    " and EMP_NO=EMPCODE " + Xquery + " and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='SDF' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) as totSDF, " +
                    " isnull((Select Abs(sum(isnull(AMT_ER,0)) + sum(isnull(AMT_EE,0))) " +
                    " from P_HTRX , employee " +
                    " where EMPCODE in (Select EMPCODE from P_HTRX KKH Where  KKH.PAYCODE='VOLCPF' and KKH.PERIOD=P_HTRX.PERIOD) " +
                    " and EMP_NO=EMPCODE " + Xquery + "  and CPFREFERENCE='" + accno + "' and Period='" + Period.Substring(0, 6) + "' and Period='" + Period.Substring(0, 6) + "' and PAYCODE='FWL' and ( isnull(AMT_EE,0) + isnull(AMT_ER,0) <> 0 )),0) + " + WebNumAddFWLValue + " as totFWL, " + WebNumAddFWLValue + " as AddFWL, " + WebNumCommFactorValue + " as totCommFactor, " + WebNumInterestFWLValue + " as totFWLp, " + WebNumInterestCPFContValue + " as totCPFp, " + WebNumCommFactorValue + " as nFactor" +
                               " from STATUTORY ";
       }
        // A false result from OpenTable returns null before any table is fetched. The same SQL
        // string is given again to FillDataSetForReport below to get the rows themselves.
        bool bret = csReportFlex.OpenTable(dbConn, sSQLMain, "CPFRPTSUMTABLE");

            if (!bret)
            {
                return null;
            }

            // The four tables are built separately and then added to one set. DataSet.Tables.Add
            // rejects a table that already belongs to another DataSet or repeats a table name, so
            // each fetch must yield its own table.
            DataSet dsRD = new DataSet();
            DataTable dtCPFRPTSUMTABLE = new DataTable();
            DataTable CPFRPT = new DataTable();
            DataTable users = new DataTable();
            DataTable tblsetup = new DataTable();

            // GetCompanyInfoCPFinTable is called twice with the same acctype. The calls differ
            // only in the last argument, "TBLSETUP" here and "TBLCOMP" below.
            tblsetup = csReportFlex.GetCompanyInfoCPFinTable(dbConn, acctype,  "TBLSETUP");
            dtCPFRPTSUMTABLE = csReportFlex.FillDataSetForReport(dbConn, sSQLMain, "CPFRPTSUMTABLE");
            CPFRPT = csReportFlex.GetCompanyInfoCPFinTable(dbConn, acctype, "TBLCOMP");
            users = csReportFlex.GetUserLogoninTable(dbConn, "TBLUSER");
            
            dsRD.Tables.Clear();
            dsRD.Tables.Add(dtCPFRPTSUMTABLE);
            dsRD.Tables.Add(CPFRPT);
            dsRD.Tables.Add(users);
            dsRD.Tables.Add(tblsetup);

            // Trailing spaces are trimmed from UserID and CompanyName after the tables are already
            // in the set; the rows are the same objects, so the change shows in dsRD.
            // DBNull.ToString() gives an empty string, so a null cell becomes "". A missing column
            // throws ArgumentException.
            foreach (DataRow drRD in users.Rows)
            {
                drRD["UserID"] = drRD["UserID"].ToString().TrimEnd();
            }
            foreach (DataRow drRD in CPFRPT.Rows)
            {
                drRD["CompanyName"] = drRD["CompanyName"].ToString().TrimEnd();
            }

            return dsRD;
        }

        /// <summary>
        /// The value is trimmed and parsed with NumberStyles.Float under the invariant culture,
        /// which accepts a sign, a decimal point and an exponent but no thousands separator.
        /// Canonical decimal text is returned, so the output holds only digits, a sign and a point.
        /// For example, " 12.50 " gives "12.50", while "1,200", "0,5", null, empty and out-of-range
        /// input all give null.
        /// </summary>
        private static string ToCPFSqlNumber(string value)
        {
            decimal number;
            if (!decimal.TryParse((value ?? "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return null;
            }
            return number.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A null or empty template name returns null. Otherwise the template is opened and filled
        /// in place by FlexCelReport, and that same XlsFile is returned. If LoadDataCPFReturn
        /// returns null, the report still runs with no tables added. Any exception is caught and
        /// turned into null.
        /// </summary>
        public static FlexCel.Core.ExcelFile CreateReportCPFReturn(string acctype, string accno, string TblName, string WebNumAddFWLValue, string WebNumCommFactorValue, string WebNumInterestFWLValue, string WebNumInterestCPFContValue, String TemplateTemplateFileName, String CPFTYPE)
        {

            try
            {
                
                // A new workbook object is created on each call. Only the FlexCelReport is
                // disposed at the end of the using block. The workbook goes back to the caller.
                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);

                String inFile = TemplateTemplateFileName;
                

                if (!string.IsNullOrEmpty(inFile))
                {
                    xls.Open(inFile);

                    //Step 1. Create a FlexCelReport
                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                    {
                        DataSet dsMain = new DataSet();
                        dsMain = LoadDataCPFReturn(acctype, accno, TblName, WebNumAddFWLValue, WebNumCommFactorValue, WebNumInterestFWLValue, WebNumInterestCPFContValue, CPFTYPE);
                        // dsMain is null when a numeric input is unreadable or OpenTable fails.
                        if (dsMain != null)
                        {
                            fr.AddTable(dsMain);
                        }

                        //Step 2. Run the report
                        fr.Run(xls);

                        return xls;
                    }
                }
                return null;
            }
            catch (Exception exdata)
            {
                // An out-of-memory failure is detected by the text "OutOfMemoryException" in the
                // message, and a garbage collection is forced before returning. Both branches
                // return null, so callers cannot tell the cause from the result.
                if (exdata.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    return null;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// This follows the same template flow as CreateReportCPFReturn but gets its data from
        /// LoadDataCPFReturnNew with ReportType.PivotTable and the caller's connection passed by
        /// ref. accno and acctype are each passed twice. The rate arguments go in as CPF
        /// contribution, FWL interest, then AddFWL, which differs from this method's own parameter
        /// order. WebNumCommFactorValue and TblName are not passed on.
        /// </summary>
        public FlexCel.Core.ExcelFile CreateReportCPFReturnSum(ref DbConnect dbConn, string acctype, string accno, string TblName, string WebNumAddFWLValue, string WebNumCommFactorValue, string WebNumInterestFWLValue, string WebNumInterestCPFContValue, String TemplateTemplateFileName, Boolean ischkExcludeFWL, String CPFTYPE)
        {

            try
            {

                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);

                String inFile = TemplateTemplateFileName;


                if (!string.IsNullOrEmpty(inFile))
                {
                    xls.Open(inFile);

                    //Step 1. Create a FlexCelReport
                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                    {
                        DataSet dsMain = new DataSet();
                        dsMain = LoadDataCPFReturnNew(ref dbConn, ReportType.PivotTable, accno, acctype, WebNumInterestCPFContValue, WebNumInterestFWLValue, WebNumAddFWLValue, accno, acctype, ischkExcludeFWL, CPFTYPE);
                        if (dsMain != null)
                        {
                            fr.AddTable(dsMain);
                        }

                        //Step 2. Run the report
                        fr.Run(xls);

                        return xls;
                    }
                }
                return null;
            }
            catch (Exception exdata)
            {
                // Both branches return null. The OutOfMemoryException text match only adds a
                // forced collection.
                if (exdata.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    return null;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// This follows the same template flow, with data from LoadDataCPFVol, which receives the
        /// same argument layout as the Sum variant apart from CPFTYPE.
        /// </summary>
        public FlexCel.Core.ExcelFile CreateReportCPFReturnVol(ref DbConnect dbConn, string acctype, string accno, string TblName, string WebNumAddFWLValue, string WebNumCommFactorValue, string WebNumInterestFWLValue, string WebNumInterestCPFContValue, String TemplateTemplateFileName, Boolean ischkExcludeFWL)
        {

            try
            {

                FlexCel.XlsAdapter.XlsFile xls = new FlexCel.XlsAdapter.XlsFile(true);

                String inFile = TemplateTemplateFileName;


                if (!string.IsNullOrEmpty(inFile))
                {
                    xls.Open(inFile);

                    //Step 1. Create a FlexCelReport
                    using (FlexCel.Report.FlexCelReport fr = new FlexCel.Report.FlexCelReport())
                    {
                        DataSet dsMain = new DataSet();
                        dsMain = LoadDataCPFVol(ref dbConn, ReportType.PivotTable, accno, acctype, WebNumInterestCPFContValue, WebNumInterestFWLValue, WebNumAddFWLValue, accno, acctype, ischkExcludeFWL);
                        if (dsMain != null)
                        {
                            fr.AddTable(dsMain);
                        }

                        //Step 2. Run the report
                        fr.Run(xls);

                        return xls;
                    }
                }
                return null;
            }
            catch (Exception exdata)
            {
                // Every exception yields null, and a message containing "OutOfMemoryException"
                // first forces a collection.
                if (exdata.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    System.GC.Collect();
                    return null;
                }
                else
                {
                    return null;
                }
            }
        }
       
        /// <summary>
        /// The arguments are copied into instance fields, and ctInit and FileWriterProcess are
        /// reset before any line is generated, so a reused instance starts with empty output and no
        /// pending line break. The returned string is the accumulated FileWriterProcess.
        /// </summary>
        public string ProcessFile(string acctype, string accno, string TblName, string WebNumAddFWLValue, string WebNumCommFactorValue, string WebNumInterestFWLValue, string WebNumInterestCPFContValue, Boolean isFWLExclude, string sortbyitem)
        {
            Boolean flgData = false;

            DbToken dbConn = new DbToken();
            dbConn = csReportFlex.GetDataConnToken();

            ctInit = 0;
            sacctype = acctype;
            saccno = accno;
            sTblName = TblName;
            sWebNumAddFWLValue = WebNumAddFWLValue;
            sWebNumCommFactorValue = WebNumCommFactorValue;
            sWebNumInterestFWLValue = WebNumInterestFWLValue;
            sWebNumInterestCPFContValue = WebNumInterestCPFContValue;
            isExcludeFWL = isFWLExclude;
            FileWriterProcess = "";

            // These run in this order, before the employee query, ahead of all detail lines.
            GenCPFreturnHeader();
            GenCPFreturnSumDetail();

            // The period is wrapped in single quotes for $LOGON_PERIOD$. For example, "202403"
            // becomes "'202403'".
            String qstr = "'" + (String)HttpContext.Current.Session["period_selection"] + "'";
            string Xquery = "";
            Xquery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (Xquery == null)
            {
                Xquery = " ";
            }

            // GetSQLQueryEmp is wrapped as a derived table so that an ORDER BY can be appended.
            // sortbyitem "CPF" orders by FUND_AC_NO; any other value, null included, orders by
            // EMP_NAME.
            string sqlstrmain = "Select * from ( " + GetSQLQueryEmp() + " ) tbltmp ";

            if (sortbyitem == "CPF")
            {
                sqlstrmain = sqlstrmain + " order by FUND_AC_NO ";
            }
            else
            {
                sqlstrmain = sqlstrmain + " order by EMP_NAME ";
            }


            // The placeholders are replaced after the ORDER BY is appended. String.Replace is
            // case-sensitive and replaces every occurrence. $ACCNO$ gets the account number
            // quoted, with its own quotes doubled.
            sqlstrmain = sqlstrmain.Replace("$LOGON_PERIOD$", qstr);
            sqlstrmain = sqlstrmain.Replace("$ACCNO$", "'" + (accno ?? "").Replace("'", "''") + "'");
            sqlstrmain = sqlstrmain.Replace("$QueryString$", Xquery);

            DataTable dttsqlstrmain = new DataTable();
            dttsqlstrmain = csReportFlex.FillDataSetForReport(dbConn, sqlstrmain, "EMPMAINTRX");
            // A detail line is always written when the trimmed EMP_STATUS is neither "F" nor "S".
            // An "F" or "S" employee gets a line only when TOTAL_CPF is non-zero or ISFUND is
            // true. A DBNull TOTAL_CPF makes Convert.ToDecimal throw InvalidCastException, which
            // this method does not catch. The single & evaluates both sides, which gives the same
            // result here because neither side changes anything.
            foreach (DataRow dtEmpRow in dttsqlstrmain.Rows)
            {

                if (dtEmpRow["EMP_STATUS"].ToString().TrimEnd() != "F" & dtEmpRow["EMP_STATUS"].ToString().TrimEnd() != "S")
                {
                    GenCPFReturnDetail(dtEmpRow);
                }
                else
                {
                    if (Convert.ToDecimal(dtEmpRow["TOTAL_CPF"]) != 0)
                    {
                        flgData = true;
                        GenCPFReturnDetail(dtEmpRow);

                    }
                    else if (ISFUND == true)
                    {
                        flgData = true;
                        GenCPFReturnDetail(dtEmpRow);
                    }
                }
            }

            // The footer uses the first employee row as its data row. With no employee rows, no
            // footer is written.
            if (dttsqlstrmain.Rows.Count > 0)
            {
                GenCPFreturnFooter(ref FileWriterProcess, dttsqlstrmain.Rows[0]);
            }

            return FileWriterProcess;
        }


        //Mid CPFreturnFooter
        protected void GenCPFreturnFooter(ref String FileWriterProcess, DataRow dtEmpRow)
        {
            // The footer fields come from OUTDSKCPF_D rows with Code 'CPFRT'. Each row is turned
            // into text by getStrDiskFormula against the given data row and joined in FIELDTYPE
            // order. The BETWEEN is a string comparison, so values such as 'F5' or 'F1A' also fall
            // in range.
            DbToken dbConn = new DbToken();
            dbConn = csReportFlex.GetDataConnToken();

            String Period = (String)HttpContext.Current.Session["period_selection"];
            String sqlstr = "Select Code, FieldType, Formula_Code, Col_From, Col_To, " +
            "[Desc] as Descript, Value as ValueData, Format as FormatData, TRIMFUNCTION, Delimiter from OUTDSKCPF_D " +
            "Where [Code]='CPFRT' and FIELDTYPE between 'F00' and 'F99'  order by FIELDTYPE ";

            DataTable dt = new DataTable();
            dt = csReportFlex.FillDataSetForReport(dbConn, sqlstr, "OUTDSKCPF_D");

            string myDiskLine = "";

            // totRec rises before the footer fields are formatted, so any field that
            // getStrDiskFormula builds from totRec sees a count that includes this line.
            totRec++;
            foreach (DataRow dr in dt.Rows)
            {
                // CPF_TYPE is passed by ref, so a value set while formatting one field carries
                // over to the next field and to later calls.
                myDiskLine += getStrDiskFormula(dr, dtEmpRow, isNewFileType, ref CPF_TYPE);
            }

            if (isNewFileType)
            {
                // In the new file layout the line is padded with spaces to 150 characters. For
                // example, 120 characters get 30 spaces. PadRight never shortens a longer line.
                myDiskLine = myDiskLine.PadRight(150, Convert.ToChar(" "));
            }

            // A line break is added only before lines after the first, so the output never starts
            // with a break. ProcessFile passes its own FileWriterProcess field by ref, so this
            // parameter writes straight into that field.
            if (ctInit > 0)
            {
                FileWriterProcess = FileWriterProcess + "\r\n";
            }
            ctInit++;
            FileWriterProcess = FileWriterProcess + myDiskLine;
        }

    }
}
