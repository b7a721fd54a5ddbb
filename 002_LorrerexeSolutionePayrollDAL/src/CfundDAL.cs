/*
 * Reads and updates salary-band fund rows, keeping one table for years before 2015 (CFUND) and
 * another from 2015 on (CFUND_NEW). Each method builds its SQL and runs it on the caller's
 * DbConnect inside that connection's current transaction. A non-empty ErrMsg afterwards is turned
 * into an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil.Utility;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class CfundDAL
    {
        public const string tablename = "CFUND";
        public const string table_new = "CFUND_NEW";
        private Dictionary<string, object> param;

        public CfundDAL() { }

        public DataTable LoadAllFund(Cfund fund, DbConnect dbconn) 
        {
            // Convert.ToInt16 of the period's year picks the table: a year of 2014 reads CFUND,
            // and 2015 or any later year reads CFUND_NEW.
            string sql = "SELECT * FROM " + (Convert.ToInt16(fund.Period.Year) >= 2015 ? table_new : tablename);

            DataTable dt = new DataTable();

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt);
                // DbConnect reports failures through ErrMsg instead of throwing, so an empty
                // message means success and any other text is raised as an exception.
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {

                }
                else { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        public void Update(Cfund fund, DbConnect dbconn) 
        {

            string sql = @"
 UPDATE " + (Convert.ToInt16(fund.Period.Year) >= 2015 ? table_new : tablename) + @"
 SET  [FROM_SALARY]=@FROM_SALARY,
	[TO_SALARY]=@TO_SALARY,
	[RATE]=@RATE
 WHERE  [ID] = @ID ";
            // Every "@" becomes the connection's parameter prefix, so the placeholders match the
            // dictionary keys built below with the same prefix.
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "FROM_SALARY", fund.FROM_SALARY}
                        ,{dbconn.ParamSyntax + "TO_SALARY", fund.TO_SALARY }
                        ,{dbconn.ParamSyntax + "RATE", fund.RATE }
                        ,{dbconn.ParamSyntax + "ID", fund.ID }
            };
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {

                }
                else { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The shared param field is cleared after each call, whether the update succeeded
                // or threw.
                param = null;
            }

        }

        public DataTable LoadByID(int ID, string Year, DbConnect dbconn)
        {
            // Year arrives as a string here, so a non-numeric value makes Convert.ToInt16 throw
            // FormatException before any query runs.
            string sql = "SELECT * FROM " + (Convert.ToInt16(Year) >= 2015 ? table_new : tablename) + " WHERE ID=@ID";
            DataTable dt = new DataTable();

            param = new Dictionary<string, object>{
                        {dbconn.ParamSyntax + "ID", ID}
            };
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, ref dt, param);
                if (string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {

                }
                else { throw new Exception(dbconn.ErrMsg.Trim()); }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

       
    }
}
