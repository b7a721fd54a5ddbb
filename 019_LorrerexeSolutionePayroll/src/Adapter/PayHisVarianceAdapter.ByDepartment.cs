/*
 * Builds a per-department comparison of payroll figures between two periods, PeriodFrom and
 * PeriodTo, for the chosen cycles, departments and company. OpenTrxTableByDepartment first runs
 * four queries that load TempTable1 to TempTable4 into DbConn.dbDataSet: transactions and
 * year-to-date wage totals for each period. It then merges their rows into one keyed working
 * table, with the period-from tables filling AMOUNT1 and the period-to tables filling AMOUNT2. It
 * adds department descriptions, computes VARIANCES as AMOUNT2 minus AMOUNT1, drops rows where both
 * amounts print "0", and sets the display descriptions. The sorted result table is added to the
 * same dataset and returned. EscapeSqlLiteral and EscapeSqlList double the single quotes in the
 * values that are pasted into the SQL text.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Data;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Class;
using PayhisProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayhisProfileItem;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;


namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
    public partial class PayHisVarianceAdapter
    {


        /// <summary>
        /// Needs an EPayrollToken object in the current HTTP session, and reads EPayrollSession for
        /// the country and the encryption flag. It returns DbConn.dbDataSet after adding a table
        /// named sTableName to it. DataSet.Tables.Add throws DuplicateNameException if a table with
        /// that name is already there, so a second call on the same connection fails unless that
        /// table was removed first. Query failures do not stop the method: ErrMsg is overwritten by
        /// each failing query, so it ends up holding the message of the last one that failed.
        /// </summary>
        public DataSet OpenTrxTableByDepartment(ref DbConnect DbConn, Boolean bWithTrans
            , PayhisProfileItem itemPayhis, string sTableName)
        {
            // Wage-hiding mode from the session token. With "Y", each query is limited to employee
            // number '' (the EPayrollToken session entry). With "Q", employees matched by the
            // token's extra filter are excluded. Any other value adds no filter.
            string sShowWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            // Pasted raw right after "EMP_NO<>''" inside a subquery, so it must be empty or start
            // with a conjunction such as " and ...", or the SQL becomes invalid.
            string wquery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            // Period-from transactions. When REPORTCODE_M has no TRX entry for the pay code,
            // DESCRIPTION falls back to the trimmed pay code, and underscores are removed in both
            // cases. AMT_EE and AMT_ER go through Query.Decrypt, driven by the session encryption
            // flag. Rows with TRIAL_RUN 'T' are skipped. A NULL TRIAL_RUN is kept by the explicit
            // IS NULL test, because "<> 'T'" alone is unknown for NULL in SQL. Cycle and
            // Department are list strings that EscapeSqlList turns into IN list items.
            string sSql = "select P_HTRX.PAYCODE, P_HTRX.TRANSTYPE, \r\n" +
                          "REPLACE( \r\n" +
                          "CASE\r\n" +
                          "WHEN [Description] IS NULL \r\n" +
                          "THEN RTRIM(P_HTRX.PAYCODE) \r\n" +
                          "ELSE RTRIM([DESCRIPTION]) END,'_','')'DESCRIPTION',\r\n" +
                          Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE," +
                          Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " AMT_ER,DEPARTMENT from P_HTRX " +
                          "left outer join REPORTCODE_M on P_HTRX.PAYCODE=REPORTCODE_M.Code and REPORTCODE_M.CODETYPE='TRX' " +
                          "left outer join EMPLOYEE on P_HTRX.EMPCODE=EMPLOYEE.EMP_NO " +
                          "where P_HTRX.PERIOD='" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "'  " +
                          "and Cycle IN ('" + EscapeSqlList(itemPayhis.Cycle) + "') " +
                          "  and P_HTRX.DEPARTMENT IN ('" + EscapeSqlList(itemPayhis.Department) + "') " +
                          "AND P_HTRX.PAYCODE NOT IN ('FIXED_SDF', 'FIXED_CPF_EE', " +
                          "'FIXED_CPF_ER', 'FIXED_FWL'," +
                          "'ANLV_CUR', 'SICKLV_CUR', 'RESTAMT'," +
                          "'TOTAL_GROSS_WAGE')\r\n" +
                          " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";

            // With the left join to EMPLOYEE, EMPLOYEE.EMP_NO='' drops transaction rows that have
            // no matching employee, since NULL = '' is not true.
            if (sShowWage == "Y")
            {
                sSql += " and EMPLOYEE.EMP_NO='' ";
            }
            // The subquery lists employees that match the session filter, and NOT IN removes them.
            // A transaction row with no matching employee has NULL here, and NOT IN then drops it
            // as well.
            if (sShowWage == "Q")
            {
                sSql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wquery + ") ";
            }

            // Both ReportEngine fragments are appended unchanged at the end of the WHERE clause,
            // so each has to be empty or a complete clause that starts with a conjunction.
            sSql += ReportEngine.XQuery();
            sSql += ReportEngine.UQuery();
            // Loads the result into DbConn.dbDataSet as TempTable1. The merge loops below read it
            // back by that name, so the name has to match.
            bool bResult = MultiCurrencyHelper.OpenTable(DbConn, sSql, bWithTrans, "TempTable1");

            // A failed load only records the message. The later Rows.Count checks still assume the
            // table exists in the dataset.
            if (bResult == false) ErrMsg = DbConn.ErrMsg;

            // Same query as the one before, but for PeriodTo, loaded as TempTable2. The NOT IN pay
            // code list holds the same codes in a different order, so the filtering is identical.
            sSql = "select P_HTRX.PAYCODE, P_HTRX.TRANSTYPE, \r\n" +
                      "REPLACE( \r\n" +
                      "CASE\r\n" +
                      "WHEN [Description] IS NULL \r\n" +
                      "THEN RTRIM(P_HTRX.PAYCODE) \r\n" +
                      "ELSE RTRIM([DESCRIPTION]) END,'_','')'DESCRIPTION',\r\n" +
                      Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE," +
                      Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " AMT_ER," +
                      "DEPARTMENT from P_HTRX " +
                      "left outer join REPORTCODE_M on P_HTRX.PAYCODE=REPORTCODE_M.Code and REPORTCODE_M.CODETYPE='TRX' " +
                      "left outer join EMPLOYEE on P_HTRX.EMPCODE=EMPLOYEE.EMP_NO " +
                      "where P_HTRX.PERIOD='" + EscapeSqlLiteral(itemPayhis.PeriodTo) + "' " +
                      "and Cycle IN ('" + EscapeSqlList(itemPayhis.Cycle) + "') " +
                      " and P_HTRX.DEPARTMENT IN ('" + EscapeSqlList(itemPayhis.Department) + "') " +
                      "AND P_HTRX.PAYCODE NOT IN ( 'FIXED_SDF', 'FIXED_CPF_EE', " +
                      "'FIXED_CPF_ER','FIXED_FWL'," +
                      "'ANLV_CUR','RESTAMT', 'SICKLV_CUR'," +
                      "'TOTAL_GROSS_WAGE')\r\n" +
                      " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";

            // Same wage-hiding filters as for the period-from query, so both periods compare the
            // same set of employees.
            if (sShowWage == "Y")
            {
                sSql += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sShowWage == "Q")
            {
                sSql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wquery + ") ";
            }

            // Same trailing fragments as the first query, in the same position.
            sSql += ReportEngine.XQuery();
            sSql += ReportEngine.UQuery();
            // The second period's transactions become TempTable2, which the AMOUNT2 pass reads.
            bResult = MultiCurrencyHelper.OpenTable(DbConn, sSql, bWithTrans, "TempTable2");

            if (bResult == false) ErrMsg = DbConn.ErrMsg;

            // Period-from year-to-date wages per employee, with department. ISNULL turns missing
            // decrypted values into 0, so the later decimal.Parse calls always get a number. The
            // inner join to employee drops YTDEMPL rows whose EMPSERV left join found nothing,
            // because a NULL EMPSERV.EMP_NO cannot match. Here the ReportEngine fragments sit
            // between the cycle filter and the department filter, not at the end.
            sSql = "select ISNULL(" + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + ", 0) CPFOWWAGE, " +
                "ISNULL(" + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + ", 0) CPFAWWAGE, " +
                "ISNULL(" + Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + ", 0) ACTUAL_AW_PAID, " +
                "DEPARTMENT " +
                "from YTDEMPL " +
                "left outer join EMPSERV on YTDEMPL.EMP_CODE=EMPSERV.EMP_NO and YTDEMPL.PERIOD =EMPSERV.PERIOD " +
                "inner join employee on EMPSERV.EMP_NO = employee.EMP_NO " +
                "where YTDEMPL.PERIOD='" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "' " +
                " and Cycle IN ('" + EscapeSqlList(itemPayhis.Cycle) + "')  " + ReportEngine.XQuery() + ReportEngine.UQuery() +
                "AND DEPARTMENT IN ('" + EscapeSqlList(itemPayhis.Department) + "')";

            // The wage-hiding filter tests YTDEMPL.EMP_CODE here, because these queries join
            // EMPLOYEE through EMPSERV.
            if (sShowWage == "Y")
            {
                sSql += " and YTDEMPL.EMP_CODE='' ";
            }
            if (sShowWage == "Q")
            {
                sSql += " and YTDEMPL.EMP_CODE not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wquery + ") ";
            }

            // Loaded as TempTable3 and merged into AMOUNT1, after the TempTable1 transactions.
            bResult = MultiCurrencyHelper.OpenTable(DbConn, sSql, bWithTrans, "TempTable3");

            if (bResult == false) ErrMsg = DbConn.ErrMsg;

            // Same year-to-date query for PeriodTo, loaded as TempTable4 for the AMOUNT2 side.
            sSql = "select ISNULL(" + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + ", 0) CPFOWWAGE, " +
                 "ISNULL(" + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + ", 0) CPFAWWAGE, " +
                 "ISNULL(" + Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + ", 0) ACTUAL_AW_PAID, " +
                 "DEPARTMENT " +
                 "from YTDEMPL " +
                 "left outer join EMPSERV on YTDEMPL.EMP_CODE=EMPSERV.EMP_NO and YTDEMPL.PERIOD =EMPSERV.PERIOD " +
                    "inner join employee on EMPSERV.EMP_NO = employee.EMP_NO " +
                 "where YTDEMPL.PERIOD='" + EscapeSqlLiteral(itemPayhis.PeriodTo) + "' " +
                 " and Cycle IN ('" + EscapeSqlList(itemPayhis.Cycle) + "')  " + ReportEngine.XQuery() + ReportEngine.UQuery() +
                 "AND DEPARTMENT IN ('" + EscapeSqlList(itemPayhis.Department) + "')";

            // Same employee filter as the period-from year-to-date query, so both sides stay
            // comparable.
            if (sShowWage == "Y")
            {
                sSql += " and YTDEMPL.EMP_CODE='' ";
            }
            if (sShowWage == "Q")
            {
                sSql += " and YTDEMPL.EMP_CODE not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wquery + ") ";
            }

            // Like the other loads, a failure here only sets ErrMsg.
            bResult = MultiCurrencyHelper.OpenTable(DbConn, sSql, bWithTrans, "TempTable4");

            if (bResult == false) ErrMsg = DbConn.ErrMsg;

            // Reads the MVC setting of the payroll profile linked to the report's company. The
            // only use of this value is to decide whether BASICNVC rows are kept.
            sSql = "SELECT MVC FROM PAYPARA1" +
                   "\r\nWHERE PROFILECODE=(select PROFILECODE from Companies_Countries where CompanyCode='" + EscapeSqlLiteral(itemPayhis.Company) + "')";
            string sMvc = string.Empty;
            // The result flag is not checked. If sMvc stays empty, the filters below treat it like
            // "0" and BASICNVC rows are dropped.
            bResult = DbConn.ExecuteScalar(sSql, false, ref sMvc);

            #region "Declaration"

            // Sort bands for INTSORT. Each counter starts at its band's base and goes up by one
            // per new row, so rows keep their arrival order within a band. For example, the first
            // BASIC row gets 0 and the second gets 1, while the first ordinary pay code gets 1000.
            // Ascending order: basic, other pay codes, gross wage, wage base (3000), employee
            // contributions (3500), SOCSO employee (3600), employer contributions (4000), SOCSO
            // employer (4500), SDF/HRD (5000), MSO (6000), FWL (7000, the cpfow counter),
            // year-to-date wage rows (8000), totals (11000) and SOCSO wage (12000). Both periods
            // share the counters.
            int fibasic = 0;
            int fipay = 1000;
            int grosswage = 2000;
            int cpfwage = 3000;
            int cpf = 3500;
            int sdf = 4000;
            int fwl = 5000;
            int mso = 6000;
            int cpfow = 7000;
            int cpfaw = 8000;
            int additionalwage = 9000;
            int actualaw = 10000;
            int totalcpf = 11000;
            int socsoee = 3600;
            int socsoer = 4500;
            int socsow = 12000;
            string sACA = string.Empty;
            string sDescription = string.Empty;
            // Working values for the final pass, where they hold one row's AMOUNT1 and AMOUNT2
            // before the variance is computed.
            decimal totalamt1 = decimal.Zero;
            decimal totalamt2 = decimal.Zero;
            int iSort = 0;

            // The merge target. Rows created by the period-to pass start with AMOUNT1 set to 0 or
            // null, and the final pass turns null amounts into 0.
            DataTable dtVariance = new DataTable(sTableName);
            DataTable dtResult = null;
            dtVariance.Clear();
            DataRow myDataRow = null;

            // DEPARTMENT holds the raw department code while merging. It is only rewritten to
            // "code(description)" after all lookups are done.
            dtVariance.Columns.Add("DEPARTMENT", typeof(String));
            dtVariance.Columns.Add("PAYCODE", typeof(String));
            dtVariance.Columns.Add("CODEDESCR", typeof(String));
            dtVariance.Columns.Add("AMOUNT1", typeof(Decimal));
            dtVariance.Columns.Add("AMOUNT2", typeof(Decimal));
            dtVariance.Columns.Add("VARIANCES", typeof(Decimal));
            dtVariance.Columns.Add("INTSORT", typeof(Int32));
            dtVariance.Columns.Add("TRANSTYPE", typeof(string));

            // The composite key of department, pay code and description is what Rows.Find matches
            // on. That is why one pay code can yield two rows, such as the employee and employer
            // lines, when their descriptions differ. Adding a second row with an equal key throws
            // ConstraintException, so every insert below is preceded by a Find.
            DataColumn[] primaryKey = new DataColumn[3];
            primaryKey[0] = dtVariance.Columns["DEPARTMENT"];
            primaryKey[1] = dtVariance.Columns["PAYCODE"];
            primaryKey[2] = dtVariance.Columns["CODEDESCR"];
            dtVariance.PrimaryKey = primaryKey;
            #endregion
            // Period-from transaction pass. It creates rows and sets or accumulates AMOUNT1.
            if (DbConn.dbDataSet.Tables["TempTable1"].Rows.Count > 0)
            {
                #region "TempTable1"
                for (int iRow = 0; iRow < DbConn.dbDataSet.Tables["TempTable1"].Rows.Count; iRow++)
                {
                    DataRow trxRow = DbConn.dbDataSet.Tables["TempTable1"].Rows[iRow];
                    // Fields are trimmed before they are used as key parts, so trailing padding
                    // from the database does not create separate keys.
                    string sTransType = trxRow["TRANSTYPE"].ToString().Trim();
                    string sDepartment = trxRow["DEPARTMENT"].ToString().Trim();
                    string sPayCode = trxRow["PAYCODE"].ToString().Trim();
                    // The description goes through GetDesc before it becomes part of the key, and
                    // the period-to pass does the same, so both periods produce matching keys.
                    string sDesc = GetDesc(trxRow["DESCRIPTION"].ToString().Trim());
                    // A NULL amount reads as "" through ToString and becomes zero. Any other text
                    // must parse as a decimal, or decimal.Parse throws FormatException.
                    decimal amtEE = trxRow["AMT_EE"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(trxRow["AMT_EE"].ToString().Trim());
                    decimal amtER = trxRow["AMT_ER"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(trxRow["AMT_ER"].ToString().Trim());
                    // Skips rates, leave, payment-method and subtotal codes so they never appear
                    // in the comparison. BASICNVC passes only when the MVC value is non-empty and
                    // not "0". For example, with sMvc "1" a BASICNVC row is processed, and with ""
                    // or "0" it is skipped.
                    if (sPayCode != "VOLCPF" && sPayCode != "HOURLY_RATE" && sPayCode != "NPL_AMT" &&
                        sPayCode != "ABSENT_AMT" && sPayCode != "TOTAL_ALLOWANCE" && sPayCode != "TOTAL_DEDUCTION"
                        && sPayCode != "LATENESS_AMT" && sPayCode != "ANLV_YTD" && sPayCode != "TOTAL_NPL" &&
                        sPayCode != "DAILY_RATE" && sPayCode != "OTAMT" && sPayCode != "BANKAMT" &&
                        sPayCode != "CASHAMT" && sPayCode != "CHEQAMT" && sPayCode != "TOTAL_BONUS"
                        && sPayCode != "HOURLY_RATE" && sPayCode != "DAILY_RATE" && sPayCode != "TOTAL_ALLOWANCE"
                        && sPayCode != "TOTAL_DEDUCTION" && sPayCode != "SICKLV_YTD"
                        && ((sPayCode != "BASICNVC") || (!string.IsNullOrEmpty(sMvc) && !sMvc.Equals("0")))
                        && sPayCode != "TAX_WAGE_NORMAL"
                        && sPayCode != "TOTAL_SOCSO_WAGE" && sPayCode != "TOTAL_TAX_WAGE")
                    {

                        // CPFEMP and EPF_EMP are handled in their own blocks further down, because
                        // each source row there feeds two result rows.
                        if (sPayCode != "CPFEMP" && sPayCode != "EPF_EMP")
                        {

                            // Key for the lookup. For INDONESIA, three codes get a fixed label
                            // both in the key and in sDesc before the Find. This way the key
                            // matches the label stored when such a row was first created.
                            object[] code_description =
                               new object[3] { sDepartment
                                   ,sPayCode
                                   ,sDesc};

                            if (sPayCode == "CPF_WAGE" && EPayrollSession.Country == "INDONESIA")
                                code_description[2] = sDesc = "Taxable Income";
                            if (sPayCode == "FWL" && EPayrollSession.Country == "INDONESIA")
                                code_description[2] = sDesc = "Function";
                            if ((sPayCode == "SDF" || sPayCode == "HRD") && EPayrollSession.Country == "INDONESIA")
                                code_description[2] = sDesc = "Jaminam Kesihatan JST";
                            DataRow foundRow = dtVariance.Rows.Find(code_description);

                            // Merging into an existing row: SDF and HRD add the employer amount,
                            // and every other code adds the employee amount. For example, two
                            // ALLOW rows in one department with AMT_EE 100 and 50 give AMOUNT1 100
                            // after the first and 150 after the second.
                            if (foundRow != null)
                            {
                                if (sPayCode == "SDF" || sPayCode == "HRD")
                                {
                                    foundRow["AMOUNT1"] = decimal.Parse(foundRow["AMOUNT1"].ToString()) + amtER;
                                }
                                if (sPayCode != "SDF" && sPayCode != "HRD")
                                {
                                    foundRow["AMOUNT1"] = decimal.Parse(foundRow["AMOUNT1"].ToString()) + amtEE;
                                }
                            }
                            else
                            {
                                // A new row for an ordinary code is made only when the employee
                                // amount is non-zero, so a first occurrence with AMT_EE 0 creates
                                // nothing. The excluded codes create their rows in the dedicated
                                // branches that follow.
                                if ((sPayCode != "SDF")
                                    && (sPayCode != "HRD")
                                    && (sPayCode != "CPFEMP")
                                    && (sPayCode != "EPF_EMP")
                                    && (sPayCode != "TOTAL_CPF")
                                    && (sPayCode != "TOTAL_SOCSO_WAGE")
                                    && (sPayCode != "TOTAL_EPF")
                                    && (sPayCode != "FWL")
                                    && (sPayCode != "MSO")
                                    && (amtEE != decimal.Zero))
                                {

                                    // Picks the band: BASIC first, then the gross wage, then the
                                    // wage-base codes, with every other code in the 1000 band.
                                    if (sPayCode == "BASIC")
                                    {
                                        iSort = fibasic;
                                        fibasic++;
                                    }
                                    else if (sPayCode == "GROSS_WAGE")
                                    {
                                        iSort = grosswage;
                                        grosswage++;
                                    }
                                    else if (sPayCode == "CPF_WAGE")
                                    {
                                        iSort = cpfwage;
                                        cpfwage++;
                                        sDesc = EPayrollSession.Country == "INDONESIA" ? "Taxable Income" : sDesc;
                                    }
                                    else if (sPayCode == "EPF_WAGE")
                                    {
                                        iSort = cpfwage;
                                        cpfwage++;
                                    }
                                    else
                                    {
                                        iSort = fipay;
                                        fipay++;
                                    }
                                    // AMOUNT2 is left null here. The period-to pass either fills
                                    // it or leaves it for the final pass to set to 0.
                                    myDataRow = dtVariance.NewRow();
                                    myDataRow["DEPARTMENT"] = sDepartment;
                                    myDataRow["PAYCODE"] = sPayCode;
                                    myDataRow["CODEDESCR"] = sDesc;
                                    myDataRow["AMOUNT1"] = amtEE;
                                    myDataRow["INTSORT"] = iSort;
                                    myDataRow["TRANSTYPE"] = sTransType;
                                    dtVariance.Rows.Add(myDataRow);
                                }

                                // SDF and HRD rows carry the employer amount in the 5000 band.
                                // They are created only when that amount is non-zero. For
                                // INDONESIA they get the fixed label that was used in the key.
                                if (sPayCode == "SDF" || sPayCode == "HRD")
                                {
                                    if (amtER != decimal.Zero)
                                    {
                                        iSort = fwl;
                                        fwl++;
                                        myDataRow = null;
                                        myDataRow = dtVariance.NewRow();
                                        myDataRow["DEPARTMENT"] = sDepartment;
                                        myDataRow["PAYCODE"] = sPayCode;
                                        myDataRow["CODEDESCR"] = (EPayrollSession.Country == "INDONESIA" ? "Jaminam Kesihatan JST" : sDesc);
                                        myDataRow["AMOUNT1"] = amtER;
                                        myDataRow["INTSORT"] = iSort;
                                        myDataRow["TRANSTYPE"] = sTransType;
                                        dtVariance.Rows.Add(myDataRow);
                                    }
                                }

                                // MSO rows use the employee amount and the 6000 band.
                                if (sPayCode == "MSO")
                                {
                                    if (amtEE != decimal.Zero)
                                    {
                                        iSort = mso;
                                        mso++;
                                        myDataRow = null;
                                        myDataRow = dtVariance.NewRow();
                                        myDataRow["DEPARTMENT"] = sDepartment;
                                        myDataRow["PAYCODE"] = sPayCode;
                                        myDataRow["CODEDESCR"] = sDesc;
                                        myDataRow["AMOUNT1"] = amtEE;
                                        myDataRow["INTSORT"] = iSort;
                                        myDataRow["TRANSTYPE"] = sTransType;
                                        dtVariance.Rows.Add(myDataRow);
                                    }
                                }
                                // FWL rows use the 7000 band through the cpfow counter, with the
                                // INDONESIA label matching the key built above.
                                if (sPayCode == "FWL")
                                {
                                    if (amtEE != decimal.Zero)
                                    {
                                        iSort = cpfow;
                                        cpfow++;
                                        myDataRow = dtVariance.NewRow();
                                        myDataRow["DEPARTMENT"] = sDepartment;
                                        myDataRow["PAYCODE"] = sPayCode;
                                        myDataRow["CODEDESCR"] = (EPayrollSession.Country == "INDONESIA" ? "Function" : sDesc);
                                        myDataRow["AMOUNT1"] = amtEE;
                                        myDataRow["INTSORT"] = iSort;
                                        myDataRow["TRANSTYPE"] = sTransType;
                                        dtVariance.Rows.Add(myDataRow);
                                    }
                                }

                                // Total rows are created only outside INDONESIA, in the 11000 and
                                // 12000 bands.
                                if (EPayrollSession.Country != "INDONESIA")
                                {
                                    if (sPayCode == "TOTAL_CPF" || sPayCode == "TOTAL_EPF")
                                    {
                                        if (amtEE != decimal.Zero)
                                        {
                                            iSort = totalcpf;
                                            totalcpf++;
                                            myDataRow = dtVariance.NewRow();
                                            myDataRow["DEPARTMENT"] = sDepartment;
                                            myDataRow["PAYCODE"] = sPayCode;
                                            myDataRow["CODEDESCR"] = sDesc;
                                            myDataRow["AMOUNT1"] = amtEE;
                                            myDataRow["INTSORT"] = iSort;
                                            myDataRow["TRANSTYPE"] = sTransType;
                                            dtVariance.Rows.Add(myDataRow);
                                        }
                                    }

                                    if (sPayCode == "TOTAL_SOCSO_WAGE")
                                    {
                                        if (amtEE != decimal.Zero)
                                        {
                                            iSort = socsow;
                                            socsow++;
                                            myDataRow = dtVariance.NewRow();
                                            myDataRow["DEPARTMENT"] = sDepartment;
                                            myDataRow["PAYCODE"] = sPayCode;
                                            myDataRow["CODEDESCR"] = sDesc;
                                            myDataRow["AMOUNT1"] = amtEE;
                                            myDataRow["INTSORT"] = iSort;
                                            myDataRow["TRANSTYPE"] = sTransType;
                                            dtVariance.Rows.Add(myDataRow);
                                        }
                                    }
                                }
                            }
                        }
                        // One CPFEMP source row feeds two rows, which share PAYCODE CPFEMP but
                        // have different labels: an employee row in the 3500 band and an employer
                        // row in the 4000 band. Unlike ordinary codes, both are created even when
                        // the amount is zero. For example, AMT_EE 200 and AMT_ER 340 give
                        // "Employee CPF" 200 and "Employer CPF" 340, or the JHT labels for
                        // INDONESIA.
                        if (sPayCode == "CPFEMP")
                        {
                            object[] code_description =
                               new object[3] { sDepartment
                                   ,sPayCode,
                                   EPayrollSession.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF" };
                            DataRow employeeRow = dtVariance.Rows.Find(code_description);
                            if (employeeRow == null)
                            {
                                myDataRow = dtVariance.NewRow();
                                myDataRow["DEPARTMENT"] = sDepartment;
                                myDataRow["PAYCODE"] = "CPFEMP";
                                myDataRow["CODEDESCR"] = EPayrollSession.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF";
                                myDataRow["AMOUNT1"] = amtEE;
                                myDataRow["INTSORT"] = cpf;
                                myDataRow["TRANSTYPE"] = sTransType;
                                cpf++;
                                dtVariance.Rows.Add(myDataRow);
                            }
                            else
                            {
                                employeeRow["AMOUNT1"] = decimal.Parse(employeeRow["AMOUNT1"].ToString()) + amtEE;
                            }
                            // The employer key differs from the employee key only by its label.
                            // That difference is what lets both rows exist under the same
                            // department and pay code.
                            object[] employerKey =
                               new object[3] { sDepartment
                                   ,sPayCode,
                                   EPayrollSession.Country == "INDONESIA" ? "Employer JHT" : "Employer CPF" };
                            DataRow employerRow = dtVariance.Rows.Find(employerKey);
                            if (employerRow == null)
                            {
                                myDataRow = dtVariance.NewRow();
                                myDataRow["DEPARTMENT"] = sDepartment;
                                myDataRow["PAYCODE"] = "CPFEMP";
                                myDataRow["CODEDESCR"] = EPayrollSession.Country == "INDONESIA" ? "Employer JHT" : "Employer CPF";
                                myDataRow["AMOUNT1"] = amtER;
                                myDataRow["INTSORT"] = sdf;
                                myDataRow["TRANSTYPE"] = sTransType;
                                sdf++;
                                dtVariance.Rows.Add(myDataRow);
                            }
                            else
                            {
                                employerRow["AMOUNT1"] = decimal.Parse(employerRow["AMOUNT1"].ToString()) + amtER;
                            }
                        }

                        // EPF_EMP follows the CPFEMP pattern with fixed EPF labels. The employee
                        // row uses the 3500 band and the employer row the 4000 band, so these rows
                        // sort alongside the CPF ones.
                        if (sPayCode == "EPF_EMP")
                        {
                            object[] employeeKey =
                               new object[3] { sDepartment
                                   ,sPayCode,"Employee EPF"};
                            DataRow employeeRow = dtVariance.Rows.Find(employeeKey);
                            if (employeeRow == null)
                            {
                                myDataRow = dtVariance.NewRow();
                                myDataRow["DEPARTMENT"] = sDepartment;
                                myDataRow["PAYCODE"] = sPayCode;
                                myDataRow["CODEDESCR"] = "Employee EPF";
                                myDataRow["AMOUNT1"] = amtEE;
                                myDataRow["INTSORT"] = cpf;
                                myDataRow["TRANSTYPE"] = sTransType;
                                cpf++;
                                dtVariance.Rows.Add(myDataRow);
                            }
                            else
                            {
                                employeeRow["AMOUNT1"] = decimal.Parse(employeeRow["AMOUNT1"].ToString()) + amtEE;
                            }
                            object[] employerKey =
                               new object[3] { sDepartment
                                   ,sPayCode,"Employer EPF"};
                            DataRow employerRow = dtVariance.Rows.Find(employerKey);
                            if (employerRow == null)
                            {
                                myDataRow = dtVariance.NewRow();
                                myDataRow["DEPARTMENT"] = sDepartment;
                                myDataRow["PAYCODE"] = sPayCode;
                                myDataRow["CODEDESCR"] = "Employer EPF";
                                myDataRow["AMOUNT1"] = amtER;
                                myDataRow["INTSORT"] = sdf;
                                myDataRow["TRANSTYPE"] = sTransType;
                                sdf++;
                                dtVariance.Rows.Add(myDataRow);
                            }
                            else
                            {
                                employerRow["AMOUNT1"] = decimal.Parse(employerRow["AMOUNT1"].ToString()) + amtER;
                            }

                        }

                        // SOCSO_EMP is split the same way, using its own bands: 3600 for the
                        // employee part and 4500 for the employer part.
                        if (sPayCode == "SOCSO_EMP")
                        {
                            object[] employeeKey =
                               new object[3] { sDepartment
                                   ,sPayCode,"Employee SOCSO"};
                            DataRow employeeRow = dtVariance.Rows.Find(employeeKey);
                            if (employeeRow == null)
                            {
                                myDataRow = dtVariance.NewRow();
                                myDataRow["DEPARTMENT"] = sDepartment;
                                myDataRow["PAYCODE"] = sPayCode;
                                myDataRow["CODEDESCR"] = "Employee SOCSO";
                                myDataRow["AMOUNT1"] = amtEE;
                                myDataRow["INTSORT"] = socsoee;
                                myDataRow["TRANSTYPE"] = sTransType;
                                socsoee++;
                                dtVariance.Rows.Add(myDataRow);
                            }
                            else
                            {
                                employeeRow["AMOUNT1"] = decimal.Parse(employeeRow["AMOUNT1"].ToString()) + amtEE;
                            }
                            object[] employerKey =
                               new object[3] { sDepartment
                                   ,sPayCode,"Employer SOCSO"};
                            DataRow employerRow = dtVariance.Rows.Find(employerKey);
                            if (employerRow == null)
                            {
                                myDataRow = dtVariance.NewRow();
                                myDataRow["DEPARTMENT"] = sDepartment;
                                myDataRow["PAYCODE"] = sPayCode;
                                myDataRow["CODEDESCR"] = "Employer SOCSO";
                                myDataRow["AMOUNT1"] = amtER;
                                myDataRow["INTSORT"] = socsoer;
                                myDataRow["TRANSTYPE"] = sTransType;
                                socsoer++;
                                dtVariance.Rows.Add(myDataRow);
                            }
                            else
                            {
                                employerRow["AMOUNT1"] = decimal.Parse(employerRow["AMOUNT1"].ToString()) + amtER;
                            }

                        }

                    }
                }
                #endregion
            }

            // Period-from year-to-date wages, merged after the transactions and before any
            // period-to data. Ordinary and additional wage rows are built only outside INDONESIA
            // and MALAYSIA, while ACTUAL_AW_PAID rows are built for every country. New rows are
            // added only for non-zero values, and later rows for the same department are added
            // onto the existing amount.
            if (DbConn.dbDataSet.Tables["TempTable3"].Rows.Count > 0)
            {
                #region "TempTable3"
                for (int iRow = 0; iRow < DbConn.dbDataSet.Tables["TempTable3"].Rows.Count; iRow++)
                {
                    DataRow ytdRow = DbConn.dbDataSet.Tables["TempTable3"].Rows[iRow];
                    string sDepartment = ytdRow["DEPARTMENT"].ToString().Trim();
                    DataRow foundRow = null;
                    // Each source row is one employee's figures, so these Finds accumulate all
                    // employees of a department into one row per wage type.
                    if (EPayrollSession.Country != "INDONESIA" && EPayrollSession.Country != "MALAYSIA")
                    {
                        object[] owKey =
                          new object[3] { sDepartment
                              ,"CPFOWWAGE","CPF Ordinary Wages"};
                        foundRow = dtVariance.Rows.Find(owKey);
                        if (foundRow == null)
                        {
                            // ISNULL in the query guarantees a value, so the parse sees at least
                            // 0. A zero total on the first occurrence creates no row.
                            if (decimal.Parse(ytdRow["CPFOWWAGE"].ToString()) != decimal.Zero)
                            {
                                myDataRow = dtVariance.NewRow();
                                myDataRow["DEPARTMENT"] = sDepartment;
                                myDataRow["PAYCODE"] = "CPFOWWAGE";
                                myDataRow["CODEDESCR"] = "CPF Ordinary Wages";
                                // The value is assigned as text, and the Decimal column converts
                                // it on assignment. TRANSTYPE stays null for these derived rows.
                                myDataRow["AMOUNT1"] = ytdRow["CPFOWWAGE"].ToString();
                                myDataRow["INTSORT"] = cpfaw;
                                cpfaw++;
                                dtVariance.Rows.Add(myDataRow);
                            }
                        }
                        else
                        {
                            // The blank check guards against a null AMOUNT1 before adding this
                            // employee's value.
                            foundRow["AMOUNT1"] = (foundRow["AMOUNT1"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(foundRow["AMOUNT1"].ToString())) + decimal.Parse(ytdRow["CPFOWWAGE"].ToString());
                        }
                        object[] awKey =
                         new object[3] { sDepartment
                              ,"CPFAWWAGE","CPF Additional Wages"};
                        // The additional-wage row is found and grown in the same way as the
                        // ordinary-wage row, just under its own fixed key.
                        DataRow awRow = dtVariance.Rows.Find(awKey);
                        if (awRow == null)
                        {
                            if (decimal.Parse(ytdRow["CPFAWWAGE"].ToString()) != decimal.Zero)
                            {
                                myDataRow = dtVariance.NewRow();
                                myDataRow["DEPARTMENT"] = sDepartment;
                                myDataRow["PAYCODE"] = "CPFAWWAGE";
                                myDataRow["CODEDESCR"] = "CPF Additional Wages";
                                myDataRow["AMOUNT1"] = ytdRow["CPFAWWAGE"].ToString();
                                myDataRow["INTSORT"] = cpfaw;
                                additionalwage++;
                                dtVariance.Rows.Add(myDataRow);
                            }
                        }
                        else
                        {
                            awRow["AMOUNT1"] = (awRow["AMOUNT1"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(awRow["AMOUNT1"].ToString())) + decimal.Parse(ytdRow["CPFAWWAGE"].ToString());
                        }
                    }
                    // This key has no country condition, so the actual additional wage line is
                    // built in every country.
                    object[] actualKey =
                          new object[3] { sDepartment
                              ,"ACTUAL_AW_PAID","Actual Additional Wages"};
                    DataRow actualRow = dtVariance.Rows.Find(actualKey);
                    if (actualRow == null)
                    {
                        if (decimal.Parse(ytdRow["ACTUAL_AW_PAID"].ToString()) != decimal.Zero)
                        {
                            myDataRow = dtVariance.NewRow();
                            myDataRow["DEPARTMENT"] = sDepartment;
                            myDataRow["PAYCODE"] = "ACTUAL_AW_PAID";
                            myDataRow["CODEDESCR"] = "Actual Additional Wages";
                            myDataRow["AMOUNT1"] = ytdRow["ACTUAL_AW_PAID"].ToString();
                            myDataRow["INTSORT"] = cpfaw;
                            actualaw++;
                            dtVariance.Rows.Add(myDataRow);
                        }
                    }
                    else
                    {
                        // Same accumulation rule as above: a blank current value counts as zero.
                        actualRow["AMOUNT1"] = (actualRow["AMOUNT1"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(actualRow["AMOUNT1"].ToString())) + decimal.Parse(ytdRow["ACTUAL_AW_PAID"].ToString());
                    }
                }
                #endregion
            }

            // Period-to transaction pass. It mirrors the first pass but writes AMOUNT2. Rows that
            // already exist from period-from get AMOUNT2 added. Because that column starts null on
            // those rows, the blank checks begin the sum from this row's amount. Rows seen only in
            // this period are created with AMOUNT1 0.
            if (DbConn.dbDataSet.Tables["TempTable2"].Rows.Count > 0)
            {
                #region "TempTable2"
                for (int iRow = 0; iRow < DbConn.dbDataSet.Tables["TempTable2"].Rows.Count; iRow++)
                {
                    DataRow trxRow = DbConn.dbDataSet.Tables["TempTable2"].Rows[iRow];
                    string sTransType = trxRow["TRANSTYPE"].ToString().Trim();
                    string sDepartment = trxRow["DEPARTMENT"].ToString().Trim();
                    string sPayCode = trxRow["PAYCODE"].ToString().Trim();
                    string sDesc = GetDesc(trxRow["DESCRIPTION"].ToString().Trim());
                    decimal amtEE = trxRow["AMT_EE"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(trxRow["AMT_EE"].ToString().Trim());
                    decimal amtER = trxRow["AMT_ER"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(trxRow["AMT_ER"].ToString().Trim());

                    // This filter also excludes SHIFTAMT, which the period-from filter lets
                    // through. SHIFTAMT rows therefore only ever get an AMOUNT1 value.
                    if (sPayCode != "VOLCPF" && sPayCode != "HOURLY_RATE" && sPayCode != "NPL_AMT" &&
                        sPayCode != "SHIFTAMT" &&
                        sPayCode != "ABSENT_AMT" && sPayCode != "TOTAL_ALLOWANCE" && sPayCode != "TOTAL_DEDUCTION"
                        && sPayCode != "LATENESS_AMT" && sPayCode != "ANLV_YTD" && sPayCode != "TOTAL_NPL" &&
                        sPayCode != "DAILY_RATE" && sPayCode != "OTAMT" && sPayCode != "BANKAMT" &&
                        sPayCode != "CASHAMT" && sPayCode != "CHEQAMT" && sPayCode != "TOTAL_BONUS"
                        && sPayCode != "HOURLY_RATE" && sPayCode != "DAILY_RATE" && sPayCode != "TOTAL_ALLOWANCE" &&
                        sPayCode != "TOTAL_DEDUCTION"
                        && sPayCode != "SICKLV_YTD"
                        && ((sPayCode != "BASICNVC") || (!string.IsNullOrEmpty(sMvc) && !sMvc.Equals("0")))
                        && sPayCode != "TAX_WAGE_NORMAL"
                        && sPayCode != "TOTAL_SOCSO_WAGE" && sPayCode != "TOTAL_TAX_WAGE")
                    {

                        if (sPayCode != "CPFEMP" && sPayCode != "EPF_EMP")
                        {
                            // The key must be built exactly like the first pass's key, including
                            // the INDONESIA relabelling, or the period-to amount would land in a
                            // separate row instead of beside AMOUNT1.
                            object[] code_description =
                               new object[3] { sDepartment
                                   ,sPayCode
                                   ,sDesc};

                            if (sPayCode == "CPF_WAGE" && EPayrollSession.Country == "INDONESIA")
                                code_description[2] = sDesc = "Taxable Income";
                            if (sPayCode == "FWL" && EPayrollSession.Country == "INDONESIA")
                                code_description[2] = sDesc = "Function";
                            if ((sPayCode == "SDF" || sPayCode == "HRD") && EPayrollSession.Country == "INDONESIA")
                                code_description[2] = sDesc = "Jaminam Kesihatan JST";
                            DataRow foundRow = dtVariance.Rows.Find(code_description);
                            if (foundRow != null)
                            {
                                // Example: ALLOW has AMOUNT1 150 and null AMOUNT2. A period-to row
                                // with AMT_EE 120 sets AMOUNT2 to 120, and a second one with 30
                                // makes it 150.
                                if (sPayCode != "SDF" && sPayCode != "HRD")
                                {
                                    if (foundRow["AMOUNT2"].ToString().Trim() == "")
                                    {
                                        foundRow["AMOUNT2"] = amtEE;
                                    }
                                    else
                                    {
                                        foundRow["AMOUNT2"] = decimal.Parse(foundRow["AMOUNT2"].ToString()) + amtEE;
                                    }
                                }

                                if (sPayCode == "SDF" || sPayCode == "HRD")
                                {
                                    if (foundRow["AMOUNT2"].ToString() == "")
                                    {
                                        foundRow["AMOUNT2"] = amtER;
                                    }
                                    else
                                    {
                                        foundRow["AMOUNT2"] = decimal.Parse(foundRow["AMOUNT2"].ToString()) + amtER;
                                    }
                                }


                            }
                            else
                            {
                                // Compared with the first pass, three more codes are excluded from
                                // generic row creation here. As before, a first occurrence needs a
                                // non-zero employee amount.
                                if ((sPayCode != "SDF")
                                    && (sPayCode != "HRD")
                                    && (sPayCode != "CPFEMP")
                                    && (sPayCode != "EPF_EMP")
                                    && (sPayCode != "FWL")
                                    && (sPayCode != "MSO")
                                    && (sPayCode != "TOTAL_CPF")
                                    && (sPayCode != "TOTAL_SOCSO_WAGE")
                                    && (sPayCode != "TOTAL_EPF")
                                    && (sPayCode != "CPFOWage")
                                    && (sPayCode != "CPFAWage")
                                    && (sPayCode != "AdditionEWage")
                                    && (amtEE != decimal.Zero))
                                {
                                    if (sPayCode == "BASIC")
                                    {
                                        iSort = fibasic;
                                        fibasic++;
                                    }
                                    else if (sPayCode == "GROSS_WAGE")
                                    {
                                        iSort = grosswage;
                                        grosswage++;
                                    }
                                    else if (sPayCode == "CPF_WAGE" || sPayCode == "EPF_WAGE")
                                    {
                                        iSort = cpfwage;
                                        cpfwage++;
                                        sDesc = EPayrollSession.Country == "INDONESIA" ? "Taxable Income" : sDesc;
                                    }
                                    else
                                    {
                                        iSort = fipay;
                                        totalamt2 = amtEE;
                                        fipay++;
                                    }
                                    myDataRow = null;
                                    myDataRow = dtVariance.NewRow();
                                    myDataRow["DEPARTMENT"] = sDepartment;
                                    myDataRow["PAYCODE"] = sPayCode;
                                    myDataRow["CODEDESCR"] = sDesc;
                                    // AMOUNT1 is set to 0 explicitly, so a code that exists only
                                    // in the later period shows a variance equal to its full
                                    // amount.
                                    myDataRow["AMOUNT1"] = 0;
                                    myDataRow["AMOUNT2"] = amtEE;
                                    myDataRow["INTSORT"] = iSort;
                                    myDataRow["TRANSTYPE"] = sTransType;
                                    dtVariance.Rows.Add(myDataRow);
                                }

                                // SDF and HRD get an employer-amount row in the 5000 band, as in
                                // the first pass, with AMOUNT1 0.
                                if (sPayCode == "SDF" || sPayCode == "HRD")
                                {
                                    if (amtER != decimal.Zero)
                                    {
                                        iSort = fwl;
                                        fwl++;
                                        myDataRow = null;
                                        myDataRow = dtVariance.NewRow();
                                        myDataRow["DEPARTMENT"] = sDepartment;
                                        myDataRow["PAYCODE"] = sPayCode;
                                        myDataRow["CODEDESCR"] = (EPayrollSession.Country == "INDONESIA" ? "Jaminam Kesihatan JST" : sDesc);
                                        myDataRow["AMOUNT1"] = 0;
                                        myDataRow["AMOUNT2"] = amtER;
                                        myDataRow["INTSORT"] = iSort;
                                        myDataRow["TRANSTYPE"] = sTransType;
                                        dtVariance.Rows.Add(myDataRow);
                                    }
                                }

                                // MSO rows for this period use the employee amount and the 6000
                                // band.
                                if (sPayCode == "MSO")
                                {
                                    if (amtEE != decimal.Zero)
                                    {
                                        iSort = mso;
                                        mso++;
                                        myDataRow = null;
                                        myDataRow = dtVariance.NewRow();
                                        myDataRow["DEPARTMENT"] = sDepartment;
                                        myDataRow["PAYCODE"] = sPayCode;
                                        myDataRow["CODEDESCR"] = sDesc;
                                        myDataRow["AMOUNT1"] = 0;
                                        myDataRow["AMOUNT2"] = amtEE;
                                        myDataRow["INTSORT"] = iSort;
                                        myDataRow["TRANSTYPE"] = sTransType;
                                        dtVariance.Rows.Add(myDataRow);
                                    }
                                }
                                // The row uses sDesc, which was already relabelled for INDONESIA
                                // before the Find.
                                if (sPayCode == "FWL")
                                {
                                    if (amtEE != decimal.Zero)
                                    {
                                        sACA = "FWL";
                                        sDescription = EPayrollSession.Country == "INDONESIA" ? "Function" : "FWL";
                                        iSort = cpfow;
                                        cpfow++;
                                        myDataRow = dtVariance.NewRow();
                                        myDataRow["DEPARTMENT"] = sDepartment;
                                        myDataRow["PAYCODE"] = sPayCode;
                                        myDataRow["CODEDESCR"] = sDesc;
                                        myDataRow["AMOUNT1"] = 0;
                                        myDataRow["AMOUNT2"] = amtEE;
                                        myDataRow["INTSORT"] = iSort;
                                        myDataRow["TRANSTYPE"] = sTransType;
                                        dtVariance.Rows.Add(myDataRow);
                                    }
                                }

                                // Totals outside INDONESIA, created with AMOUNT1 0 when first seen
                                // in this period.
                                if (EPayrollSession.Country != "INDONESIA")
                                {
                                    if (sPayCode == "TOTAL_CPF" || sPayCode == "TOTAL_EPF")
                                    {
                                        if (amtEE != decimal.Zero)
                                        {
                                            iSort = totalcpf;
                                            totalcpf++;
                                            myDataRow = dtVariance.NewRow();
                                            myDataRow["DEPARTMENT"] = sDepartment;
                                            myDataRow["PAYCODE"] = sPayCode;
                                            myDataRow["CODEDESCR"] = sDesc;
                                            myDataRow["AMOUNT1"] = 0;
                                            myDataRow["AMOUNT2"] = amtEE;
                                            myDataRow["INTSORT"] = iSort;
                                            myDataRow["TRANSTYPE"] = sTransType;
                                            dtVariance.Rows.Add(myDataRow);
                                        }
                                    }

                                    if (sPayCode == "TOTAL_SOCSO_WAGE")
                                    {
                                        if (amtEE != decimal.Zero)
                                        {
                                            iSort = socsow;
                                            socsow++;
                                            myDataRow = dtVariance.NewRow();
                                            myDataRow["DEPARTMENT"] = sDepartment;
                                            myDataRow["PAYCODE"] = sPayCode;
                                            myDataRow["CODEDESCR"] = sDesc;
                                            myDataRow["AMOUNT1"] = 0;
                                            myDataRow["AMOUNT2"] = amtEE;
                                            myDataRow["INTSORT"] = iSort;
                                            myDataRow["TRANSTYPE"] = sTransType;
                                            dtVariance.Rows.Add(myDataRow);
                                        }
                                    }
                                }
                            }
                        }
                        // The employee/employer split matches the first pass, so its keys meet the
                        // rows created there. If a split row was not seen in period-from, it is
                        // created with AMOUNT1 0.
                        if (sPayCode == "CPFEMP")
                        {
                            object[] employeeKey =
                              new object[3] { sDepartment
                                  ,sPayCode,
                                  EPayrollSession.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF" };
                            DataRow foundRow = dtVariance.Rows.Find(employeeKey);
                            if (foundRow == null)
                            {
                                myDataRow = dtVariance.NewRow();
                                myDataRow["DEPARTMENT"] = sDepartment;
                                myDataRow["PAYCODE"] = "CPFEMP";
                                myDataRow["CODEDESCR"] = EPayrollSession.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF";
                                myDataRow["AMOUNT1"] = 0;
                                myDataRow["AMOUNT2"] = amtEE;
                                myDataRow["INTSORT"] = cpf;
                                myDataRow["TRANSTYPE"] = sTransType;
                                cpf++;
                                dtVariance.Rows.Add(myDataRow);
                            }
                            else
                            {
                                if (foundRow["AMOUNT2"].ToString() == "")
                                {
                                    foundRow["AMOUNT2"] = amtEE;
                                }
                                else
                                {
                                    foundRow["AMOUNT2"] = decimal.Parse(foundRow["AMOUNT2"].ToString()) + amtEE;
                                }
                            }
                            // Reuses foundRow for the employer half. This lookup runs whether or
                            // not the employee half was found.
                            object[] employerKey =
                               new object[3] { sDepartment
                                   ,sPayCode,
                                   EPayrollSession.Country == "INDONESIA" ? "Employer JHT" : "Employer CPF" };
                            foundRow = dtVariance.Rows.Find(employerKey);
                            if (foundRow == null)
                            {
                                myDataRow = dtVariance.NewRow();
                                myDataRow["DEPARTMENT"] = sDepartment;
                                myDataRow["PAYCODE"] = "CPFEMP";
                                myDataRow["CODEDESCR"] = EPayrollSession.Country == "INDONESIA" ? "Employer JHT" : "Employer CPF";
                                myDataRow["AMOUNT1"] = 0;
                                myDataRow["AMOUNT2"] = (amtER);
                                myDataRow["INTSORT"] = sdf;
                                myDataRow["TRANSTYPE"] = sTransType;
                                dtVariance.Rows.Add(myDataRow);
                            }
                            else
                            {
                                if (foundRow["AMOUNT2"].ToString() == "")
                                {
                                    foundRow["AMOUNT2"] = amtER;
                                }
                                else
                                {
                                    foundRow["AMOUNT2"] = decimal.Parse(foundRow["AMOUNT2"].ToString()) + amtER;
                                }
                            }
                        }

                        // EPF_EMP split for the second period, keyed by the same fixed labels as
                        // in the first pass.
                        if (sPayCode == "EPF_EMP")
                        {
                            object[] employeeKey =
                              new object[3] { sDepartment
                                  ,sPayCode,
                                   "Employee EPF" };
                            DataRow foundRow = dtVariance.Rows.Find(employeeKey);
                            if (foundRow == null)
                            {
                                myDataRow = dtVariance.NewRow();
                                myDataRow["DEPARTMENT"] = sDepartment;
                                myDataRow["PAYCODE"] = sPayCode;
                                myDataRow["CODEDESCR"] = "Employee EPF";
                                myDataRow["AMOUNT1"] = 0;
                                myDataRow["AMOUNT2"] = (amtEE);
                                myDataRow["INTSORT"] = cpf;
                                myDataRow["TRANSTYPE"] = sTransType;
                                cpf++;
                                dtVariance.Rows.Add(myDataRow);
                            }
                            else
                            {
                                if (foundRow["AMOUNT2"].ToString() == "")
                                {
                                    foundRow["AMOUNT2"] = (amtEE);
                                }
                                else
                                {
                                    foundRow["AMOUNT2"] = decimal.Parse(foundRow["AMOUNT2"].ToString()) + (amtEE);
                                }
                            }
                            // The employer EPF row accumulates amtER into AMOUNT2, or is created
                            // in the 4000 band with AMOUNT1 0.
                            object[] employerKey =
                               new object[3] { sDepartment
                                   ,sPayCode,"Employer EPF" };
                            foundRow = dtVariance.Rows.Find(employerKey);
                            if (foundRow == null)
                            {
                                myDataRow = dtVariance.NewRow();
                                myDataRow["DEPARTMENT"] = sDepartment;
                                myDataRow["PAYCODE"] = sPayCode;
                                myDataRow["CODEDESCR"] = "Employer EPF";
                                myDataRow["AMOUNT1"] = 0;
                                myDataRow["AMOUNT2"] = amtER;
                                myDataRow["INTSORT"] = sdf;
                                myDataRow["TRANSTYPE"] = sTransType;
                                dtVariance.Rows.Add(myDataRow);
                            }
                            else
                            {
                                if (foundRow["AMOUNT2"].ToString() == "")
                                {
                                    foundRow["AMOUNT2"] = (amtER);
                                }
                                else
                                {
                                    foundRow["AMOUNT2"] = decimal.Parse(foundRow["AMOUNT2"].ToString()) + amtER;
                                }
                            }

                        }


                        // SOCSO_EMP split for the second period, keyed like the first pass.
                        if (sPayCode == "SOCSO_EMP")
                        {
                            object[] employeeKey =
                               new object[3] { sDepartment
                                   ,sPayCode,
                                    "Employee SOCSO" };
                            DataRow foundRow = dtVariance.Rows.Find(employeeKey);
                            if (foundRow == null)
                            {
                                myDataRow = dtVariance.NewRow();
                                myDataRow["DEPARTMENT"] = sDepartment;
                                myDataRow["PAYCODE"] = sPayCode;
                                myDataRow["CODEDESCR"] = "Employee SOCSO";
                                myDataRow["AMOUNT1"] = 0;
                                myDataRow["AMOUNT2"] = (amtEE);
                                myDataRow["INTSORT"] = socsoee;
                                myDataRow["TRANSTYPE"] = sTransType;
                                socsoee++;
                                dtVariance.Rows.Add(myDataRow);
                            }
                            else
                            {
                                if (foundRow["AMOUNT2"].ToString() == "")
                                {
                                    foundRow["AMOUNT2"] = (amtEE);
                                }
                                else
                                {
                                    foundRow["AMOUNT2"] = decimal.Parse(foundRow["AMOUNT2"].ToString()) + (amtEE);
                                }
                            }
                            // Employer SOCSO for this period: either an existing row gains
                            // AMOUNT2, or a new row takes the 4500 band value.
                            object[] employerKey =
                               new object[3] { sDepartment
                                   ,sPayCode,
                                   "Employer SOCSO" };
                            foundRow = dtVariance.Rows.Find(employerKey);
                            if (foundRow == null)
                            {
                                myDataRow = dtVariance.NewRow();
                                myDataRow["DEPARTMENT"] = sDepartment;
                                myDataRow["PAYCODE"] = sPayCode;
                                myDataRow["CODEDESCR"] = "Employer SOCSO";
                                myDataRow["AMOUNT1"] = 0;
                                myDataRow["AMOUNT2"] = amtER;
                                myDataRow["INTSORT"] = socsoer;
                                myDataRow["TRANSTYPE"] = sTransType;
                                dtVariance.Rows.Add(myDataRow);
                            }
                            else
                            {
                                if (foundRow["AMOUNT2"].ToString() == "")
                                {
                                    foundRow["AMOUNT2"] = (amtER);
                                }
                                else
                                {
                                    foundRow["AMOUNT2"] = decimal.Parse(foundRow["AMOUNT2"].ToString()) + (amtER);
                                }
                            }

                        }
                    }
                }
                #endregion
            }

            // Period-to year-to-date wages, merged into AMOUNT2 with the same country gating and
            // non-zero creation rule as TempTable3.
            if (DbConn.dbDataSet.Tables["TempTable4"].Rows.Count > 0)
            {
                #region "TempTable4"
                for (int iRow = 0; iRow < DbConn.dbDataSet.Tables["TempTable4"].Rows.Count; iRow++)
                {
                    DataRow ytdRow = DbConn.dbDataSet.Tables["TempTable4"].Rows[iRow];
                    string sDepartment = ytdRow["DEPARTMENT"].ToString().Trim();
                    DataRow foundRow = null;
                    if (EPayrollSession.Country != "INDONESIA" && EPayrollSession.Country != "MALAYSIA")
                    {
                        object[] owKey =
                               new object[3] { sDepartment
                                   ,"CPFOWWAGE","CPF Ordinary Wages"};
                        foundRow = dtVariance.Rows.Find(owKey);
                        if (foundRow == null)
                        {
                            if (decimal.Parse(ytdRow["CPFOWWAGE"].ToString()) != decimal.Zero)
                            {
                                myDataRow = dtVariance.NewRow();
                                myDataRow["DEPARTMENT"] = sDepartment;
                                myDataRow["PAYCODE"] = "CPFOWWAGE";
                                myDataRow["CODEDESCR"] = "CPF Ordinary Wages";
                                // AMOUNT1 is left null on rows created here. The final pass turns
                                // it into 0.
                                myDataRow["AMOUNT2"] = ytdRow["CPFOWWAGE"].ToString();
                                myDataRow["INTSORT"] = cpfaw;
                                cpfaw++;
                                dtVariance.Rows.Add(myDataRow);
                            }
                        }
                        else
                        {
                            // When period-from already created this row, its AMOUNT2 is still
                            // null, so the sum starts from zero.
                            foundRow["AMOUNT2"] = (foundRow["AMOUNT2"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(foundRow["AMOUNT2"].ToString())) + decimal.Parse(ytdRow["CPFOWWAGE"].ToString());
                        }
                        object[] awKey =
                               new object[3] { sDepartment
                                   ,"CPFAWWAGE","CPF Additional Wages"};
                        foundRow = dtVariance.Rows.Find(awKey);
                        if (foundRow == null)
                        {
                            if (decimal.Parse(ytdRow["CPFAWWAGE"].ToString()) != decimal.Zero)
                            {
                                myDataRow = dtVariance.NewRow();
                                myDataRow["DEPARTMENT"] = sDepartment;
                                myDataRow["PAYCODE"] = "CPFAWWAGE";
                                myDataRow["CODEDESCR"] = "CPF Additional Wages";
                                myDataRow["AMOUNT2"] = ytdRow["CPFAWWAGE"].ToString();
                                myDataRow["INTSORT"] = cpfaw;
                                additionalwage++;
                                dtVariance.Rows.Add(myDataRow);
                            }
                        }
                        else
                        {
                            foundRow["AMOUNT2"] = (foundRow["AMOUNT2"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(foundRow["AMOUNT2"].ToString())) + decimal.Parse(ytdRow["CPFAWWAGE"].ToString());
                        }
                    }
                    // The actual additional wage line for the second period. Like the first pass,
                    // it is not limited by country.
                    object[] actualKey =
                          new object[3] { sDepartment
                              ,"ACTUAL_AW_PAID","Actual Additional Wages"};
                    foundRow = dtVariance.Rows.Find(actualKey);
                    if (foundRow == null)
                    {
                        if (decimal.Parse(ytdRow["ACTUAL_AW_PAID"].ToString()) != decimal.Zero)
                        {
                            myDataRow = dtVariance.NewRow();
                            myDataRow["DEPARTMENT"] = sDepartment;
                            myDataRow["PAYCODE"] = "ACTUAL_AW_PAID";
                            myDataRow["CODEDESCR"] = "Actual Additional Wages";
                            myDataRow["AMOUNT2"] = ytdRow["ACTUAL_AW_PAID"].ToString();
                            myDataRow["INTSORT"] = cpfaw;
                            actualaw++;
                            dtVariance.Rows.Add(myDataRow);
                        }
                    }
                    else
                    {
                        // Adds this employee's actual additional wage onto the department's
                        // running AMOUNT2.
                        foundRow["AMOUNT2"] = (foundRow["AMOUNT2"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(foundRow["AMOUNT2"].ToString())) + decimal.Parse(ytdRow["ACTUAL_AW_PAID"].ToString());
                    }
                }
                #endregion
            }

            // Retirve Company Description
            CompanynameAdapter Company = new CompanynameAdapter();

            // Final pass over every merged row. It runs after all Finds, because the lookups
            // depend on the raw department codes that this loop rewrites.
            for (int i = 0; i < dtVariance.Rows.Count; i++)
            {
                DataRow theWorkRow = dtVariance.Rows[i];
                string sCompany = theWorkRow["DEPARTMENT"].ToString().Trim();

                // The department code becomes "code(description)" only when the "DEP" lookup
                // returns non-blank text. For example, D01 with description Sales becomes
                // "D01(Sales)". The description is fetched twice: once for the test and once for
                // the value.
                if (Company.GetDescription(ref DbConn, false, sCompany, "DEP").Trim() != "")
                {
                    theWorkRow["DEPARTMENT"] = sCompany + "(" + Company.GetDescription(ref DbConn, false, sCompany, "DEP").Trim() + ")";
                }

                // A blank amount is stored back as 0, so the variance can be computed and the
                // textual "0" test below treats the row as empty on that side.
                if (theWorkRow["AMOUNT2"].ToString() == "")
                {
                    totalamt2 = decimal.Zero;
                    theWorkRow["AMOUNT2"] = 0;
                }
                else
                {
                    totalamt2 = decimal.Parse(theWorkRow["AMOUNT2"].ToString());
                }

                if (theWorkRow["AMOUNT1"].ToString() == "")
                {
                    totalamt1 = decimal.Zero;
                    theWorkRow["AMOUNT1"] = 0;
                }
                else
                {
                    totalamt1 = decimal.Parse(theWorkRow["AMOUNT1"].ToString());
                }

                // Later period minus earlier period. For example, AMOUNT1 150 and AMOUNT2 120 give
                // -30, and a row seen only in period-to with 80 gives 80.
                theWorkRow["VARIANCES"] = totalamt2 - totalamt1;
            }

            // An empty filter returns all rows, ordered by ascending INTSORT, which is the band
            // order described above.
            DataRow[] rows = dtVariance.Select("", "INTSORT");
            dtResult = new DataTable(sTableName);
            // Clone gives the same columns, key and table name as dtVariance, with no rows. It is
            // the table actually filled and returned.
            dtResult = dtVariance.Clone();
            dtResult.Rows.Clear();

            foreach (DataRow row in rows)
            {
                // For most codes, the description is replaced by the pay code lookup. The listed
                // codes keep the labels set during merging, which is what tells the employee and
                // employer rows apart. The assignment changes the row in dtVariance before it is
                // imported.
                if (row["PAYCODE"].ToString() != "BASIC" && row["PAYCODE"].ToString() != "CPFOWWAGE" && row["PAYCODE"].ToString() != "CPFAWWAGE" && row["PAYCODE"].ToString() != "ACTUAL_AW_PAID" && row["PAYCODE"].ToString() != "CPFEMP" && row["PAYCODE"].ToString() != "EPF_EMP" && row["PAYCODE"].ToString() != "SOCSO_EMP" && row["PAYCODE"].ToString() != "MSO")
                {
                    row["CODEDESCR"] = GetPayCodeDescription(DbConn, row["PAYCODE"].ToString());
                }

                // Keeps a row unless both amounts print exactly "0". The comparison is on text, so
                // a zero held with decimal places, such as "0.00", does not count as "0" and the
                // row is kept. ImportRow copies the row's values into dtResult.
                if (row["AMOUNT1"].ToString().Trim() != "0" || row["AMOUNT2"].ToString().Trim() != "0")
                    dtResult.ImportRow(row);
            }

            // BASIC skipped the description lookup above, and here gets the fixed display text
            // "BASIC".
            foreach (DataRow resultRow in dtResult.Rows)
            {
                switch (resultRow["PAYCODE"].ToString())
                {
                    case "BASIC":
                        resultRow["CODEDESCR"] = "BASIC";
                        break;

                }
            }

            // The table returned by ReportEngine.Sorting for CODEDESCR replaces dtResult. That
            // returned table is the one added to the dataset.
            dtResult = ReportEngine.Sorting(dtResult, "CODEDESCR");
            // The caller reads the result from the returned dataset by sTableName, alongside
            // TempTable1 to TempTable4 loaded above.
            DbConn.dbDataSet.Tables.Add(dtResult);
            return DbConn.dbDataSet;
        }

        /// <summary>
        /// Quotes a single SQL string value by doubling each single quote, so O'Neil becomes
        /// O''Neil. Convert.ToString turns a null object into an empty string, which gives ''.
        /// </summary>
        private static string EscapeSqlLiteral(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Takes a list already written as items separated by quote-comma-quote, with optional
        /// spaces around the comma. It doubles quotes inside each item and rejoins them with "','",
        /// and the caller supplies the outer quotes. For example, "D01' , 'D02" splits into D01 and
        /// D02 and becomes D01','D02, so the SQL reads IN ('D01','D02'). A single value passes
        /// through as one item.
        /// </summary>
        private static string EscapeSqlList(object value)
        {
            // The pattern only splits on quote-comma-quote with optional spaces around the comma.
            // A bare comma without quotes stays inside one item.
            string[] items = Regex.Split(Convert.ToString(value), @"'\s*,\s*'");
            return string.Join("','", items.Select(item => item.Replace("'", "''")));
        }
    }
}
