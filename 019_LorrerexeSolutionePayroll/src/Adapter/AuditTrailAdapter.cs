using System;
using System.Linq;
using System.Web;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// Writes a single AuditTrailItem row, building the INSERT from the item's mapped columns.
    /// </summary>
    public class AuditTrailAdapter
    {
        #region Constructor

        public AuditTrailAdapter() { }

        #endregion

        #region Public Method

        public static bool Insert(AuditTrailItem item, DbConnect dbConn)
        {
            bool result = false;

            //Align String Builder's Environment Attributes before processing Sql String
            CustomSqlBuilder<AuditTrailItem> builder = new CustomSqlBuilder<AuditTrailItem>();
            builder.TableName = ObjectModelCollectionHelper.GetTableName(typeof(AuditTrailItem));

            // An item with no mapped columns is not written and returns false, not an exception.
            var columns = ObjectModelCollectionHelper.GetColumns<AuditTrailItem>(item);

            if (columns != null && columns.Count() > 0)
                builder.Insert(columns, item);
            else
                return false;
			

            //=============Take Note - String Builder will always identify variable syntax using @ char
			//Before string build, Need to identify DBMS type and use assigned DBMS variable syntax  

            string exectSql = builder.Sql;
            // The builder always writes parameters with "@", so they are switched to the
            // connection's own parameter prefix before running. Any literal "@" in the SQL text is
            // changed as well.
            exectSql = exectSql.Replace("@", dbConn.ParamSyntax);


            try
            {
                object keyValue = null;
                result = dbConn.ExecuteNonQuery(exectSql, true, ref keyValue, builder.sqlParameters);
                // ExecuteNonQuery reports some failures only through ErrMsg, so a non-blank ErrMsg
                // is turned into an exception for the caller.
                if (!String.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }

                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }


}
