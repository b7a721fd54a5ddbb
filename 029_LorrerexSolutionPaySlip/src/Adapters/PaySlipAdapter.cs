/*
 * Reads and updates payroll data through the base adapter: pay slip periods, pay history years,
 * stored slip and history content, setup values for logos, and password checks and changes. Each
 * method builds a list of WHERE fragments plus a dictionary of named values whose keys match the
 * names written after {0} in those fragments. It then formats them into SQL with JoinQuery and
 * runs the statement with Open, ExecuteScalar or ExecuteNonQuery. Only the table name is kept
 * between calls, and just GetYearMonthCycle and IsExistPaySlip read it; the other methods name
 * their tables directly.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using Lorrerex.Data;
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Adapters;
using Lorrerex.Shared.Infos;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.PaySlip.Params;
using System;
using Lorrerex.Misc;
using Lorrerex.Model.PaySlip.Params;


namespace Lorrerex.Solution.PaySlip.Adapters
{
    /// <summary>
    /// Defaults to TPAYSLIP; setting TableName changes the table for GetYearMonthCycle and
    /// IsExistPaySlip only, since GetPaySlip writes TPAYSLIP literally.
    /// </summary>
    public class PaySlipAdapter : BaseAdapter
    {
        String _tableName = "TPAYSLIP";

        public PaySlipAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {

        }

        public override String TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        /// <summary>
        /// [For Internal Use Only] 
        /// For Auto Generate Code Only
        /// </summary>       
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            // A param of any other IParam type makes this cast throw InvalidCastException.
            PaySlipParam param = (PaySlipParam)iparam;

            // Year is filtered only when it differs from the empty string, while EmpNo is filtered
            // whenever it is non-null, so an empty EmpNo still adds a filter.
            if (param.Query.Year != "")
            {
                // conditions comes from the caller; if it already holds a YEAR or EMPNO key,
                // Dictionary.Add throws ArgumentException.
                conditions.Add("YEAR", param.Query.Year);
                queries.Add("YEAR={0}YEAR \n");
            }

            if (param.Query.EmpNo != null)
            {
                conditions.Add("EMPNO", param.Query.EmpNo);
                queries.Add("EMPNO={0}EMPNO \n");
            }

        }

        public List<string> GetYearMonthCycle(string empCode, bool viewDate = false)
        {
            var conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            // Each row's trimmed PERIOD and CYCLE are joined into one value, so PERIOD "P1 " with
            // CYCLE " 2" gives "P12". DISTINCT then collapses repeated combinations.
            String selectClause = "DISTINCT ( LTRIM(RTRIM(PERIOD))  + LTRIM(RTRIM(CYCLE)) ) as PERIOD";

            queries.Add("EMPCODE = {0}EMPCODE");
            // A null empCode throws here because of Trim.
            conditions.Add("EMPCODE", empCode.Trim());

            // When viewDate is set, only rows with no VIEW_DATE or a VIEW_DATE on or before today
            // are listed. Today comes from the local clock and is passed as a yyyy-MM-dd string.
            if (viewDate)
            {
                conditions.Add("VIEW_DATE", DateTime.Now.ToString("yyyy-MM-dd"));
                queries.Add("(VIEW_DATE is null or VIEW_DATE <= {0}VIEW_DATE)");
            }

            String ordering = "order by PERIOD desc";

            string sql = String.Format("select {0} from {1} {2} {3}", selectClause, this.TableName, this.JoinQuery(queries), ordering);
            DataTable dt = Open(sql, "periodcyle", conditions);

            return Datable0ToStringList(ref dt);

        }

    

        public List<string> LoadDdlYearMonthCyclePayHistory(string empNo)
        {
            var conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            String selectClause = "YEAR";

            queries.Add("EMPNO = {0}EMPNO");
            conditions.Add("EMPNO", empNo.Trim());

            queries.Add("TYPE={0}TYPE");
            // TYPE is bound as the string "4", the same value GetPayHistory uses, so the years
            // listed here are the ones GetPayHistory can fetch for that employee.
            conditions.Add("TYPE", "4");

            String ordering = "order by YEAR desc";

            // Reads from E_IRAS rather than TableName.
            string sql = String.Format("select {0} from {1} {2} {3}", selectClause, "E_IRAS", this.JoinQuery(queries), ordering);

            DataTable dt = Open(sql, "periodcyle", conditions);

            return Datable0ToStringList(ref dt);

        }

        /// <summary>
        /// Counts the employee's rows whose PERIOD is at or below sNowPeriod and returns true when
        /// at least one exists.
        /// </summary>
        public bool IsExistPaySlip(string sEmpNo, string sNowPeriod, string sLastPeriod) 
        {
            var conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            String selectClause = "count(*)";

            queries.Add("EMPCODE = {0}EMPCODE");
            conditions.Add("EMPCODE", sEmpNo);

            queries.Add("PERIOD <= {0}PERIOD");
            conditions.Add("PERIOD", sNowPeriod);

            String ordering = "order by YEAR desc";

            string sql = String.Format("select {0} from {1} {2} {3}", selectClause, this.TableName, this.JoinQuery(queries), ordering);

            int iCount = ExecuteScalar(sql, conditions).ToInt();

            return iCount > 0 ? true : false;

        }

        public bool CheckPasswordFromIntPass(string sId, string sPassword)
        {
            var conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();
            // Apostrophes are stripped first. The remaining text is split on commas, and each
            // piece becomes its own named value, so a match on any piece counts. For example,
            // "ab,c'd" becomes "ab,cd" and yields PASSWORD IN ({0}PASSWORD0,{0}PASSWORD1) with
            // values "ab" and "cd". A null sPassword throws.
            sPassword = sPassword.Replace("'", "");
            String selectClause = "count(*)";

            queries.Add("ID = {0}ID");
            conditions.Add("ID", sId);

            string[] arrName = sPassword.Split(',');
            string sQuery = "";

            for (int iValue = 0; iValue < arrName.Length; iValue++)
            {
                // Numbering the names keeps every key in conditions distinct, so Dictionary.Add
                // does not throw on repeated pieces.
                sQuery += "{0}PASSWORD" + iValue;

                if (iValue < arrName.Length - 1)
                    sQuery += ",";

                conditions.Add("PASSWORD" + iValue, arrName[iValue]);
            }

            queries.Add("PASSWORD IN (" + sQuery + ")");

            string sql = string.Format("select {0} from {1} {2}", selectClause,"INTPASS", this.JoinQuery(queries));
            
            int iCount = ExecuteScalar(sql, conditions).ToInt();
           
            return iCount > 0 ? true : false;
        }

        /// <summary>
        /// Follows the same steps as CheckPasswordFromIntPass, but checks EMPLOYEE.E_PASS keyed by
        /// EMP_NO.
        /// </summary>
        public bool CheckPasswordFromEPass(string sId, string sPassword)
        {
            var conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();
            sPassword = sPassword.Replace("'", "");
            String selectClause = "count(*)";

            queries.Add("EMP_NO = {0}EMP_NO");
            conditions.Add("EMP_NO", sId);

            string[] arrName = sPassword.Split(',');
            string sQuery = "";

            for (int iValue = 0; iValue < arrName.Length; iValue++)
            {
                sQuery += "{0}E_PASS" + iValue;

                if (iValue < arrName.Length - 1)
                    sQuery += ",";

                conditions.Add("E_PASS" + iValue, arrName[iValue]);
            }

            queries.Add("E_PASS IN (" + sQuery + ")");
            string sql = string.Format("select {0} from {1} {2}", selectClause, "EMPLOYEE", this.JoinQuery(queries));

            int iCount = ExecuteScalar(sql, conditions).ToInt();
            
            return iCount > 0 ? true : false;
        }

        public bool CheckPasswordFromETemp(string sId, string sPassword)
        {
            var conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();
            String selectClause = "count(*)";

            queries.Add("ID = {0}ID");
            conditions.Add("ID", sId);

            // The whole sPassword is bound as one value, without splitting or stripping
            // apostrophes, so the IN list holds a single item.
            queries.Add("TEMP2 IN ({0}TEMP2)");
            conditions.Add("TEMP2", sPassword);

            string sql = string.Format("select {0} from {1} {2}", selectClause, "INTPASS", this.JoinQuery(queries));

            int iCount = ExecuteScalar(sql, conditions).ToInt();

            return iCount > 0 ? true : false;
        }

        public bool ClearETemp(string sId)
        {
            var conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            queries.Add("ID = {0}ID");
            conditions.Add("ID", sId);

            // Empties TEMP2 and nulls TEMP_DATETIME2 for the given ID, the column pair that
            // CheckPasswordFromETemp reads TEMP2 from.
            string sql = string.Format("update {0} set TEMP2 = '', TEMP_DATETIME2 = null {1}", "INTPASS", this.JoinQuery(queries));

            int iRes = ExecuteScalar(sql, conditions).ToInt();
            return iRes > 0 ? true : false;
        }

        public bool ChangePassword(string sId, string sPassword, bool intPass)
        {
            var conditions = new Dictionary<string, object>();
            conditions.Add("ID", sId);
            conditions.Add("PASSWORD", sPassword);

            // intPass picks the table. Both statements use the same ID and PASSWORD keys, so one
            // dictionary serves either branch. The method returns true when at least one row was
            // changed.
            string sql = intPass
                ? "update INTPASS set PASSWORD = {0}PASSWORD where ID = {0}ID"
                : "update EMPLOYEE set E_PASS = {0}PASSWORD where EMP_NO = {0}ID";

            return ExecuteNonQuery(sql, conditions) > 0;
        }

        public string OpenCompanyLogo(string sLogoEndName)
        {
            var conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();
            String selectClause = "VALUE";
            
            // The category is fixed in the SQL text; only PARAM varies per call.
            queries.Add("CATEGORY='eIRAS'");

            queries.Add("PARAM = {0}PARAM");
            conditions.Add("PARAM", sLogoEndName);

            string sql = string.Format("select {0} from {1} {2}", selectClause, "E_SETUP0", this.JoinQuery(queries));
            // A missing row gives a null scalar, which becomes ""; a DBNull value also turns into
            // "" through ToString.
            return ExecuteScalar(sql, conditions)?.ToString() ?? "";
        }

        public object GetPaySlip(string sCycle, string sEmpCode, string sYear, bool isHtml = true)
        {
            var conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            queries.Add("EMPCODE = {0}EMPCODE");
            conditions.Add("EMPCODE", sEmpCode);

            queries.Add("PERIOD = {0}PERIOD");
            // The value passed as sYear is matched against the PERIOD column.
            conditions.Add("PERIOD", sYear);

            // A non-empty cycle is trimmed and matched exactly.
            if(!string.IsNullOrEmpty(sCycle))
            {
                queries.Add("CYCLE = {0}CYCLE");
                conditions.Add("CYCLE", sCycle.Trim());
            }
            else
            {
                queries.Add(" and CYCLE is null ");
            }

            string sType = "PAYSLIP";

            // isHtml chooses the returned column, PAYSLIP when true and TPAYSLIP when false. The
            // table is TPAYSLIP in both cases.
            if (!isHtml)
                sType = "TPAYSLIP";

            string sql = string.Format("select {0} from {1} {2}", sType, "TPAYSLIP", this.JoinQuery(queries));

            object oObject = ExecuteScalar(sql, conditions);

            // The raw scalar is returned unconverted; it is null when no row matches.
            return oObject;
        }

        public object GetPayHistory(string sEmpCode, string sYear)
        {
            var conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();

            String selectClause = "REPORT";
            // The literal TYPE '4' matches the rows LoadDdlYearMonthCyclePayHistory lists years
            // for.
            queries.Add("TYPE='4'");

            queries.Add("EMPNO = {0}EMPNO");
            conditions.Add("EMPNO", sEmpCode);

            queries.Add("YEAR = {0}YEAR");
            conditions.Add("YEAR", sYear);

            string sql = string.Format("select {0} from {1} {2}", selectClause, "E_IRAS", this.JoinQuery(queries));
            object oObject = ExecuteScalar(sql, conditions);

            return oObject;
        }
    }
}
