/*
 * Turns payroll transactions into general-ledger journal lines. It splits amounts across cost
 * centres, merges matching lines into the result table and logs lookup failures to GLErrorLog. SQL
 * results are stored as named tables in the shared DbConn.dbDataSet ("Temp", "EMPSERV_CST",
 * "dtTempBonus", "dtBonus", "CheckGLPara"), and later steps read those tables back by name, so
 * call order matters. EMPSERV_CST must fill "EMPSERV_CST" before NormalInsert or SplitInsert runs.
 * Those two build each row through PrepareData, set the display amounts with CheckDebitCredit and
 * merge with SumAndInsert into a table shaped by CreateTable. The class fields EMPCODE, PAYCODE,
 * method, SAP_Format, glid, Paycode_split and ErrMsg steer every step.
 */
using System;
using System.Data;
using System.Collections.Generic;

using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class GLAdapter
    {
        /// <summary>
        /// Turns a comma-separated list into the inside of a SQL IN ('...') list, and callers
        /// supply the outer quotes. For example, " A, 'B' " becomes A','B, which the callers wrap
        /// as ('A','B'). Each item is trimmed of blanks and of its own single quotes before
        /// escaping, so pre-quoted and bare input give the same result.
        /// </summary>
        private static string SqlLiteralList(string values)
        {
            // A null list stays null. Concatenated into the SQL it becomes an empty string, giving
            // IN (''), which matches no row.
            if (values == null) return null;
            string[] items = values.Split(',');
            for (int i = 0; i < items.Length; i++)
                items[i] = EscapeSqlLiteral(items[i].Trim().Trim('\''));
            return string.Join("','", items);
        }

        /// <summary>
        /// Adds one dtBonus row for each CPFEMP transaction of the employee in the given period,
        /// tagging each with whether its cycle is listed in GLPARA. The caller's parameter
        /// dictionary must contain a "Period" key, or the lookup throws. A null value there is
        /// passed on as null.
        /// </summary>
        private void CalculateBStatus(ref DbConnect DbConn, Dictionary<string, object> parameter, string EMPCODE)
        {
            // Step 1: select cpfemp, cpfer value and assign it to bonus
            string strSQL = "SELECT AMT_ER, PAYCODE, CYCLE FROM P_HTRX WHERE PERIOD = '" + EscapeSqlLiteral(parameter["Period"]?.ToString()) + "' AND EMPCODE = '" + EscapeSqlLiteral(EMPCODE) + "' AND PAYCODE='CPFEMP'";
            // The result lands in the dataset table "dtTempBonus", which the loop below reads by
            // name.
            DbConn.OpenTable(strSQL, "dtTempBonus");
            // Check that the wether the schema is exist or not.
            if (dtBonus.Columns.Count == 0)
            {
                // The schema is built only once, on the first call while the field has no columns.
                // Only then is the table attached to the dataset. Later calls reach it through
                // DbConn.dbDataSet.Tables["dtBonus"], so it must stay in that same dataset.
                dtBonus.TableName = "dtBonus";
                dtBonus.Columns.Add("EMPCODE", typeof(string));
                dtBonus.Columns.Add("AMT_ER", typeof(string));
                dtBonus.Columns.Add("PAYCODE", typeof(string));
                dtBonus.Columns.Add("CYCLE", typeof(string));
                dtBonus.Columns.Add("GLEXIT", typeof(string));
                DbConn.dbDataSet.Tables.Add(dtBonus);
            }

            // With no CPFEMP rows the loop body never runs and dtBonus is left unchanged. Each
            // found row adds one dtBonus row, so repeated calls for the same employee and period
            // add duplicates.
            for (int ii = 0; ii < DbConn.dbDataSet.Tables["dtTempBonus"].Rows.Count && DbConn.dbDataSet.Tables["dtTempBonus"].Rows.Count > 0; ii++)
            {
                DataRow dr;
                dr = DbConn.dbDataSet.Tables["dtBonus"].NewRow();
                dr["EMPCODE"] = EMPCODE;
                dr["AMT_ER"] = DbConn.dbDataSet.Tables["dtTempBonus"].Rows[ii]["AMT_ER"].ToString();
                dr["PAYCODE"] = DbConn.dbDataSet.Tables["dtTempBonus"].Rows[ii]["PAYCODE"].ToString();
                dr["CYCLE"] = DbConn.dbDataSet.Tables["dtTempBonus"].Rows[ii]["CYCLE"].ToString();
                // GLParaCondition queries GLPARA again for every row, overwriting "CheckGLPara"
                // each time.
                dr["GLEXIT"] = GLParaCondition(ref DbConn, DbConn.dbDataSet.Tables["dtTempBonus"].Rows[ii]["CYCLE"].ToString());
                DbConn.dbDataSet.Tables["dtBonus"].Rows.Add(dr);
            }

        }

        /// <summary>
        /// Returns true when CYCLE matches an entry in the comma-separated PARAMETER of the GLPARA
        /// TORMENEX/BONUCPF row, ignoring case and spaces. With no such row it returns false.
        /// </summary>
        private bool GLParaCondition(ref DbConnect DbConn, string CYCLE)
        {
            //  Step 3:  Get GLPara table Paramete
            string KEY = "BONUCPF";
            // KEY is a constant, so the same single GLPARA row is read on every call, whatever the
            // cycle.
            string strSQL = "SELECT * FROM GLPARA WHERE CODE='TORMENEX' AND [KEY]='" + KEY + "'";
            bool boolCYCLEPara = false;

            string[] PARAMETER = null;
            DbConn.OpenTable(strSQL, "CheckGLPara");
            if (DbConn.dbDataSet.Tables["CheckGLPara"].Rows.Count > 0)
            {
                PARAMETER = DbConn.dbDataSet.Tables["CheckGLPara"].Rows[0]["PARAMETER"].ToString().Split(new char[] { ',' });
                if (PARAMETER.GetUpperBound(0) >= 0)
                {
                    // The loop runs through GetUpperBound, so every listed entry is compared;
                    // e.g. "A,B,C" checks A, B and C.
                    for (int ii = 0; ii <= PARAMETER.GetUpperBound(0); ii++)
                    {
                        // Once a match sets the flag to true, later non-matching entries keep it
                        // true. For example, CYCLE " f1 " matches the entry "F1" after trimming
                        // and upper-casing.
                        boolCYCLEPara = CYCLE.Trim().ToUpper() == PARAMETER[ii].ToString().Trim().ToUpper() ? true : boolCYCLEPara;
                    }
                }
            }

            return boolCYCLEPara;
        }

        /// <summary>
        /// Splits the employee's pay-code amount across working stores in proportion to time-card
        /// hours. It returns the dataset's "Temp" table, or null with ErrMsg set when the query
        /// fails. The fields EMPCODE and PAYCODE select the employee and pay code. Cycle is a comma
        /// list that may carry quotes.
        /// </summary>
        private DataTable GLPartTimeSplitAccordingToTimeCardTable(DbConnect DbConn, string Period, string Cycle, string TransType)
        {
            string strVariable = "";
            // The hour column chosen here must match the one the SQL below sums for @DIVIDEDBY.
            // Each store's hours then divide by the total of the same column: T10_HR for BASIC or
            // wages, TPH_HR for OT1.0C, T15_HR otherwise.
            if (PAYCODE == "BASIC" || TransType == "WAGES")
                strVariable = "T10_HR";
            else if (PAYCODE == "OT1.0C")
                strVariable = "TPH_HR";
            else
                strVariable = "T15_HR";

            // Splitting on both commas and quotes and concatenating strips the list to bare
            // characters. For example, 'F','1' gives F1. The SQL then only tests whether any
            // listed cycle contains the letter F.
            string[] strAllowCycle = Cycle.Split(new char[] { ',', '\'' });
            string strAllowCycle2 = string.Empty;
            for (int i = 0; i < strAllowCycle.Length; i++)
            {
                strAllowCycle2 += strAllowCycle[i];
            }

            // From here Cycle holds the escaped inner IN-list text that the SQL wraps in ('...').
            Cycle = SqlLiteralList(Cycle);
            string strEmpCode = EscapeSqlLiteral(EMPCODE);
            string strPeriod = EscapeSqlLiteral(Period);
            string strPayCode = EscapeSqlLiteral(PAYCODE);

            // The batch first sums hours into @DIVIDEDBY and the pay amount into @Salary. When a
            // cycle contains F, both sums cover the whole period rather than only the listed
            // cycles. The output rows are always limited to the listed cycles. Each store and
            // cycle gets ROUND(SUM(hours/@DIVIDEDBY * @Salary), 2). For example, 30 and 10 hours
            // out of 40 with a salary of 1000 give 750.00 and 250.00. A zero divisor yields 0.00
            // rows. When either sum is NULL, or the salary is zero, neither final SELECT runs.
            string strSQL =
                  "DECLARE\r\n" +
                  "@EMP_NO VARCHAR(20),\r\n" +
                  "@Period VARCHAR(5),\r\n" +
                  "@CheckCycle VARCHAR(20),\r\n" +
                  "@PayCode VARCHAR(20)\r\n\r\n" +

                  "-- Get Total Hour By Cycle Start --\r\n" +
                  "DECLARE\r\n" +
                  "@DIVIDEDBY DECIMAL(10,5),\r\n" +
                  "@TRANSTYPE VARCHAR(20)\r\n\r\n" +

                  "SET @PayCode = '" + strPayCode + "'\r\n" +
                  "SET @CheckCycle = '" + strAllowCycle2 + "'\r\n" +
                  "SET @TRANSTYPE = '" + EscapeSqlLiteral(TransType) + "'\r\n\r\n" +

                  "IF EXISTS (SELECT @CheckCycle WHERE @CheckCycle LIKE '%F%')\r\n" +
                  "BEGIN\r\n" +
                  "    IF (@PayCode = 'BASIC' OR @TRANSTYPE LIKE '%WAGES%')\r\n" +
                  "        SELECT @DIVIDEDBY = SUM(T10_HR) FROM TIMECARD " +
                  "WHERE EMP_NO = '" + strEmpCode + "' AND Period = '" + strPeriod + "'\r\n" +

                  "    ELSE IF (@PayCode = 'OT1.0C')\r\n" +
                  "        SELECT @DIVIDEDBY = SUM(TPH_HR) FROM TIMECARD " +
                  "WHERE EMP_NO = '" + strEmpCode + "' AND Period = '" + strPeriod + "'\r\n" +
                  "    ELSE\r\n" +
                  "        SELECT @DIVIDEDBY = SUM(T15_HR) FROM TIMECARD " +
                  "WHERE EMP_NO = '" + strEmpCode + "' AND Period = '" + strPeriod + "'\r\n" +
                  "END\r\n" +
                  "ELSE\r\n" +
                  "BEGIN\r\n" +
                  "    IF (@PayCode = 'BASIC' OR @TRANSTYPE LIKE '%WAGES%')\r\n" +
                  "        SELECT @DIVIDEDBY = SUM(T10_HR) FROM TIMECARD " +
                  "WHERE EMP_NO = '" + strEmpCode + "' AND Period = '" + strPeriod + "' AND CYCLE IN ('" + Cycle + "')\r\n" +

                  "    ELSE IF (@PayCode = 'OT1.0C')\r\n" +
                  "        SELECT @DIVIDEDBY = SUM(TPH_HR) FROM TIMECARD " +
                  "WHERE EMP_NO = '" + strEmpCode + "' AND Period = '" + strPeriod + "' AND CYCLE IN ('" + Cycle + "')\r\n" +
                  "    ELSE\r\n" +
                  "        SELECT @DIVIDEDBY = SUM(T15_HR) FROM TIMECARD " +
                  "WHERE EMP_NO = '" + strEmpCode + "' AND Period = '" + strPeriod + "' AND CYCLE IN ('" + Cycle + "')\r\n" +
                  "END\r\n\r\n" +

                  "-- Get Basic Salary Start --\r\n" +
                  "DECLARE @Salary DECIMAL(10,5)\r\n" +
                  "IF EXISTS (SELECT @CheckCycle WHERE @CheckCycle LIKE '%F%')\r\n" +
                  "    SELECT @Salary = SUM(AMT_EE) FROM P_HTRX WHERE EMPCODE = '" + strEmpCode + "' " +
                  "AND PERIOD = '" + strPeriod + "' AND PAYCODE = '" + strPayCode + "'\r\n" +
                  "ELSE\r\n" +
                  "    SELECT @Salary = SUM(AMT_EE) FROM P_HTRX WHERE EMPCODE = '" + strEmpCode + "' " +
                  "AND PERIOD = '" + strPeriod + "' AND PAYCODE = '" + strPayCode + "' AND CYCLE IN ('" + Cycle + "')\r\n" +
                  "-- Get Basic Salary End --\r\n\r\n" +

                  "IF (@DIVIDEDBY = 0)\r\n" +
                  "BEGIN\r\n" +
                  "    SELECT\r\n" +
                  "        EMP_NO, WORKING_STORE COST_CENTRE, 0.00 Amount, Cycle\r\n" +
                  "    FROM\r\n" +
                  "        TIMECARD\r\n" +
                  "    WHERE\r\n" +
                  "        EMP_NO = '" + strEmpCode + "' AND\r\n" +
                  "        Period = '" + strPeriod + "' AND\r\n" +
                  "        Cycle IN ('" + Cycle + "')\r\n" +
                  "    GROUP BY\r\n" +
                  "        EMP_NO, WORKING_STORE, Cycle\r\n" +
                  "END\r\n\r\n" +

                  "IF (@DIVIDEDBY <> 0 AND @Salary <> 0)\r\n" +
                  "BEGIN\r\n" +
                  "    SELECT\r\n" +
                  "        EMP_NO, WORKING_STORE COST_CENTRE, ROUND(SUM(((" + strVariable + "/@DIVIDEDBY) * @Salary)), 2) Amount, Cycle\r\n" +
                  "    FROM\r\n" +
                  "        TIMECARD\r\n" +
                  "    WHERE\r\n" +
                  "        EMP_NO = '" + strEmpCode + "' AND\r\n" +
                  "        Period = '" + strPeriod + "' AND\r\n" +
                  "        Cycle IN ('" + Cycle + "')\r\n" +
                  "    GROUP BY\r\n" +
                  "        EMP_NO, WORKING_STORE, Cycle\r\n" +
                  "END";

            // The result shares the "Temp" name with other lookups in this class, such as the one
            // in Bonus_Insert. A caller should read the returned table before another "Temp" query
            // runs.
            if (!DbConn.OpenTable(strSQL, "Temp"))
            {
                ErrMsg = "GLPartTime Split Calculation has problem : " + DbConn.ErrMsg;
                return null;
            }
            return DbConn.dbDataSet.Tables["Temp"];
        }

        /// <summary>
        /// Works like the time-card split, but weights by FREQUENCY from TABLE_REFPERM. The output
        /// rows are further limited to those whose FIELD equals the pay code.
        /// </summary>
        private DataTable GLPartTimeSplitAccordingToTableRefPerm(DbConnect DbConn, string Period, string Cycle)
        {
            // Cycle becomes the inner IN-list text. The @Cycle variable below therefore holds the
            // whole joined list, and the F test looks at that text.
            Cycle = SqlLiteralList(Cycle);
            string strEmpCode = EscapeSqlLiteral(EMPCODE);
            string strPeriod = EscapeSqlLiteral(Period);
            string strPayCode = EscapeSqlLiteral(PAYCODE);

            // The @DIVIDEDBY sum has no FIELD filter, so it totals FREQUENCY over every field of
            // the employee. The output rows keep only the pay code's FIELD. For example,
            // frequencies 2 and 6 for this pay code plus 2 for another field give shares 2/10 and
            // 6/10 of @Salary.
            string strSQL =
                "DECLARE\r\n" +
                "@EMP_NO VARCHAR(20),\r\n" +
                "@Period VARCHAR(5),\r\n" +
                "@Cycle VARCHAR(20),\r\n" +
                "@PayCode VARCHAR(20)\r\n\r\n" +

                "-- Get Total Hour By Cycle Start --\r\n" +
                "DECLARE\r\n" +
                "@DIVIDEDBY DECIMAL(10,5)\r\n\r\n" +

                "SET @Cycle = '" + EscapeSqlLiteral(Cycle) + "'\r\n\r\n" +

                "IF EXISTS (SELECT @Cycle WHERE @Cycle LIKE '%F%')\r\n" +
                "    SELECT @DIVIDEDBY = SUM(FREQUENCY) FROM TABLE_REFPERM " +
                "WHERE EMP_NO = '" + strEmpCode + "' AND Period = '" + strPeriod + "'\r\n" +
                "ELSE\r\n" +
                "    SELECT @DIVIDEDBY = SUM(FREQUENCY) FROM TABLE_REFPERM " +
                "WHERE EMP_NO = '" + strEmpCode + "' AND Period = '" + strPeriod + "' AND CYCLE IN ('" + Cycle + "')\r\n\r\n" +

                "-- Get Basic Salary Start --\r\n" +
                "DECLARE @Salary DECIMAL(10,5)\r\n" +
                "IF EXISTS (SELECT @Cycle WHERE @Cycle LIKE '%F%')\r\n" +
                "    SELECT @Salary = SUM(AMT_EE) FROM P_HTRX WHERE EMPCODE = '" + strEmpCode + "' " + "AND PERIOD = '" + strPeriod + "' AND PAYCODE = '" + strPayCode + "'\r\n" +
                "ELSE\r\n" +
                "    SELECT @Salary = SUM(AMT_EE) FROM P_HTRX WHERE EMPCODE = '" + strEmpCode + "' " + "AND PERIOD = '" + strPeriod + "' AND PAYCODE = '" + strPayCode + "' AND CYCLE IN ('" + Cycle + "')\r\n" +
                "-- Get Basic Salary End --\r\n\r\n" +

                "IF (@DIVIDEDBY = 0)\r\n" +
                "BEGIN\r\n" +
                "    SELECT\r\n" +
                "        EMP_NO, WORKING_STORE COST_CENTRE, 0.00 Amount, Cycle\r\n" +
                "    FROM\r\n" +
                "        TABLE_REFPERM\r\n" +
                "    WHERE\r\n" +
                "        EMP_NO = '" + strEmpCode + "' AND\r\n" +
                "        Period = '" + strPeriod + "' AND\r\n" +
                "        Cycle IN ('" + Cycle + "') AND\r\n" +
                "        FIELD = '" + strPayCode + "'\r\n" +
                "    GROUP BY\r\n" +
                "        EMP_NO, WORKING_STORE, Cycle\r\n" +
                "END\r\n\r\n" +

                "IF (@DIVIDEDBY <> 0 AND @Salary <> 0)\r\n" +
                "BEGIN\r\n" +
                "    SELECT\r\n" +
                "        EMP_NO, WORKING_STORE COST_CENTRE, ROUND(SUM(((FREQUENCY/@DIVIDEDBY) * @Salary)), 2) Amount, Cycle\r\n" +
                "    FROM\r\n" +
                "        TABLE_REFPERM\r\n" +
                "    WHERE\r\n" +
                "        EMP_NO = '" + strEmpCode + "' AND\r\n" +
                "        Period = '" + strPeriod + "' AND\r\n" +
                "        Cycle IN ('" + Cycle + "') AND\r\n" +
                "        FIELD = '" + strPayCode + "'\r\n" +
                "    GROUP BY\r\n" +
                "        EMP_NO, WORKING_STORE, Cycle\r\n" +
                "END";

            // On failure ErrMsg carries the connection's message and the caller receives null, not
            // an empty table.
            if (!DbConn.OpenTable(strSQL, "Temp"))
            {
                ErrMsg = "GLPartTime Split Calculation has problem : " + DbConn.ErrMsg;
                return null;
            }
            return DbConn.dbDataSet.Tables["Temp"];
        }

        /// <summary>
        /// Replaces each combined CPFEMP row with two rows: CPFEE holding the employee amount and
        /// CPFER holding the employer amount. For example, AMT_EE 200 with AMT_ER 340 becomes CPFEE
        /// 200/0 and CPFER 0/340. The table must have the EMPCODE, PAYCODE, AMT_EE, AMT_ER,
        /// TRIAL_RUN and SELECT columns.
        /// </summary>
        private void Split_CPFEMP(ref DataTable dtTemp2)
        {
            DataRow[] drTemps;
            // The matching rows are captured in an array before any rows are added, so the new
            // CPFEE and CPFER rows are not revisited by the loop.
            drTemps = dtTemp2.Select("PAYCODE = 'CPFEMP'");
            if (drTemps.Length != 0)
            {
                foreach (DataRow dr in drTemps)
                {
                    DataRow newdr,newdr2;
                    newdr = dtTemp2.NewRow();
                    newdr["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    newdr["PAYCODE"] = "CPFEE";
                    newdr["AMT_EE"] = dr["AMT_EE"];
                    newdr["AMT_ER"] = 0;
                    newdr["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    newdr["SELECT"] = dr["SELECT"].ToString().Trim();
                    // CATEGORY and CYCLE are copied only when the table has those columns, so
                    // tables without them still work.
                    if(dtTemp2.Columns.Contains("CATEGORY"))newdr["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE")) newdr["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    dtTemp2.Rows.Add(newdr);

                    newdr2 = dtTemp2.NewRow();
                    newdr2["EMPCODE"] = dr["EMPCODE"].ToString().Trim();
                    newdr2["PAYCODE"] = "CPFER";
                    newdr2["AMT_EE"] = 0;
                    newdr2["AMT_ER"] = dr["AMT_ER"];
                    newdr2["TRIAL_RUN"] = dr["TRIAL_RUN"].ToString().Trim();
                    newdr2["SELECT"] = dr["SELECT"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CATEGORY")) newdr2["CATEGORY"] = dr["CATEGORY"].ToString().Trim();
                    if (dtTemp2.Columns.Contains("CYCLE")) newdr2["CYCLE"] = dr["CYCLE"].ToString().Trim();
                    dtTemp2.Rows.Add(newdr2);
                    // The original CPFEMP row is removed after both replacements are added, so its
                    // amounts now exist only in the split rows.
                    dtTemp2.Rows.Remove(dr);
                    // AcceptChanges commits every pending change in the whole table, not just this
                    // pair. Row states set before this call are lost.
                    dtTemp2.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Adds one employer-side bonus line to dt. The debit account comes from the GL header for
        /// the BONUCPF allowance and the row's category. The descriptive fields come from drTemp3,
        /// and the amount is drTemp2's AMT_ER.
        /// </summary>
        private void Bonus_Insert(ref DbConnect DbConn, DataTable dt, DataRow drTemp1, DataRow drTemp2, DataRow drTemp3, DataTable dtTemp4)
        {
            Dictionary<string, object> parameter = new Dictionary<string, object>();

            parameter.Add("Allow_Code", "BONUCPF");
            parameter.Add("Category", drTemp1["Category"].ToString().Trim());
            // The lookup fills "Temp". With no matching header, Rows[0] below throws, so a header
            // must exist for the category.
            GLHeaderNew_GetByCategoryAllow_Code(ref DbConn, parameter, "Temp");

            // Only the debit account is used as the GL code. The debit or credit side still comes
            // from drTemp3 through CheckDebitCredit.
            string strDrAcc = DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim();
            string strCrAcc = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim();

            DataRow newdr;

            newdr = dt.NewRow();
            newdr["EMPCODE"] = drTemp1["EMP_CODE"].ToString().Trim();
            newdr["PayCode"] = drTemp2["PAYCODE"].ToString().Trim();
            newdr["Category"] = drTemp1["Category"].ToString().Trim();
            newdr["GLCode"] = strDrAcc;
            newdr["GLCodeDesc"] = drTemp3["GLCodeDesc"].ToString().Trim();
            newdr["LINE"] = drTemp3["LINE"].ToString().Trim();
            newdr["LineDesc"] = drTemp3["LineDesc"].ToString().Trim();
            newdr["GLType"] = drTemp3["GLTYPE"].ToString().Trim();
            newdr["Debit_Credit"] = drTemp3["Debit_Credit"].ToString().Trim();
            newdr["Amount1"] = drTemp2["AMT_ER"];
            CheckDebitCredit(ref newdr);
            // The cost centre comes from the first split row only. The row is added directly,
            // without SumAndInsert, so it is never merged with an existing line.
            if (dtTemp4.Rows.Count > 0)
                newdr["Cost_Centre"] = dtTemp4.Rows[0]["COST_CENTRE"].ToString().Trim();
            dt.Rows.Add(newdr);
        }

        /// <summary>
        /// Loads each listed employee's cost centres for the period into the dataset table
        /// "EMPSERV_CST". NormalInsert and SplitInsert look matches up in that table, so this must
        /// run first. GLTYPE "F" takes a plain comma list. Any other type passes the raw text to
        /// the database function Convert_IN to expand.
        /// </summary>
        public void EMPSERV_CST(ref DbConnect DbConn, string GLTYPE, string F_FROMTOEMP, string P_FROMTOEMP, string Period)
        {
            string SQL = string.Empty;
            if (GLTYPE == "F")
                SQL = "SELECT EMP_NO,COST_CENTRE FROM EMPSERV WHERE EMP_NO IN ('" + SqlLiteralList(F_FROMTOEMP) + "') and PERIOD='" + EscapeSqlLiteral(Period) + "'";
            else
                SQL = "SELECT EMP_NO,COST_CENTRE FROM EMPSERV WHERE EMP_NO IN ((SELECT * FROM dbo.[Convert_IN] ('" + EscapeSqlLiteral(P_FROMTOEMP) + "'))) and PERIOD='" + EscapeSqlLiteral(Period) + "'";
            bool bln = DbConn.OpenTable(SQL, "EMPSERV_CST");
        }

        /// <summary>
        /// Adds one journal line for the prepared row. When dtTemp4 has split rows, the employee
        /// and cost-centre pairs are first checked against "EMPSERV_CST". The cost centre is taken
        /// from the first split row or from GLPARA.
        /// </summary>
        private void NormalInsert(DataTable dtTemp2, ref DbConnect DbConn, DataTable dt, DataRow drTemp1, DataRow drTemp2, DataRow drTemp3, DataTable dtTemp4, Dictionary<string, object> parameter)
        {
            // PrepareData builds the row, which is added to dt only in the steps at the end.
            DataRow newdr = PrepareData(ref DbConn, dt, drTemp1, drTemp2, drTemp3, dtTemp4, parameter, true);
            int intRowCount = 0;

            // With an empty dtTemp4 there is no cost-centre check, and the row keeps whatever cost
            // centre PrepareData set.
            if (dtTemp4.Rows.Count > 0)
            {
                for (int ii = 0; ii < dtTemp4.Rows.Count; ii++)
                {
                    DataRow[] drResult = DbConn.dbDataSet.Tables["EMPSERV_CST"].Select("EMP_NO='" + dtTemp4.Rows[ii]["EMPCODE"].ToString().Trim() + "' and COST_CENTRE='" + dtTemp4.Rows[ii]["COST_CENTRE"].ToString().Trim() + "'");
                    intRowCount += drResult.Length;
                }

                // With no match, one GLErrorLog entry per employee is written, and IF NOT EXISTS
                // keeps it from repeating. If that write succeeds, the row is still added below
                // with its prepared cost centre. A failed write sets ErrMsg and returns before the
                // row is added.
                if (intRowCount == 0)
                {
                    string strEmpCode = EscapeSqlLiteral(drTemp2["EMPCODE"].ToString().Trim());
                    string GLErrorLoginsertsql = "IF NOT EXISTS (SELECT ErrorDescription from GLErrorLog where ErrorDescription='EMPLOYEE " + strEmpCode + " COSTCENTRE NOT MATCH.')" + Environment.NewLine +
                        "INSERT INTO GLErrorLog VALUES ('EMPLOYEE " + strEmpCode + " COSTCENTRE NOT MATCH.')";
                    if (!DbConn.ExecuteNonQuery(GLErrorLoginsertsql, false))
                    {
                        ErrMsg = "ERROR: 1.  " + DbConn.ErrMsg;
                        return;
                    }
                }
                else
                {
                    // The else binds to the inner if. For GL type B, the CHEERSC text export with
                    // an SAP format takes the split row's cost centre, and every other setup uses
                    // GLPARA. All other GL types take the first split row's cost centre.
                    if (newdr["GLType"].ToString().Trim() == "B")
                        if (glid == "CHEERSC" && (!string.IsNullOrEmpty(SAP_Format) && method == "text"))
                            newdr["Cost_Centre"] = dtTemp4.Rows[0]["COST_CENTRE"].ToString().Trim();
                        else
                            InsertCostCentreAccordingGLPARA(ref DbConn, newdr);
                    else
                        newdr["Cost_Centre"] = dtTemp4.Rows[0]["COST_CENTRE"].ToString().Trim();
                }
            }
            // Excel output grouped by Cost_Centre, and every non-excel method, merge through
            // SumAndInsert. Excel with any other grouping adds the row unmerged. parameter must
            // contain "GroupBy" whenever method is excel, or the lookup throws.
            if (method == "excel")
            {
                if (parameter["GroupBy"].ToString() == "Cost_Centre")
                    SumAndInsert(newdr, dt);
                else
                    dt.Rows.Add(newdr);
            }
            else
                SumAndInsert(newdr, dt);
        }
        /// <summary>
        /// Splits the prepared line's amount across the dtTemp4 rows by their D_PERCENT. The last
        /// row takes whatever remains, so the parts always sum to the original amount. Each part is
        /// merged into dt or added as a new line.
        /// </summary>
        private void SplitInsert(ref DbConnect DbConn, DataTable dt, DataRow drTemp1, DataRow drTemp2, DataRow drTemp3, DataTable dtTemp4, Dictionary<string, object> parameter)
        {
            decimal dParentAmount, dTotalEachEMPAmount, dLastAmount, dCurrentEMPAmount;
            dParentAmount = dTotalEachEMPAmount = dLastAmount = dCurrentEMPAmount = new decimal();
            decimal[] spliteachEMPAmount = new decimal[dtTemp4.Rows.Count];
            int intRowCount = 0;

            // This row is used only to read the full amount and is never added to dt.
            DataRow newdrTemp11 = PrepareData(ref DbConn, dt, drTemp1, drTemp2, drTemp3, dtTemp4, parameter, true);
            dParentAmount = Convert.ToDecimal(newdrTemp11["Amount1"].ToString().Trim());

            // Each pass builds a fresh row through PrepareData and overwrites its Amount1 with
            // that row's share.
            for (int ii = 0; ii < dtTemp4.Rows.Count; ii++)
            {
                DataRow[] drResult = DbConn.dbDataSet.Tables["EMPSERV_CST"].Select("EMP_NO='" + dtTemp4.Rows[ii]["EMPCODE"].ToString().Trim() + "' and COST_CENTRE='" + dtTemp4.Rows[ii]["COST_CENTRE"].ToString().Trim() + "'");
                intRowCount += drResult.Length;

                DataRow newdr = PrepareData(ref DbConn, dt, drTemp1, drTemp2, drTemp3, dtTemp4, parameter, true);
                // D_PERCENT is a percentage, so 25 means a quarter. A blank value makes
                // Convert.ToDecimal throw.
                dCurrentEMPAmount = Convert.ToDecimal(dtTemp4.Rows[ii]["D_PERCENT"].ToString());
                // Rows before the last are rounded to cents with Math.Round, which rounds halves
                // to even; for example, 2.345 becomes 2.34.
                if (ii != dtTemp4.Rows.Count - 1)
                {
                    spliteachEMPAmount[ii] = Math.Round((dCurrentEMPAmount / 100 * dParentAmount), 2);
                    dTotalEachEMPAmount += spliteachEMPAmount[ii];
                    newdr["Amount1"] = spliteachEMPAmount[ii];
                }
                else
                {
                    // The last row ignores its own percentage. For example, a parent of 100 with
                    // percents 50, 30 and 10 gives 50, 30 and 20. With 10.00 at 33.33, 33.33 and
                    // 33.34, it gives 3.33, 3.33 and 3.34.
                    dLastAmount = dParentAmount - dTotalEachEMPAmount;
                    newdr["Amount1"] = dLastAmount;
                }

                // ShowDebit and ShowCredit must be set before the merge below, which adds them
                // into an existing row.
                CheckDebitCredit(ref newdr);
                // This uses the same cost-centre choice as NormalInsert, but per split row. The
                // else binds to the inner if.
                if (newdr["GLType"].ToString().Trim() == "B")
                    if (glid == "CHEERSC" && (!string.IsNullOrEmpty(SAP_Format) && method == "text"))
                        newdr["Cost_Centre"] = dtTemp4.Rows[ii]["COST_CENTRE"].ToString().Trim();
                    else
                        InsertCostCentreAccordingGLPARA(ref DbConn, newdr);
                else
                    newdr["Cost_Centre"] = dtTemp4.Rows[ii]["COST_CENTRE"].ToString().Trim();

                // A line with the same employee, cost centre, pay code and side already exists, so
                // the amount is added to that row instead of adding a new line.
                DataRow[] drResultForInsert = dt.Select("EMPCODE='" + newdr["EMPCODE"].ToString().Trim() + "' AND Cost_Centre='" + newdr["Cost_Centre"].ToString().Trim() + "' AND PayCode='" + newdr["PayCode"].ToString() + "' AND Debit_Credit='" + newdr["Debit_Credit"].ToString() + "'");
                if (drResultForInsert.Length != 0)
                {
                    // A ShowCredit of "0" marks the matched row as a debit line, so the new amount is
                    // added to ShowDebit; any other value adds to ShowCredit.
                    if (drResultForInsert[0]["ShowCredit"].ToString() == "0")
                        drResultForInsert[0]["ShowDebit"] = Convert.ToString(Convert.ToDecimal(newdr["ShowDebit"].ToString()) + Convert.ToDecimal(drResultForInsert[0]["ShowDebit"].ToString()));
                    else
                        drResultForInsert[0]["ShowCredit"] = Convert.ToString(Convert.ToDecimal(newdr["ShowCredit"].ToString()) + Convert.ToDecimal(drResultForInsert[0]["ShowCredit"].ToString()));
                }
                else
                {

                    if (method == "excel")
                    {
                        if (parameter["GroupBy"].ToString() == "Cost_Centre")
                            SumAndInsert(newdr, dt);
                        else
                            dt.Rows.Add(newdr);
                    }
                    else
                        SumAndInsert(newdr, dt);
                }
            }
            // The match check runs only after every split line has been inserted. An employee
            // whose pairs never appear in "EMPSERV_CST" still gets lines, plus one error-log
            // entry. An empty dtTemp4 adds no lines and always logs.
            if (intRowCount == 0)
            {
                string strEmpCode = EscapeSqlLiteral(drTemp2["EMPCODE"].ToString().Trim());
                string GLErrorLoginsertsql = "IF NOT EXISTS (SELECT ErrorDescription from GLErrorLog where ErrorDescription='EMPLOYEE " + strEmpCode + " COSTCENTRE NOT MATCH.')" + Environment.NewLine +
                    "INSERT INTO GLErrorLog VALUES ('EMPLOYEE " + strEmpCode + " COSTCENTRE NOT MATCH.')";
                if (!DbConn.ExecuteNonQuery(GLErrorLoginsertsql, false))
                {
                    ErrMsg = "ERROR: 1.  " + DbConn.ErrMsg;
                    return;
                }
            }
        }

        /// <summary>
        /// Merges a line into dt. If a row with the same key exists, the new debit and credit are
        /// added to it. Otherwise the line is appended, but only when it has a GL code, so lines
        /// without one are dropped. The key depends on GL type, output method, SAP format, pay-code
        /// split and glid.
        /// </summary>
        private void SumAndInsert(DataRow dr, DataTable dt)
        {
            // This uses the table's shared DefaultView. The RowFilter set here stays on that view
            // after the method returns.
            DataView dv = dt.DefaultView;
            // For GL type P the key always includes Cost_Centre. COMPANY is added only for SAP
            // text output, which matches CreateTable adding that column only when SAP_Format is
            // set. PAYCODE is added when Paycode_split is "T". Non-text methods key on PayCode and
            // Category instead.
            if (dr["GLType"].ToString().Trim() == "P")
            {
                if (!string.IsNullOrEmpty(SAP_Format) && method == "text")
                    dv.RowFilter = Paycode_split.Trim() == "T" ? "GLType='" + dr["GLType"].ToString().Trim() + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND PAYCODE='" + dr["PAYCODE"].ToString().Trim() + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim() + "'" : "GLType='" + dr["GLType"].ToString().Trim() + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim() + "'";
                else if (method == "text")
                    dv.RowFilter = Paycode_split.Trim() == "T" ? "GLType='" + dr["GLType"].ToString().Trim() + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND PAYCODE='" + dr["PAYCODE"].ToString().Trim() + "'" : "GLType='" + dr["GLType"].ToString().Trim() + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "'";
                else
                    dv.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND PayCode='" + dr["PayCode"].ToString().Trim() + "' AND Category='" + dr["Category"].ToString().Trim() + "'";
            }
            else
            {
                // For other GL types, Cost_Centre joins the key only for CHEERSC SAP text output.
                // Otherwise these lines merge across cost centres. For example, two B lines on the
                // same GL code and side but different cost centres become one row in plain text
                // output.
                if (!string.IsNullOrEmpty(SAP_Format) && method == "text")
                    dv.RowFilter = Paycode_split.Trim() == "T" ? glid == "CHEERSC" ? "GLType='" + dr["GLType"].ToString().Trim() + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND PAYCODE='" + dr["PAYCODE"].ToString().Trim() + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim() + "'" : "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND PAYCODE='" + dr["PAYCODE"].ToString().Trim() + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim() + "'" : glid == "CHEERSC" ? "GLType='" + dr["GLType"].ToString().Trim() + "' AND Cost_Centre='" + dr["Cost_Centre"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim() + "'" : "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND COMPANY='" + dr["COMPANY"].ToString().Trim() + "'";
                else if (method == "text")
                    dv.RowFilter = Paycode_split.Trim() == "T" ? "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND PAYCODE='" + dr["PAYCODE"].ToString().Trim() + "'" : "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "'";
                else
                    dv.RowFilter = "GLType='" + dr["GLType"].ToString().Trim() + "' AND Debit_Credit='" + dr["Debit_Credit"].ToString().Trim() + "' AND GLCode='" + dr["GLCode"].ToString().Trim() + "' AND PayCode='" + dr["PayCode"].ToString().Trim() + "' AND Category='" + dr["Category"].ToString().Trim() + "'";
            }

            // Only the first matching row is updated. Both columns are summed, so a debit line
            // merged into a credit row keeps both values.
            if (dv.Count > 0)
            {
                dv[0]["ShowDebit"] = decimal.Parse(dv[0]["ShowDebit"].ToString()) + decimal.Parse(dr["ShowDebit"].ToString());
                dv[0]["ShowCredit"] = decimal.Parse(dv[0]["ShowCredit"].ToString()) + decimal.Parse(dr["ShowCredit"].ToString());
            }
            else if (!string.IsNullOrEmpty(dr["GLCode"].ToString()))
                dt.Rows.Add(dr);
        }

        /// <summary>
        /// Sets the row's cost centre from a GLPARA parameter for the company code returned by
        /// GetCODE. CHEER and CHEERSC read key CST_BS, and every other code reads BRAND.
        /// </summary>
        private void InsertCostCentreAccordingGLPARA(ref DbConnect DbConn, DataRow dr)
        {
            string CODE = string.Empty;
            GetCODE(ref DbConn, ref CODE);

            string PARAMETER = string.Empty;
            if (CODE == "CHEER" || CODE == "CHEERSC")
                GLPara_GetParameter(ref DbConn, CODE, "CST_BS", ref PARAMETER);
            else
                GLPara_GetParameter(ref DbConn, CODE, "BRAND", ref PARAMETER);

            // "K" is stored as "1" and "P" as "7". Any other parameter value, including an empty
            // one, is written through unchanged.
            if (PARAMETER.Trim() == "K")
                dr["Cost_Centre"] = "1";
            else if (PARAMETER.Trim() == "P")
            {
                dr["Cost_Centre"] = "7";
            }
            else
                dr["Cost_Centre"] = PARAMETER;
        }

        /// <summary>
        /// Fills ShowDebit or ShowCredit with the absolute Amount1 and zeroes the other. Only "D"
        /// counts as a debit, and any other value, even blank, goes to credit. For example, Amount1
        /// -50 with D gives ShowDebit 50 and ShowCredit 0.
        /// </summary>
        private void CheckDebitCredit(ref DataRow dr)
        {
            if (dr["Debit_Credit"].ToString().Trim() == "D")
            {
                dr["ShowDebit"] = Math.Abs(Convert.ToDecimal(dr["Amount1"].ToString()));
                dr["ShowCredit"] = 0;
            }
            else
            {
                dr["ShowCredit"] = Math.Abs(Convert.ToDecimal(dr["Amount1"].ToString()));
                dr["ShowDebit"] = 0;
            }
        }

        /// <summary>
        /// Writes a missing-GL-code message for the current EMPCODE and PAYCODE fields. It returns
        /// false when the insert fails, and the connection's own error state is then the only
        /// detail.
        /// </summary>
        private bool GLErrorLog_Insert(ref DbConnect DbConn, string Category, string Debit_Credit)
        {
            // The whole message is escaped once in the SQL below, so it is built here from raw
            // values.
            string ERROR_DESCRIPTION = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + PAYCODE + " for Category: " + Category + " DR/CR: " + Debit_Credit;
            string SQL = "INSERT INTO GLErrorLog (ErrorDescription) VALUES ('" + EscapeSqlLiteral(ERROR_DESCRIPTION) + "')";
            if (!DbConn.ExecuteNonQuery(SQL, true))
                return false;
            return true;
        }

        /// <summary>
        /// Works like GLErrorLog_Insert, but the message leaves out the category. Category is
        /// accepted and not used.
        /// </summary>
        private bool GLErrorLog_Insert_CHEER(ref DbConnect DbConn, string Category, string Debit_Credit)
        {
            string ERROR_DESCRIPTION = "Employee: " + EMPCODE + " Unable to locate GLCODE for PAYCODE: " + PAYCODE + " DR/CR: " + Debit_Credit;
            string SQL = "INSERT INTO GLErrorLog (ErrorDescription) VALUES ('" + EscapeSqlLiteral(ERROR_DESCRIPTION) + "')";
            if (!DbConn.ExecuteNonQuery(SQL, true))
                return false;
            return true;
        }

        /// <summary>
        /// Empties GLErrorLog entirely, including the duplicate-guarded cost-centre messages. It
        /// must therefore run before a new pass logs anything.
        /// </summary>
        private bool GLErrorLog_Delete(ref DbConnect DbConn)
        {
            string SQL = "DELETE FROM GLErrorLog";
            if (!DbConn.ExecuteNonQuery(SQL, false))
                return false;
            return true;
        }

        /// <summary>
        /// Builds the empty "Result" table that the insert methods fill and SumAndInsert filters
        /// and sums. ShowDebit and ShowCredit are decimal so the merges can add them.
        /// </summary>
        private DataTable CreateTable()
        {
            DataTable dt = new DataTable("Result");
            dt.Columns.Add("Debit_Credit", typeof(string));
            dt.Columns.Add("Cost_Centre", typeof(string));
            dt.Columns.Add("EMPCODE", typeof(string));
            dt.Columns.Add("PayCode", typeof(string));
            dt.Columns.Add("Category", typeof(string));
            // Amount1 and Amount2 are decimal, like ShowDebit and ShowCredit, so amounts keep
            // their decimal precision.
            dt.Columns.Add("Amount1", typeof(decimal));
            dt.Columns.Add("Amount2", typeof(decimal));
            dt.Columns.Add("GLType", typeof(string));
            dt.Columns.Add("GLCode", typeof(string));
            dt.Columns.Add("GLCodeDesc", typeof(string));
            dt.Columns.Add("LINE", typeof(string));
            dt.Columns.Add("LineDesc", typeof(string));
            dt.Columns.Add("ShowDebit", typeof(decimal));
            dt.Columns.Add("ShowCredit", typeof(decimal));
            // COMPANY exists only with an SAP format set. SumAndInsert references COMPANY only
            // under that same condition, so the filters and the schema stay in step.
            if(!string.IsNullOrEmpty(SAP_Format))
            dt.Columns.Add("COMPANY", typeof(string));
            return dt;
        }

    }
}
