/*
 * Works out an employee's service in whole years and leftover months, counting from the hire month
 * up to the session month, or up to the termination month once the session period has reached it.
 * A cut-off day read from the default leave set's period data adds one month when the hire day
 * falls on or before it. OpenDB and CloseDB handle database access, and errors are appended to
 * ErrMsg instead of thrown.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;

using Lorrerex.WebUtil;
using Lorrerex.DbUtil;

using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.Adapters.Shared
{
    public class EmpInfoAdapter
    {
        #region "Variable"
        private string cErrMsg;
        #endregion

        /// <summary>
        /// Messages are appended and never reset here, so ErrMsg collects text from every failed
        /// call on this instance.
        /// </summary>
        public string ErrMsg
        {
            set { cErrMsg = value; }
            get { return cErrMsg; }
        }

        public int[] CalculateServiceYear(DateTime HiredDate, DateTime TerminationDate)
        {
            string cHireMonth = HiredDate.Month.ToString();
            string cHireYear = HiredDate.Year.ToString();

            string cNextYear = LoginSession.Year;
            int cNextMonth = LoginSession.Month.ToInt();

            int ServiceMonth;
            int ServiceDay;
            int[] aryYs = new int[2];

            // Both points become month counts, year*12+month, so days within the month are
            // ignored. Example: hired 10 March 2018 with a session of January 2024 gives 24219 and
            // 24289, a gap of 70, so 5 years and 10 months. A cut-off of 15 then makes the result
            // [5, 11].
            int HireMonthTotal = (cHireYear.ToInt() * 12) + cHireMonth.ToInt();
            int NextYearMonthTotal = (cNextYear.ToInt() * 12) + cNextMonth;
            // A termination year of 1900 or earlier is treated as no termination date.
            if (TerminationDate.Year > 1900)
            {
                // The month is padded to two digits, so July 2023 compares as 202307, the same
                // yyyyMM form as the session period.
                if (Convert.ToInt32(LoginSession.Period) >= Convert.ToInt32(TerminationDate.Year.ToString() + TerminationDate.Month.ToString().PadLeft(2,'0')))
                    NextYearMonthTotal = (TerminationDate.Year * 12) + TerminationDate.Month;
            
            }
            ServiceMonth = (NextYearMonthTotal - HireMonthTotal) / 12;
            ServiceDay = (NextYearMonthTotal - HireMonthTotal) % 12;

            int? cuttOffDate = GetCutOffDate(cNextYear);
            // A null cut-off makes this comparison false and a cut-off of 0 never matches a day,
            // so only 15 adds a month. The second element can then reach 12 without carrying into
            // the year count.
            if (HiredDate.Day <= cuttOffDate)
            {
                ServiceDay++;
            }

            aryYs[0] = ServiceMonth;
            aryYs[1] = ServiceDay;

            return aryYs;
        }

        /// <summary>
        /// Returns null when the connection cannot be opened or an error occurs. It returns 0 when
        /// the year has no period row or its CUT_OFF_QUERY is neither 50 nor 15, and 15 otherwise.
        /// </summary>
        public int? GetCutOffDate(string Year)
        {
            LeaveSetDAL objLeaveSet;
            DataTable DTPeriod;
            int cutOffDate = 0;
            DbConnect dbconn = new DbConnect();

            try
            {
                if (OpenDB(ref dbconn) == false) return null;
                objLeaveSet = new LeaveSetDAL();

                DTPeriod = objLeaveSet.LoadPeriodByDefaultLeaveSet(Year, dbconn);

                if (DTPeriod.Rows.Count > 0)
                {
                    cutOffDate = 0;

                    string cutOffQuery = DTPeriod.Rows[0]["CUT_OFF_QUERY"].ToString().Trim();

                    if (cutOffQuery == "50" || cutOffQuery == "15")
                    {
                        cutOffDate = 15;
                    }
                    return cutOffDate;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception Ex)
            {
                cErrMsg += "Get Cut Off Error : " + Ex.Message.ToString();
                return null;
            }
            finally
            {
                CloseDB(ref dbconn);
            }
        }

        #region "DatabaseConnection"
        /// <summary>
        /// Session settings win over app settings, and with neither present the token keeps its
        /// defaults. Without a current HTTP request the session access throws, so the method
        /// returns false with a message.
        /// </summary>
        public bool OpenDB(ref DbConnect dbConn)
        {
            bool IsSucceed = true;
            DbToken dbToken = new DbToken();

            try
            {
                if (HttpContext.Current.Session["DbToken"] != null)
                {
                    dbToken.Database = ((DbToken)HttpContext.Current.Session["DbToken"]).Database;
                    dbToken.User = ((DbToken)HttpContext.Current.Session["DbToken"]).User;
                    dbToken.Id = ((DbToken)HttpContext.Current.Session["DbToken"]).Id;
                    dbToken.Server = ((DbToken)HttpContext.Current.Session["DbToken"]).Server;
                }
                else if (ConfigurationManager.AppSettings["SqlDatabase"] != null)
                {
                    dbToken.Database = ConfigurationManager.AppSettings["SqlDatabase"].ToString();
                    dbToken.User = ConfigurationManager.AppSettings["SqlUser"].ToString();
                    dbToken.Id = ConfigurationManager.AppSettings["SqlPassword"].ToString();
                    dbToken.Server = ConfigurationManager.AppSettings["SqlServer"].ToString();
                }

                dbToken.DbSource = 1;
                dbToken.ParamSyntax = "@";

                if (dbConn.OpenConnection(dbToken))
                {
                    IsSucceed = true;
                }
                else
                {
                    IsSucceed = false;
                }
            }
            catch
            {
                IsSucceed = false;
                cErrMsg = cErrMsg + "DB Connection cannot open";
            }

            return IsSucceed;
        }

        public bool CloseDB(ref DbConnect dbConn)
        {
            bool IsSucceed = true;

            try
            {
                if (!dbConn.CloseConnection())
                {
                    IsSucceed = false;
                }
            }
            catch
            {
                IsSucceed = false;
                cErrMsg = cErrMsg + "DB Connection cannot close";
            }

            return IsSucceed;
        }
        #endregion

    }
}
