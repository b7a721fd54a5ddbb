using System;
using System.Data;
using System.Collections.Generic;
using EpayrollServiceLibrary;
using Lorrerex.eSolution.ePayroll.BAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using ObjectLayer;
using DataAccess;
using System.Linq;
using Lorrerex.PayrollCore;
using Lorrerex.WebUtil;
using System.Globalization;
using Ionic.Zip;
using Renci.SshNet;
using System.Text.RegularExpressions;

namespace Lorrerex.eSolution.ePayroll.BAL
{

    public partial class ExportImportBAL : BaseBAL, IExportImportBAL, IDisposable
    {



        #region Import Module

        /// <summary>
        /// Imports one career-progression entry for an employee and rebuilds the data derived from
        /// it. When IsGenerateChildTable is not "T" nothing is touched and the method returns true.
        /// Otherwise it returns true once every step succeeds. Any exception is rethrown to the caller.
        /// </summary>
        public bool ImportCareerProgression(EMPPROS_OBJ epobj,
                                          EMPPROS_KEY keyobj,
                                          string IsGenerateChildTable,
                                          bool IsIncrement,
                                          string IncrementField,
                                          string IsCustomChecking,
                                          AccessTokenDB accesstoken,
                                          string interfaceCompanies = "")
        {

            // objEmployeeBAL shares this class's DB and is used only near the end, to read the
            // service period for minYear and to recalculate MVC accumulation. It is created before
            // the IsGenerateChildTable check, so it also exists on the early-return path.
            EmployeeBAL objEmployeeBAL = new EmployeeBAL(DB);


            // ea is overwritten with a step letter at the start of each stage, and with the
            // employee number inside the salary loop.
            string ea = string.Empty;

            // Every step below sits inside this check, including the monthly service and
            // cost-centre generation. Any other value, null included, skips all database work and
            // goes straight to returning true.
            if (IsGenerateChildTable == "T")
            {
                bool isSuccess = false;
                ImportModuleDAL objimpdal = new ImportModuleDAL();
                DataTable dtHistory = new DataTable(); //To get the Salary from EMPPROS;
                DataTable dtEmployee = new DataTable(); //To get employee from EMPLOYEE table;
                DataTable dtCode = new DataTable();
                // beginTrans alone decides whether the catch block rolls back and whether the
                // finally block calls CloseDB.
                bool beginTrans = false;
                EMPPROS_OBJ preEmpObj = new EMPPROS_OBJ();
                // currEmpObj is the working record shared by the later steps. It is reused across
                // loop iterations rather than recreated, so after the salary loop it still holds
                // the last processed row's amounts and CAREERID.
                EMPPROS_OBJ currEmpObj = new EMPPROS_OBJ();
                EMPLOYEE_OBJ oemp = new EMPLOYEE_OBJ();
                // empPayGrp is the pay group stored on the employee record before this import. It
                // is compared with the imported pay group to decide on a calendar rebuild, and it
                // is used for the per-month pay-period lookup.
                string empPayGrp = string.Empty;
                string UpdatedPeriod = string.Empty;
                DateTime dob;
                DateTime hiredDate;
                EmploymentDAL emplyemntdb = new EmploymentDAL();
                // minYear starts at 0 and is assigned only in the cost-centre step, which comes
                // after the monthly period range is chosen, so the range selection sees 0.
                int minYear = 0;


                try
                {

                    // The code treats the history as ordered by effective date: the last row is
                    // the current position and row i-1 is the predecessor of row i. Its salary
                    // columns are overwritten in memory during recalculation, and the monthly
                    // generation later reads those updated values.
                    dtHistory = objimpdal.LOAD_ALL_EMP_PROS_BY_EMPNO_ASC(keyobj, accesstoken.Customize_Company, DB);

                    oemp.EMP_NO = keyobj.EMP_NO;
                    // The employee row must exist, because Rows[0] throws when the lookup returns
                    // no rows. HIRED_DATE must be non-null, because Convert.ToDateTime throws on
                    // DBNull. DOB falls back to DateTime's default when it is null.
                    dtEmployee = objimpdal.LOAD_EMP_BY_EMP_NO(oemp, DB);

                    empPayGrp = dtEmployee.Rows[0]["PAY_GROUP"].ToString().Trim();
                    dob = dtEmployee.Rows[0]["DOB"] != DBNull.Value ? Convert.ToDateTime(dtEmployee.Rows[0]["DOB"]) : new DateTime();
                    hiredDate = Convert.ToDateTime(dtEmployee.Rows[0]["HIRED_DATE"]);

                    // Under this custom-checking value, an FJOIN entry (compared after trimming
                    // and upper-casing) that is the employee's only career row calls
                    // UpdateEmpProsMos with the hire date and current pay group. With two or more
                    // rows nothing happens here.
                    if (IsCustomChecking == "MOS")
                    {
                        if (keyobj.CODE.ToUpper().Trim() == "FJOIN")
                        {
                            if (dtHistory.Rows.Count == 1)  //If the record import into Career Progression detail for only 1 record.
                            {
                                EmployeeProgressionDAL epDB = new EmployeeProgressionDAL();

                                epDB.UpdateEmpProsMos(hiredDate, empPayGrp, keyobj.EMP_NO, DB);
                            }
                        }
                    }
                    // For this customization the salary-scale bounds are loaded once into dtCode,
                    // and the recalculation loop looks them up per history row by SALARY_SCALE.
                    if (accesstoken.Customize_Company == "ZENNETOR")
                    {
                        CodeDAL CoDAL = new CodeDAL();
                        dtCode = CoDAL.CheckSalaryRange(DB);
                    }

                    ea = "a";

                    // MVC FUNCTIONS
                    double mvcmax = 0;
                    // Empmvc.Mvc holds the scheme, method, cap, rounding and default loaded below.
                    // The scheme decides whether per-row MVC fields are filled and whether the
                    // accumulation is recalculated at the end.
                    EmployeeProgression Empmvc = new EmployeeProgression();



                    // MVC parameters are read from the DEFAULT profile, and this loading is
                    // skipped for one customization. A blank NVCCAP or DEF_MVCP becomes 0, and a
                    // missing or empty parameter table leaves Empmvc unchanged.
                    if (accesstoken.Customize_Company != "STE")
                    {
                        PayPara1DAL dB = new PayPara1DAL();

                        Profile p1 = new Profile();
                        p1.Code = "DEFAULT";
                        DataTable dt = dB.LoadMVCParamByCountryAndCompany(p1, DB);
                        if (dt != null)
                        {
                            if (dt.Rows.Count > 0)
                            {
                                Empmvc.Mvc.mvcscheme = dt.Rows[0]["MVC"].ToString().Trim();
                                Empmvc.Mvc.mvcmethod = dt.Rows[0]["CODE9"].ToString().Trim();
                                Empmvc.Mvc.nvcmax = string.IsNullOrEmpty(dt.Rows[0]["NVCCAP"].ToString().Trim())
                                    ? 0
                                    : Convert.ToDouble(dt.Rows[0]["NVCCAP"]);
                                Empmvc.Mvc.smvcround = dt.Rows[0]["NVCROUND"].ToString().Trim();
                                Empmvc.Mvc.mvcdefault = string.IsNullOrEmpty(dt.Rows[0]["DEF_MVCP"].ToString().Trim())
                                    ? 0
                                    : Convert.ToDouble(dt.Rows[0]["DEF_MVCP"]);
                            }
                        }
                    }

                    // The last history row seeds currEmpObj with its effective date, company and
                    // pay group. The organisational fields copied below are the values written to
                    // the employee record when IS_LAST_RECORD is set.
                    if (dtHistory != null && dtHistory.Rows.Count > 0)
                    {
                        currEmpObj.PAY_EFFECTIVE_DATE = Convert.ToDateTime(dtHistory.Rows[dtHistory.Rows.Count - 1]["PAY_EFFECTIVE_DATE"]);
                        currEmpObj.COMPANYCODE = dtHistory.Rows[dtHistory.Rows.Count - 1]["COMPANYCODE"].ToString().Trim();
                        currEmpObj.PAY_GROUP = dtHistory.Rows[dtHistory.Rows.Count - 1]["PAY_GROUP"].ToString().Trim();

                        if (IsGenerateChildTable == "T")
                        {



                            // IS_LAST_RECORD is set whenever history exists, so the pay-group
                            // update and the employee-record update further down both run for
                            // every call that found history.
                            epobj.IS_LAST_RECORD = true;

 

                            currEmpObj.COSTCENTRE = dtHistory.Rows[dtHistory.Rows.Count - 1]["COST_CENTRE"].ToString().Trim();
                            currEmpObj.DEPARTMENT = dtHistory.Rows[dtHistory.Rows.Count - 1]["DEPARTMENT"].ToString().Trim();
                            currEmpObj.JOBGRADE = dtHistory.Rows[dtHistory.Rows.Count - 1]["JOBGRADE"].ToString().Trim();
                            currEmpObj.CATEGORY = dtHistory.Rows[dtHistory.Rows.Count - 1]["CATEGORY"].ToString().Trim();
                            currEmpObj.OCCUPATION = dtHistory.Rows[dtHistory.Rows.Count - 1]["OCCUPATION"].ToString().Trim();
                            currEmpObj.DIVISION = dtHistory.Rows[dtHistory.Rows.Count - 1]["DIVISION"].ToString().Trim();
                            currEmpObj.SECTION = dtHistory.Rows[dtHistory.Rows.Count - 1]["SECTION"].ToString().Trim();
                            currEmpObj.GRADE = dtHistory.Rows[dtHistory.Rows.Count - 1]["GRADE"].ToString().Trim();
                            currEmpObj.CLASSIFICATION_CODE = dtHistory.Rows[dtHistory.Rows.Count - 1]["CLASSIFICATION_CODE"].ToString().Trim();
                            currEmpObj.COMPANYCODE = dtHistory.Rows[dtHistory.Rows.Count - 1]["COMPANYCODE"].ToString().Trim();
                            currEmpObj.JOBLEVEL = dtHistory.Rows[dtHistory.Rows.Count - 1]["JOBLEVEL"].ToString().Trim();

                            // Employment type is copied only for this customization. The same
                            // customization later writes it to the employee record and to each
                            // generated month.
                            if (accesstoken.Customize_Company == "LORREVEX")
                            {
                                currEmpObj.EmploymentType = dtHistory.Rows[dtHistory.Rows.Count - 1]["EMPLOYMENT_TYPE"].ToString().Trim();
                            }

                           
                            
                        }

   
                        // A non-empty imported company that differs from the latest row's company
                        // sets IS_CHANGE_COMPANY. That flag enables the Indonesian income-tax
                        // default reload further down.
                        if (keyobj.COMPANYCODE != string.Empty)
                        {
                            if (keyobj.COMPANYCODE != currEmpObj.COMPANYCODE)
                                epobj.IS_CHANGE_COMPANY = true;
                        }


                        // A blank imported pay group is filled from the latest row, upper-cased.
                        // The calendar-rebuild check below then compares the employee's pay group
                        // with the latest history pay group rather than with an empty string.
                        if (keyobj.PAY_GROUP.Trim() == string.Empty)
                            keyobj.PAY_GROUP = currEmpObj.PAY_GROUP.Trim().ToUpper();
                    }

             
                    // Salary recalculation is skipped for the customization named in the comment
                    // below. Otherwise it needs at least two history rows; with fewer, only the
                    // other custom-checking value acts, by copying the first row's new salary into
                    // its old salary.
                    ea = "b";

                    //if customizecompany 'LORREVEX' we want to copy latest record from Import not to NewSalary from Career. so continue.
                    if (accesstoken.Customize_Company != "LORREVEX")
                    {

                        /*Assign the NEW SALARY from CAREER PROGRESSION to OLD SALARY in EMPPROS*/
                        if (dtHistory != null && dtHistory.Rows.Count > 1)
                        {
                            // isFirst makes the date filter apply only until the first row is
                            // processed. With more than two rows, rows dated before the imported
                            // PAY_EFFECTIVE_DATE are skipped, and every row from the first one on
                            // or after that date is recalculated. Example: rows dated Jan, Mar and
                            // Jun with an import dated Apr skip index 1 (Mar) and recalculate
                            // index 2 (Jun). With exactly two rows, index 1 is always
                            // recalculated. Index 0 is never a target; it only supplies the first
                            // old salary.
                            bool isFirst = false;
                            for (int i = 1; i < dtHistory.Rows.Count; i++)
                            {
                                ea = keyobj.EMP_NO;

                                if (!isFirst)
                                {
                                    if (dtHistory.Rows.Count > 2)
                                    {
                                        if (Convert.ToDateTime(dtHistory.Rows[i]["PAY_EFFECTIVE_DATE"]) < keyobj.PAY_EFFECTIVE_DATE)
                                            continue;
                                    }
                                }
                                isFirst = true;


                                // OLD_SALARY comes from the previous row's NEW_SALARY. Each
                                // processed row writes its result back into dtHistory, so a capped
                                // or derived salary on one row becomes the next row's old salary.
                                // Blank values count as 0, and all three amounts pass through
                                // EmployeeBAL.Truncate with 2.
                                currEmpObj.OLD_SALARY = EmployeeBAL.Truncate(dtHistory.Rows[i - 1]["NEW_SALARY"].ToString()!=string.Empty? Convert.ToDouble(dtHistory.Rows[i - 1]["NEW_SALARY"]) : 0d, 2);
                                currEmpObj.NEW_SALARY = EmployeeBAL.Truncate(dtHistory.Rows[i]["NEW_SALARY"].ToString() != string.Empty ? Convert.ToDouble(dtHistory.Rows[i]["NEW_SALARY"]) : 0d, 2);
                                currEmpObj.INCREMENT_AMT = EmployeeBAL.Truncate(dtHistory.Rows[i]["INCREMENT_AMT"].ToString() != string.Empty ? Convert.ToDouble(dtHistory.Rows[i]["INCREMENT_AMT"]) : 0d, 2);

                                decimal amount = 0;
                                string empType = string.Empty;
                                string incType = string.Empty;

                                // These FTE and range values are reset for every row, so a row's
                                // bounds and FTE settings never leak from the row before it.
                                decimal FTEIncrement = 0m;
                                decimal FTEOldnSal = 0m;
                                decimal FTENewSal = 0m;

                                decimal maxsal = 0m;
                                decimal minsal = 0m;
                                decimal FTEfulltime = 0m;
                                decimal FTEparttime = 0m;

                                HistoryImport impt = new HistoryImport();

                                if (accesstoken.Customize_Company == "ZENNETOR")
                                {
                                    string salaryscale = dtHistory.Rows[i]["SALARY_SCALE"].ToString().Trim();
                                    // The scale match trims and upper-cases both sides. When no
                                    // code matches, maxsal and minsal stay 0, so any positive
                                    // salary counts as out of range and the capping below replaces
                                    // it with 0.
                                    DataRow dr = dtCode.AsEnumerable().FirstOrDefault(x => x["CODE"].ToString().Trim().ToUpper() == salaryscale.ToUpper());
                                    if (dr != null)
                                    {
                                        maxsal = dr["MAXSAL"].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(dr["MAXSAL"]);
                                        minsal = dr["MINSAL"].ToString().Trim() == string.Empty ? 0 : Convert.ToDecimal(dr["MINSAL"]);
                                    }
                                }


                                // The single & evaluates both bools, and the branch runs for this
                                // customization only when IsIncrement is true. IncrementField
                                // selects which amount goes into amount, the figure logged as
                                // IMPORT_SALARY. An unmatched field name leaves amount at 0.
                                if (accesstoken.Customize_Company == "ZENNETOR" & IsIncrement == true)
                                {
                         

                                    if (IncrementField.Trim().ToUpper() == "OLD_SALARY")
                                        amount = Convert.ToDecimal(currEmpObj.OLD_SALARY);

                                    if (IncrementField.Trim().ToUpper() == "NEW_SALARY")
                                        amount = Convert.ToDecimal(currEmpObj.NEW_SALARY);

                                    if (IncrementField.Trim().ToUpper() == "INCREMENT_AMT")
                                        amount = Convert.ToDecimal(currEmpObj.INCREMENT_AMT);

                                    // For FTE_NEW_SAL the input is this row's FTE salary. The
                                    // previous FTE salary, FTE increment, employment type,
                                    // increment type and the full-time and part-time hours all
                                    // come from row i-1, so those settings carry forward from the
                                    // predecessor row.
                                    if (IncrementField.Trim().ToUpper() == "FTE_NEW_SAL")
                                    {
                                        currEmpObj.FTE_NEW_SAL = EmployeeBAL.TruncateDecimal(dtHistory.Rows[i]["FTE_NEW_SAL"].ToString() != string.Empty ? Convert.ToDouble(dtHistory.Rows[i]["FTE_NEW_SAL"]) : 0d, 2);
                                        amount = currEmpObj.FTE_NEW_SAL;

                                        FTEIncrement = EmployeeBAL.TruncateDecimal(dtHistory.Rows[i - 1]["FTE_INC_AMT"].ToString() != string.Empty ? Convert.ToDouble(dtHistory.Rows[i - 1]["FTE_INC_AMT"]) : 0d, 2);
                                        FTEOldnSal = EmployeeBAL.TruncateDecimal(dtHistory.Rows[i - 1]["FTE_NEW_SAL"].ToString() != string.Empty ? Convert.ToDouble(dtHistory.Rows[i - 1]["FTE_NEW_SAL"]) : 0d, 2);

                                        empType = dtHistory.Rows[i - 1]["FTE_EMP_TYPE"].ToString();
                                        incType = dtHistory.Rows[i - 1]["FTE_INC_TYPE"].ToString();

                                        FTEfulltime = EmployeeBAL.TruncateDecimal(dtHistory.Rows[i - 1]["FTE_FT_HR"].ToString() != string.Empty ? Convert.ToDouble(dtHistory.Rows[i - 1]["FTE_FT_HR"]) : 0d, 2);
                                        FTEparttime = EmployeeBAL.TruncateDecimal(dtHistory.Rows[i - 1]["FTE_PT_HR"].ToString() != string.Empty ? Convert.ToDouble(dtHistory.Rows[i - 1]["FTE_PT_HR"]) : 0d, 2);
                                    }

                                    HistoryImportDAL hiDB = new HistoryImportDAL();

                                    if (IncrementField.Trim().ToUpper() == "FTE_NEW_SAL")
                                    {
                                        // A blank increment type defaults to A, which takes the
                                        // absolute-difference path below; only P is treated as a
                                        // percentage.
                                        if (incType == string.Empty)
                                            incType = "A";

                                        // An FTE salary outside [minsal, maxsal] is clamped to the
                                        // nearer bound and logged, with the uncapped figure in
                                        // IMPORT_SALARY and NEW_SALARY and the bound in
                                        // CAPPED_SALARY. amount then follows the clamped value, so
                                        // the increment below is based on it. Example: bounds 2000
                                        // to 5000 and an FTE salary of 5600 log 5600 and continue
                                        // with 5000.
                                        if (currEmpObj.FTE_NEW_SAL > maxsal || currEmpObj.FTE_NEW_SAL < minsal)
                                        {
                                            impt = new HistoryImport();
                                            impt.IMPORT_SALARY = Convert.ToDecimal(amount); //store the original salary for record

                                            if (Convert.ToDecimal(currEmpObj.FTE_NEW_SAL) < minsal)
                                            {
                                                currEmpObj.FTE_NEW_SAL = minsal;
                                                impt.CAPPED_SALARY = Convert.ToDecimal(minsal);
                                            }
                                            else if (Convert.ToDecimal(currEmpObj.FTE_NEW_SAL) > maxsal)
                                            {
                                                currEmpObj.FTE_NEW_SAL = maxsal;
                                                impt.CAPPED_SALARY = Convert.ToDecimal(maxsal);
                                            }

                                            impt.EMP_NO = keyobj.EMP_NO;
                                            impt.IMPORT_DATE = System.DateTime.Now;
                                            impt.CAREER_ID = Convert.ToInt32(dtHistory.Rows[i]["CAREERID"]);
                                            impt.USERID = accesstoken.User;
                                            impt.NEW_SALARY = Convert.ToDecimal(impt.IMPORT_SALARY);

                                            hiDB.Insert(impt, DB);

                                            amount = currEmpObj.FTE_NEW_SAL;
                                        }

                                        // A predecessor with no FTE employment type ends this row
                                        // here. The derived fields, the write-back to dtHistory
                                        // and UPDATE_SALARY_RECALCULATE are all skipped, although
                                        // a capping entry above may already be saved. isFirst is
                                        // already true, so later rows are still processed.
                                        if (empType == string.Empty) continue;

                                        // With P the increment is a percentage of the previous FTE
                                        // salary: old 3000 and new 3300 give (3300 - 3000) / 3000
                                        // * 100 = 10. Otherwise it is the plain difference, 300.
                                        // These are decimal operations, so a previous FTE salary
                                        // of 0 with type P throws DivideByZeroException, and the
                                        // catch block rethrows it.
                                        if (incType == "P")
                                        {
                                            FTEIncrement = (amount - FTEOldnSal) / FTEOldnSal * 100;
                                        }
                                        else
                                        {
                                            FTEIncrement = amount - FTEOldnSal;
                                        }

                                        currEmpObj.FTE_INC_AMT = FTEIncrement;
                                        currEmpObj.FTE_OLD_SAL = FTEOldnSal;

                                        // For type F with a percentage increment, the percentage
                                        // is applied to the row's OLD_SALARY, and the old salary
                                        // is then re-derived as the FTE salary minus the
                                        // increment. Example: FTEIncrement 10 with OLD_SALARY 3000
                                        // gives INCREMENT_AMT 300, NEW_SALARY 3300 and OLD_SALARY
                                        // 3300 - 300 = 3000. With an absolute type, the FTE
                                        // increment and FTE salary are taken as they are.
                                        if (empType == "F")
                                        {
                                            if (incType == "P")
                                            {
                                                currEmpObj.INCREMENT_AMT = Convert.ToDouble(FTEIncrement) / 100 * currEmpObj.OLD_SALARY;
                                                currEmpObj.NEW_SALARY = Convert.ToDouble(currEmpObj.FTE_NEW_SAL);
                                                currEmpObj.OLD_SALARY = Convert.ToDouble(currEmpObj.FTE_NEW_SAL) - Convert.ToDouble(currEmpObj.INCREMENT_AMT);
                                            }
                                            else
                                            {
                                                currEmpObj.INCREMENT_AMT = Convert.ToDouble(currEmpObj.FTE_INC_AMT);
                                                currEmpObj.NEW_SALARY = Convert.ToDouble(currEmpObj.FTE_NEW_SAL);
                                            }
                                            
                                        }
                                        else
                                        {
                                            // Any other employment type prorates the FTE salary by
                                            // part-time over full-time hours and rounds up.
                                            // Example: 20 of 40 hours with an FTE salary of 3301
                                            // gives Math.Ceiling(1650.5) = 1651, and the increment
                                            // is 1651 minus OLD_SALARY. Full-time hours of 0 make
                                            // the decimal division throw.
                                            currEmpObj.NEW_SALARY = Math.Ceiling(Convert.ToDouble((FTEparttime / FTEfulltime * currEmpObj.FTE_NEW_SAL)));
                                            currEmpObj.INCREMENT_AMT = currEmpObj.NEW_SALARY - currEmpObj.OLD_SALARY;
                                        }
                                    }
                            


                                    // These FTE settings are stored on currEmpObj for every row in
                                    // this branch. When IncrementField is not FTE_NEW_SAL they
                                    // hold empty strings and zero hours.
                                    currEmpObj.FTE_INC_TYPE = incType;
                                    currEmpObj.FTE_EMP_TYPE = empType;
                                    currEmpObj.FTE_FT_HR = FTEfulltime;
                                    currEmpObj.FTE_PT_HR = FTEparttime;
                                }

                                else if (IsIncrement == true)
                                {
                                    // Outside the ZENNETOR client, the imported field is treated
                                    // as authoritative and the other field is derived from it. If
                                    // IncrementField is OLD_SALARY or NEW_SALARY, the increment is
                                    // the difference; if it is INCREMENT_AMT, NEW_SALARY becomes
                                    // old salary plus increment.
                                    if (IncrementField.Trim().ToUpper() == "NEW_SALARY" || IncrementField.Trim().ToUpper() == "OLD_SALARY")
                                    {
                                        // Example: old 3000 and new 3250 give an increment of 250.
                                        currEmpObj.INCREMENT_AMT = currEmpObj.NEW_SALARY - currEmpObj.OLD_SALARY;
                                    }

                                    if (IncrementField.Trim().ToUpper() == "INCREMENT_AMT")
                                    {
                                        // Example: an increment of 250 on an old salary of 3000
                                        // gives 3250.
                                        currEmpObj.NEW_SALARY = currEmpObj.INCREMENT_AMT + currEmpObj.OLD_SALARY;
                                    }


                                    // save MVC to EMPPROS
                                    if (Empmvc.Mvc.mvcscheme != "0")
                                    {
                                        // populate the Incrementamount to the annualincrementbudget
                                        currEmpObj.ANNUALINC =
                                            currEmpObj.INCREMENT_AMT;

                                        // calculate the percentage of increment amount based on the 
                                        // old salary amount and populate it to the aipercent
                                        currEmpObj.AIPERCENT = Math.Round((currEmpObj.INCREMENT_AMT) /
                                                                          (currEmpObj.OLD_SALARY) * 100, 6);
                                        // The division is on doubles, so an old salary of 0 yields
                                        // Infinity, or NaN when the increment is also 0, rather
                                        // than an exception. Both results are reset to 0 before
                                        // the value is stored.
                                        if (double.IsInfinity(currEmpObj.AIPERCENT))
                                            currEmpObj.AIPERCENT = 0;
                                        if (double.IsNaN(currEmpObj.AIPERCENT))
                                            currEmpObj.AIPERCENT = 0;

                                        // populate the nvcmax to -1 to save into EMPPROS
                                        currEmpObj.NVCMAX = -1;
                                    }
                                }

                                //save to history table when
                                //1.The Amount[NEW_SALARY, OLD_SALARY, INCREMENT_AMT] has been modified to be higher than Salary Range[MAXSAL, MINSAL]
                                //2.the new salary is capped in higher or lower.
                                if (accesstoken.Customize_Company == "ZENNETOR" & IsIncrement == true)
                                {

                                 


                                    // This second range check applies to NEW_SALARY after any FTE
                                    // derivation, whatever IncrementField is. The increment moves
                                    // by the same amount as the salary, so NEW_SALARY minus
                                    // INCREMENT_AMT stays the same. Example: minsal 2000, NEW 1800
                                    // and increment 100 give overPay 200, increment 300 and NEW
                                    // 2000. Example: maxsal 5000, NEW 5200 and increment 400 give
                                    // overPay -200, increment 200 and NEW 5000. One row can
                                    // therefore log two entries, one for the FTE figure and one
                                    // for the salary.
                                    if (Convert.ToDecimal(currEmpObj.NEW_SALARY) > maxsal || Convert.ToDecimal(currEmpObj.NEW_SALARY) < minsal)
                                    {
                                        impt = new HistoryImport();
                                        impt.IMPORT_SALARY = Convert.ToDecimal(amount); //store the original salary for record
                                        impt.EMP_NO = keyobj.EMP_NO;
                                        impt.IMPORT_DATE = System.DateTime.Now;
                                        impt.CAREER_ID = Convert.ToInt32(dtHistory.Rows[i]["CAREERID"]);
                                        impt.USERID = accesstoken.User;
                                        impt.NEW_SALARY = Convert.ToDecimal(currEmpObj.NEW_SALARY);
                                        if (Convert.ToDecimal(currEmpObj.NEW_SALARY) < minsal)
                                        {
                                            impt.CAPPED_SALARY = Convert.ToDecimal(minsal);
                                            //+ve capped 
                                            decimal overPay = Convert.ToDecimal(minsal - Convert.ToDecimal(currEmpObj.NEW_SALARY));
                                            currEmpObj.INCREMENT_AMT = Convert.ToDouble(overPay + Convert.ToDecimal(currEmpObj.INCREMENT_AMT));
                                            currEmpObj.NEW_SALARY = Convert.ToDouble(minsal);
                                        }
                                        else if (Convert.ToDecimal(currEmpObj.NEW_SALARY) > maxsal)
                                        {
                                            impt.CAPPED_SALARY = Convert.ToDecimal(maxsal);
                                            //-ve capped
                                            decimal overPay = Convert.ToDecimal(maxsal - Convert.ToDecimal(currEmpObj.NEW_SALARY));
                                            currEmpObj.INCREMENT_AMT = Convert.ToDouble(Convert.ToDecimal(currEmpObj.INCREMENT_AMT) + overPay);
                                            currEmpObj.NEW_SALARY = Convert.ToDouble(maxsal);
                                        }

                                        HistoryImportDAL hiDB = new HistoryImportDAL();

                                        hiDB.Insert(impt, DB);
                                    }
                                    //End for obtaining salary for history table
                                }




                                /*Update the INCREMENT AMT into DTHISTORY for displaying purpose*/
                                dtHistory.Rows[i]["OLD_SALARY"] = currEmpObj.OLD_SALARY;
                                // Writing the results back into the in-memory row lets the next
                                // iteration read this row's final NEW_SALARY as its old salary. It
                                // also lets the monthly generation copy the recalculated amounts.
                                dtHistory.Rows[i]["NEW_SALARY"] = currEmpObj.NEW_SALARY;
                                dtHistory.Rows[i]["INCREMENT_AMT"] = currEmpObj.INCREMENT_AMT;

                                // The FTE columns are written back only for the salary-range
                                // customization, since only its branch fills them.
                                if (accesstoken.Customize_Company == "ZENNETOR")
                                {
                                    dtHistory.Rows[i]["FTE_INC_AMT"] = currEmpObj.FTE_INC_AMT;
                                    dtHistory.Rows[i]["FTE_OLD_SAL"] = currEmpObj.FTE_OLD_SAL;
                                    dtHistory.Rows[i]["FTE_NEW_SAL"] = currEmpObj.FTE_NEW_SAL;
                                    dtHistory.Rows[i]["FTE_FT_HR"] = currEmpObj.FTE_FT_HR;
                                    dtHistory.Rows[i]["FTE_PT_HR"] = currEmpObj.FTE_PT_HR;
                                    dtHistory.Rows[i]["FTE_EMP_TYPE"] = currEmpObj.FTE_EMP_TYPE;
                                    dtHistory.Rows[i]["FTE_INC_TYPE"] = currEmpObj.FTE_INC_TYPE;
                                }


                                dtHistory.AcceptChanges();

                                currEmpObj.CustomizeCompany = accesstoken.Customize_Company;
                                // The recalculated amounts are saved per row, keyed by that row's
                                // CAREERID. Because currEmpObj is reused, the CAREERID left after
                                // the loop belongs to the last row updated here, and the later MVC
                                // update for one customization reads it.
                                currEmpObj.CAREERID = Convert.ToInt32(dtHistory.Rows[i]["CAREERID"]); //NEW METHOD
                                objimpdal.UPDATE_SALARY_RECALCULATE(currEmpObj, DB);
                            }
                        }

                        else if (IsCustomChecking == "Oracle") //For Oracle, cannot edit but only Add another new record
                        {
                            // Under the other custom-checking value, with at most one history row,
                            // the first row's new salary is copied into its old salary and saved,
                            // so that record shows no change. Without any rows, Rows[0] throws.
                            currEmpObj.NEW_SALARY = EmployeeBAL.Truncate(dtHistory.Rows[0]["NEW_SALARY"].ToString() != string.Empty ? Convert.ToDouble(dtHistory.Rows[0]["NEW_SALARY"]) : 0d,2);

                            currEmpObj.OLD_SALARY = currEmpObj.NEW_SALARY;
                            currEmpObj.CODE = dtHistory.Rows[0]["CODE"].ToString(); //NEW METHOD
                            currEmpObj.CAREERID = Convert.ToInt32(dtHistory.Rows[0]["CAREERID"]); //NEW METHOD

                            objimpdal.UpdateOldSalary(currEmpObj, DB);
                        }
                    }

                    ea = "c";


                    /*Load Income Tax Calculation and save as default*/
                    if (epobj.COUNTRY == "INDONESIA" && epobj.IS_CHANGE_COMPANY)
                    {
                        // This runs only for Indonesian entries flagged as a company change.
                        // Income-tax rows are loaded for the company and for the year in the first
                        // four characters of epobj.PERIOD. The FM_AMOUNT for seven FORWHAT codes
                        // is then saved as the employee's defaults.
                        Cfund objCfund = new Cfund();
                        objCfund.Companycode = epobj.COMPANYCODE;
                        objCfund.Period.Year = epobj.PERIOD.Substring(0, 4);

                        DataTable dtCfund = new DataTable();
                        dtCfund = objimpdal.LOAD_INDO_INCOMETAX(objCfund, DB);

                        DataView dvCfund = new DataView(dtCfund);

                        INDO_TAX_OBJ indonesttObj = new INDO_TAX_OBJ();

                        // RowFilter is replaced before each read, so dvCfund[0] is the first row
                        // for the current code only. Each code must have a row, because indexing
                        // an empty filtered view throws; a blank amount becomes 0.
                        dvCfund.RowFilter = string.Format("FORWHAT='{0}'", "JHE");
                        indonesttObj.JAMSOS_EE = dvCfund[0]["FM_AMOUNT"].ToString().Trim() != string.Empty ? Convert.ToDouble(dvCfund[0]["FM_AMOUNT"]) : 0d;
                        dvCfund.RowFilter = string.Format("FORWHAT='{0}'", "JHR");
                        indonesttObj.JAMSOS_ER = dvCfund[0]["FM_AMOUNT"].ToString().Trim() != string.Empty ? Convert.ToDouble(dvCfund[0]["FM_AMOUNT"]) : 0d;
                        dvCfund.RowFilter = string.Format("FORWHAT='{0}'", "JIT");
                        indonesttObj.JAMSOS_IT = dvCfund[0]["FM_AMOUNT"].ToString().Trim() != string.Empty ? Convert.ToDouble(dvCfund[0]["FM_AMOUNT"]) : 0d;

                        dvCfund.RowFilter = string.Format("FORWHAT='{0}'", "NEE");
                        indonesttObj.Jkn_ee = dvCfund[0]["FM_AMOUNT"].ToString().Trim() != string.Empty ? Convert.ToDecimal(dvCfund[0]["FM_AMOUNT"]) : 0;
                        dvCfund.RowFilter = string.Format("FORWHAT='{0}'", "NER");
                        indonesttObj.Jkn_er = dvCfund[0]["FM_AMOUNT"].ToString().Trim() != string.Empty ? Convert.ToDecimal(dvCfund[0]["FM_AMOUNT"]) : 0;
                        dvCfund.RowFilter = string.Format("FORWHAT='{0}'", "JPE");
                        indonesttObj.Jp_ee = dvCfund[0]["FM_AMOUNT"].ToString().Trim() != string.Empty ? Convert.ToDouble(dvCfund[0]["FM_AMOUNT"]) : 0d;
                        dvCfund.RowFilter = string.Format("FORWHAT='{0}'", "JPR");
                        indonesttObj.Jp_er = dvCfund[0]["FM_AMOUNT"].ToString().Trim() != string.Empty ? Convert.ToDouble(dvCfund[0]["FM_AMOUNT"]) : 0d;
                        indonesttObj.EMP_NO = keyobj.EMP_NO;
                        objimpdal.SAVE_INDO_DEFAULT(indonesttObj, DB);

                        dtCfund.Dispose();
                        indonesttObj = null;
                    }


                    /*checking if user input Pay Group from Employee Screen*/
                    //START DELETION AND PROCESS OF INSERTING EMP_PAYGROUP_DETAIL WITH EMP_CALENDAR//
                    PAYGROUP_OBJ payGroup = new PAYGROUP_OBJ();


                    // The work calendar is rebuilt only when the imported pay group differs from
                    // the employee's current one, and only for TORMENEX applications. The year is taken
                    // from the first four characters of epobj.PERIOD, so PERIOD must start with a
                    // four-digit year.
                    if (empPayGrp.Trim().ToUpper() != keyobj.PAY_GROUP.Trim().ToUpper())
                    {
                        if (epobj.IS_TORMENEX_APPLICATION)
                        {

                            // The employee's pay-group detail for the year is deleted and then
                            // refilled. It gets one row for each week row loaded for the new pay
                            // group, with WEEKNUMBER and DAY1 to DAY10 copied as strings.
                            EmployeePaygroupDetailDAL emppgdb = new EmployeePaygroupDetailDAL();
                            DataTable ldtGetPGDetail = new DataTable();
                            //Save Pay Group Detail by Employee 
                            payGroup.PAY_GROUP = keyobj.PAY_GROUP;
                            payGroup.EMP_NO = keyobj.EMP_NO;
                            payGroup.YEAR = Convert.ToInt32(epobj.PERIOD.Substring(0, 4));
                            objimpdal.DELETE_EMP_PG_DETAIL(payGroup, DB);

                            ldtGetPGDetail = new DataTable();
                            ldtGetPGDetail = objimpdal.LOAD_PG_DETAIL(payGroup, DB);
                            for (int ii = 0; ii < ldtGetPGDetail.Rows.Count ; ii++)
                            {
                                DataRow ldrPG = ldtGetPGDetail.Rows[ii];
                                payGroup = new PAYGROUP_OBJ();
                                payGroup.PAY_GROUP = keyobj.PAY_GROUP;
                                payGroup.EMP_NO = keyobj.EMP_NO;
                                payGroup.YEAR = Convert.ToInt32(epobj.PERIOD.Substring(0, 4));
                                payGroup.WEEKNUMBER = Convert.ToInt16(ldrPG["WEEKNUMBER"]);
                                payGroup.DAY1 = ldrPG["DAY1"].ToString();
                                payGroup.DAY2 = ldrPG["DAY2"].ToString();
                                payGroup.DAY3 = ldrPG["DAY3"].ToString();
                                payGroup.DAY4 = ldrPG["DAY4"].ToString();
                                payGroup.DAY5 = ldrPG["DAY5"].ToString();
                                payGroup.DAY6 = ldrPG["DAY6"].ToString();
                                payGroup.DAY7 = ldrPG["DAY7"].ToString();
                                payGroup.DAY8 = ldrPG["DAY8"].ToString();
                                payGroup.DAY9 = ldrPG["DAY9"].ToString();
                                payGroup.DAY10 = ldrPG["DAY10"].ToString();
                                objimpdal.INSERT_EMP_PG_DETIAL(payGroup, DB);
                            }

                            // A fresh object carrying only the pay group and year reloads the week
                            // pattern and reads the pay group's date range. The employee number is
                            // set on it again just before the calendar delete.
                            payGroup = new PAYGROUP_OBJ();
                            payGroup.PAY_GROUP = keyobj.PAY_GROUP;
                            payGroup.YEAR = Convert.ToInt32(epobj.PERIOD.Substring(0, 4));
                          
                            bool trans = false;
                            ldtGetPGDetail = new DataTable();
                            ldtGetPGDetail = objimpdal.LOAD_PG_DETAIL(payGroup, DB);

                            //Get Min and Max Date in year (by payroll year)
                            DataTable dtPGMaxMin = new DataTable();
                            dtPGMaxMin = objimpdal.LOAD_MIN_MAX_DATE_PG_MASTER(payGroup, DB);
                            // Start and end dates come from the pay-group master's minimum and
                            // maximum dates when those are present and later than DateTime's
                            // default, and trans records that either was found. Only when neither
                            // was found are STARTDATE and ENDDATE taken from the master row, so a
                            // result with just one of them leaves the other at its default.
                            if (dtPGMaxMin != null && dtPGMaxMin.Rows.Count > 0)
                            {
                                if (dtPGMaxMin.Rows[0]["START_DATE"] != DBNull.Value && Convert.ToDateTime(dtPGMaxMin.Rows[0]["START_DATE"]) > new DateTime())
                                {
                                    payGroup.STARTDATE = Convert.ToDateTime(dtPGMaxMin.Rows[0]["START_DATE"]);
                                    trans = true;
                                }
                                if(dtPGMaxMin.Rows[0]["END_DATE"] != DBNull.Value && Convert.ToDateTime(dtPGMaxMin.Rows[0]["END_DATE"]) > new DateTime())
                                {
                                    payGroup.ENDDATE = Convert.ToDateTime(dtPGMaxMin.Rows[0]["END_DATE"]);
                                    trans = true;
                                }
                            }
                            //To get value for selected pay group
                            DataTable dtPGMaster = new DataTable();
                            dtPGMaster = objimpdal.LOAD_PG_MASTER(payGroup, DB);
                            if (dtPGMaster != null)
                            {
                                if (dtPGMaster.Rows.Count > 0)
                                {
                                    DataRow pgRow = dtPGMaster.Rows[0];
                                    payGroup.DAILYRATEFORMULA = pgRow["DAILYRATEFORMULA"].ToString();
                                    payGroup.NPLFORMULA = pgRow["NPLFORMULA"].ToString();
                                    payGroup.HOURWORKPERYEAR = pgRow["HOURWORKPERYEAR"].ToString() != string.Empty ? Convert.ToDouble(pgRow["HOURWORKPERYEAR"]) : 0d;
                                    payGroup.DAYWORKPERWEEK = pgRow["DAYWORKPERWEEK"].ToString() != string.Empty ? Convert.ToDouble(pgRow["DAYWORKPERWEEK"]) : 0d;
                                    // TOTALDAY is the number of day columns taken from each week
                                    // row when the calendar is built. Convert.ToInt16 throws when
                                    // it is null.
                                    payGroup.TOTALDAY = Convert.ToInt16(pgRow["TOTALDAY"]);
                                    if (!trans)
                                    {
                                        payGroup.STARTDATE = Convert.ToDateTime(pgRow["STARTDATE"]);
                                        payGroup.ENDDATE = Convert.ToDateTime(pgRow["ENDDATE"]);
                                    }
                                }
                            }

                            CALENDAR_OBJ objPGCldr = new CALENDAR_OBJ();
                            objPGCldr.DATE = payGroup.STARTDATE;

                            payGroup.EMP_NO = keyobj.EMP_NO;
                            // The employee's existing calendar entries are deleted before the
                            // rebuild, using the dates and employee number now set on payGroup.
                            objimpdal.DELETE_EMPCLD_BY_DATE_EMPNO(payGroup, DB);

                            //ADD ONE BY ONE RECORDS TO EMP_CALENDAR//
                            while (objPGCldr.DATE <= payGroup.ENDDATE && ldtGetPGDetail.Rows.Count > 0 && payGroup.TOTALDAY > 0)
                            {
                                for (int w = 0; w < ldtGetPGDetail.Rows.Count; w++)
                                {
                                    for (int j = 0; j < payGroup.TOTALDAY; j++)
                                    {
                                        if (payGroup.TOTALDAY != 7)
                                        {
                                            // When TOTALDAY is not 7, the work code is read by
                                            // column position j in the week row. When it is 7, the
                                            // column index comes from the calendar object's
                                            // DAY_OF_WEEK_START.
                                            objPGCldr.WORKCODE = ldtGetPGDetail.Rows[w][j].ToString();
                                        }
                                        else
                                        {
                                            objPGCldr.WORKCODE = ldtGetPGDetail.Rows[w][objPGCldr.DAY_OF_WEEK_START].ToString();
                                        }

                                        objPGCldr.EMP_NO = keyobj.EMP_NO;
                                        //Start 'insertingImportedEmpCalendar'///////
                                        if (objPGCldr.DATE <= payGroup.ENDDATE)
                                        {
                                            objimpdal.INSERT_EMP_CLD(objPGCldr, DB);
                                            // DATE advances only after an insert, so once ENDDATE
                                            // is passed the rest of the for loops insert nothing,
                                            // and the while condition then ends the fill.
                                            objPGCldr.DATE = objPGCldr.DATE.AddDays(1);
                                        }
                                        //End 'insertingImportedEmpCalendar'///////
                                    }
                                }
                            }


                            if (epobj.IS_LAST_RECORD)
                            {
                                // The employee's pay group is updated with the master values
                                // gathered above, but only when IS_LAST_RECORD is set.
                                objimpdal.UPDATE_EMPLOYEE_PAYGROUP(payGroup, DB);
                            }
                        }
                    }
                    ////END DELETION AND PROCESS OF INSERTING EMP_PAYGROUP_DETAIL WITH EMP_CALENDAR//



                    if (epobj.IS_LAST_RECORD)
                    {
                        //Update EmployeeTable

                        /*Restrict the error on import employee category/costcenter/department*/
                 
                        EMPLOYEE_OBJ empObj = new EMPLOYEE_OBJ();
                        // The employee record takes its organisational fields and JOBLEVEL from
                        // the latest history row, not from the imported entry. It keeps the stored
                        // hire date unless a branch below replaces it. Nothing here runs when
                        // there is no history.
                        if (dtHistory != null && dtHistory.Rows.Count > 0)
                        {
                            empObj.JOB_GRADE = currEmpObj.JOBGRADE;
                            empObj.COST_CENTRE_CODE = currEmpObj.COSTCENTRE;
                            empObj.DEPARTMENT_CODE = currEmpObj.DEPARTMENT;
                            empObj.CATEGORY_CODE = currEmpObj.CATEGORY;
                            empObj.OCCUPATION_CODE = currEmpObj.OCCUPATION;
                            empObj.DIVISION_CODE = currEmpObj.DIVISION;
                            empObj.SECTION_CODE = currEmpObj.SECTION;
                            empObj.GRADE = currEmpObj.GRADE;
                            empObj.CLASSIFICATION_CODE = currEmpObj.CLASSIFICATION_CODE;
                            empObj.COMPANY_CODE = currEmpObj.COMPANYCODE;
                            empObj.LASTUPDATEDATE = DateTime.Now;
                            //Update JOBLEVEL from career
                            empObj.JOBLEVEL = currEmpObj.JOBLEVEL;
                            empObj.EMP_NO = keyobj.EMP_NO;
                            empObj.HIRED_DATE = hiredDate;

                            if (accesstoken.Customize_Company == "LORREVEX")
                            {
                                empObj.EMPLOYMENT_TYPE = currEmpObj.EmploymentType;
                            }

                            if (accesstoken.Customize_Company == "AMPL")
                            {
                                // For REHIRED or RECONTRACT under this customization, HIRED_DATE
                                // always ends up equal to keyobj.PROGRESSION_DATE. Each path
                                // either assigns that date or, when it already equals hiredDate,
                                // leaves hiredDate in place.
                                if (keyobj.CODE.ToUpper().Trim() == "REHIRED" || keyobj.CODE.ToUpper().Trim() == "RECONTRACT")
                                {
                                    //REHIRED//RECONTRACT
                                    if (keyobj.CODE.ToUpper().Trim() == "REHIRED" && hiredDate != currEmpObj.PROGRESSION_DATE)
                                    {
                                        empObj.HIRED_DATE = keyobj.PROGRESSION_DATE;
                                    }
                                    else
                                    {
                                        if (keyobj.PROGRESSION_DATE != hiredDate)
                                        {
                                            empObj.HIRED_DATE = keyobj.PROGRESSION_DATE;
                                        }
                                    }
                                }
                            }

                            if (accesstoken.Customize_Company == "BSKM-C")
                            {
                                // The same rule as the block above: for REHIRED or RECONTRACT,
                                // HIRED_DATE ends up equal to keyobj.PROGRESSION_DATE.
                                if (keyobj.CODE.ToUpper().Trim() == "REHIRED" || keyobj.CODE.ToUpper().Trim() == "RECONTRACT")
                                {
                                    //REHIRED//RECONTRACT
                                    if (keyobj.CODE.ToUpper().Trim() == "REHIRED" && hiredDate != currEmpObj.PROGRESSION_DATE)
                                    {
                                        empObj.HIRED_DATE = keyobj.PROGRESSION_DATE;
                                    }
                                    else
                                    {
                                        if (keyobj.PROGRESSION_DATE != hiredDate)
                                        {
                                            empObj.HIRED_DATE = keyobj.PROGRESSION_DATE;
                                        }
                                    }
                                }
                            }

                            // Any hire-date change made above is saved together with the
                            // organisational fields in this one update.
                            objimpdal.UPDATE_EMPLOYEE_FROM_CAREER(empObj, DB);

                            // For this customization the MVC values use the value GetMaxSalByCode
                            // returns for the job grade and the last recalculated NEW_SALARY.
                            // Example: a salary of 4000 and a value of 5 give 4000 / 100 * 5 =
                            // 200. They are saved against currEmpObj.CAREERID, which is set only
                            // when the salary loop or the single-record branch ran.
                            if (accesstoken.Customize_Company == "STE") {
                                EmployeeProgressionDAL epDB = new EmployeeProgressionDAL();
                                Code oE = new Code();
                                CodeDAL cDB = new CodeDAL();
                                oE.Value = empObj.JOB_GRADE;
                                mvcmax = cDB.GetMaxSalByCode(oE, DB);
                                double empmvcp = currEmpObj.NEW_SALARY / 100 * mvcmax;
                                epDB.UpdateMvcAmountAndPercent(mvcmax, empmvcp, 0, 0, currEmpObj.CAREERID, DB);
                            }
                        }
                        //End Update EmployeeTable

                        empObj = null;
                    }


                    ea = "d";

                    /*Generate the Career Progression for every month between this years*/
                    if (IsGenerateChildTable == "T")
                    {
                        // The months to regenerate start at the project start year, or at the
                        // imported effective year when that is later, and with minYear at 0 they
                        // run to the current year. Example: project start 2019 with an effective
                        // date in 2021 gives PeriodInYearRange(2021, current year), and an
                        // effective date in 2018 gives PeriodInYearRange(2019, current year). One
                        // customization always starts at the project start year.
                        List<String> PeriodList = new List<string>();

                        EMPLOYEE_OBJ objEmp = new EMPLOYEE_OBJ();
                        EmpServDAL edB = new EmpServDAL();

                        DateTime datehired;
                        DateTime tempdate = new DateTime();
                        if (accesstoken.Customize_Company == "LORREVEX")
                        {
                            if (minYear == 0)
                            {
                                tempdate = Convert.ToDateTime(DateTime.Now);
                                PeriodList = EmployeeBAL.PeriodInYearRange(keyobj.PROJECT_START_YEAR, tempdate.Year);
                            }
                            else
                            {
                                tempdate = Convert.ToDateTime(DateTime.Now);
                                PeriodList = EmployeeBAL.PeriodInYearRange(keyobj.PROJECT_START_YEAR, minYear);
                            }
                        }
                        else
                        {
                            tempdate = Convert.ToDateTime(keyobj.PAY_EFFECTIVE_DATE);
                            if (tempdate.Year < keyobj.PROJECT_START_YEAR)
                            {
                                if (minYear == 0)
                                {
                                    tempdate = Convert.ToDateTime(DateTime.Now);
                                    PeriodList = EmployeeBAL.PeriodInYearRange(keyobj.PROJECT_START_YEAR, tempdate.Year);
                                }
                                else
                                {
                                    tempdate = Convert.ToDateTime(DateTime.Now);
                                    PeriodList = EmployeeBAL.PeriodInYearRange(keyobj.PROJECT_START_YEAR, minYear);
                                }
                            }
                            else
                            {
                                tempdate = Convert.ToDateTime(keyobj.PAY_EFFECTIVE_DATE);
                                if (minYear == 0)
                                {
                                    PeriodList = EmployeeBAL.PeriodInYearRange(tempdate.Year, Convert.ToDateTime(DateTime.Now).Year);
                                }
                                else
                                {
                                    PeriodList = EmployeeBAL.PeriodInYearRange(tempdate.Year, minYear);
                                }
                            }
                        }

                        // Each history row writes every listed period whose pay-period END_DATE is
                        // on or after the row's effective date. With rows in ascending date order,
                        // a later row overwrites the months it covers, so each month keeps the
                        // latest row effective by its end. Example: rows effective in 2021-03 and
                        // 2021-08 both write August, and the 2021-08 row, processed second,
                        // remains.
                        for (int i2 = 0; i2 < dtHistory.Rows.Count; i2++)
                        {
                            DataRow dr = dtHistory.Rows[i2];
                            datehired = Convert.ToDateTime(dr["PAY_EFFECTIVE_DATE"]);

                            // PERIOD is built as yyyyMM, so 2021-03-15 gives 202103. It is also
                            // stored on whatever object epobj refers to at that moment.
                            objEmp.PERIOD = datehired.Year.ToString() + datehired.Month.ToString().PadLeft(2, '0');
                            objEmp.EMP_NO = keyobj.EMP_NO;
                            epobj.PERIOD = objEmp.PERIOD;

                            //  Checking of each Pay Group from Each Months
                            UpdatedPeriod = datehired.Year.ToString() + datehired.Month.ToString().PadLeft(2, '0');
                            payGroup = new PAYGROUP_OBJ();

                            payGroup.PAY_GROUP = empPayGrp;
                            payGroup.YEAR = Convert.ToInt32(objEmp.PERIOD.Substring(0, 4));
                            // Pay-period rows are loaded for the pay group read from the employee
                            // record at the start, not the imported one, and for the history row's
                            // year.
                            DataTable dtPayGrp = objimpdal.LOAD_PGRP_TRX_PAY_GROUP(payGroup, DB);

                            // For Save after got latest payGrp
                            DataRow drMOST = dr;
                            // dtForMOST holds a copy of just this history row, taken after the
                            // salary loop. The Select below therefore tests only this row's
                            // effective date, and it reads the recalculated amounts.
                            DataTable dtForMOST = new DataTable();
                            dtForMOST = dtHistory.Clone();
                            dtForMOST.Rows.Add(drMOST.ItemArray);

                            //2017090->Get latest month from date import.
                            tempdate = DateTime.ParseExact(UpdatedPeriod + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
                            DateTime lastdate = tempdate.AddMonths(-1);
                            string period1 = lastdate.Year.ToString() + lastdate.Month.ToString().PadLeft(2, '0');
                            DataTable dtEmpServByEmpNoAndPeriod = edB.LoadDataByEmpNoAndPeriod(objEmp.EMP_NO, period1, DB);
                            // The service rows are reloaded for each history row, after any
                            // inserts made for earlier rows. They are matched by PERIOD below to
                            // choose between update and insert.
                            DataTable dtEmpServ = objimpdal.LOAD_EMPSERV_EMP_NO(objEmp, DB);

                            for (int i = 0; i < PeriodList.Count; i++)
                            {
       

                                //Get data from payGrp for Pay_group, and from dr for others.
                                if (dtPayGrp != null && dtPayGrp.Rows.Count > 0)
                                {
                                    DataTable myDT = new DataTable();

     

                                        // epobj is replaced with a new object for every period.
                                        // The parameter is not passed by ref, so the caller's
                                        // object keeps the flags set earlier, and fields not
                                        // assigned here keep the new object's defaults.
                                        epobj = new EMPPROS_OBJ();
                                        epobj.PERIOD = PeriodList[i];
                                        objEmp.PERIOD = PeriodList[i];
                                        objEmp.DOB= dob;
                                        // Age is worked out from DOB for the period being
                                        // generated; DOB is DateTime's default when the employee
                                        // has none.
                                        epobj.AGE = objimpdal.GET_AGE_DOB(objEmp.DOB, objEmp.PERIOD);

                                        //UPDATE PART ONLY PRESERVING OTHER METHODOLOGIES//
                                        //CHECK IF FOUND ANYTHING IN PAYGROUP
                                        DataRow[] drC = dtPayGrp.Select("PERIOD = '" + PeriodList[i] + "'");
                                        // A period with no pay-group row is skipped. Otherwise the
                                        // first matching row's END_DATE is the cutoff for this
                                        // history row.
                                        if (drC.Length <= 0)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            //Get data from payGrp for Pay_group
                                            myDT = drC.CopyToDataTable();
                                            epobj.END_DATE = Convert.ToDateTime(myDT.Rows[0]["END_DATE"]);
                                            epobj.PERIOD = PeriodList[i];

                                            DataRow[] drP = dtForMOST.Select("PAY_EFFECTIVE_DATE <= '" + epobj.END_DATE + "'");
                                            // The month is written only when this history row's
                                            // effective date is on or before the period's end;
                                            // otherwise the row does not yet apply to that month.
                                            if (drP.Length > 0)
                                            {
                                                myDT = drP.CopyToDataTable();
                                                epobj.EMP_NO = objEmp.EMP_NO;
                                                epobj.CODE = myDT.Rows[0]["CODE"].ToString().Trim();
                                                epobj.NEW_SALARY = string.IsNullOrEmpty(myDT.Rows[0]["NEW_SALARY"].ToString()) ? 0 : Convert.ToDouble(myDT.Rows[0]["NEW_SALARY"]);
                                                epobj.OLD_SALARY = string.IsNullOrEmpty(myDT.Rows[0]["OLD_SALARY"].ToString()) ? 0 : Convert.ToDouble(myDT.Rows[0]["OLD_SALARY"]);
                                                epobj.INCREMENT_AMT = string.IsNullOrEmpty(myDT.Rows[0]["INCREMENT_AMT"].ToString()) ? 0 : Convert.ToDouble(myDT.Rows[0]["INCREMENT_AMT"]);
                                       
                                                epobj.COSTCENTRE = myDT.Rows[0]["COST_CENTRE"].ToString();
                                                epobj.CATEGORY = myDT.Rows[0]["CATEGORY"].ToString();
                                                epobj.COMPANY = myDT.Rows[0]["COMPANYCODE"].ToString();
                                                epobj.DEPARTMENT = myDT.Rows[0]["DEPARTMENT"].ToString();
                                                epobj.OCCUPATION = myDT.Rows[0]["OCCUPATION"].ToString();
                                                epobj.SECTION = myDT.Rows[0]["SECTION"].ToString();
                                                epobj.DIVISION = myDT.Rows[0]["DIVISION"].ToString();
                                                epobj.GRADE = myDT.Rows[0]["GRADE"].ToString();
                                                epobj.JOBLEVEL = myDT.Rows[0]["JOBLEVEL"].ToString();
                                                epobj.JOBGRADE = myDT.Rows[0]["JOBGRADE"].ToString();
                                                epobj.GROSSWAGE = string.IsNullOrEmpty(myDT.Rows[0]["GROSS_PAY"].ToString()) ? 0 : Convert.ToDouble(myDT.Rows[0]["GROSS_PAY"]);
                                                // Blank dates become DateTime's default rather than
                                                // throwing.
                                                epobj.PROGRESSION_DATE = string.IsNullOrEmpty(myDT.Rows[0]["PROGRESSION_DATE"].ToString()) ? new DateTime() : Convert.ToDateTime(myDT.Rows[0]["PROGRESSION_DATE"]);
                                                epobj.PAY_EFFECTIVE_DATE = string.IsNullOrEmpty(myDT.Rows[0]["PAY_EFFECTIVE_DATE"].ToString()) ? new DateTime() : Convert.ToDateTime(myDT.Rows[0]["PAY_EFFECTIVE_DATE"]);
                                                epobj.CREATION_DATE = string.IsNullOrEmpty(myDT.Rows[0]["CREATION_DATE"].ToString()) ? new DateTime() : Convert.ToDateTime(myDT.Rows[0]["CREATION_DATE"]);

                                                if (accesstoken.Customize_Company == "LORREVEX")
                                                {
                                                    epobj.EmploymentType =myDT.Rows[0]["EMPLOYMENT_TYPE"].ToString();
                                                }
                                                // OLD_ fields come from the service row of the month
                                                // before this history row's period, when one exists;
                                                // otherwise they equal the new values, so the month
                                                // shows no change. The same previous month is used
                                                // for every period generated from this history row.
                                                if (dtEmpServByEmpNoAndPeriod != null && dtEmpServByEmpNoAndPeriod.Rows.Count > 0)
                                                {
                                                    epobj.OLD_DEPARTMENT = dtEmpServByEmpNoAndPeriod.Rows[0]["DEPARTMENT"].ToString().Trim();
                                                    epobj.OLD_DIVISION = dtEmpServByEmpNoAndPeriod.Rows[0]["DIVISION"].ToString().Trim();
                                                    epobj.OLD_CATEGORY = dtEmpServByEmpNoAndPeriod.Rows[0]["CATEGORY"].ToString().Trim();
                                                    epobj.OLD_COMPANY = dtEmpServByEmpNoAndPeriod.Rows[0]["COMPANY"].ToString().Trim();
                                                    epobj.OLD_SECTION = dtEmpServByEmpNoAndPeriod.Rows[0]["SECTION"].ToString().Trim();
                                                    epobj.OLD_COST_CENTRE = dtEmpServByEmpNoAndPeriod.Rows[0]["COST_CENTRE"].ToString().Trim();
                                                    epobj.OLD_PROGRESSION = dtEmpServByEmpNoAndPeriod.Rows[0]["CODE"].ToString().Trim();
                                                    epobj.OLD_OCCUPATION = dtEmpServByEmpNoAndPeriod.Rows[0]["OCCUPATION"].ToString().Trim();
                                                    epobj.OLD_GRADE = dtEmpServByEmpNoAndPeriod.Rows[0]["GRADE"].ToString().Trim();
                                                    epobj.OLD_JOBGRADE = dtEmpServByEmpNoAndPeriod.Rows[0]["JOB_GRADE"].ToString().Trim();
                                                }
                                                else
                                                {
                                                    epobj.OLD_DEPARTMENT = epobj.DEPARTMENT;
                                                    epobj.OLD_DIVISION = epobj.DIVISION;
                                                    epobj.OLD_CATEGORY = epobj.CATEGORY;
                                                    epobj.OLD_COMPANY = epobj.COMPANY;
                                                    epobj.OLD_SECTION = epobj.SECTION;
                                                    epobj.OLD_COST_CENTRE = epobj.COSTCENTRE;
                                                    epobj.OLD_PROGRESSION = epobj.CODE;
                                                    epobj.OLD_OCCUPATION = epobj.OCCUPATION;
                                                    epobj.OLD_GRADE = epobj.GRADE;
                                                    epobj.OLD_JOBGRADE = epobj.JOBGRADE;
                                                }
                                                DataRow[] drE = dtEmpServ.Select("PERIOD = '" + PeriodList[i] + "'");
                                                // A month already in the service table is updated by
                                                // its ID, passed in through CAREERID; a month not
                                                // found is inserted.
                                                if (drE.Length > 0)
                                                {
                                                    epobj.CAREERID = Convert.ToInt32(drE[0]["ID"]);
                                                    objimpdal.UPDATE_EMPSERV(epobj, DB);
                                                }

                                                else
                                                {
                                                    objimpdal.INSERT_EMPSERV(epobj, DB);
                                                }
                                            }
                                        }
                                        //UPDATE PART ONLY PRESERVING OTHER METHODOLOGIES//
                                }
                            }
                      }
                    }

                    ea = "e";

                    /*Generate COST CENTRE for every month between this years*/
                    if (IsGenerateChildTable == "T") //history
                    {
                        List<String> PeriodList = new List<string>();
                        PeriodList = new List<string>();

                        Period period = new Period();

                        // When sPeriod is not empty, its first four characters are parsed into
                        // minYear; an empty sPeriod leaves minYear at 0.
                        period = objEmployeeBAL.GetYearFromEmpServ();
                        if (period.sPeriod != string.Empty)
                        {
                            minYear = Convert.ToInt32(period.sPeriod.Substring(0, 4));
                        }
                        string COST_CENTRE = "";
                        string DEPARTMENT = "";

                        COSTCTR_OBJ objCostCtr = new COSTCTR_OBJ();
                        objCostCtr.EMPCODE = keyobj.EMP_NO;

                        // The start period follows the same rule as the monthly range. It is the
                        // project start year with month 01 for one customization or when the
                        // effective date is earlier, and otherwise the effective year and month.
                        // Example: start year 2019 with an effective date of 2021-07 gives 202107,
                        // and 2018-05 gives 201901.
                        if (accesstoken.Customize_Company == "LORREVEX")
                        {
                            objCostCtr.PERIOD = keyobj.PROJECT_START_YEAR.ToString() + "01";
                        }
                        else
                        {
                            if (keyobj.PAY_EFFECTIVE_DATE.Year < keyobj.PROJECT_START_YEAR)
                            {
                                objCostCtr.PERIOD = keyobj.PROJECT_START_YEAR.ToString() + "01";
                            }
                            else
                            {
                                objCostCtr.PERIOD = keyobj.PAY_EFFECTIVE_DATE.Year.ToString() + keyobj.PAY_EFFECTIVE_DATE.Month.ToString().PadLeft(2, '0');
                            }
                        }

                        EMPLOYEE_OBJ objEmp = new EMPLOYEE_OBJ();
                        objEmp.EMP_NO = keyobj.EMP_NO;
                        objEmp.PERIOD = objCostCtr.PERIOD;

                        // The service rows loaded from that period each produce at most one
                        // cost-centre row, matched to existing cost-centre rows by PERIOD.
                        DataTable dtEmpServ = objimpdal.LoadEmployeeServDataByEmpNO(objEmp, DB);

                        DataTable existingCstCtr = objimpdal.LoadCostCenterByEmpNo(objCostCtr, DB);


                        for (int i = 0; i < dtEmpServ.Rows.Count; i++)
                        {

                            objCostCtr = new COSTCTR_OBJ();

                            COST_CENTRE  = dtEmpServ.Rows[i]["COST_CENTRE"].ToString().Trim();
                            DEPARTMENT   = dtEmpServ.Rows[i]["DEPARTMENT"].ToString().Trim();

                            DataRow[] dpr = existingCstCtr.Select("PERIOD = '" + dtEmpServ.Rows[i]["PERIOD"].ToString().Trim() + "'");
                            // A period with more than one existing cost-centre row is left
                            // untouched. A period with exactly one has it deleted and replaced,
                            // and a period with none gets a new row. The new row uses the service
                            // row's cost centre and department, with blanks stored as NONE, at 100
                            // percent.
                            if (dpr.Length > 1)
                            {
                                continue;
                            }

                            else
                            {
                                objCostCtr.EMPCODE = keyobj.EMP_NO;
                                objCostCtr.PERIOD = dtEmpServ.Rows[i]["PERIOD"].ToString();
                                objCostCtr.COST_CENTRE = COST_CENTRE == string.Empty ? "NONE" : COST_CENTRE;
                                objCostCtr.DEPARTMENT = DEPARTMENT == string.Empty ? "NONE" : DEPARTMENT;
                                objCostCtr.D_PERCENT = 100;

                                if (dpr.Length == 1)
                                {
                                    objCostCtr.ID = Convert.ToInt32(dpr[0]["ID"]);
                                    objimpdal.DeleteCostCtrByID(objCostCtr.ID, DB);
                                }

                                objimpdal.INSERT_COSTCTR(objCostCtr, DB);
                            }

                        }

                        existingCstCtr = null;
                    }

                    ea = "f";

                    // For Malaysian tokens whose latest company code is not ALL or NONE, the
                    // employer's SOCSO_NO, EPF_AC_NO and INCO_NO for that company are copied onto
                    // the employee's pay-item record, keyed by EMP_NO.
                    if (accesstoken.Country == "MALAYSIA")
                    {
                        EmpPayItemMyDAL myDB = new EmpPayItemMyDAL();
                        if (currEmpObj.COMPANYCODE != "ALL" && currEmpObj.COMPANYCODE != "NONE")
                        {
                            // update the employer's statutory no
                            StatutoryDAL stuDAL = new StatutoryDAL();
                            DataRow dr = stuDAL.GetEmployerStatutoryByCompanyMY(DB, currEmpObj.COMPANYCODE);
                            Dictionary<string, object> D1 = new Dictionary<string, object>();
                            D1.Add("ER_SOCSO_AC_NO", dr["SOCSO_NO"].ToString());
                            D1.Add("ER_EPF_ACC", dr["EPF_AC_NO"].ToString());
                            D1.Add("ER_INCO_NO", dr["INCO_NO"].ToString());
                            D1.Add("EMP_NO", keyobj.EMP_NO);
                            myDB.UpdateEmployerStatutory(DB, D1);
                        }
                        myDB = null;
                    }


                    // MVC FUNCTIONS
                    // RECALCULATE THE EMP ACCUMULATE
                    if (accesstoken.Customize_Company == "STE")
                    {

                    }
                    else if (Empmvc.Mvc.mvcscheme != "0")
                    {
                        // Accumulation is recalculated from the imported effective date with the
                        // DEFAULT-profile parameters whenever the scheme is not 0. The
                        // customization whose parameters were never loaded goes to the empty
                        // branch above, so this call never runs for it.
                        objEmployeeBAL.ReCalculateMvcAccumulate(keyobj.EMP_NO,
                                                        keyobj.PAY_EFFECTIVE_DATE,
                                                        Empmvc.Mvc.smvcround,
                                                        Empmvc.Mvc.mvcmethod,
                                                        Empmvc.Mvc.mvcscheme,
                                                        Empmvc.Mvc.nvcmax,
                                                        Empmvc.Mvc.mvcdefault,
                                                        AccessTokenConvert(accesstoken),
                                                        -1);
                    }

                    if (accesstoken.Customize_Company == "LORREVEX")
                    {
                        // For this customization, tenure service is updated from the latest row's
                        // classification code and effective date.
                        emplyemntdb.UpdateTenureService(keyobj.EMP_NO, currEmpObj.CLASSIFICATION_CODE, currEmpObj.PAY_EFFECTIVE_DATE, DB);
                    }

                    // The base wage is refreshed from the latest career record as the last step,
                    // after all salary rows have been rewritten.
                    objimpdal.UpdateBaseWageFromEmpProsLatestRecordByEmpNo(keyobj.EMP_NO, DB);
                    isSuccess = true;
                }

                catch (Exception ex)
                {


                    // Rollback and CloseDB run only when beginTrans is true; otherwise writes made
                    // before the failure remain.
                    if (beginTrans)
                    {
                        DB.TransRollback();
                    }

                    throw ex;
                }
                finally
                {
                    if (beginTrans)
                    {
                        CloseDB();
                    }
                }
                // isSuccess is set only after every step completes, and any failure is rethrown.
                // The method therefore never returns false.
                return isSuccess;
            }
            // Without the T flag no data is read or written, and the result is still true.
            return true;
        }



        #endregion
    }
}
