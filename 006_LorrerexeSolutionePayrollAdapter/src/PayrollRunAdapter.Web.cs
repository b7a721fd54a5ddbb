// The members of PayrollRunAdapter that only the ePayroll web application's copy (019 src/Adapter/
// PayrollRunAdapter*.cs) held, joined here so that one PayrollRunAdapter serves the payroll run pages;
// that copy stays out of the 019 build. The long service award, AW confirmation, reimbursement status and OT
// batch members at the end come from 019 src/Adapter/AW_Confirm.cs, which stays out likewise.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.PayrollCore;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollRunAdapter
    {
        public bool GetTRXTableDataCountForBonus(string sPeriod, ref double dCount)
        {
            Dictionary<string, object> _parameters = new Dictionary<string, object>();
            _parameters.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            // Counts YTDEMPL rows for the period in any cycle except 'B'.
            return DB.ExecuteScalar("SELECT COUNT(*) FROM YTDEMPL P WHERE P.PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE<>'B'", true, ref dCount, _parameters);
        }

        public bool GetTRXTableDataCountForSpecial(string sPeriod, ref double dCount)
        {
            Dictionary<string, object> _parameters = new Dictionary<string, object>();
            _parameters.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            // Counts YTDEMPL rows for the period in any cycle except 'S'.
            return DB.ExecuteScalar("SELECT COUNT(*) FROM YTDEMPL P WHERE P.PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE<>'S'", true, ref dCount, _parameters);
        }

        /// <summary>
        /// Inserts one BANKTRX row for an employee's pay in a period and cycle, and returns the
        /// result of DB.ExecuteNonQuery.
        /// </summary>
        public Boolean InsertBankTrxRecord(string sPeriod, string sCycle, string sEmpNo, string sBankID, string sBankAccNo, string sCurrCode, double dTranAmt, double dBankAmt, double dExRate, string sModifiedBy, DateTime dModifiedDate, string sFixedAmtIndicator, string sBankName, int iTRXId, string sDefault, string sAdjIndicator, string sMultiFlag, string sRemarks)
        {
            // Each key is DB.GetParamSyntax() plus the column name, and must match a placeholder
            // in the SQL text below, so the prefix comes from the same call in both places.
            Dictionary<string, object> par = new Dictionary<string, object>();
            par.Add(DB.GetParamSyntax() + "EMP_NO", sEmpNo);
            par.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            par.Add(DB.GetParamSyntax() + "CYCLE", sCycle);
            par.Add(DB.GetParamSyntax() + "BANK_AC_NO", sBankAccNo);
            par.Add(DB.GetParamSyntax() + "CURR_CODE", sCurrCode);
            // TRAN_AMT and BANK_AMT are read back from this dictionary only as strings for
            // DoEncryptDecrypt. Their placeholders never appear in the statement, so the double's
            // ToString format decides what gets encrypted.
            par.Add(DB.GetParamSyntax() + "TRAN_AMT", dTranAmt);
            par.Add(DB.GetParamSyntax() + "BANK_AMT", dBankAmt);
            par.Add(DB.GetParamSyntax() + "EX_RATE", dExRate);
            par.Add(DB.GetParamSyntax() + "MODIFIED_BY", sModifiedBy);
            par.Add(DB.GetParamSyntax() + "MODIFIED_DATE", dModifiedDate);
            par.Add(DB.GetParamSyntax() + "BANK_ID", sBankID);
            par.Add(DB.GetParamSyntax() + "FIXED_AMT_INDICATOR", sFixedAmtIndicator);
            par.Add(DB.GetParamSyntax() + "BANK_NAME", sBankName);
            par.Add(DB.GetParamSyntax() + "TRXID", iTRXId);
            par.Add(DB.GetParamSyntax() + "IS_DEFAULT", sDefault);
            par.Add(DB.GetParamSyntax() + "ADJ_INDICATOR", sAdjIndicator);
            par.Add(DB.GetParamSyntax() + "MULTI_CURR_FLAG", sMultiFlag);
            par.Add(DB.GetParamSyntax() + "REMARKS", sRemarks);

            // The VALUES list must keep the same order as the column list. The two amounts go in
            // as DoEncryptDecrypt output written into the SQL text, and every other column is
            // bound as a parameter.
            string strsql = @" INSERT INTO BANKTRX 
								(EMP_NO, PERIOD, CYCLE, BANK_AC_NO, CURR_CODE, 
								 TRAN_AMT, BANK_AMT, EX_RATE, MODIFIED_BY, MODIFIED_DATE,BANK_ID,FIXED_AMT_INDICATOR,BANK_NAME,TRXID,IS_DEFAULT,ADJ_INDICATOR,MULTI_CURR_FLAG,REMARKS) 
								 VALUES ("+ DB.GetParamSyntax() + "EMP_NO, " + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, " + DB.GetParamSyntax() + "BANK_AC_NO, " +
            DB.GetParamSyntax() + "CURR_CODE, " + DoEncryptDecrypt(par[DB.GetParamSyntax() + "TRAN_AMT"].ToString(), false) + "," + DoEncryptDecrypt(par[DB.GetParamSyntax() + "BANK_AMT"].ToString(), false) + "," + DB.GetParamSyntax() + "EX_RATE, " + DB.GetParamSyntax() + "MODIFIED_BY, " +
            DB.GetParamSyntax() + "MODIFIED_DATE, " + DB.GetParamSyntax() + "BANK_ID, " + DB.GetParamSyntax() + "FIXED_AMT_INDICATOR, " + DB.GetParamSyntax() + "BANK_NAME, " + DB.GetParamSyntax() + "TRXID, " +
             DB.GetParamSyntax() + "IS_DEFAULT, " + DB.GetParamSyntax() + "ADJ_INDICATOR," + DB.GetParamSyntax() + "MULTI_CURR_FLAG," + DB.GetParamSyntax() + "REMARKS) ";
            return DB.ExecuteNonQuery(strsql, false, par);
        }

        public string PrepareEmpSQL_INDO(string PERIOD)
        {
            string sSQLEmp = "";

            sSQLEmp = "SELECT DISTINCT EMPLOYEE.EMP_NAME, EMPLOYEE.EMP_NO, EMPLOYEE.LEAVE_SCHEME, EMPLOYEE.BENEFIT_SCHEME, EMPLOYEE.COMPANYCODE," +
                                        " EMPLOYEE.IS_SEMI_MTH, EMPLOYEE.IS_CHG_FUND, EMPLOYEE.CHANGE_DATE, EMPLOYEE.BANK_ID, EMPLOYEE.TERMINATION_DATE, EMPLOYEE.HIDE_WAGE, EMPLOYEE.IS_CP22A_OLD," +
                                        " EMPLOYEE.PAY_TYPE, EMPLOYEE.PR_APPROVE_DATE, EMPLOYEE.CONFIRM_ON_DATE, EMPLOYEE.PAY_GROUP, EMPLOYEE.HIRED_DATE, EMPLOYEE.FUND_INITIAL, EMPLOYEE.SEX, EMPLOYEE.FUND_LEVY," +
                                        " EMPLOYEE.TERMINATION_STATUS, EMPLOYEE.DIVISION_CODE, EMPLOYEE.VOLNTRY_DESC, EMPLOYEE.FWL_TO_PR_DATE," +
                                        " EMPLOYEE.DAY_WORK_PERWEEK, EMPLOYEE.LOCATION_CODE, EMPLOYEE.HRS_WORK_PERYEAR, EMPLOYEE.DOB, EMPLOYEE.RACE_CODE, EMPLOYEE.COST_CENTRE_CODE, EMPLOYEE.WP_TYPE, EMPLOYEE.RFUND_CODE1, EMPLOYEE.RFUND_CODE2, EMPLOYEE.DAYRATE_FMLR_CODE," +
                                        " EMPLOYEE.NPLRATE_FMLR_CODE, EMPLOYEE.REASON_TERMINATE_CODE, EMPLOYEE.MID_MTH_PERCENT," +
                                        " EMPLOYEE.MID_MTH_AMT, EMPLOYEE.STOP_IND, EMPLOYEE.BONUS_FACTOR, EMPLOYEE.SOCSO_CLASS," +
                                        " EMPLOYEE.CLASSIFICATION_CODE, EMPLOYEE.SERVICE_POINT, EMPLOYEE.POINT_AMT, EMPLOYEE.FUND_CLASS, EMPLOYEE.EMP_PASS_ISSUE_DATE," +
                                        " EMPLOYEE.EMP_PASS_EXPIRY, EMPLOYEE.SVS_PERIOD, EMPLOYEE.EE_VOLNTRY_FUND, EMPLOYEE.BENEFIT_SCHEME, EMPLOYEE.LEAVE_SCHEME," +
                                        " EMPLOYEE.ER_VOLNTRY_FUND, EMPLOYEE.TOTAL_SERVAMT, EMPLOYEE.CATEGORY, EMPLOYEE.LAST_PAYMENT_DATE," +
                                        " EMPLOYEE.SERVICE_CODE, EMPLOYEE.SVS_PERCENT, EMPLOYEE.SVS_PERIOD, EMPLOYEE.FCURR_CODE, EMPLOYEE.LOCAL_CURR_CODE, EMPSERV.EMP_STATUS, EMPLOYEE.DEPARTMENT_CODE, EMPSERV.OLD_SALARY, EMPSERV.INCREMENT_SALARY," +
                                        " EMPSERV.NEW_SALARY, EMPLOYEE.CATEGORY_CODE, EMPLOYEE.JOB_GRADE_CODE, EMPLOYEE.WIFE_WORK_STATUS, EMPLOYEE.DEPENDENT_CHILD, EMPLOYEE.SEX, EMPLOYEE.MARITAL_STATUS, EMPLOYEE.NK_NO, EMPLOYEE.STOP_IND, EMPLOYEE.RENEWAL, EMPLOYEE.EMP_PASS_CANCEL, EMPSERV.LEN_OF_SVS_MTH AS LEN_OF_SVS_MTH_1, EMPSERV.LEN_OF_SVS_YRS AS LEN_OF_SVS_YRS_1, EMPLOYEE.SECTION_CODE, EMPLOYEE.BATCH_GROUP, EMPLOYEE.FWL1TOFWL2, EMPLOYEE.FWLCHGDATE, EMPLOYEE.STOP_ENDDATE, EMPLOYEE.STOP_STDATE, EMPLOYEE.STOP_IND, EMPLOYEE.CONFIRM_DUE_DATE, EMPLOYEE.EMPLOYER_CPF_REF, EMPLOYEE.IS_CHG_FUND, TAX_REFUND" +
                                        " FROM EMPLOYMT, EMPLOYEE, EMPSERV WHERE EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPLOYMT.EMP_NO = EMPLOYEE.EMP_NO AND EMPSERV.PERIOD = '" + (PERIOD ?? "").Replace("'", "''") + "' ";
            


            return sSQLEmp;
        }

        public bool GetPeriodByPeriod(bool bWithTrans, string Period, ref DataTable dtPeriod)
        {
            bool flag = true;
            dtPeriod = new DataTable();
            Dictionary<string, object> dicParam;

            dicParam = new Dictionary<string, object>();
            dicParam.Add(DB.GetParamSyntax() + "PERIOD", Period.Trim());

            IDataReader dr = null;

            // Returns every PGRP_TRX row for the exact period string after trimming. An unknown
            // period gives an empty table.
            String sSQL = " SELECT * FROM PGRP_TRX WHERE PERIOD =" + DB.GetParamSyntax() + "PERIOD";

            DB.FillReader(sSQL, bWithTrans, out dr, dicParam);
            dtPeriod.Load(dr);



            ErrMsg = (!flag ? DB.ErrMsg : string.Empty);

            return flag;
        }

        public bool GetPeriodByYear(bool bWithTrans, string Year, ref DataTable dtPeriod)
        {
            bool flag = true;
            dtPeriod = new DataTable();
            Dictionary<string, object> dicParam;

            dicParam = new Dictionary<string, object>();
            dicParam.Add(DB.GetParamSyntax() + "YEAR", Year.Trim());

            IDataReader dr = null;

            // Filters on the YEAR column rather than on a period prefix, unlike GetPeriod.
            String sSQL = " SELECT * FROM PGRP_TRX WHERE [YEAR] =" + DB.GetParamSyntax() + "YEAR";

            DB.FillReader(sSQL, bWithTrans, out dr, dicParam);
            dtPeriod.Load(dr);

            ErrMsg = (!flag ? DB.ErrMsg : string.Empty);

            return flag;
        }

        /// <summary>
        /// Returns the monthly ordinary wage ceiling for periods from 201601 onward.
        /// GetCPFParameter only calls this for those periods, so the 6000 fallback covers 201601 to
        /// 202308.
        /// </summary>
        private int GetOWWAGELIMIT(string Period)
        {
            int nLimit = 0;

            // Periods are compared as YYYYMM integers, so "202406" falls in the 2024 band and
            // gives 6800. Anything before 202309 gets 6000, and anything from 202601 on gets 8000.
            // A period that is not all digits throws here.
            if (Convert.ToInt32(Period) >= Convert.ToInt32("202309") && Convert.ToInt32(Period) <= Convert.ToInt32("202312"))
                nLimit = 6300;
            else if (Convert.ToInt32(Period) >= Convert.ToInt32("202401") && Convert.ToInt32(Period) <= Convert.ToInt32("202412"))
                nLimit = 6800;
            else if (Convert.ToInt32(Period) >= Convert.ToInt32("202501") && Convert.ToInt32(Period) <= Convert.ToInt32("202512"))
                nLimit = 7400;
            else if (Convert.ToInt32(Period) >= Convert.ToInt32("202601"))
                nLimit = 8000;
            else
                nLimit = 6000;

            return nLimit;
        }

        /// <summary>
        /// Estimates the recurring allowances, those with IS_FUND 'O', still due after the current
        /// period within the same year. For example, with current period 202403, an AMT of 500, no
        /// start or end date and no last payment date, April to December gives 9 × 500 = 4500.
        /// </summary>
        public double GetOWRecurAlw(string empNo, string currentPeriod, DateTime lastPaymentDate)
        {
            double recurrAllw = 0;
            DataTable dtOWRecurrAlw = new DataTable();
            // AMT and TAMT are wrapped by Query.Decrypt according to the session setting, so the
            // columns read back as plain amounts under the same names.
            string SQL = " SELECT EMP_ALW.EMP_NO, EMP_ALW.ALLOWANCEID, EMP_ALW.ALLOW_CODE," +
                       Query.Decrypt("EMP_ALW.AMT", PayrollSession.IsEncrypt) + " AMT," +
                        Query.Decrypt("EMP_ALW.TAMT", PayrollSession.IsEncrypt) + " TAMT," +
                       @"EMP_ALW.STARTDATE, EMP_ALW.ENDDATE, EMP_ALW.EFFDATE,
                         EMP_ALW.CURR_CODE, EMP_ALW.[DESCRIPTION], ALLOWNCE.IS_FUND " +
                        @"FROM EMP_ALW INNER JOIN ALLOWNCE 
                         ON EMP_ALW.ALLOW_CODE = ALLOWNCE.ALLOW_CODE 
                         AND [YEAR] = @YEAR WHERE EMP_NO = @EMP_NO AND 
                         (STARTDATE IS NULL OR (STARTDATE >= @BEGINDATE AND STARTDATE <= @ENDDATE)) AND ALLOWNCE.IS_FUND = 'O' ";
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            dicParam.Add(DB.ParamSyntax + "YEAR", currentPeriod.Substring(0, 4));
            dicParam.Add(DB.ParamSyntax + "EMP_NO", empNo);
            dicParam.Add(DB.ParamSyntax + "BEGINDATE", currentPeriod.Substring(0, 4) + "-01-01");
            dicParam.Add(DB.ParamSyntax + "ENDDATE", currentPeriod.Substring(0, 4) + "-12-31");

            try
            {
                DB.FillTable(SQL, false, ref dtOWRecurrAlw, dicParam);
                dtOWRecurrAlw.TableName = "OWRecurrAlw";

                // FillTable reports failure through DB.ErrMsg instead of throwing, so a non-empty
                // message is turned into an exception here.
                if (!string.IsNullOrEmpty(DB.ErrMsg.Trim()))
                {
                    throw new Exception(DB.ErrMsg.Trim());
                }

                if (dtOWRecurrAlw != null && dtOWRecurrAlw.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtOWRecurrAlw.Rows)
                    {
                        // Negative amounts are skipped entirely and add nothing.
                        double otherOWFund = Convert.ToDouble(dr["AMT"].ToString());

                        if (otherOWFund < 0)
                        {
                            continue;
                        }

                        // A missing start or end date widens the range to the whole year of the
                        // current period.
                        DateTime startDate = dr["STARTDATE"] == DBNull.Value
                            ? Convert.ToDateTime(currentPeriod.Substring(0, 4) + "-01-01")
                            : Convert.ToDateTime(dr["STARTDATE"].ToString());

                        DateTime endDate = dr["ENDDATE"] == DBNull.Value
                            ? Convert.ToDateTime(currentPeriod.Substring(0, 4) + "-12-31")
                            : Convert.ToDateTime(dr["ENDDATE"].ToString());

                        // Counting starts at the month after currentPeriod, which must be YYYYMM.
                        // The month of the current period itself is never counted.
                        DateTime dtProcessing = Convert.ToDateTime(currentPeriod.Substring(0, 4) + "-"
                            + currentPeriod.Substring(4, 2) + "-01");

                        dtProcessing = dtProcessing.AddMonths(1);

                        DateTime maxDate = Convert.ToDateTime(currentPeriod.Substring(0, 4) + "-12-31");
                        bool processDone = false;

                        while (dtProcessing <= maxDate && !processDone)
                        {
                            // Only month numbers are compared. This assumes the start, end and
                            // last payment dates fall in the same year as currentPeriod.
                            if (dtProcessing.Month >= startDate.Month && dtProcessing.Month <= endDate.Month)
                            {
                                // A last payment date of 1900-01-01 means "none", and counting
                                // then continues to December. Otherwise months after the last
                                // payment month are not counted.
                                if (lastPaymentDate == Convert.ToDateTime("1900-01-01")
                                    || dtProcessing.Month <= lastPaymentDate.Month)
                                {
                                    recurrAllw += otherOWFund;
                                }
                            }

                            dtProcessing = dtProcessing.AddMonths(1);
                            // Counting ends early once the month passes the end date or the last
                            // payment date. For example, an end date of 2024-06-15 with the
                            // current period 202403 counts April, May and June.
                            if (dtProcessing > endDate || (lastPaymentDate != Convert.ToDateTime("1900-01-01")
                                && dtProcessing > lastPaymentDate))
                                processDone = true;
                        }
                    }
                }

                return recurrAllw;
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                dicParam = null;
            }

        }

        public Double GetOWRecurAlwByPeriod(string empNo, string owPeriod, DateTime lastPaymentDate)
        {
            Double d = 0;
            DataTable dt = new System.Data.DataTable();
            string selectSQL = @"SELECT EMP_ALW.EMP_NO, EMP_ALW.ALLOWANCEID, EMP_ALW.ALLOW_CODE," + Query.Decrypt("EMP_ALW.AMT", PayrollSession.IsEncrypt) + " AMT," + Query.Decrypt("EMP_ALW.TAMT", PayrollSession.IsEncrypt) +
                                 @" TAMT,EMP_ALW.STARTDATE, EMP_ALW.ENDDATE, EMP_ALW.EFFDATE,EMP_ALW.CURR_CODE, EMP_ALW.[DESCRIPTION],
                                 ALLOWNCE.IS_FUND FROM EMP_ALW INNER JOIN ALLOWNCE ON EMP_ALW.ALLOW_CODE = ALLOWNCE.ALLOW_CODE AND [YEAR] = @YEAR WHERE EMP_NO = @EMP_NO
                                 AND (ENDDATE IS NULL OR ENDDATE >= @BEGINDATE)
                                 AND ALLOWNCE.IS_FUND = 'O' ";

            System.Collections.Generic.Dictionary<string, Object> parameters = new System.Collections.Generic.Dictionary<string, object>();
            parameters.Add(DB.ParamSyntax + "YEAR", owPeriod.Substring(0, 4));
            parameters.Add(DB.ParamSyntax + "EMP_NO", empNo);
            parameters.Add(DB.ParamSyntax + "BEGINDATE", owPeriod.Substring(0, 4) + "-01-01");
            parameters.Add(DB.ParamSyntax + "ENDDATE", owPeriod.Substring(0, 4) + "-12-31");
            try
            {
                DB.FillTable(selectSQL, false, ref dt, parameters);
                dt.TableName = "OWRecurrAlw";
                if (!string.IsNullOrEmpty(DB.ErrMsg.Trim()))
                    throw new Exception(DB.ErrMsg.Trim());

                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        double dAmount = double.Parse(dr["AMT"].ToString());
                        if (dAmount < 0)
                        { continue; }
                        DateTime onwardDay = DateTime.Parse(owPeriod.Substring(0, 4) + "-" + owPeriod.Substring(4, 2) + "-01");
                        DateTime BeginDay = dr["STARTDATE"] == DBNull.Value ? DateTime.Parse(owPeriod.Substring(0, 4) + "-01-01") : DateTime.Parse(dr["STARTDATE"].ToString());
                        DateTime EndDay = dr["ENDDATE"] == DBNull.Value ? DateTime.Parse(owPeriod.Substring(0, 4) + "-12-31") : DateTime.Parse(dr["ENDDATE"].ToString());

                        if (BeginDay.Year < onwardDay.Year)
                            BeginDay = DateTime.Parse(onwardDay.Year.ToString() + "-01-01");
                        else if (BeginDay.Year > onwardDay.Year)
                        { continue; }

                        if (EndDay.Year > onwardDay.Year)
                            EndDay = DateTime.Parse(onwardDay.Year.ToString() + "-12-31");
                        else if (EndDay.Year < onwardDay.Year)
                        { continue; }
                        if (onwardDay.Month >= BeginDay.Month && onwardDay.Month <= EndDay.Month && (lastPaymentDate == DateTime.Parse("1900-01-01") || onwardDay <= lastPaymentDate))
                        {
                            d = d + dAmount;
                        }
                    }
                }
                return d;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                parameters = null;
            }
        }

        public DataRow CalculateOtherCPFMAXFields(DataRow dr1, string PERIOD, string CYCLE,bool IsCpfMax)
        {
            DataRow dr = dr1;
            Library M = new Library();
            double ADJ_SALARY = dr["NEW_SALARY"] != null && !String.IsNullOrEmpty(dr["NEW_SALARY"].ToString()) && M.isNumeric(dr["NEW_SALARY"].ToString(), System.Globalization.NumberStyles.Float) ? Convert.ToDouble(dr["NEW_SALARY"].ToString()) : 0;
            string IS_MALAYSIA_PAYROLL = dr["IS_MALAYSIA_PAYROLL"] != null && !String.IsNullOrEmpty(dr["IS_MALAYSIA_PAYROLL"].ToString()) ? dr["IS_MALAYSIA_PAYROLL"].ToString() : "";
            if (dr["PERIOD"] == null || String.IsNullOrEmpty(dr["PERIOD"].ToString()))
                return null;
            DateTime TERMINATION_DATE = dr["TERMINATION_DATE"] != null && !String.IsNullOrEmpty(dr["TERMINATION_DATE"].ToString()) ? Convert.ToDateTime(dr["TERMINATION_DATE"].ToString()) : Convert.ToDateTime("01/01/1900");
            DateTime LAST_PAYMENT_DATE = dr["LAST_PAYMENT_DATE"] != null && !String.IsNullOrEmpty(dr["LAST_PAYMENT_DATE"].ToString()) ? Convert.ToDateTime(dr["LAST_PAYMENT_DATE"].ToString()) : Convert.ToDateTime("01/01/1900");
            int PAY_PERIOD = dr["PERIOD"] != null && !String.IsNullOrEmpty(dr["PERIOD"].ToString()) && dr["PERIOD"].ToString().Length >= 6 ? Convert.ToInt32(dr["PERIOD"].ToString().Substring(4, 2)) : 0;
            string YTD_END_PERIOD = PERIOD.Substring(0, 4);
            string PREVIOUS_YEAR = (Convert.ToInt32(PERIOD.Substring(0, 4)) - 1).ToString();
            dr["CPFMAX"] = 0;
            dr["YTDOW"] = GetValue("CPFOWWAGE", YTD_END_PERIOD, dr);
            dr["YTDAW"] = GetValue("CPFAWWAGE", YTD_END_PERIOD, dr);
            dr["ACCUMAW"] = GetValue("ACTUAL_AW_PAID", YTD_END_PERIOD, dr);
            if (Convert.ToInt32(YTD_END_PERIOD) >= Convert.ToInt32("2004"))
            {
                if (PERIOD.Substring(4, 2) == "12" || IS_MALAYSIA_PAYROLL == "DEC")
                    dr["YTDOWLIMIT"] = GetOWLIMIT(true, "CPFOWWAGE", YTD_END_PERIOD + "01", dr["PERIOD"].ToString(), PERIOD, CYCLE, TERMINATION_DATE, LAST_PAYMENT_DATE, dr);
                else if (IS_MALAYSIA_PAYROLL == "T" || IS_MALAYSIA_PAYROLL == "S")
                {
                    if (dr["PERIOD"].ToString() == (LAST_PAYMENT_DATE.Year + LAST_PAYMENT_DATE.Month.ToString().PadLeft(2, '0')))
                    {
                        dr["YTDOWLIMIT"] = GetOWLIMIT(true, "CPFOWWAGE", YTD_END_PERIOD + "01", dr["PERIOD"].ToString(), PERIOD, CYCLE, TERMINATION_DATE, LAST_PAYMENT_DATE, dr);
                    }
                    else
                    {
                        Double d = GetOWLIMIT(true, "CPFOWWAGE", YTD_END_PERIOD + "01", dr["PERIOD"].ToString(), PERIOD, CYCLE, TERMINATION_DATE, LAST_PAYMENT_DATE, dr);
                        for (int i2 = PAY_PERIOD + 1; i2 <= 12; i2++)
                        {
                            string period = YTD_END_PERIOD;
                            if (i2 < 10)
                                period = period + "0" + i2.ToString();
                            else
                                period = period + i2.ToString();
                            Double dRecur = GetOWRecurAlwByPeriod(dr["EMP_NO"].ToString(), period, LAST_PAYMENT_DATE);
                            d = d + GetOW(ADJ_SALARY + dRecur, period, CYCLE, TERMINATION_DATE, LAST_PAYMENT_DATE);
                        }
                        dr["YTDOWLIMIT"] = d;
                    }
                }
                else if (IS_MALAYSIA_PAYROLL == "F" && TERMINATION_DATE == Convert.ToDateTime("01/01/1900"))
                    dr["YTDOWLIMIT"] = GetOWLIMIT(true, "CPFOWWAGE", PREVIOUS_YEAR + "01", PREVIOUS_YEAR + "12", PERIOD, CYCLE, TERMINATION_DATE, LAST_PAYMENT_DATE, dr);
                else
                    dr["YTDOWLIMIT"] = GetOWLIMIT(true, "CPFOWWAGE", YTD_END_PERIOD + "01", dr["PERIOD"].ToString(), PERIOD, CYCLE, TERMINATION_DATE, LAST_PAYMENT_DATE, dr);
            }
            else
                dr["YTDOWLIMIT"] = GetOWLIMIT(false, "CPFOWWAGE", YTD_END_PERIOD + "01", dr["PERIOD"].ToString(), PERIOD, CYCLE, TERMINATION_DATE, LAST_PAYMENT_DATE, dr);
            dr["ADVCPFWAGE"] = GetValue2("ADJCPFWAGE", dr);
            dr["CPFWAGE"] = Convert.ToDouble(dr["ADVCPFWAGE"].ToString()) + Convert.ToDouble(dr["YTDAW"].ToString()) + Convert.ToDouble(dr["YTDOW"].ToString());
            if (Convert.ToDouble(PERIOD) >= Convert.ToDouble("200401"))
            {
                if (IS_MALAYSIA_PAYROLL == "T" || IS_MALAYSIA_PAYROLL == "S") 
                {
                    if (IsCpfMax) {
                        dr["CPFMAX"] = GetCPFParameter(PERIOD, "OWAW", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE) - Convert.ToDouble(dr["YTDOWLIMIT"].ToString());
                    } else
                        dr["CPFMAX"] = GetCPFParameter(PERIOD, "OWAW", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE) - Convert.ToDouble(dr["YTDOW"].ToString());
                }

                else
                {
                    if (PERIOD.Substring(4, 2) == "12" || TERMINATION_DATE != Convert.ToDateTime("01/01/1900"))
                        dr["CPFMAX"] = GetCPFParameter(PERIOD, "OWAW", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE) - Convert.ToDouble(dr["YTDOWLIMIT"].ToString());
                    else
                        dr["CPFMAX"] = GetCPFParameter(PERIOD, "OWAW", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE) - Convert.ToDouble(dr["YTDOWLIMIT"].ToString());
                }
                dr["VARIANCE"] = 0;
                if (PERIOD.Substring(4, 2) == "12" || TERMINATION_DATE != Convert.ToDateTime("01/01/1900"))
                {
                    if (Convert.ToDouble(dr["ACCUMAW"].ToString()) != Convert.ToDouble(dr["YTDAW"].ToString()))
                        dr["VARIANCE"] = Convert.ToDouble(dr["ACCUMAW"].ToString()) - Convert.ToDouble(dr["CPFMAX"].ToString());
                    else
                    {
                        if (Convert.ToDouble(dr["ACCUMAW"])> Convert.ToDouble(dr["CPFMAX"])) {
                            dr["VARIANCE"] = Convert.ToDouble(dr["ACCUMAW"]) - Convert.ToDouble(dr["CPFMAX"]);
                        }
                    }
                }
            }
            else
            {
                if (Convert.ToDouble(dr["CPFWAGE"].ToString()) > GetCPFParameter(PERIOD, "OWAW", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE))
                {
                    if (Convert.ToDouble(dr["YTDOW"].ToString()) + Convert.ToDouble(dr["ADVCPFWAGE"].ToString()) > GetCPFParameter(PERIOD, "OW", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE))
                        dr["CPFMAX"] = (M.FltRound(((Convert.ToDouble(dr["YTDOW"].ToString()) + Convert.ToDouble(dr["ADVCPFWAGE"].ToString())) * GetCPFParameter(PERIOD, "PERCENT", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE) / 100), 2));
                    else
                        dr["CPFMAX"] = GetCPFParameter(PERIOD, "OWAW", TERMINATION_DATE, LAST_PAYMENT_DATE, CYCLE) - Convert.ToDouble(dr["YTDOW"].ToString()) + Convert.ToDouble(dr["ADVCPFWAGE"].ToString());
                    dr["VARIANCE"] = Convert.ToDouble(dr["ACCUMAW"].ToString()) - Convert.ToDouble(dr["CPFMAX"].ToString());
                    if (Convert.ToDouble(dr["ACCUMAW"].ToString()) == Convert.ToDouble(dr["YTDAW"].ToString()))
                        dr["VARIANCE"] = 0;
                }
                else
                {
                    dr["VARIANCE"] = Convert.ToDouble(dr["ACTUAL_AW_PAID"].ToString()) - Convert.ToDouble(dr["CPFAWWAGE"].ToString());
                }
            }
            return dr;
        }

        public DataTable GetCPFMaxReport(string FromEmployee, string ToEmployee, string STARTPERIOD, string ENDPERIOD, string YEAR, string LOGIN_CYCLE, string COUNTRY, string sIsVariance, bool IsCpfMax)
        {
            DataTable rTable = new DataTable();
            DataTable dt1 = new DataTable();
            String strSQL = @"
 SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD, CONVERT(VARCHAR(20),ISNULL(EMPLOYEE.HIRED_DATE,''),103) HIRED_DATE, 
 SUM(" + Query.Decrypt("YTDEMPL.CPFAWWAGE", PayrollSession.IsEncrypt) + ") AS CPFAWWAGE, SUM(" + Query.Decrypt("YTDEMPL.CPFOWWAGE", PayrollSession.IsEncrypt) + @") AS CPFOWWAGE, 
 SUM(" + Query.Decrypt("YTDEMPL.EMPLOYEECPF", PayrollSession.IsEncrypt) + ") AS EMPLOYEECPF, SUM(" + Query.Decrypt("EMPLOYERCPF", PayrollSession.IsEncrypt) + @") AS EMPLOYERCPF, 
 SUM(" + Query.Decrypt("YTDEMPL.ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + @") AS ACTUAL_AW_PAID, CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.TERMINATION_DATE,''),103) TERMINATION_DATE, 
 CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.LAST_PAYMENT_DATE,''),103) LAST_PAYMENT_DATE, 
 COALESCE((SELECT P.IS_MALAYSIA_PAYROLL FROM PAYPARA1 P INNER JOIN COMPANIES_COUNTRIES C ON P.PROFILECODE=C.PROFILECODE 
 WHERE C.COUNTRY=" + DB.ParamSyntax + @"COUNTRY AND C.COMPANYCODE=EMPLOYEE.COMPANYCODE), 'F') IS_MALAYSIA_PAYROLL, 0.00 NEW_SALARY, 0.00 YTDOW, 
 0.00 YTDAW, 0.00 ACCUMAW, 0.00 YTDOWLIMIT, 0.00 ADVCPFWAGE, 0.00 CPFWAGE, 0.00 CPFMAX, 0.00 VARIANCE 
 FROM EMPLOYEE, YTDEMPL, CPFMAX 
 WHERE EMPLOYEE.EMP_NO BETWEEN " + DB.ParamSyntax + @"FROMEMPLOYEE AND " + DB.ParamSyntax + @"TOEMPLOYEE 
 AND EMPLOYEE.EMP_NO = YTDEMPL.EMP_CODE 
 AND YTDEMPL.PERIOD >= " + DB.ParamSyntax + @"STARTPERIOD AND YTDEMPL.PERIOD  <= " + DB.ParamSyntax + @"ENDPERIOD 
 AND CPFMAX.EMPCODE = EMPLOYEE.EMP_NO 
 AND CPFMAX.[YEAR] = " + DB.ParamSyntax + @"YEAR 
 GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD,EMPLOYEE.TERMINATION_DATE,EMPLOYEE.HIRED_DATE, EMPLOYEE.COMPANYCODE, EMPLOYEE.LAST_PAYMENT_DATE 
 ORDER BY EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD; ";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add(DB.ParamSyntax + "COUNTRY", COUNTRY ?? "");
            parameters.Add(DB.ParamSyntax + "FROMEMPLOYEE", FromEmployee ?? "");
            parameters.Add(DB.ParamSyntax + "TOEMPLOYEE", ToEmployee ?? "");
            parameters.Add(DB.ParamSyntax + "STARTPERIOD", STARTPERIOD ?? "");
            parameters.Add(DB.ParamSyntax + "ENDPERIOD", ENDPERIOD ?? "");
            parameters.Add(DB.ParamSyntax + "YEAR", YEAR ?? "");
            DB.FillTable(strSQL, false, ref dt1, parameters);
            DataRow dr = dt1.NewRow();
            List<DataRow> rlist = new List<DataRow>();
            for (int i = 0; dt1 != null && i < dt1.Rows.Count; i++)
            {
                if (dt1.Rows[i] != null)
                {
                    dt1.Rows[i]["NEW_SALARY"] = GetCPFMaxNewSalary(dt1.Rows[i]);
                    DateTime LAST_PAYMENT_DATE = dt1.Rows[i]["LAST_PAYMENT_DATE"] != null && !String.IsNullOrEmpty(dt1.Rows[i]["LAST_PAYMENT_DATE"].ToString()) ? Convert.ToDateTime(dt1.Rows[i]["LAST_PAYMENT_DATE"].ToString()) : Convert.ToDateTime("01/01/1900");
                    if (LAST_PAYMENT_DATE != Convert.ToDateTime("01/01/1900"))
                    {
                        int ENDING_PERIOD = Convert.ToInt32(ENDPERIOD.Substring(4, 2));
                        if (LAST_PAYMENT_DATE.Month <= ENDING_PERIOD)
                            dt1.Rows[i]["IS_MALAYSIA_PAYROLL"] = "DEC";
                    }
                    if (ENDPERIOD.Substring(4, 2) == "12")
                        dt1.Rows[i]["IS_MALAYSIA_PAYROLL"] = "DEC";
                    dr = CalculateOtherCPFMAXFields(dt1.Rows[i], dt1.Rows[i]["PERIOD"].ToString(), LOGIN_CYCLE, IsCpfMax);
                    if (sIsVariance == "T" && Convert.ToInt32(dr["VARIANCE"]) == 0) { rlist.Add(dt1.Rows[i]); continue; }
                    dt1.Rows[i]["CPFMAX"] = dr["CPFMAX"];
                    dt1.Rows[i]["VARIANCE"] = dr["VARIANCE"];
                    dt1.Rows[i]["CPFWAGE"] = dr["CPFWAGE"];
                    dt1.Rows[i]["ADVCPFWAGE"] = dr["ADVCPFWAGE"];
                    dt1.Rows[i]["YTDOWLIMIT"] = dr["YTDOWLIMIT"];
                    dt1.Rows[i]["ACCUMAW"] = dr["ACCUMAW"];
                    dt1.Rows[i]["YTDAW"] = dr["YTDAW"];
                    dt1.Rows[i]["YTDOW"] = dr["YTDOW"];
                    dt1.AcceptChanges();
                }
            }
            foreach (DataRow r in rlist)
            {
                dt1.Rows.Remove(r);
            }
            return dt1;
        }

        public DataTable GetCPFMaxSummaryReport(string FromEmployee, string ToEmployee, string STARTPERIOD, string ENDPERIOD, string YEAR, string LOGIN_CYCLE, string COUNTRY, string sIsVariance, bool IsCpfMax)
        {
            DataTable dtCPFMaxHistoryDetail = new DataTable();
            DataTable dtEmployee = new DataTable();
            DataRow row;
            Library oLib = new Library();

            string sQuery = @"
 SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME, CONVERT(VARCHAR(20),ISNULL(EMPLOYEE.HIRED_DATE,''),103) HIRED_DATE, MAX(YTDEMPL.PERIOD) PERIOD, 
 SUM(" + Query.Decrypt("YTDEMPL.CPFAWWAGE", PayrollSession.IsEncrypt) + @" ) AS CPFAWWAGE, SUM(" + Query.Decrypt("YTDEMPL.CPFOWWAGE", PayrollSession.IsEncrypt) + @" ) AS CPFOWWAGE, 
 SUM(" + Query.Decrypt("YTDEMPL.EMPLOYEECPF", PayrollSession.IsEncrypt) + @" ) AS EMPLOYEECPF, SUM(" + Query.Decrypt("YTDEMPL.EMPLOYERCPF", PayrollSession.IsEncrypt) + @" ) AS EMPLOYERCPF, 
 SUM(" + Query.Decrypt("YTDEMPL.ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + @" ) AS ACTUAL_AW_PAID, CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.TERMINATION_DATE,''),103) TERMINATION_DATE, 
 CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.LAST_PAYMENT_DATE,''),103) LAST_PAYMENT_DATE, 
 COALESCE((SELECT P.IS_MALAYSIA_PAYROLL FROM PAYPARA1 P INNER JOIN COMPANIES_COUNTRIES C ON P.PROFILECODE=C.PROFILECODE 
 WHERE C.COUNTRY=@COUNTRY AND C.COMPANYCODE=EMPLOYEE.COMPANYCODE), 'F') IS_MALAYSIA_PAYROLL, 0.00 NEW_SALARY, 0.00 YTDOW, 
 0.00 YTDAW, 0.00 ACCUMAW, 0.00 YTDOWLIMIT, 0.00 ADVCPFWAGE, 0.00 CPFWAGE, 0.00 CPFMAX, 0.00 VARIANCE 
 FROM EMPLOYEE, YTDEMPL, CPFMAX 
 WHERE EMPLOYEE.EMP_NO BETWEEN @FROMEMPLOYEE AND @TOEMPLOYEE 
 AND EMPLOYEE.EMP_NO = YTDEMPL.EMP_CODE 
 AND YTDEMPL.PERIOD >= @STARTPERIOD AND YTDEMPL.PERIOD  <= @ENDPERIOD 
 AND CPFMAX.EMPCODE = EMPLOYEE.EMP_NO 
 AND CPFMAX.[YEAR] = @YEAR 
 GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME, EMPLOYEE.TERMINATION_DATE,EMPLOYEE.HIRED_DATE, EMPLOYEE.COMPANYCODE, EMPLOYEE.LAST_PAYMENT_DATE 
 ORDER BY EMPLOYEE.EMP_NAME; ";

            Dictionary<string, object> oRecordParam = new Dictionary<string, object>();
            oRecordParam.Add("COUNTRY", COUNTRY ?? "");
            oRecordParam.Add("FROMEMPLOYEE", FromEmployee ?? "");
            oRecordParam.Add("TOEMPLOYEE", ToEmployee ?? "");
            oRecordParam.Add("STARTPERIOD", STARTPERIOD ?? "");
            oRecordParam.Add("ENDPERIOD", ENDPERIOD ?? "");
            oRecordParam.Add("YEAR", YEAR ?? "");
            DB.FillTable(sQuery, false, ref dtEmployee, oRecordParam);

            row = dtCPFMaxHistoryDetail.NewRow();

            for (int i = 0; dtEmployee != null && i < dtEmployee.Rows.Count; i++)
            {
                string sEMP_NO = (dtEmployee.Rows[i]["EMP_NO"] != null && !string.IsNullOrEmpty(dtEmployee.Rows[i]["EMP_NO"].ToString()) ? dtEmployee.Rows[i]["EMP_NO"].ToString() : "");

                dtCPFMaxHistoryDetail = GetCPFMaxReport(sEMP_NO, sEMP_NO, STARTPERIOD, ENDPERIOD, YEAR, LOGIN_CYCLE, COUNTRY, sIsVariance, IsCpfMax);

                double dSUM_NEW_SALARY = 0.0, dSUM_CPFMAX = 0.0, dSUM_VARIANCE = 0.0, dSUM_CPFWAGE = 0.0, dSUM_ADVCPFWAGE = 0.0, dSUM_YTDOWLIMIT = 0.0, dSUM_ACCUMAW = 0.0, dSUM_YTDAW = 0.0, dSUM_YTDOW = 0.0;

                for (int j = 0; dtCPFMaxHistoryDetail != null && j < dtCPFMaxHistoryDetail.Rows.Count; j++)
                {
                    row = dtCPFMaxHistoryDetail.Rows[j];

                    dSUM_NEW_SALARY += (row["NEW_SALARY"] != null && !string.IsNullOrEmpty(row["NEW_SALARY"].ToString()) && oLib.isNumeric(row["NEW_SALARY"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["NEW_SALARY"].ToString()) : 0);
                    dSUM_CPFMAX += (row["CPFMAX"] != null && !string.IsNullOrEmpty(row["CPFMAX"].ToString()) && oLib.isNumeric(row["CPFMAX"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["CPFMAX"].ToString()) : 0);
                    dSUM_VARIANCE += (row["VARIANCE"] != null && !string.IsNullOrEmpty(row["VARIANCE"].ToString()) && oLib.isNumeric(row["VARIANCE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["VARIANCE"].ToString()) : 0);
                    dSUM_CPFWAGE += (row["CPFWAGE"] != null && !string.IsNullOrEmpty(row["CPFWAGE"].ToString()) && oLib.isNumeric(row["CPFWAGE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["CPFWAGE"].ToString()) : 0);
                    dSUM_ADVCPFWAGE += (row["ADVCPFWAGE"] != null && !string.IsNullOrEmpty(row["ADVCPFWAGE"].ToString()) && oLib.isNumeric(row["ADVCPFWAGE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["ADVCPFWAGE"].ToString()) : 0);
                    dSUM_YTDOWLIMIT += (row["YTDOWLIMIT"] != null && !string.IsNullOrEmpty(row["YTDOWLIMIT"].ToString()) && oLib.isNumeric(row["YTDOWLIMIT"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["YTDOWLIMIT"].ToString()) : 0);
                    dSUM_ACCUMAW += (row["ACCUMAW"] != null && !string.IsNullOrEmpty(row["ACCUMAW"].ToString()) && oLib.isNumeric(row["ACCUMAW"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["ACCUMAW"].ToString()) : 0);
                    dSUM_YTDAW += (row["YTDAW"] != null && !string.IsNullOrEmpty(row["YTDAW"].ToString()) && oLib.isNumeric(row["YTDAW"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["YTDAW"].ToString()) : 0);
                    dSUM_YTDOW += (row["YTDOW"] != null && !string.IsNullOrEmpty(row["YTDOW"].ToString()) && oLib.isNumeric(row["YTDOW"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["YTDOW"].ToString()) : 0);
                }

                dtEmployee.Rows[i]["NEW_SALARY"] = dSUM_NEW_SALARY;
                dtEmployee.Rows[i]["CPFMAX"] = dSUM_CPFMAX;
                dtEmployee.Rows[i]["VARIANCE"] = dSUM_VARIANCE;
                dtEmployee.Rows[i]["CPFWAGE"] = dSUM_CPFWAGE;
                dtEmployee.Rows[i]["ADVCPFWAGE"] = dSUM_ADVCPFWAGE;
                dtEmployee.Rows[i]["YTDOWLIMIT"] = dSUM_YTDOWLIMIT;
                dtEmployee.Rows[i]["ACCUMAW"] = dSUM_ACCUMAW;
                dtEmployee.Rows[i]["YTDAW"] = dSUM_YTDAW;
                dtEmployee.Rows[i]["YTDOW"] = dSUM_YTDOW;
            }

            dtEmployee.AcceptChanges();
            return dtEmployee;
        }

        public DataTable GetShortFallEmployeeList(string QueryAll, string Period, bool bHideWageQuery)
        {
            DataTable dtEmployee = new DataTable();

            string sQuery = @"SELECT CPFTRX.EMPCODE,EMPLOYEE.EMP_NAME FROM CPFTRX,EMPLOYEE 
 WHERE PERIOD = @PERIOD 
 AND EMPLOYEE.EMP_NO = CPFTRX.EMPCODE 
 AND EMPLOYEE.EMP_NO <> '' " + QueryAll;

            if (bHideWageQuery)
            {
                string sWQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
                sQuery = sQuery + " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + sWQUERY + ")";
            }

            sQuery = sQuery + @"GROUP BY CPFTRX.EMPCODE,EMPLOYEE.EMP_NAME";

            Dictionary<string, object> oRecordParamDisp = new Dictionary<string, object>();
            oRecordParamDisp.Add("PERIOD", Period);
            DB.FillTable(sQuery, false, ref dtEmployee, oRecordParamDisp);

            return dtEmployee;
        }

        public DataSet GetShortFallSummaryReport(string EMPLIST, string Period, string Cycle, bool bHideWageQuery)
        {
            string sQuery = string.Empty;
            DataSet dsCPFMaxHistoryDetail = new DataSet();
            DataTable dtEmployeeHeader = new DataTable();
            DataTable dtEmployeeDetail = new DataTable();
            DataTable dtSfHeader = new DataTable("dtSfHeader");
            DataTable dtSfDetail = new DataTable("dtSfDetail");

            string sWQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            Library oLib = new Library();

            sQuery = @"SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,EMPLOYEE.DOB,EMPLOYEE.TERMINATION_DATE FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' AND " + EMPLIST;
            if (bHideWageQuery) { sQuery = sQuery + " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + sWQUERY + ")"; }

            DB.FillTable(sQuery, false, ref dtEmployeeHeader);

            sQuery = @"SELECT EMPLOYEE.EMP_NO,PPERIOD,PERIOD,CPFTRX.FUND_LEVY,CPFTRX.AGE,CPFGROUP, 
" + Query.Decrypt("CPFOWWAGE", PayrollSession.IsEncrypt) + @" AS CPFOWWAGE,
" + Query.Decrypt("CPFAWWAGE", PayrollSession.IsEncrypt) + @" AS CPFAWWAGE,
" + Query.Decrypt("ACTUAL_AW_PAID", PayrollSession.IsEncrypt) + @" AS ACTUAL_AW_PAID,
" + Query.Decrypt("CPF_RATE_EE", PayrollSession.IsEncrypt) + @" AS CPF_RATE_EE,
" + Query.Decrypt("CPF_RATE_ER", PayrollSession.IsEncrypt) + @" AS CPF_RATE_ER,
" + Query.Decrypt("CPFWAGE", PayrollSession.IsEncrypt) + @" AS CPFWAGE,
" + Query.DecryptStringMax("FORMULA", PayrollSession.IsEncrypt) + @" AS FORMULA,
" + Query.Decrypt("CPFEE", PayrollSession.IsEncrypt) + @" AS CPFEE,
" + Query.Decrypt("CPFER", PayrollSession.IsEncrypt) + @" AS CPFER 
 FROM EMPLOYEE, CPFTRX
 WHERE EMPLOYEE.EMP_NO <>'' AND " + EMPLIST;
            if (bHideWageQuery) { sQuery = sQuery + " AND CPFTRX.EMPCODE NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + sWQUERY + ")"; }

            sQuery = sQuery + @"  AND EMPLOYEE.EMP_NO = CPFTRX.EMPCODE 
 AND CPFTRX.PPERIOD >= @PERIOD AND CPFTRX.PPERIOD  <= @PERIOD 
 ORDER BY CPFTRX.PERIOD,EMPLOYEE.EMP_NAME; ";

            Dictionary<string, object> oRecordParam = new Dictionary<string, object>();
            oRecordParam.Add("PERIOD", Period ?? "");
            DB.FillTable(sQuery, false, ref dtSfDetail, oRecordParam);

            DataRow row = dtEmployeeDetail.NewRow();

            dtSfHeader.Columns.Add(new DataColumn("EMP_NO", typeof(System.String)));
            dtSfHeader.Columns.Add(new DataColumn("EMP_NAME", typeof(System.String)));
            dtSfHeader.Columns.Add(new DataColumn("DOB", typeof(System.String)));
            dtSfHeader.Columns.Add(new DataColumn("TERMINATION_DATE", typeof(System.String)));
            dtSfHeader.Columns.Add(new DataColumn("CPFMAX", typeof(System.Decimal)));
            dtSfHeader.Columns.Add(new DataColumn("VARIANCE", typeof(System.Decimal)));
            dtSfHeader.Columns.Add(new DataColumn("YTDOWLIMIT", typeof(System.Decimal)));
            dtSfHeader.Columns.Add(new DataColumn("ACCUMAW", typeof(System.Decimal)));
            dtSfHeader.Columns.Add(new DataColumn("YTDAW", typeof(System.Decimal)));
            dtSfHeader.Columns.Add(new DataColumn("YTDOW", typeof(System.Decimal)));

            for (int i = 0; dtEmployeeHeader != null && i < dtEmployeeHeader.Rows.Count; i++)
            {
                string sEMP_NO = (dtEmployeeHeader.Rows[i]["EMP_NO"] != null && !string.IsNullOrEmpty(dtEmployeeHeader.Rows[i]["EMP_NO"].ToString()) ? dtEmployeeHeader.Rows[i]["EMP_NO"].ToString() : "");
                dtEmployeeDetail = GetCPFMaxReport(sEMP_NO, sEMP_NO, Period, Period, Period.Substring(0, 4), Cycle, "SINGAPORE", "F", false);

                double dSUM_CPFMAX = 0.0, dSUM_VARIANCE = 0.0, dSUM_YTDOWLIMIT = 0.0, dSUM_ACCUMAW = 0.0, dSUM_YTDAW = 0.0, dSUM_YTDOW = 0.0;

                for (int j = 0; dtEmployeeDetail != null && j < dtEmployeeDetail.Rows.Count; j++)
                {
                    row = dtEmployeeDetail.Rows[j];
                    dSUM_CPFMAX += (row["CPFMAX"] != null && !string.IsNullOrEmpty(row["CPFMAX"].ToString()) && oLib.isNumeric(row["CPFMAX"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["CPFMAX"].ToString()) : 0);
                    dSUM_VARIANCE += (row["VARIANCE"] != null && !string.IsNullOrEmpty(row["VARIANCE"].ToString()) && oLib.isNumeric(row["VARIANCE"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["VARIANCE"].ToString()) : 0);
                    dSUM_YTDOWLIMIT += (row["YTDOWLIMIT"] != null && !string.IsNullOrEmpty(row["YTDOWLIMIT"].ToString()) && oLib.isNumeric(row["YTDOWLIMIT"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["YTDOWLIMIT"].ToString()) : 0);
                    dSUM_ACCUMAW += (row["ACCUMAW"] != null && !string.IsNullOrEmpty(row["ACCUMAW"].ToString()) && oLib.isNumeric(row["ACCUMAW"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["ACCUMAW"].ToString()) : 0);
                    dSUM_YTDAW += (row["YTDAW"] != null && !string.IsNullOrEmpty(row["YTDAW"].ToString()) && oLib.isNumeric(row["YTDAW"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["YTDAW"].ToString()) : 0);
                    dSUM_YTDOW += (row["YTDOW"] != null && !string.IsNullOrEmpty(row["YTDOW"].ToString()) && oLib.isNumeric(row["YTDOW"].ToString(), NumberStyles.Float) ? Convert.ToDouble(row["YTDOW"].ToString()) : 0);
                }

                DataRow r = dtSfHeader.NewRow();
                r["EMP_NO"] = (dtEmployeeHeader.Rows[i]["EMP_NO"] != null && !string.IsNullOrEmpty(dtEmployeeHeader.Rows[i]["EMP_NO"].ToString()) ? dtEmployeeHeader.Rows[i]["EMP_NO"].ToString() : "");
                r["EMP_NAME"] = (dtEmployeeHeader.Rows[i]["EMP_NAME"] != null && !string.IsNullOrEmpty(dtEmployeeHeader.Rows[i]["EMP_NO"].ToString()) ? dtEmployeeHeader.Rows[i]["EMP_NAME"].ToString() : "");
                r["DOB"] = (dtEmployeeHeader.Rows[i]["DOB"] != null && !string.IsNullOrEmpty(dtEmployeeHeader.Rows[i]["DOB"].ToString()) ? Convert.ToDateTime(dtEmployeeHeader.Rows[i]["DOB"]).ToShortDateString() : "");
                r["TERMINATION_DATE"] = (dtEmployeeHeader.Rows[i]["TERMINATION_DATE"] != null && !string.IsNullOrEmpty(dtEmployeeHeader.Rows[i]["TERMINATION_DATE"].ToString()) ? Convert.ToDateTime(dtEmployeeHeader.Rows[i]["TERMINATION_DATE"]).ToShortDateString() : "");
                r["CPFMAX"] = dSUM_CPFMAX;
                r["VARIANCE"] = dSUM_VARIANCE;
                r["YTDOWLIMIT"] = dSUM_YTDOWLIMIT;
                r["ACCUMAW"] = dSUM_ACCUMAW;
                r["YTDAW"] = dSUM_YTDAW;
                r["YTDOW"] = dSUM_YTDOW;
                dtSfHeader.Rows.Add(r);
            }

            dtSfHeader.AcceptChanges();

            dsCPFMaxHistoryDetail.Tables.Add(dtSfHeader);
            dsCPFMaxHistoryDetail.Tables.Add(dtSfDetail);

            return dsCPFMaxHistoryDetail;
        }

        /// <summary>
        /// Get Incorrect Payroll Employee
        /// </summary>
        /// <param name="BatchGroup"></param>
        /// <param name="Period"></param>
        /// <param name="Cycle"></param>
        /// <param name="dt"></param>
        /// <param name="ForLastPayment"></param>
        /// <param name="Nopayment"></param>
        /// <returns>Boolean</returns>
        public bool GetIncorrectPayrollEmployee(string BatchGroup, string Period, string Cycle, ref DataTable dt, string ForLastPayment, string Nopayment, bool bTrans)
        {
            dt = new DataTable();

            DataTable dtTemp = new DataTable();
            DataTable dtTemp2 = new DataTable();



            string sCycle_all = string.Empty;
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            dParams.Add(DB.GetParamSyntax() + "BATCH_GROUP", BatchGroup.Trim());
            dParams.Add(DB.GetParamSyntax() + "PERIOD", Period.Trim());

            string q = @"SELECT COUNT(P.ID),EMP_NO,EMP_NAME,TERMINATION_DATE,LAST_PAYMENT_DATE,HIRED_DATE,PAY_GROUP,P.PERIOD,P.CYCLE 
 FROM YTDEMPL P,EMPLOYEE
 WHERE P.PERIOD > CONVERT(CHAR(4), LAST_PAYMENT_DATE, 120) + CONVERT(CHAR(2), LAST_PAYMENT_DATE, 101) 
 AND EMP_NO = P.EMP_CODE 
 AND P.PERIOD >= " + DB.GetParamSyntax() + @"PERIOD 
 AND (LAST_PAYMENT_DATE IS NOT NULL OR LAST_PAYMENT_DATE <> '') 
 AND (TERMINATION_DATE IS NOT NULL OR TERMINATION_DATE <> '') 
 AND LAST_PAYMENT_DATE > '1900-01-01' 
 AND EMP_NO <> '' " + ForLastPayment + @"
 GROUP BY EMP_NO,EMP_NAME,TERMINATION_DATE,LAST_PAYMENT_DATE,HIRED_DATE,PAY_GROUP,P.PERIOD,P.CYCLE  ";

            if (!DB.FillTable(q, bTrans, ref dt, dParams))
            {
                ErrMsg = DB.ErrMsg;
                return false;
            }
            else
            {
                q = @"SELECT EMP_NO,PAY_GROUP,HIRED_DATE FROM YTDEMPL P,EMPLOYEE  
 WHERE  
 P.PERIOD  = " + DB.GetParamSyntax() + @"PERIOD
 AND p.EMP_CODE = EMPLOYEE.EMP_NO 
 AND EMP_NO <>'' " + Nopayment + @"
 GROUP BY EMP_NO,PAY_GROUP,HIRED_DATE";

                if (!DB.FillTable(q, bTrans, ref dtTemp2, dParams))
                {
                    ErrMsg = DB.ErrMsg;
                    return false;
                }
                else
                {
                    string EMP_NO = string.Empty;
                    string PAY_GROUP = string.Empty;
                    DateTime HIRED_DATE = new DateTime();
                    string PERIOD = string.Empty;

                    dt.Merge(dtTemp);
                    dt.Columns.Add(new DataColumn("NOPAY", typeof(string)));

                    DataTable dtTemp3 = new DataTable();

                    DataTable dtEmployeeNew = new DataTable();
                    DateTime START_DATE = new DateTime();
                    DateTime END_DATE = new DateTime();


                    if (!GetPeriodByYear(bTrans, Period.Substring(0, 4), ref dtEmployeeNew))
                    {
                        return false;
                    }
                    else
                    {

                        if (dtTemp2 != null && dtTemp2.Rows.Count > 0)
                        {
                            for (int i = 0; i < dtTemp2.Rows.Count; i++)
                            {
                                EMP_NO = dtTemp2.Rows[i]["EMP_NO"].ToString().Trim();
                                PAY_GROUP = dtTemp2.Rows[i]["PAY_GROUP"].ToString().Trim();
                                HIRED_DATE = Convert.ToDateTime(dtTemp2.Rows[i]["HIRED_DATE"]);
                                if (PAY_GROUP.ToUpper().Trim() == "WEEKLY")
                                {
                                }
                                else
                                {
                                    DataRow[] dr = dtEmployeeNew.Select("PAY_GROUP='" + PAY_GROUP + "' AND PERIOD='" + Period + "'");
                                    int j = 0;


                                    if (dr != null && dr.Length > 0)
                                    {

                                        START_DATE = Convert.ToDateTime(dr[j]["START_DATE"]);
                                        END_DATE = Convert.ToDateTime(dr[j]["END_DATE"]);
                                        _EMP_PROS oEmpPros = new _EMP_PROS(CONNECTIONS, TRANSACTIONS);
                                        if (oEmpPros.LoadNearest(EMP_NO, START_DATE))
                                        {
                                            oEmpPros.Rewind();

                                            if (((HIRED_DATE >= START_DATE && HIRED_DATE <= END_DATE) || HIRED_DATE > END_DATE) && (oEmpPros.CODE.Trim() == "FSTART" || oEmpPros.CODE.Trim() == "FJOIN") && oEmpPros.PROGRESSION_DATE == HIRED_DATE && oEmpPros.PAY_EFFECTIVE_DATE > END_DATE)
                                            {
                                                dParams = new Dictionary<string, object>();
                                                dParams.Add(DB.GetParamSyntax() + "EMP_NO", EMP_NO.Trim());
                                                dParams.Add(DB.GetParamSyntax() + "PERIOD", Period.Trim());
                                                q = @"SELECT COUNT(P.ID),EMP_NO,EMP_NAME,TERMINATION_DATE,LAST_PAYMENT_DATE,HIRED_DATE,P.PERIOD,P.CYCLE 
 FROM YTDEMPL P,EMPLOYEE  
 WHERE  
 P.PERIOD = " + DB.GetParamSyntax() + "PERIOD" + @"  AND EMP_NO =  " + DB.GetParamSyntax() + "EMP_NO" + @" 
 AND P.EMP_CODE = EMPLOYEE.EMP_NO 
 GROUP BY EMP_NO,EMP_NAME,TERMINATION_DATE,LAST_PAYMENT_DATE,HIRED_DATE,P.PERIOD,P.CYCLE ";

                                                if (!DB.FillTable(q, bTrans, ref dtTemp3, dParams))
                                                {
                                                    ErrMsg = DB.ErrMsg;
                                                    return false;
                                                }
                                                if (dtTemp3 != null && dtTemp3.Rows.Count > 0)
                                                {
                                                    if (!dtTemp3.Columns.Contains("NOPAY"))
                                                    {
                                                        dtTemp3.Columns.Add(new DataColumn("NOPAY", typeof(string)));
                                                    }
                                                    for (int k = 0; k < dtTemp3.Rows.Count; k++)
                                                    {
                                                        dtTemp3.Rows[k]["NOPAY"] = "T";
                                                    }
                                                    dt.Merge(dtTemp3);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }

                        if (dt != null && dt.Rows.Count > 0)
                        {
                            DataView dView = new DataView(dt);
                            for (int k = dt.Rows.Count - 1; k >= 0; k--)
                            {
                                if (k >= dt.Rows.Count) continue;
                                PAY_GROUP = dt.Rows[k]["PAY_GROUP"].ToString().Trim();
                                PERIOD = dt.Rows[k]["PERIOD"].ToString().Trim();
                                DataRow[] dr = dtEmployeeNew.Select("PAY_GROUP='" + PAY_GROUP + "' AND PERIOD = '" + PERIOD + "'");
                                if (dr != null && dr.Length > 0)
                                {
                                    START_DATE = Convert.ToDateTime(dr[0]["START_DATE"]);
                                    END_DATE = Convert.ToDateTime(dr[0]["END_DATE"]);
                                    dView.RowFilter = " LAST_PAYMENT_DATE >= '" + START_DATE.ToString("yyyy-MM-dd") + "' AND LAST_PAYMENT_DATE <= '" + END_DATE.ToString("yyyy-MM-dd") + "' AND PERIOD='" + PERIOD + "' AND PAY_GROUP='" + PAY_GROUP + "'";
                                    foreach (DataRowView dv in dView)
                                    {
                                        dv.Delete();
                                    }
                                    dt.AcceptChanges();
                                }
                            }
                            dt.AcceptChanges();
                        }


                        return true;
                    }
                }
            }
        }

        public string InsertAudit(String empNo, String tableName, String fieldName, String userId, DateTime dateTime, String operation, String otherDescription, String period, String cycle, int transId)
        {
            AuditDAL AuditDAL = new AuditDAL();
            Audit objAudit = new Audit();
            objAudit.TableName = tableName;
            objAudit.FieldName = fieldName;
            objAudit.User.UserID = userId;
            objAudit.TranStamp = dateTime;
            objAudit.Operation = operation;
            objAudit.Empno = empNo;
            objAudit.Otherdesciption = otherDescription;
            objAudit.Period.Value = period;
            objAudit.Cycle.Code = cycle;
            objAudit.TransID = transId;            
            AuditDAL.InsertWithEmpNo(objAudit, DB, false);
            return "";
        }

        /// <summary>
        /// Checks the selected employees for the given period (YYYYMM) and fills ds with one table
        /// of problems per check, for the caller to review. Returns false when a query fails or an
        /// employee has no pay group row; other problems only add rows to ds. ErrMsg holds the last
        /// failure, so an earlier message is overwritten by a later one.
        /// </summary>
        public bool ValidateEmployeeBeforeProcess(DataTable dtEmpNo, ref DataSet ds
                                                , string Period, string Country, string sMulti, bool bTrans, string Cycle)
        {
            bool bValid = true;
            string selectCommand = string.Empty;
            string Query = string.Empty;
            // ds is always replaced, so whatever the caller passed in is discarded. When dtEmpNo
            // is null or empty, no check runs and ds comes back with no tables.
            ds = new DataSet();
            DataTable dtMissCtry = new DataTable();
            DataColumn colEmpNo = new DataColumn("EMP_NO", typeof(string));
            DataTable dtMissCal = new DataTable();
            dtMissCal.Columns.Add(colEmpNo);
            // The problem tables are clones of dtMissCal, so each one gets its own EMP_NO column
            // with no rows. The caller identifies each table by the name set below.
            DataTable dtAmbigCal = dtMissCal.Clone();
            DataTable dtMissFnd = dtMissCal.Clone();
            DataTable dtMissBank = dtMissCal.Clone();
            DataTable dtMissCurr = dtMissCal.Clone();
            DataTable dtMissDept = dtMissCal.Clone();
            DataTable dtEmpWithMoreThanThreeChild = dtMissCal.Clone();
            DataTable dtExRate = new DataTable("dt_ExRate");
            DataTable dtValidatePayroll = new DataTable("dt_Allownce");

            dtAmbigCal.TableName = "dt_calendar";
            dtMissFnd.TableName = "dt_fund";
            dtMissBank.TableName = "dt_bank";
            dtMissCurr.TableName = "dt_Currency";
            dtMissDept.TableName = "dt_EmpServ";

            DataColumn EmpAlwCol01 = new DataColumn("EMP_NO", typeof(string));
            DataColumn EmpAlwCol02 = new DataColumn("MESSAGE", typeof(string));
            DataTable dtValidPeriodEmpAllowance = new DataTable();
            dtValidPeriodEmpAllowance.Columns.Add(EmpAlwCol01);
            dtValidPeriodEmpAllowance.Columns.Add(EmpAlwCol02);
            dtValidPeriodEmpAllowance.TableName = "EmpAlw";

            dtEmpWithMoreThanThreeChild.TableName = "dtIndoTaxStatus";

            // The per-period allowance list is loaded first, and a failure here throws instead of
            // returning false. The allowance check further down skips any code listed in it.
            if (!GetIsValidatePayroll(Period, ref dtValidatePayroll)) { throw new Exception(DB.ErrMsg); }
            Dictionary<string, object> objCol = new Dictionary<string, object>();

            // ensure employee belongs to a pay group
            DataTable dtPayGroup = new DataTable();

            if (dtEmpNo != null && dtEmpNo.Rows.Count > 0)
            {
                // Employee numbers are trimmed and have single quotes doubled, because they are
                // pasted into IN ('a','b') lists. Example: A1 and B'2 become A1','B''2.
                // Field<string> throws if EMP_NO is not a string column.
                string empNos = string.Join("','", dtEmpNo.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());
                objCol = new Dictionary<string, object>();
                objCol.Add(DB.GetParamSyntax() + "PERIOD", Period);
                objCol.Add(DB.GetParamSyntax() + "YEAR", Period.Substring(0, 4));
                // Every pay group period row for this year and period is loaded once and reused by
                // the allowance check. A WEEKLY group can give several rows per employee, one for
                // each WEEKNUMBER.
                selectCommand = "SELECT DISTINCT START_DATE,MID_DATE, END_DATE,EMPLOYEE.EMP_NO,EMPLOYEE.PAY_GROUP,EMPLOYEE.STOP_IND,EMPLOYEE.STOP_STDATE,EMPLOYEE.STOP_ENDDATE,EMPLOYEE.IS_SEMI_MTH, WEEKNUMBER FROM PGRP_TRX,EMPLOYEE WHERE[YEAR] = @YEAR AND[PERIOD] = @PERIOD \r\n AND PGRP_TRX.PAY_GROUP = EMPLOYEE.PAY_GROUP \r\n AND EMPLOYEE.EMP_NO IN('" + empNos + @"')";
                if (!DB.FillTable(selectCommand, bTrans, ref dtPayGroup, objCol))
                {
                    this.ErrMsg = DB.ErrMsg;
                    bValid = false;
                }

                #region Department
                objCol = new Dictionary<string, object>();
                objCol.Add(DB.GetParamSyntax() + "PERIOD", Period);
                Query = "SELECT EMP_NO,DEPARTMENT FROM EMPSERV WHERE EMP_NO IN ('" + empNos + "') AND PERIOD=@PERIOD";
                if (!DB.FillTable(Query, bTrans, ref dtMissCtry, objCol))
                {
                    this.ErrMsg = DB.ErrMsg;
                    bValid = false;
                }

                // Only employees that have an EMPSERV row with a blank DEPARTMENT are reported.
                // Employees with no EMPSERV row for the period are not reported.
                for (Int32 i = 0; i < dtEmpNo.Rows.Count; i++)
                {
                    DataRow dr1 = dtMissCtry.AsEnumerable().FirstOrDefault(x => (x["EMP_NO"].ToString().Trim().ToUpper() == dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim().ToUpper()));
                    if (dr1 != null)
                    {
                        if (dr1["DEPARTMENT"].ToString().Trim() == string.Empty)
                        {
                            DataRow drC = dtMissDept.NewRow();
                            drC["EMP_NO"] = dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim();
                            dtMissDept.Rows.Add(drC);
                        }
                    }
                }
                ds.Tables.Add(dtMissDept);
                #endregion

                #region Indonesian Tax Status Validation
                // Period must start with a four-digit year, or Convert.ToInt32 throws. This table
                // is only added for Indonesia from 2024 on, so the caller has to cope when it is
                // absent.
                if (Country.ToUpper() == "INDONESIA" && Convert.ToInt32(Period.Substring(0, 4)) >= 2024)
                {
                    Query = @"SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO IN('" + empNos + "') AND DEPENDENT_CHILD > 3";
                    if (!DB.FillTable(Query, bTrans, ref dtEmpWithMoreThanThreeChild))
                    {
                        this.ErrMsg = DB.ErrMsg;
                        bValid = false;
                    }

                    ds.Tables.Add(dtEmpWithMoreThanThreeChild);
                }
                #endregion

                objCol = new Dictionary<string, object>();
                // The calendar row is matched on the first day of the period. Example: Period
                // 202403 becomes 2024-03-01. A Period that is not in yyyyMM form throws here.
                objCol.Add(DB.GetParamSyntax() + "DATE", DateTime.ParseExact(Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture));
                Query = "SELECT EMP_NO FROM EMP_CLD WHERE EMP_NO IN ('" + empNos + "') AND [DATE] = " + DB.GetParamSyntax() + @"DATE ";
                // dtMissCtry still has the department rows in it. Whether FillTable adds to the
                // table or replaces its contents decides whether an EMPSERV row hides a missing
                // calendar.
                if (!DB.FillTable(Query, bTrans, ref dtMissCtry, objCol))
                {
                    this.ErrMsg = DB.ErrMsg;
                    bValid = false;
                }

                for (Int32 i = 0; i < dtEmpNo.Rows.Count; i++)
                {
                    DataRow dr0 = dtMissCtry.AsEnumerable().FirstOrDefault(x => (x["EMP_NO"].ToString().Trim().ToUpper() == dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim().ToUpper()));
                    // Here the logic is reversed: employees with no calendar row are reported, in
                    // the table named dt_calendar.
                    if (dr0 == null)
                    {
                        DataRow drC = dtAmbigCal.NewRow();
                        drC["EMP_NO"] = dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim();
                        dtAmbigCal.Rows.Add(drC);
                    }
                }
                ds.Tables.Add(dtAmbigCal);

                // Indonesia skips the fund levy check, but dt_fund is still added empty so that
                // the set of tables stays the same.
                if (Country.ToUpper() != "INDONESIA")
                {
                    dtMissCtry = new DataTable();
                    Query = "SELECT EMP_NO FROM EMPLOYEE WHERE ISNULL(RTRIM(FUND_LEVY),'') ='' AND EMP_NO IN ('" + empNos + "') ";
                    if (!DB.FillTable(Query, bTrans, ref dtMissCtry, objCol))
                    {
                        this.ErrMsg = DB.ErrMsg;
                        bValid = false;
                    }

                    for (Int32 i = 0; i < dtEmpNo.Rows.Count; i++)
                    {
                        DataRow dr2 = dtMissCtry.AsEnumerable().FirstOrDefault(x => (x["EMP_NO"].ToString().Trim().ToUpper() == dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim().ToUpper()));
                        if (dr2 != null)
                        {
                            DataRow dr = dtMissFnd.NewRow();
                            dr["EMP_NO"] = dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim();
                            dtMissFnd.Rows.Add(dr);
                        }
                    }
                }
                ds.Tables.Add(dtMissFnd);

                dtMissCtry = new DataTable();
                // Only bank splits with a total that is positive but not 100 are reported.
                // Example: 60 + 30 = 90 is reported, and no bank rows (total 0) is not reported.
                Query = "SELECT RTRIM(EMP_NO)EMP_NO FROM EMP_BNK WHERE EMP_NO IN ('" + empNos + "')  GROUP BY EMP_NO HAVING SUM(PERCENT_) <> 100 AND SUM(PERCENT_) >0 ";
                if (!DB.FillTable(Query, bTrans, ref dtMissCtry, objCol))
                {
                    this.ErrMsg = DB.ErrMsg;
                    bValid = false;
                }

                for (Int32 i = 0; i < dtEmpNo.Rows.Count; i++)
                {
                    DataRow dr3 = dtMissCtry.AsEnumerable().FirstOrDefault(x => (x["EMP_NO"].ToString().Trim().ToUpper() == dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim().ToUpper()));
                    if (dr3 != null)
                    {
                        DataRow dr = dtMissBank.NewRow();
                        dr["EMP_NO"] = dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim();
                        dtMissBank.Rows.Add(dr);
                    }
                }
                ds.Tables.Add(dtMissBank);

                // Currency and exchange rate tables are only added when sMulti is exactly MULTI,
                // which is case sensitive. An employee is flagged when FCURR_CODE is blank.
                if (sMulti == "MULTI")
                {
                    Query = "SELECT EMP_NO FROM EMPLOYEE WHERE ISNULL(FCURR_CODE,'') <> '' AND EMP_NO IN ('" + empNos + "') ";
                    // This refills dtMissCtry without clearing it first, so rows left over from
                    // the bank query could count as matches, depending on how FillTable treats
                    // existing rows.
                    if (!DB.FillTable(Query, bTrans, ref dtMissCtry))
                    {
                        this.ErrMsg = DB.ErrMsg;
                        bValid = false;
                    }

                    for (Int32 i = 0; i < dtEmpNo.Rows.Count; i++)
                    {
                        DataRow dr4 = dtMissCtry.AsEnumerable().FirstOrDefault(x => (x["EMP_NO"].ToString().Trim().ToUpper() == dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim().ToUpper()));
                        if (dr4 == null)
                        {
                            DataRow dr5 = dtMissCurr.NewRow();
                            dr5["EMP_NO"] = dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim();
                            dtMissCurr.Rows.Add(dr5);
                        }
                    }
                    ds.Tables.Add(dtMissCurr);

                    objCol = new Dictionary<string, object>();
                    objCol.Add(DB.GetParamSyntax() + "PERIOD", Period);
                    // All exchange rates for the period are returned as they are, without checking
                    // any rate.
                    Query = "SELECT * FROM EXRATE WHERE PERIOD = @PERIOD";
                    if (!DB.FillTable(Query, bTrans, ref dtExRate, objCol))
                    {
                        this.ErrMsg = DB.ErrMsg;
                        bValid = false;
                    }
                    ds.Tables.Add(dtExRate);
                }

                DataColumn col01 = new DataColumn("EMP_NO", typeof(string));
                DataColumn col02 = new DataColumn("MESSAGE", typeof(string));
                DataTable tmpTermination = new DataTable();
                tmpTermination.Columns.Add(col01);
                tmpTermination.Columns.Add(col02);
                tmpTermination.TableName = "Termination";

                DataTable dtTmpEmpTermination = new DataTable();

                Query = @"SELECT RTRIM(EMP_NO)EMP_NO, LAST_PAYMENT_DATE  FROM EMPLOYEE 
 WHERE EMP_NO IN ('" + empNos + "')";

                // Unlike the other queries, this one uses DB.dbTrans instead of bTrans, and it
                // throws on error instead of setting bValid.
                DB.FillTable(Query, DB.dbTrans, dtTmpEmpTermination);
                if (DB.ErrMsg.Trim() != String.Empty) { throw new Exception(DB.ErrMsg.Trim()); }

                //  Check for terminated employees with payment date before run date period

                DateTime currPrd = new DateTime(int.Parse(Period.Substring(0, 4)), int.Parse(Period.Substring(4, 2)), 1);
                // currPrdEndDate is the last day of the month before the period. Example: Period
                // 202403 gives 2024-02-29.
                DateTime currPrdEndDate = currPrd.AddDays(-1);
                // The employee list is reduced to distinct numbers so that each termination
                // message appears only once.
                DataTable finalheckTerminatedEmployee = new DataView(dtEmpNo).ToTable(true, new string[] { "EMP_NO" });
                if (finalheckTerminatedEmployee != null && finalheckTerminatedEmployee.Rows.Count > 0)
                {
                    foreach (DataRow row in finalheckTerminatedEmployee.Rows)
                    {
                        DataRow termEmp = dtTmpEmpTermination.AsEnumerable().FirstOrDefault(x => (x["EMP_NO"].ToString().Trim().ToUpper() == row["EMP_NO"].ToString().Trim().ToUpper()));
                        if (termEmp != null)
                        {
                            if (termEmp["LAST_PAYMENT_DATE"] != null && termEmp["LAST_PAYMENT_DATE"].ToString().Trim() != string.Empty)
                            {
                                // A date of 1900-01-01 or earlier is treated as no termination
                                // date.
                                if (Convert.ToDateTime(termEmp["LAST_PAYMENT_DATE"]) > Convert.ToDateTime("01/01/1900"))
                                {
                                    // if previous months pay date is found we still need to add to termination list preventing capture for the run for another month 
                                    if (Convert.ToDateTime(termEmp["LAST_PAYMENT_DATE"]) <= currPrdEndDate)
                                    {
                                        DataRow drow = tmpTermination.NewRow();
                                        drow["EMP_NO"] = termEmp["EMP_NO"];
                                        drow["MESSAGE"] = "\r\nEmployee No: " + termEmp["EMP_NO"].ToString().Trim() + "  Already Terminated! " + Convert.ToDateTime(termEmp["LAST_PAYMENT_DATE"]).ToShortDateString();
                                        tmpTermination.Rows.Add(drow);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // An employee number that has no EMPLOYEE row is reported as invalid
                            // in the same Termination table.
                            DataRow dr = tmpTermination.NewRow();
                            dr["EMP_NO"] = row["EMP_NO"];
                            dr["MESSAGE"] = "\r\nEmployee No: " + row["EMP_NO"].ToString().Trim().ToString().Trim() + "  is Invalid! ";
                            tmpTermination.Rows.Add(dr);
                        }
                    }

                }
                // Termination is only added when it has rows. The caller must not expect it to be
                // present.
                if (tmpTermination != null && tmpTermination.Rows.Count > 0)
                {
                    ds.Tables.Add(tmpTermination);
                }

                // Validate that staff has overdrawn - check negative allowances not yet ended

                dtMissCtry = new DataTable();
                DateTime dt = DateTime.ParseExact(Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture);
                dt = dt.AddMonths(1);
                // The default period end is the last day of the period month. Example: 202403
                // gives 2024-03-31. It is replaced by pay group dates below, but it is never reset
                // between employees, so a WEEKLY employee keeps the previous employee's end date.
                DateTime currPrdEnd = dt.AddDays(-1);
                for (Int32 i = 0; i < dtEmpNo.Rows.Count; i++)
                {
                    DataRow drowPayGrp = dtPayGroup.AsEnumerable().FirstOrDefault(x => (x["EMP_NO"].ToString().Trim().ToUpper() == dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim().ToUpper()));
                    // A missing pay group makes the whole run invalid. Only the last such
                    // employee's message stays in ErrMsg.
                    if (drowPayGrp == null)
                    {
                        String s2 = dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim();
                        DataTable dtTmpPayGroup = new DataTable();
                        Query = @"SELECT PAY_GROUP  FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO = @tempEmpNo";
                        objCol = new Dictionary<string, object>();
                        objCol.Add(DB.GetParamSyntax() + "tempEmpNo", s2);
                        if (!DB.FillTable(Query, bTrans, ref dtTmpPayGroup, objCol))
                        {
                            this.ErrMsg = DB.ErrMsg;
                            bValid = false;
                        }
                        else
                        {
                            if (dtTmpPayGroup != null && dtTmpPayGroup.Rows.Count > 0)
                                ErrMsg = s2 + ": Pay Group [" + dtTmpPayGroup.Rows[0]["PAY_GROUP"].ToString().Trim() + "] not found";
                            else
                                ErrMsg = s2 + ": Pay Group not found";
                            bValid = false;
                        }
                    }
                    else               // Pay Group EXIST
                    {
                        if (drowPayGrp["PAY_GROUP"].ToString().Trim() == "WEEKLY")
                        {
                            // WEEKLY groups use the row for the requested Cycle. They fall back to
                            // week 1 when that row is missing or has no start or end date.
                            drowPayGrp = dtPayGroup.AsEnumerable().FirstOrDefault(x => (x["EMP_NO"].ToString().Trim().ToUpper() == dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim().ToUpper() && x["WEEKNUMBER"].ToString() == Cycle));
                            if (drowPayGrp != null)
                            {
                                if (drowPayGrp["START_DATE"] == DBNull.Value || drowPayGrp["END_DATE"] == DBNull.Value)
                                {
                                    drowPayGrp = dtPayGroup.AsEnumerable().FirstOrDefault(x => (x["EMP_NO"].ToString().Trim().ToUpper() == dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim().ToUpper() && x["WEEKNUMBER"].ToString() == "1"));
                                }
                            }
                            else
                            {
                                drowPayGrp = dtPayGroup.AsEnumerable().FirstOrDefault(x => (x["EMP_NO"].ToString().Trim().ToUpper() == dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim().ToUpper() && x["WEEKNUMBER"].ToString() == "1"));
                            }
                        }

                        if (drowPayGrp != null)
                        {
                            // If the week-1 fallback also fails, drowPayGrp stays null: the
                            // employee's pay group is then reported as not found, as above.
                            currPrd = Convert.ToDateTime(drowPayGrp["START_DATE"]);
                            if (drowPayGrp["PAY_GROUP"].ToString().Trim() != "WEEKLY")
                            {
                                // For groups other than WEEKLY, Cycle M ends at MID_DATE and any
                                // other value ends at END_DATE.
                                if (Cycle == "M")
                                    currPrdEnd = Convert.ToDateTime(drowPayGrp["MID_DATE"]);
                                else
                                    currPrdEnd = Convert.ToDateTime(drowPayGrp["END_DATE"]);
                            }
                        }
                        else
                        {
                            ErrMsg = dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim() + ": Pay Group [WEEKLY] not found";
                            bValid = false;
                            continue;
                        }
                        string sIsSemiMth = drowPayGrp["IS_SEMI_MTH"].ToString().Trim();
                        string sStopInd = drowPayGrp["STOP_IND"].ToString().Trim();
                        string sPayGrp = drowPayGrp["PAY_GROUP"].ToString().Trim();
                        // A blank or 1900-01-01 stop date becomes DateTime.MinValue. An empty
                        // STOP_STDATE then always counts as starting before the period.
                        DateTime sStartDate = string.IsNullOrEmpty(drowPayGrp["STOP_STDATE"].ToString().Trim()) ? default(DateTime) :
                            drowPayGrp["STOP_STDATE"].ToString() == "01/01/1900" ? default(DateTime) : Convert.ToDateTime(drowPayGrp["STOP_STDATE"]);
                        DateTime sEndDate = string.IsNullOrEmpty(drowPayGrp["STOP_ENDDATE"].ToString().Trim()) ? default(DateTime) :
                            drowPayGrp["STOP_ENDDATE"].ToString() == "01/01/1900" ? default(DateTime) : Convert.ToDateTime(drowPayGrp["STOP_ENDDATE"]);

                        // skip the allowance check for employees stopped for the whole period or not paid in the mid cycle
                        if ((sStopInd == "E" && (sStartDate <= currPrd && sEndDate >= currPrdEnd)) || (Cycle == "M" && sIsSemiMth != "T"))
                            ;
                        else
                        {
                            objCol = new Dictionary<string, object>();
                            objCol.Add(DB.GetParamSyntax() + "LastDateOfPeriod", currPrdEnd);
                            // This runs once per employee. It finds negative allowance amounts
                            // that have an end date after the period end, or no end date, for
                            // employees whose last payment date is on or before the period end.
                            Query = @"  SELECT DISTINCT EMPLOYEE.EMP_NO, RTRIM(ALLOW_CODE)ALLOW_CODE, ENDDATE,EMPLOYEE.LAST_PAYMENT_DATE FROM EMP_ALW,EMPLOYEE WHERE EMPLOYEE.EMP_NO IN ('" + dtEmpNo.Rows[i]["EMP_NO"].ToString().Replace("'", "''") + @"')
 AND(ENDDATE > @LastDateOfPeriod OR ISNULL(ENDDATE, '') = '') 
 AND EMPLOYEE.LAST_PAYMENT_DATE <= @LastDateOfPeriod
 AND EMPLOYEE.EMP_NO = EMP_ALW.EMP_NO AND ISNULL(AMT,0) < 0 
 GROUP BY EMPLOYEE.EMP_NO,RTRIM(ALLOW_CODE), ENDDATE,EMPLOYEE.LAST_PAYMENT_DATE";

                            if (!DB.FillTable(Query, bTrans, ref dtMissCtry, objCol))
                            {
                                this.ErrMsg = DB.ErrMsg;
                                bValid = false;
                            }

                            foreach (DataRow dr in dtMissCtry.Rows)
                            {
                                DataRow dr2 = dtValidPeriodEmpAllowance.NewRow();
                                dr2["EMP_NO"] = dr["EMP_NO"];
                                String AlwCode = dr["ALLOW_CODE"].ToString().Trim();
                                if (dtValidatePayroll != null && dtValidatePayroll.Rows.Count > 0)
                                {
                                    // AlwCode is placed inside a quoted Select filter, so a code
                                    // containing a quote would break the expression.
                                    DataRow[] rows = dtValidatePayroll.Select("ALLOW_CODE='" + AlwCode + "'");
                                    if (rows != null && rows.Length > 0)
                                    {
                                        continue;
                                    }
                                }
                                DateTime lastDate = string.IsNullOrEmpty(dr["LAST_PAYMENT_DATE"].ToString().Trim()) ? default(DateTime) :
                                          dr["LAST_PAYMENT_DATE"].ToString() == "01/01/1900" ? default(DateTime) : Convert.ToDateTime(dr["LAST_PAYMENT_DATE"]);
                                // Rows whose last payment date falls before the login month of the
                                // login year are not reported. The test compares year and month
                                // separately, so a date in December of an earlier year is still
                                // reported when the login month is December or earlier.
                                if (lastDate.Year > 1900 && lastDate.Year <= Convert.ToInt32(LoginSession.Year) && lastDate.Month < Convert.ToInt32(LoginSession.Month))
                                {

                                }
                                else
                                {
                                    // An empty ENDDATE, or one in 1900 or earlier, gives the
                                    // message without an end date part.
                                    if (dr["ENDDATE"].ToString() == "" || Convert.ToDateTime(dr["ENDDATE"]).Year <= 1900)
                                        dr2["MESSAGE"] = "\r\nEmployee No: " + dr["EMP_NO"].ToString().Trim() + ". Allowance Code [" + AlwCode + "].";
                                    else
                                        dr2["MESSAGE"] = "\r\nEmployee No: " + dr["EMP_NO"].ToString().Trim() + ". Allowance Code [" + AlwCode + "] End Date! " + Convert.ToDateTime(dr["ENDDATE"]).ToShortDateString();
                                    dtValidPeriodEmpAllowance.Rows.Add(dr2);
                                }
                            }
                        }
                    }
                }

                ds.Tables.Add(dtValidPeriodEmpAllowance);

                // ----------------------------------------------------------
                // get employees with invalid hours work, dayrate formula code or nplrate formula code in employee table
                dtMissCtry = new DataTable();

                // setup structure to store invalid employee
                DataTable dtValidateEmpSettings = colEmpNo.Table.Clone();
                dtValidateEmpSettings.TableName = "dtEmpSetting";
                dtValidateEmpSettings.Columns.Add(new DataColumn("IS_HRS_WORK_PERYEAR_VALID", typeof(bool)));
                dtValidateEmpSettings.Columns.Add(new DataColumn("IS_DAYRATE_FMLR_CODE_VALID", typeof(bool)));
                dtValidateEmpSettings.Columns.Add(new DataColumn("IS_NPLRATE_FMLR_CODE_VALID", typeof(bool)));

                // get required records
                Query = @"SELECT EMP_NO,HRS_WORK_PERYEAR,DAYRATE_FMLR_CODE,NPLRATE_FMLR_CODE FROM EMPLOYEE WHERE EMP_NO IN ('" + empNos + "') ";

                // objCol at this point holds whatever was last set, possibly a LastDateOfPeriod or
                // tempEmpNo parameter. This query does not use it.
                if (!DB.FillTable(Query, bTrans, ref dtMissCtry, objCol))
                {
                    this.ErrMsg = DB.ErrMsg;
                    bValid = false;
                }

                foreach (DataRow dr in dtMissCtry.Rows)
                {
                    bool bHrsWorkPerYear = true;
                    bool bDayRateFmlaCode = true;
                    bool bNplRateFmlaCode = true;

                    // Hours per year must parse as a decimal and be above zero. Blank, text and 0
                    // all fail.
                    if (!decimal.TryParse(dr["HRS_WORK_PERYEAR"].ToString().Trim(), out decimal fHrsWorkPerYear) || fHrsWorkPerYear <= 0)
                    {
                        bHrsWorkPerYear = false;
                    }

                    if (string.IsNullOrEmpty(dr["DAYRATE_FMLR_CODE"].ToString().Trim()) || dr["DAYRATE_FMLR_CODE"].ToString().Trim() == "")
                    {
                        bDayRateFmlaCode = false;
                    }

                    if (string.IsNullOrEmpty(dr["NPLRATE_FMLR_CODE"].ToString().Trim()) || dr["NPLRATE_FMLR_CODE"].ToString().Trim() == "")
                    {
                        bNplRateFmlaCode = false;
                    }

                    // employee is not valid if any one of the above settings fails
                    if (!bHrsWorkPerYear || !bDayRateFmlaCode || !bNplRateFmlaCode)
                    {
                        DataRow drEmpSetting = dtValidateEmpSettings.NewRow();
                        drEmpSetting["EMP_NO"] = dr["EMP_NO"].ToString().Trim();
                        drEmpSetting["IS_HRS_WORK_PERYEAR_VALID"] = bHrsWorkPerYear;
                        drEmpSetting["IS_DAYRATE_FMLR_CODE_VALID"] = bDayRateFmlaCode;
                        drEmpSetting["IS_NPLRATE_FMLR_CODE_VALID"] = bNplRateFmlaCode;

                        dtValidateEmpSettings.Rows.Add(drEmpSetting);
                    }
                }

                ds.Tables.Add(dtValidateEmpSettings);
                // ----------------------------------------------------------
            }
            // Disposing dtEmpNo also affects the caller's table, so the caller must not use it
            // after this call.
            dtMissCtry.Dispose();
            if (dtEmpNo != null) dtEmpNo.Dispose();
            dtMissCal.Dispose();

            return bValid;
        }

        public bool ValidateEmployeeBeforeProcess(DataTable dtEmpNo, ref DataTable dtInvalid, string Period, string Cycle, bool bTrans)
        {
            bool RETURN = true;
            string strQuery = string.Empty;
            string strPeriodCOND = string.Empty;
            DataTable dtLeavePara = new DataTable();
            DataColumn dc = new DataColumn("EMP_NO", typeof(string));
            DataColumn dc2 = new DataColumn("LEAVESTATUS", typeof(string));
            dtInvalid = new DataTable();
            dtInvalid.Columns.Add(dc);
            dtInvalid.Columns.Add(dc2);
            strQuery = "SELECT CODE10,LINK_LEAVE FROM PAYPARA1 WHERE PROFILECODE = 'DEFAULT'";
            if (!DB.FillTable(strQuery, bTrans, ref dtLeavePara))
            {
                ErrMsg = DB.ErrMsg;
                RETURN = false;
            }
            if (!(dtLeavePara != null && dtLeavePara.Rows.Count > 0) || (dtLeavePara.Rows[0]["CODE10"].ToString().Trim() != "F" &&
                dtLeavePara.Rows[0]["LINK_LEAVE"].ToString().Trim() == "T"))
            {
                Dictionary<string, object> dicParam = new Dictionary<string, object>();
                dicParam.Add(DB.GetParamSyntax() + "DATE", (DateTime.ParseExact(Period + "01", "yyyyMMdd", CultureInfo.InvariantCulture)).AddMonths(-1));
                //Extract employee from infront
                if (dtEmpNo != null && dtEmpNo.Rows.Count > 0)
                {
                    var EmployeeNoToProcess = String.Join("','", dtEmpNo.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());
                    //get custom code from config
                    string strCode34 = "SELECT CP38_CODE FROM PAYPARA1 WHERE [PROFILECODE]='DEFAULT'";
                    string sCode = string.Empty;
                    bool bRes = DB.ExecuteScalar(strCode34, bTrans, ref sCode);

                    if (!bRes)
                    {
                        ErrMsg = DB.ErrMsg;
                        RETURN = false;
                    }
                    dicParam.Add(DB.GetParamSyntax() + "CODE", sCode);
                    dtLeavePara = new DataTable();
                    strQuery = "SELECT DISTINCT LEAV_TRX.EMPCODE,LEAV_TRX.APPROVED,LEAV_TRX.[STATUS],[DATE],LEAVE_CODE, EMPLOYEE.STOP_IND,EMPLOYEE.STOP_STDATE,EMPLOYEE.STOP_ENDDATE,EMPLOYEE.IS_SEMI_MTH,EMPLOYEE.PAY_GROUP " +
                        " FROM LEAV_TRX, EMPLOYEE " +
                        " WHERE APPROVED IN ('c','Y') AND EMPCODE IN(" + String.Concat("'", EmployeeNoToProcess, "'") + ") " +
                        " AND LEAVE_CODE IN ('NPL', 'NPLHOUR', 'ABSENT', 'ANNU', @CODE)" +
                        " AND [DATE] >=@DATE " +
                        " AND LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO";
                    if (!DB.FillTable(strQuery, bTrans, ref dtLeavePara, dicParam))
                    {
                        ErrMsg = DB.ErrMsg;
                        RETURN = false;
                    }
                    if (dtLeavePara != null && dtLeavePara.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtEmpNo.Rows.Count; i++)
                        {
                            DateTime dTermDate = !string.IsNullOrEmpty(dtEmpNo.Rows[i]["TERMINATION_DATE"].ToString().Trim()) ? (dtEmpNo.Rows[i]["TERMINATION_DATE"].ToString() == "01/01/1900" ? default(DateTime) : Convert.ToDateTime(dtEmpNo.Rows[i]["TERMINATION_DATE"])) : default(DateTime);
                            DateTime dTerm = dTermDate;
                            if (dTerm == default(DateTime))
                                continue;
                            string sEmpNo = dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim();
                            var queryEmpleav = dtLeavePara.AsEnumerable().Where(p => p.Field<string>("EMPCODE").Trim() == sEmpNo);
                            if (queryEmpleav == null || queryEmpleav.Count() == 0)
                                continue;

                            DataTable dtEmpLeav = queryEmpleav.CopyToDataTable();
                            foreach (DataRow dr in dtEmpLeav.Rows)
                            {
                                string sLeavType = dr["LEAVE_CODE"].ToString().Trim();
                                string IS_SEMI_MTH = dr["IS_SEMI_MTH"].ToString().Trim();
                                string sStopDInd = dr["STOP_IND"].ToString().Trim();
                                string sPayGroup = dr["PAY_GROUP"].ToString().Trim();
                                DateTime dStopDateFrom = !string.IsNullOrEmpty(dr["STOP_STDATE"].ToString().Trim()) ? (dr["STOP_STDATE"].ToString() == "01/01/1900" ? default(DateTime) : Convert.ToDateTime(dr["STOP_STDATE"])) : default(DateTime);
                                DateTime dStopDateTo = !string.IsNullOrEmpty(dr["STOP_ENDDATE"].ToString().Trim()) ? (dr["STOP_ENDDATE"].ToString() == "01/01/1900" ? default(DateTime) : Convert.ToDateTime(dr["STOP_ENDDATE"])) : default(DateTime);
                                //Check if cycles is in (M) then check whether Employee Semi Monthly is (T) or not
                                if (Cycle == "M" && IS_SEMI_MTH != "T")
                                    continue;

                                bool bPending = false;

                                if (sStopDInd == "E" || dTerm.Year > 1900)
                                {
                                    _PGRP_TRX tPGRPTRX = new _PGRP_TRX(DB.CONNECTIONS, DB.TRANSACTIONS);
                                    DateTime dStartDate = new DateTime();
                                    DateTime dMidDate = new DateTime();
                                    DateTime dEndDate = new System.DateTime();
                                    if (tPGRPTRX.LoadByKey(sPayGroup, Period))
                                    {
                                        dStartDate = tPGRPTRX.START_DATE;
                                        dEndDate = tPGRPTRX.END_DATE;
                                        dMidDate = tPGRPTRX.MID_DATE;
                                    }

                                    if (sStopDInd == "E")
                                    {
                                        //check if the term date or stop date in between
                                        if (dStopDateFrom <= dStartDate && dStopDateTo >= dEndDate)
                                        {
                                            continue;
                                        }
                                    }

                                    //Check if the term date or stop date in between;
                                    if (dTerm.Year > 1900)
                                    {
                                        //Check if Pending Approval
                                        if (dr["APPROVED"].ToString().ToLower() == "c")
                                        {
                                            //Check valid leave type
                                            if (sLeavType == "NPL" || sLeavType == "NPLHOUR" ||
                                                sLeavType == "ABSENT" || sLeavType == "ANNU" || sLeavType == sCode)
                                            {
                                                //if Term Date > Pay Group end date continue to get Pending Leave
                                                if (dTerm > dEndDate)
                                                {
                                                    continue;
                                                }
                                                bPending = true;
                                            }
                                        }

                                        //Check Approve Leave
                                        if (dr["APPROVED"].ToString().ToUpper() == "Y")
                                        {
                                            //Approve Leave must be valid leave type
                                            if (sLeavType != "NPL" && sLeavType != "NPLHOUR" && sLeavType != "ABSENT" &&
                                                sLeavType != "ANNU" && sLeavType != sCode)
                                            {
                                                continue;
                                            }
                                            //Sick Leave in End Date, Allow continue run
                                            if (dTerm >= Convert.ToDateTime(dr["DATE"]))
                                                continue;
                                        }
                                    }
                                }
                                DataRow dr1 = dtInvalid.NewRow();
                                dr1["EMP_NO"] = dtEmpNo.Rows[i]["EMP_NO"].ToString().Trim();
                                string LeaveDate = "";
                                if (dr["DATE"] != DBNull.Value && dr["DATE"] != "")
                                {
                                    DateTime dLeave = Convert.ToDateTime(dr["DATE"]);
                                    LeaveDate = dLeave.ToString("dd/MM/yyyy");
                                }
                                dr1["LEAVESTATUS"] = bPending ? "Pending " + LeaveDescription(sLeavType)
                                    + "(" + LeaveDate + ")" : "Approved: " + LeaveDescription(sLeavType) + "(" + LeaveDate + ")";
                                dtInvalid.Rows.Add(dr1);
                            }


                        }
                        dtInvalid.AcceptChanges();
                    }
                    else
                        return RETURN;
                }
                dtLeavePara.Dispose();
                dtEmpNo?.Dispose();
                return RETURN;
            }
            return true;
        }

        public bool IsValidAllowanceCodeByBatch(DataTable dtAllow, ref string InvalidCode, ref string InvalidCodeForBonus, ref string SystemCode,
                                                string Period, string Cycle, string ProfileCode, bool bTrans)
        {
            bool RETURN = true; bool incBonus = false; string allowDesp = string.Empty;
            InvalidCode = string.Empty;
            InvalidCodeForBonus = string.Empty;
            string sCode = string.Empty;

            if (dtAllow != null && dtAllow.Rows.Count > 0)
            {
                for (int i = 0; i < dtAllow.Rows.Count; i++)
                {
                    if (Cycle != "B" && (dtAllow.Rows[i]["TEMPTYPE"].ToString().Trim().ToUpper() != "ALLOWANCE"))
                        continue;
                    else if (dtAllow.Rows[i]["FIELD"].ToString().Trim() == "")
                        continue;

                    sCode = dtAllow.Rows[i]["FIELD"].ToString().Trim();
                    if (!IsAllowance(sCode, ProfileCode, Period, ref incBonus, ref allowDesp, ref SystemCode))
                    {
                        if (InvalidCode != string.Empty)
                            InvalidCode = InvalidCode + "\r\n";
                        InvalidCode = InvalidCode + "Allowance code [" + dtAllow.Rows[i]["FIELD"].ToString().Trim() + "] not found.";

                    }

                    //Create validation for allowance should be in AWS or not
                    if (incBonus == true)
                    {
                        if (InvalidCodeForBonus != string.Empty)
                            InvalidCodeForBonus = InvalidCodeForBonus + "\r\n";
                        InvalidCodeForBonus = InvalidCodeForBonus + "Code [" + dtAllow.Rows[i]["FIELD"].ToString().Trim() +
                                                 "] - " + allowDesp;
                    }
                }
                //Empty for others cycle
                if (Cycle != "B")
                    InvalidCodeForBonus = string.Empty;
            }
            dtAllow?.Dispose();
            return RETURN;

        }

        public bool GetValidForProcessEmployeeFromAuditMain(DataTable dtEmpNo, ref DataTable dtInvalid, bool bTrans, bool IsEmsApproval = false)
        {
            DataTable dtTemp = new DataTable();
            bool RETURN = true;

            dtInvalid.TableName = "dt_audit_pending";

            if (dtEmpNo != null && dtEmpNo.Rows.Count > 0)
            {
                var EmployeeNoToProcess = String.Join("','", dtEmpNo.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());
                string strQuery = "SELECT EMP_NO,[STATUS],[REMARKS],[DATECREATED] FROM AUDITDTL_LORREVEX WHERE EMP_NO IN ('" + EmployeeNoToProcess + "') " +
                                  " AND [STATUS] NOT IN ('A','E')";

                if (IsEmsApproval)
                    strQuery = "SELECT EMP_NO, CASE WHEN IS_APPROVED = 'R'  THEN 'R'\r\n" +
                                "WHEN IS_APPROVED != 'A' THEN 'P' \r\n" +
                                "END[STATUS], REMARKS, ''DATECREATED FROM AUDITHEADER WHERE IS_APPROVED <> 'A'";

                if (!DB.FillTable(strQuery, bTrans, ref dtTemp))
                {
                    ErrMsg = DB.ErrMsg;
                    RETURN = false;
                }


                dtInvalid = dtTemp.Clone();
                DataColumn dc = new DataColumn("EMP_NAME", typeof(string));
                dtInvalid.Columns.Add(dc);
                {
                    for (int i = 0; i < dtTemp.Rows.Count; i++)
                    {
                        var query = dtEmpNo.AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString().Trim() ==
                                    dtTemp.Rows[i]["EMP_NO"].ToString().Trim());

                        if (query != null)
                        {
                            DataRow dr = dtInvalid.NewRow();

                            //skip duplicate if ems approval
                            if (IsEmsApproval)
                            {
                                DataRow[] cekdrDup = dtInvalid.Select("EMP_NO='" + dtTemp.Rows[i]["EMP_NO"].ToString().Trim().Replace("'", "''") + "'");

                                if (cekdrDup != null && cekdrDup.Length > 0)
                                    continue;
                            }


                            dr["EMP_NO"] = dtTemp.Rows[i]["EMP_NO"];
                            dr["STATUS"] = dtTemp.Rows[i]["STATUS"];
                            dr["REMARKS"] = dtTemp.Rows[i]["REMARKS"];
                            dr["EMP_NAME"] = query["EMP_NAME"];
                            dr["DATECREATED"] = dtTemp.Rows[i]["DATECREATED"];
                            dtInvalid.Rows.Add(dr);
                        }
                    }
                }
            }
            return RETURN;
        }

        protected bool IsAllowance(string PayCode, string ProfileCode, string Period, ref bool IsNotAllowedBonus, ref string TransType, ref string SystemCode)
        {
            bool bRet = false;
            IsNotAllowedBonus = false;
            TransType = "";
            bool bSystemCode = false;

            string[] ArrayStringAbsent = new string[] { "NPL Day-C", "NPL Day-L", "NPL Day-N", "NPL Day-O" };
            string[] ArrayStringNPLHrs = new string[] { "NPL Hr-L", "NPL Hr-C" };
            string[] ArrayStringAbsentHrs = new string[] { "Absent-C", "Absent-L", "Absent-N", "Absent-O" };
            string[] ArrayStringRestDay = new string[] { "0.5D Day", "1.0D Day", "1.5D Day", "2.0D Day", "0.5LDay#", "1.0LDay#", "1.5LDay#", "2.0LDay#" };
            string[] ArrayFixCode = new string[] { "BASIC", "NVC", "BASICNVC", "NPL_AMT", "LATENESS_AMT", "ABSENT_AMT", "TOTAL_NPL", "SHIFTAMT", "OTAMT", "RESTAMT", "FWL", "ANLV_BAL", "SDF", "CPFEMP", "VOLCPF", "CPF_WAGE", "TOTAL_BONUS", "TOTAL_ALLOWANCE", "TOTAL_DEDUCTION", "TOTAL_CPF", "GROSS_WAGE", "NETT_WAGE" };

            Library lbrRun = new Library();

            Lorrerex.PayrollCore.DataAccess._PPARA_OT tOT;
            Lorrerex.PayrollCore.DataAccess._PPARA_SF tShift;
            Lorrerex.PayrollCore.DataAccess._PPARA_RD tRD;

            tOT = new Lorrerex.PayrollCore.DataAccess._PPARA_OT(CONNECTIONS, TRANSACTIONS);
            tShift = new Lorrerex.PayrollCore.DataAccess._PPARA_SF(CONNECTIONS, TRANSACTIONS);
            tRD = new Lorrerex.PayrollCore.DataAccess._PPARA_RD(CONNECTIONS, TRANSACTIONS);
            Lorrerex.PayrollCore.DataAccess._ALLOWNCE objAllowance = new Lorrerex.PayrollCore.DataAccess._ALLOWNCE(CONNECTIONS, TRANSACTIONS);

            objAllowance.ClearDataSet();
            if (objAllowance.LoadByKey(PayCode.Trim(), Period.Substring(0, 4)))
            {
                bRet = true;
                DataTable dt = objAllowance.GetDataSet.Tables[0];
                if(dt.Columns.Contains("IS_SYSTEM_CODE"))
                {
                    if (dt.Rows[0]["IS_SYSTEM_CODE"].ToString() == "1")
                        bSystemCode = true;
                    else
                        bSystemCode = false;
                }
                if (bSystemCode)
                {
                    if (SystemCode != string.Empty) SystemCode = SystemCode + "\r\n";
                    SystemCode = SystemCode + "System Code " + " [" + PayCode.Trim() + "] - " + TransType + " is not allowed to import.";
                }
            }
            else
                bRet = false;

            if (!bRet)
            {
                if (tOT.LoadByDesc(PayCode.Trim()))
                {
                    bRet = true;
                    IsNotAllowedBonus = true;
                    TransType = "Over Time";
                }
                else if (tShift.LoadByStatusCode(PayCode.Trim()))
                {
                    bRet = true;
                    IsNotAllowedBonus = true;
                    TransType = "Shift";
                }
                else if (lbrRun.CheckArrayString(ArrayStringAbsent, PayCode.Trim()))
                {
                    bRet = true;
                    IsNotAllowedBonus = true;
                    TransType = "NPL";
                }
                else if (lbrRun.CheckArrayString(ArrayStringNPLHrs, PayCode.Trim()))
                {
                    bRet = true;
                    IsNotAllowedBonus = true;
                    TransType = "NPL";
                }
                else if (lbrRun.CheckArrayString(ArrayStringAbsentHrs, PayCode.Trim()))
                {
                    bRet = true;
                    IsNotAllowedBonus = true;
                    TransType = "Absent";
                }
                else if (lbrRun.CheckArrayString(ArrayStringRestDay, PayCode.Trim()))
                {
                    bRet = true;
                    IsNotAllowedBonus = true;
                    TransType = "Rest Day";
                }
                else if (lbrRun.CheckArrayString(ArrayFixCode, PayCode.Trim()))
                {
                    bRet = true;
                }
                else if (tRD.LoadByKeyRestDaySystemCode(ProfileCode, PayCode.Trim()))
                {
                    bRet = true;
                    IsNotAllowedBonus = true;
                    TransType = "Rest Day";
                }
            }
            objAllowance = null;
            tOT = null;
            tShift = null;
            tRD = null;
            return bRet;
        }

        public void UpdateWorkerPayrollMaster(string EmpNo, string Period, string Cycle, DateTime dateTime)
        {
            string s;
            s = "UPDATE WorkersPayImportMaster \r\n"
                  + " SET IMPORT_STATUS=@ImportStatus,\r\n"
                  + " LAST_UPDATE_DATE=@LastUpdateDate WHERE PERIOD=@Period And CYCLE=@Cycle And EMP_NO=@EmpNo";
            s = s.Replace("@", DB.ParamSyntax);
            try
            {
                Dictionary<string, object> paras = new Dictionary<string, object>()
                {
                    {DB.ParamSyntax + "LastUpdateDate", dateTime},
                    {DB.ParamSyntax + "Period", Period},
                    {DB.ParamSyntax + "Cycle", Cycle},
                    {DB.ParamSyntax + "EmpNo", EmpNo},
                    {DB.ParamSyntax + "ImportStatus", 'P'}
                };
                DB.ExecuteNonQuery(s, DB.dbTrans, paras);
                if (!string.IsNullOrEmpty(DB.ErrMsg.Trim()))
                {
                    throw new Exception(DB.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public decimal GetEmployeeEligibleChildren(Dictionary<string, object> param, string childCategory)
        {
            decimal decEligibleChildren = 0;

            decimal childA100 = 0;
            decimal childA50 = 0;
            decimal childB100 = 0;
            decimal childB50 = 0;
            decimal childC100 = 0;
            decimal childC50 = 0;
            decimal childD100 = 0;
            decimal childD50 = 0;
            decimal childE100 = 0;
            decimal childE50 = 0;

            GetEmployeeEligibleChildrenByPeriod(param, ref childA100, ref childA50, ref childB100, ref childB50,
                ref childC100, ref childC50, ref childD100, ref childD50, ref childE100, ref childE50);

            switch (childCategory)
            {
                case "ccAll":
                    decEligibleChildren = CalculateEligibleChildren(param, childA100, childA50, childB100, childB50,
                        childC100, childC50, childD100, childD50, childE100, childE50);
                    break;
            }

            return decEligibleChildren;
        }

        public void GetEmployeeEligibleChildrenByPeriod(Dictionary<string, object> param,
            ref decimal childA100, ref decimal childA50,
            ref decimal childB100, ref decimal childB50,
            ref decimal childC100, ref decimal childC50,
            ref decimal childD100, ref decimal childD50,
            ref decimal childE100, ref decimal childE50)
        {
            DataTable dt = new DataTable();
            DB.FillTable("SELECT * FROM EMPCHILD WHERE EMP_NO = " +
                DB.GetParamSyntax() + "EMP_NO ORDER BY EMP_NO, [YEAR], PERIOD;", false, ref dt, param);

            if (dt.Rows.Count != 0)
            {
                int iChildRow = 0; //Get latest record

                dt.PrimaryKey = new DataColumn[] { dt.Columns["EMP_NO"], dt.Columns["PERIOD"], dt.Columns["YEAR"] };
                object[] keyValues = new object[] { param["EMP_NO"].ToString().Trim(), param["LoginPeriod"].ToString(), param["LoginYear"].ToString() };
                DataRow row = dt.Rows.Find(keyValues);

                if (row == null)
                {
                    iChildRow = dt.Rows.Count - 1; //Start from the end
                    for (int irCnt = iChildRow; irCnt > 0; irCnt--)
                    {
                        string sPeriod = param["LoginPeriod"].ToString();
                        string sRowPeriod = dt.Rows[irCnt]["PERIOD"].ToString();
                        string sLoginYear = sPeriod.Substring(0, 4);
                        string sLoginMonth = sPeriod.Substring(4);
                        string sRowYear = sRowPeriod.Substring(0, 4);
                        string sRowMonth = sRowPeriod.Substring(4);

                        //Current Year
                        if (Convert.ToInt64(sRowYear) == Convert.ToInt64(sLoginYear))
                        {
                            //Less Than Current Month
                            if (Convert.ToInt64(sRowMonth) < Convert.ToInt64(sLoginMonth))
                            {
                                iChildRow = irCnt;
                                break;
                            }
                            else
                            {
                                iChildRow = irCnt - 1;
                            }
                        }
                    }
                }
                else
                {
                    iChildRow = dt.Rows.IndexOf(row);
                }

                childA100 = !string.IsNullOrEmpty(dt.Rows[iChildRow]["ChildA100"].ToString()) ? decimal.Parse(dt.Rows[iChildRow]["ChildA100"].ToString()) : 0;
                childA50 = !string.IsNullOrEmpty(dt.Rows[iChildRow]["ChildA50"].ToString()) ? decimal.Parse(dt.Rows[iChildRow]["ChildA50"].ToString()) : 0;
                childB100 = !string.IsNullOrEmpty(dt.Rows[iChildRow]["ChildB100"].ToString()) ? decimal.Parse(dt.Rows[iChildRow]["ChildB100"].ToString()) : 0;
                childB50 = !string.IsNullOrEmpty(dt.Rows[iChildRow]["ChildB50"].ToString()) ? decimal.Parse(dt.Rows[iChildRow]["ChildB50"].ToString()) : 0;
                childC100 = !string.IsNullOrEmpty(dt.Rows[iChildRow]["ChildC100"].ToString()) ? decimal.Parse(dt.Rows[iChildRow]["ChildC100"].ToString()) : 0;
                childC50 = !string.IsNullOrEmpty(dt.Rows[iChildRow]["ChildC50"].ToString()) ? decimal.Parse(dt.Rows[iChildRow]["ChildC50"].ToString()) : 0;
                childD100 = !string.IsNullOrEmpty(dt.Rows[iChildRow]["ChildD100"].ToString()) ? decimal.Parse(dt.Rows[iChildRow]["ChildD100"].ToString()) : 0;
                childD50 = !string.IsNullOrEmpty(dt.Rows[iChildRow]["ChildD50"].ToString()) ? decimal.Parse(dt.Rows[iChildRow]["ChildD50"].ToString()) : 0;
                childE100 = !string.IsNullOrEmpty(dt.Rows[iChildRow]["ChildE100"].ToString()) ? decimal.Parse(dt.Rows[iChildRow]["ChildE100"].ToString()) : 0;
                childE50 = !string.IsNullOrEmpty(dt.Rows[iChildRow]["ChildE50"].ToString()) ? decimal.Parse(dt.Rows[iChildRow]["ChildE50"].ToString()) : 0;
            }

            dt.Dispose();
        }

        public decimal CalculateEligibleChildren(Dictionary<string, object> param, decimal childA100, decimal childA50,
            decimal childB100, decimal childB50,
            decimal childC100, decimal childC50,
            decimal childD100, decimal childD50,
            decimal childE100, decimal childE50)
        {
            decimal decEligibleChildren = 0;

            decimal rateA100 = 0;
            decimal rateA50 = 0;
            decimal rateB100 = 0;
            decimal rateB50 = 0;
            decimal rateC100 = 0;
            decimal rateC50 = 0;
            decimal rateD100 = 0;
            decimal rateD50 = 0;
            decimal rateE100 = 0;
            decimal rateE50 = 0;

            DataTable dt = new DataTable();
            DB.FillTable("SELECT * FROM EMPCHILDRATE WHERE [YEAR] = " +
                DB.GetParamSyntax() + "LoginYear AND CODE IN ('A', 'B', 'C', 'D', 'E') ORDER BY [YEAR], CODE;",
                false, ref dt, param);

            rateA100 = 1m;
            rateA50 = 0.5m;
            rateB100 = 1m;
            rateB50 = 0.5m;
            rateC100 = 1m;
            rateC50 = 0.5m;
            rateD100 = 1m;
            rateD50 = 0.5m;
            rateE100 = 1m;
            rateE50 = 0.5m;

            if (dt.Rows.Count != 0)
            {
                dt.PrimaryKey = new DataColumn[] { dt.Columns["CODE"] };
                object[] keyValues = new object[] { "A" };
                DataRow row = dt.Rows.Find(keyValues);

                if (row != null)
                {
                    rateA100 = !string.IsNullOrEmpty(row["Rate100"].ToString()) ? decimal.Parse(row["Rate100"].ToString()) : 0;
                    rateA50 = !string.IsNullOrEmpty(row["Rate50"].ToString()) ? decimal.Parse(row["Rate50"].ToString()) : 0;
                }

                keyValues[0] = "B";
                row = dt.Rows.Find(keyValues);
                if (row != null)
                {
                    rateB100 = !string.IsNullOrEmpty(row["Rate100"].ToString()) ? decimal.Parse(row["Rate100"].ToString()) : 0;
                    rateB50 = !string.IsNullOrEmpty(row["Rate50"].ToString()) ? decimal.Parse(row["Rate50"].ToString()) : 0;
                }

                keyValues[0] = "C";
                row = dt.Rows.Find(keyValues);
                if (row != null)
                {
                    rateC100 = !string.IsNullOrEmpty(row["Rate100"].ToString()) ? decimal.Parse(row["Rate100"].ToString()) : 0;
                    rateC50 = !string.IsNullOrEmpty(row["Rate50"].ToString()) ? decimal.Parse(row["Rate50"].ToString()) : 0;
                }

                keyValues[0] = "D";
                row = dt.Rows.Find(keyValues);
                if (row != null)
                {
                    rateD100 = !string.IsNullOrEmpty(row["Rate100"].ToString()) ? decimal.Parse(row["Rate100"].ToString()) : 0;
                    rateD50 = !string.IsNullOrEmpty(row["Rate50"].ToString()) ? decimal.Parse(row["Rate50"].ToString()) : 0;
                }

                keyValues[0] = "E";
                row = dt.Rows.Find(keyValues);
                if (row != null)
                {
                    rateE100 = !string.IsNullOrEmpty(row["Rate100"].ToString()) ? decimal.Parse(row["Rate100"].ToString()) : 0;
                    rateE50 = !string.IsNullOrEmpty(row["Rate50"].ToString()) ? decimal.Parse(row["Rate50"].ToString()) : 0;
                }
            }

            dt.Dispose();

            decEligibleChildren = (childA100 * rateA100) + (childA50 * rateA50) +
                (childB100 * rateB100) + (childB50 * rateB50) +
                (childC100 * rateC100) + (childC50 * rateC50) +
                (childD100 * rateD100) + (childD50 * rateD50) +
                (childE100 * rateE100) + (childE50 * rateE50);

            return decEligibleChildren;
        }

        public bool IsHasPcbMy(string Year, ref bool HasRecord, bool bTrans)
        {
            string strSQL = "SELECT COUNT(*) FROM PCB_F_MY WHERE[YEAR] = " + DB.GetParamSyntax() + "YEAR ";

            int iCount = 0;
            Dictionary<string, object> sqlParas = new Dictionary<string, object>();

            sqlParas = new Dictionary<string, object>();
            sqlParas.Add(DB.GetParamSyntax() + "YEAR", Year);

            if (DB.ExecuteScalar(strSQL, bTrans, ref iCount, sqlParas) == false)
            {
                ErrMsg = DB.ErrMsg;
                return false;
            }

            if (iCount > 0)
                HasRecord = true;
            else
                HasRecord = false;

            return true;
        }

        public bool IsHasEpf(string Year, ref bool HasRecord, bool bTrans)
        {
            string strSQL = "SELECT COUNT(*) FROM EPF WHERE[YEAR] = " + DB.GetParamSyntax() + "YEAR ";

            int iCount = 0;
            Dictionary<string, object> sqlParas = new Dictionary<string, object>();

            sqlParas = new Dictionary<string, object>();
            sqlParas.Add(DB.GetParamSyntax() + "YEAR", Year);

            if (DB.ExecuteScalar(strSQL, bTrans, ref iCount, sqlParas) == false)
            {
                ErrMsg = DB.ErrMsg;
                return false;
            }

            if (iCount > 0)
                HasRecord = true;
            else
                HasRecord = false;

            return true;
        }

        public DataTable GetEmployeeEncashStaff(string Period, string Query, bool bTrans)
        {
            string strSQL = "SELECT DISTINCT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME FROM EMPLOYEE,EMPLIEU WHERE EMPLOYEE.EMP_NO = EMPLIEU.EMP_NO " +
                "AND EMPLIEU.REMARKS = 'LEAVE ENCASHMENT ADJUSTMENT'  " +
                "AND EMPLOYEE.EMP_NO <>''" + Query + " AND SEND_WHO = @Period";

            DataTable dtEmployee = new DataTable();

            Dictionary<string, object> sqlParas = new Dictionary<string, object>();

            sqlParas = new Dictionary<string, object>();
            sqlParas.Add(DB.GetParamSyntax() + "Period", Period);

            if (DB.FillTable(strSQL, bTrans, ref dtEmployee, sqlParas) == false)
            {
                ErrMsg = DB.ErrMsg;
                return dtEmployee;
            }

            return dtEmployee;
        }

        public DataTable GetAnnuEncash(string Period, string Cycle, string Query, bool bTrans)
        {
            string strSQL = "SELECT DISTINCT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,ANNU_ENCASHMENT.EMPLIEU_ID FROM EMPLOYEE,ANNU_ENCASHMENT " +
                "WHERE EMPLOYEE.EMP_NO = ANNU_ENCASHMENT.EMP_NO  " +
                "AND ANNU_ENCASHMENT.PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE " +
                "AND EMPLOYEE.EMP_NO <> ''";
            strSQL = strSQL + Query;

            DataTable dtEmployee = new DataTable();

            Dictionary<string, object> sqlParas = new Dictionary<string, object>();

            sqlParas = new Dictionary<string, object>();
            sqlParas.Add(DB.GetParamSyntax() + "PERIOD", Period);
            sqlParas.Add(DB.GetParamSyntax() + "CYCLE", Cycle);

            if (DB.FillTable(strSQL, bTrans, ref dtEmployee, sqlParas) == false)
            {
                ErrMsg = DB.ErrMsg;
                return dtEmployee;
            }

            return dtEmployee;
        }

        public bool DeleteAnnualEncash(string EmpNo, string Period, string Cycle, int LieuID, bool bWithTrans)
        {
            bool bRet = true;

            try
            {
                Dictionary<string, object> sqlParas = new Dictionary<string, object>();
                sqlParas.Add(DB.GetParamSyntax() + "EMP_NO", EmpNo);
                sqlParas.Add(DB.GetParamSyntax() + "PERIOD", Period);
                sqlParas.Add(DB.GetParamSyntax() + "CYCLE", Cycle);
                sqlParas.Add(DB.GetParamSyntax() + "ID", LieuID);

                string strSQL = "DELETE FROM ANNU_ENCASHMENT WHERE EMP_NO=" + DB.GetParamSyntax() + "EMP_NO AND PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE";
                DB.ExecuteNonQuery(strSQL, bWithTrans, sqlParas);

                if (LieuID != 0)
                {
                    strSQL = "DELETE FROM EMPLIEU WHERE ID=" + DB.GetParamSyntax() + "ID";
                    DB.ExecuteNonQuery(strSQL, bWithTrans, sqlParas);
                }
            }
            catch (Exception ex)
            {
                bRet = false;
                throw new Exception(ex.Message);
            }

            return bRet;
        }

        public bool InsertAnnualEncash(string EmpNo, string Period, string Cycle, int AdjustmentID, bool bWithTrans)
        {
            bool bRet = true;

            try
            {
                Dictionary<string, object> sqlParas = new Dictionary<string, object>();
                sqlParas.Add(DB.GetParamSyntax() + "EMP_NO", EmpNo);
                sqlParas.Add(DB.GetParamSyntax() + "PERIOD", Period);
                sqlParas.Add(DB.GetParamSyntax() + "CYCLE", Cycle);
                sqlParas.Add(DB.GetParamSyntax() + "EMPLIEU_ID", AdjustmentID);

                this.DeleteAnnualEncash(EmpNo, Period, Cycle, 0, bWithTrans);

                string strSQL = "INSERT INTO ANNU_ENCASHMENT (EMP_NO, PERIOD, CYCLE, EMPLIEU_ID) VALUES (" +
                    DB.GetParamSyntax() + "EMP_NO, " + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, " + DB.GetParamSyntax() + "EMPLIEU_ID)";
                DB.ExecuteNonQuery(strSQL, bWithTrans, sqlParas);
            }
            catch (Exception ex)
            {
                bRet = false;
                throw new Exception(ex.Message);
            }

            return bRet;
        }

        public bool GetHiredTerminateList(string PERIOD, string QUERYALL, string IsHiredOrTerminate, ref DataTable dtEmployee, Dictionary<string, object> dParams)
        {
            string M = PERIOD.Substring(4, 2);
            string Y = PERIOD.Substring(0, 4);
            DateTime dFrom = new DateTime(int.Parse(Y), int.Parse(M), 1);
            DateTime dTo = dFrom.AddMonths(1).AddDays(-1);
            bool bRet = false;
            try
            {
                string strSQL1 = "SELECT Rtrim(EMPLOYEE.EMP_NO)EMP_NO, " +
        "dbo.Udf_titlecase(Rtrim(EMPLOYEE.EMP_NAME))EMP_NAME, " +
        "dbo.Udf_titlecase(Rtrim(EMPLOYEE.DEPARTMENT_CODE))DEPARTMENT_CODE, " +
        "(SELECT DISTINCT dbo.Udf_titlecase(Rtrim([DESC])) " +
        "FROM CODE " +
        "WHERE CODE = EMPLOYEE.DEPARTMENT_CODE AND CATEGORY = 'DEP')AS CODEDESC, " +
        "EMPLOYEE.HIRED_DATE, " +
        "EMPLOYEE.TERMINATION_DATE " +
 "FROM   EMPLOYEE " +
 "WHERE  EMPLOYEE.EMP_NO <> '' " + QUERYALL + @"
        AND((EMPLOYEE.HIRED_DATE >= '" + dFrom.ToString("yyyy-MM-dd") + "') AND (EMPLOYEE.HIRED_DATE <= '" + dTo.ToString("yyyy-MM-dd") + "' ))";

                string strSQL2 = "SELECT Rtrim(EMPLOYEE.EMP_NO)EMP_NO, " +
        "dbo.Udf_titlecase(Rtrim(EMPLOYEE.EMP_NAME))EMP_NAME, " +
        "dbo.Udf_titlecase(Rtrim(EMPLOYEE.DEPARTMENT_CODE))DEPARTMENT_CODE, " +
        "(SELECT DISTINCT dbo.Udf_titlecase(Rtrim([DESC])) " +
        "FROM CODE " +
        "WHERE CODE = EMPLOYEE.DEPARTMENT_CODE AND CATEGORY = 'DEP')AS CODEDESC, " +
        "EMPLOYEE.HIRED_DATE, " +
        "EMPLOYEE.TERMINATION_DATE " +
 "FROM   EMPLOYEE " +
 "WHERE  EMPLOYEE.EMP_NO <> '' " + QUERYALL + @"
        AND ((EMPLOYEE.TERMINATION_DATE >= '" + dFrom.ToString("yyyy-MM-dd") + "') AND (EMPLOYEE.TERMINATION_DATE <= '" + dTo.ToString("yyyy-MM-dd") + "' )) ";
                if (IsHiredOrTerminate == "N") bRet = DB.FillTable(strSQL1, false, ref dtEmployee, dParams);
                if (IsHiredOrTerminate == "R") bRet = DB.FillTable(strSQL2, false, ref dtEmployee, dParams);
                bRet = true;
            }
            catch (Exception ex)
            {
                string ss = ex.Message.ToString();
            }

            return bRet;
        }

        private bool GetIsValidatePayroll(string sPeriod, ref DataTable dtAllowance)
        {
            Dictionary<string, object> sqlParas = new Dictionary<string, object>();
            sqlParas.Add("YEAR", sPeriod.Substring(0, 4).Trim());

            return DB.FillTable("SELECT RTRIM(ALLOW_CODE)ALLOW_CODE FROM ALLOWNCE WHERE YEAR= " + DB.GetParamSyntax() + "YEAR AND IS_VALIDATE_PAYROLL='1'", false, ref dtAllowance, sqlParas);
        }

        public DataTable GetProcessEmployeesInYear(string QueryAll, string Year, string HideWage)
        {
            DataTable dtEmployee = new DataTable();
            string strSQL = @" SELECT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME FROM YTDEMPL,EMPLOYEE 
 WHERE EMP_NO = YTDEMPL.EMP_CODE 
 AND PERIOD BETWEEN @FROMPERIOD AND @TOPERIOD
 AND EMPLOYEE.EMP_NO<>'' " + QueryAll + (HideWage.Trim() != string.Empty ? " AND NOT (EMPLOYEE.EMP_NO <>'' " + Lorrerex.eSolution.ePayroll.Adapters.PayrollSession.WQuery + ")" : "") + @"
 AND EMPLOYEE.FUND_LEVY IN('CLASS1', 'PR') 
 GROUP BY EMP_NO,EMP_NAME";

            Dictionary<string, object> sqlParams = new Dictionary<string, object>();
            sqlParams.Add("FROMPERIOD", Year + "01");
            sqlParams.Add("TOPERIOD", Year + "12");

            try
            {
                if (!DB.FillTable(strSQL, false, ref dtEmployee, sqlParams))
                {
                    ErrMsg = DB.ErrMsg;
                }
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
            }

            return dtEmployee;
        }

        public bool GetEmployeeTableOtherCycle(string XQUERY, string UQUERY, string WQUERY, ref DataTable dtEmployee, Dictionary<string, object> dParams)
        {
            bool bResult = false;
            try
            {
                bResult = (DB.FillTable("SELECT COUNT(P.EMP_CODE)CT,P.CYCLE FROM YTDEMPL P, EMPLOYEE WHERE P.EMP_CODE=EMPLOYEE.EMP_NO AND P.CYCLE<>" + DB.GetParamSyntax() + "CYCLE AND P.PERIOD=" + DB.GetParamSyntax() + "PERIOD AND EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP " + XQUERY + UQUERY + WQUERY + " GROUP BY P.CYCLE", false, ref dtEmployee, dParams));
                bResult = true;
            }
            catch (Exception e)
            {
                string sErrorMessage = e.Message.ToString();
            }
            return bResult;
        }

        public bool GetEmployeeTableTrialRun(string XQUERY, string UQUERY, string WQUERY, ref DataTable dtEmployee, Dictionary<string, object> dParams)
        {
            bool bResult = false;
            try
            {
                bResult = (DB.FillTable("SELECT COUNT(DISTINCT(P.EMPCODE))CT,P.CYCLE FROM P_HTRX P, EMPLOYEE WHERE P.EMPCODE=EMPLOYEE.EMP_NO AND P.CYCLE='B' AND P.PERIOD=" + DB.GetParamSyntax() + "PERIOD AND  TRIAL_RUN = 'T' AND EMPLOYEE.EMP_NO <>'' AND EMPLOYEE.BATCH_GROUP=" + DB.GetParamSyntax() + "BATCH_GROUP " + XQUERY + UQUERY + WQUERY + " GROUP BY P.CYCLE", false, ref dtEmployee, dParams));
                bResult = true;
            }
            catch (Exception e)
            {
                string sErrorMessage = e.Message.ToString();
            }
            return bResult;
        }

        public bool  GetProcessedEmployeesInfo(string XQUERY, string UQUERY, string WQUERY, ref DataTable dtEmployee, Dictionary<string, object> dParams)
        {
            bool bResult = false;
            try
            {
                string strSql = "SELECT Rtrim(EMPLOYEE.EMP_NO)EMP_NO, \r\n        dbo.Udf_titlecase(Rtrim(EMPLOYEE.EMP_NAME))EMP_NAME, \r\n        dbo.Udf_titlecase(Rtrim(EMPLOYEE.DEPARTMENT_CODE))DEPARTMENT_CODE, \r\n        (SELECT DISTINCT dbo.Udf_titlecase(Rtrim([DESC])) \r\n         FROM CODE \r\n         WHERE CODE = EMPLOYEE.DEPARTMENT_CODE AND CATEGORY = 'DEP')AS CODEDESC, \r\n        EMPLOYEE.HIRED_DATE, \r\n        EMPLOYEE.TERMINATION_DATE \r\n FROM   YTDEMPL P, \r\n        EMPLOYEE \r\n WHERE P.EMP_CODE = EMPLOYEE.EMP_NO \r\n        AND P.CYCLE =" + DB.GetParamSyntax() + "CYCLE \r\n        AND P.PERIOD = " + DB.GetParamSyntax() + "PERIOD \r\n        AND EMPLOYEE.EMP_NO <> '' " + XQUERY + UQUERY + WQUERY +"\r\n        AND EMPLOYEE.BATCH_GROUP = " + DB.GetParamSyntax() + "BATCH_GROUP ";

                bResult = (DB.FillTable(strSql, false, ref dtEmployee, dParams));
                bResult = true;
            }
            catch (Exception e)
            {
                string sErrorMessage = e.Message.ToString();
            }
            return bResult;
        }

        public bool GetTrialRunEmployeesInfo(string XQUERY, string UQUERY, string WQUERY, ref DataTable dtEmployee, Dictionary<string, object> dParams)
        {
            bool bResult = false;
            try
            {
                string strSql = " SELECT DISTINCT(Rtrim(EMPLOYEE.EMP_NO))EMP_NO, \r\n        dbo.Udf_titlecase(Rtrim(EMPLOYEE.EMP_NAME))EMP_NAME,  \r\n        dbo.Udf_titlecase(Rtrim(EMPLOYEE.DEPARTMENT_CODE))DEPARTMENT_CODE,  \r\n        (SELECT DISTINCT dbo.Udf_titlecase(Rtrim([DESC]))  \r\n        FROM CODE \r\n        WHERE CODE = EMPLOYEE.DEPARTMENT_CODE AND CATEGORY = 'DEP')AS CODEDESC, \r\n        EMPLOYEE.HIRED_DATE,  \r\n        EMPLOYEE.TERMINATION_DATE \r\n  FROM  P_HTRX P, \r\n        EMPLOYEE \r\n  WHERE P.EMPCODE = EMPLOYEE.EMP_NO \r\n        AND P.CYCLE = 'B' \r\n        AND P.PERIOD = " + DB.GetParamSyntax() + "PERIOD \r\n        AND P.TRIAL_RUN = 'T' \r\n        AND EMPLOYEE.EMP_NO <> '' " + XQUERY + UQUERY + WQUERY + "\r\n        AND EMPLOYEE.BATCH_GROUP = " + DB.GetParamSyntax() + "BATCH_GROUP ";

                bResult = (DB.FillTable(strSql, false, ref dtEmployee, dParams));
                bResult = true;
            }
            catch (Exception e)
            {
                string sErrorMessage = e.Message.ToString();
            }
            return bResult;
        }

        /// <summary>
        /// Get true or false on the lock feature base on the specific Period - for employees
        /// return true if the employee period is locked
        /// </summary>
        public bool GetLockPeriodForEmployee(string sCOUNTRY, string sCYCLE, string sPERIOD, string sEMPCODE)
        {
            bool bLock = false;
            string sParam = string.Empty;
            string errorMsg = string.Empty;
            Dictionary<string, object> dcParams = new Dictionary<string, object>();

            dcParams.Add("COUNTRY", sCOUNTRY);
            dcParams.Add("PERIOD", sPERIOD);
            dcParams.Add("EMP_NO", sEMPCODE);
            dcParams.Add("CYCLE", sCYCLE);

            try
            {
                // check by companies 
                this.DB.ExecuteScalar("SELECT LOCK FROM COMPANIES_COUNTRIES_LOCK WHERE COUNTRY=" + DB.GetParamSyntax() + "COUNTRY AND LOCKPERIOD=" + DB.GetParamSyntax() + "PERIOD AND COMPANY_CODE = (SELECT COMPANYCODE FROM dbo.EMPLOYEE WHERE EMP_NO = " + DB.GetParamSyntax() + "EMP_NO);", false, ref sParam, dcParams);

                if (!string.IsNullOrEmpty(sParam) && sParam.Trim().ToUpper() == "TRUE")
                {
                    bLock = true;

                }
                else
                {
                    // check by YTDEMPL
                    this.DB.ExecuteScalar("SELECT IS_LOCK FROM YTDEMPL WHERE CYCLE = " + DB.GetParamSyntax() + "CYCLE AND EMP_CODE = " + DB.GetParamSyntax() + "EMP_NO AND PERIOD =" + DB.GetParamSyntax() + "PERIOD", false, ref sParam, dcParams);

                    if (!string.IsNullOrEmpty(sParam) && sParam.Trim().ToUpper() == "TRUE")
                    {
                        bLock = true;
                    }
                }


            }
            catch
            {
                bLock = false;
            }

            return bLock;
        }

        /// <summary>
        /// Get the Auto Lock Period value for the specific Period - if T = Auto (true)
        /// return boolean if the employee period is Auto locked
        /// </summary>
        public bool GetAutoLockPeriodValue(string sCOMPANYCODE, string sCOUNTRY, string sEMPCODE)
        {
            bool bLock = false;
            string sParam = string.Empty;
            string errorMsg = string.Empty;
            Dictionary<string, object> dcParams = new Dictionary<string, object>();

            dcParams.Add("COMPANY_CODE", sCOMPANYCODE);
            dcParams.Add("COUNTRY", sCOUNTRY);
            dcParams.Add("EMP_NO", sEMPCODE);

            try
            {
                if (!string.IsNullOrEmpty(sCOMPANYCODE) && sCOMPANYCODE.Trim().ToUpper() != "ALL" && sCOMPANYCODE.Trim().ToUpper() != "NONE")
                {
                    this.DB.ExecuteScalar("SELECT AUTOLOCKPERIOD FROM PAYPARA1 WHERE PROFILECODE IN (SELECT PROFILECODE FROM Companies_Countries WHERE CompanyCode = " + DB.GetParamSyntax() + "COMPANY_CODE AND COUNTRY=" + DB.GetParamSyntax() + "COUNTRY);", false, ref sParam, dcParams);

                    if (!string.IsNullOrEmpty(sParam) && sParam.Trim().ToUpper() == "T")
                        bLock = true;
                }
                else if (!string.IsNullOrEmpty(sCOMPANYCODE) && sCOMPANYCODE.Trim().ToUpper() == "ALL")
                {
                    this.DB.ExecuteScalar("SELECT AUTOLOCKPERIOD FROM PAYPARA1 WHERE PROFILECODE IN (SELECT PROFILECODE FROM Companies_Countries C, EMPLOYEE E WHERE C.CompanyCode = E.COMPANYCODE AND E.EMP_NO = " + DB.GetParamSyntax() + "EMP_NO AND COUNTRY=" + DB.GetParamSyntax() + "COUNTRY);", false, ref sParam, dcParams);

                    if (!string.IsNullOrEmpty(sParam) && sParam.Trim().ToUpper() == "T")
                        bLock = true;
                }
            }
            catch
            {
                bLock = false;
            }

            return bLock;
        }

        /// <summary>
        /// Get the lock status for the specific period of the companies that use auto lock period.
        /// </summary>
        public DataTable GetLockPeriodValueByAutoLockPeriod(string sCompanyCode, string sCountry, string sPeriod, string sUQuery)
        {
            DataTable oDataTable = new DataTable();

            Dictionary<string, object> dcParams = new Dictionary<string, object>();
            dcParams.Add("COMPANY_CODE", sCompanyCode);

            dcParams.Add("COUNTRY", sCountry);
            dcParams.Add("PERIOD", sPeriod);

            if (sCompanyCode != "ALL")
                this.DB.FillTable("SELECT * FROM COMPANIES_COUNTRIES_LOCK WHERE COMPANY_CODE=" + DB.GetParamSyntax() + "COMPANY_CODE AND COUNTRY=" + DB.GetParamSyntax() + "COUNTRY " +
                                        " AND LOCKPERIOD=" + DB.GetParamSyntax() + "PERIOD " + " ORDER BY COMPANY_CODE, COUNTRY, LOCKPERIOD ",
                                        false, ref oDataTable, dcParams);
            else
                this.DB.FillTable("SELECT * FROM COMPANIES_COUNTRIES_LOCK WHERE COUNTRY=" + DB.GetParamSyntax() + "COUNTRY " +
                                        " AND LOCKPERIOD=" + DB.GetParamSyntax() + "PERIOD AND COMPANY_CODE IN (SELECT CompanyCode " +
                                        "FROM Companies_Countries WHERE CompanyCode IN (SELECT COMPANYCODE FROM EMPLOYEE WHERE EMP_NO IS NOT NULL " + sUQuery + ") AND CompanyCode " +
                                        "!= 'ALL' AND PROFILECODE IN (SELECT PROFILECODE FROM PAYPARA1 WHERE AUTOLOCKPERIOD='T')) ORDER BY COMPANY_CODE, COUNTRY, LOCKPERIOD ",
                                        false, ref oDataTable, dcParams);
            return oDataTable;
        }

        /// <summary>
        /// Set the specific Period lock value to true or false
        /// return boolean if the update is success or fail
        /// </summary>
        public bool SetLockPeriodByEmployee(string sCOMPANYCODE, string sCountry, string sLockPeriod, int iLock, string sEMPCODE)
        {
            int iCount = 0;
            bool bReturn = false;
            string sComCode = string.Empty;

            Dictionary<string, object> dcParams2 = new Dictionary<string, object>();
            dcParams2.Add("EMP_NO", sEMPCODE);

            if (string.IsNullOrEmpty(sCOMPANYCODE) || sCOMPANYCODE.Trim().ToUpper() == "ALL" || sCOMPANYCODE.Trim().ToUpper() == "NONE")
                this.DB.ExecuteScalar("SELECT COMPANYCODE FROM EMPLOYEE WHERE EMP_NO = " + DB.GetParamSyntax() + "EMP_NO ", false, ref sComCode, dcParams2);

            Dictionary<string, object> dcParams = new Dictionary<string, object>();
            dcParams.Add("LOCKPERIOD", sLockPeriod);
            dcParams.Add("LOCK", iLock);
            dcParams.Add("COMPANY_CODE", !string.IsNullOrEmpty(sComCode) ? sComCode : sCOMPANYCODE);
            dcParams.Add("COUNTRY", sCountry);

            this.DB.ExecuteScalar("SELECT COUNT(*) FROM COMPANIES_COUNTRIES_LOCK WHERE COMPANY_CODE= " + DB.GetParamSyntax() + "COMPANY_CODE AND COUNTRY= " + DB.GetParamSyntax() + "COUNTRY AND LOCKPERIOD=" + DB.GetParamSyntax() + "LOCKPERIOD ", false, ref iCount, dcParams);
            if (iCount > 0)
                bReturn = this.DB.ExecuteNonQuery("UPDATE COMPANIES_COUNTRIES_LOCK SET LOCK= " + DB.GetParamSyntax() + "LOCK WHERE COMPANY_CODE= " + DB.GetParamSyntax() + "COMPANY_CODE AND COUNTRY= " + DB.GetParamSyntax() + "COUNTRY AND LOCKPERIOD=" + DB.GetParamSyntax() + "LOCKPERIOD ", false, dcParams);
            else
                bReturn = this.DB.ExecuteNonQuery("INSERT INTO COMPANIES_COUNTRIES_LOCK (COMPANY_CODE, COUNTRY, LOCKPERIOD, LOCK) VALUES (" + DB.GetParamSyntax() + "COMPANY_CODE, " + DB.GetParamSyntax() + "COUNTRY, " + DB.GetParamSyntax() + "LOCKPERIOD, " + DB.GetParamSyntax() + "LOCK);", false, dcParams);

            return bReturn;
        }

        /// <summary>
        /// Get the PCB check on the message log for the periods without tax calculation
        /// </summary>
        public int GetMessageLogPCBCheck(string sPeriod, string sCycle, string sCountry, string sPAGE, string sSQLFilterPastYear, DataTable dtProcessedEmpNo = null)
        {
            int iCount = 0;
            int iPeriod = Convert.ToInt32(sPeriod.Substring(0, 4));
            string strSQL = string.Empty;
            if (sCountry.ToUpper() != "INDONESIA" && sCountry.ToUpper() != "SINGAPORE")
            {
                string strCondition = string.Empty;
                string strMessage = string.Empty;
                bool iLog = false;
                DataTable dtPCB = new DataTable();

                Dictionary<string, object> dcParams = new Dictionary<string, object>();
                dcParams.Add("COUNTRY", sCountry);
                dcParams.Add("PERIOD", sPeriod);
                dcParams.Add("CYCLE", sCycle);
                dcParams.Add("TRANSTYPE", "PROCESS");
                dcParams.Add("MSG", "");
                dcParams.Add("PAGE", sPAGE);
                dcParams.Add("TRANSTAMP", System.DateTime.Now);


                strCondition = "ALLOW";

                string EMP_NO = string.Empty;
                if (dtProcessedEmpNo != null && dtProcessedEmpNo.Rows.Count > 0) EMP_NO = string.Join("','", dtProcessedEmpNo.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());

                strSQL = "CREATE TABLE ##TT1 (EMPCODE VARCHAR(25), PERIOD VARCHAR(6))\r\n CREATE TABLE ##TT2 (EMPCODE VARCHAR(25), PERIOD VARCHAR(6))\r\n" +
                "\r\n INSERT INTO ##TT1\r\n SELECT DISTINCT EMPCODE, PERIOD FROM DBO.P_HTRX WHERE EMPCODE IN ('" + EMP_NO + "') AND CYCLE = 'E' AND PERIOD LIKE '" + iPeriod.ToString() + "%' AND PERIOD <= '" + sPeriod.Replace("'", "''") + "'\r\n " +
                "\r\n INSERT INTO ##TT2\r\n SELECT DISTINCT EMPCODE, PERIOD FROM DBO.TAXCAL_F WHERE EMPCODE IN ('" + EMP_NO + "') AND CYCLE = 'E' AND PERIOD LIKE '" + iPeriod.ToString() + "%' AND PERIOD <= '" + sPeriod.Replace("'", "''") + "'\r\n " +
                "\r\n SELECT T1.*, T2.EMPCODE [TAXCAL_EMP], T2.PERIOD [TAXCAL_PERIOD]\r\n FROM ##TT1 T1 LEFT OUTER JOIN ##TT2 T2 ON T1.EMPCODE = T2.EMPCODE AND T1.PERIOD = T2.PERIOD ORDER BY EMPCODE, PERIOD\r\n " +
                "\r\n DROP TABLE ##TT1; DROP TABLE ##TT2";
                this.DB.FillTable(strSQL, false, ref dtPCB);

                iCount = 0;
                string strMsg = string.Empty;
                string strMissingPeriods = string.Empty;
                if (dtProcessedEmpNo != null)
                {
                    foreach (DataRow dr in dtProcessedEmpNo.Rows)
                    {
                        string dtTerminationDate = dr["TERMINATION_DATE"].ToString();
                        DateTime dt = !string.IsNullOrEmpty(dtTerminationDate) ? Convert.ToDateTime(dtTerminationDate) : Convert.ToDateTime("1990-01-01");
                        string sPERIOD = dt.Year.ToString() + dt.Month.ToString("00");

                        if (!string.IsNullOrEmpty(dtTerminationDate) && sPERIOD != sPeriod)
                        {
                            iLog = false;
                        }
                        else
                        {
                            string empcode = $"EMPCODE = '{dr["EMP_NO"].ToString()}'";
                            DataRow[] drFilter = dtPCB.Select(empcode);

                            foreach (var row in drFilter)
                            {
                                if (String.IsNullOrEmpty(row["TAXCAL_EMP"].ToString()))
                                {
                                    iCount += 1;

                                    strMsg = "Employee# " + row["EMPCODE"].ToString().Trim();
                                    strMissingPeriods = strMissingPeriods + row["PERIOD"].ToString().Trim() + ",";
                                    iLog = true;
                                }
                            }
                        }

                        if (iLog)
                        {
                            strSQL = "INSERT INTO MESSAGELOG (MSG, TRANSTAMP, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE) VALUES (" +
                            DB.GetParamSyntax() + "MSG, " + DB.GetParamSyntax() + "TRANSTAMP, 0, " + DB.GetParamSyntax() + "PAGE, " + DB.GetParamSyntax() +
                            "PERIOD, " + DB.GetParamSyntax() + "CYCLE, 'EMPLOYEE', " + DB.GetParamSyntax() + "TRANSTYPE) ";

                            dcParams["MSG"] = (strMsg + " - Missing PCB for " + strMissingPeriods + " please check income tax run report.");
                            this.DB.ExecuteNonQuery(strSQL, false, dcParams);

                            strMissingPeriods = string.Empty;
                            iLog = false;
                        }
                    }
                }
            }

            return iCount;
        }

        /// <summary>
        /// Flags employees hired in the period's year who have no prior-employer tax row, writing
        /// one MESSAGELOG entry per employee and returning how many were flagged.
        /// </summary>
        public int GetMessageLogTP3Check(string sPeriod, string sCycle, string sCountry, string sPAGE, string sSQLFilterPastYear, DataTable dtProcessedEmpNo = null)
        {
            int iCountRecord = 0;

            // The first four characters of the period are the year, so "202403" gives 2024.
            int iYearID = Convert.ToInt32(sPeriod.Substring(0, 4));
            string sSQLEmpDates = string.Empty;

            string sSQLTAXCAL = string.Empty;
            string sMsg;
            bool bIgnoreHdr = false;
            DataTable dt;
            int iCount = 0;

            // These two countries always get 0, and nothing is logged for them.
            if (sCountry.ToUpper() == "INDONESIA" || sCountry.ToUpper() == "SINGAPORE")
            {
                return iCountRecord;
            }

            sSQLTAXCAL = string.Empty;
            sMsg = string.Empty;
            bIgnoreHdr = false;
            dt = new DataTable();
            Dictionary<string, object> input = new Dictionary<string, object>();
            input.Add("COUNTRY", sCountry);
            input.Add("PERIOD", sPeriod);
            input.Add("CYCLE", sCycle);
            input.Add("TRANSTYPE", "PROCESS");
            input.Add("MSG", "");
            input.Add("PAGE", sPAGE);
            // All entries written by this call share this one timestamp because the dictionary is
            // reused and only MSG is changed.
            input.Add("TRANSTAMP", DateTime.Now);

            string sProcessedEmpNo = string.Empty;
            // Quotes are doubled before the numbers are placed inside an IN list. With no rows the
            // list becomes IN (''), so the query returns nothing and every current-year hire is
            // flagged.
            if (dtProcessedEmpNo != null && dtProcessedEmpNo.Rows.Count > 0)
            {
                sProcessedEmpNo = string.Join("','", dtProcessedEmpNo.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());
            }

            // Prior-year figures are looked up under PERIOD year plus "00" (2024 gives "202400")
            // and CYCLE 'E', and only for employees hired in that year.
            sSQLTAXCAL = "SELECT EMPCODE FROM dbo.TAXCAL_F \r\nINNER JOIN dbo.EMPLOYEE ON EMPLOYEE.EMP_NO = TAXCAL_F.EMPCODE\r\nWHERE YEAR(EMPLOYEE.HIRED_DATE) = '" + iYearID.ToString() + "'\r\nAND PERIOD = '" + iYearID.ToString() + "00' AND EMPCODE IN ('" + sProcessedEmpNo + "') AND CYCLE = 'E'";
            DB.FillTable(sSQLTAXCAL, false, ref dt);

            iCount = 0;
            string cHeaderMsg = string.Empty;

            if (dtProcessedEmpNo != null)
            {
                foreach (DataRow dr in dtProcessedEmpNo.Rows)
                {
                    string filterExpression = "EMPCODE = '" + dr["EMP_NO"].ToString() + "'";
                    DataRow[] rows = dt.Select(filterExpression);

                    // An employee is flagged only when no matching tax row exists and the hire
                    // year equals the period year. An empty or unparsable HIRED_DATE throws here,
                    // and the exception leaves this method.
                    if (rows.Length == 0)
                    {
                        DateTime sHireDate = DateTime.Parse(dr["HIRED_DATE"].ToString());
                        if (sHireDate.Year == iYearID)
                        {
                            iCount += 1;
                            sMsg = "Employee# " + dr["EMP_NO"].ToString().Trim();
                            bIgnoreHdr = true;
                        }
                    }

                    // The flag is cleared after each insert, so each employee gets at most one
                    // entry.
                    if (bIgnoreHdr)
                    {
                        sSQLTAXCAL = "INSERT INTO MESSAGELOG (MSG, TRANSTAMP, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE) " +
                        "VALUES (" + DB.GetParamSyntax() + "MSG, " + DB.GetParamSyntax() + "TRANSTAMP, 0, " + DB.GetParamSyntax() + "PAGE, " + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, 'EMPLOYEE', " + DB.GetParamSyntax() + "TRANSTYPE) ";

                        input["MSG"] = sMsg + " - " + "Missing TP3 record in PCB Computation for current year hired.";

                        DB.ExecuteNonQuery(sSQLTAXCAL, false, input);

                        cHeaderMsg = string.Empty;
                        bIgnoreHdr = false;
                    }
                }
            }
            iCountRecord = iCount;

            return iCountRecord;
        }

        /// <summary>
        /// Checks for invalid EPF Class Codes
        /// </summary>
        public int GetMessageLogEpfClassCheck(string sPeriod, string sCycle, string sCountry, string sPAGE, string sSQLFilterPastYear, DataTable dtProcessedEmpNo = null)
        {
            int iCountRecord = 0;

            string sSQLTAXCAL = string.Empty;
            string sMsg;
            DataTable dt = new DataTable();
            Dictionary<string, object> input = new Dictionary<string, object>();

            input.Add("COUNTRY", sCountry);
            input.Add("PERIOD", sPeriod);
            input.Add("CYCLE", sCycle);
            input.Add("TRANSTYPE", "PROCESS");
            input.Add("MSG", "");
            input.Add("PAGE", sPAGE);
            input.Add("TRANSTAMP", DateTime.Now);

            string sProcessedEmpNo = string.Empty;
            if (dtProcessedEmpNo != null && dtProcessedEmpNo.Rows.Count > 0)
            {
                sProcessedEmpNo = string.Join("','", dtProcessedEmpNo.AsEnumerable().Select(x => x.Field<string>("EMP_NO").ToString().Trim().Replace("'", "''")).ToArray());
            }

            sMsg = string.Empty;

            // Only CLASS8 to CLASS11 are treated as invalid, and only for the given employees.
            sSQLTAXCAL = "SELECT EMP_PAYITEM_MY.EMP_NO, EPF_CLASS\r\n FROM dbo.EMP_PAYITEM_MY\r\n INNER JOIN dbo.EMPLOYEE ON EMPLOYEE.EMP_NO = EMP_PAYITEM_MY.EMP_NO\r\n WHERE EMPLOYEE.EMP_NO IN ('" + sProcessedEmpNo + "') \r\n AND EPF_CLASS IN ('CLASS8','CLASS9','CLASS10','CLASS11')"; 
            DB.FillTable(sSQLTAXCAL, false, ref dt);

            int iCount = 0;
            string resultString = string.Empty;
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    sMsg = "Employee# " + dr["EMP_NO"].ToString().Trim();
                    iCount += 1;
                    sSQLTAXCAL = "INSERT INTO MESSAGELOG (MSG, TRANSTAMP, MSG_ID, PAGE, PERIOD, CYCLE, TABLE_NAME, TRANSTYPE) " +
                    "VALUES (" + DB.GetParamSyntax() + "MSG, " + DB.GetParamSyntax() + "TRANSTAMP, 0, " + DB.GetParamSyntax() + "PAGE, " + DB.GetParamSyntax() + "PERIOD, " + DB.GetParamSyntax() + "CYCLE, 'EMPLOYEE', " + DB.GetParamSyntax() + "TRANSTYPE) ";

                    input["MSG"] = sMsg + " - " + "Invalid EPF Class";

                    DB.ExecuteNonQuery(sSQLTAXCAL, false, input);

                    resultString = string.Empty;
                }

                iCountRecord = iCount;
            }

            return iCountRecord;
        }

        private static bool IsReportCodeSort(string sortField, string sortDirect)
        {
            string[] columns = { "ID", "CODE", "DESCRIPTION", "HEADER", "DATATYPE", "TABLENAME", "LENGTH" };
            string direct = (sortDirect ?? "").Trim();
            return sortField != null
                && Array.Exists(columns, c => string.Equals(c, sortField.Trim(), StringComparison.OrdinalIgnoreCase))
                && (direct.Length == 0
                    || string.Equals(direct, "ASC", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(direct, "DESC", StringComparison.OrdinalIgnoreCase));
        }

        public bool ExecuteClearFullCasualPeriodCyle(string sPeriod, string sCycle, string sCountry, string sBatchGroup, string sAllQuery, IDbTransaction TRANSACTIONS)
        {

            bool bFlag = false;
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            dicParams.Add(DB.GetParamSyntax() + "CYCLE", sCycle);
            dicParams.Add(DB.GetParamSyntax() + "COUNTRY", sCountry);
            dicParams.Add(DB.GetParamSyntax() + "BATCH_GROUP", sBatchGroup);
            dicParams.Add(DB.GetParamSyntax() + "ALL_QUERY", sAllQuery);

            try
            {
                bFlag = DB.ExecuteStoredProcedure("SP_CLEAR_FULL_CASUAL_PAYROLL", TRANSACTIONS, dicParams);
            }
            catch (Exception excp)
            {
                bFlag = false;
            }
            return bFlag;
        }

        public bool ExecuteKaerGLInterface(string sPeriod, string sCycle, string sEndDate, string sCompany, string sTableName, ref System.Data.DataTable dtResult)
        {
            bool bFlag = false;
            Dictionary<string, object> dicParams = new Dictionary<string, object>();
            dicParams.Add(DB.GetParamSyntax() + "PERIOD", sPeriod);
            dicParams.Add(DB.GetParamSyntax() + "CYCLE", sCycle);
            dicParams.Add(DB.GetParamSyntax() + "END_DATE", sEndDate);
            dicParams.Add(DB.GetParamSyntax() + "COMPANY", sCompany);
            dicParams.Add(DB.GetParamSyntax() + "TABLE_NAME", sTableName);
            dicParams.Add(DB.GetParamSyntax() + "APPLY_FILTER", "T");

            try
            {
                bFlag = DB.ExecuteStoredProcedure("SP_KAER_GL_INTERFACE", ref dtResult, dicParams);
            }
            catch (Exception excp)
            {
                bFlag = false;
            }

            return bFlag;
        }

    
        string LeaveDescription(string LeaveCode)
        {
            if (LeaveCode == "NPL")
                return "No-Pay Leave";
            else if (LeaveCode == "NPLHOUR")
                return "Npl Hour";
            else if (LeaveCode == "ABSENT")
                return "Absent";
            else if (LeaveCode == "ANNU")
                return "Annual Leave";
            else if (LeaveCode == "SICK")
                return "Sick Leave";
            else
                return LeaveCode;
        }

        /// <summary>
        /// LOCK of the company's period in COMPANIES_COUNTRIES_LOCK: 1 when the period is locked, 0
        /// when it is open or has no lock row.
        /// </summary>
        public int GetLockPeriodValue(string sCompanyCode, string sCountry, string sPeriod)
        {
            string sValue = string.Empty;

            Dictionary<string, object> LocalSqlParam = new Dictionary<string, object>();
            LocalSqlParam.Add("COMPANY_CODE", sCompanyCode);
            LocalSqlParam.Add("COUNTRY", sCountry);
            LocalSqlParam.Add("PERIOD", sPeriod);

            DB.ExecuteScalar("SELECT LOCK FROM COMPANIES_COUNTRIES_LOCK WHERE COMPANY_CODE=" + DB.GetParamSyntax() + "COMPANY_CODE AND COUNTRY=" + DB.GetParamSyntax() + "COUNTRY AND LOCKPERIOD=" + DB.GetParamSyntax() + "PERIOD", false, ref sValue, LocalSqlParam);

            if (!string.IsNullOrEmpty(sValue) && (sValue.Trim().ToUpper() == "TRUE" || sValue.Trim() == "1"))
                return 1;
            return 0;
        }

        /// <summary>
        /// The employees whose wages the user may not see (EMP_NO of EMPLOYEE under the user's wage
        /// query, the "Q" hide-wage mode).
        /// </summary>
        public bool GetHideWageEmployees(string sWQuery, ref DataTable dtHideWageEmployees)
        {
            dtHideWageEmployees = new DataTable();
            return DB.FillTable("SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + sWQuery, false, ref dtHideWageEmployees);
        }

        /// <summary>
        /// true when the employee's wages are hidden: hide-wage mode "Y" hides every employee's,
        /// "Q" those listed in dtHideWageEmployees.
        /// </summary>
        public bool GetHideWageChars(string sHideWage, DataTable dtHideWageEmployees, string sEmpCode)
        {
            if (sHideWage == null)
                return false;
            if (sHideWage.ToUpper().Trim() == "Y")
                return true;
            if (sHideWage.ToUpper().Trim() == "Q" && dtHideWageEmployees != null)
            {
                foreach (DataRow dr in dtHideWageEmployees.Rows)
                {
                    if (dr["EMP_NO"].ToString().Trim() == (sEmpCode ?? string.Empty).Trim())
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The value as shown to the user: "*****" when the employee's wages are hidden.
        /// </summary>
        public string GetHideWageChars(string sHideWage, DataTable dtHideWageEmployees, string sEmpCode, string sValue)
        {
            return GetHideWageChars(sHideWage, dtHideWageEmployees, sEmpCode) ? "*****" : sValue;
        }

        /// <summary>
        /// A copy of the table with the given wage columns as text showing "*****".
        /// </summary>
        public DataTable GetHideWageTable(List<string> columnsToHide, DataTable dtSource)
        {
            DataTable dtHidden = dtSource.Clone();
            foreach (string sColumn in columnsToHide)
            {
                if (dtHidden.Columns.Contains(sColumn))
                    dtHidden.Columns[sColumn].DataType = typeof(string);
            }
            foreach (DataRow dr in dtSource.Rows)
            {
                if (dr.RowState == DataRowState.Deleted)
                    continue;
                DataRow drNew = dtHidden.NewRow();
                foreach (DataColumn dc in dtSource.Columns)
                    drNew[dc.ColumnName] = columnsToHide.Contains(dc.ColumnName) ? "*****" : dr[dc.ColumnName];
                dtHidden.Rows.Add(drNew);
            }
            dtHidden.AcceptChanges();
            return dtHidden;
        }

        public DataTable GetCPFMaxReport(string FromEmployee, string ToEmployee, string STARTPERIOD, string ENDPERIOD, string YEAR,
            string LOGIN_CYCLE, string COUNTRY, bool IsCpfMax)
        {
            var dtCPFMaxReport = new DataTable();
            var dtCPFMaxReportFinal = new DataTable();
            string SQL = @"
     SELECT EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD, YTDEMPL.CYCLE, CONVERT(VARCHAR(20),ISNULL(EMPLOYEE.HIRED_DATE,''),103) HIRED_DATE, 
     SUM(" + Query.Decrypt("YTDEMPL.CPFAWWAGE", PayrollSession.IsEncrypt) +
     ") AS CPFAWWAGE, SUM(" + Query.Decrypt("YTDEMPL.CPFOWWAGE", PayrollSession.IsEncrypt) +
     ") AS CPFOWWAGE, " + Environment.NewLine +
     " SUM(" + Query.Decrypt("YTDEMPL.EMPLOYEECPF", PayrollSession.IsEncrypt) +
     ") AS EMPLOYEECPF, SUM(" + Query.Decrypt("EMPLOYERCPF", PayrollSession.IsEncrypt) +
     ") AS EMPLOYERCPF, " + Environment.NewLine +
     " SUM(" + Query.Decrypt("YTDEMPL.ACTUAL_AW_PAID", PayrollSession.IsEncrypt) +
     @") AS ACTUAL_AW_PAID, CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.TERMINATION_DATE,''),103) TERMINATION_DATE, 
     CONVERT(VARCHAR(20), ISNULL(EMPLOYEE.LAST_PAYMENT_DATE,''),103) LAST_PAYMENT_DATE, 
     COALESCE((SELECT P.IS_MALAYSIA_PAYROLL FROM PAYPARA1 P INNER JOIN COMPANIES_COUNTRIES C ON P.PROFILECODE=C.PROFILECODE 
     WHERE C.COUNTRY=@COUNTRY AND C.COMPANYCODE=EMPLOYEE.COMPANYCODE), 'F') IS_MALAYSIA_PAYROLL, 0.00 NEW_SALARY, 0.00 YTDOW, 
     0.00 YTDAW, 0.00 ACCUMAW, 0.00 YTDOWLIMIT, 0.00 ADVCPFWAGE, 0.00 CPFWAGE, 0.00 CPFMAX, 0.00 VARIANCE 
     FROM EMPLOYEE, YTDEMPL, CPFMAX 
     WHERE EMPLOYEE.EMP_NO BETWEEN @FROMEMPLOYEE AND @TOEMPLOYEE 
     AND EMPLOYEE.EMP_NO = YTDEMPL.EMP_CODE 
     AND YTDEMPL.PERIOD >= @STARTPERIOD AND YTDEMPL.PERIOD  <= @ENDPERIOD 
     AND CPFMAX.EMPCODE = EMPLOYEE.EMP_NO 
     AND CPFMAX.[YEAR] = @YEAR 
     GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD,YTDEMPL.CYCLE,EMPLOYEE.TERMINATION_DATE,EMPLOYEE.HIRED_DATE, EMPLOYEE.COMPANYCODE, EMPLOYEE.LAST_PAYMENT_DATE 
     ORDER BY EMPLOYEE.EMP_NAME,YTDEMPL.PERIOD; ";
            Dictionary<string, object> ParamList = new Dictionary<string, object>();
            ParamList.Add("COUNTRY", COUNTRY ?? string.Empty);
            ParamList.Add("FROMEMPLOYEE", FromEmployee ?? string.Empty);
            ParamList.Add("TOEMPLOYEE", ToEmployee ?? string.Empty);
            ParamList.Add("STARTPERIOD", STARTPERIOD ?? string.Empty);
            ParamList.Add("ENDPERIOD", ENDPERIOD ?? string.Empty);
            ParamList.Add("YEAR", YEAR ?? string.Empty);

            DB.FillTable(SQL, false, ref dtCPFMaxReport, ParamList);
            var rworig = dtCPFMaxReport.NewRow();
            for (int I = 0; dtCPFMaxReport != null && I < dtCPFMaxReport.Rows.Count; I++)
            {
                if (dtCPFMaxReport.Rows[I] != null)
                {
                    dtCPFMaxReport.Rows[I]["NEW_SALARY"] = GetCPFMaxNewSalary(dtCPFMaxReport.Rows[I]);
                    rworig = CalculateOtherCPFMAXFields(dtCPFMaxReport.Rows[I], dtCPFMaxReport.Rows[I]["PERIOD"].ToString(), LOGIN_CYCLE, IsCpfMax);
                    dtCPFMaxReport.Rows[I]["CPFMAX"] = rworig["CPFMAX"];
                    dtCPFMaxReport.Rows[I]["VARIANCE"] = rworig["VARIANCE"];
                    dtCPFMaxReport.Rows[I]["CPFWAGE"] = rworig["CPFWAGE"];
                    dtCPFMaxReport.Rows[I]["ADVCPFWAGE"] = rworig["ADVCPFWAGE"];
                    dtCPFMaxReport.Rows[I]["YTDOWLIMIT"] = rworig["YTDOWLIMIT"];
                    dtCPFMaxReport.Rows[I]["ACCUMAW"] = rworig["ACCUMAW"];
                    dtCPFMaxReport.Rows[I]["YTDAW"] = rworig["YTDAW"];
                    dtCPFMaxReport.Rows[I]["YTDOW"] = rworig["YTDOW"];
                    dtCPFMaxReport.AcceptChanges();
                }
            }
            return dtCPFMaxReport;
        }

        public bool UpdateActualPaid(string EmpNo, string Period, string Cycle, decimal ActualAwPaid)
        {
            string strSQL = "UPDATE YTDEMPL SET ACTUAL_AW_PAID=@ACTUAL_AW_PAID WHERE EMP_CODE=@EMPCODE AND PERIOD =@PERIOD AND CYCLE = @CYCLE";
            Dictionary<string, object> ParamList = new Dictionary<string, object>();
            ParamList.Add("PERIOD", Period);
            ParamList.Add("CYCLE", Cycle);
            ParamList.Add("EMPCODE", EmpNo);
            ParamList.Add("ACTUAL_AW_PAID", ActualAwPaid);
            if (!DB.ExecuteNonQuery(strSQL, false, ParamList))
            {
                this.sErrMsg = DB.ErrMsg;
                return false;
            }
            return true;
        }
        #region LongServiceAward Table
        public bool GetLongServiceAward(ref DataTable dataTable)
        {
            bool status = true;
            string sQLString = "select * from LongServiceAward";
            if (!DB.FillTable(sQLString, TRANSACTIONS, ref dataTable))
            {
                ErrMsg = DB.ErrMsg;
                status = false;
            }
            return status;
        }

        public bool InsertLongServiceAward(decimal LengthOfService, decimal Factor, decimal Amount)
        {
            bool status = true;
            try
            {

                Dictionary<string, object> ParamList = new Dictionary<string, object>();
                ParamList.Add(DB.GetParamSyntax() + "LOS", LengthOfService);
                ParamList.Add(DB.GetParamSyntax() + "FACTOR", Factor);
                ParamList.Add(DB.GetParamSyntax() + "AMOUNT", Amount);
                string sQLString = "INSERT INTO LongServiceAward (LOS, FACTOR, AMOUNT) VALUES (" + DB.GetParamSyntax() + "LOS, " + DB.GetParamSyntax() + "FACTOR, " + DB.GetParamSyntax() + "AMOUNT)";
                DB.ExecuteNonQuery(sQLString, TRANSACTIONS, ParamList);
            }
            catch (Exception ex)
            {
                status = false;
                throw new Exception(ex.Message);
            }
            return status;
        }

        public bool UpdateLongServiceAward(int ID, decimal LengthOfService, decimal Factor, decimal Amount)
        {
            Dictionary<string, object> ParamList = new Dictionary<string, object>();
            ParamList.Add(DB.GetParamSyntax() + "ID", ID);
            ParamList.Add(DB.GetParamSyntax() + "LOS", LengthOfService);
            ParamList.Add(DB.GetParamSyntax() + "FACTOR", Factor);
            ParamList.Add(DB.GetParamSyntax() + "AMOUNT", Amount);
            return DB.ExecuteNonQuery("UPDATE LongServiceAward SET LOS=" + DB.GetParamSyntax() + "LOS, FACTOR=" + DB.GetParamSyntax() + "FACTOR,AMOUNT=" + DB.GetParamSyntax() + "AMOUNT WHERE ID= " + DB.GetParamSyntax() + "ID ", TRANSACTIONS, ParamList);
        }

        public bool DeleteLongServiceAward(int ID)
        {
            Dictionary<string, object> ParamList = new Dictionary<string, object>();
            ParamList.Add(DB.GetParamSyntax() + "ID", ID);
            return DB.ExecuteNonQuery("DELETE FROM LongServiceAward  WHERE ID= " + DB.GetParamSyntax() + "ID ", TRANSACTIONS, ParamList);
        }

        public bool DeleteTableRefByDocName(string DocName)
        {
            Dictionary<string, object> ParamList = new Dictionary<string, object>();
            ParamList.Add(DB.GetParamSyntax() + "DOCNAME", DocName);
            return DB.ExecuteNonQuery("DELETE FROM TABLE_REF  WHERE DOCNAME= " + DB.GetParamSyntax() + "DOCNAME ", TRANSACTIONS, ParamList);
        }

        public bool GetAllEmployee(string Query, ref DataTable dt)
        {
            string sql = "SELECT EMP_NO,EMP_NAME,HIRED_DATE,ORI_HIRED_DATE,DEPARTMENT_CODE,COST_CENTRE_CODE FROM EMPLOYEE WHERE EMP_NO<> ''" + Query;
            return DB.FillTable(sql, TRANSACTIONS, ref dt);
        }

        public bool InsertTableRefFromLongServiceAward(TableRef obj)
        {


            string sql = @"INSERT INTO TABLE_REF ([USERID],[Field],[Value_EE],[Frequency],[Emp_No],[Period],[Cycle],[Table_Name],[Rate],[Curr_code],[RateType],[TempType],[DOCNAME]) Values(@USERID,@Field,@Value_EE,@Frequency,@Emp_No,@Period,@Cycle,@TableName, @Rate, @CurrCode, @RateType, @TempType,@DocName) ";


            Dictionary<string, object> parm = new Dictionary<string, object>
            {
                { DB.ParamSyntax + "USERID", obj.UserID },
                { DB.ParamSyntax + "Field", obj.Field },
                { DB.ParamSyntax + "Value_EE", obj.ValueEE },
                { DB.ParamSyntax + "Frequency", obj.Frequency },
                { DB.ParamSyntax + "Emp_No", obj.Employee.No },
                { DB.ParamSyntax + "Period", obj.Period.Value },
                { DB.ParamSyntax + "Cycle", obj.Cycle },
                { DB.ParamSyntax + "TableName", obj.TableName },
                { DB.ParamSyntax + "Rate", obj.Rate },
                { DB.ParamSyntax + "CurrCode", obj.CurrCode },
                { DB.ParamSyntax + "RateType", obj.RateType },
                { DB.ParamSyntax + "TempType", obj.TempType },
                { DB.ParamSyntax + "DocName", obj.DocName }
            };
            try
            {
                DB.ExecuteNonQuery(sql, TRANSACTIONS, parm);
                if (!string.IsNullOrEmpty(DB.ErrMsg.Trim()))
                {

                    return false;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                parm = null;
            }
            return true;
        }

        public bool GetLongServiceAwardReportData(DataTable dtEmpNo, ref DataTable dtReport, string Period, string Cycle, string AllowCode)
        {
            string lstEmp = string.Join("','", dtEmpNo.AsEnumerable()
                                        .Select(x => x.Field<string>("EMP_NO")
                                                    .ToString().Trim().Replace("'", "''")).ToArray());

            string sql = @"SELECT EMPCODE,AMT_EE FROM P_HTRX WHERE EMPCODE IN ('" + lstEmp + @"') AND PERIOD = @PERIOD AND CYCLE = @CYCLE AND PAYCODE = @PAYCODE AND TRANSTYPE = 'ALLOW'";
            DataTable dtAmount = new DataTable();
            Dictionary<string, object> p = new Dictionary<string, object>();
            p.Add("PERIOD", Period);
            p.Add("CYCLE", Cycle);
            p.Add("PAYCODE", AllowCode);
            try
            {
                if (!DB.FillTable(sql, false, ref dtAmount, p))
                {
                    ErrMsg = DB.ErrMsg;
                    return false;
                }

                if (dtAmount != null && dtAmount.Rows.Count > 0)
                {
                    foreach (DataRow drAmt in dtAmount.Rows)
                    {
                        DataRow dr = dtReport.NewRow();
                        dr["EMP_NO"] = drAmt["EMPCODE"].ToString().Trim();
                        dr["AMOUNT"] = drAmt["AMT_EE"];
                        dtReport.Rows.Add(dr);
                    }
                }

            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
            }

            return true;

        }

        public bool IsValidCPFTable(string YEAR)
        {
            int countData = 0;
            Dictionary<string, object> ParamList = new Dictionary<string, object>();
            ParamList.Add("YEAR", YEAR);
            bool success = DB.ExecuteScalar("SELECT COUNT(*) FROM CPFNEW2 WHERE  YEAR= " + DB.GetParamSyntax() + "YEAR ", false, ref countData, ParamList);
            if (success)
            {
                return (countData > 0) ? true : false;
            }
            return false;
        }

        public bool UpdateReimbursementStatus(string PayPeriod, string PayCycle, string Status, string EmployeeId, IDbTransaction dbTransaction)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add(DB.GetParamSyntax() + "EmpNo", EmployeeId);
            param.Add(DB.GetParamSyntax() + "PayPeriod", PayPeriod);
            param.Add(DB.GetParamSyntax() + "PayCycle", PayCycle);
            param.Add(DB.GetParamSyntax() + "Status", Status);
            string strSQL = "UPDATE ReimbursementList SET Status=" + DB.GetParamSyntax() + "Status, PayPeriod=" + DB.GetParamSyntax() + "PayPeriod, PayCycle=" + DB.GetParamSyntax() + "PayCycle WHERE EmpNo= " + DB.GetParamSyntax() + "EmpNo AND Status='Paid'";
            return DB.ExecuteNonQuery(strSQL, dbTransaction, param);
        }

        public DataTable LoadOTDataGroupByBatch(string Period, string Cycle, string QueryString)
        {
            DataTable dt = new DataTable();
            string strSQL = @"	SELECT 
         BATCHNO,  
         COUNT(*) AS TOTAL_RECORD_COUNT, 
         COUNT(DISTINCT OTDATA.EMP_NO) AS EMP_COUNT 
     FROM 
         OTDATA, EMPLOYEE 
     WHERE 
         PERIOD = @PERIOD 
         AND CYCLE = @CYCLE 
         AND EMPLOYEE.EMP_NO = OTDATA.EMP_NO 
         AND EMPLOYEE.EMP_NO <> '' " + QueryString + @"
     GROUP BY 
         BATCHNO ";
            Dictionary<string, object> parm = new Dictionary<string, object>();
            parm.Add("PERIOD", Period);
            parm.Add("CYCLE", Cycle);
            bool result = DB.FillTable(strSQL, false, ref dt, parm);
            if (!result)
            {
                this.sErrMsg = this.DB.ErrMsg;
                return null;
            }
            return dt;
        }

        public DataTable LoadAllOTEmployee(string Period, string Cycle, string QueryString)
        {
            DataTable dt = new DataTable();
            string strSQL = @"	SELECT EMPLOYEE.EMP_NO 
     FROM 
         OTDATA, EMPLOYEE 
     WHERE 
         OTDATA.PERIOD = @PERIOD 
         AND OTDATA.CYCLE = @CYCLE 
         AND EMPLOYEE.EMP_NO = OTDATA.EMP_NO 
         AND EMPLOYEE.EMP_NO <> '' " + QueryString + @"
     GROUP BY 
         EMPLOYEE.EMP_NO ";
            Dictionary<string, object> parm = new Dictionary<string, object>();
            parm.Add("PERIOD", Period);
            parm.Add("CYCLE", Cycle);
            bool result = DB.FillTable(strSQL, true, ref dt, parm);
            if (!result)
            {
                this.sErrMsg = this.DB.ErrMsg;
                return null;
            }
            return dt;
        }

        public DataTable LoadOTEntryGroupByPeriod(string Period, string Cycle, string QueryString)
        {
            DataTable dt = new DataTable();
            string strSQL = @"	SELECT 
         PERIOD as BATCHNO,  
         COUNT(*) AS TOTAL_RECORD_COUNT, 
         COUNT(DISTINCT OT_OTDATA.EMP_NO) AS EMP_COUNT 
     FROM 
         OT_OTDATA, EMPLOYEE 
     WHERE 
         PERIOD = @PERIOD 
         AND CYCLE = @CYCLE 
         AND EMPLOYEE.EMP_NO = OT_OTDATA.EMP_NO 
         AND EMPLOYEE.EMP_NO <> '' " + QueryString + @"
     GROUP BY 
         PERIOD ";
            Dictionary<string, object> parm = new Dictionary<string, object>();
            parm.Add("PERIOD", Period);
            parm.Add("CYCLE", Cycle);
            bool result = DB.FillTable(strSQL, false, ref dt, parm);
            if (!result)
            {
                this.sErrMsg = this.DB.ErrMsg;
                return null;
            }
            return dt;
        }
        #endregion

}
}
