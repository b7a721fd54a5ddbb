/*
 * Business layer behind the payroll maintenance screens. It loads an employee's pay header and
 * per-period pay transaction rows, saves edited, recalculated or reset rows with field-level audit
 * entries, and adjusts fund contribution rows. It also builds report data sets for overtime rates,
 * leave encashment, MediSave and reimbursements. Most public methods share the inherited dbconn
 * field: when it is null the method opens its own connection, and for writes its own transaction,
 * then commits or rolls back, closes it and sets dbconn back to null; when it is already set the
 * method works inside the caller's connection and transaction. That is how the two save methods
 * pull GetExChangeRate, LoadDataForAudit and the Audit* writers into one transaction, so a failure
 * also discards the audit rows. Exchange rates for a period are read once and resolved in memory
 * by GetExRateByCurrency.
 */
using System.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// Connection state lives in the inherited dbconn, so one instance serves one call sequence at
    /// a time. A method that finds dbconn null sets it for the length of its own work and clears it
    /// in finally. Country-specific branches key off accesstoken.Country values such as SINGAPORE,
    /// MALAYSIA and INDONESIA, so this class is used beyond the country in its name.
    /// </summary>
    public class SingaporePayEngineBAL : BaseBAL, ISingaporePayEngineBAL
    {
        /// <summary>
        /// With this constructor each method opens and closes its own connection whenever it finds
        /// dbconn null.
        /// </summary>
        public SingaporePayEngineBAL()
        { }

        /// <summary>
        /// Passes the caller's connection to the base class. When that leaves dbconn set, the
        /// methods below run on it and leave opening, committing and closing to the caller.
        /// </summary>
        public SingaporePayEngineBAL(DbConnect dbconnect) : base(dbconnect) { }

        /// <summary>
        /// Returns one ExRateData per exchange-rate row that the DAL returns for obj, or an empty
        /// list. TRANSACT_CURR comes from CURR, CONTRACT_CURR from EXCODE, and the rate from
        /// EX_RATE. GetExRateByCurrency later searches this list by CONTRACT_CURR and
        /// TRANSACT_CURR, so these two columns decide which lookups hit.
        /// </summary>
        public List<ExRateData> GetExChangeRate(ExRateData obj, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dt = new DataTable();
            List<ExRateData> strsqrate = new List<ExRateData>();
            ExchangeRateDAL dalexrate = new ExchangeRateDAL();
            // islocal records whether this call created the connection. Only then does finally
            // close it and reset dbconn, so a connection supplied by a caller stays open for the
            // caller's next step.
            bool islocal = false;

            try
            {
                if (dbconn == null)
                {
                    islocal = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);

                }

                // The caller's obj is the query here; obj is then reassigned to a fresh item per
                // row, which leaves the caller's reference unchanged.
                dt = dalexrate.GetRateByPeriod(obj, dbconn);

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // A new instance per row is needed because the list stores references;
                        // reusing one object would make every entry show the last row.
                        obj = new ExRateData();

                        obj.TRANSACT_CURR = dt.Rows[i]["CURR"].ToString().Trim();
                        obj.CONTRACT_CURR = dt.Rows[i]["EXCODE"].ToString().Trim();
                        if (dt.Rows[i]["EX_RATE"].ToString().Trim() == string.Empty)
                            obj.EXCHANGE_RATE = 0;
                        else
                            obj.EXCHANGE_RATE =
                            Convert.ToDouble(dt.Rows[i]["EX_RATE"]);

                        strsqrate.Add(obj);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Closing only when islocal is set means a caller's connection, and any
                // transaction it carries, survives this read.
                if (islocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return strsqrate;
        }

        /// <summary>
        /// Builds the employee header for the pay record editor: master fields, derived fund class,
        /// age, work and paid type, hide-wage flag, other processed cycles, system parameters, lock
        /// state, OEA_IRA and, for one custom company key, the tax adjust flag. objQuery.Country is
        /// overwritten twice along the way, first with Country and later with LoginCountry, so the
        /// caller's query object comes back changed.
        /// </summary>
        public EmployeeData LoadEmpInfoByEmpNo(EmployeeQueryItem objQuery, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            DataTable dt = new DataTable();
            EmployeeDAL employeeDAL = new EmployeeDAL();
            PayGroupTrxDAL PainTRXDAL = new PayGroupTrxDAL();
            PHtrxDAL pHtrxDAL = new PHtrxDAL();
            PayPara1DAL Payparal1DAL = new PayPara1DAL();
            EmployeeData objEmployee = new EmployeeData();
            bool islocal = false;

            try
            {


                // An existing connection only receives the token's IsEncrypt value. A new one
                // receives it before OpenConnection so the setting applies to that open.
                if (dbconn != null)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;

                if (dbconn == null)
                {
                    islocal = true;

                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;

                    dbconn.OpenConnection(token);
                }

                // The employee lookup is made with the token's Country, which decides the
                // Malaysian-only columns read further down.
                objQuery.Country = accesstoken.Country;
                dt = employeeDAL.GetEmployeeInformationByEmpNoForDisplay(objQuery, dbconn);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Rows are copied in turn, so when several rows come back the last row's
                    // non-null values win. DBNull columns keep whatever EmployeeData set by
                    // default.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (!DBNull.Value.Equals(dt.Rows[i]["EMP_NO"]))
                        {
                            objEmployee.EMP_NO = dt.Rows[i]["EMP_NO"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["EMP_NAME"]))
                        {
                            objEmployee.EMP_NAME = dt.Rows[i]["EMP_NAME"].ToString().Trim();
                        }

                        if (!DBNull.Value.Equals(dt.Rows[i]["CATEGORY_CODE"]))
                        {
                            objEmployee.CATEGORY_CODE = dt.Rows[i]["CATEGORY_CODE"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["COMPANYCODE"]))
                        {
                            objEmployee.COMPANYCODE = dt.Rows[i]["COMPANYCODE"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["COST_CENTRE_CODE"]))
                        {
                            objEmployee.COST_CENTRE_CODE = dt.Rows[i]["COST_CENTRE_CODE"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["DEPARTMENT_CODE"]))
                        {
                            objEmployee.DEPARTMENT_CODE = dt.Rows[i]["DEPARTMENT_CODE"].ToString().Trim();
                        }

                        if (!DBNull.Value.Equals(dt.Rows[i]["EMPLOYER_CPF_REF"]))
                        {
                            objEmployee.EMPLOYER_CPF_REF = dt.Rows[i]["EMPLOYER_CPF_REF"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["FCURR_CODE"]))
                        {
                            // FCURR_CODE becomes the contract currency of the embedded ExRateData.
                            // LOCAL_CURR is filled later from the system parameter rows.
                            objEmployee.ExRateData.CONTRACT_CURR = dt.Rows[i]["FCURR_CODE"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["IS_SEMI_MTH"]))
                        {
                            objEmployee.IS_SEMI_MTH = dt.Rows[i]["IS_SEMI_MTH"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["PAY_GROUP"]))
                        {
                            objEmployee.PAY_GROUP = dt.Rows[i]["PAY_GROUP"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["PAY_TYPE"]))
                        {
                            objEmployee.PAY_TYPE = dt.Rows[i]["PAY_TYPE"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["FUND_LEVY"]))
                        {
                            objEmployee.FUND_LEVY = dt.Rows[i]["FUND_LEVY"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["TERMINATION_DATE"]))
                        {
                            // Dates are converted through their string form, so a value that does
                            // not parse as a date in the current culture throws and aborts the
                            // load.
                            objEmployee.TERMINATION_DATE = Convert.ToDateTime(dt.Rows[i]["TERMINATION_DATE"].ToString().Trim());
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["DOB"]))
                        {
                            objEmployee.DOB = Convert.ToDateTime(dt.Rows[i]["DOB"].ToString().Trim());
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["HIRED_DATE"]))
                        {
                            objEmployee.HIRED_DATE = Convert.ToDateTime(dt.Rows[i]["HIRED_DATE"].ToString().Trim());
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["LAST_PAYMENT_DATE"]))
                        {
                            objEmployee.LAST_PAYMENT_DATE = Convert.ToDateTime(dt.Rows[i]["LAST_PAYMENT_DATE"].ToString().Trim());
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["PR_APPROVE_DATE"]))
                        {
                            objEmployee.PR_APPROVE_DATE = Convert.ToDateTime(dt.Rows[i]["PR_APPROVE_DATE"].ToString().Trim());
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["IS_CHG_FUND"]))
                        {
                            objEmployee.IS_CHG_FUND = dt.Rows[i]["IS_CHG_FUND"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["BASIC_SALARY"]))
                        {

                            objEmployee.BASIC_SALARY = dt.Rows[i]["BASIC_SALARY"].ToString() == string.Empty ? 0 : Convert.ToDouble(dt.Rows[i]["BASIC_SALARY"]);
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["RFUND_CODE1"]))
                        {

                            objEmployee.FUND_CODE1 = dt.Rows[i]["RFUND_CODE1"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["RFUND_CODE2"]))
                        {

                            objEmployee.FUND_CODE2 = dt.Rows[i]["RFUND_CODE2"].ToString().Trim();
                        }
                        // Must run after PR_APPROVE_DATE is read for this row, because
                        // GetFundClass uses it to split PR into PR1, PR2 or PR3. FUND_LEVY must be
                        // non-null here because it is trimmed, and objQuery.Period must be a
                        // yyyyMM string.
                        objEmployee.FUND_LEVY = GetFundClass(objEmployee.FUND_LEVY.Trim(), objEmployee.PR_APPROVE_DATE, objQuery.Period);
                        // Malaysian payroll also needs SOCSO, EIS, tax category and dependent
                        // child values. These four columns are read without a DBNull check, so
                        // they are expected in the Malaysian result set.
                        if (accesstoken.Country == "MALAYSIA")
                        {
                            objEmployee.SOCSO_CLASS = dt.Rows[i]["SOCSO_CLASS"].ToString().Trim();
                            objEmployee.EIS_CLASS = dt.Rows[i]["EIS_CLASS"].ToString().Trim();
                            objEmployee.TAX_CATEGORY = dt.Rows[i]["TAX_CATEGORY"].ToString().Trim();
                            objEmployee.DEPENDENT_CHILD = dt.Rows[i]["DEPENDENT_CHILD"].ToString().Trim();
                            // Stored class digits become labels: 1 becomes FIRST, 2 becomes
                            // SPECIAL and 3 becomes NONE. Any other value is left as read, and
                            // EIS_CLASS follows the same mapping just below.
                            if (objEmployee.SOCSO_CLASS == "1") objEmployee.SOCSO_CLASS = "FIRST";
                            else if (objEmployee.SOCSO_CLASS == "2") objEmployee.SOCSO_CLASS = "SPECIAL";
                            else if (objEmployee.SOCSO_CLASS == "3") objEmployee.SOCSO_CLASS = "NONE";
                            if (objEmployee.EIS_CLASS == "1") objEmployee.EIS_CLASS = "FIRST";
                            else if (objEmployee.EIS_CLASS == "2") objEmployee.EIS_CLASS = "SPECIAL";
                            else if (objEmployee.EIS_CLASS == "3") objEmployee.EIS_CLASS = "NONE";
                        }


                        // The DOB is read again through its own query and dt now holds that
                        // result. Row 0 must exist, because the check below indexes it directly.
                        dt = employeeDAL.GetDOBByEmpNo(objQuery.EmpNo, dbconn);
                        double fAge = 0;
                        // A blank DOB or one in 1900 or earlier leaves AGE at 0, so placeholder
                        // dates do not produce ages in the hundreds.
                        if (dt.Rows[0]["DOB"] != null && dt.Rows[0]["DOB"].ToString().Trim() != string.Empty && Convert.ToDateTime(dt.Rows[0]["DOB"]).Year > 1900)
                        {
                            // Formatting to dd/MM/yyyy and parsing back with the invariant culture
                            // keeps only the calendar date of the DOB.
                            var txtDate = Convert.ToDateTime(dt.Rows[0]["DOB"]).ToString("dd/MM/yyyy");
                            DateTime date = DateTime.ParseExact(txtDate, "d/M/yyyy", CultureInfo.InvariantCulture);
                            // Age counts whole months from the birth month to the period month,
                            // both included, then divides by 12, and the day of month is ignored.
                            // For Period 202403 and DOB 15 Jul 1990: 3 + 2024*12 − (1990*12 + 7) =
                            // 404, plus 1 is 405, and 405 / 12 = 33.75.
                            fAge = Convert.ToInt32(objQuery.Period.Substring(4, 2)) + Convert.ToInt32(objQuery.Period.Substring(0, 4)) * 12 - (Convert.ToDateTime(date).Year * 12 + Convert.ToDateTime(date).Month);
                            fAge = fAge + 1;
                            fAge = fAge / 12;
                        }
                        objEmployee.AGE = fAge;

                        // PAY_TYPE and IS_SEMI_MTH are trimmed here, so they must have been filled
                        // from the row. They are turned into display codes such as DR-3 and SEMI
                        // MONTHLY.
                        objEmployee.WORK_TYPE = GetWorkType(objEmployee.PAY_TYPE.Trim());
                        objEmployee.PAID_TYPE = GetPaidType(objEmployee.IS_SEMI_MTH.Trim());
                    }
                }

                // Only query type Q changes IS_HIDE_WAGE: any returned row sets it true and an
                // empty result sets it false. Other query types leave the default.
                if (objQuery.HideWageQueryType == "Q")
                {
                    dt = employeeDAL.LoadHideWageEmployeeByEmpNo(objQuery, dbconn);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            objEmployee.IS_HIDE_WAGE = true;
                        }
                    }
                    else
                    {
                        objEmployee.IS_HIDE_WAGE = false;
                    }

                }

                dt = new DataTable();
                // The CYCLE codes of every returned row are concatenated into one string, for
                // example rows B and S give BS.
                dt = pHtrxDAL.GetOtherCycle(objQuery, dbconn);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        objEmployee.OTHER_CYCLE += dt.Rows[i]["CYCLE"].ToString().Trim();
                    }
                }

                dt = new DataTable();
                // System parameters are fetched by the login country, not the employee's country
                // used above. The Malaysian check further down still reads accesstoken.Country.
                objQuery.Country = accesstoken.LoginCountry;
                dt = Payparal1DAL.GetSystemParameterByEmpNoAndCountry(objQuery, dbconn);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (!DBNull.Value.Equals(dt.Rows[i]["LOCAL_CURR_CODE"]))
                        {
                            objEmployee.ExRateData.LOCAL_CURR = dt.Rows[i]["LOCAL_CURR_CODE"].ToString().Trim();
                        }

                        if (!DBNull.Value.Equals(dt.Rows[i]["CODE6"]))
                        {
                            objEmployee.CODE6 = dt.Rows[i]["CODE6"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["CODE5"]))
                        {
                            objEmployee.CODE5 = dt.Rows[i]["CODE5"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["RD_ROUND"]))
                        {
                            objEmployee.RD_ROUND = dt.Rows[i]["RD_ROUND"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["HIRE_TERMINATE_PRORATE"]))
                        {
                            objEmployee.HIRE_TERMINATE_PRORATE = dt.Rows[i]["HIRE_TERMINATE_PRORATE"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["IS_HIRE_TRMT_PRORATE"]))
                        {
                            objEmployee.IS_HIRE_TRMT_PRORATE = dt.Rows[i]["IS_HIRE_TRMT_PRORATE"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["ON_NPL"]))
                        {
                            objEmployee.ON_NPL = dt.Rows[i]["ON_NPL"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["ON_NPLHOUR"]))
                        {
                            objEmployee.ON_NPLHOUR = dt.Rows[i]["ON_NPLHOUR"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["ON_ABSENT"]))
                        {
                            objEmployee.ON_ABSENT = dt.Rows[i]["ON_ABSENT"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["ON_OT"]))
                        {
                            objEmployee.ON_OT = dt.Rows[i]["ON_OT"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["ON_SHF"]))
                        {
                            objEmployee.ON_SHF = dt.Rows[i]["ON_SHF"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["ON_RESTDAY"]))
                        {
                            objEmployee.ON_RESTDAY = dt.Rows[i]["ON_RESTDAY"].ToString().Trim();
                        }

                        if (accesstoken.Country == "MALAYSIA")
                            if (!DBNull.Value.Equals(dt.Rows[i]["GRP_ROUND"]))
                                objEmployee.GRP_ROUND = dt.Rows[i]["GRP_ROUND"].ToString().ToString();
                    }
                }

                // The period-wide lock is checked first. Only when the period is open is the
                // employee-specific lock consulted, so either lock makes ISLOCK true.
                objEmployee.ISLOCK = pHtrxDAL.GetLockPeriodValue(objQuery, dbconn);
                if (!objEmployee.ISLOCK)
                {
                    objEmployee.ISLOCK = pHtrxDAL.GetLockPeriodValueByEmpNo(objQuery.Cycle, objQuery.Period, objQuery.EmpNo, dbconn);
                }
                
                dt = new DataTable();
                Profile objProfile = new Profile();
                PayPara1DAL objPay1DAL = new PayPara1DAL();

                dt = new DataTable();
                objProfile.Code = objQuery.ProfileCode;
                // The profile is looked up by objQuery.ProfileCode, and only OEA_IRA from its
                // first row is used.
                dt = objPay1DAL.LoadAllProfileByProfileCode(objProfile, dbconn);

                if (dt != null && dt.Rows.Count > 0)
                {
                    objEmployee.Oea_Ira = dt.Rows[0]["OEA_IRA"].ToString().Trim();
                }

                // This extra lookup runs for one specific Customize_Company value. IsAdjustTax
                // then takes IS_ADJUST from the first matching income calculation row for this
                // employee, period and cycle.
                if (accesstoken.Customize_Company == "TORDALIO_ID")
                {
                    IncoCalcDAL incoCalcDAL = new IncoCalcDAL();
                    IncoCalc incoCalc = new IncoCalc();
                    incoCalc.Emp_No = objQuery.EmpNo;
                    incoCalc.Period = objQuery.Period;
                    incoCalc.Cycle = objQuery.Cycle;

                    dt = new DataTable();
                    dt = incoCalcDAL.Get(incoCalc, dbconn);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        objEmployee.IsAdjustTax = dt.Rows[0]["IS_ADJUST"].ToString().Trim();
                    }
                }
                dt.Dispose();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                employeeDAL = null;
                PainTRXDAL = null;
                pHtrxDAL = null;
                Payparal1DAL = null;
                objQuery = null;

                if (islocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return objEmployee;
        }

        /// <summary>
        /// Loads the pay transaction rows shown in the modify pay record grid for one employee,
        /// period and cycle, then derives display fields. It fills IS_FUND for NPL, absence and
        /// rest-day rows, the tax description and factor unit for allowances, and the OW and AW
        /// wages on the first row. The result always has at least one element, so callers can index
        /// [0] safely.
        /// </summary>
        public List<ModifyRecord> LoadModifyPayRecordDataByEmpNoAndPeriodAndCycle(EmployeeQueryItem objQuery, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            PHtrxDAL payHtrxDAL = new PHtrxDAL();
            PayparaRestDaySgDAL restdaySgDAL = new PayparaRestDaySgDAL();
            List<ModifyRecord> objModifyRecords = new List<ModifyRecord>();
            PayPara1DAL payPara1DAL = new PayPara1DAL();
            YTDEmployeeDAL yTDEmployeeDAL = new YTDEmployeeDAL();
            DataTable dtRestday = new DataTable();
            DataTable dtNpl = new DataTable();
            DataTable dtwages = new DataTable();
            bool islocal = false;



            try
            {

                if (dbconn != null)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;

                if (dbconn == null)
                {
                    islocal = true;

                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(token);
                }

                DataTable dtmodify = new DataTable();
                // reset_original reloads rows through GetPHtrxAll; any other row state uses the
                // employee, period and cycle query.
                if (objQuery.RowState == "reset_original")
                {
                    dtmodify = payHtrxDAL.GetPHtrxAll(objQuery, dbconn);

                }
                else
                {
                    dtmodify = payHtrxDAL.GetP_HtrxDataByEmpNoAndPeriodAndCycle(objQuery, dbconn);
                }

                if (dtmodify != null && dtmodify.Rows.Count > 0)
                {
                    // CollectionHelper.ConvertTo maps the table's columns onto ModifyRecord, so
                    // column names must match property names.
                    objModifyRecords =
                    CollectionHelper.ConvertTo<ModifyRecord>(dtmodify);
                }
                else
                {
                    // A single blank record stands in for an empty result. This keeps index 0
                    // valid for the grid and for the wage assignment at the end.
                    objModifyRecords.Add(new ModifyRecord());
                }

                // The rest-day, NPL and wage tables are loaded only for SINGAPORE. For other
                // countries they stay empty and the Singapore-only overrides below are skipped.
                if (accesstoken.Country == "SINGAPORE")
                {
                    dtRestday = restdaySgDAL.LoadRestDayByProflieCode(objQuery.ProfileCode, dbconn);
                    dtNpl = payPara1DAL.GetNplSetting(objQuery.ProfileCode, dbconn);
                    dtwages = yTDEmployeeDAL.GetOwAwWages(objQuery.EmpNo, objQuery.Period, objQuery.Cycle, dbconn);
                }

                for (int i = 0; i < objModifyRecords.Count; i++)
                {
                    // For NPL_DAY, NPL_HOUR and ABSENT rows the fund flag defaults from the last
                    // character of PAYCODE. A paycode ending in C or N gives O, and one ending in
                    // L or O gives A, for example a paycode ending in C is marked O. Other endings
                    // leave IS_FUND as loaded.
                    if (objModifyRecords[i].TRANSTYPE.Trim().ToUpper() == "NPL_DAY"
                        || objModifyRecords[i].TRANSTYPE.Trim().ToUpper() == "NPL_HOUR"
                        || objModifyRecords[i].TRANSTYPE.Trim().ToUpper() == "ABSENT")
                    {
                        if (objModifyRecords[i].PAYCODE.Trim() != string.Empty && objModifyRecords[i].PAYCODE.Substring(objModifyRecords[i].PAYCODE.Length - 1, 1) == "C")
                            objModifyRecords[i].IS_FUND = "O";

                        if (objModifyRecords[i].PAYCODE.Trim() != string.Empty && objModifyRecords[i].PAYCODE.Substring(objModifyRecords[i].PAYCODE.Length - 1, 1) == "L")
                            objModifyRecords[i].IS_FUND = "A";

                        if (objModifyRecords[i].PAYCODE.Trim() != string.Empty && objModifyRecords[i].PAYCODE.Substring(objModifyRecords[i].PAYCODE.Length - 1, 1) == "N")
                            objModifyRecords[i].IS_FUND = "O";

                        if (objModifyRecords[i].PAYCODE.Trim() != string.Empty && objModifyRecords[i].PAYCODE.Substring(objModifyRecords[i].PAYCODE.Length - 1, 1) == "O")
                            objModifyRecords[i].IS_FUND = "A";
                    }

                    // In Singapore the profile's NPL setting then overrides the suffix rule. A
                    // match on NPLCODE, ignoring case, sets IS_FUND from the setting, and if
                    // several rows match the last one wins.
                    if (accesstoken.Country == "SINGAPORE")
                    {
                        if (dtNpl != null && dtNpl.Rows.Count > 0)
                        {
                            if (objModifyRecords[i].TRANSTYPE.Trim().ToUpper() == "NPL_DAY"
                                || objModifyRecords[i].TRANSTYPE.Trim().ToUpper() == "NPL_HOUR"
                                || objModifyRecords[i].TRANSTYPE.Trim().ToUpper() == "ABSENT")
                            {
                                for (int j = 0; j < dtNpl.Rows.Count; j++)
                                {
                                    if (Convert.ToString(dtNpl.Rows[j]["NPLCODE"]).ToLower() == objModifyRecords[i].PAYCODE.ToLower().Trim())
                                    {
                                        objModifyRecords[i].IS_FUND = Convert.ToString(dtNpl.Rows[j]["IS_FUND"]);
                                    }
                                }
                            }
                        }

                        // Rest-day rows take both their fund flag and description from the
                        // profile's rest-day setting matched on RESTDAY_TYPE, ignoring case and
                        // spaces. Rows with no matching type keep their loaded values.
                        if (dtRestday != null && dtRestday.Rows.Count > 0)
                        {
                            if (objModifyRecords[i].TRANSTYPE.Trim().ToUpper() == "RESTDAY")
                            {
                                for (int j = 0; j < dtRestday.Rows.Count; j++)
                                {
                                    if (dtRestday.Rows[j]["RESTDAY_TYPE"].ToString().ToLower().Trim() == objModifyRecords[i].PAYCODE.ToLower().Trim())
                                    {
                                        objModifyRecords[i].IS_FUND = dtRestday.Rows[j]["RESTDAY_FUND"].ToString();
                                        objModifyRecords[i].DESCR = dtRestday.Rows[j]["RD_DESC"].ToString().Trim();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Outside Singapore no rest-day setting is loaded, so the paycode itself
                        // becomes the displayed description.
                        if (objModifyRecords[i].TRANSTYPE.Trim().ToUpper() == "RESTDAY")
                        {
                            objModifyRecords[i].DESCR = objModifyRecords[i].PAYCODE;
                        }
                    }

                    if (objModifyRecords[i].TRANSTYPE == "ALLOW")
                    {
                        // The tax description is looked up with objQuery.Country. Only SINGAPORE
                        // and INDONESIA produce text; any other value gives an empty description.
                        objModifyRecords[i].TAX_DESC = GetTaxDescription(objQuery.Country, objModifyRecords[i].IS_TAX);
                        // Allowance factor units are translated for display: O becomes H and A
                        // becomes D. Other codes are left unchanged.
                        if (objModifyRecords[i].FACTOR_UNIT == "O") 
                            objModifyRecords[i].FACTOR_UNIT = "H";
                        if (objModifyRecords[i].FACTOR_UNIT == "A") 
                            objModifyRecords[i].FACTOR_UNIT = "D";
                    }

                }

                if (dtwages != null && dtwages.Rows.Count > 0)
                {
                    if (dtwages.Rows[0]["CPFOWWAGE"].ToString() == string.Empty)
                        dtwages.Rows[0]["CPFOWWAGE"] = 0;
                    if (dtwages.Rows[0]["CPFAWWAGE"].ToString() == string.Empty)
                        dtwages.Rows[0]["CPFAWWAGE"] = 0;

                    objModifyRecords[0].CpfOwWage = Convert.ToDouble(dtwages.Rows[0]["CPFOWWAGE"]);
                    objModifyRecords[0].CpfAwWage = Convert.ToDouble(dtwages.Rows[0]["CPFAWWAGE"]);
                }

                dtmodify.Dispose();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                payHtrxDAL = null;
                if (islocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return objModifyRecords;
        }

        /// <summary>
        /// Returns a DataSet with a single table from the DAL, holding the processed employees for
        /// the period and cycle in objQuery.
        /// </summary>
        public DataSet LoadProcessedEmpNoAndNameByPeriodAndCycle(EmployeeQueryItem objQuery, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL objEmployeeDAL = new EmployeeDAL();
            DataSet ds = new DataSet();
            bool islocal = false;

            try
            {

                if (dbconn != null)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (dbconn == null)
                {
                    islocal = true;

                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(token);
                }
                ds.Tables.Add(objEmployeeDAL.GetProcessEmployeeByPeriodAndCycle(objQuery, dbconn));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                objEmployeeDAL = null;
                if (islocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Loads fund contribution rows for the employee, period and cycle in objQuery as
        /// ModifyRecord objects. As in the pay record loader, an empty result yields one blank
        /// record so index 0 always exists.
        /// </summary>
        public List<ModifyRecord> LoadUpdateFundContribution(EmployeeQueryItem objQuery, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            PHtrxDAL payHtrxDAL = new PHtrxDAL();
            List<ModifyRecord> objModifyRecords = new List<ModifyRecord>();
            bool islocal = false;

            try
            {

                if (dbconn != null)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (dbconn == null)
                {
                    islocal = true;

                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(token);
                }

                DataTable dt = payHtrxDAL.GetCpfContributionByEmpNoAndPeriodAndCycle(objQuery, dbconn);

                if (dt != null && dt.Rows.Count > 0)
                {
                    objModifyRecords =
                    CollectionHelper.ConvertTo<ModifyRecord>(dt);
                }
                else
                {
                    objModifyRecords.Add(new ModifyRecord());
                }

                dt.Dispose();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                payHtrxDAL = null;
                if (islocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return objModifyRecords;
        }

        /// <summary>
        /// Saves the edited pay record grid for one employee, period and cycle. It runs in one
        /// transaction when it opens the connection itself. Every element must share the employee,
        /// period and cycle of newobj[0], which also supplies the batch, CPF reference, change-fund
        /// flag, row state, page name and recalculate flag. Rows are deleted, updated or inserted
        /// according to their state and transaction type, and audit entries are written by
        /// comparing against a snapshot taken before any change.
        /// </summary>
        public bool SaveModifyPayRecord(List<ModifyRecord> newobj, AccessTokenDB accesstoken)
        {
            bool iStatus = false;
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

            PHtrxDAL pHtrxDAL = new PHtrxDAL();
            ModifyRecord objModifyTemp = new ModifyRecord();
            ExRateData objExChange = new ExRateData();
            List<ExRateData> listExCode = new List<ExRateData>();
            List<ModifyRecord> objAudit = new List<ModifyRecord>();
            string Batch = "DEFAULT";
            string CPFRefrence = string.Empty;

            if (dbconn != null)
                dbconn.IsEncrypt = accesstoken.IsEncrypt;

            // A transaction is begun only when this method opens the connection. With a caller's
            // connection, commit and rollback are left to the caller.
            bool islocal = false;
            if (dbconn == null)
            {
                islocal = true;
                dbconn = new DbConnect();
                dbconn.IsEncrypt = accesstoken.IsEncrypt;
                dbconn.OpenConnection(token);
                dbconn.TransBegin();
            }

            try
            {

                // GET BATCH
                EmployeeQueryItem objQueryTemp = new EmployeeQueryItem();
                // The first element is the only source for the key, batch and CPF reference, so
                // newobj must not be empty.
                objQueryTemp.Period = newobj[0].PERIOD;
                objQueryTemp.EmpNo = newobj[0].EMP_NO;
                objQueryTemp.Cycle = newobj[0].CYCLE;
                Batch = newobj[0].BATCH_GROUP;
                CPFRefrence = newobj[0].CPFREFERENCE;

                // The audit snapshot is read before any delete or insert. The comparison loop at
                // the end needs the values as they were before this save.
                objAudit = LoadDataForAudit(objQueryTemp, "", accesstoken);
                EmployeeData objEmpData = new EmployeeData();

                // delete for change fund
                if (newobj[0].CHANGE_FUND)
                {
                    // When the change-fund flag is set, the fund rows for this employee, period,
                    // cycle and trial-run flag are removed through the DAL variant for the token's
                    // country. Other countries skip the delete.
                    if (accesstoken.Country == "MALAYSIA")
                        pHtrxDAL.DeleteChangeFundCodeMY(dbconn, newobj[0].EMP_NO, newobj[0].PERIOD, newobj[0].CYCLE, newobj[0].TRIAL_RUN);
                    else if (accesstoken.Country == "SINGAPORE")
                        pHtrxDAL.DeleteChangeFundCodeSG(dbconn, newobj[0].EMP_NO, newobj[0].PERIOD, newobj[0].CYCLE, newobj[0].TRIAL_RUN);
                    else if (accesstoken.Country == "INDONESIA")
                        pHtrxDAL.DeleteChangeFundCodeID(dbconn, newobj[0].EMP_NO, newobj[0].PERIOD, newobj[0].CYCLE, newobj[0].TRIAL_RUN);
                }

                // Reset replaces all rows: existing rows for the employee, period and cycle are
                // deleted, then each incoming record is inserted as-is. No currency conversion or
                // organisation codes are applied on this path.
                if (newobj[0].ROW_SATE.ToLower() == "reset_original")
                {
                    pHtrxDAL.DeleteAllDataByPeriodAndCycleAndEmpNo(objQueryTemp, dbconn);
                    for (int i = 0; i < newobj.Count; i++)
                    {
                        pHtrxDAL.InsertPhTrxAll(newobj[i], dbconn);
                    }
                }
                else
                {
                    // DELETING DATA FOR RECALCULATE
                    if (newobj[0].PAGE_NAME.ToUpper() == "RECAL")
                    {
                        // Recalculation starts from a cleared set of rows. The RECAL page always
                        // deletes them, and other pages delete only when IS_RECALCULATE is set.
                        pHtrxDAL.DeleteDataByPeriodAndCycleAndEmpNo(objQueryTemp, dbconn);
                    }
                    else
                    {
                        if (newobj[0].IS_RECALCULATE)
                        {
                            pHtrxDAL.DeleteDataByPeriodAndCycleAndEmpNo(objQueryTemp, dbconn);
                        }
                    }

                    EmployeeDAL employeeDAL = new EmployeeDAL();
                    EmployeeQueryItem objData = new EmployeeQueryItem();
                    objData.EmpNo = objQueryTemp.EmpNo;
                    objData.Period = objQueryTemp.Period;
                    // Organisation codes and the CPF reference come from the employee master for
                    // this period and are copied onto every written row below.
                    DataTable dt = employeeDAL.GetEmployeeInformationByEmpNo(objData, dbconn);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (!DBNull.Value.Equals(dt.Rows[i]["CATEGORY_CODE"]))
                            {
                                objEmpData.CATEGORY_CODE = dt.Rows[i]["CATEGORY_CODE"].ToString().Trim();
                            }
                            if (!DBNull.Value.Equals(dt.Rows[i]["COMPANYCODE"]))
                            {
                                objEmpData.COMPANYCODE = dt.Rows[i]["COMPANYCODE"].ToString().Trim();
                            }
                            if (!DBNull.Value.Equals(dt.Rows[i]["COST_CENTRE_CODE"]))
                            {
                                objEmpData.COST_CENTRE_CODE = dt.Rows[i]["COST_CENTRE_CODE"].ToString().Trim();
                            }
                            if (!DBNull.Value.Equals(dt.Rows[i]["DEPARTMENT_CODE"]))
                            {
                                objEmpData.DEPARTMENT_CODE = dt.Rows[i]["DEPARTMENT_CODE"].ToString().Trim();
                            }
                            // A CPF reference supplied on the first record takes precedence over
                            // the employer CPF reference in the master.
                            if (CPFRefrence != string.Empty)
                                objEmpData.EMPLOYER_CPF_REF = CPFRefrence;
                            else if (!DBNull.Value.Equals(dt.Rows[i]["EMPLOYER_CPF_REF"]))
                            {
                                objEmpData.EMPLOYER_CPF_REF = dt.Rows[i]["EMPLOYER_CPF_REF"].ToString().Trim();
                            }
                            if (!DBNull.Value.Equals(dt.Rows[i]["FCURR_CODE"]))
                            {
                                objEmpData.ExRateData.CONTRACT_CURR = dt.Rows[i]["FCURR_CODE"].ToString().Trim();
                            }
                        }
                    }
                    objData = null;
                    dt.Dispose();
                    employeeDAL = null;

                    objExChange.PERIOD = newobj[0].PERIOD;
                    // Rates for the period are loaded once and then resolved in memory for every
                    // row.
                    listExCode = GetExChangeRate(objExChange, accesstoken);

                    foreach (var item in newobj)
                    {
                        double EXCHANGE_RATE = 0;
                        double CV_AMT_EE = 0;

                        // Each row is copied into a fresh ModifyRecord, so only the fields set
                        // here and below reach the DAL.
                        objModifyTemp = new ModifyRecord();
                        objModifyTemp.ID = item.ID;
                        objModifyTemp.EMP_NO = item.EMP_NO;
                        objModifyTemp.PERIOD = item.PERIOD;
                        objModifyTemp.CYCLE = item.CYCLE;

                        // DELETE
                        if (item.ROW_SATE.ToLower() == "delete" && item.ID > 0)
                        {
                            // Only rows marked delete that already have a database ID are removed.
                            // New rows marked delete have nothing to remove.
                            pHtrxDAL.DeleteModifyPayRecordByID(objModifyTemp, dbconn);
                        }
                        else
                        {

                            // Rows without a paycode are skipped entirely, so blank grid lines are
                            // never written.
                            if (item.PAYCODE.Trim() == string.Empty)
                            {
                                continue;
                            }
                            objModifyTemp.PAYCODE = item.PAYCODE;
                            objModifyTemp.TRIAL_RUN = item.TRIAL_RUN;
                            objModifyTemp.SPLIT_AMT = item.SPLIT_AMT;
                            objModifyTemp.RATE = item.RATE;
                            objModifyTemp.NO = item.NO;
                            objModifyTemp.OT_TYPE = item.OT_TYPE;
                            objModifyTemp.DESCR = item.DESCR;
                            objModifyTemp.FREQUENCY = item.FREQUENCY;
                            objModifyTemp.TRANSTYPE = item.TRANSTYPE;
                            objModifyTemp.FCURR_CODE = item.FCURR_CODE;
                            objModifyTemp.SCURR_CODE = item.SCURR_CODE;
                            objModifyTemp.CURR_CODE = item.CURR_CODE;
                            objModifyTemp.AMT_EE = item.AMT_EE;

                            objModifyTemp.EXCHANGE_RATE = item.EXCHANGE_RATE;
                            // A rate entered on the row wins. A zero rate is looked up with
                            // FCURR_CODE as contract and SCURR_CODE as transaction currency. This
                            // value only feeds FAMOUNT_EE.
                            if (objModifyTemp.EXCHANGE_RATE == 0)
                                EXCHANGE_RATE = GetExRateByCurrency(listExCode, objModifyTemp.FCURR_CODE, objModifyTemp.SCURR_CODE);
                            else
                                EXCHANGE_RATE = objModifyTemp.EXCHANGE_RATE;

                            double Ex_rate = objModifyTemp.EXCHANGE_RATE;
                            // For allowances with no entered rate, the stored rate is looked up
                            // the other way round, with SCURR_CODE as contract and FCURR_CODE as
                            // transaction currency. Other transaction types keep the entered rate,
                            // which may be 0.
                            if (objModifyTemp.TRANSTYPE == "ALLOW" && objModifyTemp.EXCHANGE_RATE == 0)
                            {
                                Ex_rate = GetExRateByCurrency(listExCode, objModifyTemp.SCURR_CODE, objModifyTemp.FCURR_CODE);
                                objModifyTemp.EXCHANGE_RATE = Ex_rate;
                            }

                            // The conversion factor for CV_AMT_EE depends on direction: allowances
                            // convert from CURR_CODE to SCURR_CODE, and other types from
                            // SCURR_CODE to CURR_CODE. Equal codes give a factor of 1.
                            if (objModifyTemp.TRANSTYPE == "ALLOW")
                                CV_AMT_EE = GetExRateByCurrency(listExCode, objModifyTemp.CURR_CODE, objModifyTemp.SCURR_CODE);
                            else
                                CV_AMT_EE = GetExRateByCurrency(listExCode, objModifyTemp.SCURR_CODE, objModifyTemp.CURR_CODE);

                            // Both amounts scale AMT_EE. With AMT_EE 200, a factor of 0.75 gives
                            // CV_AMT_EE 150, and equal currencies give 200 for both amounts.
                            objModifyTemp.CV_AMT_EE = CV_AMT_EE * objModifyTemp.AMT_EE;
                            objModifyTemp.FAMOUNT_EE = EXCHANGE_RATE * objModifyTemp.AMT_EE;

                            // Both amounts are passed through FltRound with 2 decimals before they
                            // are stored.
                            decimal minValue1 = FltRound(Convert.ToDecimal(objModifyTemp.CV_AMT_EE), 2);
                            objModifyTemp.CV_AMT_EE = Convert.ToDouble(minValue1);

                            decimal minValue2 = FltRound(Convert.ToDecimal(objModifyTemp.FAMOUNT_EE), 2);
                            objModifyTemp.FAMOUNT_EE = Convert.ToDouble(minValue2);

                            // Every written row carries the batch and CPF reference from the first
                            // record. Just below, EXCHANGE_RATE is replaced with Ex_rate, the
                            // value from the reversed lookup.
                            objModifyTemp.BATCH_GROUP = Batch;
                            objModifyTemp.CPFREFERENCE = CPFRefrence;

                            // PASS PARAM FRM NEW OBJ
                            objModifyTemp.EXCHANGE_RATE = Ex_rate;

                            // The RECAL page writes only through the recalculate inserts, after
                            // the rows were cleared above. The ID is therefore not used to choose
                            // between update and insert.
                            if (newobj[0].PAGE_NAME == "RECAL")
                            {
                                objModifyTemp.DEPARTMENT = objEmpData.DEPARTMENT_CODE;
                                objModifyTemp.COSTCENTER = objEmpData.COST_CENTRE_CODE;
                                objModifyTemp.CATEGORY = objEmpData.CATEGORY_CODE;
                                objModifyTemp.COMPANY = objEmpData.COMPANYCODE;
                                objModifyTemp.CPFREFERENCE = objEmpData.EMPLOYER_CPF_REF;

                                // BASIC is stored as a WAGES row. After its type changes to WAGES,
                                // the ALLOW test below no longer matches, so it is inserted only
                                // once.
                                if (objModifyTemp.PAYCODE == "BASIC")
                                {
                                    objModifyTemp.TRANSTYPE = "WAGES";
                                    pHtrxDAL.InsertModifyRecrodRecalculate(objModifyTemp, dbconn);
                                }
                                if (objModifyTemp.TRANSTYPE == "ALLOW")
                                {
                                    pHtrxDAL.InsertModifyRecrodRecalculate(objModifyTemp, dbconn);
                                }

                                // NPL, absence, overtime, shift and rest-day rows go through the
                                // dedicated recalculate insert. Other types not handled above are
                                // not written on this page.
                                if (objModifyTemp.TRANSTYPE == "NPL_DAY" || objModifyTemp.TRANSTYPE == "NPL_HOUR"
                                    || objModifyTemp.TRANSTYPE == "ABSENT" || objModifyTemp.TRANSTYPE == "OVERTIME"
                                    || objModifyTemp.TRANSTYPE == "SHIFT" || objModifyTemp.TRANSTYPE == "RESTDAY")
                                {
                                    pHtrxDAL.InsertNpl_OT_RD_SFRecalCulate(objModifyTemp, dbconn);
                                }
                            }
                            else
                            {
                                // Outside the RECAL page, allowances choose between three writes:
                                // a recalculate insert when IS_RECALCULATE is set, an update when
                                // the row has an ID, and a plain insert otherwise.
                                if (objModifyTemp.TRANSTYPE == "ALLOW")
                                {
                                    // INSERT MANUALLY WITHOUT POPULATING THE DATA
                                    if (newobj[0].IS_RECALCULATE)
                                    {
                                        // During recalculation a BASIC allowance row becomes a
                                        // WAGES row only when its amount is positive. A zero or
                                        // negative BASIC row is skipped with continue.
                                        if (objModifyTemp.PAYCODE == "BASIC")
                                        {
                                            if (objModifyTemp.AMT_EE > 0)
                                                objModifyTemp.TRANSTYPE = "WAGES";
                                            else
                                                continue;
                                        }

                                        objModifyTemp.DEPARTMENT = objEmpData.DEPARTMENT_CODE;
                                        objModifyTemp.COSTCENTER = objEmpData.COST_CENTRE_CODE;
                                        objModifyTemp.CATEGORY = objEmpData.CATEGORY_CODE;
                                        objModifyTemp.COMPANY = objEmpData.COMPANYCODE;
                                        objModifyTemp.CPFREFERENCE = objEmpData.EMPLOYER_CPF_REF;
                                        pHtrxDAL.InsertModifyRecrodRecalculate(objModifyTemp, dbconn);
                                    }
                                    // UPDATE
                                    else if (objModifyTemp.ID > 0)
                                    {
                                        // An existing allowance row is updated in place, with the
                                        // current organisation codes and CPF reference from the
                                        // employee master.
                                        objModifyTemp.DEPARTMENT = objEmpData.DEPARTMENT_CODE;
                                        objModifyTemp.COSTCENTER = objEmpData.COST_CENTRE_CODE;
                                        objModifyTemp.CATEGORY = objEmpData.CATEGORY_CODE;
                                        objModifyTemp.COMPANY = objEmpData.COMPANYCODE;
                                        objModifyTemp.CPFREFERENCE = objEmpData.EMPLOYER_CPF_REF;
                                        pHtrxDAL.UpdateModifyRecord(objModifyTemp, dbconn);
                                    }
                                    // INSERT
                                    else
                                    {
                                        // A new allowance row gets a plain insert with the same
                                        // organisation codes.
                                        objModifyTemp.DEPARTMENT = objEmpData.DEPARTMENT_CODE;
                                        objModifyTemp.COSTCENTER = objEmpData.COST_CENTRE_CODE;
                                        objModifyTemp.CATEGORY = objEmpData.CATEGORY_CODE;
                                        objModifyTemp.COMPANY = objEmpData.COMPANYCODE;
                                        objModifyTemp.CPFREFERENCE = objEmpData.EMPLOYER_CPF_REF;
                                        pHtrxDAL.InsertModifyRecrod(objModifyTemp, dbconn);
                                    }
                                }

                                // UPDATE BASIC ONLY
                                else if (newobj[0].IS_RECALCULATE && objModifyTemp.ID > 0 && (objModifyTemp.PAYCODE == "BASIC" && objModifyTemp.TRANSTYPE == "WAGES"))
                                {
                                    // During recalculation an existing BASIC wages row is inserted
                                    // again rather than updated, because its previous copy was
                                    // removed by the delete at the start.
                                    objModifyTemp.DEPARTMENT = objEmpData.DEPARTMENT_CODE;
                                    objModifyTemp.COSTCENTER = objEmpData.COST_CENTRE_CODE;
                                    objModifyTemp.CATEGORY = objEmpData.CATEGORY_CODE;
                                    objModifyTemp.COMPANY = objEmpData.COMPANYCODE;
                                    objModifyTemp.CPFREFERENCE = objEmpData.EMPLOYER_CPF_REF;
                                    pHtrxDAL.InsertModifyRecrodRecalculate(objModifyTemp, dbconn);
                                }
                                // restrict update basic except for casual
                                else if (objModifyTemp.ID > 0 && (objModifyTemp.CYCLE != "E" && objModifyTemp.PAYCODE == "BASIC" && objModifyTemp.TRANSTYPE == "WAGES"))
                                {
                                    // Outside recalculation, existing BASIC wages rows are updated
                                    // only when the cycle is not E. For cycle E these rows are not
                                    // written.
                                    if (objModifyTemp.ID > 0)
                                    {
                                        objModifyTemp.DEPARTMENT = objEmpData.DEPARTMENT_CODE;
                                        objModifyTemp.COSTCENTER = objEmpData.COST_CENTRE_CODE;
                                        objModifyTemp.CATEGORY = objEmpData.CATEGORY_CODE;
                                        objModifyTemp.COMPANY = objEmpData.COMPANYCODE;
                                        objModifyTemp.CPFREFERENCE = objEmpData.EMPLOYER_CPF_REF;
                                        pHtrxDAL.UpdateModifyRecord(objModifyTemp, dbconn);
                                    }
                                }
                                // This check is separate from the chain above. The transaction
                                // types it lists never equal ALLOW or WAGES, so a row is written
                                // by at most one branch.
                                if (objModifyTemp.TRANSTYPE == "NPL_DAY" || objModifyTemp.TRANSTYPE == "NPL_HOUR"
                                    || objModifyTemp.TRANSTYPE == "ABSENT" || objModifyTemp.TRANSTYPE == "OVERTIME"
                                    || objModifyTemp.TRANSTYPE == "SHIFT" || objModifyTemp.TRANSTYPE == "RESTDAY")
                                {
                                    // NPL, absence, overtime, shift and rest-day rows are
                                    // re-inserted during recalculation, updated when they have an
                                    // ID, and otherwise inserted.
                                    if (newobj[0].IS_RECALCULATE)
                                    {
                                        objModifyTemp.DEPARTMENT = objEmpData.DEPARTMENT_CODE;
                                        objModifyTemp.COSTCENTER = objEmpData.COST_CENTRE_CODE;
                                        objModifyTemp.CATEGORY = objEmpData.CATEGORY_CODE;
                                        objModifyTemp.COMPANY = objEmpData.COMPANYCODE;
                                        objModifyTemp.BATCH_GROUP = Batch;
                                        objModifyTemp.CPFREFERENCE = objEmpData.EMPLOYER_CPF_REF;
                                        pHtrxDAL.InsertNpl_OT_RD_SFRecalCulate(objModifyTemp, dbconn);
                                    }
                                    else if (objModifyTemp.ID > 0)
                                    {
                                        pHtrxDAL.UpdateNpl_OT_RD_SF(objModifyTemp, dbconn);
                                    }
                                    else
                                    {
                                        pHtrxDAL.InsertNpl_OT_RD_SF(objModifyTemp, dbconn);
                                    }
                                }
                            }
                        }
                    }
                }

                // Audit entries are written for every page except RECAL. Because dbconn is still
                // set, each Audit* call joins this transaction instead of committing on its own.
                if (newobj[0].PAGE_NAME != "RECAL")
                {
                    Int32 i = 0;
                    for (i = 0; i < newobj.Count; i++)
                    {
                        List<ModifyRecord> strNewobj = new List<ModifyRecord>();
                        // A snapshot row matches when paycode, employee, period, cycle,
                        // transaction type and ID are all equal, so only rows that already existed
                        // find a match.
                        strNewobj = objAudit.FindAll(x => x.PAYCODE == newobj[i].PAYCODE && x.EMP_NO == newobj[i].EMP_NO
                        && x.PERIOD == newobj[i].PERIOD && x.CYCLE == newobj[i].CYCLE && x.TRANSTYPE == newobj[i].TRANSTYPE
                        && x.ID == newobj[i].ID);
                        // A match that is not being deleted is audited field by field; a delete of
                        // a stored row gets a DELETE entry.
                        if (strNewobj.Count > 0 && newobj[i].ROW_SATE != "delete")
                        {
                            AuditModifyRecordUpdate(newobj[i], strNewobj[0], accesstoken);
                        }
                        else if (newobj[i].ROW_SATE == "delete" && newobj[i].ID > 0)
                        {
                            AuditModifyRecordDelete(newobj[i], accesstoken);
                        }
                        else
                        {
                            // New or unmatched BASIC rows are audited against the stored WAGES
                            // row, since BASIC is saved under that type.
                            if (newobj[i].PAYCODE == "BASIC")
                            {
                                // DEGRADATION DETECTION CODE 
                                strNewobj = objAudit.FindAll(x => x.PAYCODE == newobj[i].PAYCODE && x.EMP_NO == newobj[i].EMP_NO
                                 && x.PERIOD == newobj[i].PERIOD && x.CYCLE == newobj[i].CYCLE && x.TRANSTYPE == "WAGES");
                                // Turning the adjust-basic flag from T to blank or F logs a reset
                                // entry first. This is checked only when the first record is also
                                // BASIC.
                                if (strNewobj.Count > 0 && strNewobj[0].ADJ_BASIC == "T" && (newobj[i].ADJ_BASIC == "" || newobj[i].ADJ_BASIC == "F") && newobj[0].PAYCODE == "BASIC")
                                {

                                    AuditModifyRecorReset(newobj[i], accesstoken);

                                }
                                if (strNewobj.Count > 0)
                                {
                                    AuditModifyRecordUpdate(newobj[i], strNewobj[0], accesstoken);
                                }
                            }
                            else if (newobj[i].PAYCODE != string.Empty && newobj[i].PAYCODE != "BASIC")
                            {
                                // Any other unmatched, non-blank paycode is logged as an insert.
                                AuditModifyRecordInsert(newobj[i], accesstoken);
                            }
                        }
                    }
                }

                // Commit happens only after all writes and audit entries succeeded. Any exception
                // below rolls the whole set back when this method owns the transaction.
                if (islocal)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (islocal)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                pHtrxDAL = null;
                if (islocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return iStatus;
        }

        /// <summary>
        /// Saves edited fund contribution rows for one employee, period and cycle in one
        /// transaction when it opens the connection itself. Two pseudo paycodes update the YTD CPF
        /// amounts or the OW and AW wages instead of P_HTRX. Other rows are converted, written as
        /// updates or inserts, and then audited against a change-fund snapshot. It returns true
        /// only when at least one ordinary row was updated or inserted.
        /// </summary>
        public bool SaveModifyPayRecordUpdateFundContribution(List<ModifyRecord> listobj, AccessTokenDB accesstoken)
        {
            bool iStatus = false;

            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            PHtrxDAL pHtrxDAL = new PHtrxDAL();
            BankTrxDAL bankTrxDAL = new BankTrxDAL();
            EmployeeDAL employeeDAL = new EmployeeDAL();

            ModifyRecord objModify = new ModifyRecord();
            YTDEmployeeDAL objYTDDAL = new YTDEmployeeDAL();

            List<ModifyRecord> objAudit = new List<ModifyRecord>();

            if (dbconn != null)
                dbconn.IsEncrypt = accesstoken.IsEncrypt;

            bool islocal = false;
            if (dbconn == null)
            {
                islocal = true;

                dbconn = new DbConnect();
                dbconn.IsEncrypt = accesstoken.IsEncrypt;
                dbconn.OpenConnection(token);
                // As in the other save, the transaction belongs to this method only when it opened
                // the connection.
                dbconn.TransBegin();
            }

            try
            {

                EmployeeBAL objEmployeeBAL = new EmployeeBAL();
                EmployeeData objEmp = new EmployeeData();
                List<ExRateData> listExCode = new List<ExRateData>();
                ExRateData objExChange = new ExRateData();

                double rate = 0;
                double exRateCPF = 0;
                double exRateEX = 0;

                // listobj[0] supplies the employee, period and currencies, so the list must not be
                // empty.
                objEmp.EMP_NO = listobj[0].EMP_NO;
                objEmp.PERIOD = listobj[0].PERIOD;
                objEmp.ExRateData.TRANSACT_CURR = listobj[0].FCURR_CODE;
                objEmp.ExRateData.CONTRACT_CURR = listobj[0].SCURR_CODE;
                objEmp.ExRateData.LOCAL_CURR = listobj[0].CURR_CODE;
                objExChange.PERIOD = listobj[0].PERIOD;

                EmployeeQueryItem objQuery = new EmployeeQueryItem();
                objQuery.EmpNo = objEmp.EMP_NO;
                objQuery.Period = objEmp.PERIOD;
                // Organisation codes, CPF reference and currency come from the employee master for
                // the period.
                DataTable dt = employeeDAL.GetEmployeeInformationByEmpNo(objQuery, dbconn);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (!DBNull.Value.Equals(dt.Rows[i]["CATEGORY_CODE"]))
                        {
                            objEmp.CATEGORY_CODE = dt.Rows[i]["CATEGORY_CODE"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["COMPANYCODE"]))
                        {
                            objEmp.COMPANYCODE = dt.Rows[i]["COMPANYCODE"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["COST_CENTRE_CODE"]))
                        {
                            objEmp.COST_CENTRE_CODE = dt.Rows[i]["COST_CENTRE_CODE"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["DEPARTMENT_CODE"]))
                        {
                            objEmp.DEPARTMENT_CODE = dt.Rows[i]["DEPARTMENT_CODE"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["EMPLOYER_CPF_REF"]))
                        {
                            objEmp.EMPLOYER_CPF_REF = dt.Rows[i]["EMPLOYER_CPF_REF"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dt.Rows[i]["FCURR_CODE"]))
                        {
                            // FCURR_CODE from the master replaces the contract currency taken from
                            // listobj[0]. It becomes SCURR_CODE on every row written below.
                            objEmp.ExRateData.CONTRACT_CURR = dt.Rows[i]["FCURR_CODE"].ToString().Trim();
                        }
                    }
                }

                objQuery = null;
                dt.Dispose();
                employeeDAL = null;

                EmployeeQueryItem objQueryTemp = new EmployeeQueryItem();
                objQueryTemp.Period = listobj[0].PERIOD;
                objQueryTemp.EmpNo = listobj[0].EMP_NO;
                objQueryTemp.Cycle = listobj[0].CYCLE;
                // The fund variant of the audit snapshot is read before any row is changed, so the
                // closing comparison sees the earlier amounts.
                objAudit = LoadDataForAudit(objQueryTemp, "fund", accesstoken);

                objExChange.PERIOD = objEmp.PERIOD;
                listExCode = GetExChangeRate(objExChange, accesstoken);

                foreach (ModifyRecord item in listobj)
                {
                    objModify = new ModifyRecord();
                    objModify.AMT_ER = item.AMT_ER;
                    objModify.AMT_EE = item.AMT_EE;
                    objModify.ID = item.ID;
                    objModify.PERIOD = item.PERIOD;
                    objModify.CYCLE = item.CYCLE;
                    objModify.EMP_NO = item.EMP_NO;
                    objModify.PAYCODE = item.PAYCODE;
                    objModify.DEPARTMENT = objEmp.DEPARTMENT_CODE;
                    objModify.COSTCENTER = objEmp.COST_CENTRE_CODE;
                    objModify.CATEGORY = objEmp.CATEGORY_CODE;
                    objModify.COMPANY = objEmp.COMPANYCODE;
                    objModify.TRANSTYPE = item.TRANSTYPE;
                    objModify.NO = 0;
                    objModify.SCURR_CODE = objEmp.ExRateData.CONTRACT_CURR;
                    objModify.FCURR_CODE = item.FCURR_CODE;
                    objModify.CURR_CODE = item.CURR_CODE;
                    objModify.BATCH_GROUP = item.BATCH_GROUP;
                    objModify.TRIAL_RUN = item.TRIAL_RUN;
                    objModify.CPFREFERENCE = objEmp.EMPLOYER_CPF_REF;

                    // The YTD pseudo paycode sends AMT_EE and AMT_ER to the YTD record and writes
                    // nothing to P_HTRX. It does not set iStatus.
                    if (objModify.PAYCODE == "YtdEmployeeCpfAndEmployerCPfUpdate")
                    {
                        objYTDDAL.UpdateCPF(objModify.EMP_NO, objModify.PERIOD, objModify.CYCLE, objModify.AMT_EE, objModify.AMT_ER, dbconn);
                    }
                    else if (objModify.PAYCODE == "recalCpfOwAW")
                    {
                        // recalCpfOwAW stores the row's OW and AW wage values on the YTD record;
                        // no P_HTRX row is written.
                        objYTDDAL.UpdateOwAw(objModify.EMP_NO, objModify.PERIOD, objModify.CYCLE, item.CpfOwWage, item.CpfAwWage, dbconn);

                    }
                    else
                    {
                        // Both rates use the same lookup, from SCURR_CODE to FCURR_CODE. They
                        // return 0 only when SCURR_CODE is blank, 1 for equal codes or a missing
                        // pair, and otherwise the stored rate.
                        exRateEX = GetExRateByCurrency(listExCode, objModify.SCURR_CODE, objModify.FCURR_CODE);
                        exRateCPF = GetExRateByCurrency(listExCode, objModify.SCURR_CODE, objModify.FCURR_CODE);

                        if (objModify.TRANSTYPE == "ALLOW") rate = GetExRateByCurrency(listExCode, objModify.CURR_CODE, objModify.SCURR_CODE);
                        else rate = GetExRateByCurrency(listExCode, objModify.SCURR_CODE, objModify.CURR_CODE);

                        objModify.CV_AMT_EE = 0;
                        objModify.FAMOUNT_EE = 0;
                        // Amounts are filled unless both lookups returned 0. That happens only
                        // when the leading currency of both lookups is blank. The converted CV
                        // amounts equal the entered amounts, and only the F amounts are multiplied
                        // by exRateEX; for example 100 at rate 1 gives 100.
                        if (exRateCPF > 0 || rate > 0)
                        {
                            objModify.FAMOUNT_EE = exRateEX * objModify.AMT_EE;
                            objModify.CV_AMT_EE = objModify.AMT_EE;
                            objModify.FAMOUNT_ER = exRateEX * objModify.AMT_ER;
                            objModify.CV_AMT_ER = objModify.AMT_ER;
                        }

                        // PASS PARAM FRM NEW OBJ
                        objModify.EXCHANGE_RATE = exRateEX;

                        // For fixed contribution paycodes a zero employee amount deletes the row
                        // and skips it. Otherwise the employer-side amounts are zeroed, so only
                        // the employee amount is stored.
                        if (objModify.PAYCODE.Trim() == "FIXED_CPF_EE" || objModify.PAYCODE.Trim() == "FIXED_CPF_ER" ||
                            objModify.PAYCODE.Trim() == "FIXED_FWL" || objModify.PAYCODE.Trim() == "FIXED_SDF" ||
                            objModify.PAYCODE.Trim() == "FIXED_JKNEE" || objModify.PAYCODE.Trim() == "FIXED_JKNER" ||
                            objModify.PAYCODE.Trim() == "FIXED_JPEE" || objModify.PAYCODE.Trim() == "FIXED_JPER" ||
                            objModify.PAYCODE.Trim() == "FIXED_EPF_EE" || objModify.PAYCODE.Trim() == "FIXED_EPF_ER" ||
                            objModify.PAYCODE.Trim() == "FIXED_SOCSO_EE" || objModify.PAYCODE.Trim() == "FIXED_SOCSO_ER" ||
                            objModify.PAYCODE.Trim() == "FIXED_VOL_EE" || objModify.PAYCODE.Trim() == "FIXED_VOL_ER" ||
                            objModify.PAYCODE.Trim() == "FIXED_HRD" || objModify.PAYCODE.Trim() == "FIXED_EIS_EE" || objModify.PAYCODE.Trim() == "FIXED_EIS_ER")
                        {
                            if (objModify.AMT_EE == 0)
                            {
                                pHtrxDAL.DeleteFundContribution(objModify, dbconn);
                                continue;
                            }
                            objModify.CV_AMT_ER = 0;
                            objModify.FAMOUNT_ER = 0;
                        }


                        // A change to NETT_WAGE is also written to the bank transaction amount for
                        // the same employee, period and cycle.
                        if (objModify.PAYCODE == "NETT_WAGE")
                            bankTrxDAL.UpdateBankTransAmount(objModify.EMP_NO, objModify.PERIOD, objModify.CYCLE, objModify.AMT_EE, dbconn);

                        // Rows with an ID are updated; new rows are audited as inserts and then
                        // inserted.
                        if (objModify.ID > 0)
                            pHtrxDAL.UpdateFundContribution(objModify, dbconn);
                        else
                        {
                            AuditModifyRecordInsert(objModify, accesstoken);
                            pHtrxDAL.InsertFundContribution(objModify, dbconn);
                        }

                        iStatus = true;
                    }
                }

                // Change-fund audit entries compare each row with the snapshot's WAGES row for the
                // same paycode. Only AMT_EE and AMT_ER differences are logged.
                for (int i = 0; i < listobj.Count; i++)
                {
                    List<ModifyRecord> strNewobj = new List<ModifyRecord>();
                    strNewobj = objAudit.FindAll(x => x.PAYCODE == listobj[i].PAYCODE && x.EMP_NO == listobj[i].EMP_NO
                   && x.PERIOD == listobj[i].PERIOD && x.CYCLE == listobj[i].CYCLE && x.TRANSTYPE == "WAGES");
                    if (strNewobj.Count > 0)
                    {
                        AuditModifyRecordChangefund(listobj[i], strNewobj[0], accesstoken);

                    }
                }

                if (islocal)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (islocal)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                pHtrxDAL = null;
                bankTrxDAL = null;
                objModify = null;
                employeeDAL = null;

                if (islocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return iStatus;
        }

        /// <summary>
        /// Deletes one pay record row by its ID through the DAL and returns true after the call
        /// completes.
        /// </summary>
        public bool DeleteModifyPayRecordByID(ModifyRecord obj, AccessTokenDB accesstoken)
        {
            bool status = false;
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            PHtrxDAL pHtrxDAL = new PHtrxDAL();
            bool islocal = false;
            try
            {
                if (dbconn == null)
                {
                    islocal = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }
                pHtrxDAL.DeleteModifyPayRecordByID(obj, dbconn);
                if (islocal)
                {
                    dbconn.TransCommit();
                }
                status = true;
            }
            catch (Exception ex)
            {
                if (islocal)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                pHtrxDAL = null;
                if (islocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return status;
        }

        /// <summary>
        /// Converts the trial-run state of one employee, period and cycle in a single transaction.
        /// The YTD rows are removed first and then the P_HTRX rows are flagged, so a failure in
        /// either step rolls back both when this method owns the transaction.
        /// </summary>
        public bool UpdateConvertTriaMode(EmployeeQueryItem obj, AccessTokenDB accesstoken)
        {
            bool status = false;

            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            PHtrxDAL pHtrxDAL = new PHtrxDAL();
            YTDEmployeeDAL YTDEmployeeDAL = new YTDEmployeeDAL();

            if (dbconn != null)
                dbconn.IsEncrypt = accesstoken.IsEncrypt;

            bool islocal = false;
            if (dbconn == null)
            {
                islocal = true;
                dbconn = new DbConnect();
                dbconn.IsEncrypt = accesstoken.IsEncrypt;
                dbconn.OpenConnection(token);
                dbconn.TransBegin();
            }

            try
            {
                YTDEmployeeDAL.DeleteByCodePeriodCycle(obj, dbconn);
                pHtrxDAL.UpdateConvertTrialRun(obj, dbconn);

                if (islocal)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (islocal)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                pHtrxDAL = null;
                YTDEmployeeDAL = null;
                if (islocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return status;
        }


        /// <summary>
        /// Clears the change-fund rows for one record using the country-specific DAL call. Nothing
        /// is deleted when CHANGE_FUND is false.
        /// </summary>
        public bool DeleteFixedPayCode(ModifyRecord obj, AccessTokenDB accesstoken)
        {
            bool iStatus = false;
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);


            bool islocal = false;
            if (dbconn != null)
                dbconn.IsEncrypt = accesstoken.IsEncrypt;

            if (dbconn == null)
            {
                islocal = true;
                dbconn = new DbConnect();
                dbconn.IsEncrypt = accesstoken.IsEncrypt;
                dbconn.OpenConnection(token);
                dbconn.TransBegin();
            }

            try
            {
                // delete for change fund
                if (obj.CHANGE_FUND)
                {
                    PHtrxDAL pHtrxDAL = new PHtrxDAL();
                    if (accesstoken.Country == "MALAYSIA")
                        pHtrxDAL.DeleteChangeFundCodeMY(dbconn, obj.EMP_NO, obj.PERIOD, obj.CYCLE, obj.TRIAL_RUN);
                    else if (accesstoken.Country == "SINGAPORE")
                        pHtrxDAL.DeleteChangeFundCodeSG(dbconn, obj.EMP_NO, obj.PERIOD, obj.CYCLE, obj.TRIAL_RUN);
                    else if (accesstoken.Country == "INDONESIA")
                        pHtrxDAL.DeleteChangeFundCodeID(dbconn, obj.EMP_NO, obj.PERIOD, obj.CYCLE, obj.TRIAL_RUN);
                }

                // iStatus is set only where this method commits its own transaction. When a
                // caller's connection is used, the method returns false and the caller commits.
                if (islocal)
                {
                    dbconn.TransCommit();
                    iStatus = true;
                }

            }
            catch (Exception ex)
            {
                if (islocal)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (islocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return iStatus;
        }

        /// <summary>
        /// Maps stored pay type codes to display labels, for example SE becomes 1-SE, D3 becomes
        /// DR-3 and HR2 becomes HR-2. Codes not listed are returned unchanged.
        /// </summary>
        protected string GetWorkType(string PAY_TYPE)
        {
            string OutPut = "";
            if (PAY_TYPE == "SE") OutPut = "1-SE";
            else if (PAY_TYPE == "SN") OutPut = "2-SN";
            else if (PAY_TYPE == "D1") OutPut = "DR-1";
            else if (PAY_TYPE == "D2") OutPut = "DR-2";
            else if (PAY_TYPE == "D3") OutPut = "DR-3";
            else if (PAY_TYPE == "D4") OutPut = "DR-4";
            else if (PAY_TYPE == "D5") OutPut = "DR-5";
            else if (PAY_TYPE == "D6") OutPut = "DR-6";
            else if (PAY_TYPE == "D7") OutPut = "DR-7";
            else if (PAY_TYPE == "D8") OutPut = "DR-8";
            else if (PAY_TYPE == "HR1") OutPut = "HR-1";
            else if (PAY_TYPE == "HR2") OutPut = "HR-2";
            else if (PAY_TYPE == "HR3") OutPut = "HR-3";
            else if (PAY_TYPE == "HR4") OutPut = "HR-4";
            else if (PAY_TYPE == "HR5") OutPut = "HR-5";
            else OutPut = PAY_TYPE;

            return OutPut;
        }

        /// <summary>
        /// Only T means semi-monthly; any other value, including blank, is shown as MONTHLY.
        /// </summary>
        protected string GetPaidType(string IS_SEMI_MTH)
        {
            string OutPut = "";
            if (IS_SEMI_MTH == "T") OutPut = "SEMI MONTHLY";
            else OutPut = "MONTHLY";

            return OutPut;
        }

        /// <summary>
        /// Only PR is rewritten, and only when an approval date exists. The class then depends on
        /// years since approval, from CalcAge: up to 1 gives PR1, above 1 up to 2 gives PR2, beyond
        /// that PR3. PR without a date, CLASS1, NONE and any other value are returned as given.
        /// </summary>
        protected string GetFundClass(string FUND_LEVY, DateTime PR_APPROVE_DATE, string PERIOD)
        {
            double age = 0;
            if (FUND_LEVY == "CLASS1")
            {
                FUND_LEVY = "CLASS1";
            }
            else if (FUND_LEVY == "PR")
            {
                if (PR_APPROVE_DATE != DateTime.MinValue)
                {
                    age = CalcAge(PR_APPROVE_DATE, PERIOD);
                    // Boundaries include the upper value: exactly 1.00 years is PR1 and exactly
                    // 2.00 is PR2. For example 25 months gives 2.08, which is PR3.
                    if (age <= 1)
                    {
                        FUND_LEVY = "PR1";
                    }
                    else if (age > 1 && age <= 2)
                    {
                        FUND_LEVY = "PR2";
                    }
                    else
                    {
                        FUND_LEVY = "PR3";
                    }
                }
            }
            else if (FUND_LEVY == "NONE")
            {
                FUND_LEVY = "NONE";
            }

            return FUND_LEVY;
        }

        /// <summary>
        /// Years between the approval month and the period month, rounded to 2 places away from
        /// zero. Unlike the DOB age in LoadEmpInfoByEmpNo, no extra month is added and the day is
        /// ignored.
        /// </summary>
        protected double CalcAge(DateTime PR_APPROVE_DATE, string PERIOD)
        {
            int y = 0, m = 0, d = 0;
            double age = 0;
            y = PR_APPROVE_DATE.Year;
            m = PR_APPROVE_DATE.Month;
            d = PR_APPROVE_DATE.Day;

            // PERIOD must be yyyyMM. For approval 10 May 2022 and period 202403: 3 + 2024*12 −
            // (2022*12 + 5) = 22 months, and 22 / 12 rounds to 1.83.
            age = int.Parse(PERIOD.Substring(4, 2)) + int.Parse(PERIOD.Substring(0, 4)) * 12 - ((y * 12) + m);

            return Math.Round((age / 12), 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Translates an allowance tax code into the tax category text for SINGAPORE or INDONESIA.
        /// Unknown codes and other countries return an empty string.
        /// </summary>
        protected string GetTaxDescription(string PAYROLL_VERSION, string TAX)
        {
            string OutPut = "";

            // Blank codes return early because Convert.ToInt16 would throw on empty text.
            // Non-numeric text still throws.
            if (TAX == "") return "";

            if (PAYROLL_VERSION == "SINGAPORE")
            {
                switch (Convert.ToInt16(TAX))
                {
                    case 0:
                        OutPut = "NON TAXABLE";
                        break;
                    case 1:
                        OutPut = "SALARY/LEAVE PAY/OT/FEES";
                        break;
                    case 2:
                        OutPut = "BONUS";
                        break;
                    case 3:
                        OutPut = "DIRECTOR'S FEES";
                        break;
                    case 4:
                        OutPut = "COMMISSIONS";
                        break;
                    case 5:
                        OutPut = "PENSION";
                        break;
                    case 12:
                        OutPut = "BENEFIT IN KINDS";
                        break;
                    case 61:
                        OutPut = "ALLOWANCES(TRANSPORT)";
                        break;
                    case 62:
                        OutPut = "ALLOWANCES(ENTERTAINMENT)";
                        break;
                    case 63:
                        OutPut = "ALLOWANCES(OTHERS)";
                        break;
                    case 71:
                        OutPut = "GRATUITY";
                        break;
                    case 72:
                        OutPut = "COMPENSATION FOR LOSS OF OFFICE";
                        break;
                    case 73:
                        OutPut = "NOTICE PAY (BY EMPLOYER)";
                        break;
                    case 74:
                        OutPut = "EX-GRATIA PAYMENT";
                        break;
                    case 75:
                        OutPut = "GRATUITY OTHER PAYMENT";
                        break;
                    case 99:
                        OutPut = "OTHER FUND CONTRIBUTION";
                        break;
                }

            }

            if (PAYROLL_VERSION == "INDONESIA")
            {
                switch (Convert.ToInt16(TAX))
                {
                    case 1:
                        OutPut = "GAJI / PENSIUN ATAU THT / JHT";
                        break;
                    case 2:
                        OutPut = "TUNJANGAN PPh";
                        break;
                    case 3:
                        OutPut = "TUNJANGAN LAINNYA, UANG LEMBUR, LANVODEX SEBAGAINYA";
                        break;
                    case 4:
                        OutPut = "HONORARIUM LANVODEX IMBALAN SEJENISNYA";
                        break;
                    case 5:
                        OutPut = "PREMI ASURANSI YANG DIBAYAR PEMBERI KERJA";
                        break;
                    case 6:
                        OutPut = "PENERIMAAN DALAM BENTUK NATURA LANVODEX KENIKMATAN LAINNYA YANG DIKENAKAN PEMOTONGAN PPh PASAL 21";
                        break;
                    case 8:
                        OutPut = "TANTIEM, BONUS, GRATIFIKASI, JASA PRODUKSI, LANVODEX THR";
                        break;
                    case 10:
                        OutPut = "BIAYA JABATAN / BIAYA PENSIUN ATAS PENGHASILAN PADA ANGKA 7";
                        break;
                    case 11:
                        OutPut = "BIAYA JABATAN / BIAYA PENSIUN ATAS PENGHASILAN PADA ANGKA 8";
                        break;
                    case 12:
                        OutPut = "IURAN PENSIUN ATAU IURAN THT/ JHT";
                        break;
                }

            }

            return OutPut;
        }

        private double GetExRateByCurrency(List<ExRateData> listExCode, string Contract, string Transaction)
        {
            // MYR TO SGD
            ExRateData objEx = listExCode.Find(x => x.CONTRACT_CURR == Contract && x.TRANSACT_CURR == Transaction);
            double OutPut = 0;

            // The result follows the contract currency. Blank gives 0. A contract equal to the
            // transaction currency, or a pair missing from the list, gives 1. Otherwise the stored
            // rate is returned, which may itself be 0. The Find above matches CONTRACT_CURR and
            // TRANSACT_CURR exactly, without trimming.
            if (Contract.Trim() != string.Empty && Contract.Trim() != string.Empty)
            {
                if (string.IsNullOrEmpty(Contract)) OutPut = 1;
                else if (Contract.Trim() == Transaction.Trim()) OutPut = 1;
                else
                { OutPut = objEx == null ? 1 : objEx.EXCHANGE_RATE; }
            }
            else
            { OutPut = 0; }

            return OutPut;

        }

        /// <summary>
        /// Returns the single rate the DAL finds for the period and currency code in obj, using the
        /// same open-or-reuse connection rule as the other readers.
        /// </summary>
        public double GetExChangeRateByPeriodAndCurrCode(ExRateData obj, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            double exRate = 0;
            ExchangeRateDAL dalexrate = new ExchangeRateDAL();
            bool islocal = false;

            try
            {
                if (dbconn == null)
                {
                    islocal = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);

                }

                exRate = dalexrate.GetRateByPeriodAndCurrencyCode(obj, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (islocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return exRate;
        }

        /// <summary>
        /// Reads the pre-change snapshot the save methods compare against. AuditType fund selects
        /// the change-fund query and anything else the general one. Unlike the grid loaders, an
        /// empty result stays an empty list, so the FindAll lookups simply find nothing.
        /// </summary>
        public List<ModifyRecord> LoadDataForAudit(EmployeeQueryItem obj, string AuditType, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            PHtrxDAL pHtrxDAL = new PHtrxDAL();
            List<ModifyRecord> objModifyRecords = new List<ModifyRecord>();

            bool islocal = false;

            try
            {

                if (dbconn != null)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (dbconn == null)
                {
                    islocal = true;

                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(token);
                }

                DataTable dt = new DataTable();
                if (AuditType == "fund")
                {
                    dt = pHtrxDAL.GetDataForChangeFundAuditByEmpCodePeriodCycle(obj, dbconn);
                }
                else
                {
                    dt = pHtrxDAL.GetDataForAuditByEmpCodePeriodCycle(obj, dbconn);
                }


                if (dt != null && dt.Rows.Count > 0)
                {
                    objModifyRecords =
                    CollectionHelper.ConvertTo<ModifyRecord>(dt);
                }

                dt.Dispose();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                pHtrxDAL = null;
                if (islocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return objModifyRecords;
        }

        /// <summary>
        /// Writes one UPDATE audit row per listed field whose value differs between obj (new) and
        /// oldobj (stored). Fields are matched by reflection on property names, ignoring case. Both
        /// objects are expected to be ModifyRecord, because the stored value is read by the same
        /// property index. When dbconn is set, the rows join the caller's transaction.
        /// </summary>
        public void AuditModifyRecordUpdate(
            ModifyRecord obj, ModifyRecord oldobj, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            List<string> lstRemove = new List<string>();
            lstRemove.Add("PAYCODE");
            lstRemove.Add("RATE");
            lstRemove.Add("AMT_EE");
            lstRemove.Add("AMT_ER");
            lstRemove.Add("FREQUENCY");
            lstRemove.Add("HOURLYRATE");
            lstRemove.Add("DAILYRATE");
            // EXCHANGE_RATE is compared only for multi-currency records.
            if (obj.IS_MULTI_CURRENCY)
                lstRemove.Add("EXCHANGE_RATE");

            bool islocal = false;
            try
            {

                if (dbconn != null)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (dbconn == null)
                {
                    islocal = true;

                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(token);
                    dbconn.TransBegin();
                }

                Audit objAudit = new Audit();
                AuditDAL aduitDAL = new AuditDAL();
                if (obj != null)
                {
                    Type myProperty = obj.GetType();
                    PropertyInfo[] myPropertyInfo = myProperty.GetProperties();
                    object value = null;
                    object newValue = null;

                    // Each listed field is checked against every property, and pairs that do not
                    // match the name leave both values empty. Only the matching property can
                    // therefore produce an entry.
                    for (int i = 0; i < lstRemove.Count; i++)
                    {

                        for (int Index = 0; Index < myPropertyInfo.Length; Index++)
                        {

                            value = null;
                            newValue = null;
                            // Dotted names would address a property of a nested object. None of
                            // the names listed above contains a dot, so only the plain-name branch
                            // runs for them.
                            if (lstRemove[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (lstRemove[i].ToString().Trim().ToUpper().Split('.')[0] == myPropertyInfo[Index].Name.Trim().ToUpper())
                                {
                                    if (myPropertyInfo[Index].GetType().IsClass)
                                    {
                                        Type newMyProperty = myPropertyInfo[Index].PropertyType;
                                        PropertyInfo[] newMyPropertyInfo = newMyProperty.GetProperties();
                                        for (int j = 0; j < newMyPropertyInfo.Length; j++)
                                        {
                                            if (lstRemove[i].ToString().Trim().ToUpper().Split('.')[1] == newMyPropertyInfo[j].Name.Trim().ToUpper())
                                            {
                                                value = newMyPropertyInfo[j].GetValue(myPropertyInfo[Index].GetValue(obj, null), null);
                                                Type oldMyProperty = oldobj.GetType();
                                                PropertyInfo[] mOldyPropertyInfo = oldMyProperty.GetProperties();
                                                Type newOldMyProperty = mOldyPropertyInfo[Index].PropertyType;
                                                PropertyInfo[] newOldMyPropertyInfo = newOldMyProperty.GetProperties();
                                                newValue = newOldMyPropertyInfo[j].GetValue(mOldyPropertyInfo[Index].GetValue(oldobj, null), null);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        value = myPropertyInfo[Index].GetValue(obj, null);
                                        Type oldMyProperty = oldobj.GetType();
                                        PropertyInfo[] mOldyPropertyInfo = oldMyProperty.GetProperties();
                                        newValue = mOldyPropertyInfo[Index].GetValue(oldobj, null);
                                    }
                                }
                            }
                            else
                            {
                                if (lstRemove[i].ToString().Trim().ToUpper() == myPropertyInfo[Index].Name.Trim().ToUpper())
                                {
                                    value = myPropertyInfo[Index].GetValue(obj, null);
                                    // The stored value is read at the same index in oldobj's
                                    // property list, which lines up only because both objects
                                    // share a type.
                                    newValue = oldobj.GetType().GetProperties()[Index].GetValue(oldobj, null);
                                }
                            }

                            // Nulls become empty strings so the text comparison below cannot
                            // throw. A field that is null on both sides is not logged.
                            if (value == null) value = "";
                            if (newValue == null) newValue = "";

                            // EXCHANGE_RATE differences are ignored unless PAYCODE is the literal
                            // ALLOW. Daily and hourly rate differences are ignored for BASIC.
                            if (lstRemove[i].ToString().Trim().ToUpper() == "EXCHANGE_RATE" && obj.PAYCODE != "ALLOW")
                            {
                            }
                            else if ((lstRemove[i].ToString().Trim().ToUpper() == "DAILYRATE"
                                || lstRemove[i].ToString().Trim().ToUpper() == "HOURLYRATE") && obj.PAYCODE == "BASIC")
                            {
                            }
                            else if (value.ToString().CompareTo(newValue.ToString()) != 0)
                            {
                                // A new Audit object per difference keeps earlier entries from
                                // sharing state.
                                objAudit = new Audit();
                                // DateTime values are logged as dd/MM/yyyy, with DateTime.MinValue
                                // shown as empty.
                                if (myPropertyInfo[Index].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (value != null)
                                    {
                                        if (Convert.ToDateTime(value) != DateTime.MinValue)
                                        {
                                            value = Convert.ToDateTime(value).ToString("dd/MM/yyyy");
                                        }
                                        else
                                            value = "";
                                    }
                                    if (newValue != null)
                                    {
                                        if (Convert.ToDateTime(newValue) != DateTime.MinValue)
                                        {
                                            newValue = Convert.ToDateTime(newValue).ToString("dd/MM/yyyy");
                                        }
                                        else
                                            newValue = "";
                                    }
                                }

                                // The page label is derived from the cycle: E gives MODIFY PAY
                                // RECORD, B gives BONUS RECORD and S gives SPECIAL RECORD. Other
                                // cycles keep the incoming PAGE_NAME, and obj itself is changed.
                                if (obj.CYCLE == "E")
                                {
                                    obj.PAGE_NAME = "MODIFY PAY RECORD";
                                }
                                else if (obj.CYCLE == "B")
                                {
                                    obj.PAGE_NAME = "BONUS RECORD";
                                }
                                else if (obj.CYCLE == "S")
                                {
                                    obj.PAGE_NAME = "SPECIAL RECORD";
                                }

                                objAudit.Empno = obj.EMP_NO;
                                // NewValue comes from obj and OldValue from oldobj, although the
                                // local variable names are the other way round.
                                objAudit.NewValue = value.ToString().Trim();
                                objAudit.OldValue = newValue.ToString().Trim();
                                objAudit.Operation = "UPDATE";
                                // When the new row adjusts basic, the entry reads YES. When the
                                // stored row did, it reads NO, and if both carry T the later
                                // assignment, NO, wins.
                                if (obj.PAYCODE == "BASIC" && obj.ADJ_BASIC == "T")
                                {
                                    objAudit.Description = "Adjust Basic Salary (YES)";
                                }
                                if (obj.PAYCODE == "BASIC" && oldobj.ADJ_BASIC == "T")
                                {
                                    objAudit.Description = "Adjust Basic Salary (NO)";
                                }
                                objAudit.TranStamp = System.DateTime.Now;
                                objAudit.User.UserID = accesstoken.User;
                                objAudit.Empno = obj.EMP_NO;
                                objAudit.Period.Value = obj.PERIOD;
                                objAudit.Cycle.Code = obj.CYCLE;
                                objAudit.TableName = "P_HTRX";
                                objAudit.FieldName = obj.PAYCODE;
                                objAudit.Otherdesciption = obj.PAGE_NAME;
                                aduitDAL.InsertWithEmpNo(objAudit, dbconn, false);

                            }
                        }
                    }
                }

                if (islocal)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (islocal)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (islocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Logs one INSERT entry for a new row, with its employee amount as NewValue and the
        /// paycode as field name. It sets PAGE_NAME on obj from the cycle like the update audit.
        /// </summary>
        public void AuditModifyRecordInsert(ModifyRecord obj, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

            bool islocal = false;
            try
            {

                if (dbconn != null)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (dbconn == null)
                {
                    islocal = true;

                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(token);
                    dbconn.TransBegin();
                }

                AuditDAL aduitDAL = new AuditDAL();
                Audit objAudit = new Audit();

                if (obj.CYCLE == "E")
                {
                    obj.PAGE_NAME = "MODIFY PAY RECORD";
                }
                else if (obj.CYCLE == "B")
                {
                    obj.PAGE_NAME = "BONUS RECORD";
                }
                else if (obj.CYCLE == "S")
                {
                    obj.PAGE_NAME = "SPECIAL RECORD";
                }

                // Only AMT_EE is recorded; employer amounts and rates of the new row are not part
                // of the entry.
                objAudit.NewValue = obj.AMT_EE.ToString();
                objAudit.Operation = "INSERT";
                objAudit.Description = "INSERT operation applied to P_HTRX table with Allowance transaction.";
                objAudit.TranStamp = System.DateTime.Now;
                objAudit.User.UserID = accesstoken.User;
                objAudit.Empno = obj.EMP_NO;
                objAudit.Period.Value = obj.PERIOD;
                objAudit.Cycle.Code = obj.CYCLE;
                objAudit.TableName = "P_HTRX";
                objAudit.Otherdesciption = obj.PAGE_NAME;
                objAudit.FieldName = obj.PAYCODE;
                aduitDAL.InsertWithEmpNo(objAudit, dbconn, false);

                if (islocal)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (islocal)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (islocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Logs one DELETE entry for a removed row, recording its employee amount in NewValue.
        /// </summary>
        public void AuditModifyRecordDelete(ModifyRecord obj, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

            bool islocal = false;
            try
            {

                if (dbconn != null)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (dbconn == null)
                {
                    islocal = true;

                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(token);
                    dbconn.TransBegin();
                }
                AuditDAL aduitDAL = new AuditDAL();
                Audit objAudit = new Audit();

                if (obj.CYCLE == "E")
                {
                    obj.PAGE_NAME = "MODIFY PAY RECORD";
                }
                else if (obj.CYCLE == "B")
                {
                    obj.PAGE_NAME = "BONUS RECORD";
                }
                else if (obj.CYCLE == "S")
                {
                    obj.PAGE_NAME = "SPECIAL RECORD";
                }

                objAudit.NewValue = obj.AMT_EE.ToString();
                objAudit.Operation = "DELETE";
                objAudit.Description = "DELETE ALLOWANCE ON P_HTRX";
                objAudit.TranStamp = System.DateTime.Now;
                objAudit.User.UserID = accesstoken.User;
                objAudit.Empno = obj.EMP_NO;
                objAudit.Period.Value = obj.PERIOD;
                objAudit.Cycle.Code = obj.CYCLE;
                objAudit.FieldName = obj.PAYCODE;
                objAudit.Otherdesciption = obj.PAGE_NAME;
                objAudit.TableName = "P_HTRX";
                aduitDAL.InsertWithEmpNo(objAudit, dbconn, false);

                if (islocal)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (islocal)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (islocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Logs a basic salary adjustment being switched off. The row's current employee amount is
        /// recorded as OldValue and NewValue is left unset.
        /// </summary>
        public void AuditModifyRecorReset(ModifyRecord obj, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

            bool islocal = false;
            try
            {
                if (dbconn != null)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (dbconn == null)
                {
                    islocal = true;

                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(token);
                    dbconn.TransBegin();
                }
                AuditDAL aduitDAL = new AuditDAL();
                Audit objAudit = new Audit();

                if (obj.CYCLE == "E")
                {
                    obj.PAGE_NAME = "MODIFY PAY RECORD";
                }
                else if (obj.CYCLE == "B")
                {
                    obj.PAGE_NAME = "BONUS RECORD";
                }
                else if (obj.CYCLE == "S")
                {
                    obj.PAGE_NAME = "SPECIAL RECORD";
                }

                objAudit.OldValue = obj.AMT_EE.ToString();
                objAudit.Operation = "UPDATE";
                objAudit.Description = "Reset basic salary adjustment.";
                objAudit.TranStamp = System.DateTime.Now;
                objAudit.User.UserID = accesstoken.User;
                objAudit.Empno = obj.EMP_NO;
                objAudit.Period.Value = obj.PERIOD;
                objAudit.Cycle.Code = obj.CYCLE;
                objAudit.TableName = "P_HTRX";
                objAudit.FieldName = obj.PAYCODE;
                objAudit.Otherdesciption = obj.PAGE_NAME;
                aduitDAL.InsertWithEmpNo(objAudit, dbconn, false);

                if (islocal)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (islocal)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (islocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Logs that a prorate ran for the employee, period and cycle. The field name and page
        /// label both carry a PRORATE-prefixed label derived from the cycle, and no amounts are
        /// recorded.
        /// </summary>
        public void AuditModifyRecordProrate(ModifyRecord obj, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

            bool islocal = false;
            try
            {

                if (dbconn != null)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (dbconn == null)
                {
                    islocal = true;

                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(token);
                    dbconn.TransBegin();
                }
                AuditDAL aduitDAL = new AuditDAL();
                Audit objAudit = new Audit();

                if (obj.CYCLE == "E")
                {
                    obj.PAGE_NAME = "PRORATE MODIFY PAY RECORD";
                }
                else if (obj.CYCLE == "B")
                {
                    obj.PAGE_NAME = "PRORATE BONUS RECORD";
                }
                else if (obj.CYCLE == "S")
                {
                    obj.PAGE_NAME = "PRORATE SPECIAL RECORD";
                }

                objAudit.FieldName = obj.PAGE_NAME;
                objAudit.Operation = "PRORATE";
                objAudit.Description = "PRORATE OPERATION PERFORMED ON P_HTRX";
                objAudit.TranStamp = System.DateTime.Now;
                objAudit.User.UserID = accesstoken.User;
                objAudit.Empno = obj.EMP_NO;
                objAudit.Period.Value = obj.PERIOD;
                objAudit.Cycle.Code = obj.CYCLE;
                objAudit.TableName = "P_HTRX";
                objAudit.Otherdesciption = obj.PAGE_NAME;
                aduitDAL.InsertWithEmpNo(objAudit, dbconn, false);

                if (islocal)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (islocal)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (islocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Same reflection comparison as AuditModifyRecordUpdate, limited to AMT_EE and AMT_ER.
        /// Every difference is logged with no skip rules. The field name combines the paycode with
        /// the compared field, for example a paycode followed by (AMT_ER).
        /// </summary>
        public void AuditModifyRecordChangefund(ModifyRecord obj, ModifyRecord oldobj, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            List<string> lstRemove = new List<string>();
            lstRemove.Add("AMT_EE");
            lstRemove.Add("AMT_ER");

            bool islocal = false;
            try
            {

                if (dbconn != null)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (dbconn == null)
                {
                    islocal = true;

                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(token);
                    dbconn.TransBegin();
                }
                Audit objAudit = new Audit();
                AuditDAL aduitDAL = new AuditDAL();

                if (obj != null)
                {
                    Type myProperty = obj.GetType();
                    PropertyInfo[] myPropertyInfo = myProperty.GetProperties();
                    object value = null;
                    object newValue = null;

                    for (int i = 0; i < lstRemove.Count; i++)
                    {


                        for (int Index = 0; Index < myPropertyInfo.Length; Index++)
                        {

                            value = null;
                            newValue = null;
                            if (lstRemove[i].ToString().Trim().ToUpper().Contains("."))
                            {
                                if (lstRemove[i].ToString().Trim().ToUpper().Split('.')[0] == myPropertyInfo[Index].Name.Trim().ToUpper())
                                {
                                    if (myPropertyInfo[Index].GetType().IsClass)
                                    {
                                        Type newMyProperty = myPropertyInfo[Index].PropertyType;
                                        PropertyInfo[] newMyPropertyInfo = newMyProperty.GetProperties();
                                        for (int j = 0; j < newMyPropertyInfo.Length; j++)
                                        {
                                            if (lstRemove[i].ToString().Trim().ToUpper().Split('.')[1] == newMyPropertyInfo[j].Name.Trim().ToUpper())
                                            {
                                                value = newMyPropertyInfo[j].GetValue(myPropertyInfo[Index].GetValue(obj, null), null);
                                                Type oldMyProperty = oldobj.GetType();
                                                PropertyInfo[] mOldyPropertyInfo = oldMyProperty.GetProperties();
                                                Type newOldMyProperty = mOldyPropertyInfo[Index].PropertyType;
                                                PropertyInfo[] newOldMyPropertyInfo = newOldMyProperty.GetProperties();
                                                newValue = newOldMyPropertyInfo[j].GetValue(mOldyPropertyInfo[Index].GetValue(oldobj, null), null);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        value = myPropertyInfo[Index].GetValue(obj, null);
                                        Type oldMyProperty = oldobj.GetType();
                                        PropertyInfo[] mOldyPropertyInfo = oldMyProperty.GetProperties();
                                        newValue = mOldyPropertyInfo[Index].GetValue(oldobj, null);
                                    }
                                }
                            }
                            else
                            {
                                if (lstRemove[i].ToString().Trim().ToUpper() == myPropertyInfo[Index].Name.Trim().ToUpper())
                                {
                                    value = myPropertyInfo[Index].GetValue(obj, null);
                                    newValue = oldobj.GetType().GetProperties()[Index].GetValue(oldobj, null);
                                }
                            }

                            if (value == null) value = "";
                            if (newValue == null) newValue = "";

                            if (value.ToString().CompareTo(newValue.ToString()) != 0)
                            {
                                objAudit = new Audit();
                                if (myPropertyInfo[Index].PropertyType.Name.ToUpper() == "DATETIME")
                                {
                                    if (value != null)
                                    {
                                        if (Convert.ToDateTime(value) != DateTime.MinValue)
                                        {
                                            value = Convert.ToDateTime(value).ToString("dd/MM/yyyy");
                                        }
                                        else
                                            value = "";
                                    }
                                    if (newValue != null)
                                    {
                                        if (Convert.ToDateTime(newValue) != DateTime.MinValue)
                                        {
                                            newValue = Convert.ToDateTime(newValue).ToString("dd/MM/yyyy");
                                        }
                                        else
                                            newValue = "";
                                    }
                                }

                                if (obj.CYCLE == "E")
                                {
                                    obj.PAGE_NAME = "MODIFY PAY RECORD";
                                }
                                else if (obj.CYCLE == "B")
                                {
                                    obj.PAGE_NAME = "BONUS RECORD";
                                }
                                else if (obj.CYCLE == "S")
                                {
                                    obj.PAGE_NAME = "SPECIAL RECORD";
                                }

                                objAudit.Empno = obj.EMP_NO;
                                objAudit.NewValue = value.ToString().Trim();
                                objAudit.OldValue = newValue.ToString().Trim();
                                objAudit.Operation = "UPDATE";
                                objAudit.Description = "CHANGE FUND ON P_HTRX";
                                objAudit.Otherdesciption = obj.PAGE_NAME;
                                objAudit.TranStamp = System.DateTime.Now;
                                objAudit.User.UserID = accesstoken.User;
                                objAudit.Empno = obj.EMP_NO;
                                objAudit.Period.Value = obj.PERIOD;
                                objAudit.Cycle.Code = obj.CYCLE;
                                objAudit.TableName = "P_HTRX";
                                objAudit.FieldName = obj.PAYCODE + " (" + lstRemove[i] + ")";
                                aduitDAL.InsertWithEmpNo(objAudit, dbconn, false);

                            }
                        }
                    }
                }

                if (islocal)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (islocal)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (islocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Logs one change-fund UPDATE entry with the row's employee amount as NewValue, without
        /// comparing against any earlier value.
        /// </summary>
        public void AuditModifyRecordChangeFund(ModifyRecord obj, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

            bool islocal = false;
            try
            {

                if (dbconn != null)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (dbconn == null)
                {
                    islocal = true;

                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(token);
                    dbconn.TransBegin();
                }
                AuditDAL aduitDAL = new AuditDAL();
                Audit objAudit = new Audit();

                if (obj.CYCLE == "E")
                {
                    obj.PAGE_NAME = "MODIFY PAY RECORD";
                }
                else if (obj.CYCLE == "B")
                {
                    obj.PAGE_NAME = "BONUS RECORD";
                }
                else if (obj.CYCLE == "S")
                {
                    obj.PAGE_NAME = "SPECIAL RECORD";
                }

                objAudit.NewValue = obj.AMT_EE.ToString();
                objAudit.Operation = "UPDATE";
                objAudit.Description = "CHANGE FUND ON P_HTRX.";
                objAudit.Otherdesciption = obj.PAGE_NAME;
                objAudit.TranStamp = System.DateTime.Now;
                objAudit.User.UserID = accesstoken.User;
                objAudit.Empno = obj.EMP_NO;
                objAudit.Period.Value = obj.PERIOD;
                objAudit.Cycle.Code = obj.CYCLE;
                objAudit.TableName = "P_HTRX";
                objAudit.FieldName = obj.PAYCODE;
                aduitDAL.InsertWithEmpNo(objAudit, dbconn, false);

                if (islocal)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (islocal)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (islocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Builds one row per employee with basic wage, daily and hourly rate, overtime rates at
        /// 1.0, 1.5 and 2.0, and rest-day rates at 1.0 and 2.0. The dbconn parameter hides the
        /// field, so every query runs on the connection the caller passes; this method never opens,
        /// commits or closes it.
        /// </summary>
        public DataSet ProcessForReport(FilterBy filter, AccessTokenDB accesstoken, DbConnect dbconn)
        {
            // EmployeeBAL is built on the same connection, so its rate calculations read within
            // the caller's session.
            EmployeeBAL BalEmployee = new EmployeeBAL(dbconn);
            DataSet EmpData = new DataSet();

            EmployeeProgressionDAL employeeProgressionDAL = new EmployeeProgressionDAL();
            EmployeeDAL employeeDAL = new EmployeeDAL();
            PayGroupMasterDAL payGroupMasterDAL = new PayGroupMasterDAL();
            WorkCodeDAL WCodeDAL = new WorkCodeDAL();
            PayGroupTrxDAL payTrxDAL = new PayGroupTrxDAL();
            PayparaOverTimeDAL otWatsonDAL = new PayparaOverTimeDAL();
            PayparaRestDayDAL RestWatsonDAL = new PayparaRestDayDAL();
            YTDEmployeeDAL YTDEmployeeDAL = new YTDEmployeeDAL();
            OTCeilingDAL objOTDAL = new OTCeilingDAL();

            Computation computation = new Computation();
            WorkCode wCode = new WorkCode();
            Employee employee = new Employee();
            DataTable dt = new DataTable();

            // employee, computation and wCode are created once and reused for every employee.
            // Values not reloaded for the current employee keep the previous employee's values.
            employee.Period = filter.Period;
            employee.PayGroup.Period = filter.Period;

            decimal OTCeiling = 0;
            decimal OTCeilingMin = 0;
            string ProRated = string.Empty;
            string OTRate = string.Empty;
            string FundCal = string.Empty;

            Lorrerex.eSolution.ePayroll.DAL.PayPara1DAL PayPara1DAL = new Lorrerex.eSolution.ePayroll.DAL.PayPara1DAL();
            // Profile-wide defaults: the overtime ceiling limits, the OT_CEILING_BASIC mode
            // choosing how the ceiling applies, and CODE12 as the formula for the rest-day daily
            // rate.
            DataTable dtp1 = PayPara1DAL.LoadAllProfileByProfileCode(filter.Code, dbconn);
            if (dtp1 != null && dtp1.Rows.Count > 0)
            {
                OTCeiling = dtp1.Rows[0]["OT_CEILING_MAX"].ToString() == string.Empty ? decimal.Zero : Convert.ToDecimal(dtp1.Rows[0]["OT_CEILING_MAX"]);
                OTCeilingMin = dtp1.Rows[0]["OT_CEILING_MIN"].ToString() == string.Empty ? decimal.Zero : Convert.ToDecimal(dtp1.Rows[0]["OT_CEILING_MIN"]);
                ProRated = dtp1.Rows[0]["OT_CEILING_BASIC"].ToString();
                OTRate = dtp1.Rows[0]["CODE15"].ToString();
                FundCal = dtp1.Rows[0]["CODE12"].ToString();
            }

            DataTable dtNo = new DataTable();
            // One specific Customize_Company value selects a period-aware employee list that also
            // supplies EMPLOYMENT_TYPE, which drives that customer's hourly and monthly split.
            if (accesstoken.Customize_Company == "LORREVEX")
                dtNo = employeeDAL.GetEmpNoForProcessReport_LORREVEX(filter.EmpNo, filter.Period.Value, dbconn);
            else
                dtNo = employeeDAL.GetEmpNoForProcessReport(filter.EmpNo, dbconn);

            // Output schema. The rest-day double rate column is named RE20 rather than RD20, so
            // report bindings must use that name.
            DataTable dtRS = new DataTable();

            dtRS.Columns.Add(new DataColumn("EMP_NO", typeof(string)));

            dtRS.Columns.Add(new DataColumn("BASIC", typeof(decimal)));
            dtRS.Columns.Add(new DataColumn("DAILY_RATE", typeof(decimal)));
            dtRS.Columns.Add(new DataColumn("HOURLY_RATE", typeof(decimal)));

            dtRS.Columns.Add(new DataColumn("OT10", typeof(decimal)));
            dtRS.Columns.Add(new DataColumn("OT15", typeof(decimal)));
            dtRS.Columns.Add(new DataColumn("OT20", typeof(decimal)));
            dtRS.Columns.Add(new DataColumn("RD10", typeof(decimal)));
            dtRS.Columns.Add(new DataColumn("RE20", typeof(decimal)));

            if (dtNo != null && dtNo.Rows.Count > 0)
            {
                for (int x = 0; x < dtNo.Rows.Count; x++)
                {
                    DataRow drRS = dtRS.NewRow();

                    employee.No = dtNo.Rows[x]["EMP_NO"].ToString();
                    employee.COUNTRY_NAME = accesstoken.Country;
                    if (accesstoken.Customize_Company == "LORREVEX")
                        employee.Emp_Type = dtNo.Rows[x]["EMPLOYMENT_TYPE"].ToString();

                    // LOAD OLD/NEW SALARY
                    employee.Progression.Oldsalary = 0;
                    employee.Progression.Newslary = 0;
                    employee.Progression.Incrementsalary = 0;
                    // Salaries are reset to 0 first, so an employee with no applicable progression
                    // reports a zero basic wage.
                    DataTable dtTemp = employeeProgressionDAL.LoadSalaryByEmpNoOrderByPayEffDateAndID(employee.Progression, dbconn);
                    if (dtTemp.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtTemp.Rows.Count; i++)
                        {
                            // The effective date is reduced to a yyyyMM number so it compares with
                            // the period, for example 15 Aug 2009 gives 200908.
                            int yrmnth = Convert.ToDateTime(dtTemp.Rows[i]["PAY_EFFECTIVE_DATE"]).Month;
                            int yrmnthi = Convert.ToDateTime(dtTemp.Rows[i]["PAY_EFFECTIVE_DATE"]).Year;
                            int pay_effective_date_yyyyMM = Convert.ToInt32(yrmnthi.ToString() + yrmnth.ToString().PadLeft(2, '0'));

                            // The first row in returned order that is effective in or before the
                            // period supplies old, new and increment salary. Later rows are
                            // ignored.
                            if (!(Convert.ToInt32(employee.Period.Value) < pay_effective_date_yyyyMM)) // CHECK PROGRESSION DATE 200907 < 200908
                            {
                                employee.Progression.Oldsalary = dtTemp.Rows[i]["OLD_SALARY"].ToString() == "" ? 0 : Convert.ToDouble(dtTemp.Rows[i]["OLD_SALARY"].ToString().Trim());
                                employee.Progression.Newslary = dtTemp.Rows[i]["NEW_SALARY"].ToString() == "" ? 0 : Convert.ToDouble(dtTemp.Rows[i]["NEW_SALARY"].ToString().Trim());
                                employee.Progression.Incrementsalary = dtTemp.Rows[i]["INCREMENT_AMT"].ToString() == "" ? 0 : Convert.ToDouble(dtTemp.Rows[i]["INCREMENT_AMT"].ToString().Trim());

                                break;
                            }
                        }
                    }

                    // Pay group, pay type, mid-month settings, classification and FUND_INITIAL
                    // come from the payroll record's first row. With no row, the previous
                    // employee's values remain.
                    dt = employeeDAL.LoadEPayRollDataByEmpNo(employee, dbconn);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        employee.PayGroup.DailyRateFormula = dt.Rows[0]["DAYRATE_FMLR_CODE"].ToString().Trim();
                        employee.PayGroup.NplFormula = dt.Rows[0]["NPLRATE_FMLR_CODE"].ToString().Trim();
                        employee.PayType.Code = dt.Rows[0]["PAY_TYPE"].ToString().Trim();
                        employee.MidMonthPercent = dt.Rows[0]["MID_MTH_PERCENT"].ToString() == string.Empty ? 0 : Convert.ToDouble(dt.Rows[0]["MID_MTH_PERCENT"]);
                        employee.MidMonthAmt = dt.Rows[0]["MID_MTH_AMT"].ToString() == string.Empty ? 0 : Convert.ToDouble(dt.Rows[0]["MID_MTH_AMT"]);
                        employee.WorkType = dt.Rows[0]["WORKER_TYPE"].ToString().Trim();
                        employee.PayGroup.Code = dt.Rows[0]["PAY_GROUP"].ToString().Trim();
                        employee.CLASSIFICATION_CODE = dt.Rows[0]["CLASSIFICATION_CODE"].ToString();
                        employee.IsCP22A_old = dt.Rows[0]["IS_CP22A_OLD"].ToString().Trim();
                        employee.FundInitial = dt.Rows[0]["FUND_INITIAL"].ToString().Trim();
                    }

                    // CALCULATE OT AMOUNT
                    wCode.CODE = employee.IsCP22A_old;
                    // The work code value for the employee's IS_CP22A_old code and the period year
                    // feeds WKDAYVALUE for the daily-rate formula.
                    wCode.YRCODE = employee.Period.Year;
                    dt = WCodeDAL.LoadValueByCode(wCode, dbconn);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        computation.WKDAYVALUE = dt.Rows[0]["VALUE"].ToString() == string.Empty ? 0 : Convert.ToDouble(dt.Rows[0]["VALUE"]);
                    }

                    // Working hours per day, days per week and hours per year come from the pay
                    // group master. A blank value becomes 0, which the overtime branches below
                    // check before dividing.
                    dt = payGroupMasterDAL.LoadPayGroupMasterByPayGroupAndYear(employee.PayGroup, dbconn);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        computation.HRSWORKPERDAY = dt.Rows[0]["WORKINGHOURS"].ToString() == string.Empty ? 0 : Convert.ToDouble(dt.Rows[0]["WORKINGHOURS"].ToString());
                        computation.DAYWORKPERWEEK = dt.Rows[0]["DAYWORKPERWEEK"].ToString() == string.Empty ? 0 : Convert.ToDouble(dt.Rows[0]["DAYWORKPERWEEK"].ToString());
                        computation.HRSWORKPERYEAR = dt.Rows[0]["HOURWORKPERYEAR"].ToString() == string.Empty ? 0 : Convert.ToDouble(dt.Rows[0]["HOURWORKPERYEAR"].ToString());
                    }

                    // The new salary from progression is both the computation's base salary and
                    // the reported BASIC.
                    computation.BASESALARY = employee.Progression.Newslary; // BASIC_SALARY
                    employee.BASE_WAGE = employee.Progression.Newslary;
                    // FUND_INITIAL, when present, is used as the number of working months and must
                    // be numeric. Otherwise 12 is assumed.
                    if (employee.FundInitial != string.Empty)
                    {
                        computation.NWKMONTH = Convert.ToDouble(employee.FundInitial);
                    }
                    else
                    {
                        computation.NWKMONTH = 12;
                    }

                    // The first query stores the two half-month working days separately.
                    dt = payTrxDAL.LoadWorkDayByPayGroupAndPeriod(employee.PayGroup, dbconn);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        computation.WORKDAYFHALF = dt.Rows[0]["WORK_DAY1"].ToString() == string.Empty ? 0 : Convert.ToDouble(dt.Rows[0]["WORK_DAY1"]);
                        computation.WORKDAYSHALF = dt.Rows[0]["WORK_DAY2"].ToString() == string.Empty ? 0 : Convert.ToDouble(dt.Rows[0]["WORK_DAY2"]);
                    }

                    // The same query is read again to store their sum, for example 11 + 11 = 22
                    // working days in NLMTHDAY.
                    dt = payTrxDAL.LoadWorkDayByPayGroupAndPeriod(employee.PayGroup, dbconn);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        double WorkDayHalf1 = dt.Rows[0]["WORK_DAY1"].ToString() == string.Empty ? 0 : Convert.ToDouble(dt.Rows[0]["WORK_DAY1"]);
                        double WorkDayHalf2 = dt.Rows[0]["WORK_DAY2"].ToString() == string.Empty ? 0 : Convert.ToDouble(dt.Rows[0]["WORK_DAY2"]);
                        computation.NLMTHDAY = WorkDayHalf1 + WorkDayHalf2;
                    }

                    // A blank daily-rate formula code falls back to formula 2.
                    computation.IFORMULA = employee.PayGroup.DailyRateFormula == string.Empty ? 2 : Convert.ToInt16(employee.PayGroup.DailyRateFormula);
                    computation.PERIOD.Value = employee.Period.Value;
                    computation.PAY_TYPE = employee.PayType.Code;

                    // Formula 12, for daily rate or NPL, takes the day count from the user-defined
                    // setting for this employee.
                    if (employee.PayGroup.DailyRateFormula == "12" || employee.PayGroup.NplFormula == "12")
                    {
                        computation.DAYS_PER_USER = BalEmployee.GetUserDefinedDays(employee, dbconn);
                    }
                    // The daily rate is reported as 0 for the specific customer key checked above.
                    employee.DailyRate = accesstoken.Customize_Company == "LORREVEX" ? 0 : BalEmployee.GetEmployeeDailyRate(computation, dbconn);

                    // Hourly rate inputs: a BASIC calculation with no NPL deduction over 12 months
                    // a year, and for that customer the employment type as ETYPE.
                    computation.CTYPE = "BASIC";
                    computation.ALLOWANCESUBNPL = 0;
                    computation.MONTHPERYEAR = 12;
                    computation.ETYPE = accesstoken.Customize_Company == "LORREVEX" ? employee.Emp_Type : string.Empty;
                    if (accesstoken.Customize_Company == "LORREVEX")
                        employee.HourlyRate = BalEmployee.GetEmployeeHourlyRate_LORREVEX(computation);
                    else
                        employee.HourlyRate = BalEmployee.GetEmployeeHourlyRate(computation, employee.PayGroup.Code);

                    #region "ADDITIONAL LOGIC"
                    // Exactly one of these flags is set from the first letter of the pay type, or
                    // of the employment type for that customer: H is hourly, D is daily (not for
                    // that customer), anything else monthly. A blank code sets none and falls into
                    // the hourly formulas.
                    bool IsHourly = false;
                    bool IsMonthly = false;
                    bool IsDaily = false;

                    decimal OWage = 0;
                    decimal PWage = 0;

                    decimal OT10P1 = 0;

                    decimal wages1 = Convert.ToDecimal(employee.Progression.Newslary);

                    decimal pTimeOT10 = 0;
                    decimal pTimeOT15 = 0;
                    decimal pTimeOT20 = 0;

                    string workClass = "";
                    workClass = employee.CLASSIFICATION_CODE.Trim();

                    // FOR NORMAL DAY OT CALCULATION
                    if (accesstoken.Customize_Company == "LORREVEX")
                    {
                        if (employee.Emp_Type != "" && employee.Emp_Type != null)
                        {
                            if (employee.Emp_Type.Substring(0, 1) == "H") IsHourly = true;
                            else IsMonthly = true;
                        }
                    }
                    else
                    {
                        if (employee.PayType.Code != "" && employee.PayType.Code != null)
                        {
                            if (employee.PayType.Code.Substring(0, 1) == "H") IsHourly = true;
                            else if (employee.PayType.Code.Substring(0, 1) == "D") IsDaily = true;
                            else IsMonthly = true;
                        }
                    }

                    // GET YTD RECORD FOR RECALCULATE DATA TO USE --
                    YearToDate objp22 = new YearToDate();
                    // The YTD record for the period and cycle supplies the OTWAGE amount added to
                    // the overtime base.
                    objp22.Period.Value = employee.Period.Value;
                    objp22.Cycle.Code = employee.Period.sCycle;
                    objp22.EMP_CODE = employee.No;
                    dt = YTDEmployeeDAL.LoadByKey(objp22, dbconn);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int x_y = 0; x_y < dt.Rows.Count; x_y++)
                        {
                            // For cycles other than M, the last row's OTWAGE replaces the value.
                            // For cycle M all rows are summed, for example 120 and 80 give 200.
                            if (employee.Period.sCycle != "M")
                                PWage = dt.Rows[x_y]["OTWAGE"].ToString() == string.Empty ? decimal.Zero : Convert.ToDecimal(dt.Rows[x_y]["OTWAGE"]);
                            else
                                PWage = PWage + (dt.Rows[x_y]["OTWAGE"].ToString() == string.Empty ? decimal.Zero : Convert.ToDecimal(dt.Rows[x_y]["OTWAGE"]));
                        }
                    }

                    // Monthly staff: the overtime base is capped by ProcessCeiling using the
                    // classification's ceiling, or the profile ceiling when the classification has
                    // none.
                    if (IsMonthly)
                    {
                        decimal classCeilingMax = 0;
                        decimal classCeilingMin = 0;
                        dt = objOTDAL.LoadByCode(workClass, dbconn);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            classCeilingMax = dt.Rows[0]["OT_CEILING_MAX"].ToString() == string.Empty ? decimal.Zero : Convert.ToDecimal(dt.Rows[0]["OT_CEILING_MAX"]);
                            classCeilingMin = dt.Rows[0]["OT_CEILING_MIN"].ToString() == string.Empty ? decimal.Zero : Convert.ToDecimal(dt.Rows[0]["OT_CEILING_MIN"]);
                        }
                        else
                        {
                            classCeilingMax = OTCeiling;
                            classCeilingMin = OTCeilingMin;
                        }

                        // Ceiling mode 0 takes basic plus OTWAGE uncapped, 1 caps their sum, and 2
                        // caps the basic alone. Any other mode leaves OWage 0, so all overtime
                        // rates become 0.
                        if (ProRated == "0") OWage = ProcessCeiling("N", "N", wages1, PWage, classCeilingMax, classCeilingMin);
                        else if (ProRated == "1") OWage = ProcessCeiling("Y", "Y", wages1, PWage, classCeilingMax, classCeilingMin);
                        else if (ProRated == "2") OWage = ProcessCeiling("Y", "N", wages1, PWage, classCeilingMax, classCeilingMin);

                        // The hourly base is OWage times 12 over yearly hours, then scaled. With
                        // OWage 2600 and 2288 hours: 31200 / 2288 ≈ 13.64, 1.5× ≈ 20.45, 2× ≈
                        // 27.27. Zero yearly hours leaves all three rates 0.
                        if (computation.HRSWORKPERYEAR > 0)
                        {
                            pTimeOT10 = (OWage * Convert.ToDecimal(computation.MONTHPERYEAR)) / Convert.ToDecimal(computation.HRSWORKPERYEAR);
                            pTimeOT15 = (OWage * Convert.ToDecimal(computation.MONTHPERYEAR)) / Convert.ToDecimal(computation.HRSWORKPERYEAR) * Convert.ToDecimal(1.5);
                            pTimeOT20 = (OWage * Convert.ToDecimal(computation.MONTHPERYEAR)) / Convert.ToDecimal(computation.HRSWORKPERYEAR) * Convert.ToDecimal(2);
                        }
                    }
                    else if (IsDaily)
                    {
                        // Daily staff: OTWAGE is spread over yearly hours and added to the daily
                        // wage divided by hours per day. With 80 a day, 8 hours and no OTWAGE the
                        // rates are 10, 15 and 20.
                        if (computation.HRSWORKPERYEAR > 0)
                        {
                            OT10P1 = (PWage * Convert.ToDecimal(computation.MONTHPERYEAR)) / Convert.ToDecimal(computation.HRSWORKPERYEAR);
                        }
                        else OT10P1 = 0;

                        if (computation.HRSWORKPERDAY > 0)
                        {
                            pTimeOT10 = OT10P1 + (wages1 / Convert.ToDecimal(computation.HRSWORKPERDAY));
                            pTimeOT15 = OT10P1 + (wages1 / Convert.ToDecimal(computation.HRSWORKPERDAY) * Convert.ToDecimal(1.5));
                            pTimeOT20 = OT10P1 + (wages1 / Convert.ToDecimal(computation.HRSWORKPERDAY) * Convert.ToDecimal(2));
                        }
                        else
                        {
                            // Without hours per day, only the OTWAGE part is used, and it is
                            // multiplied by 1.5 and 2 for the higher rates.
                            pTimeOT10 = OT10P1;
                            pTimeOT15 = OT10P1 * Convert.ToDecimal(1.5);
                            pTimeOT20 = OT10P1 * Convert.ToDecimal(2);
                        }
                    }
                    else
                    {
                        // Hourly staff, including those with a blank pay type: the wage is already
                        // an hourly rate, so the OTWAGE part is added to it before scaling. With
                        // 12 an hour and no OTWAGE the rates are 12, 18 and 24.
                        if (computation.HRSWORKPERYEAR > 0)
                            OT10P1 = (PWage * Convert.ToDecimal(computation.MONTHPERYEAR)) / Convert.ToDecimal(computation.HRSWORKPERYEAR);
                        else
                            OT10P1 = 0;

                        pTimeOT10 = OT10P1 + wages1;
                        pTimeOT15 = (OT10P1 + wages1) * Convert.ToDecimal(1.5);
                        pTimeOT20 = (OT10P1 + wages1) * Convert.ToDecimal(2);
                    }

                    // Zero yearly hours becomes 1 before the daily-rate call below, so that call
                    // never works with 0.
                    if (computation.HRSWORKPERYEAR == 0)
                        computation.HRSWORKPERYEAR = 1;

                    decimal RestD10 = 0;
                    decimal RestD20 = 0;

                    // Restday/ Public Holiday
                    computation.IFORMULA = FundCal == string.Empty ? 2 : Convert.ToInt16(FundCal);
                    // The rest-day rate for monthly staff is a daily rate computed again with the
                    // profile's CODE12 formula, defaulting to 2, instead of the pay group formula
                    // used for DailyRate.
                    double output = BalEmployee.GetEmployeeDailyRate(computation, dbconn);

                    // Monthly staff take that daily rate and double it. Daily staff use their
                    // daily wage. Hourly staff use wage times hours per day, for example 12 × 8 =
                    // 96 and 192.
                    if (IsMonthly) // MONTHLY
                    {
                        RestD10 = Convert.ToDecimal(output);
                        RestD20 = Convert.ToDecimal(output * 2.0);
                    }
                    else if (IsDaily)  // DAILY
                    {
                        RestD10 = Convert.ToDecimal(wages1);
                        RestD20 = Convert.ToDecimal(wages1 * 2);
                    }
                    else
                    {
                        RestD10 = Convert.ToDecimal(wages1 * Convert.ToDecimal(computation.HRSWORKPERDAY));
                        RestD20 = Convert.ToDecimal(wages1 * Convert.ToDecimal(computation.HRSWORKPERDAY) * 2);
                    }

                    // ROUND
                    pTimeOT10 = Math.Round(pTimeOT10, computation.iCODE6, MidpointRounding.ToEven);
                    // Overtime rates round to computation.iCODE6 decimals and rest-day rates to 2,
                    // both with banker's rounding, for example 13.635 to 2 places gives 13.64.
                    pTimeOT15 = Math.Round(pTimeOT15, computation.iCODE6, MidpointRounding.ToEven);
                    pTimeOT20 = Math.Round(pTimeOT20, computation.iCODE6, MidpointRounding.ToEven);

                    RestD10 = Math.Round(RestD10, 2, MidpointRounding.ToEven);
                    RestD20 = Math.Round(RestD20, 2, MidpointRounding.ToEven);

                    // ASSIGN TO DATATABLE
                    drRS["EMP_NO"] = employee.No;

                    drRS["BASIC"] = employee.BASE_WAGE;
                    drRS["DAILY_RATE"] = employee.DailyRate;
                    drRS["HOURLY_RATE"] = employee.HourlyRate;

                    drRS["OT10"] = pTimeOT10;
                    drRS["OT15"] = pTimeOT15;
                    drRS["OT20"] = pTimeOT20;

                    drRS["RD10"] = RestD10;
                    drRS["RE20"] = RestD20;
                    #endregion

                    dtRS.Rows.Add(drRS);
                }
            }

            EmpData.Tables.Add(dtRS);

            // Only the result table is kept; the working tables are released before the DataSet is
            // returned.
            dtNo.Dispose(); dtNo.Dispose(); dtp1.Dispose(); dt.Dispose();

            return EmpData;

        }

        /// <summary>
        /// Returns the wage used as the overtime base. Flag1 Y turns on the MaxLimit cap, and Flag2
        /// chooses whether Allw is included in the capped amount. MinLimit then acts as a floor,
        /// except in the N/N case, which returns Basic + Allw at once with no cap and no floor.
        /// </summary>
        public decimal ProcessCeiling(string Flag1, string Flag2, decimal Basic, decimal Allw, decimal MaxLimit, decimal MinLimit)
        {
            decimal OutPut = 0;

            // NO NO
            if (Flag1 == "N" && Flag2 == "N")
            {
                OutPut = Basic + Allw;
                return OutPut;
            }

            // YES YES
            if (Flag1 == "Y" && Flag2 == "Y")
            {
                // The sum is capped. With Basic 3000, Allw 800 and MaxLimit 3500 the result is
                // 3500, while 3000 and 300 give 3300.
                if ((Basic + Allw) >= MaxLimit) OutPut = MaxLimit;
                else OutPut = Basic + Allw;
            }
            else if (Flag1 == "Y" && Flag2 == "N")
            {
                // Only Basic is considered and Allw is dropped. Basic 3000 with MaxLimit 2600
                // gives 2600.
                if (Basic >= MaxLimit) OutPut = MaxLimit;
                else OutPut = Basic;
            }

            // MIN
            if (OutPut < MinLimit) OutPut = MinLimit;

            // Flag pairs other than those handled above leave 0, which the floor then lifts to
            // MinLimit. For example Basic 1000 under MinLimit 1200 with Y/N yields 1200.
            return OutPut;
        }

        /// <summary>
        /// Upserts the pay message remark: an existing key is updated and a new one inserted. No
        /// transaction is opened, so the check and the write are two separate statements.
        /// </summary>
        public void SaveRemark(PayMessage obj, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            PayMessageDAL paymessage = new PayMessageDAL();
            bool islocal = false;

            if (dbconn != null)
                dbconn.IsEncrypt = accesstoken.IsEncrypt;
            if (dbconn == null)
            {
                islocal = true;
                dbconn = new DbConnect();
                dbconn.OpenConnection(token);
            }

            try
            {
                if (paymessage.ChekDuplicate(obj, dbconn) > 0)
                {
                    paymessage.UpdateByKey(obj, dbconn);
                }
                else
                {
                    paymessage.Insert(obj, dbconn);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                paymessage = null;
                if (islocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Fills REMARK1 and REMARK2 of the passed obj from the stored pay message and returns that
        /// same object. DBNull columns keep whatever obj already held, and with several rows the
        /// last one wins.
        /// </summary>
        public PayMessage LoadRemark(PayMessage obj, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            PayMessageDAL paymessage = new PayMessageDAL();
            PayMessage newobj = new PayMessage();

            try
            {
                if (dbconn == null)
                {
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }
                DataTable dtb = paymessage.LoadByKey(obj, dbconn);

                if (dtb != null && dtb.Rows.Count > 0)
                {
                    for (int i = 0; i < dtb.Rows.Count; i++)
                    {
                        if (!DBNull.Value.Equals(dtb.Rows[i]["REMARK1"]))
                        {
                            obj.REMARK1 = dtb.Rows[i]["REMARK1"].ToString().Trim();
                        }
                        if (!DBNull.Value.Equals(dtb.Rows[i]["REMARK2"]))
                        {
                            obj.REMARK2 = dtb.Rows[i]["REMARK2"].ToString().Trim();
                        }
                    }
                }

                dtb.Dispose();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                paymessage = null;
                dbconn.CloseConnection();
                dbconn = null;
            }
            return obj;
        }

        /// <summary>
        /// Runs pre-processing checks for one employee and period and reports each failure in its
        /// own ERROR_MSG slot: missing calendar, blank fund class, bank split not 100%, and
        /// exclusion from payroll covering the whole month. An empty message means that check
        /// passed; the caller decides whether to stop.
        /// </summary>
        public ERROR_OBJ ValidateEmployeeBeforeProcess(string EmpNo, string Period, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            ERROR_OBJ Obj = new ERROR_OBJ();
            bool islocal = false;
            if (dbconn == null)
            {
                islocal = true;
                dbconn = new DbConnect();
                dbconn.OpenConnection(token);
            }

            DataTable dt = new DataTable();
            EmployeeCalendarDAL employeeCalendarDAL = new EmployeeCalendarDAL();
            EmployeeDAL employeeDAL = new EmployeeDAL();
            EmployeeBankDAL objBankDAL = new EmployeeBankDAL();

            // Period must be yyyyMM. For 202402 the month runs from 1 Feb 2024 to 29 Feb 2024,
            // because adding one month and subtracting one day lands on the last day.
            DateTime BeginDate = DateTime.ParseExact(Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
            DateTime LastDate = BeginDate.AddMonths(1).AddDays(-1);
            dt = employeeCalendarDAL.LoadEmpNoAndDate(EmpNo, BeginDate, dbconn);
            // The calendar check looks for an entry at the first day of the month.
            if (dt == null || dt.Rows.Count == 0)
            {
                Obj.ERROR_MSG1 = "Employee Code [" + EmpNo + "] Calender is not defined.";
            }

            // FUND
            if (accesstoken.Country.ToUpper() != "INDONESIA")
            {
                // Indonesia has no fund class check. Singapore's message mentions Cpf/Levy and
                // other countries mention the EPF class.
                int icount = employeeDAL.GetEmployeeFundLevyBlank(EmpNo, dbconn);
                if (icount > 0)
                {
                    if (accesstoken.Country.ToUpper() == "SINGAPORE")
                        Obj.ERROR_MSG2 = "Employee Code [" + EmpNo + "] Cpf/Levy is blank.";
                    else
                        Obj.ERROR_MSG2 = "Employee Code [" + EmpNo + "] EPF Class is blank.";
                }
            }

            // BANK PERCEN
            int iBank = objBankDAL.GetEmployeePercentIsNotEqual100(EmpNo, dbconn);
            // Any non-zero count from the bank check raises the bank percentage message.
            if (iBank > 0)
            {
                Obj.ERROR_MSG3 = "Employee Code [" + EmpNo + "] Bank percent is not 100%.";
            }

            // PROCESS EXCLUDE CHK
            Employee objemp = new Employee();
            EmployeeDAL objempDAL = new EmployeeDAL();
            objemp.No = EmpNo;
            // Only stop indicator E is considered, and only when the stop range spans the whole
            // month.
            DataRow dr = objempDAL.GetStopPayment(objemp, dbconn);
            if (dr != null)
            {
                if (dr["STOP_IND"].ToString().Trim() == "E")
                {
                    // A blank date or the text 01/01/1900 becomes DateTime.MinValue. A missing
                    // start therefore counts as open-ended, but a missing end fails the
                    // end-of-month test.
                    DateTime StopBegin = !string.IsNullOrEmpty(dr["STOP_STDATE"].ToString().Trim()) ? (dr["STOP_STDATE"].ToString() == "01/01/1900" ? DateTime.MinValue : Convert.ToDateTime(dr["STOP_STDATE"])) : DateTime.MinValue;
                    DateTime StopEnd = !string.IsNullOrEmpty(dr["STOP_ENDDATE"].ToString().Trim()) ? (dr["STOP_ENDDATE"].ToString() == "01/01/1900" ? DateTime.MinValue : Convert.ToDateTime(dr["STOP_ENDDATE"])) : DateTime.MinValue;

                    // For February 2024 a stop from 1 Jan to 31 Mar covers the month and raises
                    // the message; a stop ending 28 Feb does not.
                    if (StopBegin <= BeginDate && StopEnd >= LastDate)
                    { 
                        Obj.ERROR_MSG4 = "Modification of this data is not allowed due to exclude payroll setting was enabled for this staff.";
                    }
                }
            }

            if (islocal)
            {
                dbconn.CloseConnection();
                dbconn = null;
            }
            return Obj;
        }

        /// <summary>
        /// Writes adjusted CPF, voluntary CPF and net wage amounts onto the WAGES rows of the
        /// period and cycle, then audits each change. No transaction is opened here, so the four
        /// updates and the audit are separate statements.
        /// </summary>
        public void AdjustVolCpf(PayMessage obj, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            PHtrxDAL pHtrxDAL = new PHtrxDAL();

            if (dbconn == null)
            {
                dbconn = new DbConnect();
                dbconn.OpenConnection(token);
            }
            if (dbconn != null)
                dbconn.IsEncrypt = accesstoken.IsEncrypt;
            try
            {
                // Each call sets the employee and employer amounts of the named paycode. NETT_WAGE
                // and TOTAL_CPF carry no employer amount.
                pHtrxDAL.UpdateAmtEe(obj.CPFEE, obj.CPFER, obj.EMPCODE, obj.Period.Value, obj.Period.sCycle, "CPFEMP", "WAGES", dbconn);
                pHtrxDAL.UpdateAmtEe(obj.VOLEE, obj.VOLER, obj.EMPCODE, obj.Period.Value, obj.Period.sCycle, "VOLCPF", "WAGES", dbconn);
                pHtrxDAL.UpdateAmtEe(obj.NET_WAGE, 0, obj.EMPCODE, obj.Period.Value, obj.Period.sCycle, "NETT_WAGE", "WAGES", dbconn);
                // TOTAL_CPF is recalculated as the sum of absolute employee and employer CPF, for
                // example −120 and 170 give 290.
                pHtrxDAL.UpdateAmtEe(Math.Abs(obj.CPFEE) + Math.Abs(obj.CPFER), 0, obj.EMPCODE, obj.Period.Value, obj.Period.sCycle, "TOTAL_CPF", "WAGES", dbconn);

                // Because dbconn is still set, the audit writes use this connection instead of
                // opening their own.
                AuditModifyRecordAdjustVol(obj, accesstoken);


            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                pHtrxDAL = null;
                dbconn.CloseConnection();
                dbconn = null;
            }

        }

        /// <summary>
        /// Logs one entry for each value that differs from its ORI_ counterpart on obj. The total
        /// CPF entry compares the recomputed absolute sum with ORT_TOTAL_CPF.
        /// </summary>
        public void AuditModifyRecordAdjustVol(PayMessage obj, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

            bool islocal = false;
            try
            {

                if (dbconn != null)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                if (dbconn == null)
                {
                    islocal = true;

                    dbconn = new DbConnect();
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.OpenConnection(token);
                    dbconn.TransBegin();
                }
                AuditDAL aduitDAL = new AuditDAL();
                Audit objAudit = new Audit();
                // A cycle other than E, B or S leaves the page label empty.
                string PAGE_NAME = "";

                if (obj.Period.sCycle == "E")
                {
                    PAGE_NAME = "MODIFY PAY RECORD";
                }
                else if (obj.Period.sCycle == "B")
                {
                    PAGE_NAME = "BONUS RECORD";
                }
                else if (obj.Period.sCycle == "S")
                {
                    PAGE_NAME = "SPECIAL RECORD";
                }

                objAudit.Description = "Adjust Voluntary";
                objAudit.TranStamp = System.DateTime.Now;
                objAudit.User.UserID = accesstoken.User;
                objAudit.Empno = obj.EMPCODE;
                objAudit.Period.Value = obj.Period.Value;
                objAudit.Cycle.Code = obj.Period.sCycle;
                objAudit.TableName = "P_HTRX";
                objAudit.Otherdesciption = PAGE_NAME;


                // One Audit object is reused for every entry; each branch overwrites the value,
                // operation and field name before inserting.
                if (obj.ORI_CPFEE != obj.CPFEE)
                {

                    objAudit.NewValue = obj.CPFEE.ToString();
                    objAudit.OldValue = obj.ORI_CPFEE.ToString();
                    objAudit.Operation = "UPDATE [CPFEMP ]";
                    objAudit.FieldName = "AMT_EE";
                    aduitDAL.InsertWithEmpNo(objAudit, dbconn, false);
                }
                if (obj.ORI_CPFER != obj.CPFER)
                {

                    objAudit.NewValue = obj.CPFER.ToString();
                    objAudit.OldValue = obj.ORI_CPFER.ToString();
                    objAudit.Operation = "UPDATE [CPFEMP ]";
                    objAudit.FieldName = "AMT_ER";
                    aduitDAL.InsertWithEmpNo(objAudit, dbconn, false);
                }
                if (obj.ORI_VOLEE != obj.VOLEE)
                {
                    objAudit.NewValue = obj.VOLEE.ToString();
                    objAudit.OldValue = obj.ORI_VOLEE.ToString();
                    objAudit.Operation = "UPDATE [VOLCPF ]";
                    objAudit.FieldName = "AMT_EE";
                    aduitDAL.InsertWithEmpNo(objAudit, dbconn, false);
                }
                if (obj.ORI_VOLER != obj.VOLER)
                {
                    objAudit.NewValue = obj.VOLER.ToString();
                    objAudit.OldValue = obj.ORI_VOLER.ToString();
                    objAudit.Operation = "UPDATE [VOLCPF ]";
                    objAudit.FieldName = "AMT_ER";
                    aduitDAL.InsertWithEmpNo(objAudit, dbconn, false);
                }
                if (obj.ORI_NETWAGE != obj.NET_WAGE)
                {
                    objAudit.NewValue = obj.NET_WAGE.ToString();
                    objAudit.OldValue = obj.ORI_NETWAGE.ToString();
                    objAudit.Operation = "UPDATE [NETT_WAGE ]";
                    objAudit.FieldName = "AMT_EE";
                    aduitDAL.InsertWithEmpNo(objAudit, dbconn, false);
                }

                // The total compared here uses the same absolute-value sum written by
                // AdjustVolCpf, so a sign change alone is not logged as a total change.
                if (Math.Abs(obj.CPFEE) + Math.Abs(obj.CPFER) != obj.ORT_TOTAL_CPF)
                {
                    objAudit.NewValue = (Math.Abs(obj.CPFEE) + Math.Abs(obj.CPFER)).ToString();
                    objAudit.OldValue = obj.ORT_TOTAL_CPF.ToString();
                    objAudit.Operation = "UPDATE [TOTAL_CPF]";
                    objAudit.FieldName = "AMT_EE";
                    aduitDAL.InsertWithEmpNo(objAudit, dbconn, false);
                }

                if (islocal)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (islocal)
                {
                    dbconn.TransRollback();
                }
                throw ex;
            }
            finally
            {
                if (islocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Returns the processed-employee table chosen by obj.CustomMessage. MEDICAL, BONUSDUE and
        /// LOA have their own queries, and LOA adds a second table with the pay cycle. Every other
        /// value uses the general query, and LEA_ENCASH also stores the leave encashment settings.
        /// </summary>
        public DataSet GetProcessEmployee(FilterBy obj, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            EmployeeDAL employeeDAL = new EmployeeDAL();
            DataSet ds = new DataSet();
            bool islocal = false;

            try
            {
                if (dbconn == null)
                {
                    islocal = true;

                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }
                if (obj.CustomMessage == "MEDICAL")
                {
                    PayGroupTrxDAL payGroupTrxDAL = new PayGroupTrxDAL();
                    DateTime _tmpEndDt = payGroupTrxDAL.GetEndDate("EAPP", obj.Period.Value, dbconn);
                    // A year-1900 end date from the EAPP pay group is a placeholder, so
                    // DateTime.MaxValue is used and the claim query has no upper bound.
                    if (_tmpEndDt.Year == 1900)
                    {
                        _tmpEndDt = DateTime.MaxValue;
                    }
                    ds.Tables.Add(employeeDAL.LoadProcessedEmployeeForMedicalClaim(obj, _tmpEndDt, dbconn));
                }
                else if (obj.CustomMessage == "BONUSDUE")
                    ds.Tables.Add(employeeDAL.LoadProcessedForBonusDue(obj, dbconn));
                else if (obj.CustomMessage == "LOA")
                {
                    ds.Tables.Add(employeeDAL.LoadProcessedForTerminationLoa(obj, dbconn));

                    InactiveDAL inactiveDAL = new InactiveDAL();
                    ds.Tables.Add(inactiveDAL.GetPayCycleByCode(obj.Code, dbconn));
                }
                else
                    ds.Tables.Add(employeeDAL.LoadProcessedEmployee(obj, dbconn));

                // The settings update runs after the employees are loaded, on the same connection
                // with no transaction of its own.
                if (obj.CustomMessage == "LEA_ENCASH")
                {
                    Lorrerex.eSolution.ePayroll.DAL.PayPara1DAL objPP1DAL = new Lorrerex.eSolution.ePayroll.DAL.PayPara1DAL();
                    objPP1DAL.UpdateLeaveEncashSetting(obj.Code, obj.IsPayment, obj.FixedAmount, dbconn);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                employeeDAL = null;
                if (islocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Returns AMT_EE from the first not-affect-gross row for the period, cycle and employee,
        /// or 0 when none exists.
        /// </summary>
        public double GetAmoutNotAffectGross(ModifyRecord obj, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            PHtrxDAL pHtrxDAL = new PHtrxDAL();
            double AMT_EE = 0;

            bool isLocal = false;

            try
            {

                if (dbconn == null)
                {
                    isLocal = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }

                DataTable dt = pHtrxDAL.GetNotAffectGrossAmount(obj.PERIOD, obj.CYCLE, obj.EMP_NO, dbconn);

                if (dt != null && dt.Rows.Count > 0)
                {
                    AMT_EE = Convert.ToDouble(dt.Rows[0]["AMT_EE"]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            finally
            {
                pHtrxDAL = null;
                if (isLocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return AMT_EE;

        }

        /*INSERT INTOTABLE*/
        protected double GetTransactionByICAndDateRange(
            string NewIC, DateTime FromDate, DateTime ToDate, DbConnect db)
        {
            // Reads the amount for one national ID within the date range through the connection
            // passed in. InsertIntoTableRef passes its second connection here.
            double gp_amt = 0;
            ExternalTablesDAL exTablesDAL = new ExternalTablesDAL();

            try
            {
                gp_amt = exTablesDAL.GetGpAmount(NewIC, FromDate, ToDate, db);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                exTablesDAL = null;
            }
            return gp_amt;
        }

        /// <summary>
        /// Collects an amount per employee from a second database named in the sd_connectionstring
        /// setup parameter and stages non-zero amounts as allowance rows for the current user. It
        /// returns a table of the employee numbers that received a row. The user's earlier staged
        /// rows are deleted first, even when no employee qualifies.
        /// </summary>
        public DataSet InsertIntoTableRef(
            string QueryAll, string AllowanCode, DateTime FromDate,
            DateTime ToDate, string Period, string Cycle, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            // Opens the main database through the base class's OpenDB, after which dbconn is used
            // for the queries below.
            OpenDB(token);

            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            DataColumn EmpNoC = new DataColumn("EMP_NO", typeof(string));
            dt.Columns.Add(EmpNoC);

            TableRefDAL tableRefDAL = new TableRefDAL();
            EmployeeDAL employeeDAL = new EmployeeDAL();
            ESETUP0DAL eSetupDAL = new ESETUP0DAL();
            ESetup0 objESetup = new ESetup0();
            List<TableRef> objTableRefs = new List<TableRef>();

            // QueryAll selects the employees, each with the NEW_IC used to look up the amount.
            DataTable dtEmp = employeeDAL.GetNationalIDEmployee(QueryAll, dbconn);

            tableRefDAL.DeleteByUserID(accesstoken.User, dbconn);


            // Get Staff Discount Server, DB, Id, Password
            objESetup.Param = "sd_connectionstring";
            // The setup parameter must be a comma-separated list of server, database, user and
            // password. A blank value or fewer than four parts throws before anything is staged.
            objESetup.Category = "ePayroll";
            string dsSetup = eSetupDAL.LoadSetupParam(objESetup, dbconn);
            if (dsSetup.Trim() == string.Empty)
                throw new Exception("Staff Discount Server/Database connection string missing.");

            string sdbserver = string.Empty;
            string sdbdatabase = string.Empty;
            string sdbuserid = string.Empty;
            string sdbpassword = string.Empty;

            string[] splParam = dsSetup.Trim().Split(',');
            if (splParam.Length < 4)
                throw new Exception("Staff Discount Server/Database connection wrong.");

            sdbserver = splParam[0].Trim();
            sdbdatabase = splParam[1].Trim();
            sdbuserid = splParam[2].Trim();
            sdbpassword = splParam[3].Trim();

            if (dtEmp != null && dtEmp.Rows.Count > 0)
            {
                // A separate connection is opened to the database from the setup parameter; the
                // main connection stays open while it is read.
                DbConnect sddbconn = new DbConnect();
                DbToken sdtoken = new DbToken();

                sdtoken.Server = sdbserver;
                sdtoken.Database = sdbdatabase;
                sdtoken.User = sdbuserid;
                sdtoken.Id = sdbpassword;
                sdtoken.DbSource = 1;
                sdtoken.PromptDebugInfo = "";
                sdtoken.DebugFilePath = System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"] != null ? System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"].ToString() : "";
                sdtoken.ParamSyntax = "@";

                sddbconn.OpenConnection(sdtoken);

                for (int i = 0; i < dtEmp.Rows.Count; i++)
                {
                    TableRef objTableRef = new TableRef();

                    string NEW_IC = dtEmp.Rows[i]["NEW_IC"].ToString().Trim();
                    string EMP_NO = dtEmp.Rows[i]["EMP_NO"].ToString().Trim();

                    // Employees whose amount is 0 are skipped and neither staged nor returned.
                    objTableRef.ValueEE = GetTransactionByICAndDateRange(
                        NEW_IC, FromDate, ToDate, sddbconn);

                    // skip process for zero                
                    if (objTableRef.ValueEE == 0) continue;

                    // Each staged row carries the allowance code as field, frequency 0, P_HTRX as
                    // target table, and the requested period and cycle.
                    objTableRef.UserID = accesstoken.User;
                    objTableRef.Field = AllowanCode;
                    objTableRef.Frequency = 0;
                    objTableRef.Employee.No = EMP_NO;
                    objTableRef.TableName = "P_HTRX";
                    objTableRef.Period.Value = Period;
                    objTableRef.Cycle = Cycle;
                    objTableRefs.Add(objTableRef);

                    DataRow drEmp = dt.NewRow();
                    drEmp["EMP_NO"] = EMP_NO;
                    dt.Rows.Add(drEmp);
                }

                // Both connections close after the read pass.
                sddbconn.CloseConnection();
                CloseDB();
            }

            // insert into table ref
            if (objTableRefs.Count > 0)
            {
                // dbconn is cleared before OpenDB is called again, so the insert pass opens a
                // connection of its own.
                dbconn = null;
                OpenDB(token);
                for (int i = 0; i < objTableRefs.Count; i++) // START
                {
                    tableRefDAL.InsertEmployeeNumberandFieldandValueEEandFrequency(objTableRefs[i], dbconn);
                }
            }

            ds.Tables.Add(dt);

            CloseDB();
            return ds;

        }
        /*INSERT INTO TABLE END*/

        public DataSet GetLeaveEnashReport(Query query, AccessTokenDB accesstoken)
        {
            // Loads the leave encashment report for the user and masks HIDEWAGE with asterisks.
            // WQuery Y masks every row. Any other non-empty value except N masks only employees on
            // the hide-wage list. N or empty masks nothing.
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            Phist1DAL pdal = new Phist1DAL();
            DataSet ds = new DataSet();
            bool isLocal = false;
            try
            {

                if (dbconn == null)
                {
                    isLocal = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }

                DataTable dt1 = pdal.GetLeaveEnchashData(accesstoken.User, query, dbconn);
                if (query.WQuery == "Y")
                {
                    foreach (DataRow drT in dt1.Rows)
                    {
                        drT["HIDEWAGE"] = "**********";
                    }
                }
                else if (query.WQuery != "N" && query.WQuery.Length > 0)
                {
                    DataTable dt2 = pdal.GetHideWageEmpNo(accesstoken.User, query, dbconn);
                    DataRow[] dRow = null;
                    foreach (DataRow dr in dt2.Rows)
                    {
                        // Only the first report row per hidden employee is masked, matched on
                        // EMPCODE.
                        dRow = dt1.Select("EMPCODE='" + dr["EMP_NO"].ToString().Trim() + "'");
                        if (dRow != null && dRow.Length > 0)
                            dRow[0]["HIDEWAGE"] = "**********";
                    }
                }

                // AcceptChanges marks the masking as the table's current state, so the returned
                // rows are not flagged as modified.
                dt1.AcceptChanges();
                ds.Tables.Add(dt1);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                pdal = null;
                if (isLocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        #region MSO_MEDISAVE
        /// <summary>
        /// Saves the MediSave form settings as ten control values keyed E, A1, A2, A3, FD, TD, C,
        /// F, R and M for this user. Dates are stored as dd/MM/yyyy, and LoadMedisave returns these
        /// values for the form to reload.
        /// </summary>
        private void SaveMediSaveForm(MediSaveForm obj, string UserID, DbConnect dbconn)
        {
            FormSave formsave = new FormSave();
            List<FormSave> listformsave = new List<FormSave>();

            formsave.FormName = "MediSave";
            formsave.UserID = UserID;
            formsave.Control = "E";
            formsave.ControlValue = obj.Entitlement.ToString();
            listformsave.Add(formsave);

            formsave = new FormSave();
            formsave.FormName = "MediSave";
            formsave.UserID = UserID;
            formsave.Control = "A1";
            formsave.ControlValue = obj.Code1.Trim();
            listformsave.Add(formsave);

            formsave = new FormSave();
            formsave.FormName = "MediSave";
            formsave.UserID = UserID;
            formsave.Control = "A2";
            formsave.ControlValue = obj.Code2.Trim();
            listformsave.Add(formsave);

            formsave = new FormSave();
            formsave.FormName = "MediSave";
            formsave.UserID = UserID;
            formsave.Control = "A3";
            formsave.ControlValue = obj.Code3.Trim();
            listformsave.Add(formsave);

            formsave = new FormSave();
            formsave.FormName = "MediSave";
            formsave.UserID = UserID;
            formsave.Control = "FD";
            formsave.ControlValue = obj.FromDate.ToString("dd/MM/yyyy");
            listformsave.Add(formsave);

            formsave = new FormSave();
            formsave.FormName = "MediSave";
            formsave.UserID = UserID;
            formsave.Control = "TD";
            formsave.ControlValue = obj.ToDate.ToString("dd/MM/yyyy");
            listformsave.Add(formsave);

            formsave = new FormSave();
            formsave.FormName = "MediSave";
            formsave.UserID = UserID;
            formsave.Control = "C";
            formsave.ControlValue = obj.Classification;
            listformsave.Add(formsave);

            formsave = new FormSave();
            formsave.FormName = "MediSave";
            formsave.UserID = UserID;
            formsave.Control = "F";
            formsave.ControlValue = obj.FilterBy;
            listformsave.Add(formsave);

            formsave = new FormSave();
            formsave.FormName = "MediSave";
            formsave.UserID = UserID;
            formsave.Control = "R";
            formsave.ControlValue = obj.RoundMethod;
            listformsave.Add(formsave);

            formsave = new FormSave();
            formsave.FormName = "MediSave";
            formsave.UserID = UserID;
            formsave.Control = "M";
            formsave.ControlValue = obj.MaxAmount.ToString();
            listformsave.Add(formsave);

            SaveFormData(listformsave, dbconn);
        }

        /// <summary>
        /// Rebuilds MediSave rows for the selected employees and year. It saves the form settings,
        /// deletes existing rows, then creates one row per medical claim row, or one
        /// full-entitlement row for employees without claims. Employees not active at ToDate are
        /// skipped, and the rows are bulk copied into MEDISAVE in one transaction when this method
        /// opened the connection.
        /// </summary>
        public void ProcessMsoMedisave(MediSaveForm obj, AccessTokenDB accesstoken)
        {
            MediSaveDAL dalMse = new MediSaveDAL();
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

            bool islocal = false;
            try
            {
                if (dbconn == null)
                {
                    islocal = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }
                // Settings are saved before the employee check and outside the transaction, so
                // they persist even when no employee qualifies.
                SaveMediSaveForm(obj, accesstoken.User, dbconn);

                DataTable dtE = dalMse.GetEmployeeForMsoMedisave(obj, dbconn);

                if (dtE == null || dtE.Rows.Count == 0) return;

                DataTable dtMedical = dalMse.GetMedical(obj, dbconn);
                // LoadEmpty supplies the MEDISAVE schema the new rows are built on, so column
                // names match the bulk copy mapping.
                DataTable dt = dalMse.LoadEmpty(dbconn);

                // The transaction starts only after the reads, just before the delete, so the
                // delete and the bulk insert commit or roll back together.
                if (islocal)
                    dbconn.TransBegin();
                dalMse.DeleteByEmpNoAndYear(obj, dbconn);

                foreach (DataRow dr in dtE.Rows)
                {
                    // PR holders approved after ToDate are skipped. An empty date or 01/01/1900
                    // counts as no date and keeps them.
                    if (dr["FUND_LEVY"].ToString().Trim() == "PR_ER" || dr["FUND_LEVY"].ToString().Trim() == "PR")
                    {
                        DateTime PR_APPROVE_DATE = !string.IsNullOrEmpty(dr["PR_APPROVE_DATE"].ToString().Trim()) ? (dr["PR_APPROVE_DATE"].ToString() == "01/01/1900" ? DateTime.MinValue : Convert.ToDateTime(Convert.ToDateTime(dr["PR_APPROVE_DATE"]).ToShortDateString())) : DateTime.MinValue;
                        if (PR_APPROVE_DATE > (obj.ToDate))
                        {
                            continue;
                        }
                    }
                    // Staff hired after ToDate are skipped.
                    DateTime HIRED_DATE = !string.IsNullOrEmpty(dr["HIRED_DATE"].ToString().Trim()) ? (dr["HIRED_DATE"].ToString() == "01/01/1900" ? DateTime.MinValue : Convert.ToDateTime(Convert.ToDateTime(dr["HIRED_DATE"]).ToShortDateString())) : DateTime.MinValue;
                    if (HIRED_DATE > (obj.ToDate))
                    {
                        continue;
                    }


                    // Staff terminated before ToDate are skipped. Placeholder dates become
                    // DateTime.MinValue, whose year fails the 1900 test, so employees without a
                    // termination date stay.
                    DateTime TERMINATION_DATE = !string.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString().Trim()) ? (dr["TERMINATION_DATE"].ToString() == "01/01/1900" ? DateTime.MinValue : Convert.ToDateTime(Convert.ToDateTime(dr["TERMINATION_DATE"]).ToShortDateString())) : DateTime.MinValue;
                    if (TERMINATION_DATE < (obj.ToDate) && TERMINATION_DATE.Year > 1900)
                    {
                        continue;
                    }

                    // Claims are matched on EMPCODE, trimmed and upper-cased, against the trimmed
                    // EMP_NO. Each matched claim row produces its own MEDISAVE row.
                    var tmpr = dtMedical.AsEnumerable().Where(r => r.Field<string>("EMPCODE").Trim().ToUpper() == dr["EMP_NO"].ToString().Trim());
                    if (tmpr != null && tmpr.Count() > 0)
                    {
                        DataTable dt1 = tmpr.CopyToDataTable();
                        if (dt1 != null && dt1.Rows.Count > 0)
                        {
                            foreach (DataRow dr1 in dt1.Rows)
                            {
                                DataRow newdr = dt.NewRow();

                                newdr["EMPCODE"] = dr1["EMPCODE"];
                                newdr["PERIOD"] = obj.Period.Year;
                                newdr["BF"] = 0;

                                // Round method 1 keeps CONSUME at 2 decimals, and MEDISAVE
                                // subtracts the claim less 0.01 passed through FltRound with 0
                                // decimals.
                                if (obj.RoundMethod == "1")
                                {
                                    newdr["CONSUME"] = FltRound(Convert.ToDecimal(dr1["AMOUNT"]), 2);
                                    newdr["MEDISAVE"] = (obj.Entitlement - FltRound(Convert.ToDecimal(dr1["AMOUNT"]) - Convert.ToDecimal("0.01"), 0));
                                }
                                else if (obj.RoundMethod == "2")
                                {
                                    // Round method 2 drops cents from the claim: with entitlement
                                    // 500 and claim 120.50, CONSUME is 120 and MEDISAVE 380.
                                    newdr["CONSUME"] = Math.Floor(Convert.ToDecimal(dr1["AMOUNT"]));
                                    newdr["MEDISAVE"] = (obj.Entitlement - Math.Floor(Convert.ToDecimal(dr1["AMOUNT"])));
                                }
                                else
                                {
                                    // Any other method keeps the exact claim and floors the
                                    // remainder: 500 − 120.50 gives CONSUME 120.50 and MEDISAVE
                                    // 379.
                                    newdr["CONSUME"] = Convert.ToDecimal(dr1["AMOUNT"]);
                                    newdr["MEDISAVE"] = (Math.Floor(obj.Entitlement - Convert.ToDecimal(dr1["AMOUNT"])));
                                }

                                // A negative remaining MediSave amount is stored as 0.
                                if (Convert.ToInt32(newdr["MEDISAVE"]) < 0) newdr["MEDISAVE"] = 0;

                                // For one specific CustomKey value, CPFAMT is the unused
                                // entitlement capped at MaxAmount and rounded up. For 500 − 120.50
                                // = 379.50 with MaxAmount 300 it is 300, and with MaxAmount 400 it
                                // is 380.
                                if (accesstoken.CustomKey == "RENLANEX")
                                {
                                    decimal entitlement = obj.Entitlement;
                                    decimal consume = Convert.ToDecimal(newdr["CONSUME"]);

                                    decimal maxAmount = obj.MaxAmount;

                                    decimal _cpfamt = entitlement - consume;
                                    _cpfamt = _cpfamt > maxAmount ? maxAmount : _cpfamt;
                                    newdr["CPFAMT"] = Math.Ceiling(Convert.ToDecimal(_cpfamt));
                                }

                                dt.Rows.Add(newdr);
                            }
                        }
                    }
                    else
                    {
                        // Employees without claims get CONSUME 0 and the full entitlement. CPFAMT
                        // is the form's fixed amount, except for that CustomKey, where the same
                        // capped calculation applies.
                        DataRow newdr = dt.NewRow();

                        newdr["EMPCODE"] = dr["EMP_NO"];
                        newdr["PERIOD"] = obj.Period.Year;
                        newdr["BF"] = 0;

                        newdr["CONSUME"] = 0;
                        newdr["MEDISAVE"] = obj.Entitlement;
                        if (accesstoken.CustomKey == "RENLANEX")
                        {
                            decimal entitlement = obj.Entitlement;
                            decimal consume = Convert.ToDecimal(newdr["CONSUME"]);

                            decimal maxAmount = obj.MaxAmount;

                            decimal _cpfamt = entitlement - consume;
                            _cpfamt = _cpfamt > maxAmount ? maxAmount : _cpfamt;
                            newdr["CPFAMT"] = Math.Ceiling(Convert.ToDecimal(_cpfamt));
                        }
                        else
                            newdr["CPFAMT"] = obj.CpfAmt;

                        dt.Rows.Add(newdr);
                    }
                }
                dt.AcceptChanges();

                if (dt != null && dt.Rows.Count > 0)
                {
                    // The bulk copy runs inside dbconn's current transaction and fires table
                    // triggers and checks constraints, so those rules apply to every copied row.
                    SqlBulkCopy objbulk = new SqlBulkCopy((SqlConnection)dbconn.dbConn, SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.FireTriggers, (SqlTransaction)dbconn.dbTrans);
                    objbulk.DestinationTableName = "MEDISAVE";
                    foreach (DataColumn item in dt.Columns)
                    {
                        // Columns are mapped by name, so every column of the DataTable must exist
                        // in MEDISAVE.
                        objbulk.ColumnMappings.Add(item.ToString(), item.ToString());
                    }
                    objbulk.WriteToServer(dt);
                    objbulk.Close();
                }
                if (islocal)
                    dbconn.TransCommit();
            }
            catch (Exception ex)
            {
                if (islocal)
                    dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                dalMse = null;
                if (islocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Returns the MediSave rows for the query as the first table and this user's saved form
        /// settings, named medisave, as the second.
        /// </summary>
        public DataSet LoadMedisave(MediSaveForm obj, AccessTokenDB accesstoken)
        {
            DataSet ds = new DataSet();
            MediSaveDAL dalMse = new MediSaveDAL();
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

            bool isLocal = false;

            try
            {
                if (dbconn == null)
                {
                    isLocal = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }
                ds.Tables.Add(dalMse.LoadAll(obj, dbconn));

                FormDataDAL formDataDAL = new FormDataDAL();
                DataTable dt = formDataDAL.LoadByForm("MediSave", accesstoken.User, dbconn);
                dt.TableName = "medisave";
                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            finally
            {
                dalMse = null;

                if (isLocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
            return ds;
        }

        /// <summary>
        /// Deletes MediSave rows for the employees and year in obj, without a transaction or a form
        /// save.
        /// </summary>
        public void DeleteMediSaveByPeriodAndQuery(MediSaveForm obj, AccessTokenDB accesstoken)
        {
            MediSaveDAL dalMse = new MediSaveDAL();
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);

            bool islocal = false;
            try
            {
                if (dbconn == null)
                {
                    islocal = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }

                dalMse.DeleteByEmpNoAndYear(obj, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalMse = null;

                if (islocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Saves the form settings and then updates each listed row separately. No transaction is
        /// opened, so a failure partway leaves the earlier updates in place.
        /// </summary>
        public void UpdateMediSaveByID(List<MediSave> lsobj, MediSaveForm obj,
            AccessTokenDB access)
        {
            MediSaveDAL dalMse = new MediSaveDAL();
            DbToken token = MiscBAL.initsqlserverDbToken(access);

            bool isLocal = false;
            try
            {
                if (dbconn == null)
                {
                    isLocal = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }

                SaveMediSaveForm(obj, access.User, dbconn);

                for (int fi = 0; fi < lsobj.Count; fi++)
                {
                    dalMse.Update(lsobj[fi], dbconn);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalMse = null;

                if (isLocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Deletes each listed row and then saves the form settings. The settings are saved only if
        /// every delete succeeded.
        /// </summary>
        public void DeleteMediSaveByID(List<MediSave> lsobj, MediSaveForm obj,
            AccessTokenDB access)
        {
            MediSaveDAL dalMse = new MediSaveDAL();
            DbToken token = MiscBAL.initsqlserverDbToken(access);
            bool isLocal = false;
            try
            {
                if (dbconn == null)
                {
                    isLocal = true;
                    dbconn = new DbConnect();
                    dbconn.OpenConnection(token);
                }

                for (int fi = 0; fi < lsobj.Count; fi++)
                {
                    dalMse.Delete(lsobj[fi], dbconn);
                }

                SaveMediSaveForm(obj, access.User, dbconn);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalMse = null;

                if (isLocal)
                {
                    dbconn.CloseConnection();
                    dbconn = null;
                }
            }
        }

        /// <summary>
        /// Builds the MSO summary with one row per employee: basic salary, a column per period with
        /// MSO_OW, the summed MSO_AW, the total additional wage and MEDISAVE. The period columns
        /// are then renamed 01 to 12. The connection opened here is closed on the normal path only,
        /// as there is no finally block.
        /// </summary>
        public DataSet GetMsoSummaryReport(MediSaveForm obj, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            bool islocal = false;
            if (dbconn == null)
            {
                islocal = true;
                dbconn = new DbConnect();
                dbconn.OpenConnection(token);
            }

            DataSet ds = new DataSet();
            EmployeeProgressionDAL employeeProgressionDAL = new EmployeeProgressionDAL();
            YTDEmployeeDAL YTDEmployeeDAL = new YTDEmployeeDAL();
            // The table starts with EMP_NO, EMP_NAME, BASIC and TOTAL_AW, then twelve
            // two-character month columns at positions 4 to 15, then MEDISAVE and MSO_AW.
            DataTable dtMSO = MsoSummaryDataTable();
            List<string> ListPeriod = obj.ListPeriod;
            // LastDate is the last day of obj's period, for example 202412 gives 31 Dec 2024. It
            // limits which salary applies.
            DateTime NewDate = DateTime.ParseExact(obj.Period.Value + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
            NewDate = NewDate.AddMonths(1);
            DateTime LastDate = NewDate.AddDays(-1);
            DataTable dtEmployee = employeeProgressionDAL.GetSalarybyPayperiodAndEmpNo(obj, obj.Query.XQuery, LastDate, dbconn);
            // The MSO data query receives only ListPeriod[0] as its period argument; rows for each
            // period are picked out of it below.
            DataTable dtTemp = YTDEmployeeDAL.GetMsoDataForRenlaNex(obj.Query.XQuery, ListPeriod[0], dbconn);

            int iPeriod = 0;
            // Each two-character month column is renamed to the next ListPeriod value so rows can
            // be written by period. ListPeriod must hold at least twelve entries or indexing
            // fails.
            for (int i = 0; i < dtMSO.Columns.Count; i++)            //rename Columns
            {
                if (dtMSO.Columns[i].ColumnName.Length == 2)
                {
                    dtMSO.Columns[i].ColumnName = ListPeriod[iPeriod];
                    iPeriod++;
                }
            }

            // NEW_SALARY must be numeric on every returned row, because Convert.ToDecimal is
            // applied without a blank check.
            foreach (DataRow dr in dtEmployee.Rows)
            {
                DataRow newdtMSO = dtMSO.NewRow();

                string EMP_NO = dr["EMP_NO"].ToString();
                string EMP_NAME = dr["EMP_NAME"].ToString();
                decimal NEW_SALARY = Convert.ToDecimal(dr["NEW_SALARY"]);

                newdtMSO["EMP_NO"] = EMP_NO.Trim();
                newdtMSO["EMP_NAME"] = EMP_NAME.Trim();
                newdtMSO["BASIC"] = NEW_SALARY;

                for (int i = 0; i < ListPeriod.Count; i++)
                {
                    // Each period column takes MSO_OW from the first matching row for that period
                    // and employee. Periods without data stay empty until the fill pass below.
                    DataRow[] drTemp = dtTemp.Select("PERIOD='" + ListPeriod[i] + "' AND EMP_CODE='" + EMP_NO + "'");
                    if (drTemp != null && drTemp.Length > 0)
                    {
                        newdtMSO[ListPeriod[i]] = drTemp[0]["MSO_OW"].ToString();
                    }
                }

                decimal MSO_AW = 0;
                decimal MEDISAVE = 0;
                decimal TOTAL_AW = 0;

                // MSO_AW and MSOADDWAGE are summed over every listed period, for example 100 and
                // 250 of AW give 350. MEDISAVE is always reported as 0.
                for (int i = 0; i < ListPeriod.Count; i++)
                {
                    DataRow[] drTemp = dtTemp.Select("PERIOD='" + ListPeriod[i] + "' AND EMP_CODE='" + EMP_NO + "'");
                    if (drTemp != null && drTemp.Length > 0)
                    {
                        MSO_AW = MSO_AW + Convert.ToDecimal(drTemp[0]["MSO_AW"]);
                        MEDISAVE = 0;
                        TOTAL_AW = TOTAL_AW + Convert.ToDecimal(drTemp[0]["MSOADDWAGE"]);
                    }
                }

                newdtMSO["MSO_AW"] = MSO_AW;
                newdtMSO["MEDISAVE"] = MEDISAVE;
                newdtMSO["TOTAL_AW"] = TOTAL_AW;

                dtMSO.Rows.Add(newdtMSO);
            }

            // fill empty amounts and restore month column names
            int iMonth = 1;
            // Empty decimal cells become 0 so the report shows zeros instead of blanks.
            for (int i = 0; i < dtMSO.Columns.Count; i++)
            {
                if (dtMSO.Columns[i].DataType == typeof(decimal))
                {
                    foreach (DataRow row in dtMSO.Rows)
                    {
                        if (row[dtMSO.Columns[i].ColumnName].ToString() == string.Empty)
                            row[dtMSO.Columns[i].ColumnName] = 0;
                    }
                }

                // The twelve period columns at positions 4 to 15 get month names 01 to 12 back, so
                // the report layout does not depend on the period values.
                if (i >= 4 && i <= 15)
                {
                    dtMSO.Columns[i].ColumnName = iMonth.ToString("D2");
                    iMonth++;
                }
            }

            ds.Tables.Add(dtMSO);
            if (islocal)
            {
                dbconn.CloseConnection();
                dbconn = null;
            }
            return ds;
        }

        /// <summary>
        /// Adds the first row's MSO_AW to drmso and sets TOTAL_AW from both rows' MSOADDWAGE;
        /// MEDISAVE is set to 0. drmso must have an MSOADDWAGE column.
        /// </summary>
        private DataRow BindAmount(DataRow[] dataRows, DataRow drmso)
        {
            drmso["MSO_AW"] = Convert.ToDecimal(drmso["MSO_AW"]) + Convert.ToDecimal(dataRows[0]["MSO_AW"]);
            drmso["MEDISAVE"] = 0;
            drmso["TOTAL_AW"] = Convert.ToDecimal(drmso["MSOADDWAGE"]) + Convert.ToDecimal(dataRows[0]["MSOADDWAGE"]);
            return drmso;
        }

        /// <summary>
        /// Creates the empty MSO summary schema that GetMsoSummaryReport fills. The column order
        /// matters, because that method renames columns by position.
        /// </summary>
        private DataTable MsoSummaryDataTable()
        {
            DataTable DT1 = new DataTable("dtMsoSummary");
            DataColumn dc;

            dc = new DataColumn("EMP_NO", typeof(string));
            DT1.Columns.Add(dc);

            dc = new DataColumn("EMP_NAME", typeof(string));
            DT1.Columns.Add(dc);

            dc = new DataColumn("BASIC", typeof(decimal));
            DT1.Columns.Add(dc);

            dc = new DataColumn("TOTAL_AW", typeof(decimal));
            DT1.Columns.Add(dc);

            dc = new DataColumn("01", typeof(decimal));
            DT1.Columns.Add(dc);

            dc = new DataColumn("02", typeof(decimal));
            DT1.Columns.Add(dc);

            dc = new DataColumn("03", typeof(decimal));
            DT1.Columns.Add(dc);

            dc = new DataColumn("04", typeof(decimal));
            DT1.Columns.Add(dc);

            dc = new DataColumn("05", typeof(decimal));
            DT1.Columns.Add(dc);

            dc = new DataColumn("06", typeof(decimal));
            DT1.Columns.Add(dc);

            dc = new DataColumn("07", typeof(decimal));
            DT1.Columns.Add(dc);

            dc = new DataColumn("08", typeof(decimal));
            DT1.Columns.Add(dc);

            dc = new DataColumn("09", typeof(decimal));
            DT1.Columns.Add(dc);

            dc = new DataColumn("10", typeof(decimal));
            DT1.Columns.Add(dc);

            dc = new DataColumn("11", typeof(decimal));
            DT1.Columns.Add(dc);

            dc = new DataColumn("12", typeof(decimal));
            DT1.Columns.Add(dc);

            dc = new DataColumn("MEDISAVE", typeof(decimal));
            DT1.Columns.Add(dc);

            dc = new DataColumn("MSO_AW", typeof(decimal));
            DT1.Columns.Add(dc);

            return DT1;
        }

        #endregion

        #region REIMBURSEMENT LISTING
        /// <summary>
        /// Returns reimbursement data chosen by TableName. P gives distinct headers, filtered by
        /// date only when FromDate is set. API gives the API list. Anything else gives the items of
        /// one applied expense.
        /// </summary>
        public DataSet GetReimbursementList(ReimbursementList obj, AccessTokenDB accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            bool islocal = false;
            if (dbconn == null)
            {
                islocal = true;
                dbconn = new DbConnect();
                dbconn.OpenConnection(token);
            }

            DataSet ds = new DataSet();
            SQLDAL _SQLDAL = new SQLDAL();
            DataTable dt = new DataTable();
            if (obj.TableName == "P")
            {
                // Dates are passed as yyyy-MM-dd strings; an unset FromDate sends null for both
                // bounds.
                if (obj.FromDate != DateTime.MinValue)
                    dt = _SQLDAL.GetReimbursementHeaderDistinct(
                        obj.ParentStatus, obj.ChildStatus, dbconn, obj.Query.cQuery,
                        obj.FromDate.ToString("yyyy-MM-dd"), obj.ToDate.ToString("yyyy-MM-dd"));
                else
                    dt = _SQLDAL.GetReimbursementHeaderDistinct(
                        obj.ParentStatus, obj.ChildStatus, dbconn, obj.Query.cQuery, null, null);
            }
            else if (obj.TableName == "API")
                dt = _SQLDAL.ApiGetReimbursementList(
                           obj.ParentStatus, obj.ChildStatus, obj.Query.cQuery,
                           obj.FromDate, obj.ToDate, dbconn);
            else
                dt = _SQLDAL.GetReimbursementListItems(obj.AppliedExpenseId, dbconn);

            ds.Tables.Add(dt);

            if (islocal)
            {
                dbconn.CloseConnection();
                dbconn = null;
            }
            return ds;
        }

        /// <summary>
        /// Copies the approved items of one applied expense into the TableRef staging table as
        /// allowance rows for the user, period and cycle, in one transaction when this method opens
        /// the connection.
        /// </summary>
        public void TransferReimbursement(ReimbursementList obj, AccessToken accesstoken)
        {
            DbToken token = MiscBAL.initsqlserverDbToken(accesstoken);
            SQLDAL _SQLDAL = new SQLDAL();
            TableRefDAL tableREfDAL = new TableRefDAL();
            DataTable dt = new DataTable();
            TableRef objTableRef = new TableRef();

            bool islocal = false;
            try
            {
                if (dbconn == null)
                {
                    islocal = true;
                    // The connection comes from the base class's OpenDB and receives the token's
                    // IsEncrypt setting before the transaction begins.
                    OpenDB(token);
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                    dbconn.TransBegin();
                }
                if (dbconn != null)
                    dbconn.IsEncrypt = accesstoken.IsEncrypt;
                dt = _SQLDAL.GetReimbursementListItemsForProcess(obj.AppliedExpenseId, dbconn);

                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Rows with an amount or an allowance code pass this test, but the check
                        // below writes only rows with a non-zero amount.
                        if (Convert.ToDouble(dt.Rows[i]["ApprovedAmount"]) != 0 || dt.Rows[i]["AllowanceCode"].ToString().Trim() != string.Empty)
                        {
                            objTableRef = new TableRef();
                            objTableRef.Employee.No = dt.Rows[i]["EmpNo"].ToString();
                            objTableRef.UserID = accesstoken.User.UserID;
                            objTableRef.Period.Value = obj.Period.Value;
                            objTableRef.Cycle = obj.Period.sCycle;
                            objTableRef.TableName = "P_HTRX";
                            objTableRef.Rate = 0;
                            // Every staged row uses SGD as currency, type ALLOWANCE, rate 0 and
                            // frequency 0. The allowance code serves as both field and document
                            // name.
                            objTableRef.CurrCode = "SGD";
                            objTableRef.RateType = "";
                            objTableRef.TempType = "ALLOWANCE";
                            objTableRef.ValueEE = Convert.ToDouble(dt.Rows[i]["ApprovedAmount"]);
                            objTableRef.Field = dt.Rows[i]["AllowanceCode"].ToString();
                            objTableRef.Frequency = 0;
                            objTableRef.DocName = dt.Rows[i]["AllowanceCode"].ToString();
                            if (objTableRef.ValueEE != 0)
                            {
                                tableREfDAL.InsertDataFromCasualTable(objTableRef, dbconn);
                            }
                        }
                    }
                }
                if (islocal)
                {
                    dbconn.TransCommit();
                }
            }
            catch (Exception ex)
            {
                if (islocal) dbconn.TransRollback();
                throw ex;
            }
            finally
            {
                _SQLDAL = null;
                if (islocal)
                {
                    CloseDB();
                }
            }
        }
        #endregion
    }
}
