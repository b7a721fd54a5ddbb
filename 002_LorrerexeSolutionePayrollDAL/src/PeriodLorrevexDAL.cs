/*
 * Manages LORREVEX_PERIOD rows, each holding a PERIOD and CYCLE for an employee type. The read
 * method turns multi-character employee type codes into "S" or "H" before querying, but
 * DeleteByEmpType and Insert use EmpType exactly as passed. Rows must therefore be written under
 * the single-letter code for the read to find them. Each method sets the shared param field, runs
 * through DbConnect within dbconn.dbTrans, raises a non-empty ErrMsg and clears param.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using System.Data;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class PeriodLorrevexDAL
    {
        Dictionary<string, object> param;
        public const string tablename = "LORREVEX_PERIOD";

        public PeriodLorrevexDAL() { }

        public DataTable GetPeriodLorrevexByEmpType(string EmpType, DbConnect dbconn)
        {
            // Codes longer than one character collapse: "SAEE", "SATM" and "SAGA" become "S", and
            // any other, such as "HRLY", becomes "H". One-character codes pass unchanged, and
            // EmpType must not be null. Length is measured before Trim, so "S " with a trailing
            // space has length 2 and becomes "H".
            if (EmpType.Length > 1)
            {
                if (EmpType == "SAEE" || EmpType == "SATM" || EmpType == "SAGA")
                    EmpType = "S";
                else
                    EmpType = "H";
            }
            DataTable dt = new DataTable();
            param = new Dictionary<string, object>{
				{dbconn.ParamSyntax+"EMPTYPE",EmpType.Trim()}
			};
            string select = @"SELECT * FROM LORREVEX_PERIOD WHERE EMPTYPE=@EMPTYPE";
            try
            {
                dbconn.FillTable(select, dbconn.dbTrans, dt, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                param = null;
            }
            return dt;
        }

        /// <summary>
        /// Removes every row for the given type exactly as passed, with no code conversion. It
        /// returns 0 whenever it returns normally, since failures leave by exception.
        /// </summary>
        public int DeleteByEmpType(string EmpType, DbConnect dbconn)
        {
            int ok = 0;

            string delete = @"DELETE FROM LORREVEX_PERIOD WHERE EMPTYPE=@EMPTYPE";
            delete = delete.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>() {
				{dbconn.ParamSyntax+"EMPTYPE",EmpType}
		};
            try
            {
                dbconn.ExecuteNonQuery(delete, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception err)
            {
                ok = 1;
                throw err;
            }
            finally
            {
                param = null;
            }
            return ok;
        }

        /// <summary>
        /// Adds one row and does not check for or replace an existing row with the same values.
        /// </summary>
        public void Insert(string Period, string Cycle, string EmpType, DbConnect dbconn)
        {
            string insert = @"INSERT INTO LORREVEX_PERIOD (PERIOD,CYCLE,EMPTYPE) 
 Values 
(@PERIOD,@CYCLE,@EMPTYPE)";
            
            insert = insert.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>(){
				{dbconn.ParamSyntax+"PERIOD",Period},
				{dbconn.ParamSyntax+"CYCLE",Cycle},
				{dbconn.ParamSyntax+"EMPTYPE",EmpType}
			};
            
            try
            {
                dbconn.ExecuteNonQuery(insert, dbconn.dbTrans, param);
                if (!string.IsNullOrEmpty(dbconn.ErrMsg.Trim()))
                {
                    throw new Exception(dbconn.ErrMsg.Trim());
                }
            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                param = null;
            }
        }
    }
}
