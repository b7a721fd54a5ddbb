/*
 * Resolves which general-ledger accounts a payroll pay code posts to, and turns one payroll amount
 * into a row for a GL output table. Account pairs are read from GLHEADER_NEW, or from the older
 * GLHEADER/GLBODY tables, and expanded into separate debit and credit lines. For certain pay codes
 * the two sides are swapped when the amount's sign runs the other way. Cost-centre splits for an
 * employee and period come from one SQL batch that also writes problems to GLErrorLog. PrepareData
 * then combines employee, pay and account rows into one row, with a special path for employer CPF
 * in bonus cycles. Every query here loads into the DataSet table named "Temp" on the shared
 * DbConnect.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.Solution.Shared;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class GLAdapter
    {
        #region GLDisplay

        /// <summary>
        /// Replace the Account Code in dtGLTemplate Table based on Allow_code and Category (From GLHEADER_NEW V4.2008 or above)
        /// </summary>
        /// <param name="IsSwap">Status of Whether the GC1 and GC2 are swap</param>
        /// <param name="AMTEE">EE Amount</param>
        /// <param name="AMTER">ER Amount</param>
        /// <param name="DbConn">Connection</param>
        /// <param name="PayCode">Paycode</param>
        /// <param name="Category">Category</param>
        /// <returns>DataTable based on Allowcode and Category (From GLHEADER_NEW V4.2008 or above)</returns>
        private DataTable Get_3_ReturnDataTable(ref bool IsSwap, String AMTEE, String AMTER, DbConnect DbConn, string PayCode, string Category, string CODE)
        {
            // Picks one of two SELECT layouts. The normal one maps DR_ACCOUNT to the GLCODE_DR
            // columns and CR_ACCOUNT to GLCODE_CR; the swapped one maps them the other way round.
            // The empty GLCODE, GLCodeDesc, DEBIT_CREDIT, GLTYPE, LINE and LineDesc columns are
            // placeholders, so the table already has the shape of a template line when rows are
            // added below.
            string szSQL = string.Empty;
            // Both values are spliced into the SQL text as quoted literals, so they are escaped
            // first; the pay-code tests below therefore compare the escaped form.
            PayCode = EscapeSqlLiteral(PayCode);
            Category = EscapeSqlLiteral(Category);
            // For CHEER and CHEERSC the lookup matches on ALLOW_CODE alone and ignores Category;
            // every other code also filters on CATEGORY. The pay-code and sign tests are the same
            // in both halves.
            if (CODE == "CHEER" || CODE == "CHEERSC")
            {
                // Each amount test runs only when its pay code matches, so AMTER or AMTEE is
                // converted only for these codes. A null string converts to 0, whose sign is 0 and
                // never triggers a swap, while non-numeric text throws FormatException.
                if (PayCode == "CPFER" && Math.Sign(Convert.ToDecimal(AMTER)) < 0)
                {
                    // Swapped layout: CR_ACCOUNT with its GLCODE row (GC2) becomes the debit side
                    // and DR_ACCOUNT (GC1) the credit side. Example: DR_ACCOUNT A, CR_ACCOUNT B
                    // and AMTER "-120.00" give a debit line on B and a credit line on A.
                    szSQL = "SELECT CATEGORY, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE ALLOW_CODE = '" + PayCode + "'";
                    // IsSwap is only ever set to true in this method; when no swap case applies it
                    // keeps whatever value the caller passed in.
                    IsSwap = true;
                }
                else if (PayCode == "CPFEE" && Math.Sign(Convert.ToDecimal(AMTEE)) > 0)
                {
                    // CPFEE swaps on a positive EE amount, the opposite sign rule to CPFER, which
                    // swaps on a negative ER amount.
                    szSQL = "SELECT CATEGORY, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE ALLOW_CODE = '" + PayCode + "'";
                    IsSwap = true;
                }
                else if (PayCode == "SDF" && Math.Sign(Convert.ToDecimal(AMTER)) < 0)
                {
                    // SDF and FWL follow the CPFER rule: a negative ER amount swaps the sides.
                    szSQL = "SELECT CATEGORY, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE ALLOW_CODE = '" + PayCode + "'";
                    IsSwap = true;
                }
                else if (PayCode == "FWL" && Math.Sign(Convert.ToDecimal(AMTER)) < 0)
                {
                    szSQL = "SELECT CATEGORY, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE ALLOW_CODE = '" + PayCode + "'";
                    IsSwap = true;
                }
                else if (PayCode == "CDAC" && Math.Sign(Convert.ToDecimal(AMTEE)) > 0)
                {
                    // CDAC, MOSQ, SINDA and EUCF follow the CPFEE rule: a positive EE amount swaps
                    // the sides, while zero or negative keeps the normal layout.
                    szSQL = "SELECT CATEGORY, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE ALLOW_CODE = '" + PayCode + "'";
                    IsSwap = true;
                }
                else if (PayCode == "MOSQ" && Math.Sign(Convert.ToDecimal(AMTEE)) > 0)
                {
                    szSQL = "SELECT CATEGORY, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE ALLOW_CODE = '" + PayCode + "'";
                    IsSwap = true;
                }
                else if (PayCode == "SINDA" && Math.Sign(Convert.ToDecimal(AMTEE)) > 0)
                {
                    szSQL = "SELECT CATEGORY, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE ALLOW_CODE = '" + PayCode + "'";
                    IsSwap = true;
                }
                else if (PayCode == "EUCF" && Math.Sign(Convert.ToDecimal(AMTEE)) > 0)
                {
                    szSQL = "SELECT CATEGORY, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE ALLOW_CODE = '" + PayCode + "'";
                    IsSwap = true;
                }
                else
                {
                    // Normal layout, used for every other pay code and for listed codes whose
                    // amount sign does not match.
                    szSQL = "SELECT CATEGORY, DR_ACCOUNT GLCODE_DR, GC1.[DESC] GLCODE_DR_DESC, GC1.GLTYPE GLCODE_DR_GLTYPE, CR_ACCOUNT GLCODE_CR, GC2.[DESC] GLCODE_CR_DESC, GC2.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE ALLOW_CODE = '" + PayCode + "'";
                }
            }
            else
            {
                if (PayCode == "CPFER" && Math.Sign(Convert.ToDecimal(AMTER)) < 0)
                {
                    // Same swapped layout as above, narrowed to the given category as well as the
                    // allow code.
                    szSQL = "SELECT CATEGORY, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE CATEGORY ='" + Category + "' AND ALLOW_CODE = '" + PayCode + "'";
                    IsSwap = true;
                }
                else if (PayCode == "CPFEE" && Math.Sign(Convert.ToDecimal(AMTEE)) > 0)
                {
                    szSQL = "SELECT CATEGORY, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE CATEGORY ='" + Category + "' AND ALLOW_CODE = '" + PayCode + "'";
                    IsSwap = true;
                }
                else if (PayCode == "SDF" && Math.Sign(Convert.ToDecimal(AMTER)) < 0)
                {
                    szSQL = "SELECT CATEGORY, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE CATEGORY ='" + Category + "' AND ALLOW_CODE = '" + PayCode + "'";
                    IsSwap = true;
                }
                else if (PayCode == "FWL" && Math.Sign(Convert.ToDecimal(AMTER)) < 0)
                {
                    szSQL = "SELECT CATEGORY, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE CATEGORY ='" + Category + "' AND ALLOW_CODE = '" + PayCode + "'";
                    IsSwap = true;
                }
                else if (PayCode == "CDAC" && Math.Sign(Convert.ToDecimal(AMTEE)) > 0)
                {
                    szSQL = "SELECT CATEGORY, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE CATEGORY ='" + Category + "' AND ALLOW_CODE = '" + PayCode + "'";
                    IsSwap = true;
                }
                else if (PayCode == "MOSQ" && Math.Sign(Convert.ToDecimal(AMTEE)) > 0)
                {
                    szSQL = "SELECT CATEGORY, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE CATEGORY ='" + Category + "' AND ALLOW_CODE = '" + PayCode + "'";
                    IsSwap = true;
                }
                else if (PayCode == "SINDA" && Math.Sign(Convert.ToDecimal(AMTEE)) > 0)
                {
                    szSQL = "SELECT CATEGORY, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE CATEGORY ='" + Category + "' AND ALLOW_CODE = '" + PayCode + "'";
                    IsSwap = true;
                }
                else if (PayCode == "EUCF" && Math.Sign(Convert.ToDecimal(AMTEE)) > 0)
                {
                    szSQL = "SELECT CATEGORY, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE CATEGORY ='" + Category + "' AND ALLOW_CODE = '" + PayCode + "'";
                    IsSwap = true;
                }
                else
                {
                    szSQL = "SELECT CATEGORY, DR_ACCOUNT GLCODE_DR, GC1.[DESC] GLCODE_DR_DESC, GC1.GLTYPE GLCODE_DR_GLTYPE, CR_ACCOUNT GLCODE_CR, GC2.[DESC] GLCODE_CR_DESC, GC2.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE CATEGORY ='" + Category + "' AND ALLOW_CODE = '" + PayCode + "'";
                }
            }
            // The LEFT JOINs keep a GLHEADER_NEW row even when an account has no GLCODE entry; its
            // description and GL type then come back as DBNull and become empty strings through
            // ToString below.
            DbConn.OpenTable(szSQL, "Temp");
            // dtReturn is the shared "Temp" table itself, the same table the other lookups in this
            // file load into.
            DataTable dtReturn = DbConn.dbDataSet.Tables["Temp"];

            //insert cr,dr code
            if (dtReturn.Rows.Count != 0)
            {
                // Only row 0 is expanded. A non-blank debit account adds a line marked "D" with
                // that account's code, description (also used as the line description) and GL
                // type. A blank account adds no line, so the result can hold two, one or no
                // account lines.
                if (dtReturn.Rows[0]["GLCODE_DR"].ToString().Trim() != "")
                {
                    DataRow dr = dtReturn.NewRow();
                    dr["CATEGORY"] = dtReturn.Rows[0]["CATEGORY"].ToString().Trim();
                    dr["GLCODE"] = dtReturn.Rows[0]["GLCODE_DR"].ToString().Trim();
                    dr["GLCodeDesc"] = dtReturn.Rows[0]["GLCODE_DR_DESC"].ToString().Trim();
                    dr["LineDesc"] = dtReturn.Rows[0]["GLCODE_DR_DESC"].ToString().Trim();
                    dr["GLTYPE"] = dtReturn.Rows[0]["GLCODE_DR_GLTYPE"].ToString().Trim();
                    dr["DEBIT_CREDIT"] = "D";
                    dtReturn.Rows.Add(dr);
                }
                // The credit line is added second, so the order is debit then credit. Example:
                // with no swap, DR_ACCOUNT A and CR_ACCOUNT B give (A, "D") then (B, "C").
                if (dtReturn.Rows[0]["GLCODE_CR"].ToString().Trim() != "")
                {
                    DataRow dr1 = dtReturn.NewRow();
                    dr1["CATEGORY"] = dtReturn.Rows[0]["CATEGORY"].ToString().Trim();
                    dr1["GLCODE"] = dtReturn.Rows[0]["GLCODE_CR"].ToString().Trim();
                    dr1["GLCodeDesc"] = dtReturn.Rows[0]["GLCODE_CR_DESC"].ToString().Trim();
                    dr1["LineDesc"] = dtReturn.Rows[0]["GLCODE_CR_DESC"].ToString().Trim();
                    dr1["GLTYPE"] = dtReturn.Rows[0]["GLCODE_CR_GLTYPE"].ToString().Trim();
                    dr1["DEBIT_CREDIT"] = "C";
                    dtReturn.Rows.Add(dr1);
                }
                //delete first row
                dtReturn.Rows[0].Delete();
                // Delete only marks row 0 as deleted; AcceptChanges removes it for good, so
                // Rows[0] is now the first account line and Rows.Count no longer includes it.
                // Without this the deleted row would still be counted, and reading its fields
                // would throw.
                dtReturn.AcceptChanges();
            }

            // With no matching GLHEADER_NEW row, the empty result table is returned unchanged.
            return dtReturn;
        }

        /// <summary>
        /// Replace the Account Code in dtGLTemplate Table based on Allow_code and Category only (FROM GLHEADER V4.2007 or below)
        /// </summary>
        /// <param name="DbConn">Connection</param>
        /// <param name="PayCode">Paycode</param>
        /// <param name="Category">Category</param>
        /// <returns>DataRow where GLHeader Table</returns>
        private DataRow Get_3_ReturnDataRow(DbConnect DbConn, string PayCode, string Category)
        {
            // Legacy lookup. GLHEADER is joined to GLBODY on both LINE and DEBIT_CREDIT, then to
            // GLCODE and GLLINE, all as INNER JOINs, so a header whose code or line has no
            // matching entry yields no row at all.
            PayCode = EscapeSqlLiteral(PayCode);
            Category = EscapeSqlLiteral(Category);
            string szSQL = "SELECT GH.CATEGORY, GH.DEBIT_CREDIT, GH.GLCODE, GC.[DESC] GLCodeDesc, GC.GLTYPE, GL.LINE, GL.[DESC] LineDesc FROM GLHEADER GH INNER JOIN GLBODY GB ON GH.LINE = GB.LINE AND GH.DEBIT_CREDIT = GB.DEBIT_CREDIT INNER JOIN GLCODE GC ON GH.GLCODE = GC.GLCODE INNER JOIN GLLINE GL ON GB.LINE = GL.LINE WHERE GB.ALLOW_DED_CODE = '" + PayCode + "' AND GH.CATEGORY = '" + Category + "'";
            DbConn.OpenTable(szSQL, "Temp");
            // Only the first match is returned, as a row of the shared "Temp" table; no match
            // returns null, so callers need a null check before reading columns.
            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                return DbConn.dbDataSet.Tables["Temp"].Rows[0];
            else
                return null;
        }

        /// <summary>
        /// Get the Type of Cost Centre (in Percentage)
        /// </summary>
        /// <param name="DbConn">Connection</param>
        /// <param name="parameter">dictionary where it contains periodEmplpoyment Code</param>
        /// <param name="EMP_CODE"></param>
        /// <returns>DataTable of the cost centre</returns>
        private DataTable Get_4(DbConnect DbConn, Dictionary<string, object> parameter, string EMP_CODE)
        {
            // Runs one SQL batch that checks the employee's cost-centre split for the period, logs
            // problems to GLErrorLog, and then returns the split rows.
            string szSQL = "";
            EMP_CODE = EscapeSqlLiteral(EMP_CODE);
            // parameter must hold a "Period" key, or the indexer throws KeyNotFoundException; a
            // null value becomes an empty string through Convert.ToString.
            string period = EscapeSqlLiteral(Convert.ToString(parameter["Period"]));
            // The percentages must sum to exactly 100. Example: rows of 60 and 30 sum to 90, so
            // one error row is logged, but both rows are still returned. With no rows at all, the
            // grouped SELECT assigns nothing and @D_PERCENT stays NULL. The comparison is then not
            // true, so only the "not assigned" message is logged. Logging does not change what the
            // final SELECT returns.
            szSQL = "DECLARE @D_PERCENT DECIMAL(10,5)" + Environment.NewLine +
                "SELECT @D_PERCENT = SUM(D_PERCENT) FROM COSTCTR C WHERE C.EMPCODE = '" + EMP_CODE + "' AND C.PERIOD = '" + period + "' GROUP BY C.EMPCODE, C.PERIOD" + Environment.NewLine +
                Environment.NewLine +
                "IF (@D_PERCENT > 100 OR @D_PERCENT < 100)" + Environment.NewLine +
                "BEGIN" + Environment.NewLine +
                "    INSERT INTO GLErrorLog (ErrorDescription) VALUES ('Check your Cost Centre Percentage of Employee: " + EMP_CODE + " And Period: " + period + "')" + Environment.NewLine +
                "END" + Environment.NewLine +
                Environment.NewLine +
                "IF NOT EXISTS (SELECT C.EMPCODE, C.PERIOD, C.COST_CENTRE, C.D_PERCENT FROM COSTCTR C WHERE C.EMPCODE = '" + EMP_CODE + "' AND C.PERIOD = '" + period + "')" + Environment.NewLine +
                "BEGIN" + Environment.NewLine +
                "    INSERT INTO GLErrorLog (ErrorDescription) VALUES ('Cost Centre is not assigned for Employee: " + EMP_CODE + " And Period: " + period + "')" + Environment.NewLine +
                "END" + Environment.NewLine +
                Environment.NewLine +
                "SELECT C.EMPCODE, C.PERIOD, C.COST_CENTRE, C.D_PERCENT" + Environment.NewLine +
                "FROM COSTCTR C" + Environment.NewLine +
                "WHERE C.EMPCODE = '" + EMP_CODE + "' AND C.PERIOD = '" + period + "'" + Environment.NewLine;

            // The assigning SELECT and the INSERTs produce no result set, so the cost-centre
            // SELECT is the only result the batch returns.
            DbConn.OpenTable(szSQL, "Temp");
            // An employee with no cost centre gets an empty table back, not null.
            return DbConn.dbDataSet.Tables["Temp"];
        }

        /// <summary>
        /// Prepare the data to be stored in dttemp
        /// </summary>
        /// <param name="DbConn">Connection</param>
        /// <param name="dt">Destination Table</param>
        /// <param name="drTemp1">Data Of the dtTemp1</param>
        /// <param name="drTemp2">Data of the dtTemp2</param>
        /// <param name="drTemp3">Data of the Parameters</param>
        /// <param name="dtTemp4">Data of the dtTemp4</param>
        /// <param name="parameter">dictionary that has category and cycle</param>
        /// <param name="bBONUCPF">bBONUCPF</param>
        /// <returns>DataRow to be added to dtTemp Table</returns>
        private DataRow PrepareData(ref DbConnect DbConn, DataTable dt, DataRow drTemp1, DataRow drTemp2, DataRow drTemp3, DataTable dtTemp4, Dictionary<string, object> parameter, bool bBONUCPF)
        {
            //new added code to bypass normal CPFER (Normal CPFER account code) 
            // but take bonus cpfer account coding (Bonus CPFER account code), if cpf is by bonus.
            String drAcc = "";
            // Builds one row in dt's schema from the employee row (drTemp1), the pay row (drTemp2)
            // and the account/line row (drTemp3). drTemp3's GLCODE, GLCodeDesc, LineDesc, GLTYPE,
            // LINE and Debit_Credit columns match those both Get_3 lookups return. drAcc and crAcc
            // stay empty unless the bonus CPFER path finds a GLHEADER_NEW row.
            String crAcc = "";

            // glCode and glType are passed by ref to GetGLTypeOfGLCode on the bonus CPFER path and
            // otherwise stay empty.
            String glCode = "";
            String glType = "";
            DataRow drTmp;

            bool isBonus = false;

            // A run counts as bonus when Cycle contains any of B, 1, 2, 3, 4 or 5 and BonusPara is
            // not blank. Example: Cycle "B" with BonusPara "X" is bonus, Cycle "E" is not, and
            // Cycle "B" with a blank BonusPara is not. BonusPara is read only when the Cycle test
            // passes; if it is null then, ToString throws.
            if ((parameter["Cycle"].ToString().Contains("B") || parameter["Cycle"].ToString().Contains("1") || parameter["Cycle"].ToString().Contains("2") || parameter["Cycle"].ToString().Contains("3") || parameter["Cycle"].ToString().Contains("4") || parameter["Cycle"].ToString().Contains("5")) && !string.IsNullOrEmpty(parameter["BonusPara"].ToString().Trim()))
            {
                isBonus = true;
            }

            // PAYCODE here is the class member, not drTemp2's PAYCODE column, which the branches
            // below test separately. Only employer CPF in a bonus run takes this path. Its
            // accounts come from GLHEADER_NEW under CPFER or BONUCPF rather than from drTemp3.
            if (PAYCODE == "CPFER" && isBonus)
            {
                // The allow code depends on drTemp2's CYCLE column, not on the Cycle parameter:
                // "E" keeps the CPFER coding, and any other cycle uses BONUCPF.
                Dictionary<string, object> pr = new Dictionary<string, object>();

                // after 2019 add on -start
                if (drTemp2["CYCLE"].ToString() == "E")
                {
                    // normal cpfer special adjustment allow code
                    pr.Add("Allow_Code", "CPFER");
                }
                else
                {
                    //for bonus cpfer special adjustment allow code
                    pr.Add("Allow_Code", "BONUCPF");
                }
                // after 2019 add on -end
                pr.Add("Category", drTemp1["Category"].ToString().Trim());
                // Rows[0] is read below only when the lookup found a row.
                GLHeaderNew_GetByCategoryAllow_Code(ref DbConn, pr, "Temp");
                // An empty lookup leaves drAcc and crAcc empty, so the row built below carries a
                // blank GLCode.
                if (DbConn.dbDataSet.Tables["Temp"].Rows.Count == 0)
                {
                    // No GLHEADER_NEW row for this allow code; both accounts stay empty.
                }
                else if (Equals(drTemp2["PAYCODE"], "CPFER") && !IsSwap && Convert.ToInt32(drTemp2["AMT_ER"]) < 0)
                {
                    // These code-and-sign cases, reached only while IsSwap is false, take the
                    // header accounts as stored: debit from DR_ACCOUNT, credit from CR_ACCOUNT.
                    // Equals compares the raw column value, so a padded value such as "CPFER "
                    // does not match. Convert.ToInt32 rounds a fractional numeric amount, so an
                    // AMT_ER of -0.40 becomes 0 and fails the < 0 test.
                    drAcc = DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    crAcc = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim();
                }
                else if (Equals(drTemp2["PAYCODE"], "CPFEE") && !IsSwap && Convert.ToInt32(drTemp2["AMT_EE"]) > 0)
                {
                    // CPFEE and the codes after it take the stored accounts on a positive EE
                    // amount, the same sign rules Get_3_ReturnDataTable uses for swapping.
                    drAcc = DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    crAcc = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim();
                }
                else if (Equals(drTemp2["PAYCODE"], "SDF") && !IsSwap && Convert.ToInt32(drTemp2["AMT_ER"]) < 0)
                {
                    drAcc = DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    crAcc = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim();
                }
                else if (Equals(drTemp2["PAYCODE"], "FWL") && !IsSwap && Convert.ToInt32(drTemp2["AMT_ER"]) < 0)
                {
                    drAcc = DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    crAcc = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim();
                }
                else if (Equals(drTemp2["PAYCODE"], "CDAC") && !IsSwap && Convert.ToInt32(drTemp2["AMT_EE"]) > 0)
                {
                    drAcc = DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    crAcc = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim();
                }
                else if (Equals(drTemp2["PAYCODE"], "MOSQ") && !IsSwap && Convert.ToInt32(drTemp2["AMT_EE"]) > 0)
                {
                    drAcc = DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    crAcc = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim();
                }
                else if (Equals(drTemp2["PAYCODE"], "SINDA") && !IsSwap && Convert.ToInt32(drTemp2["AMT_EE"]) > 0)
                {
                    drAcc = DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    crAcc = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim();
                }
                else if (Equals(drTemp2["PAYCODE"], "EUCF") && !IsSwap && Convert.ToInt32(drTemp2["AMT_EE"]) > 0)
                {
                    drAcc = DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim();
                    crAcc = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim();
                }
                else
                {
                    // Fallback: when IsSwap is already true, the stored accounts are used as they
                    // are; otherwise the two are exchanged. Example: DR_ACCOUNT A and CR_ACCOUNT
                    // B, with IsSwap false and no listed case matching, give drAcc B and crAcc A.
                    if (IsSwap)
                    {
                        drAcc = DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim();
                        crAcc = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim();
                    }
                    else
                    {
                        crAcc = DbConn.dbDataSet.Tables["Temp"].Rows[0]["DR_ACCOUNT"].ToString().Trim();
                        drAcc = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CR_ACCOUNT"].ToString().Trim();
                    }
                }

                // after 2019 add on -start
                if (drTemp2["CYCLE"].ToString() == "E")
                {
                    // normal cpfer special adjustment allow code
                    GetGLTypeOfGLCode(ref IsSwap, ref DbConn, drTemp1["Category"].ToString().Trim(), "CPFER", ref glCode, ref glType);

                }
                else
                {
                    //for bonus cpfer special adjustment allow code
                    GetGLTypeOfGLCode(ref IsSwap, ref DbConn, drTemp1["Category"].ToString().Trim(), "BONUCPF", ref glCode, ref glType);
                }
                // after 2019 add on -end
            }

            // NewRow gives the row dt's columns, but the row is returned detached and is not added
            // to dt here.
            drTmp = dt.NewRow();
            drTmp["EMPCODE"] = drTemp1["EMP_CODE"].ToString().Trim();
            drTmp["Category"] = drTemp1["Category"].ToString().Trim();
            if (PAYCODE == "CPFER" && isBonus)
            {
                // BONU is class state shared between calls. While it is 0, the row takes the
                // credit-side account and BONU is incremented, so the first bonus CPFER row is the
                // credit line. Every later call, while BONU stays non-zero, builds the debit line.
                // Example: two calls starting from BONU 0 give crAcc, then drAcc.
                if (BONU == 0)
                {
                    // The account code also fills GLCodeDesc; no description is looked up on this
                    // path.
                    drTmp["GLCode"] = crAcc;
                    drTmp["GLCodeDesc"] = crAcc;
                    drTmp["LineDesc"] = drTemp3["LineDesc"].ToString().Trim();
                    // The credit row's GLType receives glCode and the debit row's receives glType,
                    // both as left by GetGLTypeOfGLCode.
                    drTmp["GLType"] = glCode;

                    // after 2019 add on -start
                    if (drTemp2["CYCLE"].ToString() == "E")
                    {
                        // normal cpfer special adjustment allow code
                        drTmp["PayCode"] = "CPFER";
                    }
                    else
                    {
                        //for bonus cpfer special adjustment allow code
                        drTmp["PayCode"] = "BONUCPF";
                    }
                    // after 2019 add on -end
                    BONU += 1;
                }
                else
                {
                    drTmp["GLCode"] = drAcc;
                    drTmp["GLCodeDesc"] = drAcc;
                    drTmp["LineDesc"] = drTemp3["LineDesc"].ToString().Trim();
                    drTmp["GLType"] = glType;

                    // after 2019 add on -start
                    if (drTemp2["CYCLE"].ToString() == "E")
                    {
                        // normal cpfer special adjustment allow code
                        drTmp["PayCode"] = "CPFER";
                    }
                    else
                    {
                        //for bonus cpfer special adjustment allow code
                        drTmp["PayCode"] = "BONUCPF";
                    }
                    // after 2019 add on -end
                }
            }
            else
            {
                // Every other case copies the account, its description and its GL type straight
                // from drTemp3, and the pay code from drTemp2.
                drTmp["GLCode"] = drTemp3["GLCODE"].ToString().Trim();
                drTmp["GLCodeDesc"] = drTemp3["GLCodeDesc"].ToString().Trim();
                drTmp["LineDesc"] = drTemp3["LineDesc"].ToString().Trim();
                drTmp["PayCode"] = drTemp2["PAYCODE"].ToString().Trim();
                drTmp["GLType"] = drTemp3["GLTYPE"].ToString().Trim();
            }

            // LINE and Debit_Credit always come from drTemp3, even on the bonus path where the
            // account itself was replaced. DataRow name lookup falls back to a case-insensitive
            // match, so "Debit_Credit" finds a DEBIT_CREDIT column.
            drTmp["LINE"] = drTemp3["LINE"].ToString().Trim();
            drTmp["Debit_Credit"] = drTemp3["Debit_Credit"].ToString().Trim();
            // SDF, SDL and CPFER post the employer amount; every other pay code posts the employee
            // amount. Example: CPFER with AMT_EE 0 and AMT_ER 150 gives Amount1 150. The test uses
            // the class-level PAYCODE, not drTemp2's column.
            if (PAYCODE != "SDF" && PAYCODE != "SDL" && PAYCODE != "CPFER")
            {
                drTmp["Amount1"] = drTemp2["AMT_EE"];
            }
            else
            {
                drTmp["Amount1"] = drTemp2["AMT_ER"];
            }
            // COMPANY is filled only when SAP_Format is set, and keeps the first two characters of
            // the trimmed company; a company shorter than two characters makes Substring throw
            // ArgumentOutOfRangeException.
            if (!string.IsNullOrEmpty(SAP_Format))
                drTmp["COMPANY"] = drTemp1["COMPANY"].ToString().Trim().Substring(0, 2);
            // Runs last, so it sees the row with its amount and debit/credit side already set. The
            // row is passed by ref, so the reference returned is whatever is left in drTmp
            // afterwards.
            CheckDebitCredit(ref drTmp);
            return drTmp;
        }
        #endregion
    }
}
