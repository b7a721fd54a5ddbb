/*
 * Builds the datasets behind the payroll report page and adjusts CPF wage figures in them.
 * LoadData reads the page's filter fields and session values into a PayrollProfileItem and two
 * parameter dictionaries, and can also build SQL that names zero-pay employees. It then fills
 * named tables in DbConn.dbDataSet through adapter calls and stored procedures, chosen by which of
 * the two group-by fields are set. Every step reads and writes that one shared dataset by table
 * name, and the sorted EMPTABLE is swapped in last. The CPF helpers rewrite a wage column of a
 * transaction table as ordinary wage capped at the period's ceiling plus additional wage,
 * converted with the period's SGD exchange rates.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll;

namespace Lorrerex.eSolution.ePayroll.ReportFlex
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    public partial class PayRollIndex : EPayrollBasePage
    {
        /// <summary>
        /// For each transaction row whose PAYCODE_SORT is CPF_WAGE, sums the employee's CPFOWWAGE
        /// and ACTUAL_AW_PAID from YTDEMPL, caps the ordinary part at GetCPFParameter(sPeriod) and
        /// adds the additional part. It then converts the total by the row's FCURR_CODE rate and
        /// writes it into AMT_EE. The SQL is built from the page fields strPeriod and strCycle;
        /// sPeriod only selects the ceiling.
        /// </summary>
        private void GetCappedCPFOWAW_SUMMARY(DataTable dtTransaction, string sPeriod,string sCycle)
        {
            // The quotes are stripped from the page field itself, so the change persists for any
            // later reader of strCycle; the stripped value goes inside the quoted dbo.GetCycle
            // argument below.
            strCycle = strCycle.Replace("'", "");
            string sSql = string.Empty;
            // Keyed by EXCODE; the value is the rate applied to a row whose FCURR_CODE equals that
            // key.
            Dictionary<string, double> Exrates = new Dictionary<string, double>();

            // Doubling single quotes keeps the period inside its SQL string literal; only the
            // period's SGD rows are read.
            sSql = @"SELECT PERIOD, EX_RATE, CURR, EXCODE FROM EXRATE WHERE PERIOD = '" + (strPeriod ?? "").Replace("'", "''") + "' AND CURR = 'SGD'";
            bool bresult = DbConn.OpenTable(sSql, false, "dtExrate");
            // A failed open only copies DbConn.ErrMsg into ErrMsg; the method does not stop here.
            if (!bresult)
                ErrMsg = DbConn.ErrMsg;
            DataTable dtExrate = DbConn.dbDataSet.Tables["dtExrate"];

            if (dtExrate.Rows.Count > 0)
            {
                foreach(DataRow drExrate in dtExrate.Rows)
                {
                    string sCurCode = drExrate["EXCODE"].ToString().Trim();
                    double dExrate = Convert.ToDouble(drExrate["EX_RATE"]);
                    // The indexer overwrites rather than throws, so two rows with the same EXCODE
                    // leave the later row's rate.
                    Exrates[sCurCode] = dExrate;
                }
            }
            if (dtTransaction.Rows.Count > 0)
            {
                string sSql2 = string.Empty;
                for (int i=0;i < dtTransaction.Rows.Count;i++)
                {
                    DataRow drTransactions = dtTransaction.Rows[i];
                    // Only CPF_WAGE rows are recalculated; every other row passes through
                    // untouched.
                    if (drTransactions["PAYCODE_SORT"].ToString().Trim() == "CPF_WAGE")
                    {
                        // Grouping by EMP_CODE gives at most one row per employee, summed across
                        // every cycle dbo.GetCycle returns for the cycle value; an employee with
                        // no YTDEMPL rows in the period gives no row at all.
                        sSql2 = @"SELECT EMP_CODE,SUM(ISNULL(CPFOWWAGE,0)) AS CPFOWWAGE, SUM(ISNULL(ACTUAL_AW_PAID,0)) ACTUAL_AW_PAID  FROM YTDEMPL WHERE PERIOD = '" + (strPeriod ?? "").Replace("'", "''") + "' " +
                                    "AND CYCLE IN (SELECT * FROM dbo.GetCycle('" + strCycle + "')) AND EMP_CODE = '" + dtTransaction.Rows[i]["EMPCODE"].ToString().Trim().Replace("'", "''") + "' GROUP BY EMP_CODE";

                        bool res = DbConn.OpenTable(sSql2, false, "dtCapCPFWage");
                        if (!res)
                            ErrMsg = DbConn.ErrMsg;

                        // With no row the employee had nothing in YTDEMPL for the period, and
                        // AMT_EE stays as loaded.
                        if (DbConn.dbDataSet.Tables["dtCapCPFWage"].Rows.Count > 0)
                        {
                            double dCPFOWWAGE = 0;
                            double dAW = 0;
                            double dTotal = 0;

                            dCPFOWWAGE = Convert.ToDouble(DbConn.dbDataSet.Tables["dtCapCPFWage"].Rows[0]["CPFOWWAGE"].ToString().Trim());
                            dAW = Convert.ToDouble(DbConn.dbDataSet.Tables["dtCapCPFWage"].Rows[0]["ACTUAL_AW_PAID"].ToString().Trim());
                            // Caps ordinary wage at the period ceiling; additional wage is never
                            // capped. Example: ceiling 6000, CPFOWWAGE 7200 and ACTUAL_AW_PAID
                            // 1500 give 6000 + 1500 = 7500. Each GetCPFParameter call builds a new
                            // adapter, up to twice here.
                            if (dCPFOWWAGE > GetCPFParameter(sPeriod))
                                dCPFOWWAGE = GetCPFParameter(sPeriod);
                            dTotal = dCPFOWWAGE + dAW;

                            // Conversion only happens when the row's FCURR_CODE matches a loaded
                            // EXCODE; otherwise the total stays unconverted. Example: 7500 at rate
                            // 0.74 becomes 5550.00. Math.Round to two digits uses its default
                            // to-even rule at midpoints.
                            if (Exrates.Count > 0)
                            {
                                foreach (KeyValuePair<string, double> exrate in Exrates)
                                {
                                    if (dtTransaction.Rows[i]["FCURR_CODE"].ToString().Trim() == exrate.Key.ToString().Trim())
                                        dTotal = Math.Round(dTotal * exrate.Value, 2);
                                }
                            }
                            // SetField writes a double, so AMT_EE must be a column that accepts
                            // that type.
                            drTransactions.SetField<double>("AMT_EE", dTotal);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills DbConn.dbDataSet with the report's tables and returns it. The order matters. First
        /// come the profile item and the parameter dictionaries, then the optional zero-pay SQL.
        /// EMPTABLE opens before the transaction tables so it can be pruned against TRXTABLE, and
        /// the resort of EMPTABLE runs last. A failing adapter or procedure throws an Exception
        /// carrying DbConn.ErrMsg and leaves the tables filled so far in the dataset.
        /// </summary>
        private DataSet LoadData()
        {
            base.OpenDB();
            DbConn.Timeout = 0;
            PayrollProfileItem item = new PayrollProfileItem();
            item.EmpNoFrom = strEmpNoFrom;
            item.EmpNoTo = strEmpNoTo;
            // The session list, when present, replaces the item's default EmployeeList; it must
            // hold WebControls.ListItem objects or the cast throws.
            item.EmployeeList = Session["PayrollEmployeeList"] != null ? (List<System.Web.UI.WebControls.ListItem>)Session["PayrollEmployeeList"] : item.EmployeeList;
            // Session FROMTODEP and FROMTOCST must be set, since ToString on a missing entry
            // throws; their text is later placed inside SQL IN ( ... ) lists, and an empty string
            // means no department or cost-centre filter.
            item.DepFromTo = Session["FROMTODEP"].ToString();
            item.CstFromTo = Session["FROMTOCST"].ToString();
            item.Period = strPeriod;
            item.Cycle = strCycle;
            item.GB1 = strGroupBy1;
            item.GB2 = strGroupBy2;
            item.Country = EPayrollSession.Country;
            item.isNonPayrollItem = ((chkIncludeNonPayroll.Checked) ? "1" : "0");
            item.ReportType = ddlReportType.SelectedValue;
            item.ReportFormat = ddlReportFormat.SelectedValue;

            // When only the second grouping is chosen, the item's GB1 and GB2 are swapped so the
            // adapters see it as the first grouping; the page fields strGroupBy1 and strGroupBy2
            // keep their order, and the branch for this case below reads strGroupBy2 directly.
            if (strGroupBy1 == "" && strGroupBy2 != "")
            {
                item.GB1 = strGroupBy2;
                item.GB2 = strGroupBy1;
            }
            // EmployeeIn is the text later placed inside IN ( ... ) for the zero-pay filter, and
            // it also goes to the report engine for Singapore and Indonesia.
            item.EmployeeIn = GetEmployeeInQuery(item.Period, item.EmpNoFrom, item.EmpNoTo);

            #region Report Engine Params
            //Report Engine Params
            Dictionary<string, object> reportParam = new Dictionary<string, object>();
            // The Session holds this same dictionary object, so the MultiCurrency entry added
            // further down is also present in Session["Param3"].
            reportParam.Add("FromEmployee", strEmpNoFrom);
            reportParam.Add("ToEmployee", strEmpNoTo);
            // EmployeeIn is only passed for SINGAPORE and INDONESIA; other countries get no such
            // key.
            if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                reportParam.Add("EmployeeIn", item.EmployeeIn.Trim());
            reportParam.Add("FROMTODEP", Session["FROMTODEP"].ToString());
            reportParam.Add("FROMTOCST", Session["FROMTOCST"].ToString());
            reportParam.Add("Period", strPeriod);
            // This dictionary takes the cycle from Session["strCompanyCycle"], while the portrait
            // dictionary uses strCycle with quotes removed, so the two can carry different cycle
            // text.
            reportParam.Add("Cycle", Session["strCompanyCycle"].ToString().Trim());

            reportParam.Add("@HideWage", ReportEngine.HideWage());
            reportParam.Add("@XQuery", ReportEngine.XQuery());
            // Both spellings of the company column map to EMPSERV.COMPANY; the zero-pay SQL below
            // builds the same filter mapped to P.COMPANY instead.
            reportParam.Add("@UQuery", ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } }));
            reportParam.Add("@IsEncrypt", EPayrollSession.IsEncrypt);
            Session["Param3"] = reportParam;
            #endregion

            // Parameter set for the PayrollReport_Portrait stored procedures. Each branch adds its
            // own keys (@IsZeroPayStaff, GB1, CodeType1, GB2, CodeType2), and Dictionary.Add
            // throws on a duplicate key, so no key may be added twice within one load.
            Dictionary<string, object> reportParamPortrait = new Dictionary<string, object>();
            reportParamPortrait.Add("FromEmployee", strEmpNoFrom);
            reportParamPortrait.Add("ToEmployee", strEmpNoTo);
            if (EPayrollSession.Country == "SINGAPORE" || EPayrollSession.Country == "INDONESIA")
                reportParamPortrait.Add("EmployeeIn", item.EmployeeIn.Trim());
            reportParamPortrait.Add("FROMTODEP", Session["FROMTODEP"].ToString());
            reportParamPortrait.Add("FROMTOCST", Session["FROMTOCST"].ToString());
            reportParamPortrait.Add("Period", strPeriod);
            reportParamPortrait.Add("Cycle", strCycle.Replace("'", ""));

            reportParamPortrait.Add("@HideWage", ReportEngine.HideWage());
            reportParamPortrait.Add("@XQuery", ReportEngine.XQuery());
            reportParamPortrait.Add("@UQuery", ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } }));
            reportParamPortrait.Add("@IsEncrypt", EPayrollSession.IsEncrypt);
            // CompanyProfile only goes to the portrait procedures, not into Session["Param3"].
            reportParamPortrait.Add("CompanyProfile", EPayrollSession.sCompanyProfileCode);

            // Stays empty unless zero-staff exclusion is on; it is passed to the employee and
            // transaction opens below either way.
            string accessEmpCodes = string.Empty;            

            // Session["ExcludeZeroStaff"] must exist; only "1" switches on the zero-pay query.
            if (Session["ExcludeZeroStaff"].ToString() == "1")
            {
                // Session["EPayrollToken"] must hold an EPayrollToken; it supplies the wage-hiding
                // mode and its query fragment.
                string SIsWageHIde = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
                string WQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
                // Builds SQL returning employees whose pay is zero. The inner query takes distinct
                // employee, pay code and both amounts from P_HTRX for the period. It keeps the
                // basic, gross, nett and total codes, or non-zero non-bonus allowances, and skips
                // trial runs. Per pay code, PAY_AMT sums absolute AMT_ER for SDF and absolute
                // AMT_EE otherwise. Example: BASIC 0 and GROSS_WAGE 0 lists the employee; BASIC
                // 3000 does not. The allowance year is the period's first four characters, so the
                // period needs at least four.
                accessEmpCodes = @"    SELECT DISTINCT EMPCODE FROM
    (
       SELECT EMPCODE, CASE WHEN PAYCODE = 'SDF' THEN ISNULL(SUM(ABS(AMT_ER)), 0) ELSE ISNULL(SUM(ABS(AMT_EE)), 0) END AS PAY_AMT 
       FROM
       (
           SELECT DISTINCT P.EMPCODE, P.PAYCODE , " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE, " + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + " AMT_ER  \r\n" +
"           FROM EMPLOYEE,P_HTRX P left outer join ALLOWNCE on P.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR='" + item.Period.Substring(0, 4).Replace("'", "''") + "'\r\n" +
"           WHERE EMPLOYEE.EMP_NO=P.EMPCODE\r\n" +
"           AND P.PERIOD='" + item.Period.Replace("'", "''") + "'\r\n" +
"           AND (P.PAYCODE IN ('BASIC', 'GROSS_WAGE', 'NETT_WAGE', 'TOTAL_ALLOWANCE','TOTAL_DEDUCTION') OR (P.TRANSTYPE = 'ALLOW' AND P.PAYCODE NOT LIKE ('%BONU%') AND " + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + " <> 0)) \r\n" +
"           AND (P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL)\r\n" +
"           AND (P.PAYCODE IS NOT NULL OR P.PAYCODE <> '')\r\n" +
"           AND P.PAYCODE NOT IN ('FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_BONUS', 'RESTAMT','TOTAL_GROSS_WAGE') \r\n";

                // With non-payroll items off, allowances flagged IS_NPITEM 'T' are left out; a pay
                // code with no ALLOWNCE match has a null flag and still counts.
                if (item.isNonPayrollItem == "0")
                    accessEmpCodes += " AND (ALLOWNCE.IS_NPITEM<>'T' OR ALLOWNCE.IS_NPITEM IS NULL)  ";

                // Mode "Y" adds EMP_NO='' so only rows with a blank employee number can qualify.
                if (SIsWageHIde == "Y")
                {
                    accessEmpCodes += "           AND EMPLOYEE.EMP_NO=''" + "\r\n";
                }
                // Mode "Q" drops employees that WQuery selects; WQuery follows EMP_NO<>'' inside
                // the subquery's WHERE, so it must be text that continues that clause.
                if (SIsWageHIde == "Q")
                {
                    accessEmpCodes += "           AND EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ")" + "\r\n";
                }
                // The employee IN list only applies when a starting employee number was given.
                if (!string.IsNullOrEmpty(item.EmpNoFrom))
                {
                    accessEmpCodes += @"AND P.EMPCODE IN (" + item.EmployeeIn + ") ";
                }
                if (item.DepFromTo != "")
                    accessEmpCodes += "           AND EMPLOYEE.DEPARTMENT_CODE IN (" + item.DepFromTo + ")";
                if (item.CstFromTo != "")
                    accessEmpCodes += "           AND EMPLOYEE.COST_CENTRE_CODE IN (" + item.CstFromTo + ")";
                // The remaining filters are appended in this order: cycle, the company mapping,
                // then the token's XQuery fragment when it is non-empty.
                accessEmpCodes += @"and P.CYCLE in ('" + item.Cycle + "') ";
                accessEmpCodes += ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P.COMPANY" } });
                if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                {
                    accessEmpCodes += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
                }
                // Closes derived table A, groups per employee and pay code, then keeps only
                // employees whose summed PAY_AMT is 0.
                accessEmpCodes += @"        )A
       GROUP BY EMPCODE, PAYCODE 
    )Result GROUP BY EMPCODE HAVING SUM(PAY_AMT) = 0 
";
            }
            // codeType1 and codeType2 are the short code types sent with the group column to the
            // GB procedures; a group-by value outside the seven listed leaves its code type empty.
            string codeType1 = string.Empty;
            string codeType2 = string.Empty;
            if (strGroupBy1 != string.Empty)
            {
                switch (strGroupBy1.Trim())
                {
                    case "DEPARTMENT": codeType1 = "DEP"; break;
                    case "CATEGORY": codeType1 = "CAT"; break;
                    // COSTCENTER also rewrites the page field to COST_CENTRE, the column name used
                    // in EMPSERV.GB1; the item, copied earlier, keeps COSTCENTER.
                    case "COSTCENTER": strGroupBy1 = "COST_CENTRE"; codeType1 = "CST"; break;
                    case "SECTION": codeType1 = "SEC"; break;
                    case "DIVISION": codeType1 = "DIV"; break;
                    case "OCCUPATION": codeType1 = "OCU"; break;
                    case "COMPANY": codeType1 = "COM"; break;
                }
            }
            if (strGroupBy2 != string.Empty)
            {
                switch (strGroupBy2.Trim())
                {
                    case "DEPARTMENT": codeType2 = "DEP"; break;
                    case "CATEGORY": codeType2 = "CAT"; break;
                    // Same rewrite for the second grouping; the item, copied earlier, keeps
                    // COSTCENTER.
                    case "COSTCENTER": strGroupBy2 = "COST_CENTRE"; codeType2 = "CST"; break;
                    case "SECTION": codeType2 = "SEC"; break;
                    case "DIVISION": codeType2 = "DIV"; break;
                    case "OCCUPATION": codeType2 = "OCU"; break;
                    case "COMPANY": codeType2 = "COM"; break;
                }
            }

            // With Landscape2 "1" and multi-currency, MultiCurrency carries the selected currency
            // type. Otherwise it is "TRUE" or "FALSE", since bool.ToString gives True or False and
            // ToUpper is applied. Both dictionaries get the same value.
            if (EPayrollSession.PayrollReport_Landscape2 == "1" && isMultiCurrency)
            {
                reportParamPortrait.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
                reportParam.Add("MultiCurrency", ddlCurrencyType.SelectedValue);
            }
            else
            {
                reportParamPortrait.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
                reportParam.Add("MultiCurrency", isMultiCurrency.ToString().ToUpper());
            }

            #region Opening Tables
            // EMPTABLE must be open before the branch below prunes it against TRXTABLE; a false
            // return throws with DbConn.ErrMsg.
            if (!adpPayRoll.OpenEmployeeTableByFilter(ref DbConn, false, item, "EMPTABLE", accessEmpCodes)) throw new Exception(DbConn.ErrMsg);

            // Exactly one of the four branches runs, chosen by which group-by fields are
            // non-empty: neither, first only, second only, or both. The COSTCENTER rewrite above
            // keeps the field non-empty, so it does not change the choice.
            if (strGroupBy1 == "" && strGroupBy2 == "")
            {
                // With no grouping the transaction tables come from OpenTrxTableByFilter; every
                // branch fills the same five table names.
                if (!adpPayRoll.OpenTrxTableByFilter(ref DbConn, false, item, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL", accessEmpCodes)) throw new Exception(DbConn.ErrMsg);

                // An ErrMsg left set after a true return also stops the load.
                if (DbConn.ErrMsg != "") throw new Exception(DbConn.ErrMsg);
                // Employees without any TRXTABLE row are marked deleted, and AcceptChanges then
                // removes them, so EMPTABLE ends with only employees that have transactions.
                // Example: EMPTABLE holds E001 and E002 and TRXTABLE only E001, so E002 is
                // dropped. Quotes in the code are doubled for the Select filter literal.
                foreach (DataRow dr in DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                {
                    DataRow[] dr3 = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                    if (dr3.Length == 0)
                    {
                        dr.Delete();
                    }
                }
                DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();

                // Malaysia gets no @IsZeroPayStaff; elsewhere the checkbox is sent as "True" or
                // "False" here.
                if (EPayrollSession.Country != "MALAYSIA")
                    reportParamPortrait.Add("@IsZeroPayStaff", chkExcludeZero.Checked.ToString());

                // Fills CASHTYPE from the procedure with the parameters gathered so far.
                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetPayTable", "CASHTYPE", reportParamPortrait)) throw new Exception(DbConn.ErrMsg);

                // For the YKGW company, CASHTYPE gains NonPayItem and Amount3 columns. When
                // non-payroll items are included, ADTOTAL rows with a non-empty NonPayItem are
                // copied into CASHTYPE by position. Example: 3 CASHTYPE rows and 5 such ADTOTAL
                // rows fill rows 0 to 2 and append 2 rows holding only these two columns. With the
                // checkbox off the columns are still added and stay null.
                if (EPayrollSession.Customize_Company.ToUpper() == "YKGW")
                {
                    DbConn.dbDataSet.Tables["CASHTYPE"].Columns.Add("NonPayItem", typeof(string));
                    DbConn.dbDataSet.Tables["CASHTYPE"].Columns.Add("Amount3", typeof(decimal));
                    int i = 0;
                    if (chkIncludeNonPayroll.Checked)
                    {
                        // The RowFilter is set on ADTOTAL's own DefaultView and is not cleared
                        // afterwards, so later users of that view see it filtered.
                        DataView dvSummary = DbConn.dbDataSet.Tables["ADTOTAL"].DefaultView;
                        dvSummary.RowFilter = "NonPayItem <>'' ";
                        DataTable dtSummary = dvSummary.ToTable();

                        foreach (DataRow drSummary in dtSummary.Rows)
                        {
                            if (DbConn.dbDataSet.Tables["CASHTYPE"].Rows.Count > i)
                            {
                                DataRow row = DbConn.dbDataSet.Tables["CASHTYPE"].Rows[i];
                                if (row != null)
                                {
                                    row["NonPayItem"] = drSummary["NonPayItem"];
                                    row["Amount3"] = drSummary["Amount3"];
                                }
                            }
                            else
                            {
                                //row does not exist, so create
                                DataRow row = DbConn.dbDataSet.Tables["CASHTYPE"].NewRow();
                                row["NonPayItem"] = drSummary["NonPayItem"];
                                row["Amount3"] = drSummary["Amount3"];
                                DbConn.dbDataSet.Tables["CASHTYPE"].Rows.Add(row);
                            }
                            // i is the CASHTYPE position paired with the next summary row.
                            i++;
                        }
                    }
                }

                // The same procedure with the same parameters fills a second table, CASHTYPE1,
                // which gets no YKGW columns; only the no-grouping branch does this.
                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetPayTable", "CASHTYPE1", reportParamPortrait)) throw new Exception(DbConn.ErrMsg);

                // This branch counts into EMPCOUNT1 by grouping and EMPCOUNT by period.
                if (!adpPayRoll.OpenEmpCountbyGB1(ref DbConn, false, item, "EMPCOUNT1")) throw new Exception(DbConn.ErrMsg);
                if (!adpPayRoll.OpenEmpCountbyPeriod(ref DbConn, false, item, "EMPCOUNT")) throw new Exception(DbConn.ErrMsg);
                // @IsZeroPayStaff is removed once the procedures that take it have run.
                if (EPayrollSession.Country != "MALAYSIA")
                    reportParamPortrait.Remove("@IsZeroPayStaff");
            }
            if (strGroupBy1 != "" && strGroupBy2 == "")
            {
                // With only the first grouping, OpenTrxTableByGB1 gets the item whose GB1 is that
                // grouping.
                if (!adpPayRoll.OpenTrxTableByGB1(ref DbConn, false, item, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL", accessEmpCodes)) throw new Exception(DbConn.ErrMsg);

                if (DbConn.ErrMsg != "") throw new Exception(DbConn.ErrMsg);

                foreach (DataRow dr in DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                {
                    DataRow[] drr = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                    if (drr.Length == 0)
                    {
                        dr.Delete();
                    }
                }
                DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();

                if (EPayrollSession.Country != "MALAYSIA")
                    reportParamPortrait.Add("@IsZeroPayStaff", chkExcludeZero.Checked.ToString());

                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetPayTable", "CASHTYPE", reportParamPortrait)) throw new Exception(DbConn.ErrMsg);


                // Same positional YKGW merge into CASHTYPE as in the no-grouping branch.
                if (EPayrollSession.Customize_Company.ToUpper() == "YKGW")
                {
                    DbConn.dbDataSet.Tables["CASHTYPE"].Columns.Add("NonPayItem", typeof(string));
                    DbConn.dbDataSet.Tables["CASHTYPE"].Columns.Add("Amount3", typeof(decimal));
                    int i =0;
                    if (chkIncludeNonPayroll.Checked)
                    {
                        DataView dvSummary = DbConn.dbDataSet.Tables["ADTOTAL"].DefaultView;
                        dvSummary.RowFilter = "NonPayItem <>'' ";
                        DataTable dtSummary = dvSummary.ToTable();

                        foreach (DataRow drSummary in dtSummary.Rows)
                        {
                            if (DbConn.dbDataSet.Tables["CASHTYPE"].Rows.Count > i)
                            {
                                DataRow row = DbConn.dbDataSet.Tables["CASHTYPE"].Rows[i];
                                if (row != null)
                                {
                                    row["NonPayItem"] = drSummary["NonPayItem"];
                                    row["Amount3"] = drSummary["Amount3"];
                                }
                            }
                            else
                            {
                                //row does not exist, so create
                                DataRow row = DbConn.dbDataSet.Tables["CASHTYPE"].NewRow();
                                row["NonPayItem"] = drSummary["NonPayItem"];
                                row["Amount3"] = drSummary["Amount3"];
                                DbConn.dbDataSet.Tables["CASHTYPE"].Rows.Add(row);
                            }
                            i++;
                        }
                    }
                }

                //ct paytable by gb1
                reportParamPortrait.Add("GB1", "EMPSERV." + strGroupBy1.Replace("COSTCENTER", "COST_CENTRE"));
                // GB1 is sent as "EMPSERV." plus the column. For example, DEPARTMENT gives
                // EMPSERV.DEPARTMENT, and COSTCENTER, already rewritten, gives
                // EMPSERV.COST_CENTRE. CodeType1 is the matching short code.
                reportParamPortrait.Add("CodeType1", codeType1);
                // PAYTABLE is only filled when a grouping is set.
                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetPayTable_GB1", "PAYTABLE", reportParamPortrait)) throw new Exception(DbConn.ErrMsg);

                if (EPayrollSession.Country != "MALAYSIA")
                    reportParamPortrait.Remove("@IsZeroPayStaff");

                // Counts here go to EMPCOUNT by period and EMPCOUNTGB1 by grouping, not the
                // EMPCOUNT1 of the no-grouping branch.
                if (!adpPayRoll.OpenEmpCountbyPeriod(ref DbConn, false, item, "EMPCOUNT")) throw new Exception(DbConn.ErrMsg);
                if (!adpPayRoll.OpenEmpCountbyGB1(ref DbConn, false, item, "EMPCOUNTGB1")) throw new Exception(DbConn.ErrMsg);
            }

            // Only the second grouping is set. Because item.GB1 was swapped to hold it, the GB1
            // adapter and GB1 procedure are used, with strGroupBy2 as the column.
            if (strGroupBy1 == "" && strGroupBy2 != "")
            {
                if (!adpPayRoll.OpenTrxTableByGB1(ref DbConn, false, item, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL", accessEmpCodes)) throw new Exception(DbConn.ErrMsg);
                if (DbConn.ErrMsg != "") throw new Exception(DbConn.ErrMsg);
                foreach (DataRow dr in DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                {
                    DataRow[] drr = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                    if (drr.Length == 0)
                    {
                        dr.Delete();
                    }
                }
                DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();

                if (EPayrollSession.Country != "MALAYSIA")
                    reportParamPortrait.Add("@IsZeroPayStaff", chkExcludeZero.Checked.ToString());

                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetPayTable", "CASHTYPE", reportParamPortrait)) throw new Exception(DbConn.ErrMsg);

                // Same positional YKGW merge as in the other branches.
                if (EPayrollSession.Customize_Company.ToUpper() == "YKGW")
                {
                    DbConn.dbDataSet.Tables["CASHTYPE"].Columns.Add("NonPayItem", typeof(string));
                    DbConn.dbDataSet.Tables["CASHTYPE"].Columns.Add("Amount3", typeof(decimal));
                    int i = 0;
                    if (chkIncludeNonPayroll.Checked)
                    {
                        DataView dvSummary = DbConn.dbDataSet.Tables["ADTOTAL"].DefaultView;
                        dvSummary.RowFilter = "NonPayItem <>'' ";
                        DataTable dtSummary = dvSummary.ToTable();

                        foreach (DataRow drSummary in dtSummary.Rows)
                        {
                            if (DbConn.dbDataSet.Tables["CASHTYPE"].Rows.Count > i)
                            {
                                DataRow row = DbConn.dbDataSet.Tables["CASHTYPE"].Rows[i];
                                if (row != null)
                                {
                                    row["NonPayItem"] = drSummary["NonPayItem"];
                                    row["Amount3"] = drSummary["Amount3"];
                                }
                            }
                            else
                            {
                                //row does not exist, so create
                                DataRow row = DbConn.dbDataSet.Tables["CASHTYPE"].NewRow();
                                row["NonPayItem"] = drSummary["NonPayItem"];
                                row["Amount3"] = drSummary["Amount3"];
                                DbConn.dbDataSet.Tables["CASHTYPE"].Rows.Add(row);
                            }
                            i++;
                        }
                    }
                }

                //ct paytable by gb1
                reportParamPortrait.Add("GB1", "EMPSERV." + strGroupBy2.Replace("COSTCENTER", "COST_CENTRE"));
                // codeType2 is sent under the CodeType1 key because the GB1 procedure receives
                // this grouping as its first.
                reportParamPortrait.Add("CodeType1", codeType2);
                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetPayTable_GB1", "PAYTABLE", reportParamPortrait)) throw new Exception(DbConn.ErrMsg);

                if (EPayrollSession.Country != "MALAYSIA")
                    reportParamPortrait.Remove("@IsZeroPayStaff");

                if (!adpPayRoll.OpenEmpCountbyPeriod(ref DbConn, false, item, "EMPCOUNT")) throw new Exception(DbConn.ErrMsg);
                if (!adpPayRoll.OpenEmpCountbyGB1(ref DbConn, false, item, "EMPCOUNTGB1")) throw new Exception(DbConn.ErrMsg);
            }

            if (strGroupBy1 != "" && strGroupBy2 != "")
            {
                // Both groupings set: OpenTrxTableByGB2 gets the item carrying item.GB1 and
                // item.GB2.
                if (!adpPayRoll.OpenTrxTableByGB2(ref DbConn, false, item, "TRXTABLE", "SUMTABLE", "ADTABLE", "COMTOTAL", "ADTOTAL", accessEmpCodes)) throw new Exception(DbConn.ErrMsg);
                if (DbConn.ErrMsg != "") throw new Exception(DbConn.ErrMsg);
                foreach (DataRow dr in DbConn.dbDataSet.Tables["EMPTABLE"].Rows)
                {
                    DataRow[] drr = DbConn.dbDataSet.Tables["TRXTABLE"].Select("EMPCODE='" + dr["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");
                    if (drr.Length == 0)
                    {
                        dr.Delete();
                    }
                }
                DbConn.dbDataSet.Tables["EMPTABLE"].AcceptChanges();

                // In this branch the flag is sent as "T" or "F" rather than "True" or "False".
                if (EPayrollSession.Country != "MALAYSIA")
                    reportParamPortrait.Add("@IsZeroPayStaff", chkExcludeZero.Checked ? "T" : "F");

                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetPayTable", "CASHTYPE", reportParamPortrait)) throw new Exception(DbConn.ErrMsg);


                if (EPayrollSession.Customize_Company.ToUpper() == "YKGW")
                {
                    DbConn.dbDataSet.Tables["CASHTYPE"].Columns.Add("NonPayItem", typeof(string));
                    DbConn.dbDataSet.Tables["CASHTYPE"].Columns.Add("Amount3", typeof(decimal));
                    int i = 0;
                    if (chkIncludeNonPayroll.Checked)
                    {
                        DataView dvSummary = DbConn.dbDataSet.Tables["ADTOTAL"].DefaultView;
                        dvSummary.RowFilter = "NonPayItem <>'' ";
                        DataTable dtSummary = dvSummary.ToTable();

                        foreach (DataRow drSummary in dtSummary.Rows)
                        {
                            if (DbConn.dbDataSet.Tables["CASHTYPE"].Rows.Count > i)
                            {
                                DataRow row = DbConn.dbDataSet.Tables["CASHTYPE"].Rows[i];
                                if (row != null)
                                {
                                    row["NonPayItem"] = drSummary["NonPayItem"];
                                    row["Amount3"] = drSummary["Amount3"];
                                }
                            }
                            else
                            {
                                //row does not exist, so create
                                DataRow row = DbConn.dbDataSet.Tables["CASHTYPE"].NewRow();
                                row["NonPayItem"] = drSummary["NonPayItem"];
                                row["Amount3"] = drSummary["Amount3"];
                                DbConn.dbDataSet.Tables["CASHTYPE"].Rows.Add(row);
                            }
                            i++;
                        }
                    }
                }
                //ct paytable by gb1            
                reportParamPortrait.Add("GB1", "EMPSERV." + strGroupBy1.Replace("COSTCENTER", "COST_CENTRE"));
                // The first grouping goes in first so the GB1 procedure can fill PAYTABLE before
                // GB2 is added.
                reportParamPortrait.Add("CodeType1", codeType1);
                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetPayTable_GB1", "PAYTABLE", reportParamPortrait)) throw new Exception(DbConn.ErrMsg);

                //ct paytable by gb2                
                reportParamPortrait.Add("GB2", "EMPSERV." + strGroupBy2.Replace("COSTCENTER", "COST_CENTRE"));
                // GB1 and CodeType1 are still in the dictionary, so the GB2 procedure receives
                // both groupings; its result goes to PAYTABLEGB2 next to PAYTABLE.
                reportParamPortrait.Add("CodeType2", codeType2);
                if (!DbConn.ExecuteStoredProcedure("PayrollReport_Portrait_GetPayTable_GB2", "PAYTABLEGB2", reportParamPortrait)) throw new Exception(DbConn.ErrMsg);

                if (EPayrollSession.Country != "MALAYSIA")
                    reportParamPortrait.Remove("@IsZeroPayStaff");

                // This branch fills EMPCOUNTGB1, EMPCOUNTGB2 and EMPCOUNT.
                if (!adpPayRoll.OpenEmpCountbyGB1(ref DbConn, false, item, "EMPCOUNTGB1")) throw new Exception(DbConn.ErrMsg);
                if (!adpPayRoll.OpenEmpCountbyGB2(ref DbConn, false, item, "EMPCOUNTGB2")) throw new Exception(DbConn.ErrMsg);
                if (!adpPayRoll.OpenEmpCountbyPeriod(ref DbConn, false, item, "EMPCOUNT")) throw new Exception(DbConn.ErrMsg);
            }

            // EMPTABLE is replaced by a copy sorted by strOrderby. ToTable keeps the source name
            // EMPTABLE, so the copy is re-added under the same key. strOrderby must name existing
            // columns; an empty string leaves the order as it is.
            DataView dv = new DataView(DbConn.dbDataSet.Tables["EMPTABLE"]);
            dv.Sort = strOrderby;
            DbConn.dbDataSet.Tables.Remove("EMPTABLE");
            DbConn.dbDataSet.Tables.Add(dv.ToTable());

            // In single-currency mode COMTOTAL gets an FCURR_CODE column whose values start null
            // in every existing row.
            if (!isMultiCurrency)
            {
                DataTable dtablenew = DbConn.dbDataSet.Tables["COMTOTAL"];
                dtablenew.Columns.Add("FCURR_CODE", typeof(string));
            }

            #endregion

            // Returns the connection's own dataset, not a copy, so later loads on DbConn write
            // into the same object.
            return DbConn.dbDataSet;
        }

        // The CPF ordinary-wage ceiling of a period, from the pay-history adapter's table.
        private class CpfCeiling : Lorrerex.eSolution.ePayroll.Adapters.PayhistoryAdapter
        {
            /// <summary>
            /// Inside this nested class, name lookup finds the inherited PayhistoryAdapter method
            /// before the page's own GetCPFParameter, so Of calls the adapter instead of recursing.
            /// </summary>
            public double Of(string sPeriod) { return GetCPFParameter(sPeriod); }
        }

        private double GetCPFParameter(string sPeriod)
        {
            // Each call builds a new adapter instance just to read the ceiling.
            return new CpfCeiling().Of(sPeriod);
        }

        /// <summary>
        /// Detail rows: CPFWAGE becomes the employee's ordinary wage, capped at the period's
        /// ceiling, plus additional wage (YTDEMPL), in the employee's currency.
        /// </summary>
        private void GetCappedCPFOWAW(DataTable dtTransaction, string sPeriod, string sCycle)
        {
            DataTable dtExrate = new DataTable("dtExrate");
            // Unlike the summary variant, the period and cycle come from the arguments and are
            // passed as SQL parameters; only SGD rates of sPeriod are read.
            DbConn.OpenTable("SELECT EX_RATE, EXCODE FROM EXRATE WHERE PERIOD = @PERIOD AND CURR = 'SGD'", dtExrate, new Dictionary<string, object> { { "@PERIOD", sPeriod } });
            // Every transaction row is recalculated, with no pay-code filter; the table must have
            // EMPCODE and CPFWAGE columns.
            foreach (DataRow dr in dtTransaction.Rows)
            {
                DataTable dtWage = new DataTable("dtCapCPFWage");
                // Without GROUP BY the SUM query always returns one row, with NULL sums when the
                // employee has no YTDEMPL rows in the period.
                DbConn.OpenTable("SELECT SUM(ISNULL(CPFOWWAGE,0)) AS CPFOWWAGE, SUM(ISNULL(ACTUAL_AW_PAID,0)) AS ACTUAL_AW_PAID FROM YTDEMPL WHERE PERIOD = @PERIOD AND CYCLE IN (SELECT * FROM dbo.GetCycle(@CYCLE)) AND EMP_CODE = @EMP",
                    dtWage, new Dictionary<string, object> { { "@PERIOD", sPeriod }, { "@CYCLE", sCycle.Replace("'", "") }, { "@EMP", dr["EMPCODE"].ToString().Trim() } });
                // The DBNull test catches that NULL row; such employees keep their loaded CPFWAGE.
                if (dtWage.Rows.Count == 0 || dtWage.Rows[0]["CPFOWWAGE"] == DBNull.Value) continue;
                // Math.Min caps the ordinary wage at the ceiling. Example: 7200 against 6000 gives
                // 6000, and 1500 of additional wage makes 7500.
                double dOW = Math.Min(Convert.ToDouble(dtWage.Rows[0]["CPFOWWAGE"]), GetCPFParameter(sPeriod));
                double dTotal = dOW + Convert.ToDouble(dtWage.Rows[0]["ACTUAL_AW_PAID"]);
                // Conversion only happens when the table has FCURR_CODE and a rate row's EXCODE
                // equals the row's code; otherwise the total is stored unconverted.
                if (dtTransaction.Columns.Contains("FCURR_CODE"))
                    foreach (DataRow drRate in dtExrate.Rows)
                        if (drRate["EXCODE"].ToString().Trim() == dr["FCURR_CODE"].ToString().Trim())
                            dTotal = Math.Round(dTotal * Convert.ToDouble(drRate["EX_RATE"]), 2);
                dr["CPFWAGE"] = dTotal;
            }
        }

        // Malaysia detail report: nothing in the parts tells what it changes in the rows
        // (see README); the rows stay as loaded.
        private void UpdateTransaction(DataTable dtTransaction, DataTable dtCompanyTotal, string sPeriod, string sCycle)
        {
        }

        // The customised landscape load (New_Function "T", which nothing sets) takes the
        // landscape load.
        private DataSet LoadData_Zenririo()
        {
            // Takes no flag, so it runs the parameterless LoadData and returns the same shared
            // dataset.
            return LoadData();
        }

        /// <summary>
        /// The bool is handed unchanged to the LoadData overload that takes one.
        /// </summary>
        private DataSet LoadData_Zenririo(bool isNewMethod)
        {
            return LoadData(isNewMethod);
        }
    }
}
