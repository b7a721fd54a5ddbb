/*
 * Reads rows of the GTABLE table through a DbConnect supplied by the caller, and writes audit
 * records. Load returns every row for one table name, with a trimmed, upper-cased field
 * description and a code type joined from CATEGORYTABLE. LoadByNo returns one row's table name,
 * field name, type and length, looked up by its NO. Both loaders pass the connection's dbTrans to
 * FillTable and raise any non-blank ErrMsg as an exception. Audit copies an AuditItem onto a new
 * Audit and hands it to AuditDAL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class GlobalTableDAL
    {
        /// <summary>
        /// Holds the parameter map of the query being run. Each loader replaces it, and Load also
        /// sets it back to null afterwards.
        /// </summary>
        Dictionary<string, object> param;
        public const string tablename = "GTABLE";

        public DataTable Load(string TableName, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            // The LEFT JOIN keeps GTABLE rows that have no matching category, and ISNULL turns
            // their missing CODE into an empty CODETYPE. A row that matches several CATEGORYTABLE
            // rows, through CODE_COMPLETE1 or CODE_COMPLETE2, comes back once per match.
            string strSQL = "SELECT NO,RTRIM(UPPER(FIELD_DESC))FIELD_DESC,"
                         + "\r\n GTABLE.ID,ISNULL(CODE,'') AS CODETYPE "
                         + "\r\n FROM GTABLE LEFT JOIN CATEGORYTABLE"
                         + "\r\n ON FIELD_NAME = CODE_COMPLETE1 OR FIELD_NAME = CODE_COMPLETE2"
                         + "\r\n WHERE TABLE_NAME=@TABLE_NAME";
            // The key is prefixed with the connection's ParamSyntax, so it lines up with the
            // placeholder syntax that connection uses.
            param = new Dictionary<string, object> { { (dbconn.ParamSyntax + "TABLE_NAME"), TableName } };

            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                // After the fill, a non-blank ErrMsg is turned into an Exception that carries the
                // trimmed text.
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        public System.Data.DataTable LoadByNo(string No, DbConnect dbconn)
        {
            DataTable dt = new DataTable();
            string strSQL = "SELECT TABLE_NAME,FIELD_NAME,FIELD_TYPE,FIELD_LENGTH FROM GTABLE WHERE [NO] = @NO";
            // Every "@" in the SQL is replaced with ParamSyntax so the placeholder matches the key
            // built below. For example, with ":" the clause reads [NO] = :NO.
            strSQL = strSQL.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object> { { (dbconn.ParamSyntax + "NO"), No } };

            try
            {
                dbconn.FillTable(strSQL, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        public void Audit(BO.AuditItem item, DbConnect dbconn)
        {
            AuditDAL dalAudit = new AuditDAL();
            BO.Audit audit = new BO.Audit();
            try
            {
                audit.Operation = item.Operation;
                audit.Description = item.Description;
                // The timestamp is the local clock at the moment of the call, not a value taken
                // from item.
                audit.TranStamp = DateTime.Now;
                audit.User.UserID = item.UserID;
                audit.Empno = item.Empno;
                audit.Period.Value = item.Period;
                audit.Cycle.Code = item.Cycle;
                audit.Otherdesciption = item.Otherdesciption;
                audit.TableName = item.TableName;
                audit.FieldName = item.FieldName;
                audit.Empno = item.Empno;
                audit.NewValue = item.NewValue;
                audit.OldValue = item.OldValue;

                dalAudit.InsertWithEmpNo(audit, dbconn, false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dalAudit = null;
                item = null;
                audit = null;
            }
        }
    }
}
