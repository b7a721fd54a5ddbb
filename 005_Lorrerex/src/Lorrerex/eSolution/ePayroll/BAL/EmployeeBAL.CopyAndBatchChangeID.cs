/*
 * Copies an existing employee's setup into a new employee record, renames an employee number in
 * every table listed for that purpose, checks an uploaded table of old and new number pairs, and
 * supplies helpers for year ranges, period lists and a fund account number. The instance methods
 * share the class's connection field zo. When zo is null, a method opens the database itself, owns
 * the transaction and closes the connection in finally. Otherwise it works inside the caller's
 * open connection and leaves commit, rollback and close to that caller.
 * ChangeEmployeeIDByBatchValidation returns its findings as text, while
 * ChangeEmployeeIDByBatchProcessing applies a single old-to-new pair.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.Misc.Utils;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, EpayrollServiceLibrary.IEmployeeBAL, IDisposable
    {
        #region "Public"

        /// <summary>
        /// Creates the employee in obj, taking organisation, pay group and statutory codes from the
        /// row that GetAllEmployeeByEmpNo returns. It then writes password, country pay items,
        /// progression, employment, misc, bank, cost-centre, pay group, calendar and service
        /// records. When this call opened the connection, its own inserts share one transaction: it
        /// is committed at the end, or rolled back on any exception, which is then rethrown.
        /// </summary>
        public void CopyEmployeeByEmpNo(Employee obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL objDAL = new EmployeeDAL();
            EmpMiscDAL empmiscDAL = new EmpMiscDAL();
            EmployeeBankDAL empbankDal = new EmployeeBankDAL();
            EmployeeCostCentreDAL empcostCentreDAL = new EmployeeCostCentreDAL();
            EmploymentDAL empempmentDAL = new EmploymentDAL();
            EmployeeDAL empdal = new EmployeeDAL();
            EmployeeProgressionDAL empprogressionDAL = new EmployeeProgressionDAL();
            ESETUP0DAL setup0dal = new ESETUP0DAL();
            DataRow row = null;
            Boolean blnReset = false;

            try
            {
                // A null zo means no caller holds a connection. This method then opens one, starts
                // a transaction and sets blnReset, so that only it commits, rolls back and closes.
                if (zo == null)
                {
                    blnReset = true;
                    OpenDB(dbToken);
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                    zo.TransBegin();
                }
                if (zo != null)
                    zo.IsEncrypt = accesstoken.IsEncrypt;
                PayGroupBAL paygroupBal = new PayGroupBAL(zo);
                // row is the source record whose codes are copied into obj. A null row skips every
                // step below without raising an error.
                row = objDAL.GetAllEmployeeByEmpNo(obj, zo);
                Boolean blnDefault = true;

                EmployeeProgression objEmployeeProgression = new EmployeeProgression(obj);
                Employment employment = new Employment(obj);


                if (row != null)
                {
                    // Any of the four listed national codes keeps blnDefault true, and all others
                    // set it false. The flag is used only for the IS_HRD pay item in the Malaysia
                    // branch.
                    switch (row["NATIONAL_CODE"].ToString().Trim())
                    {
                        case "MY":
                        case "MAL":
                        case "MALA":
                        case "MYS":
                            {
                                blnDefault = true;
                                break;
                            }
                        default:
                            {
                                blnDefault = false;
                                break;
                            }
                    }
                    // Saved here and written back after GenerateEmpServe, so obj.Period ends the
                    // call with the value the caller passed in.
                    string period = obj.Period.Value;


                    #region "Employee"
                    obj.Department.Value = row["DEPARTMENT_CODE"].ToString().Trim();
                    // obj.EmployeeCostCentre must hold at least one entry, or indexing [0] throws
                    // here.
                    obj.EmployeeCostCentre[0].CostCentre.Value = row["COST_CENTRE_CODE"].ToString().Trim();
                    obj.Section.Value = row["SECTION_CODE"].ToString().Trim();
                    obj.JobGrade.Value = row["JOB_GRADE_CODE"].ToString().Trim();
                    obj.Category.Value = row["CATEGORY_CODE"].ToString().Trim();
                    obj.Occupation.Value = row["OCCUPATION_CODE"].ToString().Trim();
                    obj.Company.Code = row["COMPANYCODE"].ToString().Trim();
                    obj.Division.Value = row["DIVISION_CODE"].ToString().Trim();
                    obj.Grade.Value = row["GRADE"].ToString().Trim();
                    obj.PayGroup.Code = row["PAY_GROUP"].ToString().Trim();
                    // Blank numeric cells become 0 instead of reaching Convert. The mid-month and
                    // bonus fields below test the untrimmed text for emptiness, whereas these
                    // fields trim first.
                    obj.PayGroup.DayWorkPerWeek = !string.IsNullOrEmpty(row["DAY_WORK_PERWEEK"].ToString().Trim()) ? Convert.ToDouble(row["DAY_WORK_PERWEEK"]) : 0.0;
                    obj.PayGroup.HourWorkPerYear = !string.IsNullOrEmpty(row["HRS_WORK_PERYEAR"].ToString().Trim()) ? Convert.ToDouble(row["HRS_WORK_PERYEAR"]) : 0.0;
                    obj.PayGroup.DailyRateFormula = row["DAYRATE_FMLR_CODE"].ToString().Trim();
                    obj.PayGroup.NplFormula = row["NPLRATE_FMLR_CODE"].ToString().Trim();
                    obj.Fund_levy = row["FUND_LEVY"].ToString().Trim();
                    obj.MidMonthPercent = row["MID_MTH_PERCENT"].ToString() == string.Empty ? 0 : Convert.ToDouble(row["MID_MTH_PERCENT"]);
                    obj.MidMonthAmt = row["MID_MTH_AMT"].ToString() == string.Empty ? 0 : Convert.ToDouble(row["MID_MTH_AMT"]);
                    obj.Bonus_factor = row["BONUS_FACTOR"].ToString() == string.Empty ? 0 : Convert.ToDecimal(row["BONUS_FACTOR"]);
                    obj.Retired_age = !string.IsNullOrEmpty(row["RETIRE_AGE"].ToString().Trim()) ? Convert.ToDecimal(row["RETIRE_AGE"]) : 0;
                    obj.Is_semi_month = row["IS_SEMI_MTH"].ToString().Trim();
                    obj.Wptype = row["WP_TYPE"].ToString().Trim();
                    obj.Eptype = row["EP_TYPE"].ToString().Trim();
                    obj.Refund_code1 = row["RFUND_CODE1"].ToString().Trim();
                    obj.Refund_code2 = row["RFUND_CODE2"].ToString().Trim();
                    obj.FundInitial = row["FUND_INITIAL"].ToString().Trim();
                    obj.IsCP22A_old = row["IS_CP22A_OLD"].ToString().Trim();
                    obj.Message1 = row["MESSAGE1"].ToString().Trim();
                    obj.Message2 = row["MESSAGE2"].ToString().Trim();
                    obj.Remark1 = row["REMARK1"].ToString().Trim();
                    obj.Remark2 = row["REMARK2"].ToString().Trim();
                    obj.Confirm_on_date = obj.Confirm_on_date;
                    obj.Confirm_due_date = obj.Confirm_due_date;

                    obj.Notice_period = row["NOTICE_PRD"].ToString();
                    obj.Notice_by = row["NOTICE_BY"].ToString().Trim();
                    obj.Batch_group = row["BATCH_GROUP"].ToString();

                    // The employee row is inserted before its password exists; the UpdateEpass
                    // call further down writes the password afterwards.
                    empdal.InsertEmployee(obj, zo);

                    // isNewPasswordSetting chooses between a fresh random password and the one
                    // already stored for obj.No.
                    if (isNewPasswordSetting)
                    {
                        obj.EPass = GetPayrollPasswordUtils(accesstoken).GenerateRandomPassword();
                    }
                    else
                    {
                        obj.EPass = GetEpassByEmpNo(obj.No, accesstoken.Country, zo);
                    }

                    // Kept so the plain value can be restored when encryption yields something too
                    // short.
                    string originalEpass = obj.EPass;

                    // PwdEncrypt "1" uses Rijndael. PwdEncrypt "2", or EncryptEpayslip, uses AES.
                    // Any other setting leaves the password unencrypted.
                    if (obj.PwdEncrypt == "1")
                    {
                        RijndaelEncrypt rijndael = new RijndaelEncrypt();
                        obj.EPass = rijndael.Encrypting(obj.EPass);
                    }
                    else if (obj.EncryptEpayslip || obj.PwdEncrypt == "2")
                    {
                        obj.EPass = EncryptUtil.AesEncrypt(obj.EPass);
                    }

                    // A non-empty result shorter than 15 characters is replaced by the plain
                    // password. For example, an unencrypted 10-character password stays as it is,
                    // while an encrypted value of 15 or more characters is kept.
                    if (obj.EPass != string.Empty)
                    {
                        if (obj.EPass.Length < 15)
                            obj.EPass = originalEpass;
                    }

                    // One customised company value saves the password together with department,
                    // cost centre, section, division and company codes through a separate DAL
                    // call. Every other value uses the general update on obj.
                    if (accesstoken.Customize_Company == "LORREVEX")
                        empdal.UpdateEpassbyCodeLorrevex(obj.No, obj.EPass, obj.Department.Value, obj.CostCenter.Value, obj.Section.Value, obj.Division.Value, obj.Company.Code, zo);
                    else
                        empdal.UpdateEpassbyCode(obj, zo);

                    #endregion

                    #region Indonesia
                    // Runs only for an Indonesia login. It saves Indonesian defaults and adds an
                    // "INCO" allowance with zero amounts and default dates. It also sets the
                    // employment currency to IDR before the employment row is inserted further
                    // down.
                    if (obj.Esetup0.LoginCountry == "INDONESIA")
                    {
                        // update indonesia employee information
                        empdal.SaveIndonesiaDefault(obj, zo);

                        // defaut salary allowance ID
                        Employee allowance = new Employee()
                        {
                            No = obj.No,
                            Allow_code = "INCO",
                            Is_pcb = "A",
                            Curr_code = "RP",
                            RepaymentTime = 0,
                            Amount = 0,
                            Is_paymonthly = "T",
                            Total_amount = 0,
                            Incremental = 0,
                            Allow_desc = obj.Allow_desc,
                            StartDate = new DateTime(),
                            EndDate = new DateTime(),
                            EffDate = new DateTime()
                        };
                        // Only the year of the allowance period is copied from obj.
                        allowance.Period.Year = obj.Period.Year;

                        // insert default employee salary allowance ID (for Indonesia Only)
                        this.SaveEmpAllowance(allowance, accesstoken);

                        obj.Employment.FcurrCode.Value = "IDR";
                        obj.Employment.Curr_code = "IDR";

                    }
                    #endregion

                    #region Malaysia

                    // Runs only for a Malaysia login. It inserts one pay item row with fixed
                    // starting classes and flags, taking tax status and both IC numbers from obj
                    // and IS_HRD from the national code check. The currency becomes MYR before the
                    // employment insert.
                    if (obj.Esetup0.LoginCountry == "MALAYSIA")
                    {
                        EmpPayItemMyDAL pImy = new EmpPayItemMyDAL();
                        Dictionary<string, object> param = new Dictionary<string, object>();
                        param.Add("EMP_NO", obj.No);

                        param.Add("EPF_CLASS", "CLASS1");
                        param.Add("TAX_STATUS", obj.MaritalStatus.Value);
                        param.Add("NEW_IC", obj.Nric);
                        param.Add("OLD_IC", obj.Old_IC);
                        param.Add("EPFCHECK", "F");
                        param.Add("EPF_VOLNTRY_DESC", "0");
                        param.Add("SOCSO_CLASS", "1");
                        param.Add("EIS_CLASS", "1");
                        param.Add("IS_CHG_SOCSO", "1");
                        param.Add("IS_SOCSO_FIRST", "2");
                        param.Add("UNION_WORKER", "4");
                        param.Add("IS_EA_OLD", "1");
                        param.Add("IS_BNK_OLD", "1");
                        param.Add("IS_SOCSO_OLD", "1");
                        param.Add("IS_EIS_OLD", "1");
                        param.Add("IS_ASB_OLD", "1");
                        param.Add("IS_EPF_OLD", "1");
                        param.Add("IS_CP22A_OLD", "1");
                        param.Add("PCB_TYPE", "1");
                        param.Add("DISABLE_INDVIDUAL", "2");
                        param.Add("DISABLE_SPOUSE", "2");
                        param.Add("IS_PCB", "T");
                        param.Add("IS_FOREIGN_TAX", "F");
                        param.Add("IS_HRD", blnDefault ? "T" : "F");

                        pImy.InsertEmpPayItemMal(zo, param);

                        // Employer statutory numbers are copied only when the company code is
                        // neither "ALL" nor "NONE". The EPF account number fills both the EPF and
                        // the CPF reference fields.
                        if (obj.Company.Code != "ALL" && obj.Company.Code != "NONE")
                        {
                            StatutoryDAL sdal = new StatutoryDAL();

                            DataRow rows = sdal.GetEmployerStatutoryByCompanyMY(zo, obj.Company.Code);
                            Dictionary<string, Object> param1 = new Dictionary<string, object>();
                            param1.Add("ER_SOCSO_AC_NO", rows["SOCSO_NO"].ToString());
                            param1.Add("ER_EPF_ACC", rows["EPF_AC_NO"].ToString());
                            param1.Add("ER_INCO_NO", rows["INCO_NO"].ToString());
                            param1.Add("EMP_NO", obj.No);
                            param1.Add("EMPLOYER_CPF_REF", rows["EPF_AC_NO"].ToString());

                            pImy.UpdateEmployerStatutory(zo, param1);
                        }
                        pImy = null;

                        obj.Employment.FcurrCode.Value = "MYR";
                        obj.Employment.Curr_code = "MYR";


                    }

                    #endregion

                    #region "Progression"

                    // The first progression row copies the organisation codes just taken from the
                    // source row. It sets zero salaries, salary type "M", range "NONE", 100
                    // percent and default review and increment dates.
                    objEmployeeProgression.Code = obj.Progression.Code;
                    objEmployeeProgression.ProgressionDate = obj.Progression.ProgressionDate;
                    objEmployeeProgression.PayeffectiveDate = obj.Progression.PayeffectiveDate;
                    objEmployeeProgression.IncrementReviewDate = new DateTime();
                    objEmployeeProgression.NextincrementDate = new DateTime();
                    objEmployeeProgression.Employee.Department.Value = obj.Department.Value;
                    objEmployeeProgression.Employee.EmployeeCostCentre[0].CostCentre.Value = obj.EmployeeCostCentre[0].CostCentre.Value;
                    objEmployeeProgression.Employee.Section.Value = obj.Section.Value;
                    objEmployeeProgression.Employee.JobGrade.Value = obj.JobGrade.Value;
                    objEmployeeProgression.Employee.Category.Value = obj.Category.Value;
                    objEmployeeProgression.Employee.Occupation.Value = obj.Occupation.Value;
                    objEmployeeProgression.Employee.Company.Code = obj.Company.Code;
                    objEmployeeProgression.Employee.Division.Value = obj.Division.Value;
                    objEmployeeProgression.Oldsalary = 0;
                    objEmployeeProgression.Newslary = 0;
                    objEmployeeProgression.Incrementsalary = 0;
                    objEmployeeProgression.Employee.Grade.Value = obj.Grade.Value;
                    objEmployeeProgression.SalaryType.Value = "M";
                    objEmployeeProgression.SalarRange.Value = "NONE";
                    objEmployeeProgression.Percent = 100;
                    objEmployeeProgression.Isdelete = "0";
                    objEmployeeProgression.Aipercent = 0;
                    objEmployeeProgression.Mvc.annualIncPer = 0;
                    objEmployeeProgression.Mvc.nvcpercent = 0;
                    objEmployeeProgression.Mvc.annualAmt = 0;
                    objEmployeeProgression.Mvc.nvc = 0;
                    objEmployeeProgression.Mvc.nvcmax = 0;
                    objEmployeeProgression.Mvc.nvcaccum = 0;
                    objEmployeeProgression.LastupdateDate = obj.Lastupdate_date;
                    objEmployeeProgression.CreationDate = obj.Lastupdate_date;
                    objEmployeeProgression.Employee.JobLevel.Value = obj.JobLevel.Value;

                    empprogressionDAL.InsertEmpPros(objEmployeeProgression, zo);

                    #endregion
                    // This runs after the country blocks, so the currency set there is stored in
                    // the employment row.
                    empempmentDAL.InsertDefaultEmployment(obj.Employment, zo);
                    empmiscDAL.InsertDefaultEmpMisc(obj.EmpMisc, zo);
                    // Insert Default Bank
                    for (int i = 0; i < obj.Bank.Count; i++)
                    {
                        // Inserts one default bank row per entry in obj.Bank; an empty list
                        // inserts none.
                        empbankDal.InsertDefaultEmpBank(obj.Bank[i], zo);
                    }

                    // GetYearFromEmpServ supplies the end period whose year bounds the cost-centre
                    // rows.
                    Period endYear = GetYearFromEmpServ(accesstoken);
                    List<string> ls = new List<string>();

                    int sYear = 0;
                    int eYear = 0;
                    if (!string.IsNullOrEmpty(endYear.sPeriod))
                    {
                        sYear = Convert.ToInt16(endYear.sPeriod.Substring(0, 4));
                        eYear = Convert.ToInt16(endYear.sPeriod.Substring(0, 4));
                        // When the period year is exactly one more than the hire year, the range
                        // starts at the hire year and the end period becomes the hire month.
                        // Example: hired in month 7 of year Y-1 with period year Y gives sPeriod
                        // "(Y-1)07", sYear Y-1 and eYear Y. That lists 24 periods, and the loop
                        // below inserts the 18 from the hire month on. In any other case only the
                        // 12 periods of year Y are listed.
                        if (Convert.ToInt16(endYear.sPeriod.Substring(0, 4)) - obj.Hireddate.Year == 1)
                        {
                            endYear.sPeriod = obj.Hireddate.Year.ToString() + obj.Hireddate.Month.ToString().PadLeft(2, '0');
                            sYear = obj.Hireddate.Year;
                        }

                        // obj.EndYear and the first cost centre's Periodend take the possibly
                        // adjusted end period; EndYear.Year keeps its first four characters.
                        obj.EndYear = endYear;
                        obj.EmployeeCostCentre[0].Periodend = endYear.sPeriod;
                        obj.EndYear.Year = endYear.sPeriod.Substring(0, 4);
                    }

                    ls = PeriodInYearRange(sYear, eYear);


                    for (int k = 0; k < ls.Count; k++)
                    {
                        // An unset hire date inserts a row for every listed period. Otherwise,
                        // periods before the hire year and month are skipped, comparing yyyymm
                        // values as integers.
                        if (obj.Hireddate == new DateTime() ||
                          Convert.ToInt32(ls[k]) >= Convert.ToInt32(
                              obj.Hireddate.Year.ToString() + obj.Hireddate.Month.ToString().PadLeft(2, '0')))
                        {
                            // Hardcode Insert 12 Records, cos have to control To date now 28/01/2010            
                            EmployeeCostCentre objEmpCostCentre = new EmployeeCostCentre(obj);
                            objEmpCostCentre.Employee.No = obj.No;
                            objEmpCostCentre.Period.Value = ls[k].ToString();
                            objEmpCostCentre.CostCentre.Value = obj.EmployeeCostCentre[0].CostCentre.Value;
                            objEmpCostCentre.department.Value = obj.Department.Value;
                            objEmpCostCentre.percent = new decimal(100);
                            // The multi_level_costctr setting is read once per period. Any value
                            // other than empty or "-1" also copies classification, category,
                            // division, section, occupation and company codes into the row.
                            string use_newMultiLevel_CtrCode = setup0dal.GetValueByParameterAndCategory("ePayroll", "multi_level_costctr", zo);
                            if (use_newMultiLevel_CtrCode != "" && use_newMultiLevel_CtrCode != "-1" && use_newMultiLevel_CtrCode != string.Empty)
                            {
                                objEmpCostCentre.Classification.Value = obj.CLASSIFICATION_CODE;
                                objEmpCostCentre.Category.Value = obj.CATEGORY;

                                objEmpCostCentre.Division.Value = obj.DIVISION_CODE;
                                objEmpCostCentre.Section.Value = obj.SECTION_CODE;
                                objEmpCostCentre.Occupation.Value = obj.OCCUPATION_CODE;
                                objEmpCostCentre.Company.Value = obj.COMPANY_CODE;
                            }
                            // Each row assigns 100 percent of the period to the cost centre and
                            // department taken from the source row.
                            empcostCentreDAL.Insert(objEmpCostCentre, zo);
                        }
                    }

                    // Employee Pay Group
                    paygroupBal.GenerateEmployeePayGroupDetails(obj.PayGroup, accesstoken);

                    GenerateEmployeeCalendar(obj, accesstoken);

                    GenerateEmpServe(obj, accesstoken);
                    obj.Period.Value = period;
                    
                    // Save Audit Trail
                    InsertAuditEmployee(obj, accesstoken, dbToken);
                    // Two extra steps run only for one customised company value: an audit record
                    // and a CPF reference update by section, both using zo.
                    UpdateSetupTable(obj, accesstoken);
                    if (accesstoken.Customize_Company == "RES")
                    {
                        InsertAuidtForKnow(obj.No, accesstoken.User.UserID, "EMPLOYEE", zo);
                        GetCpfRefAndBySectionCode(obj.Section.Value, obj.No, accesstoken.User.UserID, obj.Period.Value, obj.Cycle.cCycles, zo);
                    }
                    // Commits only when this call began the transaction; a caller that passed its
                    // own connection commits or rolls back itself.
                    if (blnReset)
                    {
                        zo.TransCommit();
                    }
                }
            }

            catch (Exception e)
            {
                // Rolls back only a transaction this call opened, then rethrows so the caller sees
                // the failure.
                if (blnReset)
                {
                    zo.TransRollback();
                }
                throw e;
            }
            finally
            {
                // Closes only a connection this call opened; a caller's connection stays open.
                if (blnReset)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Replaces OldEmpID with NewEmpID in each listed table and column that holds the old
        /// number. It then runs the category, pass and company code updates, regenerates report
        /// queries for the new number and writes an audit record. The scan for the old number
        /// happens before TransBegin, so only the updates fall inside the transaction.
        /// </summary>
        public void ChangeEmployeeIDByBatchProcessing(string NewEmpID, string OldEmpID, Period period, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeeDAL = new EmployeeDAL();
            Boolean blnAutoOpenDB = false;

            try
            {
                if (zo == null)
                {
                    blnAutoOpenDB = true;
                    OpenDB(dbToken);
                    zo.Timeout = 0;
                }
                Employee employee = new Employee();
                ReportMainBAL reportMainBal = new ReportMainBAL(zo);
                // The first table lists TABLE_NAME and COLUMN_NAME pairs to rename.
                DataTable dtColumn = LoadTableAndColumnsForChangeEmployeeID(accesstoken).Tables[0];
                List<DataRow> dtColumnToRemove = new List<DataRow>();

                // ExistEmpNo counts rows holding the old number in each pair. Pairs with a count
                // of zero are collected for removal.
                for (int i = 0; i < dtColumn.Rows.Count; i++)
                {
                    employee = new Employee();

                    employee.TableDetail.TDTableName = dtColumn.Rows[i]["TABLE_NAME"].ToString();
                    employee.TableDetail.TDColumnName = dtColumn.Rows[i]["COLUMN_NAME"].ToString();
                    employee.No = NewEmpID;
                    employee.OldNo = OldEmpID;


                    // Delete those not found ..
                    if (!(employeeDAL.ExistEmpNo(employee.TableDetail.TDTableName, employee.TableDetail.TDColumnName, employee.OldNo, zo) > 0))
                    {
                        dtColumnToRemove.Add(dtColumn.Rows[i]);
                    }
                }

                // Rows are removed after the scan rather than inside it, because removing from
                // dtColumn.Rows while indexing it would shift the rows after it and skip one.
                if (dtColumnToRemove.Count > 0)
                {
                    foreach (DataRow dr in dtColumnToRemove)
                    {
                        dtColumn.Rows.Remove(dr);
                    }
                }
                // AcceptChanges commits the removals in the in-memory table, so the update loop
                // sees only the pairs left.
                dtColumn.AcceptChanges();

                // Begin Transaction 
                zo.TransBegin();

                #region "Update OEMPNO"

                // UpdateEmployee2 runs once per remaining pair, carrying both the old and the new
                // number on the employee object.
                for (int i = 0; i < dtColumn.Rows.Count; i++)
                {
                    employee = new Employee();

                    employee.TableDetail.TDTableName = dtColumn.Rows[i]["TABLE_NAME"].ToString();
                    employee.TableDetail.TDColumnName = dtColumn.Rows[i]["COLUMN_NAME"].ToString();
                    employee.No = NewEmpID;
                    employee.OldNo = OldEmpID;

                    employeeDAL.UpdateEmployee2(employee, zo);
                }
                #endregion


                // These calls reuse the employee last built in the update loop. When at least one
                // pair remained, it carries NewEmpID as No and OldEmpID as OldNo.
                employeeDAL.UpdateCategoryESO(employee, zo);
                employeeDAL.UpdateCategoryMEM(employee, zo);
                employeeDAL.UpdateIntPass(employee, zo);

                // Change Company Code
                employeeDAL.UpdateEmpCodeWithEmpNo(NewEmpID, zo);

                // Runs after the number change and uses the new number.
                reportMainBal.GenerateQueryForAll(NewEmpID, accesstoken);

                // Save Audit Trail - EMPLOYEE
                InsertAuditChangeEmpNo(NewEmpID, OldEmpID, period.Value, period.sCycle, accesstoken, dbToken);

                // Commits only when this call opened the connection.
                if (blnAutoOpenDB)
                {
                    zo.TransCommit();
                }


            }
            catch (Exception ex)
            {
                // Rolls back only when this call opened the connection, then rethrows.
                if (blnAutoOpenDB)
                {
                    zo.TransRollback();
                }
                throw ex;

            }
            finally
            {
                // Closes only a connection this call opened.
                if (blnAutoOpenDB)
                {
                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Checks an uploaded table whose first column holds old employee numbers and whose second
        /// holds new ones, and returns the problems as text; an empty builder means the upload
        /// passed. The checks run in order: every listed update column must exist, each non-blank
        /// old number must exist, no new number may already exist, and neither column may repeat
        /// within the upload.
        /// </summary>
        public StringBuilder ChangeEmployeeIDByBatchValidation(DataSet ds, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            StringBuilder msg = new StringBuilder();
            EmployeeDAL employeeDAL = new EmployeeDAL();
            DataTable dt = new DataTable();
            DataTable dtUpdate = new DataTable();
            SQLDAL sqldal = new SQLDAL();
            Boolean blnAutoOpenDB = false;
            //Check to make sure all employee(s) ID exists

            dt = ds.Tables[0];
            Boolean blnAddOn = false;


            Employee objEmployee = new Employee();
            try
            {
                if (zo == null)
                {
                    blnAutoOpenDB = true;
                    OpenDB(dbToken);
                    zo.TransBegin();
                    zo.Timeout = 0;
                }
                //Double Check Exist Table and column again for Change Employee ID 
                dtUpdate = sqldal.GetUpdateTable(zo);
                // isAllCorrect turns true once the header is written, so the header appears only
                // once however many columns are missing. CheckColumnExist reports a missing column
                // as the string "0".
                if (dtUpdate != null && dtUpdate.Rows.Count > 0)
                {
                    Boolean isAllCorrect = false;
                    for (int i = 0; i < dtUpdate.Rows.Count; i++)
                    {
                        string strModule = dtUpdate.Rows[i]["MODULE"].ToString().Trim();
                        string strTableName = dtUpdate.Rows[i]["TABLE_NAME"].ToString().Trim();
                        string strColumn = dtUpdate.Rows[i]["COLUMN_NAME"].ToString().Trim();
                        string blnColumnExist = sqldal.CheckColumnExist(strTableName, strColumn, zo);
                        if (blnColumnExist == "0")
                        {
                            if (!isAllCorrect)
                            {
                                msg.Append("Please check UPDATETBL table. Some of column name not found.\r\n-----------------------------------------\r\n");
                                isAllCorrect = true;
                            }
                            msg.Append("Module: " + strModule + ", Table Name: " + strTableName + ", Column Name: " + strColumn + "\r\n");
                            blnAddOn = true;
                        }
                    }
                }

                    // Any missing column ends the validation here, before employees are read.
                    if (msg.ToString().Length > 0)
                        return msg;
                    dtUpdate = employeeDAL.GetAllEmployee(zo);

                    // Making EMP_NO the primary key lets Rows.Find look up each uploaded number by
                    // key.
                    dtUpdate.PrimaryKey = new DataColumn[] { dtUpdate.Columns["EMP_NO"] };
                    // The header is written first and cleared below if no old number turns out to
                    // be missing.
                    msg.Append("Old Employee(s) ID not found...\r\n------------------------------------\r\n");
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        //Check must have Old ID
                        if (dt.Rows[i][0].ToString().Trim() != string.Empty)
                        {
                            // Rows with a blank old number are skipped. An old number absent from
                            // the employee list appends "Emp No <number> not found."
                            DataRow dr = dtUpdate.Rows.Find(new Object[] { dt.Rows[i][0].ToString().Trim() });

                            if (dr == null)
                            {
                                msg.Append("Emp No " + dt.Rows[i][0].ToString().Trim() + " not found.");
                                msg.Append("\r\n");
                                blnAddOn = true;
                            }
                        }
                    }

                    // With no error found so far the header is cleared, leaving msg empty for the
                    // later checks.
                    if (blnAddOn)
                        msg.Append("\r\n===================================\r\n\r\n");
                    else
                        msg.Clear();

                    string HaveNewID = string.Empty;

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        //Check not have new ID
                        if (dt.Rows[i][0].ToString().Trim() != string.Empty)
                        {
                            // Looks up the second-column value; a match means that new number
                            // already belongs to an employee. A row is checked only when its old
                            // number is non-blank.
                            DataRow dr = dtUpdate.Rows.Find(new Object[] { dt.Rows[i][1].ToString().Trim() });

                            if (dr != null)
                            {
                                HaveNewID += "Emp No " + dt.Rows[i][1].ToString().Trim() + "\r\n";
                                blnAddOn = true;
                            }
                        }
                    }

                    if (HaveNewID != string.Empty)
                    {
                        msg.Append("New Employee(s) ID duplicate found...\r\n------------------------------------\r\n");
                        msg.Append(HaveNewID);
                    }

                    // Check not duplicate old and new ID found too
                    if (msg.ToString() == string.Empty)
                    {
                        // check duplicate - Old Emp ID
                        var dupsOldId = dt.AsEnumerable()
                                          .GroupBy(r => r[0])
                                          .Where(gr => gr.Count() > 1)
                                          .ToList();
                        // The in-upload duplicate checks run only when no earlier check wrote
                        // anything. They group on the raw cell values, and each key appearing more
                        // than once is listed after ">> ".
                        if (dupsOldId.Any())
                        {
                            msg.Append("Duplicate found for Old ID in Upload File:\r\n>> " + string.Join("\r\n>> ", dupsOldId.Select(dupl => dupl.Key)));
                            blnAddOn = true;
                        }

                        // check duplicate - New Emp ID
                        var dupsNewId = dt.AsEnumerable()
                                          .GroupBy(r => r[1])
                                          .Where(gr => gr.Count() > 1)
                                          .ToList();
                        if (dupsNewId.Any())
                        {
                            // A separator goes between the two duplicate lists when the old-number
                            // list was already written.
                            if (msg.ToString() != string.Empty)
                            {
                                msg.Append("\r\n-----------------------\r\n");
                            }
                            msg.Append("\r\nDuplicate found for New ID in Upload File:\r\n>> " + string.Join("\r\n>> ", dupsNewId.Select(dupl => dupl.Key)));
                            blnAddOn = true;
                        }
                    }

                    // blnAddOn still false means no check failed, so msg is emptied before it is
                    // returned.
                    if (!blnAddOn)
                    {
                        msg.Clear();
                    }

            }
            catch (Exception ex)
            {
                // Rolls back only when this call opened the connection, then rethrows.
                if (blnAutoOpenDB)
                {
                    zo.TransRollback();
                }
                throw ex;

            }
            finally
            {
                if (blnAutoOpenDB)
                {
                    CloseDB();
                }
            }
            // An empty builder tells the caller the upload passed every check.
            return msg;
        }

        /// <summary>
        /// Returns the first year to use. A ProjectYear above 0 gives the later of ProjectYear and
        /// the hire year; otherwise the hire year is used, but never below 2010, and an unset hire
        /// date counts as 2010. Example: ProjectYear 0 with a hire year before 2010 gives 2010,
        /// while a positive ProjectYear earlier than the hire year gives the hire year.
        /// </summary>
        public static int ProjectStartYear(int ProjectYear, DateTime dtHiredDate)
        {
            int iHiredYear = dtHiredDate != new DateTime() ? dtHiredDate.Year : 2010;
            if (ProjectYear > 0)
            {
                if (ProjectYear >= iHiredYear)
                {
                    return ProjectYear;
                }
                else
                {
                    return iHiredYear;
                }
            }
            else
            {
                if (iHiredYear >= 2010)
                {
                    return iHiredYear;
                }
                else
                {
                    return 2010;
                }
            }
        }

        /// <summary>
        /// Lists every month from iStartYear to iEndYear inclusive, each as the year followed by a
        /// two-digit month. Start and end both Y give 12 entries, "Y01" to "Y12"; a start after the
        /// end gives an empty list.
        /// </summary>
        public static List<string> PeriodInYearRange(int iStartYear, int iEndYear)
        {
            List<string> li = new List<string>();
            for (int year = iStartYear; year <= iEndYear; year++)
                for (int month = 1; month <= 12; month++)
                    li.Add(year + month.ToString().PadLeft(2, '0'));
            return li;
        }
        #endregion

        #region "Private"

        /// <summary>
        /// Builds a fund account number from a nine-character NRIC: the first eight characters, a
        /// dot, and a code for the last character. SkipValidateIC "1" returns nric unchanged. Any
        /// other length throws, and a null nric throws when Length is read. Example: "12345678A"
        /// gives "12345678.1".
        /// </summary>
        public static string GetFundAccNumber(string nric, string SkipValidateIC = "")
        {
            string v_IC_struct = string.Empty;
            string v_IC_Number1 = string.Empty;
            string v_Fund_ACC_No = string.Empty;
            if (SkipValidateIC == "1")
                return nric;
            if (nric.Length != 9)
                throw (new Exception("NRIC number not valid."));
            else
                v_IC_struct = nric.Substring(8, 1);
            if (v_IC_struct == "A")
                v_IC_Number1 = "1";
            else if (v_IC_struct == "B")
                v_IC_Number1 = "2";
            else if (v_IC_struct == "C")
                v_IC_Number1 = "3";
            else if (v_IC_struct == "D")
                v_IC_Number1 = "4";
            else if (v_IC_struct == "E")
                v_IC_Number1 = "5";
            else if (v_IC_struct == "F")
                v_IC_Number1 = "6";
            else if (v_IC_struct == "G")
                v_IC_Number1 = "7";
            else if (v_IC_struct == "H")
                v_IC_Number1 = "8";
            else if (v_IC_struct == "I")
                v_IC_Number1 = "9";
            else if (v_IC_struct == "Z")
                v_IC_Number1 = "-";
            else if (v_IC_struct == "J")
                v_IC_Number1 = "0";
            v_Fund_ACC_No = nric.Substring(0, 8) + "." + v_IC_Number1;
            return v_Fund_ACC_No;
        }
        #endregion

    }
}
