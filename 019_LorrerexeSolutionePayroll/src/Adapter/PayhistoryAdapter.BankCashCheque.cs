/*
 * Adds payroll-history report helpers to the adapter. LoadEmpBankCashCheqAmt walks an existing
 * result table and, for each row, runs queries to fill bank, cash, cheque and other amount
 * columns, with optional year-to-date running totals and extra per-employee columns.
 * GetStatutoryInfo pivots statutory values into a table placed in the connection's DataSet.
 * ComputeSumupTotalByGB1GB2 regroups rows by GB1/GB2 and period and sums their numeric columns.
 * The last two methods load a year's pay item setup through OpenTable. Country and multi-currency
 * settings come from EPayrollSession, and the DbConnect is passed in by reference.
 */
#region Namespace

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;
using Lorrerex.eSolution.ePayroll.Class;



#endregion Namespace

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayhistoryAdapter
    {
        /// <summary>
        /// Does nothing unless results is non-null and has rows. It inserts new amount columns,
        /// fills them row by row from queries built by CreateBankCashCheqSqlQuery, and at the end
        /// removes any amount column whose original amount was zero on every row. With
        /// isYTDIncluded, each amount also gets a "YTD ..." twin holding a running total per staff
        /// id. When eo is given, progress is reported at most once every 20 seconds.
        /// </summary>
        public void LoadEmpBankCashCheqAmt(ref DbConnect DbConn, PayhisProfileItem itemPayhis, ref DataTable results, string XQuery, string UQuery, bool isYTDIncluded = false, EO.Web.ProgressTaskEventArgs eo = null)
        {
            //YTD to be returned if found YTD column inside results
            DateTime checkTime = DateTime.MinValue;
            // Holds one running-total row per staff id. Rows are processed in table order, so a
            // row's YTD value is its own amount plus the amounts of all earlier rows with the same
            // id. For example, bank amounts of 100 and then 150 for staff A give YTD values of 100
            // and then 250.
            DataTable ytdTable = new DataTable();
            int ordinal = (results != null && results.Rows.Count > 0) ? results.Columns.Count - 2 : 0 ;
            if (isYTDIncluded)
            {
                ytdTable.Columns.Add(itemPayhis.fieldname, typeof(string));
                ytdTable.PrimaryKey = new DataColumn[] { ytdTable.Columns[itemPayhis.fieldname] };

                // When YTD is on, the first column whose name contains "YTD" (case-sensitive)
                // becomes the insertion point. This keeps the new period amount columns ahead of
                // the existing YTD block.
                var col = results.Columns.Cast<DataColumn>().Where(column => column.ColumnName.Contains("YTD"));
                DataColumn dCol = col.FirstOrDefault();
                if (dCol != null) ordinal = dCol.Ordinal;
            }

            string sSQL;
            DataTable dtResult;
            string sCurr = string.Empty;

            // Each flag starts true and stays true only while no non-zero original amount has been
            // seen for its category. A flag that is still true after the loop causes the matching
            // column to be dropped.
            bool bFoundBankAmt, bFoundCashAmt, bFoundCheqAmt, bFoundOtherAmt;
            double dBankAmt, dCashAmt, dCheqAmt, dOtherAmt;

            if (results != null && results.Rows.Count > 0)
            {
                //add new columns into results
                if (!results.Columns.Contains("BANK AMOUNT"))
                {
                    // Every period column goes in at the current ordinal, and the ordinal is then
                    // advanced. The columns therefore appear consecutively in the order Bank,
                    // Cash, Cheq, Other and then the extra columns. For example, from 8 they land
                    // at 8, 9, 10 and 11.
                    DataColumn dcBankAmt = new DataColumn("BANK AMOUNT", typeof(double));
                    results.Columns.Add(dcBankAmt);
                    results.Columns["BANK AMOUNT"].SetOrdinal(ordinal);
                    ordinal++;
                    if (isYTDIncluded)
                    {
                        // After Add, the new YTD column is last, and SetOrdinal(Count - 2) moves
                        // it just before the previously last column. Each YTD column is also added
                        // to ytdTable so the running row can hold its total.
                        dcBankAmt = new DataColumn("YTD BANK AMOUNT", typeof(double));
                        results.Columns.Add(dcBankAmt);
                        results.Columns["YTD BANK AMOUNT"].SetOrdinal(results.Columns.Count - 2);
                        ytdTable.Columns.Add("YTD BANK AMOUNT", typeof(double));
                    }
                }
                // Same placement as the bank column, taking the next ordinal.
                if (!results.Columns.Contains("CASH AMOUNT"))
                {
                    DataColumn dcCashAmt = new DataColumn("CASH AMOUNT", typeof(double));
                    results.Columns.Add(dcCashAmt);
                    results.Columns["CASH AMOUNT"].SetOrdinal(ordinal);
                    ordinal++;
                    if (isYTDIncluded)
                    {
                        dcCashAmt = new DataColumn("YTD CASH AMOUNT", typeof(double));
                        results.Columns.Add(dcCashAmt);
                        results.Columns["YTD CASH AMOUNT"].SetOrdinal(results.Columns.Count - 2);
                        ytdTable.Columns.Add("YTD CASH AMOUNT", typeof(double));
                    }
                }
                // Same placement, taking the ordinal after cash.
                if (!results.Columns.Contains("CHEQ AMOUNT"))
                {
                    DataColumn dcCheqAmt = new DataColumn("CHEQ AMOUNT", typeof(double));
                    results.Columns.Add(dcCheqAmt);
                    results.Columns["CHEQ AMOUNT"].SetOrdinal(ordinal);
                    ordinal++;
                    if (isYTDIncluded)
                    {
                        dcCheqAmt = new DataColumn("YTD CHEQ AMOUNT", typeof(double));
                        results.Columns.Add(dcCheqAmt);
                        results.Columns["YTD CHEQ AMOUNT"].SetOrdinal(results.Columns.Count - 2);
                        ytdTable.Columns.Add("YTD CHEQ AMOUNT", typeof(double));
                    }
                }
                // Same placement, taking the ordinal after cheque.
                if (!results.Columns.Contains("OTHER AMOUNT"))
                {
                    DataColumn dcOtherAmt = new DataColumn("OTHER AMOUNT", typeof(double));
                    results.Columns.Add(dcOtherAmt);
                    results.Columns["OTHER AMOUNT"].SetOrdinal(ordinal);
                    ordinal++;
                    if (isYTDIncluded)
                    {
                        dcOtherAmt = new DataColumn("YTD OTHER AMOUNT", typeof(double));
                        results.Columns.Add(dcOtherAmt);
                        results.Columns["YTD OTHER AMOUNT"].SetOrdinal(results.Columns.Count - 2);
                        ytdTable.Columns.Add("YTD OTHER AMOUNT", typeof(double));
                    }
                }

                //Get local currency
                sSQL = "SELECT LOCAL_CURR_CODE FROM PAYPARA1\r\n" +
                    "WHERE PROFILECODE=(select PROFILECODE from Companies_Countries where CompanyCode='" + QuoteSqlText(itemPayhis.Company) + "')";
                // The local currency code is read into sCurr. It is later passed, together with
                // itemPayhis.MultiCurrency, into each amount query.
                dtResult = new DataTable();
                sCurr = string.Empty;
                DbConn.ExecuteScalar(sSQL, false, ref sCurr);

                if (((itemPayhis.Printby == "E") || (itemPayhis.Printby == "DD")) || (itemPayhis.Printby == "CD"))
                {
                    //Add WORKING DAY   
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        if (!results.Columns.Contains("FREQUENCY (BASIC)"))
                        {
                            DataColumn dcBankAmt = new DataColumn("FREQUENCY (BASIC)", typeof(double));
                            results.Columns.Add(dcBankAmt);
                            results.Columns["FREQUENCY (BASIC)"].SetOrdinal(ordinal);
                            ordinal++;
                            if (isYTDIncluded)
                            {
                                dcBankAmt = new DataColumn("YTD FREQUENCY (BASIC)", typeof(double));
                                results.Columns.Add(dcBankAmt);
                                results.Columns["YTD FREQUENCY (BASIC)"].SetOrdinal(results.Columns.Count - 2);
                                ytdTable.Columns.Add("YTD FREQUENCY (BASIC)", typeof(double));
                            }
                        }
                    }
                    else
                    {
                        if (!results.Columns.Contains("WORKING DAY"))
                        {
                            DataColumn dcBankAmt = new DataColumn("WORKING DAY", typeof(double));
                            results.Columns.Add(dcBankAmt);
                            results.Columns["WORKING DAY"].SetOrdinal(ordinal);
                            ordinal++;
                            if (isYTDIncluded)
                            {
                                dcBankAmt = new DataColumn("YTD WORKING DAY", typeof(double));
                                results.Columns.Add(dcBankAmt);
                                results.Columns["YTD WORKING DAY"].SetOrdinal(results.Columns.Count - 2);
                                ytdTable.Columns.Add("YTD WORKING DAY", typeof(double));
                            }
                        }
                    }
                    //Add PAY TYPE
                    //Add other column if Malaysia 
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        // Pay type is text, so it gets no YTD twin and is never accumulated.
                        if (!results.Columns.Contains("PAY TYPE"))
                        {
                            DataColumn dcBankAmt = new DataColumn("PAY TYPE", typeof(string));
                            results.Columns.Add(dcBankAmt);
                            results.Columns["PAY TYPE"].SetOrdinal(ordinal);
                            ordinal++;
                        }
                    }
                    //Emp Count
                    if (!results.Columns.Contains("Employee Count"))
                    {
                        DataColumn dcBankAmt = new DataColumn("Employee Count", typeof(int));
                        results.Columns.Add(dcBankAmt);
                        results.Columns["Employee Count"].SetOrdinal(ordinal);
                        ordinal++;
                        if (isYTDIncluded)
                        {
                            dcBankAmt = new DataColumn("YTD Employee Count", typeof(int));
                            results.Columns.Add(dcBankAmt);
                            results.Columns["YTD Employee Count"].SetOrdinal(results.Columns.Count - 2);
                            ytdTable.Columns.Add("YTD Employee Count", typeof(int));
                        }
                    }
                }

                // All four flags are reset before the loop. Any single row with a non-zero
                // original amount in a category is enough to keep that category's column.
                bFoundBankAmt = true;
                bFoundCashAmt = true;
                bFoundCheqAmt = true;
                bFoundOtherAmt = true;

                dBankAmt = 0;
                dCashAmt = 0;
                dCheqAmt = 0;
                dOtherAmt = 0;

                // Starting from DateTime.MinValue makes the elapsed time huge, so the first row
                // always triggers a progress update.
                checkTime = DateTime.MinValue;

                foreach (DataRow dr in results.Rows)
                {
                    // Progress is throttled: UpdateProgress is called with the fixed value 109
                    // only when at least 20 seconds have passed since the last call.
                    if (eo != null)
                    {
                        DateTime newSavedTime = DateTime.Now;
                        var totalTime = (newSavedTime - checkTime).TotalSeconds;
                        if (totalTime >= 20)
                        {
                            eo.UpdateProgress(109);
                            checkTime = newSavedTime;
                        }
                    }
                    sSQL = string.Empty;
                    string sStaffID = string.Empty;
                    // For E/DD/CD the staff id comes from the grouping field if results has that
                    // column, otherwise from EMPCODE, and sSQL stays empty.
                    if (((itemPayhis.Printby == "E") || (itemPayhis.Printby == "DD")) || (itemPayhis.Printby == "CD"))
                    {
                        sStaffID = results.Columns.Contains(itemPayhis.fieldname) ? dr[itemPayhis.fieldname].ToString().Trim() : dr["EMPCODE"].ToString().Trim();
                    }
                    else
                    {
                        // In all other modes the grouping field column must exist in results. The
                        // security query that follows rewrites XQuery from EMPLOYEE to EMPSERV
                        // names. The three qualified-column replacements must come before the bare
                        // "EMPLOYEE" replacement; otherwise EMPLOYEE.DEPARTMENT_CODE would become
                        // EMPSERV.DEPARTMENT_CODE instead of EMPSERV.DEPARTMENT.
                        sStaffID = dr[itemPayhis.fieldname].ToString().Trim();

                        //Get EmpNo to be used for Security Query
                        sSQL = "SELECT DISTINCT EMP_NO FROM EMPSERV WHERE PERIOD='" + QuoteSqlText(dr["PERIOD"].ToString().Trim()) + "'\r\n " +
                            XQuery.Replace("EMPLOYEE.DEPARTMENT_CODE", "EMPSERV.DEPARTMENT")
                                .Replace("EMPLOYEE.COST_CENTRE_CODE", "EMPSERV.COST_CENTRE")
                                .Replace("EMPLOYEE.COMPANY_CODE", "EMPSERV.COMPANY")
                                .Replace("EMPLOYEE", "EMPSERV") + "\r\n " +
                            UQuery;
                    }

                    // Every row must carry a PERIOD value. It scopes all the amount, work-day and
                    // security queries to that row's period.
                    string sProcessPeriod = dr["PERIOD"].ToString().Trim();
                    string sProcessCycle = itemPayhis.Cycle;
                    string sFieldColumn = string.Empty;
                    string sAddedWhere = string.Empty;

                    // Bank amounts are transactions whose BANK_ID is neither 'CHEQ' nor 'CASH', so
                    // the three categories do not overlap.
                    sFieldColumn = "BANKAMT";
                    sAddedWhere = "AND BANKTRX.BANK_ID NOT IN ( 'CHEQ', 'CASH') ";

                    //Create sql for Bank Amount
                    string sBankAmtSQL = CreateBankCashCheqSqlQuery(
                                        itemPayhis.Printby,
                                        sStaffID,
                                        sFieldColumn,
                                        sAddedWhere,
                                        sProcessPeriod,
                                        itemPayhis.Cycle,
                                        XQuery,
                                        UQuery,
                                        itemPayhis.MultiCurrency,
                                        sCurr
                                        );

                    // Cash amounts are limited to rows with BANK_ID 'CASH'.
                    sFieldColumn = "CASHAMT";
                    sAddedWhere = "AND BANKTRX.BANK_ID = 'CASH' ";
                    string sCashAmtSQL = CreateBankCashCheqSqlQuery(
                                        itemPayhis.Printby,
                                        sStaffID,
                                        sFieldColumn,
                                        sAddedWhere,
                                        sProcessPeriod,
                                        itemPayhis.Cycle,
                                        XQuery,
                                        UQuery,
                                        itemPayhis.MultiCurrency,
                                        sCurr
                                        );

                    // Cheque amounts are limited to rows with BANK_ID 'CHEQ'.
                    sFieldColumn = "CHEQAMT";
                    sAddedWhere = "AND BANKTRX.BANK_ID = 'CHEQ' ";
                    string sCheqAmtSQL = CreateBankCashCheqSqlQuery(
                                        itemPayhis.Printby,
                                        sStaffID,
                                        sFieldColumn,
                                        sAddedWhere,
                                        sProcessPeriod,
                                        itemPayhis.Cycle,
                                        XQuery,
                                        UQuery,
                                        itemPayhis.MultiCurrency,
                                        sCurr
                                        );

                    // No BANK_ID filter is added for the other amount. The OTHERAMT field name
                    // alone is what CreateBankCashCheqSqlQuery receives to tell it apart.
                    sFieldColumn = "OTHERAMT";
                    sAddedWhere = "";
                    string sOtherAmtSQL = CreateBankCashCheqSqlQuery(
                                        itemPayhis.Printby,
                                        sStaffID,
                                        sFieldColumn,
                                        sAddedWhere,
                                        sProcessPeriod,
                                        itemPayhis.Cycle,
                                        XQuery,
                                        UQuery,
                                        itemPayhis.MultiCurrency,
                                        sCurr
                                        );

                    string sWorkDaySQl = string.Empty;
                    Dictionary<string, object> workDayParams = new Dictionary<string, object>();
                    //Add Query for Working day
                    if (((itemPayhis.Printby == "E") || (itemPayhis.Printby == "DD")) || (itemPayhis.Printby == "CD"))
                    {
                        // Sums FREQUENCY of the BASIC pay code for this employee and period.
                        // Period and employee go in as parameters, while the cycle is placed
                        // directly inside the IN list.
                        sWorkDaySQl = "SELECT EMPCODE, SUM(FREQUENCY) WORKINGDAY "
                                    + "FROM P_HTRX WHERE PERIOD = " + DbConn.ParamSyntax + "PERIOD "
                                    + "AND CYCLE IN ('" + itemPayhis.Cycle + "') AND EMPCODE = " + DbConn.ParamSyntax + "EMPCODE "
                                    + "AND PAYCODE = 'BASIC' "
                                    + "GROUP BY EMPCODE ";
                        // Parameter keys carry DbConn.ParamSyntax, so they match the placeholders
                        // written into the query text.
                        workDayParams.Add(DbConn.ParamSyntax + "PERIOD", sProcessPeriod);
                        workDayParams.Add(DbConn.ParamSyntax + "EMPCODE", sStaffID);
                    }
                    //Query for Paytype
                    string sPayTypeSQL = string.Empty;
                    Dictionary<string, object> payTypeParams = new Dictionary<string, object>();
                    if (EPayrollSession.Country == "MALAYSIA")
                    {
                        if (((itemPayhis.Printby == "E") || (itemPayhis.Printby == "DD")) || (itemPayhis.Printby == "CD"))
                        {
                            sPayTypeSQL = "SELECT EMP_NO, PAY_TYPE PAYTYPE FROM EMPLOYEE WHERE EMP_NO = " + DbConn.ParamSyntax + "EMP_NO "
                                        + "GROUP BY EMP_NO, PAY_TYPE";
                            payTypeParams.Add(DbConn.ParamSyntax + "EMP_NO", sStaffID);
                        }
                    }
                    // A fresh table is created before each fill so that rows from the previous
                    // query are not read as this query's result.
                    dtResult = new DataTable();
                    //Get Bank Amount
                    DbConn.FillTable(sBankAmtSQL, false, ref dtResult);

                    DataRow dtYTDSRow = null;
                    DataRow newYTDRow = null;

                    // The lookup is done once per row, before any category is filled. All
                    // categories of the row then update either the same existing running row or
                    // one shared new row.
                    if (isYTDIncluded)
                        dtYTDSRow = ytdTable.Rows.Find(new object[] { sStaffID });
                    if (dtResult != null)
                    {
                        if (dtResult.Rows.Count > 0)
                        {
                            // The query returns two figures. The displayed amount (BANKAMT) goes
                            // into the row, while the original amount (ORIBANKAMT) only decides
                            // whether the column survives. If ORIBANKAMT is 0 on every row, the
                            // column is removed even when BANKAMT values were non-zero.
                            dr["BANK AMOUNT"] = (dtResult.Rows[0]["BANKAMT"] == DBNull.Value) ? (double)0 : Convert.ToDouble(dtResult.Rows[0]["BANKAMT"]);
                            dBankAmt = (dtResult.Rows[0]["ORIBANKAMT"] == DBNull.Value) ? (double)0 : Convert.ToDouble(dtResult.Rows[0]["ORIBANKAMT"]);
                        }
                        else
                        {
                            dr["BANK AMOUNT"] = 0;
                            dBankAmt = 0;
                        }
                        if (isYTDIncluded)
                        {
                            if (dtYTDSRow == null)
                            {
                                if (newYTDRow == null)
                                {
                                    newYTDRow = ytdTable.NewRow();
                                    newYTDRow[itemPayhis.fieldname] = sStaffID;
                                }
                                newYTDRow["YTD BANK AMOUNT"] = dr["BANK AMOUNT"];
                                dr["YTD BANK AMOUNT"] = dr["BANK AMOUNT"];
                            }
                            else
                            {
                                // A missing previous total counts as 0. For example, a stored 100
                                // plus this row's 150 gives 250, which is written to both the row
                                // and the running total.
                                dr["YTD BANK AMOUNT"] = (dtYTDSRow["YTD BANK AMOUNT"] == DBNull.Value ? (double)0 + (double)dr["BANK AMOUNT"] : (double)dtYTDSRow["YTD BANK AMOUNT"] + (double)dr["BANK AMOUNT"]);
                                dtYTDSRow["YTD BANK AMOUNT"] = dr["YTD BANK AMOUNT"];
                            }
                        }
                        // Once any non-zero original amount appears, the flag is cleared and never
                        // set back within this call.
                        if ((dBankAmt != 0) && bFoundBankAmt) bFoundBankAmt = false;
                    }

                    //Get Cash Amount
                    dtResult = new DataTable();
                    // In a multi-currency session the cash query reads BANK_AMT instead of
                    // TRAN_AMT. Only the cash and cheque query texts are rewritten this way.
                    if (EPayrollSession.sMultiCurrency.ToLower() == "multi") sCashAmtSQL = sCashAmtSQL.Replace("TRAN_AMT", "BANK_AMT");
                    DbConn.FillTable(sCashAmtSQL, false, ref dtResult);

                    if (dtResult != null)
                    {
                        if (dtResult.Rows.Count > 0)
                        {
                            // The same display/original split as bank, using CASHAMT and
                            // ORICASHAMT.
                            dr["CASH AMOUNT"] = (dtResult.Rows[0]["CASHAMT"] == DBNull.Value) ? (double)0 : Convert.ToDouble(dtResult.Rows[0]["CASHAMT"]);
                            dCashAmt = (dtResult.Rows[0]["ORICASHAMT"] == DBNull.Value) ? (double)0 : Convert.ToDouble(dtResult.Rows[0]["ORICASHAMT"]);
                        }
                        else
                        {
                            dr["CASH AMOUNT"] = 0;
                            dCashAmt = 0;
                        }
                        if (isYTDIncluded)
                        {
                            if (dtYTDSRow == null)
                            {
                                if (newYTDRow == null)
                                {
                                    newYTDRow = ytdTable.NewRow();
                                    newYTDRow[itemPayhis.fieldname] = sStaffID;
                                }
                                newYTDRow["YTD CASH AMOUNT"] = dr["CASH AMOUNT"];
                                dr["YTD CASH AMOUNT"] = dr["CASH AMOUNT"];
                            }
                            else
                            {
                                // Running cash total, with a missing stored value treated as 0.
                                dr["YTD CASH AMOUNT"] = (dtYTDSRow["YTD CASH AMOUNT"] == DBNull.Value ? (double)0 + (double)dr["CASH AMOUNT"] : (double)dtYTDSRow["YTD CASH AMOUNT"] + (double)dr["CASH AMOUNT"]);
                                dtYTDSRow["YTD CASH AMOUNT"] = dr["YTD CASH AMOUNT"];
                            }
                        }
                        if ((dCashAmt != 0) && bFoundCashAmt) bFoundCashAmt = false;
                    }

                    //Get Cheq Amount
                    dtResult = new DataTable();
                    // The same TRAN_AMT to BANK_AMT swap as for cash, applied to the cheque query.
                    if (EPayrollSession.sMultiCurrency.ToLower() == "multi") sCheqAmtSQL = sCheqAmtSQL.Replace("TRAN_AMT", "BANK_AMT");
                    DbConn.FillTable(sCheqAmtSQL, false, ref dtResult);

                    if (dtResult != null)
                    {
                        if (dtResult.Rows.Count > 0)
                        {
                            // The same display/original split, using CHEQAMT and ORICHEQAMT.
                            dr["CHEQ AMOUNT"] = (dtResult.Rows[0]["CHEQAMT"] == DBNull.Value) ? (double)0 : Convert.ToDouble(dtResult.Rows[0]["CHEQAMT"]);
                            dCheqAmt = (dtResult.Rows[0]["ORICHEQAMT"] == DBNull.Value) ? (double)0 : Convert.ToDouble(dtResult.Rows[0]["ORICHEQAMT"]);
                        }
                        else
                        {
                            dr["CHEQ AMOUNT"] = 0;
                            dCheqAmt = 0;
                        }
                        if (isYTDIncluded)
                        {
                            if (dtYTDSRow == null)
                            {
                                if (newYTDRow == null)
                                {
                                    newYTDRow = ytdTable.NewRow();
                                    newYTDRow[itemPayhis.fieldname] = sStaffID;
                                }
                                newYTDRow["YTD CHEQ AMOUNT"] = dr["CHEQ AMOUNT"];
                                dr["YTD CHEQ AMOUNT"] = dr["CHEQ AMOUNT"];
                            }
                            else
                            {
                                dr["YTD CHEQ AMOUNT"] = (dtYTDSRow["YTD CHEQ AMOUNT"] == DBNull.Value ? (double)0 + (double)dr["CHEQ AMOUNT"] : (double)dtYTDSRow["YTD CHEQ AMOUNT"] + (double)dr["CHEQ AMOUNT"]);
                                dtYTDSRow["YTD CHEQ AMOUNT"] = dr["YTD CHEQ AMOUNT"];
                            }
                        }

                        if ((dCheqAmt != 0) && bFoundCheqAmt) bFoundCheqAmt = false;
                    }

                    //Get Other Amount
                    dtResult = new DataTable();
                    DbConn.FillTable(sOtherAmtSQL, false, ref dtResult);
                    if (dtResult != null)
                    {
                        if (dtResult.Rows.Count > 0)
                        {
                            // The same display/original split, using OTHERAMT and ORIOTHERAMT. No
                            // currency rewrite is applied to this query.
                            dr["OTHER AMOUNT"] = (dtResult.Rows[0]["OTHERAMT"] == DBNull.Value) ? (double)0 : Convert.ToDouble(dtResult.Rows[0]["OTHERAMT"]);
                            dOtherAmt = (dtResult.Rows[0]["ORIOTHERAMT"] == DBNull.Value) ? (double)0 : Convert.ToDouble(dtResult.Rows[0]["ORIOTHERAMT"]);
                        }
                        else
                        {
                            dr["OTHER AMOUNT"] = 0;
                            dOtherAmt = 0;
                        }
                        if (isYTDIncluded)
                        {
                            if (dtYTDSRow == null)
                            {
                                if (newYTDRow == null)
                                {
                                    newYTDRow = ytdTable.NewRow();
                                    newYTDRow[itemPayhis.fieldname] = sStaffID;
                                }
                                newYTDRow["YTD OTHER AMOUNT"] = dr["OTHER AMOUNT"];
                                dr["YTD OTHER AMOUNT"] = dr["OTHER AMOUNT"];
                            }
                            else
                            {
                                dr["YTD OTHER AMOUNT"] = (dtYTDSRow["YTD OTHER AMOUNT"] == DBNull.Value ? (double)0 + (double)dr["OTHER AMOUNT"] : (double)dtYTDSRow["YTD OTHER AMOUNT"] + (double)dr["OTHER AMOUNT"]);
                                dtYTDSRow["YTD OTHER AMOUNT"] = dr["YTD OTHER AMOUNT"];
                            }
                        }
                        if ((dOtherAmt != 0) && bFoundOtherAmt) bFoundOtherAmt = false;
                    }

                    //Get Work day
                    if (((itemPayhis.Printby == "E") || (itemPayhis.Printby == "DD")) || (itemPayhis.Printby == "CD"))
                    {
                        dtResult = new DataTable();
                        // Uses the parameterised FillTable overload on the current transaction,
                        // which is a different call shape from the amount queries above.
                        DbConn.FillTable(sWorkDaySQl, DbConn.dbTrans, dtResult, workDayParams);
                        if (dtResult != null)
                        {
                            if (dtResult.Rows.Count > 0)
                            {
                                if (EPayrollSession.Country == "MALAYSIA")
                                    dr["FREQUENCY (BASIC)"] = (dtResult.Rows[0]["WORKINGDAY"] == DBNull.Value) ? (double)0 : Convert.ToDouble(dtResult.Rows[0]["WORKINGDAY"]);
                                else
                                    dr["WORKING DAY"] = (dtResult.Rows[0]["WORKINGDAY"] == DBNull.Value) ? (double)0 : Convert.ToDouble(dtResult.Rows[0]["WORKINGDAY"]);
                            }
                            else
                            {
                                // An employee with no BASIC rows for the period gets 0 rather than
                                // DBNull, so the YTD casts below do not fail.
                                if (EPayrollSession.Country == "MALAYSIA")
                                    dr["FREQUENCY (BASIC)"] = 0;
                                else
                                    dr["WORKING DAY"] = 0;
                            }
                            if (isYTDIncluded)
                            {
                                if (dtYTDSRow == null)
                                {
                                    if (newYTDRow == null)
                                    {
                                        newYTDRow = ytdTable.NewRow();
                                        newYTDRow[itemPayhis.fieldname] = sStaffID;
                                    }
                                    if (EPayrollSession.Country == "MALAYSIA")
                                    {
                                        newYTDRow["YTD FREQUENCY (BASIC)"] = dr["FREQUENCY (BASIC)"];
                                        dr["YTD FREQUENCY (BASIC)"] = dr["FREQUENCY (BASIC)"];
                                    }
                                    else
                                    {
                                        newYTDRow["YTD WORKING DAY"] = dr["WORKING DAY"];
                                        dr["YTD WORKING DAY"] = dr["WORKING DAY"];
                                    }
                                }
                                else
                                {
                                    if (EPayrollSession.Country == "MALAYSIA")
                                    {
                                        // Malaysia accumulates into the FREQUENCY (BASIC) total
                                        // and other countries into WORKING DAY, the same split
                                        // that was used when the columns were created.
                                        dr["YTD FREQUENCY (BASIC)"] = (dtYTDSRow["YTD FREQUENCY (BASIC)"] == DBNull.Value ? (double)0 + (double)dr["FREQUENCY (BASIC)"] : (double)dtYTDSRow["YTD FREQUENCY (BASIC)"] + (double)dr["FREQUENCY (BASIC)"]);
                                        dtYTDSRow["YTD FREQUENCY (BASIC)"] = dr["YTD FREQUENCY (BASIC)"];
                                    }
                                    else
                                    {
                                        dr["YTD WORKING DAY"] = (dtYTDSRow["YTD WORKING DAY"] == DBNull.Value ? (double)0 + (double)dr["WORKING DAY"] : (double)dtYTDSRow["YTD WORKING DAY"] + (double)dr["WORKING DAY"]);
                                        dtYTDSRow["YTD WORKING DAY"] = dr["YTD WORKING DAY"];
                                    }
                                }
                            }
                        }
                        //Get Pay Type
                        if (EPayrollSession.Country == "MALAYSIA")
                        {
                            dtResult = new DataTable();
                            // If no employee row is found, PAY TYPE is left untouched for this
                            // row.
                            DbConn.FillTable(sPayTypeSQL, DbConn.dbTrans, dtResult, payTypeParams);
                            if (dtResult != null)
                            {
                                if (dtResult.Rows.Count > 0)
                                {
                                    dr["PAY TYPE"] = dtResult.Rows[0]["PAYTYPE"].ToString();
                                }
                            }
                        }
                        //getting employee count
                        if (dr.Table.Columns.Contains("Employee Count_(Employee Count)"))
                            dr["Employee Count"] = dr["Employee Count_(Employee Count)"];
                        else
                            dr["Employee Count"] = "0";
                        // Employee Count was just copied from the "Employee Count_(Employee
                        // Count)" column when it exists, and set to 0 otherwise. It is accumulated
                        // here like the amounts, but as an int.
                        if (isYTDIncluded)
                        {
                            if (dtYTDSRow == null)
                            {
                                if (newYTDRow == null)
                                {
                                    newYTDRow = ytdTable.NewRow();
                                    newYTDRow[itemPayhis.fieldname] = sStaffID;
                                }
                                newYTDRow["YTD Employee Count"] = dr["Employee Count"];
                                dr["YTD Employee Count"] = dr["Employee Count"];
                            }
                            else
                            {
                                // With no stored total, the row's own count becomes the running
                                // count.
                                dr["YTD Employee Count"] = (dtYTDSRow["YTD Employee Count"] == DBNull.Value ? (int)dr["Employee Count"] : (int)dtYTDSRow["YTD Employee Count"] + (int)dr["Employee Count"]);
                                dtYTDSRow["YTD Employee Count"] = dr["YTD Employee Count"];
                            }
                        }
                    }

                    // An existing running row has its edits accepted. A new one is added only
                    // after all categories are filled, so it is in place for the next Find on the
                    // same staff id.
                    if (dtYTDSRow != null) dtYTDSRow.AcceptChanges(); else if (newYTDRow != null) ytdTable.Rows.Add(newYTDRow);
                }

                //If no amount found, remove column from report
                if (bFoundBankAmt)
                {
                    // Removing the flagged columns after the loop keeps only the categories where
                    // at least one row had a non-zero original amount. Each YTD twin is dropped
                    // together with its column.
                    results.Columns.Remove("BANK AMOUNT");
                    if (isYTDIncluded)
                        results.Columns.Remove("YTD BANK AMOUNT");
                }
                if (bFoundCashAmt)
                {
                    results.Columns.Remove("CASH AMOUNT");
                    if (isYTDIncluded)
                        results.Columns.Remove("YTD CASH AMOUNT");
                }
                if (bFoundCheqAmt)
                {
                    results.Columns.Remove("CHEQ AMOUNT");
                    if (isYTDIncluded)
                        results.Columns.Remove("YTD CHEQ AMOUNT");
                }
                if (bFoundOtherAmt)
                {
                    results.Columns.Remove("OTHER AMOUNT");
                    if (isYTDIncluded)
                        results.Columns.Remove("YTD OTHER AMOUNT");
                }

            }
        }

        /// <summary>
        /// Runs a pivot over STATUTORY, optionally filtered to one company, and adds the result to
        /// dbconn.dbDataSet under tableName. An empty table with that name is added when no rows
        /// come back, so readers always find the table. Since DataSet table names must be unique,
        /// the name must not already be present.
        /// </summary>
        public void GetStatutoryInfo(ref DbConnect dbconn, string tableName, string companycode = null)
        {
            DataTable dtResult = new DataTable();
            // PIVOT turns each TRANSTYPE into a column, with MAX choosing one TRANSVALUE per type.
            // COUNTRY is part of the source, so a company with statutory rows under two countries
            // produces two output rows.
            string sSQL = @"SELECT COMPANYCODE, PVT.[CPFACCNO] 'ERCPF_ACCNO',PVT.[CPFINCOMETAX] 'COM_REGNO', PVT.[CPFVOLACC] 'ERCPF_VOL_ACCNO', PVT.[MSOACCNO] 'MSO_ACCNO'
 FROM (SELECT TRANSTYPE, TRANSVALUE,COUNTRY,COMPANYCODE FROM STATUTORY) AS a 
 PIVOT  
 (MAX(TRANSVALUE) FOR TRANSTYPE IN  ([CPFACCNO],[CPFINCOMETAX],[CPFVOLACC],[MSOACCNO])) AS PVT  ";

            Dictionary<string, object> parameters = new Dictionary<string, object>();

            // A null or empty companycode returns every company.
            if (!string.IsNullOrEmpty(companycode))
            {
                sSQL += "\r\n where pvt.COMPANYCODE = @COMPANYCODE";
                parameters.Add(dbconn.ParamSyntax + "COMPANYCODE", companycode);
            }
            sSQL = sSQL.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sSQL, dbconn.dbTrans, dtResult, parameters);
                dtResult.TableName = tableName;
                // A failure reported through ErrMsg, rather than thrown, is turned into an
                // exception. In that case no table is added to the DataSet.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                parameters = null;
            }
            if (dtResult != null && dtResult.Rows.Count > 0)
                dbconn.dbDataSet.Tables.Add(dtResult);
            else
                dbconn.dbDataSet.Tables.Add(new DataTable(tableName));
        }

        /// <summary>
        /// Cuts VALUE to at most MAXCHAR characters, then pads it to the field width COL_TO -
        /// COL_FROM + 1. With PADTYPE "L" it pads on the left with the first PADCHAR character;
        /// otherwise it pads on the right with spaces. For example, (1, 5, 3, "L", "0", "12345")
        /// gives "123" and then "00123". An empty VALUE comes back unpadded, and a width smaller
        /// than the cut text leaves it unchanged.
        /// </summary>
        private string FillPAD(int COL_FROM, int COL_TO, int MAXCHAR, string PADTYPE, string PADCHAR, string VALUE)
        {
            if (VALUE != "")
                VALUE = PADTYPE == "L" ? VALUE.Substring(0, VALUE.Length > MAXCHAR ? MAXCHAR : VALUE.Length).PadLeft(COL_TO - COL_FROM + 1, Convert.ToChar(PADCHAR)) : VALUE.Substring(0, VALUE.Length > MAXCHAR ? MAXCHAR : VALUE.Length).PadRight(COL_TO - COL_FROM + 1);

            return VALUE;
        }

        /// <summary>
        /// Replaces dtResult with one row per GB1/GB2 group and period, where numeric columns hold
        /// the sum of the group's rows for that period. Each GB1/GB2 pair in dtgroupby must match
        /// at least one row, because CopyToDataTable throws on an empty selection. dtResult is
        /// cleared first, so an exception leaves it empty.
        /// </summary>
        public void ComputeSumupTotalByGB1GB2(ref DataTable dtResult, PayhisProfileItem itemPayhis, DataTable dtPeriods, DataTable dtgroupby)
        {
            DataTable dtTemp = new DataTable();
            DataTable dtNew = new DataTable();
            // dtNew takes the original schema, and dtOri keeps the data after dtResult is cleared.
            dtNew = dtResult.Clone();
            DataTable dtOri = dtResult.Copy();
            dtResult.Clear();
            foreach (DataRow drGrp in dtgroupby.Rows)
            {
                dtTemp = dtOri.Select("GB1='" + QuoteSqlText(drGrp["GB1"].ToString().Trim())
                        + "' AND GB2='" + QuoteSqlText(drGrp["GB2"].ToString().Trim())
                        + "'").CopyToDataTable();

                foreach (DataRow drPer in dtPeriods.Rows)
                {
                    int index = 0;
                    DataRow drNew = dtNew.NewRow();
                    string sPeriod = drPer["PERIOD"].ToString();
                    double dtotrate = 0;
                    decimal dtotsholrs = 0;

                    foreach (DataColumn dcol in dtTemp.Columns)
                    {
                        if (dcol.DataType == typeof(double)
                            || dcol.DataType == typeof(int)
                            || dcol.DataType == typeof(decimal))
                        {
                            string origColName = dcol.ColumnName.ToString().Trim();
                            // Brackets are stripped from the name for the duration of Compute,
                            // because the expression wraps the name in brackets. The original name
                            // is restored right after, so the row assignments below still match
                            // dtNew's columns.
                            if (dcol.ColumnName.Contains("[")) dcol.ColumnName = dcol.ColumnName.Replace("[", "");
                            if (dcol.ColumnName.Contains("]")) dcol.ColumnName = dcol.ColumnName.Replace("]", "");
                            // Sums only this group's rows for the current period. When no rows
                            // match, Compute returns DBNull, whose empty string sends the column
                            // to 0.
                            Object sum = dtTemp.Compute("Sum([" + dcol.ColumnName + "])", " PERIOD = '" + sPeriod + "'");
                            dcol.ColumnName = origColName;
                            if (!string.IsNullOrEmpty(sum.ToString()))
                            {
                                if (dcol.DataType == typeof(double))
                                {
                                    drNew[dcol.ColumnName] = Convert.ToDouble(sum);
                                    // Double and decimal sums are tracked separately for the
                                    // keep-or-skip test. Int sums are not counted, so a row whose
                                    // only non-zero values are int columns is dropped.
                                    dtotrate += Convert.ToDouble(sum);
                                }
                                else if (dcol.DataType == typeof(int))
                                    drNew[dcol.ColumnName] = Convert.ToInt32(sum);
                                else if (dcol.DataType == typeof(decimal))
                                {
                                    drNew[dcol.ColumnName] = Convert.ToDecimal(sum);
                                    dtotsholrs += Convert.ToDecimal(sum);
                                }
                            }
                            else
                                drNew[dcol.ColumnName] = 0;
                        }
                        else if (dcol.ColumnName == "PERIOD")
                        {
                            drNew[dcol.ColumnName] = sPeriod;
                        }
                        else
                        {
                            // Text columns are taken from the group's first row whatever its
                            // period. For example, a row with period P2 still shows text copied
                            // from a P1 row if that row came first.
                            drNew[dcol.ColumnName] = dtTemp.Rows[0][dcol.ColumnName].ToString().Trim();
                        }
                        index++;
                    }
                    // Only period rows with some non-zero double or decimal total are kept. For
                    // example, sums of 0.0 and 0m skip the row.
                    if (dtotrate != 0.0 || dtotsholrs != decimal.Zero)
                    {
                        dtNew.Rows.Add(drNew);
                    }
                }
            }
            // The caller's reference is pointed at a copy of the rebuilt table, which has the same
            // columns as the original dtResult.
            dtResult = dtNew.Copy();
        }

        /// <summary>
        /// Loads the pay items flagged DISPLAY=1 for loginyear into table sTableName and returns
        /// false when OpenTable reports failure.
        /// </summary>
        public bool GET_DISPLAYPAYITEM(ref DbConnect DbConn, string sTableName, string loginyear)
        {
            string strSQL = "SELECT PAYITEM FROM PAYITEM_SETUP_BYYEAR WHERE [YEAR]='" + QuoteSqlText(loginyear) + "' AND DISPLAY=1";
            if (!DbConn.OpenTable(strSQL, sTableName))
            {
                return false;
            }
                 
            return true;
        }

        /// <summary>
        /// Loads every pay item for loginyear, with its DESC and DISPLAY values, into table
        /// sTableName and returns false when OpenTable fails.
        /// </summary>
        public bool PAYITEM_SETUP_BYYEAR_GetAll(ref DbConnect DbConn, string sTableName, string loginyear)
        {
            string strSQL = "SELECT PAYITEM,[DESC],DISPLAY FROM PAYITEM_SETUP_BYYEAR WHERE [YEAR]='" + QuoteSqlText(loginyear) + "'";
            if (!DbConn.OpenTable(strSQL, sTableName))
            {
                return false;
            }
            return true;
        }

    }
}
