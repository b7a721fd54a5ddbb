/*
 * Creates a new payroll employee and every row that depends on it, and offers two small helpers
 * that each make one update. InsertEmployee opens its own connection and transaction only when the
 * class holds none. It then runs a fixed sequence: duplicate AD id check, employee number and
 * insert, password, country statutory rows, career, misc, bank, employment, optional leave and
 * benefit schemes, cost centres per period, pay group details, calendar, service rows and audits.
 * Values set early on the employee object, such as the number, currency and password, are read by
 * later DAL calls, so the steps cannot be reordered freely. RemoveEmpPhoto and
 * UpdateAutoPromptIsShowAgain each make one DAL call on the shared connection and close it
 * afterwards.
 */
using EpayrollServiceLibrary;
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// Returns 0 whenever it completes. Any failure is rethrown, after a rollback when the
        /// transaction was opened here. The employee object is changed throughout (number,
        /// password, currencies, years, pay group dates), so the caller sees those derived values
        /// afterwards. Win_Id, LeaveScheme and Benefitcheme must be non-null strings, because they
        /// are trimmed directly.
        /// </summary>
        public int InsertEmployee(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            // Stays 0 on success. It is set to 1 only in the catch block, which always rethrows.
            int tmpint = 0;

            // The same token is passed on to the audit helpers further down.
            DbToken dbToken = Lorrerex.eSolution.ePayroll.BAL.MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable checkDataTable = new DataTable();

            EmployeeDAL dal = new EmployeeDAL();
            EmployeeProgressionDAL epogDal = new EmployeeProgressionDAL();
            EmpMiscDAL empMiscDal = new EmpMiscDAL();
            EmployeeBankDAL employeeBankDAL = new EmployeeBankDAL();
            EmployeeCostCentreDAL epCostCentreDal = new EmployeeCostCentreDAL();
            EmploymentDAL employmentDal = new EmploymentDAL();
            PayGroupDetailDAL paygrpDetailDal = new PayGroupDetailDAL();
            PayGroupTrxDAL paygrpTrxDal = new PayGroupTrxDAL();
            ESETUP0DAL setup0Dal = new ESETUP0DAL();
            // Captured once and read again near the end to decide whether the approval audit runs.
            string emsApproval = accesstoken.EmsApproval;
            // Records who owns the connection. Only when this method opened it does it commit,
            // roll back, delete the reserved CHEERS number and close it. When a caller already
            // holds oSqlConnection, that caller owns the transaction.
            bool isOpenDbHere = false;
            try
            {
                if (oSqlConnection == null)
                {
                    isOpenDbHere = true;
                    // OpenDB assigns oSqlConnection. The encryption flag is set before the
                    // transaction begins and before any DAL call.
                    OpenDB(dbToken);
                    oSqlConnection.IsEncrypt = accesstoken.IsEncrypt;
                    oSqlConnection.TransBegin();
                }

                // Applies the encryption flag to a connection a caller supplied as well. For a
                // connection opened just above, this repeats the same assignment.
                if (oSqlConnection != null)
                    oSqlConnection.IsEncrypt = accesstoken.IsEncrypt;

                // The pay group logic gets this connection, so its work runs on the same
                // connection as the employee insert.
                PayGroupBAL paygrpbal = new PayGroupBAL(oSqlConnection);

                // The AD id check runs only for a non-blank Win_Id, and only when the
                // ad_id_duplicate_type setting is "1" or "2". Any other value, including a missing
                // one, skips it.
                if (!string.IsNullOrEmpty(employee.Win_Id.Trim()))
                {
                    string value = setup0Dal.GetValueByParameterAndCategory("ePayroll", "ad_id_duplicate_type", oSqlConnection);
                    if (value == "1" || value == "2")
                    {
                        // The setting value goes to CheckAdId together with NRIC and passport
                        // number. The first returned row names the clashing employee in the error,
                        // which aborts the whole insert.
                        checkDataTable = dal.CheckAdId(employee.Win_Id, employee.Nric, employee.PassportNumber, value, oSqlConnection);
                        if (checkDataTable != null && checkDataTable.Rows.Count > 0)
                        {
                            throw new Exception("Duplicate AD Id found in Employee No / Name :\r\n" + checkDataTable.Rows[0]["EMP_NO"].ToString().Trim() + " - " + checkDataTable.Rows[0]["EMP_NAME"].ToString().Trim() + "\r\nPlease checked AD Id. [" + employee.Win_Id + "]");
                        }
                        checkDataTable = new DataTable();
                    }
                }

                // Both settings are read before any insert. casual_labour_system changes the
                // employee object right away, while disabled_name_zh is used only near the end for
                // the Chinese name update.
                string casual_system = setup0Dal.GetValueByParameterAndCategory("ePayroll", "casual_labour_system", oSqlConnection);
                string disable = setup0Dal.GetValueByParameterAndCategory("ePayroll", "disabled_name_zh", oSqlConnection);

                // Under the casual labour system every new employee is forced to semi-monthly pay
                // with a 50 percent mid-month split, whatever the caller set.
                if (casual_system == "1")
                {
                    employee.Is_semi_month = "T";
                    employee.MidMonthPercent = 50d;
                }

                // Only a TAX_REFUND of exactly "Y" or "N" in the profile's setting overwrites
                // employee.TaxRefund. An empty table or any other value keeps the caller's value.
                if (accesstoken.Country == "INDONESIA")
                {
                    PayPara1DAL payPara1DAL = new PayPara1DAL();
                    DataTable dtTaxRefundSetting = new DataTable();
                    dtTaxRefundSetting = payPara1DAL.GetTaxRefundSetting(employee.ProfileCode, oSqlConnection);
                    if (dtTaxRefundSetting != null && dtTaxRefundSetting.Rows.Count > 0)
                    {
                        string taxRefund = dtTaxRefundSetting.Rows[0]["TAX_REFUND"].ToString();
                        if (taxRefund == "Y" || taxRefund == "N")
                        {
                            employee.TaxRefund = taxRefund;
                        }
                    }
                }

                // Exactly one of four numbering paths runs, chosen first by customization and then
                // by AutoGenerateNumber. Each path ends with the employee row inserted and
                // employee.No set for the later steps.
                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    int pEmp_ID = 0;
                    // pEmp_ID receives the id of the new row. With auto-generation the number is
                    // read back by that id, because the DAL assigns it.
                    if (employee.SkipAutoGenerateEmpNo)
                    {
                        dal.InsertEmployeeLorrevexNoAutoGenerateEmpNo(employee, ref pEmp_ID, oSqlConnection);
                    }
                    else
                    {
                        dal.InsertEmployeeLorrevex(employee, ref pEmp_ID, oSqlConnection);
                        employee.No = dal.GetEmployeeNumberByIC(pEmp_ID, oSqlConnection);
                    }
                }
                else
                    if (accesstoken.Customize_Company == "CHEERS")
                    {
                        string empNo = "0";
                        // A number is reserved per user before the insert. A result of 1 means
                        // failure, and the connection's ErrMsg becomes the exception text. If a
                        // later step fails, the catch block deletes this reservation.
                        int res = dal.InsertAutoGenerateEmpNo(accesstoken.User.UserID, ref empNo, oSqlConnection);
                        if (1 == res)
                        {
                            throw new Exception(oSqlConnection.ErrMsg);
                        }
                        employee.No = empNo;
                        dal.InsertEmployee(employee, oSqlConnection);
                    }
                    else
                        if (employee.AutoGenerateNumber == "1" || employee.AutoGenerateNumber == "2")
                        {
                            // Mode "1" uses one shared sequence with an empty company code and no
                            // prefix. Mode "2" uses the company's own sequence and requires a
                            // prefix.
                            string companyCode = employee.Company.Code;
                            if (employee.AutoGenerateNumber == "1")
                            {
                                companyCode = String.Empty;
                            }
                            string prefix = "";
                            int lenEmpNo = 0;
                            // Returns the next sequence number and fills in prefix and the target
                            // width lenEmpNo.
                            string EmpNo = dal.GetAutoGenerateNumber(employee.AutoGenerateNumber, companyCode, ref prefix, ref lenEmpNo, oSqlConnection);

                            if (employee.AutoGenerateNumber == "2")
                            {
                                if (prefix.Trim() == string.Empty)
                                    throw new Exception("Prefix missing for auto generate employee number.<br>Please set in Company Setup Page.<br><br>Company Code [" + employee.Company.Code + "]");
                                if (EmpNo.Trim() == string.Empty)
                                    throw new Exception("Employee sequence number missing.<br>Please set in Company Setup Page.<br><br>Company Code [" + employee.Company.Code + "]");

                                // Example: prefix "EMP", EmpNo "42" and lenEmpNo 5 give
                                // "EMP00042". PadLeft never truncates, so a width of 0, or one
                                // shorter than EmpNo, leaves the digits unchanged.
                                employee.No = prefix + EmpNo.PadLeft(lenEmpNo, '0').ToString();
                            }
                            if (employee.AutoGenerateNumber == "1")
                            {
                                if (EmpNo.Trim() == string.Empty)
                                    throw new Exception("Employee sequence number missing.<br>Please set in Company Setup Page.<br><br>Company Code [" + employee.Company.Code + "]");

                                employee.No = EmpNo.PadLeft(lenEmpNo, '0').ToString();
                            }
                            // The row is inserted first, so the stored sequence advances only
                            // after the insert succeeded.
                            dal.InsertEmployee(employee, oSqlConnection);

                            CompanyDAL companyDAL = new CompanyDAL();
                            // Stores the padded number, without the prefix, under the same company
                            // code used to read it (empty for mode "1").
                            companyDAL.UpdateGenerateNumber(
                                EmpNo.PadLeft(lenEmpNo, '0').ToString()
                                , companyCode
                                , accesstoken.User.UserID
                                , oSqlConnection);
                        }
                        else
                        {
                            // In every other case employee.No is used as the caller supplied it.
                            dal.InsertEmployee(employee, oSqlConnection);
                        }

                // Saved so it can be restored before the employee audit, because the generation
                // steps below change years and pay group data on the same object.
                string inputPeriod = employee.Period.Value;

                // With the new password setting, a random password comes from the password
                // utility. Otherwise one is looked up from the employee number and country.
                if (isNewPasswordSetting)
                {
                    employee.EPass = GetPayrollPasswordUtils(accesstoken).GenerateRandomPassword();
                }
                else
                {
                    employee.EPass = GetEpassByEmpNo(employee.No, accesstoken.Country, oSqlConnection);
                }

                // Keeps the plain value so the length check below can fall back to it.
                string initialPass = employee.EPass;
                // PwdEncrypt "1" selects Rijndael. PwdEncrypt "2" or EncryptEpayslip selects AES.
                // Any other combination keeps the password unencrypted. "1" wins when both
                // branches could apply.
                if (employee.PwdEncrypt == "1")
                {
                    RijndaelEncrypt rijndaelEncrypt = new RijndaelEncrypt();
                    employee.EPass = rijndaelEncrypt.Encrypting(employee.EPass);
                }
                else if (employee.EncryptEpayslip || employee.PwdEncrypt == "2")
                {
                    employee.EPass = EncryptUtil.AesEncrypt(employee.EPass);
                }

                if (employee.EPass != string.Empty)
                {
                    // If the encrypted password is shorter than 15 characters, the plain generated
                    // value is stored instead. The rest of the method then uses whichever value
                    // survives, including the LORREVEX and standard password updates.
                    if (employee.EPass.Length < 15) employee.EPass = initialPass;
                }

                // This branch tests the employee's setup login country, not the access token
                // country used for the tax refund lookup above.
                if (employee.Esetup0.LoginCountry == "INDONESIA")
                {
                    // Builds a zero-amount monthly INCO allowance for the new employee number,
                    // with unset start, end and effective dates, and with the year of the input
                    // period.
                    Employee allow = new Employee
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
                        StartDate = default(DateTime),
                        EndDate = default(DateTime),
                        EffDate = default(DateTime)
                    };
                    allow.Period.Year = employee.Period.Year;
                    SaveEmpAllowance(allow, accesstoken);
                    // The currency is set before InsertDefaultEmployment further down, which
                    // stores the employment with it.
                    employee.Employment.FcurrCode.Value = "IDR";
                    employee.Employment.Curr_code = "IDR";
                }

                if (employee.Esetup0.LoginCountry == "MALAYSIA")
                {
                    string taxstatus = string.Empty;
                    // Example: status "W" gives TAX_STATUS "4", "M" gives "3" and "S" gives "1".
                    // Any other status leaves it as an empty string.
                    switch (employee.MaritalStatus.Value)
                    {
                        case "D":
                        case "P":
                        case "W":
                        case "R": taxstatus = "4"; break;
                        case "M": taxstatus = "3"; break;
                        case "S": taxstatus = "1"; break;
                    }

                    bool isCitizen = true;
                    // Only the four listed codes count as citizen. Any other nationality,
                    // including an empty one, selects the non-citizen values in the pay item row.
                    switch (employee.Nationality.Value)
                    {
                        case "MY":
                        case "MAL":
                        case "MALA":
                        case "MYS": isCitizen = true; break;
                        default: isCitizen = false; break;
                    }

                    EmpPayItemMyDAL emypaybal = new EmpPayItemMyDAL();
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    dict.Add("EMP_NO", employee.No);
                    // Several column values differ by citizenship. For example, EPF_CLASS is
                    // CLASS1 for a citizen and CUSTOM4 otherwise, and IS_HRD is T or F.
                    dict.Add("EPF_CLASS", isCitizen ? "CLASS1" : "CUSTOM4");
                    dict.Add("TAX_STATUS", taxstatus);
                    dict.Add("NEW_IC", employee.Nric);
                    dict.Add("OLD_IC", employee.Old_IC);
                    dict.Add("EPFCHECK", "F");
                    dict.Add("EPF_VOLNTRY_DESC", "0");
                    dict.Add("SOCSO_CLASS", isCitizen ? "1" : "1");
                    dict.Add("EIS_CLASS", isCitizen ? "1" : "3");
                    dict.Add("IS_CHG_SOCSO", "1");
                    dict.Add("IS_SOCSO_FIRST", "2");
                    dict.Add("UNION_WORKER", "4");
                    dict.Add("IS_EA_OLD", isCitizen ? "1" : "3");
                    dict.Add("IS_BNK_OLD", isCitizen ? "1" : "3");
                    dict.Add("IS_SOCSO_OLD", isCitizen ? "1" : "W");
                    dict.Add("IS_EIS_OLD", isCitizen ? "1" : "3");
                    dict.Add("IS_ASB_OLD", "1");
                    dict.Add("IS_EPF_OLD", isCitizen ? "1" : "3");
                    dict.Add("IS_CP22A_OLD", "1");
                    dict.Add("PCB_TYPE", "RESI");
                    dict.Add("DISABLE_INDVIDUAL", "2");
                    dict.Add("DISABLE_SPOUSE", "2");
                    dict.Add("IS_PCB", "T");
                    dict.Add("IS_FOREIGN_TAX", "F");
                    dict.Add("IS_HRD", isCitizen ? "T" : "F");
                    emypaybal.InsertEmpPayItemMal(oSqlConnection, dict);

                    // The company codes ALL and NONE skip the employer statutory copy. For any
                    // other company, its SOCSO, EPF and INCO numbers are copied onto the employee,
                    // and the EPF number is also used as EMPLOYER_CPF_REF.
                    if (employee.Company.Code != "ALL" && employee.Company.Code != "NONE")
                    {
                        StatutoryDAL statuatorydal = new StatutoryDAL();
                        // The returned row is indexed directly, so the company needs an employer
                        // statutory record.
                        DataRow dr = statuatorydal.GetEmployerStatutoryByCompanyMY(oSqlConnection, employee.Company.Code);

                        Dictionary<string, object> hashEmpStautoryMalay = new Dictionary<string, object>();
                        hashEmpStautoryMalay.Add("ER_SOCSO_AC_NO", dr["SOCSO_NO"].ToString());
                        hashEmpStautoryMalay.Add("ER_EPF_ACC", dr["EPF_AC_NO"].ToString());
                        hashEmpStautoryMalay.Add("ER_INCO_NO", dr["INCO_NO"].ToString());
                        hashEmpStautoryMalay.Add("EMP_NO", employee.No);
                        hashEmpStautoryMalay.Add("EMPLOYER_CPF_REF", dr["EPF_AC_NO"].ToString());

                        emypaybal.UpdateEmployerStatutory(oSqlConnection, hashEmpStautoryMalay);
                    }
                    emypaybal = null;

                    // Set before the employment insert below, the same way as the Indonesian
                    // branch, so the employment row is stored with MYR.
                    employee.Employment.FcurrCode.Value = "MYR";
                    employee.Employment.Curr_code = "MYR";
                }

                if (accesstoken.Customize_Company == "LORREVEX")
                {
                    employee.Esetup0.Customize_Company = accesstoken.Customize_Company;
                    if (employee.Nric != String.Empty)
                    {
                        // The scheme follows the first NRIC letter: S or T gives "L" and anything
                        // else gives "F". An empty NRIC keeps the caller's scheme.
                        if (employee.Nric.Substring(0, 1) == "S" || employee.Nric.Substring(0, 1) == "T")
                        {
                            employee.Progression.Scheme = "L";
                        }
                        else
                        {
                            employee.Progression.Scheme = "F";
                        }
                    }
                    employee.Progression.ComputedAmount = decimal.Zero;
                }

                // With a default employee number, LORREVEX copies department, cost centre, section,
                // division and company from that employee's career row, if one exists. These
                // values feed the LORREVEX password update below.
                if (accesstoken.Customize_Company == "LORREVEX" && employee.DefaultEmpNo != String.Empty)
                {
                    DataTable DTforLorrevexCareer = epogDal.LoadDefaultLorrevexCareerDataByEmpNo(employee.DefaultEmpNo, oSqlConnection);
                    if (DTforLorrevexCareer != null && DTforLorrevexCareer.Rows.Count > 0)
                    {
                        employee.Department.Value = DTforLorrevexCareer.Rows[0]["DEPARTMENT"].ToString().Trim();
                        employee.CostCenter.Value = DTforLorrevexCareer.Rows[0]["COST_CENTRE"].ToString().Trim();
                        employee.Section.Value = DTforLorrevexCareer.Rows[0]["SECTION"].ToString().Trim();
                        employee.Division.Value = DTforLorrevexCareer.Rows[0]["DIVISION"].ToString().Trim();
                        employee.Company.Code = DTforLorrevexCareer.Rows[0]["COMPANYCODE"].ToString().Trim();
                    }
                    // The progression is inserted with employment type NONE whether or not a
                    // career row was found.
                    employee.Progression.EmploymentType = "NONE";
                    epogDal.InsertDefaultLorrevexProgression(employee.Progression, oSqlConnection);
                }
                else
                {
                    // Every other case uses the standard progression insert and also writes its
                    // audit record.
                    epogDal.InsertDefaultProgression(employee.Progression, oSqlConnection);
                    InsertAuditDefaultProgression(employee.Progression, accesstoken, dbToken);
                }

                // Only a recruit with a nonzero new salary updates the career from the recruitment
                // data.
                if (employee.Progression.Newslary != 0.0 && employee.Message1 == "Recruit") // update career when recruit
                {
                    epogDal.UpdateCareerFromRecruit(employee.Progression, oSqlConnection);
                }
                // Both variants store employee.EPass, so this must run after the password is
                // final. The first variant also stores the organisation fields that may have come
                // from the default career row.
                if (accesstoken.Customize_Company == "LORREVEX")
                    dal.UpdateEpassbyCodeLorrevex(employee.No, employee.EPass, employee.Department.Value, employee.CostCenter.Value, employee.Section.Value, employee.Division.Value, employee.Company.Code, oSqlConnection);
                else
                    dal.UpdateEpassbyCode(employee, oSqlConnection);

                empMiscDal.InsertDefaultEmpMisc(employee.EmpMisc, oSqlConnection);

                // One bank row is inserted per entry. An empty list inserts none.
                for (int i = 0; i < employee.Bank.Count; i++)
                {
                    employeeBankDAL.InsertDefaultEmpBank(employee.Bank[i], oSqlConnection);
                }

                // The probation period is copied onto the employment before the insert, together
                // with any currency set in the country branches.
                employee.Employment.Probation_prd = employee.Probation_period;

                employmentDal.InsertDefaultEmployment(employee.Employment, oSqlConnection);
                // With EMS approval on, department and company are updated on the career once the
                // employment row exists.
                if (accesstoken.EmsApproval == "Y")
                {
                    epogDal.UpdateDepAndComp(employee, oSqlConnection);
                }
                // Leave scheme rows are created only for recruits with a non-blank scheme.
                if (employee.Message1 == "Recruit" && employee.LeaveScheme.Trim() != string.Empty)
                {
                    LeaveBenefitSchemeDAL dalLeave = new LeaveBenefitSchemeDAL();
                    LeavePromoteDAL lvPromDAL = new LeavePromoteDAL();
                    
                    Lorrerex.eSolution.ePayroll.BO.LeaveBenefitScheme lvscheme = new Lorrerex.eSolution.ePayroll.BO.LeaveBenefitScheme();
                    lvscheme.Employee.No = employee.No;
                    lvscheme.LEAVE_SCHEME = employee.LeaveScheme;
                    lvscheme.ActionCode = "N";
                    lvscheme.OLD_LV_SCHEME = "NONE";
                    lvscheme.TYPE = "L";
                    lvscheme.LV_EFF_DATE = employee.Hireddate;
                    // The key returned by the scheme insert becomes FK_LV, which the promotion
                    // insert needs, so these calls must stay in this order. The employee's own
                    // scheme is updated last.
                    int leavePk = dalLeave.InsertLeaveScheme(lvscheme, oSqlConnection);
                    lvscheme.FK_LV = leavePk;
                    lvPromDAL.Insert(lvscheme, oSqlConnection);
                    AuditInsertLeaveBenefit(lvscheme, accesstoken, dbToken);
                    dal.UpdateLeaveSchemeNoChangeDate(lvscheme, oSqlConnection);
                }
                // Benefit schemes follow the same pattern, without a promotion row and without
                // keeping the returned key.
                if (employee.Message1 == "Recruit" && employee.Benefitcheme.Trim() != string.Empty)
                {
                    LeaveBenefitSchemeDAL dalBenefit = new LeaveBenefitSchemeDAL();
                    Lorrerex.eSolution.ePayroll.BO.LeaveBenefitScheme bfscheme = new Lorrerex.eSolution.ePayroll.BO.LeaveBenefitScheme();
                    bfscheme.Employee.No = employee.No;
                    bfscheme.BENEFIT_SCHEME = employee.Benefitcheme;
                    bfscheme.OLD_BF_SCHEME = "NONE";
                    bfscheme.TYPE = "B";
                    bfscheme.BF_EFF_DATE = employee.Hireddate;
                    dalBenefit.InsertBenefitScheme(bfscheme, oSqlConnection);
                    AuditInsertLeaveBenefit(bfscheme, accesstoken, dbToken);
                    dal.UpdateBenefitScheme(bfscheme, oSqlConnection);
                }

                // Its sPeriod is read as a four-digit year prefix. When it is empty, currYear and
                // nextYear stay 0.
                Period currentYear = this.GetYearFromEmpServ(accesstoken);
                int currYear = 0;
                int nextYear = 0;
                bool isIn2Year = false;

                DateTime actStDate = default(DateTime);
                DateTime actEnDate = default(DateTime);
                DateTime actrecruitStDate = default(DateTime);
                DateTime actrecruitEnDate = default(DateTime);

                // Fallback dates for the second-year pass. They are replaced only by dates found
                // for the next year.
                actrecruitStDate = employee.PayGroup.StartDate;
                actrecruitEnDate = employee.PayGroup.EndDate;

                if (!string.IsNullOrEmpty(currentYear.sPeriod))
                {
                    currYear = Convert.ToInt16(currentYear.sPeriod.Substring(0, 4));
                    nextYear = Convert.ToInt16(currentYear.sPeriod.Substring(0, 4));

                    // Example: sPeriod "202501" and a hire date in March 2024 give a difference of
                    // 1, so sPeriod becomes "202403", currYear 2024 and nextYear stays 2025. Any
                    // other difference leaves both years equal.
                    if ((Convert.ToInt16(currentYear.sPeriod.Substring(0, 4)) - employee.Hireddate.Year) == 1)
                    {
                        isIn2Year = true;
                        currentYear.sPeriod = employee.Hireddate.Year.ToString() + employee.Hireddate.Month.ToString().PadLeft(2, '0');
                        currYear = employee.Hireddate.Year;
                        employee.IsGenerate2ndYear = true;
                    }

                    employee.EndYear = currentYear;
                    // EmployeeCostCentre needs at least one element here. Its period end and
                    // EndYear take the possibly rewritten period.
                    employee.EmployeeCostCentre[0].Periodend = currentYear.sPeriod;
                    employee.EndYear.Year = currentYear.sPeriod.Substring(0, 4);
                }
                List<string> pList = new List<string>();
                // In the two-year case the period list runs from the hire year to the next year.
                // Otherwise it runs from the employee's StartYear to EndYear, both parsed as
                // integers.
                if (isIn2Year)
                {
                    pList = PeriodInYearRange(currYear, nextYear);
                }
                else
                {
                    pList = PeriodInYearRange(Convert.ToInt32(employee.StartYear.Year), Convert.ToInt32(employee.EndYear.Year));
                }

                for (int costno = 0; costno < pList.Count; costno++) //-->insert employee cost centre
                {
                    if (employee.Hireddate != default(DateTime))
                    {
                        if (!isIn2Year)
                        {
                            // Outside the two-year case, periods before the hire month are
                            // skipped. For example, a hire in 2024-03 makes the number 202403, so
                            // 202401 and 202402 are skipped. A default hire date, or the two-year
                            // case, inserts every period.
                            if (Convert.ToInt32(pList[costno]) < Convert.ToInt32(employee.Hireddate.Year.ToString() + employee.Hireddate.Month.ToString().PadLeft(2, '0')))
                            {
                                continue;
                            }
                        }
                    }

                    // Each remaining period gets one cost centre row at 100 percent, with NONE
                    // placeholders.
                    EmployeeCostCentre epCostCentre = new EmployeeCostCentre(employee);
                    epCostCentre.Employee.No = employee.No;
                    epCostCentre.Period.Value = pList[costno].ToString();
                    epCostCentre.CostCentre.Value = "NONE";
                    epCostCentre.department.Value = "NONE";
                    epCostCentre.percent = 100;

                    // The setting is read again for each period. When it is non-empty and not
                    // "-1", the extra classification levels are filled with NONE as well.
                    string multi_costCtr = setup0Dal.GetValueByParameterAndCategory("ePayroll", "multi_level_costctr", oSqlConnection);
                    if (multi_costCtr != "" && multi_costCtr != "-1" && multi_costCtr != "")
                    {
                        epCostCentre.Classification.Value = "NONE";
                        epCostCentre.Category.Value = "NONE";
                        epCostCentre.Division.Value = "NONE";
                        epCostCentre.Section.Value = "NONE";
                        epCostCentre.Occupation.Value = "NONE";
                        epCostCentre.Company.Value = "NONE";
                    }
                    epCostCentreDal.Insert(epCostCentre, oSqlConnection);
                }

                // The hire year is generated completely here. The object is then moved to the next
                // year, so the shared generation calls after this block produce the second year.
                if (isIn2Year) // insert the details when employee in 2 year
                {
                    currentYear = new Period();
                    employee.PayGroup.Period.Year = currYear.ToString();
                    // Looks up the first and last dates of the pay group in the hire year.
                    DataTable dtPayGrp = paygrpTrxDal.GetMinMaxDateByPayGroupAndYear(employee.PayGroup, oSqlConnection);

                    if (dtPayGrp != null && dtPayGrp.Rows.Count > 0)
                    {
                        // A date stays at default(DateTime), or at the incoming pay-group date for
                        // the recruit pair, when the row is missing or the column holds no later
                        // date. A DBNull value is skipped by the check before any conversion.
                        if (dtPayGrp.Rows[0]["START_DATE"] != DBNull.Value && Convert.ToDateTime(dtPayGrp.Rows[0]["START_DATE"]) > default(DateTime))
                        {
                            actStDate = Convert.ToDateTime(dtPayGrp.Rows[0]["START_DATE"]);
                        }

                        if (dtPayGrp.Rows[0]["END_DATE"] != DBNull.Value && Convert.ToDateTime(dtPayGrp.Rows[0]["END_DATE"]) > default(DateTime))
                        {
                            actEnDate = Convert.ToDateTime(dtPayGrp.Rows[0]["END_DATE"]);
                        }
                    }
                    // Start and end year both become the hire year for this first generation pass.
                    currentYear.Year = currYear.ToString();
                    employee.StartYear = currentYear;
                    employee.EndYear = currentYear;
                    employee.PayGroup.StartDate = actStDate;
                    employee.PayGroup.EndDate = actEnDate;

                    // Calendar and service rows follow in the same order as the shared calls
                    // below, here for the hire year.
                    paygrpbal.GenerateEmployeePayGroupDetails(employee.PayGroup, accesstoken); //-->insert into table PAYGRP_DETAIL_TRX and EMPLOYEE_PAYGRP
                    GenerateEmployeeCalendar(employee, accesstoken);
                    GenerateEmpServe(employee, accesstoken);
                    // For the next year, the dates found replace the incoming pay group dates only
                    // where the table holds a later value.
                    employee.PayGroup.Period.Year = nextYear.ToString();
                    dtPayGrp = paygrpTrxDal.GetMinMaxDateByPayGroupAndYear(employee.PayGroup, oSqlConnection);

                    if (dtPayGrp != null && dtPayGrp.Rows.Count > 0)
                    {
                        if (dtPayGrp.Rows[0]["START_DATE"] != DBNull.Value && Convert.ToDateTime(dtPayGrp.Rows[0]["START_DATE"]) > default(DateTime))
                        {
                            actrecruitStDate = Convert.ToDateTime(dtPayGrp.Rows[0]["START_DATE"]);
                        }

                        if (dtPayGrp.Rows[0]["END_DATE"] != DBNull.Value && Convert.ToDateTime(dtPayGrp.Rows[0]["END_DATE"]) > default(DateTime))
                        {
                            actrecruitEnDate = Convert.ToDateTime(dtPayGrp.Rows[0]["END_DATE"]);
                        }
                    }

                    employee.PayGroup.StartDate = actrecruitStDate;
                    employee.PayGroup.EndDate = actrecruitEnDate;

                    // Both years now point to the next year, which the shared generation below
                    // uses.
                    currentYear = new Period();
                    currentYear.Year = nextYear.ToString();
                    employee.StartYear = currentYear;
                    employee.EndYear = currentYear;
                    dtPayGrp.Dispose();
                }
                else
                {
                    // Outside the two-year case, a pay group year earlier than the service year is
                    // moved forward. For example, pay group year 2024 with currYear 2025 uses the
                    // 2025 dates. With currYear 0 this never fires. The pay group year must parse
                    // as an integer.
                    if (currYear > Convert.ToInt32(employee.PayGroup.Period.Year))
                    {
                        employee.PayGroup.Period.Year = currYear.ToString();
                        DataTable dtPayGrp = paygrpTrxDal.GetMinMaxDateByPayGroupAndYear(employee.PayGroup, oSqlConnection);

                        if (dtPayGrp != null && dtPayGrp.Rows.Count > 0)
                        {
                            if (dtPayGrp.Rows[0]["START_DATE"] != DBNull.Value && Convert.ToDateTime(dtPayGrp.Rows[0]["START_DATE"]) > default(DateTime))
                            {
                                actStDate = Convert.ToDateTime(dtPayGrp.Rows[0]["START_DATE"]);
                            }

                            if (dtPayGrp.Rows[0]["END_DATE"] != DBNull.Value && Convert.ToDateTime(dtPayGrp.Rows[0]["END_DATE"]) > default(DateTime))
                            {
                                actEnDate = Convert.ToDateTime(dtPayGrp.Rows[0]["END_DATE"]);
                            }
                        }

                        // When no dates are found, both stay default(DateTime) and are still
                        // assigned to the employee and pay group.
                        employee.StartDate = actStDate;
                        employee.EndDate = actEnDate;
                        employee.PayGroup.StartDate = actStDate;
                        employee.PayGroup.EndDate = actEnDate;
                        currentYear = new Period();
                        currentYear.Year = employee.PayGroup.Period.Year;
                        employee.StartYear = currentYear;
                        employee.EndYear = currentYear;
                    }
                }

                // Shared final generation for whichever year is now on the object: the original
                // year, the year moved forward, or the next year of the two-year case.
                paygrpbal.GenerateEmployeePayGroupDetails(employee.PayGroup, accesstoken);//-->insert into table PAYGRP_DETAIL_TRX and EMPLOYEE_PAYGRP

                GenerateEmployeeCalendar(employee, accesstoken);

                GenerateEmpServe(employee, accesstoken);

                // Malaysian employees get a column update keyed only by EMP_NO, after all
                // generation steps.
                if (employee.Esetup0.LoginCountry == "MALAYSIA")
                {
                    Dictionary<string, object> pMiscCol = new Dictionary<string, object>();
                    pMiscCol.Add("EMP_NO", employee.No);
                    Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL dalbal = new Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL();
                    dalbal.UpdateEmpCol(pMiscCol, oSqlConnection);
                }
                // Restores the period saved before generation, so the audit and the matrix
                // allowance below use the caller's period.
                employee.Period.Value = inputPeriod; //-->set for search employee
                InsertAuditEmployee(employee, accesstoken, dbToken); //-->employee_0

                UpdateSetupTable(employee, accesstoken);
                // For Chinese name
                if (disable.Trim() != "1")
                    dal.UpdateEmployeeChineseName(employee.No, oSqlConnection);

                if (accesstoken.Customize_Company == "CHEERS")
                {
                    //增加矩阵式符合条件的免税额.
                    AllowanceBAL allowBal = new AllowanceBAL(oSqlConnection);
                    // Runs on the shared connection with the tenure, pay type, cycle and restored
                    // period of the new employee.
                    allowBal.ProcessMatrixAllowance(
                          employee.Employment.Tenure_serv
                        , employee.PayType.Code
                        , employee.No
                        , employee.Period.Value
                        , employee.Cycle.Code
                        , accesstoken.User.UserID
                        , oSqlConnection
                        , true);
                }

                // Each of these two customizations writes its own audit entry for the inserted
                // EMPLOYEE row.
                if (accesstoken.Customize_Company == "RES")
                {
                    InsertAuidtForKnow(employee.No, accesstoken.User.UserID, "EMPLOYEE", oSqlConnection);
                }
                if (accesstoken.Customize_Company == "LAP")
                {
                    ProcessAuditForLap(employee.No, accesstoken.User.UserID, "EMPLOYEE","I",null,oSqlConnection);
                }
                bool isRecAmend = false;
                if (emsApproval == "Y")
                {
                    DataTable dtAmend = new DataTable();
                    // Loads the employee's existing data under the role's audit setting and fills
                    // dtAmend and isRecAmend. The approval audit then finds the new row by
                    // EMPLOYEE.EMP_NO.
                    DataSet dsnew = GetExistingDataByAuditSetting(employee.No, "Detail", accesstoken.User.Role, null, ref dtAmend, ref isRecAmend,oSqlConnection);
                    List<SearchBy> searchBy = new List<SearchBy>();
                    SearchBy sb = new SearchBy();
                    sb.ColumnName = "EMP_NO";
                    sb.ColumnValue = employee.No;
                    sb.TableName = "EMPLOYEE";
                    searchBy.Add(sb);
                    ProcessAuditForApprovalStandard(dsnew, dtAmend, searchBy, employee.No, "Detail", false, accesstoken.User.UserID, isRecAmend, accesstoken.IsEmsApprovalAdmin,oSqlConnection);
                }

                // Commits only a transaction opened here. A caller-held transaction is left for
                // the caller to commit.
                if (isOpenDbHere)
                {
                    oSqlConnection.TransCommit();
                }
            }
            catch (Exception ex)
            {
                // When the connection belongs to a caller, no rollback or cleanup happens here.
                if (isOpenDbHere)
                {
                    tmpint = 1;
                    if (accesstoken.Customize_Company == "CHEERS")
                    {
                        // Deletes the number reserved for this user, using the connection, before
                        // the rollback.
                        dal.DeleteAutoGenerateEmpNo(accesstoken.User.UserID, employee.No, oSqlConnection);
                    }
                    oSqlConnection.TransRollback();
                }
                // The exception is rethrown whoever owns the connection.
                throw ex;
            }
            finally
            {
                // Closes only a connection this method opened.
                if (isOpenDbHere)
                {
                    this.CloseDB();
                }
            }

            return tmpint;
        }

        /// <summary>
        /// Clears the employee's photo with a single update. It opens a connection only when none
        /// is held, and uses no transaction.
        /// </summary>
        public void RemoveEmpPhoto(Employee obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL dal = new EmployeeDAL();

            try
            {
                if (oSqlConnection == null)
                {
                    OpenDB(dbToken);
                }

                dal.UpdatePhotoNull(obj, oSqlConnection);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // CloseDB runs whether the connection was opened here or existed before the call.
                dal = null;
                CloseDB();
            }
        }

        /// <summary>
        /// Updates the show-again flag for the user in obj through one DAL call, using the same
        /// open-if-needed and always-close pattern as RemoveEmpPhoto.
        /// </summary>
        public void UpdateAutoPromptIsShowAgain(UserSetupBO obj, AccessToken accesstoken)
        {
            DbToken dbToken = MiscBAL.initsqlserverDbToken(accesstoken);
            UserAccessDAL dal = new UserAccessDAL();

            try
            {
                if (oSqlConnection == null)
                {
                    OpenDB(dbToken);
                }

                dal.UpdateIsShowAgainByUserID(obj, oSqlConnection);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dal = null;
                CloseDB();
            }
        }
    }
}
