/*
 * Reads and writes CurrentVersion on Patch rows that are enabled and whose CompanyToken equals
 * patch.License, using the same placeholder rewrite, ErrMsg check and param clearing as
 * LeaveBenefitSchemeDAL.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class PatchDAL
    {
        /// <summary>
        /// Parameters of the running statement, set to null in finally after each call.
        /// </summary>
        private Dictionary<string, object> param;
        public const string tablename = "Patch";
        /// <summary>
        /// i starts as an empty string before ExecuteScalar fills it with CurrentVersion from the
        /// matching enabled row.
        /// </summary>
        public string LoadVersionByToken(Patch patch, DbConnect dbconn)
        {
            string i = "";
            string sql = @"SELECT
CurrentVersion
FROM Patch
WHERE
CompanyToken=@CompanyToken
and
Enabled='True'";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
                {
                     { dbconn.ParamSyntax + "CompanyToken", patch.License},                     
                };
            try
            {
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref i, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return i;
        }

        /// <summary>
        /// Sets CurrentVersion and stamps lastupdatedate with the database server's getdate() on
        /// every enabled row for the token, not just one.
        /// </summary>
        public void Update(Patch patch, DbConnect dbconn)
        {
            string sql = @"Update Patch
 Set
[CurrentVersion]=@CurrentVersion,lastupdatedate=getdate()
WHERE
CompanyToken=@CompanyToken
and
Enabled='True'";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
                {
                     { dbconn.ParamSyntax + "CurrentVersion", patch.CurrentVersion},
                     { dbconn.ParamSyntax + "CompanyToken", patch.License},  
                };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
        }
    }
}
