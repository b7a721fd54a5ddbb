using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace Lorrerex.PayrollCore.BusinessLogic
{
    /// <summary>
    /// Business-side wrapper over the pay group master record that writes the yearly pay-period
    /// rows into the transaction table held in paygroup.
    /// </summary>
    public class PAYGROUPMASTER : _PAYGROUPMASTER
    {
        public _PGRP_TRX paygroup;

        public PAYGROUPMASTER()
            : base()
        {
        }

        public PAYGROUPMASTER(IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS)
            : base()
        {
            this.connection = CONNECTIONS;
            this.transaction = TRANSACTIONS;
        }

        /// <summary>
        /// PASSWD is accepted but not used; this overload behaves exactly like the two-argument
        /// one.
        /// </summary>
        public PAYGROUPMASTER(IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS, string PASSWD)
            : base()
        {
            this.connection = CONNECTIONS;
            this.transaction = TRANSACTIONS;
        }

        /// <summary>
        /// Builds up to twelve monthly periods from beginDate to lastDate, replacing any rows
        /// already stored for this pay group and year. Returns true once at least one month has
        /// been written and the loop has moved on.
        /// </summary>
        public bool GeneratePaygroupTRX(string payGroup, int year, DateTime beginDate, DateTime lastDate, bool IsPh = false, bool IsWeeklyGenerate = false)
        {
            System.Data.DataTable dtPh = new System.Data.DataTable();
            Dictionary<DateTime, double> workingDayType = new Dictionary<DateTime, double>();
            double totalWkDayT1 = 0, totalWkDayT2 = 0;
            int totalDay = 0;
            int mth = 1;

            int year1 = year;
            int noOfWeek = 0;

            // to get total day for current year
            PAYGROUPMASTER paygrpMaster = new PAYGROUPMASTER(this.connection, this.transaction);
            this.paygroup = new _PGRP_TRX(this.connection, this.transaction);
            bool plg = false;

            // TotalDay from the master decides how many pattern days (7 to 10) each detail row
            // contributes in WORKINGTABLE.Calculate; it stays 0 when no master row exists.
            if (paygrpMaster.LoadByKey(payGroup, year))
                totalDay = paygrpMaster.TotalDay;

            if (IsPh)
            {
                _PUBLIC PublicHoliday = new _PUBLIC();
                PublicHoliday.connection = this.connection;
                PublicHoliday.transaction = this.transaction;
                // Holidays are loaded once for the whole year under the "ALL" key; if none load,
                // dtPh stays an empty table and nothing is skipped.
                if (PublicHoliday.LoadByKey(year1, "ALL"))
                {
                    dtPh = PublicHoliday.GetDataSet.Tables[0];
                }
            }
            // Get Start Date & End Date
            DateTime calendarStartDate = beginDate;
            DateTime calendarEndDate = lastDate;

            DateTime startDate = calendarStartDate;
            DateTime startWeek = startDate;

            if (this.paygroup.RowCount > 0) this.paygroup.ClearDataSet();
            // Existing rows for this group and year are deleted before regeneration, so running it
            // twice does not duplicate periods.
            if (this.paygroup.LoadByKey(payGroup.Trim(), year))
            {
                this.paygroup.YEAR = this.paygroup.YEAR;
                this.paygroup.PAY_GROUP = this.paygroup.PAY_GROUP;
                this.paygroup.DeletePayGroupTRX();
            }

            if (this.paygroup.RowCount > 0) this.paygroup.ClearDataSet();
            // The first half runs through day 15 (start plus 14 days); the second half runs from
            // day 16 to the day before the next start. For a start of 1 March the halves are 1-15
            // and 16-31 March.
            DateTime midDate = startDate.AddDays(14);
            DateTime endDate = startDate.AddMonths(1).AddDays(-1);

            WORKINGTABLE payrollGP = new WORKINGTABLE(this.connection, this.transaction);
            // The returned map has one entry per date from calendarStartDate to calendarEndDate.
            // Any date looked up outside that range throws KeyNotFoundException.
            workingDayType = payrollGP.Calculate(payGroup.Trim(), year, calendarStartDate, calendarEndDate, totalDay);

            while (startDate <= calendarEndDate)
            {
                DateTime tmpDate = startDate;
                while (tmpDate <= midDate)
                {
                    if(IsPh)
                    {
                        // A public holiday adds nothing to the half-month total; the date is
                        // simply stepped over.
                        var rowPh = dtPh.AsEnumerable().Where(myRow => myRow.Field<System.DateTime>("DATE") == tmpDate);
                        if (rowPh != null && rowPh.Count() > 0)
                        {
                            tmpDate = tmpDate.AddDays(1);
                            continue;
                        }
                    }
                    totalWkDayT1 += (workingDayType[tmpDate]);
                    tmpDate = tmpDate.AddDays(1);
                }

                tmpDate = midDate.AddDays(1);
                while (tmpDate <= endDate)
                {
                    if(IsPh)
                    {
                        var rowPh = dtPh.AsEnumerable().Where(myRow => myRow.Field<System.DateTime>("DATE") == tmpDate);
                        if (rowPh != null && rowPh.Count() > 0)
                        {
                            tmpDate = tmpDate.AddDays(1);
                            continue;
                        }
                    }
                    totalWkDayT2 += (workingDayType[tmpDate]);
                    tmpDate = tmpDate.AddDays(1);
                }
                
                this.paygroup.AddNew();
                this.paygroup.PAY_GROUP = payGroup;
                this.paygroup.YEAR = year;
                // PERIOD is the year followed by a two-digit month counter, e.g. 2024 and month 3
                // give "202403". It counts from 1 whatever month beginDate falls in.
                this.paygroup.PERIOD = (year1.ToString() + mth.ToString().PadLeft(2, '0'));
                // In weekly mode the first row covers one week from startWeek, and MID_DATE is set
                // to 1900-01-01 because weeks have no midpoint.
                if (IsWeeklyGenerate)
                {
                    this.paygroup.START_DATE = startWeek;
                    this.paygroup.END_DATE = startWeek.AddDays(6);
                    this.paygroup.MID_DATE = Convert.ToDateTime("1900-01-01");
                }
                else
                {
                    this.paygroup.START_DATE =  startDate ;
                    this.paygroup.MID_DATE =  midDate ;
                    this.paygroup.END_DATE =  endDate;
                }
                this.paygroup.WORK_DAY1 = totalWkDayT1;
                this.paygroup.WORK_DAY2 = totalWkDayT2;
                this.paygroup.TOTAL = totalWkDayT1 + totalWkDayT2;
                this.paygroup.WEEKNUMBER = 1;
                
                noOfWeek++;
                this.paygroup.Save();

                // Only a group named WEEKLY, in any case, gets week rows 2 to 5 under the same
                // period; these carry TOTAL 0.
                if (payGroup.Trim().ToUpper() == "WEEKLY")
                {
                    DateTime calcDate = startWeek.AddDays(6);
                    for (int ws = 2; ws <= 5; ws++)
                    {
                        this.paygroup.AddNew();
                        this.paygroup.PAY_GROUP = payGroup;
                        this.paygroup.YEAR = year;
                        this.paygroup.PERIOD = (year1.ToString() + mth.ToString().PadLeft(2, '0'));
                        this.paygroup.TOTAL = 0;
                        this.paygroup.WEEKNUMBER = ws;
                        if(IsWeeklyGenerate)
                        {
                            // A week that would start in a later month than the period's month is
                            // not saved. startWeek moves to that date so the next month's first
                            // row begins there.
                            if (calcDate.AddDays(1).Month > Convert.ToInt32(this.paygroup.PERIOD.Substring(4, 2)))
                            {
                                startWeek = calcDate.AddDays(1);
                                this.paygroup.ClearDataSet();
                                continue;
                            }
                            this.paygroup.START_DATE = calcDate.AddDays(1);
                            this.paygroup.END_DATE =  this.paygroup.START_DATE.AddDays(6);
                            calcDate = this.paygroup.END_DATE;
                            startWeek = calcDate.AddDays(1);
                            noOfWeek++;
                            // Once the week count passes 52 the method returns straight away. It
                            // skips CloseDB and the month loop, and returns true even for the
                            // first month.
                            if(noOfWeek>52)
                            return true;
                        }
                        this.paygroup.Save();
                    }
                }


                startDate = startDate.AddMonths(1);
                midDate = startDate.AddDays(14);
                // Both dates are clamped to calendarEndDate so the last month never reads past the
                // working-day map.
                if (midDate > calendarEndDate)
                    midDate = calendarEndDate;

                endDate = startDate.AddMonths(1);
                endDate = endDate.AddDays(-1);
                if (endDate > calendarEndDate)
                    endDate = calendarEndDate;

                mth++;
                // Never more than twelve rows are built. The break comes before plg is set, so plg
                // only becomes true through an earlier pass.
                if (mth > 12)
                {
                    break;
                }
                totalWkDayT1 = 0;
                totalWkDayT2 = 0;
                plg = true;
            }
            this.paygroup.CloseDB();
            paygroup = null;
            GC.Collect();
            return plg;
        }

        /// <summary>
        /// Rebuilds a single period with caller-supplied start, mid and end dates, replacing only
        /// the rows stored under Period.
        /// </summary>
        public bool GeneratePaygroupTRX(string payGroup, string Period, int year, DateTime beginDate, DateTime midDate, DateTime lastDate, bool IsPh = false, bool IsWeeklyGen=false)
        {
            System.Data.DataTable dtPh = new System.Data.DataTable();
            Dictionary<DateTime, double> workingDayType = new Dictionary<DateTime, double>();
            double totalWkDayT1 = 0, totalWkDayT2 = 0;
            int totalDay = 0;
            int wkNum = 1;
            int year1 = year;

            // to get total day for current year
            PAYGROUPMASTER paygrpMaster = new PAYGROUPMASTER(this.connection, this.transaction);
            this.paygroup = new _PGRP_TRX(this.connection, this.transaction);
            bool plg = false;

            if (paygrpMaster.LoadByKey(payGroup, year))
                totalDay = paygrpMaster.TotalDay;

            if (IsPh)
            {
                _PUBLIC PublicHoliday = new _PUBLIC();
                PublicHoliday.connection = this.connection;
                PublicHoliday.transaction = this.transaction;
                if (PublicHoliday.LoadByKey(year1, "ALL"))
                {
                    dtPh = PublicHoliday.GetDataSet.Tables[0];
                }
            }
            // Get Start Date & End Date
            DateTime calendarStartDate = beginDate;
            DateTime calendarEndDate = lastDate;

            DateTime startDate = calendarStartDate;
            DateTime midDate1 = midDate;
            DateTime endDate = calendarEndDate;
            if (this.paygroup.RowCount > 0) this.paygroup.ClearDataSet();
            if (this.paygroup.LoadByKey(payGroup.Trim(), Period))
            {
                this.paygroup.YEAR = this.paygroup.YEAR;
                this.paygroup.PERIOD = Period;
                this.paygroup.PAY_GROUP = this.paygroup.PAY_GROUP;
                // Only rows for this Period are deleted; other periods of the year are kept.
                this.paygroup.DeletePayGroupTRX(Period);
            }

            if (this.paygroup.RowCount > 0) this.paygroup.ClearDataSet();

            WORKINGTABLE payrollGP = new WORKINGTABLE(this.connection, this.transaction);
            workingDayType = payrollGP.Calculate(payGroup.Trim(), year, calendarStartDate, calendarEndDate, totalDay);

            DateTime tmpDate = startDate;
            
            while (tmpDate <= midDate1)
            {
                if(IsPh)
                {
                    var rowPh = dtPh.AsEnumerable().Where(myRow => myRow.Field<System.DateTime>("DATE") == tmpDate);
                    if (rowPh != null && rowPh.Count() > 0)
                    {
                        tmpDate = tmpDate.AddDays(1);
                        continue;
                    }
                }
                totalWkDayT1 += (workingDayType[tmpDate]);
                tmpDate = tmpDate.AddDays(1);
                
            }
            tmpDate = midDate1.AddDays(1);
            while (tmpDate <= endDate)
            {
                if(IsPh)
                {
                    var rowPh = dtPh.AsEnumerable().Where(myRow => myRow.Field<System.DateTime>("DATE") == tmpDate);
                    if (rowPh != null && rowPh.Count() > 0)
                    {
                        tmpDate = tmpDate.AddDays(1);
                        continue;
                    }
                }
                totalWkDayT2 += (workingDayType[tmpDate]);
                tmpDate = tmpDate.AddDays(1);
                
            }
            this.paygroup.AddNew();
            this.paygroup.PAY_GROUP = payGroup;
            this.paygroup.YEAR = year1;
            this.paygroup.PERIOD = Period;
            if (IsWeeklyGen)
            {
                this.paygroup.START_DATE = startDate;
                this.paygroup.END_DATE = startDate.AddDays(6);
                this.paygroup.MID_DATE = Convert.ToDateTime("1900-01-01");
            }
            else
            {
                this.paygroup.START_DATE = startDate;
                this.paygroup.MID_DATE = midDate1;
                this.paygroup.END_DATE = endDate;
            }
            this.paygroup.WORK_DAY1 = totalWkDayT1;
            this.paygroup.WORK_DAY2 = totalWkDayT2;
            this.paygroup.TOTAL = totalWkDayT1 + totalWkDayT2;
            this.paygroup.WEEKNUMBER = 1;
            this.paygroup.Save();

            // Weekly rows follow on in seven-day steps from the first week's end, with no
            // month-boundary or 52-week check.
            DateTime calcDate = startDate.AddDays(6);
            if (payGroup.Trim().ToUpper() == "WEEKLY")
            {
                for (int ws = 2; ws <= 5; ws++)
                {
                    this.paygroup.AddNew();
                    this.paygroup.PAY_GROUP = payGroup;
                    this.paygroup.YEAR = year1;
                    // Week rows take the year from Period plus wkNum, which stays 1, e.g. "2024"
                    // plus "01" gives "202401", regardless of Period's own month.
                    this.paygroup.PERIOD = Period.Substring(0,4).ToString()+wkNum.ToString().PadLeft(2, '0');
                    this.paygroup.TOTAL = 0;
                    this.paygroup.WEEKNUMBER = ws;
                    if (IsWeeklyGen)
                    {
                        this.paygroup.START_DATE = calcDate.AddDays(1);
                        this.paygroup.END_DATE = this.paygroup.START_DATE.AddDays(6);
                        calcDate = this.paygroup.END_DATE;
                    }
                    this.paygroup.Save();
                }
            }
            
            totalWkDayT1 = 0;
            totalWkDayT2 = 0;
            plg = true;
            
            return plg;
        }
    }
}
