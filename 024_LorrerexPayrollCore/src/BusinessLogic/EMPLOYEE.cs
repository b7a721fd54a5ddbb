/*
 * Builds and reads each employee's day-by-day work calendar, writing a work code of F, H, Q or O
 * for every day in a range. The builders follow one pattern: load the pay group master for the
 * group and year to get TotalDay, ask WORKINGTABLE for a date-to-fraction map, then turn each
 * day's fraction into a code and write one row per day through a calendar data-access object. They
 * differ in how existing rows are handled: some delete the range first, the ReUpdate methods
 * update rows matched by ID and insert the rest, and GenerateCalendar only inserts. TotalWorkDays
 * reads the codes back and sums them as day fractions. Every data-access object created here is
 * given the connection and transaction passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace Lorrerex.PayrollCore.BusinessLogic
{
    /// <summary>
    /// The private connection and transaction fields hide the inherited members of the same names.
    /// Each constructor therefore assigns both the base copies and these private copies, and the
    /// private copies are the ones handed to every data-access object created below.
    /// </summary>
    public class EMPLOYEE : DataAccess._EMPLOYEE
    {
        private IDbConnection connection;
        private IDbTransaction transaction;
        private string _SVNAME;
        /// <summary>
        /// These two fields are set as a side effect by CalculateCalendar(int, string, string) and
        /// CalculateECalendar, and are exposed through MinDate and MaxDate. They keep the last
        /// computed range until the next such call.
        /// </summary>
        DateTime dMinDate;
        DateTime dMaxDate;

        public string SVNAME
        {
            get { return _SVNAME; }
            set { _SVNAME = value; }
        }

        public DateTime MinDate
        {
            get { return dMinDate; }
            set { dMinDate = value; }
        }

        public DateTime MaxDate
        {
            get { return dMaxDate; }
            set { dMaxDate = value; }
        }


        /// <summary>
        /// With this constructor the private connection and transaction stay null, and the calendar
        /// methods pass those nulls on to every data-access object they create.
        /// </summary>
        public EMPLOYEE() { }

        public EMPLOYEE(IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS)
        {
            base.connection = CONNECTIONS;
            base.transaction = TRANSACTIONS;

            connection = CONNECTIONS;
            transaction = TRANSACTIONS;
        }

        public EMPLOYEE(IDbConnection CONNECTIONS, IDbTransaction TRANSACTIONS, string PASSWD)
        {
            base.connection = CONNECTIONS;
            base.transaction = TRANSACTIONS;

            connection = CONNECTIONS;
            transaction = TRANSACTIONS;
        }

        /// <summary>
        /// Rebuilds the employee's calendar for the pay group's transaction span in iYear and
        /// returns true when at least one day was written. The WORKINGTABLE map is computed over
        /// the master's StartDate to EndDate, but the rows written cover dMinDate to dMaxDate.
        /// Every day in that second range must therefore be a key in the map, or the lookup throws
        /// KeyNotFoundException. No exception is caught here.
        /// </summary>
        public virtual bool CalculateCalendar(int iYear, string PAY_GROUP,string EMP_NO)
        {
            bool b = false;
            Dictionary<DateTime, double> dicCalc = new Dictionary<DateTime, double>();

            BusinessLogic.WORKINGTABLE wClass = new WORKINGTABLE(connection, transaction);

            PAYGROUPMASTER PaygoupMsaster = new PAYGROUPMASTER();
            PaygoupMsaster.connection = connection;
            PaygoupMsaster.transaction = transaction;
            // PAY_GROUP is trimmed before every lookup, so a null PAY_GROUP throws
            // NullReferenceException here.
            PaygoupMsaster.LoadByKey(PAY_GROUP.Trim(), iYear);
            int TotalDay = PaygoupMsaster.TotalDay;

            dicCalc = wClass.Calculate(PAY_GROUP.Trim(), iYear, PaygoupMsaster.StartDate, PaygoupMsaster.EndDate, TotalDay);

            DataAccess._EMPLOYEECALENDAR EMPCALENDAR = new DataAccess._EMPLOYEECALENDAR();
            EMPCALENDAR.connection = connection;
            EMPCALENDAR.transaction = transaction;

            DataAccess._PGRP_TRX DALPGRP_TRX = new DataAccess._PGRP_TRX(connection, transaction);
            Lib.Library lib = new Lib.Library();

            // The range start comes from the pay group's transactions for the year when
            // LoadMinDate succeeds, and otherwise falls back to 1 January of iYear. The end is
            // found the same way with LoadMaxDate or 31 December. Example: with no transactions
            // for 2024 the range is 1 Jan 2024 to 31 Dec 2024, which is 366 days.
            if (DALPGRP_TRX.LoadMinDate(PAY_GROUP.Trim(), iYear))
                dMinDate = lib.ResetDateTime(DALPGRP_TRX.START_DATE);
            else
            {
                dMinDate = lib.ResetDateTime("01", "01", iYear.ToString());
            }

            // The loader is cleared between the two queries so the max-date load starts from an
            // empty data set.
            if (DALPGRP_TRX.RowCount > 0)
                DALPGRP_TRX.ClearDataSet();

            if (DALPGRP_TRX.LoadMaxDate(PAY_GROUP.Trim(), iYear))
                dMaxDate = lib.ResetDateTime(DALPGRP_TRX.END_DATE);
            else
            {
                dMaxDate = lib.ResetDateTime("12", "31", iYear.ToString());
            }

            DALPGRP_TRX = null;


            // Deletes every stored row for the employee from dMinDate to dMaxDate. The loop runs
            // once per row counted at load, calls Rewind before each delete, and saves after every
            // single row.
            EMPCALENDAR.LoadByKey(EMP_NO.Trim(), dMinDate, dMaxDate);
            EMPCALENDAR.Rewind();
            int irows = EMPCALENDAR.RowCount;
            if (irows > 0)
            {
                for (int i = 0; i <= irows - 1; i++)
                {
                    EMPCALENDAR.Rewind();
                    EMPCALENDAR.EMP_NO = EMPCALENDAR.EMP_NO;
                    EMPCALENDAR.DATE = EMPCALENDAR.DATE;
                    EMPCALENDAR.DeleteCurrentRow();
                    EMPCALENDAR.Save();
                }
            }

            // A second, new loader repeats the same range delete. After ClearDataSet, this same
            // object receives the new rows below.
            DataAccess._EMPLOYEECALENDAR EMPCALENDAR1 = new DataAccess._EMPLOYEECALENDAR();
            EMPCALENDAR1.connection = connection;
            EMPCALENDAR1.transaction = transaction;
            EMPCALENDAR1.LoadByKey(EMP_NO.Trim(), dMinDate, dMaxDate);
            EMPCALENDAR1.Rewind();
            int irows1 = EMPCALENDAR1.RowCount;
            if (irows1 > 0)
            {
                for (int ii = 0; ii <= irows1 - 1; ii++)
                {
                    EMPCALENDAR1.Rewind();
                    EMPCALENDAR1.EMP_NO = EMPCALENDAR1.EMP_NO;
                    EMPCALENDAR1.DATE = EMPCALENDAR1.DATE;
                    EMPCALENDAR1.DeleteCurrentRow();
                    EMPCALENDAR1.Save();
                }
            }

            if (EMPCALENDAR1.RowCount > 0)
                EMPCALENDAR1.ClearDataSet();

            // Writes one row per day with both ends included. If dMinDate is later than dMaxDate,
            // nothing is written and the method returns false.
            for (DateTime LoopDate = dMinDate; LoopDate <= dMaxDate; LoopDate = LoopDate.AddDays(1))
            {
                EMPCALENDAR1.AddNew();
                EMPCALENDAR1.EMP_NO = EMP_NO.Trim();
                EMPCALENDAR1.DATE = LoopDate;

                // Fractions map to codes by exact double comparison: 1 gives F, 0.5 gives H, 0.25
                // gives Q, and any other value, such as 0 or 0.75, gives O.
                if (dicCalc[LoopDate] == 1)
                    EMPCALENDAR1.WORKCODE = "F";
                else if (dicCalc[LoopDate] == 0.5)
                    EMPCALENDAR1.WORKCODE = "H";
                else if (dicCalc[LoopDate] == 0.25)
                    EMPCALENDAR1.WORKCODE = "Q";
                else
                    EMPCALENDAR1.WORKCODE = "O";

                EMPCALENDAR1.Save();

                b = true;
            }

            EMPCALENDAR1 = null;
            PaygoupMsaster = null;

            return b;
        }
        /// <summary>
        /// Deletes the employee's rows from STARTDATE to ENDDATE. It returns false if any exception
        /// occurs and true otherwise, including when no rows were found. Rows already deleted and
        /// saved before a failure are not restored here.
        /// </summary>
        public virtual bool DeleteEmployeeCalendar(string EMP_NO, DateTime STARTDATE, DateTime ENDDATE)
        {
            bool b = true;
            DataAccess._EMPLOYEECALENDAR EMPCALENDAR = new DataAccess._EMPLOYEECALENDAR();
            EMPCALENDAR.connection = connection;
            EMPCALENDAR.transaction = transaction;
            try
            {
                EMPCALENDAR.LoadByKey(EMP_NO.Trim(), STARTDATE, ENDDATE);
                EMPCALENDAR.Rewind();
                int irows = EMPCALENDAR.RowCount;
                if (irows > 0)
                {
                    for (int i = 0; i <= irows - 1; i++)
                    {
                        EMPCALENDAR.Rewind();
                        EMPCALENDAR.EMP_NO = EMPCALENDAR.EMP_NO;
                        EMPCALENDAR.DATE = EMPCALENDAR.DATE;
                        EMPCALENDAR.DeleteCurrentRow();
                        EMPCALENDAR.Save();
                    }
                }
            }
            catch
            {
                b = false;
            }

            return b;
        }
        /// <summary>
        /// Removes the employee's rows in the inclusive date range from EMP_CLD_TEMP with a single
        /// parameterized DELETE. It uses the inherited GetConnection, GetTransaction and adapter
        /// rather than the private fields. Any exception is swallowed, and the method then returns
        /// false.
        /// </summary>
        public virtual bool DeleteDirect1(string EMP_NO, DateTime STARTDATE, DateTime ENDDATE)
        {

            bool b = false;
            Dictionary<string, object> dicCond = new Dictionary<string, object>();
            // Each key is the GetParamSyntax prefix plus a name, and the SQL text below repeats
            // the same prefixed names, so the two must stay in step.
            dicCond.Add(GetParamSyntax() + "EMP_NO", EMP_NO);
            dicCond.Add(GetParamSyntax() + "STARTDATE", STARTDATE);
            dicCond.Add(GetParamSyntax() + "ENDDATE", ENDDATE);
            try
            {
                System.Data.IDbCommand Command = CreateParameters(dicCond);
                Command.Connection = GetConnection();
                Command.CommandType = System.Data.CommandType.Text;
                // Both date bounds are inclusive. All three values travel as parameters, never as
                // text inside the statement.
                Command.CommandText = "DELETE FROM EMP_CLD_TEMP WHERE EMP_NO = " + GetParamSyntax() + "EMP_NO" + " AND " + ("([DATE] >= " + GetParamSyntax() + "STARTDATE) AND ([DATE] <= " + GetParamSyntax() + "ENDDATE)");
                Command.Transaction = GetTransaction();
                dataAdapter = GetAdapter();
                dataAdapter.DeleteCommand = Command;
                dataAdapter.DeleteCommand.ExecuteNonQuery();
                dicCond.Clear();
                b = true;
            }
            catch
            {
            }
            return b;
        }
        /// <summary>
        /// Rebuilds the employee's calendar for exactly STARTDATE to ENDDATE: rows already stored
        /// in that range are deleted first, then one row per day is inserted. When the pay group
        /// master's AdvancedSetting is T, public holidays of iYear override the computed fraction
        /// with O. Returns true when at least one day is written.
        /// </summary>
        public virtual bool CalculateCalendar(int iYear, string PAY_GROUP, string EMP_NO, DateTime STARTDATE, DateTime ENDDATE)
        {
            bool b = false;
            Dictionary<DateTime, double> dicCalc = new Dictionary<DateTime, double>();
            WORKINGTABLE wClass = new WORKINGTABLE(connection, transaction);
            PAYGROUPMASTER PaygoupMsaster = new PAYGROUPMASTER();
            PaygoupMsaster.connection = connection;
            PaygoupMsaster.transaction = transaction;
            PaygoupMsaster.LoadByKey(PAY_GROUP.Trim(), iYear);
            int TotalDay = PaygoupMsaster.TotalDay;
            string AdvancedSetting = PaygoupMsaster.AdvancedSetting;

            DataTable dtPublic = new DataTable();

            // The loop below looks up every non-holiday day of this range in the map, and a day
            // without a key throws KeyNotFoundException.
            dicCalc = wClass.Calculate(PAY_GROUP.Trim(), iYear, STARTDATE, ENDDATE, TotalDay);

            // The delete's boolean result is ignored, so a failed delete does not stop the inserts
            // that follow.
            DeleteEmployeeCalendar(EMP_NO, STARTDATE, ENDDATE);

            DataAccess._EMPLOYEECALENDAR EMPCALENDAR = new DataAccess._EMPLOYEECALENDAR();
            EMPCALENDAR.connection = connection;
            EMPCALENDAR.transaction = transaction;


            #region "FOR CHECK PUBLIC HOLIDAY"
            // A null AdvancedSetting throws NullReferenceException on Trim. If the holiday load
            // fails, dtPublic stays an empty table and no day counts as a holiday.
            if (AdvancedSetting.Trim() == "T")
            {
                DataAccess._PUBLIC PublicTable = new DataAccess._PUBLIC();
                PublicTable.connection = connection;
                PublicTable.transaction = transaction;

                if (PublicTable.LoadByKey(iYear, ""))
                {
                    dtPublic = PublicTable.GetDataSet.Tables[0];
                }
            }
            #endregion

            for (DateTime dLoopDate = STARTDATE; dLoopDate <= ENDDATE; dLoopDate = dLoopDate.AddDays(1))
            {
                EMPCALENDAR.AddNew();

                EMPCALENDAR.EMP_NO = EMP_NO.Trim();
                EMPCALENDAR.DATE = dLoopDate;

                bool bHoliday = false;

                #region "KEEP CALENDAR_EMP rule"
                #region "FOR CHECK PUBLIC HOLIDAY"
                if (AdvancedSetting.Trim() == "T")
                {
                    // The holiday match compares the full DateTime against the loop date, time
                    // part included.
                    var dr = (from myRow in dtPublic.AsEnumerable()
                              where myRow.Field<DateTime>("DATE") == dLoopDate
                              select myRow);

                    if (dr != null && dr.Count() > 0)
                    {
                        bHoliday = true;
                    }
                }
                #endregion

                // A holiday always gets O, and the map is not read for that day, so a holiday
                // missing from the map does not throw.
                if (bHoliday)
                    EMPCALENDAR.WORKCODE = "O";
                else
                {

                    if (dicCalc[dLoopDate] == 1)
                        EMPCALENDAR.WORKCODE = "F";
                    else if (dicCalc[dLoopDate] == 0.5)
                        EMPCALENDAR.WORKCODE = "H";
                    else if (dicCalc[dLoopDate] == 0.25)
                        EMPCALENDAR.WORKCODE = "Q";
                    else
                        EMPCALENDAR.WORKCODE = "O";
                }
                #endregion


                EMPCALENDAR.Save();


                b = true;
            }

            EMPCALENDAR = null;
            PaygoupMsaster = null;

            return b;
        }

        /// <summary>
        /// Updates the calendar in place instead of deleting. For each day from STARTDATE to
        /// ENDDATE, an existing row with that date is updated by its ID, and a day with no row is
        /// inserted. Rows outside the range are left untouched. Public holidays apply only when
        /// IsPh is true, whatever the pay group's AdvancedSetting holds.
        /// </summary>
        public virtual bool ReUpdateCalendar(int iYear, string PAY_GROUP, string EMP_NO, DateTime STARTDATE, DateTime ENDDATE, bool IsPh = false)
        {
            bool b = false;
            Dictionary<DateTime, double> dicCalc = new Dictionary<DateTime, double>();
            DataTable dtTrans = new DataTable();

            WORKINGTABLE wClass = new WORKINGTABLE(connection, transaction);
            DataTable dtPublic = new DataTable();


            #region "FOR CHECK PUBLIC HOLIDAY"
            if (IsPh)
            {
                DataAccess._PUBLIC PublicTable = new DataAccess._PUBLIC();
                PublicTable.connection = connection;
                PublicTable.transaction = transaction;

                if (PublicTable.LoadByKey(iYear, ""))
                {
                    dtPublic = PublicTable.GetDataSet.Tables[0];
                }
            }
            #endregion

            #region "get payrun master - total days"
            PAYGROUPMASTER PaygoupMsaster = new PAYGROUPMASTER();
            PaygoupMsaster.connection = connection;
            PaygoupMsaster.transaction = transaction;

            PaygoupMsaster.LoadByKey(PAY_GROUP.Trim(), iYear);
            int TotalDay = PaygoupMsaster.TotalDay;
            #endregion

            dicCalc = wClass.Calculate(PAY_GROUP.Trim(), iYear, STARTDATE, ENDDATE, TotalDay);

            DataAccess._EMPLOYEECALENDAR EMPCALENDAR = new DataAccess._EMPLOYEECALENDAR();
            EMPCALENDAR.connection = connection;
            EMPCALENDAR.transaction = transaction;


            #region "CALENDAR_EMP"
            // Existing rows are read once into dtTrans and matched per day in memory, instead of
            // being queried day by day.
            if (EMPCALENDAR.LoadByKey(EMP_NO, STARTDATE, ENDDATE))
            {
                dtTrans = EMPCALENDAR.GetDataSet.Tables[0];
            }
            #endregion


            for (DateTime dLoopDate = STARTDATE; dLoopDate <= ENDDATE; dLoopDate = dLoopDate.AddDays(1))
            {

                #region "CALENDAR EMP"


                if (dtTrans != null && dtTrans.Rows.Count > 0)
                {
                    // The loop date goes into the filter through DateTime.ToString(), which uses
                    // the current culture's format. When several rows share a date, only the first
                    // row's ID is used.
                    var dRow = dtTrans.Select("DATE='" + dLoopDate.ToString() + "'");

                    if (dRow != null && dRow.Length > 0)
                        EMPCALENDAR.ID = Convert.ToInt32(dRow[0]["ID"]);
                    else
                        EMPCALENDAR.AddNew();
                }
                else
                {
                    EMPCALENDAR.AddNew();
                }

                EMPCALENDAR.EMP_NO = EMP_NO.Trim();
                EMPCALENDAR.DATE = dLoopDate;

                bool bHoliday = false;

                #region "FOR CHECK PUBLIC HOLIDAY"
                if (IsPh)
                {
                    var dr = (from myRow in dtPublic.AsEnumerable()
                              where myRow.Field<DateTime>("DATE") == dLoopDate
                              select myRow);

                    if (dr != null && dr.Count() > 0)
                    {
                        bHoliday = true;
                    }
                }
                #endregion

                if (bHoliday)
                    EMPCALENDAR.WORKCODE = "O";
                else
                {
                    if (dicCalc[dLoopDate] == 1)
                        EMPCALENDAR.WORKCODE = "F";
                    else if (dicCalc[dLoopDate] == 0.5)
                        EMPCALENDAR.WORKCODE = "H";
                    else if (dicCalc[dLoopDate] == 0.25)
                        EMPCALENDAR.WORKCODE = "Q";
                    else
                        EMPCALENDAR.WORKCODE = "O";
                    
                }
                

                // A positive ID means a stored row matched this day, so that row is updated.
                // Otherwise the row created by AddNew is saved.
                if (EMPCALENDAR.ID > 0)
                    EMPCALENDAR.UpdaetByID();
                else
                {
                    EMPCALENDAR.Save();
                }
                // Resetting ID to 0 after each day makes the ID check above reflect only a match
                // found for that day. Example: for days 1 to 3 with a stored row only for day 2
                // (ID 57), day 1 is inserted, day 2 updates row 57, and day 3 is inserted.
                EMPCALENDAR.ID = 0;


                #endregion

                b = true;
            }

            EMPCALENDAR = null;
            PaygoupMsaster = null;

            return b;
        }

        /// <summary>
        /// Performs the same upsert as ReUpdateCalendar, but on the pay-group-level temporary
        /// calendar. Rows are matched by the trimmed PAY_GROUP and the date range, and each row
        /// records PAY_GROUP as passed plus iYear instead of an employee number.
        /// </summary>
        public virtual bool ReUpdateCalendarTemp(int iYear, string PAY_GROUP, DateTime STARTDATE, DateTime ENDDATE, bool IsPh = false)
        {
            bool b = false;
            DataTable dtTrans = new DataTable();
            Dictionary<DateTime, double> dicCalc = new Dictionary<DateTime, double>();
            WORKINGTABLE wClass = new WORKINGTABLE(connection, transaction);
            DataTable dtPublic = new DataTable();


            #region "FOR CHECK PUBLIC HOLIDAY"
            if (IsPh)
            {
                DataAccess._PUBLIC PublicTable = new DataAccess._PUBLIC();
                PublicTable.connection = connection;
                PublicTable.transaction = transaction;

                if (PublicTable.LoadByKey(iYear, ""))
                {
                    dtPublic = PublicTable.GetDataSet.Tables[0];
                }
            }
            #endregion

            #region "get payrun master - total days"
            PAYGROUPMASTER PaygoupMsaster = new PAYGROUPMASTER();
            PaygoupMsaster.connection = connection;
            PaygoupMsaster.transaction = transaction;

            PaygoupMsaster.LoadByKey(PAY_GROUP.Trim(), iYear);
            int TotalDay = PaygoupMsaster.TotalDay;
            #endregion

            dicCalc = wClass.Calculate(PAY_GROUP.Trim(), iYear, STARTDATE, ENDDATE, TotalDay);

            DataAccess._EMPLOYEECALENDARTEMP EMPCALENDARTEMP = new DataAccess._EMPLOYEECALENDARTEMP();
            EMPCALENDARTEMP.connection = connection;
            EMPCALENDARTEMP.transaction = transaction;

            #region "CALENDAR_EMP_TEMP"
            if (EMPCALENDARTEMP.LoadByKey(PAY_GROUP.Trim(), STARTDATE, ENDDATE))
            {
                dtTrans = EMPCALENDARTEMP.GetDataSet.Tables[0];
            }
            #endregion

            for (DateTime dLoopDate = STARTDATE; dLoopDate <= ENDDATE; dLoopDate = dLoopDate.AddDays(1))
            {

                #region "CALENDAR EMP"


                if (dtTrans != null && dtTrans.Rows.Count > 0)
                {
                    var dRow = dtTrans.Select("DATE='" + dLoopDate.ToString() + "'");

                    if (dRow != null && dRow.Length > 0)
                        EMPCALENDARTEMP.ID = Convert.ToInt32(dRow[0]["ID"]);
                    else
                        EMPCALENDARTEMP.AddNew();
                }
                else
                {
                    EMPCALENDARTEMP.AddNew();
                }

                EMPCALENDARTEMP.PAY_GROUP = PAY_GROUP;
                EMPCALENDARTEMP.YEAR = iYear;
                EMPCALENDARTEMP.DATE = dLoopDate;

                bool bHoliday = false;

                #region "FOR CHECK PUBLIC HOLIDAY"
                if (IsPh)
                {
                    var dr = (from myRow in dtPublic.AsEnumerable()
                              where myRow.Field<DateTime>("DATE") == dLoopDate
                              select myRow);

                    if (dr != null && dr.Count() > 0)
                    {
                        bHoliday = true;
                    }
                }
                #endregion

                if (bHoliday)
                    EMPCALENDARTEMP.WORKCODE = "O";
                else
                {
                    if (dicCalc[dLoopDate] == 1)
                        EMPCALENDARTEMP.WORKCODE = "F";
                    else if (dicCalc[dLoopDate] == 0.5)
                        EMPCALENDARTEMP.WORKCODE = "H";
                    else if (dicCalc[dLoopDate] == 0.25)
                        EMPCALENDARTEMP.WORKCODE = "Q";
                    else
                        EMPCALENDARTEMP.WORKCODE = "O";
                }

                if (EMPCALENDARTEMP.ID > 0)
                    EMPCALENDARTEMP.UpdaetByID();
                else
                {
                    EMPCALENDARTEMP.Save();
                }
                EMPCALENDARTEMP.ID = 0;


                #endregion

                b = true;
            }

            EMPCALENDARTEMP = null;
            PaygoupMsaster = null;

            return b;
        }

        /// <summary>
        /// Inserts one row per day from STARTDATE to ENDDATE using codes from the WORKINGTABLE map.
        /// It neither deletes nor looks up rows already stored for those days and applies no public
        /// holiday check. Returns true when at least one day is written.
        /// </summary>
        public virtual bool GenerateCalendar(int iYear,string PAY_GROUP, string EMP_NO, DateTime STARTDATE, DateTime ENDDATE)
        {
            bool b = false;
            Dictionary<DateTime, double> dicCalc = new Dictionary<DateTime,double>();
            BusinessLogic.WORKINGTABLE wClass = new WORKINGTABLE(connection, transaction);

            PAYGROUPMASTER PaygoupMsaster = new PAYGROUPMASTER();

            PaygoupMsaster.connection = connection;
            PaygoupMsaster.transaction = transaction;

            PaygoupMsaster.LoadByKey(PAY_GROUP.Trim(), iYear);

            int TotalDay = PaygoupMsaster.TotalDay;

            
            dicCalc = wClass.Calculate(PAY_GROUP.Trim(), iYear, STARTDATE, ENDDATE, TotalDay);

            DataAccess._EMPLOYEECALENDAR EMPCALENDAR = new DataAccess._EMPLOYEECALENDAR();
            

            EMPCALENDAR.connection = connection;
            EMPCALENDAR.transaction = transaction;

            for (DateTime dLoopDate = STARTDATE; dLoopDate <= ENDDATE; dLoopDate = dLoopDate.AddDays(1))
            {
                EMPCALENDAR.AddNew();
                EMPCALENDAR.EMP_NO = EMP_NO.Trim();
                EMPCALENDAR.DATE = dLoopDate;

                if (dicCalc[dLoopDate] == 1)
                    EMPCALENDAR.WORKCODE = "F";
                else if (dicCalc[dLoopDate] == 0.5)
                    EMPCALENDAR.WORKCODE = "H";
                else if (dicCalc[dLoopDate] == 0.25)
                    EMPCALENDAR.WORKCODE = "Q";
                else
                    EMPCALENDAR.WORKCODE = "O";

                EMPCALENDAR.Save();

                b = true;
            }

            EMPCALENDAR = null;
            PaygoupMsaster = null;

            return b;
        }
        /// <summary>
        /// Deletes and rewrites the employee's rows from STARTDATE to ENDDATE with no holiday
        /// check. The map comes from CalculateEmployeeCalendar, which also receives the trimmed
        /// EMP_NO. Unlike the other builders, this method is not virtual.
        /// </summary>
        public bool CalculateECalendar(int iYear, string PAY_GROUP, string EMP_NO, DateTime STARTDATE, DateTime ENDDATE)
        {
            bool b = false;
            Dictionary<DateTime, double> dicCalc = new Dictionary<DateTime, double>();

            WORKINGTABLE wClass = new WORKINGTABLE(connection, transaction);

            PAYGROUPMASTER PaygoupMsaster = new PAYGROUPMASTER();

            PaygoupMsaster.connection = connection;
            PaygoupMsaster.transaction = transaction;

            PaygoupMsaster.LoadByKey(PAY_GROUP.Trim(), iYear);
            int TotalDay = PaygoupMsaster.TotalDay;

            dicCalc = wClass.CalculateEmployeeCalendar(PAY_GROUP.Trim(), iYear, STARTDATE, ENDDATE, TotalDay, EMP_NO.Trim());

            DataAccess._EMPLOYEECALENDAR EMPCALENDAR = new DataAccess._EMPLOYEECALENDAR();
            EMPCALENDAR.connection = connection;
            EMPCALENDAR.transaction = transaction;

            DataAccess._PGRP_TRX DALPGRP_TRX = new DataAccess._PGRP_TRX(connection, transaction);
            Lib.Library lib = new Lib.Library();

            // These pay group bounds are not used by the writes below; they only update MinDate
            // and MaxDate.
            if (DALPGRP_TRX.LoadMinDate(PAY_GROUP.Trim(), iYear))
                dMinDate = lib.ResetDateTime(DALPGRP_TRX.START_DATE);
            else
            {
                dMinDate = lib.ResetDateTime("01", "01", iYear.ToString());
            }

            if (DALPGRP_TRX.RowCount > 0)
                DALPGRP_TRX.ClearDataSet();

            if (DALPGRP_TRX.LoadMaxDate(PAY_GROUP.Trim(), iYear))
                dMaxDate = lib.ResetDateTime(DALPGRP_TRX.END_DATE);
            else
            {
                dMaxDate = lib.ResetDateTime("12", "31", iYear.ToString());
            }

            DALPGRP_TRX = null;


            // This clears only STARTDATE to ENDDATE, so days outside the range keep their
            // calendar rows.
            EMPCALENDAR.LoadByKey(EMP_NO.Trim(),STARTDATE,ENDDATE);
            EMPCALENDAR.Rewind();
            int irows = EMPCALENDAR.RowCount;

            if (irows > 0)
            {
                for (int i = 0; i <= irows - 1; i++)
                {
                    EMPCALENDAR.Rewind();
                    EMPCALENDAR.EMP_NO = EMPCALENDAR.EMP_NO;
                    EMPCALENDAR.DATE = EMPCALENDAR.DATE;
                    EMPCALENDAR.DeleteCurrentRow();
                    EMPCALENDAR.Save();
                }
            }

            // This is the same second delete pass as in the three-argument CalculateCalendar,
            // limited to STARTDATE to ENDDATE.
            DataAccess._EMPLOYEECALENDAR EMPCALENDAR1 = new DataAccess._EMPLOYEECALENDAR();
            EMPCALENDAR1.connection = connection;
            EMPCALENDAR1.transaction = transaction;
            EMPCALENDAR1.LoadByKey(EMP_NO.Trim(), STARTDATE, ENDDATE);
            EMPCALENDAR1.Rewind();
            int irows1 = EMPCALENDAR1.RowCount;
            if (irows1 > 0)
            {
                for (int ii = 0; ii <= irows1 - 1; ii++)
                {
                    EMPCALENDAR1.Rewind();
                    EMPCALENDAR1.EMP_NO = EMPCALENDAR1.EMP_NO;
                    EMPCALENDAR1.DATE = EMPCALENDAR1.DATE;
                    EMPCALENDAR1.DeleteCurrentRow();
                    EMPCALENDAR1.Save();
                }
            }

            if (EMPCALENDAR1.RowCount > 0)
                EMPCALENDAR1.ClearDataSet();

            for (DateTime dLoopDate = STARTDATE; dLoopDate <= ENDDATE; dLoopDate = dLoopDate.AddDays(1))
            {
                EMPCALENDAR1.AddNew();
                EMPCALENDAR1.EMP_NO = EMP_NO.Trim();
                EMPCALENDAR1.DATE = dLoopDate;

                if (dicCalc[dLoopDate] == 1)
                    EMPCALENDAR1.WORKCODE = "F";
                else if (dicCalc[dLoopDate] == 0.5)
                    EMPCALENDAR1.WORKCODE = "H";
                else if (dicCalc[dLoopDate] == 0.25)
                    EMPCALENDAR1.WORKCODE = "Q";
                else
                    EMPCALENDAR1.WORKCODE = "O";

                EMPCALENDAR1.Save();

                b = true;
            }

            EMPCALENDAR1 = null;
            PaygoupMsaster = null;

            return b;
        }

        /// <summary>
        /// Sums the calendar codes for the inherited EMP_NO member from dStartDate to dEndDate,
        /// both ends included and compared by date only. F adds 1, H adds 0.5, Q adds 0.25 and
        /// anything else adds 0, with case and surrounding spaces ignored. Example: F, h, Q and O
        /// over four days total 1.75. A start after the end returns 0. The inherited EMP_NO must be
        /// set before the call.
        /// </summary>
        public virtual double TotalWorkDays(DateTime dStartDate, DateTime dEndDate)
        {

            double iCount = 0;
            DateTime d = dStartDate;


            DataAccess._EMPLOYEECALENDAR EMPCALENDAR = new DataAccess._EMPLOYEECALENDAR();

            EMPCALENDAR.connection = connection;
            EMPCALENDAR.transaction = transaction;

            while (d.Date <= dEndDate.Date)
            {
                if (EMPCALENDAR != null)
                {
                    // The previous day's rows are cleared before each single-day load, so WORKCODE
                    // reads the day just loaded. This costs one query per day in the range.
                    if (EMPCALENDAR.RowCount > 0)
                        EMPCALENDAR.ClearDataSet();
                }

                EMPCALENDAR.LoadByKey(EMP_NO, d);

                if (EMPCALENDAR.WORKCODE.Trim().ToUpper() == "F")
                    iCount = iCount + 1;
                else if (EMPCALENDAR.WORKCODE.Trim().ToUpper() == "H")
                    iCount = iCount + 0.5;
                else if (EMPCALENDAR.WORKCODE.Trim().ToUpper() == "Q")
                    iCount = iCount + 0.25;

                d = d.AddDays(1);

            }

            // CloseDB runs only when the loop completes; an exception inside the loop skips it.
            EMPCALENDAR.CloseDB();

            EMPCALENDAR = null;
            return iCount;
        }

        /// <summary>
        /// Performs the same count as the two-argument overload, but for the EMP_NO parameter,
        /// which shadows the inherited member.
        /// </summary>
        public virtual double TotalWorkDays(DateTime dStartDate, DateTime dEndDate,string EMP_NO)
        {

            double iCount = 0;
            DateTime d = dStartDate;


            DataAccess._EMPLOYEECALENDAR EMPCALENDAR = new DataAccess._EMPLOYEECALENDAR();

            EMPCALENDAR.connection = connection;
            EMPCALENDAR.transaction = transaction;

            while (d.Date <= dEndDate.Date)
            {
                if (EMPCALENDAR != null)
                {
                    if (EMPCALENDAR.RowCount > 0)
                        EMPCALENDAR.ClearDataSet();
                }

                EMPCALENDAR.LoadByKey(EMP_NO, d);

                if (EMPCALENDAR.WORKCODE.Trim().ToUpper() == "F")
                    iCount = iCount + 1;
                else if (EMPCALENDAR.WORKCODE.Trim().ToUpper() == "H")
                    iCount = iCount + 0.5;
                else if (EMPCALENDAR.WORKCODE.Trim().ToUpper() == "Q")
                    iCount = iCount + 0.25;

                d = d.AddDays(1);

            }

            EMPCALENDAR.CloseDB();

            EMPCALENDAR = null;
            return iCount;
        }
        /// <summary>
        /// Returns true when at least one calendar row exists for EMPCODE and false otherwise. The
        /// data object is closed before returning.
        /// </summary>
        public bool CalendarCount(string EMPCODE)
        {
            bool b = false;
            DataAccess._EMPLOYEECALENDAR EMPCALENDAR = new DataAccess._EMPLOYEECALENDAR();
            EMPCALENDAR.connection = connection;
            EMPCALENDAR.transaction = transaction;
            EMPCALENDAR.LoadByKey(EMPCODE);
            if (EMPCALENDAR.RowCount > 0)
                b = true;
            EMPCALENDAR.CloseDB();
            EMPCALENDAR = null;

            return b;
                    
        }

    }


}
