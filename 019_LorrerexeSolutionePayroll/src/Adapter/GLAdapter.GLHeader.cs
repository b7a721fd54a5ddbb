/*
 * Reads and writes payroll general-ledger mapping rows: GL sub-codes, GLHEADER rows keyed by
 * category, debit/credit flag, line and GL code, and GLHEADER_NEW rows keyed by category and
 * allowance code. Each method builds a SQL string and hands it to the caller's DbConnect. Writes
 * go through ExecuteNonQuery, and OpenTable loads rows under a table name the caller chooses.
 * FillTable fills a DataTable that is returned directly. Most methods return the connection's
 * success flag, and several copy DbConn.ErrMsg into this class's ErrMsg on failure, while the
 * DataTable-returning methods turn a non-empty DbConn.ErrMsg into an exception. The GLHEADER_NEW
 * readers and insert first call GetCODE and GLPara_GetParameter to get a code and a SUBCODE
 * setting, and those two values shape their column lists.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using System.Data;
using System.Web;
using System.Text.RegularExpressions;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class GLAdapter
    {
        /// <summary>
        /// Updates the description and audit fields of the sub-code rows matched by GLCODE and
        /// GLSUBCODE from condition. parameter supplies DESC, CHANGED_BY and CHANGED_DATE, and a
        /// missing key throws KeyNotFoundException from the dictionary indexer. On failure the
        /// connection's message is copied into ErrMsg.
        /// </summary>
        public bool GLSubCode_UpdateTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter,Dictionary<string,object>condition)
        {
            String sSQL;

            sSQL = "UPDATE GLSUBCODE";
            sSQL = sSQL + " SET [DESC] = '" + SqlText(parameter["DESC"]) + "', CHANGED_BY = '" + SqlText(parameter["CHANGED_BY"]) + "', CHANGED_DATE = '" + SqlText(parameter["CHANGED_DATE"]) + "'";

            sSQL = sSQL + " WHERE GLCODE = '" + SqlText(condition["GLCODE"]) + "' AND GLSUBCODE = '" + SqlText(condition["GLSUBCODE"]) + "' ";            

            Boolean bRes = DbConn.ExecuteNonQuery(sSQL, false);

            if(!bRes)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRes;
            }

            return bRes;
        }

        /// <summary>
        /// Succeeds only when no sub-code row with this GLCODE and GLSUBCODE exists: the batch
        /// raises an error at severity 16 on a match, and the check relies on that error surfacing
        /// as a false return from ExecuteNonQuery. Unlike the update above, it leaves ErrMsg
        /// untouched.
        /// </summary>
        public bool GLSubCode_CheckDuplicate(ref DbConnect DbConn, Dictionary<string, object> parameter)
        {
            String sSQL;
            sSQL = "IF EXISTS (SELECT NULL FROM GLSUBCODE WHERE GLCODE = '" + parameter["GLCODE"] + "' AND GLSUBCODE = '" + parameter["GLSUBCODE"] + "') BEGIN RAISERROR ('Duplicate.  Check it again.',16,1,100) END"; 

            if (!DbConn.ExecuteNonQuery(sSQL, true))
                return false;

            return true; 
        }

        /// <summary>
        /// Loads header rows for one debit/credit flag and category, adding the GL code description
        /// from GLCODE and the line description from GLLINE under the alias LineDesc. The LEFT
        /// JOINs keep header rows that have no code or line description, and those description
        /// columns are then null.
        /// </summary>
        public bool GLHeader_OpenTable(ref DbConnect DbConn, string sTable, string Debit_Credit, string Category)
        {
            string sSQL = "SELECT GH.CATEGORY, GH.DEBIT_CREDIT, GH.GLCODE, GC.[DESC], GH.LINE, GL.[DESC] LineDesc, GH.PROFIT_CENTER, GH.ASSIGNMENT FROM GLHEADER GH LEFT JOIN GLCODE GC ON GH.GLCODE = GC.GLCODE LEFT JOIN GLLINE GL ON GH.LINE = GL.LINE WHERE GH.DEBIT_CREDIT ='" + SqlText(Debit_Credit) + "' AND GH.CATEGORY ='" + SqlText(Category) + "'";

            Boolean bRes = DbConn.OpenTable(sSQL, sTable);

            if (!bRes)
            {
                ErrMsg = DbConn.ErrMsg;
                return bRes;
            }

            return bRes;
        }

        /// <summary>
        /// The duplicate check and the insert run as one batch. If a row with the same Line,
        /// GLCode, Debit_Credit and Category exists, RAISERROR reports "Duplicate" and RETURN ends
        /// the batch before the INSERT, so nothing is written and the message reaches ErrMsg
        /// through the failed call. The parameter keys are mixed case (Line, GLCode, Profit_Center,
        /// CHANGES) and must be spelled exactly this way in a default-comparer dictionary.
        /// </summary>
        public bool GLHeader_SaveTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter)
        {
            String sSQL;                        
            sSQL = "IF EXISTS (SELECT NULL FROM GLHeader WHERE Line = '" + SqlText(parameter["Line"]) + "' AND GLCODE = '" + SqlText(parameter["GLCode"]) + "' AND DEBIT_CREDIT = '" + SqlText(parameter["Debit_Credit"]) + "' AND CATEGORY = '" + SqlText(parameter["Category"]) + "') BEGIN RAISERROR ('Duplicate',16,1,100) RETURN END INSERT INTO GLHeader (CATEGORY, DEBIT_CREDIT, GLCODE, LINE, PROFIT_CENTER, ASSIGNMENT, CHANGES) VALUES ('" + SqlText(parameter["Category"]) + "', '" + SqlText(parameter["Debit_Credit"]) + "', '" + SqlText(parameter["GLCode"]) + "', '" + SqlText(parameter["Line"]) + "', '" + SqlText(parameter["Profit_Center"]) + "', '" + SqlText(parameter["Assignment"]) + "', '" + SqlText(parameter["CHANGES"]) + "')";

            Boolean bRes = DbConn.ExecuteNonQuery(sSQL, true);
            if (!bRes)            
                ErrMsg = DbConn.ErrMsg;

            return bRes;
        }

        /// <summary>
        /// condition identifies the existing row by Line, GLCode and Debit_Credit, and parameter
        /// supplies the new GLCode and Line, so Debit_Credit never changes. Category is not in the
        /// WHERE clause, so every category holding that line, code and flag is rewritten in the
        /// same statement.
        /// </summary>
        public bool GLHeader_UpdateTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> condition, Dictionary<string, object> parameter)
        {            
            String sSQL;
            sSQL = "UPDATE GLHEADER";
            sSQL = sSQL + " SET GLCODE = '" + parameter["GLCode"] + "', Line = '" + parameter["Line"] + "' WHERE Line = '" + condition["Line"] + "' AND GLCode = '" + condition["GLCode"] + "' AND Debit_Credit = '" + condition["Debit_Credit"] + "'";

            Boolean bRes = DbConn.ExecuteNonQuery(sSQL, true);
            if (!bRes)            
                ErrMsg = DbConn.ErrMsg;
                        

            return bRes;
        }

        /// <summary>
        /// Deletes by the same three keys as the update, without Category, so matching rows in all
        /// categories are removed.
        /// </summary>
        public bool GLHeader_DeleteTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> condition)
        {
            String sSQL;

            sSQL = "DELETE FROM GLHEADER WHERE LINE = '" + condition["Line"] + "' AND GLCODE = '" + condition["GLCode"] + "' AND Debit_Credit = '" + condition["Debit_Credit"] + "'";

            Boolean bRes = DbConn.ExecuteNonQuery(sSQL,true);
            if (!bRes)                            
                ErrMsg = DbConn.ErrMsg;
            


            return bRes;
        }

        /// <summary>
        /// Matches on Line and GLCode only, so the result can hold one row for each debit/credit
        /// flag and category that share that pair.
        /// </summary>
        public bool GLHeader_GetByID(ref DbConnect DbConn, Dictionary<string, object> parameter, String dataTableName)
        {
            String sSQL;

            sSQL = "SELECT * FROM GLHEADER WHERE LINE = '" + parameter["Line"] + "' AND GLCode = '" + parameter["GLCode"] + "'";
            
            Boolean bRes = DbConn.OpenTable(sSQL, dataTableName);
            if (!bRes)            
                ErrMsg = DbConn.ErrMsg;

            return bRes;
        }

        /// <summary>
        /// Takes no category: it returns the distinct list of categories present in GLHEADER as a
        /// single column.
        /// </summary>
        public bool GLHeader_GetByCategory(ref DbConnect DbConn, String dataTableName)
        {
            String sSQL;

            sSQL = "SELECT DISTINCT CATEGORY FROM GLHEADER";           

            Boolean bRes = DbConn.OpenTable(sSQL, dataTableName);
            if (!bRes)
                ErrMsg = DbConn.ErrMsg;

            return bRes;
        }

        /// <summary>
        /// Returns GLCODE and DEBIT_CREDIT for an exact category, flag and line, and copies the
        /// connection's message into ErrMsg on failure.
        /// </summary>
        public bool GLHeader_GetByCategoryDebit_CreditLine(ref DbConnect DbConn, String Category, String Debit_Credit, String Line, String sTable)
        {
            String sSQL = "SELECT GLCODE, DEBIT_CREDIT FROM GLHEADER WHERE CATEGORY = '" + Category + "' AND DEBIT_CREDIT = '" + Debit_Credit + "' AND LINE = '" + Line + "'";
            Boolean bRes = DbConn.OpenTable(sSQL, sTable);

            if (!bRes)
                ErrMsg = DbConn.ErrMsg;

            return bRes;
        }

        /// <summary>
        /// The same lookup across all categories. condition supplies Debit_Credit and Line, and
        /// only GLCODE is returned, so one code can appear once per category.
        /// </summary>
        public bool GLHeader_GetByDebitCreditLine(ref DbConnect DbConn, Dictionary<string, object> condition, String sTableName)
        {
            String sSQL;
            sSQL = "SELECT GLCODE FROM GLHEADER WHERE DEBIT_CREDIT = '" + condition["Debit_Credit"] + "' AND LINE = '" + condition["Line"] + "'";
            
            Boolean bRes = DbConn.OpenTable(sSQL, sTableName);
            if (!bRes)            
                ErrMsg = DbConn.ErrMsg;
            
            return bRes;
        }

        /// <summary>
        /// Lists allowance codes and descriptions from ALLOWNCE for one year. A failure returns
        /// false without copying ErrMsg.
        /// </summary>
        public bool GLHeader_GetAllownce(ref DbConnect DbConn, String sTableName, String Year)
        {
            String sSQL;
            sSQL = "SELECT ALLOW_CODE, [DESC] FROM ALLOWNCE WHERE [Year] = '" + Year + "'";
            Boolean bRes = DbConn.OpenTable(sSQL, sTableName);
            if (!bRes) return bRes;
            return true;
        }

        public bool GLHeader_GetAll(ref DbConnect DbConn, String Category, String Year)
        {
            return true;
        }

        /// <summary>
        /// Joins each GLBODY code to its header by line and to the GLLINE description. The CASE
        /// expressions put GH.GLCODE into DR_ACCOUNT when the flag is 'D' and into CR_ACCOUNT when
        /// it is 'C', leaving the other column null, so a line mapped on both sides yields two rows
        /// for the same code.
        /// </summary>
        public bool GLHeader_GetAll_New(ref DbConnect DbConn, String Category, String sTableName)
        {
            String sSQL;
            sSQL = "SELECT GB.ALLOW_DED_CODE, GL.[DESC] [DESCRIPTION], GH.GLCODE, GL.LINE, GH.DEBIT_CREDIT, GH.CATEGORY, 'DR_ACCOUNT' = CASE WHEN GH.DEBIT_CREDIT = 'D' THEN GH.GLCODE END, 'CR_ACCOUNT' = CASE WHEN GH.DEBIT_CREDIT = 'C' THEN GH.GLCODE END FROM GLBODY GB LEFT JOIN GLHEADER GH ON GB.LINE = GH.LINE LEFT JOIN GLLINE GL ON GH.LINE = GL.LINE AND GB.LINE = GL.LINE WHERE CATEGORY = '" + Category + "'";
            Boolean bRes = DbConn.OpenTable(sSQL, sTableName);
            if (!bRes) return bRes;
            return true;
        }

        /// <summary>
        /// Joins body to header on both line and debit/credit flag, so each code gets the GL code
        /// for its own side. GH.GLCODE &lt;&gt; '' removes body rows with no matching header,
        /// because a null comparison is never true, and it also removes headers whose code is
        /// blank.
        /// </summary>
        public bool GLHeader_GetbyAllow_Ded_Code(ref DbConnect DbConn, String Allow_Ded_Code, String sTableName)
        {
            String sSQL;
            sSQL = "SELECT ALLOW_DED_CODE, GH.GLCODE, GH.DEBIT_CREDIT FROM GLBODY GB LEFT JOIN GLHEADER GH ON GB.LINE = GH.LINE AND GB.DEBIT_CREDIT = GH.DEBIT_CREDIT WHERE GB.ALLOW_DED_CODE = '" + Allow_Ded_Code + "' AND GH.GLCODE <> ''";
            
            Boolean bRes = DbConn.OpenTable(sSQL, sTableName);
            if (!bRes) return bRes;
            
            return true;
        }        

        /// <summary>
        /// Removes every header row of one category and line, whatever the flag or GL code; ErrMsg
        /// is left unchanged on failure.
        /// </summary>
        public bool GLHeader_DeleteByCategoryLine(ref DbConnect DbConn, Dictionary<string, object> condition)
        {
            String sSQL;
            sSQL = "DELETE FROM GLHEADER WHERE CATEGORY = '" + condition["Category"] + "' AND LINE = '" + condition["Line"] + "'";

            if (!DbConn.ExecuteNonQuery(sSQL, false))
                return false;

            return true;
        }

        /// <summary>
        /// Finds combinations of body code, category and line that occur more than once, with the
        /// count in DUPLICATE. The HAVING clause limits the result to one fixed category literal
        /// and keeps only counts above 1.
        /// </summary>
        public bool GLHeader_SearchDuplicate(ref DbConnect DbConn, String sTableName)
        {
            String sSQL;
            sSQL = "SELECT GH.CATEGORY, GB.ALLOW_DED_CODE, GL.LINE, COUNT(*) DUPLICATE FROM GLBODY GB LEFT JOIN GLHEADER GH ON GB.LINE = GH.LINE LEFT JOIN GLLINE GL ON GH.LINE = GL.LINE AND GB.LINE = GL.LINE GROUP BY GB.ALLOW_DED_CODE, CATEGORY, GL.LINE HAVING GH.CATEGORY = 'HD-FT' AND COUNT(*) > 1";

            Boolean bRes = DbConn.OpenTable(sSQL, sTableName);
            if (!bRes) return bRes;

            return true;
        }      

        /// <summary>
        /// Returns a new, empty table named "Result".
        /// </summary>
        private DataTable CreateTempTable()
        {
            return new DataTable("Result");
        }

        /// <summary>
        /// Accepts one or more comma-separated column references and returns the text unchanged.
        /// Each reference is a word or bracketed word, may be dotted (GL.[LINE]), and may be
        /// followed by ASC or DESC in any case; anything else, including null or an empty string,
        /// throws ArgumentException. For example "ALLOW_CODE DESC, GH.GLCODE" passes, but
        /// "ALLOW_CODE)" fails, and so does "A B" because only ASC or DESC may follow a name.
        /// GLHeaderNew_GetAllDt and GLHeaderNew_GetAllDtCount pass their sort and search column
        /// names through here before splicing them into SQL.
        /// </summary>
        private static string SqlName(string value)
        {
            const string col = @"(\[\w+\]|\w+)(\.(\[\w+\]|\w+))*(\s+(ASC|DESC))?";
            if (value == null || !Regex.IsMatch(value, @"^\s*" + col + @"(\s*,\s*" + col + @")*\s*$", RegexOptions.IgnoreCase))
                throw new ArgumentException("Invalid column name.");
            return value;
        }

        #region New
        /// <summary>
        /// Returns one page of a category's rows. ROW_NUMBER numbers them from 1 in CATEGORY,
        /// ALLOW_CODE order, and BETWEEN is inclusive, so pstart 11 and pend 20 return rows 11 to
        /// 20, ten rows in all, each with an extra RowNumber column.
        /// </summary>
        public bool GLHeaderNew_GetAll(ref DbConnect DbConn, String Category, String sTableName,int pstart,int pend)
        {
            String sSQL;
            sSQL = "SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY CATEGORY, ALLOW_CODE) RowNumber, * FROM";
            sSQL = sSQL + "  GLHEADER_NEW WHERE CATEGORY = '" + Category + "')A WHERE A.RowNumber BETWEEN " + pstart.ToString() + " AND " + pend.ToString();

            Boolean bRes = DbConn.OpenTable(sSQL, sTableName);
            if (!bRes) return bRes;
            return true;
        }

        /// <summary>
        /// The code and SUBCODE setting read first decide the column list. SortBy is appended right
        /// after "ORDER BY CATEGORY", so it must be empty or start with a comma, as in ",
        /// ALLOW_CODE DESC". SearchBy is appended right after the table name, so it must be empty
        /// or a whole clause such as " WHERE CATEGORY = 'X'". Paging works as in the category
        /// overload.
        /// </summary>
        public bool GLHeaderNew_GetAll(ref DbConnect DbConn, String sTableName,string SearchBy,string SortBy, int pstart, int pend)
        {
            String sSQL;
            String strGLID = string.Empty;
            String strSubCode = string.Empty;
            GetCODE(ref DbConn, ref strGLID);
            GLPara_GetParameter(ref DbConn, strGLID, "SUBCODE", ref strSubCode);

            // DRLINEDESC and CRLINEDESC look up the GLLINE description for the debit and credit
            // line IDs; TOP 1 keeps each subquery to a single value if an ID repeats.
            sSQL = "SELECT *,(SELECT TOP 1 [DESC] FROM GLLINE WHERE ID=DRLINEID) DRLINEDESC, (SELECT TOP 1 [DESC] FROM GLLINE WHERE ID=CRLINEID) CRLINEDESC ";
            // When the SUBCODE setting, trimmed and upper-cased, equals "SUBCODE" (so " subcode "
            // also counts), the sub-code text for each side is looked up by ID. Otherwise
            // empty-string placeholders are returned for both the IDs and the codes.
            sSQL += strSubCode.Trim().ToUpper() == "SUBCODE" ? ", (SELECT TOP 1 [GLSUBCODE] FROM GLSUBCODE WHERE ID=DRSubCodeID) DRSubCode, (SELECT TOP 1 [GLSUBCODE] FROM GLSUBCODE WHERE ID=CRSubCodeId) CRSubCode " : " , '' as DRSubCodeID, '' as CRSubCodeID, '' as DRSubCode,  '' as CRSubCode ";
            // Each of these lines adds empty-string columns unless the code equals the one named
            // on that line. On a match nothing is added and those names are left to SELECT *, so
            // consumers get the same column names whenever GLHEADER_NEW holds them.
            sSQL += (strGLID == "SEA") ? "" : " , '' as CompanySplit";
            sSQL += (strGLID == "TELTEBEX") ? "" : " , '' as WELFARE,'' as REIMBURSE,'' as BENEFIT,'' as DEPOSIT";
            sSQL += (strGLID == "BRAVARO") ? "" : ", '' as DRACCOUNT_ID, '' as DR_CostCentre,'' as CRACCOUNT_ID, '' as CR_CostCentre ";
            sSQL += (strGLID == "RES") ? "" : ", '' as TRANSFER, '' as DEP_MAPCODE ";
            sSQL += (strGLID == "APBS") ? "" : ", '' as PayItemGroupCode, '' as DRGLRemark, '' as CRGLRemark ";
            sSQL += (strGLID == "DMES") ? "" : ", '' as DR_VENDOR_CODE, '' as CR_VENDOR_CODE ";
            sSQL += (strGLID == "WLE") ? "" : ", '' as DR_CUSTOMCODE1,'' as DR_CUSTOMCODE2,'' as CR_CUSTOMCODE1,'' as CR_CUSTOMCODE2, '' as IS_SPLIT";
            sSQL += (strGLID == "SMIT") ? "" : ", '' as DR_EXCLUDE, '' as CR_EXCLUDE ";
            sSQL += (strGLID == "GARVOVAN") ? "" : ", '' as SAP_INTERNAL_CODE ";

            sSQL = sSQL + " FROM (SELECT ROW_NUMBER() OVER (ORDER BY CATEGORY" + SortBy +") RowNumber, * FROM";
            sSQL = sSQL + " GLHEADER_NEW" + SearchBy + ")A WHERE A.RowNumber BETWEEN " + pstart.ToString() + " AND " + pend.ToString();
            Boolean bRes;
            
            bRes = DbConn.OpenTable(sSQL, sTableName);

            if (!bRes) return bRes;
            return true;
        }

        /// <summary>
        /// Parameterized form of the paged search that returns the DataTable itself. strGLID starts
        /// as Custom_GLID and is passed by ref to GetCODE, which may replace it. The sort and
        /// search column names go through SqlName, while the category, search text and page bounds
        /// are bound as parameters. A non-empty DbConn.ErrMsg after FillTable is raised as an
        /// exception.
        /// </summary>
        public DataTable GLHeaderNew_GetAllDt(ref DbConnect DbConn, String CategoryValue, String SortBy,String SearchBy, int pstart, int pend,String SearchByValue,String SearchByValue2="")
        {
            DataTable result = new DataTable();
            Dictionary<String, Object> _oDict;
            String strGLID = Custom_GLID;
            String strSubCode = string.Empty;
            GetCODE(ref DbConn, ref strGLID);
            GLPara_GetParameter(ref DbConn, strGLID, "SUBCODE", ref strSubCode);

            String SQL = "SELECT *,(SELECT TOP 1 [DESC] FROM GLLINE WHERE ID=DRLINEID) DRLINEDESC, (SELECT TOP 1 [DESC] FROM GLLINE WHERE ID=CRLINEID) CRLINEDESC ";
            SQL += strSubCode.Trim().ToUpper() == "SUBCODE" ? ", (SELECT TOP 1 [GLSUBCODE] FROM GLSUBCODE WHERE ID=DRSubCodeID) DRSubCode, (SELECT TOP 1 [GLSUBCODE] FROM GLSUBCODE WHERE ID=CRSubCodeId) CRSubCode " : " , '' as DRSubCodeID, '' as CRSubCodeID, '' as DRSubCode,  '' as CRSubCode ";
            SQL += ( strGLID == "SEA") ? "" : " , '' as CompanySplit";
            SQL += (strGLID == "TELTEBEX") ? "" : " , '' as WELFARE,'' as REIMBURSE,'' as BENEFIT,'' as DEPOSIT";
            SQL += (strGLID == "BRAVARO") ? "" : ", '' as DRACCOUNT_ID, '' as DR_CostCentre,'' as CRACCOUNT_ID, '' as CR_CostCentre ";
            SQL += (strGLID == "RES") ? "" : ", '' as TRANSFER, '' as DEP_MAPCODE ";
            SQL += (strGLID == "APBS") ? "" : ", '' as PayItemGroupCode, '' as DRGLRemark, '' as CRGLRemark ";
            SQL += (strGLID == "DMES") ? "" : ", '' as DR_VENDOR_CODE, '' as CR_VENDOR_CODE ";
            SQL += (strGLID == "WLE") ? "" : ", '' as DR_CUSTOMCODE1,'' as DR_CUSTOMCODE2,'' as CR_CUSTOMCODE1,'' as CR_CUSTOMCODE2, '' as IS_SPLIT";
            SQL += (strGLID == "SMIT") ? "" : ", '' as DR_EXCLUDE, '' as CR_EXCLUDE ";
            SQL += (strGLID == "GARVOVAN") ? "" : ", '' as SAP_INTERNAL_CODE ";

            // Unlike the string-built overload, the comma before the sort column is written here,
            // so SortBy is a bare list such as "ALLOW_CODE DESC". An empty SortBy fails SqlName
            // and throws.
            SQL += " FROM (SELECT ROW_NUMBER() OVER (ORDER BY CATEGORY, "+SqlName(SortBy)+") RowNumber, *";
            SQL = SQL + " FROM GLHEADER_NEW";
            SQL = SQL + " WHERE CATEGORY = @CATEGORY AND " + SqlName(SearchBy) + " LIKE @SearchByValue )A WHERE A.RowNumber BETWEEN @PSTART AND @PEND";
            // Every "@" in the text becomes the connection's parameter prefix, and the dictionary
            // keys are built with the same prefix, so placeholders and keys match for the provider
            // behind DbConn. This blanket replace depends on no literal in this SQL containing
            // "@".
            SQL = SQL.Replace("@", DbConn.ParamSyntax);
            _oDict = new Dictionary<string, object>();
            // The trailing % makes this a prefix match. A SearchByValue of "AB" matches "AB",
            // "ABC" and "AB-1" in the SearchBy column, and an empty value matches every non-null
            // entry.
            _oDict.Add(DbConn.ParamSyntax + "SearchByValue", SearchByValue + "%");
            _oDict.Add(DbConn.ParamSyntax + "CATEGORY", CategoryValue);            
            _oDict.Add(DbConn.ParamSyntax + "PSTART", pstart);
            _oDict.Add(DbConn.ParamSyntax + "PEND", pend);

            try
            {
                DbConn.FillTable(SQL, DbConn.dbTrans, result, _oDict);
                if (!String.IsNullOrEmpty(DbConn.ErrMsg.Trim()))
                {
                    throw new Exception(DbConn.ErrMsg.Trim());
                }
            }
            catch (Exception er)
            {
                throw er;
            }
            finally
            {
                _oDict = null;
            }

            return result;
        }

        /// <summary>
        /// Selects one NULL per matching row, so the caller reads the number of matches from the
        /// row count of sTable. SearchBy and SortBy are appended as raw text after the table name,
        /// so each must be empty or a complete clause.
        /// </summary>
        public Boolean GLHeaderNew_GetAll(ref DbConnect DbConn, String sTableName,String Category,String SearchBy,String SortBy)
        {
            String sSQL;
            sSQL = "SELECT NULL FROM GLHEADER_NEW" + SearchBy + SortBy;
            Boolean bRes;

            bRes = DbConn.OpenTable(sSQL, sTableName);

            if (!bRes) return bRes;
            return true;
        }

        /// <summary>
        /// Returns how many rows in the category have a SearchBy column starting with
        /// SearchByValue. It fills every matching row and counts them in memory, not with COUNT(*).
        /// The filter is the same as in GLHeaderNew_GetAllDt, so this gives the total while that
        /// method gives one page.
        /// </summary>
        public Int32 GLHeaderNew_GetAllDtCount(ref DbConnect DbConn, String CategoryValue, String SearchBy, String SearchByValue,String SearchValue2="")
        {
            DataTable result = new DataTable();
            Dictionary<String, Object> _oDict;

            String SQL = "SELECT NULL FROM GLHEADER_NEW where CATEGORY = @Category AND " + SqlName(SearchBy) + " like @SearchByValue";
            SQL = SQL.Replace("@", DbConn.ParamSyntax);
            _oDict = new Dictionary<string, object>();
            _oDict.Add(DbConn.ParamSyntax + "SearchByValue", SearchByValue + "%");
            _oDict.Add(DbConn.ParamSyntax + "CATEGORY", CategoryValue);

            try
            {
                DbConn.FillTable(SQL, DbConn.dbTrans, result, _oDict);
                if (!String.IsNullOrEmpty(DbConn.ErrMsg.Trim()))
                {
                    throw new Exception(DbConn.ErrMsg.Trim());
                }
            }
            catch (Exception er)
            {
                throw er;
            }
            finally
            {
                _oDict = null;
            }

            return result.Rows.Count;
        }

        /// <summary>
        /// Loads every GLHEADER_NEW row, with no filter or paging.
        /// </summary>
        public Boolean GLHeaderNew_GetAll(ref DbConnect DbConn, String sTableName)
        {
            String sSQL;            
            sSQL = "SELECT * FROM GLHEADER_NEW";
            Boolean bRes;

            bRes = DbConn.OpenTable(sSQL, sTableName);

            if (!bRes) return bRes;
            return true;
        }

        /// <summary>
        /// Returns a single row whose NUMBER column holds the count, which is 0 for a category with
        /// no rows.
        /// </summary>
        public Boolean GLHeaderNew_GetRowCount(ref DbConnect DbConn, String sTableName, String Category)
        {
            String sSQL;
            sSQL = "SELECT COUNT(*) NUMBER FROM GLHEADER_NEW WHERE CATEGORY = '" + Category + "'";
            Boolean bRes;

            bRes = DbConn.OpenTable(sSQL, sTableName);

            if (!bRes) return bRes;
            return true;
        }

        /// <summary>
        /// The category comes from the "Source_Category" key. The loaded rows carry the Allow_Code,
        /// Description, Dr_Account, Cr_Account and CHANGES columns that
        /// GLHeaderNew_InsertByCategory reads, so this table can be passed there with a
        /// Target_Category to copy the category.
        /// </summary>
        public Boolean GLHeaderNew_GetByCategory(ref DbConnect DbConn, Dictionary<String, Object> parameter, String sTable)
        {
            String sSQL = "SELECT * FROM GLHEADER_NEW WHERE CATEGORY = '" + parameter["Source_Category"] + "'";
            Boolean bRes = DbConn.OpenTable(sSQL, sTable);

            if (!bRes) return bRes;
            return true;
        }

        public Boolean GLHeaderNew_GetByCategoryAllow_Code(ref DbConnect DbConn, Dictionary<String, Object> condition, String sTableName)
        {
            String sSQL = String.Empty;
            // When the session value "CODE" is one of these two fixed values, the category is
            // ignored and the allowance code's rows in every category are returned. Otherwise both
            // category and allowance code must match. Reading HttpContext.Current ties this method
            // to a web request.
            if (HttpContext.Current.Session["CODE"].ToString() == "CHEER" || HttpContext.Current.Session["CODE"].ToString() == "CHEERSC")
                sSQL = "SELECT * FROM GLHEADER_NEW WHERE ALLOW_CODE = '" + condition["Allow_Code"] + "'";
            else
                sSQL = "SELECT * FROM GLHEADER_NEW WHERE CATEGORY = '" + condition["Category"] + "' AND ALLOW_CODE = '" + condition["Allow_Code"] + "'";
            Boolean bRes = DbConn.OpenTable(sSQL, sTableName);

            if (!bRes) return bRes;
            return true;
        }

        /// <summary>
        /// Returns the first GLPARA row whose KEY equals Key, with CODE, KEY, DESC and PARAMETER,
        /// or null when none matches. If several rows match, only the first one returned is used.
        /// </summary>
        public DataRow GetGLParamValueBYKEY(ref DbConnect DbConn,String Key)
        {
            DataTable dtCode = new DataTable();
            string strResult = string.Empty;
            string sSQL = "SELECT CODE,[KEY],[DESC],PARAMETER FROM GLPARA WHERE [KEY]='" + Key + "'";
            
            try
            {
                DbConn.FillTable(sSQL, DbConn.dbTrans, ref dtCode);
                if (!String.IsNullOrEmpty(DbConn.ErrMsg.Trim()))
                {
                    throw new Exception(DbConn.ErrMsg.Trim());
                }
            }
            catch (Exception er)
            {
                // On a fill error, DbConn.TransRollback is called before the exception is
                // rethrown.
                DbConn.TransRollback();
                throw er;
            }

            if (dtCode == null || dtCode.Rows.Count == 0)
                return null;
            return dtCode.Rows[0];
        }

        /// <summary>
        /// Returns CODE and DESC for one category from the CODE table. With CheckISACTIVE true,
        /// only rows with ISACTIVE = 1 are kept. Errors reported through DbConn.ErrMsg become
        /// exceptions.
        /// </summary>
        public DataTable GetCodeByCategory(ref DbConnect DbConn, String CATEGORY, Boolean CheckISACTIVE = false)
        {
            String sSQL = String.Empty;
            if (CheckISACTIVE)
                sSQL = "SELECT CODE,[DESC]  FROM CODE WHERE CATEGORY='" + CATEGORY + "' AND ISACTIVE=1";
            else
                sSQL = "SELECT CODE,[DESC]  FROM CODE WHERE CATEGORY='" + CATEGORY + "'";
            DataTable dtGL = new DataTable();
            try
            {
                DbConn.FillTable(sSQL,DbConn.dbTrans,dtGL);
                if (!String.IsNullOrEmpty(DbConn.ErrMsg.Trim()))
                {
                    throw new Exception(DbConn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dtGL;
        }

        /// <summary>
        /// The column list and the VALUES list are built by matching conditions in the same order,
        /// so each extra column added for a code or the SUBCODE setting gets its value in the same
        /// position. A change to one list needs the same change to the other. Parameter keys do not
        /// always match column names, for example Dr_Ctr fills DRCtr and Dr_Profit fills DRProfit.
        /// </summary>
        public Boolean GLHeaderNew_SaveTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter)
        {
            String sSQL;
            String strGLID = string.Empty;
            String strSubCode = string.Empty;
            GetCODE(ref DbConn, ref strGLID);            
            GLPara_GetParameter(ref DbConn, strGLID, "SUBCODE", ref strSubCode);
            // There are 16 fixed columns. With SUBCODE on and no special code, DRSubCodeID and
            // CRSubCodeID bring the total to 18, and the VALUES list below supplies 18 values in
            // the same order.
            sSQL = "INSERT INTO GLHEADER_NEW (CATEGORY, ALLOW_CODE, [DESCRIPTION], DR_ACCOUNT, CR_ACCOUNT, [CHANGES], CREATEDUSERID, CREATEDDATE,DRCtr,CRCtr,DRProfit,CRProfit,DRBreak,DRLineID,CRBreak,CRLineID";
            if (strGLID == "BS") sSQL += ",DR_COSTCTR,CR_COSTCTR,FUNCTIONAL_AREA";
            if (strSubCode.Trim().ToUpper() == "SUBCODE") sSQL += ", DRSubCodeID, CRSubCodeID ";
            if (strGLID == "SEA") sSQL += ",CompanySplit";
            if (strGLID == "TELTEBEX") sSQL += ",WELFARE,REIMBURSE,BENEFIT,DEPOSIT";
            if (strGLID == "BRAVARO") sSQL += ",DRACCOUNT_ID,DR_CostCentre,CRACCOUNT_ID,CR_CostCentre";
            if (strGLID == "RES") sSQL += ",TRANSFER,DEP_MAPCODE";
            if (strGLID == "APBS") sSQL += ",PayItemGroupCode,DRGLRemark,CRGLRemark";
            if (strGLID == "DMES") sSQL += ",DR_VENDOR_CODE,CR_VENDOR_CODE";
            if (strGLID == "WLE") sSQL += ",DR_CUSTOMCODE1,DR_CUSTOMCODE2,CR_CUSTOMCODE1,CR_CUSTOMCODE2,IS_SPLIT";
            if (strGLID == "SMIT") sSQL += ",DR_EXCLUDE,CR_EXCLUDE";
            if (strGLID == "GARVOVAN") sSQL += ",SAP_INTERNAL_CODE";
            sSQL += ") ";
            sSQL = sSQL + "VALUES ('" + SqlText(parameter["Category"]) + "', '" + parameter["Allow_Code"] + "', '" + parameter["Description"] + "', '" + SqlText(parameter["Dr_Account"]) + "', '" + SqlText(parameter["Cr_Account"]) + "', '" + SqlText(parameter["CHANGES"]) + "', '" + SqlText(parameter["CREATEDUSERID"]) + "', '" + SqlText(parameter["CREATEDDATE"]) + "', '" + SqlText(parameter["Dr_Ctr"]) + "', '" + SqlText(parameter["Cr_Ctr"]) + "', '" + SqlText(parameter["Dr_Profit"]) + "', '" + SqlText(parameter["Cr_Profit"]) + "','" + SqlText(parameter["DRBreak"]) + "','" + SqlText(parameter["DRLineID"]) + "', '" + SqlText(parameter["CRBreak"]) + "','" + SqlText(parameter["CRLineID"]) + "'";
            if (strGLID == "BS") sSQL += ",'" + parameter["DR_COSTCTR"] + "','" + parameter["CR_COSTCTR"] + "','" + parameter["FUNCTIONAL_AREA"] + "'";
            if (strSubCode.Trim().ToUpper() == "SUBCODE") sSQL += ", '" + parameter["DRSubCodeID"] + "', '" + parameter["CRSubCodeID"] + "' ";
            // For these two codes the values are appended without quotes, so the parameter values
            // must already be SQL literals such as 0 or 1. An empty value leaves a bare comma and
            // the statement fails.
            if (strGLID == "SEA") sSQL += "," + parameter["CompanySplit"];
            if (strGLID == "TELTEBEX") sSQL += "," + parameter["WELFARE"] + "," + parameter["REIMBURSE"] + "," + parameter["BENEFIT"] + "," + parameter["DEPOSIT"];
            if (strGLID == "BRAVARO") sSQL += ",'" + parameter["DRACCOUNT_ID"] + "','" + parameter["DR_CostCentre"] + "','" + parameter["CRACCOUNT_ID"] + "','" + parameter["CR_CostCentre"] + "'";
            if (strGLID == "RES") sSQL += ",'" + parameter["TRANSFER"] + "','" + parameter["DEP_MAPCODE"] + "'";
            if (strGLID == "APBS") sSQL += ",'" + parameter["PayItemGroupCode"] + "','" + parameter["DRGLRemark"] + "','" + parameter["CRGLRemark"] + "'";
            if (strGLID == "DMES") sSQL += ",'" + parameter["DR_VENDOR_CODE"] + "','" + parameter["CR_VENDOR_CODE"] + "'";
            if (strGLID == "WLE") sSQL += ",'" + parameter["DR_CUSTOMCODE1"] + "','" + parameter["DR_CUSTOMCODE2"] + "','" + parameter["CR_CUSTOMCODE1"] + "','" + parameter["CR_CUSTOMCODE2"] + "','" + parameter["IS_SPLIT"] + "'";
            if (strGLID == "SMIT") sSQL += ",'" + parameter["DR_EXCLUDE"] + "','" + parameter["CR_EXCLUDE"] + "'";
            if (strGLID == "GARVOVAN") sSQL += ",'" + parameter["SAP_INTERNAL_CODE"] + "'";
            sSQL += ")";

            Boolean bRes = DbConn.ExecuteNonQuery(sSQL,true);
            if (!bRes) ErrMsg = DbConn.ErrMsg;

            return bRes;
        }

        /// <summary>
        /// For each row of dt, inserts a copy under Target_Category unless that category already
        /// holds the row's Allow_Code. In that case RETURN skips the row without raising an error.
        /// Only the six basic columns are copied. The loop returns false at the first failing
        /// statement and does not try the remaining rows.
        /// </summary>
        public bool GLHeaderNew_InsertByCategory(ref DbConnect DbConn, DataTable dt, Dictionary<string, object> parameter)
        {
            String sSQL;

            foreach (DataRow dr in dt.Rows)
            {
                sSQL = "IF EXISTS (SELECT NULL FROM GLHEADER_NEW WHERE CATEGORY = '" + parameter["Target_Category"] + "' AND ALLOW_CODE = '" + dr["Allow_Code"] + "') BEGIN RETURN END";
                sSQL = sSQL + " INSERT INTO GLHEADER_NEW (CATEGORY, ALLOW_CODE, [DESCRIPTION], DR_ACCOUNT, CR_ACCOUNT, CHANGES) VALUES ('" + parameter["Target_Category"] + "', '" + dr["Allow_Code"] + "', '" + dr["Description"] + "', '" + dr["Dr_Account"] + "', '" + dr["Cr_Account"] + "', '" + dr["CHANGES"] + "')";

                if (!DbConn.ExecuteNonQuery(sSQL, true))
                    return false;
            }

            return true;
        }

        public bool GLHeaderNew_UpdateTable(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter)
        {
            String sSQL;

            sSQL = "UPDATE GLHEADER_NEW";
            // Category and Allow_Code appear in both SET and WHERE with the same values, so they
            // act as the key and cannot be changed here. Only DESCRIPTION, DR_ACCOUNT and
            // CR_ACCOUNT take new values.
            sSQL = sSQL + " SET CATEGORY = '" + SqlText(parameter["Category"]) + "', ALLOW_CODE = '" + SqlText(parameter["Allow_Code"]) + "', [DESCRIPTION] = '" + SqlText(parameter["Description"]) + "', DR_ACCOUNT = '" + SqlText(parameter["Dr_Account"]) + "', CR_ACCOUNT = '" + SqlText(parameter["Cr_Account"]) + "' WHERE CATEGORY = '" + SqlText(parameter["Category"]) + "' AND ALLOW_CODE = '" + SqlText(parameter["Allow_Code"]) + "'";              

            Boolean bRes = DbConn.ExecuteNonQuery(sSQL,true);
            if (!bRes) ErrMsg = DbConn.ErrMsg;
            
            return bRes;
        }

        /// <summary>
        /// Removes the rows matching one category and allowance code. A failure returns false and
        /// leaves ErrMsg unchanged.
        /// </summary>
        public bool GLHeaderNew_DeleteByCategoryAllow_Code(ref DbConnect DbConn, Dictionary<string, object> condition)
        {
            String sSQL;            
            sSQL = "DELETE FROM GLHEADER_NEW WHERE CATEGORY = '" + SqlText(condition["Category"]) + "' AND ALLOW_CODE = '" + SqlText(condition["Allow_Code"]) + "'";
            
            if (!DbConn.ExecuteNonQuery(sSQL,false))
                return false;

            return true;
        }

        /// <summary>
        /// Empties GLHEADER_NEW entirely with TRUNCATE, which accepts no WHERE clause.
        /// </summary>
        public bool GLHeaderNew_TruncateTable(ref DbConnect DbConn)
        {
            String sSQL;
            sSQL = "TRUNCATE TABLE GLHEADER_NEW";

            if (!DbConn.ExecuteNonQuery(sSQL, false))
                return false;

            return true;
        }
        #endregion
    }
}
