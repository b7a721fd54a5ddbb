/*
 * Maintains an employee's career (progression) history and the records that depend on it. Every
 * public method shares the connection field zo: a method opens zo only when no outer caller
 * already holds it, and in that case it also commits or rolls back and closes it. Otherwise the
 * work joins the caller's transaction. InsertCareer checks for a duplicate, stores a progression
 * row and then spreads its effects to the employee master, employment, bank, service, cost centre,
 * calendar and audit records, in an order where later steps read what earlier steps wrote.
 * DeleteEmpPors undoes a progression and its dependent rows; the remaining methods are read-only
 * lookups for date of birth, name, salary range and the last processed period.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BAL;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.PayrollCore;
using Lorrerex.Misc;
using Lorrerex.WebUtil;
using System.Data;
using Lorrerex.DbUtil;
using System.ServiceModel;
using System.Web.Script.Serialization;
using System.Dynamic;
using System.Linq;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using FlexCel.Pdf;
using System.Net.Mail;
using System.Net.Mime;
namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// empobj is passed by ref and changes are written back into it: salary fields, ERR_MSG,
        /// ProcessPeriod, Period, EndYear and others. On a duplicate progression it sets ERR_MSG
        /// and returns before any write. Otherwise the progression row is inserted first, and every
        /// later step relies on that row already being stored.
        /// </summary>
        public void InsertCareer(ref Employee empobj, AccessToken accesstoken)
        {
            Lorrerex.DbUtil.DbToken dbtok;
            dbtok = MiscBAL.initsqlserverDbToken(accesstoken);
            Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL objdal = new Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL();
            Lorrerex.eSolution.ePayroll.DAL.EmployeeProgressionDAL objEmpProsDal = new Lorrerex.eSolution.ePayroll.DAL.EmployeeProgressionDAL();
            Lorrerex.eSolution.ePayroll.DAL.EmploymentDAL objEmploymentDal = new Lorrerex.eSolution.ePayroll.DAL.EmploymentDAL();
            Lorrerex.eSolution.ePayroll.DAL.EmpServDAL objEmpServDal = new Lorrerex.eSolution.ePayroll.DAL.EmpServDAL();
            Lorrerex.eSolution.ePayroll.DAL.PHtrxDAL objPhtrxDal = new Lorrerex.eSolution.ePayroll.DAL.PHtrxDAL();
            Lorrerex.eSolution.ePayroll.DAL.EmployeeBankDAL objEmpBankDal = new Lorrerex.eSolution.ePayroll.DAL.EmployeeBankDAL();
            DataTable dtEmpMasterData = new DataTable();
            // Read once at the start; a value of "Y" turns on the approval-audit step just before
            // the commit.
            string strApprovalAudit = accesstoken.EmsApproval;
            // Marks whether this call owns zo. Only the owner begins, commits, rolls back and
            // closes it; when an outer caller already holds zo, all writes here join that caller's
            // transaction.
            bool isFisrtTimeConnDbUsed = false;
            try
            {
                //!For starting DB Transaction control
                //!If there is not outer boundry for DB connectivity then this block of code will be executed
                if (zo == null)
                {
                    isFisrtTimeConnDbUsed = true;
                    //! provides open connectivity with DB
                    OpenDB(dbtok);
                    // The encryption flag must be set after OpenDB has created zo and before any
                    // query runs.
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    //! provides instance to start new  transaction.
                    zo.TransBegin();
                }
                // Applies the caller's encryption flag even when zo came from an outer caller.
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                // These helper BALs are built on the same zo, so their writes join this
                // transaction and commit or roll back together with it.
                PayGroupBAL objPayGroupBal = new PayGroupBAL(zo);
                EmployeeCostCentreBAL objEmpCCBal = new EmployeeCostCentreBAL(zo);
                EmpServBAL objEmpServBal = new EmpServBAL(zo);
                DataTable dtAudit = new DataTable();
                // The before-image for the audit is loaded here, ahead of every write, and handed
                // to the matching audit step near the end of the method.
                if (accesstoken.Customize_Company == "RES")
                {
                    dtAudit = GetDataforAuditCheckingForKnow(empobj.No, "EMPLOYEE", zo);
                }
                if (accesstoken.Customize_Company == "LAP")
                {//! for audit checking
                    dtAudit = objdal.GetEmployeeDataforAuditCheckingForLap(empobj.No, zo);
                }
                // On a company change for Indonesia, the new company's income-tax defaults for the
                // employee's year are loaded. One FM_AMOUNT per FORWHAT code is copied onto the
                // employee, with a blank amount becoming 0, and the result is saved through
                // SaveIndonesiaDefault.
                if (accesstoken.Country == "INDONESIA" && empobj.Progression.IsCompanyChanged)
                {
                    Lorrerex.eSolution.ePayroll.DAL.IncomeTaxDAL objIdnTaxDal = new Lorrerex.eSolution.ePayroll.DAL.IncomeTaxDAL();
                    Cfund objCfundBo = new Cfund();
                    objCfundBo.Companycode = empobj.Company.Code;
                    objCfundBo.Period.Year = empobj.Period.Year;
                    DataTable dtIdnTaxDefault = new DataTable();
                    dtIdnTaxDefault = objIdnTaxDal.LoadIncomeTax(objCfundBo, zo);
                    DataView dtIndonesiaTax = new DataView(dtIdnTaxDefault);
                    // Each RowFilter assignment replaces the previous one on the same view, so
                    // dtIndonesiaTax[0] is always the first row that matches the current code.
                    dtIndonesiaTax.RowFilter = string.Format("FORWHAT='{0}'", "JHE");
                    empobj.Jamsos_ee = dtIndonesiaTax[0]["FM_AMOUNT"].ToString().Trim() != string.Empty ? Convert.ToDouble(dtIndonesiaTax[0]["FM_AMOUNT"]) : 0.00;
                    dtIndonesiaTax.RowFilter = string.Format("FORWHAT='{0}'", "JHR");
                    empobj.Jamsos_er = dtIndonesiaTax[0]["FM_AMOUNT"].ToString().Trim() != string.Empty ? Convert.ToDouble(dtIndonesiaTax[0]["FM_AMOUNT"]) : 0.00;
                    dtIndonesiaTax.RowFilter = string.Format("FORWHAT='{0}'", "JIT");
                    empobj.Jamsos_it = dtIndonesiaTax[0]["FM_AMOUNT"].ToString().Trim() != string.Empty ? Convert.ToDouble(dtIndonesiaTax[0]["FM_AMOUNT"]) : 0.00;
                    dtIndonesiaTax.RowFilter = string.Format("FORWHAT='{0}'", "JPE");
                    empobj.JpEmployee = dtIndonesiaTax[0]["FM_AMOUNT"].ToString().Trim() != string.Empty ? Convert.ToDouble(dtIndonesiaTax[0]["FM_AMOUNT"]) : 0.00;
                    dtIndonesiaTax.RowFilter = string.Format("FORWHAT='{0}'", "JPR");
                    empobj.JpEmployer = dtIndonesiaTax[0]["FM_AMOUNT"].ToString().Trim() != string.Empty ? Convert.ToDouble(dtIndonesiaTax[0]["FM_AMOUNT"]) : 0.00;
                    dtIndonesiaTax.RowFilter = string.Format("FORWHAT='{0}'", "JKK");
                    empobj.JkkEmployer = dtIndonesiaTax[0]["FM_AMOUNT"].ToString().Trim() != string.Empty ? Convert.ToDouble(dtIndonesiaTax[0]["FM_AMOUNT"]) : 0.00;
                    dtIndonesiaTax.RowFilter = string.Format("FORWHAT='{0}'", "JKM");
                    empobj.JkmEmployer = dtIndonesiaTax[0]["FM_AMOUNT"].ToString().Trim() != string.Empty ? Convert.ToDouble(dtIndonesiaTax[0]["FM_AMOUNT"]) : 0.00;
                    objdal.SaveIndonesiaDefault(empobj, zo);
                    objIdnTaxDal = null;
                }

                // A count above zero means a progression with the same code, pay effective date
                // and progression date already exists, and nothing is written.
                if (objEmpProsDal.LoadRecordByDateCodeAndEmpNo(empobj.Progression, zo) > 0)
                {
                    empobj.ERR_MSG = "Duplicate record. Same Code,Pay Effective Date, Progression Date already exist.";
                    return;
                }
                // Takes the old salary from NEW_SALARY of the row returned by
                // LoadProgressionForRecalculateSalary and adds the increment. For example, 3000 +
                // 250 gives a new salary of 3250. If that query returns no rows, the values
                // already on the progression are kept.
                if (empobj.Progression.bIsRecalculateSalary && !empobj.IsHideWage)
                {
                    dtEmpMasterData = objEmpProsDal.LoadProgressionForRecalculateSalary(empobj.Progression, zo);
                    if (dtEmpMasterData != null && dtEmpMasterData.Rows.Count > 0)
                    {
                        empobj.Progression.Oldsalary = Convert.ToDouble(dtEmpMasterData.Rows[0]["NEW_SALARY"]);
                        empobj.Progression.Newslary = empobj.Progression.Oldsalary + empobj.Progression.Incrementsalary;
                    }
                }
                // When wages are hidden, the caller's wage figures are not used. Every wage field
                // is copied from the employee's latest progression, so the new row repeats the
                // current pay. Old and new salary become equal and the increment becomes 0.
                if (empobj.IsHideWage)
                {
                    dtEmpMasterData = objEmpProsDal.LoadLatestRecordByEmpNoOrderByEffDateAndID(empobj.Progression, zo);
                    if (dtEmpMasterData != null && dtEmpMasterData.Rows.Count > 0)
                    {
                        empobj.Progression.Newslary = Convert.ToDouble(dtEmpMasterData.Rows[0]["NEW_SALARY"]);
                        empobj.Progression.Oldsalary = Convert.ToDouble(dtEmpMasterData.Rows[0]["NEW_SALARY"]);
                        empobj.Progression.Incrementsalary = 0.00;

                        // In each of these copies, an empty column value becomes 0 and any other
                        // value is converted. The FTE amounts use decimal while the other amounts
                        // use double.
                        empobj.Progression.Nvc = (dtEmpMasterData.Rows[0]["NVC"].ToString() == string.Empty ? 0.00 : Convert.ToDouble(dtEmpMasterData.Rows[0]["NVC"]));
                        empobj.Progression.Nvcaccum = (dtEmpMasterData.Rows[0]["NVCACCUM"].ToString() == string.Empty ? 0.00 : Convert.ToDouble(dtEmpMasterData.Rows[0]["NVCACCUM"]));
                        empobj.Progression.Nvcpercent = (dtEmpMasterData.Rows[0]["NVCPERCENT"].ToString() == string.Empty ? 0.00 : Convert.ToDouble(dtEmpMasterData.Rows[0]["NVCPERCENT"]));
                        empobj.Progression.Aipercent = (dtEmpMasterData.Rows[0]["AIPERCENT"].ToString() == string.Empty ? 0.00 : Convert.ToDouble(dtEmpMasterData.Rows[0]["AIPERCENT"]));
                        empobj.Progression.Annualinc = (dtEmpMasterData.Rows[0]["ANNUALINC"].ToString() == string.Empty ? 0.00 : Convert.ToDouble(dtEmpMasterData.Rows[0]["ANNUALINC"]));
                        empobj.Progression.Nvcmax = (dtEmpMasterData.Rows[0]["NVCMAX"].ToString() == string.Empty ? 0.00 : Convert.ToDouble(dtEmpMasterData.Rows[0]["NVCMAX"]));

                        empobj.Progression.Allow1 = (dtEmpMasterData.Rows[0]["EXTRA_SALARY1"].ToString() == string.Empty ? 0.00 : Convert.ToDouble(dtEmpMasterData.Rows[0]["EXTRA_SALARY1"]));
                        empobj.Progression.Allow2 = (dtEmpMasterData.Rows[0]["EXTRA_SALARY2"].ToString() == string.Empty ? 0.00 : Convert.ToDouble(dtEmpMasterData.Rows[0]["EXTRA_SALARY2"]));
                        empobj.Progression.Allow3 = (dtEmpMasterData.Rows[0]["EXTRA_SALARY3"].ToString() == string.Empty ? 0.00 : Convert.ToDouble(dtEmpMasterData.Rows[0]["EXTRA_SALARY3"]));
                        empobj.Progression.Allow4 = (dtEmpMasterData.Rows[0]["EXTRA_SALARY4"].ToString() == string.Empty ? 0.00 : Convert.ToDouble(dtEmpMasterData.Rows[0]["EXTRA_SALARY4"]));
                        empobj.Progression.Allow5 = (dtEmpMasterData.Rows[0]["EXTRA_SALARY5"].ToString() == string.Empty ? 0.00 : Convert.ToDouble(dtEmpMasterData.Rows[0]["EXTRA_SALARY5"]));
                        empobj.Progression.Allow6 = (dtEmpMasterData.Rows[0]["EXTRA_SALARY6"].ToString() == string.Empty ? 0.00 : Convert.ToDouble(dtEmpMasterData.Rows[0]["EXTRA_SALARY6"]));
                        empobj.Progression.Allow7 = (dtEmpMasterData.Rows[0]["EXTRA_SALARY7"].ToString() == string.Empty ? 0.00 : Convert.ToDouble(dtEmpMasterData.Rows[0]["EXTRA_SALARY7"]));
                        empobj.Progression.Allow8 = (dtEmpMasterData.Rows[0]["EXTRA_SALARY8"].ToString() == string.Empty ? 0.00 : Convert.ToDouble(dtEmpMasterData.Rows[0]["EXTRA_SALARY8"]));
                        empobj.Progression.Allow9 = (dtEmpMasterData.Rows[0]["EXTRA_SALARY9"].ToString() == string.Empty ? 0.00 : Convert.ToDouble(dtEmpMasterData.Rows[0]["EXTRA_SALARY9"]));
                        empobj.Progression.Allow10 = (dtEmpMasterData.Rows[0]["EXTRA_SALARY10"].ToString() == string.Empty ? 0.00 : Convert.ToDouble(dtEmpMasterData.Rows[0]["EXTRA_SALARY10"]));
                        empobj.Progression.Allow11 = (dtEmpMasterData.Rows[0]["EXTRA_SALARY11"].ToString() == string.Empty ? 0.00 : Convert.ToDouble(dtEmpMasterData.Rows[0]["EXTRA_SALARY11"]));
                        empobj.Progression.Allow12 = (dtEmpMasterData.Rows[0]["EXTRA_SALARY12"].ToString() == string.Empty ? 0.00 : Convert.ToDouble(dtEmpMasterData.Rows[0]["EXTRA_SALARY12"]));

                        empobj.Progression.GrossWage = (dtEmpMasterData.Rows[0]["GROSS_PAY"].ToString() == string.Empty ? 0.00 : Convert.ToDouble(dtEmpMasterData.Rows[0]["GROSS_PAY"]));
                        empobj.Progression.FTE_EMP_TYPE = dtEmpMasterData.Rows[0]["FTE_EMP_TYPE"].ToString().Trim();
                        empobj.Progression.FTE_INC_TYPE = dtEmpMasterData.Rows[0]["FTE_INC_TYPE"].ToString().Trim();
                        empobj.Progression.FTE_INC_AMT = (dtEmpMasterData.Rows[0]["FTE_INC_AMT"].ToString() == string.Empty ? 0.00m : Convert.ToDecimal(dtEmpMasterData.Rows[0]["FTE_INC_AMT"]));
                        empobj.Progression.FTE_NEW_SAL = (dtEmpMasterData.Rows[0]["FTE_NEW_SAL"].ToString() == string.Empty ? 0.00m : Convert.ToDecimal(dtEmpMasterData.Rows[0]["FTE_NEW_SAL"]));
                        empobj.Progression.FTE_OLD_SAL = (dtEmpMasterData.Rows[0]["FTE_OLD_SAL"].ToString() == string.Empty ? 0.00m : Convert.ToDecimal(dtEmpMasterData.Rows[0]["FTE_OLD_SAL"]));
                        empobj.Progression.FTE_PT_HR = (dtEmpMasterData.Rows[0]["FTE_PT_HR"].ToString() == string.Empty ? 0.00m : Convert.ToDecimal(dtEmpMasterData.Rows[0]["FTE_PT_HR"]));
                        empobj.Progression.FTE_FT_HR = (dtEmpMasterData.Rows[0]["FTE_FT_HR"].ToString() == string.Empty ? 0.00m : Convert.ToDecimal(dtEmpMasterData.Rows[0]["FTE_FT_HR"]));
                    }
                    // Clears the table so its later reuse in this method does not start from the
                    // hidden-wage row.
                    dtEmpMasterData = new DataTable();
                }

                // Set before the insert and before the later employee updates that receive empobj.
                empobj.Esetup0.Customize_Company = accesstoken.Customize_Company;
                objEmpProsDal.InsertEmpPros(empobj.Progression, zo);

                // For this customization the MVC accumulation is skipped completely. For every
                // other customization it is recalculated from the pay effective date when the
                // category is "T" or when IsMvcUpdate is set.
                if (accesstoken.Customize_Company == "STE")
                {
                }
                else
                {
                    if (empobj.Progression.Mvc.category == "T")
                    {
                        ReCalculateMvcAccumulate(empobj.No, empobj.Progression.PayeffectiveDate, empobj.Progression.Mvc.smvcround, empobj.Progression.Mvc.mvcmethod, empobj.Progression.Mvc.mvcscheme, empobj.Progression.Mvc.nvcmax, empobj.Progression.Mvc.mvcdefault, accesstoken, -1);
                    }
                    else
                    {
                        if (empobj.Progression.IsMvcUpdate)
                        {
                            ReCalculateMvcAccumulate(empobj.No, empobj.Progression.PayeffectiveDate, empobj.Progression.Mvc.smvcround, empobj.Progression.Mvc.mvcmethod, empobj.Progression.Mvc.mvcscheme, empobj.Progression.Mvc.nvcmax, empobj.Progression.Mvc.mvcdefault, accesstoken, -1);
                        }
                    }
                }

                //! Audit Saving
                InsertAuditEmpPros(empobj, accesstoken, dbtok); //! for audit saving
                //! to get updated record from DB
                objEmpProsDal.GetLastRecordByPayEffectiveDate(empobj.Progression, zo);
                // Runs only after the new row has been inserted and re-read by
                // GetLastRecordByPayEffectiveDate, and never for hidden wages.
                if (empobj.Progression.bIsRecalculateSalary  && !empobj.IsHideWage)
                {
                    ReCalculateSalary(empobj, accesstoken);
                }
                //! generate employeeworkinghours
                if (empobj.Progression.IsGenerateCalendar)
                {
                    // Pay group details are generated before the calendar, and IsChangePayGroup is
                    // set to true first. The pay group on the employee master changes only when
                    // this progression is the latest one.
                    objPayGroupBal.GenerateEmployeePayGroupDetails(empobj.PayGroup, accesstoken);
                    empobj.IsChangePayGroup = true;
                    GenerateEmployeeCalendar(empobj, accesstoken);
                    if (empobj.Progression.IsLatestRecord)
                    {
                        objdal.UpdateEmployeePayGroup(empobj, zo);
                    }
                }

                //!To Insert EmpMaster New Default
                if (empobj.Progression.ProgressionDate != DateTime.MinValue && (empobj.Progression.Code == "FJOIN" || empobj.Progression.Code == "FSTART"))
                {
                    if (objEmploymentDal.GetCountByEmpNo(empobj.Employment, zo) > 0)
                    {
                        objEmploymentDal.UpdateEffectiveDate(empobj.Employment, zo);
                    }
                    else
                        objEmploymentDal.InsertDefaultEmployment(empobj.Employment, zo);

                    // Requires Bank to contain at least one entry. The existence check uses only
                    // Bank[0], and all entries are inserted only when it finds no rows.
                    if (objEmpBankDal.GetCountByEmpNo(empobj.Bank[0], zo) == 0)
                    {
                        for (int bank = 0; bank < empobj.Bank.Count; bank++)
                        {
                            objEmpBankDal.InsertDefaultEmpBank(empobj.Bank[bank], zo);
                        }
                    }
                }
                // Only the latest progression is copied onto the employee master, so inserting an
                // older, back-dated row leaves the current master values unchanged.
                if (empobj.Progression.IsLatestRecord)
                {
                    // For this customization, the department, cost centre, company and division
                    // currently held in the career data are loaded into a separate Employee. That
                    // object is passed to UpdateAuditEmployee together with the incoming empobj.
                    if (accesstoken.Customize_Company == "CREATIVE")
                    {
                        Employee objAuditEmp = new Employee();
                        DataTable dtCareerAudit = new DataTable();
                        dtCareerAudit = objdal.LoadCareerDataForModifyPage(empobj.No, zo);
                        if (dtCareerAudit != null && dtCareerAudit.Rows.Count > 0)
                        {
                            objAuditEmp.Department.Value = dtCareerAudit.Rows[0]["DEPARTMENT_CODE"].ToString().Trim();
                            objAuditEmp.CostCenter.Value = dtCareerAudit.Rows[0]["COST_CENTRE_CODE"].ToString().Trim();
                            objAuditEmp.Company.Code = dtCareerAudit.Rows[0]["COMPANY_CODE"].ToString().Trim();
                            objAuditEmp.Division.Value = dtCareerAudit.Rows[0]["DIVISION_CODE"].ToString().Trim();
                            objAuditEmp.Message1 = "creative";
                            UpdateAuditEmployee(empobj, objAuditEmp, accesstoken, dbtok);
                        }
                        objAuditEmp = null;
                    }
                    empobj.Emp_Type = empobj.Progression.EmploymentType;
                    // On a rejoin or rehire the notice period is reset to "0" before the master
                    // update.
                    if ((empobj.Progression.Code.ToUpper().Trim() == "REJOIN" || empobj.Progression.Code.ToUpper().Trim() == "REHIRED"))
                    {
                        empobj.Notice_period = "0";
                    }
                    if (accesstoken.Customize_Company == "LORREVEX")
                    {
                        empobj.Esetup0.Customize_Company = "LORREVEX";
                        // The pay type is derived from the employment type and occupation. A
                        // non-salaried employment type also switches the employee to semi-monthly
                        // pay at a mid-month percentage of 50.
                        empobj.PayType.Code = GetPayTypeByEmploymentType(empobj.Progression.EmploymentType, empobj.Occupation.Value);
                        // LORREVEX employees who are not salaried are paid semi-monthly at 50 percent
                        // in mid-month.
                        if (!IsSalaryedEmployee(empobj.Progression.EmploymentType))
                        {
                            empobj.Is_semi_month = "T";
                            empobj.MidMonthPercent = 50;
                        }
                    }
                    // The master update comes first, and then the base wage is set to the
                    // progression's new salary. That salary may have been recalculated or copied
                    // earlier in this method.
                    objdal.UpdateEmployeeFromCareer(empobj, zo);

                    objdal.UpdateEmployeeBaseWageFromCareer(empobj.No, empobj.Progression.Newslary, zo);
                }

                //! To update the report setting base on company
                if (empobj.Progression.IsCompanyChanged)
                {
                    // A company change updates the employee settings. Employment default settings
                    // are updated only when Employment.Isdelete is non-empty.
                    objdal.UpdateEmployeeSetting(empobj, zo);

                    if (empobj.Employment.Isdelete != string.Empty)
                        objEmploymentDal.UpdateDefaultSetting(empobj.Employment, zo);

                    if (accesstoken.Country == "MALAYSIA")
                    {
                        EmpPayItemMyDAL objEmpPayItemMyDal = new EmpPayItemMyDAL();
                        // For Malaysia, the SOCSO, EPF and income-tax employer numbers are copied
                        // from the new company's employer statutory row onto the employee's pay
                        // items. The codes "ALL" and "NONE" are skipped, and this step expects a
                        // row to exist for any other company code.
                        if (empobj.Company.Code != "ALL" && empobj.Company.Code != "NONE")
                        {
                            StatutoryDAL objStatDal = new StatutoryDAL();
                            DataRow rowCmp = objStatDal.GetEmployerStatutoryByCompanyMY(zo, empobj.Company.Code);
                            Dictionary<string, object> dctQry = new Dictionary<string, object>();
                            dctQry.Add("ER_SOCSO_AC_NO", rowCmp["SOCSO_NO"].ToString());
                            dctQry.Add("ER_EPF_ACC", rowCmp["EPF_AC_NO"].ToString());
                            dctQry.Add("ER_INCO_NO", rowCmp["INCO_NO"].ToString());
                            dctQry.Add("EMP_NO", empobj.No);
                            objEmpPayItemMyDal.UpdateEmployerStatutory(zo, dctQry);
                        }
                        objEmpPayItemMyDal = null;
                    }
                }
                if (empobj.Progression.IsHiredDateUpdate)
                {
                    objdal.UpdateEmployeeHiredDate(empobj, zo);
                }
                if (empobj.Progression.IsOriginalHiredDateUpdate)
                {
                    objdal.UpdateEmployeeOriginalHiredDate(empobj, zo);
                }
                // When the progression code changes, the rejoin creation date is cleared, and one
                // employment row is deleted when more than one exists. The hired date is then
                // rebuilt from the remaining progressions.
                if (empobj.Progression.IsChangeProCode)
                {
                    //! Update EMS_RJOIN_CREATION_DATE to Null
                    objEmpServDal.UpdateRejoinCreationNull(empobj.Progression, zo);
                    int empno = objEmploymentDal.GetCountByEmpNo(empobj.Employment, zo);
                    if (empno > 1)
                    {
                        objEmploymentDal.DeleteEmploymentByEffectiveDateAndCode(empobj.Employment, zo);
                    }
                    //! Update the hired date
                    dtEmpMasterData = objEmpProsDal.LoadProgressionCodeAndDateByEmpNo(empobj.Progression, zo);
                    if (dtEmpMasterData != null && dtEmpMasterData.Rows.Count > 0)
                    {
                        // Rows are scanned in the order the query returns them. The first row
                        // whose code is a join, start, rejoin or rehire code supplies the hired
                        // date and ends the loop. If no row matches, Hireddate holds the last
                        // row's date but is not written.
                        for (int dr = 0; dr < dtEmpMasterData.Rows.Count; dr++)
                        {
                            string sProCode = dtEmpMasterData.Rows[dr]["CODE"].ToString().Trim().ToUpper();
                            empobj.Hireddate = Convert.ToDateTime(dtEmpMasterData.Rows[dr]["PROGRESSION_DATE"]);
                            if (sProCode.Equals("FJOIN") || sProCode.Equals("FSTART") || sProCode.Equals("REJOIN") || sProCode == "REHIRED")
                            {
                                objdal.UpdateEmployeeHiredDate(empobj, zo);
                                break;
                            }
                        }
                    }
                }
                // The new salary is pushed to the service records only when it changed and wages
                // are not hidden.
                if (empobj.Progression.IsChangeSalary && !empobj.IsHideWage)
                {
                    objEmpServDal.UpdateNewSalaryByEmpNo(empobj.Progression, zo);
                }
                // On a rejoin or rehire the employee becomes active again ("AC"). The employment,
                // resign and termination dates all take the pay effective date before
                // LoadEmploymentLatestAndInsertResignRecord runs.
                if (empobj.Progression.Code.ToUpper().Trim() == "REJOIN" || empobj.Progression.Code.ToUpper().Trim() == "REHIRED")
                {
                    empobj.Employment.Employment_status = "AC";
                    empobj.Termination_status = "AC";
                    empobj.Employment.Effective_Date = empobj.Progression.PayeffectiveDate;
                    empobj.ResignCreationDate = empobj.Progression.PayeffectiveDate;
                    empobj.TerminationDate = empobj.Progression.PayeffectiveDate;
                    LoadEmploymentLatestAndInsertResignRecord(empobj, accesstoken);
                }
                // When the service data yields an end period, it becomes the cost-centre period
                // end. Its first four characters become the end year, so sPeriod must be at least
                // four characters long, and EmployeeCostCentre must contain at least one entry.
                Period endYear = GetYearFromEmpServ(accesstoken);
                if (!string.IsNullOrEmpty(endYear.sPeriod))
                {
                    empobj.EndYear = endYear;
                    empobj.EmployeeCostCentre[0].Periodend = endYear.sPeriod;
                    empobj.EndYear.Year = endYear.sPeriod.Substring(0, 4);
                }
                if (empobj.EmployeeCostCentre[0].IsGenerateCostCenter)
                    objEmpCCBal.GenerateCostCentre(empobj.EmployeeCostCentre[0], accesstoken);
                // When requested, the first PERIOD returned by CheckProcessRecord is stored in
                // ProcessPeriod. The value is left unchanged when no processed record exists.
                if (empobj.Progression.IsProcessCheck)
                {
                    DataTable dtMaxPeriod;
                    dtMaxPeriod = objPhtrxDal.CheckProcessRecord(empobj.Progression, zo);
                    if (dtMaxPeriod.Rows.Count > 0)
                    {
                        empobj.Progression.ProcessPeriod = dtMaxPeriod.Rows[0]["PERIOD"].ToString();
                    }
                }

                // Set before the service rebuild; the CPF reference step below also reads this
                // value.
                empobj.Period.Value = empobj.Progression.EffectivePeriod;
                //! Generate Employeeserve
                GenerateEmployeeServeFromEmpPros(empobj.No, empobj.Progression.PayeffectiveDate, accesstoken.Customize_Company, zo);
                //!Populate Employee for  "RESIGNED" or "TERMINATED" or "PURGED"
                if (empobj.Progression.Code == "RESIGNED" || empobj.Progression.Code == "TERMINATED" || empobj.Progression.Code == "PURGE")
                {
                    empobj.ResignCreationDate = DateTime.Now;
                    empobj.EmpStatus = objEmpServBal.ComputeEmployeeStatus(empobj, accesstoken);
                    objEmpServDal.UpdateEmployeeStatus(empobj, zo);
                }
                if (accesstoken.Customize_Company == "RES")
                {
                    // Compares the before-image taken at the start with the data as it is now,
                    // after all writes.
                    ProcessAuditForKnow(empobj.No, accesstoken.User.UserID, "EMPLOYEE", dtAudit, zo);
                    if (empobj.Progression.IsUpdateCpfRef)
                    {
                        GetCpfRefAndBySectionCode(empobj.Section.Value, empobj.No, accesstoken.User.UserID, empobj.Period.Value, empobj.Cycle.cCycles, zo);
                    }
                }
                if (accesstoken.Customize_Company == "LAP")
                {//! for Audit
                    ProcessAuditForLap(empobj.No, accesstoken.User.UserID, "EMPLOYEE", "U", dtAudit, zo);
                }
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    //! Code added for employees modify career with payeffective date_to year maintain
                    objEmploymentDal.UpdateTenureService(empobj.No, empobj.Progression.Employee.Classification.Value, empobj.Progression.PayeffectiveDate, zo);
                }
                //! Code added for Checking and Insert EMPLOYMENT and BANK tables if there is no record, (EMPowerApproval)
                bool EmployeeExists = false;
                // For approval auditing, the existing career data for the user's role is loaded.
                // It is then processed against a search on EMP_NO in EMP_PROS; EmployeeExists is
                // filled by the load and passed on to the processing step.
                if (strApprovalAudit == "Y")
                {
                    DataTable prevemp = new DataTable();
                    DataSet result = GetExistingDataByAuditSetting(empobj.No, "Career", accesstoken.User.Role, null, ref prevemp, ref EmployeeExists, zo);
                    List<SearchBy> searchbyfields = new List<SearchBy>();
                    SearchBy empnum = new SearchBy();
                    empnum.ColumnName = "EMP_NO";
                    empnum.ColumnValue = empobj.No;
                    empnum.TableName = "EMP_PROS";
                    searchbyfields.Add(empnum);
                    ProcessAuditForApprovalStandard(result, prevemp, searchbyfields, empobj.No, "Career", false, accesstoken.User.UserID, EmployeeExists, accesstoken.IsEmsApprovalAdmin, zo);
                }
                //!To Commit DB Transaction
                if (isFisrtTimeConnDbUsed)
                {
                    // Only the call that began the transaction commits it; a nested call leaves
                    // the commit to its caller.
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (isFisrtTimeConnDbUsed)
                {
                    // The rollback happens only when this call began the transaction. The
                    // exception is always rethrown, so an outer owner can roll back its own
                    // transaction.
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                objdal = null;
                // Closes zo only when this call opened it, so an outer caller's connection stays
                // open.
                if (isFisrtTimeConnDbUsed)
                {
                    //! To Close DB
                    CloseDB();
                }
            }
        }
        /// <summary>
        /// Removes one progression row and its dependent records inside the shared transaction,
        /// with the same ownership rules as InsertCareer. The audit before-image is read before the
        /// delete, and the audit processing runs after all deletes.
        /// </summary>
        public void DeleteEmpPors(Employee empobj, AccessToken accesstoken)
        {
            Lorrerex.DbUtil.DbToken dbtok;
            dbtok = MiscBAL.initsqlserverDbToken(accesstoken);

            Lorrerex.eSolution.ePayroll.DAL.EmployeeProgressionDAL objEmpProsDal = new Lorrerex.eSolution.ePayroll.DAL.EmployeeProgressionDAL();
            Lorrerex.eSolution.ePayroll.DAL.EmpServDAL objEmpServDal = new Lorrerex.eSolution.ePayroll.DAL.EmpServDAL();
            Lorrerex.eSolution.ePayroll.DAL.EmploymentDAL objEmploymentDal = new Lorrerex.eSolution.ePayroll.DAL.EmploymentDAL();
            bool isFisrtTimeConnDbUsed = false;
            DataSet result = new DataSet();
            try
            {


                //!For starting DB Transaction control
                //!If there is not outer boundry for DB connectivity then this block of code will be executed
                if (zo == null)
                {
                    isFisrtTimeConnDbUsed = true;
                    //! provides open connectivity with DB
                    OpenDB(dbtok);

                    //! provides instance to start new  transaction.
                    zo.TransBegin();
                }
                //! for audit checking
                DataTable dtAudit = new DataTable();
                if (accesstoken.Customize_Company == "RES")
                {
                    dtAudit = GetDataforAuditCheckingForKnow(empobj.No, "EMPLOYEE", zo);
                }
                // The progression row is deleted before the rejoin cleanup, so UpdateHiredDate
                // works only from the remaining progressions.
                objEmpProsDal.DeleteEmpPros(empobj.Progression, zo);

                DeleteAuditEmpPros(empobj, accesstoken, dbtok);
                // Deleting a rejoin or rehire clears the rejoin creation date. It also removes one
                // employment row when more than one exists, then recomputes the hired date.
                if (empobj.Progression.Code.ToUpper().Trim() == "REJOIN" || empobj.Progression.Code.ToUpper().Trim() == "REHIRED")
                {
                    //! Update EMS_RJOIN_CREATION_DATE to Null
                    objEmpServDal.UpdateRejoinCreationNull(empobj.Progression, zo);
                    int empno = objEmploymentDal.GetCountByEmpNo(empobj.Employment, zo);
                    if (empno > 1)
                    {
                        objEmploymentDal.DeleteEmploymentByEffectiveDateAndCode(empobj.Employment, zo);
                    }
                    UpdateHiredDate(empobj, accesstoken);
                }

                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    // Rows linked to the progression's AutoID are removed as well. A "NOWPR" code
                    // deletes increments by career ID and any other code deletes them by increment
                    // ID; redesignation rows are always deleted by new ID.
                    Lorrerex.eSolution.ePayroll.DAL.AnnualIncrementDAL objIncDal = new Lorrerex.eSolution.ePayroll.DAL.AnnualIncrementDAL();
                    if (empobj.Progression.Code.ToUpper().Trim() == "NOWPR")
                    {
                        objIncDal.DeleteByIncrementCareerID(empobj.Progression.AutoID, zo);
                    }
                    else
                    {
                        objIncDal.DeleteByIncrementID(empobj.Progression.AutoID, zo);
                    }
                    Lorrerex.eSolution.ePayroll.DAL.ReDesignationAndPromotionDAL objReDesDal = new Lorrerex.eSolution.ePayroll.DAL.ReDesignationAndPromotionDAL();
                    objReDesDal.DeleteByNewID(empobj.Progression.AutoID, zo);
                }
                if (accesstoken.Customize_Company == "RES")
                {
                    ProcessAuditForKnow(empobj.No, accesstoken.User.UserID, "EMPLOYEE", dtAudit, zo);
                }
                if (accesstoken.Customize_Company == "LAP")
                {//! for Audit
                    ProcessAuditForLap(empobj.No, accesstoken.User.UserID, "EMPLOYEE", "D", dtAudit, zo);
                }
                //!To Commit DB Transaction
                if (isFisrtTimeConnDbUsed)
                {
                    zo.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (isFisrtTimeConnDbUsed)
                {
                    zo.TransRollback();
                }
                throw ex;
            }
            finally
            {
                objEmpProsDal = null;
                if (isFisrtTimeConnDbUsed)
                {
                    //! To Close DB
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Reads the DOB of the first returned row. It opens zo only when none is held and never
        /// begins a transaction. An empty result makes Rows[0] throw.
        /// </summary>
        public DateTime GetEmployeeDOBByEmpNo(Employee empobj, AccessToken accesstoken)
        {
            Lorrerex.DbUtil.DbToken dbtok = MiscBAL.initsqlserverDbToken(accesstoken);
            Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL objEmpDal = new Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL();
            bool isFisrtTimeConnDbUsed = false;
            DataSet result = new DataSet();
            try
            {
                //!For starting DB Transaction control
                //!If there is not outer boundry for DB connectivity then this block of code will be executed
                if (zo == null)
                {
                    isFisrtTimeConnDbUsed = true;
                    //! provides open connectivity with DB
                    OpenDB(dbtok);
                }
                return Convert.ToDateTime(objEmpDal.GetDOBByEmpNo(empobj, zo).Rows[0]["DOB"]);
            }
            catch (Exception ex)
            { throw ex; }
            finally
            {
                objEmpDal = null;
                if (isFisrtTimeConnDbUsed)
                {
                    //! To Close DB
                    CloseDB();
                }
            }
        }
        /// <summary>
        /// Does not check zo. It always opens a connection and begins a transaction, and in finally
        /// it commits and closes them. It returns the trimmed EMP_NAME of the first row, or an
        /// empty string when no row is found.
        /// </summary>
        public string GetEmployeeNameByEmpNo(string empno, AccessTokenDB accesstoken)
        {
            Lorrerex.DbUtil.DbToken dbtok = MiscBAL.initsqlserverDbToken(accesstoken);
            Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL objEmpDal = new Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL();
            bool isFisrtTimeConnDbUsed = false;
            try
            {
                isFisrtTimeConnDbUsed = true;
                OpenDB(dbtok);
                zo.TransBegin();

                DataTable dtName = objEmpDal.GetEmployeeNameByEmpNo(empno, zo);
                if (dtName.Rows.Count > 0)
                {
                    return dtName.Rows[0]["EMP_NAME"].ToString().Trim();
                }
                return "";
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objEmpDal = null;
                if (isFisrtTimeConnDbUsed)
                {
                    zo.TransCommit();
                    CloseDB();
                }
            }
        }
        /// <summary>
        /// For LORREVEX the DataSet holds two tables: the wage range, then the LORREVEX periods for the
        /// employment type. Other companies get one table from the salary range code.
        /// </summary>
        public DataSet ValidSalaryRange(string SalaryRange, WageHeader obj, AccessToken accesstoken)
        {

            // Opens zo only when none is held and never begins a transaction; each branch adds its
            // tables to ds in a fixed order.
            DataTable dt = new DataTable();
            Lorrerex.DbUtil.DbToken dbtok = MiscBAL.initsqlserverDbToken(accesstoken);
            Lorrerex.eSolution.ePayroll.DAL.CodeDAL objCodeDal = new Lorrerex.eSolution.ePayroll.DAL.CodeDAL();
            Lorrerex.eSolution.ePayroll.DAL.WageHeaderDAL objWgeDal = new Lorrerex.eSolution.ePayroll.DAL.WageHeaderDAL();
            Lorrerex.eSolution.ePayroll.BO.Code codeObj = new Lorrerex.eSolution.ePayroll.BO.Code();
            // The salary range code is used only by the non-customized branch, through codeObj.
            codeObj.Value = SalaryRange;
            DataSet ds = new DataSet();
            bool isFisrtTimeConnDbUsed = false;
            try
            {
                //!For starting DB Transaction control
                //!If there is not outer boundry for DB connectivity then this block of code will be executed
                if (zo == null)
                {
                    isFisrtTimeConnDbUsed = true;
                    //! provides open connectivity with DB
                    OpenDB(dbtok);
                }
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    // Index 0 of the result holds this wage range and index 1 holds the periods
                    // for obj.EMPLOYMENT_TYPE.
                    dt = objWgeDal.GetMaxAndMinByOcuupationAndEmploymentAndSchemeAndDepartment(obj, zo);
                    ds.Tables.Add(dt);
                    Lorrerex.eSolution.ePayroll.DAL.PeriodLorrevexDAL objmcd=new Lorrerex.eSolution.ePayroll.DAL.PeriodLorrevexDAL();
                    ds.Tables.Add( objmcd.GetPeriodLorrevexByEmpType(obj.EMPLOYMENT_TYPE,zo));
                }
                else
                {
                    dt = objCodeDal.CheckSalaryRange(codeObj, zo);
                    ds.Tables.Add(dt);
                }
            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                if (isFisrtTimeConnDbUsed)
                {
                    //! To Close DB
                    CloseDB();
                }
                objCodeDal = null;
            }
            return ds;
        }
        /// <summary>
        /// This method is used to check whether the employee is already process
        /// </summary>
        /// <returns>
        /// If record exists then return max processed period
        /// </returns>
        public string IsAlreadyProcess(Employee empobj, AccessToken accesstoken)
        {
            // Returns the PERIOD of the first row from CheckProcessRecord, or an empty string when
            // there is none.
            Lorrerex.DbUtil.DbToken dbtok = MiscBAL.initsqlserverDbToken(accesstoken);
            Lorrerex.eSolution.ePayroll.DAL.PHtrxDAL objPhtrxDal = new Lorrerex.eSolution.ePayroll.DAL.PHtrxDAL();
            bool isFisrtTimeConnDbUsed = false;
            try
            {
                //!For starting DB Transaction control
                //!If there is not outer boundry for DB connectivity then this block of code will be executed
                if (zo == null)
                {
                    isFisrtTimeConnDbUsed = true;
                    //! provides open connectivity with DB
                    OpenDB(dbtok);

                    //! provides instance to start new  transaction.
                    zo.TransBegin();
                }

                DataTable dtMaxPeriod;
                dtMaxPeriod = objPhtrxDal.CheckProcessRecord(empobj.Progression, zo);
                if (dtMaxPeriod.Rows.Count > 0)
                {
                    return dtMaxPeriod.Rows[0]["PERIOD"].ToString();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (isFisrtTimeConnDbUsed)
                {
                    //! To Close DB
                    CloseDB();
                }
                objPhtrxDal = null;
            }
            return "";
        }

        /// <summary>
        /// This method is used to check whether the employee is already process
        /// </summary>
        /// <returns>
        /// If record exists then return max processed period
        /// </returns>
        public string IsAlreadyProcess(string EmpNo, string sPeriod, string CustomizeCompany, DbConnect dbconn)
        {
            Lorrerex.eSolution.ePayroll.DAL.YTDEmployeeDAL objYTDEmpDal = new Lorrerex.eSolution.ePayroll.DAL.YTDEmployeeDAL();
            string sReturn = string.Empty;
            bool isFisrtTimeConnDbUsed = false;
            try
            {
                DataTable dtMaxPeriod = objYTDEmpDal.CheckProcessRecord(EmpNo, sPeriod, CustomizeCompany, dbconn);
                if (dtMaxPeriod.Rows.Count > 0)
                {
                    sReturn = dtMaxPeriod.Rows[0]["PERIOD"].ToString();
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                if (isFisrtTimeConnDbUsed)
                {
                    //! To Close DB
                    CloseDB();
                }
                objYTDEmpDal = null;
            }
            return sReturn;
        }
    }
}
