/*
 * Reads every column of the GL_FinPeriod rows for one calendar year and month. The two integers
 * are written straight into the SQL text, the query runs on the connection's current transaction,
 * and any text left in dbConn.ErrMsg is raised as an exception.
 */
using Lorrerex.DbUtil;
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.eSolution.Class;
namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class GLFinancialPeriodDAL
    {

        Dictionary<string, object> param;
        public const string tablename = "GL_FinPeriod";




        /// <summary>
        /// Returns an empty table when no period matches the year and month.
        /// </summary>
        public DataTable Open_ByLoginYearAndMonth(ref DbConnect dbConn, int year, int month)
        {
            DataTable dataTable = new DataTable();

            string sqlCommand = "SELECT * FROM " + tablename + " WHERE [CALENDAR_YEAR]=" + year.ToString() + " AND [CALENDAR_MONTH]=" + month.ToString();

            try
            {
                dbConn.FillTable(sqlCommand, dbConn.dbTrans, dataTable);
                if (!string.IsNullOrEmpty(dbConn.ErrMsg.Trim()))
                {
                    throw new Exception(dbConn.ErrMsg.Trim());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally { param = null; }
            return dataTable;
        }
    }
}
