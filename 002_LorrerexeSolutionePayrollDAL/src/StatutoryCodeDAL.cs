using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for STATUTORY_CODES, the statutory item codes (CPF, EPF, SOCSO, ...) of each
    /// country (COUNTRY holds the country name, e.g. SINGAPORE) with their descriptions.
    /// </summary>
    public class StatutoryCodeDAL
    {
        public const string tablename = "STATUTORY_CODES";
        public StatutoryCodeDAL() { }

        public DataTable LoadbyCountry(Country country, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ID, CODE, DESCRIPTION, COUNTRY, CODEDESC FROM STATUTORY_CODES WHERE COUNTRY = @COUNTRY ORDER BY CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "COUNTRY", country.Name}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable LoadSingle(StatutoryCode obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ID, CODE, DESCRIPTION, COUNTRY FROM STATUTORY_CODES WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ID", obj.ID}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public DataTable LoadCodeandDescriptionbyCodeandCountry(StatutoryCode obj, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT CODE, DESCRIPTION FROM STATUTORY_CODES WHERE CODE = @CODE AND COUNTRY = @COUNTRY";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "CODE", obj.Code}
                        ,{dbconn.ParamSyntax + "COUNTRY", obj.Country.Name}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// How many codes of the country already carry obj.Code.
        /// </summary>
        public int CodeCount(StatutoryCode obj, DbConnect dbconn)
        {
            int count = 0;
            string strSQL = "SELECT COUNT(*) FROM STATUTORY_CODES WHERE CODE = @CODE AND COUNTRY = @COUNTRY";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "CODE", obj.Code}
                        ,{dbconn.ParamSyntax + "COUNTRY", obj.Country.Name}
            };
            dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref count, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return count;
        }

        /// <summary>
        /// How many statutory codes the country has.
        /// </summary>
        public int CountryCount(Country country, DbConnect dbconn)
        {
            int count = 0;
            string strSQL = "SELECT COUNT(*) FROM STATUTORY_CODES WHERE COUNTRY = @COUNTRY";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "COUNTRY", country.Name}
            };
            dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref count, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return count;
        }

        public void Insert(StatutoryCode obj, DbConnect dbconn)
        {
            string strSQL = "INSERT INTO STATUTORY_CODES (CODE, DESCRIPTION, COUNTRY) VALUES (@CODE, @DESCRIPTION, @COUNTRY)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "CODE", obj.Code}
                        ,{dbconn.ParamSyntax + "DESCRIPTION", obj.Description}
                        ,{dbconn.ParamSyntax + "COUNTRY", obj.Country.Name}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void Update(StatutoryCode obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE STATUTORY_CODES SET CODE = @CODE, DESCRIPTION = @DESCRIPTION, COUNTRY = @COUNTRY WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "CODE", obj.Code}
                        ,{dbconn.ParamSyntax + "DESCRIPTION", obj.Description}
                        ,{dbconn.ParamSyntax + "COUNTRY", obj.Country.Name}
                        ,{dbconn.ParamSyntax + "ID", obj.ID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        /// <summary>
        /// Sets the description of the country's code obj.Code.
        /// </summary>
        public void UpdateCodeDesc(StatutoryCode obj, DbConnect dbconn)
        {
            string strSQL = "UPDATE STATUTORY_CODES SET DESCRIPTION = @DESCRIPTION WHERE CODE = @CODE AND COUNTRY = @COUNTRY";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "DESCRIPTION", obj.Description}
                        ,{dbconn.ParamSyntax + "CODE", obj.Code}
                        ,{dbconn.ParamSyntax + "COUNTRY", obj.Country.Name}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }

        public void Delete(StatutoryCode obj, DbConnect dbconn)
        {
            string strSQL = "DELETE FROM STATUTORY_CODES WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ID", obj.ID}
            };
            dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
        }
    }
}
