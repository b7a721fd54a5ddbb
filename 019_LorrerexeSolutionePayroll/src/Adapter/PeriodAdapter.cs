/*
 * Builds SQL queries that list distinct payroll periods and loads each result into a caller-named
 * table through DbConnect.OpenTable. Most queries filter on the first four characters of PERIOD as
 * a year, and several take the base year from the LoginToken stored in the web session. Each query
 * method returns OpenTable's status, and on failure it copies the connection's error text into
 * ErrMsg. GetCurrentPeriod instead builds a year-plus-two-digit-month period string from the
 * system clock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.Class;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
	public class PeriodAdapter
	{

		/// <summary>
		/// Holds the last failure message only; a later successful call does not clear it.
		/// </summary>
		protected string sErrMsg;
		public string ErrMsg{
			get{
				return sErrMsg;
			}set{
				sErrMsg = value;
			}
		}

		/// <summary>
		/// Doubles single quotes for embedding in a quoted SQL literal; null becomes an empty
		/// string.
		/// </summary>
		private static string SqlQuote(string sValue){
			return sValue == null ? "" : sValue.Replace("'", "''");
		}

		 public bool OpenTablePeriodProfile(ref DbConnect DbConn, bool bWithTrans, string sTableName, int includePastYearCount = 0){
        // The list starts with the session year, and the loop appends one earlier year per count,
        // so a count of 2 with year Y gives IN('Y','Y-1','Y-2'); a count of 0 or less leaves only
        // Y.
        var yearRange = new List<string> { ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year };
        
        while (includePastYearCount > 0)
        {
            yearRange.Add((Convert.ToInt32(yearRange.LastOrDefault()) - 1).ToString());
            includePastYearCount -= 1;
        }
        
        string sSQL = "select distinct(PERIOD) PERIOD " +
                      "from PGRP_TRX " +
                      "where left(PERIOD,4) IN('" + string.Join("','", yearRange) + "') order by PERIOD";
			bool bStatus = DbConn.OpenTable(sSQL, bWithTrans, sTableName);
			if(!bStatus)
				this.ErrMsg = DbConn.ErrMsg;

			return bStatus;
		}
		
		/// <summary>
		/// Reads YTDEMPL rather than PGRP_TRX, with no year filter, newest period first, through
		/// the OpenTable overload that takes no transaction flag.
		/// </summary>
		public bool OpenTableAllPeriodProfile(ref DbConnect DbConn, string sTableName){
			string sSQL = "SELECT DISTINCT [PERIOD] PERIOD "+
				"FROM YTDEMPL "+
				"ORDER BY [PERIOD] DESC";

			bool bStatus = DbConn.OpenTable(sSQL, sTableName);
			if(!bStatus)
				this.ErrMsg = DbConn.ErrMsg;

			return bStatus;
		}

	

        public bool OpenTablePeriodProfile(ref DbConnect DbConn, bool bWithTrans, string sTableName, int yearRange, bool backwards = true) {
            // Reducing the count makes the range include the session year itself: yearRange 3 with
            // year Y covers Y-2 to Y backwards, or Y to Y+2 forwards, while 0 and 1 both cover Y
            // alone.
            if (yearRange != 0) {
                yearRange -= 1;
            }
            string sSQL = "";
            sSQL = "select distinct(PERIOD) PERIOD " +
                "from PGRP_TRX ";
            if (backwards) {
                sSQL = sSQL + "where left(PERIOD,4)>='" + (Convert.ToInt16(((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year) - yearRange).ToString() + "' and left(PERIOD,4)<='" + ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year + "' " +
                    "order by PERIOD";
            } else {
                sSQL = sSQL + "where left(PERIOD,4)>='" + ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year + "' and left(PERIOD,4)<='" + (Convert.ToInt16(((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year) + yearRange).ToString() + "' " +
                    "order by PERIOD";
            }
            bool bStatus = DbConn.OpenTable(sSQL, bWithTrans, sTableName);
            if (!bStatus)
                this.ErrMsg = DbConn.ErrMsg;

            return bStatus;
        }

        /// <summary>
        /// Only sYear goes through SqlQuote, and sPeriod does not appear in the query.
        /// </summary>
        public bool OpenTablePastPeriodProfile(ref DbConnect DbConn, bool bWithTrans, string sYear, string sPeriod, string sTableName) {
            string sSQL = "select distinct(PERIOD) PERIOD " +
                "from PGRP_TRX " +
                "where left(PERIOD,4)='" + SqlQuote(sYear) + "' OR left(PERIOD,4)='" + ((LoginToken)System.Web.HttpContext.Current.Session["LoginToken"]).Year + "' " +
                "order by PERIOD";

            bool bStatus = DbConn.OpenTable(sSQL, bWithTrans, sTableName);
            if (!bStatus)
                this.ErrMsg = DbConn.ErrMsg;

            return bStatus;
        }

		public bool OpenTalbePeriodbyYear(ref DbConnect DbConn, bool bWithTrans, CycleProfileItem itemCycle, string sTableName){
			// Filters on the YEAR column instead of the PERIOD prefix and sorts newest first.
			string sSQL = "select distinct(PERIOD)PERIOD from PGRP_TRX where [YEAR]='"+ SqlQuote(Convert.ToString(itemCycle.Years)) + "' order by PERIOD desc" ;
			bool bStatus = DbConn.OpenTable(sSQL, bWithTrans, sTableName);
			if (!bStatus)	this.ErrMsg = DbConn.ErrMsg;
			return bStatus;
		}

		public string GetCurrentPeriod()
		{
		   string sCurrentYear = DateTime.Now.Year.ToString();
		   string sCurrentMonth = DateTime.Now.Month.ToString();
		   // Pads single-digit months, so month 7 gives "07" and the result is always year
		   // followed by two month digits.
		   if (Int32.Parse(sCurrentMonth) < 10)
				sCurrentMonth = "0" + sCurrentMonth.ToString();
		   String sCurrentPeriod = sCurrentYear + sCurrentMonth;
		   return sCurrentPeriod;
		}
    }
}
