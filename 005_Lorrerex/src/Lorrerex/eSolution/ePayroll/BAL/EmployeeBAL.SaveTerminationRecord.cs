/*
 * Records an employee's exit (termination) or its withdrawal, then rebuilds the employee's yearly
 * payroll data to match. SaveTerminationRecord works on the class's shared MyConn and opens a
 * connection and transaction only when none exists, so it can join a caller's transaction.
 * GenereateEmpServForNextYear follows the same rule, so when called from here it writes on that
 * same connection. The save inserts or updates the termination row, updates the employee and
 * handles resignation or withdrawal. It may then copy pay group detail, build employee calendars,
 * and regenerate emp-serv rows and cost centres for the years involved, before writing audit
 * records. Leave applications dated from the termination date go into a message that is thrown
 * only after all of this has run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// Saves the exit record in obj and every dependent change in one transaction when this
        /// call opened the connection. obj is changed in place along the way: service year, status,
        /// period, and on withdrawal its termination dates and reason.
        /// </summary>
        public void SaveTerminationRecord(Employee obj, BO.AccessToken accesstoken)
        {
            DbToken stkn = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL dal = new EmployeeDAL();
            EmployeeProgressionDAL eprogresiondal = new EmployeeProgressionDAL();
            EmploymentDAL emplmntDAL = new EmploymentDAL();
            TerminationDAL terminationDAL = new TerminationDAL();
            EmpServDAL esDAL = new EmpServDAL();
            DataTable dtpg = new DataTable();
            BO.EmployeeProgression ep = new BO.EmployeeProgression(obj);
            Period yearFrom = new Period();
            Period yearTo = new Period();
            EmployeeAllowanceDAL empAllowDAL = new EmployeeAllowanceDAL();
            EmployeeBankDAL empBankDAL = new EmployeeBankDAL();
            ImportModuleDAL ImportDAL = new ImportModuleDAL();
            PAYGROUP_OBJ pgObj = new PAYGROUP_OBJ();
            bool bTrans = false;
            // "T" means the year-range rebuild below may run. It becomes "F" when emp-serv rows
            // already exist for January of the last payment year.
            string bCheckOnOff = "T";
            int terId = 0;
            // Saved so obj.Period can be restored after it is temporarily pointed at January of
            // the last payment year.
            string Value = obj.Period.Value;
            string Year = obj.Period.Year;
            LeaveTrxDAL leavetrxDAL = new LeaveTrxDAL();
            // Filled with one line per leave application dated from the termination date. It is
            // thrown from the finally block, so it reaches the caller even after a successful
            // commit.
            string sFinalAlertMessage = "";
            try
            {

                // A null MyConn means no outer transaction exists. This call then owns the
                // connection (bTrans) and alone commits and closes it; otherwise it only joins the
                // existing one.
                if (MyConn == null)
                {
                    bTrans = true;
                    OpenDB(stkn);
                    MyConn.IsEncrypt = accesstoken.IsEncrypt;
                    MyConn.TransBegin();
                }
                else
                    MyConn.IsEncrypt = accesstoken.IsEncrypt;
                EmployeeCostCentreBAL empCostCenterBAL = new EmployeeCostCentreBAL(MyConn);

                // Leave applications that start on or after the termination date do not stop the
                // save. They only build the alert thrown at the end.
                DataTable dtLeaveAppl = leavetrxDAL.GetEmpLeaveByEmpNoAndStartDate(obj.No, obj.TerminationDate, MyConn);
                if (dtLeaveAppl != null && dtLeaveAppl.Rows.Count > 0)
                {
                    foreach (DataRow drLeaveAppl in dtLeaveAppl.Rows)
                    {
                        if (sFinalAlertMessage != string.Empty)
                            sFinalAlertMessage += "\r\n";

                        // Each line looks like "Apply Date: [ 05-Mar-2024 ], Leave Type: [ Annual
                        // ] which is beyond resigned date.", and lines are separated by CRLF.
                        sFinalAlertMessage += "Apply Date: [ " + Convert.ToDateTime(drLeaveAppl["SEND_DATE"]).ToString("dd-MMM-yyyy") + " ], Leave Type: [ "
                            + drLeaveAppl["LeaveDescription"].ToString() + " ] which is beyond resigned date.";
                    }

                    if (sFinalAlertMessage != string.Empty)
                    {
                        sFinalAlertMessage += "\r\n";
                        sFinalAlertMessage += "<b>Please go to cancel those leave then only update the exit record.</b>";
                    }
                }

                DataTable dtRecordInserted = new DataTable();
                // These two company variants take a snapshot of the employee data before any
                // change. The snapshot is passed to the matching audit routine after the save, so
                // both sides of the change can be compared.
                if (accesstoken.Customize_Company == "RES")
                {
                    dtRecordInserted = GetDataforAuditCheckingForKnow(obj.No, "EMPLOYEE", MyConn);
                }
                else if (accesstoken.Customize_Company == "LAP")
                {
                    dtRecordInserted = dal.GetEmployeeDataforAuditCheckingForLap(obj.No, MyConn);
                }

                // Service year is only recalculated when both the hire and termination dates are
                // set. A default (unset) date leaves the existing value untouched.
                if (obj.Hireddate != default(DateTime) && obj.TerminationDate != default(DateTime))
                {
                    obj.ServiceYear = CalculateServiceYear(obj.Hireddate, obj.TerminationDate);
                }

                string EmsApproval = accesstoken.EmsApproval;
                DataSet dtx = new DataSet();
                BO.SearchBy sb = new BO.SearchBy();
                List<BO.SearchBy> lstsb = new List<BO.SearchBy>();
                DataTable data = new DataTable();
                bool bManualGetData = false;
                // With EMS approval on and an existing exit record, the current TERMINATION row is
                // read by ID before any update. dtx and data keep that earlier state for the
                // approval audit at the end.
                if (EmsApproval == "Y" && obj.AutoID > 0)
                {
                    sb.ColumnName = "ID";
                    sb.ColumnValue = obj.AutoID.ToString();
                    sb.TableName = "TERMINATION";
                    lstsb.Add(sb);
                    dtx = GetExistingDataByAuditSetting(obj.No, "Exit Record", accesstoken.User.Role, lstsb, ref data, ref bManualGetData, MyConn);
                }

                // AutoID 0 marks a new exit record. The insert returns the new ID through terId,
                // which is later used to link the progression record and the approval audit.
                if (obj.AutoID == 0)
                {
                    if (accesstoken.Customize_Company == "LORREVEX")
                    {
                        terminationDAL.InsertTerminationLORREVEX(obj, ref terId, MyConn);
                    }
                    else
                    {
                        terminationDAL.InsertTermination(obj, ref terId, MyConn);
                    }
                    // On insert the audit is written after the row exists, whereas on update the
                    // audit call comes before the row is changed.
                    AuditInsertExitRecordd(obj, accesstoken, stkn);
                }
                else
                {
                    // Updates happen only when no withdrawn date is set. A withdrawal of an
                    // existing record is handled in the non-resigned branch further down instead.
                    if (obj.WithdrawnDate == default(DateTime) && obj.AutoID > 0)
                    {
                        AuditUpdateTerminatedRecord(obj, accesstoken, stkn);
                        if (accesstoken.Customize_Company == "LORREVEX")
                        {
                            terminationDAL.UpdateTerminationLORREVEX(obj, MyConn);
                        }
                        else
                        {
                            terminationDAL.UpdateTermination(obj, MyConn);

                        }
                    }
                }

                // The employee master is marked as terminated unless this save is a withdrawal. A
                // withdrawal instead restores the active state through
                // UpdateTerminationFromWithdrawn.
                if (obj.WithdrawnDate == default(DateTime))
                    dal.UpdateTerminateEmployee(obj, MyConn);

                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    // For this variant, a withheld flag of "T" resets the employee's bank
                    // defaults.
                    if (obj.WithHeld == "T")
                    {
                        empBankDAL.UpdateDefaultValueLORREVEX(obj.No, MyConn);
                    }
                }
                if (accesstoken.Customize_Company == "ZENNETOR")
                {
                    empBankDAL.UpdateDefaultCash(obj.No, MyConn);
                }

                // Read before the withdrawal branch clears LastPaymentDate, so the year range
                // below still uses the original payment year. The LastPaymentDate check further
                // down then skips the rebuild after a withdrawal.
                int lastPyYear = obj.LastPaymentDate.Year;
                int TerminationDateYear = obj.TerminationDate.Year;
                if (obj.Isresigned)
                {
                    // terId is only non-zero when a new exit record was inserted in this call. For
                    // updates the progression keeps whatever TerID it already had.
                    if (terId > 0)
                        obj.Progression.TerID = terId;
                    LoadCareerLatestAndInsertResignRecord(obj, accesstoken);

                    obj.EmpStatus = "TD";
                    obj.Progression.Code = "RESIGNED";
                    // Builds a yyyyMM period from the termination date: 15 March 2024 gives "2024"
                    // + "03" = "202403", which is used to read age and length of service.
                    obj.Period.sPeriod = obj.TerminationDate.Year.ToString() + obj.TerminationDate.Month.ToString().PadLeft(2, '0');
                    DataTable Age_SvsYear = esDAL.GetAgeAndServiceYear(obj.No, obj.Period.sPeriod, MyConn);
                    if (Age_SvsYear != null && Age_SvsYear.Rows.Count > 0)
                    {
                        obj.LengthOfServiceYear = Convert.ToDouble(Age_SvsYear.Rows[0]["LEN_OF_SVS_YRS"]);
                        obj.LengthOfServiceMonth = Convert.ToDouble(Age_SvsYear.Rows[0]["LEN_OF_SVS_MTH"]);
                    }
                    esDAL.GenerateResignCreationDate(obj, MyConn);
                    // The user login is locked only when the termination date is already in the
                    // past. An exit dated today or later leaves the login usable.
                    if (obj.No.Trim() != string.Empty && obj.TerminationDate < DateTime.Now.Date)
                    {
                        UserDAL uDAL = new UserDAL();
                        uDAL.UpdateIsLockedByEmpNo("T", obj.No, MyConn);
                    }
                }
                else
                {
                    // Withdrawal path: it needs a withdrawn date and an existing record. The
                    // termination fields on obj are reset to defaults, reason "NONE" and status
                    // "AC" before the employee row is updated, and the login is unlocked.
                    if (obj.WithdrawnDate != default(DateTime) && obj.AutoID > 0)
                    {
                        AuditUpdateTerminatedRecordWidthDraw(obj, accesstoken, stkn);
                        obj.Myage = 0;
                        obj.ServiceYear = "";
                        if (accesstoken.Customize_Company == "LORREVEX")
                        {
                            terminationDAL.UpdateWithDrawDateLORREVEX(obj, MyConn);
                        }
                        else
                        {
                            terminationDAL.UpdateWithDrawDate(obj, MyConn);
                        }
                        obj.TerminationDate = default(DateTime);
                        obj.LastPaymentDate = default(DateTime);
                        obj.TerminationReason = "NONE";
                        obj.Termination_status = "AC";
                        dal.UpdateTerminationFromWithdrawn(obj, MyConn);
                        if (obj.No.Trim() != string.Empty)
                        {
                            UserDAL uDAL = new UserDAL();
                            uDAL.UpdateIsLockedByEmpNo("F", obj.No, MyConn);
                        }
                    }
                }
                // The year range covers January to December of the last payment year, for example
                // 2025 gives 2025-01 to 2025-12.
                int dateTimeNewYear = lastPyYear;
                yearFrom.Year = dateTimeNewYear.ToString();
                yearFrom.Month = "01";
                yearTo.Year = dateTimeNewYear.ToString();
                yearTo.Month = "12";


                DataTable dtSvsRecord;

                // Existing emp-serv rows for January of that year switch bCheckOnOff to "F". The
                // rebuild then runs only if the last payment year is later than the termination
                // year.
                dtSvsRecord = esDAL.LoadEmpSerbByEmpNo(obj.No, yearFrom.Value, MyConn);

                if (dtSvsRecord != null && dtSvsRecord.Rows.Count > 0)
                    bCheckOnOff = "F";
                //Check year range
                if (lastPyYear > TerminationDateYear || bCheckOnOff == "T")
                {
                    // An unset last payment date (including after a withdrawal) skips all pay
                    // group, calendar and emp-serv regeneration.
                    if (obj.LastPaymentDate != default(DateTime))
                    {
                        List<int> listPgYear = new List<int>();

                        // obj.Period is temporarily set to January of the last payment year so the
                        // delete below targets that period. It is restored from Value and Year
                        // only in the missing-years path further down.
                        obj.Period.Value = yearFrom.Year + "01";

                        esDAL.DeleteForNextYearByEmpNoAndPeriod(obj, MyConn);

                        obj.StartYear = yearFrom;
                        obj.EndYear = yearTo;
                        #region Find employee paygroup date and getting
                        EmployeePaygroupDetailDAL epgDAL = new EmployeePaygroupDetailDAL();

                        dtpg = new DataTable();
                        pgObj = new PAYGROUP_OBJ();
                        pgObj.PAY_GROUP = obj.PayGroup.Code;
                        pgObj.EMP_NO = obj.No;
                        pgObj.YEAR = Convert.ToInt32(lastPyYear);

                        // If the employee already has pay group detail for the last payment year,
                        // nothing is copied. listPgYear stays empty and only that year's emp-serv
                        // is regenerated below.
                        dtpg = ImportDAL.LOAD_EMP_PG_DETIAL(pgObj, MyConn);

                        if (dtpg == null || dtpg.Rows.Count == 0)
                        {
                            // Starts one above and decrements first, so the first year tried is
                            // lastPyYear itself. The search walks back until a pay group master
                            // exists, stopping at 1900.
                            int year = lastPyYear + 1;
                            DataTable dt = new DataTable();
                            do
                            {
                                year--;
                                pgObj.YEAR = year;
                                dt = ImportDAL.LOAD_PG_MASTER(pgObj, MyConn);
                            } while ((dt == null || (dt != null && dt.Rows.Count == 0)) && year > 1900);

                            if (year <= 1900)
                                throw new Exception("System Error [1] occur while getting employee paygroup years to be added. Please consult system admin for assistance.");

                            int tYear = lastPyYear;

                            bool bGetPg = false;
                            // Leaves tYear equal to year, the newest year that has a pay group
                            // master (for example lastPyYear 2025 with a master only for 2023
                            // gives tYear 2023).
                            while (tYear > year)
                            {
                                tYear--;
                            }

                            // Walks back from tYear, collecting each year with no employee pay
                            // group detail until one with detail is found. listPgYear is therefore
                            // in descending order, for example [2025] when 2024 already has
                            // detail.
                            while (!bGetPg && tYear > 1900)
                            {
                                pgObj.YEAR = Convert.ToInt32(tYear);
                                dtpg = ImportDAL.LOAD_EMP_PG_DETIAL(pgObj, MyConn);

                                if (dtpg == null || (dtpg != null && dtpg.Rows.Count == 0))
                                {
                                    listPgYear.Add(tYear);
                                    tYear--;
                                }
                                else
                                    bGetPg = true;
                            }
                            if (tYear <= 1900)
                                throw new Exception("System Error [2] occur while getting employee paygroup years to be added. Please consult system admin for assistance.");

                            #endregion

                            if (listPgYear != null && listPgYear.Count > 0)
                            {
                                // Years run in ascending order, from the last entry (oldest) to
                                // the first (newest) of the descending list. For each year, the
                                // pay group's weekly detail rows are copied into the employee's
                                // own detail.
                                for (int j = listPgYear[listPgYear.Count - 1]; j <= listPgYear[0]; j++)
                                {
                                    pgObj.YEAR = Convert.ToInt32(j);
                                    DataTable dtpgdetails = new DataTable();
                                    dtpgdetails = ImportDAL.LOAD_PG_DETAIL(pgObj, MyConn);

                                    for (int i = 0; i < dtpgdetails.Rows.Count; i++)
                                    {
                                        DataRow dr = dtpgdetails.Rows[i];

                                        // A fresh object is built for each detail row. YEAR is set
                                        // again from j on each outer pass, so the outer loop still
                                        // sees the right year on the replaced object.
                                        pgObj = new PAYGROUP_OBJ();
                                        pgObj.PAY_GROUP = obj.PayGroup.Code;
                                        pgObj.EMP_NO = obj.No;
                                        pgObj.YEAR = Convert.ToInt32(j);
                                        pgObj.WEEKNUMBER = Convert.ToInt16(dr["WEEKNUMBER"]);
                                        pgObj.DAY1 = dr["DAY1"].ToString();
                                        pgObj.DAY2 = dr["DAY2"].ToString();
                                        pgObj.DAY3 = dr["DAY3"].ToString();
                                        pgObj.DAY4 = dr["DAY4"].ToString();
                                        pgObj.DAY5 = dr["DAY5"].ToString();
                                        pgObj.DAY6 = dr["DAY6"].ToString();
                                        pgObj.DAY7 = dr["DAY7"].ToString();
                                        pgObj.DAY8 = dr["DAY8"].ToString();
                                        pgObj.DAY9 = dr["DAY9"].ToString();
                                        pgObj.DAY10 = dr["DAY10"].ToString();

                                        ImportDAL.INSERT_EMP_PG_DETIAL(pgObj, MyConn);

                                    }
                                }
                                #region Genereate employee calendar with loop

                                pgObj.YEAR = Convert.ToInt32(lastPyYear);

                                obj.Period.Value = Value;
                                obj.Period.Year = Year;

                                // A new object without EMP_NO is used to read pay group level
                                // data. EMP_NO is filled in before the employee calendar calls
                                // further down.
                                pgObj = new PAYGROUP_OBJ();
                                pgObj.PAY_GROUP = obj.PayGroup.Code;
                                for (int j = listPgYear[listPgYear.Count - 1]; j <= listPgYear[0]; j++)
                                {
                                    pgObj.YEAR = Convert.ToInt32(j);

                                    Boolean bFormulaStart = false;

                                    DataTable dtpgmast = new DataTable();
                                    // Non-empty minimum and maximum dates from the pay group
                                    // master take priority. bFormulaStart then stops the master
                                    // row's own STARTDATE and ENDDATE from overwriting them.
                                    dtpgmast = ImportDAL.LOAD_MIN_MAX_DATE_PG_MASTER(pgObj, MyConn);

                                    if (dtpgmast != null && dtpgmast.Rows.Count > 0)
                                    {
                                        if (dtpgmast.Rows[0]["START_DATE"] != DBNull.Value && (Convert.ToDateTime(dtpgmast.Rows[0]["START_DATE"]) > default(DateTime)))
                                        {
                                            pgObj.STARTDATE = Convert.ToDateTime(dtpgmast.Rows[0]["START_DATE"]);
                                            bFormulaStart = true;
                                        }

                                        if (dtpgmast.Rows[0]["END_DATE"] != DBNull.Value && (Convert.ToDateTime(dtpgmast.Rows[0]["END_DATE"]) > default(DateTime)))
                                        {
                                            pgObj.ENDDATE = Convert.ToDateTime(dtpgmast.Rows[0]["END_DATE"]);
                                            bFormulaStart = true;
                                        }
                                    }
                                    else
                                    {
                                        // With no min/max row, the master lookup uses the year of
                                        // the saved period instead of j. YEAR is set back to j
                                        // before the calendar is built.
                                        pgObj.YEAR = Convert.ToInt32(obj.Period.Year);
                                    }

                                    dtpgmast = new DataTable();
                                    dtpgmast = ImportDAL.LOAD_PG_MASTER(pgObj, MyConn);

                                    if (dtpgmast != null && dtpgmast.Rows.Count > 0)
                                    {
                                        DataRow dr = dtpgmast.Rows[0];

                                        pgObj.DAILYRATEFORMULA = dr["DAILYRATEFORMULA"].ToString();
                                        pgObj.NPLFORMULA = dr["NPLFORMULA"].ToString();
                                        pgObj.HOURWORKPERYEAR = dr["HOURWORKPERYEAR"].ToString() != string.Empty ? Convert.ToDouble(dr["HOURWORKPERYEAR"]) : 0;
                                        pgObj.DAYWORKPERWEEK = dr["DAYWORKPERWEEK"].ToString() != string.Empty ? Convert.ToDouble(dr["DAYWORKPERWEEK"]) : 0;
                                        // TOTALDAY controls how many DAYn columns (7 to 10) form
                                        // one cycle of the work pattern below.
                                        pgObj.TOTALDAY = Convert.ToInt16(dr["TOTALDAY"]);
                                        if (!bFormulaStart)
                                        {
                                            pgObj.STARTDATE = Convert.ToDateTime(dr["STARTDATE"]);
                                            pgObj.ENDDATE = Convert.ToDateTime(dr["ENDDATE"]);
                                        }
                                    }

                                    // The start and end dates are moved into year j with the same
                                    // month and day, for example a 2023 master range of 01-Jan to
                                    // 31-Dec gives 01-Jan-j to 31-Dec-j.
                                    pgObj.STARTDATE = new DateTime(j, pgObj.STARTDATE.Month, pgObj.STARTDATE.Day);
                                    pgObj.ENDDATE = new DateTime(j, pgObj.ENDDATE.Month, pgObj.ENDDATE.Day);

                                    CALENDAR_OBJ calObj = new CALENDAR_OBJ();
                                    calObj.DATE = pgObj.STARTDATE;

                                    pgObj.EMP_NO = obj.No;
                                    pgObj.YEAR = j;

                                    // A calendar is generated only for a year in which the
                                    // employee has no calendar rows.
                                    if (ImportDAL.LoadCountEmpCld(obj.No, j, MyConn) == 0)
                                    {
                                        if (pgObj.STARTDATE.Year > 1900)
                                            ImportDAL.DELETE_EMPCLD_BY_DATE_EMPNO(pgObj, MyConn);
                                        dtpg = ImportDAL.LOAD_EMP_PG_DETIAL(pgObj, MyConn);
                                        #region working
                                        List<string> listWork = new List<string>();
                                        // Every detail row adds one cycle of work codes, so two
                                        // weekly rows with TOTALDAY 7 give a list of 14 codes in
                                        // row order.
                                        for (int i = 0; i < dtpg.Rows.Count; i++)
                                        {
                                            listWork.Add(dtpg.Rows[i]["DAY1"].ToString().Trim());
                                            listWork.Add(dtpg.Rows[i]["DAY2"].ToString().Trim());
                                            listWork.Add(dtpg.Rows[i]["DAY3"].ToString().Trim());
                                            listWork.Add(dtpg.Rows[i]["DAY4"].ToString().Trim());
                                            listWork.Add(dtpg.Rows[i]["DAY5"].ToString().Trim());
                                            listWork.Add(dtpg.Rows[i]["DAY6"].ToString().Trim());
                                            listWork.Add(dtpg.Rows[i]["DAY7"].ToString().Trim());
                                            if (pgObj.TOTALDAY >= 8)
                                            {
                                                listWork.Add(dtpg.Rows[i]["DAY8"].ToString().Trim());
                                            }
                                            if (pgObj.TOTALDAY >= 9)
                                            {
                                                listWork.Add(dtpg.Rows[i]["DAY9"].ToString().Trim());
                                            }
                                            if (pgObj.TOTALDAY == 10)
                                            {
                                                listWork.Add(dtpg.Rows[i]["DAY10"].ToString().Trim());
                                            }
                                        }

                                        // The walk through the work codes begins at the calendar
                                        // object's DAY_OF_WEEK_START index and wraps to 0 after
                                        // the last entry. With 14 codes, index 13 is followed by
                                        // 0.
                                        int dayOfWeek = calObj.DAY_OF_WEEK_START;
                                        DateTime calnewdate = calObj.DATE;
                                        while (calObj.DATE <= pgObj.ENDDATE)
                                        {
                                            calObj.WORKCODE = listWork[dayOfWeek];
                                            if (dayOfWeek >= listWork.Count - 1)
                                                dayOfWeek = 0;
                                            else
                                                dayOfWeek++;
                                            calObj.EMP_NO = obj.No;
                                            // The loop condition tests the previous date, so the
                                            // inner check stops the insert for the one extra date
                                            // past ENDDATE. Each day from STARTDATE to ENDDATE is
                                            // written once.
                                            calObj.DATE = calnewdate;
                                            if (calObj.DATE <= pgObj.ENDDATE)
                                            {
                                                ImportDAL.INSERT_EMP_CLD(calObj, MyConn);
                                            }
                                            calnewdate = calnewdate.AddDays(1);
                                        }
                                        #endregion
                                    }
                                }
                                #endregion
                            }
                        }

                        // Emp-serv rows are regenerated for each copied year, oldest first, using
                        // that year's January to December range. Cost centres are then initialised
                        // once for all of them.
                        if (listPgYear != null && listPgYear.Count > 0)
                        {
                            for (int i = listPgYear[listPgYear.Count - 1]; i <= listPgYear[0]; i++)
                            {
                                obj.StartYear = new Period() { Year = i.ToString(), Month = "01" };
                                obj.EndYear = new Period() { Year = i.ToString(), Month = "12" };

                                GenereateEmpServForNextYear(obj, accesstoken);
                            }
                        }
                        else
                        {
                            // Only the last payment year range set above is regenerated here.
                            // Adding its year makes the list non-empty, so the check below also
                            // passes.
                            GenereateEmpServForNextYear(obj, accesstoken);
                            listPgYear.Add(Convert.ToInt32(obj.EndYear.Year));
                            empCostCenterBAL.InitializeEmpCostCenterByEmpNo(obj.No, Year, listPgYear, accesstoken);
                        }

                        if (listPgYear != null && listPgYear.Count > 0)
                        {
                            empCostCenterBAL.InitializeEmpCostCenterByEmpNo(obj.No, Year, listPgYear, accesstoken);
                        }
                    }
                }

                // The audit routines compare the snapshot taken at the start with the data as it
                // is now. The LAP variant logs "T" for a new exit record and "U" for an update.
                if (accesstoken.Customize_Company == "RES")
                {
                    ProcessAuditForKnow(obj.No, accesstoken.User.UserID, "EMPLOYEE", dtRecordInserted, MyConn);
                }
                if (obj.AutoID == 0)
                {
                    if (accesstoken.Customize_Company == "LAP")
                    {
                        ProcessAuditForLap(obj.No, accesstoken.User.UserID, "EMPLOYEE", "T", null, MyConn);
                    }
                }
                else
                {
                    if (accesstoken.Customize_Company == "LAP")
                    {
                        ProcessAuditForLap(obj.No, accesstoken.User.UserID, "EMPLOYEE", "U", dtRecordInserted, MyConn);
                    }
                }


                if (EmsApproval == "Y")
                {
                    // For a newly inserted record, the current audit data is read again and the
                    // new TERMINATION ID is appended to the search list. This gives the approval
                    // audit a key to the row just created.
                    if (terId > 0)
                    {
                        data = new DataTable();
                        dtx = GetExistingDataByAuditSetting(obj.No, "Exit Record", accesstoken.User.Role, null, ref data, ref bManualGetData, MyConn);
                        sb.ColumnName = "ID";
                        sb.ColumnValue = terId.ToString();
                        sb.TableName = "TERMINATION";
                        lstsb.Add(sb);
                    }
                    ProcessAuditForApprovalStandard(dtx, data, lstsb, obj.No, "Exit Record", false, accesstoken.User.UserID, bManualGetData, accesstoken.IsEmsApprovalAdmin, MyConn);
                }

                // Commits only when this call began the transaction; a joined transaction is left
                // for its owner to commit.
                if (bTrans)
                {
                    MyConn.TransCommit();
                }


            }
            catch (Exception ex)
            {

                // Any failure rolls back on the shared connection and is rethrown.
                MyConn.TransRollback();
                throw ex;
            }
            finally
            {
                if (bTrans)
                {
                    CloseDB();
                }
                dal = null;
                eprogresiondal = null;
                emplmntDAL = null;
                terminationDAL = null;
                // Runs after commit or rollback and after the connection is closed. A caller that
                // catches this exception has to allow for the exit record already being saved.
                if (sFinalAlertMessage != "")
                {
                    throw new Exception(sFinalAlertMessage);
                }
            }
        }

        /// <summary>
        /// Rewrites the employee's emp-serv rows for every period from obj.StartYear to
        /// obj.EndYear, copying the employee's latest emp-serv record. Only the period,
        /// status-update time and computed age differ from one copy to the next.
        /// </summary>
        protected void GenereateEmpServForNextYear(Employee obj, BO.AccessToken accesstoken)
        {
            DbToken stkn = MiscBAL.initsqlserverDbToken(accesstoken);
            EmpServDAL empservDAL = new EmpServDAL();
            EmployeeDAL dal = new EmployeeDAL();
            DataTable dtEmpServ = new DataTable();
            Period yearFrom = new Period();
            Period yearTo = new Period();
            bool bTrans = false;
            try
            {
                // Opens and owns a transaction only without an existing MyConn. Called from
                // SaveTerminationRecord, it shares that connection and transaction.
                if (MyConn == null)
                {
                    bTrans = true;
                    OpenDB(stkn);
                    MyConn.IsEncrypt = accesstoken.IsEncrypt;
                    MyConn.TransBegin();
                }
                else
                    MyConn.IsEncrypt = accesstoken.IsEncrypt;
                PeriodBAL pBAL = new PeriodBAL(MyConn);
                List<Period> piOutput = new List<Period>();
                // The periods come back in order, so the first and last entries bound the delete
                // below, for example 2025-01 and 2025-12 for a one-year range.
                piOutput = pBAL.PeriodInYearRange(obj.StartYear, obj.EndYear);

                //SELECT BASED ON LATEST RECORD FOUND IN EMP-SERV
                obj.DateOfBirth = dal.LoadDOBbyCode(obj, MyConn);

                DataTable dtLatestRecord = empservDAL.LoadLatestRecordByEmpNo(obj, MyConn);
                // With no existing emp-serv record there is nothing to copy, and the method
                // returns before deleting anything.
                if (dtLatestRecord == null || dtLatestRecord.Rows.Count == 0)
                    return;
                if (piOutput.Count > 0)
                {
                    empservDAL.DeleteEmpServByPeriodFromTo(piOutput[0].Value, piOutput[piOutput.Count - 1].Value, obj.No, MyConn);
                }

                for (int i = 0; i < piOutput.Count; i++)
                {
                    // Every period is built from the same latest row. Empty numeric and date
                    // columns become 0 or default(DateTime) instead of failing conversion.
                    DataRow drP = dtLatestRecord.Rows[0];
                    BO.EmployeeProgression eprogresionBO = new BO.EmployeeProgression(obj);
                    eprogresionBO.Employee.Period.Value = piOutput[i].Value;

                    eprogresionBO.Code = drP["CODE"].ToString().Trim();
                    eprogresionBO.Newslary = string.IsNullOrEmpty(drP["NEW_SALARY"].ToString()) ? 0 : Convert.ToDouble(drP["NEW_SALARY"]);
                    eprogresionBO.Oldsalary = string.IsNullOrEmpty(drP["OLD_SALARY"].ToString()) ? 0 : Convert.ToDouble(drP["OLD_SALARY"]);
                    eprogresionBO.Incrementsalary = string.IsNullOrEmpty(drP["INCREMENT_SALARY"].ToString()) ? 0 : Convert.ToDouble(drP["INCREMENT_SALARY"]);
                    // Requires the progression's employee to have at least one cost centre entry,
                    // because index 0 is written directly.
                    eprogresionBO.Employee.EmployeeCostCentre[0].CostCentre.Value = drP["COST_CENTRE"].ToString();
                    eprogresionBO.Employee.Category.Value = drP["CATEGORY"].ToString();
                    eprogresionBO.Employee.Department.Value = drP["DEPARTMENT"].ToString();
                    eprogresionBO.Employee.Occupation.Value = drP["OCCUPATION"].ToString();
                    eprogresionBO.Employee.Section.Value = drP["SECTION"].ToString();
                    eprogresionBO.Employee.Division.Value = drP["DIVISION"].ToString();
                    eprogresionBO.Employee.Grade.Value = drP["GRADE"].ToString();
                    eprogresionBO.GrossWage = string.IsNullOrEmpty(drP["GROSS_WAGE"].ToString()) ? 0 : Convert.ToDouble(drP["GROSS_WAGE"]);
                    eprogresionBO.Status_update = DateTime.Now;


                    eprogresionBO.Employee.EmpStatus = drP["EMP_STATUS"].ToString();
                    eprogresionBO.Employee.LengthOfServiceYear = !string.IsNullOrEmpty(drP["LEN_OF_SVS_YRS"].ToString()) ? Convert.ToDouble(drP["LEN_OF_SVS_YRS"]) : 0;
                    eprogresionBO.Employee.LengthOfServiceMonth = !string.IsNullOrEmpty(drP["LEN_OF_SVS_MTH"].ToString()) ? Convert.ToDouble(drP["LEN_OF_SVS_MTH"]) : 0;

                    eprogresionBO.PayeffectiveDate = !string.IsNullOrEmpty(drP["EFFECTIVE_DATE"].ToString()) ? Convert.ToDateTime(drP["EFFECTIVE_DATE"]) : default(DateTime);
                    eprogresionBO.ProgressionDate = !string.IsNullOrEmpty(drP["PAYMENT_DATE"].ToString()) ? Convert.ToDateTime(drP["PAYMENT_DATE"]) : default(DateTime);

                    eprogresionBO.Employee.Company.Code = drP["COMPANY"].ToString();
                    eprogresionBO.Employee.JobGrade.Value = drP["JOB_GRADE"].ToString();

                    eprogresionBO.OldCategory = drP["OLD_CATEGORY"].ToString();
                    eprogresionBO.OldDepartment = drP["OLD_DEPARTMENT"].ToString();
                    eprogresionBO.OldCompany = drP["OLD_COMPANY"].ToString();
                    eprogresionBO.OldSection = drP["OLD_SECTION"].ToString();
                    eprogresionBO.OldCostCenter = drP["OLD_COST_CENTRE"].ToString();

                    eprogresionBO.OldCode = drP["OLD_PROGRESSION"].ToString();
                    eprogresionBO.OldScale = drP["OLD_SCALE"].ToString().Trim();
                    eprogresionBO.OldOccupation = drP["OLD_OCCUPATION"].ToString();
                    eprogresionBO.OldJobGrade = drP["OLD_JOBGRADE"].ToString();
                    eprogresionBO.OldGrade = drP["OLD_GRADE"].ToString();

                    eprogresionBO.Employee.ReJoinCreationDate = !string.IsNullOrEmpty(drP["REJOIN_CREATION_DATE"].ToString()) ? Convert.ToDateTime(drP["REJOIN_CREATION_DATE"]) : default(DateTime);
                    eprogresionBO.Employee.NewHiredCreationDate = !string.IsNullOrEmpty(drP["NEWHIRE_CREATION_DATE"].ToString()) ? Convert.ToDateTime(drP["NEWHIRE_CREATION_DATE"]) : default(DateTime);
                    eprogresionBO.Employee.ResignCreationDate = !string.IsNullOrEmpty(drP["RESIGN_CREATION_DATE"].ToString()) ? Convert.ToDateTime(drP["RESIGN_CREATION_DATE"]) : default(DateTime);

                    // Set on obj before GetAgeByDOB, which receives obj, so the age for each
                    // period is computed with that period already in place.
                    obj.Progression.EffectivePeriod = piOutput[i].Value;
                    eprogresionBO.Employee.Myage = GetAgeByDOB(obj, accesstoken);


                    empservDAL.InsertEmpServAll(eprogresionBO, MyConn);
                }


                // As in the caller, only a transaction opened here is committed and only a
                // connection opened here is closed.
                if (bTrans)
                {
                    MyConn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (bTrans)
                {
                    CloseDB();
                }
                empservDAL = null;
            }
        }
    }
}
