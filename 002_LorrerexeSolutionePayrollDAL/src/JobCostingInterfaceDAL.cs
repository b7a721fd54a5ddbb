/*
 * Manages rows of RPTRX2. GetBlank supplies the table's column layout with no rows. Get and Delete
 * act on one employee's rows for the period and cycle held in a FilterBy. DeleteByID removes a
 * single row and DeleteByPeriod removes a whole period. Insert writes one JobCostingInterface row.
 * Every method writes its SQL with '@' markers and rewrites them to the connection's ParamSyntax,
 * then runs with the connection's dbTrans setting. Each one also turns a non-blank ErrMsg into an
 * exception and clears the shared param field in finally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;
using System.Data.SqlClient;


namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class JobCostingInterfaceDAL
    {
        /// <summary>
        /// Parameter map for the statement being run. Each method that uses it builds a new one and
        /// resets it to null afterwards, so no values leak between calls.
        /// </summary>
        private Dictionary<string, object> param = null;

        public const string tablename = "RPTRX2";

        public JobCostingInterfaceDAL()
        {

        }

        public DataTable GetBlank(DbConnect dbconn)
        {
            DataTable data = new DataTable();
            // The condition is always false, so this returns only the column layout of RPTRX2,
            // with no rows.
            string sql = " SELECT * FROM RPTRX2 WHERE 'A' ='B'";

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, data);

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

        /// <summary>
        /// obj.Period is read for both filters: its Value fills PERIOD and its sCycle fills CYCLE,
        /// alongside obj.EmpNo for EMPCODE.
        /// </summary>
        public DataTable Get(FilterBy obj, DbConnect dbconn)
        {
            DataTable data = new DataTable();
            string sql = " SELECT * FROM RPTRX2 WHERE EMPCODE=@EMPCODE AND PERIOD=@PERIOD AND CYCLE=@CYCLE";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "EMPCODE", obj.EmpNo },
                            {dbconn.ParamSyntax + "PERIOD", obj.Period.Value },
                            {dbconn.ParamSyntax + "CYCLE", obj.Period.sCycle }
                        };

            try
            {
                dbconn.FillTable(sql, dbconn.dbTrans, data, param);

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

        /// <summary>
        /// Removes exactly the rows that Get returns for the same FilterBy, because both use the
        /// same three conditions and the same parameter values.
        /// </summary>
        public void Delete(FilterBy obj, DbConnect dbconn)
        {
            string sql = " DELETE RPTRX2 WHERE EMPCODE=@EMPCODE AND PERIOD=@PERIOD AND CYCLE=@CYCLE";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "EMPCODE", obj.EmpNo },
                            {dbconn.ParamSyntax + "PERIOD", obj.Period.Value },
                            {dbconn.ParamSyntax + "CYCLE", obj.Period.sCycle }
                        };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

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

        }

        /// <summary>
        /// Targets one row by its ID. If no row has that ID, the statement simply affects nothing.
        /// </summary>
        public void DeleteByID(int ID ,DbConnect dbconn)
        {
            string sql = " DELETE RPTRX2 WHERE ID =  @ID ";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "ID", ID }
                        };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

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
        }

        /// <summary>
        /// Unlike Delete, this ignores employee and cycle, so every RPTRX2 row for the period is
        /// removed, across all employees and all cycles.
        /// </summary>
        public void DeleteByPeriod(string period, DbConnect dbconn)
        {
            string sql = " DELETE RPTRX2 WHERE PERIOD = @PERIOD ";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "PERIOD", period }
                        };

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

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
        }

        /// <summary>
        /// Twelve columns and twelve markers are listed. Eleven values come from the dictionary,
        /// and PDATE is added afterwards because its value depends on whether the date was set.
        /// </summary>
        public void Insert(JobCostingInterface obj, DbConnect dbconn)
        {
            // Some marker names differ from their column names, such as ALLOWCODE for
            // ALLW_DED_CODE, SOURCEDOC for SOURCE_DOCUMENT and COSTCTR for COST_CENTRE. The
            // dictionary keys must follow the markers, not the columns. The embedded \r\n breaks
            // only lay out the text.
            string sql = "INSERT INTO RPTRX2\r\n ([EMPCODE] \r\n ,[PERIOD] \r\n ,[CYCLE] \r\n ,[ALLW_DED_CODE] \r\n ,[RATE] \r\n ,[FREQ] \r\n ,[AMOUNT] \r\n ,[SOURCE_DOCUMENT] \r\n ,[PDATE] \r\n ,[COST_CENTRE] \r\n ,[DESCR] \r\n ,[DEPARTMENT]) \r\n VALUES  (@EMPCODE,@PERIOD,@CYCLE,@ALLOWCODE,@RATE,@FREQ,@AMOUNT,@SOURCEDOC,@PDATE,@COSTCTR,@DESCR,@DEPARTMENT)";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>
                        {
                            {dbconn.ParamSyntax + "EMPCODE", obj.EmpCode },
                            {dbconn.ParamSyntax + "PERIOD", obj.Period },
                            {dbconn.ParamSyntax + "CYCLE", obj.Cycle },
                            {dbconn.ParamSyntax + "ALLOWCODE", obj.AllowCode },
                            {dbconn.ParamSyntax + "RATE", obj.Rate },
                            {dbconn.ParamSyntax + "FREQ", obj.Feq },
                            {dbconn.ParamSyntax + "AMOUNT", obj.Amount },
                            {dbconn.ParamSyntax + "SOURCEDOC", obj.SocurceDoc },
                            {dbconn.ParamSyntax + "COSTCTR", obj.CostCenter },
                            {dbconn.ParamSyntax + "DESCR", obj.Descr },
                            {dbconn.ParamSyntax + "DEPARTMENT", obj.Department }
                        };

            // A default PDate is stored as NULL rather than as the minimum DateTime.
            if (obj.PDate == default(DateTime))
                param.Add(dbconn.ParamSyntax + "PDATE", DBNull.Value);
            else
                param.Add(dbconn.ParamSyntax + "PDATE", obj.PDate);
            

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                // A failure that is reported only in ErrMsg is raised here, so callers see it the
                // same way as any other exception.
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
        }
    }
}
