/*
 * Builds the in-memory tables for a payroll report grouped by one organisational field (GB1) and
 * adds them all to DbConn.dbDataSet: per-employee earning and deduction rows, group totals,
 * per-group and overall allowance/deduction lists, and a company total from a stored procedure.
 * Detail rows from the query that getGBTempSQL builds are read twice: the first pass creates and
 * merges earning rows, and the second places deductions and net pay beside them. SQL text is
 * assembled from itemPayroll filters and session token settings. The P_HTRX table name is swapped
 * whenever IsNewMethod is set. Every database failure throws an exception carrying DbConn.ErrMsg,
 * so a caller only ever sees true returned.
 */
using System;
using System.Data;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Data.SqlClient;

using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using System.Data.SqlTypes;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollAdapter
    {
        /// <summary>
        /// Writes into DbConn's dataset: working tables GB1Temp, YTD, GB1ADTemp, ADTotalTemp and
        /// ConstraintErrorList, plus the caller-named result tables. sTableName holds the detail
        /// rows when they are empty; otherwise the detail table is the one ReportEngine.Sorting
        /// returns. sTotalTableName gets group totals, sADTableName per-group allowances and
        /// deductions, sCampanyTotalTable the stored procedure output, and sADTotalTable overall
        /// allowances and deductions. ZeroEMP is SQL text passed to getGBTempSQL and, when zero-pay
        /// staff are excluded, inserted into a table variable. bWithTrans is passed through to
        /// every DbConn call.
        /// </summary>
        public bool OpenTrxTableByGB1(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName, string sTotalTableName, string sADTableName, string sCampanyTotalTable, string sADTotalTable, string ZeroEMP)
        {
            // sPaycode_Wages is pasted directly in front of the quoted literals of each PAYCODE
            // NOT IN (...) list below, so it has to be either empty or a run of quoted codes each
            // followed by a comma. The call reports problems through DbConn.ErrMsg rather than
            // through a return value, which is why the message is checked right after.
            sPaycode_Wages = GetExcludePaycode_Wages(bWithTrans, ref DbConn);
            if (DbConn.ErrMsg != "")
                throw new Exception(DbConn.ErrMsg);
            // isMultiCurrency controls whether the group-totals query selects and groups by
            // FCURR_CODE; the session value is trimmed and lower-cased first, so Multi or MULTI
            // with spaces also count.
            isMultiCurrency = EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi";

            // Param3 is a session dictionary shared with other report code; when it holds
            // MultiCurrency = L, the detail, per-group and overall allowance queries read the CV_
            // amount columns instead of the plain ones. A missing dictionary or key leaves
            // sMultiCurrency empty, which selects the MultiCurrencyHelper path.
            Dictionary<string, object> oPara = HttpContext.Current.Session["Param3"] as Dictionary<string, object>;
            string sMultiCurrency = string.Empty;
            if (oPara != null)
                if(oPara.ContainsKey("MultiCurrency"))
                   sMultiCurrency = oPara["MultiCurrency"].ToString().Trim();
                             

            string Query = string.Empty;
            // The first loop reads these columns from each detail row: EMPCODE, PAYCODE, DESC,
            // TRANSTYPE, DAY, HOUR, WorkingDay, WorkingHour, NPL_Freq, ALLOW_FREQ, DEDUCT_FREQ,
            // AMT_EE, AMT_ER, GB1, EARNING_ID and PAYCODE_SORT. Rest-day rows in a Singapore
            // session also need SORTING. The query must therefore return all of them.
            Query = getGBTempSQL(itemPayroll, ZeroEMP, "GB1");            
            
            // String.Replace swaps every occurrence of the text, so any identifier containing
            // P_HTRX is renamed as well. The same swap is repeated for each later query that reads
            // transactions.
            if (IsNewMethod) Query = Query.Replace("P_HTRX", "P_HTRX_TEMP");

            //use for Currency view
            bool isOKO;
            // Currency view mode L loads the detail query directly through DbConn with the
            // converted amount columns. Any other value hands the query to
            // MultiCurrencyHelper.OpenTable under the same table name.
            if (sMultiCurrency == "L")
            {
                // Replace also rewrites the column aliases, so the result columns come back as
                // CV_AMT_EE and CV_AMT_ER. They are renamed below to the names the loops read.
                Query = Query.Replace("AMT_EE", "CV_AMT_EE");
                Query = Query.Replace("AMT_ER", "CV_AMT_ER");
                isOKO = DbConn.OpenTable(Query, bWithTrans, "GB1Temp");
                ErrMsg = !isOKO ? DbConn.ErrMsg : "";
                // The rename only runs when rows came back. With no rows every processing loop is
                // skipped, so the column names are never read.
                if (DbConn.dbDataSet.Tables["GB1Temp"].Rows.Count > 0)
                {
                    DbConn.dbDataSet.Tables["GB1Temp"].Columns["CV_AMT_EE"].ColumnName = "AMT_EE";
                    DbConn.dbDataSet.Tables["GB1Temp"].Columns["CV_AMT_ER"].ColumnName = "AMT_ER";
                }
            }
            else
                isOKO = MultiCurrencyHelper.OpenTable(DbConn, Query, bWithTrans, "GB1Temp");

            // Both load paths end here: a failed load from either one stops the method before any
            // table is built, with ErrMsg and the exception carrying the same text.
            if (!isOKO)
            {
                ErrMsg = DbConn.ErrMsg;
                throw new Exception(DbConn.ErrMsg);
            }

            // ADTable first holds the per-employee earning rows that become the detail report.
            // Columns added without a type (INTSORT to EARNING_ID) are string columns, so AMT_EE
            // and AMT_ER hold text, and the merge code converts them back with Convert.ToDecimal
            // before adding.
            DataTable ADTable = new DataTable(sTableName);
            ADTable.Columns.Add("EMPCODE", Type.GetType("System.String"));
            ADTable.Columns.Add("PERIOD", Type.GetType("System.String"));
            ADTable.Columns.Add("DAY", Type.GetType("System.Decimal"));
            ADTable.Columns.Add("WorkingDay", Type.GetType("System.Decimal"));
            ADTable.Columns.Add("WorkingHour", Type.GetType("System.Decimal"));
            ADTable.Columns.Add("HOURS", Type.GetType("System.Decimal"));
            ADTable.Columns.Add("EARNING", Type.GetType("System.String"));
            ADTable.Columns.Add("ALLOW_FREQ", Type.GetType("System.String"));
            ADTable.Columns.Add("AMOUNT1", Type.GetType("System.Decimal"));

            ADTable.Columns.Add("DEDUCTION", Type.GetType("System.String"));
            ADTable.Columns.Add("DEDUCT_FREQ", Type.GetType("System.String"));
            ADTable.Columns.Add("NPL_Freq", Type.GetType("System.String"));
            ADTable.Columns.Add("AMOUNT2", Type.GetType("System.Decimal"));
            ADTable.Columns.Add("NETPAY", Type.GetType("System.Decimal"));

            ADTable.Columns.Add("DEPARTMENT", Type.GetType("System.String"));
            ADTable.Columns.Add("COSTCENTER", Type.GetType("System.String"));
            ADTable.Columns.Add("CATEGORY", Type.GetType("System.String"));
            ADTable.Columns.Add("COMPANY", Type.GetType("System.String"));
            ADTable.Columns.Add("GB1", Type.GetType("System.String"));
            ADTable.Columns.Add("GB2", Type.GetType("System.String"));
            ADTable.Columns.Add("ID", Type.GetType("System.Int32"));
            ADTable.Columns.Add("INTSORT");
            ADTable.Columns.Add("PAYCODE_SORT");
            ADTable.Columns.Add("TRANSTYPE");
            ADTable.Columns.Add("AMT_EE");
            ADTable.Columns.Add("AMT_ER");
            ADTable.Columns.Add("EARNING_ID");
            ADTable.Rows.Clear();
            // The four-column key makes Rows.Add throw on a duplicate, which is why every add
            // below is preceded by a Select on the same four values; it also lets the YTD section
            // call Rows.Find. Key columns reject nulls, so every row added must fill EMPCODE,
            // EARNING, GB1 and EARNING_ID.
            ADTable.PrimaryKey = new DataColumn[] {
                                     ADTable.Columns["EMPCODE"],
                                     ADTable.Columns["EARNING"],
                                     ADTable.Columns["GB1"],
                                     ADTable.Columns["EARNING_ID"]
                                 };
            // Clone copies the columns, the key and the table name (sTableName) but no rows. This
            // empty copy is what reaches the dataset when the detail query returns nothing;
            // otherwise dtFinal is replaced after the first pass.
            DataTable dtFinal = new DataTable();
            dtFinal = ADTable.Clone();
            dtFinal.Rows.Clear();
            // dr is reused for each new row throughout the method, across the detail, per-group
            // and overall tables.
            DataRow dr = null;
            // With no detail rows, the first pass, the YTD section and the second pass are all
            // skipped, and the table later added to the dataset is the empty clone.
            if (DbConn.dbDataSet.Tables["GB1Temp"].Rows.Count > 0)
            {
                #region INDEX
                int IDX_BASIC = 0,
                 IDX_REGULAR_ALLOWANCE = 1,
                    IDX_WAGES = 2, IDX_CPFWAGE = 3, IDX_CPF = 4, IDX_SDF = 5,
                    IDX_NETTWAGES = 6, IDX_SOCSO = 7, IDX_PCB = 8, IDX_CPFOW = 9,
                    IDX_OW_CPF = 10, IDX_CPFAW = 12, IDX_AW_CPF = 99;
                #endregion
                // First pass: turns each detail row into at most one earning-side row of ADTable,
                // keyed and merged by employee, earning label, group and earning id. Negative
                // generic amounts are left for the second pass, which lists them as deductions.
                for (int intCtr = 0; intCtr < DbConn.dbDataSet.Tables["GB1Temp"].Rows.Count; intCtr++)
                {
                    DataRow drABFrom = DbConn.dbDataSet.Tables["GB1Temp"].Rows[intCtr];
                    // A fresh PayrollProfileItem per row only holds the label, amount and sort
                    // value while the row is built. Its Hour property is never set here, yet it is
                    // what the employer-contribution rows below store in HOURS.
                    PayrollProfileItem itemPayrollEmp = new PayrollProfileItem();
                    string sEmpcode = drABFrom["EMPCODE"].ToString().Trim();
                    CheckIsEmptyData(DbConn, "GB1Temp", "EMPCODE", sEmpcode);
                    // transtype decides the label source just below and the rest-day handling. It
                    // is compared to upper-case literals exactly, after trimming.
                    string transtype = drABFrom["TRANSTYPE"].ToString().Trim();
                    // Only ALLOW rows with a non-blank DESC use the description; every other row
                    // uses PAYCODE, and the chosen text goes through GetDesc. For example, an
                    // ALLOW row with PAYCODE X1 and DESC Meal passes Meal, while a BASIC row
                    // passes BASIC. Every code comparison below tests this result, not the raw
                    // PAYCODE.
                    string sPaycode = GetDesc(drABFrom["DESC"].ToString().Trim() == "" || transtype != "ALLOW"
                                       ? drABFrom["PAYCODE"].ToString().Trim() : drABFrom["DESC"].ToString().Trim());

                    // Blank numeric cells become 0. Any other text must parse as a decimal, or
                    // Convert.ToDecimal throws and the whole report stops.
                    decimal dtDay = drABFrom["DAY"].ToString().Trim() == "" ? 0 : Convert.ToDecimal(drABFrom["DAY"].ToString().Trim());
                    // WorkingDay and WorkingHour are kept only for BASIC lines and forced to 0
                    // elsewhere, so when rows merge only BASIC lines add working time. This test
                    // reads the raw PAYCODE column, not the GetDesc result.
                    decimal dtDays = drABFrom["PAYCODE"].ToString().Trim() == "BASIC" ? (drABFrom["WorkingDay"].ToString().Trim() == "" ? 0 : Convert.ToDecimal(drABFrom["WorkingDay"].ToString().Trim())) : 0;
                    decimal dtHours = drABFrom["PAYCODE"].ToString().Trim() == "BASIC" ? (drABFrom["WorkingHour"].ToString().Trim() == "" ? 0 : Convert.ToDecimal(drABFrom["WorkingHour"].ToString().Trim())) : 0;
                    // HOUR is read for every line, unlike WorkingHour, and is summed into HOURS
                    // when lines merge.
                    decimal dtHour = drABFrom["HOUR"].ToString().Trim() == "" ? 0 : Convert.ToDecimal(drABFrom["HOUR"].ToString().Trim());
                    // Blank frequencies become the text 0 rather than staying empty; the second
                    // pass parses NPL_Freq with double.Parse, and that 0 parses as zero.
                    string sNPLFreq = drABFrom["NPL_Freq"].ToString().Trim() == "" ? "0" : drABFrom["NPL_Freq"].ToString().Trim();
                    string sAllowFreq = drABFrom["ALLOW_FREQ"].ToString().Trim() == "" ? "0" : drABFrom["ALLOW_FREQ"].ToString().Trim();
                    string sDeductFreq = drABFrom["DEDUCT_FREQ"].ToString().Trim() == "" ? "0" : drABFrom["DEDUCT_FREQ"].ToString().Trim();
                    // decimal.Parse is used here, and the second pass re-reads the same cells with
                    // double.Parse, so the values must be in a format both accept.
                    decimal amtEE = drABFrom["AMT_EE"].ToString().Trim() == "" ? 0 : decimal.Parse(drABFrom["AMT_EE"].ToString().Trim());
                    decimal amtER = drABFrom["AMT_ER"].ToString().Trim() == "" ? 0 : decimal.Parse(drABFrom["AMT_ER"].ToString().Trim());
                    // When the report has no grouping field, the group value is blanked. All of an
                    // employee's lines with the same label and earning id then merge into one row,
                    // whatever the GB1 column held.
                    string sGB1 = itemPayroll.GB1.Trim() == "" ? "" : drABFrom["GB1"].ToString().Trim();
                    string earningid = drABFrom["EARNING_ID"].ToString().Trim();
                    // EARNING_ID is part of the merge key, so lines with the same label but
                    // different earning ids stay on separate rows; PAYCODE_SORT is only copied.
                    string paycode_sort = drABFrom["PAYCODE_SORT"].ToString().Trim();

                    //For All
                    if (sPaycode == "VOLCPF" || sPaycode == "HOURLY_RATE" || sPaycode == "NPL_AMT" || sPaycode == "ABSENT_AMT" ||
                        sPaycode == "BASICNVC" || sPaycode == "TOTAL_ALLOWANCE" || sPaycode == "TOTAL_DEDUCTION" || sPaycode == "TOTAL_CPF" ||
                        sPaycode == "LATENESS_AMT" || sPaycode == "ANLV_YTD" || sPaycode == "TOTAL_NPL" || sPaycode == "DAILY_RATE" ||
                        sPaycode == "OTAMT" || sPaycode == "BANKAMT" || sPaycode == "CASHAMT" || sPaycode == "CHEQAMT" || sPaycode == "SHIFTAMT" ||
                        sPaycode == "SICKLV_YTD" || sPaycode == "ANLV_YTD" || sPaycode == "NVC")
                    { }
                    else
                    {
                        // Codes in the skip list above produce nothing in this pass. This test
                        // sends every other code to the generic earning logic, split by the sign
                        // of the employee amount. The codes with their own blocks below are held
                        // back from it: BASIC, SDF, CPFEMP, NETT_WAGE, FWL, ANLV_BAL, JKN and JMP.
                        if (sPaycode != "BASIC"
                            && sPaycode != "SDF" && sPaycode != "CPFEMP" && sPaycode != "NETT_WAGE" &&
                            sPaycode != "FWL" && sPaycode != "ANLV_BAL" && sPaycode != "JKN" && sPaycode != "JMP")
                        {
                            // Only positive employee amounts become generic earning rows. A zero
                            // or negative amount goes to the else branch, where just GROSS_WAGE
                            // and CPF_WAGE can still produce a row.
                            if (amtEE > 0)
                            {
                                itemPayrollEmp.AmtEE = amtEE;
                                if (sPaycode == "GROSS_WAGE")
                                {
                                    itemPayrollEmp.Earning = "Gross Salary";
                                    itemPayrollEmp.Descr = itemPayrollEmp.Earning;
                                    // Gross Salary takes sort 2 in both sign branches, so positive
                                    // and non-positive gross wage lines share a label and
                                    // category, and they merge if their earning ids match.
                                    itemPayrollEmp.Sort = IDX_WAGES;
                                }
                                else if (sPaycode == "CPF_WAGE")
                                {
                                    // The Indonesian label is chosen from itemPayroll.Country,
                                    // whereas the rest-day test below reads the session country.
                                    itemPayrollEmp.Earning = itemPayroll.Country == WebEnum.Country.INDONESIA.ToString() ? "Taxable Income" : "CPF Wage";
                                    itemPayrollEmp.Descr = itemPayrollEmp.Earning;
                                    itemPayrollEmp.Sort = IDX_CPFWAGE;
                                }
                                else if (sPaycode.Length > 2 && sPaycode.Substring(0, 2) == "OT")
                                {
                                    itemPayrollEmp.Earning = sPaycode;
                                    itemPayrollEmp.Descr = itemPayrollEmp.Earning;
                                    itemPayrollEmp.Sort = IDX_CPFOW;
                                }
                                else if (sPaycode.Length > 3 && sPaycode.Substring(0, 3) == "NPL")
                                {
                                    itemPayrollEmp.Earning = sPaycode;
                                    itemPayrollEmp.Descr = itemPayrollEmp.Earning;
                                    itemPayrollEmp.Sort = IDX_OW_CPF;
                                }
                                else
                                {
                                    // Generic labels turn underscores into spaces, so MEAL_ALLOW
                                    // becomes MEAL ALLOW. Rest-day lines in a Singapore session
                                    // keep the raw DESC text instead, so two rest-day codes with
                                    // different descriptions stay on separate rows.
                                    itemPayrollEmp.Earning = transtype == "RESTDAY" &&
                                       EPayrollSession.Country == WebEnum.Country.SINGAPORE.ToString() ? drABFrom["DESC"].ToString().Trim() : sPaycode.Replace("_", " ");
                                    itemPayrollEmp.Descr = itemPayrollEmp.Earning;
                                    itemPayrollEmp.Sort = IDX_REGULAR_ALLOWANCE;
                                }
                                // DEDUCTION, AMOUNT2 and NETPAY are left empty here; the second
                                // pass fills them on these same rows to put deductions beside
                                // earnings.
                                dr = ADTable.NewRow();
                                dr["EMPCODE"] = sEmpcode;
                                dr["HOURS"] = dtHour;
                                dr["DAY"] = dtDay;
                                dr["WorkingDay"] = dtDays;
                                dr["WorkingHour"] = dtHours;
                                dr["NPL_Freq"] = sNPLFreq;
                                dr["ALLOW_FREQ"] = sAllowFreq;
                                dr["DEDUCT_FREQ"] = sDeductFreq;
                                dr["EARNING"] = itemPayrollEmp.Earning;
                                dr["AMOUNT1"] = itemPayrollEmp.AmtEE;

                                // GB1 here is sGB1, blank when no grouping field is set, so the
                                // non-null key column is always filled.
                                dr["GB1"] = sGB1;
                                // Singapore rest-day rows take their sort value from the SORTING
                                // column, which must then hold an integer string, because
                                // Convert.ToInt32 throws on blank or non-numeric text. All other
                                // rows use the category chosen above.
                                dr["ID"] = transtype == "RESTDAY" &&
                                    EPayrollSession.Country == WebEnum.Country.SINGAPORE.ToString() ? Convert.ToInt32(drABFrom["SORTING"].ToString().Trim()) : itemPayrollEmp.Sort;
                                // PAYCODE_SORT and TRANSTYPE come from the source line and are not
                                // part of the key, so a merged row keeps the first line's values.
                                dr["PAYCODE_SORT"] = paycode_sort;
                                dr["TRANSTYPE"] = transtype;
                                dr["AMT_EE"] = amtEE;
                                dr["AMT_ER"] = amtER;
                                dr["EARNING_ID"] = earningid;
                                #region Find By Primarykey
                                // This Select looks up the same four values as the primary key.
                                // Apostrophes in EARNING, GB1 and EARNING_ID are doubled so that a
                                // label like Driver's Allowance still forms a valid filter
                                // expression.
                                DataRow[] rw = ADTable.Select("EMPCODE='" + dr["EMPCODE"]?.ToString() +
                                    "' AND EARNING='" + dr["EARNING"].ToString().Trim().Replace("'", "''") +
                                    "' AND GB1='" + dr["GB1"].ToString().Trim().Replace("'", "''") +
                                       "' AND EARNING_ID='" + dr["EARNING_ID"].ToString().Trim().Replace("'", "''") +
                                    "'");
                                // A match means the same employee, label, group and earning id
                                // appeared earlier, so the hours, days, working time and amounts
                                // are added into that row instead. Example: MEAL ALLOW 50, then
                                // MEAL ALLOW 30 for one employee and group, leaves one row with
                                // AMOUNT1 80. Frequency texts and ID keep the first line's values.
                                if (rw.Count() == 0)
                                    ADTable.Rows.Add(dr);
                                else
                                {
                                    // The key allows at most one match, so this loop body runs
                                    // once. The text in AMT_EE and AMT_ER is converted before
                                    // adding, and the sum is stored back as text.
                                    foreach (DataRow OldRow in rw)
                                    {
                                        OldRow["HOURS"] = Convert.ToDecimal(OldRow["HOURS"]) + Convert.ToDecimal(dr["HOURS"]);
                                        OldRow["DAY"] = Convert.ToDecimal(OldRow["DAY"]) + Convert.ToDecimal(dr["DAY"]);
                                        OldRow["WorkingDay"] = Convert.ToDecimal(OldRow["WorkingDay"]) + Convert.ToDecimal(dr["WorkingDay"]);
                                        OldRow["WorkingHour"] = Convert.ToDecimal(OldRow["WorkingHour"]) + Convert.ToDecimal(dr["WorkingHour"]);
                                        OldRow["AMOUNT1"] = Convert.ToDecimal(OldRow["AMOUNT1"]) + Convert.ToDecimal(dr["AMOUNT1"]);
                                        OldRow["AMT_EE"] = Convert.ToDecimal(OldRow["AMT_EE"]) + Convert.ToDecimal(dr["AMT_EE"]);
                                        OldRow["AMT_ER"] = Convert.ToDecimal(OldRow["AMT_ER"]) + Convert.ToDecimal(dr["AMT_ER"]);

                                    }
                                    // AcceptChanges commits every pending change in ADTable, not
                                    // just this merge, so all rows end in the Unchanged state.
                                    ADTable.AcceptChanges();
                                }
                                #endregion
                            }
                            else
                            {
                                // For zero and negative generic amounts, only GROSS_WAGE (any
                                // amount up to 0) and CPF_WAGE (non-zero, so here negative) get a
                                // row. Other codes set no label and add nothing; their negative
                                // amounts come back as deductions in the second pass.
                                itemPayrollEmp.AmtEE = amtEE;
                                //For Calulate C. G but get Negative
                                if (sPaycode == "GROSS_WAGE")
                                {
                                    itemPayrollEmp.Earning = "Gross Salary";
                                    itemPayrollEmp.Descr = itemPayrollEmp.Earning;
                                    itemPayrollEmp.Sort = IDX_WAGES;
                                }
                                if (sPaycode == "CPF_WAGE")
                                {
                                    itemPayrollEmp.Earning = itemPayroll.Country == WebEnum.Country.INDONESIA.ToString() ? "Taxable Income" : "CPF Wage";
                                    itemPayrollEmp.Descr = itemPayrollEmp.Earning;
                                    itemPayrollEmp.Sort = IDX_CPFWAGE;
                                }
                                //For All
                                if ((itemPayrollEmp.AmtEE != 0 && sPaycode == "CPF_WAGE") ||
                                    (itemPayrollEmp.AmtEE <= 0 && sPaycode == "GROSS_WAGE"))
                                {
                                    // Unlike rows from the positive branch, this row does not set
                                    // ALLOW_FREQ or DEDUCT_FREQ, so they stay null.
                                    dr = ADTable.NewRow();
                                    dr["EMPCODE"] = sEmpcode;
                                    dr["HOURS"] = dtHour;
                                    dr["DAY"] = dtDay;
                                    dr["WorkingDay"] = dtDays;
                                    dr["WorkingHour"] = dtHours;
                                    dr["NPL_Freq"] = sNPLFreq;
                                    dr["EARNING"] = itemPayrollEmp.Earning;
                                    dr["AMOUNT1"] = itemPayrollEmp.AmtEE;

                                    dr["GB1"] = sGB1;
                                    dr["ID"] = itemPayrollEmp.Sort;
                                    dr["PAYCODE_SORT"] = paycode_sort;
                                    dr["TRANSTYPE"] = transtype;
                                    dr["AMT_EE"] = amtEE;
                                    dr["AMT_ER"] = amtER;
                                    dr["EARNING_ID"] = earningid;
                                    #region FindbyPrimarykey
                                    DataRow[] rw1 = ADTable.Select("EMPCODE='" + dr["EMPCODE"]?.ToString() + "' AND EARNING='" + dr["EARNING"].ToString().Trim().Replace("'", "''") + "' AND GB1='" + dr["GB1"].ToString().Trim().Replace("'", "''") + "' AND EARNING_ID='" + dr["EARNING_ID"].ToString().Trim().Replace("'", "''") + "'");
                                    if (rw1.Count() == 0)
                                        ADTable.Rows.Add(dr);
                                    else
                                    {
                                        foreach (DataRow OldRow in rw1)
                                        {
                                            OldRow["HOURS"] = Convert.ToDecimal(OldRow["HOURS"]) + Convert.ToDecimal(dr["HOURS"]);
                                            OldRow["DAY"] = Convert.ToDecimal(OldRow["DAY"]) + Convert.ToDecimal(dr["DAY"]);
                                            OldRow["WorkingDay"] = Convert.ToDecimal(OldRow["WorkingDay"]) + Convert.ToDecimal(dr["WorkingDay"]);
                                            OldRow["WorkingHour"] = Convert.ToDecimal(OldRow["WorkingHour"]) + Convert.ToDecimal(dr["WorkingHour"]);
                                            OldRow["AMOUNT1"] = Convert.ToDecimal(OldRow["AMOUNT1"]) + Convert.ToDecimal(dr["AMOUNT1"]);
                                            OldRow["AMT_EE"] = Convert.ToDecimal(OldRow["AMT_EE"]) + Convert.ToDecimal(dr["AMT_EE"]);
                                            OldRow["AMT_ER"] = Convert.ToDecimal(OldRow["AMT_ER"]) + Convert.ToDecimal(dr["AMT_ER"]);
                                        }
                                        ADTable.AcceptChanges();
                                    }
                                    #endregion
                                }
                            }
                        }
                       
                        // BASIC is listed only when positive. It becomes Basic Salary with sort 0,
                        // the lowest category value for the employee.
                        if (sPaycode == "BASIC" && amtEE > 0)
                        {
                            itemPayrollEmp.Earning = "Basic Salary";
                            itemPayrollEmp.Descr = itemPayrollEmp.Earning;
                            // BASIC never reaches the generic block because the exclusion test
                            // above lists it, so this is its only earning row.
                            itemPayrollEmp.AmtEE = amtEE;
                            itemPayrollEmp.Sort = IDX_BASIC;
                            dr = ADTable.NewRow();
                            dr["EMPCODE"] = sEmpcode;
                            dr["HOURS"] = dtHour;
                            dr["DAY"] = dtDay;
                            dr["WorkingDay"] = dtDays;
                            dr["WorkingHour"] = dtHours;
                            dr["NPL_Freq"] = sNPLFreq;
                            dr["EARNING"] = itemPayrollEmp.Earning;
                            dr["AMOUNT1"] = itemPayrollEmp.AmtEE;

                            dr["GB1"] = sGB1;
                            dr["ID"] = itemPayrollEmp.Sort;
                            dr["PAYCODE_SORT"] = paycode_sort;
                            dr["TRANSTYPE"] = transtype;
                            dr["AMT_EE"] = amtEE;
                            dr["AMT_ER"] = amtER;
                            dr["EARNING_ID"] = earningid;
                            #region FindByPrimarykey
                            DataRow[] rw2 = ADTable.Select("EMPCODE='" + dr["EMPCODE"]?.ToString() + "' AND EARNING='" + dr["EARNING"].ToString().Trim().Replace("'", "''") + "' AND GB1='" + dr["GB1"].ToString().Trim().Replace("'", "''") + "' AND EARNING_ID='" + dr["EARNING_ID"].ToString().Trim().Replace("'", "''") + "'");
                            if (rw2.Count() == 0)
                                ADTable.Rows.Add(dr);
                            else
                            {
                                foreach (DataRow OldRow in rw2)
                                {
                                    OldRow["HOURS"] = Convert.ToDecimal(OldRow["HOURS"]) + Convert.ToDecimal(dr["HOURS"]);
                                    OldRow["DAY"] = Convert.ToDecimal(OldRow["DAY"]) + Convert.ToDecimal(dr["DAY"]);
                                    OldRow["WorkingDay"] = Convert.ToDecimal(OldRow["WorkingDay"]) + Convert.ToDecimal(dr["WorkingDay"]);
                                    OldRow["WorkingHour"] = Convert.ToDecimal(OldRow["WorkingHour"]) + Convert.ToDecimal(dr["WorkingHour"]);
                                    OldRow["AMOUNT1"] = Convert.ToDecimal(OldRow["AMOUNT1"]) + Convert.ToDecimal(dr["AMOUNT1"]);
                                    OldRow["AMT_EE"] = Convert.ToDecimal(OldRow["AMT_EE"]) + Convert.ToDecimal(dr["AMT_EE"]);
                                    OldRow["AMT_ER"] = Convert.ToDecimal(OldRow["AMT_ER"]) + Convert.ToDecimal(dr["AMT_ER"]);

                                }
                                ADTable.AcceptChanges();
                            }
                            #endregion
                        }

                        // SDF is taken from the employer side: the row is added only when AMT_ER
                        // is non-zero, and AMOUNT1 shows AMT_ER, not AMT_EE. HOURS takes the
                        // scratch item's Hour rather than the source row's HOUR; the same holds
                        // for the contribution blocks that follow.
                        if (sPaycode == "SDF" && amtER != 0)
                        {
                            itemPayrollEmp.Earning = itemPayroll.Country == WebEnum.Country.INDONESIA.ToString() ? "Jaminan kesihatan JST" : sPaycode;
                            itemPayrollEmp.Descr = itemPayrollEmp.Earning;
                            // AmtEE of the scratch item carries the employer amount so that
                            // AMOUNT1 shows it, while the AMT_EE and AMT_ER columns still record
                            // both sides of the source line.
                            itemPayrollEmp.AmtEE = amtER;
                            itemPayrollEmp.Sort = IDX_SDF;
                            dr = ADTable.NewRow();
                            dr["EMPCODE"] = sEmpcode;
                            dr["HOURS"] = itemPayrollEmp.Hour;
                            dr["DAY"] = dtDay;
                            dr["WorkingDay"] = dtDays;
                            dr["WorkingHour"] = dtHours;
                            dr["NPL_Freq"] = sNPLFreq;
                            dr["EARNING"] = itemPayrollEmp.Earning;
                            dr["AMOUNT1"] = itemPayrollEmp.AmtEE;

                            dr["GB1"] = sGB1;
                            dr["ID"] = itemPayrollEmp.Sort;
                            dr["PAYCODE_SORT"] = paycode_sort;
                            dr["TRANSTYPE"] = transtype;
                            dr["AMT_EE"] = amtEE;
                            dr["AMT_ER"] = amtER;
                            dr["EARNING_ID"] = earningid;
                            #region FindByPrimarykey
                            DataRow[] rw3 = ADTable.Select("EMPCODE='" + dr["EMPCODE"]?.ToString() + "' AND EARNING='" + dr["EARNING"].ToString().Trim().Replace("'", "''") + "' AND GB1='" + dr["GB1"].ToString().Trim().Replace("'", "''") + "' AND EARNING_ID='" + dr["EARNING_ID"].ToString().Trim().Replace("'", "''") + "'");
                            if (rw3.Count() == 0)
                                ADTable.Rows.Add(dr);
                            else
                            {
                                foreach (DataRow OldRow in rw3)
                                {
                                    OldRow["HOURS"] = Convert.ToDecimal(OldRow["HOURS"]) + Convert.ToDecimal(dr["HOURS"]);
                                    OldRow["DAY"] = Convert.ToDecimal(OldRow["DAY"]) + Convert.ToDecimal(dr["DAY"]);
                                    OldRow["WorkingDay"] = Convert.ToDecimal(OldRow["WorkingDay"]) + Convert.ToDecimal(dr["WorkingDay"]);
                                    OldRow["WorkingHour"] = Convert.ToDecimal(OldRow["WorkingHour"]) + Convert.ToDecimal(dr["WorkingHour"]);
                                    OldRow["AMOUNT1"] = Convert.ToDecimal(OldRow["AMOUNT1"]) + Convert.ToDecimal(dr["AMOUNT1"]);
                                    OldRow["AMT_EE"] = Convert.ToDecimal(OldRow["AMT_EE"]) + Convert.ToDecimal(dr["AMT_EE"]);
                                    OldRow["AMT_ER"] = Convert.ToDecimal(OldRow["AMT_ER"]) + Convert.ToDecimal(dr["AMT_ER"]);

                                }
                                ADTable.AcceptChanges();
                            }
                            #endregion
                        }

                        // ANLV_BAL is shown under a label fixed by the customised company setting,
                        // with sort 99 so that it follows the other categories. Its amount is the
                        // employee side.
                        if (sPaycode == "ANLV_BAL" && amtEE != 0)
                        {
                            if (EPayrollSession.Customize_Company == "STE")
                                itemPayrollEmp.Earning = "TAL Medisave";
                            else
                                itemPayrollEmp.Earning = "MSO";
                            itemPayrollEmp.Descr = itemPayrollEmp.Earning;
                            itemPayrollEmp.AmtEE = amtEE;
                            itemPayrollEmp.Sort = IDX_AW_CPF;
                            dr = ADTable.NewRow();
                            dr["EMPCODE"] = sEmpcode;
                            dr["HOURS"] = itemPayrollEmp.Hour;
                            dr["DAY"] = dtDay;
                            dr["WorkingDay"] = dtDays;
                            dr["WorkingHour"] = dtHours;
                            dr["NPL_Freq"] = sNPLFreq;
                            dr["EARNING"] = itemPayrollEmp.Earning;
                            dr["AMOUNT1"] = itemPayrollEmp.AmtEE;
                            dr["GB1"] = sGB1;
                            dr["ID"] = itemPayrollEmp.Sort;
                            dr["PAYCODE_SORT"] = paycode_sort;
                            dr["TRANSTYPE"] = transtype;
                            dr["AMT_EE"] = amtEE;
                            dr["AMT_ER"] = amtER;
                            dr["EARNING_ID"] = earningid;
                            #region FindByPrimarykey
                            DataRow[] rw4 = ADTable.Select("EMPCODE='" + dr["EMPCODE"]?.ToString() + "' AND EARNING='" + dr["EARNING"].ToString().Trim().Replace("'", "''") + "' AND GB1='" + dr["GB1"].ToString().Trim().Replace("'", "''") + "' AND EARNING_ID='" + dr["EARNING_ID"].ToString().Trim().Replace("'", "''") + "'");
                            if (rw4.Count() == 0)
                                ADTable.Rows.Add(dr);
                            else
                            {
                                foreach (DataRow OldRow in rw4)
                                {
                                    OldRow["HOURS"] = Convert.ToDecimal(OldRow["HOURS"]) + Convert.ToDecimal(dr["HOURS"]);
                                    OldRow["DAY"] = Convert.ToDecimal(OldRow["DAY"]) + Convert.ToDecimal(dr["DAY"]);
                                    OldRow["WorkingDay"] = Convert.ToDecimal(OldRow["WorkingDay"]) + Convert.ToDecimal(dr["WorkingDay"]);
                                    OldRow["WorkingHour"] = Convert.ToDecimal(OldRow["WorkingHour"]) + Convert.ToDecimal(dr["WorkingHour"]);
                                    OldRow["AMOUNT1"] = Convert.ToDecimal(OldRow["AMOUNT1"]) + Convert.ToDecimal(dr["AMOUNT1"]);
                                    OldRow["AMT_EE"] = Convert.ToDecimal(OldRow["AMT_EE"]) + Convert.ToDecimal(dr["AMT_EE"]);
                                    OldRow["AMT_ER"] = Convert.ToDecimal(OldRow["AMT_ER"]) + Convert.ToDecimal(dr["AMT_ER"]);

                                }
                                ADTable.AcceptChanges();
                            }
                            #endregion
                        }

                        // FWL uses the employee amount and sort 12; an Indonesian report relabels
                        // it.
                        if (sPaycode == "FWL" && amtEE != 0)
                        {
                            itemPayrollEmp.Earning = itemPayroll.Country == WebEnum.Country.INDONESIA.ToString() ? "Function" : sPaycode;
                            itemPayrollEmp.Descr = itemPayrollEmp.Earning;
                            itemPayrollEmp.AmtEE = amtEE;
                            itemPayrollEmp.Sort = IDX_CPFAW;
                            dr = ADTable.NewRow();
                            dr["EMPCODE"] = sEmpcode;
                            dr["HOURS"] = itemPayrollEmp.Hour;
                            dr["DAY"] = dtDay;
                            dr["WorkingDay"] = dtDays;
                            dr["WorkingHour"] = dtHours;
                            dr["NPL_Freq"] = sNPLFreq;
                            dr["EARNING"] = itemPayrollEmp.Earning;
                            dr["AMOUNT1"] = itemPayrollEmp.AmtEE;

                            dr["GB1"] = sGB1;
                            dr["ID"] = itemPayrollEmp.Sort;
                            dr["PAYCODE_SORT"] = paycode_sort;
                            dr["TRANSTYPE"] = transtype;
                            dr["AMT_EE"] = amtEE;
                            dr["AMT_ER"] = amtER;
                            dr["EARNING_ID"] = earningid;
                            #region FindByPrimarykey
                            DataRow[] rw5 = ADTable.Select("EMPCODE='" + dr["EMPCODE"]?.ToString() + "' AND EARNING='" + dr["EARNING"].ToString().Trim().Replace("'", "''") + "' AND GB1='" + dr["GB1"].ToString().Trim().Replace("'", "''") + "' AND EARNING_ID='" + dr["EARNING_ID"].ToString().Trim().Replace("'", "''") + "'");
                            if (rw5.Count() == 0)
                                ADTable.Rows.Add(dr);
                            else
                            {
                                foreach (DataRow OldRow in rw5)
                                {
                                    OldRow["HOURS"] = Convert.ToDecimal(OldRow["HOURS"]) + Convert.ToDecimal(dr["HOURS"]);
                                    OldRow["DAY"] = Convert.ToDecimal(OldRow["DAY"]) + Convert.ToDecimal(dr["DAY"]);
                                    OldRow["WorkingDay"] = Convert.ToDecimal(OldRow["WorkingDay"]) + Convert.ToDecimal(dr["WorkingDay"]);
                                    OldRow["WorkingHour"] = Convert.ToDecimal(OldRow["WorkingHour"]) + Convert.ToDecimal(dr["WorkingHour"]);
                                    OldRow["AMOUNT1"] = Convert.ToDecimal(OldRow["AMOUNT1"]) + Convert.ToDecimal(dr["AMOUNT1"]);
                                    OldRow["AMT_EE"] = Convert.ToDecimal(OldRow["AMT_EE"]) + Convert.ToDecimal(dr["AMT_EE"]);
                                    OldRow["AMT_ER"] = Convert.ToDecimal(OldRow["AMT_ER"]) + Convert.ToDecimal(dr["AMT_ER"]);

                                }
                                ADTable.AcceptChanges();
                            }
                            #endregion
                        }
                        // Only the employer share of CPFEMP appears as an earning-side row,
                        // labelled by country. The employee share becomes a deduction in the
                        // second pass.
                        if (sPaycode == "CPFEMP")
                        {
                            if (amtER != 0)
                            {
                                itemPayrollEmp.Earning = itemPayroll.Country == WebEnum.Country.INDONESIA.ToString() ? "Employer JHT" : "Employer CPF";
                                itemPayrollEmp.Descr = itemPayrollEmp.Earning;
                                itemPayrollEmp.AmtEE = amtER;
                                itemPayrollEmp.Sort = IDX_CPF;
                                dr = ADTable.NewRow();
                                dr["EMPCODE"] = sEmpcode;
                                dr["HOURS"] = itemPayrollEmp.Hour;
                                dr["DAY"] = dtDay;
                                dr["WorkingDay"] = dtDays;
                                dr["WorkingHour"] = dtHours;
                                dr["NPL_Freq"] = sNPLFreq;
                                dr["EARNING"] = itemPayrollEmp.Earning;
                                dr["AMOUNT1"] = itemPayrollEmp.AmtEE;

                                dr["GB1"] = sGB1;
                                dr["ID"] = itemPayrollEmp.Sort;
                                dr["PAYCODE_SORT"] = paycode_sort;
                                dr["TRANSTYPE"] = transtype;
                                dr["AMT_EE"] = amtEE;
                                dr["AMT_ER"] = amtER;
                                dr["EARNING_ID"] = earningid;
                                #region FindByPrimarykey
                                DataRow[] rw6 = ADTable.Select("EMPCODE='" + dr["EMPCODE"]?.ToString() + "' AND EARNING='" + dr["EARNING"].ToString().Trim().Replace("'", "''") + "' AND GB1='" + dr["GB1"].ToString().Trim().Replace("'", "''") + "' AND EARNING_ID='" + dr["EARNING_ID"].ToString().Trim().Replace("'", "''") + "'");
                                if (rw6.Count() == 0)
                                    ADTable.Rows.Add(dr);
                                else
                                {
                                    foreach (DataRow OldRow in rw6)
                                    {
                                        OldRow["HOURS"] = Convert.ToDecimal(OldRow["HOURS"]) + Convert.ToDecimal(dr["HOURS"]);
                                        OldRow["DAY"] = Convert.ToDecimal(OldRow["DAY"]) + Convert.ToDecimal(dr["DAY"]);
                                        OldRow["WorkingDay"] = Convert.ToDecimal(OldRow["WorkingDay"]) + Convert.ToDecimal(dr["WorkingDay"]);
                                        OldRow["WorkingHour"] = Convert.ToDecimal(OldRow["WorkingHour"]) + Convert.ToDecimal(dr["WorkingHour"]);
                                        OldRow["AMOUNT1"] = Convert.ToDecimal(OldRow["AMOUNT1"]) + Convert.ToDecimal(dr["AMOUNT1"]);
                                        OldRow["AMT_EE"] = Convert.ToDecimal(OldRow["AMT_EE"]) + Convert.ToDecimal(dr["AMT_EE"]);
                                        OldRow["AMT_ER"] = Convert.ToDecimal(OldRow["AMT_ER"]) + Convert.ToDecimal(dr["AMT_ER"]);

                                    }
                                    ADTable.AcceptChanges();
                                }
                                #endregion
                            }
                        }

                        // For Indonesian reports, JKN and JMP add employer rows with sort 4. Both
                        // tests sit inside the non-zero AMT_ER check, so a zero employer share
                        // adds nothing.
                        if (itemPayroll.Country == WebEnum.Country.INDONESIA.ToString())
                        {
                            if (amtER != 0)
                            {
                                if (sPaycode == "JKN")
                                {
                                    itemPayrollEmp.Earning = "Employer JKN";
                                    itemPayrollEmp.Descr = itemPayrollEmp.Earning;
                                    itemPayrollEmp.AmtEE = amtER;
                                    itemPayrollEmp.Sort = IDX_CPF;
                                    dr = ADTable.NewRow();
                                    dr["EMPCODE"] = sEmpcode;
                                    dr["HOURS"] = itemPayrollEmp.Hour;
                                    dr["DAY"] = dtDay;
                                    dr["WorkingDay"] = dtDays;
                                    dr["WorkingHour"] = dtHours;
                                    dr["NPL_Freq"] = sNPLFreq;
                                    dr["EARNING"] = itemPayrollEmp.Earning;
                                    dr["AMOUNT1"] = itemPayrollEmp.AmtEE;

                                    dr["GB1"] = sGB1;
                                    dr["ID"] = itemPayrollEmp.Sort;
                                    // PAYCODE_SORT is set to CPFEMP rather than JKN, so this line
                                    // carries the same paycode sort value as the CPFEMP employer
                                    // line; the JMP block below does the same.
                                    dr["PAYCODE_SORT"] = "CPFEMP";
                                    dr["TRANSTYPE"] = transtype;
                                    dr["AMT_EE"] = amtEE;
                                    dr["AMT_ER"] = amtER;
                                    dr["EARNING_ID"] = earningid;
                                    #region Findby
                                    DataRow[] rw7 = ADTable.Select("EMPCODE='" + dr["EMPCODE"]?.ToString() + "' AND EARNING='" + dr["EARNING"].ToString().Trim().Replace("'", "''") + "' AND GB1='" + dr["GB1"].ToString().Trim().Replace("'", "''") + "' AND EARNING_ID='" + dr["EARNING_ID"].ToString().Trim().Replace("'", "''") + "'");
                                    if (rw7.Count() == 0)
                                        ADTable.Rows.Add(dr);
                                    else
                                    {
                                        foreach (DataRow OldRow in rw7)
                                        {
                                            OldRow["HOURS"] = Convert.ToDecimal(OldRow["HOURS"]) + Convert.ToDecimal(dr["HOURS"]);
                                            OldRow["DAY"] = Convert.ToDecimal(OldRow["DAY"]) + Convert.ToDecimal(dr["DAY"]);
                                            OldRow["WorkingDay"] = Convert.ToDecimal(OldRow["WorkingDay"]) + Convert.ToDecimal(dr["WorkingDay"]);
                                            OldRow["WorkingHour"] = Convert.ToDecimal(OldRow["WorkingHour"]) + Convert.ToDecimal(dr["WorkingHour"]);
                                            OldRow["AMOUNT1"] = Convert.ToDecimal(OldRow["AMOUNT1"]) + Convert.ToDecimal(dr["AMOUNT1"]);
                                            OldRow["AMT_EE"] = Convert.ToDecimal(OldRow["AMT_EE"]) + Convert.ToDecimal(dr["AMT_EE"]);
                                            OldRow["AMT_ER"] = Convert.ToDecimal(OldRow["AMT_ER"]) + Convert.ToDecimal(dr["AMT_ER"]);

                                        }
                                        ADTable.AcceptChanges();
                                    }
                                    #endregion
                                }

                                if (sPaycode == "JMP")
                                {
                                    itemPayrollEmp.Earning = "Employer JP";
                                    itemPayrollEmp.Descr = itemPayrollEmp.Earning;
                                    itemPayrollEmp.AmtEE = amtER;
                                    itemPayrollEmp.Sort = IDX_CPF;
                                    dr = ADTable.NewRow();
                                    dr["EMPCODE"] = sEmpcode;
                                    dr["HOURS"] = itemPayrollEmp.Hour;
                                    dr["DAY"] = dtDay;
                                    dr["WorkingDay"] = dtDays;
                                    dr["WorkingHour"] = dtHours;
                                    dr["NPL_Freq"] = sNPLFreq;
                                    dr["EARNING"] = itemPayrollEmp.Earning;
                                    dr["AMOUNT1"] = itemPayrollEmp.AmtEE;

                                    dr["GB1"] = sGB1;
                                    dr["ID"] = itemPayrollEmp.Sort;
                                    dr["PAYCODE_SORT"] = "CPFEMP";
                                    dr["TRANSTYPE"] = transtype;
                                    dr["AMT_EE"] = amtEE;
                                    dr["AMT_ER"] = amtER;
                                    dr["EARNING_ID"] = earningid;
                                    #region FindByPrimarykey
                                    DataRow[] rw7 = ADTable.Select("EMPCODE='" + dr["EMPCODE"]?.ToString() + "' AND EARNING='" + dr["EARNING"].ToString().Trim().Replace("'", "''") + "' AND GB1='" + dr["GB1"].ToString().Trim().Replace("'", "''") + "' AND EARNING_ID='" + dr["EARNING_ID"].ToString().Trim().Replace("'", "''") + "'");
                                    if (rw7.Count() == 0)
                                        ADTable.Rows.Add(dr);
                                    else
                                    {
                                        foreach (DataRow OldRow in rw7)
                                        {
                                            OldRow["HOURS"] = Convert.ToDecimal(OldRow["HOURS"]) + Convert.ToDecimal(dr["HOURS"]);
                                            OldRow["DAY"] = Convert.ToDecimal(OldRow["DAY"]) + Convert.ToDecimal(dr["DAY"]);
                                            OldRow["WorkingDay"] = Convert.ToDecimal(OldRow["WorkingDay"]) + Convert.ToDecimal(dr["WorkingDay"]);
                                            OldRow["WorkingHour"] = Convert.ToDecimal(OldRow["WorkingHour"]) + Convert.ToDecimal(dr["WorkingHour"]);
                                            OldRow["AMOUNT1"] = Convert.ToDecimal(OldRow["AMOUNT1"]) + Convert.ToDecimal(dr["AMOUNT1"]);
                                            OldRow["AMT_EE"] = Convert.ToDecimal(OldRow["AMT_EE"]) + Convert.ToDecimal(dr["AMT_EE"]);
                                            OldRow["AMT_ER"] = Convert.ToDecimal(OldRow["AMT_ER"]) + Convert.ToDecimal(dr["AMT_ER"]);

                                        }
                                        ADTable.AcceptChanges();
                                    }
                                    #endregion
                                }
                            }
                        }

                        // SOCSO is not in the exclusion list of the generic block, so a positive
                        // employee amount has already produced a SOCSO row there. This block adds
                        // the separate Employer SOCSO row from AMT_ER.
                        if (sPaycode == "SOCSO")
                        {
                            if (amtER != 0)
                            {
                                itemPayrollEmp.Earning = "Employer SOCSO";
                                itemPayrollEmp.Descr = itemPayrollEmp.Earning;
                                itemPayrollEmp.AmtEE = amtER;
                                itemPayrollEmp.Sort = IDX_CPF;
                                dr = ADTable.NewRow();
                                dr["EMPCODE"] = sEmpcode;
                                dr["HOURS"] = itemPayrollEmp.Hour;
                                dr["DAY"] = dtDay;
                                dr["WorkingDay"] = dtDays;
                                dr["WorkingHour"] = dtHours;
                                dr["NPL_Freq"] = sNPLFreq;
                                dr["EARNING"] = itemPayrollEmp.Earning;
                                dr["AMOUNT1"] = itemPayrollEmp.AmtEE;

                                dr["GB1"] = sGB1;
                                dr["ID"] = itemPayrollEmp.Sort;
                                dr["PAYCODE_SORT"] = paycode_sort;
                                dr["TRANSTYPE"] = transtype;
                                dr["AMT_EE"] = amtEE;
                                dr["AMT_ER"] = amtER;
                                dr["EARNING_ID"] = earningid;
                                #region FindByPrimarykey
                                DataRow[] rw7 = ADTable.Select("EMPCODE='" + dr["EMPCODE"]?.ToString() + "' AND EARNING='" + dr["EARNING"].ToString().Trim().Replace("'", "''") + "' AND GB1='" + dr["GB1"].ToString().Trim().Replace("'", "''") + "' AND EARNING_ID='" + dr["EARNING_ID"].ToString().Trim().Replace("'", "''") + "'");
                                if (rw7.Count() == 0)
                                    ADTable.Rows.Add(dr);
                                else
                                {
                                    foreach (DataRow OldRow in rw7)
                                    {
                                        OldRow["HOURS"] = Convert.ToDecimal(OldRow["HOURS"]) + Convert.ToDecimal(dr["HOURS"]);
                                        OldRow["DAY"] = Convert.ToDecimal(OldRow["DAY"]) + Convert.ToDecimal(dr["DAY"]);
                                        OldRow["WorkingDay"] = Convert.ToDecimal(OldRow["WorkingDay"]) + Convert.ToDecimal(dr["WorkingDay"]);
                                        OldRow["WorkingHour"] = Convert.ToDecimal(OldRow["WorkingHour"]) + Convert.ToDecimal(dr["WorkingHour"]);
                                        OldRow["AMOUNT1"] = Convert.ToDecimal(OldRow["AMOUNT1"]) + Convert.ToDecimal(dr["AMOUNT1"]);
                                        OldRow["AMT_EE"] = Convert.ToDecimal(OldRow["AMT_EE"]) + Convert.ToDecimal(dr["AMT_EE"]);
                                        OldRow["AMT_ER"] = Convert.ToDecimal(OldRow["AMT_ER"]) + Convert.ToDecimal(dr["AMT_ER"]);

                                    }
                                    ADTable.AcceptChanges();
                                }
                                #endregion
                            }
                        }

                    }
                }

                //CPF OW
                Query = "select EMP_CODE,sum(" + BO.Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + ")CPFOWWAGE,\r\n" +
                         "sum(" + BO.Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + ")CPFAWWAGE,\r\n" +
                         "sum(" + BO.Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + ")ACTUAL_AW_PAID,'YTD' AS EARNING_ID, \r\n" +
                         "sum(" + BO.Query.Decrypt("OWCPFEMPER", EPayrollSession.IsEncrypt) + ")OWCPFEMPER,\r\n" +
                         "sum(" + BO.Query.Decrypt("AWCPFEMPER", EPayrollSession.IsEncrypt) + ")AWCPFEMPER,\r\n";

                // The YTD query sums the year-to-date wage and employer figures of YTDEMPL per
                // employee and group value for the report period and cycle. Each column is wrapped
                // in the expression BO.Query.Decrypt returns for the session's encryption setting.
                // The constant EARNING_ID of YTD is used in the key lookups below. COSTCENTER is
                // read from the COST_CENTRE column; any other GB1 value is used as an EMPSERV
                // column name as it stands.
                if (itemPayroll.GB1 == "COSTCENTER")
                    Query += "COST_CENTRE as GB1 ";
                else
                    Query += "EMPSERV." + itemPayroll.GB1 + " as GB1 ";
                // EMPSERV is joined on employee number and period, so an employee without an
                // EMPSERV row for the period gets no YTD line.
                Query += " from YTDEMPL,EMPSERV,EMPLOYEE where YTDEMPL.PERIOD=EMPSERV.PERIOD " +
                          "and YTDEMPL.EMP_CODE=EMPSERV.EMP_NO " +
                          "and YTDEMPL.EMP_CODE=EMPLOYEE.EMP_NO and YTDEMPL.PERIOD='" + itemPayroll.Period + "' " +
                          "and YTDEMPL.CYCLE in ('" + itemPayroll.Cycle + "') ";
                // EmployeeIn is pasted between parentheses, so it must already be a SQL value
                // list. It is used whenever EmpNoFrom is non-empty.
                if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
                {
                    Query += "AND YTDEMPL.EMP_CODE IN (" + itemPayroll.EmployeeIn + ") ";
                }

                // DepFromTo and CstFromTo work the same way: an empty string means no filter;
                // otherwise each must be a SQL value list.
                if (itemPayroll.DepFromTo != "")
                    Query += "and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";
                if (itemPayroll.CstFromTo != "")
                    Query += "and EMPLOYEE.COST_CENTRE_CODE IN (" + itemPayroll.CstFromTo + ") ";

                // The company in the session token limits the rows unless it is blank or ALL.
                if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                    Query += "and EMPSERV.COMPANY='" + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "'";

                // The GROUP BY must repeat the GB1 expression selected above, so the two branches
                // mirror each other.
                if (itemPayroll.GB1 == "COSTCENTER")
                    Query += " group by EMP_CODE,COST_CENTRE";
                else
                    Query += " group by EMP_CODE,EMPSERV." + itemPayroll.GB1.Trim();

                // YTD stays in the dataset, because the customised-company branches further down
                // read its OWCPFEMPER and AWCPFEMPER columns again.
                isOKO = DbConn.OpenTable(Query, bWithTrans, "YTD");
                if (!isOKO)
                    throw new Exception(DbConn.ErrMsg);

                // dbRows holds each key lookup result and is overwritten before every use, so a
                // hit on one wage figure never carries over to the next.
                DataRow dbRows = null;
                // Each YTD row can add up to three rows to ADTable, one per wage figure, with sort
                // 6, 7 and 8.
                for (int dbCtr = 0; dbCtr < DbConn.dbDataSet.Tables["YTD"].Rows.Count; dbCtr++)
                {
                    DataRow dbRow = DbConn.dbDataSet.Tables["YTD"].Rows[dbCtr];
                    // The text test skips blank values and the exact text 0; a value formatted
                    // differently, such as 0.00, still passes and is added.
                    if (dbRow["CPFOWWAGE"].ToString().Trim() != "" && dbRow["CPFOWWAGE"].ToString() != "0")
                    {
                        // Find uses the primary key with the literal label and the YTD row's
                        // EARNING_ID, so a hit adds the amount to the row found.
                        dbRows = ADTable.Rows.Find(new object[] { dbRow["EMP_CODE"].ToString().Trim(),
                                                                  "CPF Ordinary Wages",
                                                                    dbRow["GB1"].ToString(),
                                                                  dbRow["EARNING_ID"].ToString()
                                                                });

                        // A new row sets only the four key columns, AMOUNT1, ID and PAYCODE_SORT;
                        // hours, days, frequencies and the EE/ER text columns stay null.
                        if (dbRows == null)
                        {
                            dr = ADTable.NewRow();
                            dr["EMPCODE"] = dbRow["EMP_CODE"].ToString().Trim();
                            dr["EARNING"] = "CPF Ordinary Wages";
                            // The double value is stored into the decimal AMOUNT1 column, which
                            // converts it on assignment. EARNING_ID is set to the wage column's
                            // name.
                            dr["AMOUNT1"] = double.Parse(dbRow["CPFOWWAGE"].ToString().Trim());
                            dr["GB1"] = dbRow["GB1"].ToString().Trim();
                            dr["ID"] = IDX_NETTWAGES;
                            dr["PAYCODE_SORT"] = "CPFOWWAGE";
                            dr["EARNING_ID"] = "CPFOWWAGE";
                            ADTable.Rows.Add(dr);
                        }
                        else
                        {
                            // Existing rows are summed by parsing both values as doubles; the
                            // result goes back into the decimal column.
                            dbRows["AMOUNT1"] = (double.Parse(dbRows["AMOUNT1"].ToString()) + double.Parse(dbRow["CPFOWWAGE"].ToString()));
                        }
                    }
                    if (dbRow["CPFAWWAGE"].ToString().Trim() != "" && dbRow["CPFAWWAGE"].ToString() != "0")
                    {
                        dbRows = ADTable.Rows.Find(new object[] { dbRow["EMP_CODE"].ToString().Trim(),
                                                                  "CPF Additional Wages",
                                                                    dbRow["GB1"].ToString(),
                                                                  dbRow["EARNING_ID"].ToString()

                        });

                        if (dbRows == null)
                        {
                            dr = ADTable.NewRow();
                            dr["EMPCODE"] = dbRow["EMP_CODE"].ToString().Trim();
                            dr["EARNING"] = "CPF Additional Wages";
                            dr["AMOUNT1"] = double.Parse(dbRow["CPFAWWAGE"].ToString().Trim());
                            dr["GB1"] = dbRow["GB1"].ToString().Trim();
                            // Additional wages get sort 7 and the actual AW paid line below gets
                            // sort 8, after ordinary wages at 6.
                            dr["ID"] = IDX_SOCSO;
                            dr["PAYCODE_SORT"] = "CPFAWWAGE";
                            dr["EARNING_ID"] = "CPFAWWAGE";
                            ADTable.Rows.Add(dr);
                        }
                        else
                        {
                            dbRows["AMOUNT1"] = (double.Parse(dbRows["AMOUNT1"].ToString()) + double.Parse(dbRow["CPFAWWAGE"].ToString()));
                        }
                    }
                    if (dbRow["ACTUAL_AW_PAID"].ToString().Trim() != "" && dbRow["ACTUAL_AW_PAID"].ToString() != "0")
                    {
                        dbRows = ADTable.Rows.Find(new object[] { dbRow["EMP_CODE"].ToString().Trim(),
                                                                  "Additional Earned Wages",
                                                                    dbRow["GB1"].ToString(),
                                                                  dbRow["EARNING_ID"].ToString()
                                                                });

                        if (dbRows == null)
                        {
                            dr = ADTable.NewRow();
                            dr["EMPCODE"] = dbRow["EMP_CODE"].ToString().Trim();
                            dr["EARNING"] = "Additional Earned Wages";
                            dr["AMOUNT1"] = double.Parse(dbRow["ACTUAL_AW_PAID"].ToString().Trim());
                            dr["GB1"] = dbRow["GB1"].ToString().Trim();
                            dr["ID"] = IDX_PCB;
                            dr["PAYCODE_SORT"] = "ACTUAL_AW_PAID";
                            dr["EARNING_ID"] = "ACTUAL_AW_PAID";
                            ADTable.Rows.Add(dr);
                        }
                        else
                        {
                            dbRows["AMOUNT1"] = (double.Parse(dbRows["AMOUNT1"].ToString()) + double.Parse(dbRow["ACTUAL_AW_PAID"].ToString()));
                        }
                    }
                }

                // dtFinal becomes the table ReportEngine.Sorting returns for ADTable with the
                // EMPCODE and Earning column names. The second pass scans its rows in the order
                // that table holds them, so the first row of an employee found there is the one
                // that takes a deduction or net pay.
                dtFinal = ReportEngine.Sorting(ADTable, "EMPCODE", "Earning");

                // Second pass: re-reads every detail row to place deductions, net pay and employee
                // contributions beside the earnings. Each negative amount goes into the first row
                // of the employee whose DEDUCTION is empty, or is added to a row already holding
                // the same code; failing both, it gets a new row with an empty earning.
                for (int intCtr = 0; intCtr < DbConn.dbDataSet.Tables["GB1Temp"].Rows.Count; intCtr++)
                {
                    DataRow drABFrom = DbConn.dbDataSet.Tables["GB1Temp"].Rows[intCtr];
                    PayrollProfileItem itemPayrollEmp = new PayrollProfileItem();
                    string sEmpcode = drABFrom["EMPCODE"].ToString().Trim();

                    string transtype = drABFrom["TRANSTYPE"].ToString().Trim();
                    // The label is derived exactly as in the first pass, so deductions are named
                    // by the same GetDesc result that the first pass compared.
                    string sPaycode = GetDesc(drABFrom["DESC"].ToString().Trim() == "" || transtype != "ALLOW"
                                              ? drABFrom["PAYCODE"].ToString().Trim() : drABFrom["DESC"].ToString().Trim());

                    // Amounts are parsed as double here, so AMOUNT2 and NETPAY receive doubles
                    // that their columns convert on assignment.
                    double amtEE = drABFrom["AMT_EE"].ToString().Trim() == "" ? 0.0 : double.Parse(drABFrom["AMT_EE"].ToString().Trim());
                    double amtER = drABFrom["AMT_ER"].ToString().Trim() == "" ? 0.0 : double.Parse(drABFrom["AMT_ER"].ToString().Trim());

                    // Only NPL_Freq and DEDUCT_FREQ are used in this pass; the default text 0
                    // parses as zero when frequencies merge.
                    string sNPLFreq = drABFrom["NPL_Freq"].ToString().Trim() == "" ? "0" : drABFrom["NPL_Freq"].ToString().Trim();
                    string sDeductFreq = drABFrom["DEDUCT_FREQ"].ToString().Trim() == "" ? "0" : drABFrom["DEDUCT_FREQ"].ToString().Trim();
                    //For All

                    if ((sPaycode == "VOLCPF" || sPaycode == "HOURLY_RATE" || sPaycode == "NPL_AMT" || sPaycode == "ABSENT_AMT" ||
                        sPaycode == "BASICNVC" || sPaycode == "TOTAL_ALLOWANCE" || sPaycode == "TOTAL_DEDUCTION" || sPaycode == "TOTAL_CPF" ||
                        sPaycode == "LATENESS_AMT" || sPaycode == "ANLV_YTD" || sPaycode == "TOTAL_NPL" || sPaycode == "DAILY_RATE" ||
                        sPaycode == "OTAMT" || sPaycode == "BANKAMT" || sPaycode == "CASHAMT" || sPaycode == "CHEQAMT" || sPaycode == "SHIFTAMT" ||
                        sPaycode == "SICKLV_YTD" || sPaycode == "ANLV_YTD" || sPaycode == "GROSS_WAGE" || sPaycode == "CPF_WAGE") || sPaycode == "NVC")
                    {
                    }
                    else
                    {
                        //ALL OTHER EXCLUDE BASIC,SDF,CPFEMP,NETTWAGE,GROSSWAGES,FWL,ANLV_BAL);//NPL,OT,NVC,ABSENT
                        if (sPaycode != "BASIC"
                            && sPaycode != "SDF" && sPaycode != "CPFEMP"
                            && sPaycode != "NETT_WAGE" &&
                            sPaycode != "FWL" && sPaycode != "ANLV_BAL"
                            && amtEE != 0 && sPaycode != "JKN"
                            && sPaycode != "JMP")
                        {
                            // The skip list in this pass also drops GROSS_WAGE and CPF_WAGE, which
                            // are earnings only. Zero amounts are excluded by the test above, and
                            // positive ones became earnings in the first pass, so only negative
                            // generic amounts are listed here.
                            if (amtEE < 0)
                            {
                                bool blnFlag = false;
                                // Slot example for one employee with the rows Basic Salary and
                                // MEAL ALLOW. LOAN -100 fills the DEDUCTION of Basic Salary. LOAN
                                // -50 then matches that row through the second test, making -150.
                                // FINE -20 takes the empty slot on MEAL ALLOW, and a further code
                                // finds no slot and gets a new row.
                                foreach (DataRow drFlag in dtFinal.Rows)
                                {
                                    if (drFlag["EMPCODE"].ToString().Trim() == sEmpcode && drFlag["DEDUCTION"].ToString().Trim() == "")
                                    {
                                        drFlag["DEDUCTION"] = sPaycode;
                                        drFlag["NPL_Freq"] = sNPLFreq;
                                        drFlag["DEDUCT_FREQ"] = sDeductFreq;
                                        drFlag["AMOUNT2"] = amtEE;

                                        blnFlag = true;
                                        break;
                                    }
                                    else if (drFlag["EMPCODE"].ToString().Trim() == sEmpcode && drFlag["DEDUCTION"].ToString().Trim() == sPaycode)
                                    {
                                        //for NPL Freq
                                        string sNPLFreq2 = "";
                                        // Repeated deductions also merge their NPL frequency text:
                                        // both texts lose the surrounding brackets, spaces and
                                        // unit letters, are parsed, added and rewritten with two
                                        // decimals. Example: (2.00 Day) and (1.50 Day) give 3.50
                                        // and the text (3.50 Day); a default 0 parses as zero. The
                                        // unit depends on whether the stored text contains Hour,
                                        // and a total of 0 is written back as 0.
                                        if (drFlag["NPL_Freq"].ToString().Trim().Contains("Hour"))
                                        {
                                            // For the hour form the trim set covers the letters of
                                            // Hours, so (1.50 Hour) reduces to 1.50 and (2 Hours)
                                            // to 2.
                                            double dNPL_F1 = double.Parse(drFlag["NPL_Freq"].ToString().Trim().Trim('(', ')', ' ', 'H', 'o', 'u', 'r', 's'));
                                            double dNPL_F2 = double.Parse(sNPLFreq.ToString().Trim().Trim('(', ')', ' ', 'H', 'o', 'u', 'r', 's'));
                                            double total = dNPL_F1 + dNPL_F2;
                                            sNPLFreq2 = (total == 0) ? "0" : "(" + total.ToString("0.00") + " Hour)";
                                        }
                                        else
                                        {
                                            // For the day form the trim set covers the letters of
                                            // Day, so (2.00 Day) reduces to 2.00.
                                            double dNPL_F1 = double.Parse(drFlag["NPL_Freq"].ToString().Trim().Trim('(', ')', ' ', 'D', 'a', 'y'));
                                            double dNPL_F2 = double.Parse(sNPLFreq.ToString().Trim().Trim('(', ')', ' ', 'D', 'a', 'y'));
                                            double total = dNPL_F1 + dNPL_F2;
                                            sNPLFreq2 = (total == 0) ? "0" : "(" + total.ToString("0.00") + " Day)";
                                        }
                                        drFlag["NPL_Freq"] = sNPLFreq2;
                                        // The stored AMOUNT2 is read as text, parsed and summed
                                        // with this line's amount.
                                        drFlag["AMOUNT2"] = (double.Parse(drFlag["AMOUNT2"].ToString().Trim()) + amtEE);

                                        blnFlag = true;
                                        break;
                                    }
                                }
                                if (!blnFlag)
                                {
                                    // A deduction with no free slot gets its own row. EARNING and
                                    // EARNING_ID are empty strings, and GB1 comes from the detail
                                    // row, so the row still carries the group value; DAY, HOURS
                                    // and the earning amounts stay null.
                                    dr = dtFinal.NewRow();
                                    dr["EARNING"] = String.Empty;
                                    dr["EARNING_ID"] = String.Empty;
                                    dr["EMPCODE"] = sEmpcode;
                                    dr["DEDUCTION"] = sPaycode;
                                    dr["NPL_Freq"] = sNPLFreq;
                                    dr["DEDUCT_FREQ"] = sDeductFreq;
                                    dr["AMOUNT2"] = amtEE;
                                    dr["GB1"] = drABFrom["GB1"].ToString().Trim();
                                    dtFinal.Rows.Add(dr);
                                }

                            }
                        }
                        // Net pay lands on the first row of the employee: an empty NETPAY is set,
                        // a filled one is added to, and either way the loop stops at that row. If
                        // dtFinal has no row for the employee, the amount is not stored.
                        if (sPaycode == "NETT_WAGE")
                        {
                            foreach (DataRow drFlag in dtFinal.Rows)
                            {
                                if (drFlag["EMPCODE"].ToString().Trim() == sEmpcode && drFlag["NETPAY"].ToString().Trim() == "")
                                {
                                    drFlag["NETPAY"] = amtEE;
                                    break;
                                }
                                else
                                    if (drFlag["EMPCODE"].ToString().Trim() == sEmpcode && drFlag["NETPAY"].ToString().Trim() != "")
                                {
                                    drFlag["NETPAY"] = (double.Parse(drFlag["NETPAY"].ToString().Trim()) + amtEE);
                                    break;
                                }
                            }
                        }

                        // The employee share of CPFEMP is listed like a deduction under the fixed
                        // label Employee CPF (Employee JHT for Indonesia), whatever its sign, as
                        // long as it is non-zero. DEDUCT_FREQ is not copied for this code.
                        if (sPaycode == "CPFEMP")
                        {
                            if (amtEE != 0)
                            {
                                bool blnFlag = false;
                                foreach (DataRow drFlag in dtFinal.Rows)
                                {
                                    // The first employee row with an empty DEDUCTION takes the
                                    // contribution; a row already carrying the same country label
                                    // receives the addition instead.
                                    if (drFlag["EMPCODE"].ToString().Trim() == sEmpcode &&
                                        drFlag["DEDUCTION"].ToString().Trim() == "")
                                    {
                                        drFlag["DEDUCTION"] = itemPayroll.Country == WebEnum.Country.INDONESIA.ToString() ? "Employee JHT" : "Employee CPF";
                                        drFlag["NPL_Freq"] = sNPLFreq;
                                        drFlag["AMOUNT2"] = amtEE;

                                        blnFlag = true;
                                        break;
                                    }
                                    else
                                        if (drFlag["EMPCODE"].ToString().Trim() == sEmpcode && drFlag["DEDUCTION"].ToString().Trim() == (itemPayroll.Country == WebEnum.Country.INDONESIA.ToString() ? "Employee JHT" : "Employee CPF"))
                                    {
                                        drFlag["AMOUNT2"] = double.Parse(drFlag["AMOUNT2"].ToString().Trim()) + amtEE;

                                        blnFlag = true;
                                        break;
                                    }
                                }
                                // Without a free or matching slot the contribution gets its own
                                // row, with empty earning fields and the detail row's group value.
                                if (!blnFlag)
                                {
                                    dr = dtFinal.NewRow();
                                    dr["EARNING"] = String.Empty;
                                    dr["EARNING_ID"] = String.Empty;
                                    dr["EMPCODE"] = sEmpcode;
                                    dr["DEDUCTION"] = (itemPayroll.Country == WebEnum.Country.INDONESIA.ToString() ? "Employee JHT" : "Employee CPF");
                                    dr["NPL_Freq"] = sNPLFreq;
                                    dr["AMOUNT2"] = amtEE;
                                    dr["GB1"] = drABFrom["GB1"].ToString().Trim();
                                    dtFinal.Rows.Add(dr);
                                }
                            }
                        }

                        // Indonesian employee shares of JKN and JMP follow the same slot rule,
                        // under the labels Employee JKN and Employee JP.
                        if (itemPayroll.Country == WebEnum.Country.INDONESIA.ToString())
                        {
                            if (amtEE != 0)
                            {
                                if (sPaycode == "JKN")
                                {
                                    bool blnFlag = false;
                                    foreach (DataRow drFlag in dtFinal.Rows)
                                    {
                                        if (drFlag["EMPCODE"].ToString().Trim() == sEmpcode && drFlag["DEDUCTION"].ToString().Trim() == "")
                                        {
                                            drFlag["DEDUCTION"] = "Employee JKN";
                                            drFlag["NPL_Freq"] = sNPLFreq;
                                            drFlag["AMOUNT2"] = amtEE;
                                            blnFlag = true;
                                            break;
                                        }
                                        else if (drFlag["EMPCODE"].ToString().Trim() == sEmpcode && drFlag["DEDUCTION"].ToString().Trim() == "Employee JKN")
                                        {
                                            drFlag["AMOUNT2"] = double.Parse(drFlag["AMOUNT2"].ToString().Trim()) + amtEE;
                                            blnFlag = true;
                                            break;
                                        }
                                    }
                                    if (!blnFlag)
                                    {
                                        dr = dtFinal.NewRow();
                                        dr["EARNING"] = String.Empty;
                                        dr["EARNING_ID"] = String.Empty;
                                        dr["EMPCODE"] = sEmpcode;
                                        dr["DEDUCTION"] = "Employee JKN";
                                        dr["NPL_Freq"] = sNPLFreq;
                                        dr["AMOUNT2"] = amtEE;
                                        dr["GB1"] = drABFrom["GB1"].ToString().Trim();
                                        dtFinal.Rows.Add(dr);
                                    }
                                }
                                if (sPaycode == "JMP")
                                {
                                    bool blnFlag = false;
                                    foreach (DataRow drFlag in dtFinal.Rows)
                                    {
                                        if (drFlag["EMPCODE"].ToString().Trim() == sEmpcode && drFlag["DEDUCTION"].ToString().Trim() == "")
                                        {
                                            drFlag["DEDUCTION"] = "Employee JP";
                                            drFlag["NPL_Freq"] = sNPLFreq;
                                            drFlag["AMOUNT2"] = amtEE;
                                            blnFlag = true;
                                            break;
                                        }
                                        else if (drFlag["EMPCODE"].ToString().Trim() == sEmpcode && drFlag["DEDUCTION"].ToString().Trim() == "Employee JP")
                                        {
                                            drFlag["AMOUNT2"] = double.Parse(drFlag["AMOUNT2"].ToString().Trim()) + amtEE;
                                            blnFlag = true;
                                            break;
                                        }
                                    }
                                    if (!blnFlag)
                                    {
                                        dr = dtFinal.NewRow();
                                        dr["EARNING"] = String.Empty;
                                        dr["EARNING_ID"] = String.Empty;
                                        dr["EMPCODE"] = sEmpcode;
                                        dr["DEDUCTION"] = "Employee JP";
                                        dr["NPL_Freq"] = sNPLFreq;
                                        dr["AMOUNT2"] = amtEE;
                                        dr["GB1"] = drABFrom["GB1"].ToString().Trim();
                                        dtFinal.Rows.Add(dr);
                                    }
                                }
                            }
                        }


                        // SOCSO employee shares are only written into existing rows of the
                        // employee: a free DEDUCTION slot or a row already labelled Employee
                        // SOCSO.
                        if (sPaycode == "SOCSO")
                        {
                            if (amtEE != 0)
                            {
                                foreach (DataRow drFlag in dtFinal.Rows)
                                {
                                    if (drFlag["EMPCODE"].ToString().Trim() == sEmpcode && drFlag["DEDUCTION"].ToString().Trim() == "")
                                    {
                                        drFlag["DEDUCTION"] = "Employee SOCSO";
                                        drFlag["NPL_Freq"] = sNPLFreq;
                                        drFlag["AMOUNT2"] = amtEE;
                                        break;
                                    }
                                    else if (drFlag["EMPCODE"].ToString().Trim() == sEmpcode && drFlag["DEDUCTION"].ToString().Trim() == "Employee SOCSO")
                                    {
                                        drFlag["AMOUNT2"] = double.Parse(drFlag["AMOUNT2"].ToString().Trim()) + amtEE;
                                        break;
                                    }
                                }
                            }
                        }

                    }
                }
            }
            
            // The detail table joins the dataset now, before its group values are relabelled; the
            // loop below changes these same row objects.
            DbConn.dbDataSet.Tables.Add(dtFinal);
            // Both codes start empty, so an unmapped grouping field gets no description lookup.
            string gB1CtrlCompany = "";
            string gB2CtrlCompany = "";
            // Maps the GB1 field name to a control-company code. Each test compares against a
            // different enum name, so at most one branch matches, and an empty or unlisted field
            // leaves the code empty.
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == WebEnum.LocationCtrlRole.DEPARTMENT.ToString())
            {
                gB1CtrlCompany = WebEnum.ControlCompany.DEP.ToString();
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == WebEnum.LocationCtrlRole.COSTCENTER.ToString())
            {
                gB1CtrlCompany = WebEnum.ControlCompany.CST.ToString();
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == WebEnum.LocationCtrlRole.CATEGORY.ToString())
            {
                gB1CtrlCompany = WebEnum.ControlCompany.CAT.ToString();
            }

            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == WebEnum.LocationCtrlRole.SECTION.ToString())
            {
                gB1CtrlCompany = WebEnum.ControlCompany.SEC.ToString();
            }
            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == WebEnum.LocationCtrlRole.DIVISION.ToString())
            {
                gB1CtrlCompany = WebEnum.ControlCompany.DIV.ToString();
            }

            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == WebEnum.LocationCtrlRole.OCCUPATION.ToString())
            {
                gB1CtrlCompany = WebEnum.ControlCompany.OCU.ToString();
            }

            if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == WebEnum.LocationCtrlRole.COMPANY.ToString())
            {
               gB1CtrlCompany = WebEnum.ControlCompany.CPY.ToString();
            }

            // GB2 is mapped by the same rules as GB1.
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == WebEnum.LocationCtrlRole.DEPARTMENT.ToString())
            {
                gB2CtrlCompany = WebEnum.ControlCompany.DEP.ToString();
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == WebEnum.LocationCtrlRole.COSTCENTER.ToString())
            {
                gB2CtrlCompany = WebEnum.ControlCompany.CST.ToString();
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == WebEnum.LocationCtrlRole.CATEGORY.ToString())
            {
                gB2CtrlCompany = WebEnum.ControlCompany.CAT.ToString();
            }

            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == WebEnum.LocationCtrlRole.SECTION.ToString())
            {
                gB2CtrlCompany = WebEnum.ControlCompany.SEC.ToString();
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == WebEnum.LocationCtrlRole.DIVISION.ToString())
            {
                gB2CtrlCompany = WebEnum.ControlCompany.DIV.ToString();
            }
            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == WebEnum.LocationCtrlRole.OCCUPATION.ToString())
            {
                gB2CtrlCompany = WebEnum.ControlCompany.OCU.ToString();
            }

            if (itemPayroll.GB2.Trim() != "" && itemPayroll.GB2.Trim() == WebEnum.LocationCtrlRole.COMPANY.ToString())
            {
               gB2CtrlCompany = WebEnum.ControlCompany.CPY.ToString();
            }

            string strDesc = "";
            string strDesc2 = "";
            // Each row's group value is rewritten as code(description); for example, D01 with the
            // description Finance becomes D01(Finance). Lookups run once per row and only for the
            // DEP, CST, CAT and CPY codes, through GetDescription or, for companies,
            // GetCompanyName.
            for (int intCtr = 0; intCtr < dtFinal.Rows.Count; intCtr++)
            {
                DataRow drABFrom = dtFinal.Rows[intCtr];
                if (gB1CtrlCompany == WebEnum.ControlCompany.DEP.ToString() || gB1CtrlCompany == WebEnum.ControlCompany.CST.ToString() || gB1CtrlCompany == WebEnum.ControlCompany.CAT.ToString())
                {
                    strDesc = adpCompanyName.GetDescription(ref DbConn, bWithTrans, drABFrom["GB1"].ToString().Trim(), gB1CtrlCompany);
                }
                if (gB1CtrlCompany == WebEnum.ControlCompany.CPY.ToString())
                {
                    strDesc = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, drABFrom["GB1"].ToString().Trim());
                }

                if (gB2CtrlCompany == WebEnum.ControlCompany.DEP.ToString() || gB2CtrlCompany == WebEnum.ControlCompany.CST.ToString() || gB2CtrlCompany == WebEnum.ControlCompany.CAT.ToString())
                {
                    strDesc2 = adpCompanyName.GetDescription(ref DbConn, bWithTrans, drABFrom["GB2"].ToString().Trim(), gB2CtrlCompany);
                }
                if (gB2CtrlCompany == WebEnum.ControlCompany.CPY.ToString())
                {
                    strDesc2 = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, drABFrom["GB2"].ToString().Trim());
                }

                // The brackets are appended whenever a grouping field is set, whether or not a
                // lookup ran for it.
                if (itemPayroll.GB1.Trim() != "")
                {
                    drABFrom["GB1"] = drABFrom["GB1"].ToString().Trim() + "(" + strDesc + ")";
                }
                if (itemPayroll.GB2.Trim() != "")
                {
                    drABFrom["GB2"] = drABFrom["GB2"].ToString().Trim() + "(" + strDesc2 + ")";
                }

            }

            // The exclusion list is fetched again before the totals queries, and a non-empty
            // DbConn.ErrMsg stops the method.
            sPaycode_Wages = GetExcludePaycode_Wages(bWithTrans, ref DbConn);
            if (DbConn.ErrMsg != "")
                throw new Exception(DbConn.ErrMsg);

            // ctrlCompany_1 is the Code-table category used to label groups in the totals query.
            // It starts from the GB1 mapping above, so OCCUPATION, which this switch does not
            // list, keeps OCU; the switch compares the trimmed GB1 text to literal names.
            string ctrlCompany_1 = gB1CtrlCompany;
            
            switch (itemPayroll.GB1.Trim())
            {
                case "DEPARTMENT":
                    ctrlCompany_1 = WebEnum.ControlCompany.DEP.ToString();
                    break;
                case "COSTCENTER":
                    ctrlCompany_1 = WebEnum.ControlCompany.CST.ToString();
                    break;
                case "CATEGORY":
                    ctrlCompany_1 = WebEnum.ControlCompany.CAT.ToString();
                    break;

                case "SECTION":
                    ctrlCompany_1 = WebEnum.ControlCompany.SEC.ToString();
                    break;
                case "DIVISION":
                    ctrlCompany_1 = WebEnum.ControlCompany.DIV.ToString();
                    break;

                case "COMPANY":
                    ctrlCompany_1 = WebEnum.ControlCompany.CPY.ToString();
                    break;

            }

            Query = string.Empty;

            // With ExcludeZeroStaff set to 1 in the session, ZeroEMP is appended after INSERT
            // INTO, so it must be a statement producing one column of employee codes; those
            // employees are excluded near the end of the WHERE clause. The session value must
            // exist, because ToString is called on it directly.
            if (System.Web.HttpContext.Current.Session["ExcludeZeroStaff"].ToString() == "1")
                Query = "DECLARE @ZEROPAYSTAFF TABLE (EMPCODE VARCHAR(MAX)) \r\n INSERT INTO @ZEROPAYSTAFF \r\n " + ZeroEMP;


            // Builds group totals in three levels. The innermost SELECT sums each employee's lines
            // per paycode, description, type and group. The middle level sorts lines into category
            // columns: a SELECT with WHERE but no FROM returns the sum when its condition holds,
            // else NULL. The outer level adds categories per group (and currency). Example: BASIC
            // 3000, NPL -200, OT 150 and a positive non-bonus allowance whose IS_FUND is not N
            // worth 100 give NEW_GROSSWAGE 3050. TOTAL_CPF adds the absolute employee CPF to the
            // employer CPF. SDFR truncates SDF, so 12.75 becomes 12.00.
            Query += "\r\nSELECT \r\n" +
                (isMultiCurrency ? " RTRIM(FCURR_CODE) AS FCURR_CODE, \r\n" : "") +
                " ISNULL(SUM(A.[BASIC]),0) [BASIC], convert(decimal(18,2), SUM(ISNULL(A.[NPL],0) + ISNULL(A.[Absent],0))) [NPL], ISNULL(SUM(A.[OT]),0) [OT], \r\n" +
                " ISNULL(SUM(A.[CPFEE]),0) [EeCPF], ISNULL(SUM(A.[CPFER]),0) [ErCPF],SUM(ABS(ISNULL(A.[CPFEE],0)) + ISNULL(A.[CPFER],0)) [TOTAL_CPF],\r\n" +
                " ISNULL(SUM(A.[NetPay]),0) [Nettwages],'''' [NegativeWage], ISNULL(SUM(A.[FWL]),0) [FWL], ISNULL(SUM(A.[SDF]),0) [SDF],\r\n" +
                " ROUND(CAST(ISNULL(SUM(A.[SDF]),0) as DECIMAL(18,2)),0,1) [SDFR], ISNULL(SUM(A.[GrossWage]),0) [GrossWages],\r\n" +
                " ISNULL(SUM(A.[Allowances]),0) [Allowances], ISNULL(SUM(A.[Deductions]),0) [Deductions], \r\n" +
                " ISNULL(SUM(A.[CPF_Allowances]),0) [CPF_Allowances], ISNULL(SUM(A.[CPF_Deductions]),0) [CPF_Deductions], \r\n" +
                " ISNULL(SUM(A.[NCPF_Allowances]),0) [NCPF_Allowances], ISNULL(SUM(A.[NCPF_Deductions]),0) [NCPF_Deductions], \r\n" +
                " ISNULL(SUM(A.[STAT_DED]),0) [STAT_DED], ISNULL(SUM(A.[Bonus]),0) [Bonus],\r\n" +
                " SUM(ISNULL(A.[BASIC],0))+SUM(ISNULL(A.[NPL],0))+SUM(ISNULL(A.[ABSENT],0))+SUM(ISNULL(A.[OT],0))+SUM(ISNULL(A.[RESTDAY],0))+SUM(ISNULL(A.[BONUS],0))+SUM(ISNULL(A.[CPF_Allowances],0))+SUM(ISNULL(A.[CPF_Deductions],0)) AS [NEW_GROSSWAGE],\r\n" +
                " ISNULL(SUM(A.[Shift]),0) [Shift],ISNULL(SUM(A.[RestDay]),0) [RestDay], ISNULL(SUM(A.[MSO]),0) [MSO],\r\n" +
                " ISNULL(SUM(A.[CPFWage]),0) [CPFWages] ,\r\n" +
                " ISNULL(SUM(A.[SOCSOEE]),0) [EeSOCSO],ISNULL(SUM(A.[SOCSOER]),0) [ErSOCSO],ISNULL(SUM(A.[PCB]),0) [PCB],\r\n" +
                " GB1\r\n" +
                " FROM \r\n" +
                " (\r\n" +
                "select \r\n" +
                (isMultiCurrency ? " FCURR_CODE, \r\n" : "") +
                "     (SELECT  ISNULL(SUM(AMT_EE),0) WHERE PAYCODE = 'BASIC' ) [BASIC],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE TRANSTYPE IN ('NPL_DAY', 'NPL_HOUR') ) [NPL],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE TRANSTYPE IN ('WAGES') AND PAYCODE = 'ABSENT_AMT' ) [Absent],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE TRANSTYPE IN ('OVERTIME') ) [OT],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE PAYCODE = 'CPFEMP' ) [CPFEE],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_ER),0) WHERE PAYCODE = 'CPFEMP' ) [CPFER],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE PAYCODE = 'NETT_WAGE' ) [NetPay],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE PAYCODE = 'FWL' ) [FWL],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_ER),0) WHERE PAYCODE = 'SDF' ) [SDF],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_ER),0) WHERE PAYCODE = 'SDF' ) [ActualSDF],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE PAYCODE = 'GROSS_WAGE' ) [GrossWage],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE PAYCODE NOT LIKE 'BONU%' AND TRANSTYPE ='ALLOW' AND AMT_EE > 0 ) [Allowances],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE TRANSTYPE = 'ALLOW' AND AMT_EE < 0 ) [Deductions],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE PAYCODE NOT LIKE 'BONU%' AND TRANSTYPE ='ALLOW' AND AMT_EE > 0 AND PAYCODE IN (SELECT ALLOW_CODE FROM ALLOWNCE WHERE IS_FUND <> 'N')) [CPF_Allowances],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE PAYCODE NOT LIKE 'BONU%' AND TRANSTYPE = 'ALLOW' AND AMT_EE < 0 AND PAYCODE IN (SELECT ALLOW_CODE FROM ALLOWNCE WHERE IS_FUND <> 'N')) [CPF_Deductions],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE PAYCODE NOT LIKE 'BONU%' AND TRANSTYPE ='ALLOW' AND AMT_EE > 0 AND PAYCODE IN (SELECT ALLOW_CODE FROM ALLOWNCE WHERE IS_FUND = 'N')) [NCPF_Allowances],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE PAYCODE NOT LIKE 'BONU%' AND PAYCODE NOT IN ('CDAC','MOSQ','SINDA','EUCF') AND TRANSTYPE = 'ALLOW' AND AMT_EE < 0 AND PAYCODE IN (SELECT ALLOW_CODE FROM ALLOWNCE WHERE IS_FUND = 'N')) [NCPF_Deductions],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE PAYCODE IN ('CDAC', 'MOSQ', 'SINDA', 'EUCF')) [STAT_DED], \r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE PAYCODE LIKE 'BONU%' ) [Bonus], \r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE TRANSTYPE IN ('SHIFT') ) [Shift],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE TRANSTYPE IN ('RESTDAY') ) [RestDay],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE TRANSTYPE = 'WAGES' AND PAYCODE = 'ANLV_BAL') [MSO],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE PAYCODE = 'CPF_WAGE' ) [CPFWage],\r\n" +
                "-- For Malaysia\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE PAYCODE = 'SOCSO') [SOCSOEE],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_ER),0) WHERE PAYCODE = 'SOCSO') [SOCSOER],\r\n" +
                "     (SELECT ISNULL(SUM(AMT_EE),0) WHERE PAYCODE = 'PCB') [PCB],\r\n" +
                "     GB1\r\n" +
                "FROM \r\n" +
                "(\r\n" +
                "select EMPCODE, " +
                (isMultiCurrency ? "P_HTRX.FCURR_CODE, \r\n" : "\r\n") +
                (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX == "1" ? "0" : "(case WHEN TRANSTYPE in ('OVERTIME','SHIFT') then  Convert(decimal(18,2), SUM(FREQUENCY)) end)") + "[HOUR] \r\n" +
                "," + (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX == "1" ? "0" : "(case WHEN TRANSTYPE in ('RESTDAY') then  \r\n      case when Convert(decimal(18,2), SUM(FREQUENCY))=0.00 then null\r\n      else Convert(decimal(18,2), SUM(FREQUENCY)) end \r\nend) ") +
                " \r\n [DAY]," +
                (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).Payroll_Custom_TORMENEX == "1" ? "''" :
                    "case when \r\n" +
                    "(case WHEN TRANSTYPE in ('NPL_DAY','NPL_HOUR','ABSENT','ALLOW') OR P_HTRX.PAYCODE LIKE '%INFANT%' then  \r\n" +
                    "      Convert(decimal(18,2), SUM(FREQUENCY)) \r\n" +
                    "end) is not null \r\n" +
                    "then '('+ \r\n" +
                    "     (case when TRANSTYPE in ('NPL_DAY') then \r\n" +
                    "                 case when convert(varchar,Convert(decimal(18,2), SUM(FREQUENCY)))='0.00' then null \r\n" +
                    "                 else convert(varchar,Convert(decimal(18,2), SUM(FREQUENCY))) + ' Day' end \r\n" +
                    "           WHEN TRANSTYPE in ('NPL_HOUR') then \r\n" +
                    "                 case when convert(varchar,Convert(decimal(18,2), SUM(FREQUENCY)))='0.00' then null \r\n" +
                    "                 else convert(varchar,Convert(decimal(18,2), SUM(FREQUENCY))) + ' Hour' end  \r\n" +
                    "           WHEN TRANSTYPE in ('ABSENT') then \r\n" +
                    "                 case when convert(varchar,Convert(decimal(18,2), SUM(FREQUENCY)))='0.00' then null \r\n" +
                    "                 else convert(varchar,Convert(decimal(18,2), SUM(FREQUENCY))) + ' Day' end  \r\n" +
                    "           WHEN TRANSTYPE in ('ALLOW') AND P_HTRX.PAYCODE LIKE '%INFANT%' then \r\n" +
                    "                 case when convert(varchar,Convert(decimal(18,2), SUM(FREQUENCY)))='0.00' then null \r\n" +
                    "                 else convert(varchar,Convert(decimal(18,2), SUM(FREQUENCY))) + ' Day' end  \r\n" +
                    "       end)\r\n" +
                    "    +')'\r\n" +
                    "end ") + "\r\n [NPL_Freq]," +
                "P_HTRX.PAYCODE,[DESC],SUM(" + BO.Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ")AMT_EE,\r\n" +
                "SUM(" + BO.Query.Decrypt("AMT_ER", EPayrollSession.IsEncrypt) + ")AMT_ER,TRANSTYPE, P_HTRX.PAYCODE PAYCODE_SORT ";
            // The group label in this query is built in SQL as code(name). It comes from COMPANIES
            // for the CPY category, or otherwise from the Code table for category ctrlCompany_1,
            // reading EMPSERV's grouping column with COSTCENTER mapped to COST_CENTRE. Each
            // subquery must return at most one row for the statement to run.
            if (itemPayroll.GB1.Trim() != "" && ctrlCompany_1 == "CPY")
                Query += ",(SELECT RTRIM(LTRIM(CompanyCode)) + '(' + RTRIM(LTRIM(CompanyName)) + ')' FROM COMPANIES WHERE COMPANYCODE = EMPSERV.COMPANY) GB1 ";
            else if (itemPayroll.GB1.Trim() != "")
                Query += ",(SELECT RTRIM(LTRIM(Code)) + '('  +  RTRIM(LTRIM([DESC])) + ')' FROM Code WHERE Category = '" + ctrlCompany_1 + "' AND Code = EMPSERV." + itemPayroll.GB1.Trim().Replace("COSTCENTER", "COST_CENTRE") + ") GB1 ";

            // GB2 is selected as a raw EMPSERV column with the same COSTCENTER mapping.
            if (itemPayroll.GB2.Trim() != "")
                Query += ",EMPSERV." + itemPayroll.GB2.Trim().Replace("COSTCENTER", "COST_CENTRE") + " as GB2 ";

            // ALLOWNCE is joined for the year held in the first four characters of Period, so
            // Period must start with the year. The left join keeps non-allowance lines whose
            // paycode has no ALLOWNCE entry.
            Query += "from EMPLOYEE,EMPSERV,P_HTRX left outer join ALLOWNCE on P_HTRX.PAYCODE=ALLOWNCE.ALLOW_CODE and ALLOWNCE.YEAR='" + itemPayroll.Period.Substring(0, 4) + "' " +
            "where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PERIOD='" + itemPayroll.Period + "'  AND EMPLOYEE.EMP_NO=EMPSERV.EMP_NO " +
            "AND EMPSERV.PERIOD='" + itemPayroll.Period + "' ";

            // Items flagged IS_NPITEM = T are left out when the caller asks for no non-payroll
            // items, and also for one customised company's type D, format L report. Lines without
            // an ALLOWNCE match stay because of the IS NULL test.
            if (itemPayroll.isNonPayrollItem == "0" ||
                (EPayrollSession.Customize_Company.ToUpper() == "DRANOTRO" && itemPayroll.ReportType == "D" && itemPayroll.ReportFormat == "L"))
            {
                Query += " AND(ALLOWNCE.IS_NPITEM <> 'T' OR ALLOWNCE.IS_NPITEM IS NULL) ";
            }

            // With the new method the temp table is shared, so only rows written under the current
            // user's id are read. The name swap at the end also renames this reference.
            if (IsNewMethod) Query += " AND P_HTRX.USERID = '" + EPayrollSession.sUserId + "' ";
            // Trial-run lines are always excluded; a NULL TRIAL_RUN counts as not a trial.
            Query += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) \r\n";
            // These fixed summary codes are removed from the totals along with the configured wage
            // codes.
            Query += " AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR', 'TOTAL_BONUS', 'RESTAMT','TOTAL_GROSS_WAGE') \r\n";
            if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
            {
                Query += "AND P_HTRX.EMPCODE IN (" + itemPayroll.EmployeeIn + ") ";
            }
            if (itemPayroll.DepFromTo != "")
                Query += "and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";
            if (itemPayroll.CstFromTo != "")
                Query += "and EMPLOYEE.COST_CENTRE_CODE IN (" + itemPayroll.CstFromTo + ") ";
            // Cycle is quoted as one value inside IN, so itemPayroll.Cycle must either be a single
            // cycle or already hold the quotes and commas between several.
            Query += "and P_HTRX.CYCLE in ('" + itemPayroll.Cycle + "')";

            // The token's wage-hiding setting narrows the employees. Y adds EMP_NO = '', which
            // drops every employee with a non-empty number. Q removes the employees matched by
            // WQUERY, which follows a WHERE that already has a condition, so it must begin with a
            // connective such as AND.
            sHideWage = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (sHideWage == "Y")
            {
                Query += " and EMPLOYEE.EMP_NO='' ";
            }

            if (sHideWage == "Q")
            {
                Query += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE " +
                                    "where EMP_NO<>'' " + WQuery + ") ";
            }

            // ReportEngine.UQuery receives a map from EMPLOYEE company columns to P_HTRX.COMPANY,
            // and its returned text is appended to the WHERE clause. The same map is built again
            // for each later query.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY");
            dic.Add("EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY");
            Query += ReportEngine.UQuery(dic);

            // XQuery and QueryParamTRX from the token are appended as they stand when non-empty,
            // so each must begin with its own connective.
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                Query += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "")
                Query += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;

            // Employees inserted into @ZEROPAYSTAFF at the start are removed here; this test and
            // the declaration check the same session value, so both are present or neither.
            if (System.Web.HttpContext.Current.Session["ExcludeZeroStaff"].ToString() == "1")
                Query += " AND EMPLOYEE.EMP_NO NOT IN ( SELECT EMPCODE FROM @ZEROPAYSTAFF )";

            // The inner level groups by EMPSERV plus the grouping column, so this query needs a
            // non-empty GB1. It also groups by the stored AMT_EE and AMT_ER; the middle level
            // groups by PAYCODE, TRANSTYPE, GB1 and AMT_EE.
            Query += " group by EMPCODE,P_HTRX.PAYCODE,[DESC],TRANSTYPE,EMPSERV." +
                itemPayroll.GB1.Trim().Replace("COSTCENTER", "COST_CENTRE") +" ,P_HTRX.AMT_EE,P_HTRX.AMT_ER"+
                (isMultiCurrency ? ",P_HTRX.FCURR_CODE" : "") + ")Temp " +
                "group by PAYCODE,TRANSTYPE,GB1,AMT_EE" +
                (isMultiCurrency ? ",FCURR_CODE \r\n" : "\r\n") + ")A group by GB1" +
                (isMultiCurrency ? ",FCURR_CODE" : "");

            // The temp-table swap comes last, so it also renames P_HTRX references inside the text
            // added by UQuery, XQuery and QueryParamTRX.
            if (IsNewMethod) Query = Query.Replace("P_HTRX", "P_HTRX_TEMP");

            //use for Currency view
            isOKO = MultiCurrencyHelper.OpenTable(DbConn, Query, bWithTrans, sTotalTableName);
            // The totals query always goes through MultiCurrencyHelper, even in currency view mode
            // L, and its result is stored under the caller's sTotalTableName.
            if (!isOKO)
            {
                ErrMsg = DbConn.ErrMsg;
                throw new Exception(DbConn.ErrMsg);
            }

            // Lists employees of the period whose grouping column, or GB2 when set, has no value
            // in EMPSERV. The app setting IsPayrollReportNewMethod chooses the form: with 1 it
            // reads P_HTRX_TEMP and counts only NULL as empty; otherwise it reads P_HTRX and
            // counts NULL or blank text. Both forms add the EmployeeIn filter, so that list must
            // be a valid SQL list here.
            string sqlCmd = string.Empty;
            if ((System.Configuration.ConfigurationManager.AppSettings["IsPayrollReportNewMethod"] != null) && (System.Configuration.ConfigurationManager.AppSettings["IsPayrollReportNewMethod"].ToString().Trim() == "1"))
                sqlCmd = "SELECT DISTINCT P.EMPCODE --, P.DEPARTMENT, P.COSTCENTER, P.CATEGORY, P.COMPANY \r\n" +
                        " FROM P_HTRX_TEMP P,EMPSERV \r\n" +
                        " WHERE P.EMPCODE=EMPSERV.EMP_NO AND EMPSERV.PERIOD='" + itemPayroll.Period + "'\r\n" +
                        " AND P.PERIOD = '" + itemPayroll.Period + "' AND (EMPSERV." + itemPayroll.GB1.Trim().Replace("COSTCENTER", "COST_CENTRE") + " IS NULL " +
                        (itemPayroll.GB2 != "" ? "\r\n OR EMPSERV." + itemPayroll.GB2.Trim().Replace("COSTCENTER", "COST_CENTRE") + " IS NULL " : "") + "\r\n" +
                        ") AND EMPCODE IN (" + itemPayroll.EmployeeIn + ") "; 
            else
                sqlCmd = "SELECT DISTINCT P.EMPCODE --, P.DEPARTMENT, P.COSTCENTER, P.CATEGORY, P.COMPANY \r\n" +
                        " FROM P_HTRX P,EMPSERV \r\n" +
                        " WHERE P.EMPCODE=EMPSERV.EMP_NO AND EMPSERV.PERIOD='" + itemPayroll.Period + "'\r\n" +
						" AND P.PERIOD = '" + itemPayroll.Period + "' AND ((EMPSERV." + itemPayroll.GB1.Trim().Replace("COSTCENTER", "COST_CENTRE") + " IS NULL " +
						(itemPayroll.GB2 != "" ? "\r\n OR EMPSERV." + itemPayroll.GB2.Trim().Replace("COSTCENTER", "COST_CENTRE") + " IS NULL " : "") + "\r\n" +
                        ") OR (EMPSERV." + itemPayroll.GB1.Trim().Replace("COSTCENTER", "COST_CENTRE") + " = '' " +
                        (itemPayroll.GB2 != "" ? "\r\n OR EMPSERV." + itemPayroll.GB2.Trim().Replace("COSTCENTER", "COST_CENTRE") + " = ''" : "") + "\r\n" +
                        " )) AND EMPCODE IN (" + itemPayroll.EmployeeIn + ") "; 
            // The check runs after the totals query, so a report whose employees lack a group
            // value stops here even though the totals table is already in the dataset.
            isOKO = DbConn.OpenTable(sqlCmd, bWithTrans, "ConstraintErrorList");
            if (!isOKO)
            {
                ErrMsg = DbConn.ErrMsg;
                throw new Exception(DbConn.ErrMsg);
            }
            // Any hit stops the report with a message naming the employees, comma separated. The
            // counter adds a comma before every code after the first, so E1, E2 and E3 give
            // E1,E2,E3.
            if (DbConn.dbDataSet.Tables["ConstraintErrorList"].Rows.Count > 0)
            {
                string sEmpNo = string.Empty;
                int intCntr = 1;
                foreach (DataRow drEmpNo in DbConn.dbDataSet.Tables["ConstraintErrorList"].Rows)
                {
                    if (intCntr > 1)
                    {
                        sEmpNo += ("," + drEmpNo["EMPCODE"].ToString().Trim());
                    }
                    else
                        sEmpNo += drEmpNo["EMPCODE"].ToString().Trim();
                    intCntr++;
                }
                // The message names the database column, with COSTCENTER shown as COST_CENTRE, and
                // isOKO and ErrMsg are set before the throw.
                DbConn.ErrMsg = "There is empty record in " + itemPayroll.GB1.Trim().Replace("COSTCENTER", "COST_CENTRE") + ".\r\n Please contact support for assistance.\r\n Emp no :" + sEmpNo;
                isOKO = false;
                ErrMsg = DbConn.ErrMsg;
                throw new Exception(DbConn.ErrMsg);
            }

            // The per-group allowance and deduction query is two SELECTs joined by UNION: the
            // first sums positive AMT_EE lines, the second negative ones. Both sum per paycode,
            // description, fund flag, non-payroll flag and group value, and only count ALLOW lines
            // with an ALLOWNCE entry for the report year. Each half repeats the full filter set
            // because each member of a UNION has its own WHERE clause.
            String SQL = "select P_HTRX.PAYCODE,SUM(ISNULL(" + BO.Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + ",0)) AS AMT_EE,B.[DESC] DESCRIPTION,IS_FUND,B.IS_NPITEM,EMPSERV." +
                itemPayroll.GB1.Trim().Replace("COSTCENTER", "COST_CENTRE") + " as GB1 from EMPLOYEE,EMPSERV,P_HTRX,ALLOWNCE B " +
                "where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE AND EMPLOYEE.EMP_NO=EMPSERV.EMP_NO AND EMPSERV.PERIOD='" + itemPayroll.Period + "' and P_HTRX.PAYCODE=B.ALLOW_CODE " +
                "and P_HTRX.PERIOD='" + itemPayroll.Period + "' " +
                (itemPayroll.isNonPayrollItem == "0" ? " AND (B.IS_NPITEM<>'T' OR B.IS_NPITEM IS NULL) " : "");

            // The wage-hiding settings are read again and applied to this half in the same way as
            // for the totals query.
            sHideWage = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (sHideWage == "Y")
            {
                SQL += " and EMPLOYEE.EMP_NO='' ";
            }

            if (sHideWage == "Q")
            {
                SQL += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE " +
                                    "where EMP_NO<>'' " + WQuery + ") ";
            }

            dic = new Dictionary<string, string>();
            dic.Add("EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY");                 //EarningTable
            dic.Add("EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY");                  //Oth Adjust
            SQL += ReportEngine.UQuery(dic);
            
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                SQL += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "")
                SQL += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;

            if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
            {
                SQL += "AND P_HTRX.EMPCODE IN (" + itemPayroll.EmployeeIn + ") ";
            }
            if (itemPayroll.DepFromTo != "")
                SQL += "and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";
            if (itemPayroll.CstFromTo != "")
                SQL += "and EMPLOYEE.COST_CENTRE_CODE IN (" + itemPayroll.CstFromTo + ") ";
            SQL += "and P_HTRX.CYCLE in ('" + itemPayroll.Cycle +
                   "') and TRANSTYPE='ALLOW' and [YEAR]='" + itemPayroll.Period.Substring(0, 4) + "'";

            // The user filter is added before the name swap at the end, so it also ends up
            // pointing at the temp table.
            if (IsNewMethod) SQL += " AND P_HTRX.USERID = '" + EPayrollSession.sUserId + "' ";

            // The sign test is on the amount expression, so zero lines match neither half and are
            // dropped.
            SQL += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) AND " + BO.Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + ">0 ";

            SQL += " AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE') \r\n";


            // Grouping by the grouping column gives one row per paycode, description and group,
            // which is what the fill loops below match on.
            SQL += "\r\n GROUP BY P_HTRX.PAYCODE,[DESC],IS_FUND,B.IS_NPITEM,EMPSERV." +
                itemPayroll.GB1.Trim().Replace("COSTCENTER", "COST_CENTRE");
            // UNION also removes duplicate rows between the halves; since one half is positive and
            // the other negative, no row appears in both.
            SQL += "\r\n UNION";
            SQL += "\r\n select P_HTRX.PAYCODE,SUM(ISNULL(" + BO.Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + ",0)) AS AMT_EE,B.[DESC] DESCRIPTION,IS_FUND,B.IS_NPITEM,EMPSERV." +
                itemPayroll.GB1.Trim().Replace("COSTCENTER", "COST_CENTRE") + " as GB1 from EMPLOYEE,EMPSERV,P_HTRX,ALLOWNCE B " +
                "where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and EMPLOYEE.EMP_NO=EMPSERV.EMP_NO and EMPSERV.PERIOD='" + itemPayroll.Period + "' and P_HTRX.PAYCODE=B.ALLOW_CODE " +
                "and P_HTRX.PERIOD='" + itemPayroll.Period + "' " +
                (itemPayroll.isNonPayrollItem == "0" ? " AND (B.IS_NPITEM<>'T' OR B.IS_NPITEM IS NULL) " : "");

            // The second half repeats the same filters; only the sign test differs.
            sHideWage = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (sHideWage == "Y")
            {
                SQL += " and EMPLOYEE.EMP_NO='' ";
            }

            if (sHideWage == "Q")
            {
                SQL += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE " +
                                    "where EMP_NO<>'' " + WQuery + ") ";
            }

            dic = new Dictionary<string, string>();
            dic.Add("EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY");                 //EarningTable
            dic.Add("EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY");                  //Oth Adjust
            SQL += ReportEngine.UQuery(dic);
            
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                SQL += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "")
                SQL += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;

            if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
            {
                SQL += "AND P_HTRX.EMPCODE IN (" + itemPayroll.EmployeeIn + ") ";
            }
            if (itemPayroll.DepFromTo != "")
                SQL += "and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";
            if (itemPayroll.CstFromTo != "")
                SQL += "and EMPLOYEE.COST_CENTRE_CODE IN (" + itemPayroll.CstFromTo + ") ";
            SQL += "and P_HTRX.CYCLE in ('" + itemPayroll.Cycle +
                   "') and TRANSTYPE='ALLOW' and [YEAR]='" + itemPayroll.Period.Substring(0, 4) + "'";

            if (IsNewMethod) SQL += " AND P_HTRX.USERID = '" + EPayrollSession.sUserId + "' ";

            // Negative lines only, so every row from this half becomes a deduction or fund entry
            // below.
            SQL += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) AND " + BO.Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + "<0 ";

            SQL += " AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE') \r\n";


            SQL += "\r\n GROUP BY P_HTRX.PAYCODE,[DESC],IS_FUND,B.IS_NPITEM,EMPSERV." +
                itemPayroll.GB1.Trim().Replace("COSTCENTER", "COST_CENTRE");
            // The ORDER BY after the second half sorts the whole UNION result by allowance
            // description, which sets the order in which slots fill.
            SQL += "\r\n ORDER BY B.[DESC]";

            if (IsNewMethod) SQL = SQL.Replace("P_HTRX", "P_HTRX_TEMP");




            //use for Currency view
            if (sMultiCurrency == "L")
            {
                // In currency view mode every AMT_EE in the text becomes CV_AMT_EE, including the
                // P_HTRX column and the alias. Only the employee column is renamed back, because
                // this query has no employer amount.
                SQL = SQL.Replace("AMT_EE", "CV_AMT_EE");
                SQL = SQL.Replace("AMT_ER", "CV_AMT_ER");
                isOKO = DbConn.OpenTable(SQL, bWithTrans, "GB1ADTemp");
                ErrMsg = !isOKO ? DbConn.ErrMsg : "";
                // The rename only runs when rows exist; the fill loops are skipped otherwise, so
                // they never see the CV_ name.
                if (DbConn.dbDataSet.Tables["GB1ADTemp"].Rows.Count > 0)
                {
                    DbConn.dbDataSet.Tables["GB1ADTemp"].Columns["CV_AMT_EE"].ColumnName = "AMT_EE";
                }
            }
            else
                isOKO = MultiCurrencyHelper.OpenTable(DbConn, SQL, bWithTrans, "GB1ADTemp");

            // ADTable is reused for a new table whose rows hold side by side one allowance, one
            // deduction, a non-payroll item and, in the landscape-2 summary layout, one fund
            // entry. Amount columns are decimal and receive strings or doubles, which the row
            // converts on assignment.
            ADTable = new DataTable(sADTableName);
            ADTable.Columns.Add("GB1", Type.GetType("System.String"));
            ADTable.Columns.Add("Allowance", Type.GetType("System.String"));
            ADTable.Columns.Add("Amount1", Type.GetType("System.Decimal"));
            ADTable.Columns.Add("IsFund1", Type.GetType("System.String"));
            ADTable.Columns.Add("Deduction", Type.GetType("System.String"));
            ADTable.Columns.Add("Amount2", Type.GetType("System.Decimal"));
            ADTable.Columns.Add("IsFund2", Type.GetType("System.String"));

            // The Fund columns exist only for the landscape-2 setting with format L2 and type S.
            // The code that writes them checks the same three values, so the checks must stay in
            // step.
            if (EPayrollSession.PayrollReport_Landscape2 == "1" && itemPayroll.ReportFormat == "L2" && itemPayroll.ReportType == "S")
            {
                ADTable.Columns.Add("Fund", Type.GetType("System.String"));
                ADTable.Columns.Add("Amount4", Type.GetType("System.Decimal"));
                ADTable.Columns.Add("IsFund4", Type.GetType("System.String"));
            }

            // PAYCODE is filled only on allowance rows; NonPayItem and Amount3 are filled only by
            // the customised-company branch.
            ADTable.Columns.Add("PAYCODE", Type.GetType("System.String"));
            ADTable.Columns.Add("NonPayItem", Type.GetType("System.String"));
            ADTable.Columns.Add("Amount3", Type.GetType("System.Decimal"));
            ADTable.Rows.Clear();


            // The load is checked only after the empty table is built; a failure throws before the
            // table is added to the dataset.
            if (!isOKO)
            {
                ErrMsg = DbConn.ErrMsg;
                throw new Exception(DbConn.ErrMsg);
            }


            if (DbConn.dbDataSet.Tables["GB1ADTemp"].Rows.Count > 0)
            {
                int intChk = 0;
                DataView dv = DbConn.dbDataSet.Tables["GB1ADTemp"].DefaultView;
                // For one customised company with non-payroll items included, those items are
                // filtered out of the allowance and deduction columns, because they are listed
                // later in the NonPayItem slot. The filter is set on the DefaultView of GB1ADTemp.
                if (EPayrollSession.Customize_Company.ToUpper() == "DRANOTRO" && itemPayroll.isNonPayrollItem == "1")
                    dv.RowFilter = "IS_NPITEM <>'T' OR IS_NPITEM IS NULL";
                // ToTable copies the filtered rows, so the later filter change on the same view
                // does not alter this table.
                DataTable table = dv.ToTable();
                //for the EARNING AND ALLOWANCE
                for (intChk = 0; intChk < table.Rows.Count; intChk++)
                {
                    DataRow localDr = table.Rows[intChk];
                    // Each positive line becomes its own allowance row and merges only with a row
                    // of the same description, paycode and group. Doubling apostrophes on both
                    // sides of the comparison leaves the result unchanged.
                    if (double.Parse(localDr["AMT_EE"].ToString()) > 0)
                    {
                        bool blnRow = false;
                        foreach (DataRow allow in ADTable.Rows)
                        {
                            if (allow["Allowance"].ToString().Trim().Replace("'", "''") == localDr["DESCRIPTION"].ToString().Trim().Replace("'", "''") &&
                                allow["PAYCODE"].ToString().Trim() == localDr["PAYCODE"].ToString().Trim() &&
                                allow["GB1"].ToString().Trim() == localDr["GB1"].ToString().Trim())
                            {
                                // Merged amounts are parsed as doubles from both rows' text, and
                                // the sum goes back into the decimal column.
                                allow["Amount1"] = (double.Parse(allow["Amount1"].ToString().Trim()) + double.Parse(localDr["AMT_EE"].ToString()));
                                blnRow = true;
                                break;
                            }
                        }
                        if (!blnRow)
                        {
                            // New allowance rows leave Deduction empty, which makes them free
                            // slots for the deduction loop.
                            dr = ADTable.NewRow();
                            dr["GB1"] = localDr["GB1"].ToString().Trim();
                            dr["Allowance"] = localDr["DESCRIPTION"].ToString().Trim();
                            dr["Amount1"] = localDr["AMT_EE"].ToString().Trim();
                            dr["IsFund1"] = localDr["IS_FUND"].ToString().Trim();
                            dr["PAYCODE"] = localDr["PAYCODE"].ToString().Trim();

                            ADTable.Rows.Add(dr);
                        }
                    }
                }

                // intChkDedn records whether the current deduction found a slot; it is reset for
                // each negative line.
                int intChkDedn = 0;
                //for the DEDUCTION
                for (intChk = 0; intChk < table.Rows.Count; intChk++)
                {
                    DataRow localDr = table.Rows[intChk];

                    // In the landscape-2 summary layout, the codes CDAC, SINDA, EUCF and MOSQ are
                    // kept out of the deduction column because the fund loop places them. In every
                    // other layout all negative lines are deductions.
                    if (EPayrollSession.PayrollReport_Landscape2 == "1" && itemPayroll.ReportFormat == "L2" && itemPayroll.ReportType == "S")
                    {
                        if (localDr["PAYCODE"].ToString().Trim() != "CDAC" &&
                            localDr["PAYCODE"].ToString().Trim() != "SINDA" &&
                            localDr["PAYCODE"].ToString().Trim() != "EUCF" &&
                            localDr["PAYCODE"].ToString().Trim() != "MOSQ")
                        {
                            if (double.Parse(localDr["AMT_EE"].ToString()) < 0)
                            {
                                intChkDedn = 0;
                                foreach (DataRow allow in ADTable.Rows)
                                {
                                    // Slot rule per group: a deduction takes the first row of its
                                    // group with an empty Deduction, or adds to a row with the
                                    // same description. Example for group D01 with allowance rows
                                    // A and B: X -10 fills A, Y -5 fills B, and a later X -3
                                    // matches A and makes -13.
                                    if (allow["GB1"].ToString().Trim().Replace("'", "''") == localDr["GB1"].ToString().Trim().Replace("'", "''") &&
                                        allow["Deduction"].ToString().Trim() == "")
                                    {
                                        allow["Deduction"] = localDr["DESCRIPTION"].ToString().Trim();
                                        allow["Amount2"] = localDr["AMT_EE"].ToString().Trim();
                                        allow["IsFund2"] = localDr["IS_FUND"].ToString().Trim();
                                        intChkDedn = 1;
                                        break;
                                    }
                                    else if (allow["GB1"].ToString().Trim().Replace("'", "''") == localDr["GB1"].ToString().Trim().Replace("'", "''") &&
                                        allow["Deduction"].ToString().Trim() == localDr["DESCRIPTION"].ToString().Trim())
                                    {
                                        allow["Amount2"] = (double.Parse(allow["Amount2"].ToString()) + double.Parse(localDr["AMT_EE"].ToString().Trim()));
                                        intChkDedn = 1;
                                        break;
                                    }
                                }
                                if (intChkDedn == 0)
                                {
                                    // With no free slot, the deduction gets its own row in the
                                    // group, with Allowance and PAYCODE left empty.
                                    dr = ADTable.NewRow();
                                    dr["GB1"] = localDr["GB1"].ToString().Trim();
                                    dr["Deduction"] = localDr["DESCRIPTION"].ToString().Trim();
                                    dr["Amount2"] = localDr["AMT_EE"].ToString().Trim();
                                    dr["IsFund2"] = localDr["IS_FUND"].ToString().Trim();

                                    ADTable.Rows.Add(dr);
                                }

                            }
                        }
                    }
                    else
                    {
                        // This is the same slot rule as in the landscape-2 branch, applied to
                        // every negative line, fund codes included.
                        if (double.Parse(localDr["AMT_EE"].ToString()) < 0)
                        {
                            intChkDedn = 0;
                            foreach (DataRow allow in ADTable.Rows)
                            {
                                if (allow["GB1"].ToString().Trim().Replace("'", "''") == localDr["GB1"].ToString().Trim().Replace("'", "''") &&
                                    allow["Deduction"].ToString().Trim() == "")
                                {
                                    allow["Deduction"] = localDr["DESCRIPTION"].ToString().Trim();
                                    allow["Amount2"] = localDr["AMT_EE"].ToString().Trim();
                                    allow["IsFund2"] = localDr["IS_FUND"].ToString().Trim();
                                    intChkDedn = 1;
                                    break;
                                }
                                else if (allow["GB1"].ToString().Trim().Replace("'", "''") == localDr["GB1"].ToString().Trim().Replace("'", "''") &&
                                    allow["Deduction"].ToString().Trim() == localDr["DESCRIPTION"].ToString().Trim())
                                {
                                    allow["Amount2"] = (double.Parse(allow["Amount2"].ToString()) + double.Parse(localDr["AMT_EE"].ToString().Trim()));
                                    intChkDedn = 1;
                                    break;
                                }
                            }
                            if (intChkDedn == 0)
                            {
                                dr = ADTable.NewRow();
                                dr["GB1"] = localDr["GB1"].ToString().Trim();
                                dr["Deduction"] = localDr["DESCRIPTION"].ToString().Trim();
                                dr["Amount2"] = localDr["AMT_EE"].ToString().Trim();
                                dr["IsFund2"] = localDr["IS_FUND"].ToString().Trim();

                                ADTable.Rows.Add(dr);
                            }

                        }
                    }
                }

                int intChkFund = 0;
                // Fund loop, landscape-2 summary only: negative lines of the four fund codes fill
                // the Fund slot of their group by the same rule, adding rows when no slot is free.
                for (intChk = 0; intChk < table.Rows.Count; intChk++)
                {
                    if (EPayrollSession.PayrollReport_Landscape2 == "1" && itemPayroll.ReportFormat == "L2" && itemPayroll.ReportType == "S")
                    {
                        DataRow localDr = table.Rows[intChk];

                        if (localDr["PAYCODE"].ToString().Trim() == "CDAC" ||
                            localDr["PAYCODE"].ToString().Trim() == "SINDA" ||
                            localDr["PAYCODE"].ToString().Trim() == "EUCF" ||
                            localDr["PAYCODE"].ToString().Trim() == "MOSQ")
                        {
                            if (double.Parse(localDr["AMT_EE"].ToString()) < 0)
                            {
                                intChkFund = 0;
                                foreach (DataRow allow in ADTable.Rows)
                                {
                                    if (allow["GB1"].ToString().Trim().Replace("'", "''") == localDr["GB1"].ToString().Trim().Replace("'", "''") &&
                                        allow["Fund"].ToString().Trim() == "")
                                    {
                                        allow["Fund"] = localDr["DESCRIPTION"].ToString().Trim();
                                        allow["Amount4"] = localDr["AMT_EE"].ToString().Trim();
                                        allow["IsFund4"] = localDr["IS_FUND"].ToString().Trim();
                                        intChkFund = 1;
                                        break;
                                    }
                                    else if (allow["GB1"].ToString().Trim().Replace("'", "''") == localDr["GB1"].ToString().Trim().Replace("'", "''") &&
                                        allow["Fund"].ToString().Trim() == localDr["DESCRIPTION"].ToString().Trim())
                                    {
                                        allow["Amount4"] = (double.Parse(allow["Amount4"].ToString()) + double.Parse(localDr["AMT_EE"].ToString().Trim()));
                                        intChkFund = 1;
                                        break;
                                    }
                                }
                                if (intChkFund == 0)
                                {
                                    dr = ADTable.NewRow();
                                    dr["GB1"] = localDr["GB1"].ToString().Trim();
                                    dr["Fund"] = localDr["DESCRIPTION"].ToString().Trim();
                                    dr["Amount4"] = localDr["AMT_EE"].ToString().Trim();
                                    dr["IsFund4"] = localDr["IS_FUND"].ToString().Trim();

                                    ADTable.Rows.Add(dr);
                                }
                            }
                        }
                    }
                }

                // For the customised company with non-payroll items, each YTD row adds its
                // employer OW and AW figures to NonPayItem slots of its group. YTD holds one row
                // per employee, so employees of the same group add up: the first fills a free slot
                // or a new row, and later ones add to the row already labelled OW CPF EMPLOYER or
                // AW CPF EMPLOYER.
                if (EPayrollSession.Customize_Company.ToUpper() == "DRANOTRO" && itemPayroll.isNonPayrollItem == "1")
                {
                    int intCnt = 0;
                    if (DbConn.dbDataSet.Tables["YTD"].Rows.Count > 0)
                    {

                        foreach (DataRow drTemp in DbConn.dbDataSet.Tables["YTD"].Rows)
                        {
                            intCnt = 0;
                            foreach (DataRow allow in ADTable.Rows)
                            {
                                if (allow["GB1"].ToString().Trim().Replace("'", "''") == drTemp["GB1"].ToString().Trim().Replace("'", "''") &&
                                    allow["NonPayItem"].ToString().Trim() == "")
                                {
                                    // A free NonPayItem slot in the group takes the OW figure, and
                                    // the second scan below does the same for the AW figure, so
                                    // one YTD row can fill two slots.
                                    allow["NonPayItem"] = "OW CPF EMPLOYER";
                                    allow["Amount3"] = drTemp["OWCPFEMPER"].ToString().Trim();
                                    intCnt = 1;
                                    break;
                                }
                                else if (allow["GB1"].ToString().Trim().Replace("'", "''") == drTemp["GB1"].ToString().Trim().Replace("'", "''") &&
                                    allow["NonPayItem"].ToString().Trim() == "OW CPF EMPLOYER")
                                {
                                    allow["Amount3"] = (double.Parse(allow["Amount3"].ToString().Trim()) + double.Parse(drTemp["OWCPFEMPER"].ToString().Trim()));
                                    intCnt = 1;
                                    break;
                                }
                            }


                            if (intCnt == 0)
                            {
                                dr = ADTable.NewRow();
                                dr["GB1"] = drTemp["GB1"].ToString().Trim();
                                dr["NonPayItem"] = "OW CPF EMPLOYER";
                                dr["Amount3"] = drTemp["OWCPFEMPER"].ToString().Trim();
                                ADTable.Rows.Add(dr);
                            }

                            intCnt = 0;
                            foreach (DataRow allow in ADTable.Rows)
                            {
                                if (allow["GB1"].ToString().Trim().Replace("'", "''") == drTemp["GB1"].ToString().Trim().Replace("'", "''") &&
                                    allow["NonPayItem"].ToString().Trim() == "")
                                {
                                    allow["NonPayItem"] = "AW CPF EMPLOYER";
                                    allow["Amount3"] = drTemp["AWCPFEMPER"].ToString().Trim();
                                    intCnt = 1;
                                    break;
                                }
                                else if (allow["GB1"].ToString().Trim().Replace("'", "''") == drTemp["GB1"].ToString().Trim().Replace("'", "''") &&
                                    allow["NonPayItem"].ToString().Trim() == "AW CPF EMPLOYER")
                                {
                                    allow["Amount3"] = (double.Parse(allow["Amount3"].ToString().Trim()) + double.Parse(drTemp["AWCPFEMPER"].ToString().Trim()));
                                    intCnt = 1;
                                    break;
                                }
                            }

                            if (intCnt == 0)
                            {
                                dr = ADTable.NewRow();
                                dr["GB1"] = drTemp["GB1"].ToString().Trim();
                                dr["NonPayItem"] = "AW CPF EMPLOYER";
                                dr["Amount3"] = drTemp["AWCPFEMPER"].ToString().Trim();
                                ADTable.Rows.Add(dr);
                            }
                        }
                    }

                    // Setting RowFilter on the same DefaultView replaces the earlier filter, so
                    // this view now yields only the non-payroll lines. They fill NonPayItem slots
                    // of their group by the same rule as deductions.
                    DataView dvNPItem = DbConn.dbDataSet.Tables["GB1ADTemp"].DefaultView;
                    dvNPItem.RowFilter = "IS_NPITEM ='T'";
                    DataTable dtNPItem = dvNPItem.ToTable();

                    int intChkNPItem = 0;
                    for (intChk = 0; intChk < dtNPItem.Rows.Count; intChk++)
                    {
                        DataRow localDr = dtNPItem.Rows[intChk];
                        intChkNPItem = 0;
                        foreach (DataRow allow in ADTable.Rows)
                        {
                            if (allow["GB1"].ToString().Trim().Replace("'", "''") == localDr["GB1"].ToString().Trim().Replace("'", "''") &&
                                allow["NonPayItem"].ToString().Trim() == "")
                            {
                                // The label is the trimmed result of LoadSetupParam for the
                                // paycode when it is not blank, and the ALLOWNCE description
                                // otherwise. The same choice is recomputed in each comparison
                                // below, so matching rows always use the same label.
                                allow["NonPayItem"] = (Base_Obj.LoadSetupParam(localDr["PAYCODE"].ToString().Trim(), WebEnum.SetupParamType.ePayroll.ToString()).ToString().Trim() == "" ?
                                                        localDr["DESCRIPTION"].ToString().Trim() : Base_Obj.LoadSetupParam(localDr["PAYCODE"].ToString().Trim(), WebEnum.SetupParamType.ePayroll.ToString()).ToString().Trim());

                                allow["Amount3"] = localDr["AMT_EE"].ToString().Trim();
                                intChkNPItem = 1;
                                break;
                            }
                            else if (allow["GB1"].ToString().Trim().Replace("'", "''") == localDr["GB1"].ToString().Trim().Replace("'", "''") &&
                                allow["NonPayItem"].ToString().Trim() == (Base_Obj.LoadSetupParam(localDr["PAYCODE"].ToString().Trim(), WebEnum.SetupParamType.ePayroll.ToString()).ToString().Trim() == "" ?
                                                        localDr["DESCRIPTION"].ToString().Trim() : Base_Obj.LoadSetupParam(localDr["PAYCODE"].ToString().Trim(), WebEnum.SetupParamType.ePayroll.ToString()).ToString().Trim()))
                            {
                                allow["Amount3"] = (double.Parse(allow["Amount3"].ToString()) + double.Parse(localDr["AMT_EE"].ToString().Trim()));
                                intChkNPItem = 1;
                                break;
                            }
                        }
                        // A non-payroll line with no free or matching slot in its group gets a new
                        // row holding only GB1, the label and the amount.
                        if (intChkNPItem == 0)
                        {
                            dr = ADTable.NewRow();
                            dr["GB1"] = localDr["GB1"].ToString().Trim();
                            dr["NonPayItem"] = (Base_Obj.LoadSetupParam(localDr["PAYCODE"].ToString().Trim(), WebEnum.SetupParamType.ePayroll.ToString()).ToString().Trim() == "" ?
                                                        localDr["DESCRIPTION"].ToString().Trim() : Base_Obj.LoadSetupParam(localDr["PAYCODE"].ToString().Trim(), WebEnum.SetupParamType.ePayroll.ToString()).ToString().Trim());
                            dr["Amount3"] = localDr["AMT_EE"].ToString().Trim();

                            ADTable.Rows.Add(dr);
                        }

                    }
                }

                // Only DEP, CST, CAT and CPY are mapped for this table, so rows grouped by
                // section, division or occupation get no lookup.
                gB1CtrlCompany = "";
                if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == WebEnum.LocationCtrlRole.DEPARTMENT.ToString())
                {
                    gB1CtrlCompany = WebEnum.ControlCompany.DEP.ToString();
                }
                if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == WebEnum.LocationCtrlRole.COSTCENTER.ToString())
                {
                    gB1CtrlCompany = WebEnum.ControlCompany.CST.ToString();
                }
                if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == WebEnum.LocationCtrlRole.CATEGORY.ToString())
                {
                    gB1CtrlCompany = WebEnum.ControlCompany.CAT.ToString();
                }
                if (itemPayroll.GB1.Trim() != "" && itemPayroll.GB1.Trim() == WebEnum.LocationCtrlRole.COMPANY.ToString())
                {
                    gB1CtrlCompany = WebEnum.ControlCompany.CPY.ToString();
                }

                // Each row's raw group code becomes code(description), with one lookup per row,
                // matching the form used in the detail table.
                for (int intCtr2 = 0; intCtr2 < ADTable.Rows.Count; intCtr2++)
                {
                    DataRow drABFI = ADTable.Rows[intCtr2];
                    if (gB1CtrlCompany == WebEnum.ControlCompany.DEP.ToString() || gB1CtrlCompany == WebEnum.ControlCompany.CST.ToString() || gB1CtrlCompany == WebEnum.ControlCompany.CAT.ToString())
                    {
                        strDesc = adpCompanyName.GetDescription(ref DbConn, bWithTrans, drABFI["GB1"].ToString().Trim(), gB1CtrlCompany);
                    }
                    if (gB1CtrlCompany == WebEnum.ControlCompany.CPY.ToString())
                    {
                        strDesc = adpCompanyName.GetCompanyName(ref DbConn, bWithTrans, drABFI["GB1"].ToString().Trim());
                    }

                    if (itemPayroll.GB1.Trim() != "")
                    {
                        drABFI["GB1"] = drABFI["GB1"].ToString().Trim() + "(" + strDesc + ")";
                    }

                }
            }

            // The per-group table joins the dataset even when the query returned no rows, so it is
            // always present with its columns.
            DbConn.dbDataSet.Tables.Add(ADTable);
            // When Param3 exists, dic2 is the same dictionary object held in the session, so
            // IncludePayItem is set for the stored procedure call and removed right after. For one
            // customised company's type D, format L report, the procedure is told 0 for this item.
            Dictionary<string, Object> dic2 = (Dictionary<string, object>)System.Web.HttpContext.Current.Session["Param3"] ?? new Dictionary<string, object>();
            
            if (EPayrollSession.Customize_Company.ToUpper() == "DRANOTRO" && itemPayroll.ReportType == "D" && itemPayroll.ReportFormat == "L")
                dic2["IncludePayItem"] = "0";
            else
                dic2["IncludePayItem"] = itemPayroll.isNonPayrollItem;

            // The company totals come from a stored procedure; IsNewMethod picks the variant whose
            // name has the New_ prefix, and the result is stored under sCampanyTotalTable.
            if (IsNewMethod)
                isOKO = DbConn.ExecuteStoredProcedure("New_PayrollReport_Landscape_GetCompanyTotal", sCampanyTotalTable, dic2);
            else
                isOKO = DbConn.ExecuteStoredProcedure("PayrollReport_Landscape_GetCompanyTotal", sCampanyTotalTable, dic2);
            
            dic2.Remove("IncludePayItem");
            // The error is checked after IncludePayItem is removed, so a failed call still takes
            // the key out of the session dictionary.
            if (!isOKO)
                throw new Exception(DbConn.ErrMsg);

            //For Calculating Summary Table for add deduct
            SQL = "select P_HTRX.PAYCODE,sum(ISNULL(" + BO.Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0)) AS AMT_EE,B.[DESC],IS_FUND,B.IS_NPITEM " +
                  "from EMPLOYEE,EMPSERV,P_HTRX,ALLOWNCE B " +
                  "where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and EMPLOYEE.EMP_NO=EMPSERV.EMP_NO and EMPSERV.PERIOD ='" + itemPayroll.Period + "' " +
                  "and P_HTRX.PAYCODE=B.ALLOW_CODE and P_HTRX.PERIOD='" + itemPayroll.Period + "' and P_HTRX.CYCLE in ('" + itemPayroll.Cycle + "') " +
                  (itemPayroll.isNonPayrollItem == "0" ? " AND (B.IS_NPITEM<>'T' OR B.IS_NPITEM IS NULL) " : "");
            // The overall allowance and deduction query uses the same filters but leaves the group
            // value out of the select list. It still groups by the grouping column and by the
            // stored AMT_EE, so one paycode can return several rows, which the loops below add
            // into one line per description and paycode.
            if (IsNewMethod) SQL += " AND P_HTRX.USERID = '" + EPayrollSession.sUserId + "' ";

            sHideWage = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            if (sHideWage == "Y")
            {
                SQL += " and EMPLOYEE.EMP_NO='' ";
            }

            if (sHideWage == "Q")
            {
                SQL += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE " +
                                    "where EMP_NO<>'' " + WQuery + ") ";
            }

            dic = new Dictionary<string, string>();
            dic.Add("EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY");                 //EarningTable
            dic.Add("EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY");                  //Oth Adjust
            SQL += ReportEngine.UQuery(dic); 
            
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
                SQL += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "")
                SQL += ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;
            if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
            {
                SQL += "AND P_HTRX.EMPCODE IN (" + itemPayroll.EmployeeIn + ") ";
            }
            if (itemPayroll.DepFromTo != "")
                SQL += "and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";
            if (itemPayroll.CstFromTo != "")
                SQL += "and EMPLOYEE.COST_CENTRE_CODE IN (" + itemPayroll.CstFromTo + ") ";
            // Unlike the per-group query, this one has no sign test: positive and negative lines
            // come back together and are split by the loops, and zero lines match neither side.
            SQL += "and P_HTRX.TRANSTYPE='ALLOW' and [YEAR]='" + itemPayroll.Period.Substring(0, 4) + "'";
            SQL += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";
            SQL += " AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE') \r\n";
            // The GROUP BY still names the grouping column, so this overall query also needs a
            // non-empty GB1.
            SQL += "\r\n GROUP BY P_HTRX.PAYCODE,[DESC],IS_FUND,B.IS_NPITEM,EMPSERV." +
                     itemPayroll.GB1.Trim().Replace("COSTCENTER", "COST_CENTRE");
            // Grouping also by the stored AMT_EE keeps separate rows for different stored amounts,
            // while SUM still counts every line within each group.
            SQL += "\r\n ,P_HTRX.AMT_EE";
            SQL += "\r\n ORDER BY B.[DESC]\r\n";

            // A third table holds the overall totals, with the per-group layout minus GB1. It is
            // added to the dataset before it is filled, and rows added afterwards appear in the
            // same table object.
            ADTable = new DataTable(sADTotalTable);
            ADTable.Columns.Add("Allowance", Type.GetType("System.String"));
            ADTable.Columns.Add("Amount1", Type.GetType("System.Decimal"));
            ADTable.Columns.Add("IsFund1", Type.GetType("System.String"));
            ADTable.Columns.Add("Deduction", Type.GetType("System.String"));
            ADTable.Columns.Add("Amount2", Type.GetType("System.Decimal"));
            ADTable.Columns.Add("IsFund2", Type.GetType("System.String"));
            ADTable.Columns.Add("PAYCODE", Type.GetType("System.String"));

            if (EPayrollSession.PayrollReport_Landscape2 == "1" && itemPayroll.ReportFormat == "L2" && itemPayroll.ReportType == "S")
            {
                ADTable.Columns.Add("Fund", Type.GetType("System.String"));
                ADTable.Columns.Add("Amount4", Type.GetType("System.Decimal"));
                ADTable.Columns.Add("IsFund4", Type.GetType("System.String"));
            }

            ADTable.Columns.Add("NonPayItem", Type.GetType("System.String"));
            ADTable.Columns.Add("Amount3", Type.GetType("System.Decimal"));
            ADTable.Rows.Clear();
            DbConn.dbDataSet.Tables.Add(ADTable);
            if (IsNewMethod) SQL = SQL.Replace("P_HTRX", "P_HTRX_TEMP");

            //use for Currency view
            if (sMultiCurrency == "L")
            {
                // This query has no employer amount, so the second Replace changes nothing and
                // only CV_AMT_EE is renamed back.
                SQL = SQL.Replace("AMT_EE", "CV_AMT_EE");
                SQL = SQL.Replace("AMT_ER", "CV_AMT_ER");
                isOKO = DbConn.OpenTable(SQL, bWithTrans, "ADTotalTemp");
                ErrMsg = !isOKO ? DbConn.ErrMsg : "";
                if (DbConn.dbDataSet.Tables["ADTotalTemp"].Rows.Count > 0)
                {
                    DbConn.dbDataSet.Tables["ADTotalTemp"].Columns["CV_AMT_EE"].ColumnName = "AMT_EE";
                }
            }
            else
                isOKO = MultiCurrencyHelper.OpenTable(DbConn, SQL, bWithTrans, "ADTotalTemp");

            if (!isOKO)
            {
                ErrMsg = DbConn.ErrMsg;
                throw new Exception(DbConn.ErrMsg);
            }

            // The fill loops match the per-group ones, except that no group test applies: the
            // first row anywhere in the table with an empty slot takes the next deduction, fund or
            // non-payroll item.
            if (DbConn.dbDataSet.Tables["ADTotalTemp"].Rows.Count > 0)
            {
                int intChk = 0;
                DataView dv = DbConn.dbDataSet.Tables["ADTotalTemp"].DefaultView;
                if (EPayrollSession.Customize_Company.ToUpper() == "DRANOTRO" && itemPayroll.isNonPayrollItem == "1")
                    dv.RowFilter = "IS_NPITEM <>'T' OR IS_NPITEM IS NULL";
                // This is a copy of the view's rows, filtered for the customised company as in the
                // per-group branch.
                DataTable table = dv.ToTable();
                for (intChk = 0; intChk < table.Rows.Count; intChk++)
                {
                    DataRow localDr = table.Rows[intChk];
                    // Positive lines become allowance rows merged by description and paycode, so
                    // lines of one paycode from different groups or stored amounts add into one
                    // row.
                    if (double.Parse(localDr["AMT_EE"].ToString()) > 0)
                    {
                        bool blnRow = false;
                        foreach (DataRow allow in ADTable.Rows)
                        {
                            if (allow["Allowance"].ToString().Trim().Replace("'", "''") == localDr["DESC"].ToString().Trim().Replace("'", "''") &&
                                allow["PAYCODE"].ToString().Trim() == localDr["PAYCODE"].ToString().Trim())
                            {
                                allow["Amount1"] = (double.Parse(allow["Amount1"].ToString().Trim()) + double.Parse(localDr["AMT_EE"].ToString()));
                                blnRow = true;
                                break;
                            }
                        }
                        if (!blnRow)
                        {
                            dr = ADTable.NewRow();
                            dr["Allowance"] = localDr["DESC"].ToString().Trim();
                            dr["Amount1"] = localDr["AMT_EE"].ToString().Trim();
                            dr["IsFund1"] = localDr["IS_FUND"].ToString().Trim();
                            dr["PAYCODE"] = localDr["PAYCODE"].ToString().Trim();
                            ADTable.Rows.Add(dr);
                        }
                    }
                }


                int intChkDedn = 0;
                //for Deductions
                for (intChk = 0; intChk < table.Rows.Count; intChk++)
                {
                    DataRow localDr = table.Rows[intChk];

                    if (EPayrollSession.PayrollReport_Landscape2 == "1" && itemPayroll.ReportFormat == "L2" && itemPayroll.ReportType == "S")
                    {
                        if (localDr["PAYCODE"].ToString().Trim() != "CDAC" &&
                            localDr["PAYCODE"].ToString().Trim() != "SINDA" &&
                            localDr["PAYCODE"].ToString().Trim() != "EUCF" &&
                            localDr["PAYCODE"].ToString().Trim() != "MOSQ")
                        {
                            if (double.Parse(localDr["AMT_EE"].ToString()) < 0)
                            {
                                intChkDedn = 0;
                                foreach (DataRow allow in ADTable.Rows)
                                {
                                    // Without a group test, the first row in the whole table with
                                    // an empty Deduction takes each new deduction, so overall
                                    // deductions fill rows from the top.
                                    if (allow["Deduction"].ToString().Trim() == "")
                                    {
                                        allow["Deduction"] = localDr["DESC"].ToString().Trim();
                                        allow["Amount2"] = localDr["AMT_EE"].ToString().Trim();
                                        allow["IsFund2"] = localDr["IS_FUND"].ToString().Trim();
                                        intChkDedn = 1;
                                        break;
                                    }
                                    else if (allow["Deduction"].ToString().Trim() == localDr["DESC"].ToString().Trim())
                                    {
                                        allow["Amount2"] = (double.Parse(allow["Amount2"].ToString()) + double.Parse(localDr["AMT_EE"].ToString().Trim()));
                                        intChkDedn = 1;
                                        break;
                                    }
                                }
                                if (intChkDedn == 0)
                                {
                                    dr = ADTable.NewRow();
                                    dr["Deduction"] = localDr["DESC"].ToString().Trim();
                                    dr["Amount2"] = localDr["AMT_EE"].ToString().Trim();
                                    dr["IsFund2"] = localDr["IS_FUND"].ToString().Trim();
                                    ADTable.Rows.Add(dr);
                                }

                            }
                        }
                    }
                    else
                    {
                        // Outside the landscape-2 summary layout, every negative line, fund codes
                        // included, goes to the Deduction column.
                        if (double.Parse(localDr["AMT_EE"].ToString()) < 0)
                        {
                            intChkDedn = 0;
                            foreach (DataRow allow in ADTable.Rows)
                            {
                                if (allow["Deduction"].ToString().Trim() == "")
                                {
                                    allow["Deduction"] = localDr["DESC"].ToString().Trim();
                                    allow["Amount2"] = localDr["AMT_EE"].ToString().Trim();
                                    allow["IsFund2"] = localDr["IS_FUND"].ToString().Trim();
                                    intChkDedn = 1;
                                    break;
                                }
                                else if (allow["Deduction"].ToString().Trim() == localDr["DESC"].ToString().Trim())
                                {
                                    allow["Amount2"] = (double.Parse(allow["Amount2"].ToString()) + double.Parse(localDr["AMT_EE"].ToString().Trim()));
                                    intChkDedn = 1;
                                    break;
                                }
                            }
                            if (intChkDedn == 0)
                            {
                                dr = ADTable.NewRow();
                                dr["Deduction"] = localDr["DESC"].ToString().Trim();
                                dr["Amount2"] = localDr["AMT_EE"].ToString().Trim();
                                dr["IsFund2"] = localDr["IS_FUND"].ToString().Trim();
                                ADTable.Rows.Add(dr);
                            }

                        }
                    }
                }

                int intChkFund = 0;
                for (intChk = 0; intChk < table.Rows.Count; intChk++)
                {
                    if (EPayrollSession.PayrollReport_Landscape2 == "1" && itemPayroll.ReportFormat == "L2" && itemPayroll.ReportType == "S")
                    {
                        DataRow localDr = table.Rows[intChk];

                        if (localDr["PAYCODE"].ToString().Trim() == "CDAC" || 
                            localDr["PAYCODE"].ToString().Trim() == "SINDA" || 
                            localDr["PAYCODE"].ToString().Trim() == "EUCF" || 
                            localDr["PAYCODE"].ToString().Trim() == "MOSQ")
                        {
                            if (double.Parse(localDr["AMT_EE"].ToString()) < 0)
                            {
                                intChkFund = 0;
                                foreach (DataRow allow in ADTable.Rows)
                                {
                                    // Fund entries fill the Fund slots from the top of the table
                                    // in the same way.
                                    if (allow["Fund"].ToString().Trim() == "")
                                    {
                                        allow["Fund"] = localDr["DESC"].ToString().Trim();
                                        allow["Amount4"] = localDr["AMT_EE"].ToString().Trim();
                                        allow["IsFund4"] = localDr["IS_FUND"].ToString().Trim();
                                        intChkFund = 1;
                                        break;
                                    }
                                    else if (allow["Fund"].ToString().Trim() == localDr["DESC"].ToString().Trim())
                                    {
                                        allow["Amount4"] = (double.Parse(allow["Amount4"].ToString()) + double.Parse(localDr["AMT_EE"].ToString().Trim()));
                                        intChkFund = 1;
                                        break;
                                    }
                                }
                                if (intChkFund == 0)
                                {
                                    dr = ADTable.NewRow();
                                    dr["Fund"] = localDr["DESC"].ToString().Trim();
                                    dr["Amount4"] = localDr["AMT_EE"].ToString().Trim();
                                    dr["IsFund4"] = localDr["IS_FUND"].ToString().Trim();
                                    ADTable.Rows.Add(dr);
                                }
                            }
                        }
                    }
                }
                // The overall table takes each YTD row's employer OW and AW figures into two
                // NonPayItem lines, summed across all employees since no group test applies.
                if (EPayrollSession.Customize_Company.ToUpper() == "DRANOTRO" && itemPayroll.isNonPayrollItem == "1")
                {
                    int intCnt = 0;
                    if (DbConn.dbDataSet.Tables["YTD"].Rows.Count > 0)
                    {
                        foreach (DataRow drTemp in DbConn.dbDataSet.Tables["YTD"].Rows)
                        {
                            intCnt = 0;
                            foreach (DataRow allow in ADTable.Rows)
                            {
                                if (allow["NonPayItem"].ToString().Trim() == "")
                                {
                                    allow["NonPayItem"] = "OW CPF EMPLOYER";
                                    allow["Amount3"] = drTemp["OWCPFEMPER"].ToString().Trim();
                                    intCnt = 1;
                                    break;
                                }
                                else if (allow["NonPayItem"].ToString().Trim() == "OW CPF EMPLOYER")
                                {
                                    allow["Amount3"] = (double.Parse(allow["Amount3"].ToString().Trim()) + double.Parse(drTemp["OWCPFEMPER"].ToString().Trim()));
                                    intCnt = 1;
                                    break;
                                }
                            }

                            if (intCnt == 0)
                            {
                                dr = ADTable.NewRow();
                                dr["NonPayItem"] = "OW CPF EMPLOYER";
                                dr["Amount3"] = drTemp["OWCPFEMPER"].ToString().Trim();
                                ADTable.Rows.Add(dr);
                            }

                            intCnt = 0;
                            foreach (DataRow allow in ADTable.Rows)
                            {
                                if (allow["NonPayItem"].ToString().Trim() == "")
                                {
                                    allow["NonPayItem"] = "AW CPF EMPLOYER";
                                    allow["Amount3"] = drTemp["AWCPFEMPER"].ToString().Trim();
                                    intCnt = 1;
                                    break;
                                }
                                else if (allow["NonPayItem"].ToString().Trim() == "AW CPF EMPLOYER")
                                {
                                    allow["Amount3"] = (double.Parse(allow["Amount3"].ToString().Trim()) + double.Parse(drTemp["AWCPFEMPER"].ToString().Trim()));
                                    intCnt = 1;
                                    break;
                                }
                            }

                            if (intCnt == 0)
                            {
                                dr = ADTable.NewRow();
                                dr["NonPayItem"] = "AW CPF EMPLOYER";
                                dr["Amount3"] = drTemp["AWCPFEMPER"].ToString().Trim();
                                ADTable.Rows.Add(dr);
                            }
                        }
                    }

                    // The non-payroll filter is set again on the view of ADTotalTemp, replacing
                    // the filter applied to it above.
                    DataView dvNPItem = DbConn.dbDataSet.Tables["ADTotalTemp"].DefaultView;
                    dvNPItem.RowFilter = "IS_NPITEM ='T'";
                    DataTable dtNPItem = dvNPItem.ToTable();

                    int intChkNPItem = 0;
                    for (intChk = 0; intChk < dtNPItem.Rows.Count; intChk++)
                    {
                        DataRow localDr = dtNPItem.Rows[intChk];
                        intChkNPItem = 0;
                        foreach (DataRow allow in ADTable.Rows)
                        {
                            if (allow["NonPayItem"].ToString().Trim() == "")
                            {
                                // Labels use the setup parameter when it is not blank, as in the
                                // per-group table, so both tables name non-payroll items alike.
                                allow["NonPayItem"] = (Base_Obj.LoadSetupParam(localDr["PAYCODE"].ToString().Trim(), WebEnum.SetupParamType.ePayroll.ToString()).ToString().Trim() == "" ?
                                                        localDr["DESC"].ToString().Trim() : Base_Obj.LoadSetupParam(localDr["PAYCODE"].ToString().Trim(), WebEnum.SetupParamType.ePayroll.ToString()).ToString().Trim());
                                
                                allow["Amount3"] = localDr["AMT_EE"].ToString().Trim();
                                intChkNPItem = 1;
                                break;
                            }
                            else if (allow["NonPayItem"].ToString().Trim() == (Base_Obj.LoadSetupParam(localDr["PAYCODE"].ToString().Trim(), WebEnum.SetupParamType.ePayroll.ToString()).ToString().Trim() == "" ?
                                                        localDr["DESC"].ToString().Trim() : Base_Obj.LoadSetupParam(localDr["PAYCODE"].ToString().Trim(), WebEnum.SetupParamType.ePayroll.ToString()).ToString().Trim()))
                            {
                                allow["Amount3"] = (double.Parse(allow["Amount3"].ToString()) + double.Parse(localDr["AMT_EE"].ToString().Trim()));
                                intChkNPItem = 1;
                                break;
                            }
                        }
                        if (intChkNPItem == 0)
                        {
                            dr = ADTable.NewRow();
                            dr["NonPayItem"] = (Base_Obj.LoadSetupParam(localDr["PAYCODE"].ToString().Trim(), WebEnum.SetupParamType.ePayroll.ToString()).ToString().Trim() == "" ?
                                                        localDr["DESC"].ToString().Trim() : Base_Obj.LoadSetupParam(localDr["PAYCODE"].ToString().Trim(), WebEnum.SetupParamType.ePayroll.ToString()).ToString().Trim());
                            dr["Amount3"] = localDr["AMT_EE"].ToString().Trim();

                            ADTable.Rows.Add(dr);
                        }

                    }
                }
            }
            // Reaching here means every query succeeded; each failure path throws instead of
            // returning false.
            return true;
        }
    }
}
