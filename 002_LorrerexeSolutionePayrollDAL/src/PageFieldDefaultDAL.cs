/*
 * Stores and reads one JSON blob of default field values per employee and page in
 * PAGE_FIELD_DEFAULT, with EMPCODE plus PAGE acting as the row key for update and lookup. Each
 * method writes its SQL with "@" placeholders and rewrites them to the connection's ParamSyntax.
 * It fills the shared param field with matching names, runs the statement through DbConnect, turns
 * a non-empty ErrMsg into an exception and clears param in finally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class PageFieldDefaultDAL
    {

        private Dictionary<string, object> param;
        public const string tablename = "PAGE_FIELD_DEFAULT";

        public PageFieldDefaultDAL() { }

        public void insert(PageFieldDefault pageFieldDefault, DbConnect dbconn)
        {
            string sql = @"INSERT INTO PAGE_FIELD_DEFAULT
(
[EMPCODE],
[PAGE],
[JSON_FIELD_VALUE])
Values(
@EMPCODE,
@PAGE,
@JSON_FIELD_VALUE
)";
            // Both the SQL text and the dictionary keys use ParamSyntax, so with a prefix of ":"
            // the placeholder "@PAGE" becomes ":PAGE" and is bound from the key ":PAGE". Every "@"
            // in the text is replaced, so the SQL must contain no other "@".
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
						{dbconn.ParamSyntax+"EMPCODE",pageFieldDefault.EMPCODE},
						{dbconn.ParamSyntax+"PAGE",pageFieldDefault.PAGE},
						{dbconn.ParamSyntax+"JSON_FIELD_VALUE",pageFieldDefault.JSON_FIELD_VALUE}
				};
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                // A failure reported through ErrMsg is raised here as an exception, and a message
                // of only whitespace counts as no error.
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



        public void update(PageFieldDefault pageFieldDefault, DbConnect dbconn)
        {
            // Only JSON_FIELD_VALUE changes, and EMPCODE and PAGE only select the row. An update
            // that matches no row is not treated as an error.
            string sql = @"Update PAGE_FIELD_DEFAULT
 Set 
[JSON_FIELD_VALUE]=@JSON_FIELD_VALUE
where
[EMPCODE]=@EMPCODE
and
[PAGE]=@PAGE";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
																			{dbconn.ParamSyntax+"EMPCODE",pageFieldDefault.EMPCODE},
						{dbconn.ParamSyntax+"PAGE",pageFieldDefault.PAGE},
						{dbconn.ParamSyntax+"JSON_FIELD_VALUE",pageFieldDefault.JSON_FIELD_VALUE}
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

        public DataTable LoadByEmployeeAndPage(PageFieldDefault pageFieldDefault, DbConnect dbconn)
        {
            DataTable t = new DataTable();

            // TOP 1 caps the result at one row even if several rows share the same EMPCODE and
            // PAGE. An empty table means no defaults are stored for that pair, and only the two
            // key properties of pageFieldDefault are read.
            string select = @"select top 1 
EMPCODE,PAGE,JSON_FIELD_VALUE 
 from PAGE_FIELD_DEFAULT
where
[EMPCODE]=@EMPCODE
and
[PAGE]=@PAGE";


            select = select.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
				{dbconn.ParamSyntax+"EMPCODE",pageFieldDefault.EMPCODE},
				{dbconn.ParamSyntax+"PAGE",pageFieldDefault.PAGE}
		};
            try
            {
                dbconn.FillTable(select, dbconn.dbTrans, ref t, param);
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

            return t;
        }

    }
}
