/*
 * Runs the checks and clean-up that surround a payroll run, working through the page's DB helper.
 * Each method builds SQL whose placeholders come from DB.GetParamSyntax(), binds values from a
 * dictionary, and runs it through DB. On failure most methods copy DB.ErrMsg into this.ErrMsg.
 * Results come back as a bool plus ref arguments, or as a returned table. The validation methods
 * only collect employees, pay groups or codes that fail a check; the caller decides what to do
 * with them.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.PayrollCore.Connection;
using System.Collections.Generic;
using Lorrerex.PayrollCore;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollRunAdapter : BasePage
    {
        /// <summary>
        /// Replaces the PAYROLL_SERVICE row keyed by USERID, PERIOD and CYCLE. The DELETE runs
        /// first, so the INSERT leaves one row per key. The same dParams feeds both statements and
        /// needs every placeholder they use. Both run with false for the transaction flag. If the
        /// insert fails after the delete succeeded, the earlier row is already gone and the method
        /// returns false.
        /// </summary>
        public bool InsertServiceParameter(Dictionary<string, object> dParams)
        {
            string SQL = "DELETE FROM PAYROLL_SERVICE WHERE USERID=" + DB.GetParamSyntax() + "USERID AND PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE";
            if (!DB.ExecuteNonQuery(SQL,false,dParams))
            {
                this.ErrMsg = DB.ErrMsg;
                return false;
            }

            // Each of the sixteen columns, the three key columns among them, is bound to a
            // placeholder of the same name, so dParams needs an entry for each one.
            SQL = @"INSERT INTO PAYROLL_SERVICE 
 (USERID,PERIOD,CYCLE,QUERY,XQUERY,UQUERY,BATCH_CODE,START_TIME,END_TIME,PROCESS_TYPE,LOG_MESSAGE,SEND_EMAIL,INTERVAL_TIME,INTERVAL_TYPE,PROGRESS,IS_SERVICE_REQUEST)
 VALUES 
 (" + DB.GetParamSyntax() + @"USERID," + DB.GetParamSyntax() + @"PERIOD," + DB.GetParamSyntax() + @"CYCLE,
 " + DB.GetParamSyntax() + @"QUERY," + DB.GetParamSyntax() + @"XQUERY," + DB.GetParamSyntax() + @"UQUERY," + DB.GetParamSyntax() + @"BATCH_CODE," + DB.GetParamSyntax() + @"START_TIME,
" + DB.GetParamSyntax() + @"END_TIME," + DB.GetParamSyntax() + @"PROCESS_TYPE," + DB.GetParamSyntax() + @"LOG_MESSAGE,
" + DB.GetParamSyntax() + @"SEND_EMAIL," + DB.GetParamSyntax() + @"INTERVAL_TIME," + DB.GetParamSyntax() + @"INTERVAL_TYPE,
" + DB.GetParamSyntax() + @"PROGRESS," + DB.GetParamSyntax() + @"IS_SERVICE_REQUEST)";
            if (!DB.ExecuteNonQuery(SQL,false,dParams)) 
            {
                this.ErrMsg = DB.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the BATCH row for a batch group, period and cycle and hands back its trimmed
        /// QUERY_DATA through BQuery. The inputs are trimmed before binding, so none may be null.
        /// With no matching row, BQuery keeps the caller's value and the result is still true. With
        /// several rows, only the first one read is used.
        /// </summary>
        public bool GetBQuery(string BatchGroup, string Period, string Cycle, ref string BQuery)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            // Keys here carry the GetParamSyntax() prefix, the same form as the placeholders in
            // the SQL text.
            dParam.Add(DB.GetParamSyntax() + "BATCH_GROUP", BatchGroup.Trim());
            dParam.Add(DB.GetParamSyntax() + "PERIOD", Period.Trim());
            dParam.Add(DB.GetParamSyntax() + "CYCLE", Cycle.Trim());
            string SQL = "SELECT * FROM BATCH WHERE PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE = " + DB.GetParamSyntax() + "CYCLE AND BATCH_GROUP = " + DB.GetParamSyntax() + "BATCH_GROUP;";
            if (!DB.FillTable(SQL, false,ref dt, dParam))
            {
                this.ErrMsg = DB.ErrMsg;
                return false;
            }
            if (dt != null && dt.Rows.Count > 0)
                BQuery = dt.Rows[0]["QUERY_DATA"].ToString().Trim();
            return true;
        }

        /// <summary>
        /// Fills dt with employees who have YTDEMPL rows for a period after the year-month of their
        /// LAST_PAYMENT_DATE, from Period onward. Results are grouped by employee, period and
        /// cycle, with a count per group. dt is replaced with a new table before the read, even if
        /// the read then fails. ALL_QUERY is appended verbatim to the WHERE clause, so it must be
        /// empty or begin with a conjunction such as AND.
        /// </summary>
        public bool GetIncorrectPayrollEmployee(string BatchGroup, string Period, ref DataTable dt,string ALL_QUERY,bool bTrans)
        {

            dt = new DataTable();
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(DB.GetParamSyntax() +"BATCH_GROUP",BatchGroup.Trim());
            dParam.Add(DB.GetParamSyntax() +"PERIOD", Period.Trim());
            // Style 120 renders yyyy-mm-dd, so CHAR(4) keeps the year; style 101 renders
            // mm/dd/yyyy, so CHAR(2) keeps the month. A payment in month 05 of year yyyy becomes
            // 'yyyy05'. A YTDEMPL PERIOD of 'yyyy06' then passes the string comparison, while
            // 'yyyy05' does not.
            string SQL = @"SELECT COUNT(P.ID),EMP_NO,EMP_NAME,TERMINATION_DATE,LAST_PAYMENT_DATE,P.PERIOD,P.CYCLE 
 FROM YTDEMPL P,EMPLOYEE
 WHERE P.PERIOD > CONVERT(CHAR(4), LAST_PAYMENT_DATE, 120) + CONVERT(CHAR(2), LAST_PAYMENT_DATE, 101) 
 AND EMP_NO = P.EMP_CODE 
 AND P.PERIOD >= " + DB.GetParamSyntax() + @"PERIOD 
 AND (LAST_PAYMENT_DATE IS NOT NULL OR LAST_PAYMENT_DATE <> '') 
 AND (TERMINATION_DATE IS NOT NULL OR TERMINATION_DATE <> '') 
 AND LAST_PAYMENT_DATE > '1900-01-01' 
 AND EMP_NO <> '' " + ALL_QUERY + @"
 GROUP BY EMP_NO,EMP_NAME,TERMINATION_DATE,LAST_PAYMENT_DATE,P.PERIOD,P.CYCLE  ";

            if (!DB.FillTable(SQL,bTrans,ref dt, dParam))
            {
                this.ErrMsg = DB.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes one employee's results for a period and cycle by sending five statements in a
        /// single ExecuteNonQuery call. Rows in P_HTRX, BANKTRX and YTDEMPL are deleted. LEAV_TRX
        /// and MEDICAL rows keep existing, but their period and cycle columns are set to empty
        /// strings. All four inputs are trimmed first and must not be null.
        /// </summary>
        public  bool DeleteIncorrectPayrollEmployee(string EmpNo,string Period,string Cycle,string BatchGroup,bool bTrans)
        {
             Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(DB.GetParamSyntax() +"BATCH_GROUP",BatchGroup.Trim());
            dParam.Add(DB.GetParamSyntax() +"EMP_NO", EmpNo.Trim());
            dParam.Add(DB.GetParamSyntax() +"PERIOD", Period.Trim());
            dParam.Add(DB.GetParamSyntax() +"CYCLE", Cycle.Trim());
            // Every statement ends with a semicolon and newline so the concatenated text runs as
            // one batch. Only P_HTRX is also limited by BATCH_GROUP. The employee column is
            // EMPCODE, EMP_NO or EMP_CODE depending on the table, and each binds the one EMP_NO
            // value.
            string SQL = @"DELETE FROM P_HTRX  WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP AND EMPCODE=" + DB.GetParamSyntax() + @"EMP_NO;
";
            SQL += @"DELETE FROM BANKTRX  WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMP_NO=" + DB.GetParamSyntax() + @"EMP_NO;
";
            SQL += @"DELETE FROM YTDEMPL  WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMP_CODE=" + DB.GetParamSyntax() + @"EMP_NO;
";
            // After these two updates, the LEAV_TRX and MEDICAL rows no longer match this period
            // and cycle, although the rows themselves stay.
            SQL += @"UPDATE LEAV_TRX SET PAY_CYCLE='', PAY_PERIOD='' WHERE PAY_PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE =" + DB.GetParamSyntax() + @"EMP_NO;
";
            SQL += @"UPDATE MEDICAL SET CYCLE='', PERIOD_TO_TRANSFER='' WHERE PERIOD_TO_TRANSFER=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE AND EMPCODE =" + DB.GetParamSyntax() + @"EMP_NO;
";

            if(!DB.ExecuteNonQuery(SQL,bTrans,dParam))
            {
                this.ErrMsg = DB.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks the employees in dtEmpNo and returns the failures in ds as tables keyed by name.
        /// dt_calendar lists employees with no EMP_CLD row for the first day of Period. dt_fund
        /// lists those with a blank FUND_LEVY. dt_bank lists those whose bank percentages total
        /// neither 0 nor 100. With sMulti "MULTI", dt_Currency and dt_ExRate are added too. ds is
        /// always replaced. A failed query sets ErrMsg and makes the result false, but the later
        /// checks still run. If dtEmpNo is null or empty, ds has no tables and the result is true.
        /// </summary>
        public bool ValidateEmployeeBeforeProcess(DataTable dtEmpNo, ref DataSet ds,string Period, string Country,string sMulti, bool bTrans)
        {
            bool bRes = true;
            string SQL = string.Empty;
            string EmpList = string.Empty;
            ds = new DataSet();
            DataTable dt = new DataTable();
           
            // The column goes into dt_Res only; each Clone below copies that schema, so every
            // result table gets its own EMP_NO string column.
            DataColumn colEmpNo = new DataColumn("EMP_NO", typeof(string));

            DataTable dt_Res = new DataTable();
            dt_Res.Columns.Add(colEmpNo);
            DataTable dt_Cld = dt_Res.Clone();
            DataTable dt_Fund = dt_Res.Clone();
            DataTable dt_Bank = dt_Res.Clone();
            DataTable dt_Final = dt_Res.Clone();

            // dt_ExRate starts without columns and takes its schema from whatever the EXRATE query
            // returns.
            DataTable dt_ExRate = new DataTable("dt_ExRate");
            DataTable dt_Allownce = new DataTable("dt_Allownce");


            // These names are the keys a caller uses to pick each table out of ds.
            dt_Cld.TableName = "dt_calendar";
            dt_Fund.TableName = "dt_fund";
            dt_Bank.TableName = "dt_bank";
            dt_Final.TableName = "dt_Currency";
            //EmpCld
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam = new Dictionary<string, object>();
            // Period must be six characters in yyyyMM form. Adding "01" gives the first day of the
            // month, and any other shape makes ParseExact throw before any query runs.
            dParam.Add(DB.GetParamSyntax() + "DATE", DateTime.ParseExact(Period + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture));

            

            if(dtEmpNo != null  && dtEmpNo.Rows.Count > 0)
            {
                // Builds the body of a SQL IN list. Each EMP_NO is trimmed, its single quotes are
                // doubled, and the values are joined with ','. Employees A1 and A2 give A1','A2,
                // which the SQL wraps as ('A1','A2'). Every row needs a non-null EMP_NO, because
                // ToString on a null string throws.
                string qEmpNo = string.Join("','", dtEmpNo.AsEnumerable().Select(x=> x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());

                SQL = "SELECT EMP_NO FROM EMP_CLD WHERE EMP_NO IN ('" + qEmpNo + "') AND [DATE] = " + DB.GetParamSyntax() + "DATE ";
                if (!DB.FillTable(SQL, bTrans, ref dt, dParam))
                {
                    this.ErrMsg = DB.ErrMsg;
                    bRes = false;
                }
                //Populate Employee not in EMP_CLD yet
                for (int i = 0; i < dtEmpNo.Rows.Count; i++)
                {
                    DataRow dr;
                    // Matching compares trimmed text against each row read. Employees found in
                    // EMP_CLD for the date are passed over, and the rest go to dt_calendar. An
                    // employee listed twice in dtEmpNo is added twice.
                    DataRow drow = dt.AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString().Trim() == dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim());
                    if (drow == null)
                    {
                        dr = dt_Cld.NewRow();
                        dr["EMP_NO"] = dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim();
                        dt_Cld.Rows.Add(dr);
                    }
                }
                ds.Tables.Add(dt_Cld);

                //FundLevy - Indonesia employee don't need FundLevy
                if (Country.ToUpper() != "INDONESIA")
                {
                    dt = new DataTable();
                    // This query returns the failing employees directly, so here a match (drow !=
                    // null) is what adds the employee to dt_fund.
                    SQL = "SELECT EMP_NO FROM EMPLOYEE WHERE ISNULL(RTRIM(FUND_LEVY),'') ='' AND EMP_NO IN ('" + qEmpNo + "') ";
                    if (!DB.FillTable(SQL,bTrans,ref dt,dParam))
                    {
                        this.ErrMsg = DB.ErrMsg;
                        bRes = false;
                    }
                    for (int i = 0; i < dtEmpNo.Rows.Count; i++)
                    {
                        DataRow dr;
                        DataRow drow = dt.AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString().Trim() == dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim());
                        if (drow != null)
                        {
                            dr = dt_Fund.NewRow();
                            dr["EMP_NO"] = dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim();
                            dt_Fund.Rows.Add(dr);
                        }
                    }
                }
                // dt_fund is added even when Country is Indonesia, so callers always find the
                // table; it is simply empty in that case.
                ds.Tables.Add(dt_Fund);

                // Emp_Bank EMP_NO from EMP_BNK but Total not 100 & not 0
                dt = new DataTable();
                // HAVING reports employees whose PERCENT_ rows total something other than 100 and
                // above 0. Splits of 60 and 30 (sum 90) are reported; 60 and 40 (sum 100) are not.
                // An employee with no EMP_BNK rows never appears. RTRIM is aliased back to EMP_NO
                // so the lookup below finds the column.
                SQL = "SELECT RTRIM(EMP_NO)EMP_NO FROM EMP_BNK WHERE EMP_NO IN ('" + qEmpNo + "')  GROUP BY EMP_NO HAVING SUM(PERCENT_) <> 100 AND SUM(PERCENT_) >0 ";
                if (!DB.FillTable(SQL, bTrans, ref dt,dParam))
                {
                    this.ErrMsg = DB.ErrMsg;
                    bRes = false;
                }
                for (int i = 0; i < dtEmpNo.Rows.Count; i++)
                {
                    DataRow dr;
                    DataRow drow = dt.AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString().Trim() == dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim());
                    if (drow != null)
                    {
                        dr = dt_Bank.NewRow();
                        dr["EMP_NO"] = dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim();
                        dt_Bank.Rows.Add(dr);
                    }
                }
                ds.Tables.Add(dt_Bank);

                //Final SalaryRate and Currency Code
                if (sMulti == "MULTI")
                {
                    // The query returns employees that have an FCURR_CODE. The loop keeps those it
                    // did not return (drow == null), so dt_Currency lists employees with a blank
                    // FCURR_CODE.
                    SQL = "SELECT EMP_NO FROM EMPLOYEE WHERE ISNULL(FCURR_CODE,'') <> '' AND EMP_NO IN ('" + qEmpNo + "') ";
                    if (!DB.FillTable(SQL,bTrans,ref dt))
                    {
                        this.ErrMsg = DB.ErrMsg;
                        bRes = false;
                    }
                    for (int i = 0; i < dtEmpNo.Rows.Count; i++)
                    {
                        DataRow dr;
                        DataRow drow = dt.AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString().Trim() == dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim());
                        if (drow == null)
                        {
                            dr = dt_Final.NewRow();
                            dr["EMP_NO"] = dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim();
                            dt_Final.Rows.Add(dr);
                        }
                    }
                    ds.Tables.Add(dt_Final);

                    // A separate dictionary holds PERIOD for the EXRATE read; here Period is bound
                    // untrimmed.
                    Dictionary<string, object> dParamRate = new Dictionary<string, object>();
                    dParamRate.Add(DB.GetParamSyntax() + "PERIOD", Period);
                    SQL = "SELECT * FROM EXRATE WHERE PERIOD = " + DB.GetParamSyntax() + "PERIOD";
                    if(!DB.FillTable(SQL,bTrans,ref dt_ExRate,dParamRate))
                    {
                        this.ErrMsg = DB.ErrMsg;
                        bRes = false;
                    }                      
                    ds.Tables.Add(dt_ExRate);
                }
            }

            // The caller's dtEmpNo is disposed here as well. The tables placed in ds are left
            // undisposed, since they are the result.
            dt.Dispose();
            dtEmpNo?.Dispose();
            dt_Res.Dispose();
            return bRes;

        }
        /// <summary>
        /// Adds a PAY_GROUP column to the caller's dtInvalid. It appends one row "STD" when the STD
        /// row of PGRP_TRX for Period has an OT start, mid or end date that is empty or falls
        /// before year 1900. dtInvalid must not be null and must not already have PAY_GROUP, or
        /// Columns.Add throws. Only the first row read is checked; with no row, nothing is
        /// appended.
        /// </summary>
        public bool VaildateOTDate(ref DataTable dtInvalid, string Period, bool bTrans)
        {
            bool bRes = true;
            string SQL = string.Empty;
            string pSQL = string.Empty;
            DataTable dt = new DataTable();
            DataTable dt2 = new DataTable();
            DataColumn colGroup = new DataColumn("PAY_GROUP", typeof(string));
            dtInvalid.Columns.Add(colGroup);
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add(DB.GetParamSyntax() + "PERIOD", Period);
            pSQL = "SELECT OT_START_DATE,OT_MID_DATE,OT_END_DATE FROM PGRP_TRX WHERE PAY_GROUP = 'STD' AND PERIOD = " + DB.GetParamSyntax() + "PERIOD";
            if (!DB.FillTable(pSQL, bTrans, ref dt2, dParam))
            {
                this.ErrMsg = DB.ErrMsg;
                bRes = false;
            }
            if (dt2 != null && dt2.Rows.Count > 0)
            {
                // || short-circuits, so each empty-string test guards the Convert.ToDateTime after
                // it. A DBNull value renders as an empty string and is caught by those tests.
                if (dt2.Rows[0]["OT_START_DATE"].ToString() == string.Empty
                    || Convert.ToDateTime(dt2.Rows[0]["OT_START_DATE"]).Year < 1900
                    || dt2.Rows[0]["OT_MID_DATE"].ToString() == string.Empty
                    || Convert.ToDateTime(dt2.Rows[0]["OT_MID_DATE"]).Year < 1900
                    || dt2.Rows[0]["OT_END_DATE"].ToString() == string.Empty
                    || Convert.ToDateTime(dt2.Rows[0]["OT_END_DATE"]).Year < 1900)
                {
                    DataRow dr;
                    dr = dtInvalid.NewRow();
                    dr["PAY_GROUP"] = "STD";
                    dtInvalid.Rows.Add(dr);

                }
            }
            return bRes;
        }

        /// <summary>
        /// Gathers into InvalidCode one message for each distinct FIELD of TEMPTYPE ALLOWANCE that
        /// has no ALLOWNCE row for Period's year. Messages are separated by CRLF. dtEmpNo must have
        /// FIELD and TEMPTYPE columns. The result reports only whether the lookups ran: true with a
        /// non-empty InvalidCode means some codes were missing. A failed lookup returns false at
        /// once and keeps the messages gathered so far.
        /// </summary>
        public bool IsValidAllowanceCodeByBatch(DataTable dtEmpNo, ref string InvalidCode, string Period, bool bTrans)
        {
            bool bRes = true;
            DataView dv = new DataView(dtEmpNo);
            // ToTable(true, ...) keeps distinct FIELD and TEMPTYPE pairs, so a code shared by many
            // rows is looked up once.
            DataTable dt = dv.ToTable(true, "FIELD", "TEMPTYPE");
            InvalidCode = string.Empty;
            if (dt != null && dt.Rows.Count > 0)
            {
                for(int i= 0;i < dt.Rows.Count;i++)
                {
                    // TEMPTYPE is trimmed and upper-cased before the test, so values like
                    // "allowance " also count as allowances.
                    if (dt.Rows[i]["TEMPTYPE"].ToString().Trim().ToUpper() != "ALLOWANCE")
                        continue;

                    int RecordCount = 0;

                    Dictionary<string, object> dParam = new Dictionary<string, object>();
                    dParam.Add(DB.GetParamSyntax() + "ALLOW_CODE", dt.Rows[i]["FIELD"].ToString().Trim());
                    // The year is the first four characters of Period; a Period shorter than four
                    // characters makes Substring throw.
                    dParam.Add(DB.GetParamSyntax() + "YEAR", Period.Substring(0,4));

                    string SQL = "SELECT COUNT(*) FROM ALLOWNCE WHERE ALLOW_CODE=@ALLOW_CODE AND [YEAR]=@YEAR";
                    if (!DB.ExecuteScalar(SQL, bTrans, ref RecordCount, dParam))
                    {
                        this.ErrMsg = DB.ErrMsg;
                        return false;
                    }

                    if(RecordCount == 0)
                    {
                        if (InvalidCode != string.Empty)
                            InvalidCode += "\r\n";

                        // Missing codes X and Y give "Allowance code [X] not found." then CRLF
                        // then "Allowance code [Y] not found."
                        InvalidCode += "Allowance code [" + dt.Rows[i]["FIELD"].ToString().Trim() + "] not found.";
                    }
                }
            }
            dt.Dispose();
            return bRes;
        }

        /// <summary>
        /// Fills dtCycle with the CYCLE value of each YTDEMPL row for one employee and period. It
        /// passes the transaction flag as false and returns FillTable's result directly. It does
        /// not set ErrMsg.
        /// </summary>
        protected bool GetCycle(string EmpCode, string Period, ref DataTable dtCycle)
        {

            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add("PERIOD", Period);
            dParam.Add("EMPCODE", EmpCode);
            string SQL = "SELECT CYCLE FROM YTDEMPL WHERE EMP_CODE = @EMPCODE AND PERIOD=@PERIOD";
            return DB.FillTable(SQL,false, ref dtCycle, dParam);
        }

        /// <summary>
        /// Returns a table named VOL_TBL with one row at most per qualifying employee. It has the
        /// schema of the YTDEMPL CYCLE column plus all EMPLOYEE columns. An employee in tblEmployee
        /// qualifies when either voluntary fund value is above zero or CATEGORY is non-empty, and
        /// GetCycle shows a YTDEMPL row for CYCLE. For each one, another cycle is searched in the
        /// fixed order E, B, M, S, and the first match's row is copied.
        /// </summary>
        public DataTable ReComputeVolAfterClear(string ALLQUERY,string PERIOD,string CYCLE,string BATCH_GROUP,DataTable tblEmployee)
        {
            DataTable tmpEmployee = new DataTable();
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add("PERIOD", PERIOD);
            dParam.Add("CYCLE", CYCLE);
            dParam.Add("BATCH_GROUP", BATCH_GROUP);
            dParam.Add("YEAR", PERIOD.Substring(0, 4));

            // ALLQUERY is appended after the BATCH_GROUP filter, so it must be empty or begin with
            // a conjunction such as AND.
            DB.FillTable("SELECT YTDEMPL.CYCLE,EMPLOYEE.* FROM YTDEMPL,EMPLOYEE WHERE PERIOD = @PERIOD AND YTDEMPL.EMP_CODE = EMPLOYEE.EMP_NO AND EMPLOYEE.BATCH_GROUP =" + DB.GetParamSyntax() + "BATCH_GROUP" + ALLQUERY, false, ref tmpEmployee,dParam);

            // Clone copies only the schema, so VOL_TBL starts empty with tmpEmployee's columns,
            // CYCLE included.
            DataTable tmpEmployee_New = tmpEmployee.Clone();
            tmpEmployee_New.TableName = "VOL_TBL";
            if (tblEmployee != null && tblEmployee.Rows.Count > 0)
            {
                for (int i = 0; i < tblEmployee.Rows.Count; i++)
                {
                    if (tblEmployee.Rows[i]["EE_VOLNTRY_FUND"] == null || tblEmployee.Rows[i]["EE_VOLNTRY_FUND"].ToString().Trim() == string.Empty)
                        tblEmployee.Rows[i]["EE_VOLNTRY_FUND"] = "0";

                    if (tblEmployee.Rows[i]["ER_VOLNTRY_FUND"] == null || tblEmployee.Rows[i]["ER_VOLNTRY_FUND"].ToString().Trim() == string.Empty)
                        tblEmployee.Rows[i]["ER_VOLNTRY_FUND"] = "0";


                    double EE_VOLNTRY_FUND = Convert.ToDouble(tblEmployee.Rows[i]["EE_VOLNTRY_FUND"]);
                    double ER_VOLNTRY_FUND = Convert.ToDouble(tblEmployee.Rows[i]["ER_VOLNTRY_FUND"]);
                    string CATEGORY = tblEmployee.Rows[i]["CATEGORY"].ToString();

                    // Fund values 0 and 0 with an empty CATEGORY skip the employee. The same fund
                    // values with CATEGORY "A" qualify.
                    if ((EE_VOLNTRY_FUND > 0.0 || ER_VOLNTRY_FUND > 0.0) || CATEGORY != string.Empty )
                    {
                        DataTable dtCycle = new DataTable();
                        // If GetCycle fails or finds no rows, the employee is passed over without
                        // any message.
                        if (GetCycle(tblEmployee.Rows[i]["EMP_NO"].ToString().Trim(), PERIOD, ref dtCycle))
                        {
                            if (dtCycle.Rows.Count > 0)
                            {
                                bool bFound = false;
                                for (int y = 0; y < dtCycle.Rows.Count; y++)
                                {
                                    if (dtCycle.Rows[y]["CYCLE"].ToString() == CYCLE)
                                    {
                                        bFound = true;
                                        break;
                                    }
                                }

                                // Employees with no YTDEMPL row for the current CYCLE in this
                                // period are skipped by this continue.
                                if (!bFound)
                                    continue;

                                bFound = false;

                                // Each later search stops at the first hit, and a code equal to
                                // CYCLE never matches. Example: cycles M and B, current CYCLE M. E
                                // is absent, B matches, and the tmpEmployee row with CYCLE B is
                                // imported, so M and S are not searched.
                                for (int y = 0; y < dtCycle.Rows.Count; y++)
                                {
                                    if (dtCycle.Rows[y]["CYCLE"].ToString() == "E" && dtCycle.Rows[y]["CYCLE"].ToString() != CYCLE)
                                    {
                                        var query = from x in tmpEmployee.AsEnumerable()
                                                    where x["EMP_NO"].ToString().Trim() == tblEmployee.Rows[i]["EMP_NO"].ToString().Trim() && x["CYCLE"].ToString().Trim() == "E"
                                                    select x;

                                        // bFound is set even when tmpEmployee has no row for that
                                        // employee and cycle. In that case later cycles are not
                                        // tried and nothing is imported for the employee.
                                        if (query.Count() != 0)
                                        {
                                            // Only the first matching row is taken, and ImportRow
                                            // copies its values into VOL_TBL.
                                            tmpEmployee_New.ImportRow(query.CopyToDataTable().Rows[0]);
                                        }
                                        bFound = true;
                                        break;
                                    }
                                }

                                if (!bFound)
                                    for (int y = 0; y < dtCycle.Rows.Count; y++)
                                    {
                                        if (dtCycle.Rows[y]["CYCLE"].ToString() == "B" && dtCycle.Rows[y]["CYCLE"].ToString() != CYCLE)
                                        {
                                            var query = from x in tmpEmployee.AsEnumerable()
                                                        where x["EMP_NO"].ToString().Trim() == tblEmployee.Rows[i]["EMP_NO"].ToString().Trim() && x["CYCLE"].ToString().Trim() == "B"
                                                        select x;

                                            if (query.Count() != 0)
                                            {
                                                tmpEmployee_New.ImportRow(query.CopyToDataTable().Rows[0]);
                                            }
                                            bFound = true;
                                            break;
                                        }
                                    }

                                if (!bFound)
                                    for (int y = 0; y < dtCycle.Rows.Count; y++)
                                    {
                                        if (dtCycle.Rows[y]["CYCLE"].ToString() == "M" && dtCycle.Rows[y]["CYCLE"].ToString() != CYCLE)
                                        {
                                            var query = from x in tmpEmployee.AsEnumerable()
                                                        where x["EMP_NO"].ToString().Trim() == tblEmployee.Rows[i]["EMP_NO"].ToString().Trim() && x["CYCLE"].ToString().Trim() == "M"
                                                        select x;

                                            if (query.Count() != 0)
                                            {
                                                tmpEmployee_New.ImportRow(query.CopyToDataTable().Rows[0]);
                                            }
                                            bFound = true;
                                            break;
                                        }
                                    }

                                if (!bFound)
                                    for (int y = 0; y < dtCycle.Rows.Count; y++)
                                    {
                                        if (dtCycle.Rows[y]["CYCLE"].ToString() == "S" && dtCycle.Rows[y]["CYCLE"].ToString() != CYCLE)
                                        {
                                            var query = from x in tmpEmployee.AsEnumerable()
                                                        where x["EMP_NO"].ToString().Trim() == tblEmployee.Rows[i]["EMP_NO"].ToString().Trim() && x["CYCLE"].ToString().Trim() == "S"
                                                        select x;

                                            if (query.Count() != 0)
                                            {
                                                tmpEmployee_New.ImportRow(query.CopyToDataTable().Rows[0]);
                                            }
                                            bFound = true;
                                            break;
                                        }
                                    }
                            }
                        }
                    }
                }
            }

            return tmpEmployee_New;
        }

        /// <summary>
        /// Returns true when the period's year has at least one ALLOWNCE row with a non-empty
        /// FORMULA_CODE. That row's ALLOW_CODE must also appear as an ALLOW-type PAYCODE in the
        /// employee's P_HTRX rows for this period, cycle and batch group. PROCESS_NO is bound as
        /// the employee code. A failed or empty read returns false, the same as no match, and
        /// ErrMsg is left untouched.
        /// </summary>
        public bool IsFormulaRunEmployee(string PROCESS_NO, string PERIOD, string CYCLE, string BATCH_GROUP, bool IsTransaction, bool IsTrial)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> dParam = new Dictionary<string, object>();
            dParam.Add("PERIOD", PERIOD);
            dParam.Add("EMPCODE", PROCESS_NO);
            dParam.Add("CYCLE", CYCLE);
            dParam.Add("BATCH_GROUP", BATCH_GROUP);
            // TRIAL_RUN is compared with <>. A trial call binds "F" and counts only rows whose
            // TRIAL_RUN is not "F". A non-trial call binds "T" and leaves out "T" rows.
            dParam.Add("TRIAL_RUN", IsTrial?"F":"T");
            dParam.Add("YEAR", PERIOD.Substring(0,4));

            //Check if any formula used in allowance run
            string SQL = @"SELECT COUNT(ID)ID FROM ALLOWNCE WHERE [YEAR]=@YEAR 
 AND ALLOW_CODE IN ( 
 SELECT PAYCODE FROM P_HTRX 
 WHERE EMPCODE =  @EMPCODE AND PERIOD = @PERIOD AND CYCLE =@CYCLE AND BATCH_GROUP = @BATCH_GROUP AND TRIAL_RUN <> @TRIAL_RUN 
 AND TRANSTYPE ='ALLOW' 
 ) 
 AND FORMULA_CODE <> ''";
            DB.FillTable(SQL, IsTransaction,ref dt,dParam);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The count is aliased as ID and read with Convert.ToInt16, so it has to fit in a
                // short.
                if (Convert.ToInt16(dt.Rows[0]["ID"]) > 0)
                {
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }
    }
}
