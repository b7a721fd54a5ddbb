/*
 * Builds and runs one SQL batch that loads the employees of a pay history report over a period
 * range into a named table of the connection's dataset, then rewrites some columns row by row.
 * OpenEmpTable assembles the batch in order: optional caller-supplied declarations, two table
 * variables (each employee's service periods and chosen bank), the main SELECT with
 * country-specific columns and joins, then WHERE conditions drawn from the profile item, the
 * session token and a setup parameter. The rows loaded by the multi-currency helper are then given
 * occupation descriptions and, for Singapore, masked NRIC values. GetCurrentPeriod and
 * GetExcludePaycode_Wages are standalone helpers that build period and paycode strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using System.Xml.Serialization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Core;
using CompanynameAdapter = Lorrerex.eSolution.ePayroll.Adapters.CompanynameAdapter;


namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayhistoryAdapter
    {
        /// <summary>
        /// Backs ErrMsg; OpenEmpTable copies the connection's error text here only when its load
        /// fails.
        /// </summary>
        protected string sErrMsg;
        protected bool isMultiCurrency;
        /// <summary>
        /// Used once per loaded row to look up the occupation description under category "OCU".
        /// </summary>
        private CompanynameAdapter adpCompany = new CompanynameAdapter();
        /// <summary>
        /// OpenEmpTable sends its whole SQL batch through this helper's OpenTable; the constructor
        /// creates it, and the public setter lets a caller replace it.
        /// </summary>
        public Lorrerex.DbUtil.MultiCurrencyFAMOUNTHelper MultiCurrencyHelper { get; set; }
        public string sPaycode_Wages = string.Empty;
        private string SQLForCount = string.Empty;
        private string Condition = string.Empty;
        private string Condition2 = string.Empty;
        private DataTable dtEmployeeCount = new DataTable();
        private DataTable dtSickLeaveCount = new DataTable();
        private DataTable dtAnnualLeaveCount = new DataTable();
        private DataTable dtAverageGrossWage = new DataTable();
        private DataTable dtTotalOT = new DataTable();
        private DataTable dtNew_Salary = new DataTable();
        private DataTable dtOWAWCPFEMPEEER = new DataTable();
        private DataTable dtMSOANDMSOADD = new DataTable();

        public PayhistoryAdapter()
        {
            MultiCurrencyHelper = new Lorrerex.DbUtil.MultiCurrencyFAMOUNTHelper(false);
        }
        public string ErrMsg
        {
            get { return this.sErrMsg; }
            set { this.sErrMsg = value; }
        }

        /// <summary>
        /// Returns the current local year and month as yyyyMM, padding the month to two digits:
        /// month 3 becomes "03" and month 11 stays "11".
        /// </summary>
        public string GetCurrentPeriod()
        {
            string sYear = DateTime.Now.Year.ToString();
            string sMonth = DateTime.Now.Month.ToString();
            if (int.Parse(sMonth) < 10)
                sMonth = "0" + sMonth.ToString();
            string sPeriod = sYear + sMonth;

            return sPeriod;
        }

        // OPTIMIZED: REPLACE TEMP TABLE
        public bool OpenEmpTable(ref Lorrerex.DbUtil.DbConnect DbConn, bool bWithTrans, string sTableName,
            Lorrerex.eSolution.ePayroll.Class.PayhisProfileItem itemPayhis, bool isFilteredByEmpServ, string sqlTempEmp = null, bool isNewPayHis = false , EO.Web.ProgressTaskEventArgs eo = null)
        {
            // Starting at MinValue makes the first elapsed-time check exceed 20 seconds, so
            // progress is reported on the first row.
            DateTime progressTimer = DateTime.MinValue;

            // Without the EMPSERV filter the call goes to the overload taking only the connection,
            // transaction flag, table name and profile item; sqlTempEmp, isNewPayHis and eo are
            // not passed on.
            if (isFilteredByEmpServ == false)
                return OpenEmpTable(ref DbConn, bWithTrans, sTableName, itemPayhis);

            else
            {
                // This local shadows the Condition field, so the period-range strings assigned
                // below never change the field.
                string Condition = "";
                string tableWhere = "";
                string sql = "";

                // TO USE EMPSERV INSTEAD OF TEMP TABLE
                if (!string.IsNullOrEmpty(sqlTempEmp)) {
                    sql += sqlTempEmp + "\r\n ";
                }

                // One row per employee with EMPSERV rows in the range: PERIOD is the latest period
                // and PERIOD_A the earliest. Rows in periods A and later B give PERIOD = B and
                // PERIOD_A = A. The RN column is computed but the grouping reads every row in the
                // range.
                sql += "DECLARE @EMPSERVTABLE AS TABLE \n" +
                           "( \n" +
                                "EMP_NO NVARCHAR(12), PERIOD NVARCHAR(6), PERIOD_A NVARCHAR(6) \n" +
                           ") \n" +
                           "\n" +
                           "INSERT INTO @EMPSERVTABLE \n" +
                           "SELECT EMP_NO, MAX(PERIOD) AS PERIOD, MIN(PERIOD) AS PERIOD_A FROM ( \n" +
                                    "SELECT EMP_NO, PERIOD, ROW_NUMBER() OVER (PARTITION BY EMP_NO ORDER BY PERIOD DESC) AS RN FROM EMPSERV " +
                                    " WHERE PERIOD BETWEEN '" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "' AND '" + EscapeSqlLiteral(itemPayhis.PeriodTo) + "'\n" +
                           ") SUB GROUP BY EMP_NO\n\n";



                // For each employee, keeps the bank transactions in that employee's latest period
                // within the range whose amounts are not both zero, joins them to the employee's
                // bank record and the bank master on bank and branch, and keeps the lowest
                // BANK_ID. Employees with no match get no row and later receive NULL bank columns
                // through the LEFT JOIN.
                sql += "DECLARE @BANKPAYMENT AS TABLE ( EMP_NO NVARCHAR(12), BANK_ID NVARCHAR(10), BANK_NAME NVARCHAR(MAX) ) \n" +
                       ";WITH BKTRX AS ( \n" +
                            "SELECT * FROM ( \n" +

                                "SELECT EMP_NO, BANK_ID, PERIOD, TRAN_AMT, BANK_AMT, MAX(PERIOD) OVER (PARTITION BY EMP_NO ) AS MAXPERIOD \n" +
                                "FROM BANKTRX WHERE PERIOD BETWEEN '" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "' AND '" + EscapeSqlLiteral(itemPayhis.PeriodTo) + "' AND (TRAN_AMT <> 0 OR BANK_AMT <> 0) GROUP BY EMP_NO, BANK_ID, PERIOD, TRAN_AMT, BANK_AMT \n" +
                            ") B WHERE PERIOD = MAXPERIOD \n" +
                       ") \n" +
                       "\n" +
                       "INSERT INTO @BANKPAYMENT \n" +
                       "SELECT EMP_NO, BANK_ID, BankName FROM ( \n" +
                            "SELECT BKTRX.EMP_NO, BKTRX.BANK_ID, BankMaster.BankName, ROW_NUMBER() OVER (PARTITION BY BKTRX.EMP_NO ORDER BY BKTRX.BANK_ID ) AS RN FROM BKTRX \n" +
                            "INNER JOIN EMP_BNK ON BKTRX.EMP_NO = EMP_BNK.EMP_NO AND BKTRX.BANK_ID = EMP_BNK.BANK_ID \n" +
                            "INNER JOIN BANKMASTER ON BKTRX.BANK_ID = BankMaster.BANK_ID AND EMP_BNK.BANK_BRANCH = BANKMASTER.BANK_BRANCH \n" +
                       ") BKP WHERE BKP.RN = 1 ORDER BY EMP_NO ASC \n" +
                       "\n";

                // Dates use style 103 (dd/mm/yyyy); a termination date of 01/01/1900, the SQL
                // Server default, is returned as NULL. Department, occupation and company come
                // from the EMPSERV row B at the employee's latest period.
                sql +=      "SELECT DISTINCT rtrim(EMPLOYEE.EMP_NO)EMP_NO,rtrim(EMPLOYEE.EMP_NAME)EMP_NAME, rtrim(EMPLOYEE.NEW_IC)NRIC, " +
                            "Case When convert(varchar(12),EMPLOYEE.TERMINATION_DATE,103) = '01/01/1900' THEN NULL ELSE convert(varchar(12),EMPLOYEE.TERMINATION_DATE,103) END TERMINATIONDATE," +
                            "convert(varchar(12),EMPLOYEE.DOB,103)DOB,FUND_LEVY,convert(varchar(12),EMPLOYEE.HIRED_DATE,103)HIRED_DATE,rtrim(B.DEPARTMENT)DEPARTMENT," +
                            "B.OCCUPATION,B.COMPANY AS COMPANYCODE,(SELECT COMPANYNAME FROM Companies WHERE B.COMPANY=CompanyCode) AS COMPANYNAME,rtrim(C.[DESC]) [CODEDESC], BKP.BANK_ID, ";

                sql +=      " RTRIM(B.SECTION) SECTION, " + 
                            " B.DIVISION, (SELECT[DESC] FROM CODE WHERE CATEGORY = 'DIV' AND CODE = B.DIVISION) AS DIVISION_DESC, " +
                            " B.JOB_GRADE, (SELECT[DESC] FROM CODE WHERE CATEGORY = 'JOB' AND CODE = B.JOB_GRADE) AS JOB_GRADE_DESC, ";

                // Singapore takes the alias from the BANKALIAS join added further down; other
                // countries keep the text before the first '(' of the bank name, so "ABC(KL)"
                // gives "ABC".
                sql += EPayrollSession.Country == "SINGAPORE" ? "BA.BANK_ALIAS AS BANK_NAME " : 
                    "CASE WHEN CHARINDEX('(', BKP.BANK_NAME) = 0 THEN RTRIM(BKP.BANK_NAME) ELSE LEFT(BKP.BANK_NAME, CHARINDEX('(', BKP.BANK_NAME )- 1 ) END AS BANK_NAME ";
                
                // Every optional fragment from here on starts with a comma because the BANK_NAME
                // column ends without one. The Malaysia columns read the TAXCAL_F derived table
                // joined below, and ISNULL turns a missing tax row into 0.
                sql += (EPayrollSession.Country=="MALAYSIA" ?
                            ",ISNULL(C1,0) C1,ISNULL(C3,0) C3,ISNULL(C4,0) C4,ISNULL(C5,0) C5,ISNULL(Travel,0) Travel,ISNULL(Childcare,0) Childcare," +
                            "ISNULL(Goods,0) [Goods],ISNULL(Awards,0) [Awards],ISNULL(Passage,0) [Passage], " +
                            "(SELECT ISNULL(SOCSO_CLASS, '') AS SOCSO_CLASS FROM dbo.EMP_PAYITEM_MY WHERE EMP_NO = EMPLOYEE.EMP_NO) AS [SocsoClass]\r\n"
                       :"");

                sql += "\r\n ,FCURR_CODE";

                // For Singapore with ShowCPFEEERPercent "1": the PR approval date is turned into a
                // yyyyMM string (month 7 padded to "07") and compared as text with PERIOD_A. If
                // the earliest period is before that month both columns are 0; otherwise each is
                // the first row returned by GET_CPFPERCENT_EMPEEER for that earliest period.
                sql +=  
                    (EPayrollSession.Country == "SINGAPORE" && itemPayhis.ShowCPFEEERPercent == "1")?
                            ",CASE WHEN TEMP.PERIOD_A < CAST(YEAR(EMPLOYEE.PR_APPROVE_DATE) AS CHAR(4)) + RIGHT('0' + CAST(MONTH(EMPLOYEE.PR_APPROVE_DATE) AS VARCHAR(2)), 2) THEN 0 ELSE ISNULL((SELECT TOP 1 CONVERT(DECIMAL(18, 2), ISNULL(EMPLOYEE_MAX, 0)) FROM DBO.[GET_CPFPERCENT_EMPEEER] (TEMP.EMP_NO, TEMP.PERIOD_A)),0) END AS [CPFEMPEE_PERCENT] " +
                      "\r\n,CASE WHEN TEMP.PERIOD_A < CAST(YEAR(EMPLOYEE.PR_APPROVE_DATE) AS CHAR(4)) + RIGHT('0' + CAST(MONTH(EMPLOYEE.PR_APPROVE_DATE) AS VARCHAR(2)), 2) THEN 0 ELSE ISNULL((SELECT TOP 1 CONVERT(DECIMAL(18, 2), ISNULL(EMPLOYER_MAX, 0)) FROM DBO.[GET_CPFPERCENT_EMPEEER] (TEMP.EMP_NO, TEMP.PERIOD_A)),0) END AS [CPFEMPER_PERCENT] \r\n"
                       : "";
                
                if (itemPayhis.Module == "IRAS")
                {
                    sql += ",RTRIM(E_PASS)E_PASS";
                }

                // EMPLOYEE is listed with a comma and matched to TEMP only by the WHERE clause
                // appended after the Malaysia join, so that WHERE must stay in place or every
                // employee pairs with every TEMP row.
                sql += "\r\n from EMPLOYEE, @EMPSERVTABLE TEMP INNER JOIN EMPSERV B ON TEMP.EMP_NO = B.EMP_NO AND TEMP.PERIOD = B.PERIOD " +
                         "left outer join CODE C on B.DEPARTMENT=C.CODE and C.CATEGORY='DEP' LEFT JOIN @BANKPAYMENT BKP ON B.EMP_NO = BKP.EMP_NO ";
                // This join supplies the BA alias read by the Singapore BANK_NAME column, and both
                // use the same country test so they appear together.
                sql += EPayrollSession.Country == "SINGAPORE" ? "LEFT JOIN BANKALIAS BA on BKP.BANK_ID = BA.BANK_ID " : "";
                // Sums the tax figures per employee over the listed cycles for the period made
                // from the first four characters of PeriodFrom plus "00" ("YYYYMM" becomes
                // "YYYY00"). The WHERE appended at the end is always added; every later condition
                // starts with AND.
                sql += (EPayrollSession.Country == "MALAYSIA" ? "left outer join (\r\n" +
                            "select EMPCODE,SUM(isnull([C1],0))[C1],SUM(isnull([C3],0))[C3],SUM(isnull([C4],0))[C4],SUM(isnull([C5],0))[C5],\r\n" +
                            "       SUM(isnull([Travel],0))[Travel],SUM(isnull([Childcare],0))[Childcare],SUM(isnull([Goods],0))[Goods],SUM(isnull([Awards],0))[Awards],SUM(isnull([Passage],0))[Passage]\r\n" +
                            "from(\r\n" +
                            "    select EMPCODE,PERIOD,CYCLE,\r\n" +
                            "           TAX_WAGE [C1],EPF_RELIEF [C3],CUR_ZAKAT_AMT [C4],NETT_TAX_AMT [C5],P02 [Travel],P04 [Childcare],P05 [Goods],P06 [Awards],P07 [Passage]\r\n" +
                            "    from TAXCAL_F\r\n" +
                            "    where  PERIOD = '" + EscapeSqlLiteral(itemPayhis.PeriodFrom.Substring(0,4))+ "00'\r\n" +
                            "    and CYCLE in('" + EscapeSqlLiteralList(itemPayhis.Cycle) +"')\r\n" +
                            "    )a group by EMPCODE\r\n" +
                            ")TAXCAL_F on TAXCAL_F.EMPCODE=B.EMP_NO " : "") +
                       "where EMPLOYEE.EMP_NO=TEMP.EMP_NO ";

                // E, DD and CD filter by employee number, D by department and C by cost centre;
                // any other value adds no filter in this switch.
                switch (itemPayhis.Printby.Trim())
                {
                    case "E":
                        Condition = ReportEngine.GetPeriodRangeQueryString(itemPayhis.PeriodFrom.Trim(), itemPayhis.PeriodTo.Trim());
                        // With a temp list, the employee filter reads @TEMPEMP: no EmpNoFrom
                        // selects all of it, EmpNoFrom alone selects numbers at or above it, and
                        // both bounds select the range between them.
                        if (!string.IsNullOrEmpty(sqlTempEmp)) {
                            tableWhere = string.IsNullOrEmpty(itemPayhis.EmpNoFrom) ? 
                                         "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP" : 
                                         string.IsNullOrEmpty(itemPayhis.EmpNoTo) ?
                                         "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO  >= '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' " :
                                         "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO BETWEEN '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' AND '" + EscapeSqlLiteral(itemPayhis.EmpNoTo) + "' ";
                        } else   tableWhere = ReportEngine.GetEmployeeListQueryString(itemPayhis.EmployeeList, itemPayhis.EmpNoFrom.Trim(), itemPayhis.EmpNoTo.Trim());

                            // The IN filter is added only when EmpNoFrom is non-empty or a temp
                            // list exists; with neither, no employee-number restriction is applied
                            // here.
                            if (itemPayhis.EmpNoFrom != "" || !string.IsNullOrEmpty(sqlTempEmp))
                                sql += "AND EMPLOYEE.EMP_NO IN (" + tableWhere + ") ";
                        break;

                    case "D":   //To handle single Dept to avoid GetDepartmentQueryString
                        // A single department is compared directly; a range uses a ready-made IN
                        // list in session key "PayHistory_Department", which must be set before
                        // the call or ToString throws.
                        if (itemPayhis.DepFrom.Trim() == itemPayhis.DepTo.Trim())
                        {
                            sql += " and EMPLOYEE.DEPARTMENT_CODE='" + EscapeSqlLiteral(itemPayhis.DepFrom) + "' ";
                        }
                        else
                        {
                            string DepCondition = HttpContext.Current.Session["PayHistory_Department"].ToString();
                            sql += " and EMPLOYEE.DEPARTMENT_CODE IN (" + DepCondition + ") ";
                        }
                        break;

                    case "C":   //To handle single cost Centre to avoid GetCostCentreQueryString
                        // Same pattern as the department case, with the list read from session key
                        // "PayHistory_Cost Centre" replaced by "PayHistory_CostCentre".
                        if (itemPayhis.CostcentreFrom.Trim() == itemPayhis.CostcentreTo.Trim())
                        {
                            sql += " and EMPLOYEE.COST_CENTRE_CODE='" + EscapeSqlLiteral(itemPayhis.CostcentreFrom) + "' ";
                        }
                        else
                        {
                            string CostCenter = HttpContext.Current.Session["PayHistory_CostCentre"].ToString();
                            sql += " and EMPLOYEE.COST_CENTRE_CODE IN (" + CostCenter + ") ";
                        }
                        break;

                    // Same employee-number filtering as case "E".
                    case "DD":
                        Condition = ReportEngine.GetPeriodRangeQueryString(itemPayhis.PeriodFrom.Trim(), itemPayhis.PeriodTo.Trim());
                        if (!string.IsNullOrEmpty(sqlTempEmp)) {
                            tableWhere = string.IsNullOrEmpty(itemPayhis.EmpNoFrom) ? 
                                           "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP" : 
                                           string.IsNullOrEmpty(itemPayhis.EmpNoTo) ?
                                           "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO  >= '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' " :
                                           "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO BETWEEN '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' AND '" + EscapeSqlLiteral(itemPayhis.EmpNoTo) + "' ";
                        } else   tableWhere = ReportEngine.GetEmployeeListQueryString(itemPayhis.EmployeeList, itemPayhis.EmpNoFrom.Trim(), itemPayhis.EmpNoTo.Trim());

                            if (itemPayhis.EmpNoFrom != "" || !string.IsNullOrEmpty(sqlTempEmp))
                                sql += "AND EMPLOYEE.EMP_NO IN (" + tableWhere + ") ";
                        break;
                    // Same employee-number filtering as case "E".
                    case "CD":
                        Condition = ReportEngine.GetPeriodRangeQueryString(itemPayhis.PeriodFrom.Trim(), itemPayhis.PeriodTo.Trim());
                        if (!string.IsNullOrEmpty(sqlTempEmp)) {
                            tableWhere = string.IsNullOrEmpty(itemPayhis.EmpNoFrom) ? 
                                            "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP" : 
                                            string.IsNullOrEmpty(itemPayhis.EmpNoTo) ?
                                            "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO  >= '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' " :
                                            "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO BETWEEN '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' AND '" + EscapeSqlLiteral(itemPayhis.EmpNoTo) + "' ";
                        } else   tableWhere = ReportEngine.GetEmployeeListQueryString(itemPayhis.EmployeeList, itemPayhis.EmpNoFrom.Trim(), itemPayhis.EmpNoTo.Trim());

                            if (itemPayhis.EmpNoFrom != "" || !string.IsNullOrEmpty(sqlTempEmp))
                                sql += "AND EMPLOYEE.EMP_NO IN (" + tableWhere + ") ";
                        break;                       
                }

                string isWagesHide, WQUERY;
                isWagesHide = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
                WQUERY = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
                // A wage-hiding flag of "Y" restricts the result to rows whose EMP_NO equals the
                // empty string.
                if (isWagesHide == "Y")
                {
                    sql +=
                        @" and EMPLOYEE.EMP_NO='' ";
                }
                // A flag of "Q" excludes employees matched by WQUERY; it is appended after
                // "EMP_NO<>''", so it must be empty or start with a conjunction such as AND.
                if (isWagesHide == "Q")
                {
                    sql = sql +
                        @" and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQUERY + ") ";
                }

                BaseAdapter Adpt = new BaseAdapter();
                string flterCompid= Adpt.LoadSetupParam("IS_FILTER_COMPANY", "ePayroll");
                // When setup parameter IS_FILTER_COMPANY is "1", only employees whose
                // EMPLOYEE.COMPANYCODE equals the profile's company are kept.
                if (flterCompid == "1")
                    sql += " and EMPLOYEE.COMPANYCODE='" + EscapeSqlLiteral(itemPayhis.Company.Trim()) + "' ";
                // For modes other than E, DD and CD, UQuery receives a mapping from
                // EMPLOYEE.COMPANY_CODE and EMPLOYEE.COMPANYCODE to B.COMPANY and its text is
                // appended, followed by the token's XQuery when set.
                if (!itemPayhis.Printby.Trim().Equals("E") && !itemPayhis.Printby.Trim().Equals("DD") && !itemPayhis.Printby.Trim().Equals("CD"))
                {
                    EMSGlobal cm = new EMSGlobal();
                    string query = ReportEngine.UQuery(new Dictionary<string, string>
                    {
                        {"EMPLOYEE.COMPANY_CODE", "B.COMPANY"},
                        {"EMPLOYEE.COMPANYCODE", "B.COMPANY"}
                    });
                    sql += query;

                    if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                        sql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                }

                // Appended in every mode, so QueryParamEMP must begin with a conjunction just like
                // the other session fragments.
                if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP != "")
                    sql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamEMP;

                // ExcludeIR21 "1" drops employees with IR21='1' in EMPMISC.
                if(itemPayhis.ExcludeIR21 == "1")
                    sql += "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPMISC where IR21='1')";

                // The rows are read back from the dataset table named sTableName; the loop below
                // runs whenever that table exists, even if blnResult is false.
                bool blnResult = MultiCurrencyHelper.OpenTable(DbConn, sql, bWithTrans, sTableName);
                progressTimer = DateTime.MinValue;

                if (DbConn.dbDataSet != null && DbConn.dbDataSet.Tables[sTableName] != null)
                {
                    foreach (DataRow dr in DbConn.dbDataSet.Tables[sTableName].Rows)
                    {
                        if (eo != null)
                        {
                            DateTime now = DateTime.Now;
                            // Progress is reported with the fixed value 82 at most once every 20
                            // seconds while rows are processed.
                            if ((now - progressTimer).TotalSeconds >= 20)
                            {
                                eo.UpdateProgress(82);
                                progressTimer = now;
                            }
                        }

                        // One lookup per row; the code becomes "CODE(description)", such as "ENG"
                        // with "Engineer" giving "ENG(Engineer)", or stays as the bare code when
                        // the description is empty.
                        string sDesc = adpCompany.GetDescription(ref DbConn, bWithTrans, dr["OCCUPATION"].ToString().Trim(), "OCU");
                        dr["OCCUPATION"] = (sDesc == "" ? dr["OCCUPATION"].ToString().Trim() : dr["OCCUPATION"].ToString().Trim() + "(" + sDesc + ")");

                        // Masking applies only in Singapore when ShowNRIC is "0"; empty values and
                        // values shorter than four characters are left as they are.
                        if (itemPayhis.ShowNRIC.Trim() == "0" && EPayrollSession.Country == "SINGAPORE")
                        {
                            if (dr["NRIC"].ToString().Trim() != "")
                            {
                                if (dr["NRIC"].ToString().Trim().Length < 4)
                                {

                                }
                                else
                                {
                                    // The last four characters are passed to FillPAD with the
                                    // trimmed length, side "L" and fill "*", and the result
                                    // replaces the NRIC.
                                    string newStr = dr["NRIC"].ToString().Trim().Substring(dr["NRIC"].ToString().Trim().Length - 4, 4);
                                    string newNRIC = FillPAD((1), dr["NRIC"].ToString().Trim().Length, dr["NRIC"].ToString().Trim().Length, "L", "*", newStr);
                                    dr["NRIC"] = newNRIC;
                                }
                            }
                        }
                    }
                }
                // ErrMsg is set only on failure, so after a successful load it keeps any earlier
                // text.
                if (!blnResult)
                    this.ErrMsg = DbConn.ErrMsg;
                return blnResult;
            }
        }
        /// <summary>
        /// Returns the distinct PAYCODE values of WAGES rows starting with "FIXED" as a quoted list
        /// with a trailing comma: FIXED1 and FIXED2 give "'FIXED1','FIXED2',", and no rows give
        /// "'',". It returns null when the connection reports an error after the fill.
        /// </summary>
        private string GetExcludePaycode_Wages(bool bWithTrans, ref DbConnect DbConn)
        {
            string sresults = string.Empty;
            string sSQl = string.Empty;
            System.Data.DataTable Dt = new System.Data.DataTable();


            sSQl = "SELECT DISTINCT RTRIM(PAYCODE)PAYCODE FROM P_HTRX WHERE P_HTRX.TRANSTYPE='WAGES' AND P_HTRX.PAYCODE LIKE 'FIXED%' ORDER BY PAYCODE ";
            DbConn.FillTable(sSQl, bWithTrans, ref Dt);

            if (DbConn.ErrMsg != "")
                return null;

            int j = 0;
            foreach (DataRow itemrow in Dt.Rows)
            {
                // The first row starts the list and each later row is appended after a comma.
                if (Dt.Rows.Count == 1 || j == 0)
                    sresults = itemrow["PAYCODE"].ToString().Trim();
                else
                    sresults = sresults + "," + itemrow["PAYCODE"].ToString().Trim();
                j++;
            }
            // Turning each comma into "','" and wrapping the result in quotes puts each code in
            // its own SQL string literal.
            sresults = sresults.Replace(",", "','");
            return "'" + sresults + "',";
        }
    }
}
