/*
 * Supports a payroll run for one employee at a time. It fills an employee drop-down from EMPLOYEE,
 * gives an employee a one-letter status for a pay period from the PGRP_TRX period dates and the
 * employee's own dates, counts P_HTRX rows flagged TRIAL_RUN 'F', and reads PAYROLL_SERVICE rows.
 * It also moves an employee's transaction rows between P_HTRX and the staging table P_HTRX_TRAX.
 * The Trax methods copy rows into staging, and the SetDataToP_Htrx methods replace the matching
 * P_HTRX rows from staging and then clear it. Every query goes through the shared DB helper, whose
 * ErrMsg some methods clear, read or copy.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;

using Lorrerex.eSolution.Class;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollRunAdapter : BasePage
    {
        /// <summary>
        /// Fills ddl with employees whose LAST_PAYMENT_DATE is on or after dStartDate, is NULL, or
        /// equals the '01/01/1900' value, sorted by the display column. It returns whether the
        /// query ran without a DB error message.
        /// </summary>
        public bool PopulateEmployeeDDL(DropDownList ddl, bool bColSame, string sColName, string sColText, DateTime dStartDate, string ALL_QUERY)
        {
            bool bResult = true;
            string sSql = string.Empty;
            DataTable dtTable = new DataTable();
            IDataReader dtrReader = null;

            // Cleared first so that the success test below reflects only this query and not an
            // earlier call's error.
            DB.ErrMsg = string.Empty;
            Dictionary<string, object> paramList = new Dictionary<string, object>();
            // The start date is passed as MM-dd-yyyy text, not as a DateTime value.
            paramList.Add(@"START_DATE", dStartDate.ToString("MM-dd-yyyy"));
            // ALL_QUERY is spliced in as raw SQL between the EMP_NO filter and the date clause. An
            // empty string works. A non-empty one must start with its own connective and end with
            // whitespace, so "AND X=1 " gives "EMP_NO<>'' AND X=1 AND (...". Column names are only
            // wrapped in brackets. In the bColSame form the text column is returned under the
            // alias EMPNO.
            if (bColSame)
                sSql = "SELECT [" + sColName + "], [" + sColText + "] AS EMPNO FROM EMPLOYEE WHERE EMP_NO<>'' " + ALL_QUERY + "AND (LAST_PAYMENT_DATE  >= " + DB.GetParamSyntax() + "START_DATE OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900') ORDER BY [" + sColText + "]";
            else
                sSql = "SELECT [" + sColName + "], [" + sColText + "] FROM EMPLOYEE WHERE EMP_NO<>'' " + ALL_QUERY + "AND (LAST_PAYMENT_DATE >= " + DB.GetParamSyntax() + "START_DATE OR LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE = '01/01/1900') ORDER BY [" + sColText + "]";
            DB.FillReader(sSql, false, out dtrReader, paramList);
            dtTable.Load(dtrReader);
            // Success depends only on DB.ErrMsg, not on the row count. A query that finds no rows
            // still returns true and leaves the list empty.
            bResult = string.IsNullOrEmpty(DB.ErrMsg) ? true : false;
            if (bResult)
            {
                // With a null ddl the query still runs and its success is still reported, but
                // nothing is filled.
                if (ddl != null)
                {
                    ddl.Items.Clear();
                    // Each row becomes one item in query order, with the trimmed sColText value as
                    // the text and the trimmed sColName value as the value.
                    foreach (DataRow dr in dtTable.Rows)
                        ddl.Items.Add(new ListItem(dr[sColText].ToString().Trim(), dr[sColName].ToString().Trim()));
                }
            }
            return bResult;
        }

        /// <summary>
        /// Returns a one-letter status for EMPCODE in PERIOD by comparing the employee's
        /// incorporation, hire, termination, last payment and PR approval dates with the current
        /// and previous period date ranges of the employee's pay group.
        /// </summary>
        public string FindEmployeeStatus(bool bWithTrans, string PERIOD, string CYCLE, string EMPCODE)
        {
            Library objLibrary = new Library();

            string EMPLOYEE_STATUS = "F";
            string sSQL = string.Empty;
            string sLEV01 = string.Empty;
            string sLEV02 = string.Empty;
            string sLEV03 = string.Empty;
            DataTable dtbPeriod = new DataTable();
            DataTable dtbPreviousPeriod = new DataTable();
            DataTable dtbEmployee = new DataTable();
            IDataReader idrPeriod = null;
            IDataReader idrPreviousPeriod = null;

            // DEFAULT_DATE marks a date as not set. Every date below starts at it and the rules
            // test against it.
            DateTime PERIOD_START_DATE = DEFAULT_DATE;
            DateTime PERIOD_MID_DATE = DEFAULT_DATE;
            DateTime PERIOD_END_DATE = DEFAULT_DATE;
            DateTime PREV_START_DATE = DEFAULT_DATE;
            DateTime PREV_END_DATE = DEFAULT_DATE;
            DateTime INC_DATE = DEFAULT_DATE;
            DateTime TERMINATION_DATE = DEFAULT_DATE;
            DateTime HIRED_DATE = DEFAULT_DATE;
            DateTime LAST_PAYMENT_DATE = DEFAULT_DATE;
            DateTime PR_APPROVE_DATE = DEFAULT_DATE;

            // With a PERIOD, the previous period comes from Library's GetLastPeriod. Without one,
            // the current year and month in yyyyMM form is used, and that value then drives the
            // previous-period lookup.
            string sLastPeriod = (!string.IsNullOrEmpty(PERIOD) ? objLibrary.GetLastPeriod(PERIOD) : DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0'));
            int iPrevMonth = (!string.IsNullOrEmpty(sLastPeriod) ? Convert.ToInt32(sLastPeriod.Substring(4, 2)) : DateTime.Now.Month - 1);

            Dictionary<string, object> paramList = new Dictionary<string, object>();
            // A null EMPCODE is sent as an empty string, so the parameter value is never null.
            paramList.Add(DB.GetParamSyntax() + "EMPCODE", EMPCODE ?? string.Empty);
            sSQL = @"SELECT * FROM EMPLOYEE WHERE EMP_NO=" + DB.GetParamSyntax() + @"EMPCODE ";
            DB.FillTable(sSQL, bWithTrans, ref dtbEmployee, paramList);
            // An unknown employee returns "F" before any period lookup.
            if (dtbEmployee == null || dtbEmployee.Rows.Count == 0)
                return EMPLOYEE_STATUS;
            else
            {
                // The pay group is trimmed and upper-cased, and it falls back to "STD" when blank.
                // Both period lookups then run against that group.
                sLEV01 = dtbEmployee != null && dtbEmployee.Rows.Count > 0 && dtbEmployee.Rows[0]["PAY_GROUP"] != null && !string.IsNullOrEmpty(dtbEmployee.Rows[0]["PAY_GROUP"].ToString()) ? dtbEmployee.Rows[0]["PAY_GROUP"].ToString().Trim().ToUpper() : "STD";

                Dictionary<string, object> periodParams = new Dictionary<string, object>();
                periodParams.Add(DB.GetParamSyntax() + "PAY_GROUP", sLEV01);
                periodParams.Add(DB.GetParamSyntax() + "PERIOD", PERIOD ?? string.Empty);
                // Only the first PGRP_TRX row for the group and period is used. If there is none,
                // the current period dates stay at DEFAULT_DATE.
                sSQL = @"SELECT * FROM PGRP_TRX WHERE PAY_GROUP=" + DB.GetParamSyntax() + @"PAY_GROUP AND PERIOD = " + DB.GetParamSyntax() + @"PERIOD ";
                DB.FillReader(sSQL, bWithTrans, out idrPeriod, periodParams);
                dtbPeriod.Load(idrPeriod);

                Dictionary<string, object> previousParams = new Dictionary<string, object>();
                previousParams.Add(DB.GetParamSyntax() + "PAY_GROUP", sLEV01);
                previousParams.Add(DB.GetParamSyntax() + "PERIOD", sLastPeriod ?? string.Empty);
                sSQL = @"SELECT * FROM PGRP_TRX WHERE PAY_GROUP=" + DB.GetParamSyntax() + @"PAY_GROUP AND PERIOD = " + DB.GetParamSyntax() + @"PERIOD ";
                DB.FillReader(sSQL, bWithTrans, out idrPreviousPeriod, previousParams);
                dtbPreviousPeriod.Load(idrPreviousPeriod);

                if (dtbPeriod != null && dtbPeriod.Rows.Count > 0)
                {
                    // A DBNull cell turns into an empty string through ToString and so becomes
                    // DEFAULT_DATE. Text that is not a date makes Convert.ToDateTime throw.
                    PERIOD_START_DATE = dtbPeriod.Rows[0]["START_DATE"] != null && !string.IsNullOrEmpty(dtbPeriod.Rows[0]["START_DATE"].ToString()) ? Convert.ToDateTime(dtbPeriod.Rows[0]["START_DATE"].ToString()) : DEFAULT_DATE;
                    PERIOD_MID_DATE = dtbPeriod.Rows[0]["MID_DATE"] != null && !string.IsNullOrEmpty(dtbPeriod.Rows[0]["MID_DATE"].ToString()) ? Convert.ToDateTime(dtbPeriod.Rows[0]["MID_DATE"].ToString()) : DEFAULT_DATE;
                    PERIOD_END_DATE = dtbPeriod.Rows[0]["END_DATE"] != null && !string.IsNullOrEmpty(dtbPeriod.Rows[0]["END_DATE"].ToString()) ? Convert.ToDateTime(dtbPeriod.Rows[0]["END_DATE"].ToString()) : DEFAULT_DATE;
                }
                if (dtbPreviousPeriod != null && dtbPreviousPeriod.Rows.Count > 0)
                {
                    PREV_START_DATE = dtbPreviousPeriod.Rows[0]["START_DATE"] != null && !string.IsNullOrEmpty(dtbPreviousPeriod.Rows[0]["START_DATE"].ToString()) ? Convert.ToDateTime(dtbPreviousPeriod.Rows[0]["START_DATE"].ToString()) : DEFAULT_DATE;
                    PREV_END_DATE = dtbPreviousPeriod.Rows[0]["END_DATE"] != null && !string.IsNullOrEmpty(dtbPreviousPeriod.Rows[0]["END_DATE"].ToString()) ? Convert.ToDateTime(dtbPreviousPeriod.Rows[0]["END_DATE"].ToString()) : DEFAULT_DATE;
                }
                if (dtbEmployee != null && dtbEmployee.Rows.Count > 0)
                {
                    // The employee's dates are read the same way. IS_SOCSO_OLD becomes an
                    // upper-case code, empty if blank, and FUND_LEVY becomes an upper-case code,
                    // "NONE" if blank.
                    INC_DATE = dtbEmployee.Rows[0]["INC_DATE"] != null && !string.IsNullOrEmpty(dtbEmployee.Rows[0]["INC_DATE"].ToString()) ? Convert.ToDateTime(dtbEmployee.Rows[0]["INC_DATE"].ToString()) : DEFAULT_DATE;
                    TERMINATION_DATE = dtbEmployee.Rows[0]["TERMINATION_DATE"] != null && !string.IsNullOrEmpty(dtbEmployee.Rows[0]["TERMINATION_DATE"].ToString()) ? Convert.ToDateTime(dtbEmployee.Rows[0]["TERMINATION_DATE"].ToString()) : DEFAULT_DATE;
                    HIRED_DATE = dtbEmployee.Rows[0]["HIRED_DATE"] != null && !string.IsNullOrEmpty(dtbEmployee.Rows[0]["HIRED_DATE"].ToString()) ? Convert.ToDateTime(dtbEmployee.Rows[0]["HIRED_DATE"].ToString()) : DEFAULT_DATE;
                    LAST_PAYMENT_DATE = dtbEmployee.Rows[0]["LAST_PAYMENT_DATE"] != null && !string.IsNullOrEmpty(dtbEmployee.Rows[0]["LAST_PAYMENT_DATE"].ToString()) ? Convert.ToDateTime(dtbEmployee.Rows[0]["LAST_PAYMENT_DATE"].ToString()) : DEFAULT_DATE;
                    PR_APPROVE_DATE = dtbEmployee.Rows[0]["PR_APPROVE_DATE"] != null && !string.IsNullOrEmpty(dtbEmployee.Rows[0]["PR_APPROVE_DATE"].ToString()) ? Convert.ToDateTime(dtbEmployee.Rows[0]["PR_APPROVE_DATE"].ToString()) : DEFAULT_DATE;
                    sLEV02 = dtbEmployee.Rows[0]["IS_SOCSO_OLD"] != null && !string.IsNullOrEmpty(dtbEmployee.Rows[0]["IS_SOCSO_OLD"].ToString()) ? dtbEmployee.Rows[0]["IS_SOCSO_OLD"].ToString().Trim().ToUpper() : string.Empty;
                    sLEV03 = dtbEmployee.Rows[0]["FUND_LEVY"] != null && !string.IsNullOrEmpty(dtbEmployee.Rows[0]["FUND_LEVY"].ToString()) ? dtbEmployee.Rows[0]["FUND_LEVY"].ToString().Trim().ToUpper() : "NONE";

                    //If CPF Group Not Exist, assign the Default Value, Previous CUTOFF Date = -1 Month of DefaultCutOffDate
                    if (dtbPreviousPeriod == null || dtbPreviousPeriod.Rows.Count == 0)
                    {
                        // AddMonths clamps the day of the month. For example, a period ending on
                        // the 31st gives a previous end on the 30th when the prior month has 30
                        // days.
                        PREV_START_DATE = PERIOD_START_DATE.AddMonths(-1);
                        PREV_END_DATE = PERIOD_END_DATE.AddMonths(-1);
                    }
                }
                else
                    EMPLOYEE_STATUS = "F";

                //For month 0 will auto convert to December Setting.
                iPrevMonth = iPrevMonth < 1 ? 12 : iPrevMonth;

                //Start Assign Employee Status
                EMPLOYEE_STATUS = "N";
                // The rules are tried top to bottom and the first match wins. If none matches, the
                // "N" assigned above stands. An INC_DATE inside the period with IS_SOCSO_OLD of N,
                // E or L returns that letter. When termination and last payment are not both set,
                // a termination inside the period for someone hired earlier gives L; for a period
                // from day 1 to day 31 with mid day 15, a termination on day 20 gives L. Someone
                // hired earlier who is not terminated inside the period gets E. A hire and a
                // termination both before the period start give F. A hire by the period end gives
                // N.
                if (INC_DATE >= PERIOD_START_DATE && INC_DATE <= PERIOD_END_DATE && (sLEV02 == "N" || sLEV02 == "E" || sLEV02 == "L"))
                    EMPLOYEE_STATUS = sLEV02;
                else if (LAST_PAYMENT_DATE != DEFAULT_DATE && TERMINATION_DATE != DEFAULT_DATE)
                {
                    // This branch is reached only when both TERMINATION_DATE and LAST_PAYMENT_DATE
                    // are set. Termination, hire and last payment all inside the current period
                    // give O. All three inside the previous period give S. A termination before
                    // the period start with a last payment on or after it also gives S. A
                    // FUND_LEVY of PR or NONE with a PR_APPROVE_DATE inside the period gives N. A
                    // termination after the period end falls to the hire test. Anything else is
                    // passed to CheckPeriod.
                    if (TERMINATION_DATE != DEFAULT_DATE && TERMINATION_DATE >= PERIOD_START_DATE && TERMINATION_DATE <= PERIOD_END_DATE && HIRED_DATE >= PERIOD_START_DATE && HIRED_DATE <= PERIOD_END_DATE && LAST_PAYMENT_DATE >= PERIOD_START_DATE && LAST_PAYMENT_DATE <= PERIOD_END_DATE)
                        EMPLOYEE_STATUS = "O"; //Employee True Resign 
                    else if (TERMINATION_DATE != DEFAULT_DATE && TERMINATION_DATE >= PREV_START_DATE && TERMINATION_DATE <= PREV_END_DATE && HIRED_DATE >= PREV_START_DATE && HIRED_DATE <= PREV_END_DATE && LAST_PAYMENT_DATE >= PREV_START_DATE && LAST_PAYMENT_DATE <= PREV_END_DATE)
                        EMPLOYEE_STATUS = "S"; //Last Month Resign
                    else if (TERMINATION_DATE != DEFAULT_DATE && TERMINATION_DATE < PERIOD_START_DATE && LAST_PAYMENT_DATE >= PERIOD_START_DATE)
                        EMPLOYEE_STATUS = "S"; //Last Month Resign
                    else if ((sLEV03 == "PR" || sLEV03 == "NONE") && (PR_APPROVE_DATE != DEFAULT_DATE && PR_APPROVE_DATE >= PERIOD_START_DATE) && PR_APPROVE_DATE <= PERIOD_END_DATE)
                        EMPLOYEE_STATUS = "N"; //Special Cases by ProRated
                    else if (TERMINATION_DATE != DEFAULT_DATE && TERMINATION_DATE > PERIOD_END_DATE)
                    {
                        // For example, an employee terminated after the period end who was hired
                        // on day 10 of the period is N, while one hired in an earlier month is E.
                        if (HIRED_DATE >= PERIOD_START_DATE && HIRED_DATE <= PERIOD_END_DATE)
                            EMPLOYEE_STATUS = "N";//New Hire
                        else
                            EMPLOYEE_STATUS = "E";//Employee But Unpaid
                    }
                    else
                        EMPLOYEE_STATUS = CheckPeriod(bWithTrans, PERIOD, CYCLE, EMPCODE, PERIOD_START_DATE);
                }
                else if (TERMINATION_DATE != DEFAULT_DATE && TERMINATION_DATE > PERIOD_MID_DATE && TERMINATION_DATE <= PERIOD_END_DATE && HIRED_DATE < PERIOD_START_DATE)
                    EMPLOYEE_STATUS = "L"; //MIDMONTH LAYOFF 
                else if (TERMINATION_DATE != DEFAULT_DATE && TERMINATION_DATE >= PERIOD_START_DATE && TERMINATION_DATE <= PERIOD_MID_DATE && HIRED_DATE < PERIOD_START_DATE)
                    EMPLOYEE_STATUS = "L"; //MIDMONTH LAYOFF 
                else if (TERMINATION_DATE != DEFAULT_DATE && TERMINATION_DATE >= PREV_START_DATE && TERMINATION_DATE <= PREV_END_DATE && HIRED_DATE != DEFAULT_DATE && HIRED_DATE >= PREV_START_DATE && HIRED_DATE <= PREV_END_DATE && LAST_PAYMENT_DATE != DEFAULT_DATE && LAST_PAYMENT_DATE >= PREV_START_DATE && LAST_PAYMENT_DATE <= PREV_END_DATE)
                    EMPLOYEE_STATUS = "S"; //Last Month Resign
                else if (HIRED_DATE != DEFAULT_DATE && HIRED_DATE < PERIOD_START_DATE && TERMINATION_DATE != DEFAULT_DATE && TERMINATION_DATE > PERIOD_END_DATE)
                    EMPLOYEE_STATUS = "E"; //Employee But Unpaid
                else if (HIRED_DATE != DEFAULT_DATE && HIRED_DATE < PERIOD_START_DATE && TERMINATION_DATE == DEFAULT_DATE)
                    EMPLOYEE_STATUS = "E"; //Employee But Unpaid
                else if (HIRED_DATE != DEFAULT_DATE && HIRED_DATE < PERIOD_START_DATE && TERMINATION_DATE >= PERIOD_END_DATE)
                    EMPLOYEE_STATUS = "E"; //Employee But Unpaid
                else if (TERMINATION_DATE < PERIOD_START_DATE && HIRED_DATE < PERIOD_START_DATE)
                    EMPLOYEE_STATUS = "F"; //Not employed
                else if (HIRED_DATE != DEFAULT_DATE && HIRED_DATE <= PERIOD_END_DATE && (TERMINATION_DATE == DEFAULT_DATE || TERMINATION_DATE >= PERIOD_END_DATE))
                    EMPLOYEE_STATUS = "N"; //New Hire
                //End Assign Employee Status
                return EMPLOYEE_STATUS;
            }
        }

        /// <summary>
        /// Appends day 01 to a yyyyMM period, parses it with the invariant culture, steps back one
        /// month and zero-pads the month. Month 01 of year Y therefore becomes month 12 of year
        /// Y-1. Input of any other shape, including null (which becomes just "01"), makes
        /// ParseExact throw a FormatException.
        /// </summary>
        public string GetLastPeriod(string CPERIOD)
        {
            DateTime dt = DateTime.ParseExact(CPERIOD + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddMonths(-1);
            return dt.Year.ToString() + dt.Month.ToString().PadLeft(2, '0');
        }

        public void SetDataToP_HtrxTrax(string PERIOD, string EMPCODE, bool TRANSACTION, bool IsBonus)
        {
        }
        /// <summary>
        /// Bonus runs restore through SetDataToP_HtrxBonus. Other runs call the three-argument
        /// SetDataToP_Htrx, which overload resolution picks over this four-argument method, so the
        /// call does not recurse.
        /// </summary>
        public void SetDataToP_Htrx(string EMPCODE, string PERIOD, bool TRANSACTION, bool IsBonus)
        {
            if (IsBonus)
                SetDataToP_HtrxBonus(EMPCODE, PERIOD, TRANSACTION);
            else
                SetDataToP_Htrx(EMPCODE, PERIOD, TRANSACTION);
        }

        /// <summary>
        /// Rebuilds the employee's staging rows in one batch. It first clears P_HTRX_TRAX for both
        /// the given and the previous period, so a repeated call does not duplicate rows. It then
        /// copies every P_HTRX row of the given period column for column. Previous-period rows are
        /// only deleted from staging, not copied.
        /// </summary>
        public void SetDataToP_HtrxTraxBonus(string PERIOD, string EMPCODE, bool TRANSACTION)
        {
            // The previous period is worked out before any SQL runs, so a PERIOD that is not
            // yyyyMM throws here and nothing is deleted.
            string LASTPERIOD = GetLastPeriod(PERIOD);
            Dictionary<string, object> paramList = new Dictionary<string, object>();
            paramList.Add(DB.GetParamSyntax() + "PERIOD", PERIOD);
            paramList.Add(DB.GetParamSyntax() + "LASTPERIOD", LASTPERIOD);
            paramList.Add(DB.GetParamSyntax() + "EMPCODE", EMPCODE);
            string sSql = @"DELETE FROM P_HTRX_TRAX WHERE (PERIOD=@PERIOD OR PERIOD=@LASTPERIOD)  AND EMPCODE=@EMPCODE;
 INSERT INTO P_HTRX_TRAX ( 
 PERIOD,CYCLE,EMPCODE,NO,PAYCODE,AMT_EE,AMT_ER, 
 DEPARTMENT, 
 COSTCENTER, 
 CATEGORY, 
 COMPANY, 
 SECTION, 
 DIVISION, 
 CLASSIFICATION_CODE, 
 CPFREFERENCE, 
 TRANSTYPE, 
 CPFTYPE,CURR_CODE,FAMOUNT,RATE,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR,HOURLYRATE,DAILYRATE, 
 DAILYAMT,HOURLYAMT,SCURR_CODE,FCURR_CODE,EXCHANGE_RATE,FAMOUNT_EE,FAMOUNT_ER,CV_AMT_EE,CV_AMT_ER, 
 BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,TRIAL_RUN,SPLIT_AMT,ADJ_BASIC) 
 SELECT PERIOD,CYCLE,EMPCODE,NO,PAYCODE,AMT_EE,AMT_ER, 
 DEPARTMENT, 
 COSTCENTER, 
 CATEGORY, 
 COMPANY, 
 SECTION, 
 DIVISION, 
 CLASSIFICATION_CODE, 
 CPFREFERENCE, 
 TRANSTYPE, 
 CPFTYPE,CURR_CODE,FAMOUNT,RATE,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR,HOURLYRATE,DAILYRATE, 
 DAILYAMT,HOURLYAMT,SCURR_CODE,FCURR_CODE,EXCHANGE_RATE,FAMOUNT_EE,FAMOUNT_ER,CV_AMT_EE,CV_AMT_ER, 
 BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,TRIAL_RUN,SPLIT_AMT,ADJ_BASIC 
 FROM P_HTRX WHERE PERIOD=@PERIOD AND EMPCODE=@EMPCODE;";

            DB.ExecuteNonQuery(sSql, TRANSACTION, paramList);
        }

        /// <summary>
        /// Does the same clear-and-copy as the bonus variant, plus a second INSERT that stages the
        /// previous period's ABSENT, NPL_HOUR, NPL_DAY, OVERTIME and RESTDAY rows. That is exactly
        /// the set that SetDataToP_Htrx deletes from P_HTRX and reads back. All three statements
        /// are sent as one batch in one ExecuteNonQuery call.
        /// </summary>
        public void SetDataToP_HtrxTrax(string PERIOD, string EMPCODE, bool TRANSACTION)
        {
            string LASTPERIOD = GetLastPeriod(PERIOD);
            Dictionary<string, object> paramList = new Dictionary<string, object>();
            paramList.Add(DB.GetParamSyntax() + "PERIOD", PERIOD);
            paramList.Add(DB.GetParamSyntax() + "LASTPERIOD", LASTPERIOD);
            paramList.Add(DB.GetParamSyntax() + "EMPCODE", EMPCODE);
            string sSql = @"DELETE FROM P_HTRX_TRAX WHERE (PERIOD=@PERIOD OR PERIOD=@LASTPERIOD)  AND EMPCODE=@EMPCODE;
 INSERT INTO P_HTRX_TRAX ( 
 PERIOD,CYCLE,EMPCODE,NO,PAYCODE,AMT_EE,AMT_ER, 
 DEPARTMENT, 
 COSTCENTER, 
 CATEGORY, 
 COMPANY, 
 SECTION, 
 DIVISION, 
 CLASSIFICATION_CODE, 
 CPFREFERENCE, 
 TRANSTYPE, 
 CPFTYPE,CURR_CODE,FAMOUNT,RATE,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR,HOURLYRATE,DAILYRATE, 
 DAILYAMT,HOURLYAMT,SCURR_CODE,FCURR_CODE,EXCHANGE_RATE,FAMOUNT_EE,FAMOUNT_ER,CV_AMT_EE,CV_AMT_ER, 
 BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,TRIAL_RUN,SPLIT_AMT,ADJ_BASIC) 
 SELECT PERIOD,CYCLE,EMPCODE,NO,PAYCODE,AMT_EE,AMT_ER, 
 DEPARTMENT, 
 COSTCENTER, 
 CATEGORY, 
 COMPANY, 
 SECTION, 
 DIVISION, 
 CLASSIFICATION_CODE, 
 CPFREFERENCE, 
 TRANSTYPE, 
 CPFTYPE,CURR_CODE,FAMOUNT,RATE,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR,HOURLYRATE,DAILYRATE, 
 DAILYAMT,HOURLYAMT,SCURR_CODE,FCURR_CODE,EXCHANGE_RATE,FAMOUNT_EE,FAMOUNT_ER,CV_AMT_EE,CV_AMT_ER, 
 BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,TRIAL_RUN,SPLIT_AMT,ADJ_BASIC 
 FROM P_HTRX WHERE PERIOD=@PERIOD AND EMPCODE=@EMPCODE;
 INSERT INTO P_HTRX_TRAX ( 
 PERIOD,CYCLE,EMPCODE,NO,PAYCODE,AMT_EE,AMT_ER, 
 DEPARTMENT, 
 COSTCENTER, 
 CATEGORY, 
 COMPANY, 
 SECTION, 
 DIVISION, 
 CLASSIFICATION_CODE, 
 CPFREFERENCE, 
 TRANSTYPE, 
 CPFTYPE,CURR_CODE,FAMOUNT,RATE,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR,HOURLYRATE,DAILYRATE, 
 DAILYAMT,HOURLYAMT,SCURR_CODE,FCURR_CODE,EXCHANGE_RATE,FAMOUNT_EE,FAMOUNT_ER,CV_AMT_EE,CV_AMT_ER, 
 BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,TRIAL_RUN,SPLIT_AMT,ADJ_BASIC) 
 SELECT PERIOD,CYCLE,EMPCODE,NO,PAYCODE,AMT_EE,AMT_ER, 
 DEPARTMENT, 
 COSTCENTER, 
 CATEGORY, 
 COMPANY, 
 SECTION, 
 DIVISION, 
 CLASSIFICATION_CODE, 
 CPFREFERENCE, 
 TRANSTYPE, 
 CPFTYPE,CURR_CODE,FAMOUNT,RATE,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR,HOURLYRATE,DAILYRATE, 
 DAILYAMT,HOURLYAMT,SCURR_CODE,FCURR_CODE,EXCHANGE_RATE,FAMOUNT_EE,FAMOUNT_ER,CV_AMT_EE,CV_AMT_ER, 
 BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,TRIAL_RUN,SPLIT_AMT,ADJ_BASIC 
 FROM P_HTRX WHERE PERIOD=@LASTPERIOD AND EMPCODE=@EMPCODE 
 AND TRANSTYPE IN('ABSENT','NPL_HOUR','NPL_DAY','OVERTIME','RESTDAY');";

            DB.ExecuteNonQuery(sSql, TRANSACTION, paramList);
        }
        /// <summary>
        /// Restores P_HTRX from staging in one batch, in this order. It deletes the employee's rows
        /// for the period and the previous period's rows of the five listed TRANSTYPE values. It
        /// then inserts the staged rows of the given period only, and finally clears staging for
        /// both periods. Unlike the non-bonus overload, it does not re-insert previous-period rows
        /// from staging.
        /// </summary>
        public void SetDataToP_HtrxBonus(string EMPCODE, string PERIOD, bool TRANSACTION)
        {
            string LASTPERIOD = GetLastPeriod(PERIOD);
            Dictionary<string, object> paramList = new Dictionary<string, object>();
            paramList.Add(DB.GetParamSyntax() + "PERIOD", PERIOD);
            paramList.Add(DB.GetParamSyntax() + "LASTPERIOD", LASTPERIOD);
            paramList.Add(DB.GetParamSyntax() + "EMPCODE", EMPCODE);
            string sSql = @"DELETE FROM P_HTRX WHERE PERIOD=@PERIOD AND EMPCODE=@EMPCODE; 
 DELETE FROM P_HTRX WHERE PERIOD=@LASTPERIOD AND EMPCODE=@EMPCODE AND TRANSTYPE IN('ABSENT','NPL_HOUR','NPL_DAY','OVERTIME','RESTDAY');
 INSERT INTO P_HTRX ( 
 PERIOD,CYCLE,EMPCODE,NO,PAYCODE,AMT_EE,AMT_ER, 
 DEPARTMENT, 
 COSTCENTER, 
 CATEGORY, 
 COMPANY, 
 SECTION, 
 DIVISION, 
 CLASSIFICATION_CODE, 
 CPFREFERENCE, 
 TRANSTYPE, 
 CPFTYPE,CURR_CODE,FAMOUNT,RATE,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR,HOURLYRATE,DAILYRATE, 
 DAILYAMT,HOURLYAMT,SCURR_CODE,FCURR_CODE,EXCHANGE_RATE,FAMOUNT_EE,FAMOUNT_ER,CV_AMT_EE,CV_AMT_ER, 
 BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,TRIAL_RUN,SPLIT_AMT,ADJ_BASIC) 
 SELECT PERIOD,CYCLE,EMPCODE,NO,PAYCODE,AMT_EE,AMT_ER, 
 DEPARTMENT, 
 COSTCENTER, 
 CATEGORY, 
 COMPANY, 
 SECTION, 
 DIVISION, 
 CLASSIFICATION_CODE, 
 CPFREFERENCE, 
 TRANSTYPE, 
 CPFTYPE,CURR_CODE,FAMOUNT,RATE,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR,HOURLYRATE,DAILYRATE, 
 DAILYAMT,HOURLYAMT,SCURR_CODE,FCURR_CODE,EXCHANGE_RATE,FAMOUNT_EE,FAMOUNT_ER,CV_AMT_EE,CV_AMT_ER, 
 BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,TRIAL_RUN,SPLIT_AMT,ADJ_BASIC 
 FROM P_HTRX_TRAX WHERE PERIOD=@PERIOD AND EMPCODE=@EMPCODE;
 DELETE FROM P_HTRX_TRAX WHERE (PERIOD=@PERIOD OR PERIOD=@LASTPERIOD)   AND EMPCODE=@EMPCODE; ";

            DB.ExecuteNonQuery(sSql, TRANSACTION, paramList);
        }
        /// <summary>
        /// Restores P_HTRX from staging in three separate calls: delete, copy back, clear staging.
        /// Both the given period's staged rows and the previous period's five TRANSTYPE rows are
        /// copied back.
        /// </summary>
        public void SetDataToP_Htrx(string EMPCODE, string PERIOD, bool TRANSACTION)
        {
            // A malformed PERIOD throws in GetLastPeriod before the first delete, leaving both
            // tables untouched.
            string LASTPERIOD = GetLastPeriod(PERIOD);
            Dictionary<string, object> paramList = new Dictionary<string, object>();
            paramList.Add(DB.GetParamSyntax() + "PERIOD", PERIOD);
            paramList.Add(DB.GetParamSyntax() + "LASTPERIOD", LASTPERIOD);
            paramList.Add(DB.GetParamSyntax() + "EMPCODE", EMPCODE);
            string sSql = @"DELETE FROM P_HTRX WHERE PERIOD=@PERIOD AND EMPCODE=@EMPCODE; 
 DELETE FROM P_HTRX WHERE PERIOD=@LASTPERIOD AND EMPCODE=@EMPCODE 
 AND TRANSTYPE IN('ABSENT','NPL_HOUR','NPL_DAY','OVERTIME','RESTDAY');";
            // The delete has to come before the inserts. In the reverse order the rows just copied
            // back would match these filters and be removed.
            DB.ExecuteNonQuery(sSql, TRANSACTION, paramList);
            sSql = @"INSERT INTO P_HTRX ( 
 PERIOD,CYCLE,EMPCODE,NO,PAYCODE,AMT_EE,AMT_ER, 
 DEPARTMENT, 
 COSTCENTER, 
 CATEGORY, 
 COMPANY, 
 SECTION, 
 DIVISION, 
 CLASSIFICATION_CODE, 
 CPFREFERENCE, 
 TRANSTYPE, 
 CPFTYPE,CURR_CODE,FAMOUNT,RATE,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR,HOURLYRATE,DAILYRATE, 
 DAILYAMT,HOURLYAMT,SCURR_CODE,FCURR_CODE,EXCHANGE_RATE,FAMOUNT_EE,FAMOUNT_ER,CV_AMT_EE,CV_AMT_ER, 
 BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,TRIAL_RUN,SPLIT_AMT,ADJ_BASIC) 
 SELECT PERIOD,CYCLE,EMPCODE,NO,PAYCODE,AMT_EE,AMT_ER, 
 DEPARTMENT, 
 COSTCENTER, 
 CATEGORY, 
 COMPANY, 
 SECTION, 
 DIVISION, 
 CLASSIFICATION_CODE, 
 CPFREFERENCE, 
 TRANSTYPE, 
 CPFTYPE,CURR_CODE,FAMOUNT,RATE,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR,HOURLYRATE,DAILYRATE, 
 DAILYAMT,HOURLYAMT,SCURR_CODE,FCURR_CODE,EXCHANGE_RATE,FAMOUNT_EE,FAMOUNT_ER,CV_AMT_EE,CV_AMT_ER, 
 BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,TRIAL_RUN,SPLIT_AMT,ADJ_BASIC 
 FROM P_HTRX_TRAX WHERE PERIOD=@PERIOD AND EMPCODE=@EMPCODE;
 INSERT INTO P_HTRX ( 
 PERIOD,CYCLE,EMPCODE,NO,PAYCODE,AMT_EE,AMT_ER, 
 DEPARTMENT, 
 COSTCENTER, 
 CATEGORY, 
 COMPANY, 
 SECTION, 
 DIVISION, 
 CLASSIFICATION_CODE, 
 CPFREFERENCE, 
 TRANSTYPE, 
 CPFTYPE,CURR_CODE,FAMOUNT,RATE,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR,HOURLYRATE,DAILYRATE, 
 DAILYAMT,HOURLYAMT,SCURR_CODE,FCURR_CODE,EXCHANGE_RATE,FAMOUNT_EE,FAMOUNT_ER,CV_AMT_EE,CV_AMT_ER, 
 BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,TRIAL_RUN,SPLIT_AMT,ADJ_BASIC) 
 SELECT PERIOD,CYCLE,EMPCODE,NO,PAYCODE,AMT_EE,AMT_ER, 
 DEPARTMENT, 
 COSTCENTER, 
 CATEGORY, 
 COMPANY, 
 SECTION, 
 DIVISION, 
 CLASSIFICATION_CODE, 
 CPFREFERENCE, 
 TRANSTYPE, 
 CPFTYPE,CURR_CODE,FAMOUNT,RATE,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR,HOURLYRATE,DAILYRATE, 
 DAILYAMT,HOURLYAMT,SCURR_CODE,FCURR_CODE,EXCHANGE_RATE,FAMOUNT_EE,FAMOUNT_ER,CV_AMT_EE,CV_AMT_ER, 
 BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,TRIAL_RUN,SPLIT_AMT,ADJ_BASIC 
 FROM P_HTRX_TRAX WHERE PERIOD=@LASTPERIOD AND EMPCODE=@EMPCODE 
 AND TRANSTYPE IN('ABSENT','NPL_HOUR','NPL_DAY','OVERTIME','RESTDAY');";

            // The inserts read P_HTRX_TRAX, so staging must still hold the rows the Trax copy
            // wrote at this point.
            DB.ExecuteNonQuery(sSql, TRANSACTION, paramList);
            sSql = @"DELETE FROM P_HTRX_TRAX WHERE EMPCODE=@EMPCODE  AND (PERIOD=@PERIOD OR PERIOD=@LASTPERIOD); ";
            // Staging is cleared only after the copy-back, for both the given and the previous
            // period.
            DB.ExecuteNonQuery(sSql, TRANSACTION, paramList);
        }

        /// <summary>
        /// Returns the number of P_HTRX rows for the period and cycle whose TRIAL_RUN is 'F', or 0
        /// when there are none. It returns -1 when anything in the query throws, so a caller can
        /// tell a failure apart from an empty result.
        /// </summary>
        public int IsAlreadyHasTrialRun(bool bWithTrans, string sPeriod, string sCycle)
        {
            int nResult = 0;
            try
            {
                Dictionary<string, object> paramList = new Dictionary<string, object>();
                paramList.Add("TRIAL_RUN", "F");
                paramList.Add("PERIOD", sPeriod);
                paramList.Add("CYCLE", sCycle);
                string sSQL = @"SELECT COUNT(ID) FROM P_HTRX WHERE TRIAL_RUN='F' AND PERIOD=" + DB.GetParamSyntax() + @"PERIOD AND CYCLE=" + DB.GetParamSyntax() + @"CYCLE; ";
                // The count is written back into nResult through the ref argument.
                DB.ExecuteScalar(sSQL, bWithTrans, ref nResult, paramList);
            }
            catch
            {
                // Every exception maps to -1, and the exception details are not kept.
                nResult = -1;
            }
            return nResult;
        }

        /// <summary>
        /// Replaces dtResults with a new table before querying, so the caller's previous table is
        /// discarded either way. UserID, Period and Cycle are trimmed, so none may be null, because
        /// Trim on null throws. A row must match all three values.
        /// </summary>
        public bool GetPayrollServiceParameterByUserIDPeriodCycle(bool bWithTrans, ref DataTable dtResults, string UserID, string Period, string Cycle)
        {
            dtResults = new DataTable();

            Dictionary<string, object> paramList = new Dictionary<string, object>();
            paramList.Add(DB.GetParamSyntax() + "USERID", UserID.Trim());
            paramList.Add(DB.GetParamSyntax() + "PERIOD", Period.Trim());
            paramList.Add(DB.GetParamSyntax() + "CYCLE", Cycle.Trim());
            string sSql = @"SELECT * FROM PAYROLL_SERVICE WHERE PERIOD=" + DB.GetParamSyntax() + @"PERIOD AND USERID=" + DB.GetParamSyntax() + @"USERID AND CYCLE=" + DB.GetParamSyntax() + @"CYCLE;";
            if (!DB.FillTable(sSql, bWithTrans, ref dtResults, paramList))
            {
                // On failure, the helper's message is copied to this page's ErrMsg so callers can
                // read it after the false return.
                ErrMsg = DB.ErrMsg;
                return false;
            }

            return true;
        }
    }
}
