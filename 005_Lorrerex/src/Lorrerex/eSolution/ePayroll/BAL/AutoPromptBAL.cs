/*
 * Builds automatic reminder data for a user. Prompt settings are read through PromptDAL, and
 * OpenDataTablebyDateField turns each prompt row into a date window and one result table. Every
 * data method reuses the inherited dbconnection when it is set. When it is null, the method opens
 * a connection from the access token, then closes and clears it in finally, so a connection given
 * to the constructor stays with the caller. The date helpers take a "yyyy-MM-dd" style string and
 * return month lists, month-end dates and award windows, which are passed to the DAL queries.
 */
using System;
using System.Data;
using System.Web;
using EpayrollServiceLibrary;
using System.ServiceModel;

using System.Data.SqlClient;

using Newtonsoft.Json;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class AutoPromptBAL : BaseBAL, IAutoPromptBAL
    {
        /// <summary>
        /// The parameterless constructor leaves each method to open its own connection per call.
        /// The other hands a caller's DbConnect to BaseBAL so that several calls share it.
        /// </summary>
        public AutoPromptBAL() { }
        public AutoPromptBAL(DbConnect dbconnect) : base(dbconnect) { }

        /// <summary>
        /// Wraps the single table returned by the DAL in a new DataSet. The token is built up front
        /// even when an existing connection is reused.
        /// </summary>
        public DataSet OpenPromptSetTablebyUserId(Prompt prompt, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            PromptDAL _m_PromptDAL = new PromptDAL();

            // unopen records that this call opened the connection, so finally closes only a
            // connection it owns. Resetting the field to null makes the next call open a fresh
            // one.
            bool unopen = false;
            DataSet data = new DataSet();
            try
            {
                if (dbconnection == null)
                {
                    unopen = true;

                    dbconnection = new DbConnect();
                    dbconnection.OpenConnection(token);
                }
                data.Tables.Add(_m_PromptDAL.OpenPromptSetTablebyUserId(prompt, dbconnection));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (unopen)
                {
                    dbconnection.CloseConnection();
                    dbconnection = null;
                }
            }

            return data;
        }

        /// <summary>
        /// Passes the prompt straight to the DAL update and returns its flag. A borrowed connection
        /// is neither opened nor closed here.
        /// </summary>
        public bool UpdatePromptProfileItem(Prompt promptObj, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            PromptDAL _m_PromptDAL = new PromptDAL();

            bool unopen = false;
            bool result = false;

            try
            {
                if (dbconnection == null)
                {
                    unopen = true;

                    dbconnection = new DbConnect();
                    dbconnection.OpenConnection(token);
                }

                result = _m_PromptDAL.UpdatePromptProfileItem(promptObj, dbconnection);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (unopen)
                {
                    dbconnection.CloseConnection();
                    dbconnection = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the user's prompt rows as a one-table DataSet. finally still runs after the
        /// return inside try, so a connection opened here is closed before the caller gets the
        /// data.
        /// </summary>
        public DataSet LoadPromptByUserId(Prompt promptObj, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            PromptDAL _m_PromptDAL = new PromptDAL();
            bool unopen = false;
            bool result = false;

            try
            {
                if (dbconnection == null)
                {
                    unopen = true;

                    dbconnection = new DbConnect();
                    dbconnection.OpenConnection(token);
                }

                DataSet data = new DataSet();
                data.Tables.Add(_m_PromptDAL.LoadPromptByUserId(promptObj, dbconnection));

                return data;

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (unopen)
                {
                    dbconnection.CloseConnection();
                    dbconnection = null;
                }
            }

        }

        /// <summary>
        /// For each prompt row of the user, picks a query by RPTTYPE and adds its result as a named
        /// table in one DataSet. Empty result tables are still added, but promptObj.Count rises
        /// only for tables with rows, so it counts prompts that matched rather than matching rows.
        /// </summary>
        public DataSet OpenDataTablebyDateField(Company company, Period period, Prompt promptObj, Query query, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            PromptDAL _m_PromptDAL = new PromptDAL();

            bool unopen = false;
            DataSet result = new DataSet();
            DataTable resmatch = new DataTable();
            try
            {
                if (dbconnection == null)
                {
                    unopen = true;

                    dbconnection = new DbConnect();
                    dbconnection.OpenConnection(token);
                }

                DataTable dtPrompt = _m_PromptDAL.LoadPromptByUserId(promptObj, dbconnection);

                // With no prompt rows, the empty DataSet is returned and Count is left untouched.
                if (dtPrompt.Rows.Count > 0)
                {
                    string sRPTTYPE = "";
                    string sREPCODE = "";
                    string sPTABLENAME = "";
                    string sFIELDNAME = "";
                    int iOptions = 0;
                    int iVariance = 0;

                    // period.Value must start with four year digits and two month digits; for
                    // example "202411" gives "2024-11-01". A shorter value makes Substring throw.
                    string sCurrentDate = period.Value.Substring(0, 4) + "-" + period.Value.Substring(4, 2) + "-01";
                    for (int i = 0; i < dtPrompt.Rows.Count; i++)
                    {
                        DataRow row = dtPrompt.Rows[i];
                        sRPTTYPE = row["RPTTYPE"].ToString().Trim();
                        sREPCODE = row["REPCODE"].ToString().Trim();
                        sFIELDNAME = row["FIELDNAME"].ToString().Trim();
                        sPTABLENAME = row["TABLENAME"].ToString().Trim();
                        // OPTIONS and MONTHVALUE must hold integers. int.Parse throws on empty or
                        // non-numeric cells, and the rethrow then aborts the whole loop.
                        // MONTHVALUE is the number of months the window reaches ahead.
                        iOptions = int.Parse(row["OPTIONS"].ToString());
                        iVariance = int.Parse(row["MONTHVALUE"].ToString().Trim());

                        // Only OTH, SVS and FREE rows are handled; any other RPTTYPE adds no
                        // table.
                        if (sRPTTYPE == "OTH")
                        {
                            if (sPTABLENAME == "EMPLOYEE")//日期字段为生日
                            {
                                // Birthday prompts pass both an end date and a quoted month list.
                                // For example, month 11 with MONTHVALUE 2 gives "'11','12','01'".
                                resmatch = _m_PromptDAL.GetAutoPrompt_OTH_ByEmployee(company, sFIELDNAME, sPTABLENAME, sCurrentDate, GetEndDate(sCurrentDate, iVariance), GetBirthMonthRange(sCurrentDate, iVariance), query, dbconnection);
                                // Underscores are dropped from the table name. DataSet table names
                                // must be unique, so two rows giving the same name make Tables.Add
                                // throw.
                                resmatch.TableName = sFIELDNAME.Replace("_", "");
                                result.Tables.Add(resmatch);
                                if (resmatch.Rows.Count > 0)
                                    promptObj.Count++;
                            }
                            // Expiry-date prompts on EMPLOYMT or EMP_PROS search from the first of
                            // the current month to the last day of the month MONTHVALUE months
                            // ahead.
                            if (sPTABLENAME == "EMPLOYMT" || sPTABLENAME == "EMP_PROS")//日期字段为到期日
                            {
                                resmatch = _m_PromptDAL.GetAutoPrompt_OTH_By_EMPLOYMT_EMP_PROS(company, sFIELDNAME, sPTABLENAME, sCurrentDate, GetEndDate(sCurrentDate, iVariance), query, dbconnection);
                                resmatch.TableName = sFIELDNAME.Replace("_", "");
                                result.Tables.Add(resmatch);
                                if (resmatch.Rows.Count > 0)
                                    promptObj.Count++;
                            }
                        }
                        if (sRPTTYPE == "SVS")
                        {
                            // Here OPTIONS is a number of years. With "2024-11-01", OPTIONS 10 and
                            // MONTHVALUE 1, the window runs from "2014-11-01" to "2014-12-31".
                            string sBeginDate = GetBeginDateForAward(sCurrentDate, iOptions);
                            string sEndDate = GetEndDateForAward(sCurrentDate, iOptions, iVariance);

                            resmatch = _m_PromptDAL.GetAutoPrompt_SVS(company, sFIELDNAME, sREPCODE, sPTABLENAME, sBeginDate, sEndDate, query, dbconnection);
                            // REPCODE is appended so that SVS rows on the same field but with
                            // different REPCODE values get distinct table names.
                            resmatch.TableName = sFIELDNAME.Replace("_", "") + sREPCODE;
                            result.Tables.Add(resmatch);
                            if (resmatch.Rows.Count > 0)
                                promptObj.Count++;
                        }

                        if (sRPTTYPE == "FREE")
                        {
                            // FREE rows use the same window as expiry prompts, and their table
                            // keeps FIELDNAME unchanged, underscores included.
                            resmatch = _m_PromptDAL.GetAutoPrompt_Free(company, sFIELDNAME, sREPCODE, sPTABLENAME, sCurrentDate, GetEndDate(sCurrentDate, iVariance), query, dbconnection);
                            resmatch.TableName = sFIELDNAME;
                            result.Tables.Add(resmatch);
                            if (resmatch.Rows.Count > 0)
                                promptObj.Count++;
                        }
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (unopen)
                {
                    dbconnection.CloseConnection();
                    dbconnection = null;
                }
            }
        }

        /// <summary>
        /// 更新日期 变更月份后所对应的日期
        /// </summary>
        /// <param name="sCurrentDate">系统日期</param>
        /// <param name="iVarianceMonth">个人通知所设置的日期变更月份</param>
        /// <returns></returns>
        public string GetEndDate(string sCurrentDate, int iVarianceMonth)
        {
            // Expects the month at positions 5-6 of sCurrentDate. The loop steps the month forward
            // once per unit of variance, rolling into the next year after 12, and then the last
            // day of that month is used. For example, "2024-11-01" with 3 steps through 12, then 1
            // of 2025, then 2, giving "2025-02-28". A zero or negative variance gives the end of
            // the current month.
            string sEndDate = sCurrentDate;
            string sMonth = "";
            int iMonth = 0;

            string yyyy = sEndDate.Substring(0, 4);
            int iYears = System.Convert.ToInt32(yyyy);

            string mm = sEndDate.Substring(5, 2);
            int iVariance = iVarianceMonth;
            int iBeginMonth = System.Convert.ToInt32(mm);

            int dd = 1;
            for (int i = 1; i <= iVariance; i++)
            {
                iBeginMonth = iBeginMonth + 1;
                dd = dd + 1;
                if (iBeginMonth > 12)
                {
                    iYears = iYears + 1;
                    iBeginMonth = 1;
                }
            }
            iMonth = iBeginMonth;

            int iFebdays = MonthDays(iMonth, iYears);

            // Parsing and reformatting through DateTime pads the single-digit month and day to two
            // digits in the returned string.
            sEndDate = System.Convert.ToDateTime(iYears.ToString() + "-" + Math.Abs(iMonth) + "-" + iFebdays.ToString()).ToString("yyyy-MM-dd");


            return sEndDate;
        }

        /// <summary>
        /// Returns the days in a month. February uses the leap-year test, and every value not
        /// listed falls to 31, including numbers outside 1-12.
        /// </summary>
        private int MonthDays(int month, int year)
        {
            switch (month)
            {
                case 2:
                    if (IsLeapYear(year)) return 29;
                    else return 28;
                case 4:
                    return 30;
                case 6:
                    return 30;
                case 9:
                    return 30;
                case 11:
                    return 30;
                default:
                    return 31;
            }
        }

        /// <summary>
        /// 判断是否是闰年
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        private bool IsLeapYear(int year)
        {
            // Gregorian rule: 2000 and 2024 are leap years, while 1900 and 2023 are not.
            return (0 == year % 4 && 0 != year % 100) || (0 == year % 400);
        }

        /// <summary>
        /// Lists the current month and the following iVarianceMonth months as quoted two-digit
        /// values separated by commas, wrapping past December. For example, "2024-11-01" with 3
        /// builds "'12'," and then "'01','02',". It drops the final comma and prepends "'11',",
        /// giving "'11','12','01','02'".
        /// </summary>
        public string GetBirthMonthRange(string sCurrentDate, int iVarianceMonth)
        {
            string sResult = "";
            int iBeginMonth = int.Parse(sCurrentDate.Substring(5, 2));
            int iTmp = iBeginMonth + iVarianceMonth;
            if (iTmp <= 12)
            {
                for (int i = iBeginMonth + 1; i <= iTmp; i++)
                {
                    if (i < 10)
                        sResult = sResult + "'0" + i.ToString() + "',";
                    else
                        sResult = sResult + "'" + i.ToString() + "',";
                }
                // With zero variance the loop added nothing, so the result becomes the bare month
                // number, unquoted and unpadded, e.g. "3" for March. The prepend below is then
                // skipped.
                if (iVarianceMonth > 0)
                    sResult = sResult.Substring(0, sResult.Length - 1);
                else
                    sResult = iBeginMonth.ToString();
            }
            else
            {
                for (int i = iBeginMonth + 1; i <= 12; i++)
                {
                    if (i < 10)
                        sResult = sResult + "'0" + i.ToString() + "',";
                    else
                        sResult = sResult + "'" + i.ToString() + "',";
                }
                // The months remaining after December restart at 1. For example, month 11 with
                // variance 3 gives iTmp 14, so this loop adds months 1 and 2.
                for (int i = 1; i <= iTmp - 12; i++)
                {
                    if (i < 10)
                        sResult = sResult + "'0" + i.ToString() + "',";
                    else
                        sResult = sResult + "'" + i.ToString() + "',";
                }
                if (iVarianceMonth > 0)
                    sResult = sResult.Substring(0, sResult.Length - 1);
                else
                    sResult = iBeginMonth.ToString();

            }
            if (iVarianceMonth != 0)
            {
                string ssvalue = "";
                if (iBeginMonth <= 9)
                    ssvalue = "'0" + iBeginMonth.ToString() + "',";
                else
                    ssvalue = "'" + iBeginMonth.ToString() + "',";
                sResult = ssvalue + sResult;
            }

            return sResult;
        }

        /// <summary>
        /// 获取提醒长期服务奖起始月份
        /// </summary>
        /// <returns></returns>
        public string GetBeginDateForAward(string sCurrentDate, int iOptions)
        {
            // The result month is not zero-padded: "2024-03-15" with iOptions 5 gives "2019-3-01".
            int iYears = int.Parse(sCurrentDate.Substring(0, 4));
            int iMonth = int.Parse(sCurrentDate.Substring(5, 2));
            iYears = iYears - iOptions;

            return iYears.ToString() + "-" + iMonth.ToString() + "-01";
        }

        /// <summary>
        /// 获取提醒长期服务奖截至月份
        /// </summary>
        /// <returns></returns>
        public string GetEndDateForAward(string sCurrentDate, int iOptions, int iVariance)
        {
            // Shifts back iOptions years and forward iVariance months, then appends that month's
            // last day. A month past 12 rolls into the next year once; for example, "2024-11-01"
            // with 10 and 3 gives 2014 and month 14, which becomes "2015-2-28".
            int iYears = int.Parse(sCurrentDate.Substring(0, 4));
            int iMonth = int.Parse(sCurrentDate.Substring(5, 2));
            iYears = iYears - iOptions;
            iMonth = iMonth + iVariance;

            string strDay = "";
            if (iMonth > 12)
            {
                iYears++;
                iMonth = iMonth - 12;
            }

            switch (iMonth)
            {
                case 1:
                    strDay = "-31"; break;
                case 2:
                    // The leap test uses the shifted year, so a February in 2016 ends on the 29th.
                    if (DateTime.IsLeapYear(iYears))
                        strDay = "-29";
                    else
                        strDay = "-28"; break;
                case 3:
                    strDay = "-31"; break;
                case 4:
                    strDay = "-30"; break;
                case 5:
                    strDay = "-31"; break;
                case 6:
                    strDay = "-30"; break;
                case 7:
                    strDay = "-31"; break;
                case 8:
                    strDay = "-31"; break;
                case 9:
                    strDay = "-30"; break;
                case 10:
                    strDay = "-31"; break;
                case 11:
                    strDay = "-30"; break;
                case 12:
                    strDay = "-31"; break;
            }
            return iYears.ToString() + "-" + iMonth.ToString() + strDay;
        }


    }
}
