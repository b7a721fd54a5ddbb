/*
 * Loads one employee's payroll profile into the instance fields of the partial PAYROLL_MAIN class,
 * then pulls the company, profile and year settings that depend on it. StoreProfileParams first
 * copies the employee row column by column. Blank values become 0, empty strings or the 01/01/1900
 * date, and the employee fields are reset to defaults when the row has no EMP_NO. The employee
 * code then keys a service-record lookup, the resulting company code and COUNTRY key a profile
 * code lookup, and that profile code keys the _PAYPARA1 parameters unless DO_SPEED_UP_CPF is set.
 * PERIOD then drives the SDF ceiling and pay group lookups, so each step relies on fields filled
 * before it. ReconcileEntries separately checks the stored transaction rows for a period and trial
 * flag.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Security.AccessControl;

using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.BusinessLogic;
using System.Runtime.CompilerServices;
using Lorrerex.WebUtil;
using Lorrerex.PayrollScript;
using System.Net.Mail;
using System.Net.Mime;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Linq.Expressions;
namespace Lorrerex.PayrollCore.Core
{
    public partial class PAYROLL_MAIN
    {
        /// <summary>
        /// Fills the profile fields for the employee in dataRow and for the company, profile and
        /// year that employee resolves to. Every column read here without a Columns.Contains check
        /// must exist in the row's table, because the DataRow indexer throws for an unknown column
        /// name. Any conversion error is rethrown as a plain Exception that carries the column name
        /// and the inner message, but not the inner exception object.
        /// </summary>
        protected void StoreProfileParams(System.Data.DataRow dataRow)
        {
            // The Library instance is created on first use because the PERIOD check further down
            // calls lib.isNumeric.
            if (lib == null)
                lib = new Lorrerex.PayrollCore.Lib.Library();

            #region EMPLOYEE Profile
            // A DBNull column value turns into an empty string through ToString, so this blank
            // test treats a database null EMP_NO the same as an empty one and routes it to the
            // default branch.
            if (dataRow["EMP_NO"] != null && dataRow["EMP_NO"].ToString().Trim() != "")
            {

                // A non-blank EmployerCpfRefExisting wins over the row. It is copied into
                // EMPLOYER_CPF_REF here, and the later check on EMPLOYER_CPF_REF only reads the
                // row's EMPLOYER_CPF_REF column when this value is blank.
                if (this.EmployerCpfRefExisting.Trim() != string.Empty)
                    EMPLOYER_CPF_REF = this.EmployerCpfRefExisting;
                else
                    this.EMPLOYER_CPF_REF = string.Empty;


                // Plain string columns are copied without a blank test, because ToString on DBNull
                // already yields an empty string.
                _EMPCODE = dataRow["EMP_NO"].ToString().Trim();
                _EMPNAME = dataRow["EMP_NAME"].ToString().Trim();
                _FUND_LEVY = dataRow["FUND_LEVY"].ToString().Trim();
                _CLASSIFICATION_CODE = dataRow["CLASSIFICATION_CODE"].ToString().Trim();
                if (dataRow["DAY_WORK_PERWEEK"] != null
                    && dataRow["DAY_WORK_PERWEEK"].ToString().Trim() != "")
                {
                    try
                    {
                        _DAY_WORK_PERWEEK = System.Convert.ToDouble(dataRow["DAY_WORK_PERWEEK"]);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("EMPLOYEE.DAY_WORK_PERWEEK variable data error. Payrollmain.cs(ln:10043). "
                            + e.Message);
                    }
                }
                else
                    _DAY_WORK_PERWEEK = 0;


                _DAYRATE_FMLR_CODE = dataRow["DAYRATE_FMLR_CODE"].ToString().Trim();
                // Date columns follow the same pattern as the numeric ones, but a blank value
                // gives the 01/01/1900 date. Other payroll code can compare against that value to
                // tell that no date was given.
                if (dataRow["DOB"] != null
                    && dataRow["DOB"].ToString().Trim() != "")
                {
                    try
                    {
                        _DOB = System.Convert.ToDateTime(dataRow["DOB"]);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("EMPLOYEE.DOB variable data error. Payrollmain.cs(ln:10058). "
                            + e.Message);
                    }
                }
                else
                    _DOB = System.DateTime.Parse("01/01/1900");
                // When RENEWAL is blank it defaults to "F", so readers of _RENEWAL never see an
                // empty string from this branch.
                if (dataRow["RENEWAL"] != null
                    && dataRow["RENEWAL"].ToString().Trim() != "")
                    _RENEWAL = dataRow["RENEWAL"].ToString().Trim();
                else
                    _RENEWAL = "F";
                if (dataRow["EE_VOLNTRY_FUND"] != null
                    && dataRow["EE_VOLNTRY_FUND"].ToString().Trim() != "")
                {
                    try
                    {
                        _EE_VOLNTRY_FUND = System.Convert.ToDouble(dataRow["EE_VOLNTRY_FUND"]);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("EMPLOYEE.EE_VOLNTRY_FUND variable data error. Payrollmain.cs(ln:10075). "
                            + e.Message);
                    }
                }
                else
                    _EE_VOLNTRY_FUND = 0;
                if (dataRow["EMP_PASS_CANCEL"] != null
                    && dataRow["EMP_PASS_CANCEL"].ToString().Trim() != "")
                {
                    try
                    {
                        _EMP_PASS_CANCEL = System.Convert.ToDateTime(dataRow["EMP_PASS_CANCEL"]);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("EMPLOYEE.EMP_PASS_CANCEL variable data error. Payrollmain.cs(ln:10089). "
                            + e.Message);
                    }
                }
                else
                    _EMP_PASS_CANCEL = System.DateTime.Parse("01/01/1900");
                if (dataRow["EMP_PASS_EXPIRY"] != null
                    && dataRow["EMP_PASS_EXPIRY"].ToString().Trim() != "")
                {
                    try
                    {
                        _EMP_PASS_EXPIRY = System.Convert.ToDateTime(dataRow["EMP_PASS_EXPIRY"]);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("EMPLOYEE.EMP_PASS_EXPIRY variable data error. Payrollmain.cs(ln:10103). "
                            + e.Message);
                    }
                }
                else
                    _EMP_PASS_EXPIRY = System.DateTime.Parse("01/01/1900");
                if (dataRow["EMP_PASS_ISSUE_DATE"] != null
                    && dataRow["EMP_PASS_ISSUE_DATE"].ToString().Trim() != "")
                {
                    try
                    {
                        _EMP_PASS_ISSUE_DATE = System.Convert.ToDateTime(dataRow["EMP_PASS_ISSUE_DATE"]);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("EMPLOYEE.EMP_PASS_ISSUE_DATE variable data error. Payrollmain.cs(ln:10117). "
                            + e.Message);
                    }
                }
                else
                    _EMP_PASS_ISSUE_DATE = System.DateTime.Parse("01/01/1900");
                if (dataRow["ER_VOLNTRY_FUND"] != null
                    && dataRow["ER_VOLNTRY_FUND"].ToString().Trim() != "")
                {
                    try
                    {
                        _ER_VOLNTRY_FUND = System.Convert.ToDouble(dataRow["ER_VOLNTRY_FUND"]);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("EMPLOYEE.ER_VOLNTRY_FUND variable data error. Payrollmain.cs(ln:10131). "
                            + e.Message);
                    }
                }
                else
                    _ER_VOLNTRY_FUND = 0;
                // FUND_CLASS, FCURR_CODE and FUND_INITIAL are stored trimmed, with no default
                // beyond the empty string that a null column gives.
                _FUND_CLASS = dataRow["FUND_CLASS"].ToString().Trim();

                _FCURR_CODE = dataRow["FCURR_CODE"].ToString().Trim();


                _FUND_INITIAL = dataRow["FUND_INITIAL"].ToString().Trim();
                if (dataRow["HIRED_DATE"] != null
                    && dataRow["HIRED_DATE"].ToString().Trim() != "")
                {
                    try
                    {
                        _HIRED_DATE = System.Convert.ToDateTime(dataRow["HIRED_DATE"]);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("EMPLOYEE.HIRED_DATE variable data error. Payrollmain.cs(ln:10154). "
                            + e.Message);
                    }
                }
                else
                    _HIRED_DATE = System.DateTime.Parse("01/01/1900");
                if (dataRow["HRS_WORK_PERYEAR"] != null
                    && dataRow["HRS_WORK_PERYEAR"].ToString().Trim() != "")
                {
                    try
                    {
                        _HRS_WORK_PERYEAR = System.Convert.ToDouble(dataRow["HRS_WORK_PERYEAR"]);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("EMPLOYEE.HRS_WORK_PERYEAR variable data error. Payrollmain.cs(ln:10168). "
                            + e.Message);
                    }
                }
                else
                    _HRS_WORK_PERYEAR = 0;
                // _IS_SEMI_MTH keeps the raw trimmed flag text. _ISSEMIMONTHLYSTAFF on the next
                // lines is true only for an exact "T", so "t" or "Y" gives false.
                _IS_CP22A_OLD = dataRow["IS_CP22A_OLD"].ToString().Trim();
                _IS_SEMI_MTH = dataRow["IS_SEMI_MTH"].ToString().Trim();
                _ISSEMIMONTHLYSTAFF = (dataRow["IS_SEMI_MTH"].ToString().Trim() == "T");

                if (dataRow["MID_MTH_AMT"] != null
                    && dataRow["MID_MTH_AMT"].ToString().Trim() != "")
                {
                    try
                    {
                        _MID_MTH_AMT = System.Convert.ToDouble(dataRow["MID_MTH_AMT"]);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("EMPLOYEE.MID_MTH_AMT variable data error. Payrollmain.cs(ln:10186). "
                            + e.Message);
                    }
                }
                else
                    _MID_MTH_AMT = 0;
                if (dataRow["MID_MTH_PERCENT"] != null
                    && dataRow["MID_MTH_PERCENT"].ToString().Trim() != "")
                {
                    try
                    {
                        _MID_MTH_PERCENT = System.Convert.ToDouble(dataRow["MID_MTH_PERCENT"]);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("EMPLOYEE.MID_MTH_PERCENT variable data error. Payrollmain.cs(ln:10200). "
                            + e.Message);
                    }
                }
                else
                    _MID_MTH_PERCENT = 0;
                _NK_NO = dataRow["NK_NO"].ToString().Trim();
                _NPLRATE_FMLR_CODE = dataRow["NPLRATE_FMLR_CODE"].ToString().Trim();
                _PAY_GROUP = dataRow["PAY_GROUP"].ToString().Trim();
                _PAY_TYPE = dataRow["PAY_TYPE"].ToString().Trim();



                if (dataRow["POINT_AMT"] != null
                    && dataRow["POINT_AMT"].ToString().Trim() != "")
                {
                    try
                    {
                        _POINT_AMT = System.Convert.ToDouble(dataRow["POINT_AMT"]);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("EMPLOYEE.POINT_AMT variable data error. Payrollmain.cs(ln:10219). "
                            + e.Message);
                    }
                }
                else
                    _POINT_AMT = 0;
                if (dataRow["PR_APPROVE_DATE"] != null
                    && dataRow["PR_APPROVE_DATE"].ToString().Trim() != "")
                {
                    try
                    {
                        _PR_APPROVE_DATE = System.Convert.ToDateTime(dataRow["PR_APPROVE_DATE"]);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("EMPLOYEE.PR_APPROVE_DATE variable data error. Payrollmain.cs(ln:10233). "
                            + e.Message);
                    }
                }
                else
                    _PR_APPROVE_DATE = System.DateTime.Parse("01/01/1900");
                _RFUND_CODE1 = dataRow["RFUND_CODE1"].ToString().Trim();
                _RFUND_CODE2 = dataRow["RFUND_CODE2"].ToString().Trim();
                _SERVICE_CODE = dataRow["SERVICE_CODE"].ToString().Trim();
                // LEAVE_SCHEME is set through the property rather than a backing field, so any
                // logic in that setter runs here.
                this.LEAVE_SCHEME = dataRow["LEAVE_SCHEME"].ToString().Trim();
                if (dataRow["SERVICE_POINT"] != null
                    && dataRow["SERVICE_POINT"].ToString().Trim() != "")
                {
                    try
                    {
                        _SERVICE_POINT = System.Convert.ToDouble(dataRow["SERVICE_POINT"]);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("EMPLOYEE.SERVICE_POINT variable data error. Payrollmain.cs(ln:10251). "
                            + e.Message);
                    }
                }
                else
                    _SERVICE_POINT = 0;
                _SVS_PERIOD = dataRow["SVS_PERIOD"].ToString().Trim();
                if (dataRow["SVS_PERCENT"] != null
                    && dataRow["SVS_PERCENT"].ToString().Trim() != "")
                {
                    try
                    {
                        _SVS_PERCENT = System.Convert.ToDouble(dataRow["SVS_PERCENT"]);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("EMPLOYEE.SVS_PERCENT variable data error. Payrollmain.cs(ln:10267). "
                            + e.Message);
                    }
                }
                else
                    _SVS_PERCENT = 0;
                if (dataRow["TERMINATION_DATE"] != null
                    && dataRow["TERMINATION_DATE"].ToString().Trim() != "")
                {
                    try
                    {
                        _TERMINATION_DATE = System.Convert.ToDateTime(dataRow["TERMINATION_DATE"]);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("EMPLOYEE.TERMINATION_DATE variable data error. Payrollmain.cs(ln:10281). "
                            + e.Message);
                    }
                }
                else
                    _TERMINATION_DATE = System.DateTime.Parse("01/01/1900");


                // CHANGE_DATE is read only when the row's table has that column. When the column
                // is absent, CHANGE_DATE keeps whatever value it held before this call.
                if (dataRow.Table.Columns.Contains("CHANGE_DATE"))
                {
                    if (dataRow["CHANGE_DATE"] != null
                        && dataRow["CHANGE_DATE"].ToString().Trim() != "")
                    {
                        try
                        {
                            this.CHANGE_DATE = System.Convert.ToDateTime(dataRow["CHANGE_DATE"]);
                        }
                        catch (Exception e)
                        {
                            throw new Exception("EMPLOYEE.CHANGE_DATE variable data error. Payrollmain.cs(ln:13309). "
                                + e.Message);
                        }
                    }
                    else
                        this.CHANGE_DATE = System.DateTime.Parse("01/01/1900");
                }
                // OLD_LV_SCHEME is likewise optional. When the column is absent, OLD_LEAVE_SCHEME
                // is left unchanged, and it is stored under a different name from the column.
                if (dataRow.Table.Columns.Contains("OLD_LV_SCHEME"))
                {
                    this.OLD_LEAVE_SCHEME = dataRow["OLD_LV_SCHEME"].ToString().Trim();
                }

                _VOLNTRY_DESC = dataRow["VOLNTRY_DESC"].ToString().Trim();
                if (dataRow["TOTAL_SERVAMT"] != null
                    && dataRow["TOTAL_SERVAMT"].ToString().Trim() != "")
                {
                    try
                    {
                        _TOTAL_SERVAMT = System.Convert.ToDouble(dataRow["TOTAL_SERVAMT"]);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("EMPLOYEE.TOTAL_SERVAMT variable data error. Payrollmain.cs(ln:10296). "
                            + e.Message);
                    }
                }
                else
                    _TOTAL_SERVAMT = 0;
                // The value read from CATEGORY_CODE does not survive this method. The
                // service-record step below always overwrites _CATEGORY, either with the record's
                // CATEGORY or with "NONE".
                _CATEGORY = dataRow["CATEGORY_CODE"].ToString().Trim();
                _JOB_GRADE_CODE = dataRow["JOB_GRADE_CODE"].ToString().Trim();
                if (dataRow["CONFIRM_ON_DATE"] != null
                    && dataRow["CONFIRM_ON_DATE"].ToString().Trim() != "")
                {
                    try
                    {
                        _CONFIRM_ON_DATE = System.Convert.ToDateTime(dataRow["CONFIRM_ON_DATE"]);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("EMPLOYEE.CONFIRM_ON_DATE variable data error. Payrollmain.cs(ln:10312). "
                            + e.Message);
                    }
                }
                else
                    _CONFIRM_ON_DATE = System.DateTime.Parse("01/01/1900");
                if (dataRow["CONFIRM_DUE_DATE"] != null
                    && dataRow["CONFIRM_DUE_DATE"].ToString().Trim() != "")
                {
                    try
                    {
                        _CONFIRM_DUE_DATE = System.Convert.ToDateTime(dataRow["CONFIRM_DUE_DATE"]);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("EMPLOYEE.CONFIRM_DUE_DATE variable data error. Payrollmain.cs(ln:10326). "
                            + e.Message);
                    }
                }
                else
                    _CONFIRM_DUE_DATE = System.DateTime.Parse("01/01/1900");
                _SECTION_CODE = dataRow["SECTION_CODE"].ToString().Trim();
                if (dataRow["BONUS_FACTOR"] != null
                    && dataRow["BONUS_FACTOR"].ToString().Trim() != "")
                {
                    try
                    {
                        _BONUS_FACTOR = System.Convert.ToDouble(dataRow["BONUS_FACTOR"].ToString().Trim());
                    }
                    catch (Exception e)
                    {
                        throw new Exception("EMPLOYEE.BONUS_FACTOR variable data error. Payrollmain.cs(ln:10342). "
                            + e.Message);
                    }
                }
                else
                    _BONUS_FACTOR = 0;
                // A blank FWL1TOFWL2 gives an empty string, not a flag default like RENEWAL.
                if (dataRow["FWL1TOFWL2"] != null
                    && dataRow["FWL1TOFWL2"].ToString().Trim() != "")
                    _FWL1TOFWL2 = dataRow["FWL1TOFWL2"].ToString().Trim();
                else
                    _FWL1TOFWL2 = "";
                if (dataRow["FWLCHGDATE"] != null
                    && dataRow["FWLCHGDATE"].ToString().Trim() != "")
                {
                    try
                    {
                        _FWLCHGDATE = System.Convert.ToDateTime(dataRow["FWLCHGDATE"]);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("EMPLOYEE.FWLCHGDATE variable data error. Payrollmain.cs(ln:10361). "
                            + e.Message);
                    }
                }
                else
                    _FWLCHGDATE = System.DateTime.Parse("01/01/1900");
                // BENEFIT_SCHEME, EMPLOYER_CPF_REF and IS_CHG_FUND are stored without trimming, so
                // padded database values keep their spaces.
                if (!string.IsNullOrEmpty(dataRow["BENEFIT_SCHEME"].ToString()))
                    _BENEFIT_SCHEME = dataRow["BENEFIT_SCHEME"].ToString();
                else _BENEFIT_SCHEME = "";

                // The row's EMPLOYER_CPF_REF is used only when no existing reference was applied
                // at the start of this branch. If one was applied, _EMPLOYER_CPF_REF is not
                // touched here.
                if (this.EMPLOYER_CPF_REF == null || this.EMPLOYER_CPF_REF.Trim() == string.Empty)
                {
                    if (!string.IsNullOrEmpty(dataRow["EMPLOYER_CPF_REF"].ToString()))
                        _EMPLOYER_CPF_REF = dataRow["EMPLOYER_CPF_REF"].ToString();
                    else _EMPLOYER_CPF_REF = "";
                }

                if (!string.IsNullOrEmpty(dataRow["IS_CHG_FUND"].ToString()))
                    _IS_CHG_FUND = dataRow["IS_CHG_FUND"].ToString();
                else _IS_CHG_FUND = "";

                string REASON_TERMINATE_CODE = dataRow["REASON_TERMINATE_CODE"].ToString().Trim();
                // A termination counts as dismissal when the code starts with "D-" or is exactly
                // "R-AUTOTERM". The length check guards Substring(0, 2). Codes of two characters
                // or fewer, including a blank code, set IsDisMissal to false. For
                // example, "D-MISCOND" gives true, "R-RESIGN" gives false, and "D" gives
                // false.
                if (REASON_TERMINATE_CODE != string.Empty && REASON_TERMINATE_CODE.Length > 2)
                    IsDisMissal = (REASON_TERMINATE_CODE.Substring(0, 2) == "D-" || REASON_TERMINATE_CODE.ToString() == "R-AUTOTERM");
                else
                    IsDisMissal = false;

                // _ACTUAL_FUND_LEVY comes from the CATEGORY column, which is separate from the
                // CATEGORY_CODE column read into _CATEGORY above.
                this._ACTUAL_FUND_LEVY = dataRow["CATEGORY"].ToString().Trim();

                // WORKER_TYPE is read only when CTYPE is "CASUAL", so rows built for other types
                // need not carry that column. For other types _WORKER_TYPE keeps its previous
                // value.
                if (this.CTYPE == "CASUAL")
                    _WORKER_TYPE = dataRow["WORKER_TYPE"].ToString().Trim();
            }
            else
            {
                // No employee code: the employee fields go back to neutral defaults so that no
                // previous employee's values remain. _PAY_GROUP becomes "STD", and the empty
                // _EMPCODE sends the service lookup below into its "NONE" branch.
                _EMPCODE = "";
                _FUND_LEVY = "";
                _CLASSIFICATION_CODE = "";
                _DAY_WORK_PERWEEK = 0;
                _DAYRATE_FMLR_CODE = "";
                _DOB = System.DateTime.Parse("01/01/1900");
                _EE_VOLNTRY_FUND = 0;
                _EMP_PASS_CANCEL = System.DateTime.Parse("01/01/1900");
                _EMP_PASS_EXPIRY = System.DateTime.Parse("01/01/1900");
                _EMP_PASS_ISSUE_DATE = System.DateTime.Parse("01/01/1900");
                _ER_VOLNTRY_FUND = 0;
                _FUND_CLASS = "";
                _FCURR_CODE = "";
                _FUND_INITIAL = "";
                _HIRED_DATE = System.DateTime.Parse("01/01/1900");
                _HRS_WORK_PERYEAR = 0;
                _HRSWORKPERYEAR = 0;
                _IS_CP22A_OLD = "";
                _IS_SEMI_MTH = "F";
                _ISSEMIMONTHLYSTAFF = false;
                _MID_MTH_AMT = 0;
                _MID_MTH_PERCENT = 0;
                _NK_NO = "";
                _NPLRATE_FMLR_CODE = "";
                _PAY_GROUP = "STD";
                _PAY_TYPE = "";
                _POINT_AMT = 0;
                _PR_APPROVE_DATE = System.DateTime.Parse("01/01/1900");
                _RFUND_CODE1 = "";
                _RFUND_CODE2 = "";
                _SERVICE_CODE = "";
                _SERVICE_POINT = 0;
                _SVS_PERIOD = "";
                _SVS_PERCENT = 0;
                _TERMINATION_DATE = System.DateTime.Parse("01/01/1900");
                _VOLNTRY_DESC = "";
                _TOTAL_SERVAMT = 0;
                _JOB_GRADE_CODE = "";
                _CONFIRM_DUE_DATE = System.DateTime.Parse("01/01/1900");
                _CONFIRM_ON_DATE = System.DateTime.Parse("01/01/1900");
                _CATEGORY = "";
                _SECTION_CODE = "";

                _FWL1TOFWL2 = "";
                _FWLCHGDATE = System.DateTime.Parse("01/01/1900");
                _BENEFIT_SCHEME = "";
                _EMPLOYER_CPF_REF = "";
                _IS_CHG_FUND = "";
                _ACTUAL_FUND_LEVY = string.Empty;
            }// else
            #endregion


            // This DataAccess._EMPSERV used to locate for company, grade & department
            DataAccess._EMPSERV _empserv = new DataAccess._EMPSERV(CONNECTIONS, TRANSACTIONS);
            // The service record is looked up by CUSTOMIZE_COMPANY, employee code and PERIOD. It
            // supplies the organisational fields used by the profile lookup that follows.
            if (this._EMPCODE != null && this._EMPCODE != "")
            {
                if (_empserv.LoadByKey(CUSTOMIZE_COMPANY, _EMPCODE, PERIOD))
                {
                    _DEPARTMENT = _empserv.DEPARTMENT.Trim();
                    _COSTCENTER = _empserv.COST_CENTRE.Trim();
                    _COMPANY = _empserv.COMPANY.Trim();
                    _GRADE_CODE = _empserv.GRADE.Trim();
                    _CATEGORY = _empserv.CATEGORY.Trim();
                    this.EmploymentType = _empserv.EMPLOYMENT_TYPE.Trim();
                    this.OCCUPATIONCODE = _empserv.OCCUPATION.Trim();

                    // _COMPANYCODE mirrors the service record's company and becomes the key for
                    // the company-country profile lookup.
                    _COMPANYCODE = _COMPANY;
                }
                else
                {
                    // When no service record matches, every organisational field becomes "NONE"
                    // instead of empty. _COMPANYCODE is then non-empty, so the profile lookup
                    // still runs with "NONE" as the company code.
                    _COMPANYCODE = "NONE";
                    _DEPARTMENT = "NONE";
                    _COSTCENTER = "NONE";
                    _COMPANY = "NONE";
                    _GRADE_CODE = "NONE";
                    _CATEGORY = "NONE";
                    this._EmploymentType = "NONE";
                    _COMPANYCODE = "NONE";
                }
            }
            else
            {
                // When the employee code is blank, the same "NONE" defaults apply as for a missing
                // service record.
                _COMPANYCODE = "NONE";
                _DEPARTMENT = "NONE";
                _COSTCENTER = "NONE";
                _COMPANY = "NONE";
                _GRADE_CODE = "NONE";
                _CATEGORY = "NONE";
                this._EmploymentType = "NONE";
                _COMPANYCODE = "NONE";
            }
            _empserv = null;

            // Employment data is loaded by EMPCODE as of Com.PERIODENDDATE. When no record is
            // found, TENURE_SERV keeps its previous value.
            _EMPLOYMT EMPLOYMT = new _EMPLOYMT(this.TRANSACTIONS, this.CONNECTIONS);
            if (EMPLOYMT.LoadByEmpCode(this.EMPCODE, Com.PERIODENDDATE))
            {
                TENURE_SERV = EMPLOYMT.TENURE_SERV.Trim();
            }


            // After the steps above, _COMPANYCODE is "NONE" or the service record's trimmed
            // company. This branch is therefore skipped only when that company is blank, which
            // makes the profile "DEFAULT".
            if ((_COMPANYCODE != "") && (_COMPANYCODE != null))
            {
                DataAccess._COMPANIES_COUNTRIES COMPANIES_COUNTRIES = new _COMPANIES_COUNTRIES(CONNECTIONS, TRANSACTIONS);
                // The profile code is chosen per company and COUNTRY. For example, company code
                // "NONE" with no matching entry falls to "DEFAULT", and that is then the key for
                // the payroll parameter lookup.
                if (COMPANIES_COUNTRIES.LoadByKey(this.COMPANYCODE, this.COUNTRY))
                {
                    COMPANIES_COUNTRIES.Rewind();
                    _PROFILECODE = COMPANIES_COUNTRIES.PROFILECODE.ToString().Trim();
                }
                else
                    _PROFILECODE = "DEFAULT";
                COMPANIES_COUNTRIES = null;
            }
            else
                _PROFILECODE = "DEFAULT";

            // With DO_SPEED_UP_CPF set, the whole payroll parameter load is skipped, and every
            // field it would set keeps the value from an earlier call.
            if (!DO_SPEED_UP_CPF)
            {
                DataAccess._PAYPARA1 PAYPARA1 = new _PAYPARA1(CONNECTIONS, TRANSACTIONS);
                // The && chain calls LoadByKey only for a non-empty profile code. An empty or null
                // code goes straight to the reset branch.
                if ((_PROFILECODE != null) && (_PROFILECODE != "") && PAYPARA1.LoadByKey(_PROFILECODE))
                {
                    _HIRE_TERMINATE_PRORATE = PAYPARA1.HIRE_TERMINATE_PRORATE.Trim();
                    _HIRE_TRMT_FLATDAY = PAYPARA1.HIRE_TRMT_FLATDAY;
                    _IS_HIRE_TRMT_PRORATE = PAYPARA1.IS_HIRE_TRMT_PRORATE.Trim();
                    _MVC = PAYPARA1.MVC.Trim();
                    _SUBJECT_NPL = PAYPARA1.SUBJECT_NPL.Trim();
                    _AUDIT = PAYPARA1.AUDIT;
                    _CODE1 = PAYPARA1.CODE1.Trim();
                    // CODE10 and ENABLE_CFUND are guarded against null before trimming, while the
                    // other string parameters are trimmed directly.
                    _CODE10 = !string.IsNullOrEmpty(PAYPARA1.CODE10) ? PAYPARA1.CODE10.Trim() : "";
                    _OT_CEILING_BASIC = PAYPARA1.OT_CEILING_BASIC.Trim();
                    _OT_CEILING_MAX = PAYPARA1.OT_CEILING_MAX;
                    _OT_CEILING_MIN = PAYPARA1.OT_CEILING_MIN;
                    _CODE6 = PAYPARA1.CODE6.Trim();
                    _CODE7 = PAYPARA1.CODE7.Trim();
                    _PREMIUM = PAYPARA1.PREMIUM.ToString();
                    _CP38_CODE = PAYPARA1.CP38_CODE.Trim();
                    _PRORATE_ALLW_FMLR = PAYPARA1.PRORATE_ALLW_FMLR.Trim();
                    _CODE15 = PAYPARA1.CODE15.Trim();
                    _CODE12 = PAYPARA1.CODE12.Trim();
                    _DEDUCT_MID_CPF = PAYPARA1.DEDUCT_MID_CPF.Trim();
                    _ISINCPREFIXS = PAYPARA1.ISINCPREFIXS.Trim();
                    _CODE4 = PAYPARA1.CODE4.Trim();
                    _CODE2 = PAYPARA1.CODE2.Trim();
                    _OEA_IRA = PAYPARA1.OEA_IRA.Trim();
                    _MSOMAX = PAYPARA1.MSOMAX;
                    _MSOADDMAX = PAYPARA1.MSOADDMAX;
                    _ADD_FUND = PAYPARA1.ADDFUND.Trim();
                    _IS_FIX_GRP = PAYPARA1.IS_FIX_GRP.Trim();
                    _IS_FIX_NPL = PAYPARA1.IS_FIX_NPL.Trim();
                    this.Is_Fix_OT = PAYPARA1.IS_FIX_OT.Trim();
                    _SHF_AVG_MTH = PAYPARA1.SHF_AVG_MTH;
                    _IS_PREMIUM_GRP = PAYPARA1.IS_PREMIUM_GRP.Trim();
                    _RESTDAY_OT = PAYPARA1.RESTDAY_OT.Trim();
                    _RESTDAY_FUND = PAYPARA1.RESTDAY_FUND.Trim();
                    _RESTDAY_NPL = PAYPARA1.RESTDAY_NPL.Trim();
                    _OT_HRS_CEILING = PAYPARA1.OT_HRS_CEILING;
                    DataAccess._E_SETUP0 e_setup0 = new _E_SETUP0(this.CONNECTIONS, this.TRANSACTIONS);
                    // Two switches come from the ePayroll settings. Each is true only when its key
                    // loads and its VALUE trims to exactly "1"; a missing key or any other value
                    // gives false. The data set is cleared before the same object runs the second
                    // lookup.
                    this.IS_CUSTOM_COMPANY_OT_CAPPING = e_setup0.LoadByKey("ePayroll", "company_ot_capping") && e_setup0.VALUE != null && e_setup0.VALUE.Trim() == "1";
                    e_setup0.ClearDataSet();
                    this.IS_USE_EMPLOYEE_WORKINGHOURS = e_setup0.LoadByKey("ePayroll", "is_use_employee_workinghours") && e_setup0.VALUE != null && e_setup0.VALUE.Trim() == "1";
                    e_setup0 = null;
                    _LINK_LEAVE = PAYPARA1.LINK_LEAVE;
                    _LINK_CLAIM = PAYPARA1.LINK_CLAIM;
                    _CODE5 = PAYPARA1.CODE5.Trim();
                    _IS_MALAYSIA_PAYROLL = PAYPARA1.IS_MALAYSIA_PAYROLL.Trim();
                    _SCRIPT_RUN = (PAYPARA1.ENABLE_SC_INJECT.Trim() == "T");
                    _ANNUALCODE = PAYPARA1.ANNUALCODE.Trim();
                    _NVCROUND = PAYPARA1.NVCROUND;
                    _LOCAL_CURR_CODE = PAYPARA1.LOCAL_CURR_CODE.Trim();
                    DAYS_PER_USER = PAYPARA1.CODE16.Trim() == string.Empty ? 0 : System.Convert.ToDouble(PAYPARA1.CODE16);

                    _Auto_BAOT = PAYPARA1.AUTO_BAOT;
                    MIDMONTH_SDF = PAYPARA1.CODE19.Trim();
                    _IS_XMONTH = System.Convert.ToBoolean(PAYPARA1.IS_XMONTH);

                    _PRORATE_ALLW_FMLRX = PAYPARA1.PRORATE_ALLW_FMLRX.Trim();
                    _ENABLE_CFUND = PAYPARA1.ENABLE_CFUND != null ? PAYPARA1.ENABLE_CFUND.Trim() : string.Empty;

                    RD_Ceiling_Basic = PAYPARA1.RD_CEILING_BASIC;
                    RD_Ceiling_Max = PAYPARA1.RD_CEILING_MAX;
                    RD_Ceiling_Min = PAYPARA1.RD_CEILING_MIN;
                    // The three fields inside this block are loaded only for that one
                    // CUSTOMIZE_COMPANY value. For any other company they keep their previous
                    // values when the parameters load.
                    if (this.CUSTOMIZE_COMPANY == "CHEERS")
                    {
                        PUBLIC_HOLIDAY = PAYPARA1.PUBLIC_HOLIDAY;
                        DIS_CAPP = PAYPARA1.DIS_CAPP;
                        DIS_REIMBUST = PAYPARA1.DIS_REIMBUST;
                    }
                }
                else
                {
                    // No parameters for the profile: most parameter fields are reset to empty or
                    // zero. The fields not listed here, such as _CODE7, _IS_FIX_NPL, Is_Fix_OT,
                    // MIDMONTH_SDF, DAYS_PER_USER and the two ePayroll switches, keep their
                    // previous values.
                    _HIRE_TERMINATE_PRORATE = "";
                    _HIRE_TRMT_FLATDAY = 0;
                    _IS_HIRE_TRMT_PRORATE = "";
                    _MVC = "";
                    _SUBJECT_NPL = "";
                    _AUDIT = "";
                    _CODE1 = "";
                    _OT_CEILING_BASIC = "";
                    _OT_CEILING_MAX = 0;
                    _OT_CEILING_MIN = 0;
                    _CODE6 = "";
                    _PREMIUM = "";
                    _CP38_CODE = "";
                    _PRORATE_ALLW_FMLR = "";
                    _CODE15 = "";
                    _CODE12 = "";
                    _DEDUCT_MID_CPF = "";
                    _ISINCPREFIXS = "";
                    _CODE4 = "";
                    _CODE2 = "";
                    _CODE10 = "";
                    _OEA_IRA = "";
                    _MSOMAX = 0;
                    _MSOADDMAX = 0;
                    _ADD_FUND = "";
                    _IS_FIX_GRP = "";
                    _SHF_AVG_MTH = 0;
                    _IS_PREMIUM_GRP = "";
                    _RESTDAY_OT = "";
                    _RESTDAY_FUND = "";
                    _RESTDAY_NPL = "";
                    _OT_HRS_CEILING = 0;
                    _LINK_LEAVE = "";
                    _LINK_CLAIM = "";
                    _CODE5 = "";
                    _IS_MALAYSIA_PAYROLL = "";
                    _SCRIPT_RUN = false;
                    _Auto_BAOT = "";
                    _ANNUALCODE = "";
                    _NVCROUND = 0;
                    _LOCAL_CURR_CODE = "";
                    _ENABLE_CFUND = string.Empty;
                    _IS_XMONTH = false;
                    _PRORATE_ALLW_FMLRX = "";
                    // RD_Ceiling_Basic is reset to the text "0" rather than an empty string,
                    // unlike the other string parameters in this branch.
                    RD_Ceiling_Basic = "0";
                    RD_Ceiling_Max = 0;
                    RD_Ceiling_Min = 0;
                    PUBLIC_HOLIDAY = 0;
                    DIS_CAPP = 0;
                    DIS_REIMBUST = 0;
                }
                PAYPARA1 = null;
            }


            DataAccess._SDF SDF = new _SDF(CONNECTIONS, TRANSACTIONS);
            // The year key starts at 1900, and it changes only when PERIOD passes lib.isNumeric
            // with integer style. A non-numeric PERIOD leaves 1900, and the SDF lookup runs with
            // that year.
            int year = 1900;
            if (lib.isNumeric(this.PERIOD, NumberStyles.Integer))
            {
                try
                {
                    // The whole PERIOD string is converted here, unlike the pay group lookup
                    // below, which takes only its first four characters. For example, PERIOD
                    // "2024" gives year 2024.
                    year = System.Convert.ToInt32(this.PERIOD);
                }
                catch (Exception e)
                {
                    throw new Exception("PERIOD variable data error. Payrollmain.cs(ln:10592). "
                            + e.Message);
                }
            }
            // When no SDF row exists for the year, the percentage, ceiling and minimum all become
            // 0.
            if (SDF.LoadByKey(year))
            {
                SDF.Rewind();
                _SDFCEILING_PERCENT = SDF.SDF;
                _SDFCEILING_AMOUNT = SDF.SDF_MAX;
                _SDFMIN_AMOUNT = SDF.SDF_MIN;
            }
            else
            {
                _SDFCEILING_PERCENT = 0;
                _SDFCEILING_AMOUNT = 0;
                _SDFMIN_AMOUNT = 0;
            }
            SDF = null;


            PAYGROUPMASTER paygroup = new PAYGROUPMASTER(CONNECTIONS, TRANSACTIONS);
            // PERIOD must have at least four characters and start with a number that fits Int16.
            // Otherwise Substring or Convert.ToInt16 throws. For example, "202403" gives pay group
            // year 2024.
            if (paygroup.LoadByKey(this.PAY_GROUP, System.Convert.ToInt16(this.PERIOD.Substring(0, 4))))
            {
                // Blank working hours give 0. When the pay group is not found, WORKINGHOURS keeps
                // its previous value.
                this.WORKINGHOURS = paygroup.WorkingHours.Trim() == string.Empty ? 0 : System.Convert.ToDouble(paygroup.WorkingHours);
            }
            paygroup = null;


            // The currency code table is loaded only in multi-currency mode. Without it, or when
            // the lookup fails, dtDropCent is left unchanged.
            if (IS_MULTI_CURRENCY == "MULTI")
            {
                DataAccess._CODETABLE cdt = new _CODETABLE(CONNECTIONS, TRANSACTIONS);
                if (cdt.LoadByKey2("CUR", "1"))
                {
                    this.dtDropCent = cdt.GetDataSet.Tables[0];
                }
            }
        }

        /// <summary>
        /// Returns true only when rows exist for the period and trial flag in the cycles other than
        /// the end one, and no end-cycle row exists. Both lookups use the PERIOD argument and the
        /// instance's EMPCODE field, not the EMP_NO argument.
        /// </summary>
        public bool ReconcileEntries(string EMP_NO, string PERIOD, char TRIAL)
        {
            DataAccess._P_HTRX _P_HTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
            if (_P_HTRX.LoadByKeyAllCycleExceptEnd(PERIOD, EMPCODE, TRIAL))
            {
                // Any rows from the first load are cleared before the same object is reused, so
                // the end-cycle check sees only its own result.
                if (_P_HTRX.RowCount > 0) _P_HTRX.ClearDataSet();
                // An end-cycle row already present makes the method return false, and so does a
                // failed first load.
                if (!_P_HTRX.LoadByKeyEnd(PERIOD, EMPCODE, TRIAL))
                {
                    return true;
                }
                else return false;
            }
            else return false;

        }

       
    }


}
