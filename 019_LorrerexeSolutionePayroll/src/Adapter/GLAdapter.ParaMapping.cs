/*
 * Builds an in-memory GL chart of allowance rows for one period, and runs the reads and writes for
 * the GLPARA, cost-centre, company-code and combined cost-centre mapping tables. Every method
 * works through the caller's DbConnect: a query lands as a named table in DbConn.dbDataSet, and
 * later steps read it back by that name, so names such as GLCODE, GLPARA and
 * CST_DEP_COMPANYCODE_MAPPING_FACTOR link the methods together. Many methods copy DbConn.ErrMsg
 * into ErrMsg and return false when a step fails. Chart building runs GLChart_GetAll, then
 * InsertHardCode and SecondStep, and InsertGLCode_TORMENEX fills each row's debit and credit
 * column for each category. The cost-centre reload merges active cost centres into the stored
 * mappings and then rewrites that table from memory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class GLAdapter
    {
        #region Allownce_GetAll

        /// <summary>
        /// Loads the allowance rows for one period into the dataset table named by sTable, and
        /// copies the connection's error message on failure.
        /// </summary>
        private bool Allownce_GetAll(ref DbConnect DbConn, string sTable, string sPeriod)
        {
            // sPeriod is compared with the YEAR column. A null period becomes an empty literal,
            // and single quotes are doubled so the literal stays closed. Rows come back in
            // ALLOW_CODE order, which is the order SecondStep appends them to the chart.
            string strSQL = "SELECT * FROM ALLOWNCE WHERE [YEAR] = '" + (sPeriod ?? "").Replace("'", "''") + "' ORDER BY ALLOW_CODE";

            bool b = DbConn.OpenTable(strSQL, sTable);

            if (!b)
                ErrMsg = DbConn.ErrMsg;

            return b;
        }

        /// <summary>
        /// Builds the chart: fixed items first, then one row per allowance for the period. Failures
        /// of the two loads are written to ErrMsg, and the method then returns false.
        /// </summary>
        public bool GLChart_GetAll(ref DbConnect DbConn, string sPeriod)
        {
            // Both loads must succeed before any chart row is built. The steps below find their
            // results by the names passed here, ALLOWNCE and CATEGORY.
            if (!Allownce_GetAll(ref DbConn, "ALLOWNCE", sPeriod))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            if (!Category_OpenTable(ref DbConn, false, "CATEGORY"))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            // These lookups return null if the loads above stored their results under other names,
            // and the steps below would then fail on the first use.
            DataTable dtAllownce = DbConn.dbDataSet.Tables["ALLOWNCE"];
            DataTable dtCategory = DbConn.dbDataSet.Tables["CATEGORY"];

            // The steps below write Type, Description and, for each CATEGORY code, two columns
            // named code + "d" and code + "c". The table CreateTable returns must therefore hold a
            // column pair for every category row.
            DataTable dtResult = CreateTable(ref DbConn);

            //First step for HardCode
            InsertHardCode(ref DbConn, dtCategory, ref dtResult);

            //Second step for allownce
            SecondStep(ref DbConn, dtAllownce, dtCategory, dtResult);

            // Once the two loads succeed, the method returns true. Lookup failures inside the
            // steps only leave their text in ErrMsg.
            return true;
        }

        /// <summary>
        /// Appends one chart row per allowance after the hard-coded rows, then puts the finished
        /// table into the shared dataset. DataSet.Tables.Add throws if a table with the same name
        /// is already in the set or if the table belongs to another set.
        /// </summary>
        private void SecondStep(ref DbConnect DbConn, DataTable dtAllownce, DataTable dtCategory, DataTable dtResult)
        {
            foreach (DataRow dr in dtAllownce.Rows)
            {
                DataRow drNew = dtResult.NewRow();
                drNew["Type"] = dr["ALLOW_CODE"].ToString().Trim();
                drNew["Description"] = dr["DESC"].ToString().Trim();

                // The helper fills drNew in place and returns the same row, so the value added
                // below is the filled drNew.
                DataRow drNew1 = InsertGLCode_TORMENEX(ref DbConn, dtCategory, dr["ALLOW_CODE"].ToString().Trim(), drNew, dtResult);

                dtResult.Rows.Add(drNew1);
            }

            DbConn.dbDataSet.Tables.Add(dtResult);
        }

        /// <summary>
        /// Returns "C" plus the zero-based index of the named column minus one, padded to two
        /// digits. For example, a column at index 5 gives "C04" and one at index 12 gives "C11".
        /// Index 0 gives "C-1", and a name that is not found gives "C" alone. Matching uses == on
        /// the column's ToString(), so it is case-sensitive.
        /// </summary>
        private string CheckColumnNumber(DataTable dtResult, string columnName)
        {
            string columnNumber = "";

            for (int counter = 0; counter < dtResult.Columns.Count; counter++)
            {
                if (dtResult.Columns[counter].ToString() == columnName)
                {
                    // Padding only lifts one-digit numbers to two digits. Index 101 yields "C100".
                    columnNumber = (counter - 1).ToString();
                    if (columnNumber.Length == 1)
                        columnNumber = "0" + columnNumber;

                    // Setting the counter past the end stops the loop, so the first matching
                    // column wins.
                    counter = dtResult.Columns.Count;
                }
            }

            return "C" + columnNumber;
        }

        /// <summary>
        /// Adds the default hard-coded rows to the chart first, then fills the debit and credit
        /// cells of those rows.
        /// </summary>
        private void InsertHardCode(ref DbConnect DbConn, DataTable dtCategory, ref DataTable dtResult)
        {
            string[] arrHards = null;
            string[] arrHardsDesc = null;
            string[] arrHardsFound = null;
            // DefaultHardCode fills the arrays. arrHardsDesc is read by the same index as
            // arrHards, so it must be at least as long.
            DefaultHardCode(ref DbConn, ref arrHards, ref arrHardsFound, ref arrHardsDesc);

            for (int i = 0; i < arrHards.Length; i++)
            {
                DataRow dr = dtResult.NewRow();

                dr["Type"] = arrHards[i].ToString();
                dr["Description"] = arrHardsDesc[i].ToString();

                dtResult.Rows.Add(dr);
            }

            // Rows are filled after they are added. The loop covers every row in dtResult at this
            // point, and the helper changes only cell values, so enumerating Rows here is allowed.
            foreach (DataRow dr in dtResult.Rows)
            {
                DataRow drNew1 = InsertGLCode_TORMENEX(ref DbConn, dtCategory, dr["Type"].ToString().Trim(), dr, dtResult);
            }
        }

        /// <summary>
        /// An alternative fill that takes its debit or credit side from the first GLBODY row. The
        /// shared dataset must already hold a table named GLBODY. The first row's DEBIT_CREDIT and
        /// LINE, together with each category code, select a GL code into GLCODE.
        /// </summary>
        private DataRow InsertGLCode(ref DbConnect DbConn, DataTable dtCategory, string ALLOW_CODE, DataRow dr, DataTable dtResult)
        {
            foreach (DataRow drNew in dtCategory.Rows)
            {
                // With no GLBODY row there is nothing to look up, so both sides get the
                // placeholder built from ALLOW_CODE and CheckColumnNumber.
                if (DbConn.dbDataSet.Tables["GLBODY"].Rows.Count != 0)
                {
                    bool b = GLHeader_GetByCategoryDebit_CreditLine(ref DbConn, drNew["CODE"].ToString().Trim(),
                        DbConn.dbDataSet.Tables["GLBODY"].Rows[0]["DEBIT_CREDIT"].ToString(),
                        DbConn.dbDataSet.Tables["GLBODY"].Rows[0]["LINE"].ToString(), "GLCODE");

                    if (DbConn.dbDataSet.Tables["GLCODE"].Rows.Count != 0)
                    {
                        // "D" puts the looked-up GL code in the debit column and a placeholder in
                        // the credit column. Any other value does the opposite. Only the first
                        // GLCODE row is used.
                        if (DbConn.dbDataSet.Tables["GLBODY"].Rows[0]["DEBIT_CREDIT"].ToString().Trim() == "D")
                        {
                            dr[drNew["CODE"].ToString().Trim() + "d"] = DbConn.dbDataSet.Tables["GLCODE"].Rows[0]["GLCODE"].ToString().Trim();
                            dr[drNew["CODE"].ToString().Trim() + "c"] = ALLOW_CODE + CheckColumnNumber(dtResult, drNew["CODE"].ToString().Trim() + "c");
                        }
                        else
                        {
                            dr[drNew["CODE"].ToString().Trim() + "c"] = DbConn.dbDataSet.Tables["GLCODE"].Rows[0]["GLCODE"].ToString().Trim();
                            dr[drNew["CODE"].ToString().Trim() + "d"] = ALLOW_CODE + CheckColumnNumber(dtResult, drNew["CODE"].ToString().Trim() + "d");
                        }
                    }
                    else
                    {
                        dr[drNew["CODE"].ToString().Trim() + "c"] = ALLOW_CODE + CheckColumnNumber(dtResult, drNew["CODE"].ToString().Trim() + "c");
                        dr[drNew["CODE"].ToString().Trim() + "d"] = ALLOW_CODE + CheckColumnNumber(dtResult, drNew["CODE"].ToString().Trim() + "d");
                    }
                }
                else
                {
                    dr[drNew["CODE"].ToString().Trim() + "c"] = ALLOW_CODE + CheckColumnNumber(dtResult, drNew["CODE"].ToString().Trim() + "c");
                    dr[drNew["CODE"].ToString().Trim() + "d"] = ALLOW_CODE + CheckColumnNumber(dtResult, drNew["CODE"].ToString().Trim() + "d");
                }
            }

            return dr;
        }

        /// <summary>
        /// Fills, for each category row, the debit (code + "d") and credit (code + "c") cells of dr
        /// from the GL header found for that category and allowance. A side with no account gets a
        /// placeholder of ALLOW_CODE + CheckColumnNumber of that column. The row is changed in
        /// place and returned.
        /// </summary>
        private DataRow InsertGLCode_TORMENEX(ref DbConnect DbConn, DataTable dtCategory, string ALLOW_CODE, DataRow dr, DataTable dtResult)
        {
            foreach (DataRow drNew in dtCategory.Rows)
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                // Category is passed untrimmed from the "Code" column, while the column names
                // written below use the trimmed "CODE" value.
                param.Add("Category", drNew["Code"].ToString());
                param.Add("Allow_Code", ALLOW_CODE);

                // A failed lookup records its message but does not stop the loop. The branches
                // below then read the GLCODE table as it stands.
                if (!GLHeaderNew_GetByCategoryAllow_Code(ref DbConn, param, "GLCODE"))
                {
                    ErrMsg = DbConn.ErrMsg;
                }

                if (DbConn.dbDataSet.Tables["GLCODE"].Rows.Count != 0)
                {
                    // Only the first GLCODE row is read, and DR_ACCOUNT and CR_ACCOUNT are
                    // compared untrimmed with "". A DBNull value converts to "" and counts as
                    // empty. For example, with category "HQ", allowance "OT", DR_ACCOUNT "5001"
                    // and an empty CR_ACCOUNT, HQd gets "5001" and HQc gets "OT" plus the
                    // CheckColumnNumber result for HQc.
                    if ((DbConn.dbDataSet.Tables["GLCODE"].Rows[0]["DR_ACCOUNT"].ToString() == "" && DbConn.dbDataSet.Tables["GLCODE"].Rows[0]["CR_ACCOUNT"].ToString() == ""))
                    {
                        dr[drNew["CODE"].ToString().Trim() + "d"] = ALLOW_CODE + CheckColumnNumber(dtResult, drNew["CODE"].ToString().Trim() + "d");
                        dr[drNew["CODE"].ToString().Trim() + "c"] = ALLOW_CODE + CheckColumnNumber(dtResult, drNew["CODE"].ToString().Trim() + "c");
                    }
                    else if (DbConn.dbDataSet.Tables["GLCODE"].Rows[0]["DR_ACCOUNT"].ToString() != "" && DbConn.dbDataSet.Tables["GLCODE"].Rows[0]["CR_ACCOUNT"].ToString() != "")
                    {
                        dr[drNew["CODE"].ToString().Trim() + "d"] = DbConn.dbDataSet.Tables["GLCODE"].Rows[0]["DR_ACCOUNT"].ToString();
                        dr[drNew["CODE"].ToString().Trim() + "c"] = DbConn.dbDataSet.Tables["GLCODE"].Rows[0]["CR_ACCOUNT"].ToString();
                    }
                    else if (DbConn.dbDataSet.Tables["GLCODE"].Rows[0]["DR_ACCOUNT"].ToString() == "")
                    {
                        dr[drNew["CODE"].ToString().Trim() + "c"] = DbConn.dbDataSet.Tables["GLCODE"].Rows[0]["CR_ACCOUNT"].ToString();
                        dr[drNew["CODE"].ToString().Trim() + "d"] = ALLOW_CODE + CheckColumnNumber(dtResult, drNew["CODE"].ToString().Trim() + "d");
                    }
                    else if (DbConn.dbDataSet.Tables["GLCODE"].Rows[0]["CR_ACCOUNT"].ToString() == "")
                    {
                        dr[drNew["CODE"].ToString().Trim() + "c"] = ALLOW_CODE + CheckColumnNumber(dtResult, drNew["CODE"].ToString().Trim() + "c");
                        dr[drNew["CODE"].ToString().Trim() + "d"] = DbConn.dbDataSet.Tables["GLCODE"].Rows[0]["DR_ACCOUNT"].ToString();
                    }
                }
                else
                {
                    // No GL header row for this category and allowance, so both sides get
                    // placeholders.
                    dr[drNew["CODE"].ToString().Trim() + "c"] = ALLOW_CODE + CheckColumnNumber(dtResult, drNew["CODE"].ToString().Trim() + "c");
                    dr[drNew["CODE"].ToString().Trim() + "d"] = ALLOW_CODE + CheckColumnNumber(dtResult, drNew["CODE"].ToString().Trim() + "d");
                }
            }

            return dr;
        }

        #endregion

        #region GLPara

        /// <summary>
        /// Reads the VALUE stored under PARAM 'GLID' in E_SETUP0 into CODE, trimmed. If no row is
        /// found, CODE keeps the value the caller passed in, and the method still returns true.
        /// </summary>
        public bool GetCODE(ref DbConnect DbConn, ref string CODE)
        {
            string strSQL = "SELECT [VALUE] [CODE] FROM E_SETUP0 WHERE [PARAM] = 'GLID'";

            if (!DbConn.OpenTable(strSQL, true, "Temp"))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            if (DbConn.dbDataSet.Tables["Temp"].Rows.Count > 0)
                CODE = DbConn.dbDataSet.Tables["Temp"].Rows[0]["CODE"].ToString().Trim();

            return true;
        }

        /// <summary>
        /// Looks up the PARAMETER text for a CODE and KEY pair through GLPara_GetByID, which fills
        /// the dataset table GLPARA. Result is left unchanged when no row matches, and the method
        /// still returns true. Only the first row is read, untrimmed.
        /// </summary>
        public bool GLPara_GetParameter(ref DbConnect DbConn, string CODE, string KEY, ref string Result)
        {
            Dictionary<string, object> cond = new Dictionary<string, object>();
            cond.Add("CODE", CODE);
            cond.Add("KEY", KEY);

            if (!GLPara_GetByID(ref DbConn, "GLPARA", cond))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            if (DbConn.dbDataSet.Tables["GLPARA"].Rows.Count > 0)
                Result = DbConn.dbDataSet.Tables["GLPARA"].Rows[0]["PARAMETER"].ToString();

            return true;
        }

        /// <summary>
        /// Loads the GLPARA rows whose CODE equals the GLID value in E_SETUP0, with both dates
        /// passed through dbo.formatDateTime. On failure this method does not copy ErrMsg, so the
        /// text stays on DbConn.ErrMsg.
        /// </summary>
        public bool GLPara_OpenTable(ref DbConnect DbConn, string sTableName)
        {
            // The subquery must return a single value. In SQL Server, more than one 'GLID' row in
            // E_SETUP0 makes the statement fail.
            string strSQL = "SELECT\r\n" +
                            "    CODE, ID, [KEY], [DESC], PARAMETER, FLAG, CREATEDUSERID,\r\n" +
                            "    dbo.formatDateTime(CREATEDDATE) CREATEDDATE,\r\n" +
                            "    CHANGESUSERID, dbo.formatDateTime(CHANGESDATE) CHANGESDATE\r\n" +
                            "FROM\r\n" +
                            "    GLPARA\r\nWHERE\r\n    CODE = (SELECT [VALUE] FROM E_SETUP0 WHERE [PARAM] = 'GLID')";

            if (!DbConn.OpenTable(strSQL, sTableName)) return false;

            return true;
        }

        /// <summary>
        /// Duplicates are checked on KEY alone, across all codes. A match raises an error at
        /// severity 16, so the duplicate comes back through the failure path of ExecuteNonQuery,
        /// not through a returned value.
        /// </summary>
        public bool GLPara_CheckDuplicate(ref DbConnect DbConn, Dictionary<string, object> parameter)
        {
            // The dictionary must contain "KEY", or the indexer throws. Convert.ToString turns a
            // null value into an empty string.
            string strSQL = "IF EXISTS (SELECT NULL FROM GLPARA WHERE [KEY] = '" + Convert.ToString(parameter["KEY"]).Replace("'", "''") + "') " +
                            "BEGIN RAISERROR ('Duplicate.  Check it again.',16,1,100) END";

            if (!DbConn.ExecuteNonQuery(strSQL, true)) return false;

            return true;
        }

        /// <summary>
        /// Returns an empty string when every code exists in CODE under category 'COM'. Otherwise
        /// it returns a message that lists the unknown codes.
        /// </summary>
        public string GLPara_CheckCompanyCode(ref DbConnect DbConn, string[] codes)
        {
            string strSQL = "";
            string errCode = "";
            int cnt = 0;

            foreach (string code in codes)
            {
                // Each code is trimmed and quote-doubled and then counted on its own. An empty
                // array runs no query and yields "".
                strSQL = "SELECT COUNT(*) FROM CODE WHERE" +
                    "[CATEGORY] = 'COM' AND CODE = '" + code.Trim().Replace("'", "''") + "'";

                bool t = DbConn.ExecuteScalar(strSQL, false, ref cnt);

                // The count from the last ExecuteScalar call decides whether this code is reported
                // as missing.
                if (cnt == 0)
                    errCode = errCode + code.Trim() + ",";
            }

            // Drops the trailing comma. For example, codes {"A01", " B02 "} with only A01 found
            // give "Invaid Company Code :B02".
            if (errCode != string.Empty)
                errCode = "Invaid Company Code :" + errCode.Substring(0, errCode.Length - 1);

            return errCode;
        }

        /// <summary>
        /// Inserts one GLPARA row from the eight named dictionary entries. Every key must be
        /// present, and null values become empty literals. On failure ErrMsg takes the connection's
        /// message.
        /// </summary>
        public bool GLPara_SaveTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter)
        {
            string strSQL = "INSERT INTO GLPARA" +
                            " (CODE, ID, [KEY], [DESC], PARAMETER, FLAG, CREATEDUSERID, CREATEDDATE) VALUES " +
                            "('" + Convert.ToString(parameter["CODE"]).Replace("'", "''") + "', '" + Convert.ToString(parameter["ID"]).Replace("'", "''") + "', '" +
                            Convert.ToString(parameter["KEY"]).Replace("'", "''") + "', '" + Convert.ToString(parameter["DESC"]).Replace("'", "''") + "', '" +
                            Convert.ToString(parameter["PARAMETER"]).Replace("'", "''") + "', '" + Convert.ToString(parameter["FLAG"]).Replace("'", "''") + "', '" +
                            Convert.ToString(parameter["CREATEDUSERID"]).Replace("'", "''") + "', '" + Convert.ToString(parameter["CREATEDDATE"]).Replace("'", "''") + "')";

            bool bResult = DbConn.ExecuteNonQuery(strSQL, true);

            if (!bResult)
                ErrMsg = DbConn.ErrMsg;
            
            return bResult;
        }

        /// <summary>
        /// Builds the UPDATE through DbConn.PrepareUpdateStatement. DbConn.GetParamDictionary then
        /// builds the parameter set from both dictionaries and DbConn.ConditionText, read right
        /// after the statement is prepared, and the statement runs with bWithTrans.
        /// </summary>
        public bool GLPara_UpdateTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter, Dictionary<string, object> condition)
        {
            string strSQL = DbConn.PrepareUpdateStatement("GLPARA", parameter, condition);
            Dictionary<string, object> param = DbConn.GetParamDictionary(parameter, condition, DbConn.ConditionText);
            bool bResult = DbConn.ExecuteNonQuery(strSQL, bWithTrans, param);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;
        }

        /// <summary>
        /// Loads the GLPARA rows that match both CODE and KEY into sTableName. CODE and KEY must
        /// both be in the condition dictionary.
        /// </summary>
        public bool GLPara_GetByID(ref DbConnect DbConn, string sTableName, Dictionary<string, object> condition)
        {
            string strSQL = "SELECT * FROM GLPARA WHERE " +
                            "CODE = '" + Convert.ToString(condition["CODE"]).Replace("'", "''") + "' AND [KEY] = '" + Convert.ToString(condition["KEY"]).Replace("'", "''") + "' ORDER BY CODE";

            bool b = DbConn.OpenTable(strSQL, sTableName);

            if (!b) ErrMsg = DbConn.ErrMsg;
            
            return b;
        }

        /// <summary>
        /// Fails with a "CODE = … is already used." error when any E_SETUP0 row holds this code as
        /// its VALUE, whatever the PARAM. Callers can use it to check before deleting or changing a
        /// code.
        /// </summary>
        public bool GLPara_CheckRelation(ref DbConnect DbConn, Dictionary<string, object> condition)
        {
            string strSQL = "IF EXISTS(SELECT NULL FROM E_SETUP0 WHERE [VALUE] = '" + Convert.ToString(condition["CODE"]).Replace("'", "''") + "') BEGIN " +
                            " RAISERROR('CODE = " + Convert.ToString(condition["CODE"]).Replace("'", "''") + " is already used.',16,1,100) RETURN END";

            if (!DbConn.ExecuteNonQuery(strSQL, false)) return false;

            return true;
        }

        /// <summary>
        /// Deletes the GLPARA rows matched by param, using a statement and parameter set built by
        /// DbConn. ErrMsg is set on failure.
        /// </summary>
        public bool GLPara_DeleteTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string strSQL = DbConn.PrepareDeleteStatement("GLPARA", param);
            Dictionary<string, object> paramNew = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool bResult = DbConn.ExecuteNonQuery(strSQL, bWithTrans, paramNew);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;
        }

        /// <summary>
        /// Returns the highest GLPARA ID plus one, or 1 when the table has no rows. For example, a
        /// top ID of "41" gives 42. The result is loaded into the dataset table named GLPARA.
        /// </summary>
        public int GLPara_GetNewID(ref DbConnect DbConn)
        {
            string strSQL = "SELECT top 1 ID FROM GLPARA ORDER BY ID DESC";

            bool b = DbConn.OpenTable(strSQL, "GLPARA");

            if (!b)
                ErrMsg = DbConn.ErrMsg;

            if (DbConn.dbDataSet.Tables["GLPARA"].Rows.Count == 0)
                return 1;

            // The ID is read as text, trimmed and parsed. A value that is not an integer makes
            // Convert.ToInt32 throw.
            return Convert.ToInt32(DbConn.dbDataSet.Tables["GLPARA"].Rows[0]["ID"].ToString().Trim()) + 1;
        }
        #endregion



        #region COST CENTRE MAPPING FUNCTION
        #region COST CENTRE MAPPING FACTOR

        /// <summary>
        /// Loads every cost-centre mapping row, with its audit columns, and formats the dates
        /// through dbo.formatDateTime. ErrMsg is not set on failure.
        /// </summary>
        public bool GLCstMapping_OpenTable(ref DbConnect DbConn, string sTableName)
        {
            string strSQL = "SELECT\r\n" +
                            "    COSTCENTRE_CODE, OU, DEPT, PROD, CF2, CREATED_BY,\r\n" +
                            "    dbo.formatDateTime(CREATED_DATE) CREATED_DATE,\r\n" +
                            "    CHANGED_BY, dbo.formatDateTime(CHANGED_DATE) CHANGED_DATE\r\n" +
                            "FROM\r\n" +
                            "    COSTCTR_MAPPING_FACTOR\r\n"
                            ;

            if (!DbConn.OpenTable(strSQL, sTableName)) return false;

            return true;
        }

        /// <summary>
        /// Inserts one COSTCTR_MAPPING_FACTOR row. All seven keys must be present in parameter, and
        /// nulls become empty literals.
        /// </summary>
        public bool GLCstMapping_SaveTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter)
        {
            string strSQL = "INSERT INTO COSTCTR_MAPPING_FACTOR" +
                            " (COSTCENTRE_CODE,OU,DEPT,PROD, CF2,CREATED_BY, CREATED_DATE) VALUES " +
                            "('" + Convert.ToString(parameter["COSTCENTRE_CODE"]).Replace("'", "''") + "', '" + Convert.ToString(parameter["OU"]).Replace("'", "''") + "', '" +
                             Convert.ToString(parameter["DEPT"]).Replace("'", "''") + "', '" +
                             Convert.ToString(parameter["PROD"]).Replace("'", "''") + "', " + "'" +
                             Convert.ToString(parameter["CF2"]).Replace("'", "''") + "', " + "'" +
                             Convert.ToString(parameter["CREATED_BY"]).Replace("'", "''") + "', '" +
                             Convert.ToString(parameter["CREATED_DATE"]).Replace("'", "''") + "')";

            bool bResult = DbConn.ExecuteNonQuery(strSQL, true);

            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        /// <summary>
        /// Same prepared-update pattern as GLPara_UpdateTable, aimed at COSTCTR_MAPPING_FACTOR.
        /// </summary>
        public bool GLCstMapping_UpdateTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter, Dictionary<string, object> condition)
        {
            string strSQL = DbConn.PrepareUpdateStatement("COSTCTR_MAPPING_FACTOR", parameter, condition);
            Dictionary<string, object> param = DbConn.GetParamDictionary(parameter, condition, DbConn.ConditionText);
            bool bResult = DbConn.ExecuteNonQuery(strSQL, bWithTrans, param);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;
        }

        /// <summary>
        /// Loads the mapping columns, without audit fields, for one COSTCENTRE_CODE into
        /// sTableName.
        /// </summary>
        public bool GLCstMapping_GetByID(ref DbConnect DbConn, string sTableName, Dictionary<string, object> condition)
        {
            string strSQL = "SELECT COSTCENTRE_CODE,OU,DEPT,PROD,CF2 " +
                            "FROM COSTCTR_MAPPING_FACTOR WHERE COSTCENTRE_CODE = '" + Convert.ToString(condition["COSTCENTRE_CODE"]).Replace("'", "''") + "'";

            bool b = DbConn.OpenTable(strSQL, sTableName);

            if (!b) ErrMsg = DbConn.ErrMsg;

            return b;
        }

        /// <summary>
        /// Deletes the cost-centre mapping rows matched by param through DbConn's prepared delete.
        /// </summary>
        public bool GLCstMapping_DeleteTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string strSQL = DbConn.PrepareDeleteStatement("COSTCTR_MAPPING_FACTOR", param);
            Dictionary<string, object> paramNew = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool bResult = DbConn.ExecuteNonQuery(strSQL, bWithTrans, paramNew);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;
        }

        /// <summary>
        /// A COSTCENTRE_CODE that already exists raises a severity-16 error, so ExecuteNonQuery
        /// takes its failure path.
        /// </summary>
        public bool GLCstMapping_CheckDuplicate(ref DbConnect DbConn, Dictionary<string, object> parameter)
        {
            string strSQL = "IF EXISTS (SELECT NULL FROM COSTCTR_MAPPING_FACTOR WHERE " +
                            " [COSTCENTRE_CODE] = '" + Convert.ToString(parameter["COSTCENTRE_CODE"]).Replace("'", "''") + "') " +
                            "BEGIN RAISERROR ('Duplicate.  Check it again.',16,1,100) END";

            if (!DbConn.ExecuteNonQuery(strSQL, true)) return false;

            return true;
        }
        #endregion
        #endregion


        #region Company Mapping Function
        /// <summary>
        /// Loads every company-code mapping row with its audit columns, and formats the dates
        /// through dbo.formatDateTime.
        /// </summary>
        public bool GLComMapping_OpenTable(ref DbConnect DbConn, string sTableName)
        {
            string strSQL = "SELECT\r\n" +
                            "    COMPANY_CODE, FINANCIAL_COMPANY, BUSINESS_PARTNER, BUSINESS_UNITS, CREATED_BY,\r\n" +
                            "    dbo.formatDateTime(CREATED_DATE) CREATED_DATE,\r\n" +
                            "    CHANGED_BY, dbo.formatDateTime(CHANGED_DATE) CHANGED_DATE\r\n" +
                            "FROM\r\n" +
                            "    COMPANYCODE_MAPPING_FACTOR\r\n"
                            ;

            if (!DbConn.OpenTable(strSQL, sTableName)) return false;

            return true;
        }

        /// <summary>
        /// Inserts one COMPANYCODE_MAPPING_FACTOR row. All six keys must be present, and nulls
        /// become empty literals.
        /// </summary>
        public bool GLComMapping_SaveTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter)
        {
            string strSQL = "INSERT INTO COMPANYCODE_MAPPING_FACTOR" +
                            " (COMPANY_CODE,FINANCIAL_COMPANY,BUSINESS_PARTNER,BUSINESS_UNITS,CREATED_BY, CREATED_DATE) VALUES " +
                            "('" + Convert.ToString(parameter["COMPANY_CODE"]).Replace("'", "''") + "', '" + Convert.ToString(parameter["FINANCIAL_COMPANY"]).Replace("'", "''") + "', '" +
                             Convert.ToString(parameter["BUSINESS_PARTNER"]).Replace("'", "''") + "', '" +
                             Convert.ToString(parameter["BUSINESS_UNITS"]).Replace("'", "''") + "', " + "'" +
                             Convert.ToString(parameter["CREATED_BY"]).Replace("'", "''") + "', '" +
                             Convert.ToString(parameter["CREATED_DATE"]).Replace("'", "''") + "')";

            bool bResult = DbConn.ExecuteNonQuery(strSQL, true);

            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        public bool GLComMapping_UpdateTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter, Dictionary<string, object> condition)
        {
            string strSQL = DbConn.PrepareUpdateStatement("COMPANYCODE_MAPPING_FACTOR", parameter, condition);
            Dictionary<string, object> param = DbConn.GetParamDictionary(parameter, condition, DbConn.ConditionText);
            bool bResult = DbConn.ExecuteNonQuery(strSQL, bWithTrans, param);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;
        }

        /// <summary>
        /// Loads the mapping columns for one COMPANY_CODE into sTableName.
        /// </summary>
        public bool GLComMapping_GetByID(ref DbConnect DbConn, string sTableName, Dictionary<string, object> condition)
        {
            string strSQL = "SELECT COMPANY_CODE,FINANCIAL_COMPANY,BUSINESS_PARTNER,BUSINESS_UNITS " +
                            "FROM COMPANYCODE_MAPPING_FACTOR WHERE COMPANY_CODE = '" + Convert.ToString(condition["COMPANY_CODE"]).Replace("'", "''") + "'";

            bool b = DbConn.OpenTable(strSQL, sTableName);

            if (!b) ErrMsg = DbConn.ErrMsg;

            return b;
        }

        public bool GLComMapping_DeleteTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> param)
        {
            string strSQL = DbConn.PrepareDeleteStatement("COMPANYCODE_MAPPING_FACTOR", param);
            Dictionary<string, object> paramNew = DbConn.GetParamDictionary(param, DbConn.ConditionText);
            bool bResult = DbConn.ExecuteNonQuery(strSQL, bWithTrans, paramNew);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;
        }

        /// <summary>
        /// Raises a duplicate error when COMPANY_CODE already has a mapping row.
        /// </summary>
        public bool GLComMapping_CheckDuplicate(ref DbConnect DbConn, Dictionary<string, object> parameter)
        {
            string strSQL = "IF EXISTS (SELECT NULL FROM COMPANYCODE_MAPPING_FACTOR WHERE " +
                            " [COMPANY_CODE] = '" + Convert.ToString(parameter["COMPANY_CODE"]).Replace("'", "''") + "') " +
                            "BEGIN RAISERROR ('Duplicate.  Check it again.',16,1,100) END";

            if (!DbConn.ExecuteNonQuery(strSQL, true)) return false;

            return true;
        }
        #endregion


        #region Cost Center & Department & Company Code Mapping

        /// <summary>
        /// Loads only the three mapping columns of every row, with no audit fields.
        /// </summary>
        public bool CST_DEP_COMPANYCODE_MAPPING_FACTOR_GetAll(ref DbConnect DbConn, string sTableName)
        {
            string strSQL = "SELECT COSTCENTRE_CODE,DEPARTMENT_CODE,COMPANY_CODE FROM CST_DEP_COMPANYCODE_MAPPING_FACTOR ";

            if (!DbConn.OpenTable(strSQL, sTableName))
                return false;

            return true;
        }

        /// <summary>
        /// Adds a blank mapping for every active cost centre that has none, and then rewrites the
        /// whole table from memory. For example, stored CC01 (D1, C1) with active codes CC01 and
        /// CC02 leaves CC01 (D1, C1) and CC02 with empty department and company. Exceptions are
        /// caught and returned as false with their message.
        /// </summary>
        public bool CST_DEP_COMPANYCODE_MAPPING_FACTOR_Reload(ref DbConnect DbConn)
        {
            try
            {

                DataTable dtCstDepComMapping_Factor = new DataTable();
                string strSQL = "SELECT COSTCENTRE_CODE,DEPARTMENT_CODE,COMPANY_CODE FROM CST_DEP_COMPANYCODE_MAPPING_FACTOR ";

                dtCstDepComMapping_Factor.TableName = "CST_DEP_COMPANYCODE_MAPPING_FACTOR";
                // The load runs on DbConn.dbTrans. Only the three mapping columns are read, so
                // CREATED_BY, CHANGED_BY and the dates are not kept when the table is rewritten.
                if (!DbConn.FillTable(strSQL, DbConn.dbTrans, dtCstDepComMapping_Factor))
                {
                    ErrMsg = DbConn.ErrMsg;
                    return false;
                }

                // The table is added under this name because the helpers below look it up by it.
                // If a table with this name is already in the set, Add throws and the catch
                // returns false.
                DbConn.dbDataSet.Tables.Add(dtCstDepComMapping_Factor);

                DataTable dtCostCentre = new DataTable();
                string strSQLNew = "select DISTINCT CODE as COSTCENTRE_CODE FROM CODE WHERE CATEGORY='CST' and ISACTIVE=1 ";

                if (!DbConn.FillTable(strSQLNew, DbConn.dbTrans, dtCostCentre))
                {
                    ErrMsg = DbConn.ErrMsg;
                    return false;
                }

                // Stored rows whose cost centre is no longer active are kept, because every row in
                // memory is written back below.
                InsertIntoCST_DEP_COMPANYCODE_MAPPING_FACTOR(ref DbConn, dtCostCentre);

                bool bResult = false;
                // The flag is set by the call, since that helper returns nothing.
                FinalInsertIntoDatabase_Cst_Dep_CompanyCode_Mapping_Factor(ref DbConn, ref bResult);

                if (!bResult) return false;
            }
            catch (Exception exc)
            {
                ErrMsg = exc.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks up each active cost centre in the in-memory mapping table, and adds a row with
        /// empty department and company codes for any that is missing.
        /// </summary>
        private void InsertIntoCST_DEP_COMPANYCODE_MAPPING_FACTOR(ref DbConnect DbConn, DataTable dtCostCentre)
        {
            DataTable dtResult = DbConn.dbDataSet.Tables["CST_DEP_COMPANYCODE_MAPPING_FACTOR"];

            foreach (DataRow dr in dtCostCentre.Rows)
            {
                // The code is trimmed and its quotes are doubled for the DataTable.Select filter
                // expression.
                DataRow[] drResult = dtResult.Select("COSTCENTRE_CODE='" + dr["COSTCENTRE_CODE"].ToString().Trim().Replace("'", "''") + "'");

                if (drResult.Length == 0)
                {
                    Dictionary<string, object> parameter = new Dictionary<string, object>();

                    parameter.Add("COSTCENTRE_CODE", dr["COSTCENTRE_CODE"].ToString().Trim());
                    parameter.Add("DEPARTMENT_CODE", "");
                    parameter.Add("COMPANY_CODE", "");

                    InsertIntoTempDataTable(ref dtResult, parameter);
                }
            }
        }

        /// <summary>
        /// Copies the three trimmed values into a new row. A null table adds nothing.
        /// </summary>
        private void InsertIntoTempDataTable(ref DataTable dtCstDepComMapping_Factor, Dictionary<string, object> parameter)
        {
            if (dtCstDepComMapping_Factor != null)
            {
                DataRow dr = dtCstDepComMapping_Factor.NewRow();
                dr["COSTCENTRE_CODE"] = parameter["COSTCENTRE_CODE"].ToString().Trim();
                dr["DEPARTMENT_CODE"] = parameter["DEPARTMENT_CODE"].ToString().Trim();
                dr["COMPANY_CODE"] = parameter["COMPANY_CODE"].ToString().Trim();

                dtCstDepComMapping_Factor.Rows.Add(dr);
            }
        }

        /// <summary>
        /// Inserts one combined mapping row. The values are trimmed and quote-doubled, and each
        /// must be non-null because ToString is called on it directly.
        /// </summary>
        public bool CST_DEP_COMPANYCODE_MAPPING_FACTOR_SaveTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter)
        {
            string strSQL = "";

            strSQL = "INSERT INTO CST_DEP_COMPANYCODE_MAPPING_FACTOR" +
                            " (COSTCENTRE_CODE, DEPARTMENT_CODE, COMPANY_CODE, CREATED_BY, CREATED_DATE) VALUES " +
                            "('" + parameter["COSTCENTRE_CODE"].ToString().Trim().Replace("'", "''") + "', '" +
                            parameter["DEPARTMENT_CODE"].ToString().Trim().Replace("'", "''") + "', '" +
                            parameter["COMPANY_CODE"].ToString().Trim().Replace("'", "''") + "', '" +
                            parameter["CREATED_BY"].ToString().Trim().Replace("'", "''") + "', '" +
                            parameter["CREATED_DATE"].ToString().Trim().Replace("'", "''") + "')";

            bool bResult = DbConn.ExecuteNonQuery(strSQL, true);

            if (!bResult)
                ErrMsg = DbConn.ErrMsg;

            return bResult;
        }

        public bool CST_DEP_COMPANYCODE_MAPPING_FACTOR_UpdateTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter, Dictionary<string, object> condition)
        {
            string strSQL = DbConn.PrepareUpdateStatement("CST_DEP_COMPANYCODE_MAPPING_FACTOR", parameter, condition);
            Dictionary<string, object> param = DbConn.GetParamDictionary(parameter, condition, DbConn.ConditionText);
            bool bResult = DbConn.ExecuteNonQuery(strSQL, bWithTrans, param);

            if (!bResult)
            {
                ErrMsg = DbConn.ErrMsg;
                return bResult;
            }

            return bResult;
        }


        /// <summary>
        /// Loads the three mapping columns for one COSTCENTRE_CODE into sTableName.
        /// </summary>
        public bool CST_DEP_COMPANYCODE_MAPPING_FACTOR_GetByID(ref DbConnect DbConn, string sTableName, Dictionary<string, object> condition)
        {
            string strSQL = "SELECT COSTCENTRE_CODE,DEPARTMENT_CODE,COMPANY_CODE " +
                            "FROM CST_DEP_COMPANYCODE_MAPPING_FACTOR WHERE COSTCENTRE_CODE = '" + Convert.ToString(condition["COSTCENTRE_CODE"]).Replace("'", "''") + "'";

            bool b = DbConn.OpenTable(strSQL, sTableName);

            if (!b) ErrMsg = DbConn.ErrMsg;

            return b;
        }

        /// <summary>
        /// Empties the stored mapping table and re-inserts every row of the in-memory table.
        /// bResult reports the outcome.
        /// </summary>
        private void FinalInsertIntoDatabase_Cst_Dep_CompanyCode_Mapping_Factor(ref DbConnect DbConn, ref bool bResult)
        {
            // If the delete fails, nothing is inserted and bResult is false.
            string strSQL = "DELETE FROM CST_DEP_COMPANYCODE_MAPPING_FACTOR ";

            if (!DbConn.ExecuteNonQuery(strSQL, true))
            {
                ErrMsg = DbConn.ErrMsg;
                bResult = false;
            }
            else
            {
                bResult = true;

                Dictionary<string, object> parameter = new Dictionary<string, object>();

                // A failed insert stops the loop at once. Rows inserted before it stay, and later
                // rows are not written.
                foreach (DataRow dr in DbConn.dbDataSet.Tables["CST_DEP_COMPANYCODE_MAPPING_FACTOR"].Rows)
                {
                    parameter.Add("COSTCENTRE_CODE", dr["COSTCENTRE_CODE"].ToString().Trim());
                    parameter.Add("DEPARTMENT_CODE", dr["DEPARTMENT_CODE"].ToString().Trim());
                    parameter.Add("COMPANY_CODE", dr["COMPANY_CODE"].ToString().Trim());
                    parameter.Add("CREATED_BY", "");
                    // Each row gets an empty CREATED_BY and the current date and time from
                    // GetTodayDateTimeFormat.
                    parameter.Add("CREATED_DATE", GetTodayDateTimeFormat());

                    if (!CST_DEP_COMPANYCODE_MAPPING_FACTOR_SaveTable(ref DbConn, false, parameter))
                    {
                        bResult = false;
                        return;
                    }

                    // Clearing is needed because Dictionary.Add throws on a key that is already
                    // present when the same dictionary is reused for the next row.
                    parameter.Clear();
                }
            }
        }

        /// <summary>
        /// Loads every combined mapping row with its audit columns, and formats the dates through
        /// dbo.formatDateTime.
        /// </summary>
        public bool CST_DEP_COMPANYCODE_MAPPING_FACTOR_OpenTable(ref DbConnect DbConn, string sTableName)
        {
            string strSQL = "SELECT\r\n" +
                            "    COSTCENTRE_CODE, DEPARTMENT_CODE, COMPANY_CODE, CREATED_BY,\r\n" +
                            "    dbo.formatDateTime(CREATED_DATE) CREATED_DATE,\r\n" +
                            "    CHANGED_BY, dbo.formatDateTime(CHANGED_DATE) CHANGED_DATE\r\n" +
                            "FROM\r\n" +
                            "    CST_DEP_COMPANYCODE_MAPPING_FACTOR\r\n"
                            ;

            if (!DbConn.OpenTable(strSQL, sTableName)) return false;

            return true;
        }
        #endregion Cost Center Mapping here
    }
}
