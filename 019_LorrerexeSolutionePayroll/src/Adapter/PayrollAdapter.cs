/*
 * Builds the per-employee table for a payroll report for one period. It assembles one SQL batch
 * from the profile's grouping choices and filters and from session settings, then loads it into a
 * named table in DbConn's dataset through MultiCurrencyHelper. It then walks every row and fills
 * extra text columns: hire, resignation and last-payment dates, bank details, and, for
 * ReportFormat "P" or "P2", payment-event and pay-mode labels. It also rewrites the GB1/GB2 group
 * values as "code(description)". The per-row lookups share the same dataset through fixed
 * scratch-table names, and the code reads the session entries ExcludeZeroStaff, ReportFormat and
 * EPayrollToken. GetDesc maps a few codes to Indonesian labels, and GetExcludePaycode_Wages turns
 * the FIXED wage paycodes into a quoted, comma-separated list.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.BO;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollAdapter
    {

        /// <summary>
        /// Backing field for ErrMsg; OpenEmployeeTableByFilter copies DbConn.ErrMsg into it when
        /// the main query does not load.
        /// </summary>
        protected string sErrMsg;
        /// <summary>
        /// Runs the main employee query in OpenEmployeeTableByFilter; the constructor sets it, and
        /// callers may swap it through the setter before calling.
        /// </summary>
        public MultiCurrencyFAMOUNTHelper MultiCurrencyHelper { get; set; }
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }
        /// <summary>
        /// Copied from the session token on each OpenEmployeeTableByFilter call. "Y" keeps only
        /// rows with an empty EMP_NO, "Q" drops employees matched by WQuery, and "N" adds no
        /// condition.
        /// </summary>
        public string sHideWage;
        /// <summary>
        /// Condition fragment from the session token, appended after EMP_NO&lt;&gt;'' inside the
        /// exclusion subquery when sHideWage is "Q", so it must start with a connective such as
        /// AND.
        /// </summary>
        public string WQuery;
        /// <summary>
        /// Reset at the start of each OpenEmployeeTableByFilter call: true when the session's
        /// sMultiCurrency, trimmed and lower-cased, equals "multi". It decides whether FCURR_CODE
        /// is selected or returned as NULL.
        /// </summary>
        private bool isMultiCurrency;
        
        /// <summary>
        /// When true, every "P_HTRX" in the finished main query is replaced by "P_HTRX_TEMP".
        /// Because the swap happens after all fragments are appended, it also reaches ZeroEMP,
        /// XQuery, QueryParamSRV and WQuery text.
        /// </summary>
        protected bool _isNewMethod = false;
        public bool IsNewMethod
        {
            get { return _isNewMethod; }
            set { _isNewMethod = value; }
        }

        /// <summary>
        /// Used inside the row loop to turn GB1/GB2 codes into descriptions or company names.
        /// </summary>
        CompanynameAdapter adpCompanyName = new CompanynameAdapter();
        Lorrerex.eSolution.ePayroll.Adapters.BaseAdapter Base_Obj = new Lorrerex.eSolution.ePayroll.Adapters.BaseAdapter();
        public string ErrorLog = "";
        private string sPaycode_Wages = string.Empty;

        /// <summary>
        /// Sets up the helper here so OpenEmployeeTableByFilter can be called on a fresh instance
        /// without further setup.
        /// </summary>
        public PayrollAdapter()
        {
            MultiCurrencyHelper = new MultiCurrencyFAMOUNTHelper(false);
        }

        /// <summary>
        /// Needs an open DbConn and an HTTP session holding ExcludeZeroStaff, ReportFormat and an
        /// EPayrollToken, because each is read with ToString or a cast. GB1, GB2, EmpNoFrom,
        /// DepFromTo and CstFromTo must be non-null, since they are trimmed or compared. ZeroEMP
        /// must be SQL whose rows fill a one-column table; it is used only when ExcludeZeroStaff is
        /// "1". A paygroup problem for any employee throws and stops the whole load. Otherwise the
        /// method returns true, and ErrMsg carries any load error.
        /// </summary>
        public bool OpenEmployeeTableByFilter(
            ref DbConnect DbConn,
            bool bWithTrans,
            PayrollProfileItem itemPayroll,
            string sTableName,
            string ZeroEMP)
        {

            string sGB1 = "";
            string sGB2 = "";
            string show_payroll_ocu = EPayrollSession.show_payroll_ocu.ToString();

            isMultiCurrency = EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi";

            // Picks the EMPSERV column aliased as GB1; unknown values leave sGB1 empty. The
            // cost-centre ternary is guarded by IsNullOrEmpty so that it cannot reset a DEPARTMENT
            // match to "". Example: "COSTCENTER" or "COST_CENTRE" gives EMPSERV.COST_CENTRE.
            if (itemPayroll.GB1.Trim() == "DEPARTMENT") sGB1 = "EMPSERV.DEPARTMENT";
            if (string.IsNullOrEmpty(sGB1))
                sGB1 = (itemPayroll.GB1.Trim() == "COST_CENTRE" || itemPayroll.GB1.Trim() == "COSTCENTER") ? "EMPSERV.COST_CENTRE" : "";
            if (itemPayroll.GB1.Trim() == "CATEGORY") sGB1 = "EMPSERV.CATEGORY";
            if (itemPayroll.GB1.Trim() == "SECTION") sGB1 = "EMPSERV.SECTION";
            if (itemPayroll.GB1.Trim() == "DIVISION") sGB1 = "EMPSERV.DIVISION";
            if (itemPayroll.GB1.Trim() == "OCCUPATION") sGB1 = "EMPSERV.OCCUPATION";
            if (itemPayroll.GB1.Trim() == "COMPANY") sGB1 = "EMPSERV.COMPANY";
            // Same mapping for the second grouping level, with the same ordering reason for the
            // guarded ternary.
            if (itemPayroll.GB2.Trim() == "DEPARTMENT") sGB2 = "EMPSERV.DEPARTMENT";
            if (string.IsNullOrEmpty(sGB2))
                sGB2 = (itemPayroll.GB2.Trim() == "COST_CENTRE" || itemPayroll.GB2.Trim() == "COSTCENTER") ? "EMPSERV.COST_CENTRE" : "";
            if (itemPayroll.GB2.Trim() == "CATEGORY") sGB2 = "EMPSERV.CATEGORY";
            if (itemPayroll.GB2.Trim() == "SECTION") sGB2 = "EMPSERV.SECTION";
            if (itemPayroll.GB2.Trim() == "DIVISION") sGB2 = "EMPSERV.DIVISION";
            if (itemPayroll.GB2.Trim() == "OCCUPATION") sGB2 = "EMPSERV.OCCUPATION";
            if (itemPayroll.GB2.Trim() == "COMPANY") sGB2 = "EMPSERV.COMPANY";
            string sSQL = string.Empty;
            // With the flag set, the batch opens by declaring @ZEROPAYSTAFF and filling it from
            // ZeroEMP. The filter near the end reads this table variable, so both must stay in the
            // same batch under the same flag.
            if (System.Web.HttpContext.Current.Session["ExcludeZeroStaff"].ToString() == "1")
                sSQL = "DECLARE @ZEROPAYSTAFF TABLE (EMPCODE VARCHAR(MAX)) \r\n INSERT INTO @ZEROPAYSTAFF \r\n " + ZeroEMP;
            // Fixed columns every row has. NEW_SALARY passes through Query.Decrypt according to
            // EPayrollSession.IsEncrypt, and a NULL becomes 0.
            sSQL +=
                "\r\nselect RTRIM(EMPLOYEE.EMP_NO) EMP_NO,RTRIM(EMP_NAME) EMP_NAME,EMPSERV.PERIOD,\r\n" +
                "ISNULL(" + Query.Decrypt("EMPSERV.NEW_SALARY", EPayrollSession.IsEncrypt) + ",0) NEW_SALARY,EMPSERV.COST_CENTRE,EMPSERV.DEPARTMENT,EMPSERV.CATEGORY,EMPSERV.SECTION,EMPSERV.DIVISION,EMPSERV.COMPANY ";

            // GB1/GB2 are selected only when the profile sets them; the row loop reads
            // dr["GB1"]/dr["GB2"] only under the same non-blank checks.
            if (itemPayroll.GB1.Trim() != "")
            {
                sSQL += ", " + sGB1 + " as GB1 ";
            }

            if (itemPayroll.GB2.Trim() != "")
            {
                sSQL += ", " + sGB2 + " as GB2 ";
            }

            // Occupation is always a column: a description from CODE (category OCU) when
            // show_payroll_ocu is "1", otherwise an empty string.
            sSQL += (show_payroll_ocu == "1") ?
                ",(select RTRIM([DESC]) from CODE where CATEGORY='OCU' and CODE= EMPSERV.OCCUPATION) Occupation " :
                ",'' Occupation ";

            // FCURR_CODE exists in both cases, so readers of the table can use it without checking
            // the currency mode.
            if (isMultiCurrency)
                sSQL += ",FCURR_CODE ";
            else
                sSQL += ",NULL AS FCURR_CODE ";


            // The period is quoted with its single quotes doubled. EMPLOYEE and EMPSERV are joined
            // on EMP_NO.
            sSQL +=
                "from EMPLOYEE,EMPSERV where EMPSERV.PERIOD='" + (itemPayroll.Period ?? "").Replace("'", "''") + "' and EMPLOYEE.EMP_NO=EMPSERV.EMP_NO ";
            // A non-blank EmpNoFrom switches the filter on, but the list comes from EmployeeIn.
            // That list and DepFromTo/CstFromTo are inserted as given, so each must already be a
            // valid comma-separated list for IN ( ).
            if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom.Trim()))
                sSQL = sSQL +
                    "AND EMPSERV.EMP_NO IN (" + itemPayroll.EmployeeIn + ") ";
            if (itemPayroll.DepFromTo != "")
                sSQL = sSQL +
                    "and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";
            if (itemPayroll.CstFromTo != "")
                sSQL = sSQL +
                    "and EMPLOYEE.COST_CENTRE_CODE IN (" + itemPayroll.CstFromTo + ") ";

            // Appends whatever fragment ReportEngine.UQuery builds from this mapping of EMPLOYEE
            // company columns to EMPSERV.COMPANY.
            sSQL +=
                ReportEngine.UQuery(new System.Collections.Generic.Dictionary<string, string>
                { { "EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "EMPSERV.COMPANY" } }
                );

            // The token's XQuery and QueryParamSRV fragments are appended verbatim after the WHERE
            // clause, so each must begin with its own connective.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                sSQL += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamSRV != "")
                sSQL += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamSRV;

            sHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            // "Y" adds EMP_NO='', which keeps only employees whose number is empty.
            if (sHideWage == "Y")
            {
                sSQL += " and EMPLOYEE.EMP_NO='' ";
            }

            if (sHideWage == "Q")
            {
                sSQL = sSQL + " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }

            if (sHideWage == "N")
            {
            }

            // Removes employees listed in @ZEROPAYSTAFF, which was declared at the top of the
            // batch under the same flag.
            if (System.Web.HttpContext.Current.Session["ExcludeZeroStaff"].ToString() == "1")
                sSQL += " AND EMPLOYEE.EMP_NO NOT IN ( SELECT EMPCODE FROM @ZEROPAYSTAFF )";

            // Ordering by EMP_NO fixes the row order the loop and the report follow.
            sSQL +=
                " order by EMPLOYEE.EMP_NO";
            if (IsNewMethod)
                sSQL = sSQL.Replace("P_HTRX", "P_HTRX_TEMP");
            // The helper loads the result into DbConn.dbDataSet under sTableName; everything below
            // reads and writes that table.
            bool bResult =
            MultiCurrencyHelper.OpenTable(DbConn, sSQL, bWithTrans, sTableName);

            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            // Three-letter type codes for the group lookups in the loop. DEP/CST/CAT/SEC/DIV/OCU
            // go to GetDescription, and CPY goes to GetCompanyName. An empty code means no lookup,
            // and the group value becomes "code()".
            string ccdep = "";
            string costcentre = "";

            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "DEPARTMENT")
            {
                ccdep = "DEP";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COSTCENTER")
            {
                ccdep = "CST";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "CATEGORY")
            {
                ccdep = "CAT";

            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "SECTION")
            {
                ccdep = "SEC";

            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "DIVISION")
            {
                ccdep = "DIV";

            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "OCCUPATION")
            {
                ccdep = "OCU";
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == "COMPANY")
            {
                ccdep = "CPY";
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "DEPARTMENT")
            {
                costcentre = "DEP";
            }

            // "COST_CENTRE" maps to CST only when ReportFormat is "P", while "COSTCENTER" maps in
            // every format. Example: GB1 "COST_CENTRE" with format "P2" leaves ccdep empty, so no
            // description is fetched.
            if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Session["ReportFormat"].ToString()) && System.Web.HttpContext.Current.Session["ReportFormat"].ToString() == "P")
            {
                if (itemPayroll.GB1.Trim() != "" && (itemPayroll.GB1.Trim() == "COST_CENTRE" || itemPayroll.GB1.Trim() == "COSTCENTER"))
                {
                    ccdep = "CST";
                }

                if (itemPayroll.GB2.Trim() != "" && (itemPayroll.GB2.Trim() == "COST_CENTRE" || itemPayroll.GB2.Trim() == "COSTCENTER"))
                {
                    costcentre = "CST";
                }
            }
            else
            {
                if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "COSTCENTER")
                {
                    costcentre = "CST";
                }
            }

            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "CATEGORY")
            {
                costcentre = "CAT";
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "SECTION")
            {
                costcentre = "SEC";
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "DIVISION")
            {
                costcentre = "DIV";
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "OCCUPATION")
            {
                costcentre = "OCU";
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == "COMPANY")
            {
                costcentre = "CPY";
            }
            string sScompname = "";
            string gb2scompname = "";


            // Text columns added after the load, so every row has them; they stay DBNull, which
            // reads as "" through ToString, unless the loop fills them.
            DbConn.dbDataSet.Tables[sTableName].Columns.Add("HIRE_DATE", typeof(string));
            DbConn.dbDataSet.Tables[sTableName].Columns.Add("TERMINATION_DATE", typeof(string));
            DbConn.dbDataSet.Tables[sTableName].Columns.Add("LAST_PAYMENT_DATE", typeof(string));
            DbConn.dbDataSet.Tables[sTableName].Columns.Add("BANKID", typeof(string));
            DbConn.dbDataSet.Tables[sTableName].Columns.Add("BANKACCOUNT", typeof(string));
            // The payment columns exist only for formats "P" and "P2", which are the only formats
            // whose loop code writes them.
            if ((!string.IsNullOrEmpty(System.Web.HttpContext.Current.Session["ReportFormat"].ToString()) && System.Web.HttpContext.Current.Session["ReportFormat"].ToString() == "P") || (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Session["ReportFormat"].ToString()) && System.Web.HttpContext.Current.Session["ReportFormat"].ToString() == "P2"))
            {
                DbConn.dbDataSet.Tables[sTableName].Columns.Add("PAYMENT_LABEL", typeof(string));
                DbConn.dbDataSet.Tables[sTableName].Columns.Add("PAYMENT", typeof(string));
                DbConn.dbDataSet.Tables[sTableName].Columns.Add("PAYMENTACCOUNT", typeof(string));
            }
            // Runs several queries per employee, each into a fixed-name scratch table in the same
            // dataset. Values from one scratch table are read before another query with that name
            // runs.
            for (int i = 0; i < DbConn.dbDataSet.Tables[sTableName].Rows.Count; i++)
            {
                DataRow dr = DbConn.dbDataSet.Tables[sTableName].Rows[i];
                string empno = dr["EMP_NO"].ToString().Trim();
                string period = dr["PERIOD"].ToString().Trim();
                string sqlEmpNo = empno.Replace("'", "''");
                // Reads the pay group's start and end dates for week 1 of the row's period; the
                // PERIOD value is placed unquoted in the query.
                string dtQuery = string.Format(@"SELECT START_DATE,END_DATE FROM EMPLOYEE LEFT JOIN
(SELECT PAY_GROUP, START_DATE, END_DATE FROM PGRP_TRX WHERE PERIOD = {0} and WEEKNUMBER = 1) Current_PayGroup
ON EMPLOYEE.PAY_GROUP = Current_PayGroup.PAY_GROUP
WHERE EMP_NO = '{1}' ", period, sqlEmpNo);

                var isOpenSuccess = DbConn.OpenTable(dtQuery, bWithTrans, "PayGroupStartEnd");
                // Exactly one paygroup row, with both dates present, is required for each
                // employee; any other result throws and ends the whole load.
                if (DbConn.dbDataSet.Tables["PayGroupStartEnd"].Rows.Count > 1)
                    throw new Exception("PayGroup data inconsistent, Employee " + empno + "has more than 1 paygroup in Period " + period);
                if (DbConn.dbDataSet.Tables["PayGroupStartEnd"].Rows.Count == 0)
                    throw new Exception("Employee " + empno + "has no paygroup in Period " + period);
                if (DbConn.dbDataSet.Tables["PayGroupStartEnd"].Rows[0]["START_DATE"] == System.DBNull.Value)
                    throw new Exception("Employee " + empno + "has no paygroup start date in Period " + period);
                if (DbConn.dbDataSet.Tables["PayGroupStartEnd"].Rows[0]["END_DATE"] == System.DBNull.Value)
                    throw new Exception("Employee " + empno + "has no paygroup end date in Period " + period);

                // The dates are formatted as yyyyMMdd strings so the queries below can use them in
                // BETWEEN, which includes both ends.
                string sstartdate = Convert.ToDateTime(DbConn.dbDataSet.Tables["PayGroupStartEnd"].Rows[0]["START_DATE"]).ToString("yyyyMMdd");
                string senddate = Convert.ToDateTime(DbConn.dbDataSet.Tables["PayGroupStartEnd"].Rows[0]["END_DATE"]).ToString("yyyyMMdd");

                // HIRE_DATE is filled only when the hire date falls inside the paygroup range, as
                // "Hired Date : " plus the date in dd/MM/yyyy.
                string SQLHired = "select HIRED_DATE from EMPLOYEE where EMP_NO='" + sqlEmpNo + "' and HIRED_DATE between '" + sstartdate + "' and '" + senddate + "'";
                isOpenSuccess = DbConn.OpenTable(SQLHired, bWithTrans, "HiredTemp");
                if (DbConn.dbDataSet.Tables["HiredTemp"].Rows.Count > 0)
                {
                    DataRow dr2 = DbConn.dbDataSet.Tables["HiredTemp"].Rows[0];
                    if (dr2["HIRED_DATE"].ToString().Trim() != "")
                        dr["HIRE_DATE"] = "Hired Date : " + Convert.ToDateTime(dr2["HIRED_DATE"].ToString()).ToString("dd/MM/yyyy");
                }

                // Same check for the termination date, labelled "Resignation Date : ".
                string SQLTermination = "select TERMINATION_DATE from EMPLOYEE where EMP_NO='" + sqlEmpNo + "' and TERMINATION_DATE between '" + sstartdate + "' and '" + senddate + "'";
                isOpenSuccess = DbConn.OpenTable(SQLTermination, bWithTrans, "TerminationTemp");
                if (DbConn.dbDataSet.Tables["TerminationTemp"].Rows.Count > 0)
                {
                    DataRow dr2 = DbConn.dbDataSet.Tables["TerminationTemp"].Rows[0];
                    if (dr2["TERMINATION_DATE"].ToString().Trim() != "")
                        dr["TERMINATION_DATE"] = "Resignation Date : " + Convert.ToDateTime(dr2["TERMINATION_DATE"].ToString()).ToString("dd/MM/yyyy");
                }
                // Same check for the last payment date, labelled "Last Payment Date : ".
                string SQLLastPaymentDate = "select LAST_PAYMENT_DATE from EMPLOYEE where EMP_NO='" + sqlEmpNo + "' and LAST_PAYMENT_DATE between '" + sstartdate + "' and '" + senddate + "'";
                isOpenSuccess = DbConn.OpenTable(SQLLastPaymentDate, bWithTrans, "LastPaymentDateTemp");
                if (DbConn.dbDataSet.Tables["LastPaymentDateTemp"].Rows.Count > 0)
                {
                    DataRow dr2 = DbConn.dbDataSet.Tables["LastPaymentDateTemp"].Rows[0];
                    if (dr2["LAST_PAYMENT_DATE"].ToString().Trim() != "")
                        dr["LAST_PAYMENT_DATE"] = "Last Payment Date : " + Convert.ToDateTime(dr2["LAST_PAYMENT_DATE"].ToString()).ToString("dd/MM/yyyy");
                }

                // BankTemp is loaded here but read only after the payment section, which uses
                // other scratch-table names.
                string SQLBANK = "Select EMP_NO,BANK_ID,BANK_AC_NO from Employee \r\nwhere EMP_NO='" + sqlEmpNo + "'";
                isOpenSuccess = DbConn.OpenTable(SQLBANK, bWithTrans, "BankTemp");

                // Payment-event and pay-mode text, built only for formats "P" and "P2".
                if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Session["ReportFormat"].ToString()) && (System.Web.HttpContext.Current.Session["ReportFormat"].ToString() == "P" || System.Web.HttpContext.Current.Session["ReportFormat"].ToString() == "P2"))
                {
                    // PaymentTemp holds a "RESIGNED" row when the termination or last payment date
                    // falls in range. PaymentTemp2 holds an "FJOIN" row when the hire date does.
                    // These fixed codes decide which branches below are reached.
                    string SQLPayment = "SELECT 'RESIGNED' CODE, TERMINATION_DATE PROGRESSION_DATE, LAST_PAYMENT_DATE PAY_EFFECTIVE_DATE FROM EMPLOYEE WHERE EMP_NO='" + sqlEmpNo + "' AND (TERMINATION_DATE IS NOT NULL OR TERMINATION_DATE <> '1900-01-01') AND ((TERMINATION_DATE BETWEEN '" + sstartdate + "' AND '" + senddate + "') OR (LAST_PAYMENT_DATE BETWEEN '" + sstartdate + "' AND '" + senddate + "')) ";
                    isOpenSuccess = DbConn.OpenTable(SQLPayment, bWithTrans, "PaymentTemp");

                    string SQLPayment2 = "SELECT 'FJOIN' CODE, HIRED_DATE PROGRESSION_DATE, HIRED_DATE PAY_EFFECTIVE_DATE FROM EMPLOYEE WHERE EMP_NO='" + sqlEmpNo + "' AND (HIRED_DATE IS NOT NULL OR HIRED_DATE <> '1900-01-01') AND (HIRED_DATE BETWEEN '" + sstartdate + "' AND '" + senddate + "') ";
                    isOpenSuccess = DbConn.OpenTable(SQLPayment2, bWithTrans, "PaymentTemp2");
                    // Period must be at least six characters long here, or Substring throws.
                    string pymonth = itemPayroll.Period;
                    string year = pymonth.Substring(4, 2);
                    string month = pymonth.Substring(0, 4);
                    DateTime endDate = Convert.ToDateTime(DbConn.dbDataSet.Tables["PayGroupStartEnd"].Rows[0]["END_DATE"]);
                    DateTime startDate = Convert.ToDateTime(DbConn.dbDataSet.Tables["PayGroupStartEnd"].Rows[0]["START_DATE"]);


                    // These DateTime.Now defaults remain only when the matching scratch table is
                    // empty.
                    DateTime Date1 = DateTime.Now;
                    DateTime Date2 = DateTime.Now;
                    DateTime Date_new1 = DateTime.Now;
                    DateTime Date_new2 = DateTime.Now;

                    if (DbConn.dbDataSet.Tables["PaymentTemp"].Rows.Count > 0 || DbConn.dbDataSet.Tables["PaymentTemp2"].Rows.Count > 0)
                    {
                        // Date_new2 is the termination date. Date_new1 is the last payment date,
                        // falling back to the termination date when that field is blank.
                        if (DbConn.dbDataSet.Tables["PaymentTemp"].Rows.Count > 0)
                        {
                            Date_new2 = Convert.ToDateTime(DbConn.dbDataSet.Tables["PaymentTemp"].Rows[0]["PROGRESSION_DATE"].ToString());
                            Date_new1 = DbConn.dbDataSet.Tables["PaymentTemp"].Rows[0]["PAY_EFFECTIVE_DATE"].ToString().Trim() == "" ? Date_new2 : Convert.ToDateTime(DbConn.dbDataSet.Tables["PaymentTemp"].Rows[0]["PAY_EFFECTIVE_DATE"].ToString());
                        }
                        if (DbConn.dbDataSet.Tables["PaymentTemp2"].Rows.Count > 0)
                        {
                            Date1 = Convert.ToDateTime(DbConn.dbDataSet.Tables["PaymentTemp2"].Rows[0]["PAY_EFFECTIVE_DATE"].ToString());
                            Date2 = Convert.ToDateTime(DbConn.dbDataSet.Tables["PaymentTemp2"].Rows[0]["PROGRESSION_DATE"].ToString());
                        }
                        if (!string.IsNullOrEmpty(period))
                            if (DbConn.dbDataSet.Tables["PaymentTemp"].Rows.Count > 0)
                            {
                                if (DbConn.dbDataSet.Tables["PaymentTemp"].Rows[0]["CODE"].ToString().Trim() == "RESIGNED" || DbConn.dbDataSet.Tables["PaymentTemp"].Rows[0]["CODE"].ToString().Trim() == "TERMINATED" || DbConn.dbDataSet.Tables["PaymentTemp"].Rows[0]["CODE"].ToString().Trim() == "PURGE")
                                {
                                    // Equal dates give the label "**Resigned :" with the date. A
                                    // later last payment gives only PAYMENT text "**Last Payment :
                                    // " plus the date, and no label.
                                    if (DateTime.Compare(Date_new1, Date_new2) == 0)
                                    {
                                        dr["PAYMENT_LABEL"] = "**Resigned :";
                                        dr["PAYMENT"] = " " + Date_new1.ToString("dd/MM/yyyy");
                                    }
                                    else
                                    {
                                        dr["PAYMENT"] = "**Last Payment : " + Date_new1.ToString("dd/MM/yyyy");
                                    }
                                }
                                else if ((DbConn.dbDataSet.Tables["PaymentTemp"].Rows[0]["CODE"].ToString().Trim() == "FJOIN" || DbConn.dbDataSet.Tables["PaymentTemp"].Rows[0]["CODE"].ToString().Trim() == "FSTART") && (DateTime.Compare(Date_new1, startDate) >= 0 && DateTime.Compare(Date_new1, endDate) <= 0))
                                {
                                    dr["PAYMENT_LABEL"] = "**New Hired :";
                                    dr["PAYMENT"] = " " + Date1.ToString("dd/MM/yyyy");
                                }
                                else
                                {

                                }
                            }
                        // Handled after PaymentTemp, so an employee both hired and resigned in the
                        // range ends up with "**New Hired :" and the hire date, which overwrite
                        // the resignation text.
                        if (DbConn.dbDataSet.Tables["PaymentTemp2"].Rows.Count > 0)
                        {
                            if (DbConn.dbDataSet.Tables["PaymentTemp2"].Rows[0]["CODE"].ToString().Trim() == "RESIGNED" || DbConn.dbDataSet.Tables["PaymentTemp2"].Rows[0]["CODE"].ToString().Trim() == "TERMINATED" || DbConn.dbDataSet.Tables["PaymentTemp2"].Rows[0]["CODE"].ToString().Trim() == "PURGE")
                            {
                                if (DateTime.Compare(Date1, Date2) == 0)
                                {
                                    dr["PAYMENT_LABEL"] = "**Resigned :";
                                    dr["PAYMENT"] = " " + Date1.ToString("dd/MM/yyyy");
                                }
                                else
                                {
                                    dr["PAYMENT"] = "**Last Payment : " + Date1.ToString("dd/MM/yyyy");
                                }
                            }
                            else if ((DbConn.dbDataSet.Tables["PaymentTemp2"].Rows[0]["CODE"].ToString().Trim() == "FJOIN" || DbConn.dbDataSet.Tables["PaymentTemp2"].Rows[0]["CODE"].ToString().Trim() == "FSTART") && (DateTime.Compare(Date1, startDate) >= 0 && DateTime.Compare(Date1, endDate) <= 0))
                            {
                                dr["PAYMENT_LABEL"] = "**New Hired :";
                                dr["PAYMENT"] = " " + Date1.ToString("dd/MM/yyyy");
                            }
                            else
                            {

                            }
                        }

                    }




                    // Takes the EMP_BNK row with the highest PERCENT_. A bank other than CASH/CHEQ
                    // gives "BANK-ACCOUNT". CHEQ or CASH gives the bare word, or "CHEQ-"/"CASH-"
                    // plus a non-blank account. If none of these match and the top account is
                    // NULL, as when the employee has no EMP_BNK rows, the result is "No Data".
                    string SQLPaymentmode = @"SELECT CASE WHEN(SELECT TOP 1 BANK_ID FROM EMP_BNK WHERE EMP_NO = '" + sqlEmpNo + @"' ORDER BY PERCENT_ DESC) NOT IN ('CASH', 'CHEQ') THEN (SELECT TOP 1 BANK_ID + '-' + BANK_AC_NO FROM EMP_BNK WHERE EMP_NO = '" + sqlEmpNo + @"' ORDER BY PERCENT_ DESC)WHEN(SELECT TOP 1 BANK_ID FROM EMP_BNK WHERE EMP_NO = '" + sqlEmpNo + @"' ORDER BY PERCENT_ DESC) IN ('CHEQ') THEN CASE WHEN RTRIM(LTRIM((SELECT TOP 1 BANK_AC_NO FROM EMP_BNK WHERE EMP_NO = '" + sqlEmpNo + @"' AND BANK_ID = 'CHEQ' ORDER BY PERCENT_ DESC))) = '' OR (SELECT TOP 1 BANK_AC_NO FROM EMP_BNK WHERE EMP_NO = '" + sqlEmpNo + @"' AND BANK_ID = 'CHEQ' ORDER BY PERCENT_ DESC) IS NULL THEN 'CHEQ'ELSE 'CHEQ-'+(SELECT TOP 1 BANK_AC_NO FROM EMP_BNK WHERE EMP_NO = '" + sqlEmpNo + @"' AND BANK_ID = 'CHEQ' ORDER BY PERCENT_ DESC) END WHEN(SELECT TOP 1 BANK_ID FROM EMP_BNK WHERE EMP_NO = '" + sqlEmpNo + @"' ORDER BY PERCENT_ DESC) IN ('CASH') THEN CASE WHEN RTRIM(LTRIM((SELECT TOP 1 BANK_AC_NO FROM EMP_BNK WHERE EMP_NO = '" + sqlEmpNo + @"' AND BANK_ID = 'CASH' ORDER BY PERCENT_ DESC))) = '' OR (SELECT TOP 1 BANK_AC_NO FROM EMP_BNK WHERE EMP_NO = '" + sqlEmpNo + @"' AND BANK_ID = 'CASH' ORDER BY PERCENT_ DESC) IS NULL THEN 'CASH'ELSE 'CASH-'+(SELECT TOP 1 BANK_AC_NO FROM EMP_BNK WHERE EMP_NO = '" + sqlEmpNo + @"' AND BANK_ID = 'CASH' ORDER BY PERCENT_ DESC) END WHEN (SELECT TOP 1 BANK_AC_NO FROM EMP_BNK WHERE EMP_NO = '" + sqlEmpNo + @"' ORDER BY PERCENT_ DESC) IS NULL THEN 'No Data'ELSE (SELECT TOP 1 BANK_ID FROM EMP_BNK WHERE EMP_NO = '" + sqlEmpNo + @"' ORDER BY PERCENT_ DESC) END PAY_MODE";
                    isOpenSuccess = DbConn.OpenTable(SQLPaymentmode, bWithTrans, "PaymentDateTemp");
                    // The pay mode is appended only when PAYMENT already has text. Example:
                    // "**Last Payment : <date>  **PYM : CASH".
                    if (DbConn.dbDataSet.Tables["PaymentDateTemp"].Rows.Count > 0 && !string.IsNullOrEmpty(dr["PAYMENT"].ToString()))
                    {
                        DataRow dr2 = dr;
                        dr2["PAYMENT"] = dr2["PAYMENT"]?.ToString() + "  **PYM : " + DbConn.dbDataSet.Tables["PaymentDateTemp"].Rows[0][0].ToString();
                    }
                }

                // Bank and account labels are set only when the bank id is non-blank and at least
                // one of the hire, resignation or last-payment texts was filled for this row.
                if (DbConn.dbDataSet.Tables["BankTemp"].Rows.Count > 0)
                {
                    DataRow dr2 = DbConn.dbDataSet.Tables["BankTemp"].Rows[0];
                    if (dr2["BANK_ID"].ToString().Trim() != "")
                    {
                        if ((dr["TERMINATION_DATE"].ToString().Trim() != "") || (dr["HIRE_DATE"].ToString().Trim() != "") || dr["LAST_PAYMENT_DATE"].ToString().Trim() != "")
                        {
                            dr["BANKID"] = "Bank : " + dr2["BANK_ID"].ToString().Trim();
                            dr["BANKACCOUNT"] = "A/C : " + dr2["BANK_AC_NO"].ToString().Trim();
                        }
                    }
                }

                // Looks up the description for this row's GB1 code using the type chosen before
                // the loop; the code is trimmed first.
                if (ccdep == "DEP" || ccdep == "CST" || ccdep == "CAT" || ccdep == "SEC" || ccdep == "DIV" || ccdep == "OCU")
                {
                    sScompname = adpCompanyName.GetDescription(ref DbConn, bWithTrans, dr["GB1"].ToString().Trim(), ccdep);
                }
                if (ccdep == "CPY")
                {
                    sScompname = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, dr["GB1"].ToString().Trim());
                }

                if (costcentre == "DEP" || costcentre == "CST" || costcentre == "CAT" || costcentre == "SEC" || costcentre == "DIV" || costcentre == "OCU")
                {
                    gb2scompname = adpCompanyName.GetDescription(ref DbConn, bWithTrans, dr["GB2"].ToString().Trim(), costcentre);
                }
                if (costcentre == "CPY")
                {
                    gb2scompname = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, dr["GB2"].ToString().Trim());
                }

                // Rewrites GB1 as "code(description)"; both ReportFormat branches produce the same
                // text.
                if (itemPayroll.GB1.Trim() != "")
                {
                    if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Session["ReportFormat"].ToString()) && System.Web.HttpContext.Current.Session["ReportFormat"].ToString() == "P")
                        dr["GB1"] = dr["GB1"].ToString().Trim() + "(" + sScompname + ")";
                    else
                        dr["GB1"] = dr["GB1"].ToString().Trim() + "(" + sScompname + ")";
                }
                // Same rewrite for GB2, using the second-level description.
                if (itemPayroll.GB2.Trim() != "")
                {
                    if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Session["ReportFormat"].ToString()) && System.Web.HttpContext.Current.Session["ReportFormat"].ToString() == "P")
                        dr["GB2"] = dr["GB2"].ToString().Trim() + "(" + gb2scompname + ")";
                    else
                        dr["GB2"] = dr["GB2"].ToString().Trim() + "(" + gb2scompname + ")";
                }




            }
            // Reached only after every row has been processed without an exception.
            return true;
        }

        /// <summary>
        /// Only when Country is "INDONESIA" are the trimmed codes replaced. Example: "JKK" returns
        /// "Jaminan Kecelakaan Kerja". Any other code or country returns the argument unchanged,
        /// untrimmed.
        /// </summary>
        string GetDesc(string Desc)
        {
            if (EPayrollSession.Country == "INDONESIA")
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
        /// Collects the distinct FIXED% paycodes of WAGES transactions in P_HTRX. For FIXED1 and
        /// FIXED2 the result is "'FIXED1','FIXED2',". No rows gives "'',", and any database error
        /// gives null. The local sPaycode_Wages hides the field of the same name, so the field is
        /// not changed.
        /// </summary>
        private string GetExcludePaycode_Wages(bool bWithTrans, ref DbConnect DbConn)
        {
            string sPaycode_Wages = string.Empty;
            string sSQL = string.Empty;
            DataTable dt = new DataTable();

            sSQL = "SELECT DISTINCT RTRIM(PAYCODE)PAYCODE FROM P_HTRX WHERE P_HTRX.TRANSTYPE='WAGES' AND P_HTRX.PAYCODE LIKE 'FIXED%' ORDER BY PAYCODE ";
            DbConn.FillTable(sSQL, bWithTrans, ref dt);
            // Any non-empty ErrMsg after the fill yields null rather than a partial list.
            if (DbConn.ErrMsg != "")
                return (null);
            int i = 0;
            foreach (DataRow dr in dt.Rows)
            {
                // The first row starts the string; each later row is appended after a comma.
                if (dt.Rows.Count == 1 || i == 0)
                    sPaycode_Wages = dr["PAYCODE"].ToString().Trim();
                else
                    sPaycode_Wages = sPaycode_Wages + "," + dr["PAYCODE"].ToString().Trim();
                i++;
            }

            // Turning every comma into quote-comma-quote and then wrapping the result in quotes
            // quotes each code separately. The result always ends with a trailing comma.
            sPaycode_Wages = sPaycode_Wages.Replace(",", @"','");
            return @"'" + sPaycode_Wages + @"',";
        }


    }
}
