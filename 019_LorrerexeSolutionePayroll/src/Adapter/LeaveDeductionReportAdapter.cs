/*
 * Builds and runs SQL reports that compare leave coded NPL, NPLHOUR and ABSENT in leave
 * transactions with the matching deduction rows in payroll history. CheckLDReconciliation sums
 * both sides per employee for one period and cycle and writes the codes whose day counts disagree
 * into the item's EMPRECONLIST. GetReconciliationReport uses that list to build an in-memory table
 * of the differing rows, and GetDeductionLeave leaves those employees out of its detailed listing.
 * The item object carries every filter. The adapter keeps the last SQL text and result flag in
 * fields shared by all three methods, plus an error message that is set only on failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
    /// <summary>
    /// Holds no connection of its own: each method takes the caller's DbConnect by reference,
    /// builds one SQL string in sSQL, and reports success through the returned bool and ErrMsg.
    /// </summary>
    public class LeaveDeductionReportAdapter
    {
        #region "Declaration"
        /// <summary>
        /// Overwritten by each query call; it holds the outcome of the most recent OpenTable.
        /// </summary>
        protected bool bResult = false;
        /// <summary>
        /// Reused by every method, so after a call it holds only the last statement that method
        /// built.
        /// </summary>
        protected string sSQL = string.Empty;
        protected string sErrMsg;
        /// <summary>
        /// Filled from DbConn.ErrMsg when a query fails and never cleared on success, so after a
        /// successful call it may still hold an earlier failure's text.
        /// </summary>
        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }
        #endregion
        #region "Report"
        /// <summary>
        /// Chooses one of two query shapes from FILTERTYPE and runs it into the table named
        /// tblDeduLeav. PERIOD stages data in temp tables and joins leave to payroll deductions.
        /// Every other value reads leave transactions directly, optionally limited by an empty pay
        /// period (NONE) or a date range (DATE). Grouping, sorting and temp-table cleanup are
        /// appended afterwards for both shapes.
        /// </summary>
        public bool GetDeductionLeave(ref DbConnect DbConn, string sTblName, LeaveDeductionReportItem item)
        {
            sSQL = "";
            // PERIOD is the only branch that joins payroll history, so only employees who actually
            // have a qualifying deduction in that period are listed.
            if (item.FILTERTYPE == "PERIOD")
            {
                // #LEAV_TRX receives the period's NPL, NPLHOUR and ABSENT rows, and #P_HTRX
                // receives deduction rows with the listed pay codes and a nonzero DAY. Both are
                // limited to EMPLIST minus EMPRECONLIST. The text from Query.Decrypt is placed
                // before each alias, so the staged columns keep their plain names. The final join
                // links each leave row to every one of the employee's payroll rows. The GROUP BY
                // appended below folds those copies back into one row. The COLLATE clauses compare
                // codes under one collation across the temp tables and EMPLOYEE.
                sSQL = @"CREATE TABLE #LEAV_TRX(ID [float],EMPCODE [nvarchar](12),LEAVE_CODE [nvarchar](8),[DATE] [datetime],[DAY] [float],[HOUR] [float],PAY_PERIOD [varchar](6),PAY_CYCLE [varchar](1),AM_PM [char](2))
Create CLUSTERED index #LEAV_TRX on #LEAV_TRX (ID) ;
Insert Into #LEAV_TRX 
Select L.ID,L.EMPCODE,L.LEAVE_CODE, L.[DATE], L.[DAY], L.[HOUR], L.PAY_PERIOD, L.PAY_CYCLE,AM_PM FROM LEAV_TRX L 
WHERE  L.LEAVE_CODE IN ('NPL','ABSENT','NPLHOUR') 
AND L.PAY_PERIOD = '" + item.PERIOD + @"'
AND L.EMPCODE IN (" + item.EMPLIST + ")" + @"
AND L.EMPCODE NOT IN ('" + item.EMPRECONLIST + @"')
Create Table #P_HTRX ([ID] [int],[PERIOD] [nchar](6) NULL,[CYCLE] [nchar](1) NULL,[EMPCODE] [nchar](12) NULL,[NO] [int] NULL,
[PAYCODE] [nchar](20) NULL,[AMT_EE] [float] NULL,[AMT_ER] [float] NULL,[DEPARTMENT] [nchar](12) NULL,[COSTCENTER] [nchar](12) NULL,[CATEGORY] [nchar](12) NULL,
[COMPANY] [nchar](12) NULL,[TRANSTYPE] [nchar](8) NULL,[CPFREFERENCE] [nvarchar](50) NULL,[CPFTYPE] [nchar](1) NULL,[CURR_CODE] [nchar](12) NULL,[FAMOUNT] [float] NULL,
[RATE] [float] NULL,[FREQUENCY] [float] NULL,[OT_TYPE] [varchar](15) NULL,[DESCR] [nchar](50) NULL,[DAY] [INT] NULL,[HOUR] [float] NULL,[HOURLYRATE] [float] NULL,
[DAILYRATE] [float] NULL,[DAILYAMT] [float] NULL,[HOURLYAMT] [float] NULL,[SCURR_CODE] [nchar](12) NULL,[FCURR_CODE] [nchar](40) NULL,[EXCHANGE_RATE] [float] NULL,
[FAMOUNT_EE] [float] NULL,[FAMOUNT_ER] [float] NULL,[CV_AMT_EE] [float] NULL,[CV_AMT_ER] [float] NULL,[BASE_EXCHANGE_RATE] [float] NULL,[FACTOR] [float] NULL,[BATCH_GROUP] [nvarchar](25) NULL,
[TRIAL_RUN] [nvarchar](1) NULL,[SPLIT_AMT] [varchar](1) NULL,[SECTION] [nvarchar](12) NULL,[DIVISION] [nvarchar](12) NULL,[CLASSIFICATION_CODE] [nvarchar](12) NULL)
Create CLUSTERED index #P_HTRX on #P_HTRX (ID, EMPCODE) ;
INSERT INTO #P_HTRX 
Select ID,PERIOD, CYCLE,EMPCODE,NO,PAYCODE," + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + " AMT_EE," + Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + @" AMT_ER ,DEPARTMENT,
COSTCENTER,CATEGORY,COMPANY,TRANSTYPE,CPFREFERENCE,CPFTYPE,CURR_CODE,
FAMOUNT," + Query.Decrypt("RATE", EPayrollSession.IsEncrypt) + " RATE ,FREQUENCY,OT_TYPE,DESCR,DAY,HOUR," + Query.Decrypt("HOURLYRATE", EPayrollSession.IsEncrypt) + " HOURLYRATE ," + Query.Decrypt("DAILYRATE", EPayrollSession.IsEncrypt) + " DAILYRATE,\r\n" + Query.Decrypt("DAILYAMT", EPayrollSession.IsEncrypt) + " DAILYAMT," + Query.Decrypt("HOURLYAMT", EPayrollSession.IsEncrypt) + @" HOURLYAMT, SCURR_CODE,FCURR_CODE,EXCHANGE_RATE," + Query.Decrypt("FAMOUNT_EE", EPayrollSession.IsEncrypt) + " FAMOUNT_EE, " + Query.Decrypt("FAMOUNT_ER", EPayrollSession.IsEncrypt) + " FAMOUNT_ER, " + Query.Decrypt("CV_AMT_EE ", EPayrollSession.IsEncrypt) + " CV_AMT_EE, \r\n" + Query.Decrypt("CV_AMT_ER", EPayrollSession.IsEncrypt) + @" CV_AMT_ER, BASE_EXCHANGE_RATE,FACTOR,BATCH_GROUP,TRIAL_RUN,SPLIT_AMT,SECTION,
DIVISION,CLASSIFICATION_CODE From P_HTRX P where  P.PERIOD='" + item.PERIOD + @"' AND 
P.EMPCODE IN (" + item.EMPLIST + ")" + @"
AND P.EMPCODE NOT IN ('" + item.EMPRECONLIST + @"')" + @"
AND P.PAYCODE IN ('NPL DAY-C','NPL DAY-L','NPL DAY-N','NPL DAY-O','NPL HR-L','NPL HR-C','ABSENT-C','ABSENT-L','ABSENT-N','ABSENT-O','$DEDNPL')" + @"
 AND P.[DAY] <> 0  SELECT 
 E.DEPARTMENT_CODE,
 E.EMP_NO,
 E.EMP_NAME,
 L.LEAVE_CODE,
 L.[DATE],
 L.[DAY],
 L.[HOUR],
 EL.APPROVED_DATE,
 L.PAY_PERIOD,
 L.PAY_CYCLE 
 FROM EMPLOYEE E,#LEAV_TRX L,EMPLEAVE EL, #P_HTRX P 
 WHERE E.EMP_NO = L.EMPCODE COLLATE SQL_Latin1_General_CP1_CI_AS AND E.EMP_NO = EL.EMPCODE COLLATE SQL_Latin1_General_CP1_CI_AS AND E.EMP_NO = P.EMPCODE COLLATE SQL_Latin1_General_CP1_CI_AS 
 AND L.LEAVE_CODE IN ('NPL','ABSENT','NPLHOUR') 
 AND P.PAYCODE IN ('NPL DAY-C','NPL DAY-L','NPL DAY-N','NPL DAY-O','NPL HR-L','NPL HR-C','ABSENT-C','ABSENT-L','ABSENT-N','ABSENT-O','$DEDNPL') 
 AND L.ID = EL.ID 
AND L.PAY_PERIOD = '" + item.PERIOD + @"'
AND E.EMP_NO IN (" + item.EMPLIST + @")
";
                // EMPRECONLIST is wrapped in one pair of quotes here, so it is expected as codes
                // joined by ',' with no outer quotes. For example, E1','E2 becomes NOT IN
                // ('E1','E2'). When the list is empty, the department filter is applied instead.
                // Note that the temp-table inserts above still receive NOT IN (''), which excludes
                // only blank codes.
                sSQL += item.EMPRECONLIST != string.Empty ? @"
 AND E.EMP_NO NOT IN ('" + item.EMPRECONLIST + @"')"
: @"
 AND E.DEPARTMENT_CODE IN (" + item.DEPARTMENTLIST + ")";

            }
            else
            {
                // Branch for every FILTERTYPE other than PERIOD. A value that is neither NONE nor
                // DATE adds no period or date condition, so all periods are read.
                sSQL += @"
 SELECT E.EMP_NO, E.EMP_NAME,E.DEPARTMENT_CODE,L.LEAVE_CODE, EL.APPROVED_DATE, L.[DATE], L.[DAY], L.[HOUR], L.PAY_PERIOD, L.PAY_CYCLE,L.AM_PM
 FROM LEAV_TRX L,EMPLOYEE E,EMPLEAVE EL  WHERE L.LEAVE_CODE IN ('NPL','ABSENT','NPLHOUR')";

                // NONE keeps only leave that has not yet been assigned to a pay period.
                if (item.FILTERTYPE == "NONE")
                {
                    sSQL += "AND (L.PAY_PERIOD IS NULL OR L.PAY_PERIOD='')";
                }

                // DATE limits by the leave date. BETWEEN includes both the FROMDATE and TODATE
                // bounds.
                if (item.FILTERTYPE == "DATE")
                {
                    sSQL += "AND L.[DATE] BETWEEN '" + Convert.ToDateTime(item.FROMDATE).ToString("yyy/MM/dd") + "' AND '" + Convert.ToDateTime(item.TODATE).ToString("yyyy/MM/dd") + "'";
                }

                // EMPLIST and DEPARTMENTLIST are spliced bare inside IN (...), so callers must
                // pass them already quoted and comma-separated, e.g. 'E1','E2'. The approval test
                // that follows depends on the filter: NONE excludes status Z and N, while DATE and
                // the rest exclude only Z.
                sSQL += @"
 AND L.ID IN (SELECT ID FROM EMPLEAVE WHERE LEAVE_CODE IN ('NPL','ABSENT','NPLHOUR'))
 AND L.EMPCODE IN (" + item.EMPLIST + @") 
 AND E.ID IN (SELECT ID FROM EMPLOYEE WHERE DEPARTMENT_CODE IN (" + item.DEPARTMENTLIST + @"))
 AND E.EMP_NO = L.EMPCODE
 AND L.ID = EL.ID"
+ (item.FILTERTYPE == "NONE" ? @"
 AND L.APPROVED NOT IN ('Z', 'N')" : @"
 AND L.APPROVED NOT IN ('Z')");

            }
            // Groups on every selected column plus AM_PM, which removes duplicate rows in both
            // branches.
            sSQL += @"
 GROUP BY E.DEPARTMENT_CODE, E.EMP_NO, E.EMP_NAME, L.LEAVE_CODE,L.[DATE],L.[DAY],L.[HOUR],EL.APPROVED_DATE,L.PAY_PERIOD,L.PAY_CYCLE,L.AM_PM";
            // Only DEN and DNE add an ORDER BY; any other SORTBY returns rows in whatever order
            // the server produces.
            if (item.SORTBY == "DEN")
            {
                sSQL += @"
 ORDER BY E.DEPARTMENT_CODE,E.EMP_NO,E.EMP_NAME";
            }
            if (item.SORTBY == "DNE")
            {
                sSQL += @"
 ORDER BY E.DEPARTMENT_CODE,E.EMP_NAME,E.EMP_NO";
            }
            // Only the PERIOD branch created the temp tables, so the DROP statements are added
            // only there, at the end of the same batch.
            if (item.FILTERTYPE == "PERIOD")
            {
                sSQL += @"
 DROP TABLE #LEAV_TRX ";
                sSQL += @"
 DROP TABLE #P_HTRX";
            }
            // The temp-table creation, the report SELECT and the drops are all sent in this single
            // call.
            bResult = DbConn.OpenTable(sSQL, "tblDeduLeav");
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }


            return bResult;
        }

        /// <summary>
        /// Lists employees from EMPRECONLIST whose leave and payroll figures for PERIOD and CYCLE
        /// differ. It adds the result to DbConn.dbDataSet as tblRecon. Both queries must succeed
        /// before the table is built, and a failure returns false with ErrMsg set and adds no
        /// table.
        /// </summary>
        public bool GetReconciliationReport(ref DbConnect DbConn, string tblReConcil, LeaveDeductionReportItem item)
        {
            DataTable tbL = new DataTable();
            DataTable tbP = new DataTable();
            // The CASE relabels NPLHOUR as NPL in the output, but grouping still uses the raw
            // code. An employee with both NPL and NPLHOUR therefore gets two NPL rows, which the
            // loop below merges.
            sSQL = @"
 SELECT EMPCODE,EMP_NAME,ISNULL(SUM([DAY]),0)LDAY,ISNULL(SUM([HOUR]),0)LHOUR,CASE WHEN LEAVE_CODE IN ('NPL','NPLHOUR') THEN 'NPL' ELSE LEAVE_CODE END AS LEAVE_CODE FROM LEAV_TRX,EMPLOYEE WHERE EMPCODE IN ('" + item.EMPRECONLIST + @"') 
 AND LEAVE_CODE IN ('NPL','ABSENT','NPLHOUR') AND PAY_PERIOD = '" + item.PERIOD + @"' AND PAY_CYCLE = '" + item.CYCLE + @"'
 AND EMPCODE = EMP_NO
 GROUP BY EMPCODE,LEAVE_CODE,EMP_NAME";
            bResult = DbConn.OpenTable(sSQL, ref tbL);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // Payroll side. Day-based pay codes put FREQUENCY in DAY, and hour-based codes put
                // it in HOUR, with TRANSTYPE relabelled so it lines up with the leave codes.
                // Because AND binds tighter than OR, each OR ID IN (...) adds the system allowance
                // rows as an alternative to the whole preceding condition chain. The outer GROUP
                // BY sums per employee and relabelled type.
                sSQL = @"
 SELECT EMPCODE,EMP_NAME,ISNULL(SUM(DAY),0)DAY,ISNULL(SUM(HOUR),0)HOUR,TRANSTYPE FROM (
 SELECT EMPCODE,(SELECT EMP_NAME FROM EMPLOYEE WHERE EMP_NO IN (P_HTRX.EMPCODE)) EMP_NAME,ISNULL(FREQUENCY,0) AS DAY,0 AS HOUR,
 'TRANSTYPE' = CASE 
                WHEN TRANSTYPE = 'NPL_DAY' THEN 'NPL'
                WHEN PAYCODE = '$DEDNPL' THEN 'NPL' 
                WHEN PAYCODE = 'ABSENT' THEN 'ABSENT'
                ELSE TRANSTYPE END
 FROM P_HTRX WHERE EMPCODE IN ('" + item.EMPRECONLIST + @"')
 AND PAYCODE IN ('NPL Day-C','NPL Day-L','NPL Day-N','NPL Day-O','ABSENT-C','ABSENT-L','ABSENT-N','ABSENT-O')
 AND PERIOD  = '" + item.PERIOD + @"' AND CYCLE='" + item.CYCLE + @"' AND FREQUENCY <> 0
 OR ID IN ( SELECT ID 
 FROM P_HTRX 
 WHERE EMPCODE IN ('" + item.EMPRECONLIST + @"') AND (PAYCODE = 'ABSENT' OR PAYCODE = '$DEDNPL')
 AND OT_TYPE='SYS' AND TRANSTYPE='ALLOW'
 AND PERIOD = '" + item.PERIOD + @"' AND CYCLE='" + item.CYCLE + @"')
 UNION
 SELECT EMPCODE,(SELECT EMP_NAME FROM EMPLOYEE WHERE EMP_NO IN (P_HTRX.EMPCODE)) EMP_NAME,0 AS DAY,ISNULL(FREQUENCY,0) AS HOUR,
 'TRANSTYPE' = CASE 
                WHEN TRANSTYPE = 'NPL_HOUR' THEN 'NPL'
                ELSE TRANSTYPE END
 FROM P_HTRX WHERE EMPCODE IN ('" + item.EMPRECONLIST + @"')
 AND PAYCODE IN ('NPL Hr-L','NPL Hr-C')
 AND PERIOD  = '" + item.PERIOD + @"' AND CYCLE='" + item.CYCLE + @"' AND FREQUENCY <> 0
 OR ID IN ( SELECT ID 
 FROM P_HTRX 
 WHERE EMPCODE IN ('" + item.EMPRECONLIST + @"')
 AND OT_TYPE='SYS' AND TRANSTYPE='ALLOW'
 AND PERIOD = '" + item.PERIOD + @"' AND CYCLE='" + item.CYCLE + @"')
 ) A
 GROUP BY EMPCODE,TRANSTYPE,EMP_NAME";
                bResult = DbConn.OpenTable(sSQL, ref tbP);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                else
                {
                    // One output row per disagreement. A column that has no source value is left
                    // as DBNull.
                    DataTable rTb = new DataTable();//recon table
                    rTb.Columns.Add("EMP_NO", typeof(string));
                    rTb.Columns.Add("EMP_NAME", typeof(string));
                    rTb.Columns.Add("LEAVETYPE", typeof(string));
                    rTb.Columns.Add("LDAYS", typeof(float));
                    rTb.Columns.Add("PDAYS", typeof(float));
                    rTb.Columns.Add("LHOURS", typeof(float));
                    rTb.Columns.Add("PHOURS", typeof(float));

                    // Sum days and hours of rows that share employee, name and leave code
                    var nplDayAccum = new Dictionary<string, (decimal lDays, decimal lHours)>();
                    // Example: NPL 2 days 0 hours plus NPL 0 days 4 hours for the same employee
                    // and name gives one NPL row with 2 days and 4 hours.
                    foreach (DataRow lrow in tbL.Rows)
                    {
                        // The key joins code, name and leave code with '|'. It is split back apart
                        // below, so the three parts must come back in that order.
                        string key = lrow["EMPCODE"].ToString() + "|" + lrow["EMP_NAME"].ToString() + "|" + lrow["LEAVE_CODE"].ToString();
                        decimal days = Convert.ToDecimal(lrow["LDAY"]);
                        decimal hours = Convert.ToDecimal(lrow["LHOUR"]);
                        if (nplDayAccum.ContainsKey(key))
                            nplDayAccum[key] = (nplDayAccum[key].lDays + days, nplDayAccum[key].lHours + hours);
                        else
                            nplDayAccum[key] = (days, hours);
                    }
                    // Rebuild tbL from the summed rows
                    tbL.Clear();
                    // Clear removes the rows but keeps the columns. The values are added in the
                    // first query's column order: EMPCODE, EMP_NAME, LDAY, LHOUR, LEAVE_CODE.
                    foreach (var kvp in nplDayAccum)
                    {
                        string[] parts = kvp.Key.Split('|');
                        tbL.Rows.Add(parts[0], parts[1], kvp.Value.lDays, kvp.Value.lHours, parts[2]);
                    }

                    if (tbL.Rows.Count > 0)
                    {
                        // First pass covers leave rows. Each one is matched to the payroll row
                        // with the same employee and type.
                        for (int lCnt = 0; lCnt < tbL.Rows.Count; lCnt++)
                        {
                            DataRow rRow = rTb.NewRow();
                            rRow["EMP_NO"] = tbL.Rows[lCnt]["EMPCODE"].ToString();
                            rRow["EMP_NAME"] = tbL.Rows[lCnt]["EMP_NAME"].ToString();
                            rRow["LEAVETYPE"] = tbL.Rows[lCnt]["LEAVE_CODE"].ToString();
                            rRow["LDAYS"] = Convert.ToDecimal(tbL.Rows[lCnt]["LDAY"].ToString());
                            rRow["LHOURS"] = Convert.ToDecimal(tbL.Rows[lCnt]["LHOUR"].ToString());
                            // Only the first matching payroll row is used. The payroll query
                            // groups by employee and type, so normally there is at most one.
                            DataRow[] selectRow = tbP.Select("EMPCODE='" + tbL.Rows[lCnt]["EMPCODE"] + "' AND TRANSTYPE='" + tbL.Rows[lCnt]["LEAVE_CODE"] + "'");
                            if (selectRow.Length > 0)
                            {
                                rRow["PDAYS"] = Convert.ToDecimal(selectRow[0]["DAY"].ToString());
                                rRow["PHOURS"] = Convert.ToDecimal(selectRow[0]["HOUR"].ToString());
                            }
                            else
                            {
                                rRow["PDAYS"] = 0;
                                rRow["PHOURS"] = 0;
                            }
                            // A leave row is added only when payroll has a match and the day
                            // counts differ. Leave with no payroll row, or rows whose hours differ
                            // but days agree, are not listed by this pass.
                            if (selectRow.Length > 0)
                            {
                                if (Convert.ToDecimal(tbL.Rows[lCnt]["LDAY"]) != Convert.ToDecimal(selectRow[0]["DAY"]))
                                {
                                    rTb.Rows.Add(rRow);
                                }
                            }
                        }
                    }

                    // Second pass covers payroll rows that have no leave row of the same employee
                    // and type.
                    if (tbP.Rows.Count > 0)
                    {
                        for (int pCnt = 0; pCnt < tbP.Rows.Count; pCnt++)
                        {
                            DataRow rRow = rTb.NewRow();
                            rRow["EMP_NO"] = tbP.Rows[pCnt]["EMPCODE"].ToString();
                            rRow["EMP_NAME"] = tbP.Rows[pCnt]["EMP_NAME"].ToString();
                            rRow["LEAVETYPE"] = tbP.Rows[pCnt]["TRANSTYPE"].ToString();
                            DataRow[] selectRow = tbL.Select("EMPCODE='" + tbP.Rows[pCnt]["EMPCODE"] + "' AND LEAVE_CODE='" + tbP.Rows[pCnt]["TRANSTYPE"] + "'");
                            // Example: payroll DAY 1, HOUR 0 with no leave row gives PDAYS 1 and
                            // LDAYS 0, while PHOURS and LHOURS stay DBNull.
                            if (selectRow.Length == 0)
                            {
                                if (Convert.ToDecimal(tbP.Rows[pCnt]["DAY"]) != 0)
                                {
                                    rRow["PDAYS"] = Convert.ToDecimal(tbP.Rows[pCnt]["DAY"].ToString());
                                    rRow["LDAYS"] = 0;
                                }
                                if (Convert.ToDecimal(tbP.Rows[pCnt]["HOUR"]) != 0)
                                {
                                    rRow["PHOURS"] = Convert.ToDecimal(tbP.Rows[pCnt]["HOUR"].ToString());
                                    rRow["LHOURS"] = 0;

                                }
                                // Payroll rows whose days and hours are both zero are skipped.
                                if (Convert.ToDecimal(tbP.Rows[pCnt]["DAY"]) != 0 || Convert.ToDecimal(tbP.Rows[pCnt]["HOUR"]) != 0)
                                {
                                    rTb.Rows.Add(rRow);
                                }
                            }
                        }
                    }

                    // The table is attached under the fixed name tblRecon, not the name passed in.
                    rTb.TableName = "tblRecon";
                    DbConn.dbDataSet.Tables.Add(rTb);
                }
            }


            return bResult;
        }

        /// <summary>
        /// Fills item.EMPRECONLIST with employees in EMPLIST and DEPARTMENTLIST whose NPL or ABSENT
        /// day totals for PERIOD and CYCLE differ between payroll history and leave transactions.
        /// It returns false with ErrMsg set if either query fails.
        /// </summary>
        public bool CheckLDReconciliation(ref DbConnect DbConn, LeaveDeductionReportItem item)
        {
            DataTable tbPEmpNpLeave = new DataTable();
            DataTable tbLEmpNpLeave = new DataTable();
            DataTable tbPEmpAbsentLeave = new DataTable();
            DataTable tbLEmpAbsentLeave = new DataTable();
            DataTable tbPEmpNpLeaveGroup = new DataTable();
            DataTable tbLEmpNpLeaveGroup = new DataTable();
            DataRow[] selectRow = null;
            string strFilter = "";
            string empList = "";
            // The inner selects sum FREQUENCY per employee, type and pay code. Day codes go to
            // DAYS and hour codes to HOURS, and the outer GROUP BY adds them up per relabelled
            // LEAVE_CODE. As in the report query, each OR ID IN (...) applies as an alternative to
            // the whole preceding condition chain.
            sSQL = @" SELECT EMPCODE,SUM([DAYS]) AS [DAY],SUM([HOURS]) AS [HOUR],LEAVE_CODE
 FROM ( 
 SELECT EMPCODE,ISNULL(SUM(FREQUENCY),0) AS [DAYS],0 AS [HOURS],
 'LEAVE_CODE' = CASE 
                WHEN TRANSTYPE = 'NPL_DAY' THEN 'NPL'
                WHEN PAYCODE = '$DEDNPL' THEN 'NPL' 
                WHEN PAYCODE = 'ABSENT' THEN 'ABSENT'
                ELSE TRANSTYPE END
 FROM P_HTRX
 WHERE EMPCODE IN (" + item.EMPLIST + @")
 AND DEPARTMENT IN (" + item.DEPARTMENTLIST + @")
 AND PERIOD = '" + item.PERIOD + @"' AND CYCLE = '" + item.CYCLE + @"' AND FREQUENCY <> 0
 AND PAYCODE IN ('NPL Day-C','NPL Day-L','NPL Day-N','NPL Day-O','ABSENT-C','ABSENT-L','ABSENT-N','ABSENT-O')
 OR (P_HTRX.ID IN ( SELECT ID FROM P_HTRX WHERE EMPCODE IN (" + item.EMPLIST + @") AND (PAYCODE = 'ABSENT' OR PAYCODE = '$DEDNPL')
 AND OT_TYPE='SYS' AND TRANSTYPE='ALLOW'
 AND PERIOD = '" + item.PERIOD + @"' AND CYCLE = '" + item.CYCLE + @"'))
 GROUP BY EMPCODE,TRANSTYPE,PAYCODE
 UNION
 SELECT EMPCODE,0 AS [DAYS], ISNULL(SUM(FREQUENCY),0) AS [HOURS],
 'LEAVE_CODE' = CASE 
                WHEN TRANSTYPE = 'NPL_HOUR' THEN 'NPL'
                ELSE TRANSTYPE END
 FROM P_HTRX
 WHERE EMPCODE IN (" + item.EMPLIST + @")
 AND DEPARTMENT IN (" + item.DEPARTMENTLIST + @")
 AND PERIOD = '" + item.PERIOD + @"' AND CYCLE = '" + item.CYCLE + @"' AND FREQUENCY <> 0
 AND PAYCODE IN ('NPL Hr-L','NPL Hr-C')
 OR (P_HTRX.ID IN ( SELECT ID FROM P_HTRX WHERE EMPCODE IN (" + item.EMPLIST + @")
 AND OT_TYPE='SYS' AND TRANSTYPE='ALLOW'
 AND PERIOD = '" + item.PERIOD + @"' AND CYCLE = '" + item.CYCLE + @"'))
 GROUP BY EMPCODE,TRANSTYPE,PAYCODE)A
 GROUP BY EMPCODE,LEAVE_CODE";
            bResult = DbConn.OpenTable(sSQL, ref tbPEmpNpLeaveGroup);
            if (!bResult)
            {
                sErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            else
            {
                // Leave totals grouped by the raw code. NPLHOUR stays separate, so it never
                // matches the NPL filter below.
                sSQL = @"SELECT EMPCODE,ISNULL(SUM([DAY]),0) AS [DAY],ISNULL(SUM([HOUR]),0) AS [HOUR],LEAVE_CODE FROM LEAV_TRX, EMPLOYEE 
 WHERE EMPCODE IN (" + item.EMPLIST + @")
 AND EMPLOYEE.DEPARTMENT_CODE IN (" + item.DEPARTMENTLIST + @")
 AND PAY_PERIOD = '" + item.PERIOD + @"' AND PAY_CYCLE = '" + item.CYCLE + @"'
 AND EMPLOYEE.EMP_NO = LEAV_TRX.EMPCODE
 AND LEAVE_CODE IN ('NPL','ABSENT','NPLHOUR')
 GROUP BY EMPCODE,LEAVE_CODE";
                bResult = DbConn.OpenTable(sSQL, ref tbLEmpNpLeaveGroup);
                if (!bResult)
                {
                    sErrMsg = DbConn.ErrMsg;
                    return bResult;
                }
                else
                {
                    // The first two ToTable copies take rows from the payroll totals, and the last
                    // two take rows from the leave totals. Changing RowFilter on the same
                    // DefaultView before each copy means each copy holds only that code. So, going
                    // by contents, tbLEmpNpLeave and tbPEmpAbsentLeave hold payroll rows, while
                    // tbPEmpNpLeave and tbLEmpAbsentLeave hold leave rows.
                    strFilter = "LEAVE_CODE IN ('NPL')";
                    tbPEmpNpLeaveGroup.DefaultView.RowFilter = strFilter;
                    tbLEmpNpLeave = tbPEmpNpLeaveGroup.DefaultView.ToTable();

                    strFilter = "LEAVE_CODE IN ('ABSENT')";
                    tbPEmpNpLeaveGroup.DefaultView.RowFilter = strFilter;
                    tbPEmpAbsentLeave = tbPEmpNpLeaveGroup.DefaultView.ToTable();

                    strFilter = "LEAVE_CODE IN ('NPL')";
                    tbLEmpNpLeaveGroup.DefaultView.RowFilter = strFilter;
                    tbPEmpNpLeave = tbLEmpNpLeaveGroup.DefaultView.ToTable();

                    strFilter = "LEAVE_CODE IN ('ABSENT')";
                    tbLEmpNpLeaveGroup.DefaultView.RowFilter = strFilter;
                    tbLEmpAbsentLeave = tbLEmpNpLeaveGroup.DefaultView.ToTable();


                    // Leave NPL rows are checked against payroll NPL rows. DAY values are compared
                    // as trimmed text, so they count as equal only when they format identically.
                    foreach (DataRow tbPEmpNpLeaveRow in tbPEmpNpLeave.Rows)
                    {
                        strFilter = "EMPCODE='" + tbPEmpNpLeaveRow["EMPCODE"] + "'";
                        selectRow = tbLEmpNpLeave.Select(strFilter);

                        // Leave with no payroll row is not flagged here or in the absence loop.
                        if (selectRow.Length == 0)
                        {
                        }
                        else if (selectRow[0]["DAY"].ToString().Trim() != tbPEmpNpLeaveRow["DAY"].ToString().Trim())
                        {
                            empList += tbPEmpNpLeaveRow["EMPCODE"].ToString().Trim() + "','";
                        }
                    }

                    // Leave ABSENT rows are checked against payroll ABSENT rows in the same way.
                    foreach (DataRow tbLEmpAbsentLeaveRow in tbLEmpAbsentLeave.Rows)
                    {
                        strFilter = "EMPCODE='" + tbLEmpAbsentLeaveRow["EMPCODE"] + "'";
                        selectRow = tbPEmpAbsentLeave.Select(strFilter);

                        if (selectRow.Length == 0)
                        {
                        }
                        else if (selectRow[0]["DAY"].ToString().Trim() != tbLEmpAbsentLeaveRow["DAY"].ToString().Trim())
                        {
                            empList += tbLEmpAbsentLeaveRow["EMPCODE"].ToString().Trim() + "','";
                        }
                    }

                    // Payroll NPL rows are checked against leave NPL rows. A mismatch already
                    // caught by the first loop is appended again, so codes may repeat, which the
                    // NOT IN and IN lists accept.
                    foreach (DataRow PRow in tbLEmpNpLeave.Rows)
                    {
                        strFilter = "EMPCODE='" + PRow["EMPCODE"] + "'";
                        selectRow = tbPEmpNpLeave.Select(strFilter);

                        if (selectRow.Length == 0)
                        {
                            // Payroll days with no leave at all are flagged only when positive.
                            if (Convert.ToDouble(PRow["DAY"]) > 0)
                            {
                                empList += PRow["EMPCODE"].ToString().Trim() + "','";
                            }
                        }
                        else if (selectRow[0]["DAY"].ToString().Trim() != PRow["DAY"].ToString().Trim())
                        {
                            empList += PRow["EMPCODE"].ToString().Trim() + "','";
                        }
                    }

                    // Payroll ABSENT rows are checked against leave ABSENT rows, with the same
                    // rules as the NPL pass.
                    foreach (DataRow PRow in tbPEmpAbsentLeave.Rows)
                    {
                        strFilter = "EMPCODE='" + PRow["EMPCODE"] + "'";
                        selectRow = tbLEmpAbsentLeave.Select(strFilter);

                        if (selectRow.Length == 0)
                        {
                            if (Convert.ToDouble(PRow["DAY"]) > 0)
                            {
                                empList += PRow["EMPCODE"].ToString().Trim() + "','";
                            }
                        }
                        else if (selectRow[0]["DAY"].ToString().Trim() != PRow["DAY"].ToString().Trim())
                        {
                            empList += PRow["EMPCODE"].ToString().Trim() + "','";
                        }
                    }

                    // Each code was appended followed by ',' (three characters), so the last three
                    // are removed. Example: E1','E2',' becomes E1','E2, ready to be wrapped in one
                    // pair of quotes by the other queries.
                    if (empList != string.Empty) empList = empList.Substring(0, empList.Length - 3);
                    // With no mismatches, EMPRECONLIST is left as it was rather than cleared.
                    if (empList != string.Empty) item.EMPRECONLIST = empList;
                }
            }


            return bResult;
        }

        #endregion
    }

    /// <summary>
    /// Carries the report filters between the caller and the adapter. Values are stored as given,
    /// with no validation.
    /// </summary>
    public class LeaveDeductionReportItem
    {
        private string _EMPLIST;
        private string _EMPRECONLIST;
        private string _DEPARTMENTLIST;
        private DateTime _FROMDATE;
        private DateTime _TODATE;
        private string _PERIOD;
        private string _CYCLE;
        private string _FILTERTYPE;
        private string _SORTBY;
        private string _FILTERNAME;
        private string _EMPLIST_2;

        /// <summary>
        /// Spliced unquoted into IN (...), so it must hold already-quoted, comma-separated codes.
        /// </summary>
        public string EMPLIST
        {
            get { return _EMPLIST; }
            set { _EMPLIST = value; }
        }
        /// <summary>
        /// Expected without outer quotes; CheckLDReconciliation produces it in this form.
        /// </summary>
        public string EMPRECONLIST
        {
            get { return _EMPRECONLIST; }
            set { _EMPRECONLIST = value; }
        }
        /// <summary>
        /// Same quoted, comma-separated form as EMPLIST.
        /// </summary>
        public string DEPARTMENTLIST
        {
            get { return _DEPARTMENTLIST; }
            set { _DEPARTMENTLIST = value; }
        }
        /// <summary>
        /// Read only when FILTERTYPE is DATE, as the inclusive lower bound.
        /// </summary>
        public DateTime FROMDATE
        {
            get { return _FROMDATE; }
            set { _FROMDATE = value; }
        }
        public DateTime TODATE
        {
            get { return _TODATE; }
            set { _TODATE = value; }
        }
        /// <summary>
        /// Text compared against PAY_PERIOD and PERIOD in every query.
        /// </summary>
        public string PERIOD
        {
            get { return _PERIOD; }
            set { _PERIOD = value; }
        }
        /// <summary>
        /// Used only by the two reconciliation methods.
        /// </summary>
        public string CYCLE
        {
            get { return _CYCLE; }
            set { _CYCLE = value; }
        }
        /// <summary>
        /// PERIOD, NONE and DATE select different query shapes in GetDeductionLeave; any other
        /// value applies no period or date limit.
        /// </summary>
        public string FILTERTYPE
        {
            get { return _FILTERTYPE; }
            set { _FILTERTYPE = value; }
        }
        /// <summary>
        /// DEN sorts by department, code, name; DNE sorts by department, name, code.
        /// </summary>
        public string SORTBY
        {
            get { return _SORTBY; }
            set { _SORTBY = value; }
        }
        public string FILTERNAME
        {
            get { return _FILTERNAME; }
            set { _FILTERNAME = value; }
        }
        public string EMPLIST_2
        {
            get { return _EMPLIST_2; }
            set { _EMPLIST_2 = value; }
        }
    }
}
