/*
 * Imports one employee progression (career) record from a TransferItem and pushes the change
 * through the payroll tables in one long pass. It validates the item, then inserts or updates the
 * progression row against the employee's existing history and applies any company-change defaults.
 * Next it rebuilds the employee's pay group pattern and work calendar when the pay group differs,
 * updates the employee master and cost centre split, and rewrites the service rows for each period
 * from the effective month onward. Every database call goes through the same connection object,
 * opened here only if none exists, and the optional transaction on it is dropped when bWithTrans
 * is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;

using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;

using System.Configuration;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ExportImportBAL :BaseBAL, EpayrollServiceLibrary.IExportImportBAL, IDisposable
    {
        /// <summary>
        /// Returns true when every step completes; any failure, including validation, is rethrown
        /// to the caller rather than reported as false. Dates in item are strings and must parse
        /// with Convert.ToDateTime. Company, Division, Department, CostCentre, Section, Category
        /// and JobLevel must be non-null because they are trimmed without checks.
        /// </summary>
        public bool GenerateEmpProsData(string ServerName, string DbName, string UserID, string Pw, bool bWithTrans, bool bIsEncryptData, TransferItem item)
        {
            // Set only when this call opened the connection, so the finally block closes only a
            // connection it owns and leaves a caller-supplied one open.
            bool bConnect = false;
            bool bResult = true;

            try
            {
                DbToken dt = new DbToken();
                dt.Server = ServerName;
                dt.Database = DbName;
                dt.User = UserID;
                dt.Id = Pw;
                dt.DbSource = DbUtil.DbConnect.DBSource.SQLServer;
                dt.PromptDebugInfo = "";
                // An empty path is used when the DebugFilePath app setting is absent, so no lookup
                // on the setting can fail here.
                dt.DebugFilePath = ConfigurationManager.AppSettings["DebugFilePath"] != null ? ConfigurationManager.AppSettings["DebugFilePath"].ToString() : "";
                dt.ParamSyntax = "@";

                // Reuses an existing connection if the field is already set, which lets a caller
                // batch many items on one connection and transaction.
                if (zo == null)
                {
                    bConnect = true;
                    zo = new DbConnect();
                    zo.OpenConnection(dt);
                }

                string str = string.Empty;


                #region Validation
                // Declared here but set only in the pay group section, where it picks insert or
                // update for the employee pay group detail rows.
                bool bIsEmpPGExist = false;

                // Messages are collected rather than thrown one at a time, so a single exception
                // lists every missing field together.
                if (item.EmpNo == string.Empty)
                {
                    str = "* Employee Number cannot be empty.\r\n";
                }
                // The sentinel date string is treated the same as an empty one.
                if (item.EffectiveDate == string.Empty || item.EffectiveDate == "1900-01-01")
                {
                    str += "* Effective Date cannot be empty.\r\n";
                }
                if (item.Progression == string.Empty)
                {
                    str += "* Progression code cannot be empty.\r\n";
                }

                // One exception carries all the collected messages, separated by line breaks.
                if (str != string.Empty)
                {
                    throw new Exception(str);
                }
                #endregion

                string countryPeriod = string.Empty;
                string period = string.Empty;

                ImportModuleDAL intfDAL = new ImportModuleDAL();
                DataTable dtEmpPros = new DataTable();
                DataTable dtEmp = new DataTable();
                EMPPROS_KEY OBJKEY = new EMPPROS_KEY();
                EMPPROS_OBJ OBJ = new EMPPROS_OBJ();
                EMPPROS_OBJ OBJ_NEW = new EMPPROS_OBJ();
                EMPPROS_OBJ OBJ_TEMP = new EMPPROS_OBJ();
                EMPLOYEE_OBJ OBJ_EMP = new EMPLOYEE_OBJ();

                string countryCode = string.Empty;
                string oldpaygroup = string.Empty;
                DateTime dob;
                DateTime hireDate;

                if (zo != null)
                {
                    // The flag is passed as the text "T" or "F", not as a boolean.
                    zo.IsEncrypt = bIsEncryptData ? "T" : "F";

                    ///For User Update Excel (No Trasaction)
                    if (!bWithTrans) zo.dbTrans = null;
                }

                // OBJKEY keys the history lookups, while OBJ carries the values to write. Both
                // take the effective date as the pay effective date, and OBJ also uses it as the
                // progression date.
                OBJKEY.EMP_NO = item.EmpNo.Trim();
                OBJKEY.PAY_EFFECTIVE_DATE = Convert.ToDateTime(item.EffectiveDate);
                OBJKEY.COMPANYCODE = item.Company.Trim();
                OBJ.CODE = item.Progression;
                OBJ.PROGRESSION_DATE = Convert.ToDateTime(item.EffectiveDate);
                OBJ.PAY_EFFECTIVE_DATE = Convert.ToDateTime(item.EffectiveDate);
                OBJ.EMP_NO = item.EmpNo;
                OBJ.COMPANYCODE = item.Company.Trim();
                OBJ.DIVISION = item.Division.Trim();
                OBJ.DEPARTMENT = item.Department.Trim();
                OBJ.COSTCENTRE = item.CostCentre.Trim();
                OBJ.SECTION = item.Section.Trim();
                OBJ.CATEGORY = item.Category.Trim(); 
                OBJ.JOBLEVEL = item.JobLevel.Trim();
                // Loads the employee's whole progression history. Later steps treat the row in
                // first position of this table as the current record, so its order matters.
                dtEmpPros = intfDAL.LOAD_ALL_EMP_PROS_BY_EMPNO(OBJKEY, zo);
                DataTable dtEmpPros2 = new DataTable();
                // When the employee has no history, neither the insert nor the update below runs.
                // Processing still continues with the employee master.
                if (dtEmpPros != null && dtEmpPros.Rows.Count > 0)
                {
                    // Finds history rows with the same effective date (formatted yyyy-MM-dd) and
                    // the same progression code.
                    DataRow[] foundRows = dtEmpPros.Select("PAY_EFFECTIVE_DATE = '" + Convert.ToDateTime(item.EffectiveDate).ToString("yyyy-MM-dd") + "' AND CODE = '" + item.Progression + "'");
                    dtEmpPros2 = dtEmpPros.Clone();

                    // Starts as false, and only becomes true when the matching row is also the
                    // first row of the history.
                    OBJ.IS_LAST_RECORD = false;

                    // Only the first matching row is examined because the loop breaks after one
                    // pass. dtEmpPros2 therefore holds at most one row.
                    foreach (DataRow row in foundRows)
                    {
                        // A match whose CAREERID equals the first row's CAREERID is the record at
                        // the head of the history. Its id is kept so the update below targets that
                        // row.
                        if (Convert.ToInt32(row["CAREERID"]) == Convert.ToInt32(dtEmpPros.Rows[0]["CAREERID"]))
                        {
                            OBJ.IS_LAST_RECORD = true;
                            OBJ.CAREERID = Convert.ToInt32(row["CAREERID"]);
                        }
                        dtEmpPros2.ImportRow(row);
                        break;
                    }

                    //Create New EmpPros Record
                    if (dtEmpPros2 == null || dtEmpPros2.Rows.Count == 0)
                    {
                        // No row matches this date and code, so a new record is built from the
                        // first history row. Item values override the copied organisation fields
                        // only when they are non-empty.
                        DataRow dr = dtEmpPros.Rows[0];                    
                        OBJ.CODE = item.Progression;
                        OBJ.PROGRESSION_DATE = Convert.ToDateTime(item.EffectiveDate);
                        OBJ.PAY_EFFECTIVE_DATE = Convert.ToDateTime(item.EffectiveDate);
                        OBJ.EMP_NO = item.EmpNo;
                        OBJ.COMPANYCODE = item.Company == string.Empty ? dr["COMPANYCODE"].ToString().Trim() : item.Company;
                        OBJ.DIVISION = item.Division == string.Empty ? dr["DIVISION"].ToString() : item.Division;
                        OBJ.DEPARTMENT = item.Department == string.Empty ? dr["DEPARTMENT"].ToString() : item.Department;
                        OBJ.COSTCENTRE = item.CostCentre == string.Empty ? dr["COST_CENTRE"].ToString() : item.CostCentre;
                        OBJ.SECTION = item.Section == string.Empty ? dr["SECTION"].ToString() : item.Section;
                        OBJ.CATEGORY = item.Category == string.Empty ? dr["CATEGORY"].ToString() : item.Category;
                        OBJ.SALARY_SCALE = dr["SALARY_SCALE"].ToString();
                        OBJ.JOBGRADE = dr["JOBGRADE"].ToString();
                        OBJ.OCCUPATION = dr["OCCUPATION"].ToString();
                        OBJ.GRADE = dr["GRADE"].ToString();
                        OBJ.CLASSIFICATION_CODE = dr["CLASSIFICATION_CODE"].ToString();
                        OBJ.JOBLEVEL = dr["JOBLEVEL"].ToString();

                        if (dr["INCRE_REVIEW_DATE"] != DBNull.Value)
                        {
                            // A null column leaves the property untouched. Empty text or the
                            // sentinel text becomes a default DateTime, and any other value is
                            // converted.
                            OBJ.INCRE_REVIEW_DATE = !string.IsNullOrEmpty(dr["INCRE_REVIEW_DATE"].ToString().Trim()) ?
                                (dr["INCRE_REVIEW_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(dr["INCRE_REVIEW_DATE"])) : new DateTime();
                        }
                        if (dr["NEXT_INCR_DATE"] != DBNull.Value)
                        {
                            OBJ.NEXT_INCR_DATE = !string.IsNullOrEmpty(dr["NEXT_INCR_DATE"].ToString().Trim()) ?
                                (dr["NEXT_INCR_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(dr["NEXT_INCR_DATE"])) : new DateTime();
                        }
                        OBJ.NEW_SALARY = string.IsNullOrEmpty(dr["NEW_SALARY"].ToString()) ? 0.00 : Convert.ToDouble(dr["NEW_SALARY"]);
                        OBJ.INCREMENT_AMT = string.IsNullOrEmpty(dr["INCREMENT_AMT"].ToString()) ? 0.00 : Convert.ToDouble(dr["INCREMENT_AMT"]);
                        OBJ.OLD_SALARY = string.IsNullOrEmpty(dr["OLD_SALARY"].ToString()) ? 0.00 : Convert.ToDouble(dr["OLD_SALARY"]);
                        // The carried salary absorbs the previous increment. For example, OLD 1000
                        // plus INCREMENT 50 gives NEW 1050; OLD is then set to 1050 and the
                        // increment reset to 0, so the new row starts flat.
                        OBJ.NEW_SALARY = OBJ.OLD_SALARY + OBJ.INCREMENT_AMT;
                        OBJ.OLD_SALARY = OBJ.NEW_SALARY;
                        OBJ.INCREMENT_AMT = 0.00;
                        OBJ.SALTYPE = dr["SALTYPE"].ToString();
                        // The new record takes 100 percent and is marked not deleted.
                        OBJ.PERCENTAMT = 100;
                        OBJ.IS_DELETE = "0";
                        OBJ.PAY_GROUP = dr["PAY_GROUP"].ToString();
                        OBJ.NVC = string.IsNullOrEmpty(dr["NVC"].ToString()) ? 0.00 : Convert.ToDouble(dr["NVC"]);
                        OBJ.NVCACCUM = string.IsNullOrEmpty(dr["NVCACCUM"].ToString()) ? 0.00 : Convert.ToDouble(dr["NVCACCUM"]);
                        OBJ.NVCPERCENT = string.IsNullOrEmpty(dr["NVCPERCENT"].ToString()) ? 0.00 : Convert.ToDouble(dr["NVCPERCENT"]);
                        OBJ.AIPERCENT = string.IsNullOrEmpty(dr["AIPERCENT"].ToString()) ? 0.00 : Convert.ToDouble(dr["AIPERCENT"]);
                        OBJ.ANNUALINC = string.IsNullOrEmpty(dr["ANNUALINC"].ToString()) ? 0.00 : Convert.ToDouble(dr["ANNUALINC"]);
                        OBJ.NVCMAX = string.IsNullOrEmpty(dr["NVCMAX"].ToString()) ? 0.00 : Convert.ToDouble(dr["NVCMAX"]);
                        OBJ.EXTRA_SALARY1 = string.IsNullOrEmpty(dr["EXTRA_SALARY1"].ToString()) ? 0.00 : Convert.ToDouble(dr["EXTRA_SALARY1"]);
                        OBJ.EXTRA_SALARY2 = string.IsNullOrEmpty(dr["EXTRA_SALARY2"].ToString()) ? 0.00 : Convert.ToDouble(dr["EXTRA_SALARY2"]);
                        OBJ.EXTRA_SALARY3 = string.IsNullOrEmpty(dr["EXTRA_SALARY3"].ToString()) ? 0.00 : Convert.ToDouble(dr["EXTRA_SALARY3"]);
                        OBJ.EXTRA_SALARY4 = string.IsNullOrEmpty(dr["EXTRA_SALARY4"].ToString()) ? 0.00 : Convert.ToDouble(dr["EXTRA_SALARY4"]);
                        OBJ.EXTRA_SALARY5 = string.IsNullOrEmpty(dr["EXTRA_SALARY5"].ToString()) ? 0.00 : Convert.ToDouble(dr["EXTRA_SALARY5"]);
                        OBJ.EXTRA_SALARY6 = string.IsNullOrEmpty(dr["EXTRA_SALARY6"].ToString()) ? 0.00 : Convert.ToDouble(dr["EXTRA_SALARY6"]);
                        OBJ.EXTRA_SALARY7 = string.IsNullOrEmpty(dr["EXTRA_SALARY7"].ToString()) ? 0.00 : Convert.ToDouble(dr["EXTRA_SALARY7"]);
                        OBJ.EXTRA_SALARY8 = string.IsNullOrEmpty(dr["EXTRA_SALARY8"].ToString()) ? 0.00 : Convert.ToDouble(dr["EXTRA_SALARY8"]);
                        OBJ.EXTRA_SALARY9 = string.IsNullOrEmpty(dr["EXTRA_SALARY9"].ToString()) ? 0.00 : Convert.ToDouble(dr["EXTRA_SALARY9"]);
                        OBJ.EXTRA_SALARY10 = string.IsNullOrEmpty(dr["EXTRA_SALARY10"].ToString()) ? 0.00 : Convert.ToDouble(dr["EXTRA_SALARY10"]);
                        OBJ.EXTRA_SALARY11 = string.IsNullOrEmpty(dr["EXTRA_SALARY11"].ToString()) ? 0.00 : Convert.ToDouble(dr["EXTRA_SALARY11"]);
                        OBJ.EXTRA_SALARY12 = string.IsNullOrEmpty(dr["EXTRA_SALARY12"].ToString()) ? 0.00 : Convert.ToDouble(dr["EXTRA_SALARY12"]);
                        OBJ.GROSSWAGE = string.IsNullOrEmpty(dr["GROSS_PAY"].ToString()) ? 0.00 : Convert.ToDouble(dr["GROSS_PAY"]);
                        // The creation date is the effective date, not the import time.
                        // LASTUPDATEDATE records the import time.
                        OBJ.CREATION_DATE = Convert.ToDateTime(item.EffectiveDate);
                        OBJ.LASTUPDATEDATE = DateTime.Now;                      
                        intfDAL.INSERT_EMPPROS_COMPLETE(OBJ, zo);
                    }            
                    else if (dtEmpPros2 != null && dtEmpPros2.Rows.Count > 0)
                    {
                        // A row with this date and code already exists, so it is updated in place.
                        // Blank item fields fall back to the first history row's values.
                        DataRow dr = dtEmpPros.Rows[0];                        
                        OBJ.CODE = item.Progression;
                        OBJ.PROGRESSION_DATE = Convert.ToDateTime(item.EffectiveDate);
                        OBJ.PAY_EFFECTIVE_DATE = Convert.ToDateTime(item.EffectiveDate);
                        OBJ.EMP_NO = item.EmpNo; 
                        OBJ.COMPANYCODE = item.Company == string.Empty ? dr["COMPANYCODE"].ToString().Trim() : item.Company;
                        OBJ.DIVISION = item.Division == string.Empty ? dr["DIVISION"].ToString() : item.Division;
                        OBJ.DEPARTMENT = item.Department == string.Empty ? dr["DEPARTMENT"].ToString() : item.Department;
                        OBJ.COSTCENTRE = item.CostCentre == string.Empty ? dr["COST_CENTRE"].ToString() : item.CostCentre;
                        OBJ.SECTION = item.Section == string.Empty ? dr["SECTION"].ToString() : item.Section;
                        OBJ.CATEGORY = item.Category == string.Empty ? dr["CATEGORY"].ToString() : item.Category;
                        OBJ.JOBLEVEL = item.JobLevel == string.Empty ? dr["JOBLEVEL"].ToString() : item.JobLevel;
                        OBJ.LASTUPDATEDATE = DateTime.Now;

                        // When the match above was not the head row, CAREERID is still 0 and the
                        // first row's id is used instead.
                        if(OBJ.CAREERID == 0) OBJ.CAREERID = Convert.ToInt32(dr["CAREERID"]);
                        intfDAL.UPDATE_EMPPROS_FROM_ELEAVE(OBJ, zo);
                    }
                }

                OBJ_EMP.EMP_NO = OBJKEY.EMP_NO;
                // The employee must exist: Rows[0] is read without a count check, and HIRED_DATE
                // must be non-null for the conversion.
                dtEmp = intfDAL.LOAD_EMP_BY_EMP_NO(OBJ_EMP, zo);
                // The pay group is read from the employee master before any update below. It is
                // used later to load pay group transactions.
                oldpaygroup = dtEmp.Rows[0]["PAY_GROUP"].ToString().Trim();
                dob = dtEmp.Rows[0]["DOB"] != DBNull.Value ? Convert.ToDateTime(dtEmp.Rows[0]["DOB"]) : new DateTime();
                hireDate = Convert.ToDateTime(dtEmp.Rows[0]["HIRED_DATE"]);
                // An empty country defaults to SINGAPORE, which selects the Singapore defaults
                // branch when the company changes.
                OBJ.COUNTRY = item.Country == string.Empty ? "SINGAPORE" : item.Country;
                OBJKEY.DEPARTMENT = OBJ.DEPARTMENT;
                OBJKEY.COST_CENTRE = OBJ.COSTCENTRE;

                if (dtEmpPros != null && dtEmpPros.Rows.Count > 0)
                {
                    // OBJ_TEMP snapshots the head history row so that later steps can detect
                    // changes of company, pay group, department and cost centre.
                    OBJ_TEMP.PAY_EFFECTIVE_DATE = Convert.ToDateTime(dtEmpPros.Rows[0]["PAY_EFFECTIVE_DATE"]);
                    OBJ_TEMP.COMPANYCODE = dtEmpPros.Rows[0]["COMPANYCODE"].ToString().Trim();
                    OBJ_TEMP.PAY_GROUP = dtEmpPros.Rows[0]["PAY_GROUP"].ToString().Trim();
                    OBJ_TEMP.DEPARTMENT = dtEmpPros.Rows[0]["DEPARTMENT"].ToString().Trim();
                    OBJ_TEMP.COSTCENTRE = dtEmpPros.Rows[0]["COST_CENTRE"].ToString().Trim();

                    // An effective date on or after the head row's date makes this record the
                    // latest one. This holds even when no row matched in the branch above.
                    if (OBJ_TEMP.PAY_EFFECTIVE_DATE <= OBJKEY.PAY_EFFECTIVE_DATE)
                        OBJ.IS_LAST_RECORD = true;

                    // A company change is flagged only when the item supplied a company and it
                    // differs from the head row's company.
                    if (OBJKEY.COMPANYCODE != string.Empty)
                    {
                        if (OBJKEY.COMPANYCODE != OBJ_TEMP.COMPANYCODE)
                            OBJ.IS_CHANGE_COMPANY = true;
                    }

                    // When the key has no pay group, it takes the head row's value in upper case.
                    // The pay group comparison below then sees equal values.
                    if (OBJKEY.PAY_GROUP.Trim() == string.Empty)
                        OBJKEY.PAY_GROUP = OBJ_TEMP.PAY_GROUP.Trim().ToUpper();
                }

                /// Only apply to eleave
                if (!OBJ.IS_LAST_RECORD && OBJKEY.NEW_SALARY > 0)
                {
                    DataTable dt2 = new DataTable();
                    // Collects the history rows effective on or after the new effective date.
                    DataRow[] foundRows2 = dtEmpPros.Select("PAY_EFFECTIVE_DATE >= '" + OBJKEY.PAY_EFFECTIVE_DATE + "'");
                    dt2 = dtEmpPros.Clone();

                    foreach (DataRow row in foundRows2)  
                        dt2.ImportRow(row);

                    EMPPROS_OBJ OBJ_TEMP1 = new EMPPROS_OBJ();

                    //Progression Updated is not back date
                    for (int i = 0; i < dt2.Rows.Count; i++)
                    {
                        double newSal = 0.00;
                        double incrAmt = 0.00;
                        double salaryChange = 0.00;

                        // Reads the i-th row of the full history table while counting over dt2.
                        // The new salary is the key's NEW_SALARY plus that row's increment, so
                        // 2000 with an increment of 100 gives NEW 2100 and OLD 2000.
                        newSal = Convert.ToDouble(dtEmpPros.Rows[i]["NEW_SALARY"]);
                        incrAmt = Convert.ToDouble(dtEmpPros.Rows[i]["INCREMENT_AMT"]);           
                        salaryChange = OBJKEY.NEW_SALARY;                     
                        newSal = salaryChange + incrAmt;

                        OBJ_TEMP1.CAREERID = Convert.ToInt32(dtEmpPros.Rows[i]["CAREERID"]);
                        OBJ_TEMP1.NEW_SALARY = newSal;
                        OBJ_TEMP1.OLD_SALARY = salaryChange;
                        OBJ_TEMP1.INCREMENT_AMT = incrAmt;
                        intfDAL.UPDATE_SALARY_RECALCULATE(OBJ_TEMP1, zo);
                    }

                    dt2.Dispose();
                    OBJ_TEMP1 = null;
                }


                // Period is yyyyMM. A July effective date yields the year followed by 07, because
                // PadLeft makes the month two digits.
                OBJ.PERIOD = OBJKEY.PAY_EFFECTIVE_DATE.Year.ToString() + OBJKEY.PAY_EFFECTIVE_DATE.Month.ToString().PadLeft(2, '0');

                if (OBJ.COUNTRY == "INDONESIA" && OBJ.IS_CHANGE_COMPANY)
                {
                    Cfund cf = new Cfund();
                    cf.Companycode = OBJ.COMPANYCODE;
                    // The tax table is read for OBJ.PERIOD's year. OBJ.PERIOD is set from the
                    // effective date just above.
                    cf.Period.Year = OBJ.PERIOD.Substring(0, 4);

                    DataTable dt100 = new DataTable();
                    // Each of the codes JHE, JHR and JIT must have a row in the loaded tax table,
                    // otherwise dv[0] throws. A blank FM_AMOUNT is stored as 0.
                    dt100 = intfDAL.LOAD_INDO_INCOMETAX(cf, zo);
                    DataView dv = new DataView(dt100);                    
                    INDO_TAX_OBJ objInd = new INDO_TAX_OBJ();

                    //JHE                    
                    dv.RowFilter = string.Format("FORWHAT='{0}'", "JHE");
                    objInd.JAMSOS_EE = (dv[0]["FM_AMOUNT"].ToString().Trim() != "") ? Convert.ToDouble(dv[0]["FM_AMOUNT"]) : 0;
                    dv.RowFilter = string.Format("FORWHAT='{0}'", "JHR");
                    objInd.JAMSOS_ER = (dv[0]["FM_AMOUNT"].ToString().Trim() != "") ? Convert.ToDouble(dv[0]["FM_AMOUNT"]) : 0;
                    dv.RowFilter = string.Format("FORWHAT='{0}'", "JIT");
                    objInd.JAMSOS_IT = (dv[0]["FM_AMOUNT"].ToString().Trim() != "") ? Convert.ToDouble(dv[0]["FM_AMOUNT"]) : 0;
                    objInd.EMP_NO = OBJKEY.EMP_NO;

                    intfDAL.SAVE_INDO_DEFAULT(objInd, zo);
                    dt100.Dispose();
                    objInd = null;
                }

                if (OBJ.COUNTRY == "SINGAPORE" && OBJ.IS_CHANGE_COMPANY)
                {
                    // Builds the company-default payload: statutory reference from
                    // LOAD_STATUTORY_COMPANY_COUNTRY, and ages and probation from
                    // LOAD_COMPANY_DEFAULT.
                    ImportModuleDAL intfDAL2 = new ImportModuleDAL();
                    ImportModule obj2 = new ImportModule();
                    obj2.EE_OBJ.COMPANY_CODE = item.Company;
                    obj2.EP_OBJ.COMPANYCODE = item.Company;
                    obj2.EP_OBJ.COUNTRY = OBJ.COUNTRY;
                    obj2.EE_OBJ.EMP_NO = item.EmpNo;
                    obj2.ET_OBJ.EMP_NO = item.EmpNo;
                    DataTable dtStatutory = intfDAL2.LOAD_STATUTORY_COMPANY_COUNTRY(obj2.EP_OBJ, zo);

                    if (dtStatutory != null && dtStatutory.Rows.Count > 0)
                    {
                        obj2.EE_OBJ.EMPLOYER_CPF_REF = dtStatutory.Rows[0]["TRANSVALUE"].ToString();
                    }

                    DataTable dtCompany = intfDAL2.LOAD_COMPANY_DEFAULT(obj2.EP_OBJ, zo);

                    if (dtCompany != null && dtCompany.Rows.Count > 0)
                    {
                        // Blank age columns become zero, and a blank probation period becomes "0".
                        obj2.EE_OBJ.RETIRE_AGE = dtCompany.Rows[0]["RETIRE_AGE"].ToString().Trim() == "" ? decimal.Zero : Convert.ToDecimal(dtCompany.Rows[0]["RETIRE_AGE"]);
                        obj2.EE_OBJ.HIRED_AGE = dtCompany.Rows[0]["HIRED_AGE"].ToString().Trim() == "" ? decimal.Zero : Convert.ToDecimal(dtCompany.Rows[0]["HIRED_AGE"]);
                        obj2.EE_OBJ.PROBATION_PRD = dtCompany.Rows[0]["PROBATION_PRD"].ToString().Trim() == "" ? "0" : dtCompany.Rows[0]["PROBATION_PRD"].ToString();
                    }
                    obj2.EE_OBJ.DOB = dob;
                    obj2.EE_OBJ.HIRED_DATE = hireDate;

                    // The retirement date comes from GetRetirementDate using the employee's DOB
                    // and the company retire age. It is copied into the employment record below.
                    obj2.EE_OBJ.RETIRE_AGE_DATE = GetRetirementDate(obj2.EE_OBJ.DOB, obj2.EE_OBJ.RETIRE_AGE);
                    if (obj2.EE_OBJ.PROBATION_PRD.Trim() == string.Empty)
                    {
                        obj2.EE_OBJ.PROBATION_PRD = "0";
                    }
                    obj2.ET_OBJ.PROBATION_PRD = obj2.EE_OBJ.PROBATION_PRD == string.Empty ? 0.00 : Convert.ToDouble(obj2.EE_OBJ.PROBATION_PRD);
                    obj2.ET_OBJ.EFFECTIVE_DATE = obj2.EE_OBJ.HIRED_DATE;
                    obj2.ET_OBJ.RETIRE_AGE_DATE = obj2.EE_OBJ.RETIRE_AGE_DATE;

                    // A probation of "0" leaves both confirmation dates at default DateTime.
                    // Otherwise, 3 months from the hire date gives the confirm-on date, and the
                    // due date is the day before it. PROBATION_PRD must be a whole number here for
                    // Convert.ToInt16.
                    obj2.ET_OBJ.CONFIRM_ON_DATE = obj2.EE_OBJ.PROBATION_PRD == "0" ? new DateTime() : obj2.EE_OBJ.HIRED_DATE.AddMonths(Convert.ToInt16(obj2.EE_OBJ.PROBATION_PRD));
                    obj2.ET_OBJ.CONFIRM_DUE_DATE = obj2.EE_OBJ.PROBATION_PRD == "0" ? new DateTime() : obj2.ET_OBJ.CONFIRM_ON_DATE.AddDays(-1);
                   
                    // The employee row is updated first, then the employment row, both from the
                    // same obj2 values.
                    intfDAL2.UPDATE_EMPLOYEE_DEFAULT_BY_COMAPNY(obj2, zo);
                    intfDAL2.UPDATE_EMPLOYMENT_DEFAULT_BY_COMPANY(obj2, zo);

                    intfDAL2 = null;
                    obj2 = null;
                    dtCompany.Dispose();
                }

                PAYGROUP_OBJ pObj = new PAYGROUP_OBJ();

                ///Only Update EmpPG and EmpCld when the Paygroup has changed         
                if ((OBJ_TEMP.PAY_GROUP.Trim().ToUpper() != OBJKEY.PAY_GROUP.Trim().ToUpper()) && OBJ.IS_TORMENEX_APPLICATION)
                {
                    EmployeePaygroupDetailDAL empPGDetailDAL = new EmployeePaygroupDetailDAL();
                    DataTable dtPgDetail = new DataTable();
                    pObj.PAY_GROUP = OBJKEY.PAY_GROUP;
                    pObj.EMP_NO = OBJKEY.EMP_NO;
                    pObj.YEAR = Convert.ToInt32(OBJ.PERIOD.Substring(0, 4));

                    // Existence is checked once, before the loop, so every week row below is
                    // either all inserted or all updated.
                    if (intfDAL.LOAD_EMP_PG_DETIAL(pObj, zo).Rows.Count > 0)
                        bIsEmpPGExist = true;

                    // dtEmpPros is reused to hold pay group detail rows. Later checks on dtEmpPros
                    // therefore see these rows instead of the history whenever this branch ran.
                    dtEmpPros = intfDAL.LOAD_PG_DETAIL(pObj, zo);
                    for (int i = 0; i < dtEmpPros.Rows.Count; i++)
                    {
                        DataRow dr = dtEmpPros.Rows[i];

                        pObj = new PAYGROUP_OBJ();
                        pObj.PAY_GROUP = OBJKEY.PAY_GROUP;
                        pObj.EMP_NO = OBJKEY.EMP_NO;
                        pObj.YEAR = Convert.ToInt32(OBJ.PERIOD.Substring(0, 4));
                        pObj.WEEKNUMBER = Convert.ToInt16(dr["WEEKNUMBER"]);
                        pObj.DAY1 = dr["DAY1"].ToString();
                        pObj.DAY2 = dr["DAY2"].ToString();
                        pObj.DAY3 = dr["DAY3"].ToString();
                        pObj.DAY4 = dr["DAY4"].ToString();
                        pObj.DAY5 = dr["DAY5"].ToString();
                        pObj.DAY6 = dr["DAY6"].ToString();
                        pObj.DAY7 = dr["DAY7"].ToString();
                        pObj.DAY8 = dr["DAY8"].ToString();
                        pObj.DAY9 = dr["DAY9"].ToString();
                        pObj.DAY10 = dr["DAY10"].ToString();
                        if (bIsEmpPGExist)
                        {
                            intfDAL.UPDATE_EMP_PG_DETIAL(pObj, zo);
                        }
                        else
                        {
                            intfDAL.INSERT_EMP_PG_DETIAL(pObj,zo);
                        }
                    }

                    // A fresh object without EMP_NO is used to load the pay group's own pattern
                    // and dates.
                    pObj = new PAYGROUP_OBJ();
                    pObj.PAY_GROUP = OBJKEY.PAY_GROUP;
                    pObj.YEAR = Convert.ToInt32(OBJ.PERIOD.Substring(0, 4));

                    bool bDoNotOverrideEndDate = false;
                    dtPgDetail = new DataTable();
                    dtPgDetail = intfDAL.LOAD_PG_DETAIL(pObj, zo);

                    DataTable dt7 = new DataTable();
                    dt7 = intfDAL.LOAD_MIN_MAX_DATE_PG_MASTER(pObj, zo);

                    // Start and end dates from LOAD_MIN_MAX_DATE_PG_MASTER win when they are set
                    // and later than default DateTime. Setting either one stops the master dates
                    // below from overriding them.
                    if (dt7 != null && dt7.Rows.Count > 0)
                    {
                        if (dt7.Rows[0]["START_DATE"] != DBNull.Value && Convert.ToDateTime(dt7.Rows[0]["START_DATE"]) > new DateTime())
                        {
                            pObj.STARTDATE = Convert.ToDateTime(dt7.Rows[0]["START_DATE"]);
                            bDoNotOverrideEndDate = true;
                        }
                        if (dt7.Rows[0]["END_DATE"] != DBNull.Value && Convert.ToDateTime(dt7.Rows[0]["END_DATE"]) > new DateTime())
                        {
                            pObj.ENDDATE = Convert.ToDateTime(dt7.Rows[0]["END_DATE"]);
                            bDoNotOverrideEndDate = true;
                        }
                    }

                    dt7 = new DataTable();
                    dt7 = intfDAL.LOAD_PG_MASTER(pObj, zo);

                    if (dt7 != null && dt7.Rows.Count > 0)
                    {
                        DataRow drx7 = dt7.Rows[0];
                        pObj.DAILYRATEFORMULA = drx7["DAILYRATEFORMULA"].ToString();
                        pObj.NPLFORMULA = drx7["NPLFORMULA"].ToString();
                        pObj.HOURWORKPERYEAR = drx7["HOURWORKPERYEAR"].ToString() != string.Empty ? Convert.ToDouble(drx7["HOURWORKPERYEAR"]) : 0.00;
                        pObj.DAYWORKPERWEEK = drx7["DAYWORKPERWEEK"].ToString() != string.Empty ? Convert.ToDouble(drx7["DAYWORKPERWEEK"]) : 0.00;
                        // TOTALDAY is converted without a blank check, so the master row must
                        // carry it.
                        pObj.TOTALDAY = Convert.ToInt16(drx7["TOTALDAY"]);
                        if (!bDoNotOverrideEndDate)
                        {
                            pObj.STARTDATE = Convert.ToDateTime(drx7["STARTDATE"]);
                            pObj.ENDDATE = Convert.ToDateTime(drx7["ENDDATE"]);
                            
                        }
                    }

                    CALENDAR_OBJ cObj = new CALENDAR_OBJ();
                    cObj.DATE = pObj.STARTDATE;
                    pObj.EMP_NO = OBJKEY.EMP_NO;
                    // The employee's calendar rows are deleted before regeneration. EMP_NO is set
                    // just before because the delete uses pObj.
                    intfDAL.DELETE_EMPCLD_BY_DATE_EMPNO(pObj, zo);
                    // Requires detail rows and a positive TOTALDAY, so the date always advances
                    // and the loop ends once it passes ENDDATE.
                    while (cObj.DATE <= pObj.ENDDATE && dtPgDetail.Rows.Count > 0 && pObj.TOTALDAY > 0)
                    {
                        for (int i = 0; i < dtPgDetail.Rows.Count; i++)
                        {
                            for (int j = 0; j < pObj.TOTALDAY; j++)
                            {
                                // For a cycle other than 7 days, column j of the week row is the
                                // work code. For a 7-day cycle, the column is chosen by
                                // cObj.DAY_OF_WEEK_START instead.
                                if (pObj.TOTALDAY != 7)
                                {

                                    cObj.WORKCODE = dtPgDetail.Rows[i][j].ToString();
                                }
                                else
                                {

                                    cObj.WORKCODE = dtPgDetail.Rows[i][cObj.DAY_OF_WEEK_START].ToString();
                                }
                                cObj.EMP_NO = OBJKEY.EMP_NO;


                                // Stops inserting mid-pattern once the end date is passed; the
                                // remaining iterations do nothing.
                                if (cObj.DATE <= pObj.ENDDATE)
                                {
                                    intfDAL.INSERT_EMP_CLD(cObj, zo);
                                    cObj.DATE = cObj.DATE.AddDays(1);
                                }
                            }

                        }
                    }

                    // The employee's pay group is switched only when this progression is the
                    // latest record.
                    if (OBJ.IS_LAST_RECORD)
                    {
                        intfDAL.UPDATE_EMPLOYEE_PAYGROUP(pObj, zo);
                    }
                }

                // Only the latest record updates the employee master's organisation codes. OBJ is
                // then replaced by a new object, so later code no longer sees the progression
                // values.
                if (OBJ.IS_LAST_RECORD)
                {
                    EMPLOYEE_OBJ eObj = new EMPLOYEE_OBJ();
                    if (dtEmpPros != null && dtEmpPros.Rows.Count > 0)
                    {
                        eObj.COST_CENTRE_CODE = OBJ.COSTCENTRE;
                        eObj.DEPARTMENT_CODE = OBJ.DEPARTMENT;
                        eObj.CATEGORY_CODE = OBJ.CATEGORY;
                        eObj.OCCUPATION_CODE = OBJ.OCCUPATION;
                        eObj.DIVISION_CODE = OBJ.DIVISION;
                        eObj.SECTION_CODE = OBJ.SECTION;
                        eObj.COMPANY_CODE = OBJ.COMPANYCODE;
                        eObj.LASTUPDATEDATE = DateTime.Now;
                        eObj.EMP_NO = OBJ.EMP_NO;
                        eObj.JOBLEVEL = OBJ.JOBLEVEL;

                        intfDAL.UPDATE_EMPLOYEE_FROM_ELEAVE(eObj, zo);
                    }
                    OBJ = new EMPPROS_OBJ();
                    eObj = null;
                }

                #region Period From Pro
                List<string> Month = new List<string>();
                // Periods run from the effective year through the current year, as yyyyMM strings
                // produced by PeriodInYearRange.
                Month = EmployeeBAL.PeriodInYearRange(OBJKEY.PAY_EFFECTIVE_DATE.Year, Convert.ToDateTime(DateTime.Now).Year);
                #endregion

                #region Cost Center
                // The cost centre split is rewritten only when the department or cost centre
                // differs from the head row.
                if ((OBJKEY.DEPARTMENT.Trim().ToUpper() != OBJ_TEMP.DEPARTMENT.Trim().ToUpper()) || (OBJKEY.COST_CENTRE.Trim().ToUpper() != OBJ_TEMP.COSTCENTRE.Trim().ToUpper()))
                {
                    COSTCTR_OBJ oCC = new COSTCTR_OBJ();
                    oCC.EMPCODE = OBJKEY.EMP_NO;
                    oCC.PERIOD = OBJKEY.PAY_EFFECTIVE_DATE.Year.ToString() + OBJKEY.PAY_EFFECTIVE_DATE.Month.ToString().PadLeft(2, '0');

                    DataTable dt3 = intfDAL.LOAD_COSTCENTER_BY_EMP_NO_AND_PERIOD(oCC, zo);

                    for (int i = 0; i < Month.Count; i++)
                    {
                        // Periods are compared as integers, so yyyyMM order matches date order.
                        // Months before the effective period are skipped.
                        if (Convert.ToInt32(oCC.PERIOD) > Convert.ToInt32(Month[i]))
                        {
                            continue;

                        }
                        else
                        {
                            oCC = new COSTCTR_OBJ();
                            DataRow[] dr3 = dt3.Select("PERIOD = '" + Month[i].ToString() + "'");

                            oCC.EMPCODE = OBJKEY.EMP_NO;
                            oCC.PERIOD = Month[i].ToString();
                            // Empty codes are stored as NONE, with the full 100 percent going to
                            // the single department and cost centre pair.
                            oCC.COST_CENTRE = OBJKEY.COST_CENTRE == string.Empty ? "NONE" : OBJKEY.COST_CENTRE;
                            oCC.DEPARTMENT = OBJKEY.DEPARTMENT == string.Empty ? "NONE" : OBJKEY.DEPARTMENT;
                            oCC.D_PERCENT = 100;

                            // Updates when a row already exists for the period, otherwise inserts,
                            // using the rows loaded once for the effective period.
                            if (dr3.Length != 0)
                            {
                                intfDAL.UPDATE_COSTCTRL(oCC, zo);
                            }
                            else
                            {
                                intfDAL.INSERT_COSTCTR(oCC, zo);
                            }
                        }
                    }
                }
                #endregion

            #region Get Employee Service Table Based On Payroll Period
                List<string> Period = new List<string>();
                EMPLOYEE_OBJ obj = new EMPLOYEE_OBJ();
                Period = EmployeeBAL.PeriodInYearRange(OBJKEY.PAY_EFFECTIVE_DATE.Year, Convert.ToDateTime(DateTime.Now).Year);
                List<string> Period2 = new List<string>();
                Period2 = EmployeeBAL.PeriodInYearRange(OBJKEY.PAY_EFFECTIVE_DATE.Year, Convert.ToDateTime(DateTime.Now).Year);
                obj.PERIOD = OBJKEY.PAY_EFFECTIVE_DATE.Year.ToString() + OBJKEY.PAY_EFFECTIVE_DATE.Month.ToString().PadLeft(2, '0');
                obj.EMP_NO = OBJKEY.EMP_NO;
                OBJ.PERIOD = obj.PERIOD;

                // countryPeriod is the effective yyyyMM. Service rows are rewritten only for
                // periods at or after it.
                countryPeriod = OBJKEY.PAY_EFFECTIVE_DATE.Year.ToString() + OBJKEY.PAY_EFFECTIVE_DATE.Month.ToString().PadLeft(2, '0');

                pObj = new PAYGROUP_OBJ();
                pObj.PAY_GROUP = oldpaygroup;
                pObj.YEAR = Convert.ToInt32(obj.PERIOD.Substring(0, 4));
                // Pay group transactions are loaded for the employee's pay group as read before
                // the update, with the year taken from the effective period.
                DataTable dt4 = intfDAL.LOAD_PGRP_TRX_PAY_GROUP(pObj, zo);

                DataRow drx = (dtEmpPros != null && dtEmpPros.Rows.Count > 0) ? dtEmpPros.Rows[0] : null;
                DataTable dtEmpProsCountry = new DataTable();
                OBJ.EMP_NO = OBJKEY.EMP_NO;
                // Loads progression rows for the employee using OBJ, which at this point holds
                // EMP_NO and PERIOD.
                dtEmpProsCountry = intfDAL.LOAD_EMP_PROS_EMP_NO_DATE(OBJ, "", zo);

                int recNo = 0;
                // When the table has rows, a copy of its first row is appended once; the loop
                // exits on its first pass.
                foreach (DataRow row in dtEmpProsCountry.Rows)
                {
                    if (recNo == 0)
                    {
                        dtEmpProsCountry.Rows.Add(row.ItemArray);
                        break;
                    }
                }

                // Loaded once before the loop, and used to choose between update and insert for
                // each period.
                DataTable dtEmpService = intfDAL.LOAD_EMPSERV_EMP_NO(obj, zo);

                for (int i = 0; i < Period.Count; i++)
                {
                    if (dt4 != null && dt4.Rows.Count > 0)
                    {
                        DataTable dt5 = new DataTable();
                        // A new OBJ per period keeps values from one period from leaking into the
                        // next.
                        OBJ = new EMPPROS_OBJ();
                        OBJ.PERIOD = Period[i];
                        if (Convert.ToInt32(countryPeriod) > Convert.ToInt32(Period[i]))
                            continue;

                        obj.PERIOD = Period[i];
                        obj.DOB = dob;
                        // Age is worked out from DOB for this period through GET_AGE_DOB.
                        OBJ.AGE = intfDAL.GET_AGE_DOB(obj.DOB, obj.PERIOD);
                        DataRow[] foundRows3 = dt4.Select("PERIOD = '" + Period[i] + "'");
                        if (foundRows3.Length != 0)
                        {
                            dt5 = foundRows3.CopyToDataTable();

                        }
                        else
                        {
                            // Every processed period must have a pay group transaction row; a
                            // missing one aborts the whole import.
                            throw new Exception("Paygroup Transaction not found.");
                        }
                        OBJ.END_DATE = Convert.ToDateTime(dt5.Rows[0]["END_DATE"]);
                        OBJ.PERIOD = Period[i];

                        // Takes the progression rows effective on or before the period's end date.
                        // The first of those in table order supplies the values for this period.
                        DataRow[] foundRows4 = dtEmpProsCountry.Select("PAY_EFFECTIVE_DATE <= '" + OBJ.END_DATE + "'");

                        if (foundRows4.Length != 0)
                        {
                            dt5 = foundRows4.CopyToDataTable();
                            OBJ.EMP_NO = obj.EMP_NO;
                            OBJ.CODE = dt5.Rows[0]["CODE"].ToString().Trim();
                            OBJ.NEW_SALARY = string.IsNullOrEmpty(dt5.Rows[0]["NEW_SALARY"].ToString()) ? 0.00 : Convert.ToDouble(dt5.Rows[0]["NEW_SALARY"]);
                            OBJ.OLD_SALARY = string.IsNullOrEmpty(dt5.Rows[0]["OLD_SALARY"].ToString()) ? 0.00 : Convert.ToDouble(dt5.Rows[0]["OLD_SALARY"]);
                            OBJ.INCREMENT_AMT = string.IsNullOrEmpty(dt5.Rows[0]["INCREMENT_AMT"].ToString()) ? 0.00 : Convert.ToDouble(dt5.Rows[0]["INCREMENT_AMT"]);
                            // The service row is written with status "0" and a gross wage of 0.
                            OBJ.EMPSTATUS = "0";
                            OBJ.GROSSWAGE = 0.00;
                            OBJ.COSTCENTRE = dt5.Rows[0]["COST_CENTRE"].ToString();
                            OBJ.CATEGORY = dt5.Rows[0]["CATEGORY"].ToString();
                            OBJ.COMPANY = dt5.Rows[0]["COMPANYCODE"].ToString();
                            OBJ.DEPARTMENT = dt5.Rows[0]["DEPARTMENT"].ToString();
                            OBJ.OCCUPATION = dt5.Rows[0]["OCCUPATION"].ToString();
                            OBJ.SECTION = dt5.Rows[0]["SECTION"].ToString();
                            OBJ.DIVISION = dt5.Rows[0]["DIVISION"].ToString();
                            OBJ.GRADE = dt5.Rows[0]["GRADE"].ToString();
                            OBJ.JOBGRADE = dt5.Rows[0]["JOBGRADE"].ToString();
                            OBJ.JOBLEVEL = dt5.Rows[0]["JOBLEVEL"].ToString();
                            OBJ.PROGRESSION_DATE = dt5.Rows[0]["PROGRESSION_DATE"].ToString() == string.Empty ? new DateTime() : Convert.ToDateTime(dt5.Rows[0]["PROGRESSION_DATE"]);
                            OBJ.PAY_EFFECTIVE_DATE = dt5.Rows[0]["PAY_EFFECTIVE_DATE"].ToString() == string.Empty ? new DateTime() : Convert.ToDateTime(dt5.Rows[0]["PAY_EFFECTIVE_DATE"]);
                            OBJ.CREATION_DATE = dt5.Rows[0]["CREATION_DATE"].ToString() == string.Empty ? new DateTime() : Convert.ToDateTime(dt5.Rows[0]["CREATION_DATE"]);

                            DataRow[] foundRowsVm = dtEmpService.Select("PERIOD = '" + Period[i] + "'");
                            // A row for this period already in the service table is updated;
                            // otherwise a new one is inserted.
                            if (foundRowsVm.Length != 0)
                            {
                                intfDAL.UPDATE_NEW_EMPSERV(OBJ, zo);

                            }
                            else
                            {
                                intfDAL.INSERT_EMPSERV(OBJ, zo);

                            }

                        }
                    }
                }


            #endregion


                // Only true is ever returned; failures leave through the catch block.
                return bResult;
            }
            catch (Exception ex)
            {
                // The flag is set, but the exception is thrown on, so callers must catch it.
                bResult = false;
                throw ex;
            }
            finally
            {
                // Closes only a connection opened by this call. A caller-supplied connection and
                // its transaction stay open for the caller to finish.
                if (bConnect)
                {
                    zo.CloseConnection();
                }
            }
        }
    }
}
