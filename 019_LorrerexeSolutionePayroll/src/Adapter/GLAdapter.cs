/*
 * Reads and writes the general-ledger tables GLLINE, GLBODY, GLCODE and GLSUBCODE, and builds one
 * in-memory report from GLLINE, GLBODY and GLWORK. Each method builds SQL text and hands it to the
 * DbConnect passed by ref. Reads go through OpenTable or FillTable into named tables in
 * DbConn.dbDataSet or a returned DataTable, and writes go through ExecuteNonQuery. On failure most
 * methods copy DbConn.ErrMsg into ErrMsg. Duplicate and in-use checks raise a severity-16 SQL
 * error, so the check shows up as a failed ExecuteNonQuery, and callers are expected to run it
 * before the matching save or delete.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class GLAdapter
    {

        /// <summary>
        /// Backing store for ErrMsg. Methods here only write it after a failed call and never reset
        /// it, so it is meaningful only right after a false return.
        /// </summary>
        protected String sErrMsg;
        /// <summary>
        /// Cached answer of CheckCategoryCodeIsActive. It is valid only once
        /// isCheckCategoryAssigned has been set to true.
        /// </summary>
        private bool _checkCategoryCodeIsActive;
        public String ErrMsg
        {
            get
            {
                return this.sErrMsg;
            }
            set
            {
                this.sErrMsg = value;
            }
        }

        /// <summary>
        /// Looks up the ACTV_CAT parameter on the first call only and caches the answer; later
        /// calls return the cache whatever GLID they pass. An empty GLID uses the general parameter
        /// row, and any other GLID uses the per-GLID lookup.
        /// </summary>
        public bool CheckCategoryCodeIsActive(ref DbConnect DbConn, string GLID)
        {
            if (!isCheckCategoryAssigned)
            {
                // The flag is set before the lookup, so a lookup that finds nothing still caches
                // false and is not retried.
                isCheckCategoryAssigned = true;
                string sVal = "";
                if (string.IsNullOrEmpty(GLID) || GLID == "")
                {
                    DataRow d = this.GetGLParamValueBYKEY(ref DbConn, "ACTV_CAT");

                    if (d != null)
                    {
                        // The PARAMETER column is trimmed so padded values such as "1 " still
                        // match below.
                        sVal = d["PARAMETER"].ToString().Trim();
                    }
                }
                else
                {
                    GLPara_GetParameter(ref DbConn, GLID, "ACTV_CAT", ref sVal);
                }


                // "1" gives true. Otherwise TryParse accepts "true"/"false" in any case; any other
                // text, such as "0", "Y" or "", makes TryParse write false into the cached field.
                if (sVal.Trim() == "1")
                {
                    _checkCategoryCodeIsActive = true;
                    return true;
                }
                else bool.TryParse(sVal, out _checkCategoryCodeIsActive);
            }
            return _checkCategoryCodeIsActive;
        }

        /// <summary>
        /// Loads every GLLINE row into the dataset table named sTable. RTRIM removes trailing
        /// padding from the two key columns so callers can compare them directly.
        /// </summary>
        public bool OpenTable(ref DbConnect DbConn, string sTable)
        {
            String SQLStat;

            SQLStat = "SELECT RTRIM(DEBIT_CREDIT) DEBIT_CREDIT, RTRIM(LINE) LINE, [DESC], ITEMTEXT FROM GLLINE";

            Boolean bResult = DbConn.OpenTable(SQLStat, sTable);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// Returns true when no GLLINE row has this LINE and DEBIT_CREDIT pair. For a duplicate,
        /// the raised error makes ExecuteNonQuery return false. ErrMsg is not copied here, so the
        /// message stays in DbConn.ErrMsg.
        /// </summary>
        public bool GLLine_CheckDuplicate(ref DbConnect DbConn, Dictionary<string, object> parameter)
        {
            String SQLStat;

            // Each key value goes through EscapeQuotes, which doubles single quotes so the literal
            // stays well formed.
            SQLStat = "IF EXISTS (SELECT NULL FROM GLLINE WHERE LINE = '" + EscapeQuotes(parameter["Line"]) + "' AND DEBIT_CREDIT = '" + EscapeQuotes(parameter["Debit_Credit"]) + "') BEGIN RAISERROR ('Duplicate.  Check it again.',16,1,100) END";

            if (!DbConn.ExecuteNonQuery(SQLStat, true))
                return false;

            return true;
        }

        /// <summary>
        /// Inserts one GLLINE row with CHANGES set to 1. The statement is executed with true as the
        /// transaction flag, whatever bWithTrans holds.
        /// </summary>
        public bool GLLine_SaveTable(ref DbConnect DbConn, Boolean bWithTrans, Dictionary<string, object> parameter)
        {
            string SQLStat;

            SQLStat = "INSERT INTO GLLINE (LINE, DEBIT_CREDIT, [DESC], [CHANGES]) VALUES ('" + EscapeQuotes(parameter["Line"]) + "', '" + EscapeQuotes(parameter["Debit_Credit"]) + "', '" + EscapeQuotes(parameter["Desc"]) + "', 1)";

            Boolean bResult = DbConn.ExecuteNonQuery(SQLStat, true);

            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Builds the update with DbConnect's statement helper and then builds the value dictionary
        /// from the same maps and DbConn.ConditionText. The dictionary is built after the statement
        /// is prepared, so keep these two calls together and in this order so the statement and its
        /// values stay matched.
        /// </summary>
        public bool GLLine_UpdateTable(ref DbConnect DbConn, Boolean bWithTrans, Dictionary<string, object> parameter, Dictionary<string, object> condition)
        {
            String SQLStat;
            SQLStat = DbConn.PrepareUpdateStatement("GLLINE", parameter, condition);
            Dictionary<string, object> loParam = DbConn.GetParamDictionary(parameter, condition, DbConn.ConditionText);

            Boolean bResult = DbConn.ExecuteNonQuery(SQLStat, bWithTrans, loParam);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// Returns false when GLHEADER already references this LINE and DEBIT_CREDIT pair, which is
        /// meant to block deleting a line in use. RETURN stops the batch right after the error.
        /// </summary>
        public bool GLLine_CheckRelation(ref DbConnect DbConn, Dictionary<string, object> condition)
        {
            string SQLStat;

            SQLStat = "IF EXISTS(SELECT NULL FROM GLHEADER WHERE LINE = '" + EscapeQuotes(condition["Line"]) + "' AND DEBIT_CREDIT = '" + EscapeQuotes(condition["Debit_Credit"]) + "') BEGIN RAISERROR('This is already used in GLHEADER.',16,1,100) RETURN END";

            if (!DbConn.ExecuteNonQuery(SQLStat, false))
                return false;

            return true;
        }

        /// <summary>
        /// Deletes GLLINE rows matching param through the DbConnect delete helper. GLBODY detail
        /// rows are left as they are, unlike DeleteTable below.
        /// </summary>
        public bool GLLine_DeleteTable(ref DbConnect DbConn, Boolean bWithTrans, Dictionary<string, object> param)
        {
            string SQLStat;

            SQLStat = DbConn.PrepareDeleteStatement("GLLINE", param);
            Dictionary<string, object> loParam = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            Boolean bResult = DbConn.ExecuteNonQuery(SQLStat, bWithTrans, loParam);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// Loads the single GLLINE row for the LINE and DEBIT_CREDIT pair into sTableName.
        /// </summary>
        public bool GLLine_GetByID(ref DbConnect DbConn, string sTableName, Dictionary<string, object> condition)
        {
            string sSQL;
            string sSearchBy;

            sSearchBy = " WHERE LINE = '" + EscapeQuotes(condition["Line"]) + "' AND DEBIT_CREDIT = '" + EscapeQuotes(condition["Debit_Credit"]) + "'";

            sSQL = "SELECT * FROM GLLINE" + sSearchBy;

            Boolean bResult = DbConn.OpenTable(sSQL, sTableName);

            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Inserts a GLLINE header and then its GLBody detail rows. detailTable must have at least
        /// one row, because Rows[0] throws IndexOutOfRangeException on an empty table. The returned
        /// value reflects only the header insert.
        /// </summary>
        public bool SaveTable(ref DbConnect DbConn, Boolean bWithTrans, Dictionary<string, object> parameter, DataTable detailTable)
        {
            string SQLStat;
            string SQLStat3;

            /*Insert GLLine */
            SQLStat = "IF EXISTS (SELECT NULL FROM GLLINE WHERE Line = '" + EscapeQuotes(parameter["Line"]) + "' AND Debit_Credit = '" + EscapeQuotes(parameter["Debit_Credit"]) + "') BEGIN RAISERROR ('Duplicate',16,1,100) RETURN END INSERT INTO GLLINE (Debit_Credit, Line, [Desc], ItemText) VALUES ('" + EscapeQuotes(parameter["Debit_Credit"]) + "', '" + EscapeQuotes(parameter["Line"]) + "', '" + EscapeQuotes(parameter["Desc"]) + "', '" + EscapeQuotes(parameter["ItemText"]) + "')";
            // When the key already exists, the batch raises and RETURNs before the INSERT. In that
            // case bResult is false and no GLLINE row is written.
            Boolean bResult = DbConn.ExecuteNonQuery(SQLStat, true);

            /* Insert GLBody*/

            if (detailTable.Rows[0]["Debit_Credit"].ToString() == "" && detailTable.Rows[0]["Line"].ToString() == "" && detailTable.Rows[0]["Allow_Ded_Code"].ToString() == "")
            {

            }
            else if (bResult)
            {
                // Details are written only when the header insert succeeded and the first row is
                // not blank. A first row whose Debit_Credit, Line and Allow_Ded_Code are all empty
                // strings counts as no details.
                foreach (DataRow dt in detailTable.Rows)
                {
                    SQLStat3 = "INSERT INTO GLBody (Debit_Credit, Line, Allow_Ded_Code) VALUES ('" + EscapeQuotes(dt["Debit_Credit"]) + "', '" + EscapeQuotes(dt["Line"]) + "', '" + EscapeQuotes(dt["Allow_Ded_Code"]) + "')";
                    // The result of each detail insert is not checked and does not affect the
                    // return value.
                    Boolean bResult3 = DbConn.ExecuteNonQuery(SQLStat3, true);
                }
            }

            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Updates the GLLINE header, then replaces its details by deleting every GLBody row for
        /// the key and reinserting each row of detailTable. The detail delete and inserts run even
        /// when the header update fails, and only the header result is returned.
        /// </summary>
        public bool UpdateTable(ref DbConnect DbConn, Boolean bWithTrans, Dictionary<string, object> parameter, Dictionary<string, object> condition, DataTable detailTable)
        {
            string SQLStat;
            string SQLStat2;
            string SQLStat3;

            SQLStat = DbConn.PrepareUpdateStatement("GLLINE", parameter, condition);

            Dictionary<string, object> loParam = DbConn.GetParamDictionary(parameter, condition, DbConn.ConditionText);

            Boolean bResult = DbConn.ExecuteNonQuery(SQLStat, bWithTrans, loParam);


            /*Delete Details first*/
            SQLStat2 = "DELETE FROM GLBody WHERE Line = '" + EscapeQuotes(parameter["Line"]) + "' AND Debit_Credit = '" + EscapeQuotes(parameter["Debit_Credit"]) + "'";
            // The delete uses Line and Debit_Credit from parameter, the new values, not those in
            // condition. If the key itself is changed, GLBody rows under the old key are not
            // removed here.
            Boolean bResult2 = DbConn.ExecuteNonQuery(SQLStat2, true);

            /*Insert New Details*/
            foreach (DataRow dt in detailTable.Rows)
            {
                SQLStat3 = "INSERT INTO GLBody (Debit_Credit, Line, Allow_Ded_Code) VALUES ('" + EscapeQuotes(dt["Debit_Credit"]) + "', '" + EscapeQuotes(dt["Line"]) + "', '" + EscapeQuotes(dt["Allow_Ded_Code"]) + "')";
                // Every row is inserted, blank ones included; no first-row blank check is made
                // here as in SaveTable.
                Boolean bResult3 = DbConn.ExecuteNonQuery(SQLStat3, true);
            }

            // Only the header update decides the return value and ErrMsg.
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// Removes the GLBody detail rows first and then the GLLINE header matching param. The
        /// detail delete always runs with the transaction flag true, and only the header delete's
        /// result is returned.
        /// </summary>
        public bool DeleteTable(ref DbConnect DbConn, Boolean bWithTrans, Dictionary<string, object> param)
        {
            string SQLStat;
            string SQLStat1;

            SQLStat1 = "DELETE FROM GLBody WHERE Line = '" + EscapeQuotes(param["Line"]) + "' AND Debit_Credit = '" + EscapeQuotes(param["Debit_Credit"]) + "'";
            Boolean bResult = DbConn.ExecuteNonQuery(SQLStat1, true);

            SQLStat = DbConn.PrepareDeleteStatement("GLLINE", param);
            Dictionary<string, object> loParam = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            Boolean bResultD = DbConn.ExecuteNonQuery(SQLStat, bWithTrans, loParam);

            if (!bResultD)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResultD;
            }
            return bResultD;
        }

        /// <summary>
        /// Matches on LINE alone, so both a debit and a credit row with the same LINE can come
        /// back.
        /// </summary>
        public bool GetByID(ref DbConnect DbConn, string ID, string dataTableName)
        {
            string SQLStat;

            SQLStat = "SELECT * FROM GLLINE WHERE LINE = '" + EscapeQuotes(ID) + "'";

            Boolean bResult = DbConn.OpenTable(SQLStat, dataTableName);

            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Builds a "Result" table of GL lines and their flagged codes. For each GLLINE row, each
        /// GLBODY row with the same trimmed LINE (debit/credit not compared), and each GLWORK row
        /// whose CODE equals the body's ALLOW_DED_CODE with FLAG true, it adds a heading row once
        /// and then an indented code row. Example: line A1/D with flagged codes X and Y gives A1,
        /// then "     X   descX", then "     Y   descY". The method returns true even if a table
        /// load fails.
        /// </summary>
        public bool GLLine_Report(ref DbConnect DbConn)
        {
            DataTable dtResult = new DataTable("Result");
            dtResult.Columns.Add("GLLINE", typeof(string));
            dtResult.Columns.Add("Debit_Credit", typeof(string));
            dtResult.Columns.Add("DESC", typeof(string));
            dtResult.Columns.Add("GLAccount", typeof(string));

            string sql;

            sql = "SELECT * FROM GLLINE";
            Boolean bResult = DbConn.OpenTable(sql, "GLLINE");

            sql = "SELECT * FROM GLBODY";
            Boolean bResult2 = DbConn.OpenTable(sql, "GLBODY");

            sql = "SELECT * FROM GLWORK";
            Boolean bResult3 = DbConn.OpenTable(sql, "GLWORK");

            foreach (DataRow dtGLLINE in DbConn.dbDataSet.Tables["GLLINE"].Rows)
            {
                foreach (DataRow dtGLBody in DbConn.dbDataSet.Tables["GLBODY"].Rows)
                {
                    if (dtGLLINE["LINE"].ToString().Trim() == dtGLBody["LINE"].ToString().Trim())
                    {
                        foreach (DataRow dtGLWork in DbConn.dbDataSet.Tables["GLWORK"].Rows)
                        {
                            // Convert.ToBoolean on the string accepts only "True" or "False" in
                            // any case. Any other FLAG text, such as "1", throws FormatException
                            // and stops the report.
                            if (dtGLBody["ALLOW_DED_CODE"].ToString().Trim() == dtGLWork["CODE"].ToString().Trim() && Convert.ToBoolean(dtGLWork["FLAG"].ToString()))
                            {
                                DataRow drLINE = dtResult.NewRow();
                                drLINE["GLLINE"] = dtGLLINE["LINE"].ToString().Trim();
                                drLINE["Debit_Credit"] = dtGLLINE["Debit_Credit"].ToString().Trim();
                                drLINE["DESC"] = dtGLLINE["DESC"].ToString().Trim();
                                // Each matched pair runs a GLHEADER lookup against the database,
                                // so the number of queries grows with the number of matches.
                                drLINE["GLAccount"] = GetGLCODE(ref DbConn, dtGLLINE["Debit_Credit"].ToString(), dtGLLINE["Line"].ToString());

                                DataRow drAllow_Ded_Code = dtResult.NewRow();
                                // The code row fills only DESC: five spaces, the code, three
                                // spaces and the trimmed description, which indents it under its
                                // heading.
                                drAllow_Ded_Code["DESC"] = "     " + dtGLWork["CODE"].ToString() + "   " + dtGLWork["DESC"].ToString().Trim();

                                // Looks for a heading already added with the same line, side and
                                // description; quotes are doubled so the filter expression parses.
                                DataRow[] foundRow = dtResult.Select("GLLINE = '" + EscapeQuotes(drLINE["GLLINE"].ToString().Trim()) + "' AND Debit_Credit = '" + EscapeQuotes(drLINE["Debit_Credit"].ToString().Trim()) + "' AND DESC = '" + EscapeQuotes(drLINE["DESC"].ToString().Trim()) + "'");

                                // The heading is added only the first time, so several codes under
                                // one line share a single heading row.
                                if (foundRow.Length == 0)
                                    dtResult.Rows.Add(drLINE);

                                dtResult.Rows.Add(drAllow_Ded_Code);
                            }
                        }
                    }
                }
            }

            // The table is named "Result" in the shared dataset. A second call on the same DbConn
            // throws DuplicateNameException unless that table is removed first.
            DbConn.dbDataSet.Tables.Add(dtResult);

            return true;
        }

        /// <summary>
        /// Returns the GLCODE of the first GLHEADER row for the debit/credit and line pair, or ""
        /// when there is none. The lookup loads its rows into the dataset table "GLHEADER".
        /// </summary>
        private string GetGLCODE(ref DbConnect DbConn, string Debit_Credit, string Line)
        {
            string glCode = "";

            Dictionary<string, object> parameter = new Dictionary<string, object>();

            parameter.Add("Debit_Credit", Debit_Credit);
            parameter.Add("Line", Line);

            // A failed lookup records the error but does not stop the method; the dataset is still
            // checked below.
            if (!GLHeader_GetByDebitCreditLine(ref DbConn, parameter, "GLHEADER"))
            {
                ErrMsg = DbConn.ErrMsg;
            }

            // The DataTableCollection indexer returns null for a missing name, so this guard
            // covers a lookup that created no table.
            if (DbConn.dbDataSet.Tables["GLHEADER"] != null)
            {
                if (DbConn.dbDataSet.Tables["GLHEADER"].Rows.Count != 0)
                {
                    glCode = DbConn.dbDataSet.Tables["GLHEADER"].Rows[0]["GLCODE"].ToString();
                }
            }

            return glCode;
        }

        #region Garvovan

        /// <summary>
        /// Lists GLLINE by ID with DESC and REPORT_SORTING, the column set used by the insert
        /// methods in this region.
        /// </summary>
        public bool OpenTable_GARVOVAN(ref DbConnect DbConn, string sTable)
        {
            String SQLStat;

            SQLStat = "SELECT ID, [DESC], REPORT_SORTING FROM GLLINE";

            Boolean bResult = DbConn.OpenTable(SQLStat, sTable);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// Loads GLLINE rows by the ID column into sTable.
        /// </summary>
        public bool GetByID_GARVOVAN(ref DbConnect DbConn, string ID, string sTable)
        {
            string SQLStat;

            SQLStat = "SELECT * FROM GLLINE WHERE ID = '" + EscapeQuotes(ID) + "'";

            Boolean bResult = DbConn.OpenTable(SQLStat, sTable);

            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Counts GLLINE rows whose right-trimmed DESC equals the trimmed input, and ExecuteScalar
        /// writes the count into Duplicate. A null DESC throws NullReferenceException at Trim.
        /// </summary>
        public int CheckGLLineRecord(string DESC, ref DbConnect dbconn)
        {
            string SQLSTAT;
            SQLSTAT = "SELECT Count(" + "[DESC]) from GLLINE WHERE RTRIM([DESC])= '" + EscapeQuotes(DESC.Trim()) + "'";
            int Duplicate = 0;
            dbconn.ExecuteScalar(SQLSTAT, false, ref Duplicate);
            return Duplicate;
        }

        /// <summary>
        /// Inserts DESC and REPORT_SORTING, both trimmed. sTable is not used in the statement, and
        /// ErrMsg is not copied on failure.
        /// </summary>
        public bool SAVETABLE_GARVOVAN(ref DbConnect DbConn, string DESC, string SORTING, string sTable)
        {
            string SQLSTAT;
            SQLSTAT = "INSERT INTO GLLINE ([DESC],REPORT_SORTING) " + "VALUES ('" + EscapeQuotes(DESC.Trim()) + "','" + EscapeQuotes(SORTING.Trim()) + "')";

            Boolean bResult = false;

            bResult = DbConn.ExecuteNonQuery(SQLSTAT, false);
            return bResult;
        }

        /// <summary>
        /// Returns 1 when a GLLINE row with the same description exists, 2 after a successful
        /// insert, and 0 when the insert fails. For example, an existing "Basic Pay" row makes a
        /// second "Basic Pay " call return 1 without inserting. Exceptions are rethrown unchanged.
        /// </summary>
        public int GLLineInsert(ref DbConnect DbConn, string DESC, string Sorting)
        {
            Boolean bDup = false;
            Boolean bResult = false;
            int result = 0;
            try
            {
                bDup = (CheckGLLineRecord(DESC, ref DbConn) > 0 ? true : false);
                if (bDup)
                    return 1;
                bResult = SAVETABLE_GARVOVAN(ref DbConn, DESC, Sorting, "GLLINE");
                if (bResult)
                    result = 2;
                return result;
            }
            catch (Exception)
            {
                throw;
            }

        }
        #endregion
        #region Welrevik
        /// <summary>
        /// Lists GLLINE by ID with DESC and the REPORT_GROUP and REPORT_ORDER columns used by this
        /// region's insert.
        /// </summary>
        public bool OpenTable_WELREVIK(ref DbConnect DbConn, string sTable)
        {
            String SQLStat;

            SQLStat = "SELECT ID, [DESC], REPORT_GROUP,REPORT_ORDER FROM GLLINE";

            Boolean bResult = DbConn.OpenTable(SQLStat, sTable);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }



        /// <summary>
        /// Inserts DESC, REPORT_GROUP and REPORT_ORDER, each trimmed. A null argument throws
        /// NullReferenceException, and ErrMsg is not copied on failure.
        /// </summary>
        public bool SAVETABLE_WELREVIK(ref DbConnect DbConn, string DESC, string GroupBy, string OrderBy, string sTable)
        {
            string SQLSTAT;
            SQLSTAT = "INSERT INTO GLLINE ([DESC],REPORT_GROUP,REPORT_ORDER) " + "VALUES ('" + EscapeQuotes(DESC.Trim()) + "','" + EscapeQuotes(GroupBy.Trim()) + "','" + EscapeQuotes(OrderBy.Trim()) + "')";

            Boolean bResult = false;

            bResult = DbConn.ExecuteNonQuery(SQLSTAT, false);
            return bResult;
        }

        /// <summary>
        /// Overload of GLLineInsert with group and order strings instead of a sorting string, and
        /// the same return codes: 1 duplicate description, 2 inserted, 0 insert failed.
        /// </summary>
        public int GLLineInsert(ref DbConnect DbConn, string DESC, string GroupBy, string OrderBy)
        {
            Boolean bDup = false;
            Boolean bResult = false;
            int result = 0;
            try
            {
                bDup = (CheckGLLineRecord(DESC, ref DbConn) > 0 ? true : false);
                if (bDup)
                    return 1;
                bResult = SAVETABLE_WELREVIK(ref DbConn, DESC, GroupBy, OrderBy, "GLLINE");
                if (bResult)
                    result = 2;
                return result;
            }
            catch (Exception)
            {
                throw;
            }

        }
        #endregion


        /// <summary>
        /// Loads every GLBODY row whose LINE equals ID, across both debit and credit sides.
        /// </summary>
        public bool GLBody_GetByID(ref DbConnect DbConn, string ID, string dataTableName)
        {
            string SQLStat;

            SQLStat = "SELECT * FROM GLBODY WHERE LINE = '" + EscapeQuotes(ID) + "'";

            Boolean bResult = DbConn.OpenTable(SQLStat, dataTableName);

            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Loads the DEBIT_CREDIT and LINE pairs of the GLBODY rows that reference ALLOW_DED_CODE.
        /// </summary>
        public bool GLBody_GetByALLOW_DED_CODE(ref DbConnect DbConn, string ALLOW_DED_CODE, string sTable)
        {
            string SQLStat;

            SQLStat = "SELECT DEBIT_CREDIT, LINE FROM GLBODY WHERE ALLOW_DED_CODE = '" + EscapeQuotes(ALLOW_DED_CODE) + "'";

            Boolean bResult = DbConn.OpenTable(SQLStat, sTable);

            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Same prepare-then-parameter pattern as GLLine_UpdateTable, applied to GLBODY.
        /// </summary>
        public bool GLBody_Update(ref DbConnect DbConn, Boolean bWithTrans, Dictionary<string, object> parameter, Dictionary<string, object> condition)
        {
            String SQLStat;
            SQLStat = DbConn.PrepareUpdateStatement("GLBODY", parameter, condition);
            Dictionary<string, object> loParam = DbConn.GetParamDictionary(parameter, condition, DbConn.ConditionText);

            Boolean bResult = DbConn.ExecuteNonQuery(SQLStat, bWithTrans, loParam);
            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }


        #region GLCode

        /// <summary>
        /// Returns false when a GLCODE row with this code exists; the raised error makes
        /// ExecuteNonQuery fail.
        /// </summary>
        public bool GLCode_CheckDuplicate(ref DbConnect DbConn, Dictionary<string, object> parameter)
        {
            String SQLStat;

            SQLStat = "IF EXISTS (SELECT NULL FROM GLCODE WHERE GLCODE = '" + EscapeQuotes(parameter["GLCODE"]) + "') BEGIN RAISERROR ('Duplicate.  Check it again.',16,1,100) END";

            if (!DbConn.ExecuteNonQuery(SQLStat, true))
                return false;

            return true;
        }

        /// <summary>
        /// Treats a row as a duplicate only when GLCODE, DIVISION_CODE, PROFIT_CENTRE and
        /// BUSINESS_AREA all match. The same code is therefore accepted under a different division,
        /// profit centre or business area.
        /// </summary>
        public bool GLCode_CheckDuplicate_New(ref DbConnect DbConn, Dictionary<string, object> parameter)
        {
            String SQLStat;

            SQLStat = "IF EXISTS (SELECT NULL FROM GLCODE WHERE GLCODE = '" + EscapeQuotes(parameter["GLCODE"]) + "' AND DIVISION_CODE='" + EscapeQuotes(parameter["DIVISION_CODE"]) + "' AND PROFIT_CENTRE='" + EscapeQuotes(parameter["PROFIT_CENTRE"]) + "' AND BUSINESS_AREA='" + EscapeQuotes(parameter["BUSINESS_AREA"]) + "') BEGIN RAISERROR ('Duplicate.  Check it again.',16,1,100) END";

            if (!DbConn.ExecuteNonQuery(SQLStat, true))
                return false;

            return true;
        }

        /// <summary>
        /// Inserts one GLCODE row. SEQ and CREATEDDATE are sent as quoted text, so the server
        /// converts them to the column types.
        /// </summary>
        public bool GLCode_SaveTable(ref DbConnect DbConn, Boolean bWithTrans, Dictionary<string, object> parameter)
        {
            string SQLStat;

            SQLStat = "INSERT INTO GLCODE (GLCODE, [DESC], GLTYPE, SEQ, [CONTROL], CREATEDUSERID, CREATEDDATE) VALUES ('" + EscapeQuotes(parameter["GLCODE"]) + "', '" + EscapeQuotes(parameter["DESC"]) + "', '" + EscapeQuotes(parameter["GLTYPE"]) + "', '" + EscapeQuotes(parameter["SEQ"]) + "', '" + EscapeQuotes(parameter["CONTROL"]) + "', '" + EscapeQuotes(parameter["CREATEDUSERID"]) + "', '" + EscapeQuotes(parameter["CREATEDDATE"]) + "')";

            Boolean bResult = DbConn.ExecuteNonQuery(SQLStat, true);

            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Rewrites every listed column of the row whose GLCODE equals condition["GLCODE"]. Because
        /// the WHERE clause uses the old value from condition, the code itself can be renamed.
        /// </summary>
        public bool GLCode_UpdateTable(ref DbConnect DbConn, Boolean bWithTrans, Dictionary<string, object> parameter, Dictionary<string, object> condition)
        {
            string SQLStat;

            SQLStat = "UPDATE GLCODE SET GLCODE = '" + EscapeQuotes(parameter["GLCODE"]) + "', [DESC] = '" + EscapeQuotes(parameter["DESC"]) + "', GLTYPE = '" + EscapeQuotes(parameter["GLTYPE"]) + "', SEQ = '" + EscapeQuotes(parameter["SEQ"]) + "', [CONTROL] = '" + EscapeQuotes(parameter["CONTROL"]) + "', CHANGESUSERID = '" + EscapeQuotes(parameter["CHANGESUSERID"]) + "', CHANGESDATE = '" + EscapeQuotes(parameter["CHANGESDATE"]) + "' WHERE GLCODE = '" + EscapeQuotes(condition["GLCODE"]) + "'";

            bool bResult = DbConn.ExecuteNonQuery(SQLStat, false);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// SearchBy and OrderBy are appended as given, so they must carry their own WHERE and ORDER
        /// BY keywords with a leading space, or be empty. CUSTOM_FIELD is selected only for three
        /// Custom_GLID values. A SEQ of 0 comes back as NULL, and the dates are formatted with
        /// style 103 as dd/mm/yyyy.
        /// </summary>
        public bool GLCode_OpenTable(ref DbConnect DbConn, string sTable, string SearchBy, String OrderBy)
        {
            string SQLStat;

            SQLStat = "SELECT [ID],GLCODE, " +
            (Custom_GLID == "SYNERO" || Custom_GLID == "TSA_SAP" || Custom_GLID == "WICA" ? "CUSTOM_FIELD," : "") + @"
[DESC],
GLTYPE,
CASE 
WHEN SEQ = 0 THEN NULL ELSE SEQ 
END as 'SEQ',
[CONTROL], CREATEDUSERID, CONVERT(VARCHAR(30),CREATEDDATE,103) CREATEDDATE, CHANGESUSERID, CONVERT(VARCHAR(30),CHANGESDATE,103) CHANGESDATE FROM GLCODE " + SearchBy + OrderBy;

            Boolean bResult = DbConn.OpenTable(SQLStat, sTable);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// SearchBy follows "GLCODE" with no space, so a non-empty filter must begin with a space.
        /// </summary>
        public bool GLCode_GetAll(ref DbConnect DbConn, string sTableName, string SearchBy, string SortBy)
        {
            string sSQL;

            sSQL = "SELECT * FROM GLCODE" + SearchBy + SortBy;

            if (!DbConn.OpenTable(sSQL, sTableName))
                return false;

            return true;
        }

        /// <summary>
        /// SearchBy and SortBy are column names placed directly into the statement, and
        /// SearchByValue is bound as a prefix pattern. For example, SearchBy "GLCODE" with value
        /// "40" matches "40" and "4001". With BRAVARO, an empty SearchByValue2 becomes "%" and
        /// matches any non-null DIVISION_CODE.
        /// </summary>
        public DataTable GLCode_GetAllInDt(ref DbConnect DbConn, string SearchBy, string SortBy, string SearchByValue, string SearchByValue2 = "", string SearchByValue3 = "")
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> loParam;



            string moreWhere = Custom_GLID == "BRAVARO" ? " AND DIVISION_CODE like @SearchByValue2" : "";
            string sSQL = "SELECT * FROM GLCODE WHERE " + SearchBy + " like @SearchByValue " + moreWhere + " ORDER BY " + SortBy;
            // Every "@" in the statement, including any inside SearchBy or SortBy, is replaced
            // with DbConn.ParamSyntax. The dictionary keys below use the same prefix so they line
            // up with the rewritten placeholders.
            sSQL = sSQL.Replace("@", DbConn.ParamSyntax);
            loParam = new Dictionary<string, object>
                        {
                            { DbConn.ParamSyntax + "SearchByValue", SearchByValue + "%" }
                        };
            if (Custom_GLID == "BRAVARO")
                loParam.Add(DbConn.ParamSyntax + "SearchByValue2", SearchByValue2 + "%");

            try
            {
                DbConn.FillTable(sSQL, DbConn.dbTrans, dt, loParam);
                // A non-empty DbConn.ErrMsg after the fill is turned into an exception.
                // DbConn.ErrMsg must not be null here, or Trim throws.
                if (!string.IsNullOrEmpty(DbConn.ErrMsg.Trim()))
                {
                    throw new Exception(DbConn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                loParam = null;
            }

            return dt;
        }
   

        /// <summary>
        /// Reads the CODE table. SearchBy and SortBy must carry their own keywords, since they are
        /// appended directly after "CODE ".
        /// </summary>
        public bool CodeByCategory_GetAll(ref DbConnect DbConn, string sTableName, string SearchBy, string SortBy)
        {
            string sSQL;

            sSQL = "SELECT * FROM CODE " + SearchBy + SortBy;

            if (!DbConn.OpenTable(sSQL, sTableName))
                return false;

            return true;
        }

        /// <summary>
        /// SortBy goes inside OVER(), so it must be a full "ORDER BY ..." clause, and SearchBy must
        /// start with a space. pstart and pend are inclusive 1-based row numbers: 11 and 20 return
        /// the second page of ten.
        /// </summary>
        public bool GLCode_GetAll(ref DbConnect DbConn, string sTableName, string SearchBy, string SortBy, int pstart, int pend)
        {
            string sSQL;

            sSQL = "SELECT * FROM (SELECT ROW_NUMBER() OVER (" + SortBy + ") RowNumber, * FROM GLCODE" + SearchBy + ")A WHERE A.RowNumber BETWEEN " + pstart + " AND " + pend;

            if (!DbConn.OpenTable(sSQL, sTableName))
                return false;

            return true;
        }

        /// <summary>
        /// Unlike the overload above, ORDER BY is written here, so SortBy is just the column list.
        /// The filter, placeholder rewrite and error handling match GLCode_GetAllInDt, and pstart
        /// and pend bound the inclusive row-number window.
        /// </summary>
        public DataTable GLCode_GetAllInDtPagination(ref DbConnect DbConn, string SearchBy, string SortBy, string SearchByValue, int pstart, int pend, string SearchByValue2 = "", string SearchByValue3 = "")
        {
            DataTable dt = new DataTable();
            Dictionary<string, object> loParam;

            string moreWhere = Custom_GLID == "BRAVARO" ? " AND DIVISION_CODE like @SearchByValue2" : "";
            string sSQL = "SELECT * FROM (SELECT ROW_NUMBER() OVER ( ORDER BY " + SortBy + ") RowNumber, * FROM GLCODE WHERE "
                        + SearchBy
                        + " like @SearchByValue " + moreWhere + " )A WHERE A.RowNumber BETWEEN " + pstart + " AND " + pend;

            sSQL = sSQL.Replace("@", DbConn.ParamSyntax);
            loParam = new Dictionary<string, object>
                        {
                            { DbConn.ParamSyntax + "SearchByValue", SearchByValue + "%" }
                        };
            if (Custom_GLID == "BRAVARO")
                loParam.Add(DbConn.ParamSyntax + "SearchByValue2", SearchByValue2 + "%");
            try
            {
                DbConn.FillTable(sSQL, DbConn.dbTrans, dt, loParam);
                if (!string.IsNullOrEmpty(DbConn.ErrMsg.Trim()))
                {
                    throw new Exception(DbConn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                loParam = null;
            }

            return dt;
        }

        /// <summary>
        /// Loads the GLCODE rows whose code equals glCode into sTable.
        /// </summary>
        public bool GLCode_OpenTableByGLCode(ref DbConnect DbConn, string sTable, string glCode)
        {
            string SQLStat;

            SQLStat = "SELECT * FROM GLCODE WHERE GLCODE = '" + EscapeQuotes(glCode) + "'";


            Boolean bResult = DbConn.OpenTable(SQLStat, sTable);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// Loads the GLCODE row with the given ID into sTableName, ordered by GLCODE.
        /// </summary>
        public bool GLCode_GetByID(ref DbConnect DbConn, string sTableName, Dictionary<string, object> condition)
        {
            string sSQL;
            string sSearchBy;

            sSearchBy = " WHERE [ID] = '" + EscapeQuotes(condition["ID"]) + "' ORDER BY GLCODE";

            sSQL = "SELECT * FROM GLCODE" + sSearchBy;

            Boolean bResult = DbConn.OpenTable(sSQL, sTableName);

            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Looks up the code for condition["ID"] and raises when GLHEADER_NEW uses it as DR_ACCOUNT
        /// or CR_ACCOUNT, returning false. If no row has that ID, the subquery yields NULL, IN is
        /// never true, and the method returns true. The error text shows condition["GLCODE"], not
        /// the code found.
        /// </summary>
        public bool GLCode_CheckRelation(ref DbConnect DbConn, Dictionary<string, object> condition)
        {
            string SQLStat;

            SQLStat = "IF EXISTS(SELECT NULL FROM GLHEADER_NEW WHERE (select GLCODE from GLCODE where [ID]='" + EscapeQuotes(condition["ID"]) + "')  IN (DR_ACCOUNT, CR_ACCOUNT)) BEGIN RAISERROR('GLCODE = " + EscapeQuotes(condition["GLCODE"]) + " is already used.',16,1,100) RETURN END";


            if (!DbConn.ExecuteNonQuery(SQLStat, false))
                return false;

            return true;
        }

        /// <summary>
        /// Deletes GLCODE rows matching param through the DbConnect delete helper and copies the
        /// error on failure.
        /// </summary>
        public bool GLCode_DeleteTable(ref DbConnect DbConn, Boolean bWithTrans, Dictionary<string, object> param)
        {
            string SQLStat;

            SQLStat = DbConn.PrepareDeleteStatement("GLCODE", param);
            Dictionary<string, object> loParam = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            Boolean bResult = DbConn.ExecuteNonQuery(SQLStat, bWithTrans, loParam);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        #endregion

        #region GLSubCode

        /// <summary>
        /// Loads the GLSUBCODE row with the given ID into sTableName.
        /// </summary>
        public bool GLSubCode_GetByID(ref DbConnect DbConn, string sTableName, Dictionary<string, object> condition)
        {
            string sSQL;
            string sSearchBy;

            sSearchBy = " WHERE [ID] = '" + EscapeQuotes(condition["ID"]) + "'";

            sSQL = "SELECT * FROM GLSUBCODE" + sSearchBy;

            Boolean bResult = DbConn.OpenTable(sSQL, sTableName);

            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Loads the row matching both GLCODE and GLSUBCODE, sorted by sub-code.
        /// </summary>
        public bool GLSubCode_GetByCode(ref DbConnect DbConn, string sTableName, Dictionary<string, object> condition)
        {
            string sSQL;
            string sSearchBy;

            sSearchBy = " WHERE GLCODE = '" + EscapeQuotes(condition["GLCODE"]) + "' AND GLSUBCODE = '" + EscapeQuotes(condition["GLSUBCODE"]) + "'  ORDER BY GLSUBCODE ";

            sSQL = "SELECT * FROM GLSUBCODE" + sSearchBy;

            Boolean bResult = DbConn.OpenTable(sSQL, sTableName);

            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// As in GLCode_GetAll's paged overload, SortBy must be a full ORDER BY clause for OVER(),
        /// and pstart through pend is an inclusive row-number range.
        /// </summary>
        public bool GLSubCode_GetAllByCode(ref DbConnect DbConn, string sTableName, string SearchBy, string SortBy, int pstart, int pend)
        {
            string sSQL;

            sSQL = "SELECT * FROM (SELECT ROW_NUMBER() OVER (" + SortBy + ") RowNumber, * FROM GLSUBCODE" + SearchBy + ")A WHERE A.RowNumber BETWEEN " + pstart + " AND " + pend;

            if (!DbConn.OpenTable(sSQL, sTableName))
                return false;

            return true;
        }

        /// <summary>
        /// SearchBy is appended straight after "GLSUBCODE", so it needs a leading space, and SortBy
        /// must carry ORDER BY.
        /// </summary>
        public bool GLSubCode_GetAllByCode(ref DbConnect DbConn, string sTableName, string SearchBy, string SortBy)
        {
            string sSQL;

            sSQL = "SELECT * FROM GLSUBCODE" + SearchBy + SortBy;

            if (!DbConn.OpenTable(sSQL, sTableName))
                return false;

            return true;
        }

        /// <summary>
        /// The answer is the reverse of the other checks: true means in use. Any failure of
        /// ExecuteNonQuery, not only the raised error, is reported as in use. The ID is compared
        /// against both the DRSubCodeID and CRSubCodeID columns.
        /// </summary>
        public bool IsGLSubCodeInUse(ref DbConnect DbConn, Dictionary<string, object> condition)
        {
            String SQLStat;

            SQLStat = "IF EXISTS(SELECT NULL FROM GLHEADER_NEW WHERE '" + EscapeQuotes(condition["ID"]) + "' IN (DRSubCodeID, CRSubCodeID)) BEGIN RAISERROR('GLSUBCODE = " + EscapeQuotes(condition["GLSUBCODE"]) + " is already used.',16,1,100) RETURN END";

            if (!DbConn.ExecuteNonQuery(SQLStat, false))
                return true;

            return false;
        }

        /// <summary>
        /// Deletes GLSUBCODE rows matching param through the DbConnect delete helper.
        /// </summary>
        public bool GLSubCode_DeleteTable(ref DbConnect DbConn, Boolean bWithTrans, Dictionary<string, object> param)
        {
            string SQLStat;

            SQLStat = DbConn.PrepareDeleteStatement("GLSUBCODE", param);
            Dictionary<string, object> loParam = DbConn.GetParamDictionary(param, DbConn.ConditionText);

            Boolean bResult = DbConn.ExecuteNonQuery(SQLStat, bWithTrans, loParam);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// SearchBy is placed before the fixed ORDER BY GLSUBCODE, so it may hold only a WHERE
        /// clause or be empty.
        /// </summary>
        public bool GLSubCode_OpenTable(ref DbConnect DbConn, string sTable, string SearchBy)
        {
            string SQLStat;

            SQLStat = @"SELECT ID, GLCODE, GLSUBCODE, [DESC] 
 FROM GLSUBCODE " + SearchBy + " ORDER BY GLSUBCODE ";

            Boolean bResult = DbConn.OpenTable(SQLStat, sTable);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }
            return bResult;
        }

        /// <summary>
        /// Inserts one GLSUBCODE row, with CREATED_DATE sent as quoted text for the server to
        /// convert.
        /// </summary>
        public bool GLSubCode_SaveTable(ref DbConnect DbConn, Boolean bWithTrans, Dictionary<string, object> parameter)
        {
            string SQLStat;

            SQLStat = "INSERT INTO GLSUBCODE (GLCODE, GLSUBCODE, [DESC], CREATED_BY, CREATED_DATE) VALUES ('" + EscapeQuotes(parameter["GLCODE"]) + "', '" + EscapeQuotes(parameter["GLSUBCODE"]) + "', '" + EscapeQuotes(parameter["DESC"]) + "', '" + EscapeQuotes(parameter["CREATED_BY"]) + "', '" + EscapeQuotes(parameter["CREATED_DATE"]) + "')";

            Boolean bResult = DbConn.ExecuteNonQuery(SQLStat, true);

            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        #endregion

        /// <summary>
        /// Turns a value into text for a single-quoted SQL literal by doubling each quote, so it's
        /// becomes it''s. Null gives "", and DBNull.Value also gives "" because its ToString
        /// returns an empty string.
        /// </summary>
        private static string EscapeQuotes(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
    }
}
