using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    /// <summary>
    /// Data access for COMPANY_CODE_MAPPING: each TS company code (CODE) with its SAP company and
    /// office codes, for the GL interface.
    /// </summary>
    public class CompanyCodeMappingDAL
    {
        public const string tablename = "COMPANY_CODE_MAPPING";
        public CompanyCodeMappingDAL() { }

        public DataTable Open(DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ID, CODE, SAP_COMPANY_CODE, SAP_OFFICE_CODE FROM COMPANY_CODE_MAPPING ORDER BY CODE";
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        /// <summary>
        /// The mappings that match every non-empty code of the condition.
        /// </summary>
        public DataTable Open(DbConnect dbconn, CompanyCodeMapping condition)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT ID, CODE, SAP_COMPANY_CODE, SAP_OFFICE_CODE FROM COMPANY_CODE_MAPPING " +
                " WHERE (@CODE = '' OR CODE = @CODE) AND (@SAP_COMPANY_CODE = '' OR SAP_COMPANY_CODE = @SAP_COMPANY_CODE) " +
                " AND (@SAP_OFFICE_CODE = '' OR SAP_OFFICE_CODE = @SAP_OFFICE_CODE) ORDER BY CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "CODE", condition.Code ?? string.Empty}
                        ,{dbconn.ParamSyntax + "SAP_COMPANY_CODE", condition.SAPCompanyCode ?? string.Empty}
                        ,{dbconn.ParamSyntax + "SAP_OFFICE_CODE", condition.SAPOfficeCode ?? string.Empty}
            };
            dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return dt;
        }

        public Boolean IsTsCompanyCodeExist(DbConnect dbconn, string Code)
        {
            int count = 0;
            string strSQL = "SELECT COUNT(*) FROM COMPANY_CODE_MAPPING WHERE CODE = @CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "CODE", Code}
            };
            dbconn.ExecuteScalar(strSQL, dbconn.dbTrans, ref count, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return count > 0;
        }

        public Boolean Insert(DbConnect dbconn, CompanyCodeMapping obj)
        {
            string strSQL = "INSERT INTO COMPANY_CODE_MAPPING (CODE, SAP_COMPANY_CODE, SAP_OFFICE_CODE) VALUES (@CODE, @SAP_COMPANY_CODE, @SAP_OFFICE_CODE)";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "CODE", obj.Code}
                        ,{dbconn.ParamSyntax + "SAP_COMPANY_CODE", obj.SAPCompanyCode}
                        ,{dbconn.ParamSyntax + "SAP_OFFICE_CODE", obj.SAPOfficeCode}
            };
            bool result = dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return result;
        }

        public Boolean Update(DbConnect dbconn, CompanyCodeMapping obj)
        {
            string strSQL = "UPDATE COMPANY_CODE_MAPPING SET SAP_COMPANY_CODE = @SAP_COMPANY_CODE, SAP_OFFICE_CODE = @SAP_OFFICE_CODE WHERE CODE = @CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "CODE", obj.Code}
                        ,{dbconn.ParamSyntax + "SAP_COMPANY_CODE", obj.SAPCompanyCode}
                        ,{dbconn.ParamSyntax + "SAP_OFFICE_CODE", obj.SAPOfficeCode}
            };
            bool result = dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return result;
        }

        public Boolean Delete(DbConnect dbconn, string Code)
        {
            string strSQL = "DELETE FROM COMPANY_CODE_MAPPING WHERE CODE = @CODE";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "CODE", Code}
            };
            bool result = dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return result;
        }

        public Boolean Delete(DbConnect dbconn, int ID)
        {
            string strSQL = "DELETE FROM COMPANY_CODE_MAPPING WHERE ID = @ID";
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            Dictionary<string, object> param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ID", ID}
            };
            bool result = dbconn.ExecuteNonQuery(strSQL, dbconn.dbTrans, param);
            if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            return result;
        }
    }
}
