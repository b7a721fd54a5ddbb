/*
 * Reads and writes payroll data for multi-currency processing: settlement bank accounts, a staging
 * table of per-employee transfer amounts, the row sets that make up a printed payslip, and inputs
 * for a multi-currency pivot report. Each method builds a SQL Server batch as a string, runs it
 * through the DbConnect it is given, and returns a DataTable, a dictionary or nothing; the class
 * keeps no state of its own. Values from the caller's param dictionary are used in two ways: some
 * are bound as named parameters, and others (employee lists, cycle lists, WHERE fragments, sort
 * columns) are pasted into the SQL text, so list values must arrive already joined with "','".
 * Several payslip methods add dbconn.ParamSyntax-prefixed keys to param for the call and remove
 * them afterwards. PaySlip_Process_NonZeroPay rewrites EmpList, so the order in which a caller
 * runs these methods on one dictionary changes what the later ones return.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Has no fields; every result depends only on the DbConnect, the dictionary or list passed in,
    /// and the database.
    /// </summary>
    public class MultiCurrencyDAL
    {
        /// <summary>
        /// Lists the settlement accounts of one company in one country, with a padded label column
        /// and a pipe-joined value column. CompanyCode and Country are bound from param, and
        /// param["Query"] is also read while the string is built, so that key must exist with a
        /// non-null value or the call throws before any SQL runs. The inner join to BankMaster
        /// matches both bank id and branch, so a settlement row whose bank and branch pair is
        /// absent from BankMaster is not returned.
        /// </summary>
        public DataTable Settlement_GetBy_CompanyCode(DbConnect dbconn, Dictionary<string, object> param)
        {

            // @maxLength is the longest trimmed BankCode across all of the company's settlement
            // rows in every country, measured by DATALENGTH, which counts bytes. LEFT(BankCode +
            // ten spaces, @maxLength) pads shorter codes to that width: with codes AB and ABCD,
            // @maxLength is 4 and AB gives 'AB   [name]'. A blank or null bank name shows as N/A.
            // DataValueField joins seven fields with '|'. Under SQL Server's default null
            // concatenation one null field makes the whole value NULL, and anything splitting it
            // on '|' must follow the field order shown.
            string sql_SELECT =
@"SET NOCOUNT ON;

DECLARE @maxLength INT;
SELECT @maxLength = MAX(DATALENGTH(RTRIM(BankCode))) FROM dbo.Settlement WHERE CompanyCode = @CompanyCode;

SELECT
    dbo.Settlement.AutoID, dbo.Settlement.Country, dbo.Settlement.CompanyCode, BankCode, dbo.BankMaster.BANK_BRANCH, RTRIM(dbo.BankMaster.BankName) AS BankName, SettlementAcNo, CurrencyCode, SwiftCode, BankAddress,
    LEFT(BankCode + '          ', @maxLength) + ' [' + ISNULL(NULLIF(RTRIM(dbo.BankMaster.BankName), ''), 'N/A') + ']' AS BankCode_BankName,
    RTRIM(BankCode) + '|' + RTRIM(dbo.BankMaster.BankName) + '|' + RTRIM(SettlementAcNo) + '|' + RTRIM(BankAddress) + '|' + RTRIM(BANK_BRANCH) + '|' + CurrencyCode + '|' + SwiftCode AS DataValueField
FROM
    dbo.Settlement
    --INNER JOIN dbo.EMPLOYEE ON dbo.Settlement.CompanyCode = EMPLOYEE.COMPANY_CODE
    INNER JOIN dbo.BankMaster ON dbo.Settlement.BankCode = dbo.BankMaster.BANK_ID AND dbo.Settlement.BankBranch = dbo.BankMaster.BANK_BRANCH
WHERE
    dbo.Settlement.Country = @Country AND dbo.Settlement.CompanyCode = @CompanyCode
    --" + param["Query"].ToString() + @"

SET NOCOUNT OFF;";

            DataTable dt = new DataTable();

            // The same param dictionary supplies @CompanyCode and @Country; no keys are added to
            // or removed from it here.
            dbconn.FillTable(sql_SELECT, false, ref dt, param);

            return dt;
        }

        /// <summary>
        /// Does the same company and country lookup, cut to one row per distinct bank and branch.
        /// AutoID, account number, currency, SWIFT code and address are left out, and DISTINCT
        /// collapses accounts that share a bank and branch, so two accounts at one branch give one
        /// row. DataValueField here has three '|' parts (code, name, branch), unlike the seven-part
        /// value of Settlement_GetBy_CompanyCode, so code that splits the two values cannot share
        /// one parser. No Query key is read.
        /// </summary>
        public DataTable Settlement_GetBy_CompanyCodeForTTPayment(DbConnect dbconn, Dictionary<string, object> param)
        {

            string sql_SELECT = 
@"SET NOCOUNT ON;

DECLARE @maxLength INT;
SELECT @maxLength = MAX(DATALENGTH(RTRIM(BankCode))) FROM dbo.Settlement WHERE CompanyCode = @CompanyCode;

SELECT DISTINCT 
    dbo.Settlement.Country, dbo.Settlement.CompanyCode, BankCode, dbo.BankMaster.BANK_BRANCH, RTRIM(dbo.BankMaster.BankName) AS BankName, 
    LEFT(BankCode + '          ', @maxLength) + ' [' + ISNULL(NULLIF(RTRIM(dbo.BankMaster.BankName), ''), 'N/A') + ']' AS BankCode_BankName,
    RTRIM(BankCode) + '|' + RTRIM(dbo.BankMaster.BankName) + '|' + RTRIM(BANK_BRANCH)  AS DataValueField
FROM
    dbo.Settlement
    --INNER JOIN dbo.EMPLOYEE ON dbo.Settlement.CompanyCode = EMPLOYEE.COMPANY_CODE
    INNER JOIN dbo.BankMaster ON dbo.Settlement.BankCode = dbo.BankMaster.BANK_ID AND dbo.Settlement.BankBranch = dbo.BankMaster.BANK_BRANCH
WHERE
    dbo.Settlement.Country = @Country AND dbo.Settlement.CompanyCode = @CompanyCode
SET NOCOUNT OFF;";

            DataTable dt = new DataTable();

            // The padding and N/A rules repeat those of Settlement_GetBy_CompanyCode, so the two
            // labels stay alike only if both are edited together.
            dbconn.FillTable(sql_SELECT, false, ref dt, param);

            return dt;
        }

        /// <summary>
        /// Adds one settlement account from eight bound values. AutoID is not in the column list,
        /// so its value comes from the table; Update and Delete later find the row by that AutoID
        /// as read back through Settlement_GetBy_CompanyCode. Nothing here looks for an existing
        /// row with the same bank and branch, so two calls with the same values leave two rows,
        /// which Settlement_GetBy_CompanyCodeForTTPayment then folds into one.
        /// </summary>
        public void Settlement_Save(DbConnect dbconn, Dictionary<string, object> param)
        {

            string sql_INSERT =
@"SET NOCOUNT ON;

INSERT INTO [dbo].[Settlement]
    (Country, CompanyCode, BankCode, BankBranch, SettlementAcNo, CurrencyCode, SwiftCode, BankAddress)
VALUES
    (@Country, @CompanyCode, @BankCode, @BankBranch, @SettlementAcNo, @CurrencyCode, @SwiftCode, @BankAddress);

SET NOCOUNT OFF;";

            dbconn.ExecuteNonQuery(sql_INSERT, false, param);
        }
        
        public void Settlement_Update(DbConnect dbconn, Dictionary<string, object> param)
        {

            string sql_UPDATE =
@"SET NOCOUNT ON;

UPDATE
    [dbo].[Settlement]
SET
    SettlementAcNo = @SettlementAcNo, CurrencyCode = @CurrencyCode, SwiftCode = @SwiftCode, BankAddress = @BankAddress
WHERE
    AutoID=@AutoID ;

SET NOCOUNT OFF;";

            dbconn.ExecuteNonQuery(sql_UPDATE, false, param);
        }

        public void Settlement_Delete(DbConnect dbconn, Dictionary<string, object> param)
        {

            string sql_DELETE =
@"SET NOCOUNT ON;

DELETE
    [dbo].[Settlement]
WHERE
    AutoID=@AutoID ;

SET NOCOUNT OFF;";

            dbconn.ExecuteNonQuery(sql_DELETE, false, param);
        }

        /// <summary>
        /// Lists the staged transfer amounts per employee for one company, either for every bank
        /// (BankId "ALL") or for one bank. The join matches EMP_BNK.TRANSACTIONID to
        /// EMP_BKDS.MNY1000, so rows appear only for amounts written by
        /// TTPaymentReport_EMP_BKDS_Save since the last TTPaymentReport_EMP_BKDS_Delete, and only
        /// amounts above zero. BankId, OrderBy and CompanyCode must all be present in param.
        /// </summary>
        public DataTable TTPaymentReport_Get(DbConnect dbconn, Dictionary<string, object> param)
        {

            string sql_SELECT = string.Empty;

            // The ALL test trims but is case-sensitive, so "all" falls through to the single-bank
            // branch and is bound as @BankId.
            if (param["BankId"].ToString().Trim() == "ALL")
            {
                sql_SELECT =
@"SET NOCOUNT ON;

SELECT
    EMP_BNK.*,
    RTRIM(EMPLOYEE.EMP_NO) AS EMP_NO,
    RTRIM(EMPLOYEE.EMP_NAME) AS EMP_NAME,
    EMPLOYEE.DEPARTMENT_CODE,
    EMPLOYEE.COST_CENTRE_CODE,
    EMPLOYEE.CATEGORY_CODE,
    EMPLOYEE.COMPANY_CODE,
    EMP_BKDS.CURR_CODE AS CURRENCY_CODE,
    EMPLOYEE.SECTION_CODE,
    EMPLOYEE.DIVISION_CODE,
    EMPLOYEE.OCCUPATION_CODE,
    EMP_BKDS.AMOUNT AS BANKAMOUNT
FROM
    EMPLOYEE
    INNER JOIN EMP_BNK ON EMPLOYEE.EMP_NO = EMP_BNK.EMP_NO
    INNER JOIN EMP_BKDS ON EMPLOYEE.EMP_NO = EMP_BKDS.EMPCODE
WHERE
    EMPLOYEE.COMPANYCODE = @CompanyCode AND
    EMP_BNK.TRANSACTIONID = EMP_BKDS.MNY1000 AND
    EMP_BKDS.AMOUNT >0 
";

                // With every bank in one list, rows are grouped by currency first and then ordered
                // by employee number or name. An OrderBy other than EMP_NO or EMP_NAME adds no
                // ORDER BY, which leaves the row order to the server.
                if (param["OrderBy"].ToString().Trim() == "EMP_NO")
                    sql_SELECT += "    ORDER BY EMP_BKDS.CURR_CODE,EMPLOYEE.EMP_NO \n";

                else if (param["OrderBy"].ToString().Trim() == "EMP_NAME")
                    sql_SELECT += "    ORDER BY EMP_BKDS.CURR_CODE,EMPLOYEE.EMP_NAME \n";

                // Appended after the optional ORDER BY, so the ORDER BY stays part of the SELECT
                // statement.
                sql_SELECT += "SET NOCOUNT OFF;";

            }
            else
            {
                // Same query as the ALL branch, with an added EMP_BNK.BANK_ID = @BankId filter.
                sql_SELECT =
@"SET NOCOUNT ON;

SELECT
    EMP_BNK.*,
    RTRIM(EMPLOYEE.EMP_NO) AS EMP_NO,
    RTRIM(EMPLOYEE.EMP_NAME) AS EMP_NAME,
    EMPLOYEE.DEPARTMENT_CODE,
    EMPLOYEE.COST_CENTRE_CODE,
    EMPLOYEE.CATEGORY_CODE,
    EMPLOYEE.COMPANY_CODE,
    EMP_BKDS.CURR_CODE AS CURRENCY_CODE,
    EMPLOYEE.SECTION_CODE,
    EMPLOYEE.DIVISION_CODE,
    EMPLOYEE.OCCUPATION_CODE,
    EMP_BKDS.AMOUNT AS BANKAMOUNT
FROM
    EMPLOYEE
    INNER JOIN EMP_BNK ON EMPLOYEE.EMP_NO = EMP_BNK.EMP_NO
    INNER JOIN EMP_BKDS ON EMPLOYEE.EMP_NO = EMP_BKDS.EMPCODE
WHERE
    EMPLOYEE.COMPANYCODE = @CompanyCode AND
    EMP_BNK.TRANSACTIONID = EMP_BKDS.MNY1000 AND
    EMP_BKDS.AMOUNT >0 AND
    EMP_BNK.BANK_ID = @BankId 
";
                // Here the ORDER BY has no currency key, so rows of different currencies
                // interleave by employee number or name. As in the ALL branch, any other OrderBy
                // value leaves the order unspecified.
                if (param["OrderBy"].ToString().Trim() == "EMP_NO")
                    sql_SELECT += "    ORDER BY EMPLOYEE.EMP_NO \n";

                else if (param["OrderBy"].ToString().Trim() == "EMP_NAME")
                    sql_SELECT += "    ORDER BY EMPLOYEE.EMP_NAME \n";

                sql_SELECT += "SET NOCOUNT OFF;";
            }

            DataTable dt = new DataTable();

            dbconn.FillTable(sql_SELECT, false, ref dt, param);

            return dt;
        }

        public DataTable TTPaymentReport_QueryEmpTrx(DbConnect dbconn, Dictionary<string, object> param)
        {
            string sql_SELECT = 
@"SET NOCOUNT ON;

SELECT
    EMPLOYEE.FCURR_CODE,
    BANKTRX.EMP_NO,
    BANKTRX.CURR_CODE,
    SUM(BANKTRX.BANK_AMT) AS NETT_WAGE,
    EMPLOYEE.EMP_NAME,
    BANKTRX.TRXID
FROM
    EMPLOYEE
    INNER JOIN EMPSERV ON EMPLOYEE.EMP_NO = EMPSERV.EMP_NO AND EMPSERV.PERIOD =  @Period 
    INNER JOIN BANKTRX ON EMPLOYEE.EMP_NO = BANKTRX.EMP_NO AND BANKTRX.PERIOD = @Period 
WHERE
    BANKTRX.PERIOD = @Period AND
    BANKTRX.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle))
" + param["QueryForTotalEPF"].ToString() + @"
GROUP BY
    EMPLOYEE.FCURR_CODE,
    BANKTRX.EMP_NO,
    EMPLOYEE.EMP_NAME,
    BANKTRX.TRXID,
    BANKTRX.CURR_CODE
ORDER BY
";
            // The ORDER BY keyword is already at the end of the text, so OrderBy must be EMP_NO or
            // EMP_NAME for the batch to parse. Each choice ends the statement with its own
            // semicolon.
            if (param["OrderBy"].ToString().Trim() == "EMP_NO")
                sql_SELECT += "    BANKTRX.EMP_NO;\n\n";

            else if (param["OrderBy"].ToString().Trim() == "EMP_NAME")
                sql_SELECT += "    EMPLOYEE.EMP_NAME;\n\n";

            sql_SELECT += "SET NOCOUNT OFF;";

            DataTable dt = new DataTable();

            dbconn.FillTable(sql_SELECT, false, ref dt, param);

            return dt;
        }

        public DataTable TTPaymentReport_QueryTrx(DbConnect dbconn, Dictionary<string, object> param)
        {

            // The QueryForTotalEPF filter is reused with its EMPLOYEE columns renamed to P_HTRX
            // ones: "AND EMPLOYEE.EMP_NO IN ('A')" becomes "AND P_HTRX.EMPCODE IN ('A')".
            // String.Replace is ordinal and case-sensitive, so a reference with different casing
            // is left as written and still resolves against the joined EMPLOYEE table.
            string sql_TRIAL_RUN_ = 
@"SET NOCOUNT ON;

SELECT
    RTRIM(EMPCODE) AS EMPCODE, GROSS_WAGE, TOTAL_ALLOWANCE, TOTAL_DEDUCTION
FROM
    (
      SELECT EMPCODE, PAYCODE, AMT_EE
      FROM (SELECT P_HTRX.EMPCODE, P_HTRX.PAYCODE, P_HTRX.AMT_EE FROM EMPLOYEE INNER JOIN dbo.P_HTRX ON EMPLOYEE.EMP_NO= P_HTRX.EMPCODE WHERE P_HTRX.PERIOD = @Period AND P_HTRX.CYCLE IN (SELECT * FROM dbo.GetCycle(@Cycle)) " + param["QueryForTotalEPF"].ToString().Replace("EMPLOYEE.EMP_NO", "P_HTRX.EMPCODE").Replace("EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY") + @") AS TBL
    ) D
    PIVOT
    (
      SUM(AMT_EE)
      FOR PAYCODE IN (GROSS_WAGE, TOTAL_ALLOWANCE, TOTAL_DEDUCTION)
    ) PIV;

SET NOCOUNT OFF;";

            DataTable dt = new DataTable();

            dbconn.FillTable(sql_TRIAL_RUN_, false, ref dt, param);

            return dt;
        }

        /// <summary>
        /// Stages one amount for an employee in EMP_BKDS. MNY1000 is the key that
        /// TTPaymentReport_Get matches to EMP_BNK.TRANSACTIONID, and BANK_BRANCH is always written
        /// as an empty string. Rows with an AMOUNT of zero or below are stored but never listed by
        /// that report.
        /// </summary>
        public void TTPaymentReport_EMP_BKDS_Save(DbConnect dbconn, Dictionary<string, object> param)
        {

            string sql_INSERT =
@"SET NOCOUNT ON;

INSERT INTO [dbo].[EMP_BKDS]
    (MNY1000, EMPCODE, CURR_CODE, AMOUNT, BANK_BRANCH)
VALUES
    (@MNY1000, @EMPCODE, @CURR_CODE, @AMOUNT, '');

SET NOCOUNT OFF;";

            dbconn.ExecuteNonQuery(sql_INSERT, false, param);
        }

        /// <summary>
        /// TRUNCATE empties all of EMP_BKDS, not only one company's or employee's rows; param is
        /// passed along but nothing in the SQL uses it, so staged amounts from any other run are
        /// lost as well. In SQL Server, TRUNCATE TABLE needs ALTER permission on the table, which
        /// is more than a DELETE needs.
        /// </summary>
        public void TTPaymentReport_EMP_BKDS_Delete(DbConnect dbconn, Dictionary<string, object> param)
        {

            string sql_UPDATE =
@"SET NOCOUNT ON;

TRUNCATE TABLE EMP_BKDS;

SET NOCOUNT OFF;";

            dbconn.ExecuteNonQuery(sql_UPDATE, false, param);
        }

        /// <summary>
        /// Returns the WAGES-type pay codes that PaySlip_Get keeps and that PaySlip_Get_YTD passes
        /// to its stored procedure: three codes for any input, and seven more, ten in all, when
        /// CustomizeCompany exactly equals the one customized value compared here. The comparison
        /// is ordinal, so other casing gets only the three. Each call builds a new list, so callers
        /// may change it freely.
        /// </summary>
        public List<string> PayCodeWagesIncluded(string CustomizeCompany = "")
        {
            var code = new List<string>() { "BASIC", "EPF_EMP", "SOCSO_EMP" };
            if (CustomizeCompany == "DORVOLOR")
                code.AddRange(new List<string> { "CPFEMP", "SINDA", "EUCF", "MOSQ", "CDAC", "SDF", "FWL" });
            return code;
        }

        /// <summary>
        /// Returns the seven extra codes joined with "','" and without outer quotes, e.g.
        /// CPFEMP','SINDA',…,'FWL; PaySlip_Get wraps the text in ('…') to form an IN list. These
        /// are the same seven codes that PayCodeWagesIncluded adds, held in a second literal, so a
        /// change to one list needs the same change in the other.
        /// </summary>
        public string DORVOLORSpecialPaycode
        {
            get
            {
               return string.Join("','", new string[]{ "CPFEMP", "SINDA", "EUCF", "MOSQ", "CDAC", "SDF", "FWL" });
            }
        }

        public System.Data.DataTable PaySlip_Get(DbConnect dbconn, Dictionary<string, object> param, string CustomizeCompany = "")
        {

            // WeekQuery limits PGRP_TRX, the transaction subquery and the PGRP_TRX join to a week
            // number. It is pasted into the SQL many times, so its text must stay a complete AND
            // clause.
            string WeekQuery = string.Empty;
            string companyCodeQ = string.Empty;
            // S_START_DATE and S_END_DATE print as dd-mm-yyyy (style 105). The hire date replaces
            // the start, and the termination date the end, only when that date falls in the login
            // period. Otherwise the pay group's PGRP_TRX date for the WeekQuery week is used,
            // falling back to week 1 when that date is NULL or equals cast(0 as datetime).
            // OT_START_DATE and OT_END_DATE first try the group's OT dates, then the dates of the
            // 'OT' pay group, then that same fallback.
            string PrintFullMth = string.Empty;
            // PrintCountry only shapes the ITEMTYPE column. When it does not contain MALAYSIA
            // (ordinal, case-sensitive), RESTDAY items look up IS_FUND in PPARA_RD; otherwise
            // RESTDAY items get a NULL ITEMTYPE. ITEMTYPE as a whole is NULL unless @PRINTCPFTYPE
            // is 'T'.
            string PrintCountry = param["Country"] != null ? param["Country"].ToString() : "";
            // PrintLocal is bound as @sqlParaPrintLocal. In EXCHANGE_RATE, time-based transaction
            // types and the listed summary codes get 1. Other items with PrintLocal 'T' take
            // EX_RATE from the EXRATE row whose EXCODE is the item's FCURR_CODE, whose CURR is SGD
            // and whose PERIOD is the login period, or 0 if there is none. Items without 'T' keep
            // the stored P_HTRX.EXCHANGE_RATE; both paths cast to DECIMAL(18,10).
            string PrintLocal = param["PrintLocal"] != null ? param["PrintLocal"].ToString() : "";
           
            // A single cycle from "1" to "5" selects that week: Cycles "3" gives AND WEEKNUMBER
            // IN('3'). Any other Cycles value, such as "M" or the joined list "E','M", selects
            // weeks '0' and '1'.
            if (param["Cycles"].ToString() == "1" || param["Cycles"].ToString() == "2" || param["Cycles"].ToString() == "3"||
                param["Cycles"].ToString() == "4" || param["Cycles"].ToString() == "5" )
            {
                WeekQuery = "AND WEEKNUMBER IN('" + param["Cycles"].ToString() + "')";
            }
            else
            {
                WeekQuery = "AND WEEKNUMBER IN('0','1')";
            }

            // PrintFullMth becomes "T" only when the cycle text holds both E and M, as in the
            // joined list "E','M", and is bound as @sqlParaFullMonth. For employees with
            // IS_SEMI_MTH 'T' and a full-month flag of 'F', @sqlParaPayCycle 'E' starts the
            // printed period the day after MID_DATE and 'M' ends it on MID_DATE. Contains is
            // ordinal, so lowercase letters do not count.
            if (param["Cycles"].ToString().Contains("E") && param["Cycles"].ToString().Contains("M"))
            {
                PrintFullMth = "T";
            }
            else
            {
                PrintFullMth = "F";
            }

            // CompanyCode "ALL" (after trimming) drops the company filter; any other value is
            // bound as @sqlParaCompanyCode and compared with EMPLOYEE.COMPANYCODE. The parameter
            // is added in both cases, so the key must be present even for ALL.
            if (param["CompanyCode"].ToString().Trim() != "ALL")
            {
                companyCodeQ = " AND dbo.EMPLOYEE.COMPANYCODE = @sqlParaCompanyCode ";
            }
            else
            {
                companyCodeQ = "";
            }

            // The batch joins EMPLOYEE to TRANS, an aggregated P_HTRX subquery, and to EMPSERV and
            // PGRP_TRX for the login period. Within TRANS, SPLT_SAME_ALW numbers the repeated rows
            // of one employee, type and code 1, 2, 3…, except for the listed contribution codes,
            // which stay at 1. With SumUpAllowance "FALSE" it joins the GROUP BY, so repeated
            // allowances print as separate lines; otherwise they sum into one line. SORT orders
            // the items of an employee: BASIC 10, positive allowances 70 before negative ones 80,
            // unmatched codes 9999. PrintZeroPay "TRUE" turns the EmpList IN into NOT IN.
            string rawPaySlipSQLCmd =
@"/*
PAYCODE Sequence is
BASIC, ALLOWANCE, EMPLOYEE EPF, EMPLOYEE SOCSO
*/

SET NOCOUNT ON;

SELECT
    CASE

 WHEN RTRIM(TRANS.PAYCODE) = 'BASIC' THEN 10
 WHEN RTRIM(TRANSTYPE) = 'NPL' OR TRANS.PAYCODE LIKE 'NPL%' THEN 20
 WHEN RTRIM(TRANSTYPE) = 'ABSENT' THEN 30
 WHEN RTRIM(TRANSTYPE) = 'OVERTIME' THEN 40
 WHEN RTRIM(TRANSTYPE) = 'SHIFT' THEN 50
 WHEN RTRIM(TRANSTYPE) = 'RESTDAY' THEN 60
 WHEN(RTRIM(TRANSTYPE) = 'ALLOW' AND AMT_EE > 0) THEN 70
 WHEN(RTRIM(TRANSTYPE) = 'ALLOW' AND AMT_EE < 0) THEN 80
 WHEN RTRIM(TRANS.PAYCODE) = 'EPF_EMP' THEN 90
 WHEN RTRIM(TRANS.PAYCODE) = 'EPF_SOCSO' THEN 100
 ELSE 9999    END AS SORT,
    RTRIM(ISNULL(TRANS.EMPCODE, '')) AS EMPCODE, RTRIM(ISNULL(dbo.EMPLOYEE.EMP_NAME, '')) AS EMP_NAME,
    CASE WHEN (NEW_IC = @NEW_IC OR NEW_IC IS NULL) THEN RTRIM(ISNULL(OLD_IC, '')) ELSE RTRIM(ISNULL(NEW_IC, '')) END AS NEW_IC, RTRIM(TRANS.PAYCODE) AS PAY_CODE , 
    CASE
        WHEN TRANS.PAYCODE = 'BASIC' THEN 'BASIC SALARY'
        WHEN TRANS.PAYCODE = 'EPF_EMP' THEN 'EMPLOYEE EPF" + (CustomizeCompany == "DORVOLOR" ? " AMOUNT" : "") + @"'
        WHEN TRANS.PAYCODE = 'CPFEMP' THEN 'EMPLOYEE CPF" + (CustomizeCompany == "DORVOLOR" ? " AMOUNT" : "") + @"'
        WHEN TRANS.PAYCODE = 'SOCSO_EMP' THEN 'EMPLOYEE SOCSO'
       WHEN ISNULL(TRANS.IS_NPITEM, 'F') = 'T' AND TRANSTYPE = 'ALLOW' " + (CustomizeCompany == "DORVOLOR" ? "AND TRANS.PAYCODE NOT IN('SRPA', 'SRPB')" : "") + @" THEN(SELECT RTRIM([DESC]) FROM dbo.ALLOWNCE WHERE[YEAR] = LEFT(LEFT(@sqlParaLoginPeriod, 4), 4) AND ALLOW_CODE = TRANS.PAYCODE)+'(' + CONVERT(VARCHAR, CAST(ISNULL(FAMOUNT_EE,0) AS DECIMAL(18, 2))) + ')'
        WHEN ISNULL(TRANS.IS_NPITEM, 'F')= 'T' " + (CustomizeCompany == "DORVOLOR" ? "AND TRANS.PAYCODE NOT IN('SRPA', 'SRPB')" : "") + @" THEN RTRIM(TRANS.PAYCODE) + '(' + CONVERT(VARCHAR, CAST(ISNULL(FAMOUNT_EE,0) AS DECIMAL(18, 2))) + ')' 
       WHEN TRANSTYPE = 'ALLOW' THEN (SELECT RTRIM([DESC]) FROM dbo.ALLOWNCE WHERE [YEAR] = LEFT(@sqlParaLoginPeriod, 4) AND ALLOW_CODE = TRANS.PAYCODE)
        ELSE RTRIM(TRANS.PAYCODE)
    END AS PAYCODE,
    RTRIM(TRANSTYPE) AS TRANSTYPE,
" +
(CustomizeCompany == "DORVOLOR" ?
" CASE WHEN PAYCODE NOT IN ('" + DORVOLORSpecialPaycode + "') THEN AMT_EE ELSE FAMOUNT_EE END AS AMT_EE,CASE WHEN PAYCODE NOT IN ('" + DORVOLORSpecialPaycode + "') THEN AMT_ER ELSE FAMOUNT_ER END AS AMT_ER,"
: "    AMT_EE,AMT_ER, ") +
@"CASE WHEN @PRINTCPFTYPE = 'T' THEN
                      CASE WHEN TRANS.PAYCODE = 'BASIC' THEN 'O'
                      WHEN TRANS.TRANSTYPE = 'OVERTIME' THEN(SELECT TOP 1 IS_FUND FROM PPARA_OT  
                                                        WHERE OT_DESC = TRANS.PAYCODE AND[PROFILECODE] = 'DEFAULT')
                      WHEN TRANS.TRANSTYPE = 'ALLOW' AND ISNULL(TRANS.GROUPCODE,'') <> '' THEN
                              (SELECT IS_FUND FROM ALLOWNCE A WHERE A.ALLOW_CODE = TRANS.GROUPCODE AND A.[YEAR] = TRANS.[YEAR])
                      WHEN TRANS.TRANSTYPE = 'ALLOW' AND ISNULL(TRANS.GROUPCODE,'')= '' THEN IS_FUND
                      " + (!PrintCountry.Contains("MALAYSIA") ? "WHEN TRANS.TRANSTYPE = 'RESTDAY' THEN (SELECT TOP 1 IS_FUND FROM PPARA_RD WHERE RESTDAY_FUND=TRANS.PAYCODE AND [PROFILECODE]='DEFAULT')": "")

                      + "WHEN TRANS.TRANSTYPE = 'SHIFT' THEN(SELECT TOP 1 IS_FUND FROM PPARA_SF WHERE SHIFT_DESC = TRANS.PAYCODE AND[PROFILECODE] = 'DEFAULT')" +
                    @"END END [ITEMTYPE], 
	EMPSERV.COMPANY AS COMPANYCODE, 
  (SELECT DISTINCT RTRIM(CompanyName)CompanyName FROM Companies WHERE Companies.CompanyCode = EMPSERV.COMPANY) as COMPANYNAME, 
  EMPSERV.DEPARTMENT AS DEPARTMENT_CODE, 
  ISNULL((SELECT RTRIM([DESC]) FROM dbo.CODE WHERE CATEGORY = 'DEP' AND CODE = EMPSERV.DEPARTMENT), 'N/A') AS DEPARTMENT, 
  EMPSERV.COST_CENTRE AS COST_CENTRE_CODE, 
  ISNULL((SELECT RTRIM([DESC]) FROM dbo.CODE WHERE CATEGORY = 'CST' AND CODE = EMPSERV.COST_CENTRE), 'N/A') AS COSTCENTER, 
  EMPSERV.OCCUPATION AS OCCUPATION_CODE, 
  (SELECT RTRIM([DESC]) FROM dbo.CODE WHERE CATEGORY = 'OCU' AND CODE = EMPSERV.OCCUPATION) AS OCCUPATION, 
  EMPSERV.CATEGORY AS CATEGORY_CODE, 
  (SELECT RTRIM([DESC]) FROM dbo.CODE WHERE CATEGORY = 'CAT' AND CODE = EMPSERV.CATEGORY) AS CATEGORY, 
	 CASE WHEN (TRANS.PAYCODE='BASIC' and LEFT(PAY_TYPE,1)='H') OR TRANSTYPE='OVERTIME' OR TRANSTYPE='NPL_HOUR' OR TRANS.PAYCODE IN('BAOT','OTALLW')
    OR(TRANSTYPE = 'ALLOW' AND TRANS.PAYCODE IN(SELECT ALLOW_CODE FROM ALLOWNCE WHERE[YEAR] = LEFT(@sqlParaLoginPeriod, 4) AND FACTOR_UNIT = 'H'))
    THEN CAST(FREQUENCY AS DECIMAL(18, 2)) 
    ELSE NULL END[HOUR],
    CASE WHEN (TRANS.PAYCODE = 'BASIC' and (PAY_TYPE='SE' OR PAY_TYPE='SN')) 
    THEN CAST(FREQUENCY AS DECIMAL(18, 2)) 
    WHEN (TRANS.PAYCODE = 'BASIC' and LEFT(PAY_TYPE, 1) = 'D') OR(TRANSTYPE = 'RESTDAY' OR TRANSTYPE = 'SHIFT' OR TRANSTYPE='NPL_DAY' OR TRANSTYPE='ABSENT')
    THEN CAST(FREQUENCY AS DECIMAL(18, 2)) 
    WHEN(TRANSTYPE = 'ALLOW' AND TRANS.PAYCODE IN(SELECT ALLOW_CODE FROM ALLOWNCE WHERE[YEAR] = LEFT(@sqlParaLoginPeriod, 4) AND(FACTOR_UNIT = 'D'  OR ISNULL(FACTOR_UNIT, '') = '')AND TRANS.PAYCODE NOT IN('BAOT', 'OTALLW')))
    THEN CAST(FREQUENCY AS DECIMAL(18, 2)) 
    ELSE NULL END[DAY], 
	 CASE WHEN TRANS.PAYCODE='BASIC' AND (EMPLOYEE.PAY_TYPE='SE' OR EMPLOYEE.PAY_TYPE='SN') THEN 0.00
		WHEN TRANS.PAYCODE = 'BASIC' AND LEFT(EMPLOYEE.PAY_TYPE,1)= 'H' THEN ISNULL(HOURLYRATE, 0)
		WHEN TRANS.PAYCODE = 'BASIC' AND LEFT(EMPLOYEE.PAY_TYPE,1)= 'D' THEN ISNULL(DAILYRATE, 0)
		ELSE ISNULL(TRANS.RATE,0) END RATE,  
  CASE WHEN(TRANSTYPE IN('SHIFT', 'OVERTIME', 'LEAVE', 'ABSENT', 'RESTDAY', 'NPL_DAY', 'NPL_HOUR') OR
    TRANS.PAYCODE IN('GROSS_WAGE', 'NETT_WAGE', 'CPF_WAGE',
   'ABSENT_AMT', 'LATENESS_AMT', 'NPL_AMT', 'OTAMT', 'RESTAMT', 'SHIFTAMT',
   'DAILY_RATE', 'HOURLY_RATE',
   'TOTAL_ALLOWANCE', 'TOTAL_BONUS', 'TOTAL_DEDUCTION', 'TOTAL_NPL')) THEN 1
   ELSE CASE WHEN @sqlParaPrintLocal = 'T' THEN CAST(ISNULL((SELECT TOP 1 EX_RATE FROM EXRATE WHERE EXCODE = TRANS.FCURR_CODE AND [PERIOD] = @sqlParaLoginPeriod AND CURR = 'SGD'), 0) AS DECIMAL(18,10))
                        ELSE CAST(ISNULL(TRANS.EXCHANGE_RATE,0) AS DECIMAL(18, 10)) END
    END AS EXCHANGE_RATE,
    RTRIM(CURR_CODE) AS CURR_CODE,CASE " +
    (CustomizeCompany == "DORVOLOR" ?
    " WHEN PAYCODE NOT IN ('" + DORVOLORSpecialPaycode + "') THEN TRANS.FCURR_CODE "
    :
    @"    WHEN TRANSTYPE IN('SHIFT', 'OVERTIME', 'LEAVE', 'ABSENT', 'RESTDAY', 'NPL_DAY', 'NPL_HOUR') THEN RTRIM(TRANS.FCURR_CODE)") +
    @"    ELSE RTRIM(TRANS.SCURR_CODE) END AS SCURR_CODE, " +
    (CustomizeCompany == "DORVOLOR" ?
        "CASE WHEN PAYCODE NOT IN ('" + DORVOLORSpecialPaycode + "') THEN TRANS.SCURR_CODE ELSE TRANS.FCURR_CODE END AS FCURR_CODE,"
    : " RTRIM(TRANS.FCURR_CODE) AS FCURR_CODE,") +
@"
    RTRIM(LOCAL_CURR_CODE) AS LOCAL_CURR_CODE, ISNULL(FAMOUNT,0)FAMOUNT, 
	 CASE WHEN TRANS.PAYCODE IN('SDF', 'FWL') THEN FAMOUNT_ER " +
    (CustomizeCompany == "DORVOLOR" ?" WHEN PAYCODE NOT IN ('" + DORVOLORSpecialPaycode + "') THEN FAMOUNT_EE ELSE AMT_EE END AS FAMOUNT_EE,"
    : @"    WHEN TRANSTYPE IN('LEAVE') THEN AMT_EE ELSE FAMOUNT_EE END AS FAMOUNT_EE,") +
(CustomizeCompany == "DORVOLOR" ? "CASE WHEN PAYCODE NOT IN ('" + DORVOLORSpecialPaycode + "') THEN FAMOUNT_ER ELSE AMT_ER END AS FAMOUNT_ER, " : " ISNULL(FAMOUNT_ER,0)FAMOUNT_ER,") +
    @" ISNULL(CV_AMT_EE, 0) CV_AMT_EE, ISNULL(CV_AMT_ER, 0) CV_AMT_ER,
    RTRIM(dbo.EMPLOYEE.PAY_TYPE) AS PAY_TYPE, " + (CustomizeCompany == "DORVOLOR" ? "" : " RTRIM(dbo.EMPLOYEE.FCURR_CODE) AS FCURR_CODE,") + @"
    RTRIM(dbo.EMPLOYEE.CVP_SCHEME) AS CVP_SCHEME, dbo.EMPSERV.NVCMAX, dbo.EMPSERV.NEW_SALARY,

    ISNULL(CONVERT(VARCHAR(10), CASE WHEN LEFT(CONVERT(VARCHAR(10), EMPLOYEE.HIRED_DATE, 112), 6) <> @sqlParaLoginPeriod OR EMPLOYEE.HIRED_DATE IS NULL OR EMPLOYEE.HIRED_DATE = ''
     THEN(CASE WHEN dbo.EMPLOYEE.IS_SEMI_MTH = 'T' AND @sqlParaPayCycle = 'E' AND @sqlParaFullMonth = 'F' THEN DATEADD(dd, 1, dbo.PGRP_TRX.MID_DATE) 
    ELSE
    (Select case when ((SELECT[START_DATE] FROM PGRP_TRX where PAY_GROUP = EMPLOYEE.PAY_GROUP and PERIOD =@sqlParaLoginPeriod " + WeekQuery + @") IS NULL
    or ((SELECT[START_DATE] FROM PGRP_TRX where PAY_GROUP = EMPLOYEE.PAY_GROUP and PERIOD =@sqlParaLoginPeriod " + WeekQuery + @")= (select cast( 0 as datetime )) )  )
    then 
    (SELECT[START_DATE] FROM PGRP_TRX where PAY_GROUP = EMPLOYEE.PAY_GROUP and PERIOD = @sqlParaLoginPeriod and WEEKNUMBER = '1') 
    else 
    (SELECT[START_DATE] FROM PGRP_TRX where PAY_GROUP = EMPLOYEE.PAY_GROUP and PERIOD = @sqlParaLoginPeriod " + WeekQuery + @") 
    end) 
    END) ELSE EMPLOYEE.HIRED_DATE END, 105),'') AS [S_START_DATE],
    ISNULL(CONVERT(VARCHAR(10), CASE WHEN (LEFT(CONVERT(VARCHAR(10), EMPLOYEE.TERMINATION_DATE, 112), 6) <> @sqlParaLoginPeriod OR EMPLOYEE.TERMINATION_DATE IS NULL OR EMPLOYEE.TERMINATION_DATE = '') THEN(CASE WHEN dbo.EMPLOYEE.IS_SEMI_MTH = 'T' AND @sqlParaPayCycle = 'M' AND @sqlParaFullMonth = 'F' THEN MID_DATE 
    ELSE 
    (Select case when((SELECT[END_DATE] FROM PGRP_TRX where PAY_GROUP = EMPLOYEE.PAY_GROUP and PERIOD = @sqlParaLoginPeriod " + WeekQuery + @") IS NULL
    or ((SELECT[END_DATE] FROM PGRP_TRX where PAY_GROUP = EMPLOYEE.PAY_GROUP and PERIOD = @sqlParaLoginPeriod " + WeekQuery + @")=(select cast( 0 as datetime )))  )
    then 
    (SELECT[END_DATE] FROM PGRP_TRX where PAY_GROUP = EMPLOYEE.PAY_GROUP and PERIOD = @sqlParaLoginPeriod and WEEKNUMBER = '1') 
    else 
    (SELECT[END_DATE] FROM PGRP_TRX where PAY_GROUP = EMPLOYEE.PAY_GROUP and PERIOD = @sqlParaLoginPeriod " + WeekQuery + @") 
    end) 
    END) ELSE EMPLOYEE.TERMINATION_DATE END, 105),'') AS[S_END_DATE],


 ISNULL(CONVERT(VARCHAR(10), ISNULL(
 (SELECT case when ISNULL(EMPLOYEE.IS_SEMI_MTH, 'F') = 'T' and @sqlParaPayCycle = 'E' AND @sqlParaFullMonth = 'F' THEN DATEADD(dd, 1, OT_MID_DATE)
 ELSE OT_START_DATE END FROM PGRP_TRX WHERE PAY_GROUP = EMPLOYEE.PAY_GROUP AND PERIOD = @sqlParaLoginPeriod " + WeekQuery + @"),
 ISNULL(
 (SELECT case when ISNULL(EMPLOYEE.IS_SEMI_MTH, 'F') = 'T' and @sqlParaPayCycle = 'M' AND @sqlParaFullMonth = 'F' then[START_DATE]
 when ISNULL(EMPLOYEE.IS_SEMI_MTH, 'F') = 'T' and @sqlParaPayCycle = 'E' AND @sqlParaFullMonth = 'F' THEN DATEADD(dd, 1, MID_DATE)
 ELSE [START_DATE] 
 END FROM PGRP_TRX WHERE PAY_GROUP = 'OT' and PERIOD = @sqlParaLoginPeriod " + WeekQuery + @"), 
 (Select case when ISNULL(EMPLOYEE.IS_SEMI_MTH, 'F') = 'T' and @sqlParaPayCycle = 'M' AND @sqlParaFullMonth = 'F' then[START_DATE]
 when ISNULL(EMPLOYEE.IS_SEMI_MTH, 'F') = 'T' and @sqlParaPayCycle = 'E' AND @sqlParaFullMonth = 'F' THEN DATEADD(dd, 1, MID_DATE)
 else 
 (Select case when((SELECT[START_DATE] FROM PGRP_TRX where PAY_GROUP = EMPLOYEE.PAY_GROUP and PERIOD = @sqlParaLoginPeriod " + WeekQuery + @") IS NULL
 or ((SELECT[START_DATE] FROM PGRP_TRX where PAY_GROUP = EMPLOYEE.PAY_GROUP and PERIOD = @sqlParaLoginPeriod " + WeekQuery + @")=(select cast( 0 as datetime )) )  )
    then 
    (SELECT[START_DATE] FROM PGRP_TRX where PAY_GROUP = EMPLOYEE.PAY_GROUP and PERIOD =  @sqlParaLoginPeriod and WEEKNUMBER = '1') 
    else 
    (SELECT[START_DATE] FROM PGRP_TRX where PAY_GROUP = EMPLOYEE.PAY_GROUP and PERIOD = @sqlParaLoginPeriod " + WeekQuery + @") 
    end) 
end from PGRP_TRX where PGRP_TRX.PAY_GROUP = EMPLOYEE.PAY_GROUP and PERIOD = @sqlParaLoginPeriod " + WeekQuery + @")
 )), 105),'') [OT_START_DATE],
 ISNULL(CONVERT(VARCHAR(10), ISNULL(
 (SELECT case when ISNULL(EMPLOYEE.IS_SEMI_MTH, 'F') = 'T' and @sqlParaPayCycle = 'M' AND @sqlParaFullMonth = 'F' then OT_MID_DATE
 else [OT_END_DATE] end FROM PGRP_TRX WHERE PAY_GROUP = EMPLOYEE.PAY_GROUP and PERIOD = @sqlParaLoginPeriod " + WeekQuery + @"),
 ISNULL(
 (SELECT case when ISNULL(EMPLOYEE.IS_SEMI_MTH, 'F') = 'T' and @sqlParaPayCycle = 'M' AND @sqlParaFullMonth = 'F' then MID_DATE 
 else [END_DATE] 
 end FROM PGRP_TRX WHERE PAY_GROUP='OT' and PERIOD = @sqlParaLoginPeriod " + WeekQuery + @"),
 (Select case when ISNULL(EMPLOYEE.IS_SEMI_MTH,'F')='T' and @sqlParaPayCycle='M' AND @sqlParaFullMonth ='F' then MID_DATE
 else 
 (Select case when((SELECT[END_DATE] FROM PGRP_TRX where PAY_GROUP = EMPLOYEE.PAY_GROUP and PERIOD = @sqlParaLoginPeriod " + WeekQuery + @") IS NULL
 or ((SELECT[END_DATE] FROM PGRP_TRX where PAY_GROUP = EMPLOYEE.PAY_GROUP and PERIOD = @sqlParaLoginPeriod " + WeekQuery + @")=(select cast( 0 as datetime ))) )
    then 
    (SELECT[END_DATE] FROM PGRP_TRX where PAY_GROUP = EMPLOYEE.PAY_GROUP and PERIOD =  @sqlParaLoginPeriod and WEEKNUMBER = '1') 
    else 
    (SELECT[END_DATE] FROM PGRP_TRX where PAY_GROUP = EMPLOYEE.PAY_GROUP and PERIOD = @sqlParaLoginPeriod " + WeekQuery + @") 
    end) 
end from PGRP_TRX where PGRP_TRX.PAY_GROUP=EMPLOYEE.PAY_GROUP and PERIOD=@sqlParaLoginPeriod " + WeekQuery + @")
 ) ), 105),'') [OT_END_DATE], (SELECT Photograph FROM COMPANIES WHERE CompanyCode = (SELECT TOP 1 COMPANY FROM P_HTRX WHERE PERIOD = @sqlParaLoginPeriod AND EMPCODE = EMPLOYEE.EMP_NO))AS PHOTOGRAPH 
 , ISNULL(TRANS.IS_NPITEM,'F')IS_NPITEM FROM
    dbo.EMPLOYEE
    INNER JOIN(SELECT EMPCODE,PAYCODE,IS_NPITEM,TRANSTYPE,ALLOW_CODE,PERIOD,CYCLE,SUM(AMT_EE) AMT_EE ,SUM(AMT_ER) AMT_ER ,TRIAL_RUN,FREQUENCY,[RATE],EXCHANGE_RATE,CURR_CODE,FCURR_CODE,SCURR_CODE, SUM(FAMOUNT) FAMOUNT, SUM(FAMOUNT_EE) FAMOUNT_EE, SUM(FAMOUNT_ER) FAMOUNT_ER, SUM(CV_AMT_EE) CV_AMT_EE, SUM(CV_AMT_ER) CV_AMT_ER, DAILYRATE,HOURLYRATE,GROUPCODE,YEAR,IS_FUND FROM
                    (SELECT CASE WHEN P_HTRX.PAYCODE IN('CDAC', 'EUCF', 'SINDA', 'MOSQ', 'COMC', 'CPFEMP', 'JMP', 'JKN') THEN 1 ELSE
                            ROW_NUMBER() OVER(PARTITION BY EMPCODE, TRANSTYPE, P_HTRX.PAYCODE ORDER BY EMPCODE) END SPLT_SAME_ALW, EMPCODE, P_HTRX.PAYCODE, ISNULL(IS_NPITEM, 'F')IS_NPITEM, TRANSTYPE, ALLOW_CODE, PERIOD, CYCLE, AMT_EE, AMT_ER, TRIAL_RUN, FREQUENCY, P_HTRX.[RATE], EXCHANGE_RATE, CURR_CODE, FCURR_CODE, SCURR_CODE, FAMOUNT, FAMOUNT_EE, FAMOUNT_ER, CV_AMT_EE, CV_AMT_ER, DAILYRATE, HOURLYRATE, GROUPCODE, YEAR, IS_FUND FROM DBO.P_HTRX LEFT JOIN ALLOWNCE A ON P_HTRX.PAYCODE = A.ALLOW_CODE AND A.YEAR =LEFT(@sqlParaLoginPeriod, 4)
                    WHERE P_HTRX.PERIOD = @sqlParaLoginPeriod " + WeekQuery + @" AND(AMT_EE <> 0 OR AMT_ER <> 0) AND EMPCODE " + (param["PrintZeroPay"].ToString() == "TRUE" ? "NOT" : "") + " IN('" + param["EmpList"].ToString().Trim() + @"')) A GROUP BY " + (param["SumUpAllowance"].ToString() == "FALSE" ? "SPLT_SAME_ALW, " : "") + @"EMPCODE, PAYCODE, IS_NPITEM, TRANSTYPE, ALLOW_CODE, PERIOD, CYCLE, TRIAL_RUN, FREQUENCY, RATE, EXCHANGE_RATE, CURR_CODE, FCURR_CODE, SCURR_CODE, DAILYRATE, HOURLYRATE, GROUPCODE, YEAR, IS_FUND)AS TRANS
    ON dbo.EMPLOYEE.EMP_NO = TRANS.EMPCODE
    INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO
    INNER JOIN dbo.PGRP_TRX ON dbo.EMPLOYEE.PAY_GROUP = dbo.PGRP_TRX.PAY_GROUP AND dbo.PGRP_TRX.PERIOD = TRANS.PERIOD " + WeekQuery +
@"
WHERE
    dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO AND
    dbo.EMPLOYEE.EMP_NO = TRANS.EMPCODE AND
    dbo.EMPLOYEE.EMP_NO " + (param["PrintZeroPay"].ToString() == "TRUE" ? "NOT" : "") + " IN('" + param["EmpList"].ToString().Trim() + @"') AND
    TRANS.CYCLE IN ('" + param["Cycles"].ToString().Trim() + @"') AND
    TRANS.PERIOD = @sqlParaLoginPeriod AND
    dbo.EMPSERV.PERIOD = @sqlParaLoginPeriod AND
    (AMT_EE <> 0 OR AMT_ER <> 0) AND
    dbo.EMPLOYEE.EMP_NO IN (SELECT DISTINCT RTRIM(EMPCODE) FROM dbo.P_HTRX WHERE PERIOD = @sqlParaLoginPeriod AND dbo.P_HTRX.CYCLE IN ('" + param["Cycles"].ToString().Trim() + @"') AND PAYCODE IN ('TOTAL_DEDUCTION', 'GROSS_WAGE', 'TOTAL_NPL', 'NETT_WAGE') AND AMT_EE <> 0) AND
    TRIAL_RUN<>'T' AND 
    ((TRANS.TRANSTYPE = 'WAGES' AND TRANS.PAYCODE IN ('" + string.Join("','", PayCodeWagesIncluded(CustomizeCompany)) + @"')) OR TRANS.TRANSTYPE IN ('ALLOW', 'OVERTIME','ABSENT','NPL_DAY','NPL_HOUR','RESTDAY','SHIFT')) 
    --AND dbo.P_HTRX.PAYCODE NOT IN ('PCB', 'CDAC', 'MOSQ', 'SINDA', 'EUCF') 
" + (param["IncludeNonPayroll"].ToString() == "F" ? "    AND TRANS.IS_NPITEM<>'T' " : "") + @"
    " + companyCodeQ + @"
    " + param["Query"].ToString() + @"
    ORDER BY " + param["SortBy"].ToString() + @"
    ,EMP_NAME,SORT, TRANS.PAYCODE;

SET NOCOUNT OFF;";

            DataTable dt = new DataTable();

            // These keys and the caller's own are what the SQL binds. Each Add throws
            // ArgumentException if its key is already in param, for example after an earlier call
            // ended in an exception before its removals ran.
            param.Add(dbconn.ParamSyntax + "sqlParaFullMonth", PrintFullMth);
            
        param.Add(dbconn.ParamSyntax + "sqlParaCompanyCode", param["CompanyCode"].ToString().Trim());
            // The SQL takes LEFT(@sqlParaLoginPeriod, 4) as the year and compares the period with
            // the first six characters of dates in style 112, so LoginPeriod must be
            // year-and-month text in that yyyymm form.
            param.Add(dbconn.ParamSyntax + "sqlParaLoginPeriod", param["LoginPeriod"].ToString().Trim());
            // PayCycle is bound separately from Cycles: Cycles picks which transactions print, and
            // PayCycle ('E' or 'M') picks which half of a semi-monthly period the dates describe.
            param.Add(dbconn.ParamSyntax + "sqlParaPayCycle", param["PayCycle"].ToString().Trim());
            param.Add(dbconn.ParamSyntax + "sqlParaPrintLocal", PrintLocal);
            // @NEW_IC is bound as an empty string, so the NEW_IC column shows OLD_IC whenever
            // NEW_IC is empty or NULL, and NEW_IC otherwise. This key is not among those removed
            // at the end, so it stays in param after the call.
            param.Add(dbconn.ParamSyntax + "NEW_IC", "");
            try
            {
                
                // Timeout is set on the DbConnect the caller passed in and is still 0 after the
                // method returns, so later calls on the same object run with it too.
                dbconn.Timeout = 0;
                dbconn.FillTable(rawPaySlipSQLCmd, false, ref dt, param);
                // FillTable reports failure through dbconn.ErrMsg rather than by throwing, so the
                // message is checked here. ErrMsg must be non-null because Trim is called on it.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    // When the DebugFilePath app setting is missing, the message is not written to
                    // a file but is still thrown.
                    string innerErrLogPath = System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"];
                    if (innerErrLogPath != null)
                    {
                        // File.AppendText creates the file if it is absent, but its folder must
                        // exist; the using block closes the file before the throw.
                        using (StreamWriter sw = File.AppendText(innerErrLogPath.Trim()))
                        {
                            sw.WriteLine("\n" + DateTime.Now.ToString() + " >> " + dbconn.ErrMsg.Trim());
                        }
                    }

                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                // Every exception, including the one thrown above, reaches the caller, and the
                // parameter removals below are skipped, leaving the added keys in param.
                throw ex;
            }

            // Renames the NEW_IC result column to IC. The Columns indexer returns null for a
            // missing name, so a result without that column makes this line throw.
            dt.Columns["NEW_IC"].ColumnName = "IC";

            // Removes the five keys added for this call so that the dictionary can be reused; the
            // NEW_IC key added with them stays.
            param.Remove(dbconn.ParamSyntax + "sqlParaFullMonth");
            param.Remove(dbconn.ParamSyntax + "sqlParaCompanyCode");
            param.Remove(dbconn.ParamSyntax + "sqlParaLoginPeriod");
            param.Remove(dbconn.ParamSyntax + "sqlParaPayCycle");
            param.Remove(dbconn.ParamSyntax + "sqlParaPrintLocal");
            return dt;
        }

        /// <summary>
        /// Fetches year-to-date payslip figures from a stored procedure whose name is fixed
        /// whatever CustomizeCompany holds; CustomizeCompany only changes the wage code list that
        /// is passed in. The param argument is reassigned to a new dictionary, so the caller's
        /// dictionary is read but not changed.
        /// </summary>
        public System.Data.DataTable PaySlip_Get_YTD(DbConnect dbconn, Dictionary<string, object> param, string CustomizeCompany = "")
        {
            DataTable dt = new DataTable();

            string SP_NAME = "PAYSLIP_YTD_DORVOLOR";

            // EMPCODE carries the whole quoted employee list from EmpList, and the two code lists
            // go as "','"-joined strings, so the procedure receives each list as one text value.
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "EMPCODE",param["EmpList"].ToString().Trim() },
                {dbconn.ParamSyntax + "PERIOD", param["LoginPeriod"].ToString().Trim()},
                {dbconn.ParamSyntax + "CYCLE", param["PayCycle"].ToString().Trim()},
                {dbconn.ParamSyntax + "IsEncrypt", dbconn.IsEncrypt},
                {dbconn.ParamSyntax + "PayCodeWagesIncluded", string.Join("','",PayCodeWagesIncluded(CustomizeCompany)) },
                {dbconn.ParamSyntax + "DORVOLORSpecialPaycode", DORVOLORSpecialPaycode }

            };

            // On failure, the procedure name is appended to ErrMsg after a '|' and null is
            // returned, so callers must test for null before using the table.
            bool success = dbconn.ExecuteStoredProcedure(SP_NAME, dt, param);

            if (!success)
            {
                dbconn.ErrMsg = dbconn.ErrMsg + "|" + SP_NAME;
                return null;
            }
            return dt;
        }

        /// <summary>
        /// Builds one row of totals per employee: gross and net salary and, for each contribution
        /// code, the employee or employer amount, the foreign-currency amount (_F) and the exchange
        /// rate (_Ex). Cycles and EmpList are pasted in as pre-quoted lists, and only the login
        /// period is bound. Items an employee lacks come back as 0 through ISNULL.
        /// </summary>
        public DataTable PaySlip_Get_Total(DbConnect dbconn, Dictionary<string, object> param)
        {
            // @TBL sums each employee's amounts per pay code and exchange rate, so a code paid at
            // two rates gives two rows. The UNION list turns each needed figure into a named
            // PAYITEM row, and PIVOT SUMs them per employee. An item built from two rows adds up,
            // so HRD with AMT_EE 0 and AMT_ER 12.50 yields 12.50. UNION drops identical rows, so
            // FWL, listed twice with the same AMT_EE, counts once. ANLV_BAL's figures appear as
            // the MSO columns; its own PAYITEM is not in the PIVOT list and is dropped.
            string sql_SELECT =
@"SET NOCOUNT ON;

DECLARE @TBL TABLE
(
    EMPCODE VARCHAR(20),
    PAYCODE VARCHAR(20),
    AMT_EE DECIMAL(18, 2),
    AMT_ER DECIMAL(18, 2),
    EXCHANGE_RATE FLOAT,
    FAMOUNT_EE DECIMAL(18, 2),
    FAMOUNT_ER DECIMAL(18, 2)
);

INSERT INTO @TBL
SELECT
    RTRIM(dbo.P_HTRX.EMPCODE) AS EMPCODE,
    RTRIM(PAYCODE) AS PAYCODE,
    SUM(AMT_EE), SUM(AMT_ER), dbo.P_HTRX.EXCHANGE_RATE, SUM(dbo.P_HTRX.FAMOUNT_EE), SUM(dbo.P_HTRX.FAMOUNT_ER)
FROM
    dbo.P_HTRX
WHERE
    dbo.P_HTRX.CYCLE IN ('" + param["Cycles"].ToString().Trim() + @"') AND
    dbo.P_HTRX.PERIOD = @sqlParaLoginPeriod AND
    (AMT_EE <> 0 OR AMT_ER <> 0) AND
    dbo.P_HTRX.TRIAL_RUN<>'T' AND     dbo.P_HTRX.PAYCODE IN ('GROSS_WAGE', 'EPF_EMP', 'SOCSO_EMP', 'CPFEMP', 'HRD', 'SDF', 'NETT_WAGE', 'CDAC', 'SINDA', 'MOSQ', 'EUCF', 'FWL', 'ANLV_BAL')

    AND EMPCODE IN('" + param["EmpList"].ToString().Trim() + @"') 
GROUP BY EMPCODE,PAYCODE,EXCHANGE_RATE
SELECT EMPCODE, ISNULL(GrossSalary, 0) AS GrossSalary, ISNULL(EmployeeCPF, 0) AS EmployeeCPF, ISNULL(EmployeeCPF_F, 0) AS EmployeeCPF_F, ISNULL(EmployerCPF, 0) AS EmployerCPF, ISNULL(EmployerCPF_F, 0) AS EmployerCPF_F, ISNULL(CPF_Ex, 0) AS CPF_Ex, ISNULL(EmployeeEPF, 0) AS EmployeeEPF, ISNULL(HRD, 0) AS HRD, ISNULL(HRD_F, 0) AS HRD_F, ISNULL(HRD_Ex, 0) AS HRD_Ex, ISNULL(MSO, 0) AS MSO, ISNULL(MSO_F, 0) AS MSO_F, ISNULL(MSO_Ex, 0) AS MSO_Ex, ISNULL(FWL, 0) AS FWL, ISNULL(FWL_F, 0) AS FWL_F, ISNULL(FWL_Ex, 0) AS FWL_Ex, ISNULL(SDF, 0) AS SDF, ISNULL(SDF_F, 0) AS SDF_F, ISNULL(SDF_Ex, 0) AS SDF_Ex, ISNULL(EmployerEPF, 0) AS EmployerEPF, ISNULL(EmployerEPF_F, 0) AS EmployerEPF_F, ISNULL(EPF_Ex, 0) AS EPF_Ex, ISNULL(EmployeeSOCSO, 0) AS EmployeeSOCSO, ISNULL(EmployerSOCSO, 0) AS EmployerSOCSO, ISNULL(EmployerSOCSO_F, 0) AS EmployerSOCSO_F, 
 ISNULL(SOCSO_Ex, 0) AS SOCSO_Ex, ISNULL(NetSalary, 0) AS NetSalary,
--ISNULL(CDAC, 0) + ISNULL(SINDA, 0) + ISNULL(MOSQ, 0) + ISNULL(EUCF, 0) AS 'Contribution',
ISNULL(CDAC, 0) AS CDAC, ISNULL(SINDA, 0) AS SINDA, ISNULL(MOSQ, 0) AS MOSQ, ISNULL(EUCF, 0) EUCF,
--ISNULL(Contribution_F, 0) AS Contribution_F,
ISNULL(CDAC_F, 0) AS CDAC_F, ISNULL(SINDA_F, 0) AS SINDA_F, ISNULL(MOSQ_F, 0) AS MOSQ_F, ISNULL(EUCF_F, 0) EUCF_F,
--ISNULL(Contribution_Ex, 0) AS Contribution_Ex
ISNULL(CDAC_Ex, 0) AS CDAC_Ex, ISNULL(SINDA_Ex, 0) AS SINDA_Ex, ISNULL(MOSQ_Ex, 0) AS MOSQ_Ex, ISNULL(EUCF_Ex, 0) EUCF_Ex
FROM
(
    SELECT EMPCODE,
        CASE
            WHEN PAYCODE = 'NETT_WAGE' THEN 'NetSalary'
            WHEN PAYCODE = 'GROSS_WAGE' THEN 'GrossSalary'
            WHEN PAYCODE = 'CPFEMP' THEN 'EmployeeCPF'
            WHEN PAYCODE = 'EPF_EMP' THEN 'EmployeeEPF'
            WHEN PAYCODE = 'SOCSO_EMP' THEN 'EmployeeSOCSO'
            ELSE PAYCODE
        END AS PAYITEM, AMT_EE AS AMOUNT
    FROM
        @TBL
    WHERE
        PAYCODE IN ('GROSS_WAGE', 'NETT_WAGE', 'CPFEMP', 'HRD', 'SDF', 'EPF_EMP', 'SOCSO_EMP', 'CDAC', 'SINDA', 'MOSQ', 'EUCF', 'FWL', 'ANLV_BAL')

    UNION
    SELECT EMPCODE, 'EmployeeCPF_F' AS PAYITEM, FAMOUNT_EE AS AMOUNT FROM @TBL WHERE PAYCODE = 'CPFEMP'
    UNION

    SELECT EMPCODE, 'EmployerCPF' AS PAYITEM, AMT_ER AS AMOUNT FROM @TBL WHERE PAYCODE = 'CPFEMP'
    UNION

    SELECT EMPCODE, 'EmployerCPF_F' AS PAYITEM, FAMOUNT_ER AS AMOUNT FROM @TBL WHERE PAYCODE = 'CPFEMP'
    UNION

    SELECT EMPCODE, 'HRD_F' AS PAYITEM, FAMOUNT_ER AS AMOUNT FROM @TBL WHERE PAYCODE = 'HRD'
    UNION

    SELECT EMPCODE, 'HRD' AS PAYITEM, AMT_ER AS AMOUNT FROM @TBL WHERE PAYCODE = 'HRD'
    UNION

    SELECT EMPCODE, 'MSO_F' AS PAYITEM, FAMOUNT_EE AS AMOUNT FROM @TBL WHERE PAYCODE = 'ANLV_BAL'
    UNION

    SELECT EMPCODE, 'MSO' AS PAYITEM, AMT_EE AS AMOUNT FROM @TBL WHERE PAYCODE = 'ANLV_BAL'
    UNION

    SELECT EMPCODE, 'FWL_F' AS PAYITEM, FAMOUNT_EE AS AMOUNT FROM @TBL WHERE PAYCODE = 'FWL'
    UNION

    SELECT EMPCODE, 'FWL' AS PAYITEM, AMT_EE AS AMOUNT FROM @TBL WHERE PAYCODE = 'FWL'
    UNION

    SELECT EMPCODE, 'SDF_F' AS PAYITEM, FAMOUNT_ER AS AMOUNT FROM @TBL WHERE PAYCODE = 'SDF'
    UNION

    SELECT EMPCODE, 'SDF' AS PAYITEM, AMT_ER AS AMOUNT FROM @TBL WHERE PAYCODE = 'SDF'
    UNION

    SELECT EMPCODE, 'EmployerEPF' AS PAYITEM, AMT_ER AS AMOUNT FROM @TBL WHERE PAYCODE = 'EPF_EMP'
    UNION

    SELECT EMPCODE, 'EmployerEPF_F' AS PAYITEM, FAMOUNT_ER AS AMOUNT FROM @TBL WHERE PAYCODE = 'EPF_EMP'
    UNION

    SELECT EMPCODE, 'EmployerSOCSO' AS PAYITEM, AMT_ER AS AMOUNT FROM @TBL WHERE PAYCODE = 'SOCSO_EMP'
    UNION

    SELECT EMPCODE, 'EmployerSOCSO_F' AS PAYITEM, FAMOUNT_ER AS AMOUNT FROM @TBL WHERE PAYCODE = 'SOCSO_EMP'
    UNION

    --SELECT EMPCODE, 'Contribution_F' AS PAYITEM, SUM(FAMOUNT_EE) AS AMOUNT FROM @TBL WHERE PAYCODE IN ('CDAC', 'SINDA', 'MOSQ', 'EUCF') GROUP BY EMPCODE
    --UNION
    SELECT EMPCODE, 'CDAC_F' AS PAYITEM, FAMOUNT_EE AS AMOUNT FROM @TBL WHERE PAYCODE = 'CDAC'
    UNION
    SELECT EMPCODE, 'SINDA_F' AS PAYITEM, FAMOUNT_EE AS AMOUNT FROM @TBL WHERE PAYCODE = 'SINDA'
    UNION
    SELECT EMPCODE, 'MOSQ_F' AS PAYITEM, FAMOUNT_EE AS AMOUNT FROM @TBL WHERE PAYCODE = 'MOSQ'
    UNION
    SELECT EMPCODE, 'EUCF_F' AS PAYITEM, FAMOUNT_EE AS AMOUNT FROM @TBL WHERE PAYCODE = 'EUCF'
    UNION

    /****** EXCHANGE RATE [START] ******/
    SELECT EMPCODE, 'CPF_Ex' AS PAYITEM, EXCHANGE_RATE AS AMOUNT FROM @TBL WHERE PAYCODE = 'CPFEMP'
    UNION

    SELECT EMPCODE, 'HRD_Ex' AS PAYITEM, EXCHANGE_RATE AS AMOUNT FROM @TBL WHERE PAYCODE = 'HRD'
    UNION

    SELECT EMPCODE, 'MSO_Ex' AS PAYITEM, EXCHANGE_RATE AS AMOUNT FROM @TBL WHERE PAYCODE = 'ANLV_BAL'
    UNION

    SELECT EMPCODE, 'FWL_Ex' AS PAYITEM, EXCHANGE_RATE AS AMOUNT FROM @TBL WHERE PAYCODE = 'FWL'
    UNION

    SELECT EMPCODE, 'SDF_Ex' AS PAYITEM, EXCHANGE_RATE AS AMOUNT FROM @TBL WHERE PAYCODE = 'SDF'
    UNION

    SELECT EMPCODE, 'EPF_Ex' AS PAYITEM, EXCHANGE_RATE AS AMOUNT FROM @TBL WHERE PAYCODE = 'EPF_EMP'
    UNION

    SELECT EMPCODE, 'SOCSO_Ex' AS PAYITEM, EXCHANGE_RATE AS AMOUNT FROM @TBL WHERE PAYCODE = 'SOCSO_EMP'
    UNION

    --SELECT EMPCODE, 'Contribution_Ex' AS PAYITEM, EXCHANGE_RATE AS AMOUNT FROM @TBL WHERE PAYCODE IN ('CDAC', 'SINDA', 'MOSQ', 'EUCF')
    SELECT EMPCODE, 'CDAC_Ex' AS PAYITEM, EXCHANGE_RATE AS AMOUNT FROM @TBL WHERE PAYCODE = 'CDAC'
    UNION
    SELECT EMPCODE, 'SINDA_Ex' AS PAYITEM, EXCHANGE_RATE AS AMOUNT FROM @TBL WHERE PAYCODE = 'SINDA'
    UNION
    SELECT EMPCODE, 'MOSQ_Ex' AS PAYITEM, EXCHANGE_RATE AS AMOUNT FROM @TBL WHERE PAYCODE = 'MOSQ'
    UNION
    SELECT EMPCODE, 'EUCF_Ex' AS PAYITEM, EXCHANGE_RATE AS AMOUNT FROM @TBL WHERE PAYCODE = 'EUCF'
    /****** EXCHANGE RATE [END] ******/
) AS D
PIVOT
(
    SUM(AMOUNT)
    FOR PAYITEM IN (GrossSalary, EmployeeCPF, EmployeeCPF_F, EmployerCPF, EmployerCPF_F, EmployeeEPF, EmployerEPF, EmployerEPF_F, HRD, HRD_F, MSO, MSO_F, FWL, FWL_F, SDF, SDF_F, EmployeeSOCSO, EmployerSOCSO, EmployerSOCSO_F, NetSalary,
    CDAC, SINDA, MOSQ, EUCF,
    --Contribution_F,
    CDAC_F, SINDA_F, MOSQ_F, EUCF_F,
    --Contribution_Ex
    CDAC_Ex, SINDA_Ex, MOSQ_Ex, EUCF_Ex,
    CPF_Ex, HRD_Ex, MSO_Ex, FWL_Ex, SDF_Ex, EPF_Ex, SOCSO_Ex)
) AS PIV

SET NOCOUNT OFF;";

            DataTable dt = new DataTable();

            // The key is added only for this query and removed afterwards; if FillTable throws,
            // the removal is skipped and the next Add of this key fails.
            param.Add(dbconn.ParamSyntax + "sqlParaLoginPeriod", param["LoginPeriod"].ToString().Trim());

            dbconn.FillTable(sql_SELECT, false, ref dt, param);

            param.Remove(dbconn.ParamSyntax + "sqlParaLoginPeriod");

            return dt;
        }

        /// <summary>
        /// Returns, per employee, the currency code of each total from PaySlip_Get_Total: plain
        /// code columns hold FCURR_CODE and *_SCURR columns hold SCURR_CODE. All values travel in
        /// the UNION's third column, which takes the name FCURR_CODE from the first SELECT, so one
        /// PIVOT with MAX covers both kinds. If an item has rows in two currencies, MAX keeps the
        /// later one in sort order, so MYR and SGD give SGD.
        /// </summary>
        public DataTable PaySlip_Get_Total_Cur(DbConnect dbconn, Dictionary<string, object> param)
        {
            string sql_SELECT =
@"SET NOCOUNT ON;
DECLARE @TBL TABLE
(
    EMPCODE VARCHAR(20),
    PAYCODE VARCHAR(20),
    SCURR_CODE VARCHAR(20),
    FCURR_CODE VARCHAR(20)
);

INSERT INTO @TBL
SELECT
    RTRIM(dbo.P_HTRX.EMPCODE) AS EMPCODE,
    RTRIM(PAYCODE) AS PAYCODE,
    RTRIM(SCURR_CODE) AS SCURR_CODE,
    RTRIM(dbo.P_HTRX.FCURR_CODE) AS FCURR_CODE
FROM
    dbo.P_HTRX
WHERE
    dbo.P_HTRX.CYCLE IN ('" + param["Cycles"].ToString().Trim() + @"') AND
    dbo.P_HTRX.PERIOD = @sqlParaLoginPeriod AND
    (AMT_EE <> 0 OR AMT_ER <> 0) AND
    dbo.P_HTRX.PAYCODE IN ('GROSS_WAGE', 'EPF_EMP', 'SOCSO_EMP', 'CPFEMP', 'HRD', 'FWL', 'ANLV_BAL', 'SDF', 'NETT_WAGE', 'CDAC', 'SINDA', 'MOSQ', 'EUCF', 'FWL', 'ANLV_BAL')

    AND EMPCODE IN('" + param["EmpList"].ToString().Trim() + @"')SELECT * FROM
(
SELECT EMPCODE, PAYCODE, FCURR_CODE FROM @TBL WHERE PAYCODE IN ('CPFEMP', 'HRD', 'FWL', 'ANLV_BAL', 'SDF', 'EPF_EMP', 'SOCSO_EMP')
UNION

SELECT EMPCODE, CASE WHEN PAYCODE = 'GROSS_WAGE' THEN 'GROSS_WAGE_SCURR' ELSE 'NETT_WAGE_SCURR' END AS PAYCODE, SCURR_CODE FROM @TBL WHERE PAYCODE IN ('GROSS_WAGE', 'NETT_WAGE')
UNION

--SELECT EMPCODE, 'CONTRIBUTION', FCURR_CODE FROM @TBL WHERE PAYCODE IN ('CDAC', 'SINDA', 'MOSQ', 'EUCF')
--UNION
SELECT EMPCODE, 'CDAC_CONTRIBUTION', FCURR_CODE FROM @TBL WHERE PAYCODE = 'CDAC'
UNION
SELECT EMPCODE, 'SINDA_CONTRIBUTION', FCURR_CODE FROM @TBL WHERE PAYCODE = 'SINDA'
UNION
SELECT EMPCODE, 'MOSQ_CONTRIBUTION', FCURR_CODE FROM @TBL WHERE PAYCODE = 'MOSQ'
UNION
SELECT EMPCODE, 'EUCF_CONTRIBUTION', FCURR_CODE FROM @TBL WHERE PAYCODE = 'EUCF'
UNION

SELECT EMPCODE, 'CPFEMP_SCURR' AS PAYCODE, SCURR_CODE FROM @TBL WHERE PAYCODE = 'CPFEMP'
UNION

SELECT EMPCODE, 'HRD_SCURR' AS PAYCODE, SCURR_CODE FROM @TBL WHERE PAYCODE = 'HRD'
UNION

SELECT EMPCODE, 'ANLV_BAL_SCURR' AS PAYCODE, SCURR_CODE FROM @TBL WHERE PAYCODE = 'ANLV_BAL'
UNION

SELECT EMPCODE, 'FWL_SCURR' AS PAYCODE, SCURR_CODE FROM @TBL WHERE PAYCODE = 'FWL'
UNION

SELECT EMPCODE, 'SDF_SCURR' AS PAYCODE, SCURR_CODE FROM @TBL WHERE PAYCODE = 'SDF'
UNION

SELECT EMPCODE, 'EPF_EMP_SCURR' AS PAYCODE, SCURR_CODE FROM @TBL WHERE PAYCODE = 'EPF_EMP'
UNION

SELECT EMPCODE, 'SOCSO_SCURR' AS PAYCODE, SCURR_CODE FROM @TBL WHERE PAYCODE = 'SOCSO_EMP'
UNION

--SELECT EMPCODE, 'CONTRIBUTION_SCURR' AS PAYCODE, SCURR_CODE FROM @TBL WHERE PAYCODE IN ('CDAC', 'SINDA', 'MOSQ', 'EUCF')
SELECT EMPCODE, 'CDAC_CONTRIBUTION_SCURR' AS PAYCODE, SCURR_CODE FROM @TBL WHERE PAYCODE = 'CDAC'
UNION
SELECT EMPCODE, 'SINDA_CONTRIBUTION_SCURR' AS PAYCODE, SCURR_CODE FROM @TBL WHERE PAYCODE = 'SINDA'
UNION
SELECT EMPCODE, 'MOSQ_CONTRIBUTION_SCURR' AS PAYCODE, SCURR_CODE FROM @TBL WHERE PAYCODE = 'MOSQ'
UNION
SELECT EMPCODE, 'EUCF_CONTRIBUTION_SCURR' AS PAYCODE, SCURR_CODE FROM @TBL WHERE PAYCODE = 'EUCF'
) AS D
PIVOT
(
    MAX(FCURR_CODE)
    FOR PAYCODE IN (CPFEMP, HRD, FWL, ANLV_BAL, SDF, EPF_EMP, SOCSO_EMP,
    --CONTRIBUTION,
    CDAC_CONTRIBUTION,
    SINDA_CONTRIBUTION,
    MOSQ_CONTRIBUTION,
    EUCF_CONTRIBUTION,
    GROSS_WAGE_SCURR, NETT_WAGE_SCURR, CPFEMP_SCURR, HRD_SCURR, ANLV_BAL_SCURR, FWL_SCURR, SDF_SCURR, EPF_EMP_SCURR, SOCSO_SCURR,
    --CONTRIBUTION_SCURR
    CDAC_CONTRIBUTION_SCURR,
    SINDA_CONTRIBUTION_SCURR,
    MOSQ_CONTRIBUTION_SCURR,
    EUCF_CONTRIBUTION_SCURR)
) AS PIV;";

            DataTable dt = new DataTable();

            param.Add(dbconn.ParamSyntax + "sqlParaLoginPeriod", param["LoginPeriod"].ToString().Trim());

            dbconn.FillTable(sql_SELECT, false, ref dt, param);

            param.Remove(dbconn.ParamSyntax + "sqlParaLoginPeriod");


            // Renames the ANLV_BAL columns to MSO names, matching the MSO columns of
            // PaySlip_Get_Total. The indexer returns null for a missing column, so these lines
            // throw if the result lacks either name.
            dt.Columns["ANLV_BAL_SCURR"].ColumnName = "MSO_SCURR";
            dt.Columns["ANLV_BAL"].ColumnName = "MSO";



            return dt;
        }

        /// <summary>
        /// Returns each employee's bank transfer lines for the login period and cycles. For each
        /// account it gives the bank name, account number, summed transfer amount, rate, currency
        /// and summed bank amount from BANKTRX. For bank ids CHEQ and CASH, or when the receiver
        /// bank name is blank, the BankMaster name is shown instead. ROW_NUMBER orders the rows by
        /// employee and then by bank id descending.
        /// </summary>
        public DataTable PaySlip_Get_Bank(DbConnect dbconn, Dictionary<string, object> param, string CustomizeCompany = "")
        {
            string sql_SELECT =
@"SET NOCOUNT ON;

" +
@" 
 declare @TEMP table (NUMBER INT,EMPCODE VARCHAR(100), BANKNAME varchar(100), ACC_NO varchar(100),TRAN_AMT FLOAT,EX_RATE FLOAT,CURR_CODE varchar(100),BANK_ID varchar(100),BANK_AMT FLOAT)
 INSERT INTO @TEMP 
 SELECT ROW_NUMBER() OVER (ORDER BY A.EMPCODE, A.BANK_ID DESC) AS NUMBER, A.EMPCODE,
 CASE WHEN A.BANK_ID IN ('CHEQ','CASH') THEN BankMaster.BankName WHEN A.BANK_NAME IS NULL OR A.BANK_NAME = '' THEN BankMaster.BankName ELSE A.BANK_NAME END BANKNAME,
 A.ACC_NO,A.TRAN_AMT,A.EX_RATE,A.CURR_CODE,A.BANK_ID,A.BANK_AMT FROM
 (SELECT RTRIM(dbo.BANKTRX.EMP_NO) AS EMPCODE,
 EMP_BNK.RECEIVER_BANK_NAME BANK_NAME,
 ISNULL(RTRIM(dbo.BANKTRX.BANK_AC_NO), '') AS ACC_NO,
 SUM(TRAN_AMT)TRAN_AMT,
 EX_RATE, RTRIM(dbo.BANKTRX.CURR_CODE) AS CURR_CODE, BANKTRX.BANK_ID, EMP_BNK.BANK_BRANCH,
 SUM(BANK_AMT)BANK_AMT FROM EMP_BNK
 INNER JOIN BANKTRX ON BANKTRX.EMP_NO = EMP_BNK.EMP_NO AND BANKTRX.TRXID = EMP_BNK.TRANSACTIONID
 WHERE EMP_BNK.EMP_NO IN ('" + param["EmpList"].ToString().Trim() + @"')
 AND PERIOD = @sqlParaLoginPeriod
 AND BANKTRX.CYCLE IN ('" + param["Cycles"].ToString().Trim() + @"') AND TRAN_AMT <> 0
 GROUP BY BANKTRX.EMP_NO, BANKTRX.BANK_ID, BANKTRX.BANK_AC_NO,
 EMP_BNK.RECEIVER_BANK_NAME, BANKTRX.EX_RATE, BANKTRX.CURR_CODE, EMP_BNK.BANK_BRANCH) A LEFT JOIN BANKMASTER ON A.BANK_ID = BankMaster.BANK_ID AND A.BANK_BRANCH = BankMaster.BANK_BRANCH ";

            // The customized company gets one plain row per account, with the bank name in BANK_ID
            // and an empty EMP_NAME. Any other value gets two rows per account: NUMBER n becomes
            // 2n-1 for the bank name and 2n for the details, so account 1 fills rows 1 and 2 and
            // account 2 fills rows 3 and 4. Under UNION ALL the first SELECT names the columns, so
            // the account number lands in BANKNAME, and the '' placeholders in FLOAT columns come
            // back as 0.
            switch (CustomizeCompany)
            {
                case "DORVOLOR":
                    sql_SELECT +=
                    @"
 SELECT EMPCODE, '' AS EMP_NAME, ACC_NO BANK_AC_NO,BANKNAME BANK_ID,BANK_AMT AMT, CURR_CODE CURR_CODE FROM @TEMP";
                    break;
                default:
                    sql_SELECT +=
                    @"
 SELECT 2*NUMBER-1 NUMBER,EMPCODE,ISNULL(BANKNAME,'') BANKNAME,'' TRAN_AMT,'' EX_RATE, ''    CURR_CODE,'' BANK_ID,'' BANK_AMT FROM @TEMP
 UNION ALL
 SELECT 2*NUMBER NUMBER,EMPCODE,ACC_NO,TRAN_AMT,EX_RATE,CURR_CODE,BANK_ID,BANK_AMT FROM @TEMP
 ORDER BY NUMBER";
                    break;
            }

            // Appended after either branch, so the default branch's ORDER BY stays part of its
            // UNION.
            sql_SELECT +=
@"
 SET NOCOUNT OFF;";

            DataTable dt = new DataTable();

            // LoginPeriod is bound as @sqlParaLoginPeriod, while EmpList and Cycles are already in
            // the text.
            param.Add(dbconn.ParamSyntax + "sqlParaLoginPeriod", param["LoginPeriod"].ToString().Trim());

            dbconn.FillTable(sql_SELECT, false, ref dt, param);

            param.Remove(dbconn.ParamSyntax + "sqlParaLoginPeriod");

            return dt;
        }

        /// <summary>
        /// Returns two payslip message lines per listed employee. PayslipMsg '0' uses the
        /// employee's own MESSAGE1 and MESSAGE2; any other value uses the messages of the DEFAULT
        /// profile in PAYPARA1, chosen by TOP 1 without an ORDER BY when several such rows exist.
        /// </summary>
        public DataTable PaySlip_Get_Message(DbConnect dbconn, Dictionary<string, object> param)
        {
            string sql_SELECT =
@"SET NOCOUNT ON;

 SELECT EMP_NO,
 CASE WHEN @sqlParaPayslipMsg = '0' THEN EMPLOYEE.MESSAGE1 ELSE (SELECT TOP 1 P.PAY_MESSAGE1 FROM PAYPARA1 P WHERE PROFILECODE = 'DEFAULT')END AS MESSAGE1,
 CASE WHEN @sqlParaPayslipMsg = '0' THEN EMPLOYEE.MESSAGE2 ELSE (SELECT TOP 1 P.PAY_MESSAGE2 FROM PAYPARA1 P WHERE PROFILECODE = 'DEFAULT') END AS MESSAGE2
 FROM EMPLOYEE WHERE EMP_NO IN('" + param["EmpList"].ToString().Trim() + @"');SET NOCOUNT OFF;";
            DataTable dt = new DataTable();

            param.Add(dbconn.ParamSyntax + "sqlParaPayslipMsg", param["PayslipMsg"].ToString().Trim());

            dbconn.FillTable(sql_SELECT, false, ref dt, param);

            param.Remove(dbconn.ParamSyntax + "sqlParaPayslipMsg");

            return dt;
        }

        public Dictionary<string, byte[]> Payslip_Get_Com_Image(DbConnect dbconn, Dictionary<string, object> param)
        {
            string emps = param["EmpList"].ToString().Trim();

            string sql_SELECT =
@"SELECT EMPCODE,Photograph FROM
                    (SELECT EMPCODE, COMPANY, ROW_NUMBER() OVER (PARTITION BY EMPCODE ORDER BY ID DESC) AS SEQ FROM P_HTRX
                    WHERE P_HTRX.PERIOD = @LoginPeriod
                    AND P_HTRX.CYCLE IN ('" + param["Cycles"]?.ToString()+ @"')AND ISNULL(P_HTRX.TRIAL_RUN,'')<> 'T'
                    AND EMPCODE IN('" + emps + @"')) COMPANY LEFT JOIN COMPANIES ON CompanyCode = COMPANY.COMPANY
                    WHERE SEQ = 1";
            DataTable dt = new DataTable();

            dbconn.FillTable(sql_SELECT, false, ref dt, param);

            // Errors surface only through ErrMsg, so a non-empty message is turned into an
            // exception here; a null ErrMsg counts as no error.
            if (!string.IsNullOrEmpty(dbconn.ErrMsg))
            {
                throw new Exception(dbconn.ErrMsg);
            }

            // ToDictionary throws on a duplicate key, but SEQ = 1 keeps one row per EMPCODE, and
            // SQL Server ignores trailing spaces when it partitions. Codes are trimmed, so lookups
            // must use trimmed codes.
            var Com_result = dt.AsEnumerable().ToDictionary<DataRow, string, byte[]>(
                row => row.Field<string>("EMPCODE").Trim() , row => row.Field<byte[]>("Photograph"));
            
            return Com_result;
        }



        public DataTable PaySlip_Get_Leave(DbConnect dbconn, Dictionary<string, object> param)
        {
            // CUR_MTH is this month's cumulative TXTAKE minus last month's, so 5 days taken to
            // date and 3 last month gives 2. The prior month is found as MONTH = current month -
            // 1, so in month 01 it looks for month 0, finds nothing, and CUR_MTH equals the full
            // TXTAKE. Under UNION ALL the columns line up by position, so LEAVE_DESC, CUR_MTH and
            // YTD fill DESC, CURRENT and YEARLY, which the outer SELECT renames and rounds to two
            // decimals.
            string sql_SELECT =
@"DECLARE @TBLLEAVE AS TABLE (ID INT,EMPCODE VARCHAR(20),[LEAVE_DESC] NVARCHAR(150),ENTITLE FLOAT,[CUR_MTH] FLOAT,[YTD] FLOAT, BALANCE FLOAT)
 INSERT INTO @TBLLEAVE
 SELECT
 CASE WHEN LEAVE_CODE = 'ANNU' THEN 6
 WHEN LEAVE_CODE = 'SICK' THEN 7 END ID,
 RTRIM(O.EMPCODE)AS EMPCODE, CASE WHEN O.LEAVE_CODE = 'ANNU' THEN 'Annual Leave' ELSE 'Sick Leave' END AS LEAVE_DESC,
 O.TXENTITLE AS ENTITLE,
 ISNULL(TXTAKE - ISNULL((SELECT TXTAKE FROM EMP_LVTX WHERE[YEAR] = LEFT(@LoginPeriod, 4) AND MONTH = CONVERT(INT, RIGHT(@LoginPeriod, 2)) - 1
 AND LEAVE_CODE = O.LEAVE_CODE AND EMPCODE = O.EMPCODE), 0), 0) AS CUR_MTH,
 O.TXTAKE AS YTD, O.TXBALANCE AS BALANCE FROM EMP_LVTX AS O WHERE O.[YEAR] = LEFT(@LoginPeriod, 4)AND O.[MONTH] = RIGHT(@LoginPeriod, 2)
 AND O.LEAVE_CODE IN (SELECT* FROM dbo.GetINValue(@Leave))
 AND EMPCODE IN('" + param["EmpList"].ToString().Trim() + @"')
 SELECT ID,EMPCODE,[DESC]LEAVE_DESC,ENTITLE,CONVERT(DECIMAL(18,2),[CURRENT]) [CUR_MTH],CONVERT(DECIMAL(18,2),[YEARLY]) [YTD],CONVERT(DECIMAL(18,2),[BALANCE])[BALANCE] FROM 
 (select CASE WHEN PAYCODE = 'NETT_WAGE' THEN 1
 WHEN PAYCODE = 'GROSS_WAGE' THEN 2
 WHEN PAYCODE = 'CPF_WAGE' THEN 3
 WHEN PAYCODE = 'CPFEMP' THEN 4 END ID,
 EMPCODE,
 CASE WHEN PAYCODE = 'NETT_WAGE' THEN 'NETT PAY'
 WHEN PAYCODE = 'CPFEMP' THEN 'Employee CPF'
 WHEN PAYCODE = 'CPF_WAGE' THEN 'CPF Wage'
 ELSE dbo.udf_TitleCase(REPLACE(PAYCODE, '_', ' ')) END[DESC],
 0 ENTITLE,
 SUM(CASE WHEN PAYCODE = 'CPFEMP' THEN ABS(CV_AMT_EE) ELSE CV_AMT_EE END)[CURRENT],
 (SELECT SUM(CASE WHEN PAYCODE = 'CPFEMP' THEN ABS(CV_AMT_EE) ELSE CV_AMT_EE END) FROM P_HTRX P1 WHERE P1.EMPCODE = P_HTRX.EMPCODE
 AND P1.PERIOD BETWEEN LEFT(@LoginPeriod, 4) + '01' AND @LoginPeriod AND P1.PAYCODE = P_HTRX.PAYCODE AND P1.TRIAL_RUN <>'T' AND P1.CYCLE IN('" + param["Cycles"].ToString() + @"'))[YEARLY],
 0.0[BALANCE]
 from P_HTRX, EMPLOYEE
 where P_HTRX.EMPCODE = EMPLOYEE.EMP_NO
 and EMPCODE IN('" + param["EmpList"].ToString().Trim() + @"')
 and PERIOD = @LoginPeriod AND CYCLE IN('" + param["Cycles"].ToString() + @"')
 and paycode IN('NETT_WAGE', 'GROSS_WAGE', 'CPF_WAGE', 'CPFEMP')
 and TRIAL_RUN <> 'T'
 group by EMPCODE,PAYCODE,TRIAL_RUN
 UNION ALL
 select 5 SEQ,EMPCODE,'Employer CPF'[DESC],0 ENTITLE,
 SUM(CV_AMT_ER)[CURRENT],
 (SELECT SUM(CV_AMT_ER) FROM P_HTRX P1 WHERE P1.EMPCODE = P_HTRX.EMPCODE
 AND P1.PERIOD BETWEEN LEFT(@LoginPeriod, 4) + '01' AND @LoginPeriod AND P1.PAYCODE = P_HTRX.PAYCODE AND P1.TRIAL_RUN <>'T' AND P1.PAYCODE=P_HTRX.PAYCODE AND P1.CYCLE IN('" + param["Cycles"].ToString() + @"')) [YEARLY],
 0.0 [BALANCE]
 from P_HTRX, EMPLOYEE
 where P_HTRX.EMPCODE=EMPLOYEE.EMP_NO
 and EMPCODE IN('" + param["EmpList"].ToString().Trim() + @"')
 and PERIOD = @LoginPeriod AND CYCLE IN('" + param["Cycles"].ToString() + @"')
 and paycode IN('CPFEMP')
 and TRIAL_RUN<> 'T'
 group by EMPCODE, PAYCODE, TRIAL_RUN
 UNION ALL
 SELECT * FROM @TBLLEAVE
 )A WHERE A.[ID] IS NOT NULL ORDER BY EMPCODE,ID";

            DataTable dt = new DataTable();

            // @LoginPeriod and @Leave come from param, while EmpList and Cycles are pasted into
            // the text.
            dbconn.FillTable(sql_SELECT, false, ref dt, param);

            return dt;
        }

        public DataTable PaySlip_Get_SGDExRate(DbConnect dbconn, Dictionary<string, object> param)
        {
            string sql_SELECT = @"SELECT [EX_RATE],[CURR],[EXCODE] FROM [dbo].[EXRATE] where period = @LoginPeriod and EXCODE = 'SGD'";
            DataTable dt = new DataTable();

            dbconn.FillTable(sql_SELECT, false, ref dt, param);

            return dt;


        }
        /// <summary>
        /// Takes a plain list instead of param and binds nothing: the codes are joined with "','"
        /// into the IN list, and an empty list gives IN(''). For each employee it returns the
        /// default address of type 1 or 6 with the highest ADDRESSID. Address3 joins Address3,
        /// COUNTRY and Postal with spaces and trims only the right end, so an empty Address3 leaves
        /// a leading space, as in ' X 123'. A NULL COUNTRY or Postal makes the whole Address3 NULL
        /// under default null concatenation.
        /// </summary>
        public DataTable PaySlip_Get_Address(DbConnect dbconn, List<string> emps)
        {
            string sql_SELECT =
@"SELECT EMP_NO, Address1, Address2, Address3 FROM (
                                            select Addresses.EMP_NO, Address1, Address2, RTRIM(ISNULL(RTRIM(Address3),'') + ' ' + RTRIM(COUNTRY) + ' ' + RTRIM(Postal)) AS Address3, ROW_NUMBER() OVER (PARTITION BY Addresses.EMP_NO ORDER BY ADDRESSID DESC) AS SEQ 
                                            from Addresses WHERE EMP_NO IN('" + string.Join("','", emps) + @"')AND ISDEFAULT='T' and AddressType IN ('1','6')) A WHERE A.SEQ = 1";

            DataTable dt = new DataTable();

            dbconn.FillTable(sql_SELECT, false, ref dt);
            return dt;
        }

        /// <summary>
        /// Narrows param["EmpList"] to employees with a non-zero AMT_EE on BASIC, one of the
        /// totals, NETT_WAGE or GROSS_WAGE for the period and cycles, excluding trial runs. The new
        /// list is joined with "','" and has no outer quotes, the form the other methods wrap in
        /// ('…'). If no employee qualifies, the list becomes empty and later IN('') filters match
        /// no non-blank code. Because param changes in place, later calls with the same dictionary
        /// see only these employees.
        /// </summary>
        public void PaySlip_Process_NonZeroPay(DbConnect dbconn, Dictionary<string, object> param)
        {
            string sql_SELECT =
@"SELECT EMPCODE FROM P_HTRX 
                        WHERE PERIOD=@LoginPeriod AND P_HTRX.CYCLE IN ('" + param["Cycles"]?.ToString() + @"') AND TRIAL_RUN <> 'T'AND PAYCODE IN ('BASIC','TOTAL_ALLOWANCE','TOTAL_DEDUCTION','TOTAL_BONUS','NETT_WAGE','GROSS_WAGE')
                        AND AMT_EE <> 0
                        AND EMPCODE
                        IN('" + param["EmpList"].ToString().Trim() + @"')GROUP BY EMPCODE HAVING COUNT(*) > 0";

            DataTable dt = new DataTable();

            dbconn.FillTable(sql_SELECT, false, ref dt, param);

            // Trim removes column padding, so the joined codes match the trimmed forms used
            // elsewhere in this class.
            param["EmpList"] = string.Join("','", dt.AsEnumerable().Select(e => e.Field<string>("EMPCODE").Trim()));
        }

        /// <summary>
        /// Inserts one TPAYSLIP row. The TPAYSLIP value is pasted into VALUES as raw SQL rather
        /// than bound, so it must be a complete literal or expression, such as 'T' with its quotes
        /// or a number; a null value leaves an empty slot and the statement fails to parse.
        /// PAYVIEWDATE is text converted with style 103, which reads day/month/year.
        /// </summary>
        public void PaySlip_TPaySlip_Save(DbConnect dbconn, Dictionary<string, object> param)
        {
            string sql_INSERT =
@"SET NOCOUNT ON;

INSERT INTO TPAYSLIP(EMPCODE, PERIOD, CYCLE, PAYSLIP, USERID, TPAYSLIP, VIEW_DATE) VALUES (@EMPCODE, @PERIOD, @PayCycle, @PAYSLIP, @USERID, " + param["TPAYSLIP"]?.ToString() + @", CONVERT(DATE, @PAYVIEWDATE, 103));

SET NOCOUNT OFF;";

            dbconn.ExecuteNonQuery(sql_INSERT, false, param);
        }

        /// <summary>
        /// Deletes TPAYSLIP rows for the bound login period and the pasted PayCycle list.
        /// ClearMethod "1" picks employees through XQUERY, a filter that must be empty or start
        /// with AND and may use TPAYSLIP and EMPLOYEE columns; any other value deletes exactly the
        /// codes in EmpList.
        /// </summary>
        public void PaySlip_TPaySlip_Clear(DbConnect dbconn, Dictionary<string, object> param)
        {
            string sql;

            if (param["ClearMethod"].ToString().Trim() == "1")
            {
                sql =
@"DELETE FROM TPAYSLIP WHERE PERIOD = @sqlParaLoginPeriod AND CYCLE IN ('" + param["PayCycle"]?.ToString() + @"')
 AND EMPCODE IN (SELECT EMPCODE FROM TPAYSLIP,EMPLOYEE WHERE TPAYSLIP.EMPCODE=EMPLOYEE.EMP_NO " + param["XQUERY"]?.ToString() + @")";
            }
            else
            {
                sql =
@"DELETE FROM TPAYSLIP WHERE PERIOD = @sqlParaLoginPeriod AND CYCLE IN ('" + param["PayCycle"]?.ToString() + @"')
 AND EMPCODE IN ('" + param["EmpList"].ToString().Trim() + @"')";
            }

            // The finally block removes this key whether the delete succeeds or throws, so param
            // is left as it came in. If the key is already present, this Add throws before the try
            // is reached.
            param.Add(dbconn.ParamSyntax + "sqlParaLoginPeriod", param["LoginPeriod"].ToString().Trim());

            try
            {
                dbconn.ExecuteNonQuery(sql, false, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param.Remove(dbconn.ParamSyntax + "sqlParaLoginPeriod");
            }
        }

        /// <summary>
        /// Appends one message to GLErrorLog and returns the whole log, sorted by description, in
        /// dt. A null period or employee number is bound as an empty string, and RTRIM strips
        /// trailing spaces from the number, so period X and employee 'E1  ' give 'X: Cost Centre is
        /// not assigned for Employee: E1'. The result is FillTable's success flag.
        /// </summary>
        public Boolean InsertGLErrorLog(DbConnect dbconn, ref DataTable dt, string empNo, string Period)
        {
            Boolean success = false;

            Dictionary<string, object> param = new Dictionary<string, object>
            {
                { dbconn.ParamSyntax + "sqlParaPeriod", Period ?? "" },
                { dbconn.ParamSyntax + "sqlParaEmpNo", empNo ?? "" }
            };

            string SQL_INSERT_ERRORLOG = @"INSERT INTO GLErrorLog (ErrorDescription)
 SELECT @sqlParaPeriod + ': Cost Centre is not assigned for Employee: '+RTRIM(@sqlParaEmpNo) 
 SELECT * FROM GLErrorLog order by ErrorDescription";

            // Both statements run as one batch; the INSERT yields no result set, so dt is filled
            // from the final SELECT.
            success = dbconn.FillTable(SQL_INSERT_ERRORLOG, true, ref dt, param);

            if (!success) return false;

            return success;
        }

        /* ------------------------- Multi Currency Report [START] ------------------------- */
        public DataTable PivotMultiCurrencyErr_Get(DbConnect dbconn, Dictionary<string, object> param)
        {
            // Runs SP_PIVOT_MULTI_CHECKERR with six values copied from param under unprefixed
            // names and returns its result table. A missing key throws KeyNotFoundException while
            // the values are copied. Errors are detected through ErrMsg after the call, and a
            // non-empty message becomes the exception.
            DataTable dt = new DataTable();

            string sql_SELECT = string.Empty;

            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("PERIODFROM", param["PERIODFROM"]);
            dict.Add("PERIODTO", param["PERIODTO"]);
            dict.Add("CYCLE", param["CYCLE"]);
            dict.Add("EXCODE", param["EXCODE"]);
            dict.Add("Query", param["Query"]);
            dict.Add("ISENCRYPT", param["ISENCRYPT"]);


            dbconn.ExecuteStoredProcedure("SP_PIVOT_MULTI_CHECKERR", dt, dict);

            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }

            return dt;
        }

        public DataTable GetRestDayDescription(DbConnect dbconn, Dictionary<string, object> param)
        {
            DataTable dtOFF = new DataTable();


            // Each code is '4-' plus RESTDAY_TYPE, the same '4-' prefix that
            // PivotMultiCurrencyReport_Get gives items in its ELSE branch, and the rows are
            // ordered by RD_STATUS. PROFILE is bound as @sqlParaProfile for this query only.
            string rdouery = @" SELECT '4-'+RESTDAY_TYPE AS CODE,RD_DESC FROM PPARA_RD WHERE PROFILECODE=@sqlParaProfile ORDER BY RD_STATUS";

            param.Add(dbconn.ParamSyntax + "sqlParaProfile", param["PROFILE"].ToString().Trim());
            bool success = dbconn.FillTable(rdouery, false, ref dtOFF, param);
            // The key is removed before the error check, so a failed query does not leave it
            // behind unless FillTable itself throws.
            param.Remove(dbconn.ParamSyntax + "sqlParaProfile");

            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }

            return dtOFF;
        }

        /// <summary>
        /// Returns the multi-currency report rows for PERIODFROM to PERIODTO. NEW equal to "FALSE",
        /// in any case after trimming, runs the inline SQL below; any other value runs
        /// SP_PIVOT_REPORT_MULTI with the same six values that PivotMultiCurrencyErr_Get sends.
        /// Either way, a non-empty ErrMsg becomes an exception.
        /// </summary>
        public DataTable PivotMultiCurrencyReport_Get(DbConnect dbconn, Dictionary<string, object> param)
        {
            DataTable dt = new DataTable();

            string sql_SELECT = string.Empty;

            if (param["NEW"].ToString().Trim().ToUpper()=="FALSE")
            {

                // Three SELECTs are joined by UNION: every code except CPFEMP, EPF_EMP and the
                // excluded ones, then the employee side and the employer side of CPFEMP and
                // EPF_EMP as separate 4-…EE and 4-…ER codes. The digit prefix fixes the order when
                // rows sort by PAYCODE: 1 BASIC, 2 GROSS_WAGE, 3 contribution codes, 4 other items
                // named by their ALLOWNCE description, 5 NETT_WAGE, 7 wage bases, 8 SDF, 9 FWL.
                // UNION also removes fully identical rows. The Query fragment is pasted into all
                // three WHERE clauses and must start with AND.
                sql_SELECT =
@"SET NOCOUNT ON;

-----------------------------
-- Without CPFEMP, EPF_EMP --
-----------------------------
SELECT
    EMPSERV.COMPANY, RTRIM(EMPSERV.PERIOD) AS PERIOD, P_HTRX.CYCLE, EMPCODE AS EMP_NO, RTRIM(EMP_NAME) AS EMP_NAME,
    CASE
        WHEN RTRIM(PAYCODE) = 'BASIC' THEN '1-BASIC'
        WHEN RTRIM(PAYCODE) = 'GROSS_WAGE' THEN '2-GROSS_WAGE' 
        WHEN (RTRIM(PAYCODE) = 'CDAC' OR RTRIM(PAYCODE) = 'SINDA' OR RTRIM(PAYCODE) = 'EUCF' OR RTRIM(PAYCODE) = 'MOSQ') THEN '3-' + RTRIM(PAYCODE)
        WHEN RTRIM(PAYCODE) = 'NETT_WAGE' THEN '5-NETT_WAGE'
        WHEN RTRIM(PAYCODE) = 'CPF_WAGE' OR RTRIM(PAYCODE) = 'EPF_WAGE' THEN '7-' + PAYCODE
        WHEN RTRIM(PAYCODE) = 'SDF' THEN '8-' + RTRIM(PAYCODE)
        WHEN RTRIM(PAYCODE) = 'FWL' THEN '9-' + RTRIM(PAYCODE)
    ELSE
        '4-' + ISNULL((SELECT RTRIM([DESC]) FROM ALLOWNCE WHERE ALLOW_CODE = RTRIM(PAYCODE) AND [YEAR] = LEFT(@PERIODFROM, 4)), PAYCODE)
    END AS PAYCODE,
    RTRIM(DEPARTMENT_CODE) AS DEPARTMENT, RTRIM(P_HTRX.COSTCENTER) AS COST_CENTRE, P_HTRX.FCURR_CODE,
    CASE
        WHEN TRANSTYPE IN ('SHIFT', 'OVERTIME', 'LEAVE', 'ABSENT', 'RESTDAY', 'NPL_DAY', 'NPL_HOUR') THEN P_HTRX.FCURR_CODE
    ELSE
        P_HTRX.SCURR_CODE
    END AS SCURR_CODE,
    CASE
        WHEN RTRIM(PAYCODE) IN ('HRD', 'SDF') THEN CONVERT(DECIMAL(18, 2), P_HTRX.AMT_ER )
    ELSE
        CONVERT(DECIMAL(18, 2), P_HTRX.AMT_EE)
    END AS AMOUNT,
    E.EX_RATE,
    CONVERT(DECIMAL(18, 2), P_HTRX.BASE_EXCHANGE_RATE) AS BASE_EXCHANGE_RATE,
    CASE
        WHEN (TRANSTYPE IN ('SHIFT', 'OVERTIME', 'LEAVE', 'ABSENT', 'RESTDAY', 'NPL_DAY', 'NPL_HOUR') OR
              PAYCODE IN ('GROSS_WAGE', 'NETT_WAGE', 'CPF_WAGE',
                          'ABSENT_AMT', 'LATENESS_AMT', 'NPL_AMT', 'OTAMT', 'RESTAMT', 'SHIFTAMT',
		                   'DAILY_RATE', 'HOURLY_RATE',
		                   'TOTAL_ALLOWANCE', 'TOTAL_BONUS', 'TOTAL_DEDUCTION', 'TOTAL_NPL')) THEN 1
    ELSE
        CONVERT(DECIMAL(18, 15), P_HTRX.EXCHANGE_RATE)
    END AS EXCHANGE_RATE,
    CASE
        WHEN PAYCODE IN ('SDF', 'FWL') THEN FAMOUNT_ER
        WHEN TRANSTYPE IN ('SHIFT', 'OVERTIME', 'LEAVE', 'ABSENT', 'RESTDAY', 'NPL_DAY', 'NPL_HOUR') THEN AMT_EE
    ELSE
        FAMOUNT_EE
    END AS ORIGINAL_AMOUNT,
    CASE
        WHEN TRANSTYPE IN ('SHIFT', 'OVERTIME', 'LEAVE', 'ABSENT', 'RESTDAY', 'NPL_DAY', 'NPL_HOUR') THEN AMT_EE
        WHEN PAYCODE IN ('SDF', 'FWL') THEN FAMOUNT_ER * E.EX_RATE
        WHEN TRANSTYPE = 'ALLOW' THEN FAMOUNT_EE * P.EX_RATE
    ELSE
        FAMOUNT_EE * E.EX_RATE
    END AS CONVERTED_AMOUNT,
    '100.00%' AS D_PERCENT 
FROM
    EMPLOYEE
    INNER JOIN dbo.P_HTRX ON dbo.EMPLOYEE.EMP_NO = dbo.P_HTRX.EMPCODE
    INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO AND P_HTRX.PERIOD=EMPSERV.PERIOD
    LEFT JOIN dbo.EXRATE AS E ON RTRIM(EMPLOYEE.FCURR_CODE) = RTRIM(E.CURR) AND E.EXCODE = @EXCODE AND E.PERIOD = EMPSERV.PERIOD -- Joined with EMPLOYEE table AS 'E'
    LEFT JOIN dbo.EXRATE AS P ON RTRIM(P_HTRX.FCURR_CODE) = RTRIM(P.CURR) AND P.EXCODE = @EXCODE AND P.PERIOD = P_HTRX.PERIOD -- Joined with P_HTRX table AS 'P'
WHERE
    P_HTRX.PERIOD BETWEEN @PERIODFROM AND @PERIODTO AND EMPSERV.PERIOD BETWEEN @PERIODFROM AND @PERIODTO AND CYCLE IN ('" + param["CYCLE"].ToString() + @"') AND PAYCODE NOT IN ('CPFEMP', 'EPF_EMP', 'ANLV_BAL', 'BASICNVC', 'NVC', 'TOTAL_GROSS_WAGE')
    " + param["Query"].ToString() + @"

UNION

---------------------------------------
-- Only Amount EE of CPFEMP, EPF_EMP --
---------------------------------------
SELECT
    EMPSERV.COMPANY, RTRIM(EMPSERV.PERIOD) AS PERIOD, P_HTRX.CYCLE, EMPCODE AS EMP_NO, RTRIM(EMP_NAME) AS EMP_NAME,
    CASE
        WHEN PAYCODE = 'CPFEMP' THEN '4-CPFEMPEE'
        WHEN PAYCODE = 'EPF_EMP' THEN '4-EPFEMPEE'
    END AS PAYCODE,
    RTRIM(DEPARTMENT_CODE) AS DEPARTMENT, RTRIM(P_HTRX.COSTCENTER) AS COST_CENTRE, P_HTRX.FCURR_CODE, P_HTRX.SCURR_CODE,
    CONVERT(DECIMAL(18, 2), P_HTRX.AMT_EE) AS AMOUNT,
    EXRATE.EX_RATE,
    CONVERT(DECIMAL(18, 2), P_HTRX.BASE_EXCHANGE_RATE) AS BASE_EXCHANGE_RATE,
    CONVERT(DECIMAL(18, 15), P_HTRX.EXCHANGE_RATE) AS EXCHANGE_RATE,
    FAMOUNT_EE AS ORIGINAL_AMOUNT,
    FAMOUNT_EE * dbo.EXRATE.EX_RATE AS CONVERTED_AMOUNT,
    '100.00%' AS D_PERCENT 
FROM
    EMPLOYEE
    INNER JOIN dbo.P_HTRX ON dbo.EMPLOYEE.EMP_NO = dbo.P_HTRX.EMPCODE
    INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO AND P_HTRX.PERIOD=EMPSERV.PERIOD
    LEFT JOIN dbo.EXRATE ON RTRIM(EMPLOYEE.FCURR_CODE) = RTRIM(dbo.EXRATE.CURR) AND dbo.EXRATE.EXCODE = @EXCODE AND dbo.EXRATE.PERIOD = EMPSERV.PERIOD
WHERE
    P_HTRX.PERIOD BETWEEN @PERIODFROM AND @PERIODTO AND EMPSERV.PERIOD BETWEEN @PERIODFROM AND @PERIODTO AND CYCLE IN ('" + param["CYCLE"].ToString() + @"') AND PAYCODE IN ('CPFEMP', 'EPF_EMP')
    " + param["Query"].ToString() + @"

UNION

---------------------------------------
-- Only Amount ER of CPFEMP, EPF_EMP --
---------------------------------------
SELECT
    EMPSERV.COMPANY, RTRIM(EMPSERV.PERIOD) AS PERIOD, P_HTRX.CYCLE, EMPCODE AS EMP_NO, RTRIM(EMP_NAME) AS EMP_NAME,
    CASE
        WHEN PAYCODE = 'CPFEMP' THEN '4-CPFEMPER'
        WHEN PAYCODE = 'EPF_EMP' THEN '4-EPFEMPER'
    END AS PAYCODE,
    RTRIM(DEPARTMENT_CODE) AS DEPARTMENT, RTRIM(P_HTRX.COSTCENTER) AS COST_CENTRE, P_HTRX.FCURR_CODE, P_HTRX.SCURR_CODE,
    CONVERT(DECIMAL(18, 2), P_HTRX.AMT_ER) AS AMOUNT,
    EXRATE.EX_RATE,
    CONVERT(DECIMAL(18, 2), P_HTRX.BASE_EXCHANGE_RATE) AS BASE_EXCHANGE_RATE,
    CONVERT(DECIMAL(18, 15), P_HTRX.EXCHANGE_RATE) AS EXCHANGE_RATE,
    FAMOUNT_ER AS ORIGINAL_AMOUNT,
    FAMOUNT_ER * dbo.EXRATE.EX_RATE AS CONVERTED_AMOUNT,
    '100.00%' AS D_PERCENT 
FROM
    EMPLOYEE
    INNER JOIN dbo.P_HTRX ON dbo.EMPLOYEE.EMP_NO = dbo.P_HTRX.EMPCODE
    INNER JOIN dbo.EMPSERV ON dbo.EMPLOYEE.EMP_NO = dbo.EMPSERV.EMP_NO AND P_HTRX.PERIOD=EMPSERV.PERIOD 
    LEFT JOIN dbo.EXRATE ON RTRIM(EMPLOYEE.FCURR_CODE) = RTRIM(dbo.EXRATE.CURR) AND dbo.EXRATE.EXCODE = @EXCODE AND dbo.EXRATE.PERIOD = EMPSERV.PERIOD
WHERE
    P_HTRX.PERIOD BETWEEN @PERIODFROM AND @PERIODTO AND EMPSERV.PERIOD BETWEEN @PERIODFROM AND @PERIODTO AND CYCLE IN ('" + param["CYCLE"].ToString() + @"') AND PAYCODE IN ('CPFEMP', 'EPF_EMP')
    " + param["Query"].ToString() + @"

ORDER BY
    EMP_NO, PAYCODE;

SET NOCOUNT OFF;";

                // CONVERTED_AMOUNT keeps time-based items at AMT_EE. It multiplies SDF and FWL
                // employer foreign amounts and most other items by E, the rate for the employee's
                // currency, and allowances by P, the rate for the transaction's own currency. A
                // FAMOUNT_EE of 100 at an EX_RATE of 3.2 gives 320. Both rate joins are LEFT
                // JOINs, so a missing rate gives NULL, not zero.
                dbconn.FillTable(sql_SELECT, false, ref dt, param);
            }
            else
            {
                // The procedure receives the six values under plain names, and the Query text goes
                // in as a value rather than being pasted here.
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("PERIODFROM", param["PERIODFROM"]);
                dict.Add("PERIODTO", param["PERIODTO"]);
                dict.Add("CYCLE", param["CYCLE"]);
                dict.Add("EXCODE", param["EXCODE"]);
                dict.Add("Query", param["Query"]);
                dict.Add("ISENCRYPT", param["ISENCRYPT"]);
                dbconn.ExecuteStoredProcedure("SP_PIVOT_REPORT_MULTI", dt, dict);
            }

           

            // Checked after both branches, because neither FillTable nor ExecuteStoredProcedure is
            // relied on to throw.
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }

            return dt;
        }

        /// <summary>
        /// Returns each employee's cost-centre shares from COSTCTR for periods PERIODFROM to
        /// PERIODTO, with RATIO as D_PERCENT divided by 100, ordered by employee, period and
        /// largest share first. The Query fragment is pasted after the period filter and must start
        /// with AND. Rows are loaded through OpenTable rather than FillTable, and a non-empty
        /// ErrMsg is thrown.
        /// </summary>
        public DataTable dtSplitCostCtr(DbConnect dbconn, Dictionary<string, object> param)
        {
            DataTable dtSplitCostCtr = new DataTable();

            string sql_SELECT = @"SELECT 
 EMPCODE,D_PERCENT,D_PERCENT/100 AS RATIO,PERIOD,RTRIM(COST_CENTRE) AS COST_CENTRE,DEPARTMENT FROM COSTCTR,EMPLOYEE WHERE 
 COSTCTR.EMPCODE=EMPLOYEE.EMP_NO AND
 PERIOD BETWEEN @PERIODFROM AND @PERIODTO
 " + param["Query"].ToString() + @"
 ORDER BY COSTCTR.EMPCODE,PERIOD,D_PERCENT DESC";

            dbconn.OpenTable(sql_SELECT, dtSplitCostCtr, param);

            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
            {
                throw new Exception(dbconn.ErrMsg.Trim());
            }
            return dtSplitCostCtr;
        }

        public DataTable GetExchangeRate(DbConnect dbconn, Dictionary<string, object> param)
        {
            string sql_SELECT =
@"SET NOCOUNT ON;

SELECT PERIOD, CURR AS SOURCECURRENCY, EXCODE AS TARGETCURRENCY, EX_RATE, BOOK_RATE  FROM EXRATE WHERE PERIOD = @PERIOD 

SET NOCOUNT OFF;";
            DataTable dt = new DataTable();

            dbconn.FillTable(sql_SELECT, false, ref dt, param);

            return dt;
        }
        /* ------------------------- Multi Currency Report [END] ------------------------- */
    }
}
