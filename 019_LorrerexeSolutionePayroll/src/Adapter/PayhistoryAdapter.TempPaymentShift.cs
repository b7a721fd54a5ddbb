/*
 * Builds two in-memory pay history tables for a report. The first holds per-paycode amounts. The
 * second holds accumulated figures such as frequencies, employer shares, CPF wage lines and
 * summary rows. Both spread their values over twelve month columns. OpenTempPaymentTable builds
 * SQL text from the PayhisProfileItem filters and session token values, loads the raw P_HTRX rows
 * into the connection's dataset as TEMP, and reads parameter tables for CPF and tax flags. It then
 * sends every row through UpdateRecord into one table or both, adds wage lines from YTDEMPL and
 * summary rows, sorts both tables, adds descriptions, and places them in DbConn.dbDataSet.
 */
using System;
using System.Collections.Generic;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;
namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using System;
    using System.Collections.Generic;
    //******************************
    using Lorrerex.eSolution.ePayroll.Class;
    using Lorrerex.eSolution.ePayroll.BO;
    using Lorrerex.DbUtil;
    //******************************
    using Lorrerex.Misc;
    using System.Web;
    using System.Data;
    using System.Data.SqlClient;
    using Lorrerex.eSolution.ePayroll.Core;
    using Lorrerex.eSolution.Class;

    public partial class PayhistoryAdapter
    {
        /// <summary>
        /// The return value is the result of the last OpenTable call, which is the year-to-date
        /// wage query. A failure of the main TEMP query therefore shows only in ErrMsg. The method
        /// returns false early only when fetching the excluded wage paycodes leaves error text on
        /// DbConn. sTableName and sTableName2 name the two output tables. Adding them to
        /// DbConn.dbDataSet throws DuplicateNameException if the dataset already holds tables with
        /// those names, so one DbConnect cannot take two calls with the same names.
        /// </summary>
        public bool OpenTempPaymentTable(ref DbConnect DbConn, bool bWithTrans, string sTableName, string sTableName2, PayhisProfileItem itemPayhis)
        {
            // BaseAdapter is used here only to read setup parameters: SHOWOT below, and
            // IS_FILTER_COMPANY once for each of the two row queries.
            BaseAdapter adapters = new BaseAdapter();

            // The SHOWOT flag is read once and guards both TotalOTByPeriod and FillTotalOT, so the
            // loader and its fill step run together or not at all.
            bool isShowOT = adapters.LoadSetupParam("SHOWOT", "ePayroll") == "1";

            // sPaycode_Wages is a member field that is spliced straight in front of 'ANLV_CUR' in
            // every NOT IN list below. It must therefore be empty or a quoted list ending in a
            // comma. For example, 'A','B', gives NOT IN ('A','B', 'ANLV_CUR', ...).
            sPaycode_Wages = GetExcludePaycode_Wages(bWithTrans, ref DbConn);
            // Any error text left on the connection by that lookup stops the method before a table
            // is built or a query is run.
            if (DbConn.ErrMsg != "") return false;

            #region declare and create table schema
            // open table
            System.Data.DataTable tbHis = new System.Data.DataTable(sTableName);
            tbHis.Rows.Clear();
            // Both output tables share this layout: identifying and flag columns, one amount
            // column for each month, a total, the three grouping columns and the sort columns.
            tbHis.Columns.Add("ID", typeof(Int32));
            tbHis.Columns.Add("EMP_NO", typeof(String));
            tbHis.Columns.Add("PAYCODE", typeof(String));
            tbHis.Columns.Add("CPF", typeof(String));
            tbHis.Columns.Add("TAX", typeof(String));
            tbHis.Columns.Add("AMOUNT1", typeof(Double));
            tbHis.Columns.Add("AMOUNT2", typeof(Double));
            tbHis.Columns.Add("AMOUNT3", typeof(Double));
            tbHis.Columns.Add("AMOUNT4", typeof(Double));
            tbHis.Columns.Add("AMOUNT5", typeof(Double));
            tbHis.Columns.Add("AMOUNT6", typeof(Double));
            tbHis.Columns.Add("AMOUNT7", typeof(Double));
            tbHis.Columns.Add("AMOUNT8", typeof(Double));
            tbHis.Columns.Add("AMOUNT9", typeof(Double));
            tbHis.Columns.Add("AMOUNT10", typeof(Double));
            tbHis.Columns.Add("AMOUNT11", typeof(Double));
            tbHis.Columns.Add("AMOUNT12", typeof(Double));
            // The month columns default to zero, so a row written for one month reads 0 rather
            // than DBNull in the other eleven. The all-zero Select near the end depends on this,
            // because DBNull would not match AMOUNT1 = 0.
            tbHis.Columns["AMOUNT1"].DefaultValue = 0;
            tbHis.Columns["AMOUNT2"].DefaultValue = 0;
            tbHis.Columns["AMOUNT3"].DefaultValue = 0;
            tbHis.Columns["AMOUNT4"].DefaultValue = 0;
            tbHis.Columns["AMOUNT5"].DefaultValue = 0;
            tbHis.Columns["AMOUNT6"].DefaultValue = 0;
            tbHis.Columns["AMOUNT7"].DefaultValue = 0;
            tbHis.Columns["AMOUNT8"].DefaultValue = 0;
            tbHis.Columns["AMOUNT9"].DefaultValue = 0;
            tbHis.Columns["AMOUNT10"].DefaultValue = 0;
            tbHis.Columns["AMOUNT11"].DefaultValue = 0;
            tbHis.Columns["AMOUNT12"].DefaultValue = 0;
            tbHis.Columns.Add("TAMOUNT", typeof(Double));
            tbHis.Columns.Add("DEPARTMENT", typeof(String));
            tbHis.Columns.Add("COSTCENTER", typeof(String));
            tbHis.Columns.Add("COMPANY", typeof(String));
            tbHis.Columns.Add("IDSORT", typeof(Int32));
            // TRANSTYPE, PAYCODE_SORT and INTSORT are added without a type and so hold strings. A
            // later sort on INTSORT compares text, so '10' orders before '2'.
            tbHis.Columns.Add("TRANSTYPE");
            tbHis.Columns.Add("PAYCODE_SORT");
            tbHis.Columns.Add("INTSORT");
            // cols is rebuilt for each primary key. It stays null if Printby matches none of the
            // grouping modes.
            DataColumn[] cols = null;
            System.Data.DataTable tbHisAccum = new System.Data.DataTable();
            // Clone copies the columns and their default values but no rows, and the table created
            // on the previous line is discarded. Keys are set on each table separately once
            // Printby is known.
            tbHisAccum = tbHis.Clone();
            tbHisAccum.TableName = sTableName2;
            #endregion

            #region load payhis rows
            // sSQL is reused for every query in turn. The union query has to be complete and run
            // before the parameter queries overwrite it.
            string sSQL = "";
            // Each filter value has its single quotes doubled before it is placed inside a quoted
            // SQL literal, and a null becomes an empty string. For example, AB'C becomes AB''C.
            string sCompany = (itemPayhis.Company ?? "").Replace("'", "''");
            string sPeriodFrom = (itemPayhis.PeriodFrom ?? "").Replace("'", "''");
            string sPeriodTo = (itemPayhis.PeriodTo ?? "").Replace("'", "''");
            string sEmpNoFrom = (itemPayhis.EmpNoFrom ?? "").Replace("'", "''");
            string sEmpNoTo = (itemPayhis.EmpNoTo ?? "").Replace("'", "''");
            string sCostcentreFrom = (itemPayhis.CostcentreFrom ?? "").Replace("'", "''");
            string sDepFrom = (itemPayhis.DepFrom ?? "").Replace("'", "''");
            // Cycle may carry several values already joined by ',' so it is escaped value by value
            // rather than as one string.
            string sCycle = EscapeListValues(itemPayhis.Cycle);
            // These are the rank values assigned to item.Sort for each kind of report line. In
            // this method they are only assigned, never calculated, and the numbers have gaps.
            const int Sort_Basic = 1;
            const int Sort_ClaimOrAllow = 2;
            const int Sort_GrossWage = 3;
            const int Sort_CpfWage = 4;
            const int Sort_CpfEmp = 5;
            const int Sort_SocsoEmp = 6;
            const int Sort_NettWage = 7;
            const int Sort_CpfEmployer = 8;
            const int Sort_CpfOrdinaryWage = 9;
            const int Sort_CpfAdditionalWage = 10;
            const int Sort_EarnedOrdinaryWage = 11;
            const int Sort_EarnedAdditionalWage = 12;
            const int Sort_EarnedTotalWage = 13;
            const int Sort_SocsoEmployer = 14;
            const int Sort_TotalCpf = 16;
            const int Sort_VolCPF = 17;
            const int Sort_VolCPF_EMP = 17;
            const int Sort_CPF_VolCPF_ER = 18;
            const int Sort_Sdf = 19;
            const int Sort_Fwl = 20;
            const int Sort_CpfOrMvc = 21;
            const int Sort_BasicNvc = 22;
            const int Sort_NPL = 25;
            const int Sort_Absent = 26;
            const int Sort_Overtime = 27;
            const int Sort_Shift = 28;
            const int Sort_RestDay = 29;
            const int Sort_AnlvBalance = 30;
            const int Sort_Summary = 31;
            const int Sort_BonusNextYear = 32;
            const int Sort_BonusNextCurear = 33;
            // The main row query returns one row per P_HTRX transaction. IS_TAX2 is a correlated
            // lookup of the overtime tax flag in the company's profile, matched on the paycode.
            // Four paycodes are replaced by display labels in both PAYCODE and PAYCODE_SORT, and
            // all others pass through unchanged. AMT_EE and AMT_ER go through Query.Decrypt
            // according to the session's encryption setting. Null amounts and a null FREQUENCY
            // become 0.
            sSQL = "select P_HTRX.EMPCODE,P_HTRX.PERIOD,ALLOWNCE.IS_FUND,ALLOWNCE.IS_TAX," +
                @"(select distinct IS_TAX from PPARA_OT,Companies_Countries where CompanyCode = '" + sCompany + @"' and PPARA_OT.PROFILECODE=Companies_Countries.PROFILECODE and OT_DESC=P_HTRX.PAYCODE) IS_TAX2,IS_GROSS,TRANSTYPE,
case when RTRIM(P_HTRX.PAYCODE)='JPK' THEN 'Iuran Kesehatan'
WHEN RTRIM(P_HTRX.PAYCODE)='JKK' THEN 'Jaminan Kecelakaan Kerja'
WHEN RTRIM(P_HTRX.PAYCODE)='JKM' THEN 'Jaminan Kematian'
WHEN RTRIM(P_HTRX.PAYCODE)='JHT' THEN 'JAMSOSTEK'
ELSE P_HTRX.PAYCODE END PAYCODE,
case when RTRIM(P_HTRX.PAYCODE)='JPK' THEN 'Iuran Kesehatan'
WHEN RTRIM(P_HTRX.PAYCODE)='JKK' THEN 'Jaminan Kecelakaan Kerja'
WHEN RTRIM(P_HTRX.PAYCODE)='JKM' THEN 'Jaminan Kematian'
WHEN RTRIM(P_HTRX.PAYCODE)='JHT' THEN 'JAMSOSTEK'
ELSE P_HTRX.PAYCODE END PAYCODE_SORT,
[DESC],
P_HTRX.DEPARTMENT,P_HTRX.COSTCENTER,P_HTRX.COMPANY,P_HTRX.CATEGORY,ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) AMT_EE, ISNULL(" + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + @" ,0) AMT_ER, ISNULL(FREQUENCY,0) FREQUENCY";
            // ALLOWNCE is joined per year on the first four characters of PERIOD, so periods are
            // yyyyMM text. For example, 202403 joins allowance year 2024. The IR21 exclusion is
            // inserted only when ExcludeIR21 is "1".
            sSQL += @" FROM EMPLOYEE,P_HTRX 
left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR= left(PERIOD,4) where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE " +
(itemPayhis.ExcludeIR21 == "1" ? "\r\nAND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')\r\n" : "") +
 "and PERIOD between '" + sPeriodFrom + "' and '" + sPeriodTo + "' and CYCLE in('" + sCycle + "') \r\n";

            // SQLForCount is a member field built in step with the main query's FROM and WHERE
            // text. It never receives a select list, the union parts or the IS_FILTER_COMPANY
            // condition.
            SQLForCount = @" FROM EMPLOYEE,P_HTRX 
left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR= left(PERIOD,4) where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE " +
(itemPayhis.ExcludeIR21 == "1" ? "\r\nAND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')\r\n" : "") +
 "and PERIOD between '" + sPeriodFrom + "' and '" + sPeriodTo + "' and CYCLE in('" + sCycle + "') \r\n";
            // DOW
            string SQL_NEXT = string.Empty, SQL_IRAS = "";
            // With IncludeNextYearBONUSP set, a second select picks BONUSP rows paid from January
            // to June of the year after the start year and reports them under December of the
            // start year. For PeriodFrom 202301 and PeriodTo 202312, the rows get PERIOD 202312,
            // DESC 'BONUSP 2024' and PAYCODE_SORT 'BONUSP_NEXTYEAR', and the range becomes 202401
            // to 202406. int.Parse throws if the first four characters of either period are not
            // digits.
            if (itemPayhis.IncludeNextYearBONUSP)
            {
                SQL_NEXT += @"select P_HTRX.EMPCODE, '" + itemPayhis.PeriodFrom.Substring(0, 4).Replace("'", "''") + @"12' AS PERIOD,ALLOWNCE.IS_FUND,ALLOWNCE.IS_TAX,(select distinct IS_TAX from PPARA_OT,Companies_Countries where CompanyCode = '" + sCompany + @"' and PPARA_OT.PROFILECODE=Companies_Countries.PROFILECODE and OT_DESC=P_HTRX.PAYCODE) IS_TAX2,IS_GROSS,TRANSTYPE,
P_HTRX.PAYCODE,
RTRIM(P_HTRX.PAYCODE) + '_NEXTYEAR' PAYCODE_SORT,
'BONUSP " + (int.Parse(itemPayhis.PeriodFrom.Substring(0, 4)) + 1).ToString() + @"' AS [DESC],
P_HTRX.DEPARTMENT,P_HTRX.COSTCENTER,P_HTRX.COMPANY,P_HTRX.CATEGORY,ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) AMT_EE, ISNULL(" + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + @" ,0) AMT_ER, ISNULL(FREQUENCY,0) FREQUENCY FROM EMPLOYEE, P_HTRX 
left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR= left(PERIOD,4) where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE " +
(itemPayhis.ExcludeIR21 == "1" ? "\r\nAND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')\r\n" : "") +
 "and PERIOD between '" + (int.Parse(itemPayhis.PeriodFrom.Substring(0, 4)) + 1).ToString() + "01' and '" + (int.Parse(itemPayhis.PeriodTo.Substring(0, 4)) + 1).ToString() + "06' and CYCLE in('" + sCycle + "') \r\n";
            }

            // IRAS
            if (itemPayhis.Module == "IRAS")
            {
                // For the IRAS module, a further select takes BONUSP rows from January to June of
                // the periods' own years and keeps their real PERIOD. For 202301 to 202312 the
                // range is 202301 to 202306, DESC is 'BONUSP 2023' and PAYCODE_SORT ends in
                // _CURRYEAR. That suffix later sets these rows apart from ordinary BONUSP rows.
                SQL_IRAS += @"select P_HTRX.EMPCODE,P_HTRX.PERIOD,ALLOWNCE.IS_FUND,ALLOWNCE.IS_TAX,(select distinct IS_TAX from PPARA_OT,Companies_Countries where CompanyCode = '" + sCompany + @"' and PPARA_OT.PROFILECODE=Companies_Countries.PROFILECODE and OT_DESC=P_HTRX.PAYCODE) IS_TAX2,IS_GROSS,TRANSTYPE,
P_HTRX.PAYCODE,
RTRIM(P_HTRX.PAYCODE) + '_CURRYEAR' PAYCODE_SORT,
'BONUSP " + (itemPayhis.PeriodFrom.Substring(0, 4).Replace("'", "''")) + @"' AS [DESC],
P_HTRX.DEPARTMENT,P_HTRX.COSTCENTER,P_HTRX.COMPANY,P_HTRX.CATEGORY,ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0) AMT_EE, ISNULL(" + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + @" ,0) AMT_ER, ISNULL(FREQUENCY,0) FREQUENCY FROM EMPLOYEE, P_HTRX 
left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR= left(PERIOD,4) where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE " +
(itemPayhis.ExcludeIR21 == "1" ? "\r\nAND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')\r\n" : "") +
 "and PERIOD between '" + (itemPayhis.PeriodFrom.Substring(0, 4).Replace("'", "''")) + "01' and '" + (itemPayhis.PeriodTo.Substring(0, 4).Replace("'", "''")) + "06' and CYCLE in('" + sCycle + "') \r\n";

            }

            // Trial-run rows are left out, and a fixed set of paycodes is excluded on top of
            // sPaycode_Wages. On this query the list also drops JHT_EE and JHT_ER.
            sSQL += @" AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + @" 'ANLV_CUR', 'SICKLV_CUR', 'RESTAMT','TOTAL_GROSS_WAGE','JHT_EE','JHT_ER') 
";
            SQLForCount += @" AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + @"'ANLV_CUR', 'SICKLV_CUR', 'RESTAMT','TOTAL_GROSS_WAGE') 
";
            // Both bonus selects keep only BONUSP rows, so the union adds nothing else to the main
            // result.
            if (itemPayhis.IncludeNextYearBONUSP == true)
            {
                SQL_NEXT += @" AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
AND P_HTRX.PAYCODE = 'BONUSP' 
";
            }
            // IRAS
            if (itemPayhis.Module == "IRAS")
            {
                SQL_IRAS += @" AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
AND P_HTRX.PAYCODE = 'BONUSP' 
";
            }
            // The Printby, wage-hiding, global and session filters below are appended to every
            // active query. The main query and SQLForCount always receive them, SQL_NEXT only with
            // IncludeNextYearBONUSP, and SQL_IRAS only for the IRAS module, so each union part
            // covers the same employees. E, DD and CD restrict by employee number, and BETWEEN
            // makes the range inclusive at both ends.
            if (itemPayhis.Printby.Trim() == "E" || itemPayhis.Printby.Trim() == "DD" || itemPayhis.Printby.Trim() == "CD")
            {
                sSQL += @"and EMPLOYEE.EMP_NO between '" + sEmpNoFrom + @"' and  '" + sEmpNoTo + @"' ";
                SQLForCount += @"and EMPLOYEE.EMP_NO between '" + sEmpNoFrom + @"' and  '" + sEmpNoTo + @"' ";

                // Each optional query grows only while its feature is on, so an unused one stays
                // an empty string.
                SQL_NEXT += (itemPayhis.IncludeNextYearBONUSP == true) ? @"and EMPLOYEE.EMP_NO between '" + sEmpNoFrom + @"' and  '" + sEmpNoTo + @"' " : string.Empty;

                SQL_IRAS += (itemPayhis.Module == "IRAS") ? @"and EMPLOYEE.EMP_NO between '" + sEmpNoFrom + @"' and  '" + sEmpNoTo + @"' " : string.Empty;
            }
            // D uses the department list stored in session under PayHistory_Department. It is
            // inserted inside IN ( ) as it stands, so it must already be a quoted, comma-separated
            // list. A missing session entry makes the ToString call throw.
            if (itemPayhis.Printby.Trim() == "D")
            {
                string strVal = HttpContext.Current.Session["PayHistory_Department"].ToString();
                sSQL += @" and P_HTRX.DEPARTMENT IN (" + strVal + ") ";
                SQLForCount += @" and P_HTRX.DEPARTMENT IN (" + strVal + ") ";

                SQL_NEXT += (itemPayhis.IncludeNextYearBONUSP == true) ? @" and P_HTRX.DEPARTMENT IN (" + strVal + ") " : string.Empty;

                SQL_IRAS += (itemPayhis.Module == "IRAS") ? @" and P_HTRX.DEPARTMENT IN (" + strVal + ") " : string.Empty;
            }

            if (itemPayhis.Printby.Trim() == "C")
            {
                // C compares the trimmed from and to cost centres. When they are equal, a single
                // equality test is used. Otherwise the list stored in session under
                // PayHistory_CostCentre is inserted into IN ( ) as stored.
                if (itemPayhis.CostcentreFrom.Trim() == itemPayhis.CostcentreTo.Trim())
                {
                    sSQL += @" and P_HTRX.COSTCENTER='" + sCostcentreFrom + @"' ";
                    SQLForCount += @" and P_HTRX.COSTCENTER='" + sCostcentreFrom + @"' ";

                    SQL_NEXT += (itemPayhis.IncludeNextYearBONUSP == true) ? @" and P_HTRX.COSTCENTER='" + sCostcentreFrom + @"' " : string.Empty;

                    SQL_IRAS += (itemPayhis.Module == "IRAS") ? @" and P_HTRX.COSTCENTER='" + sCostcentreFrom + @"' " : string.Empty;
                }
                else
                {
                    string strVal = HttpContext.Current.Session["PayHistory_CostCentre"].ToString();
                    sSQL += @" and P_HTRX.COSTCENTER IN (" + strVal + ") ";
                    SQLForCount += @" and P_HTRX.COSTCENTER IN (" + strVal + ") ";

                    SQL_NEXT += (itemPayhis.IncludeNextYearBONUSP == true) ? @" and P_HTRX.COSTCENTER IN (" + strVal + ") " : string.Empty;

                    SQL_IRAS += (itemPayhis.Module == "IRAS") ? @" and P_HTRX.COSTCENTER IN (" + strVal + ") " : string.Empty;
                }
                // When exporting by cost centre, rows with an empty cost centre are dropped as
                // well.
                if (itemPayhis.ExportFlag == "1")
                {
                    sSQL += @" and P_HTRX.COSTCENTER<>'' ";
                    SQLForCount += @" and P_HTRX.COSTCENTER<>'' ";

                    SQL_NEXT += (itemPayhis.IncludeNextYearBONUSP == true) ? @" and P_HTRX.COSTCENTER<>'' " : string.Empty;

                    SQL_IRAS += (itemPayhis.Module == "IRAS") ? @" and P_HTRX.COSTCENTER<>'' " : string.Empty;
                }
            }
            // Y filters on the one requested company unless exporting. When exporting, the company
            // list comes from the token's ReportPaging table instead.
            if (itemPayhis.Printby.Trim() == "Y" && itemPayhis.ExportFlag != "1")
            {
                sSQL += @" and P_HTRX.COMPANY= '" + sCompany + @"' ";
                SQLForCount += @" and P_HTRX.COMPANY= '" + sCompany + @"' ";

                SQL_NEXT += (itemPayhis.IncludeNextYearBONUSP == true) ? @" and P_HTRX.COMPANY= '" + sCompany + @"' " : string.Empty;

                SQL_IRAS += (itemPayhis.Module == "IRAS") ? @" and P_HTRX.COMPANY= '" + sCompany + @"' " : string.Empty;
            }
            if (itemPayhis.Printby.Trim() == "Y" && itemPayhis.ExportFlag == "1")
            {
                DataTable dt = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
                string stCode = "";
                // When ReportPaging has no rows, this branch adds no company filter at all, so
                // every company in range is kept.
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each code is followed by ',' and the last three characters are then cut.
                        // Codes C1 and C2 give C1','C2',' and then C1','C2, which the surrounding
                        // quotes turn into IN ('C1','C2').
                        stCode += dt.Rows[i]["CmpCode"].ToString().Trim().Replace("'", "''") + "','";

                    }
                    stCode = stCode.Substring(0, stCode.Length - 3);
                    sSQL += @" and P_HTRX.COMPANY IN ('" + stCode + "') ";
                    SQLForCount += @" and P_HTRX.COMPANY IN ('" + stCode + "') ";

                    SQL_NEXT += (itemPayhis.IncludeNextYearBONUSP == true) ? @" and P_HTRX.COMPANY IN ('" + stCode + "') " : string.Empty;

                    SQL_IRAS += (itemPayhis.Module == "IRAS") ? @" and P_HTRX.COMPANY IN ('" + stCode + "') " : string.Empty;
                }
            }
            // IS_FILTER_COMPANY adds a company equality test to the main select only, not to the
            // count text or the union parts.
            if (adapters.LoadSetupParam("IS_FILTER_COMPANY", "ePayroll") == "1")
            {
                sSQL += " and P_HTRX.COMPANY='" + sCompany + "' ";
            }
            // SIsWageHIde and WQUERY come from the session token. With Y, the queries match only
            // rows whose employee number is empty.
            string SIsWageHIde = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            string WQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (SIsWageHIde == "Y")
            {
                sSQL += " and EMPLOYEE.EMP_NO='' ";
                SQLForCount += " and EMPLOYEE.EMP_NO='' ";

                SQL_NEXT += (itemPayhis.IncludeNextYearBONUSP == true) ? " and EMPLOYEE.EMP_NO='' " : string.Empty;

                SQL_IRAS += (itemPayhis.Module == "IRAS") ? " and EMPLOYEE.EMP_NO='' " : string.Empty;
            }
            if (SIsWageHIde == "Q")
            {
                // With Q, every employee picked by WQUERY is excluded. WQUERY follows EMP_NO<>''
                // directly, so it has to begin with its own connective, such as and.
                sSQL += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
                SQLForCount += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";

                SQL_NEXT += (itemPayhis.IncludeNextYearBONUSP == true) ? " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") " : string.Empty;

                SQL_IRAS += (itemPayhis.Module == "IRAS") ? " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") " : string.Empty;
            }

            EMSGlobal _global = new EMSGlobal();
            // The global clause and the token's XQuery and QueryParamEMP fragments are appended as
            // raw text, so each must start with its own connective. An empty XQuery or
            // QueryParamEMP is skipped.
            string _qry22 = _global.EmsGlobalQuery();
            sSQL += _qry22;
            SQLForCount += _qry22;

            SQL_NEXT += (itemPayhis.IncludeNextYearBONUSP == true) ? _qry22 : string.Empty;

            SQL_IRAS += (itemPayhis.Module == "IRAS") ? _qry22 : string.Empty;
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
            {
                sSQL += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                SQLForCount += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;

                SQL_NEXT += (itemPayhis.IncludeNextYearBONUSP == true) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery : string.Empty;

                SQL_IRAS += (itemPayhis.Module == "IRAS") ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery : string.Empty;
            }
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP != "")
            {
                sSQL += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP;
                SQLForCount += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP;

                SQL_NEXT += (itemPayhis.IncludeNextYearBONUSP == true) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP : string.Empty;

                SQL_IRAS += (itemPayhis.Module == "IRAS") ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP : string.Empty;
            }
            //****************************

            EmployeeCountByPeriod(DbConn, itemPayhis, null);
            // The period loaders run with the same DbConn and filter item. The leave and OT
            // loaders use the same ExcludeLeave and SHOWOT tests as FillSickLeaveCount,
            // FillAnnualLeaveCount and FillTotalOT further down.
            NEW_SALARYByPeriod(DbConn, itemPayhis, null);
            if (EPayrollSession.Country == "SINGAPORE") OWAWCPFEMPEEERByPeriod(DbConn, itemPayhis, null);
            if (EPayrollSession.Country == "SINGAPORE") MSOANDMSOADDByPeriod(DbConn, itemPayhis, null);
            if (!itemPayhis.ExcludeLeave) SickLeaveCountByPeriod(DbConn, itemPayhis);
            if (!itemPayhis.ExcludeLeave) AnnualLeaveCountByPeriodKhin(DbConn, itemPayhis);
            AverageGrossWageByPeriod(DbConn, itemPayhis);
            if (isShowOT) TotalOTByPeriod(DbConn, itemPayhis);

            //DOW 
            sSQL += (itemPayhis.IncludeNextYearBONUSP) ? "UNION ALL \r\n " + SQL_NEXT : string.Empty;
            //IRAS
            sSQL += (itemPayhis.Module == "IRAS") ? "UNION ALL \r\n " + SQL_IRAS : string.Empty;
            // The bonus selects are joined with UNION ALL, so duplicate rows are kept. This ORDER
            // BY then sorts the whole union by EMPCODE, and it has to come last because a union
            // takes only one ORDER BY, at its end.
            sSQL += " order by EMPCODE";


            // The result set is loaded into DbConn.dbDataSet under the given name, which the code
            // below reads back. A failure only records ErrMsg, and processing continues.
            bool result = MultiCurrencyHelper.OpenTable(DbConn, sSQL, bWithTrans, "TEMP");
            if (!result) ErrMsg = DbConn.ErrMsg;

            System.Data.DataTable dtTemp = new System.Data.DataTable("TEMP");
            // Sorting_PayHistory returns the rows ordered by PAYCODE_SORT. The query selects no
            // INTSORT column, so the INTSORT read in the fill loop comes from this returned table.
            // The loop looks up Tables["TEMP"], so the returned table must carry that name once it
            // replaces the original.
            dtTemp = ReportEngine.Sorting_PayHistory(DbConn.dbDataSet.Tables["TEMP"], "PAYCODE_SORT");
            DbConn.dbDataSet.Tables.Remove("TEMP");
            DbConn.dbDataSet.Tables.Add(dtTemp);


            // The parameter tables for the company's profile come next. The fill loop reads the
            // overtime (PPARA_OT), shift (PPARA_SF), rest day (PPARA_RD) and profile (PPARA_RS)
            // tables to choose each paycode's CPF and tax flags. Each call overwrites result, so
            // only the final TEMP1 query decides the return value.
            sSQL = @"select OT_DESC,IS_FUND,IS_TAX from PPARA_OT,Companies_Countries 
where CompanyCode = '" + sCompany + @"'  and PPARA_OT.PROFILECODE=Companies_Countries.PROFILECODE ";

            result = MultiCurrencyHelper.OpenTable(DbConn, sSQL, bWithTrans, "PPARA_OT");

            sSQL = @"select RD_DESC,RESTDAY_DESC,RESTDAY_FUND,RESTDAY_TAX,RESTDAY_TYPE,RD_STATUS from PPARA_RD,Companies_Countries 
where CompanyCode = '" + sCompany + @"'  and PPARA_RD.PROFILECODE=Companies_Countries.PROFILECODE ";

            result = MultiCurrencyHelper.OpenTable(DbConn, sSQL, bWithTrans, "PPARA_RD");

            // PPARA_LV is loaded only when IsPPARA_LV is set, and this method does not read it
            // afterwards.
            if (itemPayhis.IsPPARA_LV)
            {
                sSQL = @"select PROFILECODE,NPLCODE,IS_FUND from PPARA_LV,Companies_Countries 
where CompanyCode = '" + sCompany + @"'  and PPARA_LV.PROFILECODE=Companies_Countries.PROFILECODE ";

                result = MultiCurrencyHelper.OpenTable(DbConn, sSQL, bWithTrans, "PPARA_LV");
            }


            sSQL = @"select SHIFT_DESC,IS_FUND,IS_TAX from PPARA_SF,Companies_Countries  
where CompanyCode = '" + sCompany + @"'  and PPARA_SF.PROFILECODE=Companies_Countries.PROFILECODE ";

            result = MultiCurrencyHelper.OpenTable(DbConn, sSQL, bWithTrans, "PPARA_SF");

            sSQL = @"select SHIFT_DESC,IS_FUND,IS_TAX from PPARA_SF,Companies_Countries  
where CompanyCode = '" + sCompany + @"'  and PPARA_SF.PROFILECODE=Companies_Countries.PROFILECODE ";

            result = MultiCurrencyHelper.OpenTable(DbConn, sSQL, bWithTrans, "PPARA_SF");

            // PPARA_RS comes from PAYPARA1 through a scalar subquery on the company's profile
            // code. Only its first row is used, for the profile-level rest day flags and MVC.
            sSQL = @"SELECT RESTDAY_FUND,RESTDAY_TAX,MVC FROM PAYPARA1
WHERE PROFILECODE=(select PROFILECODE from Companies_Countries where CompanyCode='" + sCompany + @"')";

            result = MultiCurrencyHelper.OpenTable(DbConn, sSQL, bWithTrans, "PPARA_RS");
            // MVC is read from the first PPARA_RS row, or is null when the profile has no row. A
            // null, empty or "0" value makes the fill loop skip BASICNVC and NVC rows.
            string mvc = (DbConn.dbDataSet.Tables["PPARA_RS"].Rows.Count > 0) ? DbConn.dbDataSet.Tables["PPARA_RS"].Rows[0]["MVC"].ToString().Trim() : null;

            #region FILL PAYHIS RECORDS
            // cname supplies the descriptions appended to the department, cost centre and company
            // codes at the end.
            CompanynameAdapter cname = new CompanynameAdapter();
            // deside key
            if (itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD")
            {
                // Both tables are keyed by the report grouping column plus PAYCODE_SORT, so each
                // group has one row per sort value. Adding a duplicate key pair raises a
                // ConstraintException. Printby values other than E, DD, CD, D, C and Y leave the
                // tables without a key.
                cols = new DataColumn[2];
                cols[0] = tbHis.Columns["EMP_NO"];
                cols[1] = tbHis.Columns["PAYCODE_SORT"];
                tbHis.PrimaryKey = cols;
                cols = new DataColumn[2];
                cols[0] = tbHisAccum.Columns["EMP_NO"];
                cols[1] = tbHisAccum.Columns["PAYCODE_SORT"];
                tbHisAccum.PrimaryKey = cols;
            }
            if (itemPayhis.Printby == "D")
            {
                cols = new DataColumn[2];
                cols[0] = tbHis.Columns["DEPARTMENT"];
                cols[1] = tbHis.Columns["PAYCODE_SORT"];
                tbHis.PrimaryKey = cols;
                cols = new DataColumn[2];
                cols[0] = tbHisAccum.Columns["DEPARTMENT"];
                cols[1] = tbHisAccum.Columns["PAYCODE_SORT"];
                tbHisAccum.PrimaryKey = cols;

            }

            if (itemPayhis.Printby == "C")
            {
                cols = new DataColumn[2];
                cols[0] = tbHis.Columns["COSTCENTER"];
                cols[1] = tbHis.Columns["PAYCODE_SORT"];
                tbHis.PrimaryKey = cols;
                cols = new DataColumn[2];
                cols[0] = tbHisAccum.Columns["COSTCENTER"];
                cols[1] = tbHisAccum.Columns["PAYCODE_SORT"];
                tbHisAccum.PrimaryKey = cols;

            }

            if (itemPayhis.Printby == "Y")
            {
                cols = new DataColumn[2];
                cols[0] = tbHis.Columns["COMPANY"];
                cols[1] = tbHis.Columns["PAYCODE_SORT"];
                tbHis.PrimaryKey = cols;
                cols = new DataColumn[2];
                cols[0] = tbHisAccum.Columns["COMPANY"];
                cols[1] = tbHisAccum.Columns["PAYCODE_SORT"];
                tbHisAccum.PrimaryKey = cols;

            }

            if (DbConn.dbDataSet.Tables["TEMP"].Rows.Count > 0)
            {
                // Each TEMP row is one transaction. Its fields are read once, and one
                // PayhisProfileItem is reused and overwritten for every UpdateRecord call made for
                // the row. The order of the branches below therefore decides what each call
                // receives.
                for (int i = 0; i < DbConn.dbDataSet.Tables["TEMP"].Rows.Count; i++)
                {
                    DataRow rs = DbConn.dbDataSet.Tables["TEMP"].Rows[i];
                    // PAYCODE_SORT is taken before any relabelling, so it keeps the value from the
                    // query and serves as the key part for the row.
                    string sPaycode_Sort = rs["PAYCODE_SORT"].ToString().Trim();

                    // FREQUENCY cannot be null here because the query replaces nulls with 0.
                    double dbFreq = double.Parse(rs["FREQUENCY"].ToString());


                    string sIntSort = rs["INTSORT"].ToString().Trim();
                    string sPeriod = rs["PERIOD"].ToString().Trim();
                    // PERIOD is yyyyMM text, so characters 4 and 5 give the month: 202403 gives 3.
                    // This month number is passed to every UpdateRecord call made for the row.
                    int iPeriodMonth = int.Parse(sPeriod.Substring(4, 2));

                    string sTransType = rs["TRANSTYPE"].ToString().Trim();
                    string sEmpno = rs["EMPCODE"].ToString().Trim();
                    string sPaycode = rs["PAYCODE"].ToString().Trim();
                    string sISFUND = rs["IS_FUND"].ToString().Trim();
                    string sISTAX = rs["IS_TAX"].ToString().Trim();

                    // A blank amount counts as 0. Any other text must parse as a number, or
                    // double.Parse throws.
                    double dbAMT_EE = rs["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(rs["AMT_EE"].ToString().Trim());
                    double dbAMT_ER = rs["AMT_ER"].ToString().Trim() == "" ? 0 : double.Parse(rs["AMT_ER"].ToString().Trim());

                    string dep = rs["DEPARTMENT"].ToString().Trim();
                    string costcentre = rs["COSTCENTER"].ToString().Trim();
                    string company = rs["COMPANY"].ToString().Trim();

                    // Rows with these paycodes are skipped entirely: rates, totals, payment-method
                    // amounts and year-to-date leave. BASICNVC and NVC are skipped only when MVC
                    // is missing, empty or "0". Otherwise they reach the MVC$ and BASICNVC$
                    // branches at the end of the loop.
                    if (!(sPaycode == "HOURLY_RATE" || sPaycode == "NPL_AMT"
                        || sPaycode == "SHIFTAMT" || sPaycode == "ABSENT_AMT"
                        || sPaycode == "TOTAL_ALLOWANCE" || sPaycode == "TOTAL_DEDUCTION" || sPaycode == "LATENESS_AMT"
                        || sPaycode == "ANLV_YTD" || sPaycode == "SICKLV_YTD"
                        || sPaycode == "TOTAL_NPL" || sPaycode == "DAILY_RATE"
                        || sPaycode == "OTAMT" || sPaycode == "BANKAMT" || sPaycode == "CASHAMT"
                        || sPaycode == "CHEQAMT" || sPaycode == "TOTAL_BONUS"
                        || sPaycode == "HOURLY_RATE" || sPaycode == "DAILY_RATE"
                        || sPaycode == "TOTAL_ALLOWANCE" || sPaycode == "TOTAL_DEDUCTION"
                        || ((sPaycode == "BASICNVC" || sPaycode == "NVC") && (string.IsNullOrEmpty(mvc) || mvc == "0"))
                        || sPaycode == "TAX_WAGE_NORMAL" || sPaycode == "TOTAL_SOCSO_WAGE"
                        || sPaycode == "TOTAL_TAX_WAGE"
                        ))
                    {
                        // For non-ALLOW rows, or rows with a blank description, underscores become
                        // spaces and the text is upper-cased. GROSS_WAGE becomes GROSS WAGE, the
                        // form every later comparison uses. ALLOW rows with a description use that
                        // description instead. The parameter lookups below still use the raw
                        // paycode.
                        sPaycode = (rs["DESC"].ToString().Trim() == "" || sTransType != "ALLOW") ? sPaycode.Trim().Replace('_', ' ').ToUpper() : rs["DESC"].ToString().Trim();
                        PayhisProfileItem item = new PayhisProfileItem();
                        item.EmpNo = sEmpno;

                        // CPF and tax flags are chosen in this priority order: an overtime
                        // parameter row, a shift parameter row, a Singapore rest day type, the
                        // day-type paycodes from PPARA_RS, and finally the ALLOWNCE flags from the
                        // query. Only the first match applies.
                        DataRow[] rows = DbConn.dbDataSet.Tables["PPARA_OT"].Select("OT_DESC ='" + rs["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");
                        DataRow[] rowsShift = DbConn.dbDataSet.Tables["PPARA_SF"].Select("SHIFT_DESC ='" + rs["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");

                        if (rows.Length != 0)
                        {
                            item.CPF = (rows != null && rows.Length != 0) ? rows[0]["IS_FUND"].ToString() : "";
                            item.Tax = (rows != null && rows.Length != 0) ? rows[0]["IS_TAX"].ToString() : "";
                        }
                        else if (rowsShift.Length != 0)
                        {
                            item.CPF = (rowsShift != null && rowsShift.Length != 0) ? rowsShift[0]["IS_FUND"].ToString() : "";
                            item.Tax = (rowsShift != null && rowsShift.Length != 0) ? rowsShift[0]["IS_TAX"].ToString() : "";
                        }
                        else if (EPayrollSession.Country == "SINGAPORE" && sTransType == "RESTDAY")
                        {
                            // Singapore rest days take their flags from the PPARA_RD row whose
                            // RESTDAY_TYPE equals the raw paycode. With no match, CPF and Tax stay
                            // unset on the new item.
                            DataRow[] rowRS = DbConn.dbDataSet.Tables["PPARA_RD"].Select("RESTDAY_TYPE='" + rs["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");
                            if (rowRS.Length > 0)
                            {
                                item.CPF = (rowRS != null && rowRS.Length != 0) ? rowRS[0]["RESTDAY_FUND"].ToString() : "";
                                item.Tax = (rowRS != null && rowRS.Length != 0) ? rowRS[0]["RESTDAY_TAX"].ToString() : "";
                                // The Paycode set here is set again below by the same RD_DESC
                                // lookup.
                                item.Paycode = (rowRS != null && rowRS.Length != 0) ? rowRS[0]["RD_DESC"].ToString() : sPaycode;
                            }
                        }
                        else if (sPaycode.Trim() == "0.5D DAY" || sPaycode.Trim() == "1.0D DAY" || sPaycode == "2.0D DAY" || sPaycode.Trim() == "0.5LDAY#" || sPaycode.Trim() == "1.0LDAY#" || sPaycode == "2.0LDAY#" || sPaycode.Trim() == "1.5D DAY" || sPaycode == "1.5LDAY#")
                        {
                            // Day-type paycodes such as 0.5D DAY take the profile-level rest day
                            // flags from PPARA_RS, or empty strings when the profile has no row.
                            item.CPF = DbConn.dbDataSet.Tables["PPARA_RS"].Rows.Count > 0 ? DbConn.dbDataSet.Tables["PPARA_RS"].Rows[0]["RESTDAY_FUND"].ToString() : "";
                            item.Tax = DbConn.dbDataSet.Tables["PPARA_RS"].Rows.Count > 0 ? DbConn.dbDataSet.Tables["PPARA_RS"].Rows[0]["RESTDAY_TAX"].ToString() : "";
                        }
                        else
                        {
                            // The fallback flags come from ALLOWNCE for the period's year. A
                            // paycode with no allowance row in that year gets empty strings
                            // through the left join.
                            item.CPF = sISFUND;
                            item.Tax = sISTAX;
                        }
                        item.CPF2 = "O";
                        item.DepFrom = dep;
                        item.CostcentreFrom = costcentre;
                        item.Company = company;

                        // For Singapore rest days, both the display name and the key part become
                        // RD_DESC, so all rows of one rest day type group under one sort value.
                        // Without a matching PPARA_RD row, Paycode and PAYCODE_SORT stay unset on
                        // this new item.
                        if (EPayrollSession.Country == "SINGAPORE" && sTransType == "RESTDAY")
                        {
                            DataRow[] rowRS = DbConn.dbDataSet.Tables["PPARA_RD"].Select("RESTDAY_TYPE='" + rs["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");
                            if (rowRS.Length > 0)
                            {
                                item.Paycode = (rowRS != null && rowRS.Length != 0) ? rowRS[0]["RD_DESC"].ToString() : sPaycode;
                                item.PAYCODE_SORT = (rowRS != null && rowRS.Length != 0) ? rowRS[0]["RD_DESC"].ToString() : sPaycode_Sort;
                            }
                        }
                        else
                        {
                            // All other rows keep the transformed name for display and the query's
                            // sort value as the key part.
                            item.Paycode = sPaycode;
                            item.PAYCODE_SORT = sPaycode_Sort;
                        }
                        item.Transtype = sTransType;
                        item.INTSORT = sIntSort;
                        // ABSENT rows always get Tax2 "1". Other rows take the overtime tax flag
                        // from the IS_TAX2 subquery, which is empty when the paycode has no
                        // overtime parameter row.
                        item.Tax2 = sTransType == "ABSENT" ? "1" : rs["IS_TAX2"].ToString().Trim();
                        item.Printby = itemPayhis.Printby;

                        #region DOW TEMP
                        // Union bonus rows are recognised by a BONUSP name together with a
                        // CURRYEAR or NEXTYEAR sort suffix. Contains is used because an ALLOW
                        // row's name is its description, such as BONUSP 2024. Plain BONUSP rows
                        // from the main query have no suffix and are handled like any other
                        // paycode.
                        bool isBONUSPPaycode = sPaycode.ToUpper().Contains("BONUSP")
                            && (sPaycode_Sort.Contains("CURRYEAR") || sPaycode_Sort.Contains("NEXTYEAR"));
                        #endregion

                        // Ordinary pay lines go into tbHis only when the employee amount is
                        // non-zero and the row is not a union bonus line, a total, FWL, ANLV BAL,
                        // overtime or NPL. The branches further down write those cases to
                        // tbHisAccum.
                        if (!isBONUSPPaycode
                            && sPaycode != "FWL" && sPaycode != "ANLV BAL" && sPaycode != "TOTAL CPF" && sPaycode != "TOTAL EPF" && sPaycode != "TOTAL SOCSO" && sPaycode != "TOTAL EIS" && sTransType != "OVERTIME"
                            && (sTransType.Length <= 3 || sTransType.Substring(0, 3) != "NPL")
                            && dbAMT_EE != 0
                            )
                        {

                            // Known paycodes get report labels and fixed ranks, and everything
                            // else ranks as a claim or allowance.
                            if (sPaycode == "BASIC")
                            {
                                // BASIC is shown as BASIC SALARY, with Tax2 forced to "1" whatever
                                // the query's flag.
                                item.Paycode = "BASIC SALARY";
                                item.Sort = Sort_Basic;
                                item.Tax2 = "1";
                            }
                            else if (sPaycode == "GROSS WAGE")
                            {
                                item.Paycode = "GROSS WAGES";
                                item.Sort = Sort_GrossWage;
                            }
                            else if (sPaycode == "CPF WAGE" || sPaycode == "EPF WAGE")
                            {
                                // CPF WAGE and EPF WAGE share one rank. In Indonesia both are
                                // labelled TAXABLE INCOME. Elsewhere, CPF WAGE becomes CPF WAGES
                                // and EPF WAGE keeps its name.
                                item.Paycode = EPayrollSession.Country == "INDONESIA" ? "TAXABLE INCOME" :
                                    sPaycode == "CPF WAGE" ? "CPF WAGES" : sPaycode;
                                item.Sort = Sort_CpfWage;
                            }
                            else if (sPaycode == "NETT WAGE")
                            {
                                item.Paycode = "NETT WAGES";
                                item.Sort = Sort_NettWage;
                            }
                            else if (sPaycode == "CPFEMP")
                            {
                                // CPFEMP's employee line is labelled JHT in Indonesia. Its
                                // employer share is written to tbHisAccum further down from AMT_ER
                                // of the same row.
                                item.Paycode = EPayrollSession.Country == "INDONESIA" ? "EMPLOYEE JHT" : "EMPLOYEE CPF";
                                item.Sort = Sort_CpfEmp;
                            }
                            else if (sPaycode == "EPF EMP")
                            {
                                item.Paycode = "EMPLOYEE EPF";
                                item.Sort = Sort_CpfEmp;
                            }
                            else if (sPaycode == "SOCSO EMP")
                            {
                                item.Paycode = "EMPLOYEE SOCSO";
                                item.Sort = Sort_SocsoEmp;
                            }
                            else if (sPaycode == "EPFVOL EMP")
                            {
                                item.Paycode = "EMPLOYEE EPF VOL";
                                item.Sort = Sort_VolCPF_EMP;
                            }
                            else
                            {
                                // NIGHT SHIFT gets Tax2 "1" whatever IS_TAX2 held.
                                if (sPaycode == "NIGHT SHIFT") item.Tax2 = "1";
                                item.Sort = Sort_ClaimOrAllow;
                            }
                            // Amount and TotalAmount both start as the employee amount. The count
                            // branches below replace only Amount.
                            item.Amount = dbAMT_EE;
                            item.TotalAmount = dbAMT_EE;

                            // BASICNVC, VOLCPF, JKN and JMP are kept out of this general write.
                            // VOLCPF and BASICNVC get accumulated lines further down, and in
                            // Indonesia JKN and JMP are written next under employee labels.
                            if (sPaycode != "BASICNVC" && sPaycode != "VOLCPF" && sPaycode != "JKN" && sPaycode != "JMP")
                                UpdateRecord(item, tbHis, iPeriodMonth);


                            // In Indonesia, JKN and JMP go to tbHis with the employee-share rank
                            // and their own employee labels.
                            if (EPayrollSession.Country == "INDONESIA")
                            {
                                if (sPaycode == "JKN")
                                {
                                    item.Paycode = "EMPLOYEE JKN";
                                    item.Sort = Sort_CpfEmp;
                                    UpdateRecord(item, tbHis, iPeriodMonth);
                                }
                                if (sPaycode == "JMP")
                                {
                                    item.Paycode = "EMPLOYEE JP";
                                    item.Sort = Sort_CpfEmp;
                                    UpdateRecord(item, tbHis, iPeriodMonth);
                                }
                            }

                            // ABSENT, SHIFT and RESTDAY rows also get a count line in tbHisAccum:
                            // Amount is overwritten with FREQUENCY, while TotalAmount keeps the
                            // money amount. An absent row of 200 with frequency 2 passes 200 to
                            // tbHis, then 2 to tbHisAccum.
                            if (sTransType == "ABSENT")
                            {

                                item.Amount = dbFreq;
                                item.Sort = Sort_Absent;
                                UpdateRecord(item, tbHisAccum, iPeriodMonth);

                            }
                            if (sTransType == "SHIFT")
                            {

                                item.Amount = dbFreq;
                                item.Sort = Sort_Shift;
                                if (item.Paycode == "NIGHT SHIFT" && item.Transtype == "SHIFT") item.Tax2 = "1";
                                UpdateRecord(item, tbHisAccum, iPeriodMonth);

                            }
                            // Rest days keep the name and key chosen earlier, so in Singapore the
                            // count line uses RD_DESC as well.
                            if (sTransType == "RESTDAY")
                            {

                                item.Amount = dbFreq;
                                item.Sort = Sort_RestDay;

                                UpdateRecord(item, tbHisAccum, iPeriodMonth);
                            }
                        }


                        bool isLoop = false;

                        // Overtime skips the block above and is written to both tables. The money
                        // amount goes under rank 27 to tbHis, then the frequency goes to
                        // tbHisAccum. An overtime row of 150 over 10 hours passes 150 and then 10,
                        // with TotalAmount staying 150.
                        if (sTransType == "OVERTIME" && dbAMT_EE != 0)
                        {
                            item.Paycode = sPaycode;
                            item.Sort = Sort_Overtime;
                            item.Amount = dbAMT_EE;
                            item.TotalAmount = dbAMT_EE;
                            UpdateRecord(item, tbHis, iPeriodMonth);
                            item.Amount = dbFreq;
                            UpdateRecord(item, tbHisAccum, iPeriodMonth);
                            isLoop = true;
                        }

                        // NPL is detected by the first three characters of the transaction type
                        // and is handled like overtime, with Tax2 forced to "1".
                        if (sTransType.Length >= 3 && sTransType.Substring(0, 3) == "NPL" && dbAMT_EE != 0)
                        {
                            item.Paycode = sPaycode;
                            item.Sort = Sort_NPL;
                            item.Amount = dbAMT_EE;
                            item.TotalAmount = dbAMT_EE;
                            item.Tax2 = "1";
                            UpdateRecord(item, tbHis, iPeriodMonth);

                            item.Amount = dbFreq;
                            UpdateRecord(item, tbHisAccum, iPeriodMonth);
                            isLoop = true;
                        }

                        // VOLCPF produces two accumulated lines from one row: the employee share,
                        // then the employer share.
                        if (sPaycode == "VOLCPF")
                        {
                            item.Paycode = "EMPLOYEE VOL CPF";
                            item.Sort = Sort_VolCPF;
                            item.Amount = dbAMT_EE;
                            item.TotalAmount = dbAMT_EE;
                            UpdateRecord(item, tbHisAccum, iPeriodMonth);
                            isLoop = true;


                        }

                        if (sPaycode == "VOLCPF")
                        {
                            // Setting PAYCODE_SORT to VOLCPF_ER gives the employer line a key
                            // different from the employee line's.
                            item.PAYCODE_SORT = "VOLCPF_ER";
                            item.Paycode = "EMPLOYER VOL CPF";
                            item.Sort = Sort_CPF_VolCPF_ER;
                            item.Amount = dbAMT_ER;
                            item.TotalAmount = dbAMT_ER;
                            UpdateRecord(item, tbHisAccum, iPeriodMonth);
                            isLoop = true;


                        }

                        // The CPF, EPF, EIS and SOCSO totals share rank 16 and are skipped in
                        // Indonesia.
                        if ((sPaycode == "TOTAL CPF" || sPaycode == "TOTAL EPF") && EPayrollSession.Country != "INDONESIA" && dbAMT_EE != 0)
                        {
                            item.Paycode = sPaycode;
                            item.Sort = Sort_TotalCpf;
                            item.Amount = dbAMT_EE;
                            item.TotalAmount = dbAMT_EE;
                            UpdateRecord(item, tbHisAccum, iPeriodMonth);
                            isLoop = true;
                        }

                        if (sPaycode == "TOTAL EIS" && EPayrollSession.Country != "INDONESIA" && dbAMT_EE != 0)
                        {
                            item.Paycode = sPaycode;
                            item.Sort = Sort_TotalCpf;
                            item.Amount = dbAMT_EE;
                            item.TotalAmount = dbAMT_EE;
                            UpdateRecord(item, tbHisAccum, iPeriodMonth);
                            isLoop = true;
                        }

                        if (sPaycode == "TOTAL SOCSO" && EPayrollSession.Country != "INDONESIA" && dbAMT_EE != 0)
                        {
                            item.Paycode = sPaycode;
                            item.Sort = Sort_TotalCpf;
                            item.Amount = dbAMT_EE;
                            item.TotalAmount = dbAMT_EE;
                            UpdateRecord(item, tbHisAccum, iPeriodMonth);
                            isLoop = true;
                        }
                        // FWL keeps its rank in every country, and only the label changes for
                        // Indonesia.
                        if (sPaycode == "FWL" && dbAMT_EE != 0)
                        {
                            item.Paycode = EPayrollSession.Country == "INDONESIA" ? "FUNCTION" : "FWL";
                            item.Amount = dbAMT_EE;
                            item.TotalAmount = dbAMT_EE;
                            item.Sort = Sort_Fwl;
                            UpdateRecord(item, tbHisAccum, iPeriodMonth);
                            isLoop = true;
                        }

                        // ANLV BAL rows are written under a label that depends on
                        // Customize_Company, with the balance rank.
                        if (sPaycode == "ANLV BAL" && dbAMT_EE != 0)
                        {
                            if (EPayrollSession.Customize_Company == "STE") item.Paycode = "TAL Medisave";
                            else item.Paycode = "MSO";
                            item.Amount = dbAMT_EE;
                            item.TotalAmount = dbAMT_EE;
                            item.Sort = Sort_AnlvBalance;
                            UpdateRecord(item, tbHisAccum, iPeriodMonth);
                            isLoop = true;
                        }

                        // SDF and HRD are employer amounts, so both the test and the values use
                        // AMT_ER.
                        if ((sPaycode == "SDF" || sPaycode == "HRD") && dbAMT_ER != 0)
                        {

                            item.Paycode = EPayrollSession.Country == "INDONESIA" ? "JAMINAN KESEHATAN JST" : sPaycode;
                            item.Amount = dbAMT_ER;
                            item.TotalAmount = dbAMT_ER;
                            item.Sort = Sort_Sdf;
                            UpdateRecord(item, tbHisAccum, iPeriodMonth);
                            isLoop = true;


                        }

                        // Employer shares are separate accumulated lines taken from AMT_ER of the
                        // row that produced the employee line, and a zero employer amount adds
                        // nothing. item.Paycode may already hold the employee label at this point,
                        // which is why each branch sets it again.
                        if (sPaycode == "CPFEMP")
                        {
                            if (dbAMT_ER != 0)
                            {
                                item.Paycode = EPayrollSession.Country == "INDONESIA" ? "EMPLOYER JHT" : "EMPLOYER CPF";
                                item.Amount = dbAMT_ER;
                                item.Sort = Sort_CpfEmployer;
                                item.TotalAmount = dbAMT_ER;
                                UpdateRecord(item, tbHisAccum, iPeriodMonth);
                                isLoop = true;
                            }
                        }

                        // The JKN and JMP employer shares apply only in Indonesia and mirror their
                        // employee lines written to tbHis above.
                        if (EPayrollSession.Country == "INDONESIA")
                        {
                            if (sPaycode == "JKN")
                            {
                                if (dbAMT_ER != 0)
                                {
                                    item.Paycode = "EMPLOYER JKN";
                                    item.Amount = dbAMT_ER;
                                    item.Sort = Sort_CpfEmployer;
                                    item.TotalAmount = dbAMT_ER;
                                    UpdateRecord(item, tbHisAccum, iPeriodMonth);
                                    isLoop = true;
                                }
                            }
                            if (sPaycode == "JMP")
                            {
                                if (dbAMT_ER != 0)
                                {
                                    item.Paycode = "EMPLOYER JP";
                                    item.Amount = dbAMT_ER;
                                    item.Sort = Sort_CpfEmployer;
                                    item.TotalAmount = dbAMT_ER;
                                    UpdateRecord(item, tbHisAccum, iPeriodMonth);
                                    isLoop = true;
                                }
                            }
                        }

                        if (sPaycode == "EPF EMP")
                        {
                            if (dbAMT_ER != 0)
                            {
                                item.Paycode = "EMPLOYER EPF";
                                item.Amount = dbAMT_ER;
                                item.Sort = Sort_CpfEmployer;
                                item.TotalAmount = dbAMT_ER;
                                UpdateRecord(item, tbHisAccum, iPeriodMonth);
                                isLoop = true;
                            }
                        }

                        // SOCSO's employer share has its own rank, apart from the shared CPF and
                        // EPF employer rank.
                        if (sPaycode == "SOCSO EMP")
                        {
                            if (dbAMT_ER != 0)
                            {
                                item.Paycode = "EMPLOYER SOCSO";
                                item.Amount = dbAMT_ER;
                                item.Sort = Sort_SocsoEmployer;
                                item.TotalAmount = dbAMT_ER;
                                UpdateRecord(item, tbHisAccum, iPeriodMonth);
                                isLoop = true;
                            }
                        }

                        // The EPF voluntary employer share takes the same rank as the VOLCPF
                        // employer line.
                        if (sPaycode == "EPFVOL EMP")
                        {
                            if (dbAMT_ER != 0)
                            {
                                item.Paycode = "EMPLOYER EPF VOL";
                                item.Amount = dbAMT_ER;
                                item.Sort = Sort_CPF_VolCPF_ER;
                                item.TotalAmount = dbAMT_ER;
                                UpdateRecord(item, tbHisAccum, iPeriodMonth);
                                isLoop = true;
                            }
                        }

                        // GROSS WAGE is also written to tbHisAccum, but rows with Paycode GROSS
                        // WAGE are removed from that table before it is returned.
                        if (sPaycode == "GROSS WAGE" && dbAMT_EE != 0)
                        {
                            item.Paycode = "GROSS WAGE";
                            item.Sort = Sort_GrossWage;
                            item.Amount = dbAMT_EE;
                            item.TotalAmount = dbAMT_EE;
                            UpdateRecord(item, tbHisAccum, iPeriodMonth);
                        }
                        // With MVC set, NVC and BASICNVC get their own accumulated lines, labelled
                        // with a trailing $.
                        if (sPaycode == "NVC" && dbAMT_EE != 0)
                        {
                            item.Paycode = "MVC$";
                            item.Sort = Sort_CpfOrMvc;
                            item.Amount = dbAMT_EE;
                            item.TotalAmount = dbAMT_EE;
                            UpdateRecord(item, tbHisAccum, iPeriodMonth);
                        }
                        if (sPaycode == "BASICNVC" && dbAMT_EE != 0)
                        {
                            item.Paycode = "BASICNVC$";
                            item.Sort = Sort_BasicNvc;
                            item.Amount = dbAMT_EE;
                            item.TotalAmount = dbAMT_EE;
                            UpdateRecord(item, tbHisAccum, iPeriodMonth);
                        }
                        #region DOW
                        // Union bonus lines go only to tbHisAccum. CURRYEAR rows take rank 33 and
                        // NEXTYEAR rows rank 32. item.PAYCODE_SORT still holds the suffixed value
                        // here, because only Singapore rest days replace it.
                        if (sPaycode.ToUpper().Contains("BONUSP") && (sPaycode_Sort.Contains("CURRYEAR") || sPaycode_Sort.Contains("NEXTYEAR")) && dbAMT_EE != 0)
                        {
                            item.Sort = item.PAYCODE_SORT.Contains("CURRYEAR") ? Sort_BonusNextCurear : Sort_BonusNextYear;
                            item.Amount = dbAMT_EE;
                            item.TotalAmount = dbAMT_EE;
                            UpdateRecord(item, tbHisAccum, iPeriodMonth);
                        }
                        #endregion
                    }
                }
            }
            #endregion

            // The second query reads YTDEMPL for the CPF ordinary wage, additional wage and actual
            // additional wage paid, plus a TotalAllowance subquery on the period's TOTAL_ALLOWANCE
            // transaction. DISTINCT removes the repeats produced by joining one row per P_HTRX
            // transaction. IS_FUND and IS_TAX are selected as empty strings, so the wage lines
            // built from this query carry blank flags.
            sSQL = @"SELECT DISTINCT a.EMP_CODE,P_HTRX.PERIOD,ISNULL(" + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + " ,0) CPFOWWAGE, \r\n" +
"ISNULL((select ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @" ,0) from P_HTRX P where P.EMPCODE=P_HTRX.EMPCODE 
AND P.PERIOD=P_HTRX.PERIOD and P.CYCLE=P_HTRX.CYCLE and P.PAYCODE='TOTAL_ALLOWANCE' and P.TRIAL_RUN=P_HTRX.TRIAL_RUN),0) TotalAllowance,
ISNULL(" + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + ",0) CPFAWWAGE, ISNULL(" + Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + @" ,0) ACTUAL_AW_PAID, '' IS_FUND, '' IS_TAX,a.CYCLE,DEPARTMENT,COSTCENTER,COMPANY from EMPLOYEE,YTDEMPL a,P_HTRX left outer join EMP_ALW c ON P_HTRX.PAYCODE=c.ALLOW_CODE and P_HTRX.EMPCODE=c.EMP_NO where a.CYCLE=P_HTRX.CYCLE and a.PERIOD = P_HTRX.PERIOD and a.EMP_CODE=P_HTRX.EMPCODE and EMPLOYEE.EMP_NO=P_HTRX.EMPCODE " +
(itemPayhis.ExcludeIR21 == "1" ? "\r\nAND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')\r\n" : "") +
"and P_HTRX.PERIOD between '" + sPeriodFrom + @"' and '" + sPeriodTo + @"' ";
            // The trial-run and paycode exclusions match the count text, and cycles are then
            // restricted with the escaped list.
            sSQL += @" AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + @"'ANLV_CUR', 'SICKLV_CUR', 'RESTAMT','TOTAL_GROSS_WAGE') 
";
            sSQL += @"AND P_HTRX.CYCLE IN ('" + sCycle + @"')
";
            // The Printby, company and wage-hiding rules repeat those of the main query, and
            // ReportEngine.UQuery supplies the global clause here.
            if (itemPayhis.Printby.Trim() == "E" || itemPayhis.Printby.Trim() == "DD" || itemPayhis.Printby.Trim() == "CD")
            {
                sSQL += @"and P_HTRX.EMPCODE between '" + sEmpNoFrom + @"' and '" + sEmpNoTo + @"' ";
            }
            if (itemPayhis.Printby.Trim() == "D")
            {
                // For D, a single department is compared directly when DepFrom equals DepTo.
                // Otherwise the session list is used as stored.
                if (itemPayhis.DepFrom.Trim() == itemPayhis.DepTo.Trim())
                {
                    sSQL += @" and P_HTRX.DEPARTMENT='" + sDepFrom + @"' ";
                }
                else
                {
                    string strVal = HttpContext.Current.Session["PayHistory_Department"].ToString();
                    sSQL += @" and P_HTRX.DEPARTMENT IN (" + strVal + ") ";
                }
            }

            if (itemPayhis.Printby.Trim() == "C")
            {
                if (itemPayhis.CostcentreFrom.Trim() == itemPayhis.CostcentreTo.Trim())
                {
                    sSQL += @" and P_HTRX.COSTCENTER='" + sCostcentreFrom + @"' ";
                }
                else
                {
                    string strVal = HttpContext.Current.Session["PayHistory_CostCentre"].ToString();
                    sSQL += @" and P_HTRX.COSTCENTER IN (" + strVal + ") ";
                }
            }
            if (itemPayhis.Printby == "Y" && itemPayhis.ExportFlag != "1")
            {
                sSQL += @" and P_HTRX.COMPANY= '" + sCompany + @"' ";
            }
            if (itemPayhis.Printby.Trim() == "Y" && itemPayhis.ExportFlag == "1")
            {
                DataTable dt = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
                string stCode = "";
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        stCode += dt.Rows[i]["CmpCode"].ToString().Trim().Replace("'", "''") + "','";

                    }
                    // The company list is built the same way as for the main query: the trailing
                    // ',' is cut so the surrounding quotes close the list.
                    stCode = stCode.Substring(0, stCode.Length - 3);
                    sSQL += @" and P_HTRX.COMPANY IN ('" + stCode + "') ";
                }
            }
            if (adapters.LoadSetupParam("IS_FILTER_COMPANY", "ePayroll") == "1")
            {
                sSQL += " and P_HTRX.COMPANY='" + sCompany + "' ";
            }
            if (SIsWageHIde == "Y")
            {
                sSQL += " and EMPLOYEE.EMP_NO='' ";
            }
            if (SIsWageHIde == "Q")
            {
                sSQL += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
            }
            sSQL += ReportEngine.UQuery();
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "") sSQL += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP != "") sSQL += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP;
            // This result is what the method returns.
            result = MultiCurrencyHelper.OpenTable(DbConn, sSQL, bWithTrans, "TEMP1");

            // rows1 is filled only in E, DD and CD modes. In other modes it stays null, and each
            // write test checks the mode before rows1.Length is read.
            DataRow[] rows1 = null;

            #region FILL ORDINARY WAGES, ADDITIONAL WAGES RECORDS
            // Each TEMP1 row adds up to four wage lines to tbHisAccum, reusing one item. Outside
            // Indonesia and Malaysia, the CPF ordinary and additional lines come first.
            for (int i = 0; i < DbConn.dbDataSet.Tables["TEMP1"].Rows.Count; i++)
            {
                DataRow cpfRS = DbConn.dbDataSet.Tables["TEMP1"].Rows[i];

                // A new item per row carries the grouping columns. EmpNo is assigned as each wage
                // line is built.
                PayhisProfileItem itemAccum = new PayhisProfileItem();
                itemAccum.DepFrom = cpfRS["DEPARTMENT"].ToString().Trim();
                itemAccum.CostcentreFrom = cpfRS["COSTCENTER"].ToString().Trim();
                itemAccum.Company = cpfRS["COMPANY"].ToString().Trim();

                string sPeriod = cpfRS["PERIOD"].ToString();

                // The month is taken from the yyyyMM period as in the first loop, so 202311 gives
                // 11.
                int iPeriodMonth = int.Parse(sPeriod.Substring(4, 2));

                // check employee period and paycode 
                if (itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD")
                    rows1 = tbHis.Select("EMP_NO='" + itemAccum.EmpNo + "' and PAYCODE='NETT WAGES'");


                // CPF wage
                if (EPayrollSession.Country != "INDONESIA" && EPayrollSession.Country != "MALAYSIA")
                {
                    // The CPF ordinary and additional wage lines each get their own PAYCODE_SORT,
                    // so they key to separate rows in every grouping mode.
                    itemAccum.EmpNo = cpfRS["EMP_CODE"].ToString().Trim();
                    itemAccum.Paycode = "CPF Ordinary Wages".ToUpper().Trim();
                    itemAccum.PAYCODE_SORT = "CPF Ordinary Wages".ToUpper().Trim();
                    itemAccum.CPF = cpfRS["IS_FUND"].ToString().Trim();
                    string sISTAX = cpfRS["IS_TAX"].ToString().Trim();
                    itemAccum.Tax = cpfRS["IS_TAX"].ToString().Trim();
                    itemAccum.Amount = double.Parse(cpfRS["CPFOWWAGE"].ToString());
                    itemAccum.TotalAmount = double.Parse(cpfRS["CPFOWWAGE"].ToString());
                    itemAccum.Sort = Sort_CpfOrdinaryWage;
                    itemAccum.Printby = itemPayhis.Printby;
                    // A wage line is written when the employee has a NETT WAGES line in E, DD or
                    // CD mode, when the period's total allowance is positive, or when the wage
                    // itself is non-zero. Otherwise it is dropped.
                    if ((itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD") && rows1.Length != 0) UpdateRecord(itemAccum, tbHisAccum, iPeriodMonth);
                    else if (double.Parse(cpfRS["TotalAllowance"].ToString()) > 0) UpdateRecord(itemAccum, tbHisAccum, iPeriodMonth);
                    else if (double.Parse(cpfRS["CPFOWWAGE"].ToString()) != 0) UpdateRecord(itemAccum, tbHisAccum, iPeriodMonth);

                    itemAccum.EmpNo = cpfRS["EMP_CODE"].ToString().Trim();
                    itemAccum.Paycode = "CPF Additional Wages".ToUpper().Trim();
                    itemAccum.PAYCODE_SORT = "CPF Additional Wages".ToUpper().Trim();
                    itemAccum.CPF = cpfRS["IS_FUND"].ToString().Trim();
                    itemAccum.Tax = cpfRS["IS_TAX"].ToString().Trim();
                    itemAccum.Amount = double.Parse(cpfRS["CPFAWWAGE"].ToString());
                    itemAccum.TotalAmount = double.Parse(cpfRS["CPFAWWAGE"].ToString());
                    itemAccum.Sort = Sort_CpfAdditionalWage;
                    itemAccum.Printby = itemPayhis.Printby;
                    // The additional wage line uses the same three write tests, applied to
                    // CPFAWWAGE.
                    if ((itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD") && rows1.Length != 0) UpdateRecord(itemAccum, tbHisAccum, iPeriodMonth);
                    else if (double.Parse(cpfRS["TotalAllowance"].ToString()) > 0) UpdateRecord(itemAccum, tbHisAccum, iPeriodMonth);
                    else if (double.Parse(cpfRS["CPFAWWAGE"].ToString()) != 0) UpdateRecord(itemAccum, tbHisAccum, iPeriodMonth);
                }


                // wage earned 
                double dbActCpfOwWage;
                // The earned ordinary wage is CPFOWWAGE capped at the GetCPFParameter value for
                // the period. 7000 against a cap of 6000 gives 6000, and 5000 gives 5000.
                if (double.Parse(cpfRS["CPFOWWAGE"].ToString()) > GetCPFParameter(cpfRS["PERIOD"].ToString().Trim())) dbActCpfOwWage = GetCPFParameter(cpfRS["PERIOD"].ToString().Trim());
                else dbActCpfOwWage = double.Parse(cpfRS["CPFOWWAGE"].ToString());

                itemAccum.EmpNo = cpfRS["EMP_CODE"].ToString().Trim();
                itemAccum.Paycode = "Earned CPF Ordinary Wages".ToUpper().Trim();
                itemAccum.PAYCODE_SORT = "Earned CPF Ordinary Wages".ToUpper().Trim();
                itemAccum.CPF = cpfRS["IS_FUND"].ToString().Trim();
                itemAccum.Tax = cpfRS["IS_TAX"].ToString().Trim();
                itemAccum.Amount = dbActCpfOwWage;
                itemAccum.TotalAmount = dbActCpfOwWage;
                itemAccum.Sort = Sort_EarnedOrdinaryWage;
                itemAccum.Printby = itemPayhis.Printby;
                if ((itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD") && rows1.Length != 0) UpdateRecord(itemAccum, tbHisAccum, iPeriodMonth);
                else if (double.Parse(cpfRS["TotalAllowance"].ToString()) > 0) UpdateRecord(itemAccum, tbHisAccum, iPeriodMonth);
                else if (double.Parse(cpfRS["CPFOWWAGE"].ToString()) != 0) UpdateRecord(itemAccum, tbHisAccum, iPeriodMonth);
                

                itemAccum.EmpNo = cpfRS["EMP_CODE"].ToString().Trim();
                itemAccum.Paycode = "Earned CPF Additional Wages".ToUpper().Trim();
                itemAccum.PAYCODE_SORT = "Earned CPF Additional Wages".ToUpper().Trim();
                itemAccum.CPF = cpfRS["IS_FUND"].ToString().Trim();
                itemAccum.Tax = cpfRS["IS_TAX"].ToString().Trim();
                // The earned additional wage is ACTUAL_AW_PAID and is not capped here.
                itemAccum.Amount = double.Parse(cpfRS["ACTUAL_AW_PAID"].ToString());
                itemAccum.TotalAmount = double.Parse(cpfRS["ACTUAL_AW_PAID"].ToString());
                itemAccum.Sort = Sort_EarnedAdditionalWage;
                itemAccum.Printby = itemPayhis.Printby;
                if ((itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD") && rows1.Length != 0) UpdateRecord(itemAccum, tbHisAccum, iPeriodMonth);
                else if (double.Parse(cpfRS["TotalAllowance"].ToString()) > 0) UpdateRecord(itemAccum, tbHisAccum, iPeriodMonth);
                else if (double.Parse(cpfRS["ACTUAL_AW_PAID"].ToString()) != 0) UpdateRecord(itemAccum, tbHisAccum, iPeriodMonth);
                

                itemAccum.EmpNo = cpfRS["EMP_CODE"].ToString().Trim();
                itemAccum.Paycode = "Earned CPF Wages (OW + AW)".ToUpper().Trim();
                itemAccum.PAYCODE_SORT = "Earned CPF Wages (OW + AW)".ToUpper().Trim();
                itemAccum.CPF = cpfRS["IS_FUND"].ToString().Trim();
                itemAccum.Tax = cpfRS["IS_TAX"].ToString().Trim();
                // The earned total adds the actual additional wage paid to the capped ordinary
                // wage: 2000 plus 6000 gives 8000. It is kept when either part is non-zero.
                itemAccum.Amount = double.Parse(cpfRS["ACTUAL_AW_PAID"].ToString()) + dbActCpfOwWage;
                itemAccum.TotalAmount = double.Parse(cpfRS["ACTUAL_AW_PAID"].ToString()) + dbActCpfOwWage;
                itemAccum.Sort = Sort_EarnedTotalWage;
                itemAccum.Printby = itemPayhis.Printby;
                if ((itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD") && rows1.Length != 0) UpdateRecord(itemAccum, tbHisAccum, iPeriodMonth);
                else if (double.Parse(cpfRS["TotalAllowance"].ToString()) > 0) UpdateRecord(itemAccum, tbHisAccum, iPeriodMonth);
                else if (double.Parse(cpfRS["ACTUAL_AW_PAID"].ToString()) != 0 || double.Parse(cpfRS["CPFOWWAGE"].ToString()) != 0) UpdateRecord(itemAccum, tbHisAccum, iPeriodMonth);
                
            }
            #endregion
            //**************************************** EMPLOYEE COUNT
            DataTable dtHis1 = new DataTable(sTableName);
            // tbHis is copied to a new table ordered by INTSORT, then PAYCODE. ToTable keeps the
            // source table's name, sTableName, and it is this copy that goes into the dataset.
            DataView dv = new DataView(tbHis);
            dv.Sort = "INTSORT,PAYCODE";
            dtHis1 = dv.ToTable();
            // Summary rows are added to tbHisAccum under rank 31. New salary and the Singapore OW
            // and AW CPF splits are added only in E, DD and CD modes.
            FillRowsInAdvance(ref tbHisAccum, Sort_Summary, itemPayhis);
            FillEmployeeCount(ref tbHisAccum, Sort_Summary, itemPayhis);
            if (itemPayhis.Printby == "E" || itemPayhis.Printby == "DD" || itemPayhis.Printby == "CD")
            {
                FillNew_Salary(ref tbHisAccum, Sort_Summary, itemPayhis);
                if (EPayrollSession.Country == "SINGAPORE")
                {
                    FillOWCPFEMPEE(ref tbHisAccum, Sort_Summary, itemPayhis);
                    FillOWCPFEMPER(ref tbHisAccum, Sort_Summary, itemPayhis);
                    FillAWCPFEMPEE(ref tbHisAccum, Sort_Summary, itemPayhis);
                    FillAWCPFEMPER(ref tbHisAccum, Sort_Summary, itemPayhis);
                }
            }
            if (!itemPayhis.ExcludeLeave) FillSickLeaveCount(ref tbHisAccum, Sort_Summary, itemPayhis);
            if (!itemPayhis.ExcludeLeave) FillAnnualLeaveCount(ref tbHisAccum, Sort_Summary, itemPayhis);
            FillAverageGrossWage(ref tbHisAccum, Sort_Summary, itemPayhis);
            if (isShowOT) FillTotalOT(ref tbHisAccum, Sort_Summary, itemPayhis);

            // The filter names Paycode while the column is PAYCODE. Column names in a Select
            // expression match regardless of case when no other column differs only in case.
            DataRow[] gwage = tbHisAccum.Select("Paycode= 'GROSS WAGE'");

            // Rows whose twelve months are all zero are removed first, then the GROSS WAGE rows.
            // Select returns arrays, so the loops walk fixed snapshots rather than the live row
            // collection.
            DataRow[] isEmpty = tbHisAccum.Select("AMOUNT1= 0 AND AMOUNT2 = 0 AND AMOUNT3= 0 AND AMOUNT4= 0 AND AMOUNT5= 0 AND AMOUNT6= 0 AND AMOUNT7= 0 AND AMOUNT8= 0 AND AMOUNT9= 0 AND AMOUNT10= 0 AND AMOUNT11= 0 AND AMOUNT12= 0");
            if (isEmpty.Length != 0)
            {
                foreach (DataRow dr in isEmpty)
                {
                    tbHisAccum.Rows.Remove(dr);
                }
            }

            if (gwage.Length != 0)
            {
                foreach (DataRow drr in gwage)
                {
                    tbHisAccum.Rows.Remove(drr);
                }
            }
            System.Data.DataTable dtHisAccum = new DataTable(sTableName2);
            DataView dvSort = new DataView(tbHisAccum);
           
            // IDSORT is typed Int32, so this sort is numeric. ToTable keeps the name sTableName2
            // that Clone copied from tbHisAccum.
            dvSort.Sort = "IDSORT";
            dtHisAccum = dvSort.ToTable();


            // Both result tables join the dataset before their grouping columns are decorated. The
            // edits below change these same table objects.
            DbConn.dbDataSet.Tables.Add(dtHis1);
            DbConn.dbDataSet.Tables.Add(dtHisAccum);
            string sDescName = "";
            for (int i = 0; i < dtHis1.Rows.Count; i++)
            {
                DataRow row = dtHis1.Rows[i];
                // Department, cost centre and company codes gain a bracketed description when one
                // is found, so D01 becomes D01(desc). An empty description leaves the code
                // unchanged. Each row costs three lookups.
                sDescName = cname.GetDescription(ref DbConn, bWithTrans, row["DEPARTMENT"].ToString().Trim(), "DEP");
                if (sDescName != "") row["DEPARTMENT"] = row["DEPARTMENT"].ToString().Trim() + "(" + sDescName + ")";
                sDescName = cname.GetDescription(ref DbConn, bWithTrans, row["COSTCENTER"].ToString().Trim(), "CST");
                if (sDescName != "") row["COSTCENTER"] = row["COSTCENTER"].ToString().Trim() + "(" + sDescName + ")";
                // The company uses GetCompanyName rather than the typed description lookup used
                // for department and cost centre.
                sDescName = cname.GetCompanyName(ref DbConn, bWithTrans, row["COMPANY"].ToString().Trim());
                if (sDescName != "") row["COMPANY"] = row["COMPANY"].ToString().Trim() + "(" + sDescName + ")";

            }

            // The accumulated table gets the same decoration, so the grouping text matches between
            // the two tables.
            for (int i = 0; i < dtHisAccum.Rows.Count; i++)
            {
                DataRow row = dtHisAccum.Rows[i];
                sDescName = cname.GetDescription(ref DbConn, bWithTrans, row["DEPARTMENT"].ToString().Trim(), "DEP");
                if (sDescName != "") row["DEPARTMENT"] = row["DEPARTMENT"].ToString().Trim() + "(" + sDescName + ")";
                sDescName = cname.GetDescription(ref DbConn, bWithTrans, row["COSTCENTER"].ToString().Trim(), "CST");
                if (sDescName != "") row["COSTCENTER"] = row["COSTCENTER"].ToString().Trim() + "(" + sDescName + ")";
                sDescName = cname.GetCompanyName(ref DbConn, bWithTrans, row["COMPANY"].ToString().Trim());
                if (sDescName != "") row["COMPANY"] = row["COMPANY"].ToString().Trim() + "(" + sDescName + ")";
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Escapes a list whose values are joined by ',' so that it can sit inside IN('...'). The
        /// text is split on that separator, single quotes inside each value are doubled, and the
        /// parts are rejoined. A','B'C becomes A','B''C. A null becomes an empty string, which
        /// gives IN('').
        /// </summary>
        private static string EscapeListValues(string sValues)
        {
            string[] parts = (sValues ?? "").Split(new string[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < parts.Length; i++) parts[i] = parts[i].Replace("'", "''");
            // Rejoining with the same separator lets the caller's outer quotes close the first and
            // last values.
            return string.Join("','", parts);
        }
    }
}
