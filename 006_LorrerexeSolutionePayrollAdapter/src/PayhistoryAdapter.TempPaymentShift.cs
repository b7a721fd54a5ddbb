/*
 * Builds two in-memory tables of pay history for a period range. The first holds money per
 * paycode. The second holds counts, employer shares, fund totals, wage ceilings and summary lines.
 * OpenTempPaymentTable builds one filtered SQL query over P_HTRX, optionally joined by UNION ALL
 * with bonus queries for the current and following year, and loads it into DbConn's dataset as
 * TEMP. It sorts the result and sends each line into one or both tables through UpdateRecord,
 * passing the month number taken from the line's period. A second query, TEMP1, adds fund-wage
 * rows from YTDEMPL, and summary Fill calls and description lookups finish both tables. Filters
 * come from itemPayhis, the web session and company parameter tables loaded into the same dataset,
 * and QuoteCycleList escapes the cycle list for every IN clause.
 */
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayhistoryAdapter
    {
        /// <summary>
        /// Builds the tables named sTableName and sTableName2 in DbConn.dbDataSet from itemPayhis's
        /// filters and the current web session. It returns false if the excluded-paycode lookup
        /// leaves an error on DbConn or the main query fails; otherwise it returns the result of
        /// the final TEMP1 load. Along the way it leaves TEMP, TEMP1 and the PPARA parameter tables
        /// in the dataset. PayrollToken is read from the session without a null check, so the
        /// session must hold one before the call.
        /// </summary>
        public bool OpenTempPaymentTable(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, string sTableName, string sTableName2, PayhisProfileItem itemPayhis)
        {
            BaseAdapter baseAdapter = new BaseAdapter();
            // A SHOWOT value of "1" turns on the overtime total, which gates both TotalOTByPeriod
            // before the main query and FillTotalOT at the end. Any other value, including an
            // empty one, leaves both out.
            string otLogic = baseAdapter.LoadSetupParam("SHOWOT", "ePayroll");
            bool showOT = otLogic == "1";

            // The returned list is spliced into each NOT IN clause directly before 'ANLV_CUR', so
            // it must be empty or end with a comma. If the lookup left an error message on DbConn,
            // the method returns false before any table is built.
            this.sPaycode_Wages = this.GetExcludePaycode_Wages(bWithTrans, ref DbConn);
            if (DbConn.ErrMsg != "")
                return false;
            // Table one holds one row per group and paycode, with AMOUNT1 to AMOUNT12 for the
            // months of the range. Each history line is written to it through UpdateRecord
            // together with the month number parsed from its period.
            DataTable dtTempPayment = new DataTable(sTableName);
            dtTempPayment.Rows.Clear();
            #region "Table structure"
            dtTempPayment.Columns.Add("ID", System.Type.GetType("System.Int32"));
            dtTempPayment.Columns.Add("EMP_NO", System.Type.GetType("System.String"));
            dtTempPayment.Columns.Add("PAYCODE", System.Type.GetType("System.String"));
            dtTempPayment.Columns.Add("CPF", System.Type.GetType("System.String"));
            dtTempPayment.Columns.Add("TAX", System.Type.GetType("System.String"));
            dtTempPayment.Columns.Add("AMOUNT1", System.Type.GetType("System.Double"));
            dtTempPayment.Columns.Add("AMOUNT2", System.Type.GetType("System.Double"));
            dtTempPayment.Columns.Add("AMOUNT3", System.Type.GetType("System.Double"));
            dtTempPayment.Columns.Add("AMOUNT4", System.Type.GetType("System.Double"));
            dtTempPayment.Columns.Add("AMOUNT5", System.Type.GetType("System.Double"));
            dtTempPayment.Columns.Add("AMOUNT6", System.Type.GetType("System.Double"));
            dtTempPayment.Columns.Add("AMOUNT7", System.Type.GetType("System.Double"));
            dtTempPayment.Columns.Add("AMOUNT8", System.Type.GetType("System.Double"));
            dtTempPayment.Columns.Add("AMOUNT9", System.Type.GetType("System.Double"));
            dtTempPayment.Columns.Add("AMOUNT10", System.Type.GetType("System.Double"));
            dtTempPayment.Columns.Add("AMOUNT11", System.Type.GetType("System.Double"));
            dtTempPayment.Columns.Add("AMOUNT12", System.Type.GetType("System.Double"));
            // The zero defaults mean a row written for one month reads 0 in the other eleven. The
            // all-zero filter near the end relies on this to find and drop rows of table two that
            // stayed at zero in every month.
            dtTempPayment.Columns["AMOUNT1"].DefaultValue = 0;
            dtTempPayment.Columns["AMOUNT2"].DefaultValue = 0;
            dtTempPayment.Columns["AMOUNT3"].DefaultValue = 0;
            dtTempPayment.Columns["AMOUNT4"].DefaultValue = 0;
            dtTempPayment.Columns["AMOUNT5"].DefaultValue = 0;
            dtTempPayment.Columns["AMOUNT6"].DefaultValue = 0;
            dtTempPayment.Columns["AMOUNT7"].DefaultValue = 0;
            dtTempPayment.Columns["AMOUNT8"].DefaultValue = 0;
            dtTempPayment.Columns["AMOUNT9"].DefaultValue = 0;
            dtTempPayment.Columns["AMOUNT10"].DefaultValue = 0;
            dtTempPayment.Columns["AMOUNT11"].DefaultValue = 0;
            dtTempPayment.Columns["AMOUNT12"].DefaultValue = 0;
            dtTempPayment.Columns.Add("TAMOUNT", System.Type.GetType("System.Double"));
            dtTempPayment.Columns.Add("DEPARTMENT", System.Type.GetType("System.String"));
            dtTempPayment.Columns.Add("COSTCENTER", System.Type.GetType("System.String"));
            dtTempPayment.Columns.Add("COMPANY", System.Type.GetType("System.String"));
            dtTempPayment.Columns.Add("IDSORT", System.Type.GetType("System.Int32"));
            // TRANSTYPE, PAYCODE_SORT and INTSORT are added without a type, so they are string
            // columns. The later sort on INTSORT is therefore by text, where "10" comes before
            // "9".
            dtTempPayment.Columns.Add("TRANSTYPE");
            dtTempPayment.Columns.Add("PAYCODE_SORT");
            dtTempPayment.Columns.Add("INTSORT");



            DataColumn[] keys = null;
            DataTable dtTempPaymentTable2 = new DataTable();
            // Clone copies the columns and their zero defaults but no rows, so table two starts
            // with the same layout under its own name. Primary keys are set on each table
            // separately further down, after the query has run.
            dtTempPaymentTable2 = dtTempPayment.Clone();
            dtTempPaymentTable2.TableName = sTableName2;

            #endregion
            #region "Local Variables"
            string strSQL = "";

            // These are sort codes assigned to each item's Sort before UpdateRecord. They separate
            // basic salary, allowances, fund shares, counts, earned wages and the four bonus
            // splits. SUMMARY is the code handed to the Fill methods at the end.
            int BASIC = 1;
            int ALLOW = 2;
            int GROSS = 3;
            int CPFTOTAL = 4;
            int CPFEMPEE = 5;
            int SOCSO = 6;
            int NETT = 7;
            int CPFER = 8;
            int CPF_OW = 9;
            int CPF_AW = 10;
            int EARNED_OW = 11;
            int EARNED_AW = 12;
            int EARNED_TOTAL = 13;
            int SOCSOER = 14;
            int TOTAL_FUND = 16;
            int CPFVOL = 17;
            int CPFVOLER = 18;
            int HRD = 19;
            int FUNC = 20;
            int NVC = 21;
            int BASICNVC = 22;
            int NPL = 25;
            int ABSENT = 26;
            int OT = 27;
            int SHIFT = 28;
            int RD = 29;
            int MSO = 30;
            int SUMMARY = 31;
            int BONUS_NEXTYEAR = 32;
            int BONUS_CURRYEAR = 33;
            int BONUS_NEXTYEARCPFEE = 34;
            int BONUS_CURRENTYEARCPFEE = 35;

            // Each filter value has its single quotes doubled before it is placed inside a quoted
            // SQL literal. A null value stays null, and concatenating null in C# adds nothing, so
            // such a filter becomes the empty literal ''.
            string sCompanyValue = itemPayhis.Company == null ? null : itemPayhis.Company.Replace("'", "''");
            string sEmpNoFromValue = itemPayhis.EmpNoFrom == null ? null : itemPayhis.EmpNoFrom.Replace("'", "''");
            string sEmpNoToValue = itemPayhis.EmpNoTo == null ? null : itemPayhis.EmpNoTo.Replace("'", "''");
            string sCostcentreFromValue = itemPayhis.CostcentreFrom == null ? null : itemPayhis.CostcentreFrom.Replace("'", "''");
            string sDepFromValue = itemPayhis.DepFrom == null ? null : itemPayhis.DepFrom.Replace("'", "''");
            // PERIOD is compared with BETWEEN on these strings, so the bounds must use the stored
            // period format, year first and then a two-digit month, as the Substring calls below
            // also assume.
            string sPeriodFromValue = itemPayhis.PeriodFrom == null ? null : itemPayhis.PeriodFrom.Replace("'", "''");
            string sPeriodToValue = itemPayhis.PeriodTo == null ? null : itemPayhis.PeriodTo.Replace("'", "''");
            // Cycle arrives as several codes already joined by ',' and only fits inside IN('...').
            // QuoteCycleList escapes each code without breaking those separators.
            string sCycleValue = QuoteCycleList(itemPayhis.Cycle);

            #endregion
            #region "Main SQL Query"
            // This is the main history select. It returns every P_HTRX line with the allowance
            // fund and tax flags for the same year, and IS_TAX2 from the company's PPARA_OT entry
            // whose OT_DESC equals the paycode. The employee and employer amounts go through
            // Query.Decrypt when PayrollSession.IsEncrypt asks for it, and ISNULL turns missing
            // amounts into 0. The CASE maps JPK, JKK, JKM and JHT to readable names in both
            // PAYCODE and PAYCODE_SORT, so those lines are keyed and sorted by that name.
            strSQL = "select P_HTRX.EMPCODE,P_HTRX.PERIOD,ALLOWNCE.IS_FUND,ALLOWNCE.IS_TAX,(select distinct IS_TAX from PPARA_OT,Companies_Countries where CompanyCode = '" + sCompanyValue + "' and PPARA_OT.PROFILECODE=Companies_Countries.PROFILECODE and OT_DESC=P_HTRX.PAYCODE) IS_TAX2,IS_GROSS,TRANSTYPE,\r\n" +
              "case when RTRIM(P_HTRX.PAYCODE)='JPK' THEN 'Iuran Kesehatan'\r\n" +
              "WHEN RTRIM(P_HTRX.PAYCODE)='JKK' THEN 'Jaminan Kecelakaan Kerja'\r\n" +
              "WHEN RTRIM(P_HTRX.PAYCODE)='JKM' THEN 'Jaminan Kematian'\r\n" +
              "WHEN RTRIM(P_HTRX.PAYCODE)='JHT' THEN 'JAMSOSTEK'\r\n" +
              "ELSE P_HTRX.PAYCODE END PAYCODE,\r\n" +
              "case when RTRIM(P_HTRX.PAYCODE)='JPK' THEN 'Iuran Kesehatan'\r\n" +
              "WHEN RTRIM(P_HTRX.PAYCODE)='JKK' THEN 'Jaminan Kecelakaan Kerja'\r\n" +
              "WHEN RTRIM(P_HTRX.PAYCODE)='JKM' THEN 'Jaminan Kematian'\r\n" +
              "WHEN RTRIM(P_HTRX.PAYCODE)='JHT' THEN 'JAMSOSTEK'\r\n" +
              "ELSE P_HTRX.PAYCODE END PAYCODE_SORT,\r\n" +
             "[DESC],\r\n"
              + @"P_HTRX.DEPARTMENT,P_HTRX.COSTCENTER,P_HTRX.COMPANY,P_HTRX.CATEGORY,ISNULL(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + ",0) AMT_EE, ISNULL(" + Query.Decrypt("AMT_ER", PayrollSession.IsEncrypt) + " ,0) AMT_ER, ISNULL(FREQUENCY,0) FREQUENCY";
            // ALLOWNCE is outer-joined on the paycode and on the first four characters of PERIOD,
            // so paycodes with no allowance entry for that year still appear, with null flags. The
            // IS_NPITEM test keeps nulls, so unmatched lines survive ExcludeNonPayItem.
            strSQL = strSQL + " FROM EMPLOYEE,P_HTRX \r\n" +
             "left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR= left(PERIOD,4) where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE " + (itemPayhis.ExcludeIR21 == "1" ? "\r\nAND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')\r\n" : "") + (itemPayhis.ExcludeNonPayItem == "1" ? "\r\nAND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL)\r\n" : "") +
           "and PERIOD between '" + sPeriodFromValue + "' and '" + sPeriodToValue + "' and CYCLE in('" + sCycleValue + "') \r\n";
            // SQLForCount is a field holding only the FROM and WHERE part of the main query, with
            // the same filters appended below; this method does not read it. It never receives the
            // bonus UNIONs, and its paycode exclusion list, added below, does not contain 'JHT_EE'
            // and 'JHT_ER'.
            SQLForCount = " FROM EMPLOYEE,P_HTRX \r\n" +
            "left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR= left(PERIOD,4) where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE " + (itemPayhis.ExcludeIR21 == "1" ? "\r\nAND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')\r\n" : "") + (itemPayhis.ExcludeNonPayItem == "1" ? "\r\nAND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL)\r\n" : "") +
              "and PERIOD between '" + sPeriodFromValue + "' and '" + sPeriodToValue + "' and CYCLE in('" + sCycleValue + "') \r\n";

            // This is the optional next-year bonus query for UNION ALL, so it must return the same
            // columns in the same order as the main select. With PeriodFrom in year Y, it takes
            // BONUSP lines from Y+1 month 01 through month 06 of PeriodTo's year plus one. It
            // reports them under PERIOD 'Y12' so they land in month 12, labels them 'BONUSP Y+1',
            // and suffixes PAYCODE_SORT with _NEXTYEAR. Substring and int.Parse throw if either
            // period is shorter than four characters or not numeric there.
            string strNextYearQuery = string.Empty;
            if (itemPayhis.IncludeNextYearBONUSP)
            {
                strNextYearQuery += "select P_HTRX.EMPCODE, " + "'" + itemPayhis.PeriodFrom.Substring(0, 4).Replace("'", "''") + "12'" + " AS PERIOD,ALLOWNCE.IS_FUND,ALLOWNCE.IS_TAX,(select distinct IS_TAX from PPARA_OT,Companies_Countries where CompanyCode = '" + sCompanyValue + "' and PPARA_OT.PROFILECODE=Companies_Countries.PROFILECODE and OT_DESC=P_HTRX.PAYCODE) IS_TAX2,IS_GROSS,TRANSTYPE,\r\n" +
                "P_HTRX.PAYCODE,\r\n" +
                "RTRIM(P_HTRX.PAYCODE) + '_NEXTYEAR' PAYCODE_SORT,\r\n" +
                "'BONUSP " + (int.Parse(itemPayhis.PeriodFrom.Substring(0, 4)) + 1).ToString() + "' AS [DESC],\r\n"
           + @"P_HTRX.DEPARTMENT,P_HTRX.COSTCENTER,P_HTRX.COMPANY,P_HTRX.CATEGORY,ISNULL(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + ",0) AMT_EE, ISNULL(" + Query.Decrypt("AMT_ER", PayrollSession.IsEncrypt) + " ,0) AMT_ER, ISNULL(FREQUENCY,0) FREQUENCY FROM EMPLOYEE, P_HTRX \r\n" +
                 "left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR= left(PERIOD,4) where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE " + (itemPayhis.ExcludeIR21 == "1" ? "\r\nAND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')\r\n" : "") + (itemPayhis.ExcludeNonPayItem == "1" ? "\r\nAND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL)\r\n" : "") +
                "and PERIOD between '" + (int.Parse(itemPayhis.PeriodFrom.Substring(0, 4)) + 1).ToString() + "01' and '" + (int.Parse(itemPayhis.PeriodTo.Substring(0, 4)) + 1).ToString() + "06' and CYCLE in('" + sCycleValue + "') \r\n";
            }

            // The IRAS module always adds a current-year bonus query. It takes BONUSP lines from
            // month 01 to 06 of PeriodFrom's and PeriodTo's years, keeps their real PERIOD, labels
            // them 'BONUSP Y' and suffixes PAYCODE_SORT with _CURRYEAR. The same lines can also
            // come back from the main query; the suffix routes this copy to the BONUS_CURRYEAR row
            // of table two instead of the ordinary branch.
            string strCurrYearForIRAS = "";
            if (itemPayhis.Module == "IRAS")
            {
                strCurrYearForIRAS += "select P_HTRX.EMPCODE,P_HTRX.PERIOD,ALLOWNCE.IS_FUND,ALLOWNCE.IS_TAX,(select distinct IS_TAX from PPARA_OT,Companies_Countries where CompanyCode = '" + sCompanyValue + "' and PPARA_OT.PROFILECODE=Companies_Countries.PROFILECODE and OT_DESC=P_HTRX.PAYCODE) IS_TAX2,IS_GROSS,TRANSTYPE,\r\n" +
                "P_HTRX.PAYCODE,\r\n" +
                "RTRIM(P_HTRX.PAYCODE) + '_CURRYEAR' PAYCODE_SORT,\r\n" +
                "'BONUSP " + itemPayhis.PeriodFrom.Substring(0, 4).Replace("'", "''") + "' AS [DESC],\r\n"
                              + @"P_HTRX.DEPARTMENT,P_HTRX.COSTCENTER,P_HTRX.COMPANY,P_HTRX.CATEGORY,ISNULL(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + ",0) AMT_EE, ISNULL(" + Query.Decrypt("AMT_ER", PayrollSession.IsEncrypt) + " ,0) AMT_ER, ISNULL(FREQUENCY,0) FREQUENCY FROM EMPLOYEE, P_HTRX \r\n" +
                                "left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR= left(PERIOD,4) where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE " + (itemPayhis.ExcludeIR21 == "1" ? "\r\nAND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')\r\n" : "") + (itemPayhis.ExcludeNonPayItem == "1" ? "\r\nAND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL)\r\n" : "") +
                                "and PERIOD between '" + itemPayhis.PeriodFrom.Substring(0, 4).Replace("'", "''") + "01' and '" + itemPayhis.PeriodTo.Substring(0, 4).Replace("'", "''") + "06' and CYCLE in('" + sCycleValue + "') \r\n";
            }

            // This next-year bonus fund query uses only months 01 and 02 of the following year and
            // takes its amounts from YTDEMPL.BONUSPEE and BONUSPER instead of the line's own
            // amounts. PERIOD and CYCLE are qualified with P_HTRX because the joined YTDEMPL also
            // has those columns. PERIOD is forced to 'Y12' and PAYCODE_SORT gets the
            // _NEXTYEARCPFEE suffix.
            string strNextYearQueryCPFEE = string.Empty;
            if (itemPayhis.IncludeNextYearBONUSPCPFEE)
            {
                strNextYearQueryCPFEE += "select P_HTRX.EMPCODE, " + "'" + itemPayhis.PeriodFrom.Substring(0, 4).Replace("'", "''") + "12'" + " AS PERIOD,ALLOWNCE.IS_FUND,ALLOWNCE.IS_TAX,(select distinct IS_TAX from PPARA_OT,Companies_Countries where CompanyCode = '" + sCompanyValue + "' and PPARA_OT.PROFILECODE=Companies_Countries.PROFILECODE and OT_DESC=P_HTRX.PAYCODE) IS_TAX2,IS_GROSS,TRANSTYPE,\r\n" +
                "P_HTRX.PAYCODE,\r\n" +
                "RTRIM(P_HTRX.PAYCODE) + '_NEXTYEARCPFEE' PAYCODE_SORT,\r\n" +
                "'BONUSPCPF " + (int.Parse(itemPayhis.PeriodFrom.Substring(0, 4)) + 1).ToString() + "' AS [DESC],\r\n" +
                "P_HTRX.DEPARTMENT,P_HTRX.COSTCENTER,P_HTRX.COMPANY,P_HTRX.CATEGORY,ISNULL(" + Query.Decrypt("YTDEMPL.BONUSPEE", PayrollSession.IsEncrypt) + ",0) AMT_EE, ISNULL(" + Query.Decrypt("YTDEMPL.BONUSPER", PayrollSession.IsEncrypt) + " ,0) AMT_ER, ISNULL(FREQUENCY,0) FREQUENCY FROM EMPLOYEE, P_HTRX \r\n" +
                "left outer join YTDEMPL on P_HTRX.PERIOD = YTDEMPL.PERIOD and P_HTRX.CYCLE = YTDEMPL.CYCLE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR= left(P_HTRX.PERIOD,4) where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE " + (itemPayhis.ExcludeIR21 == "1" ? "\r\nAND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')\r\n" : "") + (itemPayhis.ExcludeNonPayItem == "1" ? "\r\nAND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL)\r\n" : "") +
                "and P_HTRX.PERIOD between '" + (int.Parse(itemPayhis.PeriodFrom.Substring(0, 4)) + 1).ToString() + "01' and '" + (int.Parse(itemPayhis.PeriodTo.Substring(0, 4)) + 1).ToString() + "02' and P_HTRX.CYCLE in('" + sCycleValue + "') \r\n";
            }

            // This is the current-year counterpart of the query above. It covers months 01 to 02
            // of PeriodFrom's and PeriodTo's own years, is labelled 'BONUSPCPF Y', has PERIOD
            // forced to 'Y12', and is keyed with the _CURRENTYEARCPFEE suffix.
            string strCurrentYearQueryCPFEE = string.Empty;
            if (itemPayhis.IncludeCurrentYearBONUSPCPFEE)
            {
                strCurrentYearQueryCPFEE += "select P_HTRX.EMPCODE, " + "'" + itemPayhis.PeriodFrom.Substring(0, 4).Replace("'", "''") + "12'" + " AS PERIOD,ALLOWNCE.IS_FUND,ALLOWNCE.IS_TAX,(select distinct IS_TAX from PPARA_OT,Companies_Countries where CompanyCode = '" + sCompanyValue + "' and PPARA_OT.PROFILECODE=Companies_Countries.PROFILECODE and OT_DESC=P_HTRX.PAYCODE) IS_TAX2,IS_GROSS,TRANSTYPE,\r\n" +
                "P_HTRX.PAYCODE,\r\n" +
                "RTRIM(P_HTRX.PAYCODE) + '_CURRENTYEARCPFEE' PAYCODE_SORT,\r\n" +
                "'BONUSPCPF " + itemPayhis.PeriodFrom.Substring(0, 4).Replace("'", "''") + "' AS [DESC],\r\n" +
                "P_HTRX.DEPARTMENT,P_HTRX.COSTCENTER,P_HTRX.COMPANY,P_HTRX.CATEGORY,ISNULL(" + Query.Decrypt("YTDEMPL.BONUSPEE", PayrollSession.IsEncrypt) + ",0) AMT_EE, ISNULL(" + Query.Decrypt("YTDEMPL.BONUSPER", PayrollSession.IsEncrypt) + " ,0) AMT_ER, ISNULL(FREQUENCY,0) FREQUENCY FROM EMPLOYEE, P_HTRX \r\n" +
                "left outer join YTDEMPL on P_HTRX.PERIOD = YTDEMPL.PERIOD and P_HTRX.CYCLE = YTDEMPL.CYCLE AND P_HTRX.EMPCODE = YTDEMPL.EMP_CODE left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR= left(P_HTRX.PERIOD,4) where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE " + (itemPayhis.ExcludeIR21 == "1" ? "\r\nAND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')\r\n" : "") + (itemPayhis.ExcludeNonPayItem == "1" ? "\r\nAND (ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL)\r\n" : "") +
                "and P_HTRX.PERIOD between '" + itemPayhis.PeriodFrom.Substring(0, 4).Replace("'", "''") + "01' and '" + itemPayhis.PeriodTo.Substring(0, 4).Replace("'", "''") + "02' and P_HTRX.CYCLE in('" + sCycleValue + "') \r\n";
            }

            // Lines from trial runs are left out, while a null TRIAL_RUN counts as a real run. The
            // main select also drops the excluded wage paycodes and a fixed set of running totals.
            strSQL = strSQL + " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
            "AND P_HTRX.PAYCODE NOT IN (" + this.sPaycode_Wages + " 'ANLV_CUR', 'SICKLV_CUR', 'RESTAMT','TOTAL_GROSS_WAGE','JHT_EE','JHT_ER') \r\n";
            SQLForCount = SQLForCount + " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
            "AND P_HTRX.PAYCODE NOT IN (" + this.sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR', 'RESTAMT','TOTAL_GROSS_WAGE') \r\n";


            // Each bonus query keeps only paycodes beginning with BONUSP and uses the same
            // trial-run rule. Every filter from here on is appended to each query whose flag is
            // on, so all unioned parts cover the same employees and groups.
            if (itemPayhis.IncludeNextYearBONUSP)
            {
                strNextYearQuery += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                        "AND P_HTRX.PAYCODE LIKE 'BONUSP%' \r\n";
            }

            if (itemPayhis.Module == "IRAS")
            {
                strCurrYearForIRAS += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                       "AND P_HTRX.PAYCODE LIKE 'BONUSP%' \r\n";
            }

            if (itemPayhis.IncludeNextYearBONUSPCPFEE)
            {
                strNextYearQueryCPFEE += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                              "AND P_HTRX.PAYCODE LIKE 'BONUSP%' \r\n";
            }

            if (itemPayhis.IncludeCurrentYearBONUSPCPFEE)
            {
                strCurrentYearQueryCPFEE += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
                             "AND P_HTRX.PAYCODE LIKE 'BONUSP%' \r\n";
            }

            // Printby chooses the grouping. E filters an employee number range, D departments, C
            // cost centres and Y companies. The same letter later chooses the table keys, and E
            // alone adds extra summary rows.
            if (itemPayhis.Printby.Trim() == "E")
            {
                strSQL = strSQL + "and EMPLOYEE.EMP_NO between '" + sEmpNoFromValue + "' and  '" + sEmpNoToValue + "' ";
                SQLForCount = SQLForCount + "and EMPLOYEE.EMP_NO between '" + sEmpNoFromValue + "' and  '" + sEmpNoToValue + "' ";
                strNextYearQuery += itemPayhis.IncludeNextYearBONUSP ? "and EMPLOYEE.EMP_NO between '" + sEmpNoFromValue + "' and  '" + sEmpNoToValue + "' " : string.Empty;
                strCurrYearForIRAS += itemPayhis.Module == "IRAS" ? "and EMPLOYEE.EMP_NO between '" + sEmpNoFromValue + "' and  '" + sEmpNoToValue + "' " : string.Empty;
                strNextYearQueryCPFEE += itemPayhis.IncludeNextYearBONUSPCPFEE ? "and EMPLOYEE.EMP_NO between '" + sEmpNoFromValue + "' and  '" + sEmpNoToValue + "' " : string.Empty;
                strCurrentYearQueryCPFEE += itemPayhis.IncludeCurrentYearBONUSPCPFEE ? "and EMPLOYEE.EMP_NO between '" + sEmpNoFromValue + "' and  '" + sEmpNoToValue + "' " : string.Empty;
            }
            if (itemPayhis.Printby.Trim() == "D")
            {
                // The department list comes from the session and is inserted inside IN(...) as it
                // stands, so it must already be a comma-separated list of quoted codes. A missing
                // session entry makes ToString throw.
                string department = System.Web.HttpContext.Current.Session["PayHistory_Department"].ToString();
                strSQL = strSQL + " and P_HTRX.DEPARTMENT IN (" + department + ") ";
                SQLForCount = SQLForCount + " and P_HTRX.DEPARTMENT IN (" + department + ") ";
                strNextYearQuery += itemPayhis.IncludeNextYearBONUSP ? " and P_HTRX.DEPARTMENT IN (" + department + ") " : string.Empty;
                strCurrYearForIRAS += itemPayhis.Module == "IRAS" ? " and P_HTRX.DEPARTMENT IN (" + department + ") " : string.Empty;
                strNextYearQueryCPFEE += itemPayhis.IncludeNextYearBONUSPCPFEE ? " and P_HTRX.DEPARTMENT IN (" + department + ") " : string.Empty;
                strCurrentYearQueryCPFEE += itemPayhis.IncludeCurrentYearBONUSPCPFEE ? " and P_HTRX.DEPARTMENT IN (" + department + ") " : string.Empty;
            }

            if (itemPayhis.Printby.Trim() == "C")
            {
                // When the from and to cost centres match, a single equality is used; otherwise
                // the session entry PayHistory_CostCentre supplies the set in the same quoted-list
                // form. Trim is called on both bounds, so either being null throws here.
                if (itemPayhis.CostcentreFrom.Trim() == itemPayhis.CostcentreTo.Trim())
                {
                    strSQL = strSQL + " and P_HTRX.COSTCENTER='" + sCostcentreFromValue + "' ";
                    SQLForCount = SQLForCount + " and P_HTRX.COSTCENTER='" + sCostcentreFromValue + "' ";
                    strNextYearQuery += itemPayhis.IncludeNextYearBONUSP ? " and P_HTRX.COSTCENTER='" + sCostcentreFromValue + "' " : string.Empty;
                    strCurrYearForIRAS += itemPayhis.Module == "IRAS" ? " and P_HTRX.COSTCENTER='" + sCostcentreFromValue + "' " : string.Empty;
                    strNextYearQueryCPFEE += itemPayhis.IncludeNextYearBONUSPCPFEE ? " and P_HTRX.COSTCENTER='" + sCostcentreFromValue + "' " : string.Empty;
                    strCurrentYearQueryCPFEE += itemPayhis.IncludeCurrentYearBONUSPCPFEE ? " and P_HTRX.COSTCENTER='" + sCostcentreFromValue + "' " : string.Empty;
                }
                else
                {
                    string costCentre = System.Web.HttpContext.Current.Session["PayHistory_CostCentre"].ToString();
                    strSQL = strSQL + " and P_HTRX.COSTCENTER IN (" + costCentre + ") ";
                    SQLForCount = SQLForCount + " and P_HTRX.COSTCENTER IN (" + costCentre + ") ";
                    strNextYearQuery += itemPayhis.IncludeNextYearBONUSP ? " and P_HTRX.COSTCENTER IN (" + costCentre + ") " : string.Empty;
                    strCurrYearForIRAS += itemPayhis.Module == "IRAS" ? " and P_HTRX.COSTCENTER IN (" + costCentre + ") " : string.Empty;
                    strNextYearQueryCPFEE += itemPayhis.IncludeNextYearBONUSPCPFEE ? " and P_HTRX.COSTCENTER IN (" + costCentre + ") " : string.Empty;
                    strCurrentYearQueryCPFEE += itemPayhis.IncludeCurrentYearBONUSPCPFEE ? " and P_HTRX.COSTCENTER IN (" + costCentre + ") " : string.Empty;
                }

                // For exports in cost-centre mode, lines with a blank cost centre are dropped from
                // every query.
                if (itemPayhis.ExportFlag == "1")
                {
                    strSQL += " and P_HTRX.COSTCENTER<>'' ";
                    SQLForCount += " and P_HTRX.COSTCENTER<>'' ";
                    strNextYearQuery += itemPayhis.IncludeNextYearBONUSP ? " and P_HTRX.COSTCENTER<>'' " : string.Empty;
                    strCurrYearForIRAS += itemPayhis.Module == "IRAS" ? " and P_HTRX.COSTCENTER<>'' " : string.Empty;
                    strNextYearQueryCPFEE += itemPayhis.IncludeNextYearBONUSPCPFEE ? " and P_HTRX.COSTCENTER<>'' " : string.Empty;
                    strCurrentYearQueryCPFEE += itemPayhis.IncludeCurrentYearBONUSPCPFEE ? " and P_HTRX.COSTCENTER<>'' " : string.Empty;
                }
            }
            // Company mode without export filters on the one requested company. With export, it
            // filters on every CmpCode in the session's ReportPaging table instead.
            if (itemPayhis.Printby.Trim() == "Y" && itemPayhis.ExportFlag != "1")
            {
                strSQL = strSQL + " and P_HTRX.COMPANY= '" + sCompanyValue + "' ";
                SQLForCount = SQLForCount + " and P_HTRX.COMPANY= '" + sCompanyValue + "' ";
                strNextYearQuery += itemPayhis.IncludeNextYearBONUSP ? " and P_HTRX.COMPANY= '" + sCompanyValue + "' " : string.Empty;
                strCurrYearForIRAS += itemPayhis.Module == "IRAS" ? " and P_HTRX.COMPANY= '" + sCompanyValue + "' " : string.Empty;
                strNextYearQueryCPFEE += itemPayhis.IncludeNextYearBONUSPCPFEE ? " and P_HTRX.COMPANY= '" + sCompanyValue + "' " : string.Empty;
                strCurrentYearQueryCPFEE += itemPayhis.IncludeCurrentYearBONUSPCPFEE ? " and P_HTRX.COMPANY= '" + sCompanyValue + "' " : string.Empty;
            }
            if (itemPayhis.Printby.Trim() == "Y" && itemPayhis.ExportFlag == "1")
            {
                System.Data.DataTable dtCompanyReport = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
                if (dtCompanyReport.Rows.Count > 0)
                {
                    string sCompanyList = "";
                    // Each code is escaped and followed by "','", then the last three characters
                    // are cut. For codes A and B this gives "A','B','" and then "A','B", which the
                    // surrounding IN('...') closes. With no rows in ReportPaging, no company
                    // filter is added at all.
                    for (int k = 0; k < dtCompanyReport.Rows.Count; k++)
                        sCompanyList = sCompanyList + dtCompanyReport.Rows[k]["CmpCode"].ToString().Trim().Replace("'", "''") + "','";
                    sCompanyList = sCompanyList.Substring(0, sCompanyList.Length - 3);
                    strSQL += " and P_HTRX.COMPANY IN ('" + sCompanyList + "') ";
                    SQLForCount += " and P_HTRX.COMPANY IN ('" + sCompanyList + "') ";
                    strNextYearQuery += itemPayhis.IncludeNextYearBONUSP ? " and P_HTRX.COMPANY IN ('" + sCompanyList + "') " : string.Empty;
                    strCurrYearForIRAS += itemPayhis.Module == "IRAS" ? " and P_HTRX.COMPANY IN ('" + sCompanyList + "') " : string.Empty;
                    strNextYearQueryCPFEE += itemPayhis.IncludeNextYearBONUSPCPFEE ? " and P_HTRX.COMPANY IN ('" + sCompanyList + "') " : string.Empty;
                    strCurrentYearQueryCPFEE += itemPayhis.IncludeCurrentYearBONUSPCPFEE ? " and P_HTRX.COMPANY IN ('" + sCompanyList + "') " : string.Empty;
                }
            }
            // SIsWageHIde "Y" adds EMP_NO='', which matches only employees with a blank number.
            // "Q" excludes every employee matched by the WQUERY fragment. That fragment is
            // appended after EMP_NO<>'', so it must begin with its own connector such as AND.
            string sIsWageHIde = ((PayrollToken)System.Web.HttpContext.Current.Session["PayrollToken"]).SIsWageHIde;
            string sWQUERY = ((PayrollToken)System.Web.HttpContext.Current.Session["PayrollToken"]).WQUERY;

            if (sIsWageHIde == "Y")
            {
                strSQL += " and EMPLOYEE.EMP_NO='' ";
                SQLForCount += " and EMPLOYEE.EMP_NO='' ";
                strNextYearQuery += itemPayhis.IncludeNextYearBONUSP ? " and EMPLOYEE.EMP_NO='' " : string.Empty;
                strCurrYearForIRAS += itemPayhis.Module == "IRAS" ? " and EMPLOYEE.EMP_NO='' " : string.Empty;
                strNextYearQueryCPFEE += itemPayhis.IncludeNextYearBONUSPCPFEE ? " and EMPLOYEE.EMP_NO='' " : string.Empty;
                strCurrentYearQueryCPFEE += itemPayhis.IncludeCurrentYearBONUSPCPFEE ? " and EMPLOYEE.EMP_NO='' " : string.Empty;
            }
            if (sIsWageHIde == "Q")
            {
                strSQL = strSQL + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + sWQUERY + ") ";
                SQLForCount = SQLForCount + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + sWQUERY + ") ";
                strNextYearQuery += itemPayhis.IncludeNextYearBONUSP ? " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + sWQUERY + ") " : string.Empty;
                strCurrYearForIRAS += itemPayhis.Module == "IRAS" ? " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + sWQUERY + ") " : string.Empty;
                strNextYearQueryCPFEE += itemPayhis.IncludeNextYearBONUSPCPFEE ? " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + sWQUERY + ") " : string.Empty;
                strCurrentYearQueryCPFEE += itemPayhis.IncludeCurrentYearBONUSPCPFEE ? " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + sWQUERY + ") " : string.Empty;
            }


            // The EMSGlobal restriction and the session's XQuery and QueryParamEMP fragments are
            // appended straight onto each WHERE clause, so each must start with a connector such
            // as AND when it is not empty.
            EMSGlobal obj = new EMSGlobal();
            string sEMSGlobalQuery = obj.EmsGlobalQuery();

            strSQL += sEMSGlobalQuery;
            SQLForCount += sEMSGlobalQuery;
            strNextYearQuery += itemPayhis.IncludeNextYearBONUSP ? sEMSGlobalQuery : string.Empty;
            strCurrYearForIRAS += itemPayhis.Module == "IRAS" ? sEMSGlobalQuery : string.Empty;
            strNextYearQueryCPFEE += itemPayhis.IncludeNextYearBONUSPCPFEE ? sEMSGlobalQuery : string.Empty;
            strCurrentYearQueryCPFEE += itemPayhis.IncludeCurrentYearBONUSPCPFEE ? sEMSGlobalQuery : string.Empty;

            if (((PayrollToken)System.Web.HttpContext.Current.Session["PayrollToken"]).XQuery != "")
            {
                strSQL += ((PayrollToken)System.Web.HttpContext.Current.Session["PayrollToken"]).XQuery;
                SQLForCount += ((PayrollToken)System.Web.HttpContext.Current.Session["PayrollToken"]).XQuery;
                strNextYearQuery += itemPayhis.IncludeNextYearBONUSP ? ((PayrollToken)System.Web.HttpContext.Current.Session["PayrollToken"]).XQuery : string.Empty;
                strCurrYearForIRAS += itemPayhis.Module == "IRAS" ? ((PayrollToken)System.Web.HttpContext.Current.Session["PayrollToken"]).XQuery : string.Empty;
                strNextYearQueryCPFEE += itemPayhis.IncludeNextYearBONUSPCPFEE ? ((PayrollToken)System.Web.HttpContext.Current.Session["PayrollToken"]).XQuery : string.Empty;
                strCurrentYearQueryCPFEE += itemPayhis.IncludeCurrentYearBONUSPCPFEE ? ((PayrollToken)System.Web.HttpContext.Current.Session["PayrollToken"]).XQuery : string.Empty;
            }

            if (((PayrollToken)System.Web.HttpContext.Current.Session["PayrollToken"]).QueryParamEMP != "")
            {
                strSQL += ((PayrollToken)System.Web.HttpContext.Current.Session["PayrollToken"]).QueryParamEMP;
                SQLForCount += ((PayrollToken)System.Web.HttpContext.Current.Session["PayrollToken"]).QueryParamEMP;
                strNextYearQuery += itemPayhis.IncludeNextYearBONUSP ? ((PayrollToken)System.Web.HttpContext.Current.Session["PayrollToken"]).QueryParamEMP : string.Empty;
                strCurrYearForIRAS += itemPayhis.Module == "IRAS" ? ((PayrollToken)System.Web.HttpContext.Current.Session["PayrollToken"]).QueryParamEMP : string.Empty;
                strNextYearQueryCPFEE += itemPayhis.IncludeNextYearBONUSPCPFEE ? ((PayrollToken)System.Web.HttpContext.Current.Session["PayrollToken"]).QueryParamEMP : string.Empty;
                strCurrentYearQueryCPFEE += itemPayhis.IncludeCurrentYearBONUSPCPFEE ? ((PayrollToken)System.Web.HttpContext.Current.Session["PayrollToken"]).QueryParamEMP : string.Empty;

            }

            #endregion

            // These calls run before the main query is issued and take the same connection and
            // filters. The leave pair is skipped when ExcludeLeave is set and the overtime total
            // when SHOWOT is not "1", which are the same conditions that gate the leave and
            // overtime Fill calls at the end. Two of the calls run only when
            // PayrollSession.Country is SINGAPORE.
            EmployeeCountByPeriod(DbConn, itemPayhis, null);
            NEW_SALARYByPeriod(DbConn, itemPayhis, null);
            if (PayrollSession.Country == "SINGAPORE")
                OWAWCPFEMPEEERByPeriod(DbConn, itemPayhis, null);
            if (PayrollSession.Country == "SINGAPORE")
                MSOANDMSOADDByPeriod(DbConn, itemPayhis, null);
            if (!itemPayhis.ExcludeLeave)
            {
                SickLeaveCountByPeriod(DbConn, itemPayhis);
                AnnualLeaveCountByPeriodRalvitor(DbConn, itemPayhis);
            }
            AverageGrossWageByPeriod(DbConn, itemPayhis);
            if (showOT)
                TotalOTByPeriod(DbConn, itemPayhis);

            // The bonus parts are joined with UNION ALL after the main WHERE, so duplicate lines
            // are kept. The single ORDER BY EMPCODE at the end sorts the whole union, not just the
            // last part.
            strSQL += itemPayhis.IncludeNextYearBONUSP ? "UNION ALL \r\n " + strNextYearQuery : string.Empty;
            strSQL += itemPayhis.Module == "IRAS" ? "UNION ALL \r\n " + strCurrYearForIRAS : string.Empty;
            strSQL += itemPayhis.IncludeNextYearBONUSPCPFEE ? "UNION ALL \r\n " + strNextYearQueryCPFEE : string.Empty;
            strSQL += itemPayhis.IncludeCurrentYearBONUSPCPFEE ? "UNION ALL \r\n " + strCurrentYearQueryCPFEE : string.Empty;

            strSQL += " order by EMPCODE";

            // The union is loaded into DbConn.dbDataSet as TEMP. On failure the connection's error
            // is copied to ErrMsg and the method returns false before either output table is
            // added.
            bool flag2 = MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "TEMP");
            if (!flag2)
            {
                this.ErrMsg = DbConn.ErrMsg;
                return false;
            }

            #region "Sorting"

            DataTable dtTemp = new DataTable("TEMP");

            // Sorting_PayHistory returns the lines ordered on PAYCODE_SORT, and its table replaces
            // TEMP. It must keep the name TEMP and supply an INTSORT column, because the loop
            // below reads row["INTSORT"] and the SQL does not select one.
            dtTemp = ReportEngine.Sorting_PayHistory(DbConn.dbDataSet.Tables["TEMP"], "PAYCODE_SORT");
            DbConn.dbDataSet.Tables.Remove("TEMP");
            DbConn.dbDataSet.Tables.Add(dtTemp);
            #endregion
            // These company parameter tables are used by the loop. PPARA_OT gives fund and tax
            // flags for overtime codes, PPARA_RD for rest-day types, and PPARA_SF for shift codes.
            // Each OpenTable result overwrites flag2, and the value the method finally returns
            // comes from the TEMP1 load.
            strSQL = "select OT_DESC,IS_FUND,IS_TAX from PPARA_OT,Companies_Countries \r\n" +
            "where CompanyCode = '" + sCompanyValue + "'  and PPARA_OT.PROFILECODE=Companies_Countries.PROFILECODE ";
            flag2 = MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "PPARA_OT");


            #region "Open Restday and offday tables"
            strSQL = "select RD_DESC,RESTDAY_DESC,RESTDAY_FUND,RESTDAY_TAX,RESTDAY_TYPE,RD_STATUS from PPARA_RD,Companies_Countries \r\n" +
            "where CompanyCode = '" + sCompanyValue + "'  and PPARA_RD.PROFILECODE=Companies_Countries.PROFILECODE ";
            flag2 = MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "PPARA_RD");

            if (itemPayhis.IsPPARA_LV)
            {
                strSQL = "select PROFILECODE,NPLCODE,IS_FUND from PPARA_LV,Companies_Countries \r\n" +
                    "where CompanyCode = '" + sCompanyValue + "'  and PPARA_LV.PROFILECODE=Companies_Countries.PROFILECODE ";
                flag2 = MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "PPARA_LV");
            }



            #endregion
            #region "Open shift table"
            strSQL = "select SHIFT_DESC,IS_FUND,IS_TAX from PPARA_SF,Companies_Countries  \r\n" +
            "where CompanyCode = '" + sCompanyValue + "'  and PPARA_SF.PROFILECODE=Companies_Countries.PROFILECODE ";
            flag2 = MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "PPARA_SF");
            #endregion
            #region "Open Shift table"
            strSQL = "select SHIFT_DESC,IS_FUND,IS_TAX from PPARA_SF,Companies_Countries  \r\n" +
            "where CompanyCode = '" + sCompanyValue + "'  and PPARA_SF.PROFILECODE=Companies_Countries.PROFILECODE ";
            flag2 = MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "PPARA_SF");
            #endregion
            #region "Open Standard Restday"
            // PAYPARA1 supplies the standard rest-day fund and tax flags for the fixed day-rate
            // codes in the loop, along with the MVC flag. The subquery must return a single
            // PROFILECODE for the company.
            strSQL = "SELECT RESTDAY_FUND,RESTDAY_TAX,MVC FROM PAYPARA1\r\n" +
            "WHERE PROFILECODE=(select PROFILECODE from Companies_Countries where CompanyCode='" + sCompanyValue + "')";
            flag2 = MultiCurrencyHelper.OpenTable(DbConn, strSQL, bWithTrans, "PPARA_RS");
            #endregion
            // sMVCFlag is the first row's MVC value, or null when the company has no PAYPARA1 row.
            // Null, empty or "0" make the loop skip NVC and BASICNVC lines.
            string sMVCFlag = DbConn.dbDataSet.Tables["PPARA_RS"].Rows.Count > 0 ? DbConn.dbDataSet.Tables["PPARA_RS"].Rows[0]["MVC"].ToString().Trim() : null;
            CompanynameAdapter objCompanyname = new CompanynameAdapter();

            #region "Temporary Table"
            // The keys are the Printby grouping column plus PAYCODE_SORT, giving one key per group
            // and paycode in each table. A Printby value other than these four letters leaves both
            // tables without a key.
            if (itemPayhis.Printby == "E")
            {
                keys = new DataColumn[2];
                keys[0] = dtTempPayment.Columns["EMP_NO"];
                keys[1] = dtTempPayment.Columns["PAYCODE_SORT"];
                dtTempPayment.PrimaryKey = keys;

                keys = new DataColumn[2];
                keys[0] = dtTempPaymentTable2.Columns["EMP_NO"];
                keys[1] = dtTempPaymentTable2.Columns["PAYCODE_SORT"];
                dtTempPaymentTable2.PrimaryKey = keys;
            }
            if (itemPayhis.Printby == "D")
            {
                keys = new DataColumn[2];
                keys[0] = dtTempPayment.Columns["DEPARTMENT"];
                keys[1] = dtTempPayment.Columns["PAYCODE_SORT"];
                dtTempPayment.PrimaryKey = keys;

                keys = new DataColumn[2];
                keys[0] = dtTempPaymentTable2.Columns["DEPARTMENT"];
                keys[1] = dtTempPaymentTable2.Columns["PAYCODE_SORT"];
                dtTempPaymentTable2.PrimaryKey = keys;
            }
            if (itemPayhis.Printby == "C")
            {
                keys = new DataColumn[2];
                keys[0] = dtTempPayment.Columns["COSTCENTER"];
                keys[1] = dtTempPayment.Columns["PAYCODE_SORT"];
                dtTempPayment.PrimaryKey = keys;

                keys = new DataColumn[2];
                keys[0] = dtTempPaymentTable2.Columns["COSTCENTER"];
                keys[1] = dtTempPaymentTable2.Columns["PAYCODE_SORT"];
                dtTempPaymentTable2.PrimaryKey = keys;
            }
            if (itemPayhis.Printby == "Y") 
            {
                keys = new DataColumn[2];
                keys[0] = dtTempPayment.Columns["COMPANY"];
                keys[1] = dtTempPayment.Columns["PAYCODE_SORT"];
                dtTempPayment.PrimaryKey = keys;

                keys = new DataColumn[2];
                keys[0] = dtTempPaymentTable2.Columns["COMPANY"];
                keys[1] = dtTempPaymentTable2.Columns["PAYCODE_SORT"];
                dtTempPaymentTable2.PrimaryKey = keys;
            }
            #endregion
            #region "Header Entry"
            if (DbConn.dbDataSet.Tables["TEMP"].Rows.Count > 0)
            {
                // This loop walks the sorted history lines in TEMP. Each line may be written to
                // table one, table two, or both, and several of the blocks below can fire for the
                // same line.
                for (int irow = 0; irow < DbConn.dbDataSet.Tables["TEMP"].Rows.Count; irow++)
                {
                    DataRow row = DbConn.dbDataSet.Tables["TEMP"].Rows[irow];
                    string sPayCode = row["PAYCODE_SORT"].ToString().Trim();
                    // FREQUENCY is never null because the SQL wraps it in ISNULL(...,0). It is the
                    // count written to table two for absence, shift, rest-day, overtime and NPL
                    // lines.
                    double pFrequency = double.Parse(row["FREQUENCY"].ToString());
                    string INTSORT = row["INTSORT"].ToString().Trim();
                    string sPeriod = row["PERIOD"].ToString().Trim();
                    // The month comes from characters five and six of PERIOD, so a period ending
                    // in 07 gives month 7, and the forced 'Y12' of the bonus queries gives 12. A
                    // shorter or non-numeric PERIOD throws.
                    int iMonth = int.Parse(sPeriod.Substring(4, 2));
                    string sTranstype = row["TRANSTYPE"].ToString().Trim();
                    string sEmpno = row["EMPCODE"].ToString().Trim();
                    string sShowPayCode = row["PAYCODE"].ToString().Trim();
                    string sCpf = row["IS_FUND"].ToString().Trim();
                    string sTax = row["IS_TAX"].ToString().Trim();
                    // Blank amounts count as 0. Anything else must parse as a double in the
                    // current culture.
                    double dEmp = row["AMT_EE"].ToString().Trim() == "" ? 0.0 : double.Parse(row["AMT_EE"].ToString().Trim());
                    double dEr = row["AMT_ER"].ToString().Trim() == "" ? 0.0 : double.Parse(row["AMT_ER"].ToString().Trim());
                    string sDepartment = row["DEPARTMENT"].ToString().Trim();
                    string sCostcentre = row["COSTCENTER"].ToString().Trim();
                    string sCompany = row["COMPANY"].ToString().Trim();
                    // A line is skipped when its paycode is one of the listed rates, totals,
                    // payment-method amounts or wage bases. NVC and BASICNVC are skipped only when
                    // the MVC flag is off: && binds tighter than ||, so that pair and the flag
                    // test form one alternative.
                    if (!((sShowPayCode == "HOURLY_RATE" || sShowPayCode == "NPL_AMT" || sShowPayCode == "SHIFTAMT")
                    || (sShowPayCode == "ABSENT_AMT"
                    || sShowPayCode == "TOTAL_ALLOWANCE"
                    || sShowPayCode == "TOTAL_DEDUCTION"
                    || sShowPayCode == "LATENESS_AMT"
                    || sShowPayCode == "ANLV_YTD"
                    || sShowPayCode == "SICKLV_YTD"
                    || sShowPayCode == "TOTAL_NPL"
                    || sShowPayCode == "DAILY_RATE"
                    || sShowPayCode == "OTAMT"
                    || sShowPayCode == "BANKAMT"
                    || sShowPayCode == "CASHAMT"
                    || sShowPayCode == "CHEQAMT"
                    || sShowPayCode == "TOTAL_BONUS"
                    || sShowPayCode == "HOURLY_RATE"
                    || sShowPayCode == "DAILY_RATE"
                    || sShowPayCode == "TOTAL_ALLOWANCE"
                    || sShowPayCode == "TOTAL_DEDUCTION"
                    || (sShowPayCode == "BASICNVC" || sShowPayCode == "NVC") && (string.IsNullOrEmpty(sMVCFlag) || sMVCFlag == "0")
                    || sShowPayCode == "TAX_WAGE_NORMAL"
                    || sShowPayCode == "TOTAL_SOCSO_WAGE")
                    || sShowPayCode == "TOTAL_TAX_WAGE"))
                    {
                        // Allowance lines show their DESC when one is set. Other codes are shown
                        // upper-cased with underscores as spaces, so a code GROSS_WAGE becomes
                        // GROSS WAGE, which is the form every comparison below expects.
                        if (sTranstype == "ALLOW" && row["DESC"].ToString().Trim() != "")
                        {
                            sShowPayCode = row["DESC"].ToString().Trim();
                        }
                        else
                        {
                            sShowPayCode = sShowPayCode.Trim().Replace('_', ' ').ToUpper();
                        }
                        // A fresh item per line carries the employee, group columns and flags into
                        // UpdateRecord. It is then reused for several writes, each overwriting
                        // Paycode, Sort and the amounts, so the order of those writes matters.
                        PayhisProfileItem forItem = new PayhisProfileItem();
                        forItem.EmpNo = sEmpno;
                        // Fund and tax flags come from the first match in this order. First
                        // PPARA_OT by OT_DESC, then PPARA_SF by SHIFT_DESC, then PPARA_RD by
                        // RESTDAY_TYPE for Singapore rest-day lines, then the standard PAYPARA1
                        // flags for the fixed day-rate codes, and finally the line's own ALLOWNCE
                        // flags.
                        DataRow[] drPaycode = DbConn.dbDataSet.Tables["PPARA_OT"].Select("OT_DESC ='" + row["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");
                        DataRow[] drShiftcode = DbConn.dbDataSet.Tables["PPARA_SF"].Select("SHIFT_DESC ='" + row["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");
                        if (drPaycode.Length != 0)
                        {
                            forItem.CPF = (drPaycode != null && drPaycode.Length != 0) ? drPaycode[0]["IS_FUND"].ToString() : "";
                            forItem.Tax = (drPaycode != null && drPaycode.Length != 0) ? drPaycode[0]["IS_TAX"].ToString() : "";
                        }
                        else if (drShiftcode.Length != 0)
                        {
                            forItem.CPF = (drShiftcode != null && drShiftcode.Length != 0) ? drShiftcode[0]["IS_FUND"].ToString() : "";
                            forItem.Tax = (drShiftcode != null && drShiftcode.Length != 0) ? drShiftcode[0]["IS_TAX"].ToString() : "";
                        }
                        else if (PayrollSession.Country == "SINGAPORE" && sTranstype == "RESTDAY")
                        {
                            DataRow[] drRestdaycode = DbConn.dbDataSet.Tables["PPARA_RD"].Select("RESTDAY_TYPE ='" + row["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");
                            
                            if (drRestdaycode.Length != 0)
                            {
                                forItem.CPF = (drRestdaycode != null && drRestdaycode.Length != 0) ? drRestdaycode[0]["RESTDAY_FUND"].ToString() : "";
                                forItem.Tax = (drRestdaycode != null && drRestdaycode.Length != 0) ? drRestdaycode[0]["RESTDAY_TAX"].ToString() : "";
                                forItem.Paycode = (drRestdaycode != null && drRestdaycode.Length != 0) ? drRestdaycode[0]["RD_DESC"].ToString() : sShowPayCode;
                            }
                        }
                        else if (sShowPayCode.Trim() == "0.5D DAY" || sShowPayCode.Trim() == "1.0D DAY" || sShowPayCode == "2.0D DAY"
                           || sShowPayCode.Trim() == "0.5LDAY#" || sShowPayCode.Trim() == "1.0LDAY#" || sShowPayCode == "2.0LDAY#" || sShowPayCode.Trim() == "1.5D DAY" || sShowPayCode == "1.5LDAY#")
                        {
                            forItem.CPF = DbConn.dbDataSet.Tables["PPARA_RS"].Rows.Count > 0 ? DbConn.dbDataSet.Tables["PPARA_RS"].Rows[0]["RESTDAY_FUND"].ToString() : "";
                            forItem.Tax = DbConn.dbDataSet.Tables["PPARA_RS"].Rows.Count > 0 ? DbConn.dbDataSet.Tables["PPARA_RS"].Rows[0]["RESTDAY_TAX"].ToString() : "";
                        }
                        else
                        {
                            forItem.CPF = sCpf;
                            forItem.Tax = sTax;
                        }
                        forItem.CPF2 = "O";
                        forItem.DepFrom = sDepartment;
                        forItem.CostcentreFrom = sCostcentre;
                        forItem.Company = sCompany;
                        // For Singapore rest days both the shown name and the key come from
                        // RD_DESC, so RESTDAY_TYPE codes sharing one description share one key.
                        // With no PPARA_RD match, neither Paycode nor PAYCODE_SORT is set.
                        if (PayrollSession.Country == "SINGAPORE" && sTranstype == "RESTDAY")
                        {
                            DataRow[] drRestdaycode = DbConn.dbDataSet.Tables["PPARA_RD"].Select("RESTDAY_TYPE ='" + row["PAYCODE"].ToString().Trim().Replace("'", "''") + "'");
                            if (drRestdaycode.Length != 0)
                            {
                                forItem.Paycode = (drRestdaycode != null && drRestdaycode.Length != 0) ? drRestdaycode[0]["RD_DESC"].ToString() : sShowPayCode;
                                forItem.PAYCODE_SORT = (drRestdaycode != null && drRestdaycode.Length != 0) ? drRestdaycode[0]["RD_DESC"].ToString() : sPayCode;
                            }
                        }
                        else
                        {
                            forItem.Paycode = sShowPayCode;
                            forItem.PAYCODE_SORT = sPayCode;
                        }
                        forItem.Transtype = sTranstype;
                        forItem.INTSORT = INTSORT;
                        // IS_TAX2 is null unless the paycode matched a PPARA_OT entry in the SQL
                        // subquery, in which case ToString yields an empty string.
                        forItem.Tax2 = (sTranstype == "ABSENT" ? "1" : row["IS_TAX2"].ToString().Trim()); //Absent entry always taxable; 07/07/2008
                        forItem.Printby = itemPayhis.Printby;
                        // This is the main branch for ordinary earnings and deductions. A line
                        // enters when its employee amount is non-zero, its type is neither
                        // OVERTIME nor starts with NPL, and it is not one of the fund totals, FWL
                        // or ANLV BAL. In addition, either its shown name lacks BONUSP or its
                        // PAYCODE_SORT has none of the bonus suffixes. Those other kinds are
                        // handled by the separate blocks after this one.
                        if ((!sShowPayCode.ToUpper().Contains("BONUSP") || (!sPayCode.Contains("CURRYEAR") && !sPayCode.Contains("NEXTYEAR") && !sPayCode.Contains("NEXTYEARCPFEE") && !sPayCode.Contains("CURRENTYEARCPFEE")))
                            && sShowPayCode != "FWL" && sShowPayCode != "ANLV BAL" && sShowPayCode != "TOTAL CPF" && sShowPayCode != "TOTAL EPF" && sShowPayCode != "TOTAL SOCSO" && sShowPayCode != "TOTAL EIS"
                            && !(sTranstype == "OVERTIME") && (sTranstype.Length < 3 || !(sTranstype.Substring(0, 3) == "NPL")) && dEmp != 0.0)
                        {

                            // Known totals get report labels and their own Sort code. CPF WAGE and
                            // EPF WAGE both sort as CPFTOTAL, Indonesia relabels some of them, and
                            // basic salary is always taxable in Tax2. Everything else sorts as an
                            // allowance.
                            if (sShowPayCode == "BASIC")
                            {
                                forItem.Paycode = "BASIC SALARY";
                                forItem.Sort = BASIC;
                                forItem.Tax2 = "1";
                            }
                            else if (sShowPayCode == "GROSS WAGE")
                            {
                                forItem.Paycode = "GROSS WAGES";
                                forItem.Sort = GROSS;
                            }
                            else if (sShowPayCode == "CPF WAGE" || sShowPayCode == "EPF WAGE")
                            {
                                forItem.Paycode = PayrollSession.Country == "INDONESIA" ? "TAXABLE INCOME" : sShowPayCode;
                                forItem.Sort = CPFTOTAL;
                            }
                            else if (sShowPayCode == "NETT WAGE")
                            {
                                forItem.Paycode = "NETT WAGES";
                                forItem.Sort = NETT;
                            }
                            else if (sShowPayCode == "CPFEMP")
                            {
                                forItem.Paycode = PayrollSession.Country == "INDONESIA" ? "EMPLOYEE JHT" : "EMPLOYEE CPF";
                                forItem.Sort = CPFEMPEE;
                            }
                            else if (sShowPayCode == "EPF EMP")
                            {
                                forItem.Paycode = "EMPLOYEE EPF";
                                forItem.Sort = CPFEMPEE;
                            }
                            else if (sShowPayCode == "SOCSO EMP")
                            {
                                forItem.Paycode = "EMPLOYEE SOCSO";
                                forItem.Sort = SOCSO;
                            }
                            else if (sShowPayCode == "EPFVOL EMP")
                            {
                                forItem.Paycode = "EMPLOYEE EPF VOL";
                                forItem.Sort = CPFVOL;
                            }
                            else
                            {
                                if (sShowPayCode == "NIGHT SHIFT")
                                    forItem.Tax2 = "1";
                                forItem.Sort = ALLOW;
                            }
                            // The employee amount is the value written to table one, for the month
                            // given by iMonth.
                            forItem.Amount = dEmp;
                            forItem.TotalAmount = dEmp;
                            // BASICNVC, VOLCPF, JKN and JMP are kept out of this write. VOLCPF and
                            // BASICNVC go only to table two below, and JKN and JMP are written to
                            // table one under employee labels, but only for Indonesia.
                            if (sShowPayCode != "BASICNVC" && sShowPayCode != "VOLCPF" && sShowPayCode != "JKN" && sShowPayCode != "JMP")
                                UpdateRecord(forItem, dtTempPayment, iMonth);
                            if (PayrollSession.Country == "INDONESIA")
                            {
                                if (sShowPayCode == "JKN")
                                {
                                    forItem.Paycode = "EMPLOYEE JKN";
                                    forItem.Sort = CPFEMPEE;
                                    UpdateRecord(forItem, dtTempPayment, iMonth);
                                }
                                if (sShowPayCode == "JMP")
                                {
                                    forItem.Paycode = "EMPLOYEE JP";
                                    forItem.Sort = CPFEMPEE;
                                    UpdateRecord(forItem, dtTempPayment, iMonth);
                                }
                            }
                            // Absence, shift and rest-day lines also write their FREQUENCY into
                            // table two under their own Sort, so table one holds the money and
                            // table two the count. TotalAmount still carries the money amount set
                            // above.
                            if (sTranstype == "ABSENT")
                            {
                                forItem.Amount = pFrequency;
                                forItem.Sort = ABSENT;
                                UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                            }
                            if (sTranstype == "SHIFT")
                            {
                                forItem.Amount = pFrequency;
                                forItem.Sort = SHIFT;
                                if (forItem.Paycode == "NIGHT SHIFT" && forItem.Transtype == "SHIFT") forItem.Tax2 = "1";
                                UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                            }
                            if (sTranstype == "RESTDAY")
                            {
                                forItem.Amount = pFrequency;
                                forItem.Sort = RD;
                                UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                            }
                        }
                        // Overtime bypasses the main branch and is written twice with Sort OT:
                        // first the amount to table one, then the FREQUENCY to table two.
                        if (sTranstype == "OVERTIME" && dEmp != 0.0)
                        {
                            forItem.Paycode = sShowPayCode;
                            forItem.Sort = OT;
                            forItem.Amount = dEmp;
                            forItem.TotalAmount = dEmp;

                            UpdateRecord(forItem, dtTempPayment, iMonth);
                            forItem.Amount = pFrequency;
                            UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                        }
                        // Types beginning with NPL are written the same way as overtime and are
                        // always taxable in Tax2. A type shorter than three characters is never
                        // treated as NPL.
                        if (sTranstype.Length >= 3 && sTranstype.Substring(0, 3) == "NPL" && dEmp != 0.0)
                        {
                            forItem.Paycode = sShowPayCode;
                            forItem.Sort = NPL;
                            forItem.Amount = dEmp;
                            forItem.TotalAmount = dEmp;
                            forItem.Tax2 = "1";
                            UpdateRecord(forItem, dtTempPayment, iMonth);
                            forItem.Amount = pFrequency;
                            UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                        }
                        // Voluntary fund lines go only to table two, first the employee share.
                        // These two writes are not gated on a non-zero amount, but zero rows are
                        // removed from table two at the end.
                        if (sShowPayCode == "VOLCPF")
                        {
                            forItem.Paycode = "EMPLOYEE VOL CPF";
                            forItem.Sort = CPFVOL;
                            forItem.Amount = dEmp;
                            forItem.TotalAmount = dEmp;
                            UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                        }
                        // The employer share gets PAYCODE_SORT VOLCPF_ER so that its key differs
                        // from the employee row just written into the same table.
                        if (sShowPayCode == "VOLCPF")
                        {
                            forItem.PAYCODE_SORT = "VOLCPF_ER";
                            forItem.Paycode = "EMPLOYER VOL CPF";
                            forItem.Sort = CPFVOLER;
                            forItem.Amount = dEr;
                            forItem.TotalAmount = dEr;
                            UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                        }
                        // Fund totals go to table two under TOTAL_FUND, outside Indonesia only and
                        // only when non-zero.
                        if ((sShowPayCode == "TOTAL CPF" || sShowPayCode == "TOTAL EPF") && PayrollSession.Country != "INDONESIA" && dEmp != 0.0)
                        {
                            forItem.Paycode = sShowPayCode;
                            forItem.Sort = TOTAL_FUND;
                            forItem.Amount = dEmp;
                            forItem.TotalAmount = dEmp;
                            UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                        }
                        if (sShowPayCode == "TOTAL EIS" && PayrollSession.Country != "INDONESIA" && dEmp != 0.0)
                        {
                            forItem.Paycode = sShowPayCode;
                            forItem.Sort = TOTAL_FUND;
                            forItem.Amount = dEmp;
                            forItem.TotalAmount = dEmp;
                            UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                        }
                        if (sShowPayCode == "TOTAL SOCSO" && PayrollSession.Country != "INDONESIA" && dEmp != 0.0)
                        {
                            forItem.Paycode = sShowPayCode;
                            forItem.Sort = TOTAL_FUND;
                            forItem.Amount = dEmp;
                            forItem.TotalAmount = dEmp;
                            UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                        }
                        // In Indonesia FWL is shown as FUNCTION, while ANLV BAL is always shown as
                        // MSO. Both go to table two.
                        if (sShowPayCode == "FWL" && dEmp != 0.0)
                        {
                            forItem.Paycode = PayrollSession.Country == "INDONESIA" ? "FUNCTION" : "FWL";

                            forItem.Amount = dEmp;
                            forItem.TotalAmount = dEmp;
                            forItem.Sort = FUNC;

                            UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                        }
                        if (sShowPayCode == "ANLV BAL" && dEmp != 0.0)
                        {
                            forItem.Paycode = "MSO";
                            forItem.Amount = dEmp;
                            forItem.TotalAmount = dEmp;
                            forItem.Sort = MSO;
                            UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                        }
                        // SDF and HRD use the employer amount, not the employee one, and are
                        // written only when that amount is non-zero.
                        if ((sShowPayCode == "SDF" || sShowPayCode == "HRD") && dEr != 0.0)
                        {
                            forItem.Paycode = PayrollSession.Country == "INDONESIA" ? "JAMINAN KESEHATAN JST" : sShowPayCode;
                            forItem.Amount = dEr;
                            forItem.TotalAmount = dEr;
                            forItem.Sort = HRD;
                            UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                        }
                        // Employer shares of the fund codes go to table two under CPFER, SOCSOER
                        // or CPFVOLER when non-zero. They keep the line's PAYCODE_SORT, which does
                        // not clash because the matching employee share went to table one.
                        if (sShowPayCode == "CPFEMP")
                        {
                            if (dEr != 0.0)
                            {
                                forItem.Paycode = PayrollSession.Country == "INDONESIA" ? "EMPLOYER JHT" : "EMPLOYER CPF";
                                forItem.Amount = dEr;
                                forItem.Sort = CPFER;
                                forItem.TotalAmount = dEr;
                                UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                            }
                        }
                        if (PayrollSession.Country == "INDONESIA")
                        {
                            if (sShowPayCode == "JKN")
                            {
                                if (dEr != 0.0)
                                {
                                    forItem.Paycode = "EMPLOYER JKN";
                                    forItem.Amount = dEr;
                                    forItem.Sort = CPFER;
                                    forItem.TotalAmount = dEr;
                                    UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                                }
                            }
                            if (sShowPayCode == "JMP")
                            {
                                if (dEr != 0.0)
                                {
                                    forItem.Paycode = "EMPLOYER JP";
                                    forItem.Amount = dEr;
                                    forItem.Sort = CPFER;
                                    forItem.TotalAmount = dEr;
                                    UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                                }
                            }
                        }

                        if (sShowPayCode == "EPF EMP")
                        {
                            if (dEr != 0.0)
                            {
                                forItem.Paycode = "EMPLOYER EPF";
                                forItem.Amount = dEr;
                                forItem.Sort = CPFER;
                                forItem.TotalAmount = dEr;
                                UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                            }
                        }
                        if (sShowPayCode == "SOCSO EMP")
                        {
                            if (dEr != 0.0)
                            {
                                forItem.Paycode = "EMPLOYER SOCSO";
                                forItem.Amount = dEr;
                                forItem.Sort = SOCSOER;
                                forItem.TotalAmount = dEr;
                                UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                            }
                        }
                        if (sShowPayCode == "EPFVOL EMP")
                        {
                            if (dEr != 0.0)
                            {
                                forItem.Paycode = "EMPLOYER EPF VOL";
                                forItem.Amount = dEr;
                                forItem.Sort = CPFVOLER;
                                forItem.TotalAmount = dEr;
                                UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                            }
                        }
                        // Gross wage is also written to table two, although rows named GROSS WAGE
                        // are removed from table two near the end.
                        if (sShowPayCode == "GROSS WAGE" && dEmp != 0.0)
                        {
                            forItem.Paycode = "GROSS WAGE";
                            forItem.Sort = GROSS;
                            forItem.Amount = dEmp;
                            forItem.TotalAmount = dEmp;
                            UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                        }
                        // NVC and BASICNVC reach these blocks only when the MVC flag is on, and
                        // they are shown as MVC$ and BASICNVC$ in table two.
                        if (sShowPayCode == "NVC" && dEmp != 0.0)
                        {
                            forItem.Paycode = "MVC$";
                            forItem.Sort = NVC;
                            forItem.Amount = dEmp;
                            forItem.TotalAmount = dEmp;
                            UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                        }
                        if (sShowPayCode == "BASICNVC" && dEmp != 0.0)
                        {
                            forItem.Paycode = "BASICNVC$";
                            forItem.Sort = BASICNVC;
                            forItem.Amount = dEmp;
                            forItem.TotalAmount = dEmp;
                            UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                        }
                        // Bonus-split lines take their Sort from the PAYCODE_SORT suffix, tested
                        // in this order: CURRYEAR, then NEXTYEARCPFEE, then CURRENTYEARCPFEE, with
                        // NEXTYEAR as the default. A key ending in _NEXTYEARCPFEE must be caught
                        // before the default because it also contains NEXTYEAR. For example,
                        // BONUSP_NEXTYEARCPFEE gives BONUS_NEXTYEARCPFEE, while BONUSP_NEXTYEAR
                        // falls through to BONUS_NEXTYEAR.
                        if (sShowPayCode.ToUpper().Contains("BONUSP") && (sPayCode.Contains("CURRYEAR") || sPayCode.Contains("NEXTYEAR") || sPayCode.Contains("NEXTYEARCPFEE") || sPayCode.Contains("CURRENTYEARCPFEE")) && dEmp != 0)
                        {
                            forItem.Sort = forItem.PAYCODE_SORT.Contains("CURRYEAR") ? BONUS_CURRYEAR : forItem.PAYCODE_SORT.Contains("NEXTYEARCPFEE") ? BONUS_NEXTYEARCPFEE : forItem.PAYCODE_SORT.Contains("CURRENTYEARCPFEE") ? BONUS_CURRENTYEARCPFEE : BONUS_NEXTYEAR;
                            forItem.Amount = dEmp;
                            forItem.TotalAmount = dEmp;
                            UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                        }


                    }
                }
            }
            #endregion


            #region "TEMP1"
            // TEMP1 reads the YTDEMPL fund-wage totals for each employee, period and cycle, with
            // TotalAllowance taken from the TOTAL_ALLOWANCE line of the same run. The join to
            // P_HTRX yields one row per history line, and DISTINCT folds identical rows together.
            // IS_FUND and IS_TAX are selected as empty strings.
            strSQL = "SELECT DISTINCT a.EMP_CODE,P_HTRX.PERIOD,ISNULL(" + Query.Decrypt("CPFOWWAGE", PayrollSession.IsEncrypt) + " ,0) CPFOWWAGE, \r\n" +
            "ISNULL((select ISNULL(" + Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt) + " ,0) from P_HTRX P where P.EMPCODE=P_HTRX.EMPCODE \r\n" +
            "AND P.PERIOD=P_HTRX.PERIOD and P.CYCLE=P_HTRX.CYCLE and P.PAYCODE='TOTAL_ALLOWANCE' and P.TRIAL_RUN=P_HTRX.TRIAL_RUN),0) TotalAllowance,\r\n" +
            "ISNULL(" + Query.Decrypt("CPFAWWAGE", PayrollSession.IsEncrypt) + ",0) CPFAWWAGE, ISNULL(" + Query.Decrypt("ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + " ,0) ACTUAL_AW_PAID, '' IS_FUND, '' IS_TAX,a.CYCLE,DEPARTMENT,COSTCENTER,COMPANY from EMPLOYEE,YTDEMPL a,P_HTRX left outer join EMP_ALW c ON P_HTRX.PAYCODE=c.ALLOW_CODE and P_HTRX.EMPCODE=c.EMP_NO where a.CYCLE=P_HTRX.CYCLE and a.PERIOD = P_HTRX.PERIOD and a.EMP_CODE=P_HTRX.EMPCODE and EMPLOYEE.EMP_NO=P_HTRX.EMPCODE " + (itemPayhis.ExcludeIR21 == "1" ? "\r\nAND EMPLOYEE.EMP_NO NOT IN (select EMP_NO from EMPMISC where IR21='1')\r\n" : "") +
            "and P_HTRX.PERIOD between '" + sPeriodFromValue + "' and '" + sPeriodToValue + "' ";

            // These are the same trial-run and paycode exclusions as the main query, without
            // JHT_EE and JHT_ER.
            strSQL += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n" +
"AND P_HTRX.PAYCODE NOT IN (" + this.sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR', 'RESTAMT','TOTAL_GROSS_WAGE') \r\n";

            strSQL += "AND P_HTRX.CYCLE IN ('" + sCycleValue + "')\r\n";
            // The filters mirror those of the main query, with two differences. Department mode
            // uses a single equality when DepFrom equals DepTo, and ReportEngine.UQuery takes the
            // place of the EMSGlobal restriction.
            if (itemPayhis.Printby.Trim() == "E")
            {
                strSQL += "and P_HTRX.EMPCODE between '" + sEmpNoFromValue + "' and '" + sEmpNoToValue + "' ";
            }
            if (itemPayhis.Printby.Trim() == "D")
            {
                if (itemPayhis.DepFrom.Trim() == itemPayhis.DepTo.Trim())
                {
                    strSQL += " and P_HTRX.DEPARTMENT='" + sDepFromValue + "' ";
                }
                else
                {

                    string department2 = System.Web.HttpContext.Current.Session["PayHistory_Department"].ToString();
                    strSQL += " and P_HTRX.DEPARTMENT IN (" + department2 + ") ";
                }
            }
            if (itemPayhis.Printby.Trim() == "C")
            {
                if (itemPayhis.CostcentreFrom.Trim() == itemPayhis.CostcentreTo.Trim())
                {
                    strSQL += " and P_HTRX.COSTCENTER='" + sCostcentreFromValue + "' ";
                }
                else
                {
                    string costCentre = System.Web.HttpContext.Current.Session["PayHistory_CostCentre"].ToString();
                    strSQL += " and P_HTRX.COSTCENTER IN (" + costCentre + ") ";
                }
            }
            if (itemPayhis.Printby == "Y" && itemPayhis.ExportFlag != "1")
            {
                strSQL = strSQL + " and P_HTRX.COMPANY= '" + sCompanyValue + "' ";
            }
            if (itemPayhis.Printby.Trim() == "Y" && itemPayhis.ExportFlag == "1")
            {
                System.Data.DataTable dtCompanyReport = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).ReportPaging;
                if (dtCompanyReport.Rows.Count > 0)
                {
                    string sCompanyList = "";
                    for (int k = 0; k < dtCompanyReport.Rows.Count; k++)
                        sCompanyList = sCompanyList + dtCompanyReport.Rows[k]["CmpCode"].ToString().Trim().Replace("'", "''") + "','";
                    sCompanyList = sCompanyList.Substring(0, sCompanyList.Length - 3);
                    strSQL += " and P_HTRX.COMPANY IN ('" + sCompanyList + "') ";
                }
            }
            if (sIsWageHIde == "Y")
            {
                strSQL += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sIsWageHIde == "Q")
            {
                strSQL = strSQL + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + sWQUERY + ") ";
            }
            strSQL += ReportEngine.UQuery();
            if (((PayrollToken)System.Web.HttpContext.Current.Session["PayrollToken"]).XQuery != "")
                strSQL += ((PayrollToken)System.Web.HttpContext.Current.Session["PayrollToken"]).XQuery;
            if (((PayrollToken)System.Web.HttpContext.Current.Session["PayrollToken"]).QueryParamEMP != "")
                strSQL += ((PayrollToken)System.Web.HttpContext.Current.Session["PayrollToken"]).QueryParamEMP;
            // TEMP1 is loaded with DbConn.OpenTable instead of MultiCurrencyHelper, and this
            // result is what the method returns.
            flag2 = DbConn.OpenTable(strSQL, bWithTrans, "TEMP1");

            // In employee mode, drTempPayment holds the employee's NETT WAGES row from table one.
            // In other modes it stays null, and every use tests Printby first, so the null array
            // is never read.
            DataRow[] drTempPayment = null;
            for (int irow = 0; irow < DbConn.dbDataSet.Tables["TEMP1"].Rows.Count; irow++)
            {
                DataRow row = DbConn.dbDataSet.Tables["TEMP1"].Rows[irow];
                PayhisProfileItem forItem = new PayhisProfileItem();
                forItem.DepFrom = row["DEPARTMENT"].ToString().Trim();
                forItem.CostcentreFrom = row["COSTCENTER"].ToString().Trim();
                forItem.Company = row["COMPANY"].ToString().Trim();
                string sPeriod = row["PERIOD"].ToString();
                // The month index is taken from PERIOD exactly as in the first loop.
                int iMonth = int.Parse(sPeriod.Substring(4, 2));

                if (itemPayhis.Printby == "E")
                    drTempPayment = dtTempPayment.Select("EMP_NO='" + row["EMP_CODE"].ToString().Trim().Replace("'", "''") + "' and PAYCODE='NETT WAGES'");

                // OW and AW rows are added outside Indonesia and Malaysia only. Each is written
                // when, in employee mode, the employee has a net-wage row, or when TotalAllowance
                // is positive, or when its own amount is non-zero.
                if (PayrollSession.Country != "INDONESIA" && PayrollSession.Country != "MALAYSIA")
                {
                    forItem.EmpNo = row["EMP_CODE"].ToString().Trim();
                    forItem.Paycode = "CPF Ordinary Wages".ToUpper().Trim();
                    forItem.PAYCODE_SORT = "CPF Ordinary Wages".ToUpper().Trim();
                    forItem.CPF = row["IS_FUND"].ToString().Trim();
                    forItem.Tax = row["IS_TAX"].ToString().Trim();
                    forItem.Amount = double.Parse(row["CPFOWWAGE"].ToString());
                    forItem.TotalAmount = double.Parse(row["CPFOWWAGE"].ToString());
                    forItem.Sort = CPF_OW;
                    forItem.Printby = itemPayhis.Printby;

                    if (itemPayhis.Printby == "E" && drTempPayment.Length != 0)
                        UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                    else if (double.Parse(row["TotalAllowance"].ToString()) > 0)
                        UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                    else if (double.Parse(row["CPFOWWAGE"].ToString()) != 0)
                        UpdateRecord(forItem, dtTempPaymentTable2, iMonth);

                    forItem.EmpNo = row["EMP_CODE"].ToString().Trim();
                    forItem.Paycode = "CPF Additional Wages".ToUpper().Trim();
                    forItem.PAYCODE_SORT = "CPF Additional Wages".ToUpper().Trim();
                    forItem.CPF = row["IS_FUND"].ToString().Trim();
                    forItem.Tax = row["IS_TAX"].ToString().Trim();
                    forItem.Amount = double.Parse(row["CPFAWWAGE"].ToString());
                    forItem.TotalAmount = double.Parse(row["CPFAWWAGE"].ToString());
                    forItem.Sort = CPF_AW;
                    forItem.Printby = itemPayhis.Printby;

                    if (itemPayhis.Printby == "E" && drTempPayment.Length != 0)
                        UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                    else if (double.Parse(row["TotalAllowance"].ToString()) > 0)
                        UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                    else if (double.Parse(row["CPFAWWAGE"].ToString()) != 0)
                        UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                }
                // Earned OW is CPFOWWAGE capped at the value GetCPFParameter returns for the
                // period. For example, 8000 with a cap of 6000 gives 6000, while 4500 stays 4500.
                double cpfWage_Earned;
                if (double.Parse(row["CPFOWWAGE"].ToString()) > GetCPFParameter(row["PERIOD"].ToString().Trim()))
                    cpfWage_Earned = GetCPFParameter(row["PERIOD"].ToString().Trim());
                else
                    cpfWage_Earned = double.Parse(row["CPFOWWAGE"].ToString());


                // The earned rows are written for every country, reusing the same item with new
                // labels and Sort codes under the same three-way condition.
                forItem.EmpNo = row["EMP_CODE"].ToString().Trim();
                forItem.Paycode = "Earned CPF Ordinary Wages".ToUpper().Trim();
                forItem.PAYCODE_SORT = "Earned CPF Ordinary Wages".ToUpper().Trim();
                forItem.CPF = row["IS_FUND"].ToString().Trim();
                forItem.Tax = row["IS_TAX"].ToString().Trim();
                forItem.Amount = cpfWage_Earned;
                forItem.TotalAmount = cpfWage_Earned;
                forItem.Sort = EARNED_OW;
                forItem.Printby = itemPayhis.Printby;

                if (itemPayhis.Printby == "E" && drTempPayment.Length != 0)
                    UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                else if (double.Parse(row["TotalAllowance"].ToString()) > 0)
                    UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                else if (double.Parse(row["CPFOWWAGE"].ToString()) != 0)
                    UpdateRecord(forItem, dtTempPaymentTable2, iMonth);




                forItem.EmpNo = row["EMP_CODE"].ToString().Trim();
                forItem.Paycode = "Earned CPF Additional Wages".ToUpper().Trim();
                forItem.PAYCODE_SORT = "Earned CPF Additional Wages".ToUpper().Trim();
                forItem.CPF = row["IS_FUND"].ToString().Trim();
                forItem.Tax = row["IS_TAX"].ToString().Trim();
                // Earned AW is ACTUAL_AW_PAID as loaded, with no cap applied here.
                forItem.Amount = double.Parse(row["ACTUAL_AW_PAID"].ToString());
                forItem.TotalAmount = double.Parse(row["ACTUAL_AW_PAID"].ToString());
                forItem.Sort = EARNED_AW;
                forItem.Printby = itemPayhis.Printby;

                if (itemPayhis.Printby == "E" && drTempPayment.Length != 0)
                    UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                else if (double.Parse(row["TotalAllowance"].ToString()) > 0)
                    UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                else if (double.Parse(row["ACTUAL_AW_PAID"].ToString()) != 0)
                    UpdateRecord(forItem, dtTempPaymentTable2, iMonth);




                // The combined row is ACTUAL_AW_PAID plus the capped OW, for example 1500 + 6000 =
                // 7500. Without a net-wage row or allowance, it is written when either part is
                // non-zero.
                forItem.EmpNo = row["EMP_CODE"].ToString().Trim();
                forItem.Paycode = "Earned CPF Wages (OW + AW)".ToUpper().Trim();
                forItem.PAYCODE_SORT = "Earned CPF Wages (OW + AW)".ToUpper().Trim();
                forItem.CPF = row["IS_FUND"].ToString().Trim();
                forItem.Tax = row["IS_TAX"].ToString().Trim();
                forItem.Amount = double.Parse(row["ACTUAL_AW_PAID"].ToString()) + cpfWage_Earned;
                forItem.TotalAmount = double.Parse(row["ACTUAL_AW_PAID"].ToString()) + cpfWage_Earned;
                forItem.Sort = EARNED_TOTAL;
                forItem.Printby = itemPayhis.Printby;

                if (itemPayhis.Printby == "E" && drTempPayment.Length != 0)
                    UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                else if (double.Parse(row["TotalAllowance"].ToString()) > 0)
                    UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
                else if (double.Parse(row["ACTUAL_AW_PAID"].ToString()) != 0 || double.Parse(row["CPFOWWAGE"].ToString()) != 0)
                    UpdateRecord(forItem, dtTempPaymentTable2, iMonth);
            }
            #endregion

            #region "Temp"

            // Table one is copied in INTSORT then PAYCODE order. ToTable keeps the source table's
            // name, sTableName.
            DataTable dtTemp2 = new DataTable(sTableName);
            DataView Dv = new DataView(dtTempPayment);
            Dv.Sort = "INTSORT,PAYCODE";
            dtTemp2 = Dv.ToTable();

            // Summary rows are added to table two under SUMMARY. The new-salary rows are added
            // only in employee mode, and the OW and AW fund rows only in employee mode for
            // Singapore.
            FillRowsInAdvance(ref dtTempPaymentTable2, SUMMARY, itemPayhis);
            FillEmployeeCount(ref dtTempPaymentTable2, SUMMARY, itemPayhis);
            if (itemPayhis.Printby == "E")
            {
                FillNew_Salary(ref dtTempPaymentTable2, SUMMARY, itemPayhis);
                if (PayrollSession.Country == "SINGAPORE")
                {
                    FillOWCPFEMPEE(ref dtTempPaymentTable2, SUMMARY, itemPayhis);
                    FillOWCPFEMPER(ref dtTempPaymentTable2, SUMMARY, itemPayhis);
                    FillAWCPFEMPEE(ref dtTempPaymentTable2, SUMMARY, itemPayhis);
                    FillAWCPFEMPER(ref dtTempPaymentTable2, SUMMARY, itemPayhis);
                }
            }
            if (!itemPayhis.ExcludeLeave)
            {
                FillSickLeaveCount(ref dtTempPaymentTable2, SUMMARY, itemPayhis);
                FillAnnualLeaveCount(ref dtTempPaymentTable2, SUMMARY, itemPayhis);
            }
            FillAverageGrossWage(ref dtTempPaymentTable2, SUMMARY, itemPayhis);
            if (showOT)
                FillTotalOT(ref dtTempPaymentTable2, SUMMARY, itemPayhis);

            // Rows that are zero in all twelve months and rows whose PAYCODE is GROSS WAGE are
            // removed from table two. As a result, the GROSS WAGE rows written in the first loop
            // do not reach the output.
            DataRow[] drGrossWage = dtTempPaymentTable2.Select("Paycode= 'GROSS WAGE'");
            DataRow[] drZeroAmount = dtTempPaymentTable2.Select("AMOUNT1= 0 AND AMOUNT2 = 0 AND AMOUNT3= 0 AND AMOUNT4= 0 AND AMOUNT5= 0 AND AMOUNT6= 0 AND AMOUNT7= 0 AND AMOUNT8= 0 AND AMOUNT9= 0 AND AMOUNT10= 0 AND AMOUNT11= 0 AND AMOUNT12= 0");
            if (drZeroAmount.Length != 0)
            {
                foreach (DataRow drRemove in drZeroAmount)
                {
                    dtTempPaymentTable2.Rows.Remove(drRemove);
                }
            }
            if (drGrossWage.Length != 0)
            {
                foreach (DataRow drRemove in drGrossWage)
                {
                    dtTempPaymentTable2.Rows.Remove(drRemove);
                }
            }

            // Table two is copied in IDSORT order under sTableName2, and both copies are added to
            // the dataset. Tables.Add throws if tables of those names are already present, so the
            // method cannot run twice on the same dataset without removing them first.
            DataTable dtTemp3 = new DataTable(sTableName2);
            Dv = new DataView(dtTempPaymentTable2);
            Dv.Sort = "IDSORT";
            dtTemp3 = Dv.ToTable();

            DbConn.dbDataSet.Tables.Add(dtTemp2);
            DbConn.dbDataSet.Tables.Add(dtTemp3);
            #endregion

            // Each DEPARTMENT, COSTCENTER and COMPANY code in both output tables gets its
            // description appended when a lookup finds one. A code X with description Y becomes
            // X(Y), and three lookups run per row.
            string sDesc = "";
            for (int iIndex = 0; iIndex < dtTemp2.Rows.Count; iIndex++)
            {
                DataRow row = dtTemp2.Rows[iIndex];
                sDesc = objCompanyname.GetDescription(ref DbConn, bWithTrans, row["DEPARTMENT"].ToString().Trim(), "DEP");
                if (sDesc != "") row["DEPARTMENT"] = row["DEPARTMENT"].ToString().Trim() + "(" + sDesc + ")";
                sDesc = objCompanyname.GetDescription(ref DbConn, bWithTrans, row["COSTCENTER"].ToString().Trim(), "CST");
                if (sDesc != "") row["COSTCENTER"] = row["COSTCENTER"].ToString().Trim() + "(" + sDesc + ")";
                sDesc = objCompanyname.GetCompanyName(ref DbConn, bWithTrans, row["COMPANY"].ToString().Trim());
                if (sDesc != "") row["COMPANY"] = row["COMPANY"].ToString().Trim() + "(" + sDesc + ")";
            }
            for (int iIndex = 0; iIndex < dtTemp3.Rows.Count; iIndex++)
            {
                DataRow row = dtTemp3.Rows[iIndex];
                sDesc = objCompanyname.GetDescription(ref DbConn, bWithTrans, row["DEPARTMENT"].ToString().Trim(), "DEP");
                if (sDesc != "") row["DEPARTMENT"] = row["DEPARTMENT"].ToString().Trim() + "(" + sDesc + ")";
                sDesc = objCompanyname.GetDescription(ref DbConn, bWithTrans, row["COSTCENTER"].ToString().Trim(), "CST");
                if (sDesc != "") row["COSTCENTER"] = row["COSTCENTER"].ToString().Trim() + "(" + sDesc + ")";
                sDesc = objCompanyname.GetCompanyName(ref DbConn, bWithTrans, row["COMPANY"].ToString().Trim());
                if (sDesc != "") row["COMPANY"] = row["COMPANY"].ToString().Trim() + "(" + sDesc + ")";
            }

            return flag2;
        }

        /// <summary>
        /// Escapes a cycle list whose entries are already joined by ',', doubling quotes inside
        /// each entry while keeping the separators, so the result fits between the outer quotes of
        /// IN('...'). For example, A','B stays A','B and an entry O'K becomes O''K. A null list
        /// returns null, which adds nothing when concatenated.
        /// </summary>
        private static string QuoteCycleList(string sCycle)
        {
            if (sCycle == null)
                return null;
            string[] parts = sCycle.Split(new string[] { "','" }, System.StringSplitOptions.None);
            for (int i = 0; i < parts.Length; i++)
                parts[i] = parts[i].Replace("'", "''");
            return string.Join("','", parts);
        }
    }
}
