/*
 * Builds general-ledger detail rows by spreading one payroll transaction's amount over cost
 * centres, and loads the payroll, timecard, allocation and GL-header data this work uses. TIMECARD
 * splits the amount in proportion to hours per working store, then calls CALCULATION to move
 * rounding remainders onto one row. TABLEREFPERM takes fixed per-store values from a stored
 * procedure instead. Both append rows to the shared dtMAIN table through PREPARE_MAIN. Mismatches
 * between a transaction and its source are written to GLErrorLog but do not stop the split, while
 * any database failure sets ErrMsg and returns early, so callers must check ErrMsg after each
 * call.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.Adapter {
public partial class GLAdapter {

    /// <summary>
    /// Expects dtTIMECARD to have one row per cost centre with an hours column whose name equals
    /// the transaction's PAYCODE, such as BASIC or OT1.5C from GL_SELECTTIMECARD; any other PAYCODE
    /// makes the column lookup throw. drTRANSACTION must supply PAYCODE, FREQUENCY and
    /// TRANSACTIONAMOUNT.
    /// </summary>
    private void TIMECARD(ref Lorrerex.DbUtil.DbConnect DbConn, System.Data.DataRow drEMPLOYEE,
        System.Data.DataRow drTRANSACTION, System.Data.DataTable dtTIMECARD, ref System.Data.DataTable dtMAIN) {

        decimal SUMOF_HOUR;

        SUMOF_HOUR = new decimal();

        foreach (System.Data.DataRow dr in dtTIMECARD.Rows) {
            SUMOF_HOUR = SUMOF_HOUR + decimal.Parse(dr[drTRANSACTION["PAYCODE"].ToString()].ToString());
        }

        // FREQUENCY is compared with the timecard hours total; a mismatch is only logged, and the
        // split still goes ahead on the timecard hours.
        if (decimal.Parse(drTRANSACTION["FREQUENCY"].ToString().Trim()) != SUMOF_HOUR) {
            string ErrorMessage = "INSERT INTO GLErrorLog VALUES ('" +
                "EMPCODE = " + SqlText(drEMPLOYEE["EMPCODE"]) + ".  " +
                "PAYCODE = " + SqlText(drTRANSACTION["PAYCODE"]) + ".  " +
                "P_HTRX and TIMECARD is different.')";
            // Only a failed log insert stops the method, and it does so before any row is added to
            // dtMAIN.
            if (!DbConn.ExecuteNonQuery(ErrorMessage, false)) {
                ErrMsg = "ERROR: 1.  " + DbConn.ErrMsg;
                return;
            }
        }

        int iMainCount;
        int valueIndex;
        iMainCount = 0;
        valueIndex = 0;

        // Every timecard row yields one dtMAIN row, zero-hour ones included, so the rows
        // CALCULATION later treats as this batch are exactly the last iMainCount rows.
        foreach (System.Data.DataRow dr in dtTIMECARD.Rows) {
            iMainCount++;
            // The zero check also guards the division: SUMOF_HOUR can only be zero when every row
            // is zero, and then this branch never runs.
            if (decimal.Parse(dr[drTRANSACTION["PAYCODE"].ToString()].ToString()) != decimal.Zero) {
                // Each share is the row's hours over total hours times the amount, rounded to
                // cents with halves away from zero. Example: hours 1, 1, 1 with amount 100 give
                // 33.33 each, 99.99 in all, leaving 0.01 for CALCULATION.
                decimal AMOUNT = decimal.Round(decimal.Parse(dr[drTRANSACTION["PAYCODE"].ToString()].ToString()) / SUMOF_HOUR * decimal.Parse(drTRANSACTION["TRANSACTIONAMOUNT"].ToString()), 2, MidpointRounding.AwayFromZero);

                PREPARE_MAIN(drEMPLOYEE["EMPCODE"].ToString(), drTRANSACTION["PAYCODE"].ToString(), AMOUNT, dr["COSTCENTRE"].ToString(), ref dtMAIN);
                // valueIndex ends as the batch position of the last non-zero row; it stays 0 when
                // no row has hours.
                valueIndex = iMainCount - 1;
            } else {
                PREPARE_MAIN(drEMPLOYEE["EMPCODE"].ToString(), drTRANSACTION["PAYCODE"].ToString(), decimal.Zero, dr["COSTCENTRE"].ToString(), ref dtMAIN);
            }
        }

        CALCULATION(ref dtMAIN, decimal.Parse(drTRANSACTION["TRANSACTIONAMOUNT"].ToString()), iMainCount, valueIndex);
    }

    /// <summary>
    /// Makes the last iMainCount rows of dtMAIN add up to SUMTOTAL by summing all but the last row
    /// and giving the last one the remainder, so it must run right after those rows are appended.
    /// Continuing the 33.33 example, the third row becomes 100 - 66.66 = 33.34. With iMainCount 0
    /// the loop does nothing.
    /// </summary>
    private void CALCULATION(ref System.Data.DataTable dtMAIN, decimal SUMTOTAL, Int32 iMainCount, Int32 valueIndex) {
        decimal totalMainAmount;
        totalMainAmount = new decimal();

        int start = dtMAIN.Rows.Count - iMainCount;

        for (int i = start; i < dtMAIN.Rows.Count; i++) {
            if (iMainCount - 1 != i - start) {
                totalMainAmount = totalMainAmount + decimal.Parse(dtMAIN.Rows[i]["TRANSACTIONAMOUNT"].ToString());
            } else {
                // When the last row has no hours, the remainder goes onto the last non-zero row
                // instead, so a zero-hour cost centre gets no money. Example: hours 1, 1, 1, 0
                // with amount 100 sum to 99.99 before the last row, so row start + 2 becomes 33.33
                // + 0.01 = 33.34. If no row has hours, row start receives the whole amount.
                if (Convert.ToDecimal(dtMAIN.Rows[i]["TRANSACTIONAMOUNT"]) == 0) {
                    dtMAIN.Rows[start + valueIndex]["TRANSACTIONAMOUNT"] = Convert.ToDouble(dtMAIN.Rows[start + valueIndex]["TRANSACTIONAMOUNT"]) + Convert.ToDouble(SUMTOTAL - totalMainAmount);
                } else {
                    dtMAIN.Rows[i]["TRANSACTIONAMOUNT"] = SUMTOTAL - totalMainAmount;
                }
            }
        }
    }

    /// <summary>
    /// Splits the transaction using fixed per-cost-centre amounts from the GL_SELECTTABLEREFPERM
    /// stored procedure rather than hours. The amounts are posted as stored, so no remainder is
    /// rebalanced here.
    /// </summary>
    private void TABLEREFPERM(Lorrerex.DbUtil.DbConnect DbConn, System.Data.DataRow drEMPLOYEE,
        System.Data.DataRow drTRANSACTION, ref System.Data.DataTable dtMAIN, Dictionary<string, object> ParameterTransaction) {

        // Dictionary.Add throws if PAYCODE is already present, so each call needs a dictionary
        // that does not yet hold that key.
        ParameterTransaction.Add("PAYCODE", drTRANSACTION["PAYCODE"].ToString());

        System.Data.DataTable dtTABLEREFPERM = new System.Data.DataTable();

        if (!DbConn.ExecuteStoredProcedure("GL_SELECTTABLEREFPERM", ref dtTABLEREFPERM, ParameterTransaction)) {
            ErrMsg = DbConn.ErrMsg;
            return;
        }

        // A null table returns without adding any row, so the transaction gets no GL line.
        if (dtTABLEREFPERM == null)
            return;

        // With no allocation rows, the whole amount posts as a single row to the transaction's own
        // cost centre.
        if (dtTABLEREFPERM.Rows.Count == 0) {
            PREPARE_MAIN(drEMPLOYEE["EMPCODE"].ToString(), drTRANSACTION["PAYCODE"].ToString(),
                decimal.Parse(drTRANSACTION["TRANSACTIONAMOUNT"].ToString()), drTRANSACTION["COSTCENTRE"].ToString(),
                ref dtMAIN);
        } else {

            decimal SUMOF_VALUE_EE;

            SUMOF_VALUE_EE = new decimal();

            foreach (System.Data.DataRow dr in dtTABLEREFPERM.Rows) {
                SUMOF_VALUE_EE = SUMOF_VALUE_EE + decimal.Parse(dr["VALUE_EE"].ToString());
            }

            // As with the timecard check, a difference between the allocation total and the
            // transaction amount is logged, and the stored values are still posted.
            if (SUMOF_VALUE_EE != decimal.Parse(drTRANSACTION["TRANSACTIONAMOUNT"].ToString())) {
                string ErrorMessage = "INSERT INTO GLErrorLog VALUES ('" +
                    "EMPCODE = " + SqlText(drEMPLOYEE["EMPCODE"]) + ".  " +
                    "PAYCODE = " + SqlText(drTRANSACTION["PAYCODE"]) + ".  " +
                    "P_HTRX and TABLEREFPERM is different.')";
                if (!DbConn.ExecuteNonQuery(ErrorMessage, false)) {
                    ErrMsg = "ERROR: 1.  " + DbConn.ErrMsg;
                    return;
                }
            }

            foreach (System.Data.DataRow dr in dtTABLEREFPERM.Rows) {
                // A blank COSTCENTRE, which includes DBNull since it converts to an empty string,
                // falls back to the transaction's cost centre.
                if (string.IsNullOrEmpty(dr["COSTCENTRE"].ToString())) {
                    PREPARE_MAIN(drEMPLOYEE["EMPCODE"].ToString(), drTRANSACTION["PAYCODE"].ToString(),
                       decimal.Parse(dr["VALUE_EE"].ToString()), drTRANSACTION["COSTCENTRE"].ToString(),
                       ref dtMAIN);
                } else {
                    PREPARE_MAIN(drEMPLOYEE["EMPCODE"].ToString(), drTRANSACTION["PAYCODE"].ToString(),
                       decimal.Parse(dr["VALUE_EE"].ToString()), dr["COSTCENTRE"].ToString(),
                       ref dtMAIN);
                }
            }
        }
    }

    /// <summary>
    /// Appends one row to dtMAIN. The table must already have the TRANSACTIONAMOUNT, EMPCODE,
    /// PAYCODE and COSTCENTRE columns, and any other columns keep their defaults.
    /// </summary>
    private void PREPARE_MAIN(String EMPCODE, String PAYCODE, decimal AMOUNT, String COSTCENTRE,
        ref System.Data.DataTable dtMAIN) {
        System.Data.DataRow dr = dtMAIN.NewRow();
        dr["TRANSACTIONAMOUNT"] = AMOUNT;
        dr["EMPCODE"] = EMPCODE;
        dr["PAYCODE"] = PAYCODE;
        dr["COSTCENTRE"] = COSTCENTRE;
        dtMAIN.Rows.Add(dr);
    }

    /// <summary>
    /// Replaces the last row's amount with itself minus the sum of all earlier rows, across the
    /// whole table. Example: 10, 20, 50 becomes 10, 20, 20. An empty table is left unchanged.
    /// </summary>
    private void CALCULATION_BY_RAYMOND(ref System.Data.DataTable dtMAIN) {
        decimal totalMainAmount;
        totalMainAmount = new decimal();

        for (int i = 0; i < dtMAIN.Rows.Count; i++) {
            if (i != dtMAIN.Rows.Count - 1) {
                totalMainAmount = totalMainAmount + decimal.Parse(dtMAIN.Rows[i]["TRANSACTIONAMOUNT"].ToString());
            } else {
                dtMAIN.Rows[i]["TRANSACTIONAMOUNT"] = decimal.Parse(dtMAIN.Rows[i]["TRANSACTIONAMOUNT"].ToString()) - totalMainAmount;
            }
        }
    }

    /// <summary>
    /// Doubles single quotes so a value can sit inside a quoted SQL literal; null yields null,
    /// which string concatenation treats as empty.
    /// </summary>
    private static string SqlText(object value) {
        return value == null ? null : value.ToString().Replace("'", "''");
    }

    #region DATABASE
    /// <summary>
    /// Lists each employee, with company and category, who has P_HTRX rows in the period and cycles
    /// within the employee-code range; GROUP BY collapses their many transaction rows into one.
    /// </summary>
    private System.Data.DataTable GL_EMPLOYEESELECT(Lorrerex.DbUtil.DbConnect DbConn, Dictionary<string, object> ParameterEmployee) {

        string sSQLSelect = string.Empty;

        sSQLSelect = "SELECT\r\n";
        sSQLSelect += "    RTRIM(EMPLOYEE.EMP_NO) EMPCODE, RTRIM(P.COMPANY) COMPANY, RTRIM(P.CATEGORY) CATEGORY\r\n";
        sSQLSelect += "FROM\r\n";
        sSQLSelect += "    P_HTRX P\r\n";
        sSQLSelect += "    LEFT JOIN EMPLOYEE ON P.EMPCODE = EMPLOYEE.EMP_NO\r\n";
        sSQLSelect += "    LEFT JOIN EMPSERV ON P.EMPCODE = EMPSERV.EMP_NO\r\n";
        sSQLSelect += "WHERE\r\n";
        sSQLSelect += "    P.PERIOD = '" + SqlText(ParameterEmployee["PERIOD"]) + "'\r\n";
        sSQLSelect += "    AND P.CYCLE IN ('" + ParameterEmployee["CYCLE"]?.ToString() + "')\r\n";
        sSQLSelect += "    AND EMPLOYEE.EMP_NO BETWEEN '" + SqlText(ParameterEmployee["FROMEMPCODE"]) + "' AND '" + SqlText(ParameterEmployee["TOEMPCODE"]) + "'\r\n";
        // XQUERY and UQUERY are inserted as written between the WHERE conditions and GROUP BY, so
        // each must be empty or a condition fragment that begins with AND or OR.
        sSQLSelect += "    " + ParameterEmployee["XQUERY"]?.ToString() + "\r\n";
        sSQLSelect += "    " + ParameterEmployee["UQUERY"]?.ToString() + "\r\n";
        sSQLSelect += "GROUP BY\r\n";
        sSQLSelect += "    EMPLOYEE.EMP_NO, P.COMPANY, P.CATEGORY\r\n";
        sSQLSelect += "ORDER BY\r\n";
        sSQLSelect += "    EMPLOYEE.EMP_NO";

        // Every query method here loads into the data set table named Temp; on failure ErrMsg is
        // set and null is returned.
        if (!DbConn.OpenTable(sSQLSelect, "Temp")) {
            ErrMsg = DbConn.ErrMsg;
            return null;
        } else {
            return DbConn.dbDataSet.Tables["Temp"];
        }
    }

    /// <summary>
    /// Gives one row per pay code, transaction type and cost centre for one employee, leaving out
    /// the listed totals, rates and derived codes, rows where both amounts are zero, and trial-run
    /// rows.
    /// </summary>
    private System.Data.DataTable GL_SELECTTRANSACTION(Lorrerex.DbUtil.DbConnect DbConn, Dictionary<string, object> ParameterTransaction) {

        string sSQLSelect = string.Empty;

        sSQLSelect = "SELECT\r\n";
        sSQLSelect += "    RTRIM(PAYCODE) PAYCODE, SUM(ISNULL(AMT_EE,0)) AMT_EE, SUM(ISNULL(AMT_ER,0)) AMT_ER,\r\n";
        sSQLSelect += "    'TRANSACTIONAMOUNT' = CASE\r\n";
        // The CASE takes the employee amount for every pay code except SDF. Only SDF reaches the
        // second WHEN, which is true for it, so SDF uses the employer amount.
        sSQLSelect += "    WHEN PAYCODE <> 'SDF' THEN SUM(ISNULL(AMT_EE,0))\r\n";
        sSQLSelect += "    WHEN PAYCODE <> 'CDAC' THEN SUM(ISNULL(AMT_ER,0))\r\n";
        sSQLSelect += "    END,\r\n";
        sSQLSelect += "    RTRIM(TRANSTYPE) TRANSTYPE, RTRIM(COSTCENTER) COSTCENTRE\r\n";
        sSQLSelect += "FROM\r\n";
        sSQLSelect += "    P_HTRX\r\n";
        sSQLSelect += "WHERE\r\n";
        sSQLSelect += "    PERIOD = '" + SqlText(ParameterTransaction["PERIOD"]) + "'\r\n";
        sSQLSelect += "    AND CYCLE IN ('" + ParameterTransaction["CYCLE"]?.ToString() + "')\r\n";
        sSQLSelect += "    AND EMPCODE = '" + SqlText(ParameterTransaction["EMPCODE"]) + "'\r\n";
        sSQLSelect += "    AND PAYCODE NOT IN ('BASICNVC', 'CPF_WAGE', 'DAILY_RATE', 'GROSS_WAGE', 'HOURLY_RATE', 'NETT_WAGE', 'TOTAL_ALLOWANCE', 'TOTAL_BONUS', 'TOTAL_CPF', 'TOTAL_DEDUCTION', 'NVC', 'NPL Day-C', 'NPL Day-L', 'NPL Day-N', 'NPL Day-O', 'NPL Hr-C', 'NPL Hr-L', 'OTAMT', 'ANLV_YTD', 'TOTAL_NPL', 'FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL','TOTAL_GROSS_WAGE')\r\n";
        sSQLSelect += "    AND (AMT_EE <> 0 OR AMT_ER <> 0)\r\n";
        // The IS NULL test is needed because NULL <> 'T' is not true in SQL, so rows with no
        // trial-run flag would otherwise drop out.
        sSQLSelect += "    AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL)\r\n";
        sSQLSelect += "GROUP BY\r\n";
        sSQLSelect += "    PAYCODE, TRANSTYPE, COSTCENTER";

        if (!DbConn.OpenTable(sSQLSelect, "Temp")) {
            ErrMsg = DbConn.ErrMsg;
            return null;
        } else {
            return DbConn.dbDataSet.Tables["Temp"];
        }
    }

    /// <summary>
    /// Returns one row per working store with hours summed per rate; the aliases BASIC, OT1.5C,
    /// OT1.0C and OT2.0C are the column names TIMECARD looks up by pay code.
    /// </summary>
    private System.Data.DataTable GL_SELECTTIMECARD(Lorrerex.DbUtil.DbConnect DbConn, Dictionary<string, object> ParameterTransaction) {

        string sSQLSelect = string.Empty;

        sSQLSelect = "SELECT\r\n";
        sSQLSelect += "    RTRIM(TC.WORKING_STORE) COSTCENTRE, SUM(ISNULL(TOT_HR,0)) TOT_HR, SUM(ISNULL(T10_HR,0)) [BASIC],\r\n";
        sSQLSelect += "    SUM(ISNULL(T15_HR,0)) [OT1.5C], SUM(ISNULL(TPH_HR,0)) [OT1.0C], SUM(ISNULL(T20_HR,0)) [OT2.0C]\r\n";
        sSQLSelect += "FROM\r\n";
        sSQLSelect += "    TIMECARD TC\r\n";
        sSQLSelect += "WHERE\r\n";
        sSQLSelect += "    TC.PERIOD = '" + SqlText(ParameterTransaction["PERIOD"]) + "'\r\n";
        sSQLSelect += "    AND TC.CYCLE IN ('" + ParameterTransaction["CYCLE"]?.ToString() + "')\r\n";
        sSQLSelect += "    AND TC.EMP_NO = '" + SqlText(ParameterTransaction["EMPCODE"]) + "'\r\n";
        sSQLSelect += "GROUP BY\r\n";
        sSQLSelect += "    TC.WORKING_STORE";

        if (!DbConn.OpenTable(sSQLSelect, "Temp")) {
            ErrMsg = DbConn.ErrMsg;
            return null;
        } else {
            return DbConn.dbDataSet.Tables["Temp"];
        }
    }

    /// <summary>
    /// Returns per-working-store allocation totals for one pay code, matched through the FIELD
    /// column, and leaves out zero values.
    /// </summary>
    private System.Data.DataTable GL_SELECTTABLEREFPERM(Lorrerex.DbUtil.DbConnect DbConn, Dictionary<string, object> ParameterTransaction) {

        string sSQLSelect = string.Empty;

        sSQLSelect = "SELECT\r\n";
        sSQLSelect += "    RTRIM(Working_Store) COSTCENTRE, SUM(ISNULL(VALUE_EE,0)) VALUE_EE, SUM(ISNULL(FREQUENCY,0)) FREQUENCY\r\n";
        sSQLSelect += "FROM\r\n";
        sSQLSelect += "    TABLE_REFPERM\r\n";
        sSQLSelect += "WHERE\r\n";
        sSQLSelect += "    FIELD = '" + SqlText(ParameterTransaction["PAYCODE"]) + "'\r\n";
        sSQLSelect += "    AND PERIOD = '" + SqlText(ParameterTransaction["PERIOD"]) + "'\r\n";
        sSQLSelect += "    AND CYCLE IN ('" + ParameterTransaction["CYCLE"]?.ToString() + "')\r\n";
        sSQLSelect += "    AND EMP_NO = '" + SqlText(ParameterTransaction["EMPCODE"]) + "'\r\n";
        sSQLSelect += "    AND VALUE_EE <> 0\r\n";
        sSQLSelect += "GROUP BY\r\n";
        sSQLSelect += "    Working_Store";

        if (!DbConn.OpenTable(sSQLSelect, "Temp")) {
            ErrMsg = DbConn.ErrMsg;
            return null;
        } else {
            return DbConn.dbDataSet.Tables["Temp"];
        }
    }

    /// <summary>
    /// Fetches the debit and credit accounts for a category and pay code, joining each account's
    /// description and GL type separately from GLCODE; a code with no GLCODE match leaves those
    /// columns null.
    /// </summary>
    private System.Data.DataTable GL_SELECTGLHEADER(Lorrerex.DbUtil.DbConnect DbConn, Dictionary<string, object> Parameter1) {

        string sSQLSelect = string.Empty;

        sSQLSelect = "SELECT\r\n";
        sSQLSelect += "    RTRIM(CATEGORY) CATEGORY,\r\n";
        sSQLSelect += "    RTRIM(DR_ACCOUNT) GLCODE_DR,\r\n";
        sSQLSelect += "    RTRIM(GC1.[DESC]) GLCODE_DR_DESC,\r\n";
        sSQLSelect += "    RTRIM(GC1.GLTYPE) GLCODE_DR_GLTYPE,\r\n";
        sSQLSelect += "    RTRIM(CR_ACCOUNT) GLCODE_CR, RTRIM(GC2.[DESC]) GLCODE_CR_DESC, RTRIM(GC2.GLTYPE) GLCODE_CR_GLTYPE,\r\n";
        // These empty literals add GLCODE, GLCodeDesc, DEBIT_CREDIT, GLTYPE, LINE and LineDesc as
        // empty-string columns in the result.
        sSQLSelect += "    '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc\r\n";
        sSQLSelect += "FROM\r\n";
        sSQLSelect += "    GLHEADER_NEW GHN\r\n";
        sSQLSelect += "    LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE\r\n";
        sSQLSelect += "    LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE\r\n";
        sSQLSelect += "WHERE\r\n";
        sSQLSelect += "    CATEGORY = '" + SqlText(Parameter1["CATEGORY"]) + "' AND ALLOW_CODE = '" + SqlText(Parameter1["PAYCODE"]) + "'";

        if (!DbConn.OpenTable(sSQLSelect, "Temp")) {
            ErrMsg = DbConn.ErrMsg;
            return null;
        } else {
            return DbConn.dbDataSet.Tables["Temp"];
        }
    }
    #endregion
}
}
