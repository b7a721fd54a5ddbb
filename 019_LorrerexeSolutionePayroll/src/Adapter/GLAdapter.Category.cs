/*
 * Builds T-SQL for the GL setup tables and either loads the results into a named table on the
 * DbConnect through OpenTable or runs statements through ExecuteNonQuery. A few methods instead
 * build a four-column DataTable (SHOW, Code, CATEGORY, DESC) in memory by combining code lists.
 * Most category lists are driven by the GLPARA row with key GL_TYPE. For multi-level setups its
 * PARAMETER is split on '+' into category names, and the codes of each category are joined into
 * '+'-separated combined codes. Client-specific layouts are chosen by comparing GLID with fixed
 * strings, and values placed inside quoted literals go through SqlQuote.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Lorrerex.DbUtil;

using System.Linq;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class GLAdapter
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' T-SQL literal, for
        /// example a'b becomes a''b. A null value gives an empty string, so a missing value
        /// compares as ''.
        /// </summary>
        private static string SqlQuote(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Picks one of four column layouts for GLHEADER_NEW from the SUBCODE and GLLINE GLPARA
        /// settings of GLID and the GLID itself, then loads the rows into sTableName.
        /// </summary>
        public bool GLHeaderNew_Report(ref DbConnect DbConn, string sTableName, string OrderBy, string GLID)
        {
            // A non-empty OrderBy is appended as raw column text with CATEGORY as the first sort
            // key, for example "ALLOW_CODE" gives " ORDER BY CATEGORY, ALLOW_CODE". An empty
            // string leaves the query without any ORDER BY.
            if (OrderBy != "")
                OrderBy = " ORDER BY CATEGORY, " + OrderBy;

            string sbSql = string.Empty;
            string GLLINE = string.Empty;
            string SUBCODE = string.Empty;
            // Both settings come back through ref. The branches below only test whether the
            // trimmed value equals the key name itself.
            GLPara_GetParameter(ref DbConn, GLID, "GLLINE", ref GLLINE);
            GLPara_GetParameter(ref DbConn, GLID, "SUBCODE", ref SUBCODE);

            // Branch order matters: a SUBCODE setting wins over the GLID checks, so a GARVOVAN or
            // CBM setup with SUBCODE set gets the subcode columns instead of line descriptions.
            if (SUBCODE != null && SUBCODE.Trim() == "SUBCODE")
            {
                // Each side's subcode id is resolved to its GLSUBCODE text by a correlated
                // subquery, and an id with no match yields NULL.
                sbSql = @"SELECT
    CATEGORY, ALLOW_CODE, [DESCRIPTION], DR_ACCOUNT, CR_ACCOUNT,
    [CHANGES], CREATEDUSERID, dbo.formatDateTime(CREATEDDATE) CREATEDDATE,
    CHANGESUSERID, dbo.formatDateTime(CHANGESDATE) CHANGESDATE,
    (select [GLSUBCODE] from GLSUBCODE where GLSUBCODE.ID = GLHEADER_NEW.DRSubCodeID ) as DRSubCode,
    (select [GLSUBCODE] from GLSUBCODE where GLSUBCODE.ID = GLHEADER_NEW.CRSubCodeID ) as CRSubCode 
FROM
    GLHEADER_NEW" + OrderBy;
            }
            else if (GLID == "GARVOVAN")
            {
                // Same line-description layout as the next branch, with one extra column after
                // DESCRIPTION.
                sbSql = @"SELECT
    CATEGORY, ALLOW_CODE, [DESCRIPTION],SAP_INTERNAL_CODE, DR_ACCOUNT, CR_ACCOUNT,
    [CHANGES], CREATEDUSERID, dbo.formatDateTime(CREATEDDATE) CREATEDDATE,
    CHANGESUSERID, dbo.formatDateTime(CHANGESDATE) CHANGESDATE,
    (select [DESC] from GLLINE where GLHEADER_NEW.DRLineId = GLLINE.id) as DRLineDesc,
    (select [DESC] from GLLINE where GLHEADER_NEW.CRLineId = GLLINE.id) as CRLineDesc 
FROM
    GLHEADER_NEW" + OrderBy;
            }
            else if (GLID == "CBM" || GLLINE != null && GLLINE.Trim() == "GLLINE")
            {
                // Because && binds tighter than ||, CBM reaches this layout whatever its GLLINE
                // setting is. Other GLIDs need GLLINE to equal "GLLINE".
                sbSql = @"SELECT
    CATEGORY, ALLOW_CODE, [DESCRIPTION], DR_ACCOUNT, CR_ACCOUNT,
    [CHANGES], CREATEDUSERID, dbo.formatDateTime(CREATEDDATE) CREATEDDATE,
    CHANGESUSERID, dbo.formatDateTime(CHANGESDATE) CHANGESDATE,
    (select [DESC] from GLLINE where GLHEADER_NEW.DRLineId = GLLINE.id) as DRLineDesc,
    (select [DESC] from GLLINE where GLHEADER_NEW.CRLineId = GLLINE.id) as CRLineDesc 
FROM
    GLHEADER_NEW" + OrderBy;


            }
            else
            {
                // Fallback layout with only the audit columns and no DR/CR line or subcode
                // lookups.
                sbSql = @"SELECT
    CATEGORY, ALLOW_CODE, [DESCRIPTION], DR_ACCOUNT, CR_ACCOUNT,
    [CHANGES], CREATEDUSERID, dbo.formatDateTime(CREATEDDATE) CREATEDDATE,
    CHANGESUSERID, dbo.formatDateTime(CHANGESDATE) CHANGESDATE
FROM
    GLHEADER_NEW" + OrderBy;

            }



            // Unlike several methods below, a failure here returns false without copying
            // DbConn.ErrMsg into ErrMsg.
            if (!DbConn.OpenTable(sbSql, sTableName))
                return false;

            return true;
        }

        /// <summary>
        /// Lists the codes of the category named by the GL_TYPE parameter with SHOW as "code -
        /// desc". The active-only filter is added when CheckCategoryCodeIsActive returns true for
        /// an empty GLID.
        /// </summary>
        public bool Category_OpenTable(ref DbConnect DbConn, bool bWithTrans, string sTable)
        {
            string sbSql = "SELECT Code + ' - ' + [DESC] 'SHOW', Code, CATEGORY, [DESC], IsActive FROM CODE WHERE CATEGORY = (SELECT PARAMETER FROM GLPARA WHERE [KEY]='GL_TYPE')";
            if (CheckCategoryCodeIsActive(ref DbConn, ""))
            {
                sbSql += @" AND ISACTIVE=1";
            }
            if (!DbConn.OpenTable(sbSql, bWithTrans, sTable))
                return false;
            return true;
        }

        /// <summary>
        /// Like Category_OpenTable but drops the code 'ALL', sorts by Code and fills DESC with the
        /// GL_TYPE description instead of each code's own. GLID "SEA" forces the active filter and
        /// short-circuits, so the check is not called for it.
        /// </summary>
        public bool MainCategory_OpenTable(ref DbConnect DbConn, string sTable, string GLID = null)
        {
            string sbSql = @"SELECT (Code + ' - ' + [DESC]) SHOW, Code, CATEGORY, (SELECT [DESC] FROM GLPARA WHERE [KEY]='GL_TYPE') [DESC]
FROM CODE WHERE CATEGORY = (SELECT PARAMETER FROM GLPARA WHERE [KEY]='GL_TYPE') AND CODE NOT IN ('ALL')" +
(GLID != null && GLID == "SEA" || CheckCategoryCodeIsActive(ref DbConn, GLID) ? "AND ISACTIVE=1" : "")
+
@"
ORDER BY Code";
            bool Ret = DbConn.OpenTable(sbSql, sTable);
            if (!Ret)
            {
                // Keeps the connection's error text so callers can read it from ErrMsg after a
                // false return.
                ErrMsg = DbConn.ErrMsg;
                return Ret;
            }
            return Ret;
        }

        /// <summary>
        /// Claim counterpart that uses the GL_CLAIM_TYPE key and has no active filter. Each CODE is
        /// prefixed, so code X comes back as CLAIM_X while SHOW keeps the plain "X - desc".
        /// </summary>
        public bool MainCategoryClaim_OpenTable(ref DbConnect DbConn, string sTable)
        {
            string sbSql = @"SELECT (Code + ' - ' + [DESC]) SHOW, 'CLAIM_'+Code CODE, CATEGORY, (SELECT [DESC] FROM GLPARA WHERE [KEY]='GL_CLAIM_TYPE') [DESC]
FROM CODE WHERE CATEGORY = (SELECT PARAMETER FROM GLPARA WHERE [KEY]='GL_CLAIM_TYPE') AND CODE NOT IN ('ALL')
ORDER BY Code";
            bool Ret = DbConn.OpenTable(sbSql, sTable);
            if (!Ret)
            {
                ErrMsg = DbConn.ErrMsg;
                return Ret;
            }
            return Ret;
        }

        /// <summary>
        /// Builds its rows in memory without querying. Only SDIC gets rows: three report types, or
        /// three format names when isGenerate is true. Any other GLID returns the empty four-column
        /// table.
        /// </summary>
        public DataTable MainCategory_OpenTable_Special_GLTYPE(ref DbConnect DbConn, string GLID = null, bool isGenerate = false)
        {
            DataTable dt = new DataTable("MainCategory");
            dt.Columns.Add("SHOW", typeof(string));
            dt.Columns.Add("Code", typeof(string));
            dt.Columns.Add("CATEGORY", typeof(string));
            dt.Columns.Add("DESC", typeof(string));
            DataRow drn = null;

            if (GLID == "SDIC")
            {
                string cat = "Payroll,CPF,Medisave Topup";
                if (isGenerate)
                {
                    cat = "FORMAT1,FORMAT2,FORMAT3";
                }
                string[] vas = null;

                vas = cat.Split(',');
                foreach (var item in vas)
                {
                    drn = dt.NewRow();
                    drn["SHOW"] = item;
                    drn["Code"] = item;
                    drn["CATEGORY"] = item;
                    drn["DESC"] = "Report Type";

                    dt.Rows.Add(drn);
                }
            }
            return dt;
        }

        /// <summary>
        /// For NCH it emits "DEFAULT+" rows, then rows for customer codes listed in CUST_GL. For
        /// KAER, ITSO, DMES, SCC and RSS it emits the full cross product of two code lists. Other
        /// GLIDs get an empty table.
        /// </summary>
        public DataTable MainCategory_OpenTable_TwoLevel_GLTYPE(ref DbConnect DbConn, string GLID = null)
        {
            DataTable dt = new DataTable("MainCategory");
            dt.Columns.Add("SHOW", typeof(string));
            dt.Columns.Add("Code", typeof(string));
            dt.Columns.Add("CATEGORY", typeof(string));
            dt.Columns.Add("DESC", typeof(string));
            DataRow drn = null;

            // Example: GL_TYPE "A+B", CUST_GL "X,Y", category A has codes X and Z, and B has 1 and
            // 2. The result is DEFAULT+1, DEFAULT+2, X+1 and X+2. Y is dropped because A has no
            // code Y.
            if (GLID == "NCH")
            {
                string[] vas = null;

                string[] cs = null;
                DataRow dr_gl_type = GetGLParamValueBYKEY(ref DbConn, "GL_TYPE");
                if (dr_gl_type != null)
                {
                    // Without a '+' no rows are produced. Any value containing '+' splits into at
                    // least two parts, so vas[1] exists.
                    if (dr_gl_type["PARAMETER"].ToString().Contains("+"))
                    {
                        vas = dr_gl_type["PARAMETER"].ToString().Split('+');

                        // When CUST_GL is missing, cs stays null and only the DEFAULT rows are
                        // produced.
                        DataRow dr_cust_GL = GetGLParamValueBYKEY(ref DbConn, "CUST_GL");
                        if (dr_cust_GL != null)
                            cs = dr_cust_GL["PARAMETER"].ToString().Split(',');

                        DataTable dt_FirstCode = GetCodeByCategory(ref DbConn, vas[0], CheckCategoryCodeIsActive(ref DbConn, GLID));
                        DataTable dt_SecondCode = GetCodeByCategory(ref DbConn, vas[1], CheckCategoryCodeIsActive(ref DbConn, GLID));

                        foreach (DataRow r in dt_SecondCode.Rows)
                        {
                            drn = dt.NewRow();
                            // The prefix appears on both halves, so code 1 with desc Sales gives
                            // "DEFAULT+1 - DEFAULT+Sales".
                            drn["SHOW"] = "DEFAULT+" + r["CODE"].ToString().Trim() + " - DEFAULT+" + r["DESC"].ToString().Trim();
                            drn["Code"] = "DEFAULT+" + r["CODE"].ToString().Trim();
                            drn["CATEGORY"] = dr_gl_type["PARAMETER"].ToString().Trim();
                            drn["DESC"] = dr_gl_type["DESC"].ToString().Trim();
                            dt.Rows.Add(drn);
                        }

                        if (cs != null)
                        {
                            foreach (string code in cs)
                            {
                                foreach (DataRow r in dt_SecondCode.Rows)
                                {
                                    drn = dt.NewRow();
                                    // The match trims both sides. A CUST_GL code absent from the
                                    // first category is skipped for every second-level row, and
                                    // the row created above it is never added.
                                    DataRow drtemp = dt_FirstCode.AsEnumerable().FirstOrDefault(x => x["CODE"].ToString().Trim() == code.Trim());
                                    if (drtemp == null)
                                        continue;
                                    drn["SHOW"] = code.Trim() + "+" + r["CODE"].ToString().Trim() + " - " + drtemp["DESC"].ToString().Trim() + "+" + r["DESC"].ToString().Trim();
                                    drn["Code"] = code.Trim() + "+" + r["CODE"].ToString().Trim();
                                    drn["CATEGORY"] = dr_gl_type["PARAMETER"].ToString().Trim();
                                    drn["DESC"] = dr_gl_type["DESC"].ToString().Trim();
                                    dt.Rows.Add(drn);
                                }
                            }
                        }
                    }
                }



                return dt;
            }
            // Unlike NCH, SHOW holds only the two descriptions. ITSO always passes true for its
            // second category instead of the active-check result.
            if (GLID == "KAER" || GLID == "ITSO" || GLID == "DMES" || GLID == "SCC" || GLID == "RSS")
            {
                string[] vas = null;

                string[] cs = null;
                DataRow dr_gl_type = GetGLParamValueBYKEY(ref DbConn, "GL_TYPE");
                if (dr_gl_type != null)
                {
                    if (dr_gl_type["PARAMETER"].ToString().Contains("+"))
                    {
                        vas = dr_gl_type["PARAMETER"].ToString().Split('+');

                        DataRow dr_cust_GL = GetGLParamValueBYKEY(ref DbConn, "CUST_GL");
                        if (dr_cust_GL != null)
                            cs = dr_cust_GL["PARAMETER"].ToString().Split(',');

                        DataTable dt_FirstCode = GetCodeByCategory(ref DbConn, vas[0], CheckCategoryCodeIsActive(ref DbConn, GLID));
                        DataTable dt_SecondCode = GLID == "ITSO" ? GetCodeByCategory(ref DbConn, vas[1], true) : GetCodeByCategory(ref DbConn, vas[1], CheckCategoryCodeIsActive(ref DbConn, GLID));

                        // The first level is the outer loop, so rows are grouped by first code.
                        // For example, 3 first codes and 4 second codes give 12 rows.
                        foreach (DataRow rs in dt_FirstCode.Rows)
                        {
                            foreach (DataRow r in dt_SecondCode.Rows)
                            {
                                drn = dt.NewRow();
                                drn["SHOW"] = rs["DESC"].ToString().Trim() + "+" + r["DESC"].ToString().Trim();
                                drn["Code"] = rs["CODE"].ToString().Trim() + "+" + r["CODE"].ToString().Trim();
                                drn["CATEGORY"] = dr_gl_type["PARAMETER"].ToString().Trim();
                                drn["DESC"] = dr_gl_type["DESC"].ToString().Trim();
                                dt.Rows.Add(drn);

                            }
                        }
                    }
                }

            }
            return dt;
        }

        /// <summary>
        /// For MELRARA, GL_TYPE is split into three category names, and every combination of their
        /// codes becomes one row. For example, 2, 3 and 2 codes give 12 rows such as A1+B1+C1.
        /// Other GLIDs get an empty table.
        /// </summary>
        public DataTable MainCategory_OpenTable_ThreeLevel_GLTYPE(ref DbConnect DbConn, string GLID = null)
        {
            DataTable dt = new DataTable("MainCategory");
            dt.Columns.Add("SHOW", typeof(string));
            dt.Columns.Add("Code", typeof(string));
            dt.Columns.Add("CATEGORY", typeof(string));
            dt.Columns.Add("DESC", typeof(string));
            DataRow drn = null;

            if (GLID == "MELRARA")
            {
                string[] vas = null;

                DataRow dr_gl_type = GetGLParamValueBYKEY(ref DbConn, "GL_TYPE");
                if (dr_gl_type != null)
                {
                    // Without a '+' the table stays empty. The code then reads three parts from
                    // the split.
                    if (dr_gl_type["PARAMETER"].ToString().Contains("+"))
                    {
                        vas = dr_gl_type["PARAMETER"].ToString().Split('+');

                        DataTable dt_FirstCode = GetCodeByCategory(ref DbConn, vas[0], CheckCategoryCodeIsActive(ref DbConn, GLID));
                        DataTable dt_SecondCode = GetCodeByCategory(ref DbConn, vas[1], CheckCategoryCodeIsActive(ref DbConn, GLID));
                        DataTable dt_ThirdCode = GetCodeByCategory(ref DbConn, vas[2], CheckCategoryCodeIsActive(ref DbConn, GLID));

                        foreach (DataRow rs in dt_FirstCode.Rows)
                        {
                            foreach (DataRow sd in dt_SecondCode.Rows)
                            {
                                foreach (DataRow td in dt_ThirdCode.Rows)
                                {
                                    drn = dt.NewRow();
                                    drn["SHOW"] = rs["DESC"].ToString().Trim() + "+" + sd["DESC"].ToString().Trim() + "+" + td["DESC"].ToString().Trim();
                                    drn["Code"] = rs["CODE"].ToString().Trim() + "+" + sd["CODE"].ToString().Trim() + "+" + td["CODE"].ToString().Trim();
                                    drn["CATEGORY"] = dr_gl_type["PARAMETER"].ToString().Trim();
                                    drn["DESC"] = dr_gl_type["DESC"].ToString().Trim();
                                    dt.Rows.Add(drn);

                                }
                            }
                        }
                    }


                }

            }



            return dt;
        }

        /// <summary>
        /// Returns each distinct non-empty MAPCODE among the active codes of the GL_TYPE category,
        /// sorted by MAPCODE. This query always applies the active filter.
        /// </summary>
        public bool MainCategoryMAPCODE_OpenTable(ref DbConnect DbConn, string sTable, string GLID = null)
        {
            string sbSql = @"SELECT DISTINCT (MAPCODE) SHOW, [MAPCODE] CODE, CATEGORY, (SELECT [DESC] FROM GLPARA WHERE [KEY]='GL_TYPE') [DESC]
FROM CODE WHERE CATEGORY = (SELECT PARAMETER FROM GLPARA WHERE [KEY]='GL_TYPE') AND MAPCODE NOT IN ('')
AND ISACTIVE=1
ORDER BY MAPCODE";
            bool Ret = DbConn.OpenTable(sbSql, sTable);
            if (!Ret)
            {
                ErrMsg = DbConn.ErrMsg;
                return Ret;
            }
            return Ret;
        }

        public bool GetGLHeaderByCategory(ref DbConnect DbConn, Dictionary<string, object> parameter, string sTable)
        {
            // The dictionary must hold "Source_Category", or the indexer throws
            // KeyNotFoundException.
            string sbSql = "SELECT * FROM GLHEADER WHERE CATEGORY = '" + SqlQuote(parameter["Source_Category"]) + "'";
            if (!DbConn.OpenTable(sbSql, sTable))
                return false;

            return true;
        }

        /// <summary>
        /// Copies each GLHEADER row to the category in "Target_Category", one batch per row. It
        /// returns false at the first batch that fails, and later rows are not attempted.
        /// PROFIT_CENTER and ASSIGNMENT are copied but are not part of the duplicate check.
        /// </summary>
        public bool InsertIntoGLHeaderByCategory(ref DbConnect DbConn, DataTable dt, Dictionary<string, object> parameter)
        {
            foreach (DataRow r in dt.Rows)
            {
                // A RAISERROR at severity 16 does not end the batch by itself, so RETURN is needed
                // to skip the INSERT when the same category, debit/credit, GL code and line
                // already exist.
                string sbSql = "IF EXISTS (SELECT NULL FROM GLHEADER WHERE CATEGORY = '" + SqlQuote(parameter["Target_Category"]) + "'" +
               " AND DEBIT_CREDIT = '" + SqlQuote(r["DEBIT_CREDIT"]) + "' AND GLCODE = '" + SqlQuote(r["GLCODE"]) + "' AND LINE = '" + SqlQuote(r["LINE"]) + "')" +
               " BEGIN RAISERROR('This is already copied once.',16,1,100) RETURN END " +
               "INSERT INTO GLHEADER (CATEGORY, DEBIT_CREDIT, GLCODE, LINE, PROFIT_CENTER, ASSIGNMENT)" +
               " VALUES ('" + SqlQuote(parameter["Target_Category"]) + "', '" + SqlQuote(r["DEBIT_CREDIT"]) + "', '" + SqlQuote(r["GLCODE"]) + "', '" + SqlQuote(r["LINE"]) + "', '" + SqlQuote(r["PROFIT_CENTER"]) + "', '" + SqlQuote(r["ASSIGNMENT"]) + "')";
                if (!DbConn.ExecuteNonQuery(sbSql, true))
                    return false;

            }
            return true;
        }

        public bool GetGLWork(ref DbConnect DbConn, string dataTableName, string GLLINE)
        {
            // FLAG 0 rows always get SHOW. FLAG 1 rows get SHOW only when the joined GLLINE.LINE
            // equals the given line, and otherwise CASE yields NULL and the outer WHERE drops
            // them. Through the left joins, a code can appear once per matching GLBODY row.
            string sbSql = "SELECT * FROM (SELECT GL.LINE, GW.CODE, GW.[DESC], GW.FLAG,"
            + " 'SHOW_NOTSHOW' = CASE"
            + " WHEN GL.LINE = '" + SqlQuote(GLLINE) + "' AND GW.FLAG = 1"
            + " THEN 'SHOW' WHEN GW.FLAG = 0 THEN 'SHOW' END"
            + " FROM GLWORK GW LEFT JOIN GLBODY GB ON GW.CODE = GB.ALLOW_DED_CODE"
            + " LEFT JOIN GLLINE GL ON GL.LINE = GB.LINE AND GL.DEBIT_CREDIT = GB.DEBIT_CREDIT)A"
            + " WHERE A.SHOW_NOTSHOW = 'SHOW'";

            bool Ret = DbConn.OpenTable(sbSql, dataTableName);
            if (!Ret)
                ErrMsg = DbConn.ErrMsg;
            return Ret;


        }

        public bool GLWork_UpdateFlag(ref DbConnect DbConn, bool bWithTrans, Dictionary<string, object> parameter)
        {
            // Sets FLAG and marks CHANGES = 1 on rows matching both CODE and DESC. FLAG is sent as
            // a quoted string.
            string sbSql = "UPDATE GLWORK"
            + " SET FLAG = '" + SqlQuote(parameter["FLAG"]) + "', [CHANGES] = 1"
            + " WHERE CODE = '" + SqlQuote(parameter["CODE"]) + "' AND [DESC] = '" + SqlQuote(parameter["DESC"]) + "'";

            bool Ret = DbConn.ExecuteNonQuery(sbSql, true);
            if (!Ret)
            {
                ErrMsg = DbConn.ErrMsg;
                return Ret;
            }
            return Ret;
        }

        public bool Employee_GetAll(ref DbConnect DbConn, string sTableName, string SearchBy, string SortBy)
        {
            // SearchBy and SortBy are appended as raw SQL, so the caller supplies any " WHERE ..."
            // and " ORDER BY ..." text including leading spaces. Each matching employee yields one
            // row with a single NULL column.
            string strSQL = "SELECT NULL FROM EMPLOYEE" + SearchBy + SortBy;
            if (!DbConn.OpenTable(strSQL, sTableName))
                return false;

            return true;
        }
        public bool Employee_GetAll(ref DbConnect DbConn, string sTableName, string SearchBy, string SortBy, int pstart, int pend)
        {
            // SortBy here must be a complete ORDER BY clause because it goes inside OVER(). pstart
            // and pend are inclusive 1-based row numbers, so 11 and 20 give the second page of
            // ten, and the RowNumber column is returned with the employee columns.
            string strSQL = "SELECT * FROM (SELECT ROW_NUMBER() OVER (" + SortBy + ") RowNumber, "
            + "* FROM EMPLOYEE" + SearchBy + ")A WHERE A.RowNumber BETWEEN " + pstart.ToString() + " AND " + pend.ToString();
            if (!DbConn.OpenTable(strSQL, sTableName))
                return false;

            return true;
        }

    }
}
