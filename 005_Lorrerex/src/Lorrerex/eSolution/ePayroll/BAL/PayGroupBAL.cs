/*
 * Maps pay group rows from the data-access classes into PayGroup objects, builds one transaction
 * row per month for each pay group of a year, copies weekly day settings into employee pay group
 * details, and totals an employee's worked days from calendar codes. Every public method follows
 * the same connection rule around the inherited zo field: when zo is null on entry the method
 * opens its own DbConnect and closes it and resets zo to null in finally; when zo is already set
 * it reuses it and leaves it open. Writing methods begin and commit a transaction only on a
 * connection they opened themselves, so on a shared connection the caller owns the commit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using EpayrollServiceLibrary;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.Misc;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Business layer for pay groups; the only state shared between calls is the inherited zo
    /// field, so one instance must not run two of these methods at the same time.
    /// </summary>
    public class PayGroupBAL : BaseBAL, IPayGroupBAL
    {
        #region constructor

        public PayGroupBAL()
        {

        }



        /// <summary>
        /// Passes the given connection to BaseBAL; the methods below reuse zo and leave it open
        /// whenever it is non-null on entry.
        /// </summary>
        public PayGroupBAL(DbConnect dbconnect)
            : base(dbconnect)
        {

        }

        #endregion

        #region Get 


        /// <summary>
        /// Returns whatever PayGroupTrxDAL returns for the pay group and period; paygroup is passed
        /// by ref so that call can fill or replace the caller's object.
        /// </summary>
        public bool GetPayGroupDatebyPaygroupandPeriod(ref PayGroup paygroup, AccessToken accesstoken)
        {
            // Built before the try even though it is only used when this method has to open its
            // own connection.
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayGroupTrxDAL paygrouptrxDAL = new PayGroupTrxDAL();

            // Marks a connection opened here, so that only such a connection is closed in finally
            // and a caller's shared one stays open.
            bool create = false;
            try
            {
                if (zo == null)
                {
                    create = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                return paygrouptrxDAL.GetPayGroupDatebyPaygroupandPeriod(ref paygroup, zo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (create)
                {
                    if (zo != null)
                        zo.CloseConnection();
                    zo = null;
                }
            }

        }

        /// <summary>
        /// Fills paygroup from the first master row for its pay group and year; when no row comes
        /// back the object is left as it was.
        /// </summary>
        public void LoadPayGroupMasterByPayGroupAndYear(ref PayGroup paygroup, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            PayGroupMasterDAL paygroupmasterDAL = new PayGroupMasterDAL();
            PayGroupTrxDAL paygrouptrxDAL = new PayGroupTrxDAL();

            DataTable dtpaygroup;

            bool create = false;
            bool transinit = false;
            try
            {
                if (zo == null)
                {
                    // Here the flag only marks a connection opened locally; no transaction is
                    // begun because this method only reads.
                    transinit = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                dtpaygroup = paygroupmasterDAL.LoadPayGroupMasterByPayGroupAndYear(paygroup, zo);
                if (dtpaygroup != null && dtpaygroup.Rows.Count > 0)
                {
                    // Only the first row is used; any further rows are ignored.
                    DataRow dr = dtpaygroup.Rows[0];
                    paygroup.Code = dr["PAYGROUP"].ToString();
                    paygroup.DailyRateFormula = dr["DAILYRATEFORMULA"].ToString();
                    paygroup.NplFormula = dr["NPLFORMULA"].ToString();
                    // A null column also gives an empty string through ToString, so both null and
                    // blank values become 0; TOTALDAY, STARTDATE and ENDDATE below have no such
                    // guard and throw on null.
                    paygroup.HourWorkPerYear = (dr["HOURWORKPERYEAR"].ToString() != string.Empty ? Convert.ToDouble(dr["HOURWORKPERYEAR"]) : 0);
                    paygroup.DayWorkPerWeek = (dr["DAYWORKPERWEEK"].ToString() != string.Empty ? Convert.ToDouble(dr["DAYWORKPERWEEK"]) : 0);
                    paygroup.TotalDay = Convert.ToInt16(dr["TOTALDAY"]);
                    paygroup.StartDate = Convert.ToDateTime(dr["STARTDATE"]);
                    paygroup.EndDate = Convert.ToDateTime(dr["ENDDATE"]);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                paygroupmasterDAL = null;

                if (transinit)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }


        /// <summary>
        /// Writes one employee pay group detail per week row of the pay group's year, either all as
        /// updates or all as inserts, inside one transaction when the connection is opened here.
        /// </summary>
        public void GenerateEmployeePayGroupDetails(PayGroup paygroup, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            EmployeePaygroupDetailDAL empPaygroupdetailDAL = new EmployeePaygroupDetailDAL();
            PayGroupDetailDAL paygroupdetailDAL = new PayGroupDetailDAL();
            DataTable dtpaygroupdetail = new DataTable();

            bool create = false;
            bool transinit = false;
            try
            {
                if (zo == null)
                {
                    transinit = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }

                // The update-or-insert choice is made once, from whether any employee detail rows
                // already exist, and then applies to every week below; if at least one row exists,
                // each week goes through the update path.
                create = empPaygroupdetailDAL.LoadEmployeePayGroupDetails(paygroup, zo).Rows.Count > 0 ? true : false;

                dtpaygroupdetail = paygroupdetailDAL.LoadPayGroupDetailsByPayGroupAndYear(paygroup, zo);
                for (int i = 0; i < dtpaygroupdetail.Rows.Count; i++)
                {
                    // The same paygroup object is overwritten on each pass, so each DAL call
                    // receives that week's WEEKNUMBER and DAY1 to DAY10 values together with the
                    // caller's other fields.
                    DataRow dr = dtpaygroupdetail.Rows[i];
                    paygroup.Weeknumber = Convert.ToDecimal(dr["WEEKNUMBER"]);
                    // Day values are copied as plain strings without trimming; a null column
                    // becomes an empty string.
                    paygroup.Day1 = dr["DAY1"].ToString();
                    paygroup.Day2 = dr["DAY2"].ToString();
                    paygroup.Day3 = dr["DAY3"].ToString();
                    paygroup.Day4 = dr["DAY4"].ToString();
                    paygroup.Day5 = dr["DAY5"].ToString();
                    paygroup.Day6 = dr["DAY6"].ToString();
                    paygroup.Day7 = dr["DAY7"].ToString();
                    paygroup.Day8 = dr["DAY8"].ToString();
                    paygroup.Day9 = dr["DAY9"].ToString();
                    paygroup.Day10 = dr["DAY10"].ToString();
                    if (create)
                    {
                        empPaygroupdetailDAL.UpdateEmployeePayGroupDetails(paygroup, zo);
                    }
                    else
                    {
                        empPaygroupdetailDAL.InsertEmployeePayGroupDetails(paygroup, zo);
                    }
                }

                // Commits only a transaction begun here; on a caller's connection the writes stay
                // pending until the caller commits.
                if (transinit)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // Rolls back only a transaction this method began, then rethrows so the caller
                // still sees the failure.
                if (transinit)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {

                empPaygroupdetailDAL = null;

                if (transinit)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        #endregion

        /// <summary>
        /// For the given period, runs the master and detail initializers and then rebuilds the
        /// monthly transaction rows of every pay group in that year, all in one transaction when
        /// the connection is opened here.
        /// </summary>
        public void InitializePayGroup(Period period, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);

            PayGroupMasterDAL paygroupmasterDAL = new PayGroupMasterDAL();
            PayGroupDetailDAL paygroupdetailDAL = new PayGroupDetailDAL();
            PayGroupTrxDAL paygrouptrxDAL = new PayGroupTrxDAL();

            DateTime _startDate1;
            DateTime _endDate1;
            DateTime _startDate;
            DateTime _endDate;
            string _paygroup = "";

            // _workday1 and _workday2 are calendar-day counters for the first and second part of
            // each month; they are incremented, so they must be reset before each month and each
            // pay group.
            int _year = 0;
            int _workday1 = 0;
            int _workday2 = 0;
            int _month = 1;

            DataTable dtpaygroup = new DataTable();

            bool transinit = false;
            try
            {
                if (zo == null)
                {
                    transinit = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }

                // Both initializers run before GetPayGroupByYear on the same connection, so the
                // read below sees whatever they wrote.
                paygroupmasterDAL.InitializePayGroupMaster(period, zo);

                paygroupdetailDAL.InitializePayGroupDetails(period, zo);

                dtpaygroup = paygroupmasterDAL.GetPayGroupByYear(period, zo);
                for (int j = 0; j < dtpaygroup.Rows.Count; j++)
                {
                    // This first object is used only to delete the existing transaction rows of
                    // this pay group and year; the monthly rows use fresh objects.
                    PayGroup payGroup = new PayGroup();
                    _year = Convert.ToInt32(dtpaygroup.Rows[j]["YEAR"]);
                    _paygroup = dtpaygroup.Rows[j]["PAYGROUP"].ToString().Trim();
                    _startDate = Convert.ToDateTime(dtpaygroup.Rows[j]["STARTDATE"]);
                    _endDate = Convert.ToDateTime(dtpaygroup.Rows[j]["ENDDATE"]);
                    // Counters and the month number restart for each pay group.
                    _workday1 = 0;
                    _workday2 = 0;
                    _month = 1;

                    payGroup.Code = _paygroup;
                    payGroup.Period.IniYear = _year;
                    // Existing rows for the pay group and year are deleted first so that rerunning
                    // this method replaces them instead of adding duplicates.
                    paygrouptrxDAL.DeletePGRP_TRXByYearAndPayGroup(payGroup, zo);

                    // The first part of a month runs from the start date through 14 days later,
                    // which is 15 days counted inclusively; the second part ends the day before
                    // the same day of the next month.
                    _endDate1 = _startDate.AddDays(14);
                    // The first month is not clamped to the pay group's end date; only later
                    // months are clamped below.
                    _startDate1 = _startDate.AddMonths(1).AddDays(-1);

                    // Each pass produces one monthly row; the loop stops once the start date
                    // passes the pay group's end date or after 12 months.
                    while (_startDate <= _endDate)
                    {

                        // Counts every calendar day in the first part, both ends included;
                        // weekends are not skipped.
                        for (DateTime i = _startDate; i <= _endDate1; i = i.AddDays(1))
                        {
                            _workday1++;
                        }
                        // Counts the second part from the day after the midpoint through the month
                        // end; for a 31-day month starting on its 1st this gives 15 and 16 days, a
                        // TotalDay of 31, and for a 28-day month 15 and 13.
                        for (DateTime i = _endDate1.AddDays(1); i <= _startDate1; i = i.AddDays(1))
                        {
                            _workday2++;
                        }


                        payGroup = new PayGroup();
                        payGroup.Code = _paygroup;
                        payGroup.Period.IniYear = _year;
                        // The period key is the year followed by the two-digit month, so year Y
                        // and month 3 give Y followed by "03".
                        payGroup.Period.sPeriod = _year.ToString() + _month.ToString().PadLeft(2, '0');
                        payGroup.StartDate = _startDate;
                        // MidDate holds the last day of the first part and EndDate the last day of
                        // the month, matching the two counters.
                        payGroup.MidDate = _endDate1;
                        payGroup.EndDate = _startDate1;

                        payGroup.WorkDay1 = _workday1;
                        payGroup.WorkDay2 = _workday2;
                        payGroup.TotalDay = _workday1 + _workday2;

                        payGroup.Weeknumber = 0;

                        paygrouptrxDAL.Insert(payGroup, zo);

                        // AddMonths keeps the day of month but moves it back to the month's last
                        // day when that day does not exist, so a start day after the 28th can
                        // shift later start dates.
                        _startDate = _startDate.AddMonths(1);
                        _endDate1 = _startDate.AddDays(14);
                        // Clamping both ends to the pay group's end date keeps the last month
                        // inside the range; when both ends become the end date, the second-part
                        // loop does not run and WorkDay2 is 0.
                        if (_endDate1 > _endDate) _endDate1 = _endDate;

                        _startDate1 = _startDate.AddMonths(1);
                        _startDate1 = _startDate1.AddDays(-1);
                        if (_startDate1 > _endDate) _startDate1 = _endDate;

                        _month += 1;
                        // _month is increased before this check, so the break comes right after
                        // the twelfth row has been inserted and at most 12 rows are written per
                        // pay group.
                        if (_month > 12)
                        {
                            _month = 1;
                            break;
                        }

                        // Reset here because the counters are incremented, not assigned; without
                        // it each month would include the previous month's days.
                        _workday1 = 0;
                        _workday2 = 0;
                    }
                }

                if (transinit)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // Rolls back only a transaction begun here and rethrows, so none of the deletes or
                // inserts of this run stay when the connection is local.
                if (transinit)
                    zo.TransRollback();
                throw ex;
            }
            finally
            {
                paygroupmasterDAL = null;
                paygroupdetailDAL = null;
                paygrouptrxDAL = null;

                if (transinit)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

        }

        /// <summary>
        /// Reads every transaction row the DAL returns for the pay group and year into a list; the
        /// list is never null and is empty when no rows come back.
        /// </summary>
        public List<PayGroup> LoadAllDataByPayGroupAndYear(PayGroup paygroup, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayGroupTrxDAL paygrouptrxDAL = new PayGroupTrxDAL();

            IDataReader reader = null;
            PayGroup payGroup = null;
            List<Lorrerex.eSolution.ePayroll.BO.PayGroup> _PayGroupTrxlist = new List<Lorrerex.eSolution.ePayroll.BO.PayGroup>();

            bool create = false;
            try
            {
                if (zo == null)
                {
                    create = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                //get list of paygroup by year
                reader = paygrouptrxDAL.LoadAllDataByPayGroupAndYear(paygroup, zo);
                // The reader is fully consumed inside the try, before finally closes a locally
                // opened connection.
                while (reader.Read())
                {
                    payGroup = new PayGroup();
                    // Columns that are DBNull are skipped, so the matching property keeps its
                    // default value.
                    if (reader["PERIOD"] != DBNull.Value)
                    {
                        payGroup.sPeriod = reader["PERIOD"].ToString().Trim();
                    }
                    if (reader["WEEKNUMBER"] != DBNull.Value)
                    {
                        payGroup.Weeknumber = Convert.ToDecimal(reader["WEEKNUMBER"].ToString());
                    }
                    if (reader["START_DATE"] != DBNull.Value)
                    {
                        // A blank date string is mapped to default(DateTime), the same value an
                        // unset property has, so callers cannot tell blank from missing.
                        payGroup.StartDate = reader["START_DATE"].ToString().Trim() == "" ? default(DateTime) : Convert.ToDateTime(reader["START_DATE"]);
                    }
                    if (reader["MID_DATE"] != DBNull.Value)
                    {
                        payGroup.MidDate = reader["MID_DATE"].ToString().Trim() == "" ? default(DateTime) : Convert.ToDateTime(reader["MID_DATE"]);
                    }
                    if (reader["END_DATE"] != DBNull.Value)
                    {
                        payGroup.EndDate = reader["END_DATE"].ToString().Trim() == "" ? default(DateTime) : Convert.ToDateTime(reader["END_DATE"]);
                    }
                    if (reader["WORK_DAY1"] != DBNull.Value)
                    {
                        payGroup.WorkDay1 = Convert.ToInt32(reader["WORK_DAY1"]);
                    }
                    if (reader["WORK_DAY2"] != DBNull.Value)
                    {
                        payGroup.WorkDay2 = Convert.ToInt32(reader["WORK_DAY2"]);
                    }
                    if (reader["PAY_GROUP"] != DBNull.Value)
                    {
                        payGroup.Code = reader["PAY_GROUP"].ToString().Trim();
                    }
                    _PayGroupTrxlist.Add(payGroup);
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                paygrouptrxDAL = null;
                if (create)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return _PayGroupTrxlist;
        }


        /// <summary>
        /// Sends each item to PayGroupTrxDAL.UpdatePayGroupWeekly in list order, committing them
        /// together when the transaction was begun here.
        /// </summary>
        public void UpdatePayGroupWeekly(List<PayGroup> listObj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayGroupTrxDAL paygroupTransDAL = new PayGroupTrxDAL();

            bool transInit = false;

            try
            {

                if (zo == null)
                {
                    transInit = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }

                for (int i = 0; i < listObj.Count; i++)
                {
                    paygroupTransDAL.UpdatePayGroupWeekly(listObj[i], zo);
                }

                // Commits only a transaction begun here; on a shared connection the caller decides
                // on commit or rollback.
                if (transInit)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (transInit)
                {
                    zo.CloseConnection();
                    zo = null;
                }
                listObj = null;
            }
        }

        /// <summary>
        /// Follows the same steps as UpdatePayGroupWeekly and calls the same DAL method for each
        /// item.
        /// </summary>
        public void UpdatePayGroupWeekly2(List<PayGroup> listObj, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayGroupTrxDAL paygroupTransDAL = new PayGroupTrxDAL();

            bool transInit = false;

            try
            {

                if (zo == null)
                {
                    transInit = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                    zo.TransBegin();
                }

                for (int i = 0; i < listObj.Count; i++)
                {
                    paygroupTransDAL.UpdatePayGroupWeekly(listObj[i], zo);
                }

                if (transInit)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (transInit)
                {
                    zo.CloseConnection();
                    zo = null;
                }
                listObj = null;
            }
        }

        /// <summary>
        /// Returns the code and description of each pay group the master DAL lists for the period;
        /// an empty or null table gives an empty list.
        /// </summary>
        public List<PayGroup> LoadPayGroupByYear(Period period, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            IDataReader reader = null;
            PayGroup paygroup = null;
            List<PayGroup> listPaygroup = new List<PayGroup>();
            PayGroupMasterDAL paygroupmasterDAL = new PayGroupMasterDAL();

            bool create = false;
            try
            {
                if (zo == null)
                {
                    create = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                DataTable dtPaygroup = paygroupmasterDAL.LoadPayGroupByYear(period, zo);

                if (dtPaygroup != null && dtPaygroup.Rows.Count > 0)
                {
                    // The DataTable is already loaded in memory, so reading it through
                    // CreateDataReader does not depend on the connection staying open.
                    reader = dtPaygroup.CreateDataReader();

                    while (reader.Read())
                    {
                        paygroup = new PayGroup();
                        if (reader["PAYGROUP"] != DBNull.Value)
                        {
                            paygroup.Code = reader["PAYGROUP"].ToString().Trim();
                        }
                        if (reader["PAYGROUPDESC"] != DBNull.Value)
                        {
                            paygroup.CodeDesc = reader["PAYGROUPDESC"].ToString().Trim();
                        }
                        listPaygroup.Add(paygroup);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                paygroupmasterDAL = null;
                if (create)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return listPaygroup;
        }

        /// <summary>
        /// Loads weekly settings through EmployeePaygroupDetailDAL.LoadWeeklySetting, despite the
        /// local variable's name, and maps each row to a PayGroup with its week, date, total and
        /// DAY1 to DAY10 fields.
        /// </summary>
        public List<PayGroup> LoadWeeklySettingByEmpNo(PayGroup paygroup, AccessToken accesstoken)
        {
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            IDataReader reader = null;
            PayGroup objpaygroup = null;
            List<PayGroup> listPaygroup = new List<PayGroup>();
            EmployeePaygroupDetailDAL paygroupmasterDAL = new EmployeePaygroupDetailDAL();

            bool create = false;
            try
            {
                if (zo == null)
                {
                    create = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                DataTable dtPaygroup = paygroupmasterDAL.LoadWeeklySetting(paygroup, zo);

                if (dtPaygroup != null && dtPaygroup.Rows.Count > 0)
                {
                    reader = dtPaygroup.CreateDataReader();

                    while (reader.Read())
                    {
                        // A new object per row keeps list entries independent; DBNull columns
                        // leave that property at its default.
                        objpaygroup = new PayGroup();
                        if (reader["PAYGROUP"] != DBNull.Value)
                        {
                            objpaygroup.Code = reader["PAYGROUP"].ToString().Trim();
                        }
                        if (reader["WEEKNUMBER"] != DBNull.Value)
                        {
                            objpaygroup.Weeknumber = Convert.ToDecimal(reader["WEEKNUMBER"].ToString());
                        }
                        if (reader["STARTDATE"] != DBNull.Value)
                        {
                            // Blank date strings become default(DateTime), as in
                            // LoadAllDataByPayGroupAndYear.
                            objpaygroup.StartDate = reader["STARTDATE"].ToString().Trim() == "" ? default(DateTime) : Convert.ToDateTime(reader["STARTDATE"]);
                        }

                        if (reader["ENDDATE"] != DBNull.Value)
                        {
                            objpaygroup.EndDate = reader["ENDDATE"].ToString().Trim() == "" ? default(DateTime) : Convert.ToDateTime(reader["ENDDATE"]);
                        }

                        if (reader["ID"] != DBNull.Value)
                        {
                            objpaygroup.AutoID = Convert.ToInt32(reader["ID"]);
                        }
                        if (reader["YEAR"] != DBNull.Value)
                        {
                            // YEAR is stored as a trimmed string on Period.Year, not as a number.
                            objpaygroup.Period.Year = reader["YEAR"].ToString().Trim();
                        }
                        if (reader["TOTALWEEK"] != DBNull.Value)
                        {
                            objpaygroup.TotalWeek = Convert.ToInt32(reader["TOTALWEEK"]);
                        }
                        if (reader["TOTALDAY"] != DBNull.Value)
                        {
                            objpaygroup.TotalDay = Convert.ToInt32(reader["TOTALDAY"]);
                        }

                        if (reader["DAY1"] != DBNull.Value)
                        {
                            objpaygroup.Day1 = reader["DAY1"].ToString().Trim();
                        }


                        if (reader["DAY2"] != DBNull.Value)
                        {
                            objpaygroup.Day2 = reader["DAY2"].ToString().Trim();
                        }
                        if (reader["DAY3"] != DBNull.Value)
                        {
                            objpaygroup.Day3 = reader["DAY3"].ToString().Trim();
                        }
                        if (reader["DAY4"] != DBNull.Value)
                        {
                            objpaygroup.Day4 = reader["DAY4"].ToString().Trim();
                        }
                        if (reader["DAY5"] != DBNull.Value)
                        {
                            objpaygroup.Day5 = reader["DAY5"].ToString().Trim();
                        }
                        if (reader["DAY6"] != DBNull.Value)
                        {
                            objpaygroup.Day6 = reader["DAY6"].ToString().Trim();
                        }
                        if (reader["DAY7"] != DBNull.Value)
                        {
                            objpaygroup.Day7 = reader["DAY7"].ToString().Trim();
                        }
                        if (reader["DAY8"] != DBNull.Value)
                        {
                            objpaygroup.Day8 = reader["DAY8"].ToString().Trim();
                        }
                        if (reader["DAY9"] != DBNull.Value)
                        {
                            objpaygroup.Day9 = reader["DAY9"].ToString().Trim();
                        }
                        if (reader["DAY10"] != DBNull.Value)
                        {
                            objpaygroup.Day10 = reader["DAY10"].ToString().Trim();
                        }

                        listPaygroup.Add(objpaygroup);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                paygroupmasterDAL = null;
                if (create)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return listPaygroup;
        }

        /// <summary>
        /// Sums an employee's worked days between the START_DATE and END_DATE that
        /// PayGroupTrxDAL.GetStartDate returns for obj, weighting each calendar day by its work
        /// code.
        /// </summary>
        public double TotalWorkingDaysByEmpNoAndDate(PayGroup obj, AccessToken accesstoken)
        {
            double total = 0;
            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            List<Period> listPeriod = new List<Period>();


            EmployeeCalendarDAL calendarDAL = new EmployeeCalendarDAL();
            PayGroupTrxDAL PayGroupTrxDAL = new PayGroupTrxDAL();

            DataTable dt = new DataTable();

            bool create = false;
            try
            {
                if (zo == null)
                {
                    create = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }
                DataTable dtPayGroup = PayGroupTrxDAL.GetStartDate(obj, zo);
                // With no range row there is nothing to count and 0 is returned; finally still
                // runs, so a locally opened connection is closed on this early return.
                if (dtPayGroup == null || dtPayGroup.Rows.Count == 0)
                    return 0;

                // The range is written back onto obj before the calendar query, so that query and
                // the caller both receive these dates on obj.
                obj.StartDate = Convert.ToDateTime(dtPayGroup.Rows[0]["START_DATE"]);
                obj.EndDate = Convert.ToDateTime(dtPayGroup.Rows[0]["END_DATE"]);

                dt = calendarDAL.GetEmployeeCalendarByEmpNoAndYear(obj, zo);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Both ends of the range are included; calendar rows outside it add
                        // nothing.
                        if (Convert.ToDateTime(dt.Rows[i]["DATE"]) >= Convert.ToDateTime(dtPayGroup.Rows[0]["START_DATE"]) && Convert.ToDateTime(dt.Rows[i]["DATE"]) <= Convert.ToDateTime(dtPayGroup.Rows[0]["END_DATE"]))
                        {
                            // Codes are trimmed and compared case-sensitively: F adds 1, H adds
                            // 0.5, Q adds 0.25 and any other code adds 0, so 3 F days, 2 H days
                            // and 1 Q day total 4.25.
                            if (dt.Rows[i]["WORKCODE"].ToString().Trim() == "F")//Full Day
                            {
                                total = total + 1;
                            }
                            else if (dt.Rows[i]["WORKCODE"].ToString().Trim() == "H")//Half Day
                            {
                                total = total + 0.5;
                            }
                            else if (dt.Rows[i]["WORKCODE"].ToString().Trim() == "Q")//Quater Day
                            {
                                total = total + 0.25;
                            }
                            else
                            {
                                total = total + 0;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                calendarDAL = null;
                if (create)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
            return total;
        }

        /// <summary>
        /// Runs a single delete through EmployeePaygroupDetailDAL without beginning a transaction;
        /// on a shared connection it joins whatever transaction the caller holds.
        /// </summary>
        public void DeleteEmployeePayGroup(PayGroup obj, AccessToken accesstoken)
        {

            DbToken dbtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeePaygroupDetailDAL empPayrollTReasonCodeDAL = new EmployeePaygroupDetailDAL();

            bool create = false;
            try
            {
                if (zo == null)
                {
                    create = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dbtoken);
                }

                empPayrollTReasonCodeDAL.DeleteEmployeePayGroupDetail(obj, zo);

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                empPayrollTReasonCodeDAL = null;
                // Only a connection opened here is closed and zo reset, so a caller's connection
                // stays open for its later calls.
                if (create)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }
    }
}
