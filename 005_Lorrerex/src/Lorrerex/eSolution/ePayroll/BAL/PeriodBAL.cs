using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Payroll periods: a period is a month, kept as "yyyyMM" (Period.Value), twelve to a year.
    /// </summary>
    public class PeriodBAL : BaseBAL, IPeriodBAL
    {
        public PeriodBAL() { }

        public PeriodBAL(DbConnect dbconnect)
            : base(dbconnect) { }

        /// <summary>
        /// The twelve periods of the period's year in one table (column PERIOD). The year is Period.Year, or the first
        /// four characters of Period.Value when Year is empty.
        /// </summary>
        public DataSet LoadbyYear(Period period, AccessToken accesstoken)
        {
            return LoadbyYears(new List<Period> { period }, accesstoken);
        }

        public DataSet LoadbyYears(List<Period> periods, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            DataTable dt = new DataTable("PERIOD");
            dt.Columns.Add("PERIOD", typeof(string));
            try
            {
                HashSet<string> years = new HashSet<string>();
                foreach (Period period in periods)
                {
                    if (!years.Add(GetYear(period))) continue;
                    Period year = new Period() { Year = GetYear(period) };
                    foreach (Period item in PeriodInYearRange(year, year))
                        dt.Rows.Add(item.Value);
                }
                ds.Tables.Add(dt);
            }
            catch (Exception err)
            {
                throw err;
            }
            return ds;
        }

        /// <summary>
        /// The years of the pay-group calendar (PGRP_TRX), in order.
        /// </summary>
        public DataSet LoadYear(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            bool bIsValidOpen = false;
            try
            {
                if (zo == null)
                {
                    bIsValidOpen = true;
                    OpenDB(dbtoken);
                }
                zo.FillTable("SELECT DISTINCT [YEAR] FROM PGRP_TRX WHERE [YEAR] IS NOT NULL ORDER BY [YEAR]", zo.dbTrans, dt);
                if (!string.IsNullOrEmpty(zo.ErrMsg.Trim()))
                    throw new Exception(zo.ErrMsg.Trim());
                ds.Tables.Add(dt);
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                if (bIsValidOpen)
                {
                    CloseDB();
                    zo = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// The period before the given one: 202401 gives 202312.
        /// </summary>
        public Period GetLastMonth(Period period, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            DateTime month = DateTime.ParseExact(period.Value.Substring(0, 6), "yyyyMM", CultureInfo.InvariantCulture).AddMonths(-1);
            return NewPeriod(month.Year, month.Month);
        }

        public DataSet BindDDLPeriod(Period period, AccessToken accesstoken)
        {
            return LoadbyYear(period, accesstoken);
        }

        /// <summary>
        /// The period in its long form: 202401 gives "Jan 2024".
        /// </summary>
        public String getLongPeriod(Period period, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            return CultureInfo.InvariantCulture.DateTimeFormat.GetAbbreviatedMonthName(Convert.ToInt32(period.Value.Substring(4, 2)))
                + " " + period.Value.Substring(0, 4);
        }

        /// <summary>
        /// Every period from January of the start period's year to December of the end period's year, in order.
        /// A start year after the end year gives an empty list.
        /// </summary>
        public List<Period> PeriodInYearRange(Period startperiod, Period endperiod)
        {
            List<Period> periods = new List<Period>();
            for (int year = Convert.ToInt32(GetYear(startperiod)); year <= Convert.ToInt32(GetYear(endperiod)); year++)
                for (int month = 1; month <= 12; month++)
                    periods.Add(NewPeriod(year, month));
            return periods;
        }

        /// <summary>
        /// The name of a month given as "01".."12": "03" gives "March".
        /// </summary>
        public String GetMonth(String sMonth, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            return CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(Convert.ToInt32(sMonth));
        }

        /// <summary>
        /// The leave years of the default leave set (no company, no scheme).
        /// </summary>
        public DataSet LoadPeriodByLeaveSet(AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            LeaveSetDAL leavesetdal = new LeaveSetDAL();
            DataSet ds = new DataSet();
            bool bIsValidOpen = false;
            try
            {
                if (zo == null)
                {
                    bIsValidOpen = true;
                    OpenDB(dbtoken);
                }
                ds.Tables.Add(leavesetdal.LoadPeriodByLeaveSet(zo));
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                leavesetdal = null;
                if (bIsValidOpen)
                {
                    CloseDB();
                    zo = null;
                }
            }
            return ds;
        }

        public DataSet LoadPeriodByEmpType(String EmpType, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PeriodLorrevexDAL periodlorrevexdal = new PeriodLorrevexDAL();
            DataSet ds = new DataSet();
            bool bIsValidOpen = false;
            try
            {
                if (zo == null)
                {
                    bIsValidOpen = true;
                    OpenDB(dbtoken);
                }
                ds.Tables.Add(periodlorrevexdal.GetPeriodLorrevexByEmpType(EmpType, zo));
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                periodlorrevexdal = null;
                if (bIsValidOpen)
                {
                    CloseDB();
                    zo = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Keeps the given period and cycle as the one current period of the employment type (its former row goes).
        /// </summary>
        public void Insert(String Period, String Cycle, String EmpType, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PeriodLorrevexDAL periodlorrevexdal = new PeriodLorrevexDAL();
            bool bIsDbTrans = false;
            try
            {
                if (zo == null)
                {
                    bIsDbTrans = true;
                    OpenDB(dbtoken);
                    zo.TransBegin();
                }
                periodlorrevexdal.DeleteByEmpType(EmpType, zo);
                periodlorrevexdal.Insert(Period, Cycle, EmpType, zo);
                if (bIsDbTrans) zo.TransCommit();
            }
            catch (Exception err)
            {
                if (bIsDbTrans) zo.TransRollback();
                throw err;
            }
            finally
            {
                periodlorrevexdal = null;
                if (bIsDbTrans)
                {
                    CloseDB();
                    zo = null;
                }
            }
        }

        private static string GetYear(Period period)
        {
            return !string.IsNullOrEmpty(period.Year) ? period.Year.Trim() : period.Value.Substring(0, 4);
        }

        private static Period NewPeriod(int year, int month)
        {
            Period period = new Period();
            period.Year = year.ToString();
            period.Month = month.ToString().PadLeft(2, '0');
            period.Value = period.Year + period.Month;
            period.MonthName = CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(month);
            return period;
        }
    }
}
