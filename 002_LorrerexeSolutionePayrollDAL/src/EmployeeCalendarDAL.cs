using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for EMP_CLD, each employee's working calendar (one WORKCODE per date), and for
    /// EMP_CLD_TEMP, the working calendar of a pay group that employee calendars are copied from.
    /// </summary>
    public class EmployeeCalendarDAL
    {
        public const string tablename = "EMP_CLD";
        public EmployeeCalendarDAL() { }

        /// <summary>
        /// The employee's calendar days from obj.PayGroup.StartDate to obj.PayGroup.EndDate.
        /// </summary>
        public DataTable GetEmployeeCalendar(Employee obj, DbConnect dbconn)
        {
            return LoadIDByFromTo(obj.No, obj.PayGroup.StartDate, obj.PayGroup.EndDate, dbconn);
        }

        /// <summary>
        /// The employee's calendar days of the year of obj.StartDate, in date order.
        /// </summary>
        public DataTable GetEmployeeCalendarByEmpNoAndYear(PayGroup obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ID, EMP_NO, [DATE], WORKCODE FROM EMP_CLD WHERE EMP_NO = @EMP_NO AND YEAR([DATE]) = @YEAR ORDER BY [DATE]";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMP_NO", obj.Employee.No}
                        ,{dbconn.ParamSyntax + "YEAR", obj.StartDate.Year}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable LoadIDByFromTo(string EmpNo, DateTime FromDate, DateTime ToDate, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ID, EMP_NO, [DATE], WORKCODE FROM EMP_CLD WHERE EMP_NO = @EMP_NO AND [DATE] BETWEEN @FROMDATE AND @TODATE ORDER BY [DATE]";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMP_NO", EmpNo}
                        ,{dbconn.ParamSyntax + "FROMDATE", FromDate}
                        ,{dbconn.ParamSyntax + "TODATE", ToDate}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// The employee's calendar day on BeginDate.
        /// </summary>
        public DataTable LoadEmpNoAndDate(string EmpNo, DateTime BeginDate, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ID, EMP_NO, [DATE], WORKCODE FROM EMP_CLD WHERE EMP_NO = @EMP_NO AND [DATE] = @DATE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMP_NO", EmpNo}
                        ,{dbconn.ParamSyntax + "DATE", BeginDate}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// The calendar days from FromDate on of the employees in EmpList (codes joined by
        /// "','"), in date order.
        /// </summary>
        public DataTable GetCalendarByDate(string EmpList, DateTime FromDate, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "DATE", FromDate}
            };
            List<string> names = new List<string>();
            string[] emps = EmpList.Split(new string[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < emps.Length; i++)
            {
                names.Add(dbconn.ParamSyntax + "EMP" + i.ToString());
                param.Add(dbconn.ParamSyntax + "EMP" + i.ToString(), emps[i]);
            }
            string strSQL = "SELECT ID, EMP_NO, [DATE], WORKCODE FROM EMP_CLD WHERE EMP_NO IN (" + string.Join(",", names) + ") AND [DATE] >= " +
                dbconn.ParamSyntax + "DATE ORDER BY [DATE], EMP_NO";
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// The pay group's working calendar days from FromDate to ToDate.
        /// </summary>
        public DataTable LoadEmpCldByFromToTemp(string PayGroup, DateTime FromDate, DateTime ToDate, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ID, PAY_GROUP, [DATE], WORKCODE FROM EMP_CLD_TEMP WHERE PAY_GROUP = @PAY_GROUP AND [DATE] BETWEEN @FROMDATE AND @TODATE ORDER BY [DATE]";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PAY_GROUP", PayGroup}
                        ,{dbconn.ParamSyntax + "FROMDATE", FromDate}
                        ,{dbconn.ParamSyntax + "TODATE", ToDate}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// One row with ID, the number of working-calendar days the pay group has from FromDate to
        /// ToDate.
        /// </summary>
        public DataTable GetCountByPayGroupAndFromToDate(string PayGroup, DateTime FromDate, DateTime ToDate, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT COUNT(ID) AS ID FROM EMP_CLD_TEMP WHERE PAY_GROUP = @PAY_GROUP AND [DATE] BETWEEN @FROMDATE AND @TODATE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PAY_GROUP", PayGroup}
                        ,{dbconn.ParamSyntax + "FROMDATE", FromDate}
                        ,{dbconn.ParamSyntax + "TODATE", ToDate}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// Replaces the employee's calendar days from obj.PayGroup.StartDate to EndDate with the
        /// working calendar of the pay group obj.PayGroup.Code.
        /// </summary>
        public void UpdateEmployeeCalendarFromWorkingCalendar(Employee obj, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM EMP_CLD WHERE EMP_NO = @EMP_NO AND [DATE] BETWEEN @FROMDATE AND @TODATE; " +
                " INSERT INTO EMP_CLD (EMP_NO, [DATE], WORKCODE) SELECT @EMP_NO, [DATE], WORKCODE FROM EMP_CLD_TEMP " +
                " WHERE PAY_GROUP = @PAY_GROUP AND [DATE] BETWEEN @FROMDATE AND @TODATE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMP_NO", obj.No}
                        ,{dbconn.ParamSyntax + "PAY_GROUP", obj.PayGroup.Code}
                        ,{dbconn.ParamSyntax + "FROMDATE", obj.PayGroup.StartDate}
                        ,{dbconn.ParamSyntax + "TODATE", obj.PayGroup.EndDate}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void InsertEmployeeCalendar(Calendar obj, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO EMP_CLD (EMP_NO, [DATE], WORKCODE) VALUES (@EMP_NO, @DATE, @WORKCODE)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMP_NO", obj.Employee.No}
                        ,{dbconn.ParamSyntax + "DATE", obj.Date}
                        ,{dbconn.ParamSyntax + "WORKCODE", obj.WorkCode}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Sets the work code of the employee's calendar day obj.Date.
        /// </summary>
        public void UpdateCalendarByID(Calendar obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE EMP_CLD SET WORKCODE = @WORKCODE WHERE EMP_NO = @EMP_NO AND [DATE] = @DATE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "WORKCODE", obj.WorkCode}
                        ,{dbconn.ParamSyntax + "EMP_NO", obj.Employee.No}
                        ,{dbconn.ParamSyntax + "DATE", obj.Date}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void UpdateCalendarByID(int ID, string WorkCode, DbConnect dbconn)
        {
            string strSQL = "UPDATE EMP_CLD SET WORKCODE = @WORKCODE WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "WORKCODE", WorkCode}
                        ,{dbconn.ParamSyntax + "ID", ID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Deletes the employee's calendar days from obj.PayGroup.StartDate to EndDate.
        /// </summary>
        public void DeleteEmployeeCalendar(Employee obj, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM EMP_CLD WHERE EMP_NO = @EMP_NO AND [DATE] BETWEEN @FROMDATE AND @TODATE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMP_NO", obj.No}
                        ,{dbconn.ParamSyntax + "FROMDATE", obj.PayGroup.StartDate}
                        ,{dbconn.ParamSyntax + "TODATE", obj.PayGroup.EndDate}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }
    }
}
