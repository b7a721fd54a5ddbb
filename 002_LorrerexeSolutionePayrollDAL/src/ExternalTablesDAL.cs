/*
 * Reads from tables outside the payroll's own ones. GetGpAmount sums GP_AMT in PM_MEM_PURCH_V for
 * one national ID over a date range, and LoadDataByExternalTable returns every row of a table
 * named by the caller. Both methods run with the connection's dbTrans setting and rethrow any
 * error that DbConnect reports through ErrMsg.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Data.SqlClient;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class ExternalTablesDAL
    {
        private Dictionary<string, object> param = null;

        public const string tablePurchased = "PM_MEM_PURCH_V";

        public ExternalTablesDAL() { }

        public double GetGpAmount(string IC, DateTime FromDate, DateTime ToDate, DbConnect dbconn)
        {
            double soldetraAmt = 0;
            // BETWEEN includes both ends, so rows whose BGN_DT equals FromDate or ToDate are added
            // to the sum.
            string sql = "SELECT SUM(GP_AMT)GP_AMT FROM PM_MEM_PURCH_V WHERE NATIONAL_ID = @IC AND BGN_DT BETWEEN @FROMDATE AND @TODATE ";

            param = new Dictionary<string, object>
            {
                {dbconn.ParamSyntax + "IC", IC },
                {dbconn.ParamSyntax + "FROMDATE", FromDate },
                {dbconn.ParamSyntax + "TODATE", ToDate }
            };

            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {

                // The scalar result is written back through ref into soldetraAmt, which starts at
                // 0 before the call.
                dbconn.ExecuteScalar(sql, dbconn.dbTrans, ref soldetraAmt, param);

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

            return soldetraAmt;
        }

        //GET SPECIFIED TABLE
        public DataTable LoadDataByExternalTable(string InterfaceTableName, DbConnect dbconn)
        {
            DataTable data = new DataTable();
            // The name is spliced into the SQL text rather than passed as a parameter, so it is
            // limited to letters, digits, underscore, dot and square brackets. For example,
            // dbo.[MY_TABLE] passes, while a name containing a space or a semicolon throws. The
            // check runs only for a non-empty name.
            if (!string.IsNullOrEmpty(InterfaceTableName) && !Regex.IsMatch(InterfaceTableName, @"^[A-Za-z0-9_.\[\]]+$"))
                throw new ArgumentException("Invalid table name.", "InterfaceTableName");
            string sql = "SELECT * FROM " + InterfaceTableName;

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref data);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }

            catch (Exception e)
            {
                throw e;
            }

            finally
            {
                param = null;
            }

            return data;
        }

    }
}
