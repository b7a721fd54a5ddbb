/*
 * Runs the start-of-year set-up of payroll data for a target year and records it in audit rows.
 * InitializeNewYear reads the flags on BO.Initialize and calls the matching DAL and BAL
 * initializers in a fixed order, then InsertAudit. InitializePayGroup builds monthly PGRP_TRX
 * periods for each pay group of the year, and InitializeCalendar regenerates one employee's
 * calendar. InitializeNewYear, InsertAudit, InitializePayGroup and InitializeCalendar first check
 * zo. When it is null they open a DbConnect, begin a transaction and store it in zo, then commit,
 * roll back on an exception, close it and set zo back to null. When zo is already set they join it
 * and leave the commit to their caller.
 */
using Lorrerex.DbUtil;
using System;
using Lorrerex.eSolution.ePayroll.DAL;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class InitializeNewYearBAL : BaseBAL, IInitializeNewYearBAL
    {
        public InitializeNewYearBAL()
        {
        }

        public InitializeNewYearBAL(DbConnect dbconnect)
            : base(dbconnect)
        {
        }

        /// <summary>
        /// Each step runs only when its flag on objInitial is set, except the Indonesia income-tax
        /// step, which depends only on the country. Audit rows are written last, inside the same
        /// transaction as the data.
        /// </summary>
        public void InitializeNewYear(BO.Country country, BO.Initialize objInitial, BO.AccessToken accesstoken)
        {
            // objPeriod carries IniYear, the year being set up, and is passed to every initializer
            // below.
            BO.Period objPeriod = objInitial.Period;
            System.Data.DataTable dtPayGroup = new System.Data.DataTable();
            System.Data.DataTable dtEmpNo = new System.Data.DataTable();

            PayGroupMasterDAL objPayGroupMasterDAL = new PayGroupMasterDAL();
            EmployeeDAL objEmpDAL = new EmployeeDAL();
            EmployeePaygroupDetailDAL objEmpPgDetailDAL = new EmployeePaygroupDetailDAL();
            CpfDAL objCpfDAL = new CpfDAL();
            FWLevyDAL objLevyDAL = new FWLevyDAL();
            AllowanceDAL objAllwDAL = new AllowanceDAL();
            LeaveSetDAL objLeaveSetDAL = new LeaveSetDAL();
            ExchangeRateDAL objExRateDAL = new ExchangeRateDAL();
            CompanyCountryLockDAL objCompanyLockDAL = new CompanyCountryLockDAL();
            EmpServDAL objEmpservDAL = new EmpServDAL();
            SdfDAL objSDFDAL = new SdfDAL();
            IncomeTaxDAL objItDAL = new IncomeTaxDAL();
            // The token is used only if this method has to open its own connection below.
            DbToken driToken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool bIsDbTrans = false;

            try
            {
                // bIsDbTrans marks this call as the owner of the connection and transaction, so
                // only the owner commits, rolls back and closes in the steps below.
                if (zo == null)
                {
                    bIsDbTrans = true;
                    zo = new DbConnect();
                    zo.OpenConnection(driToken);
                    zo.TransBegin();
                }

                // These BALs receive zo, so their work runs on the same connection and transaction
                // instead of opening their own.
                PayGroupBAL objPayGroupBAL = new PayGroupBAL(zo);
                EmployeeBAL objEmpBAL = new EmployeeBAL(zo);
                EmployeeCostCentreBAL objCostCentreBAL = new EmployeeCostCentreBAL(zo);

                if (objInitial.bIniPayGorup)
                {
                    // Runs before the calendar step, which reads the pay groups of the year
                    // through the same connection.
                    objPayGroupBAL.InitializePayGroup(objPeriod, accesstoken);
                    objEmpPgDetailDAL.InitializeEmpPayGroupDetails(objPeriod, zo);
                }

                if (objInitial.bIniEmpCld)
                {
                    BO.PayGroup pg;
                    // For each pay group of the year, every employee in it gets a calendar
                    // generated for IniYear. When no pay groups are found, no calendars are
                    // generated and no error is raised.
                    dtPayGroup = objPayGroupMasterDAL.GetPayGroupByYear(objPeriod, zo);

                    for (int index = 0; index < dtPayGroup.Rows.Count; index++)
                    {
                        pg = new BO.PayGroup();
                        pg.Code = dtPayGroup.Rows[index]["PAYGROUP"].ToString().Trim();
                        pg.Period.IniYear = objPeriod.IniYear;
                        dtEmpNo = objEmpDAL.GetEmployeeByPayGroup(pg, zo);

                        foreach (System.Data.DataRow dr in dtEmpNo.Rows)
                        {
                            BO.Employee emp = new BO.Employee();
                            emp.No = dr["EMP_NO"].ToString();
                            emp.PayGroup.Code = pg.Code;
                            emp.PayGroup.Period.Year = objPeriod.IniYear.ToString();
                            objEmpBAL.GenerateEmployeeCalendar(emp, accesstoken);
                        }
                    }
                }

                    // Country is matched as an exact upper-case string, so any other spelling
                    // skips the CPF and levy steps.
                    if (objInitial.Query.Country == "SINGAPORE")
                    {
                        if (objInitial.bIniCpfLevy)
                        {
                            // CPF set-up depends on the year. 2010 or earlier calls
                            // InitializeCPFNEW, 2011, 2012 and 2016 onward call InitializeCPFNEW2,
                            // and 2013 to 2015 make no CPF call. Levy set-up runs only from 2016,
                            // so 2016 calls both InitializeCPFNEW2 and InitializeFWLLevy.
                            if (objPeriod.IniYear <= 2010)
                            {
                                objCpfDAL.InitializeCPFNEW(objPeriod, zo);
                            }
                            else if (objPeriod.IniYear == 2013 || objPeriod.IniYear == 2014 || objPeriod.IniYear == 2015)
                            {

                            }
                            else if (objPeriod.IniYear > 2010)
                            {
                                objCpfDAL.InitializeCPFNEW2(objPeriod, zo);
                            }

                            if (objPeriod.IniYear > 2015)
                            {
                                objLevyDAL.InitializeFWLLevy(objPeriod, zo);
                            }
                        }
                }

                // Runs whenever the query country is Indonesia, with no flag check.
                if (objInitial.Query.Country == "INDONESIA")
                {
                    objItDAL.InitializeIncomeTax(objPeriod, zo);
                }

                if (objInitial.bIniAllownace)
                {
                    objAllwDAL.InitializeAllowance(objPeriod, zo);
                }

                if (objInitial.bIniEmpCostCenter)
                {
                    objCostCentreBAL.InitializeEmpCostCenter(objPeriod, accesstoken);
                }

                // The misc flag covers four separate initializers: leave sets, exchange rates,
                // company country locks and SDF. Only the lock step also takes the country.
                if (objInitial.bIniMisc)
                {
                    objLeaveSetDAL.InitializeLeaveSet(objPeriod, zo);
                    objExRateDAL.InitializeExchangeRate(objPeriod, zo);
                    objCompanyLockDAL.InitializeLockPeriodCompany(country, objPeriod, zo);
                    objSDFDAL.InitializeSDF(objPeriod, zo);
                }

                if (objInitial.bIniEmpServ)
                {
                    // The employee list is read before InitializeDelete runs for the year, and the
                    // loop then works from that list.
                    dtEmpNo = objEmpDAL.GetInitializeEmployee(objPeriod, zo);
                    objEmpservDAL.InitializeDelete(objPeriod, zo);
                                            
                    for (int index = 0; index < dtEmpNo.Rows.Count; index++)
                    {
                        BO.Employee emp = new BO.Employee();
                        emp.No = dtEmpNo.Rows[index]["EMP_NO"].ToString();
                        emp.PayGroup.Code = dtEmpNo.Rows[index]["PAY_GROUP"].ToString();
                        emp.StartYear.Year = objPeriod.IniYear.ToString();
                        emp.EndYear.Year = objPeriod.IniYear.ToString();
                        // Period is the year followed by "01", so IniYear 2025 gives "202501".
                        // Start and end years are both the initialized year.
                        emp.Period.Value = objPeriod.IniYear.ToString() + "01";
                        objEmpBAL.GenerateEmpServe(emp, accesstoken);
                    }
                }

                // Called before the commit so the audit rows share this transaction. InsertAudit
                // finds zo already set and does not open its own connection.
                this.InsertAudit(objInitial, accesstoken);

                if (bIsDbTrans) zo.TransCommit();
            }
            catch (System.Exception exp)
            {
                // Only the owning call rolls back. When zo came from a caller, the exception is
                // rethrown and the caller decides.
                if (bIsDbTrans) zo.TransRollback();
                throw exp;
            }
            finally
            {
                // Clearing zo lets the next call on this instance open a fresh connection.
                if (bIsDbTrans)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Writes one audit row per table name for each set flag, reusing one BO.Audit object and
        /// changing only TableName between inserts. OldValue is Period.Year and NewValue is the
        /// initialized year, so Year "2024" and IniYear 2025 give OldValue "2024" and NewValue
        /// "2025".
        /// </summary>
        public void InsertAudit(BO.Initialize obj, BO.AccessToken accesstoken)
        {
            DbToken driToken = MiscBAL.initsqlserverDbToken(accesstoken);
            bool bIsDbTrans = false;

            try
            {
                // IsEncrypt is copied from the token whether zo was passed in or opened here.
                if (zo != null) zo.IsEncrypt = accesstoken.IsEncrypt;

                if (zo == null)
                {
                    bIsDbTrans = true;
                    zo = new DbConnect();
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.OpenConnection(driToken);
                    zo.TransBegin();
                }
                AuditDAL objDAL = new AuditDAL();
                BO.Audit objAudit = new BO.Audit();
                objAudit.NewValue = obj.Period.IniYear.ToString();
                objAudit.OldValue = obj.Period.Year;
                objAudit.Operation = "INSERT";
                objAudit.Description = "INITIALIZE NEW YEAR";
                objAudit.TranStamp = DateTime.Now;
                objAudit.User.UserID = accesstoken.User.UserID;
                objAudit.Otherdesciption = "";
                objAudit.FieldName = "";
                objAudit.Period.Value = obj.Period.Value;
                objAudit.Cycle.Code = obj.Cycle.Code;

                if (obj.bIniEmpCld)
                {
                    objAudit.TableName = "EMP_CLD";
                    objDAL.Insert(objAudit, zo);
                }
                if (obj.bIniAllownace)
                {
                    objAudit.TableName = "ALLOWNCE";
                    objDAL.Insert(objAudit, zo);
                }

                // With the CPF flag set, a CPFNEW2 row is written only for years after 2013, while
                // a FW_LEVY row is written for every year.
                if (obj.bIniCpfLevy)
                {
                    if (obj.Period.IniYear > 2013)
                    {
                        objAudit.TableName = "CPFNEW2";
                        objDAL.Insert(objAudit, zo);
                    }
                    objAudit.TableName = "FW_LEVY";
                    objDAL.Insert(objAudit, zo);
                }
                if (obj.bIniEmpCostCenter)
                {
                    objAudit.TableName = "COSTCTR";
                    objDAL.Insert(objAudit, zo);
                }
                if (obj.bIniEmpServ)
                {
                    objAudit.TableName = "EMPSERV";
                    objDAL.Insert(objAudit, zo);
                }
                // One row for each of the four tables set up by the misc step in
                // InitializeNewYear.
                if (obj.bIniMisc)
                {
                    objAudit.TableName = "LEAVESET";
                    objDAL.Insert(objAudit, zo);

                    objAudit.TableName = "EXRATE";
                    objDAL.Insert(objAudit, zo);

                    objAudit.TableName = "COMPANIES_COUNTRIES_LOCK";
                    objDAL.Insert(objAudit, zo);

                    objAudit.TableName = "SDF";
                    objDAL.Insert(objAudit, zo);
                }

                // Four rows are written under the pay-group flag, one per table name below.
                if (obj.bIniPayGorup)
                {
                    objAudit.TableName = "PayGroupMaster";
                    objDAL.Insert(objAudit, zo);

                    objAudit.TableName = "PayGroupDetails";
                    objDAL.Insert(objAudit, zo);

                    objAudit.TableName = "PGRP_TRX";
                    objDAL.Insert(objAudit, zo);

                    objAudit.TableName = "EMPLOYEEPAYGROUPDETAILS";
                    objDAL.Insert(objAudit, zo);
                }

                if (bIsDbTrans) zo.TransCommit();
            }
            catch (System.Exception exc)
            {
                if (bIsDbTrans) zo.TransRollback();
                throw exc;
            }
            finally
            {
                if (bIsDbTrans)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }
        }

        /// <summary>
        /// Returns a DataSet holding the year's pay groups and the employee list from
        /// GetInitializeEmployee, using zo as it stands without opening a connection. The tables
        /// added are the ones the DAL returns, so the names given to the two new tables above do
        /// not carry into the result.
        /// </summary>
        public System.Data.DataSet LoadInitilizeData(BO.Country country, BO.Initialize obj, BO.AccessToken accesstoken)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            System.Data.DataTable dt = new System.Data.DataTable("dt_paygroup");
            System.Data.DataTable dtEmpNo = new System.Data.DataTable("dt_empNo");
            PayGroupMasterDAL objDAL = new PayGroupMasterDAL();
            EmployeeDAL objEmpDAL = new EmployeeDAL();

            try
            {
                dt = objDAL.GetPayGroupByYear(obj.Period, zo);
                dtEmpNo = objEmpDAL.GetInitializeEmployee(obj.Period, zo);
                ds.Tables.Add(dt);
                ds.Tables.Add(dtEmpNo);
            }
            catch (System.Exception exp)
            {
                throw exp;
            }
            finally
            {
                dt.Dispose();
                dtEmpNo.Dispose();
            }
            return ds;
        }

        /// <summary>
        /// Rebuilds the pay-group master and details for the year. For each pay group it deletes
        /// the old PGRP_TRX rows and writes up to 12 monthly periods, each split into a 15-day
        /// first half and a second half running to the month end. It then initializes employee
        /// pay-group details and returns true whenever no exception is thrown.
        /// </summary>
        public bool InitializePayGroup(BO.Initialize obj, BO.AccessToken accesstoken)
        {
            DbToken driToken = MiscBAL.initsqlserverDbToken(accesstoken);
            PayGroupMasterDAL objDAL = new PayGroupMasterDAL();
            PayGroupDetailDAL objPayGroupDetailDal = new PayGroupDetailDAL();
            PayGroupTrxDAL objPgTrxDal = new PayGroupTrxDAL();
            EmployeePaygroupDetailDAL objEmpPgDetailDAL = new EmployeePaygroupDetailDAL();
            DateTime dtFirst = new DateTime();
            DateTime dtMid = new DateTime();
            DateTime dtStart = new DateTime();
            DateTime dtEnd = new DateTime();
            string szPayGroup = "";
            int ysYear = 0;
            int WorkDay1 = 0;
            int WorkDay2 = 0;
            int iMonth = 1;
            System.Data.DataTable dtPayGroup = new System.Data.DataTable();
            bool bIsDbTrans = false;

            try
            {
                if (zo == null)
                {
                    bIsDbTrans = true;
                    zo = new DbConnect();
                    zo.OpenConnection(driToken);
                    zo.TransBegin();
                }

                objDAL.InitializePayGroupMaster(obj.Period, zo);
                objPayGroupDetailDal.InitializePayGroupDetails(obj.Period, zo);

                dtPayGroup = objDAL.GetPayGroupByYear(obj.Period, zo);

                for (int cnt = 0; cnt < dtPayGroup.Rows.Count; ++cnt)
                {
                    BO.PayGroup pg = new BO.PayGroup();
                    iMonth = 1;
                    WorkDay1 = 0;
                    WorkDay2 = 0;
                    ysYear = System.Convert.ToInt32(dtPayGroup.Rows[cnt]["YEAR"]);
                    szPayGroup = dtPayGroup.Rows[cnt]["PAYGROUP"].ToString().Trim();
                    dtStart = System.Convert.ToDateTime(dtPayGroup.Rows[cnt]["STARTDATE"]);
                    dtEnd = System.Convert.ToDateTime(dtPayGroup.Rows[cnt]["ENDDATE"]);

                    pg.Code = szPayGroup;
                    pg.Period.IniYear = ysYear;
                    // Old periods for this pay group and year are deleted before the inserts
                    // below.
                    objPgTrxDal.DeletePGRP_TRXByYearAndPayGroup(pg, zo);

                    // For a STARTDATE of 1 Jan 2025, the first half ends 15 Jan (start plus 14
                    // days). The second half ends 31 Jan (one month later minus one day).
                    dtFirst = dtStart.AddDays(14);
                    dtMid = dtStart.AddMonths(1).AddDays(-1);

                    while (dtStart <= dtEnd)
                    {
                        // Both loops count calendar days inclusively, with no weekends left out.
                        // For January 2025, WorkDay1 is 15 (1 to 15 Jan), WorkDay2 is 16 (16 to 31
                        // Jan) and TotalDay is 31.
                        for (DateTime index = dtStart; index <= dtFirst; index = index.AddDays(1))
                        {
                            WorkDay1++;
                        }

                        for (DateTime index = dtFirst.AddDays(1); index <= dtMid; index = index.AddDays(1))
                        {
                            WorkDay2++;
                        }

                        pg = new BO.PayGroup();
                        pg.Code = szPayGroup;
                        pg.Period.IniYear = ysYear;
                        // sPeriod is the year and the two-digit month, so 2025 and month 3 give
                        // "202503".
                        pg.Period.sPeriod = ysYear.ToString() + iMonth.ToString().PadLeft(2, '0');
                        pg.StartDate = dtStart;
                        pg.MidDate = dtFirst;
                        pg.EndDate = dtMid;
                        pg.WorkDay1 = WorkDay1;
                        pg.WorkDay2 = WorkDay2;
                        pg.TotalDay = WorkDay1 + WorkDay2;
                        pg.Weeknumber = 0;

                        objPgTrxDal.Insert(pg, zo);

                        // The next period, February 2025, runs 1 to 15 Feb and 16 to 28 Feb,
                        // giving 15 and 13 days. Both boundaries are capped at ENDDATE, so a year
                        // ending mid-month gets a shortened last period.
                        dtStart = dtStart.AddMonths(1);
                        dtFirst = dtStart.AddDays(14);

                        if (dtFirst > dtEnd) dtFirst = dtEnd;

                        dtMid = dtStart.AddMonths(1);
                        dtMid = dtMid.AddDays(-1);

                        if (dtMid > dtEnd) dtMid = dtEnd;

                        iMonth++;

                        // At most 12 periods are written per pay group. iMonth, WorkDay1 and
                        // WorkDay2 start again from their first values for the next pay group.
                        if (iMonth > 12)
                        {
                            iMonth = 1;
                            break;
                        }

                        WorkDay1 = 0;
                        WorkDay2 = 0;
                    }
                }

                // Runs after every pay group's PGRP_TRX rows are written, inside the same
                // transaction.
                objEmpPgDetailDAL.InitializeEmpPayGroupDetails(obj.Period, zo);

                if (bIsDbTrans) zo.TransCommit();
            }
            catch (System.Exception exp)
            {
                // When this method opened its own transaction, that transaction is rolled back on
                // error.
                if (bIsDbTrans) zo.TransRollback();
                throw exp;
            }
            finally
            {
                objDAL = null;
                objPayGroupDetailDal = null;
                objPgTrxDal = null;

                if (bIsDbTrans)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return true;
        }

        /// <summary>
        /// Regenerates the calendar for the single employee pg.Employee.No in pay group pg.Code for
        /// the initialized year, through an EmployeeBAL that shares zo. Returns true whenever no
        /// exception is thrown.
        /// </summary>
        public bool InitializeCalendar(BO.Initialize obj, BO.PayGroup pg, BO.AccessToken accesstoken)
        {
            DbToken driToken = MiscBAL.initsqlserverDbToken(accesstoken);
            BO.PayGroup boPg = new BO.PayGroup();
            bool bIsDbTrans = false;

            try
            {
                if (zo == null)
                {
                    bIsDbTrans = true;
                    zo = new DbConnect();
                    zo.OpenConnection(driToken);
                    zo.TransBegin();
                }

                EmployeeBAL objBalEmp = new EmployeeBAL(zo);

                boPg.Code = pg.Code;
                boPg.Period.IniYear = obj.Period.IniYear;

                BO.Employee objEmp = new BO.Employee();

                objEmp.No = pg.Employee.No;
                objEmp.PayGroup.Code = boPg.Code;
                objEmp.PayGroup.Period.Year = obj.Period.IniYear.ToString();

                objBalEmp.GenerateEmployeeCalendar(objEmp, accesstoken);

                if (bIsDbTrans) zo.TransCommit();
            }
            catch (System.Exception exp)
            {
                if (bIsDbTrans) zo.TransRollback();
                throw exp;
            }
            finally
            {
                if (bIsDbTrans)
                {
                    zo.CloseConnection();
                    zo = null;
                }
            }

            return true;
        }
    }
}
