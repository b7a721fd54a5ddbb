/*
 * Reactivates a resigned employee and runs every step through one database transaction. It first
 * finds the newest career row and applies the incoming progression, wage, resignation reset, leave
 * scheme, termination and IR21 changes. It then records the employment status and rebuilds the pay
 * group details, calendar and service records, plus one cost centre row per year in range. The
 * year handling follows the service period that GetYearFromEmpServ returns. When that period's
 * year is exactly one after the pay effective year, the first year is generated separately before
 * the common generation runs for the later year. Steps specific to LORREVEX and MALAYSIA are mixed
 * in, and an employee audit closes the run.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// The caller must supply obj with Progression, Period, PayGroup, EmpMisc, Employment and
        /// at least one EmployeeCostCentre entry filled in, because these are dereferenced without
        /// null checks.
        /// </summary>
        public void ReactivateResignedStaff(Employee obj, AccessToken accesstoken)
        {
            // The token built here serves OpenDB and the audit helpers, which take dbToken rather
            // than zo.
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dt = new DataTable();
            EmployeeDAL empDal = new EmployeeDAL();
            EmployeeProgressionDAL prosDal = new EmployeeProgressionDAL();
            EmployeeCostCentreDAL costCentreDal = new EmployeeCostCentreDAL();
            EmploymentDAL empLoymentDal = new EmploymentDAL();
            PayGroupDetailDAL payGroupDetailDal = new PayGroupDetailDAL();
            PayGroupTrxDAL payGroupTrxDal = new PayGroupTrxDAL();
            SQLDAL sqlDal = new SQLDAL();
            TerminationDAL terminationDal = new TerminationDAL();
            ESETUP0DAL sdal = new ESETUP0DAL();
            // bProcessTrans records whether this call opened the connection and began the
            // transaction, so only that call commits, rolls back and closes.
            bool bProcessTrans = false;
            // The entry period value is kept here because later steps change obj.Period, and it is
            // restored just before the final audit.
            string sPeriod = obj.Period.Value;

            try
            {
                // When zo is null at entry, OpenDB is called and TransBegin follows. Otherwise the
                // caller's zo is used as it stands, and the caller still owns the commit and the
                // close.
                if (zo == null)
                {
                    bProcessTrans = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                // IsEncrypt is set on both paths, so a zo passed in by the caller also follows the
                // token's encryption flag.
                if (zo != null) { zo.IsEncrypt = accesstoken.IsEncrypt; }
                PayGroupBAL payGroupBal = new PayGroupBAL(zo);

                // Both nested setup objects take the token's company code before any DAL call
                // receives obj.
                obj.Progression.Employee.Esetup0.Customize_Company = accesstoken.Customize_Company;
                obj.Esetup0.Customize_Company = accesstoken.Customize_Company;

                ESETUP0DAL esetup0DAL = new ESETUP0DAL();
                // The value is only ever compared to "1" further down. Any other value, including
                // an empty one, leaves the confirmation due update switched on.
                string donot_autofill_confirmation_on = esetup0DAL.LoadSetupParam(new ESetup0() { Category = "ePayroll", Param = "donot_autofill_confirmation_on" }, zo);

                string field = "SELECT TOP 1 ";
                // A null employee number becomes an empty string, so the filter is still formed.
                // Single quotes in the number are replaced by four quotes inside the already
                // doubled quoting.
                string where = "EMP_NO=''" + (obj.No ?? string.Empty).Replace("'", "''''") + "''";
                string ordby = "ORDER BY PAY_EFFECTIVE_DATE DESC, CAREERID DESC";
                string table = "EMP_PROS";
                // The ordering puts the row with the latest pay effective date first, and CAREERID
                // breaks ties between rows that share a date.
                DataTable dtLatestCareer = sqlDal.SelectAndInsertDynamically(field, table, where, ordby, zo);

                if (dtLatestCareer != null && dtLatestCareer.Rows.Count > 0)
                {
                    // This sets the newest career row as the target of UpdateEmpPros. If no row
                    // comes back, AutoID keeps whatever value the caller passed in.
                    obj.Progression.AutoID = Convert.ToInt32(dtLatestCareer.Rows[0]["CAREERID"]);
                }

                // Formatting the current date as a short date and parsing it back drops the time
                // part, leaving midnight of today.
                obj.Progression.CreationDate = Convert.ToDateTime(DateTime.Now.ToShortDateString());
                prosDal.UpdateEmpPros(obj.Progression, zo);
                // The employee's base wage is taken from Newslary on the progression that was just
                // saved.
                empDal.UpdateEmployeeBaseWageFromCareer(obj.No, obj.Progression.Newslary, zo);
                empDal.UpdateResignationReset(obj, zo);
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    // For LORREVEX, the pay type is derived from the employment type and
                    // occupation. A non-salaried employee is also switched to semi-monthly pay
                    // with a 50 percent mid-month share.
                    obj.PayType.Code = this.GetPayTypeByEmploymentType(obj.Progression.EmploymentType, obj.Occupation.Value);
                    if (!this.IsSalaryedEmployee(obj.Progression.EmploymentType))
                    {
                        obj.Is_semi_month = "T";
                        obj.MidMonthPercent = 50;
                    }
                }

                // Leave scheme work happens only when the caller flags it. Otherwise the
                // employee's leave scheme rows are left untouched.
                if (obj.bIsLeaveScheme == true)
                {
                    int iPk_Lv = 0;
                    LeaveBenefitScheme leaveBScheme = new LeaveBenefitScheme();
                    LeaveBenefitSchemeDAL leaveSchemeDal = new LeaveBenefitSchemeDAL();
                    leaveBScheme.Employee.No = obj.No;
                    leaveBScheme.LEAVE_SCHEME = obj.LeaveScheme;

                    // REINSTATE maps to action "C" and every other progression code maps to "N".
                    // Both clear OLD_LV_SCHEME.
                    if (obj.Progression.Code == "REINSTATE")
                    {
                        leaveBScheme.ActionCode = "C";
                        leaveBScheme.OLD_LV_SCHEME = string.Empty;
                    }
                    else
                    {
                        leaveBScheme.ActionCode = "N";
                        leaveBScheme.OLD_LV_SCHEME = string.Empty;
                    }
                    
                    // Outside LORREVEX the leave scheme row is always inserted. For LORREVEX it is
                    // inserted only when the code is not REINSTATE.
                    if ((obj.Progression.Code != "REINSTATE" && accesstoken.Customize_Company == "LORREVEX") ||
                                accesstoken.Customize_Company != "LORREVEX")
                    {
                        // The new leave scheme row is dated from the pay effective date, marked
                        // not deleted and typed "L".
                        leaveBScheme.LV_EFF_DATE = obj.Progression.PayeffectiveDate;
                        leaveBScheme.IS_DELETE = "0";
                        leaveBScheme.TYPE = "L";

                        // The key returned by the insert links the leave promote row to this
                        // scheme row through FK_LV.
                        iPk_Lv = leaveSchemeDal.InsertLeaveScheme(leaveBScheme, zo);

                        //leave promote 
                        LeaveBenefitScheme leavepromoteBScheme = new LeaveBenefitScheme();
                        LeavePromoteDAL leavepromoteDAL = new LeavePromoteDAL();

                        leavepromoteBScheme.LV_EFF_DATE = obj.Progression.PayeffectiveDate;
                        leavepromoteBScheme.Employee.No = leaveBScheme.Employee.No;
                        leavepromoteBScheme.LEAVE_SCHEME = leaveBScheme.LEAVE_SCHEME;
                        leavepromoteBScheme.FK_LV = iPk_Lv;
                        leavepromoteDAL.Insert(leavepromoteBScheme, zo);
                        // This audit is written only on the path where the scheme row was
                        // inserted.
                        AuditInsertLeaveBenefit(leaveBScheme, accesstoken, dbToken);
                    }
                    // For LORREVEX, a "C" action takes the pay effective date and an "N" action
                    // takes the default DateTime. The employee scheme is then updated only when
                    // the code is not REINSTATE; other clients keep their existing date.
                    if (accesstoken.Customize_Company == "LORREVEX")
                    {
                        if (leaveBScheme.ActionCode == "C")
                            leaveBScheme.LV_EFF_DATE = obj.Progression.PayeffectiveDate;
                        if (leaveBScheme.ActionCode == "N")
                            leaveBScheme.LV_EFF_DATE = new DateTime();
                        if (obj.Progression.Code != "REINSTATE")
                            empDal.UpdateLeaveScheme(leaveBScheme, zo);
                    }
                    else
                        empDal.UpdateLeaveSchemeNoChangeDate(leaveBScheme, zo);
                }
                // This runs after the leave scheme step, so the employee record is updated from
                // the career data whichever branch ran above.
                empDal.UpdateEmployeeFromCareer(obj, zo);
                terminationDal.UpdateTermination(obj.No, obj.Reason, zo);

                // Null values are turned into empty strings first so that the Trim calls below
                // cannot throw.
                if (obj.EmpMisc.IR21 == null) obj.EmpMisc.IR21 = string.Empty;
                if (obj.EmpMisc.IsIr21 == null) obj.EmpMisc.IsIr21 = string.Empty;

                // The flag is saved only when the two values differ after trimming. The audit then
                // stores IR21 as the old value and IsIr21 as the new one.
                if (obj.EmpMisc.IR21.Trim() != obj.EmpMisc.IsIr21.Trim())
                {
                    EmpMiscDAL empMiscDal = new EmpMiscDAL();
                    empMiscDal.UpdateIsIR21(obj.EmpMisc, zo);

                    Audit objAudit = new Audit();
                    objAudit.NewValue = obj.EmpMisc.IsIr21;
                    objAudit.OldValue = obj.EmpMisc.IR21;
                    objAudit.Operation = "UPDATE";
                    objAudit.Description = "Update from Activate Resigned Staff.";
                    objAudit.TranStamp = DateTime.Now;
                    objAudit.User.UserID = accesstoken.User.UserID;
                    objAudit.Empno = obj.No;
                    objAudit.Period.Value = obj.Period.Value;
                    objAudit.Cycle.Code = obj.Cycle.Code;
                    objAudit.TableName = "EMPMISC";
                    objAudit.FieldName = "IR21";
                    objAudit.User.UserID = accesstoken.User.UserID;
                    InsertAudit(objAudit, zo);
                }

                if (obj.Progression.Code == "REINSTATE")
                {
                    // Only REINSTATE and REJOIN set the status here. Any other code leaves
                    // Employment_status as the caller passed it, and the resign record insert
                    // below uses that status.
                    obj.Employment.Employment_status = "REINSTATE";
                }

                if (obj.Progression.Code == "REJOIN")
                {
                    obj.Employment.Employment_status = "REJOIN";
                }

                LoadEmploymentLatestAndInsertResignRecord(obj, accesstoken);

                //CONFIRMATION DUE UPDATE BASE ON HIRED DATE, INCREMENT MONTH START
                if (donot_autofill_confirmation_on != "1")
                {
                    // This runs unless the setup parameter read at the start is exactly "1".
                    empDal.UpdateConfirmOnDue(obj, zo);
                }
                //CONFIRMATION DUE UPDATE BASE ON HIRED DATE, INCREMENT MONTH END

                PayGroup paygrp = new PayGroup();
                // The freshly created PayGroup is replaced at once by obj.PayGroup, and the load
                // below may update paygrp through ref.
                paygrp = obj.PayGroup;
                payGroupBal.LoadPayGroupMasterByPayGroupAndYear(ref paygrp, accesstoken);
                obj.StartDate = paygrp.StartDate;
                obj.StartYear.Year = obj.PayGroup.Period.Year;
                obj.EndYear.Year = obj.PayGroup.Period.Year;

                // A start date before 1900, such as the default DateTime with year 1, is taken to
                // mean no pay group master exists for that year. The period year is then switched
                // to the year of LastupdateDate, the master is reloaded and pay details are
                // generated. Service records follow only if the calendar step returns a count
                // above zero.
                if (paygrp.StartDate.Year < 1900)
                {
                    obj.Period.Year = obj.Progression.LastupdateDate.Year.ToString();
                    payGroupBal.LoadPayGroupMasterByPayGroupAndYear(ref paygrp, accesstoken);
                    payGroupBal.GenerateEmployeePayGroupDetails(obj.PayGroup, accesstoken);
                    if (GenerateEmployeeCalendar(obj, accesstoken) > 0)
                    {
                        GenerateEmpServe(obj, accesstoken);
                    }
                }

                // REDMINE 2014-10-17 - looping by year from service date start year  until service date end year

                Period by = GetYearFromEmpServ(accesstoken);

                // Both years stay 0 when the service period is empty. In that case the later check
                // against the pay group year never passes.
                int iStartYear = 0;
                int iEndYear = 0;
                bool isGen2ndYear = false;
                DateTime sdpgrpStartDate = new DateTime();
                DateTime prevpgrpStartDate = new DateTime();
                DateTime pgrpStartDate = paygrp.StartDate;
                DateTime pgrpEndDate = paygrp.EndDate;
                // Only the first four characters of sPeriod are used as the year. A shorter or
                // non-numeric value makes Convert.ToInt16 throw, and the transaction is rolled
                // back.
                if (!string.IsNullOrEmpty(by.sPeriod))
                {
                    iStartYear = Convert.ToInt16(by.sPeriod.Substring(0, 4));
                    iEndYear = Convert.ToInt16(by.sPeriod.Substring(0, 4));
                    // Worked example: a service period starting "2015" with a pay effective date
                    // in 2014 gives a difference of 1. That switches on second-year mode, with
                    // iStartYear 2014 and iEndYear 2015. In every other case both years stay at
                    // 2015.
                    if (Convert.ToInt16(by.sPeriod.Substring(0, 4)) - obj.Progression.PayeffectiveDate.Year == 1)
                    {
                        isGen2ndYear = true;
                        by.sPeriod = obj.PayGroup.Period.Value;
                        iStartYear = obj.Progression.PayeffectiveDate.Year;
                        obj.IsGenerate2ndYear = true;
                    }
                    obj.EndYear = by;
                    // The first cost centre entry's period end is set to the service period value,
                    // which in second-year mode has just been replaced by the pay group period
                    // value.
                    obj.EmployeeCostCentre[0].Periodend = by.sPeriod;
                    obj.EndYear.Year = by.sPeriod.Substring(0, 4);
                }

                List<string> lstYearStr = new List<string>();
                if (isGen2ndYear)
                {
                    //REDMINE 20175 BELOW: issues only for employee that joined by epayroll activate (leave encash calculation - salary suffer is calculated wrongly against the actual of 2014 year stated in period dropdown on the system)
                    lstYearStr = PeriodInYearRange(iStartYear, iEndYear);
                }
                else
                {
                    // Without second-year mode, the years come from the start and end dates of the
                    // loaded pay group. For example, dates from 2015 to 2016 give the range from
                    // 2015 to 2016.
                    lstYearStr = PeriodInYearRange(pgrpStartDate.Year, pgrpEndDate.Year);
                }

                for (int i = 0; i < lstYearStr.Count; ++i)
                {
                    #region Pay Group Paydates and MiscIncomeDetails setup
                    // A cost centre row is written for a year when the hired date is unset, when
                    // in second-year mode, or when the year is not before the pay group period.
                    // With pay group period "2015" and years 2014 to 2015, only 2015 qualifies
                    // unless one of the first two conditions holds.
                    if (obj.Hireddate == new DateTime() || isGen2ndYear || Convert.ToInt32(lstYearStr[i]) >= Convert.ToInt32(obj.PayGroup.Period.Value))
                    {
                        EmployeeCostCentre cc = new EmployeeCostCentre(obj);
                        cc.Employee.No = obj.No;
                        cc.Period.Value = lstYearStr[i].ToString();
                        cc.CostCentre.Value = obj.CostCenter.Value;
                        cc.department.Value = obj.Department.Value;
                        // Each year gets one row at 100 percent for the employee's current cost
                        // centre and department.
                        cc.percent = 100;

                        // The parameter is read again for every year. The extra classification
                        // fields are filled only when it is neither empty nor "-1".
                        string isMultipleCostCenter = sdal.GetValueByParameterAndCategory("ePayroll", "multi_level_costctr", zo);
                        if (isMultipleCostCenter != "" && isMultipleCostCenter != "-1" && isMultipleCostCenter != "") // if nothing set means Normal or Old
                        {
                            cc.Classification.Value = obj.CLASSIFICATION_CODE;
                            cc.Category.Value = obj.CATEGORY;
                            cc.Division.Value = obj.DIVISION_CODE;
                            cc.Section.Value = obj.SECTION_CODE;
                            cc.Occupation.Value = obj.OCCUPATION_CODE;
                            cc.Company.Value = obj.COMPANY_CODE;
                        }
                        // Deleting before inserting replaces any row the employee already has for
                        // that year instead of adding another one.
                        costCentreDal.Delete(cc, zo);
                        costCentreDal.Insert(cc, zo);
                    }
                    #endregion
                }

                // In second-year mode, the first year is generated in full here using that year's
                // minimum and maximum pay dates. The pay group and StartYear and EndYear are then
                // moved to the end year, so the common generation below covers the second year.
                // With the earlier example, 2014 is generated here and 2015 below.
                if (isGen2ndYear)
                {
                    by = new Period();
                    obj.PayGroup.Period.Year = iStartYear.ToString();

                    DataTable dtPgrpYr = payGroupTrxDal.GetMinMaxDateByPayGroupAndYear(obj.PayGroup, zo);
                    if (dtPgrpYr != null && dtPgrpYr.Rows.Count > 0)
                    {
                        // A date is taken only when it is neither DBNull nor DateTime.MinValue.
                        // Otherwise the default DateTime set at declaration stays in place.
                        if (dtPgrpYr.Rows[0]["START_DATE"] != DBNull.Value && Convert.ToDateTime(dtPgrpYr.Rows[0]["START_DATE"]) > DateTime.MinValue)
                        {
                            sdpgrpStartDate = Convert.ToDateTime(dtPgrpYr.Rows[0]["START_DATE"]);
                        }
                        if (dtPgrpYr.Rows[0]["END_DATE"] != DBNull.Value && Convert.ToDateTime(dtPgrpYr.Rows[0]["END_DATE"]) > DateTime.MinValue)
                        {
                            // Despite its name, prevpgrpStartDate holds the END_DATE of the start
                            // year's pay group.
                            prevpgrpStartDate = Convert.ToDateTime(dtPgrpYr.Rows[0]["END_DATE"]);
                        }
                    }

                    by.Year = iStartYear.ToString();
                    obj.StartYear = by;
                    obj.EndYear = by;
                    obj.PayGroup.StartDate = sdpgrpStartDate;
                    obj.PayGroup.EndDate = prevpgrpStartDate;

                    #region Pay Dates and Leave
                    payGroupBal.GenerateEmployeePayGroupDetails(obj.PayGroup, accesstoken);
                    GenerateEmployeeCalendar(obj, accesstoken);
                    GenerateEmpServe(obj, accesstoken);
                    #endregion

                    // The same lookup is repeated for the end year. A missing date keeps the value
                    // taken from the loaded pay group master.
                    obj.PayGroup.Period.Year = iEndYear.ToString();
                    dtPgrpYr = payGroupTrxDal.GetMinMaxDateByPayGroupAndYear(obj.PayGroup, zo);
                    if (dtPgrpYr != null && dtPgrpYr.Rows.Count > 0)
                    {
                        if (dtPgrpYr.Rows[0]["START_DATE"] != DBNull.Value && Convert.ToDateTime(dtPgrpYr.Rows[0]["START_DATE"]) > DateTime.MinValue)
                        {
                            pgrpStartDate = Convert.ToDateTime(dtPgrpYr.Rows[0]["START_DATE"]);
                        }
                        if (dtPgrpYr.Rows[0]["END_DATE"] != DBNull.Value && Convert.ToDateTime(dtPgrpYr.Rows[0]["END_DATE"]) > DateTime.MinValue)
                        {
                            pgrpEndDate = Convert.ToDateTime(dtPgrpYr.Rows[0]["END_DATE"]);
                        }
                    }

                    obj.PayGroup.StartDate = pgrpStartDate;
                    obj.PayGroup.EndDate = pgrpEndDate;
                    by = new Period();
                    by.Year = iEndYear.ToString();
                    obj.StartYear = by;
                    obj.EndYear = by;
                    dtPgrpYr.Dispose();

                }
                else
                {
                    // This branch applies only when the service year is later than the pay group
                    // year. Both StartDate and EndDate on obj and its pay group then move to that
                    // later year's dates. A non-numeric pay group year makes Convert.ToInt32
                    // throw.
                    if (iStartYear > Convert.ToInt32(obj.PayGroup.Period.Year))
                    {
                        obj.PayGroup.Period.Year = iStartYear.ToString();

                        DataTable dtPgrpYr = payGroupTrxDal.GetMinMaxDateByPayGroupAndYear(obj.PayGroup, zo);
                        if (dtPgrpYr != null && dtPgrpYr.Rows.Count > 0)
                        {
                            if (dtPgrpYr.Rows[0]["START_DATE"] != DBNull.Value && Convert.ToDateTime(dtPgrpYr.Rows[0]["START_DATE"]) > DateTime.MinValue)
                            {
                                sdpgrpStartDate = Convert.ToDateTime(dtPgrpYr.Rows[0]["START_DATE"]);
                            }
                            if (dtPgrpYr.Rows[0]["END_DATE"] != DBNull.Value && Convert.ToDateTime(dtPgrpYr.Rows[0]["END_DATE"]) > DateTime.MinValue)
                            {
                                prevpgrpStartDate = Convert.ToDateTime(dtPgrpYr.Rows[0]["END_DATE"]);
                            }
                        }

                        obj.StartDate = sdpgrpStartDate;
                        obj.EndDate = prevpgrpStartDate;
                        obj.PayGroup.StartDate = sdpgrpStartDate;
                        obj.PayGroup.EndDate = prevpgrpStartDate;
                        by = new Period();
                        by.Year = obj.PayGroup.Period.Year;
                        obj.StartYear = by;
                        obj.EndYear = by;
                    }
                }

                    #region Pay Dates and Leave
                    // These three generation calls run on every path, using whatever year and
                    // dates the branches above left on obj and its pay group.
                    payGroupBal.GenerateEmployeePayGroupDetails(obj.PayGroup, accesstoken);
                    GenerateEmployeeCalendar(obj, accesstoken);
                    GenerateEmpServe(obj, accesstoken);
                    #endregion
                
                //LMS 
                if (accesstoken.Customize_Company == "LORREVEX" && obj.Progression.Code == "REINSTATE")
                {
                    // For LORREVEX reinstatements, the end date of the annual leave set (leave
                    // code "&ANL") for the period year drives the update of the employee's lieu
                    // records.
                    Lorrerex.eSolution.ePayroll.DAL.LeaveSetDAL leavesetDAL = new Lorrerex.eSolution.ePayroll.DAL.LeaveSetDAL();
                    Lorrerex.eSolution.ePayroll.DAL.EmpLvtxDAL empLvtxDAL = new Lorrerex.eSolution.ePayroll.DAL.EmpLvtxDAL();
                    System.Data.DataTable dt_leaveSet = leavesetDAL.LoadPeriodByLeaveSet(obj.Period.Year, zo);
                    if (dt_leaveSet != null && dt_leaveSet.Rows.Count > 0)
                    {
                        bool isfound = false;
                        string strCompany = obj.Company.Code;
                        string strScheme = obj.Progression.Scheme;
                        string strLeaveType = "&ANL";
                        DateTime dt_END_DATE = new DateTime();

                        //COMPANY_CODE AND LEAVE_SCHEME AND LEAVE_CODE
                        System.Data.DataRow[] drs = dt_leaveSet.Select("COMPANY_CODE='" + strCompany + "' AND LEAVE_SCHEME='" + strScheme + "' AND LEAVE_CODE='" + strLeaveType + "'");
                        if (drs != null && drs.Length > 0)
                        {
                            // An empty END_DATE becomes the default DateTime instead of being
                            // parsed.
                            dt_END_DATE = drs[0]["END_DATE"].ToString() == string.Empty ? new DateTime() : Convert.ToDateTime(drs[0]["END_DATE"]);
                            isfound = true;
                        }
                        //COMPANY_CODE AND LEAVE_CODE
                        if (!isfound)
                        {
                            drs = dt_leaveSet.Select("COMPANY_CODE='" + strCompany + "' AND LEAVE_CODE='" + strLeaveType + "'");
                            if (drs != null && drs.Length > 0)
                            {
                                dt_END_DATE = drs[0]["END_DATE"].ToString() == string.Empty ? new DateTime() : Convert.ToDateTime(drs[0]["END_DATE"]);
                                isfound = true;
                            }
                        }
                        //LEAVE_SCHEME AND LEAVE_CODE
                        if (!isfound)
                        {
                            drs = dt_leaveSet.Select("LEAVE_SCHEME='" + strScheme + "' AND LEAVE_CODE='" + strLeaveType + "'");
                            if (drs != null && drs.Length > 0)
                            {
                                dt_END_DATE = drs[0]["END_DATE"].ToString() == string.Empty ? new DateTime() : Convert.ToDateTime(drs[0]["END_DATE"]);
                                isfound = true;
                            }
                        }
                        //LEAVE_SCHEME
                        if (!isfound)
                        {
                            drs = dt_leaveSet.Select("LEAVE_SCHEME='" + strScheme + "'");
                            if (drs != null && drs.Length > 0)
                            {
                                dt_END_DATE = drs[0]["END_DATE"].ToString() == string.Empty ? new DateTime() : Convert.ToDateTime(drs[0]["END_DATE"]);
                                isfound = true;
                            }
                        }
                        //LEAVE_CODE
                        if (!isfound)
                        {
                            drs = dt_leaveSet.Select("LEAVE_CODE='" + strLeaveType + "'");
                            if (drs != null && drs.Length > 0)
                            {
                                dt_END_DATE = drs[0]["END_DATE"].ToString() == string.Empty ? new DateTime() : Convert.ToDateTime(drs[0]["END_DATE"]);
                                isfound = true;
                            }
                        }
                        //NONE  
                        if (!isfound)
                            dt_END_DATE = dt_leaveSet.Rows[0]["END_DATE"].ToString() == string.Empty ? new DateTime() : Convert.ToDateTime(dt_leaveSet.Rows[0]["END_DATE"]);

                        // The chosen leave set end date and the employee's termination date are
                        // passed together to the lieu update.
                        empLvtxDAL.UpdateEmpLieuByRemards(obj.No, dt_END_DATE, obj.TerminationDate, zo);
                    }
                }

                //LMS

                if (obj.Esetup0.LoginCountry == "MALAYSIA")
                {
                    // For a MALAYSIA login, UpdateEmpCol is called with only the employee number
                    // as its key.
                    Dictionary<string, object> keyValuePairs = new Dictionary<string, object>();
                    keyValuePairs.Add("EMP_NO", obj.No);
                    EmployeeDAL empdal = new EmployeeDAL();
                    empdal.UpdateEmpCol(keyValuePairs,zo);
                }
                // change Tenure date against service date
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    // The LORREVEX tenure service update uses the classification and the pay
                    // effective date.
                    empLoymentDal.UpdateTenureService(obj.No, obj.Classification.Value, obj.Progression.PayeffectiveDate, zo);
                }
                // The period value saved at entry is put back before the audit, and Remark marks
                // the audit entry as an activation.
                obj.Period.Value = sPeriod;
                obj.Remark = "Activate";
                InsertAuditEmployee(obj, accesstoken, dbToken);

                if (bProcessTrans)
                {
                    // The commit happens only when this call began the transaction. A caller that
                    // passed in zo decides for itself when to commit.
                    zo.TransCommit();
                }
            }
            catch (Exception e)
            {
                if (bProcessTrans)
                {
                    // The rollback applies only to a transaction this call began, and the
                    // exception is always rethrown to the caller.
                    zo.TransRollback();
                }
                throw e;
            }
            finally
            {
                if (bProcessTrans)
                {
                    // The connection is closed only when this call opened it, whether the method
                    // succeeded or failed.
                    CloseDB();
                }
            }
        }
    }
}
