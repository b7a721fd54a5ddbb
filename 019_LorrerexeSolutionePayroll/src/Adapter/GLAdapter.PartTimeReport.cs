/*
 * Builds general-ledger journal lines for part-time staff payroll and can insert them into Oracle.
 * GL_Report_PartTime splits each pay line's amount over cost centres through a lookup chosen by
 * pay code and transaction type. It pairs each split with the category's header accounts, merges
 * the lines, and adds the sorted result to DbConn.dbDataSet, while categories missing an account
 * go to the GL error log. The fields method, EMPCODE and PAYCODE are set before the split helpers
 * run, and those helpers get no employee or pay code argument of their own. GL_SAVETO_ORACLE
 * writes a finished table row by row, and GL_Report_PartTime_Test repeats the report over a nested
 * row set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Linq;
using System.Web;
using Lorrerex.DbUtil;
using IEFAdapter = Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class GLAdapter
    {
        /// <summary>
        /// GL Report PART TIME Staff
        /// </summary>
        public bool GL_Report_PartTime(string FromToEMPSQL, ref DbConnect DbConn,
            Dictionary<string, object> Parameter, String method_)
        {
            // Returns true once the sorted journal table has been added to DbConn.dbDataSet. On a
            // failure it returns false with ErrMsg set, either from DbConn.ErrMsg, from a message
            // naming the failing lookup, or from the caught exception. Missing account mappings do
            // not fail the run: they are logged and the loop moves on.
            try
            {
                // method is a class field that is read further down to choose between adding raw
                // rows and SumAndInsert, so it has to be set before the loop starts.
                method = method_;
                string Debugkey = string.Empty;
                // Debugkey starts empty and is passed by reference, so GetCODE can set it. It is
                // then handed to Get_3_ReturnDataTable for every pay line.
                GetCODE(ref DbConn, ref Debugkey);
                bool IsBonus = false;
                // A cycle counts as a bonus cycle if its text contains B or any digit from 1 to 5
                // anywhere, so B and B2 both qualify, while a cycle whose text holds none of those
                // characters does not. The flag only changes how CPFER lines are booked.
                if (Parameter["Cycle"].ToString().Contains("B") || Parameter["Cycle"].ToString().Contains("1") || Parameter["Cycle"].ToString().Contains("2") || Parameter["Cycle"].ToString().Contains("3") || Parameter["Cycle"].ToString().Contains("4") || Parameter["Cycle"].ToString().Contains("5"))
                    IsBonus = true;
                // The GL error log is cleared before any line is built, so afterwards it holds
                // only the mappings found missing in this run. If the clear fails, nothing else
                // runs.
                if (GLErrorLog_Delete(ref DbConn) == false)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return false;
                }

                // dtReturn collects every journal line. Its columns come from CreateTable and must
                // include those assigned below, such as Debit_Credit, Amount1, GLType,
                // Cost_Centre, ShowDebit and ShowCredit, or the assignments throw.
                DataTable dtReturn = CreateTable();

                // Each row of dt is one pay line with EMPCODE, PAYCODE, TRANSTYPE, CATEGORY,
                // AMT_EE and AMT_ER read below. A null table means the query failed, and the
                // connection's error is reported.
                DataTable dt = Get_1_GLPartTime(FromToEMPSQL, DbConn, Parameter);
                if (dt == null)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return false;
                }
                // SUMAmount is reset before each split loop that uses it, so it never carries over
                // from one pay line to the next.
                decimal SUMAmount = 0;
                // dt.Rows.Count is read again on each pass. Split_CPFEMP receives dt by reference
                // on every pass before the current row's fields are read, so whatever it does to
                // dt is in effect for that row.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Split_CPFEMP(ref dt);
                    // EMPCODE and PAYCODE are class fields that are overwritten for every pay
                    // line.
                    EMPCODE = dt.Rows[i]["EMPCODE"].ToString().Trim();
                    PAYCODE = dt.Rows[i]["PAYCODE"].ToString().Trim();
                    DataTable dtTemp1 = null;
                    // The four pay codes CDAC, SDF, CPFEE and CPFER are split through Calculate2
                    // whatever their transaction type. Only the other codes reach the TRANSTYPE
                    // tests below.
                    if (PAYCODE == "CDAC" || PAYCODE == "SDF" || PAYCODE == "CPFEE" || PAYCODE == "CPFER")
                    {
                        dtTemp1 = Calculate2(DbConn, Parameter["Period"].ToString().Trim(), Parameter["Cycle"].ToString().Trim());
                        if (dtTemp1 == null)
                        {
                            // The message names the zero-based index of the failing pay line and
                            // appends the connection's error.
                            ErrMsg = "Calculate2. dtTemp1 Rows Count " + i.ToString() + " has problem. " + DbConn.ErrMsg;
                            return false;
                        }
                    }
                    else if (dt.Rows[i]["TRANSTYPE"].ToString() != "ALLOW")
                    {

                        // Pay lines that are not allowances are split through the time card
                        // lookup, which also receives the line's transaction type.
                        dtTemp1 = GLPartTimeSplitAccordingToTimeCardTable(DbConn, Parameter["Period"].ToString().Trim(), Parameter["Cycle"].ToString().Trim(), dt.Rows[i]["TRANSTYPE"].ToString());
                        if (dtTemp1 == null)
                        {
                            ErrMsg = "GLPartTimeSplitAccordingToTimeCardTable. dtTemp1 Rows Count " + i.ToString() + " has problem. " + DbConn.ErrMsg;
                            return false;
                        }
                        // Every split row except the last keeps its looked-up amount, and the last
                        // row is set to AMT_EE minus the sum of the others, so the splits add up
                        // to AMT_EE. For example, AMT_EE 100.00 over rows 33.33, 33.33 and 33.30
                        // gives SUMAmount 66.66 and a last row of 33.34. With one row the whole
                        // AMT_EE goes to it, and with no rows nothing is set.
                        SUMAmount = 0;
                        for (int c = 0; c < dtTemp1.Rows.Count; c++)
                        {
                            // decimal.Parse throws on an empty or non-numeric amount, and that
                            // ends the run through the outer catch.
                            if (c != dtTemp1.Rows.Count - 1)
                                SUMAmount += decimal.Parse(dtTemp1.Rows[c]["Amount"].ToString());
                            else
                                dtTemp1.Rows[c]["Amount"] = (decimal.Parse(dt.Rows[i]["AMT_EE"].ToString()) - SUMAmount);
                        }
                    }
                    else if (dt.Rows[i]["TRANSTYPE"].ToString() == "ALLOW")
                    {

                        // Allowance lines are first looked up through Calculate, and its first row
                        // decides whether the amount is already known.
                        dtTemp1 = Calculate(DbConn, Parameter["Period"].ToString().Trim(), Parameter["Cycle"].ToString().Trim());

                        if (dtTemp1 == null)
                        {
                            ErrMsg = "Calculate. dtTemp1 Rows Count " + i.ToString() + " has problem. " + DbConn.ErrMsg;
                            return false;
                        }
                        // An empty first Amount with a FREQUENCY set switches the allowance to the
                        // permanent reference split. Rows[0] is read directly, so an empty result
                        // from Calculate throws and the run returns false through the catch.
                        if (dtTemp1.Rows[0]["Amount"].ToString() == "" && dtTemp1.Rows[0]["FREQUENCY"].ToString() != "")
                        {
                            dtTemp1 = GLPartTimeSplitAccordingToTableRefPerm(DbConn, Parameter["Period"].ToString().Trim(), Parameter["Cycle"].ToString().Trim());
                            if (dtTemp1 == null)
                            {
                                ErrMsg = "GLPartTimeSplitAccordingToTableRefPerm. dtTemp1 Rows Count " + i.ToString() + " has problem. " + DbConn.ErrMsg;
                                return false;
                            }
                            // The same remainder rule applies here: the last split row absorbs
                            // AMT_EE minus the other rows' total.
                            SUMAmount = 0;
                            for (int c = 0; c < dtTemp1.Rows.Count; c++)
                            {
                                if (c != dtTemp1.Rows.Count - 1)
                                    SUMAmount += decimal.Parse(dtTemp1.Rows[c]["Amount"].ToString());
                                else
                                    dtTemp1.Rows[c]["Amount"] = (decimal.Parse(dt.Rows[i]["AMT_EE"].ToString()) - SUMAmount);
                            }
                        }
                        else
                        {
                            // Otherwise each split row whose amount text is 0.00 or empty is
                            // filled with the pay line's own amount, which is AMT_ER when the pay
                            // code is CPFER and AMT_EE in every other case. Rows that already have
                            // a real amount keep it.
                            for (int j = 0; j < dtTemp1.Rows.Count; j++)
                            {
                                if (dtTemp1.Rows[j]["Amount"].ToString() == "0.00")
                                {
                                    if (PAYCODE == "CPFEE")
                                        dtTemp1.Rows[j]["Amount"] = dt.Rows[i]["AMT_EE"].ToString();
                                    else if (PAYCODE == "CPFER")
                                        dtTemp1.Rows[j]["Amount"] = dt.Rows[i]["AMT_ER"].ToString();
                                    else
                                        dtTemp1.Rows[j]["Amount"] = dt.Rows[i]["AMT_EE"].ToString();
                                }
                                else if (dtTemp1.Rows[j]["Amount"].ToString() == "")
                                {
                                    if (PAYCODE == "CPFEE")
                                        dtTemp1.Rows[j]["Amount"] = dt.Rows[i]["AMT_EE"].ToString();
                                    else if (PAYCODE == "CPFER")
                                        dtTemp1.Rows[j]["Amount"] = dt.Rows[i]["AMT_ER"].ToString();
                                    else
                                        dtTemp1.Rows[j]["Amount"] = dt.Rows[i]["AMT_EE"].ToString();
                                }
                            }
                        }

                    }
                    if (dtTemp1 == null)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return false;
                    }
                    // Only a header table with exactly two rows produces journal lines. Every
                    // split row whose amount is not 0.00 becomes one line per header row, so two
                    // split rows give four lines. IsSwap is passed by reference, so this call may
                    // change that field.
                    DataTable dtTemp_Header = Get_3_ReturnDataTable(ref IsSwap, dt.Rows[i]["AMT_EE"].ToString().Trim(), dt.Rows[i]["AMT_ER"].ToString().Trim(), DbConn, PAYCODE, dt.Rows[i]["CATEGORY"].ToString().Trim(), Debugkey);
                    if (dtTemp_Header.Rows.Count == 2)
                    {
                        foreach (DataRow drTemp in dtTemp_Header.Rows)
                        {
                            string BonusDr = "";
                            string BonusCr = "";
                            // For CPFER in a bonus cycle, the accounts come from the category's
                            // BONUCPF mapping rather than the header. The lookup's result is read
                            // from the dataset table named Temp, and Rows[0] is read without a
                            // count check, so a category with no mapping throws and the run ends
                            // with false.
                            if (PAYCODE == "CPFER" && IsBonus == true)
                            {
                                Dictionary<string, object> d1 = new Dictionary<string, object>();
                                d1.Add("Allow_Code", "BONUCPF");
                                d1.Add("Category", dt.Rows[i]["Category"].ToString().Trim());
                                GLHeaderNew_GetByCategoryAllow_Code(ref DbConn, d1, "Temp");
                                BonusDr = DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim();
                                BonusCr = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim();
                            }
                            for (int j = 0; j < dtTemp1.Rows.Count; j++)
                            {
                                // Only split rows whose amount text is exactly 0.00 are skipped.
                                // Other zero spellings, such as 0, still produce a line.
                                if (dtTemp1.Rows[j]["Amount"].ToString() != "0.00")
                                {
                                    DataRow dr = dtReturn.NewRow();
                                    dr["Debit_Credit"] = drTemp["Debit_Credit"].ToString().Trim();
                                    dr["EMPCODE"] = dt.Rows[i]["EMPCODE"].ToString().Trim();
                                    dr["PayCode"] = dt.Rows[i]["PAYCODE"].ToString().Trim();
                                    dr["Category"] = dt.Rows[i]["Category"].ToString().Trim();
                                    // For CPFEE and CPFER, Amount1 is the pay line's full AMT_EE
                                    // or AMT_ER on every split row. All other pay codes take the
                                    // split row's own amount.
                                    if (PAYCODE == "CPFEE")
                                        dr["Amount1"] = dt.Rows[i]["AMT_EE"].ToString();
                                    else if (PAYCODE == "CPFER")
                                        dr["Amount1"] = dt.Rows[i]["AMT_ER"].ToString();
                                    else
                                        dr["Amount1"] = dtTemp1.Rows[j]["Amount"].ToString();
                                    dr["GLType"] = drTemp["GLType"].ToString().Trim();

                                    // Bonus CPFER lines on the debit side get the debit account,
                                    // and lines on the credit side get the credit account. BONU
                                    // is still incremented for each debit line.
                                    if (PAYCODE == "CPFER" && IsBonus == true)
                                    {
                                        if (drTemp["Debit_Credit"].ToString().Trim() == "D")
                                        {

                                            dr["GLCode"] = BonusDr;
                                            dr["GLCodeDesc"] = BonusDr;
                                            dr["LineDesc"] = drTemp["LineDesc"].ToString().Trim();
                                            // BONU is a field that this method never resets, so it
                                            // keeps counting over all pay lines of the run.
                                            BONU += 1;
                                        }
                                        else
                                        {
                                            dr["GLCode"] = BonusCr;
                                            dr["GLCodeDesc"] = BonusCr;
                                            dr["LineDesc"] = drTemp["LineDesc"].ToString().Trim();
                                        }
                                    }
                                    else
                                    {
                                        dr["GLCode"] = drTemp["GLCODE"].ToString().Trim();
                                        dr["GLCodeDesc"] = drTemp["GLCodeDesc"].ToString().Trim();
                                        dr["LineDesc"] = drTemp["LineDesc"].ToString().Trim();
                                    }
                                    // CheckDebitCredit receives the row by reference before the
                                    // cost centre is set and before the merge below. The merge
                                    // reads ShowDebit and ShowCredit from the row as decimals.
                                    CheckDebitCredit(ref dr);
                                    // Lines whose GLType is B get their cost centre from
                                    // InsertCostCentreAccordingGLPARA, which receives the row
                                    // itself. All other lines take the split row's COST_CENTRE.
                                    if (dr["GLType"].ToString().Trim() == "B")
                                        InsertCostCentreAccordingGLPARA(ref DbConn, dr);
                                    else
                                        dr["Cost_Centre"] = dtTemp1.Rows[j]["COST_CENTRE"].ToString().Trim();
                                    // When a "P" line is split over several cost centres, a line
                                    // already present for the same employee, cost centre, pay code
                                    // and side is merged rather than added. The amount is added to
                                    // the matched row.
                                    if (dtTemp1.Rows.Count > 1 && drTemp["GLTYPE"].ToString().Trim() == "P")
                                    {
                                        // The match is made on four columns, and only the first
                                        // match is updated. After that update the new row is
                                        // dropped, not added.
                                        DataRow[] dRows = dtReturn.Select
                                            ("EMPCODE='" + dr["EMPCODE"].ToString().Trim() + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim() + "' AND "
                                          + "PayCode='" + dr["PayCode"].ToString() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString() + "'");
                                        // For example, a matched row with ShowDebit 150.00 and a
                                        // new line with ShowDebit 50.00 leaves the matched row at
                                        // 200.00. Both values go through Convert.ToDecimal, so an
                                        // empty text there throws into the outer catch.
                                        if (dRows.Length != 0)
                                        {
                                            // A ShowCredit of "0" on the matched row marks it as a
                                            // debit line, so the new debit is added to it.
                                            // Otherwise the new credit is added.
                                            if (dRows[0]["ShowCredit"].ToString() == "0")
                                                dRows[0]["ShowDebit"] = Convert.ToString(Convert.ToDecimal(dr["ShowDebit"].ToString())
                                                                                                                + Convert.ToDecimal(dRows[0]["ShowDebit"].ToString()));
                                            else
                                                dRows[0]["ShowCredit"] = Convert.ToString(Convert.ToDecimal(dr["ShowCredit"].ToString())
                                                                                                                + Convert.ToDecimal(dRows[0]["ShowCredit"].ToString()));
                                        }
                                        else
                                        {
                                            // With no match, the line is stored as for a single
                                            // split. Excel output grouped by Cost_Centre goes
                                            // through SumAndInsert, as does every non-Excel
                                            // method, while Excel output with any other grouping
                                            // adds the row as it is.
                                            if (method == "excel")
                                            {
                                                if (Parameter["GroupBy"].ToString() == "Cost_Centre")
                                                    SumAndInsert(dr, dtReturn);
                                                else
                                                    dtReturn.Rows.Add(dr);
                                            }
                                            else
                                                SumAndInsert(dr, dtReturn);
                                        }


                                    }
                                    else
                                    {
                                        // Single-split lines and lines whose GLTYPE is not P
                                        // follow the same storage choice as the unmatched case
                                        // above.
                                        if (method == "excel")
                                        {
                                            if (Parameter["GroupBy"].ToString() == "Cost_Centre")
                                                SumAndInsert(dr, dtReturn);
                                            else
                                                dtReturn.Rows.Add(dr);
                                        }
                                        else
                                            SumAndInsert(dr, dtReturn);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A header set that is not exactly two rows is logged by category and
                        // makes no journal lines. With no rows, both sides C and D are logged.
                        // Otherwise the side opposite the first row's DEBIT_CREDIT is logged: C
                        // when that is D, and D when it is anything else.
                        if (dtTemp_Header.Rows.Count == 0)
                        {
                            GLErrorLog_Insert(ref DbConn, dt.Rows[i]["CATEGORY"].ToString().Trim(), "C");
                            GLErrorLog_Insert(ref DbConn, dt.Rows[i]["CATEGORY"].ToString().Trim(), "D");
                        }
                        else if (dtTemp_Header.Rows[0]["DEBIT_CREDIT"].ToString().Trim() == "D")
                            GLErrorLog_Insert(ref DbConn, dt.Rows[i]["CATEGORY"].ToString().Trim(), "C");
                        else
                            GLErrorLog_Insert(ref DbConn, dt.Rows[i]["CATEGORY"].ToString().Trim(), "D");
                    }

                    // After the lines are built, the category's BONUCPF mapping is checked again
                    // and any empty account is logged. Both C and D are logged when both are
                    // empty, D when only DR_ACCOUNT is empty, and C when only CR_ACCOUNT is empty.
                    // A category with no BONUCPF row logs nothing here.
                    if (PAYCODE == "CPFER" && IsBonus == true)
                    {
                        Dictionary<string, object> d1 = new Dictionary<string, object>();
                        d1.Add("Allow_Code", "BONUCPF");
                        d1.Add("Category", dt.Rows[i]["Category"].ToString().Trim());
                        GLHeaderNew_GetByCategoryAllow_Code(ref DbConn, d1, "tmp");
                        if (DbConn.dbDataSet.Tables["tmp"].Rows.Count != 0)
                        {
                            if (DbConn.dbDataSet.Tables["tmp"].Rows[0]["DR_ACCOUNT"].ToString().Trim() == string.Empty && DbConn.dbDataSet.Tables["tmp"].Rows[0]["CR_ACCOUNT"].ToString().Trim() == string.Empty)
                            {
                                // PAYCODE is left as BONUCPF after the log calls. It is
                                // overwritten from the next pay line at the top of the loop.
                                PAYCODE = "BONUCPF";
                                GLErrorLog_Insert(ref DbConn, dt.Rows[i]["CATEGORY"].ToString().Trim(), "C");
                                GLErrorLog_Insert(ref DbConn, dt.Rows[i]["CATEGORY"].ToString().Trim(), "D");
                            }
                            else if (DbConn.dbDataSet.Tables["tmp"].Rows[0]["DR_ACCOUNT"].ToString() == string.Empty)
                            {
                                PAYCODE = "BONUCPF";
                                GLErrorLog_Insert(ref DbConn, dt.Rows[i]["CATEGORY"].ToString().Trim(), "D");
                            }
                            else if (DbConn.dbDataSet.Tables["tmp"].Rows[0]["CR_ACCOUNT"].ToString() == string.Empty)
                            {
                                PAYCODE = "BONUCPF";
                                GLErrorLog_Insert(ref DbConn, dt.Rows[i]["CATEGORY"].ToString().Trim(), "C");
                            }
                        }
                    }
                }

                // When MemoryRelease is 1, a separate PayrollRunAdapter is opened with OpenDB,
                // asked to FreeUpServerCache and closed with CloseDB. A full garbage collection is
                // then forced before the result is sorted.
                if (Parameter["MemoryRelease"].ToString() == "1")
                {
                    IEFAdapter.PayrollRunAdapter Eft = new IEFAdapter.PayrollRunAdapter();
                    Eft.OpenDB();
                    Eft.FreeUpServerCache();
                    Eft.CloseDB();
                    Eft = null;
                    GC.Collect();
                }
                // The result is delivered through DbConn.dbDataSet, not the return value. SortBy
                // must be a valid DataView sort expression, such as a column name with ASC or
                // DESC, and the sorted copy from ToTable is the table added.
                DataView dv = new DataView(dtReturn);
                dv.Sort = Parameter["SortBy"].ToString();
                DbConn.dbDataSet.Tables.Add(dv.ToTable());
            }
            catch (Exception ex)
            {
                // Any exception, including parse failures and missing lookup rows, ends the run
                // with false. Lines built so far are discarded, because dtReturn only reaches the
                // dataset on success.
                ErrMsg = ex.Message;
                return false;
            }
            return true;
        }


        /// <summary>
        /// Writes each journal line of dt into Oracle, one INSERT per row, and fills a
        /// Cost_Centre_Desc column on dt from the cost-centre descriptions. Nothing is returned. An
        /// exception stops the loop at the failing row, and its message is written to GLErrorLog
        /// through DbConn, with ErrMsg set only if that write fails too.
        /// </summary>
        public void GL_SAVETO_ORACLE(ref DbConnect DbConn, ref OracleConnection con, DataTable dt, ref Dictionary<string, Object> parameter)
        {
            try
            {
                string query = string.Empty;
                string oracleTable = null;
                OracleCommand command = new OracleCommand();
                // COSTCENTER combines the cost-centre codes under GLPARA key CST_BS with the CST
                // entries of the Code table, both right-trimmed. UNION also drops duplicate code
                // and description pairs.
                DbConn.OpenTable("SELECT RTRIM(PARAMETER) CODE,RTRIM([DESC]) [DESC] from GLPARA WHERE [KEY]='CST_BS' UNION SELECT RTRIM(CATEGORY)CODE,RTRIM([DESC]) [DESC] FROM Code WHERE CODE='CST'", "COSTCENTER");
                // The new column is added to the caller's table. A table that already has
                // Cost_Centre_Desc makes this throw, which goes to the catch before any insert.
                dt.Columns.Add("Cost_Centre_Desc");
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (DbConn.dbDataSet.Tables["COSTCENTER"].Rows.Count > 0)
                    {
                        // Only the first matching description is copied. A cost centre with no
                        // match leaves the description as DBNull.
                        DataRow[] _dr = DbConn.dbDataSet.Tables["COSTCENTER"].Select("CODE ='" + dt.Rows[i]["Cost_Centre"]?.ToString() + "'");
                        if (_dr.Length != 0)
                            dt.Rows[i]["Cost_Centre_Desc"] = _dr[0]["DESC"];
                    }
                    // The ExcelOnly session value must be a bool. When it is true, only the
                    // descriptions are filled and nothing is sent to Oracle, and a missing session
                    // value fails the cast and ends in the catch.
                    if (!(bool)HttpContext.Current.Session["ExcelOnly"])//To CHECK IF ONLY EXCEL NEEED THEN DONT HANDLE THE ORCALE INSERT
                    {
                        object amount;
                        // The target table name is resolved once, on the first row that reaches
                        // Oracle, and then reused for the rest. DBMS_ASSERT.QUALIFIED_SQL_NAME
                        // returns the name only if it is a well-formed qualified SQL name and
                        // raises an error otherwise. That is the check applied before the name
                        // goes into the INSERT text, while the other values are bound as
                        // parameters.
                        if (oracleTable == null)
                        {
                            OracleCommand nameCommand = new OracleCommand("SELECT DBMS_ASSERT.QUALIFIED_SQL_NAME(:TableName) FROM DUAL", con);
                            nameCommand.Parameters.AddWithValue("TableName", (object)parameter["OracleTable"]?.ToString() ?? DBNull.Value);
                            oracleTable = Convert.ToString(nameCommand.ExecuteScalar());
                        }
                        // Only a Debit_Credit of D writes ENTERED_DR from ShowDebit. Every other
                        // value writes ENTERED_CR from ShowCredit, and the two statements differ
                        // only in that column.
                        if (dt.Rows[i]["Debit_Credit"].ToString().Trim() == "D")
                        {
                            // DATE_CREATED is today's date as text in yyyy/MM/dd, the same layout
                            // as the to_date mask. The posting date and last day of month come
                            // from the session and must use that layout too.
                            query = "INSERT INTO " + oracleTable + " (STATUS,SET_OF_BOOKS_ID,CREATED_BY,DATE_CREATED,CURRENCY_CODE,ACTUAL_FLAG,USER_JE_CATEGORY_NAME,USER_JE_SOURCE_NAME,CURRENCY_CONVERSION_DATE,ACCOUNTING_DATE,CODE_COMBINATION_ID,ENTERED_DR,SEGMENT1,SEGMENT2,SEGMENT3,SEGMENT4) VALUES "
                            + "('NEW', 1, 1029, to_date('" + DateTime.Now.ToString("yyyy/MM/dd") + "','yyyy/mm/dd'), 'SGD','A','Payroll','LORREREX', to_date(:PostingDate,'yyyy/mm/dd'),to_date(:LastDayOfMonth,'yyyy/mm/dd'),NULL,:Amount,'04',:GLCode,:CostCentre,'000')";
                            amount = Convert.ToDecimal(dt.Rows[i]["ShowDebit"]?.ToString());
                        }
                        else
                        {
                            query = "INSERT INTO " + oracleTable + " (STATUS,SET_OF_BOOKS_ID,CREATED_BY,DATE_CREATED,CURRENCY_CODE,ACTUAL_FLAG,USER_JE_CATEGORY_NAME,USER_JE_SOURCE_NAME,CURRENCY_CONVERSION_DATE,ACCOUNTING_DATE,CODE_COMBINATION_ID,ENTERED_CR,SEGMENT1,SEGMENT2,SEGMENT3,SEGMENT4) VALUES "
                                   + "('NEW', 1, 1029, to_date('" + DateTime.Now.ToString("yyyy/MM/dd") + "','yyyy/mm/dd'), 'SGD','A','Payroll','LORREREX', to_date(:PostingDate,'yyyy/mm/dd'),to_date(:LastDayOfMonth,'yyyy/mm/dd'),NULL,:Amount,'04',:GLCode,:CostCentre,'000')";
                            amount = Convert.ToDecimal(dt.Rows[i]["ShowCredit"]?.ToString());
                        }

                        // A new command is built for each row on the same connection.
                        // ExecuteNonQuery runs it at once, and the row count it returns is not
                        // checked.
                        command = new OracleCommand(query, con);
                        // A missing session value becomes DBNull, so to_date receives NULL instead
                        // of the call failing here.
                        command.Parameters.AddWithValue("PostingDate", (object)HttpContext.Current.Session["PostingDate"]?.ToString() ?? DBNull.Value);
                        command.Parameters.AddWithValue("LastDayOfMonth", (object)HttpContext.Current.Session["LastDayOfMonth"]?.ToString() ?? DBNull.Value);
                        command.Parameters.AddWithValue("Amount", amount);
                        command.Parameters.AddWithValue("GLCode", dt.Rows[i]["GLCODE"].ToString().Trim());
                        command.Parameters.AddWithValue("CostCentre", dt.Rows[i]["Cost_Centre"].ToString().Trim());
                        Int32 result = command.ExecuteNonQuery();
                    }
                }


            }
            catch (Exception ex)
            {
                // Single quotes in the message are doubled so it can sit inside the SQL literal.
                // This insert goes through DbConn, not the Oracle connection.
                string query1 = "INSERT INTO GLErrorLog VALUES ('" + ex.Message.Replace("'", "''") + "')";
                if (!DbConn.ExecuteNonQuery(query1, false))
                {
                    ErrMsg = "ERROR: 1.  " + DbConn.ErrMsg;
                    return;
                }
            }
        }

        /// <summary>
        /// GL Report PART TIME Staff
        /// </summary>
        public bool GL_Report_PartTime_Test(string FromToEMPSQL, ref DbConnect DbConn,
            Dictionary<string, object> Parameter, String method_)
        {
            // Follows the steps of GL_Report_PartTime over a nested row set: each row of dt is an
            // employee from Get_1, and each row of dt1 is a pay line under it. There is no
            // last-row remainder, no MemoryRelease step and no Excel branch. When Get_1 returns
            // null, it returns false without setting ErrMsg.
            try
            {
                string Debugkey = string.Empty;
                GetCODE(ref DbConn, ref Debugkey);
                method = method_;
                if (GLErrorLog_Delete(ref DbConn) == false)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return false;
                }

                DataTable dtReturn = CreateTable();

                DataTable dt = Get_1(FromToEMPSQL, DbConn, Parameter);
                if (dt == null)
                    return false;
                foreach (DataRow dr in dt.Rows)
                {
                    // dt1 starts as a new empty table and is passed to Split_CPFEMP by reference.
                    // The inner loop walks whatever rows dt1 holds afterwards, reading pay fields
                    // from them and EMP_CODE and CATEGORY from the outer row.
                    DataTable dt1 = new DataTable();
                    Split_CPFEMP(ref dt1);
                    // dtTemp1 is declared once per employee and reassigned for each pay line by
                    // exactly one of the branches below.
                    DataTable dtTemp1 = null;
                    foreach (DataRow dr1 in dt1.Rows)
                    {
                        EMPCODE = dr["EMP_CODE"].ToString().Trim();
                        PAYCODE = dr1["PAYCODE"].ToString().Trim();
                        if (PAYCODE == "CDAC" || PAYCODE == "SDF" || PAYCODE == "CPFEE" || PAYCODE == "CPFER")
                        {
                            // Calculate2 and the time card lookup are not null-checked in their
                            // own branches. A null from either is caught by the check after the
                            // branches.
                            dtTemp1 = Calculate2(DbConn, Parameter["Period"].ToString().Trim(), Parameter["Cycle"].ToString().Trim());
                        }
                        else if (dr1["TRANSTYPE"].ToString() != "ALLOW")
                        {
                            dtTemp1 = GLPartTimeSplitAccordingToTimeCardTable(DbConn, Parameter["Period"].ToString().Trim(), Parameter["Cycle"].ToString().Trim(), dr1["TRANSTYPE"].ToString().Trim());
                        }
                        else if (dr1["TRANSTYPE"].ToString() == "ALLOW")
                        {
                            // As in the main method, an empty first Amount with a FREQUENCY set
                            // switches to the permanent reference split. Here, though, the split
                            // amounts are used as returned, with no last-row remainder.
                            dtTemp1 = Calculate(DbConn, Parameter["Period"].ToString().Trim(), Parameter["Cycle"].ToString().Trim());
                            if (dtTemp1 == null)
                                return false;
                            if (dtTemp1.Rows[0]["Amount"].ToString() == "" && dtTemp1.Rows[0]["FREQUENCY"].ToString() != "")
                            {
                                dtTemp1 = GLPartTimeSplitAccordingToTableRefPerm(DbConn, Parameter["Period"].ToString().Trim(), Parameter["Cycle"].ToString().Trim());
                            }
                            else
                            {
                                // Split amounts that are empty or 0.00 are filled from the pay
                                // line, with AMT_ER for CPFER and AMT_EE otherwise.
                                for (int i = 0; i < dtTemp1.Rows.Count; i++)
                                {
                                    if (dtTemp1.Rows[i]["Amount"].ToString() == "0.00")
                                    {
                                        if (PAYCODE == "CPFEE")
                                            dtTemp1.Rows[i]["Amount"] = dr1["AMT_EE"].ToString();
                                        else if (PAYCODE == "CPFER")
                                            dtTemp1.Rows[i]["Amount"] = dr1["AMT_ER"].ToString();
                                        else
                                            dtTemp1.Rows[i]["Amount"] = dr1["AMT_EE"].ToString();
                                    }
                                    else if (dtTemp1.Rows[i]["Amount"].ToString() == "")
                                    {
                                        if (PAYCODE == "CPFEE")
                                            dtTemp1.Rows[i]["Amount"] = dr1["AMT_EE"].ToString();
                                        else if (PAYCODE == "CPFER")
                                            dtTemp1.Rows[i]["Amount"] = dr1["AMT_ER"].ToString();
                                        else
                                            dtTemp1.Rows[i]["Amount"] = dr1["AMT_EE"].ToString();
                                    }
                                }
                            }
                        }
                        if (dtTemp1 == null)
                        {
                            ErrMsg = DbConn.ErrMsg;
                            return false;
                        }
                        // IsBonus is recomputed for each pay line from the same Cycle parameter,
                        // so it has the same value for all of them.
                        bool IsBonus = false;
                        if (Parameter["Cycle"].ToString().Contains("B") || Parameter["Cycle"].ToString().Contains("1") || Parameter["Cycle"].ToString().Contains("2") || Parameter["Cycle"].ToString().Contains("3") || Parameter["Cycle"].ToString().Contains("4") || Parameter["Cycle"].ToString().Contains("5"))
                            IsBonus = true;
                        // Unlike the main method, AMT_EE and AMT_ER are passed here without
                        // trimming.
                        DataTable dtTemp_Header = Get_3_ReturnDataTable(ref IsSwap, dr1["AMT_EE"].ToString(), dr1["AMT_ER"].ToString(), DbConn, dr1["PAYCODE"].ToString().Trim(), dr["CATEGORY"].ToString().Trim(), Debugkey);
                        if (dtTemp_Header.Rows.Count == 2)
                        {
                            foreach (DataRow drTemp in dtTemp_Header.Rows)
                            {
                                string BonusDr = "";
                                string BonusCr = "";
                                if (PAYCODE == "CPFER" && IsBonus == true)
                                {
                                    Dictionary<string, object> d1 = new Dictionary<string, object>();
                                    d1.Add("Allow_Code", "BONUCPF");
                                    d1.Add("Category", dr["Category"].ToString().Trim());
                                    GLHeaderNew_GetByCategoryAllow_Code(ref DbConn, d1, "Temp");
                                    BonusDr = DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim();
                                    BonusCr = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim();
                                }
                                for (int i = 0; i < dtTemp1.Rows.Count; i++)
                                {
                                    if (dtTemp1.Rows[i]["Amount"].ToString() != "0.00")
                                    {
                                        DataRow _dr = dtReturn.NewRow();
                                        _dr["Debit_Credit"] = drTemp["Debit_Credit"].ToString().Trim();
                                        _dr["EMPCODE"] = dr["EMP_CODE"].ToString().Trim();
                                        _dr["PayCode"] = dr1["PAYCODE"].ToString().Trim();
                                        _dr["Category"] = dr["Category"].ToString().Trim();

                                        if (PAYCODE != "SDF" && PAYCODE != "SDL" && PAYCODE != "FWL" && PAYCODE != "CPFER")
                                        {
                                            if (PAYCODE == "CPFEE")
                                                _dr["Amount1"] = dr1["AMT_EE"].ToString();
                                            else if (PAYCODE == "CPFER")
                                                _dr["Amount1"] = dr1["AMT_ER"].ToString();
                                            else
                                                _dr["Amount1"] = dtTemp1.Rows[i]["Amount"].ToString();
                                        }
                                        else
                                        {
                                            if (PAYCODE == "CPFEE")
                                                _dr["Amount1"] = dr1["AMT_EE"].ToString();
                                            else if (PAYCODE == "CPFER")
                                                _dr["Amount1"] = dr1["AMT_ER"].ToString();
                                            else
                                                _dr["Amount1"] = dtTemp1.Rows[i]["Amount"].ToString();
                                        }
                                        _dr["GLType"] = drTemp["GLType"].ToString().Trim();


                                        // Bonus CPFER lines here put the BONUCPF account code into
                                        // LineDesc as well as GLCode and GLCodeDesc. The main
                                        // method keeps the header's LineDesc instead.
                                        if (PAYCODE == "CPFER" && IsBonus == true)
                                        {
                                            if (drTemp["Debit_Credit"].ToString().Trim() == "D")
                                            {
                                                _dr["GLCode"] = BonusDr;
                                                _dr["GLCodeDesc"] = BonusDr;
                                                _dr["LineDesc"] = BonusDr;
                                                BONU += 1;
                                            }
                                            else
                                            {
                                                _dr["GLCode"] = BonusCr;
                                                _dr["GLCodeDesc"] = BonusCr;
                                                _dr["LineDesc"] = BonusCr;
                                            }
                                        }
                                        else
                                        {
                                            _dr["GLCode"] = drTemp["GLCODE"].ToString().Trim();
                                            _dr["GLCodeDesc"] = drTemp["GLCodeDesc"].ToString().Trim();
                                            _dr["LineDesc"] = drTemp["LineDesc"].ToString().Trim();
                                        }
                                        CheckDebitCredit(ref _dr);
                                        if (_dr["GLType"].ToString().Trim() == "B")
                                            InsertCostCentreAccordingGLPARA(ref DbConn, _dr);
                                        else
                                            _dr["Cost_Centre"] = dtTemp1.Rows[i]["COST_CENTRE"].ToString().Trim();
                                        // Merge rule as in the main method. The amount goes onto
                                        // the matched row.
                                        if (dtTemp1.Rows.Count > 1 && drTemp["GLTYPE"].ToString().Trim() == "P")
                                        {
                                            // A match is updated in place and the new row is
                                            // dropped. With no match, and for every other line,
                                            // the row goes through SumAndInsert whatever the
                                            // output method.
                                            DataRow[] dRows = dtReturn.Select
                                                ("EMPCODE='" + _dr["EMPCODE"].ToString().Trim() + "' AND Cost_Centre='" + _dr["Cost_Centre"].ToString().Trim() + "' AND "
                                              + "PayCode='" + _dr["PayCode"].ToString() + "' AND Debit_Credit='" + _dr["Debit_Credit"].ToString() + "'");
                                            if (dRows.Length != 0)
                                            {
                                                if (dRows[0]["ShowCredit"].ToString() == "0")
                                                    dRows[0]["ShowDebit"] = Convert.ToString(Convert.ToDecimal(_dr["ShowDebit"].ToString())
                                                                                                                    + Convert.ToDecimal(dRows[0]["ShowDebit"].ToString()));
                                                else
                                                    dRows[0]["ShowCredit"] = Convert.ToString(Convert.ToDecimal(_dr["ShowCredit"].ToString())
                                                                                                                    + Convert.ToDecimal(dRows[0]["ShowCredit"].ToString()));
                                            }
                                            else
                                            {
                                                SumAndInsert(_dr, dtReturn);
                                            }
                                        }
                                        else
                                        {
                                            SumAndInsert(_dr, dtReturn);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Logging follows the main method: both sides when no header rows
                            // exist, otherwise the side opposite the first row's DEBIT_CREDIT.
                            if (dtTemp_Header.Rows.Count == 0)
                            {
                                GLErrorLog_Insert(ref DbConn, dr["CATEGORY"].ToString().Trim(), "C");
                                GLErrorLog_Insert(ref DbConn, dr["CATEGORY"].ToString().Trim(), "D");
                            }
                            else if (dtTemp_Header.Rows[0]["DEBIT_CREDIT"].ToString().Trim() == "D")
                                GLErrorLog_Insert(ref DbConn, dr["CATEGORY"].ToString().Trim(), "C");
                            else
                                GLErrorLog_Insert(ref DbConn, dr["CATEGORY"].ToString().Trim(), "D");
                        }

                        // The same BONUCPF account check and logging as in the main method, run
                        // once per pay line.
                        if (PAYCODE == "CPFER" && IsBonus == true)
                        {
                            Dictionary<string, object> d1 = new Dictionary<string, object>();
                            d1.Add("Allow_Code", "BONUCPF");
                            d1.Add("Category", dr["Category"].ToString().Trim());
                            GLHeaderNew_GetByCategoryAllow_Code(ref DbConn, d1, "tmp");
                            if (DbConn.dbDataSet.Tables["tmp"].Rows.Count != 0)
                            {
                                if (DbConn.dbDataSet.Tables["tmp"].Rows[0]["DR_ACCOUNT"].ToString().Trim() == string.Empty && DbConn.dbDataSet.Tables["tmp"].Rows[0]["CR_ACCOUNT"].ToString().Trim() == string.Empty)
                                {
                                    PAYCODE = "BONUCPF";
                                    GLErrorLog_Insert(ref DbConn, dr["CATEGORY"].ToString().Trim(), "C");
                                    GLErrorLog_Insert(ref DbConn, dr["CATEGORY"].ToString().Trim(), "D");
                                }
                                else if (DbConn.dbDataSet.Tables["tmp"].Rows[0]["DR_ACCOUNT"].ToString() == string.Empty)
                                {
                                    PAYCODE = "BONUCPF";
                                    GLErrorLog_Insert(ref DbConn, dr["CATEGORY"].ToString().Trim(), "D");
                                }
                                else if (DbConn.dbDataSet.Tables["tmp"].Rows[0]["CR_ACCOUNT"].ToString() == string.Empty)
                                {
                                    PAYCODE = "BONUCPF";
                                    GLErrorLog_Insert(ref DbConn, dr["CATEGORY"].ToString().Trim(), "C");
                                }
                            }

                        }

                    }
                }
                // The sorted result is added to DbConn.dbDataSet as in the main method, and only
                // when no exception occurred.
                DataView dv = new DataView(dtReturn);
                dv.Sort = Parameter["SortBy"].ToString();
                DbConn.dbDataSet.Tables.Add(dv.ToTable());
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
                return false;
            }
            return true;
        }

    }
}
