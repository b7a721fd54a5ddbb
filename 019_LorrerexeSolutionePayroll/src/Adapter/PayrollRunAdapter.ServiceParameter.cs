/*
 * Copies an employee's staged payroll transactions into the live transaction table, stores and
 * reads per-user payroll service requests and batch queries, and finds and clears employees whose
 * payroll rows fall after their last payment period. All methods go through the shared DB helper,
 * keying their parameters with DB.GetParamSyntax(). On failure most methods copy DB.ErrMsg into
 * ErrMsg and return false. SetDataToP_Htrx and DeleteIncorrectPayrollEmployee each send several
 * statements in one batch, so statement order decides what is removed before what is copied or
 * audited. GetIncorrectPayrollEmployee depends on GetPeriodByYear for the start and end dates of
 * each pay group's periods.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using System.Data;using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollRunAdapter : Lorrerex.eSolution.Class.BasePage
    {
        /// <summary>
        /// Replaces the employee's P_HTRX rows for PERIOD with the staged rows from P_HTRX_TRAX,
        /// and also carries over the previous period's attendance-type rows. It runs three batches
        /// in a fixed order: delete live rows, copy staged rows, then clear staging. TRANSACTION is
        /// passed through to DB with each batch.
        /// </summary>
        public void SetDataToP_Htrx(string EMPCODE, string PERIOD, bool TRANSACTION)
        {
            // The previous period from GetLastPeriod is used only for the ABSENT, NPL_HOUR,
            // NPL_DAY, OVERTIME and RESTDAY rows.
            string LASTPERIOD = GetLastPeriod(PERIOD);
            Dictionary<string, object> dTramP = new Dictionary<string, object>();
            dTramP.Add(DB.GetParamSyntax() + "PERIOD", PERIOD);
            dTramP.Add(DB.GetParamSyntax() + "LASTPERIOD", LASTPERIOD);
            dTramP.Add(DB.GetParamSyntax() + "EMPCODE", EMPCODE);

            // Deleting before inserting means a rerun for the same employee and period replaces
            // rows instead of doubling them. For the last period only the five attendance types
            // are removed, so other transactions already posted there are kept.
            string sQueryP = @"DELETE FROM P_HTRX WHERE PERIOD=@PERIOD AND EMPCODE=@EMPCODE; 
 DELETE FROM P_HTRX WHERE PERIOD=@LASTPERIOD AND EMPCODE=@EMPCODE 
 AND TRANSTYPE IN('ABSENT','NPL_HOUR','NPL_DAY','OVERTIME','RESTDAY');";
            DB.ExecuteNonQuery(sQueryP, TRANSACTION, dTramP);

            // Both inserts list the same columns in the same order on each side. A column added to
            // P_HTRX must be added to all four lists. The second insert uses the same
            // attendance-type filter as the second delete above.
            sQueryP = @"INSERT INTO P_HTRX ( 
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
            DB.ExecuteNonQuery(sQueryP, TRANSACTION, dTramP);            

            // Runs only after the copy, so the staged rows are gone once they are live. For
            // LASTPERIOD every staged row for the employee is deleted, including types the insert
            // did not copy.
            sQueryP = @"DELETE FROM P_HTRX_TRAX WHERE EMPCODE=@EMPCODE  AND (PERIOD=@PERIOD OR PERIOD=@LASTPERIOD); ";
            DB.ExecuteNonQuery(sQueryP, TRANSACTION, dTramP);
        }

        /// <summary>
        /// Counts P_HTRX rows for the period and cycle whose TRIAL_RUN is 'F'. Any exception is
        /// swallowed and reported as -1, so callers must read a negative value as a failed query
        /// rather than as zero rows.
        /// </summary>
        public int IsAlreadyHasTrialRun(bool bWithTrans, string sPeriod, string sCycle)
        {
            int count = 0;
            try
            {
                Dictionary<string, object> dParamsPeriod = new Dictionary<string, object>();
                dParamsPeriod.Add("TRIAL_RUN", "F");
                dParamsPeriod.Add("PERIOD", sPeriod);
                dParamsPeriod.Add("CYCLE", sCycle);
                string sBQuery = @"SELECT COUNT(ID) FROM P_HTRX WHERE TRIAL_RUN='F' AND PERIOD=" + DB.GetParamSyntax() + @"PERIOD AND CYCLE=" + DB.GetParamSyntax() + @"CYCLE; ";
                DB.ExecuteScalar(sBQuery, bWithTrans, ref count, dParamsPeriod);
            }
            catch
            {
                count = -1;
            }

            return count;
        }

        /// <summary>
        /// Get the payroll service parameter
        /// </summary>
        public bool GetPayrollServiceParameterByUserIDPeriodCycle(bool bWithTrans, ref DataTable dtResults, string UserID, string Period, string Cycle)
        {
            // dtResults is always replaced by a new table first, so after a failure the caller
            // holds an empty table, not its earlier contents. Null UserID, Period or Cycle throws
            // on Trim before any query runs.
            dtResults = new DataTable();
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            dParams.Add(DB.GetParamSyntax() + "USERID", UserID.Trim());
            dParams.Add(DB.GetParamSyntax() + "PERIOD", Period.Trim());
            dParams.Add(DB.GetParamSyntax() + "CYCLE", Cycle.Trim());
            string q = @"SELECT * FROM PAYROLL_SERVICE WHERE PERIOD=" + DB.GetParamSyntax() + "PERIOD AND USERID=" + DB.GetParamSyntax() + "USERID AND CYCLE=" + DB.GetParamSyntax() + "CYCLE;";

            if (!DB.FillTable(q, bWithTrans, ref dtResults, dParams))
            {
                ErrMsg = DB.ErrMsg;
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Insert details into PAYROLL_SERVICE table
        /// </summary>
        /// <param name="dParams"></param>
        /// <returns>Boolean</returns>
        public bool InsertServiceParameter(Dictionary<string, object> dParams)
        {
            // Delete-then-insert replaces any existing row for the same user, period and cycle.
            // dParams must already hold prefixed keys for USERID, PERIOD and CYCLE, plus every
            // insert column. Both statements run with the transaction flag false, so if the insert
            // fails the old row is already deleted.
            string q = "DELETE FROM PAYROLL_SERVICE WHERE USERID=" + DB.GetParamSyntax() + "USERID AND PERIOD=" + DB.GetParamSyntax() + "PERIOD AND CYCLE=" + DB.GetParamSyntax() + "CYCLE";

            if (!DB.ExecuteNonQuery(q, false, dParams))
            {
                ErrMsg = DB.ErrMsg;
                return false;
            }
            else
            {
                // Sixteen columns are inserted, and the caller's dictionary must supply a value
                // for each of the sixteen parameter names.
                q = @"INSERT INTO PAYROLL_SERVICE 
 (USERID,PERIOD,CYCLE,QUERY,XQUERY,UQUERY,BATCH_CODE,START_TIME,END_TIME,PROCESS_TYPE,LOG_MESSAGE,SEND_EMAIL,INTERVAL_TIME,INTERVAL_TYPE,PROGRESS,IS_SERVICE_REQUEST)
 VALUES 
 (" + DB.GetParamSyntax() + "USERID," + DB.GetParamSyntax() + "PERIOD," + DB.GetParamSyntax() + @"CYCLE,
 " + DB.GetParamSyntax() + "QUERY," + DB.GetParamSyntax() + "XQUERY," + DB.GetParamSyntax() + "UQUERY," + DB.GetParamSyntax() + @"BATCH_CODE," + DB.GetParamSyntax() + @"START_TIME,
" + DB.GetParamSyntax() + @"END_TIME," + DB.GetParamSyntax() + "PROCESS_TYPE," + DB.GetParamSyntax() + @"LOG_MESSAGE,
" + DB.GetParamSyntax() + @"SEND_EMAIL," + DB.GetParamSyntax() + @"INTERVAL_TIME," + DB.GetParamSyntax() + @"INTERVAL_TYPE,
" + DB.GetParamSyntax() + "PROGRESS," + DB.GetParamSyntax() + "IS_SERVICE_REQUEST)";

                if (!DB.ExecuteNonQuery(q, false, dParams))
                {
                    ErrMsg = DB.ErrMsg;
                    return false;
                }
                else
                    return true;
            }
        }

        /// <summary>
        /// Get base Query
        /// </summary>
        /// <param name="BatchGroup"></param>
        /// <param name="Period"></param>
        /// <param name="Cycle"></param>
        /// <param name="BQuery"></param>
        /// <returns>Boolean</returns>
        public bool GetBQuery(string BatchGroup, string Period, string Cycle, ref string BQuery)
        {
            // Reads QUERY_DATA from the BATCH row matching period, cycle and batch group. If no
            // row matches, it still returns true and leaves BQuery as it was, so callers should
            // initialise it.
            DataTable dtTemp = new DataTable();
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            dParams.Add(DB.GetParamSyntax() + "BATCH_GROUP", BatchGroup.Trim());
            dParams.Add(DB.GetParamSyntax() + "PERIOD", Period.Trim());
            dParams.Add(DB.GetParamSyntax() + "CYCLE", Cycle.Trim());

            string q = "SELECT * FROM BATCH WHERE PERIOD = " + DB.GetParamSyntax() + "PERIOD AND CYCLE = " + DB.GetParamSyntax() + @"CYCLE AND BATCH_GROUP = " + DB.GetParamSyntax() + @"BATCH_GROUP;";

            if (!DB.FillTable(q, false, ref dtTemp, dParams))
            {
                ErrMsg = DB.ErrMsg;
                return false;
            }
            else
            {
                // When several rows match, only the first row in the returned order is used.
                if (dtTemp != null && dtTemp.Rows.Count > 0)
                    BQuery = dtTemp.Rows[0]["QUERY_DATA"].ToString().Trim();
                return true;
            }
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
            // Builds the result in three stages. First it finds employees with YTDEMPL rows in
            // periods after the month of their last payment. Next it adds new non-weekly joiners
            // whose pay starts after this period, flagged NOPAY 'T'. Last it removes rows whose
            // last payment date lies inside that pay group's own period range. ForLastPayment and
            // Nopayment are pasted into the SQL as they are, so each must be empty or start with
            // AND.
            dt = new DataTable();

            DataTable dtTemp = new DataTable();
            DataTable dtTemp2 = new DataTable();



            string sCycle_all = string.Empty;
            Dictionary<string, object> dParams = new Dictionary<string, object>();
            dParams.Add(DB.GetParamSyntax() + "BATCH_GROUP", BatchGroup.Trim());
            dParams.Add(DB.GetParamSyntax() + "PERIOD", Period.Trim());

            // Style 120 begins with the four-digit year and style 101 with the two-digit month, so
            // together they form a yyyymm period. For example, a last payment in month 05 of year
            // Y gives 'Y05', and only later periods qualify. The comparison is textual, so periods
            // must use the same yyyymm form.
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

            // These rows carry PAY_GROUP, PERIOD and LAST_PAYMENT_DATE, which the final filtering
            // pass below relies on.
            if (!DB.FillTable(q, bTrans, ref dt, dParams))
            {
                ErrMsg = DB.ErrMsg;
                return false;
            }
            else
            {
                // Lists every employee with a YTDEMPL row in exactly this period, narrowed by
                // Nopayment. These are the candidates for the new-joiner no-pay check.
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
                    // Rows from the first query leave NOPAY null. Only rows merged in from the
                    // new-joiner check set it to 'T'.
                    dt.Columns.Add(new DataColumn("NOPAY", typeof(string)));

                    DataTable dtTemp3 = new DataTable();

                    DataTable dtEmployeeNew = new DataTable();
                    DateTime START_DATE = new DateTime();
                    DateTime END_DATE = new DateTime();


                    // Substring(0, 4) takes the year from a yyyymm period, and a Period shorter
                    // than four characters throws. On failure this returns false without setting
                    // ErrMsg here.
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
                                // A DBNull hire date makes Convert.ToDateTime throw, ending the
                                // method with an exception rather than a false return.
                                HIRED_DATE = Convert.ToDateTime(dtTemp2.Rows[i]["HIRED_DATE"]);
                                // Employees in the WEEKLY pay group are not checked for no-pay.
                                if (PAY_GROUP.ToUpper().Trim() == "WEEKLY")
                                {
                                }
                                else
                                {
                                    DataRow[] dr = dtEmployeeNew.Select("PAY_GROUP='" + PAY_GROUP + "' AND PERIOD='" + Period + "'");
                                    int j = 0;


                                    if (dr != null && dr.Length > 0)
                                    {

                                        // Uses the first period row found for this pay group and
                                        // period as the date range.
                                        START_DATE = Convert.ToDateTime(dr[j]["START_DATE"]);
                                        END_DATE = Convert.ToDateTime(dr[j]["END_DATE"]);
                                        _EMP_PROS oEmpPros = new _EMP_PROS(CONNECTIONS, TRANSACTIONS);
                                        // CODE, PROGRESSION_DATE and PAY_EFFECTIVE_DATE are
                                        // compared only when LoadNearest succeeds for this
                                        // employee and START_DATE.
                                        if (oEmpPros.LoadNearest(EMP_NO, START_DATE))
                                        {
                                            oEmpPros.Rewind();

                                            // The hire-date part reduces to HIRED_DATE >=
                                            // START_DATE. For example, with a period covering days
                                            // 1 to 31, a hire on day 20 with an FSTART or FJOIN
                                            // record dated day 20 and pay effective in the next
                                            // period is flagged.
                                            if (((HIRED_DATE >= START_DATE && HIRED_DATE <= END_DATE) || HIRED_DATE > END_DATE) && (oEmpPros.CODE.Trim() == "FSTART" || oEmpPros.CODE.Trim() == "FJOIN") && oEmpPros.PROGRESSION_DATE == HIRED_DATE && oEmpPros.PAY_EFFECTIVE_DATE > END_DATE)
                                            {
                                                // dParams is rebuilt with EMP_NO because both outer
                                                // queries have already run and no longer need it.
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
                                                        // Marks every fetched row as no-pay, so callers can
                                                        // tell these rows apart from rows found by the
                                                        // last-payment check.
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
                            // Walks backwards so that deleting rows does not shift the ones still
                            // to visit. Each pass looks up the current row's pay-group period and
                            // deletes every row whose last payment falls inside that range, since
                            // those employees were paid within the period.
                            for (int k = dt.Rows.Count - 1; k >= 0; k--)
                            {
                                // One pass can delete several rows, so after AcceptChanges the
                                // index may point past the end and is skipped.
                                if (k >= dt.Rows.Count) continue;
                                // Rows added by the new-joiner query have no PAY_GROUP value, so
                                // they read as empty, find no matching period and are never
                                // removed by this pass.
                                PAY_GROUP = dt.Rows[k]["PAY_GROUP"].ToString().Trim();
                                PERIOD = dt.Rows[k]["PERIOD"].ToString().Trim();
                                DataRow[] dr = dtEmployeeNew.Select("PAY_GROUP='" + PAY_GROUP + "' AND PERIOD = '" + PERIOD + "'");
                                if (dr != null && dr.Length > 0)
                                {
                                    START_DATE = Convert.ToDateTime(dr[0]["START_DATE"]);
                                    END_DATE = Convert.ToDateTime(dr[0]["END_DATE"]);
                                    // Both bounds are inclusive and formatted as yyyy-MM-dd. The
                                    // filter also pins PERIOD and PAY_GROUP, so rows of other
                                    // groups with the same dates survive.
                                    dView.RowFilter = " LAST_PAYMENT_DATE >= '" + START_DATE.ToString("yyyy-MM-dd") + "' AND LAST_PAYMENT_DATE <= '" + END_DATE.ToString("yyyy-MM-dd") + "' AND PERIOD='" + PERIOD + "' AND PAY_GROUP='" + PAY_GROUP + "'";
                                    foreach (DataRowView dv in dView)
                                    {
                                        dv.Delete();
                                    }
                                    // Accepting changes physically removes the deleted rows, so
                                    // Rows.Count and later indexes reflect the removals.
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

        /// <summary>
        /// Delete from P_HTRX, BANKTRX and YtDEmpl
        /// </summary>
        /// <param name="EmpNo"></param>
        /// <param name="Period"></param>
        /// <param name="Cycle"></param>
        /// <returns>Boolean</returns>
        public bool DeleteIncorrectPayrollEmployee(string EmpNo, string Period, string Cycle, string BatchGroup, bool bTrans)
        {
            // Clears one employee's payroll for the period and cycle. It removes the P_HTRX rows
            // (limited to BatchGroup), the BANKTRX rows and the YTDEMPL rows. It also blanks the
            // pay period and cycle on leave and medical records so those records are no longer
            // tied to this period.
            Dictionary<string, object> dParams = new Dictionary<string, object>();

            dParams.Add(DB.GetParamSyntax() + "BATCH_GROUP", BatchGroup.Trim());
            dParams.Add(DB.GetParamSyntax() + "EMP_NO", EmpNo.Trim());
            dParams.Add(DB.GetParamSyntax() + "PERIOD", Period.Trim());
            dParams.Add(DB.GetParamSyntax() + "CYCLE", Cycle.Trim());

            string q = @"DELETE FROM P_HTRX  WHERE PERIOD=" + DB.GetParamSyntax() + @"PERIOD AND CYCLE=" + DB.GetParamSyntax() + @"CYCLE AND BATCH_GROUP=" + DB.GetParamSyntax() + @"BATCH_GROUP AND EMPCODE=" + DB.GetParamSyntax() + @"EMP_NO;
";
            q += "DELETE FROM BANKTRX  WHERE PERIOD=" + DB.GetParamSyntax() + @"PERIOD AND CYCLE=" + DB.GetParamSyntax() + @"CYCLE AND EMP_NO=" + DB.GetParamSyntax() + @"EMP_NO;
";
            q += "DELETE FROM YTDEMPL  WHERE PERIOD=" + DB.GetParamSyntax() + @"PERIOD AND CYCLE=" + DB.GetParamSyntax() + @"CYCLE AND EMP_CODE=" + DB.GetParamSyntax() + @"EMP_NO;
";
            q += "UPDATE LEAV_TRX SET PAY_CYCLE='', PAY_PERIOD='' WHERE PAY_PERIOD=" + DB.GetParamSyntax() + @"PERIOD AND CYCLE=" + DB.GetParamSyntax() + @"CYCLE AND EMPCODE =" + DB.GetParamSyntax() + @"EMP_NO;
";
            q += "UPDATE MEDICAL SET CYCLE='', PERIOD_TO_TRANSFER='' WHERE PERIOD_TO_TRANSFER=" + DB.GetParamSyntax() + @"PERIOD AND CYCLE=" + DB.GetParamSyntax() + @"CYCLE AND EMPCODE =" + DB.GetParamSyntax() + @"EMP_NO;
";

            // All five statements go in one batch through bTrans. The audit below is written only
            // if the batch succeeds.
            if (!DB.ExecuteNonQuery(q, bTrans, dParams))
            {
                ErrMsg = DB.ErrMsg;
                return false;
            }
            else
            {


                // The audit record takes its period and cycle from the login session, not from the
                // Period and Cycle arguments, and is written with the transaction flag false.
                AuditDAL AuditDAL = new AuditDAL();
                Audit objAudit = new Audit();
                objAudit.TableName = "P_HTRX";
                objAudit.FieldName = "";
                objAudit.User.UserID = EPayrollSession.sUserId;
                objAudit.TranStamp = DateTime.Now;
                objAudit.Operation = "Clear";
                objAudit.Empno = EmpNo;
                objAudit.Otherdesciption = "Clear Incorrect payroll";
                objAudit.Period.Value = Lorrerex.WebUtil.LoginSession.Period;
                objAudit.Cycle.Code = Lorrerex.WebUtil.LoginSession.Cycle;
                objAudit.TransID = 0;
                AuditDAL.InsertWithEmpNo(objAudit, DB, false);
                return true;
            }
        }

        /// <summary>
        /// Fills an Audit from the arguments and writes it through InsertWithEmpNo with the
        /// transaction flag false. It always returns an empty string.
        /// </summary>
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
    }
}
