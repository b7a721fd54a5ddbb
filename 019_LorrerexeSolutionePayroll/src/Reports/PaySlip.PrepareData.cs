/*
 * Builds the working tables that a payslip report reads for one period. The method first empties
 * those tables and selects the employees to print. For each employee it writes earnings into
 * PAYSLIP's left-hand columns (TYPE1, DESC1, AMT1) and deductions into the right-hand columns
 * (TYPE2, DESC2, AMT2) of rows already written, adding rows when these run out. It also writes
 * summary lines into PAYSLIP_CYB, cycle totals into PAYSLIP_CYCLEGROSSCPF, contribution text into
 * PAYSLIPDM_MVC, and payment lines into TMP_BANK_RPT and PAYSLIP_PAYMENTMODE. It shares state
 * through gParam, the session token and DbConn's data set, whose named tables each new query
 * refills. After the loop it sets paging, swaps codes for descriptions and tidies.
 */
using System.Data.SqlClient;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.Script.Serialization;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.Class;
using CrystalDecisions.CrystalReports.Engine;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.ServiceModel;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Lorrerex.eSolution.ePayroll.BankCashCheq.Reports.Controllers.Config;

namespace Lorrerex.eSolution.ePayroll.Reports
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    using EMSGlobal = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal;
    internal partial class PaySlip : CReport
    {
        /// <summary>
        /// Fills the payslip tables for the period key LPeriodYear + LPeriodMonth, which the SQL
        /// compares against P_HTRX.PERIOD as one joined string. xPeriod is a date string used as an
        /// upper bound on EFFECTIVE_DATE and PAY_EFFECTIVE_DATE, so that only records in force by
        /// then are read. DetailRecordsPerPage is passed by reference because the method sets it to
        /// 10 or 15 rows per page, and the caller keeps that value. Most amount expressions go
        /// through Query.Decrypt with EPayrollSession.IsEncrypt, so the same SQL serves both stored
        /// forms of the amounts.
        /// </summary>
        private void PrepareData(string LPeriodYear, string LPeriodMonth, ref int DetailRecordsPerPage, string xPeriod)
        {
            string sPayeeId = String.Empty;
            Boolean IsFound = false;

            // Filter for zero-pay employees. An employee qualifies for the period, outside trial
            // runs and within the chosen cycles, when four sums over their P_HTRX rows are all
            // zero: BASIC, positive allowances other than bonus-like paycodes, negative
            // allowances, and NETT_WAGE. An employee with BASIC 0 but a positive allowance of 50
            // is therefore left out. The fragment begins with AND so that it can be appended
            // straight after the employee query's WHERE clause.
            string queryZeroPayEmployees = @"AND EMPLOYEE.EMP_NO IN (SELECT EMPCODE FROM P_HTRX WHERE
 Period ='" + LPeriodYear + LPeriodMonth + @"'
 AND ISNULL(TRIAL_RUN,'')<>'T' AND "+ gParam.cCycles + @"
 GROUP BY EMPCODE
 HAVING SUM(CASE WHEN PAYCODE='BASIC' THEN AMT_EE ELSE 0 END)=0 
 AND SUM( case when PAYCODE NOT LIKE '%BONU%' AND TRANSTYPE = 'ALLOW' AND AMT_EE>0 then ISNULL(AMT_EE,0) else 0 end)=0
 AND SUM(case when TRANSTYPE = 'ALLOW' AND AMT_EE < 0 then ISNULL(AMT_EE,0) else 0 end)=0
 AND SUM(case when PAYCODE = 'NETT_WAGE' then ISNULL(AMT_EE,0) else 0 end)=0)";

            // Filter tail for the employee query: the base selection from gParam.sSQL, then the
            // zero-pay filter only when PrintZeroPayEmployee is set, then XQuery, UQuery and
            // GetWQuery(). All of these are appended after the WHERE clause built below, so each
            // one must start with its own connective such as AND.
            string xSQL = gParam.sSQL + (gParam.PrintZeroPayEmployee ? queryZeroPayEmployees: "") + XQuery + UQuery + GetWQuery();
            // Allowances flagged IS_NPITEM = 'T' are left out unless IncludeBenefitInKind is
            // exactly true. A null gParam or a false flag both yield the exclusion clause. The
            // same text is passed to the allowance stored procedure and appended to the deduction
            // query, so both parts of the slip treat these items alike.
            string _excludeBIKWhere = gParam?.IncludeBenefitInKind == true
                ? ""
                : "AND (ALLOWNCE.IS_NPITEM IS NULL OR ALLOWNCE.IS_NPITEM NOT IN('T')) ";
            // The company column is concatenated on below together with the FROM clause. EMP_NAME
            // is read later for the bank lines, HIRED_DATE for leave figures and PAY_TYPE for the
            // earnings unit.
            string xSQLFields = "SELECT DISTINCT EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME, EMPLOYEE.HIRED_DATE, EMPLOYEE.PAY_TYPE ";
            // Empties every working table before anything is written. The report reads these
            // tables as a whole, so rows left from an earlier run would otherwise appear beside
            // the new ones.
            DbConn.ExecuteStoredProcedure("TRUNCATE_PAYSLIP_PAYSLIP_CYB");
            DbConn.ExecuteNonQuery("DELETE FROM TMP_BANK_RPT", false);
            DbConn.ExecuteNonQuery("DELETE FROM PAYSLIP_PAYMENTMODE", false);
            DbConn.ExecuteNonQuery("DELETE FROM PAYSLIP_CYCLEGROSSCPF", false);
            DbConn.ExecuteNonQuery("DELETE FROM PAYSLIPDM_MVC", false);
            // Joins EMPLOYEE to its P_HTRX rows and to the EMPSERV row of the same period, so an
            // employee needs both a transaction and a service record for this period to be listed.
            // DISTINCT collapses the one-row-per-transaction output of the join back to one row
            // per employee. The blank lines separate the fixed condition from the appended filter.
            xSQLFields = String.Concat(xSQLFields, ", EMPSERV.COMPANY FROM EMPLOYEE EMPLOYEE INNER JOIN P_HTRX ON EMPLOYEE.EMP_NO = P_HTRX.EMPCODE INNER JOIN EMPSERV EMPSERV ON EMPSERV.EMP_NO = EMPLOYEE.EMP_NO WHERE P_HTRX.PERIOD=EMPSERV.PERIOD AND EMPSERV.PERIOD='" + LPeriodYear + LPeriodMonth + "'\r\n\r\n", xSQL);

            // Ordering by EMP_NO sets the order in which employees are processed, and so the order
            // in which their rows are inserted.
            xSQLFields += "\r\n order by EMPLOYEE.EMP_NO";
            // When OpenTable reports no rows, the per-employee loop is skipped, but the paging,
            // description and cleanup steps after the loop still run on the emptied tables.
            IsFound = DbConn.OpenTable(xSQLFields, "dtEmployee");

            if (IsFound == true)
            {
                // Each pass handles one employee and writes all of that employee's sections in a
                // fixed order. Later steps depend on the rows that earlier steps inserted for the
                // same employee.
                foreach (DataRow rEmployee in DbConn.dbDataSet.Tables["dtEmployee"].Rows)
                {
                    string strProfile = string.Empty, strEmpType = string.Empty, strFXRateCode = string.Empty;

                    // Except for the company value tested here, gParam.cCompany is reset from each
                    // employee's EMPSERV company. The @COMPANY parameters given to the stored
                    // procedures below follow the employee being processed.
                    if (gParam.SUserCompany != "TORMENEX")
                    {
                        gParam.cCompany = rEmployee["COMPANY"]?.ToString()?.Trim()?.ToUpper();
                    }


                    if (rEmployee["EMP_NO"].ToString().Trim() != "")
                    {
                        // FACTOR_UNIT for basic earnings is 'H' when PAY_TYPE starts with H, and
                        // 'D' otherwise. This needs at least one character in PAY_TYPE. A blank
                        // EMP_NO leaves strEmpType empty.
                        if (rEmployee["PAY_TYPE"].ToString().Trim().Substring(0, 1) == "H")
                        {
                            strEmpType = "H";
                        }
                        else
                        {
                            strEmpType = "D";
                        }
                    }
                    // Looks up the payroll profile through the employee's company and the session
                    // country. The trimmed result becomes gParam.profilecode, which feeds the
                    // overtime procedure and the fund lookups for rest-day and shift lines.
                    xSQL = @"SELECT p.PROFILECODE FROM Companies_Countries cc INNER JOIN EMPLOYEE AS e ON cc.CompanyCode = e.COMPANYCODE INNER JOIN PAYPARA1 AS p ON cc.PROFILECODE = p.PROFILECODE WHERE e.EMP_NO = '" + rEmployee["EMP_NO"].ToString().Trim() + "' AND cc.Country = '" + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country + "'";
                    DbConn.ExecuteScalar(xSQL, false, ref strProfile);

                    string sTenureType = string.Empty;
                    // Reads the tenure type in force by xPeriod. For the company checked below,
                    // the value "PT" switches the basic line to an hours-and-hourly-rate layout
                    // and also picks the cycle mapping for the gross and CPF summary.
                    xSQL = @"SELECT TENURE_SERV FROM EMPLOYMT WHERE EMP_NO='" + rEmployee["EMP_NO"].ToString().Trim() + "' AND EFFECTIVE_DATE <= '" + xPeriod + @"'";
                    DbConn.ExecuteScalar(xSQL, false, ref sTenureType);

                    // PAY_TYPE is read again from EMPLOYEE. Its SE and SN values decide whether
                    // the basic line carries a rate and hours.
                    string sPayType = string.Empty;
                    xSQL = @"SELECT PAY_TYPE FROM EMPLOYEE WHERE EMP_NO='" + rEmployee["EMP_NO"].ToString().Trim() + "'";
                    DbConn.ExecuteScalar(xSQL, false, ref sPayType);

                    gParam.profilecode = strProfile.Trim();
                    bool success = EMSGlobal.GetDefaultCurCodeByEmpNo(ref DbConn, rEmployee["EMP_NO"].ToString().Trim(), EPayrollSession.Country.ToString(), ref strFXRateCode);

                    // The TYPE1 letter marks which section a PAYSLIP line belongs to. "A" is basic
                    // pay, and each later block sets its own letter before inserting.
                    sPayeeId = "A";

                    // Basic-earnings layouts for the company value tested here. The else branch
                    // serves every other company and also handles the casual-labour option.
                    if (gParam.SUserCompany == "TORMENEX")
                    {
                        var sWhereCycle = string.Empty;

                        // For "PT" tenure, hours come from FREQUENCY and the hourly rate is cast
                        // to three decimals. Adding FREQUENCY and the rate to GROUP BY through
                        // sWhereCycle yields one line per distinct hours and rate pair. For
                        // example, 20 h at 12.500 and 10 h at 13.000 give two lines.
                        if (sTenureType.Trim() == "PT")
                        {
                            xSQL = "INSERT INTO PAYSLIP(USERID, PERIOD, CYCLE, EMP_NO, HOURS, DESC1, RATE1, AMT1, TYPE1, ITEMTYPE1, FACTOR_UNIT) " +
                               "SELECT 'USER' AS USERID, P_HTRX.PERIOD, 'E', P_HTRX.EMPCODE, P_HTRX.FREQUENCY, 'Basic Earn'," +
                               "CAST(" + Query.Decrypt("P_HTRX.HOURLYRATE", EPayrollSession.IsEncrypt) + " AS DECIMAL(18,3)) AS RATE," +
                               "SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + " ) AS TOTAL, '" + sPayeeId + "', 'O', '" + strEmpType + "'";
                            sWhereCycle = ", P_HTRX.FREQUENCY, " + Query.Decrypt("P_HTRX.HOURLYRATE", EPayrollSession.IsEncrypt) + " ";
                        }
                        else
                        {
                            // When the token's EnableRateFreqBasic is "1", the layout depends on
                            // PAY_TYPE. Pay types other than SE and SN get FREQUENCY in HOURS and
                            // the hourly rate at two decimals. SE and SN get one summed line
                            // without hours or rate. That line is labelled "Basic Wage", because
                            // the label test inside it fails for this company.
                            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).EnableRateFreqBasic.ToString() == "1" && gParam.SUserCompany == "TORMENEX")
                            {
                                xSQL = (sPayType.Trim() != "SE" && sPayType.Trim() != "SN") ?
                               "INSERT INTO PAYSLIP(USERID, PERIOD, CYCLE, EMP_NO, HOURS, DESC1, RATE1, AMT1, TYPE1, ITEMTYPE1, FACTOR_UNIT) " +
                               "SELECT 'USER' AS USERID, P_HTRX.PERIOD, 'E', P_HTRX.EMPCODE, P_HTRX.FREQUENCY, 'Basic Earn'," +
                               "CAST(" + Query.Decrypt("P_HTRX.HOURLYRATE", EPayrollSession.IsEncrypt) + " AS DECIMAL(18,2)) AS RATE," +
                               "SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + ") AS TOTAL, '" + sPayeeId + "', 'O', '" + strEmpType + "'" :
                               "INSERT INTO PAYSLIP(USERID, PERIOD, CYCLE, EMP_NO, DESC1, AMT1, TYPE1, ITEMTYPE1, FACTOR_UNIT) " +
                               "SELECT 'USER' AS USERID, P_HTRX.PERIOD, 'E', P_HTRX.EMPCODE, '" + ((string.IsNullOrEmpty(gParam.SUserCompany) || (gParam.SUserCompany != "TORMENEX")) ? "BASIC WAGE" : "Basic Wage") + "', SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + ")" +
                               " AS TOTAL, '" + sPayeeId + "', 'O', '" + strEmpType + "'";

                                // sWhereCycle is set for both results of the ternary above. SE and
                                // SN lines are therefore also split by FREQUENCY and hourly rate,
                                // even though those columns are not inserted.
                                sWhereCycle = ", P_HTRX.FREQUENCY, " + Query.Decrypt("P_HTRX.HOURLYRATE", EPayrollSession.IsEncrypt) + " ";
                            }
                            else
                            {
                                // Without the token option, one summed "Basic Earn" line is
                                // written. sWhereCycle stays empty, so the grouping is by period
                                // and employee only.
                                xSQL = "INSERT INTO PAYSLIP(USERID, PERIOD, CYCLE, EMP_NO, DESC1, AMT1, TYPE1, ITEMTYPE1, FACTOR_UNIT) " +
                                "SELECT 'USER' AS USERID, P_HTRX.PERIOD, 'E', P_HTRX.EMPCODE, 'Basic Earn', SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + " ) AS TOTAL, '" + sPayeeId + "', 'O', '" + strEmpType + "'";
                            }
                        }
                        // The shared tail: BASIC wages for this employee, period, company and
                        // cycles, outside trial runs. sWhereCycle ends with a space, so the HAVING
                        // appended next joins cleanly whether or not it added grouping columns.
                        xSQL = xSQL + " FROM P_HTRX P_HTRX WHERE P_HTRX.PAYCODE = 'BASIC' AND P_HTRX.TRANSTYPE = 'WAGES' AND P_HTRX.PERIOD='" + LPeriodYear + LPeriodMonth + @"' " + GetCompanyQuery("P_HTRX") + @"AND " + gParam.cCycles + @" AND P_HTRX.EMPCODE='" + rEmployee["EMP_NO"].ToString().Trim() + @"' AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) GROUP BY P_HTRX.PERIOD, P_HTRX.EMPCODE " + sWhereCycle;
                        // HAVING SUM(...) <> 0 drops groups whose basic nets to zero. An employee
                        // with no basic pay gets no "A" line from this insert.
                        xSQL = xSQL + @"HAVING SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + ") <> 0";
                        DbConn.ExecuteNonQuery(xSQL, false);

                        //MVC ---- START              
                        Double BamABSISelf, BamABECSelf, BamBACSelf, BamMVCRate, BamMBSRate, BasicSalaryReview;
                        string DescMVC;

                        BamABSISelf = 0.0;
                        BamABECSelf = 0.0;
                        BamBACSelf = 0.0;
                        BamMVCRate = 0.0;
                        BamMBSRate = 0.0;


                        // Sums the BASIC, NVC and BASICNVC wage paycodes separately. With
                        // PrintZeroPayEmployee the HAVING keeps groups that sum to zero instead of
                        // non-zero ones, so the block still runs for the zero-pay employees
                        // selected by the filter at the top.
                        xSQL = @"SELECT P_HTRX.PAYCODE, SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @") AS AMT FROM P_HTRX P_HTRX WHERE P_HTRX.PAYCODE IN('BASIC', 'NVC', 'BASICNVC') AND P_HTRX.TRANSTYPE = 'WAGES' AND P_HTRX.PERIOD='" + LPeriodYear + LPeriodMonth + @"' " + GetCompanyQuery("P_HTRX") + @"AND " + gParam.cCycles + @" AND P_HTRX.EMPCODE='" + rEmployee["EMP_NO"].ToString().Trim() + "' AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) GROUP BY P_HTRX.PAYCODE ";
                        if(gParam.PrintZeroPayEmployee)
                            xSQL = xSQL + @"HAVING SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + ") = 0";
                        else
                            xSQL = xSQL + @"HAVING SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + ") <> 0";
                        // When this query returns nothing, no PAYSLIPDM_MVC row is written for the
                        // employee, and the EMP_PROS figures are not read.
                        if (DbConn.OpenTable(xSQL, "dtDMPaySlipMVC"))
                        {
                            foreach (DataRow rMVC in DbConn.dbDataSet.Tables["dtDMPaySlipMVC"].Rows)
                            {
                                if (rMVC["PAYCODE"].ToString().Trim() == "BASIC")
                                {
                                    BamABSISelf = Convert.ToDouble(Convert.IsDBNull(rMVC["AMT"]) ? 0 : rMVC["AMT"]);
                                }
                            }
                            BasicSalaryReview = 0.0;
                            // The inner TOP 1 ... ORDER BY PAY_EFFECTIVE_DATE DESC picks the
                            // CAREERID of the latest career record effective on or before xPeriod.
                            // The outer query reads that record's NVC figures and new salary, with
                            // ISNULL turning missing values into 0.
                            xSQL = @"SELECT TOP 1 ISNULL(" + Query.Decrypt("NVCACCUM", EPayrollSession.IsEncrypt) + ", 0) AS NVC, ISNULL(" + Query.Decrypt("NVCMAX", EPayrollSession.IsEncrypt) + ", 0) AS NVCMAX, ISNULL(" + Query.Decrypt("NEW_SALARY", EPayrollSession.IsEncrypt) + ", 0) AS NEW_SALARY FROM EMP_PROS WHERE EMP_PROS.CAREERID = (SELECT TOP 1 X.CAREERID FROM EMP_PROS X WHERE X.PAY_EFFECTIVE_DATE <= '" + xPeriod + @"' AND X.EMP_NO='" + rEmployee["EMP_NO"].ToString().Trim() + "' ORDER BY X.PAY_EFFECTIVE_DATE DESC)";

                            if (DbConn.OpenTable(xSQL, "dtEmpPros"))
                            {
                                foreach (DataRow rEmpPro in DbConn.dbDataSet.Tables["dtEmpPros"].Rows)
                                {
                                    BasicSalaryReview = Convert.ToDouble(Convert.IsDBNull(rEmpPro["NEW_SALARY"]) ? 0 : rEmpPro["NEW_SALARY"]);  //Salary Revision Amount
                                    BamBACSelf = Convert.ToDouble(Convert.IsDBNull(rEmpPro["NVCMAX"]) ? 0 : rEmpPro["NVCMAX"]);  //MVC %
                                    BamMBSRate = 100 - BamBACSelf;  //MBS Rate
                                    BamABECSelf = Convert.ToDouble(Convert.IsDBNull(rEmpPro["NVC"]) ? 0 : rEmpPro["NVC"]);  //MVC Amount
                                    // Worked example: NEW_SALARY 3000, NVCMAX 10 and NVCACCUM 300
                                    // give BamMBSRate 90 and BamMVCRate 3000 − 300 = 2700. With no
                                    // EMP_PROS match all four stay 0, and BasicSalaryReview stays
                                    // 0.
                                    BamMVCRate = BasicSalaryReview - BamABECSelf;   //MBS Amount
                                }
                            }
                            DescMVC = string.Empty;
                            DescMVC = "Monthly Basic Salary " + BasicSalaryReview.ToString("#,##0.00");
                            string _zeroWage = String.Empty;
                            // With the numbers above, the text reads "MVC (10.00%)  300.00  MBS
                            // (90.00%)  2,700.00". The format "#,##0.00" adds thousands separators
                            // and always shows two decimals.
                            _zeroWage = "MVC (" + BamBACSelf.ToString("#,##0.00") + "%)  " + BamABECSelf.ToString("#,##0.00") + "  " +
                            "MBS (" + BamMBSRate.ToString("#,##0.00") + "%)  " + BamMVCRate.ToString("#,##0.00") + "";
                            // When the cycle clause selects only the B cycle or only the S cycle,
                            // both texts are blanked. Such runs still write a PAYSLIPDM_MVC row,
                            // but with empty descriptions.
                            if ((gParam.cCycles.Trim() == "CYCLE IN ('B', 'B', 'B', 'B')") || (gParam.cCycles.Trim() == "CYCLE IN ('S', 'S', 'S', 'S')"))
                            {
                                DescMVC = "";
                                _zeroWage = "";
                            }

                            // A row with empty texts is written when there is no MVC amount or the
                            // option is "NONE". Otherwise both texts are stored. Either way the
                            // employee gets one PAYSLIPDM_MVC row with ODR 0 from this block.
                            if (BamABECSelf == 0 || gParam.MvcOpt.Trim() == "NONE")
                            {
                                xSQL = "INSERT INTO PAYSLIPDM_MVC(EMP_NO, [CYCLE], [DESC], ODR, DESC0) VALUES('" +
                                rEmployee["EMP_NO"].ToString().Trim() + "','E','',0, '')";
                            }
                            else
                            {
                                xSQL = "INSERT INTO PAYSLIPDM_MVC(EMP_NO, [CYCLE], [DESC], ODR, DESC0) VALUES('" +
                                    rEmployee["EMP_NO"].ToString().Trim() + "','E','" + _zeroWage + "',0,'" + DescMVC + "')";
                            }

                            DbConn.ExecuteNonQuery(xSQL, false);
                        }
                    }
                    else
                    {

                        // Branch for every other company. PAY_TYPE is re-read here because the
                        // rate column and the HOURS or DAYS column below depend on its first
                        // character.
                        sPayType = string.Empty;
                        xSQL = @"SELECT PAY_TYPE FROM EMPLOYEE WHERE EMP_NO='" + rEmployee["EMP_NO"].ToString().Trim() + "'";
                        DbConn.ExecuteScalar(xSQL, false, ref sPayType);
                        // With the casual-labour option "1", basic pay comes from the CASUAL table
                        // grouped by rate. For example, two rates yield two lines. Hours or days
                        // go into HOURS or DAYS according to PAY_TYPE's first letter, FACTOR_UNIT
                        // is written as 'H', and TYPE1 is the literal 'A'.
                        if (EPayrollSession.CasualLabourSystem == "1")
                        {
                            xSQL = "INSERT INTO PAYSLIP(USERID, PERIOD, CYCLE, EMP_NO, " + (sPayType.Substring(0, 1) == "H" ? "HOURS" : "DAYS") +
                            @", DESC1, RATE1, AMT1, TYPE1,ITEMTYPE1, FACTOR_UNIT) 
 SELECT 'USER' AS USERID,PERIOD,'E',EMPCODE,SUM(HOUR)AS [HOUR],'BASIC WAGE',
 RATE,SUM(AMOUNT)AS TOTAL,'A','O','H' FROM CASUAL
 WHERE PERIOD = '" + LPeriodYear + LPeriodMonth + @"' AND
 " + gParam.cCycles + @" AND EMPCODE = '" + rEmployee["EMP_NO"].ToString().Trim() + @"'
 GROUP BY EMPCODE, RATE, PERIOD";
                        }
                        else
                        {
                            string sWhereCycle = string.Empty;
                            // For pay types other than SE and SN, an H pay type uses HOURS with
                            // HOURLYRATE and any other uses DAYS with DAILYRATE. The matching rate
                            // is added to GROUP BY, so each distinct rate gives its own line.
                            if (sPayType.Trim() != "SE" && sPayType.Trim() != "SN")
                            {
                                xSQL = "INSERT INTO PAYSLIP(USERID, PERIOD, CYCLE, EMP_NO, " + (sPayType.Substring(0, 1) == "H" ? "HOURS" : "DAYS") + ", DESC1, RATE1, AMT1, TYPE1,ITEMTYPE1, FACTOR_UNIT) " +
                                    "SELECT 'USER' AS USERID, P_HTRX.PERIOD, 'E', P_HTRX.EMPCODE, P_HTRX.FREQUENCY, '" + ((string.IsNullOrEmpty(gParam.SUserCompany) || (gParam.SUserCompany != "TORMENEX")) ? "BASIC WAGE" : "Basic Wage") + "'," +
                                    (sPayType.Substring(0, 1) == "H" ? ("CAST(" + Query.Decrypt("P_HTRX.HOURLYRATE", EPayrollSession.IsEncrypt) + " AS DECIMAL(18, 2))") : ("CAST(" + Query.Decrypt("P_HTRX.DAILYRATE", EPayrollSession.IsEncrypt) + " AS DECIMAL(18, 2))")) + " AS RATE," +
                                    "SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + ") AS TOTAL, '" + sPayeeId + "', 'O', '" + strEmpType + "'";
                                sWhereCycle = ", P_HTRX.FREQUENCY, " + Query.Decrypt((sPayType.Substring(0, 1) == "H" ? "P_HTRX.HOURLYRATE" : "P_HTRX.DAILYRATE"), EPayrollSession.IsEncrypt) + " ";

                            }
                            else
                            {
                                // SE and SN pay types get a single summed line with no quantity or
                                // rate. The label is "BASIC WAGE" in this branch, which the MVC%
                                // options below look up by that exact text.
                                xSQL = "INSERT INTO PAYSLIP(USERID, PERIOD, CYCLE, EMP_NO, DESC1, AMT1, TYPE1, ITEMTYPE1, FACTOR_UNIT) " +
                                "SELECT 'USER' AS USERID, P_HTRX.PERIOD, 'E', P_HTRX.EMPCODE, '" + ((string.IsNullOrEmpty(gParam.SUserCompany) || (gParam.SUserCompany != "TORMENEX")) ? "BASIC WAGE" : "Basic Wage") + "', SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + " ) AS TOTAL, '" + sPayeeId + "', 'O', '" + strEmpType + "'";
                            }
                            xSQL = xSQL + " FROM P_HTRX P_HTRX WHERE P_HTRX.PAYCODE = 'BASIC' AND P_HTRX.TRANSTYPE = 'WAGES' AND P_HTRX.PERIOD='" + LPeriodYear + LPeriodMonth + @"' " + GetCompanyQuery("P_HTRX") + @"AND " + gParam.cCycles + @" AND P_HTRX.EMPCODE='" + rEmployee["EMP_NO"].ToString().Trim() + "' AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) GROUP BY P_HTRX.PERIOD, P_HTRX.EMPCODE " + sWhereCycle;
                            xSQL = xSQL + @"HAVING SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + " ) <> 0";
                        }

                        // Runs whichever basic insert was built, from CASUAL or from P_HTRX.
                        DbConn.ExecuteNonQuery(xSQL, false);

                        //MVC ---- START              
                        double BamABSISelf2, BamABECSelf2, BamBACSelf2, BamMVCRate2, BamMBSRate2, BasicSalaryReview2;
                        string DescMVC2;

                        BamABSISelf2 = 0.0;
                        BamABECSelf2 = 0.0;
                        BamBACSelf2 = 0.0;
                        BamMVCRate2 = 0.0;
                        BamMBSRate2 = 0.0;


                        // Same wage-paycode query as in the other branch. The zero-pay setting
                        // flips the HAVING test in the same way.
                        xSQL = @"SELECT P_HTRX.PAYCODE, SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @" ) AS AMT FROM P_HTRX P_HTRX WHERE P_HTRX.PAYCODE IN('BASIC', 'NVC', 'BASICNVC') AND P_HTRX.TRANSTYPE = 'WAGES' AND P_HTRX.PERIOD='" + LPeriodYear + LPeriodMonth + @"' " + GetCompanyQuery("P_HTRX") + @"AND " + gParam.cCycles + @" AND P_HTRX.EMPCODE='" + rEmployee["EMP_NO"].ToString().Trim() + "' AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) GROUP BY P_HTRX.PAYCODE ";
                        if(gParam.PrintZeroPayEmployee)
                            xSQL = xSQL + @"HAVING SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + " ) = 0";
                        else
                            xSQL = xSQL + @"HAVING SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + " ) <> 0";

                        if (DbConn.OpenTable(xSQL, "dtDMPaySlipMVC"))
                        {
                            foreach (DataRow rMVC in DbConn.dbDataSet.Tables["dtDMPaySlipMVC"].Rows)
                            {
                                if (rMVC["PAYCODE"].ToString().Trim() == "BASIC")
                                {
                                    BamABSISelf2 = Convert.ToDouble(Convert.IsDBNull(rMVC["AMT"]) ? 0 : rMVC["AMT"]);
                                }
                            }
                            BasicSalaryReview2 = 0.0;
                            // Picks the career record in force by xPeriod, as in the other branch.
                            // The figures feed the text and the two helper lines written below.
                            xSQL = @"SELECT TOP 1 ISNULL(" + Query.Decrypt("NVCACCUM", EPayrollSession.IsEncrypt) + ", 0) AS NVC, ISNULL(" + Query.Decrypt("NVCMAX", EPayrollSession.IsEncrypt) + ", 0) AS NVCMAX, ISNULL(" + Query.Decrypt("NEW_SALARY", EPayrollSession.IsEncrypt) + ", 0) AS NEW_SALARY FROM EMP_PROS WHERE EMP_PROS.CAREERID = (SELECT TOP 1 X.CAREERID FROM EMP_PROS X WHERE X.PAY_EFFECTIVE_DATE <= '" + xPeriod + @"' AND X.EMP_NO='" + rEmployee["EMP_NO"].ToString().Trim() + "' ORDER BY X.PAY_EFFECTIVE_DATE DESC)";

                            if (DbConn.OpenTable(xSQL, "dtEmpPros"))
                            {
                                foreach (DataRow rEmpPro in DbConn.dbDataSet.Tables["dtEmpPros"].Rows)
                                {
                                    BasicSalaryReview2 = Convert.ToDouble(Convert.IsDBNull(rEmpPro["NEW_SALARY"]) ? 0 : rEmpPro["NEW_SALARY"]);  //Salary Revision Amount
                                    BamBACSelf2 = Convert.ToDouble(Convert.IsDBNull(rEmpPro["NVCMAX"]) ? 0 : rEmpPro["NVCMAX"]);  //MVC %
                                    BamMBSRate2 = 100 - BamBACSelf2;  //MBS Rate
                                    BamABECSelf2 = Convert.ToDouble(Convert.IsDBNull(rEmpPro["NVC"]) ? 0 : rEmpPro["NVC"]);  //MVC Amount
                                    BamMVCRate2 = BasicSalaryReview2 - BamABECSelf2;   //MBS Amount
                                }
                            }
                            DescMVC2 = string.Empty;
                            DescMVC2 = "Monthly Basic Salary " + BasicSalaryReview2.ToString("#,##0.00");
                            string _zeroWage2 = String.Empty;
                            _zeroWage2 = "MVC (" + BamBACSelf2.ToString("#,##0.00") + "%)  " + BamABECSelf2.ToString("#,##0.00") + "  " +
                            "MBS (" + BamMBSRate2.ToString("#,##0.00") + "%)  " + BamMVCRate2.ToString("#,##0.00") + "";

                            if ((gParam.cCycles.Trim() == "CYCLE IN ('B', 'B', 'B', 'B')") || (gParam.cCycles.Trim() == "CYCLE IN ('S', 'S', 'S', 'S')"))
                            {
                                DescMVC2 = "";
                                _zeroWage2 = "";
                            }
                            // This branch writes PAYSLIPDM_MVC rows whatever the MVC option. The
                            // option takes effect through the switch below, which reshapes the
                            // helper lines inserted when there is an MVC amount.
                            if (BamABECSelf2 == 0)
                            {
                                xSQL = "INSERT INTO PAYSLIPDM_MVC(EMP_NO, [CYCLE], [DESC], ODR, DESC0) VALUES('" +
                                rEmployee["EMP_NO"].ToString().Trim() + "','E','',0, '')";
                                DbConn.ExecuteNonQuery(xSQL, false);
                            }
                            else
                            {
                                xSQL = "INSERT INTO PAYSLIPDM_MVC(EMP_NO, [CYCLE], [DESC], ODR, DESC0) VALUES('" +
                                 rEmployee["EMP_NO"].ToString().Trim() + "','E','" + _zeroWage2 + "',0,'" + DescMVC2 + "')";
                                DbConn.ExecuteNonQuery(xSQL, false);

                                // Helper line keyed by DESC1 "  - MVC", including its two leading
                                // spaces, with the amount stored in RATE1 as formatted text such
                                // as "300.00". The switch below finds this line by that exact
                                // description and reads RATE1 back.
                                xSQL = "INSERT INTO PAYSLIP(USERID, PERIOD, CYCLE, EMP_NO, DESC1, RATE1, TYPE1)\r\n" +
                                    "SELECT DISTINCT 'USER' AS USERID, '" + LPeriodYear + LPeriodMonth + "' PERIOD,'E' CYCLE, '" + rEmployee["EMP_NO"].ToString().Trim() + "' EMP_NO, '  - MVC','" + BamABECSelf2.ToString("#,##0.00") + "', '" + sPayeeId + "'\r\n";
                                DbConn.ExecuteNonQuery(xSQL, false);

                                // Second helper line, "  - BASE WAGE", holding the base amount as
                                // text, for example "2,700.00" when the salary is 3000 and NVC is
                                // 300.
                                xSQL = "INSERT INTO PAYSLIP(USERID, PERIOD, CYCLE, EMP_NO, DESC1, RATE1, TYPE1)\r\n" +
                                    "SELECT DISTINCT 'USER' AS USERID, '" + LPeriodYear + LPeriodMonth + "' PERIOD,'E' CYCLE, '" + rEmployee["EMP_NO"].ToString().Trim() + "' EMP_NO, '  - BASE WAGE','" + BamMVCRate2.ToString("#,##0.00") + "', '" + sPayeeId + "'\r\n";
                                DbConn.ExecuteNonQuery(xSQL, false);
                            }

                            // Turns the helper lines into the chosen layout. "MVC" relabels the
                            // MVC line as "INCLUDING MVC ( 300.00 )", blanks its RATE1 and deletes
                            // the base-wage line. "BASIC + MVC" keeps both lines, each with its
                            // amount in brackets. An option not listed leaves the helper lines
                            // unchanged.
                            switch (gParam.MvcOpt.Trim())
                            {
                                case "MVC":
                                    xSQL = "UPDATE PAYSLIP SET DESC1='INCLUDING MVC ( ' + (SELECT RATE1 FROM PAYSLIP WHERE EMP_NO=P.EMP_NO AND TYPE1='" + sPayeeId + "' AND DESC1='  - MVC') + ' )',RATE1='' FROM PAYSLIP P WHERE TYPE1='" + sPayeeId + "' AND DESC1='  - MVC' AND EMP_NO='" + rEmployee["EMP_NO"].ToString().Trim() + "' ";
                                    DbConn.ExecuteNonQuery(xSQL, false);
                                    xSQL = "DELETE FROM PAYSLIP WHERE DESC1='  - BASE WAGE' AND EMP_NO='" + rEmployee["EMP_NO"].ToString().Trim() + "' ";
                                    DbConn.ExecuteNonQuery(xSQL, false);
                                    break;
                                case "BASIC + MVC":
                                    // The subquery reads RATE1 from the line being updated, so the
                                    // amount moves from the rate column into the label text. RATE1
                                    // is then set to an empty string.
                                    xSQL = "UPDATE PAYSLIP SET DESC1='MVC ( ' + (SELECT RATE1 FROM PAYSLIP WHERE EMP_NO=P.EMP_NO AND TYPE1='" + sPayeeId + "' AND DESC1='  - MVC') + ' )',RATE1='' FROM PAYSLIP P WHERE TYPE1='" + sPayeeId + "' AND DESC1='  - MVC' AND EMP_NO='" + rEmployee["EMP_NO"].ToString().Trim() + "' ";
                                    DbConn.ExecuteNonQuery(xSQL, false);
                                    xSQL = "UPDATE PAYSLIP SET DESC1='BASIC WAGE ( ' + (SELECT RATE1 FROM PAYSLIP WHERE EMP_NO=P.EMP_NO AND TYPE1='" + sPayeeId + "' AND DESC1='  - BASE WAGE') + ' )',RATE1='' FROM PAYSLIP P WHERE TYPE1='" + sPayeeId + "' AND DESC1='  - BASE WAGE' AND EMP_NO='" + rEmployee["EMP_NO"].ToString().Trim() + "' ";
                                    DbConn.ExecuteNonQuery(xSQL, false);
                                    break;
                                case "BASIC + MVC%":
                                    // Percentage is the MVC amount divided by AMT1 of the
                                    // employee's "BASIC WAGE" line, times 100, rounded to whole
                                    // units. For example, 300 against 3000 gives 10. The label
                                    // then shows that figure with a % sign followed by the amount
                                    // in brackets.
                                    xSQL = "UPDATE PAYSLIP SET DESC1='MVC ' + CONVERT(varchar, ROUND(((SELECT CONVERT(money, RATE1) FROM PAYSLIP " +
                         "                         WHERE EMP_NO=P.EMP_NO AND TYPE1='" + sPayeeId + "' AND DESC1='  - MVC') / " +
                        "                        (SELECT CONVERT(money, AMT1) FROM PAYSLIP " +
                         "                         WHERE EMP_NO=P.EMP_NO AND TYPE1='" + sPayeeId + "' AND DESC1='BASIC WAGE') * 100), 0)) + '%  ( '+ (SELECT RATE1 FROM PAYSLIP WHERE EMP_NO=P.EMP_NO AND TYPE1='" + sPayeeId + "' AND DESC1='  - MVC') +' ) ' ,RATE1='' FROM PAYSLIP P WHERE TYPE1='" + sPayeeId + "' AND DESC1='  - MVC' AND EMP_NO='" + rEmployee["EMP_NO"].ToString().Trim() + "' ";
                                    DbConn.ExecuteNonQuery(xSQL, false);
                                    xSQL = "UPDATE PAYSLIP SET DESC1='BASIC WAGE ( ' + (SELECT RATE1 FROM PAYSLIP WHERE EMP_NO=P.EMP_NO AND TYPE1='" + sPayeeId + "' AND DESC1='  - BASE WAGE') + ' ) ' ,RATE1='' FROM PAYSLIP P WHERE TYPE1='" + sPayeeId + "' AND DESC1='  - BASE WAGE' AND EMP_NO='" + rEmployee["EMP_NO"].ToString().Trim() + "' ";
                                    DbConn.ExecuteNonQuery(xSQL, false);
                                    break;
                                case "NONE":
                                    // The "NONE" option removes the helper lines instead of
                                    // relabelling them.
                                    xSQL = "DELETE FROM PAYSLIP WHERE DESC1='  - MVC' OR DESC1='  - BASE WAGE' AND EMP_NO='" + rEmployee["EMP_NO"].ToString().Trim() + "' ";
                                    DbConn.ExecuteNonQuery(xSQL, false);
                                    break;
                                case "MVC%":
                                    // The "MVC%" option uses the same ratio as above but writes it
                                    // as "INCLUSIVE OF …% MVC" without the amount, and then
                                    // removes the base-wage line.
                                    xSQL = "UPDATE PAYSLIP SET DESC1='INCLUSIVE OF ' + CONVERT(varchar, ROUND(((SELECT CONVERT(money, RATE1) FROM PAYSLIP " +
                         "                         WHERE EMP_NO=P.EMP_NO AND TYPE1='" + sPayeeId + "' AND DESC1='  - MVC') / " +
                        "                        (SELECT CONVERT(money, AMT1) FROM PAYSLIP " +
                         "                         WHERE EMP_NO=P.EMP_NO AND TYPE1='" + sPayeeId + "' AND DESC1='BASIC WAGE') * 100), 0)) + '% MVC',RATE1='' FROM PAYSLIP P WHERE TYPE1='" + sPayeeId + "' AND DESC1='  - MVC' AND EMP_NO='" + rEmployee["EMP_NO"].ToString().Trim() + "' ";
                                    DbConn.ExecuteNonQuery(xSQL, false);
                                    DbConn.ExecuteNonQuery(xSQL, false);
                                    xSQL = "DELETE FROM PAYSLIP WHERE DESC1='  - BASE WAGE' AND EMP_NO='" + rEmployee["EMP_NO"].ToString().Trim() + "' ";
                                    DbConn.ExecuteNonQuery(xSQL, false);
                                    break;
                            }
                        }
                    }

                    // "B" marks overtime lines, which SP_PAYSLIP_INSERT_OT inserts for this
                    // employee. A company value of "ALL" is passed as an empty string. The cycle
                    // clause, the profile code and the encryption flag are passed through so the
                    // procedure can apply the same filters used elsewhere.
                    sPayeeId = "B";
                    Dictionary<string, object> dictParam = new Dictionary<string, object>();
                    dictParam.Add("@COMPANY", gParam.cCompany.ToUpper() == "ALL" ? "" : gParam.cCompany.ToUpper());
                    dictParam.Add("@EMPCODE", rEmployee["EMP_NO"].ToString().Trim());
                    dictParam.Add("@PERIOD", (LPeriodYear + LPeriodMonth));
                    dictParam.Add("@QUERYC", gParam.cCycles);
                    dictParam.Add("@PROFILE", gParam.profilecode);
                    dictParam.Add("@Encrypt", EPayrollSession.IsEncrypt);
                    // The zero filter is handed over as SQL text. The procedure receives "AND
                    // <amount> <> 0 " and can append it unchanged.
                    dictParam.Add("@QUERYZEROPAY", "AND " + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + " <> 0 ");
                    if (gParam.SUserCompany == "TORMENEX")
                        dictParam.Add("@DECIMALPLACES", "3");
                    else
                        dictParam.Add("@DECIMALPLACES", "2");
                    // Decimal places are "3" for the company value tested here and "2" otherwise,
                    // matching the precision used for its own rates elsewhere in this method.
                    DbConn.ExecuteStoredProcedure("SP_PAYSLIP_INSERT_OT", dictParam);

                    // "C" marks allowance lines. The dictionary is cleared and refilled so that no
                    // parameter meant for the overtime call is passed on. The benefit-in-kind
                    // exclusion and the CPF print type are added.
                    sPayeeId = "C";
                    dictParam.Clear();
                    dictParam.Add("@COMPANY", gParam.cCompany.ToUpper() == "ALL" ? "" : gParam.cCompany.ToUpper());
                    dictParam.Add("@EMPCODE", rEmployee["EMP_NO"].ToString().Trim());
                    dictParam.Add("@PERIOD", (LPeriodYear + LPeriodMonth));
                    dictParam.Add("@QUERYC", gParam.cCycles);
                    dictParam.Add("@EXCLUDEBIK", _excludeBIKWhere);
                    dictParam.Add("@PRINTCPFTYPE", gParam.PrintCPFType);
                    dictParam.Add("@Encrypt", EPayrollSession.IsEncrypt);
                    // Only amounts above zero are passed as allowances. Negative allowance rows
                    // appear later in the deduction section.
                    dictParam.Add("@QUERYZEROPAY", "AND " + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + ">0 ");
                    if (gParam.SUserCompany == "TORMENEX")
                        dictParam.Add("@DECIMALPLACES", "3");
                    else
                        dictParam.Add("@DECIMALPLACES", "2");

                    // When the session's SUM_ALLOW is "False", each transaction keeps its own
                    // amount and frequency, and the GROUP BY text lists both columns. For example,
                    // two 50.00 meal entries stay on two lines. Any other value sums per item, and
                    // ";" is passed as the GROUP BY text.
                    if (HttpContext.Current.Session["SUM_ALLOW"].ToString() != null && HttpContext.Current.Session["SUM_ALLOW"].ToString() == "False")
                    {
                        dictParam.Add("@SUMALLOW_AMT", Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt));
                        dictParam.Add("@SUMALLOW_RATE", "P_HTRX.FREQUENCY");
                        dictParam.Add("@GROUPBY", Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + ",P_HTRX.FREQUENCY");
                    }
                    else
                    {
                        dictParam.Add("@SUMALLOW_AMT", "SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + ")");
                        dictParam.Add("@SUMALLOW_RATE", "SUM(P_HTRX.FREQUENCY)");
                        dictParam.Add("@GROUPBY", ";");
                    }
                    // The customised company checked here uses its own variant of the allowance
                    // procedure with the same parameters. All others use the standard one.
                    if (EPayrollSession.Customize_Company == "ZENNETOR")
                        DbConn.ExecuteStoredProcedure("SP_PAYSLIP_INSERT_ALLW_STAD", dictParam);
                    else
                        DbConn.ExecuteStoredProcedure("SP_PAYSLIP_INSERT_ALLW", dictParam);
                    // "D" marks rest-day lines, with one line per non-zero RESTDAY transaction.
                    // ITEMTYPE1 comes from RESTDAY_FUND of the current profile.
                    sPayeeId = "D";
                    xSQL = @"INSERT INTO PAYSLIP(USERID, PERIOD, CYCLE, EMP_NO, DAYS, DESC1, RATE1, AMT1, TYPE1, ITEMTYPE1) SELECT DISTINCT 'USER' AS USERID, P_HTRX.PERIOD, 'E', P_HTRX.EMPCODE, P_HTRX.FREQUENCY, P_HTRX.PAYCODE AS RESTDAY_TYPE, CAST(" + Query.Decrypt("P_HTRX.RATE", EPayrollSession.IsEncrypt) + " AS DECIMAL(18,2)) AS RATE, " + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + ", '" + sPayeeId + "', (SELECT RESTDAY_FUND FROM PAYPARA1 WHERE [PROFILECODE]='" + gParam.profilecode + "') FROM P_HTRX P_HTRX WHERE P_HTRX.TRANSTYPE = 'RESTDAY' AND P_HTRX.PERIOD='" + LPeriodYear + LPeriodMonth + @"' " + GetCompanyQuery("P_HTRX") + @"AND " + gParam.cCycles + @" AND P_HTRX.EMPCODE='" + rEmployee["EMP_NO"].ToString().Trim() + "' AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";
                    xSQL = xSQL + @"AND " + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @"<>0 ";
                    DbConn.ExecuteNonQuery(xSQL, false);
                    // "E" marks shift lines. The amount is computed as FREQUENCY × RATE at three
                    // decimals, for example 4 shifts at 12.500 giving 50.000. The fund flag in
                    // ITEMTYPE1 comes from PPARA_SF, matched on shift description equal to PAYCODE
                    // and on the profile.
                    sPayeeId = "E";
                    xSQL = "INSERT INTO PAYSLIP(USERID, PERIOD, CYCLE, EMP_NO, DAYS, DESC1, RATE1, AMT1, TYPE1, ITEMTYPE1) ";
                    xSQL = xSQL + @"SELECT DISTINCT 'USER' AS USERID, P_HTRX.PERIOD, 'E', P_HTRX.EMPCODE, P_HTRX.[FREQUENCY] AS SHIFT_NO, P_HTRX.DESCR AS SHIFT_DESC, CAST(" + Query.Decrypt("P_HTRX.RATE", EPayrollSession.IsEncrypt) + " AS DECIMAL(18,3)) AS SHIFT_RATE, CAST((P_HTRX.[FREQUENCY] * " + Query.Decrypt("P_HTRX.RATE", EPayrollSession.IsEncrypt) + " ) AS DECIMAL(18,3)), '" + sPayeeId + "', ";
                    xSQL = xSQL + @"(SELECT IS_FUND FROM PPARA_SF WHERE SHIFT_DESC=P_HTRX.PAYCODE AND [PROFILECODE]='" + gParam.profilecode + "') FROM P_HTRX P_HTRX WHERE P_HTRX.TRANSTYPE = 'SHIFT' AND P_HTRX.PERIOD='" + LPeriodYear + LPeriodMonth + @"' " + GetCompanyQuery("P_HTRX") + @"AND " + gParam.cCycles + @" AND P_HTRX.EMPCODE='" + rEmployee["EMP_NO"].ToString().Trim() + "' AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";
                    xSQL = xSQL + @"AND " + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @" <>0 ";
                    DbConn.ExecuteNonQuery(xSQL, false);

                    // "F" starts the claims section, which runs only when MAP_CLAIM_PAY has any
                    // titles.
                    sPayeeId = "F";
                    xSQL = @"SELECT TITLE FROM MAP_CLAIM_PAY";
                    IsFound = DbConn.OpenTable(xSQL, "dtMapClaimPay");
                    if (IsFound == true)
                    {
                        // Inserts a blank-description line for the employee when any mapped claim
                        // falls in the period. DISTINCT limits it to one line per transfer period.
                        xSQL = "INSERT INTO PAYSLIP(USERID, PERIOD, EMP_NO, DESC1, TYPE1, ITEMTYPE1) " +
                            "SELECT DISTINCT 'USER' AS USERID, PERIOD_TO_TRANSFER, EMPCODE, '', '" + sPayeeId + "', 'O' " +
                            "FROM MEDICAL M INNER JOIN MAP_CLAIM_PAY MC ON M.MEDICAL_CODE = MC.CLAIM_CODE WHERE M.PERIOD_TO_TRANSFER='" + LPeriodYear + LPeriodMonth + "' AND " + gParam.cCycles + @" AND M.EMPCODE='" + rEmployee["EMP_NO"].ToString().Trim() + "' ";
                        DbConn.ExecuteNonQuery(xSQL, false);

                        // For each mapped title, a title line is written, then the claim lines
                        // with REMARK and EMPLOYER_AMOUNT.
                        foreach (DataRow rMapClaimPay in DbConn.dbDataSet.Tables["dtMapClaimPay"].Rows)
                        {
                            xSQL = "INSERT INTO PAYSLIP(USERID, PERIOD, EMP_NO, DESC1, TYPE1, ITEMTYPE1) " +
                                "SELECT DISTINCT 'USER' AS USERID, PERIOD_TO_TRANSFER, EMPCODE, TITLE, '" + sPayeeId + "', 'O' " +
                                "FROM MEDICAL M INNER JOIN MAP_CLAIM_PAY MC ON M.MEDICAL_CODE = MC.CLAIM_CODE WHERE M.PERIOD_TO_TRANSFER='" + LPeriodYear + LPeriodMonth + "' AND " + gParam.cCycles + @" AND TITLE = '" + rMapClaimPay["TITLE"].ToString().Trim() + @"' AND M.EMPCODE='" + rEmployee["EMP_NO"].ToString().Trim() + "' ";
                            DbConn.ExecuteNonQuery(xSQL, false);
                            xSQL = "INSERT INTO PAYSLIP(USERID, PERIOD, CYCLE, EMP_NO, DESC1, AMT1, TYPE1, ITEMTYPE1) " +
                                "SELECT DISTINCT 'USER' AS USERID, PERIOD_TO_TRANSFER, 'E', EMPCODE, REMARK, EMPLOYER_AMOUNT, '" + sPayeeId + "', 'O' " +
                                "FROM MEDICAL M INNER JOIN MAP_CLAIM_PAY MC ON M.MEDICAL_CODE = MC.CLAIM_CODE WHERE M.PERIOD_TO_TRANSFER='" + LPeriodYear + LPeriodMonth + "' AND " + gParam.cCycles + @" AND TITLE = '" + rMapClaimPay["TITLE"].ToString().Trim() + "' AND M.EMPCODE='" + rEmployee["EMP_NO"].ToString().Trim() + "' ";
                            DbConn.ExecuteNonQuery(xSQL, false);
                            // After each title, the section letter is replaced by the value from
                            // GlobalMethods.nextChar, so the next title's lines carry a new TYPE1
                            // tag.
                            sPayeeId = GlobalMethods.nextChar(sPayeeId);
                        }
                    }

                    // The deduction side fills slots in rows already written. dtPaySlip lists the
                    // employee's rows that still have no DESC2, iVCPaySlip points at the next free
                    // one, and iVCPaySlipCount counts the free rows left. Each block below either
                    // updates free rows or, once they run out, inserts new deduction-only rows.
                    DataRow[] rowsCheck;
                    int iVCPaySlipCount = 0;
                    int iVCHTrxCount = 0;
                    int iVCPaySlip = 0;
                    int iVCUpdated = 0;
                    // For the customised company checked here, two blank 'Z' rows are added for
                    // every PAYSLIP row flagged IS_REIMBURSEMENT = 'T'. The read covers the whole
                    // table, not only this employee, and the rows take the flagged row's period
                    // and employee.
                    if (EPayrollSession.Customize_Company == "ZENNETOR")
                    {
                        xSQL = "SELECT * from Payslip ";
                        DbConn.OpenTable(xSQL, "dtCheck");
                        rowsCheck = DbConn.dbDataSet.Tables["dtCheck"].Select("IS_REIMBURSEMENT='T'");
                        if (rowsCheck.Length > 0)
                        {
                            foreach (DataRow row in rowsCheck)
                            {
                                xSQL = "INSERT INTO PAYSLIP(USERID, PERIOD, EMP_NO, DESC1, TYPE1, ITEMTYPE1) " +
                                      "VALUES('USER', " + row["PERIOD"].ToString().Trim() + ", '" + row["EMP_NO"].ToString().Trim() + "',NULL, 'Z', NULL )";
                                DbConn.ExecuteNonQuery(xSQL, false);
                                xSQL = "INSERT INTO PAYSLIP(USERID, PERIOD, EMP_NO, DESC1, TYPE1, ITEMTYPE1) " +
                                      "VALUES('USER', " + row["PERIOD"].ToString().Trim() + ", '" + row["EMP_NO"].ToString().Trim() + "',NULL, 'Z', NULL )";
                                DbConn.ExecuteNonQuery(xSQL, false);
                            }

                        }
                        // Free slots are the employee's rows for gParam.sLockingPeriod with no
                        // DESC2. Ordering by IS_REIMBURSEMENT first places reimbursement rows
                        // after the others, so deductions fill the ordinary earnings rows first.
                        xSQL = "SELECT EMP_NO, ID FROM PAYSLIP WHERE USERID='USER' AND PERIOD ='" + gParam.sLockingPeriod + "' AND EMP_NO='" + rEmployee["EMP_NO"].ToString().Trim() + "' AND DESC2 IS NULL ORDER BY IS_REIMBURSEMENT,TYPE1, ID  ";
                        DbConn.OpenTable(xSQL, "dtPaySlip");
                        iVCPaySlipCount = DbConn.dbDataSet.Tables["dtPaySlip"].Rows.Count;
                    }
                    else
                    {
                        // Free slots follow TYPE1 and then ID, so deductions line up beside
                        // earnings in section order ("A" basic, then "B" overtime, and so on).
                        xSQL = "SELECT EMP_NO, ID FROM PAYSLIP WHERE USERID='USER' AND PERIOD ='" + gParam.sLockingPeriod + "' AND EMP_NO='" + rEmployee["EMP_NO"].ToString().Trim() + "' AND DESC2 IS NULL ORDER BY TYPE1, ID ";
                        DbConn.OpenTable(xSQL, "dtPaySlip");
                        iVCPaySlipCount = DbConn.dbDataSet.Tables["dtPaySlip"].Rows.Count;
                    }
                    sPayeeId = "N";
                    string sCustomizeNames = string.Empty;
                    // With SUM_ALLOW "False", frequency, days and hours are taken per transaction,
                    // with no grouping. Otherwise they are summed per grouped line.
                    if (HttpContext.Current.Session["SUM_ALLOW"].ToString() != null && HttpContext.Current.Session["SUM_ALLOW"].ToString() == "False")
                        sCustomizeNames = "P_HTRX.FREQUENCY";
                    else
                        sCustomizeNames = "SUM(P_HTRX.FREQUENCY)";
                    // "N" deductions are negative allowances, plus JKN and JMP rows when those are
                    // negative too. JKN is relabelled "EMPLOYEE JKN" and JMP "EMPLOYEE JP". DAYS2
                    // gets the frequency when FACTOR_UNIT is 'D' or empty, and HOURS2 when it is
                    // 'H'. Otherwise the column gets ''.
                    xSQL = @"SELECT CASE WHEN RTRIM(P_HTRX.PAYCODE) = 'JKN' THEN 'EMPLOYEE JKN'" +
    @"    WHEN RTRIM(P_HTRX.PAYCODE) = 'JMP' THEN 'EMPLOYEE JP'" +
    @"ELSE P_HTRX.PAYCODE END AS ALLW_DED_CODE, 'E', " + (HttpContext.Current.Session["SUM_ALLOW"].ToString() != null && HttpContext.Current.Session["SUM_ALLOW"].ToString() == "False" ? "" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + "" : "SUM(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")") + @" AS AMOUNT, 
ALLOWNCE.IS_FUND AS ITEMTYPE2," + sCustomizeNames + @" AS FREQUENCY,CASE WHEN FACTOR_UNIT='D' THEN " + sCustomizeNames + @" 
 WHEN ISNULL(FACTOR_UNIT,'') = '' THEN " + sCustomizeNames + " ELSE '' END AS" + @"[DAYS2],
 CASE WHEN FACTOR_UNIT = 'H' THEN " + sCustomizeNames + @" ELSE '' END AS" + @"[HOURS2],CAST(" + Query.Decrypt("P_HTRX.RATE", EPayrollSession.IsEncrypt) + @" AS DECIMAL(18,2)) RATE 
FROM P_HTRX P_HTRX LEFT JOIN ALLOWNCE ALLOWNCE ON ALLOWNCE.ALLOW_CODE=P_HTRX.PAYCODE AND ALLOWNCE.[YEAR] = '" + LPeriodYear + @"' WHERE (P_HTRX.TRANSTYPE = 'ALLOW' OR P_HTRX.PAYCODE='JKN' OR P_HTRX.PAYCODE='JMP') AND " + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @"<0 AND P_HTRX.PERIOD='" + LPeriodYear + LPeriodMonth + @"' " + GetCompanyQuery("P_HTRX") + @"AND " + gParam.cCycles + @" AND P_HTRX.EMPCODE='" + rEmployee["EMP_NO"].ToString().Trim() + "' AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) " + _excludeBIKWhere + 
(HttpContext.Current.Session["SUM_ALLOW"].ToString() != null && HttpContext.Current.Session["SUM_ALLOW"].ToString() == "False" ? "" : "GROUP BY P_HTRX.PAYCODE, ALLOWNCE.IS_FUND,FACTOR_UNIT, " + Query.Decrypt("P_HTRX.RATE", EPayrollSession.IsEncrypt) + "");

xSQL = xSQL + " ORDER BY P_HTRX.PAYCODE";
                    // The row count becomes iVCHTrxCount, the number of deduction items to place
                    // in this block.
                    DbConn.OpenTable(xSQL, "dtDeductions");
                    iVCHTrxCount = DbConn.dbDataSet.Tables["dtDeductions"].Rows.Count;

                    // Worked case: with 5 free rows and 3 deductions, 5 > 3, so rows 0–2 are
                    // updated. That leaves iVCPaySlip at 3 and 2 free rows for the next block.
                    if ((iVCPaySlipCount > iVCHTrxCount))
                    {
                        for (int i = 0; i <= iVCHTrxCount - 1; i++)
                        {
                            // When the company test, the token's sPayslipExpire "1" and
                            // non-dot-matrix printing all hold, the slot gets HOURS2 from
                            // FREQUENCY and no DAYS2. Otherwise DAYS2 and HOURS2 are written as
                            // quoted text. In both cases RATE2, the "N" tag and the fund flag are
                            // set on the row with that ID.
                            xSQL = "UPDATE PAYSLIP SET DESC2='" + DbConn.dbDataSet.Tables["dtDeductions"].Rows[i]["ALLW_DED_CODE"].ToString().Trim() + "', " +
                                "AMT2=" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtDeductions"].Rows[i]["AMOUNT"].ToString().Trim()) + (gParam.SUserCompany == "TORMENEX" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).sPayslipExpire.ToString() == "1" && !gParam.PrintDotMatrix ? ", HOURS2= " + DbConn.dbDataSet.Tables["dtDeductions"].Rows[iVCPaySlip]["FREQUENCY"] + "" : ",DAYS2='" + DbConn.dbDataSet.Tables["dtDeductions"].Rows[iVCPaySlip]["DAYS2"] + "',HOURS2='" + DbConn.dbDataSet.Tables["dtDeductions"].Rows[iVCPaySlip]["HOURS2"] + "' ") + ", RATE2 = " + DbConn.dbDataSet.Tables["dtDeductions"].Rows[iVCPaySlip]["RATE"] + ", TYPE2='" + sPayeeId + "', ITEMTYPE2='" + DbConn.dbDataSet.Tables["dtDeductions"].Rows[i]["ITEMTYPE2"].ToString().Trim() + @"'  WHERE EMP_NO='" +
                                DbConn.dbDataSet.Tables["dtPaySlip"].Rows[iVCPaySlip]["EMP_NO"].ToString().Trim() + "' AND ID=" + Convert.ToInt32(DbConn.dbDataSet.Tables["dtPaySlip"].Rows[iVCPaySlip]["ID"].ToString().Trim());
                            DbConn.ExecuteNonQuery(xSQL, false);
                            iVCPaySlip++;
                            iVCPaySlipCount--;
                        }
                    }
                    else
                    {
                        // When free rows are equal to or fewer than the items, every free row is
                        // filled first. Decrementing brings iVCPaySlipCount to 0, so each later
                        // block goes straight to inserting. For example, 2 free rows and 4 items
                        // give 2 updates and 2 inserts.
                        iVCUpdated = iVCPaySlipCount;
                        if (iVCPaySlipCount > 0)
                        {
                            for (int i = 0; i <= iVCUpdated - 1; i++)
                            {
                                xSQL = "UPDATE PAYSLIP SET DESC2='" + DbConn.dbDataSet.Tables["dtDeductions"].Rows[i]["ALLW_DED_CODE"].ToString().Trim() + "', " +
                                      "AMT2=" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtDeductions"].Rows[i]["AMOUNT"].ToString().Trim()) + (gParam.SUserCompany == "TORMENEX" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).sPayslipExpire.ToString() == "1" && !gParam.PrintDotMatrix ? ", HOURS2= " + DbConn.dbDataSet.Tables["dtDeductions"].Rows[iVCPaySlip]["FREQUENCY"] + "" : ",DAYS2='" + DbConn.dbDataSet.Tables["dtDeductions"].Rows[iVCPaySlip]["DAYS2"] + "',HOURS2='" + DbConn.dbDataSet.Tables["dtDeductions"].Rows[iVCPaySlip]["HOURS2"] + "' ") + ", RATE2= " + DbConn.dbDataSet.Tables["dtDeductions"].Rows[iVCPaySlip]["RATE"] + ", TYPE2='" + sPayeeId + "', ITEMTYPE2='" + DbConn.dbDataSet.Tables["dtDeductions"].Rows[i]["ITEMTYPE2"].ToString().Trim() + @"' WHERE EMP_NO='" +
                                      DbConn.dbDataSet.Tables["dtPaySlip"].Rows[iVCPaySlip]["EMP_NO"].ToString().Trim() + "' AND ID=" + Convert.ToInt32(DbConn.dbDataSet.Tables["dtPaySlip"].Rows[iVCPaySlip]["ID"].ToString().Trim());
                                DbConn.ExecuteNonQuery(xSQL, false);
                                iVCPaySlip++;
                                iVCPaySlipCount--;
                            }
                        }
                        // Items beyond the free rows become new PAYSLIP rows holding only
                        // deduction columns, with CYCLE 'E' and PERIOD gParam.sLockingPeriod. With
                        // counts equal, the loop does not run.
                        for (int i = iVCUpdated; i <= iVCHTrxCount - 1; i++)
                        {
                            xSQL = "INSERT INTO PAYSLIP(USERID, PERIOD, CYCLE, EMP_NO, DESC2, AMT2, TYPE2, ITEMTYPE2" + (gParam.SUserCompany == "TORMENEX" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).sPayslipExpire.ToString() == "1" && !gParam.PrintDotMatrix ? ",HOURS2)" : ",DAYS2,HOURS2,RATE2)") +
                            "VALUES('USER','" + gParam.sLockingPeriod + "','E','" + rEmployee["EMP_NO"].ToString().Trim() + "','" + DbConn.dbDataSet.Tables["dtDeductions"].Rows[i]["ALLW_DED_CODE"].ToString().Trim() + "'," +
                            GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtDeductions"].Rows[i]["AMOUNT"].ToString().Trim()) + ",'" + sPayeeId + "','" + DbConn.dbDataSet.Tables["dtDeductions"].Rows[i]["ITEMTYPE2"].ToString().Trim() +
                            (gParam.SUserCompany == "TORMENEX" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).sPayslipExpire.ToString() == "1" && !gParam.PrintDotMatrix ? "'," + DbConn.dbDataSet.Tables["dtDeductions"].Rows[iVCPaySlip]["FREQUENCY"] + ")" : "'," + DbConn.dbDataSet.Tables["dtDeductions"].Rows[iVCPaySlip]["DAYS2"] + "," + DbConn.dbDataSet.Tables["dtDeductions"].Rows[iVCPaySlip]["HOURS2"] + "," + DbConn.dbDataSet.Tables["dtDeductions"].Rows[iVCPaySlip]["RATE"] + ")");
                            DbConn.ExecuteNonQuery(xSQL, false);
                            iVCPaySlip++;
                        }
                    }
                    // "O" deductions are no-pay-leave days. The rate uses three decimals for the
                    // company value tested here and two otherwise, and zero-amount rows are
                    // skipped.
                    sPayeeId = "O";
                    xSQL = "SELECT DISTINCT P_HTRX.PAYCODE AS NPL_DAY_TYPE, Convert(decimal(18," + (gParam.SUserCompany == "TORMENEX" ? "3" : "2") + @"), " + Query.Decrypt("P_HTRX.RATE", EPayrollSession.IsEncrypt) + @") RATE ,
 P_HTRX.FREQUENCY, " + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @" AS AMOUNT, P_HTRX.CYCLE FROM P_HTRX P_HTRX WHERE P_HTRX.TRANSTYPE = 'NPL_DAY' AND P_HTRX.PERIOD='" + LPeriodYear + LPeriodMonth + @"' " + GetCompanyQuery("P_HTRX") + @"AND " + gParam.cCycles + @" AND
 P_HTRX.EMPCODE='" + rEmployee["EMP_NO"].ToString().Trim() + "' AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";
                    xSQL = xSQL + "AND " + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @" <>0 ";
                    DbConn.OpenTable(xSQL, "dtP_DTRXND");
                    iVCHTrxCount = DbConn.dbDataSet.Tables["dtP_DTRXND"].Rows.Count;
                    if ((iVCPaySlipCount > iVCHTrxCount))
                    {
                        for (int i = 0; i <= iVCHTrxCount - 1; i++)
                        {
                            // Day count goes to DAYS2 and the rate to RATE2 as quoted text. Each
                            // value goes through GlobalMethods.checkNullToZero before it is
                            // spliced into the SQL.
                            xSQL = "UPDATE PAYSLIP SET DAYS2=" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtP_DTRXND"].Rows[i]["FREQUENCY"].ToString().Trim()) + ", DESC2='" + DbConn.dbDataSet.Tables["dtP_DTRXND"].Rows[i]["NPL_DAY_TYPE"].ToString().Trim() + "', RATE2='" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtP_DTRXND"].Rows[i]["RATE"].ToString().Trim()) + "', AMT2=" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtP_DTRXND"].Rows[i]["AMOUNT"].ToString().Trim()) + @", TYPE2='" + sPayeeId + @"', ITEMTYPE2='O' WHERE EMP_NO='" + DbConn.dbDataSet.Tables["dtPaySlip"].Rows[iVCPaySlip]["EMP_NO"].ToString().Trim() + "' AND ID=" + Convert.ToInt32(DbConn.dbDataSet.Tables["dtPaySlip"].Rows[iVCPaySlip]["ID"].ToString().Trim());
                            DbConn.ExecuteNonQuery(xSQL, false);
                            iVCPaySlip++;
                            iVCPaySlipCount--;
                        }
                    }
                    else
                    {
                        // Same fill-then-insert pattern as the deduction block, continuing from
                        // the slot index that block left.
                        iVCUpdated = iVCPaySlipCount;
                        if (iVCPaySlipCount > 0)
                        {
                            for (int i = 0; i <= iVCUpdated - 1; i++)
                            {
                                xSQL = "UPDATE PAYSLIP SET DAYS2=" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtP_DTRXND"].Rows[i]["FREQUENCY"].ToString().Trim()) + ", DESC2='" + DbConn.dbDataSet.Tables["dtP_DTRXND"].Rows[i]["NPL_DAY_TYPE"].ToString().Trim() + "', RATE2='" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtP_DTRXND"].Rows[i]["RATE"].ToString().Trim()) + "', AMT2=" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtP_DTRXND"].Rows[i]["AMOUNT"].ToString().Trim()) + @", TYPE2='" + sPayeeId + @"', ITEMTYPE2='O' WHERE EMP_NO='" + DbConn.dbDataSet.Tables["dtPaySlip"].Rows[iVCPaySlip]["EMP_NO"].ToString().Trim() + "' AND ID=" + Convert.ToInt32(DbConn.dbDataSet.Tables["dtPaySlip"].Rows[iVCPaySlip]["ID"].ToString().Trim());
                                DbConn.ExecuteNonQuery(xSQL, false);
                                iVCPaySlip++;
                                iVCPaySlipCount--;
                            }
                        }
                        // Inserted rows carry the day count, leave type, rate and amount, with
                        // ITEMTYPE2 'O'.
                        for (int i = iVCUpdated; i <= iVCHTrxCount - 1; i++)
                        {
                            xSQL = "INSERT INTO PAYSLIP(USERID, PERIOD, CYCLE, EMP_NO, DAYS2, DESC2, RATE2, AMT2, TYPE2, ITEMTYPE2) " +
                             "VALUES('USER','" + gParam.sLockingPeriod + "','E','" + rEmployee["EMP_NO"].ToString().Trim() + "'," + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtP_DTRXND"].Rows[i]["FREQUENCY"].ToString().Trim()) + ",'" + DbConn.dbDataSet.Tables["dtP_DTRXND"].Rows[i]["NPL_DAY_TYPE"].ToString().Trim() + "','" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtP_DTRXND"].Rows[i]["RATE"].ToString().Trim()) + "'," + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtP_DTRXND"].Rows[i]["AMOUNT"].ToString().Trim()) + ",'" + sPayeeId + "','O')";
                            DbConn.ExecuteNonQuery(xSQL, false);
                        }
                    }

                    // "P" deductions are no-pay-leave hours and fill HOURS2 instead of DAYS2.
                    // Otherwise they follow the same slot rules.
                    sPayeeId = "P";
                    xSQL = "SELECT DISTINCT P_HTRX.PAYCODE AS NPL_HOUR_TYPE, Convert(decimal(18," + (gParam.SUserCompany == "TORMENEX" ? "3" : "2") + @"), " + Query.Decrypt("P_HTRX.RATE", EPayrollSession.IsEncrypt) + @") RATE, 
P_HTRX.FREQUENCY, " + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @"  AS AMOUNT, P_HTRX.CYCLE FROM P_HTRX P_HTRX WHERE P_HTRX.TRANSTYPE = 'NPL_HOUR' AND P_HTRX.PERIOD='" + LPeriodYear + LPeriodMonth + @"' " + GetCompanyQuery("P_HTRX") + @"AND " + gParam.cCycles + @" 
AND P_HTRX.EMPCODE='" + rEmployee["EMP_NO"].ToString().Trim() + "' AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";
                    xSQL = xSQL + "AND " + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @" <>0 ";
                    DbConn.OpenTable(xSQL, "dtP_DTRXNH");
                    iVCHTrxCount = DbConn.dbDataSet.Tables["dtP_DTRXNH"].Rows.Count;
                    if ((iVCPaySlipCount > iVCHTrxCount))
                    {
                        for (int i = 0; i <= iVCHTrxCount - 1; i++)
                        {
                            xSQL = "UPDATE PAYSLIP SET HOURS2=" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtP_DTRXNH"].Rows[i]["FREQUENCY"].ToString().Trim()) + ", DESC2='" + DbConn.dbDataSet.Tables["dtP_DTRXNH"].Rows[i]["NPL_HOUR_TYPE"].ToString().Trim() + "', RATE2=CAST('" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtP_DTRXNH"].Rows[i]["RATE"].ToString().Trim()) + @"' AS DECIMAL(18,2)), AMT2='" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtP_DTRXNH"].Rows[i]["AMOUNT"].ToString().Trim()) + @"', TYPE2='" + sPayeeId + @"', ITEMTYPE2='O' WHERE EMP_NO='" + DbConn.dbDataSet.Tables["dtPaySlip"].Rows[iVCPaySlip]["EMP_NO"].ToString().Trim() + "' AND ID=" + Convert.ToInt32(DbConn.dbDataSet.Tables["dtPaySlip"].Rows[iVCPaySlip]["ID"].ToString().Trim());
                            DbConn.ExecuteNonQuery(xSQL, false);
                            iVCPaySlip++;
                            iVCPaySlipCount--;
                        }
                    }
                    else
                    {
                        iVCUpdated = iVCPaySlipCount;
                        if (iVCPaySlipCount > 0)
                        {
                            for (int i = 0; i <= iVCUpdated - 1; i++)
                            {
                                xSQL = "UPDATE PAYSLIP SET HOURS2=" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtP_DTRXNH"].Rows[i]["FREQUENCY"].ToString().Trim()) + ", DESC2='" + DbConn.dbDataSet.Tables["dtP_DTRXNH"].Rows[i]["NPL_HOUR_TYPE"].ToString().Trim() + "', RATE2='" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtP_DTRXNH"].Rows[i]["RATE"].ToString().Trim()) + "', AMT2=" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtP_DTRXNH"].Rows[i]["AMOUNT"].ToString().Trim()) + @", TYPE2='" + sPayeeId + @"', ITEMTYPE2='O' WHERE EMP_NO='" + DbConn.dbDataSet.Tables["dtPaySlip"].Rows[iVCPaySlip]["EMP_NO"].ToString().Trim() + "' AND ID=" + Convert.ToInt32(DbConn.dbDataSet.Tables["dtPaySlip"].Rows[iVCPaySlip]["ID"].ToString().Trim());
                                DbConn.ExecuteNonQuery(xSQL, false);
                                iVCPaySlip++;
                                iVCPaySlipCount--;
                            }
                        }
                        for (int i = iVCUpdated; i <= iVCHTrxCount - 1; i++)
                        {
                            xSQL = "INSERT INTO PAYSLIP(USERID, PERIOD, CYCLE, EMP_NO, HOURS2, DESC2, RATE2, AMT2, TYPE2, ITEMTYPE2) " +
                               "VALUES('USER','" + gParam.sLockingPeriod + "','E','" + rEmployee["EMP_NO"].ToString().Trim() + "'," + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtP_DTRXNH"].Rows[i]["FREQUENCY"].ToString().Trim()) + ",'" + DbConn.dbDataSet.Tables["dtP_DTRXNH"].Rows[i]["NPL_HOUR_TYPE"].ToString().Trim() + "','" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtP_DTRXNH"].Rows[i]["RATE"].ToString().Trim()) + "'," + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtP_DTRXNH"].Rows[i]["AMOUNT"].ToString().Trim()) + ",'" + sPayeeId + "','O')";
                            DbConn.ExecuteNonQuery(xSQL, false);
                        }
                    }

                    // "Q" deductions are absences. ITEMTYPE2 comes from the query's own literal
                    // 'O', and days go into DAYS2.
                    sPayeeId = "Q";
                    xSQL = "SELECT P_HTRX.PAYCODE AS ABSENT_TYPE, 'E', " + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + @"  AS AMOUNT, 'O' AS ITEMTYPE2, CAST(" + Query.Decrypt("P_HTRX.RATE", EPayrollSession.IsEncrypt) + @" AS DECIMAL(18," + (gParam.SUserCompany == "TORMENEX" ? "3" : "2") + @")) AS RATE, P_HTRX.FREQUENCY FROM P_HTRX P_HTRX WHERE P_HTRX.TRANSTYPE = 'ABSENT' AND P_HTRX.PERIOD='" + LPeriodYear + LPeriodMonth + @"' " + GetCompanyQuery("P_HTRX") + @"AND " + gParam.cCycles + @" AND 
P_HTRX.EMPCODE='" + rEmployee["EMP_NO"].ToString().Trim() + "' AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";
                    xSQL = xSQL + "AND " + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @"<>0 ";
                    DbConn.OpenTable(xSQL, "dtAbsent");
                    iVCHTrxCount = DbConn.dbDataSet.Tables["dtAbsent"].Rows.Count;
                    if ((iVCPaySlipCount > iVCHTrxCount))
                    {
                        for (int i = 0; i <= iVCHTrxCount - 1; i++)
                        {
                            xSQL = "UPDATE PAYSLIP SET DAYS2=" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtAbsent"].Rows[i]["FREQUENCY"].ToString().Trim()) + ", DESC2='" + DbConn.dbDataSet.Tables["dtAbsent"].Rows[i]["ABSENT_TYPE"].ToString().Trim() + "', RATE2='" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtAbsent"].Rows[i]["RATE"].ToString().Trim()) + "', AMT2=" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtAbsent"].Rows[i]["AMOUNT"].ToString().Trim()) + @", TYPE2='" + sPayeeId + @"', ITEMTYPE2='" + DbConn.dbDataSet.Tables["dtAbsent"].Rows[i]["ITEMTYPE2"].ToString().Trim() + @"'  WHERE EMP_NO='" + DbConn.dbDataSet.Tables["dtPaySlip"].Rows[iVCPaySlip]["EMP_NO"].ToString().Trim() + "' AND ID=" + Convert.ToInt32(DbConn.dbDataSet.Tables["dtPaySlip"].Rows[iVCPaySlip]["ID"].ToString().Trim());
                            DbConn.ExecuteNonQuery(xSQL, false);
                            iVCPaySlip++;
                            iVCPaySlipCount--;
                        }
                    }
                    else
                    {
                        iVCUpdated = iVCPaySlipCount;
                        if (iVCPaySlipCount > 0)
                        {
                            for (int i = 0; i <= iVCUpdated - 1; i++)
                            {
                                xSQL = "UPDATE PAYSLIP SET DAYS2=" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtAbsent"].Rows[i]["FREQUENCY"].ToString().Trim()) + ", DESC2='" + DbConn.dbDataSet.Tables["dtAbsent"].Rows[i]["ABSENT_TYPE"].ToString().Trim() + "', RATE2='" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtAbsent"].Rows[i]["RATE"].ToString().Trim()) + "', AMT2=" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtAbsent"].Rows[i]["AMOUNT"].ToString().Trim()) + @", TYPE2='" + sPayeeId + @"', ITEMTYPE2='" + DbConn.dbDataSet.Tables["dtAbsent"].Rows[i]["ITEMTYPE2"].ToString().Trim() + @"' WHERE EMP_NO='" + DbConn.dbDataSet.Tables["dtPaySlip"].Rows[iVCPaySlip]["EMP_NO"].ToString().Trim() + "' AND ID=" + Convert.ToInt32(DbConn.dbDataSet.Tables["dtPaySlip"].Rows[iVCPaySlip]["ID"].ToString().Trim());
                                DbConn.ExecuteNonQuery(xSQL, false);
                                iVCPaySlip++;
                                iVCPaySlipCount--;
                            }
                        }
                        for (int i = iVCUpdated; i <= iVCHTrxCount - 1; i++)
                        {
                            xSQL = "INSERT INTO PAYSLIP(USERID, PERIOD, CYCLE, EMP_NO, DAYS2, DESC2, RATE2, AMT2, TYPE2, ITEMTYPE2) " +
                              "VALUES('USER','" + gParam.sLockingPeriod + "','E','" + rEmployee["EMP_NO"].ToString().Trim() + "'," + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtAbsent"].Rows[i]["FREQUENCY"].ToString().Trim()) + ",'" + DbConn.dbDataSet.Tables["dtAbsent"].Rows[i]["ABSENT_TYPE"].ToString().Trim() + "','" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtAbsent"].Rows[i]["RATE"].ToString().Trim()) + "'," + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtAbsent"].Rows[i]["AMOUNT"].ToString().Trim()) + ",'" + sPayeeId + "','" + DbConn.dbDataSet.Tables["dtAbsent"].Rows[i]["ITEMTYPE2"].ToString().Trim() + "')";
                            DbConn.ExecuteNonQuery(xSQL, false);
                        }
                    }

                    // For the customised company checked here with SELECTION 5, the mid-month
                    // payout is shown as a deduction. Its amount is minus the employee's NETT_WAGE
                    // for cycle 'M', for example a mid-month nett of 800 giving −800. The cycle is
                    // fixed to 'M' rather than taken from gParam.cCycles.
                    if (EPayrollSession.Customize_Company == "ZENREMEX" && gParam.SELECTION == 5)
                    {
                        sPayeeId = "R";
                        // Only employees flagged IS_SEMI_MTH = 'T' are returned, and the rows are
                        // summed per paycode, cycle and employee.
                        xSQL = @"SELECT P_HTRX.PAYCODE AS ALLW_DED_CODE, CYCLE, -SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @") AS AMOUNT, 'O' AS ITEMTYPE2, EMPCODE FROM P_HTRX P_HTRX LEFT JOIN EMPLOYEE ON P_HTRX.EMPCODE=EMP_NO WHERE IS_SEMI_MTH='T' AND P_HTRX.PAYCODE = 'NETT_WAGE' AND P_HTRX.PERIOD='" + LPeriodYear + LPeriodMonth + @"' " + GetCompanyQuery("P_HTRX") + @"AND CYCLE='M'";
                        xSQL = xSQL + "AND P_HTRX.EMPCODE='" + rEmployee["EMP_NO"].ToString().Trim() + "' AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) GROUP BY PAYCODE,CYCLE,EMPCODE";
                        DbConn.OpenTable(xSQL, "dtMidMthPay");
                        iVCHTrxCount = DbConn.dbDataSet.Tables["dtMidMthPay"].Rows.Count;
                        if ((iVCPaySlipCount > iVCHTrxCount))
                        {
                            for (int i = 0; i <= iVCHTrxCount - 1; i++)
                            {
                                xSQL = "UPDATE PAYSLIP SET DESC2='MID MONTH PAY', AMT2=" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtMidMthPay"].Rows[i]["AMOUNT"].ToString().Trim()) + @", TYPE2='" + sPayeeId + @"', ITEMTYPE2='" + DbConn.dbDataSet.Tables["dtMidMthPay"].Rows[i]["ITEMTYPE2"].ToString().Trim() + @"'  WHERE EMP_NO='" + DbConn.dbDataSet.Tables["dtPaySlip"].Rows[iVCPaySlip]["EMP_NO"].ToString().Trim() + "' AND ID=" + Convert.ToInt32(DbConn.dbDataSet.Tables["dtPaySlip"].Rows[iVCPaySlip]["ID"].ToString().Trim());
                                DbConn.ExecuteNonQuery(xSQL, false);
                                iVCPaySlip++;
                                iVCPaySlipCount--;
                            }
                        }
                        else
                        {
                            iVCUpdated = iVCPaySlipCount;
                            if (iVCPaySlipCount > 0)
                            {
                                for (int i = 0; i <= iVCUpdated - 1; i++)
                                {
                                    xSQL = "UPDATE PAYSLIP SET DESC2='MID MONTH PAY', AMT2=" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtMidMthPay"].Rows[i]["AMOUNT"].ToString().Trim()) + @", TYPE2='" + sPayeeId + @"', ITEMTYPE2='" + DbConn.dbDataSet.Tables["dtMidMthPay"].Rows[i]["ITEMTYPE2"].ToString().Trim() + @"' WHERE EMP_NO='" + DbConn.dbDataSet.Tables["dtPaySlip"].Rows[iVCPaySlip]["EMP_NO"].ToString().Trim() + "' AND ID=" + Convert.ToInt32(DbConn.dbDataSet.Tables["dtPaySlip"].Rows[iVCPaySlip]["ID"].ToString().Trim());
                                    DbConn.ExecuteNonQuery(xSQL, false);
                                    iVCPaySlip++;
                                    iVCPaySlipCount--;
                                }
                            }
                            for (int i = iVCUpdated; i <= iVCHTrxCount - 1; i++)
                            {
                                xSQL = "INSERT INTO PAYSLIP(USERID, PERIOD, CYCLE, EMP_NO, DESC2, AMT2, TYPE2, ITEMTYPE2) " +
                                "VALUES('USER','" + gParam.sLockingPeriod + "','E','" + rEmployee["EMP_NO"].ToString().Trim() + "','MID MONTH PAY'," + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtMidMthPay"].Rows[i]["AMOUNT"].ToString().Trim()) + ",'" + sPayeeId + "','" + DbConn.dbDataSet.Tables["dtMidMthPay"].Rows[i]["ITEMTYPE2"].ToString().Trim() + "')";
                                DbConn.ExecuteNonQuery(xSQL, false);
                            }
                        }
                    }

                    // Unless casual labour is on, the employee contribution (paycode CPFEMP) is
                    // placed as an "R" deduction. It is labelled "EMPLOYEE JHT" for INDONESIA, and
                    // otherwise "EMPLOYEE CPF", or "CPF Employee" for the company value tested
                    // here.
                    if (EPayrollSession.CasualLabourSystem != "1")
                    {
                        sPayeeId = "R";
                        // The cycle is written as 'E' in the result, and rows with zero amount are
                        // filtered out before grouping by paycode.
                        xSQL = @"SELECT P_HTRX.PAYCODE AS ALLW_DED_CODE, 'E' AS CYCLE, SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @") AS AMOUNT, 'O' AS ITEMTYPE2 FROM P_HTRX P_HTRX WHERE P_HTRX.TRANSTYPE = 'WAGES' AND P_HTRX.PAYCODE = 'CPFEMP' AND P_HTRX.PERIOD='" + LPeriodYear + LPeriodMonth + @"' " + GetCompanyQuery("P_HTRX") + "AND " + gParam.cCycles + @" ";
                        xSQL = xSQL + "AND " + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @" <> 0 ";
                        xSQL = xSQL + "AND P_HTRX.EMPCODE='" + rEmployee["EMP_NO"].ToString().Trim() + "' AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) GROUP BY PAYCODE";
                        DbConn.OpenTable(xSQL, "dtEmployeeCPF");
                        iVCHTrxCount = DbConn.dbDataSet.Tables["dtEmployeeCPF"].Rows.Count;
                        if ((iVCPaySlipCount > iVCHTrxCount))
                        {
                            for (int i = 0; i <= iVCHTrxCount - 1; i++)
                            {
                                xSQL = "UPDATE PAYSLIP SET DESC2='" + (EPayrollSession.Country == "INDONESIA" ? "EMPLOYEE JHT" : ((string.IsNullOrEmpty(gParam.SUserCompany) || (gParam.SUserCompany != "TORMENEX")) ? "EMPLOYEE CPF" : "CPF Employee")) + "', AMT2=" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtEmployeeCPF"].Rows[i]["AMOUNT"].ToString().Trim()) + @", TYPE2='" + sPayeeId + @"', ITEMTYPE2='" + DbConn.dbDataSet.Tables["dtEmployeeCPF"].Rows[i]["ITEMTYPE2"].ToString().Trim() + @"'  WHERE EMP_NO='" + DbConn.dbDataSet.Tables["dtPaySlip"].Rows[iVCPaySlip]["EMP_NO"].ToString().Trim() + "' AND ID=" + Convert.ToInt32(DbConn.dbDataSet.Tables["dtPaySlip"].Rows[iVCPaySlip]["ID"].ToString().Trim());
                                DbConn.ExecuteNonQuery(xSQL, false);
                                iVCPaySlip++;
                                iVCPaySlipCount--;
                            }
                        }
                        else
                        {
                            iVCUpdated = iVCPaySlipCount;
                            if (iVCPaySlipCount > 0)
                            {
                                for (int i = 0; i <= iVCUpdated - 1; i++)
                                {
                                    xSQL = "UPDATE PAYSLIP SET DESC2='" + (EPayrollSession.Country == "INDONESIA" ? "EMPLOYEE JHT" : ((string.IsNullOrEmpty(gParam.SUserCompany) || (gParam.SUserCompany != "TORMENEX")) ? "EMPLOYEE CPF" : "CPF Employee")) + "', AMT2=" + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtEmployeeCPF"].Rows[i]["AMOUNT"].ToString().Trim()) + @", TYPE2='" + sPayeeId + @"', ITEMTYPE2='" + DbConn.dbDataSet.Tables["dtEmployeeCPF"].Rows[i]["ITEMTYPE2"].ToString().Trim() + @"' WHERE EMP_NO='" + DbConn.dbDataSet.Tables["dtPaySlip"].Rows[iVCPaySlip]["EMP_NO"].ToString().Trim() + "' AND ID=" + Convert.ToInt32(DbConn.dbDataSet.Tables["dtPaySlip"].Rows[iVCPaySlip]["ID"].ToString().Trim());
                                    DbConn.ExecuteNonQuery(xSQL, false);
                                    iVCPaySlip++;
                                    iVCPaySlipCount--;
                                }
                            }
                            for (int i = iVCUpdated; i <= iVCHTrxCount - 1; i++)
                            {
                                xSQL = "INSERT INTO PAYSLIP(USERID, PERIOD, CYCLE, EMP_NO, DESC2, AMT2, TYPE2, ITEMTYPE2) " +
                                    "VALUES('USER','" + gParam.sLockingPeriod + "','E','" + rEmployee["EMP_NO"].ToString().Trim() + "','" + (EPayrollSession.Country == "INDONESIA" ? "EMPLOYEE JHT" : ((string.IsNullOrEmpty(gParam.SUserCompany) || (gParam.SUserCompany != "TORMENEX")) ? "EMPLOYEE CPF" : "CPF Employee")) + "'," + GlobalMethods.checkNullToZero(DbConn.dbDataSet.Tables["dtEmployeeCPF"].Rows[i]["AMOUNT"].ToString().Trim()) + ",'" + sPayeeId + "','" + DbConn.dbDataSet.Tables["dtEmployeeCPF"].Rows[i]["ITEMTYPE2"].ToString().Trim() + "')";
                                DbConn.ExecuteNonQuery(xSQL, false);
                            }
                        }
                    }
                    // Clears FACTOR_UNIT on every PAYSLIP row outside the "B" and "C" sections,
                    // across the whole table rather than this employee alone. Basic lines written
                    // with 'H' or 'D' therefore lose the value.
                    xSQL = "UPDATE PAYSLIP SET FACTOR_UNIT=NULL WHERE TYPE1 NOT IN('B','C');";
                    DbConn.ExecuteNonQuery(xSQL, false);

                    // Pads the employee's lines to whole pages. Page size is 10 or 15: by
                    // dot-matrix printing for the company value tested here, and by dot-matrix
                    // printing with size "4.0" or "5.5" for others.
                    if (!gParam.PrintChecking)
                    {
                        if (gParam.SUserCompany == "TORMENEX")
                        {
                            if (gParam.PrintDotMatrix)
                                DetailRecordsPerPage = 10;
                            else
                                DetailRecordsPerPage = 15;
                        }
                        else
                            DetailRecordsPerPage = gParam.PrintDotMatrix && (gParam.PrintSize.Trim() == "4.0" || gParam.PrintSize.Trim() == "5.5") ? 10 : 15;

                        // Counts rows per USERID and PERIOD, so each group is padded on its own.
                        // Inserted deduction rows carry gParam.sLockingPeriod and are counted with
                        // the group of that period.
                        xSQL = "SELECT USERID, PERIOD, EMP_NO, COUNT(EMP_NO) AS REC_AMT FROM PAYSLIP WHERE EMP_NO='" + rEmployee["EMP_NO"].ToString().Trim() + "' GROUP BY USERID, PERIOD, EMP_NO";
                        DbConn.OpenTable(xSQL, "dtAdjustPaySlip");
                        int iIndex;
                        foreach (DataRow rAdjustPaySlip in DbConn.dbDataSet.Tables["dtAdjustPaySlip"].Rows)
                        {
                            // Example: 23 rows at 15 per page leave 23 % 15 = 8, so iIndex is 7
                            // and seven blank 'Z' rows make 30. A count that is already a multiple
                            // adds nothing.
                            if (Convert.ToInt32(rAdjustPaySlip["REC_AMT"].ToString()) % DetailRecordsPerPage != 0)
                            {
                                iIndex = DetailRecordsPerPage - (Convert.ToInt32(rAdjustPaySlip["REC_AMT"].ToString()) % DetailRecordsPerPage);
                                for (int i = 0; i <= iIndex - 1; i++)
                                {
                                    xSQL = "INSERT INTO PAYSLIP(USERID, PERIOD, EMP_NO, DESC1, TYPE1) VALUES('" + rAdjustPaySlip["USERID"].ToString().Trim() + "','" + rAdjustPaySlip["PERIOD"].ToString().Trim() + "','" + rAdjustPaySlip["EMP_NO"].ToString().Trim() + "','','Z')";
                                    DbConn.ExecuteNonQuery(xSQL, false);
                                }
                            }
                        }
                    }

                    // For zero-pay printing, DetailRecordsPerPage − 1 blank 'Z' rows are added
                    // with the report period, for example 14 at 15 per page. Here the size test
                    // uses print size alone, without the dot-matrix flag.
                    if (gParam.PrintZeroPayEmployee)
                    {
                        if (gParam.SUserCompany == "TORMENEX")
                        {
                            if (gParam.PrintDotMatrix)
                                DetailRecordsPerPage = 10;
                            else
                                DetailRecordsPerPage = 15;
                        }
                        else
                            DetailRecordsPerPage = (gParam.PrintSize.Trim() == "4.0" || gParam.PrintSize.Trim() == "5.5") ? 10 : 15;
                        for (int i = 1; i < DetailRecordsPerPage; i++)
                        {
                            xSQL = "INSERT INTO PAYSLIP(USERID, PERIOD, EMP_NO, DESC1, TYPE1) VALUES('USER','" + LPeriodYear + LPeriodMonth + @"','" + rEmployee["EMP_NO"].ToString().Trim() + "','','Z')";
                            DbConn.ExecuteNonQuery(xSQL, false);
                        }
                    }

                    string sPeriodStatement;

                    sPeriodStatement = string.Empty;
                    // The year-to-date queries below place this list inside X.PERIOD IN(...), so
                    // it has to be valid SQL list content.
                    sPeriodStatement = GetPeriodList(LPeriodYear, LPeriodMonth);

                    // Cycle summary for the company value tested here. Each cycle gets its own
                    // gross and employee CPF line, plus a full-month line with the running totals.
                    if (gParam.SUserCompany == "TORMENEX")
                    {
                        string sDesc = string.Empty, sEmpNoYtd = string.Empty;
                        double iCurrGrossAmt = 0.0, iCurrCPFEee = 0.0, iCurrTotGrossAmt = 0.0, iCurrTotCPFEee = 0.0;
                        string sCycles = string.Empty;

                        // A clause covering all cycles or only E maps to all four cycles. The
                        // three E-with-bonus-or-special clauses are kept as they are. Any other
                        // clause becomes the 'X' list, so the query returns rows only for a cycle
                        // coded 'X'.
                        if (sTenureType.Trim() == "PT")
                        {
                            if (gParam.cCycles.Trim() == @"CYCLE IN ('E', 'M', 'B', 'S')" || gParam.cCycles.Trim() == @"CYCLE IN ('E', 'E', 'E', 'E')")
                            {
                                sCycles = "CYCLE IN ('E', 'M', 'B', 'S')";
                            }
                            else if (gParam.cCycles.Trim() == @"CYCLE IN ('E', 'B', 'B', 'B')" || gParam.cCycles.Trim() == @"CYCLE IN ('E', 'S', 'S', 'S')" ||
                                gParam.cCycles.Trim() == @"CYCLE IN ('E', 'B', 'S', 'S')")
                            {
                                sCycles = gParam.cCycles.Trim();
                            }
                            else
                            {
                                sCycles = @"CYCLE IN ('X', 'X', 'X', 'X')";
                            }
                        }
                        else
                        {
                            if (gParam.cCycles.Trim() == @"CYCLE IN ('E', 'M', 'B', 'S')" || gParam.cCycles.Trim() == @"CYCLE IN ('E', 'E', 'E', 'E')")
                            {
                                sCycles = "CYCLE IN ('E', 'M', 'B', 'S')";
                            }
                            else if (gParam.cCycles.Trim() == @"CYCLE IN ('E', 'B', 'B', 'B')" || gParam.cCycles.Trim() == @"CYCLE IN ('E', 'S', 'S', 'S')" ||
                                gParam.cCycles.Trim() == @"CYCLE IN ('E', 'B', 'S', 'S')")
                            {
                                sCycles = gParam.cCycles.Trim();
                            }
                            else
                            {
                                sCycles = @"CYCLE IN ('X', 'X', 'X', 'X')";
                            }
                        }

                        // One row per cycle. The correlated subqueries sum GROSS_WAGE and CPFEMP
                        // for that cycle outside trial runs, so each row carries both figures for
                        // its cycle.
                        xSQL = @"SELECT DISTINCT P_HTRX.EMPCODE, P_HTRX.CYCLE,
       (SELECT SUM(" + Query.Decrypt("X.AMT_EE", EPayrollSession.IsEncrypt) + @") FROM P_HTRX X 
        WHERE X.EMPCODE = P_HTRX.EMPCODE AND X.PERIOD=P_HTRX.PERIOD AND X.CYCLE = P_HTRX.CYCLE 
        AND X.TRANSTYPE = P_HTRX.TRANSTYPE AND X.PAYCODE = 'GROSS_WAGE' 
        AND (X.TRIAL_RUN <> 'T' OR X.TRIAL_RUN IS NULL)) AS GROSS_WAGE,
       (SELECT SUM(" + Query.Decrypt("X.AMT_EE", EPayrollSession.IsEncrypt) + @") FROM P_HTRX X 
        WHERE X.EMPCODE = P_HTRX.EMPCODE AND X.PERIOD=P_HTRX.PERIOD AND X.CYCLE = P_HTRX.CYCLE 
        AND X.TRANSTYPE = P_HTRX.TRANSTYPE AND X.PAYCODE = 'CPFEMP' 
        AND (X.TRIAL_RUN <> 'T' OR X.TRIAL_RUN IS NULL)) AS CPFEMP FROM P_HTRX P_HTRX WHERE P_HTRX.TRANSTYPE = 'WAGES' AND P_HTRX.PAYCODE IN('GROSS_WAGE','CPFEMP') AND P_HTRX.PERIOD = '" + LPeriodYear + LPeriodMonth + @"' " + GetCompanyQuery("P_HTRX") + @"AND " + sCycles + @" AND P_HTRX.EMPCODE='" + rEmployee["EMP_NO"].ToString().Trim() + @"' AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) GROUP BY P_HTRX.EMPCODE, P_HTRX.PERIOD, P_HTRX.CYCLE, P_HTRX.TRANSTYPE";


                        IsFound = DbConn.OpenTable(xSQL, "dtCycleGrossCPF");
                        if (IsFound == true)
                        {
                            foreach (DataRow rCycleGrossCPF in DbConn.dbDataSet.Tables["dtCycleGrossCPF"].Rows)
                            {
                                // sEmpNoYtd starts empty, so the first row inserts the four
                                // placeholder lines S, B, M and F with ODR 1 to 4. Later rows see
                                // the same employee and skip this.
                                if (sEmpNoYtd.Trim() != rEmployee["EMP_NO"].ToString().Trim())
                                {
                                    sEmpNoYtd = rEmployee["EMP_NO"].ToString().Trim();

                                    xSQL = "INSERT INTO PAYSLIP_CYCLEGROSSCPF(EMP_NO, [CYCLE], [DESC], ODR) " +
                                    "VALUES('" + sEmpNoYtd.Trim() + "','S','',1); " +
                                    "INSERT INTO PAYSLIP_CYCLEGROSSCPF(EMP_NO, [CYCLE], [DESC], ODR) " +
                                    "VALUES('" + sEmpNoYtd.Trim() + "','B','',2); " +
                                    "INSERT INTO PAYSLIP_CYCLEGROSSCPF(EMP_NO, [CYCLE], [DESC], ODR) " +
                                    "VALUES('" + sEmpNoYtd.Trim() + "','M','',3); " +
                                    "INSERT INTO PAYSLIP_CYCLEGROSSCPF(EMP_NO, [CYCLE], [DESC], ODR) " +
                                    "VALUES('" + sEmpNoYtd.Trim() + "','F','',4); ";
                                    DbConn.ExecuteNonQuery(xSQL, false);
                                }

                                // Running totals across cycles. For example, E with gross 3000 and
                                // CPF −600, plus B with gross 1000 and CPF −200, give a full-month
                                // line of 4,000.00 and 800.00, since Math.Abs removes the sign.
                                iCurrGrossAmt = Convert.ToDouble(GlobalMethods.checkNullToZero(rCycleGrossCPF["GROSS_WAGE"].ToString().Trim()));
                                iCurrCPFEee = Convert.ToDouble(GlobalMethods.checkNullToZero(rCycleGrossCPF["CPFEMP"].ToString().Trim()));
                                iCurrTotGrossAmt = iCurrTotGrossAmt + iCurrGrossAmt;
                                iCurrTotCPFEee = iCurrTotCPFEee + iCurrCPFEee;

                                // The text opens without a bracket because each label adds
                                // "(Special: ", "(Bonus: " or "(Mid Mth: ". Rows of cycle E only
                                // add to the totals.
                                sDesc = "Gross Wage = " + iCurrGrossAmt.ToString("#,##0.00") + ", CPF Ee = " + Math.Abs(iCurrCPFEee).ToString("#,##0.00") + ")";
                                if (rCycleGrossCPF["CYCLE"].ToString().Trim() == "S")
                                {
                                    xSQL = "UPDATE PAYSLIP_CYCLEGROSSCPF SET [DESC]='(Special: " + sDesc + @"' WHERE EMP_NO='" + sEmpNoYtd.Trim() + @"' AND CYCLE='S'";
                                    DbConn.ExecuteNonQuery(xSQL, false);
                                }
                                else if (rCycleGrossCPF["CYCLE"].ToString().Trim() == "B")
                                {
                                    xSQL = "UPDATE PAYSLIP_CYCLEGROSSCPF SET [DESC]='(Bonus: " + sDesc + @"' WHERE EMP_NO='" + sEmpNoYtd.Trim() + @"' AND CYCLE='B'";
                                    DbConn.ExecuteNonQuery(xSQL, false);
                                }
                                else if (rCycleGrossCPF["CYCLE"].ToString().Trim() == "M")
                                {
                                    xSQL = "UPDATE PAYSLIP_CYCLEGROSSCPF SET [DESC]='(Mid Mth: " + sDesc + @"' WHERE EMP_NO='" + sEmpNoYtd.Trim() + @"' AND CYCLE='M'";
                                    DbConn.ExecuteNonQuery(xSQL, false);
                                }
                                // The full-month line is rewritten after every cycle row, so it
                                // ends up holding the totals of all rows returned.
                                sDesc = "Gross Wage = " + iCurrTotGrossAmt.ToString("#,##0.00") + ", CPF Ee = " + Math.Abs(iCurrTotCPFEee).ToString("#,##0.00") + ")";
                                xSQL = "UPDATE PAYSLIP_CYCLEGROSSCPF SET [DESC]='(Full Mth: " + sDesc + @"' WHERE EMP_NO='" + sEmpNoYtd.Trim() + @"' AND CYCLE='F'";
                                DbConn.ExecuteNonQuery(xSQL, false);

                            }

                            // Removes placeholders that no cycle row filled, such as S when there
                            // was no special run. The statement applies to the whole table.
                            DbConn.ExecuteNonQuery(@"Delete from PAYSLIP_CYCLEGROSSCPF Where ISNULL([Desc],'')=''", false);
                        }
                    }

                    // Year-to-date summary for the slip, skipped in checking mode. The else branch
                    // writes a left and right layout instead.
                    if (!gParam.PrintChecking)
                    {
                        string sWhereBonusCPF = string.Empty;
                        // For the customised company checked here with SELECTION 5, NETT_WAGE
                        // shows the amount of its cycle 'E' row through a subquery, and other
                        // paycodes are summed. Otherwise every paycode is summed.
                        if (EPayrollSession.Customize_Company == "ZENREMEX" && gParam.SELECTION == 5)
                            sWhereBonusCPF = @"CASE WHEN PAYCODE='NETT_WAGE' THEN
 (SELECT " + Query.Decrypt("P.AMT_EE", EPayrollSession.IsEncrypt) + @" FROM P_HTRX P WHERE P.EMPCODE = P_HTRX.EMPCODE AND P.PERIOD = P_HTRX.PERIOD AND 
 P.PAYCODE = 'NETT_WAGE' AND CYCLE = 'E')
 ELSE SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @") END AS AMT_EE,";
                        else
                            sWhereBonusCPF = @"
 SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @") AS AMT_EE, ";
                        xSQL = @"SELECT 'USER', P_HTRX.PERIOD, P_HTRX.EMPCODE, P_HTRX.PAYCODE," + sWhereBonusCPF + @"
 SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @") AS AMT_EE, 
 SUM(" + Query.Decrypt("P_HTRX.AMT_ER", EPayrollSession.IsEncrypt) + @") AS AMT_ER, 
 (SELECT SUM(" + Query.Decrypt("X.AMT_EE", EPayrollSession.IsEncrypt) + @" ) FROM P_HTRX X 
 WHERE X.TRANSTYPE = P_HTRX.TRANSTYPE 
 AND X.PAYCODE = P_HTRX.PAYCODE ";
                        // Year-to-date sums for the company value tested here cover the same
                        // period only. Other companies sum over the periods in sPeriodStatement.
                        if (gParam.SUserCompany == "TORMENEX")
                        {
                            xSQL = xSQL + @"
 AND X.PERIOD = P_HTRX.PERIOD ";
                        }
                        else
                        {
                            xSQL = xSQL + @"
 AND X.PERIOD IN(" + sPeriodStatement + ") ";
                        }
                        xSQL = xSQL + @"
 AND X.EMPCODE = P_HTRX.EMPCODE AND (X.TRIAL_RUN <> 'T' OR X.TRIAL_RUN IS NULL)) AS YTD_AMT_EE, 
 (SELECT SUM(" + Query.Decrypt("X.AMT_ER", EPayrollSession.IsEncrypt) + @") FROM P_HTRX X WHERE X.TRANSTYPE = P_HTRX.TRANSTYPE AND X.PAYCODE = P_HTRX.PAYCODE ";
                        if (gParam.SUserCompany == "TORMENEX")
                        {
                            xSQL = xSQL + @"AND X.PERIOD = P_HTRX.PERIOD ";
                        }
                        else
                        {
                            xSQL = xSQL + "AND X.PERIOD IN(" + sPeriodStatement + ") ";
                        }
                        xSQL = xSQL + @"
 AND X.EMPCODE = P_HTRX.EMPCODE AND (X.TRIAL_RUN <> 'T' OR X.TRIAL_RUN IS NULL)) AS YTD_AMT_ER 
 FROM P_HTRX P_HTRX 
 WHERE P_HTRX.TRANSTYPE = 'WAGES' 
 AND P_HTRX.PAYCODE IN('NETT_WAGE','GROSS_WAGE','CPF_WAGE','CPFEMP','FWL','JKN','JMP') 
 AND P_HTRX.PERIOD = '" + LPeriodYear + LPeriodMonth + @"' " + GetCompanyQuery("P_HTRX") + @"
 AND " + gParam.cCycles + @" 
 AND P_HTRX.EMPCODE='" + rEmployee["EMP_NO"].ToString().Trim() + @"' 
 AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
 GROUP BY P_HTRX.PAYCODE, P_HTRX.PERIOD, P_HTRX.EMPCODE, P_HTRX.TRANSTYPE";


                        // Current and year-to-date employee and employer sums per wage paycode.
                        // FWL, JKN and JMP are included so that later branches can label them.
                        IsFound = DbConn.OpenTable(xSQL, "dtPaySlipYTD");
                        // The rows are copied and reordered by PAYCODE in the order of newOrder
                        // through SwapRows, which sets the order of the inserts. The ODR values
                        // written with each insert set each line's position.
                        System.Data.DataTable dtOriginal = DbConn.dbDataSet.Tables["dtPaySlipYTD"].Copy();
                        // FWL is included for companies other than the one tested, and JKN and JMP
                        // for INDONESIA, with CPFEMP placed last.
                        List<string> newOrder = new List<string> { "NETT_WAGE", "GROSS_WAGE", "CPF_WAGE"};
						if (gParam.SUserCompany != "TORMENEX")   newOrder.Add("FWL");
                        if (EPayrollSession.Country == "INDONESIA"){ newOrder.Add("JKN"); newOrder.Add("JMP"); }
                        newOrder.Add("CPFEMP");
                        System.Data.DataTable sortedTable = SwapRows(dtOriginal, newOrder, "PAYCODE").Copy();
                        if (IsFound == true)
                        {
							decimal decCPFAmtEE = 0, decCPFAmtER = 0, decYTDCPFAmtEE = 0, decYTDCPFAmtER = 0;
							foreach (DataRow rPaySlipYTD in sortedTable.Rows)
                            {
                                // The shared insert prefix. Each branch below appends the
                                // description, current amount, year-to-date amount and ODR.
                                xSQL = "INSERT INTO PAYSLIP_CYB(USERID, PERIOD, EMP_NO, [DESC], CUR_AMT, YTD_AMT, ODR) VALUES(";
                                xSQL = xSQL + "'USER', '" + LPeriodYear + LPeriodMonth + "', '" + rEmployee["EMP_NO"].ToString().Trim() + "', ";
                                // CPFEMP is stored negative for the employee, so employee figures
                                // are shown positive through Math.Abs and (-1) * ... . For
                                // example, −600 prints as 600. The four decimals keep the figures
                                // for the combined update after the loop.
                                if (rPaySlipYTD["PAYCODE"].ToString().Trim() == "CPFEMP")
                                {
									decCPFAmtEE = rPaySlipYTD["AMT_EE"] == null || string.IsNullOrEmpty(rPaySlipYTD["AMT_EE"].ToString()) ? 0 : Math.Abs(Convert.ToDecimal(rPaySlipYTD["AMT_EE"].ToString()));
                                    decCPFAmtER = rPaySlipYTD["AMT_ER"] == null || string.IsNullOrEmpty(rPaySlipYTD["AMT_ER"].ToString()) ? 0 : Convert.ToDecimal(rPaySlipYTD["AMT_ER"].ToString());
                                    decYTDCPFAmtEE = rPaySlipYTD["YTD_AMT_EE"] == null || string.IsNullOrEmpty(rPaySlipYTD["YTD_AMT_EE"].ToString()) ? 0 : Math.Abs(Convert.ToDecimal(rPaySlipYTD["YTD_AMT_EE"].ToString()));
                                    decYTDCPFAmtER = rPaySlipYTD["YTD_AMT_ER"] == null || string.IsNullOrEmpty(rPaySlipYTD["YTD_AMT_ER"].ToString()) ? 0 : Convert.ToDecimal(rPaySlipYTD["YTD_AMT_ER"].ToString());

									// For the company value tested here, the employee and employer
									// lines are written with ODR 2 and 3. The same prefix is
									// reused for both inserts.
									if (gParam.SUserCompany == "TORMENEX")
                                    {
                                        string s2ndQ = string.Empty;
                                        s2ndQ = xSQL;
                                        xSQL = xSQL + "'" + ((string.IsNullOrEmpty(gParam.SUserCompany) || (gParam.SUserCompany != "TORMENEX")) ? "EMPLOYEE CPF" : "CPF Employee") + "', (-1) * " + rPaySlipYTD["AMT_EE"].ToString() + ", (-1) * " + rPaySlipYTD["YTD_AMT_EE"].ToString() + ", 2)";
                                        DbConn.ExecuteNonQuery(xSQL, false);
                                        xSQL = s2ndQ;
                                        xSQL = xSQL + "'CPF Employer', " + rPaySlipYTD["AMT_ER"].ToString() + ", " + rPaySlipYTD["YTD_AMT_ER"].ToString() + ", 3)";
                                        DbConn.ExecuteNonQuery(xSQL, false);
                                    }
                                    else if (EPayrollSession.Country != "INDONESIA")
                                    {
                                        string s2ndQ = string.Empty;
                                        s2ndQ = xSQL;
                                        // Print size "4.0" selects upper-case labels, and other
                                        // sizes use mixed case.
                                        xSQL = xSQL + (gParam.PrintSize == "4.0" ? "'EMPLOYEE CPF', " : "'Employee CPF', ") + " (-1) * " + rPaySlipYTD["AMT_EE"].ToString() + ", (-1) * " + rPaySlipYTD["YTD_AMT_EE"].ToString() + ", 2)";
                                        DbConn.ExecuteNonQuery(xSQL, false);

                                        xSQL = s2ndQ;
                                        xSQL = xSQL + (gParam.PrintSize == "4.0" ? "'EMPLOYER CPF', " : "'Employer CPF', ") + rPaySlipYTD["AMT_ER"].ToString() + ", " + rPaySlipYTD["YTD_AMT_ER"].ToString() + ", 3)";
                                        DbConn.ExecuteNonQuery(xSQL, false);
                                    }
                                    else if (Convert.ToDecimal(rPaySlipYTD["AMT_ER"].ToString()) != 0
                                                && Convert.ToDecimal(rPaySlipYTD["YTD_AMT_ER"].ToString()) != 0 && EPayrollSession.Country == "INDONESIA")
                                    {
                                        // For INDONESIA, only an employer JHT line is written, and
                                        // only when both the current and year-to-date employer
                                        // amounts are non-zero.
                                        xSQL = xSQL + (gParam.PrintSize == "4.0" ? "'EMPLOYER JHT', " : "'Employer JHT', ") + rPaySlipYTD["AMT_ER"].ToString() + ", " + rPaySlipYTD["YTD_AMT_ER"].ToString() + ", 3)";
                                        DbConn.ExecuteNonQuery(xSQL, false);
                                    }
                                }
                                else
                                {
                                    // Remaining paycodes map to fixed ODR positions: CPF_WAGE and
                                    // FWL 1, GROSS_WAGE 4 and NETT_WAGE 5. JKN and JMP write
                                    // employer lines with ODR 1 when both employer amounts are
                                    // non-zero.
                                    if (rPaySlipYTD["PAYCODE"].ToString().Trim() == "NETT_WAGE")
                                    {
                                        xSQL = xSQL + (gParam.PrintSize == "4.0" ? "'NETT PAY', " : "'Nett Pay', ") + rPaySlipYTD["AMT_EE"].ToString() + ", " + rPaySlipYTD["YTD_AMT_EE"].ToString() + ", 5)";
                                        DbConn.ExecuteNonQuery(xSQL, false);
                                    }
                                    else if (rPaySlipYTD["PAYCODE"].ToString().Trim() == "GROSS_WAGE")
                                    {
                                        xSQL = xSQL + (gParam.PrintSize == "4.0" ? "'GROSS WAGE', " : "'Gross Wage', ") + rPaySlipYTD["AMT_EE"].ToString() + ", " + rPaySlipYTD["YTD_AMT_EE"].ToString() + ", 4)";
                                        DbConn.ExecuteNonQuery(xSQL, false);
                                    }
                                    else if (rPaySlipYTD["PAYCODE"].ToString().Trim() == "CPF_WAGE")
                                    {
                                        // The label is "Taxable Income" for INDONESIA in either
                                        // print size, and otherwise "CPF WAGE" or "CPF Wage"
                                        // depending on size.
                                        xSQL = xSQL + (gParam.PrintSize == "4.0" ? EPayrollSession.Country == "INDONESIA" ? "'Taxable Income', " : "'CPF WAGE', " : EPayrollSession.Country == "INDONESIA" ? "'Taxable Income', " : "'CPF Wage', ") + rPaySlipYTD["AMT_EE"].ToString() + ", " + rPaySlipYTD["YTD_AMT_EE"].ToString() + ", 1)";
                                        DbConn.ExecuteNonQuery(xSQL, false);
                                    }
                                    else if (rPaySlipYTD["PAYCODE"].ToString().Trim() == "FWL")
                                    {
                                        xSQL = xSQL + "'CPF/FWL', " + rPaySlipYTD["AMT_EE"].ToString() + ", " + rPaySlipYTD["YTD_AMT_EE"].ToString() + ", 1)";
                                        DbConn.ExecuteNonQuery(xSQL, false);
                                    }
                                    else if (rPaySlipYTD["PAYCODE"].ToString().Trim() == "JKN" && EPayrollSession.Country == "INDONESIA")
                                    {
                                        if (Convert.ToDecimal(rPaySlipYTD["AMT_ER"].ToString()) != 0 && Convert.ToDecimal(rPaySlipYTD["YTD_AMT_ER"].ToString()) != 0)
                                        {
                                            xSQL = xSQL + "'Employer JKN', " + rPaySlipYTD["AMT_ER"].ToString() + ", " + rPaySlipYTD["YTD_AMT_ER"].ToString() + ", 1)";
                                            DbConn.ExecuteNonQuery(xSQL, false);
                                        }
                                    }
                                    else if (rPaySlipYTD["PAYCODE"].ToString().Trim() == "JMP" && EPayrollSession.Country == "INDONESIA")
                                    {
                                        if (Convert.ToDecimal(rPaySlipYTD["AMT_ER"].ToString()) != 0 && Convert.ToDecimal(rPaySlipYTD["YTD_AMT_ER"].ToString()) != 0)
                                        {
                                            xSQL = xSQL + "'Employer Pension', " + rPaySlipYTD["AMT_ER"].ToString() + ", " + rPaySlipYTD["YTD_AMT_ER"].ToString() + ", 1)";
                                            DbConn.ExecuteNonQuery(xSQL, false);
                                        }
                                    }
                                }
                            }


							// Outside INDONESIA, when any CPF amount was found, the "CPF/FWL"
							// line's figures are replaced by the employee plus employer totals.
							// For example, 600 + 850 gives a current amount of 1450. With no such
							// line, the update changes nothing.
							if ((decCPFAmtEE != 0 || decCPFAmtER != 0) && EPayrollSession.Country != "INDONESIA")
                            {
                                xSQL = "UPDATE PAYSLIP_CYB SET CUR_AMT=" + Convert.ToString(decCPFAmtEE + decCPFAmtER) + ", YTD_AMT=" + Convert.ToString(decYTDCPFAmtEE + decYTDCPFAmtER) +
								   "WHERE USERID='USER' AND PERIOD='" + LPeriodYear + LPeriodMonth + "' AND EMP_NO='" + rEmployee["EMP_NO"].ToString().Trim() + "' AND [DESC]= " +
								   (EPayrollSession.Country == "INDONESIA" ? "'Employer JHT'" : "'CPF/FWL'");
							    DbConn.ExecuteNonQuery(xSQL, false);
                            }
                        }

                        // Leave lines take ODR 6 for annual leave and 7 for sick leave.
                        // getLeaveInfo is asked for the current ("C"), year-to-date ("Y") and
                        // balance ("B") figures of the given leave type, using the hire date.
                        if (gParam.PrintAnnuLeave)
                        {
                            double dAnnuCurrent = getLeaveInfo(rEmployee["EMP_NO"].ToString().Trim(), "ANNU", "C", Convert.ToDateTime(rEmployee["HIRED_DATE"].ToString().Trim()), DbConn);
                            double dAnnuYearToDate = getLeaveInfo(rEmployee["EMP_NO"].ToString().Trim(), "ANNU", "Y", Convert.ToDateTime(rEmployee["HIRED_DATE"].ToString().Trim()), DbConn);
                            double dAnnuBalance = getLeaveInfo(rEmployee["EMP_NO"].ToString().Trim(), "ANNU", "B", Convert.ToDateTime(rEmployee["HIRED_DATE"].ToString().Trim()), DbConn);
                            // The line is written only when the three figures sum above zero.
                            // All-zero leave therefore shows nothing.
                            if (dAnnuCurrent + dAnnuYearToDate + dAnnuBalance > 0)
                            {
                                xSQL = "INSERT INTO PAYSLIP_CYB(USERID, PERIOD, EMP_NO, [DESC], CUR_AMT, YTD_AMT, BAL_AMT, ODR) VALUES('USER','" + LPeriodYear + LPeriodMonth + "','" + rEmployee["EMP_NO"].ToString().Trim() + "','" + (gParam.PrintSize != "4.0" ? "Annual Leave" : "ANNUAL LEAVE") + "'," + dAnnuCurrent.ToString() + "," + dAnnuYearToDate.ToString() + "," + dAnnuBalance.ToString() + ", 6)";
                                DbConn.ExecuteNonQuery(xSQL, false);
                            }
                        }

                        if (gParam.PrintSickLeave)
                        {
                            double dSickCurrent = getLeaveInfo(rEmployee["EMP_NO"].ToString().Trim(), "SICK", "C", Convert.ToDateTime(rEmployee["HIRED_DATE"].ToString().Trim()), DbConn);
                            double dSickYearToDate = getLeaveInfo(rEmployee["EMP_NO"].ToString().Trim(), "SICK", "Y", Convert.ToDateTime(rEmployee["HIRED_DATE"].ToString().Trim()), DbConn);
                            double dSickBalance = getLeaveInfo(rEmployee["EMP_NO"].ToString().Trim(), "SICK", "B", Convert.ToDateTime(rEmployee["HIRED_DATE"].ToString().Trim()), DbConn);
                            if (dSickCurrent + dSickYearToDate + dSickBalance > 0)
                            {
                                xSQL = "INSERT INTO PAYSLIP_CYB(USERID, PERIOD, EMP_NO, [DESC], CUR_AMT, YTD_AMT, BAL_AMT, ODR) VALUES('USER','" + LPeriodYear + LPeriodMonth + "','" + rEmployee["EMP_NO"].ToString().Trim() + "','" + (gParam.PrintSize != "5.5" ? "SICK LEAVE" : "Sick Leave") + "'," + dSickCurrent.ToString() + "," + dSickYearToDate.ToString() + "," + dSickBalance.ToString() + ", 7)";
                                DbConn.ExecuteNonQuery(xSQL, false);
                            }
                        }

                        // With year-to-date printing off, YTD_AMT is zeroed on every PAYSLIP_CYB
                        // row, not just this employee's.
                        if (!gParam.PrintYTDAmt)
                            DbConn.ExecuteNonQuery("UPDATE PAYSLIP_CYB SET YTD_AMT=0", false);
                    }
                    else
                    {
                        // Checking layout. USERID holds 'LEFT' or 'RIGHT' to pick the column, and
                        // the first line is the absolute sum of the positive allowances.
                        xSQL = "INSERT INTO PAYSLIP_CYB(USERID, PERIOD, EMP_NO, [DESC], CUR_AMT) SELECT 'LEFT', P_HTRX.PERIOD, P_HTRX.EMPCODE, 'Total Allowance', ABS(ISNULL(SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @" ), 0)) FROM P_HTRX P_HTRX WHERE P_HTRX.PERIOD = '" + LPeriodYear + LPeriodMonth + @"' " + GetCompanyQuery("P_HTRX") + "AND " + gParam.cCycles + " AND P_HTRX.EMPCODE='" + rEmployee["EMP_NO"].ToString().Trim() + @"' AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) AND P_HTRX.TRANSTYPE = 'ALLOW' ";
                        xSQL = xSQL + "AND " + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @" > 0 ";
                        xSQL += "GROUP BY P_HTRX.PERIOD, P_HTRX.EMPCODE ";
                        DbConn.ExecuteNonQuery(xSQL, false);

                        // Nett, gross and employee CPF with year-to-date sums. For companies other
                        // than the one tested, the sums span the period list and also match the
                        // row's cycle, so each cycle gets its own line.
                        xSQL = @"SELECT 'USER', P_HTRX.PERIOD, P_HTRX.EMPCODE, P_HTRX.PAYCODE, SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @") AS AMT_EE, SUM(" + Query.Decrypt("P_HTRX.AMT_ER", EPayrollSession.IsEncrypt) + @") AS AMT_ER, (SELECT SUM(" + Query.Decrypt("X.AMT_EE", EPayrollSession.IsEncrypt) + @" ) FROM P_HTRX X WHERE X.TRANSTYPE = P_HTRX.TRANSTYPE AND X.PAYCODE = P_HTRX.PAYCODE ";
                        if (gParam.SUserCompany == "TORMENEX")
                        {
                            xSQL = xSQL + @"AND X.PERIOD = P_HTRX.PERIOD ";
                        }
                        else
                        {
                            xSQL = xSQL + "AND X.PERIOD IN(" + sPeriodStatement + ") AND X.CYCLE = P_HTRX.CYCLE ";
                        }
                        xSQL = xSQL + @"AND X.EMPCODE = P_HTRX.EMPCODE AND (X.TRIAL_RUN <> 'T' OR X.TRIAL_RUN IS NULL)) AS YTD_AMT_EE, (SELECT SUM(" + Query.Decrypt("X.AMT_ER", EPayrollSession.IsEncrypt) + @" ) FROM P_HTRX X WHERE X.TRANSTYPE = P_HTRX.TRANSTYPE AND X.PAYCODE = P_HTRX.PAYCODE ";
                        if (gParam.SUserCompany == "TORMENEX")
                        {
                            xSQL = xSQL + @"AND X.PERIOD = P_HTRX.PERIOD ";
                        }
                        else
                        {
                            xSQL = xSQL + "AND X.PERIOD IN(" + sPeriodStatement + ") AND X.CYCLE = P_HTRX.CYCLE ";
                        }
                        xSQL = xSQL + @"AND X.EMPCODE = P_HTRX.EMPCODE AND (X.TRIAL_RUN <> 'T' OR X.TRIAL_RUN IS NULL)) AS YTD_AMT_ER FROM P_HTRX P_HTRX WHERE P_HTRX.TRANSTYPE = 'WAGES' AND P_HTRX.PAYCODE IN('NETT_WAGE','GROSS_WAGE','CPFEMP') AND P_HTRX.PERIOD = '" + LPeriodYear + LPeriodMonth + @"' " + GetCompanyQuery("P_HTRX") + "AND " + gParam.cCycles + " AND P_HTRX.EMPCODE='" + rEmployee["EMP_NO"].ToString().Trim() + @"' AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) GROUP BY P_HTRX.PAYCODE, P_HTRX.PERIOD, P_HTRX.CYCLE, P_HTRX.EMPCODE, P_HTRX.TRANSTYPE";
                        IsFound = DbConn.OpenTable(xSQL, "dtPaySlipYTD");
                        if (IsFound == true)
                        {
                            foreach (DataRow rPaySlipYTD in DbConn.dbDataSet.Tables["dtPaySlipYTD"].Rows)
                            {
                                xSQL = "INSERT INTO PAYSLIP_CYB(USERID, PERIOD, EMP_NO, [DESC], CUR_AMT, YTD_AMT) VALUES(";
                                // CPFEMP goes to the right column as "CPF Employer" with employer
                                // figures. Nett and gross go to the left column.
                                if (rPaySlipYTD["PAYCODE"].ToString().Trim() == "CPFEMP")
                                {
                                    xSQL = xSQL + "'RIGHT', '" + LPeriodYear + LPeriodMonth + "', '" + rEmployee["EMP_NO"].ToString().Trim() + "', ";
                                    xSQL = xSQL + "'CPF Employer', " + rPaySlipYTD["AMT_ER"].ToString() + ", " + rPaySlipYTD["YTD_AMT_ER"].ToString() + ")";
                                    DbConn.ExecuteNonQuery(xSQL, false);
                                }
                                else
                                {
                                    xSQL = xSQL + "'LEFT', '" + LPeriodYear + LPeriodMonth + "', '" + rEmployee["EMP_NO"].ToString().Trim() + "', ";
                                    if (rPaySlipYTD["PAYCODE"].ToString().Trim() == "NETT_WAGE")
                                        xSQL = xSQL + "'Nett Pay', ";
                                    else if (rPaySlipYTD["PAYCODE"].ToString().Trim() == "GROSS_WAGE")
                                        xSQL = xSQL + "'Gross Wage', ";

                                    xSQL = xSQL + rPaySlipYTD["AMT_EE"].ToString() + ", " + rPaySlipYTD["YTD_AMT_EE"].ToString() + ")";
                                    DbConn.ExecuteNonQuery(xSQL, false);
                                }
                            }
                        }
                        // Groups this period's allowances by the fund flag in ALLOWNCE for the
                        // same year, taking the absolute value of each group's net. For example,
                        // +500 and −200 in group O give 300.
                        xSQL = "SELECT ALLOWNCE.IS_FUND, ABS(ISNULL(SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @"), 0)) AS AMT_EE FROM P_HTRX P_HTRX, ALLOWNCE ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE=P_HTRX.PAYCODE AND ALLOWNCE.[YEAR] = '" + LPeriodYear + "' AND P_HTRX.PERIOD = '" + LPeriodYear + LPeriodMonth + @"' " + GetCompanyQuery("P_HTRX") + "AND " + gParam.cCycles + " AND P_HTRX.EMPCODE='" + rEmployee["EMP_NO"].ToString().Trim() + @"' AND P_HTRX.TRANSTYPE='ALLOW' AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) GROUP BY ALLOWNCE.IS_FUND";
                        IsFound = DbConn.OpenTable(xSQL, "dtCPFWages");
                        if (IsFound == true)
                        {
                            double decTotCPFWage = 0.0;
                            foreach (DataRow rCPF in DbConn.dbDataSet.Tables["dtCPFWages"].Rows)
                            {
                                xSQL = "INSERT INTO PAYSLIP_CYB(USERID, PERIOD, EMP_NO, [DESC], CUR_AMT) VALUES('LEFT', '" + LPeriodYear + LPeriodMonth + "', '" + rEmployee["EMP_NO"].ToString().Trim() + "', ";
                                // O and A groups add to the CPF wage total and get their own
                                // lines. N gets a line but is left out of the total, and any other
                                // flag writes nothing.
                                if (rCPF["IS_FUND"].ToString().Trim() == "O")
                                {
                                    decTotCPFWage = decTotCPFWage + Convert.ToDouble(rCPF["AMT_EE"]);
                                    xSQL = xSQL + "'Ordinary CPF Wage', " + rCPF["AMT_EE"].ToString() + ")";
                                    DbConn.ExecuteNonQuery(xSQL, false);
                                }
                                else if (rCPF["IS_FUND"].ToString().Trim() == "A")
                                {
                                    decTotCPFWage = decTotCPFWage + Convert.ToDouble(rCPF["AMT_EE"]);
                                    xSQL = xSQL + "'Additional CPF Wage', " + rCPF["AMT_EE"].ToString() + ")";
                                    DbConn.ExecuteNonQuery(xSQL, false);
                                }
                                else if (rCPF["IS_FUND"].ToString().Trim() == "N")
                                {
                                    xSQL = xSQL + "'Non CPF Wage', " + rCPF["AMT_EE"].ToString() + ")";
                                    DbConn.ExecuteNonQuery(xSQL, false);
                                }

                            }
                            // The total is formatted with one decimal, for example 2500 + 300
                            // giving "2800.0".
                            xSQL = "INSERT INTO PAYSLIP_CYB(USERID, PERIOD, EMP_NO, [DESC], CUR_AMT) VALUES('LEFT', '" + LPeriodYear + LPeriodMonth + "', '" + rEmployee["EMP_NO"].ToString().Trim() + "', ";
                            xSQL = xSQL + "'Total CPF Wage ( O + A )', " + decTotCPFWage.ToString("##0.0") + ")";
                            DbConn.ExecuteNonQuery(xSQL, false);
                        }

                        // The right column's total deduction is the absolute sum of the negative
                        // allowances.
                        xSQL = "INSERT INTO PAYSLIP_CYB(USERID, PERIOD, EMP_NO, [DESC], CUR_AMT) SELECT 'RIGHT', P_HTRX.PERIOD, P_HTRX.EMPCODE, 'Total Deduction', ABS(ISNULL(SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @"), 0)) FROM P_HTRX P_HTRX WHERE P_HTRX.PERIOD = '" + LPeriodYear + LPeriodMonth + @"' " + GetCompanyQuery("P_HTRX") + "AND " + gParam.cCycles + " AND P_HTRX.EMPCODE='" + rEmployee["EMP_NO"].ToString().Trim() + @"' AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) AND P_HTRX.TRANSTYPE='ALLOW' ";
                        xSQL = xSQL + "AND " + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @" < 0 ";
                        xSQL += "GROUP BY P_HTRX.PERIOD, P_HTRX.EMPCODE ";
                        DbConn.ExecuteNonQuery(xSQL, false);

                        // SDF and FWL amounts are listed on the right, using the paycode itself as
                        // the description.
                        xSQL = "SELECT 'RIGHT', P_HTRX.PERIOD, P_HTRX.EMPCODE, P_HTRX.PAYCODE, ABS(ISNULL(SUM(" + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + @" ), 0)) AS AMT_EE FROM P_HTRX P_HTRX WHERE P_HTRX.PERIOD = '" + LPeriodYear + LPeriodMonth + @"' " + GetCompanyQuery("P_HTRX") + "AND " + gParam.cCycles + " AND P_HTRX.EMPCODE='" + rEmployee["EMP_NO"].ToString().Trim() + @"' AND P_HTRX.TRANSTYPE='WAGES' AND P_HTRX.PAYCODE IN('SDF', 'FWL') AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) GROUP BY P_HTRX.PERIOD, P_HTRX.EMPCODE, P_HTRX.PAYCODE ";
                        IsFound = DbConn.OpenTable(xSQL, "dtSDFFWL");
                        if (IsFound == true)
                        {
                            foreach (DataRow rSDFFWL in DbConn.dbDataSet.Tables["dtSDFFWL"].Rows)
                            {
                                xSQL = "INSERT INTO PAYSLIP_CYB(USERID, PERIOD, EMP_NO, [DESC], CUR_AMT) VALUES('RIGHT', '" + LPeriodYear + LPeriodMonth + "', '" + rEmployee["EMP_NO"].ToString().Trim() + "', '" + rSDFFWL["PAYCODE"].ToString().Trim() + "', " + rSDFFWL["AMT_EE"].ToString() + ")";
                                DbConn.ExecuteNonQuery(xSQL, false);
                            }
                        }
                    }

                    // Payment mode for the employee, taken from bank transactions joined to the
                    // BASIC P_HTRX rows of the same cycle and period.
                    string sPaymentType = string.Empty;

                    // CASH, CHEQ and TT keep their own BANK_ID, and other banks get the employee's
                    // branch appended. Prefixing "B." to gParam.cCycles needs the clause to begin
                    // with the column name, so that it becomes B.CYCLE.
                    xSQL = @"SELECT DISTINCT B.BANK_AC_NO,
 CASE B.BANK_ID
 WHEN 'CASH' THEN B.BANK_ID
 WHEN 'CHEQ' THEN B.BANK_ID
 WHEN 'TT' THEN B.BANK_ID
 ELSE
 RTRIM(B.BANK_ID)+(SELECT BANK_BRANCH FROM EMP_BNK EB WHERE EB.BANK_ID=B.BANK_ID AND EB.EMP_NO=P_HTRX.EMPCODE AND EB.TRANSACTIONID=B.TRXID)
 END AS BANK_ID,
 ISNULL(SUM(" + Query.Decrypt("TRAN_AMT", EPayrollSession.IsEncrypt) + @" ), 0) AS AMT 
 FROM BANKTRX B , P_HTRX 
 WHERE B.PERIOD = '" + LPeriodYear + LPeriodMonth + @"' 
 AND P_HTRX.CYCLE=B.CYCLE AND P_HTRX.PERIOD=B.PERIOD 
 AND P_HTRX.TRIAL_RUN <> 'T' AND PAYCODE='BASIC' 
 AND P_HTRX.EMPCODE=B.EMP_NO 
 AND B." + gParam.cCycles + @" 
 AND B.EMP_NO='" + rEmployee["EMP_NO"].ToString().Trim() + @"' 
 GROUP BY B.BANK_AC_NO, B.BANK_ID,P_HTRX.EMPCODE,B.TRXID";
                    DbConn.OpenTable(xSQL, "dtEmpTrx");
                    // Every transaction with a positive amount becomes a TMP_BANK_RPT line. Single
                    // quotes in the employee name are doubled so they do not end the SQL string.
                    foreach (DataRow rEmpTrx in DbConn.dbDataSet.Tables["dtEmpTrx"].Rows)
                    {
                        if (rEmpTrx["BANK_ID"].ToString().Trim() == "CHEQ" && Convert.ToDouble(rEmpTrx["AMT"]) > 0)
                        {
                            DbConn.ExecuteNonQuery("INSERT INTO TMP_BANK_RPT VALUES('" + rEmployee["EMP_NO"].ToString().Trim() + "','" + rEmployee["EMP_NAME"].ToString().Trim().Replace("'", "''") + "','','CHEQ'," + rEmpTrx["AMT"].ToString() + ")", false);
                            // Bank outranks cash, and cash outranks cheque. Cheque then bank ends
                            // as "Bank", while cash then cheque stays "Cash". Any bank ID other
                            // than CHEQ and CASH, including TT, counts as "Bank" and keeps its
                            // account number.
                            if (sPaymentType != "Bank")
                            {
                                if (sPaymentType != "Cash")
                                {
                                    sPaymentType = "Cheque";
                                }
                            }
                        }

                        if (rEmpTrx["BANK_ID"].ToString().Trim() == "CASH" && Convert.ToDouble(rEmpTrx["AMT"]) > 0)
                        {
                            DbConn.ExecuteNonQuery("INSERT INTO TMP_BANK_RPT VALUES('" + rEmployee["EMP_NO"].ToString().Trim() + "','" + rEmployee["EMP_NAME"].ToString().Trim().Replace("'", "''") + "','','CASH'," + rEmpTrx["AMT"].ToString() + ")", false);
                            if (sPaymentType != "Bank")
                            {
                                sPaymentType = "Cash";
                            }
                        }

                        if (rEmpTrx["BANK_ID"].ToString().Trim() != "CHEQ" && rEmpTrx["BANK_ID"].ToString().Trim() != "CASH" && Convert.ToDouble(rEmpTrx["AMT"]) > 0)
                        {
                            DbConn.ExecuteNonQuery("INSERT INTO TMP_BANK_RPT VALUES('" + rEmployee["EMP_NO"].ToString().Trim() + "','" + rEmployee["EMP_NAME"].ToString().Trim().Replace("'", "''") + "','" + rEmpTrx["BANK_AC_NO"].ToString().Trim() + "','" + rEmpTrx["BANK_ID"].ToString().Trim() + "'," + rEmpTrx["AMT"].ToString() + ")", false);
                            sPaymentType = "Bank";
                        }
                    }
                    // No mode row is written when the employee had no positive transaction.
                    if (sPaymentType.Trim() != "") DbConn.ExecuteNonQuery("INSERT INTO PAYSLIP_PAYMENTMODE VALUES('" + rEmployee["EMP_NO"].ToString().Trim() + "','" + sPaymentType + "')", false);
                }
            }

            // After all employees, the page size is set once more and handed to
            // PayslipSetPagingRecords on DbConn's SQL connection.
            if (!gParam.PrintChecking)
            {
                if (gParam.SUserCompany == "TORMENEX")
                {
                    if (gParam.PrintDotMatrix)
                        DetailRecordsPerPage = 10;
                    else
                        DetailRecordsPerPage = 15;
                }
                else
                {
                    DetailRecordsPerPage = gParam != null && !string.IsNullOrEmpty(gParam.PrintSize) && gParam.PrintSize.Trim() == "4.0" ? 10 : 10;
                }

                SqlCommand dbCmdCrys = new SqlCommand("PayslipSetPagingRecords", DbConn.GetDbConnObj<SqlConnection>());
                dbCmdCrys.CommandType = System.Data.CommandType.StoredProcedure;
                dbCmdCrys.Parameters.Add(new SqlParameter("@NoOfRecords", DetailRecordsPerPage));
                // CommandTimeout 0 lets the procedure run with no time limit.
                dbCmdCrys.CommandTimeout = 0;
                dbCmdCrys.ExecuteNonQuery();
            }

            if (!gParam.PrintChecking && gParam.SUserCompany == "TORMENEX")
            {
                xSQL = @"UPDATE PAYSLIP SET DESC2=ALLOWNCE.[DESC] FROM ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE=PAYSLIP.DESC2 AND ALLOWNCE.[YEAR]='" + LPeriodYear + @"' AND PAYSLIP.DESC2 NOT IN('CDAC','MOSQ','EUCF','SINDA')";

            }
            else
            {
                xSQL = @"UPDATE PAYSLIP SET DESC2=ALLOWNCE.[DESC] FROM ALLOWNCE WHERE ALLOWNCE.ALLOW_CODE=PAYSLIP.DESC2 AND ALLOWNCE.[YEAR]='" + LPeriodYear + @"' AND PAYSLIP.DESC2 NOT IN('CDAC','MOSQ','EUCF','SINDA')";
            }
            // Swaps allowance codes in DESC2 for their ALLOWNCE description for the year. The
            // codes CDAC, MOSQ, EUCF and SINDA are left as codes.
            DbConn.ExecuteNonQuery(xSQL, false);


            // Rows with a left-hand description but no right-hand amount get AMT2 = 0. Blank
            // padding rows, whose DESC1 is '', keep NULL.
            xSQL = "UPDATE PAYSLIP SET AMT2=0 WHERE DESC1<>'' AND AMT2 IS NULL";
            DbConn.ExecuteNonQuery(xSQL, false);

            // Drops any bank-report line whose amount is zero before the report reads the table.
            xSQL = @"DELETE FROM TMP_BANK_RPT WHERE AMOUNT=0;";
            DbConn.ExecuteNonQuery(xSQL, false);
        }
    }
}
