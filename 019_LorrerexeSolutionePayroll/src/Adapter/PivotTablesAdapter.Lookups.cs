/*
 * Supplies the pivot-table adapter with lookups for pay-code descriptions, GL codes, overtime
 * amounts and currencies, plus a step that settles back-pay per employee. Most query methods build
 * SQL text with quoted values escaped, run it through the caller's DbConnect into a named table of
 * its dbDataSet, and read only the first row. A failed open copies DbConn.ErrMsg into ErrMsg.
 * BackPay reads the row count of the "Temp" table and updates the shared dt and the back-pay group
 * table in place.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using FlexCel;
using FlexCel.Core;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PivotTablesAdapter
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' literal, turning O'Neil
        /// into O''Neil; null stays null, and concatenation then adds no text.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Takes an already joined list such as 01','02, whose outer quotes the caller's SQL
        /// supplies. It splits on the separator, escapes each item and rejoins them, so the
        /// separators stay intact: a'b','c becomes a''b','c.
        /// </summary>
        private static string SqlEscapeList(string values)
        {
            if (values == null) return null;
            string[] parts = values.Split(new[] { "','" }, StringSplitOptions.None);
            for (int i = 0; i < parts.Length; i++)
                parts[i] = SqlEscape(parts[i]);
            return string.Join("','", parts);
        }

        private string GetAllownceDescription(ref DbConnect DbConn, string PayCode, string Year)
        {
            // These four codes are returned as they are, with no query.
            if (PayCode == "CDAC" || PayCode == "SINDA" || PayCode == "EUCF" || PayCode == "MOSQ")
                return PayCode;
            else
            {
                string sql_root = "SELECT [DESC] FROM ALLOWNCE WHERE ALLOW_CODE ='" + SqlEscape(PayCode) + "' AND [YEAR] = '" + SqlEscape(Year) + "'";
                bool OutputBool = DbConn.OpenTable(sql_root, "ALLOWNCE");
                if (!OutputBool) ErrMsg = DbConn.ErrMsg;
                string Value = "";
                if (DbConn.dbDataSet.Tables["ALLOWNCE"].Rows.Count != 0)
                {
                    Value = DbConn.dbDataSet.Tables["ALLOWNCE"].Rows[0]["DESC"].ToString();
                    // A matching row with a blank DESC gives text such as "OT- Not Found".
                    if (Value == string.Empty)
                    {
                        Value = PayCode + "- Not Found";
                    }
                }
                else
                {
                    // With no ALLOWNCE row, the code itself is the description, except for the
                    // Indonesian labels below, which are in mixed case.
                    if (Lorrerex.eSolution.ePayroll.EPayrollSession.Country == "INDONESIA")
                    {
                        if (PayCode == "CPF_WAGE")
                            PayCode = "Taxable Income";
                        else if (PayCode == "SDF")
                            PayCode = "Jaminan Kesihatan JST";
                        else if (PayCode == "FWL")
                            PayCode = "Function";
                        else if (PayCode == "CPFEMP")
                            PayCode = "Employee JHT";
                        else if (PayCode == "CPFEMPER")
                            PayCode = "Employer JHT";

                    }
                    Value = PayCode;
                }
                return Value;
            }
        }
        /// <summary>
        /// Applies the same Indonesian mapping as GetAllownceDescription, but in upper case and
        /// without a database lookup; other codes come back unchanged.
        /// </summary>
        private string CheckAllowCode(string PayCode)
        {
            if (Lorrerex.eSolution.ePayroll.EPayrollSession.Country == "INDONESIA")
            {
                if (PayCode == "CPF_WAGE")
                    PayCode = "TAXABLE INCOME";
                else if (PayCode == "SDF")
                    PayCode = "JAMINAN KESIHATAN JST";
                else if (PayCode == "FWL")
                    PayCode = "FUNCTION";
                else if (PayCode == "CPFEMP")
                    PayCode = "EMPLOYEE JHT";
                else if (PayCode == "CPFEMPER")
                    PayCode = "EMPLOYER JHT";

            }
            return PayCode;
        }

        private string GetGLCode(ref DbConnect DbConn, string Category, decimal Amount, string PayCode)
        {
            string DEBIT_CRET = "";
            // The sign of the amount picks the GL side: 250 gives D, while 0 or -250 gives C.
            if (Amount > 0) DEBIT_CRET = "D"; else DEBIT_CRET = "C";
            string selectStr = "SELECT GLCODE FROM GLHEADER, GLBODY WHERE GLHEADER.LINE = GLBODY.LINE AND GLBODY.ALLOW_DED_CODE = '" + SqlEscape(PayCode) + "' AND GLHEADER.DEBIT_CREDIT = '" + DEBIT_CRET + "' AND GLHEADER.CATEGORY = '" + SqlEscape(Category) + "'";
            bool OutputBool = DbConn.OpenTable(selectStr, "GLHEADER");
            if (!OutputBool) ErrMsg = DbConn.ErrMsg;
            string Value = "";
            // Returns the first matching GLCODE, or an empty string when no header line matches.
            if (DbConn.dbDataSet.Tables["GLHEADER"].Rows.Count != 0) Value = DbConn.dbDataSet.Tables["GLHEADER"].Rows[0]["GLCODE"].ToString();
            return Value;
        }

        private string GetOTX15(DbConnect DbConn, string EMPCODE, string Period, string Cycle)
        {
            // Cycle is spliced inside IN ('...'), so the value 1','2 gives IN ('1','2'). The
            // result is the first AMT_EE as text, or empty when there is no OT1.5C row.
            string selectStr = "SELECT AMT_EE FROM P_HTRX WHERE EMPCODE = '" + SqlEscape(EMPCODE) + "' AND PERIOD = '" + SqlEscape(Period) + "' AND CYCLE IN ('" + SqlEscapeList(Cycle) + "') AND PAYCODE='OT1.5C'";
            if (!DbConn.OpenTable(selectStr, "mytemp")) ErrMsg = DbConn.ErrMsg;
            if (DbConn.dbDataSet.Tables["mytemp"].Rows.Count != 0) return DbConn.dbDataSet.Tables["mytemp"].Rows[0]["AMT_EE"].ToString(); else return string.Empty;
        }

        private string GetOTX20(DbConnect DbConn, string EMPCODE, string Period, string Cycle)
        {
            // Same as GetOTX15 for pay code OT2.0C. Both write to the "mytemp" table, so each call
            // replaces the previous result.
            string selectStr = "SELECT AMT_EE FROM P_HTRX WHERE EMPCODE = '" + SqlEscape(EMPCODE) + "' AND PERIOD = '" + SqlEscape(Period) + "' AND CYCLE IN ('" + SqlEscapeList(Cycle) + "') AND PAYCODE='OT2.0C'";
            if (!DbConn.OpenTable(selectStr, "mytemp")) ErrMsg = DbConn.ErrMsg;
            if (DbConn.dbDataSet.Tables["mytemp"].Rows.Count != 0) return DbConn.dbDataSet.Tables["mytemp"].Rows[0]["AMT_EE"].ToString(); else return string.Empty;
        }

        private string PrepareCycle(string Cycle)
        {
            // Removes every single quote by splitting on it and concatenating the pieces: 1','2
            // becomes 1,2.
            string[] cy = Cycle.Split('\'');
            Cycle = string.Empty;
            for (int i = 0; i < cy.Length; i++)
            {
                Cycle += cy[i].ToString();
            }
            return Cycle;
        }


        private DataTable BackPay_GetByPayCode(ref DbConnect DbConn, string PayCode)
        {
            BackPayAdapter dbAdapter = new BackPayAdapter();
            Dictionary<string, object> Param = new Dictionary<string, object>();
            Param.Add("PayCode", PayCode);
            DataTable Output = dbAdapter.BackPay_GetByPayCode(ref DbConn, Param);
            // A null result means the BackPayAdapter call failed; its ErrMsg is passed up and null
            // is returned.
            if (Output == null)
            {
                ErrMsg = dbAdapter.ErrMsg;
                return null;
            }
            else return Output;
        }

        private DataTable BackPay_GetGroupExcludeFrom(ref DbConnect DbConn)
        {
            BackPayAdapter dbAdapter = new BackPayAdapter();
            Dictionary<string, object> Param = new Dictionary<string, object>();
            DataTable Output = dbAdapter.BackPay_GetGroupExcludeFrom(ref DbConn, Param);
            if (Output == null)
            {
                ErrMsg = dbAdapter.ErrMsg;
                return null;
            }
            else return Output;
        }

        /// <summary>
        /// Settles back-pay for the previous employee when the row moves to a new EMP_NO, or when i
        /// equals the row count of the "Temp" table (the callers' call after their loop, with the
        /// last row, once its lines are in dt). Always sets EMP_NO to the current row's employee
        /// afterwards. Callers must pass rows in EMP_NO order; otherwise one employee's amounts get
        /// settled more than once.
        /// </summary>
        private void BackPay(ref DbConnect DbConn, ref int i, ref string EMP_NO, DataRow dr, ref DataTable dt, DataTable dtBackPayGroup)
        {
            // On the first row (i of 0) there is no previous employee, so nothing is settled and
            // only EMP_NO is recorded.
            if (i != 0)
            {
                foreach (DataRow dr1 in dtBackPayGroup.Rows)
                {
                    // The call after the last row (i equal to the row count) lets the final
                    // employee be settled, since no later row changes EMP_NO.
                    if (EMP_NO != dr["EMP_NO"].ToString().Trim() || i == DbConn.dbDataSet.Tables["Temp"].Rows.Count)
                    {
                        // Collects the previous employee's lines for this back-pay group code and
                        // sums their Amount. For example, lines of 100 and 50 give 150.
                        DataRow[] drS = dt.Select("EMP_NO='" + EMP_NO + "' AND Allow_Code='" + dr1["GROUP"].ToString() + "'");
                        if (drS.Length != 0)
                        {
                            double tempAmt = 0;
                            foreach (DataRow dr2 in drS)
                                tempAmt += double.Parse(dr2["Amount"].ToString());
                            // Maps the group's target to the code of the total row. This rewrites
                            // dr1 in dtBackPayGroup itself, so later calls find the mapped value
                            // already in place.
                            if (dr1["EXCLUDEFROM"].ToString() == "ALLOW")
                                dr1["EXCLUDEFROM"] = "TOTAL_ALLOWANCE";
                            else if (dr1["EXCLUDEFROM"].ToString() == "DEDUCT")
                                dr1["EXCLUDEFROM"] = "TOTAL_DEDUCTION";
                            // Only the first matching total row is reduced. With the example
                            // above, a TOTAL_ALLOWANCE of 1000 becomes 850; if the employee has no
                            // such row, nothing changes.
                            DataRow[] Source = dt.Select("EMP_NO='" + EMP_NO + "' AND Allow_Code='" + dr1["EXCLUDEFROM"].ToString() + "'");
                            if (Source.Length != 0)
                                Source[0]["Amount"] = double.Parse(Source[0]["Amount"].ToString()) - tempAmt;
                        }
                    }
                }
            }
            // Runs on every call, so the next call compares against this row's employee.
            EMP_NO = dr["EMP_NO"].ToString().Trim();
        }


        public DataTable BindCurrency(ref DbConnect DbConn)
        {
            DataTable dt = new DataTable();
            // Fills dt with currency codes from CATEGORY CUR, leaving out NONE. Each row has a
            // "value" column of the form DESC [CODE] for display and the trimmed CODE.
            DbConn.OpenTable("select RTRIM([DESC])+' ['+RTRIM(CODE)+']' 'value',RTRIM(CODE) CODE from code where CATEGORY='CUR'and code not in ('NONE')", dt);
            return dt;
        }

    }
}
