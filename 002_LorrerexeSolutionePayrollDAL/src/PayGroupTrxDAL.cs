using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for PGRP_TRX, the pay periods of each pay group: per PERIOD (yyyyMM) or week
    /// (WEEKNUMBER), the start, mid and end dates, the working days of each half and their total,
    /// and the overtime cut-off dates.
    /// </summary>
    public class PayGroupTrxDAL
    {
        public const string tablename = "PGRP_TRX";
        public PayGroupTrxDAL() { }

        /// <summary>
        /// The pay group's period row for paygroup.Period.sPeriod.
        /// </summary>
        public DataTable GetStartDate(PayGroup paygroup, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT * FROM PGRP_TRX WHERE PAY_GROUP = @PAY_GROUP AND PERIOD = @PERIOD";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PAY_GROUP", paygroup.Code}
                        ,{dbconn.ParamSyntax + "PERIOD", paygroup.Period.sPeriod}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// The START_DATE of the pay group's row for paygroup.Period.sPeriod into sDate; false when the period has no row.
        /// </summary>
        public bool GetStartDate(PayGroup paygroup, ref string sDate, DbConnect dbconn)
        {
            DataTable dt = GetStartDate(paygroup, dbconn);
            if (dt.Rows.Count == 0) return false;
            sDate = dt.Rows[0]["START_DATE"].ToString();
            return true;
        }

        /// <summary>
        /// Fills the pay group's dates and working days from its row for paygroup.Period.sPeriod.
        /// Returns false when the period has no row.
        /// </summary>
        public bool GetPayGroupDatebyPaygroupandPeriod(ref PayGroup paygroup, DbConnect dbconn)
        {
            DataTable dt = GetStartDate(paygroup, dbconn);
            if (dt.Rows.Count == 0) return false;
            DataRow dr = dt.Rows[0];
            if (dr["START_DATE"] != DBNull.Value) paygroup.StartDate = Convert.ToDateTime(dr["START_DATE"]);
            if (dr["MID_DATE"] != DBNull.Value) paygroup.MidDate = Convert.ToDateTime(dr["MID_DATE"]);
            if (dr["END_DATE"] != DBNull.Value) paygroup.EndDate = Convert.ToDateTime(dr["END_DATE"]);
            if (dr["OT_START_DATE"] != DBNull.Value) paygroup.OTStartDate = Convert.ToDateTime(dr["OT_START_DATE"]);
            if (dr["OT_MID_DATE"] != DBNull.Value) paygroup.OTMidDate = Convert.ToDateTime(dr["OT_MID_DATE"]);
            if (dr["OT_END_DATE"] != DBNull.Value) paygroup.OTEndDate = Convert.ToDateTime(dr["OT_END_DATE"]);
            if (dr["WORK_DAY1"] != DBNull.Value) paygroup.WorkDay1 = Convert.ToInt32(dr["WORK_DAY1"]);
            if (dr["WORK_DAY2"] != DBNull.Value) paygroup.WorkDay2 = Convert.ToInt32(dr["WORK_DAY2"]);
            if (dr["TOTAL"] != DBNull.Value) paygroup.TotalDay = Convert.ToInt32(dr["TOTAL"]);
            return true;
        }

        /// <summary>
        /// The working days of the pay group's period paygroup.Period.Value.
        /// </summary>
        public DataTable LoadWorkDayByPayGroupAndPeriod(PayGroup paygroup, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT WORK_DAY1, WORK_DAY2, TOTAL, START_DATE, MID_DATE, END_DATE FROM PGRP_TRX WHERE PAY_GROUP = @PAY_GROUP AND PERIOD = @PERIOD";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PAY_GROUP", paygroup.Code}
                        ,{dbconn.ParamSyntax + "PERIOD", paygroup.Period.Value}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// Every period row of the pay group, in period order.
        /// </summary>
        public DataTable LoadByPeriodAndPayGroup(PayGroup paygroup, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT * FROM PGRP_TRX WHERE PAY_GROUP = @PAY_GROUP ORDER BY PERIOD";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PAY_GROUP", paygroup.Code}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// The first start date and last end date of the pay group's year paygroup.Period.Year.
        /// </summary>
        public DataTable GetMinMaxDateByPayGroupAndYear(PayGroup paygroup, DbConnect dbconn)
        {
            return GetMinMaxDateDB(paygroup.Code, paygroup.Period.Year, dbconn);
        }

        public DataTable GetMinMaxDateDB(string PayGroup, string Year, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT MIN(START_DATE) AS START_DATE, MAX(END_DATE) AS END_DATE FROM PGRP_TRX WHERE PAY_GROUP = @PAY_GROUP AND [YEAR] = @YEAR " +
                " HAVING COUNT(*) > 0";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PAY_GROUP", PayGroup}
                        ,{dbconn.ParamSyntax + "YEAR", Year}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// The end date of the pay group's period; DateTime.MinValue when the period has no row.
        /// </summary>
        public DateTime GetEndDate(string PayGroup, string Period, DbConnect dbconn)
        {
            object result = null;
            string strSQL = "SELECT END_DATE FROM PGRP_TRX WHERE PAY_GROUP = @PAY_GROUP AND PERIOD = @PERIOD";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PAY_GROUP", PayGroup}
                        ,{dbconn.ParamSyntax + "PERIOD", Period}
            };
            dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref result, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return (result == null || result == DBNull.Value) ? DateTime.MinValue : Convert.ToDateTime(result);
        }

        /// <summary>
        /// The last period of the employee's pay group, or "" when there is none.
        /// </summary>
        public string GetEndPeriodByPayGroup(string EmpNo, DbConnect dbconn)
        {
            object result = null;
            string strSQL = "SELECT MAX(T.PERIOD) FROM PGRP_TRX T INNER JOIN EMPLOYEE E ON E.PAY_GROUP = T.PAY_GROUP WHERE E.EMP_NO = @EMP_NO";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "EMP_NO", EmpNo}
            };
            dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref result, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return (result == null || result == DBNull.Value) ? string.Empty : result.ToString().Trim();
        }

        /// <summary>
        /// A reader over the pay group's rows of the year paygroup.Period.Year, in period and
        /// week order.
        /// </summary>
        public IDataReader LoadAllDataByPayGroupAndYear(PayGroup paygroup, DbConnect dbconn)
        {
            IDataReader reader;
            string strSQL = "SELECT * FROM PGRP_TRX WHERE PAY_GROUP = @PAY_GROUP AND [YEAR] = @YEAR ORDER BY PERIOD, WEEKNUMBER";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PAY_GROUP", paygroup.Code}
                        ,{dbconn.ParamSyntax + "YEAR", paygroup.Period.Year}
            };
            dbconn.FillReader(strSQL, dbconn.dbTrans != null, out reader, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return reader;
        }

        public void Insert(PayGroup paygroup, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO PGRP_TRX (PAY_GROUP, [YEAR], PERIOD, START_DATE, MID_DATE, END_DATE, WORK_DAY1, WORK_DAY2, TOTAL, WEEKNUMBER) " +
                " VALUES (@PAY_GROUP, @YEAR, @PERIOD, @START_DATE, @MID_DATE, @END_DATE, @WORK_DAY1, @WORK_DAY2, @TOTAL, @WEEKNUMBER)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PAY_GROUP", paygroup.Code}
                        ,{dbconn.ParamSyntax + "YEAR", paygroup.Period.IniYear.ToString()}
                        ,{dbconn.ParamSyntax + "PERIOD", paygroup.Period.sPeriod}
                        ,{dbconn.ParamSyntax + "START_DATE", paygroup.StartDate}
                        ,{dbconn.ParamSyntax + "MID_DATE", paygroup.MidDate}
                        ,{dbconn.ParamSyntax + "END_DATE", paygroup.EndDate}
                        ,{dbconn.ParamSyntax + "WORK_DAY1", paygroup.WorkDay1}
                        ,{dbconn.ParamSyntax + "WORK_DAY2", paygroup.WorkDay2}
                        ,{dbconn.ParamSyntax + "TOTAL", paygroup.TotalDay}
                        ,{dbconn.ParamSyntax + "WEEKNUMBER", paygroup.Weeknumber}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Saves the dates and working days of one week row (PERIOD and WEEKNUMBER).
        /// </summary>
        public void UpdatePayGroupWeekly(PayGroup paygroup, DbConnect dbconn)
        {
            string strSQL = "UPDATE PGRP_TRX SET START_DATE = @START_DATE, MID_DATE = @MID_DATE, END_DATE = @END_DATE, WORK_DAY1 = @WORK_DAY1, " +
                " WORK_DAY2 = @WORK_DAY2, TOTAL = @TOTAL WHERE PAY_GROUP = @PAY_GROUP AND PERIOD = @PERIOD AND WEEKNUMBER = @WEEKNUMBER";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "START_DATE", paygroup.StartDate}
                        ,{dbconn.ParamSyntax + "MID_DATE", paygroup.MidDate}
                        ,{dbconn.ParamSyntax + "END_DATE", paygroup.EndDate}
                        ,{dbconn.ParamSyntax + "WORK_DAY1", paygroup.WorkDay1}
                        ,{dbconn.ParamSyntax + "WORK_DAY2", paygroup.WorkDay2}
                        ,{dbconn.ParamSyntax + "TOTAL", paygroup.TotalDay}
                        ,{dbconn.ParamSyntax + "PAY_GROUP", paygroup.Code}
                        ,{dbconn.ParamSyntax + "PERIOD", paygroup.sPeriod}
                        ,{dbconn.ParamSyntax + "WEEKNUMBER", paygroup.Weeknumber}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void DeletePGRP_TRXByYearAndPayGroup(PayGroup paygroup, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM PGRP_TRX WHERE PAY_GROUP = @PAY_GROUP AND [YEAR] = @YEAR";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "PAY_GROUP", paygroup.Code}
                        ,{dbconn.ParamSyntax + "YEAR", paygroup.Period.IniYear.ToString()}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }
    }
}
