/*
 * Reads an employee's calendar rows from EMP_CLD: the work codes in a date range, a day count for
 * each date of one pay group period, and the first Saturday marked 'O' in a month. Each method
 * writes SQL with "@" placeholders and swaps every "@" for the connection's ParamSyntax. It keys
 * its parameters with the same prefix so the names match, then returns the DataTable that
 * FillTable fills. All three methods share the param field and overwrite it on every call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// 雇员记录 数据访问接口。
    /// </summary>
    public class EmpcldDAL 
    {
        /// <summary>
        /// Holds the parameters of the latest query only; each method replaces it before calling
        /// FillTable.
        /// </summary>
        Dictionary<string, object> param;
        /// <summary>
        /// 默认不需sql server表名,只需要使用的xml代号
        /// </summary>
        public const string tablename = ("EMP_CLD");

        /// <summary>
        /// 读取工作天ID
        /// </summary>
        /// <param name="EMP_NO">工号</param>
        /// <param name="startDate">始日期</param>
        /// <param name="endDate">终日期</param>
        /// <param name="dbconn"></param> 
        /// <returns></returns>
        public DataTable GetWORKCODE(string EMP_NO, DateTime startDate, DateTime endDate, DbConnect dbconn)
        {
            DataTable dtCaseDecs = new DataTable();
            // Both bounds are sent as yyyy-MM-dd text and compared inclusively. EMP_NO is trimmed,
            // so a null EMP_NO throws before any query runs.
            string strStartDate = startDate.ToString("yyyy-MM-dd");
            string strEndDate = endDate.ToString("yyyy-MM-dd");
            string stresql = "SELECT WORKCODE FROM EMP_CLD WHERE EMP_NO=@EMP_NO AND [DATE]>=@strStartDate AND [DATE]<=@strEndDate";
            stresql = stresql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> { 
                 { dbconn.ParamSyntax + "EMP_NO", EMP_NO.Trim() }
                ,{ dbconn.ParamSyntax + "strStartDate", strStartDate }
                ,{ dbconn.ParamSyntax + "strEndDate", strEndDate }
            };
            dbconn.FillTable(stresql, true, ref dtCaseDecs, param);

            return dtCaseDecs;
        }
        public DataTable getWorkDay(nsp nspObj, DbConnect dbconn)
        {
            DataTable dtCaseDecs = new DataTable();


            // F counts as 1 day, H as 0.5 and O as 0; a one-week F, H, O pattern sums to 1.5. Any
            // other code has no ELSE branch and comes back as NULL. PGRP_TRX supplies the period's
            // START_DATE and END_DATE, and BETWEEN includes both ends.
            string strSQL = @"SELECT DISTINCT 
 CASE EC.WORKCODE 
 WHEN 'F' THEN 1
 WHEN 'H' THEN 0.5
 WHEN 'O' THEN 0
 END AS DAYCOUNT,
 EC.WORKCODE,EC.DATE,PT.PAY_GROUP,PT.PERIOD FROM EMP_CLD EC,PGRP_TRX PT
 WHERE EC.EMP_NO=@EmpNo
 AND PT.PAY_GROUP=@PayGroup AND PT.PERIOD=@Period
 AND EC.[DATE] BETWEEN PT.START_DATE AND PT.END_DATE ORDER BY EC.DATE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                 { dbconn.ParamSyntax + "EmpNo", "" + nspObj.EmpNo }
                ,{ dbconn.ParamSyntax + "PayGroup", "" + nspObj.PayGroup }
                ,{ dbconn.ParamSyntax + "Period", "" + nspObj.Period }
            };
            dbconn.FillTable(strSQL, true, ref  dtCaseDecs, param);
            return dtCaseDecs;
        }
        public DataTable get1stSatOff(nsp nspObj, DbConnect dbconn)
        {
            DataTable dtDate = new DataTable();
            // Returns at most one row, the earliest Saturday off in that month, as dd/mm/yyyy text
            // from CONVERT style 103. An empty table means there is no such day.
            string strSQL = @"SELECT TOP 1 CONVERT(VARCHAR,DATE,103) AS DATE FROM EMP_CLD
 WHERE EMP_NO=@EmpNo AND
 YEAR(DATE)=@Year AND MONTH(DATE)=@Month
 AND DATENAME(DW,DATE)='SATURDAY' AND WORKCODE='O' ORDER BY DATE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                 { dbconn.ParamSyntax + "EmpNo", "" + nspObj.EmpNo }
                ,{ dbconn.ParamSyntax + "Year", nspObj.year.ToString() }
                ,{ dbconn.ParamSyntax + "Month", nspObj.month.ToString() }
            };
            dbconn.FillTable(strSQL, true, ref dtDate, param);
            return dtDate;
        }
    }
}
