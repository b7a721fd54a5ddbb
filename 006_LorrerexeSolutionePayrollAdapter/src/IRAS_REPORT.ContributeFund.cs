/*
 * Generates and maintains the yearly contribution-fund rows in CONTR_FUND for the IRAS report.
 * GenerateMOSQData deletes the non-adjusted rows for the chosen year and employees, sums each
 * employee's MOSQ allowance per period, splits each period's amount into two parts using banded
 * tables, and bulk-inserts one row per employee. The other methods read, update or delete single
 * CONTR_FUND rows, read EMPVOL rows, or trim duplicate rows from a table. Every database method
 * builds its statement in the shared sSQL field, keeps the outcome in bResult, and on failure
 * copies DbConn.ErrMsg into sErrMsg before returning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ObjectLayer; 
using DataAccess;
using TS;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class IRAS_REPORT
    {
        /// <summary>
        /// Rows marked ADJUST 'T' survive the delete, and so do rows with a NULL ADJUST, because
        /// SQL's &lt;&gt; never matches NULL. The new rows are written with ADJUST 'F', so a later
        /// run deletes and replaces them. The result depends on dtMain for the employee list and on
        /// the item fields for year, periods, company and rounding.
        /// </summary>
        public bool GenerateMOSQData(ref DbConnect DbConn, DataTable dtMain, bool bWithTrans, CommonClass item, DataTable dtSplitFund)
        {
            sSQL = "DELETE CONTR_FUND WHERE ADJUST <> 'T' AND [YEAR] = '" + EscapeSqlLiteral(item.sYear) + "' AND EMP_NO IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + "') \r\n" +
            (item.IsMcoVersion ? " AND COMPANY = '" + EscapeSqlLiteral(item.sCompanyCode) + "'" : "");
            bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // No row can match 1=0, so this only loads CONTR_FUND's column schema into
            // dtSplitFund. New rows then have exactly the table's columns, and the bulk copy below
            // maps those columns by name.
            sSQL = "SELECT * FROM CONTR_FUND WHERE 1=0";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtSplitFund);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // The expression returned for AMT_EE, which depends on PayrollSession.IsEncrypt, is
            // spliced into SUM. The query gives one row per employee and period, holding the
            // absolute value of that period's summed MOSQ allowance.
            string PayCodeAmt = Query.Decrypt("AMT_EE", PayrollSession.IsEncrypt);
            DataTable dt = new DataTable();
            sSQL = @"SELECT * FROM (SELECT EMPLOYEE.EMP_NO EMPCODE,PAYCODE,ABS(SUM(" + PayCodeAmt + @"))AMT_EE,PERIOD 
        FROM EMPLOYEE(NOLOCK) LEFT JOIN  P_HTRX(NOLOCK) 
        ON 
        EMPLOYEE.EMP_NO = P_HTRX.EMPCODE 
        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
        AND P_HTRX.PERIOD BETWEEN '" + EscapeSqlLiteral(item.sFromPeriod) + @"' AND '" + EscapeSqlLiteral(item.sToPeriod) + @"'
        AND P_HTRX.TRANSTYPE IN('ALLOW') 
        AND P_HTRX.PAYCODE IN ('MOSQ') 
        AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) 
" + (item.IsMcoVersion ? " AND COMPANY = '" + EscapeSqlLiteral(item.sCompanyCode) + "'" : "") + @"
        WHERE  
        EMPLOYEE.EMP_NO IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + @"') 
        GROUP BY P_HTRX.PAYCODE,P_HTRX.EMPCODE,EMPLOYEE.EMP_NO ,P_HTRX.PERIOD)A
        WHERE A.PAYCODE <> '' 
        ORDER BY A.PERIOD,A.EMPCODE ";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            // For employees with no MOSQ transactions the LEFT JOIN yields a NULL PAYCODE, and the
            // outer filter A.PAYCODE <> '' drops those rows, so dt holds only real MOSQ amounts.
            if (dt != null && dt.Rows.Count > 0)
            {
                double dSumFund1 = 0.0;
                double dSumFund2 = 0.0;
                // The sums are reset for each employee in dtMain. An employee with no MOSQ rows is
                // skipped, so no zero row is written for them.
                for (int i = 0; i < dtMain.Rows.Count; i++)
                {
                    dSumFund1 = 0.0; dSumFund2 = 0.0;
                    DataRow[] drr = dt.Select("EMPCODE='" + EscapeSqlLiteral(dtMain.Rows[i]["EMP_NO"].ToString().Trim()) + "' AND PAYCODE='MOSQ'");   //MOSQ

                    if (drr.Length == 0)
                        continue;

                    double dSumOfRefundee = 0.0;
                    string period = "";

                    foreach (DataRow row in drr)
                    {
                        // Each period is split on its own, and its two parts are added to the
                        // employee's running sums. Trace: 20.00 in period 201601 hits the first
                        // band of the first table, giving 9.25 and 10.75. The same 20.00 after
                        // 201605 falls in the 19.50 band, giving 6.50 and 13.50.
                        dSumOfRefundee = System.Convert.ToDouble(row["AMT_EE"]);
                        period = row["PERIOD"].ToString();

                        // The period string is parsed as an integer. A period at or below 201605
                        // uses the first band table, and any later period uses the second.
                        if (System.Convert.ToInt32(period) <= 201605)
                        {
                            if (dSumOfRefundee >= 16.00)
                            {
                                dSumFund1 += dSumOfRefundee - 10.75;
                                dSumFund2 += 10.75;
                            }
                            else if (dSumOfRefundee >= 12.50)
                            {
                                dSumFund1 += dSumOfRefundee - 8.00;
                                dSumFund2 += 8.00;
                            }
                            else if (dSumOfRefundee >= 5.00)
                            {
                                dSumFund1 += dSumOfRefundee - 3.60;
                                dSumFund2 += 3.60;
                            }
                            else if (dSumOfRefundee >= 3.50)
                            {
                                dSumFund1 += dSumOfRefundee - 2.25;
                                dSumFund2 += 2.25;
                            }
                            else
                            {
                                // Amounts below 3.50 are split evenly. For example, 3.00 gives
                                // 1.50 to each part.
                                dSumFund1 += dSumOfRefundee - (dSumOfRefundee / 2);
                                dSumFund2 += (dSumOfRefundee / 2);
                            }
                        }
                        else
                        {
                            if (dSumOfRefundee >= 26.00)
                            {
                                dSumFund1 += dSumOfRefundee - 17.50;
                                dSumFund2 += 17.50;
                            }
                            else if (dSumOfRefundee >= 24.00)
                            {
                                dSumFund1 += dSumOfRefundee - 16.00;
                                dSumFund2 += 16.00;
                            }
                            else if (dSumOfRefundee >= 22.00)
                            {
                                dSumFund1 += dSumOfRefundee - 14.50;
                                dSumFund2 += 14.50;
                            }
                            else if (dSumOfRefundee >= 19.50)
                            {
                                dSumFund1 += dSumOfRefundee - 13.50;
                                dSumFund2 += 13.50;
                            }
                            else if (dSumOfRefundee >= 15.00)
                            {
                                dSumFund1 += dSumOfRefundee - 11.00;
                                dSumFund2 += 11.00;
                            }
                            else if (dSumOfRefundee >= 6.50)
                            {
                                dSumFund1 += dSumOfRefundee - 5.00;
                                dSumFund2 += 5.00;
                            }
                            else if (dSumOfRefundee >= 4.50)
                            {
                                dSumFund1 += dSumOfRefundee - 3.00;
                                dSumFund2 += 3.00;
                            }
                            else
                            {
                                // Amounts below 4.50 fall into this band, which always moves a
                                // fixed 1.75 into the second part.
                                dSumFund1 += dSumOfRefundee - 1.75;
                                dSumFund2 += 1.75;
                            }
                        }
                    }

                    DataRow singleRow = dtSplitFund.NewRow();
                    singleRow["YEAR"] = item.sYear;
                    singleRow["EMP_NO"] = dtMain.Rows[i]["EMP_NO"].ToString().Trim();
                    singleRow["CATEGORY"] = "MOSQ";
                    // With bIsFundRound set, each amount is rounded up on its own, and the total
                    // is rounded from the unrounded sum. So 9.25 and 10.75 are stored as 10 and 11
                    // with a total of 20, not 21.
                    singleRow["CODE1_AMT"] = item.bIsFundRound ? Math.Ceiling(dSumFund1) : dSumFund1;
                    singleRow["CODE2_AMT"] = item.bIsFundRound ? Math.Ceiling(dSumFund2) : dSumFund2;
                    singleRow["TOTAL_AMT"] = item.bIsFundRound ? Math.Ceiling(dSumFund1 + dSumFund2) : dSumFund1 + dSumFund2;
                    singleRow["MODIFIED_BY"] = item.sUserID;
                    singleRow["MODIFIED_DATE"] = DateTime.Now;
                    singleRow["MODIFIED_TIME"] = DateTime.Now;
                    singleRow["ADJUST"] = "F";
                    singleRow["COMPANY"] = item.sCompanyCode;
                    dtSplitFund.Rows.Add(singleRow);
                }
            }
            dtMain.Dispose();

            if (dtSplitFund != null && dtSplitFund.Rows.Count > 0)
            {
                // The bulk copy uses DbConn's own connection and transaction, so the insert joins
                // the same transaction as the earlier DELETE when one is open.
                SqlBulkCopy bulkCopy = new SqlBulkCopy(DbConn.dbConn as SqlConnection, SqlBulkCopyOptions.Default, DbConn.dbTrans as SqlTransaction);
                bulkCopy.DestinationTableName = "CONTR_FUND";
                foreach (var column in dtSplitFund.Columns)
                    bulkCopy.ColumnMappings.Add(column.ToString(), column.ToString());
                bulkCopy.WriteToServer(dtSplitFund);
            }
            dtMain.Dispose();
            return bResult;
        }

        /// <summary>
        /// Returns the CONTR_FUND rows for the listed employees and year, adjusted or not, together
        /// with the trimmed employee name from EMPLOYEE. The id column is included so callers can
        /// pass it to the ID-based methods below.
        /// </summary>
        public bool GetAllContributeFund(ref DbConnect DbConn, ref DataTable dtFund, bool bWithTrans, CommonClass item)
        {
            dtFund = new DataTable();
            sSQL = @"SELECT C.[YEAR],C.EMP_NO ,RTRIM(EMPLOYEE.EMP_NAME)EMP_NAME,C.CATEGORY,C.CODE1_AMT,C.CODE2_AMT, 
 C.TOTAL_AMT,C.MODIFIED_BY,C.MODIFIED_DATE,C.MODIFIED_TIME,C.ADJUST,C.id 
  FROM CONTR_FUND C,EMPLOYEE 
 WHERE C.EMP_NO = EMPLOYEE.EMP_NO 
 AND C.EMP_NO IN ('" + EscapeSqlLiteralList(item.sEmployeeList) + "') "
 + " AND C.[YEAR]='" + EscapeSqlLiteral(item.sYear) + "'\r\n" + (item.IsMcoVersion ? " AND COMPANY = '" + EscapeSqlLiteral(item.sCompanyCode) + "'" : "");

            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dtFund);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// Removes the single CONTR_FUND row whose ID matches, whatever its ADJUST flag.
        /// </summary>
        public bool DeleteContributeFundByID(ref DbConnect DbConn, bool bWithTrans, int ID)
        {
            sSQL = @"DELETE FROM CONTR_FUND WHERE ID=" + ID.ToString();
            bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// Returns the EMP_NO of the row with this ID. It returns null only when the scalar query
        /// fails, and sErrMsg then carries the reason.
        /// </summary>
        public string GetContributeFundEmployeeNumberByID(ref DbConnect DbConn, bool bWithTrans, int ID)
        {
            string result = string.Empty;
            sSQL = @"SELECT EMP_NO FROM CONTR_FUND WHERE ID=" + ID.ToString();

            bResult = DbConn.ExecuteScalar(sSQL, bWithTrans, ref result);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return null;
            }
            return result;
        }

        /// <summary>
        /// Overwrites both amounts and the ADJUST flag of one row. Passing 'T' protects the row
        /// from the delete at the start of GenerateMOSQData. TOTAL_AMT is not changed here.
        /// </summary>
        public bool UpdateContributeFundAdjustment(ref DbConnect DbConn, bool bWithTrans, int ID, decimal Amt1, decimal Amt2, char Adjust)
        {
            sSQL = "UPDATE CONTR_FUND SET ADJUST='" + EscapeSqlLiteral(Adjust.ToString()) + "', CODE1_AMT=" + Amt1.ToString() + ",CODE2_AMT=" + Amt2.ToString() + " WHERE ID= " + ID.ToString(); ;
            bResult = DbConn.ExecuteNonQuery(sSQL, bWithTrans);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// Unlike the other readers, this one does not filter by employee list. It returns every
        /// ADJUST 'T' row for the year, scoped to the company only in the MCO version.
        /// </summary>
        public bool GetAllContributeFundOverwriteTrue(ref DbConnect DbConn, bool bWithTrans, ref DataTable dt, CommonClass item)
        {
            dt = new DataTable();
            sSQL = @"SELECT * FROM CONTR_FUND WHERE ADJUST='T' AND [YEAR] = '" + EscapeSqlLiteral(item.sYear) + "'\r\n" + (item.IsMcoVersion ? " AND COMPANY = '" + EscapeSqlLiteral(item.sCompanyCode) + "'" : "");
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// Filters by the single employee in item.sEmpNo, not by item.sEmployeeList, and keeps the
        /// rows whose PERIOD lies in the inclusive range.
        /// </summary>
        public bool GetAllVolByEmpNo(ref DbConnect DbConn, bool bWithTrans, ref DataTable dt, CommonClass item)
        {
            dt = new DataTable();
            sSQL = @"SELECT * FROM EMPVOL WHERE EMP_NO='" + EscapeSqlLiteral(item.sEmpNo) + "' AND PERIOD BETWEEN '" + EscapeSqlLiteral(item.sFromPeriod) + "' AND '" + EscapeSqlLiteral(item.sToPeriod) + "'";
            bResult = DbConn.FillTable(sSQL, bWithTrans, ref dt);

            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// Keeps the first row for each distinct value in colName and removes every later row with
        /// the same value. The table is changed in place, and the same instance is returned.
        /// </summary>
        public DataTable RemoveDuplicateRows(DataTable dTable, string colName)
        {
            Hashtable hTable = new Hashtable();
            System.Collections.ArrayList duplicateList = new System.Collections.ArrayList();

            // Duplicates are first collected and then removed in a second loop, because removing
            // rows from dTable.Rows while enumerating it would make the enumerator throw.
            foreach (DataRow drow in dTable.Rows)
            {
                if (hTable.Contains(drow[colName]))
                    duplicateList.Add(drow);
                else
                    hTable.Add(drow[colName], string.Empty);
            }

            foreach (DataRow dRow in duplicateList)
                dTable.Rows.Remove(dRow);

            return dTable;
        }
    }
}
