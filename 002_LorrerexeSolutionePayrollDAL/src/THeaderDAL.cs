/*
 * Manages THeader rows, which are the parent of TCondition and TDetail rows through THID. Insert
 * and UpdatebyID take a country string. When it is exactly "SINGAPORE", they add
 * IsDisabledFileExport to the SQL and its value to the parameters; for any other value that column
 * is left out of the statement. Statements run on dbconn.dbTrans with @ replaced by ParamSyntax,
 * and a non-blank ErrMsg is rethrown as an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class THeaderDAL
    {
        private Dictionary<string, object> param;
        public const string tablename = "THeader";
        public THeaderDAL() { }

        public void Insert(THeader theader, DbConnect dbconn, string country)
        {
            // The string comparison is ordinal and case-sensitive, so 'Singapore' gets the shorter
            // statement. The column list and the VALUES list are switched by the same test, so
            // they stay in step with each other.
            string strSql = "INSERT INTO THeader (THName,THTable" + (country == "SINGAPORE" ? ",IsDisabledFileExport" : "") + ") VALUES (@THName,@THTable" + (country == "SINGAPORE" ? ",@IsDisabledFileExport" : "") + ")";
            strSql += " Select SCOPE_IDENTITY();";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "THName", theader.THName }, { dbconn.ParamSyntax + "THTable", theader.THTable } };
            // The parameter is added only under the same test that put its marker into the SQL, so
            // the parameter set always matches the statement.
            if (country == "SINGAPORE") param[dbconn.ParamSyntax + "IsDisabledFileExport"] = theader.IsDisabledFileExport;
            int ID = 0;
            try
            {
                dbconn.ExecuteScalar(strSql, dbconn.dbTrans, ref ID, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
                // Written back only after the ErrMsg check passes, so the object keeps its old
                // THID when the insert fails.
                theader.THID = ID;
            }
            catch (Exception xcp) { throw xcp; }
            finally { param = null; }
        }

        public void UpdatebyID(THeader theader, DbConnect dbconn, string country)
        {
            // The same country test adds the column to the SET list here. For other countries the
            // stored IsDisabledFileExport value is left unchanged.
            string strSql = "Update THeader Set THName=@THName,THTable=@THTable" + (country == "SINGAPORE" ? ",IsDisabledFileExport=@IsDisabledFileExport " : "") + " where THID=@THID";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "THID", theader.THID }, { dbconn.ParamSyntax + "THName", theader.THName }, { dbconn.ParamSyntax + "THTable", theader.THTable } };
            if (country == "SINGAPORE") param[dbconn.ParamSyntax + "IsDisabledFileExport"] = theader.IsDisabledFileExport;
            try
            {
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception xcp) { throw xcp; }
            finally { param = null; }
        }

        public void DeletebyID(THeader theader, DbConnect dbconn)
        {
            // Deletes only the header row. Conditions and details with this THID are not touched
            // here; their DALs' DeletebyTheaderID methods remove them.
            string strSql = "Delete From THeader WHERE THID=@THID";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "THID", theader.THID } };
            try
            {
                dbconn.ExecuteNonQuery(strSql, dbconn.dbTrans, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception xcp) { throw xcp; }
            finally { param = null; }
        }

        public DataTable Load(DbConnect dbconn)
        {
            DataTable _dt = new DataTable();
            // Returns all headers sorted by THName. It takes no parameters, so param is left as it
            // is.
            string strSql = "Select * From THeader ORDER BY THName";
            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, _dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception xcp) { throw xcp; }
            finally { }
            return _dt;
        }

        public DataTable LoadbyID(THeader theader, DbConnect dbconn)
        {
            DataTable _dt = new DataTable();

            string strSql = "Select * From THeader where THID=@THID";
            strSql = strSql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() { { dbconn.ParamSyntax + "THID", theader.THID } };
            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, _dt, param);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception xcp) { throw xcp; }
            finally { param = null; }
            return _dt;
        }

        public DataTable LoadtTableName(DbConnect dbconn)
        {
            DataTable _dt = new DataTable();
            // Lists each distinct THTable value once, under the column name TABLE_NAME.
            string strSql = "SELECT DISTINCT(THTABLE)TABLE_NAME FROM THeader";
            try
            {
                dbconn.FillTable(strSql, dbconn.dbTrans, _dt);
                if (!String.IsNullOrEmpty(dbconn.ErrMsg.Trim())) { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception xcp) { throw xcp; }
            finally { }
            return _dt;
        }
    }
}
