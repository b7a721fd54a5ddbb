/*
 * Builds report rows that are grouped by month: it appends MediSave (ORD) and MediSave (AW) rows
 * to an existing report table, and loads sick-leave and annual-leave totals per group and month
 * label. FillMSOANDMSOADD walks the rows already loaded into dtMSOANDMSOADD. For each group that
 * has a matching row in dt2, it adds an ORD row and an AW row copied from that matching row, or
 * updates them. The leave methods each build one SQL batch from Printby and the period range, then
 * load the result through MultiCurrencyHelper.OpenTable. State is shared through instance fields:
 * Condition, Condition2, SQLForCount, the result tables, and ErrMsg, which receives the
 * connection's message when a query fails.
 */
using System;
using System.Linq;
using Lorrerex.DbUtil;
using System.Web;
using System.Data;
using Lorrerex.WebUtil;
using Lorrerex.Misc;

namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public partial class PayhistoryAdapter
    {
        /// <summary>
        /// Each source row gives a month column name in AMOUNT, plus MSO and MSOADD values.
        /// Consecutive source rows with the same GB (or the same GB and GB2 for E, DD and CD) make
        /// up a run. Each run adds one ORD row and one AW row to dt2, and later rows of that run
        /// fill more month cells of those same two rows.
        /// </summary>
        private void FillMSOANDMSOADD(ref DataTable dt2, int EmployeeCount, PayhisProfileItem itmPayhis, bool isGrpByCompany)
        {
            // Condition is the dt2 column matched against GB. Condition2 is set only for the
            // employee-level settings, where a row also has to match COMPANY through GB2. Any
            // other Printby leaves Condition empty.
            Condition = string.Empty;
            if (itmPayhis.Printby.Trim() == "Y")
                Condition = "COMPANY";
            if (itmPayhis.Printby.Trim() == "D")
                Condition = "DEPARTMENT";
            if (itmPayhis.Printby.Trim() == "C")
                Condition = "COSTCENTER";
            if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
            {
                Condition = "EMP_NO";
                Condition2 = "COMPANY";
            }

            // These hold the key of the run currently being filled. newRow and newRow2 are
            // declared outside the loop so they survive across iterations, which lets a later row
            // of the same run update them instead of adding rows.
            string tmprefCompany = string.Empty, tmprefCompany2 = string.Empty;
            DataRow[] row = null;
            DataRow newRow = null;
            DataRow newRow2 = null;
            for (int j = 0; j < dtMSOANDMSOADD.Rows.Count; j++)
            {
                DataRow rowDB = dtMSOANDMSOADD.Rows[j];
                // The first row seeds the remembered key. The j == 0 checks below still force a
                // new pair of rows for it.
                if (j == 0)
                {
                    tmprefCompany = rowDB["GB"].ToString().Trim();
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                        tmprefCompany2 = rowDB["GB2"].ToString().Trim();
                }
                // GB and GB2 are built into the filter text with quotes doubled, so a value holding a
                // quote stays inside its string literal. A group with no label row in dt2 gets no
                // MediSave rows, and its amounts are dropped.
                row = (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") ? dt2.Select(Condition + "='" + rowDB["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + rowDB["GB2"].ToString().Trim().Replace("'", "''") + "'") : dt2.Select(Condition + "='" + rowDB["GB"].ToString().Trim().Replace("'", "''") + "'");
                // If no matching row exists in dt2, this source row adds nothing and updates
                // neither newRow nor newRow2.
                if (row.Length != 0)
                {
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    {
                        // A new run starts when the key differs from the remembered one. Keys are
                        // compared only with the previous run, so if a key comes back after a
                        // different key, it gets a second pair of rows. Equal keys must be
                        // adjacent in dtMSOANDMSOADD to get one pair per group.
                        if (j == 0 || tmprefCompany != rowDB["GB"].ToString().Trim() || tmprefCompany2 != rowDB["GB2"].ToString().Trim())
                        {
                            newRow = dt2.NewRow();
                            for (int col = 0; col < dt2.Columns.Count; col++)
                            {
                                // All columns are copied from the matching row except any column
                                // whose name equals AMOUNT plus (index − 4). For example, index 5
                                // named AMOUNT1 or index 16 named AMOUNT12 is left unset, so the
                                // only month cell that gets a value is the one written just after.
                                // An AMOUNTn column at any other index would be copied.
                                if (dt2.Columns[col].ColumnName != "AMOUNT" + (col - 4).ToString())
                                {
                                    newRow[col] = row[0][col];
                                }
                            }
                            // The ORD figure is MSO minus MSOADD. For example, MSO 500 and MSOADD
                            // 120 put 380 into the cell named by AMOUNT, such as AMOUNT3. A DBNull
                            // in either value turns into an empty string, and decimal.Parse throws
                            // on it.
                            newRow[rowDB["AMOUNT"].ToString()] = decimal.Parse(rowDB["MSO"].ToString()) - decimal.Parse(rowDB["MSOADD"].ToString());
                            newRow["PAYCODE"] = "MediSave (ORD)";
                            newRow["PAYCODE_SORT"] = "MediSave (ORD)";
                            // IDSORT is 25 here and 26 on the AW row, so sorting on IDSORT places
                            // ORD before AW within a group.
                            newRow["IDSORT"] = 25;
                            newRow["TAMOUNT"] = decimal.Parse(rowDB["MSO"].ToString()) - decimal.Parse(rowDB["MSOADD"].ToString());
                            dt2.Rows.Add(newRow);
                        }
                        else
                        {
                            // Continuing a run: the month cell is assigned, not added to, while
                            // TAMOUNT accumulates. For example, 380 in AMOUNT3 and then 400 in
                            // AMOUNT4 gives TAMOUNT 780. Two rows of a run with the same AMOUNT
                            // name keep only the last value in that cell, but both are counted in
                            // TAMOUNT.
                            newRow[rowDB["AMOUNT"].ToString()] = decimal.Parse(rowDB["MSO"].ToString()) - decimal.Parse(rowDB["MSOADD"].ToString());
                            newRow["TAMOUNT"] = decimal.Parse(newRow["TAMOUNT"].ToString()) + (decimal.Parse(rowDB["MSO"].ToString()) - decimal.Parse(rowDB["MSOADD"].ToString()));
                        }
                    }
                    else
                    {
                        if (j == 0 || tmprefCompany != rowDB["GB"].ToString().Trim())
                        {
                            newRow = dt2.NewRow();
                            for (int col = 0; col < dt2.Columns.Count; col++)
                            {
                                if (dt2.Columns[col].ColumnName != "AMOUNT" + (col - 4).ToString())
                                {
                                    newRow[col] = row[0][col];
                                }
                            }
                            newRow[rowDB["AMOUNT"].ToString()] = decimal.Parse(rowDB["MSO"].ToString()) - decimal.Parse(rowDB["MSOADD"].ToString());
                            newRow["PAYCODE"] = "MediSave (ORD)";
                            newRow["PAYCODE_SORT"] = "MediSave (ORD)";
                            newRow["IDSORT"] = 25;
                            newRow["TAMOUNT"] = decimal.Parse(rowDB["MSO"].ToString()) - decimal.Parse(rowDB["MSOADD"].ToString());
                            dt2.Rows.Add(newRow);
                        }
                        else
                        {
                            newRow[rowDB["AMOUNT"].ToString()] = decimal.Parse(rowDB["MSO"].ToString()) - decimal.Parse(rowDB["MSOADD"].ToString());
                            newRow["TAMOUNT"] = decimal.Parse(newRow["TAMOUNT"].ToString()) + (decimal.Parse(rowDB["MSO"].ToString()) - decimal.Parse(rowDB["MSOADD"].ToString()));
                        }
                    }
                }
                // The same lookup is repeated for the AW row. It now also matches the ORD row just
                // added, because that row copied the same key columns.
                row = (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD") ? dt2.Select(Condition + "='" + rowDB["GB"].ToString().Trim().Replace("'", "''") + "' AND " + Condition2 + "='" + rowDB["GB2"].ToString().Trim().Replace("'", "''") + "'") : dt2.Select(Condition + "='" + rowDB["GB"].ToString().Trim().Replace("'", "''") + "'");
                if (row.Length != 0)
                {
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    {
                        if (j == 0 || tmprefCompany != rowDB["GB"].ToString().Trim() || tmprefCompany2 != rowDB["GB2"].ToString().Trim())
                        {
                            newRow2 = dt2.NewRow();
                            for (int col = 0; col < dt2.Columns.Count; col++)
                            {
                                if (dt2.Columns[col].ColumnName != "AMOUNT" + (col - 4).ToString())
                                {
                                    newRow2[col] = row[0][col];
                                }
                            }
                            // The AW cell receives the MSOADD value as it stands, while TAMOUNT
                            // parses it. With MSOADD 120, both the cell and TAMOUNT are 120 for a
                            // new run.
                            newRow2[rowDB["AMOUNT"].ToString()] = rowDB["MSOADD"];
                            newRow2["PAYCODE"] = "MediSave (AW)";
                            newRow2["PAYCODE_SORT"] = "MediSave (AW)";
                            newRow2["IDSORT"] = 26;
                            newRow2["TAMOUNT"] = decimal.Parse(rowDB["MSOADD"].ToString());
                            dt2.Rows.Add(newRow2);
                        }
                        else
                        {
                            newRow2[rowDB["AMOUNT"].ToString()] = rowDB["MSOADD"];
                            // Like the ORD branch, a later row of the run overwrites its month
                            // cell and adds its MSOADD to the running TAMOUNT.
                            newRow2["TAMOUNT"] = decimal.Parse(newRow2["TAMOUNT"].ToString()) + decimal.Parse(rowDB["MSOADD"].ToString());
                        }
                    }
                    else
                    {
                        if (j == 0 || tmprefCompany != rowDB["GB"].ToString().Trim())
                        {
                            newRow2 = dt2.NewRow();
                            for (int col = 0; col < dt2.Columns.Count; col++)
                            {
                                if (dt2.Columns[col].ColumnName != "AMOUNT" + (col - 4).ToString())
                                {
                                    newRow2[col] = row[0][col];
                                }
                            }
                            newRow2[rowDB["AMOUNT"].ToString()] = rowDB["MSOADD"];
                            newRow2["PAYCODE"] = "MediSave (AW)";
                            newRow2["PAYCODE_SORT"] = "MediSave (AW)";
                            newRow2["IDSORT"] = 26;
                            newRow2["TAMOUNT"] = decimal.Parse(rowDB["MSOADD"].ToString());
                            dt2.Rows.Add(newRow2);
                        }
                        else
                        {
                            newRow2[rowDB["AMOUNT"].ToString()] = rowDB["MSOADD"];
                            newRow2["TAMOUNT"] = decimal.Parse(newRow2["TAMOUNT"].ToString()) + decimal.Parse(rowDB["MSOADD"].ToString());
                        }
                    }
                }
                // The remembered key changes only after both the ORD and AW blocks have run, so
                // both make the same new-run decision for this row. Updating it earlier would make
                // the AW block treat a new run's first row as a continuation and write into the
                // previous run's newRow2. A row with no matching row in dt2 leaves the key
                // unchanged.
                if (row.Length != 0)
                {
                    if (itmPayhis.Printby.Trim() == "E" || itmPayhis.Printby.Trim() == "DD" || itmPayhis.Printby.Trim() == "CD")
                    {
                        if (j == 0 || tmprefCompany != rowDB["GB"].ToString().Trim() || tmprefCompany2 != rowDB["GB2"].ToString().Trim())
                        {
                            tmprefCompany = rowDB["GB"].ToString().Trim();
                            tmprefCompany2 = rowDB["GB2"].ToString().Trim();
                        }
                    }
                    else
                    {
                        if (j == 0 || tmprefCompany != rowDB["GB"].ToString().Trim())
                        {
                            tmprefCompany = rowDB["GB"].ToString().Trim();
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Loads dtSickLeaveCount with columns LeaveTaken, AMOUNT and GB: the sum of LEAV_TRX DAY
        /// values for SICK leave, per group key and month label. Printby is compared here without
        /// Trim, unlike in FillMSOANDMSOADD.
        /// </summary>
        private void SickLeaveCountByPeriod(Lorrerex.DbUtil.DbConnect DbConn, PayhisProfileItem itmPayhis)
        {
            string strSQL = string.Empty;
            switch (itmPayhis.Printby)
            {
                case "Y":
                    // The months come from characters 4–5 of PeriodFrom and PeriodTo, and the year
                    // from PeriodFrom's first four characters only. The range is therefore months
                    // within a single year, and Substring throws on a period shorter than six
                    // characters. The label is 'AMOUNT' plus the month with no padding, such as
                    // AMOUNT3. SQLForCount follows the derived table's column list directly, so it
                    // must begin with a FROM clause over P_HTRX.
                    strSQL = "SELECT SUM(X.LeaveTaken) LeaveTaken, X.AMOUNT, X.GB FROM " +
                        "(SELECT LEAV_TRX.[DAY] LeaveTaken, 'AMOUNT' + CONVERT(VARCHAR(2),MONTH(LEAV_TRX.[DATE])) AMOUNT, A.COMPANY GB,LEAV_TRX.EMPCODE " +
                        " FROM LEAV_TRX LEFT JOIN (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COMPANY " + SQLForCount + ")A " +
                        "ON LEAV_TRX.EMPCODE=A.EMPCODE " +
                        "  AND LEAV_TRX.PERIOD=A.PERIOD WHERE MONTH(LEAV_TRX.[DATE]) BETWEEN '" + itmPayhis.PeriodFrom.Substring(4, 2).Replace("'", "''") + "' AND '" + itmPayhis.PeriodTo.Substring(4, 2).Replace("'", "''") + "' " +
                        "AND YEAR(LEAV_TRX.[DATE]) = '" + itmPayhis.PeriodFrom.Substring(0, 4).Replace("'", "''") + "' AND LEAV_TRX.LEAVE_CODE='SICK' AND (A.COMPANY IS NOT NULL OR A.COMPANY <> '') " +
                        "GROUP BY LEAV_TRX.[DAY], LEAV_TRX.[DATE], A.COMPANY,LEAV_TRX.EMPCODE)X GROUP BY X.GB, X.AMOUNT ORDER BY GB, AMOUNT";
                    // Rows are ordered by GB and then AMOUNT as text, so AMOUNT10 sorts before
                    // AMOUNT2.
                    break;
                case "D":
                    // The inner GROUP BY uses DAY, DATE, the group key and EMPCODE. Like the
                    // company query, this keeps identical day values on one date per employee.
                    strSQL = "SELECT SUM(X.LeaveTaken) LeaveTaken, X.AMOUNT, X.GB FROM " +
                        "(SELECT LEAV_TRX.[DAY] LeaveTaken, 'AMOUNT' + CONVERT(VARCHAR(2),MONTH(LEAV_TRX.[DATE])) AMOUNT, A.DEPARTMENT GB FROM LEAV_TRX LEFT JOIN (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.DEPARTMENT " + SQLForCount + ")A " +
                        "ON LEAV_TRX.EMPCODE=A.EMPCODE AND LEAV_TRX.PERIOD=A.PERIOD WHERE MONTH(LEAV_TRX.[DATE]) BETWEEN '" + itmPayhis.PeriodFrom.Substring(4, 2).Replace("'", "''") + "' AND '" + itmPayhis.PeriodTo.Substring(4, 2).Replace("'", "''") + "' " +
                        "AND YEAR(LEAV_TRX.[DATE]) = '" + itmPayhis.PeriodFrom.Substring(0, 4).Replace("'", "''") + "' AND LEAV_TRX.LEAVE_CODE='SICK' AND (A.DEPARTMENT IS NOT NULL OR A.DEPARTMENT <> '') " +
                        "GROUP BY LEAV_TRX.[DAY], LEAV_TRX.[DATE], A.DEPARTMENT,LEAV_TRX.EMPCODE)X GROUP BY X.GB, X.AMOUNT ORDER BY GB, AMOUNT";
                    break;
                case "C":
                    strSQL = "SELECT SUM(X.LeaveTaken) LeaveTaken, X.AMOUNT, X.GB FROM " +
                        "(SELECT LEAV_TRX.[DAY] LeaveTaken, 'AMOUNT' + CONVERT(VARCHAR(2),MONTH(LEAV_TRX.[DATE])) AMOUNT, A.COSTCENTER GB FROM LEAV_TRX LEFT JOIN (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD,P_HTRX.COSTCENTER " + SQLForCount + ")A " +
                        "ON LEAV_TRX.EMPCODE=A.EMPCODE AND LEAV_TRX.PERIOD=A.PERIOD WHERE MONTH(LEAV_TRX.[DATE]) BETWEEN '" + itmPayhis.PeriodFrom.Substring(4, 2).Replace("'", "''") + "' AND '" + itmPayhis.PeriodTo.Substring(4, 2).Replace("'", "''") + "' " +
                        "AND YEAR(LEAV_TRX.[DATE]) = '" + itmPayhis.PeriodFrom.Substring(0, 4).Replace("'", "''") + "' AND LEAV_TRX.LEAVE_CODE='SICK' AND (A.COSTCENTER IS NOT NULL OR A.COSTCENTER <> '') " +
                        "GROUP BY LEAV_TRX.[DAY], LEAV_TRX.[DATE], A.COSTCENTER,LEAV_TRX.EMPCODE)X GROUP BY X.GB, X.AMOUNT ORDER BY GB, AMOUNT";
                    break;
                case "E":
                    // Here the join is on EMPCODE only. A leave row therefore meets every distinct
                    // PERIOD the employee has in SQLForCount, and the inner GROUP BY on DAY, DATE
                    // and A.EMPCODE collapses those repeats because PERIOD is not selected.
                    strSQL = "SELECT SUM(X.LeaveTaken) LeaveTaken, X.AMOUNT, X.GB FROM " +
                        "(SELECT LEAV_TRX.[DAY] LeaveTaken, 'AMOUNT' + CONVERT(VARCHAR(2),MONTH(LEAV_TRX.[DATE])) AMOUNT, A.EMPCODE GB FROM LEAV_TRX LEFT JOIN (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD " + SQLForCount + ")A " +
                        "ON LEAV_TRX.EMPCODE=A.EMPCODE WHERE MONTH(LEAV_TRX.[DATE]) BETWEEN '" + itmPayhis.PeriodFrom.Substring(4, 2).Replace("'", "''") + "' AND '" + itmPayhis.PeriodTo.Substring(4, 2).Replace("'", "''") + "' " +
                        "AND YEAR(LEAV_TRX.[DATE]) = '" + itmPayhis.PeriodFrom.Substring(0, 4).Replace("'", "''") + "' AND LEAV_TRX.LEAVE_CODE='SICK' AND (A.EMPCODE IS NOT NULL OR A.EMPCODE <> '') " +
                        "GROUP BY LEAV_TRX.[DAY], LEAV_TRX.[DATE], A.EMPCODE)X GROUP BY X.GB, X.AMOUNT ORDER BY GB, AMOUNT";
                    break;
                // DD runs the same employee-level query as E.
                case "DD":
                    strSQL = "SELECT SUM(X.LeaveTaken) LeaveTaken, X.AMOUNT, X.GB FROM " +
                        "(SELECT LEAV_TRX.[DAY] LeaveTaken, 'AMOUNT' + CONVERT(VARCHAR(2),MONTH(LEAV_TRX.[DATE])) AMOUNT, A.EMPCODE GB FROM LEAV_TRX LEFT JOIN (select DISTINCT P_HTRX.EMPCODE,P_HTRX.PERIOD " + SQLForCount + ")A " +
                        "ON LEAV_TRX.EMPCODE=A.EMPCODE WHERE MONTH(LEAV_TRX.[DATE]) BETWEEN '" + itmPayhis.PeriodFrom.Substring(4, 2).Replace("'", "''") + "' AND '" + itmPayhis.PeriodTo.Substring(4, 2).Replace("'", "''") + "' " +
                        "AND YEAR(LEAV_TRX.[DATE]) = '" + itmPayhis.PeriodFrom.Substring(0, 4).Replace("'", "''") + "' AND LEAV_TRX.LEAVE_CODE='SICK' AND (A.EMPCODE IS NOT NULL OR A.EMPCODE <> '') " +
                        "GROUP BY LEAV_TRX.[DAY], LEAV_TRX.[DATE], A.EMPCODE)X GROUP BY X.GB, X.AMOUNT ORDER BY GB, AMOUNT";
                    break;
            }

            // On failure the connection's message is copied into ErrMsg, so callers must check
            // ErrMsg to detect that the table was not loaded.
            if (!MultiCurrencyHelper.OpenTable(DbConn, strSQL, ref dtSickLeaveCount))
            {
                this.ErrMsg = DbConn.ErrMsg;
                return;
            }
        }

        private void AnnualLeaveCountByPeriod(Lorrerex.DbUtil.DbConnect DbConn, PayhisProfileItem itmPayhis)
        {
            string strSQL = string.Empty;

            // PERIOD is filtered by string comparison between the trimmed PeriodFrom and PeriodTo.
            // Grouping on every inserted column removes exact duplicate rows, and DAY is stored as
            // LeaveTaken.
            strSQL = "DECLARE @RESULTS TABLE " +
                " (EMPCODE varchar(30), AMOUNT VARCHAR(100), LeaveTaken FLOAT," +
                "[DATE] DATE, PERIOD varchar(100),[AM_PM] char(2))" +
                " INSERT INTO @RESULTS " +
                " SELECT EMPCODE, 'AMOUNT' + CONVERT(VARCHAR(2), MONTH([DATE])) AS[AMOUNT],DAY,[DATE], " +
                " PERIOD,[AM_PM]" +
                " FROM LEAV_TRX WHERE PERIOD BETWEEN '" + itmPayhis.PeriodFrom.ToString().Trim().Replace("'", "''") + "' AND '" + itmPayhis.PeriodTo.ToString().Trim().Replace("'", "''") + "' AND LEAV_TRX.LEAVE_CODE='ANNU'" +
                " AND LEAV_TRX.APPROVED='Y' " +
                " group by DAY, EMPCODE,PERIOD, [DATE],[AM_PM] ORDER BY PERIOD, AMOUNT, EMPCODE, [DATE]";

            // For each period, group key, month label and employee, LeaveTaken is a subquery total
            // over the whole period, not over that month label. These totals are then summed per
            // period, label and key. For example, 1 day in month 3 plus 0.5 in month 4 within one
            // period gives 1.5 under both AMOUNT3 and AMOUNT4.
            switch (itmPayhis.Printby)
            {
                case "Y":
                    // The LEFT JOIN to P_HTRX supplies COMPANY. Leave rows with no P_HTRX row for
                    // that period and employee get a NULL group key. Because PERIOD stays in the
                    // outer GROUP BY, the same month label can appear once per period.
                    strSQL += @" 
SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,COMPANY AS GB FROM(
 SELECT DISTINCT(R.PERIOD), COMPANY, R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY COMPANY, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken
 )X
 WHERE X.PERIOD BETWEEN '" + itmPayhis.PeriodFrom.ToString().Trim().Replace("'", "''") + "' AND '" + itmPayhis.PeriodTo.ToString().Trim().Replace("'", "''") + @"'
 GROUP BY PERIOD,COMPANY,X.AMOUNT";
                    break;
                case "D":
                    strSQL += @"
SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,DEPARTMENT AS GB FROM(
 SELECT DISTINCT(R.PERIOD), DEPARTMENT, R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY DEPARTMENT, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken)X
 WHERE X.PERIOD BETWEEN  '" + itmPayhis.PeriodFrom.ToString().Trim().Replace("'", "''") + "' AND '" + itmPayhis.PeriodTo.ToString().Trim().Replace("'", "''") + @"'
 GROUP BY PERIOD,AMOUNT,DEPARTMENT";
                    break;
                case "C":
                    strSQL += @"
SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,COSTCENTER AS GB FROM(
 SELECT DISTINCT(R.PERIOD), COSTCENTER, R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY COSTCENTER, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken)X
 WHERE X.PERIOD BETWEEN  '" + itmPayhis.PeriodFrom.ToString().Trim().Replace("'", "''") + "' AND '" + itmPayhis.PeriodTo.ToString().Trim().Replace("'", "''") + @"'
 GROUP BY PERIOD,AMOUNT,COSTCENTER";
                    break;
                case "E":
                    // GB is taken from R.EMPCODE, so employees without a P_HTRX row still get a
                    // key. In the company, department and cost centre forms, such rows get a NULL
                    // key instead.
                    strSQL += @"
SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,EMPCODE AS GB FROM(
 SELECT DISTINCT(R.PERIOD), R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY DEPARTMENT, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken
 )X
 WHERE X.PERIOD BETWEEN  '" + itmPayhis.PeriodFrom.ToString().Trim().Replace("'", "''") + "' AND '" + itmPayhis.PeriodTo.ToString().Trim().Replace("'", "''") + @"'
 GROUP BY PERIOD, AMOUNT, EMPCODE";
                    break;
            }

            // Same failure handling as the sick-leave load: ErrMsg is set and the method returns.
            if (!MultiCurrencyHelper.OpenTable(DbConn, strSQL, ref dtAnnualLeaveCount))
            {
                this.ErrMsg = DbConn.ErrMsg;
                return;
            }
        }

        private void AnnualLeaveCountByPeriodRalvitor(Lorrerex.DbUtil.DbConnect DbConn, PayhisProfileItem itmPayhis)
        {
            string strSQL = string.Empty;

            // The inner join on EMPLOYEE drops leave rows for codes missing from EMPLOYEE. If an
            // EMP_NO appears twice, the repeated rows are collapsed again by the GROUP BY on all
            // inserted columns.
            strSQL = "DECLARE @RESULTS TABLE " +
                " (EMPCODE varchar(30), AMOUNT VARCHAR(100), LeaveTaken FLOAT," +
                "[DATE] DATE, PERIOD varchar(100),[AM_PM] char(2))" +
                " INSERT INTO @RESULTS " +
                " SELECT EMPCODE, 'AMOUNT' + CONVERT(VARCHAR(2), MONTH([DATE])) AS[AMOUNT],DAY,[DATE], " +
                " PERIOD,[AM_PM]" +
                " FROM LEAV_TRX,EMPLOYEE WHERE LEAV_TRX.EMPCODE=EMPLOYEE.EMP_NO AND PERIOD BETWEEN '" + itmPayhis.PeriodFrom.ToString().Trim().Replace("'", "''") + "' AND '" + itmPayhis.PeriodTo.ToString().Trim().Replace("'", "''") +
                "' AND LEAV_TRX.LEAVE_CODE='ANNU'" +
                " AND LEAV_TRX.APPROVED='Y' " +
                " group by DAY, EMPCODE,PERIOD, [DATE],[AM_PM] ORDER BY PERIOD, AMOUNT, EMPCODE, [DATE]";

            switch (itmPayhis.Printby)
            {
                case "Y":
                    strSQL += @" 
SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,COMPANY AS GB FROM(
 SELECT DISTINCT(R.PERIOD), COMPANY, R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY COMPANY, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken
 )X
 WHERE X.PERIOD BETWEEN '" + itmPayhis.PeriodFrom.ToString().Trim().Replace("'", "''") + "' AND '" + itmPayhis.PeriodTo.ToString().Trim().Replace("'", "''") + @"'
 GROUP BY PERIOD,COMPANY,X.AMOUNT";
                    break;
                case "D":
                    strSQL += @"
SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,DEPARTMENT AS GB FROM(
 SELECT DISTINCT(R.PERIOD), DEPARTMENT, R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY DEPARTMENT, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken)X
 WHERE X.PERIOD BETWEEN  '" + itmPayhis.PeriodFrom.ToString().Trim().Replace("'", "''") + "' AND '" + itmPayhis.PeriodTo.ToString().Trim().Replace("'", "''") + @"'
 GROUP BY PERIOD,AMOUNT,DEPARTMENT";
                    break;
                case "C":
                    strSQL += @"
SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,COSTCENTER AS GB FROM(
 SELECT DISTINCT(R.PERIOD), COSTCENTER, R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY COSTCENTER, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken)X
 WHERE X.PERIOD BETWEEN  '" + itmPayhis.PeriodFrom.ToString().Trim().Replace("'", "''") + "' AND '" + itmPayhis.PeriodTo.ToString().Trim().Replace("'", "''") + @"'
 GROUP BY PERIOD,AMOUNT,COSTCENTER";
                    break;
                case "E":
                    strSQL += @"
SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,EMPCODE AS GB FROM(
 SELECT DISTINCT(R.PERIOD), R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY DEPARTMENT, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken
 )X
 WHERE X.PERIOD BETWEEN  '" + itmPayhis.PeriodFrom.ToString().Trim().Replace("'", "''") + "' AND '" + itmPayhis.PeriodTo.ToString().Trim().Replace("'", "''") + @"'
 GROUP BY PERIOD, AMOUNT, EMPCODE";
                    break;
                // DD and CD use the same employee-level query as E, so all three group the result
                // by EMPCODE.
                case "DD":
                    strSQL += @"
SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,EMPCODE AS GB FROM(
 SELECT DISTINCT(R.PERIOD), R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY DEPARTMENT, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken
 )X
 WHERE X.PERIOD BETWEEN  '" + itmPayhis.PeriodFrom.ToString().Trim().Replace("'", "''") + "' AND '" + itmPayhis.PeriodTo.ToString().Trim().Replace("'", "''") + @"'
 GROUP BY PERIOD, AMOUNT, EMPCODE";
                    break;
                case "CD":
                    strSQL += @"
SELECT SUM(X.LeaveTaken)LeaveTaken,AMOUNT,EMPCODE AS GB FROM(
 SELECT DISTINCT(R.PERIOD), R.AMOUNT, R.EMPCODE,
 (SELECT SUM(LeaveTaken) FROM @RESULTS R2 WHERE R.PERIOD = R2.PERIOD AND R.EMPCODE = R2.EMPCODE)LeaveTaken
 FROM @RESULTS R  LEFT JOIN P_HTRX PH
 ON R.PERIOD = PH.PERIOD AND R.EMPCODE = PH.EMPCODE
 GROUP BY DEPARTMENT, R.PERIOD, R.AMOUNT, R.EMPCODE, R.LeaveTaken
 )X
 WHERE X.PERIOD BETWEEN  '" + itmPayhis.PeriodFrom.ToString().Trim().Replace("'", "''") + "' AND '" + itmPayhis.PeriodTo.ToString().Trim().Replace("'", "''") + @"'
 GROUP BY PERIOD, AMOUNT, EMPCODE";
                    break;
            }

            // On failure ErrMsg takes the connection's message, and dtAnnualLeaveCount is left in
            // whatever state OpenTable left it.
            if (!MultiCurrencyHelper.OpenTable(DbConn, strSQL, ref dtAnnualLeaveCount))
            {
                this.ErrMsg = DbConn.ErrMsg;
                return;
            }
        }
    }
}
