/*
 * Builds and runs SQL Server queries for payroll tax reporting. One method lists the employees for
 * a share-option form, and the others gather the pay codes that feed gross-salary and other income
 * categories. GetAllAllownace fills four named tables in DbConn's DataSet: tempPCAllow,
 * tempOtAllow, tempSfAllow and tempRdAllow. The Bonus, Director, Commission, Pension, Transport
 * and Entertainment pay-code methods never touch the database; they only filter those tables by
 * IS_TAX, so the loader must run first on the same DbConnect. Pay-code lists come back as a
 * fragment such as A','B','C, ready to place inside IN ('...'). Every query method keeps its text
 * in sSQL and its outcome in bResult, and on failure copies DbConn.ErrMsg into sErrMsg and returns
 * false.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using Lorrerex.DbUtil;
using Newtonsoft.Json;
using System.Web;
using System.Data.SqlClient;
using System.Security.Policy;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Web.SessionState;
using System.Linq;

namespace Lorrerex.eSolution.ePayroll.Adapters {
    public partial class CommonAdapter {
        /// <summary>
        /// Turns a value into text for use between single quotes in SQL by doubling each embedded
        /// quote, so O'Neil becomes O''Neil. A null value gives an empty string, so the literal
        /// becomes ''.
        /// </summary>
        private static string SqlLiteral(object value) {
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Re-escapes a list that is already joined with ',' so it can sit inside IN ('...'). The
        /// list is split on the ',' separator, and each piece first has doubled quotes collapsed
        /// and then every quote doubled again, so pieces that were already escaped are not escaped
        /// twice. For example, A','B''C splits to A and B''C, and B''C goes to B'C and back to
        /// B''C, giving A','B''C. An empty or null list returns empty, which yields IN ('').
        /// </summary>
        private static string SqlInList(string list) {
            if (string.IsNullOrEmpty(list))
                return string.Empty;
            return string.Join("','", list.Split(new[] { "','" }, StringSplitOptions.None)
                .Select(s => s.Replace("''", "'").Replace("'", "''")));
        }

        /// <summary>
        /// Lists the employees in the selected company who have a row in the year's APPD2X table
        /// (or APPD3X when sPARAM is S3), were hired before the next year began, do not have
        /// NATIONAL_CODE SING, and left within the given date range. The result goes into dt, one
        /// row per employee, sorted by SORTBY. The query reads item.sXquery, sUquery and sWquery
        /// and overwrites the last two from the session.
        /// </summary>
        public bool GetShareOptionIr21(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref DataTable dt) {

            // The table name is spliced directly into the FROM and join clauses. Only the two
            // table names shown here can be chosen.
            string box = "APPD2X";
            if (item.sPARAM == "S3")
                box = "APPD3X";

            // Cleared first so a filter from an earlier call on the same item cannot carry over
            // when the session no longer asks for one.
            item.sWquery = string.Empty;

            // In the Mco variant, a session that is not in query mode drops any user filter, and
            // one that is copies PayrollSession.UQuery into the filter.
            if (item.IsMcoVersion) {
                if (PayrollSession.sIsQuery == "N")
                    item.sUquery = "";
                else
                    item.sUquery = PayrollSession.UQuery;
            }

            // When the session flag is Q, the wage filter is used below as a NOT IN subquery. It
            // removes every employee that the filter matches, instead of keeping only those.
            if (PayrollSession.sIsWageHIde == "Q")
                item.sWquery = PayrollSession.WQuery;

            // A non-empty UDRecordType clears IsExcludeIr21Emp on the caller's item. That flag is
            // not read by the query built here.
            if (item.UDRecordType != "")
                item.IsExcludeIr21Emp = false;

            // Any value other than EMP_NAME, including null or empty, becomes EMP_NO, so the sort
            // below only ever sees these two keys.
            if (item.SORTBY != "EMP_NAME")
                item.SORTBY = "EMP_NO";
            dt = new DataTable();

            // ROWNO is numbered from 0 in EMP_NO order. It is fixed here and is not renumbered
            // when the table is later re-sorted by name. Convert.ToInt32 on sYear throws if the
            // year is not numeric.
            sSQL = " SELECT ROW_NUMBER() OVER (ORDER BY EMPLOYEE.EMP_NO)-1 ROWNO, RTRIM(EMPLOYEE.EMP_NO) EMP_NO, EMP_NAME\r\n"
                + " FROM EMPLOYEE," + box + "\r\n"
                + " WHERE EMPLOYEE.EMP_NO<>'' " + item.sXquery + item.sUquery + "\r\n"
                + " AND EMPLOYEE.EMP_NO = " + box + ".EMP_NO AND " + box + ".[YEAR] =" + Convert.ToInt32(item.sYear).ToString()
                + (item.sWquery.ToString() != string.Empty ? " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <>'' " + item.sWquery + ")" : "");

            // Requires hiring before 1 January of the following year. For sYear 2023 the condition
            // is HIRED_DATE < '2024-01-01'.
            sSQL += "\r\n AND HIRED_DATE < '" + (Convert.ToInt32(item.sYear) + 1).ToString() + "-01-01'";

            // BETWEEN includes both end dates, so employees who left on dFromDate or on dToDate
            // are both listed. Dates are written as yyyy-MM-dd.
            sSQL += "\r\n AND (EMPLOYEE.NATIONAL_CODE<>'SING' OR EMPLOYEE.NATIONAL_CODE = 'SPR')\r\n"
                    + " AND EMPLOYEE.TERMINATION_DATE BETWEEN '" + item.dFromDate.ToString("yyyy-MM-dd") + "'\r\n"
                    + " AND '" + item.dToDate.ToString("yyyy-MM-dd") + "'";

            sSQL += " AND EMPLOYEE.COMPANYCODE='" + SqlLiteral(item.sCompanyCode) + "'";

            // Grouping keeps one row per employee even if the year table holds several rows for
            // the same EMP_NO.
            sSQL += " GROUP BY EMPLOYEE.EMP_NO, EMPLOYEE.EMP_NAME\r\n"
                + " ORDER BY EMPLOYEE.EMP_NO";

            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult) {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            } else {
                // The SQL always orders by EMP_NO. Re-sorting the default view and copying it with
                // ToTable gives dt name order when SORTBY is EMP_NAME, and leaves ROWNO values as
                // they were.
                dt.DefaultView.Sort = (item.SORTBY == "EMP_NO" ? "EMP_NO ASC" : "EMP_NAME ASC");
                dt = dt.DefaultView.ToTable();
                return bResult;
            }
        }

        /// <summary>
        /// Rounds a decimal to a whole number by working on its whole part n and the size of its
        /// fraction f. roundType 0 truncates toward zero, 1 moves away from zero on any fraction, 2
        /// rounds halves away from zero, and 3 returns the value unchanged. For example, -2.5 with
        /// type 2 gives n = -2 and f = 0.5, so the result is -2 + Sign(-2.5) = -3. With type 1, 2.3
        /// gives 3.
        /// </summary>
        public static decimal RoundNumber(decimal dNum, int roundType) {
            double d = 0;
            // The work is done in double, so the decimal value passes through a binary
            // floating-point conversion before it is truncated and compared.
            double c = Convert.ToDouble(dNum);
            double n = Math.Truncate(c);
            double f = c - n;
            f = Math.Abs(f);

            // A value with no fraction is returned as is for every roundType.
            if (f == 0) {
                d = c;
                return Convert.ToDecimal(d);
            }
            if (roundType == 0) {
                if (f > 0)
                    d = n;
            }
            if (roundType == 1) {
                if (f > 0)
                    d = n + Math.Sign(c);
            }
            if (roundType == 2) {
                if (f >= 0.5)
                    d = n + Math.Sign(c);
                if (f < 0.5)
                    d = n;
            }
            if (roundType == 3) {
                d = c;
            }
            return Convert.ToDecimal(d);
        }

        /// <summary>
        /// Cuts a value to the given number of decimal places without rounding, by scaling by
        /// 10^places in decimal, truncating and scaling back. For example, 1.2399 with places 2
        /// gives 123.99, then 123, then 1.23. Because truncation goes toward zero, -1.239 gives
        /// -1.23.
        /// </summary>
        public static double Truncate(double value, int places) {
            decimal c = Convert.ToDecimal(Math.Pow(10, places));
            decimal d = Convert.ToDecimal(value);
            return Convert.ToDouble((Math.Truncate(d * c) / c));
        }

        /// <summary>
        /// Builds the taxable gross-salary pay-code list for the employees, periods and profile in
        /// item. BASIC and TOTAL_NPL are always included, followed by the taxable allowance,
        /// overtime, shift and rest-day codes that appear in P_HTRX in that range. Each query
        /// result is appended code by code with a trailing ','. The trailing separator is cut once
        /// at the end.
        /// </summary>
        public bool GetGrossSalaryPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode) {
            DataTable tbl = new DataTable();

            // The list starts with two fixed codes. Every appended code also ends in ',', so the
            // string is never empty and the final trim always runs.
            sPayCode = "BASIC','TOTAL_NPL','";

            // Only allowances marked IS_TAX 1 for the given year that were actually paid as ALLOW
            // transactions to the listed employees in the period range are kept. GROUP BY keeps
            // one row per code.
            sSQL = "\r\n"
                 + " SELECT ALLOW_CODE ALLOWNCE FROM ALLOWNCE A,P_HTRX P \r\n"
                 + " WHERE [YEAR]='" + SqlLiteral(item.sYear) + "' AND A.IS_TAX = '1'\r\n"
                 + " AND A.ALLOW_CODE = P.PAYCODE\r\n"
                 + " AND P.TRANSTYPE = 'ALLOW'\r\n"
                 + " AND P.PERIOD BETWEEN '" + SqlLiteral(item.sFromPeriod) + "' AND '" + SqlLiteral(item.sToPeriod) + "'\r\n"
                 + $" AND P.EMPCODE IN ('" + SqlInList(item.sEmployeeList) + "')\r\n"
                 + " GROUP BY ALLOW_CODE";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempPCAllow");
            if (!bResult) {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            } else {

                // If no rows come back, nothing is appended and the method goes on to the overtime
                // query.
                if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0) {
                    tbl = DbConn.dbDataSet.Tables["tempPCAllow"];

                    for (int j = 0; j < tbl.Rows.Count; j++) {
                        // Quotes inside a code are doubled so that the finished list can be
                        // dropped straight into an IN ('...') clause.
                        sPayCode += tbl.Rows[j]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }

                // Overtime codes are kept only if their PPARA_OT row belongs to item.sProfileCode
                // and is marked taxable, and if they were paid as OVERTIME in the range.
                sSQL = "SELECT OT_DESC FROM PPARA_OT,P_HTRX P \r\n"
                 + " WHERE PPARA_OT.OT_DESC = P.PAYCODE \r\n"
                 + " AND P.TRANSTYPE = 'OVERTIME'\r\n"
                 + " AND P.PERIOD BETWEEN '" + SqlLiteral(item.sFromPeriod) + "' AND '" + SqlLiteral(item.sToPeriod) + "'\r\n"
                 + $" AND P.EMPCODE IN ('" + SqlInList(item.sEmployeeList) + "')\r\n"
                 + " AND PPARA_OT.PROFILECODE ='" + SqlLiteral(item.sProfileCode) + "'\r\n"
                 + " AND IS_TAX = '1' \r\n"
                 + " GROUP BY PPARA_OT.OT_DESC";

                bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempPCOT");

                if (!bResult) {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                } else {

                    // tbl is reset before each step, so a step with no rows appends nothing rather
                    // than reusing the previous rows.
                    tbl = new DataTable();

                    if (DbConn.dbDataSet.Tables["tempPCOT"] != null && DbConn.dbDataSet.Tables["tempPCOT"].Rows.Count > 0) {
                        tbl = DbConn.dbDataSet.Tables["tempPCOT"];

                        for (int j = 0; j < tbl.Rows.Count; j++) {
                            sPayCode += tbl.Rows[j]["OT_DESC"].ToString().Trim().Replace("'", "''") + "','";
                        }
                    }

                    // Shift codes are filtered the same way through PPARA_SF. The result is loaded
                    // under the table name tempPCOT, which the overtime step also used.
                    sSQL = "SELECT PPARA_SF.SHIFT_DESC FROM PPARA_SF,P_HTRX P\r\n"
                 + " WHERE PPARA_SF.SHIFT_DESC = P.PAYCODE \r\n"
                 + " AND P.TRANSTYPE = 'SHIFT'\r\n"
                 + " AND P.PERIOD BETWEEN '" + SqlLiteral(item.sFromPeriod) + "' AND '" + SqlLiteral(item.sToPeriod) + "'\r\n"
                 + $" AND P.EMPCODE IN ('" + SqlInList(item.sEmployeeList) + "')\r\n"
                 + " AND PPARA_SF.PROFILECODE ='" + SqlLiteral(item.sProfileCode) + "'\r\n"
                 + " AND IS_TAX = '1' \r\n"
                 + " GROUP BY PPARA_SF.SHIFT_DESC";

                    bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempPCOT");

                    if (!bResult) {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    } else {

                        tbl = new DataTable();

                        if (DbConn.dbDataSet.Tables["tempPCOT"] != null && DbConn.dbDataSet.Tables["tempPCOT"].Rows.Count > 0) {
                            tbl = DbConn.dbDataSet.Tables["tempPCOT"];

                            for (int j = 0; j < tbl.Rows.Count; j++) {
                                sPayCode += tbl.Rows[j]["SHIFT_DESC"].ToString().Trim().Replace("'", "''") + "','";
                            }
                        }

                        int iExists = 0;

                        // Checks the catalog for a PPARA_RD table. The count is 1 when it exists
                        // and 0 when it does not, which decides where rest-day taxability is read
                        // from.
                        sSQL = "SELECT Count(*) FROM sys.tables WHERE [object_id] = OBJECT_ID(N'PPARA_RD')";
                        bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref iExists);
                        if (!bResult) {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        } else {

                            if (iExists == 1) {
                                // With PPARA_RD present, each rest-day type carries its own
                                // RESTDAY_TAX flag for the profile, and only types flagged 1 are
                                // kept.
                                sSQL = " SELECT PPARA_RD.RESTDAY_TYPE PAYCODE FROM PPARA_RD,P_HTRX P \r\n"
                         + " WHERE PPARA_RD.RESTDAY_TYPE = P.PAYCODE \r\n"
                         + " AND P.TRANSTYPE = 'RESTDAY' \r\n"
                         + " AND P.PERIOD BETWEEN '" + SqlLiteral(item.sFromPeriod) + "' AND '" + SqlLiteral(item.sToPeriod) + "'\r\n"
                         + $" AND P.EMPCODE IN ('" + SqlInList(item.sEmployeeList) + "')\r\n"
                         + " AND PPARA_RD.PROFILECODE ='" + SqlLiteral(item.sProfileCode) + "'\r\n"
                         + " AND RESTDAY_TAX = '1' \r\n"
                         + " GROUP BY PPARA_RD.RESTDAY_TYPE";
                            } else {
                                // Without PPARA_RD, one setting applies to all rest-day codes: the
                                // RESTDAY_TAX of PAYPARA1's DEFAULT profile. Every rest-day code
                                // paid in the range is included when that setting is 1, and none
                                // are included otherwise.
                                sSQL = "SELECT distinct PAYCODE FROM P_HTRX P\r\n"
                       + " WHERE P.TRANSTYPE = 'RESTDAY'\r\n"
                       + " AND P.PERIOD BETWEEN '" + SqlLiteral(item.sFromPeriod) + "' AND '" + SqlLiteral(item.sToPeriod) + "'\r\n"
                       + " AND (SELECT DISTINCT RTRIM(RESTDAY_TAX) FROM PAYPARA1 WHERE PROFILECODE ='DEFAULT')= '1' \r\n"
                       + $" AND P.EMPCODE IN ('" + SqlInList(item.sEmployeeList) + "')";
                            }

                            bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempPCRS");

                            if (!bResult) {
                                sErrMsg = DbConn.ErrMsg;
                                return bResult;
                            } else {

                                tbl = new DataTable();

                                if (DbConn.dbDataSet.Tables["tempPCRS"] != null && DbConn.dbDataSet.Tables["tempPCRS"].Rows.Count > 0) {
                                    tbl = DbConn.dbDataSet.Tables["tempPCRS"];

                                    for (int j = 0; j < tbl.Rows.Count; j++) {
                                        sPayCode += tbl.Rows[j]["PAYCODE"].ToString().Trim().Replace("'", "''") + "','";
                                    }
                                }

                                // Removes the three characters ',' after the last code. For
                                // example, BASIC','TOTAL_NPL','A1','OT1',' becomes
                                // BASIC','TOTAL_NPL','A1','OT1.
                                if (sPayCode != string.Empty)
                                    sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);

                                return bResult;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the classification tables that the category pay-code methods read. Allowances go
        /// into tempPCAllow with IS_TAX and BFIELD, overtime into tempOtAllow, shift into
        /// tempSfAllow and rest-day into tempRdAllow. Each table holds ALLOWNCE and IS_TAX columns.
        /// Only codes paid to the listed employees in the period range and carrying one of the
        /// listed IS_TAX categories are loaded. A failure at any step returns false, and the tables
        /// after that step are not loaded.
        /// </summary>
        public bool GetAllAllownace(ref DbConnect DbConn, bool bWithTrans, CommonClass item) {
            DataTable tbl = new DataTable();

            // The CTE first narrows P_HTRX to distinct allowance codes paid in the range. Those
            // are then matched to the year's ALLOWNCE rows. BONUSP codes are left out, and this
            // list also accepts category 98, which the overtime, shift and rest-day lists do not.
            sSQL = $"WITH ALLOW_PHTRX AS (\r\n" +
                    $"                        SELECT DISTINCT PAYCODE FROM P_HTRX WHERE \r\n" +
                    $"                        TRANSTYPE = 'ALLOW' AND \r\n" +
                    $"                        [PERIOD] BETWEEN '{SqlLiteral(item.sFromPeriod)}' AND '{SqlLiteral(item.sToPeriod)}' AND \r\n" +
                    $"                        EMPCODE IN ('{SqlInList(item.sEmployeeList)}')\r\n" +
                    "                    )\r\n" +
                    $"                    SELECT ALLOW_CODE ALLOWNCE,IS_TAX,BFIELD FROM ALLOWNCE, ALLOW_PHTRX WHERE \r\n" +
                    $"                    ALLOW_CODE= ALLOW_PHTRX.PAYCODE AND \r\n" +
                    $"                    [YEAR] = '{SqlLiteral(item.sYear)}' \r\n" +
                    $"                    AND ALLOW_CODE NOT LIKE 'BONUSP%'\r\n" +
                    $"                    AND IS_TAX IN ('2','3','4','5','61','62','63','71','72','73','74','75','12','98','99') \r\n" +
                    $"                    GROUP BY ALLOW_CODE, IS_TAX, BFIELD";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempPCAllow");
            if (!bResult) {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            } else {

                if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0) {
                    tbl = DbConn.dbDataSet.Tables["tempPCAllow"];
                }

                // Overtime codes take IS_TAX from PPARA_OT and are grouped by code and category.
                // This query has no profile filter, so a code can appear once for each distinct
                // category it has across profiles.
                sSQL = "SELECT S.OT_DESC ALLOWNCE,IS_TAX  FROM PPARA_OT S, P_HTRX P \r\n"
                 + " WHERE S.OT_DESC = P.PAYCODE \r\n"
                 + " AND S.IS_TAX IN ('2','3','4','5','61','62','63','71','72','73','74','75','12','99') \r\n"
                 + " AND TRANSTYPE = 'OVERTIME' \r\n"
                 + " AND P.PERIOD BETWEEN '" + SqlLiteral(item.sFromPeriod) + "' AND '" + SqlLiteral(item.sToPeriod) + "'\r\n"
                 + $" AND P.EMPCODE IN ('" + SqlInList(item.sEmployeeList) + "')\r\n"
                 + " GROUP BY S.OT_DESC,IS_TAX ";

                bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempOtAllow");

                if (!bResult) {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                } else {

                    // Shift codes are loaded the same way from PPARA_SF, again without a profile
                    // filter.
                    sSQL = "SELECT S.SHIFT_DESC ALLOWNCE,IS_TAX  FROM PPARA_SF S, P_HTRX P \r\n"
                 + " WHERE S.SHIFT_DESC = P.PAYCODE \r\n"
                 + " AND S.IS_TAX IN ('2','3','4','5','61','62','63','71','72','73','74','75','12','99') \r\n"
                 + " AND TRANSTYPE = 'SHIFT' \r\n"
                 + " AND P.PERIOD BETWEEN '" + SqlLiteral(item.sFromPeriod) + "' AND '" + SqlLiteral(item.sToPeriod) + "'\r\n"
                 + $" AND P.EMPCODE IN ('" + SqlInList(item.sEmployeeList) + "')\r\n"
                 + " GROUP BY S.SHIFT_DESC,IS_TAX";

                    bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempSfAllow");

                    if (!bResult) {
                        sErrMsg = DbConn.ErrMsg;
                        return bResult;
                    } else {

                        // Rest-day codes have no per-code category here. Every distinct rest-day
                        // code gets the DEFAULT profile's RESTDAY_TAX as its IS_TAX, and all of
                        // them are loaded only when that value is one of the listed categories.
                        sSQL = " SELECT distinct PAYCODE ALLOWNCE,(SELECT DISTINCT RTRIM(RESTDAY_TAX) FROM PAYPARA1 WHERE PROFILECODE ='DEFAULT') IS_TAX FROM P_HTRX P \r\n"
               + " WHERE P.TRANSTYPE = 'RESTDAY' \r\n"
               + " AND P.PERIOD BETWEEN '" + SqlLiteral(item.sFromPeriod) + "' AND '" + SqlLiteral(item.sToPeriod) + "'\r\n"
               + " AND (SELECT DISTINCT RTRIM(RESTDAY_TAX) FROM PAYPARA1 WHERE PROFILECODE ='DEFAULT') \r\n"
                + " IN ('2','3','4','5','61','62','63','71','72','73','74','75','12','99') \r\n"
               + $" AND P.EMPCODE IN ('" + SqlInList(item.sEmployeeList) + "') ";

                        bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempRdAllow");

                        if (!bResult) {
                            sErrMsg = DbConn.ErrMsg;
                            return bResult;
                        } else

                            return bResult;
                    }
                }
            }
        }

        /// <summary>
        /// Reloads tempPCAllow with just the allowances in categories 61, 62 and 63 for the year
        /// and period range, excluding BONUSP codes. It uses the same table name and the same
        /// ALLOWNCE, IS_TAX and BFIELD columns as GetAllAllownace, so the Transport and
        /// Entertainment methods can read it in the same way.
        /// </summary>
        public bool GetAllAllownaceTax61_62_63(ref DbConnect DbConn, bool bWithTrans, CommonClass item) {
            DataTable tbl = new DataTable();

            sSQL = "SELECT ALLOW_CODE ALLOWNCE,IS_TAX,BFIELD FROM ALLOWNCE A,P_HTRX P \r\n"
                 + " WHERE [YEAR]='" + SqlLiteral(item.sYear) + "' AND A.IS_TAX IN ('61','62','63')\r\n"
                 + " AND A.ALLOW_CODE = P.PAYCODE\r\n"
                 + " AND A.ALLOW_CODE NOT LIKE 'BONUSP%'\r\n"
                 + " AND P.TRANSTYPE = 'ALLOW'\r\n"
                 + " AND P.PERIOD BETWEEN '" + SqlLiteral(item.sFromPeriod) + "' AND '" + SqlLiteral(item.sToPeriod) + "'\r\n"
                 + $" AND P.EMPCODE IN ('" + SqlInList(item.sEmployeeList) + "')\r\n"
                 + " GROUP BY ALLOW_CODE,IS_TAX,BFIELD";

            bResult = DbConn.OpenTable(sSQL, bWithTrans, "tempPCAllow");
            if (!bResult) {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            } else {

                return bResult;
            }
        }

        /// <summary>
        /// Collects category 2 pay codes from the four tables loaded by GetAllAllownace. It runs no
        /// query, always returns true, and sets sPayCode to an empty string when nothing matches or
        /// no table has been loaded.
        /// </summary>
        public bool GetBonusPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode) {
            DataTable tbl = new DataTable();
            DataRow[] result = null;

            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0) {
                tbl = DbConn.dbDataSet.Tables["tempPCAllow"];
                // DataTable.Select matches IS_TAX as the text '2', so a stored value with padding,
                // such as '2 ', would not match.
                result = tbl.Select("IS_TAX='2'");
                if (result != null && result.Length > 0) {
                    for (int j = 0; j < result.Length; j++) {
                        // Within allowances only, codes beginning with BONUSP in any letter case
                        // are skipped. Codes from the overtime, shift and rest-day tables are not
                        // checked for this prefix.
                        if (result[j]["ALLOWNCE"].ToString().Trim().ToUpper().StartsWith("BONUSP")) {
                            continue;
                        } else
                            sPayCode += result[j]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0) {
                tbl = DbConn.dbDataSet.Tables["tempOtAllow"];
                result = tbl.Select("IS_TAX='2'");
                if (result != null && result.Length > 0) {
                    for (int j = 0; j < result.Length; j++) {
                        sPayCode += result[j]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0) {
                tbl = DbConn.dbDataSet.Tables["tempSfAllow"];
                result = tbl.Select("IS_TAX='2'");
                if (result != null && result.Length > 0) {
                    for (int j = 0; j < result.Length; j++) {
                        sPayCode += result[j]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0) {
                tbl = DbConn.dbDataSet.Tables["tempRdAllow"];
                result = tbl.Select("IS_TAX='2'");
                if (result != null && result.Length > 0) {
                    for (int j = 0; j < result.Length; j++) {
                        sPayCode += result[j]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }



            // The check is needed here because the list starts empty. If it is still empty,
            // Substring would fail with a length of -3.
            if (sPayCode != string.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;


        }

        /// <summary>
        /// Works like GetBonusPayCode, but collects the codes whose IS_TAX is 3 from all four
        /// loaded tables. It has no BONUSP exclusion.
        /// </summary>
        public bool GetDirectorPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode) {
            DataTable tbl = new DataTable();
            DataRow[] result = null;

            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0) {
                tbl = DbConn.dbDataSet.Tables["tempPCAllow"];
                result = tbl.Select("IS_TAX='3'");
                if (result != null && result.Length > 0) {
                    for (int j = 0; j < result.Length; j++) {
                        sPayCode += result[j]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0) {
                tbl = DbConn.dbDataSet.Tables["tempOtAllow"];
                result = tbl.Select("IS_TAX='3'");
                if (result != null && result.Length > 0) {
                    for (int j = 0; j < result.Length; j++) {
                        sPayCode += result[j]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0) {
                tbl = DbConn.dbDataSet.Tables["tempSfAllow"];
                result = tbl.Select("IS_TAX='3'");
                if (result != null && result.Length > 0) {
                    for (int j = 0; j < result.Length; j++) {
                        sPayCode += result[j]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0) {
                tbl = DbConn.dbDataSet.Tables["tempRdAllow"];
                result = tbl.Select("IS_TAX='3'");
                if (result != null && result.Length > 0) {
                    for (int j = 0; j < result.Length; j++) {
                        sPayCode += result[j]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            // Drops the trailing ',' only when at least one code was added, so an empty result
            // stays an empty string.
            if (sPayCode != string.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;


        }

        /// <summary>
        /// Collects the category 4 codes from the four loaded tables in the same order: allowance,
        /// overtime, shift, rest-day. Each code is quote-escaped and the list is joined with ','.
        /// </summary>
        public bool GetCommisionPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode) {
            DataTable tbl = new DataTable();
            DataRow[] result = null;

            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0) {
                tbl = DbConn.dbDataSet.Tables["tempPCAllow"];
                result = tbl.Select("IS_TAX='4'");
                if (result != null && result.Length > 0) {
                    for (int j = 0; j < result.Length; j++) {
                        sPayCode += result[j]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0) {
                tbl = DbConn.dbDataSet.Tables["tempOtAllow"];
                result = tbl.Select("IS_TAX='4'");
                if (result != null && result.Length > 0) {
                    for (int j = 0; j < result.Length; j++) {
                        sPayCode += result[j]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0) {
                tbl = DbConn.dbDataSet.Tables["tempSfAllow"];
                result = tbl.Select("IS_TAX='4'");
                if (result != null && result.Length > 0) {
                    for (int j = 0; j < result.Length; j++) {
                        sPayCode += result[j]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0) {
                tbl = DbConn.dbDataSet.Tables["tempRdAllow"];
                result = tbl.Select("IS_TAX='4'");
                if (result != null && result.Length > 0) {
                    for (int j = 0; j < result.Length; j++) {
                        sPayCode += result[j]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (sPayCode != string.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;


        }

        /// <summary>
        /// Collects the category 5 codes in the same way. The order of the result follows the four
        /// tables and then the row order within each table.
        /// </summary>
        public bool GetPensionPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode) {
            DataTable tbl = new DataTable();
            DataRow[] result = null;

            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0) {
                tbl = DbConn.dbDataSet.Tables["tempPCAllow"];
                result = tbl.Select("IS_TAX='5'");
                if (result != null && result.Length > 0) {
                    for (int j = 0; j < result.Length; j++) {
                        sPayCode += result[j]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0) {
                tbl = DbConn.dbDataSet.Tables["tempOtAllow"];
                result = tbl.Select("IS_TAX='5'");
                if (result != null && result.Length > 0) {
                    for (int j = 0; j < result.Length; j++) {
                        sPayCode += result[j]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0) {
                tbl = DbConn.dbDataSet.Tables["tempSfAllow"];
                result = tbl.Select("IS_TAX='5'");
                if (result != null && result.Length > 0) {
                    for (int j = 0; j < result.Length; j++) {
                        sPayCode += result[j]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0) {
                tbl = DbConn.dbDataSet.Tables["tempRdAllow"];
                result = tbl.Select("IS_TAX='5'");
                if (result != null && result.Length > 0) {
                    for (int j = 0; j < result.Length; j++) {
                        sPayCode += result[j]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (sPayCode != string.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }

        /// <summary>
        /// Collects the category 61 codes. If GetAllAllownaceTax61_62_63 ran last, the allowance
        /// part comes from its narrower tempPCAllow, which holds only categories 61 to 63.
        /// </summary>
        public bool GetTransportPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode) {
            DataTable tbl = new DataTable();
            DataRow[] result = null;

            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0) {
                tbl = DbConn.dbDataSet.Tables["tempPCAllow"];
                result = tbl.Select("IS_TAX='61'");
                if (result != null && result.Length > 0) {
                    for (int j = 0; j < result.Length; j++) {
                        sPayCode += result[j]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0) {
                tbl = DbConn.dbDataSet.Tables["tempOtAllow"];
                result = tbl.Select("IS_TAX='61'");
                if (result != null && result.Length > 0) {
                    for (int j = 0; j < result.Length; j++) {
                        sPayCode += result[j]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0) {
                tbl = DbConn.dbDataSet.Tables["tempSfAllow"];
                result = tbl.Select("IS_TAX='61'");
                if (result != null && result.Length > 0) {
                    for (int j = 0; j < result.Length; j++) {
                        sPayCode += result[j]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0) {
                tbl = DbConn.dbDataSet.Tables["tempRdAllow"];
                result = tbl.Select("IS_TAX='61'");
                if (result != null && result.Length > 0) {
                    for (int j = 0; j < result.Length; j++) {
                        sPayCode += result[j]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (sPayCode != string.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }

        /// <summary>
        /// Collects the category 62 codes from the same four tables. It returns an empty string
        /// when no table holds a matching row.
        /// </summary>
        public bool GetEntertainmentPayCode(ref DbConnect DbConn, bool bWithTrans, CommonClass item, ref string sPayCode) {
            DataTable tbl = new DataTable();
            DataRow[] result = null;

            bResult = true;
            sPayCode = "";

            if (DbConn.dbDataSet.Tables["tempPCAllow"] != null && DbConn.dbDataSet.Tables["tempPCAllow"].Rows.Count > 0) {
                tbl = DbConn.dbDataSet.Tables["tempPCAllow"];
                result = tbl.Select("IS_TAX='62'");
                if (result != null && result.Length > 0) {
                    for (int j = 0; j < result.Length; j++) {
                        sPayCode += result[j]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempOtAllow"] != null && DbConn.dbDataSet.Tables["tempOtAllow"].Rows.Count > 0) {
                tbl = DbConn.dbDataSet.Tables["tempOtAllow"];
                result = tbl.Select("IS_TAX='62'");
                if (result != null && result.Length > 0) {
                    for (int j = 0; j < result.Length; j++) {
                        sPayCode += result[j]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempSfAllow"] != null && DbConn.dbDataSet.Tables["tempSfAllow"].Rows.Count > 0) {
                tbl = DbConn.dbDataSet.Tables["tempSfAllow"];
                result = tbl.Select("IS_TAX='62'");
                if (result != null && result.Length > 0) {
                    for (int j = 0; j < result.Length; j++) {
                        sPayCode += result[j]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (DbConn.dbDataSet.Tables["tempRdAllow"] != null && DbConn.dbDataSet.Tables["tempRdAllow"].Rows.Count > 0) {
                tbl = DbConn.dbDataSet.Tables["tempRdAllow"];
                result = tbl.Select("IS_TAX='62'");
                if (result != null && result.Length > 0) {
                    for (int j = 0; j < result.Length; j++) {
                        sPayCode += result[j]["ALLOWNCE"].ToString().Trim().Replace("'", "''") + "','";
                    }
                }
            }

            if (sPayCode != string.Empty)
                sPayCode = sPayCode.Substring(0, sPayCode.Length - 3);
            return bResult;
        }
    }
}
