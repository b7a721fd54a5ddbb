/*
 * Reads pay-group calendar settings and public holidays, and rolls one year's pay-group setup
 * forward into the next year. Most methods bind their filters into a dictionary, swap "@" in the
 * SQL for dbconn.ParamSyntax, fill a DataTable inside dbconn.dbTrans and return it.
 * InitializePayGroupMaster is the only method here that writes: it replaces one year's
 * PayGroupMaster rows with copies of the year before and reports how many rows that year now
 * holds. LoadCodeNotInList builds its WHERE clause at run time from a list of pay groups to
 * exclude.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;


using Lorrerex.DbUtil;
using BO = Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class PayGroupMasterDAL
    {
        /// <summary>
        /// Holds the parameters for the current call; each method fills it before its query and
        /// resets it to null in its finally block.
        /// </summary>
        private Dictionary<string, object> param;

        public const string tablename = "PayGroupMaster";

        #region Constructor
        public PayGroupMasterDAL()
        {
        }

        #endregion








        public DataTable LoadCodeNotInList(List<BO.PayGroup> paygroups, DbConnect dbconn)
        {
            string query = "select DISTINCT PayGroup  from PayGroupMaster {Condition}";
            DataTable dt = new DataTable();
            string condition = "where ";
            param = new Dictionary<string, object>();

            try
            {
                for (int i = 0; i < paygroups.Count; i++)
                {
                    condition = condition + "PayGroup!=@PayGroup" + i;

                    // " AND " goes between terms but not after the last one, so the condition
                    // never ends with a dangling operator.
                    if (paygroups.Count != (i + 1))
                    {
                        condition += " AND ";
                    }

                    param.Add(dbconn.ParamSyntax + "PayGroup" + i, paygroups[i].Code);
                }

                // An empty list leaves the condition at "where ", which is dropped, so the query
                // returns every distinct pay group.
                if (condition != "where ")
                {
                    query = query.Replace("{Condition}", condition);
                }
                else
                {
                    query = query.Replace("{Condition}", "");
                }

                // This replacement runs after the condition is spliced in, so the generated
                // @PayGroupN placeholders get the provider prefix too.
                query = query.Replace("@", dbconn.ParamSyntax);
                dbconn.FillTable(query, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dt;
        }

        #region PayGroupMaster Function
        /// <summary>
        /// Looks up one pay group's settings for the year taken from paygroup.Period.Year.
        /// </summary>
        public DataTable LoadPayGroupMasterByPayGroupAndYear(BO.PayGroup paygroup, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            param = new Dictionary<string, object>
                                           {
                                            { dbconn.ParamSyntax + "PAYGROUP", paygroup.Code },
                                            { dbconn.ParamSyntax + "YEAR", paygroup.Period.Year }
                                           };
            string sql = "SELECT * FROM PayGroupMaster WHERE PAYGROUP=@PAYGROUP AND [YEAR]=@YEAR";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dt;
        }

        /// <summary>
        /// Returns all PayGroupMaster columns for the year in period.IniYear, whereas
        /// LoadPayGroupByYear filters on period.Year.
        /// </summary>
        public DataTable GetPayGroupByYear(BO.Period period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "SELECT * FROM PAYGROUPMASTER WHERE YEAR=@YEAR";
            param = new Dictionary<string, object>
                                           {
                                            { dbconn.ParamSyntax + "Year", period.IniYear }                                    
                                           };
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dt;
        }
        /// <summary>
        /// Returns just PAYGROUP and PAYGROUPDESC for period.Year, the code and description of each
        /// pay group in that year.
        /// </summary>
        public DataTable LoadPayGroupByYear(BO.Period period, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql = "SELECT PAYGROUP,PAYGROUPDESC FROM PAYGROUPMASTER WHERE YEAR=@YEAR";
            param = new Dictionary<string, object>
                                           {
                                            { dbconn.ParamSyntax + "YEAR", period.Year }                                    
                                           };
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dt;
        }

        /// <summary>
        /// Rebuilds the PayGroupMaster rows for period.IniYear from the year before. With IniYear
        /// 8, rows of year 8 are deleted, rows of year 7 are inserted as year 8 with StartDate and
        /// EndDate moved forward one year and every other setting copied, and the count of year 8
        /// rows is returned.
        /// </summary>
        public int InitializePayGroupMaster(BO.Period period, DbConnect dbconn)
        {
            int result = 0;
            param = new Dictionary<string, object>
                                           {
                                            { dbconn.ParamSyntax + "Year", period.IniYear }                                    
                                           };
            // The delete runs first, so calling this twice for the same year leaves one copy, not
            // two; if the prior year has no rows the target year ends empty and the count is 0.
            // SET NOCOUNT ON keeps the delete and insert from sending row-count messages, and the
            // returned value comes from the final COUNT(*).
            string sql = @"
 BEGIN 
 SET NOCOUNT ON;
 BEGIN 
 DELETE FROM PayGroupMaster WHERE [YEAR]=@Year;
 INSERT INTO PayGroupMaster ([PayGroup],[Year],StartDate,EndDate,NPLFormula,DailyRateFormula,OTFormula,DayWorkPerWeek,
 HourWorkPerYear,AlternateWeekSame,AdvancedSetting,WeekSetting,CustomDays,WorkingHours,TotalWeek,TotalDay)
 SELECT  PayGroup,
 [Year] + 1 AS [Year], 
 DATEADD(year,1,StartDate) AS StartDate,
 DATEADD(year,1,EndDate) AS EndDate,
 NPLFormula,
 DailyRateFormula,
 OTFormula,
 DayWorkPerWeek,
 HourWorkPerYear,
 AlternateWeekSame,
 AdvancedSetting,
 WeekSetting,
 CustomDays,
 WorkingHours,
 TotalWeek,
 TotalDay 
 FROM  PayGroupMaster
 WHERE [Year] = @Year - 1 
 END;
 SELECT COUNT(*) AS[ROWCOUNT] FROM PayGroupMaster WHERE [YEAR]=@Year
 END;";
            // The single "@" swap covers every @Year use, including "@Year - 1" in the copy's
            // filter.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                // result is passed by ref and receives the scalar count.
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref result, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return result;
        }
        /// <summary>
        /// Runs the same query as LoadPayGroupMasterByPayGroupAndYear but takes the code and year
        /// as plain strings instead of a PayGroup object.
        /// </summary>
        public DataTable GetPayGroupMasterDB(string PayGroupCode, string Year, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            param = new Dictionary<string, object>
                                           {
                                            { dbconn.ParamSyntax + "PAYGROUP", PayGroupCode },
                                            { dbconn.ParamSyntax + "YEAR", Year }
                                           };
            string sql = "SELECT * FROM PayGroupMaster WHERE PAYGROUP=@PAYGROUP AND [YEAR]=@YEAR";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dt;
        }
        #endregion
















        /// <summary>
        /// Reads only the ADVANCEDSETTING column for one pay group and year.
        /// </summary>
        public DataTable GetPublicHolidayApplyToCalender(string PayGroup, string Year, DbConnect dbconn)
        {
            DataTable dt = new DataTable();

            param = new Dictionary<string, object>
                                           {
                                            { dbconn.ParamSyntax + "PAYGROUP", PayGroup },
                                            { dbconn.ParamSyntax + "YEAR", Year }
                                           };
            string sql = "SELECT ADVANCEDSETTING FROM PayGroupMaster WHERE PAYGROUP=@PAYGROUP AND [YEAR]=@YEAR";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }

            return dt;
        }
        /// <summary>
        /// Loads public holidays from [PUBLIC] for a financial period and state; the Year argument
        /// is bound to FINPERIOD.
        /// </summary>
        public DataTable GetPublicHoliday(string State, string Year, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            param = new Dictionary<string, object>
                                           {
                                            { dbconn.ParamSyntax + "FINPERIOD", Year },
                                            { dbconn.ParamSyntax + "STATE", State }
                                           };
            // ISNULL turns a NULL STATE into '', so passing an empty State returns the holidays
            // with no state set, and rows holding NULL or '' are treated alike.
            string sql = "SELECT * FROM [PUBLIC] WHERE FINPERIOD=@FINPERIOD AND ISNULL([STATE],'')=@STATE";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }


            return dt;
        }
        /// <summary>
        /// Returns each pay group's start, mid and end dates recorded in PGRP_TRX for one period;
        /// unlike the year and holiday lookups above, it turns a non-blank ErrMsg into an
        /// exception.
        /// </summary>
        public DataTable GetPayGroupSettingByPeriod(string Period, DbConnect dbconn)
        {
            string sql = "SELECT PAY_GROUP, MID_DATE, END_DATE,[START_DATE] FROM PGRP_TRX WHERE PERIOD=@PERIOD ";
            DataTable dt = new DataTable();
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> { { dbconn.ParamSyntax + "PERIOD", Period } };
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }


            return dt;
        }

    }
}
