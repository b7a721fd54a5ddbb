/*
 * Reads and updates the AZS_CRE table, which the code treats as name/value pairs keyed by KEYNAME.
 * Load returns the whole table and Update changes the KEYVALUE of matching names. Both run through
 * the passed DbConnect with its dbTrans and raise a non-empty ErrMsg as an exception.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class AzureStorageDAL
    {
        Dictionary<string, object> param = null;
        public const string tablename = "AZS_CRE";
        public DataTable Load(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // No filter: every row and column of AZS_CRE is returned.
            string q = "SELECT * FROM " + tablename + "";

            try
            {
                dbconn.FillTable(q, dbconn.dbTrans, ref dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                // param is never set in Load; this only keeps the field cleared.
                param = null;
            }
            return dt;
        }
        public void Update(string keyName, string keyValue, DbConnect dbconn)
        {
            // Changes every row with the given KEYNAME. The affected count is not checked, so a
            // name with no row is not reported and no row is added.
            string q = @"Update " + tablename + @"
 Set
[KEYVALUE]=@KEYVALUE
where
[KEYNAME]=@KEYNAME";
            q = q.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>()
{
    { dbconn.ParamSyntax + "KEYVALUE", keyValue },
    { dbconn.ParamSyntax +  "KEYNAME", keyName },
};
            try
            {
                dbconn.ExecuteNonQuery(q, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new System.Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (System.Exception ex)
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
