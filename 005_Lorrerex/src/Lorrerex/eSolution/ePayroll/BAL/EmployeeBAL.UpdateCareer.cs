/*
 * Saves an edited career (EMP_PROS) record for one employee and carries its effects onto the
 * employee master, pay group calendar, MVC values, allowances, cost centre, service periods and
 * statutory settings. When zo is null on entry, the method opens the database and begins a
 * transaction, and later commits, rolls back and closes it itself. Otherwise it works with the
 * caller's zo and leaves those steps to the caller. Before any write, it checks that the career
 * row belongs to this employee and that its stored timestamp still matches the one loaded with the
 * record. Audit snapshots are taken before the updates and processed after them, and the flow
 * branches on accesstoken.Customize_Company, Country and EmsApproval.
 */
using System;
using System.Web;
using System.Web.Script.Serialization;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using EpayrollServiceLibrary;
using Lorrerex.WebUtil;
using Lorrerex.Misc;
using Lorrerex.DbUtil;
using FlexCel.Core;
using FlexCel.XlsAdapter;
namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// OldObj holds the pre-edit progression; it feeds the audit calls, and its
        /// PayeffectiveDate decides whether service periods are backtraced. Because empobj is
        /// passed by ref, the fields overwritten from the saved career row are visible to the
        /// caller.
        /// </summary>
        public void UpdateCareer(ref Employee empobj, EmployeeProgression OldObj, AccessToken accesstoken)
        {
            DbToken sqlsvrtoken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL edal = new EmployeeDAL();
            EmployeeProgressionDAL epro = new EmployeeProgressionDAL();
            EmploymentDAL emDAL = new EmploymentDAL();
            EmpServDAL emDAL_EmpServ = new EmpServDAL();
            PHtrxDAL PTDAL = new PHtrxDAL();
            DataTable dt = new DataTable();
            ESETUP0DAL esetup0DAL = new ESETUP0DAL();
            SQLDAL msDAL = new SQLDAL();
            // Records whether this call began the transaction; commit, rollback and CloseDB all
            // depend on it, so a call that joins an existing zo never ends the caller's
            // transaction.
            bool bTransaction = false;
            try
            {
                if (zo == null)
                {
                    bTransaction = true;
                    OpenDB(sqlsvrtoken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                // Repeated so the encryption flag also applies when an existing zo is reused.
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;              
                string emsApproval = accesstoken.EmsApproval;
                DataSet oldDsForAudit = new DataSet();
                SearchBy auditSearchBy = new SearchBy();
                List<SearchBy> searchByForAud = new List<SearchBy>();
                DataTable lstTableForAudit = new DataTable();
                bool emsTriggerExist = false;
                // With EMS approval on, the current EMP_PROS row for this CAREERID is snapshotted
                // before anything changes. lstTableForAudit and emsTriggerExist are filled here by
                // ref and consumed together with oldDsForAudit by ProcessAuditForApprovalStandard
                // near the end.
                if (emsApproval == "Y")
                {
                    auditSearchBy.ColumnName = "CAREERID";
                    auditSearchBy.ColumnValue = empobj.Progression.AutoID.ToString();
                    auditSearchBy.TableName = "EMP_PROS";
                    searchByForAud.Add(auditSearchBy);

                    oldDsForAudit = GetExistingDataByAuditSetting(empobj.No, "Career", accesstoken.User.Role, searchByForAud, ref lstTableForAudit, ref emsTriggerExist, zo);
                }
                PayGroupBAL pgBAL = new PayGroupBAL(zo);
                EmployeeCostCentreBAL ecostBAL = new EmployeeCostCentreBAL(zo);
                EmpServBAL empservBAL = new EmpServBAL(zo);
                DataTable dtForAudit = new DataTable();
                // The RES and LAP snapshots are taken before any update so the matching
                // ProcessAuditFor calls after the writes can compare against pre-change data.
                if (accesstoken.Customize_Company == "RES")
                {
                    dtForAudit = GetDataforAuditCheckingForKnow(empobj.No, "EMPLOYEE", zo);
                }
                if (accesstoken.Customize_Company == "LAP")
                {
                    dtForAudit = edal.GetEmployeeDataforAuditCheckingForLap(empobj.No, zo);
                }
                // Ownership check: the employee number stored for this career ID is compared after
                // trimming and upper-casing both sides. If no row comes back, the check passes
                // without error.
                dt = epro.GetEmpNoByCarrerID(empobj.Progression.AutoID, zo);
                if (dt != null && dt.Rows.Count > 0)
                {
                    if (dt.Rows[0]["EMP_NO"].ToString().Trim().ToUpper() != empobj.No.Trim().ToUpper())
                        throw new Exception("Employee number not found. Please load the page again.");
                }
                dt = new DataTable();
                // Optimistic concurrency: the stored TIME_STAMP bytes must equal
                // empobj.Progression.Timestamp byte for byte, or the save is rejected. If the
                // career row is not found, the check is skipped.
                dt = msDAL.GetTimeStamp("EMP_PROS", "TIME_STAMP", "CAREERID", empobj.Progression.AutoID, zo);
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        byte[] byte1 = new byte[0];
                        byte1 = (byte[])dt.Rows[0][0];
                        if (!byte1.SequenceEqual(empobj.Progression.Timestamp))
                            throw new Exception("The record you attempted to save was modified by another user after you got the original values. Please reload again and Save. Otherwise you will overwrite your value to another user modified.");
                    }
                }
                dt = new DataTable();

                // Audit entries are built from the in-memory new and old objects and written
                // before EMP_PROS itself is updated. These calls take sqlsvrtoken, not zo.
                UpdateAuditEmpPros(empobj.Progression, OldObj, accesstoken, sqlsvrtoken);
                UpdateAuditEmployee(empobj, OldObj.Employee, accesstoken, sqlsvrtoken);
                empobj.Esetup0.Customize_Company = accesstoken.Customize_Company;
                epro.UpdateEmpPros(empobj.Progression, zo);

                // For Indonesia, a company change reloads the employee's contribution defaults
                // from the income tax table for the new company and payroll year. The step is
                // skipped when Message1 is "1". If the table has no rows, the exception rolls back
                // the transaction this method owns.
                if (accesstoken.Country == "INDONESIA" && empobj.Progression.IsCompanyChanged && empobj.Message1 != "1")
                {
                    IncomeTaxDAL IncomeTaxDAL = new IncomeTaxDAL();
                    Cfund cfund = new Cfund();
                    cfund.Companycode = empobj.Company.Code;
                    cfund.Period.Year = empobj.Period.Year;
                    dt = new DataTable();
                    dt = IncomeTaxDAL.LoadIncomeTax(cfund, zo);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // One DataView is reused, and each RowFilter replaces the previous one, so
                        // dv[0] is the first row for that FORWHAT code. A blank FM_AMOUNT becomes
                        // 0. Jkn_ee and Jkn_er are decimals; the others are doubles.
                        DataView dv = new DataView(dt);
                        dv.RowFilter = string.Format("FORWHAT='{0}'", "JHE");
                        empobj.Jamsos_ee = dv[0]["FM_AMOUNT"].ToString().Trim() != string.Empty ? Convert.ToDouble(dv[0]["FM_AMOUNT"]) : 0;
                        dv.RowFilter = string.Format("FORWHAT='{0}'", "JHR");
                        empobj.Jamsos_er = dv[0]["FM_AMOUNT"].ToString().Trim() != string.Empty ? Convert.ToDouble(dv[0]["FM_AMOUNT"]) : 0;
                        dv.RowFilter = string.Format("FORWHAT='{0}'", "JIT");
                        empobj.Jamsos_it = dv[0]["FM_AMOUNT"].ToString().Trim() != string.Empty ? Convert.ToDouble(dv[0]["FM_AMOUNT"]) : 0;
                        dv.RowFilter = string.Format("FORWHAT='{0}'", "NEE");
                        empobj.Jkn_ee = dv[0]["FM_AMOUNT"].ToString().Trim() != string.Empty ? Convert.ToDecimal(dv[0]["FM_AMOUNT"]) : decimal.Zero;
                        dv.RowFilter = string.Format("FORWHAT='{0}'", "NER");
                        empobj.Jkn_er = dv[0]["FM_AMOUNT"].ToString().Trim() != string.Empty ? Convert.ToDecimal(dv[0]["FM_AMOUNT"]) : decimal.Zero;
                        dv.RowFilter = string.Format("FORWHAT='{0}'", "JPE");
                        empobj.JpEmployee = dv[0]["FM_AMOUNT"].ToString().Trim() != string.Empty ? Convert.ToDouble(dv[0]["FM_AMOUNT"]) : 0;
                        dv.RowFilter = string.Format("FORWHAT='{0}'", "JPR");
                        empobj.JpEmployer = dv[0]["FM_AMOUNT"].ToString().Trim() != string.Empty ? Convert.ToDouble(dv[0]["FM_AMOUNT"]) : 0;
                        dv.RowFilter = string.Format("FORWHAT='{0}'", "JKK");
                        empobj.JkkEmployer = dv[0]["FM_AMOUNT"].ToString().Trim() != string.Empty ? Convert.ToDouble(dv[0]["FM_AMOUNT"]) : 0;
                        dv.RowFilter = string.Format("FORWHAT='{0}'", "JKM");
                        empobj.JkmEmployer = dv[0]["FM_AMOUNT"].ToString().Trim() != string.Empty ? Convert.ToDouble(dv[0]["FM_AMOUNT"]) : 0;
                        edal.SaveIndonesiaDefault(empobj, zo);
                    }
                    else
                    {
                        throw new Exception("INCOMETB setting not found.");
                    }
                    IncomeTaxDAL = null;
                }

                // Every wage-related step below (salary, MVC, allowance) is skipped while
                // IsHideWage is set.
                if (empobj.Progression.bIsRecalculateSalary && !empobj.IsHideWage)
                {
                    ReCalculateSalary(empobj, accesstoken);
                }

                // Category "T" always rewrites the MVC value and recalculates the accumulation
                // from PayeffectiveDate. Other categories do the same only when IsMvcUpdate is
                // set. Both paths make the same two calls with -1 as the last argument.
                if (empobj.Progression.Mvc.category == "T" && !empobj.IsHideWage)
                {
                    epro.UpdateMvcValue(empobj.Progression, zo);
                    ReCalculateMvcAccumulate(empobj.No, empobj.Progression.PayeffectiveDate, empobj.Progression.Mvc.smvcround, empobj.Progression.Mvc.mvcmethod, empobj.Progression.Mvc.mvcscheme, empobj.Progression.Mvc.nvcmax, empobj.Progression.Mvc.mvcdefault, accesstoken, -1);
                }
                else
                {
                    if (empobj.Progression.IsMvcUpdate && !empobj.IsHideWage)
                    {
                        epro.UpdateMvcValue(empobj.Progression, zo);
                        ReCalculateMvcAccumulate(empobj.No, empobj.Progression.PayeffectiveDate, empobj.Progression.Mvc.smvcround, empobj.Progression.Mvc.mvcmethod, empobj.Progression.Mvc.mvcscheme, empobj.Progression.Mvc.nvcmax, empobj.Progression.Mvc.mvcdefault, accesstoken, -1);
                    }
                }
                if (empobj.Progression.IsAllowanceUpdate && !empobj.IsHideWage)
                {
                    epro.UpdateAllowance(empobj.Progression, zo);
                }
                // Pay group details are generated before IsChangePayGroup is set and the calendar
                // is built. The employee's stored pay group is changed only when this career row
                // is the latest record.
                if (empobj.Progression.IsGenerateCalendar)
                {
                    pgBAL.GenerateEmployeePayGroupDetails(empobj.PayGroup, accesstoken);
                    empobj.IsChangePayGroup = true;
                    GenerateEmployeeCalendar(empobj, accesstoken);
                    if (empobj.Progression.IsLatestRecord)
                    {
                        edal.UpdateEmployeePayGroup(empobj, zo);
                    }
                }

                // The employment effective date is written only when it has been set (not
                // DateTime.MinValue) and the progression code is FJOIN or FSTART.
                if (empobj.Employment.Effective_Date != DateTime.MinValue)
                {
                    if (empobj.Progression.Code == "FJOIN" || empobj.Progression.Code == "FSTART")
                    {
                        emDAL.UpdateEffectiveDate(empobj.Employment, zo);
                    }
                }
                // Rereads the saved career row by employee number and pay effective date, then
                // copies its organisational fields onto empobj so that UpdateEmployeeFromCareer
                // writes them to the employee master. If no row is found, empobj keeps its
                // incoming values and newsalary stays 0.
                DataTable dt_careerbeingupdated = epro.LoadDataByEmpNoAndPayEffectiveDate(empobj.Progression, zo);
                int iCareerID = 0;
                double newsalary = 0;
                if (dt_careerbeingupdated != null && dt_careerbeingupdated.Rows.Count > 0)
                {
                    empobj.JobGrade.Value = dt_careerbeingupdated.Rows[0]["JOBGRADE"].ToString();
                    // Assumes EmployeeCostCentre has at least one entry; index 0 is also used
                    // below for Periodend and cost centre generation.
                    empobj.EmployeeCostCentre[0].CostCentre.Value = dt_careerbeingupdated.Rows[0]["COST_CENTRE"].ToString();
                    empobj.Department.Value = dt_careerbeingupdated.Rows[0]["DEPARTMENT"].ToString();
                    empobj.Category.Value = dt_careerbeingupdated.Rows[0]["CATEGORY"].ToString();
                    empobj.Occupation.Value = dt_careerbeingupdated.Rows[0]["OCCUPATION"].ToString();
                    empobj.Division.Value = dt_careerbeingupdated.Rows[0]["DIVISION"].ToString();
                    empobj.Section.Value = dt_careerbeingupdated.Rows[0]["SECTION"].ToString();
                    empobj.Grade.Value = dt_careerbeingupdated.Rows[0]["GRADE"].ToString();
                    empobj.Classification.Value = dt_careerbeingupdated.Rows[0]["CLASSIFICATION_CODE"].ToString();
                    empobj.Company.Code = dt_careerbeingupdated.Rows[0]["COMPANYCODE"].ToString();
                    empobj.Progression.PROFESSION_CODE = dt_careerbeingupdated.Rows[0]["PROFESSION_CODE"].ToString();
                    empobj.Progression.JOB_BAND_CODE = dt_careerbeingupdated.Rows[0]["JOB_BAND_CODE"].ToString();
                    empobj.JobLevel.Value = dt_careerbeingupdated.Rows[0]["JOBLEVEL"].ToString().Trim();
                    // A NULL or whitespace NEW_SALARY leaves newsalary at 0, and that 0 is what
                    // the base wage update below receives.
                    if (dt_careerbeingupdated.Rows[0]["NEW_SALARY"] != DBNull.Value && !string.IsNullOrWhiteSpace(dt_careerbeingupdated.Rows[0]["NEW_SALARY"].ToString()))
                    {
                        newsalary = Convert.ToDouble(dt_careerbeingupdated.Rows[0]["NEW_SALARY"]); //employee basewage
                    }

                    iCareerID = Convert.ToInt32(dt_careerbeingupdated.Rows[0]["CAREERID"]);
                    if (accesstoken.Customize_Company == "LORREVEX")
                    {
                        // Employment type comes from the career row, and pay type is derived from
                        // it together with the occupation just copied.
                        empobj.Emp_Type = dt_careerbeingupdated.Rows[0]["EMPLOYMENT_TYPE"].ToString();
                        empobj.PayType.Code = GetPayTypeByEmploymentType(empobj.Emp_Type, empobj.Occupation.Value);
                        // For LORREVEX, employees whose type is not salaried are switched to
                        // semi-monthly pay with a 50% mid-month split.
                        if (!IsSalaryedEmployee(empobj.Emp_Type))
                        {
                            empobj.Is_semi_month = "T";
                            empobj.MidMonthPercent = 50;
                        }
                    }
                }
                dt_careerbeingupdated = null;
                edal.UpdateEmployeeFromCareer(empobj, zo);
                edal.UpdateEmployeeBaseWageFromCareer(empobj.No, newsalary, zo);
                // On a company change, RES customers use their own settings update. Employment
                // defaults are reset only when Isdelete is non-empty. For Malaysia with a real
                // company code (not ALL or NONE), the employer's SOCSO_NO, EPF_AC_NO and INCO_NO
                // are copied onto the employee's pay item record.
                if (empobj.Progression.IsCompanyChanged)
                {
                    if (accesstoken.Customize_Company == "RES")
                        edal.UpdateEmployeeSettingRes(empobj, zo);
                    else
                        edal.UpdateEmployeeSetting(empobj, zo);
                    if (empobj.Employment.Isdelete != string.Empty)
                        emDAL.UpdateDefaultSetting(empobj.Employment, zo);
                    if (accesstoken.Country == "MALAYSIA")
                    {
                        EmpPayItemMyDAL EmpPayItemMyDAL = new EmpPayItemMyDAL();
                        if (empobj.Company.Code != "ALL" && empobj.Company.Code != "NONE")
                        {
                            StatutoryDAL statutoryDAL = new StatutoryDAL();
                            DataRow dr = statutoryDAL.GetEmployerStatutoryByCompanyMY(zo, empobj.Company.Code);
                            Dictionary<string, object> dic = new Dictionary<string, object>();
                            dic.Add("ER_SOCSO_AC_NO", dr["SOCSO_NO"].ToString());
                            dic.Add("ER_EPF_ACC", dr["EPF_AC_NO"].ToString());
                            dic.Add("ER_INCO_NO", dr["INCO_NO"].ToString());
                            dic.Add("EMP_NO", empobj.No);
                            EmpPayItemMyDAL.UpdateEmployerStatutory(zo, dic);
                        }
                    }
                }
                if (empobj.Progression.IsHiredDateUpdate)
                {
                     // The audit record is inserted before the hired date is overwritten.
                     InsertAuditHiredDate(empobj, accesstoken, sqlsvrtoken);
                     edal.UpdateEmployeeHiredDate(empobj, zo);
                }
                if (empobj.Progression.IsOriginalHiredDateUpdate)
                {
                    edal.UpdateEmployeeOriginalHiredDate(empobj, zo);
                }

                if (empobj.IsChangePayTypeSE) InsertAuditEmployeePayType(empobj, accesstoken, sqlsvrtoken);

                // When the progression code changes, the rejoin creation link is cleared. The
                // employment row matching the effective date and code is deleted only if the
                // employee has more than one employment row, so at least one row remains.
                if (empobj.Progression.IsChangeProCode)
                {

                    emDAL_EmpServ.UpdateRejoinCreationNull(empobj.Progression, zo);
                    int iEmploymentRow = emDAL.GetCountByEmpNo(empobj.Employment, zo);

                    if (iEmploymentRow > 1)
                    {
                        emDAL.DeleteEmploymentByEffectiveDateAndCode(empobj.Employment, zo);
                    }
                    dt = epro.LoadProgressionCodeAndDateByEmpNo(empobj.Progression, zo);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // Rows are scanned in the order returned, and Hireddate is overwritten on
                        // every row visited. For rows PROMOTION then REJOIN, Hireddate takes the
                        // PROMOTION date, then the REJOIN date, and the update is made with the
                        // REJOIN date. If no row has a hire-type code, no update is made.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string Progression_Code = dt.Rows[i]["CODE"].ToString().Trim().ToUpper();
                            empobj.Hireddate = Convert.ToDateTime(dt.Rows[i]["PROGRESSION_DATE"]);
                            if (Progression_Code == "FJOIN" || Progression_Code == "FSTART" || Progression_Code == "REJOIN" || Progression_Code == "REHIRED")
                            {
                                edal.UpdateEmployeeHiredDate(empobj, zo);
                                break;
                            }
                        }
                    }
                }

                Period EndYear = GetYearFromEmpServ(accesstoken);
                // When a service end period exists, it becomes the employee's end year and the
                // cost centre's Periodend. The first four characters of sPeriod are taken as the
                // year.
                if (!string.IsNullOrEmpty(EndYear.sPeriod))
                {
                    empobj.EndYear = EndYear;
                    empobj.EmployeeCostCentre[0].Periodend = EndYear.sPeriod;
                    empobj.EndYear.Year = EndYear.sPeriod.Substring(0, 4);
                }

                if (empobj.EmployeeCostCentre[0].IsGenerateCostCenter)
                    ecostBAL.GenerateCostCentre(empobj.EmployeeCostCentre[0], accesstoken);

                // Period.Value must be set here because the RES CPF reference step just below
                // reads it.
                empobj.Period.Value = empobj.Progression.EffectivePeriod;
                if (accesstoken.Customize_Company == "RES")
                {
                    ProcessAuditForKnow(empobj.No, accesstoken.User.UserID, "EMPLOYEE", dtForAudit, zo);
                    if (empobj.Progression.IsUpdateCpfRef)
                    {
                        GetCpfRefAndBySectionCode(empobj.Section.Value, empobj.No, accesstoken.User.UserID, empobj.Period.Value, empobj.Cycle.cCycles, zo);
                    }
                }
                if (accesstoken.Customize_Company == "LAP")
                {
                    ProcessAuditForLap(empobj.No, accesstoken.User.UserID, "EMPLOYEE", "U", dtForAudit, zo);
                }
                DateTime newDate = empobj.Progression.PayeffectiveDate;
                DateTime oldDate = OldObj.PayeffectiveDate;
                // The backtrace runs only when the new pay effective month is the same as or later
                // than the old one. For example, old month 3 and new month 6 of the same year give
                // strPeriod = year + "06" and fromdate = day 1 of month 3. Moving the date to an
                // earlier month skips it.
                if (oldDate.Year < newDate.Year || (oldDate.Year == newDate.Year && oldDate.Month <= newDate.Month))
                {
                    string strPeriod = newDate.Year.ToString() + newDate.Month.ToString("D2");
                    DateTime fromdate = new DateTime(oldDate.Year, oldDate.Month, 1);
                    emDAL_EmpServ.BacktraceAndUpdatePeriods(empobj.No, strPeriod, fromdate, zo);
                }
                // Service rows are regenerated from EMP_PROS after the backtrace, so they reflect
                // the updated career history.
                GenerateEmployeeServeFromEmpPros(empobj.No, empobj.Progression.PayeffectiveDate, accesstoken.Customize_Company, zo);
                // For exit codes, the resignation creation time is stamped with the server clock,
                // and the employee status is recomputed and saved.
                if (empobj.Progression.Code == "RESIGNED" || empobj.Progression.Code == "TERMINATED" || empobj.Progression.Code == "PURGE")
                {
                    empobj.ResignCreationDate = System.DateTime.Now;
                    empobj.EmpStatus = empservBAL.ComputeEmployeeStatus(empobj, accesstoken);
                    emDAL_EmpServ.UpdateEmployeeStatus(empobj, zo);
                }
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    // LORREVEX tenure is recalculated from the progression's classification and
                    // pay effective date.
                    emDAL.UpdateTenureService(empobj.No, empobj.Progression.Employee.Classification.Value, empobj.Progression.PayeffectiveDate, zo);
                }
                if (emsApproval == "Y")
                {
                    // Compares the snapshot taken at the start with the data as it is now, after
                    // all updates above.
                    ProcessAuditForApprovalStandard(oldDsForAudit, lstTableForAudit, searchByForAud, empobj.No, "Career", false, accesstoken.User.UserID, emsTriggerExist, accesstoken.IsEmsApprovalAdmin, zo);
                }
                if (bTransaction)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // Any failure undoes this method's own transaction and is rethrown. A caller-owned
                // transaction is left for the caller to roll back.
                if (bTransaction)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                edal = null;
                // The connection is closed only if this call opened it.
                if (bTransaction)
                {
                    CloseDB();
                }
            }
        }
    }
}
