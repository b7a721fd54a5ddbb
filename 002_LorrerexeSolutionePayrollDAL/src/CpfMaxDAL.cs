/*
 * Reads, inserts and updates rows of the CPFMAX table, keyed by employee code and year, through a
 * DbConnect supplied by the caller and its current transaction (dbTrans). Each method writes SQL
 * with "@" placeholders and swaps them for the connection's ParamSyntax. It builds a matching
 * parameter dictionary in the shared param field and turns any nonblank DbConnect.ErrMsg into an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class CpfMaxDAL
    {
        public static string tablename = "CPFMAX".ToString();
        /// <summary>
        /// Holds the parameters of the call in progress only. Each method assigns a new dictionary
        /// and sets it back to null in its finally block, so nothing carries over from one call to
        /// the next.
        /// </summary>
        Dictionary<string, Object> param;

        public CpfMaxDAL()
        {
        }

        /// <summary>
        /// Load CPF MAX by EMP NO
        /// </summary>
        public DataTable LoadCpfMaxByempNoAndYear(string EmpNo, int Year,DbConnect dbconn)
        {
            string sql = "SELECT * FROM " + tablename + " WHERE EMPCODE = @EMPCODE AND YEAR = @YEAR;";
            // Replaces every "@" so the placeholders match the dictionary keys built with the same
            // prefix. If ParamSyntax were ":", "@YEAR" would become ":YEAR".
            sql=sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
            { 
                {dbconn.ParamSyntax+"EMPCODE",EmpNo},{dbconn.ParamSyntax+"YEAR",Year}
            };

            DataTable dt = new DataTable();

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, dt, param);
                // DbConnect reports failures through ErrMsg, so a nonblank message after the call
                // is raised as an exception and no table is returned.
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

            return dt;
        }


        public void Insert(CPFMax obj, DbConnect dbconn)
        {
            string sql = "INSERT INTO " + tablename
                                             + "(EMPCODE,YEAR,EMP_NAME,OWWAGE,AWWAGE,CPFMAX) "
                                             + " VALUES (@EMPCODE,@YEAR,@EMP_NAME,@OWWAGE,@AWWAGE,@CPFMAX)";

            sql = sql.Replace("@", dbconn.ParamSyntax);
            // YEAR is the first four characters of PERIOD, passed as a string, so "202403" gives
            // "2024". A PERIOD shorter than four characters makes Substring throw before any SQL
            // runs.
            param = new Dictionary<string, object>()
			{		
					{dbconn.ParamSyntax+"EMPCODE",obj.EMP_NO}
					,{dbconn.ParamSyntax+"YEAR",obj.PERIOD.Substring(0,4)}
					,{dbconn.ParamSyntax+"EMP_NAME",obj.EMP_NAME}
					,{dbconn.ParamSyntax+"OWWAGE",obj.CPFOWWAGE}
					,{dbconn.ParamSyntax+"AWWAGE",obj.CPFAWWAGE}
					,{dbconn.ParamSyntax+"CPFMAX",obj.CPFMAX}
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

        public void Update(CPFMax obj, DbConnect dbconn)
        {
            // Only the two wage columns change, and EMP_NAME and CPFMAX keep their inserted
            // values. Rows are matched on the same code and four-character PERIOD prefix that
            // Insert wrote.
            string sql = "UPDATE " + tablename
                        + " SET OWWAGE=@OWWAGE,AWWAGE=@AWWAGE WHERE EMPCODE=@EMPCODE AND YEAR=@YEAR";
            sql=sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>()
			{	
					{dbconn.ParamSyntax+"OWWAGE",obj.CPFOWWAGE}
					,{dbconn.ParamSyntax+"AWWAGE",obj.CPFAWWAGE}
					,{dbconn.ParamSyntax+"EMPCODE",obj.EMP_NO}
					,{dbconn.ParamSyntax+"YEAR",obj.PERIOD.Substring(0,4)}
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
    }
}
