/*
 * Loads one employee's payroll settings into fields of INDO_MAIN and runs the basic-pay and fund
 * steps of a reconciliation. StoreProfileParams copies the row's columns into fields. It then
 * chains keyed lookups: employee code and PERIOD give the service record, its company code and
 * COUNTRY give a profile code, that profile gives the parameter settings, and the numeric period
 * gives ceiling values, each falling back to fixed defaults on a miss. ReconcileEntries reports
 * whether the current employee has non-end cycle transactions and no end-cycle ones.
 * ReconcileTransactions runs its loader steps in a fixed order, then copies shared fields,
 * including _PROFILECODE and _ENABLE_CFUND filled by StoreProfileParams, onto the Basic and Cpf
 * objects before invoking each.
 */
using System;
using System.Data;

using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.PayrollCore.Core
{
    public partial class INDO_MAIN
    {

		/// <summary>
		/// Fills the employee, service, profile and ceiling fields for one employee. Blank numeric
		/// columns become 0 and blank date columns 01/01/1900. A value that fails conversion raises
		/// an Exception naming the column, with the inner message appended, and stops the rest of
		/// the load. A column missing from the row's table makes the DataRow indexer throw
		/// ArgumentException. The lookups after the employee block run whether or not EMP_NO was
		/// present.
		/// </summary>
		protected void StoreProfileParams(System.Data.DataRow dataRow)
        {
            // lib is created on first use because the period check near the end calls
            // lib.isNumeric; later calls reuse the same instance.
            if (lib == null)
                lib = new Lorrerex.PayrollCore.Lib.Library();
                												_EMPSERV cEMPSERV;
				// DataRow returns DBNull.Value rather than null for a database null, and DBNull's
				// ToString is empty, so the trimmed-text test is what sends null or blank EMP_NO
				// values to the reset branch below. A value made only of spaces also counts as
				// blank.
				if(dataRow["EMP_NO"] != null && dataRow["EMP_NO"].ToString().Trim() != "")
				{
				    // EMPLOYER_CPF_REF takes EmployerCpfRefExisting when that has non-blank text
				    // and is emptied otherwise; the row's own EMPLOYER_CPF_REF column is stored
				    // separately into _EMPLOYER_CPF_REF further down.
				    if (EmployerCpfRefExisting.Trim() != string.Empty)
					    EMPLOYER_CPF_REF = EmployerCpfRefExisting;
					else
						EMPLOYER_CPF_REF = string.Empty;
					// EMPLOYEE
					_EMPCODE = dataRow["EMP_NO"].ToString().Trim();
					// Plain text columns are trimmed with no blank check, so a database null
					// becomes an empty string here instead of a default.
					_EMPNAME = dataRow["EMP_NAME"].ToString().Trim();
					_FUND_LEVY = dataRow["FUND_LEVY"].ToString().Trim();
					_CLASSIFICATION_CODE = dataRow["CLASSIFICATION_CODE"].ToString().Trim();
					//***************
					if(dataRow["DAY_WORK_PERWEEK"] != null && dataRow["DAY_WORK_PERWEEK"].ToString().Trim() != "")
					{
						try {
							_DAY_WORK_PERWEEK = System.Convert.ToDouble(dataRow["DAY_WORK_PERWEEK"]);
						} catch (Exception DAY_WORK_PERWEEK_err) {
							throw new System.Exception("EMPLOYEE.DAY_WORK_PERWEEK variable data error. Payrollmain.cs(ln:10043). " + DAY_WORK_PERWEEK_err.Message);
						}
					}
					else
						_DAY_WORK_PERWEEK = 0;
					_DAYRATE_FMLR_CODE = dataRow["DAYRATE_FMLR_CODE"].ToString().Trim();
					//***************
					if(dataRow["DOB"] != null && dataRow["DOB"].ToString().Trim() != "")
					{
						try {
							// Convert.ToDateTime parses text cells with the current culture. The
							// 01/01/1900 fallback parses to the same date in day-first or
							// month-first order, because day and month are both 01.
							_DOB = System.Convert.ToDateTime(dataRow["DOB"]);
						} catch (Exception DOB_err) {
							throw new System.Exception("EMPLOYEE.DOB variable data error. Payrollmain.cs(ln:10058). " + DOB_err.Message);
						}
					}
					else
						_DOB = System.DateTime.Parse("01/01/1900");
					//***************
					if(dataRow["RENEWAL"] != null && dataRow["RENEWAL"].ToString().Trim() != "")
						_RENEWAL = dataRow["RENEWAL"].ToString().Trim();
					else
						_RENEWAL = "F";
					//***************
					if(dataRow["EE_VOLNTRY_FUND"] != null && dataRow["EE_VOLNTRY_FUND"].ToString().Trim() != "")
					{
						try {
							_EE_VOLNTRY_FUND = System.Convert.ToDouble(dataRow["EE_VOLNTRY_FUND"]);
						} catch (Exception EE_VOLNTRY_FUND_err) {
							throw new System.Exception("EMPLOYEE.EE_VOLNTRY_FUND variable data error. Payrollmain.cs(ln:10075). " + EE_VOLNTRY_FUND_err.Message);
						}
					}
					else
						_EE_VOLNTRY_FUND = 0;
					//***************
					if(dataRow["EMP_PASS_CANCEL"] != null && dataRow["EMP_PASS_CANCEL"].ToString().Trim() != "")
					{
						try {
							_EMP_PASS_CANCEL = System.Convert.ToDateTime(dataRow["EMP_PASS_CANCEL"]);
						} catch (Exception EMP_PASS_CANCEL_err) {
							throw new System.Exception("EMPLOYEE.EMP_PASS_CANCEL variable data error. Payrollmain.cs(ln:10089). " + EMP_PASS_CANCEL_err.Message);
						}
					}
					else
						_EMP_PASS_CANCEL = System.DateTime.Parse("01/01/1900");
					//***************
					if(dataRow["EMP_PASS_EXPIRY"] != null && dataRow["EMP_PASS_EXPIRY"].ToString().Trim() != "")
					{
						try {
							_EMP_PASS_EXPIRY = System.Convert.ToDateTime(dataRow["EMP_PASS_EXPIRY"]);
						} catch (Exception EMP_PASS_EXPIRY_err) {
							throw new System.Exception("EMPLOYEE.EMP_PASS_EXPIRY variable data error. Payrollmain.cs(ln:10103). " + EMP_PASS_EXPIRY_err.Message);
						}
					}
					else
						_EMP_PASS_EXPIRY = System.DateTime.Parse("01/01/1900");
					//***************
					if(dataRow["EMP_PASS_ISSUE_DATE"] != null && dataRow["EMP_PASS_ISSUE_DATE"].ToString().Trim() != "")
					{
						try {
							_EMP_PASS_ISSUE_DATE = System.Convert.ToDateTime(dataRow["EMP_PASS_ISSUE_DATE"]);
						} catch (Exception EMP_PASS_ISSUE_DATE_err) {
							throw new System.Exception("EMPLOYEE.EMP_PASS_ISSUE_DATE variable data error. Payrollmain.cs(ln:10117). " + EMP_PASS_ISSUE_DATE_err.Message);
						}
					}
					else
						_EMP_PASS_ISSUE_DATE = System.DateTime.Parse("01/01/1900");
					//***************
					if(dataRow["ER_VOLNTRY_FUND"] != null && dataRow["ER_VOLNTRY_FUND"].ToString().Trim() != "")
					{
						try {
							_ER_VOLNTRY_FUND = System.Convert.ToDouble(dataRow["ER_VOLNTRY_FUND"]);
						} catch (Exception ER_VOLNTRY_FUND_err) {
							throw new System.Exception("EMPLOYEE.ER_VOLNTRY_FUND variable data error. Payrollmain.cs(ln:10131). " + ER_VOLNTRY_FUND_err.Message);
						}
					}
					else
						_ER_VOLNTRY_FUND = 0;
					//***************
					_FUND_CLASS = dataRow["FUND_CLASS"].ToString().Trim();
					_FCURR_CODE = dataRow["FCURR_CODE"].ToString().Trim();
					_FUND_INITIAL = dataRow["FUND_INITIAL"].ToString().Trim();
					//***************
					if(dataRow["HIRED_DATE"] != null && dataRow["HIRED_DATE"].ToString().Trim() != "")
					{
						try {
							_HIRED_DATE = System.Convert.ToDateTime(dataRow["HIRED_DATE"]);
						} catch (Exception HIRED_DATE_err) {
							throw new System.Exception("EMPLOYEE.HIRED_DATE variable data error. Payrollmain.cs(ln:10154). " + HIRED_DATE_err.Message);
						}
					}
					else
						_HIRED_DATE = System.DateTime.Parse("01/01/1900");
					//***************
					if(dataRow["HRS_WORK_PERYEAR"] != null && dataRow["HRS_WORK_PERYEAR"].ToString().Trim() != "")
					{
						try {
							_HRS_WORK_PERYEAR = System.Convert.ToDouble(dataRow["HRS_WORK_PERYEAR"]);
						} catch (Exception HRS_WORK_PERYEAR_err) {
							throw new System.Exception("EMPLOYEE.HRS_WORK_PERYEAR variable data error. Payrollmain.cs(ln:10168). " + HRS_WORK_PERYEAR_err.Message);
						}
					}
					else
						_HRS_WORK_PERYEAR = 0;
					//***************
					_IS_CP22A_OLD = dataRow["IS_CP22A_OLD"].ToString().Trim();
					_IS_SEMI_MTH = dataRow["IS_SEMI_MTH"].ToString().Trim();
					// The flag is true only when the trimmed text is exactly "T": "t", "Y" or an
					// empty cell all give false, while _IS_SEMI_MTH keeps the raw trimmed text.
					_ISSEMIMONTHLYSTAFF = (dataRow["IS_SEMI_MTH"].ToString().Trim() == "T");
					//***************
					if(dataRow["MID_MTH_AMT"] != null && dataRow["MID_MTH_AMT"].ToString().Trim() != "")
					{
						try {
							_MID_MTH_AMT = System.Convert.ToDouble(dataRow["MID_MTH_AMT"]);
						} catch (Exception MID_MTH_AMT_err) {
							throw new System.Exception("EMPLOYEE.MID_MTH_AMT variable data error. Payrollmain.cs(ln:10186). " + MID_MTH_AMT_err.Message);
						}
					}
					else
						_MID_MTH_AMT = 0;
					//***************
					if(dataRow["MID_MTH_PERCENT"] != null && dataRow["MID_MTH_PERCENT"].ToString().Trim() != "")
					{
						try {
							_MID_MTH_PERCENT = System.Convert.ToDouble(dataRow["MID_MTH_PERCENT"]);
						} catch (Exception MID_MTH_PERCENT_err) {
							throw new System.Exception("EMPLOYEE.MID_MTH_PERCENT variable data error. Payrollmain.cs(ln:10200). " + MID_MTH_PERCENT_err.Message);
						}
					}
					else
						_MID_MTH_PERCENT = 0;
					//***************
					_NK_NO = dataRow["NK_NO"].ToString().Trim();
					//***************
					_NPLRATE_FMLR_CODE = dataRow["NPLRATE_FMLR_CODE"].ToString().Trim();
					_PAY_GROUP = dataRow["PAY_GROUP"].ToString().Trim();
					_PAY_TYPE = dataRow["PAY_TYPE"].ToString().Trim();
					//***************
					if(dataRow["POINT_AMT"] != null && dataRow["POINT_AMT"].ToString().Trim() != "")
					{
						try {
							_POINT_AMT = System.Convert.ToDouble(dataRow["POINT_AMT"]);
						} catch (Exception POINT_AMT_err) {
							throw new System.Exception("EMPLOYEE.POINT_AMT variable data error. Payrollmain.cs(ln:10219). " + POINT_AMT_err.Message);
						}
					}
					else
						_POINT_AMT = 0;
					//***************
					if(dataRow["PR_APPROVE_DATE"] != null && dataRow["PR_APPROVE_DATE"].ToString().Trim() != "")
					{
						try {
							_PR_APPROVE_DATE = System.Convert.ToDateTime(dataRow["PR_APPROVE_DATE"]);
						} catch (Exception PR_APPROVE_DATE_err) {
							throw new System.Exception("EMPLOYEE.PR_APPROVE_DATE variable data error. Payrollmain.cs(ln:10233). " + PR_APPROVE_DATE_err.Message);
						}
					}
					else
						_PR_APPROVE_DATE = System.DateTime.Parse("01/01/1900");
					//***************
					_RFUND_CODE1 = dataRow["RFUND_CODE1"].ToString().Trim();
					_RFUND_CODE2 = dataRow["RFUND_CODE2"].ToString().Trim();
					_SERVICE_CODE = dataRow["SERVICE_CODE"].ToString().Trim();
					//***************
					if(dataRow["SERVICE_POINT"] != null && dataRow["SERVICE_POINT"].ToString().Trim() != "")
					{
						try {
							_SERVICE_POINT = System.Convert.ToDouble(dataRow["SERVICE_POINT"]);
						} catch (Exception SERVICE_POINT_err) {
							throw new System.Exception("EMPLOYEE.SERVICE_POINT variable data error. Payrollmain.cs(ln:10251). " + SERVICE_POINT_err.Message);
						}
					}
					else
						_SERVICE_POINT = 0;
					//***************
					_SVS_PERIOD = dataRow["SVS_PERIOD"].ToString().Trim();
					if(dataRow["SVS_PERCENT"] != null && dataRow["SVS_PERCENT"].ToString().Trim() != "")
					{
						try {
							_SVS_PERCENT = System.Convert.ToDouble(dataRow["SVS_PERCENT"]);
						} catch (Exception SVS_PERCENT_err) {
							throw new System.Exception("EMPLOYEE.SVS_PERCENT variable data error. Payrollmain.cs(ln:10267). " + SVS_PERCENT_err.Message);
						}
					}
					else
						_SVS_PERCENT = 0;
					//***************
					if(dataRow["TERMINATION_DATE"] != null && dataRow["TERMINATION_DATE"].ToString().Trim() != "")
					{
						try {
							_TERMINATION_DATE = System.Convert.ToDateTime(dataRow["TERMINATION_DATE"]);
						} catch (Exception TERMINATION_DATE_err) {
							throw new System.Exception("EMPLOYEE.TERMINATION_DATE variable data error. Payrollmain.cs(ln:10281). " + TERMINATION_DATE_err.Message);
						}
					}
					else
						_TERMINATION_DATE = System.DateTime.Parse("01/01/1900");
					//***************
					_VOLNTRY_DESC = dataRow["VOLNTRY_DESC"].ToString().Trim();
					//***************
					if(dataRow["TOTAL_SERVAMT"] != null && dataRow["TOTAL_SERVAMT"].ToString().Trim() != "")
					{
						try {
							_TOTAL_SERVAMT = System.Convert.ToDouble(dataRow["TOTAL_SERVAMT"]);
						} catch (Exception TOTAL_SERVAMT_err) {
							throw new System.Exception("EMPLOYEE.TOTAL_SERVAMT variable data error. Payrollmain.cs(ln:10296). " + TOTAL_SERVAMT_err.Message);
						}
					}
					else
						_TOTAL_SERVAMT = 0;
					// _CATEGORY from CATEGORY_CODE does not outlast this method: the service
					// lookup below overwrites it with the record's CATEGORY on a hit or with
					// "NONE" on a miss.
					_CATEGORY = dataRow["CATEGORY_CODE"].ToString().Trim();
					_JOB_GRADE_CODE = dataRow["JOB_GRADE_CODE"].ToString().Trim();
					//***************
					if(dataRow["CONFIRM_ON_DATE"] != null && dataRow["CONFIRM_ON_DATE"].ToString().Trim() != "")
					{
						try {
							_CONFIRM_ON_DATE = System.Convert.ToDateTime(dataRow["CONFIRM_ON_DATE"]);
						} catch (Exception CONFIRM_ON_DATE_err) {
							throw new System.Exception("EMPLOYEE.CONFIRM_ON_DATE variable data error. Payrollmain.cs(ln:10312). " + CONFIRM_ON_DATE_err.Message);
						}
					}
					else
						_CONFIRM_ON_DATE = System.DateTime.Parse("01/01/1900");
					//***************
					if(dataRow["CONFIRM_DUE_DATE"] != null && dataRow["CONFIRM_DUE_DATE"].ToString().Trim() != "")
					{
						try {
							_CONFIRM_DUE_DATE = System.Convert.ToDateTime(dataRow["CONFIRM_DUE_DATE"]);
						} catch (Exception CONFIRM_DUE_DATE_err) {
							throw new System.Exception("EMPLOYEE.CONFIRM_DUE_DATE variable data error. Payrollmain.cs(ln:10326). " + CONFIRM_DUE_DATE_err.Message);
						}
					}
					else
						_CONFIRM_DUE_DATE = System.DateTime.Parse("01/01/1900");
					_SECTION_CODE = dataRow["SECTION_CODE"].ToString().Trim();
					// The CompareTo(string.Empty) != 0 test is the same blank check used
					// elsewhere. Here the trimmed text rather than the raw cell is converted, so "
					// 1.5 " gives 1.5.
					if(dataRow["BONUS_FACTOR"] != null && dataRow["BONUS_FACTOR"].ToString().Trim().CompareTo(string.Empty) != 0)
					{
						try {
							_BONUS_FACTOR = Convert.ToDouble(dataRow["BONUS_FACTOR"].ToString().Trim());
						} catch (Exception BONUS_FACTOR_err) {
							throw new Exception("EMPLOYEE.BONUS_FACTOR variable data error. Payrollmain.cs(ln:10342). " + BONUS_FACTOR_err.Message);
						}
					}
					else
						_BONUS_FACTOR = 0;
					//***************
					if(dataRow["FWL1TOFWL2"] != null && dataRow["FWL1TOFWL2"].ToString().Trim() != "")
						_FWL1TOFWL2 = dataRow["FWL1TOFWL2"].ToString();
					else
						_FWL1TOFWL2 = "";
					//***************
					if(dataRow["FWLCHGDATE"] != null && dataRow["FWLCHGDATE"].ToString().Trim() != "")
					{
						// FWLCHGDATE follows the same date rule as the other date columns, so a
						// blank cell leaves the change date at 01/01/1900.
						try {
							_FWLCHGDATE = System.Convert.ToDateTime(dataRow["FWLCHGDATE"]);
						} catch (Exception FWLCHGDATE_err) {
							throw new System.Exception("EMPLOYEE.FWLCHGDATE variable data error. Payrollmain.cs(ln:10361). " + FWLCHGDATE_err.Message);
						}
					}
					else
						_FWLCHGDATE = System.DateTime.Parse("01/01/1900");
					//***************
					if(!string.IsNullOrEmpty(dataRow["BENEFIT_SCHEME"].ToString()))
						_BENEFIT_SCHEME = dataRow["BENEFIT_SCHEME"].ToString();
					else
						_BENEFIT_SCHEME = "";
					//***************
					if(!string.IsNullOrEmpty(dataRow["EMPLOYER_CPF_REF"].ToString()))
						_EMPLOYER_CPF_REF = dataRow["EMPLOYER_CPF_REF"].ToString();
					else
						_EMPLOYER_CPF_REF = "";
					//***************
					if(!string.IsNullOrEmpty(dataRow["IS_CHG_FUND"].ToString()))
						_IS_CHG_FUND = dataRow["IS_CHG_FUND"].ToString();
					else
						_IS_CHG_FUND = "";
					//***************
					if(!string.IsNullOrEmpty(dataRow["REASON_TERMINATE_CODE"].ToString()))
						_REASON_TERMINATE_CODE = dataRow["REASON_TERMINATE_CODE"].ToString();
					else
						_REASON_TERMINATE_CODE = "";
					//***************
					TaxRefund = dataRow["TAX_REFUND"].ToString();
                    //***************
                    if (dataRow["RETIRE_AGE_DATE"] != null && dataRow["RETIRE_AGE_DATE"].ToString().Trim() != "")
                    {
                        try
                        {
                            // RetiredAgeDate follows the same rule: blank becomes 01/01/1900 and
                            // an unparseable value raises a wrapped Exception naming
                            // RETIRE_AGE_DATE.
                            RetiredAgeDate = Convert.ToDateTime(dataRow["RETIRE_AGE_DATE"]);
                        }
                        catch (Exception RETIRE_AGE_err)
                        {
                            throw new System.Exception("EMPLOYEE.RETIRE_AGE_DATE variable data error. Payrollmain.cs(ln:11675). " + RETIRE_AGE_err.Message);
                        }
                    }
                    else
                        RetiredAgeDate = System.DateTime.Parse("01/01/1900");
                    //***************
                }
				else
				{
					// EMPLOYEE
					_EMPCODE = "";
					// Without an EMP_NO, each employee field listed here is reset to a fixed
					// default. _IS_SEMI_MTH resets to "F" and _PAY_GROUP to "STD" rather than to
					// empty text.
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
					_REASON_TERMINATE_CODE = "";
					TaxRefund = string.Empty;
				}
				//**************************************
				cEMPSERV = new _EMPSERV(CONNECTIONS, TRANSACTIONS);
				// The service record is queried only for a non-empty code, keyed by an empty first
				// argument, EMPCODE and PERIOD. A hit supplies department, cost centre, company,
				// grade and category, and the company becomes _COMPANYCODE for the country lookup.
				if ((_EMPCODE != null) && _EMPCODE != "" && cEMPSERV.LoadByKey("", EMPCODE, PERIOD))
				{
					_DEPARTMENT = cEMPSERV.DEPARTMENT.Trim();
					_COSTCENTER = cEMPSERV.COST_CENTRE.Trim();
					_COMPANY = cEMPSERV.COMPANY.Trim();
					_GRADE_CODE = cEMPSERV.GRADE.Trim();
					_CATEGORY = cEMPSERV.CATEGORY.Trim();
					_COMPANYCODE = _COMPANY;
				}
				else
				{
					// On a miss or an empty code every organisation field becomes the text "NONE".
					// Since that text is non-empty, the company-country lookup below still runs
					// with "NONE" as the company code.
					_COMPANYCODE = "NONE";
					_DEPARTMENT = "NONE";
					_COSTCENTER = "NONE";
					_COMPANY = "NONE";
					_GRADE_CODE = "NONE";
                    _CATEGORY = "NONE";
                    _COMPANYCODE = "NONE";
                }
				cEMPSERV = null;
				//**************************************
				if(_COMPANYCODE != "" && _COMPANYCODE != null)
				{
					_COMPANIES_COUNTRIES cCOMPANIES_COUNTRIES;
					cCOMPANIES_COUNTRIES = new _COMPANIES_COUNTRIES(CONNECTIONS, TRANSACTIONS);
					// The lookup is keyed by COMPANYCODE and COUNTRY, and Rewind runs before
					// PROFILECODE is read, as in the SDF lookup below. A miss gives the profile
					// "DEFAULT".
					if(cCOMPANIES_COUNTRIES.LoadByKey(COMPANYCODE, COUNTRY))
					{
						cCOMPANIES_COUNTRIES.Rewind();
						_PROFILECODE = cCOMPANIES_COUNTRIES.PROFILECODE.ToString().Trim();
					}
					else
						_PROFILECODE = "DEFAULT";
					cCOMPANIES_COUNTRIES = null;
				}
				else
					_PROFILECODE = "";
			// From here on the code sits outside the EMP_NO test and runs on every call, using
			// whatever _PROFILECODE the steps above left. An empty profile skips the parameter
			// load and takes the defaults.
			_PAYPARA1 cPAYPARA1;
			cPAYPARA1 = new _PAYPARA1(CONNECTIONS, TRANSACTIONS);
			// On a hit each setting is copied from the parameter record. CODE10 and ENABLE_CFUND
			// are checked before trimming and become empty when null; the other string settings
			// are trimmed directly.
			if((_PROFILECODE != null) && _PROFILECODE != "" && cPAYPARA1.LoadByKey(_PROFILECODE))
			{
				_HIRE_TERMINATE_PRORATE = cPAYPARA1.HIRE_TERMINATE_PRORATE.Trim();
				_HIRE_TRMT_FLATDAY = cPAYPARA1.HIRE_TRMT_FLATDAY;
				_IS_HIRE_TRMT_PRORATE = cPAYPARA1.IS_HIRE_TRMT_PRORATE.Trim();
				_MVC = cPAYPARA1.MVC.Trim();
				_SUBJECT_NPL = cPAYPARA1.SUBJECT_NPL.Trim();
				_AUDIT = cPAYPARA1.AUDIT;
				_CODE1 = cPAYPARA1.CODE1.Trim();
                _CODE10 = !string.IsNullOrEmpty(cPAYPARA1.CODE10) ? cPAYPARA1.CODE10.Trim() : "";
				_OT_CEILING_BASIC = cPAYPARA1.OT_CEILING_BASIC.Trim();
				_OT_CEILING_MAX = cPAYPARA1.OT_CEILING_MAX;
				_OT_CEILING_MIN = cPAYPARA1.OT_CEILING_MIN;
				_CODE6 = cPAYPARA1.CODE6.Trim();
				_CODE7 = cPAYPARA1.CODE7.Trim();
				_PREMIUM = cPAYPARA1.PREMIUM.ToString();
				_CP38_CODE = cPAYPARA1.CP38_CODE.Trim();
				_PRORATE_ALLW_FMLR = cPAYPARA1.PRORATE_ALLW_FMLR.Trim();
				_CODE15 = cPAYPARA1.CODE15.Trim();
				_CODE12 = cPAYPARA1.CODE12.Trim();
				_DEDUCT_MID_CPF = cPAYPARA1.DEDUCT_MID_CPF.Trim();
				_ISINCPREFIXS = cPAYPARA1.ISINCPREFIXS.Trim();
				_CODE4 = cPAYPARA1.CODE4.Trim();
				_CODE2 = cPAYPARA1.CODE2.Trim();
				_OEA_IRA = cPAYPARA1.OEA_IRA.Trim();
				_MSOMAX = cPAYPARA1.MSOMAX;
				_MSOADDMAX = cPAYPARA1.MSOADDMAX;
				_ADD_FUND = cPAYPARA1.ADDFUND.Trim();
				_IS_FIX_GRP = cPAYPARA1.IS_FIX_GRP.Trim();
				_IS_FIX_NPL = cPAYPARA1.IS_FIX_NPL.Trim();
				_SHF_AVG_MTH = cPAYPARA1.SHF_AVG_MTH;
				//***************
				_IS_PREMIUM_GRP = cPAYPARA1.IS_PREMIUM_GRP.Trim();
				_RESTDAY_OT = cPAYPARA1.RESTDAY_OT.Trim();
				_RESTDAY_FUND = cPAYPARA1.RESTDAY_FUND.Trim();
				_RESTDAY_NPL = cPAYPARA1.RESTDAY_NPL.Trim();
				_OT_HRS_CEILING = cPAYPARA1.OT_HRS_CEILING;
				_LINK_LEAVE = cPAYPARA1.LINK_LEAVE;
				_LINK_CLAIM = cPAYPARA1.LINK_CLAIM;
				_CODE5 = cPAYPARA1.CODE5.Trim();
				_IS_MALAYSIA_PAYROLL = cPAYPARA1.IS_MALAYSIA_PAYROLL.Trim();
				// Script running is enabled only when ENABLE_SC_INJECT trims to exactly "T"; any
				// other text leaves _SCRIPT_RUN false.
				_SCRIPT_RUN = cPAYPARA1.ENABLE_SC_INJECT.Trim() == "T";
				_ANNUALCODE = cPAYPARA1.ANNUALCODE.Trim();
				//***************
				_NVCROUND = cPAYPARA1.NVCROUND;
				_LOCAL_CURR_CODE = cPAYPARA1.LOCAL_CURR_CODE.Trim();
				DAYS_PER_USER = cPAYPARA1.CODE16.Trim() == string.Empty ? 0 : Convert.ToDouble(cPAYPARA1.CODE16);
				_IS_XMONTH = Convert.ToBoolean(cPAYPARA1.IS_XMONTH);
				//***************
				_PRORATE_ALLW_FMLRX = cPAYPARA1.PRORATE_ALLW_FMLRX.Trim();
				_ENABLE_CFUND = (cPAYPARA1.ENABLE_CFUND != null) ? cPAYPARA1.ENABLE_CFUND.Trim() : string.Empty;
				//***************
				_CUST_INCO_JST = cPAYPARA1.CUST_INCO_JST;
				_CUST_JOB_TITLE = cPAYPARA1.CUST_JOB_TITLE;
				_CUST_JKK_JHT_JKM = cPAYPARA1.CUST_JKK_JHT_JKM;
				_CUST_NO_JAMSOSEE = cPAYPARA1.CUST_NO_JAMSOSEE;
				_CUST_TAX_ADJ = cPAYPARA1.CUST_TAX_ADJ;
				_CUST_PRORATE_TAX = cPAYPARA1.CUST_PRORATE_TAX;
				_CODE8 = cPAYPARA1.CODE8;
				//***************
				SysTaxRefund = cPAYPARA1.TAX_REFUND;
				//***************
				IncoByMonthly = cPAYPARA1.INCO_BY_MONTHLY_YTD;
				// A blank TAX_REFUND in the profile forces TaxRefund to "Y", replacing the value
				// read from the employee row. A non-blank profile value leaves the employee's own
				// value in place.
				if (SysTaxRefund.Trim() == string.Empty)
					TaxRefund = "Y";
			}
			else
			{
				// Without a profile code or a matching record, the settings listed here fall back
				// to empty text, 0 or false. TaxRefund keeps the value set in the employee block,
				// because only SysTaxRefund is cleared here.
				_HIRE_TERMINATE_PRORATE = "";
				_HIRE_TRMT_FLATDAY = 0; //02022004 FOR DAYS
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
				//*******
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
				_ANNUALCODE = "";
				//********
				_NVCROUND = 0;
				_LOCAL_CURR_CODE = "";
				_ENABLE_CFUND = string.Empty;
				_IS_XMONTH = false;
				//********
				_PRORATE_ALLW_FMLRX = "";
				//********
				_CUST_INCO_JST = "";
				_CUST_JOB_TITLE = "";
				_CUST_JKK_JHT_JKM = "";
				_CUST_NO_JAMSOSEE = "";
				_CUST_TAX_ADJ = "";
				_CUST_PRORATE_TAX = "";
				//********
				SysTaxRefund = "";
			}
			cPAYPARA1 = null;
			//*******
			_SDF cSDF;
			cSDF = new _SDF(CONNECTIONS, TRANSACTIONS);
			int period;
			period = 1900;
			// period starts at 1900 and is replaced only when lib.isNumeric accepts PERIOD as an
			// integer. If Convert.ToInt32 then fails, for example on a value too large for an int,
			// the error is rewrapped naming PERIOD.
			if(lib.isNumeric(PERIOD, System.Globalization.NumberStyles.Integer))
			{
			    try
			    {
				    period = Convert.ToInt32(PERIOD);
			    }
				catch(Exception PERIOD_err)
				{
					throw new System.Exception("PERIOD variable data error. Payrollmain.cs(ln:10592). " + PERIOD_err.Message);
				}
			}
			// The ceiling record is keyed by the numeric period and read after Rewind. Without a
			// match, the percentage, maximum and minimum ceilings are all 0.
			if(cSDF.LoadByKey(period))
			{
				cSDF.Rewind();
				_SDFCEILING_PERCENT = cSDF.SDF;
				_SDFCEILING_AMOUNT = cSDF.SDF_MAX;
				_SDFMIN_AMOUNT = cSDF.SDF_MIN;
			}
			else
			{
				_SDFCEILING_PERCENT = 0;
				_SDFCEILING_AMOUNT = 0;
				_SDFMIN_AMOUNT = 0;
			}
			cSDF = null;
		}

        /// <summary>
        /// Returns true only when rows from the non-end cycles exist for PERIOD, the instance's
        /// EMPCODE and TRIAL, and the end-cycle query then finds none. An empty non-end query or an
        /// existing end-cycle row both give false.
        /// </summary>
        public bool ReconcileEntries(string EMP_NO, string PERIOD, char TRIAL)
		{
			_P_HTRX cP_HTRX = new _P_HTRX(CONNECTIONS, TRANSACTIONS);


			if (cP_HTRX.LoadByKeyAllCycleExceptEnd(PERIOD, EMPCODE, TRIAL))
			{
                // The same object serves both queries, so any rows from the first load are cleared
                // before the end-cycle query runs.
                if (cP_HTRX.RowCount > 0)
                    cP_HTRX.ClearDataSet();
				if(!cP_HTRX.LoadByKeyEnd(PERIOD, EMPCODE, TRIAL))
				{
                    return true;
				}
				else
				{
				    return false;
				}
			}
			else
			{
				return false;
			}
        }

        /// <summary>
        /// Recomputes one employee's basic pay and then the fund transaction from the row dr. The
        /// steps run in a fixed order because each one reads fields that the earlier steps fill.
        /// </summary>
        public void ReconcileTransactions(System.Data.DataRow dr)
        {
            // These four calls must come first: they load the global transaction fields, convert
            // the FWL/PR code, load the basic record according to _RELOADBASIC and update its
            // headers before Basic is configured.
            GetGlobalPayTrx_var(dr);
            Convert_FWL_PR_Code();
            GetEmployeeBasic(_RELOADBASIC);
            UpdateBasicHeaders();

            //************************ BASIC CALCULATION ***************
            BASICSTART = DateTime.Now;

            // Basic receives the profile, batch, script and trial settings before
            // ReconcileTransaction runs, and its resulting MODIFYBASESALARY is copied back for the
            // fund step.
            Basic.PROFILECODE = _PROFILECODE;
            Basic.RELOADBASIC = _RELOADBASIC;
            Basic.BATCH_GROUP = _BATCH_GROUP;
            Basic.SCRIPT_RUN = _SCRIPT_RUN;;  
            Basic.TRIAL_RUN = _TRIAL_RUN;
            Basic.ReconcileTransaction(_CTYPE, EMPSTATUS);
            MODIFYBASESALARY = Basic.MODIFYBASESALARY;


            BASICEND = DateTime.Now;

            //************************ NBONUSWAGE COMPUTATION ***************
            NBONUSWAGE = 0;
            // The null-or-empty guard keeps Substring(0, 1) from throwing on an empty PAY_TYPE. A
            // type starting with neither "H" nor "D", such as "M", passes the adjusted salary to
            // Cpf.BASESALARY when Basic reports a full-month increment; otherwise BASESALARY is
            // left untouched.
            if (!string.IsNullOrEmpty(PAY_TYPE) && PAY_TYPE.Length > 0 && 
                    PAY_TYPE.Substring(0, 1) != "H" && PAY_TYPE.Substring(0, 1) != "D" && Basic.FULL_MONTH_INCREMENTED)
            {
                Cpf.BASESALARY = MODIFYBASESALARY;
            }

            //************************ CPF COMPUTATION ***************
            CPFORDWAGE = 0; CPFWAGE = 0;
            // Work days, overtime, rest-day, shift-allowance and days-per-month inputs are zeroed
            // so nothing left on Cpf from an earlier employee is reused.
            Cpf.NWORKDAY = 0;
            // Wages are rounded to 2 decimals with MidpointRounding.AwayFromZero, so 0.125 becomes
            // 0.13 and -0.125 becomes -0.13. The default banker's rounding would give 0.12
            // instead.
            Cpf.NCPFWAGE = Math.Round(_CPFWAGE, 2, MidpointRounding.AwayFromZero);
            Cpf.NCPFAWWAGE = Math.Round(_CPFAWWAGE, 2, MidpointRounding.AwayFromZero);
            Cpf.NCPFORDWAGE = Math.Round(_CPFORDWAGE, 2, MidpointRounding.AwayFromZero);
            Cpf.NMSOWAGE = Math.Round(_NMSOWAGE, 2, MidpointRounding.AwayFromZero);
            Cpf.MODIFYBASESALARY = Math.Round(Basic.MODIFYBASESALARY, 2, MidpointRounding.AwayFromZero);
            Cpf.NACCUMNVC = Math.Round(Basic.NACCUMNVC, 2, MidpointRounding.AwayFromZero);
            Cpf.NTOTAL_OT = 0;
            Cpf.NTOTAL_RD = 0;
            Cpf.NTOTAL_SHIFTALLOWANCE = 0;
            Cpf.DAYSWORKPERMONTH = 0;
            // The batch, mode, profile, fund-change and rate settings are copied onto Cpf from
            // this instance's fields, several of them filled by StoreProfileParams.
            Cpf.BATCH_GROUP = _BATCH_GROUP;
            Cpf.SCRIPT_RUN = _SCRIPT_RUN;
            Cpf.TRIAL_RUN = _TRIAL_RUN;
            Cpf.PROFILECODE = _PROFILECODE;
            Cpf.CODE5 = _CODE5;
            Cpf.FWL1TOFWL2 = _FWL1TOFWL2;
            Cpf.FWLCHGDATE = _FWLCHGDATE;
            Cpf.ENABLE_CFUND = _ENABLE_CFUND;
            Cpf.RELOADBASIC = _RELOADBASIC;
            Cpf.SALARYMODE = _SALARYMODE;
            Cpf.RECALC = _RECALC;
            Cpf.ISENCRYPT = ISENCRYPT;
            Cpf.dExemptedAmount = dExemptedAmount;
            Cpf.IsUse2024Rate = IsUse2024Rate; 
            Cpf.TaxableIncomeRoundingOff = TaxableIncomeRoundingOff;
            // GeneratePayTransaction runs last, so every assignment to Cpf above is already in
            // place when it uses them.
            Cpf.GeneratePayTransaction(_CTYPE);
        }
    }
}
