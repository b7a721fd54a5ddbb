/*
 * Reads and writes employee termination (exit) records for the payroll business layer. The two
 * loaders ask TerminationDAL for a DataTable and map its rows onto Employee objects. In those
 * rows, null, blank or "01/01/1900" dates become the default DateTime, and some extra columns are
 * read only for one customised company code. SaveEmployeeTermination builds a resignation record
 * from a dd/MM/yyyy date and hands it to SaveTerminationRecord; if the employee is already in
 * status "TD", it reuses that employee's existing record ID. Each loader opens the database only
 * when zo is null and closes only what it opened, and CalculateServiceYear with GetMonthDifferent
 * turns two dates into a year/month service text.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.eSolution.Class;
using System.Globalization;
using Lorrerex.PayrollCore;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class EmployeeBAL : BaseBAL, IEmployeeBAL, IDisposable
    {
        /// <summary>
        /// Returns one Employee per termination row for the employee in obj, in the order the DAL
        /// returns the rows. An empty table gives an empty list, never null. The obj argument is
        /// read before the loop and is then reused as the per-row object.
        /// </summary>
        public List<Employee> LoadTerminationRecordByEmpNo(Employee obj, AccessToken accesstoken)
        {
            // create DbToken
            DbToken dbTokenCriteria = MiscBAL.initsqlserverDbToken(accesstoken);
            // Initialize a new instance adaptor object
            TerminationDAL daoEmployee = new TerminationDAL();
            DataTable dtbEmployee = new DataTable();
            List<Employee> employeeList = new List<Employee>();
            // True only when this call did the OpenDB, so the finally block closes the database
            // only for calls that opened it and leaves a caller's open state alone.
            bool isOpenedHere = false;
            try
            {
                // Open database
                if (zo == null)
                {
                    isOpenedHere = true;
                    // Open Database
                    OpenDB(dbTokenCriteria);
                }

                // The DAL receives zo as it stands, whether it was opened here or by the caller.
                dtbEmployee = daoEmployee.LoadTerminationRecordByEmpNo(obj, zo);
                // Captured before the loop because obj is replaced with a new Employee on every
                // row, which would otherwise lose the caller's flag.
                bool IsEmsSubCode = obj.IsEmsSubCode;

                if (dtbEmployee.Rows.Count > 0)
                {
                    for (int irow = 0; irow < dtbEmployee.Rows.Count; irow++)
                    {
                        obj = new Employee();
                        // The rule for every date column here: DBNull leaves the property
                        // untouched, and blank or whitespace text or the exact untrimmed text
                        // "01/01/1900" becomes new DateTime(). Any other value goes through
                        // Convert.ToDateTime under the current culture, which throws on text it
                        // cannot read.
                        if (dtbEmployee.Rows[irow]["TENDER_DATE"] != DBNull.Value)
                            obj.TenderDate = string.IsNullOrEmpty(dtbEmployee.Rows[irow]["TENDER_DATE"].ToString().Trim()) == false ? dtbEmployee.Rows[irow]["TENDER_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(dtbEmployee.Rows[irow]["TENDER_DATE"]) : new DateTime();
                        if (dtbEmployee.Rows[irow]["TERMINATION_DATE"] != DBNull.Value)
                            obj.TerminationDate = string.IsNullOrEmpty(dtbEmployee.Rows[irow]["TERMINATION_DATE"].ToString().Trim()) == false ? dtbEmployee.Rows[irow]["TERMINATION_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(dtbEmployee.Rows[irow]["TERMINATION_DATE"]) : new DateTime();
                        if (dtbEmployee.Rows[irow]["TENDER_TYPE"] != DBNull.Value)
                            obj.Notice_by = (String)dtbEmployee.Rows[irow]["TENDER_TYPE"];
                        if (dtbEmployee.Rows[irow]["NOTICE_PRD"] != DBNull.Value)
                            obj.Notice_period = dtbEmployee.Rows[irow]["NOTICE_PRD"].ToString();
                        // The reason code is trimmed here, unlike in LoadTerminationRecordByID,
                        // which casts it as is.
                        if (dtbEmployee.Rows[irow]["REASON_TERMINATE_CODE"] != DBNull.Value)
                            obj.TerminationReason = dtbEmployee.Rows[irow]["REASON_TERMINATE_CODE"].ToString().Trim();
                        if (dtbEmployee.Rows[irow]["REMARK"] != DBNull.Value)
                            obj.Remark = dtbEmployee.Rows[irow]["REMARK"].ToString();
                        if (dtbEmployee.Rows[irow]["IS_REEMPLOYMENT"] != DBNull.Value)
                            obj.IsReEmploy = dtbEmployee.Rows[irow]["IS_REEMPLOYMENT"].ToString();
                        if (dtbEmployee.Rows[irow]["IS_WITHDRAWN"] != DBNull.Value)
                            obj.IsWithDrawn = dtbEmployee.Rows[irow]["IS_WITHDRAWN"].ToString();
                        if (dtbEmployee.Rows[irow]["WITHDRAWN_DATE"] != DBNull.Value)
                            obj.WithdrawnDate = string.IsNullOrEmpty(dtbEmployee.Rows[irow]["WITHDRAWN_DATE"].ToString().Trim()) == false ? dtbEmployee.Rows[irow]["WITHDRAWN_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(dtbEmployee.Rows[irow]["WITHDRAWN_DATE"]) : new DateTime();
                        if (dtbEmployee.Rows[irow]["REASON"] != DBNull.Value)
                            obj.Reason = dtbEmployee.Rows[irow]["REASON"].ToString();
                        // Read without a DBNull check; DBNull.ToString() yields an empty string,
                        // so a missing service year becomes "".
                        obj.ServiceYear = dtbEmployee.Rows[irow]["SERVICE_YEAR"].ToString();
                        if (dtbEmployee.Rows[irow]["LAST_DAY_WORK"] != DBNull.Value)
                            obj.LastDateOfWork = string.IsNullOrEmpty(dtbEmployee.Rows[irow]["LAST_DAY_WORK"].ToString().Trim()) == false ? dtbEmployee.Rows[irow]["LAST_DAY_WORK"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(dtbEmployee.Rows[irow]["LAST_DAY_WORK"]) : new DateTime();
                        if (dtbEmployee.Rows[irow]["LAST_PAYMENT_DATE"] != DBNull.Value)
                            obj.LastPaymentDate = string.IsNullOrEmpty(dtbEmployee.Rows[irow]["LAST_PAYMENT_DATE"].ToString().Trim()) == false ? dtbEmployee.Rows[irow]["LAST_PAYMENT_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(dtbEmployee.Rows[irow]["LAST_PAYMENT_DATE"]) : new DateTime();
                        // Withheld, blacklist, last-day-employment and the four time columns are
                        // touched only when the token's Customize_Company equals this one value;
                        // for every other company these properties stay as new Employee left them.
                        if (accesstoken.Customize_Company == "LORREVEX")
                        {
                            obj.WithHeld = dtbEmployee.Rows[irow]["WITHHELD"].ToString();
                            obj.IsBlackList = dtbEmployee.Rows[irow]["BLACKLIST"].ToString();
                            // An empty value, including DBNull, whose ToString() is empty, becomes
                            // "N".
                            obj.LastDayEmployment = dtbEmployee.Rows[irow]["LAST_DAY_EMPLOYMENT"].ToString() == string.Empty ? "N" : dtbEmployee.Rows[irow]["LAST_DAY_EMPLOYMENT"].ToString();
                            // Times are parsed with TimeSpan.Parse, so "08:30" gives 8 hours 30
                            // minutes. Blank text gives a zero TimeSpan, and unparsable text
                            // throws.
                            if (dtbEmployee.Rows[irow]["WORK_TIMEIN"] != DBNull.Value)
                                obj.WorkTimeIn = string.IsNullOrEmpty(dtbEmployee.Rows[irow]["WORK_TIMEIN"].ToString().Trim()) == false ? TimeSpan.Parse(dtbEmployee.Rows[irow]["WORK_TIMEIN"].ToString()) : new TimeSpan();
                            if (dtbEmployee.Rows[irow]["WORK_TIMEOUT"] != DBNull.Value)
                                obj.WorkTimeOut = string.IsNullOrEmpty(dtbEmployee.Rows[irow]["WORK_TIMEOUT"].ToString().Trim()) == false ? TimeSpan.Parse(dtbEmployee.Rows[irow]["WORK_TIMEOUT"].ToString()) : new TimeSpan();
                            if (dtbEmployee.Rows[irow]["BREAK_TIMEIN"] != DBNull.Value)
                                obj.BreakTimeIn = string.IsNullOrEmpty(dtbEmployee.Rows[irow]["BREAK_TIMEIN"].ToString().Trim()) == false ? TimeSpan.Parse(dtbEmployee.Rows[irow]["BREAK_TIMEIN"].ToString()) : new TimeSpan();
                            if (dtbEmployee.Rows[irow]["BREAK_TIMEOUT"] != DBNull.Value)
                                obj.BreakTimeOut = string.IsNullOrEmpty(dtbEmployee.Rows[irow]["BREAK_TIMEOUT"].ToString().Trim()) == false ? TimeSpan.Parse(dtbEmployee.Rows[irow]["BREAK_TIMEOUT"].ToString()) : new TimeSpan();
                        }

                        // ID is converted without a DBNull check; it becomes AutoID, which
                        // SaveEmployeeTermination reuses to refer to an existing record.
                        obj.AutoID = Convert.ToInt32(dtbEmployee.Rows[irow]["ID"]);

                        // The sub-reason code is copied only when the caller set IsEmsSubCode and
                        // the column is not DBNull.
                        if (IsEmsSubCode)
                            if (dtbEmployee.Rows[irow]["SUB_REASON_TERMINATE_CODE"] != DBNull.Value)
                                obj.Progression.SubCode = dtbEmployee.Rows[irow]["SUB_REASON_TERMINATE_CODE"].ToString();

                        employeeList.Add(obj);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            finally
            {
                // dispose object
                daoEmployee = null;

                // close database
                if (isOpenedHere)
                {
                    // Runs whether the load succeeded or threw, so an open made by this call is
                    // always paired with CloseDB.
                    CloseDB();
                }
            }

            return employeeList;
        }

        /// <summary>
        /// Records a resignation for obj.EMP_NO_VALUE dated from obj.COLUMN_VALUE and returns a
        /// user message. It returns the failure text when the date precedes the hire date, and
        /// otherwise the success text after SaveTerminationRecord returns. Exceptions from parsing,
        /// loading or saving propagate to the caller.
        /// </summary>
        public string SaveEmployeeTermination(GlobalChangeSchema obj, AccessToken accessToken)
        {
            string empNo = obj.EMP_NO_VALUE;
            CultureInfo provider = CultureInfo.InvariantCulture;
            // The format is exact: two-digit day first, then two-digit month, then four-digit
            // year, under the invariant culture. A single-digit day or month or any other shape
            // throws FormatException before anything is loaded.
            DateTime colValueInDate = DateTime.ParseExact(obj.COLUMN_VALUE, "dd/MM/yyyy", provider);

            string retVal = string.Empty;
            string periodYear;
            var terminateObj = new Employee();

            Employee empObj = new Employee();
            empObj.No = empNo;
            empObj.Progression.EffectivePeriod = obj.Period;
            // Supplies the hire date, termination status, age and retirement date used below. zo
            // is reset to null afterwards, so LoadTerminationRecordByEmpNo, which opens only when
            // zo is null, does its own OpenDB and CloseDB.
            empObj = GetEmployeeInformation(empObj, accessToken);
            zo = null;

            // Only a strictly later hire date fails, so a resignation dated on the hire date
            // itself is accepted. Nothing is saved on this path.
            if (empObj.Hireddate > colValueInDate)
            {
                retVal = "Failed to update. Resignation Date is earlier than Hired Date!";
                return retVal;
            }

            periodYear = obj.Period;
            // Year is the first four characters of Period, so Period must have at least four
            // characters or Substring throws.
            terminateObj.Period.Year = periodYear.Substring(0, 4);
            terminateObj.Cycle.Code = obj.Cycle;
            terminateObj.Period.Value = obj.Period;

            // For an employee already in status "TD", the first loaded termination row's ID is
            // reused so the save refers to that record; otherwise AutoID is 0.
            if (empObj.Termination_status == "TD")
            {
                List<Employee> empList = new List<Employee>();
                empList = LoadTerminationRecordByEmpNo(empObj, accessToken);
                zo = null;

                terminateObj.AutoID = empList[0].AutoID;
            }
            else
            {
                terminateObj.AutoID = 0;                
            }

            // The helper's result supplies the pay group code, and zo is reset again before the
            // save.
            terminateObj.PayGroup.Code = LoadPayGroupByEmployee(empObj, accessToken);
            zo = null;
            // These are fixed resignation values. Tender, termination, last payment and last
            // working dates all equal the parsed date; the reason code is "RESIGN"; the withdrawn
            // and re-employ flags are "F"; and the text fields are blank. Status "TD" makes a
            // later call for the same employee take the ID-reuse branch above.
            terminateObj.Notice_period = "";
            terminateObj.TenderDate = colValueInDate;
            terminateObj.Remark = "";
            terminateObj.IsWithDrawn = "F";
            terminateObj.TerminationDate = colValueInDate;
            terminateObj.LastPaymentDate = colValueInDate;
            terminateObj.Hireddate = empObj.Hireddate;
            terminateObj.IsReEmploy = "F";
            terminateObj.Reason = "";
            terminateObj.Notice_by = "";
            terminateObj.TerminationReason = "RESIGN";
            terminateObj.Myage = empObj.Myage;
            terminateObj.No = empNo;
            terminateObj.Retired_age_date = empObj.Retired_age_date;
            // This is the local server time at saving, not the resignation date.
            terminateObj.ResignCreationDate = System.DateTime.Now;
            terminateObj.Isresigned = true;
            terminateObj.Termination_status = "TD";
            terminateObj.LastDateOfWork = colValueInDate;

            SaveTerminationRecord(terminateObj, accessToken);
            // The success text is returned without checking anything from SaveTerminationRecord;
            // only an exception from it stops this.
            retVal = "Exit record saved successfully.";
            return retVal;
        }

        /// <summary>
        /// Load Employee Termination Record Base On Termination ID
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="accesstoken"></param>
        /// <returns></returns>
        protected Employee LoadTerminationRecordByID(Employee obj, AccessToken accesstoken)
        {
            // create DbToken
            DbToken dbTokenCriteria = MiscBAL.initsqlserverDbToken(accesstoken);
            // Initialize a new instance adaptor object
            TerminationDAL daoEmployee = new TerminationDAL();
            DataTable dtbEmployee = new DataTable();
            // Every row writes into this one object, so with several rows the last row's values
            // win, and with no rows a fresh Employee is returned.
            Employee empObj = new Employee();
            bool isOpenedHere = false;
            try
            {
                // Open database
                if (zo == null)
                {
                    isOpenedHere = true;
                    // Open Database
                    OpenDB(dbTokenCriteria);
                }

                // The date columns below follow the same DBNull, blank and "01/01/1900" rule as
                // LoadTerminationRecordByEmpNo.
                dtbEmployee = daoEmployee.LoadTerminationRecordByID(obj, zo);

                if (dtbEmployee.Rows.Count > 0)
                {
                    for (int irow = 0; irow < dtbEmployee.Rows.Count; irow++)
                    {
                        if (dtbEmployee.Rows[irow]["TENDER_DATE"] != DBNull.Value)
                            empObj.TenderDate = string.IsNullOrEmpty(dtbEmployee.Rows[irow]["TENDER_DATE"].ToString().Trim()) == false ? dtbEmployee.Rows[irow]["TENDER_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(dtbEmployee.Rows[irow]["TENDER_DATE"]) : new DateTime();
                        if (dtbEmployee.Rows[irow]["LAST_DAY_WORK"] != DBNull.Value)
                            empObj.LastDateOfWork = string.IsNullOrEmpty(dtbEmployee.Rows[irow]["LAST_DAY_WORK"].ToString().Trim()) == false ? dtbEmployee.Rows[irow]["LAST_DAY_WORK"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(dtbEmployee.Rows[irow]["LAST_DAY_WORK"]) : new DateTime();
                        if (dtbEmployee.Rows[irow]["TERMINATION_DATE"] != DBNull.Value)
                            empObj.TerminationDate = string.IsNullOrEmpty(dtbEmployee.Rows[irow]["TERMINATION_DATE"].ToString().Trim()) == false ? dtbEmployee.Rows[irow]["TERMINATION_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(dtbEmployee.Rows[irow]["TERMINATION_DATE"]) : new DateTime();
                        if (dtbEmployee.Rows[irow]["TENDER_TYPE"] != DBNull.Value)
                            empObj.Notice_by = (String)dtbEmployee.Rows[irow]["TENDER_TYPE"];
                        if (dtbEmployee.Rows[irow]["NOTICE_PRD"] != DBNull.Value)
                            empObj.Notice_period = dtbEmployee.Rows[irow]["NOTICE_PRD"].ToString();
                        // A direct (String) cast, so a non-DBNull value must already be a string,
                        // and no trimming is done.
                        if (dtbEmployee.Rows[irow]["REASON_TERMINATE_CODE"] != DBNull.Value)
                            empObj.TerminationReason = (String)dtbEmployee.Rows[irow]["REASON_TERMINATE_CODE"];
                        if (dtbEmployee.Rows[irow]["REMARK"] != DBNull.Value)
                            empObj.Remark = dtbEmployee.Rows[irow]["REMARK"].ToString();
                        if (dtbEmployee.Rows[irow]["IS_REEMPLOYMENT"] != DBNull.Value)
                            empObj.IsReEmploy = dtbEmployee.Rows[irow]["IS_REEMPLOYMENT"].ToString();
                        if (dtbEmployee.Rows[irow]["IS_WITHDRAWN"] != DBNull.Value)
                            empObj.IsWithDrawn = dtbEmployee.Rows[irow]["IS_WITHDRAWN"].ToString();
                        if (dtbEmployee.Rows[irow]["WITHDRAWN_DATE"] != DBNull.Value)
                            empObj.WithdrawnDate = string.IsNullOrEmpty(dtbEmployee.Rows[irow]["WITHDRAWN_DATE"].ToString().Trim()) == false ? dtbEmployee.Rows[irow]["WITHDRAWN_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(dtbEmployee.Rows[irow]["WITHDRAWN_DATE"]) : new DateTime();
                        if (dtbEmployee.Rows[irow]["REASON"] != DBNull.Value)
                            empObj.Reason = dtbEmployee.Rows[irow]["REASON"].ToString();
                        if (dtbEmployee.Rows[irow]["LAST_PAYMENT_DATE"] != DBNull.Value)
                            empObj.LastPaymentDate = string.IsNullOrEmpty(dtbEmployee.Rows[irow]["LAST_PAYMENT_DATE"].ToString().Trim()) == false ? dtbEmployee.Rows[irow]["LAST_PAYMENT_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(dtbEmployee.Rows[irow]["LAST_PAYMENT_DATE"]) : new DateTime();
                        empObj.ServiceYear = dtbEmployee.Rows[irow]["SERVICE_YEAR"].ToString();
                        // Only withheld and blacklist are read for the customised company here;
                        // the last-day-employment and time properties stay untouched.
                        if (accesstoken.Customize_Company == "LORREVEX")
                        {
                            empObj.WithHeld = dtbEmployee.Rows[irow]["WITHHELD"].ToString();
                            empObj.IsBlackList = dtbEmployee.Rows[irow]["BLACKLIST"].ToString();
                        }

                        // obj is never reassigned in this method, so its flag can be read inside
                        // the loop directly.
                        if (obj.IsEmsSubCode)
                            if (dtbEmployee.Rows[irow]["SUB_REASON_TERMINATE_CODE"] != DBNull.Value)
                                empObj.Progression.SubCode = dtbEmployee.Rows[irow]["SUB_REASON_TERMINATE_CODE"].ToString();

                        empObj.AutoID = Convert.ToInt32(dtbEmployee.Rows[irow]["ID"]);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            finally
            {
                // dispose object
                daoEmployee = null;

                // close database
                if (isOpenedHere)
                {
                    // Closes only when this call opened, matching LoadTerminationRecordByEmpNo.
                    CloseDB();
                }
            }

            return empObj;
        }

        /// <summary>
        /// Calculate Employee Service Year
        /// </summary>
        /// <param name="HiredDate"></param>
        /// <param name="ResignDate"></param>
        /// <returns></returns>
        protected string CalculateServiceYear(DateTime HiredDate, DateTime ResignDate)
        {
            // An unset (default) resign date is replaced by the current local time, so service is
            // counted up to now.
            if (ResignDate == new DateTime())
                ResignDate = DateTime.Now;

            // The later date is passed first. For example, hired in month 11 of year Y and
            // resigned in month 3 of year Y+3 gives 12*3 + 3 - 11 = 28, plus 1 = 29 months.
            int serviceMonth = GetMonthDifferent(ResignDate, HiredDate);

            // Integer division and remainder split the months, so 29 gives "2 Year - 5 Month";
            // days of the month never affect the result.
            return ((serviceMonth / 12).ToString() + " Year - " + (serviceMonth % 12).ToString() + " Month");
        }

        /// <summary>
        /// Get Different Between 2 Dates
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        protected int GetMonthDifferent(DateTime startDate, DateTime endDate)
        {
            // Counts calendar months from the year and month parts only, then adds 1 so both end
            // months are counted. Two dates in the same month therefore give 1.
            int dif = (12 * (startDate.Year - (endDate.Year)) + startDate.Month - endDate.Month);
            return Math.Abs(dif + 1);
        }
    }
}
