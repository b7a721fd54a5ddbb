/*
 * Builds report tables for payroll payment listings from allowance transactions, and for salaries
 * owed after a pay change. OpenTablePaymentProfile composes one SQL statement from a
 * PaymentProfileItem and filters held in the session token, then loads it into a scratch table. It
 * walks the sorted rows once to fill a detail table, a one-row grand-total table and run-length
 * counts per pay description and group, and finally builds a per-paycode count table.
 * OpenTableSuspenseSalaryTable reads each employee's latest new salary and expands its effective
 * month up to PeriodTo with GetPeriodArray, keeping only periods that have no BASIC transaction.
 * Results are added to DbConn.dbDataSet under fixed or caller-given names, which the caller reads
 * back by name after the call.
 */
using System;
using System.Data;
using System.Collections;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter ;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.BO;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;


namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
    public class PaymentAdapter
    {
        /// <summary>
        /// Backing field for ErrMsg.
        /// </summary>
        protected string sErrMsg;

        public MultiCurrencyFAMOUNTHelper MultiCurrencyHelper
        {
            get;
            set;
        }

        /// <summary>
        /// Each adapter starts with its own helper, which callers can replace through
        /// MultiCurrencyHelper before opening tables.
        /// </summary>
        public PaymentAdapter()
        {
            MultiCurrencyHelper = new MultiCurrencyFAMOUNTHelper(false);
        }

        /// <summary>
        /// Holds the failure message of the last OpenTablePaymentProfile call, and is reset to
        /// empty when its query loads.
        /// </summary>
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// Returns false with ErrMsg set when a loaded row cannot be converted, leaving the tables
        /// added so far in the DataSet. GT, PAYCOUNT and COUNTTABLE are added with
        /// DataTableCollection.Add under fixed names, so one DataSet takes one call.
        /// </summary>
        public bool OpenTablePaymentProfile(ref DbConnect DbConn, bool bWithTrans, PaymentProfileItem itemPayment, string sTableName)
        {

            string sqlText = string.Empty;
            string sqlGroupBy = string.Empty;
            // Both settings come from the EPayrollToken stored in the ASP.NET session, so the
            // method must run inside a web request that holds that token, or these reads throw.
            string IsWageHide = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).SIsWageHIde;
            string sUserType = ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).WQUERY;

            // ORDER_NUM starts as a constant zero placeholder, and the real ordinal is computed
            // later in C#. With SSumAllow the frequency and the EE and ER amounts are summed per
            // grouping; otherwise each transaction comes back as stored. Amounts pass through
            // Query.Decrypt when the session marks values as encrypted.
            sqlText = "SELECT CONVERT(INT, '0') ORDER_NUM, EMPLOYEE.EMP_NO, RTRIM(EMPLOYEE.EMP_NAME) EMP_NAME, P_HTRX.PERIOD, P_HTRX.PAYCODE,"
                + "ALLOWNCE.[DESC]," + (itemPayment.PrintRemark == "1" ? @"
 ISNULL(P_HTRX_REMARK.REMARKS,'') REMARKS ," : "")
                + "(ISNULL(" + Query.Decrypt("P_HTRX.RATE", EPayrollSession.IsEncrypt) + " ,0)) RATE, "
                + (itemPayment.SSumAllow ? "SUM(ISNULL(FREQUENCY,0))FREQUENCY,SUM(ISNULL(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + ",0))" : "ISNULL(FREQUENCY,0)FREQUENCY,ISNULL(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + " ,0)") + " AMT_EE,"
                + (itemPayment.SSumAllow ? "SUM(ISNULL(" + Query.Decrypt("P_HTRX.AMT_ER", EPayrollSession.IsEncrypt) + ",0))" : "ISNULL(" + Query.Decrypt("P_HTRX.AMT_ER", EPayrollSession.IsEncrypt) + " ,0)") + " AMT_ER";

            //Get NO of group by
            int nGroupBy = 0;
            // Counts the non-blank grouping fields. For example, GroupBy1 "" with GroupBy2
            // "DEPARTMENT" gives 1.
            nGroupBy = !string.IsNullOrEmpty(itemPayment.GroupBy1) && itemPayment.GroupBy1.Trim() != "" ? nGroupBy + 1 : nGroupBy;
            nGroupBy = !string.IsNullOrEmpty(itemPayment.GroupBy2) && itemPayment.GroupBy2.Trim() != "" ? nGroupBy + 1 : nGroupBy;

            if (nGroupBy == 1)
            {
                // With a single grouping, the field that is set moves into GroupBy1 so that later
                // code only reads GRP1. This changes the caller's item: in the example above
                // GroupBy1 becomes "DEPARTMENT" and GroupBy2 keeps its value.
                itemPayment.GroupBy1 = !string.IsNullOrEmpty(itemPayment.GroupBy1) && itemPayment.GroupBy1.Trim() != "" ? itemPayment.GroupBy1.Trim() : itemPayment.GroupBy2.Trim();
                // The grouping value is a P_HTRX column named by the profile, aliased GRP1 (and
                // GRP2 below) so the row loop can read it under a fixed name.
                sqlText += ", P_HTRX." + itemPayment.GroupBy1.Trim() + " GRP1 ";
                sqlGroupBy = "  P_HTRX." + itemPayment.GroupBy1 + " ";
            }
            else if (nGroupBy == 2)
            {
                sqlText += ", P_HTRX." + itemPayment.GroupBy1.Trim() + " GRP1, ";
                sqlText += "  P_HTRX." + itemPayment.GroupBy2.Trim() + " GRP2 ";
                sqlGroupBy = "  P_HTRX." + itemPayment.GroupBy1 + ", P_HTRX." + itemPayment.GroupBy2 + " ";
            }
            // Remarks are joined on the first of E, M, S or B found in Cycle, checked in that
            // order, and otherwise on the transaction's own cycle; Cycle "M" joins remarks of
            // cycle 'M'. Cycle sits inside one quoted IN item, so several codes must be passed as
            // M','S. Allowance definitions must match the transaction year and be in the year of
            // PeriodFrom or PeriodTo; for example, 202311 to 202402 allows 2023 and 2024. The
            // session filters, the report filters and WQUERY are raw SQL that continues the WHERE
            // clause. IsWageHide "Y" keeps only blank employee numbers, and "Q" removes the
            // employees matched by WQUERY.
            sqlText += @"
FROM EMPLOYEE, ALLOWNCE, P_HTRX " + (itemPayment.PrintRemark == "1" ? @"
 LEFT JOIN P_HTRX_REMARK on P_HTRX_REMARK.EMPCODE=P_HTRX.EMPCODE AND P_HTRX_REMARK.CYCLE=" + (itemPayment.Cycle.Contains("E") ? "'E'"
: itemPayment.Cycle.Contains("M") ? "'M'" : itemPayment.Cycle.Contains("S") ? "'S'" : itemPayment.Cycle.Contains("B") ? "'B'" : "P_HTRX.CYCLE") + " AND P_HTRX_REMARK.PERIOD=P_HTRX.PERIOD AND P_HTRX_REMARK.PAYCODE=P_HTRX.PAYCODE " : "") + @"
WHERE EMPLOYEE.EMP_NO = P_HTRX.EMPCODE AND (P_HTRX.PAYCODE = ALLOWNCE.ALLOW_CODE AND LEFT(P_HTRX.PERIOD,4) = ALLOWNCE.[YEAR]) 
AND ALLOWNCE.[YEAR] IN('" + itemPayment.PeriodFrom.Trim().Substring(0, 4).ToString().Replace("'", "''") + "','" + itemPayment.PeriodTo.Trim().Substring(0, 4).ToString().Replace("'", "''") + @"') 
AND P_HTRX.PERIOD BETWEEN '" + itemPayment.PeriodFrom.Replace("'", "''") + "' AND '" + itemPayment.PeriodTo.Replace("'", "''") + @"' 
AND " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " <> 0 AND P_HTRX.CYCLE IN ('" + itemPayment.Cycle + @"') 
AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) " +
(!string.IsNullOrEmpty(ReportEngine.UQuery()) && ReportEngine.UQuery().Trim() != "" && ReportEngine.UQuery().Trim() != "\r\n" ? "\r\n" + ReportEngine.UQuery().Trim().Replace("\r\n", "") : "")
+ (((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).XQuery != "" ? "\r\n" + ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).XQuery : "")
+ (((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).QueryParamTRX != "" ? "\r\n" + ((EPayrollToken)(System.Web.HttpContext.Current.Session["EPayrollToken"])).QueryParamTRX : "")
+ (IsWageHide == "Y" ? "\r\n AND EMPLOYEE.EMP_NO='' " : IsWageHide == "Q" ? "\r\n AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <> '' " + sUserType + ") " : "")
                + (!string.IsNullOrEmpty(itemPayment.PayCodeScript) ? "\r\n AND P_HTRX.PAYCODE IN (" + itemPayment.PayCodeScript + ") " : "")
                + (!string.IsNullOrEmpty(itemPayment.EmpNoScript) ? "\r\n AND EMPLOYEE.EMP_NO IN (" + itemPayment.EmpNoScript + ") " : "")
                + (itemPayment.IncludeFlag == 1 ? @"
 AND ALLOWNCE.ALLOW_CODE NOT IN('MOSQ', 'CDAC', 'EUCF', 'SINDA') " : "") + @"
AND P_HTRX.TRANSTYPE='ALLOW' ";

            // GROUP BY lists every selected column that is not aggregated, including remarks and
            // grouping columns. Summing therefore merges transactions that share employee, period,
            // paycode, frequency and rate.
            if (itemPayment.SSumAllow)
            {
                sqlText += @"
GROUP BY
EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, P_HTRX.PERIOD, P_HTRX.PAYCODE, ALLOWNCE.[DESC],P_HTRX.FREQUENCY, P_HTRX.RATE " + (itemPayment.PrintRemark == "1" ? ",P_HTRX_REMARK.REMARKS " : "") +
(itemPayment.SSumAllow ? " " : ",P_HTRX.AMT_EE,P_HTRX.AMT_ER") + (!string.IsNullOrEmpty(sqlGroupBy) && sqlGroupBy.Trim() != "" ? ", " + sqlGroupBy : " ");
            }
            // Rows are sorted by the grouping columns first, then by paycode, the employee column
            // named by Orderby, and period. This keeps the rows of one pay item within one group
            // next to each other, which the run-length counting in the row loop depends on.
            sqlText += @"
ORDER BY " + (!string.IsNullOrEmpty(sqlGroupBy) && sqlGroupBy.Trim() != "" ? sqlGroupBy + ", " : " ") + "P_HTRX.PAYCODE ,EMPLOYEE." + itemPayment.Orderby.Trim() + @",PERIOD";

            bool bOk;
            // For "L", every occurrence of the amount names in the statement is switched to the
            // converted columns, aliases included. The loaded columns are then renamed back to
            // AMT_EE and AMT_ER for the code below.
            if (itemPayment.sIsMultiCurrency == "L")
            {
                //ML makes conversion on CV_AMT_EE for base currency
                sqlText = sqlText.Replace("AMT_EE", "CV_AMT_EE");
                sqlText = sqlText.Replace("AMT_ER", "CV_AMT_ER");
                bOk = DbConn.OpenTable(sqlText, bWithTrans, "ADTEMP");
                DbConn.dbDataSet.Tables["ADTEMP"].Columns["CV_AMT_EE"].ColumnName = "AMT_EE";
                DbConn.dbDataSet.Tables["ADTEMP"].Columns["CV_AMT_ER"].ColumnName = "AMT_ER";
                ErrMsg = (!bOk) ? DbConn.ErrMsg : "";
            }
            else
            {
                // Any other mode loads the same statement into ADTEMP through the currency helper.
                bOk = MultiCurrencyHelper.OpenTable(DbConn, sqlText, bWithTrans, "ADTEMP");
                ErrMsg = (!bOk) ? DbConn.ErrMsg : "";
            }

            // The detail table is returned under the caller's name. REMARKS exists only when
            // remarks are printed, matching the guarded writes in the loop.
            DataTable dt = new DataTable(sTableName);
            dt.Columns.Add("ORDER_NUM", typeof(string));
            dt.Columns.Add("EMPNO", typeof(string));
            dt.Columns.Add("EMPNAME", typeof(string));
            dt.Columns.Add("PERIOD", typeof(string));
            dt.Columns.Add("PAYCODE", typeof(string));
            dt.Columns.Add("DESCRIPTION", typeof(string));
            dt.Columns.Add("AMTEE", typeof(double));
            dt.Columns.Add("FREQUENCY", typeof(double));
            dt.Columns.Add("RATE", typeof(double));
            if (itemPayment.PrintRemark == "1") dt.Columns.Add("REMARKS", typeof(string));
            dt.Columns.Add("GROUPBY1", typeof(string));
            dt.Columns.Add("DESCR1", typeof(string));
            dt.Columns.Add("GROUPBY2", typeof(string));
            dt.Columns.Add("DESCR2", typeof(string));
            DbConn.dbDataSet.Tables.Add(dt);

            // Grand totals live in one row added up front so they can be written at Rows[0].
            // FREQUENCY defaults to 0, while RATE and Total stay null when no rows are loaded.
            DataTable dtPayGT = new DataTable();
            dtPayGT.TableName = "GT";
            dtPayGT.Columns.Add("FREQUENCY", typeof(double));
            dtPayGT.Columns.Add("RATE", typeof(double));
            dtPayGT.Columns.Add("Total", typeof(double));
            dtPayGT.Columns[0].DefaultValue = 0;
            DataRow drPayGT = dtPayGT.NewRow();
            dtPayGT.Rows.Add(drPayGT);
            DbConn.dbDataSet.Tables.Add(dtPayGT);

            // Receives one row per run of consecutive detail rows that share a pay description and
            // group keys. GROUP2 exists only with two groupings.
            DataTable dtPayCount = new DataTable("PAYCOUNT");
            dtPayCount.Columns.Add("PAY_DESC", typeof(string));
            dtPayCount.Columns.Add("GROUP1", typeof(string));
            if (nGroupBy == 2) dtPayCount.Columns.Add("GROUP2", typeof(string));
            dtPayCount.Columns.Add("PAY_COUNT", typeof(int));
            DbConn.dbDataSet.Tables.Add(dtPayCount);

            if (DbConn.dbDataSet.Tables["ADTEMP"].Rows.Count > 0)
            {
                // Group descriptions are looked up through this adapter once for every row, and
                // each lookup passes false as its transaction argument.
                CompanynameAdapter objCompany = new CompanynameAdapter();
                string sEmpNo = "";
                string sEmpName = "";
                string sPeriod = "";
                string sPayCode = "";
                string sPayDesc = "";
                string sRemark = "";
                // dAmt holds the current row's amount, while dFreq, dRate and dTotal accumulate
                // over all rows for the GT row.
                double dAmt = 0;
                double dFreq = 0;
                double dRate = 0;
                double dTotal = 0;
                int nPayCount = 0;
                string sPayDesc2 = string.Empty;
                string sGroup1 = string.Empty;
                string sGroup2 = string.Empty;
                string sGroupBy1 = string.Empty;
                string sGroupBy2 = string.Empty;
                for (int nCount = 0; nCount < DbConn.dbDataSet.Tables["ADTEMP"].Rows.Count; nCount++)
                {
                    try
                    {
                        DataRow drTemp = DbConn.dbDataSet.Tables["ADTEMP"].Rows[nCount];
                        sEmpNo = drTemp["EMP_NO"].ToString().Trim();
                        sEmpName = drTemp["EMP_NAME"].ToString().Trim();
                        sPeriod = drTemp["PERIOD"].ToString().Trim();
                        sPayCode = drTemp["PAYCODE"].ToString().Trim();
                        sPayDesc = drTemp["DESC"].ToString().Trim();
                        if (itemPayment.PrintRemark == "1") sRemark = drTemp["REMARKS"].ToString().Trim();
                        // GRP1 and GRP2 exist only when that many groupings were requested. The
                        // count is tested first, so short-circuiting stops a missing column from
                        // being read.
                        sGroupBy1 = (nGroupBy >= 1) && (drTemp["GRP1"] != null) && !string.IsNullOrEmpty(drTemp["GRP1"].ToString()) ? drTemp["GRP1"].ToString() : "";
                        sGroupBy2 = (nGroupBy == 2) && (drTemp["GRP2"] != null) && !string.IsNullOrEmpty(drTemp["GRP2"].ToString()) ? drTemp["GRP2"].ToString() : "";
                        // A blank amount counts as 0. The query wraps FREQUENCY and RATE in
                        // ISNULL, and any value double.Parse cannot read ends the method through
                        // the catch.
                        dAmt = drTemp["AMT_EE"].ToString() == "" ? 0 : double.Parse(drTemp["AMT_EE"].ToString());
                        dFreq += double.Parse(drTemp["FREQUENCY"].ToString());
                        dRate += double.Parse(drTemp["RATE"].ToString());
                        dTotal += dAmt;

                        string sDesc1 = "";
                        string sDesc2 = "";
                        string sType = "";
                        string sGrpBy1 = sGroupBy1.Trim();
                        // The grouping column picks the lookup type: DEPARTMENT gives DEP,
                        // COSTCENTER gives CST and CATEGORY gives CAT. COMPANY uses the
                        // company-name lookup, and any other column gets an empty description.
                        if (itemPayment.GroupBy1 == "DEPARTMENT") sType = "DEP";
                        if (itemPayment.GroupBy1 == "COSTCENTER") sType = "CST";
                        if (itemPayment.GroupBy1 == "CATEGORY") sType = "CAT";
                        if (itemPayment.GroupBy1 == "DEPARTMENT" || itemPayment.GroupBy1 == "COSTCENTER" || itemPayment.GroupBy1 == "CATEGORY")
                        {
                            sDesc1 = objCompany.GetDescription(ref DbConn, false, drTemp["GRP1"].ToString().Trim(), sType).Trim();
                        }
                        if (itemPayment.GroupBy1 == "COMPANY")
                        {
                            sDesc1 = objCompany.GetCompanyName(ref DbConn, false, drTemp["GRP1"].ToString().Trim()).Trim();
                        }
                        string sGroup2Code = nGroupBy == 2 ? drTemp["GRP2"].ToString().Trim() : "";
                        // sType is reused for the second grouping, whose descriptions are fetched
                        // only when two groupings exist.
                        if (itemPayment.GroupBy2 == "DEPARTMENT") sType = "DEP";
                        if (itemPayment.GroupBy2 == "COSTCENTER") sType = "CST";
                        if (itemPayment.GroupBy2 == "CATEGORY") sType = "CAT";
                        if (nGroupBy == 2 && (itemPayment.GroupBy2 == "DEPARTMENT" || itemPayment.GroupBy2 == "COSTCENTER" || itemPayment.GroupBy2 == "CATEGORY"))
                        {
                            sDesc2 = objCompany.GetDescription(ref DbConn, false, drTemp["GRP2"].ToString().Trim(), sType).Trim();
                        }
                        if (nGroupBy == 2 && itemPayment.GroupBy2 == "COMPANY")
                        {
                            sDesc2 = objCompany.GetCompanyName(ref DbConn, false, drTemp["GRP2"].ToString().Trim()).Trim();
                        }
                        // With any grouping, the run key becomes the trimmed code followed by its
                        // description in parentheses. For example, code D01 with description Sales
                        // gives "D01(Sales)", the same form kept in sGroup1, so the comparison
                        // below matches.
                        if (nGroupBy >= 1)
                        {
                            sGroupBy1 = (nGroupBy == 1) && (drTemp["GRP1"] != null || string.IsNullOrEmpty(drTemp["GRP1"].ToString())) && !string.IsNullOrEmpty(sGroupBy2) ? sGroupBy2.Trim() + "(" + sDesc2 + ")" : sGroupBy1.Trim() + "(" + sDesc1 + ")";
                        }
                        // The first row always opens the first PAYCOUNT run with a count of 1.
                        if (nCount == 0)
                        {
                            nPayCount = 1;
                            sPayDesc2 = sPayDesc;
                            sGroup1 = (nGroupBy >= 1) && (drTemp["GRP1"] != null) && !string.IsNullOrEmpty(drTemp["GRP1"].ToString()) ? drTemp["GRP1"].ToString().Trim() + "(" + sDesc1 + ")" : "";
                            sGroup2 = (nGroupBy == 2) && (drTemp["GRP2"] != null) && !string.IsNullOrEmpty(drTemp["GRP2"].ToString()) ? drTemp["GRP2"].ToString() : "";
                            DataRow drPayCount = dtPayCount.NewRow();
                            drPayCount["PAY_DESC"] = sPayDesc2;
                            drPayCount["GROUP1"] = sGroup1;
                            if (nGroupBy == 2) drPayCount["GROUP2"] = sGroup2;
                            drPayCount["PAY_COUNT"] = nPayCount;

                            dtPayCount.Rows.Add(drPayCount);
                        }
                        else
                        {
                            // A change in pay description, first group key or second group code
                            // starts a new run; otherwise the count on the last PAYCOUNT row is
                            // raised. For example, descriptions A, A, B in order give PAYCOUNT
                            // rows A=2 and B=1, and ORDER_NUM values 1, 2, 1.
                            if ((sPayDesc2 != sPayDesc) || (sGroup1 != sGroupBy1) || (sGroup2.Trim() != sGroupBy2.Trim()))
                            {
                                nPayCount = 1;
                                sPayDesc2 = sPayDesc;
                                sGroup1 = sGroupBy1.Trim();
                                sGroup2 = sGroupBy2.Trim();
                                DataRow drPayCount = dtPayCount.NewRow();
                                drPayCount["PAY_DESC"] = sPayDesc2;
                                drPayCount["GROUP1"] = sGroup1;
                                if (nGroupBy == 2) drPayCount["GROUP2"] = sGroup2;
                                drPayCount["PAY_COUNT"] = nPayCount;

                                dtPayCount.Rows.Add(drPayCount);
                            }
                            else
                            {
                                nPayCount += 1;
                                dtPayCount.Rows[dtPayCount.Rows.Count - 1]["PAY_COUNT"] = nPayCount;
                            }
                        }
                        DataRow dr = dt.NewRow();
                        // ORDER_NUM is the row's position within its run, not within the whole
                        // table.
                        dr["ORDER_NUM"] = nPayCount;
                        dr["EMPNO"] = sEmpNo;
                        dr["EMPNAME"] = sEmpName;
                        dr["PERIOD"] = sPeriod;
                        dr["PAYCODE"] = sPayCode;
                        dr["DESCRIPTION"] = sPayDesc;
                        if (itemPayment.PrintRemark == "1") dr["REMARKS"] = sRemark;
                        dr["AMTEE"] = dAmt;
                        // FREQUENCY and RATE are copied from the loaded row unchanged, while AMTEE
                        // takes the parsed amount.
                        dr["FREQUENCY"] = drTemp["FREQUENCY"];
                        dr["RATE"] = drTemp["RATE"];
                        // GROUPBY1 joins code and description, which gives "()" when no grouping
                        // is set. GROUPBY2 holds only the code, and its description goes to
                        // DESCR2.
                        dr["GROUPBY1"] = sGrpBy1 + "(" + sDesc1 + ")";
                        dr["DESCR1"] = sDesc1;
                        dr["GROUPBY2"] = sGroup2Code;
                        dr["DESCR2"] = sDesc2;
                        dt.Rows.Add(dr);
                    }
                    catch (Exception ex)
                    {
                        // The method stops at the first failing row. The detail, GT and PAYCOUNT
                        // tables keep the rows built so far, and COUNTTABLE is never added.
                        ErrMsg = ex.Message;
                        return false;
                    }
                }
                // Totals are written only when rows were loaded.
                DbConn.dbDataSet.Tables["GT"].Rows[0]["RATE"] = dRate;
                DbConn.dbDataSet.Tables["GT"].Rows[0]["FREQUENCY"] = dFreq;
                DbConn.dbDataSet.Tables["GT"].Rows[0]["Total"] = dTotal;
            }
            // Holds one row per distinct trimmed paycode of the detail table, in first-seen order,
            // with the number of detail rows for that paycode.
            DataTable dtCount = new DataTable();
            dtCount.TableName = "COUNTTABLE";
            dtCount.Columns.Add("PAYCODE", typeof(string));
            dtCount.Columns.Add("COUNT", typeof(int));
            DbConn.dbDataSet.Tables.Add(dtCount);

            ArrayList arrPaycodes = new ArrayList();
            for (int nCount = 0; nCount < dt.Rows.Count; nCount++)
            {
                DataRow drTemp = dt.Rows[nCount];
                if (!arrPaycodes.Contains(drTemp["PAYCODE"].ToString().Trim())) arrPaycodes.Add(drTemp["PAYCODE"].ToString().Trim());
            }

            foreach (Object obj in arrPaycodes)
            {
                string strPayCode = string.Empty;
                // Single quotes are doubled because the paycode goes inside a quoted
                // DataTable.Select filter, so O'T becomes O''T.
                if (obj.ToString().Contains("'"))
                    strPayCode = obj.ToString().Replace("'", "''");
                else
                    strPayCode = obj.ToString();
                DataRow[] drPayCount = dt.Select("PAYCODE='" + strPayCode + "'");

                //** Add to Table countdt
                DataRow dr = dtCount.NewRow();
                dr["PAYCODE"] = obj;
                dr["COUNT"] = drPayCount.Length;
                dtCount.Rows.Add(dr);
            }
            return true;
        }

        /// <summary>
        /// Loads employees from EmpNoFrom to EmpNoTo with their latest new salary into sTableName.
        /// It then lists in sTableName2 each period from the salary's effective month to PeriodTo
        /// that has no BASIC transaction, priced at the new salary. Employees left without such a
        /// period are removed from sTableName, so both tables cover the same employees. Returns
        /// false only when the first query fails, and does not set ErrMsg.
        /// </summary>
        public bool OpenTableSuspenseSalaryTable(ref DbConnect DbConn, bool bWithTrans, PaymentProfileItem itemPayment, string sTableName, string sTableName2)
        {
            // The join takes the non-deleted EMP_PROS row with the highest CAREERID. Style 103
            // formats the effective date as dd/mm/yyyy, the form parsed below, and null range
            // bounds become empty strings.
            string sqlText = "select EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME," + Query.Decrypt("NEW_SALARY", EPayrollSession.IsEncrypt) + " NEW_SALARY " +
                    ",Convert(varchar(12),PAY_EFFECTIVE_DATE,103)PAY_EFFECTIVE_DATE from EMPLOYEE " +
                    "left outer join EMP_PROS on EMPLOYEE.EMP_NO=EMP_PROS.EMP_NO and CAREERID = (select top 1 CAREERID from EMP_PROS where EMP_PROS.EMP_NO=EMPLOYEE.EMP_NO and IS_DELETE=0 order by CAREERID desc) where EMPLOYEE.EMP_NO between '" + (itemPayment.EmpNoFrom ?? "").Replace("'", "''") + "' and '" + (itemPayment.EmpNoTo ?? "").Replace("'", "''") + "' ";
            bool bOk = MultiCurrencyHelper.OpenTable(DbConn, sqlText, bWithTrans, sTableName);
            if (!bOk) return false;
            else
            {
                DataTable dt = new DataTable();
                dt.TableName = sTableName2;
                dt.Columns.Add("EMP_NO", typeof(string));
                dt.Columns.Add("PERIOD", typeof(string));
                dt.Columns.Add("SALARY", typeof(double));
                DbConn.dbDataSet.Tables.Add(dt);

                if (DbConn.dbDataSet.Tables[sTableName].Rows.Count > 0)
                {
                    string sNextYear = "";
                    string sEmpNo = "";
                    double dAmount = 0;
                    DataRow dr = null;
                    for (int nCount = 0; nCount < DbConn.dbDataSet.Tables[sTableName].Rows.Count; nCount++)
                    {
                        DataRow drTemp = DbConn.dbDataSet.Tables[sTableName].Rows[nCount];
                        // Rows without a date or salary get no periods and are therefore removed
                        // at the end.
                        if (drTemp["PAY_EFFECTIVE_DATE"].ToString() == "" || drTemp["NEW_SALARY"].ToString() == "")
                        {
                            continue;
                        }
                        sEmpNo = drTemp["EMP_NO"].ToString().Trim();
                        dAmount = double.Parse(drTemp["NEW_SALARY"].ToString().Trim());

                        // Reduces the date to a yyyyMM period: "15/03/2024" becomes "2024-03-15"
                        // and then "202403".
                        sNextYear = DateTime.ParseExact(drTemp["PAY_EFFECTIVE_DATE"].ToString().Trim(), "dd/MM/yyyy", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
                        sNextYear = sNextYear.Substring(0, 4) + sNextYear.Substring(5, 2);
                        ArrayList arrPeriod = new ArrayList();
                        // When the effective month falls after PeriodTo the list is empty, and
                        // nothing is added for that employee.
                        arrPeriod = GetPeriodArray(sNextYear, itemPayment.PeriodTo);

                        #region For Next Period
                        foreach (Object obj in arrPeriod)
                        {
                            sNextYear = obj.ToString();
                            // Each period is checked for an existing BASIC transaction of the
                            // employee, and only periods without one are written with the new
                            // salary.
                            sqlText = "select * from P_HTRX where PERIOD='" + sNextYear.Replace("'", "''") + "' and EMPCODE='" + sEmpNo.Replace("'", "''") + "' and PAYCODE='BASIC' ";
                            bOk = DbConn.OpenTable(sqlText, bWithTrans, "PayTemp");

                            if (DbConn.dbDataSet.Tables["PayTemp"].Rows.Count == 0)
                            {
                                dr = dt.NewRow();
                                dr["EMP_NO"] = sEmpNo;
                                dr["PERIOD"] = sNextYear;
                                dr["SALARY"] = dAmount;
                                dt.Rows.Add(dr);
                            }
                        }
                        #endregion
                    }
                }

                // Employees with no row in sTableName2 are deleted, and AcceptChanges commits the
                // deletions so that those rows leave the table.
                foreach (DataRow drTemp in DbConn.dbDataSet.Tables[sTableName].Rows)
                {
                    DataRow[] drArr = DbConn.dbDataSet.Tables[sTableName2].Select("EMP_NO='" + drTemp["EMP_NO"].ToString().Replace("'", "''") + "'");
                    if (drArr.Length == 0)
                        drTemp.Delete();
                }
                DbConn.dbDataSet.Tables[sTableName].AcceptChanges();
                return true;
            }
        }

        /// <summary>
        /// Returns each yyyyMM period from sFromPeriod to sToPeriod inclusive; for example,
        /// "202311" to "202402" gives 202311, 202312, 202401 and 202402. Equal bounds give one
        /// element, and a start after the end gives an empty list.
        /// </summary>
        public ArrayList GetPeriodArray(string sFromPeriod, string sToPeriod)
        {
            ArrayList arrPeriod = new ArrayList();
            string sPeriod = "";
            string cMonth = "";
            int nYear = int.Parse(sFromPeriod.Substring(0, 4));
            int nMonth = int.Parse(sFromPeriod.Substring(4, 2));
            int npYear = int.Parse(sToPeriod.Substring(0, 4));
            int npMonth = int.Parse(sToPeriod.Substring(4, 2));
            // Ordinal comparison orders yyyyMM strings by date when both strings have six digits.
            if (string.CompareOrdinal(sFromPeriod, sToPeriod) > 0) return arrPeriod;
            arrPeriod.Add(sFromPeriod);
            // sFromPeriod never changes, so the loop ends only through the break below. sToPeriod
            // must therefore be a six-digit period, with a month from 01 to 12, that the count can
            // reach.
            while (sFromPeriod != sToPeriod)
            {
                // After month 12 the year advances, and the increment below restarts the month at
                // 1.
                if (nMonth.ToString() == "12")
                {
                    nYear = nYear + 1;
                    nMonth = 0;
                }
                nMonth = nMonth + 1;
                // Months are zero-padded so each period keeps six characters and can equal
                // sToPeriod exactly.
                if (nMonth < 10)
                    cMonth = "0" + nMonth.ToString();
                else
                    cMonth = nMonth.ToString();
                sPeriod = nYear.ToString() + cMonth;
                arrPeriod.Add(sPeriod);
                if (sPeriod == sToPeriod)
                {
                    break;
                }
            }
            return arrPeriod;
        }
    }
}
