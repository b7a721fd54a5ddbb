/*
 * Loads, derives and saves the ePayroll settings of one employee as part of EmployeeBAL, reading
 * and writing through DAL objects that share the class's zo database object. Each public method
 * opens zo and begins a transaction only when zo is null, and closes it in finally only if it
 * opened it, so a call made while zo is already open reuses the caller's connection.
 * GetEPayrollData fills the Employee from salary progression, payroll and pay group data, then
 * computes its daily and hourly rates. SaveEPayrollData writes audit rows for changed fields
 * before it updates the tables. GetEmployeeSemiMonthPayInfo reads only the semi-month fields.
 */
using Lorrerex.eSolution.ePayroll.BO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.Class.BO;
using Lorrerex.eSolution.Class.DAL;
using Lorrerex.DbUtil;
using System.Security.Cryptography;
using System.Reflection;
using EpayrollServiceLibrary;



namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// Fills obj in place and returns the same instance. It needs obj.Period, obj.PayGroup
        /// (code and period) and obj.Progression set by the caller. It throws when the pay group
        /// has no setup row for its year.
        /// </summary>
        public Employee GetEPayrollData(Employee obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            EmployeeProgressionDAL objDAL = new EmployeeProgressionDAL();
            EmployeeDAL objEmployeeDAL = new EmployeeDAL();
            PayGroupMasterDAL objPayGroupMasterDAL = new PayGroupMasterDAL();
            WorkCodeDAL objWorkCodeDAL = new WorkCodeDAL();
            PayGroupTrxDAL objPayGroupTrxDAL = new PayGroupTrxDAL();
            Computation objCompu = new Computation();
            WorkCode objWorkCode = new WorkCode();
            DataTable dtable = new DataTable();
            bool bNewDB = false;

            try
            {
                // A null zo means no caller has opened the database, so this call owns the
                // connection and must close it in finally.
                if (zo == null)
                {
                    bNewDB = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                // A reused zo takes the encryption flag of this call's token as well.
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                
                dtable = objDAL.LoadSalaryByEmpNoOrderByPayEffDateAndID(obj.Progression, zo);
                if (dtable.Rows.Count > 0)
                {
                    // Takes the first row, in the order the DAL returns them, whose effective
                    // year-month is not later than obj.Period, then stops. If no row qualifies,
                    // the Progression salaries keep whatever values they had on entry.
                    for (int z = 0; z < dtable.Rows.Count; z++)
                    {
                        int iMonth = Convert.ToDateTime(dtable.Rows[z]["PAY_EFFECTIVE_DATE"]).Month;
                        int iYear = Convert.ToDateTime(dtable.Rows[z]["PAY_EFFECTIVE_DATE"]).Year;
                        // Month 3 is padded to "03" and appended to the four-digit year. The key
                        // therefore equals year*100+month and compares numerically with a period
                        // value in the same form.
                        int iPayYearMonth = Convert.ToInt32(iYear.ToString() + iMonth.ToString().PadLeft(2, '0'));
                        if (Convert.ToInt32(obj.Period.Value) >= iPayYearMonth)
                        {
                            obj.Progression.Oldsalary = dtable.Rows[z]["OLD_SALARY"].ToString() == "" ? 0 : Convert.ToDouble(dtable.Rows[z]["OLD_SALARY"].ToString().Trim());
                            obj.Progression.Newslary = dtable.Rows[z]["NEW_SALARY"].ToString() == "" ? 0 : Convert.ToDouble(dtable.Rows[z]["NEW_SALARY"].ToString().Trim());
                            obj.Progression.Incrementsalary = dtable.Rows[z]["INCREMENT_AMT"].ToString() == "" ? 0 : Convert.ToDouble(dtable.Rows[z]["INCREMENT_AMT"].ToString().Trim());
                            break;
                        }
                    }
                }

                // When a wage-hiding query is given, IsBoolean is set only if this employee's
                // EMP_NO appears in that query's result. If the query returns no rows, IsBoolean
                // is left unchanged.
                if (obj.HideWageQuery != string.Empty)
                {
                    Query param = new Query();
                    param.WageQuery = obj.HideWageQuery;
                    DataTable dtHideEmp = objEmployeeDAL.LoadHideWageEmployee(param, zo);
                    if (dtHideEmp != null && dtHideEmp.Rows.Count > 0)
                    {
                        DataRow[] drs = dtHideEmp.Select("EMP_NO='" + obj.No + "'");
                        if (drs.Length > 0)
                        {
                            obj.IsBoolean = true;
                        }
                    }
                }

                // Only the first row is read. When no row comes back, every payroll field below
                // keeps its incoming value.
                dtable = objEmployeeDAL.LoadEPayRollDataByEmpNo(obj, zo);
                if (dtable != null && dtable.Rows.Count > 0)
                {
                    obj.PayGroup.DailyRateFormula = dtable.Rows[0]["DAYRATE_FMLR_CODE"].ToString().Trim();
                    obj.PayGroup.NplFormula = dtable.Rows[0]["NPLRATE_FMLR_CODE"].ToString().Trim();
                    obj.PayType.Code = dtable.Rows[0]["PAY_TYPE"].ToString().Trim();
                    obj.Bonus_factor = dtable.Rows[0]["BONUS_FACTOR"].ToString() == string.Empty ? 0 : Convert.ToDecimal(dtable.Rows[0]["BONUS_FACTOR"]);
                    obj.PayGroup.HourWorkPerYear = dtable.Rows[0]["HRS_WORK_PERYEAR"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["HRS_WORK_PERYEAR"]);
                    obj.PayGroup.DayWorkPerWeek = dtable.Rows[0]["DAY_WORK_PERWEEK"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["DAY_WORK_PERWEEK"]);
                    obj.Batch_group = dtable.Rows[0]["BATCH_GROUP"].ToString().Trim();
                    // Only a trimmed "T" gives true. Any other value, empty included, gives false.
                    obj.bIsChangefund = dtable.Rows[0]["IS_CHG_FUND"].ToString().Trim() == "T" ? true : false;
                    obj.Is_semi_month = dtable.Rows[0]["IS_SEMI_MTH"].ToString().Trim();
                    obj.MidMonthPercent = dtable.Rows[0]["MID_MTH_PERCENT"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["MID_MTH_PERCENT"]);
                    obj.MidMonthAmt = dtable.Rows[0]["MID_MTH_AMT"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["MID_MTH_AMT"]);
                    obj.Message1 = dtable.Rows[0]["MESSAGE1"].ToString().Trim();
                    obj.Message2 = dtable.Rows[0]["MESSAGE2"].ToString().Trim();
                    obj.Remark1 = dtable.Rows[0]["REMARK1"].ToString().Trim();
                    obj.Remark2 = dtable.Rows[0]["REMARK2"].ToString().Trim();
                    obj.FundInitial = dtable.Rows[0]["FUND_INITIAL"].ToString().Trim();
                    obj.IsCP22A_old = dtable.Rows[0]["IS_CP22A_OLD"].ToString().Trim();
                    obj.WorkType = dtable.Rows[0]["WORKER_TYPE"].ToString().Trim();
                    obj.PayGroup.Code = dtable.Rows[0]["PAY_GROUP"].ToString().Trim();
                    obj.Employment.Festival_advance = dtable.Rows[0]["FESTIVAL_ADVANCE"].ToString().Trim();
                    obj.Employment.Tenure_serv = dtable.Rows[0]["TENURE_SERV"].ToString().Trim();
                    obj.IsCP22A_old = dtable.Rows[0]["IS_CP22A_OLD"].ToString().Trim();
                    obj.FundInitial = dtable.Rows[0]["FUND_INITIAL"].ToString().Trim();
                    obj.EmpMisc.AWS_IND = dtable.Rows[0]["AWS_IND"].ToString().Trim();

                    // MESSAGE3 to MESSAGE5 are read only for Indonesia combined with one
                    // customised company code, so the query is expected to return those columns
                    // only in that case.
                    if (obj.COUNTRY_NAME == "INDONESIA" && accesstoken.Customize_Company == "PPS")
                    {
                        obj.Message3 = dtable.Rows[0]["MESSAGE3"].ToString().Trim();
                        obj.Message4 = dtable.Rows[0]["MESSAGE4"].ToString().Trim();
                        obj.Message5 = dtable.Rows[0]["MESSAGE5"].ToString().Trim();
                    }

                    // The mid-month deduction flags are read only for Malaysia.
                    if(obj.COUNTRY_NAME == "MALAYSIA")
                    {
                        
                        obj.IS_MID_DEDUCT_EPF = dtable.Rows[0]["IS_MID_DEDUCT_EPF"].ToString().Trim();
                        obj.IS_MID_DEDUCT_SOCSO = dtable.Rows[0]["IS_MID_DEDUCT_SOCSO"].ToString().Trim();
                        obj.IS_MID_DEDUCT_EIS = dtable.Rows[0]["IS_MID_DEDUCT_EIS"].ToString().Trim();
                    }

                }
                
                // Malaysian employees get IS_HRD and IS_PCB from a separate table. If that table
                // has no row, both fields keep their previous values.
                if (obj.COUNTRY_NAME == "MALAYSIA")
                {
                    EmpPayItemMyDAL objMyDAL = new EmpPayItemMyDAL();
                    dtable = objMyDAL.LoadEparollMy(zo, obj.No);
                    if (dtable != null && dtable.Rows.Count > 0)
                    {
                        obj.IS_HRD = dtable.Rows[0]["IS_HRD"].ToString().Trim();
                        obj.Is_pcb = dtable.Rows[0]["IS_PCB"].ToString().Trim();
                    }
                    objMyDAL = null;
                }

                // The work code lookup is keyed by the IsCP22A_old value just loaded and the
                // period year. With no match, WKDAYVALUE stays at the Computation default.
                objWorkCode.CODE = obj.IsCP22A_old;
                objWorkCode.YRCODE = obj.Period.Year;
                dtable = objWorkCodeDAL.LoadValueByCode(objWorkCode, zo);
                if (dtable != null && dtable.Rows.Count > 0)
                {
                    objCompu.WKDAYVALUE = dtable.Rows[0]["VALUE"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["VALUE"]);
                }

                // The pay group setup supplies hours per day, days per week and hours per year. A
                // missing setup row aborts the whole load with the exception below, and finally
                // still closes a connection opened here.
                dtable = objPayGroupMasterDAL.LoadPayGroupMasterByPayGroupAndYear(obj.PayGroup, zo);
                if (dtable != null && dtable.Rows.Count > 0)
                {
                    objCompu.HRSWORKPERDAY = dtable.Rows[0]["WORKINGHOURS"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["WORKINGHOURS"].ToString());
                    objCompu.DAYWORKPERWEEK = dtable.Rows[0]["DAYWORKPERWEEK"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["DAYWORKPERWEEK"].ToString());
                    objCompu.HRSWORKPERYEAR = dtable.Rows[0]["HOURWORKPERYEAR"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["HOURWORKPERYEAR"].ToString());
                }
                else
                {
                    throw (new Exception("Employee's paygroup [ " + obj.PayGroup.Code + " ] not found in paygroup setup for year " + obj.PayGroup.Period.Year + "."));
                }
                //use emp paygroup days/week hrs/year if any
                if (obj.PayGroup.DayWorkPerWeek != 0)
                    objCompu.DAYWORKPERWEEK = obj.PayGroup.DayWorkPerWeek;
                // Example: an employee DAY_WORK_PERWEEK of 5.5 replaces a setup value of 5, while
                // a stored 0 or empty value, read as 0 above, keeps the setup value.
                if (obj.PayGroup.HourWorkPerYear != 0)
                    objCompu.HRSWORKPERYEAR = obj.PayGroup.HourWorkPerYear;

                // The base salary is the new salary of the progression row chosen above, or the
                // incoming value if no row matched.
                objCompu.BASESALARY = obj.Progression.Newslary;
                if (obj.FundInitial != string.Empty)
                {
                    objCompu.NWKMONTH = Convert.ToDouble(obj.FundInitial);
                }
                else
                {
                    objCompu.NWKMONTH = 12;
                }
                // This first lookup uses the pay group's current period and gives the first-half
                // and second-half work days. It must run before the period is moved back one month
                // below.
                dtable = objPayGroupTrxDAL.LoadWorkDayByPayGroupAndPeriod(obj.PayGroup, zo);

                if (dtable != null && dtable.Rows.Count > 0)
                {
                    objCompu.WORKDAYFHALF = dtable.Rows[0]["WORK_DAY1"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["WORK_DAY1"]);
                    objCompu.WORKDAYSHALF = dtable.Rows[0]["WORK_DAY2"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["WORK_DAY2"]);
                }

                DateTime dtimeEmpPeriod = Convert.ToDateTime(obj.Period.Year + "/" + obj.Period.Month + "/01");
                // Moves PayGroup.Period to the month before obj.Period. AddMonths handles the year
                // change, so month 1 becomes month 12 of the previous year. The returned obj keeps
                // this earlier period in PayGroup.Period.
                obj.PayGroup.Period.Value = (dtimeEmpPeriod.AddMonths(-1).Year.ToString() + dtimeEmpPeriod.AddMonths(-1).Month.ToString("00")).ToString();

                // The second lookup reads the previous month, and NLMTHDAY becomes the sum of its
                // two halves, for example 11 + 11 = 22. Without a row, NLMTHDAY keeps its default.
                dtable = objPayGroupTrxDAL.LoadWorkDayByPayGroupAndPeriod(obj.PayGroup, zo);

                if (dtable != null && dtable.Rows.Count > 0)
                {
                    double dblm_work_day1 = dtable.Rows[0]["WORK_DAY1"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["WORK_DAY1"]);
                    double dblm_work_day2 = dtable.Rows[0]["WORK_DAY2"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["WORK_DAY2"]);
                    objCompu.NLMTHDAY = dblm_work_day1 + dblm_work_day2;
                }
               
                // An empty daily rate formula defaults to 2. Any other value must parse as a short
                // number, or Convert.ToInt16 throws.
                objCompu.IFORMULA = (obj.PayGroup.DailyRateFormula == string.Empty) ? Convert.ToInt16(2) : Convert.ToInt16(obj.PayGroup.DailyRateFormula);
                objCompu.PERIOD.Value = obj.Period.Value;
                objCompu.PAY_TYPE = obj.PayType.Code;
                
                //used by both npl and dailyrate
                if (obj.PayGroup.DailyRateFormula == "12" || obj.PayGroup.NplFormula == "12")
                {
                    // Formula code 12 in either the daily rate or the NPL formula makes the
                    // user-defined day count a required input.
                    objCompu.DAYS_PER_USER = GetUserDefinedDays(obj, zo);
                }
                
                // The daily rate is computed before the settings below are assigned, so CTYPE,
                // ALLOWANCESUBNPL and MONTHPERYEAR affect only the hourly rate.
                obj.DailyRate = GetEmployeeDailyRate(objCompu, zo);

                objCompu.CTYPE = "BASIC";
                objCompu.ALLOWANCESUBNPL = 0;
                objCompu.MONTHPERYEAR = 12.0;

                obj.HourlyRate = GetEmployeeHourlyRate(objCompu, obj.PayGroup.Code);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                objDAL = null;
                // The connection is closed only when this call opened it. A caller-owned zo stays
                // open for further calls.
                if (bNewDB)
                {
                    CloseDB();
                }
            }
            return obj;
        }

        /// <summary>
        /// Saves the ePayroll page edits. oldobj must hold the values as they were before editing,
        /// because the audit compares it field by field with obj.
        /// </summary>
        public void SaveEPayrollData(Employee obj, Employee oldobj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            EmployeeDAL objDAL = new EmployeeDAL();
            EmploymentDAL objEmploymentDAL = new EmploymentDAL();
            bool bNewDB = false;

            try
            {
                if (zo == null)
                {
                    bNewDB = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                // An EmsApproval value of "Y" turns on the approval workflow. The existing
                // EMPLOYEE and EMPLOYMT rows are then captured before any update.
                string strEmsApproval = accesstoken.EmsApproval;
                DataSet dsExistedData = new DataSet();
                SearchBy sbBeneData = new SearchBy();
                List<SearchBy> lstSearchBy = new List<SearchBy>();
                DataTable dtAuditMainSetting = new DataTable();
                bool bDenyAccess = false;

                if (strEmsApproval == "Y")
                {
                    sbBeneData.ColumnName = "EMP_NO";
                    sbBeneData.ColumnValue = obj.No.ToString();
                    sbBeneData.TableName = "EMPLOYEE";
                    lstSearchBy.Add(sbBeneData);

                    sbBeneData = new SearchBy();
                    sbBeneData.ColumnName = "EMP_NO";
                    sbBeneData.ColumnValue = obj.No.ToString();
                    sbBeneData.TableName = "EMPLOYMT";
                    lstSearchBy.Add(sbBeneData);

                    // The snapshot is taken before the updates below so that approval processing
                    // can compare the prior data with the new data. The method also sets
                    // dtAuditMainSetting and bDenyAccess through ref parameters.
                    dsExistedData = GetExistingDataByAuditSetting(obj.No, "ePayroll", accesstoken.User.Role, lstSearchBy, ref dtAuditMainSetting, ref bDenyAccess, zo);
                }

                // Auditing runs first and sees zo already open. It therefore neither commits nor
                // closes, and its rows share this save's transaction.
                AuditUpdateEPayrollData(obj, oldobj, accesstoken, dbToken);
                objDAL.UpdateEmployeeFromPayRollPage(obj, zo);
                objEmploymentDAL.UpdateFestivalAdvancedByEmpNo(obj.Employment, zo);

                // The Malaysia-only fields go to their own table through EmpPayItemMyDAL.
                if (obj.Country == "MALAYSIA")
                {
                    EmpPayItemMyDAL objMyDAL = new EmpPayItemMyDAL();
                    objMyDAL.SaveEpayrollPage(zo, obj);
                    objMyDAL = null;
                }

                // For one customised company code, the AWS indicator is also written to the
                // employee misc table.
                if (obj.Esetup0.Customize_Company == "TPL")
                {
                    EmpMiscDAL objEmpMiscDAL = new EmpMiscDAL();
                    objEmpMiscDAL.UpdateAWSIndicatorByEmpNo(obj.EmpMisc , zo);
                }

                if (accesstoken.Customize_Company == "CHEERS")
                {
                    // For one customised company code, a change of pay type reruns matrix
                    // allowance processing for the employee's period and cycle. The codes are
                    // compared after trimming, so only a real change of code triggers it.
                    if (obj.PayType.Code.Trim() != oldobj.PayType.Code.Trim())
                    {
                        AllowanceBAL objABal = new AllowanceBAL(zo);
                        objABal.ProcessMatrixAllowance(obj.Employment.Tenure_serv, obj.PayType.Code, obj.No, obj.Period.Value, obj.Cycle.Code, accesstoken.User.UserID, zo, false);
                    }
                }

                // Approval processing runs last, after all updates, and uses the snapshot and
                // settings captured earlier.
                if (strEmsApproval == "Y")
                {
                    ProcessAuditForApprovalStandard(dsExistedData, dtAuditMainSetting, lstSearchBy, obj.No, "ePayroll", false, accesstoken.User.UserID, bDenyAccess, accesstoken.IsEmsApprovalAdmin, zo);
                }

                // Only a transaction begun here is committed. A caller that supplied zo commits or
                // discards the work itself.
                if (bNewDB)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                if (bNewDB)
                {
                    CloseDB();
                }
                objDAL = null;
            }
        }

        /// <summary>
        /// Refreshes only the semi-month flag, mid-month percent and mid-month amount on obj, using
        /// the same payroll query as GetEPayrollData.
        /// </summary>
        public Employee GetEmployeeSemiMonthPayInfo(Employee obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            EmployeeDAL objEmployeeDAL = new EmployeeDAL();
            DataTable dtable = new DataTable();
            bool bNewDB = false;

            try
            {
                if (zo == null)
                {
                    bNewDB = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                // The customised company code is copied onto obj before the load, so the DAL can
                // read it from the employee object it receives.
                obj.Customize_Company = accesstoken.Customize_Company;
                dtable = objEmployeeDAL.LoadEPayRollDataByEmpNo(obj, zo);
                
                if (dtable != null && dtable.Rows.Count > 0)
                {
                    obj.Is_semi_month = dtable.Rows[0]["IS_SEMI_MTH"].ToString().Trim();
                    // As in GetEPayrollData, an empty or null percent or amount becomes 0.
                    obj.MidMonthPercent = dtable.Rows[0]["MID_MTH_PERCENT"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["MID_MTH_PERCENT"]);
                    obj.MidMonthAmt = dtable.Rows[0]["MID_MTH_AMT"].ToString() == string.Empty ? 0 : Convert.ToDouble(dtable.Rows[0]["MID_MTH_AMT"]);
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                if (bNewDB)
                {
                    CloseDB();
                }
            }

            return obj;
        }

        /// <summary>
        /// Writes one audit row for each listed field whose string value differs between obj and
        /// oldobj. Both objects must be of the same type, because old values are read by the same
        /// property index k, and by q for nested properties.
        /// </summary>
        public void AuditUpdateEPayrollData(Employee obj, Employee oldobj, AccessToken accesstoken, DbToken dbToken)
        {
            // Entries are property paths, either a property name or Parent.Child one level deep.
            // Matching upper-cases both sides, so "Employment.Festival_Advance" also matches a
            // property spelled Festival_advance.
            List<string> lstCol = new List<string>();
            lstCol.Add("No");
            lstCol.Add("MidMonthPercent");
            lstCol.Add("MidMonthAmt");
            lstCol.Add("Bonus_factor");
            lstCol.Add("PayGroup.DailyRateFormula");
            lstCol.Add("PayGroup.NplFormula");
            lstCol.Add("PayType.Code");
            lstCol.Add("PayGroup.HourWorkPerYear");
            lstCol.Add("PayGroup.DayWorkPerWeek");
            lstCol.Add("Batch_group");
            lstCol.Add("Message1");
            lstCol.Add("Message2");
            lstCol.Add("Remark1");
            lstCol.Add("Remark2");
            lstCol.Add("Is_semi_month");
            lstCol.Add("IsCP22A_old");
            lstCol.Add("FundInitial");
            lstCol.Add("WorkType");
            lstCol.Add("bIsChangefund");
            lstCol.Add("Is_pcb");
            lstCol.Add("Employment.Festival_Advance");

            // The extra fields depend on the company code and country, matching the fields that
            // the load and save read or write only in those cases.
            if (obj.Esetup0.Customize_Company == "TPL")
            {
                lstCol.Add("EmpMisc.AWS_IND");
            }

            if (obj.Esetup0.Customize_Company == "PPS" && accesstoken.Country == "INDONESIA")
            {
                lstCol.Add("Message3");
                lstCol.Add("Message4");
                lstCol.Add("Message5");
            }

            if (accesstoken.Country == "MALAYSIA")
            {
                lstCol.Add("IS_HRD");
                lstCol.Add("Is_pcb");
                lstCol.Add("IS_MID_DEDUCT_EPF");
                lstCol.Add("IS_MID_DEDUCT_SOCSO");
                lstCol.Add("IS_MID_DEDUCT_EIS");

            }

            // When Save calls this method, zo is already open, so bNewDB stays false and commit,
            // rollback and close are left to the caller.
            bool bNewDB = false;


            try
            {
                if (zo == null)
                {
                    bNewDB = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;

                AuditDAL objDAL = new AuditDAL();
                Audit obja = new Audit();
                int iAuditTransactionID = 0;

                if (obj != null)
                {
                    // Every listed name is tested against every public property of obj. Most pairs
                    // do not match, which is why both values are reset on each pass.
                    System.Type type = obj.GetType();
                    PropertyInfo[] properties = type.GetProperties();

                    object newValue = null, oldValue = null;

                    for (int i = 0; i < lstCol.Count; i++)
                    {
                        for (int k = 0; k < properties.Length; k++)
                        {
                            // The reset makes a non-matching pair end as "" versus "" below, so it
                            // never writes an audit row.
                            newValue = null;
                            oldValue = null;

                            if (lstCol[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                // For a dotted path, the part before the dot selects the parent
                                // property and the part after it selects the child property.
                                if (lstCol[i].ToString().Trim().ToUpper().Split('.')[0] == properties[k].Name.Trim().ToUpper())
                                {
                                    if (properties[k].GetType().IsClass)
                                    {
                                        System.Type typeofProp = properties[k].PropertyType;
                                        PropertyInfo[] subproperties = typeofProp.GetProperties();

                                        for (int q = 0; q < subproperties.Length; q++)
                                        {
                                            if (lstCol[i].ToString().Trim().ToUpper().Split('.')[1] == subproperties[q].Name.Trim().ToUpper())
                                            {
                                                newValue = subproperties[q].GetValue(properties[k].GetValue(obj, null), null);
                                                System.Type typeofOldProp = oldobj.GetType();
                                                PropertyInfo[] oldproperties = typeofOldProp.GetProperties();

                                                // The old child value is read from oldobj's matching
                                                // parent by the same indexes k and q, without
                                                // matching names again.
                                                System.Type oldtypeofProp = oldproperties[k].PropertyType;
                                                PropertyInfo[] oldsubproperties = oldtypeofProp.GetProperties();

                                                oldValue = oldsubproperties[q].GetValue(oldproperties[k].GetValue(oldobj, null), null);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        newValue = properties[k].GetValue(obj, null);
                                        System.Type typeofOldProp = oldobj.GetType();
                                        PropertyInfo[] oldproperties = typeofOldProp.GetProperties();
                                        oldValue = oldproperties[k].GetValue(oldobj, null);
                                    }
                                }
                            }
                            else
                            {
                                // A plain name is compared with the property name directly, and
                                // oldobj's value is read through the same index k.
                                if (lstCol[i].ToString().Trim().ToUpper() == properties[k].Name.Trim().ToUpper())
                                {
                                    newValue = properties[k].GetValue(obj, null);
                                    oldValue = oldobj.GetType().GetProperties()[k].GetValue(oldobj, null);
                                }
                            }

                            // A null value counts as an empty string, so a change from null to ""
                            // is not audited.
                            if (newValue == null) newValue = "";
                            if (oldValue == null) oldValue = "";

                            // The comparison uses ToString on both values. For example, a
                            // MidMonthPercent of 10 edited to 15 gives one row with field
                            // MIDMONTHPERCENT, old value "10" and new value "15".
                            if (newValue.ToString().CompareTo(oldValue.ToString()) != 0)
                            {
                                // For one customised company code, the first differing field
                                // creates a header with status 'P'. The returned ID is then
                                // nonzero, so later differences in the same call do not create
                                // another header.
                                if (accesstoken.Customize_Company == "LORREVEX" && iAuditTransactionID == 0)
                                {
                                    AuditMainHeader objEntity = new AuditMainHeader();

                                    objEntity.EMP_NO = obj.No;
                                    objEntity.STATUS = 'P';

                                    objDAL.UpdateAndReturnID(objEntity, ref iAuditTransactionID, zo);

                                }

                                obja = new Audit();
                                if (properties[k].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (newValue != null)
                                    {
                                        // A default DateTime is written as an empty string. Other
                                        // dates use the dd/MM/yyyy format.
                                        newValue = Convert.ToDateTime(newValue) != new DateTime() ? Convert.ToDateTime(newValue).ToString("dd/MM/yyyy") : "";
                                    }
                                    if (oldValue != null)
                                    {
                                        oldValue = Convert.ToDateTime(oldValue) != new DateTime() ? Convert.ToDateTime(oldValue).ToString("dd/MM/yyyy") : "";
                                    }
                                }
                                obja.Empno = obj.No;
                                obja.NewValue = newValue.ToString().Trim();
                                obja.OldValue = oldValue.ToString().Trim();
                                obja.Operation = "UPDATE";
                                obja.Description = "Epayroll";
                                obja.TranStamp = DateTime.Now;
                                obja.User.UserID = accesstoken.User.UserID;
                                obja.Period.Value = obj.Period.Value;
                                obja.Cycle.Code = obj.Cycle.Code;

                                obja.TransID = 0;

                                obja.TableName = "EMPLOYEE";

                                // The field name stored is the upper-cased last path segment, so a
                                // nested field is recorded without its parent's name.
                                if (lstCol[i].ToString().Trim().ToUpper().Contains("."))
                                {
                                    obja.FieldName = lstCol[i].ToString().Trim().ToUpper().Split('.')[1];
                                }
                                else
                                {
                                    obja.FieldName = lstCol[i].ToString().Trim().ToUpper();
                                }

                                objDAL.InsertWithEmpNo(obja, zo, false);
                                
                            }
                        }

                    }
                }

                // Only a transaction begun here is committed, or rolled back on failure, before
                // the exception is rethrown.
                if (bNewDB)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (bNewDB)
                {
                    zo.TransRollback();
                }
                throw (ex);
            }
            finally
            {
                if (bNewDB)
                {
                    CloseDB();
                }
            }
        }
    }
}
