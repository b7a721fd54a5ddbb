/*
 * Reads and writes GL header rows in GLHEADER_NEW, which link a category and allowance code to
 * debit and credit accounts. Lookups by allowance code add a category filter, except for GL codes
 * CHEER and GB, which match on the allowance code alone. Every parameterised statement uses @
 * placeholders rewritten to dbconn.ParamSyntax, with dictionary keys built from the same prefix.
 * Inserts vary their column list by GLID.
 */
#region NameSpaces

using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

#endregion

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public partial class GlheadernewDAL
    {
        #region Declaration


        #endregion

        #region GLHeaderNew_GetByCategoryAllow_Code

        public DataTable GLHeaderNew_GetByCategoryAllow_Code(GL glObj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql=string.Empty;

            // For CHEER and GB the Category entry stays in the map even though the SQL has no
            // Category placeholder.
            if (glObj.CODE == "CHEER" || glObj.CODE == "GB")
                sql = "SELECT * FROM GLHEADER_NEW WHERE ALLOW_CODE = @Allow_Code";
            else
                sql = "SELECT * FROM GLHEADER_NEW WHERE CATEGORY = @Category AND ALLOW_CODE = @Allow_Code";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> {
                {dbconn.ParamSyntax + "Allow_Code", glObj.Allow_Code },
				{ dbconn.ParamSyntax + "Category", glObj.Category}
            };
            // The FillTable result is not inspected; the table is returned as filled.
            dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
            return dt;
        }

        #endregion

        #region GLHeaderNew_GetAll
        /// <summary>
        /// Get All GL Headers
        /// </summary>
        /// <param name="glObj"></param>
        /// <param name="dbconn"></param>
        /// <returns></returns>
        public DataTable GLHeaderNew_GetAll(GL glObj, DbConnect dbconn)
        {
                DataTable dt = new DataTable();

                // glObj is not read; every GLHEADER_NEW row is returned unfiltered.
                string sql = "SELECT * FROM GLHEADER_NEW";
                dbconn.FillTable(sql, dbconn.dbTrans, dt);
            
            return dt;
        }

        #endregion

        #region GetGLTypeOfGLCode

        /// <summary>
        /// Returns one row per matching header with debit and credit account codes, each joined to
        /// GLCODE for its description and GLTYPE. IsSwap and dbconn are taken by ref but never
        /// reassigned here.
        /// </summary>
        public DataTable GetGLTypeOfGLCode(ref bool IsSwap, GL glObj, ref DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string sql= string.Empty;

            if (glObj.CODE == "CHEER" || glObj.CODE == "GB")
            {
                // With IsSwap set, CR_ACCOUNT is returned as GLCODE_DR with GC2's description and
                // type, and DR_ACCOUNT as GLCODE_CR; a header with DR 5000 and CR 2100 comes back
                // as DR 2100, CR 5000.
                if (IsSwap)
                {
                    sql = "SELECT CATEGORY, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE ALLOW_CODE = @PAYCODE";
                }
                else
                {
                    // The trailing columns are constant empty strings, so every row carries
                    // GLCODE, GLCodeDesc, DEBIT_CREDIT, GLTYPE, LINE and LineDesc with no data.
                    sql = "SELECT CATEGORY, DR_ACCOUNT GLCODE_DR, GC1.[DESC] GLCODE_DR_DESC, GC1.GLTYPE GLCODE_DR_GLTYPE, CR_ACCOUNT GLCODE_CR, GC2.[DESC] GLCODE_CR_DESC, GC2.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE ALLOW_CODE = @PAYCODE";
                }
                
            }
            else
            {
                // Same two layouts, but filtered by Category as well as ALLOW_CODE.
                if (IsSwap)
                {
                    sql = "SELECT CATEGORY, CR_ACCOUNT GLCODE_DR, GC2.[DESC] GLCODE_DR_DESC, GC2.GLTYPE GLCODE_DR_GLTYPE, DR_ACCOUNT GLCODE_CR, GC1.[DESC] GLCODE_CR_DESC, GC1.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE CATEGORY =@Category AND ALLOW_CODE = @PAYCODE";
                }
                else
                {
                    sql = "SELECT CATEGORY, DR_ACCOUNT GLCODE_DR, GC1.[DESC] GLCODE_DR_DESC, GC1.GLTYPE GLCODE_DR_GLTYPE, CR_ACCOUNT GLCODE_CR, GC2.[DESC] GLCODE_CR_DESC, GC2.GLTYPE GLCODE_CR_GLTYPE, '' GLCODE, '' [GLCodeDesc], '' DEBIT_CREDIT, '' GLTYPE , '' LINE, '' LineDesc FROM GLHEADER_NEW GHN LEFT JOIN GLCODE GC1 ON GHN.DR_ACCOUNT = GC1.GLCODE LEFT JOIN GLCODE GC2 ON GHN.CR_ACCOUNT = GC2.GLCODE WHERE CATEGORY =@Category AND ALLOW_CODE = @PAYCODE";
                }
            }

            sql = sql.Replace("@", dbconn.ParamSyntax);
            // glObj.PAYCODE, not Allow_Code, is bound to @PAYCODE.
            param = new Dictionary<string, object> {          
				{ dbconn.ParamSyntax + "PAYCODE", glObj.PAYCODE },
				{ dbconn.ParamSyntax + "Category", glObj.Category}
            };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        #endregion

        #region GetAllAllowCodesAndDesc

        /// <summary>
        /// The subquery takes the lowest ID per ALLOW_CODE and the join keeps only that row, so
        /// each code appears once with its first-stored description; e.g. rows ID 5 and 9 for one
        /// code give ID 5's DESCRIPTION.
        /// </summary>
        public DataTable GetAllAllowCodesAndDesc(DbConnect dbconn)
        {
            var dt = new DataTable();
            var sql = "SELECT H.ALLOW_CODE, H.DESCRIPTION FROM GLHEADER_NEW H INNER JOIN (SELECT ALLOW_CODE, MIN(ID) AS ID FROM GLHEADER_NEW GROUP BY ALLOW_CODE) P ON H.ALLOW_CODE = P.ALLOW_CODE AND P.ID = H.ID ORDER BY H.ALLOW_CODE";
            dbconn.FillTable(sql, dbconn.dbTrans, dt);
            return dt;
        }

        #endregion
        #region GetAllAllowCodesAndDesc

        /// <summary>
        /// Same first-row rule, limited to one allowance code; returns no rows when the code is
        /// absent.
        /// </summary>
        public DataTable GetAllAllowCodesAndDesc(DbConnect dbconn, string allowCode)
        {
            var dt = new DataTable();
            var sql = "SELECT H.ALLOW_CODE, H.DESCRIPTION FROM GLHEADER_NEW H INNER JOIN (SELECT ALLOW_CODE, MIN(ID) AS ID FROM GLHEADER_NEW GROUP BY ALLOW_CODE) P ON H.ALLOW_CODE = P.ALLOW_CODE AND P.ID = H.ID WHERE H.ALLOW_CODE = @AllowCode ORDER BY H.ALLOW_CODE";
            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "AllowCode", allowCode}
            };
            // Rewriting after the map is built does not affect the keys, which already carry the
            // prefix.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        #endregion

        /// <summary>
        /// Inserts one header row and returns the ExecuteNonQuery result. The base statement has 16
        /// columns; GLID BS adds debit and credit cost centres and functional area, BMWL adds
        /// ShowAllowDesc, and any other GLID uses the base list.
        /// </summary>
        public bool Insert_GLHeaderNew(GLHeaderNew glHeader, DbConnect dbConn)
        {
            DataTable dt = new DataTable();
            var sql = "INSERT INTO GLHEADER_NEW (CATEGORY, ALLOW_CODE, [DESCRIPTION], DR_ACCOUNT, CR_ACCOUNT, [CHANGES], CREATEDUSERID, CREATEDDATE,DRCtr,CRCtr,DRProfit,CRProfit,DRBreak,DRLineID,CRBreak,CRLineID) " +
                      "VALUES (@Category, @AllowCode, @Description, @DrAccount, @CrAccount, @Changes, @CreatedUserId, @CreatedDate, @DrCtr, @CrCtr, @DrProfit, @CrProfit, @DrBreak, @DrLineId, @CrBreak, @CrLineId)";
            param = new Dictionary<string, object>
            {
                {dbConn.ParamSyntax + "Category", glHeader.Category},
                {dbConn.ParamSyntax + "AllowCode", glHeader.AllowCode},
                {dbConn.ParamSyntax + "Description", glHeader.Description},
                {dbConn.ParamSyntax + "DrAccount", glHeader.DRAccount},
                {dbConn.ParamSyntax + "CrAccount", glHeader.CRAccount},
                {dbConn.ParamSyntax + "Changes", glHeader.Changes},
                {dbConn.ParamSyntax + "CreatedUserId", glHeader.CreatedUserId},
                {dbConn.ParamSyntax + "CreatedDate", glHeader.CreatedDate},
                {dbConn.ParamSyntax + "DrCtr", glHeader.DRCtr},
                {dbConn.ParamSyntax + "CrCtr", glHeader.CRCtr},
                {dbConn.ParamSyntax + "DrProfit", glHeader.DRProfit},
                {dbConn.ParamSyntax + "CrProfit", glHeader.CRProfit},
                {dbConn.ParamSyntax + "DrBreak", glHeader.DRBreak},
                {dbConn.ParamSyntax + "DrLineId", glHeader.DRLineId},
                {dbConn.ParamSyntax + "CrBreak", glHeader.CRBreak},
                {dbConn.ParamSyntax + "CrLineId", glHeader.CRLineId}
            };
            // The SQL string is replaced as a whole and matching entries are appended to the same
            // map, so the column list and parameters must be changed together.
            if (glHeader != null && glHeader.GLID=="BS")
            {
                sql = "INSERT INTO GLHEADER_NEW (CATEGORY, ALLOW_CODE, [DESCRIPTION], DR_ACCOUNT, CR_ACCOUNT, [CHANGES], CREATEDUSERID, CREATEDDATE,DRCtr,CRCtr,DRProfit,CRProfit,DRBreak,DRLineID,CRBreak,CRLineID,DR_COSTCTR,CR_COSTCTR,FUNCTIONAL_AREA) " +
                      "VALUES (@Category, @AllowCode, @Description, @DrAccount, @CrAccount, @Changes, @CreatedUserId, @CreatedDate, @DrCtr, @CrCtr, @DrProfit, @CrProfit, @DrBreak, @DrLineId, @CrBreak, @CrLineId, @DrCostCtr, @CrCostCtr, @FunctionalArea)";
                param.Add(dbConn.ParamSyntax + "DrCostCtr", glHeader.DRCostCentre);
                param.Add(dbConn.ParamSyntax + "CrCostCtr", glHeader.CRCostCentre);
                param.Add(dbConn.ParamSyntax + "FunctionalArea", glHeader.FunctionalArea);
            }
            else if (glHeader != null && glHeader.GLID == "BMWL")
            {
                sql = "INSERT INTO GLHEADER_NEW (CATEGORY, ALLOW_CODE, [DESCRIPTION], DR_ACCOUNT, CR_ACCOUNT, [CHANGES], CREATEDUSERID, CREATEDDATE,DRCtr,CRCtr,DRProfit,CRProfit,DRBreak,DRLineID,CRBreak,CRLineID,ShowAllowDesc) " +
                        "VALUES (@Category, @AllowCode, @Description, @DrAccount, @CrAccount, @Changes, @CreatedUserId, @CreatedDate, @DrCtr, @CrCtr, @DrProfit, @CrProfit, @DrBreak, @DrLineId, @CrBreak, @CrLineId, @ShowAllowDesc)";
                param.Add(dbConn.ParamSyntax + "ShowAllowDesc", glHeader.ShowAllowDesc);
            }
            // The rewrite runs after the GLID branch so the replaced SQL also gets the provider
            // prefix.
            sql = sql.Replace("@", dbConn.ParamSyntax);
            try
            {
                return dbConn.ExecuteNonQuery(sql, true, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns true only when the first matching row's ShowAllowDesc, trimmed, equals 'Y'; 'Y '
        /// counts, while no rows, NULL, 'N' or lowercase 'y' give false.
        /// </summary>
        public bool IsAssignmentSet(GLHeaderNew glHeader, DbConnect dbConn)
        {
            DataTable dt = new DataTable();
            var sql = "  SELECT ShowAllowDesc FROM GLHEADER_NEW WHERE CATEGORY = @Category AND ALLOW_CODE = @AllowCode";
            param = new Dictionary<string, object> {
                    { dbConn.ParamSyntax + "Category", glHeader.Category },
                    { dbConn.ParamSyntax + "AllowCode", glHeader.AllowCode }
                };
            sql = sql.Replace("@", dbConn.ParamSyntax);
            try
            {
                dbConn.FillTable(sql, dbConn.dbTrans, dt, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt != null && dt.Rows.Count > 0 && dt.Rows[0]["ShowAllowDesc"] != DBNull.Value && dt.Rows[0]["ShowAllowDesc"].ToString().Trim() == "Y";
        }
        /// <summary>
        /// Returns category, allowance code, debit account and DR_VENDOR_CODE for the four fixed
        /// allowance codes in the IN list; the method takes no filter.
        /// </summary>
        public DataTable GetGLByAllowaCode(DbConnect dbConn)
        {
            DataTable dt = new DataTable();
            var sql =
                "SELECT CATEGORY, ALLOW_CODE, DR_ACCOUNT,DR_VENDOR_CODE FROM GLHEADER_NEW WHERE ALLOW_CODE IN ('PRVBONU','PRVBONUCPFER','PRVLEAV','PRVLEAVCPFER')";
            try
            {
                dbConn.FillTable(sql, dbConn.dbTrans, dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }
    }
}
