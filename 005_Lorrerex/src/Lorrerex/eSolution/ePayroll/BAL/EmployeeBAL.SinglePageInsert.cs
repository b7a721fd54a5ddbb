/*
 * Creates a new employee together with the records tied to it, and serves a few read-only lookups
 * for related screens. InsertEmployeeFromSinglePage writes the employee row, then password,
 * country pay items, progression, banks, misc, employment, address, leave scheme, monthly
 * cost-centre rows, pay group details, calendar and service records, and returns the employee
 * number. Every method works through the class's shared dbconnect field. When it is null, a method
 * opens its own connection, and the insert also begins its own transaction. When a caller has
 * already set it, the insert leaves commit, rollback and closing to that caller. The lookups
 * return DataSets whose table order callers read by index.
 */
using System;
using System.Collections.Generic;
using System.Data;


using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;



using EpayrollServiceLibrary;
using System.Runtime.Serialization.Json;


namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// Returns the employee number, which the auto-numbering branches assign here, so callers
        /// must use the return value rather than the number they passed in. Steps run in dependency
        /// order. Most later inserts key on employee.No, so the employee row and its number must
        /// exist first. Employment currency is set by the country blocks before the employment row
        /// is written.
        /// </summary>
        public string InsertEmployeeFromSinglePage(Employee employee, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dttemp = new DataTable();
            EmployeeDAL objEmployeeDAL = new EmployeeDAL();
            EmployeeProgressionDAL objEmpProDAL = new EmployeeProgressionDAL();
            EmpMiscDAL objEmpMimDAL = new EmpMiscDAL();
            EmployeeBankDAL objEmpBankDAL = new EmployeeBankDAL();
            EmployeeCostCentreDAL objEmpCstCntrDAL = new EmployeeCostCentreDAL();

            EmploymentDAL objEmpLmntDAL = new EmploymentDAL();
            PayGroupDetailDAL objPayGrpDtlDAL = new PayGroupDetailDAL();
            PayGroupTrxDAL objPayGrpTrxDAL = new PayGroupTrxDAL();
            AddressDAL objAddrDAL = new AddressDAL();
            LeaveBenefitSchemeDAL objLvbSchDAL = new LeaveBenefitSchemeDAL();
            LeavePromoteDAL objLvPromoteDAL = new LeavePromoteDAL();
            CodeDAL objCodDAL = new CodeDAL();

            ESETUP0DAL objSetupDAL = new ESETUP0DAL();

            // True only when this call opened the connection; it decides who commits, rolls back
            // and closes.
            bool InternalDbConnection = false;

            try
            {
                // check dbconnect
                if (dbconnect == null)
                {
                    InternalDbConnection = true;
                    // The transaction is begun only on a connection this method opened; a
                    // caller-supplied connection is used inside whatever transaction the caller
                    // holds.
                    OpenDB(dbToken);

                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;
                    dbconnect.TransBegin();
                }

                // Copied again so a caller-supplied connection also follows the token's encryption
                // setting.
                if (dbconnect != null)
                    dbconnect.IsEncrypt = accesstoken.IsEncrypt;

                // Built after the connection is ensured, so it receives the same non-null
                // connection object used by the rest of the insert.
                PayGroupBAL bal = new PayGroupBAL(dbconnect);

                #region Employee info
                employee.Progression.Employee.Esetup0.Customize_Company = accesstoken.Customize_Company;
                employee.Esetup0.Customize_Company = accesstoken.Customize_Company;

                //add on 22/06/2017 (see step 12)
                employee.Progression.SalaryType.Value = "M";

                // For this customization, a duplicate NRIC aborts the whole insert with the
                // existing employee's number and name in the message. Only the first matching row
                // is reported.
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    dttemp = objEmployeeDAL.LoadEmployeeByNricForCheckDuplicate(employee, dbconnect);
                    if (dttemp != null && dttemp.Rows.Count > 0)
                    {
                        string sEmpNo = dttemp.Rows[0]["EMP_NO"].ToString().Trim();
                        string sEmpName = dttemp.Rows[0]["EMP_NAME"].ToString().Trim();
                        throw new Exception("Duplicate NRIC found.[ " + sEmpNo + ", " + sEmpName + " ]");
                    }

                    dttemp = new DataTable();
                    int employeeid = 0;

                    // Without the skip flag, the insert produces a numeric id, and the employee
                    // number is read back by that id. BatchNo is set to the same number.
                    if (employee.SkipAutoGenerateEmpNo)
                        objEmployeeDAL.InsertEmployeeLorrevexNoAutoGenerateEmpNo(employee, ref employeeid, dbconnect);
                    else
                    {
                        objEmployeeDAL.InsertEmployeeLorrevex(employee, ref employeeid, dbconnect);
                        employee.No = objEmployeeDAL.GetEmployeeNumberByIC(employeeid, dbconnect);
                        employee.BatchNo = employee.No;
                    }
                }
                else if (accesstoken.Customize_Company == "CHEERS")
                {
                    string newEmpNo = "0";

                    // A return of 1 means the number could not be reserved; the connection's error
                    // message is raised. Otherwise newEmpNo holds the reserved number, which
                    // becomes the employee number before the row is inserted.
                    if (objEmployeeDAL.InsertAutoGenerateEmpNo(accesstoken.User.UserID, ref newEmpNo, dbconnect) == 1)
                        throw new Exception(dbconnect.ErrMsg);

                    employee.No = newEmpNo;
                    objEmployeeDAL.InsertEmployee(employee, dbconnect);
                }
                else
                {
                    objEmployeeDAL.InsertEmployee(employee, dbconnect);

                }

                #endregion

                // Saved here and restored just before the audit, so the audit and matrix allowance
                // see the caller's period whatever the generation steps do to employee.Period.
                string periodValue = employee.Period.Value;

                #region add on 03/04/2017 (see step 5)
                // Must follow the employee insert because the password is looked up by the
                // employee number assigned above.
                employee.EPass = this.GetEpassByEmpNo(employee.No, accesstoken.Country, dbconnect);
                string clearEpass = employee.EPass;

                // A PwdEncrypt of "1" uses the Rijndael helper. Either "2" or the EncryptEpayslip
                // flag uses the AES helper. Any other value keeps the plain password.
                if (employee.PwdEncrypt == "1")
                {
                    Lorrerex.WebUtil.RijndaelEncrypt rijencript = new Lorrerex.WebUtil.RijndaelEncrypt();
                    employee.EPass = rijencript.Encrypting(employee.EPass);
                }
                else if (employee.EncryptEpayslip || employee.PwdEncrypt == "2")
                {

                    employee.EPass = Lorrerex.Misc.Utils.EncryptUtil.AesEncrypt(employee.EPass);

                }
                // A non-empty result shorter than 15 characters is replaced by the plain password.
                // An empty password is kept as it is.
                if (employee.EPass != string.Empty)
                {
                    if (employee.EPass.Length < 15)
                        employee.EPass = clearEpass;
                }
                #endregion

                if (employee.Esetup0.LoginCountry == "INDONESIA")
                {
                    #region allowance
                    // Seeds one zero-amount allowance row for the employee, with all three dates
                    // at DateTime.MinValue and only the year taken from the employee's period.
                    Employee empAllowance = new Employee
                    {
                        No = employee.No,
                        Allow_code = "INCO",
                        Is_pcb = "A",
                        Curr_code = "RP",
                        RepaymentTime = 0,
                        Amount = 0,
                        Is_paymonthly = "T",
                        Total_amount = 0,
                        Incremental = 0,
                        Allow_desc = employee.Allow_desc,
                        StartDate = DateTime.MinValue,
                        EndDate = DateTime.MinValue,
                        EffDate = DateTime.MinValue,
                        Period = { Year = employee.Period.Year }
                    };

                    this.SaveEmpAllowance(empAllowance, accesstoken);
                    #endregion

                    employee.Employment.FcurrCode.Value = "IDR";
                    employee.Employment.Curr_code = "IDR";
                }

                // Seeds the Malaysian pay-item row with fixed default values, plus the employee's
                // number, marital status as tax status and both IC numbers.
                if (employee.Esetup0.LoginCountry == "MALAYSIA")
                {
                    EmpPayItemMyDAL objEmpPayItemMyDAL = new EmpPayItemMyDAL();

                    Dictionary<string, object> objdict = new Dictionary<string, object>();

                    objdict.Add("EMP_NO", employee.No);
                    objdict.Add("EPF_CLASS", "CLASS1");
                    objdict.Add("TAX_STATUS", employee.MaritalStatus.Value);
                    objdict.Add("NEW_IC", employee.Nric);//need
                    objdict.Add("OLD_IC", employee.Old_IC);
                    objdict.Add("EPFCHECK", "F");
                    objdict.Add("EPF_VOLNTRY_DESC", "0");
                    objdict.Add("SOCSO_CLASS", "1");
                    objdict.Add("IS_CHG_SOCSO", "1");
                    objdict.Add("IS_SOCSO_FIRST", "2");
                    objdict.Add("UNION_WORKER", "4");
                    objdict.Add("IS_EA_OLD", "1");
                    objdict.Add("IS_BNK_OLD", "1");
                    objdict.Add("IS_SOCSO_OLD", "1");
                    objdict.Add("IS_ASB_OLD", "1");
                    objdict.Add("IS_EPF_OLD", "1");
                    objdict.Add("IS_CP22A_OLD", "1");
                    objdict.Add("PCB_TYPE", "1");
                    objdict.Add("DISABLE_INDVIDUAL", "2");
                    objdict.Add("DISABLE_SPOUSE", "2");
                    objdict.Add("IS_PCB", "T");//need

                    objEmpPayItemMyDAL.InsertEmpPayItemMal(dbconnect, objdict);

                    // For a real company code, copies the employer's SOCSO, EPF and INCO numbers
                    // onto the new pay-item row. The statutory lookup is expected to return a row
                    // for that company.
                    if (employee.Company.Code != "ALL" && employee.Company.Code != "NONE")
                    {
                        StatutoryDAL objStatDAL = new StatutoryDAL();
                        DataRow drStatCompany = objStatDAL.GetEmployerStatutoryByCompanyMY(dbconnect, employee.Company.Code);
                        Dictionary<string, object> dict = new Dictionary<string, object>();

                        dict.Add("ER_SOCSO_AC_NO", drStatCompany["SOCSO_NO"].ToString());
                        dict.Add("ER_EPF_ACC", drStatCompany["EPF_AC_NO"].ToString());
                        dict.Add("ER_INCO_NO", drStatCompany["INCO_NO"].ToString());
                        dict.Add("EMP_NO", employee.No);


                        //59120 This is for patch hrconnect update with company
                        objEmpPayItemMyDAL.UpdateEmployerStatutory(dbconnect, dict);
                    }




                    objEmpPayItemMyDAL = null;
                    // Currency is set here so that the employment insert further down stores MYR;
                    // the Indonesian block does the same with IDR.
                    employee.Employment.FcurrCode.Value = "MYR";
                    employee.Employment.Curr_code = "MYR";

                }

                objEmpProDAL.InsertEmpPros(employee.Progression, dbconnect);

                // One default bank row per entry; an empty bank list inserts none.
                for (int M = 0; M < employee.Bank.Count; M++)
                {
                    objEmpBankDAL.InsertDefaultEmpBankWithAccountNo(employee.Bank[M], dbconnect);
                }

                //added empno on 2016/12/21 (90798)
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    // Pay type is derived from employment type and occupation. Non-salaried
                    // employees are switched to semi-monthly pay with a 50 percent mid-month split
                    // before the other fields are written.
                    employee.PayType.Code = this.GetPayTypeByEmploymentType(employee.Progression.EmploymentType, employee.Occupation.Value);
                    if (!IsSalaryedEmployee(employee.Progression.EmploymentType))
                    {
                        employee.Is_semi_month = "T";
                        employee.MidMonthPercent = 50;
                    }
                    objEmployeeDAL.UpdateEmployeeForOtheFieldsByEmpNoLorrevex(employee, dbconnect);
                }
                else
                {
                    objEmployeeDAL.UpdateEmployeeForOtheFieldsByEmpNo(employee, dbconnect);
                }




                objEmpMimDAL.InsertDefaultEmpMisc(employee.EmpMisc, dbconnect);

                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    // The misc row is inserted first, and the employee number is set afterwards
                    // only for the code 1 to 5 update that follows.
                    employee.EmpMisc.Employee.No = employee.No;
                    objEmpMimDAL.UpdateCode1TO5(employee.EmpMisc, dbconnect);
                }

                // Probation period is copied onto the employment object before it is inserted, so
                // the employment row carries it.
                employee.Employment.Probation_prd = employee.Probation_period;

                objEmpLmntDAL.InsertDefaultEmployment(employee.Employment, dbconnect);

                // The address gets the employee number before insert; the same address is then
                // also written onto the employee record.
                employee.Address.Emp_no = employee.No;
                objAddrDAL.InsertNewAddress(employee.Address, dbconnect);

                objEmployeeDAL.UpdateLocalAddressNew(employee.Address, dbconnect);

                // Runs again after pay group generation further down.
                UpdateSetupTable(employee, accesstoken);

                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    //To be used for leave transactions if any are created
                    dttemp = objCodDAL.GetLeaveSchemeByEmploymentType(employee.Progression.EmploymentType, employee.Progression.WorkGroup, dbconnect);

                    #region Insert leave benefit scheme and backdated transaction here if Scheme not empty

                    if (dttemp != null && dttemp.Rows.Count > 0)
                    {
                        // Only the first column of the first row is used; a blank scheme skips the
                        // leave setup entirely.
                        if (dttemp.Rows[0][0].ToString().Trim() != "")
                        {
                            int fk_lv;

                            fk_lv = 0;
                            LeaveBenefitScheme objLvS = new LeaveBenefitScheme();
                            objLvS.Employee.No = employee.No;
                            objLvS.LEAVE_SCHEME = dttemp.Rows[0][0].ToString().Trim();
                            objLvS.ActionCode = "N";
                            objLvS.OLD_LV_SCHEME = "NONE";
                            objLvS.LV_EFF_DATE = employee.Hireddate;
                            objLvS.IS_DELETE = "0";
                            objLvS.TYPE = "L";
                            // The returned key links the LEAVE_PROMOTE row to this scheme row, so
                            // the scheme insert must come first.
                            fk_lv = objLvbSchDAL.InsertLeaveScheme(objLvS, dbconnect);

                            LeaveBenefitScheme objLvPromote = new LeaveBenefitScheme();
                            objLvPromote.LV_EFF_DATE = objLvS.LV_EFF_DATE;
                            objLvPromote.Employee.No = objLvS.Employee.No;
                            objLvPromote.LEAVE_SCHEME = objLvS.LEAVE_SCHEME;
                            objLvPromote.FK_LV = fk_lv;

                            //Insert into LEAVE_PROMOTE for backdated transaction
                            objLvPromoteDAL.Insert(objLvPromote, dbconnect);

                            AuditInsertLeaveBenefit(objLvS, accesstoken, dbToken);

                            //update lv scheme to employee table based on effective date whereby - if effective date same as current, then no
                            //backdated leave transaction will be created subsequently.. entitlement will be calcd automatically based on new scheme assigned
                            //on current date... 
                            if (accesstoken.Customize_Company == "LORREVEX")
                                objEmployeeDAL.UpdateLeaveScheme(objLvS, dbconnect);
                            else
                                objEmployeeDAL.UpdateLeaveSchemeNoChangeDate(objLvS, dbconnect);
                        }
                    }
                    #endregion
                }


                // Works out the year span for cost-centre rows from the service-period value. For
                // example, sPeriod "202402" gives startYear and endYear 2024. When sPeriod is
                // empty both stay 0, and the caller's StartYear and EndYear are used instead.
                Period yearFromEmpServe = this.GetYearFromEmpServ(accesstoken);
                int startYear = 0;
                int endYear = 0;
                bool Is2ndYear = false;
                DateTime FYStartDate = new DateTime(); ;
                DateTime FYEndDate = new DateTime(); ;
                DateTime PayStartDate = new DateTime(); ;
                DateTime PayEndDate = new DateTime(); ;

                // For Insert(Insert into EmployeePayGroup table)
                PayStartDate = employee.PayGroup.StartDate;
                PayEndDate = employee.PayGroup.EndDate;

                if (!string.IsNullOrEmpty(yearFromEmpServe.sPeriod))
                {
                    startYear = Convert.ToInt16(yearFromEmpServe.sPeriod.Substring(0, 4));
                    endYear = Convert.ToInt16(yearFromEmpServe.sPeriod.Substring(0, 4));

                    // Detects a hire in the year before the service year. For example, hired
                    // November 2023 with sPeriod "202402": 2024 minus 2023 is 1, so sPeriod
                    // becomes "202311", startYear becomes 2023 and endYear stays 2024.
                    if (Convert.ToInt16(yearFromEmpServe.sPeriod.Substring(0, 4)) - employee.Hireddate.Year == 1)
                    {
                        Is2ndYear = true;
                        yearFromEmpServe.sPeriod = employee.Hireddate.Year.ToString() + employee.Hireddate.Month.ToString().PadLeft(2, '0');
                        startYear = employee.Hireddate.Year;
                        employee.IsGenerate2ndYear = true;
                    }

                    employee.EndYear = yearFromEmpServe;
                    // Requires at least one entry in the employee's cost-centre list; the first
                    // entry's end period takes the adjusted sPeriod.
                    employee.EmployeeCostCentre[0].Periodend = yearFromEmpServe.sPeriod;

                    employee.EndYear.Year = yearFromEmpServe.sPeriod.Substring(0, 4);
                }
                List<string> listPeriod = new List<string>();

                if (Is2ndYear)
                    listPeriod = PeriodInYearRange(startYear, endYear);
                else
                    listPeriod = PeriodInYearRange(Convert.ToInt32(employee.StartYear.Year), Convert.ToInt32(employee.EndYear.Year));

                // Writes one cost-centre row per period, each at 100 percent to the employee's
                // cost centre and department.
                for (int k = 0; k < listPeriod.Count; k++)
                {
                    if (employee.Hireddate != DateTime.MinValue)
                    {
                        if (!Is2ndYear)
                        {
                            // Outside the second-year case, periods earlier than the hire month
                            // are skipped, comparing yyyyMM integers. For example, a hire in March
                            // 2024 gives 202403, so "202401" and "202402" are skipped.
                            if (Convert.ToInt32(listPeriod[k]) < Convert.ToInt32(employee.Hireddate.Year.ToString() + employee.Hireddate.Month.ToString().PadLeft(2, '0')))
                                continue;
                        }
                    }

                    EmployeeCostCentre objEmpCstCntr;
                    objEmpCstCntr = new EmployeeCostCentre(employee);

                    objEmpCstCntr.Employee.No = employee.No;
                    objEmpCstCntr.Period.Value = listPeriod[k].ToString();
                    objEmpCstCntr.CostCentre.Value = employee.CostCenter.Value;
                    objEmpCstCntr.department.Value = employee.Department.Value;
                    objEmpCstCntr.percent = 100;

                    //Update multi-level cost center.
                    //131541-help! help! can't edit employee payroll information.
                    string multilevel = objSetupDAL.GetValueByParameterAndCategory("ePayroll", "multi_level_costctr", dbconnect);
                    if (multilevel != "" && multilevel != "-1" && multilevel != "")
                    {
                        objEmpCstCntr.Classification.Value = employee.CLASSIFICATION_CODE;
                        objEmpCstCntr.Category.Value = employee.CATEGORY;
                        objEmpCstCntr.Division.Value = employee.DIVISION_CODE;
                        objEmpCstCntr.Section.Value = employee.SECTION_CODE;
                        objEmpCstCntr.Occupation.Value = employee.OCCUPATION_CODE;
                        objEmpCstCntr.Company.Value = employee.COMPANY_CODE;
                    }

                    objEmpCstCntrDAL.Insert(objEmpCstCntr, dbconnect);


                }

                // In the second-year case, pay group details, calendar and service records are
                // generated first for the hire year, using that year's pay-group transaction date
                // span. The pay group and the employee's years are then moved to endYear for the
                // generation that follows the if/else. Dates stay at DateTime.MinValue when the
                // lookup returns no row or a null date.
                if (Is2ndYear)
                {
                    yearFromEmpServe = new Period();

                    employee.PayGroup.Period.Year = startYear.ToString();

                    DataTable dt = objPayGrpTrxDAL.GetMinMaxDateByPayGroupAndYear(employee.PayGroup, dbconnect);

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        if (dt.Rows[0]["START_DATE"] != DBNull.Value && Convert.ToDateTime(dt.Rows[0]["START_DATE"]) > DateTime.MinValue)
                        { FYStartDate = Convert.ToDateTime(dt.Rows[0]["START_DATE"]); }
                        if (dt.Rows[0]["END_DATE"] != DBNull.Value && Convert.ToDateTime(dt.Rows[0]["END_DATE"]) > DateTime.MinValue)
                        { FYEndDate = Convert.ToDateTime(dt.Rows[0]["END_DATE"]); }
                    }

                    yearFromEmpServe.Year = startYear.ToString();
                    employee.StartYear = yearFromEmpServe;
                    employee.EndYear = yearFromEmpServe;

                    employee.PayGroup.StartDate = FYStartDate;
                    employee.PayGroup.EndDate = FYEndDate;

                    bal.GenerateEmployeePayGroupDetails(employee.PayGroup, accesstoken);
                    GenerateEmployeeCalendar(employee, accesstoken);
                    GenerateEmpServe(employee, accesstoken);

                    employee.PayGroup.Period.Year = endYear.ToString();

                    dt = objPayGrpTrxDAL.GetMinMaxDateByPayGroupAndYear(employee.PayGroup, dbconnect);

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        if (dt.Rows[0]["START_DATE"] != DBNull.Value && Convert.ToDateTime(dt.Rows[0]["START_DATE"]) > DateTime.MinValue)
                        { PayStartDate = Convert.ToDateTime(dt.Rows[0]["START_DATE"]); }
                        if (dt.Rows[0]["END_DATE"] != DBNull.Value && Convert.ToDateTime(dt.Rows[0]["END_DATE"]) > DateTime.MinValue)
                        { PayEndDate = Convert.ToDateTime(dt.Rows[0]["END_DATE"]); }
                    }

                    employee.PayGroup.StartDate = PayStartDate;
                    employee.PayGroup.EndDate = PayEndDate;

                    yearFromEmpServe = new Period();
                    yearFromEmpServe.Year = endYear.ToString();

                    employee.StartYear = yearFromEmpServe;
                    employee.EndYear = yearFromEmpServe;

                    dt.Dispose();
                }
                else
                {
                    // Otherwise, when the service year is later than the pay group's year, the pay
                    // group, employee dates and years are moved to that year's transaction date
                    // span. With startYear 0 this never triggers.
                    if (startYear > Convert.ToInt32(employee.PayGroup.Period.Year))
                    {

                        employee.PayGroup.Period.Year = startYear.ToString();

                        DataTable dt = objPayGrpTrxDAL.GetMinMaxDateByPayGroupAndYear(employee.PayGroup, dbconnect);

                        if (dt != null && dt.Rows.Count > 0)
                        {
                            if (dt.Rows[0]["START_DATE"] != DBNull.Value && Convert.ToDateTime(dt.Rows[0]["START_DATE"]) > DateTime.MinValue)
                            { FYStartDate = Convert.ToDateTime(dt.Rows[0]["START_DATE"]); }
                            if (dt.Rows[0]["END_DATE"] != DBNull.Value && Convert.ToDateTime(dt.Rows[0]["END_DATE"]) > DateTime.MinValue)
                            { FYEndDate = Convert.ToDateTime(dt.Rows[0]["END_DATE"]); }
                        }

                        employee.StartDate = FYStartDate;
                        employee.EndDate = FYEndDate;
                        employee.PayGroup.StartDate = FYStartDate;
                        employee.PayGroup.EndDate = FYEndDate;

                        yearFromEmpServe = new Period();
                        yearFromEmpServe.Year = employee.PayGroup.Period.Year;

                        employee.StartYear = yearFromEmpServe;
                        employee.EndYear = yearFromEmpServe;
                    }
                }

                // For Generate - Employee Pay Group Details
                bal.GenerateEmployeePayGroupDetails(employee.PayGroup, accesstoken);

                GenerateEmployeeCalendar(employee, accesstoken);
                GenerateEmpServe(employee, accesstoken);

                if (employee.Esetup0.LoginCountry == "MALAYSIA")
                {
                    Dictionary<string, object> dict2 = new Dictionary<string, object>();
                    dict2.Add("EMP_NO", employee.No);
                    EmployeeDAL objEmpDAL = new EmployeeDAL();

                    objEmpDAL.UpdateEmpCol(dict2, dbconnect);
                }

                employee.Period.Value = periodValue;
                // Audits with the restored period value and the employee number assigned earlier
                // in this call.
                InsertAuditEmployee(employee, accesstoken, dbToken);



                UpdateSetupTable(employee, accesstoken);



                //Calling daily matrix allowance...

                if (accesstoken.Customize_Company == "CHEERS")
                {
                    AllowanceBAL objalbal = new AllowanceBAL(dbconnect);
                    objalbal.ProcessMatrixAllowance(employee.Employment.Tenure_serv, employee.PayType.Code,
                        employee.No, employee.Period.Value, employee.Cycle.Code, accesstoken.User.UserID, dbconnect, true);
                }



                //59120 update tenure svc
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    objEmpLmntDAL.UpdateTenureService(employee.No, employee.Classification.Value, employee.Progression.PayeffectiveDate, dbconnect);
                }


                // Commits only a transaction this method began.
                if (InternalDbConnection)
                {
                    dbconnect.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // On failure of a connection this method owns, the reserved employee number is
                // released for the auto-numbering customization, and then everything is rolled
                // back. The exception is rethrown in every case.
                if (InternalDbConnection)
                {
                    if (accesstoken.Customize_Company == "CHEERS")
                    {
                        objEmployeeDAL.DeleteAutoGenerateEmpNo(accesstoken.User.UserID, employee.No, dbconnect);
                    }
                    dbconnect.TransRollback();
                }

                throw ex;
            }
            finally
            {
                if (InternalDbConnection)
                {
                    // A caller-supplied connection is left open for the caller.
                    CloseDB();
                }
            }

            return employee.No;
        }

        /// <summary>
        /// Returns a DataSet with one table of default career data for the employee number. A
        /// connection opened here is closed and the field reset to null; a caller's connection is
        /// left open.
        /// </summary>
        public DataSet GetSupervisorDefaultSetting(string EmpNo, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeProgressionDAL objdal = new EmployeeProgressionDAL();

            bool InternalDbConnection = false;

            DataSet ds = new DataSet(); // Return these records...

            try
            {
                if (dbconnect == null)
                {
                    InternalDbConnection = true;

                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbToken);
                }

                ds.Tables.Add(objdal.LoadDefaultLorrevexCareerDataByEmpNo(EmpNo, dbconnect));

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                objdal = null;

                if (InternalDbConnection)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }

            return ds;
        }

        //Added on 08 Mar 2017 :  See step 15(1.4),step 17(30)
        public DataSet GetLeaveSchemeByEmploymentType(string EmpType, string WorkGroup, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            CodeDAL objdal = new CodeDAL();
            CodeDAL objCodDAL = new CodeDAL();

            bool InternalDbConnection = false;

            DataSet ds = new DataSet(); // Return these records...

            try
            {
                if (dbconnect == null)
                {
                    InternalDbConnection = true;

                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbToken);
                }

                ds.Tables.Add(objdal.GetLeaveSchemeByEmploymentType(EmpType, WorkGroup, dbconnect));

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                objdal = null;

                if (InternalDbConnection)
                {
                    dbconnect.CloseConnection();
                    dbconnect = null;
                }
            }

            return ds;
        }

        //Added on 08 Mar 2017 :  See step 15(1.4),step 17(30)
        public DataSet GetPayGroupByEmploymentType(string EmpType, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            CodeDAL objdal = new CodeDAL();

            DataSet ds = new DataSet(); // Return these records...

            try
            {
                if (dbconnect == null)
                {
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbToken);
                }

                ds.Tables.Add(objdal.GetPayGroupByEmploymentType(EmpType, dbconnect));

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                objdal = null;

                dbconnect.CloseConnection();
                dbconnect = null;
            }

            return ds;
        }



        /// <summary>
        /// Looks up a resigned employee by NRIC and returns six tables in fixed order. Table 0 is
        /// resignation info and table 1 is the latest progression record. Table 2 is the wage min
        /// and max, or empty. Table 3 is service data for the old employee number, table 4 is the
        /// auto-create user flag, or empty, and table 5 is the IR21 indicator. Empty placeholder
        /// tables keep these indexes stable. The connection is always closed at the end.
        /// </summary>
        public DataSet GetResignedEmployeeData(Employee obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            EmployeeDAL objEmpDAL = new EmployeeDAL();
            EmployeeProgressionDAL objEmpProDAL = new EmployeeProgressionDAL();
            WageHeader wageHeader = new WageHeader();
            WageHeaderDAL objwgDAL = new WageHeaderDAL();
            EmpServDAL objEmpServDAL = new EmpServDAL();
            EmpMiscDAL EmpMiscDAL = new EmpMiscDAL();

            DataSet ds = new DataSet(); // Return these records...

            try
            {
                if (dbconnect == null)
                {
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbToken);
                }

                DataTable dtResignationInfo = objEmpDAL.GetResignationInfo(obj.Nric, dbconnect);
                // Expects at least one resignation row; its EMP_NO replaces obj.No and is used for
                // the IR21 lookup.
                obj.No = dtResignationInfo.Rows[0]["EMP_NO"].ToString().Trim();

                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    DataTable dtLatestRecord = objEmpProDAL.LoadLatestRecordByEmpNoOrderByEffDateAndIDMCD(obj.Progression, dbconnect);

                    // Wage filters come from the latest progression row, except the education
                    // code, which comes from the resignation row.
                    wageHeader.EMPLOYMENT_TYPE = dtLatestRecord.Rows[0]["EMPLOYMENT_TYPE"].ToString().Trim();
                    wageHeader.SCHEME = dtLatestRecord.Rows[0]["SCHEME"].ToString().Trim();
                    wageHeader.OCCUPATION_CODE = dtLatestRecord.Rows[0]["OCCUPATION"].ToString().Trim();
                    wageHeader.EDUCATION_CODE = dtResignationInfo.Rows[0]["EDUCATION_CODE"].ToString().Trim();
                    wageHeader.DEPARTMENT = dtLatestRecord.Rows[0]["DEPARTMENT"].ToString().Trim();

                    DataTable dtMinMaxBasic = objwgDAL.GetMaxAndMinByOcuupationAndEmploymentAndSchemeAndDepartment(wageHeader, dbconnect);


                    ds.Tables.Add(dtResignationInfo); //Table[0]

                    ds.Tables.Add(dtLatestRecord); //Table[1]

                    ds.Tables.Add(dtMinMaxBasic); // Table[2]
                }
                else
                {
                    ds.Tables.Add(dtResignationInfo);

                    DataTable dtLatestRecord = objEmpProDAL.LoadLatestRecordByEmpNoOrderByEffDateAndID(obj.Progression, dbconnect);
                    ds.Tables.Add(dtLatestRecord);  //Table[1]

                    ds.Tables.Add(new DataTable());
                }

                // Looked up by the old employee number, not the one just read from the resignation
                // row.
                DataTable dtEmpInfo = objEmpServDAL.GetDataByLoginEmpNo(obj.OldNo, dbconnect);

                ds.Tables.Add(dtEmpInfo);


                // ##query enable auto create user account
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    UserAccessDAL objUseAccessDAL = new UserAccessDAL();
                    ds.Tables.Add(objUseAccessDAL.GetEnabledAutoCreated(accesstoken.User.UserID, dbconnect));
                }
                else
                {
                    ds.Tables.Add(new DataTable());
                }

                ds.Tables.Add(EmpMiscDAL.GetIr21Indicator(obj.No, dbconnect));



            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                objEmpDAL = null;
                objwgDAL = null;
                dbconnect.CloseConnection();
                dbconnect = null;
            }

            return ds;
        }


        /// <summary>
        /// Returns true when the query finds any row for the employee, year and termination period.
        /// The connection is always closed, even after the return inside try.
        /// </summary>
        public bool CheckedResignedEmpTP2(Employee obj, AccessToken accesstoken)
        {
            EmployeeDAL objempDAL = new EmployeeDAL();
            DataTable dt = new DataTable();

            bool CheckEmpInTP2 = false;
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);

            try
            {
                if (dbconnect == null)
                {
                    dbconnect = new DbConnect();
                    dbconnect.OpenConnection(dbToken);
                }

                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add(dbconnect.ParamSyntax + "YEAR", obj.Period.Year);
                // The termination period is formatted as yyyyMM. For example, a termination on 15
                // March 2024 gives "202403". Each parameter name carries the connection's
                // ParamSyntax prefix.
                dict.Add(dbconnect.ParamSyntax + "TerminatedPeriod", obj.TerminationDate.Year.ToString() + obj.TerminationDate.Month.ToString("00"));
                dict.Add(dbconnect.ParamSyntax + "EMP_NO", obj.No);

                dt = objempDAL.CheckedResignedEmpTP2(dict, dbconnect);

                if (dt.Rows.Count > 0)
                {
                    CheckEmpInTP2 = true;
                }

                return CheckEmpInTP2;

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objempDAL = null;
                dbconnect.CloseConnection();
                dbconnect = null;
            }

        }

    }
}
