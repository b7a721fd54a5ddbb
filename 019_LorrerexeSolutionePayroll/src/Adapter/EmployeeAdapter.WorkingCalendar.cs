/*
 * Database helpers on EmployeeAdapter for pay groups, working calendars, password expiry alerts,
 * retirement age and excluded employees. Each method takes a DbConnect by ref and forwards
 * bWithTrans to every call on it. On failure a method copies DbConn.ErrMsg into ErrMsg or sErrMsg.
 * ReUpdateCalendarTempByEmpNo does the main work: it merges an employee's existing EMP_CLD rows, a
 * caller-supplied calendar table with DATE and WORKCODE columns, and optionally public holidays,
 * then writes one EMP_CLD row per day.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class EmployeeAdapter
    {
        public DataTable GetPayGroupMasterByYear(ref DbConnect DbConn, string Year, bool bWithTrans)
        {
            DataTable dt = new DataTable();
            string sSQL = "SELECT * FROM PAYGROUPMASTER WHERE [YEAR] = @YEAR";
            Dictionary<string, object> ky = new Dictionary<string, object>();
            // The parameter key here carries the DbConn.ParamSyntax prefix, while the other
            // methods in this class pass bare names.
            ky.Add(DbConn.ParamSyntax + "YEAR", Year);
            bool bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt, ky);
            // A failed fill still returns the table, so callers must check ErrMsg rather than the
            // return value.
            if (!bResult)
                ErrMsg = DbConn.ErrMsg;
            return dt;
        }

        /// <summary>
        /// Both date bounds are inclusive, and rows come back ordered by DATE.
        /// </summary>
        public DataTable GetWorkingCalendarByPayGroupAndDate(ref DbConnect DbConn,string PayGroup,DateTime FromDate,DateTime ToDate,bool bWithTrans)
        {
            DataTable dt = new DataTable();
            string sSQL = "SELECT * FROM EMP_CLD_TEMP WHERE PAY_GROUP = @PAY_GROUP AND ([DATE] >= @STARTDATE AND [DATE] <= @ENDDATE) ORDER BY [DATE];";
            Dictionary<string, object> ky = new Dictionary<string, object>();
            ky.Add("PAY_GROUP", PayGroup);
            ky.Add("STARTDATE", FromDate);
            ky.Add("ENDDATE", ToDate);
            bool bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt, ky);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
            }
            return dt;
        }
        /// <summary>
        /// Processing carries on after a failed query or statement. The method returns false if any
        /// step failed, and sErrMsg then holds the last error.
        /// </summary>
        public bool ReUpdateCalendarTempByEmpNo(ref DbConnect DbConn,bool bWithTrans,DataTable WorkingCld,int iYear,string PAY_GROUP,string EMP_NO,DateTime STARTDATE,DateTime ENDDATE,int TotalDay,bool IsPh= false)
        {
            bool bResult = true;

            DataTable dt = new DataTable();
            DataTable dtPh = new DataTable();
            string sSQL;
            Dictionary<string, object> ky;

            bool bSql;
            if(IsPh)
            {
                // Loads holidays for the year whose STATE is null or empty. The empty-string
                // parameter plus ISNULL makes both kinds of row match.
                sSQL = "SELECT * FROM [PUBLIC] WHERE FINPERIOD=@FINPERIOD AND ISNULL([STATE],'')=@STATE";
                ky = new Dictionary<string, object>();
                ky.Add("FINPERIOD", iYear);
                ky.Add("STATE", "");
                bSql = DbConn.FillTable(sSQL, bWithTrans, ref dtPh, ky);
                if(!bSql)
                {
                    sErrMsg = DbConn.ErrMsg;
                    bResult = false;
                }
            }

            
            // The employee's current rows in the range; ID tells the loop whether a day already
            // exists.
            sSQL = "SELECT WORKCODE,DATE,ID FROM EMP_CLD WHERE EMP_NO =@EMP_NO AND ([DATE] >= @STARTDATE) AND ([DATE] <= @ENDDATE) ORDER BY [DATE];";
            ky = new Dictionary<string, object>();
            ky.Add("STARTDATE", STARTDATE);
            ky.Add("ENDDATE", ENDDATE);
            ky.Add("EMP_NO", EMP_NO);
            bSql = DbConn.FillTable(sSQL, bWithTrans, ref dt, ky);
            if (!bSql)
            {
                sErrMsg = DbConn.ErrMsg;
                bResult = false;
            }
            // Runs once per day, inclusive of both ends. For example, 1 to 3 March gives three
            // passes. Any time part of STARTDATE carries into every dLoopDate.
            for (DateTime dLoopDate = STARTDATE; dLoopDate <= ENDDATE; dLoopDate = dLoopDate.AddDays(1))
            {
                int iID = 0;
                string sWorkCode = "";
                // Precedence for a day's code is: existing EMP_CLD code, then the WorkingCld code,
                // then "O" for a holiday. Each later source overwrites the earlier one.
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow[] dtEmpClds = dt.Select("DATE='" + dLoopDate.ToString() + "'");
                    if(dtEmpClds != null && dtEmpClds.Length > 0)
                    {
                        // iID stays 0 when the employee has no row for this day, which sends the
                        // day to the INSERT branch below.
                        iID = Convert.ToInt32(dtEmpClds[0]["ID"]);
                        sWorkCode = dtEmpClds[0]["WORKCODE"].ToString();
                    }
                }                    

                // WorkingCld must be non-null, and its code wins over the employee's current one.
                // If neither table has the day, an empty code is written.
                DataRow[] workingClds = WorkingCld.Select("DATE='" + dLoopDate.ToString() + "'");
                if (workingClds != null && workingClds.Length > 0)
                {
                    sWorkCode = workingClds[0]["WORKCODE"].ToString();
                }

                bool IsPHCLD = false;
                if (IsPh)
                {
                    // Uses exact DateTime equality, so holiday dates must match dLoopDate
                    // including any time part.
                    EnumerableRowCollection<DataRow> query = from myRow in dtPh.AsEnumerable()
                                                             where myRow.Field<DateTime>("DATE") == dLoopDate
                                                             select myRow;
                    if (query != null && query.Count() > 0)
                    {
                        IsPHCLD = true;
                    }
                }

                if (IsPHCLD)
                {
                    sWorkCode = "O";
                }

                // Updates by ID when a row exists; otherwise inserts a new row for the day.
                if (iID > 0)
                {
                    sSQL = "UPDATE EMP_CLD SET WORKCODE=@WORKCODE WHERE ID=@ID;";
                    ky = new Dictionary<string, object>();
                    ky.Add("WORKCODE", sWorkCode);
                    ky.Add("ID", iID);
                    bSql = DbConn.ExecuteNonQuery(sSQL, bWithTrans, ky);
                    if (!bSql)
                    {
                        sErrMsg = DbConn.ErrMsg;
                        bResult = false;
                    }
                }
                else
                {
                    sSQL = "INSERT INTO EMP_CLD (DATE,WORKCODE,EMP_NO) VALUES(@DATE,@WORKCODE,@EMP_NO)";
                    ky = new Dictionary<string, object>();
                    ky.Add("DATE", dLoopDate);
                    ky.Add("WORKCODE", sWorkCode);
                    ky.Add("EMP_NO", EMP_NO);
                    bSql = DbConn.ExecuteNonQuery(sSQL, bWithTrans, ky);
                    if (!bSql)
                    {
                        sErrMsg = DbConn.ErrMsg;
                        bResult = false;
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// Produces the alert output as follows. It reads the profile's EXPIRED_DAYS window; if
        /// that is positive, it compares the user's PW_EXPIRY_DATE with today. The result is -99
        /// when expiry is today, 0 when there is no alert or expiry is beyond the window, and
        /// otherwise the days remaining. For example, with a window of 7, expiry 3 days ahead gives
        /// 3 and expiry 10 days ahead gives 0.
        /// </summary>
        public bool GetPasswordAlertDays(ref DbConnect DbConn, bool bWithTrans, string ProfileCode, string UserID, ref int iAlertDays)
        {
            bool objResult = false;
            iAlertDays = 0;
            DataTable dt = new DataTable();
            Dictionary<string, object> ky = new Dictionary<string, object>();
            ky.Add("PROFILECODE", ProfileCode);
            string sSQL = "SELECT EXPIRED_DAYS FROM PAYPARA1 WHERE PROFILECODE=@PROFILECODE";
            objResult = DbConn.FillTable(sSQL, bWithTrans, ref dt, ky);
            if (!objResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return objResult;
            }
            if ((dt != null) && (dt.Rows.Count > 0))
            {
                string sPwAlert = dt.Rows[0]["EXPIRED_DAYS"].ToString();
                if (sPwAlert != string.Empty)
                {
                    // Convert.ToInt16 throws on text that is not a number or is outside the Int16
                    // range.
                    iAlertDays = Convert.ToInt16(sPwAlert);
                }
            }
            if (iAlertDays > 0)
            {
                ky = new Dictionary<string, object>();
                ky.Add("USERID", UserID);
                sSQL = "SELECT PW_EXPIRY_DATE FROM USER_PROFILE WHERE USERID =@USERID";
                objResult = DbConn.FillTable(sSQL, bWithTrans, ref dt, ky);
                if (!objResult)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return objResult;
                }
                // Keeps the window because iAlertDays is reset and reused as the output.
                int iWindow = iAlertDays;
                iAlertDays = 0;
                if ((dt != null) && (dt.Rows.Count > 0))
                {
                    string sPwDate = dt.Rows[0]["PW_EXPIRY_DATE"].ToString();
                    if (sPwDate != string.Empty)
                    {
                        TimeSpan ts;
                        DateTime dt1 = Convert.ToDateTime(sPwDate);
                        // The round-trip through the short date string drops the time, so ts
                        // counts whole days.
                        dt1 = Convert.ToDateTime(dt1.ToShortDateString());
                        ts = dt1.Subtract(Convert.ToDateTime(DateTime.Now.ToShortDateString()));
                        dt1 = Convert.ToDateTime(sPwDate);
                        // Today maps to -99 rather than 0 because 0 already means no alert. A past
                        // expiry falls through to the last branch and yields a negative count.
                        if (dt1.ToShortDateString() == DateTime.Now.ToShortDateString()) iAlertDays = -99;
                        else if (Convert.ToInt32(ts.TotalDays) > iWindow) iAlertDays = 0;
                        else iAlertDays = Convert.ToInt16(ts.TotalDays);
                    }
                }
            }            
            return objResult;
        }

        /// <summary>
        /// retiredAge is reset to 0 before the scalar query fills it from RETIRE_AGE.
        /// </summary>
        public bool GetRetiredAge(string profileCode, bool bWithTrans, ref double retiredAge, ref DbConnect DbConn)
        {
            bool blnResult = false;
            retiredAge = 0;
            string sSQL = "SELECT RETIRE_AGE FROM PAYPARA1 WHERE PROFILECODE = @ProfileCode";
            Dictionary<string, object> kv = new Dictionary<string, object>();
            kv.Add("ProfileCode", profileCode);

            blnResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref retiredAge, kv);
            if (!blnResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return blnResult;
            }
            return blnResult;
        }

        /// <summary>
        /// Selects employees whose EMPMISC.BOOLEAN1 is 'T', joined on EMP_NO and ordered by EMP_NO.
        /// The result is opened on DbConn under the name "ExcludedEmpList".
        /// </summary>
        public bool GetExcludedEmployee(ref DbConnect DbConn, bool bWithTrans, ref DataSet ds)
        {
            DataTable dt = new DataTable();
            string sSQL = " select EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME from EMPLOYEE,EMPMISC where EMPLOYEE.EMP_NO=EMPMISC.EMP_NO " +
                " and BOOLEAN1='T'\r\n ORDER BY EMPLOYEE.[EMP_NO]";
            bool bResult = DbConn.OpenTable(sSQL, bWithTrans, "ExcludedEmpList");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }
    }
}
