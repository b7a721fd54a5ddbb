/*
 * Builds the two in-memory tables behind the detailed payroll report from posted pay history, for
 * the employees, periods, cycles and departments chosen in itemPayhis. A grouped pay-history query
 * goes into a "TEMP" table on the shared DbConn data set. Lookup tables for overtime, shift,
 * rest-day, leave and pay-parameter settings of the company's profile are loaded beside it. Each
 * TEMP row gets a display name, CPF and tax flags and a sort position, and is passed to
 * UpdateRecordForDetailedPayrollReport, mostly into the first (employee-side) table but also into
 * the second (employer and statutory) one. A second query adds CPF wage lines to the second table
 * before both are sorted and added to DbConn.dbDataSet under the caller's names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.Solution.Shared.Common;
using System.Web;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;
namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayhistoryAdapter
    {
        public bool OpenTempPaymentTableForDetailedPayrollReport(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sTableName2, PayhisProfileItem itemPayhis)
        {
            BaseAdapter oBaseAdapter = new BaseAdapter();
            bool bResult = false;

            // Sets the shared isMultiCurrency field from the session setting. The match on "multi"
            // ignores case and surrounding spaces.
            isMultiCurrency = Lorrerex.eSolution.ePayroll.EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi";

            DataTable tabPayment = new DataTable(sTableName);
            tabPayment.Rows.Clear();

            sPaycode_Wages = GetExcludePaycode_Wages(bWithTrans, ref DbConn);
            if (DbConn.ErrMsg != "")
            {
                return false;
            }

            // Schema shared by both output tables. AMOUNT1 defaults to 0, so a row added without
            // an amount reads 0 rather than DBNull. TRANSTYPE, PAYCODE_SORT and INTSORT are given
            // no type, so ADO.NET makes them string columns, and sorting on them is textual.
            tabPayment.Columns.Add("ID", typeof(int));
            tabPayment.Columns.Add("EMP_NO", typeof(string));
            tabPayment.Columns.Add("PAYCODE", typeof(string));
            tabPayment.Columns.Add("CPF", typeof(string));
            tabPayment.Columns.Add("TAX", typeof(string));
            tabPayment.Columns.Add("AMOUNT1", typeof(double));
            tabPayment.Columns["AMOUNT1"].DefaultValue = 0;
            tabPayment.Columns.Add("IDSORT", typeof(int));
            tabPayment.Columns.Add("TRANSTYPE");
            tabPayment.Columns.Add("PAYCODE_SORT");
            tabPayment.Columns.Add("INTSORT");

            
            DataColumn[] key = null;
            DataTable tabPayment2 = new DataTable();
            tabPayment2 = tabPayment.Clone();
            tabPayment2.TableName = sTableName2;
            string strSQL = "";
            // Each of these locals is a fixed Sort value given to one kind of report line further
            // down. For example, BASIC SALARY gets g (1), GROSS WAGES gets z (20), NETT WAGES gets
            // dc (30), and the bonus lines get ds or dt (72 or 73).
            int g = 1;
            int h = 2;
            int i = 3;
            int j = 4;
            int k = 5;
            int l = 6;
            int m = 7;
            int n = 8;
            int o = 9;
            int p = 10;
            int q = 11;
            int r = 12;
            int s = 13;
            int t = 14;
            int u = 15;
            int v = 16;
            int w = 17;
            int x = 18;
            int y = 19;
            int z = 20;
            int As = 21;
            int by = 22;
            int cc = 23;
            int ci = 24;
            int cl = 25;
            int cs = 26;
            int ct = 27;
            int cw = 28;
            int db = 29;
            int dc = 30;
            int di = 31;
            int dO = 32;
            int dr = 71;
            int ds = 72;
            int dt = 73;

            // Single quotes are doubled so that the values can sit inside SQL string literals; for
            // example O'Neil becomes O''Neil. A null stays null, and concatenating null in C# adds
            // nothing, so the SQL then compares against ''.
            string sCompany = itemPayhis.Company == null ? null : itemPayhis.Company.Replace("'", "''");
            string sPeriodFrom = itemPayhis.PeriodFrom == null ? null : itemPayhis.PeriodFrom.Replace("'", "''");
            string sPeriodTo = itemPayhis.PeriodTo == null ? null : itemPayhis.PeriodTo.Replace("'", "''");
            string sCycle = itemPayhis.Cycle == null ? null : EscapeListValues(itemPayhis.Cycle);

            // IS_TAX2 takes the overtime tax flag for the pay code from the company's profile.
            // SORT takes the rest-day status for the pay code from the 'ALL' profile, or 0 when
            // the code is not a rest day. Both subqueries are correlated on P_HTRX.PAYCODE, which
            // is part of the GROUP BY.
            strSQL = @"
select P_HTRX.EMPCODE,P_HTRX.PERIOD,ALLOWNCE.IS_FUND,ALLOWNCE.IS_TAX,(select distinct IS_TAX from PPARA_OT,Companies_Countries where CompanyCode = '" + sCompany + @"' and PPARA_OT.PROFILECODE=Companies_Countries.PROFILECODE and OT_DESC=P_HTRX.PAYCODE) IS_TAX2,IS_GROSS,TRANSTYPE,
ISNULL((select distinct RD_STATUS from PPARA_RD,Companies_Countries where CompanyCode = 'ALL' and PPARA_RD.PROFILECODE=Companies_Countries.PROFILECODE and RESTDAY_TYPE=P_HTRX.PAYCODE),0) SORT,
";
            // CPFEMP amounts come from the derived table A, which nets out voluntary CPF. Every
            // other code sums its own AMT_EE and AMT_ER, wrapped in Query.Decrypt when the session
            // marks amounts as encrypted. A null sum becomes 0.
            strSQL = strSQL + " P_HTRX.PAYCODE,\r\n P_HTRX.PAYCODE PAYCODE_SORT,\r\n [DESC],\r\n CASE WHEN P_HTRX.PAYCODE='CPFEMP' THEN ISNULL(SUM(A.AMT_E),0) ELSE ISNULL(SUM(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @"), 0) END AMT_EE,  CASE WHEN P_HTRX.PAYCODE = 'CPFEMP' THEN ISNULL(SUM(A.AMT_R),0) ELSE ISNULL(SUM(" + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + @") ,0) END AMT_ER ";

            // A pairs each CPFEMP row (T1) with the VOLCPF row (T2) of the same employee, period
            // and cycle, skipping trial runs. The WHERE clause requires both pay codes, so only
            // employee-periods that have both rows produce an A row. A positive CPF amount has
            // VOLCPF subtracted and a negative one has it added. For example, 500 and 100 give
            // 400, while -500 and 100 give -400.
            strSQL = strSQL + " FROM EMPLOYEE,P_HTRX \r\nleft outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR= left(PERIOD,4) \r\n LEFT JOIN\r\n (SELECT T1.EMPCODE,T1.CYCLE,T1.PERIOD,\r\n CASE WHEN ISNULL(" + Query.Decrypt("T1.AMT_EE", EPayrollSession.IsEncrypt) + @",0) >= 0 THEN( ISNULL(" + Query.Decrypt("T1.AMT_EE", EPayrollSession.IsEncrypt) + @",0) - ISNULL(" + Query.Decrypt("T2.AMT_EE", EPayrollSession.IsEncrypt) + @",0))
 WHEN ISNULL(" + Query.Decrypt("T1.AMT_EE", EPayrollSession.IsEncrypt) + @",0) < 0 THEN( ISNULL(" + Query.Decrypt("T1.AMT_EE", EPayrollSession.IsEncrypt) + @",0) + ISNULL(" + Query.Decrypt("T2.AMT_EE", EPayrollSession.IsEncrypt) + @",0))
 ELSE 0 END AS AMT_E, 
 CASE WHEN ISNULL(" + Query.Decrypt("T1.AMT_ER", EPayrollSession.IsEncrypt) + @",0) >= 0 THEN( ISNULL(" + Query.Decrypt("T1.AMT_ER", EPayrollSession.IsEncrypt) + @",0) - ISNULL(" + Query.Decrypt("T2.AMT_ER", EPayrollSession.IsEncrypt) + @",0))
 WHEN ISNULL(" + Query.Decrypt("T1.AMT_ER", EPayrollSession.IsEncrypt) + @",0) < 0 THEN( ISNULL(" + Query.Decrypt("T1.AMT_ER", EPayrollSession.IsEncrypt) + @",0) + ISNULL(" + Query.Decrypt("T2.AMT_ER", EPayrollSession.IsEncrypt) + @",0))
 ELSE 0 END AS AMT_R
 FROM P_HTRX T1 FULL OUTER JOIN
 P_HTRX T2 ON T1.empcode = T2.EMPCODE and T1.PERIOD = T2.PERIOD and T1.cycle = T2.cycle
 WHERE T1.PAYCODE = 'CPFEMP' AND T2.PAYCODE = 'VOLCPF' AND (T1.TRIAL_RUN <> 'T' OR T1.TRIAL_RUN IS NULL) AND (T2.TRIAL_RUN <> 'T' OR T2.TRIAL_RUN IS NULL))A ON A.EMPCODE = P_HTRX.EMPCODE AND A.CYCLE = P_HTRX.CYCLE AND A.PERIOD=P_HTRX.PERIOD ";

            // PERIOD is compared as text with BETWEEN, so both period bounds must use the same
            // fixed-width format as the stored values.
            strSQL = strSQL + " where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PERIOD between '" + sPeriodFrom + "' and '" + sPeriodTo + "' and P_HTRX.CYCLE in('" + sCycle + "') \r\n";

            // Trial-run rows are dropped; a NULL TRIAL_RUN counts as posted. The listed wage and
            // balance codes, plus the configured wage codes, never reach TEMP.
            strSQL += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\nAND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + " 'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE','JHT_EE','JHT_ER', 'BONUS_PCB_WAGE', 'PCB_WAGE', 'TAX_WAGE_BONUS') ";

            string strPeriodRange = string.Empty;  //Period Limit
            string strEmpListUserSelect = string.Empty; // Employee List selected by user in UI
            strPeriodRange = ReportEngine.GetPeriodRangeQueryString(itemPayhis.PeriodFrom.Trim(), itemPayhis.PeriodTo.Trim());
            strEmpListUserSelect = ReportEngine.GetEmployeeListQueryString(itemPayhis.EmployeeList, itemPayhis.EmpNoFrom.Trim(), itemPayhis.EmpNoTo.Trim());

            strSQL = strSQL + "AND EMPLOYEE.EMP_NO IN (" + strEmpListUserSelect + ") ";
            strSQL = strSQL + " and P_HTRX.DEPARTMENT IN (" + itemPayhis.Department + ") ";
            // Both values are read from the EPayrollToken in the current HTTP session, so this
            // method only works inside a request whose session holds that token.
            string isWageHide = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string wQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            // Wage-hiding mode. "Y" keeps only employees with an empty number. "Q" removes every
            // employee matched by the wQuery fragment, which is appended after EMP_NO<>'' and so
            // must be empty or begin with AND or OR. "N" adds no filter.
            if (isWageHide == "Y")
            {
                strSQL = strSQL + " and EMPLOYEE.EMP_NO='' ";
                // The shared SQLForCount field receives the same restriction as the main query.
                SQLForCount = SQLForCount + " and EMPLOYEE.EMP_NO='' ";
            }
            if (isWageHide == "Q")
            {
                strSQL = strSQL + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wQuery + ") ";
                SQLForCount = SQLForCount + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wQuery + ") ";
            }
            if (isWageHide == "N")
            {
            }
            // Appends whatever restriction ReportEngine.UQuery builds. It is given a map from the
            // employee company columns to P_HTRX.COMPANY.
            strSQL = strSQL + ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } });

            // Amounts are summed per employee, period and pay code across all selected cycles. Two
            // cycles in one period therefore merge into one TEMP row.
            strSQL = strSQL + " GROUP BY P_HTRX.EMPCODE,P_HTRX.PERIOD,ALLOWNCE.IS_FUND,ALLOWNCE.IS_TAX,ALLOWNCE.IS_GROSS,P_HTRX.PAYCODE,P_HTRX.TRANSTYPE,ALLOWNCE.[DESC]";

            strSQL = strSQL + " order by EMPCODE";

            // A failed open only copies the message into ErrMsg; the method carries on.
            bool bOpenTable = MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "TEMP");
            if (!bOpenTable) ErrMsg = DbConn.ErrMsg;

            DataTable dtbTEMP = new DataTable("TEMP");
            dtbTEMP = ReportEngine.Sorting_PayHistory_DetailedPayroll(DbConn.dbDataSet.Tables["TEMP"], "PAYCODE_SORT");
            DbConn.dbDataSet.Tables.Remove("TEMP");
            DbConn.dbDataSet.Tables.Add(dtbTEMP);

            strSQL = @"select OT_DESC,IS_FUND,IS_TAX from PPARA_OT,Companies_Countries 
where CompanyCode = '" + sCompany + @"'  and PPARA_OT.PROFILECODE=Companies_Countries.PROFILECODE ";
            bOpenTable = MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "PPARA_OT");

            strSQL = @"select SHIFT_DESC,IS_FUND,IS_TAX from PPARA_SF,Companies_Countries  
where CompanyCode = '" + sCompany + @"'  and PPARA_SF.PROFILECODE=Companies_Countries.PROFILECODE ";
            bOpenTable = MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "PPARA_SF");


            strSQL = @"select SHIFT_DESC,IS_FUND,IS_TAX from PPARA_SF,Companies_Countries  
where CompanyCode = '" + sCompany + @"'  and PPARA_SF.PROFILECODE=Companies_Countries.PROFILECODE ";
            bOpenTable = MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "PPARA_SF");



            // Rest-day settings are loaded only for Singapore sessions. An empty table stops the
            // method with a message in DbConn.ErrMsg. The tables already loaded stay in the data
            // set.
            if (EPayrollSession.Country == "SINGAPORE")
            {
                strSQL = @"select RD_DESC,RESTDAY_DESC,RESTDAY_FUND,RESTDAY_TAX,RESTDAY_TYPE,RD_STATUS from PPARA_RD,Companies_Countries 
where CompanyCode = '" + sCompany + @"'  and PPARA_RD.PROFILECODE=Companies_Countries.PROFILECODE ";



                bOpenTable = MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "PPARA_RD");

                if (DbConn.dbDataSet.Tables["PPARA_RD"].Rows.Count == 0)
                {
                    DbConn.ErrMsg = "There is no data in [PPARA_RD] Table. Please contact support for assistance.";
                    return false;
                }
            }

            // PPARA_LV is loaded only when the helper reports that the table exists and holds
            // data. The loop below tests itemPayhis.IsPPARA_LV instead of this result. A caller
            // setting that flag must therefore make sure PPARA_LV is present, otherwise
            // Tables["PPARA_LV"] is null there.
            Dictionary<string, string> dictTableExists = new Dictionary<string, string>();
            dictTableExists.Add("PPARA_LV", "PPARA_LV");
            string strTableError = string.Empty;
            bool bIsPPARA_LV = ReportEngine.AreTableAndDataExists(dictTableExists, ref strTableError, ref DbConn);

            if (bIsPPARA_LV)
            {
                strSQL = @"select NPLCODE,IS_FUND from PPARA_LV,Companies_Countries 
where CompanyCode = '" + sCompany + @"'  and PPARA_LV.PROFILECODE=Companies_Countries.PROFILECODE ";



                bOpenTable = MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "PPARA_LV");

                if (DbConn.dbDataSet.Tables["PPARA_LV"].Rows.Count == 0)
                {
                    DbConn.ErrMsg = "There is no data in [PPARA_LV] Table. Please contact support for assistance.";
                    return false;
                }



            }

            // The profile-code subquery must return at most one row, or SQL Server raises an
            // error. Only the MVC column of the first row is used below.
            strSQL = @"
SELECT RESTDAY_FUND,RESTDAY_TAX,MVC FROM PAYPARA1
WHERE PROFILECODE=(select PROFILECODE from Companies_Countries where CompanyCode='" + sCompany + "')";

            bOpenTable = MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "PPARA_RS");

            string strMVC = DbConn.dbDataSet.Tables["PPARA_RS"].Rows.Count > 0 ? DbConn.dbDataSet.Tables["PPARA_RS"].Rows[0]["MVC"].ToString().Trim() : null;



            CompanynameAdapter oCompanynameAdapter = new CompanynameAdapter();

            // Each table allows one row per employee and PAYCODE_SORT. That is why the CPF lines,
            // the voluntary CPF lines and the leave codes with _ALLOW are given their own
            // PAYCODE_SORT values further down.
            key = new DataColumn[2];
            key[0] = tabPayment.Columns["EMP_NO"];
            key[1] = tabPayment.Columns["PAYCODE_SORT"];
            tabPayment.PrimaryKey = key;

            key = new DataColumn[2];
            key[0] = tabPayment2.Columns["EMP_NO"];
            key[1] = tabPayment2.Columns["PAYCODE_SORT"];

            tabPayment2.PrimaryKey = key;
            DataRow[] foundRow;
          



            if (DbConn.dbDataSet.Tables["TEMP"].Rows.Count > 0)
            {

                foreach (DataRow Tn in DbConn.dbDataSet.Tables["TEMP"].Rows)
                {
                    // A leave or absence code booked as an allowance gets "_ALLOW" added to its
                    // PAYCODE_SORT; for example, NPL DAY-C becomes NPL DAY-C_ALLOW. This keeps it
                    // apart from the same code under its own transaction type within the
                    // employee's key. The change is written back into the TEMP row.
                    if (itemPayhis.IsPPARA_LV)
                    {
                        if (Tn["TRANSTYPE"].ToString().Trim().ToUpper() == "ALLOW" && DbConn.dbDataSet.Tables["PPARA_LV"].Select("NPLCODE ='" + Tn["PAYCODE_SORT"].ToString().Trim().Replace("'", "''") + "'").Count() > 0)
                            Tn["PAYCODE_SORT"] = Tn["PAYCODE_SORT"].ToString().Trim() + "_ALLOW";

                    }
                    else
                    {
                        // Without the leave table, a fixed list of absence and unpaid-leave codes
                        // is used instead of the NPLCODE lookup.
                        if (Tn["TRANSTYPE"].ToString().Trim().ToUpper() == "ALLOW" && (Tn["PAYCODE_SORT"].ToString().Trim().ToUpper() == "ABSENT-C" || Tn["PAYCODE_SORT"].ToString().Trim().ToUpper() == "ABSENT-L" || Tn["PAYCODE_SORT"].ToString().Trim().ToUpper() == "ABSENT-N" || Tn["PAYCODE_SORT"].ToString().Trim().ToUpper() == "ABSENT-O" || Tn["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL DAY-C" || Tn["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL DAY-L" || Tn["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL DAY-N" || Tn["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL DAY-O" || Tn["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL HR-C" || Tn["PAYCODE_SORT"].ToString().Trim().ToUpper() == "NPL HR-L"))
                            Tn["PAYCODE_SORT"] = Tn["PAYCODE_SORT"].ToString().Trim() + "_ALLOW";
                    }

                    string strPAYCODE_SORT = Tn["PAYCODE_SORT"].ToString().Trim();
                    string strINTSORT = Tn["INTSORT"].ToString().Trim();
                    string strPERIOD = Tn["PERIOD"].ToString().Trim();
                    // iyear is always 1 here and is passed unchanged to every
                    // UpdateRecordForDetailedPayrollReport call.
                    int iyear = 1;

                    string strTRANSTYPE = Tn["TRANSTYPE"].ToString().Trim();
                    string strEMPCODE = Tn["EMPCODE"].ToString().Trim();
                    string strPAYCODE = Tn["PAYCODE"].ToString().Trim();
                    string strIS_FUND = Tn["IS_FUND"].ToString().Trim();
                    string strIS_TAX = Tn["IS_TAX"].ToString().Trim();
                    // A blank amount counts as 0. Any other text is parsed with Double.Parse under
                    // the current culture.
                    double strAMT_EE = Tn["AMT_EE"].ToString().Trim() == "" ? 0 : Double.Parse(Tn["AMT_EE"].ToString().Trim());
                    double strAMT_ER = Tn["AMT_ER"].ToString().Trim() == "" ? 0 : Double.Parse(Tn["AMT_ER"].ToString().Trim());


                    if (strPAYCODE == "HOURLY_RATE" || strPAYCODE == "NPL_AMT" || strPAYCODE == "SHIFTAMT" || strPAYCODE == "ABSENT_AMT" || strPAYCODE == "LATENESS_AMT" || strPAYCODE == "ANLV_YTD" || strPAYCODE == "SICKLV_YTD" || strPAYCODE == "TOTAL_NPL"
                        || strPAYCODE == "DAILY_RATE" || strPAYCODE == "OTAMT" || strPAYCODE == "BANKAMT" || strPAYCODE == "CASHAMT" || strPAYCODE == "CHEQAMT" || strPAYCODE == "TOTAL_BONUS" || strPAYCODE == "RESTAMT" || strPAYCODE == "HOURLY_RATE" || strPAYCODE == "DAILY_RATE" || strPAYCODE == "TOTAL_ALLOWANCE" || strPAYCODE == "TOTAL_DEDUCTION" || (strPAYCODE == "BASICNVC" || strPAYCODE == "NVC") && (string.IsNullOrEmpty(strMVC) || strMVC == "0") || strPAYCODE == "TAX_WAGE_NORMAL" || strPAYCODE == "TOTAL_SOCSO_WAGE" || strPAYCODE == "TOTAL_TAX_WAGE" || strPAYCODE == "TOTAL_EIS_WAGE")
                    {

                    }
                    else
                    {
                        // An allowance with a description is shown under that description. Every
                        // other code is uppercased with underscores turned into spaces; for
                        // example, TOTAL_CPF becomes TOTAL CPF. The later comparisons therefore
                        // test spaced names such as GROSS WAGE and EPF EMP.
                        strPAYCODE = Tn["DESC"].ToString().Trim() == "" || strTRANSTYPE != "ALLOW" ? strPAYCODE.Trim().Replace('_', ' ').ToUpper() : Tn["DESC"].ToString().Trim();

                        // A new item is made for every TEMP row, but within one row the same item
                        // is changed and passed again for each extra line. Later lines therefore
                        // inherit CPF, Tax, Tax2 and any fields not reset.
                        PayhisProfileItem itemPayhisRep = new PayhisProfileItem();

                        itemPayhisRep.EmpNo = strEMPCODE;

                        foundRow = DbConn.dbDataSet.Tables["PPARA_OT"].Select("OT_DESC ='" + Tn["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");
                        DataRow[] foundRowShift = DbConn.dbDataSet.Tables["PPARA_SF"].Select("SHIFT_DESC ='" + Tn["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");

                        DataRow[] foundRowNPL = null;
                        if (itemPayhis.IsPPARA_LV)
                        {
                            foundRowNPL = DbConn.dbDataSet.Tables["PPARA_LV"].Select("NPLCODE ='" + Tn["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");
                        }
                        if (foundRow.Length != 0)
                        {

                            itemPayhisRep.CPF = foundRow == null || (foundRow.Length == 0) ? "" : foundRow[0]["IS_FUND"].ToString();
                            itemPayhisRep.Tax = foundRow == null || (foundRow.Length == 0) ? "" : foundRow[0]["IS_TAX"].ToString();

                        }
                        else if (foundRowShift.Length != 0)
                        {
                            itemPayhisRep.CPF = foundRowShift == null || (foundRowShift.Length == 0) ? "" : foundRowShift[0]["IS_FUND"].ToString();
                            itemPayhisRep.Tax = foundRowShift == null || (foundRowShift.Length == 0) ? "" : foundRowShift[0]["IS_TAX"].ToString();
                        }
                        else if (foundRowNPL != null && foundRowNPL.Length != 0)
                        {
                            itemPayhisRep.CPF = foundRowNPL == null || (foundRowNPL.Length == 0) ? "" : foundRowNPL[0]["IS_FUND"].ToString();
                            // A leave-table match supplies only the CPF flag. Tax still comes from
                            // the ALLOWNCE join, and the item is marked as a leave-table code.
                            itemPayhisRep.Tax = strIS_TAX;
                            itemPayhisRep.IsPPARA_LV = true;
                        }

                        else if (EPayrollSession.Country == "SINGAPORE" && strTRANSTYPE == "RESTDAY")
                        {

                            // A rest-day code with no matching setting leaves CPF and Tax unset on
                            // the new item.
                            foundRow = DbConn.dbDataSet.Tables["PPARA_RD"].Select("RESTDAY_TYPE ='" + Tn["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");

                            if (foundRow.Length != 0)
                            {
                                itemPayhisRep.CPF = foundRow == null || (foundRow.Length == 0) ? strPAYCODE : foundRow[0]["RESTDAY_FUND"].ToString();
                                itemPayhisRep.Tax = foundRow == null || (foundRow.Length == 0) ? strPAYCODE_SORT : foundRow[0]["RESTDAY_TAX"].ToString();
                            }
                        }

                        else if (!itemPayhis.IsPPARA_LV && (strPAYCODE.Trim() == "NPL DAY-L" || strPAYCODE.Trim() == "NPL HR-L" || strPAYCODE.Trim() == "ABSENT-L" || strPAYCODE.Trim() == "NPL DAY-O" || strPAYCODE.Trim() == "ABSENT-O"))
                        {
                            // Unpaid-leave and absence names ending in -L or -O get the literal
                            // CPF flag "A" when the leave table is not in use.
                            itemPayhisRep.CPF = "A";
                            itemPayhisRep.Tax = strIS_TAX;
                        }
                        else
                        {
                            itemPayhisRep.CPF = strIS_FUND;
                            itemPayhisRep.Tax = strIS_TAX;
                        }

                        //Default for CPFEMP is_fund = 'O'
                        itemPayhisRep.CPF2 = "O";

                        // A matched Singapore rest day is shown and keyed under its RD_DESC. Its
                        // SORT is added to both INTSORT and a base of 4; for example, INTSORT "10"
                        // with SORT 2 gives INTSORT "12" and Sort 6. With no match, Paycode,
                        // PAYCODE_SORT and INTSORT stay unset. A blank INTSORT or SORT makes
                        // int.Parse throw.
                        if (EPayrollSession.Country == "SINGAPORE" && strTRANSTYPE == "RESTDAY")
                        {
                            // This sets RowFilter on the table's shared DefaultView, and the
                            // filter stays set after the loop. The Select calls on PPARA_RD ignore
                            // the view, so they are unaffected.
                            DataView dv = DbConn.dbDataSet.Tables["PPARA_RD"].DefaultView;
                            dv.RowFilter = "RESTDAY_TYPE ='" + Tn["PAYCODE"].ToString().Trim().Replace("'", "''") + "'";
                            if (dv.Count > 0)
                            {
                                itemPayhisRep.Paycode = dv == null || (dv.Count <= 0) ? strPAYCODE : dv[0]["RD_DESC"].ToString();
                                itemPayhisRep.PAYCODE_SORT = dv == null || dv.Count <= 0 ? strPAYCODE_SORT : dv[0]["RD_DESC"].ToString();
                                itemPayhisRep.INTSORT = (int.Parse(strINTSORT) + int.Parse(Tn["SORT"].ToString())).ToString();
                                itemPayhisRep.Sort = 4 + int.Parse(Tn["SORT"].ToString());

                            }
                        }
                        else
                        {
                            itemPayhisRep.Paycode = strPAYCODE;
                            itemPayhisRep.PAYCODE_SORT = strPAYCODE_SORT;
                            itemPayhisRep.INTSORT = strINTSORT;
                        }

                        itemPayhisRep.Transtype = strTRANSTYPE;

                        // ABSENT rows always get Tax2 "1". Other rows take IS_TAX2 from the
                        // overtime subquery, or an empty string when it was null.
                        itemPayhisRep.Tax2 = strTRANSTYPE == "ABSENT" ? "1" : Tn["IS_TAX2"].ToString().Trim();

                        itemPayhisRep.Printby = itemPayhis.Printby;

                        if (!((strPAYCODE.ToUpper().Contains("BONUSP") && (strPAYCODE_SORT.Contains("CURRYEAR") || strPAYCODE_SORT.Contains("NEXTYEAR"))) || strPAYCODE == "FWL" || strPAYCODE == "ANLV BAL" ||
                                strPAYCODE == "TOTAL CPF" || strPAYCODE == "TOTAL EPF" || strPAYCODE == "TOTAL EIS" || strPAYCODE == "TOTAL SOCSO" || strTRANSTYPE == "OVERTIME" ||
                                (strTRANSTYPE.Length > 3 && strTRANSTYPE.Substring(0, 3) == "NPL") || strAMT_EE == 0)
                                || strPAYCODE == "GROSS WAGE" || strPAYCODE == "NETT WAGE" || strPAYCODE == "BASIC")
                        {


                            // Known statutory and wage codes are renamed and placed at fixed
                            // positions. For example, BASIC becomes BASIC SALARY at Sort 1 with
                            // Tax2 "1", and CPFEMP becomes EMPLOYEE CPF, or EMPLOYEE JHT in
                            // Indonesia, at Sort 8.
                            if (strPAYCODE == "BASIC")
                            {
                                itemPayhisRep.Paycode = "BASIC SALARY";
                                itemPayhisRep.Sort = g;
                                itemPayhisRep.Tax2 = "1";
                            }
                            else if (strPAYCODE == "GROSS WAGE")
                            {
                                itemPayhisRep.Paycode = "GROSS WAGES";
                                itemPayhisRep.Sort = z;
                            }
                            else if (strPAYCODE == "EIS WAGE")
                            {
                                itemPayhisRep.Paycode = "EIS WAGE";
                                itemPayhisRep.Sort = As;
                            }
                            else if (strPAYCODE == "CPF WAGE" || strPAYCODE == "EPF WAGE")
                            {
                                // Indonesia shows both the CPF and EPF wage codes as TAXABLE
                                // INCOME. Elsewhere CPF WAGE becomes CPF WAGES, and EPF WAGE keeps
                                // its name.
                                itemPayhisRep.Paycode = EPayrollSession.Country == "INDONESIA" ? "TAXABLE INCOME" : strPAYCODE == "CPF WAGE" ? "CPF WAGES" : strPAYCODE;
                                itemPayhisRep.Sort = by;
                            }
                            else if (strPAYCODE == "NETT WAGE")
                            {
                                itemPayhisRep.Paycode = "NETT WAGES";
                                itemPayhisRep.Sort = dc;
                            }
                            else if (strPAYCODE == "CPFEMP")
                            {
                                itemPayhisRep.Paycode = EPayrollSession.Country == "INDONESIA" ? "EMPLOYEE JHT" : "EMPLOYEE CPF";
                                itemPayhisRep.PAYCODE_SORT = "CPFEE";
                                itemPayhisRep.Sort = n;
                            }
                            else if (strPAYCODE == "EIS EMP")
                            {
                                itemPayhisRep.Paycode = "EMPLOYEE EIS";
                                itemPayhisRep.Sort = cc;
                            }
                            else if (strPAYCODE == "EPF EMP")
                            {
                                itemPayhisRep.Paycode = "EMPLOYEE EPF";
                                itemPayhisRep.Sort = n;
                            }
                            else if (strPAYCODE == "SOCSO EMP")
                            {
                                itemPayhisRep.Paycode = "EMPLOYEE SOCSO";
                                itemPayhisRep.Sort = r;
                            }
                            else if (strPAYCODE == "EPFVOL EMP")
                            {
                                itemPayhisRep.Paycode = "EMPLOYEE EPF VOL";
                                itemPayhisRep.Sort = o;
                            }
                            else
                            {
                                if (strPAYCODE == "NIGHT SHIFT") itemPayhisRep.Tax2 = "1";
                                itemPayhisRep.Sort = EPayrollSession.Country == "SINGAPORE" && strTRANSTYPE == "RESTDAY" ? itemPayhisRep.Sort : k;
                            }
                            itemPayhisRep.Amount = strAMT_EE;
                            itemPayhisRep.TotalAmount = strAMT_EE;
                            // BASICNVC and VOLCPF are written by their own blocks below. JKN and
                            // JMP are written only in the Indonesia branch under renamed labels.
                            // JKK, JKM and JPK get no employee-side line here.
                            if (strPAYCODE != "BASICNVC" && strPAYCODE != "VOLCPF" && strPAYCODE != "JKN" && strPAYCODE != "JMP" && strPAYCODE != "JKK" && strPAYCODE != "JKM" && strPAYCODE != "JPK")
                                UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment, iyear, true);

                            // JKN and JMP keep their original PAYCODE_SORT, so each stays a
                            // separate keyed row. Each is shown at Sort 8 beside the other
                            // employee contributions.
                            if (EPayrollSession.Country == "INDONESIA")
                            {
                                if (strPAYCODE == "JKN")
                                {
                                    itemPayhisRep.Paycode = "EMPLOYEE JKN";
                                    itemPayhisRep.Sort = n;
                                    UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment, iyear, true);
                                }
                                if (strPAYCODE == "JMP")
                                {
                                    itemPayhisRep.Paycode = "EMPLOYEE JP";
                                    itemPayhisRep.Sort = n;
                                    UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment, iyear, true);
                                }
                            }


                        }

                        // insert OT OR NPL
                        bool flag = false;

                        // Non-zero overtime goes to the employee table at Sort 2 under its display
                        // name.
                        if (strTRANSTYPE == "OVERTIME" && strAMT_EE != 0)
                        {
                            itemPayhisRep.Paycode = strPAYCODE;
                            itemPayhisRep.Sort = h;
                            itemPayhisRep.Amount = strAMT_EE;
                            itemPayhisRep.TotalAmount = strAMT_EE;
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment, iyear, true);
                            flag = true;
                        }

                        // Any transaction type starting with NPL and having a non-zero amount goes
                        // in at Sort 6, with Tax2 forced to "1".
                        if (strTRANSTYPE.Length >= 3 && strTRANSTYPE.Substring(0, 3) == "NPL" && strAMT_EE != 0)
                        {
                            itemPayhisRep.Paycode = strPAYCODE;
                            itemPayhisRep.Sort = l;
                            itemPayhisRep.Amount = strAMT_EE;
                            itemPayhisRep.TotalAmount = strAMT_EE;
                            itemPayhisRep.Tax2 = "1";
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment, iyear, true);
                            flag = true;
                        }

                        //insert VOLCPF part under CPF layer (EE)
                        if (strPAYCODE == "VOLCPF" && EPayrollSession.Country == "SINGAPORE" && strAMT_EE != 0)
                        {
                            // The employee voluntary CPF line stores Amount as the negated figure
                            // but TotalAmount as the positive one. For example, 100 gives Amount
                            // -100 and TotalAmount 100.
                            itemPayhisRep.PAYCODE_SORT = "VOLCPF_EE";
                            itemPayhisRep.Paycode = "EMPLOYEE VOL CPF";
                            itemPayhisRep.Sort = o;
                            itemPayhisRep.Amount = strAMT_EE * (-1);


                            itemPayhisRep.TotalAmount = strAMT_EE;
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment, iyear, true);
                            flag = true;
                        }

                        //insert VOLCPF under employer's layer (ER)
                        if (strPAYCODE == "VOLCPF" && EPayrollSession.Country == "SINGAPORE" && strAMT_ER != 0)
                        {
                            // The employer share goes to the second table under its own key,
                            // VOLCPF_ER, at Sort 11, carrying the employer amount.
                            itemPayhisRep.PAYCODE_SORT = "VOLCPF_ER";
                            itemPayhisRep.Paycode = "EMPLOYER VOL CPF";
                            itemPayhisRep.Sort = q;
                            itemPayhisRep.Amount = strAMT_ER;

                            itemPayhisRep.TotalAmount = strAMT_ER;
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                            flag = true;
                        }

                        // Total CPF or EPF goes to the second table at Sort 29 outside Indonesia.
                        // The Malaysia lookup just above does not change the values written here.
                        if ((strPAYCODE == "TOTAL CPF" || strPAYCODE == "TOTAL EPF") && EPayrollSession.Country != "INDONESIA" && strAMT_EE != 0)
                        {
                            if (EPayrollSession.Country == "MALAYSIA")
                            {
                                foundRow = DbConn.dbDataSet.Tables["TEMP"].Select("PAYCODE='EPFVOL EMP' AND PERIOD='" + strPERIOD + "'");
                            }
                            itemPayhisRep.Paycode = strPAYCODE;
                            itemPayhisRep.Sort = db;
                            itemPayhisRep.Amount = strAMT_EE;
                            itemPayhisRep.TotalAmount = strAMT_EE;
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                            flag = true;
                        }

                        // Malaysia's EIS and SOCSO totals share Sort 29 with the CPF/EPF total and
                        // are kept apart only by PAYCODE_SORT.
                        if (strPAYCODE == "TOTAL EIS" && EPayrollSession.Country == "MALAYSIA" && strAMT_EE != 0)
                        {
                            itemPayhisRep.Paycode = strPAYCODE;
                            itemPayhisRep.Sort = db;
                            itemPayhisRep.Amount = strAMT_EE;
                            itemPayhisRep.TotalAmount = strAMT_EE;
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                            flag = true;
                        }

                        if (strPAYCODE == "TOTAL SOCSO" && EPayrollSession.Country == "MALAYSIA" && strAMT_EE != 0)
                        {
                            itemPayhisRep.Paycode = strPAYCODE;
                            itemPayhisRep.Sort = db;
                            itemPayhisRep.Amount = strAMT_EE;
                            itemPayhisRep.TotalAmount = strAMT_EE;
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                            flag = true;
                        }

                        // Foreign worker levy goes to the second table at Sort 14, shown as
                        // FUNCTION in Indonesia.
                        if (strPAYCODE == "FWL" && strAMT_EE != 0)
                        {
                            itemPayhisRep.Paycode = EPayrollSession.Country == "INDONESIA" ? "FUNCTION" : "FWL";
                            itemPayhisRep.Amount = strAMT_EE;
                            itemPayhisRep.TotalAmount = strAMT_EE;
                            itemPayhisRep.Sort = t;
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                            flag = true;
                        }

                        // The label depends on the customised-company setting. Either way, the
                        // line goes to the second table at Sort 15.
                        if (strPAYCODE == "ANLV BAL" && strAMT_EE != 0)
                        {
                            if (EPayrollSession.Customize_Company == "STE")
                                itemPayhisRep.Paycode = "TAL Medisave";
                            else
                                itemPayhisRep.Paycode = "MSO";


                            itemPayhisRep.Amount = strAMT_EE;
                            itemPayhisRep.TotalAmount = strAMT_EE;
                            itemPayhisRep.Sort = u;
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                            flag = true;
                        }

                        // SDF and HRD are employer-paid, so they test and write AMT_ER rather than
                        // AMT_EE. Indonesia shows them under a fixed label.
                        if ((strPAYCODE == "SDF" || strPAYCODE == "HRD") && strAMT_ER != 0)
                        {

                            itemPayhisRep.Paycode = EPayrollSession.Country == "INDONESIA" ? "JAMINAN KESEHATAN JST" : strPAYCODE;
                            itemPayhisRep.Amount = strAMT_ER;
                            itemPayhisRep.TotalAmount = strAMT_ER;
                            itemPayhisRep.Sort = s;
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                            flag = true;
                        }


                        if (strPAYCODE == "CPFEMP")
                        {
                            if (strAMT_ER != 0)
                            {
                                itemPayhisRep.Paycode = EPayrollSession.Country == "INDONESIA" ? "EMPLOYER JHT" : "EMPLOYER CPF";
                                itemPayhisRep.PAYCODE_SORT = "CPFER";
                                itemPayhisRep.Amount = strAMT_ER;
                                itemPayhisRep.Sort = p;
                                itemPayhisRep.TotalAmount = strAMT_ER;
                                UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                                flag = true;
                            }
                        }

                        if (strPAYCODE == "NVC" && strAMT_EE != 0)
                        {
                            itemPayhisRep.Paycode = "MVC$";
                            itemPayhisRep.Sort = v;
                            itemPayhisRep.Amount = strAMT_EE;
                            itemPayhisRep.TotalAmount = strAMT_EE;
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                        }

                        if (strPAYCODE == "BASICNVC" && strAMT_EE != 0)
                        {
                            itemPayhisRep.Paycode = "BASICNVC$";
                            itemPayhisRep.Sort = w;
                            itemPayhisRep.Amount = strAMT_EE;
                            itemPayhisRep.TotalAmount = strAMT_EE;
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                        }

                        // Singapore Bonus 1/12 Current Year
                        if (strPAYCODE.ToUpper().Contains("BONUSP") && (strPAYCODE_SORT.Contains("CURRYEAR") || strPAYCODE_SORT.Contains("NEXTYEAR")) && strAMT_EE != 0)
                        {
                            // The yearly bonus portions go to the second table, at Sort 73 for a
                            // CURRYEAR key and at 72 otherwise.
                            itemPayhisRep.Sort = itemPayhisRep.PAYCODE_SORT.Contains("CURRYEAR") ? dt : ds;
                            itemPayhisRep.Amount = strAMT_EE;
                            itemPayhisRep.TotalAmount = strAMT_EE;
                            UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                        }


                    }
                }
            }

            strSQL = string.Empty;

            // -------------CPF Part  --------------
            // ORDDINARY WAGES
            strSQL = strSQL + @"select EMP_CODE,PERIOD,SUM(CPFOWWAGE)CPFOWWAGE,SUM(TOTALALLOWANCE)TotalAllowance,SUM(CPFAWWAGE)CPFAWWAGE,
SUM(ACTUAL_AW_PAID)ACTUAL_AW_PAID,IS_FUND,IS_TAX,DEPARTMENT,COSTCENTER,COMPANY,CATEGORY,OCCUPATION_CODE
 FROM (SELECT DISTINCT a.EMP_CODE,P_HTRX.PERIOD,ISNULL(" + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + @" ,0) CPFOWWAGE, 
ISNULL((select ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @" ,0) from P_HTRX P where P.EMPCODE=P_HTRX.EMPCODE 
AND P.PERIOD=P_HTRX.PERIOD and P.CYCLE=P_HTRX.CYCLE and P.PAYCODE='TOTAL_ALLOWANCE' and P.TRIAL_RUN=P_HTRX.TRIAL_RUN),0) TotalAllowance,
ISNULL(" + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + @",0) CPFAWWAGE, ISNULL(" + Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + @" ,0) ACTUAL_AW_PAID, '' IS_FUND, '' IS_TAX,a.CYCLE,DEPARTMENT,COSTCENTER,COMPANY,P_HTRX.CATEGORY,EMPLOYEE.OCCUPATION_CODE from EMPLOYEE,YTDEMPL a,P_HTRX left outer join EMP_ALW c ON P_HTRX.PAYCODE=c.ALLOW_CODE and P_HTRX.EMPCODE=c.EMP_NO where a.CYCLE=P_HTRX.CYCLE and a.PERIOD = P_HTRX.PERIOD and a.EMP_CODE=P_HTRX.EMPCODE and EMPLOYEE.EMP_NO=P_HTRX.EMPCODE " + (itemPayhis.ExcludeIR21 == "1" ? @"
AND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')
" : "") + "and P_HTRX.PERIOD between '" + sPeriodFrom + "' and '" + sPeriodTo + "' ";
            // The same posted-only, cycle, employee, department and wage-hiding filters as the
            // main query are applied. The excluded codes differ, and SQLForCount is not touched
            // here.
            strSQL = strSQL + " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR', 'RESTAMT','TOTAL_GROSS_WAGE') \r\n";
            strSQL = strSQL + "AND P_HTRX.CYCLE IN ('" + sCycle + "')\r\n";
            strSQL = strSQL + "AND P_HTRX.EMPCODE IN (" + strEmpListUserSelect + ") ";
            strSQL = strSQL + " and P_HTRX.DEPARTMENT IN (" + itemPayhis.Department + ") ";
            if (isWageHide == "Y")
            {
                strSQL = strSQL + " and EMPLOYEE.EMP_NO='' ";
            }
            if (isWageHide == "Q")
            {
                strSQL = strSQL + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + wQuery + ") ";
            }
            if (isWageHide == "N")
            {
            }
            strSQL = strSQL + ReportEngine.UQuery(new Dictionary<string, string> { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } });
            strSQL = strSQL + ")A GROUP BY EMP_CODE,PERIOD,IS_FUND,IS_TAX,DEPARTMENT,COSTCENTER,COMPANY,CATEGORY,OCCUPATION_CODE";

            // TEMP1 has one row per employee, period and organisation grouping. Each row yields up
            // to five CPF lines in the second table, written in sequence by reusing one item.
            bOpenTable = MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "TEMP1");
            foundRow = null;
            foreach (DataRow An in DbConn.dbDataSet.Tables["TEMP1"].Rows)
            {
                PayhisProfileItem itemPayhisRep = new PayhisProfileItem();
                string strPERIOD = An["PERIOD"].ToString();
                int iyear = 1;

                foundRow = tabPayment.Select("EMP_NO='" + itemPayhisRep.EmpNo + "' and PAYCODE='NETT WAGES'");

                itemPayhisRep.EmpNo = An["EMP_CODE"].ToString().Trim();
                // Every line takes its PAYCODE_SORT from its uppercased label; for example, CPF
                // ORDINARY WAGES. This gives each of the five lines its own key per employee.
                itemPayhisRep.Paycode = "CPF Ordinary Wages".ToUpper().Trim();
                itemPayhisRep.PAYCODE_SORT = "CPF Ordinary Wages".ToUpper().Trim();
                itemPayhisRep.CPF = An["IS_FUND"].ToString().Trim();
                string strIS_TAX = An["IS_TAX"].ToString().Trim();
                itemPayhisRep.Tax = An["IS_TAX"].ToString().Trim();
                itemPayhisRep.Amount = Double.Parse(An["CPFOWWAGE"].ToString());
                itemPayhisRep.TotalAmount = Double.Parse(An["CPFOWWAGE"].ToString());
                itemPayhisRep.Sort = x;

                itemPayhisRep.Printby = itemPayhis.Printby;
                // A line is added when a NETT WAGES row was found, when total allowance is
                // positive, or when the line's own wage figure is non-zero.
                if (foundRow.Length != 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                else if (Double.Parse(An["TotalAllowance"].ToString()) > 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                else if (Double.Parse(An["CPFOWWAGE"].ToString()) != 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);

                itemPayhisRep.EmpNo = An["EMP_CODE"].ToString().Trim();
                itemPayhisRep.Paycode = "CPF Additional Wages".ToUpper().Trim();
                itemPayhisRep.PAYCODE_SORT = "CPF Additional Wages".ToUpper().Trim();
                itemPayhisRep.CPF = An["IS_FUND"].ToString().Trim();
                itemPayhisRep.Tax = An["IS_TAX"].ToString().Trim();
                itemPayhisRep.Amount = Double.Parse(An["CPFAWWAGE"].ToString());
                itemPayhisRep.TotalAmount = Double.Parse(An["CPFAWWAGE"].ToString());
                itemPayhisRep.Sort = y;

                itemPayhisRep.Printby = itemPayhis.Printby;
                if (foundRow.Length != 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                else if (Double.Parse(An["TotalAllowance"].ToString()) > 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                else if (Double.Parse(An["CPFAWWAGE"].ToString()) != 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);

                // Earned ordinary wages are capped at the CPF parameter for the period. If
                // GetCPFParameter returned 6000, an ordinary wage of 7200 would give 6000, while
                // 4500 would stay 4500.
                double Earned_CPFOW;
                if (Double.Parse(An["CPFOWWAGE"].ToString()) > GetCPFParameter(An["PERIOD"].ToString().Trim()))
                    Earned_CPFOW = GetCPFParameter(An["PERIOD"].ToString().Trim());
                else
                    Earned_CPFOW = Double.Parse(An["CPFOWWAGE"].ToString());

                itemPayhisRep.EmpNo = An["EMP_CODE"].ToString().Trim();
                itemPayhisRep.Paycode = "Earned CPF Ordinary Wages".ToUpper().Trim();
                itemPayhisRep.PAYCODE_SORT = "Earned CPF Ordinary Wages".ToUpper().Trim();
                itemPayhisRep.CPF = An["IS_FUND"].ToString().Trim();
                itemPayhisRep.Tax = An["IS_TAX"].ToString().Trim();
                itemPayhisRep.Amount = Earned_CPFOW;
                itemPayhisRep.TotalAmount = Earned_CPFOW;
                itemPayhisRep.Sort = cl;
                itemPayhisRep.Printby = itemPayhis.Printby;

                // For this line, the NETT WAGES test counts only when Printby is E, DD or CD.
                // Other print modes rely on the allowance and wage tests alone.
                if ((itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD") && foundRow.Length != 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                else if (Double.Parse(An["TotalAllowance"].ToString()) > 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                else if (Double.Parse(An["CPFOWWAGE"].ToString()) != 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);

                //add Earned CPF AW
                itemPayhisRep.EmpNo = An["EMP_CODE"].ToString().Trim();
                // Earned additional wages use ACTUAL_AW_PAID rather than CPFAWWAGE.
                itemPayhisRep.Paycode = "Earned CPF Additional Wages".ToUpper().Trim();
                itemPayhisRep.PAYCODE_SORT = "Earned CPF Additional Wages".ToUpper().Trim();
                itemPayhisRep.CPF = An["IS_FUND"].ToString().Trim();
                itemPayhisRep.Tax = An["IS_TAX"].ToString().Trim();
                itemPayhisRep.Amount = Double.Parse(An["ACTUAL_AW_PAID"].ToString());
                itemPayhisRep.TotalAmount = Double.Parse(An["ACTUAL_AW_PAID"].ToString());
                itemPayhisRep.Sort = cs;
                itemPayhisRep.Printby = itemPayhis.Printby;
                if (foundRow.Length != 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                else if (Double.Parse(An["TotalAllowance"].ToString()) > 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                else if (Double.Parse(An["ACTUAL_AW_PAID"].ToString()) != 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);

                //add cpfwages OW + AW
                itemPayhisRep.EmpNo = An["EMP_CODE"].ToString().Trim();
                // The total is the capped ordinary wage plus actual additional wages; for example,
                // 6000 plus 1500 gives 7500. It is added when either part is non-zero.
                itemPayhisRep.Paycode = "Earned CPF Wages (OW + AW)".ToUpper().Trim();
                itemPayhisRep.PAYCODE_SORT = "Earned CPF Wages (OW + AW)".ToUpper().Trim();
                itemPayhisRep.CPF = An["IS_FUND"].ToString().Trim();
                itemPayhisRep.Tax = An["IS_TAX"].ToString().Trim();
                itemPayhisRep.Amount = Double.Parse(An["ACTUAL_AW_PAID"].ToString()) + Earned_CPFOW;
                itemPayhisRep.TotalAmount = Double.Parse(An["ACTUAL_AW_PAID"].ToString()) + Earned_CPFOW;
                itemPayhisRep.Sort = ct;
                itemPayhisRep.Printby = itemPayhis.Printby;
                if (foundRow.Length != 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                else if (Double.Parse(An["TotalAllowance"].ToString()) > 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);
                else if (Double.Parse(An["ACTUAL_AW_PAID"].ToString()) != 0 || Double.Parse(An["CPFOWWAGE"].ToString()) != 0) UpdateRecordForDetailedPayrollReport(itemPayhisRep, tabPayment2, iyear, true);

            }

            DataTable tempTable = new DataTable(sTableName);
            DataView dv1 = new DataView(tabPayment);

            // INTSORT is a string column, so this order is textual; for example, "10" sorts before
            // "9". ToTable copies the sorted rows into a new table that keeps the source name,
            // sTableName.
            dv1.Sort = "INTSORT,PAYCODE";

            tempTable = dv1.ToTable();

            DataTable tempTable2 = new DataTable(sTableName2);
            DataView dv2 = new DataView(tabPayment2);

            // The second table is ordered by IDSORT alone and keeps its name, sTableName2.
            dv2.Sort = "IDSORT";

            tempTable2 = dv2.ToTable();

            // The caller finds the finished tables in DbConn.dbDataSet under sTableName and
            // sTableName2, next to TEMP, TEMP1 and the lookup tables loaded above.
            DbConn.dbDataSet.Tables.Add(tempTable);
            DbConn.dbDataSet.Tables.Add(tempTable2);

            // The result reflects only the last OpenTable call, the CPF query. Earlier query
            // failures show up only through ErrMsg and DbConn.ErrMsg.
            return bOpenTable;
        }
    }
}
