/*
 * Loads one row per employee into a named table of the connection's DataSet for a pay-history
 * report, and then reworks each row in memory. In the service-record path it builds a single T-SQL
 * batch. Two table variables reduce EMPSERV and BANKTRX to one row per employee for the period
 * range, and these are joined to EMPLOYEE with country-specific columns. Filters are then appended
 * from the print-by choice, from the PayrollToken in the HTTP session and from the IR21 flag.
 * MultiCurrencyHelper runs the batch; afterwards occupation codes gain descriptions and Singapore
 * NRICs may be masked. A separate helper builds a quoted list of FIXED wage paycodes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayhistoryAdapter
    {
        /// <summary>
        /// Backing field for ErrMsg; OpenEmpTable sets it only when the load fails and never clears
        /// it, so read it only after a false return.
        /// </summary>
        protected string sErrMsg;
        protected bool isMultiCurrency = false;
        /// <summary>
        /// OpenEmpTable runs its finished batch through this helper's OpenTable, so replacing it
        /// changes how the employee table is filled.
        /// </summary>
        public MultiCurrencyFAMOUNTHelper MultiCurrencyHelper { get; set; }

        public PayhistoryAdapter()
        {
            // Created here so the helper exists before any OpenEmpTable call dereferences it.
            MultiCurrencyHelper = new MultiCurrencyFAMOUNTHelper(false);
        }
        
        /// <summary>
        /// Used once per loaded row to fetch the description of the OCCUPATION code under category
        /// "OCU".
        /// </summary>
        private CompanynameAdapter adpCompany = new CompanynameAdapter();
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


        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// Builds a yyyyMM period from the local clock; month 3 becomes "03", so the result is six
        /// characters and matches the NVARCHAR(6) PERIOD columns used in the queries.
        /// </summary>
        public string GetCurrentPeriod()
        {
            string sYear = System.DateTime.Now.Year.ToString();
            string sMonth = System.DateTime.Now.Month.ToString();
            if (int.Parse(sMonth) < 10) sMonth = "0" + sMonth.ToString();
            string sCurPeriod = sYear + sMonth;
            return sCurPeriod;
        }

        /// <summary>
        /// Returns the OpenTable result and leaves rows in DbConn.dbDataSet.Tables[sTableName];
        /// when isFilteredByEmpServ is false the whole job passes to the four-argument overload and
        /// the other parameters are ignored.
        /// </summary>
        public bool OpenEmpTable(ref DbUtil.DbConnect DbConn, bool bWithTrans, string sTableName, PayhisProfileItem itemPayhis, bool isFilteredByEmpServ, string sqlTempEmp = null, bool isNewPayHis = false)
        {
            if (!isFilteredByEmpServ) return OpenEmpTable(ref DbConn, bWithTrans, sTableName, itemPayhis);
            else
            {

                string SQLWhere = string.Empty;
                string SQL = string.Empty;
                string sTmpEmp = string.Empty;

                // When sqlTempEmp is given, its text heads the batch so anything it declares, such
                // as the @TEMPEMP table read by the "E" branch, is in scope for the statements
                // that follow.
                if (!string.IsNullOrEmpty(sqlTempEmp))
                {
                    // The table variables added next keep, per employee, the EMPSERV row with the
                    // highest PERIOD in the range (RN = 1 under PERIOD DESC). They also keep one
                    // bank: BANKTRX rows from the employee's latest period with a nonzero amount,
                    // matched to EMP_BNK and BANKMASTER, with the lowest BANK_ID kept.
                    SQL += sqlTempEmp + "\r\n ";
                }

                // TABLE FOR GET EMPSERV DATA ONLY
                SQL +=
"DECLARE @EMPSERVTABLE AS TABLE \n" +
"( \n" +
"EMP_NO NVARCHAR(12), PERIOD NVARCHAR(6) \n" +
") \n\n" +
"INSERT INTO @EMPSERVTABLE \n" +
"SELECT EMP_NO, PERIOD FROM ( \n" +
"SELECT EMP_NO, PERIOD, ROW_NUMBER() OVER (PARTITION BY EMP_NO ORDER BY PERIOD DESC) AS RN FROM EMPSERV " +
" WHERE PERIOD BETWEEN '" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "' AND '" + EscapeSqlLiteral(itemPayhis.PeriodTo) + "'\n" +
") SUB WHERE RN = 1 \n\n";

                // TABLE FOR GET BANK ONLY
                SQL +=
"DECLARE @BANKPAYMENT AS TABLE ( EMP_NO NVARCHAR(12), BANK_ID NVARCHAR(10), BANK_NAME NVARCHAR(MAX) ) \n" +
";WITH BKTRX AS ( \n" +
"SELECT * FROM ( \n" +
"SELECT EMP_NO, BANK_ID, PERIOD, TRAN_AMT, BANK_AMT, MAX(PERIOD) OVER (PARTITION BY EMP_NO ) AS MAXPERIOD \n" +
"FROM BANKTRX WHERE PERIOD BETWEEN '" + EscapeSqlLiteral(itemPayhis.PeriodFrom) + "' AND '" + EscapeSqlLiteral(itemPayhis.PeriodTo) + "' AND (TRAN_AMT <> 0 OR BANK_AMT <> 0) GROUP BY EMP_NO, BANK_ID, PERIOD, TRAN_AMT, BANK_AMT \n" +
") B WHERE PERIOD = MAXPERIOD \n" +
") \n\n" +
"INSERT INTO @BANKPAYMENT \n" +
"SELECT EMP_NO, BANK_ID, BankName FROM ( \n" +
"SELECT BKTRX.EMP_NO, BKTRX.BANK_ID, BankMaster.BankName, ROW_NUMBER() OVER (PARTITION BY BKTRX.EMP_NO ORDER BY BKTRX.BANK_ID ) AS RN FROM BKTRX \n" +
"INNER JOIN EMP_BNK ON BKTRX.EMP_NO = EMP_BNK.EMP_NO AND BKTRX.BANK_ID = EMP_BNK.BANK_ID \n" +
"INNER JOIN BANKMASTER ON BKTRX.BANK_ID = BankMaster.BANK_ID AND EMP_BNK.BANK_BRANCH = BANKMASTER.BANK_BRANCH \n" +
") BKP WHERE BKP.RN = 1 ORDER BY EMP_NO ASC \n\n";

                // The main select joins EMPLOYEE to that latest EMPSERV row and formats dates with
                // style 103 (dd/mm/yyyy), turning a 01/01/1900 termination date into NULL.
                // Singapore takes the bank name from BANKALIAS, and other countries cut BANK_NAME
                // at its first "(", so "ABC(X)" gives "ABC". Malaysia adds TAXCAL_F sums for
                // PERIOD formed from the first four characters of PeriodFrom plus "00" and the
                // listed cycles. The IRAS module adds E_PASS.
                SQL += "SELECT DISTINCT " + "rtrim(EMPLOYEE.EMP_NO)" + "EMP_NO," + /*Employee No*/
                "rtrim(EMPLOYEE.EMP_NAME)" + "EMP_NAME, "
                               + /*Employee Name*/
                               "rtrim(EMPLOYEE.NEW_IC)" + "NRIC, "
                               + /*Employee NRIC*/
                               "Case When convert(varchar(12),EMPLOYEE.TERMINATION_DATE,103) = '01/01/1900' THEN NULL ELSE convert(varchar(12),EMPLOYEE.TERMINATION_DATE,103) END " + "TERMINATIONDATE," +
                               "convert(varchar(12),EMPLOYEE.DOB,103)" + "DOB,"
                               + "FUND_LEVY" + ","
                               + "convert(varchar(12),EMPLOYEE.HIRED_DATE,103)" + "HIRED_DATE,"
                               + "rtrim(B.DEPARTMENT)" + "DEPARTMENT," + "B.OCCUPATION" + "," + "B.COMPANY" + " AS COMPANYCODE,(SELECT COMPANYNAME FROM Companies WHERE B.COMPANY=CompanyCode) AS COMPANYNAME," + "rtrim(C.[DESC]) [CODEDESC]" + ", BKP.BANK_ID" + ", " +
                               " B.SECTION, (SELECT [DESC] FROM CODE WHERE CATEGORY = 'SEC' AND CODE = B.SECTION) AS SECTION_DESC, " +
                               " B.DIVISION, (SELECT[DESC] FROM CODE WHERE CATEGORY = 'DIV' AND CODE = B.DIVISION) AS DIVISION_DESC, " +
                               " B.JOB_GRADE, (SELECT[DESC] FROM CODE WHERE CATEGORY = 'JOB' AND CODE = B.JOB_GRADE) AS JOB_GRADE_DESC, " +
                               (PayrollSession.Country == "SINGAPORE" ? "BA.BANK_ALIAS" : "CASE WHEN CHARINDEX('(', BKP.BANK_NAME) = 0 THEN RTRIM(BKP.BANK_NAME) ELSE LEFT(BKP.BANK_NAME, CHARINDEX('(', BKP.BANK_NAME )- 1 ) END") + " AS BANK_NAME " +
(PayrollSession.Country == "MALAYSIA" ? ",ISNULL(C1,0) C1,ISNULL(C3,0) C3,ISNULL(C4,0) C4,ISNULL(C5,0) C5,ISNULL(Travel,0) Travel,ISNULL(Childcare,0) Childcare,ISNULL(Goods,0) [Goods],ISNULL(Awards,0) [Awards],ISNULL(Passage,0) [Passage]," +
" (SELECT ISNULL(SOCSO_CLASS, '') AS SOCSO_CLASS FROM dbo.EMP_PAYITEM_MY WHERE EMP_NO = EMPLOYEE.EMP_NO) AS [SocsoClass]\r\n" : "") +
"\r\n ,FCURR_CODE"
                               + (itemPayhis.Module == "IRAS" ? ",RTRIM(E_PASS)E_PASS" : "")
                               + "\r\n from EMPLOYEE, " +
                                "@EMPSERVTABLE TEMP INNER JOIN EMPSERV B ON TEMP.EMP_NO = B.EMP_NO AND TEMP.PERIOD = B.PERIOD " +
                               "left outer join CODE C on B.DEPARTMENT=C.CODE and C.CATEGORY='DEP' " +
                               "LEFT JOIN @BANKPAYMENT BKP ON B.EMP_NO = BKP.EMP_NO " +
                               (PayrollSession.Country == "SINGAPORE" ? "LEFT JOIN BANKALIAS BA on BKP.BANK_ID = BA.BANK_ID " : "") +
                               (PayrollSession.Country == "MALAYSIA" ? "left outer join (\r\n" +
                               "select EMPCODE,SUM(isnull([C1],0))[C1],SUM(isnull([C3],0))[C3],SUM(isnull([C4],0))[C4],SUM(isnull([C5],0))[C5],\r\n" +
                               "       SUM(isnull([Travel],0))[Travel],SUM(isnull([Childcare],0))[Childcare],SUM(isnull([Goods],0))[Goods],SUM(isnull([Awards],0))[Awards],SUM(isnull([Passage],0))[Passage]\r\n" +
                               "from(\r\n" +
                               "    select EMPCODE,PERIOD,CYCLE,\r\n" +
                               "           TAX_WAGE [C1],EPF_RELIEF [C3],CUR_ZAKAT_AMT [C4],NETT_TAX_AMT [C5],P02 [Travel],P04 [Childcare],P05 [Goods],P06 [Awards],P07 [Passage]\r\n" +
                                "    from TAXCAL_F\r\n" +
                               "    where  PERIOD = '" + EscapeSqlLiteral(itemPayhis.PeriodFrom.Substring(0, 4)) + "00'\r\n" +
                               "    and CYCLE in('" + EscapeSqlLiteralList(itemPayhis.Cycle) + "')\r\n" +
                               "    )a group by EMPCODE\r\n" +
                               ")TAXCAL_F on TAXCAL_F.EMPCODE=B.EMP_NO "
                               : "") +

"where EMPLOYEE.EMP_NO=TEMP.EMP_NO ";

                // payhistory print order
                switch (itemPayhis.Printby.Trim())
                {
                    // Equal from/to departments give one equality test; otherwise the IN list is
                    // taken verbatim from the session value, which must already be a quoted
                    // comma-separated list, and a missing value throws on ToString.
                    case "D":
                        if (itemPayhis.DepFrom.Trim() == itemPayhis.DepTo.Trim())
                        {
                            SQL = SQL + " and EMPLOYEE.DEPARTMENT_CODE='" + EscapeSqlLiteral(itemPayhis.DepFrom) + "' ";
                        }
                        else
                        {
                            string dm = System.Web.HttpContext.Current.Session["PayHistory_Department"].ToString();
                            SQL = SQL + " and EMPLOYEE.DEPARTMENT_CODE IN (" + dm + ") ";
                        }
                        break;
                    // Same pattern as departments, using the cost-centre bounds and the
                    // PayHistory_CostCentre session value.
                    case "C":
                        if (itemPayhis.CostcentreFrom.Trim() == itemPayhis.CostcentreTo.Trim())
                        {
                            SQL = SQL + " and EMPLOYEE.COST_CENTRE_CODE='" + EscapeSqlLiteral(itemPayhis.CostcentreFrom) + "' ";
                        }
                        else
                        {
                            string ct = System.Web.HttpContext.Current.Session["PayHistory_CostCentre"].ToString();
                            SQL = SQL + " and EMPLOYEE.COST_CENTRE_CODE IN (" + ct + ") ";
                        }
                        break;
                    case "E":
                        {
                            SQLWhere = ReportEngine.GetPeriodRangeQueryString(itemPayhis.PeriodFrom.Trim(), itemPayhis.PeriodTo.Trim());

                            // With a prepended batch, employees come from @TEMPEMP: both bounds
                            // give BETWEEN, only EmpNoFrom gives >=, and neither bound takes every
                            // row. Without one, ReportEngine builds the list from EmployeeList and
                            // the trimmed bounds.
                            if (!string.IsNullOrEmpty(sqlTempEmp))
                            {
                                if (!String.IsNullOrEmpty(itemPayhis.EmpNoFrom) && !String.IsNullOrEmpty(itemPayhis.EmpNoTo))
                                    sTmpEmp = "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO BETWEEN '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' AND '" + EscapeSqlLiteral(itemPayhis.EmpNoTo) + "' ";
                                else if (!String.IsNullOrEmpty(itemPayhis.EmpNoFrom))
                                    sTmpEmp = "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP WHERE EMP_NO  >= '" + EscapeSqlLiteral(itemPayhis.EmpNoFrom) + "' ";
                                else
                                    sTmpEmp = "\r\n SELECT DISTINCT EMP_NO FROM @TEMPEMP";
                            }
                            else sTmpEmp = ReportEngine.GetEmployeeListQueryString(itemPayhis.EmployeeList, itemPayhis.EmpNoFrom.Trim(), itemPayhis.EmpNoTo.Trim());


                            // The employee filter is added only when EmpNoFrom is non-empty or a
                            // prepended batch exists; otherwise "E" leaves the employee set
                            // unrestricted here.
                            if (itemPayhis.EmpNoFrom != "" || !string.IsNullOrEmpty(sqlTempEmp)) SQL = SQL + "AND EMPLOYEE.EMP_NO IN (" + sTmpEmp + ") ";

                            break;
                        }
                    default:
                        break;
                }
                // Wage-hiding mode comes from the session PayrollToken. "Y" adds a condition that
                // matches only an empty EMP_NO. "Q" excludes employees matched by the WQUERY
                // fragment, which is appended raw after EMP_NO<>'' and so must start with a
                // connective.
                string sWageMask = ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).SIsWageHIde;
                string XQueryWG = ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).WQUERY;
                if (sWageMask == "Y")
                {
                    SQL += " and EMPLOYEE.EMP_NO='' ";
                }
                if (sWageMask == "Q")
                {
                    SQL += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + XQueryWG + ") ";
                }

                // For department and cost-centre printing, the UQuery mapping points EMPLOYEE
                // company columns at B.COMPANY, so the company restriction is checked against the
                // service record; the token's XQuery follows it.
                if (!itemPayhis.Printby.Trim().Equals("E"))
                {
                    EMSGlobal oMsg = new EMSGlobal();
                    string xq = ReportEngine.UQuery(new Dictionary<string, string> {
                        { "EMPLOYEE.COMPANY_CODE", "B.COMPANY" },
                        { "EMPLOYEE.COMPANYCODE", "B.COMPANY" }
                        });

                    SQL = SQL + xq;

                    if (((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery != "") SQL = SQL + ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).XQuery;
                }
                // QueryParamEMP is appended for every print-by value, after all other filters but
                // before the IR21 exclusion.
                if (((PayrollToken)HttpContext.Current.Session["PayrollToken"]).QueryParamEMP != "")
                    SQL = SQL + ((PayrollToken)HttpContext.Current.Session["PayrollToken"]).QueryParamEMP;

                // ExcludeIR21 "1" drops employees whose EMPMISC row has IR21='1'.
                if (itemPayhis.ExcludeIR21 == "1") SQL += "\r\n and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPMISC where IR21='1')";

                bool bRtn;

                // The batch is run once, and its final select fills the table named sTableName.
                bRtn = MultiCurrencyHelper.OpenTable(DbConn, SQL, bWithTrans, sTableName);



                // Each row is reworked in place. OCCUPATION becomes "code(description)", for
                // example "ENG" with "Engineer" gives "ENG(Engineer)", or just the trimmed code
                // when no description is found; this costs one lookup query per row.
                foreach (DataRow dr in DbConn.dbDataSet.Tables[sTableName].Rows)
                {
                    string sOccDesc = adpCompany.GetDescription(ref DbConn, bWithTrans,
                                                                dr["OCCUPATION"].ToString().Trim(), "OCU");

                    dr["OCCUPATION"] = sOccDesc == ""
                                          ? dr["OCCUPATION"].ToString().Trim()
                                          : dr["OCCUPATION"].ToString().Trim() + "(" + sOccDesc + ")";

                    // NRIC masking applies only for Singapore with ShowNRIC "0". Values of four or
                    // more characters keep their last four, which go to FillPAD with the full
                    // length, side "L" and "*"; shorter values stay unchanged.
                    if (itemPayhis.ShowNRIC.Trim() == "0" && PayrollSession.Country == "SINGAPORE")
                    {
                        if (dr["NRIC"].ToString().Trim() != "")
                        {
                            if (dr["NRIC"].ToString().Trim().Length >= 4)
                            {
                                string mask_text = dr["NRIC"].ToString().Trim().Substring(dr["NRIC"].ToString().Trim().Length - 4, 4);
                                string nric_text = FillPAD(1, dr["NRIC"].ToString().Trim().Length, dr["NRIC"].ToString().Trim().Length, "L", "*", mask_text);
                                dr["NRIC"] = nric_text;
                            }
                        }
                    }
                }
                // ErrMsg is copied from the connection only after the row loop, and only on
                // failure.
                if (!bRtn) ErrMsg = DbConn.ErrMsg;

                return bRtn;
            }

        }
        /// <summary>
        /// Collects the distinct trimmed FIXED% wage paycodes in P_HTRX as a quoted list with a
        /// trailing comma, so further items can follow inside an IN list. It returns null when the
        /// connection reports an error, and "''," when no rows match.
        /// </summary>
        private string GetExcludePaycode_Wages(bool bWithTrans, ref DbUtil.DbConnect DbConn)
        {
            string sPaycode = string.Empty;
            string sSQL = string.Empty;
            DataTable dtData = new DataTable();
            sSQL = "SELECT DISTINCT RTRIM(PAYCODE)PAYCODE FROM P_HTRX WHERE P_HTRX.TRANSTYPE='WAGES' AND P_HTRX.PAYCODE LIKE 'FIXED%' ORDER BY PAYCODE ";
            DbConn.FillTable(sSQL, bWithTrans, ref dtData);
            if (DbConn.ErrMsg != "")
                return null;
            else
            {
                int i = 0;
                foreach (DataRow dr in dtData.Rows)
                {
                    // The first row starts the list and each later row adds ",code", so FIXED1 and
                    // FIXED2 give "FIXED1,FIXED2".
                    if (dtData.Rows.Count == 1 || i == 0)
                        sPaycode = dr["PAYCODE"].ToString().Trim();
                    else
                        sPaycode = sPaycode + "," + dr["PAYCODE"].ToString().Trim();

                    i++;
                }
                // Turning each comma into ',' and wrapping the result gives "'FIXED1','FIXED2',".
                sPaycode = sPaycode.Replace(",", "','");
                return "'" + sPaycode + "',";
            }
        }

    }
}
