/*
 * Loads one payroll period's employees into a named table of the caller's DbConnect dataset, then
 * adds display columns to each row: hire and resignation notes, bank details, payment notes and
 * group descriptions. The main query is built as text from the PayrollProfileItem and from the web
 * session's values "ExcludeZeroStaff", "EPayrollToken" and "ReportFormat", so a live HTTP session
 * holding them is required. Every enrichment step runs further queries on the same DbConnect and
 * writes back into the loaded rows. Failures of the main query are reported through ErrMsg.
 * GetDesc and GetExcludePaycode_Wages are separate helpers: one relabels payroll codes for
 * Indonesia, the other builds a quoted list of FIXED wage paycodes.
 */
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore;
using Lorrerex.PayrollScript;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayrollAdapter
    {
        /// <summary>
        /// Backing field for ErrMsg; set from DbConn.ErrMsg when the main employee query fails.
        /// </summary>
        protected string sErrMsg;
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }
        /// <summary>
        /// Wage-hiding mode copied from the session token on each OpenEmployeeTableByFilter call:
        /// "Y" blocks every row that has a non-empty EMP_NO, and "Q" excludes the employees matched
        /// by WQuery.
        /// </summary>
        public string sHideWage;
        /// <summary>
        /// Extra WHERE fragment copied from the session token and used only when sHideWage is "Q".
        /// It is placed after "EMP_NO&lt;&gt;''" inside a subquery, so it must begin with a
        /// connector such as "and".
        /// </summary>
        public string WQuery;
        public bool IsNewMethod
        {
            get { return _isNewMethod; }
            set { _isNewMethod = value; }
        }
        /// <summary>
        /// When true, every "P_HTRX" in the finished employee query text is rewritten to
        /// "P_HTRX_TEMP" just before it runs.
        /// </summary>
        protected bool _isNewMethod=false;
        /// <summary>
        /// Used once per loaded row to look up the description or company name shown next to the
        /// GB1 and GB2 group values.
        /// </summary>
        CompanynameAdapter adpCompanyName = new CompanynameAdapter();
        string sPaycode_Wages = string.Empty;
        public PayrollAdapter()
        {
        }
        #region 07 Public Method
        /// <summary>
        /// Returns false with ErrMsg set if the main query fails. Otherwise it returns true after
        /// filling sTableName on DbConn. ZeroEMP is read only when the session's ExcludeZeroStaff
        /// is "1", and it must yield one column of employee codes for the INSERT it follows.
        /// </summary>
        public bool OpenEmployeeTableByFilter(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName, string ZeroEMP)
        {
            string GB1 = "";
            string GB2 = "";
            string ocu = PayrollSession.show_payroll_ocu.ToString();
            // Maps the profile's grouping names to EMPSERV columns; GB1 "COSTCENTER" or
            // "COST_CENTRE" both become "EMPSERV.COST_CENTRE". The cost-centre test runs only
            // while GB1 is still empty, so an earlier DEPARTMENT match is kept.
            if (itemPayroll.GB1.Trim() == "DEPARTMENT") GB1 = "EMPSERV.DEPARTMENT";// departmen
            if (GB1 == "") GB1 = (itemPayroll.GB1.Trim() == "COST_CENTRE" || itemPayroll.GB1.Trim() == "COSTCENTER") ? "EMPSERV.COST_CENTRE" : "";// cost of centre
            if (itemPayroll.GB1.Trim() == "CATEGORY") GB1 = "EMPSERV.CATEGORY"; // category
            if (itemPayroll.GB1.Trim() == "COMPANY") GB1 = "EMPSERV.COMPANY"; // Company
            if (itemPayroll.GB2.Trim() == "DEPARTMENT") GB2 = "EMPSERV.DEPARTMENT"; // department
            if (GB2 == "") GB2 = (itemPayroll.GB2.Trim() == "COST_CENTRE" || itemPayroll.GB2.Trim() == "COSTCENTER") ? "EMPSERV.COST_CENTRE" : "";// cost of centre
            if (itemPayroll.GB2.Trim() == "CATEGORY") GB2 = "EMPSERV.CATEGORY"; // category
            if (itemPayroll.GB2.Trim() == "COMPANY") GB2 = "EMPSERV.COMPANY"; // Company

            string sTemp = string.Empty;

            //Build a query string --------------------------

            if (System.Web.HttpContext.Current.Session["ExcludeZeroStaff"].ToString() == "1") sTemp = "DECLARE @ZEROPAYSTAFF TABLE (EMPCODE VARCHAR(MAX)) \r\n INSERT INTO @ZEROPAYSTAFF \r\n " + ZeroEMP;

            // The salary column is wrapped by Query.Decrypt when PayrollSession.IsEncrypt is set,
            // and ISNULL turns a missing salary into 0.
            sTemp += "\r\nselect RTRIM(EMPLOYEE.EMP_NO) EMP_NO,EMP_NAME,EMPSERV.PERIOD,\r\n"
                + "ISNULL(" + Lorrerex.eSolution.ePayroll.BO.Query.Decrypt("EMPSERV.NEW_SALARY", PayrollSession.IsEncrypt) + ",0) NEW_SALARY,EMPSERV.COST_CENTRE,EMPSERV.DEPARTMENT,EMPSERV.CATEGORY,EMPSERV.COMPANY ";
            if (itemPayroll.GB1.Trim() != "")
            {
                sTemp += ", " + GB1 + " as GB1 ";
            }
            if (itemPayroll.GB2.Trim() != "")
            {
                // GB1 and GB2 are read back by name in the enrichment loop below, where their
                // descriptions are appended.
                sTemp += ", " + GB2 + " as GB2 ";// Add to GB1 or GB2 like column alias to query string select. Will return a column(as "GB1") in the resultsets.
            }
            // Occupation is always returned, either as the CODE description for category OCU or as
            // an empty string, so the result has the same columns whichever way show_payroll_ocu
            // is set.
            sTemp += ocu == "1" ? ",(select RTRIM([DESC]) from CODE where CATEGORY='OCU' and CODE= EMPSERV.OCCUPATION) Occupation " : ",'' Occupation ";
            // Single quotes in Period are doubled before it is placed in the string literal.
            sTemp = sTemp + "from EMPLOYEE,EMPSERV where EMPSERV.PERIOD='" + (itemPayroll.Period ?? "").Replace("'", "''") + "' and EMPLOYEE.EMP_NO=EMPSERV.EMP_NO ";
            // The test is on EmpNoFrom, but the IN list inserted is EmployeeIn, taken as already
            // formatted. DepFromTo on the next line is likewise inserted as given.
            if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom.Trim())) sTemp = sTemp + "AND EMPSERV.EMP_NO IN (" + itemPayroll.EmployeeIn + ") ";
            if (itemPayroll.DepFromTo != "") sTemp = sTemp + "and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";
            // Appends whatever fragment ReportEngine.UQuery builds from these mappings of EMPLOYEE
            // company columns onto EMPSERV.COMPANY.
            sTemp += ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } });
            //added for security
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "") sTemp += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            // XQuery and QueryParamSRV from the session token are appended as raw filter text, in
            // that order.
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamSRV != "") sTemp += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamSRV;
            //added for wage
            sHideWage = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (sHideWage == "Y")
            {
                // Keeps only rows whose EMP_NO is empty.
                sTemp += " and EMPLOYEE.EMP_NO='' ";
            }
            if (sHideWage == "Q")
            {
                // Example: with WQuery " and DEPARTMENT_CODE='D1'", employees in department D1 are
                // removed from the result.
                sTemp = sTemp + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }
            if (System.Web.HttpContext.Current.Session["ExcludeZeroStaff"].ToString() == "1") sTemp += " AND EMPLOYEE.EMP_NO NOT IN ( SELECT EMPCODE FROM @ZEROPAYSTAFF )";
            sTemp += " order by EMPLOYEE.EMP_NO";
            // The replacement covers the whole text, including fragments appended from ZeroEMP and
            // the session token.
            if (IsNewMethod) sTemp = sTemp.Replace("P_HTRX", "P_HTRX_TEMP");
            // On failure the method returns before any extra columns are added, so the table is
            // left as OpenTable produced it.
            bool bResult = DbConn.OpenTable(sTemp, bWithTrans, sTableName);
            if (bResult == false) { this.ErrMsg = DbConn.ErrMsg; return false; }
            #region getGroupDesc
            // GroupType codes pick the lookup used later: DEP, CST and CAT go to GetDescription,
            // and CPY goes to GetCompanyName. An empty code means no lookup, and the group text
            // then gets "()".
            string GroupType1 = "";
            string GroupType2 = "";
            string GourpValue1 = "";
            string GourpValue2 = "";

            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "DEPARTMENT")
            {
                GroupType1 = "DEP";
            }
            // GB1 "COSTCENTER" maps to CST in every format. "COST_CENTRE" maps to CST only in
            // report format "P", further down.
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COSTCENTER")
            {
                GroupType1 = "CST";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "CATEGORY")
            {
                GroupType1 = "CAT";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COMPANY")
            {
                GroupType1 = "CPY";
            }

            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "DEPARTMENT")
            {
                GroupType2 = "DEP";
            }
            // In format "P", either spelling of cost centre gives CST for both groups. In other
            // formats only GB2 "COSTCENTER" does, so a GB2 of "COST_CENTRE" gets no description.
            if (System.Web.HttpContext.Current.Session["ReportFormat"].ToString() != null && System.Web.HttpContext.Current.Session["ReportFormat"].ToString() == "P")
            {
                if (itemPayroll.GB1.Trim() != "" && (itemPayroll.GB1.Trim() == "COST_CENTRE" || itemPayroll.GB1.Trim() == "COSTCENTER"))
                {
                    GroupType1 = "CST";
                }
                if (itemPayroll.GB2.Trim() != "" && (itemPayroll.GB2.Trim() == "COST_CENTRE" || itemPayroll.GB2.Trim() == "COSTCENTER"))
                {
                    GroupType2 = "CST";
                }
            }
            else
            {
                if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "COSTCENTER")
                {
                    GroupType2 = "CST";
                }
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "CATEGORY")
            {
                GroupType2 = "CAT";
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "COMPANY")
            {
                GroupType2 = "CPY";
            }
            #endregion getGroupDesc

            // added for hired date, termination date,bank id and account id-----------------
            DbConn.dbDataSet.Tables[sTableName].Columns.Add("HIRE_DATE", typeof(string));
            // These columns start as DBNull for every row and are filled only when the per-row
            // lookups find data. DBNull turns into "" through ToString in the later checks.
            DbConn.dbDataSet.Tables[sTableName].Columns.Add("TERMINATION_DATE", typeof(string));
            DbConn.dbDataSet.Tables[sTableName].Columns.Add("BANKID", typeof(string));
            DbConn.dbDataSet.Tables[sTableName].Columns.Add("BANKACCOUNT", typeof(string));
            // The payment note columns exist only for report formats "P" and "P2". The per-row
            // code that writes them is guarded by the same test.
            if (System.Web.HttpContext.Current.Session["ReportFormat"].ToString() != null && System.Web.HttpContext.Current.Session["ReportFormat"].ToString() == "P" ||
                System.Web.HttpContext.Current.Session["ReportFormat"].ToString() != null && System.Web.HttpContext.Current.Session["ReportFormat"].ToString() == "P2")
            {
                DbConn.dbDataSet.Tables[sTableName].Columns.Add("PAYMENT_LABEL", typeof(string));
                DbConn.dbDataSet.Tables[sTableName].Columns.Add("PAYMENT", typeof(string));
                DbConn.dbDataSet.Tables[sTableName].Columns.Add("PAYMENTACCOUNT", typeof(string));
            }
            for (int i = 0; i < DbConn.dbDataSet.Tables[sTableName].Rows.Count; i++)
            {
                DataRow dRows = DbConn.dbDataSet.Tables[sTableName].Rows[i];
                // Quotes are doubled because the employee number is placed in literals in every
                // per-row query below.
                string sEmpno = dRows["EMP_NO"].ToString().Trim().Replace("'", "''");
                string sPeriod = dRows["PERIOD"].ToString().Trim();

                //hired date--------------------
                string strHiredDate = "select HIRED_DATE from EMPLOYEE where EMP_NO='" + sEmpno + "' and HIRED_DATE between '" + GetBeginDate(sPeriod) + "' and '" + GetEndDate(sPeriod) + "'";
                bResult = DbConn.OpenTable(strHiredDate, bWithTrans, "HiredTemp");

                if (DbConn.dbDataSet.Tables["HiredTemp"].Rows.Count > 0)
                {
                    DataRow dRow = DbConn.dbDataSet.Tables["HiredTemp"].Rows[0];
                    // Example: a hire date of 2024-03-05 gives "Hired Date : 05/03/2024".
                    if (dRow["HIRED_DATE"].ToString().Trim() != "") dRows["HIRE_DATE"] = "Hired Date : " + Convert.ToDateTime(dRow["HIRED_DATE"].ToString()).ToString("dd/MM/yyyy");
                }

                //termination date---------------
                string strTerminationDate = "select TERMINATION_DATE from EMPLOYEE where EMP_NO='" + sEmpno + "' and TERMINATION_DATE between '" + GetBeginDate(sPeriod) + "' and '" + GetEndDate(sPeriod) + "'";
                bResult = DbConn.OpenTable(strTerminationDate, bWithTrans, "TerminationTemp");

                if (DbConn.dbDataSet.Tables["TerminationTemp"].Rows.Count > 0)
                {
                    DataRow dRow = DbConn.dbDataSet.Tables["TerminationTemp"].Rows[0];
                    if (dRow["TERMINATION_DATE"].ToString().Trim() != "") dRows["TERMINATION_DATE"] = "Resignation Date : " + Convert.ToDateTime(dRow["TERMINATION_DATE"].ToString()).ToString("dd/MM/yyyy");
                }

                //bank account id / bank account number---------------
                string strBank = "Select EMP_NO,BANK_ID,BANK_AC_NO from Employee \r\nwhere EMP_NO='" + sEmpno + "'";

                bResult = DbConn.OpenTable(strBank, bWithTrans, "BankTemp");

                if (System.Web.HttpContext.Current.Session["ReportFormat"].ToString() != null && (System.Web.HttpContext.Current.Session["ReportFormat"].ToString() == "P" || System.Web.HttpContext.Current.Session["ReportFormat"].ToString() == "P2"))
                {
                    // Returns a single 'RESIGNED' row when the termination date or the last
                    // payment date lies in the period. PAY_EFFECTIVE_DATE holds the last payment
                    // date.
                    string strResignedDate = "SELECT 'RESIGNED' CODE, TERMINATION_DATE PROGRESSION_DATE, LAST_PAYMENT_DATE PAY_EFFECTIVE_DATE FROM EMPLOYEE WHERE EMP_NO='" + sEmpno + "' AND (TERMINATION_DATE IS NOT NULL OR TERMINATION_DATE <> '1900-01-01') AND ((TERMINATION_DATE BETWEEN '" + GetBeginDate(sPeriod) + "' AND '" + GetEndDate(sPeriod) + "') OR (LAST_PAYMENT_DATE BETWEEN '" + GetBeginDate(sPeriod) + "' AND '" + GetEndDate(sPeriod) + "')) ";
                    bResult = DbConn.OpenTable(strResignedDate, bWithTrans, "PaymentTemp");

                    // Returns a single 'FJOIN' row when the hire date lies in the period; both
                    // date columns hold the hire date.
                    string strNewHiredDate = "SELECT 'FJOIN' CODE, HIRED_DATE PROGRESSION_DATE, HIRED_DATE PAY_EFFECTIVE_DATE FROM EMPLOYEE WHERE EMP_NO='" + sEmpno + "' AND (HIRED_DATE IS NOT NULL OR HIRED_DATE <> '1900-01-01') AND (HIRED_DATE BETWEEN '" + GetBeginDate(sPeriod) + "' AND '" + GetEndDate(sPeriod) + "') ";
                    bResult = DbConn.OpenTable(strNewHiredDate, bWithTrans, "PaymentTemp2");

                    string strperiod = itemPayroll.Period;
                    // Period is read as yyyyMM. Example: "202403" gives strperiodMonth "2024" and
                    // strperiodYear "03", and the two names hold the opposite parts.
                    string strperiodYear = strperiod.Substring(4, 2);   //month
                    string strperiodMonth = strperiod.Substring(0, 4); //year

                    DateTime dtStart = Convert.ToDateTime("01/" + strperiodYear + "/" + strperiodMonth);
                    // Example for "202403": dtEnd1 is 2024-03-01, dtEnd is 2024-04-01 and dtEnd2
                    // is 2024-03-31, the last day of the period month.
                    DateTime dtEnd1 = new DateTime(Convert.ToInt32(strperiodMonth), Convert.ToInt32(strperiodYear), 1);
                    DateTime dtEnd = dtEnd1.AddMonths(1);
                    DateTime dtEnd2 = dtEnd.AddDays(-1);

                    // DateTime.Now is only a placeholder. Each value is replaced when its table
                    // has a row.
                    DateTime dtSelDate1 = DateTime.Now;
                    DateTime dtSelDate2 = DateTime.Now;
                    DateTime dtPayDate1 = DateTime.Now;
                    DateTime dtPayDate2 = DateTime.Now;
                    if (DbConn.dbDataSet.Tables["PaymentTemp"].Rows.Count > 0 || DbConn.dbDataSet.Tables["PaymentTemp2"].Rows.Count > 0)
                    {
                        if (DbConn.dbDataSet.Tables["PaymentTemp"].Rows.Count > 0)
                        {
                            DataRow drPay = DbConn.dbDataSet.Tables["PaymentTemp"].Rows[0];
                            // Each date falls back to the other column when its own is DBNull, so
                            // one missing date still gives a usable value.
                            dtSelDate1 = Convert.ToDateTime((drPay["PAY_EFFECTIVE_DATE"] != DBNull.Value ? drPay["PAY_EFFECTIVE_DATE"] : drPay["PROGRESSION_DATE"]).ToString());
                            dtPayDate1 = Convert.ToDateTime((drPay["PROGRESSION_DATE"] != DBNull.Value ? drPay["PROGRESSION_DATE"] : drPay["PAY_EFFECTIVE_DATE"]).ToString());
                        }

                        if (DbConn.dbDataSet.Tables["PaymentTemp2"].Rows.Count > 0)
                        {
                            dtPayDate2 = Convert.ToDateTime(DbConn.dbDataSet.Tables["PaymentTemp2"].Rows[0]["PAY_EFFECTIVE_DATE"].ToString());
                            dtSelDate2 = Convert.ToDateTime(DbConn.dbDataSet.Tables["PaymentTemp2"].Rows[0]["PROGRESSION_DATE"].ToString());
                        }

                        if (sPeriod != "")
                            if (DbConn.dbDataSet.Tables["PaymentTemp"].Rows.Count > 0)
                            {
                                if (DbConn.dbDataSet.Tables["PaymentTemp"].Rows[0]["CODE"].ToString().Trim() == "RESIGNED" || DbConn.dbDataSet.Tables["PaymentTemp"].Rows[0]["CODE"].ToString().Trim() == "TERMINATED" || DbConn.dbDataSet.Tables["PaymentTemp"].Rows[0]["CODE"].ToString().Trim() == "PURGE")
                                {
                                    // When the effective date and the progression date are the
                                    // same day, the row gets a "**Resigned :" label. Otherwise
                                    // only PAYMENT is set, for example "**Last Payment :
                                    // 31/03/2024" after a termination on 15/03/2024, and
                                    // PAYMENT_LABEL stays empty.
                                    if (DateTime.Compare(dtSelDate1, dtPayDate1) == 0)
                                    {
                                        dRows["PAYMENT_LABEL"] = "**Resigned :";
                                        dRows["PAYMENT"] = " " + dtSelDate1.ToString("dd/MM/yyyy");
                                    }
                                    else
                                        dRows["PAYMENT"] = "**Last Payment : " + dtSelDate1.ToString("dd/MM/yyyy");
                                }
                                else if ((DbConn.dbDataSet.Tables["PaymentTemp"].Rows[0]["CODE"].ToString().Trim() == "FJOIN" || DbConn.dbDataSet.Tables["PaymentTemp"].Rows[0]["CODE"].ToString().Trim() == "FSTART")
                                     && (DateTime.Compare(dtSelDate1, dtStart) >= 0 && DateTime.Compare(dtSelDate1, dtEnd2) <= 0))
                                {
                                    dRows["PAYMENT_LABEL"] = "**New Hired :";
                                    dRows["PAYMENT"] = " " + dtPayDate2.ToString("dd/MM/yyyy");
                                }
                            }
                        // This block runs after the PaymentTemp block. A new-hire note written
                        // here replaces any resignation note written above. Example: hired
                        // 10/03/2024 in period "202403" gives "**New Hired :" and " 10/03/2024".
                        if (DbConn.dbDataSet.Tables["PaymentTemp2"].Rows.Count > 0)
                        {
                            if (DbConn.dbDataSet.Tables["PaymentTemp2"].Rows[0]["CODE"].ToString().Trim() == "RESIGNED" || DbConn.dbDataSet.Tables["PaymentTemp2"].Rows[0]["CODE"].ToString().Trim() == "TERMINATED" || DbConn.dbDataSet.Tables["PaymentTemp2"].Rows[0]["CODE"].ToString().Trim() == "PURGE")
                            {
                                if (DateTime.Compare(dtPayDate2, dtSelDate2) == 0)
                                {
                                    dRows["PAYMENT_LABEL"] = "**Resigned :";
                                    dRows["PAYMENT"] = " " + dtPayDate2.ToString("dd/MM/yyyy");
                                }
                                else
                                    dRows["PAYMENT"] = "**Last Payment : " + dtPayDate2.ToString("dd/MM/yyyy");
                            }
                            else if ((DbConn.dbDataSet.Tables["PaymentTemp2"].Rows[0]["CODE"].ToString().Trim() == "FJOIN" || DbConn.dbDataSet.Tables["PaymentTemp2"].Rows[0]["CODE"].ToString().Trim() == "FSTART")
                                && (DateTime.Compare(dtPayDate2, dtStart) >= 0 && DateTime.Compare(dtPayDate2, dtEnd2) <= 0))
                            {
                                dRows["PAYMENT_LABEL"] = "**New Hired :";
                                dRows["PAYMENT"] = " " + dtPayDate2.ToString("dd/MM/yyyy");
                            }
                        }
                    }

                    //This query will fetch BANK_ID-BANK_AC_NO from EMP_BNK unless BANK_ID is CASH or CHEQ; for CHEQ it shows the cheque account number if there is one.
                    string strPaymentDate = "SELECT CASE WHEN(SELECT TOP 1 BANK_ID FROM EMP_BNK WHERE EMP_NO = '" + sEmpno + "' ORDER BY PERCENT_ DESC) NOT IN ('CASH', 'CHEQ') " +
                                            "THEN(SELECT TOP 1 BANK_ID + '-' + BANK_AC_NO FROM EMP_BNK WHERE EMP_NO = '" + sEmpno + "' ORDER BY PERCENT_ DESC) " +
                                            "WHEN(SELECT TOP 1 BANK_ID FROM EMP_BNK WHERE EMP_NO = '" + sEmpno + "' ORDER BY PERCENT_ DESC) IN ('CHEQ') THEN CASE " +
                                            "WHEN RTRIM(LTRIM((SELECT TOP 1 BANK_AC_NO FROM EMP_BNK WHERE EMP_NO = '" + sEmpno + "' AND BANK_ID = 'CHEQ' ORDER BY PERCENT_ DESC))) = '' " +
                                            "OR (SELECT TOP 1 BANK_AC_NO FROM EMP_BNK WHERE EMP_NO = '" + sEmpno + "' AND BANK_ID = 'CHEQ' ORDER BY PERCENT_ DESC) IS NULL THEN 'CHEQ' " +
                                            "ELSE 'CHEQ-'+(SELECT TOP 1 BANK_AC_NO FROM EMP_BNK WHERE EMP_NO = '" + sEmpno + "' AND BANK_ID = 'CHEQ' ORDER BY PERCENT_ DESC) " +
                                            "END " +
                                            "WHEN (SELECT TOP 1 BANK_AC_NO FROM EMP_BNK WHERE EMP_NO = '" + sEmpno + "' ORDER BY PERCENT_ DESC) IS NULL THEN 'No Data'" +
                                            "ELSE (SELECT TOP 1 BANK_ID FROM EMP_BNK WHERE EMP_NO = '" + sEmpno + "' ORDER BY PERCENT_ DESC) END PAY_MODE";
                    bResult = DbConn.OpenTable(strPaymentDate, bWithTrans, "PaymentDateTemp");

                    // The pay mode is appended only when a payment note was written earlier in
                    // this iteration, since an unset PAYMENT reads as "".
                    if (DbConn.dbDataSet.Tables["PaymentDateTemp"].Rows.Count > 0 && !string.IsNullOrEmpty(dRows["PAYMENT"].ToString()))
                    {
                        dRows["PAYMENT"] += "  **PYM : " + DbConn.dbDataSet.Tables["PaymentDateTemp"].Rows[0]["PAY_MODE"].ToString();
                    }
                }

                //bank account id / bank account number---------------
                if (DbConn.dbDataSet.Tables["BankTemp"].Rows.Count > 0)
                {
                    DataRow dRow = DbConn.dbDataSet.Tables["BankTemp"].Rows[0];
                    if (dRow["BANK_ID"].ToString().Trim() != "")
                    {
                        // Bank and account are shown only for employees who joined or left within
                        // the period.
                        if (dRows["TERMINATION_DATE"].ToString().Trim() != "" || dRows["HIRE_DATE"].ToString().Trim() != "")
                        {
                            dRows["BANKID"] = "Bank : " + dRow["BANK_ID"].ToString().Trim();
                            dRows["BANKACCOUNT"] = "A/C : " + dRow["BANK_AC_NO"].ToString().Trim();
                        }
                    }
                }

                //March 17, 2016 . Fetch Description for CC, Department, Category, Company
                //This portion of code is to include corresponding descriptions of CC, Dept, Cat, Comp in the group by section for group by type 1 and type 2
                if (GroupType1 == "DEP" || GroupType1 == "CST" || GroupType1 == "CAT")
                {
                    // Each row makes its own lookup call, so the number of queries grows with the
                    // number of rows.
                    GourpValue1 = this.adpCompanyName.GetDescription(ref DbConn, bWithTrans, dRows["GB1"].ToString().Trim(), GroupType1);
                }
                if (GroupType1 == "CPY")
                {
                    GourpValue1 = this.adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, dRows["GB1"].ToString().Trim());
                }

                if (GroupType2 == "DEP" || GroupType2 == "CST" || GroupType2 == "CAT")
                {
                    GourpValue2 = this.adpCompanyName.GetDescription(ref DbConn, bWithTrans, dRows["GB2"].ToString().Trim(), GroupType2);
                }
                if (GroupType2 == "CPY")
                {
                    GourpValue2 = this.adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, dRows["GB2"].ToString().Trim());
                }

                // The looked-up text is appended in parentheses to the group value, for example
                // "D01" becomes "D01(desc)". Both report-format branches write the same value.
                if (itemPayroll.GB1.Trim() != "")
                {
                    if (System.Web.HttpContext.Current.Session["ReportFormat"].ToString() != null && System.Web.HttpContext.Current.Session["ReportFormat"].ToString() == "P")
                        dRows["GB1"] = dRows["GB1"].ToString().Trim() + "(" + GourpValue1 + ")";
                    else
                        dRows["GB1"] = dRows["GB1"].ToString().Trim() + "(" + GourpValue1 + ")";
                }
                if (itemPayroll.GB2.Trim() != "")
                {
                    if (System.Web.HttpContext.Current.Session["ReportFormat"].ToString() != null && System.Web.HttpContext.Current.Session["ReportFormat"].ToString() == "P")
                        dRows["GB2"] = dRows["GB2"].ToString().Trim() + "(" + GourpValue2 + ")";
                    else
                        dRows["GB2"] = dRows["GB2"].ToString().Trim() + "(" + GourpValue2 + ")";
                }
            }
            // Reached only after every row has been processed; errors from the per-row queries are
            // not passed to the caller.
            return true;
        }
        #endregion 

        #region Private Method

        /// <summary>
        /// Outside Indonesia the input is returned unchanged. In Indonesia the trimmed code is
        /// matched, for example " JKK " becomes "Jaminan Kecelakaan Kerja". A code with no match
        /// comes back as passed in, untrimmed.
        /// </summary>
        protected string GetDesc(string Desc)
        {
            if (PayrollSession.Country == "INDONESIA")
            {
                switch (Desc.Trim())
                {
                    case "CPF_WAGE":
                        Desc = "Taxable Income";
                        break;
                    case "SDF":
                        Desc = "Jaminam Kesihatan JST";
                        break;
                    case "FWL":
                        Desc = "Function";
                        break;
                    case "JPK":
                        Desc = "Iuran Kesehatan";
                        break;
                    case "JKK":
                        Desc = "Jaminan Kecelakaan Kerja";
                        break;
                    case "JKM":
                        Desc = "Jaminan Kematian";
                        break;
                    case "JHT":
                        Desc = "JHT";
                        break;
                }
            }
            return Desc;
        }

        /// <summary>
        /// Returns null when DbConn reports an error. Otherwise it returns the distinct WAGES
        /// paycodes that start with FIXED, as quoted text ending in a comma, ready to go in front
        /// of further items in an SQL IN list.
        /// </summary>
        private string GetExcludePaycode_Wages(bool bWithTrans, ref Lorrerex.DbUtil.DbConnect DbConn)
        {
            string sTmpPaycode = string.Empty;
            string sqlstr = string.Empty;
            DataTable dtbPaycode = new DataTable();

            sqlstr = "SELECT DISTINCT RTRIM(PAYCODE)PAYCODE FROM P_HTRX WHERE P_HTRX.TRANSTYPE='WAGES' AND P_HTRX.PAYCODE LIKE 'FIXED%' ORDER BY PAYCODE ";

            // Success is judged only by DbConn.ErrMsg being empty after FillTable.
            DbConn.FillTable(sqlstr, bWithTrans, ref dtbPaycode);
            if(DbConn.ErrMsg != "")
            {
                return null;
            }
            else
            { 
                int i = 0;
                foreach (DataRow dtr in dtbPaycode.Rows)
                {
                    // The first paycode starts the list and each later one is added after a comma.
                    if (dtbPaycode.Rows.Count == 1 || i == 0)
                        sTmpPaycode = dtr["PAYCODE"].ToString().Trim();
                    else
                        sTmpPaycode = sTmpPaycode + "," + dtr["PAYCODE"].ToString().Trim();
                    i++;
                }

                // Example: "FIXED1,FIXED2" becomes "'FIXED1','FIXED2'," after this line and the
                // return. An empty result comes back as "'',".
                sTmpPaycode = sTmpPaycode.Replace(",", "','");
                return  "'" + sTmpPaycode + "',";
            } 
        }

        #endregion 
    }
}
