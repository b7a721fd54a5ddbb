/*
 * Builds, but does not run, a SQL text that totals bank-transaction amounts per employee for one
 * period and the given cycles. The printBy code picks the filter column and, for department, cost
 * centre or company, wraps the per-employee query in an outer query that sums again by that
 * column. multiCurrency "L" converts foreign-currency rows through an exchange-rate join. The
 * amount column name "OTHERAMT" switches the sums from positive to negative amounts.
 */
using System;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayhistoryAdapter
    {
        /// <summary>
        /// condition, xquery, uquery, cycle and amtColumn are pasted into the SQL text unchanged;
        /// amtColumn names both output columns, so "X" yields X and ORIX.
        /// </summary>
        private string CreateBankCashCheqSqlQuery(string printBy, string variable, string amtColumn, string condition, string period, string cycle, string xquery, string uquery, string multiCurrency, string companyCurrCode)
        {
            // Doubling single quotes keeps these values inside their SQL string literals; null
            // becomes an empty string.
            variable = (variable ?? string.Empty).Replace("'", "''");
            period = (period ?? string.Empty).Replace("'", "''");
            companyCurrCode = (companyCurrCode ?? string.Empty).Replace("'", "''");

            string selectHeaderQuery = string.Empty;
            string groupBy = string.Empty;

            string columnQuery1 = string.Empty;
            string columnQuery2 = string.Empty;

            string whereCondition = string.Empty;

            // Any printBy other than "D", "C" or "Y", null included, leaves groupBy empty, so the
            // result is per employee only.
            switch (printBy)
            {
                case "D":
                    groupBy = "DEPARTMENT";
                    columnQuery1 = ",EMPSERV.DEPARTMENT";
                    whereCondition = "AND EMPSERV.DEPARTMENT = '" + variable + "'";
                    columnQuery2 = ",EMPSERV.DEPARTMENT";
                    break;
                case "C":
                    groupBy = "COST_CENTRE";
                    columnQuery1 = ",EMPSERV.COST_CENTRE";
                    whereCondition = "AND EMPSERV.COST_CENTRE = '" + variable + "'";
                    columnQuery2 = ",EMPSERV.COST_CENTRE";
                    break;
                case "Y":
                    groupBy = "COMPANY";
                    // When variable is 'ALL', every row reports the literal ALL instead of its
                    // company, so the outer grouping collapses to one total row.
                    columnQuery1 = ",CASE WHEN 'ALL' = '" + variable + "' THEN 'ALL' ELSE EMPSERV.COMPANY END COMPANY";
                    whereCondition = "AND (EMPSERV.COMPANY = '" + variable + "' OR ('ALL' = '" + variable + "') )";
                    // The same CASE expression must repeat in GROUP BY, since SQL rejects
                    // ungrouped non-aggregate select expressions.
                    columnQuery2 = ",CASE WHEN 'ALL' = '" + variable + "' THEN 'ALL' ELSE EMPSERV.COMPANY END";
                    break;
                default:
                    groupBy = "";
                    columnQuery1 = "";
                    whereCondition = "AND EMPSERV.EMP_NO = '" + variable + "'";
                    columnQuery2 = "";
                    break;
            }

            // The parenthesis opened here is closed by finalQuery, which adds the FINALBANKTRX
            // alias and the outer GROUP BY.
            if (!string.IsNullOrEmpty(groupBy))
                selectHeaderQuery = "SELECT " + groupBy + ", SUM(" + amtColumn + ") " + amtColumn + ",SUM(ORI" + amtColumn + ") ORI" + amtColumn + " FROM(";

            string amtQuery = string.Empty;
            string currencyJoin = string.Empty;
            // Rows in the company currency use BANK_AMT; others use TRAN_AMT times the rate. With
            // no rate row the LEFT JOIN gives NULL and the rate falls back to 1, so TRAN_AMT 100
            // stays 100.
            if (multiCurrency == "L")
            {
                amtQuery = "SUM(ISNULL(CASE WHEN ISNULL(BANKTRX.CURR_CODE, '') = '" + companyCurrCode + "' THEN " + Query.Decrypt("BANK_AMT", EPayrollSession.IsEncrypt) + " ELSE " + Query.Decrypt("TRAN_AMT", EPayrollSession.IsEncrypt) + " * ISNULL(EXRATE.EX_RATE, 1)  END, 0) )";//for total amount             
                currencyJoin = "LEFT JOIN EXRATE ON EXRATE.CURR = BANKTRX.CURR_CODE AND EXRATE.[PERIOD] = BANKTRX.[PERIOD] AND EXRATE.EXCODE = '" + companyCurrCode + "'";
            }
            else
            {
                // Only positive amounts count: 100 and -30 total 100.
                amtQuery = "SUM(CASE WHEN " + Query.Decrypt("TRAN_AMT", EPayrollSession.IsEncrypt) + " > 0 THEN " + Query.Decrypt("TRAN_AMT", EPayrollSession.IsEncrypt) + " ELSE 0 END )";//for total amount                 
            }
            // OTHERAMT replaces the expression above with a sum of negatives only, so 100 and -30
            // total -30.
            if (amtColumn == "OTHERAMT")
            {
                if (multiCurrency == "L")
                    amtQuery = "SUM(ISNULL(CASE WHEN ISNULL(BANKTRX.CURR_CODE, '') = '" + companyCurrCode + "' THEN (CASE WHEN " + Query.Decrypt("BANK_AMT", EPayrollSession.IsEncrypt) + " < 0 THEN " + Query.Decrypt("BANK_AMT", EPayrollSession.IsEncrypt) + "  ELSE 0 END) ELSE (CASE WHEN " + Query.Decrypt("TRAN_AMT", EPayrollSession.IsEncrypt) + " < 0 THEN " + Query.Decrypt("TRAN_AMT", EPayrollSession.IsEncrypt) + " ELSE 0 END) * ISNULL(EXRATE.EX_RATE, 1)  END, 0) )";//for different column name/sum
                else
                    amtQuery = "SUM(CASE WHEN " + Query.Decrypt("TRAN_AMT", EPayrollSession.IsEncrypt) + " < 0 THEN " + Query.Decrypt("TRAN_AMT", EPayrollSession.IsEncrypt) + " ELSE 0 END )";//for different column name/sum
            }

            // The amount expression is selected twice, once under amtColumn and once with the ORI
            // prefix, giving the outer SUM both columns.
            string selectStatement =
            "SELECT EMPSERV.EMP_NO " + columnQuery1 + "\r\n" +
            "                            ," + amtQuery + " " + amtColumn + "\r\n" +
            "                            ," + amtQuery + " ORI" + amtColumn + " \r\n" +
            "\r\n" +
            "                            FROM BANKTRX \r\n" +
            "                            INNER JOIN EMPSERV ON EMPSERV.EMP_NO=BANKTRX.EMP_NO AND EMPSERV.PERIOD = BANKTRX.PERIOD\r\n" +
            "                            INNER JOIN EMPLOYEE ON EMPLOYEE.EMP_NO=EMPSERV.EMP_NO \r\n" +
            "                            " + currencyJoin + "\r\n" +
            "\r\n" +
            "                            WHERE BANKTRX.PERIOD = '" + period + "' AND CYCLE IN ('" + cycle + "') \r\n" +
            "                            " + whereCondition + "\r\n" +
            "                            " + xquery + " " + uquery + "\r\n" +
            "                            " + condition + "\r\n" +
            "\r\n" +
            "                            GROUP BY EMPSERV.EMP_NO " + columnQuery2;

            // With no grouping column, the query ends after the per-employee GROUP BY.
            string finalQuery = !string.IsNullOrEmpty(groupBy) ? " )FINALBANKTRX GROUP BY " + groupBy : "";

            return selectHeaderQuery + "\r\n" + selectStatement + "\r\n" + finalQuery;
        }
    }
}
