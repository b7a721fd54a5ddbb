/*
 * Builds general-ledger lines for part-time payroll by reading payroll transactions and splitting
 * each employee's pay-code amount across cost centres. The query helpers read the class fields
 * EMPCODE and PAYCODE and a parameter dictionary holding Period and Cycle. They build T-SQL text,
 * with values passed through EscapeSqlLiteral and CycleListSql, and load the result into DbConn's
 * dataset under the table name Temp; on failure they set ErrMsg and return null. Calculate and
 * Calculate2 return tables with COST_CENTRE and Amount columns, which is the shape
 * SplitInsert_PartTime reads from dtTemp4 and merges into dt. A cycle string containing B switches
 * Get_1_GLPartTime and Get_2_GARNONO to their B-cycle handling.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using Lorrerex.DbUtil;
using System.Resources;
using System.Runtime.CompilerServices;
using Aspose.Cells;
using Renci.SshNet;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    using EMSGlobal = Lorrerex.eSolution.ePayroll.Adapters.EMSGlobal;
    public partial class GLAdapter
    {
        /// <summary>
        /// Adds one GL line to dt for each non-zero split row in dtTemp4. The employee and pay code
        /// come from drTemp2, the side and GL mapping from drTemp3, and the category from drTemp1.
        /// A line that matches an existing line in dt is folded into it instead of being added.
        /// </summary>
        void SplitInsert_PartTime(DbConnect DbConn, Dictionary<string, object> Parameter, DataTable dt, DataTable dtTemp4, DataRow drTemp3, DataRow drTemp2, DataRow drTemp1, string CODE)
        {
            // Nothing is added when dtTemp4 has zero or one row, or when the mapping's GLTYPE is
            // not P.
            if (dtTemp4.Rows.Count > 1)
            {
                if (drTemp3["GLTYPE"].ToString().Trim() == "P")
                {
                    string BONUCPF_DR_GLCode = "";
                    string BONUCPF_CR_GLCode = "";

                    bool checkFirst = false;

                    // Contains looks for the character anywhere in the Cycle text. A cycle list
                    // such as "E1" therefore sets checkFirst, because it contains the digit 1.
                    if (Parameter["Cycle"].ToString().Contains("B")
                    || Parameter["Cycle"].ToString().Contains("1")
                    || Parameter["Cycle"].ToString().Contains("2")
                    || Parameter["Cycle"].ToString().Contains("3")
                    || Parameter["Cycle"].ToString().Contains("4")
                    || Parameter["Cycle"].ToString().Contains("5"))
                    {
                        checkFirst = true;
                    }

                    if (PAYCODE == "CPFER" && checkFirst)
                    {
                        Dictionary<string, object> Parameter2 = new Dictionary<string, object>();
                        Parameter2.Add("Allow_Code", "BONUCPF");
                        Parameter2.Add("Category", drTemp2["Category"].ToString().Trim());
                        // Loads the BONUCPF header for drTemp2's category. Rows[0] throws if no
                        // header row comes back. Both accounts are read once and reused for every
                        // split row below.
                        GLHeaderNew_GetByCategoryAllow_Code(ref DbConn, Parameter2, "Temp");
                        BONUCPF_DR_GLCode = DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim();
                        BONUCPF_CR_GLCode = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim();
                    }

                    for (int intTempCounter4 = 0; intTempCounter4 < dtTemp4.Rows.Count; intTempCounter4++)
                    {
                        // The test compares text, so only an Amount written exactly as "0" is
                        // skipped; "0.00" still produces a line.
                        if (dtTemp4.Rows[intTempCounter4]["Amount"].ToString() != "0")
                        {
                            DataRow dr = dt.NewRow();
                            dr["Debit_Credit"] = drTemp3["Debit_Credit"].ToString().Trim();
                            dr["EMPCODE"] = drTemp2["EMPCODE"].ToString().Trim();
                            dr["PayCode"] = drTemp2["PAYCODE"].ToString().Trim();
                            dr["Category"] = drTemp1["Category"].ToString().Trim();

                            // Both branches pick the amount the same way. CPFEE takes AMT_EE and
                            // CPFER takes AMT_ER from drTemp2, which is the employee-level figure
                            // repeated on every split row. Every other pay code takes this split
                            // row's own Amount.
                            if (PAYCODE != "SDF" && PAYCODE != "SDL" && PAYCODE != "FWL" && PAYCODE != "CPFER")
                            {
                                if (PAYCODE == "CPFEE")
                                    dr["Amount1"] = drTemp2["AMT_EE"].ToString();
                                else if (PAYCODE == "CPFER")
                                    dr["Amount1"] = drTemp2["AMT_ER"].ToString();
                                else
                                    dr["Amount1"] = dtTemp4.Rows[intTempCounter4]["Amount"].ToString();
                            }
                            else
                            {
                                if (PAYCODE == "CPFEE")
                                    dr["Amount1"] = drTemp2["AMT_EE"].ToString();
                                else if (PAYCODE == "CPFER")
                                    dr["Amount1"] = drTemp2["AMT_ER"].ToString();
                                else
                                {
                                    dr["Amount1"] = dtTemp4.Rows[intTempCounter4]["Amount"].ToString();
                                }
                            }

                            dr["GLType"] = drTemp3["GLType"].ToString().Trim();

                            // For CPFER when checkFirst is set, the debit side puts the BONUCPF
                            // debit account into the code, code description and line description,
                            // and increments the BONU counter. The credit side uses the BONUCPF
                            // credit account instead.
                            if (PAYCODE == "CPFER" && checkFirst)
                            {
                                if (drTemp3["Debit_Credit"].ToString().Trim() == "D")
                                {
                                    dr["GLCode"] = BONUCPF_DR_GLCode;
                                    dr["GLCodeDesc"] = BONUCPF_DR_GLCode;
                                    dr["LineDesc"] = BONUCPF_DR_GLCode;
                                    BONU++;
                                }
                                else
                                {
                                    dr["GLCode"] = BONUCPF_CR_GLCode;
                                    dr["GLCodeDesc"] = BONUCPF_CR_GLCode;
                                    dr["LineDesc"] = BONUCPF_CR_GLCode;
                                }
                            }
                            else
                            {
                                dr["GLCode"] = drTemp3["GLCODE"].ToString().Trim();
                                dr["GLCodeDesc"] = drTemp3["GLCodeDesc"].ToString().Trim();
                                dr["LineDesc"] = drTemp3["LineDesc"].ToString().Trim();
                            }

                            // CheckDebitCredit runs on the filled row before the cost-centre step
                            // and the merge. The merge below reads ShowDebit and ShowCredit from
                            // this row.
                            CheckDebitCredit(ref dr);
                            // Type B lines get their cost centre from
                            // InsertCostCentreAccordingGLPARA. Every other type takes this split
                            // row's COST_CENTRE, which is what spreads the amount across centres.
                            if (dr["GLType"].ToString().Trim() == "B")
                                InsertCostCentreAccordingGLPARA(ref DbConn, dr);
                            else
                            {
                                dr["Cost_Centre"] = dtTemp4.Rows[intTempCounter4]["COST_CENTRE"].ToString().Trim();
                            }

                            // Looks for a line already in dt with the same employee, cost centre,
                            // pay code and debit/credit side.
                            DataRow[] drs = dt.Select("EMPCODE='" + dr["EMPCODE"].ToString().Trim() + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim() + "' AND PayCode='" +
                                          dr["PayCode"].ToString() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString() + "'");

                            if (drs.Length != 0)
                            {
                                // Adds into the first match only. If that match's ShowCredit is
                                // "0", the debits are summed; otherwise the credits are. Example:
                                // a match with ShowDebit 100 and ShowCredit 0, plus a new
                                // ShowDebit of 40, gives 140. Convert.ToDecimal throws on empty or
                                // non-numeric text.
                                if (drs[0]["ShowCredit"].ToString() == "0")
                                    drs[0]["ShowDebit"] = Convert.ToString(Convert.ToDecimal(dr["ShowDebit"].ToString()) + Convert.ToDecimal(drs[0]["ShowDebit"].ToString()));
                                else
                                    drs[0]["ShowCredit"] = Convert.ToString(Convert.ToDecimal(dr["ShowCredit"].ToString()) + Convert.ToDecimal(drs[0]["ShowCredit"].ToString()));
                            }
                            else
                            {
                                // With no match, SumAndInsert is left to put the new line into dt.
                                SumAndInsert(dr, dt);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; a'b becomes
        /// a''b. A null value stays null.
        /// </summary>
        static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns a comma-separated cycle list into the inside of an IN ('...') clause. It trims
        /// spaces and single quotes from each item, escapes it, then joins the items with ','.
        /// Example: "'E1', 'E2'" gives E1','E2, so the caller's IN ('" + ... + "') reads IN
        /// ('E1','E2'). Null returns null, and an empty string yields a single empty item.
        /// </summary>
        static string CycleListSql(string cycles)
        {
            if (cycles == null)
                return null;
            string[] items = cycles.Split(',');
            for (int i = 0; i < items.Length; i++)
                items[i] = EscapeSqlLiteral(items[i].Trim(' ', '\''));
            return string.Join("','", items);
        }

        #region Temp
        /// <summary>
        /// Returns the cost-centre split for the current EMPCODE and PAYCODE in the given period
        /// and cycles. Cost centres and amounts come from TABLE_REFPERM (per Working_Store), with
        /// P_HTRX as the fallback. The caller must set EMPCODE and PAYCODE before calling.
        /// </summary>
        DataTable Calculate(DbConnect DbConn, string Period, string Cycle)
        {
            string EmpCodeSql = EscapeSqlLiteral(EMPCODE);
            string PayCodeSql = EscapeSqlLiteral(PAYCODE);
            Period = EscapeSqlLiteral(Period);
            Cycle = CycleListSql(Cycle);

            // Compares the P_HTRX total of AMT_EE with the TABLE_REFPERM total of VALUE_EE, and
            // writes a GLErrorLog row when they differ; @Amount holds P_HTRX minus REFPERM. With
            // no Working_Store, it returns one P_HTRX cost centre with amount 0.00. With exactly
            // one non-zero REFPERM row, that store gets the whole P_HTRX total. With none, each
            // P_HTRX row carries the total. Otherwise each store/frequency group gets its own sum,
            // and a zero-sum group gets @Amount. Example: P_HTRX 350, stores S1 200, S2 100, S3 0
            // gives S1 200, S2 100, S3 50.
            string CommandText = "DECLARE @Working_Store VARCHAR(20),"
                                +"\r\n@Amount DECIMAL(10,2),"
                                +"\r\n@Amount_P_HTRX DECIMAL(10,2),"
                                +"\r\n@Amount_TABLE_REFPERM DECIMAL(10,2),"
                                +"\r\n@Count INT"
                                +"\r\n"
                                +"\r\nSELECT @Count = COUNT(VALUE_EE) FROM TABLE_REFPERM WHERE EMP_NO = '"+EmpCodeSql+"' AND FIELD = '"+PayCodeSql+"' AND Period = '"+Period+"' AND Cycle IN ('"+Cycle+"') AND VALUE_EE <> 0"
                                +"\r\n"
                                +"\r\nSELECT @Working_Store = Working_Store"
                                +"\r\nFROM TABLE_REFPERM"
                                +"\r\nWHERE EMP_NO = '"+EmpCodeSql+"' AND FIELD = '"+PayCodeSql+"' AND Period = '"+Period+"' AND Cycle IN ('"+Cycle+"')"
                                +"\r\nGROUP BY FIELD, Working_Store"
                                +"\r\n"
                                +"\r\nSELECT @Amount_P_HTRX = SUM(AMT_EE) FROM P_HTRX"
                                +"\r\nWHERE EMPCODE = '"+EmpCodeSql+"' AND PAYCODE = '"+PayCodeSql+"' AND Period = '"+Period+"' AND Cycle IN ('"+Cycle+"')"
                                +"\r\n"
                                +"\r\nSELECT @Amount_TABLE_REFPERM = SUM(VALUE_EE) FROM TABLE_REFPERM"
                                +"\r\nWHERE EMP_NO = '"+EmpCodeSql+"' AND FIELD = '"+PayCodeSql+"' AND Period = '"+Period+"' AND Cycle IN ('"+Cycle+"')"
                                +"\r\n"
                                +"\r\nIF (@Amount_P_HTRX <> @Amount_TABLE_REFPERM)"
                                +"\r\n   INSERT INTO GLErrorLog VALUES ('EMP_NO = "+EmpCodeSql+", PAYCODE = "+PayCodeSql+" Amount in TABLE_REFPERM and P_HTRX is not match.')"
                                +"\r\nSET @Amount = @Amount_P_HTRX - @Amount_TABLE_REFPERM"
                                +"\r\n"
                                +"\r\nIF (@Working_Store IS NULL OR @Working_Store = '')"
                                +"\r\nBEGIN"
                                +"\r\n    SELECT TOP 1 COSTCENTER COST_CENTRE, 0.00 Amount FROM P_HTRX WHERE EMPCODE = '" + EmpCodeSql + "' AND PAYCODE = '" + PayCodeSql + "' AND Period = '" + Period + "' AND Cycle IN ('" + Cycle + "')"
                                +"\r\nEND"
                                +"\r\nELSE"
                                +"\r\nBEGIN"
                                +"\r\n    IF (@Count = 1)"
                                +"\r\n        SELECT FIELD, Working_Store COST_CENTRE, @Amount_P_HTRX Amount, '' FREQUENCY FROM TABLE_REFPERM WHERE EMP_NO = '"+EmpCodeSql+"' AND FIELD = '"+PayCodeSql+"' AND Period = '"+Period+"' AND Cycle IN ('"+Cycle+"') AND VALUE_EE <> 0"
                                +"\r\n    ELSE IF (@Count = 0)"
                                +"\r\n        SELECT PAYCODE FIELD, COSTCENTER COST_CENTRE, @Amount_P_HTRX Amount, NULL FREQUENCY FROM P_HTRX WHERE EMPCODE = '"+EmpCodeSql+"' AND PAYCODE = '"+PayCodeSql+"' AND PERIOD = '"+Period+"' AND CYCLE IN ('"+Cycle+"')"
                                +"\r\n    ELSE"
                                +"\r\n        SELECT FIELD, Working_Store COST_CENTRE,"
                                +"\r\n        'Amount' = CASE"
                                +"\r\n        WHEN SUM(VALUE_EE) <> 0 THEN SUM(VALUE_EE)"
                                +"\r\n        WHEN SUM(VALUE_EE) = 0 THEN @Amount"
                                +"\r\n        END,"
                                +"\r\n        FREQUENCY"
                                +"\r\n        FROM TABLE_REFPERM WHERE EMP_NO = '"+EmpCodeSql+"' AND FIELD = '"+PayCodeSql+"' AND Period = '"+Period+"' AND Cycle IN ('"+Cycle+"') GROUP BY FIELD, Working_Store, FREQUENCY"
                                +"\r\nEND";

            // On a failed query, ErrMsg gets a prefix naming this method and null is returned. On
            // success, the dataset's Temp table is returned.
            if (!DbConn.OpenTable(CommandText, "Temp"))
            {
                ErrMsg = "Calculate Part has problem : " + DbConn.ErrMsg;
                return null;
            }
            else
                return DbConn.dbDataSet.Tables["Temp"];
        }

        /// <summary>
        /// Returns one row per matching P_HTRX record with its cost centre and an amount column
        /// chosen by PAYCODE. The rows are not summed and TABLE_REFPERM is not consulted.
        /// </summary>
        DataTable Calculate2(DbConnect DbConn, string Period, string Cycle)
        {
            string PayCode1 = "";
            string Amount = "";

            // CPFEE and CPFER are both read from the CPFEMP transaction, so they differ only in
            // which amount column is taken.
            if (PAYCODE == "CPFEE" || PAYCODE == "CPFER")
                PayCode1 = "CPFEMP";
            else
                PayCode1 = EscapeSqlLiteral(PAYCODE);

            // SDF and CPFER take the employer column, CDAC and CPFEE the employee column. Every
            // other pay code gets a literal 0.00 for each row.
            if (PAYCODE == "SDF" || PAYCODE == "CPFER")
                Amount = "AMT_ER";
            else if (PAYCODE == "CDAC" || PAYCODE == "CPFEE")
                Amount = "AMT_EE";
            else
                Amount = "0.00";

            // Amount is spliced in as a column expression rather than a quoted value, so it can
            // only be one of the three fixed choices above.
            string CommandText = "SELECT COSTCENTER COST_CENTRE, " + Amount + " Amount FROM P_HTRX WHERE EMPCODE = '" + EscapeSqlLiteral(EMPCODE) + "'" +
                                " AND PAYCODE = '" + PayCode1 + "' AND PERIOD = '" + EscapeSqlLiteral(Period) + "' AND CYCLE IN ('" + CycleListSql(Cycle) + "')";

            if (!DbConn.OpenTable(CommandText, "Temp"))
            {
                ErrMsg = "Calculate2 has problem : " + DbConn.ErrMsg;
                return null;
            }
            else
                return DbConn.dbDataSet.Tables["Temp"];
        }

        #endregion

        #region Get_1_GLPartTime 
        /// <summary>
        /// Loads the per-employee, per-pay-code transaction totals used as the source for part-time
        /// GL lines. FromToEmpSQL is inserted unquoted inside IN (...), so it must already be a
        /// valid SQL value list.
        /// </summary>
        DataTable Get_1_GLPartTime(string FromToEmpSQL, DbConnect DbConn, Dictionary<string, object> Parameter)
        {
            string CommandText = "";
            string CYCLE_CHECK = Parameter["Cycle"].ToString();

            // When the cycle text has a B, each of E, M and S that is still present strips the
            // first four characters, checked in that order on the already-shortened text. Example:
            // "B1, E1" contains E, so it becomes "E1"; M and S are then absent. Text shorter than
            // four characters at any strip makes Substring throw.
            if (CYCLE_CHECK.Contains("B"))
            {
                if (CYCLE_CHECK.Contains("E"))
                    CYCLE_CHECK = CYCLE_CHECK.Substring(4, CYCLE_CHECK.Length - 4);
                if (CYCLE_CHECK.Contains("M"))
                    CYCLE_CHECK = CYCLE_CHECK.Substring(4, CYCLE_CHECK.Length - 4);
                if (CYCLE_CHECK.Contains("S"))
                    CYCLE_CHECK = CYCLE_CHECK.Substring(4, CYCLE_CHECK.Length - 4);
            }

            string XQuery = string.Empty;
            string UQuery = string.Empty;
            EMSGlobal refGlobal = new EMSGlobal();

            // The session must hold an EPayrollToken. Its XQuery, and the EmsGlobalQuery text when
            // UQUERY is set, are spliced between the WHERE conditions and GROUP BY, so that text
            // has to read as a continuation of the WHERE clause.
            if (((ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
            {
                XQuery += ((ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                XQuery += "\r\n";
            }
            if (((ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY != "")
            {
                UQuery += refGlobal.EmsGlobalQuery();
                UQuery += "\r\n";
            }

            // Period and both cycle lists are escaped here. CycleCheckSql, the trimmed list, is
            // only used by the B-cycle query.
            string PeriodSql = EscapeSqlLiteral(Parameter["Period"]?.ToString());
            string CycleSql = CycleListSql(Parameter["Cycle"]?.ToString());
            string CycleCheckSql = CycleListSql(CYCLE_CHECK);

            // Without B, the query joins P_HTRX to EMPSERV for the same period and groups by cost
            // centre. Summary and rate pay codes in the NOT IN list are excluded. A row is kept
            // only when its EE or ER sum is non-zero and it is not a trial run (TRIAL_RUN T).
            if (!Parameter["Cycle"].ToString().Contains("B"))
            {
                CommandText = "SELECT * FROM" +
                    "\r\n(" +
                    "\r\n    SELECT" +
                    "\r\n        EMPLOYEE.EMP_NO EMPCODE, P.COMPANY, P.CATEGORY, P.PAYCODE, SUM(AMT_EE) AMT_EE, SUM(AMT_ER) AMT_ER, P.TRIAL_RUN, RTRIM(P.TRANSTYPE) TRANSTYPE, RTRIM(P.COSTCENTER) COST_CENTRE," +
                    "\r\n        'SELECT' =" +
                    "\r\n        CASE" +
                    "\r\n            WHEN SUM(AMT_EE) <> 0 OR SUM(AMT_ER) <> 0 THEN '1'" +
                    "\r\n            WHEN SUM(AMT_EE) <> '' OR SUM(AMT_ER) <> '' THEN '1'" +
                    "\r\n        END" +
                    "\r\n    FROM" +
                    "\r\n        P_HTRX P, EMPSERV ES, EMPLOYEE" +
                    "\r\n    WHERE" +
                    "\r\n        ES.EMP_NO = P.EMPCODE AND EMPLOYEE.EMP_NO = P.EMPCODE AND" +
                    "\r\n        P.PERIOD = '" + PeriodSql + "' AND ES.PERIOD ='" + PeriodSql + "' AND" +
                    "\r\n        P.CYCLE IN ('" + CycleSql + "') AND" +
                    "\r\n        P.PAYCODE NOT IN ('BASICNVC', 'CPF_WAGE', 'DAILY_RATE', 'GROSS_WAGE', 'HOURLY_RATE', 'NETT_WAGE', 'TOTAL_ALLOWANCE', 'TOTAL_BONUS', 'TOTAL_CPF', 'TOTAL_DEDUCTION', 'NVC', 'NPL Day-C', 'NPL Day-L', 'NPL Day-N', 'NPL Day-O', 'NPL Hr-C', 'NPL Hr-L', 'OTAMT', 'ANLV_YTD', 'TOTAL_NPL', 'FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'Absent-C', 'Absent-L', 'Absent-N', 'Absent-O','TOTAL_GROSS_WAGE') AND" +
                    "\r\n        EMPLOYEE.EMP_NO IN (" + FromToEmpSQL + ") " +
                    "\r\n" + XQuery + UQuery +
                    "    GROUP BY" +
                    "\r\n        EMPLOYEE.EMP_NO, P.COMPANY, P.CATEGORY, P.EMPCODE, P.PAYCODE, P.TRIAL_RUN, P.TRANSTYPE, P.COSTCENTER" +
                    "\r\n)A" +
                    "\r\n    WHERE" +
                    "\r\n        A.[SELECT] = '1' AND (A.TRIAL_RUN <> 'T' OR A.TRIAL_RUN IS NULL)";
            }
            else
            {
                // With B, @A_AMT_ER sums the employer amounts over all requested cycles and
                // @B_AMT_ER over the trimmed CYCLE_CHECK list, with NULL treated as 0. The main
                // result groups per pay code without cost centre. A second branch unions in a
                // BONUCPF row per matching category, carrying @B_AMT_ER in both amount columns.
                // The UNION takes column names from the first branch, matches columns by position,
                // and drops duplicate rows.
                CommandText = "DECLARE @A_AMT_ER DECIMAL(10,2)" +
                            "\r\nSELECT @A_AMT_ER = SUM(AMT_ER) FROM P_HTRX P" +
                            "\r\nWHERE P.PERIOD = '" + PeriodSql + "' AND P.CYCLE IN ('" + CycleSql + "') AND" +
                            "\r\n(P.TRIAL_RUN <> 'T' OR P.TRIAL_RUN IS NULL) AND" +
                            "\r\nP.EMPCODE IN (" + FromToEmpSQL + ") AND" +
                            "\r\nP.PAYCODE NOT IN ('BASICNVC', 'CPF_WAGE', 'DAILY_RATE', 'GROSS_WAGE', 'HOURLY_RATE', 'NETT_WAGE', 'TOTAL_ALLOWANCE', 'TOTAL_BONUS', 'TOTAL_CPF', 'TOTAL_DEDUCTION', 'NVC', 'NPL Day-C', 'NPL Day-L', 'NPL Day-N', 'NPL Day-O', 'NPL Hr-C', 'NPL Hr-L', 'OTAMT', 'ANLV_YTD', 'TOTAL_NPL', 'FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'FIXED_FWL', 'Absent-C', 'Absent-L', 'Absent-N', 'Absent-O','TOTAL_GROSS_WAGE')" +
                            "\r\n" +
                            "\r\nDECLARE @B_AMT_ER DECIMAL(10,2)" +
                            "\r\nSELECT @B_AMT_ER = SUM(AMT_ER) FROM P_HTRX P" +
                            "\r\nWHERE P.PERIOD = '" + PeriodSql + "' AND P.CYCLE IN ('" + CycleCheckSql + "') AND" +
                            "\r\n(P.TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) AND" +
                            "\r\nP.EMPCODE IN (" + FromToEmpSQL + ") AND" +
                            "\r\nP.PAYCODE NOT IN ('BASICNVC', 'CPF_WAGE', 'DAILY_RATE', 'GROSS_WAGE', 'HOURLY_RATE', 'NETT_WAGE', 'TOTAL_ALLOWANCE', 'TOTAL_BONUS', 'TOTAL_CPF', 'TOTAL_DEDUCTION', 'NVC', 'NPL Day-C', 'NPL Day-L', 'NPL Day-N', 'NPL Day-O', 'NPL Hr-C', 'NPL Hr-L', 'OTAMT', 'ANLV_YTD', 'TOTAL_NPL', 'FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'FIXED_FWL', 'Absent-C', 'Absent-L', 'Absent-N', 'Absent-O','TOTAL_GROSS_WAGE')" +
                            "\r\n" +
                            "\r\nDECLARE @RESULT DECIMAL(10,2)" +
                            "\r\nIF (@A_AMT_ER IS NULL) SET @A_AMT_ER = 0" +
                            "\r\nIF (@B_AMT_ER IS NULL) SET @B_AMT_ER = 0" +
                            "\r\nSET @RESULT = @A_AMT_ER - @B_AMT_ER" +
                            "\r\n" +
                            "\r\nSELECT * FROM" +
                            "\r\n(" +
                            "\r\nSELECT P.EMPCODE, P.COMPANY, P.CATEGORY, P.PAYCODE, SUM(AMT_EE) AMT_EE, SUM(AMT_ER) AMT_ER, P.TRIAL_RUN, RTRIM(P.TRANSTYPE) TRANSTYPE," +
                            "\r\n'SELECT' = CASE" +
                            "\r\nWHEN SUM(AMT_EE) <> 0 OR SUM(AMT_ER) <> 0 THEN '1'" +
                            "\r\nWHEN SUM(AMT_EE) <> '' OR SUM(AMT_ER) <> '' THEN '1'" +
                            "\r\nEND" +
                            "\r\nFROM P_HTRX P, EMPLOYEE" +
                            "\r\nWHERE P.PERIOD = '" + PeriodSql + "' AND P.CYCLE IN ('" + CycleSql + "') AND" +
                            "\r\nP.EMPCODE=EMPLOYEE.EMP_NO AND" +
                            "\r\nP.EMPCODE IN (" + FromToEmpSQL + ") AND" +
                            "\r\nP.PAYCODE NOT IN ('BASICNVC', 'CPF_WAGE', 'DAILY_RATE', 'GROSS_WAGE', 'HOURLY_RATE', 'NETT_WAGE', 'TOTAL_ALLOWANCE', 'TOTAL_BONUS', 'TOTAL_CPF', 'TOTAL_DEDUCTION', 'NVC', 'NPL Day-C', 'NPL Day-L', 'NPL Day-N', 'NPL Day-O', 'NPL Hr-C', 'NPL Hr-L', 'OTAMT', 'ANLV_YTD', 'TOTAL_NPL', 'FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'FIXED_FWL', 'Absent-C', 'Absent-L', 'Absent-N', 'Absent-O','TOTAL_GROSS_WAGE')" +
                            "\r\n" + XQuery + UQuery +
                            "GROUP BY P.COMPANY, P.CATEGORY, P.EMPCODE, P.PAYCODE, P.TRIAL_RUN, P.TRANSTYPE" +
                            "\r\n" +
                            "\r\nUNION" +
                            "\r\n" +
                            "\r\nSELECT P.EMPCODE, P.COMPANY, P.CATEGORY, ALLOW_CODE PAYCODE, @B_AMT_ER AMT_EE, @B_AMT_ER MT_ER, '1', '', ''" +
                            "\r\nFROM GLHEADER_NEW GHN, P_HTRX P, EMPLOYEE" +
                            "\r\nWHERE GHN.CATEGORY = P.CATEGORY AND ALLOW_CODE = 'BONUCPF' AND" +
                            "\r\nP.EMPCODE=EMPLOYEE.EMP_NO AND" +
                            "\r\nP.PERIOD = '" + PeriodSql + "' AND P.CYCLE IN ('" + CycleSql + "') AND" +
                            "\r\nP.EMPCODE IN (" + FromToEmpSQL + ") AND" +
                            "\r\nP.PAYCODE NOT IN ('BASICNVC', 'CPF_WAGE', 'DAILY_RATE', 'GROSS_WAGE', 'HOURLY_RATE', 'NETT_WAGE', 'TOTAL_ALLOWANCE', 'TOTAL_BONUS', 'TOTAL_CPF', 'TOTAL_DEDUCTION', 'NVC', 'NPL Day-C', 'NPL Day-L', 'NPL Day-N', 'NPL Day-O', 'NPL Hr-C', 'NPL Hr-L', 'OTAMT', 'ANLV_YTD', 'TOTAL_NPL', 'FIXED_SDF', 'FIXED_CPF_EE', 'FIXED_CPF_ER', 'FIXED_FWL', 'FIXED_FWL', 'Absent-C', 'Absent-L', 'Absent-N', 'Absent-O','TOTAL_GROSS_WAGE')" +
                            "\r\n" + XQuery + UQuery +
                            ")A" +
                            "\r\nWHERE A.[SELECT] = '1' AND (A.TRIAL_RUN <> 'T' OR A.TRIAL_RUN IS NULL)";
            }

            // On failure, ErrMsg is prefixed with this method's name and null is returned.
            if (!DbConn.OpenTable(CommandText, "Temp"))
            {
                ErrMsg = "Get_1_GLPartTime has problem : " + DbConn.ErrMsg;
                return null;
            }
            else
                return DbConn.dbDataSet.Tables["Temp"];
        }
        #endregion
		
        /// <summary>
        /// Lists the distinct employee, company and category combinations that have transactions in
        /// the period and cycles, filtered by FromToEMPSQL and the session's extra query text. It
        /// then runs GL_FULLTIME_SELECT_EMPLOYEE into the same Temp table name.
        /// </summary>
        DataTable Get_1(string FromToEMPSQL, DbConnect DbConn, Dictionary<string, object> parameter_Employee)
        {
            string XQuery = string.Empty;
            string UQuery = string.Empty;
            EMSGlobal refGlobal = new EMSGlobal();
            if (((ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery != "")
            {
                XQuery += ((ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
                XQuery += "\r\n";
            }
            if (((ePayroll.EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).UQUERY != "")
            {
                UQuery = refGlobal.EmsGlobalQuery();
                UQuery += "\r\n";
            }
            string PeriodSql = EscapeSqlLiteral(parameter_Employee["Period"]?.ToString());
            string CommandText = "SELECT EMPLOYEE.EMP_NO EMP_CODE, P.COMPANY, P.CATEGORY" +
            "\r\nFROM P_HTRX P, EMPSERV, EMPLOYEE" +
                                    "\r\nWHERE EMPSERV.EMP_NO = P.EMPCODE AND EMPSERV.PERIOD ='" + PeriodSql + "'" +
                                    "\r\nAND EMPLOYEE.EMP_NO = P.EMPCODE AND P.PERIOD = '" + PeriodSql + "'" +
                                    "\r\nAND P.CYCLE IN ('" + CycleListSql(parameter_Employee["Cycle"]?.ToString()) + "')" +
                                    "\r\nAND EMPLOYEE.EMP_NO IN (" + FromToEMPSQL + ")" +
                                    "\r\n" + XQuery + UQuery +
                                    "GROUP BY EMPLOYEE.EMP_NO, P.COMPANY, P.CATEGORY";

            // The stored procedure runs only if the first query succeeds. Either failure copies
            // DbConn.ErrMsg unprefixed and returns null. The table returned is whatever Temp holds
            // after the procedure call.
            if (!DbConn.OpenTable(CommandText, "Temp"))
            {
                ErrMsg = DbConn.ErrMsg;
                return null;
            }
            else if (!DbConn.ExecuteStoredProcedure("GL_FULLTIME_SELECT_EMPLOYEE", "Temp", parameter_Employee))
            {
                ErrMsg = DbConn.ErrMsg;
                return null;
            }
            else
                return DbConn.dbDataSet.Tables["Temp"];
        }

        /// <summary>
        /// Runs SP_SELECTTRANSACTION_FULLTIME with the caller's parameters plus CYCLE_CHECK,
        /// trimmed by the same B/E/M/S rule as Get_1_GLPartTime.
        /// </summary>
        DataTable Get_2_GARNONO(string FromToEMPSQL, DbConnect DbConn, Dictionary<string, object> parameter)
        {
            string CYCLE_CHECK = parameter["Cycle"].ToString();

            if (CYCLE_CHECK.Contains("B"))
            {
                if (CYCLE_CHECK.Contains("E"))
                    CYCLE_CHECK = CYCLE_CHECK.Substring(4, CYCLE_CHECK.Length - 4);
                if (CYCLE_CHECK.Contains("M"))
                    CYCLE_CHECK = CYCLE_CHECK.Substring(4, CYCLE_CHECK.Length - 4);
                if (CYCLE_CHECK.Contains("S"))
                    CYCLE_CHECK = CYCLE_CHECK.Substring(4, CYCLE_CHECK.Length - 4);
            }

            // This adds to the caller's own dictionary. Dictionary.Add throws if CYCLE_CHECK is
            // already present, so the same dictionary cannot be passed twice.
            parameter.Add("CYCLE_CHECK", CYCLE_CHECK);

            // On failure, ErrMsg takes DbConn's message unchanged and null is returned. Otherwise
            // the procedure's result in Temp is returned.
            if (!DbConn.ExecuteStoredProcedure("SP_SELECTTRANSACTION_FULLTIME", "Temp", parameter))
            {
                ErrMsg = DbConn.ErrMsg;
                return null;
            }
            else
                return DbConn.dbDataSet.Tables["Temp"];
        }
    }
}
