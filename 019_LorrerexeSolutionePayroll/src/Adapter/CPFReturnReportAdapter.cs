/*
 * Builds the data and the submission text for CPF return reports from payroll history.
 * GetCPFReturn and GetCPFReturn_L run one query per employment-status group into the dtACTIVE_EMP,
 * dtRESIGNED_EMP and dtNEWHIRED_EMP tables of the DbConnect data set. A fixed chain of helpers
 * then moves employees between those tables by their hire, termination and last-payment months,
 * while GenerateEmployeeStatus rewrites the EMPSERV statuses those queries filter on. Query text
 * is assembled in the shared sSQL field together with filter fields taken from the session, so
 * each builder has to run right before the OpenTable call that reads sSQL. ProcessMsoMediSave and
 * ProcessMsoPATMediSave instead build submission text by appending fixed-width lines to
 * FileWriterProcess, with counters and running totals such as totRec, ctInit and totAmtPaid
 * carried in fields from one line writer to the next.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;
using EMSGlobal = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal;



namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using ReportEngine = Lorrerex.eSolution.ePayroll.Adapters.ReportEngine;
    /// <summary>
    /// Holds per-run state in instance fields: query fragments read from the session, the shared
    /// sSQL text, the output text and counters of the file writers, and the dtMiscEmpNo list.
    /// Reusing an instance carries FileWriterProcess, ctInit and dtMiscEmpNo over, because the
    /// methods here either never reset them or only replace them under some conditions.
    /// </summary>
    public class CPFReturnReportAdapter
    {            
       
        
        #region Class Field
        /// <summary>
        /// Field copy of the return type read by the file writers. ProcessMsoPATMediSave sets it to
        /// MSO, and GetAmount, GetAmount3, doMOA, doMOA3, doQTY and GenCPFReturnDetail branch on
        /// it. Methods that take a CPF_TYPE parameter use that parameter, not this field.
        /// </summary>
        protected string CPF_TYPE;
        /// <summary>
        /// Output text of both file builders. Every writer appends to it and nothing in this class
        /// clears it, so a second run on the same instance starts with the first run's text.
        /// </summary>
        protected string FileWriterProcess;
        /// <summary>
        /// Count of segment lines written so far. Each writer adds a CRLF before its line only when
        /// this is above zero, so segments are separated with no leading or trailing line break.
        /// </summary>
        protected int ctInit = 0;
        /// <summary>
        /// String copies of the decimal inputs to ProcessMsoPATMediSave. doMOA and GetAmount parse
        /// them back with Convert.ToDecimal, so they must hold numeric text before those run. Both
        /// FWL fields come from interestFWL and both CPF fields come from interestCpf.
        /// </summary>
        protected string sWebNumAddFWLValue;
        protected string sWebNumCommFactorValue;
        protected string sWebNumInterestFWLValue;
        protected string sWebNumInterestCPFContValue;
        protected string sWebNumFWLLateValue;
        protected string sWebNumCPFLateValue;
        /// <summary>
        /// Advice code used by doREF; only its first two characters are written.
        /// </summary>
        protected string sWebNumAdviseCodeValue;
        /// <summary>
        /// Text form of the chest factor; ProcessMsoPATMediSave parses it into nFactor.
        /// </summary>
        protected string sWebNumChestFactorValue;
        /// <summary>
        /// When true, GetAmount leaves the AV7 amount empty, so that segment is not written.
        /// </summary>
        protected bool isExcludeFWL;
        /// <summary>
        /// Date identifier chosen by the caller. It is copied to cDateIdentifier, which selects the
        /// date layout in getCPFLineDate.
        /// </summary>
        protected string sddlDateID;
        /// <summary>
        /// Qualifier of the MOA segment being built. ProcessMoa and processMOA3 set it just before
        /// WriteMoa or WriteMOA3 run, and GetAmount or GetAmount3 read it to choose the amount.
        /// </summary>
        protected string MonetaryQualifier;
        /// <summary>
        /// Amount text of the last MOA or QTY value built. GetNoDonor sets it, and WriteDoQty
        /// writes its QTY line only when the value is not empty.
        /// </summary>
        protected string ctrlVal;
        protected bool isWrite;
        /// <summary>
        /// Qualifier of the QTY segment. DoQty sets it before WriteDoQty and GetNoDonor read it.
        /// </summary>
        protected string QuantityQualifier;
        protected string ctrVal;
        #endregion Class Field


        #region Class Property
        //Error Message
       
        protected string sErrMsg;            
        /// <summary>
        /// Last error text, set from DbConn.ErrMsg or from an exception after a failed step. Some
        /// paths write the backing sErrMsg directly, so both names refer to the same value.
        /// </summary>
        public string ErrMsg
        {
            get
            {
                return sErrMsg;
            }
            set
            {
                sErrMsg = value;
            }
        }        
        
        /// <summary>
        /// Employees whose INC_DATE falls in the process period, as found by OverrideFromMisc.
        /// SetTempToPermanet and SetTempToPermanet_L skip these employees, so the status taken from
        /// their misc info is not overwritten with AC. The backing field starts as an empty table
        /// and is replaced only when OverrideFromMisc finds rows.
        /// </summary>
        public DataTable dtMiscEmpNo
        {
            get
            {
                return _dtMiscEmpNo;
            }
            set
            {
                _dtMiscEmpNo = value;
            }
        }
        #endregion

        #region Procedures

        /// <summary>
        /// Returns the employee amount column name: MULTI multi-currency mode reads the converted
        /// CV_ column. Callers wrap the name with Query.Decrypt to form the SQL expression.
        /// </summary>
        protected string GetAMT_EE()
        {
            if (EPayrollSession.sMultiCurrency == "MULTI")
                return "CV_AMT_EE";
            else
                return "AMT_EE";
        }

        /// <summary>
        /// Employer counterpart of GetAMT_EE; it picks CV_AMT_ER in MULTI mode.
        /// </summary>
        protected string GetAMT_ER()
        {
            if (EPayrollSession.sMultiCurrency == "MULTI")
                return "CV_AMT_ER";
            else
                return "AMT_ER";
        }

        /// <summary>
        /// Rewrites the EMPSERV status of each employee for the period in a fixed order: two stored
        /// procedures, then ForcedToResigned, ForcedToTD and finally OverrideFromMisc, so the
        /// misc-info codes override the forced statuses. The first failing step stops the chain and
        /// returns false with its message in ErrMsg. An exception stores its text in DbConn.ErrMsg
        /// instead.
        /// </summary>
        public bool GenerateEmployeeStatus(ref DbConnect DbConn, string sPeriod, string sCpfReferenceNo, string sType)
        {
            try
            {
                #region Update Statutatory Status for each employee
                // CommandTimeout is set to zero on both commands, which lets them run without a
                // time limit.
                SqlCommand sqlCmd = new SqlCommand("SP_REUPDATE_EMP_STATUS_EMPSERV_TBL", DbConn.GetDbConnObj<SqlConnection>());
                sqlCmd.CommandType = CommandType.StoredProcedure;
                sqlCmd.Parameters.AddWithValue("@PERIOD", sPeriod);
                sqlCmd.Parameters.AddWithValue("@CPFREFERENCE", sCpfReferenceNo);
                sqlCmd.Parameters.AddWithValue("@TYPE", sType);
                sqlCmd.CommandTimeout = 0;
                sqlCmd.ExecuteNonQuery();
                // Runs after the status refresh and takes only the period as its parameter.
                sqlCmd = new SqlCommand("SP_GET_EMPLOYEE_STATUS_LASTPAYMENTDATE", DbConn.GetDbConnObj<SqlConnection>());
                sqlCmd.CommandType = CommandType.StoredProcedure;
                sqlCmd.Parameters.AddWithValue("@PERIOD", sPeriod);
                sqlCmd.CommandTimeout = 0;
                sqlCmd.ExecuteNonQuery();
                // Employees with no real last payment date who are hired in the month after the
                // period are set to TD.
                bool sRes = ForcedToResigned(ref DbConn, sPeriod);
                if (!sRes)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return sRes;
                }
                //Forced to TD where LAST_PAYMENT_DATE < Current Process Period
                sRes = ForcedToTD(ref DbConn,sPeriod, sCpfReferenceNo);
                if (!sRes)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return sRes;
                }
                // An empty CPF reference is passed. OverrideFromMisc does not filter by reference,
                // so every employee with an INC_DATE in the period is considered.
                sRes = OverrideFromMisc(ref DbConn, sPeriod, "");
                if (!sRes)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return sRes;
                }
                return true;
                #endregion
            }
            catch (Exception ex)
            {
                // Exceptions go to DbConn.ErrMsg, not to ErrMsg, so callers read the message from
                // the connection.
                DbConn.ErrMsg = ex.ToString();
                return false;
            }
        }

        /// <summary>
        /// Adds to dtRESIGNED_EMP the employees who received their last pay in the previous period
        /// and are TD or RE now, with their previous-period details. It then removes from that
        /// table anyone already in dtNEWHIRED_EMP. It expects the three status tables to be filled
        /// already, as GetCPFReturn and GetCPFReturn_L do before calling it.
        /// </summary>
        public bool GetDataAfterLastPayment(ref DbConnect DbConn, string sPeriod, string Type, string Selection, string CPF_TYPE)
        {
            bool sRes = false;
            // Previous period in yyyymm form; for example 202401 gives 202312. The candidates and
            // their payroll rows are taken from that month.
            string sPreOne = GetPrePeriod(sPeriod);
            DataTable dtRESIGNED_EMP = new DataTable();
            string sNoRecordsCheckRS = string.Empty;
            //Nett Wages
            sHideWageType = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            sXQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            sUQuery = adtEmsGlobal.EmsGlobalQuery();
            // The sort order comes from the session when it is present; otherwise sSortedBy keeps
            // whatever an earlier call set.
            if (HttpContext.Current.Session["sortedby"] != null)
            {
                sSortedBy = (string)HttpContext.Current.Session["sortedby"];
            }

            // Inner list of employee numbers. CONVERT(CHAR(4), d, 120) yields the year and
            // CONVERT(CHAR(2), d, 101) the month, so each pair forms yyyymm: 2024-03-15 becomes
            // 202403. An employee qualifies when last paid in the previous month, hired and
            // terminated in different months, not last paid in the termination month, and TD or RE
            // for the current period.
            sNoRecordsCheckRS = "SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE,COMPANIES,EMPSERV WHERE " +
                 "\r\n (CONVERT(CHAR(4), LAST_PAYMENT_DATE, 120) + CONVERT(CHAR(2), LAST_PAYMENT_DATE, 101)) = '" + sPreOne + "'" +
                 "\r\n AND (CONVERT(CHAR(4), HIRED_DATE, 120) + CONVERT(CHAR(2), HIRED_DATE, 101)<> CONVERT(CHAR(4), TERMINATION_DATE, 120) + CONVERT(CHAR(2), TERMINATION_DATE, 101))" +
                 "\r\n AND (CONVERT(CHAR(4), LAST_PAYMENT_DATE, 120) + CONVERT(CHAR(2), LAST_PAYMENT_DATE, 101)<> CONVERT(CHAR(4), TERMINATION_DATE, 120) + CONVERT(CHAR(2), TERMINATION_DATE, 101))" +
                 "\r\n AND (EMPSERV.EMP_STATUS = 'TD' OR EMPSERV.EMP_STATUS = 'RE') AND EMPSERV.PERIOD = '" + sPeriod + "'" +
                 "\r\n AND EMPSERV.EMP_NO = EMPLOYEE.EMP_NO" +
                 "\r\n AND EMPLOYEE.COMPANY_CODE = COMPANIES.COMPANYCODE";
            // With wage type Q, employees matched by the session's WQuery fragment are excluded
            // from the list.
            if (sHideWageType == "Q")
            {
                sNoRecordsCheckRS = sNoRecordsCheckRS + "  AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + WQuery + ")";
            }
            // sXQuery and sUQuery are appended directly after the EMP_NO test, so each fragment
            // has to begin with its own connector.
            sNoRecordsCheckRS = sNoRecordsCheckRS + " AND EMPLOYEE.EMP_NO <>'' " + sXQuery + sUQuery;


            // Outer query: one row per employee from the previous period's non-trial payroll,
            // limited to employees with a fund account and a fund levy other than NONE who are in
            // the list above. LAST_PAYMENT_DATE is returned as TERMINATION_DATE, so these rows
            // match the columns of the other status tables.
            sSQL = "\r\n SELECT P_HTRX.EMPCODE,EMPLOYEE.EMP_NAME,EMPLOYEE.FUND_AC_NO,dbo.udf_GetTokenString(EMPLOYEE.FUND_AC_NO)HASH_FUN_AC, \r\n"
                     + " EMPLOYEE.LAST_PAYMENT_DATE AS TERMINATION_DATE \r\n"
                        + " FROM P_HTRX, EMPLOYEE  WHERE P_HTRX.PERIOD = '" + sPreOne + "' ";
                        // COM filters by company; any other Type filters by CPF reference number.
                        sSQL += Type == "COM" ? " and P_HTRX.COMPANY='" + Selection + "'" : " and P_HTRX.CPFREFERENCE='" + Selection + "' ";
                        // VOLUNTARY keeps only VOLCPF rows with a non-zero amount, and MSO keeps
                        // only ANLV_BAL rows. VOLUNTARY also gets no ORDER BY.
                        sSQL += "\r\n AND (P_HTRX.TRIAL_RUN <>'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n"
                        + "  AND (FUND_AC_NO <> '' AND FUND_AC_NO IS NOT NULL) AND (FUND_LEVY <>'NONE' AND FUND_LEVY <>'') \r\n"
                        + "  AND EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND EMPLOYEE.EMP_NO IN (" + sNoRecordsCheckRS + ")\r\n"
                        + "  " + (CPF_TYPE == "VOLUNTARY" ? " AND PAYCODE='VOLCPF' and (AMT_EE<>0 OR AMT_ER<>0)" : CPF_TYPE == "MSO" ? " AND PAYCODE='ANLV_BAL' and (AMT_EE<>0 OR AMT_ER<>0)" : "") + "\r\n"
                        + "  GROUP BY P_HTRX.PERIOD,P_HTRX.EMPCODE,P_HTRX.TRIAL_RUN,EMPLOYEE.EMP_NAME,EMPLOYEE.FUND_AC_NO,LAST_PAYMENT_DATE " + (CPF_TYPE == "VOLUNTARY" ? "" : "\r\n ORDER BY " + sSortedBy);

            // The four amount columns are added before the fill with a default of 0. The query
            // does not return them, so these rows carry zero amounts alongside active rows that
            // have real totals.
            dtRESIGNED_EMP.Columns.Add("TOTAL_CONTRIBUTION", typeof(double));
            dtRESIGNED_EMP.Columns.Add("TOTAL_WAGES", typeof(double));
            dtRESIGNED_EMP.Columns.Add("ORDINARY_WAGES", typeof(double));
            dtRESIGNED_EMP.Columns.Add("ADDITIONAL_WAGES", typeof(double));
            dtRESIGNED_EMP.Columns["TOTAL_CONTRIBUTION"].DefaultValue = 0;
            dtRESIGNED_EMP.Columns["TOTAL_WAGES"].DefaultValue = 0;
            dtRESIGNED_EMP.Columns["ORDINARY_WAGES"].DefaultValue = 0;
            dtRESIGNED_EMP.Columns["ADDITIONAL_WAGES"].DefaultValue = 0;

            // On failure the connection's message is copied and false is returned, and the shared
            // tables are left untouched.
            sRes = DbConn.OpenTable(sSQL, ref dtRESIGNED_EMP);

            if (!sRes)
            {
                sErrMsg = DbConn.ErrMsg;
                return sRes;
            }
            else
            {
                DataTable dtTempRESIGNED_EMP = null;
                DataTable dtNewHiredEmployee, dtResignedEmployee;

                if (dtRESIGNED_EMP != null && dtRESIGNED_EMP.Rows.Count > 0)
                {
                    // For every fetched employee, existing rows with the same EMPCODE are deleted
                    // from the shared dtRESIGNED_EMP, so the merge below lists no one twice.
                    for (int o = 0; o < dtRESIGNED_EMP.Rows.Count; o++)
                    {
                        // The shared table is looked up on each pass; the loop expects
                        // dtRESIGNED_EMP to exist in the data set once rows have been fetched.
                        dtTempRESIGNED_EMP = DbConn.dbDataSet.Tables["dtRESIGNED_EMP"];
                        DataRow[] diRows = dtTempRESIGNED_EMP.Select("EMPCODE IN ('" + dtRESIGNED_EMP.Rows[o]["EMPCODE"].ToString() + "')");
                        foreach (DataRow diRow in diRows)
                        {
                            diRow.Delete();
                        }
                    }
                    // AcceptChanges removes the rows marked as deleted, so they do not remain as
                    // Deleted rows during the merge.
                    dtTempRESIGNED_EMP.AcceptChanges();
                }

                if (DbConn.dbDataSet.Tables["dtRESIGNED_EMP"] == null)
                {
                    dtRESIGNED_EMP.TableName = "dtRESIGNED_EMP";
                }
                else
                {
                    // Merge matches rows by primary key when the table has one and otherwise
                    // appends them, which is why duplicates were removed first.
                    DbConn.dbDataSet.Tables["dtRESIGNED_EMP"].Merge(dtRESIGNED_EMP);
                }

                // Second pass: anyone present in dtNEWHIRED_EMP is removed from dtRESIGNED_EMP, so
                // an employee hired in the period is reported only as new.
                dtNewHiredEmployee = DbConn.dbDataSet.Tables["dtNEWHIRED_EMP"];
                dtResignedEmployee = null;
                // Runs only when this call fetched rows; otherwise the resigned table is left as
                // it was.
                if (dtNewHiredEmployee != null && dtRESIGNED_EMP.Rows.Count > 0)
                {
                    for (int p = 0; p < dtNewHiredEmployee.Rows.Count; p++)
                    {
                        dtResignedEmployee = DbConn.dbDataSet.Tables["dtRESIGNED_EMP"];
                        DataRow[] diRows = dtResignedEmployee.Select("EMPCODE IN ('" + dtNewHiredEmployee.Rows[p]["EMPCODE"].ToString() + "')");
                        foreach (DataRow diRow in diRows)
                        {
                            diRow.Delete();
                        }
                    }
                    // AcceptChanges runs only while the resigned table still has rows, and removes
                    // the ones just deleted.
                    if (dtResignedEmployee != null && dtResignedEmployee.Rows.Count > 0)
                        dtResignedEmployee.AcceptChanges();
                }
                return sRes;
            }

        }

        /// <summary>
        /// Adds to dtRESIGNED_EMP the employees who were hired, terminated and last paid within one
        /// month, where that month is the previous period and they have non-trial WAGES rows then.
        /// Unlike GetDataAfterLastPayment, it does not remove existing rows for the same employees
        /// before the merge.
        /// </summary>
        public bool SetStatusWithSameMonth(ref DbConnect DbConn, string sPeriod, string Type, string Selection, string CPF_TYPE)
        {
            bool sRes = false;
            string sPreOne = GetPrePeriod(sPeriod);
            DataTable dtRESIGNED_EMP = new DataTable();
            string sNoRecordsCheckRS = string.Empty;
            //Nett Wages
            sHideWageType = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            sXQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            sUQuery = adtEmsGlobal.EmsGlobalQuery();
            if (HttpContext.Current.Session["sortedby"] != null)
            {
                sSortedBy = (string)HttpContext.Current.Session["sortedby"];
            }

            // Hire, termination and last-payment months must all be equal, and equal to the
            // previous period. For example, hired 2024-02-03, terminated 2024-02-20 and last paid
            // 2024-02-29 all give 202402, which matches a 202403 run.
            sNoRecordsCheckRS = "\r\n SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE,P_HTRX WHERE \r\n"
                                             + " (CONVERT(CHAR(4), HIRED_DATE, 120) + CONVERT(CHAR(2), HIRED_DATE, 101)= CONVERT(CHAR(4), TERMINATION_DATE, 120) + CONVERT(CHAR(2), TERMINATION_DATE, 101)\r\n"
                                             + " AND CONVERT(CHAR(4), TERMINATION_DATE, 120) + CONVERT(CHAR(2), TERMINATION_DATE, 101)=CONVERT(CHAR(4), LAST_PAYMENT_DATE, 120) + CONVERT(CHAR(2), LAST_PAYMENT_DATE, 101))\r\n"
                                             + " AND CONVERT(CHAR(4), HIRED_DATE, 120) + CONVERT(CHAR(2), HIRED_DATE, 101)='" + sPreOne + "'\r\n"
                                             + " AND EMPLOYEE.EMP_NO = P_HTRX.EMPCODE \r\n"
                                             + " AND P_HTRX.TRANSTYPE='WAGES' ";
                                            // The selection filter is also placed inside the inner
                                            // list, so only payroll rows of the chosen company or
                                            // reference count.
                                            sNoRecordsCheckRS += Type == "COM" ? " and P_HTRX.COMPANY='" + Selection + "'" : " and P_HTRX.CPFREFERENCE='" + Selection + "' ";
                                            sNoRecordsCheckRS += "\r\n AND P_HTRX.PERIOD = '" + sPreOne + "' \r\n"
                                             + " AND (P_HTRX.TRIAL_RUN <>'T' OR P_HTRX.TRIAL_RUN IS NULL)";

            if (sHideWageType == "Q")
            {
                sNoRecordsCheckRS = sNoRecordsCheckRS + "  AND P_HTRX.EMPCODE NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + WQuery + ")";
            }
            sNoRecordsCheckRS = sNoRecordsCheckRS + " AND EMPLOYEE.EMP_NO <>'' " + sXQuery + sUQuery;
            // The outer query returns the same columns as in GetDataAfterLastPayment, so the rows
            // can merge into dtRESIGNED_EMP.
            sSQL = "\r\n SELECT P_HTRX.EMPCODE,EMPLOYEE.EMP_NAME,EMPLOYEE.FUND_AC_NO,dbo.udf_GetTokenString(EMPLOYEE.FUND_AC_NO)HASH_FUN_AC, \r\n"
                        + " EMPLOYEE.LAST_PAYMENT_DATE AS TERMINATION_DATE \r\n"
                        + " FROM P_HTRX, EMPLOYEE  WHERE P_HTRX.PERIOD = '" + sPreOne + "' ";
                        sSQL += Type == "COM" ? " and P_HTRX.COMPANY='" + Selection + "'" : " and P_HTRX.CPFREFERENCE='" + Selection + "' ";
                        sSQL += "\r\n AND (P_HTRX.TRIAL_RUN <>'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n"
                        + " AND (FUND_AC_NO <> '' AND FUND_AC_NO IS NOT NULL) AND (FUND_LEVY <>'NONE' AND FUND_LEVY <>'') \r\n"
                        + " AND EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND EMPLOYEE.EMP_NO IN (" + sNoRecordsCheckRS + ")\r\n"
                        + " GROUP BY P_HTRX.PERIOD,P_HTRX.EMPCODE,P_HTRX.TRIAL_RUN,EMPLOYEE.EMP_NAME,EMPLOYEE.FUND_AC_NO,LAST_PAYMENT_DATE,P_HTRX.TRIAL_RUN " + (CPF_TYPE == "VOLUNTARY" ? "" : "\r\n ORDER BY " + sSortedBy);
                   

            dtRESIGNED_EMP.Columns.Add("TOTAL_CONTRIBUTION", typeof(double));
            dtRESIGNED_EMP.Columns.Add("TOTAL_WAGES", typeof(double));
            dtRESIGNED_EMP.Columns.Add("ORDINARY_WAGES", typeof(double));
            dtRESIGNED_EMP.Columns.Add("ADDITIONAL_WAGES", typeof(double));
            dtRESIGNED_EMP.Columns["TOTAL_CONTRIBUTION"].DefaultValue = 0;
            dtRESIGNED_EMP.Columns["TOTAL_WAGES"].DefaultValue = 0;
            dtRESIGNED_EMP.Columns["ORDINARY_WAGES"].DefaultValue = 0;
            dtRESIGNED_EMP.Columns["ADDITIONAL_WAGES"].DefaultValue = 0;
            sRes = DbConn.OpenTable(sSQL, ref dtRESIGNED_EMP);

            if (!sRes)
            {
                sErrMsg = DbConn.ErrMsg;
                return sRes;
            }
            else
            {
                // If the shared table is absent, only the local table's name is set; otherwise
                // Merge appends the rows.
                if (DbConn.dbDataSet.Tables["dtRESIGNED_EMP"] == null)
                {
                    dtRESIGNED_EMP.TableName = "dtRESIGNED_EMP";
                }
                else
                {
                    DbConn.dbDataSet.Tables["dtRESIGNED_EMP"].Merge(dtRESIGNED_EMP);
                }
                return sRes;
            }

        }

        /// <summary>
        /// Finds employees who were hired, terminated and last paid in the process month itself. It
        /// moves their rows from dtRESIGNED_EMP to dtNEWHIRED_EMP, so someone who joins and leaves
        /// in the same month is reported as new. Both shared tables must exist when any such
        /// employee is found.
        /// </summary>
        public bool SetStatusWithSameMonthSamePeriod(ref DbConnect DbConn, string sPeriod, string Type, string Selection, string CPF_TYPE)
        {
            bool sRes = false;
            // Same selection as SetStatusWithSameMonth, but for the current period instead of the
            // previous one.
            string sPreOne = sPeriod;
            DataTable dtRESIGNED_EMP = new DataTable();

            string sNoRecordsCheckRS = string.Empty;
            //Nett Wages
            sHideWageType = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            sXQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            sUQuery = adtEmsGlobal.EmsGlobalQuery();
            if (HttpContext.Current.Session["sortedby"] != null)
            {
                sSortedBy = (string)HttpContext.Current.Session["sortedby"];
            }

            sNoRecordsCheckRS = "\r\n SELECT EMPLOYEE.EMP_NO FROM EMPLOYEE,P_HTRX WHERE \r\n"
                                             + " (CONVERT(CHAR(4), HIRED_DATE, 120) + CONVERT(CHAR(2), HIRED_DATE, 101)= CONVERT(CHAR(4), TERMINATION_DATE, 120) + CONVERT(CHAR(2), TERMINATION_DATE, 101)\r\n"
                                             + " AND CONVERT(CHAR(4), TERMINATION_DATE, 120) + CONVERT(CHAR(2), TERMINATION_DATE, 101)=CONVERT(CHAR(4), LAST_PAYMENT_DATE, 120) + CONVERT(CHAR(2), LAST_PAYMENT_DATE, 101))\r\n"
                                             + " AND CONVERT(CHAR(4), HIRED_DATE, 120) + CONVERT(CHAR(2), HIRED_DATE, 101)='" + sPreOne + "'\r\n"
                                             + " AND EMPLOYEE.EMP_NO = P_HTRX.EMPCODE \r\n"
                                             + " AND P_HTRX.TRANSTYPE='WAGES' ";
                                            sNoRecordsCheckRS += Type == "COM" ? " and P_HTRX.COMPANY='" + Selection + "'" : " and P_HTRX.CPFREFERENCE='" + Selection + "' ";
                                            sNoRecordsCheckRS += "\r\n AND P_HTRX.PERIOD = '" + sPreOne + "' \r\n"
                                             + " AND (P_HTRX.TRIAL_RUN <>'T' OR P_HTRX.TRIAL_RUN IS NULL)";


            if (sHideWageType == "Q")
            {
                sNoRecordsCheckRS = sNoRecordsCheckRS + "  AND P_HTRX.EMPCODE NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + WQuery + ")";
            }
            sNoRecordsCheckRS = sNoRecordsCheckRS + " AND EMPLOYEE.EMP_NO <>'' " + sXQuery + sUQuery;
            sSQL = "\r\n SELECT P_HTRX.EMPCODE,EMPLOYEE.EMP_NAME,EMPLOYEE.FUND_AC_NO,dbo.udf_GetTokenString(EMPLOYEE.FUND_AC_NO)HASH_FUN_AC, \r\n"
                    + " EMPLOYEE.LAST_PAYMENT_DATE AS TERMINATION_DATE \r\n"
                    + " FROM P_HTRX, EMPLOYEE  WHERE P_HTRX.PERIOD = '" + sPreOne + "' ";
                    sSQL += Type == "COM" ? " and P_HTRX.COMPANY='" + Selection + "'" : " and P_HTRX.CPFREFERENCE='" + Selection + "' ";
                    sSQL += "\r\n AND (P_HTRX.TRIAL_RUN <>'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n"
                    + " AND (FUND_AC_NO <> '' AND FUND_AC_NO IS NOT NULL) AND (FUND_LEVY <>'NONE' AND FUND_LEVY <>'') \r\n"
                    + " AND EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND EMPLOYEE.EMP_NO IN (" + sNoRecordsCheckRS + ")\r\n"
                    + " GROUP BY P_HTRX.PERIOD,P_HTRX.EMPCODE,P_HTRX.TRIAL_RUN,EMPLOYEE.EMP_NAME,EMPLOYEE.FUND_AC_NO,LAST_PAYMENT_DATE,P_HTRX.TRIAL_RUN " + (CPF_TYPE == "VOLUNTARY" ? "" : "\r\n ORDER BY " + sSortedBy);

            // No amount columns are added here, because the rows are used only for their EMPCODE.
            sRes = DbConn.OpenTable(sSQL, ref dtRESIGNED_EMP);

            if (!sRes)
            {
                sErrMsg = DbConn.ErrMsg;
                return sRes;
            }
            else
            {
                // Nothing moves unless rows were found and dtRESIGNED_EMP exists.
                if (dtRESIGNED_EMP.Rows.Count > 0 && DbConn.dbDataSet.Tables["dtRESIGNED_EMP"] != null)
                {
                    foreach (DataRow dtRow in dtRESIGNED_EMP.Rows)
                    {
                        // Walks the shared table backwards, so Rows.Remove does not shift rows
                        // that are still to be visited.
                        for (int j = DbConn.dbDataSet.Tables["dtRESIGNED_EMP"].Rows.Count - 1; j >= 0; j--)
                        {
                            // Codes are compared after Trim, so padding differences between the
                            // two queries do not prevent a match.
                            if (dtRow["EMPCODE"].ToString().Trim() == DbConn.dbDataSet.Tables["dtRESIGNED_EMP"].Rows[j]["EMPCODE"].ToString().Trim())
                            {
                                // ImportRow copies the row with its values into the new-hired
                                // table before the original is removed.
                                DbConn.dbDataSet.Tables["dtNEWHIRED_EMP"].ImportRow(DbConn.dbDataSet.Tables["dtRESIGNED_EMP"].Rows[j]);
                                DbConn.dbDataSet.Tables["dtNEWHIRED_EMP"].AcceptChanges();
                                DbConn.dbDataSet.Tables["dtRESIGNED_EMP"].Rows.Remove(DbConn.dbDataSet.Tables["dtRESIGNED_EMP"].Rows[j]);
                                DbConn.dbDataSet.Tables["dtRESIGNED_EMP"].AcceptChanges();
                            }
                        }
                    }
                }
                return sRes;
            }
        }

        /// <summary>
        /// Moves rehired employees with earlier payments back to active
        /// </summary>
        /// <param name="DbConn">DbConn</param>
        /// <param name="sPeriod">Process period</param>
        /// <param name="Type">Selection type</param>
        /// <param name="Selection">Selected company or CPF reference</param>
        /// <param name="CPF_TYPE">CPF return type</param>
        /// <returns></returns>
        protected bool SetTempToPermanet(ref DbConnect DbConn, string sPeriod, string Type, string Selection, string CPF_TYPE)
        {
            // dtEMP_PROS and dtCheckPaymentRS are reused by every pass of the loop below.
            bool sRes = false;
            DataTable dtTRN_TEMP = new DataTable();
            DataTable dtEMPSERV = new DataTable();
            DataTable dtEMP_PROS = new DataTable();
            DataTable dtCheckPaymentRS = new DataTable();

            // Payment history is counted up to the previous period; for example 202312 for a
            // 202401 run.
            string sPreOne = GetPrePeriod(sPeriod);

            //Nett Wages
            sHideWageType = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            sXQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            sUQuery = adtEmsGlobal.EmsGlobalQuery();
            string sNewHiredToSplit;
            if (HttpContext.Current.Session["sortedby"] != null)
            {
                sSortedBy = (string)HttpContext.Current.Session["sortedby"];
            }

            // Candidates: hire month at or after the period, LAST_PAYMENT_DATE NULL or not
            // 1900-01-01, and a hire month different from the original hire month. The yyyymm
            // strings compare correctly as text because both sides have six digits.
            sSQL = " SELECT EMP_NO,LAST_PAYMENT_DATE,TERMINATION_DATE,HIRED_DATE FROM EMPLOYEE,COMPANIES WHERE (CONVERT(CHAR(4), HIRED_DATE, 120) + CONVERT(CHAR(2), HIRED_DATE, 101)>= '" + sPeriod + "')\r\n"
                + " AND (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE <> '1900-01-01')\r\n"
                + " AND (CONVERT(CHAR(4), HIRED_DATE, 120) + CONVERT(CHAR(2), HIRED_DATE, 101)) <> (CONVERT(CHAR(4), ORI_HIRED_DATE, 120) + CONVERT(CHAR(2), ORI_HIRED_DATE, 101))\r\n"
                + " AND EMPLOYEE.COMPANY_CODE = COMPANIES.COMPANYCODE";

            if (sHideWageType == "Q")
            {
                sSQL = sSQL + "  AND EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + WQuery + ")";
            }
            sSQL = sSQL + " AND EMPLOYEE.EMP_NO <>'' " + sXQuery + sUQuery;

            sRes = DbConn.OpenTable(sSQL, ref dtTRN_TEMP);

            if (!sRes)
            {
                sErrMsg = DbConn.ErrMsg;
                return sRes;
            }
            else
            {
                sNewHiredToSplit = String.Empty;

                foreach (DataRow dtTempRow in dtTRN_TEMP.Rows)
                {
                    // Reads the two latest EMP_PROS entries by PAY_EFFECTIVE_DATE, but only the
                    // first (the newest) is examined. Rows[0] is read directly, so the code
                    // expects each candidate to have at least one entry.
                    sSQL = "SELECT TOP 2  EMP_NO,CODE FROM EMP_PROS WHERE " +
                        "EMP_NO = '" + dtTempRow["EMP_NO"].ToString() + "' " +
                        " ORDER BY PAY_EFFECTIVE_DATE DESC ";
                    sRes = DbConn.OpenTable(sSQL, ref dtEMP_PROS);
                    if (!sRes)
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return sRes;
                    }
                    string sEMPPROS = "";
                    sEMPPROS = dtEMP_PROS.Rows[0]["CODE"].ToString().ToUpper().Trim();
                    // A newest code of FJOIN, FSTART, REJOIN or REHIRED leaves the employee as
                    // found; any other code goes on to the payment check.
                    if (sEMPPROS == "FJOIN" ||
                        sEMPPROS == "FSTART" ||
                        sEMPPROS == "REJOIN" ||
                        sEMPPROS == "REHIRED")
                    {            
                    }
                    else
                    {
                        // COUNT without GROUP BY always returns one row, so Rows[0] is always
                        // present. A count above zero means the employee has payroll rows under
                        // this selection on or before the previous period.
                        sSQL = "SELECT COUNT(EMPCODE)EMPCODE FROM P_HTRX WHERE EMPCODE = '" + dtTempRow["EMP_NO"].ToString() + "' " +
                                " AND PERIOD <= '" + sPreOne + "' ";
                        sSQL += Type == "COM" ? " and P_HTRX.COMPANY='" + Selection + "'" : " and P_HTRX.CPFREFERENCE='" + Selection + "' ";
                        sRes = DbConn.OpenTable(sSQL, ref dtCheckPaymentRS);
                        if (!sRes)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return sRes;
                        }
                        bool continueExec = true;
                        if (Convert.ToInt32(dtCheckPaymentRS.Rows[0]["EMPCODE"]) > 0)
                        {
                            // Employees listed in dtMiscEmpNo keep the status set from their misc
                            // info.
                            if (dtMiscEmpNo != null && dtMiscEmpNo.Rows.Count > 0)
                            {
                                for (int j = 0; j < dtMiscEmpNo.Rows.Count; j++)
                                {
                                    if (dtTempRow["EMP_NO"].ToString().Trim() == dtMiscEmpNo.Rows[j]["EMP_NO"].ToString().Trim())
                                    {
                                        continueExec = false;
                                        break;
                                    }
                                }
                            }

                            if (continueExec)
                            {
                                // Marks the employee active for the period in EMPSERV, then
                                // records the code so the employee's rows can be moved below.
                                sSQL = "UPDATE EMPSERV SET EMP_STATUS='AC' WHERE EMP_NO='" + dtTempRow["EMP_NO"].ToString() + "' AND " +
                                    "PERIOD = '" + sPeriod + "'";
                                sRes = DbConn.ExecuteNonQuery(sSQL, false);
                                if (!sRes)
                                {
                                    sErrMsg = DbConn.ErrMsg;
                                    return sRes;
                                }
                                // Codes are joined with ',' so the trimmed list fits inside IN
                                // ('...'). For example, E1 and E2 build E1','E2',' and, after the
                                // last three characters are cut, the clause becomes IN
                                // ('E1','E2').
                                sNewHiredToSplit = sNewHiredToSplit + dtTempRow["EMP_NO"].ToString().Trim() + "','";
                            }
                        }
                    }
                }

                string EmpStatus;
                // Paycode summed as the total contribution: TOTAL_CPF normally, or ANLV_BAL for
                // MSO returns.
                EmpStatus = "TOTAL_CPF";
                if (CPF_TYPE == "MSO") EmpStatus = "ANLV_BAL";

                // Only a non-empty list is trimmed; an empty one stays empty and the IN clause
                // becomes IN ('').
                if (sNewHiredToSplit != String.Empty)
                    sNewHiredToSplit = sNewHiredToSplit.Substring(0, sNewHiredToSplit.Length - 3);

                // Fetches current-period totals for the moved employees in the active-table
                // layout. The contribution is VOLCPF for VOLUNTARY, otherwise TOTAL_CPF minus
                // VOLCPF, where VOLCPF sums employee and employer amounts: TOTAL_CPF of 500 with
                // VOLCPF of 30 + 20 gives 450. Ordinary and additional wages come from YTDEMPL for
                // the period.
                sSQL = " SELECT EMPCODE,EMP_NAME,FUND_AC_NO,HASH_FUN_AC,"+(CPF_TYPE == "VOLUNTARY"?"[VOLCPF]":"[TOTAL_CPF]-[VOLCPF]")+" [TOTAL_CONTRIBUTION],[TOTAL_WAGES],[ORDINARY_WAGES],[ADDITIONAL_WAGES],TERMINATION_DATE\r\n"
                + " FROM \r\n"
                + " (SELECT P_HTRX.EMPCODE,EMPLOYEE.EMP_NAME,EMPLOYEE.FUND_AC_NO,dbo.udf_GetTokenString(EMPLOYEE.FUND_AC_NO)HASH_FUN_AC,\r\n"
                + " (SELECT ISNULL(SUM(" + Query.Decrypt(GetAMT_EE(), EPayrollSession.IsEncrypt) + " ),0) AS [TOTAL CONTRIBUTION] FROM P_HTRX C WHERE C.PERIOD=P_HTRX.PERIOD AND C.EMPCODE = P_HTRX.EMPCODE AND PAYCODE='" + EmpStatus + "'  AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL)) [TOTAL_CPF],\r\n"
                + " (SELECT ISNULL(SUM(" + Query.Decrypt(GetAMT_EE(), EPayrollSession.IsEncrypt) + " ),0) + ISNULL(SUM(" + Query.Decrypt(GetAMT_ER(), EPayrollSession.IsEncrypt) + " ),0) FROM P_HTRX C WHERE C.PERIOD=P_HTRX.PERIOD AND C.EMPCODE = P_HTRX.EMPCODE AND PAYCODE='VOLCPF'  AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL)) [VOLCPF],"
                + " (SELECT ISNULL(SUM(" + Query.Decrypt(GetAMT_EE(), EPayrollSession.IsEncrypt) + " ),0) AS [TOTAL_WAGES] FROM P_HTRX C WHERE C.PERIOD=P_HTRX.PERIOD AND C.EMPCODE = P_HTRX.EMPCODE AND PAYCODE='CPF_WAGE'  AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL)) [TOTAL_WAGES], "
                + " (SELECT ISNULL(SUM(" + Query.Decrypt("YTDEMPL.CPFOWWAGE", EPayrollSession.IsEncrypt) + " ),0)AS CPFOWWAGE FROM YTDEMPL WHERE YTDEMPL.PERIOD='" + sPeriod + "' AND YTDEMPL.EMP_CODE = P_HTRX.EMPCODE  AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL)) [ORDINARY_WAGES],"
                + "  (SELECT ISNULL(SUM(" + Query.Decrypt("YTDEMPL.CPFAWWAGE", EPayrollSession.IsEncrypt) + " ),0)AS CPFAWWAGE FROM YTDEMPL WHERE YTDEMPL.PERIOD='" + sPeriod + "' AND YTDEMPL.EMP_CODE = P_HTRX.EMPCODE  AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL)) [ADDITIONAL_WAGES],EMPLOYEE.TERMINATION_DATE " 

                        + " FROM P_HTRX, EMPLOYEE  WHERE P_HTRX.PERIOD = '" + sPeriod + "' ";
                        sSQL += Type == "COM" ? " and P_HTRX.COMPANY='" + Selection + "'" : " and P_HTRX.CPFREFERENCE='" + Selection + "' ";
                        sSQL += " AND (P_HTRX.TRIAL_RUN <>'T' OR P_HTRX.TRIAL_RUN IS NULL) "
                        + " AND (FUND_AC_NO <> '' AND FUND_AC_NO IS NOT NULL) AND (FUND_LEVY <>'NONE' AND FUND_LEVY <>'') "
                        + " AND EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND EMPLOYEE.EMP_NO IN ('" + sNewHiredToSplit + "') GROUP BY P_HTRX.PERIOD,P_HTRX.EMPCODE,EMPLOYEE.EMP_NAME,EMPLOYEE.FUND_AC_NO,TERMINATION_DATE,P_HTRX.TRIAL_RUN)A " + (CPF_TYPE == "VOLUNTARY" ? "" : "\r\n ORDER BY " + sSortedBy);

                sRes = DbConn.OpenTable(sSQL, ref dtEMPSERV);

                if (!sRes)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return sRes;
                }
                else
                {
                    // The moved employees are deleted from both the new-hired and the resigned
                    // tables before they are added to the active one.
                    if (sNewHiredToSplit != String.Empty)
                    {
                        // dtNEWHIRED_EMP must exist here, as it does after the status queries.
                        DataTable dtTemp = DbConn.dbDataSet.Tables["dtNEWHIRED_EMP"];
                        DataRow[] diRows = dtTemp.Select("EMPCODE IN ('" + sNewHiredToSplit + "')");
                        foreach (DataRow diRow in diRows)
                        {
                            diRow.Delete();
                        }
                        dtTemp.AcceptChanges();

                        //Take Out from Resigned
                        DataTable dtTemp1 = DbConn.dbDataSet.Tables["dtRESIGNED_EMP"];
                        diRows = dtTemp1.Select("EMPCODE IN ('" + sNewHiredToSplit + "')");
                        foreach (DataRow diRow in diRows)
                        {
                            diRow.Delete();
                        }
                        dtTemp1.AcceptChanges();
                    }

                    // Rows already in dtACTIVE_EMP are dropped from the new set first, so the
                    // merge adds each employee only once.
                    if (DbConn.dbDataSet.Tables["dtACTIVE_EMP"] == null)
                    {
                        dtEMPSERV.TableName = "dtACTIVE_EMP";
                    }
                    else
                    {
                        for (int i = 0; i < dtEMPSERV.Rows.Count; i++)
                        {
                            DataRow[] empno_rows1 = DbConn.dbDataSet.Tables["dtACTIVE_EMP"].Select("EMPCODE IN ('" + dtEMPSERV.Rows[i]["EMPCODE"].ToString().Trim() + "')");
                            if (empno_rows1.Length > 0)
                            {
                                dtEMPSERV.Rows[i].Delete();
                            }
                        }
                        dtEMPSERV.AcceptChanges();
                        DbConn.dbDataSet.Tables["dtACTIVE_EMP"].Merge(dtEMPSERV);
                    }
                    return sRes;
                }
            }

        }

        /// <summary>
        /// Performs the same EMPSERV update as SetTempToPermanet: candidates whose newest code is
        /// not FJOIN, FSTART, REJOIN or REHIRED, who have earlier payroll rows and who are not in
        /// dtMiscEmpNo become AC. It leaves the shared tables untouched; GetCPFReturn_L re-reads
        /// everything through GetSQL_L, whose status filter admits AC.
        /// </summary>
        protected bool SetTempToPermanet_L(ref DbConnect DbConn, string sPeriod, string Type, string Selection, string CPF_TYPE)
        {
            bool sRes = false;
            DataTable dtTRN_TEMP = new DataTable();
            DataTable dtEMP_PROS = new DataTable();
            DataTable dtCheckPaymentRS = new DataTable();

            string sPreOne = GetPrePeriod(sPeriod);

            //Nett Wages
            sHideWageType = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            sXQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            sUQuery = adtEmsGlobal.EmsGlobalQuery();
            string sNewHiredToSplit;
            if (HttpContext.Current.Session["sortedby"] != null)
            {
                sSortedBy = (string)HttpContext.Current.Session["sortedby"];
            }

            sSQL = " SELECT EMP_NO,LAST_PAYMENT_DATE,TERMINATION_DATE,HIRED_DATE FROM EMPLOYEE,COMPANIES WHERE (CONVERT(CHAR(4), HIRED_DATE, 120) + CONVERT(CHAR(2), HIRED_DATE, 101)>= '" + sPeriod + "')\r\n"
                + " AND (LAST_PAYMENT_DATE IS NULL OR LAST_PAYMENT_DATE <> '1900-01-01')\r\n"
                + " AND (CONVERT(CHAR(4), HIRED_DATE, 120) + CONVERT(CHAR(2), HIRED_DATE, 101)) <> (CONVERT(CHAR(4), ORI_HIRED_DATE, 120) + CONVERT(CHAR(2), ORI_HIRED_DATE, 101))\r\n"
                + " AND EMPLOYEE.COMPANY_CODE = COMPANIES.COMPANYCODE";

            if (sHideWageType == "Q")
            {
                sSQL = sSQL + "  AND EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + WQuery + ")";
            }
            sSQL = sSQL + " AND EMPLOYEE.EMP_NO <>'' " + sXQuery + sUQuery;

            sRes = DbConn.OpenTable(sSQL, ref dtTRN_TEMP);

            if (!sRes)
            {
                sErrMsg = DbConn.ErrMsg;
                return sRes;
            }
            else
            {
                sNewHiredToSplit = String.Empty;

                foreach (DataRow dtTempRow in dtTRN_TEMP.Rows)
                {
                    sSQL = "SELECT TOP 2  EMP_NO,CODE FROM EMP_PROS WHERE " +
                        "EMP_NO = '" + dtTempRow["EMP_NO"].ToString() + "' " +
                        " ORDER BY PAY_EFFECTIVE_DATE DESC ";
                    sRes = DbConn.OpenTable(sSQL, ref dtEMP_PROS);
                    if (!sRes)
                    {
                        sErrMsg = DbConn.ErrMsg;
                        return sRes;
                    }
                    string sEMPPROS = "";
                    // Like SetTempToPermanet, this reads Rows[0] directly and so expects at least
                    // one EMP_PROS entry per candidate.
                    sEMPPROS = dtEMP_PROS.Rows[0]["CODE"].ToString().ToUpper().Trim();
                    if (sEMPPROS == "FJOIN" ||
                        sEMPPROS == "FSTART" ||
                        sEMPPROS == "REJOIN" ||
                        sEMPPROS == "REHIRED")
                    {
                    }
                    else
                    {
                        sSQL = "SELECT COUNT(EMPCODE)EMPCODE FROM P_HTRX WHERE EMPCODE = '" + dtTempRow["EMP_NO"].ToString() + "' " +
                                " AND PERIOD <= '" + sPreOne + "' ";
                        sSQL += Type == "COM" ? " and P_HTRX.COMPANY='" + Selection + "'" : " and P_HTRX.CPFREFERENCE='" + Selection + "' ";
                        sRes = DbConn.OpenTable(sSQL, ref dtCheckPaymentRS);
                        if (!sRes)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return sRes;
                        }
                        bool continueExec = true;
                        if (Convert.ToInt32(dtCheckPaymentRS.Rows[0]["EMPCODE"]) > 0)
                        {
                            if (dtMiscEmpNo != null && dtMiscEmpNo.Rows.Count > 0)
                            {
                                for (int j = 0; j < dtMiscEmpNo.Rows.Count; j++)
                                {
                                    if (dtTempRow["EMP_NO"].ToString().Trim() == dtMiscEmpNo.Rows[j]["EMP_NO"].ToString().Trim())
                                    {
                                        continueExec = false;
                                        break;
                                    }
                                }
                            }

                            if (continueExec)
                            {
                                sSQL = "UPDATE EMPSERV SET EMP_STATUS='AC' WHERE EMP_NO='" + dtTempRow["EMP_NO"].ToString() + "' AND " +
                                    "PERIOD = '" + sPeriod + "'";
                                sRes = DbConn.ExecuteNonQuery(sSQL, false);
                                if (!sRes)
                                {
                                    sErrMsg = DbConn.ErrMsg;
                                    return sRes;
                                }
                                sNewHiredToSplit = sNewHiredToSplit + dtTempRow["EMP_NO"].ToString().Trim() + "','";
                            }
                        }
                    }
                }
                // With no candidates, this returns the successful result of the candidate query.
                return sRes;
            }
        }

        // Override the status from the misc info for those having INC_DATE in the process period
        // EMPLOYEE.IS_SOCSO_OLD: Not Hired (N), Existing (E), Override Resigned (L), Not Applicable (A)
        protected bool OverrideFromMisc(ref DbConnect DbConn, string sPeriod, string sCpfReferenceNo)
        {
            DataTable dtInc_Date_ED = new DataTable();
            // sPeriod must be in yyyymm form: characters 4-5 are the month and 0-3 the year, so
            // 202403 gives month 3 of 2024.
            int prd = Convert.ToInt16(sPeriod.Substring(4, 2));
            int prdYr = Convert.ToInt16(sPeriod.Substring(0, 4));
            DateTime processPrdLastDate = new DateTime(prdYr, prd, System.DateTime.DaysInMonth(prdYr, prd));

            // Picks the employees whose INC_DATE month equals the period, together with their
            // IS_SOCSO_OLD code.
            string sSql = " SELECT EMP_NO,IS_SOCSO_OLD FROM EMPLOYEE WHERE (CONVERT(CHAR(4), INC_DATE, 120) + CONVERT(CHAR(2), INC_DATE, 101)) = '" + sPeriod + "' ";
            bool sRes = DbConn.OpenTable(sSql, ref dtInc_Date_ED);

            if (!sRes)
            {
                sErrMsg = DbConn.ErrMsg;
                return sRes;
            }
            else
            {
                // Declared outside the loop, so a row whose code is none of N, E, L or A is
                // written with the status chosen for the row before it. If the first row has such
                // a code, it gets an empty status.
                string EMPSERV_EMP_STATUS = "";
                if (dtInc_Date_ED != null && dtInc_Date_ED.Rows.Count > 0)
                {
                    // Shared with SetTempToPermanet, which skips these employees. When no rows are
                    // found, the previous list is kept.
                    dtMiscEmpNo = dtInc_Date_ED;
                    for (int m = 0; m < dtInc_Date_ED.Rows.Count; m++)
                    {
                        // Maps N to NH, E to AC, L to TD and A to NA.
                        if (dtInc_Date_ED.Rows[m]["IS_SOCSO_OLD"].ToString().Trim() == "N")
                        {
                            EMPSERV_EMP_STATUS = "NH";
                        }

                        if (dtInc_Date_ED.Rows[m]["IS_SOCSO_OLD"].ToString().Trim() == "E")
                        {
                            EMPSERV_EMP_STATUS = "AC";
                        }

                        if (dtInc_Date_ED.Rows[m]["IS_SOCSO_OLD"].ToString().Trim() == "L")
                        {
                            EMPSERV_EMP_STATUS = "TD";
                        }

                        if (dtInc_Date_ED.Rows[m]["IS_SOCSO_OLD"].ToString().Trim() == "A")
                        {
                            EMPSERV_EMP_STATUS = "NA";
                        }

                        // One UPDATE runs per employee. The first failure stops the loop, and
                        // earlier updates stay applied.
                        sSql = "UPDATE EMPSERV SET EMP_STATUS='" + EMPSERV_EMP_STATUS + "' WHERE EMP_NO='" + dtInc_Date_ED.Rows[m]["EMP_NO"].ToString().Trim() + "' AND PERIOD = '" + sPeriod + "'";
                        sRes = DbConn.ExecuteNonQuery(sSql, false);
                        if (!sRes)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return sRes;
                        }

                    }
                    return true;
                }
                else
                {
                    return true;
                }
            }
        }


        /// <summary>
        /// Employees without a last payment date, hired in the month after the process period
        /// and having earlier payroll records, are set to TD for the process period.
        /// </summary>
        /// <param name="DbConn">DbConn</param>
        /// <param name="sPeriod">Process period</param>
        /// <returns></returns>
        protected bool ForcedToResigned(ref DbConnect DbConn, string sPeriod)
        {
            DataTable DT_CP = new DataTable();

            // The hire month minus the period is computed as numbers: period 202403 with hire
            // month 202404 gives 1. The YTDEMPL count requires year-to-date rows before the
            // period, and Convert.ToInt32 throws for a non-numeric period before any SQL runs.
            string sSQLCheckPayment = "SELECT EMP_NO FROM EMPLOYEE \r\n"
                                     + " WHERE ((CONVERT(CHAR(4), LAST_PAYMENT_DATE, 120)) = 1900 OR LAST_PAYMENT_DATE IS NULL) \r\n"
                                     + " AND ((CONVERT(CHAR(4), HIRED_DATE, 120) + CONVERT(CHAR(2), HIRED_DATE, 101)) - " + Convert.ToInt32(sPeriod).ToString() + ") = 1 \r\n"
                                     + " AND ((SELECT COUNT(EMP_CODE) FROM YTDEMPL WHERE YTDEMPL.EMP_CODE = EMPLOYEE.EMP_NO AND PERIOD < " + Convert.ToInt32(sPeriod).ToString() + ") > 0) ";

            bool sRes = DbConn.OpenTable(sSQLCheckPayment, ref DT_CP);
            if (!sRes)
            {
                sErrMsg = DbConn.ErrMsg;
                return sRes;
            }
            else
            {
                // Each matching employee is set to TD for this period only, and the first failed
                // update returns false.
                if (DT_CP != null && DT_CP.Rows.Count > 0)
                {
                    for (int k = 0; k < DT_CP.Rows.Count; k++)
                    {
                        sSQLCheckPayment = "UPDATE EMPSERV SET EMP_STATUS='TD' WHERE EMP_NO='" + DT_CP.Rows[k]["EMP_NO"].ToString().Trim() + "' AND PERIOD = '" + sPeriod + "'";
                        sRes = DbConn.ExecuteNonQuery(sSQLCheckPayment, false);
                        if (!sRes)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return sRes;
                        }
                    }
                }
                // With no matches, this returns the successful read result.
                return sRes;
            }
        }

        /// <summary>
        /// Employees whose LAST_PAYMENT_DATE is before the process period are set to TD
        /// </summary>
        /// <param name="DbConn">DbConn</param>
        /// <returns></returns>
        protected bool ForcedToTD(ref DbConnect DbConn, string sPeriod, string sCpfReference)
        {
            
            DataTable dtEMP_PRS = new DataTable();

            // Reads sHideWageType, WQuery, sXQuery and sUQuery without loading them, so they hold
            // whatever an earlier method on this instance set, or their initial values. The yyyymm
            // comparison is done as text, and six-digit values order correctly that way.
            sSQL = " SELECT EMPLOYEE.EMP_NO,LAST_PAYMENT_DATE,TERMINATION_DATE,HIRED_DATE \r\n"
                     + " FROM EMPLOYEE, EMPSERV WHERE EMPSERV.PERIOD='" + sPeriod + "'\r\n"
                     + " AND (FUND_AC_NO <> '' AND FUND_AC_NO IS NOT NULL)\r\n"
                     + " AND (FUND_LEVY <>'NONE' AND FUND_LEVY <>'')\r\n"
                     + "\r\n AND EMPLOYEE.EMP_NO = EMPSERV.EMP_NO\r\n"
                     + " AND (CONVERT(CHAR(4), LAST_PAYMENT_DATE, 120) + CONVERT(CHAR(2), LAST_PAYMENT_DATE, 101)) < '" + sPeriod + "'";

            if (sHideWageType == "Q")
            {
                sSQL = sSQL + "  AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + WQuery + ")";
            }
            sSQL = sSQL + " AND EMPLOYEE.EMP_NO <>'' " + sXQuery + sUQuery;
            bool res1 = DbConn.OpenTable(sSQL, ref dtEMP_PRS);

            if (!res1)
            {
                sErrMsg = DbConn.ErrMsg;
                return res1;
            }
            else
            {
                // Updates run one at a time, and earlier updates remain if a later one fails.
                if (dtEMP_PRS != null && dtEMP_PRS.Rows.Count > 0)
                {
                    for (int k = 0; k < dtEMP_PRS.Rows.Count; k++)
                    {
                        sSQL = "UPDATE EMPSERV SET EMP_STATUS='TD' WHERE EMP_NO='" + dtEMP_PRS.Rows[k]["EMP_NO"].ToString().Trim() + "' AND PERIOD = '" + sPeriod + "'";
                        res1 = DbConn.ExecuteNonQuery(sSQL, false);
                        if (!res1)
                        {
                            sErrMsg = DbConn.ErrMsg;
                            return res1;
                        }
                    }
                }
                return res1;
            }
        }

        /// <summary>
        /// Returns the month before a yyyymm period in the same six-character form.
        /// </summary>
        protected string GetPrePeriod(string sPeriod)
        {
            string sPreOne = string.Empty;
            // Anything that is not exactly six characters throws before parsing.
            if (string.IsNullOrEmpty(sPeriod) || sPeriod.Length != 6)
                throw new Exception("Period is in wrong format when getting PrePeriod.");

            int iPrdYr = sPeriod.Substring(0, 4).ToInt();
            int iPrdMth = sPeriod.Substring(4, 2).ToInt();

            // January wraps to December of the year before, so 202401 gives 202312; other months
            // step back by one, so 202405 gives 202404.
            if (iPrdMth == 1)
            {
                iPrdMth = 12;
                iPrdYr--;
            }
            else
                iPrdMth--;
            // PadLeft keeps the month at two digits, so 202410 minus one gives 202409, not 20249.
            sPreOne = iPrdYr.ToString() + iPrdMth.ToString().PadLeft(2, '0');

            return sPreOne;
        }

        /// <summary>
        /// Builds one batch, stored in sSQL and also returned, that loads every non-trial payroll
        /// row of the period into a table variable. The batch then returns one row per employee
        /// with CPF, voluntary CPF, wages and community-fund amounts, optionally labelled by one or
        /// two grouping codes. GetCPFReturn_L opens it as dtCPF.
        /// </summary>
        public string GetSQL_L(string Type, string Selection, string CPF_TYPE, string sPeriod, bool isGroupBy, List<KeyValuePair<string, string>> gbList)
        {
            sHideWageType = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            sXQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            sUQuery = adtEmsGlobal.EmsGlobalQuery();
            string sGroupBy1 = string.Empty;
            string sGroupBy2 = string.Empty;
            string sGroupByMappingField1 = string.Empty;
            string sGroupByMappingField2 = string.Empty;
            // Each gbList entry gives a CODE category (Key) and an EMPSERV column (Value), and the
            // column's code is translated to its description as GB1 or GB2. Only one or two
            // entries are supported; any other count adds no grouping columns.
            if (isGroupBy)
            {
                if (gbList.Count == 2)
                {
                    // sGroupBy1 adds the columns to the table variable, the mapping fields fill
                    // them, and sGroupBy2 lists them in the outer selects, GROUP BY and ORDER BY,
                    // so all four must stay in step.
                    sGroupBy1 = "GB1 NVARCHAR(MAX),GB2 NVARCHAR(MAX),";
                    sGroupByMappingField1 = "\r\n (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = '" + gbList[0].Key + "' AND CODE = EMPSERV." + gbList[0].Value + ") AS GB1,";
                    sGroupByMappingField2 = "\r\n (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = '" + gbList[1].Key + "' AND CODE = EMPSERV." + gbList[1].Value + ") AS GB2,";
                    sGroupBy2 = "GB1,GB2,";
                }
                else if(gbList.Count == 1)
                {
                    sGroupBy1 = "GB1 NVARCHAR(MAX),";
                    sGroupByMappingField1 = "\r\n (SELECT RTRIM([DESC]) FROM CODE WHERE CATEGORY = '" + gbList[0].Key + "' AND CODE = EMPSERV." + gbList[0].Value + ") AS GB1,";
                    sGroupBy2 = "GB1,";
                }
            }

            if (HttpContext.Current.Session["sortedby"] != null)
            {
                sSortedBy = (string)HttpContext.Current.Session["sortedby"];
            }

            // The table variable holds one row per payroll line, with amounts decrypted once into
            // FLOAT columns so the per-employee sums work on plain numbers. CDAC, MOSQ, EUCF and
            // SINDA always read AMT_EE, even in multi-currency mode, where other paycodes use
            // CV_AMT_EE.
            sSQL = "Declare @Temp as table (EMPCODE nvarchar(20),EMP_NAME nvarchar(150),DOB DATE, AGE NVARCHAR(10), FWL_TO_PR_DATE DATE,PAYCODE NVARCHAR(50),FUND_AC_NO nvarchar(30),HASH_FUN_AC float," + sGroupBy1 + "AMT_EE FLOAT,AMT_ER FLOAT,FUND_LEVY NVARCHAR(30))\r\n" +
                   "INSERT INTO @Temp\r\n" +
                   "SELECT P_HTRX.EMPCODE,RTRIM(EMPLOYEE.EMP_NAME),DOB,EMPSERV.AGE,FWL_TO_PR_DATE,PAYCODE,EMPLOYEE.FUND_AC_NO,dbo.udf_GetTokenString(EMPLOYEE.FUND_AC_NO)HASH_FUN_AC," + sGroupByMappingField1 + sGroupByMappingField2 + "\r\n" +
                   " CASE WHEN PAYCODE IN ('CDAC','MOSQ','EUCF','SINDA')" +
                   " THEN " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " ELSE " + Query.Decrypt(GetAMT_EE(), EPayrollSession.IsEncrypt) + " END AS AMT_EE, " + Query.Decrypt(GetAMT_ER(), EPayrollSession.IsEncrypt) + " AMT_ER" +
                   ", FUND_LEVY\r\n" +
                   " FROM P_HTRX, EMPLOYEE, EMPSERV WHERE EMPSERV.PERIOD='" + sPeriod + "' AND P_HTRX.PERIOD = '" + sPeriod + "'";
                   // VOL filters by voluntary CPF account, COM by company, and any other Type by
                   // CPF reference.
                   sSQL += Type == "COM" ? " and P_HTRX.COMPANY='" + Selection + "'" : Type == "VOL" ? " and P_HTRX.CPFVOLACC='" + Selection + "' " : " and P_HTRX.CPFREFERENCE='" + Selection + "' ";
                   // Only AC, RJ, RE, TD and NH statuses are kept, so all three status groups land
                   // in this one result.
                   sSQL += "\r\n AND (P_HTRX.TRIAL_RUN <>'T' OR P_HTRX.TRIAL_RUN IS NULL)  \r\n"
                   + " AND EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = EMPSERV.EMP_NO \r\n"
                   + " AND EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND (EMPSERV.EMP_STATUS='AC' OR EMPSERV.EMP_STATUS='RJ' OR EMPSERV.EMP_STATUS='RE' OR EMPSERV.EMP_STATUS='TD'OR EMPSERV.EMP_STATUS='NH')";
            if (sHideWageType == "Q")
                sSQL = sSQL + "\r\n  AND P_HTRX.EMPCODE NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + WQuery + ")";
            sSQL = sSQL + "\r\n AND EMPLOYEE.EMP_NO <>'' " + sXQuery + sUQuery;

            // ID numbers rows with ORDER BY (SELECT NULL), which gives them no defined order.
            // EARNED_CPF_WAGES is ordinary plus additional wages from YTDEMPL, so 3000 and 500
            // give 3500. Community-fund amounts are summed as absolute values; VOLUNTARY puts 0 in
            // those columns and keeps only employees with non-zero VOLCPF lines.
            sSQL = sSQL + "\r\n SELECT ROW_NUMBER() OVER (ORDER BY (SELECT NULL)) AS ID,EMPCODE,EMP_NAME," + sGroupBy2 + "DOB,AGE,FUND_LEVY,FWL_TO_PR_DATE,FUND_AC_NO,\r\n" +
             "       " + (CPF_TYPE == "VOLUNTARY" ? "ISNULL([VOLCPF],0) [TOTAL_CONTRIBUTION]," : "ISNULL([TOTAL_CPF]-[VOLCPF],0) [TOTAL_CONTRIBUTION],") +"\r\n" +
             "  ISNULL([TOTAL_WAGES],0) AS [TOTAL_WAGES],\r\n" +
             "  (SELECT ISNULL(SUM( " + Query.Decrypt("YTDEMPL.CPFOWWAGE", EPayrollSession.IsEncrypt) + " ),0)AS CPFOWWAGE FROM YTDEMPL WHERE YTDEMPL.PERIOD='" + sPeriod + "' AND YTDEMPL.EMP_CODE = A.EMPCODE) [ORDINARY_WAGES],\r\n" +
             "  (SELECT ISNULL(SUM( " + Query.Decrypt("YTDEMPL.CPFAWWAGE", EPayrollSession.IsEncrypt) + " ),0)AS CPFAWWAGE FROM YTDEMPL WHERE YTDEMPL.PERIOD='" + sPeriod + "' AND YTDEMPL.EMP_CODE = A.EMPCODE) [ADDITIONAL_WAGES],\r\n" +
             "  (SELECT ISNULL(SUM( " + Query.Decrypt("YTDEMPL.CPFOWWAGE", EPayrollSession.IsEncrypt) + " ),0)AS CPFOWWAGE FROM YTDEMPL WHERE YTDEMPL.PERIOD='" + sPeriod + "' AND YTDEMPL.EMP_CODE = A.EMPCODE) + (SELECT ISNULL(SUM( " + Query.Decrypt("YTDEMPL.CPFAWWAGE", EPayrollSession.IsEncrypt) + " ),0)AS CPFAWWAGE FROM YTDEMPL WHERE YTDEMPL.PERIOD='" + sPeriod + "' AND YTDEMPL.EMP_CODE = A.EMPCODE) AS [EARNED_CPF_WAGES],\r\n" +
             "  ISNULL(CPFEMPEE,0)CPFEMPEE,ISNULL(CPFEMPER,0)CPFEMPER,ISNULL(CDAC,0)CDAC,ISNULL(EUCF,0)EUCF,ISNULL(MOSQ,0)MOSQ,ISNULL(SINDA,0)SINDA,ISNULL(COMC,0)COMC,ISNULL(SDF,0)SDF\r\n" +
             "  FROM(\r\n" +
             "          SELECT\r\n" +
             "                 EMPCODE,EMP_NAME," + sGroupBy2 + "DOB,AGE,FWL_TO_PR_DATE,FUND_AC_NO,FUND_LEVY,\r\n" +
             "                 (SELECT SUM(T1.AMT_EE) FROM @Temp T1 WHERE T1.EMPCODE=TEMP.EMPCODE AND T1.PAYCODE='TOTAL_CPF' AND \r\n" +
             "                  T1.FUND_AC_NO<>''AND T1.FUND_AC_NO<>'NONE'AND T1.FUND_LEVY<>'' AND T1.FUND_LEVY<>'NONE') TOTAL_CPF,\r\n" +
             "                 (SELECT ISNULL(SUM(T1.AMT_EE)+SUM(T1.AMT_ER),0) FROM @Temp T1 WHERE T1.EMPCODE=TEMP.EMPCODE AND T1.PAYCODE='VOLCPF' AND \r\n" +
             "                  T1.FUND_AC_NO<>''AND T1.FUND_AC_NO<>'NONE'AND T1.FUND_LEVY<>'' AND T1.FUND_LEVY<>'NONE') VOLCPF,\r\n" +
             "                 (SELECT SUM(T1.AMT_EE) FROM @Temp T1 WHERE T1.EMPCODE=TEMP.EMPCODE AND T1.PAYCODE='CPF_WAGE' AND \r\n" +
             "                  T1.FUND_AC_NO<>''AND T1.FUND_AC_NO<>'NONE'AND T1.FUND_LEVY<>'' AND T1.FUND_LEVY<>'NONE') TOTAL_WAGES, \r\n" +
             "				  (SELECT ISNULL(ABS(SUM(AMT_EE)),0) FROM @Temp T1 WHERE T1.PAYCODE='CPFEMP' AND T1.EMPCODE=TEMP.EMPCODE) [CPFEMPEE],\r\n" +
             "				  (SELECT ISNULL(ABS(SUM(AMT_ER)),0) FROM @Temp T1 WHERE T1.PAYCODE='CPFEMP' AND T1.EMPCODE=TEMP.EMPCODE) [CPFEMPER],\r\n" +
             "				  " + (CPF_TYPE == "VOLUNTARY" ? "0 [CDAC]," : "(SELECT ISNULL(ABS(SUM(AMT_EE)),0) FROM @Temp T1 WHERE T1.PAYCODE='CDAC' AND T1.EMPCODE=TEMP.EMPCODE) [CDAC],") + "\r\n" +
             "                " + (CPF_TYPE == "VOLUNTARY" ? "0 [EUCF]," : "(SELECT ISNULL(ABS(SUM(AMT_EE)),0) FROM @Temp T1 WHERE T1.PAYCODE='EUCF' AND T1.EMPCODE=TEMP.EMPCODE) [EUCF],") + "\r\n" +
             "                " + (CPF_TYPE == "VOLUNTARY" ? "0 [MOSQ]," : "(SELECT ISNULL(ABS(SUM(AMT_EE)),0) FROM @Temp T1 WHERE T1.PAYCODE='MOSQ' AND T1.EMPCODE=TEMP.EMPCODE) [MOSQ], ") + "\r\n" +
             "                " + (CPF_TYPE == "VOLUNTARY" ? "0 [SINDA]," : "(SELECT ISNULL(ABS(SUM(AMT_EE)),0) FROM @Temp T1 WHERE T1.PAYCODE='SINDA' AND T1.EMPCODE=TEMP.EMPCODE) [SINDA],") + "\r\n" +
             "                " + (CPF_TYPE == "VOLUNTARY" ? "0 [COMC]," : "(SELECT ISNULL(ABS(SUM(AMT_EE)),0) FROM @Temp T1 WHERE T1.PAYCODE='COMC' AND T1.EMPCODE=TEMP.EMPCODE) [COMC],") + "\r\n" +
             "                " + (CPF_TYPE == "VOLUNTARY" ? "0 [SDF]" : "(SELECT ISNULL(ABS(SUM(AMT_ER)),0) FROM @Temp T1 WHERE T1.PAYCODE='SDF' AND T1.EMPCODE=TEMP.EMPCODE) [SDF] ") + "\r\n" +
             "          FROM @Temp TEMP\r\n" +
             "         " + (CPF_TYPE == "VOLUNTARY" ? "WHERE TEMP.PAYCODE='VOLCPF' and (TEMP.AMT_EE<>0 OR TEMP.AMT_ER<>0)" : "") + "\r\n" +
             "          GROUP BY EMPCODE,EMP_NAME," + sGroupBy2 + "DOB,AGE,FWL_TO_PR_DATE,FUND_AC_NO,FUND_LEVY \r\n" +
             "  )A\r\n" +
             "  WHERE (CDAC <>'0' OR EUCF <>'0' OR MOSQ  <>'0' OR SINDA  <>'0' OR COMC <>'0' OR SDF <>'0' OR TOTAL_CPF<>'0'OR TOTAL_WAGES<>'0'OR VOLCPF<>'0' OR TOTAL_WAGES<>'0' OR CPFEMPEE<>'0' OR CPFEMPER<>'0')" + (CPF_TYPE == "VOLUNTARY" ? "" : "\r\n ORDER BY " + sGroupBy2 + sSortedBy);

            // The batch ends by dropping employees whose every amount is zero and, except for
            // VOLUNTARY, by ordering on the grouping columns before the session sort.
            return sSQL;
        }

        /// <summary>
        /// Variant of GetCPFReturn that fills the three status tables and runs the status helpers,
        /// then loads one combined, optionally grouped result into dtCPF. It uses
        /// SetTempToPermanet_L, which only updates EMPSERV, because GetSQL_L reads the statuses
        /// from there again.
        /// </summary>
        public bool GetCPFReturn_L(ref DbConnect DbConn, bool bWithTrans, string Type, string Selection, string CPF_TYPE, string sPeriod, bool isGroupBy, List<KeyValuePair<string, string>> gbList)
        {
            bool sRes = false;
            try
            {
                string EmpStatusCheck = string.Empty, TableName = string.Empty;
                // Pass 1 loads AC and RJ into dtACTIVE_EMP, pass 2 loads RE and TD into
                // dtRESIGNED_EMP, and pass 3 loads NH into dtNEWHIRED_EMP. The pass number also
                // tells GetSQL to apply the resigned-only termination-date rule on pass 2.
                for (int S = 1; S <= 3; S++)
                {
                    if (S == 1)
                    {
                        EmpStatusCheck = " (EMPSERV.EMP_STATUS='AC' OR EMPSERV.EMP_STATUS='RJ') ";
                        TableName = "dtACTIVE_EMP";
                    }
                    else if (S == 2)
                    {
                        EmpStatusCheck = " (EMPSERV.EMP_STATUS='RE' OR EMPSERV.EMP_STATUS='TD') ";
                        TableName = "dtRESIGNED_EMP";
                    }
                    else
                    {
                        EmpStatusCheck = " EMPSERV.EMP_STATUS='NH' ";
                        TableName = "dtNEWHIRED_EMP";
                    }

                    // GetSQL's return value is ignored: the query is left in sSQL, which the next
                    // OpenTable opens.
                    GetSQL(Type, Selection, CPF_TYPE, sPeriod, EmpStatusCheck, S);
                    // A zero timeout removes the time limit for these report queries.
                    DbConn.Timeout = 0;
                    sRes = DbConn.OpenTable(sSQL, bWithTrans, TableName);
                    if (!sRes)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return sRes;
                    }
                }
                // The helpers run in this order: add same-month leavers of the previous period to
                // the resigned table, move same-month joiners-and-leavers of this period to new
                // hires, mark earlier-paid rehires as AC, then add previous-period last payments
                // and clear new hires out of the resigned table.
                sRes = SetStatusWithSameMonth(ref DbConn, sPeriod, Type, Selection, CPF_TYPE);
                if (!sRes)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return sRes;
                }
                sRes = SetStatusWithSameMonthSamePeriod(ref DbConn, sPeriod, Type, Selection, CPF_TYPE);
                if (!sRes)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return sRes;
                }
                sRes = SetTempToPermanet_L(ref DbConn, sPeriod, Type, Selection, CPF_TYPE);
                if (!sRes)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return sRes;
                }
                sRes = GetDataAfterLastPayment(ref DbConn, sPeriod, Type, Selection, CPF_TYPE);
                if (!sRes)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return sRes;
                }
                // The final query reflects the AC updates made just above, because GetSQL_L reads
                // EMPSERV directly.
                GetSQL_L(Type, Selection, CPF_TYPE, sPeriod, isGroupBy, gbList);
                DbConn.Timeout = 0;
                sRes = DbConn.OpenTable(sSQL, bWithTrans, "dtCPF");
                if (!sRes)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return sRes;
                }
                return sRes;
            }
            catch (Exception ex)
            {
                // The exception text is kept in ErrMsg.
                ErrMsg = ex.ToString();
                return sRes;
            }
        }

        /// <summary>
        /// Builds a batch, stored in sSQL and also returned, with one row per employee in the given
        /// EMPSERV status filter: contribution, CPF wages, ordinary and additional wages, and a
        /// termination date. That date is LAST_PAYMENT_DATE when its month is on or before the
        /// period, otherwise EMPLOYEE.TERMINATION_DATE. On pass i = 2, a missing last payment date
        /// (year 1900 or NULL) first takes a date from TERMINATION.
        /// </summary>
        public string GetSQL(string Type, string Selection, string CPF_TYPE, string sPeriod, string sEmpStatus, int i)
        {
            sHideWageType = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            sXQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            // Unlike the other builders, sUQuery here comes from ReportEngine.UQuery, given a
            // mapping of EMPLOYEE.COMPANY_CODE to P_HTRX.COMPANY.
            sUQuery = ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" } });
            if (HttpContext.Current.Session["sortedby"] != null)
            {
                sSortedBy = (string)HttpContext.Current.Session["sortedby"];
            }

            //GET DATA
            sSQL = "Declare @Temp as table (EMPCODE nvarchar(20),EMP_NAME nvarchar(150),PAYCODE NVARCHAR(50),\r\n"
                    + "FUND_AC_NO nvarchar(30),HASH_FUN_AC float,AMT_EE FLOAT,AMT_ER FLOAT,TERMINATION_DATE datetime)\r\n"
                    + "INSERT INTO @Temp\r\n"
                    + "SELECT P_HTRX.EMPCODE,RTRIM(EMPLOYEE.EMP_NAME),PAYCODE,EMPLOYEE.FUND_AC_NO,dbo.udf_GetTokenString(EMPLOYEE.FUND_AC_NO)HASH_FUN_AC,\r\n"
                    + Query.Decrypt(GetAMT_EE(), EPayrollSession.IsEncrypt) + " AMT_EE, " + Query.Decrypt(GetAMT_ER(), EPayrollSession.IsEncrypt) + " AMT_ER,\r\n"
                    + " CASE " + (i == 2 ? "\r\n" + " WHEN (CONVERT(CHAR(4), EMPLOYEE.LAST_PAYMENT_DATE, 120)) = 1900 OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL THEN (SELECT TOP 1 (TERMINATION_DATE) FROM TERMINATION WHERE TERMINATION.EMP_NO=EMPLOYEE.EMP_NO)" : "\r\n")
                    + "\r\n WHEN CONVERT(CHAR(4), EMPLOYEE.LAST_PAYMENT_DATE, 120) + CONVERT(CHAR(2), EMPLOYEE.LAST_PAYMENT_DATE, 101)<= '" + sPeriod + "' \r\n"
                    + " THEN EMPLOYEE.LAST_PAYMENT_DATE ELSE EMPLOYEE.TERMINATION_DATE END 'TERMINATION_DATE'\r\n"
                    + " FROM P_HTRX, EMPLOYEE, EMPSERV WHERE EMPSERV.PERIOD='" + sPeriod + "' AND P_HTRX.PERIOD = '" + sPeriod + "'";
            // MSO filters by MSO account, VOL by voluntary CPF account, COM by company, and any
            // other Type by CPF reference.
            sSQL += Type == "COM" ? " and P_HTRX.COMPANY='" + Selection + "'" : Type == "MSO" ? " and P_HTRX.MSOACCNO='" + Selection + "' " : Type == "VOL" ? " and P_HTRX.CPFVOLACC='" + Selection + "' " : " and P_HTRX.CPFREFERENCE='" + Selection + "' ";
            // Only WAGES transactions of employees with a fund account are read; MSO returns keep
            // only ANLV_BAL and CPF_WAGE lines.
            sSQL = sSQL + "\r\n AND (P_HTRX.TRIAL_RUN <>'T' OR P_HTRX.TRIAL_RUN IS NULL)  \r\n"
                    + " AND (FUND_AC_NO <> '' AND FUND_AC_NO IS NOT NULL)"
                    + "\r\n AND ISNULL(FUND_AC_NO, '') <> ''"
                    + "\r\n AND EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = EMPSERV.EMP_NO \r\n"
                    + " AND EMPLOYEE.EMP_NO = EMPSERV.EMP_NO "
                    + " AND " + sEmpStatus + " AND P_HTRX.TRANSTYPE='WAGES'" + (CPF_TYPE == "MSO" ? "\r\n AND PAYCODE IN('ANLV_BAL','CPF_WAGE')" : "");

            if (sHideWageType == "Q")
                sSQL = sSQL + "\r\n  AND P_HTRX.EMPCODE NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + WQuery + ")";
            sSQL = sSQL + "\r\n AND EMPLOYEE.EMP_NO <>'' " + sXQuery + sUQuery;

            // TOTAL_CONTRIBUTION is VOLCPF for VOLUNTARY, the ANLV_BAL sum for MSO, and otherwise
            // TOTAL_CPF minus VOLCPF, where VOLCPF is employee plus employer. With no TOTAL_CPF
            // lines the subtraction yields NULL, since SUM over no rows is NULL while VOLCPF is
            // wrapped in ISNULL.
            sSQL = sSQL + "\r\n SELECT EMPCODE,EMP_NAME,FUND_AC_NO,HASH_FUN_AC,\r\n"
                    + "       " + (CPF_TYPE == "VOLUNTARY" ? "[VOLCPF]" : CPF_TYPE == "MSO" ? "MSO" : "[TOTAL_CPF]-[VOLCPF] ") + "[TOTAL_CONTRIBUTION],\r\n"
                    + "       [TOTAL_WAGES],\r\n"
                    + "       (SELECT ISNULL(SUM( " + Query.Decrypt("YTDEMPL.CPFOWWAGE", EPayrollSession.IsEncrypt) + " ),0)AS CPFOWWAGE FROM YTDEMPL WHERE YTDEMPL.PERIOD='" + sPeriod + "' AND YTDEMPL.EMP_CODE = A.EMPCODE) [ORDINARY_WAGES],\r\n"
                    + "       (SELECT ISNULL(SUM( " + Query.Decrypt("YTDEMPL.CPFAWWAGE", EPayrollSession.IsEncrypt) + " ),0)AS CPFAWWAGE FROM YTDEMPL WHERE YTDEMPL.PERIOD='" + sPeriod + "' AND YTDEMPL.EMP_CODE = A.EMPCODE) [ADDITIONAL_WAGES],\r\n"
                    + "       TERMINATION_DATE\r\n"
                    + " FROM(\r\n"
                    + "          SELECT\r\n"
                    + "                 EMPCODE,EMP_NAME,FUND_AC_NO,HASH_FUN_AC,\r\n"
                    + "                 (SELECT SUM(T1.AMT_EE) FROM @Temp T1 WHERE T1.EMPCODE=TEMP.EMPCODE AND T1.PAYCODE='TOTAL_CPF') TOTAL_CPF,\r\n"
                    + "                 (SELECT ISNULL(SUM(T1.AMT_EE)+SUM(T1.AMT_ER),0) FROM @Temp T1 WHERE T1.EMPCODE=TEMP.EMPCODE AND T1.PAYCODE='VOLCPF') VOLCPF,\r\n"
                    + "                  (SELECT SUM(T1.AMT_EE) FROM @Temp T1 WHERE T1.EMPCODE = TEMP.EMPCODE AND T1.PAYCODE = 'ANLV_BAL') MSO,\r\n"
                    + "                 (SELECT SUM(T1.AMT_EE) FROM @Temp T1 WHERE T1.EMPCODE=TEMP.EMPCODE AND T1.PAYCODE='CPF_WAGE') TOTAL_WAGES,\r\n"
                    + "                 TERMINATION_DATE\r\n"
                    + "          FROM @Temp TEMP\r\n"
                    + "         " + (CPF_TYPE == "VOLUNTARY" ? " WHERE TEMP.PAYCODE='VOLCPF' and (TEMP.AMT_EE<>0 OR TEMP.AMT_ER<>0)" : CPF_TYPE == "MSO" ? " WHERE TEMP.PAYCODE='ANLV_BAL' and (TEMP.AMT_EE<>0 OR TEMP.AMT_ER<>0)" : "") + "\r\n" +
                    "          GROUP BY EMPCODE,EMP_NAME,FUND_AC_NO,HASH_FUN_AC,TERMINATION_DATE\r\n"
                    + "  )A" + (CPF_TYPE == "VOLUNTARY" ? "" : "\r\n ORDER BY " + sSortedBy);

            return sSQL;
        }

        /// <summary>
        /// Fills dtACTIVE_EMP, dtRESIGNED_EMP and dtNEWHIRED_EMP for the period and selection,
        /// moves employees between them with the status helpers, then re-sorts each table. It
        /// returns false with ErrMsg set on the first failure.
        /// </summary>
        public bool GetCPFReturn(ref DbConnect DbConn, bool bWithTrans, string Type, string selection, string CPF_TYPE, string sPeriod)
        {
            bool sRes = false;
            try
            {
                string EmpStatusCheck = string.Empty, TableName = string.Empty;
                for (int S = 1; S <= 3; S++)
                {
                    if (S == 1)
                    {
                        EmpStatusCheck = " (EMPSERV.EMP_STATUS='AC' OR EMPSERV.EMP_STATUS='RJ') ";
                        TableName = "dtACTIVE_EMP";
                    }
                    else if (S == 2)
                    {
                        EmpStatusCheck = " (EMPSERV.EMP_STATUS='RE' OR EMPSERV.EMP_STATUS='TD') ";
                        TableName = "dtRESIGNED_EMP";
                    }
                    else
                    {
                        EmpStatusCheck = " EMPSERV.EMP_STATUS='NH' ";
                        TableName = "dtNEWHIRED_EMP";
                    }

                    GetSQL(Type, selection, CPF_TYPE, sPeriod, EmpStatusCheck, S);
                    DbConn.Timeout = 0;
                    sRes = DbConn.OpenTable(sSQL, bWithTrans, TableName);
                    if (!sRes)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return sRes;
                    }
                }
                // Same helper order as GetCPFReturn_L, except that SetTempToPermanet also moves
                // the rehired employees' rows into dtACTIVE_EMP.
                sRes = SetStatusWithSameMonth(ref DbConn, sPeriod, Type, selection, CPF_TYPE);
                if (!sRes)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return sRes;
                }
                sRes = SetStatusWithSameMonthSamePeriod(ref DbConn, sPeriod, Type, selection, CPF_TYPE);
                if (!sRes)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return sRes;
                }
                sRes = SetTempToPermanet(ref DbConn, sPeriod, Type, selection, CPF_TYPE);
                if (!sRes)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return sRes;
                }
                sRes = GetDataAfterLastPayment(ref DbConn, sPeriod, Type, selection, CPF_TYPE);
                if (!sRes)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return sRes;
                }
                // Rows merged in by the helpers are appended at the end, so each table is rebuilt
                // through a sorted DataView. The table is removed before its sorted copy is added,
                // because ToTable keeps the same name. The SQL ORDER BY text in sSortedBy is
                // reused as the view's sort, so it must name columns of the table.
                DataView dv = null;
                if (DbConn.dbDataSet.Tables["dtACTIVE_EMP"] != null && DbConn.dbDataSet.Tables["dtACTIVE_EMP"].Rows.Count > 0)
                {
                    dv = new DataView(DbConn.dbDataSet.Tables["dtACTIVE_EMP"]);
                    DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["dtACTIVE_EMP"]);
                    dv.Sort = sSortedBy;
                    DbConn.dbDataSet.Tables.Add(dv.ToTable());
                }
                if (DbConn.dbDataSet.Tables["dtRESIGNED_EMP"] != null && DbConn.dbDataSet.Tables["dtRESIGNED_EMP"].Rows.Count > 0)
                {
                    dv = new DataView(DbConn.dbDataSet.Tables["dtRESIGNED_EMP"]);
                    DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["dtRESIGNED_EMP"]);
                    dv.Sort = sSortedBy;
                    DbConn.dbDataSet.Tables.Add(dv.ToTable());
                }
                if (DbConn.dbDataSet.Tables["dtNEWHIRED_EMP"] != null && DbConn.dbDataSet.Tables["dtNEWHIRED_EMP"].Rows.Count > 0)
                {
                    dv = new DataView(DbConn.dbDataSet.Tables["dtNEWHIRED_EMP"]);
                    DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["dtNEWHIRED_EMP"]);
                    dv.Sort = sSortedBy;
                    DbConn.dbDataSet.Tables.Add(dv.ToTable());
                }
                return sRes;
            }
            catch (Exception ex)
            {
                ErrMsg = ex.ToString();
                return sRes;
            }
        }

        /// <summary>
        /// Loads into dtErrorLog the employees of any reported status who have a positive TOTAL_CPF
        /// in the period under one CPF reference but a fund levy other than CLASS1 or PR.
        /// </summary>
        public bool GetErrorLog(ref DbConnect DbConn, bool bWithTrans, string sCpfReference, string sPeriod)
        {
            bool sRes = false;
            string EmpStatusCheck = string.Empty, TableName = string.Empty;
            EmpStatusCheck = "(EMPSERV.EMP_STATUS='AC' OR EMPSERV.EMP_STATUS='RJ' OR  EMPSERV.EMP_STATUS='RE' OR  EMPSERV.EMP_STATUS='TD' OR  EMPSERV.EMP_STATUS='NH')";
            TableName = "dtErrorLog";

            sSQL = GetStringErrorLog(sCpfReference, sPeriod, EmpStatusCheck);

            sRes = DbConn.OpenTable(sSQL, bWithTrans, TableName);
            if (!sRes)
            {
                ErrMsg = DbConn.ErrMsg;
                return sRes;
            }
            else
                return sRes;
        }

        /// <summary>
        /// Builds the query for GetErrorLog; it filters by one CPF reference and has no company
        /// option.
        /// </summary>
        public string GetStringErrorLog(string sCpfReference, string sPeriod, string sEmpStatus)
        {
            //Nett Wages
            sHideWageType = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            sXQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            sUQuery = adtEmsGlobal.EmsGlobalQuery();
            if (HttpContext.Current.Session["sortedby"] != null)
            {
                sSortedBy = (string)HttpContext.Current.Session["sortedby"];
            }

            //GET DATA
            sSQL = "SELECT RTRIM(EMPLOYEE.EMP_NO)EMP_NO, RTRIM(EMP_NAME)EMP_NAME, RTRIM(FUND_LEVY)FUND_LEVY FROM EMPLOYEE, P_HTRX,EMPSERV \r\n"
                    + " WHERE (SELECT ISNULL(SUM(AMT_EE),0) AS [TOTAL CONTRIBUTION] FROM P_HTRX C WHERE C.PERIOD=P_HTRX.PERIOD AND C.EMPCODE = P_HTRX.EMPCODE AND PAYCODE='TOTAL_CPF'  AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL))>0\r\n"
                    + " AND EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = EMPSERV.EMP_NO AND EMPLOYEE.EMP_NO = EMPSERV.EMP_NO "
                    + " AND  " + sEmpStatus + " AND P_HTRX.TRANSTYPE='WAGES'\r\n"
                    + " AND EMPSERV.PERIOD='" + sPeriod + "' AND P_HTRX.PERIOD = '" + sPeriod + "' AND CPFREFERENCE='" + sCpfReference + "'\r\n"
                    + " AND (FUND_LEVY <> 'CLASS1' AND FUND_LEVY <> 'PR')";

            if (sHideWageType == "Q")
            {
                sSQL = sSQL + "\r\n  AND P_HTRX.EMPCODE NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + WQuery + ")";
            }
            sSQL = sSQL + "\r\n AND EMPLOYEE.EMP_NO <>'' " + sXQuery + sUQuery;

            // GROUP BY collapses the several payroll lines of an employee into one row, and the
            // rows are ordered by name.
            sSQL += "\r\n GROUP BY EMPLOYEE.EMP_NO,EMPLOYEE.EMP_NAME,FUND_LEVY ORDER BY EMP_NAME ";

            return sSQL;
        }

        /// <summary>
        /// Builds a per-employee query for one fund paycode in the period. CONTRIBUTION is the
        /// absolute value of the summed amounts, so lines of -2.00 and -1.50 give 3.50.
        /// </summary>
        public string GetSQLFund(string Type, string Selection, string CPF_TYPE, string sPeriod, string sFundType)
        {
            sHideWageType = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            sXQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            sUQuery = adtEmsGlobal.EmsGlobalQuery();
            if (HttpContext.Current.Session["sortedby"] != null)
            {
                sSortedBy = (string)HttpContext.Current.Session["sortedby"];
            }
            //GET DATA
            string EmServ = string.Empty;
            // The four community funds always read AMT_EE; other paycodes follow the
            // multi-currency choice made by GetAMT_EE.
            if(sFundType == "CDAC" || sFundType == "MOSQ" || sFundType == "SINDA" || sFundType == "EUCF")
                EmServ = "AMT_EE";
            else
                EmServ = GetAMT_EE();

            sSQL = " SELECT P_HTRX.EMPCODE,EMPLOYEE.EMP_NAME,EMPLOYEE.FUND_AC_NO,";
            sSQL = sSQL + " (SELECT ABS(SUM(" + Query.Decrypt(EmServ, EPayrollSession.IsEncrypt) + " )) FROM P_HTRX C " +
                " WHERE C.PERIOD=P_HTRX.PERIOD AND C.EMPCODE = P_HTRX.EMPCODE AND C.PAYCODE= P_HTRX.PAYCODE " +
                " AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL)) [CONTRIBUTION]";
            sSQL = sSQL + " FROM P_HTRX, EMPLOYEE, EMPSERV WHERE EMPSERV.PERIOD='" + sPeriod + "' AND P_HTRX.PERIOD = '" + sPeriod + "' ";
            sSQL += Type == "COM" ? " and P_HTRX.COMPANY='" + Selection + "'" : " and P_HTRX.CPFREFERENCE='" + Selection + "' ";
            sSQL += "\r\n AND (P_HTRX.TRIAL_RUN <>'T' OR P_HTRX.TRIAL_RUN IS NULL)";
            sSQL += " AND EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND P_HTRX.EMPCODE = EMPSERV.EMP_NO";
            // sFundType is placed into the paycode filter exactly as given.
            sSQL = sSQL + " AND P_HTRX.PAYCODE='" + sFundType + "'";
            if (sHideWageType == "Q")
            {
                sSQL = sSQL + "  AND P_HTRX.EMPCODE NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + WQuery + ")";
            }
            sSQL = sSQL + " AND EMPLOYEE.EMP_NO <>'' " + sXQuery + sUQuery;

            sSQL = sSQL + " GROUP BY P_HTRX.PERIOD,P_HTRX.EMPCODE,EMPLOYEE.EMP_NAME,EMPLOYEE.FUND_AC_NO,P_HTRX.PAYCODE " + (CPF_TYPE == "VOLUNTARY" ? "" : "\r\n ORDER BY " + sSortedBy);

            return sSQL;
        }

        /// <summary>
        /// Runs GetSQLFund once per fund and loads each result into its own dt table, then re-sorts
        /// the non-empty tables the same way GetCPFReturn does.
        /// </summary>
        public bool GetCPFReturnFund(ref DbConnect DbConn, bool bWithTrans, string Type, string Selection, string CPF_TYPE, string sPeriod)
        {
            bool sRes = false;
            try
            {
                string Fund = string.Empty, TableName = string.Empty;
                // Passes 1-8 map to CDAC, EUCF, MOSQ, OPTOUT, SINDA, UNI, UNION and COMC. For
                // VOLUNTARY, the community funds and COMC are queried with no fund code, while
                // OPTOUT, UNI and UNION always use their code.
                for (int S = 1; S <= 8; S++)
                {
                    if (S == 1)
                    {
                        Fund = CPF_TYPE == "VOLUNTARY" ? "" : "CDAC";
                        TableName = "dtCDAC";
                    }
                    else if (S == 2)
                    {
                        Fund = CPF_TYPE == "VOLUNTARY" ? "" : "EUCF";
                        TableName = "dtEUCF";
                    }
                    else if (S == 3)
                    {
                        Fund = CPF_TYPE == "VOLUNTARY" ? "" : "MOSQ";
                        TableName = "dtMOSQ";
                    }
                    else if (S == 4)
                    {
                        Fund = "OPTOUT";
                        TableName = "dtOPTOUT";
                    }
                    else if (S == 5)
                    {
                        Fund = CPF_TYPE == "VOLUNTARY" ? "" : "SINDA";
                        TableName = "dtSINDA";
                    }
                    else if (S == 6)
                    {
                        Fund = "UNI";
                        TableName = "dtUNI";
                    }
                    else if (S == 7)
                    {
                        Fund = "UNION";
                        TableName = "dtUNION";
                    }
                    else
                    {
                        Fund = CPF_TYPE == "VOLUNTARY" ? "" : "COMC";
                        TableName = "dtCOMC";
                    }
                    // The returned text is discarded, because OpenTable reads the query from sSQL.
                    this.GetSQLFund(Type, Selection, CPF_TYPE, sPeriod, Fund);
                    sRes = DbConn.OpenTable(sSQL, bWithTrans, TableName);
                    if (!sRes)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return sRes;
                    }
                }
                // Each non-empty table is replaced by a sorted copy with the same name; empty or
                // missing tables are left alone.
                DataView dv = null;
                if (DbConn.dbDataSet.Tables["dtCDAC"] != null && DbConn.dbDataSet.Tables["dtCDAC"].Rows.Count > 0)
                {
                    dv = new DataView(DbConn.dbDataSet.Tables["dtCDAC"]);
                    DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["dtCDAC"]);
                    dv.Sort = sSortedBy;
                    DbConn.dbDataSet.Tables.Add(dv.ToTable());
                }
                if (DbConn.dbDataSet.Tables["dtEUCF"] != null && DbConn.dbDataSet.Tables["dtEUCF"].Rows.Count > 0)
                {
                    dv = new DataView(DbConn.dbDataSet.Tables["dtEUCF"]);
                    DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["dtEUCF"]);
                    dv.Sort = sSortedBy;
                    DbConn.dbDataSet.Tables.Add(dv.ToTable());
                }
                if (DbConn.dbDataSet.Tables["dtOPTOUT"] != null && DbConn.dbDataSet.Tables["dtOPTOUT"].Rows.Count > 0)
                {
                    dv = new DataView(DbConn.dbDataSet.Tables["dtOPTOUT"]);
                    DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["dtOPTOUT"]);
                    dv.Sort = sSortedBy;
                    DbConn.dbDataSet.Tables.Add(dv.ToTable());
                }
                if (DbConn.dbDataSet.Tables["dtMOSQ"] != null && DbConn.dbDataSet.Tables["dtMOSQ"].Rows.Count > 0)
                {
                    dv = new DataView(DbConn.dbDataSet.Tables["dtMOSQ"]);
                    DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["dtMOSQ"]);
                    dv.Sort = sSortedBy;
                    DbConn.dbDataSet.Tables.Add(dv.ToTable());
                }
                if (DbConn.dbDataSet.Tables["dtSINDA"] != null && DbConn.dbDataSet.Tables["dtSINDA"].Rows.Count > 0)
                {
                    dv = new DataView(DbConn.dbDataSet.Tables["dtSINDA"]);
                    DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["dtSINDA"]);
                    dv.Sort = sSortedBy;
                    DbConn.dbDataSet.Tables.Add(dv.ToTable());
                }
                if (DbConn.dbDataSet.Tables["dtUNI"] != null && DbConn.dbDataSet.Tables["dtUNI"].Rows.Count > 0)
                {
                    dv = new DataView(DbConn.dbDataSet.Tables["dtUNI"]);
                    DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["dtUNI"]);
                    dv.Sort = sSortedBy;
                    DbConn.dbDataSet.Tables.Add(dv.ToTable());
                }
                if (DbConn.dbDataSet.Tables["dtUNION"] != null && DbConn.dbDataSet.Tables["dtUNION"].Rows.Count > 0)
                {
                    dv = new DataView(DbConn.dbDataSet.Tables["dtUNION"]);
                    DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["dtUNION"]);
                    dv.Sort = sSortedBy;
                    DbConn.dbDataSet.Tables.Add(dv.ToTable());
                }
                if (DbConn.dbDataSet.Tables["dtCOMC"] != null && DbConn.dbDataSet.Tables["dtCOMC"].Rows.Count > 0)
                {
                    dv = new DataView(DbConn.dbDataSet.Tables["dtCOMC"]);
                    DbConn.dbDataSet.Tables.Remove(DbConn.dbDataSet.Tables["dtCOMC"]);
                    dv.Sort = sSortedBy;
                    DbConn.dbDataSet.Tables.Add(dv.ToTable());
                }
                return sRes;
            }
            catch (Exception ex)
            {
                ErrMsg = ex.ToString();
                return sRes;
            }
        }

        /// <summary>
        /// Returns, through ref parameters, the total employer SDF amount of the period and the
        /// number of employees with a non-zero SDF line. The count comes from a subquery that
        /// numbers one row per employee and takes the highest number: three employees get
        /// ROW_NUMBER values 1, 2 and 3, and TOP 1 with ORDER BY 1 DESC returns 3.
        /// </summary>
        public bool GetTotalSDF(ref DbConnect DbConn, bool bWithTrans, string Type, string Selection, string sPeriod, ref double dSDFvalue, ref int iEmpCount)
        {
            sXQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            sUQuery = adtEmsGlobal.EmsGlobalQuery();
            // dSDFvalue is reset up front, but iEmpCount is set only when a result row exists, so
            // otherwise it keeps the caller's value.
            dSDFvalue = 0;
            sSQL = "\r\n SELECT SUM(" + Query.Decrypt(GetAMT_ER(), EPayrollSession.IsEncrypt) + " ) AS TOTAL_SDF,\r\n" +
                " (SELECT TOP 1 ROW_NUMBER() OVER(ORDER BY EMPCODE DESC)\r\n" +
                " FROM P_HTRX,EMPLOYEE \r\n" +
                " WHERE PERIOD = '" + sPeriod + "' AND PAYCODE = 'SDF'";
            sSQL += Type == "COM" ? " and P_HTRX.COMPANY='" + Selection + "'" : " and P_HTRX.CPFREFERENCE='" + Selection + "' ";
            // The same session fragments filter both the count subquery and the sum, so the count
            // and the total cover the same employees.
            sSQL = sSQL + "\r\n " + sXQuery + sUQuery +
                "\r\n AND EMPCODE = EMP_NO\r\n" +
                " AND " + Query.Decrypt(GetAMT_ER(), EPayrollSession.IsEncrypt) + "  <> 0 AND (TRIAL_RUN <>'T' OR TRIAL_RUN IS NULL)\r\n" +
                " GROUP BY EMPCODE\r\n" +
                " ORDER BY 1 DESC)EMPCOUNT\r\n" +
                " FROM P_HTRX,EMPLOYEE WHERE PAYCODE = 'SDF'\r\n" +
                " AND EMPLOYEE.EMP_NO <> '' " + sXQuery + sUQuery + "\r\n" +
                " AND P_HTRX.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
                " AND PERIOD = '" + sPeriod + "'";
            sSQL += Type == "COM" ? " and P_HTRX.COMPANY='" + Selection + "'" : " and P_HTRX.CPFREFERENCE='" + Selection + "' ";
            sSQL = sSQL + "\r\n AND " + Query.Decrypt(GetAMT_ER(), EPayrollSession.IsEncrypt) + "  <> 0 AND (TRIAL_RUN <>'T' OR TRIAL_RUN IS NULL)";
            bool sRes = DbConn.OpenTable(sSQL, bWithTrans, "sTempSDF");
            if (!sRes)
            {
                ErrMsg = DbConn.ErrMsg;
                return sRes;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["sTempSDF"] != null &&
                    DbConn.dbDataSet.Tables["sTempSDF"].Rows.Count > 0)
                {
                    // Both values are read from the single result row.
                    dSDFvalue = DbConn.dbDataSet.Tables["sTempSDF"].Rows[0]["TOTAL_SDF"].ToDouble();
                    iEmpCount = DbConn.dbDataSet.Tables["sTempSDF"].Rows[0]["EMPCOUNT"].ToInt();
                }
                return sRes;
            }
        }

        /// <summary>
        /// Same shape as GetTotalSDF but for the FWL paycode: it sums the employee amount column
        /// instead of the employer one and returns the count as EMP_FWLEMPCOUNT.
        /// </summary>
        public bool GetTotalFWL(ref DbConnect DbConn, bool bWithTrans, string Type, string Selection, string sPeriod, ref double dFWL, ref int iEmpCount)
        {
            sXQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            sUQuery = adtEmsGlobal.EmsGlobalQuery();
            dFWL = 0;
            sSQL = "\r\n SELECT SUM(" + Query.Decrypt(GetAMT_EE(), EPayrollSession.IsEncrypt) + " ) AS TOTAL_FWL,(SELECT TOP 1 ROW_NUMBER() OVER(ORDER BY EMPCODE DESC)\r\n" +
            " FROM P_HTRX,EMPLOYEE \r\n" +
            " WHERE PERIOD = '" + sPeriod + "' AND PAYCODE = 'FWL'";
            sSQL += Type == "COM" ? " and P_HTRX.COMPANY='" + Selection + "'" : " and P_HTRX.CPFREFERENCE='" + Selection + "' ";
            sSQL = sSQL + "\r\n " + sXQuery + sUQuery + "\r\n" +
                " AND EMPCODE = EMP_NO\r\n" +
                " AND " + Query.Decrypt(GetAMT_EE(), EPayrollSession.IsEncrypt) + "  <> 0 AND (TRIAL_RUN <>'T' OR TRIAL_RUN IS NULL)\r\n" +
                " GROUP BY EMPCODE\r\n" +
                " ORDER BY 1 DESC)EMP_FWLEMPCOUNT\r\n" +
                " FROM P_HTRX,EMPLOYEE\r\n" +
                " WHERE PAYCODE = 'FWL'\r\n" +
                " AND EMPLOYEE.EMP_NO <> '' " + sXQuery + sUQuery + "\r\n" +
                " AND P_HTRX.EMPCODE = EMPLOYEE.EMP_NO\r\n" +
                " AND PERIOD = '" + sPeriod + "' ";
                    sSQL += Type == "COM" ? " and P_HTRX.COMPANY='" + Selection + "'" : " and P_HTRX.CPFREFERENCE='" + Selection + "' ";
                    sSQL = sSQL + "\r\n" +
                " AND " + Query.Decrypt(GetAMT_EE(), EPayrollSession.IsEncrypt) + "  <> 0 AND (TRIAL_RUN <>'T' OR TRIAL_RUN IS NULL)";
            bool sRes = DbConn.OpenTable(sSQL, bWithTrans, "sTempFWL");
            if (!sRes)
            {
                ErrMsg = DbConn.ErrMsg;
                return sRes;
            }
            else
            {
                if (DbConn.dbDataSet.Tables["sTempFWL"] != null &&
                    DbConn.dbDataSet.Tables["sTempFWL"].Rows.Count > 0)
                {
                    dFWL = DbConn.dbDataSet.Tables["sTempFWL"].Rows[0]["TOTAL_FWL"].ToDouble();
                    iEmpCount = DbConn.dbDataSet.Tables["sTempFWL"].Rows[0]["EMP_FWLEMPCOUNT"].ToInt();
                }
                return sRes;
            }
        }

        /// <summary>
        /// Builds the MediSave submission text in the CPFPAL layout stored in OUTDSKCPF_D: a
        /// header, summary lines, one detail line per employee with a non-zero amount, and a
        /// footer. Employee rows come from MEDISAVE for the period's year, with the amount taken
        /// from the AmountColumn expression. It returns the text in FileWriterProcess, or an empty
        /// string with ErrMsg set when a read fails.
        /// </summary>
        public string ProcessMsoMediSave(ref DbConnect DbConn
                                                        , string QueryAll
                                                        , string Period
                                                        , string MsoAccount
                                                        , decimal interestFWL
                                                        , decimal interestCpf
                                                        , decimal addFwl
                                                        , decimal ComChecst
                                                        , string AdviceCode
                                                        , bool bExcludeFwlPayment
                                                        , string AmountColumn)
        {


            // The previous period is derived from the first day of the month, so 202401 becomes
            // 2023-12-01 and then 202312.
            DateTime current_period = DateTime.ParseExact(Period + "01", "yyyyMMdd",
                                                System.Globalization.CultureInfo.InvariantCulture).AddMonths(-1);

            string last_period = (current_period.Year).ToString() + (current_period.Month).ToString().PadLeft(2, '0');//get last period
            // MEDISAVE rows are keyed by year, so only the first four characters of the period are
            // used.
            string Year = Period.Substring(0, 4);
            DataTable dtEmpTrxSalDedMain = new DataTable();
            DataTable dtPGRP_TRX = new DataTable();
            DataTable dtLastPGRP_TRX = new DataTable();

            // The six date columns are added before the fill so the pay-group dates can be written
            // into each employee row below.
            dtEmpTrxSalDedMain.Columns.Add(new DataColumn("START_DATE", Type.GetType("System.DateTime")));
            dtEmpTrxSalDedMain.Columns.Add(new DataColumn("END_DATE", Type.GetType("System.DateTime")));
            dtEmpTrxSalDedMain.Columns.Add(new DataColumn("MID_DATE", Type.GetType("System.DateTime")));
            dtEmpTrxSalDedMain.Columns.Add(new DataColumn("LSTART_DATE", Type.GetType("System.DateTime")));
            dtEmpTrxSalDedMain.Columns.Add(new DataColumn("LEND_DATE", Type.GetType("System.DateTime")));
            dtEmpTrxSalDedMain.Columns.Add(new DataColumn("LMID_DATE", Type.GetType("System.DateTime")));

            // AmountColumn is inserted as SQL text and aliased MSO. Every other amount is a
            // constant 0, giving the row the shape that GenCPFReturnDetail and getStrDiskFormula
            // read. QueryAll is appended as extra filter text.
            sSQL = "SELECT (SELECT Emp_Status FROM [V_Employee_Status] VS WHERE VS.[PERIOD] = EMPSERV.PERIOD AND VS.EMP_NO = EMPLOYEE.EMP_NO) EMP_STATUS,EMPSERV.[PERIOD] as Prd, EMPSERV.[PERIOD], EMPCODE,EMPLOYEE.EMP_NO,EMP_NAME,PAY_GROUP,FUND_AC_NO,HIRED_DATE,TERMINATION_DATE,IS_SOCSO_OLD,PR_APPROVE_DATE,INC_DATE,LAST_PAYMENT_DATE, \r\n"
                    + " PAY_GROUP,FUND_LEVY,NATIONAL_CODE,NEW_IC,0 'FWL',0'SDF',0'CPF_WAGE',0'NETT_WAGE',0'VOLCPF',0'TOTAL_CPF'," + AmountColumn + " AS MSO,0 'CDAC', \r\n"
                    + " 0'COMC',0'MOSQ',0'EUCF',0'CPFOWWAGE',0'CPFAWWAGE' \r\n"
                    + " FROM MEDISAVE, EMPLOYEE, EMPSERV \r\n"
                    + " WHERE MEDISAVE.EMPCODE = EMPLOYEE.EMP_NO \r\n"
                    + " AND EMPSERV.EMP_NO = EMPLOYEE.EMP_NO \r\n"
                    + " AND EMPSERV.PERIOD = @PERIOD \r\n"
                    + " AND MEDISAVE.PERIOD = @YEAR\r\n"
                    + " AND EMPLOYEE.EMP_NO <>''" + QueryAll;

            // One parameter dictionary serves all three reads, and each query uses only the names
            // it contains.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("PERIOD", Period);
            param.Add("YEAR", Year);
            param.Add("LastPeriod", last_period);

            bool sRes = DbConn.FillTable(sSQL, false, ref dtEmpTrxSalDedMain, param);



            if (!sRes)
            {
                ErrMsg = DbConn.ErrMsg;
                return "";
            }
            else
            {
                sSQL = "SELECT RTRIM(PAY_GROUP)PAY_GROUP,[START_DATE],END_DATE,MID_DATE FROM PGRP_TRX WHERE[PERIOD] = @PERIOD";
                sRes = DbConn.FillTable(sSQL, false, ref dtPGRP_TRX, param);
                if (!sRes)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return "";
                }
                else
                {
                    sSQL = " SELECT RTRIM(PAY_GROUP)PAY_GROUP,[START_DATE] AS LSTART_DATE, END_DATE AS LEND_DATE, MID_DATE AS LMID_DATE FROM PGRP_TRX WHERE[PERIOD] = @LastPeriod";
                    sRes = DbConn.FillTable(sSQL, false, ref dtLastPGRP_TRX, param);
                    if (!sRes)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return "";
                    }
                    else
                    {
                        //dtEmpTrxSalDedMain
                        for (int i = 0; i < dtEmpTrxSalDedMain.Rows.Count; i++)
                        {
                            // Each employee gets its pay group's START, END and MID dates for the
                            // current period, and the previous period's dates as LSTART, LEND and
                            // LMID. A pay group with no PGRP_TRX row leaves these columns null.
                            DataRow[] PGRP_TRX_ROWS = dtPGRP_TRX.Select("PAY_GROUP = '" + dtEmpTrxSalDedMain.Rows[i]["PAY_GROUP"].ToString().Trim() + "'");
                            if (PGRP_TRX_ROWS != null && PGRP_TRX_ROWS.Length > 0)
                            {
                                dtEmpTrxSalDedMain.Rows[i]["START_DATE"] = PGRP_TRX_ROWS[0]["START_DATE"];
                                dtEmpTrxSalDedMain.Rows[i]["END_DATE"] = PGRP_TRX_ROWS[0]["END_DATE"];
                                dtEmpTrxSalDedMain.Rows[i]["MID_DATE"] = PGRP_TRX_ROWS[0]["MID_DATE"];
                            }
                            PGRP_TRX_ROWS = dtLastPGRP_TRX.Select("PAY_GROUP = '" + dtEmpTrxSalDedMain.Rows[i]["PAY_GROUP"].ToString().Trim() + "'");
                            if (PGRP_TRX_ROWS != null && PGRP_TRX_ROWS.Length > 0)
                            {
                                dtEmpTrxSalDedMain.Rows[i]["LSTART_DATE"] = PGRP_TRX_ROWS[0]["LSTART_DATE"];
                                dtEmpTrxSalDedMain.Rows[i]["LEND_DATE"] = PGRP_TRX_ROWS[0]["LEND_DATE"];
                                dtEmpTrxSalDedMain.Rows[i]["LMID_DATE"] = PGRP_TRX_ROWS[0]["LMID_DATE"];
                            }
                        }
                        dtEmpTrxSalDedMain.AcceptChanges();

                        // A 15-character account selects the newer layout, with its 15-character
                        // account field and 150-character lines.
                        isNewFileType = GetIsNewFileType(MsoAccount);

                        // totAmtPaid is added to here, not reset. For example, MSO amounts of
                        // 120.50 and 80.00 add 200.50, which the footer's TAMT prints as 20050
                        // with leading zeros.
                        foreach (DataRow row in dtEmpTrxSalDedMain.Rows)
                        {
                            totAmtPaid += Convert.ToDecimal(row["MSO"]);
                        }
                        // The header comes first because it resets totRec; the summary lines then
                        // carry the total.
                        GenCPFreturnHeader(ref DbConn, AdviceCode, MsoAccount, Period);
                        GenCPFreturnSumDetail(ref DbConn, AdviceCode, bExcludeFwlPayment, interestFWL, Period, MsoAccount, totAmtPaid);

                        // Rows with a zero amount produce no detail line.
                        foreach (DataRow dtEmpTrxMainRow in dtEmpTrxSalDedMain.Rows)
                        {
                            try
                            {
                                if (Convert.ToDecimal(dtEmpTrxMainRow["MSO"]) != 0)
                                {
                                    GenCPFReturnDetail(ref DbConn, dtEmpTrxMainRow, AdviceCode, Period, MsoAccount);
                                }
                            }
                            catch (Exception)
                            {
                                // an employee whose detail line cannot be built is skipped
                            }
                        }
                        // The footer is built from the first employee row, and only when there is
                        // at least one row.
                        if (dtEmpTrxSalDedMain.Rows.Count > 0)
                            GenCPFreturnFooter(ref FileWriterProcess, dtEmpTrxSalDedMain.Rows[0], AdviceCode, MsoAccount, Period);

                        return FileWriterProcess;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one employee's detail line from the D00-D99 layout rows, field by field in
        /// FIELDTYPE order. Amount and status codes are handled here and every other code in
        /// getStrDiskFormula. Fields accumulate in Str1, which is written to FileWriterProcess and
        /// cleared only for the 15-character account layout.
        /// </summary>
        protected void GenCPFReturnDetail(ref DbConnect dbconn, DataRow dtEmpTrxMainRow, string AdviseCode, string LoginPeriod, string MsoAccount)
        {
            int fieldLength = 0;
            string fieldValue = string.Empty;
            string sSql = "Select distinct Code, FieldType, Formula_Code, Col_From, Col_To, [Desc] as Descript, Value as ValueData, Format as FormatData, TRIMFUNCTION, Delimiter  from OUTDSKCPF_D Where [Code]='CPFPAL' and FIELDTYPE between 'D00' and 'D99'  order by FIELDTYPE ";
            DataTable dtFormat = new DataTable("OUTDSKCPF_D");
            // The layout is read again for every employee.
            dbconn.FillTable(sSql, false, ref dtFormat);

            foreach (DataRow dtFormatRow in dtFormat.Rows)
            {
                // The width counts both end columns, so columns 10 to 21 give 12 characters; an
                // EMP field is widened to 15 in the new layout.
                fieldLength = Convert.ToInt32(dtFormatRow["Col_To"]) - Convert.ToInt32(dtFormatRow["Col_From"]) + 1;
                string formulaCode = dtFormatRow["Formula_Code"].ToString().TrimEnd();
                if (formulaCode == "EMP" && isNewFileType)
                {
                    fieldLength = 15;
                }

                if (formulaCode == "MTH")
                {
                    fieldValue = AdviseCode;
                }
                else if (formulaCode == "OW")
                {
                    // Wages are written in cents by multiplying by 100, cutting at the decimal
                    // point and zero-padding: 1234.5 becomes 123450.0, then 123450, then
                    // 000000123450 in a 12-character field. Negative wages are written as all
                    // zeros.
                    if (Convert.ToDecimal(dtEmpTrxMainRow["CPFOWWAGE"]) >= 0)
                    {
                        fieldValue = Convert.ToString(Convert.ToDecimal(dtEmpTrxMainRow["CPFOWWAGE"]) * 100);
                        int pos = fieldValue.IndexOf('.');
                        fieldValue = pos > -1 ? fieldValue.Remove(pos) : fieldValue;
                        fieldValue = fieldValue.PadLeft(fieldLength, '0');
                    }
                    else
                    {
                        fieldValue = "0".PadLeft(fieldLength, '0');
                    }
                }
                else if (formulaCode == "AW")
                {
                    if (Convert.ToDecimal(dtEmpTrxMainRow["CPFAWWAGE"]) >= 0)
                    {
                        fieldValue = Convert.ToString(Convert.ToDecimal(dtEmpTrxMainRow["CPFAWWAGE"]) * 100);
                        int pos = fieldValue.IndexOf('.');
                        fieldValue = pos > -1 ? fieldValue.Remove(pos) : fieldValue;
                        fieldValue = fieldValue.PadLeft(fieldLength, '0');
                    }
                    else
                    {
                        fieldValue = "0".PadLeft(fieldLength, '0');
                    }
                }
                else if (formulaCode == "PAYC")
                {
                    // PAYC is always written as 01.
                    fieldValue = "01";
                }
                else if (formulaCode == "PAY")
                {
                    // With no CPF_TYPE set, the MSO amount is used, otherwise TOTAL_CPF. Either is
                    // made positive and truncated to cents, so -150.256 gives 15025.
                    if (string.IsNullOrEmpty(CPF_TYPE))
                        tmpNo = Math.Truncate(Math.Abs(Convert.ToDecimal(dtEmpTrxMainRow["MSO"])) * 100);
                    else
                        tmpNo = Math.Truncate(Math.Abs(Convert.ToDecimal(dtEmpTrxMainRow["TOTAL_CPF"])) * 100);
                    fieldValue = Convert.ToString(tmpNo);
                    fieldValue = fieldValue.Replace(".00", "");
                    fieldValue = fieldValue.PadLeft(fieldLength, '0');
                }
                else if (formulaCode == "EMPS")
                {
                    // The status from V_Employee_Status is written as is, except that Z, F and S
                    // are written as L.
                    string empStatus = dtEmpTrxMainRow["EMP_STATUS"].ToString().TrimEnd();
                    if (empStatus == "Z" || empStatus == "F" || empStatus == "S")
                    {
                        fieldValue = "L";
                    }
                    else
                    {
                        fieldValue = empStatus;
                    }
                }
                else
                {
                    fieldValue = getStrDiskFormula(dtFormatRow, dtEmpTrxMainRow, isNewFileType, ref CPF_TYPE, AdviseCode, MsoAccount, LoginPeriod);
                }

                // Common fitting for every field: drop .00, then cut to the width or pad on the
                // right with spaces.
                if (fieldValue.Contains(".00"))
                {
                    fieldValue = fieldValue.Replace(".00", "");
                }
                if (fieldValue.Length > fieldLength)
                {
                    fieldValue = fieldValue.Substring(0, fieldLength);
                }
                else if (fieldValue.Length < fieldLength)
                {
                    fieldValue = fieldValue.PadRight(fieldLength, ' ');
                }
                Str1 += fieldValue;
            }

            // Each line is padded to 150 characters and counted in totRec for the footer's TCNT.
            if (isNewFileType)
            {
                Str1 = Str1.PadRight(150, ' ');
                FileWriterProcess = FileWriterProcess + Str1 + "\r\n";
                Str1 = "";
                totRec++;
            }
        }

        /// <summary>
        /// Writes the header line from the H00-H99 layout rows and restarts the record count, so it
        /// must run before the summary and detail writers.
        /// </summary>
        protected void GenCPFreturnHeader(ref DbConnect dbconn, string AdvCode, string MsoAccount, string LoginPeriod)
        {
            totRec = 0;
            DataTable dtFormat = new DataTable("OUTDSKCPF_D");
            // The return value is ignored; the call only refreshes isNewFileType from the account.
            GetIsNewFileType(MsoAccount);
            string sSql = "Select distinct Code, FieldType, Formula_Code, Col_From, Col_To, [Desc] as Descript, Value as ValueData, Format as FormatData, TRIMFUNCTION, Delimiter  from OUTDSKCPF_D Where CODE='CPFPAL' and FieldType between 'H00' and 'H99' order by FieldType ";
            dbconn.FillTable(sSql, false, ref dtFormat);
            string line = "";
            foreach (DataRow dtFormatRow in dtFormat.Rows)
            {
                // Header fields need no employee data, so the first layout row is also passed as
                // the data row.
                line += getStrDiskFormula(dtFormatRow, dtFormat.Rows[0], isNewFileType, ref CPF_TYPE, AdvCode, MsoAccount, LoginPeriod);
            }
            if (isNewFileType)
            {
                line = line.PadRight(150, ' ');
            }
            // Unlike the detail and summary lines, the header is written in either layout and
            // counted as the first record.
            FileWriterProcess = FileWriterProcess + line + "\r\n";
            totRec++;
        }

        /// <summary>
        /// Tries one summary line for each advice code from 01 to 11, and processLine decides which
        /// ones are written. The sWebNumAddFWLValue parameter here is a decimal that hides the
        /// string field of the same name.
        /// </summary>
        protected void GenCPFreturnSumDetail(ref DbConnect DbConn, string AdvCode, bool IsFWL, decimal sWebNumAddFWLValue, string Period, string MsoAccount, decimal Amount)
        {
            processLine(ref DbConn, "01", AdvCode, IsFWL, sWebNumAddFWLValue, Period, MsoAccount, Amount);
            processLine(ref DbConn, "02", AdvCode, IsFWL, sWebNumAddFWLValue, Period, MsoAccount, Amount);
            processLine(ref DbConn, "03", AdvCode, IsFWL, sWebNumAddFWLValue, Period, MsoAccount, Amount);
            processLine(ref DbConn, "04", AdvCode, IsFWL, sWebNumAddFWLValue, Period, MsoAccount, Amount);
            processLine(ref DbConn, "05", AdvCode, IsFWL, sWebNumAddFWLValue, Period, MsoAccount, Amount);
            processLine(ref DbConn, "06", AdvCode, IsFWL, sWebNumAddFWLValue, Period, MsoAccount, Amount);
            processLine(ref DbConn, "07", AdvCode, IsFWL, sWebNumAddFWLValue, Period, MsoAccount, Amount);
            processLine(ref DbConn, "08", AdvCode, IsFWL, sWebNumAddFWLValue, Period, MsoAccount, Amount);
            processLine(ref DbConn, "09", AdvCode, IsFWL, sWebNumAddFWLValue, Period, MsoAccount, Amount);
            processLine(ref DbConn, "10", AdvCode, IsFWL, sWebNumAddFWLValue, Period, MsoAccount, Amount);
            processLine(ref DbConn, "11", AdvCode, IsFWL, sWebNumAddFWLValue, Period, MsoAccount, Amount);
        }

        /// <summary>
        /// Builds one summary line from the S00-S99 layout for the advice code AdViceCode. Code 01
        /// is always written and carries the total amount, and code 08 carries the additional FWL
        /// unless it is excluded. Other codes have a zero amount and so are not written.
        /// </summary>
        protected void processLine(ref DbConnect DbConn, string AdViceCode, string AdvCode, bool isExcludeFWL, decimal sWebNumAddFWLValue, string Period, string MsoAccount, decimal Amount)
        {
            bool isWriteLine = false;
            string sSql = "Select distinct Code, FieldType, Formula_Code, Col_From, Col_To, [Desc] as Descript, Value as ValueData, Format as FormatData, TRIMFUNCTION, Delimiter  from OUTDSKCPF_D Where CODE='CPFPAL' and FieldType between 'S00' and 'S99' order by FieldType ";
            // The layout is loaded through DbConn.OpenTable into the data set table OUTDSKCPF_D
            // and then read back from there.
            DbConn.OpenTable(sSql, false, "OUTDSKCPF_D");
            DataTable dtFormat = DbConn.dbDataSet.Tables["OUTDSKCPF_D"];
            string line = "";
            string formulaCode = "";
            int fieldLength = 0;

            foreach (DataRow dtFormatRow in dtFormat.Rows)
            {
                tmpNo = 0;
                fieldLength = Convert.ToInt32(dtFormatRow["Col_To"].ToString().TrimEnd()) - Convert.ToInt32(dtFormatRow["Col_From"].ToString().TrimEnd()) + 1;
                formulaCode = dtFormatRow["formula_code"].ToString().TrimEnd();
                if (formulaCode == "SAMT")
                {
                    // only the total amount and the additional FWL are carried in the summary lines
                    if (AdViceCode == "01")
                    {
                        // The amount is made positive and truncated to cents, so 1234.567 gives
                        // 123456, zero-padded to the field width.
                        tmpNo = Math.Truncate(Math.Abs(Amount) * 100);
                    }
                    else if (AdViceCode == "08")
                    {
                        // Unlike the total, the additional FWL is not made positive before
                        // truncation.
                        if (isExcludeFWL)
                            tmpNo = 0;
                        else
                            tmpNo = Math.Truncate(sWebNumAddFWLValue * 100);
                    }
                    else
                    {
                        tmpNo = 0;
                    }

                    // isWriteLine follows the last SAMT field of the layout.
                    if (AdViceCode == "01")
                        isWriteLine = true;
                    else
                        isWriteLine = tmpNo != 0;

                    line += Convert.ToString(tmpNo).PadLeft(fieldLength, '0');
                }
                else if (formulaCode == "DCNT")
                {
                    // DCNT is always written as a zero count.
                    tmpNo = 0;
                    line += Convert.ToString(tmpNo).PadLeft(fieldLength, '0');
                }
                else if (formulaCode == "ADV")
                {
                    line += AdViceCode;
                }
                else
                {
                    line += getStrDiskFormula(dtFormatRow, dtFormatRow, isNewFileType, ref CPF_TYPE, AdvCode, MsoAccount, Period);
                }
            }

            // Only the 15-character account layout writes summary lines, and each line written is
            // counted.
            if (isWriteLine)
            {
                if (isNewFileType)
                {
                    line = line.PadRight(150, ' ');
                    FileWriterProcess = FileWriterProcess + line + "\r\n";
                    totRec++;
                }
            }
        }

        /// <summary>
        /// Writes the footer from the F00-F99 layout. The FileWriterProcess parameter is passed by
        /// ref from the field of the same name, so the appended line lands in the field.
        /// </summary>
        protected void GenCPFreturnFooter(ref string FileWriterProcess, DataRow dtEmpRow, string AdvCode, string MsoAccount, string Period)
        {
            // The layout is read through csReportFlex with its own connection token rather than
            // through DbConn, and without DISTINCT.
            DbToken dbToken = csReportFlex.GetDataConnToken();
            string sSql = "Select Code, FieldType, Formula_Code, Col_From, Col_To, [Desc] as Descript, Value as ValueData, Format as FormatData, TRIMFUNCTION, Delimiter from OUTDSKCPF_D Where [Code]='CPFPAL' and FIELDTYPE between 'F00' and 'F99'  order by FIELDTYPE ";
            DataTable dtFormat = csReportFlex.FillDataSetForReport(dbToken, sSql, "OUTDSKCPF_D");
            string line = "";
            // totRec is incremented before the fields are built, so TCNT includes the footer: a
            // header, an 01 summary line, three details and the footer give 6.
            totRec++;
            foreach (DataRow dtFormatRow in dtFormat.Rows)
            {
                // GetIsNewFileType is evaluated again for each field.
                line += getStrDiskFormula(dtFormatRow, dtEmpRow, GetIsNewFileType(MsoAccount), ref CPF_TYPE, AdvCode, MsoAccount, Period);
            }
            if (isNewFileType)
            {
                line = line.PadRight(150, ' ');
            }
            FileWriterProcess = FileWriterProcess + line + "\r\n";
        }

        /// <summary>
        /// Renders one layout field. The generic codes SPC, FIX, EMP, YMTH and MTH finish early,
        /// right-aligned to the width. Everything else is handled by record type, taken from the
        /// first letter of FIELDTYPE: H header codes, S pass-through, D employee codes and F footer
        /// totals. An unknown code gives spaces, except in D rows, where it gives an empty string.
        /// </summary>
        protected string getStrDiskFormula(DataRow dtTempRow, DataRow dtEmpRow, bool isNewFileType, ref string CPF_TYPE, string AdvCode, string msoaccount, string logonperiod)
        {
            // The width is Col_To - Col_From + 1, read as decimals; EMP in the new layout is 15
            // wide.
            decimal fieldLength = Convert.ToDecimal(dtTempRow["Col_To"]) - Convert.ToDecimal(dtTempRow["Col_From"]) + 1;
            string fieldValue = "";
            string result = "";
            string formulaCode = dtTempRow["Formula_Code"].ToString().TrimEnd();
            if (formulaCode == "EMP" && isNewFileType)
            {
                fieldLength = 15;
            }
            bool isDone = false;
            // Zero-based column positions, so colTo - colFrom + 1 equals the width.
            int colTo = Convert.ToInt32(Convert.ToDecimal(dtTempRow["Col_To"])) - 1;
            int colFrom = Convert.ToInt32(Convert.ToDecimal(dtTempRow["Col_From"])) - 1;

            // SPC is all spaces.
            if (formulaCode == "SPC")
            {
                fieldValue = fieldValue.PadRight(colTo - colFrom + 1, ' ');
                isDone = true;
            }
            else if (formulaCode == "FIX")
            {
                // FIX writes the layout's fixed Value text, cut or right-padded to the width.
                fieldValue = dtTempRow["ValueData"].ToString().TrimEnd();
                if (fieldValue.Length > fieldLength)
                {
                    fieldValue = fieldValue.Substring(0, Convert.ToInt32(fieldLength));
                }
                else if (fieldValue.Length < fieldLength)
                {
                    fieldValue = fieldValue.PadRight(Convert.ToInt32(fieldLength), ' ');
                }
                isDone = true;
            }
            else if (formulaCode == "EMP")
            {
                // the voluntary, MSO and CPF account all come from the given account number
                if (isNewFileType)
                {
                    // In the new layout the account is kept untrimmed at width 15; otherwise
                    // trailing spaces are removed.
                    fieldLength = 15;
                    fieldValue = msoaccount;
                }
                else
                {
                    fieldValue = msoaccount.TrimEnd();
                }
                isDone = true;
            }
            else if (formulaCode == "YMTH")
            {
                fieldValue = logonperiod;
                isDone = true;
            }
            else if (formulaCode == "YMD")
            {
                // YMD is today's date as yyyyMMdd, so 5 March 2024 gives 20240305. It does not set
                // isDone, so the record-type branch below produces the final text.
                DateTime now = DateTime.Now;
                fieldValue = Convert.ToString(now.Year);
                if (now.Month < 10)
                    fieldValue = fieldValue + "0" + Convert.ToString(now.Month);
                else
                    fieldValue += Convert.ToString(now.Month);
                if (now.Day < 10)
                    fieldValue = fieldValue + "0" + Convert.ToString(now.Day);
                else
                    fieldValue += Convert.ToString(now.Day);
            }
            else if (formulaCode == "MTH")
            {
                fieldValue = AdvCode;
                isDone = true;
            }

            // Generic fitting: drop .00, then cut to the width or pad on the left, so these fields
            // are right-aligned.
            if (fieldValue.Contains(".00"))
            {
                fieldValue = fieldValue.Replace(".00", "");
            }
            if (fieldValue.Length > fieldLength)
            {
                result = fieldValue.Substring(0, Convert.ToInt32(fieldLength));
            }
            else
            {
                result = fieldValue.PadLeft(Convert.ToInt32(fieldLength), ' ');
            }

            // Completed generic codes return here.
            if (isDone)
            {
                return result;
            }

            // The first letter of FIELDTYPE gives the record: H header, S summary, D detail, F
            // footer.
            string fieldType = dtTempRow["FIELDTYPE"].ToString().TrimEnd().Substring(0, 1);
            string formula = dtTempRow["Formula_Code"].ToString().TrimEnd();

            if (fieldType == "H")
            {
                // RSV and ADV are blank in header records.
                if (formula == "RSV")
                {
                    fieldValue = fieldValue.PadRight(colTo - colFrom + 1, ' ');
                }
                else if (formula == "ADV")
                {
                    fieldValue = fieldValue.PadRight(colTo - colFrom + 1, ' ');
                }
                // TIM is the current time as HHmmss, so 09:05:07 gives 090507.
                if (formula == "TIM")
                {
                    DateTime now = DateTime.Now;
                    if (now.Hour < 10)
                        fieldValue = "0" + Convert.ToString(now.Hour);
                    else
                        fieldValue = Convert.ToString(now.Hour);
                    if (now.Minute < 10)
                        fieldValue = fieldValue + "0" + Convert.ToString(now.Minute);
                    else
                        fieldValue += Convert.ToString(now.Minute);
                    if (now.Second < 10)
                        fieldValue = fieldValue + "0" + Convert.ToString(now.Second);
                    else
                        fieldValue += Convert.ToString(now.Second);
                }
                if (fieldValue.Length > fieldLength)
                {
                    result = fieldValue.Substring(0, Convert.ToInt32(fieldLength));
                }
                else
                {
                    result = fieldValue.PadLeft(Convert.ToInt32(fieldLength), ' ');
                }
            }
            else if (fieldType == "S")
            {
                // Summary fields keep the generic result unless a value was produced.
                if (fieldValue != "")
                {
                    result = fieldValue;
                }
            }
            else if (fieldType == "D")
            {
                // Detail fields read the employee row. The value is cut to the width but not
                // padded, because GenCPFReturnDetail pads it on the right.
                string fundAcNo = dtEmpRow["FUND_AC_NO"].ToString().TrimEnd();
                tmpNo = 0;
                if (formula == "NAM")
                {
                    fieldValue = dtEmpRow["EMP_NAME"].ToString().TrimEnd();
                }
                else if (formula == "IC-ID")
                {
                    // IC-ID is T when the fund account starts with T, and S otherwise, including
                    // for an empty account.
                    if (fundAcNo != "")
                    {
                        if (fundAcNo.Substring(0, 1) == "T")
                            fieldValue = "T";
                        else
                            fieldValue = "S";
                    }
                    else
                    {
                        fieldValue = "S";
                    }
                }
                else if (formula == "EMPE2")
                {
                    // EMPE2 keeps or adds the leading S; EMPE strips a leading S or T.
                    fieldValue = GetCPFACT(fundAcNo, false);
                }
                else if (formula == "EMPE")
                {
                    fieldValue = GetCPFACT(fundAcNo, true);
                }
                if (fieldValue.Length > fieldLength)
                {
                    result = fieldValue.Substring(0, Convert.ToInt32(fieldLength));
                }
                else
                {
                    result = fieldValue;
                }
            }
            else if (fieldType == "F")
            {
                // TCNT is the record count and TAMT the total paid in cents, both zero-padded; a
                // total of 200.50 gives 20050.
                if (formula == "TCNT")
                {
                    fieldValue = Convert.ToString(totRec).PadLeft(Convert.ToInt32(fieldLength), '0');
                }
                else if (formula == "TAMT")
                {
                    fieldValue = Convert.ToString(Math.Truncate(totAmtPaid * 100)).PadLeft(Convert.ToInt32(fieldLength), '0');
                }
                if (fieldValue.Length > fieldLength)
                {
                    result = fieldValue.Substring(0, Convert.ToInt32(fieldLength));
                }
                else if (fieldValue.Length < fieldLength)
                {
                    result = fieldValue.PadLeft(Convert.ToInt32(fieldLength), ' ');
                }
                else if (fieldValue != "")
                {
                    result = fieldValue;
                }
            }
            return result;
        }

        /// <summary>
        /// Normalises a fund account number. With ExcludeS, a leading S or T is removed (S1234567A
        /// becomes 1234567A), and an A or B account ending in '-' has the '-' replaced by Z (A123-
        /// becomes A123Z). Without ExcludeS, an account that does not start with S or T gets an S
        /// prefix. Finally, only the first character after the first dot is kept and any other dots
        /// are removed, so 123.45 becomes 1234.
        /// </summary>
        protected string GetCPFACT(string FundAct, bool ExcludeS)
        {
            string actNo = "";
            int pos = 0;
            if (ExcludeS)
            {
                if (FundAct != "")
                {
                    if (FundAct.Substring(0, 1) == "S" || FundAct.Substring(0, 1) == "T")
                    {
                        FundAct = FundAct.Substring(1, FundAct.Length - 1);
                    }
                    else if (FundAct.Substring(FundAct.Length - 1, 1) == "-" && (FundAct.Substring(0, 1) == "A" || FundAct.Substring(0, 1) == "B"))
                    {
                        FundAct = FundAct.Substring(0, FundAct.Length - 1) + "Z";
                    }
                }
            }
            else
            {
                if (FundAct != "")
                {
                    if (FundAct.Substring(0, 1) != "S" && FundAct.Substring(0, 1) != "T")
                    {
                        if (FundAct.Substring(FundAct.Length - 1, 1) == "-" && (FundAct.Substring(FundAct.Length - 1, 1) == "A" || FundAct.Substring(FundAct.Length - 1, 1) == "B"))
                        {
                            FundAct = FundAct.Substring(0, FundAct.Length - 1) + "Z";
                        }
                        FundAct = "S" + FundAct;
                    }
                }
            }
            pos = FundAct.IndexOf(".");
            if (pos > 0)
            {
                actNo = FundAct.Substring(0, pos) + FundAct.Substring(pos + 1, 1);
            }
            else
            {
                actNo = FundAct;
            }
            actNo = actNo.Replace(".", "");
            return actNo;
        }

        /// <summary>
        /// Sets and returns isNewFileType: it is true only when the trimmed account is exactly 15
        /// characters, so callers may use either the field or the result.
        /// </summary>
        protected bool GetIsNewFileType(string volaccno)
        {
            if (volaccno != "")
            {
                if (volaccno.ToString().TrimEnd().Length == 15)
                    isNewFileType = true;
                else
                    isNewFileType = false;
            }
            else
            {
                isNewFileType = false;
            }
            return isNewFileType;
        }

        /// <summary>
        /// Returns one column, fldname, of the company that owns the statutory account accno of
        /// type acctype in the given country. Companies other than the code ALL are tried first,
        /// then ALL. With no match, the result is an empty string.
        /// </summary>
        private string GetCompanyName(ref DbConnect DbConn, string Country, string accno, string acctype, string fldname)
        {
            string sCompanyName = string.Empty;
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("COUNTRY", Country);
            param.Add("ACCTYPE", acctype);
            param.Add("ACCNO", accno);

            DataTable dtCompany = new DataTable("tempcompanyName");
            // The lookup values are SQL parameters; only the column name is placed in the text.
            string sSql = " SELECT TOP 1 " + fldname + " FROM COMPANIES, STATUTORY, COMPANIES_COUNTRIES  WHERE COMPANIES.COMPANYCODE=COMPANIES_COUNTRIES.COMPANYCODE AND COMPANIES_COUNTRIES.COUNTRY=@COUNTRY AND COMPANIES.COMPANYCODE=STATUTORY.COMPANYCODE AND TRANSTYPE=@ACCTYPE AND TRANSVALUE=@ACCNO AND STATUTORY.COMPANYCODE <> 'ALL'";
            DbConn.FillTable(sSql, false, ref dtCompany, param);
            if (dtCompany == null || dtCompany.Rows.Count == 0)
            {
                dtCompany = new DataTable("tempcompanyName");
                sSql = " SELECT TOP 1 " + fldname + " FROM COMPANIES, STATUTORY, COMPANIES_COUNTRIES  WHERE COMPANIES.COMPANYCODE=COMPANIES_COUNTRIES.COMPANYCODE AND COMPANIES_COUNTRIES.COUNTRY=@COUNTRY AND COMPANIES.COMPANYCODE=STATUTORY.COMPANYCODE AND TRANSTYPE=@ACCTYPE AND TRANSVALUE=@ACCNO AND STATUTORY.COMPANYCODE = 'ALL'";
                DbConn.FillTable(sSql, false, ref dtCompany, param);
            }
            if (dtCompany != null)
            {
                // TOP 1 returns at most one row, so the loop takes that row's value.
                foreach (DataRow row in dtCompany.Rows)
                {
                    sCompanyName = row[fldname].ToString().TrimEnd();
                }
            }
            return sCompanyName;
        }

        /// <summary>
        /// Builds the MediSave submission in the segment layout instead of the CPFPAL layout: UNB,
        /// UNH, BGM, DTM, MOA, NAD, RFF and QTY, then MOA, NAD and DTM for each employee, then CNT
        /// and RES. Inputs are stored in fields first, because the segment writers take no
        /// parameters. It returns FileWriterProcess, or an empty string with ErrMsg set when a read
        /// fails.
        /// </summary>
        public string ProcessMsoPATMediSave(ref DbConnect DbConn
                                                        , string QueryAll
                                                        , string Cycle
                                                        , string Period
                                                        , string MsoAccount
                                                        , decimal interestFWL
                                                        , decimal interestCpf
                                                        , decimal addFwl
                                                        , decimal ComChecst
                                                        , string AdviceCode
                                                        , string ChestFactor
                                                        , string DateID
                                                        , bool bExcludeFwlPayment)
        {
            DateTime current_period = DateTime.ParseExact(Period + "01", "yyyyMMdd",
                                                System.Globalization.CultureInfo.InvariantCulture).AddMonths(-1);
            // doDTM writes the first six characters of this value as the period segment.
            logonperiod = Period;

            string last_period = (current_period.Year).ToString() + (current_period.Month).ToString().PadLeft(2, '0');//get last period
            string Year = Period.Substring(0, 4);
            DataTable dtEmpTrxSalDedMain = new DataTable();
            DataTable dtPGRP_TRX = new DataTable();
            DataTable dtLastPGRP_TRX = new DataTable();

            dtEmpTrxSalDedMain.Columns.Add(new DataColumn("START_DATE", typeof(DateTime)));
            dtEmpTrxSalDedMain.Columns.Add(new DataColumn("END_DATE", typeof(DateTime)));
            dtEmpTrxSalDedMain.Columns.Add(new DataColumn("MID_DATE", typeof(DateTime)));
            dtEmpTrxSalDedMain.Columns.Add(new DataColumn("LSTART_DATE", typeof(DateTime)));
            dtEmpTrxSalDedMain.Columns.Add(new DataColumn("LEND_DATE", typeof(DateTime)));
            dtEmpTrxSalDedMain.Columns.Add(new DataColumn("LMID_DATE", typeof(DateTime)));

            // Copied into the string fields that the MOA writers parse; both late-payment fields
            // take the interest arguments.
            sWebNumAddFWLValue = addFwl.ToString();
            sWebNumCommFactorValue = ComChecst.ToString();
            sWebNumInterestFWLValue = interestFWL.ToString();
            sWebNumInterestCPFContValue = interestCpf.ToString();
            sWebNumFWLLateValue = interestFWL.ToString();
            sWebNumCPFLateValue = interestCpf.ToString();
            sWebNumAdviseCodeValue = AdviceCode;
            sWebNumChestFactorValue = ChestFactor;
            isExcludeFWL = bExcludeFwlPayment;
            sddlDateID = DateID;

            // Same employee read as ProcessMsoMediSave, except that EMP_STATUS comes from EMPSERV
            // and the MEDISAVE column is the amount.
            sSQL = "SELECT EMPSERV.EMP_STATUS,EMPSERV.[PERIOD] as Prd, EMPSERV.[PERIOD], EMPCODE,EMPLOYEE.EMP_NO,EMP_NAME,PAY_GROUP,FUND_AC_NO,HIRED_DATE,TERMINATION_DATE,IS_SOCSO_OLD,PR_APPROVE_DATE,INC_DATE,LAST_PAYMENT_DATE, \r\n"
                    + " PAY_GROUP,FUND_LEVY,NATIONAL_CODE,NEW_IC,0 'FWL',0'SDF',0'CPF_WAGE',0'NETT_WAGE',0'VOLCPF',0'TOTAL_CPF',MEDISAVE AS MSO,0 'CDAC', \r\n"
                    + " 0'COMC',0'MOSQ',0'EUCF',0'CPFOWWAGE',0'CPFAWWAGE' \r\n"
                    + " FROM MEDISAVE, EMPLOYEE, EMPSERV \r\n"
                    + " WHERE MEDISAVE.EMPCODE = EMPLOYEE.EMP_NO \r\n"
                    + " AND EMPSERV.EMP_NO = EMPLOYEE.EMP_NO \r\n"
                    + " AND EMPSERV.PERIOD = @PERIOD \r\n"
                    + " AND MEDISAVE.PERIOD = @YEAR\r\n"
                    + " AND EMPLOYEE.EMP_NO <>''" + QueryAll;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("PERIOD", Period);
            param.Add("YEAR", Year);
            param.Add("LastPeriod", last_period);

            bool sRes = DbConn.FillTable(sSQL, false, ref dtEmpTrxSalDedMain, param);

            if (!sRes)
            {
                ErrMsg = DbConn.ErrMsg;
                return "";
            }
            else
            {
                sSQL = "SELECT RTRIM(PAY_GROUP)PAY_GROUP,[START_DATE],END_DATE,MID_DATE FROM PGRP_TRX WHERE[PERIOD] = @PERIOD";
                sRes = DbConn.FillTable(sSQL, false, ref dtPGRP_TRX, param);
                if (!sRes)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return "";
                }
                else
                {
                    sSQL = " SELECT RTRIM(PAY_GROUP)PAY_GROUP,[START_DATE] AS LSTART_DATE, END_DATE AS LEND_DATE, MID_DATE AS LMID_DATE FROM PGRP_TRX WHERE[PERIOD] = @LastPeriod";
                    sRes = DbConn.FillTable(sSQL, false, ref dtLastPGRP_TRX, param);
                    if (!sRes)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return "";
                    }
                    else
                    {
                        for (int i = 0; i < dtEmpTrxSalDedMain.Rows.Count; i++)
                        {
                            DataRow[] PGRP_TRX_ROWS = dtPGRP_TRX.Select("PAY_GROUP = '" + dtEmpTrxSalDedMain.Rows[i]["PAY_GROUP"].ToString().Trim() + "'");
                            if (PGRP_TRX_ROWS != null && PGRP_TRX_ROWS.Length > 0)
                            {
                                dtEmpTrxSalDedMain.Rows[i]["START_DATE"] = PGRP_TRX_ROWS[0]["START_DATE"];
                                dtEmpTrxSalDedMain.Rows[i]["END_DATE"] = PGRP_TRX_ROWS[0]["END_DATE"];
                                dtEmpTrxSalDedMain.Rows[i]["MID_DATE"] = PGRP_TRX_ROWS[0]["MID_DATE"];
                            }
                            PGRP_TRX_ROWS = dtLastPGRP_TRX.Select("PAY_GROUP = '" + dtEmpTrxSalDedMain.Rows[i]["PAY_GROUP"].ToString().Trim() + "'");
                            if (PGRP_TRX_ROWS != null && PGRP_TRX_ROWS.Length > 0)
                            {
                                dtEmpTrxSalDedMain.Rows[i]["LSTART_DATE"] = PGRP_TRX_ROWS[0]["LSTART_DATE"];
                                dtEmpTrxSalDedMain.Rows[i]["LEND_DATE"] = PGRP_TRX_ROWS[0]["LEND_DATE"];
                                dtEmpTrxSalDedMain.Rows[i]["LMID_DATE"] = PGRP_TRX_ROWS[0]["LMID_DATE"];
                            }
                        }
                        dtEmpTrxSalDedMain.AcceptChanges();

                        // Employer name for the NAD segment, looked up by the MSO account for
                        // SINGAPORE.
                        string sCompanyname = GetCompanyName(ref DbConn, "SINGAPORE", MsoAccount, "MSOACCNO", "COMPANYNAME");
                        // Fixing CPF_TYPE to MSO selects the short MOA set (AV1 and AV9), skips
                        // the QTY segments, and makes AV1 and AV2 carry the MSO amounts.
                        CPF_TYPE = "MSO";
                        CPFLateInterest = Convert.ToDecimal(sWebNumCPFLateValue);
                        FWLLateInterest = Convert.ToDecimal(sWebNumFWLLateValue);
                        // totAmtPaid restarts here. GetAmount adds to it while the summary is
                        // written, and genTotalContribution prints it.
                        totAmtPaid = 0;
                        NAV1 = 0;
                        NAV2 = 0;
                        nFactor = Convert.ToDecimal(sWebNumChestFactorValue);
                        cDateIdentifier = sddlDateID;
                        isNewFileType = GetIsNewFileType(MsoAccount);

                        // totMSO first holds the total of all rows for the summary AV1 amount; it
                        // is then reset and reused for each employee.
                        foreach (DataRow row in dtEmpTrxSalDedMain.Rows)
                        {
                            totMSO += Convert.ToDecimal(row["MSO"]);
                        }
                        GenLineSummary(MsoAccount, sCompanyname);

                        totMSO = 0;
                        // Missing or empty dates are replaced by 1900-01-01, so the comparisons
                        // below never meet a null.
                        DateTime processEmpMin2Day = DateTime.Parse("01/01/1900");
                        DateTime NSTART_DATE = processEmpMin2Day, NMID_DATE = processEmpMin2Day, NEND_DATE = processEmpMin2Day, NSTART_DATE_1 = processEmpMin2Day, NEND_DATE_1 = processEmpMin2Day;
                        DateTime INC_DATE = processEmpMin2Day, TERMINATION_DATE = processEmpMin2Day, HIRED_DATE = processEmpMin2Day, LAST_PAYMENT_DATE = processEmpMin2Day, PR_APPROVE_DATE = processEmpMin2Day;

                        foreach (DataRow dtEmpTrxMainRow in dtEmpTrxSalDedMain.Rows)
                        {
                            // Rows with a zero amount are skipped before any status work.
                            if (Convert.ToDecimal(dtEmpTrxMainRow["MSO"]) == 0)
                                continue;

                            int termPrd = 0; int lastPaymentPeriod = 0;
                            // Month index is year*12+month, so consecutive months differ by 1 even
                            // across a year end: 202312 gives 24288 and 202401 gives 24289.
                            int processPeriod = (Convert.ToInt32(Period.Substring(0, 4)) * 12) + Convert.ToInt32(Period.Substring(4, 2));

                            //Add Check to avoid DateTime Object Null
                            INC_DATE = dtEmpTrxMainRow["INC_DATE"] == null || string.IsNullOrEmpty(dtEmpTrxMainRow["INC_DATE"].ToString()) ? processEmpMin2Day : Convert.ToDateTime(dtEmpTrxMainRow["INC_DATE"].ToString());
                            TERMINATION_DATE = dtEmpTrxMainRow["TERMINATION_DATE"] == null || string.IsNullOrEmpty(dtEmpTrxMainRow["TERMINATION_DATE"].ToString()) ? processEmpMin2Day : Convert.ToDateTime(dtEmpTrxMainRow["TERMINATION_DATE"].ToString());
                            HIRED_DATE = dtEmpTrxMainRow["HIRED_DATE"] == null || string.IsNullOrEmpty(dtEmpTrxMainRow["HIRED_DATE"].ToString()) ? processEmpMin2Day : Convert.ToDateTime(dtEmpTrxMainRow["HIRED_DATE"].ToString());
                            LAST_PAYMENT_DATE = dtEmpTrxMainRow["LAST_PAYMENT_DATE"] == null || string.IsNullOrEmpty(dtEmpTrxMainRow["LAST_PAYMENT_DATE"].ToString()) ? processEmpMin2Day : Convert.ToDateTime(dtEmpTrxMainRow["LAST_PAYMENT_DATE"].ToString());
                            PR_APPROVE_DATE = dtEmpTrxMainRow["PR_APPROVE_DATE"] == null || string.IsNullOrEmpty(dtEmpTrxMainRow["PR_APPROVE_DATE"].ToString()) ? processEmpMin2Day : Convert.ToDateTime(dtEmpTrxMainRow["PR_APPROVE_DATE"].ToString());
                            NSTART_DATE = dtEmpTrxMainRow["START_DATE"] == null || string.IsNullOrEmpty(dtEmpTrxMainRow["START_DATE"].ToString()) ? processEmpMin2Day : Convert.ToDateTime(dtEmpTrxMainRow["START_DATE"].ToString());
                            NMID_DATE = dtEmpTrxMainRow["MID_DATE"] == null || string.IsNullOrEmpty(dtEmpTrxMainRow["MID_DATE"].ToString()) ? processEmpMin2Day : Convert.ToDateTime(dtEmpTrxMainRow["MID_DATE"].ToString());
                            NEND_DATE = dtEmpTrxMainRow["END_DATE"] == null || string.IsNullOrEmpty(dtEmpTrxMainRow["END_DATE"].ToString()) ? processEmpMin2Day : Convert.ToDateTime(dtEmpTrxMainRow["END_DATE"].ToString());
                            NSTART_DATE_1 = dtEmpTrxMainRow["START_DATE"] == null || string.IsNullOrEmpty(dtEmpTrxMainRow["START_DATE"].ToString()) ? processEmpMin2Day : Convert.ToDateTime(dtEmpTrxMainRow["START_DATE"].ToString());
                            NEND_DATE_1 = dtEmpTrxMainRow["END_DATE"] == null || string.IsNullOrEmpty(dtEmpTrxMainRow["END_DATE"].ToString()) ? processEmpMin2Day : Convert.ToDateTime(dtEmpTrxMainRow["END_DATE"].ToString());

                            // termPrd and lastPaymentPeriod take the row's PERIOD index only when
                            // that date falls inside the pay group's START-END window; otherwise
                            // they stay 0.
                            if (LAST_PAYMENT_DATE != processEmpMin2Day && LAST_PAYMENT_DATE >= NSTART_DATE && LAST_PAYMENT_DATE <= NEND_DATE)
                                lastPaymentPeriod = (Convert.ToInt32(dtEmpTrxMainRow["PERIOD"].ToString().Substring(0, 4)) * 12) + Convert.ToInt32(dtEmpTrxMainRow["PERIOD"].ToString().Substring(4, 2));
                            if (TERMINATION_DATE >= NSTART_DATE && TERMINATION_DATE <= NEND_DATE)
                                termPrd = (Convert.ToInt32(dtEmpTrxMainRow["PERIOD"].ToString().Substring(0, 4)) * 12) + Convert.ToInt32(dtEmpTrxMainRow["PERIOD"].ToString().Substring(4, 2));

                            var DBSOCSO_Status = (dtEmpTrxMainRow["IS_SOCSO_OLD"].ToString());
                            var DBFund_Levy = (dtEmpTrxMainRow["FUND_LEVY"].ToString());
                            string SOCSOStatus = "N";

                            // Status rules, first match wins. An INC_DATE inside the window with
                            // code N, E or L uses that code. When both last payment and
                            // termination dates exist, the window tests below give O, S, N, E, L,
                            // F or Z. Otherwise a termination inside the window after an earlier
                            // hire gives L, an earlier hire with no termination or a later one
                            // gives E, a hire and termination both before the window give F, and a
                            // hire by the window end gives N. With no match, the status stays N.
                            if (INC_DATE >= NSTART_DATE && INC_DATE <= NEND_DATE && (DBSOCSO_Status == "N" || DBSOCSO_Status == "E" || DBSOCSO_Status == "L"))
                                SOCSOStatus = DBSOCSO_Status;
                            else if (LAST_PAYMENT_DATE != processEmpMin2Day && TERMINATION_DATE != processEmpMin2Day)
                            {
                                // Hired, terminated and last paid all within the window gives O.
                                if (TERMINATION_DATE != processEmpMin2Day && TERMINATION_DATE >= NSTART_DATE && TERMINATION_DATE <= NEND_DATE &&
                                    HIRED_DATE >= NSTART_DATE && HIRED_DATE <= NEND_DATE &&
                                    LAST_PAYMENT_DATE >= NSTART_DATE && LAST_PAYMENT_DATE <= NEND_DATE)
                                    SOCSOStatus = "O";
                                else if (TERMINATION_DATE != processEmpMin2Day && TERMINATION_DATE >= NSTART_DATE_1 && TERMINATION_DATE <= NEND_DATE_1 &&
                                    HIRED_DATE >= NSTART_DATE_1 && HIRED_DATE <= NEND_DATE_1 &&
                                    LAST_PAYMENT_DATE >= NSTART_DATE_1 && LAST_PAYMENT_DATE <= NEND_DATE_1)
                                    SOCSOStatus = "S";
                                else if (TERMINATION_DATE != processEmpMin2Day && TERMINATION_DATE < NSTART_DATE && LAST_PAYMENT_DATE >= NSTART_DATE)
                                    SOCSOStatus = "S";
                                else if ((DBFund_Levy == "PR" || DBFund_Levy == "NONE") &&
                                    (PR_APPROVE_DATE != processEmpMin2Day && PR_APPROVE_DATE >= NSTART_DATE) && PR_APPROVE_DATE <= NEND_DATE)
                                    SOCSOStatus = "N";
                                else if (TERMINATION_DATE != processEmpMin2Day && TERMINATION_DATE > NEND_DATE)
                                {
                                    if (HIRED_DATE >= NSTART_DATE && HIRED_DATE <= NEND_DATE)
                                        SOCSOStatus = "N";
                                    else
                                        SOCSOStatus = "E";
                                }
                                else if (LAST_PAYMENT_DATE < NSTART_DATE)
                                {
                                    // Last paid before the window: L only when the period is one
                                    // month after the last-payment index and that index is one
                                    // month after the termination index; otherwise F.
                                    if (termPrd == 0)
                                        SOCSOStatus = "F";
                                    else if (processPeriod - lastPaymentPeriod == 1 && lastPaymentPeriod - termPrd == 1)
                                        SOCSOStatus = "L";
                                    else
                                        SOCSOStatus = "F";
                                }
                                else if (termPrd != 0)
                                {
                                    // Terminated inside the window: F with no last payment in the
                                    // window; otherwise N, Z, L or E depending on how far the
                                    // period is from the termination and last-payment indexes.
                                    if (lastPaymentPeriod == 0)
                                        SOCSOStatus = "F";
                                    else if (processPeriod - termPrd == 1)
                                        SOCSOStatus = "N";
                                    else if (processPeriod - lastPaymentPeriod == 0)
                                        SOCSOStatus = "Z";
                                    else if (processPeriod - termPrd == 0)
                                        SOCSOStatus = "L";
                                    else
                                        SOCSOStatus = "E";
                                }
                            }
                            else if (TERMINATION_DATE != processEmpMin2Day && TERMINATION_DATE > NMID_DATE && TERMINATION_DATE <= NEND_DATE && HIRED_DATE < NSTART_DATE)
                                SOCSOStatus = "L";
                            else if (TERMINATION_DATE != processEmpMin2Day && TERMINATION_DATE >= NSTART_DATE && TERMINATION_DATE <= NMID_DATE && HIRED_DATE < NSTART_DATE)
                                SOCSOStatus = "L";
                            else if (TERMINATION_DATE != processEmpMin2Day && TERMINATION_DATE >= NSTART_DATE_1 && TERMINATION_DATE <= NEND_DATE_1 &&
                                HIRED_DATE != processEmpMin2Day && HIRED_DATE >= NSTART_DATE_1 && HIRED_DATE <= NEND_DATE_1 &&
                                LAST_PAYMENT_DATE != processEmpMin2Day && LAST_PAYMENT_DATE >= NSTART_DATE_1 && LAST_PAYMENT_DATE <= NEND_DATE_1)
                                SOCSOStatus = "S";
                            else if (HIRED_DATE != processEmpMin2Day && HIRED_DATE < NSTART_DATE && TERMINATION_DATE != processEmpMin2Day && TERMINATION_DATE > NEND_DATE)
                                SOCSOStatus = "E";
                            else if (HIRED_DATE != processEmpMin2Day && HIRED_DATE < NSTART_DATE && TERMINATION_DATE == processEmpMin2Day)
                                SOCSOStatus = "E";
                            else if (HIRED_DATE != processEmpMin2Day && HIRED_DATE < NSTART_DATE && TERMINATION_DATE >= NEND_DATE)
                                SOCSOStatus = "E";
                            else if (TERMINATION_DATE < NSTART_DATE && HIRED_DATE < NSTART_DATE)
                                SOCSOStatus = "F";
                            else if (HIRED_DATE != processEmpMin2Day && HIRED_DATE <= NEND_DATE && (TERMINATION_DATE == processEmpMin2Day || TERMINATION_DATE >= NEND_DATE))
                                SOCSOStatus = "N";

                            string statusCode = SOCSOStatus;

                            DateTime termCheckTerDate;
                            DateTime termCheckLsPayDate;

                            // Blank or 1900 dates become 3500-01-01 for the DTM segment. The check
                            // compares the row's text with 01/01/1900, which depends on the
                            // current culture's date format.
                            string termCheckChar = dtEmpTrxMainRow["TERMINATION_DATE"].ToString().TrimEnd();

                            if (termCheckChar != "" && termCheckChar != "01/01/1900")
                            {
                                termCheckTerDate = Convert.ToDateTime(dtEmpTrxMainRow["TERMINATION_DATE"]);
                            }
                            else
                            {
                                termCheckTerDate = Convert.ToDateTime("01/01/3500");
                            }

                            termCheckChar = dtEmpTrxMainRow["LAST_PAYMENT_DATE"].ToString().TrimEnd();
                            if (termCheckChar != "" && termCheckChar != "01/01/1900")
                            {
                                termCheckLsPayDate = Convert.ToDateTime(dtEmpTrxMainRow["LAST_PAYMENT_DATE"]);
                            }
                            else
                            {
                                termCheckLsPayDate = Convert.ToDateTime("01/01/3500");
                            }

                            //Take Ori Info
                            FundAcNo = dtEmpTrxMainRow["FUND_AC_NO"].ToString().TrimEnd();
                            EmpName = dtEmpTrxMainRow["EMP_NAME"].ToString().TrimEnd();
                            EmpNo = dtEmpTrxMainRow["EMP_NO"].ToString().TrimEnd();
                            // totMSO now holds this employee's amount for the AV2 segment; the
                            // other amounts are zeroed, so their MOA segments are skipped.
                            totMSO = Convert.ToDecimal(dtEmpTrxMainRow["MSO"]);
                            totVolCPF = 0;
                            totCPF = 0;
                            AmtCDAC = 0;
                            AmtCOMC = 0;
                            AmtMOSQ = 0;
                            AmtSINDA = 0;
                            AmtEUCF = 0;
                            AmtCPFAWWAGE = 0;
                            AmtCPFOWWAGE = 0;

                            if (Convert.ToDecimal(dtEmpTrxMainRow["MSO"]) != 0)
                            {

                                // CPF_TYPE was set to MSO above, so this branch is taken for every
                                // remaining row, and employees with status E, L, Z, N or O get
                                // their segments written.
                                if (CPF_TYPE == "VOL" || CPF_TYPE == "MSO")
                                {
                                    if (statusCode == "E" || statusCode == "L" || statusCode == "Z")
                                    {
                                        genlineexistemployee(Cycle, statusCode, termCheckTerDate, termCheckLsPayDate);
                                    }
                                    else if (statusCode == "N" || statusCode == "O")
                                    {
                                        genlineexistemployee(Cycle, statusCode, termCheckTerDate, termCheckLsPayDate);
                                    }
                                    else if (totCPF != 0)
                                    {
                                        genlineexistemployee(Cycle, statusCode, termCheckTerDate, termCheckLsPayDate);
                                    }
                                }
                            }
                        }
                        // The total line and the closing RES line follow the last employee.
                        genTotalContribution();
                        GenSecurityResult();

                        return FileWriterProcess;
                    }
                }
            }
        }

        /// <summary>
        /// Closing segment: RES followed by ZZ, padded to 248 characters.
        /// </summary>
        protected void GenSecurityResult()
        {
            string line = "RES  ";
            line += "ZZ";
            line = line.PadRight(248, ' ');

            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit++;
            FileWriterProcess += line;
        }
        
        /// <summary>
        /// Writes the opening segments in a fixed order. doDTM needs logonperiod and
        /// cDateIdentifier, doMOA needs the amount fields, and doNAD needs isNewFileType, all of
        /// which ProcessMsoPATMediSave sets before this call.
        /// </summary>
        protected void GenLineSummary(string AccountNumber, string EmployerName)
        {
            // Create UNB
            doUNB();
            // Create UNH
            doUNH();
            // Create BGM
            doBGM();
            // Create DTM
            doDTM();
            // Create MOA
            doMOA();
            // Create NAD
            doNAD(AccountNumber, EmployerName);
            //create REF
            doREF();
            // Create QTY
            doQTY();
        }      

        /// <summary>
        /// Per-employee group: the amount segments, the reference-and-name segment, then a date
        /// segment that is written only for L and Z.
        /// </summary>
        protected void genlineexistemployee(string Cycle,string EmpStatus, DateTime TerminationDate, DateTime LastPaymentDate)
        {
            doMOA3(Cycle);
            doNAD3();
            doDTM3(EmpStatus, TerminationDate, LastPaymentDate);
        }

        /// <summary>
        /// CNT segment with qualifier 128 and the totAmtPaid text from GetTotalAmountPaid, padded
        /// to 232 characters.
        /// </summary>
        protected void genTotalContribution()
        {
            string line = "CNT  ";
            line += "128";
            line += GetTotalAmountPaid();
            line = line.PadRight(232, ' ');

            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit++;
            FileWriterProcess += line;
        }
       
        /// <summary>
        /// Two decimals, left-aligned in 15 characters and cut when longer, so 1512.5 gives 1512.50
        /// followed by eight spaces.
        /// </summary>
        protected string GetTotalAmountPaid()
        {
            string val = "";
            string mystring = String.Format("{0:0.00}", totAmtPaid);

            if (mystring.Length < 15)
            {
                mystring = mystring.PadRight(15, ' ');
            }
            else
                mystring = mystring.Substring(0, 15);

            val = mystring;
            return val;
        }

        /// <summary>
        /// 'NAD  PE ' is 8 characters and the 9-character reference brings it to 17. Padding to 49
        /// puts the 22-character name at column 50, as in the employer NAD, and the line ends at
        /// 255.
        /// </summary>
        protected void doNAD3()
        {
            string line = "NAD  PE ";
            line += getEmployeeRef(9, FundAcNo);
            line = line.PadRight(49, ' ');
            line += GetEmployeeName(22, EmpName);
            line = line.PadRight(255, ' ');
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit++;
            FileWriterProcess += line;
        }

        /// <summary>
        /// Passes the name through GetCPFAct without ExcludeS, then pads or cuts it to fldlength.
        /// </summary>
        protected string GetEmployeeName(int fldlength, string EmpName)
        {
            string val = "";
            int length = 0;

            val = GetCPFAct(EmpName, false);
            length = val.Length;

            if (length < fldlength)
            {
                val = val.PadRight(fldlength, ' ');
            }
            else if (length > fldlength)
            {
                val = val.Substring(0, fldlength);
            }
            return val;
        }

        /// <summary>
        /// Passes the fund account through GetCPFAct without ExcludeS, then pads or cuts it to
        /// fldlength.
        /// </summary>
        protected string getEmployeeRef(int fldlength, string FundAcNo)
        {
            string val = "";
            int length = 0;

            val = GetCPFAct(FundAcNo, false);
            length = val.Length;

            if (length < fldlength)
            {
                val = val.PadRight(fldlength, ' ');
            }
            else if (length > fldlength)
            {
                val = val.Substring(0, fldlength);
            }
            return val;
        }

        /// <summary>
        /// Variant of GetCPFACT used by the segment writers. With ExcludeS it works alike but tests
        /// the trimmed last character. Without ExcludeS, only an A or B value ending in '-' is
        /// rewritten, with a Z appended and an S prefix; other values pass unchanged. The dot rule
        /// keeps one character after the first dot, and no further dots are removed.
        /// </summary>
        protected string GetCPFAct(string FundAct, bool ExcludeS)
        {
            int pos;
            string actNo = "";

            if (ExcludeS)
            {
                if (FundAct != "")
                {
                    if (FundAct.Substring(0, 1) == "S" || FundAct.Substring(0, 1) == "T")
                    {
                        FundAct = FundAct.Substring(1, FundAct.Length - 1);
                    }
                    else
                    {
                        if (FundAct.Substring(FundAct.TrimEnd().Length - 1, 1) == "-" && (FundAct.Substring(0, 1) == "A" || FundAct.Substring(0, 1) == "B"))
                        {
                            FundAct = FundAct.Substring(0, FundAct.Length - 1) + "Z";
                        }
                    }
                }
            }
            else
            {
                if (FundAct != "")
                {
                    if (FundAct.Substring(0, 1) != "S" && FundAct.Substring(0, 1) != "T")
                    {
                        if (FundAct.Substring(FundAct.Length - 1, 1) == "-" && (FundAct.Substring(0, 1) == "A" || FundAct.Substring(0, 1) == "B"))
                        {
                            FundAct = FundAct.Substring(1, FundAct.Length - 1) + "Z";
                            FundAct = "S" + FundAct;
                        }
                    }
                }
            }
            pos = 0;
            // An empty value skips the dot search and is returned empty.
            if (FundAct != "")
            {
                pos = FundAct.IndexOf(".");
            }

            if (pos > 0)
            {
                actNo = FundAct.Substring(0, pos) + FundAct.Substring(pos + 1, 1);
            }
            else
            {
                actNo = FundAct;
            }
            return actNo;
        }

        /// <summary>
        /// DTM 337 with the date from getTerminationDate, padded with ~ to 8 characters and to 239
        /// overall; it is written only for statuses L and Z. A Z employee with no last payment date
        /// gets 35000101 from the default set by the caller.
        /// </summary>
        protected void doDTM3(string EmpStatus, DateTime terminationdate, DateTime LastPaymentDate)
        {
            string line = "DTM  ";
            line += "337";
            line += getTerminationDate(EmpStatus, terminationdate, LastPaymentDate).PadRight(8, '~');
            line = line.PadRight(239, ' ');
            if (terminationdate.ToString() != "" && (EmpStatus == "L" || EmpStatus == "Z"))
            {
                if (ctInit > 0)
                {
                    FileWriterProcess += "\r\n";
                }
                ctInit++;
                FileWriterProcess += line;
            }
        }

        /// <summary>
        /// Returns yyyyMMdd of the termination date for L and of the last payment date otherwise,
        /// so 2024-03-05 gives 20240305.
        /// </summary>
        protected string getTerminationDate(string EmpStatus, DateTime terminationdate, DateTime lastpaymentdate)
        {
            int yy = 0;
            int mm = 0;
            int dd = 0;
            string strYr = "";
            string strMth = "";
            string strDay = "";
            string val = "";
            if (terminationdate.ToString() != "")
            {
                if (EmpStatus.TrimEnd() == "L")
                {
                    yy = terminationdate.Year;
                    mm = terminationdate.Month;
                    dd = terminationdate.Day;
                }
                else
                {
                    yy = lastpaymentdate.Year;
                    mm = lastpaymentdate.Month;
                    dd = lastpaymentdate.Day;
                }
                if (mm < 10)
                {
                    strMth = "0" + mm.ToString().TrimEnd();
                }
                else
                {
                    strMth = mm.ToString().TrimEnd();
                }

                if (dd < 10)
                {
                    strDay = "0" + dd.ToString().TrimEnd();
                }
                else
                {
                    strDay = dd.ToString().TrimEnd();
                }

                strYr = yy.ToString().TrimEnd();

                val = strYr + strMth + strDay;
            }
            return val;
        }

        /// <summary>
        /// MSO and VOL returns write AV2, AVC and AVD for each employee; other types write seven
        /// amounts.
        /// </summary>
        protected void doMOA3(string Cycle)
        {
            if (CPF_TYPE == "MSO" || CPF_TYPE == "VOL")
            {
                processMOA3("AV2", Cycle);
                processMOA3("AVC", Cycle);
                processMOA3("AVD", Cycle);
            }
            else
            {
                processMOA3("AV2", Cycle);
                processMOA3("AV6", Cycle);
                processMOA3("AVB", Cycle);
                processMOA3("AVC", Cycle);
                processMOA3("AVD", Cycle);
                processMOA3("AVF", Cycle);
                processMOA3("AVH", Cycle);
            }
        }

        /// <summary>
        /// Sets the qualifier that GetAmount3 and WriteMOA3 read.
        /// </summary>
        protected void processMOA3(string processcode, string Cycle)
        {
            MonetaryQualifier = processcode;
            WriteMOA3(Cycle);
        }

        /// <summary>
        /// Returns the amount text for the current qualifier and sets ctrlVal for AV1, AV2 and AVC.
        /// AV2 is the employee total with no decimals and is also added to NAV2. Wage and fund
        /// qualifiers give an empty string for zero and two decimals otherwise.
        /// </summary>
        protected string GetAmount3(string Cycle)
        {
            string ctrNo = "";
            string MOA3 = "";
            ctrlVal = "";

            if (MonetaryQualifier == "AV2")
            {
                if (CPF_TYPE == "")
                {
                    // {0:0} formats to a whole number, so 250.40 gives 250.
                    ctrNo = String.Format("{0:0}", Math.Abs(totVolCPF));
                    NAV2 += Math.Abs(totVolCPF);
                }
                else if (CPF_TYPE == "MSO")
                {
                    ctrNo = String.Format("{0:0}", Math.Abs(totMSO));
                    NAV2 += Math.Abs(totMSO);
                }
                else
                {
                    ctrNo = String.Format("{0:0}", Math.Abs(totCPF));
                    NAV2 += Math.Abs(totCPF);
                }
            }
            else if (MonetaryQualifier == "AV6")
            {
                ctrNo = String.Format("{0:0.00}", Math.Abs(AmtMOSQ));
            }
            else if (MonetaryQualifier == "AVB")
            {
                ctrNo = String.Format("{0:0.00}", Math.Abs(AmtSINDA));
            }
            else if (MonetaryQualifier == "AVC")
            {
                if (AmtCPFOWWAGE == 0)
                {
                    ctrNo = "";
                }
                else
                {
                    ctrNo = String.Format("{0:0.00}", AmtCPFOWWAGE);
                }
            }
            else if (MonetaryQualifier == "AVD")
            {
                if (AmtCPFAWWAGE == 0)
                {
                    ctrNo = "";
                }
                else
                {
                    ctrNo = String.Format("{0:0.00}", AmtCPFAWWAGE);
                }
            }
            else if (MonetaryQualifier == "AVF")
            {
                if (AmtCDAC == 0)
                {
                    ctrNo = "";
                }
                else
                {
                    ctrNo = String.Format("{0:0.00}", Math.Abs(AmtCDAC));
                }
            }
            else if (MonetaryQualifier == "AVH")
            {
                if (AmtEUCF == 0)
                {
                    ctrNo = "";
                }
                else
                {
                    ctrNo = String.Format("{0:0.00}", Math.Abs(AmtEUCF));
                }
            }

            if (MonetaryQualifier == "AV1" || MonetaryQualifier == "AV2" || MonetaryQualifier == "AVC")
            {
                ctrlVal = ctrNo;
            }
            else if (ctrNo.Trim().Length != 0)
            {
                if (AmtCPFOWWAGE < 0 && MonetaryQualifier == "AVC")
                {
                    ctrVal = ctrNo;
                }
                else if (AmtCPFAWWAGE < 0 && MonetaryQualifier == "AVD")
                {
                    ctrVal = ctrNo;
                }
                else if (Convert.ToDecimal(ctrNo) != 0)
                {
                    ctrVal = ctrNo;
                }
                // Other qualifiers with text are padded or cut to 15 characters, while AV2 and AVC
                // come back unpadded.
                if (ctrNo.Length < 15)
                {
                    ctrNo = ctrNo.PadRight(15, ' ');
                }
                else if (ctrNo.Length >= 15)
                {
                    ctrNo = ctrNo.Substring(0, 15);
                }
                MOA3 = ctrNo;
            }
            MOA3 = ctrNo;

            return MOA3;
        }

        /// <summary>
        /// Writes 'MOA  ' plus the qualifier and the amount, padded to 232 characters. Empty
        /// amounts are never written, and zero amounts only for AV2 and AVC. In the MSO path the
        /// wage amounts are zero, so only AV2 appears, for example MOA  AV2250 for an amount of
        /// 250.
        /// </summary>
        protected void WriteMOA3(string Cycle)
        {
            string line2 = "";
            string ctr = "";
            line2 = "MOA  ";
            line2 += MonetaryQualifier;
            ctr = GetAmount3(Cycle);
            line2 += ctr;
            line2 = line2.PadRight(232, ' ');
            ctr = ctr.TrimEnd();

            if (ctr == "" || ((ctr == "0" || ctr == "0.00") && MonetaryQualifier != "AV2" && MonetaryQualifier != "AVC"))
            {
            }
            else
            {
                if (ctInit > 0)
                {
                    FileWriterProcess += "\r\n";
                }
                ctInit++;
                FileWriterProcess += line2;
            }

        }

        /// <summary>
        /// Sets the QTY qualifier and writes its segment.
        /// </summary>
        protected void DoQty(string ProcessCode)
        {
            QuantityQualifier = ProcessCode;
            WriteDoQty();
        }

        /// <summary>
        /// QTY plus the qualifier and a 5-character count, padded to 242 characters; it is written
        /// only when GetNoDonor left a value in ctrlVal.
        /// </summary>
        protected void WriteDoQty()
        {
            string line4 = "";
            line4 = "QTY  ";
            line4 += QuantityQualifier;
            line4 += GetNoDonor();
            line4 = line4.PadRight(242, ' ');
            if (ctrlVal != "")
            {
                if (ctInit > 0)
                {
                    FileWriterProcess += "\r\n";
                }
                ctInit++;
                FileWriterProcess += line4;
            }
        }

        /// <summary>
        /// Every known qualifier gives 0, and an unknown one gives an empty string, which
        /// suppresses the segment. The result is padded or cut to 5 characters.
        /// </summary>
        protected string GetNoDonor()
        {

            string ctrNo = "";
            string retval = "";
            ctrlVal = "";
            if (QuantityQualifier == "MUS")
            {
                ctrNo = Convert.ToString(0);
            }
            else if (QuantityQualifier == "SHA")
            {
                if (nFactor != 0)
                {
                    ctrNo = Convert.ToString(0);
                }
                else
                {
                    ctrNo = "0";
                }
            }
            else if (QuantityQualifier == "SIN")
            {
                ctrNo = Convert.ToString(0);
            }
            else if (QuantityQualifier == "ECF")
            {
                ctrNo = Convert.ToString(0);
            }
            else if (QuantityQualifier == "CDA")
            {
                ctrNo = Convert.ToString(0);
            }
            ctrlVal = ctrNo;
            if (ctrNo.Length < 5)
            {
                retval = ctrNo.PadRight(5, ' ');
            }
            else
            {
                retval = ctrNo.Substring(0, 5);
            }
            return retval;
        }

        /// <summary>
        /// QTY segments are written only when CPF_TYPE is empty, so the MSO path writes none.
        /// </summary>
        protected void doQTY()
        {
            if (CPF_TYPE == "")
            {
                GetCount("");
                DoQty("MUS");
                DoQty("SHA");
                DoQty("SIN");
                DoQty("CDA");
                DoQty("ECF");
            }
        }

        /// <summary>
        /// Returns an empty string; doQTY ignores the result.
        /// </summary>
        protected string GetCount(string cCode)
        {
            string retVal = "";
            return retVal;
        }
        /// <summary>
        /// Employer NAD segment. In the 15-character layout the account is right-aligned in 15
        /// characters and followed by 26 spaces, which puts the name at column 50 of a
        /// 255-character line. Otherwise it uses a 7-character account, padding to 34 and a
        /// 171-character line.
        /// </summary>
        protected void doNAD(string AccountNumber, string EmployerName)
        {
            string line3 = "";
            if (isNewFileType)
            {
                line3 = "NAD  ";
                line3 += "BG ";
                line3 += getEmployerRefNEW(15, AccountNumber);
                line3 += "".PadRight(26, ' ');
                line3 += getEmployerName(35, EmployerName);
                line3 = line3.PadRight(255, ' ');
                if (ctInit > 0)
                {
                    FileWriterProcess += "\r\n";
                }
                ctInit++;
                FileWriterProcess += line3;
            }
            else
            {
                line3 = "NAD  ";
                line3 += "BG ";
                line3 += getEmployerRef(7, AccountNumber);
                line3 = line3.PadRight(34, ' ');
                line3 += getEmployerName(35, EmployerName);
                line3 = line3.PadRight(171, ' ');
                if (ctInit > 0)
                {
                    FileWriterProcess += "\r\n";
                }
                ctInit++;
                FileWriterProcess += line3;
            }
        }
        /// <summary>
        /// Right-aligns the account in fldSize characters, or keeps only its first fldSize
        /// characters when longer.
        /// </summary>
        protected string getEmployerRefNEW(int fldSize, string AccountNumber)
        {
            string retVal = "";
            int ctr = 0;
            ctr = AccountNumber.Length;
            if (ctr < fldSize)
            {
                AccountNumber = AccountNumber.PadLeft(fldSize, ' ');
            }
            else if (ctr > fldSize)
            {
                AccountNumber = AccountNumber.Substring(0, fldSize);
            }
            retVal = AccountNumber;
            return retVal;
        }

        /// <summary>
        /// Same rule as getEmployerRefNEW; doNAD calls it with 7 for the older layout.
        /// </summary>
        protected string getEmployerRef(int fldSize, string AccountNumber)
        {
            string retVal = "";
            int ctr = 0;
            ctr = AccountNumber.Length;
            if (ctr < fldSize)
            {
                AccountNumber = AccountNumber.PadLeft(fldSize, ' ');
            }
            else if (ctr > fldSize)
            {
                AccountNumber = AccountNumber.Substring(0, fldSize);
            }
            retVal = AccountNumber;
            return retVal;
        }

        /// <summary>
        /// Only cuts the name to fldSize; the caller's PadRight supplies the trailing spaces.
        /// </summary>
        protected string getEmployerName(int fldSize, string EmployerName)
        {
            string retVal = "";
            int ctr = 0;
            ctr = EmployerName.Length;
            if (ctr > fldSize)
                EmployerName = EmployerName.Substring(0, fldSize);

            retVal = EmployerName;
            return retVal;
        }

        /// <summary>
        /// RFF ALL segment with the first two characters of the advice code. A value of NAN in any
        /// letter case counts as empty, and an empty code writes no segment.
        /// </summary>
        protected void doREF()
        {
            string line3 = "";
            string retVal = "";
            retVal = Convert.ToString(sWebNumAdviseCodeValue).TrimEnd();
            if (retVal.ToUpper() == "NAN")
            {
                retVal = "";
            }
            line3 = "RFF  ";
            line3 += "ALL";
            if (retVal.Length >= 2)
            {
                line3 += retVal.Substring(0, 2);
            }
            else
            {
                line3 += retVal;
            }
            line3 = line3.PadRight(245, ' ');
            if ((retVal.TrimEnd()) != "")
            {
                if (ctInit > 0)
                {
                    FileWriterProcess += "\r\n";
                }
                ctInit++;
                FileWriterProcess += line3;
            }
        }

        /// <summary>
        /// Padding 'UNB  ' to 156 puts CPFPAY at column 157 of a 255-character line.
        /// </summary>
        protected void doUNB()
        {
            String line = "";
            line = "UNB  ";
            line = line.PadRight(156);
            line += "CPFPAY";
            line = line.PadRight(255, ' ');
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit++;
            FileWriterProcess += line;
        }

        /// <summary>
        /// CPFPAY starts at column 20, followed by '20 ', in a 255-character line.
        /// </summary>
        protected void doUNH()
        {
            string line = "UNH  ";
            line = line.PadRight(19);
            line += "CPFPAY";
            line += "20 ";
            line = line.PadRight(255, ' ');
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit++;
            FileWriterProcess += line;
        }

        /// <summary>
        /// BGM with code 450, padded to 247 characters.
        /// </summary>
        protected void doBGM()
        {
            string line = "BGM  ";
            line += "450";
            line = line.PadRight(247);
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit++;
            FileWriterProcess += line;
        }

        /// <summary>
        /// Today's date for the first DTM: identifier 137 gives yyyyMMdd, 335 gives yyyyMM followed
        /// by two spaces, and any other identifier gives an empty string.
        /// </summary>
        protected string getCPFLineDate()
        {
            string val = "";
            string strmth = "";
            string strday = "";
            int yy = 0;
            int mm = 0;
            int dd = 0;

            yy = DateTime.Now.Year;
            mm = DateTime.Now.Month;
            dd = DateTime.Now.Day;
            string year = "";
            year = Convert.ToString(yy);
            if (mm < 10)
            {
                strmth = "0" + Convert.ToString(mm);
            }
            else
                strmth = Convert.ToString(mm);

            if (dd < 10)
            {
                strday = "0" + Convert.ToString(dd);
            }
            else
            {
                strday = Convert.ToString(dd);
            }
            if (cDateIdentifier == "137")
            {
                val = year + strmth + strday;

            }
            else if (cDateIdentifier == "335")
            {
                val = year + strmth + "  ";
            }
            return val;
        }

        /// <summary>
        /// Two DTM segments: the creation date under the chosen identifier, then 335 with the
        /// process period, which requires logonperiod to have at least six characters.
        /// </summary>
        protected void doDTM()
        {
            string line1 = "DTM  ";
            line1 += cDateIdentifier;
            line1 += getCPFLineDate();
            line1 = line1.PadRight(239);
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit++;
            FileWriterProcess += line1;
            line1 = "DTM  ";
            line1 += "335";
            line1 += logonperiod.Substring(0, 6);
            line1 = line1.PadRight(239);
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit++;
            FileWriterProcess += line1;
        }

        /// <summary>
        /// Any non-empty CPF_TYPE writes only AV1 and AV9, while an empty one writes ten summary
        /// amounts. The late-interest fields are parsed again from their string copies first.
        /// </summary>
        protected void doMOA()
        {
            CPFLateInterest = Convert.ToDecimal(sWebNumCPFLateValue);
            FWLLateInterest = Convert.ToDecimal(sWebNumFWLLateValue);
            if (CPF_TYPE != "")
            {
                ProcessMoa("AV1");
                ProcessMoa("AV9");
            }
            else
            {
                ProcessMoa("AV1");
                ProcessMoa("AV3");
                ProcessMoa("AV4");
                ProcessMoa("AV5");
                ProcessMoa("AV7");
                ProcessMoa("AV8");
                ProcessMoa("AV9");
                ProcessMoa("AVA");
                ProcessMoa("AVE");
                ProcessMoa("AVG");
            }

        }

        /// <summary>
        /// Sets the qualifier that GetAmount and WriteMoa read.
        /// </summary>
        protected void ProcessMoa(string Code)
        {
            MonetaryQualifier = Code;
            WriteMoa();
        }

        /// <summary>
        /// AV1, AV2 and AVC are always written, with zero shown as 0; other qualifiers are skipped
        /// when empty or zero. Lines are padded to 202 characters.
        /// </summary>
        protected void WriteMoa()
        {
            string retVal = "";
            string mStr = "";
            retVal = "MOA  ";
            retVal += MonetaryQualifier;
            mStr = GetAmount(15);
            mStr = mStr.TrimEnd();
            if (MonetaryQualifier == "AV1" || MonetaryQualifier == "AV2" || MonetaryQualifier == "AVC")
            {
                if (mStr == "" || mStr == "0" || mStr == "0.00")
                {
                    mStr = "0";
                }
            }
            else
            {
                if (mStr == "" || mStr == "0" || mStr == "0.00")
                {
                    return;
                }
            }
            retVal += mStr;
            retVal = retVal.PadRight(202);
            if (ctInit > 0)
            {
                FileWriterProcess += "\r\n";
            }
            ctInit++;
            FileWriterProcess += retVal;
        }

        /// <summary>
        /// Returns the summary amount for the current qualifier, padded or cut to fieldsize, and
        /// adds it to totAmtPaid. For MSO, AV1 is totMSO and AV9 is the absolute CPF late value, so
        /// 1500 and 12.5 give 1500 and 12.50, for a total of 1512.50.
        /// </summary>
        protected string GetAmount(double fieldsize)
        {
            string analAmount = "";
            ctrlVal = "";
            if (MonetaryQualifier == "AV1")
            {
                if (CPF_TYPE == "")
                {
                    NAV1 = Convert.ToDecimal(Convert.ToDouble(0));
                    analAmount = String.Format("{0:0}", NAV1);
                    totAmtPaid += NAV1;
                }
                else
                {
                    if (CPF_TYPE == "MSO") NAV1 = Convert.ToDecimal(totMSO);
                    else NAV1 = Convert.ToDecimal(0);
                    analAmount = String.Format("{0:0}", NAV1);
                    totAmtPaid += NAV1;
                }
            }
            else if (MonetaryQualifier == "AV4")
            {
                analAmount = String.Format("{0:0.00}", Convert.ToInt32(Math.Abs(Convert.ToDecimal(0))));
                totAmtPaid += Convert.ToInt32(Math.Abs(Convert.ToDecimal(0)));
            }
            else if (MonetaryQualifier == "AV3")
            {
                if (nFactor != 0)
                {
                    analAmount = String.Format("{0:0.00}", Math.Abs(Convert.ToDecimal(0)));
                    totAmtPaid += Math.Abs(Convert.ToDecimal(0));
                }
                else
                {
                    analAmount = "";
                }
            }
            else if (MonetaryQualifier == "AV5")
            {
                analAmount = String.Format("{0:0.00}", Math.Abs(Convert.ToDecimal(0)));
                totAmtPaid += Math.Abs(Convert.ToDecimal(0));
            }
            else if (MonetaryQualifier == "AV7")
            {
                // AV7 adds the additional FWL amount unless it is excluded; this amount is not
                // made positive.
                if (isExcludeFWL)
                {
                    analAmount = "";
                }
                else
                {
                    analAmount = String.Format("{0:0.00}", (Math.Abs(Convert.ToDecimal(0)) + Convert.ToDecimal(sWebNumAddFWLValue)));
                    totAmtPaid = totAmtPaid + Math.Abs(Convert.ToDecimal(0)) + Convert.ToDecimal(sWebNumAddFWLValue);
                }
            }
            else if (MonetaryQualifier == "AV8")
            {
                analAmount = String.Format("{0:0.00}", Math.Abs(Convert.ToDecimal(sWebNumFWLLateValue)));
                totAmtPaid += Math.Abs(Convert.ToDecimal(sWebNumFWLLateValue));
            }
            else if (MonetaryQualifier == "AV9")
            {
                analAmount = String.Format("{0:0.00}", Math.Abs(Convert.ToDecimal(sWebNumCPFLateValue)));
                totAmtPaid += Math.Abs(Convert.ToDecimal(sWebNumCPFLateValue));
            }
            else if (MonetaryQualifier == "AVA")
            {
                analAmount = String.Format("{0:0.00}", Math.Abs(Convert.ToDecimal(0)));
                totAmtPaid += Math.Abs(Convert.ToDecimal(0));
            }
            else if (MonetaryQualifier == "AVE")
            {
                analAmount = String.Format("{0:0.00}", Math.Abs(Convert.ToDecimal(0)));
                totAmtPaid += Math.Abs(Convert.ToDecimal(0));
            }
            else if (MonetaryQualifier == "AVG")
            {
                analAmount = String.Format("{0:0.00}", Math.Abs(Convert.ToDecimal(0)));
                totAmtPaid += Math.Abs(Convert.ToDecimal(0));
            }
            // ctrlVal always records the text for AV1, AV2 and AVC, and for other qualifiers only
            // when the amount is non-zero.
            if (MonetaryQualifier == "AV1" || MonetaryQualifier == "AV2" || MonetaryQualifier == "AVC")
            {
                ctrlVal = analAmount;
            }
            else if (analAmount.Trim().Length > 0)
            {
                if (Convert.ToDecimal(analAmount) != 0)
                {
                    ctrlVal = analAmount;
                    isWrite = true;
                }
            }
            if (analAmount.Length < fieldsize)
            {
                analAmount = analAmount.PadRight(Convert.ToInt32(fieldsize));
            }
            else if (analAmount.Length >= fieldsize)
            {
                analAmount = analAmount.Substring(0, Convert.ToInt32(fieldsize));
            }
            return analAmount;
        }

        #endregion Procedures

        /// <summary>
        /// Backing store of dtMiscEmpNo; it starts as an empty table with no columns.
        /// </summary>
        DataTable _dtMiscEmpNo = new DataTable();

        /// <summary>
        /// Used twice in ProcessMsoPATMediSave: first as the sum of all MSO amounts for the
        /// summary, then as each employee's amount for AV2.
        /// </summary>
        decimal totMSO = 0;
        //For VOLUNTARY CPF returns
        decimal totVolCPF = 0;
        /// <summary>
        /// Per-employee amounts read by GetAmount3; the MSO path sets them to zero for each
        /// employee.
        /// </summary>
        decimal totCPF = 0;
        decimal AmtCDAC = 0;
        decimal AmtCOMC = 0;
        decimal AmtMOSQ = 0;
        decimal AmtSINDA = 0;
        decimal AmtEUCF = 0;
        decimal AmtCPFAWWAGE = 0;
        decimal AmtCPFOWWAGE = 0;
        /// <summary>
        /// The current employee's fund account and name, read by the NAD segment writer.
        /// </summary>
        private string FundAcNo = string.Empty;
        private string EmpName = string.Empty;
        private string EmpNo = string.Empty;

        /// <summary>
        /// Query text shared by all builders and helpers. Builders write it and callers open it
        /// right after; ForcedToTD and the status helpers overwrite it, so no other query may run
        /// between building a query and opening it.
        /// </summary>
        private string sSQL = string.Empty;
        /// <summary>
        /// Filter fragments copied from the session token and from EMSGlobal. ForcedToTD reads them
        /// without loading them, relying on an earlier call.
        /// </summary>
        private string sHideWageType = string.Empty;
        private string WQuery = string.Empty;
        private string sXQuery = string.Empty;
        private string sUQuery = string.Empty;
        /// <summary>
        /// Sort text from the session's sortedby value, used both as an SQL ORDER BY and as a
        /// DataView sort.
        /// </summary>
        private string sSortedBy = "";
        private EMSGlobal adtEmsGlobal = new EMSGlobal();       
        /// <summary>
        /// Scratch amount shared by processLine, GenCPFReturnDetail and getStrDiskFormula.
        /// </summary>
        decimal tmpNo = 0;
        /// <summary>
        /// Record count for the CPFPAL layout: reset by the header, increased for each written
        /// line, and printed by TCNT.
        /// </summary>
        int totRec = 0;
        /// <summary>
        /// Running total printed by TAMT and by the CNT segment. ProcessMsoMediSave adds to it
        /// without resetting it, while ProcessMsoPATMediSave resets it first.
        /// </summary>
        decimal totAmtPaid = 0;
        /// <summary>
        /// True when the account is 15 characters; set by GetIsNewFileType.
        /// </summary>
        protected bool isNewFileType = false;
        /// <summary>
        /// Detail line under construction in GenCPFReturnDetail.
        /// </summary>
        private string Str1 = string.Empty;
        /// <summary>
        /// Date identifier for the first DTM segment.
        /// </summary>
        protected string cDateIdentifier = "";
        /// <summary>
        /// Process period text for the second DTM segment.
        /// </summary>
        protected string logonperiod = "";
        protected decimal CPFLateInterest = 0;
        protected decimal FWLLateInterest = 0;
        /// <summary>
        /// NAV1 holds the AV1 amount, and NAV2 sums the AV2 amounts written for each employee.
        /// </summary>
        protected decimal NAV1 = 0;
        protected decimal NAV2 = 0;
        /// <summary>
        /// Chest factor; a non-zero value makes AV3 write 0.00 instead of nothing.
        /// </summary>
        protected decimal nFactor = 0;

    }
}
