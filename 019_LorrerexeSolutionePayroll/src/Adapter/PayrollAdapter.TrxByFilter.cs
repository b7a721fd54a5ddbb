using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.Solution.Shared;
using System.Linq;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayrollAdapter
    {
        #region "OpenTrxTableByFilter"
        /// <summary>
        /// <para>Description            :Open Transactions Data with filter</para>
        /// </summary>
        /// <param name="sTableName"></param>
        /// <param name="sFilterField"></param>
        /// <param name="sFilterValue"></param>
        /// <returns></returns>
        public bool OpenTrxTableByFilter(ref DbConnect DbConn, bool bWithTrans, PayrollProfileItem itemPayroll, string sTableName, string sTotalTableName, string sADTableName, string sCampanyTotalTable, string sADTotalTable, string ZeroEMP)
        {
			// Holds the wage paycodes to leave out of the allowance queries below. It is spliced
			// directly in front of 'ANLV_CUR' inside each NOT IN (...), so it must be either empty
			// or a run of quoted codes ending with a comma. For example 'A','B', gives NOT IN
			// ('A','B','ANLV_CUR',...).
			sPaycode_Wages = GetExcludePaycode_Wages(bWithTrans, ref DbConn);
			#region calculation Multi Currency
            // Stored on the instance for other members of this partial class. This method never
            // reads isMultiCurrency again and branches on currOption instead.
            isMultiCurrency = EPayrollSession.sMultiCurrency.Trim().ToLower() == "multi";
            // The as-cast yields null when the session has no "Param3" entry or holds another
            // type. In that case currOption stays empty, and each of the three transaction queries
            // takes the MultiCurrencyHelper path instead of the converted-amount path.
            Dictionary<string, object> param = HttpContext.Current.Session["Param3"] as Dictionary<string, object>;
            string currOption = string.Empty;
            // Only the exact trimmed value "L" changes behaviour below, by making the queries read
            // the CV_ amount columns. Any other value, including a missing key, falls through to
            // MultiCurrencyHelper.OpenTable.
            if (param != null && param.ContainsKey("MultiCurrency")) currOption = param["MultiCurrency"].ToString().Trim();
			#endregion
			
            // An error message already on the connection, for example one left by the paycode
            // lookup just above, stops the report before any query is built.
            if (DbConn.ErrMsg != "")
                throw new Exception(DbConn.ErrMsg);

            #region[calculation Multi Currency]
            string sqlstr = string.Empty;
            // Builds the per-employee transaction query in its "NOGB" form. The loops below read
            // these columns from its result: EMPCODE, TRANSTYPE, DESC, PAYCODE, DAY, HOUR,
            // WorkingDay, WorkingHour, NPL_Freq, ALLOW_FREQ, DEDUCT_FREQ, AMT_EE, AMT_ER,
            // EARNING_ID, PAYCODE_SORT and, for Singapore rest-day rows, SORTING. A column missing
            // from the result makes the indexer throw.
            sqlstr = getGBTempSQL(itemPayroll, ZeroEMP, "NOGB");
			// This is a plain text replace, so every occurrence of P_HTRX in the SQL, column
			// qualifiers included, is redirected to P_HTRX_TEMP in one step.
			if(IsNewMethod) sqlstr = sqlstr.Replace("P_HTRX", "P_HTRX_TEMP");
            bool bo;
            if (currOption == "L")
            {
                // Replacing AMT_EE before AMT_ER is order-safe, because the new text CV_AMT_EE
                // does not contain AMT_ER. The replace is purely textual, so every alias or
                // expression containing these names is rewritten too. That is why the result
                // columns come back as CV_AMT_EE and CV_AMT_ER and have to be renamed below.
                sqlstr = sqlstr.Replace("AMT_EE", "CV_AMT_EE");
                sqlstr = sqlstr.Replace("AMT_ER", "CV_AMT_ER");
                bo = DbConn.OpenTable(sqlstr, bWithTrans, "Temp");
                // ErrMsg is kept for the caller. A failed open is only acted on by the check after
                // the if/else, which throws.
                ErrMsg = (!bo) ? DbConn.ErrMsg : "";
                // Renaming the converted columns back to AMT_EE and AMT_ER lets every later step
                // read the same names, whichever currency branch ran. With zero rows the rename is
                // skipped, which is harmless because the row loops below only run when rows exist.
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                {
                    //set back the CV
                    DbConn.dbDataSet.Tables["Temp"].Columns["CV_AMT_EE"].ColumnName = "AMT_EE";
                    DbConn.dbDataSet.Tables["Temp"].Columns["CV_AMT_ER"].ColumnName = "AMT_ER";
                }
            }
            else
            {
                // For any option other than "L", the query text is passed unchanged to
                // MultiCurrencyHelper.OpenTable, asking it to load the result under the same
                // "Temp" name that the rest of the method reads.
                bo = MultiCurrencyHelper.OpenTable(DbConn, sqlstr, bWithTrans, "Temp");
            }
            if (!bo)
            {
                // Either branch ends here on failure: the connection's message is copied to ErrMsg
                // and thrown. Nothing has been added to the dataset by this method at this point.
                ErrMsg = DbConn.ErrMsg;
                throw new Exception(DbConn.ErrMsg);
            }
            #endregion

            #region data conversion

            // prepare datatable with earning and descriptions
            DataTable dt = new DataTable(sTableName);
            // Earnings-side columns come first: EMPCODE, the day and hour counts, and EARNING with
            // its amount in AMOUNT1. DEDUCTION, AMOUNT2 and NETPAY stay empty here and are filled
            // by the second pass, so one row can carry one earning and one deduction side by side.
            // Columns added without a type are strings, so AMT_EE and AMT_ER are held as text and
            // turned back into decimals with Convert.ToDecimal whenever rows are merged.
            dt.Columns.Add("EMPCODE", typeof(string));
            dt.Columns.Add("DAY", typeof(decimal));
            dt.Columns.Add("WorkingDay", typeof(decimal));
            dt.Columns.Add("WorkingHour", typeof(decimal));
            dt.Columns.Add("HOURS", typeof(decimal));
            dt.Columns.Add("EARNING");
            dt.Columns.Add("ALLOW_FREQ");
            dt.Columns.Add("AMOUNT1", typeof(decimal));
            dt.Columns.Add("DEDUCTION");
            dt.Columns.Add("DEDUCT_FREQ");
            dt.Columns.Add("NPL_Freq");
            dt.Columns.Add("AMOUNT2", typeof(decimal));
            dt.Columns.Add("NETPAY", typeof(decimal));
            // ID receives one of the small integer constants declared before the row loop.
            // Singapore rest-day rows take the query's SORTING value instead.
            dt.Columns.Add("ID", typeof(int));
            dt.Columns.Add("INTSORT");
            dt.Columns.Add("PAYCODE_SORT");
            dt.Columns.Add("TRANSTYPE");
            dt.Columns.Add("AMT_EE");
            dt.Columns.Add("AMT_ER");
            // EARNING_ID is part of the primary key below. Two transactions with the same earning
            // label but different EARNING_ID values therefore stay on separate lines.
            dt.Columns.Add("EARNING_ID");

            dt.Rows.Clear();

            // The merge logic relies on the key EMPCODE + EARNING + EARNING_ID. Adding a second
            // row with the same key would throw a ConstraintException, which is why every insert
            // below first looks for an existing row and adds into it instead. Key columns also
            // refuse DBNull, so each inserted row sets all three. The CPF wage step later uses
            // Rows.Find on this key.
            dt.PrimaryKey = new System.Data.DataColumn[] { dt.Columns["EMPCODE"], dt.Columns["EARNING"], dt.Columns["EARNING_ID"] };
            DataTable dt2 = new DataTable();
            // Clone copies the schema, including the table name and key, but no rows. If the
            // transaction query returns nothing, this empty clone is the table added to the
            // dataset after the loops, so the report still finds a table with the expected
            // columns.
            dt2 = dt.Clone();
            dt2.Rows.Clear();

            // A scratch row reused for every insert. It is always reassigned from NewRow or
            // Rows.Find before use.
            DataRow drNew = null;
            DataRow[] drTemp;

            // All earnings, CPF wage and deduction work happens inside this block. When there are
            // no transactions, the "YTD" query is not run either.
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
            {
                // These values are written to the ID column of each earnings row. For example, a
                // positive GROSS_WAGE line gets ID 2 and an overtime line gets ID 9.
                int BASIC = 0, DAY = 1, GROSSWAGE = 2, CPFWAGE = 3, CPFEMP = 4, SDF = 5, CPFOW = 6, CPFAW = 7, AWPAID = 8, OT = 9, NPL = 10, FWL = 12;

                // Annual-leave balance lines get 99, larger than any other constant here.
                int ANLV_BAL = 99; 
                // First pass. Each transaction row becomes at most a few earnings-side rows of dt,
                // and repeats of the same key are merged by summing their numbers.
                foreach (DataRow rw in DbConn.dbDataSet.Tables["Temp"].Rows)
                {

                    // A fresh holder per row, so Earning, Sort and AmtEE never carry over from the
                    // previous transaction. Its Hour property is not assigned in this method, so
                    // the branches that copy item.Hour into HOURS store the holder's own initial
                    // value.
                    PayrollProfileItem item = new PayrollProfileItem();
                    string sEMPNO = rw["EMPCODE"].ToString().Trim();
                    // Called with the "Temp" table name and this row's employee code. Its return
                    // value is not used here.
                    CheckIsEmptyData(DbConn, "Temp", "EMPCODE", sEMPNO);

                    string sType = rw["TRANSTYPE"].ToString().Trim();

                    // This label drives all branching. For ALLOW rows with a non-blank DESC it
                    // comes from DESC, otherwise from PAYCODE, and GetDesc maps the chosen text.
                    // For example, a BASIC paycode row of any other type is tested as
                    // GetDesc("BASIC"), while an allowance row with DESC "Meal" is tested as
                    // GetDesc("Meal").
                    string sDesc = GetDesc((rw["DESC"].ToString().Trim() == "" || sType != "ALLOW") ? rw["PAYCODE"].ToString().Trim() : rw["DESC"].ToString().Trim());

                    // Blank values count as zero. A non-blank value that is not a number makes
                    // Convert.ToDecimal throw, which aborts the whole report.
                    decimal d_DAY = (rw["DAY"].ToString().Trim() == "" ? decimal.Zero : Convert.ToDecimal(rw["DAY"].ToString().Trim()));
                    decimal d_HOUR = (rw["HOUR"].ToString().Trim() == "" ? decimal.Zero : Convert.ToDecimal(rw["HOUR"].ToString().Trim()));

                    // WorkingDay and WorkingHour are taken only from rows whose raw PAYCODE is
                    // BASIC and are zero on every other row. When rows are merged by key,
                    // working-day totals are therefore not built up from unrelated lines.
                    decimal DAY_BASIC = (rw["PAYCODE"].ToString().Trim() == "BASIC" ? (rw["WorkingDay"].ToString().Trim() == "" ? decimal.Zero : Convert.ToDecimal(rw["WorkingDay"].ToString().Trim())) : 0);

                    decimal DAY_BASIC_HOUR = (rw["PAYCODE"].ToString().Trim() == "BASIC" ? (rw["WorkingHour"].ToString().Trim() == "" ? decimal.Zero : Convert.ToDecimal(rw["WorkingHour"].ToString().Trim())) : 0);

                    // Frequency texts are kept as strings, with blank becoming "0". The deduction
                    // pass later parses NPL_Freq and expects either "0" or a number wrapped as "(n
                    // Day)" or "(n Hour)".
                    string NPL_Freq = (rw["NPL_Freq"].ToString().Trim() == "" ? "0" : rw["NPL_Freq"].ToString().Trim());

                    string ALLOW_FREQ = (rw["ALLOW_FREQ"].ToString().Trim() == "" ? "0" : rw["ALLOW_FREQ"].ToString().Trim());

                    string DEDUCT_FREQ = (rw["DEDUCT_FREQ"].ToString().Trim() == "" ? "0" : rw["DEDUCT_FREQ"].ToString().Trim());

                    // decimal.Parse follows the current culture, and blank amounts are zero. The
                    // sign of the employee-side AMT_EE decides earning versus deduction; the
                    // employer-side AMT_ER feeds the employer contribution lines.
                    decimal DAY_AMT_EE = rw["AMT_EE"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(rw["AMT_EE"].ToString().Trim());

                    decimal DAY_AMT_ER = rw["AMT_ER"].ToString().Trim() == "" ? decimal.Zero : decimal.Parse(rw["AMT_ER"].ToString().Trim());

                    // Stored on every row as the third key part. Blank ids are allowed, so all
                    // lines of one label with a blank id merge into one row.
                    string sEARNING_ID = rw["EARNING_ID"].ToString().Trim();

                    string sPAYCODE_SORT = rw["PAYCODE_SORT"].ToString().Trim();

                    // Descriptors in this list never produce an earnings row in this pass. Unlike
                    // the second pass's list, this one omits GROSS_WAGE and CPF_WAGE, because
                    // those two are shown as earnings only.
                    if (sDesc == "VOLCPF" || sDesc == "HOURLY_RATE" || sDesc == "NPL_AMT" || sDesc == "ABSENT_AMT" || sDesc == "BASICNVC" || sDesc == "TOTAL_ALLOWANCE" || sDesc == "TOTAL_DEDUCTION" || sDesc == "TOTAL_CPF" || sDesc == "LATENESS_AMT" || sDesc == "ANLV_YTD" || sDesc == "TOTAL_NPL" || sDesc == "DAILY_RATE" || sDesc == "OTAMT" || sDesc == "BANKAMT" || sDesc == "CASHAMT" || sDesc == "CHEQAMT"  || sDesc == "SHIFTAMT"  || sDesc == "SICKLV_YTD"  || sDesc == "ANLV_YTD" || sDesc == "NVC")
                    {
                        //skip
                    }
                    else
                    {
                        //skip if sDesc == basic, sdf, cpfemp, netpay
                        if (sDesc != "BASIC" && sDesc != "SDF" && sDesc != "CPFEMP" && sDesc != "NETT_WAGE" && sDesc != "FWL" && sDesc != "ANLV_BAL" && sDesc != "JKN" && sDesc != "JMP")
                        {
                            // Positive employee amounts become earnings lines. Zero or negative
                            // amounts go to the else branch, which keeps only a non-zero CPF_WAGE
                            // and a GROSS_WAGE of zero or below. Other negative lines are left for
                            // the deduction pass.
                            if (DAY_AMT_EE > decimal.Zero)
                            {
                                item.AmtEE = DAY_AMT_EE;
                                if (sDesc == "GROSS_WAGE")
                                {
                                    // GROSS_WAGE is shown under the fixed label "Gross Salary"
                                    // with ID 2, so all gross lines of an employee with the same
                                    // EARNING_ID merge into one row.
                                    item.Earning = "Gross Salary";
                                    item.Descr = item.Earning;
                                    item.Sort = GROSSWAGE;
                                }
                                else if (sDesc == "CPF_WAGE")
                                {
                                    // itemPayroll.Country chooses between the two labels; both get
                                    // ID 3.
                                    item.Earning = (itemPayroll.Country == "INDONESIA" ? "Taxable Income" : "CPF Wage");
                                    item.Descr = item.Earning;
                                    item.Sort = CPFWAGE;
                                }
                                else if (sDesc.Length > 2 && sDesc.Substring(0, 2) == "OT")
                                {
                                    item.Earning = sDesc;

                                    item.Descr = item.Earning;
                                    item.Sort = OT;
                                }
                                else if (sDesc.Length > 3 && sDesc.Substring(0, 3) == "NPL")
                                {
                                    item.Earning = sDesc;
                                    item.Descr = item.Earning;
                                    item.Sort = NPL;
                                }
								else
                                {
									// Singapore rest-day rows use the raw DESC text as label and
									// SORTING as ID. Everything else turns underscores into
									// spaces, so "MEAL_ALLOW" becomes "MEAL ALLOW" with ID 1. The
									// country here comes from EPayrollSession, not from
									// itemPayroll.
									item.Earning = ((sType == "RESTDAY" && Lorrerex.eSolution.ePayroll.EPayrollSession.Country == "SINGAPORE") ? rw["DESC"].ToString().Trim() : sDesc.Replace("_", " "));
                                    item.Descr = item.Earning;
                                    item.Sort = DAY;
                                }

                                // This row sets ALLOW_FREQ but not DEDUCT_FREQ. AMOUNT1 and AMT_EE
                                // both receive the positive employee amount.
                                drNew = dt.NewRow();
                                drNew["EMPCODE"] = sEMPNO;
                                drNew["HOURS"] = d_HOUR;
                                drNew["DAY"] = d_DAY;
                                drNew["WorkingDay"] = DAY_BASIC;
                                drNew["WorkingHour"] = DAY_BASIC_HOUR;
                                drNew["ALLOW_FREQ"] = ALLOW_FREQ;
                                drNew["NPL_Freq"] = NPL_Freq;
                                drNew["EARNING"] = item.Earning;
                                drNew["AMOUNT1"] = item.AmtEE;
                                // For a Singapore rest-day row, Convert.ToInt32 throws if SORTING
                                // is blank or not an integer.
                                drNew["ID"] = (sType == "RESTDAY" && Lorrerex.eSolution.ePayroll.EPayrollSession.Country == "SINGAPORE") ? Convert.ToInt32(rw["SORTING"].ToString().Trim()) : item.Sort;
                                drNew["PAYCODE_SORT"] = sPAYCODE_SORT;
                                drNew["TRANSTYPE"] = sType;
                                drNew["AMT_EE"] = DAY_AMT_EE;
                                drNew["AMT_ER"] = DAY_AMT_ER;
                                drNew["EARNING_ID"] = sEARNING_ID;

								// Looks for a row with the same key. Quotes in EARNING and
								// EARNING_ID are doubled so the filter expression parses. Because
								// the three columns form the primary key, at most one row can
								// match.
								drTemp = dt.Select("EMPCODE='" + drNew["EMPCODE"] + "' AND EARNING='" + drNew["EARNING"].ToString().Trim().Replace("'", "''")
													 + "' AND EARNING_ID='" + drNew["EARNING_ID"].ToString().Trim().Replace("'", "''")
													 + "'");

                                // A new key is simply added. For an existing key, HOURS, DAY,
                                // WorkingDay, WorkingHour, AMOUNT1, AMT_EE and AMT_ER are added
                                // into the stored row, while ID, PAYCODE_SORT, TRANSTYPE and the
                                // frequency texts keep their first values. For example, two MEAL
                                // ALLOW lines of 50 and 30 with the same EARNING_ID end as one row
                                // with AMOUNT1 80.
                                if (drTemp.Count() == 0)
                                    dt.Rows.Add(drNew);
                                else
                                {
                                    //Add into exists
                                    foreach(DataRow drnnn in drTemp)
                                    {
                                        drnnn["HOURS"] = Convert.ToDecimal(drnnn["HOURS"]) + Convert.ToDecimal(drNew["HOURS"]);
                                        drnnn["DAY"] = Convert.ToDecimal(drnnn["DAY"]) + Convert.ToDecimal(drNew["DAY"]);
                                        drnnn["WorkingDay"] = Convert.ToDecimal(drnnn["WorkingDay"]) + Convert.ToDecimal(drNew["WorkingDay"]);
                                        drnnn["WorkingHour"] = Convert.ToDecimal(drnnn["WorkingHour"]) + Convert.ToDecimal(drNew["WorkingHour"]);
                                        drnnn["AMOUNT1"] = Convert.ToDecimal(drnnn["AMOUNT1"]) + Convert.ToDecimal(drNew["AMOUNT1"]);
                                        drnnn["AMT_EE"] = Convert.ToDecimal(drnnn["AMT_EE"]) + Convert.ToDecimal(drNew["AMT_EE"]);
                                        drnnn["AMT_ER"] = Convert.ToDecimal(drnnn["AMT_ER"]) + Convert.ToDecimal(drNew["AMT_ER"]);
                                    }
									// Resets the RowState of every row in dt to Unchanged; the
									// summed values stay as written.
									dt.AcceptChanges();
                                }
                            }
                            else
                            {
                                // Zero or negative employee amount. Only the two wage totals are
                                // considered in this branch.
                                item.AmtEE = DAY_AMT_EE;
                                if (sDesc == "GROSS_WAGE")
                                {
                                    item.Earning = "Gross Salary";
                                    item.Descr = item.Earning;
                                    item.Sort = GROSSWAGE;
                                }
                                // A separate if rather than else-if. The two labels cannot both
                                // match, so the result is the same.
                                if (sDesc == "CPF_WAGE")
                                {
                                    item.Earning = (itemPayroll.Country == "INDONESIA" ? "Taxable Income" : "CPF Wage");
                                    item.Descr = item.Earning;
                                    item.Sort = CPFWAGE;
                                }

                                // CPF_WAGE is kept for any non-zero amount, so a negative CPF wage
                                // still gets a line, while a zero CPF wage gets none. Unlike the
                                // positive branch, this row stores DEDUCT_FREQ and leaves
                                // ALLOW_FREQ empty.
                                if (item.AmtEE != decimal.Zero && sDesc == "CPF_WAGE")
                                {
                                    drNew = dt.NewRow();
                                    drNew["EMPCODE"] = sEMPNO;
                                    drNew["HOURS"] = d_HOUR;
                                    drNew["DAY"] = d_DAY;
                                    drNew["WorkingDay"] = DAY_BASIC;
                                    drNew["WorkingHour"] = DAY_BASIC_HOUR;
                                    drNew["NPL_Freq"] = NPL_Freq;
                                    drNew["DEDUCT_FREQ"] = DEDUCT_FREQ;
                                    drNew["EARNING"] = item.Earning;
                                    drNew["AMOUNT1"] = item.AmtEE;
                                    drNew["ID"] = item.Sort;
                                    drNew["PAYCODE_SORT"] = sPAYCODE_SORT;
                                    drNew["TRANSTYPE"] = sType;
                                    drNew["AMT_EE"] = DAY_AMT_EE;
                                    drNew["AMT_ER"] = DAY_AMT_ER;
                                    drNew["EARNING_ID"] = sEARNING_ID;
									
									// Same key lookup and merge as in the positive branch, so
									// repeated CPF wage lines of one employee and EARNING_ID are
									// summed.
									drTemp = dt.Select("EMPCODE='" + drNew["EMPCODE"] + "' AND EARNING='" + drNew["EARNING"].ToString().Trim().Replace("'", "''")
														 + "' AND EARNING_ID='" + drNew["EARNING_ID"].ToString().Trim().Replace("'", "''")
														 + "'");

									if (drTemp.Count() == 0)
										dt.Rows.Add(drNew);
									else
									{
										//Add into exists
										foreach(DataRow drnnn in drTemp)
										{
											drnnn["HOURS"] = Convert.ToDecimal(drnnn["HOURS"]) + Convert.ToDecimal(drNew["HOURS"]);
											drnnn["DAY"] = Convert.ToDecimal(drnnn["DAY"]) + Convert.ToDecimal(drNew["DAY"]);
											drnnn["WorkingDay"] = Convert.ToDecimal(drnnn["WorkingDay"]) + Convert.ToDecimal(drNew["WorkingDay"]);
											drnnn["WorkingHour"] = Convert.ToDecimal(drnnn["WorkingHour"]) + Convert.ToDecimal(drNew["WorkingHour"]);
											drnnn["AMOUNT1"] = Convert.ToDecimal(drnnn["AMOUNT1"]) + Convert.ToDecimal(drNew["AMOUNT1"]);
											drnnn["AMT_EE"] = Convert.ToDecimal(drnnn["AMT_EE"]) + Convert.ToDecimal(drNew["AMT_EE"]);
											drnnn["AMT_ER"] = Convert.ToDecimal(drnnn["AMT_ER"]) + Convert.ToDecimal(drNew["AMT_ER"]);
										}
										dt.AcceptChanges();
									}
                                }
                                else if (item.AmtEE <= decimal.Zero && sDesc == "GROSS_WAGE")
                                {
                                    drNew = dt.NewRow();
                                    drNew["EMPCODE"] = sEMPNO;
                                    drNew["HOURS"] = d_HOUR;
                                    drNew["DAY"] = d_DAY;
                                    drNew["WorkingDay"] = DAY_BASIC;
                                    drNew["WorkingHour"] = DAY_BASIC_HOUR;
                                    drNew["NPL_Freq"] = NPL_Freq;
                                    drNew["DEDUCT_FREQ"] = DEDUCT_FREQ;
                                    drNew["EARNING"] = item.Earning;
                                    drNew["AMOUNT1"] = item.AmtEE;
                                    drNew["ID"] = item.Sort;
                                    drNew["PAYCODE_SORT"] = sPAYCODE_SORT;
                                    drNew["TRANSTYPE"] = sType;
                                    drNew["AMT_EE"] = DAY_AMT_EE;
                                    drNew["AMT_ER"] = DAY_AMT_ER;
                                    drNew["EARNING_ID"] = sEARNING_ID;

									drTemp = dt.Select("EMPCODE='" + drNew["EMPCODE"] + "' AND EARNING='" + drNew["EARNING"].ToString().Trim().Replace("'", "''")
														 + "' AND EARNING_ID='" + drNew["EARNING_ID"].ToString().Trim().Replace("'", "''")
														 + "'");

									if (drTemp.Count() == 0)
										dt.Rows.Add(drNew);
									else
									{
										//Add into exists
										foreach(DataRow drnnn in drTemp)
										{
											drnnn["HOURS"] = Convert.ToDecimal(drnnn["HOURS"]) + Convert.ToDecimal(drNew["HOURS"]);
											drnnn["DAY"] = Convert.ToDecimal(drnnn["DAY"]) + Convert.ToDecimal(drNew["DAY"]);
											drnnn["WorkingDay"] = Convert.ToDecimal(drnnn["WorkingDay"]) + Convert.ToDecimal(drNew["WorkingDay"]);
											drnnn["WorkingHour"] = Convert.ToDecimal(drnnn["WorkingHour"]) + Convert.ToDecimal(drNew["WorkingHour"]);
											drnnn["AMOUNT1"] = Convert.ToDecimal(drnnn["AMOUNT1"]) + Convert.ToDecimal(drNew["AMOUNT1"]);
											drnnn["AMT_EE"] = Convert.ToDecimal(drnnn["AMT_EE"]) + Convert.ToDecimal(drNew["AMT_EE"]);
											drnnn["AMT_ER"] = Convert.ToDecimal(drnnn["AMT_ER"]) + Convert.ToDecimal(drNew["AMT_ER"]);
										}
										dt.AcceptChanges();
									}
                                }
                            }

                        }

                        // BASIC is kept out of the generic branch and handled here. Only a
                        // positive amount yields a "Basic Salary" line with ID 0; a zero or
                        // negative basic produces no line.
                        if (sDesc == "BASIC" && DAY_AMT_EE > decimal.Zero)
                        {
                            item.Earning = "Basic Salary";
                            item.Descr = item.Earning;
                            item.AmtEE = DAY_AMT_EE;
                            item.Sort = BASIC;

                            drNew = dt.NewRow();
                            drNew["EMPCODE"] = sEMPNO;
                            drNew["HOURS"] = d_HOUR;
                            drNew["DAY"] = d_DAY;
                            drNew["WorkingDay"] = DAY_BASIC;
                            drNew["WorkingHour"] = DAY_BASIC_HOUR;
                            drNew["NPL_Freq"] = NPL_Freq;
                            drNew["EARNING"] = item.Earning;
                            drNew["AMOUNT1"] = item.AmtEE;
                            drNew["ID"] = item.Sort;
                            drNew["PAYCODE_SORT"] = sPAYCODE_SORT;
                            drNew["TRANSTYPE"] = sType;
                            drNew["AMT_EE"] = DAY_AMT_EE;
                            drNew["AMT_ER"] = DAY_AMT_ER;
                            drNew["EARNING_ID"] = sEARNING_ID;

							// Merged as above, so several BASIC transactions for one employee and
							// EARNING_ID add into one row.
							drTemp = dt.Select("EMPCODE='" + drNew["EMPCODE"] + "' AND EARNING='" + drNew["EARNING"].ToString().Trim().Replace("'", "''")
												 + "' AND EARNING_ID='" + drNew["EARNING_ID"].ToString().Trim().Replace("'", "''")
												 + "'");

							if (drTemp.Count() == 0)
								dt.Rows.Add(drNew);
							else
							{
								//Add into exists
								foreach(DataRow drnnn in drTemp)
								{
									drnnn["HOURS"] = Convert.ToDecimal(drnnn["HOURS"]) + Convert.ToDecimal(drNew["HOURS"]);
									drnnn["DAY"] = Convert.ToDecimal(drnnn["DAY"]) + Convert.ToDecimal(drNew["DAY"]);
									drnnn["WorkingDay"] = Convert.ToDecimal(drnnn["WorkingDay"]) + Convert.ToDecimal(drNew["WorkingDay"]);
									drnnn["WorkingHour"] = Convert.ToDecimal(drnnn["WorkingHour"]) + Convert.ToDecimal(drNew["WorkingHour"]);
									drnnn["AMOUNT1"] = Convert.ToDecimal(drnnn["AMOUNT1"]) + Convert.ToDecimal(drNew["AMOUNT1"]);
									drnnn["AMT_EE"] = Convert.ToDecimal(drnnn["AMT_EE"]) + Convert.ToDecimal(drNew["AMT_EE"]);
									drnnn["AMT_ER"] = Convert.ToDecimal(drnnn["AMT_ER"]) + Convert.ToDecimal(drNew["AMT_ER"]);
								}
								dt.AcceptChanges();
							}
                        }

                        // SDF is taken from the employer side: AMOUNT1 receives AMT_ER, not
                        // AMT_EE, and any non-zero value, negatives included, creates a line. For
                        // Indonesia the label is replaced; elsewhere it stays "SDF".
                        if (sDesc == "SDF" && DAY_AMT_ER != decimal.Zero)
                        {
                            item.Earning = itemPayroll.Country == "INDONESIA" ? "Jaminan kesihatan JST" : sDesc;
                            item.Descr = item.Earning;
                            item.AmtEE = DAY_AMT_ER;
                            item.Sort = SDF;


                            drNew = dt.NewRow();
                            drNew["EMPCODE"] = sEMPNO;
                            // HOURS comes from item.Hour here rather than from the row's HOUR
                            // value, as in the other employer and balance lines below.
                            drNew["HOURS"] = item.Hour;
                            drNew["DAY"] = d_DAY;
                            drNew["WorkingDay"] = DAY_BASIC;
                            drNew["WorkingHour"] = DAY_BASIC_HOUR;
                            drNew["NPL_Freq"] = NPL_Freq;
                            drNew["EARNING"] = item.Earning;
                            drNew["AMOUNT1"] = item.AmtEE;
                            drNew["ID"] = item.Sort;
                            drNew["PAYCODE_SORT"] = sPAYCODE_SORT;
                            drNew["TRANSTYPE"] = sType;
                            drNew["AMT_EE"] = DAY_AMT_EE;
                            drNew["AMT_ER"] = DAY_AMT_ER;
                            drNew["EARNING_ID"] = sEARNING_ID;


							drTemp = dt.Select("EMPCODE='" + drNew["EMPCODE"] + "' AND EARNING='" + drNew["EARNING"].ToString().Trim().Replace("'", "''")
												 + "' AND EARNING_ID='" + drNew["EARNING_ID"].ToString().Trim().Replace("'", "''")
												 + "'");

							if (drTemp.Count() == 0)
								dt.Rows.Add(drNew);
							else
							{
								//Add into exists
								foreach(DataRow drnnn in drTemp)
								{
									drnnn["HOURS"] = Convert.ToDecimal(drnnn["HOURS"]) + Convert.ToDecimal(drNew["HOURS"]);
									drnnn["DAY"] = Convert.ToDecimal(drnnn["DAY"]) + Convert.ToDecimal(drNew["DAY"]);
									drnnn["WorkingDay"] = Convert.ToDecimal(drnnn["WorkingDay"]) + Convert.ToDecimal(drNew["WorkingDay"]);
									drnnn["WorkingHour"] = Convert.ToDecimal(drnnn["WorkingHour"]) + Convert.ToDecimal(drNew["WorkingHour"]);
									drnnn["AMOUNT1"] = Convert.ToDecimal(drnnn["AMOUNT1"]) + Convert.ToDecimal(drNew["AMOUNT1"]);
									drnnn["AMT_EE"] = Convert.ToDecimal(drnnn["AMT_EE"]) + Convert.ToDecimal(drNew["AMT_EE"]);
									drnnn["AMT_ER"] = Convert.ToDecimal(drnnn["AMT_ER"]) + Convert.ToDecimal(drNew["AMT_ER"]);
								}
								dt.AcceptChanges();
							}
                        }

                        // Annual-leave balance lines use the employee amount, non-zero of either
                        // sign, with ID 99. One specific Customize_Company code selects a
                        // different fixed label; every other setting uses "MSO".
                        if (sDesc == "ANLV_BAL" && DAY_AMT_EE != decimal.Zero)
                        {
                            if (Lorrerex.eSolution.ePayroll.EPayrollSession.Customize_Company == "STE")
                                item.Earning = "TAL Medisave";
                            else
                                item.Earning = "MSO";
                            item.Descr = item.Earning;
                            item.AmtEE = DAY_AMT_EE;
                            item.Sort = ANLV_BAL;

                            drNew = dt.NewRow();
                            drNew["EMPCODE"] = sEMPNO;
                            drNew["HOURS"] = item.Hour;
                            drNew["DAY"] = d_DAY;
                            drNew["WorkingDay"] = DAY_BASIC;
                            drNew["WorkingHour"] = DAY_BASIC_HOUR;
                            drNew["NPL_Freq"] = NPL_Freq;
                            drNew["EARNING"] = item.Earning;
                            drNew["AMOUNT1"] = item.AmtEE;
                            drNew["ID"] = item.Sort;
                            drNew["PAYCODE_SORT"] = sPAYCODE_SORT;
                            drNew["TRANSTYPE"] = sType;
                            drNew["AMT_EE"] = DAY_AMT_EE;
                            drNew["AMT_ER"] = DAY_AMT_ER;
                            drNew["EARNING_ID"] = sEARNING_ID;


							drTemp = dt.Select("EMPCODE='" + drNew["EMPCODE"] + "' AND EARNING='" + drNew["EARNING"].ToString().Trim().Replace("'", "''")
												 + "' AND EARNING_ID='" + drNew["EARNING_ID"].ToString().Trim().Replace("'", "''")
												 + "'");

							if (drTemp.Count() == 0)
								dt.Rows.Add(drNew);
							else
							{
								//Add into exists
								foreach(DataRow drnnn in drTemp)
								{
									drnnn["HOURS"] = Convert.ToDecimal(drnnn["HOURS"]) + Convert.ToDecimal(drNew["HOURS"]);
									drnnn["DAY"] = Convert.ToDecimal(drnnn["DAY"]) + Convert.ToDecimal(drNew["DAY"]);
									drnnn["WorkingDay"] = Convert.ToDecimal(drnnn["WorkingDay"]) + Convert.ToDecimal(drNew["WorkingDay"]);
									drnnn["WorkingHour"] = Convert.ToDecimal(drnnn["WorkingHour"]) + Convert.ToDecimal(drNew["WorkingHour"]);
									drnnn["AMOUNT1"] = Convert.ToDecimal(drnnn["AMOUNT1"]) + Convert.ToDecimal(drNew["AMOUNT1"]);
									drnnn["AMT_EE"] = Convert.ToDecimal(drnnn["AMT_EE"]) + Convert.ToDecimal(drNew["AMT_EE"]);
									drnnn["AMT_ER"] = Convert.ToDecimal(drnnn["AMT_ER"]) + Convert.ToDecimal(drNew["AMT_ER"]);
								}
								dt.AcceptChanges();
							}
                        }

						// FWL uses the employee amount, non-zero of either sign, with ID 12. For
						// Indonesia the label is swapped.
						if (sDesc == "FWL" && DAY_AMT_EE != decimal.Zero)
                        {
                            item.Earning = itemPayroll.Country == "INDONESIA" ? "Function" : sDesc;
                            item.Descr = item.Earning;
                            item.AmtEE = DAY_AMT_EE;
                            item.Sort = FWL;

                            drNew = dt.NewRow();
                            drNew["EMPCODE"] = sEMPNO;
                            drNew["HOURS"] = item.Hour;
                            drNew["DAY"] = d_DAY;
                            drNew["WorkingDay"] = DAY_BASIC;
                            drNew["WorkingHour"] = DAY_BASIC_HOUR;
                            drNew["NPL_Freq"] = NPL_Freq;
                            drNew["EARNING"] = item.Earning;
                            drNew["AMOUNT1"] = item.AmtEE;
                            drNew["ID"] = item.Sort;
                            drNew["PAYCODE_SORT"] = sPAYCODE_SORT;
                            drNew["TRANSTYPE"] = sType;
                            drNew["AMT_EE"] = DAY_AMT_EE;
                            drNew["AMT_ER"] = DAY_AMT_ER;
                            drNew["EARNING_ID"] = sEARNING_ID;

							drTemp = dt.Select("EMPCODE='" + drNew["EMPCODE"] + "' AND EARNING='" + drNew["EARNING"].ToString().Trim().Replace("'", "''")
												 + "' AND EARNING_ID='" + drNew["EARNING_ID"].ToString().Trim().Replace("'", "''")
												 + "'");

							if (drTemp.Count() == 0)
								dt.Rows.Add(drNew);
							else
							{
								//Add into exists
								foreach(DataRow drnnn in drTemp)
								{
									drnnn["HOURS"] = Convert.ToDecimal(drnnn["HOURS"]) + Convert.ToDecimal(drNew["HOURS"]);
									drnnn["DAY"] = Convert.ToDecimal(drnnn["DAY"]) + Convert.ToDecimal(drNew["DAY"]);
									drnnn["WorkingDay"] = Convert.ToDecimal(drnnn["WorkingDay"]) + Convert.ToDecimal(drNew["WorkingDay"]);
									drnnn["WorkingHour"] = Convert.ToDecimal(drnnn["WorkingHour"]) + Convert.ToDecimal(drNew["WorkingHour"]);
									drnnn["AMOUNT1"] = Convert.ToDecimal(drnnn["AMOUNT1"]) + Convert.ToDecimal(drNew["AMOUNT1"]);
									drnnn["AMT_EE"] = Convert.ToDecimal(drnnn["AMT_EE"]) + Convert.ToDecimal(drNew["AMT_EE"]);
									drnnn["AMT_ER"] = Convert.ToDecimal(drnnn["AMT_ER"]) + Convert.ToDecimal(drNew["AMT_ER"]);
								}
								dt.AcceptChanges();
							}
						}

                        // Only the employer share of CPFEMP goes on the earnings side, taken from
                        // AMT_ER with ID 4. The employee share of the same row is placed as a
                        // deduction in the second pass.
                        if (sDesc == "CPFEMP")
                        {
                            if (DAY_AMT_ER != decimal.Zero)
                            {
                                item.Earning = itemPayroll.Country == "INDONESIA" ? "Employer JHT" : "Employer CPF";
                                item.Descr = item.Earning;
                                item.AmtEE = DAY_AMT_ER;
                                item.Sort = CPFEMP;

                                drNew = dt.NewRow();
                                drNew["EMPCODE"] = sEMPNO;
                                drNew["HOURS"] = item.Hour;
                                drNew["DAY"] = d_DAY;
                                drNew["WorkingDay"] = DAY_BASIC;
                                drNew["WorkingHour"] = DAY_BASIC_HOUR;
                                drNew["NPL_Freq"] = NPL_Freq;
                                drNew["EARNING"] = item.Earning;
                                drNew["AMOUNT1"] = item.AmtEE;
                                drNew["ID"] = item.Sort;
                                drNew["PAYCODE_SORT"] = sPAYCODE_SORT;
                                drNew["TRANSTYPE"] = sType;
                                drNew["AMT_EE"] = DAY_AMT_EE;
                                drNew["AMT_ER"] = DAY_AMT_ER;
                                drNew["EARNING_ID"] = sEARNING_ID;

								drTemp = dt.Select("EMPCODE='" + drNew["EMPCODE"] + "' AND EARNING='" + drNew["EARNING"].ToString().Trim().Replace("'", "''")
													 + "' AND EARNING_ID='" + drNew["EARNING_ID"].ToString().Trim().Replace("'", "''")
													 + "'");

								if (drTemp.Count() == 0)
									dt.Rows.Add(drNew);
								else
								{
									//Add into exists
									foreach(DataRow drnnn in drTemp)
									{
										drnnn["HOURS"] = Convert.ToDecimal(drnnn["HOURS"]) + Convert.ToDecimal(drNew["HOURS"]);
										drnnn["DAY"] = Convert.ToDecimal(drnnn["DAY"]) + Convert.ToDecimal(drNew["DAY"]);
										drnnn["WorkingDay"] = Convert.ToDecimal(drnnn["WorkingDay"]) + Convert.ToDecimal(drNew["WorkingDay"]);
										drnnn["WorkingHour"] = Convert.ToDecimal(drnnn["WorkingHour"]) + Convert.ToDecimal(drNew["WorkingHour"]);
										drnnn["AMOUNT1"] = Convert.ToDecimal(drnnn["AMOUNT1"]) + Convert.ToDecimal(drNew["AMOUNT1"]);
										drnnn["AMT_EE"] = Convert.ToDecimal(drnnn["AMT_EE"]) + Convert.ToDecimal(drNew["AMT_EE"]);
										drnnn["AMT_ER"] = Convert.ToDecimal(drnnn["AMT_ER"]) + Convert.ToDecimal(drNew["AMT_ER"]);
									}
									dt.AcceptChanges();
								}
                            }
                        }

                        
                        // Indonesia only. The employer parts of JKN and JMP become separate lines
                        // sharing ID 4 and a PAYCODE_SORT forced to "CPFEMP", so they carry the
                        // same sort values as the employer JHT line.
                        if (itemPayroll.Country == "INDONESIA")
                        {
                            if (DAY_AMT_ER != decimal.Zero)
                            {
                                if (sDesc == "JKN")
                                {
                                    item.Earning = "Employer JKN";
                                    item.Descr = item.Earning;
                                    item.AmtEE = DAY_AMT_ER;
                                    item.Sort = CPFEMP;

                                    drNew = dt.NewRow();
                                    drNew["EMPCODE"] = sEMPNO;
                                    drNew["HOURS"] = item.Hour;
                                    drNew["DAY"] = d_DAY;
                                    drNew["WorkingDay"] = DAY_BASIC;
                                    drNew["WorkingHour"] = DAY_BASIC_HOUR;
                                    drNew["NPL_Freq"] = NPL_Freq;
                                    drNew["EARNING"] = item.Earning;
                                    drNew["AMOUNT1"] = item.AmtEE;
                                    drNew["ID"] = item.Sort;
                                    drNew["PAYCODE_SORT"] = "CPFEMP";
                                    drNew["TRANSTYPE"] = sType;
                                    drNew["AMT_EE"] = DAY_AMT_EE;
                                    drNew["AMT_ER"] = DAY_AMT_ER;
                                    drNew["EARNING_ID"] = sEARNING_ID;

									// The label differs from the JHT line, so the key keeps the
									// JKN employer amount on its own row.
									drTemp = dt.Select("EMPCODE='" + drNew["EMPCODE"] + "' AND EARNING='" + drNew["EARNING"].ToString().Trim().Replace("'", "''")
														 + "' AND EARNING_ID='" + drNew["EARNING_ID"].ToString().Trim().Replace("'", "''")
														 + "'");

									if (drTemp.Count() == 0)
										dt.Rows.Add(drNew);
									else
									{
										//Add into exists
										foreach(DataRow drnnn in drTemp)
										{
											drnnn["HOURS"] = Convert.ToDecimal(drnnn["HOURS"]) + Convert.ToDecimal(drNew["HOURS"]);
											drnnn["DAY"] = Convert.ToDecimal(drnnn["DAY"]) + Convert.ToDecimal(drNew["DAY"]);
											drnnn["WorkingDay"] = Convert.ToDecimal(drnnn["WorkingDay"]) + Convert.ToDecimal(drNew["WorkingDay"]);
											drnnn["WorkingHour"] = Convert.ToDecimal(drnnn["WorkingHour"]) + Convert.ToDecimal(drNew["WorkingHour"]);
											drnnn["AMOUNT1"] = Convert.ToDecimal(drnnn["AMOUNT1"]) + Convert.ToDecimal(drNew["AMOUNT1"]);
											drnnn["AMT_EE"] = Convert.ToDecimal(drnnn["AMT_EE"]) + Convert.ToDecimal(drNew["AMT_EE"]);
											drnnn["AMT_ER"] = Convert.ToDecimal(drnnn["AMT_ER"]) + Convert.ToDecimal(drNew["AMT_ER"]);
										}
										dt.AcceptChanges();
									}
                                }
                                // JMP gets the label "Employer JP" and is otherwise handled
                                // exactly like JKN.
                                if (sDesc == "JMP")
                                {
                                    item.Earning = "Employer JP";
                                    item.Descr = item.Earning;
                                    item.AmtEE = DAY_AMT_ER;
                                    item.Sort = CPFEMP;

                                    drNew = dt.NewRow();
                                    drNew["EMPCODE"] = sEMPNO;
                                    drNew["HOURS"] = item.Hour;
                                    drNew["DAY"] = d_DAY;
                                    drNew["WorkingDay"] = DAY_BASIC;
                                    drNew["WorkingHour"] = DAY_BASIC_HOUR;
                                    drNew["NPL_Freq"] = NPL_Freq;
                                    drNew["EARNING"] = item.Earning;
                                    drNew["AMOUNT1"] = item.AmtEE;
                                    drNew["ID"] = item.Sort;
                                    drNew["PAYCODE_SORT"] = "CPFEMP";
                                    drNew["TRANSTYPE"] = sType;
                                    drNew["AMT_EE"] = DAY_AMT_EE;
                                    drNew["AMT_ER"] = DAY_AMT_ER;
                                    drNew["EARNING_ID"] = sEARNING_ID;

									drTemp = dt.Select("EMPCODE='" + drNew["EMPCODE"] + "' AND EARNING='" + drNew["EARNING"].ToString().Trim().Replace("'", "''")
														 + "' AND EARNING_ID='" + drNew["EARNING_ID"].ToString().Trim().Replace("'", "''")
														 + "'");

									if (drTemp.Count() == 0)
										dt.Rows.Add(drNew);
									else
									{
										//Add into exists
										foreach(DataRow drnnn in drTemp)
										{
											drnnn["HOURS"] = Convert.ToDecimal(drnnn["HOURS"]) + Convert.ToDecimal(drNew["HOURS"]);
											drnnn["DAY"] = Convert.ToDecimal(drnnn["DAY"]) + Convert.ToDecimal(drNew["DAY"]);
											drnnn["WorkingDay"] = Convert.ToDecimal(drnnn["WorkingDay"]) + Convert.ToDecimal(drNew["WorkingDay"]);
											drnnn["WorkingHour"] = Convert.ToDecimal(drnnn["WorkingHour"]) + Convert.ToDecimal(drNew["WorkingHour"]);
											drnnn["AMOUNT1"] = Convert.ToDecimal(drnnn["AMOUNT1"]) + Convert.ToDecimal(drNew["AMOUNT1"]);
											drnnn["AMT_EE"] = Convert.ToDecimal(drnnn["AMT_EE"]) + Convert.ToDecimal(drNew["AMT_EE"]);
											drnnn["AMT_ER"] = Convert.ToDecimal(drnnn["AMT_ER"]) + Convert.ToDecimal(drNew["AMT_ER"]);
										}
										 dt.AcceptChanges();
									}
                                }
                            }
                        }

                        // The SOCSO employer share, any non-zero AMT_ER, is shown as "Employer
                        // SOCSO" with ID 4. It keeps the row's own PAYCODE_SORT, unlike the
                        // Indonesia lines, which force "CPFEMP".
                        if (sDesc == "SOCSO")
                        {
                            if (DAY_AMT_ER != decimal.Zero)
                            {
                                item.Earning = "Employer SOCSO";
                                item.Descr = item.Earning;
                                item.AmtEE = DAY_AMT_ER;
                                item.Sort = CPFEMP;

                                drNew = dt.NewRow();
                                drNew["EMPCODE"] = sEMPNO;
                                drNew["HOURS"] = item.Hour;
                                drNew["DAY"] = d_DAY;
                                drNew["WorkingDay"] = DAY_BASIC;
                                drNew["WorkingHour"] = DAY_BASIC_HOUR;
                                drNew["NPL_Freq"] = NPL_Freq;
                                drNew["EARNING"] = item.Earning;
                                drNew["AMOUNT1"] = item.AmtEE;
                                drNew["ID"] = item.Sort;
                                drNew["PAYCODE_SORT"] = sPAYCODE_SORT;
                                drNew["TRANSTYPE"] = sType;
                                drNew["AMT_EE"] = DAY_AMT_EE;
                                drNew["AMT_ER"] = DAY_AMT_ER;
                                drNew["EARNING_ID"] = sEARNING_ID;
								
								drTemp = dt.Select("EMPCODE='" + drNew["EMPCODE"] + "' AND EARNING='" + drNew["EARNING"].ToString().Trim().Replace("'", "''")
													 + "' AND EARNING_ID='" + drNew["EARNING_ID"].ToString().Trim().Replace("'", "''")
													 + "'");

								if (drTemp.Count() == 0)
									dt.Rows.Add(drNew);
								else
								{
									//Add into exists
									foreach(DataRow drnnn in drTemp)
									{
										drnnn["HOURS"] = Convert.ToDecimal(drnnn["HOURS"]) + Convert.ToDecimal(drNew["HOURS"]);
										drnnn["DAY"] = Convert.ToDecimal(drnnn["DAY"]) + Convert.ToDecimal(drNew["DAY"]);
										drnnn["WorkingDay"] = Convert.ToDecimal(drnnn["WorkingDay"]) + Convert.ToDecimal(drNew["WorkingDay"]);
										drnnn["WorkingHour"] = Convert.ToDecimal(drnnn["WorkingHour"]) + Convert.ToDecimal(drNew["WorkingHour"]);
										drnnn["AMOUNT1"] = Convert.ToDecimal(drnnn["AMOUNT1"]) + Convert.ToDecimal(drNew["AMOUNT1"]);
										drnnn["AMT_EE"] = Convert.ToDecimal(drnnn["AMT_EE"]) + Convert.ToDecimal(drNew["AMT_EE"]);
										drnnn["AMT_ER"] = Convert.ToDecimal(drnnn["AMT_ER"]) + Convert.ToDecimal(drNew["AMT_ER"]);
									}
									 dt.AcceptChanges();
								}
                            }
                        }
                    }
                }

                // Sums per employee from YTDEMPL for the selected period and cycle: CPF ordinary
                // and additional wages, actual additional wages paid, and employer OW and AW CPF.
                // Query.Decrypt wraps each column when EPayrollSession.IsEncrypt asks for it. The
                // constant 'YTD' in EARNING_ID fills the third part of the lookup key below. This
                // "YTD" table is read again later by the non-payroll-item sections.
                sqlstr = "select EMP_CODE,sum(" + Query.Decrypt("CPFOWWAGE", EPayrollSession.IsEncrypt) + ")CPFOWWAGE,\r\n" +
                         "sum(" + Query.Decrypt("CPFAWWAGE", EPayrollSession.IsEncrypt) + ")CPFAWWAGE,\r\n" +
                         "sum(" + Query.Decrypt("ACTUAL_AW_PAID", EPayrollSession.IsEncrypt) + ")ACTUAL_AW_PAID,'YTD' AS EARNING_ID, \r\n" +
                        "sum(" + Query.Decrypt("OWCPFEMPER", EPayrollSession.IsEncrypt) + ")OWCPFEMPER,\r\n" +
                         "sum(" + Query.Decrypt("AWCPFEMPER", EPayrollSession.IsEncrypt) + ")AWCPFEMPER\r\n" +
                         "from YTDEMPL,EMPSERV,EMPLOYEE \r\n" +
                         "where YTDEMPL.PERIOD=EMPSERV.PERIOD and YTDEMPL.EMP_CODE=EMPSERV.EMP_NO AND YTDEMPL.EMP_CODE=EMPLOYEE.EMP_NO \r\n" +
                         "and YTDEMPL.PERIOD='" + (itemPayroll.Period ?? "").Replace("'", "''") + "' and YTDEMPL.CYCLE in ('" + itemPayroll.Cycle + "') \r\n";
                // EmployeeIn, DepFromTo and CstFromTo are pasted into IN (...) exactly as given,
                // so each must already be a comma-separated list of quoted values. The employee
                // filter is switched on by EmpNoFrom but uses EmployeeIn.
                if (itemPayroll.EmpNoFrom != "")
                    sqlstr += "AND YTDEMPL.EMP_CODE IN (" + itemPayroll.EmployeeIn + ") ";

                if (itemPayroll.DepFromTo != "")
                    sqlstr += "and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";

                if (itemPayroll.CstFromTo != "")
                    sqlstr += "and EMPLOYEE.COST_CENTRE_CODE IN (" + itemPayroll.CstFromTo + ") ";

                // A company code of "ALL" or an empty code leaves the query unrestricted by
                // company. Any other code is matched against EMPSERV.COMPANY, with quotes doubled.
                if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "" && ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL")
                    sqlstr += "and EMPSERV.COMPANY='" + (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode ?? "").Replace("'", "''") + "'";

                // Grouping by EMP_CODE gives one row per employee, so each employee's wage figures
                // are visited once in the loop below.
                sqlstr += " group by EMP_CODE";
                bo = DbConn.OpenTable(sqlstr, bWithTrans, "YTD");
                if (!bo)
                    throw new Exception(DbConn.ErrMsg);

                drNew = null;
                // Each non-zero figure either adds into an existing earnings row found by primary
                // key or becomes a new row. A new row holds only EMPCODE, EARNING, AMOUNT1, ID,
                // PAYCODE_SORT and EARNING_ID; its day, hour and AMT columns stay DBNull. For
                // example, CPFOWWAGE 3000 for one employee gives a "CPF Ordinary Wages" line of
                // 3000 with ID 6.
                foreach (DataRow row in DbConn.dbDataSet.Tables["YTD"].Rows)
                {
                    // A blank sum is rejected by the first test before decimal.Parse can fail on
                    // it.
                    if (row["CPFOWWAGE"].ToString().Trim() != "" && decimal.Parse(row["CPFOWWAGE"].ToString()) != decimal.Zero)
                    {
                        // Rows.Find takes the key values in primary-key order: employee, earning
                        // label, then the EARNING_ID returned by the query.
                        drNew = dt.Rows.Find(new object[] { row["EMP_CODE"].ToString().Trim(), "CPF Ordinary Wages", row["EARNING_ID"].ToString().Trim() });
                        if (drNew == null)
                        {
                            drNew = dt.NewRow();
                            drNew["EMPCODE"] = row["EMP_CODE"].ToString().Trim();
                            drNew["EARNING"] = "CPF Ordinary Wages";
                            drNew["AMOUNT1"] = decimal.Parse(row["CPFOWWAGE"].ToString().Trim());
                            drNew["ID"] = CPFOW;
                            drNew["PAYCODE_SORT"] = "CPFOWWAGE";
                            drNew["EARNING_ID"] = "CPFOWWAGE";
                            dt.Rows.Add(drNew);
                        }
                        else
                        {
                            drNew["AMOUNT1"] = decimal.Parse(drNew["AMOUNT1"].ToString()) + decimal.Parse(row["CPFOWWAGE"].ToString());
                        }

                    }

                    // Same pattern for additional wages, with ID 7.
                    if (row["CPFAWWAGE"].ToString().Trim() != "" && decimal.Parse(row["CPFAWWAGE"].ToString()) != decimal.Zero)
                    {
                        drNew = dt.Rows.Find(new object[] { row["EMP_CODE"].ToString().Trim(), "CPF Additional Wages", row["EARNING_ID"].ToString().Trim() });
                        if (drNew == null)
                        {
                            drNew = dt.NewRow();
                            drNew["EMPCODE"] = row["EMP_CODE"].ToString().Trim();
                            drNew["EARNING"] = "CPF Additional Wages";
                            drNew["AMOUNT1"] = decimal.Parse(row["CPFAWWAGE"].ToString().Trim());
                            drNew["ID"] = CPFAW;
                            drNew["PAYCODE_SORT"] = "CPFAWWAGE";
                            drNew["EARNING_ID"] = "CPFAWWAGE";
                            dt.Rows.Add(drNew);
                        }
                        else
                        {
                            drNew["AMOUNT1"] = decimal.Parse(drNew["AMOUNT1"].ToString()) + decimal.Parse(row["CPFAWWAGE"].ToString());
                        }
                    }
                    // Actual additional wages paid are added under the label "Additional Earned
                    // Wages" with ID 8.
                    if (row["ACTUAL_AW_PAID"].ToString().Trim() != "" && decimal.Parse(row["ACTUAL_AW_PAID"].ToString()) != decimal.Zero)
                    {
                        drNew = dt.Rows.Find(new object[] { row["EMP_CODE"].ToString().Trim(), "CPFAdditional Earned Wages", row["EARNING_ID"].ToString().Trim() });
                        if (drNew == null)
                        {
                            drNew = dt.NewRow();
                            drNew["EMPCODE"] = row["EMP_CODE"].ToString().Trim();
                            drNew["EARNING"] = "Additional Earned Wages";
                            drNew["AMOUNT1"] = decimal.Parse(row["ACTUAL_AW_PAID"].ToString().Trim());
                            drNew["ID"] = AWPAID;
                            drNew["PAYCODE_SORT"] = "ACTUAL_AW_PAID";
                            drNew["EARNING_ID"] = "ACTUAL_AW_PAID";
                            dt.Rows.Add(drNew);
                        }
                        else
                        {
                            drNew["AMOUNT1"] = decimal.Parse(drNew["AMOUNT1"].ToString()) + decimal.Parse(row["ACTUAL_AW_PAID"].ToString());
                        }
                    }
                }

                 // ReportEngine.Sorting is given dt with EMPCODE and Earning, and its result
                 // replaces dt2. The deduction pass and the dataset add that follow work on that
                 // returned table.
                 dt2 = ReportEngine.Sorting(dt, "EMPCODE", "Earning");
				 
                // Second pass over the same transaction rows. It places each employee's deductions
                // and net pay into the right-hand columns of that employee's rows in dt2. A
                // deduction takes the first row of the employee whose DEDUCTION is blank. For
                // example, with rows Basic Salary, CPF Wage and Gross Salary, a first deduction
                // Loan of -100 lands beside the first row and Employee CPF -200 beside the second.
                // A new row is appended only when no blank slot is left.
                foreach (DataRow rw in DbConn.dbDataSet.Tables["Temp"].Rows)
                {

                    PayrollProfileItem item = new PayrollProfileItem();
                     string sEMPNO = rw["EMPCODE"].ToString().Trim();
                     string sType = rw["TRANSTYPE"].ToString().Trim();
                     string sDesc = GetDesc((rw["DESC"].ToString().Trim() == "" || sType != "ALLOW") ? rw["PAYCODE"].ToString().Trim() : rw["DESC"].ToString().Trim());

                     // Amounts are doubles in this pass. Blank counts as 0, and a non-numeric
                     // value throws.
                     double DAY_AMT_EE = rw["AMT_EE"].ToString().Trim() == "" ? 0 : double.Parse(rw["AMT_EE"].ToString().Trim());
                     double DAY_AMT_ER = rw["AMT_ER"].ToString().Trim() == "" ? 0 : double.Parse(rw["AMT_ER"].ToString().Trim());
                     string NPL_Freq = (rw["NPL_Freq"].ToString().Trim() == "" ? "0" : rw["NPL_Freq"].ToString().Trim());
                     string DEDUCT_FREQ = (rw["DEDUCT_FREQ"].ToString().Trim() == "" ? "0" : rw["DEDUCT_FREQ"].ToString().Trim());

                    // Same exclusion list as the first pass, plus GROSS_WAGE and CPF_WAGE, which
                    // were already shown as earnings.
                    if (sDesc == "VOLCPF" || sDesc == "HOURLY_RATE" || sDesc == "NPL_AMT" || sDesc == "ABSENT_AMT" || sDesc == "BASICNVC" || sDesc == "TOTAL_ALLOWANCE" || sDesc == "TOTAL_DEDUCTION" || sDesc == "TOTAL_CPF" || sDesc == "LATENESS_AMT" || sDesc == "ANLV_YTD" || sDesc == "TOTAL_NPL" || sDesc == "DAILY_RATE" || sDesc == "OTAMT" || sDesc == "BANKAMT" || sDesc == "CASHAMT" || sDesc == "CHEQAMT" || sDesc == "SHIFTAMT" || sDesc == "SICKLV_YTD" || sDesc == "ANLV_YTD" || sDesc == "GROSS_WAGE" || sDesc == "CPF_WAGE" || sDesc == "NVC")
                    {
                        //skip
                    }
                    else
                    {

                         // Generic lines with a non-zero employee amount. Only negative ones
                         // become deductions below, since positive ones were already turned into
                         // earnings.
                         if (sDesc != "BASIC" && sDesc != "SDF" && sDesc != "CPFEMP" && sDesc != "NETT_WAGE" && sDesc != "FWL" && sDesc != "ANLV_BAL" && DAY_AMT_EE!=0 && sDesc != "JKN" && sDesc != "JMP")
                        {
                            if (DAY_AMT_EE < 0)
                            {
                                int add = 0;
                                foreach (DataRow dtrow in dt2.Rows)
                                {
                                  // Both branches stop at the first hit. Slots are filled from the
                                  // top of the employee's rows, and new rows are appended only
                                  // when none are free. An earlier row with the same deduction
                                  // label is therefore reached before any blank slot.
                                  if (dtrow["EMPCODE"].ToString().Trim() == sEMPNO && dtrow["DEDUCTION"].ToString().Trim() == "")
                                    {
                                        dtrow["DEDUCTION"] = sDesc;
                                        dtrow["NPL_Freq"] = NPL_Freq;
                                        dtrow["DEDUCT_FREQ"] = DEDUCT_FREQ;
                                        dtrow["AMOUNT2"] = DAY_AMT_EE;
                                        add = 1;
                                        break;
                                        
                                    }
                                    else if  (dtrow["EMPCODE"].ToString().Trim() == sEMPNO && dtrow["DEDUCTION"].ToString().Trim() == sDesc)
                                    {
                                        
                                      string FreqNPL = string.Empty;
                                      double FirstValue;
                                      double SecondValue;
                                      double TotalValue;
                                      // NPL_Freq texts are summed when two deductions with the
                                      // same label meet. The text already in the row decides the
                                      // unit. If it contains "Hour", both texts are stripped of
                                      // brackets, spaces and the letters of "Hours"; otherwise of
                                      // the letters of "Day". For example, "(1.00 Day)" plus
                                      // "(0.50 Day)" parses to 1 and 0.5 and becomes "(1.50 Day)".
                                      // A total of 0 is written as "0".
                                      if(dtrow["NPL_Freq"].ToString().Trim().Contains("Hour"))
                                        {
                                            FirstValue = double.Parse(dtrow["NPL_Freq"].ToString().Trim(new char[] { '(', ')', ' ', 'H','o','u','r','s' }));
                                            SecondValue = double.Parse(NPL_Freq.ToString().Trim(new char[] { '(', ')', ' ', 'H', 'o', 'u', 'r', 's' }));
                                            TotalValue = FirstValue + SecondValue;
                                            FreqNPL = (TotalValue == 0 ? "0" : "(" + TotalValue.ToString("0.00") + " Hour)");
                                        }
                                        else
                                        {
                                            FirstValue = double.Parse(dtrow["NPL_Freq"].ToString().Trim(new char[] { '(', ')', ' ', 'D', 'a','y' }));
                                            SecondValue = double.Parse(NPL_Freq.ToString().Trim(new char[] { '(', ')', ' ', 'D', 'a', 'y' }));
                                            TotalValue = FirstValue + SecondValue;
                                            FreqNPL = (TotalValue == 0 ? "0" : "(" + TotalValue.ToString("0.00") + " Day)");
                                        }

                                        dtrow["NPL_Freq"] = FreqNPL;

                                        // AMOUNT2 is read back as text and added as a double.
                                        // Amounts stay negative, so -100 and -50 give -150.
                                        dtrow["AMOUNT2"] = double.Parse(dtrow["AMOUNT2"].ToString().Trim()) + DAY_AMT_EE;
                                        add = 1;
                                        break;
                                    }
                                }

                                // With neither a matching row nor a blank slot for this employee,
                                // a new row is appended that carries only the deduction side.
                                // EARNING and EARNING_ID are set to empty strings rather than left
                                // as DBNull.
                                if (add == 0)
                                {
                                    drNew = dt2.NewRow();
                                    drNew["EARNING"] = string.Empty;
                                    drNew["EARNING_ID"] = string.Empty;
                                    drNew["EMPCODE"] = sEMPNO;
                                    drNew["DEDUCTION"] = sDesc;
                                    drNew["NPL_Freq"] = NPL_Freq;
                                    drNew["DEDUCT_FREQ"] = DEDUCT_FREQ;
                                    drNew["AMOUNT2"] = DAY_AMT_EE;
                                    dt2.Rows.Add(drNew);
                                }
                            }
                        }

                        // Net pay always lands on the first dt2 row of the employee: whether that
                        // row's NETPAY is blank (set) or not (add), the loop breaks there. If dt2
                        // has no row for the employee, the net pay is not recorded.
                        if (sDesc == "NETT_WAGE")
                        {
                            foreach (DataRow dtrow in dt2.Rows)
                            {
                                if (dtrow["EMPCODE"].ToString().Trim() == sEMPNO && dtrow["NETPAY"].ToString().Trim() == "")
                                {
                                    dtrow["NETPAY"] = DAY_AMT_EE;
                                    break;
                                }
                                else if (dtrow["EMPCODE"].ToString().Trim() == sEMPNO && dtrow["NETPAY"].ToString().Trim() != "")
                                {
                                    dtrow["NETPAY"] = double.Parse(dtrow["NETPAY"].ToString().Trim()) + DAY_AMT_EE;
                                    break;
                                }
                            }

                        }

                        // The employee share of CPFEMP, any non-zero AMT_EE, becomes a deduction
                        // labelled "Employee CPF", or "Employee JHT" for Indonesia. It uses the
                        // same slot rules as other deductions, while the employer share of the
                        // same row went to the earnings side in the first pass.
                        if (sDesc == "CPFEMP")
                        {
                            if (DAY_AMT_EE != 0)
                            {
                                int add = 0;

                                foreach (DataRow dtrow in dt2.Rows)
                                {
                                    if (dtrow["EMPCODE"].ToString().Trim() == sEMPNO && dtrow["DEDUCTION"].ToString().Trim() == "")
                                    {
                                        dtrow["DEDUCTION"] = (itemPayroll.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF");
                                        dtrow["NPL_Freq"] = NPL_Freq;
                                        dtrow["AMOUNT2"] = DAY_AMT_EE;
                                        add = 1;
                                        break;
                                    }
                                    else if (dtrow["EMPCODE"].ToString().Trim() == sEMPNO && dtrow["DEDUCTION"].ToString().Trim() == (itemPayroll.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF"))
                                    {
                                        
                                      dtrow["AMOUNT2"] = double.Parse(dtrow["AMOUNT2"].ToString().Trim()) + DAY_AMT_EE;
                                      add = 1;
                                      break;
                                    }
                                }

                                if (add == 0)
                                {
                                    drNew = dt2.NewRow();
                                    drNew["EARNING"] = string.Empty;
                                    drNew["EARNING_ID"] = string.Empty;
                                    drNew["EMPCODE"] = sEMPNO;
                                    drNew["DEDUCTION"] = (itemPayroll.Country == "INDONESIA" ? "Employee JHT" : "Employee CPF");
                                    drNew["NPL_Freq"] = NPL_Freq;
                                    drNew["AMOUNT2"] = DAY_AMT_EE;
                                    dt2.Rows.Add(drNew);
                                }
                            }
                        }

                        // Indonesia only. Non-zero employee JKN and JMP amounts become the
                        // "Employee JKN" and "Employee JP" deductions, using the same find, slot
                        // or append logic.
                        if (itemPayroll.Country == "INDONESIA")
                        {
                            if (DAY_AMT_EE != 0)
                            {
                                if (sDesc == "JKN")
                                {
                                    int add = 0;

                                    foreach (DataRow dtrow in dt2.Rows)
                                    {
                                        if (dtrow["EMPCODE"].ToString().Trim() == sEMPNO && dtrow["DEDUCTION"].ToString().Trim() == "")
                                        {
                                            dtrow["DEDUCTION"] = "Employee JKN";
                                            dtrow["NPL_Freq"] = NPL_Freq;
                                            dtrow["AMOUNT2"] = DAY_AMT_EE;
                                            add = 1;
                                            break;
                                        }
                                        else if (dtrow["EMPCODE"].ToString().Trim() == sEMPNO && dtrow["DEDUCTION"].ToString().Trim() == "Employee JKN")
                                        {
                                            dtrow["AMOUNT2"] = double.Parse(dtrow["AMOUNT2"].ToString().Trim()) + DAY_AMT_EE;
                                            add = 1;
                                            break;
                                        }
                                    }

                                    if (add == 0)
                                    {
                                        drNew = dt2.NewRow();
                                        drNew["EARNING"] = string.Empty;
                                        drNew["EARNING_ID"] = string.Empty;
                                        drNew["EMPCODE"] = sEMPNO;
                                        drNew["DEDUCTION"] = "Employee JKN";
                                        drNew["NPL_Freq"] = NPL_Freq;
                                        drNew["AMOUNT2"] = DAY_AMT_EE;
                                        dt2.Rows.Add(drNew);
                                    }
                                }
                                if (sDesc == "JMP")
                                {
                                    int add = 0;
                                    foreach (DataRow dtrow in dt2.Rows)
                                    {
                                        if (dtrow["EMPCODE"].ToString().Trim() == sEMPNO && dtrow["DEDUCTION"].ToString().Trim() == "")
                                        {
                                            dtrow["DEDUCTION"] = "Employee JP";
                                            dtrow["NPL_Freq"] = NPL_Freq;
                                            dtrow["AMOUNT2"] = DAY_AMT_EE;
                                            add = 1;
                                            break;
                                        }
                                        else if (dtrow["EMPCODE"].ToString().Trim() == sEMPNO && dtrow["DEDUCTION"].ToString().Trim() == "Employee JP")
                                        {
                                            dtrow["AMOUNT2"] = double.Parse(dtrow["AMOUNT2"].ToString().Trim()) + DAY_AMT_EE;
                                            add = 1;
                                            break;
                                        }
                                    }

                                    if (add == 0)
                                    {
                                        drNew = dt2.NewRow();
                                        drNew["EARNING"] = string.Empty;
                                        drNew["EARNING_ID"] = string.Empty;
                                        drNew["EMPCODE"] = sEMPNO;
                                        drNew["DEDUCTION"] = "Employee JP";
                                        drNew["NPL_Freq"] = NPL_Freq;
                                        drNew["AMOUNT2"] = DAY_AMT_EE;
                                        dt2.Rows.Add(drNew);
                                    }
                                }
                            }
                        }

                        // The SOCSO employee share fills a blank slot or adds into an existing
                        // "Employee SOCSO" row. If the employee has neither, nothing is written.
                        if (sDesc == "SOCSO")
                        {
                            if (DAY_AMT_EE != 0)
                            {
                                foreach (DataRow dtrow in dt2.Rows)
                                {
                                    if (dtrow["EMPCODE"].ToString().Trim() == sEMPNO && dtrow["DEDUCTION"].ToString().Trim() == "")
                                    {
                                        dtrow["DEDUCTION"] = "Employee SOCSO";
                                        dtrow["NPL_Freq"] = NPL_Freq;
                                        dtrow["AMOUNT2"] = DAY_AMT_EE;
                                        break;
                                    }
                                    else if (dtrow["EMPCODE"].ToString().Trim() == sEMPNO && dtrow["DEDUCTION"].ToString().Trim() == "Employee SOCSO")
                                    {
                                        dtrow["AMOUNT2"] = double.Parse(dtrow["AMOUNT2"].ToString().Trim()) + DAY_AMT_EE;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

            }
            #endregion

            // The finished earnings and deductions table is registered in the dataset. With no
            // transaction rows, this is the empty clone made earlier.
            DbConn.dbDataSet.Tables.Add(dt2);
            #region allowance & deduction table 

            // Allowance and deduction totals for the selection, built as a UNION of two halves.
            // This half sums positive AMT_EE values and the second half negative ones. Each half
            // first groups per paycode, description, fund flag, non-payroll flag, employee and
            // stored amount, then regroups per paycode. Zero amounts fall in neither half. When
            // isNonPayrollItem is "0", items flagged IS_NPITEM='T' are excluded at the source.
            string strsql = "SELECT * FROM (SELECT PAYCODE,SUM(AMT_EE)AMT_EE,[DESC],IS_FUND,IS_NPITEM FROM (select P_HTRX.PAYCODE,sum(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ") AS AMT_EE,B.[DESC],B.IS_FUND,B.IS_NPITEM from EMPLOYEE,P_HTRX,ALLOWNCE B where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PAYCODE=B.ALLOW_CODE and P_HTRX.PERIOD='" + (itemPayroll.Period ?? "").Replace("'", "''") + "' " + (itemPayroll.isNonPayrollItem == "0" ? " AND (B.IS_NPITEM<>'T' OR B.IS_NPITEM IS NULL) " : "");
            // Appends whatever condition ReportEngine.UQuery builds from the given company-column
            // mappings. The same call is repeated for the deduction half so both halves share one
            // set of filters.
            strsql += ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } });

            // XQuery and QueryParamTRX from the session token are appended verbatim when
            // non-empty. Each must therefore be a complete condition fragment that can follow the
            // text before it.
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "") strsql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "") strsql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;

            // The wage-hiding mode and its extra condition are read from the session token each
            // time a query is built.
            sHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            // Mode "Y" limits the query to an EMP_NO equal to an empty string, so only employees
            // with a blank number can appear.
            if (sHideWage == "Y")
            {
                strsql += " and EMPLOYEE.EMP_NO='' ";
            }

            if (sHideWage == "Q")
            {
                // Mode "Q" leaves out every employee picked by the WQuery condition. "N" and any
                // other value add no restriction.
                strsql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }

            if (sHideWage == "N")
            {

            }



            // Here the employee filter is guarded by IsNullOrEmpty, so a null EmpNoFrom adds no
            // filter.
            if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
            {
                        strsql += "AND P_HTRX.EMPCODE IN (" + itemPayroll.EmployeeIn  + ") ";
            }

            if (itemPayroll.DepFromTo != "")
                strsql += "and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";

            if (itemPayroll.CstFromTo != "")
                strsql += "and EMPLOYEE.COST_CENTRE_CODE IN (" + itemPayroll.CstFromTo + ") ";

            // The [YEAR] value is the first four characters of Period, so Period must be at least
            // four characters long or Substring throws. Only ALLOW transactions of the given cycle
            // are read.
            strsql += "and P_HTRX.CYCLE in ('" + itemPayroll.Cycle + "') and P_HTRX.TRANSTYPE='ALLOW' and [YEAR]='" + itemPayroll.Period.Substring(0, 4).Replace("'", "''") + "'";
			// With IsNewMethod, only rows written under the current session user are read. The
			// table name itself is switched to P_HTRX_TEMP once the whole string is built.
			if(IsNewMethod)	strsql += " AND P_HTRX.USERID = '" + (EPayrollSession.sUserId ?? "").Replace("'", "''") + "' ";				

            // Trial-run rows are left out, and the strict > 0 keeps this half to allowances.
            strsql += "AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) AND " + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + ">0";

            // Relies on sPaycode_Wages ending in a comma, or being empty, so the fixed codes join
            // the same list.
            strsql += " AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE') ";
                
            strsql += "\r\n GROUP BY P_HTRX.PAYCODE,[DESC],IS_FUND,B.IS_NPITEM,EMPCODE,AMT_EE)A GROUP BY PAYCODE,[DESC],IS_FUND,IS_NPITEM";
            
            // UNION also removes identical rows, but the halves cannot produce one, because their
            // summed amounts have opposite signs.
            strsql += "\r\n UNION";
            
             //deduction
             strsql += "\r\n SELECT PAYCODE,SUM(AMT_EE)AMT_EE,[DESC],IS_FUND,IS_NPITEM FROM (select P_HTRX.PAYCODE,sum(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ") AS AMT_EE,B.[DESC],B.IS_FUND,B.IS_NPITEM from EMPLOYEE,P_HTRX,ALLOWNCE B where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PAYCODE=B.ALLOW_CODE and P_HTRX.PERIOD='" + (itemPayroll.Period ?? "").Replace("'", "''") + "' " + (itemPayroll.isNonPayrollItem == "0" ? " AND (B.IS_NPITEM<>'T' OR B.IS_NPITEM IS NULL) " : "");
             // Deduction half. It rebuilds the same filters in a slightly different order; all
             // conditions are joined by AND, so the order does not change the result.
             strsql += ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } });
			 
             if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "") strsql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
             if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "") strsql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;

            // Re-reads the same session token fields as in the allowance half.
            sHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            if (sHideWage == "Y")
            {
                strsql += " and EMPLOYEE.EMP_NO='' ";
            }

            if (sHideWage == "Q")
            {
                strsql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }

            if (sHideWage == "N")
            {

            }
             // Same employee filter as above, guarded by IsNullOrEmpty.
             if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
            {
                        strsql += "AND P_HTRX.EMPCODE IN (" + itemPayroll.EmployeeIn + ") ";
            }
                       
            if (itemPayroll.DepFromTo != "")
                strsql += "and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";

            if (itemPayroll.CstFromTo != "")
                strsql += "and EMPLOYEE.COST_CENTRE_CODE IN (" + itemPayroll.CstFromTo + ") ";

			// In this half the user filter comes before the cycle and year conditions, with the
			// same effect as in the allowance half.
			if(IsNewMethod)	strsql += " AND P_HTRX.USERID = '" + (EPayrollSession.sUserId ?? "").Replace("'", "''") + "' ";				 
             strsql += "and P_HTRX.CYCLE in ('" + itemPayroll.Cycle + "') and P_HTRX.TRANSTYPE='ALLOW' and [YEAR]='" + itemPayroll.Period.Substring(0, 4).Replace("'", "''") + "'";
             // The strict < 0 keeps this half to deductions.
             strsql += "AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) AND " + Query.Decrypt("P_HTRX.AMT_EE", EPayrollSession.IsEncrypt) + "<0";
             strsql += " AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE') \r\n";
			 // Closes the deduction half and the outer SELECT, ordering the combined result by
			 // description.
			 strsql += "\r\n GROUP BY P_HTRX.PAYCODE,[DESC],IS_FUND,B.IS_NPITEM,EMPCODE,AMT_EE)B GROUP BY PAYCODE,[DESC],IS_FUND,IS_NPITEM) C ORDER BY C.[DESC]";
            
			// Applied once to the full text, so both halves and every column qualifier move to
			// P_HTRX_TEMP.
			if(IsNewMethod) strsql = strsql.Replace("P_HTRX", "P_HTRX_TEMP");
			
            if (currOption == "L")
            {
                // Same converted-amount switch as for the transaction query. This result has no
                // AMT_ER column, so only CV_AMT_EE is renamed back.
                strsql = strsql.Replace("AMT_EE", "CV_AMT_EE");
                strsql = strsql.Replace("AMT_ER", "CV_AMT_ER");
                bo = DbConn.OpenTable(strsql, bWithTrans, "ADTemp");
                ErrMsg = (!bo) ? DbConn.ErrMsg : "";
                if (DbConn.dbDataSet.Tables["ADTemp"].Rows.Count > 0)
                {
                    //set back the CV
                    DbConn.dbDataSet.Tables["ADTemp"].Columns["CV_AMT_EE"].ColumnName = "AMT_EE";
                }
            }
            else
            {
                // Other options go through MultiCurrencyHelper with the same "ADTemp" table name.
                bo = MultiCurrencyHelper.OpenTable(DbConn, strsql, bWithTrans, "ADTemp");
            }

            // dt is reused for the allowance and deduction summary, named sADTableName. Each row
            // can hold three independent entries side by side: an allowance (Allowance, Amount1,
            // IsFund1, PAYCODE), a deduction (Deduction, Amount2, IsFund2) and a non-payroll item
            // (NonPayItem, Amount3). The loops below fill each side from the top.
            dt = new DataTable(sADTableName);
            dt.Columns.Add("Allowance", typeof(string));
            dt.Columns.Add("Amount1", typeof(decimal));
            dt.Columns.Add("IsFund1", typeof(string));
            dt.Columns.Add("Deduction", typeof(string));
            dt.Columns.Add("Amount2", typeof(decimal));
            dt.Columns.Add("IsFund2", typeof(string));
            dt.Columns.Add("PAYCODE", typeof(string));
            dt.Columns.Add("NonPayItem", typeof(string));
            dt.Columns.Add("Amount3", typeof(decimal));

            dt.Rows.Clear();

            // A failed ADTemp open stops here, after the empty summary table is built but before
            // it is added to the dataset.
            if (!bo)
            {
                ErrMsg = DbConn.ErrMsg;
                throw new Exception(DbConn.ErrMsg);
            }

            if (DbConn.dbDataSet.Tables["ADTemp"].Rows.Count > 0)
            {
                System.Data.DataView dataView = DbConn.dbDataSet.Tables["ADTemp"].DefaultView;
                // For one specific Customize_Company code with non-payroll items requested, those
                // items are taken out of the allowance and deduction sides here and listed
                // separately on the NonPayItem side further down. The filter is set on the table's
                // DefaultView.
                if (Lorrerex.eSolution.ePayroll.EPayrollSession.Customize_Company.ToUpper() == "YKGW" && itemPayroll.isNonPayrollItem == "1") 
                    dataView.RowFilter = "IS_NPITEM <>'T' OR IS_NPITEM IS NULL";
                // ToTable copies just the rows visible through the view into a separate table,
                // which the loops below iterate.
                DataTable dtt = dataView.ToTable();

                #region DataTable of Company Total
                // prepare datatable with allowance and deduction
                int add3, intDed;
                // Allowances: each positive row either adds into the row with the same description
                // and paycode or starts a new row. The query already grouped by paycode and
                // description, so a repeat only occurs when the fund or non-payroll flags differ.
                // Quote doubling is applied to both sides of the comparison and does not change
                // the outcome.
                foreach (DataRow row in dtt.Rows)
                {
                    if (Double.Parse(row["AMT_EE"].ToString()) > 0)
                    {
                        add3 = 0;
                        foreach (DataRow dtrow in dt.Rows)
                        {
                            if (dtrow["Allowance"].ToString().Trim().Trim().Replace("'", "''") == row["DESC"].ToString().Trim().Replace("'", "''") && dtrow["PAYCODE"].ToString().Trim().Trim() == row["PAYCODE"].ToString().Trim())
                            {
                                dtrow["Amount1"] = Double.Parse(dtrow["Amount1"].ToString().Trim()) + Double.Parse(row["AMT_EE"].ToString());
                                add3 = 1;
                                break;
                            }
                        }

                        if (add3 == 0)
                        {
                            DataRow rwAllow = dt.NewRow();
                            rwAllow["Allowance"] = row["DESC"].ToString().Trim();
                            // Amount1 is a decimal column, so the text value is converted when
                            // stored.
                            rwAllow["Amount1"] = row["AMT_EE"].ToString().Trim();
                            rwAllow["IsFund1"] = row["IS_FUND"].ToString().Trim();
                            rwAllow["PAYCODE"] = row["PAYCODE"].ToString().Trim();
                            dt.Rows.Add(rwAllow);
                        }
                    }
                }

                // Deductions are laid beside the allowances. Each negative row takes the first row
                // whose Deduction is blank, or adds into the row already holding the same
                // description. For example, allowances Meal and Transport with deductions Loan
                // -100 and Advance -50 give two rows, Meal beside Loan and Transport beside
                // Advance. A third deduction appends a row with only the deduction side.
                intDed = 0;
                foreach (DataRow row in dtt.Rows)
                {
                    if (Double.Parse(row["AMT_EE"].ToString()) < 0)
                    {
                        intDed = 0;
                        foreach (DataRow dtrow in dt.Rows)
                        {
                            if (dtrow["Deduction"].ToString().Trim() == "")
                            {
                                dtrow["Deduction"] = row["DESC"].ToString().Trim();
                                dtrow["Amount2"] = row["AMT_EE"].ToString().Trim();
                                dtrow["IsFund2"] = row["IS_FUND"].ToString().Trim();
                                intDed = 1;
                                break;
                            }
                            else if (dtrow["Deduction"].ToString().Trim() == row["DESC"].ToString().Trim())
                            {
                                dtrow["Amount2"] = Double.Parse(dtrow["Amount2"].ToString()) + Double.Parse(row["AMT_EE"].ToString());
                                intDed = 1;
                                break;
                            }
                        }

                        if (intDed == 0)
                        {
                            DataRow rwDeduct = dt.NewRow();
                            // A deduction-only row leaves Allowance and Amount1 as DBNull;
                            // ToString on them gives "", so later blank-slot checks treat them as
                            // empty.
                            rwDeduct["Deduction"] = row["DESC"].ToString().Trim();
                            rwDeduct["Amount2"] = row["AMT_EE"].ToString().Trim();
                            rwDeduct["IsFund2"] = row["IS_FUND"].ToString().Trim();
                            dt.Rows.Add(rwDeduct);
                        }
                    }
                }

                #region Non payroll items

                
                // Non-payroll section for the same Customize_Company case. Each employee row of
                // the "YTD" table adds its employer OW and AW CPF into single "OW CPF EMPLOYER"
                // and "AW CPF EMPLOYER" lines on the NonPayItem side. For example, two employees
                // with 200 and 300 give one OW line of 500.
                if (Lorrerex.eSolution.ePayroll.EPayrollSession.Customize_Company.ToUpper() == "YKGW" && itemPayroll.isNonPayrollItem == "1")
                {
                    int add = 0;
                    if (DbConn.dbDataSet.Tables["YTD"].Rows.Count > 0)
                    {
                        foreach (DataRow rw in DbConn.dbDataSet.Tables["YTD"].Rows)
                        {
                            add = 0;
                            foreach (DataRow dtrow in dt.Rows)
                            {
                                if (dtrow["NonPayItem"].ToString().Trim() == "")
                                {

                                    dtrow["NonPayItem"] = "OW CPF EMPLOYER";
                                    // The first employee's value is stored as text in the decimal
                                    // Amount3 column. Later employees are parsed with double.Parse
                                    // and added.
                                    dtrow["Amount3"] = rw["OWCPFEMPER"].ToString().Trim();
                                    add = 1;
                                    break;
                                }
                                else if (dtrow["NonPayItem"].ToString().Trim() == "OW CPF EMPLOYER")
                                {
                                    dtrow["Amount3"] = double.Parse(dtrow["Amount3"].ToString().Trim()) + double.Parse(rw["OWCPFEMPER"].ToString().Trim());
                                    add = 1;
                                    break;
                                }
                            }

                            if (add == 0)
                            {
                                drNew = dt.NewRow();
                                drNew["NonPayItem"] = "OW CPF EMPLOYER";
                                drNew["Amount3"] = rw["OWCPFEMPER"].ToString().Trim();
                                dt.Rows.Add(drNew);
                            }

                            // The AW line follows the same pattern in the next free NonPayItem
                            // slot, or adds into the line already present.
                            add = 0;
                            foreach (DataRow dtrow in dt.Rows)
                            {
                                if (dtrow["NonPayItem"].ToString().Trim() == "")
                                {

                                    dtrow["NonPayItem"] = "AW CPF EMPLOYER";
                                    dtrow["Amount3"] = rw["AWCPFEMPER"].ToString().Trim();
                                    add = 1;
                                    break;
                                }
                                else if (dtrow["NonPayItem"].ToString().Trim() == "AW CPF EMPLOYER")
                                {
                                    dtrow["Amount3"] = double.Parse(dtrow["Amount3"].ToString().Trim()) + double.Parse(rw["AWCPFEMPER"].ToString().Trim());
                                    add = 1;
                                    break;
                                }
                            }

                            if (add == 0)
                            {
                                drNew = dt.NewRow();
                                drNew["NonPayItem"] = "AW CPF EMPLOYER";
                                drNew["Amount3"] = rw["AWCPFEMPER"].ToString().Trim();
                                dt.Rows.Add(drNew);
                            }
                        }//End For each
                    }//End If

                    // The same DefaultView is re-filtered to only the IS_NPITEM='T' rows,
                    // replacing the earlier filter, and copied so each non-payroll item can be
                    // listed.
                    dataView = DbConn.dbDataSet.Tables["ADTemp"].DefaultView;
                    dataView.RowFilter = "IS_NPITEM ='T'";
                    DataTable dtNonPay = dataView.ToTable();

                    int added = 0;
                    foreach (DataRow row in dtNonPay.Rows)
                    {
                        added = 0;
                        foreach (DataRow dtrow in dt.Rows)
                        {
                            if (dtrow["NonPayItem"].ToString().Trim() == "")
                            {
                                // The label is the trimmed result of Base_Obj.LoadSetupParam for
                                // the paycode under "ePayroll" when that is non-blank, otherwise
                                // the row's DESC. Entries with the same label are summed into one
                                // line.
                                dtrow["NonPayItem"] = (Base_Obj.LoadSetupParam(row["PAYCODE"].ToString().Trim(), "ePayroll").ToString().Trim() == "" ? row["DESC"].ToString().Trim() : Base_Obj.LoadSetupParam(row["PAYCODE"].ToString().Trim(), "ePayroll").ToString().Trim());
                                dtrow["Amount3"] = row["AMT_EE"].ToString().Trim();
                                added = 1;
                                break;
                            }
                            else if (dtrow["NonPayItem"].ToString().Trim() == (Base_Obj.LoadSetupParam(row["PAYCODE"].ToString().Trim(), "ePayroll").ToString().Trim() == "" ? row["DESC"].ToString().Trim() : Base_Obj.LoadSetupParam(row["PAYCODE"].ToString().Trim(), "ePayroll").ToString().Trim()))
                            {
                                dtrow["Amount3"] = double.Parse(dtrow["Amount3"].ToString()) + double.Parse(row["AMT_EE"].ToString().Trim());
                                added = 1;
                                break;
                            }
                        }

                        if (added == 0)
                        {
                            DataRow rwAllow = dt.NewRow();
                            rwAllow["NonPayItem"] = (Base_Obj.LoadSetupParam(row["PAYCODE"].ToString().Trim(), "ePayroll").ToString().Trim() == "" ? row["DESC"].ToString().Trim() : Base_Obj.LoadSetupParam(row["PAYCODE"].ToString().Trim(), "ePayroll").ToString().Trim());
                            rwAllow["Amount3"] = row["AMT_EE"].ToString().Trim();
                            dt.Rows.Add(rwAllow);
                        }
                    }

                }
                #endregion
                #endregion

            }
            // The summary is added under sADTableName; when ADTemp returned no rows, it is added
            // empty.
            DbConn.dbDataSet.Tables.Add(dt);
            #endregion


            #region CompanyTotal Table
            // The session dictionary read at the start, now cast directly, is passed whole to the
            // stored procedure.
            param = (Dictionary<string, object>)HttpContext.Current.Session["Param3"];
            // IncludePayItem is forced to "0" for that Customize_Company code when ReportType is
            // "D" and ReportFormat is "L"; otherwise it passes on isNonPayrollItem. Dictionary.Add
            // throws if the key is already present, which is why the key is removed again after
            // the call.
            if (Lorrerex.eSolution.ePayroll.EPayrollSession.Customize_Company.ToUpper() == "YKGW" && itemPayroll.ReportType == "D" && itemPayroll.ReportFormat == "L")
                param.Add("IncludePayItem", "0");
            else
                param.Add("IncludePayItem", itemPayroll.isNonPayrollItem);

			// IsNewMethod chooses the procedure variant. The result is expected in the dataset
			// under sCampanyTotalTable, where the copy below reads it.
			if(IsNewMethod) bo = DbConn.ExecuteStoredProcedure("New_PayrollReport_Landscape_GetCompanyTotal", sCampanyTotalTable, param);
            else bo = DbConn.ExecuteStoredProcedure("PayrollReport_Landscape_GetCompanyTotal", sCampanyTotalTable, param);
			
			if (!bo) throw new Exception(DbConn.ErrMsg);
            #endregion
			
			param.Remove("IncludePayItem");
            #region total table

            dt = new DataTable();
            // Copy duplicates both schema and rows, because a DataTable can belong to only one
            // DataSet. Renaming the copy to sTotalTableName keeps the dataset's table names
            // unique, leaving two tables with the same company totals.
            dt = DbConn.dbDataSet.Tables[sCampanyTotalTable].Copy();
            dt.TableName = sTotalTableName;
            DbConn.dbDataSet.Tables.Add(dt);

            // Source for the total allowance and deduction table. Unlike the summary query, it has
            // no split by sign and no outer regrouping, so rows stay per paycode, employee and
            // stored amount and are summed in the loops below. ISNULL turns null amounts into 0.
            strsql = "select P_HTRX.PAYCODE,SUM(ISNULL(" + Query.Decrypt("AMT_EE", EPayrollSession.IsEncrypt) + ",0)) AS AMT_EE,B.[DESC],IS_FUND,B.IS_NPITEM from EMPLOYEE,P_HTRX,ALLOWNCE B where EMPLOYEE.EMP_NO=P_HTRX.EMPCODE and P_HTRX.PAYCODE=B.ALLOW_CODE and P_HTRX.PERIOD='" + (itemPayroll.Period ?? "").Replace("'", "''") + "' and P_HTRX.CYCLE in ('" + itemPayroll.Cycle + "') " + (itemPayroll.isNonPayrollItem == "0" ? " AND (B.IS_NPITEM<>'T' OR B.IS_NPITEM IS NULL) " : "");
            
            // Same wage-hiding modes as in the summary query.
            sHideWage = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;
            WQuery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;

            if (sHideWage == "Y")
            {
                strsql += " and EMPLOYEE.EMP_NO='' ";
            }

            if (sHideWage == "Q")
            {
                strsql += " and EMPLOYEE.EMP_NO not in (select EMP_NO from EMPLOYEE where EMP_NO<>'' " + WQuery + ") ";
            }

            if (sHideWage == "N")
            {

            }
            
            strsql += ReportEngine.UQuery(new Dictionary<string, string>() { { "EMPLOYEE.COMPANY_CODE", "P_HTRX.COMPANY" }, { "EMPLOYEE.COMPANYCODE", "P_HTRX.COMPANY" } });

                if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "") strsql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                if (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX != "") strsql += ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).QueryParamTRX;

                if (!string.IsNullOrEmpty(itemPayroll.EmpNoFrom))
                {
                    strsql += "AND P_HTRX.EMPCODE IN (" + itemPayroll.EmployeeIn + ") ";
                }

                if (itemPayroll.DepFromTo != "")
                    strsql += "and EMPLOYEE.DEPARTMENT_CODE IN (" + itemPayroll.DepFromTo + ") ";

                if (itemPayroll.CstFromTo != "")
                    strsql += "and EMPLOYEE.COST_CENTRE_CODE IN (" + itemPayroll.CstFromTo + ") ";

                // Same ALLOW-only, year and trial-run limits as the summary query. Period must
                // again be at least four characters long.
                strsql += "and P_HTRX.TRANSTYPE='ALLOW' and [YEAR]='" + itemPayroll.Period.Substring(0, 4).Replace("'", "''") + "'";
				if(IsNewMethod)	strsql += " AND P_HTRX.USERID = '" + (EPayrollSession.sUserId ?? "").Replace("'", "''") + "' ";
                strsql += " AND (P_HTRX.TRIAL_RUN <> 'T' OR P_HTRX.TRIAL_RUN IS NULL) ";
                
                strsql += " AND P_HTRX.PAYCODE NOT IN (" + sPaycode_Wages + "'ANLV_CUR', 'SICKLV_CUR','TOTAL_GROSS_WAGE') ";

                // Grouping per employee and stored amount keeps separate rows for the merge loops;
                // the result is ordered by description.
                strsql += "\r\n GROUP BY P_HTRX.PAYCODE,[DESC],IS_FUND,B.IS_NPITEM,EMPCODE,AMT_EE";
                strsql += "\r\n ORDER BY B.[DESC]\r\n";
				if(IsNewMethod) strsql = strsql.Replace("P_HTRX", "P_HTRX_TEMP");

			    // Same currency switch, loading into "ADTotalTemp".
			    if (currOption == "L")
				{
					strsql = strsql.Replace("AMT_EE", "CV_AMT_EE");
					strsql = strsql.Replace("AMT_ER", "CV_AMT_ER");
					bo = DbConn.OpenTable(strsql, bWithTrans, "ADTotalTemp");
					ErrMsg = (!bo) ? DbConn.ErrMsg : "";
					if (DbConn.dbDataSet.Tables["ADTotalTemp"].Rows.Count > 0)
					{
						//set back the CV
						DbConn.dbDataSet.Tables["ADTotalTemp"].Columns["CV_AMT_EE"].ColumnName = "AMT_EE";
					}
				}
				else
				{
					bo = MultiCurrencyHelper.OpenTable(DbConn, strsql, bWithTrans, "ADTotalTemp");
				}
				
				//other formatting
				dt = new DataTable(sADTotalTable);
				// Same three-sided layout as the summary table, named sADTotalTable.
				dt.Columns.Add("Allowance", typeof(string));
				dt.Columns.Add("Amount1", typeof(decimal));
				dt.Columns.Add("IsFund1", typeof(string));
				dt.Columns.Add("Deduction", typeof(string));
				dt.Columns.Add("Amount2", typeof(decimal));
				dt.Columns.Add("IsFund2", typeof(string));
                // When the PayrollReport_Landscape2 setting is "1", ReportFormat is "L2" and
                // ReportType is "S", a fourth side (Fund, Amount4, IsFund4) is added for the four
                // fund paycodes named in the loops below.
                if (Lorrerex.eSolution.ePayroll.EPayrollSession.PayrollReport_Landscape2 == "1" && itemPayroll.ReportFormat == "L2" && itemPayroll.ReportType == "S")
                {
                    dt.Columns.Add("Fund", typeof(string));
                    dt.Columns.Add("Amount4", typeof(decimal));
                    dt.Columns.Add("IsFund4", typeof(string));
                }
				dt.Columns.Add("PAYCODE", typeof(string));
				dt.Columns.Add("NonPayItem", typeof(string));
				dt.Columns.Add("Amount3", typeof(decimal));

				dt.Rows.Clear();

				// A failed ADTotalTemp open throws here, before the table is added.
				if (!bo)
				{
					ErrMsg = DbConn.ErrMsg;
					throw new Exception(DbConn.ErrMsg);
				}

				if (DbConn.dbDataSet.Tables["ADTotalTemp"].Rows.Count > 0)
				{
					// Same non-payroll filter on the view as for the summary table.
					System.Data.DataView dataView = DbConn.dbDataSet.Tables["ADTotalTemp"].DefaultView;
					if (Lorrerex.eSolution.ePayroll.EPayrollSession.Customize_Company.ToUpper() == "YKGW" && itemPayroll.isNonPayrollItem == "1")
						dataView.RowFilter = "IS_NPITEM <>'T' OR IS_NPITEM IS NULL";
					DataTable dtt = dataView.ToTable();

					#region DataTable of Company Total
					// prepare datatable with allowance and deduction
					int add3, intDed;
					// Allowances are merged by description and paycode exactly as in the summary
					// table. Here the merge does real work, because the query returns one row per
					// employee and amount.
					foreach (DataRow row in dtt.Rows)
					{
						if (Double.Parse(row["AMT_EE"].ToString()) > 0)
						{
							add3 = 0;
							foreach (DataRow dtrow in dt.Rows)
							{
								if (dtrow["Allowance"].ToString().Trim().Trim().Replace("'", "''") == row["DESC"].ToString().Trim().Replace("'", "''") && dtrow["PAYCODE"].ToString().Trim().Trim() == row["PAYCODE"].ToString().Trim())
								{
									dtrow["Amount1"] = Double.Parse(dtrow["Amount1"].ToString().Trim()) + Double.Parse(row["AMT_EE"].ToString());
									add3 = 1;
									break;
								}
							}

							if (add3 == 0)
							{
								DataRow rwAllow = dt.NewRow();
								rwAllow["Allowance"] = row["DESC"].ToString().Trim();
								rwAllow["Amount1"] = row["AMT_EE"].ToString().Trim();
								rwAllow["IsFund1"] = row["IS_FUND"].ToString().Trim();
								rwAllow["PAYCODE"] = row["PAYCODE"].ToString().Trim();
								dt.Rows.Add(rwAllow);
							}
						}
					}

                    // In the Landscape2 summary layout, the four fund paycodes stay off the
                    // Deduction side and go to the Fund side instead. In every other layout, all
                    // negative rows are deductions.
                    intDed = 0;
					foreach (DataRow row in dtt.Rows)
					{
                        if (Lorrerex.eSolution.ePayroll.EPayrollSession.PayrollReport_Landscape2 == "1" && itemPayroll.ReportFormat == "L2" && itemPayroll.ReportType == "S")
                        {
                            if (row["PAYCODE"].ToString().Trim() != "CDAC" && row["PAYCODE"].ToString().Trim() != "SINDA" && row["PAYCODE"].ToString().Trim() != "EUCF" && row["PAYCODE"].ToString().Trim() != "MOSQ")
                            {
                                if (Double.Parse(row["AMT_EE"].ToString()) < 0)
                                {
                                    intDed = 0;
                                    foreach (DataRow dtrow in dt.Rows)
                                    {
                                        if (dtrow["Deduction"].ToString().Trim() == "")
                                        {
                                            dtrow["Deduction"] = row["DESC"].ToString().Trim();
                                            dtrow["Amount2"] = row["AMT_EE"].ToString().Trim();
                                            dtrow["IsFund2"] = row["IS_FUND"].ToString().Trim();
                                            intDed = 1;
                                            break;
                                        }
                                        else if (dtrow["Deduction"].ToString().Trim() == row["DESC"].ToString().Trim())
                                        {
                                            dtrow["Amount2"] = Double.Parse(dtrow["Amount2"].ToString()) + Double.Parse(row["AMT_EE"].ToString());
                                            intDed = 1;
                                            break;
                                        }
                                    }

                                    if (intDed == 0)
                                    {
                                        DataRow rwDeduct = dt.NewRow();
                                        rwDeduct["Deduction"] = row["DESC"].ToString().Trim();
                                        rwDeduct["Amount2"] = row["AMT_EE"].ToString().Trim();
                                        rwDeduct["IsFund2"] = row["IS_FUND"].ToString().Trim();
                                        dt.Rows.Add(rwDeduct);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Default layout: every negative row is merged onto the Deduction side
                            // by description, exactly as in the summary table.
                            if (Double.Parse(row["AMT_EE"].ToString()) < 0)
                            {
                                intDed = 0;
                                foreach (DataRow dtrow in dt.Rows)
                                {
                                    if (dtrow["Deduction"].ToString().Trim() == "")
                                    {
                                        dtrow["Deduction"] = row["DESC"].ToString().Trim();
                                        dtrow["Amount2"] = row["AMT_EE"].ToString().Trim();
                                        dtrow["IsFund2"] = row["IS_FUND"].ToString().Trim();
                                        intDed = 1;
                                        break;
                                    }
                                    else if (dtrow["Deduction"].ToString().Trim() == row["DESC"].ToString().Trim())
                                    {
                                        dtrow["Amount2"] = Double.Parse(dtrow["Amount2"].ToString()) + Double.Parse(row["AMT_EE"].ToString());
                                        intDed = 1;
                                        break;
                                    }
                                }

                                if (intDed == 0)
                                {
                                    DataRow rwDeduct = dt.NewRow();
                                    rwDeduct["Deduction"] = row["DESC"].ToString().Trim();
                                    rwDeduct["Amount2"] = row["AMT_EE"].ToString().Trim();
                                    rwDeduct["IsFund2"] = row["IS_FUND"].ToString().Trim();
                                    dt.Rows.Add(rwDeduct);
                                }
                            }
                        }
					}

                    intDed = 0;

                    // Fund side: negative rows of the four fund paycodes fill the first blank Fund
                    // slot or add into the same description. For example, two employees each with
                    // -2 under one fund description give one Fund line of -4.
                    if (Lorrerex.eSolution.ePayroll.EPayrollSession.PayrollReport_Landscape2 == "1" && itemPayroll.ReportFormat == "L2" && itemPayroll.ReportType == "S")
                    {
                        foreach (DataRow row in dtt.Rows)
                        {
                            if (row["PAYCODE"].ToString().Trim() == "CDAC" || row["PAYCODE"].ToString().Trim() == "SINDA" || row["PAYCODE"].ToString().Trim() == "EUCF" || row["PAYCODE"].ToString().Trim() == "MOSQ")
                            {
                                if (Double.Parse(row["AMT_EE"].ToString()) < 0)
                                {
                                    intDed = 0;
                                    foreach (DataRow dtrow in dt.Rows)
                                    {
                                        // Fund exists as a column only in this layout, and this
                                        // loop runs only when the same condition created it.
                                        if (dtrow["Fund"].ToString().Trim() == "")
                                        {
                                            dtrow["Fund"] = row["DESC"].ToString().Trim();
                                            dtrow["Amount4"] = row["AMT_EE"].ToString().Trim();
                                            dtrow["IsFund4"] = row["IS_FUND"].ToString().Trim();
                                            intDed = 1;
                                            break;
                                        }
                                        else if (dtrow["Fund"].ToString().Trim() == row["DESC"].ToString().Trim())
                                        {
                                            dtrow["Amount4"] = Double.Parse(dtrow["Amount4"].ToString()) + Double.Parse(row["AMT_EE"].ToString());
                                            intDed = 1;
                                            break;
                                        }
                                    }

                                    if (intDed == 0)
                                    {
                                        DataRow rwDeduct = dt.NewRow();
                                        rwDeduct["Fund"] = row["DESC"].ToString().Trim();
                                        rwDeduct["Amount4"] = row["AMT_EE"].ToString().Trim();
                                        rwDeduct["IsFund4"] = row["IS_FUND"].ToString().Trim();
                                        dt.Rows.Add(rwDeduct);
                                    }
                                }
                            }
                        }
                    }

                   #region Non payroll items


                    // Same non-payroll handling as in the summary table, reading the same "YTD"
                    // table and this query's IS_NPITEM='T' rows.
                    if (Lorrerex.eSolution.ePayroll.EPayrollSession.Customize_Company.ToUpper() == "YKGW" && itemPayroll.isNonPayrollItem == "1")
                    {
                        int add = 0;
                        if (DbConn.dbDataSet.Tables["YTD"].Rows.Count > 0)
                        {
                            foreach (DataRow rw in DbConn.dbDataSet.Tables["YTD"].Rows)
                            {
                                add = 0;
                                foreach (DataRow dtrow in dt.Rows)
                                {
                                    if (dtrow["NonPayItem"].ToString().Trim() == "")
                                    {

                                        dtrow["NonPayItem"] = "OW CPF EMPLOYER";
                                        dtrow["Amount3"] = rw["OWCPFEMPER"].ToString().Trim();
                                        add = 1;
                                        break;
                                    }
                                    else if (dtrow["NonPayItem"].ToString().Trim() == "OW CPF EMPLOYER")
                                    {
                                        dtrow["Amount3"] = double.Parse(dtrow["Amount3"].ToString().Trim()) + double.Parse(rw["OWCPFEMPER"].ToString().Trim());
                                        add = 1;
                                        break;
                                    }
                                }

                                if (add == 0)
                                {
                                    drNew = dt.NewRow();
                                    drNew["NonPayItem"] = "OW CPF EMPLOYER";
                                    drNew["Amount3"] = rw["OWCPFEMPER"].ToString().Trim();
                                    dt.Rows.Add(drNew);
                                }

                                add = 0;
                                foreach (DataRow dtrow in dt.Rows)
                                {
                                    if (dtrow["NonPayItem"].ToString().Trim() == "")
                                    {

                                        dtrow["NonPayItem"] = "AW CPF EMPLOYER";
                                        dtrow["Amount3"] = rw["AWCPFEMPER"].ToString().Trim();
                                        add = 1;
                                        break;
                                    }
                                    else if (dtrow["NonPayItem"].ToString().Trim() == "AW CPF EMPLOYER")
                                    {
                                        dtrow["Amount3"] = double.Parse(dtrow["Amount3"].ToString().Trim()) + double.Parse(rw["AWCPFEMPER"].ToString().Trim());
                                        add = 1;
                                        break;
                                    }
                                }

                                if (add == 0)
                                {
                                    drNew = dt.NewRow();
                                    drNew["NonPayItem"] = "AW CPF EMPLOYER";
                                    drNew["Amount3"] = rw["AWCPFEMPER"].ToString().Trim();
                                    dt.Rows.Add(drNew);
                                }
                            }//End For each
                        }//End If

                        // Re-filters the ADTotalTemp view to just the non-payroll rows, replacing
                        // the earlier filter.
                        dataView = DbConn.dbDataSet.Tables["ADTotalTemp"].DefaultView;
                        dataView.RowFilter = "IS_NPITEM ='T'";
                        DataTable dtNonPay = dataView.ToTable();

                        int added = 0;
                        foreach (DataRow row in dtNonPay.Rows)
                        {
                            added = 0;
                            foreach (DataRow dtrow in dt.Rows)
                            {
                                if (dtrow["NonPayItem"].ToString().Trim() == "")
                                {
                                    // Label and merge rule match the summary table: the setup
                                    // parameter for the paycode if non-blank, otherwise DESC.
                                    dtrow["NonPayItem"] = (Base_Obj.LoadSetupParam(row["PAYCODE"].ToString().Trim(), "ePayroll").ToString().Trim() == "" ? row["DESC"].ToString().Trim() : Base_Obj.LoadSetupParam(row["PAYCODE"].ToString().Trim(), "ePayroll").ToString().Trim());
                                    dtrow["Amount3"] = row["AMT_EE"].ToString().Trim();
                                    added = 1;
                                    break;
                                }
                                else if (dtrow["NonPayItem"].ToString().Trim() == (Base_Obj.LoadSetupParam(row["PAYCODE"].ToString().Trim(), "ePayroll").ToString().Trim() == "" ? row["DESC"].ToString().Trim() : Base_Obj.LoadSetupParam(row["PAYCODE"].ToString().Trim(), "ePayroll").ToString().Trim()))
                                {
                                    dtrow["Amount3"] = double.Parse(dtrow["Amount3"].ToString()) + double.Parse(row["AMT_EE"].ToString().Trim());
                                    added = 1;
                                    break;
                                }
                            }

                            if (added == 0)
                            {
                                DataRow rwAllow = dt.NewRow();
                                rwAllow["NonPayItem"] = (Base_Obj.LoadSetupParam(row["PAYCODE"].ToString().Trim(), "ePayroll").ToString().Trim() == "" ? row["DESC"].ToString().Trim() : Base_Obj.LoadSetupParam(row["PAYCODE"].ToString().Trim(), "ePayroll").ToString().Trim());
                                rwAllow["Amount3"] = row["AMT_EE"].ToString().Trim();
                                dt.Rows.Add(rwAllow);
                            }
                        }
                    }
					#endregion
					#endregion
				}
            // Added even when ADTotalTemp returned no rows, so the report always finds a table
            // under sADTotalTable.
            DbConn.dbDataSet.Tables.Add(dt);
			#endregion
			
			// The method never returns false; every failure is raised as an exception instead.
			return true;
        }
        #endregion
    }
}
