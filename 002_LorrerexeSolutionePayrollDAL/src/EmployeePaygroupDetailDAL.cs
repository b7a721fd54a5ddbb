using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for EMPLOYEEPAYGROUPDETAILS, each employee's own copy of the week rows
    /// (DAY1 to DAY10) of the pay group's year.
    /// </summary>
    public class EmployeePaygroupDetailDAL
    {
        public const string tablename = "EMPLOYEEPAYGROUPDETAILS";
        public EmployeePaygroupDetailDAL() { }

        /// <summary>
        /// The week rows of the employee paygroup.Employee.No for the pay group and its year.
        /// </summary>
        public DataTable LoadEmployeePayGroupDetails(PayGroup paygroup, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ID,DAY1,DAY2,DAY3,DAY4,DAY5,DAY6,DAY7,DAY8,DAY9,DAY10,WEEKNUMBER,[YEAR],PAYGROUP,EMP_NO FROM EMPLOYEEPAYGROUPDETAILS " +
                " WHERE EMP_NO = @EMP_NO AND PAYGROUP = @PAYGROUP AND [YEAR] = @YEAR ORDER BY WEEKNUMBER";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMP_NO", paygroup.Employee.No}
                        ,{dbconn.ParamSyntax + "PAYGROUP", paygroup.Code}
                        ,{dbconn.ParamSyntax + "YEAR", paygroup.Period.Year}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// The employee's week rows of the year with the start and end dates, weeks and days of their
        /// pay group's year.
        /// </summary>
        public DataTable LoadWeeklySetting(PayGroup paygroup, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT D.ID, D.PAYGROUP, D.[YEAR], D.WEEKNUMBER, M.STARTDATE, M.ENDDATE, M.TOTALWEEK, M.TOTALDAY, D.DAY1, D.DAY2, D.DAY3, D.DAY4, D.DAY5, " +
                " D.DAY6, D.DAY7, D.DAY8, D.DAY9, D.DAY10 FROM EMPLOYEEPAYGROUPDETAILS D LEFT JOIN PAYGROUPMASTER M ON M.PAYGROUP = D.PAYGROUP " +
                " AND M.[YEAR] = D.[YEAR] WHERE D.EMP_NO = @EMP_NO AND D.[YEAR] = @YEAR ORDER BY D.PAYGROUP, D.WEEKNUMBER";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMP_NO", paygroup.Employee.No}
                        ,{dbconn.ParamSyntax + "YEAR", paygroup.Period.Year}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// The employee's week rows of the year nspObj.year with the days worked per week of their
        /// pay group's patterns: WEEKWORK5DAY (five-day week) and WEEKWORK7DAY_1/_2 (the two weeks of a seven-day
        /// rota), beside its STARTDATE and the rows' DAY6 and DAY7.
        /// </summary>
        public DataTable LoadWeekWorkDaysCategory(nsp nspObj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT M.STARTDATE, M.WEEKWORK5DAY, M.WEEKWORK7DAY_1, M.WEEKWORK7DAY_2, D.DAY6, D.DAY7, D.WEEKNUMBER FROM EMPLOYEEPAYGROUPDETAILS D " +
                " INNER JOIN PAYGROUPMASTER M ON M.PAYGROUP = D.PAYGROUP AND M.[YEAR] = D.[YEAR] WHERE D.EMP_NO = @EMP_NO AND D.[YEAR] = @YEAR ORDER BY D.PAYGROUP, D.WEEKNUMBER";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMP_NO", nspObj.EmpNo}
                        ,{dbconn.ParamSyntax + "YEAR", nspObj.year}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public void InsertEmployeePayGroupDetails(PayGroup paygroup, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO EMPLOYEEPAYGROUPDETAILS ([EMP_NO],[PAYGROUP],[YEAR],[WEEKNUMBER],[DAY1],[DAY2],[DAY3],[DAY4],[DAY5],[DAY6],[DAY7],[DAY8],[DAY9],[DAY10]) " +
                " VALUES (@EMP_NO,@PAYGROUP,@YEAR,@WEEKNUMBER,@DAY1,@DAY2,@DAY3,@DAY4,@DAY5,@DAY6,@DAY7,@DAY8,@DAY9,@DAY10)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, GetParam(paygroup, dbconn));
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Saves the days of the employee's week row paygroup.Weeknumber.
        /// </summary>
        public void UpdateEmployeePayGroupDetails(PayGroup paygroup, DbConnect dbconn)
        {
            string strSQL = "UPDATE EMPLOYEEPAYGROUPDETAILS SET [DAY1]=@DAY1,[DAY2]=@DAY2,[DAY3]=@DAY3,[DAY4]=@DAY4,[DAY5]=@DAY5,[DAY6]=@DAY6,[DAY7]=@DAY7, " +
                " [DAY8]=@DAY8,[DAY9]=@DAY9,[DAY10]=@DAY10 WHERE EMP_NO=@EMP_NO AND PAYGROUP=@PAYGROUP AND [YEAR]=@YEAR AND WEEKNUMBER=@WEEKNUMBER";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, GetParam(paygroup, dbconn));
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void UpdateEmployeePayGroupDetailsByID(PayGroup paygroup, DbConnect dbconn)
        {
            string strSQL = "UPDATE EMPLOYEEPAYGROUPDETAILS SET [DAY1]=@DAY1,[DAY2]=@DAY2,[DAY3]=@DAY3,[DAY4]=@DAY4,[DAY5]=@DAY5,[DAY6]=@DAY6,[DAY7]=@DAY7, " +
                " [DAY8]=@DAY8,[DAY9]=@DAY9,[DAY10]=@DAY10 WHERE ID=@ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = GetParam(paygroup, dbconn);
            param.Add(dbconn.ParamSyntax + "ID", paygroup.AutoID);
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Deletes the employee's week rows of the year paygroup.Period.IniYear.
        /// </summary>
        public void DeleteEmployeePayGroupDetail(PayGroup paygroup, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM EMPLOYEEPAYGROUPDETAILS WHERE EMP_NO = @EMP_NO AND [YEAR] = @YEAR";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMP_NO", paygroup.Employee.No}
                        ,{dbconn.ParamSyntax + "YEAR", paygroup.Period.IniYear}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Copies every employee's week rows of the previous year into the year period.IniYear,
        /// replacing any rows that year already has.
        /// </summary>
        public void InitializeEmpPayGroupDetails(Period period, DbConnect dbconn)
        {
            string strSQL = @" DELETE FROM EMPLOYEEPAYGROUPDETAILS WHERE [YEAR] = @YEAR;
 INSERT INTO EMPLOYEEPAYGROUPDETAILS (EMP_NO,PAYGROUP,[YEAR],WEEKNUMBER,DAY1,DAY2,DAY3,DAY4,DAY5,DAY6,DAY7,DAY8,DAY9,DAY10)
 SELECT EMP_NO, PAYGROUP, [YEAR] + 1, WEEKNUMBER, DAY1, DAY2, DAY3, DAY4, DAY5, DAY6, DAY7, DAY8, DAY9, DAY10
 FROM EMPLOYEEPAYGROUPDETAILS WHERE [YEAR] = @YEAR - 1;";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "YEAR", period.IniYear}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        private Dictionary<string, object> GetParam(PayGroup paygroup, DbConnect dbconn)
        {
            return new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMP_NO", paygroup.Employee.No}
                        ,{dbconn.ParamSyntax + "PAYGROUP", paygroup.Code}
                        ,{dbconn.ParamSyntax + "YEAR", paygroup.Period.Year}
                        ,{dbconn.ParamSyntax + "WEEKNUMBER", paygroup.Weeknumber}
                        ,{dbconn.ParamSyntax + "DAY1", paygroup.Day1}
                        ,{dbconn.ParamSyntax + "DAY2", paygroup.Day2}
                        ,{dbconn.ParamSyntax + "DAY3", paygroup.Day3}
                        ,{dbconn.ParamSyntax + "DAY4", paygroup.Day4}
                        ,{dbconn.ParamSyntax + "DAY5", paygroup.Day5}
                        ,{dbconn.ParamSyntax + "DAY6", paygroup.Day6}
                        ,{dbconn.ParamSyntax + "DAY7", paygroup.Day7}
                        ,{dbconn.ParamSyntax + "DAY8", paygroup.Day8}
                        ,{dbconn.ParamSyntax + "DAY9", paygroup.Day9}
                        ,{dbconn.ParamSyntax + "DAY10", paygroup.Day10}
            };
        }
    }
}
