/*
 * Inserts, updates, deletes and reads rows of LV_PROMOTE, each linking an employee code to a leave
 * scheme with an effective date and an FK_LV value. Every method writes SQL with @ placeholders
 * and replaces each '@' with dbconn.ParamSyntax. It builds dictionary keys with that same prefix
 * and runs on dbconn.dbTrans. A non-empty trimmed dbconn.ErrMsg after the call is raised as an
 * Exception. The param field is shared by all methods and is reset to null in each finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.DAL
{
    public class LeavePromoteDAL
    {
        /// <summary>
        /// Holds the current call's parameters; each method replaces it on entry and clears it on
        /// exit.
        /// </summary>
        Dictionary<string, object> param;
        public const string tablename = "LV_PROMOTE";

        public LeavePromoteDAL()
        {
        }


        /// <summary>
        /// Adds one row per call. A LV_EFF_DATE of DateTime.MinValue means no date and is stored as
        /// NULL.
        /// </summary>
        public void Insert(LeaveBenefitScheme obj, DbConnect dbconn)
        {
            String sql = @"INSERT INTO LV_PROMOTE
(
[EMPCODE],
[LEAVE_SCHEME],
[EFFECTIVE_DATE],
[FK_LV]
)
Values( 
@EMPCODE,
@LEAVE_SCHEME,
@EFFECTIVE_DATE,
@FK_LV
)";
            // Every '@' in the text is replaced; with a ParamSyntax of ":" the placeholder
            // @EMPCODE becomes :EMPCODE, which matches the key ParamSyntax + "EMPCODE".
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>{
                {dbconn.ParamSyntax + "EMPCODE", obj.Employee.No},{dbconn.ParamSyntax + "LEAVE_SCHEME",obj.LEAVE_SCHEME},
                {dbconn.ParamSyntax + "FK_LV",obj.FK_LV},
            };
            


            // DBNull.Value makes the database write NULL, so DateTime.MinValue itself is never
            // stored.
            if (obj.LV_EFF_DATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", obj.LV_EFF_DATE);
            }


            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                // Errors are detected through ErrMsg after the call, not only through exceptions,
                // so this check turns a reported message into an Exception.
                if (!(String.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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
                // Runs on success and on failure, so the dictionary never outlives the call.
                param = null;
            }
        }

        /// <summary>
        /// Changes only EFFECTIVE_DATE, on every row that matches both the employee code and the
        /// leave scheme. A MinValue date sets the column to NULL.
        /// </summary>
        public void Update(LeaveBenefitScheme obj, DbConnect dbconn)
        {
            String sql = @"
UPDATE LV_PROMOTE
SET
[EFFECTIVE_DATE] = @EFFECTIVE_DATE
WHERE
EMPCODE = @EMPCODE AND LEAVE_SCHEME = @LEAVE_SCHEME";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>{
                {dbconn.ParamSyntax + "LEAVE_SCHEME",obj.LEAVE_SCHEME},{dbconn.ParamSyntax + "EMPCODE", obj.Employee.No},
            };



            if (obj.LV_EFF_DATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", obj.LV_EFF_DATE);
            }

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!(String.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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

        /// <summary>
        /// Rewrites both the effective date and the leave scheme on every row that carries the
        /// given FK_LV, whatever the employee.
        /// </summary>
        public void UpdateByFK_LV(LeaveBenefitScheme obj, DbConnect dbconn)
        {
            String sql = @"
UPDATE LV_PROMOTE
SET
[EFFECTIVE_DATE] = @EFFECTIVE_DATE,
[LEAVE_SCHEME] = @LEAVE_SCHEME 
WHERE
FK_LV=@FK_LV";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
                {dbconn.ParamSyntax + "FK_LV",obj.FK_LV},{dbconn.ParamSyntax + "LEAVE_SCHEME", obj.LEAVE_SCHEME},
            };

            if (obj.LV_EFF_DATE == DateTime.MinValue)
            {
                param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", DBNull.Value);
            }
            else
            {
                param.Add(dbconn.ParamSyntax + "EFFECTIVE_DATE", obj.LV_EFF_DATE);
            }

            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!(String.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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

        /// <summary>
        /// Takes raw values rather than a LeaveBenefitScheme and changes only LEAVE_SCHEME on rows
        /// with FK_LV equal to ID.
        /// </summary>
        public void UpdateLsByFK_LV(string LeaveScheme,int ID,DbConnect dbconn)
        {
            String sql = @"
UPDATE LV_PROMOTE
SET
[LEAVE_SCHEME] = @LEAVE_SCHEME 
WHERE
FK_LV=@FK_LV";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            param = new Dictionary<string, object>{
                {dbconn.ParamSyntax + "FK_LV",ID},{dbconn.ParamSyntax + "LEAVE_SCHEME", LeaveScheme},
            };


            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!(String.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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

        /// <summary>
        /// Removes every LV_PROMOTE row for the employee, across all schemes.
        /// </summary>
        public void Delete(LeaveBenefitScheme obj, DbConnect dbconn)
        {
            String sql = @"DELETE FROM LV_PROMOTE
WHERE
[EMPCODE] = @EMPCODE";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>{
                {dbconn.ParamSyntax + "EMPCODE", obj.Employee.No},
            };


            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!(String.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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

        /// <summary>
        /// Removes only the employee's rows for this one leave scheme.
        /// </summary>
        public void DeleteByScheme(LeaveBenefitScheme obj, DbConnect dbconn)
        {
            String sql = @"DELETE FROM LV_PROMOTE
WHERE
[EMPCODE] = @EMPCODE AND LEAVE_SCHEME =@LEAVE_SCHEME";
            sql = sql.Replace("@", dbconn.ParamSyntax);

            param = new Dictionary<string, object>{
                {dbconn.ParamSyntax + "EMPCODE", obj.Employee.No},
                {dbconn.ParamSyntax + "LEAVE_SCHEME", obj.LEAVE_SCHEME}
            };


            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!(String.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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

        /// <summary>
        /// Building the dictionary before the Replace call is fine, because Replace alters only the
        /// SQL text.
        /// </summary>
        public void DeleteByFK_LV(LeaveBenefitScheme obj, DbConnect dbconn)
        {
            String sql = @"DELETE FROM LV_PROMOTE
WHERE
[FK_LV] = @FK_LV";
            param = new Dictionary<string, object>
                    {
                         {dbconn.ParamSyntax + "FK_LV", obj.FK_LV}
                    };
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                dbconn.ExecuteNonQuery(sql, dbconn.dbTrans, param);

                if (!(String.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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

        /// <summary>
        /// Returns all rows for the employee. When there are none, the DataTable is empty rather
        /// than null.
        /// </summary>
        public DataTable LoadByEmpNo(LeaveBenefitScheme obj,  DbConnect dbconn)
        {
            DataTable tbl = new DataTable();
            param = new Dictionary<string, object>{
                {dbconn.ParamSyntax + "EMPCODE", obj.Employee.No}
            };
            string sql = @"SELECT EMPCODE,LEAVE_SCHEME,EFFECTIVE_DATE,FK_LV 
 FROM LV_PROMOTE
     WHERE
 [EMPCODE] = @EMPCODE";
            sql = sql.Replace("@", dbconn.ParamSyntax);
            try
            {
                // Unlike the CP39 queries, this passes the current transaction so the read can see
                // rows written earlier in the same transaction.
                dbconn.FillTable(sql, dbconn.dbTrans, tbl, param);
                if (!(String.IsNullOrEmpty(dbconn.ErrMsg.Trim())))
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
            return tbl;
        }
    }
}
