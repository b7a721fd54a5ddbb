/*
 * Builds per-period employee service records from career progression data, keeps the setup table
 * in step with employee details, and assembles DataSets for the NPL/shift/OT/absent report, the
 * CPF max summary and detail reports, and the career page. Each public method opens its own
 * connection only when the shared uldb field is null, and closes it in finally. When uldb is
 * already open, the method joins the caller's connection and transaction and leaves them open.
 * GenerateEmpServe walks the periods of the employee's year range and writes one service row per
 * period from the latest progression effective by that period's end date. GetCPFMaxDetailReport
 * fills computed wage and limit columns on DAL rows through YTDEmployeeBAL.
 */
#region USING DIRECTIVES

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BAL;
using System.Linq;
using Lorrerex.PayrollCore;
using System.Web.Script.Serialization;
using FlexCel.Report;
using Renci.SshNet;
using Lorrerex.Misc;
using Lorrerex;

#endregion

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, IDisposable
    {
        #region Public Methods
        /// <summary>
        /// For each period in employee.StartYear..EndYear that has a pay group row with an
        /// END_DATE, picks the progression row in force at that end date. It then inserts a service
        /// row for the period, or updates the existing one when the period is on or after the
        /// progression's effective period. It mutates several fields of the employee passed in:
        /// PayGroup.Code, Progression.EffectivePeriod, Period.Value, Myage and PayGroup.EndDate.
        /// </summary>
        public void GenerateEmpServe(Employee employee, ModifyRecord objdata, BO.AccessToken accesstoken)
        {
            DataTable dtPayGroup = new DataTable();
            DataTable dtProgression = new DataTable();
            DataTable dtEmpServ = new DataTable();
            List<Period> lstPeriod = new List<Period>();

            PayGroupTrxDAL payGroupTrxDAL = new PayGroupTrxDAL();
            EmployeeProgressionDAL employeeProgressionDAL = new EmployeeProgressionDAL();
            EmpServDAL empServDAL = new EmpServDAL();
            PHtrxDAL pHtrxdal = new PHtrxDAL();

            DataTable dataTable;
            DataRow[] dataRow;
            string email = string.Empty;

            // True only when this call opened the connection. It gates TransBegin, commit,
            // rollback and CloseDB, so a caller-owned connection and transaction are never ended
            // here.
            bool is_open_db = false;

            try
            {
                // With a caller's open connection, only the encryption flag is refreshed and no
                // new transaction is started.
                if (uldb != null)
                {
                    uldb.IsEncrypt = accesstoken.IsEncrypt;
                }

                if (uldb == null)
                {
                    is_open_db = true;

                    DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

                    this.OpenDB(dbToken);
                    uldb.IsEncrypt = accesstoken.IsEncrypt;
                    // Every delete, insert and update below runs in this one transaction, so a
                    // failure part way through the period loop undoes the earlier periods as well.
                    uldb.TransBegin();
                }

                #region data loading
                PeriodBAL periodBAL = new PeriodBAL(uldb);

                lstPeriod = periodBAL.PeriodInYearRange(employee.StartYear, employee.EndYear);

                // Keeps the caller's pay group code so it can be restored after the temporary
                // WEEKLY to STD swap. The restore happens only on the success path, so if an
                // exception escapes, employee.PayGroup.Code stays changed.
                string groupcode = employee.PayGroup.Code;

                // Weekly pay groups load their period rows under the STD code.
                if (employee.PayGroup.Code == "WEEKLY")
                    employee.PayGroup.Code = "STD";

                dtPayGroup = payGroupTrxDAL.LoadByPeriodAndPayGroup(employee.PayGroup, uldb);
                dtProgression = employeeProgressionDAL.LoadDataByEmpNoAndPayEffectiveDateFromEmpPros(employee.Progression, uldb);

                // email holds the progression's effective period as a yyyyMM string, for example
                // "202405". It keeps that value after the loop overwrites
                // employee.Progression.EffectivePeriod.
                email = employee.Progression.EffectivePeriod;

                // Takes the year of the effective period and appends "01", giving the first period
                // of that same year, for example "202405" gives "202401".
                string periodLastYearsEnd = email.Substring(0, 4).ToString() + "01";
                // The first row of this table supplies the stored current and OLD_ values used to
                // derive every Old* field in the loop.
                DataTable dtMaxperiodPay = empServDAL.LoadDataByEmpNoAndPeriod(employee.No, email, uldb);
                // Period.Value is set before the overload that takes the whole employee. Inside
                // the loop it is overwritten for each period.
                employee.Period.Value = periodLastYearsEnd;
                // dtEmpServ is searched per period to choose between inserting and updating a
                // service row.
                dtEmpServ = empServDAL.LoadDataByEmpNoAndPeriod(employee, uldb);

                #endregion
                // Runs once before the loop, so the zeroing is done before any period row is
                // written.
                if (employee.Progression.IsHiredDateUpdate)
                {
                    empServDAL.SetZeroBeforeHidredDate(employee.No, uldb);
                }
                #region Progression Looping
                // Iterates the periods in the order PeriodInYearRange returns them.
                // UpdateServiceYearAndMonth is called per period in that order.
                for (int l = 0; l < lstPeriod.Count; l++)
                {

                    // If the pay group table is empty, no period is processed and the method only
                    // commits.
                    if (dtPayGroup != null && dtPayGroup.Rows.Count > 0)
                    {
                        // Overwritten for every period, so after the loop it holds the last period
                        // in lstPeriod. The original value survives only in email.
                        employee.Progression.EffectivePeriod = lstPeriod[l].Value;
                        employee.Myage = GetAgeByDOB(employee, accesstoken);
                        // A period with no pay group row is skipped entirely, with no insert and
                        // no update.
                        dataRow = dtPayGroup.Select("PERIOD = '" + lstPeriod[l].Value + "'");

                        if (dataRow.Length != 0)
                            dataTable = dataRow.CopyToDataTable();
                        else
                            continue;

                        // Without a period end date there is no cut-off for choosing a progression
                        // row, so the period is skipped.
                        if (dataTable.Rows[0]["END_DATE"].ToString() == string.Empty)
                            continue;

                        employee.PayGroup.EndDate = Convert.ToDateTime(dataTable.Rows[0]["END_DATE"]);
                        employee.Period.Value = lstPeriod[l].Value;
                        // Keeps only progression rows already effective by the period end. If none
                        // qualify, nothing is written for this period.
                        dataRow = dtProgression.Select("PAY_EFFECTIVE_DATE <= '" + employee.PayGroup.EndDate.ToString() + "'");
                        // Built from the employee, then overwritten field by field from the chosen
                        // progression row.
                        EmployeeProgression employeeprogression = new EmployeeProgression(employee);

                        if (dataRow.Length != 0)
                        {
                            #region paygroup not null
                            dataTable = dataRow.CopyToDataTable();
                            // Sorting newest first puts the row in force at period end in row 0.
                            // Ties on the same date go to the highest CAREERID. Example: rows
                            // effective 15 Jan and 1 Mar with a February end date leave only the
                            // January row; for March both qualify and the 1 Mar row wins.
                            dataTable.DefaultView.Sort = "PAY_EFFECTIVE_DATE DESC, CAREERID DESC";
                            dataTable = dataTable.DefaultView.ToTable();


                            employeeprogression.Code = dataTable.Rows[0]["CODE"].ToString().Trim();
                            // Empty numeric columns become 0, and empty date columns below become
                            // new DateTime(), which is DateTime.MinValue.
                            employeeprogression.Newslary = string.IsNullOrEmpty(dataTable.Rows[0]["NEW_SALARY"].ToString()) ? 0 : Convert.ToDouble(dataTable.Rows[0]["NEW_SALARY"]);
                            employeeprogression.Oldsalary = string.IsNullOrEmpty(dataTable.Rows[0]["OLD_SALARY"].ToString()) ? 0 : Convert.ToDouble(dataTable.Rows[0]["OLD_SALARY"]);
                            employeeprogression.Incrementsalary = string.IsNullOrEmpty(dataTable.Rows[0]["INCREMENT_AMT"].ToString()) ? 0 : Convert.ToDouble(dataTable.Rows[0]["INCREMENT_AMT"]);
                            // Writes into the first cost centre entry, so the employee needs at
                            // least one EmployeeCostCentre element.
                            employeeprogression.Employee.EmployeeCostCentre[0].CostCentre.Value = dataTable.Rows[0]["COST_CENTRE"].ToString();
                            employeeprogression.Employee.Category.Value = dataTable.Rows[0]["CATEGORY"].ToString();
                            employeeprogression.Employee.Company.Code = dataTable.Rows[0]["COMPANYCODE"].ToString();
                            employeeprogression.Employee.Department.Value = dataTable.Rows[0]["DEPARTMENT"].ToString();
                            employeeprogression.Employee.Occupation.Value = dataTable.Rows[0]["OCCUPATION"].ToString();
                            employeeprogression.Employee.Section.Value = dataTable.Rows[0]["SECTION"].ToString();
                            employeeprogression.Employee.Division.Value = dataTable.Rows[0]["DIVISION"].ToString();
                            employeeprogression.Employee.Grade.Value = dataTable.Rows[0]["GRADE"].ToString();
                            employeeprogression.Employee.JobGrade.Value = dataTable.Rows[0]["JOBGRADE"].ToString();
                            employeeprogression.GrossWage = string.IsNullOrEmpty(dataTable.Rows[0]["GROSS_WAGE"].ToString()) ? 0 : Convert.ToDouble(dataTable.Rows[0]["GROSS_WAGE"]);

                            employeeprogression.ProgressionDate = !string.IsNullOrEmpty(dataTable.Rows[0]["PROGRESSION_DATE"].ToString()) ? Convert.ToDateTime(dataTable.Rows[0]["PROGRESSION_DATE"]) : new DateTime();
                            employeeprogression.PayeffectiveDate = !string.IsNullOrEmpty(dataTable.Rows[0]["PAY_EFFECTIVE_DATE"].ToString()) ? Convert.ToDateTime(dataTable.Rows[0]["PAY_EFFECTIVE_DATE"]) : new DateTime();

                            // These two columns are read only for this customisation code. Other
                            // codes leave PROFESSION_CODE and JOB_BAND_CODE as the constructor set
                            // them.
                            if (accesstoken.Customize_Company == "ZENNETOR")
                            {
                                employeeprogression.PROFESSION_CODE = dataTable.Rows[0]["PROFESSION_CODE"].ToString();
                                employeeprogression.JOB_BAND_CODE = dataTable.Rows[0]["JOB_BAND_CODE"].ToString();
                            }

                            if (accesstoken.Customize_Company == "LORREVEX")
                            {
                                employeeprogression.EmploymentType = dataTable.Rows[0]["EMPLOYMENT_TYPE"].ToString();
                            }

                            employeeprogression.Status_update = !string.IsNullOrEmpty(dataTable.Rows[0]["CREATION_DATE"].ToString()) ? Convert.ToDateTime(dataTable.Rows[0]["CREATION_DATE"]) : new DateTime();



                            // Each Old* value follows one rule. If the new value differs from the
                            // stored current value, the stored value becomes the old one;
                            // otherwise the stored OLD_ value is carried forward. Example: stored
                            // DEPARTMENT "FIN" and OLD_DEPARTMENT "HR"; a new "OPS" gives
                            // OldDepartment "FIN", and an unchanged "FIN" keeps "HR".
                            if (dtMaxperiodPay != null && dtMaxperiodPay.Rows.Count > 0)
                            {
                                employeeprogression.OldDepartment = employeeprogression.Employee.Department.Value.Trim() != dtMaxperiodPay.Rows[0]["DEPARTMENT"].ToString().Trim() ?
                               dtMaxperiodPay.Rows[0]["DEPARTMENT"].ToString().Trim() : dtMaxperiodPay.Rows[0]["OLD_DEPARTMENT"].ToString().Trim();
                                employeeprogression.OdlDivision = employeeprogression.Employee.Division.Value.Trim() != dtMaxperiodPay.Rows[0]["DIVISION"].ToString().Trim() ?
                                    dtMaxperiodPay.Rows[0]["DIVISION"].ToString().Trim() : dtMaxperiodPay.Rows[0]["OLD_DIVISION"].ToString().Trim();
                                employeeprogression.OldCategory = employeeprogression.Employee.Category.Value.Trim() != dtMaxperiodPay.Rows[0]["CATEGORY"].ToString().Trim() ?
                                    dtMaxperiodPay.Rows[0]["CATEGORY"].ToString().Trim() : dtMaxperiodPay.Rows[0]["OLD_CATEGORY"].ToString().Trim();
                                employeeprogression.OldCompany = employeeprogression.Employee.Company.Code.Trim() != dtMaxperiodPay.Rows[0]["COMPANY"].ToString().Trim() ?
                                    dtMaxperiodPay.Rows[0]["COMPANY"].ToString().Trim() : dtMaxperiodPay.Rows[0]["OLD_COMPANY"].ToString().Trim();
                                employeeprogression.OldSection = employeeprogression.Employee.Section.Value != dtMaxperiodPay.Rows[0]["SECTION"].ToString().Trim() ?
                                    dtMaxperiodPay.Rows[0]["SECTION"].ToString().Trim() : dtMaxperiodPay.Rows[0]["OLD_SECTION"].ToString().Trim();
                                employeeprogression.OldCostCenter = employeeprogression.Employee.EmployeeCostCentre[0].CostCentre.Value.Trim() != dtMaxperiodPay.Rows[0]["COST_CENTRE"].ToString().Trim() ?
                                    dtMaxperiodPay.Rows[0]["COST_CENTRE"].ToString().Trim() : dtMaxperiodPay.Rows[0]["OLD_COST_CENTRE"].ToString().Trim();
                                employeeprogression.OldCode = employeeprogression.Code.Trim() != dtMaxperiodPay.Rows[0]["CODE"].ToString().Trim() ?
                                    dtMaxperiodPay.Rows[0]["CODE"].ToString().Trim() : dtMaxperiodPay.Rows[0]["OLD_PROGRESSION"].ToString().Trim();
                                employeeprogression.OldOccupation = employeeprogression.Employee.Occupation.Value.Trim() != dtMaxperiodPay.Rows[0]["OCCUPATION"].ToString().Trim() ?
                                    dtMaxperiodPay.Rows[0]["OCCUPATION"].ToString().Trim() : dtMaxperiodPay.Rows[0]["OLD_OCCUPATION"].ToString().Trim();
                                employeeprogression.OldGrade = employeeprogression.Employee.Grade.Value.Trim() != dtMaxperiodPay.Rows[0]["GRADE"].ToString().Trim() ?
                                    dtMaxperiodPay.Rows[0]["GRADE"].ToString().Trim() : dtMaxperiodPay.Rows[0]["OLD_GRADE"].ToString().Trim();
                                employeeprogression.OldJobGrade = employeeprogression.Employee.JobGrade.Value.Trim() != dtMaxperiodPay.Rows[0]["JOB_GRADE"].ToString().Trim()
                                    ? dtMaxperiodPay.Rows[0]["JOB_GRADE"].ToString().Trim() : dtMaxperiodPay.Rows[0]["OLD_JOBGRADE"].ToString().Trim();
                                // PROFESSION_CODE and JOB_BAND_CODE are filled only for the
                                // ZENNETOR customisation. For other companies they must already be
                                // non-null here, or Trim throws.
                                employeeprogression.OLD_PROFESSION_CODE = employeeprogression.PROFESSION_CODE.Trim() != dtMaxperiodPay.Rows[0]["PROFESSION_CODE"].ToString().Trim() ?
                                    dtMaxperiodPay.Rows[0]["PROFESSION_CODE"].ToString().Trim() : dtMaxperiodPay.Rows[0]["OLD_PROFESSION_CODE"].ToString().Trim();
                                employeeprogression.OLD_JOB_BAND_CODE = employeeprogression.JOB_BAND_CODE.Trim() != dtMaxperiodPay.Rows[0]["JOB_BAND_CODE"].ToString().Trim() ?
                                    dtMaxperiodPay.Rows[0]["JOB_BAND_CODE"].ToString().Trim() : dtMaxperiodPay.Rows[0]["OLD_JOB_BAND_CODE"].ToString().Trim();


                                // Employment type history is tracked only for this customisation,
                                // using the same differs-then-stored-else-carry-forward rule. The
                                // database values are not trimmed here.
                                if (accesstoken.Customize_Company == "LORREVEX")
                                {
                                    employeeprogression.Old_EmploymentType = employeeprogression.EmploymentType.Trim() != dtMaxperiodPay.Rows[0]["EMPLOYMENT_TYPE"].ToString() ?
                                   dtMaxperiodPay.Rows[0]["EMPLOYMENT_TYPE"].ToString() : dtMaxperiodPay.Rows[0]["OLD_EMPLOYMENT_TYPE"].ToString();
                                }
                            }
                            else
                            {
                                // With no stored service row for the effective period, the old
                                // values come from the employee as passed in, before this period's
                                // progression row was applied.
                                employeeprogression.OldDepartment = employee.Department.Value;
                                employeeprogression.OdlDivision = employee.Division.Value;
                                employeeprogression.OldCategory = employee.Category.Value;
                                employeeprogression.OldCompany = employee.Company.Code;
                                employeeprogression.OldSection = employee.Section.Value;
                                employeeprogression.OldCostCenter = employee.EmployeeCostCentre[0].CostCentre.Value;
                                employeeprogression.OldCode = employee.Progression.Code;
                                employeeprogression.OldOccupation = employee.Occupation.Value;
                                employeeprogression.OldGrade = employee.Grade.Value;
                                employeeprogression.OldJobGrade = employee.JobGrade.Value;
                                employeeprogression.OLD_PROFESSION_CODE = employee.Progression.PROFESSION_CODE;
                                employeeprogression.OLD_JOB_BAND_CODE = employee.Progression.JOB_BAND_CODE;
                                if (accesstoken.Customize_Company == "LORREVEX")
                                {
                                    employeeprogression.Old_EmploymentType = employee.Progression.EmploymentType;
                                }
                            }

                            // An existing row for the period means update; no row means insert.
                            dataRow = dtEmpServ.Select("PERIOD = '" + lstPeriod[l].Value + "'");

                            if (dataRow.Length != 0)
                            {

                                // Compares yyyyMM strings as integers. Existing rows for periods
                                // before the effective period are left untouched, for example
                                // 202403 < 202405 skips the update.
                                if (Convert.ToInt32(lstPeriod[l].Value) >= Convert.ToInt32(email))
                                {
                                    // if Generate Employee Info or Employee Record obj will be selected please update the function in EmpServDAL  "UpdateEmpServ"
                                    empServDAL.UpdateEmpServ(employeeprogression, uldb);

                                    // For periods already processed in payroll, the same
                                    // organisational values are pushed into the payroll
                                    // transaction record.
                                    if (employee.IsAlreadyProcess)
                                    {
                                        ModifyRecord request = new ModifyRecord();
                                        request.EMP_NO = employee.No;
                                        request.PERIOD = lstPeriod[l].Value;
                                        request.DEPARTMENT = employee.Department.Value;
                                        // Cost centre comes from the chosen progression row.
                                        // Department, category, company, section and division come
                                        // from the employee object as passed in.
                                        request.COSTCENTER = employeeprogression.Employee.EmployeeCostCentre[0].CostCentre.Value;
                                        request.CATEGORY = employee.Category.Value;
                                        request.COMPANY = employee.Company.Code;
                                        request.CPFREFERENCE = objdata.CPFREFERENCE;
                                        request.SECTION = employee.Section.Value;
                                        request.DIVISION = employee.Division.Value;
                                        // dataTable is the sorted progression table here, so the
                                        // classification code is taken from the row in force at
                                        // period end.
                                        request.CLASSIFICATION_CODE = dataTable.Rows[0]["CLASSIFICATION_CODE"].ToString().Trim();

                                        pHtrxdal.UpdatePhtrxFromCareerPage(request, uldb);
                                    }
                                }
                            }
                            else
                            {
                                // Inserts happen for any period without a row, including periods
                                // before the effective period.
                                empServDAL.InsertEmpServ(employeeprogression, uldb);
                            }

                            // Recomputed for every period that had a qualifying progression row,
                            // whether it was inserted or updated.
                            empServDAL.UpdateServiceYearAndMonth(employee.No, lstPeriod[l].Value, uldb);
                            #endregion
                        }

                    }
                }
                #endregion

                if (is_open_db)
                {
                    // Committed only when this method began the transaction. A caller's
                    // transaction is left for the caller to commit.
                    uldb.TransCommit();
                }

                employee.PayGroup.Code = groupcode;
            }
            catch (Exception ex)
            {
                // Rolls back only the transaction this method began, then rethrows to the caller.
                if (is_open_db)
                {
                    uldb.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (is_open_db)
                {
                    this.CloseDB();
                }
            }
        }

        /// <summary>
        /// Acts only when Is_epf_old is "T". It inserts the employee into the setup table when
        /// absent. Otherwise it updates from EMS data when an email is present, or from detail data
        /// when the email is empty.
        /// </summary>
        public void UpdateSetupTable(Employee employee, BO.AccessToken accesstoken)
        {
            EmployeeDAL employeeDAL = new EmployeeDAL();
            SetupDAL setupDAL = new SetupDAL();

            // The token is built on every call, though it is used only when uldb is null.
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            bool is_open_db = false;

            try
            {
                if (uldb == null)
                {
                    is_open_db = true;
                    this.OpenDB(dbToken);
                }

                if (employee.Is_epf_old == "T")
                {
                    // A count of zero or less means the employee has no setup row yet.
                    if (setupDAL.IsEmployeeInSetup(employee, uldb) <= 0)
                    {
                        setupDAL.InsertSetupFromEMS(employee, uldb);
                    }
                    else if (employee.Address.Email != string.Empty)
                    {
                        setupDAL.UpdateSetupFromEMS(employee, uldb);
                    }
                    else
                    {
                        setupDAL.UpdateSetupFromDetail(employee, uldb);
                    }
                }
            }
            catch (Exception ex)
            {
                if (is_open_db)
                {
                    uldb.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (is_open_db)
                {
                    this.CloseDB();
                }
            }
        }

        /// <summary>
        /// Runs one DAL query on the current or a temporary connection and returns its table as the
        /// only table of a new DataSet.
        /// </summary>
        public DataSet LoadData_NPL_Shift_OT_Absent(Period period, Cycle cycle, ReportUtility reportUtil, List<Period> periodlst, List<Employee> emplst, Query query, BO.AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeeDAL = new EmployeeDAL();
            DataSet ds = new DataSet();

            bool is_open_db = false;
            try
            {
                if (uldb == null)
                {
                    is_open_db = true;
                    this.OpenDB(dbToken);

                }
                ds.Tables.Add(employeeDAL.LoadData_NPL_Shift_OT_Absent(period, cycle, reportUtil, periodlst, emplst, query, uldb));

            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                if (is_open_db)
                {
                    this.CloseDB();
                }
            }
            return ds;
        }

        /// <summary>
        /// Same pattern as the NPL loader: one DAL table wrapped in a new DataSet, with the
        /// connection closed only if it was opened here.
        /// </summary>
        public DataSet GetCPFMaxSummaryReport(Period period, ReportUtility reportutil, Query query, List<Employee> emplst, List<Period> periodlst, BO.AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeeDAL = new EmployeeDAL();
            DataSet ds = new DataSet();

            bool is_open_db = false;
            try
            {
                if (uldb == null)
                {
                    is_open_db = true;
                    this.OpenDB(dbToken);
                }

                ds.Tables.Add(employeeDAL.GetCPFMaxSummaryReport(period, reportutil, query, emplst, periodlst, uldb));

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (is_open_db)
                {
                    this.CloseDB();
                }
            }
            return ds;
        }

        /// <summary>
        /// Loads the detail rows, then fills per row YTDOW, YTDAW, ACCUMAW, YTDOWLIMIT, ADVCPFWAGE,
        /// CPFWAGE, CPFMAX and VARIANCE through YTDEmployeeBAL. The caller's period object is
        /// modified and, after the loop, holds the value of the last row's processing.
        /// </summary>
        public DataSet GetCPFMaxDetailReport(Period period, Cycle cycle, ReportUtility reportutil, Query query, List<Employee> emplst, List<Period> periodlst, BO.AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeeDAL = new EmployeeDAL();
            DataSet ds = new DataSet();

            bool is_open_db = false;
            try
            {
                if (uldb == null)
                {
                    is_open_db = true;
                    this.OpenDB(dbToken);
                }

                DataTable dt = employeeDAL.GetCPFMaxDetailReport(period, reportutil, query, emplst, periodlst, uldb);
                // Keeps the requested period so each row can start from it, because one branch
                // below rewrites period.Value.
                string periodValue = period.Value;


                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Restores the requested period before each row, undoing the prior-year value
                    // a previous row may have set.
                    period.Value = periodValue;
                    double newsalary = !string.IsNullOrEmpty(dt.Rows[i]["NEW_SALARY"].ToString()) ? Convert.ToDouble(dt.Rows[i]["NEW_SALARY"].ToString()) : 0;
                    string is_malaysia_payroll = !string.IsNullOrEmpty(dt.Rows[i]["IS_MALAYSIA_PAYROLL"].ToString()) ? dt.Rows[i]["IS_MALAYSIA_PAYROLL"].ToString() : "";
                    // A single row without PERIOD makes the whole method return null instead of a
                    // DataSet, and earlier computed rows are discarded. The finally block still
                    // closes a connection opened here.
                    if (dt.Rows[i]["PERIOD"] == null || string.IsNullOrEmpty(dt.Rows[i]["PERIOD"].ToString()))
                    {
                        return null;
                    }
                    // A missing date becomes 1 January 1900. That date serves as the
                    // no-termination marker tested in the later branches.
                    DateTime terminationDate = !string.IsNullOrEmpty(dt.Rows[i]["TERMINATION_DATE"].ToString()) ? Convert.ToDateTime(dt.Rows[i]["TERMINATION_DATE"].ToString()) : Convert.ToDateTime("01/01/1900");
                    DateTime lastPaymentDate = !string.IsNullOrEmpty(dt.Rows[i]["LAST_PAYMENT_DATE"].ToString()) ? Convert.ToDateTime(dt.Rows[i]["LAST_PAYMENT_DATE"].ToString()) : Convert.ToDateTime("01/01/1900");
                    // PERIOD is yyyyMM. For "202407", month is 7 and yearPassed is "2023".
                    int month = !string.IsNullOrEmpty(dt.Rows[i]["PERIOD"].ToString()) ? Convert.ToInt32(dt.Rows[i]["PERIOD"].ToString().Substring(4, 2)) : 0;
                    string yearPassed = (Convert.ToInt32(dt.Rows[i]["PERIOD"].ToString().Substring(0, 4)) - 1).ToString();

                    // CPFMAX starts at 0, so rows for years before 2004 keep 0 because the later
                    // computation is skipped for them.
                    dt.Rows[i]["CPFMAX"] = 0;


                    // A new helper is created per row on the shared connection.
                    YTDEmployeeBAL yTDEmployeeBAL = new YTDEmployeeBAL(uldb);

                    dt.Rows[i]["YTDOW"] = yTDEmployeeBAL.GetValue("CPFOWWAGE", period.Year, dt.Rows[i]);
                    dt.Rows[i]["YTDAW"] = yTDEmployeeBAL.GetValue("CPFAWWAGE", period.Year, dt.Rows[i]);
                    dt.Rows[i]["ACCUMAW"] = yTDEmployeeBAL.GetValue("ACTUAL_AW_PAID", period.Year, dt.Rows[i]);


                    // From 2004 the limit is chosen by month, payroll flag and termination.
                    // Earlier years call GetOWLIMIT with false.
                    if (Convert.ToInt32(period.Year) >= Convert.ToInt32("2004"))
                    {

                        // In December the limit is the actual year-to-date figure from the year's
                        // first period up to the row's period.
                        if (period.Month == "12")
                            dt.Rows[i]["YTDOWLIMIT"] = yTDEmployeeBAL.GetOWLIMIT(true, "CPFOWWAGE", period.Year + "01", dt.Rows[i]["Period"].ToString(), cycle, terminationDate, lastPaymentDate, dt.Rows[i]);
                        else if (is_malaysia_payroll == "T")
                        {
                            // For IS_MALAYSIA_PAYROLL "T", the year-to-date limit is projected to
                            // year end by adding GetOW for the remaining months. Example: month 7
                            // adds 5 times GetOW(newsalary, ...).
                            dt.Rows[i]["YTDOWLIMIT"] = (yTDEmployeeBAL.GetOWLIMIT(true, "CPFOWWAGE", period.Year + "01", dt.Rows[i]["Period"].ToString(), cycle, terminationDate, lastPaymentDate, dt.Rows[i])
                            + (12 - month) * yTDEmployeeBAL.GetOW(newsalary, period, cycle, terminationDate, lastPaymentDate));
                        }
                        else if (is_malaysia_payroll == "F" && terminationDate == Convert.ToDateTime("01/01/1900"))
                        {
                            // This changes the caller's period object. Its new Value stays in
                            // effect for the later GetCPFParameter calls of this row.
                            period.Value = yearPassed + "01";
                            // The end period is the prior year's December, for example "202312"
                            // for a row in 202407. The start is read from period.Year after the
                            // reassignment above.
                            dt.Rows[i]["YTDOWLIMIT"] = yTDEmployeeBAL.GetOWLIMIT(true, "CPFOWWAGE", period.Year + "01", yearPassed + "12", cycle, terminationDate, lastPaymentDate, dt.Rows[i]);
                        }
                        else
                        {
                            // Used for terminated employees and for any flag other than "T" or
                            // "F".
                            dt.Rows[i]["YTDOWLIMIT"] = yTDEmployeeBAL.GetOWLIMIT(true, "CPFOWWAGE", period.Year + "01", dt.Rows[i]["Period"].ToString(), cycle, terminationDate, lastPaymentDate, dt.Rows[i]);
                        }
                    }
                    else
                        dt.Rows[i]["YTDOWLIMIT"] = yTDEmployeeBAL.GetOWLIMIT(false, "CPFOWWAGE", period.Year + "01", dt.Rows[i]["Period"].ToString(), cycle, terminationDate, lastPaymentDate, dt.Rows[i]);

                    // ADVCPFWAGE is filled from the ADJCPFWAGE value.
                    dt.Rows[i]["ADVCPFWAGE"] = yTDEmployeeBAL.GetValue2("ADJCPFWAGE", dt.Rows[i]);
                    // CPFWAGE is the sum of the adjustment wage and the year-to-date AW and OW
                    // wages. All three cells must parse as numbers.
                    dt.Rows[i]["CPFWAGE"] = Convert.ToDouble(dt.Rows[i]["ADVCPFWAGE"].ToString()) + Convert.ToDouble(dt.Rows[i]["YTDAW"].ToString()) + Convert.ToDouble(dt.Rows[i]["YTDOW"].ToString());

                    if (Convert.ToInt32(period.Year) >= Convert.ToInt32("2004"))
                    {

                        // CPFMAX is the OWAW parameter for period.Value minus YTDOWLIMIT.
                        // period.Value may be the prior year's first period when the "F"
                        // non-terminated branch ran for this row.
                        if (is_malaysia_payroll == "T")
                            dt.Rows[i]["CPFMAX"] = yTDEmployeeBAL.GetCPFParameter(period.Value, "OWAW", terminationDate, lastPaymentDate, cycle.Code) - Convert.ToDouble(dt.Rows[i]["YTDOWLIMIT"].ToString());
                        else
                        {
                            if (period.Month == "12" || terminationDate != Convert.ToDateTime("01/01/1900"))
                                dt.Rows[i]["CPFMAX"] = yTDEmployeeBAL.GetCPFParameter(period.Value, "OWAW", terminationDate, lastPaymentDate, cycle.Code) - Convert.ToDouble(dt.Rows[i]["YTDOWLIMIT"].ToString());
                            else
                            {
                                dt.Rows[i]["CPFMAX"] = yTDEmployeeBAL.GetCPFParameter(period.Value, "OWAW", terminationDate, lastPaymentDate, cycle.Code) - Convert.ToDouble(dt.Rows[i]["YTDOWLIMIT"].ToString());
                            }
                        }
                        dt.Rows[i]["VARIANCE"] = 0;

                        // Variance is computed only for December or terminated rows, and only when
                        // ACCUMAW differs from YTDAW. Example: ACCUMAW 30000, YTDAW 28000 and
                        // CPFMAX 25000 give VARIANCE 5000.
                        if (period.Month == "12" || terminationDate != Convert.ToDateTime("01/01/1900"))
                        {
                            if (Convert.ToDouble(dt.Rows[i]["ACCUMAW"].ToString()) != Convert.ToDouble(dt.Rows[i]["YTDAW"].ToString()))
                                dt.Rows[i]["VARIANCE"] = Convert.ToDouble(dt.Rows[i]["ACCUMAW"].ToString()) - Convert.ToDouble(dt.Rows[i]["CPFMAX"].ToString());
                        }
                    }
                }
                // The table is added only after every row is processed, so the result is either
                // null or one fully computed table.
                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                if (is_open_db)
                {
                    this.CloseDB();
                }
            }
            return ds;
        }


        /// <summary>
        /// Load Career change Data From EmployeeProgression table by using by Employee No.
        /// </summary>
        /// <param name="empno"></param>
        /// <returns></returns>
        public DataSet LoadCareerDataFromEmpPros(Employee empno, ref Query query, BO.AccessToken accesstoken)
        {
            // Returns a DataSet whose first table is the career data. Depending on the
            // customisation code and query.IsHideWage, it adds an auto-create access table and a
            // "dt_user_access" table, and it always adds "temp_termination" last.
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeProgressionDAL employeeProgressionDAL = new EmployeeProgressionDAL();
            YTDEmployeeDAL ytdDAL = new YTDEmployeeDAL();
            WorkGroupDAL workGrpDAL = new WorkGroupDAL();
            EmployeeDAL employeeDAL = new EmployeeDAL();
            UserAccessDAL userAccessDAL = new UserAccessDAL();
            TerminationDAL terminationDAL = new TerminationDAL();

            DataTable dtTmp = new DataTable();
            DataSet ds = new DataSet();
            bool is_open_db = false;

            try
            {
                if (uldb == null)
                {
                    is_open_db = true;
                    this.OpenDB(dbToken);
                    uldb.IsEncrypt = accesstoken.IsEncrypt;
                }

                DataTable dt;

                // In mode "Q", query.IsBoolean is set true when the employee is in the hide-wage
                // list. The caller reads it back through the ref parameter; it is never reset to
                // false here.
                if (query.IsHideWage == "Q")
                {
                    dtTmp = employeeDAL.LoadHideWageEmployee(query, uldb);

                    if (dtTmp != null && dtTmp.Rows.Count > 0)
                    {
                        DataRow[] dr = dtTmp.Select("EMP_NO='" + empno.No + "'");
                        if (dr.Length != 0)
                        {
                            query.IsBoolean = true;
                        }
                    }
                }

                // The DAL load below receives the customisation code through the employee object.
                empno.Esetup0.Customize_Company = accesstoken.Customize_Company;

                dt = employeeProgressionDAL.LoadCareerDataByEmpNo(empno, uldb);

                // Only the first career row gets IS_PROCESSED, checked for the period of its
                // PAY_EFFECTIVE_DATE. For example, 15 March 2024 gives "202403". A missing check
                // result stores "F".
                if (dt != null && dt.Rows.Count > 0)
                {
                    DateTime calc_date = Convert.ToDateTime(dt.Rows[0]["PAY_EFFECTIVE_DATE"]);
                    string calc_period = calc_date.Year.ToString() + calc_date.Month.ToString().PadLeft(2, '0');

                    DataTable dtprocesscheck = ytdDAL.CheckProcessRecord(empno.No, calc_period, accesstoken.Customize_Company, uldb);

                    if (dtprocesscheck != null && dtprocesscheck.Rows.Count > 0)
                        dt.Rows[0]["IS_PROCESSED"] = dtprocesscheck.Rows[0][0].ToString();
                    else
                        dt.Rows[0]["IS_PROCESSED"] = "F";

                    // Accepts the IS_PROCESSED edit so the row is not reported as modified.
                    dt.AcceptChanges();
                }

                // The career table is always the first table in the DataSet, even when it has no
                // rows.
                ds.Tables.Add(dt);

                // The extra access table for this customisation has no table name set, so
                // consumers locate it by position.
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    #region GET USER ACCESS For Career Page for Customer LORREVEX
                    UserAccessDAL userAccDAL = new UserAccessDAL();

                    ds.Tables.Add(userAccDAL.GetEnabledAutoCreated(accesstoken.User.UserID, uldb));
                    #endregion
                }

                // The user access table is added for every mode except "N".
                if (query.IsHideWage != "N")
                {
                    DataTable dtUserAccess = userAccessDAL.LoadDataByUser(accesstoken.User.UserID, uldb);
                    dtUserAccess.TableName = "dt_user_access";
                    ds.Tables.Add(dtUserAccess);
                }

                // Termination records are always added, and the table is named so consumers can
                // find it regardless of which optional tables came before.
                DataTable dtTermination = terminationDAL.LoadTerminationRecordByEmpNo(empno, uldb);
                dtTermination.TableName = "temp_termination";
                ds.Tables.Add(dtTermination);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (is_open_db)
                {
                    this.CloseDB();
                }
            }

            return ds;
        }

        #endregion
    }
}
