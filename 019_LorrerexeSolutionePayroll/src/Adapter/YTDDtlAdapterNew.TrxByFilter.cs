/*
 * Builds the data tables behind a payroll transaction report for a range of periods and a cycle,
 * and adds them to DbConn.dbDataSet under names the caller chooses. The data comes from payroll
 * transactions and year-to-date CPF wage sums for the selected employees. OpenTrxTableByFilter
 * works in a fixed order: a per-employee detail table that pairs earnings with deductions line by
 * line, a one-row totals table, an allowance and deduction summary, and then the same totals and
 * summary from a wider company query. Filters come from the PayrollProfileItem, from the
 * EPayrollToken held in the web session, and from the class fields sHideWage and WQuery.
 * EscapeSqlLiteral doubles the quotes in most single values spliced into SQL text and row filters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Class;
using PayrollProfileItem = Lorrerex.eSolution.ePayroll.Adapters.PayrollProfileItem;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
    public partial class YTDDtlAdapterNew
    {
        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal or a
        /// DataTable.Select filter, since both read two quotes as one; for example O'Neil becomes
        /// O''Neil. A null value is passed through unchanged, and concatenating null into a C#
        /// string adds nothing, so the literal then comes out empty.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns true only after five report tables have been added to DbConn.dbDataSet. It
        /// returns false as soon as a query fails, in most cases after copying DbConn.ErrMsg into
        /// ErrMsg. sTableName names the detail table, sTotalTableName and sCampanyTotalTable name
        /// the two one-row totals, and sADTableName and sADTotalTable name the two allowance and
        /// deduction summaries. The method also loads working tables called Temp, YTD, ADTemp,
        /// CompanyTotal and ADTotalTemp into the same data set. The caller's names must not clash
        /// with those or with each other, because DataSet.Tables.Add rejects a duplicate name.
        /// </summary>
        public bool OpenTrxTableByFilter(ref DbUtil.DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName, string sTotalTableName, string sADTableName, string sCampanyTotalTable, string sADTotalTable)
        {
            // The wage paycode list fetched here is kept in the sPaycode_Wages field and placed
            // directly in front of the fixed paycodes in every NOT IN list below. For the SQL to
            // parse, it must be either empty or a list of quoted codes that ends in a comma.
            // Failure is detected only through DbConn.ErrMsg, and this early exit leaves ErrMsg
            // unchanged.
            sPaycode_Wages = GetExcludePaycode_Wages(bWithTrans, ref DbConn);
            if (DbConn.ErrMsg != "") return false;

            string sSQL = string.Empty;

            // Overwrites the caller's itemPayroll.Company with the session company; the rest-day
            // join in the main query filters on it. The session token is looked up again in many
            // places below. Each lookup needs a live HttpContext whose Session holds an
            // EPayrollToken; otherwise the cast yields null or Session cannot be reached, and the
            // member access throws NullReferenceException.
            itemPayroll.Company = ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).SCompanyCode;

            // Fills the table variable @RESULTS with P_HTRX transactions in the period range and
            // in the cycles returned by dbo.GetCycle. These are joined to EMPLOYEE and left-joined
            // to ALLOWNCE for the year in the first four characters of Period, so a shorter Period
            // makes Substring throw. Trial-run rows and excluded paycodes are dropped, and so are
            // non-payroll items when isNonPayrollItem is "0". EmployeeIn is inserted unescaped, so
            // it must already be a SQL list of quoted codes. When the token's
            // Payroll_Custom_TORMENEX is "1", HOUR and DAY are the constant 0. Otherwise FREQUENCY
            // is reported as hours or days only for the listed transaction types, and a zero day
            // value becomes null.
            sSQL = "DECLARE @RESULTS TABLE\r\n (EMPCODE varchar(30),[HOUR] FLOAT,[DAY] FLOAT, PAYCODE varchar(50),[DESC] VARCHAR(100),\r\n AMT_EE float, AMT_ER float, TRANSTYPE varchar(100), PAYCODE_SORT varchar(100))\r\n INSERT INTO @RESULTS\r\n select EMPCODE," + (((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).Payroll_Custom_TORMENEX == "1" ? "0" : "(case WHEN TRANSTYPE in ('OVERTIME','SHIFT','ABSENT','ALLOW','NPL_HOUR') AND (P_HTRX.HOUR <> 0 AND P_HTRX.HOUR IS NOT NULL) then  Convert(decimal(18,2), FREQUENCY) end)") + "[HOUR] \r\n," + (((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).Payroll_Custom_TORMENEX == "1" ? "0" : "\r\n (case WHEN TRANSTYPE in ('RESTDAY','NPL_DAY','SHIFT','ABSENT','ALLOW') AND (P_HTRX.DAY <> 0 OR (P_HTRX.DAY IS NULL AND P_HTRX.HOUR IS NULL) OR (P_HTRX.DAY = 0 AND P_HTRX.HOUR = 0)) then\r\n case when Convert(decimal(18,2), FREQUENCY)=0.00 then null\r\n else Convert(decimal(18,2), FREQUENCY) end end)") + " [DAY] ,\r\n P_HTRX.PAYCODE,[DESC]," + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE," + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " AMT_ER,\r\n TRANSTYPE, P_HTRX.PAYCODE PAYCODE_SORT FROM EMPLOYEE,\r\n P_HTRX left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR= '" + EscapeSqlLiteral(itemPayroll.Period.Substring(0, 4)) + "' where\r\n EMPLOYEE.EMP_NO= P_HTRX.EMPCODE and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itemPayroll.Period) + "' and '" + EscapeSqlLiteral(itemPayroll.Period2) + "'  AND" + (itemPayroll.isNonPayrollItem == "0" ? "\r\n (ALLOWNCE.IS_NPITEM<>'T' OR ALLOWNCE.IS_NPITEM IS NULL) AND " : "") + "\r\n (P_HTRX.TRIAL_RUN<> 'T' OR P_HTRX.TRIAL_RUN IS NULL)  AND P_HTRX.PAYCODE NOT IN \r\n (" + sPaycode_Wages + " 'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_BONUS', 'RESTAMT', 'TOTAL_GROSS_WAGE')\r\n AND P_HTRX.EMPCODE IN (" + itemPayroll.EmployeeIn + ")\r\n and P_HTRX.CYCLE in (SELECT* FROM dbo.GetCycle('" + EscapeSqlLiteral(itemPayroll.Cycle) + "'))" + ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } }) + "\r\n \r\n SELECT EMPCODE, SUM([HOUR])[HOUR], SUM([DAY])[DAY],PAYCODE,CASE WHEN TRANSTYPE='RESTDAY' THEN RD_DESC ELSE [DESC] END AS [DESC],SUM(AMT_EE)AMT_EE,\r\n SUM(AMT_ER)AMT_ER,TRANSTYPE,PAYCODE_SORT,\r\n CASE\r\n WHEN PAYCODE = 'BASIC' THEN 1\r\n WHEN TRANSTYPE = 'OVERTIME' THEN 2\r\n WHEN TRANSTYPE = 'RESTDAY'THEN(RD.RD_STATUS + 3)\r\n WHEN TRANSTYPE = 'ABSENT'THEN 995\r\n WHEN TRANSTYPE LIKE 'NPL%'THEN 996\r\n WHEN TRANSTYPE = 'ALLOW'THEN 997\r\n WHEN PAYCODE = 'CPFEMP'THEN 998\r\n ELSE 999\r\n END AS Sort\r\n FROM @RESULTS R LEFT JOIN (SELECT RD_STATUS,RESTDAY_TYPE,RD_DESC FROM PPARA_RD, Companies_Countries where CompanyCode = '" + EscapeSqlLiteral(itemPayroll.Company) + "' and PPARA_RD.PROFILECODE=Companies_Countries.PROFILECODE ) RD ON R.PAYCODE=RD.RESTDAY_TYPE WHERE AMT_EE>0 AND TRANSTYPE<>'WAGES' AND PAYCODE<>'CPFEMP'\r\n GROUP BY EMPCODE, PAYCODE, [DESC], TRANSTYPE, PAYCODE_SORT,RD_STATUS,RD_DESC\r\n UNION\r\n SELECT EMPCODE, SUM([HOUR])[HOUR],SUM([DAY])[DAY],PAYCODE,CASE WHEN TRANSTYPE='RESTDAY' THEN RD_DESC ELSE [DESC] END AS [DESC],SUM(AMT_EE)AMT_EE,\r\n SUM(AMT_ER)AMT_ER,TRANSTYPE,PAYCODE_SORT,\r\n CASE\r\n WHEN PAYCODE = 'BASIC' THEN 1\r\n WHEN TRANSTYPE = 'OVERTIME' THEN 2\r\n WHEN TRANSTYPE = 'RESTDAY'THEN(RD.RD_STATUS + 3)\r\n WHEN TRANSTYPE = 'ABSENT'THEN 995\r\n WHEN TRANSTYPE LIKE 'NPL%'THEN 996\r\n WHEN TRANSTYPE = 'ALLOW'THEN 997\r\n WHEN PAYCODE = 'CPFEMP'THEN 998\r\n ELSE 999\r\n END AS Sort\r\n FROM @RESULTS R LEFT JOIN (SELECT RD_STATUS,RESTDAY_TYPE,RD_DESC FROM PPARA_RD, Companies_Countries where CompanyCode = '" + EscapeSqlLiteral(itemPayroll.Company) + "' and PPARA_RD.PROFILECODE=Companies_Countries.PROFILECODE ) RD ON R.PAYCODE=RD.RESTDAY_TYPE WHERE AMT_EE<0 AND TRANSTYPE <>'WAGES' AND PAYCODE<>'CPFEMP'\r\n GROUP BY EMPCODE, PAYCODE, [DESC], TRANSTYPE, PAYCODE_SORT,RD_STATUS,RD_DESC\r\n UNION\r\n SELECT EMPCODE, SUM([HOUR])[HOUR],SUM([DAY])[DAY],PAYCODE,[DESC],SUM(AMT_EE)AMT_EE,\r\n SUM(AMT_ER)AMT_ER,TRANSTYPE,PAYCODE_SORT,\r\n CASE\r\n WHEN PAYCODE = 'BASIC' THEN 1\r\n WHEN PAYCODE = 'CPFEMP'THEN 998\r\n ELSE 999 END AS Sort \r\n FROM @RESULTS R WHERE TRANSTYPE = 'WAGES'\r\n GROUP BY EMPCODE,PAYCODE,[DESC],TRANSTYPE,PAYCODE_SORT\r\n ORDER BY EMPCODE,SORT";

            // The result, loaded as the Temp table, is three grouped SELECTs joined by UNION:
            // non-WAGES rows with AMT_EE above zero, non-WAGES rows below zero, and all WAGES
            // rows. Non-WAGES rows whose AMT_EE is zero or null, and non-WAGES CPFEMP rows, fall
            // out of every branch. In the first two branches Sort ranks BASIC 1, OVERTIME 2 and a
            // rest day RD_STATUS + 3 (status 2 gives 5), then ABSENT, NPL types, ALLOW, CPFEMP and
            // everything else from 995 to 999. Rest-day rows take RD_DESC as their description.
            // Output is ordered by EMPCODE, then Sort.
            bool bAns = MultiCurrencyHelper.OpenTable(DbConn, sSQL, bWithTrans, "Temp");
            if (!bAns)
            {
                // The main query's failure is passed on through ErrMsg before any table is built
                // or added.
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            // Detail layout: one row can carry an earning (EARNING and AMOUNT1) and, beside it, a
            // deduction (DEDUCTION and AMOUNT2) plus a net pay figure, so one printed line shows
            // both sides. ID is the group number taken from the nIndex values below, and DAY and
            // HOURS come from the source row where they are set. AMT_EE and AMT_ER keep the raw
            // amounts even when AMOUNT1 shows the employer part.
            DataTable dtTransaction = new DataTable(sTableName);
            dtTransaction.Columns.Add("EMPCODE", typeof(string));
            dtTransaction.Columns.Add("DAY", typeof(decimal));
            dtTransaction.Columns.Add("HOURS", typeof(decimal));
            dtTransaction.Columns.Add("EARNING", typeof(string));
            dtTransaction.Columns.Add("AMOUNT1", typeof(decimal));
            dtTransaction.Columns.Add("DEDUCTION", typeof(string));
            dtTransaction.Columns.Add("AMOUNT2", typeof(decimal));
            dtTransaction.Columns.Add("NETPAY", typeof(decimal));
            dtTransaction.Columns.Add("ID", typeof(int));
            dtTransaction.Columns.Add("PAYCODE_SORT");
            dtTransaction.Columns.Add("TRANSTYPE");
            dtTransaction.Columns.Add("AMT_EE", typeof(decimal));
            dtTransaction.Columns.Add("AMT_ER", typeof(decimal));

            dtTransaction.Rows.Clear();
            DataTable dtDisplayTransaction = new DataTable();
            // Clone copies only the columns and the table name, which gives an empty display
            // table. That table is replaced by the sorted result when Temp has rows, and is added
            // empty, under sTableName, when Temp has none.
            dtDisplayTransaction = dtTransaction.Clone();
            dtDisplayTransaction.Rows.Clear();
            DataRow rowT = null;
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                int nIndex_Basic = 0;
                int nIndex_Earning = 1;
                int nIndex_GrossWage = 2;
                int nIndex_CPFWage = 3;
                int nIndex_EE_SOCSO = 4;
                int nIndex_ER_SOCSO = 5;
                int nIndex_ER_CPF = 6;
                int nIndex_OTHERS = 7;
                int nIndex_EE_CPF = 8;
                int nIndex_AW = 9;
                int nIndex_CAW = 10;
                int nIndex_AP = 11;

                int nIndex_ETC = 13;   //Element if Others
                int nIndex_MSO = 14;
                // First pass over Temp, which writes the earning side. Each Temp row gives at most
                // one detail line, except SOCSO_EMP, which can give two. The second pass later
                // fills the deduction side of these same lines.
                for (int k = 0; k < DbConn.dbDataSet.Tables["Temp"].Rows.Count; k++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["Temp"].Rows[k];

                    // A new PayrollProfileItem per row serves only as a holder for the label,
                    // amount and group. Its Hour is never set in this method, so HOURS on the
                    // employer lines gets whatever a newly constructed instance holds.
                    PayrollProfileItem itemPayrollPro = new PayrollProfileItem();

                    string sEmpCode = dr["EMPCODE"].ToString().Trim();
                    string sTransType = dr["TRANSTYPE"].ToString().Trim();
                    // All matching below uses the result of GetDesc. GetDesc is applied to DESC,
                    // or to PAYCODE when DESC is blank and the row is not ALLOW. For example, a
                    // WAGES row with a blank DESC and PAYCODE BASIC is matched through
                    // GetDesc("BASIC"), while an ALLOW row with a blank DESC passes an empty
                    // string.
                    string sITEMCODE = GetDesc(dr["DESC"].ToString().Trim() == "" && sTransType != "ALLOW" ? dr["PAYCODE"].ToString().Trim() : dr["DESC"].ToString().Trim());
                    // A blank value reads as 0; this includes a database null, because
                    // DBNull.ToString() is empty. Any other value is parsed by decimal.Parse under
                    // the current culture and throws if it is not a number.
                    decimal nDay = dr["DAY"].ToString().Trim() == "" ? 0 : decimal.Parse(dr["DAY"].ToString().Trim());
                    decimal nHour = dr["HOUR"].ToString().Trim() == "" ? 0 : decimal.Parse(dr["HOUR"].ToString().Trim());
                    decimal nAmtEE = dr["AMT_EE"].ToString().Trim() == "" ? 0 : decimal.Parse(dr["AMT_EE"].ToString().Trim());
                    decimal nAmtER = dr["AMT_ER"].ToString().Trim() == "" ? 0 : decimal.Parse(dr["AMT_ER"].ToString().Trim());
                    string PaycodeSort = dr["PAYCODE_SORT"].ToString().Trim();

                    // Codes in this list produce no detail line in either pass. The second pass
                    // uses the same list plus GROSS_WAGE and CPF_WAGE, so those two appear only on
                    // the earning side.
                    if (!((sITEMCODE == "VOLCPF") || (sITEMCODE == "HOURLY_RATE") || (sITEMCODE == "NPL_AMT") || (sITEMCODE == "ABSENT_AMT") || (sITEMCODE == "BASICNVC") || (sITEMCODE == "TOTAL_ALLOWANCE") || (sITEMCODE == "TOTAL_DEDUCTION")
                                        || (sITEMCODE == "TOTAL_CPF") || (sITEMCODE == "TOTAL_EPF") || (sITEMCODE == "LATENESS_AMT") || (sITEMCODE == "ANLV_YTD") || (sITEMCODE == "TOTAL_NPL") || (sITEMCODE == "DAILY_RATE") || (sITEMCODE == "OTAMT") || (sITEMCODE == "BANKAMT") || (sITEMCODE == "CASHAMT") || (sITEMCODE == "CHEQAMT") || (sITEMCODE == "SHIFTAMT")
                                        || (sITEMCODE == "SICKLV_YTD") || sITEMCODE == "ANLV_YTD"))
                    {
                        // Each code listed here has its own block further down, so it is kept out
                        // of the sign-based handling. SOCSO_EMP is not in this list, so it goes
                        // through both the sign-based handling and its own block.
                        if (!((sITEMCODE == "BASIC") || (sITEMCODE == "SDF") || (sITEMCODE == "HRD") || (sITEMCODE == "CPFEMP") || (sITEMCODE == "EPF_EMP") || (sITEMCODE == "NETT_WAGE") || (sITEMCODE == "FWL") || (sITEMCODE == "ANLV_BAL")
                                            || (sITEMCODE == "JKN") || (sITEMCODE == "JMP")))
                        {
                            // A positive amount becomes an earning line. Label and group are
                            // chosen in this order: GROSS_WAGE, CPF_WAGE, a code longer than two
                            // characters that starts with OT, a code longer than three that starts
                            // with NPL, and otherwise a general earning whose underscores become
                            // spaces. For example, TRANSPORT_ALLOW is shown as TRANSPORT ALLOW.
                            if (nAmtEE > 0)
                            {
                                itemPayrollPro.AmtEE = nAmtEE;   //记录员工的该项item

                                if (sITEMCODE == "GROSS_WAGE")
                                {
                                    itemPayrollPro.Earning = "Gross Salary";
                                    itemPayrollPro.Descr = itemPayrollPro.Earning;
                                    itemPayrollPro.Sort = nIndex_GrossWage;
                                }
                                else if (sITEMCODE == "CPF_WAGE")
                                {
                                    // The CPF wage label becomes Taxable Income when the session
                                    // country is INDONESIA. The non-positive branch below makes
                                    // the same choice from itemPayroll.Country instead.
                                    itemPayrollPro.Earning = EPayrollSession.Country == "INDONESIA" ? "Taxable Income" : "CPF Wage";
                                    itemPayrollPro.Descr = itemPayrollPro.Earning;
                                    itemPayrollPro.Sort = nIndex_CPFWage;
                                }
                                else if (sITEMCODE.Length > 2 && sITEMCODE.Substring(0, 2) == "OT")
                                {
                                    // The prefix tests are exact and case-sensitive, so OT_NORMAL
                                    // lands in group 10, while a code of just OT, or ot_normal,
                                    // falls through to the general earning in group 1.
                                    itemPayrollPro.Earning = sITEMCODE;
                                    itemPayrollPro.Descr = itemPayrollPro.Earning;
                                    itemPayrollPro.Sort = nIndex_CAW;
                                }
                                else if (sITEMCODE.Length > 3 && sITEMCODE.Substring(0, 3) == "NPL")
                                {
                                    itemPayrollPro.Earning = sITEMCODE;
                                    itemPayrollPro.Descr = itemPayrollPro.Earning;
                                    itemPayrollPro.Sort = nIndex_AP;
                                }
                                else
                                {
                                    // Singapore rest-day lines show the raw DESC, which the SQL
                                    // has already replaced with RD_DESC, instead of the GetDesc
                                    // result. When the rest-day join found no match, RD_DESC is
                                    // null and the label is empty.
                                    itemPayrollPro.Earning = sTransType == "RESTDAY" && EPayrollSession.Country == "SINGAPORE" ? dr["DESC"].ToString().Trim() : sITEMCODE.Replace("_", " ");
                                    itemPayrollPro.Descr = itemPayrollPro.Earning;
                                    itemPayrollPro.Sort = nIndex_Earning;
                                }

                                rowT = dtTransaction.NewRow();
                                rowT["EMPCODE"] = sEmpCode;
                                rowT["DAY"] = nDay;
                                rowT["HOURS"] = nHour;
                                rowT["EARNING"] = itemPayrollPro.Earning;
                                rowT["AMOUNT1"] = itemPayrollPro.AmtEE;
                                // Singapore rest-day lines take their group from the SQL Sort,
                                // which is RD_STATUS + 3, so status 1 gives ID 4 and status 2
                                // gives ID 5. When the rest-day join found nothing, Sort is null,
                                // its text is empty, and the group falls back to the computed
                                // value of 1.
                                rowT["ID"] = sTransType == "RESTDAY" && EPayrollSession.Country == "SINGAPORE" && dr["Sort"].ToString().Trim() != "" ? Convert.ToInt32(dr["Sort"].ToString().Trim()) : itemPayrollPro.Sort;
                                rowT["PAYCODE_SORT"] = PaycodeSort;
                                rowT["TRANSTYPE"] = sTransType;
                                rowT["AMT_EE"] = nAmtEE;
                                rowT["AMT_ER"] = nAmtER;
                                dtTransaction.Rows.Add(rowT);
                            }
                            else
                            {
                                // For zero or negative amounts, only two cases print a line here:
                                // a negative CPF_WAGE (positive ones were handled above) and a
                                // GROSS_WAGE that is zero or negative. Other negative items are
                                // deductions and are placed by the second pass. A zero amount of
                                // any other code prints nothing.
                                itemPayrollPro.AmtEE = nAmtEE;

                                if (sITEMCODE == "GROSS_WAGE")
                                {
                                    itemPayrollPro.Earning = "Gross Salary";
                                    itemPayrollPro.Descr = itemPayrollPro.Earning;
                                    itemPayrollPro.Sort = nIndex_GrossWage;
                                }

                                if (sITEMCODE == "CPF_WAGE")
                                {
                                    itemPayrollPro.Earning = itemPayroll.Country == "INDONESIA" ? "Taxable Income" : "CPF Wage";
                                    itemPayrollPro.Descr = itemPayrollPro.Earning;
                                    itemPayrollPro.Sort = nIndex_CPFWage;
                                }

                                // The CPF_WAGE test uses "not zero" and the GROSS_WAGE test uses
                                // "zero or below". As a result, a GROSS_WAGE of exactly 0 still
                                // shows a Gross Salary line with amount 0.
                                if ((itemPayrollPro.AmtEE != 0 && sITEMCODE == "CPF_WAGE") || ((itemPayrollPro.AmtEE <= 0 && sITEMCODE == "GROSS_WAGE")))
                                {
                                    rowT = dtTransaction.NewRow();
                                    rowT["EMPCODE"] = sEmpCode;
                                    rowT["DAY"] = nDay;
                                    rowT["HOURS"] = nHour;
                                    rowT["EARNING"] = itemPayrollPro.Earning;
                                    rowT["AMOUNT1"] = itemPayrollPro.AmtEE;
                                    rowT["ID"] = itemPayrollPro.Sort;
                                    rowT["PAYCODE_SORT"] = PaycodeSort;
                                    rowT["TRANSTYPE"] = sTransType;
                                    rowT["AMT_EE"] = nAmtEE;
                                    rowT["AMT_ER"] = nAmtER;
                                    dtTransaction.Rows.Add(rowT);
                                }
                            }
                        }

                        // Basic salary is printed in group 0 whenever it is non-zero, negative
                        // values included. A zero basic prints no line.
                        if (sITEMCODE == "BASIC")
                        {
                            if (nAmtEE != 0)
                            {
                                itemPayrollPro.Earning = "Basic Salary";
                                itemPayrollPro.Descr = itemPayrollPro.Earning;
                                itemPayrollPro.AmtEE = nAmtEE;
                                itemPayrollPro.Sort = nIndex_Basic;

                                rowT = dtTransaction.NewRow();
                                rowT["EMPCODE"] = sEmpCode;
                                rowT["DAY"] = nDay;
                                rowT["HOURS"] = nHour;
                                rowT["EARNING"] = itemPayrollPro.Earning;
                                rowT["AMOUNT1"] = itemPayrollPro.AmtEE;
                                rowT["ID"] = itemPayrollPro.Sort;
                                rowT["PAYCODE_SORT"] = PaycodeSort;
                                rowT["TRANSTYPE"] = sTransType;
                                rowT["AMT_EE"] = nAmtEE;
                                rowT["AMT_ER"] = nAmtER;
                                dtTransaction.Rows.Add(rowT);
                            }
                        }

                        // SDF and HRD show the employer amount in the earning column under group
                        // 6. DAY is never set on this line, so it stays null, unlike the general
                        // earning lines.
                        if ((sITEMCODE == "SDF" || sITEMCODE == "HRD") && nAmtER != 0)
                        {
                           
                            itemPayrollPro.Earning = EPayrollSession.Country == "INDONESIA" ? "Jaminan Kesihatan JST" : sITEMCODE;
                            itemPayrollPro.Descr = itemPayrollPro.Earning;
                            itemPayrollPro.AmtEE = nAmtER;

                            itemPayrollPro.Sort = nIndex_ER_CPF;

                            rowT = dtTransaction.NewRow();
                            rowT["EMPCODE"] = sEmpCode;
                            rowT["HOURS"] = itemPayrollPro.Hour;
                            rowT["EARNING"] = itemPayrollPro.Earning;
                            rowT["AMOUNT1"] = itemPayrollPro.AmtEE;
                            rowT["ID"] = itemPayrollPro.Sort;
                            rowT["PAYCODE_SORT"] = PaycodeSort;
                            rowT["TRANSTYPE"] = sTransType;
                            rowT["AMT_EE"] = nAmtEE;
                            rowT["AMT_ER"] = nAmtER;
                            dtTransaction.Rows.Add(rowT);
                        }


                        // ANLV_BAL prints its employee amount in group 14. It is labelled TALMS
                        // when Customize_Company is STE and MSO otherwise.
                        if (sITEMCODE == "ANLV_BAL" && nAmtEE != 0)
                        {
                            if (EPayrollSession.Customize_Company == "STE")
                                itemPayrollPro.Earning = "TALMS";
                            else
                                itemPayrollPro.Earning = "MSO";
                            itemPayrollPro.Descr = itemPayrollPro.Earning;
                            itemPayrollPro.AmtEE = nAmtEE;

                            itemPayrollPro.Sort = nIndex_MSO;

                            rowT = dtTransaction.NewRow();
                            rowT["EMPCODE"] = sEmpCode;
                            rowT["HOURS"] = itemPayrollPro.Hour;
                            rowT["EARNING"] = itemPayrollPro.Earning;
                            rowT["AMOUNT1"] = itemPayrollPro.AmtEE;
                            rowT["ID"] = itemPayrollPro.Sort;
                            rowT["PAYCODE_SORT"] = PaycodeSort;
                            rowT["TRANSTYPE"] = sTransType;
                            rowT["AMT_EE"] = nAmtEE;
                            rowT["AMT_ER"] = nAmtER;
                            dtTransaction.Rows.Add(rowT);
                        }

                        //Support FWL
                        if (sITEMCODE == "FWL" && nAmtEE != 0)
                        {
                            
                            // FWL prints its employee amount in group 13. The label becomes
                            // Function for INDONESIA and stays FWL elsewhere.
                            itemPayrollPro.Earning = EPayrollSession.Country == "INDONESIA" ? "Function" : sITEMCODE;
                            itemPayrollPro.Descr = itemPayrollPro.Earning;
                            itemPayrollPro.AmtEE = nAmtEE;
                            itemPayrollPro.Sort = nIndex_ETC;

                            rowT = dtTransaction.NewRow();
                            rowT["EMPCODE"] = sEmpCode;
                            rowT["HOURS"] = itemPayrollPro.Hour;
                            rowT["EARNING"] = itemPayrollPro.Earning;
                            rowT["AMOUNT1"] = itemPayrollPro.AmtEE;
                            rowT["ID"] = itemPayrollPro.Sort;
                            rowT["PAYCODE_SORT"] = PaycodeSort;
                            rowT["TRANSTYPE"] = sTransType;
                            rowT["AMT_EE"] = nAmtEE;
                            rowT["AMT_ER"] = nAmtER;
                            dtTransaction.Rows.Add(rowT);
                        }


                        // Only the employer share of CPFEMP goes on the earning side, with AMT_ER
                        // shown in AMOUNT1 under group 4. The employee share is added as a
                        // deduction in the second pass. Because the SQL drops non-WAGES CPFEMP
                        // rows, only WAGES rows reach this block.
                        if (sITEMCODE == "CPFEMP")
                        {
                            if (nAmtER != 0)
                            {
                                itemPayrollPro.Earning = EPayrollSession.Country == "INDONESIA" ? "Employer JHT" : "Employer CPF";
                                itemPayrollPro.Descr = itemPayrollPro.Earning;
                                itemPayrollPro.AmtEE = nAmtER;
                                itemPayrollPro.Sort = nIndex_EE_SOCSO;

                                rowT = dtTransaction.NewRow();
                                rowT["EMPCODE"] = sEmpCode;
                                rowT["HOURS"] = itemPayrollPro.Hour;
                                rowT["EARNING"] = itemPayrollPro.Earning;
                                rowT["AMOUNT1"] = itemPayrollPro.AmtEE;
                                rowT["ID"] = itemPayrollPro.Sort;
                                rowT["PAYCODE_SORT"] = PaycodeSort;
                                rowT["TRANSTYPE"] = sTransType;
                                rowT["AMT_EE"] = nAmtEE;
                                rowT["AMT_ER"] = nAmtER;
                                dtTransaction.Rows.Add(rowT);
                            }
                        }

                        //For Indonesia
                        if (EPayrollSession.Country == "INDONESIA")
                        {
                            // For INDONESIA, the JKN and JMP employer amounts print in group 4,
                            // like employer CPF. PAYCODE_SORT is set to CPFEMP instead of the
                            // row's own value, and DAY is copied here, unlike on the other
                            // employer lines. Outside INDONESIA these two codes print nothing in
                            // this pass, because they are also kept out of the sign-based
                            // handling.
                            if (nAmtER != 0)
                            {
                                  if (sITEMCODE == "JKN")
                                    {
                                        itemPayrollPro.Earning = "Employer JKN";
                                        itemPayrollPro.Descr = itemPayrollPro.Earning;
                                        itemPayrollPro.AmtEE = nAmtER;
                                        itemPayrollPro.Sort = nIndex_EE_SOCSO;

                                        rowT = dtTransaction.NewRow();
                                        rowT["EMPCODE"] = sEmpCode;
                                        rowT["HOURS"] = itemPayrollPro.Hour;
                                        rowT["DAY"] = nDay;
                                        rowT["EARNING"] = itemPayrollPro.Earning;
                                        rowT["AMOUNT1"] = itemPayrollPro.AmtEE;
                                        rowT["ID"] = itemPayrollPro.Sort;
                                        rowT["PAYCODE_SORT"] = "CPFEMP";
                                        rowT["TRANSTYPE"] = sTransType;
                                        rowT["AMT_EE"] = nAmtEE;
                                        rowT["AMT_ER"] = nAmtER;
                                        dtTransaction.Rows.Add(rowT);
                                    }


                                  if (sITEMCODE == "JMP")
                                  {
                                      itemPayrollPro.Earning = "Employer JP";
                                      itemPayrollPro.Descr = itemPayrollPro.Earning;
                                      itemPayrollPro.AmtEE = nAmtER;
                                      itemPayrollPro.Sort = nIndex_EE_SOCSO;

                                      rowT = dtTransaction.NewRow();
                                      rowT["EMPCODE"] = sEmpCode;
                                      rowT["HOURS"] = itemPayrollPro.Hour;
                                      rowT["DAY"] = nDay;
                                      rowT["EARNING"] = itemPayrollPro.Earning;
                                      rowT["AMOUNT1"] = itemPayrollPro.AmtEE;
                                      rowT["ID"] = itemPayrollPro.Sort;
                                      rowT["PAYCODE_SORT"] = "CPFEMP";
                                      rowT["TRANSTYPE"] = sTransType;
                                      rowT["AMT_EE"] = nAmtEE;
                                      rowT["AMT_ER"] = nAmtER;
                                      dtTransaction.Rows.Add(rowT);
                                  }

                                
                            }
                        }


                        // EPF_EMP follows the CPFEMP pattern: the employer share prints here in
                        // group 4 when AMT_ER is non-zero, and the employee share becomes a
                        // deduction in the second pass.
                        if (sITEMCODE == "EPF_EMP")
                        {
                            if (nAmtER != 0)
                            {
                                itemPayrollPro.Earning = "Employer EPF";
                                itemPayrollPro.Descr = itemPayrollPro.Earning;
                                itemPayrollPro.AmtEE = nAmtER;
                                itemPayrollPro.Sort = nIndex_EE_SOCSO;

                                rowT = dtTransaction.NewRow();
                                rowT["EMPCODE"] = sEmpCode;
                                rowT["HOURS"] = itemPayrollPro.Hour;
                                rowT["EARNING"] = itemPayrollPro.Earning;
                                rowT["AMOUNT1"] = itemPayrollPro.AmtEE;
                                rowT["ID"] = itemPayrollPro.Sort;
                                rowT["PAYCODE_SORT"] = PaycodeSort;
                                rowT["TRANSTYPE"] = sTransType;
                                rowT["AMT_EE"] = nAmtEE;
                                rowT["AMT_ER"] = nAmtER;
                                dtTransaction.Rows.Add(rowT);
                            }
                        }

                        // The employer SOCSO share is printed in group 5. If the same row's AMT_EE
                        // is positive, it has already produced a general earning line above, so
                        // this row can give two lines.
                        if (sITEMCODE == "SOCSO_EMP")
                        {
                            if (nAmtER != 0)
                            {
                                itemPayrollPro.Earning = "Employer SOCSO";
                                itemPayrollPro.Descr = itemPayrollPro.Earning;
                                itemPayrollPro.AmtEE = nAmtER;
                                itemPayrollPro.Sort = nIndex_ER_SOCSO;

                                rowT = dtTransaction.NewRow();
                                rowT["EMPCODE"] = sEmpCode;
                                rowT["HOURS"] = itemPayrollPro.Hour;
                                rowT["EARNING"] = itemPayrollPro.Earning;
                                rowT["AMOUNT1"] = itemPayrollPro.AmtEE;
                                rowT["ID"] = itemPayrollPro.Sort;
                                rowT["PAYCODE_SORT"] = PaycodeSort;
                                rowT["TRANSTYPE"] = sTransType;
                                rowT["AMT_EE"] = nAmtEE;
                                rowT["AMT_ER"] = nAmtER;
                                dtTransaction.Rows.Add(rowT);
                            }
                        }
                    }
                }


                // Year-to-date wage sums: one row per employee with CPFOWWAGE, CPFAWWAGE and
                // ACTUAL_AW_PAID summed over YTDEMPL rows. These are joined to EMPSERV on period
                // and employee, for the same period range and cycles. Query.Decrypt builds each
                // column expression from EPayrollSession.IsEncrypt, and the sums run over its
                // result. This query runs only when Temp had rows.
                sSQL = "select EMP_CODE,sum(" + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + " ) CPFOWWAGE,sum(" + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + " ) CPFAWWAGE,sum(" + Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + " ) ACTUAL_AW_PAID from YTDEMPL,EMPSERV where YTDEMPL.PERIOD=EMPSERV.PERIOD and YTDEMPL.EMP_CODE=EMPSERV.EMP_NO and YTDEMPL.PERIOD between '" + EscapeSqlLiteral(itemPayroll.Period) + "' and '" + EscapeSqlLiteral(itemPayroll.Period2) + "' and YTDEMPL.CYCLE in (SELECT * FROM dbo.GetCycle('" + EscapeSqlLiteral(itemPayroll.Cycle) + "')) ";

                // The employee list is added only when EmpNoFrom is set. Otherwise every employee
                // matching the period, cycle and company filters is summed.
                if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
                {
                    sSQL += "AND YTDEMPL.EMP_CODE IN (" + itemPayroll.EmployeeIn + ") ";
                }


                // A company filter is added unless the session company is empty or ALL. The clause
                // ends at its closing quote with no trailing space, which is why the group by text
                // that follows starts with one.
                if (((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).SCompanyCode != "" && ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).SCompanyCode != "ALL")
                    sSQL += "and EMPSERV.COMPANY='" + EscapeSqlLiteral(((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).SCompanyCode) + "'";

                sSQL += " group by EMP_CODE";

                bAns = MultiCurrencyHelper.OpenTable(DbConn, sSQL, bWithTrans, "YTD");
                // This exit returns without copying DbConn.ErrMsg into ErrMsg, so a caller reading
                // ErrMsg after this failure sees its earlier value.
                if (!bAns) return false;

                for (int k = 0; k < DbConn.dbDataSet.Tables["YTD"].Rows.Count; k++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["YTD"].Rows[k];
                    // Outside INDONESIA, each non-zero ordinary or additional wage sum adds an
                    // earning-only line in group 7 or 8. The additional earned wages line, group
                    // 9, is added for every country. These lines carry no DAY, HOURS, TRANSTYPE or
                    // AMT values. A blank sum is skipped before decimal.Parse sees it.
                    if (EPayrollSession.Country != "INDONESIA")
                    {
                        if (dr["CPFOWWAGE"].ToString().Trim() != "" && decimal.Parse(dr["CPFOWWAGE"].ToString()) != 0)
                        {
                            rowT = dtTransaction.NewRow();
                            rowT["EMPCODE"] = dr["EMP_CODE"].ToString().Trim();
                            rowT["EARNING"] = "CPF Ordinary Wages";
                            rowT["AMOUNT1"] = decimal.Parse(dr["CPFOWWAGE"].ToString().Trim());
                            rowT["ID"] = nIndex_OTHERS;
                            rowT["PAYCODE_SORT"] = "CPFOWWAGE";
                            dtTransaction.Rows.Add(rowT);
                        }

                        if (dr["CPFAWWAGE"].ToString().Trim() != "" && decimal.Parse(dr["CPFAWWAGE"].ToString()) != 0)
                        {
                            rowT = dtTransaction.NewRow();
                            rowT["EMPCODE"] = dr["EMP_CODE"].ToString().Trim();
                            rowT["EARNING"] = "CPF Additional Wages";
                            rowT["AMOUNT1"] = decimal.Parse(dr["CPFAWWAGE"].ToString().Trim());
                            rowT["ID"] = nIndex_EE_CPF;
                            rowT["PAYCODE_SORT"] = "CPFAWWAGE";
                            dtTransaction.Rows.Add(rowT);
                        }
                    }

                    if (dr["ACTUAL_AW_PAID"].ToString().Trim() != "" && decimal.Parse(dr["ACTUAL_AW_PAID"].ToString()) != 0)
                    {
                        rowT = dtTransaction.NewRow();
                        rowT["EMPCODE"] = dr["EMP_CODE"].ToString().Trim();
                        rowT["EARNING"] = "Additional Earned Wages";
                        rowT["AMOUNT1"] = decimal.Parse(dr["ACTUAL_AW_PAID"].ToString().Trim());
                        rowT["ID"] = nIndex_AW;
                        rowT["PAYCODE_SORT"] = "ACTUAL_AW_PAID";
                        dtTransaction.Rows.Add(rowT);
                    }
                }

                // From here on, the table returned by ReportEngine.Sorting, called with EMPCODE
                // and Earning, is the display table. Every later edit, and the table finally
                // added, go through it rather than dtTransaction.
                dtDisplayTransaction = ReportEngine.Sorting(dtTransaction, "EMPCODE", "Earning"); //20110624 - consistent sorting;

                // Lines whose earning label is exactly NVC are removed. Delete only marks a row,
                // and AcceptChanges then drops the marked rows. This ensures the later foreach
                // over Rows never meets a deleted row, whose fields would throw when read.
                DataRow[] drsDetailRows = dtDisplayTransaction.Select("EARNING = 'NVC'");

                for (int i = 0; i < drsDetailRows.Length; i++)
                {
                    drsDetailRows[i].Delete();
                }

                dtDisplayTransaction.AcceptChanges();


                // Second pass over Temp, which writes deductions and net pay into the deduction
                // columns of each employee's existing lines. New lines are appended only when none
                // is free. Free lines are searched in the display table's row order, so the
                // deductions pair up with the lines as they stand after sorting.
                for (int k = 0; k < DbConn.dbDataSet.Tables["Temp"].Rows.Count; k++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["Temp"].Rows[k];

                    PayrollProfileItem itemPayrollPro = new PayrollProfileItem();

                    string sEmpCode = dr["EMPCODE"].ToString().Trim();
                    string sTransType = dr["TRANSTYPE"].ToString().Trim();
                    // The item name is worked out exactly as in the first pass, so a code is
                    // recognised in the same way on both sides.
                    string sITEMCODE = GetDesc(dr["DESC"].ToString().Trim() == "" && sTransType != "ALLOW" ? dr["PAYCODE"].ToString().Trim() : dr["DESC"].ToString().Trim());
                    decimal nAmtEE = dr["AMT_EE"].ToString().Trim() == "" ? 0 : decimal.Parse(dr["AMT_EE"].ToString().Trim());
                    decimal nAmtER = dr["AMT_ER"].ToString().Trim() == "" ? 0 : decimal.Parse(dr["AMT_ER"].ToString().Trim());

                    if (!((sITEMCODE == "VOLCPF") || (sITEMCODE == "HOURLY_RATE") || (sITEMCODE == "NPL_AMT") || (sITEMCODE == "ABSENT_AMT") || (sITEMCODE == "BASICNVC") || (sITEMCODE == "TOTAL_ALLOWANCE") || (sITEMCODE == "TOTAL_DEDUCTION")
                                        || (sITEMCODE == "TOTAL_CPF") || (sITEMCODE == "TOTAL_EPF") || (sITEMCODE == "LATENESS_AMT") || (sITEMCODE == "ANLV_YTD") || (sITEMCODE == "TOTAL_NPL") || (sITEMCODE == "DAILY_RATE") || (sITEMCODE == "OTAMT") || (sITEMCODE == "BANKAMT") || (sITEMCODE == "CASHAMT") || (sITEMCODE == "CHEQAMT") || (sITEMCODE == "SHIFTAMT")
                                        || (sITEMCODE == "SICKLV_YTD") || (sITEMCODE == "ANLV_YTD") || (sITEMCODE == "GROSS_WAGE") || sITEMCODE == "CPF_WAGE"))
                    {
                        if (!((sITEMCODE == "BASIC") || (sITEMCODE == "SDF") || (sITEMCODE == "HRD") || (sITEMCODE == "CPFEMP") || (sITEMCODE == "EPF_EMP") || (sITEMCODE == "NETT_WAGE") || (sITEMCODE == "FWL") || (sITEMCODE == "ANLV_BAL") || (sITEMCODE == "JKN") || (sITEMCODE == "JMP")))
                        {
                            // A negative amount goes into the employee's first line whose
                            // DEDUCTION is blank, unless an earlier line already holds the same
                            // name, in which case the amounts are added. Example: with lines A, B
                            // and C, deductions LOAN -50 and then LOAN -20 give A = LOAN -70,
                            // leaving B and C free. When there is neither a free nor a matching
                            // line, a new line holding only the deduction is appended.
                            if (nAmtEE < 0)
                            {
                                int flag = 0;
                                drsDetailRows = dtDisplayTransaction.Select("EMPCODE='" + EscapeSqlLiteral(sEmpCode) + "'");
                                foreach (DataRow item in drsDetailRows)
                                {
                                    if (item["DEDUCTION"].ToString().Trim() == "")
                                    {
                                        item["DEDUCTION"] = sITEMCODE;
                                        item["AMOUNT2"] = nAmtEE;
                                        flag = 1;
                                        break;
                                    }

                                    if (item["DEDUCTION"].ToString().Trim() == sITEMCODE)
                                    {
                                        item["AMOUNT2"] = decimal.Parse(item["AMOUNT2"].ToString()) + nAmtEE;
                                        flag = 1;
                                        break;
                                    }
                                }

                                // A line appended here leaves EARNING, AMOUNT1 and ID null, so it
                                // carries the deduction alone.
                                if (flag == 0)
                                {
                                    rowT = dtDisplayTransaction.NewRow();
                                    rowT["EMPCODE"] = sEmpCode;
                                    rowT["DEDUCTION"] = sITEMCODE;
                                    rowT["AMOUNT2"] = nAmtEE;
                                    dtDisplayTransaction.Rows.Add(rowT);
                                }
                            }
                        }


                        // Net pay goes into the employee's first line whose NETPAY is empty. If
                        // every line already has a net pay, or the employee has no line, the value
                        // is not recorded anywhere.
                        if (sITEMCODE == "NETT_WAGE")
                        {
                            drsDetailRows = dtDisplayTransaction.Select("EMPCODE='" + EscapeSqlLiteral(sEmpCode) + "'");
                            foreach (DataRow item in drsDetailRows)
                            {
                                if (item["NETPAY"].ToString().Trim() == "")
                                {
                                    item["NETPAY"] = nAmtEE;
                                    break;
                                }
                            }
                        }



                        // The employee CPF share is placed like a negative item but labelled
                        // Employee CPF, or Employee JHT when itemPayroll.Country is INDONESIA.
                        // Repeated CPFEMP rows for the same employee are summed onto the line that
                        // carries that label. This block walks every row of the table and checks
                        // EMPCODE itself instead of calling Select.
                        if (sITEMCODE == "CPFEMP")
                        {
                            if (nAmtEE != 0)
                            {
                                int flag = 0;
                                foreach (DataRow item in dtDisplayTransaction.Rows)
                                {
                                    if (item["EMPCODE"].ToString().Trim() == sEmpCode && item["DEDUCTION"].ToString().Trim() == "")
                                    {
                                        item["DEDUCTION"] = itemPayroll.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF";
                                        item["AMOUNT2"] = nAmtEE;
                                        flag = 1;
                                        break;
                                    }

                                    if (item["EMPCODE"].ToString().Trim() == sEmpCode && item["DEDUCTION"].ToString().Trim() == (itemPayroll.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF"))
                                    {
                                        item["AMOUNT2"] = decimal.Parse(item["AMOUNT2"].ToString().Trim()) + nAmtEE;
                                        flag = 1;
                                        break;
                                    }
                                }

                                // A line appended here gets an explicit empty EARNING, while lines
                                // appended by the other deduction blocks leave it null.
                                if (flag == 0)
                                {
                                    rowT = dtDisplayTransaction.NewRow();
                                    rowT["EARNING"] = "";
                                    rowT["EMPCODE"] = sEmpCode;
                                    rowT["DEDUCTION"] = itemPayroll.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF";
                                    rowT["AMOUNT2"] = nAmtEE;
                                    dtDisplayTransaction.Rows.Add(rowT);
                                }
                            }
                        }

                        //FOR INDONESIA - JKN AND JMP                    
                        if (EPayrollSession.Country == "INDONESIA")
                        {
                            // For INDONESIA, the employee JKN and JP shares each fill the
                            // employee's first line whose DEDUCTION is null, not merely blank, or
                            // a new line when none is left. There is no summing, so a second JKN
                            // row takes another free line of its own.
                            if (nAmtEE != 0)
                            {
                                //JKN
                                if (sITEMCODE == "JKN")
                                    {
                                        DataRow[] drempty = dtDisplayTransaction.Select("EMPCODE='" + EscapeSqlLiteral(sEmpCode) + "' AND DEDUCTION IS NULL");
                                        foreach (DataRow item in drempty)
                                        {
                                            item["DEDUCTION"] = "Employee JKN";
                                            item["AMOUNT2"] = nAmtEE;
                                            break;
                                        }
                                        if (drempty.Length == 0)
                                        {
                                            rowT = dtDisplayTransaction.NewRow();
                                            rowT["EMPCODE"] = sEmpCode;
                                            rowT["DEDUCTION"] = "Employee JKN";
                                            rowT["AMOUNT2"] = nAmtEE;
                                            dtDisplayTransaction.Rows.Add(rowT);
                                        }
                                    }


                                //JMP
                                    if (sITEMCODE == "JMP")
                                    {

                                        DataRow[] drempty = dtDisplayTransaction.Select("EMPCODE='" + EscapeSqlLiteral(sEmpCode) + "' AND DEDUCTION IS NULL");
                                        foreach (DataRow item in drempty)
                                        {
                                            item["DEDUCTION"] = "Employee JP";
                                            item["AMOUNT2"] = nAmtEE;
                                            break;
                                        }
                                        if (drempty.Length == 0)
                                        {
                                            rowT = dtDisplayTransaction.NewRow();
                                            rowT["EMPCODE"] = sEmpCode;
                                            rowT["DEDUCTION"] = "Employee JP";
                                            rowT["AMOUNT2"] = nAmtEE;
                                            dtDisplayTransaction.Rows.Add(rowT);
                                        }


                                    }
                                
                                
                                
                            }
                        }


                        // Employee EPF is placed in the employee's first free deduction slot, or
                        // on a new line when every slot is taken.
                        if (sITEMCODE == "EPF_EMP")
                        {
                            if (nAmtEE != 0)
                            {
                                int flag = 0;
                                drsDetailRows = dtDisplayTransaction.Select("EMPCODE='" + EscapeSqlLiteral(sEmpCode) + "'");
                                foreach (DataRow item in drsDetailRows)
                                {
                                    if (item["DEDUCTION"].ToString().Trim() == "")
                                    {
                                        item["DEDUCTION"] = "Employee EPF";
                                        item["AMOUNT2"] = nAmtEE;
                                        flag = 1;
                                        break;
                                    }

                                    if (item["DEDUCTION"].ToString().Trim() == sITEMCODE)
                                    {
                                        item["AMOUNT2"] = decimal.Parse(item["AMOUNT2"].ToString()) + nAmtEE;
                                        flag = 1;
                                        break;
                                    }
                                }

                                if (flag == 0)
                                {
                                    rowT = dtDisplayTransaction.NewRow();
                                    rowT["EMPCODE"] = sEmpCode;
                                    rowT["DEDUCTION"] = "Employee EPF";
                                    rowT["AMOUNT2"] = nAmtEE;
                                    dtDisplayTransaction.Rows.Add(rowT);
                                }
                            }
                        }

                        // Employee SOCSO is placed in the same way as employee EPF, using the
                        // label Employee SOCSO.
                        if (sITEMCODE == "SOCSO_EMP")
                        {
                            if (nAmtEE != 0)
                            {
                                int flag = 0;
                                drsDetailRows = dtDisplayTransaction.Select("EMPCODE='" + EscapeSqlLiteral(sEmpCode) + "'");
                                foreach (DataRow item in drsDetailRows)
                                {
                                    if (item["DEDUCTION"].ToString().Trim() == "")
                                    {
                                        item["DEDUCTION"] = "Employee SOCSO";
                                        item["AMOUNT2"] = nAmtEE;
                                        flag = 1;
                                        break;
                                    }

                                    if (item["DEDUCTION"].ToString().Trim() == sITEMCODE)
                                    {
                                        item["AMOUNT2"] = decimal.Parse(item["AMOUNT2"].ToString()) + nAmtEE;
                                        flag = 1;
                                        break;
                                    }
                                }

                                if (flag == 0)
                                {
                                    rowT = dtDisplayTransaction.NewRow();
                                    rowT["EMPCODE"] = sEmpCode;
                                    rowT["DEDUCTION"] = "Employee SOCSO";
                                    rowT["AMOUNT2"] = nAmtEE;
                                    dtDisplayTransaction.Rows.Add(rowT);
                                }
                            }
                        }


                    }
                }
            }

            // The display table joins the data set under the name it carries. When Temp had no
            // rows, that is the empty clone named sTableName.
            DbConn.dbDataSet.Tables.Add(dtDisplayTransaction);

            // Selection totals: a single row whose columns all default to 0, so every running sum
            // below starts from zero.
            DataTable dtTotal = new DataTable(sTotalTableName);
            dtTotal.Columns.Add("Basic", typeof(decimal));
            dtTotal.Columns["Basic"].DefaultValue = 0;
            dtTotal.Columns.Add("NPL", typeof(decimal));
            dtTotal.Columns["NPL"].DefaultValue = 0;
            dtTotal.Columns.Add("OT", typeof(decimal));
            dtTotal.Columns["OT"].DefaultValue = 0;
            dtTotal.Columns.Add("Shift", typeof(decimal));
            dtTotal.Columns["Shift"].DefaultValue = 0;
            dtTotal.Columns.Add("RestDay", typeof(decimal));
            dtTotal.Columns["RestDay"].DefaultValue = 0;
            dtTotal.Columns.Add("Bonus", typeof(decimal));
            dtTotal.Columns["Bonus"].DefaultValue = 0;
            dtTotal.Columns.Add("Allowances", typeof(decimal));
            dtTotal.Columns["Allowances"].DefaultValue = 0;
            dtTotal.Columns.Add("GrossWages", typeof(decimal));
            dtTotal.Columns["GrossWages"].DefaultValue = 0;
            dtTotal.Columns.Add("Deductions", typeof(decimal));
            dtTotal.Columns["Deductions"].DefaultValue = 0;
            dtTotal.Columns.Add("EeCPF", typeof(decimal));
            dtTotal.Columns["EeCPF"].DefaultValue = 0;
            dtTotal.Columns.Add("NettWages", typeof(decimal));
            dtTotal.Columns["NettWages"].DefaultValue = 0;
            dtTotal.Columns.Add("CPFWages", typeof(decimal));
            dtTotal.Columns["CPFWages"].DefaultValue = 0;
            dtTotal.Columns.Add("ErCPF", typeof(decimal));
            dtTotal.Columns["ErCPF"].DefaultValue = 0;
            dtTotal.Columns.Add("FWL", typeof(decimal));
            dtTotal.Columns["FWL"].DefaultValue = 0;

            dtTotal.Columns.Add("SDF", typeof(decimal));
            dtTotal.Columns["SDF"].DefaultValue = 0;
            dtTotal.Columns.Add("MSO", typeof(decimal));
            dtTotal.Columns["MSO"].DefaultValue = 0;
            dtTotal.Columns.Add("EeSOCSO", typeof(decimal));
            dtTotal.Columns["EeSOCSO"].DefaultValue = 0;
            dtTotal.Columns.Add("ErSOCSO", typeof(decimal));
            dtTotal.Columns["ErSOCSO"].DefaultValue = 0;
            dtTotal.Columns.Add("PCB", typeof(decimal));
            dtTotal.Columns["PCB"].DefaultValue = 0;

            dtTotal.Rows.Clear();
            DataRow rowTotal = rowTotal = dtTotal.NewRow();
            // Each Temp row adds to exactly one bucket of the else-if chain, chosen by the first
            // test that matches, so the order of the tests matters; for example, an OVERTIME row
            // counts as OT even if its paycode is FWL. Because the columns default to 0, the blank
            // test is never true. The conditional operator binds more loosely than +, so each
            // assignment reads as old value plus amount; two BASIC rows of 3000 and 250.50 give
            // Basic 3250.50.
            for (int k = 0; k < DbConn.dbDataSet.Tables["Temp"].Rows.Count; k++)
            {
                DataRow dr = DbConn.dbDataSet.Tables["Temp"].Rows[k];

                // The raw PAYCODE, not the GetDesc name used for the detail lines, decides the
                // bucket here.
                string sITEMCODE = dr["PAYCODE"].ToString().Trim();
                string sTransType = dr["TRANSTYPE"].ToString().Trim();
                // NPL, fed by ABSENT_AMT wage rows and by NPL_DAY or NPL_HOUR rows, is rounded to
                // two places with banker's rounding at every addition, so 10.125 becomes 10.12.
                // The other buckets keep full precision during the loop.
                decimal nAmtEE = dr["AMT_EE"].ToString().Trim() == "" ? 0 : decimal.Parse(dr["AMT_EE"].ToString().Trim());
                // The employer amount feeds only the ErCPF, SDF and ErSOCSO buckets; every other
                // bucket uses AMT_EE.
                decimal nAmtER = dr["AMT_ER"].ToString().Trim() == "" ? 0 : decimal.Parse(dr["AMT_ER"].ToString().Trim());

                #region "NEW LOGIC CALCULATION"
                //*******************
                //Basic Salary
                if (sTransType == "WAGES" && sITEMCODE == "BASIC")
                    rowTotal["Basic"] = rowTotal["Basic"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["Basic"].ToString().Trim()) + nAmtEE;

                else if (sTransType == "WAGES" && sITEMCODE == "ABSENT_AMT")
                    rowTotal["NPL"] = rowTotal["NPL"].ToString().Trim() == "" ? 0 : decimal.Parse(Math.Round((Convert.ToDecimal(rowTotal["NPL"].ToString().Trim())) + (Convert.ToDecimal(nAmtEE)), 2).ToString());

                //NPL
                else if (sTransType == "NPL_DAY" || sTransType == "NPL_HOUR")
                    rowTotal["NPL"] = rowTotal["NPL"].ToString().Trim() == "" ? 0 : decimal.Parse(Math.Round((Convert.ToDecimal(rowTotal["NPL"].ToString().Trim())) + (Convert.ToDecimal(nAmtEE)), 2).ToString());

                //OT
                else if (sTransType == "OVERTIME")
                    rowTotal["OT"] = rowTotal["OT"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["OT"].ToString().Trim()) + nAmtEE;

                //Shift
                else if (sTransType == "SHIFT")
                    rowTotal["Shift"] = rowTotal["Shift"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["Shift"].ToString().Trim()) + nAmtEE;

                //RestDay
                else if (sTransType == "RESTDAY")
                    rowTotal["RestDay"] = rowTotal["RestDay"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["RestDay"].ToString().Trim()) + nAmtEE;


                //Support FWL
                else if (sITEMCODE == "FWL")
                {
                    // An FWL row counts toward FWL whatever its type or sign. A positive ALLOW FWL
                    // row also counts in Allowances, so it appears in both totals.
                    if (sTransType == "ALLOW" && nAmtEE > 0)
                        rowTotal["Allowances"] = rowTotal["Allowances"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["Allowances"].ToString().Trim()) + nAmtEE;

                    rowTotal["FWL"] = rowTotal["FWL"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["FWL"].ToString().Trim()) + nAmtEE;
                }

                //Bonus
                else if (sITEMCODE.Contains("BONU") && sTransType == "ALLOW")
                {
                    // Contains is case-sensitive, so only ALLOW paycodes containing upper-case
                    // BONU reach this block. Those that start with BONU go to Bonus whatever their
                    // sign. Others, such as XBONUS, go to Allowances when positive and to
                    // Deductions when zero or negative.
                    if (sITEMCODE.Length >= 4 && sITEMCODE.Substring(0, 4).ToUpper() == "BONU")
                        rowTotal["Bonus"] = rowTotal["Bonus"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["Bonus"].ToString().Trim()) + nAmtEE;


                    else
                    {
                        if (nAmtEE > 0)
                            rowTotal["Allowances"] = rowTotal["Allowances"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["Allowances"].ToString().Trim()) + nAmtEE;
                        else
                            rowTotal["Deductions"] = rowTotal["Deductions"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["Deductions"].ToString().Trim()) + nAmtEE;
                    }
                }


                else if (sTransType == "ALLOW" && nAmtEE > 0)
                    rowTotal["Allowances"] = rowTotal["Allowances"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["Allowances"].ToString().Trim()) + nAmtEE;

                //GrossWage
                else if (sTransType == "WAGES" && sITEMCODE == "GROSS_WAGE")
                    rowTotal["GrossWages"] = rowTotal["GrossWages"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["GrossWages"].ToString().Trim()) + nAmtEE;

                //Deductions
                else if (sTransType == "ALLOW" && nAmtEE < 0)
                    rowTotal["Deductions"] = rowTotal["Deductions"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["Deductions"].ToString().Trim()) + nAmtEE;

                //EeCPF
                else if (sTransType == "WAGES" && (sITEMCODE == "CPFEMP" || sITEMCODE == "EPF_EMP"))
                {
                    // CPFEMP and EPF_EMP wage rows feed two buckets at once: EeCPF from AMT_EE and
                    // ErCPF from AMT_ER.
                    rowTotal["EeCPF"] = rowTotal["EeCPF"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["EeCPF"].ToString().Trim()) + nAmtEE;

                    //ErCPF
                    rowTotal["ErCPF"] = rowTotal["ErCPF"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["ErCPF"].ToString().Trim()) + nAmtER;
                }

                //NettWages
                else if (sTransType == "WAGES" && sITEMCODE == "NETT_WAGE")
                {
                    rowTotal["NettWages"] = rowTotal["NettWages"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["NettWages"].ToString().Trim()) + nAmtEE;
                }
                //CPFWages
                else if (sTransType == "WAGES" && (sITEMCODE == "CPF_WAGE" || sITEMCODE == "EPF_WAGE"))
                    rowTotal["CPFWages"] = rowTotal["CPFWages"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["CPFWages"].ToString().Trim()) + nAmtEE;

                //SDF
                else if (sTransType == "WAGES" && (sITEMCODE == "SDF" || sITEMCODE == "HRD"))
                {
                    // SDF and HRD wage rows add their employer amount. The company totals later
                    // copy the same amount into SDFR as well.
                    rowTotal["SDF"] = rowTotal["SDF"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["SDF"].ToString().Trim()) + nAmtER;
                }

                //MSO
                else if (sTransType == "WAGES" && sITEMCODE == "ANLV_BAL")
                    rowTotal["MSO"] = rowTotal["MSO"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["MSO"].ToString().Trim()) + nAmtEE;

                //PCB
                else if (sITEMCODE == "PCB")
                    rowTotal["PCB"] = rowTotal["PCB"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["PCB"].ToString().Trim()) + nAmtEE;

                //SOCSO
                else if (sITEMCODE == "SOCSO_EMP")
                {
                    // SOCSO_EMP, like PCB just above, is matched on paycode alone, for any
                    // transaction type. It adds AMT_EE to EeSOCSO and AMT_ER to ErSOCSO.
                    rowTotal["EeSOCSO"] = rowTotal["EeSOCSO"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["EeSOCSO"].ToString().Trim()) + nAmtEE;

                    rowTotal["ErSOCSO"] = rowTotal["ErSOCSO"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["ErSOCSO"].ToString().Trim()) + nAmtER;
                }
                else
                {
                }

                #endregion
            }

            // Only one total row is added. When Temp is empty, all of its columns stay 0.
            dtTotal.Rows.Add(rowTotal);


            DbConn.dbDataSet.Tables.Add(dtTotal);

            //Summary Of Fund Deductions and Allowances

            sSQL = "select AMT_EE,[DESC],IS_FUND FROM (\r\n select ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) AMT_EE,B.[DESC],IS_FUND from EMPLOYEE,P_HTRX,ALLOWNCE B where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PAYCODE=B.ALLOW_CODE and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itemPayroll.Period) + "' and '" + EscapeSqlLiteral(itemPayroll.Period2) + "' ";

            // Fund summary for the selection: the query started above inner-joins ALLOWNCE, so
            // only paycodes with an allowance definition count, and a null amount reads as 0. Its
            // inner select is closed as the derived table A by the final clause.
            sSQL += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";

            sSQL += " AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE') \r\n";
            if (itemPayroll.isNonPayrollItem == "0") sSQL += " AND (B.IS_NPITEM<>'T' OR B.IS_NPITEM IS NULL) ";
            sSQL += ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } });

            // XQuery and QueryParamTRX from the session token are appended verbatim, with nothing
            // inserted between them and the text before them.
            if (((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).XQuery != "")
                sSQL += ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).XQuery;

            if (((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).QueryParamTRX != "")
                sSQL += ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).QueryParamTRX;

            // sHideWage narrows the rows as follows: Y adds a condition that EMP_NO equals an
            // empty string, Q excludes every employee returned by the subquery built from WQuery,
            // and N adds nothing.
            if (sHideWage == "Y")
            {
                sSQL += " and EMPLOYEE.EMP_NO='' ";
            }

            if (sHideWage == "Q")
            {
                sSQL = sSQL + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }

            if (sHideWage == "N")
            {
                //No Access Right
            }
            // As in the year-to-date query, the employee list applies here only when EmpNoFrom is
            // set.
            if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
            {
                sSQL += "AND P_HTRX.EMPCODE IN (" + itemPayroll.EmployeeIn + ") ";
            }

            // Keeps only ALLOW transactions of the year in the first four characters of Period.
            // The closing parenthesis and the alias A end the derived table opened at the start of
            // the query.
            sSQL += "and P_HTRX.CYCLE in (SELECT * FROM dbo.GetCycle('" + EscapeSqlLiteral(itemPayroll.Cycle) + "')) and P_HTRX.TRANSTYPE='ALLOW' and [YEAR]='" + EscapeSqlLiteral(itemPayroll.Period.Substring(0, 4)) + "' )A";

            // A failed load is detected only after the summary table has been created. That table
            // is then dropped without being added, and the method returns false.
            bAns = MultiCurrencyHelper.OpenTable(DbConn, sSQL, bWithTrans, "ADTemp");

            dtTotal = new DataTable(sADTableName);
            dtTotal.Columns.Add("Allowance", typeof(string));
            dtTotal.Columns.Add("Amount1", typeof(decimal));
            dtTotal.Columns.Add("IsFund1", typeof(string));
            dtTotal.Columns.Add("Deduction", typeof(string));
            dtTotal.Columns.Add("Amount2", typeof(decimal));
            dtTotal.Columns.Add("IsFund2", typeof(string));

            dtTotal.Rows.Clear();
            if (!bAns)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            DataView DV = null;
            // The summary pairs allowances and deductions line by line. Rows are read through a
            // DataView sorted on the DESC column, so each side is filled in description order. The
            // first loop gathers positive amounts by description into Allowance and Amount1 and
            // sums duplicates; for example, Meal 100 and Meal 50 give one Meal line of 150.
            // Amount1 is assigned as text and converted to the column's decimal type.
            if (DbConn.dbDataSet.Tables["ADTemp"].Rows.Count > 0)
            {
                DV = new DataView(DbConn.dbDataSet.Tables["ADTemp"]);
                DV.Sort = "DESC";
                for (int k = 0; k < DV.Count; k++)
                {
                    DataRow dr = DV[k].Row;
                    if (decimal.Parse(dr["AMT_EE"].ToString()) > 0)
                    {
                        DataRow[] findRows;
                        // The description is quoted for the Select filter by doubling its single
                        // quotes, the same rule EscapeSqlLiteral applies.
                        findRows = dtTotal.Select("Allowance='" + dr["DESC"].ToString().Trim().Replace("'", "''") + "'");

                        if (findRows.Length == 0)
                        {
                            rowTotal = dtTotal.NewRow();
                            rowTotal["Allowance"] = dr["DESC"].ToString().Trim();
                            rowTotal["Amount1"] = dr["AMT_EE"].ToString().Trim();
                            rowTotal["IsFund1"] = dr["IS_FUND"].ToString().Trim();
                            dtTotal.Rows.Add(rowTotal);
                        }
                        else
                        {
                            foreach (DataRow item in findRows)
                            {
                                if (item["Allowance"].ToString().Trim() == dr["DESC"].ToString().Trim())
                                {
                                    item["Amount1"] = decimal.Parse(item["Amount1"].ToString().Trim()) + decimal.Parse(dr["AMT_EE"].ToString());
                                    break;
                                }
                            }
                        }//end else	

                    }//end if AMT_EE>0	
                }

                // The second loop places negative amounts. A description already present in
                // Deduction is summed onto that line; otherwise it takes the first line whose
                // Deduction is blank, and a new line is appended when none is free. Example: lines
                // Meal and Transport with Loan -100, Loan -20 and Union -5 give Meal beside Loan
                // -120 and Transport beside Union -5.
                string Flag = "0";
                for (int k = 0; k < DV.Count; k++)
                {
                    DataRow dr = DV[k].Row;
                    if (decimal.Parse(dr["AMT_EE"].ToString()) < 0)
                    {
                        DataRow[] findRows;
                        findRows = dtTotal.Select("Deduction='" + dr["DESC"].ToString().Trim().Replace("'", "''") + "'");

                        if (findRows.Length == 0)
                        {
                            // When the table has no lines at all, because there were no
                            // allowances, the first deduction starts a new line directly.
                            if (dtTotal.Rows.Count == 0)
                            {
                                rowTotal = dtTotal.NewRow();
                                rowTotal["Deduction"] = dr["DESC"].ToString().Trim();
                                rowTotal["Amount2"] = dr["AMT_EE"].ToString().Trim();
                                rowTotal["IsFund2"] = dr["IS_FUND"].ToString().Trim();
                                dtTotal.Rows.Add(rowTotal);
                            }
                            else
                            {
                                foreach (DataRow item in dtTotal.Rows)
                                {
                                    if (item["Deduction"].ToString().Trim() == "")
                                    {
                                        item["Deduction"] = dr["DESC"].ToString().Trim();
                                        item["Amount2"] = dr["AMT_EE"].ToString().Trim();
                                        item["IsFund2"] = dr["IS_FUND"].ToString().Trim();
                                        Flag = "1";
                                        break;
                                    }

                                    if (item["Deduction"].ToString().Trim() == dr["DESC"].ToString().Trim())
                                    {
                                        item["Amount2"] = decimal.Parse(item["Amount2"].ToString()).ToString() + dr["AMT_EE"].ToString().Trim();
                                        Flag = "1";
                                        break;
                                    }
                                }

                                if (Flag == "0")
                                {
                                    rowTotal = dtTotal.NewRow();
                                    rowTotal["Deduction"] = dr["DESC"].ToString().Trim();
                                    rowTotal["Amount2"] = dr["AMT_EE"].ToString().Trim();
                                    rowTotal["IsFund2"] = dr["IS_FUND"].ToString().Trim();
                                    dtTotal.Rows.Add(rowTotal);
                                }
                                // Flag is reset after each placement, so the next deduction can
                                // again tell whether it found a free line.
                                Flag = "0";
                            }
                        }
                        else
                        {
                            foreach (DataRow item in findRows)
                            {
                                if (item["Deduction"].ToString().Trim() == dr["DESC"].ToString().Trim())
                                {
                                    // A blank Amount2 counts as 0 before the new amount is added
                                    // to the matched line.
                                    item["Amount2"] = (item["Amount2"].ToString().Trim() == "" ? 0 : decimal.Parse(item["Amount2"].ToString().Trim())) + decimal.Parse(dr["AMT_EE"].ToString());
                                    break;
                                }
                            }
                        }
                    }//end if
                }

            }
            // The selection summary joins the data set under sADTableName.
            DbConn.dbDataSet.Tables.Add(dtTotal);//For Fund Deduction or Allowance Display
            

            //Company
            sSQL = "select EMPCODE,PERIOD,CYCLE,DAY,HOUR,FREQUENCY,P_HTRX.PAYCODE," + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE , " + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " AMT_ER,TRANSTYPE,DEPARTMENT,P_HTRX.CATEGORY,COSTCENTER,COMPANY from EMPLOYEE,P_HTRX LEFT OUTER JOIN ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR=LEFT('" + EscapeSqlLiteral(itemPayroll.Period2) + "',4) where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itemPayroll.Period) + "' and '" + EscapeSqlLiteral(itemPayroll.Period2) + "' and P_HTRX.CYCLE in (SELECT * FROM dbo.GetCycle('" + EscapeSqlLiteral(itemPayroll.Cycle) + "')) ";

            // Company query: raw P_HTRX rows, neither grouped nor split by sign, for the same
            // period range, cycles, trial-run, paycode, non-payroll and access filters. ALLOWNCE
            // is matched on the year in the first four characters of Period2. The rows are loaded
            // as CompanyTotal and summed below through the same bucket chain.
            if (itemPayroll.isNonPayrollItem == "0")
                sSQL += "AND (ALLOWNCE.IS_NPITEM<>'T' OR ALLOWNCE.IS_NPITEM IS NULL) ";

            sSQL += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";

            sSQL += " AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + " 'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE') \r\n";

            sSQL += ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } });

            if (((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).XQuery != "")
                sSQL += ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).XQuery;

            if (((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).QueryParamTRX != "")
                sSQL += ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).QueryParamTRX;

            if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
            {
                sSQL += "AND P_HTRX.EMPCODE IN (" + itemPayroll.EmployeeIn + ") ";
            }
            if (sHideWage == "Y")
            {
                sSQL += " and EMPLOYEE.EMP_NO='' ";
            }

            if (sHideWage == "Q")
            {
                sSQL = sSQL + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }

            if (sHideWage == "N")
            {
                //No Access Right
            }
            bAns = MultiCurrencyHelper.OpenTable(DbConn, sSQL, bWithTrans, "CompanyTotal");

            if (!bAns)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            // Company totals use the same columns as the selection totals plus SDFR and
            // NegativeWage, again in a single row whose columns default to 0.
            dtTotal = new DataTable(sCampanyTotalTable);
            dtTotal.Columns.Add("Basic", typeof(decimal));
            dtTotal.Columns["Basic"].DefaultValue = 0;
            dtTotal.Columns.Add("NPL", typeof(decimal));
            dtTotal.Columns["NPL"].DefaultValue = 0;
            dtTotal.Columns.Add("OT", typeof(decimal));
            dtTotal.Columns["OT"].DefaultValue = 0;
            dtTotal.Columns.Add("Shift", typeof(decimal));
            dtTotal.Columns["Shift"].DefaultValue = 0;
            dtTotal.Columns.Add("RestDay", typeof(decimal));
            dtTotal.Columns["RestDay"].DefaultValue = 0;
            dtTotal.Columns.Add("Bonus", typeof(decimal));
            dtTotal.Columns["Bonus"].DefaultValue = 0;
            dtTotal.Columns.Add("Allowances", typeof(decimal));
            dtTotal.Columns["Allowances"].DefaultValue = 0;
            dtTotal.Columns.Add("GrossWages", typeof(decimal));
            dtTotal.Columns["GrossWages"].DefaultValue = 0;
            dtTotal.Columns.Add("Deductions", typeof(decimal));
            dtTotal.Columns["Deductions"].DefaultValue = 0;
            dtTotal.Columns.Add("EeCPF", typeof(decimal));
            dtTotal.Columns["EeCPF"].DefaultValue = 0;
            dtTotal.Columns.Add("NettWages", typeof(decimal));
            dtTotal.Columns["NettWages"].DefaultValue = 0;
            dtTotal.Columns.Add("CPFWages", typeof(decimal));
            dtTotal.Columns["CPFWages"].DefaultValue = 0;
            dtTotal.Columns.Add("ErCPF", typeof(decimal));
            dtTotal.Columns["ErCPF"].DefaultValue = 0;
            dtTotal.Columns.Add("FWL", typeof(decimal));
            dtTotal.Columns["FWL"].DefaultValue = 0;
            dtTotal.Columns.Add("SDF", typeof(decimal));
            dtTotal.Columns["SDF"].DefaultValue = 0;
            dtTotal.Columns.Add("SDFR", typeof(decimal));
            dtTotal.Columns["SDFR"].DefaultValue = 0;
            dtTotal.Columns.Add("MSO", typeof(decimal));
            dtTotal.Columns["MSO"].DefaultValue = 0;
            dtTotal.Columns.Add("NegativeWage", typeof(decimal));
            dtTotal.Columns["NegativeWage"].DefaultValue = 0;
            dtTotal.Columns.Add("EeSOCSO", typeof(decimal));
            dtTotal.Columns["EeSOCSO"].DefaultValue = 0;
            dtTotal.Columns.Add("ErSOCSO", typeof(decimal));
            dtTotal.Columns["ErSOCSO"].DefaultValue = 0;
            dtTotal.Columns.Add("PCB", typeof(decimal));
            dtTotal.Columns["PCB"].DefaultValue = 0;

            dtTotal.Rows.Clear();

            rowTotal = dtTotal.NewRow();
            // This is the same bucket chain as the selection totals, except that SDF and HRD
            // amounts also go to SDFR. Because the rows are not grouped, zero amounts and
            // non-WAGES CPFEMP rows are present. A zero adds nothing, and a non-WAGES CPFEMP row
            // lands in whichever bucket its type matches.
            for (int k = 0; k < DbConn.dbDataSet.Tables["CompanyTotal"].Rows.Count; k++)
            {
                DataRow dr = DbConn.dbDataSet.Tables["CompanyTotal"].Rows[k];

                string sITEMCODE = dr["PAYCODE"].ToString().Trim();
                string sTransType = dr["TRANSTYPE"].ToString().Trim();
                decimal nAmtEE = dr["AMT_EE"].ToString().Trim() == "" ? 0 : decimal.Parse(dr["AMT_EE"].ToString().Trim());
                decimal nAmtER = dr["AMT_ER"].ToString().Trim() == "" ? 0 : decimal.Parse(dr["AMT_ER"].ToString().Trim());

                #region "NEW LOGIC CALCULATION"

                //*******************
                //Basic Salary
                if (sTransType == "WAGES" && sITEMCODE == "BASIC")
                    rowTotal["Basic"] = rowTotal["Basic"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["Basic"].ToString().Trim()) + nAmtEE;

                //NPL
                else if (sTransType == "WAGES" && sITEMCODE == "ABSENT_AMT")
                    rowTotal["NPL"] = rowTotal["NPL"].ToString().Trim() == "" ? 0 : decimal.Parse(Math.Round((Convert.ToDecimal(rowTotal["NPL"].ToString().Trim())) + (Convert.ToDecimal(nAmtEE)), 2).ToString());

                else if (sTransType == "NPL_DAY" || sTransType == "NPL_HOUR")
                    rowTotal["NPL"] = rowTotal["NPL"].ToString().Trim() == "" ? 0 : decimal.Parse(Math.Round((Convert.ToDecimal(rowTotal["NPL"].ToString().Trim())) + (Convert.ToDecimal(nAmtEE)), 2).ToString());

                //OT
                else if (sTransType == "OVERTIME")
                    rowTotal["OT"] = rowTotal["OT"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["OT"].ToString().Trim()) + nAmtEE;

                //Shift
                else if (sTransType == "SHIFT")
                    rowTotal["Shift"] = rowTotal["Shift"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["Shift"].ToString().Trim()) + nAmtEE;

                //RestDay
                else if (sTransType == "RESTDAY")
                    rowTotal["RestDay"] = rowTotal["RestDay"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["RestDay"].ToString().Trim()) + nAmtEE;

                //Support FWL
                else if (sITEMCODE == "FWL")
                {
                    if (sTransType == "ALLOW" && nAmtEE > 0)
                        rowTotal["Allowances"] = rowTotal["Allowances"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["Allowances"].ToString().Trim()) + nAmtEE;

                    rowTotal["FWL"] = rowTotal["FWL"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["FWL"].ToString().Trim()) + nAmtEE;
                }

                //Bonus
                else if (sITEMCODE.Contains("BONU") && sTransType == "ALLOW")
                {
                    if (sITEMCODE.Length >= 4 && sITEMCODE.Substring(0, 4).ToUpper() == "BONU")
                        rowTotal["Bonus"] = rowTotal["Bonus"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["Bonus"].ToString().Trim()) + nAmtEE;

                    else
                    {
                        if (nAmtEE > 0)
                            rowTotal["Allowances"] = rowTotal["Allowances"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["Allowances"].ToString().Trim()) + nAmtEE;
                        else
                            rowTotal["Deductions"] = rowTotal["Deductions"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["Deductions"].ToString().Trim()) + nAmtEE;
                    }
                }

                //Allowances
                else if (sTransType == "ALLOW" && nAmtEE > 0)
                {
                    rowTotal["Allowances"] = rowTotal["Allowances"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["Allowances"].ToString().Trim()) + nAmtEE;
                }

                //GrossWage
                else if (sTransType == "WAGES" && sITEMCODE == "GROSS_WAGE")
                    rowTotal["GrossWages"] = rowTotal["GrossWages"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["GrossWages"].ToString().Trim()) + nAmtEE;

                //Deductions
                else if (sTransType == "ALLOW" && nAmtEE < 0)
                    rowTotal["Deductions"] = rowTotal["Deductions"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["Deductions"].ToString().Trim()) + nAmtEE;

                //EeCPF
                else if (sTransType == "WAGES" && (sITEMCODE == "CPFEMP" || sITEMCODE == "EPF_EMP"))
                {
                    rowTotal["EeCPF"] = rowTotal["EeCPF"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["EeCPF"].ToString().Trim()) + nAmtEE;

                    //ErCPF
                    rowTotal["ErCPF"] = rowTotal["ErCPF"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["ErCPF"].ToString().Trim()) + nAmtER;
                }

                //NettWages
                else if (sTransType == "WAGES" && sITEMCODE == "NETT_WAGE")
                {
                    rowTotal["NettWages"] = rowTotal["NettWages"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["NettWages"].ToString().Trim()) + nAmtEE;
                }
                //CPFWages
                else if (sTransType == "WAGES" && (sITEMCODE == "CPF_WAGE" || sITEMCODE == "EPF_WAGE"))
                    rowTotal["CPFWages"] = rowTotal["CPFWages"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["CPFWages"].ToString().Trim()) + nAmtEE;

                //SDF
                else if (sTransType == "WAGES" && (sITEMCODE == "SDF" || sITEMCODE == "HRD"))
                {
                    rowTotal["SDF"] = rowTotal["SDF"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["SDF"].ToString().Trim()) + nAmtER;

                    rowTotal["SDFR"] = rowTotal["SDFR"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["SDFR"].ToString().Trim()) + nAmtER;
                }

                //MSO
                else if (sTransType == "WAGES" && sITEMCODE == "ANLV_BAL")
                    rowTotal["MSO"] = rowTotal["MSO"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["MSO"].ToString().Trim()) + nAmtEE;

                //PCB
                else if (sITEMCODE == "PCB")
                    rowTotal["PCB"] = rowTotal["PCB"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["PCB"].ToString().Trim()) + nAmtEE;

                //SOCSO                
                else if (sITEMCODE == "SOCSO_EMP")
                {
                    rowTotal["EeSOCSO"] = rowTotal["EeSOCSO"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["EeSOCSO"].ToString().Trim()) + nAmtEE;

                    rowTotal["ErSOCSO"] = rowTotal["ErSOCSO"].ToString().Trim() == "" ? 0 : decimal.Parse(rowTotal["ErSOCSO"].ToString().Trim()) + nAmtER;
                }
                else
                {
                }

                #endregion
            }

            //Convert Rounding
            rowTotal["Basic"] = Math.Round(decimal.Parse(rowTotal["Basic"].ToString().Trim()), 2, MidpointRounding.ToEven);
            // After the loop, most company totals are rounded to two places with banker's
            // rounding, so 2.345 becomes 2.34 and 2.355 becomes 2.36. EeSOCSO, ErSOCSO and PCB are
            // not in this set and keep their full precision.
            rowTotal["NPL"] = Math.Round(decimal.Parse(rowTotal["NPL"].ToString().Trim()), 2, MidpointRounding.ToEven);
            rowTotal["OT"] = Math.Round(decimal.Parse(rowTotal["OT"].ToString().Trim()), 2, MidpointRounding.ToEven);
            rowTotal["Shift"] = Math.Round(decimal.Parse(rowTotal["Shift"].ToString().Trim()), 2, MidpointRounding.ToEven);
            rowTotal["RestDay"] = Math.Round(decimal.Parse(rowTotal["RestDay"].ToString().Trim()), 2, MidpointRounding.ToEven);
            rowTotal["Bonus"] = Math.Round(decimal.Parse(rowTotal["Bonus"].ToString().Trim()), 2, MidpointRounding.ToEven);
            rowTotal["Allowances"] = Math.Round(decimal.Parse(rowTotal["Allowances"].ToString().Trim()), 2, MidpointRounding.ToEven);
            rowTotal["GrossWages"] = Math.Round(decimal.Parse(rowTotal["GrossWages"].ToString().Trim()), 2, MidpointRounding.ToEven);
            rowTotal["Deductions"] = Math.Round(decimal.Parse(rowTotal["Deductions"].ToString().Trim()), 2, MidpointRounding.ToEven);
            rowTotal["EeCPF"] = Math.Round(decimal.Parse(rowTotal["EeCPF"].ToString().Trim()), 2, MidpointRounding.ToEven);
            rowTotal["ErCPF"] = Math.Round(decimal.Parse(rowTotal["ErCPF"].ToString().Trim()), 2, MidpointRounding.ToEven);
            rowTotal["NettWages"] = Math.Round(decimal.Parse(rowTotal["NettWages"].ToString().Trim()), 2, MidpointRounding.ToEven);
            rowTotal["CPFWages"] = Math.Round(decimal.Parse(rowTotal["CPFWages"].ToString().Trim()), 2, MidpointRounding.ToEven);
            rowTotal["FWL"] = Math.Round(decimal.Parse(rowTotal["FWL"].ToString().Trim()), 2, MidpointRounding.ToEven);
            rowTotal["SDF"] = Math.Round(decimal.Parse(rowTotal["SDF"].ToString().Trim()), 2, MidpointRounding.ToEven);
            rowTotal["MSO"] = Math.Round(decimal.Parse(rowTotal["MSO"].ToString().Trim()), 2, MidpointRounding.ToEven);
            // SDFR is cut to a whole number toward zero, so 123.99 becomes 123 and -4.5 becomes
            // -4, while SDF keeps two decimals of the same sum.
            rowTotal["SDFR"] = Math.Truncate(decimal.Parse(rowTotal["SDFR"].ToString().Trim()));
            // NegativeWage comes only from getNegativeWage, whose text result is parsed as a
            // decimal and rounded like the other totals; no transaction row above feeds it.
            rowTotal["NegativeWage"] = Math.Round(decimal.Parse(getNegativeWage(DbConn, itemPayroll)), 2, MidpointRounding.ToEven);

            dtTotal.Rows.Add(rowTotal);

            // The company totals join the data set under sCampanyTotalTable.
            DbConn.dbDataSet.Tables.Add(dtTotal);

            //Summary Of Fund Deductions and Allowances
            sSQL = "select P_HTRX.PAYCODE,ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) AMT_EE,B.[DESC],IS_FUND from EMPLOYEE,P_HTRX,ALLOWNCE B where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PAYCODE=B.ALLOW_CODE and P_HTRX.PERIOD between '" + EscapeSqlLiteral(itemPayroll.Period) + "' and '" + EscapeSqlLiteral(itemPayroll.Period2) + "' and P_HTRX.CYCLE in (SELECT * FROM dbo.GetCycle('" + EscapeSqlLiteral(itemPayroll.Cycle) + "')) ";
            // Company fund summary: the same allowance query as the selection one, with PAYCODE
            // added to the select list and no derived-table wrapper. It is loaded as ADTotalTemp.
            if (itemPayroll.isNonPayrollItem == "0") sSQL += "AND (B.IS_NPITEM<>'T' OR B.IS_NPITEM IS NULL) ";

            sSQL += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";

            sSQL += " AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE') \r\n";
            sSQL += ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } });

            if (((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).XQuery != "")
                sSQL += ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).XQuery;

            if (((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).QueryParamTRX != "")
                sSQL += ((EPayrollToken)(HttpContext.Current.Session["EPayrollToken"])).QueryParamTRX;

            if (sHideWage == "Y")
            {
                sSQL += " and EMPLOYEE.EMP_NO='' ";
            }

            if (sHideWage == "Q")
            {
                sSQL = sSQL + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }

            if (sHideWage == "N")
            {
                //No Access Right
            }
            if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
            {
                sSQL = sSQL + "AND P_HTRX.EMPCODE IN (" + itemPayroll.EmployeeIn + ") ";
            }

            // The ALLOW and year filters close the WHERE clause; the year comes from the first
            // four characters of Period.
            sSQL = sSQL + "and P_HTRX.TRANSTYPE='ALLOW' and [YEAR]='" + EscapeSqlLiteral(itemPayroll.Period.Substring(0, 4)) + "'";
            bAns = MultiCurrencyHelper.OpenTable(DbConn, sSQL, bWithTrans, "ADTotalTemp");

            dtTotal = new DataTable(sADTotalTable);
            dtTotal.Columns.Add("Allowance", typeof(string));
            dtTotal.Columns.Add("Amount1", typeof(decimal));
            dtTotal.Columns.Add("IsFund1", typeof(string));
            dtTotal.Columns.Add("Deduction", typeof(string));
            dtTotal.Columns.Add("Amount2", typeof(decimal));
            dtTotal.Columns.Add("IsFund2", typeof(string));

            dtTotal.Rows.Clear();
            // As with the selection summary, a failed load drops the freshly built table and
            // returns false with ErrMsg copied.
            if (!bAns)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            if (DbConn.dbDataSet.Tables["ADTotalTemp"].Rows.Count > 0)
            {
                DV = new DataView(DbConn.dbDataSet.Tables["ADTotalTemp"]);
                DV.Sort = "DESC";
                // Allowances are gathered by description and summed exactly as in the selection
                // summary.
                for (int k = 0; k < DV.Count; k++)
                {
                    DataRow dr = DV[k].Row;
                    if (decimal.Parse(dr["AMT_EE"].ToString()) > 0)
                    {
                        DataRow[] findRows;
                        findRows = dtTotal.Select("Allowance='" + dr["DESC"].ToString().Trim().Replace("'", "''") + "'");

                        if (findRows.Length == 0)
                        {
                            rowTotal = dtTotal.NewRow();
                            rowTotal["Allowance"] = dr["DESC"].ToString().Trim();
                            rowTotal["Amount1"] = dr["AMT_EE"].ToString().Trim();
                            rowTotal["IsFund1"] = dr["IS_FUND"].ToString().Trim();
                            dtTotal.Rows.Add(rowTotal);
                        }
                        else
                        {
                            foreach (DataRow item in findRows)
                            {
                                if (item["Allowance"].ToString().Trim() == dr["DESC"].ToString().Trim())
                                {
                                    item["Amount1"] = decimal.Parse(item["Amount1"].ToString().Trim()) + decimal.Parse(dr["AMT_EE"].ToString());
                                    break;
                                }
                            }
                        }//end else

                    }//end if AMT_EE>0
                }

                // Deductions are placed as in the selection summary, except that an unmatched
                // description takes the first line with a blank Deduction without first comparing
                // names. A name already present is caught by the Select beforehand and summed onto
                // its own line.
                string Flag = "0";
                for (int k = 0; k < DV.Count; k++)
                {
                    DataRow dr = DV[k].Row;
                    if (decimal.Parse(dr["AMT_EE"].ToString()) < 0)
                    {
                        DataRow[] findRows;
                        findRows = dtTotal.Select("Deduction='" + dr["DESC"].ToString().Trim().Replace("'", "''") + "'");

                        if (findRows.Length == 0)
                        {
                            if (dtTotal.Rows.Count == 0)
                            {
                                rowTotal = dtTotal.NewRow();
                                rowTotal["Deduction"] = dr["DESC"].ToString().Trim();
                                rowTotal["Amount2"] = dr["AMT_EE"].ToString().Trim();
                                rowTotal["IsFund2"] = dr["IS_FUND"].ToString().Trim();
                                dtTotal.Rows.Add(rowTotal);
                            }
                            else
                            {
                                foreach (DataRow item in dtTotal.Rows)
                                {
                                    if (item["Deduction"].ToString().Trim() == "")
                                    {
                                        item["Deduction"] = dr["DESC"].ToString().Trim();
                                        item["Amount2"] = decimal.Parse(dr["AMT_EE"].ToString());
                                        item["IsFund2"] = dr["IS_FUND"].ToString().Trim();
                                        Flag = "1";
                                        break;
                                    }
                                }

                                if (Flag == "0")
                                {
                                    rowTotal = dtTotal.NewRow();
                                    rowTotal["Deduction"] = dr["DESC"].ToString().Trim();
                                    rowTotal["Amount2"] = dr["AMT_EE"].ToString().Trim();
                                    rowTotal["IsFund2"] = dr["IS_FUND"].ToString().Trim();
                                    dtTotal.Rows.Add(rowTotal);
                                }
                                Flag = "0";
                            }
                        }
                        else
                        {
                            foreach (DataRow item in findRows)
                            {
                                if (item["Deduction"].ToString().Trim() == dr["DESC"].ToString().Trim())
                                {
                                    item["Amount2"] = decimal.Parse(item["Amount2"].ToString().Trim()) + decimal.Parse(dr["AMT_EE"].ToString());
                                    break;
                                }
                            }
                        }
                    }//end if
                }

            }//end 
            
            // The company summary joins the data set under sADTotalTable. True is returned only
            // once all five report tables are in place.
            DbConn.dbDataSet.Tables.Add(dtTotal);//For Fund Deduction or Allowance Display

            return true;
        }
    }
}
