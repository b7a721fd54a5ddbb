/*
 * Reads and writes rows of the CASUALALLOWANCE table through a DbConnect, running every statement
 * in the connection's current transaction, dbTrans. Each method writes SQL with '@' placeholders,
 * swaps them for the connection's ParamSyntax, and fills a dictionary whose keys carry the same
 * prefix. After each call it checks dbconn.ErrMsg and turns any non-blank message into an
 * exception. The sql and param fields are instance state, so concurrent calls on one instance
 * would overwrite each other's statement and parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using System.Data.SqlClient;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class CasualAllowanceDAL
    {
        public const string tablename = "CASUALALLOWANCE";
        /// <summary>
        /// Set per call and cleared to null in each finally block, so no parameter set outlives the
        /// call that built it.
        /// </summary>
        Dictionary<string, object> param;
        string sql = "";

        public CasualAllowanceDAL()
        {
        }

        public DataTable LoadData(DbConnect dbconn)
        {
            DataTable ret = new DataTable();
            sql = "SELECT * FROM CASUALALLOWANCE";

            try
            {
                // The rows come back through ret. Errors are read from dbconn.ErrMsg afterwards,
                // so a blank ErrMsg counts as success.
                dbconn.FillTable(sql, dbconn.dbTrans, ref ret);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e) { throw e; }
            finally { param = null; }
            return ret;
        }

        public void Insert(BO.CasualAllowance callow, DbConnect dbconn)
        {
            sql = " INSERT INTO CASUALALLOWANCE\r\n ([ALLOW1]\r\n ,[ALLOW2]\r\n ,[ALLOW3]\r\n ,[ALLOW4]\r\n ,[ALLOW5]\r\n ,[BORNED_BY_EMP],[CPF_DEDUCT])\r\n VALUES\r\n (@ALLOW1,\r\n @ALLOW2,\r\n @ALLOW3,\r\n @ALLOW4,\r\n @ALLOW5,\r\n @BORNED_BY_EMP,@CPF_DEDUCT)";
            // For example, if ParamSyntax is ":", then "@ALLOW1" becomes ":ALLOW1", matching the
            // dictionary key ":ALLOW1". Every '@' in the text is replaced.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            // ID is not among the inserted columns.
            param = new Dictionary<string, object>() {
                 {dbconn.ParamSyntax + "ALLOW1", callow.Allow1},
                 {dbconn.ParamSyntax + "ALLOW2", callow.Allow2},
                 {dbconn.ParamSyntax + "ALLOW3", callow.Allow3},
                 {dbconn.ParamSyntax + "ALLOW4", callow.Allow4},
                 {dbconn.ParamSyntax + "ALLOW5", callow.Allow5},
                 {dbconn.ParamSyntax + "BORNED_BY_EMP", callow.Borned_By_Emp},
                 {dbconn.ParamSyntax + "CPF_DEDUCT", callow.Cpf_deduct},
        };
            try { 
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e) { throw e; }
            finally { param = null; }
        }

        /// <summary>
        /// Runs two statements in the same dbTrans. If the second one fails, the first update is
        /// not undone here.
        /// </summary>
        public void Update(BO.CasualAllowance obj, DbConnect dbconn)
        {
            sql = " UPDATE CASUALALLOWANCE\r\n" +
                " SET [ALLOW1] =  @ALLOW1, \r\n" +
                " [ALLOW2] =  @ALLOW2, \r\n" +
                " [ALLOW3] = @ALLOW3, \r\n" +
                " [ALLOW4] = @ALLOW4, \r\n" +
                " [ALLOW5] = @ALLOW5, \r\n" +
                " [BORNED_BY_EMP] = @BORNED_BY_EMP, \r\n" +
                " [CPF_DEDUCT] =@CPF_DEDUCT \r\n" +
                " WHERE ID = @ID ";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                 {dbconn.ParamSyntax + "ALLOW1", obj.Allow1},
                 {dbconn.ParamSyntax + "ALLOW2", obj.Allow2},
                 {dbconn.ParamSyntax + "ALLOW3", obj.Allow3},
                 {dbconn.ParamSyntax + "ALLOW4", obj.Allow4},
                 {dbconn.ParamSyntax + "ALLOW5", obj.Allow5},
                 {dbconn.ParamSyntax + "BORNED_BY_EMP", obj.Borned_By_Emp},
                 {dbconn.ParamSyntax + "CPF_DEDUCT", obj.Cpf_deduct},
                 {dbconn.ParamSyntax + "ID", obj.ID},
            };
            try {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

                // LUMP_EE_ER is written only when INFORMATION_SCHEMA shows the column exists. The
                // update goes through sp_executesql so that the batch still compiles when the
                // column is absent. This text is not passed through Replace, so its @LUMP_EE_ER
                // and @ID match the dictionary keys when ParamSyntax is "@".
                sql = "IF EXISTS \r\n ( \r\n     SELECT * \r\n     FROM INFORMATION_SCHEMA.COLUMNS \r\n     WHERE table_name = 'CASUALALLOWANCE' \r\n     AND column_name = 'LUMP_EE_ER' \r\n ) \r\n BEGIN \r\n EXEC sp_executesql N'UPDATE CASUALALLOWANCE SET LUMP_EE_ER = @P_LUMP WHERE ID = @P_ID', N'@P_LUMP NVARCHAR(MAX), @P_ID NVARCHAR(50)', @P_LUMP = @LUMP_EE_ER, @P_ID = @ID \r\n END ";
                // Both values are sent as strings to fit the NVARCHAR parameters declared above.
                // Appending "" turns a null LumEeAndEr into an empty string.
                param = new Dictionary<string, object>() {
                     {dbconn.ParamSyntax + "LUMP_EE_ER", obj.LumEeAndEr + ""},
                     {dbconn.ParamSyntax + "ID", obj.ID.ToString()},
                };

                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());

            }
            catch (Exception e) { throw e; }
            finally { param = null; }
        }

        public void Delete(BO.CasualAllowance obj, DbConnect dbconn)
        {
            // This local sql hides the field, so Delete leaves the shared sql field unchanged.
            string sql = "DELETE FROM CASUALALLOWANCE\r\n" +
                         "WHERE\r\n" +
                         "[ID] = @ID";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
                 {dbconn.ParamSyntax + "ID", obj.ID}
            };
            try { 
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                    throw new Exception(dbconn.ErrMsg.Trim());
            }
            catch (Exception e) { throw e; }
            finally { param = null; }
        }
    }
}
